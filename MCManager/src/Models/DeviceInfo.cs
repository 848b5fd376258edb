/*
 * Holds four descriptive strings for a device: driver version, friendly name, hardware ID and
 * manufacturer. The constructor takes them once from an sDeviceInfo record, and after that they
 * can be read and replaced through plain properties. The setters do no checking, so any value,
 * null included, is stored as given.
 */
using MCLIB_NET;
using CommonServiceLocator;
using System.Windows;

namespace MCManager.Models
{
    /// <summary>
    /// Class to save the Drive information
    /// </summary>
    public class DeviceInfo
    {
        private string _driverVersion;

        public string DriverVersion
        {
            get { return _driverVersion; }
            set { _driverVersion = value; }
        }
        private string _friendlyName;

        public string FriendlyName
        {
            get { return _friendlyName; }
            set { _friendlyName = value; }
        }
        private string _hardwareId;

        public string HardwareId
        {
            get { return _hardwareId; }
            set { _hardwareId = value; }
        }
        private string _manufacturer;

        public string Manufacturer
        {
            get { return _manufacturer; }
            set { _manufacturer = value; }
        }

        /// <summary>
        /// Custom contructor
        /// </summary>
        /// <param name="info">Drive information</param>
        public DeviceInfo(sDeviceInfo info)
        {
            // Each field comes from the source member with the matching name; the hardware ID is
            // read from strHardwareID, whose capitalisation differs from the HardwareId property.
            _driverVersion = info.strDriverVersion;
            _friendlyName = info.strFriendlyName;
            _hardwareId = info.strHardwareID;
            _manufacturer = info.strManufacturer;
        }

    }
}
