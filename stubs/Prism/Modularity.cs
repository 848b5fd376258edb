// Stand-in for Prism's Modularity (Microsoft.Practices.Prism.Modularity): only what the program calls.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Prism.Modularity
{
    public interface IModule
    {
        void Initialize();
    }

    /// <summary>The module types in the order they were added; the bootstrapper initializes them in that order.</summary>
    public class ModuleCatalog
    {
        internal readonly List<Type> Modules = new List<Type>();

        public void AddModule(Type moduleType) => Modules.Add(moduleType);
    }
}
