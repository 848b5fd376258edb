using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using MCLIB_NET;
using MCManager.Models.Enums;
using MCManager.Views;
using MCManager.ViewModels;
using Telerik.Windows.Controls;
using System.Threading;
using System.Windows.Threading;
using EDataType = MCLIB_NET.EDataTypeManaged;
using MCManager;

namespace MCManager.Models
{
    public class MCManagerClass : ViewModelBase
    {
        public event EventHandler OnlineViewShow;
        public event EventHandler OnlineViewHidden;

        public const uint OLD_VERSION_VALUE_0 = 0;
        public const uint OLD_VERSION_VALUE_1 = 1;

        private SolidColorBrush _scopeDotBrush = Brushes.LightGray;
        private ObservableCollection<ITreeItem> _onlineMcList;
        private ObservableCollection<ITreeItem> _offlineMcList;
        private ObservableCollection<Device> _devices;
        private CurrentDriveInfo _currentDrive;

        public string SelectedCOMPort;
        private MCLIB_NET.MCLIB_NET _MCLIB_NET;

        private static uint _uniqueIDGenerator;

        private MCManagerClass() {
            IsApplicationClosing = false; // This flag will be used to detect if the app is closing to not display any window
            _onlineMcList = new ObservableCollection<ITreeItem>();
            _offlineMcList = new ObservableCollection<ITreeItem>();
            _devices = new ObservableCollection<Device>();
            _currentDrive = new CurrentDriveInfo();
            _currentDrive.Name = "N/A";
            _currentDrive.CurrentState = Enums.StateMachine.Unknown;
            _currentDrive.FaultMessage = "";

            LayoutValues.BaseBrush.Freeze();
            LayoutValues.ModifiedBrush.Freeze();
            LayoutValues.WizardSuccessBrush.Freeze();
            LayoutValues.WizardErrorBrush.Freeze();
            LayoutValues.StatusBarBackgroundGreenBrush.Freeze();
            LayoutValues.StatusBarBackgroundOrangeBrush.Freeze();
            LayoutValues.StatusBarBackgroundRedBrush.Freeze();
            LayoutValues.StatusBarBackgroundDefaultBrush.Freeze();
            
            // Loads MCLIB_NET and loads first available drivers / port
            _MCLIB_NET = MCLIB_NET.MCLIB_NET.Instance;
            try
            {
                _MCLIB_NET.Init();
            }
            catch (Exception ex) {
                Dispatcher.CurrentDispatcher.BeginInvoke(new System.Action(() =>
                {
                    ShowError(ex.Message);
                }));
            }

            // Drivers will be loaded from the config file depending on them being activated or not

            try
            {
                if ((bool)ConfigParametersManager.Instance.GetValue("serial_rs232_active") == true)
                {
                    _MCLIB_NET.LibLoad(EDriverTypeManaged.SERIAL_PORT);
                }
            }
            catch (System.Exception) { }

            try
            {
                if ((bool)ConfigParametersManager.Instance.GetValue("can_open_kvaser_active") == true)
                {
                    _MCLIB_NET.LibLoad(EDriverTypeManaged.CAN_OPEN_KVASER);
                }
            }
            catch (System.Exception) { }

            try
            {
                if ((bool)ConfigParametersManager.Instance.GetValue("can_open_peak_active") == true)
                {
                    _MCLIB_NET.LibLoad(EDriverTypeManaged.CAN_OPEN_PEAK);
                }
            }
            catch (System.Exception) { }
           
            try
            {
                if ((bool)ConfigParametersManager.Instance.GetValue("can_open_ixxat_active") == true)
                {
                    _MCLIB_NET.LibLoad(EDriverTypeManaged.CAN_OPEN_IXXAT);
                }
            }
            catch (System.Exception) { }

            try
            {
                if ((bool)ConfigParametersManager.Instance.GetValue("can_open_vector_active") == true)
                {
                    _MCLIB_NET.LibLoad(EDriverTypeManaged.CAN_OPEN_VECTOR);
                }
            }
            catch (System.Exception) { }

            try
            {
                if ((bool)ConfigParametersManager.Instance.GetValue("can_open_lawicel_active") == true)
                {
                    _MCLIB_NET.LibLoad(EDriverTypeManaged.CAN_OPEN_LAWICEL);
                }
            }
            catch (System.Exception) { }

            try
            {
                if ((bool)ConfigParametersManager.Instance.GetValue("virtual_node_active") == true)
                {
                    _MCLIB_NET.SetVirtualNodeEnable(true);
                }
            }
            catch (System.Exception) { }
        }

        // Destructor
        ~MCManagerClass() 
        {
            try
            {
                _MCLIB_NET.LibUnloadAll();
                _MCLIB_NET.Close();
            }
            catch
            {
            }
        }

