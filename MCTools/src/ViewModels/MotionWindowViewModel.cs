using MCManager.Models;
using MCManager.Models.Enums;
using Microsoft.Practices.Prism.Commands;
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace MCTools.ViewModels
{
	/// <summary>
	/// View model of the move window: one page per motion mode (torque, velocity, multi-point).
	/// Only the selected page is loaded and receives the statusword; the mode cannot change while
	/// a motion runs. The pages' settings are kept per user in isolated storage.
	/// </summary>
	public class MotionWindowViewModel : ViewModelBase
	{
		private const string MOTION_SETTINGS_FILE_NAME = "SettingsMotion_01.txt";
		private static readonly MotionModes[] PAGE_MODES = { MotionModes.Torque, MotionModes.Velocity, MotionModes.MultiPoint };

		private MotionController _myMC;
		private NameChangedDelegate _nameChangedDelegate;
		private MCLIB_NET.INode.NodeEventHandlerDelegate _statusEvHandler;
		private MCObject _statusWordObject;
		private RadWindow _window;
		private IMotionViewModel[] _pages;
		private int _selectedIndex;
		private bool _isModeChangeEnabled;

		public MotionWindowViewModel()
		{
			string drive_name = MCManagerClass.Instance.CurrentDriveInfo.Name;
			_myMC = MCManagerClass.Instance.getOnlineMCByName(drive_name);

			TorqueViewModel = new TorqueViewModel(_myMC);
			VelocityViewModel = new VelocityViewModel(_myMC);
			MultiPointViewModel = new MultiPointViewModel(_myMC);
			_pages = new IMotionViewModel[] { TorqueViewModel, VelocityViewModel, MultiPointViewModel };
			foreach (IMotionViewModel page in _pages)
			{
				page.BeforeMotionStart += () => IsModeChangeEnabled = false;
				page.AfterMotionStop += () => IsModeChangeEnabled = true;
				page.GetOwnerWindow += () => Window;
			}
			_isModeChangeEnabled = true;
			// The page of the mode last used on this drive is shown again.
			_selectedIndex = Math.Max(Array.IndexOf(PAGE_MODES, _myMC.MotionModeSelected), 0);

			CloseCommand = new DelegateCommand<object>(OnClose);

			onDriveNameChanged("", _myMC.DisplayName);
			_nameChangedDelegate = new NameChangedDelegate(onDriveNameChanged);
			_myMC.addNameDelegate(_nameChangedDelegate);

			_statusWordObject = _myMC.getObjectByIndex("0x6041", "0x00");
			if (_statusWordObject != null)
			{
				_statusEvHandler = new MCLIB_NET.INode.NodeEventHandlerDelegate(StatusWordDelegate);
				_myMC.addEventReaderDelegate(_statusWordObject, _statusEvHandler);
			}

			_myMC.MotionCloseCommand = CloseCommand;
			_myMC.MotionWindowOpen = true;
		}

		public TorqueViewModel TorqueViewModel { get; private set; }
		public VelocityViewModel VelocityViewModel { get; private set; }
		public MultiPointViewModel MultiPointViewModel { get; private set; }

		public string WindowHeader { get; private set; }

		/// <summary>
		/// Setting the window restores the saved page settings and loads the selected page.
		/// </summary>
		public RadWindow Window
		{
			get { return _window; }
			set
			{
				_window = value;
				OnPropertyChanged("Window");
				LoadConfiguration();
				_pages[_selectedIndex].Load();
			}
		}

		public int SelectedIndex
		{
			get { return _selectedIndex; }
			set
			{
				if (_selectedIndex == value || value < 0)
					return;
				_pages[_selectedIndex].Unload();
				_selectedIndex = value;
				_myMC.MotionModeSelected = PAGE_MODES[value];
				_pages[_selectedIndex].Load();
				OnPropertyChanged("SelectedIndex");
			}
		}

		public bool IsModeChangeEnabled
		{
			get { return _isModeChangeEnabled; }
			set { _isModeChangeEnabled = value; OnPropertyChanged("IsModeChangeEnabled"); }
		}

		public ICommand CloseCommand { get; private set; }

		public void OnClose(object arg)
		{
			if (Window != null)
				Window.Close();
		}

		/// <summary>
		/// Stops the running motion, unloads the page, saves the settings and releases the drive.
		/// </summary>
		public void OnWindowClosed()
		{
			try
			{
				_pages[_selectedIndex].StopMotion();
				_pages[_selectedIndex].Unload();
				SaveConfiguration();
				if (_statusEvHandler != null)
					_myMC.deleteEventReaderDelegate(_statusWordObject, _statusEvHandler);
			}
			catch (Exception ex)
			{
				if (!_myMC.ConnectionLost)
					MCManagerClass.ShowError(ex.Message);
			}
			_myMC.removeNameDelegate(_nameChangedDelegate);
			_myMC.MotionWindowOpen = false;
		}

		/// <summary>
		/// Runs on the library's event thread and hands the statusword to the shown page.
		/// </summary>
		private void StatusWordDelegate(byte u8ID, UInt32 u32Index, byte u8SubIndex, UInt32 dwObjSize, Int64 i64Data, bool isReadOperation)
		{
			_pages[_selectedIndex].StatusWordNotificationReceived(u8ID, u32Index, u8SubIndex, dwObjSize, i64Data, isReadOperation);
		}

		private void onDriveNameChanged(string current_name, string future_name)
		{
			WindowHeader = "MOVE: " + future_name;
			OnPropertyChanged("WindowHeader");
		}

		/// <summary>
		/// The pages write their lines in page order; LoadConfiguration reads them back in the
		/// same order.
		/// </summary>
		private void SaveConfiguration()
		{
			IsolatedStorageFile dataFile = IsolatedStorageFile.GetUserStoreForAssembly();
			using (StreamWriter dataWriter = new StreamWriter(new IsolatedStorageFileStream(MOTION_SETTINGS_FILE_NAME, FileMode.Create, dataFile)))
			{
				foreach (IMotionViewModel page in _pages)
					page.SaveConfiguration(dataWriter);
			}
		}

		/// <summary>
		/// A missing or unreadable file leaves the pages' defaults; this is the first-run path.
		/// </summary>
		private void LoadConfiguration()
		{
			try
			{
				IsolatedStorageFile dataFile = IsolatedStorageFile.GetUserStoreForAssembly();
				using (StreamReader dataReader = new StreamReader(new IsolatedStorageFileStream(MOTION_SETTINGS_FILE_NAME, FileMode.Open, dataFile)))
				{
					foreach (IMotionViewModel page in _pages)
						page.LoadConfiguration(dataReader);
				}
			}
			catch
			{
			}
		}
	}
}
