/*
 * Exposes a motion controller's online information as read-only properties that a view can bind
 * to. The constructor asks the controller to refresh its online info once, and after that every
 * getter reads the controller's OnlineInfo each time it is called, so values reflect whatever
 * OnlineInfo holds at that moment. Most text properties have a matching Visibility property that
 * collapses the field when the controller reports it unavailable or empty. Two properties compute
 * their values: the user serial number reinterprets the hex serial, and the supported
 * communications text is built from the drive capabilities of a node on the first channel.
 */
using MCManager.Models;
using MCManager.Views;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MCManager.ViewModels
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using MCLocalization;
    using Telerik.Windows.Controls;
    using Telerik.Windows.Data;
    using Telerik.Windows.Controls.GridView;
    using Microsoft.Win32;
    using Microsoft.Practices.Prism.Commands;
    public class DriveInformationViewModel : ViewModelBase
    {
        /// <summary>
        /// Controller whose OnlineInfo backs every property; it is assigned only in the
        /// constructor.
        /// </summary>
        private MotionController _motionController;

        public DriveInformationViewModel(MotionController motionController)
        {
            _motionController = motionController;
            // The refresh runs before any getter can be read, so bindings see current data at
            // construction; no property triggers a refresh later.
            _motionController.UpdateOnlineInfo();
        }
        #region online data

        #region info tab
        public string ProductName
        {
            get
            {
                return _motionController.OnlineInfo.ProductNameStr;
            }
        }
        public string Port
        {
            get
            {
                return _motionController.OnlineInfo.COMPort;
            }
        }
        public string MotionChip
        {
            get
            {
                return _motionController.OnlineInfo.MotionChip;
            }
        }
        public string FirmwareVersion
        {
            get
            {
                return _motionController.OnlineInfo.FirmwareVersion;
            }
        }

        public string BootloaderVersion
        {
            get
            {
                return _motionController.OnlineInfo.BootloaderVersion;
            }
        }
        public string SerialNumber
        {
            get
            {
                return _motionController.OnlineInfo.SerialNumber;
            }
        }
        /// <summary>
        /// Parses the hex serial into a 64-bit value and inspects its binary digits.
        /// Convert.ToString with base 2 drops leading zeros, so the length is the number of
        /// significant bits. For example, "80000000" gives 32 digits starting with '1' and returns
        /// "2147483648". "1234" gives 13 digits and is returned unchanged as hex.
        /// </summary>
        public string UserSerialNumber
        {
            get
            {
                string shortSerialNumber = _motionController.OnlineInfo.SerialNumber;
                string binarySerialNumber = Convert.ToString(Convert.ToInt64(shortSerialNumber, 16), 2);
                Console.WriteLine(binarySerialNumber);

                // Only values needing at least 32 bits are turned into decimal. A value wider than
                // 32 bits, such as "100000000", makes Convert.ToUInt32 throw an OverflowException.
                if (binarySerialNumber.Length >= 32)
                {
                    if (binarySerialNumber[0] == '1')
                    {
                        return Convert.ToUInt32(shortSerialNumber, 16).ToString();
                    }
                    else
                    {
                        return shortSerialNumber;
                    }
                }
                else return shortSerialNumber;
            }
        }
        public string XDDFileName
        {
            get
            {
                return _motionController.OnlineInfo.XddFilename;
            }
        }
        public string XddUsedFilename
        {
            get
            {
                return _motionController.OnlineInfo.XddUsedFilename;
            }
        }
        public string LastLoadedXDDFileName
        {
            get
            {
                return _motionController.OnlineInfo.LastLoadedXDDFileName;
            }
        }

        public string HardwareVersion
        {
            get { return _motionController.OnlineInfo.HardwareVersion; }
        }

        /// <summary>
        /// Collapsed rather than Hidden, so an unavailable field takes no layout space. The other
        /// Visibility properties follow the same pattern.
        /// </summary>
        public Visibility HardwareVersionVisibility
        {
            get { return _motionController.OnlineInfo.IsHardwareVersionAvailable ? Visibility.Visible : Visibility.Collapsed; }
        }

        public string HardwareVariant
        {
            get { return _motionController.OnlineInfo.HardwareVariant; }
        }

        public Visibility HardwareVariantVisibility
        {
            get { return _motionController.OnlineInfo.IsHardwareVariantAvailable ? Visibility.Visible : Visibility.Collapsed; }
        }

        public string ProgrammingDate
        {
            get { return _motionController.OnlineInfo.ProgrammingDate; }
        }

        public Visibility ProgrammingDateVisibility
        {
            get { return _motionController.OnlineInfo.IsProgrammingDateAvailable ? Visibility.Visible : Visibility.Collapsed; }
        }

        public string HardwareConfigRevision
        {
            get { return _motionController.OnlineInfo.HardwareConfigRevision; }
        }

        public Visibility HardwareConfigRevisionVisibility
        {
            get { return _motionController.OnlineInfo.IsHardwareConfigRevisionAvailable ? Visibility.Visible : Visibility.Collapsed; }
        }

        public string SpecialFeature
        {
            get { return _motionController.OnlineInfo.SpecialFeature; }
        }

        public Visibility SpecialFeatureVisibility
        {
            // Compares only against the empty string, so a null SpecialFeature still counts as
            // Visible. Branch and BranchVersion are tested the same way.
            get { return _motionController.OnlineInfo.SpecialFeature != "" ? Visibility.Visible : Visibility.Collapsed; }
        }

        public string Branch
        {
            get { return _motionController.OnlineInfo.Branch; }
        }

        public Visibility BranchVisibility
        {
            get { return _motionController.OnlineInfo.Branch != "" ? Visibility.Visible : Visibility.Collapsed; }
        }
        public string BranchVersion
        {
            get { return _motionController.OnlineInfo.BranchVersion; }
        }

        public Visibility BranchVersionVisibility
        {
            get { return _motionController.OnlineInfo.BranchVersion != "" ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// Builds a " | "-separated list in a fixed order: Serial, USB, CAN, EtherCAT. The list is
        /// rebuilt on every read.
        /// </summary>
        public string SupportedCommunications
        {
            get
            {
                String output = "";
                try
                {
                    // The lookup uses channel index 0 and the NodeID from OnlineInfo. An exception
                    // anywhere in this chain, for example when there is no channel or no matching
                    // node, falls through to the catch and yields an empty string.
                    List<MCLIB_NET.ECommunicationInterfacesManaged> communicationInterfaces = _motionController.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(_motionController.OnlineInfo.NodeID).DriveCapabilities.SupportedCommunicationInterfaces;
                    if (communicationInterfaces != null && communicationInterfaces.Count > 0)
                    {
                        if (communicationInterfaces.Contains(MCLIB_NET.ECommunicationInterfacesManaged.UART))
                        {
                            output += "Serial | ";
                        }
                        if (communicationInterfaces.Contains(MCLIB_NET.ECommunicationInterfacesManaged.USB))
                        {
                            output += "USB | ";
                        }
                        if (communicationInterfaces.Contains(MCLIB_NET.ECommunicationInterfacesManaged.CAN))
                        {
                            output += "CAN | ";
                        }
                        if (communicationInterfaces.Contains(MCLIB_NET.ECommunicationInterfacesManaged.ETHERCAT))
                        {
                            output += "EtherCAT | ";
                        }
                        // Each entry adds a trailing " | " of three characters, which is cut off
                        // here. For example, UART plus CAN gives "Serial | CAN | ", which becomes
                        // "Serial | CAN". An interface outside these four adds nothing, so output
                        // can stay empty.
                        if (output.Length > 0)
                        {
                            output = output.Substring(0, output.Length - 3);
                        }
                    }
                }
                catch (Exception)
                {
                    output = "";
                }
                return output;
            }
        }

        /// <summary>
        /// When no DriveInfo record is available, this and the next three properties show "-"
        /// instead of an empty value.
        /// </summary>
        public string PartNumber
        {
            get { return _motionController.OnlineInfo.DriveInfo == null ? "-" : _motionController.OnlineInfo.DriveInfo.part_no; }
        }
        public string Communications
        {
            get { return _motionController.OnlineInfo.DriveInfo == null ? "-" : _motionController.OnlineInfo.DriveInfo.communications_desc; }
        }
        public string Connectors
        {
            get { return _motionController.OnlineInfo.DriveInfo == null ? "-" : _motionController.OnlineInfo.DriveInfo.connectors_desc; }
        }
        public string ExtraFeatures
        {
            get { return _motionController.OnlineInfo.DriveInfo == null ? "-" : _motionController.OnlineInfo.DriveInfo.extra_desc; }
        }

        /// <summary>
        /// Reads SupportedCommunications, which rebuilds the list. The field therefore collapses
        /// when the drive reports no known interface and also when the lookup threw.
        /// </summary>
        public Visibility SupportedCommunicationsVisibility
        {
            get { return SupportedCommunications != "" ? Visibility.Visible : Visibility.Collapsed; }
        }
        #endregion

        #endregion
    }
}
