/*
 * View model behind the navigation tree. It exposes the items of the shared Tree singleton and
 * turns tree clicks and context actions into commands. Navigation, disconnecting a controller, and
 * reading or writing a node's parameter category all go to MCManager singletons, and after a read
 * or write the node's not-in-sync marker is refreshed. Dependencies come from the service locator
 * rather than the constructor, so the locator must be set up before the first instance is built,
 * and every instance shares the same tree state.
 */
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using Unity;
using MCManager.Models;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace NavigationManager.ViewModels
{
	public class TreeViewModel : Telerik.Windows.Controls.ViewModelBase
	{
		readonly IRegionManager _regionManager;
		readonly IUnityContainer _container;
		MCManager.Models.Tree _tree;

		public TreeViewModel()
		{
			_regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
			_container = ServiceLocator.Current.GetInstance<IUnityContainer>();
			  _tree = MCManager.Models.Tree.Instance;
			
			TreeNavigationCommand = new DelegateCommand( OnTreeNavigate );
			TreeDisconnectDriveCommand = new DelegateCommand( OnTreeDisconnectDrive );
			ReadCategoryCommand = new DelegateCommand(OnReadCategory);
			WriteCategoryCommand = new DelegateCommand( OnWriteCategory );
			ShowAllSettingsCommand = new DelegateCommand( MCManager.Models.Tree.Instance.OnShowAllSettings );
		}


		public ObservableCollection<ITreeItem> Items
		{
			get
			{
				return _tree.Items;
			}
		}

		/// <summary>
		/// Reads and writes the singleton's flag directly, and only this setter raises the change
		/// notification.
		/// </summary>
		public bool ShowAllSettings
		{
			get
			{
				return MCManager.Models.Tree.Instance.ShowAllSettings;
			}

			set
			{
				MCManager.Models.Tree.Instance.ShowAllSettings = value;
				OnPropertyChanged( "ShowAllSettings" );
			}
		}

		public ICommand TreeNavigationCommand { get; set; }

		/// <summary>
		/// A non-null argument must be an ITreeItem, or the cast throws; navigation then follows
		/// the item's NavInfo through the tree.
		/// </summary>
		public void OnTreeNavigate( object arg )
		{
			if ( arg != null )
			{
				ITreeItem treeItem = (ITreeItem)arg;
				_tree.RequestNavigate( treeItem.NavInfo );
			}
			else
			{
				// Null wenn auf z.B. ein Motor geklickt wird..., dann zum Treeview Startview wechseln...
				_regionManager.Regions["MainRegion"].RequestNavigate("StartView");
			}
			
		}

		public ICommand TreeDisconnectDriveCommand { get; set; }

		/// <summary>
		/// Methode für Node-Verbindung trennen
		/// </summary>
		/// <param name="arg"></param>
		public void OnTreeDisconnectDrive( object arg )
		{
			// Anything other than a MotionController is ignored. MainRegion moves to
			// OnlineStartView only when closing the online connection reports success.
			if ( arg != null )
			{
				if ( arg is MotionController )
				{
					MotionController targetMC = (MotionController)arg;
					bool success = MCManager.Models.MCManagerClass.Instance.closeController( targetMC.OnlineInfo, MotionControllerType.Online, true );
					if ( success == true )
					{
						 _regionManager.Regions["MainRegion"].RequestNavigate("OnlineStartView");
					}
				}
			}
		}

		public ICommand WriteCategoryCommand { get; set; }

		public void OnWriteCategory( object arg )
		{
			if ( arg != null && arg is ITreeItem )
			{
				ITreeItem treeItem = (ITreeItem)arg;
				MotionController targetMC = null;
				// NavInfo decides which list is searched: type Online looks in the online
				// controllers, any other type in the offline ones, both by object_id.
				if ( treeItem.NavInfo.type == MotionControllerType.Online )
				{
					targetMC = MCManager.Models.MCManagerClass.Instance.getOnlineMCByName( treeItem.NavInfo.object_id );
				}
				else
				{
					targetMC = MCManager.Models.MCManagerClass.Instance.getOfflineMCByName( treeItem.NavInfo.object_id );
				}

				// Nothing happens when no controller matches or the node carries no category.
				if ( targetMC != null )
				{
					if ( treeItem.AssociatedCategory != null )
					{
						if ( treeItem.AssociatedCategory == Category.IO )
						{
							MCManager.Models.CategoryHelper.WriteParametersOfCategory( (Category)treeItem.AssociatedCategory, targetMC, false, true, true, CategoryHelper.GetFriendlyCategoryInfo( (Category)treeItem.AssociatedCategory, targetMC, true ) );
						}

						MCManager.Models.CategoryHelper.WriteParametersOfCategory( (Category)treeItem.AssociatedCategory, targetMC, false, true, true, CategoryHelper.GetFriendlyCategoryInfo( (Category)treeItem.AssociatedCategory, targetMC, true ) );
						// After the write, the not-in-sync marker is refreshed on the node path of
						// this category and controller.
						_tree.UpdateNodeNotSyncImageVisibility( CategoryHelper.GetNodeCategoryPath( (Category)treeItem.AssociatedCategory, targetMC ), targetMC );
					}
				}
			}
		}

		public ICommand ReadCategoryCommand { get; set; }

		/// <summary>
		/// Uses the same controller lookup as OnWriteCategory, but pulls the category's parameters
		/// from the controller instead of writing them.
		/// </summary>
		public void OnReadCategory( object arg )
		{
			if ( arg != null && arg is ITreeItem )
			{
				ITreeItem treeItem = (ITreeItem)arg;
				MotionController targetMC = null;
				if ( treeItem.NavInfo.type == MotionControllerType.Online )
				{
					targetMC = MCManager.Models.MCManagerClass.Instance.getOnlineMCByName( treeItem.NavInfo.object_id );
				}
				else
				{
					targetMC = MCManager.Models.MCManagerClass.Instance.getOfflineMCByName( treeItem.NavInfo.object_id );
				}

				if ( targetMC != null )
				{
					if ( treeItem.AssociatedCategory != null )
					{

						MCManager.Models.CategoryHelper.ReadParametersFromCategory( (Category)treeItem.AssociatedCategory, targetMC );
						_tree.UpdateNodeNotSyncImageVisibility( CategoryHelper.GetNodeCategoryPath( (Category)treeItem.AssociatedCategory, targetMC ), targetMC );
					}
				}
			}
		}



		/// <summary>
		/// Method form of Items that returns the same shared collection.
		/// </summary>
		public ObservableCollection<ITreeItem> getItems()
		{
			return Items;
		}



		public ICommand ShowAllSettingsCommand { get; set; }
	}
}
