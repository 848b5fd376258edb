/*
 * Drives a firmware update window. It picks or downloads an encrypted firmware file and asks the
 * user to confirm. It then decrypts the file into a temporary binary and flashes it to a drive on
 * a background worker, either through the MCLIB_NET loader or through the CAN bootloader library.
 * Which flashing routine runs is chosen by swapping DoWork handlers on one shared
 * BackgroundWorker: the constructor sets it first, and IsUsbSelected and IsCanSelected can change
 * it later. Progress reaches the UI through updateStatusMessage, and both workers turn a failure
 * into text by reading the last status message to tell which stage failed. A second worker
 * refreshes the COM port list for advanced mode, where the user picks the port or CAN adapter
 * instead of using the connected drive's MCOnlineInfo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Microsoft.Win32;
using System.Net;
using System.Windows;
using System.Windows.Input;

using MCLIB_NET;
using MCManager.Models;
using MCManager.Views;
using System.Windows.Media;
using Telerik.Windows.Controls;
using Microsoft.Practices.Prism.Commands;

using System.Security.Principal;
using System.Security.AccessControl;
using CANbootloaderNetLib;
using System.Net.NetworkInformation;
using MCManager;
using MCManager.Models.Enums;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using System.IO.Compression;
using Newtonsoft.Json;

namespace MCManager.ViewModels
{
	public class FirmwareLoaderViewModel : ViewModelBase
	{
		#region Constants

		/// <summary>
		/// Used as the exception message when Decrypt fails, so the text shown does not depend on
		/// what the crypto or file call threw.
		/// </summary>
		private const string STATUS_FILE_COULD_NOT_BE_DECRYPTED = "The file could not be decrypted.";
		
		/// <summary>
		/// Most status strings below are both shown to the user and compared verbatim in the
		/// workers' catch blocks to decide which stage failed, so two identical texts would make
		/// that lookup take the first matching branch.
		/// </summary>
		private const string STATUS_CONNECTING_TO_DRIVE = "Connecting to drive ...";
		private const string STATUS_CONNECTED_TO_DRIVE = "Connected to drive";
		private const string STATUS_STARTING_BOOTLOADER_MODE = "Starting bootloader mode ...";
		private const string STATUS_SYNCHRONIZING_WITH_BOOTLOADER = "Synchronizing with bootloader ...";
		private const string STATUS_SYNCHRONIZED_WITH_BOOTLOADER = "Synchronized with bootloader";
		private const string STATUS_INITIALIZING_BOOTLOADER = "Initializing bootloader ...";
		private const string STATUS_INITIALIZED_BOOTLOADER = "Initialized bootloader";
		private const string STATUS_LOADING_FIRMWARE_FILE = "Loading firmware file ...";
		private const string STATUS_LOADED_FIRMWARE_FILE = "Loaded firmware file";
		private const string STATUS_ERASING_DRIVE_MEMORY = "Erasing drive memory ...";
		private const string STATUS_ERASED_DRIVE_MEMORY = "Drive memory erased";
		private const string STATUS_WRITING_DRIVE_MEMORY = "Writing drive memory ...";
		private const string STATUS_WRITTEN_DRIVE_MEMORY = "Drive memory written";
		private const string STATUS_VERIFYING_CHECKSUM = "Verifying checksum ...";
		private const string STATUS_VERIFIED_CHECKSUM = "Checksum verified";
		private const string STATUS_EXECUTING_DRIVE_APPLICATION = "Executing drive application ...";
		private const string STATUS_EXECUTED_DRIVE_APPLICATION = "Drive application executed";
		private const string STATUS_DRIVE_UPDATED_SUCCESSFULLY = "Drive updated successfully!";
		/// <summary>
		/// Shown once MCLIB_NET's UpdateFW returns, just before the two-second pause that precedes
		/// the success message.
		/// </summary>
		private const string STATUS_DRIVE_RESTART = "Restarting the drive...";

        /// <summary>
        /// Caption of the refresh button while idle; it is swapped for the waiting text for as long
        /// as the COM scan worker runs.
        /// </summary>
        private const string REFRESH_TEXT_DEFAULT = "Refresh";
        private const string REFRESH_TEXT_WAITING = "Refreshing...";
        #endregion

        #region Private Members

        /// <summary>
        /// Tri-state result flag: null means neutral (base brush), true an error, false a success.
        /// StatusColor reads it, and the CAN worker also writes it directly so its later close step
        /// can see a failure before the dispatched error message has run.
        /// </summary>
        private bool? _bErrorFound;
		private string _sStatusMessage;
		private SolidColorBrush _baseBrush;

		/// <summary>
		/// Scans COM ports off the UI thread; started by EnableAdvancedMode and by the refresh
		/// command.
		/// </summary>
		private BackgroundWorker _bWorkerUpdateCOMPorts;
		/// <summary>
		/// Runs the flashing routine. Its DoWork handler is WorkerDoWork or WorkerDoCANUpdate,
		/// depending on mode and on the USB/CAN selection, and WorkerWorkCompleted clears
		/// IsLoadingFirmware when it ends.
		/// </summary>
		private BackgroundWorker _bWorkerUpdateFirmware;
		private RadWindow _window;
		/// <summary>
		/// Connected drive info. In normal mode it supplies the device name and node ID used for
		/// flashing, and a null value blocks the update unless advanced mode is on.
		/// </summary>
		private MCOnlineInfo _mcOnlineInfo;
		private string _encryptedFilePath;
		private bool _isLoadingFirmware;
		/// <summary>
		/// Full path of the decrypted binary handed to the loaders; it is created before each run
		/// and deleted at the end of each worker.
		/// </summary>
		private string _tempFilePath;
        /// <summary>
        /// Reset to false before the confirmation dialog opens and set only by
        /// ConfirmUpdateFirmwareCommand, so it tells OnUpdateFirmware whether the user accepted.
        /// </summary>
        private bool _confirmUpdateFirmware;
        private bool _bRefreshCOMPortListEnabled;
        /// <summary>
        /// Set only by EnableAdvancedMode. It makes the user pick a COM port or CAN adapter instead
        /// of using MCOnlineInfo, and makes the CAN worker address node 255.
        /// </summary>
        private bool _isAdvancedMode;


        private string _SelectedCOMPort;
        /// <summary>
        /// Remembers the last non-null port so the COMPortsList getter can reselect it after the
        /// list is rebuilt.
        /// </summary>
        private string _LastSelectedCOMPort;
        private ObservableCollection<string> _comPortsList;

        private bool _bUpdateLatestVersion;
        private bool _bIsFwUpdateAllowed;
        private string _actualFirmwareVersion;
        private string _lastFirmwareVersion;
        private bool _bFirmwareUpdated;
        private bool _bFirmwareUpdateEnabled;
        private string _lastFirmwareId;

        private string _sRefreshCOMPortListText;

        private bool _bIsUsbSelected;
        private bool _bIsCanSelected;
        private ObservableCollection<string> _canDevicesList;
        private string _canDevice;
        private ObservableCollection<string> _canBaudratesList;
        /// <summary>
        /// CAN bit rate, converted by GetBaudRate when the CAN interface is opened; the constructor
        /// fixes it to 1M in advanced mode.
        /// </summary>
        private BaudRate _eCANopenBaudRate;
        private bool _bfirstBootloaderWorker;

        /// <summary>
        /// Switches the window into advanced mode. It turns off the download-latest path so a local
        /// file must be chosen, defaults to USB, shows the port controls and starts a COM scan.
        /// RunWorkerAsync throws if a scan is already running, so this must not be called while one
        /// is in progress.
        /// </summary>
        internal void EnableAdvancedMode()
        {
            _isAdvancedMode = true;
            // Setting UpdateLatestVersion to false also clears the chosen file path and shows the
            // select-file prompt.
            UpdateLatestVersion = false;
            FirmwareUpdateEnabled = false;
            IsFwUpdateAllowed = false;
            // These are written to the fields, not the properties, so no DoWork handler is swapped
            // here and the handler wired by the constructor stays in place.
            _bIsUsbSelected = true;         //Activamos por defecto el usb
            _bIsCanSelected = false;
            OnPropertyChanged("AdvanceModeVisibility");
            OnPropertyChanged("SelectPortVisibility");
            _bWorkerUpdateCOMPorts.RunWorkerAsync();
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Builds the view model for one of three setups. Non-advanced CAN flashes through the CAN
        /// bootloader at the given baud rate, and non-advanced non-CAN flashes through MCLIB_NET.
        /// Advanced starts with WorkerDoWork and a 1M CAN rate and can switch later through
        /// IsCanSelected. The defaults put the window in download-latest mode with no manual file
        /// chosen.
        /// </summary>
        public FirmwareLoaderViewModel(BaudRate _generalBaudRate, bool isCan = false, bool isAdvanced = false)
        {
            _bfirstBootloaderWorker = false;
            _mcOnlineInfo = null;
            _encryptedFilePath = string.Empty;
            _comPortsList = new ObservableCollection<string>();
            // Neutral brush returned by StatusColor while ErrorFound is null.
            _baseBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#575859");
            // Goes through the ErrorFound and StatusMessage setters, so bindings start with a
            // blank, neutral status.
            updateStatusMessage(null, "");

            // Set the temporal file path.
            string exePath = Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);
            // The temp path hangs off the entry assembly's folder, not the current directory; the
            // log folder must already exist, or FileStream throws when the workers create the
            // file.
            _tempFilePath = Path.Combine(exePath, "log\\hfd.sys");

            //---ADVANCED MODE SETTINGS---

            _bIsUsbSelected = true;
            _bIsCanSelected = false;
            _bWorkerUpdateFirmware = new BackgroundWorker();
            // Only one DoWork handler is attached here; with both attached, a single
            // RunWorkerAsync would run both routines.
            if (!isAdvanced)
            {
                if (isCan)
                {
                    _eCANopenBaudRate = _generalBaudRate;
                    _bWorkerUpdateFirmware.DoWork += WorkerDoCANUpdate;
                }
                else
                {
                    _bWorkerUpdateFirmware.DoWork += WorkerDoWork;
                }
                _bWorkerUpdateFirmware.RunWorkerCompleted += new RunWorkerCompletedEventHandler(WorkerWorkCompleted);
            }
            else
            {
                // Advanced mode always starts on WorkerDoWork; IsCanSelected later swaps in the
                // CAN routine, which then uses this 1M rate.
                _eCANopenBaudRate = MCManager.Models.Enums.BaudRate.BaudRate_1M;
                _bWorkerUpdateFirmware.DoWork += WorkerDoWork;
                _bWorkerUpdateFirmware.RunWorkerCompleted += new RunWorkerCompletedEventHandler(WorkerWorkCompleted);
            }
            // A separate worker for COM scanning, so a port refresh does not depend on the state
            // of the flashing worker.
            _bWorkerUpdateCOMPorts = new BackgroundWorker();
            _bWorkerUpdateCOMPorts.DoWork += new DoWorkEventHandler(UpdateCOMPortsWorkerDoWork);
            _bWorkerUpdateCOMPorts.RunWorkerCompleted += new RunWorkerCompletedEventHandler(UpdateCOMPortsWorkerWorkCompleted);

            BrowseFileCommand = new DelegateCommand<object>(OnBrowseFile);
            UpdateFirmwareCommand = new DelegateCommand<object>(OnUpdateFirmware);
            ConfirmUpdateFirmwareCommand = new DelegateCommand<object>(OnConfirmUpdateFirmware);
            RefreshCOMPortListCommand = new DelegateCommand<object>(OnRefreshCOMPortList);

            // Starting state: download-latest mode is on and allowed, versions show "-", and no
            // browsed file is enabled. With these values CanStartUpdatingFirmware returns true in
            // normal mode even though no file exists yet.
            _bUpdateLatestVersion = true;
            _bIsFwUpdateAllowed = true;
            _actualFirmwareVersion = "-";
            _lastFirmwareVersion = "-";
            _bFirmwareUpdated = false;
            _bFirmwareUpdateEnabled = false;
            _lastFirmwareId = "";

            _sRefreshCOMPortListText = REFRESH_TEXT_DEFAULT;
            _bRefreshCOMPortListEnabled = true;

            // Display names offered for advanced CAN. WorkerDoCANUpdate maps "IXXAT" and "PEAK" to
            // the substrings GetCanInterface looks for, while "Kvaser" matches as it is once
            // lowercased.
            _canDevicesList = new ObservableCollection<string> { "PEAK", "Kvaser", "IXXAT" };
            _canDevice = _canDevicesList[0];

        }
        #endregion

        #region Public Properties
        public BaudRate CANopenBaudRate
        {
            get => _eCANopenBaudRate;
            set
            {
                // Also notifies CANopenBaudRateColor for dependent bindings; the value itself is
                // read only when the CAN worker opens the interface.
                _eCANopenBaudRate = value;
                OnPropertyChanged("CANopenBaudRate");
                OnPropertyChanged("CANopenBaudRateColor");
            }
        }

        /// <summary>
        /// Owner of the confirmation dialog shown by ConfirmUpdateFirmware, which centres on it.
        /// </summary>
        public RadWindow Window
		{
			get 
			{
				return _window;
			}
			set 
			{
				_window = value;
				this.OnPropertyChanged(() => Window);
			}
		}
		/// <summary>
		/// A null value here makes OnUpdateFirmware refuse to start in normal mode.
		/// </summary>
		public MCOnlineInfo MCOnlineInfo
		{
			get 
			{
				return _mcOnlineInfo;
			}
			set 
			{
				_mcOnlineInfo = value;
				this.OnPropertyChanged(() => MCOnlineInfo);
			}
		}
		public string EncryptedFilePath
		{
			get 
			{
				return _encryptedFilePath;
			}
			set 
			{
				// Set both by OnBrowseFile and by the download path in OnUpdateFirmware. It also
				// raises CanStartUpdatingFirmware, because whether this file exists feeds that
				// check.
				_encryptedFilePath = value;

				this.OnPropertyChanged( () => EncryptedFilePath);
				this.OnPropertyChanged( () => CanStartUpdatingFirmware );
			}
		}
		public bool IsLoadingFirmware
		{
			get 
			{
				return _isLoadingFirmware;
			}
			set 
			{
				_isLoadingFirmware = value;
                // Disables the COM refresh while flashing so the port list cannot change mid-run,
                // and re-enables it when the flag is cleared.
                RefreshCOMPortListEnabled = !value;
				this.OnPropertyChanged( () => IsLoadingFirmware);
				this.OnPropertyChanged( () => CanStartUpdatingFirmware );
			}
		}
		/// <summary>
		/// Decides whether Update Firmware is enabled, with checks in this order. A finished update
		/// in download-latest mode disables it, and a browsed file enables it. Otherwise, if
		/// loading, if the file is missing or if advanced mode has no port, only download-latest
		/// mode enables it, and in advanced mode only with a port. Example: normal mode with
		/// download-latest on returns true even while loading or with no file, because the file is
		/// fetched when the command runs.
		/// </summary>
		public bool CanStartUpdatingFirmware
		{
			get 
			{
                if(FirmwareUpdated && UpdateLatestVersion)
                {
                    return false;
                }

                // A browsed file overrides every later check, including IsLoadingFirmware and the
                // port selection.
                if(FirmwareUpdateEnabled)
                {
                    return true;
                }

               
                // The ternary limits the port check to advanced mode; in normal mode that third
                // term is always false.
                if (IsLoadingFirmware || !File.Exists(EncryptedFilePath) || !(_isAdvancedMode ? _SelectedCOMPort != null : true))
                {
                    if (UpdateLatestVersion)
                    {
                        if (!_isAdvancedMode)
                        {
                            return true;
                        }
                        return (_SelectedCOMPort != null);
                    }
                        
                    
                    else
                        return false;
                }
                return true;
            }
		}

		public bool? ErrorFound
		{
			get 
			{
				return _bErrorFound;
			}
			set 
			{
				_bErrorFound = value;

				this.OnPropertyChanged( () => ErrorFound);
				this.OnPropertyChanged( () => StatusColor);
			}
		}
		/// <summary>
		/// The workers' catch blocks compare this text against the STATUS_ constants to work out
		/// the failed stage, so the lookup matches only while it holds one of them.
		/// </summary>
		public string StatusMessage
		{
			get 
			{
				return _sStatusMessage;
			}
			set 
			{
				_sStatusMessage = value;
				this.OnPropertyChanged( () => StatusMessage);
			}
		}
		/// <summary>
		/// Maps ErrorFound to a brush: true gives the error brush, false the success brush and null
		/// the neutral base brush. It has no setter, so the ErrorFound setter raises its change
		/// notification.
		/// </summary>
		public Brush StatusColor
		{
			get
			{
				bool checkError = true;
                if (_bErrorFound != null)
                {
                    if ((bool)_bErrorFound == checkError)
                    {
                        return LayoutValues.WizardErrorBrush;
                    }
                    else
                        return LayoutValues.WizardSuccessBrush;
                }
					
				return _baseBrush;
			}
		}

        /// <summary>
        /// Toggles between downloading the latest firmware and using a browsed file. Turning it on
        /// clears the browsed-file flag and the status. Turning it off clears the stored path
        /// through the field and shows a prompt, so EncryptedFilePath's notification is raised by
        /// hand below.
        /// </summary>
        public bool UpdateLatestVersion
        {          
            get{
                return _bUpdateLatestVersion;
            }
            set{
                _bUpdateLatestVersion = value;
                if (_bUpdateLatestVersion){
                    FirmwareUpdateEnabled = false;
                    updateStatusMessage(null, "");
                }
                else{
                    // Written to the field so the path's notification is sent once below, together
                    // with the other changes.
                    _encryptedFilePath = "";
                    updateStatusMessage(null, "Select a valid file and then click on Update Firmware");
                }
               
                OnPropertyChanged("UpdateLatestVersion");
                OnPropertyChanged("EncryptedFilePath");
                this.OnPropertyChanged( () => CanStartUpdatingFirmware);
				this.OnPropertyChanged( () => ErrorFound);
				this.OnPropertyChanged( () => StatusColor);
			}
        }

        public bool IsFwUpdateAllowed{
            get{
                return _bIsFwUpdateAllowed;
            }
            set{
                _bIsFwUpdateAllowed = value;
                OnPropertyChanged("IsFwUpdateAllowed");
            }
        }

        public string ActualFirmwareVersion{
            get{
                return _actualFirmwareVersion;
            }
            set{
                _actualFirmwareVersion = value;
                OnPropertyChanged("ActualFirmwareVersion");
            }
        }

        public string LastFirmwareVersion{
            get{
                return _lastFirmwareVersion;
            }
            set{
                _lastFirmwareVersion = value;
                OnPropertyChanged("LastFirmwareVersion");
            }
        }

        /// <summary>
        /// Raises CanStartUpdatingFirmware because a finished update in download-latest mode
        /// disables the button.
        /// </summary>
        public bool FirmwareUpdated{
            get{ return _bFirmwareUpdated; }
            set{
                _bFirmwareUpdated = value;
                OnPropertyChanged("FirmwareUpdated");
                OnPropertyChanged("CanStartUpdatingFirmware");
            }
        }

        /// <summary>
        /// Unlike FirmwareUpdated, this setter does not raise CanStartUpdatingFirmware, so callers
        /// such as OnBrowseFile raise it themselves.
        /// </summary>
        public bool FirmwareUpdateEnabled{
            get{ return _bFirmwareUpdateEnabled; }
            set{
                _bFirmwareUpdateEnabled = value;
                OnPropertyChanged("FirmwareUpdateEnabled");
            }
        }

        public bool RefreshCOMPortListEnabled
        {
            get { return _bRefreshCOMPortListEnabled; }
            set
            {
                _bRefreshCOMPortListEnabled = value;
                OnPropertyChanged("RefreshCOMPortListEnabled");
            }
        }

        /// <summary>
        /// Appended to the download address in OnUpdateFirmware to choose which zip to fetch.
        /// </summary>
        public string LastFirmwareId{
            get{ return _lastFirmwareId; }
            set{
                _lastFirmwareId = value;
                OnPropertyChanged("LastFirmwareId");
            }
        }

        public string RefreshCOMPortListText
        {
            get { return _sRefreshCOMPortListText; }
            set
            {
                _sRefreshCOMPortListText = value;
                OnPropertyChanged("RefreshCOMPortListText");
            }
        }

        /// <summary>
        /// Selecting CAN swaps the flashing worker's DoWork handler from WorkerDoWork to
        /// WorkerDoCANUpdate, and removing a handler that is not attached does nothing. Setting it
        /// false changes no handler: only setting IsUsbSelected to true swaps back, and neither
        /// flag clears the other.
        /// </summary>
        public bool IsCanSelected{
            get
            {
                return _bIsCanSelected;
            }
            set
            {
                _bIsCanSelected = value;
                if (_bIsCanSelected){
                    _bWorkerUpdateFirmware.DoWork -= WorkerDoWork;
                    _bWorkerUpdateFirmware.DoWork += WorkerDoCANUpdate;
                }
                OnPropertyChanged("IsCanSelected");
                OnPropertyChanged("SelectPortVisibility");
                OnPropertyChanged("SelectCanDeviceVisibility");
            }
        }
        /// <summary>
        /// Mirror of IsCanSelected: true removes WorkerDoCANUpdate and attaches WorkerDoWork, while
        /// false changes no handler.
        /// </summary>
        public bool IsUsbSelected
        {
            get
            {
                return _bIsUsbSelected;
            }
            set
            {
                _bIsUsbSelected = value;
                if (_bIsUsbSelected)
                {
                    _bWorkerUpdateFirmware.DoWork -= WorkerDoCANUpdate;
                    _bWorkerUpdateFirmware.DoWork += WorkerDoWork;
                }
                OnPropertyChanged("IsUsbSelected");
                OnPropertyChanged("SelectPortVisibility");
                OnPropertyChanged("SelectCanDeviceVisibility");
            }
        }

        /// <summary>
        /// Fixed three-entry list built by the constructor; it has no setter, so the choices cannot
        /// be replaced from a binding.
        /// </summary>
        public ObservableCollection<string> CanDevicesList
        {
            get
            {
                return _canDevicesList;
            }
        }

        /// <summary>
        /// Visible only after EnableAdvancedMode has run.
        /// </summary>
        public Visibility AdvanceModeVisibility
        {
            get
            {
                return (!_isAdvancedMode) ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public ICommand RefreshCOMPortListCommand { get; private set; }
        /// <summary>
        /// Bound to the refresh button. RunWorkerAsync throws if a scan is still running, and
        /// RefreshCOMPortListEnabled is false while a scan or a flash runs.
        /// </summary>
        public void OnRefreshCOMPortList(object arg)
        {
            _bWorkerUpdateCOMPorts.RunWorkerAsync();
        }

        public ICommand BrowseFileCommand { get; private set; }
        /// <summary>
        /// Lets the user pick a .hexenc file. On OK it stores the path and sets
        /// FirmwareUpdateEnabled, which makes CanStartUpdatingFirmware true regardless of its other
        /// checks; cancelling leaves everything as it was.
        /// </summary>
        public void OnBrowseFile(object arg)
        {
            OpenFileDialog DIALOG_OpenFiles = new OpenFileDialog();

            DIALOG_OpenFiles.DefaultExt = ".hexenc";
            DIALOG_OpenFiles.Filter = "Firmware file (.hexenc)|*.hexenc";

            bool? dialogResult = DIALOG_OpenFiles.ShowDialog();

            if (dialogResult == true)
            {
                EncryptedFilePath = DIALOG_OpenFiles.FileName;
                FirmwareUpdateEnabled = true;
                OnPropertyChanged("CanStartUpdatingFirmware");
            }
        }

        public ICommand UpdateFirmwareCommand { get; private set; }
        /// <summary>
        /// Starts an update. In download-latest mode it first downloads a zip for LastFirmwareId,
        /// extracts its .xdd and .hexenc entries and takes the .hexenc as the file to flash. It
        /// then asks for confirmation and, if accepted, starts the flashing worker. Any exception,
        /// whether from the download, the extraction or a busy worker, is shown as an error status
        /// instead of propagating.
        /// </summary>
        public void OnUpdateFirmware(object arg)
        {
            try
            {

                if (UpdateLatestVersion){
                    using (var client = new WebClient())
                    {
                        // The zip is saved to a path relative to the current directory, replacing
                        // any earlier download.
                        client.DownloadFile("https://downloads.example/firmwares/download/" + LastFirmwareId, @"./log/firm.zip");
                    }

                    string zipPath = @"./log/firm.zip";
                    string extractPath = @"./xdd";

                    using (ZipArchive archive = ZipFile.OpenRead(zipPath))
                    {
                        // For entries at the zip's root, the delete below clears the target first,
                        // since ExtractToFile without overwrite throws when the destination
                        // already exists.
                        foreach (ZipArchiveEntry entry in archive.Entries){
                            string destinationPath = "./xdd/" + entry.Name;
    
                            Console.WriteLine(File.Exists(destinationPath) ? "File exists." : "File does not exist.");

                            if (File.Exists(destinationPath)){
                                File.Delete(destinationPath);
                            }

                            string extension = Path.GetExtension(entry.Name);

                            // Only .xdd and .hexenc entries are written and other entries are
                            // skipped; the comparison is case-sensitive, so ".HEXENC" is not
                            // extracted.
                            if (extension.Equals(".xdd") || extension.Equals(".hexenc"))
                            {
                                entry.ExtractToFile(GetExtractPath(extractPath, entry.FullName));
                            }

                            // When the zip holds several .hexenc entries, the last one in archive
                            // order becomes EncryptedFilePath.
                            if(entry.FullName.Contains(".hexenc"))
                            {
                                EncryptedFilePath = GetExtractPath(extractPath, entry.FullName);
                            }

                           
                           
                        }
                    }
                    
                }
               
                // Cleared before the dialog because only the dialog's OK command sets it;
                // ShowDialog blocks, so the flag is final when it is read below.
                _confirmUpdateFirmware = false;
                ConfirmUpdateFirmware();
                if (_confirmUpdateFirmware)
                {
                    // Set before starting the worker so the button state is re-evaluated and
                    // refresh is blocked; WorkerWorkCompleted clears it.
                    IsLoadingFirmware = true;
                    // Normal mode needs a connected drive to take its name and node ID from;
                    // advanced mode uses the chosen port or CAN adapter instead.
                    if (_mcOnlineInfo != null || _isAdvancedMode)
                    {
                        _bWorkerUpdateFirmware.RunWorkerAsync();
                    }
                    else updateStatusMessage(true, "Drive is not available. Close the window and try again.");                                          
                }
            }
            catch (Exception ex)
            {
                updateStatusMessage(true, "Error: " + ex.Message);
            }          
        }

        /// <summary>
        /// Resolves a zip entry name against the extraction folder and throws IOException when the
        /// result lies outside it. The base path gets a trailing separator so a sibling folder such
        /// as "xdd2" cannot pass the prefix test. Example: base "C:\app\xdd\" with entry
        /// "..\a.hexenc" resolves to "C:\app\a.hexenc", which does not start with the base and so
        /// throws. The prefix comparison ignores case.
        /// </summary>
        private static string GetExtractPath(string extractPath, string entryName)
        {
            string baseDir = Path.GetFullPath(extractPath);
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseDir += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(Path.Combine(baseDir, entryName));
            if (!fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
            {
                throw new IOException("Archive entry is outside the extraction folder: " + entryName);
            }
            return fullPath;
        }

        /// <summary>
        /// Shows the modal reset and power warning owned by Window. The update goes ahead only if
        /// the dialog runs its CustomOkCommand, which is ConfirmUpdateFirmwareCommand.
        /// </summary>
        private void ConfirmUpdateFirmware()
        {

            string updateFwWarning = "Attention!!!" + Environment.NewLine + Environment.NewLine +
            "1.- All parameters on the controller will be RESET to their default values when the new firmware is loaded." + Environment.NewLine +
            "To save configuration, CANCEL actual process and connect to the drive to save a backup file (.XDC) of the current parameters before upgrading the firmware of the controller." + Environment.NewLine + Environment.NewLine +
            "2.- Do not disconnect power from the controller while the firmware is being updated." + Environment.NewLine +
            "Doing so can cause severe damage and you will have to send the unit back to factory for repair.";
 
            UserInteractionWindow _alertWindow = new UserInteractionWindow(UserWindowType.Confirm, "Update Firmware", updateFwWarning, "", "")
            {
                Owner = Window,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                CustomOkCommand = ConfirmUpdateFirmwareCommand
            };
            
            _alertWindow.ShowDialog();
        }

        private ICommand ConfirmUpdateFirmwareCommand { get; set; }

        /// <summary>
        /// The only place that sets _confirmUpdateFirmware to true.
        /// </summary>
        private void OnConfirmUpdateFirmware(object arg)
        {
            _confirmUpdateFirmware = true;
        }

        /// <summary>
        /// The port picker shows only in advanced mode with USB selected; SelectCanDeviceVisibility
        /// below is its CAN counterpart.
        /// </summary>
        public Visibility SelectPortVisibility
        {
            get
            {
                return (!_isAdvancedMode || !_bIsUsbSelected) ? Visibility.Collapsed : Visibility.Visible;
            }           
        }

        public Visibility SelectCanDeviceVisibility
        {
            get
            {
                return (!_isAdvancedMode || !_bIsCanSelected) ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public string CanDevice
        {
            get
            {
                return _canDevice;
            }
            set
            {
                _canDevice = value;
                OnPropertyChanged("CanDevice");
            }
        }

        #region UsbCom

        /// <summary>
        /// Reading the list has a side effect: if the remembered last port is in it,
        /// SelectedCOMPort is set back to that port. This restores a selection that was cleared to
        /// null while the list was rebuilt; for example, if "COM3" is still present after a
        /// refresh, COM3 is selected again.
        /// </summary>
        public ObservableCollection<string> COMPortsList
        {
            get
            {
                if (_comPortsList.Contains(_LastSelectedCOMPort)) 
                    SelectedCOMPort = _LastSelectedCOMPort;                
                return _comPortsList;
            }

            set
            {

                // Reference comparison: assigning the same collection raises nothing, while a
                // different collection replaces the old one and notifies.
                if (_comPortsList != value)
                {
                    _comPortsList = value;
                    OnPropertyChanged("COMPortsList");
                }
            }
        }

        public string SelectedCOMPort
        {
            get
            {
                return _SelectedCOMPort;
            }

            set
            {
                // Null is accepted as a selection but never overwrites _LastSelectedCOMPort, so
                // clearing the selection keeps the port to restore. The setter raises
                // CanStartUpdatingFirmware because advanced mode needs a port.
                if (_SelectedCOMPort != value)
                {
                    _SelectedCOMPort = value;
                    if (value != null)
                        _LastSelectedCOMPort = value;
                    OnPropertyChanged("SelectedCOMPort");
                    OnPropertyChanged("CanStartUpdatingFirmware");
                }
            }
        }

        #endregion
        #endregion

        #region Private Methods

        /// <summary>
        /// Do work in the background.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WorkerDoWork(object sender, DoWorkEventArgs e)
		{
			// Parse the firmware file.
			try
			{
				// Stays null in advanced mode, where the chosen COM port is passed to UpdateFW
				// instead of a device index.
				MCLIB_NET.Device device = null;

                if (!_isAdvancedMode)
                { 
                    // Finds the MCLIB_NET device whose friendly name equals the connected drive's
                    // name. With several matches the last one wins; with none, device stays null,
                    // the UpdateFW call below throws and the catch turns that into an error
                    // message.
                    List<MCLIB_NET.Device> deviceList = MCLIB_NET.MCLIB_NET.Instance.DevicesGet();
                    for (int i = 0; i < deviceList.Count; i++)
                    {
                        if (deviceList[i].DeviceInfoGet().strFriendlyName == _mcOnlineInfo.Device.Name)
                        {
                            device = deviceList[i];
                        }
                    }
                }
				//  Create empty file to store the binary firmware.
				FileStream openFile = new FileStream(_tempFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
				// Opening with OpenOrCreate and closing at once makes sure the file exists;
				// Decrypt then rewrites it with FileMode.Create.
				openFile.Close();

				// Decrypt the firmware file and store it in the temporal file.
				try
				{
					Decrypt(EncryptedFilePath, _tempFilePath);
				}
                catch (Exception)
				{
					// Any failure inside Decrypt, including a missing or unreadable input file, is
					// reported under this single message.
					throw new Exception(STATUS_FILE_COULD_NOT_BE_DECRYPTED);
				}

                // Callback handed to UpdateFW to report loader state changes. Each update is
                // posted to the UI thread with BeginInvoke, so the status setters run on the
                // dispatcher thread without the loader waiting for the UI. States not listed leave
                // the message unchanged.
                MCLIB_NET.MCLIB_NET.FirmwareLoaderStateEventHandlerDelegate eventCallback =
					delegate(EFirmwareLoaderStateManaged eFirmwareLoaderStateManaged)
					{
						// Update the status message.
						Application.Current.Dispatcher.BeginInvoke(new Action(() => 
						{   
							switch (eFirmwareLoaderStateManaged)
							{
								case EFirmwareLoaderStateManaged.StateManagedConnecting:
									updateStatusMessage(null, STATUS_CONNECTING_TO_DRIVE);
									break;
								case EFirmwareLoaderStateManaged.StateManagedConnected:
									updateStatusMessage(null, STATUS_CONNECTED_TO_DRIVE);
									break;
								case EFirmwareLoaderStateManaged.StateManagedStartingBootloader:
									updateStatusMessage(null, STATUS_STARTING_BOOTLOADER_MODE);
									break;
								case EFirmwareLoaderStateManaged.StateManagedSynchronizing:
									updateStatusMessage(null, STATUS_SYNCHRONIZING_WITH_BOOTLOADER);
									break;
                                case EFirmwareLoaderStateManaged.StateManagedSynchronized:
                                    updateStatusMessage(null, STATUS_SYNCHRONIZED_WITH_BOOTLOADER);
									break;
								case EFirmwareLoaderStateManaged.StateManagedInitializingBootloader:
									updateStatusMessage(null, STATUS_INITIALIZING_BOOTLOADER);
									break;
                                case EFirmwareLoaderStateManaged.StateManagedInitializedBootloader:
                                    updateStatusMessage(null, STATUS_INITIALIZED_BOOTLOADER);
									break;
								case EFirmwareLoaderStateManaged.StateManagedLoadingFirmware:
									updateStatusMessage(null, STATUS_LOADING_FIRMWARE_FILE);
									break;
								case EFirmwareLoaderStateManaged.StateManagedFirmwareLoaded:
                                    updateStatusMessage(null, STATUS_LOADED_FIRMWARE_FILE);
									break;
								case EFirmwareLoaderStateManaged.StateManagedErasingDriveMemory:
                                    updateStatusMessage(null, STATUS_ERASING_DRIVE_MEMORY);
									break;
								case EFirmwareLoaderStateManaged.StateManagedDriveMemoryErased:
									updateStatusMessage(null, STATUS_ERASED_DRIVE_MEMORY);
									break;
								case EFirmwareLoaderStateManaged.StateManagedWritingDriveMemory:
									updateStatusMessage(null, STATUS_WRITING_DRIVE_MEMORY);
									break;
                                case EFirmwareLoaderStateManaged.StateManagedDriveMemoryWritten:
                                    updateStatusMessage(null, STATUS_WRITTEN_DRIVE_MEMORY);
									break;
                                case EFirmwareLoaderStateManaged.StateManagedVerifyingChecksum:
                                    updateStatusMessage(null, STATUS_VERIFYING_CHECKSUM);
									break;
								case EFirmwareLoaderStateManaged.StateManagedChecksumVerified:
									updateStatusMessage(null, STATUS_VERIFIED_CHECKSUM);
									break;
								case EFirmwareLoaderStateManaged.StateManagedExecutingDriveApplication:
									updateStatusMessage(null, STATUS_EXECUTING_DRIVE_APPLICATION);
									break;
								case EFirmwareLoaderStateManaged.StateManagedDriveApplicationExecuted:
									updateStatusMessage(null, STATUS_EXECUTED_DRIVE_APPLICATION);
									break;
								default:
									break;
							}
						}));							
					};

                if(_isAdvancedMode)
                {
                    // Advanced mode flashes through the selected COM port; normal mode uses the
                    // matched device's index and the drive's node ID.
                    MCLIB_NET.MCLIB_NET.Instance.UpdateFW(_SelectedCOMPort, _tempFilePath, eventCallback);
                }
                else
				    MCLIB_NET.MCLIB_NET.Instance.UpdateFW(device.DeviceSpecificIndexGet(), _mcOnlineInfo.NodeID, _tempFilePath, eventCallback);

                updateStatusMessage(null, STATUS_DRIVE_RESTART);
                // The two-second pause keeps the restart message visible before the posted success
                // message replaces it.
                System.Threading.Thread.Sleep(2000);
                // Update the status message.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    updateStatusMessage(false, STATUS_DRIVE_UPDATED_SUCCESSFULLY);
                }));
			}
			catch (Exception exc)
			{
				// Update error message
				Application.Current.Dispatcher.BeginInvoke(new Action(() => 
				{   
					// Parse error code.
					string error = ErrorManager.GetFormattedErrorMessage(exc.Message);
					// When ErrorManager returns the message unchanged, the text is prefixed with
					// the stage inferred from the last status shown. Example: if the last status
					// was "Writing drive memory ...", the text becomes "Could not write drive
					// memory. Error code = " followed by the raw message. This block is posted
					// after the state updates already queued by the callback, so StatusMessage
					// holds the latest stage.
					if (error == exc.Message)
					{
						// Show generic error message.
						if (StatusMessage == STATUS_CONNECTING_TO_DRIVE ||
							StatusMessage == STATUS_CONNECTED_TO_DRIVE ||
							StatusMessage == STATUS_STARTING_BOOTLOADER_MODE ||
							StatusMessage == STATUS_SYNCHRONIZING_WITH_BOOTLOADER ||
							StatusMessage == STATUS_SYNCHRONIZED_WITH_BOOTLOADER)
						{
							error = "Could not connect to the drive. Error code = " + error;
						}
						else if (StatusMessage == STATUS_INITIALIZING_BOOTLOADER ||
								 StatusMessage == STATUS_INITIALIZED_BOOTLOADER)
						{
							error = "Could not initialize the bootloader. Error code = " + error;
						}
						else if (StatusMessage == STATUS_LOADING_FIRMWARE_FILE ||
								 StatusMessage == STATUS_LOADED_FIRMWARE_FILE)
						{
							error = "Could not load the firmware file. Error code = " + error;
						}
						else if (StatusMessage == STATUS_ERASING_DRIVE_MEMORY ||
								 StatusMessage == STATUS_ERASED_DRIVE_MEMORY)
						{
							error = "Could not erase drive memory. Error code = " + error;
						}
						else if (StatusMessage == STATUS_WRITING_DRIVE_MEMORY ||
								 StatusMessage == STATUS_WRITTEN_DRIVE_MEMORY)
						{
							error = "Could not write drive memory. Error code = " + error;
						}
						else if (StatusMessage == STATUS_VERIFYING_CHECKSUM ||
								 StatusMessage == STATUS_VERIFIED_CHECKSUM)
						{
							error = "Could not verify checksum. Error code = " + error;
						}
						else if (StatusMessage == STATUS_EXECUTING_DRIVE_APPLICATION ||
								 StatusMessage == STATUS_EXECUTED_DRIVE_APPLICATION)
						{
							error = "Could not execute drive application. Error code = " + error;
						}
						else
						{
							error = "Unexpected error occurred. Error code = " + error;
						}
					}
					
					// true selects the error brush for the final message.
					updateStatusMessage(true, "There was a problem during the process: " + Environment.NewLine + error + 
												   Environment.NewLine + Environment.NewLine + "Try again and if the error persists, reconnected the USB and reopen this window.");
				}));
			}
			finally
			{
				// Remove the temporal file.
				try 
				{
					//Unset Read-Only attribute and delete the file
					DirectoryInfo dInfo = new DirectoryInfo(_tempFilePath);
                    // Adds an allow rule giving the world SID (Everyone) full control on the temp
                    // path, then deletes the file; any failure here sets an "Error: ..." status.
                    DirectorySecurity dSecurity = dInfo.GetAccessControl();
                    dSecurity.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.FullControl, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.NoPropagateInherit, AccessControlType.Allow));
					dInfo.SetAccessControl(dSecurity);
					File.Delete(_tempFilePath);
				}
				catch (Exception exc)
				{
					// Update error message
					updateStatusMessage( true, "Error: " + exc.Message );
				}
			}
		}

        /// <summary>
        /// CAN counterpart of WorkerDoWork. It decrypts the firmware to the temp file, then drives
        /// the CAN bootloader step by step: init, open interface, software reset, connect, load
        /// hex, upload, checksum compare and run. Unlike WorkerDoWork it sets each status itself
        /// rather than through a callback. Closing the CAN interface and deleting the temp file
        /// happen in separate try blocks after the main one, so each runs whatever the outcome.
        /// </summary>
        private void WorkerDoCANUpdate(object sender, DoWorkEventArgs e)
        {
            // Becomes true right after the interface opens. The close step below runs only when it
            // is set, because until then iCanHandle still holds -1.
            bool bConnectionOpen = false;
            int iCanHandle = -1;

            #region Parse firmware file
            try
            {


                //  Create empty file to store the binary firmware.
                FileStream openFile = new FileStream(_tempFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                openFile.Close();

                // Decrypt the firmware file and store it in the temporal file.
                try
                {
                    Decrypt(EncryptedFilePath, _tempFilePath);
                }
                catch (Exception)
                {
                    throw new Exception(STATUS_FILE_COULD_NOT_BE_DECRYPTED);
                }
               

                cCANbootloaderNetLibBaseClass myCANBootloader = cCANbootloaderNetLibBaseClass.Instance;

                // Init library
                sBootloaderParameters oCANBootloaderParameters = new sBootloaderParameters();
                oCANBootloaderParameters.uiBootID  = 776;                  // sensor ID for boot       selection..
		        oCANBootloaderParameters.uiEraseID = 778;                  // sensor ID for erase      selection..
		        oCANBootloaderParameters.uiReadID  = 777;                  // sensor ID for read       selection..
		        oCANBootloaderParameters.uiWriteID = 779;                  // sensor ID for write      selection..
		        oCANBootloaderParameters.uiCheckSumID = 780;            // sensor ID for checksum   selection..
                oCANBootloaderParameters.uiRunID = 781;                 // sensor ID for run        selection..
                // Advanced mode addresses node 255 and clears bUseID; normal mode addresses the
                // connected drive's node ID with bUseID set.
                oCANBootloaderParameters.uiNodeID = _isAdvancedMode ? (uint)255 : (uint)_mcOnlineInfo.NodeID;
                oCANBootloaderParameters.bUseID = !_isAdvancedMode;
                oCANBootloaderParameters.ulBootloaderStartAddress = 0x54000;
		        oCANBootloaderParameters.ulBootloaderEndAddress = 0x55BFE;

                // Initialization happens before the interface is opened; the software reset later
                // reads its node ID from these same parameters.
                myCANBootloader.cblNetInitCANBootloader(ref oCANBootloaderParameters);

                string interfaceName = _canDevice;

                // Translates the display names in CanDevicesList into the substrings
                // GetCanInterface matches; "Kvaser" needs no translation because that check
                // lowercases the name.
                if (interfaceName.Equals("IXXAT"))
                {
                    interfaceName = "usb-to-can";
                }
                else if (interfaceName.Equals("PEAK"))
                {
                    interfaceName = "pcan";
                }

                // Advanced mode uses the adapter picked in the UI. Normal mode derives the
                // interface from the connected drive's device name, so that name must contain one
                // of the recognised substrings or GetCanInterface throws.
                ECANInterface eInterface = _isAdvancedMode ? 
                    GetCanInterface(interfaceName) : GetCanInterface(_mcOnlineInfo.Device.Name);

                // An unsupported BaudRate throws here, before any connection exists, so the close
                // step is skipped.
                ECANBaudrate eBaudRate = GetBaudRate(CANopenBaudRate);

                uint uiCOBID_TX = 10000;

                // Describes the MCU memory for the connect call; its end address equals the
                // bootloader end address set above, and the two other zones are passed as null.
                cMCUMemoryZone oMCUMemoryZone = new cMCUMemoryZone();
                oMCUMemoryZone.ulStartAddress = 0;
                oMCUMemoryZone.ulEndAddress = 0x55BFE;
                oMCUMemoryZone.iInstructionsxRow = 128;
                oMCUMemoryZone.iRowsxSector = 8;
                oMCUMemoryZone.iAddressesxInstruction = 2;
                oMCUMemoryZone.iBytesxInstruction = 4;

                cMCUMemoryZone structPICMemoryZone = null;
                cMCUMemoryZone structNVMMemoryZone = null;

                // Init variables where gui will be updated
                bool? bErrorFound = null;

                // bErrorFound is still null, so each of these updates also resets ErrorFound from
                // any earlier run back to neutral.
                updateStatusMessage(bErrorFound, STATUS_CONNECTING_TO_DRIVE);

                // Open CAN Interface
                myCANBootloader.cblNetOpenCANInterface((ECANFormat)0, eInterface, 0, 0, eBaudRate, ref iCanHandle);
                bConnectionOpen = true; //Once the connection is opened, we have to close it always
				
                updateStatusMessage(bErrorFound, STATUS_CONNECTED_TO_DRIVE);

                updateStatusMessage(bErrorFound, STATUS_STARTING_BOOTLOADER_MODE);

                // Sends a software reset to the target node, then waits 400 ms before connecting.
                myCANBootloader.cblNetSendSWReset(iCanHandle, oCANBootloaderParameters.uiNodeID);
                
                System.Threading.Thread.Sleep(400);

                // MCU Connect
                updateStatusMessage(bErrorFound, STATUS_STARTING_BOOTLOADER_MODE);

                // If this connect step fails, the status still reads "Starting bootloader mode
                // ...", so the catch reports a connection failure.
                myCANBootloader.cblNetMCUConnect(iCanHandle, uiCOBID_TX, oMCUMemoryZone, structPICMemoryZone, structNVMMemoryZone);

                updateStatusMessage(bErrorFound, STATUS_SYNCHRONIZED_WITH_BOOTLOADER);

                // Load hex file
                updateStatusMessage(bErrorFound, STATUS_LOADING_FIRMWARE_FILE);

                // A failure here happens under "Loading firmware file ...", so it is reported as
                // "Could not load the firmware file".
                myCANBootloader.cblNetLoadHexFile(iCanHandle, _tempFilePath);

                updateStatusMessage(bErrorFound, STATUS_LOADED_FIRMWARE_FILE);
                
                // Erase and upload happen in one call below under the writing status, so an erase
                // failure is reported as a write failure and the erasing statuses are never shown
                // on this path.
                updateStatusMessage(bErrorFound, STATUS_WRITING_DRIVE_MEMORY);

                // Erase and upload firmware
                myCANBootloader.cblNetUploadCode(iCanHandle, true, false, false);

                updateStatusMessage(bErrorFound, STATUS_WRITTEN_DRIVE_MEMORY);

                updateStatusMessage(bErrorFound, STATUS_VERIFYING_CHECKSUM);
                
                // Make sure MCU and uploaded firmware checksums both match
                ulong ulPCChecksum = 0;
                // Both checksums are read through ref parameters that start at 0. A mismatch
                // throws while the status reads "Verifying checksum ...", so the catch reports a
                // checksum failure.
                myCANBootloader.cblNetComputeHostChecksum(iCanHandle, ref ulPCChecksum);

                ulong ulMCUChecksum = 0;
                myCANBootloader.cblNetComputeMCUChecksum(iCanHandle, ref ulMCUChecksum);
                if (ulPCChecksum != ulMCUChecksum)
                {
                    throw new Exception("Host and drive checksums do not match");
                }

                updateStatusMessage(bErrorFound, STATUS_VERIFIED_CHECKSUM);

                updateStatusMessage(bErrorFound, STATUS_EXECUTING_DRIVE_APPLICATION);

                if (ulPCChecksum == ulMCUChecksum)
                {
                    // Starts the application on the MCU; execution reaches this call only when the
                    // checksums matched.
                    myCANBootloader.cblNetRunMCU(iCanHandle);
                }

                updateStatusMessage(bErrorFound, STATUS_EXECUTED_DRIVE_APPLICATION);

            }
            catch (Exception exc)
            {
                // Written to the field, not through ErrorFound, so the close step below, which
                // runs next on this thread, sees the failure even though the error message is only
                // posted to the dispatcher.
                _bErrorFound = true;
                
                // Update error message
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Parse error code.
                    string error = ErrorManager.GetFormattedErrorMessage(exc.Message);
                    // Same stage lookup as in WorkerDoWork; only the closing advice differs.
                    if (error == exc.Message)
                    {
                        // Show generic error message.
                        if (StatusMessage == STATUS_CONNECTING_TO_DRIVE ||
                            StatusMessage == STATUS_CONNECTED_TO_DRIVE ||
                            StatusMessage == STATUS_STARTING_BOOTLOADER_MODE ||
                            StatusMessage == STATUS_SYNCHRONIZING_WITH_BOOTLOADER ||
                            StatusMessage == STATUS_SYNCHRONIZED_WITH_BOOTLOADER)
                        {
                            error = "Could not connect to the drive. Error code = " + error;
                        }
                        else if (StatusMessage == STATUS_INITIALIZING_BOOTLOADER ||
                                 StatusMessage == STATUS_INITIALIZED_BOOTLOADER)
                        {
                            error = "Could not initialize the bootloader. Error code = " + error;
                        }
                        else if (StatusMessage == STATUS_LOADING_FIRMWARE_FILE ||
                                 StatusMessage == STATUS_LOADED_FIRMWARE_FILE)
                        {
                            error = "Could not load the firmware file. Error code = " + error;
                        }
                        else if (StatusMessage == STATUS_ERASING_DRIVE_MEMORY ||
                                 StatusMessage == STATUS_ERASED_DRIVE_MEMORY)
                        {
                            error = "Could not erase drive memory. Error code = " + error;
                        }
                        else if (StatusMessage == STATUS_WRITING_DRIVE_MEMORY ||
                                 StatusMessage == STATUS_WRITTEN_DRIVE_MEMORY)
                        {
                            error = "Could not write drive memory. Error code = " + error;
                        }
                        else if (StatusMessage == STATUS_VERIFYING_CHECKSUM ||
                                 StatusMessage == STATUS_VERIFIED_CHECKSUM)
                        {
                            error = "Could not verify checksum. Error code = " + error;
                        }
                        else if (StatusMessage == STATUS_EXECUTING_DRIVE_APPLICATION ||
                                 StatusMessage == STATUS_EXECUTED_DRIVE_APPLICATION)
                        {
                            error = "Could not execute drive application. Error code = " + error;
                        }
                        else
                        {
                            error = "Unexpected error occurred. Error code = " + error;
                        }
                    }

                    updateStatusMessage(true, "There was a problem during the process: " + Environment.NewLine + error + 
                                                        Environment.NewLine + Environment.NewLine + 
                                                        "Try again and if the error persists, reconnected the CAN and reopen this window.");
                    
                }));
            }
            #endregion


            try
            {
                // Close connection
                if (bConnectionOpen)
                {
                    // Runs after both success and failure, as long as the interface was opened.
                    System.Threading.Thread.Sleep(2000); //Aseguramos el refresco del mensaje gui
                    cCANbootloaderNetLibBaseClass.Instance.cblNetCloseCANInterface(iCanHandle);
                    // Success is shown only if no failure was recorded; null counts as success
                    // because the status updates in the main block pass null.
                    if (_bErrorFound == false || _bErrorFound == null)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            updateStatusMessage(false, STATUS_DRIVE_UPDATED_SUCCESSFULLY);
                        }));
                    }
                }
            }
            catch (Exception exc)
            {
                // The close error is shown only when _bErrorFound is exactly false; while it is
                // null or true, the existing status is kept.
                if (_bErrorFound == false) //Evitamos sobrescribir un mensaje de error previo
                {
                    string error;
                    // This exact library message gets a plain explanation; any other close error
                    // goes through ErrorManager.
                    if (exc.Message == "MCLNETAPI. Error in cblNetCloseCANInterface: -2")
                        error = "Unable to close CAN interface.\nIt is being used by another program or\nthe CAN device has been disconnected from the PC.";
                    else
                        error = ErrorManager.GetFormattedErrorMessage(exc.Message);


                    updateStatusMessage(true, "There was a problem during the process: " + Environment.NewLine + error + Environment.NewLine +
                                               Environment.NewLine + "Try again and if the error persists, reconnected the CAN and reopen this window.");
                }
            }


            try
            {
                // Same temp-file cleanup as in WorkerDoWork: it adds a full-control rule for the
                // world SID on the path, then deletes the file. It runs even when the main block
                // failed, and a failure here sets an "Error: ..." status.
                DirectoryInfo dInfo = new DirectoryInfo(_tempFilePath);
                DirectorySecurity dSecurity = dInfo.GetAccessControl();
                dSecurity.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.FullControl, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.NoPropagateInherit, AccessControlType.Allow));
                dInfo.SetAccessControl(dSecurity);
                File.Delete(_tempFilePath);
            }
            catch (Exception exc)
            {
                // Update error message
                updateStatusMessage(true, "Error: " + exc.Message);
            }

        }

        /// <summary>
        /// Maps a name to a CAN interface by case-insensitive substring, checked in order: "kvaser"
        /// (unless the name also contains "virtual"), then "pcan", then "usb-to-can". Anything else
        /// throws, including a virtual Kvaser. Example: "Kvaser Leaf" gives KVaser, "Kvaser
        /// Virtual" throws.
        /// </summary>
        private ECANInterface GetCanInterface(String deviceName)
        {
            ECANInterface eInterface;

            if (deviceName.ToLowerInvariant().Contains("kvaser") &&
                !deviceName.ToLowerInvariant().Contains("virtual"))
            {
                eInterface = ECANInterface.KVaser;
            }
            else if (deviceName.ToLowerInvariant().Contains("pcan"))
            {
                eInterface = ECANInterface.PCan;
            }
            else if (deviceName.ToLowerInvariant().Contains("usb-to-can"))
            {
                eInterface = ECANInterface.Ixxat;
            }
            else
            {
                throw new Exception("Interface driver not valid: " + deviceName);
            }

            return eInterface;
        }

        /// <summary>
        /// One-to-one mapping for the six supported rates; any other BaudRate value throws before a
        /// connection is attempted.
        /// </summary>
        private ECANBaudrate GetBaudRate(BaudRate eBaudRate)
        {
            ECANBaudrate eCANBaudrate;
            switch (eBaudRate)
            {
                case BaudRate.BaudRate_1M:
                    eCANBaudrate = ECANBaudrate.BRate_1M;
                    break;
                case BaudRate.BaudRate_500k:
                    eCANBaudrate = ECANBaudrate.BRate_500K;
                    break;
                case BaudRate.BaudRate_250k:
                    eCANBaudrate = ECANBaudrate.BRate_250K;
                    break;
                case BaudRate.BaudRate_125k:
                    eCANBaudrate = ECANBaudrate.BRate_125K;
                    break;
                case BaudRate.BaudRate_100k:
                    eCANBaudrate = ECANBaudrate.BRate_100K;
                    break;
                case BaudRate.BaudRate_50k:
                    eCANBaudrate = ECANBaudrate.BRate_50K;
                    break;
                default:
                    throw new Exception("BaudRate value not available");
            }
            return eCANBaudrate;
        }
        /// <summary>
        /// Decrypt the file.
        /// </summary>
        /// <param name="inputFile"></param>
        /// <param name="outputFile"></param>
        private void Decrypt(string inputFile, string outputFile)
        {
            byte[] m_KEY = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            System.Security.Cryptography.RC2CryptoServiceProvider RC2 = new System.Security.Cryptography.RC2CryptoServiceProvider();
            RC2.Key = m_KEY;
            RC2.IV = new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 }; // Eight 0 Bytes
            // The whole file is read into memory and pushed through the decryptor. Closing the
            // CryptoStream flushes the final block, after which ms holds the plaintext. A wrong
            // key or corrupt input shows up as an exception from Write or Close, which the workers
            // turn into the could-not-decrypt message.
            byte[] encrypted = File.ReadAllBytes(inputFile);
            MemoryStream ms = new MemoryStream();
            System.Security.Cryptography.CryptoStream cs = new System.Security.Cryptography.CryptoStream(ms, RC2.CreateDecryptor(), System.Security.Cryptography.CryptoStreamMode.Write);
            cs.Write(encrypted, 0, encrypted.Length);
            cs.Close();
            byte[] decrypted = ms.ToArray();

            // The real firmware begins after de following bytes:
            //  - 2 Bytes for checksum
            //  - 4 Bytes for length
            int addrLen = (int)Math.Pow(2, 16);
            int sumLen = 2;
            int headerLen = 6;
            int initialOffset = 0;
            // The header size depends on the decrypted length: up to 65536 + 2 = 65538 bytes only
            // 2 bytes are skipped, above that 6. Example: 1,000 decrypted bytes write bytes 2 to
            // 999 (998 bytes); 70,000 bytes write bytes 6 to 69,999 (69,994 bytes).
            if (decrypted.Length <= (addrLen + sumLen))
            {
                initialOffset = sumLen;
            }
            else
            {
                initialOffset = headerLen;
            }
            List<byte> bytesFilter = new List<byte>();
            for (int i = initialOffset; i < decrypted.Length; i++)
            {
                bytesFilter.Add(decrypted[i]);
            }

            // FileMode.Create truncates the file the worker created, so no stale bytes from a
            // longer earlier image remain.
            FileStream fs = new FileStream(outputFile, FileMode.Create, FileAccess.Write);
            fs.Write(bytesFilter.ToArray(), 0, bytesFilter.ToArray().Length);
            fs.Close();
        }

        

        /// <summary>
        /// Work doing in background once the worker has finished.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WorkerWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
			// Invoke waits until the UI thread has cleared IsLoadingFirmware, which re-enables
			// refresh and re-evaluates CanStartUpdatingFirmware.
			Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                 this.IsLoadingFirmware = false;
            }));
        }

		/// <summary>
		/// Method to update the current status message and its color.
		/// </summary>
		/// <param name="bErrorFound"></param>
		/// <param name="msg"></param>
		private void updateStatusMessage(bool? bErrorFound, string msg)
		{
			// ErrorFound goes first and also raises StatusColor. Most status changes go through
			// here so text and colour are set as a pair, though the CAN worker's catch also writes
			// the error flag field directly.
			ErrorFound = bErrorFound;
			StatusMessage = msg;
		}

        private void UpdateCOMPortsWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the background thread; the refresh button stays disabled for the whole scan
            // and is re-enabled in UpdateCOMPortsWorkerWorkCompleted.
            RefreshCOMPortListText = REFRESH_TEXT_WAITING;
            RefreshCOMPortListEnabled = false;

            UpdateCOMPortList();
        }

        private void UpdateCOMPortsWorkerWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Restores the button and, if nothing is selected yet, picks the first port found.
            // Reading COMPortsList may first reselect the last used port, in which case the
            // selection is no longer null and the first port is not forced.
            RefreshCOMPortListText = REFRESH_TEXT_DEFAULT;
            RefreshCOMPortListEnabled = true;

            if (_SelectedCOMPort == null && COMPortsList.Count > 0)
            {
                SelectedCOMPort = COMPortsList[0];
            }
        }

        private void UpdateCOMPortList()
        {
            // Any failure is swallowed and leaves the previous list; if the enumeration throws,
            // the collection is not cleared.
            try
            {
                // Port enumeration runs on the worker thread; only the rebuild is marshalled with
                // Invoke, because a bound ObservableCollection must be changed on the UI thread.
                List<string> ports = MCManagerClass.Instance.GetCOMPorts();
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                {
                    // Clearing and refilling keeps the same collection instance the UI is bound
                    // to, instead of assigning a new one.
                    COMPortsList.Clear();
                    foreach (string nameCOMPort in ports)
                    {
                        COMPortsList.Add(nameCOMPort);
                    }
                    OnPropertyChanged("COMPortsList");
                }));
            }
            catch (Exception)
            {

            }
        }

        #endregion

    }
}
