/*
 * Prism module that, when Initialize runs, registers five view types in the Unity container under
 * string names and puts an OnlineStartView into "MainRegion". The constructor rejects a null
 * container or region manager with ArgumentNullException, so Initialize can rely on both fields.
 */
using Microsoft.Practices.Prism.Modularity;
using System;
using Microsoft.Practices.Prism.Regions;
using Unity;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Navigation;
using MCManager.Views;

namespace MCManager
{
    public class MCManagerModule : IModule
    {
        private readonly IUnityContainer _container;
        private readonly IRegionManager _regionManager;

        public MCManagerModule(IUnityContainer container, IRegionManager regionManager)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            if (regionManager == null)
            {
                throw new ArgumentNullException("regionManager");
            }
            _container = container;
            _regionManager = regionManager;
        }

        public void Initialize()
        {
            // Each view is keyed by its name against Object, so resolving Object with that name
            // yields a new instance of the matching view.
            _container.RegisterType<Object, OnlineStartView>("OnlineStartView");
            _container.RegisterType<Object, OnlineMCView>("OnlineMCView");
            _container.RegisterType<Object, StartView>("StartView");
            _container.RegisterType<Object, OfflineStartView>("OfflineStartView");
            _container.RegisterType<Object, OfflineMCView>("OfflineMCView");

            // The factory defers resolution until the region builds its view, and resolves by
            // concrete type, not by the name registered above.
            _regionManager.RegisterViewWithRegion("MainRegion", () => _container.Resolve<OnlineStartView>());
        }
    }
}
