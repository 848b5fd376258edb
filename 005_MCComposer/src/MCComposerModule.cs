using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Unity;
using System;

namespace MCComposer
{
    public class MCComposerModule : IModule
    {
        readonly IUnityContainer _container;
        readonly IRegionManager _regionManager;

        public MCComposerModule(IUnityContainer container, IRegionManager regionManager)
        {
            if (container == null)
            {
                throw new ArgumentNullException(nameof(container));
            }

            if (regionManager == null)
            {
                throw new ArgumentNullException(nameof(regionManager));
            }

            _container = container;
            _regionManager = regionManager;
        }

        public void Initialize()
        {
            // Nothing to register: the composer window is opened by WindowsManager
            // (new ComposerView(drive, owner)), not resolved through a region or by name.
        }
    }
}
