/*
 * Connects one MotionController model to the MCLIB_NET library and carries its traffic over
 * channel 0 of the bound device. connectToDevice binds the library device by friendly name, opens
 * and scans the channel if needed, and attaches node event handlers; disconnectFromDevice detaches
 * them and closes the channel once no other controller on the device is connected. Reads and
 * writes of object-dictionary entries go through the node for the controller's node ID, turning
 * typed values into strings and back. The "Confirmed" variants return an MCObjectIOResult with
 * error details, and the bulk load and save methods build result lists that mirror the input's
 * nesting. Most node accesses report success or failure to UpdateError, which counts consecutive
 * failures, marks the controller disconnected at the limit and saves its serial number so that
 * readNetworkObject can later accept a reconnection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Telerik.Windows.Controls;
using MCLIB_NET;
using MCManager.Models.Enums;
using System.Xml.Linq;

namespace MCManager.Models
{
    /// <summary>
    /// Holds the link state for the single MotionController passed to the constructor. Its failure
    /// counter, lost-connection flag and saved serial number describe only that controller's link.
    /// </summary>
    class MotionControllerNetCommunicator
    {
        /// <summary>
        /// Number of consecutive failed accesses after which UpdateError marks the controller
        /// disconnected. With 2, a failure followed by a second failure, with no success in
        /// between, triggers it.
        /// </summary>
        private const byte u8CMaxNetworkErrors = 2;
        private const uint u32StateTransitionSampleRate = 100;

        /// <summary>
        /// Object 0x2A10 holds at subindex 0x00 the number of GPI mapping entries and at subindexes
        /// 1 to that number the function mapped to each input. setStateMachine scans these entries
        /// when an enable request fails.
        /// </summary>
        private const string REGISTER_GPI_MAPPING_PARAMETER_INDEX = "0x2A10";
        /// <summary>
        /// Subindex string "0x00". Besides the GPI mapping count it is also used for the 0x1003
        /// fault count lookup and the 0x2FFE drive name write.
        /// </summary>
        private const string REGISTER_GPI_MAPPING_PARAMETER_SUBINDEX_VALUE = "0x00";
        /// <summary>
        /// The mapping scan starts at subindex 1, so a result of 0 can only mean that no entry was
        /// found.
        /// </summary>
        private const byte NOT_CONFIGURED_TO_ANY_GPI = 0;

        /// <summary>
        /// The controller this communicator serves. Reconnection and fault-count refresh go back
        /// through its own read and write methods.
        /// </summary>
        MotionController _mc;
        /// <summary>
        /// Captured once from the controller in the constructor. It supplies the device, the node
        /// ID and the connection flags used for node lookups.
        /// </summary>
        MCOnlineInfo _onlineInfo;
        /// <summary>
        /// Library singleton, used only in connectToDevice to list the devices the library knows.
        /// </summary>
        MCLIB_NET.MCLIB_NET _commApi;

        /// <summary>
        /// Consecutive failure counter kept by UpdateError. Any successful access resets it to 0.
        /// </summary>
        private byte _u8AccessErrors;
        /// <summary>
        /// Set when UpdateError gives up on the link and cleared in readNetworkObject once the same
        /// drive answers again. setStateMachine skips its drive-reading diagnostics while it is
        /// set.
        /// </summary>
        private bool _bConnectionLost;

        /// <summary>
        /// The delegates are created once in the constructor, so the attach calls in
        /// connectToDevice and the detach calls in disconnectFromDevice use the same instances.
        /// </summary>
        INode.NodeEventHandlerDelegate _nodeEventHandler;
        INode.NodeEventHandlerDelegate _nodeIDChangedEventHandler;
        INode.NodeEventHandlerDelegate _driveNameChangedEventHandler;

        /// <summary>
        /// Set to true by the dispatcher branch of UpdateError and to false by its direct branch.
        /// Callers read it through FirstDriveDisconnection.
        /// </summary>
        private bool _bFirstDriveDisconnection;

        /// <summary>
        /// Serial number saved when the link is marked lost. readNetworkObject reconnects only when
        /// the drive reports this same serial number. It is empty until the first loss.
        /// </summary>
        private string SerialNumberDisconnected;

        private const int MAX_NUMBER_OF_TRIES = 3;

        /// <summary>
        /// Only stores references and resets state. No communication happens until connectToDevice
        /// is called.
        /// </summary>
        public MotionControllerNetCommunicator(MotionController mc)
        {
            _mc = mc;
            _onlineInfo = _mc.OnlineInfo;
            // The library's shared instance, not a new object per communicator.
            _commApi = MCLIB_NET.MCLIB_NET.Instance;
            _u8AccessErrors = 0;
            _bConnectionLost = false;
            _nodeEventHandler = MainEventHandler;
            _nodeIDChangedEventHandler = NodeIDChangedEventHandler;
            _driveNameChangedEventHandler = DriveNameChangedEventHandler;
            // Starts as true before any disconnection has happened.
            _bFirstDriveDisconnection = true;
            SerialNumberDisconnected = "";
        }

        /// <summary>
        /// Exposes the flag set by UpdateError. Setting it from outside also changes whether
        /// UpdateError takes its dispatcher branch and whether setStateMachine runs its
        /// diagnostics.
        /// </summary>
        public bool ConnectionLost
        {
            get { return _bConnectionLost; }
            set { _bConnectionLost = value; }
        }

        
        /// <summary>
        /// Reflects which branch of UpdateError last marked the link lost: true when the update
        /// went through the UI dispatcher, false when it ran directly.
        /// </summary>
        public bool FirstDriveDisconnection
        {
            get { return _bFirstDriveDisconnection; }
            set { _bFirstDriveDisconnection = value; }
        }


        /// <summary>
        /// Opens a communication channel with the device and obtains the instance of the device the object is associated with
        /// </summary>
        /// <returns></returns>
        internal bool connectToDevice()
        {
            // Walks MCManagerClass's devices for the entry whose Name matches this controller's
            // device. It binds the library device with the same friendly name, marks the device
            // and the controller's node as connected, opens and scans channel 0 if needed, and
            // then attaches the status, node-ID and name handlers. It returns true on the first
            // success and false if no matching entry succeeds.
            Device mc_device = _onlineInfo.Device;
            byte selectedMCNodeID = _onlineInfo.NodeID;

            foreach (Device device in MCManagerClass.Instance.Devices)
            {
                if (device.Name == mc_device.Name)
                {
                    // Captured before IsConnected is set to true below. A device already connected
                    // for another controller keeps its open channel, and this flag tells the catch
                    // block whether this call opened it and must undo that.
                    bool shouldOpenChannel = !device.IsConnected;
                    try
                    {

                        // If no library device has the friendly name, device.Instance keeps
                        // whatever it held before. When that is null, the channel access below
                        // throws and the catch block handles it.
                        List<MCLIB_NET.Device> devices = _commApi.DevicesGet();
                        for (int i = 0; i < devices.Count; i++)
                        {
                            if (devices[i].DeviceInfoGet().strFriendlyName == mc_device.Name)
                            {
                                // Binds the shared Device entry to the library object. Every other
                                // method later reaches the drive through
                                // _onlineInfo.Device.Instance.
                                device.Instance = devices[i];
                                break;
                            }
                        }
                        // The flags are set before the channel is opened. On failure the catch
                        // block clears them again.
                        device.IsConnected = true;
                        // Marks each controller entry of the device that has the selected node ID,
                        // so the per-controller flag agrees with the device flag.
                        foreach (MCOnlineInfo mcOnlineInfo in _onlineInfo.Device.ControllersInfo)
                        {
                            if (mcOnlineInfo.NodeID == selectedMCNodeID)
                            {
                                mcOnlineInfo.IsConnected = true;
                            }
                        }
                        // Only the first controller on a device opens and scans the channel. Later
                        // controllers reuse the channel that is already open.
                        if (shouldOpenChannel)
                        {
                            // The baud rate comes from the device's first controller entry, so
                            // every controller on this channel is reached at the rate stored in
                            // entry 0.
                            device.Instance.ChannelsGet()[0].Open(null, device.ControllersInfo[0].CurrentCANopenBaudRate);
                            // Nodes are scanned only when this call opened the channel. An already
                            // open channel keeps its earlier scan.
                            device.Instance.ChannelsGet()[0].ScanNodes(null);
                        }
                        // Set before the handlers are attached. If an attach throws, the catch
                        // block resets it.
                        _onlineInfo.IsConnected = true;
                        // The general handler receives this node's object notifications, and
                        // MainEventHandler filters them for status word, fault and error-code
                        // entries.
                        device.Instance.ChannelsGet()[0].GetNodeByID(selectedMCNodeID).AttachNodeEventHandler(_nodeEventHandler);
                        // NODEID (0x2000 and 0x2001)
                        device.Instance.ChannelsGet()[0].GetNodeByID(selectedMCNodeID).AttachSpecificObjectEventHandler(0x2000, 0x1, _nodeIDChangedEventHandler);
                        device.Instance.ChannelsGet()[0].GetNodeByID(selectedMCNodeID).AttachSpecificObjectEventHandler(0x2001, 0x1, _nodeIDChangedEventHandler);
                        // NAME (0x2FFE)
                        device.Instance.ChannelsGet()[0].GetNodeByID(selectedMCNodeID).AttachSpecificObjectEventHandler(0x2FFE, 0x0, _driveNameChangedEventHandler);
                        // Returns after the first matching device that connects, so remaining
                        // devices with the same name are not visited.
                        return true;
                    }
                    catch (Exception ex)
                    {
                        // On any failure, the connection flags set here are cleared, channel 0 is
                        // closed if this call opened it and an instance is bound, and the search
                        // continues with the remaining devices of the same name. Errors from
                        // Close are ignored.
                        _onlineInfo.IsConnected = false;
                        foreach (MCOnlineInfo mcOnlineInfo in _onlineInfo.Device.ControllersInfo)
                        {
                            if (mcOnlineInfo.NodeID == selectedMCNodeID)
                            {
                                mcOnlineInfo.IsConnected = false;
                            }
                        }
                        // Only a device this call marked connected is marked disconnected again. A
                        // device that was already connected for another controller keeps its flag.
                        if (shouldOpenChannel)
                        {
                            device.IsConnected = false;
                        }
                        try
                        {
                            if (shouldOpenChannel && device != null && device.Instance != null)
                            {
                                // Close runs only when this call opened the channel, so a channel
                                // shared with other connected controllers stays open.
                                device.Instance.ChannelsGet()[0].Close();
                            }
                        }
                        catch (Exception ex1)
                        {

                        }
                        
                    }

                }
            }
            // Reached when no Devices entry has the name or every matching entry failed. The
            // connection flags have already been cleared by the catch block.
            return false;
        }


        /// <summary>
        /// Detaches this controller's handlers and clears its connected flag. It closes channel 0
        /// only when no other controller of the same device is still connected. It returns true
        /// only when the device ends up fully disconnected, either because it already was or
        /// because this call unbound it.
        /// </summary>
        internal bool disconnectFromDevice()
        {
            bool bDisconnected = false;

            Device mc_device = _onlineInfo.Device;
            byte selectedMCNodeID = _onlineInfo.NodeID;


            // An already disconnected device counts as done. No handlers are detached and the
            // flags are left as they are.
            if (!mc_device.IsConnected)
            {
                bDisconnected = true;
                return bDisconnected;
            }

            bool deviceOnlineIsConnected = false;
            // Iterate through all the connected motion controller devices
            //  to check if this is the last one connected to the network
            foreach (MCOnlineInfo mcOnlineInfo in _onlineInfo.Device.ControllersInfo)
            {
                // Any other connected controller on the device keeps the channel open. For
                // example, with nodes 1 and 2 connected, disconnecting node 1 finds node 2,
                // detaches only node 1's handlers and returns false.
                if (mcOnlineInfo.NodeID != selectedMCNodeID && mcOnlineInfo.IsConnected)
                {
                    deviceOnlineIsConnected = true;
                    break;
                }
            }

            try
            {
                // Detach failures are swallowed so that the connection flags below are still
                // cleared.
                mc_device.Instance.ChannelsGet()[0].GetNodeByID(selectedMCNodeID).DetachNodeEventHandler(_nodeEventHandler);
                // NODEID (0x2000 and 0x2001)
                mc_device.Instance.ChannelsGet()[0].GetNodeByID(_onlineInfo.NodeID).DetachSpecificObjectEventHandler(0x2000, 0x1, _nodeIDChangedEventHandler);
                mc_device.Instance.ChannelsGet()[0].GetNodeByID(_onlineInfo.NodeID).DetachSpecificObjectEventHandler(0x2001, 0x1, _nodeIDChangedEventHandler);
                // NAME (0x2FFE)
                mc_device.Instance.ChannelsGet()[0].GetNodeByID(_onlineInfo.NodeID).DetachSpecificObjectEventHandler(0x2FFE, 0x0, _driveNameChangedEventHandler);
            }
            catch (Exception ex) { }
          
            // Cleared whether or not detaching worked, before deciding about the channel.
            _onlineInfo.IsConnected = false;
            
            // If there are no other motion controller devices connected to the network close the channel
            if (!deviceOnlineIsConnected)
            {
                // Set before Close, so the method reports a full disconnect even when Close
                // throws.
                bDisconnected = true;
                try
                {
                    mc_device.Instance.ChannelsGet()[0].Close();
                  

                }
                catch (Exception ex) 
                {
                   
                }
                finally
                {
                    // Placed in finally so the device is unbound and marked disconnected even if
                    // Close throws. A later connectToDevice then looks the instance up again and
                    // reopens the channel.
                    _onlineInfo.Device.Instance = null;
                    _onlineInfo.Device.IsConnected = false;
                    
                }
            }
            // False here means the channel stayed open for another controller.
            return bDisconnected;
        }


        /// <summary>
        /// Builds one result per input object and keeps the input's shape: a single result for
        /// SubNumber 0, or a parent result holding one child result per subobject. An exception
        /// outside the per-object reads stops the loop and returns the results collected so far.
        /// </summary>
        internal ObservableCollection<MCObjectIOResult> loadFromNetwork(ObservableCollection<MCObject> mc_objects)
        {
            ObservableCollection<MCObjectIOResult> result = new ObservableCollection<MCObjectIOResult>();
            try
            {
                foreach (MCObject mc_obj in mc_objects)
                { 
                    // On Range Connection Config object, just add value to the list (it's an object not read from RTU)
                    if (DataConverter.getNumericValueU32(mc_obj.Index) == 0x6505)
                    {
                        // Scalar 0x6505 entries are copied and never read from the drive.
                        if (mc_obj.SubNumber == 0)
                        {
                            MCObject readReturnObj = new MCObject(mc_obj);
                            // SyncValue equal to Value marks the copy as in sync, so
                            // saveNotSyncToNetwork will not treat it as a pending change.
                            readReturnObj.SyncValue = readReturnObj.Value;
                            result.Add(new MCObjectIOResult(readReturnObj));
                        }
                        else
                        {
                            // The parent result only wraps a copy of the array object. Its own
                            // value is neither read nor changed.
                            MCObjectIOResult readObj = new MCObjectIOResult(new MCObject(mc_obj));

                            ObservableCollection<MCObjectIOResult> readSubObjs = new ObservableCollection<MCObjectIOResult>();
                            foreach (MCObject subobj in mc_obj.SubObjects)
                            {
                                MCObject readReturnObj = new MCObject(subobj);
                                readReturnObj.SyncValue = readReturnObj.Value;
                                // Each 0x6505 subobject is copied with its stored value and gets
                                // no network access.
                                readSubObjs.Add(new MCObjectIOResult(new MCObject(readReturnObj)));
                            }
                            readObj.SubObjects = readSubObjs;
                            result.Add(readObj);
                        }
                    }
                    else if (mc_obj.SubNumber == 0)
                    {
                        // Reads go through the confirmed reader, so a failed entry carries its own
                        // ErrorInfo and the rest of the list is still read.
                        result.Add(readNetworkObjectConfirmed(mc_obj));
                    }
                    else
                    {
                        // For arrays only the subobjects are read. The parent copy keeps its
                        // stored value.
                        MCObjectIOResult readObj = new MCObjectIOResult(new MCObject(mc_obj));

                        ObservableCollection<MCObjectIOResult> readSubObjs = new ObservableCollection<MCObjectIOResult>();
                        foreach (MCObject subObj in mc_obj.SubObjects)
                        {
                            // One network read per subobject, in the order of SubObjects.
                            readSubObjs.Add(readNetworkObjectConfirmed(subObj));
                        }
                        readObj.SubObjects = readSubObjs;
                        result.Add(readObj);
                    }
                }
            }
            catch (Exception ex)
            { }
            return result;
        }


        /// <summary>
        /// Writes only the entries whose Value differs from SyncValue. Unchanged entries and all
        /// blacklisted objects are returned as copies, and blacklisted copies get SyncValue set to
        /// Value. The result list has the same order and nesting as the input. An exception outside
        /// the per-object writes ends the loop early.
        /// </summary>
        internal ObservableCollection<MCObjectIOResult> saveNotSyncToNetwork(ObservableCollection<MCObject> mc_objects)
        {

            ObservableCollection<MCObjectIOResult> resultObjs = new ObservableCollection<MCObjectIOResult>();
            try
            {
                foreach (MCObject mc_obj in mc_objects)
                {
                    uint mcObjIndex = DataConverter.getNumericValueU32(mc_obj.Index);
                    // The blacklist is checked by numeric index only, so every subindex of a
                    // blacklisted object is skipped.
                    bool isBlackListed = MCManagerClass.Instance.IsInBlackList(mcObjIndex);
                    if (!isBlackListed)
                    {
                        if (mc_obj.SubNumber == 0)
                        {
                            // The comparison is on strings, so two spellings of one number count
                            // as a change. For example, Value "0x0A" against SyncValue "10" causes
                            // a write.
                            if (mc_obj.Value != mc_obj.SyncValue)
                            {
                                resultObjs.Add(writeNetworkObjectConfirmed(mc_obj));
                            }
                            else
                            {
                                // Unchanged entries are copied without touching the drive and keep
                                // their SyncValue.
                                resultObjs.Add(new MCObjectIOResult(new MCObject(mc_obj)));
                            }
                        }
                        else
                        {
                            // The parent of an array is never written itself. Each subobject is
                            // compared and written on its own.
                            MCObjectIOResult readObj = new MCObjectIOResult(new MCObject(mc_obj));

                            ObservableCollection<MCObjectIOResult> readSubObjs = new ObservableCollection<MCObjectIOResult>();
                            foreach (MCObject subObj in mc_obj.SubObjects)
                            {
                                // The same string comparison is applied to each subobject
                                // separately, so an array may be only partly written.
                                if (subObj.Value != subObj.SyncValue)
                                {
                                    readSubObjs.Add(writeNetworkObjectConfirmed(subObj));
                                }
                                else
                                {
                                    readSubObjs.Add(new MCObjectIOResult(new MCObject(subObj)));
                                }
                            }
                            readObj.SubObjects = readSubObjs;
                            resultObjs.Add(readObj);
                        }
                    }
                    else
                    {
                        // Blacklisted obj -> add to list but don't write
                        if (mc_obj.SubNumber == 0)
                        {
                            MCObject readReturnObj = new MCObject(mc_obj);
                            // Marks the skipped object as in sync so callers do not see it as
                            // still pending.
                            readReturnObj.SyncValue = readReturnObj.Value;
                            resultObjs.Add(new MCObjectIOResult(readReturnObj));
                        }
                        else
                        {
                            MCObjectIOResult readObj = new MCObjectIOResult(new MCObject(mc_obj));

                            ObservableCollection<MCObjectIOResult> readSubObjs = new ObservableCollection<MCObjectIOResult>();
                            foreach (MCObject subObj in mc_obj.SubObjects)
                            {
                                MCObject readReturnObj = new MCObject(subObj);
                                // Each skipped subobject is also marked in sync.
                                readReturnObj.SyncValue = readReturnObj.Value;
                                readSubObjs.Add(new MCObjectIOResult(new MCObject(readReturnObj)));
                            }
                            readObj.SubObjects = readSubObjs;
                            resultObjs.Add(readObj);
                        }
                    }
                }
            }
            catch (Exception ex)
            { }
            return resultObjs;
        }

        /// <summary>
        /// Same shape and blacklist handling as saveNotSyncToNetwork, but every entry that is not
        /// blacklisted is written whether or not it changed.
        /// </summary>
        internal ObservableCollection<MCObjectIOResult> saveToNetwork(ObservableCollection<MCObject> mc_objects)
        {
            ObservableCollection<MCObjectIOResult> resultObjs = new ObservableCollection<MCObjectIOResult>();
            try
            {
                foreach (MCObject mc_obj in mc_objects)
                {
                    uint mcObjIndex = DataConverter.getNumericValueU32(mc_obj.Index);
                    bool isBlackListed = MCManagerClass.Instance.IsInBlackList(mcObjIndex);
                    if (!isBlackListed)
                    {
                        if (mc_obj.SubNumber == 0)
                        {
                            // Each write is confirmed separately, so a failure is recorded in that
                            // entry's ErrorInfo and the loop continues.
                            resultObjs.Add(writeNetworkObjectConfirmed(mc_obj));
                        }
                        else
                        {
                            MCObjectIOResult readObj = new MCObjectIOResult(new MCObject(mc_obj));

                            ObservableCollection<MCObjectIOResult> readSubObjs = new ObservableCollection<MCObjectIOResult>();
                            foreach (MCObject subObj in mc_obj.SubObjects)
                            {
                                // A failing subobject does not stop the remaining subobjects from
                                // being written.
                                readSubObjs.Add(writeNetworkObjectConfirmed(subObj));
                            }
                            readObj.SubObjects = readSubObjs;
                            resultObjs.Add(readObj);
                        }
                    }
                    else
                    {
                        // Blacklisted obj -> add to list but don't write
                        if (mc_obj.SubNumber == 0)
                        {
                            MCObject readReturnObj = new MCObject(mc_obj);
                            readReturnObj.SyncValue = readReturnObj.Value;
                            resultObjs.Add(new MCObjectIOResult(readReturnObj));
                        }
                        else
                        {
                            MCObjectIOResult readObj = new MCObjectIOResult(new MCObject(mc_obj));

                            ObservableCollection<MCObjectIOResult> readSubObjs = new ObservableCollection<MCObjectIOResult>();
                            foreach (MCObject subObj in mc_obj.SubObjects)
                            {
                                MCObject readReturnObj = new MCObject(subObj);
                                readReturnObj.SyncValue = readReturnObj.Value;
                                readSubObjs.Add(new MCObjectIOResult(new MCObject(readReturnObj)));
                            }
                            readObj.SubObjects = readSubObjs;
                            resultObjs.Add(readObj);
                        }
                    }
                }
            }
            catch (Exception ex)
            { }
            return resultObjs;
        }

        /// <summary>
        /// Returns a copy of the input with Value and SyncValue set from the drive, or null when no
        /// device instance is bound. Scalar values are formatted as "0x" plus hex digits padded to
        /// the type's width. On failure the copy's SyncValue is null and the failure is counted.
        /// Array objects and write-only objects are not read, and after a scalar read it also
        /// checks for a reconnection.
        /// </summary>
        internal MCObject readNetworkObject(MCObject mc_obj)
        {
            MCObject readedObj = new MCObject(mc_obj);
            // Each link in the chain is checked, because disconnectFromDevice sets Device.Instance
            // to null.
            if (_onlineInfo != null && _onlineInfo.Device != null && _onlineInfo.Device.Instance != null)
            {
                try
                {
                    // NodeID to connect to
                    byte deviceNodeID = _onlineInfo.NodeID;
                    uint objIndex = DataConverter.getNumericValueU32(mc_obj.Index);
                    byte objSubIndex = DataConverter.getNumericValueU8(mc_obj.SubIndex);
                    // IOTimeout is read from configuration on every call. A value that cannot be
                    // converted throws here and is handled like a failed read.
                    uint ioTimeout = Convert.ToUInt32(ConfigurationManager.Instance.GetValue("IOTimeout"));
                    // Channel 0 is the channel opened in connectToDevice, and the node is looked
                    // up by the controller's current node ID.
                    INode node = _onlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(deviceNodeID);

                    // Single register read access (Only valid memory positions reading)
                    if ((mc_obj.AccessType == AccessTypeValue.ReadOnly) || (mc_obj.AccessType == AccessTypeValue.Const) ||
                       (mc_obj.AccessType == AccessTypeValue.ReadWrite))
                    {
                        // Non-array register
                        if (mc_obj.SubNumber == 0)
                        {
                            // The hex width follows the type's size: 2 digits for 8-bit, 4 for
                            // 16-bit, 8 for 32-bit and 16 for 64-bit values. For example, a UInt16
                            // of 10 becomes "0x000A".
                            switch (mc_obj.DataType)
                            {
                                case DataTypeValue.UInt8:
                                    byte valUInt8 = node.Read<byte>(objIndex, objSubIndex, ioTimeout);
                                    readedObj.Value = "0x" + valUInt8.ToString("X2");
                                    readedObj.SyncValue = readedObj.Value;
                                    break;
                                case DataTypeValue.UInt16:
                                    ushort valUInt16 = node.Read<ushort>(objIndex, objSubIndex, ioTimeout);
                                    readedObj.Value = "0x" + valUInt16.ToString("X4");
                                    readedObj.SyncValue = readedObj.Value;
                                    break;
                                case DataTypeValue.UInt32:
                                    uint valUInt32 = node.Read<uint>(objIndex, objSubIndex, ioTimeout);
                                    readedObj.Value = "0x" + valUInt32.ToString("X8");
                                    readedObj.SyncValue = readedObj.Value;
                                    break;
                                case DataTypeValue.UInt64:
                                    ulong valUInt64 = node.Read<ulong>(objIndex, objSubIndex, ioTimeout);
                                    readedObj.Value = "0x" + valUInt64.ToString("X16");
                                    readedObj.SyncValue = readedObj.Value;
                                    break;
                                case DataTypeValue.Int8:
                                    sbyte valInt8 = node.Read<sbyte>(objIndex, objSubIndex, ioTimeout);
                                    // Signed values are formatted as their two's-complement bits,
                                    // so an Int8 of -1 becomes "0xFF" and an Int16 of -2 becomes
                                    // "0xFFFE".
                                    readedObj.Value = "0x" + valInt8.ToString("X2");
                                    readedObj.SyncValue = readedObj.Value;
                                    break;
                                case DataTypeValue.Int16:
                                    short valInt16 = node.Read<short>(objIndex, objSubIndex, ioTimeout);
                                    readedObj.Value = "0x" + valInt16.ToString("X4");
                                    readedObj.SyncValue = readedObj.Value;
                                    break;
                                case DataTypeValue.Int32:
                                    int valInt32 = node.Read<int>(objIndex, objSubIndex, ioTimeout);
                                    readedObj.Value = "0x" + valInt32.ToString("X8");
                                    readedObj.SyncValue = readedObj.Value;
                                    break;
                                case DataTypeValue.Int64:
                                    long valInt64 = node.Read<long>(objIndex, objSubIndex, ioTimeout);
                                    readedObj.Value = "0x" + valInt64.ToString("X16");
                                    readedObj.SyncValue = readedObj.Value;
                                    break;
                                case DataTypeValue.String:
                                    // Strings are stored as read, with no prefix.
                                    string valString = node.ReadString(objIndex, objSubIndex, ioTimeout);
                                    readedObj.Value = valString;
                                    readedObj.SyncValue = readedObj.Value;
                                    break;
                                default:
                                    // Datatype not supported
                                    // Error reading
                                    if (readedObj.SyncValue == "")
                                    {
                                        readedObj.SyncValue = "";
                                    }
                                    break;
                            }

                            if (!_mc.IsConnected) // Try to determine if the motion controller was connected again
                            {
                                MCObject serielNumberObj = _mc.getObjectByIndex("0x2FF0", "0x23"); //from pwr controller rev3.3 A5 implmented into 3.0 B0. drive serial number is now 0x2FF0/0x23
                                // A reconnection is accepted only if the drive returns the serial
                                // number saved when the link was marked lost. A different drive
                                // answering on the same node ID therefore stays disconnected.
                                if (_mc.readMCObjectFromNetworkConfirmed(serielNumberObj).Object.Value.Equals(SerialNumberDisconnected))
                                {
                                    // Undoes the disconnected state that UpdateError set, and
                                    // re-enables the toolbar through the same call with true.
                                    _bConnectionLost = false;
                                    _mc.IsConnected = true;
                                    Toolbar.Instance.UpdateToolbarItemsOnConnectionLost(true);
                                    // Refresh the number of faults from drive
                                    MCObject numberOfFaultsObj = _mc.getObjectByIndex("0x1003", REGISTER_GPI_MAPPING_PARAMETER_SUBINDEX_VALUE);
                                    // Index 0x1003 subindex 0x00 holds the fault count, which
                                    // MainEventHandler also stores as NumberOfFaults. Reading it
                                    // refreshes the count after a reconnection.
                                    _mc.readMCObjectFromNetworkConfirmed(numberOfFaultsObj);
                                }
                            }
                        }
                    }
                    // Write only register
                    else if (mc_obj.AccessType == AccessTypeValue.WriteOnly)
                    {
                        // Write-only entries cannot be read back, so their SyncValue is set to
                        // empty.
                        readedObj.SyncValue = "";
                    }

                    // Read successful
                    UpdateError(0, "");

                }
                catch (Exception ex)
                {
                    // The formatted library message is kept as the fallback in case parsing the
                    // index fails below.
                    string moreInformation = ErrorManager.GetFormattedErrorMessage(ex.Message);
                    try
                    {
                        uint reg = DataConverter.getNumericValueU32(mc_obj.Index);
                        byte subreg = DataConverter.getNumericValueU8(mc_obj.SubIndex);
                        // The text puts the subindex digits before the index digits. For example,
                        // index 0x6041 with subindex 0x00 gives "Error reading register 0x06041",
                        // followed by the formatted library message.
                        moreInformation = "Error reading register 0x" + subreg.ToString("X") + reg.ToString("X") + "\n\n" + ErrorManager.GetFormattedErrorMessage(ex.Message);
                    }
                    catch (Exception ex2) { }
                    // Counts toward the disconnect limit. Two failures in a row without a success
                    // in between mark the controller lost.
                    UpdateError(1, moreInformation);
                    // A null SyncValue marks a failed read, unlike the empty string used for
                    // write-only entries.
                    readedObj.SyncValue = null;
                }
            }
            else
            {
                // Without a bound device nothing is read and no error is counted. Callers receive
                // null and must check for it.
                readedObj = null;
            }
            return readedObj;
        }


        /// <summary>
        /// Performs the same read as readNetworkObject but wraps the copy in an MCObjectIOResult
        /// whose ErrorInfo describes any failure. It does not check for a reconnection. A missing
        /// device yields an error result rather than null, and hex values here have no zero
        /// padding.
        /// </summary>
        internal MCObjectIOResult readNetworkObjectConfirmed(MCObject mc_obj)
        {
            MCObjectIOResult objReturnResult = new MCObjectIOResult();
            objReturnResult.Object = new MCObject(mc_obj);

            if (_onlineInfo != null && _onlineInfo.Device != null && _onlineInfo.Device.Instance != null)
            {
                try
                {
                    // NodeID to connect to
                    byte deviceNodeID = _onlineInfo.NodeID;
                    uint objIndex = DataConverter.getNumericValueU32(mc_obj.Index);
                    byte objSubIndex = DataConverter.getNumericValueU8(mc_obj.SubIndex);
                    uint ioTimeout = Convert.ToUInt32(ConfigurationManager.Instance.GetValue("IOTimeout"));
                    INode node = _onlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(deviceNodeID);

                    // Single register read access (Only valid memory positions reading)
                    if ((mc_obj.AccessType == AccessTypeValue.ReadOnly) || (mc_obj.AccessType == AccessTypeValue.Const) ||
                       (mc_obj.AccessType == AccessTypeValue.ReadWrite))
                    {
                        // Non-array register
                        if (mc_obj.SubNumber == 0)
                        {
                            switch (mc_obj.DataType)
                            {
                                case DataTypeValue.UInt8:
                                    byte valUInt8 = node.Read<byte>(objIndex, objSubIndex, ioTimeout);
                                    // Unpadded hex: a byte 0x0A becomes "0xA" and a uint 0x1F4
                                    // becomes "0x1F4".
                                    objReturnResult.Object.Value = "0x" + valUInt8.ToString("X");
                                    objReturnResult.Object.SyncValue = objReturnResult.Object.Value;
                                    break;
                                case DataTypeValue.UInt16:
                                    ushort valUInt16 = node.Read<ushort>(objIndex, objSubIndex, ioTimeout);
                                    objReturnResult.Object.Value = "0x" + valUInt16.ToString("X");
                                    objReturnResult.Object.SyncValue = objReturnResult.Object.Value;
                                    break;
                                case DataTypeValue.UInt32:
                                    uint valUInt32 = node.Read<uint>(objIndex, objSubIndex, ioTimeout);
                                    objReturnResult.Object.Value = "0x" + valUInt32.ToString("X");
                                    objReturnResult.Object.SyncValue = objReturnResult.Object.Value;
                                    break;
                                case DataTypeValue.UInt64:
                                    ulong valUInt64 = node.Read<ulong>(objIndex, objSubIndex, ioTimeout);
                                    objReturnResult.Object.Value = "0x" + valUInt64.ToString("X");
                                    objReturnResult.Object.SyncValue = objReturnResult.Object.Value;
                                    break;
                                case DataTypeValue.Int8:
                                    sbyte valInt8 = node.Read<sbyte>(objIndex, objSubIndex, ioTimeout);
                                    // Signed values still show their full two's-complement width
                                    // even without padding, so an Int8 of -1 gives "0xFF" and an
                                    // Int32 of -1 gives "0xFFFFFFFF".
                                    objReturnResult.Object.Value = "0x" + valInt8.ToString("X");
                                    objReturnResult.Object.SyncValue = objReturnResult.Object.Value;
                                    break;
                                case DataTypeValue.Int16:
                                    short valInt16 = node.Read<short>(objIndex, objSubIndex, ioTimeout);
                                    objReturnResult.Object.Value = "0x" + valInt16.ToString("X");
                                    objReturnResult.Object.SyncValue = objReturnResult.Object.Value;
                                    break;
                                case DataTypeValue.Int32:
                                    int valInt32 = node.Read<int>(objIndex, objSubIndex, ioTimeout);
                                    objReturnResult.Object.Value = "0x" + valInt32.ToString("X");
                                    objReturnResult.Object.SyncValue = objReturnResult.Object.Value;
                                    break;
                                case DataTypeValue.Int64:
                                    long valInt64 = node.Read<long>(objIndex, objSubIndex, ioTimeout);
                                    objReturnResult.Object.Value = "0x" + valInt64.ToString("X");
                                    objReturnResult.Object.SyncValue = objReturnResult.Object.Value;
                                    break;
                                case DataTypeValue.String:
                                    string valString = node.ReadString(objIndex, objSubIndex, ioTimeout);
                                    // Strings are copied as read, with no prefix.
                                    objReturnResult.Object.Value = valString;
                                    objReturnResult.Object.SyncValue = objReturnResult.Object.Value;
                                    break;
                                default:
                                    // Datatype not supported
                                    // Error reading and return error
                                    if (objReturnResult.Object.SyncValue == "")
                                    {
                                        objReturnResult.Object.SyncValue = "";
                                    }

                                    // An unsupported data type is reported in ErrorInfo. No
                                    // exception is thrown, so the call below still counts it as a
                                    // successful access for UpdateError.
                                    objReturnResult.ErrorInfo = new MCObjectErrorInfo(objReturnResult.Object.Index,
                                                                    objReturnResult.Object.SubIndex,
                                                                    objReturnResult.Object.Name,
                                                                    "",
                                                                    "", "Datatype error: " + mc_obj.DataType.ToString(),
                                                                    ReadErrorsActionTypes.None);
                                    break;
                            }
                        }
                    }
                    // Write only register
                    else if (mc_obj.AccessType == AccessTypeValue.WriteOnly)
                    {
                        mc_obj.SyncValue = "";
                    }

                    // Read successful
                    UpdateError(0, "");
                }
                catch (Exception ex)
                {
                    // Here the raw library message is the fallback, unlike readNetworkObject,
                    // which formats it first.
                    string moreInformation = ex.Message;
                    try
                    {
                        uint reg = DataConverter.getNumericValueU32(mc_obj.Index);
                        byte subreg = DataConverter.getNumericValueU8(mc_obj.SubIndex);
                        moreInformation = "Error reading register 0x" + subreg.ToString("X") + reg.ToString("X");
                    }
                    catch (Exception ex2) { }
                    UpdateError(1, moreInformation);
                    // After a failed read an empty SyncValue becomes "0xff". A non-empty SyncValue
                    // is kept as it was.
                    if (objReturnResult.Object.SyncValue == "")
                    {
                        objReturnResult.Object.SyncValue = "0xff";
                    }
                    // ErrorInfo carries the raw library message, while the counted error uses the
                    // register text built above.
                    objReturnResult.ErrorInfo = new MCObjectErrorInfo(objReturnResult.Object.Index,
                                                                    objReturnResult.Object.SubIndex,
                                                                    objReturnResult.Object.Name,
                                                                    "",
                                                                    "", ex.Message,
                                                                    ReadErrorsActionTypes.None);
                }
            }
            else // return an error
            {
                // When the device instance is gone, no exception is thrown and no error is
                // counted. The result only states that the drive has been disconnected.
                objReturnResult.ErrorInfo = new MCObjectErrorInfo(objReturnResult.Object.Index,
                                                                    objReturnResult.Object.SubIndex,
                                                                    objReturnResult.Object.Name,
                                                                    "", "", "Drive has been disconnected.",
                                                                    ReadErrorsActionTypes.None);
            }
            return objReturnResult;
        }


        /// <summary>
        /// Parses Value for the declared type and writes it with the configured timeout. It reports
        /// only through UpdateError and returns nothing. Read-only, const and array objects and
        /// unsupported types are not written but still count as a success, and nothing happens when
        /// no device is bound.
        /// </summary>
        internal void writeNetworkObject(MCObject mc_obj)
        {
            if (_onlineInfo != null && _onlineInfo.Device != null && _onlineInfo.Device.Instance != null)
            {
                try
                {
                    // NodeID to connect to
                    byte deviceNodeID = _onlineInfo.NodeID;
                    // Index and subindex are parsed inside the try, so a malformed index string is
                    // handled like a failed write.
                    uint objIndex = DataConverter.getNumericValueU32(mc_obj.Index);
                    byte objSubIndex = DataConverter.getNumericValueU8(mc_obj.SubIndex);
                    uint ioTimeout = Convert.ToUInt32(ConfigurationManager.Instance.GetValue("IOTimeout"));
                    INode node = _onlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(deviceNodeID);

                    // Only read/write is writable    
                    if ((mc_obj.AccessType == AccessTypeValue.ReadWrite) || (mc_obj.AccessType == AccessTypeValue.WriteOnly))
                    {
                        // Non-array register
                        if (mc_obj.SubNumber == 0)
                        {
                            switch (mc_obj.DataType)
                            {
                                case DataTypeValue.UInt8:
                                    // Value parsing is also inside the try, so if DataConverter
                                    // throws on the text, the failure is counted as a write error.
                                    byte valUInt8 = DataConverter.getNumericValueU8(mc_obj.Value);
                                    node.Write(objIndex, objSubIndex, valUInt8, ioTimeout);
                                    break;
                                case DataTypeValue.UInt16:
                                    ushort valUInt16 = DataConverter.getNumericValueU16(mc_obj.Value);
                                    node.Write(objIndex, objSubIndex, valUInt16, ioTimeout);
                                    break;
                                case DataTypeValue.UInt32:
                                    uint valUInt32 = DataConverter.getNumericValueU32(mc_obj.Value);
                                    node.Write(objIndex, objSubIndex, valUInt32, ioTimeout);
                                    break;
                                case DataTypeValue.UInt64:
                                    ulong valUInt64 = DataConverter.getNumericValueU64(mc_obj.Value);
                                    node.Write(objIndex, objSubIndex, valUInt64, ioTimeout);
                                    break;
                                case DataTypeValue.Int8:
                                    sbyte valInt8 = DataConverter.getNumericValue8(mc_obj.Value);
                                    node.Write(objIndex, objSubIndex, valInt8, ioTimeout);
                                    break;
                                case DataTypeValue.Int16:
                                    short valInt16 = DataConverter.getNumericValue16(mc_obj.Value);
                                    node.Write(objIndex, objSubIndex, valInt16, ioTimeout);
                                    break;
                                case DataTypeValue.Int32:
                                    int valInt32 = DataConverter.getNumericValue32(mc_obj.Value);
                                    node.Write(objIndex, objSubIndex, valInt32, ioTimeout);
                                    break;
                                case DataTypeValue.Int64:
                                    long valInt64 = DataConverter.getNumericValue64(mc_obj.Value);
                                    node.Write(objIndex, objSubIndex, valInt64, ioTimeout);
                                    break;
                                // Strings and other types fall here and are not written by this
                                // method.
                                default:
                                    break;
                            }
                        }
                    }

                    // Write with no error
                    UpdateError(0, "");

                }
                catch (Exception ex)
                {
                    // The register text below replaces this message when index parsing succeeds.
                    string moreInformation = ex.Message;
                    try
                    {
                        uint reg = DataConverter.getNumericValueU32(mc_obj.Index);
                        byte subreg = DataConverter.getNumericValueU8(mc_obj.SubIndex);
                        moreInformation = "Error writing register 0x" + subreg.ToString("X") + reg.ToString("X");
                    }
                    catch (Exception ex2) { }
                    // A failed write counts toward the same limit as failed reads.
                    UpdateError(1, moreInformation);
                }
            }
        }


        /// <summary>
        /// Writes one object and, unless it is write-only, reads the value back and compares.
        /// ErrorInfo records a failed write, a mismatch, an unsupported type or any other
        /// exception. Read-only, const and array objects fall through with no write, no ErrorInfo
        /// and no UpdateError call. On success SyncValue holds the read-back value in decimal, or
        /// empty for write-only entries.
        /// </summary>
        internal MCObjectIOResult writeNetworkObjectConfirmed(MCObject mc_obj)
        {
            MCObjectIOResult objReturnResult = new MCObjectIOResult();
            // The result works on a copy, so the caller's object is not changed by this method.
            objReturnResult.Object = new MCObject(mc_obj);

            if (_onlineInfo != null && _onlineInfo.Device != null && _onlineInfo.Device.Instance != null)
            {
                try
                {
                    // NodeID to connect to
                    byte deviceNodeID = _onlineInfo.NodeID;
                    uint objIndex = DataConverter.getNumericValueU32(mc_obj.Index);
                    byte objSubIndex = DataConverter.getNumericValueU8(mc_obj.SubIndex);
                    // The configured timeout is used only for the read-back. The writes below are
                    // called without it.
                    uint ioTimeout = Convert.ToUInt32(ConfigurationManager.Instance.GetValue("IOTimeout"));
                    INode node = _onlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(deviceNodeID);

                    // Only read/write is writable    
                    if ((mc_obj.AccessType == AccessTypeValue.ReadWrite) || (mc_obj.AccessType == AccessTypeValue.WriteOnly))
                    {
                        // Non-array register
                        if (mc_obj.SubNumber == 0)
                        {
                            // Every numeric case follows the same sequence: parse, write, record
                            // any write failure, read back unless write-only, compare, store the
                            // read-back value and report success.
                            switch (mc_obj.DataType)
                            {
                                case DataTypeValue.UInt8:
                                    byte valUInt8 = DataConverter.getNumericValueU8(mc_obj.Value);
                                    try
                                    {
                                        // The write is caught on its own so its error can carry
                                        // the attempted value. The read-back below is left to the
                                        // outer catch.
                                        node.Write(objIndex, objSubIndex, valUInt8);
                                    }
                                    catch (Exception ex)
                                    {
                                        objReturnResult.ErrorInfo = new MCObjectErrorInfo(objReturnResult.Object.Index,
                                                                    objReturnResult.Object.SubIndex,
                                                                    objReturnResult.Object.Name,
                                                                    valUInt8.ToString(),
                                                                    "", ex.Message,
                                                                    ReadErrorsActionTypes.None);
                                        string evenMore = ex.Message;
                                        try
                                        {
                                            evenMore = "Error writing register 0x" + objSubIndex.ToString("X") + objIndex.ToString("X");
                                        }
                                        catch (Exception ex4) { }
                                        UpdateError(1, evenMore);
                                        // This break leaves the switch, so the read-back and the
                                        // success report are skipped after a failed write.
                                        break;
                                    }
                                    if (mc_obj.AccessType != AccessTypeValue.WriteOnly)
                                    {
                                        byte valueWritten = 0;
                                        // The read-back uses the same index and type as the write.
                                        // If it throws, the outer catch records the exception
                                        // instead.
                                        valueWritten = node.Read<byte>(objIndex, objSubIndex, ioTimeout);
                                        // A mismatch still stores what the drive holds in
                                        // SyncValue, so the sync state follows the device rather
                                        // than the request.
                                        if (valUInt8 != valueWritten)
                                        {
                                            objReturnResult.ErrorInfo = new MCObjectErrorInfo(objReturnResult.Object.Index,
                                                                    objReturnResult.Object.SubIndex,
                                                                    objReturnResult.Object.Name,
                                                                    valUInt8.ToString(),valueWritten.ToString(),
                                                                    "Write / Read mismatch",
                                                                    ReadErrorsActionTypes.None);
                                        }
                                        // SyncValue uses decimal text, for example 10 becomes
                                        // "10", unlike the hex strings the readers produce.
                                        objReturnResult.Object.SyncValue = valueWritten.ToString();
                                    }
                                    else
                                    {
                                        // Write-only entries cannot be verified, so their
                                        // SyncValue is set to empty.
                                        objReturnResult.Object.SyncValue = "";
                                    }
                                    // A mismatch is not counted as a network error, because the
                                    // drive did answer.
                                    UpdateError(0, "");
                                    break;
                                case DataTypeValue.UInt16:
                                    ushort valUInt16 = DataConverter.getNumericValueU16(mc_obj.Value);
                                    try
                                    {
                                        // Same write, read-back and compare sequence as the UInt8
                                        // case, with ushort values.
                                        node.Write(objIndex, objSubIndex, valUInt16);
                                    }
                                    catch (Exception ex)
                                    {
                                        objReturnResult.ErrorInfo = new MCObjectErrorInfo(objReturnResult.Object.Index,
                                                                    objReturnResult.Object.SubIndex,
                                                                    objReturnResult.Object.Name,
                                                                    valUInt16.ToString(),
                                                                    "", ex.Message,
                                                                    ReadErrorsActionTypes.None);
                                        string evenMore = ex.Message;
                                        try
                                        {
                                            evenMore = "Error writing register 0x" + objSubIndex.ToString("X") + objIndex.ToString("X");
                                        }
                                        catch (Exception ex4) { }
                                        UpdateError(1, evenMore);
                                        break;
                                    }
                                    if (mc_obj.AccessType != AccessTypeValue.WriteOnly)
                                    {
                                        ushort valueWritten = 0;
                                        valueWritten = node.Read<ushort>(objIndex, objSubIndex, ioTimeout);
                                        // Example: if 300 is written and the drive keeps 255, the
                                        // result carries "Write / Read mismatch" with "300" and
                                        // "255", and SyncValue becomes "255".
                                        if (valUInt16 != valueWritten)
                                        {
                                            objReturnResult.ErrorInfo = new MCObjectErrorInfo(objReturnResult.Object.Index,
                                                                    objReturnResult.Object.SubIndex,
                                                                    objReturnResult.Object.Name,
                                                                    valUInt16.ToString(), valueWritten.ToString(),
                                                                    "Write / Read mismatch",
                                                                    ReadErrorsActionTypes.None);
                                        }
                                        objReturnResult.Object.SyncValue = valueWritten.ToString();
                                    }
                                    else
                                    {
                                        objReturnResult.Object.SyncValue = "";
                                    }
                                    UpdateError(0, "");
                                    break;
                                case DataTypeValue.UInt32:
                                    uint valUInt32 = DataConverter.getNumericValueU32(mc_obj.Value);
                                    try
                                    {
                                        // Same sequence with uint values. The numbers are compared
                                        // as values, not as the original strings.
                                        node.Write(objIndex, objSubIndex, valUInt32);
                                    }
                                    catch (Exception ex)
                                    {
                                        objReturnResult.ErrorInfo = new MCObjectErrorInfo(objReturnResult.Object.Index,
                                                                    objReturnResult.Object.SubIndex,
                                                                    objReturnResult.Object.Name,
                                                                    valUInt32.ToString(),
                                                                    "", ex.Message,
                                                                    ReadErrorsActionTypes.None);
                                        string evenMore = ex.Message;
                                        try
                                        {
                                            evenMore = "Error writing register 0x" + objSubIndex.ToString("X") + objIndex.ToString("X");
                                        }
                                        catch (Exception ex4) { }
                                        UpdateError(1, evenMore);
                                        break;
                                    }
                                    if (mc_obj.AccessType != AccessTypeValue.WriteOnly)
                                    {
                                        uint valueWritten = 0;
                                        valueWritten = node.Read<uint>(objIndex, objSubIndex, ioTimeout);
                                        if (valUInt32 != valueWritten)
                                        {
                                            objReturnResult.ErrorInfo = new MCObjectErrorInfo(objReturnResult.Object.Index,
                                                                    objReturnResult.Object.SubIndex,
                                                                    objReturnResult.Object.Name,
                                                                    valUInt32.ToString(), valueWritten.ToString(),
                                                                    "Write / Read mismatch",
                                                                    ReadErrorsActionTypes.None);
                                        }
                                        objReturnResult.Object.SyncValue = valueWritten.ToString();
                                    }
                                    else
                                    {
                                        objReturnResult.Object.SyncValue = "";
                                    }
                                    UpdateError(0, "");
                                    break;
                                case DataTypeValue.UInt64:
                                    ulong valUInt64 = DataConverter.getNumericValueU64(mc_obj.Value);
                                    try
                                    {
                                        // Same sequence with ulong values.
                                        node.Write(objIndex, objSubIndex, valUInt64);
                                    }
                                    catch (Exception ex)
                                    {
                                        objReturnResult.ErrorInfo = new MCObjectErrorInfo(objReturnResult.Object.Index,
                                                                    objReturnResult.Object.SubIndex,
                                                                    objReturnResult.Object.Name,
                                                                    valUInt64.ToString(),
                                                                    "", ex.Message,
                                                                    ReadErrorsActionTypes.None);
                                        string evenMore = ex.Message;
                                        try
                                        {
                                            evenMore = "Error writing register 0x" + objSubIndex.ToString("X") + objIndex.ToString("X");
                                        }
                                        catch (Exception ex4) { }
                                        UpdateError(1, evenMore);
                                        break;
                                    }
                                    if (mc_obj.AccessType != AccessTypeValue.WriteOnly)
                                    {
                                        ulong valueWritten = 0;
                                        valueWritten = node.Read<ulong>(objIndex, objSubIndex, ioTimeout);
                                        if (valUInt64 != valueWritten)
                                        {
                                            objReturnResult.ErrorInfo = new MCObjectErrorInfo(objReturnResult.Object.Index,
                                                                    objReturnResult.Object.SubIndex,
                                                                    objReturnResult.Object.Name,
                                                                    valUInt64.ToString(), valueWritten.ToString(),
                                                                    "Write / Read mismatch",
                                                                    ReadErrorsActionTypes.None);
                                        }
                                        objReturnResult.Object.SyncValue = valueWritten.ToString();
                                    }
                                    else
                                    {
                                        objReturnResult.Object.SyncValue = "";
                                    }
                                    UpdateError(0, "");
                                    break;
                                case DataTypeValue.Int8:
                                    sbyte valInt8 = DataConverter.getNumericValue8(mc_obj.Value);
                                    try
                                    {
                                        // Signed values are compared and stored as signed, so a
                                        // read-back of -5 gives SyncValue "-5".
                                        node.Write(objIndex, objSubIndex, valInt8);
                                    }
                                    catch (Exception ex)
                                    {
                                        objReturnResult.ErrorInfo = new MCObjectErrorInfo(objReturnResult.Object.Index,
                                                                    objReturnResult.Object.SubIndex,
                                                                    objReturnResult.Object.Name,
                                                                    valInt8.ToString(),
                                                                    "", ex.Message,
                                                                    ReadErrorsActionTypes.None);
                                        string evenMore = ex.Message;
                                        try
                                        {
                                            evenMore = "Error writing register 0x" + objSubIndex.ToString("X") + objIndex.ToString("X");
                                        }
                                        catch (Exception ex4) { }
                                        UpdateError(1, evenMore);
                                        break;
                                    }
                                    if (mc_obj.AccessType != AccessTypeValue.WriteOnly)
                                    {
                                        sbyte valueWritten = 0;
                                        valueWritten = node.Read<sbyte>(objIndex, objSubIndex, ioTimeout);
                                        if (valInt8 != valueWritten)
                                        {
                                            objReturnResult.ErrorInfo = new MCObjectErrorInfo(objReturnResult.Object.Index,
                                                                    objReturnResult.Object.SubIndex,
                                                                    objReturnResult.Object.Name,
                                                                    valInt8.ToString(), valueWritten.ToString(),
                                                                    "Write / Read mismatch",
                                                                    ReadErrorsActionTypes.None);
                                        }
                                        objReturnResult.Object.SyncValue = valueWritten.ToString();
                                    }
                                    else
                                    {
                                        objReturnResult.Object.SyncValue = "";
                                    }
                                    UpdateError(0, "");
                                    break;
                                case DataTypeValue.Int16:
                                    short valInt16 = DataConverter.getNumericValue16(mc_obj.Value);
                                    try
                                    {
                                        // Same sequence with short values.
                                        node.Write(objIndex, objSubIndex, valInt16);
                                    }
                                    catch (Exception ex)
                                    {
                                        objReturnResult.ErrorInfo = new MCObjectErrorInfo(objReturnResult.Object.Index,
                                                                    objReturnResult.Object.SubIndex,
                                                                    objReturnResult.Object.Name,
                                                                    valInt16.ToString(),
                                                                    "", ex.Message,
                                                                    ReadErrorsActionTypes.None);
                                        string evenMore = ex.Message;
                                        try
                                        {
                                            evenMore = "Error writing register 0x" + objSubIndex.ToString("X") + objIndex.ToString("X");
                                        }
                                        catch (Exception ex4) { }
                                        UpdateError(1, evenMore);
                                        break;
                                    }
                                    if (mc_obj.AccessType != AccessTypeValue.WriteOnly)
                                    {
                                        short valueWritten = 0;
                                        valueWritten = node.Read<short>(objIndex, objSubIndex, ioTimeout);
                                        if (valInt16 != valueWritten)
                                        {
                                            objReturnResult.ErrorInfo = new MCObjectErrorInfo(objReturnResult.Object.Index,
                                                                    objReturnResult.Object.SubIndex,
                                                                    objReturnResult.Object.Name,
                                                                    valInt16.ToString(), valueWritten.ToString(),
                                                                    "Write / Read mismatch",
                                                                    ReadErrorsActionTypes.None);
                                        }
                                        objReturnResult.Object.SyncValue = valueWritten.ToString();
                                    }
                                    else
                                    {
                                        objReturnResult.Object.SyncValue = "";
                                    }
                                    UpdateError(0, "");
                                    break;
                                case DataTypeValue.Int32:
                                    int valInt32 = DataConverter.getNumericValue32(mc_obj.Value);
                                    try
                                    {
                                        // Same sequence with int values.
                                        node.Write(objIndex, objSubIndex, valInt32);
                                    }
                                    catch (Exception ex)
                                    {
                                        objReturnResult.ErrorInfo = new MCObjectErrorInfo(objReturnResult.Object.Index,
                                                                    objReturnResult.Object.SubIndex,
                                                                    objReturnResult.Object.Name,
                                                                    valInt32.ToString(),
                                                                    "", ex.Message,
                                                                    ReadErrorsActionTypes.None);
                                        string evenMore = ex.Message;
                                        try
                                        {
                                            evenMore = "Error writing register 0x" + objSubIndex.ToString("X") + objIndex.ToString("X");
                                        }
                                        catch (Exception ex4) { }
                                        UpdateError(1, evenMore);
                                        break;
                                    }
                                    if (mc_obj.AccessType != AccessTypeValue.WriteOnly)
                                    {
                                        int valueWritten = 0;
                                        valueWritten = node.Read<int>(objIndex, objSubIndex, ioTimeout);
                                        if (valInt32 != valueWritten)
                                        {
                                            objReturnResult.ErrorInfo = new MCObjectErrorInfo(objReturnResult.Object.Index,
                                                                    objReturnResult.Object.SubIndex,
                                                                    objReturnResult.Object.Name,
                                                                    valInt32.ToString(), valueWritten.ToString(),
                                                                    "Write / Read mismatch",
                                                                    ReadErrorsActionTypes.None);
                                        }
                                        objReturnResult.Object.SyncValue = valueWritten.ToString();
                                    }
                                    else
                                    {
                                        objReturnResult.Object.SyncValue = "";
                                    }
                                    UpdateError(0, "");
                                    break;
                                case DataTypeValue.Int64:
                                    long valInt64 = DataConverter.getNumericValue64(mc_obj.Value);
                                    try
                                    {
                                        // Same sequence with long values.
                                        node.Write(objIndex, objSubIndex, valInt64);
                                    }
                                    catch (Exception ex)
                                    {
                                        objReturnResult.ErrorInfo = new MCObjectErrorInfo(objReturnResult.Object.Index,
                                                                    objReturnResult.Object.SubIndex,
                                                                    objReturnResult.Object.Name,
                                                                    valInt64.ToString(),
                                                                    "", ex.Message,
                                                                    ReadErrorsActionTypes.None);
                                        string evenMore = ex.Message;
                                        try
                                        {
                                            evenMore = "Error writing register 0x" + objSubIndex.ToString("X") + objIndex.ToString("X");
                                        }
                                        catch (Exception ex4) { }
                                        UpdateError(1, evenMore);
                                        break;
                                    }
                                    if (mc_obj.AccessType != AccessTypeValue.WriteOnly)
                                    {
                                        long valueWritten = 0;
                                        valueWritten = node.Read<long>(objIndex, objSubIndex, ioTimeout);
                                        if (valInt64 != valueWritten)
                                        {
                                            objReturnResult.ErrorInfo = new MCObjectErrorInfo(objReturnResult.Object.Index,
                                                                    objReturnResult.Object.SubIndex,
                                                                    objReturnResult.Object.Name,
                                                                    valInt64.ToString(), valueWritten.ToString(),
                                                                    "Write / Read mismatch",
                                                                    ReadErrorsActionTypes.None);
                                        }
                                        objReturnResult.Object.SyncValue = valueWritten.ToString();
                                    }
                                    else
                                    {
                                        objReturnResult.Object.SyncValue = "";
                                    }
                                    UpdateError(0, "");
                                    break;
                                // Strings and other types land here. Nothing is written and
                                // nothing is counted; only ErrorInfo names the type.
                                default:
                                    // Datatype has not been properly set
                                    // Error reading and return error
                                    objReturnResult.ErrorInfo = new MCObjectErrorInfo(objReturnResult.Object.Index,
                                                                    objReturnResult.Object.SubIndex,
                                                                    objReturnResult.Object.Name,
                                                                    "",
                                                                    "", "Datatype error: " + mc_obj.DataType.ToString(),
                                                                    ReadErrorsActionTypes.None);


                                    break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The outer catch covers parsing, the node lookup and read-back failures.
                    // ErrorInfo records the original Value string as the attempted value.
                    objReturnResult.ErrorInfo = new MCObjectErrorInfo(objReturnResult.Object.Index,
                                                                    objReturnResult.Object.SubIndex,
                                                                    objReturnResult.Object.Name,
                                                                    objReturnResult.Object.Value,
                                                                    "", ex.Message,
                                                                    ReadErrorsActionTypes.None);
                    string moreInformation = ex.Message;
                    try
                    {
                        uint reg = DataConverter.getNumericValueU32(mc_obj.Index);
                        byte subreg = DataConverter.getNumericValueU8(mc_obj.SubIndex);
                        moreInformation = "Error writing register 0x" + subreg.ToString("X") + reg.ToString("X");
                    }
                    catch (Exception ex2) { }
                    // Counts toward the disconnect limit like a failed read.
                    UpdateError(1, moreInformation);
                }

            }
            else // return an error
            {
                // With no bound device, nothing is attempted or counted, and the result only
                // reports the disconnection.
                objReturnResult.ErrorInfo = new MCObjectErrorInfo(objReturnResult.Object.Index,
                                                                    objReturnResult.Object.SubIndex,
                                                                    objReturnResult.Object.Name,
                                                                    "", "", "Drive has been disconnected.",
                                                                    ReadErrorsActionTypes.None);

            }
            return objReturnResult;
        }

        /// <summary>
        /// Transititonal means, going from one state into any other state
        /// </summary>
        /// <param name="state"></param>
        internal void setStateMachine(EStateMachineStatusManaged state)
        {
            // The enable/disable control is disabled and relabelled before the request is sent.
            Statusbar.Instance.IsEnableDisableMotorEnabled = false;
            Statusbar.Instance.EnableDisableMotorText = "ENABLING MOTOR...";

            try
            {
                // The configured timeout bounds both the library's own transition wait and the
                // polling loop below.
                uint u32TimeoutMs = Convert.ToUInt32(ConfigurationManager.Instance.GetValue("ChangeStateMachineStatusTimeout1"));
                INode node = _onlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(_onlineInfo.NodeID);
                // The stopwatch starts before the request, so time spent inside
                // SetStateMachineStatus counts against the same budget as the polling loop.
                Stopwatch stopwatch = new Stopwatch();
                stopwatch.Start();
                node.MotionController.StateMachine.SetStatusTransitionTimeout(u32TimeoutMs);
                node.MotionController.StateMachine.SetStateMachineStatus(state);
                // For Enabled state only
                if (state == EStateMachineStatusManaged.ValueEnabled)
                {
                    // Polls every 10 ms until initial angle determination finishes, the drive
                    // reports a fault state, or the timeout passes. With a 5000 ms timeout, for
                    // example, the loop runs at most about 500 times.
                    while(!node.MotionController.StateMachine.IsInitialAngleDeterminationProcessFinished &&
                        state != EStateMachineStatusManaged.ValueFault  && 
                        state != EStateMachineStatusManaged.ValueFaultReactionActive &&
                        stopwatch.Elapsed.TotalMilliseconds < u32TimeoutMs)
                    {
                        Thread.Sleep(10);
                        // The requested state variable is reused to hold the polled state, which
                        // lets the fault checks in the loop condition see the drive's answer.
                        state = node.MotionController.StateMachine.GetStateMachineStatus();
                    }
                    // An unfinished angle determination, whether the loop ended by fault or by
                    // timeout, becomes an exception so that it takes the failure path below.
                    if (!node.MotionController.StateMachine.IsInitialAngleDeterminationProcessFinished)
                    {
                        throw new Exception();
                    }
                }

                // Other requested states succeed as soon as SetStateMachineStatus returns without
                // throwing.
                UpdateError(0, "");
            }
            catch (Exception ex)
            {
                string moreMessage = ex.Message; 
                try
                {
                    moreMessage = "Changing motor enable status failed.";
                }
                catch (Exception ex2) { }
                // The failure is counted toward UpdateError's limit before any diagnostics run.
                UpdateError(1, moreMessage);
                // The base message is extended below with a hint about digital input control when
                // the diagnostics find one.
                string errorString = "Changing motor enable status failed.";
                // The diagnostics read from the drive, so they are skipped once the link is marked
                // lost.
                if (!_bConnectionLost)
                {
                    // Check if motor enable is controlled by a digital input
                    MCObject dObj = _mc.getObjectByIndex("0x2a07", "0x1");
                    // Whether 0x2a07/0x1 exists in the controller's object list decides which of
                    // the two diagnostic paths runs.
                    if(dObj != null)
                    {
                        // readNetworkObject returns a fresh copy, or null without a device
                        // instance. Its Value is then parsed as the enable source.
                        dObj = readNetworkObject(dObj);
                        if (DataConverter.getNumericValueU8(dObj.Value) == 1) // internal
                        {
                            // From 0x60FD the digital input bit 16
                            MCObject dInput1Obj = _mc.getObjectByIndex("0x60fd", "0x0");
                            if (dInput1Obj != null)
                            {
                                // Uses the value of 0x60FD already held by the controller's object
                                // list; it is not read again here.
                                uint newVal = DataConverter.getNumericValueU32(dInput1Obj.Value);
                                // The shift moves bit 16 of the digital input word down to bit 0.
                                newVal = newVal >> 16;
                                bool gpiMotorEnabledValue = (newVal & 0x0000) != 0x0000;
                                if (gpiMotorEnabledValue == (bool)false)
                                {
                                    errorString = errorString + "\nMotor Enable signal is controlled by a Digital Input.\nReview IO settings.";
                                }
                            }
                        }
                    } // end if
                    else
                    {
                        // Stays 0, equal to NOT_CONFIGURED_TO_ANY_GPI, if no mapping entry holds
                        // the motor enable function.
                        byte gpiMappedToMotorEnable = 0;
                        // Look up which GPI is mapped to the motor enable function
                        MCObject gpiMappingParameterAmount = _mc.getObjectByIndex(REGISTER_GPI_MAPPING_PARAMETER_INDEX, REGISTER_GPI_MAPPING_PARAMETER_SUBINDEX_VALUE);
                        if (gpiMappingParameterAmount != null)
                        {
                            // Subindex 0x00 gives the number of mapping entries, which live at
                            // subindexes 1 up to that number.
                            ushort gpiMappingRegistersAmount = DataConverter.getNumericValueU16(gpiMappingParameterAmount.Value);

                            // Walks entries 1 to the count and stops at the first one mapped to
                            // function 4.
                            for (byte gpiMappingRegisterCounter = 1; gpiMappingRegisterCounter <= gpiMappingRegistersAmount; gpiMappingRegisterCounter++)
                            {
                                // The subindex string has no padding, so counter 10 gives "0xA".
                                string gpiMappingParameterObjectIndex = "0x" + gpiMappingRegisterCounter.ToString("X");
                                MCObject gpiMappingRegister = _mc.getObjectByIndex(REGISTER_GPI_MAPPING_PARAMETER_INDEX, gpiMappingParameterObjectIndex);

                                // The mapping values come from the controller's stored objects,
                                // not from fresh reads.
                                ushort mappedFunction = DataConverter.getNumericValueU16(gpiMappingRegister.Value);
                                if (mappedFunction == 4) // Motor enable
                                {
                                    gpiMappedToMotorEnable = gpiMappingRegisterCounter;
                                    break;
                                }
                            }
                        }

                        if (gpiMappedToMotorEnable != NOT_CONFIGURED_TO_ANY_GPI)
                        {
                            // Example: if entry 3 holds function 4, the message names Digital
                            // Input 3.
                            errorString = errorString + "\nMotor Enable signal is controlled by Digital Input " + gpiMappedToMotorEnable +".\nReview IO settings.";
                        }
                    }
                }
                // Always throws with the composed message, so callers see the failure even after
                // diagnostics have run.
                throw new Exception(errorString);
            }
        }

        /// <summary>
        /// Reads the state and retries once on failure. The first failure is counted before the
        /// retry, so a failed retry brings the count to the disconnect limit of 2 and throws.
        /// </summary>
        internal EStateMachineStatusManaged getCurrentState()
        {
            EStateMachineStatusManaged state;
            try
            {
                state = _onlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(_onlineInfo.NodeID).MotionController.StateMachine.GetStateMachineStatus();
                
                // A successful first read resets the failure count.
                UpdateError(0, "");
            }
            catch (Exception ex)
            {
                string moreInformation = "Error reading current State Machine status";
                UpdateError(1, moreInformation);
                try
                {
                    state = _onlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(_onlineInfo.NodeID).MotionController.StateMachine.GetStateMachineStatus();
                    // A successful retry resets the count that the first failure raised.
                    UpdateError(0, "");
                }
                catch (Exception ex2)
                {
                    moreInformation = "Error reading current State Machine status";
                    UpdateError(1, moreInformation);
                    throw new Exception(moreInformation);
                }
            }

            // The initial value is overwritten on every path that reaches the return.
            EStateMachineStatusManaged retValue = EStateMachineStatusManaged.ValueNotReadyToSwitchOn;
            // An UNKNOWN state is turned into an exception rather than returned.
            if (state == EStateMachineStatusManaged.ValueUNKNOWN)
            {
                throw new Exception("MotionControllerNetCommunicator.getCurrentState: Undefined State");
            }
            else
            {
                retValue = state;
            }
            return retValue;
        }

        /// <summary>
        /// Attaches a caller's handler for one object on this controller's node, then reads the
        /// object once through the controller.
        /// </summary>
        internal void addEventReaderDelegate(MCObject mc_obj, INode.NodeEventHandlerDelegate evHandler)
        {
            byte deviceNodeID = _onlineInfo.NodeID;
            // Index and subindex are parsed as base-16 strings, which accept a "0x" prefix, so
            // "0x6041" gives 0x6041. Malformed text throws to the caller.
            UInt32 uintIndex = Convert.ToUInt32(mc_obj.Index, 16);
            byte subIndex = Convert.ToByte(mc_obj.SubIndex, 16);

            INode node = _onlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(deviceNodeID);
            // Without a node, the handler is not attached, but the object is still read below.
            if (node != null)
                node.AttachSpecificObjectEventHandler(uintIndex, subIndex, evHandler);
            // The read runs whether or not the handler was attached.
            _mc.readMCObjectFromNetwork(mc_obj);
        }

        /// <summary>
        /// Removes a handler added by addEventReaderDelegate. The arguments must name the same
        /// index, subindex and delegate.
        /// </summary>
        internal void deleteEventReaderDelegate(MCObject mc_obj, INode.NodeEventHandlerDelegate evHandler)
        {
            byte deviceNodeID = _onlineInfo.NodeID;
            UInt32 uintIndex = Convert.ToUInt32(mc_obj.Index, 16);
            byte subIndex = Convert.ToByte(mc_obj.SubIndex, 16);
            // With no bound device the detach is skipped silently, so this may run after
            // disconnectFromDevice has cleared the instance.
            if (_onlineInfo.Device.Instance != null)
            {
                INode node = _onlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(deviceNodeID);
                if (node != null)
                    node.DetachSpecificObjectEventHandler(uintIndex, subIndex, evHandler);
            }
        }


        // Change Node ID. Writes in pause save
        internal MCObjectIOResult changeNodeID(MCObject mc_obj, byte u8NodeID)
        {
            // Changes the node ID through the library and reads the object back to confirm.
            // Failures are returned in ErrorInfo, not thrown. Example: changing to 5 and reading 5
            // back gives SyncValue "5"; reading 3 gives a mismatch error with SyncValue "3".
            MCObjectIOResult objReturnResult = new MCObjectIOResult();
            objReturnResult.Object = new MCObject(mc_obj);

            byte deviceNodeID = _onlineInfo.NodeID;
            uint objIndex = DataConverter.getNumericValueU32(mc_obj.Index);
            byte objSubIndex = DataConverter.getNumericValueU8(mc_obj.SubIndex);
            // The node lookup is outside the try blocks, so a missing device instance throws to
            // the caller instead of producing an error result.
            INode node = _onlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(deviceNodeID);
            try
            {
                node.ChangeNodeID(u8NodeID);
            }
            catch (Exception ex)
            {
                // The library message is appended on a new line after the fixed text.
                objReturnResult.ErrorInfo = new MCObjectErrorInfo(objReturnResult.Object.Index,
                                                                objReturnResult.Object.SubIndex,
                                                                objReturnResult.Object.Name,
                                                                u8NodeID.ToString(),
                                                                "", "It was not possible to change the node ID." + System.Environment.NewLine + ex.Message,
                                                                ReadErrorsActionTypes.None);
                return objReturnResult;
            }

            // No error, use the new node ID
            deviceNodeID = u8NodeID;

            // Read back value to verify
            byte valueFromDevice = 0;
            try
            {
                // The read-back uses the same node object after the change and is called without
                // the IOTimeout argument.
                valueFromDevice = node.Read<byte>(objIndex, objSubIndex);
            }
            catch
            {
                // valueFromDevice is still 0 in this message because the read failed.
                objReturnResult.ErrorInfo = new MCObjectErrorInfo(objReturnResult.Object.Index,
                                                                objReturnResult.Object.SubIndex,
                                                                objReturnResult.Object.Name,
                                                                u8NodeID.ToString(), valueFromDevice.ToString(),
                                                                "Could not verify if node ID was changed",
                                                                ReadErrorsActionTypes.None);
                return objReturnResult;
            }


            // A mismatch is recorded but does not end the method. SyncValue and the success report
            // below still apply.
            if (u8NodeID != valueFromDevice)
            {
                objReturnResult.ErrorInfo = new MCObjectErrorInfo(objReturnResult.Object.Index,
                                                                objReturnResult.Object.SubIndex,
                                                                objReturnResult.Object.Name,
                                                                u8NodeID.ToString(), valueFromDevice.ToString(),
                                                                "The node ID was not modified." + System.Environment.NewLine + "The value read is not the same as the value written.",
                                                                ReadErrorsActionTypes.None);
            }

            // Reached on match and on mismatch alike, and both count as a successful access.
            objReturnResult.Object.SyncValue = valueFromDevice.ToString();
            UpdateError(0, "");

            return objReturnResult;
        }


        // Change Drive name. Writes directly to drive (pause never saves this)
        internal MCObjectIOResult ChangeDriveName(ulong newDriveName)
        {
            // The name is sent as the decimal text of a 64-bit number to 0x2FFE subindex 0x00
            // through the controller's confirmed write. DriveNameChangedEventHandler unpacks the
            // same field as 8 bytes when the drive reports it.
            string controllerDriveNameIndex = "0x2FFE";
            string controllerDriveNameSubindex = REGISTER_GPI_MAPPING_PARAMETER_SUBINDEX_VALUE;

            MCObjectIOResult writeObject = _mc.writeMCObjectToNetworkConfirmed(controllerDriveNameIndex,
                                                                                controllerDriveNameSubindex,
                                                                                newDriveName.ToString());
            return writeObject;
        }


        /// <summary>
        /// Any library error is replaced by a fixed message, and the original exception is not
        /// kept.
        /// </summary>
        internal void changeCANopenBaudRate(BaudRate newBaudRate)
        {
            try
            {
                // Sent to this controller's node on channel 0, which stays open at its current
                // rate.
                _onlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(_onlineInfo.NodeID).ChangeCANopenBaudRate(newBaudRate);
            }
            catch
            {
                throw new Exception("Error changing CANopen baud rate");
            }
        }

        /// <summary>
        /// Same pattern as the CANopen change, for the UART rate.
        /// </summary>
        internal void changeUARTBaudRate(UARTBaudRate newBaudRate)
        {
            try
            {
                _onlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(_onlineInfo.NodeID).ChangeUARTBaudRate(newBaudRate);
            }
            catch
            {
                throw new Exception("Error changing UART baud rate");
            }
        }


        /// <summary>
        /// Saves all parameters to non-volatile memory. Drive information polling is paused for the
        /// duration and re-enabled whether the save succeeds or fails.
        /// </summary>
        internal void CommitParameters()
        {
            try
            {
                Statusbar.Instance.CanPoolDriveInformation = false;
                _onlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(_onlineInfo.NodeID).SaveAllParametersToNonVolatileMemory();
                Statusbar.Instance.CanPoolDriveInformation = true;
            }
            catch
            {
                Statusbar.Instance.CanPoolDriveInformation = true;
                // The library error is replaced by a fixed message after polling is re-enabled.
                throw new Exception("Unable to store parameters to non-volatile memory.");
            }
        }

        /// <summary>
        /// Disables the motor and retries once if the first attempt throws. Only the retry's error
        /// reaches the caller, formatted by ErrorManager. Polling is paused during the first
        /// attempt and re-enabled on every path.
        /// </summary>
        internal void StopController()
        {
            try
            {
                Statusbar.Instance.CanPoolDriveInformation = false;
                _onlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(_onlineInfo.NodeID).MotionController.DisableMotor();
                Statusbar.Instance.CanPoolDriveInformation = true;
            }
            catch
            {
                try
                {
                    // The retry runs immediately, with no delay after the first failure.
                    _onlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(_onlineInfo.NodeID).MotionController.DisableMotor();
                    Statusbar.Instance.CanPoolDriveInformation = true;
                }
                catch (Exception ex1)
                {
                    Statusbar.Instance.CanPoolDriveInformation = true;
                    throw new Exception("Error stopping the motor: " + Environment.NewLine + ErrorManager.GetFormattedErrorMessage(ex1.Message) );
                }
            }
        }


        /// <summary>
        /// Handles notifications from this controller's node. It updates the shared drive info and
        /// the status bar only while this controller is the current drive; events from other
        /// controllers are ignored.
        /// </summary>
        private void MainEventHandler(byte u8ID, uint u32Index, byte u8SubIndex, UInt32 dwObjSize, Int64 i64Data, bool isReadOperation)
        {
            if (MCManagerClass.Instance.CurrentDriveInfo.Name == this._mc.Name)
            {
                if (u32Index == 0x6041) // status word
                {
                    // The status word occupies the low 16 bits of the event data.
                    UInt16 statusWord = (UInt16)i64Data;
                    StateMachine driveState = StateMachine.Unknown;
                    // Decodes the CiA 402 status word. The low nibble holds the
                    // ready-to-switch-on, switched-on, operation-enabled and fault bits, bit 5 is
                    // quick stop and bit 6 is switch-on-disabled. Patterns that match no case stay
                    // Unknown.
                    switch (statusWord & 0x000F)
                    {
                        case 0x0:
                            // Example: 0x0040 gives SwitchOnDisabled and 0x0000 gives
                            // NotReadyToSwitchOn.
                            if ((statusWord & 0x0040) == 0)
                            {
                                driveState = StateMachine.NotReadyToSwitchOn;
                            }
                            else
                            {
                                driveState = StateMachine.SwitchOnDisabled;
                            }
                            break;
                        case 0x1:
                            // Requires quick stop set and switch-on-disabled clear, so 0x0021
                            // gives ReadyToSwitchOn.
                            if ((statusWord & 0x0060) == 0x0020)
                            {
                                driveState = StateMachine.ReadyToSwitchOn;
                            }
                            break;
                        case 0x3:
                            if ((statusWord & 0x0060) == 0x0020)
                            {
                                // 0x0023 gives SwitchedOn.
                                driveState = StateMachine.SwitchedOn;
                            }
                            break;
                        case 0x7:
                            // 0x0027 gives OperationEnabled, and 0x0007 with quick stop clear
                            // gives QuickStopActive.
                            if ((statusWord & 0x0060) == 0x0020)
                            {
                                driveState = StateMachine.OperationEnabled;
                            }
                            else if ((statusWord & 0x0060) == 0x0000)
                            {
                                driveState = StateMachine.QuickStopActive;
                            }
                            break;
                        case 0xF:
                            // 0x000F with bit 6 clear gives FaultReactionActive, and 0x0008 with
                            // bit 6 clear gives Fault.
                            if ((statusWord & 0x0040) == 0)
                            {
                                driveState = StateMachine.FaultReactionActive;
                            }
                            break;
                        case 0x8:
                            if ((statusWord & 0x0040) == 0)
                            {
                                driveState = StateMachine.Fault;
                            }
                            break;
                        default:
                            break;
                    }
                    // Compares with the status bar's state but writes CurrentDriveInfo, so the
                    // assignment happens only when the displayed state differs.
                    if (Statusbar.Instance.DriveStatus != driveState) // Update only when drive status changes
                    {
                        MCManagerClass.Instance.CurrentDriveInfo.CurrentState = driveState;
                    }
                    // The raw status word is published on every event, even when the decoded state
                    // is unchanged.
                    Statusbar.Instance.StatusWord = statusWord;
                }
                else if (u32Index == 0x1003 && u8SubIndex == 0x1) // measurefaults_description
                {
                    // Subindex 1 of 0x1003 carries an error code, and both the message and the
                    // tooltip are rebuilt from it.
                    MCManagerClass.Instance.CurrentDriveInfo.FaultMessage = convertErrorCodeToMessage((UInt32)i64Data);
                    MCManagerClass.Instance.CurrentDriveInfo.FaultMessageTooltip = convertErrorCodeToTooltip((UInt32)i64Data);
                    Statusbar.Instance.UpdateDriveOperationButtons();
                }
                else if (u32Index == 0x1003 && u8SubIndex == 0x0) // measureFault_amounts
                {
                    // Subindex 0 is the fault count, truncated to a byte.
                    MCManagerClass.Instance.CurrentDriveInfo.NumberOfFaults = (byte)i64Data;
                    Statusbar.Instance.UpdateDriveOperationButtons();
                }
                else if (u32Index == 0x603F) // drive status (error code)
                {
                    // The error code object updates the same fault texts as 0x1003 subindex 1.
                    UInt32 errorCode = (UInt32)i64Data;
                    MCManagerClass.Instance.CurrentDriveInfo.FaultMessage = convertErrorCodeToMessage(errorCode);
                    MCManagerClass.Instance.CurrentDriveInfo.FaultMessageTooltip = convertErrorCodeToTooltip(errorCode);
                    Statusbar.Instance.UpdateDriveOperationButtons();
                }
            }
           
        }

        /// <summary>
        /// Attached for 0x2000 and 0x2001 in connectToDevice, but it does nothing when called.
        /// </summary>
        private void NodeIDChangedEventHandler(byte u8ID, uint u32Index, byte u8SubIndex, UInt32 dwObjSize, Int64 i64Data, bool isReadOperation)
        {
            // No implementation required
        }

        /// <summary>
        /// Updates the controller's name from the 64-bit name field reported by the drive.
        /// </summary>
        private void DriveNameChangedEventHandler(byte u8ID, uint u32Index, byte u8SubIndex, UInt32 dwObjSize, Int64 i64Data, bool isReadOperation)
        {
            // Checked before the name changes, because the comparison needs the old name.
            bool isCurentDrive = MCManagerClass.Instance.CurrentDriveInfo.Name == this._mc.Name;

            // The 64-bit value is split into 8 bytes in the machine's byte order and decoded with
            // the system default encoding. Zero bytes remain in the string as null characters.
            this._mc.Name = Encoding.Default.GetString(BitConverter.GetBytes((UInt64)i64Data));

            // Update the name displayed on the header
            if (isCurentDrive)
            {
                // The shared current-drive name is updated only when this controller was the
                // current drive.
                MCManagerClass.Instance.CurrentDriveInfo.Name = this._mc.Name;
            }
        }

        /// <summary>
        /// Only the low 16 bits appear in the prefix. For example, 0x00052310 is shown as "Error
        /// code 0x2310: ", while the full code goes to the description lookup.
        /// </summary>
        private string convertErrorCodeToMessage(UInt32 error_code)
        {
            string cleaned_message = _mc.GetErrorDescription(error_code);
            return String.Format("Error code 0x{0:X}: ", (error_code & 0xFFFF)) + cleaned_message;
        }

        /// <summary>
        /// Same prefix rule as convertErrorCodeToMessage, combined with the tooltip text.
        /// </summary>
        private string convertErrorCodeToTooltip(UInt32 error_code)
        {
            string cleaned_message = _mc.GetErrorTooltip(error_code);
            return String.Format("Error code 0x{0:X}: ", (error_code & 0xFFFF)) + cleaned_message;
        }



        /// <summary>
        /// Counts consecutive failures: code 0 resets the count and any other code increments it.
        /// Reaching u8CMaxNetworkErrors marks the controller disconnected. Example: fail, succeed,
        /// fail leaves the count at 1, while fail, fail reaches 2. Exceptions thrown inside are
        /// swallowed.
        /// </summary>
        private void UpdateError(int i32Error, string sErrorInfo)
        {
            try
            {
                if (i32Error == 0)
                {
                    _u8AccessErrors = 0;
                }
                else
                {
                    // The count keeps growing on further failures, so once it is at or past the
                    // limit, every later failure runs the block below again.
                    _u8AccessErrors++;

                    if (_u8AccessErrors >= u8CMaxNetworkErrors)
                    {
                        try
                        {
                            // When the link is not yet marked lost and the application is still
                            // running, the update runs on the UI dispatcher and sets
                            // _bConnectionLost. Otherwise it runs on the calling thread and leaves
                            // that flag unchanged.
                            if (!_bConnectionLost && !MCManagerClass.Instance.IsApplicationClosing)
                            {
                                // Invoke waits for the action to finish, so the flags are set
                                // before UpdateError returns.
                                System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
                                   new System.Action(() =>
                                   {
                                       _bConnectionLost = true;
                                       _mc.IsConnected = false;
                                       Toolbar.Instance.UpdateToolbarItemsOnConnectionLost(false);
                                       // The serial number saved here is what readNetworkObject
                                       // compares before accepting a reconnection.
                                       SerialNumberDisconnected = _mc.OnlineInfo.SerialNumber;
                                       FirstDriveDisconnection = true;
                                   }));
                            }
                            else
                            {
                                // Repeated failures after the loss land here and refresh the same
                                // state without the dispatcher.
                                _mc.IsConnected = false;
                                Toolbar.Instance.UpdateToolbarItemsOnConnectionLost(false);
                                SerialNumberDisconnected = _mc.OnlineInfo.SerialNumber;
                                // FirstDriveDisconnection becomes false only through this branch.
                                FirstDriveDisconnection = false;
                            }
                        }
                        catch (Exception exc) { }
                    }
                }
            }
            catch (Exception ex) { }
        }


        private void OnExitClosed(object sender, WindowClosedEventArgs e)
        {
            if ((e.DialogResult == false) || (e.DialogResult == null))
            {

            }
            else if ((bool)e.DialogResult)
            {

            }
        }

        private void OnExitClosed2(object sender, WindowClosedEventArgs e)
        {
            if (e.DialogResult == false)
            {

            }
            else if ((bool)e.DialogResult)
            {

            }
        }

    }

}
