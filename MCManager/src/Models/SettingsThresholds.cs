/*
 * Holds the fault and monitoring thresholds of one motion controller as bindable properties, each
 * a window value paired with a time. Window values are rounded and passed through
 * DataConverter.checkBoundaries before they are stored: UInt32 for the error and position windows,
 * UInt16 for the velocity and torque ones. Times are stored as given within the ushort range.
 * Every property change, through the handler subscribed at the end of the constructor, refreshes
 * the not-synchronised marker of the MotionThresholds category on the owner, and the two text
 * properties switch between torque and force wording by the owner's configured motor type.
 */
namespace MCManager.Models
{
    using System.ComponentModel;
    using Telerik.Windows.Controls;

	#region Comment
	/*
	 *
	 * Implementa settings fault Thresholds
	 */
	#endregion Comment
	///=========================================================================================
	/// <summary>
	///  Implementa settings fault Thresholds
	/// </summary>
	///=========================================================================================
	public class SettingsThresholds : ViewModelBase
    {
        private double _dErrorWindow_c;
        private ushort _u16ErrorTimeout;
        private double _dPositionWindow_c;
        private ushort _u16PositionWindowTime;
        private double _dVelocityWindow_c_s;
        private ushort _u16VelocityWindowTime;
        private double _dVelocityThreshold_c_s;
        private ushort _u16VelocityThresholdTime;
        private double _dTorqueWindow_native;
        private ushort _u16TorqueWindowTime;

        /// <summary>
        /// Only stored by the constructor; it is used when a property changes and whenever a text
        /// property is read.
        /// </summary>
        private MotionController _ownerMotionController;

        #region ---Constructor---

        // --------------------------------------------------------------------------------------------
        public SettingsThresholds(MotionController motionController)
        {
            _ownerMotionController = motionController;

            _dErrorWindow_c = 0;
            _u16ErrorTimeout = 100;
            _dPositionWindow_c = 0;
            _u16PositionWindowTime = 100;
            _dVelocityWindow_c_s = 0;
            _u16VelocityWindowTime = 100;
            _dVelocityThreshold_c_s = 0;
            _u16VelocityThresholdTime = 100;
            _dTorqueWindow_native = 0;
            // Every time defaults to 100 except the torque window time, which starts at 0.
            _u16TorqueWindowTime = 0;

            // Subscribed after the defaults are set, so constructing the object does not mark the
            // category as not synchronised.
            this.PropertyChanged += this.SettingsProfiler_PropertyChanged;
        }

        #endregion

        //---------------------------------------------------------
        #region ---Properties---

        #region Public
        /// \brief Getter e setter per SOGLIE ERRORE
        public double ErrorWindow
        {
            get { return _dErrorWindow_c; }
            set
            {
                // Example: 12.5 rounds to 12 and 13.5 rounds to 14, because halves round to even.
                // The result is checked for UInt32 and the returned value is stored.
                _dErrorWindow_c = DataConverter.checkBoundaries(System.Math.Round(value, 0), DataTypeValue.UInt32);
                this.OnPropertyChanged("ErrorWindow");
            }
        }
        public ushort ErrorTimeout
        {
            get { return _u16ErrorTimeout; }
            set
            {
                // Times are ushort, so the type itself keeps them within 0 to 65535 and nothing
                // else is checked.
                _u16ErrorTimeout = value;
                OnPropertyChanged("ErrorTimeout");
            }
        }
        /// \brief Getter e setter per SOGLIE POSIZIONE
        public double PositionWindow
        {
            get { return _dPositionWindow_c; }
            set
            {
                // Rounded and checked for UInt32 in the same way as ErrorWindow.
                _dPositionWindow_c = DataConverter.checkBoundaries(System.Math.Round(value, 0), DataTypeValue.UInt32);
                this.OnPropertyChanged("PositionWindow");
            }
        }
        public ushort PositionWindowTime
        {
            get { return _u16PositionWindowTime; }
            set
            {
                _u16PositionWindowTime = value;
                OnPropertyChanged("PositionWindowTime");
            }
        }
        /// \brief Getter e setter per SOGLIE VELOCITA
        public double VelocityWindow
        {
            get { return _dVelocityWindow_c_s; }
            set
            {
                // Checked against UInt16, not UInt32 as for the error and position windows.
                _dVelocityWindow_c_s = DataConverter.checkBoundaries(System.Math.Round(value, 0), DataTypeValue.UInt16);
                this.OnPropertyChanged("VelocityWindow");
            }
        }

        public ushort VelocityWindowTime
        {
            get { return _u16VelocityWindowTime; }
            set
            {
                _u16VelocityWindowTime = value;
                OnPropertyChanged("VelocityWindowTime");
            }
        }
        /// \brief Getter e setter per SOGLIE MOTORE FERMO
        public double VelocityThreshold
        {
            get { return _dVelocityThreshold_c_s; }
            set
            {
                // Rounded and checked for UInt16 in the same way as VelocityWindow.
                _dVelocityThreshold_c_s = DataConverter.checkBoundaries(System.Math.Round(value, 0), DataTypeValue.UInt16);
                this.OnPropertyChanged("VelocityThreshold");
            }
        }

        public ushort VelocityThresholdTime
        {
            get { return _u16VelocityThresholdTime; }
            set
            {
                _u16VelocityThresholdTime = value;
                OnPropertyChanged("VelocityThresholdTime");
            }
        }
        /// \brief Getter e setter per SOGLIE COPPIA
        public double TorqueWindow
        {
            get { return _dTorqueWindow_native; }
            set
            {
                // Rounded and checked for UInt16 like the velocity values.
                _dTorqueWindow_native = DataConverter.checkBoundaries(System.Math.Round(value, 0), DataTypeValue.UInt16);
                this.OnPropertyChanged("TorqueWindow");
            }
        }

        public ushort TorqueWindowTime
        {
            get { return _u16TorqueWindowTime; }
            set
            {
                _u16TorqueWindowTime = value;
                OnPropertyChanged("TorqueWindowTime");
            }
        }

        public string TorqueWindowText
        {
            get
            {
                // SettingsMotor.IsLinear returns true for the four linear types, which get force
                // wording. The motor type comes from the owner's ConfigHelper, and no setter here
                // announces a change of this label.
                return SettingsMotor.IsLinear(_ownerMotionController.ConfigHelper.MotorSettings.MotorType) ? "Force window" : "Torque window";
            }
        }
        public string TorqueWindowTimeText
        {
            get
            {
                // Uses the same linear test as TorqueWindowText, so both labels always switch
                // together.
                return SettingsMotor.IsLinear(_ownerMotionController.ConfigHelper.MotorSettings.MotorType) ? "Force window time" : "Torque window time";
            }
        }
        #endregion
        #endregion

        #region --Eventi---
        void SettingsProfiler_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change, whatever its name, refreshes only the MotionThresholds category
            // marker.
            CategoryHelper.UpdateNodeNotSyncImageVisibilityFromCategory(Category.MotionThresholds, _ownerMotionController);
        }

        #endregion Eventi
    }
}
