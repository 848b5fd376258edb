/*
 * Prism module that connects three views to named regions when Initialize is called: the toolbar,
 * tree and statusbar views each come from the Unity container, and only once their region first
 * asks for content. Both dependencies are required at construction and are kept for that later
 * call.
 */
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Unity;
using NavigationManager.Models;
using NavigationManager.Views;
using System;

namespace NavigationManager
{
	public class NavigationManagerModule : IModule
	{
		readonly IUnityContainer _container;
		readonly IRegionManager _regionManager;

		public NavigationManagerModule( IUnityContainer container, IRegionManager regionManager )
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
			_regionManager.RegisterViewWithRegion( "ToolbarRegion", () => _container.Resolve<ToolbarView>() );
			_regionManager.RegisterViewWithRegion( "TreeRegion", () => _container.Resolve<TreeView>() );
			_regionManager.RegisterViewWithRegion( "StatusbarRegion", () => _container.Resolve<StatusbarView>() );
		}
	}
}
