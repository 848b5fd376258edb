using System.Collections.Generic;
using MCLIB_NET;

namespace MCManager.Models
{
    /// <summary>
    /// Interface represent a CAN-Bus interface
    /// </summary>
    public class Device
    {
        /// <summary>
        /// Name dereferences this field, so a null DeviceInfo passed to the constructor makes Name
        /// throw.
        /// </summary>
        private DeviceInfo      _info;
        private MCLIB_NET.Device _device;
        private bool            _connected;
        /// <summary>
        /// Stays null until addControllerInfo or the ControllersInfo setter runs, so
        /// ControllersInfo can return null.
        /// </summary>
        private List<MCOnlineInfo>  _controllersInfo;

        /// <summary>
        /// Init device with basic information
        /// </summary>
        public Device(DeviceInfo dev_info)
        {
            this._info = dev_info;
            this._connected = false;
        }

        /// <summary>
        /// Get device name
        /// </summary>
        public string Name { get { return this._info.FriendlyName; } }

        /// <summary>
        /// Get/Set device information
        /// </summary>
        public DeviceInfo Info { 
            get { return this._info;  }
            set { this._info = value; }
        }

        /// <summary>
        /// Device instance
        /// </summary>
        public MCLIB_NET.Device Instance
        {
            get { return this._device; }
            set { this._device = value; }
        }

        /// <summary>
        /// A plain flag: setting it does not touch Instance, and the constructor starts it at
        /// false.
        /// </summary>
        public bool IsConnected
        {
            get { return this._connected; }
            set { this._connected = value; }
        }

        public int NumControllers
        {
            get {
                // Treats a list that has never been created as zero controllers.
                if (this._controllersInfo != null)
                    return this._controllersInfo.Count;
                return 0;
            }
        }

        /// <summary>
        /// Get or Set Controllers information
        /// </summary>
        public List<MCOnlineInfo> ControllersInfo
        {
            get { return this._controllersInfo; }
            set { this._controllersInfo = value; }
        }        

        /// <summary>
        /// Add the online information of a controller - used when the device is "labeled"
        /// </summary>
        public void addControllerInfo(MCOnlineInfo info)
        {
            // The list is created on the first add; duplicate entries are not filtered.
            if (this._controllersInfo == null)
                this._controllersInfo = new List<MCOnlineInfo>();
            this._controllersInfo.Add(info);
        }


    }
}
