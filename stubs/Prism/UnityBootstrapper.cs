// Stand-in for Prism's UnityBootstrapper (Microsoft.Practices.Prism.UnityExtensions), on Unity and CommonServiceLocator.
using System;
using System.Collections.Generic;
using System.Windows;
using CommonServiceLocator;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Unity;

namespace Microsoft.Practices.Prism.UnityExtensions
{
    public abstract class UnityBootstrapper
    {
        public DependencyObject Shell { get; protected set; }

        public ModuleCatalog ModuleCatalog { get; protected set; }

        protected abstract DependencyObject CreateShell();

        protected virtual void InitializeShell() { }

        protected virtual void ConfigureModuleCatalog() { }

        /// <summary>
        /// Makes the container (which resolves IUnityContainer to itself) with one IRegionManager,
        /// serves both through ServiceLocator, creates the shell and attaches the region manager to
        /// it, fills the module catalog, initializes each module (resolved from the container) in
        /// catalog order, then initializes the shell.
        /// </summary>
        public void Run()
        {
            var container = new UnityContainer();
            var regionManager = new RegionManager(container);
            container.RegisterInstance<IRegionManager>(regionManager);
            var locator = new UnityServiceLocator(container);
            ServiceLocator.SetLocatorProvider(() => locator);
            Shell = CreateShell();
            if (Shell != null) RegionManager.SetRegionManager(Shell, regionManager);
            ModuleCatalog = new ModuleCatalog();
            ConfigureModuleCatalog();
            foreach (Type moduleType in ModuleCatalog.Modules) ((IModule)container.Resolve(moduleType)).Initialize();
            if (Shell != null) InitializeShell();
        }

        class UnityServiceLocator : ServiceLocatorImplBase
        {
            readonly IUnityContainer container;

            public UnityServiceLocator(IUnityContainer container) { this.container = container; }

            protected override object DoGetInstance(Type serviceType, string key) => container.Resolve(serviceType, key);

            protected override IEnumerable<object> DoGetAllInstances(Type serviceType) => container.ResolveAll(serviceType);
        }
    }
}
