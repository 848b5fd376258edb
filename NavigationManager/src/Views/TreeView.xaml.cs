/*
 * Code-behind for the navigation tree. It creates its own TreeViewModel and shows the children of
 * the first root item rather than the root itself. Mouse handlers show read and write buttons only
 * on the hovered node that has a category, and they expand a clicked node that has children. Enter
 * on the selected node and the disconnect menu entry are forwarded to the view model.
 */
using Microsoft.Practices.Prism.Regions;
using Unity;
using MCManager.Models;
using NavigationManager.ViewModels;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Telerik.Windows;
using Telerik.Windows.Controls;

namespace NavigationManager.Views
{
	/// <summary>
	/// Interaction logic for TreeView.xaml
	/// </summary>
	public partial class TreeView : UserControl
	{
		private TreeViewModel vm;

		public TreeView( IUnityContainer container, IRegionManager regionManager )
		{
			InitializeComponent();

			if ( vm == null )
			{
				vm = new TreeViewModel();
			}

			DataContext = vm;
			loadItems();
		}

		public void loadItems()
		{
			// Needs at least one root item in the shared tree; an empty collection makes the index
			// throw.
			radTreeView.ItemsSource = vm.Items[0].Items;
		}

		private void radTreeView_KeyUp(object sender, KeyEventArgs e)
		{
			if(e.Key == Key.Return)
            {
				// SelectedItem may be null, in which case the view model sends MainRegion to
				// StartView.
				vm.OnTreeNavigate(radTreeView.SelectedItem);
            }
		}

		private void Grid_MouseMove( object sender, MouseEventArgs e )
		{
			// Beim MouseOver shows ReadWrite Buttons...

			ITreeItem treeItem = null;

			// Serves both Grid and RadTreeViewItem senders and takes the node from whichever
			// DataContext is an ITreeItem.
			if ( sender is Grid && ( (Grid)sender ).DataContext != null && ( ( (Grid)sender ).DataContext is ITreeItem ) )
			{
				treeItem = ( (Grid)sender ).DataContext as ITreeItem;
			}
			else if ( sender is RadTreeViewItem && ( (RadTreeViewItem)sender ).DataContext != null && ( ( (RadTreeViewItem)sender ).DataContext is ITreeItem ) )
			{
				treeItem = ( (RadTreeViewItem)sender ).DataContext as ITreeItem;
			}

			if ( treeItem != null )
			{
				if ( treeItem.AssociatedCategory != null )
				{
					// All buttons are hidden first so that only this node shows them, and marking
					// the event handled keeps handlers further up from acting on it again.
					MCManager.Models.Tree.Instance.HideAllReadWriteButtons();
					treeItem.ReadImageVisibility = System.Windows.Visibility.Visible;
					treeItem.WriteImageVisibility = System.Windows.Visibility.Visible;
					e.Handled = true;
				}
			}
		}

		private void Grid_MouseLeftButtonUp( object sender, MouseEventArgs e )
		{
			ITreeItem treeItem = null;

			if ( sender is Grid && ( (Grid)sender ).DataContext != null && ( ( (Grid)sender ).DataContext is ITreeItem ) )
			{
				treeItem = ( (Grid)sender ).DataContext as ITreeItem;
			}
			else if ( sender is RadTreeViewItem && ( (RadTreeViewItem)sender ).DataContext != null && ( ( (RadTreeViewItem)sender ).DataContext is ITreeItem ) )
			{
				treeItem = ( (RadTreeViewItem)sender ).DataContext as ITreeItem;
			}

			// A click only ever expands, so a node that is already open stays open.
			if ( treeItem != null && treeItem.Items.Count > 0 )
			{
				if ( treeItem.IsExpanded == false )
				{
					treeItem.IsExpanded = true;
				}
			}
		}

		

		private void Grid_MouseLeave( object sender, MouseEventArgs e )
		{
			// Beim MouseLeave Hide ReadWrite Buttons...
			MCManager.Models.Tree.Instance.HideAllReadWriteButtons();
		}


		private void contextMenu_Opening( object sender, RadRoutedEventArgs e )
		{
			RadTreeViewItem pressedItem = contextMenu.GetClickedElement<RadTreeViewItem>();

			// Nullreferenz, wenn über einen Node gefahren wird, der nicht vom Typ MotionController ist.
			if ( pressedItem != null && pressedItem.CommandParameter != null )
			{
				// Setting Handled keeps the menu closed, so it opens only when the clicked node's
				// CommandParameter is a MotionController.
				e.Handled = !( pressedItem.CommandParameter is MCManager.Models.MotionController );
			}
			else
			{
				e.Handled = true;
			}
		}

		private void RadMenuItem_Click( object sender, RadRoutedEventArgs e )
		{
			if ( sender != null && sender is RadMenuItem )
			{
				RadMenuItem pressedItem = (RadMenuItem)sender;

				if ( pressedItem != null )
				{
					if ( pressedItem.Menu != null )
					{
						if ( pressedItem.Menu is RadContextMenu )
						{
							// The menu reports which tree item it was opened on, and the
							// disconnect runs only for a MotionController parameter.
							RadTreeViewItem treeItem = ( (RadContextMenu)pressedItem.Menu ).GetClickedElement<RadTreeViewItem>();
							if ( treeItem != null )
							{
								if ( treeItem.CommandParameter is MotionController )
								{
									vm.OnTreeDisconnectDrive( treeItem.CommandParameter );
								}
							}
						}
					}
				}
			}
		}
	}
}
