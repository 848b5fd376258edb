using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using System;
using Unity;

namespace MCTools
{
	public class MCToolsModule : IModule
	{
		readonly IUnityContainer _container;
		readonly IRegionManager _regionManager;

		public MCToolsModule( IUnityContainer container, IRegionManager regionManager )
		{
			if ( container == null )
			{
				throw new ArgumentNullException( nameof( container ) );
			}

			if ( regionManager == null )
			{
				throw new ArgumentNullException( nameof( regionManager ) );
			}

			_container = container;
			_regionManager = regionManager;
		}

		public void Initialize()
		{
			// Every MCTools window is created with new by the windows manager and no region
			// navigates to an MCTools view by name, so nothing is registered here.
		}
	}
}
