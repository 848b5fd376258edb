/*
 * Holds the identity and connection state of one motion controller node as a WPF-bindable view
 * model. Each setter stores a field and raises PropertyChanged, so bound controls refresh. Raw
 * codes read from the device are kept as strings and turned into display text. The product code
 * and motion chip code are translated in their getters (ProductName, ProductNameStr, MotionChip);
 * the special feature is translated when it is set. Several read-only properties are computed from
 * other state; only the NodeID and IsConnected setters also raise changes for a dependent
 * property. The copy constructor copies most fields directly, bypassing the setters and their
 * notifications.
 */
using MCLIB_NET;
using System;
using System.Windows;
using MCManager.Models;
using MCManager.Models.Enums;
using Telerik.Windows.Controls;
using System.Linq.Expressions;

namespace MCManager.Models
{
    /// <summary>
    /// Derives from Telerik's ViewModelBase, which supplies OnPropertyChanged in both the string
    /// form and the lambda-expression form used by the setters below.
    /// </summary>
    public class MCOnlineInfo : ViewModelBase
    {

        /// <summary>
        /// Raw product code as a hex string, e.g. "0x14". ProductName and ProductNameStr map it to
        /// display text. The numeric _productID is a separate field, set through ProductId and
        /// never derived from this string.
        /// </summary>
        private string _productName = "";
        private byte _nodeId = 0;
        private UInt32 _productID = 0;
        private string _motionChip = "";
        private string _firmwareVersion = "";
        private UInt32 _revisionNumber = 0;
        private string _bootloaderVersion = "";
        private string _serialNumber = "";
        private string _comPort = "";
        private bool _connected = false;
        private BaudRate _eCurrentCANopenBaudRate;
        private BaudRate _eCANopenBaudRate;
        private UARTBaudRate _eUARTBaudRate;
        private string _xddFilename = "";
        private bool _isBinaryActivated;
        private bool _isHardwareVersionAvailable;
        private string _hwVersion = "";
        private bool _isHardwareVariantAvailable;
        private string _hwVariant = "";
        private bool _isProgrammingDateAvailable;
        private string _programmingDate = "";
        private bool _isHardwareConfigRevisionAvailable;
        private string _hardwareConfigRevision = "";
        private string _specialFeature = "";
        private string _branch = "";
        private string _branchVersion = "";
        /// <summary>
        /// Starts true, so a new instance allows configuring the CANopen baud rate until a caller
        /// sets it otherwise.
        /// </summary>
        private bool _canConfigureCANopenBaudRate = true;
        /// <summary>
        /// A fresh instance is treated as a standalone node until NodeType is assigned.
        /// </summary>
        private ENodeTypeManaged _nodeType = ENodeTypeManaged.STANDALONE;
        private bool _isCANNode;
        private bool _isECATNode;
        private bool _isVirtualNode;
        private bool _isAlreadyConnected;
        private bool _isFirmwareSupported;
        private bool _isSensorlessWindowEnabled;
        private ushort? _u16NewBootloaderValue;
        private string _supportedCommunicationInterface = "";
        /// <summary>
        /// Starts as "-", so the value is non-empty before any file name is assigned.
        /// </summary>
        private string _lastLoadedXDDFileName = "-";
        private string _xddUsedFilename = "";
        private bool _bLatestUpdateAvailable;

        private Device _device;
        /// <summary>
        /// Consulted by the product-name getters for code 0x27. When it is null, those getters take
        /// their catch path.
        /// </summary>
        private DriveInformationDatabase.DriveInformationEntry _driveInformation;

        #region Constructors

        public MCOnlineInfo()
        {

        }

