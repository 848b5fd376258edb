/*
 * Holds the values for the wizard's limits page: five status strings (current, velocity, position,
 * voltage and temperature), each either "Limits enabled" or "Limits disabled", and fourteen
 * numeric values bound to text boxes. The constructor first reads the system protection settings
 * from the controller's configuration, then sets every status to disabled. Each status setter
 * raises change notifications for the string and its boolean twin, then calls a matching method.
 * While the status is disabled, that method fills the group's values from hardware or motor
 * settings. Enabling a group leaves its current values in place for editing.
 */
using System;
using System.Resources;
using System.Collections.ObjectModel;

using Telerik.Windows.Controls;

using MCManager.Models;
using System.Windows;

namespace MCManager.ViewModels.ConfigurationWizard
{
    internal class ConfigurationWizardLimitsViewModel : ViewModelBase
    {
        /// <summary>
        /// Supplies the configuration helper and units converter that the reset methods and the
        /// position range properties read; it is kept for the object's lifetime.
        /// </summary>
        private MotionController _motionController;

		/// <summary>
		/// Options offered by the status selectors. The status strings are compared with these
		/// exact texts, so changing an entry here changes what the boolean properties and reset
		/// methods recognise.
		/// </summary>
		private ObservableCollection<string> _limitsStatusTypes;

		/// <summary>
		/// Status strings per limit group. The b-prefixed properties turn each into a boolean by
		/// exact comparison with "Limits enabled".
		/// </summary>
		private string _currentLimitsStatus;
		private string _velocityLimitsStatus;
		private string _positionLimitsStatus;
		private string _voltageLimitsStatus;
		private string _temperatureLimitsStatus;
        private double _maxCurrent;
        private double _peakCurrent;
        private double _continuousCurrent;
		private double _maxVelocity;
		private double _maxMotorSpeed;
		private double _positionWindow;
		private double _positionWindowTime;
		private double _followingErrorWindow;
		private double _maxTargetPosition;
		private double _minTargetPosition;
		private double _underVoltageWarning;
		private double _overVoltageWarning;
		private double _underTemperatureFault;
		private double _overTemperatureFault;

        /// <summary>
        /// Protection settings read once in GetParameters. The voltage, temperature and maximum
        /// current defaults and the hardware range properties all read from this object.
        /// </summary>
        private SettingsSystemProtections _systemProtections;

        public ConfigurationWizardLimitsViewModel(MotionController motionController)
        {
            _motionController = motionController;

            // Must run before the status setters below, because setting a status to disabled reads
            // _systemProtections through the reset methods.
            GetParameters();

            _limitsStatusTypes = new ObservableCollection<string> { "Limits enabled"
                                                                  , "Limits disabled"
                                                                  };

			// The status setters below overwrite these zeros at once, filling each group with its
			// disabled defaults.
			_maxCurrent = 0;
			_peakCurrent = 0;
			_continuousCurrent = 0;
			_maxVelocity = 0;
			_maxMotorSpeed = 0;
			_positionWindow = 0;
			_positionWindowTime = 0;
			_followingErrorWindow = 0;
			_maxTargetPosition = 0;
			_minTargetPosition = 0;
			_underVoltageWarning = 0;
			_overVoltageWarning = 0;
			_underTemperatureFault = 0;
			_overTemperatureFault = 0;

			// Each assignment goes through the property setter, so it triggers the matching reset
			// method and loads hardware or motor defaults into that group.
			CurrentLimitsStatus = "Limits disabled";
			VelocityLimitsStatus = "Limits disabled";
			PositionLimitsStatus = "Limits disabled";
			VoltageLimitsStatus = "Limits disabled";
			TemperatureLimitsStatus = "Limits disabled";
        }

        #region Properties

        //LimitsStatusTypes
        public ObservableCollection<string> LimitsStatusTypes
        {
            get { return _limitsStatusTypes; }
            set
            {
                _limitsStatusTypes = value;
                this.OnPropertyChanged("LimitsStatusTypes");
            }
        }

        //Checkboxes for enabling/disabling limits
		 public bool bCurrentLimitsStatus { get { return _currentLimitsStatus == "Limits enabled"; } }
        /// <summary>
        /// The setter raises notifications for the string and for bCurrentLimitsStatus, so a bound
        /// checkbox refreshes. bCurrentLimitsStatus is true only for the exact text "Limits
        /// enabled", and null or any other string gives false. The setter then resets the current
        /// values when the new status is disabled. The other four groups follow the same pattern.
        /// </summary>
        public string CurrentLimitsStatus
        {
            get { return _currentLimitsStatus; }
            set
            {
                _currentLimitsStatus = value;
                this.OnPropertyChanged("CurrentLimitsStatus");
				this.OnPropertyChanged("bCurrentLimitsStatus");
                this.CurrentLimitsDisabled();
            }
        }

