/*
 * Runs a firmware update over a CAN bootloader from a WPF view model: OnLoad lists the recognised
 * CAN adapters with their channels and the baud rates, and the two commands pick a hex file and
 * start the update. After the user confirms, the update runs on a BackgroundWorker while a modal
 * loading window is shown. The worker disconnects any connected motion controller, opens the CAN
 * interface, resets the node, uploads the file, compares checksums and starts the firmware. It
 * records the outcome in shared error fields, which the completion handler reads to show an error
 * after the loading view model is closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Telerik.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;

using MCLIB_NET;
using MCManager.Models;
using MCManager.ViewModels;
using MCManager.Views;

using CANbootloaderNetLib;

namespace GardeVex.ViewModels
{
    public class GardeVexViewModel : ViewModelBase
    {
        /// <summary>
        /// Driver codes produced by GetDeviceDriver and turned into an ECANInterface by
        /// getCanInterface; within this class they only link those two lookups.
        /// </summary>
        private const UInt32 u32CPeakDriver = 11;
        private const UInt32 u32CKVaserDriver = 17;
        private const UInt32 u32CIXXATDriver = 18;

        /// <summary>
        /// These strings are both the text listed in BaudRateValues and the case labels in
        /// getBaudRate, so the value the user selects maps straight back to an ECANBaudrate.
        /// </summary>
        private const String sCBaudRate1M = "1 Mbps";
        private const String sCBaudRate500K = "500 kbps";
        private const String sCBaudRate250K = "250 kbps";
        private const String sCBaudRate125K = "125 kbps";

        /// <summary>
        /// Supplied by the hosting control; when it is online the worker closes it before flashing
        /// and reuses its NetworkID as the node to reset.
        /// </summary>
        private MotionController _motionController;

        #region Propierties

        public MotionController MotionController
        {
            get { return _motionController; }
            set { _motionController = value; }
        }

        private String _sDevice;
        public String Device
        { 
            get
            {
                return _sDevice;               
            }
            set {
                _sDevice = value;
                // ChannelValues depends on the selected device, so it is re-notified here so that
                // the channel list follows the adapter choice.
                OnPropertyChanged(() => Device);
                OnPropertyChanged(() => ChannelValues); 
            }
        }

        private ObservableCollection<String> _deviceValues;
        public ObservableCollection<String> DeviceValues
        { 
            get
            {
                return _deviceValues;
               
            }
            set
            {
                _deviceValues = value;
                OnPropertyChanged(() => DeviceValues);
            }
        }

        private String _sChannel;
        public String Channel
        {
            get
            {
                return _sChannel;

            }
            set
            {
                _sChannel = value;
                OnPropertyChanged(() => Channel);
            }
        }

        /// <summary>
        /// Keyed by adapter friendly name; filled by OnLoad and holding a null value for the
        /// no-devices placeholder.
        /// </summary>
        private Dictionary<String, ObservableCollection<String>> _channelValues;
        public ObservableCollection<String> ChannelValues
        {
            get
            {
                // An adapter that reported zero channels is listed by OnLoad but has no entry here,
                // so it gives null like the placeholder.
                if (_channelValues != null && _sDevice != null && _channelValues.ContainsKey(_sDevice) && _channelValues[_sDevice] != null)
                {
                    // Every read of ChannelValues resets Channel to the first channel of the
                    // selected adapter; OnLoad only stores lists with at least one channel, so a
                    // first element exists.
                    Channel = _channelValues[_sDevice].ElementAt(0);
                    return _channelValues[_sDevice];
                }
                else
                {
                    return null;
                }
            }
        }

        private String _sBaudRate;
        public String BaudRate
        {
            get
            {
                return _sBaudRate;

            }
            set
            {
                _sBaudRate = value;
                OnPropertyChanged(() => BaudRate);
            }
        }

        private ObservableCollection<String> _baudRateValues;
        public ObservableCollection<String> BaudRateValues
        {
            get
            {
                return _baudRateValues;

            }
            set
            {
                _baudRateValues = value;
                OnPropertyChanged(() => BaudRateValues);
            }
        }

        private String _sFileName;
        public String FileName
        {
            get
            {
                return _sFileName;

            }
            set
            {
                _sFileName = value;
                OnPropertyChanged(() => FileName);
            }
        }

        private String _sResultOperation;
        public String ResultOperation
        {
            get
            {
                return _sResultOperation;

            }
            set
            {
                _sResultOperation = value;
                OnPropertyChanged(() => ResultOperation);
            }
        }

        /// <summary>
        /// Defaults to 32 in the constructor, but it is sent to the bootloader and used for the
        /// reset only while UseNodeID is true.
        /// </summary>
        private UInt32 _nodeID;
        public UInt32 NodeID
        {
            get
            {
                return _nodeID;

            }
            set
            {
                _nodeID = value;
                OnPropertyChanged(() => NodeID);
            }
        }

        private Boolean _useNodeID;
        public Boolean UseNodeID
        {
            get
            {
                return _useNodeID;

            }
            set
            {
                _useNodeID = value;
                OnPropertyChanged(() => UseNodeID);
            }
        }

        #endregion


        /// <summary>
        /// Only wires up commands and the worker; the device, channel and baud lists stay empty
        /// until OnLoad runs.
        /// </summary>
        public GardeVexViewModel()
        {
            _motionController = null;
            FileName = null;
            ResultOperation = null;
            _nodeID = 32;
            _useNodeID = false;

            SelectFileCommand = new DelegateCommand(OnSelectFile);
            ConnectCommand = new DelegateCommand(OnConnect);

            // DoWork runs the update off the UI thread, and RunWorkerCompleted is raised back on
            // the UI thread because the worker is started from a UI event handler.
            _bWorkerLoading = new BackgroundWorker();
            _bWorkerLoading.DoWork += new DoWorkEventHandler(WorkerDoUpdate);
            _bWorkerLoading.RunWorkerCompleted += new RunWorkerCompletedEventHandler(WorkerUpdateCompleted);

            if (_channelValues == null)
            {
                _channelValues = new Dictionary<String, ObservableCollection<String>>();
            }
        }

        /// <summary>
        /// Rebuilds all selection lists from a fresh scan, so calling it again replaces any
        /// previous lists and selections.
        /// </summary>
        public void OnLoad()
        {
            _deviceValues = new ObservableCollection<string>();
            MCLIB_NET.MCLIB_NET.Instance.ScanDevices();
            List<MCLIB_NET.Device> lDevices = MCLIB_NET.MCLIB_NET.Instance.DevicesGet();

            foreach (MCLIB_NET.Device device in lDevices)
            {
                sDeviceInfo devInfo = device.DeviceInfoGet();
                // This name test uses the same substrings, in the same way, as GetDeviceDriver, so
                // any adapter listed here can later be resolved to a driver.
                if ((devInfo.strFriendlyName.ToLowerInvariant().Contains("kvaser") &&
                    !devInfo.strFriendlyName.ToLowerInvariant().Contains("virtual")) ||
                    devInfo.strFriendlyName.ToLowerInvariant().Contains("pcan") ||
                    devInfo.strFriendlyName.ToLowerInvariant().Contains("usb-to-can"))
                {
                    _deviceValues.Add(devInfo.strFriendlyName);

                    List<Channel> channelsDevice = device.ChannelsGet();
                    if (channelsDevice.Count > 0)
                    {
                        ObservableCollection<String> channels = new ObservableCollection<string>();
                        for (int index = 0; index < channelsDevice.Count; index++)
                        {
                            // Channels are listed by their index as a string; the selected Channel
                            // is the channel passed to the CAN interface open call.
                            channels.Add(index.ToString());
                        }
                        // Two adapters with the same friendly name appear twice in the list but
                        // share one dictionary entry, the last one written.
                        _channelValues[devInfo.strFriendlyName] = channels;
                    }
                }
            }

            if (_deviceValues.Count > 0)
            {
                // Setting Device before DeviceValues and ChannelValues are notified still works,
                // because both notifications follow and ChannelValues selects the first channel
                // when read.
                Device = _deviceValues.ElementAt(0);
            }
            else
            {
                // With no matching adapter a placeholder entry is selected and mapped to null, so
                // ChannelValues is null; an update attempted with it fails in GetDeviceDriver and
                // is reported as an error.
                _deviceValues.Add("No devices detected");
                Device = _deviceValues.ElementAt(0);
                _channelValues[Device] = null;
            }

            OnPropertyChanged(() => DeviceValues);
            OnPropertyChanged(() => ChannelValues);

            // The baud list is rebuilt in a fixed order and defaults to its first entry, 1 Mbps.
            _baudRateValues = new ObservableCollection<string>();
            _baudRateValues.Add(sCBaudRate1M);
            _baudRateValues.Add(sCBaudRate500K);
            _baudRateValues.Add(sCBaudRate250K);
            _baudRateValues.Add(sCBaudRate125K);
            OnPropertyChanged(() => BaudRateValues);
            BaudRate = _baudRateValues.ElementAt(0);

            ResultOperation = null;
        }

        
        public DelegateCommand SelectFileCommand { get; set; }
        /// <summary>
        /// FileName changes only when the dialog returns true; cancelling keeps the previous
        /// selection.
        /// </summary>
        private void OnSelectFile(Object parameter)
        {
            try
            {
                // *.hex
                var openFileDlg = new Microsoft.Win32.OpenFileDialog();
                openFileDlg.DefaultExt = ".hex";
                openFileDlg.Filter = "Bootloader files (.hex)|*.hex|All files (*.*)|*.*";
               
                // Show open file dialog box
                Nullable<bool> result = openFileDlg.ShowDialog();
                if (result == true)
                {
                    // show file name in txt box
                    FileName = openFileDlg.FileName;
                }
                
            }
            catch (Exception ex)
            {
                MCManagerClass.ShowError(ex.Message);
            }

        }

        public DelegateCommand ConnectCommand { get; set; }
        /// <summary>
        /// An empty or null FileName stops here before any confirmation, since the worker loads
        /// FileName directly.
        /// </summary>
        private void OnConnect(Object parameter)
        {
            if (FileName == null || FileName == "")
            {
                MCManagerClass.ShowError("No file selected!");
                return;
            }

            // must disconnect from motion controller before
            DialogParameters parameters = new DialogParameters();
            parameters.Owner = (ContentControl)(Application.Current.MainWindow);
            parameters.Header = "Connect Bootloader";
            parameters.Content = "This will disconnect actual node and reset its firmware.\nContinue anyway?";
           
            parameters.OkButtonContent = "Yes";
            parameters.CancelButtonContent = "No";
            // The update is started from the Closed handler, so it only runs after the user has
            // answered the confirmation.
            parameters.Closed += OnClosedRead;

            RadWindow.Confirm(parameters);
        }

        /// <summary>
        /// Only DialogResult true (the Yes button) starts anything; No or closing the dialog leaves
        /// all state untouched.
        /// </summary>
        private void OnClosedRead(object sender, WindowClosedEventArgs e)
        {
            if (e.DialogResult == true)
            {
                try                
                {
                    // The error flag and message are reset for each run, so an error left from an
                    // earlier run is not shown again.
                    _bErrorFound = false;
                    _sErrorMessage = "Undefined error";

                    // If a previous run is still busy no new job starts, but the loading window is
                    // still shown and is closed when that running job completes.
                    if (!_bWorkerLoading.IsBusy)
                    {
                        _bWorkerLoading.RunWorkerAsync();
                    }

                    // The worker reaches _loadingViewModel only through Dispatcher.Invoke, which
                    // the UI thread handles once ShowDialog runs its message loop, after the
                    // assignment below.
                    _loadingViewModel = new LoadingViewModel();
                    _loadingViewModel.IsBusy = true;
                    _loadingViewModel.Message = "Connecting to Motion Controller...";

                    _loadingWindow = new LoadingWindow();
                    _loadingWindow.Owner = (ContentControl)(Application.Current.MainWindow);
                    _loadingWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    _loadingWindow.Header = "Please Wait";
                    _loadingWindow.ResizeMode = ResizeMode.NoResize;
                    _loadingWindow.CanMove = false;

                    _loadingWindow.setDataContext(_loadingViewModel);
                    // ShowDialog blocks this handler until the window is closed; while it waits,
                    // the dispatcher keeps processing the worker's message updates.
                    _loadingWindow.ShowDialog();
                }
                catch (Exception ex)
                {
                    MCManagerClass.ShowError(ex.Message);
                }
            }
        }

        /// <summary>
        /// Example: "500 kbps" matches sCBaudRate500K and returns BRate_500K; null or any other
        /// text falls out of the switch and throws.
        /// </summary>
        private ECANBaudrate getBaudRate(String sBaudRate)
        {
            switch (sBaudRate)
            {
                case sCBaudRate1M: return ECANBaudrate.BRate_1M;
                case sCBaudRate500K: return ECANBaudrate.BRate_500K;
                case sCBaudRate250K: return ECANBaudrate.BRate_250K;
                case sCBaudRate125K: return ECANBaudrate.BRate_125K;
            }

            throw new Exception("BaudRate value not available");
        }

        /// <summary>
        /// Unknown codes throw; the exception becomes the worker's error message through its catch
        /// block.
        /// </summary>
        private ECANInterface getCanInterface(UInt32 u32Driver)
        {
            switch (u32Driver)
            {
                case u32CKVaserDriver: return ECANInterface.KVaser;
                case u32CPeakDriver: return ECANInterface.PCan;
                case u32CIXXATDriver: return ECANInterface.Ixxat;
                default: throw new Exception("Interface driver not valid: " + u32Driver);
            }
        }

        /// <summary>
        /// Example: a name containing "USB-to-CAN" lowercases to include "usb-to-can", skips the
        /// first two tests and returns 18, which getCanInterface maps to ECANInterface.Ixxat. The
        /// virtual check only applies to the first test.
        /// </summary>
        private UInt32 GetDeviceDriver(String deviceName)
        {
            if (deviceName.ToLowerInvariant().Contains("kvaser") &&
                !deviceName.ToLowerInvariant().Contains("virtual"))
            {
                return u32CKVaserDriver;
            }
            else if (deviceName.ToLowerInvariant().Contains("pcan"))
            {
                return u32CPeakDriver;
            }
            else if (deviceName.ToLowerInvariant().Contains("usb-to-can"))
            {
                return u32CIXXATDriver;
            }
            else 
            {
                throw new Exception("Unable to determine interface driver");
            }
        }

        #region Loading Window
        private LoadingWindow _loadingWindow;
        private LoadingViewModel _loadingViewModel;
        private BackgroundWorker _bWorkerLoading;
        /// <summary>
        /// Written by the worker and read by WorkerUpdateCompleted; the completion event is raised
        /// after DoWork returns, so the final values are seen.
        /// </summary>
        private Boolean _bErrorFound;
        private String _sErrorMessage;

        private Boolean _bIsConnectEnabled;

        /// <summary>
        /// Runs on a thread-pool thread; exceptions are caught inside and turned into _bErrorFound
        /// and _sErrorMessage, so the completion handler never relies on e.Error.
        /// </summary>
        private void WorkerDoUpdate(object sender, DoWorkEventArgs e)
        {
            Boolean bIsOpenCANInterface = false;
            Int32 iCANProtocolID = -1;

            Boolean hasDisconnectedFromCurrentDrive = false;

            try
            {
                // Cleared at the start and set only on a verified update, so after a failed run it
                // stays empty.
                ResultOperation = "";

                cCANbootloaderNetLibBaseClass cblNetLib = cCANbootloaderNetLibBaseClass.Instance;

                sBootloaderParameters sBootParameters = new sBootloaderParameters();
                sBootParameters.uiBootID = 776;
                sBootParameters.uiEraseID = 778;
                sBootParameters.uiReadID = 777;
                sBootParameters.uiWriteID = 779;
                sBootParameters.uiCheckSumID = 780;
                sBootParameters.uiRunID = 781;
                // With UseNodeID false the bootloader gets 255 and bUseID false; otherwise it gets
                // the NodeID value.
                sBootParameters.uiNodeID = _useNodeID ? _nodeID : 255;
                sBootParameters.bUseID = _useNodeID;
                sBootParameters.ulBootloaderStartAddress = 344064;
                sBootParameters.ulBootloaderEndAddress = 350206;
                // init bootloader
                cblNetLib.cblNetInitCANBootloader(ref sBootParameters);

                // connect to motion controller
                ECANInterface eCanInterface = getCanInterface(GetDeviceDriver(Device));
                ECANBaudrate eECANBaudrae = getBaudRate(BaudRate);
                UInt32 u32ConnectionTimeout = 10000;

                cMCUMemoryZone cmcuMemoryZone = new cMCUMemoryZone();
                cmcuMemoryZone.ulStartAddress = 0;
                // The end address equals ulBootloaderEndAddress set above; no reserved or emulated
                // EEPROM zone is passed.
                cmcuMemoryZone.ulEndAddress = 350206;
                cmcuMemoryZone.iInstructionsxRow = 128;
                cmcuMemoryZone.iRowsxSector = 8;
                cmcuMemoryZone.iAddressesxInstruction = 2;
                cmcuMemoryZone.iBytesxInstruction = 4;

                cMCUMemoryZone cmcuReservedMemoryZone = null;
                cMCUMemoryZone cmcuEmulatedEEPROMMemoryZone = null;

                // Stays null unless a connected controller's NetworkID is read below or UseNodeID
                // is set; with neither, no reset is sent.
                UInt32? nodeID = null;
                if (_motionController != null && _motionController.OnlineInfo != null &&
                _motionController.OnlineInfo.IsConnected && !_motionController.ConnectionLost)
                {
                    // closeController runs on the UI thread; any failure there is swallowed, but
                    // the flag is already set, so the pause and navigation below still happen.
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Send, new Action(() =>
                    {
                        _loadingViewModel.Message = "Disconnecting from actual motion controller...";
                        hasDisconnectedFromCurrentDrive = true;

                        try
                        {
                            nodeID = (UInt32)_motionController.NetworkID;
                            MCManagerClass.Instance.closeController(_motionController.OnlineInfo, _motionController.Type, false);
                        }
                        catch
                        {
                        }
                    }));
                }

                if (hasDisconnectedFromCurrentDrive)
                {
                    // Waits three seconds after the controller has been closed before the
                    // bootloader opens its own CAN interface.
                    Thread.Sleep(3000);
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Send, new Action(() =>
                    {
                        _loadingViewModel.Message = "Connecting to Motion Controller...";
                    }));
                }

                // Standard 11-bit CAN identifiers (Can20A) are used; the flag below records that a
                // close is needed even if later steps throw.
                cblNetLib.cblNetOpenCANInterface(ECANFormat.Can20A, eCanInterface, Convert.ToInt32(Channel), 0, eECANBaudrae, ref iCANProtocolID);   
                bIsOpenCANInterface = true;

                try
                {
                    // An explicit NodeID overrides the controller's NetworkID. Example: controller
                    // NetworkID 5 with UseNodeID false resets node 5; with UseNodeID true and
                    // NodeID 32 it resets node 32. Reset failures are ignored so that MCUConnect
                    // still gets to try.
                    if (_useNodeID)
                    {
                        nodeID = _nodeID;
                    }
                    // Reset the node
                    if (nodeID != null)
                    {
                        cblNetLib.cblNetSendSWReset(iCANProtocolID, nodeID.Value);
                    }
                }
                catch { }

                cblNetLib.cblNetMCUConnect(iCANProtocolID, u32ConnectionTimeout, cmcuMemoryZone, cmcuReservedMemoryZone, cmcuEmulatedEEPROMMemoryZone);
                
                // load hex and upload
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Send, new Action(() =>
                {
                    _loadingViewModel.Message = "Downloading new Firmware...";
                }));
                
                // The hex file is read only at this point, so a missing or unreadable file is
                // reported after the node has already been reset.
                cblNetLib.cblNetLoadHexFile(iCANProtocolID, FileName);
                cblNetLib.cblNetUploadCode(iCANProtocolID, true, false, false);

                UInt64 ui64HostChecksum = 0;
                // Both checksums are read into local variables through ref parameters; starting
                // from 0 keeps them defined if the library leaves them unchanged.
                cblNetLib.cblNetComputeHostChecksum(iCANProtocolID, ref ui64HostChecksum);
                UInt64 ui64MCUChecksum = 0;
                cblNetLib.cblNetComputeMCUChecksum(iCANProtocolID, ref ui64MCUChecksum);

                // The firmware is started, and success reported, only when the checksums match.
                if (ui64HostChecksum == ui64MCUChecksum)
                {
                    cblNetLib.cblNetRunMCU(iCANProtocolID);
                    ResultOperation = "Firmware update successful";
                }
                else
                {
                    _bErrorFound = true;
                    _sErrorMessage = "Firmware checksum mismatch: the firmware was not started.";
                }
            }
            catch (Exception ex)
            {
                _bErrorFound = true;
                // Two library errors are matched by their exact message text and given friendly
                // wording; any other message goes through ErrorManager.
                if (ex.Message == "CANbootloaderNetLib. Error in cblNetMCUConnect: -4")
                {
                    _sErrorMessage = "Unable to connect to motion controller: Timeout.";
                }
                else if (ex.Message == "CANbootloaderNetLib. Error in cblNetUploadCode: -6")
                {
                    _sErrorMessage = "Critical Error during update";
                }
                else
                {
                    _sErrorMessage = ErrorManager.GetFormattedErrorMessage(ex.Message);
                }
            }     
            
            // Kept out of the main try so the interface is closed after failures as well; a close
            // error is recorded only when no earlier error exists, so the first error is the one
            // shown.
            try
            {
                if (bIsOpenCANInterface)
                {
                    cCANbootloaderNetLibBaseClass.Instance.cblNetCloseCANInterface(iCANProtocolID);
                }
            }
            catch (Exception ex)
            {
                if (!_bErrorFound)
                {
                    _bErrorFound = true;
                    if (ex.Message == "MCLNETAPI. Error in cblNetCloseCANInterface: -2")
                    {
                        _sErrorMessage = "Unable to close CAN interface.\nIt is being used by another program or\nthe CAN device has been disconnected from the PC.";
                    }
                    else
                    {
                        _sErrorMessage = ErrorManager.GetFormattedErrorMessage(ex.Message);
                    }
                }
            }       

            try
            {
                // Navigation happens only when this run disconnected a controller, and only while
                // the main window is still loaded; failures are ignored.
                if (hasDisconnectedFromCurrentDrive)
                {
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        if (Application.Current != null && Application.Current.MainWindow != null &&
                        Application.Current.MainWindow.IsLoaded)
                        {
                            Microsoft.Practices.Prism.Regions.IRegionManager regionManager =
                            ServiceLocator.Current.GetInstance<Microsoft.Practices.Prism.Regions.IRegionManager>();

                            regionManager.Regions["MainRegion"].RequestNavigate("OnlineStartView");
                        }
                    }));
                }
            }
            catch { }
        }

        /// <summary>
        /// Runs on the UI thread; the loading view model is closed first, then any recorded error
        /// is shown.
        /// </summary>
        private void WorkerUpdateCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            _loadingViewModel.IsBusy = false;
            _loadingViewModel.OnClose(null);

            if (_bErrorFound)
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Send, new Action(() =>
                {
                    MCManagerClass.ShowError(_sErrorMessage);
                }));
            }
        }

        #endregion
    }
}