        /// <summary>
        /// Copies the other instance's fields directly rather than through the setters. No
        /// PropertyChanged fires, and SpecialFeature's stored text is not translated a second time.
        /// A null argument leaves every field at its default. The product id, revision number,
        /// bootloader version, connected flag, drive information, sensorless-window flag and
        /// update-available flag are not copied and keep their defaults.
        /// </summary>
        public MCOnlineInfo(MCOnlineInfo info)
        {
            if (info != null)
            {
                this._productName = info._productName;
                this._nodeId = info._nodeId;
                this._motionChip = info._motionChip;
                this._firmwareVersion = info._firmwareVersion;
                this._serialNumber = info._serialNumber;
                this._comPort = info._comPort;
                this._device = info._device;
                this._xddFilename = info._xddFilename;
                this._xddUsedFilename = info._xddUsedFilename;
                this._lastLoadedXDDFileName = info._lastLoadedXDDFileName;
                this._eCANopenBaudRate = info._eCANopenBaudRate;
                this._eUARTBaudRate = info._eUARTBaudRate;
                this._eCurrentCANopenBaudRate = info._eCurrentCANopenBaudRate;
                this._canConfigureCANopenBaudRate = info._canConfigureCANopenBaudRate;
                this._isBinaryActivated = info._isBinaryActivated;
                this._hwVersion = info._hwVersion;
                this._isHardwareVersionAvailable = info._isHardwareVersionAvailable;
                this._hwVariant = info._hwVariant;
                this._isHardwareVariantAvailable = info._isHardwareVariantAvailable;
                this._programmingDate = info._programmingDate;
                this._isProgrammingDateAvailable = info._isProgrammingDateAvailable;
                this._hardwareConfigRevision = info._hardwareConfigRevision;
                this._isHardwareConfigRevisionAvailable = info._isHardwareConfigRevisionAvailable;
                this._nodeType = info._nodeType;
                this._isCANNode = info._isCANNode;
                this._isECATNode = info._isECATNode;
                this._isVirtualNode = info._isVirtualNode;
                this._u16NewBootloaderValue = info._u16NewBootloaderValue;
                this._specialFeature = info._specialFeature;
                this._branch = info._branch;
                this._branchVersion = info._branchVersion;
                this._isAlreadyConnected = info._isAlreadyConnected;
                this._isFirmwareSupported = info._isFirmwareSupported;
                this._supportedCommunicationInterface = info._supportedCommunicationInterface;
            }
        }

        #endregion

        #region Properties

        public uint ProductId
        {
            get
            {
                return _productID;
            }
            set
            {
                _productID = value;
                OnPropertyChanged("ProductId");
            }
        }

        public DriveInformationDatabase.DriveInformationEntry DriveInfo
        {
            get
            {
                return _driveInformation;
            }
            // A new DriveInfo can change what ProductName and ProductNameStr return for code 0x27.
            // IsDriveInfoAvailable is also derived from it, but only "DriveInfo" is raised here.
            set
            {
                _driveInformation = value;
                OnPropertyChanged("DriveInfo");
            }
        }

        /// <summary>
        /// Maps the raw code in _productName to a display name. An unknown code is returned as the
        /// raw string, e.g. "0x99" stays "0x99". HasConfigurationWizardAndTune compares this result
        /// as text, so changing a mapped name changes that check too.
        /// </summary>
        public string ProductName
        {
            get
            {
                string name = _productName;
                switch (name)
                {
                    case "0x14":
                        return "Venus";
                    case "0x15":
                        return "Pluto";
                    case "0x20":
                        return "Neptune";
                    case "0x21":
                        return "Jupiter";
                    case "0x26":
                        return "Nix";
                    case "0xE9":
                        return "KDJ Servo Drive";
                    case "0xEE":
                        return "KDP Servo Drive";
                    case "0x23":
                        return "Hydra";
                    case "0x27":
                        // Code 0x27 is the only case that looks at other state. It picks one name
                        // when the last character of DriveInfo.part_no is 'C' and the other name
                        // for any other character. If DriveInfo is null or part_no is null or
                        // empty, the lookup throws and the catch uses the non-'C' name. This case
                        // leaves the switch through break, and name is returned below.
                        try
                        {
                            name = (DriveInfo.part_no[DriveInfo.part_no.Length - 1] == 'C') ? "Triton Go" : "Triton Core";
                        }
                        catch
                        {
                            name = "Triton Core";
                        }
                        break;
                    case "0x2F":
                        return "Titan";
                    case "0xA7":
                        return "MCP";
                    case "0x3842":
                        return "SMI21 CANopen";
                    case "0x3D55":
                        return "KD1";
                    case "0x3D56":
                        return "KD2";
                    case "0x3D57":
                        return "KD3";
                    case "0x86":
                        return "LMA Wireless Driver";
                    case "0x92":
                        return "SCE";
                    case "0x96":
                        return "Ropeclimber";
                    case "0x3C29":
                        return "PRO-DRIVER1";
                    case "0x3C2A":
                        return "PRO-DRIVER2";
                    case "0x3C2B":
                        return "PRO-DRIVER3";
                    case "0x9F":
                        return "GALVARIA Driver";
                    case "0x3EE5":
                        return "Stepper PCI Card";
                    case "0x3909":
                        return "RENTERO Driver";
                    case "0xB8":
                        return "Triton Subs Drive";
                    case "0xD4":
                        return "Earth";
                    case "0x817":
                        return "APГOC";
                    case "0x818":
                        return "ГEPИOH";
                    case "0x22":
                        return "Virtual Drive";
                    default:
                        return _productName;
                }
                return name;
            }
            set
            {
                _productName = value;
                // Raises only "ProductName". ProductNameStr, ProductNameStrCaps and
                // HasConfigurationWizardAndTune also read _productName but get no change event.
                OnPropertyChanged("ProductName");
            }
        }

