using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Unity;
using System;
using MCComposer.Views;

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
            // The drive's "Program Memory" tree node navigates MainRegion to this name. The composer
            // window is opened by WindowsManager (new ComposerView(drive, owner)), not by name.
            _container.RegisterType<Object, DriveMacrosView>("DriveMacrosView");
        }
    }
}
