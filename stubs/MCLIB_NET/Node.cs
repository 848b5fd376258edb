// Stand-in for the nodes of MCLIB_NET, the drive vendor's communication library: a node is a drive
// on a channel, here with an in-memory object dictionary keyed by index and sub-index. A value
// written is read back (numbers are kept as the 64-bit two's-complement value they were written
// as), an object the dictionary does not hold is answered with the library's error, as a drive
// answers it, and every read and write raises the node's event handlers, as the drive's answers
// do. In operation enabled a target written is at once its actual value, and the target is reached.
// A new node ID is taken when the channel is scanned again. The virtual node's dictionary is the
// device description named by virtual_node_xdd in the program's parameters file, its defaults as
// initial values.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace MCLIB_NET
{
    public interface INode
    {
        delegate void NodeEventHandlerDelegate(byte u8ID, uint u32Index, byte u8SubIndex, uint dwObjSize, long i64Data, bool isReadOperation);

        byte u8NodeID { get; }
        ENodeTypeManaged NodeTypeGet();
        T Read<T>(uint index, byte subIndex, uint timeout = 0);
        string ReadString(uint index, byte subIndex, uint timeout = 0);
        void Write<T>(uint index, byte subIndex, T value, uint timeout = 0);
        void AttachNodeEventHandler(NodeEventHandlerDelegate handler);
        void DetachNodeEventHandler(NodeEventHandlerDelegate handler);
        void AttachSpecificObjectEventHandler(uint index, byte subIndex, NodeEventHandlerDelegate handler);
        void DetachSpecificObjectEventHandler(uint index, byte subIndex, NodeEventHandlerDelegate handler);
        void ChangeNodeID(byte nodeId);
        void ChangeCANopenBaudRate(Enum baudRate);
        void ChangeUARTBaudRate(Enum baudRate);
        void SaveAllParametersToNonVolatileMemory();
        void SetCommunicationTimeout(uint timeout);
        DriveCapabilities DriveCapabilities { get; }
        NodeMotionController MotionController { get; }
        NodeActuator Actuator { get; }
        Monitoring Monitoring { get; }
        PowerSupplyCheckTest PowerSupplyCheckTest { get; }
        OnlineIdentificationMultisinusTest OnlineIdentificationMultisinusTest { get; }
        ElectricalVerificationTest ElectricalVerificationTest { get; }
        FeedbackPolarityTest FeedbackPolarityTest { get; }
        CalibrateReferenceSensorTest CalibrateReferenceSensorTest { get; }
        VelocityTuningTest VelocityTuningTest { get; }
        PositionAutoTuningTest PositionAutoTuningTest { get; }
        SystemPolarityCheckTest SystemPolarityCheckTest { get; }
        EncoderPolarityTest EncoderPolarityTest { get; }
        DigitalHallsTest DigitalHallsTest { get; }
        ResolverCommutationTest ResolverCommutationTest { get; }
    }

    public abstract class Node : INode
    {
        /// <summary>The library's code for a parameter the drive refuses, here an object it does not have.</summary>
        const uint MCE_MCINVALIDPARAM = 0xC020000D;

        readonly Dictionary<ulong, object> _objects = new Dictionary<ulong, object>();
        readonly List<INode.NodeEventHandlerDelegate> _handlers = new List<INode.NodeEventHandlerDelegate>();
        readonly List<KeyValuePair<ulong, INode.NodeEventHandlerDelegate>> _objectHandlers = new List<KeyValuePair<ulong, INode.NodeEventHandlerDelegate>>();
        readonly Dictionary<Type, ObjectsTest> _tests = new Dictionary<Type, ObjectsTest>();
        Dictionary<ulong, object> _nonVolatile;
        uint _timeout;
        internal Channel Channel;

        /// <summary>The object whose sub-index 1 holds the node ID: 0x2001 on CAN, 0x2000 on a serial port.</summary>
        readonly uint _communicationIndex;

        protected Node(byte nodeId, uint communicationIndex)
        {
            u8NodeID = nodeId;
            _communicationIndex = communicationIndex;
            Set(communicationIndex, 1, nodeId);
            MotionController = new NodeMotionController(this);
            Actuator = new NodeActuator(this);
            Monitoring = new Monitoring(this);
        }

        public byte u8NodeID { get; private set; }
        public abstract ENodeTypeManaged NodeTypeGet();
        public DriveCapabilities DriveCapabilities { get; } = new DriveCapabilities();
        public NodeMotionController MotionController { get; }
        public NodeActuator Actuator { get; }
        public Monitoring Monitoring { get; }

        static ulong Key(uint index, byte subIndex) => ((ulong)index << 8) | subIndex;

        /// <summary>Sets an object without going through the bus: no open channel needed, no event.</summary>
        internal void Set(uint index, byte subIndex, object value) { lock (_objects) _objects[Key(index, subIndex)] = value is string ? value : Bits(value); }

        /// <summary>The stored value as its 64-bit pattern (0 for an unwritten or text object).</summary>
        internal long Raw(uint index, byte subIndex) => Get(index, subIndex) is ulong u ? unchecked((long)u) : 0;

        object Get(uint index, byte subIndex) { lock (_objects) return _objects.TryGetValue(Key(index, subIndex), out object v) ? v : null; }

        static ulong Bits(object value) => value is ulong u ? u : unchecked((ulong)Convert.ToInt64(value));

        void CheckObject(uint index, byte subIndex) { if (Get(index, subIndex) == null) throw MCLIB_NET.Error(MCE_MCINVALIDPARAM); }

        /// <summary>
        /// Fills the dictionary from a device description: each object and sub-object with its
        /// default value, text for a visible string (data type 09), else the number ("0x" for hex).
        /// An object already set keeps its value.
        /// </summary>
        internal void Load(string xddFile)
        {
            foreach (XElement obj in XDocument.Load(xddFile).Descendants("CANopenObject"))
                foreach (XElement entry in obj.Elements("CANopenSubObject").DefaultIfEmpty(obj))
                {
                    uint index = Convert.ToUInt32((string)obj.Attribute("index"), 16);
                    byte subIndex = entry == obj ? (byte)0 : Convert.ToByte((string)entry.Attribute("subIndex"), 16);
                    string text = (string)entry.Attribute("defaultValue");
                    if (Get(index, subIndex) == null)
                        Set(index, subIndex, (string)entry.Attribute("dataType") == "09" ? text : (object)(text.StartsWith("0x")
                            ? Convert.ToUInt64(text, 16) : text.StartsWith("-") ? unchecked((ulong)long.Parse(text)) : ulong.Parse(text)));
                }
        }

        internal void CheckOpen() { if (Channel == null || !Channel.IsOpen) throw MCLIB_NET.Error(MCLIB_NET.MCE_MCCONNNOTACTIVE); }

        public T Read<T>(uint index, byte subIndex, uint timeout = 0)
        {
            CheckOpen();
            CheckObject(index, subIndex);
            long raw = Raw(index, subIndex);
            object value;
            switch (Type.GetTypeCode(typeof(T)))
            {
                case TypeCode.Byte: value = (byte)raw; break;
                case TypeCode.SByte: value = (sbyte)raw; break;
                case TypeCode.UInt16: value = (ushort)raw; break;
                case TypeCode.Int16: value = (short)raw; break;
                case TypeCode.UInt32: value = (uint)raw; break;
                case TypeCode.Int32: value = (int)raw; break;
                case TypeCode.UInt64: value = (ulong)raw; break;
                case TypeCode.Int64: value = raw; break;
                default: throw new NotSupportedException(typeof(T).Name);
            }
            Raise(index, subIndex, (uint)Marshal.SizeOf(typeof(T)), raw, true);
            return (T)value;
        }

        public string ReadString(uint index, byte subIndex, uint timeout = 0)
        {
            CheckOpen();
            CheckObject(index, subIndex);
            string text = Get(index, subIndex) as string ?? Raw(index, subIndex).ToString();
            Raise(index, subIndex, (uint)text.Length, 0, true);
            return text;
        }

        public void Write<T>(uint index, byte subIndex, T value, uint timeout = 0)
        {
            CheckOpen();
            CheckObject(index, subIndex);
            Set(index, subIndex, value);
            Raise(index, subIndex, value is string s ? (uint)s.Length : (uint)Marshal.SizeOf(typeof(T)), Raw(index, subIndex), false);
            if (subIndex == 0 && Actuals.TryGetValue(index, out uint actual)
                && MotionController.StateMachine.GetStateMachineStatus() == EStateMachineStatusManaged.ValueEnabled)
            {
                Set(actual, 0, Raw(index, 0));
                Write(0x6041, 0, (ushort)(Raw(0x6041, 0) | 0x0400));
            }
        }

        /// <summary>
        /// The actual value each target becomes at once in operation enabled, where the status word's
        /// target reached (bit 10) is then set: position 0x607A -> 0x6064, velocity 0x60FF -> 0x606C,
        /// torque 0x6071 -> 0x6077.
        /// </summary>
        static readonly Dictionary<uint, uint> Actuals = new Dictionary<uint, uint> { [0x607A] = 0x6064, [0x60FF] = 0x606C, [0x6071] = 0x6077 };

        /// <summary>Handlers run on the caller's thread; what they throw stays on the library's side.</summary>
        void Raise(uint index, byte subIndex, uint size, long data, bool isRead)
        {
            List<INode.NodeEventHandlerDelegate> handlers;
            lock (_handlers) handlers = _handlers.Concat(_objectHandlers.Where(h => h.Key == Key(index, subIndex)).Select(h => h.Value)).ToList();
            foreach (var handler in handlers)
                try { handler(u8NodeID, index, subIndex, size, data, isRead); } catch { }
        }

        public void AttachNodeEventHandler(INode.NodeEventHandlerDelegate handler) { lock (_handlers) _handlers.Add(handler); }
        public void DetachNodeEventHandler(INode.NodeEventHandlerDelegate handler) { lock (_handlers) _handlers.Remove(handler); }
        public void AttachSpecificObjectEventHandler(uint index, byte subIndex, INode.NodeEventHandlerDelegate handler)
        { lock (_handlers) _objectHandlers.Add(new KeyValuePair<ulong, INode.NodeEventHandlerDelegate>(Key(index, subIndex), handler)); }
        public void DetachSpecificObjectEventHandler(uint index, byte subIndex, INode.NodeEventHandlerDelegate handler)
        { lock (_handlers) _objectHandlers.Remove(new KeyValuePair<ulong, INode.NodeEventHandlerDelegate>(Key(index, subIndex), handler)); }

        /// <summary>The new ID goes to the communication object; the node answers under its old ID until Start.</summary>
        public void ChangeNodeID(byte nodeId)
        {
            if (DriveCapabilities.IsNodeIdFixedByHW) throw MCLIB_NET.Error(MCLIB_NET.NODE_ID_BY_HW);
            Write(_communicationIndex, 1, nodeId);
        }

        /// <summary>Takes the ID in the communication object as the node's, as a drive does when it starts.</summary>
        internal void Start() => u8NodeID = (byte)Raw(_communicationIndex, 1);

        /// <summary>Both take the program's baud rate enums, whose values are the drive's codes.</summary>
        public void ChangeCANopenBaudRate(Enum baudRate) => Write(0x2001, 2, Convert.ToByte(baudRate));
        public void ChangeUARTBaudRate(Enum baudRate) => Write(0x2000, 2, Convert.ToByte(baudRate));

        public void SaveAllParametersToNonVolatileMemory() { CheckOpen(); lock (_objects) _nonVolatile = new Dictionary<ulong, object>(_objects); }
        public void SetCommunicationTimeout(uint timeout) => _timeout = timeout;

        T Test<T>() where T : ObjectsTest, new()
        {
            if (!_tests.TryGetValue(typeof(T), out ObjectsTest test)) _tests[typeof(T)] = test = new T { Node = this };
            return (T)test;
        }

        public PowerSupplyCheckTest PowerSupplyCheckTest => Test<PowerSupplyCheckTest>();
        public OnlineIdentificationMultisinusTest OnlineIdentificationMultisinusTest => Test<OnlineIdentificationMultisinusTest>();
        public ElectricalVerificationTest ElectricalVerificationTest => Test<ElectricalVerificationTest>();
        public FeedbackPolarityTest FeedbackPolarityTest => Test<FeedbackPolarityTest>();
        public CalibrateReferenceSensorTest CalibrateReferenceSensorTest => Test<CalibrateReferenceSensorTest>();
        public VelocityTuningTest VelocityTuningTest => Test<VelocityTuningTest>();
        public PositionAutoTuningTest PositionAutoTuningTest => Test<PositionAutoTuningTest>();
        public SystemPolarityCheckTest SystemPolarityCheckTest => Test<SystemPolarityCheckTest>();
        public EncoderPolarityTest EncoderPolarityTest => Test<EncoderPolarityTest>();
        public DigitalHallsTest DigitalHallsTest => Test<DigitalHallsTest>();
        public ResolverCommutationTest ResolverCommutationTest => Test<ResolverCommutationTest>();
    }

    /// <summary>A CANopen node: node ID in 0x2001/1, CANopen baud rate code in 0x2001/2.</summary>
    public class CANNode : Node
    {
        public CANNode(byte nodeId) : base(nodeId, 0x2001) { }
        public override ENodeTypeManaged NodeTypeGet() => ENodeTypeManaged.LIVE;
    }

    /// <summary>
    /// A node on a serial port: node ID in 0x2000/1, UART baud rate code in 0x2000/2. The stand-in
    /// lists no serial port, so none is made; the type serves the program's casts.
    /// </summary>
    public class SerialNode : Node
    {
        SerialNode(byte nodeId) : base(nodeId, 0x2000) { }
        public override ENodeTypeManaged NodeTypeGet() => ENodeTypeManaged.NONE;
        public bool IsBinaryEnabled { get; set; }
    }

    /// <summary>
    /// The library's virtual node: a drive with no hardware behind it, reached like a CANopen
    /// node, whose object dictionary is its device description, the file that virtual_node_xdd
    /// in the program's parameters file names in the xdd folder beside the program.
    /// </summary>
    public class VirtualNode : CANNode
    {
        public VirtualNode(byte nodeId) : base(nodeId)
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            Load(Path.Combine(folder, "xdd", XDocument.Load(Path.Combine(folder, "ConfigParameters.xml")).Root.Elements("Parameter")
                .First(p => (string)p.Attribute("key") == "virtual_node_xdd").Value));
        }

        public override ENodeTypeManaged NodeTypeGet() => ENodeTypeManaged.VIRTUAL;
    }

    /// <summary>What a drive offers; by default everything, over CANopen and UART.</summary>
    public class DriveCapabilities
    {
        static List<T> All<T>() => Enum.GetValues(typeof(T)).Cast<T>().ToList();

        public bool HasBrake { get; set; } = true;
        public bool HasNonVolatileMemory { get; set; } = true;
        public bool IsNodeIdFixedByHW { get; set; }
        public bool CanConfigureDigitalEncoder { get; set; } = true;
        public bool CanConfigureDigitalHalls { get; set; } = true;
        public List<ECommandSourcesManaged> SupportedCommandSources { get; set; } = All<ECommandSourcesManaged>();
        public List<ECommunicationInterfacesManaged> SupportedCommunicationInterfaces { get; set; }
            = new List<ECommunicationInterfacesManaged> { ECommunicationInterfacesManaged.CAN, ECommunicationInterfacesManaged.UART };
        public List<EDriveModesManaged> SupportedDriveModes { get; set; } = All<EDriveModesManaged>();
        public List<EFeedbacksManaged> SupportedFeedbacks { get; set; } = All<EFeedbacksManaged>();
        public List<EMotorTypesManaged> SupportedMotorTypes { get; set; } = All<EMotorTypesManaged>();
    }

    public class NodeActuator
    {
        readonly Node _node;
        internal NodeActuator(Node node) => _node = node;

        /// <summary>Encoder increments (0x608F sub 1) per motor revolutions (0x608F sub 2).</summary>
        public uint CountsPerRevolution => (uint)(_node.Raw(0x608F, 1) / _node.Raw(0x608F, 2));
    }

    public class NodeMotionController
    {
        readonly Node _node;
        internal NodeMotionController(Node node) { _node = node; StateMachine = new NodeStateMachine(node); }

        public NodeStateMachine StateMachine { get; }
        public void DisableMotor() => StateMachine.SetStateMachineStatus(EStateMachineStatusManaged.ValueSwitchOnDisabled);
        /// <summary>Writes the target position (0x607A).</summary>
        public void SetTargetPosition(int position, bool immediately, bool relative) => _node.Write(0x607A, 0, position);
    }

    /// <summary>The status set is the status read; each change is written to the status word (0x6041).</summary>
    public class NodeStateMachine
    {
        // CiA 402 status words, indexed by EStateMachineStatusManaged.
        internal static readonly ushort[] StatusWords = { 0x0000, 0x0040, 0x0021, 0x0023, 0x0027, 0x0007, 0x000F, 0x0008, 0x0000 };
        readonly Node _node;
        EStateMachineStatusManaged _status = EStateMachineStatusManaged.ValueSwitchOnDisabled;
        uint _transitionTimeout;
        internal NodeStateMachine(Node node) => _node = node;

        /// <summary>The virtual motor needs no phasing, so the angle is known at once.</summary>
        public bool IsInitialAngleDeterminationProcessFinished => true;

        public EStateMachineStatusManaged GetStateMachineStatus() { _node.CheckOpen(); return _status; }

        public void SetStateMachineStatus(EStateMachineStatusManaged status)
        {
            _node.Write(0x6041, 0, StatusWords[(int)status]);
            _status = status;
        }

        public void SetStatusTransitionTimeout(uint timeout) => _transitionTimeout = timeout;
    }
}