        /// <summary>
        /// Uses the same code table as ProductName, held separately, so a code added to only one
        /// table is named differently in the two places. An unmapped code is shown as "Jallanex
        /// Drive (code)", for example "Jallanex Drive (0x99)", rather than bare.
        /// </summary>
        public string ProductNameStr
        {
            get
            {
                string name = _productName;
                switch (name)
                {
                    case "0x14":
                        return "Venus";
                    case "0x15":
                        return "Pluto";
                    case "0x20":
                        return "Neptune";
                    case "0x21":
                        return "Jupiter";
                    case "0x26":
                        return "Nix";
                    case "0xE9":
                        return "KDJ Servo Drive";
                    case "0xEE":
                        return "KDP Servo Drive";
                    case "0x23":
                        return "Hydra";
                    case "0x27":
                        // Same part_no test as in ProductName. Here, though, the catch falls back
                        // to the name chosen for a trailing 'C', while ProductName falls back to
                        // the other name.
                        try
                        {
                            name = (DriveInfo.part_no[DriveInfo.part_no.Length - 1] == 'C') ? "Triton Go" : "Triton Core";
                        }
                        catch
                        {
                            name = "Triton Go";
                        }
                        break;
                    case "0x2F":
                        return "Titan";
                    case "0xA7":
                        return "MCP";
                    case "0x3842":
                        return "SMI21 CANopen";
                    case "0x3D55":
                        return "KD1";
                    case "0x3D56":
                        return "KD2";
                    case "0x3D57":
                        return "KD3";
                    case "0x86":
                        return "LMA Wireless Driver";
                    case "0x92":
                        return "SCE";
                    case "0x96":
                        return "Ropeclimber";
                    case "0x3C29":
                        return "PRO-DRIVER1";
                    case "0x3C2A":
                        return "PRO-DRIVER2";
                    case "0x3C2B":
                        return "PRO-DRIVER3";
                    case "0x9F":
                        return "GALVARIA Driver";
                    case "0x3EE5":
                        return "Stepper PCI Card";
                    case "0x3909":
                        return "RENTERO Driver";
                    case "0xB8":
                        return "Triton Subs Drive";
                    case "0xD4":
                        return "Earth";
                    case "0x22":
                        return "Virtual Drive";
                    case "0x817":
                        return "APГOC";
                    case "0x818":
                        return "ГEPИOH";
                    default:
                        return "Jallanex Drive (" + _productName + ")";
                }
                return name;
            }
        }

        /// <summary>
        /// Upper-cases ProductNameStr using invariant-culture rules, so the result does not depend
        /// on the UI culture.
        /// </summary>
        public string ProductNameStrCaps
        {
            get { return ProductNameStr.ToUpperInvariant(); }
        }