		public bool bVelocityLimitsStatus { get { return _velocityLimitsStatus == "Limits enabled"; } }
		public string VelocityLimitsStatus
		{
			get { return _velocityLimitsStatus; }
			set
			{
				_velocityLimitsStatus = value;
				this.OnPropertyChanged("VelocityLimitsStatus");
				this.OnPropertyChanged("bVelocityLimitsStatus");
				this.VelocityLimitsDisabled();
            }
		}

        public bool bPositionLimitsStatus { get { return _positionLimitsStatus == "Limits enabled"; } }
        public string PositionLimitsStatus
		{
			get { return _positionLimitsStatus; }
			set
			{
				_positionLimitsStatus = value;
				this.OnPropertyChanged("PositionLimitsStatus");
				this.OnPropertyChanged("bPositionLimitsStatus");
				this.PositionLimitsDisabled();
            }
		}

        public bool bVoltageLimitsStatus { get { return _voltageLimitsStatus == "Limits enabled"; } }
        public string VoltageLimitsStatus
		{
			get { return _voltageLimitsStatus; }
			set
			{
				_voltageLimitsStatus = value;
				this.OnPropertyChanged("VoltageLimitsStatus");
				this.OnPropertyChanged("bVoltageLimitsStatus");
				this.VoltageLimitsDisabled();
            }
		}

        public bool bTemperatureLimitsStatus { get { return _temperatureLimitsStatus == "Limits enabled"; } }
        public string TemperatureLimitsStatus
		{
			get { return _temperatureLimitsStatus; }
			set
			{
				_temperatureLimitsStatus = value;
				this.OnPropertyChanged("TemperatureLimitsStatus");
				this.OnPropertyChanged("bTemperatureLimitsStatus");
				this.TemperatureLimitsDisabled();
            }
		}

        //Textboxes
		public double MaxCurrent
		{
			get { return _maxCurrent; }
			set
			{
				_maxCurrent = value;
				this.OnPropertyChanged("MaxCurrent");
			}
		}
        public double PeakCurrent
        {
            get { return _peakCurrent; }
            set
            {
                _peakCurrent = value;
                this.OnPropertyChanged("PeakCurrent");
            }
        }
        public double ContinuousCurrent
        {
            get { return _continuousCurrent; }
            set
            {
                _continuousCurrent = value;
                this.OnPropertyChanged("ContinuousCurrent");
            }
        }
        public double MaxVelocity
        {
            get { return _maxVelocity; }
            set
            {
                _maxVelocity = value;
                this.OnPropertyChanged("MaxVelocity");
            }
        }

		public double MaxMotorSpeed
		{
			get { return _maxMotorSpeed; }
			set
			{
				_maxMotorSpeed = value;
				this.OnPropertyChanged("MaxMotorSpeed");
			}
		}

        public double PositionWindow
        {
            get { return _positionWindow; }
            set
            {
                _positionWindow = value;
                this.OnPropertyChanged("PositionWindow");
            }
        }
		public double PositionWindowTime
		{
			get { return _positionWindowTime; }
			set
			{
				_positionWindowTime = value;
				this.OnPropertyChanged("PositionWindowTime");
			}
		}
		public double FollowingErrorWindow
		{
			get { return _followingErrorWindow; }
			set
			{
				_followingErrorWindow = value;
				this.OnPropertyChanged("FollowingErrorWindow");
			}
		}
		public double MaxTargetPosition
		{
			get { return _maxTargetPosition; }
			set
			{
				_maxTargetPosition = value;
				this.OnPropertyChanged("MaxTargetPosition");
			}
		}
		public double MinTargetPosition
		{
			get { return _minTargetPosition; }
			set
			{
				_minTargetPosition = value;
				this.OnPropertyChanged("MinTargetPosition");
			}
		}
        public double UnderVoltageWarning
        {
            get { return _underVoltageWarning; }
            set
            {
                _underVoltageWarning = value;
                this.OnPropertyChanged("UnderVoltageWarning");
            }
        }
		public double OverVoltageWarning
		{
			get { return _overVoltageWarning; }
			set
			{
				_overVoltageWarning = value;
				this.OnPropertyChanged("OverVoltageWarning");
			}
		}
		public double UnderTemperatureFault
		{
			get { return _underTemperatureFault; }
			set
			{
				_underTemperatureFault = value;
				this.OnPropertyChanged("UnderTemperatureFault");
			}
		}
		public double OverTemperatureFault
		{
			get { return _overTemperatureFault; }
			set
			{
				_overTemperatureFault = value;
				this.OnPropertyChanged("OverTemperatureFault");
			}
		}

