// Stand-in for MCLIB_NET, the drive vendor's communication library: the library object, its
// devices (bus adapters and serial ports) and their channels. It drives no hardware: ScanDevices
// reports a CAN adapter with an empty channel for each CAN driver loaded and the virtual device
// (after SetVirtualNodeEnable(true)). Errors are thrown as exceptions whose message is the library's
// error code in decimal, the form the program's ErrorManager parses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MCLIB_NET
{
    public class MCLIB_NET
    {
        public delegate void FirmwareLoaderStateEventHandlerDelegate(EFirmwareLoaderStateManaged state);

        // Error codes of the library, as the program's ErrorManager knows them.
        internal const uint MCE_FUNCNOTFOUND = 0xC0200001, MCE_MCCONNNOTACTIVE = 0xC020000C,
            MCLIB_LIB_NOT_INITIALIZED = 0xC0300002, MCLIB_VALUE_LESS_THAN_MINIMUM = 0xC0300003,
            MCLIB_VALUE_HIGHER_THAN_MAXIMUM = 0xC0300004, MONITORING_NO_ENTRIES = 0xC0300015, NODE_ID_BY_HW = 0xC0300016;
        internal static Exception Error(uint code) => new Exception(code.ToString());

        const string Version = "1.0.0";

        public static MCLIB_NET Instance { get; } = new MCLIB_NET();

        // The adapter of each CAN driver, named as the program tells the drivers apart.
        static readonly Dictionary<EDriverTypeManaged, string> CanAdapters = new Dictionary<EDriverTypeManaged, string>
        {
            [EDriverTypeManaged.CAN_OPEN_KVASER] = "Kvaser CAN adapter", [EDriverTypeManaged.CAN_OPEN_PEAK] = "PCAN-USB",
            [EDriverTypeManaged.CAN_OPEN_IXXAT] = "IXXAT USB-to-CAN", [EDriverTypeManaged.CAN_OPEN_VECTOR] = "Vector CAN adapter",
            [EDriverTypeManaged.CAN_OPEN_LAWICEL] = "Lawicel CAN adapter"
        };

        readonly HashSet<EDriverTypeManaged> _loaded = new HashSet<EDriverTypeManaged>();
        List<Device> _devices = new List<Device>();
        Device _virtualDevice;
        bool _initialized, _virtualNodeEnabled;

        public void Init() => _initialized = true;
        public void Close() { _initialized = false; _devices.Clear(); }

        public void LibLoad(EDriverTypeManaged driver) { CheckInitialized(); _loaded.Add(driver); }
        public void LibUnloadAll() => _loaded.Clear();
        public string LibVersionGet(EDriverTypeManaged driver) => _loaded.Contains(driver) ? Version : throw Error(MCE_FUNCNOTFOUND);
        public string VersionGet() => Version;
        public string VersionSerialGet() => Version;
        public string VersionCANopenAPIGet() => Version;

        public void SetVirtualNodeEnable(bool enable) => _virtualNodeEnabled = enable;

        /// <summary>The virtual device is created once, so its node keeps its object dictionary across scans.</summary>
        public void ScanDevices()
        {
            CheckInitialized();
            _devices = CanAdapters.Where(adapter => _loaded.Contains(adapter.Key)).Select(adapter => new Device(new sDeviceInfo {
                strFriendlyName = adapter.Value, strDriverVersion = Version }, "undefined", EDeviceTypeManaged.CAN)).ToList();
            if (_virtualNodeEnabled)
                _devices.Add(_virtualDevice = _virtualDevice ?? new Device(new sDeviceInfo { strFriendlyName = "Virtual Drive",
                    strManufacturer = "Virtual", strHardwareID = "VIRTUAL", strDriverVersion = Version }, "undefined",
                    EDeviceTypeManaged.VIRTUAL, new VirtualNode(1)));
        }

        public List<Device> DevicesGet() => _devices.ToList();

        /// <summary>
        /// True for the given product when the revision reaches the minimum. Each flag also asks one
        /// field of the revision to match, in the layout the scan decodes: branch (bits 24-31),
        /// special feature (bits 16-23) and branch version (bits 10-15).
        /// </summary>
        public bool IsValidVersion(uint version, uint requiredVersion, uint revision, uint minimumRevision, bool checkBranch, int branch,
            bool checkSpecial = false, int special = 0, bool checkBranchVersion = false, int branchVersion = 0)
            => version == requiredVersion && revision >= minimumRevision && (!checkBranch || (revision >> 24) == branch)
               && (!checkSpecial || ((revision >> 16) & 0xFF) == special) && (!checkBranchVersion || ((revision >> 10) & 0x3F) == branchVersion);

        public void UpdateFW(string port, string file, FirmwareLoaderStateEventHandlerDelegate callback) => UpdateFW(file, callback);
        public void UpdateFW(int deviceIndex, byte nodeId, string file, FirmwareLoaderStateEventHandlerDelegate callback) => UpdateFW(file, callback);

        /// <summary>Reports the loader's states in order; an empty or unreadable image ends loading in StateManagedError and throws.</summary>
        static void UpdateFW(string file, FirmwareLoaderStateEventHandlerDelegate callback)
        {
            for (var state = EFirmwareLoaderStateManaged.StateManagedConnecting; state < EFirmwareLoaderStateManaged.StateManagedError; state++)
            {
                callback?.Invoke(state);
                if (state != EFirmwareLoaderStateManaged.StateManagedLoadingFirmware) continue;
                try
                {
                    if (File.ReadAllBytes(file).Length == 0) throw new InvalidDataException("The firmware file is empty.");
                }
                catch
                {
                    callback?.Invoke(EFirmwareLoaderStateManaged.StateManagedError);
                    throw;
                }
            }
        }

        void CheckInitialized() { if (!_initialized) throw Error(MCLIB_LIB_NOT_INITIALIZED); }
    }

    public struct sDeviceInfo
    {
        public string strFriendlyName, strManufacturer, strHardwareID, strDriverVersion;
    }

    /// <summary>A bus adapter or port with one channel holding the given nodes.</summary>
    public class Device
    {
        readonly sDeviceInfo _info;
        readonly string _port;
        readonly EDeviceTypeManaged _type;
        readonly List<Channel> _channels;

        internal Device(sDeviceInfo info, string port, EDeviceTypeManaged type, params Node[] nodes)
        {
            _info = info; _port = port; _type = type;
            _channels = new List<Channel> { new Channel(nodes) };
        }

        public List<Channel> ChannelsGet() => _channels.ToList();
        public sDeviceInfo DeviceInfoGet() => _info;
        public string DevicePortGet() => _port;
        public EDeviceTypeManaged DeviceTypeGet() => _type;
        public int DeviceSpecificIndexGet() => MCLIB_NET.Instance.DevicesGet().IndexOf(this);
    }

    /// <summary>
    /// A channel of a device: nodes answer only while it is open and after ScanNodes has found them,
    /// each under the node ID it holds when scanned.
    /// </summary>
    public class Channel
    {
        readonly List<Node> _nodes;
        List<INode> _found = new List<INode>();
        internal bool IsOpen;

        internal Channel(IEnumerable<Node> nodes)
        {
            _nodes = nodes.ToList();
            foreach (Node node in _nodes) node.Channel = this;
        }

        public void Open(object settings, Enum baudRate) => IsOpen = true;
        public void Close() => IsOpen = false;

        public void ScanNodes(object settings, uint timeout = 0)
        {
            if (!IsOpen) throw MCLIB_NET.Error(MCLIB_NET.MCE_MCCONNNOTACTIVE);
            foreach (Node node in _nodes) node.Start();
            _found = _nodes.Cast<INode>().ToList();
        }

        public List<INode> NodesGet() => _found.ToList();
        public INode GetNodeByID(ushort id) => _found.FirstOrDefault(n => n.u8NodeID == id);
    }
}