        /// <summary>
        /// Computed on every read. The DriveInfo setter does not raise this name, so a binding sees
        /// the new value only when it re-reads.
        /// </summary>
        public bool IsDriveInfoAvailable
        {
            get { return DriveInfo != null; }
        }

        public byte NodeID
        {
            get
            {
                return _nodeId;
            }
            // Also raises NodeIDHex, because that property is computed from _nodeId and has no
            // setter of its own.
            set
            {
                _nodeId = value;
                OnPropertyChanged("NodeID");
                OnPropertyChanged("NodeIDHex");
            }
        }

        public string NodeIDHex
        {
            // Always two upper-case hex digits, zero-padded: node 5 gives "0x05" and node 200
            // gives "0xC8".
            get { return "0x" + _nodeId.ToString("X2"); }
        }

        public string MotionChip
        {
            get
            {
                string motionchip = _motionChip;
                // Only one chip code is translated. Any other value falls through the default case
                // and is returned as stored.
                switch (motionchip)
                {
                    case "0x19": return "EMCL";
                    default:
                        break;
                }
                return _motionChip;
            }
            set
            {
                _motionChip = value;
                OnPropertyChanged("MotionChip");
            }
        }

        public string BootloaderVersion
        {
            get
            {
                return _bootloaderVersion;
            }
            set
            {
                _bootloaderVersion = value;
                OnPropertyChanged("BootloaderVersion");
            }
        }

        public string FirmwareVersion
        {
            get
            {
                return _firmwareVersion;
            }
            set
            {
                _firmwareVersion = value;
                OnPropertyChanged("FirmwareVersion");
            }
        }

        public UInt32 RevisionNumber
        {
            get
            {
                return _revisionNumber;
            }
            set
            {
                _revisionNumber = value;
                OnPropertyChanged("RevisionNumber");
            }
        }

        public string SerialNumber
        {
            get
            {
                return _serialNumber;
            }
            set
            {
                _serialNumber = value;
                // UserSerialNumber is computed from this value on each read, but only
                // "SerialNumber" is raised here.
                OnPropertyChanged("SerialNumber");
            }
        }

        /// <summary>
        /// Parses SerialNumber as hex; Convert accepts a leading "0x". If the value needs 32 or
        /// more bits, it is returned as an unsigned decimal string; otherwise the stored hex text
        /// is returned unchanged. For example, "80000001" is 2147483649, whose binary form has 32
        /// digits, so "2147483649" is returned. "1234" is 4660, which has only 13 binary digits, so
        /// "1234" comes back as is.
        /// </summary>
        public string UserSerialNumber
        {
            get
            {
                string serialnumber = SerialNumber;
                // Convert.ToString with base 2 omits leading zeros, so the length is the bit width
                // of the value and the first digit is '1' for any non-zero value. Text that is not
                // valid hex makes this line throw, and the getter has no catch.
                string bitsOfSerialnumberInt = Convert.ToString(Convert.ToInt64(serialnumber, 16), 2);
                // Writes the bit string to the console on every read of this property.
                Console.WriteLine(bitsOfSerialnumberInt);
                if (bitsOfSerialnumberInt.Length>= 32)
                {
                    if (bitsOfSerialnumberInt[0] == '1')
                    {
                        // A value wider than 32 bits, e.g. nine significant hex digits, passes the
                        // length test above but overflows UInt32 here and throws.
                        return Convert.ToUInt32(serialnumber, 16).ToString();
                    }
                    else
                    {
                        return serialnumber;
                    }
                }
                else
                {
                    return serialnumber;
                }
            }
        }

        public string COMPort
        {
            get
            {
                return _comPort;
            }
            set
            {
                _comPort = value;
                OnPropertyChanged("COMPort");
            }
        }

        public string XddFilename
        {
            get { return _xddFilename; }
            set
            {
                _xddFilename = value;
                OnPropertyChanged("XddFilename");
            }
        }

        public string XddUsedFilename
        {
            get { return _xddUsedFilename; }
            // The lambda overload of OnPropertyChanged takes the property name from the
            // expression. Renaming the property therefore keeps the notification in step, unlike
            // the string literals used by other setters.
            set { _xddUsedFilename = value; OnPropertyChanged(() => XddUsedFilename); }
        }


