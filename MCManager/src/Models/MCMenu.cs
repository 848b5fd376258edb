/*
 * A single, lazily created menu view model that exposes commands bound to menu items, plus flags
 * for the toolbar, status bar and menu items that come from shared singletons and configuration.
 * Menu commands are stored per drive name. addCommand creates a drive's table, and the
 * GetParameters and SaveParameters delegates can only be stored once that table exists.
 * OnDriveMenu looks in the current drive's table and runs the save delegate, then the named
 * command, then the get delegate. updateDriveName moves a table to a new key so that later lookups
 * by the new drive name still find it.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Collections.Generic;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using Telerik.Windows.Controls;
using MCManager.Views;

using MCManager;

namespace MCManager.Models
{
	public class MCMenu : ViewModelBase
	{
		#region Properties

		/// <summary>
		/// A constant width; nothing in this class changes it or raises a notification for it.
		/// </summary>
		public int MenuItemWidth
		{
			get
			{
				return 180;
			}
		}

		/// <summary>
		/// There is no backing field. The value lives in the toolbar singleton, so a change made
		/// there directly raises no notification from this property.
		/// </summary>
		public bool ToolbarVisible
		{
			get
			{
				return Toolbar.Instance.IsUpperVisible;
			}

			set
			{
				Toolbar.Instance.IsUpperVisible = value;
				OnPropertyChanged("ToolbarVisible");
			}
		}

		public bool StatusbarVisible
		{
			get
			{
				return Statusbar.Instance.IsVisible;
			}

			set
			{
				Statusbar.Instance.IsVisible = value;
				OnPropertyChanged("StatusbarVisible");
			}
		}

		/// <summary>
		/// Starts false in the constructor. The setter raises the change notification on every
		/// assignment, even when the value does not change.
		/// </summary>
		public bool DriveMenuEnabled
		{
			get
			{
				return _driveMenuEnabled;
			}
			set
			{
				_driveMenuEnabled = value;
				OnPropertyChanged("DriveMenuEnabled");
			}
		}

		/// <summary>
		/// Computed again on every read. It is Visible only when composer_active is true and the
		/// current drive's online node reports non-volatile memory. Any exception along the lookup
		/// chain, such as no online controller or an empty channel list, collapses the item. Call
		/// UpdateComposerMenuItemVisibility so that bindings read it again.
		/// </summary>
		public Visibility ComposerMenuItemVisibility
		{
			get
			{
				Visibility visibility;

				bool bIsOnlineRegionVisible = false;
				if ((bool)ConfigParametersManager.Instance.GetValue("composer_active"))
				{
					try
					{
						MotionController mc;
						mc = MCManagerClass.Instance.getOnlineMCByName(MCManagerClass.Instance.CurrentDriveInfo.Name);
						// Only the first channel of the device is checked for the node.
						bIsOnlineRegionVisible = (mc.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(mc.OnlineInfo.NodeID).DriveCapabilities.HasNonVolatileMemory);

					} catch {
						bIsOnlineRegionVisible = false;
					}
				} else
				{
					bIsOnlineRegionVisible = false;
				}
				visibility = (bIsOnlineRegionVisible) ? Visibility.Visible : Visibility.Collapsed;

				return visibility;
			}
		}

		/// <summary>
		/// Depends only on the offline_mode_active setting. No change notification is raised for
		/// it.
		/// </summary>
		public Visibility OfflineModeItemVisibility
		{
			get
			{
				Visibility visibility;

				bool bIsOfflineModeVisible = (bool)ConfigParametersManager.Instance.GetValue("offline_mode_active");				
				visibility = (bIsOfflineModeVisible) ? Visibility.Visible : Visibility.Collapsed;

				return visibility;
			}
		}

		#endregion

		#region Commands

		public ICommand NewOnlineCommand { get; private set; }
		public void OnNewOnline(Object arg)
		{
			// The view name has to match a view that the Prism region manager can resolve for
			// MainRegion.
			_regionManager.Regions["MainRegion"].RequestNavigate("OnlineStartView");
		}

		public ICommand NewOfflineCommand { get; private set; }
		public void OnNewOffline(Object arg)
		{
			_regionManager.Regions["MainRegion"].RequestNavigate("OfflineStartView");
		}

		public ICommand DriveMenuCommand { get; private set; }
		/// <summary>
		/// The argument is the command key as a string, and a null argument does nothing. For the
		/// current drive, the save delegate runs first, then the named command with a null
		/// parameter, then the get delegate. Each step is skipped if its key is missing. Any
		/// exception, including a failed cast of the argument or a stored value, is swallowed.
		/// </summary>
		public void OnDriveMenu(Object arg)
		{
			try
			{
				String driveMenu_cmd = "";
				if (arg != null)
				{
					driveMenu_cmd = (String)arg;
					String drive = MCManagerClass.Instance.CurrentDriveInfo.Name;
					if (_commands.ContainsKey(drive))
					{
						//SaveParameters
						if (_commands[drive].ContainsKey("SaveParameters"))
						{
							SaveParametersDelegate dSave = (SaveParametersDelegate)_commands[drive]["SaveParameters"];
							if (dSave != null) dSave();
						}
						//DriveMenu Command
						if (_commands[drive].ContainsKey(driveMenu_cmd))
						{
							((ICommand)_commands[drive][driveMenu_cmd]).Execute(null);
						}
						//GetParameters
						if (_commands[drive].ContainsKey("GetParameters"))
						{
							GetParametersDelegate dGet = (GetParametersDelegate)_commands[drive]["GetParameters"];
							if (dGet != null) dGet();			                
			            }														
					}
				}
			}
			catch (Exception)
			{
			}
		}

		public ICommand ExitCommand { get; private set; }
		public void OnExit(Object arg)
		{
			Application.Current.MainWindow.Close();
		}

		public ICommand DocumentationCommand { get; private set; }
		public void OnDocumentation(Object arg)
		{
			System.Diagnostics.Process.Start("http://docs.example/display/i02201/User+Manual");		
		}

		public ICommand AboutCommand { get; private set; }
		public void OnAbout(Object arg)
		{
			AboutWindow aboutWindow = new AboutWindow();
			
			// The header joins the localized about text, a space, and the configured window header
			// text.
			aboutWindow.Header = MCLocalization.Resources.ResourceTexts.AboutWindowHeaderText + " " + (string)ConfigParametersManager.Instance.GetValue("app_window_header_text");
			aboutWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
			aboutWindow.Owner = Application.Current.MainWindow;
			aboutWindow.ResizeMode = ResizeMode.NoResize;
			aboutWindow.ShowDialog();
		}

		public ICommand ThemeCommand { get; private set; }
		public void OnThemeChanged(Object arg)
		{
			// The command parameter is the theme key string that the configuration manager loads.
			ConfigParametersManager.Instance.LoadThemeFromKeyString((string)arg);
			
		}

		#endregion

		#region Constructor

		private readonly IRegionManager _regionManager;
		/// <summary>
		/// Private so that only Instance creates it. Every menu command is wrapped in a
		/// DelegateCommand&lt;Object&gt; that points to its handler.
		/// </summary>
		private MCMenu()
		{
			_regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
			_commands = new Dictionary<String, Dictionary<String, Object>>();
			_driveMenuEnabled = false;
			
			//register commands
			NewOnlineCommand = new DelegateCommand<Object>(OnNewOnline);
			NewOfflineCommand = new DelegateCommand<Object>(OnNewOffline);
			DriveMenuCommand = new DelegateCommand<Object>(OnDriveMenu);
			ExitCommand = new DelegateCommand<Object>(OnExit);
			DocumentationCommand = new DelegateCommand<Object>(OnDocumentation);
			AboutCommand = new DelegateCommand<Object>(OnAbout);
			ThemeCommand = new DelegateCommand<Object>(OnThemeChanged);
		}

		#endregion

		#region Singleton

		private static MCMenu instance;
		public static MCMenu Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new MCMenu();
				}
				return instance;
			}
		}

		#endregion

		#region Delegates

		/// <summary>
		/// Maps each drive name to entries keyed by name. Values are ICommand for menu commands,
		/// and delegates under the keys GetParameters and SaveParameters, which OnDriveMenu casts
		/// back to their delegate types.
		/// </summary>
		private Dictionary<String, Dictionary<String, object>> _commands;
		private bool _driveMenuEnabled;

		/// <summary>
		/// If addCommand has not yet created a table for the current drive, the missing key throws
		/// and the exception is swallowed, so nothing is stored. A repeated call replaces the
		/// earlier delegate.
		/// </summary>
		public void addGetParametersDelegate(GetParametersDelegate arg)
		{			
			try
			{																
				String drive = MCManagerClass.Instance.CurrentDriveInfo.Name;				
				_commands[drive]["GetParameters"] = arg;
			}
			catch (Exception)
			{
			}		
		}

		public void addSaveParametersDelegate(SaveParametersDelegate arg)
		{
			try
			{
				String drive = MCManagerClass.Instance.CurrentDriveInfo.Name;				
				_commands[drive]["SaveParameters"] = arg;
			}
			catch (Exception)
			{
			}
		}
		
		/// <summary>
		/// Creates the drive's table on first use. Adding a name again replaces the earlier
		/// command. GetParameters and SaveParameters are the delegate keys, so a command stored
		/// under either name would break the cast in OnDriveMenu.
		/// </summary>
		public void addCommand(String name, ICommand command)
		{	
			String drive = MCManagerClass.Instance.CurrentDriveInfo.Name;
			if (!_commands.ContainsKey(drive))
			{
				_commands[drive] = new Dictionary<String, Object>();
			}
			_commands[drive][name] = command;
		}

		/// <summary>
		/// The table moves to the new key, replacing any table already there. An old_name that is
		/// not registered changes nothing.
		/// </summary>
		public void updateDriveName(String old_name, String current_name)
		{
			if (_commands.ContainsKey(old_name))
			{
				_commands[current_name] = _commands[old_name];
				_commands.Remove(old_name);
			}            
		}


		#endregion

		#region Methods

		/// <summary>
		/// Raises only the notification, so bindings run the ComposerMenuItemVisibility getter
		/// again against the current drive and settings.
		/// </summary>
		public void UpdateComposerMenuItemVisibility()
		{
			OnPropertyChanged("ComposerMenuItemVisibility");
		}
		#endregion

	}
}