        // Singleton instance
        private static MCManagerClass instance = null;
        public static MCManagerClass Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new MCManagerClass();
                }
                return instance;
            }
        }

        public bool IsOnlineViewShown
        {
            set
            {
                if (value == true)
                {
                    OnlineViewShow?.Invoke(null, null);
                }
                else
                {
                    OnlineViewHidden?.Invoke(null, null);
                }
            }
        }

        // Main window
        public RadWindow MainWindow { get; set; }

        public bool IsApplicationClosing { get; set; }

        public ObservableCollection<ITreeItem> OnlineMControllers
        {
            get { return _onlineMcList; }
            set 
            {
                _onlineMcList = value;
                this.OnPropertyChanged("OnlineMControllers"); }
        }

        public ObservableCollection<ITreeItem> OfflineMControllers
        {
            get { return _offlineMcList; }
            set
            {
                _offlineMcList = value;
                this.OnPropertyChanged("OfflineMControllers"); }
        }

        public ObservableCollection<Device> Devices
        {
            get { return _devices; }
            set
            {
                _devices = value;
                this.OnPropertyChanged("Devices");
            }
        }

        public CurrentDriveInfo CurrentDriveInfo
        {
            get { return _currentDrive; }
            set 
            {
                _currentDrive = value;
                this.OnPropertyChanged("CurrentDriveInfo");
            }
        }

        public SolidColorBrush ScopeDotBrush
        {
            get
            {
                return _scopeDotBrush;
            }
            set
            {
                _scopeDotBrush = value;
                this.OnPropertyChanged(() => ScopeDotBrush);
            }
        }
        public static uint GetNextUniqueID()
        {
            _uniqueIDGenerator++;
            return _uniqueIDGenerator;
        }

        // Return true if the parameter is in the blacklist
        public bool IsInBlackList(uint index)
        {
            if (Convert.ToBoolean(ConfigurationManager.Instance.GetValue("IsBlackListEnabled")) == false)
            {
                return false;
            }          

            List<uint> blackList = new List<uint>() {
                0x1400,0x1401,0x1402,0x1403,
                0x1600,0x1601,0x1602,0x1603,
                0x1800,0x1801,0x1802,0x1803,
                0x1A00,0x1A01,0x1A02,0x1A03,
                0x2000,0x2001,
                0x2C01,0x2C02,0x2C03,0x2C04,0x2C05,0x2C06,0x2C07,0x2C08,0x2C09,0x2C0A,0x2C50,0x2C51,
                0x2FF0,0x2FF1,0x2FF3,0x2FF4,0x2FFC,
                0x1003,0x1010,0x1011,0x60C1,0x60C4,0x2FFF,
                0x6040,0x6071,0x607A,0x60FF,0x250A,0x200F
            };           
      

            if (Convert.ToBoolean(ConfigurationManager.Instance.GetValue("IsGeneralPurposeRegistersWriteEnabled")) == false)
            {
                blackList.Add(0x2C00);
            }

            foreach (uint address in blackList)
            {
                if (address == index)
                {
                    return true;
                }
            }

            return false;
        }

        // Return true if the value cannot be written in .MCP file
        public bool CannotBeReadOrWrittenToFile(uint index)
        {
            if (Convert.ToBoolean(ConfigurationManager.Instance.GetValue("IsBlackListEnabled")) == false)
            {
                return false;
            }
            List<uint> blackList = new List<uint>() {
                0x2000,
                0x2001,
                0x2C01,
                0x2C02,
                0x2C03,
                0x2C04,
                0x2C05,
                0x2C06,
                0x2C07,
                0x2C08,
                0x2C09,
                0x2C0A,
                0x2C50,
                0x2C51,
                0x2FF0,
                0x2FF1,
                0x2FF3,
                0x2FF4,
                0x2FFC,
                0x1003,
                0x1010,
                0x1011,
                0x60C1,
                0x60C4,
                0x2FFF,
                0x6040,
                0x6071,
                0x607A,
                0x60FF,
                0x250A,
                0x200F
            };

            if (Convert.ToBoolean(ConfigurationManager.Instance.GetValue("IsGeneralPurposeRegistersWriteEnabled")) == false)
            {
                blackList.Add(0x2C00);
            }

            foreach (uint address in blackList)
            {
                if (address == index)
                {
                    return true;
                }
            }

            return false;
        }

        // return true if the MCObject can be written
        public bool IsWriteable(MCObject mcObject)
        {
            uint index = DataConverter.getNumericValueU32(mcObject.Index);
            if (MCManagerClass.Instance.IsInBlackList(index) == true)
            {
                return false;
            }

            if (mcObject.AccessType == AccessTypeValue.Const || mcObject.AccessType == AccessTypeValue.ReadOnly)
            {
                return false;
            }

            return true;
        }

        // return true if the MCObject can be written from file
        public bool IsWriteableFromFile(MCObject mcObject)
        {
            uint index = DataConverter.getNumericValueU32(mcObject.Index);
            

            if (mcObject.AccessType == AccessTypeValue.Const || mcObject.AccessType == AccessTypeValue.ReadOnly)
            {
                return false;
            }

            return true;
        }

        public String GetCurrentDirectory()
        {
            return Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
        }

        public static ConnectionOptions PrepareOptions()
        {
            var options = new ConnectionOptions
            {
                Impersonation = ImpersonationLevel.Impersonate,
                Authentication = AuthenticationLevel.Default,
                EnablePrivileges = true
            };

            return options;
        }

        public static ManagementScope PrepareScope(string machineName, ConnectionOptions options, string path)
        {
            ManagementScope scope = new ManagementScope();
            scope.Path = new ManagementPath(@"\\" + machineName + path);
            scope.Options = options;
            scope.Connect();
            return scope;
        }

        public List<String> GetCOMPorts()
        {
            List<String> list = new List<String>();
            ConnectionOptions options = PrepareOptions();
            ManagementScope scope = PrepareScope(Environment.MachineName, options, @"\root\CIMV2");
            ObjectQuery query = new ObjectQuery("SELECT * FROM Win32_PnPEntity WHERE ConfigManagerErrorCode = 0");
            using (var searcher = new ManagementObjectSearcher(scope, query))
            {
                String portName = null;
                foreach (var item in searcher.Get())
                {
                    if (item != null)
                    {
                        var val = item["Caption"];
                        if (val != null)
                        {
                            portName = val.ToString();
                            if (portName.Contains("(COM"))
                            {
                                list.Add(portName.Substring(portName.LastIndexOf("(COM")).Replace("(", string.Empty).Replace(")", string.Empty));
                            }
                        }
                    }
                }
            }
           
            return list;
        }

        // Get a list of the available COM ports that can be connected to a target device
        public List<String> GetCOMPortsMCLIB()
        {
            // Update the device list
            _MCLIB_NET.ScanDevices();

            // get the retrieved device list
            List<MCLIB_NET.Device> devices = _MCLIB_NET.DevicesGet();

            List<String> list = new List<String>();
            foreach (MCLIB_NET.Device device in devices)
            {
                if (!device.DevicePortGet().Equals("undefined"))   // if this is a target device
                {
                    list.Add(device.DevicePortGet());
                }
            }

            return list;
        }

        // compare if the device MCLIB name is contained in a valid list of strings
        private bool HasValidName(string deviceName)
        {
            string upName = deviceName.ToUpperInvariant();
            return (upName.Contains("ETHERCAT") || upName.Contains("COM") || upName.Contains("PCAN") || (upName.Contains("KVASER") && !upName.Contains("VIRTUAL")) || upName.Contains("USB-TO-CAN") || upName.Contains("VECTOR") || upName.Contains("LAWICEL") || (upName.Contains("VIRTUAL DRIVE")));            
        }

        public ObservableCollection<MCOnlineInfo> GetOnlineControllersInfo(Enums.BaudRate eCANopenBaudRate, string port = null)
        {
            string sErrorsFound = "";

            // Search for devices not connected and delete them
            DeleteNotConnectedDevices();

            ObservableCollection<MCOnlineInfo> list = new ObservableCollection<MCOnlineInfo>();
                        
            int numDevices = 0;
            List<MCLIB_NET.Device> devices = null;

            // Update the device list
            try
            {
                _MCLIB_NET.ScanDevices();

                // get the retrieved device list
                devices = _MCLIB_NET.DevicesGet(); // Obtained from GetOnlineControllers
                numDevices = devices.Count;
            }
            catch (Exception)
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(() =>
                {
                
                MCManagerClass.ShowError("There was a problem refreshing the drive list." + Environment.NewLine + "Please try again.");

                OnlineMControllers.Clear();

                }));
                _devices.Clear();

                return list;
            }

            bool isDeviceInfoRetrieved = false;
            bool isConnectionClosed = false;
            bool isDeviceConnected = false;
            bool isDeviceOperationCompleted = false;

            // Check devices connected
            foreach (Device deviceInList in _devices)
            {
                try
                {
                    bool isFound = false;

                    foreach (MCLIB_NET.Device deviceInNetwork in devices)
                    {
                        if (deviceInList.Info.DriverVersion == deviceInNetwork.DeviceInfoGet().strDriverVersion &&
                            deviceInList.Info.FriendlyName == deviceInNetwork.DeviceInfoGet().strFriendlyName &&
                            deviceInList.Info.HardwareId == deviceInNetwork.DeviceInfoGet().strHardwareID &&
                            deviceInList.Info.Manufacturer == deviceInNetwork.DeviceInfoGet().strManufacturer)
                        {
                            isFound = true;     // Device connected
                            deviceInList.Instance = deviceInNetwork;
                        }
                    }

                    deviceInList.IsConnected = isFound;     // Device connected or not
                }
                catch (Exception) 
                { 
                    continue;
                }
            }

            // Add a device for each found controller
            bool found = false;
            Device d = null;

            for (int i = 0; i < numDevices; i++)
            {
                isDeviceInfoRetrieved = false;
                isConnectionClosed = false;
                isDeviceConnected = false;
                isDeviceOperationCompleted = false;

                String deviceName = "Device " + i.ToString();

                try
                {
                    // Skip UART devices that are not on the requested port
                    if (port != null && devices[i].DeviceTypeGet() == EDeviceTypeManaged.SERIAL_PORT && devices[i].DevicePortGet() != port)
                    {
                        continue;
                    }

                    // Device info
                    DeviceInfo deviceInfo = new DeviceInfo(devices[i].DeviceInfoGet());
                    deviceName = deviceInfo.FriendlyName;
                    d = new Device(deviceInfo);

                    // Check if the device is already in the list and set to connected
                    // If the port are the same, it is necessary to also check if the device is opened or not to be able to open it and get the controllers
                    found = IsDeviceConnected(d);

                    if (devices[i].DeviceTypeGet() == EDeviceTypeManaged.SERIAL_PORT)
                    {
                        bool foundSerial = false;

                        foreach (Device deviceInList in _devices)
                        {
                            try
                            {
                                if (deviceInList.IsConnected)
                                {
                                    if (deviceInList.Instance.DeviceTypeGet() == EDeviceTypeManaged.SERIAL_PORT)
                                    {
                                        foundSerial = true;
                                        break;
                                    }
                                }
                            }
                            catch (Exception) { }
                        }

                        // Only one device can be connected at the same time when it is a serial port
                        found |= foundSerial;
                    }

                    isDeviceInfoRetrieved = true;   // Device info retrieved

                    // Check if the device is already connected
                    if (found)
                    {
                        d.Instance = devices[i];
                        Device existingDevice = GetDevice(d.Name);

                        if (existingDevice == null)
                        {
                            continue; // The name is not found
                        }

                        foreach (MCOnlineInfo node in existingDevice.ControllersInfo)
                        {
                            list.Add(node);
                        }
                    }
                    else
                    {
                        // Open the device
                        if (HasValidName(d.Name) == true)
                        {
                            bool closed = false;                                    

                            try {
                                d.Instance = devices[i];                                        
                                closed = true;
                            }
                            catch (Exception) { }

                            if (closed)
                            {
                                try
                                {
                                    d.Instance.ChannelsGet()[0].Close(); // Close the device first
                                }
                                catch (Exception) { }
                            }

                            try
                            {
                                d.Instance = devices[i];
                                d.Instance.ChannelsGet()[0].Open(null, eCANopenBaudRate);
                            }
                            catch (Exception)
                            {
                                continue;                                        
                            } 

                            isConnectionClosed = true;  // The connection is opened, it is necessary to close it
                        }
                    }

                    // Scan device if valid - device is not already connected and has valid name
                    if (HasValidName(d.Name) == true && found == false)
                    {
                        // Scan for nodes
                        uint scan_nodes_timeout = (uint)500;
                        d.Instance.ChannelsGet()[0].ScanNodes(null, scan_nodes_timeout);

                        // Get a list of MC nodes
                        List<INode> nodes = null;
                        nodes = d.Instance.ChannelsGet()[0].NodesGet();
                        int numNodes = 0;
                        if (nodes != null)
                        {
                            numNodes = nodes.Count;
                        }

                        // Get the timeout from configuration
                        uint iotimeout = Convert.ToUInt32(ConfigurationManager.Instance.GetValue("IOTimeout"));

                        // Add a MCOnlineInfo for each MC node                        
                        for (int j = 0; j < numNodes; j++)
                        {
                            // Create new instance of MC Online info
                            MCOnlineInfo info = new MCOnlineInfo();

                            info.NodeID = nodes[j].u8NodeID;

                            try
                            {
                                uint uiReadedData = nodes[j].Read<uint>(0x2FF0, 0x22, iotimeout);
                                info.ProductName = "0x" + uiReadedData.ToString("X2"); // Product type
                                info.ProductId = uiReadedData;
                            }
                            catch (Exception)
                            {
                                info.ProductName = "Jallanex Drive";     // By default
                            }

                            try
                            {
                                uint uiReadedData = nodes[j].Read<uint>(0x1018, 0x02, iotimeout);
                                info.MotionChip = "0x" + uiReadedData.ToString("X"); // Product code
                            }
                            catch (Exception)
                            {
                                info.MotionChip = "0x0";
                            }

                            try
                            {
                                uint uiReadedData = nodes[j].Read<uint>(0x1018, 0x03, iotimeout);
                                info.RevisionNumber = uiReadedData;
                            }
                            catch (Exception)
                            {
                                info.RevisionNumber = 0;
                            }

                            try
                            {
                                info.FirmwareVersion = nodes[j].ReadString(0x100A, 0x00, iotimeout);
                            }
                            catch (Exception)
                            {
                                info.FirmwareVersion = "Undefined";
                            }

                            try
                            {
                                info.IsFirmwareSupported = (info.RevisionNumber >= 281);
                            }
                            catch (Exception)
                            {
                                info.IsFirmwareSupported = false;
                            }

                            try
                            {
                                uint uiReadedData = nodes[j].Read<uint>(0x1018, 0x04, iotimeout);
                                info.SerialNumber = "0x" + uiReadedData.ToString("X"); // Serial Number
                            }
                            catch (Exception)
                            {
                                info.SerialNumber = "Undefined";
                            }

                            try
                            {
                                info.NodeType = nodes[j].NodeTypeGet();
                            }
                            catch (Exception)
                            {
                                info.NodeType = ENodeTypeManaged.VIRTUAL;
                            }

                            try
                            {
                                info.IsCANNode = (nodes[j].NodeTypeGet() == ENodeTypeManaged.LIVE || nodes[j].NodeTypeGet() == ENodeTypeManaged.VIRTUAL || nodes[j].NodeTypeGet() == ENodeTypeManaged.STANDALONE);
                            }
                            catch (Exception)
                            {
                                info.IsCANNode = false;
                            }

                            try
                            {
                                info.IsVirtualNode = (nodes[j].NodeTypeGet() == ENodeTypeManaged.VIRTUAL);
                            }
                            catch (Exception)
                            {
                                info.IsVirtualNode = false;
                            }

                            try
                            {
                                info.IsECATNode = (nodes[j].NodeTypeGet() == ENodeTypeManaged.STANDALONE);
                            }
                            catch (Exception)
                            {
                                info.IsECATNode = false;
                            }

                            // Port
                            info.COMPort = d.Info.FriendlyName;   // Device name

                            // Device
                            info.Device = d;

                            //Return the Drive object's IDs and XDD values for display and internal use respectively
                            try
                            {
                                //Read the identity of the node
                                uint productCode = nodes[j].Read<uint>(0x1018, 0x02, iotimeout);
                                uint vendorId = nodes[j].Read<uint>(0x1018, 0x01, iotimeout);
                                uint xddRevision;
                                uint revNumber = nodes[j].Read<uint>(0x1018, 0x03, iotimeout);

                                switch (revNumber)
                                {
                                    case OLD_VERSION_VALUE_0:
                                    case OLD_VERSION_VALUE_1:
                                        xddRevision = nodes[j].Read<ushort>(0x2FF2, 0x00, iotimeout);
                                        //If we are in a Base/ESEC product in which the feature have change for revision 0x1 but we don't have any branch, we need to check the bit "16" for getting the information. Watch out!!.
                                        info.CanConfigureCANopenBaudRate = ((xddRevision & 0x10000) == 0);
                                        info.SpecialFeature = "";
                                        info.Branch = "";
                                        info.BranchVersion = "";
                                        break;
                                    default:
                                        xddRevision = revNumber;

                                        uint branchNum = (revNumber & 0xFF000000) >> 24;
                                        info.Branch = (branchNum == 0) ? "" : "" + branchNum;

                                        uint branchVersion = (revNumber & 0x00FC00) >> 10;
                                        info.BranchVersion = (branchVersion == 0) ? "" : "" + branchVersion;

                                        uint special = (revNumber & 0x00FF0000) >> 16;
                                        info.SpecialFeature = (special == 0) ? "" : "" + special;

                                        info.CanConfigureCANopenBaudRate = (special != 0x1);
                                        break;
                                }
                                 
                                if (nodes[j] is MCLIB_NET.VirtualNode)
                                {
                                    info.XddFilename = (string)ConfigParametersManager.Instance.GetValue("virtual_node_xdd");
                                }
                                else
                                {
                                    info.XddFilename = "0x" + productCode.ToString("X") + "_0x" + vendorId.ToString("X")
                                        + "_0x" + xddRevision.ToString("X");


                                    info.XddFilename = info.XddFilename + ".xdd";
                                }
                                
                            }
                            catch (Exception)
                            {
                                info.XddFilename = "Cannot detect the recommended XDD.";

                                //This info may not be availabe, then we are not allow to modified it
                                info.CanConfigureCANopenBaudRate = false;
                            }
                            

                            try
                            {
                                MotionController mc_temp = createOfflineMCFromXDD("temp", GetCurrentDirectory() + "\\xdd\\" + info.XddFilename);
                                MCObject objCont = mc_temp.getObjectByIndex("0x2FF6", "0x2");

                                if (objCont != null)
                                {
                                    uint ret = nodes[j].Read<uint>(0x2FF6, 0x01, iotimeout);
                                    ret = (ret >> 16); // pick up the Major and Minor XX.YY
                                    info.BootloaderVersion = ret.ToString("X2").Insert(ret.ToString("X2").Count() - 2, ".");

                                    //"0x2FF6","0x2" -> New Bootloader Field, for those new products anytime removes the old one. Watch Out with this, because they are referencing the
                                    //old one when they write or read from the controller
                                    info.NewBootloaderValue = nodes[j].Read<ushort>(0x2FF6, 0x02, iotimeout);
                                } else
                                {
                                    info.BootloaderVersion = "N/A";
                                }
                            }
                            catch (Exception) 
                            {
                                info.NewBootloaderValue = null;                                
                            }
                            
                            // Check prerequisites to update node baudrate
                            if(info.CanConfigureCANopenBaudRate &&  nodes[j].DriveCapabilities.SupportedCommunicationInterfaces.Contains(ECommunicationInterfacesManaged.CAN))
                            {
                                // Return in the buffer the BaudRate (first value) the MC Node is connected to
                                try
                                {
                                    byte readedData = nodes[j].Read<byte>(0x2001, 0x02, iotimeout);
                                    info.CANopenBaudRate = (BaudRate)readedData;
                                }
                                catch (Exception)
                                {
                                    // Not supported or error
                                    info.CANopenBaudRate = Enums.BaudRate.BaudRate_1M; // Assumed 1M
                                }
                            }
                            else
                            {
                                info.CANopenBaudRate = Enums.BaudRate.BaudRate_1M; // Not supported - assumed 1M
                            }

                            // Baud rate used to find the Controller (the channel is opened at it on connect)
                            info.CurrentCANopenBaudRate = eCANopenBaudRate;
       
                            // Check prerequisites to update node baudrate
                            if (nodes[j].DriveCapabilities.SupportedCommunicationInterfaces.Contains(ECommunicationInterfacesManaged.UART))
                            {
                                // Return in the buffer the BaudRate (first value) the MC Node is connected to
                                try
                                {
                                    byte readedValue  = nodes[j].Read<byte>(0x2000, 0x02, iotimeout);
                                    info.UARTBaudRate = (UARTBaudRate)readedValue;
                                }
                                catch (Exception)
                                {
                                    // Not supported or error
                                    info.UARTBaudRate = Enums.UARTBaudRate.BaudRate_115200bps; // Assumed 115200
                                }
                            }
                            else
                            {
                                info.UARTBaudRate = Enums.UARTBaudRate.BaudRate_115200bps; // Not supported - assumed 115200
                            }

                            bool addNode = true;		                         

                            if (nodes[j].DriveCapabilities.SupportedCommunicationInterfaces.Contains(ECommunicationInterfacesManaged.CAN))
                            {
                                info.SupportedCommunicationInterface = "CANopen";
                            }
                            else  if (nodes[j].DriveCapabilities.SupportedCommunicationInterfaces.Contains(ECommunicationInterfacesManaged.ETHERCAT))
                            {
                                info.SupportedCommunicationInterface = "EtherCAT";
                                
                                if (info.IsCANNode)
                                {
                                    // Not supported
                                    addNode = false;
                                }
                            }
                            else
                            {
                                // Not supported
                                if (info.IsCANNode)
                                {
                                    // Not supported
                                    addNode = false;
                                }
                            }

                            // The Hardware Variant is placed inside the Custom Data given in the Drive Object Dictionary.

                            try
                            {
                                uint rawHardwareVariant = nodes[j].Read<uint>(0x2FF4, 0x02, iotimeout);

                                if (rawHardwareVariant != 0xFFFFFFFF)
                                {
                                    info.IsHardwareVariantAvailable = true;

                                    String variantString = (System.Text.Encoding.Default.GetString(BitConverter.GetBytes(rawHardwareVariant))); // We cannot get the variant as a string because of the remanence to other chars ('\0' at insight) that remain in the same stack

                                    if (variantString == "0000")
                                    {
                                        info.HardwareVariant = "Not defined";
                                    }
                                    else
                                    {
                                        // We found a custom device variant, let's pick up the values that were not place as default. Remember not everybody will have C for some devices like ECAT.
                                        info.HardwareVariant = (variantString.Substring(0, 1) == "0" ? "" : variantString.Substring(0, 1)) + variantString.Substring(1, 1) + variantString.Substring(2, 1) + variantString.Substring(3, 1);
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                info.HardwareVariant = "";
                            }

                            // Get the Drive Information by prod_id
                            try
                            {
                                info.DriveInfo = DriveInformationDatabase.Instance.FindByProdIdAndHWVariant(info.ProductId, info.HardwareVariant);
                            }
                            catch (Exception)
                            {
                                //Something is just missing. Do not show the MCB information.
                            }
                            

                            if (addNode)
                            {
                                // Add node to the list which will be returned
                                list.Add(info);

                                // Add controller info to the device
                                d.addControllerInfo(info);
                            }

                        }

                        isDeviceConnected = true;

                        // Not connected - close the connection
                        if (!found)
                        {
                            // Close connection
                            d.Instance.ChannelsGet()[0].Close();
                        }

                        isDeviceOperationCompleted = true;  // Device connected or not connected - operation completed

                        // Check if there is controllers to add to the list
                        if (d.NumControllers > 0 && DeviceExists(d.Name) == false)
                        {
                            // Add device in the list to be returned by GetOnlineDevices
                            _devices.Add(d);
                        }


                    }                   
                }
                catch (System.Exception)
                {
                    string status;

                    if (isDeviceOperationCompleted)
                    {
                        status = "Unable to add Device to list of available Devices";
                    }
                    else if (isDeviceConnected)
                    {
                        status = "Unable to close Device connection";
                    }
                    else if (isConnectionClosed)
                    {
                        status = "Unable to get Controller info";
                    }
                    else if (isDeviceInfoRetrieved)
                    {
                        status = "Unable to connect to Device";
                    }
                    else
                    {
                        status = "Unable to get Device info";
                    }

                    // Device - error
                    sErrorsFound += deviceName + ": " + status + "\n";
                }
                finally
                {
                    // close the device if it cannot be properly closed on the catch above
                    if (isConnectionClosed && !isDeviceOperationCompleted)
                    {
                        try
                        {
                            d.Instance.ChannelsGet()[0].Close();
                        }
                        catch (System.Exception)
                        {
                            sErrorsFound += deviceName + ": Unable to close connection.\n";
                        }
                    }
                }
            }

            if (sErrorsFound != "")
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(() =>
                {
                    MCManagerClass.ShowWarning("Warnings encountered during network scan", sErrorsFound);
                }));
            }

            return list;
        }

        // Update the list of devices
        public void updateDevice(Device device)
        {
            for (int i = 0; i < Devices.Count; i++)
            {
                Device deviceInList = _devices.ElementAt(i);
                if (deviceInList.Name == device.Name)
                {
                    _devices.Remove(deviceInList);
                    _devices.Add(device);
                    return;
                }
            }
        }

        public void addOfflineMC(MotionController mc)
        {
            mc.initializeConfigHelpers();
            this.OfflineMControllers.Add(mc);
        }

        /// <summary>
        /// A drive found by the scan, with its dictionary from the xdd, connected and its tree
        /// built; null when the connection cannot be opened.
        /// </summary>
        public MotionController createOnlineMC(String name, MCOnlineInfo info, String xdd_filename)
        {
            MotionController mc = new MotionController(name, MotionControllerType.Online, info);
            mc.loadValuesFromXDD(xdd_filename);
            if (!mc.connect())
            {
                return null;
            }
            mc.createModuleList();
            return mc;
        }

        public MotionController createOfflineMCFromXDD(String name, String xdd_filename)
        {
            MotionController mc = new MotionController(name, MotionControllerType.Offline);
            mc.loadValuesFromXDD(xdd_filename);
            return mc;
        }

        public MotionController createOfflineMCFromXDC(String name, String xdc_path, String xdc_filename)
        {
            MotionController mc = new MotionController(name, MotionControllerType.Offline);
            mc.loadValuesFromXDC(xdc_path, xdc_filename);
            return mc;
        }

        public MotionController getOfflineMCByName(String name)
        {
            foreach(MotionController mc in this.OfflineMControllers)
            {
                if (mc.Name.Equals(name))
                {
                    return mc;
                }
            }

            return null;
        }

        public void addOnlineMC(MotionController mc)
        {
            this.OnlineMControllers.Add(mc);
        }

        private static EDataType GetDataTypeManaged(DataTypeValue dataTypeValue)
        {
            EDataType dataTypeManaged;
            switch (dataTypeValue)
            {
                case DataTypeValue.UInt8:
                    dataTypeManaged = EDataType.UINT8;
                    break;

                case DataTypeValue.UInt16:
                    dataTypeManaged = EDataType.UINT16;
                    break;

                case DataTypeValue.UInt64:
                    dataTypeManaged = EDataType.UINT64;
                    break;

                case DataTypeValue.Int8:
                    dataTypeManaged = EDataType.INT8;
                    break;

                case DataTypeValue.Int16:
                    dataTypeManaged = EDataType.INT16;
                    break;

                case DataTypeValue.Int32:
                    dataTypeManaged = EDataType.INT32;
                    break;

                case DataTypeValue.Int64:
                    dataTypeManaged = EDataType.INT64;
                    break;

                case DataTypeValue.String:
                default:
                    dataTypeManaged = EDataType.STRING;
                    break;
            }

            return dataTypeManaged;
        }


        public MotionController getOnlineMCByName(String name)
        {
            foreach (MotionController mc in this.OnlineMControllers)
            {
                if (mc.Name.Equals(name))
                {
                    return mc;
                }
            }
            return null;
        }

        // returns true if the controller has been closed correctly
        public bool closeController(MCOnlineInfo info, MotionControllerType type, bool showCloseDialog)
        {
            MotionController mc = null;
            // get the Motion controller from the info
            foreach (MotionController controller2 in this.OnlineMControllers)
            {
                if (AreSameInfo(controller2.OnlineInfo, info))
                {
                    mc = controller2;
                    break;
                }
            }
            
            // if something found to delete
            if (mc != null)
            {
                mc.closeScopeWindow();
                mc.closeMotionWindow();
                mc.closeUnitsWindow();
                mc.closeComposerWindow();
                mc.closeCustomApp1Window();
                mc.closeGuidedTuningWindow();
                mc.closeWizardWindow();


                //The motion window may not be closed instantly
                for (int i = 0; i < 100; i++)
                {
                    if (!mc.MotionWindowOpen)
                    {
                        break;
                    }
                    Thread.Sleep(50);
                }

                if (removeController(mc, MotionControllerType.Online, showCloseDialog) == false)
                {
                    return false;
                }

                // update device info
                updateDevice(mc.OnlineInfo.Device);
            }

            return true;
        }

        // Compare two elements from an MCOnlineInfo object
        private bool AreSameInfo(MCOnlineInfo info1, MCOnlineInfo info2)
        {
            return info1.ProductNameStr == info2.ProductNameStr &&
                   info1.NodeID == info2.NodeID &&
                   info1.MotionChip == info2.MotionChip &&
                   info1.FirmwareVersion == info2.FirmwareVersion &&
                   info1.SerialNumber == info2.SerialNumber &&
                   info1.COMPort == info2.COMPort;
        }

        public bool removeController(MotionController controller, MotionControllerType type, bool showCloseDialog, bool isApplicationClosing = false)
        {
            if (showCloseDialog)
            {
                SaveConfigurationDialog w = new SaveConfigurationDialog(controller, isApplicationClosing) { Owner = Application.Current.MainWindow, WindowStartupLocation = WindowStartupLocation.CenterOwner };

                w.ShowDialog();

                if (((SaveConfigurationDialogViewModel)w.DataContext).IsCanceled)
                {
                    return false;
                }
            }
            if(type == MotionControllerType.Offline)
            {
                controller.closeComposerWindow();
                _offlineMcList.Remove(controller);
            }
            else if (type == MotionControllerType.Online)
            {
                bool disconnected = true;

                try
                {
                    controller.ExecuteCloseSettingDelegate();
                    disconnected = controller.disconnect();
                }
                catch(Exception)
                { 
                }

                // When it is disconnected, remove the device from the list
                if (disconnected)
                {
                    _devices.Remove(controller.OnlineInfo.Device);
                }

                _onlineMcList.Remove(controller);
            }
            return true;
        }

        public bool removeAllControllers()
        {
            while (_onlineMcList.Count > 0)
            {
                MotionController tmp = (MotionController)_onlineMcList.ElementAt(0);
                    tmp.closeMotionWindow();
                    tmp.closeScopeWindow();
                    tmp.closeUnitsWindow();
                    tmp.closeComposerWindow();
                    tmp.closeCustomApp1Window();
                    tmp.closeGuidedTuningWindow();
                    tmp.closeWizardWindow();

                //The motion window may not be closed instantly
                for (int i = 0; i < 100; i++)
                {
                    if (!tmp.MotionWindowOpen)
                    {
                        break;
                    }
                    Thread.Sleep(50);
                }

                NavigateToMotionControllerView(tmp);

                if (removeController(tmp, tmp.Type, true, true) == false)
                {
                    return false;
                }
            }
            return true;
        }

        private void NavigateToMotionControllerView(MotionController motionController)
        {
            NavigationInfo info = new NavigationInfo();
            info.type = motionController.NavInfo.type;
            info.object_id = motionController.NavInfo.object_id;
            info.page_url = "OnlineMCView";

            Tree.Instance.RequestNavigate(info);
            Tree.Instance.SelectNode("Drives/" + motionController.Name);
        }

        private void DeleteNotConnectedDevices()
        {
            ObservableCollection<String> list = new ObservableCollection<String>();

            for (int i = 0; i < _devices.Count; i++)
            {
                Device deviceInList = _devices.ElementAt(i);
                if (deviceInList.IsConnected == false)
                {
                    list.Add(deviceInList.Name);
                }
            }

            foreach (String name in list)
            {
                _devices.Remove(GetDevice(name));
            }

            list.Clear();
        }

        private bool DeviceExists(String sDeviceName)
        {
            foreach (Device device in _devices)
            {
                if (device.Name == sDeviceName)
                {
                    return true;
                }
            }

            return false;
        }

        private Device GetDevice(String sDeviceName)
        {
            foreach (Device device in _devices)
            {
                if (device.Name == sDeviceName)
                {
                    return device;
                }
            }

            return null;
        }

        private bool IsDeviceConnected(Device paramDevice)
        {
            foreach (Device device in _devices)
            {
                if (device.Name == paramDevice.Name)
                {
                    return device.IsConnected;
                }
            }

            return false;
        }

        // Show error, ownerWindow is a UI window to act as an owner, in case it is not specified, Application's MainWindow will be selected as an owner
        // The ownerWindow can be improved in a future software release fetching the previous focused or used WPF window
        // and setting this Window as the Owner
        public static void ShowError(MotionController motioncontroller, String sHeader, String sMessage, RadWindow ownerWindow = null)
        {
            // if there is no motion controller or there is a motion controller but it has not lost the connection
            // (yet only were lost the connections with other drives in the case that there were more than one)
            // it is able to display the error message
            if (motioncontroller == null || (motioncontroller != null && !motioncontroller.ConnectionLost))
            {
                // Only show a window if the Application is handling the UI (it may happen sometimes that the Application is being closed and there is no Window to Show
                if (Application.Current != null)
                {
                    Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                    // Display
                    UserInteractionWindow w = new UserInteractionWindow(UserWindowType.Error, sHeader, sMessage) { Owner = (ownerWindow != null && ownerWindow.ParentOfType<Window>() != null) ? (Window)ownerWindow.ParentOfType<Window>() : Application.Current.MainWindow, WindowStartupLocation = WindowStartupLocation.CenterOwner };
                        w.PreviewClosed += (object s, WindowPreviewClosedEventArgs a) => { Application.Current.MainWindow.Focus(); };
                        w.ShowDialog();

                    }));
                }
            }
        }

        // Show error in the current Thread. Used when the system is confirming that the user wants to close the application
        // inside the OnClosing event, to be being managed by the UI thread
        public static void ShowErrorSync(MotionController motioncontroller, String sHeader, String sMessage, RadWindow ownerWindow = null)
        {
            // if there is no motion controller or there is a motion controller but it has not lost the connection
            // (yet only were lost the connections with other drives in the case that there were more than one)
            // it is able to display the error message
            if (motioncontroller == null || (motioncontroller != null && !motioncontroller.ConnectionLost))
            {

                UserInteractionWindow w = new UserInteractionWindow(UserWindowType.Error, sHeader, sMessage) { Owner = (ownerWindow != null && ownerWindow.ParentOfType<Window>() != null) ? (Window)ownerWindow.ParentOfType<Window>() : Application.Current.MainWindow, WindowStartupLocation = WindowStartupLocation.CenterOwner };
                w.PreviewClosed += (object s, WindowPreviewClosedEventArgs a) => { Application.Current.MainWindow.Focus(); };
                w.ShowDialog();

            }
        }

        public static void ShowError(String sHeader, String sMessage)
        {
            ShowError(null, sHeader, sMessage);
        }

        public static void ShowError(String sMessage)
        {
            ShowError(null, "Error found", sMessage);
        }
        public static void ShowErrorSync(String sMessage)
        {
            ShowErrorSync(null, "Error found", sMessage);
        }

        public static void ShowError(String sHeader, String sMessage, RadWindow ownerWindow)
        {
            ShowError(null, sHeader, sMessage, ownerWindow);
        }

        public static void ShowError(String sMessage, RadWindow ownerWindow)
        {
            ShowError(null, "Error found", sMessage, ownerWindow);
        }

        public static void ShowError(MotionController motioncontroller, String sMessage)
        {
            ShowError(motioncontroller, "Error found", sMessage);
        }

        // Show warning, ownerWindow is a UI window to act as an owner, in case it is not specified, Application's MainWindow will be selected as an owner
        // The ownerWindow can be improved in a future software release fetching the previous focused or used WPF window
        // and setting this Window as the Owner
        public static void ShowWarning(MotionController motioncontroller, String sHeader, String sMessage, RadWindow ownerWindow = null)
        {
            // if there is no motion controller or there is a motion controller but it has not lost the connection
            // (yet only were lost the connections with other drives in the case that there were more than one)
            // it is able to display the warning message
            if (motioncontroller == null || (motioncontroller != null && !motioncontroller.ConnectionLost))
            {
                // Only show a window if the Application is handling the UI (it may happen sometimes that the Application is being closed and there is no Window to Show
                if (Application.Current != null)
                {
                    Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                    // Display
                    UserInteractionWindow w = new UserInteractionWindow(UserWindowType.Warning, sHeader, sMessage) { Owner = (ownerWindow != null && ownerWindow.ParentOfType<Window>() != null) ? (Window)ownerWindow.ParentOfType<Window>() : Application.Current.MainWindow, WindowStartupLocation = WindowStartupLocation.CenterOwner };
                        w.ShowDialog();
                    }));
                }
            }
        }

        public static void ShowWarning(String sHeader, String sMessage)
        {
            ShowWarning(null, sHeader, sMessage);
        }

        // Show info, ownerWindow is a UI window to act as an owner, in case it is not specified, Application's MainWindow will be selected as an owner
        // The ownerWindow can be improved in a future software release fetching the previous focused or used WPF window
        // and setting this Window as the Owner
        public static void ShowInfo(MotionController motioncontroller, String sHeader, String sMessage, RadWindow ownerWindow = null)
        {
            // if there is no motion controller or there is a motion controller but it has not lost the connection
            // (yet only were lost the connections with other drives in the case that there were more than one)
            // it is able to display the info message
            if (motioncontroller == null || (motioncontroller != null && !motioncontroller.ConnectionLost))
            {
                // Only show a window if the Application is handling the UI (it may happen sometimes that the Application is being closed and there is no Window to Show
                if (Application.Current != null)
                {
                    Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                        {
                            // Display
                            UserInteractionWindow w = new UserInteractionWindow(UserWindowType.Information, sHeader, sMessage) { Owner = (ownerWindow != null && ownerWindow.ParentOfType<Window>() != null) ? (Window)ownerWindow.ParentOfType<Window>() : Application.Current.MainWindow, WindowStartupLocation = WindowStartupLocation.CenterOwner };
                            w.ShowDialog();
                        }));
                }
            }
        }
    }
}