        public string LastLoadedXDDFileName
        {
            get { return _lastLoadedXDDFileName; }
            set { _lastLoadedXDDFileName = value; OnPropertyChanged(() => LastLoadedXDDFileName); }
        }

        public string HardwareVersion
        {
            get { return _hwVersion; }
            set { _hwVersion = value; this.OnPropertyChanged(() => HardwareVersion); }
        }

        public bool IsHardwareVersionAvailable
        {
            get { return _isHardwareVersionAvailable; }
            set { _isHardwareVersionAvailable = value; this.OnPropertyChanged(() => IsHardwareVersionAvailable); }
        }

        public string HardwareVariant
        {
            get { return _hwVariant; }
            set { _hwVariant = value; this.OnPropertyChanged(() => HardwareVariant); }
        }

        public bool IsHardwareVariantAvailable
        {
            get { return _isHardwareVariantAvailable; }
            set { _isHardwareVariantAvailable = value; this.OnPropertyChanged(() => IsHardwareVariantAvailable); }
        }

        public string ProgrammingDate
        {
            get { return _programmingDate; }
            set { _programmingDate = value; this.OnPropertyChanged(() => ProgrammingDate); }
        }

        public bool IsProgrammingDateAvailable
        {
            get { return _isProgrammingDateAvailable; }
            set { _isProgrammingDateAvailable = value; this.OnPropertyChanged(() => IsProgrammingDateAvailable); }
        }

        public string HardwareConfigRevision
        {
            get { return _hardwareConfigRevision; }
            set { _hardwareConfigRevision = value; this.OnPropertyChanged(() => HardwareConfigRevision); }
        }

        public string SpecialFeature
        {
            get { return _specialFeature; }
            set
            {
                // Translates the raw value at set time: "1" becomes "EtherCAT", an empty string
                // stays empty, and anything else is wrapped, e.g. "3" becomes "Undefined feature
                // (3)". Null is not equal to "", so it becomes "Undefined feature ()". Because the
                // stored text is already translated, passing SpecialFeature's own value back
                // through this setter wraps it again, e.g. "EtherCAT" becomes "Undefined feature
                // (EtherCAT)".
                if (value == "1")
                {
                    value = "EtherCAT";
                }
                else if (value != "")
                {
                    value = "Undefined feature (" + value + ")";
                }
                _specialFeature = value;
                this.OnPropertyChanged(() => SpecialFeature);
            }
        }

        public string Branch
        {
            get { return _branch; }
            set { _branch = value; this.OnPropertyChanged(() => Branch); }
        }

        public string BranchVersion
        {
            get { return _branchVersion; }
            set { _branchVersion = value; this.OnPropertyChanged(() => BranchVersion); }
        }

        public bool IsHardwareConfigRevisionAvailable
        {
            get { return _isHardwareConfigRevisionAvailable; }
            set { _isHardwareConfigRevisionAvailable = value; this.OnPropertyChanged(() => IsHardwareConfigRevisionAvailable); }
        }

        public bool IsConnected
        {
            get { return _connected; }
            set
            {
                // Also raises IsConnectionEnabled, which is computed as the negation of
                // _connected.
                _connected = value;
                OnPropertyChanged("IsConnected");
                OnPropertyChanged("IsConnectionEnabled");
            }
        }

        public bool IsBinaryActivated
        {
            get { return _isBinaryActivated; }
            set
            {
                _isBinaryActivated = value;
                OnPropertyChanged("IsBinaryActivated");
            }
        }

        public ENodeTypeManaged NodeType
        {
            get { return _nodeType; }
            set
            {
                _nodeType = value;
                OnPropertyChanged(() => NodeType);
            }
        }

        public bool IsCANNode
        {
            get { return _isCANNode; }
            set
            {
                _isCANNode = value;
                OnPropertyChanged(() => IsCANNode);
            }
        }

        public bool IsECATNode
        {
            get { return _isECATNode; }
            set
            {
                _isECATNode = value;
                OnPropertyChanged(() => IsECATNode);
            }
        }