		#region Readonly
        /// <summary>
        /// Passes the extremes of a signed 32-bit count through the units converter, so the target
        /// position range spans the full count range in user units. The result follows the
        /// converter's settings at the moment of each read.
        /// </summary>
        public double MinimumPositionValue { get { return _motionController.UnitsConverter.GetPositionUserValue(-2147483648); } }
        public double MaximumPositionValue { get { return _motionController.UnitsConverter.GetPositionUserValue(2147483647); } }
        /// <summary>
        /// Raw hardware voltage and temperature bounds, converted to user units through static
        /// helpers. MaximumHWPeakCurrent below is returned without conversion.
        /// </summary>
        public double MinimumHWVoltage { get { return SettingsSystemProtections.GetVoltageUserValue(_systemProtections.MinimumHWVoltage); } }
		public double MaximumHWVoltage { get { return SettingsSystemProtections.GetVoltageUserValue(_systemProtections.MaximumHWVoltage); } }
		public double MinimumHWTemperature { get { return SettingsSystemProtections.GetTemperatureUserValue(_systemProtections.MinimumHWTemperature); } }
		public double MaximumHWTemperature { get { return SettingsSystemProtections.GetTemperatureUserValue(_systemProtections.MaximumHWTemperature); } }

        public double MaximumHWPeakCurrent { get { return _systemProtections.MaximumHWPeakCurrent; } }
        #endregion
        #endregion

        #region Methods

        /// <summary>
        /// Reads the protection settings from the controller. On an exception the message is shown
        /// to the user and _systemProtections keeps its previous value, which is null on the first
        /// call from the constructor.
        /// </summary>
        private void GetParameters()
        {
            try
            {
                _systemProtections = _motionController.ConfigHelper.SystemProtectionSettings;
            }
            catch(Exception ex)
            {
                MCManagerClass.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Acts only when the status is disabled. Maximum current comes from the protection
        /// settings, and peak and continuous current come from the motor settings. An enabled
        /// status changes nothing.
        /// </summary>
        private void CurrentLimitsDisabled()
        {
			if (CurrentLimitsStatus == "Limits disabled")
            {
                this.MaxCurrent = _systemProtections.MaxCurrent;
                this.PeakCurrent = _motionController.ConfigHelper.MotorSettings.PeakCurrent;
                this.ContinuousCurrent = _motionController.ConfigHelper.MotorSettings.MotorRatedCurrent;
            }
        }

		/// <summary>
		/// Both velocity fields take the motor's maximum speed when velocity limits are disabled.
		/// </summary>
		private void VelocityLimitsDisabled()
		{
			if (VelocityLimitsStatus == "Limits disabled")
			{
				this.MaxVelocity = _motionController.ConfigHelper.MotorSettings.MaxMotorSpeed;
				this.MaxMotorSpeed = _motionController.ConfigHelper.MotorSettings.MaxMotorSpeed;
			}
		}

		/// <summary>
		/// With position limits disabled, both windows get the largest 32-bit unsigned value and
		/// the window time gets the largest 16-bit unsigned value. The target range is opened from
		/// MinimumPositionValue to MaximumPositionValue.
		/// </summary>
		private void PositionLimitsDisabled()
		{
			if (PositionLimitsStatus == "Limits disabled")
			{
				this.PositionWindow = 4294967295;
				this.PositionWindowTime = 65535;
				this.FollowingErrorWindow = 4294967295;
                this.MaxTargetPosition = this.MaximumPositionValue;
                this.MinTargetPosition = this.MinimumPositionValue;
			}
		}

		/// <summary>
		/// Disabled voltage limits put the two warnings at the hardware's minimum and maximum
		/// voltage in user units.
		/// </summary>
		private void VoltageLimitsDisabled()
		{
			if (VoltageLimitsStatus == "Limits disabled")
			{
				this.UnderVoltageWarning = this.MinimumHWVoltage;
				this.OverVoltageWarning = this.MaximumHWVoltage;
			}
		}

		/// <summary>
		/// Disabled temperature limits put the two fault thresholds at the hardware temperature
		/// bounds in user units.
		/// </summary>
		private void TemperatureLimitsDisabled()
		{
			if (TemperatureLimitsStatus == "Limits disabled")
			{
				this.UnderTemperatureFault = this.MinimumHWTemperature;
				this.OverTemperatureFault = this.MaximumHWTemperature;
			}
		}
        #endregion
    }
}