        public bool IsVirtualNode
        {
            get { return _isVirtualNode; }
            set
            {
                _isVirtualNode = value;
                OnPropertyChanged(() => IsVirtualNode);
            }
        }

        public ushort? NewBootloaderValue
        {
            get { return _u16NewBootloaderValue; }
            set
            {
                _u16NewBootloaderValue = value;
                OnPropertyChanged(() => NewBootloaderValue);
            }
        }

        public bool IsAlreadyConnected
        {
            get { return _isAlreadyConnected; }
            set
            {
                _isAlreadyConnected = value;
                OnPropertyChanged(() => IsAlreadyConnected);
            }
        }

        public bool IsFirmwareSupported
        {
            get { return _isFirmwareSupported; }
            set
            {
                _isFirmwareSupported = value;
                OnPropertyChanged(() => IsFirmwareSupported);
            }
        }

        public bool IsSensorlessWindowEnabled
        {
            get { return _isSensorlessWindowEnabled; }
            set
            {
                _isSensorlessWindowEnabled = value;
                OnPropertyChanged(() => IsSensorlessWindowEnabled);
            }
        }

        public bool HasConfigurationWizardAndTune
        {
            get
            {
                // Compares the mapped display name, so the result is false for product code 0x23
                // whatever the other flags are. For any other code, it requires supported firmware
                // on a node that is neither EtherCAT nor virtual. No setter raises this name, so
                // bindings see changed inputs only when they re-read.
                if (ProductName == "Hydra")
                {
                    return false;
                }
                else
                {
                    return IsFirmwareSupported && !IsECATNode && !IsVirtualNode;
                }
            }
        }

        public bool IsConnectionEnabled
        {
            get { return !_connected; }
        }

        public Visibility UpdateFWVisibility
        {
            // Collapsed for virtual nodes. The IsVirtualNode setter does not raise this name.
            get { return IsVirtualNode ? Visibility.Collapsed : Visibility.Visible; }
        }

        public Visibility UpdateHWConfigVisibility
        {
            // Reads the HARDWARE_ENABLED setting on every get and unboxes it to bool. A null or
            // non-bool setting makes the cast throw here.
            get { return ((bool)ConfigurationManager.Instance.GetValue("HARDWARE_ENABLED")) ? Visibility.Visible : Visibility.Collapsed; }
        }

        public bool CanConfigureCANopenBaudRate
        {
            get
            {
                return _canConfigureCANopenBaudRate;
            }
            set
            {
                _canConfigureCANopenBaudRate = value;
                OnPropertyChanged("CanConfigureCANopenBaudRate");
            }
        }

        public BaudRate CANopenBaudRate
        {
            get
            {
                return _eCANopenBaudRate;
            }
            set
            {
                _eCANopenBaudRate = value;
                OnPropertyChanged("CANopenBaudRate");
            }
        }

        public UARTBaudRate UARTBaudRate
        {
            get
            {
                return _eUARTBaudRate;
            }
            set
            {
                _eUARTBaudRate = value;
                OnPropertyChanged("UARTBaudRate");
            }
        }

        public BaudRate CurrentCANopenBaudRate
        {
            get
            {
                return _eCurrentCANopenBaudRate;
            }
            set
            {
                _eCurrentCANopenBaudRate = value;
                OnPropertyChanged("CurrentCANopenBaudRate");
            }
        }

        public string SupportedCommunicationInterface
        {
            get
            {
                return _supportedCommunicationInterface;
            }
            set
            {
                _supportedCommunicationInterface = value;
                OnPropertyChanged("SupportedCommunicationInterface");
            }
        }

        public bool LatestUpdateAvailable
        {
            get
            {
                return _bLatestUpdateAvailable;
            }
            set
            {
                _bLatestUpdateAvailable = value;
                OnPropertyChanged("LatestUpdateAvailable");
            }
        }

        public Device Device
        {
            get
            {
                return _device;
            }
            set
            {
                _device = value;
                OnPropertyChanged("Device");
            }
        }

        #endregion
    }
}
