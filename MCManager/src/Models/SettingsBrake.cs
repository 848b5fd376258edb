/****************************************************************************
 * Filename: SettingsBrake.cs												*
 *																			*
 * Description: Contains Model for brake settings							*
 ****************************************************************************/

using System;
using System.Collections.ObjectModel;
using Telerik.Windows.Controls;
using System.ComponentModel;
using System.Linq;

namespace MCManager.Models
{
    /// <summary>
    /// Holds the brake settings of one motion controller as bindable strings and numbers, and
    /// converts between their raw encodings and the labels and percentages shown to the user. Every
    /// property setter raises a change notification, and once the constructor has finished, each
    /// notification also refreshes the not-synced images of the Actuator and Brake categories on
    /// the owning controller. Choosing constant-voltage mode forces the duty cycle to full. The
    /// static helpers translate the availability flag and the 0 to 2047 duty-cycle value to and
    /// from their labels and percentages.
    /// </summary>
    public class SettingsBrake : ViewModelBase
    {
        #region Constants

        public const string sCConstantBrake = "Constant voltage";
        public const string sCVariableBrake = "Variable voltage";

        public const string sCAvailableTrue = "Automatic";
        private const string sCAvailableFalse = "Manual";

        /// <summary>
        /// Full duty cycle as a percentage, also used as the clamp and divisor when scaling a
        /// percentage back to a raw value.
        /// </summary>
        private const double DEFAULT_DUTY_CYCLE_PERCENTAGE_VALUE = 100;

        private const string DEFAULT_FULLRELEASE_BRAKE_TIME_VALUE_STRING = "0";

        private const ushort DUTY_CYCLE_MIN_VALUE = 0;
        /// <summary>
        /// Raw duty-cycle values run from 0 to 2047, and larger raw values are clamped to 2047
        /// before they are scaled to a percentage.
        /// </summary>
        private const ushort DUTY_CYCLE_MAX_VALUE = 2047;

        #endregion

        #region Private variables

        private string _isBrakeAvailable;
        private ObservableCollection<string> _avalaibleValues;
        private string _delayBefore;
        private string _delayAfter;
        private double _dutyCycle;
        private string _fullReleaseBrakeTime;
        private string _sBrakeMode;
        private ObservableCollection<string> _brakeModeValues;
        private bool
            _isBrakeModuleAvailable,
            _isBrakeModeConfigurationAvailable;
        /// <summary>
        /// Controller that owns these settings; the IsBrakeAvailable setter and the change handler
        /// call into it, so the constructor assigns it before anything else.
        /// </summary>
        private MotionController
            _ownerMotionController = null;

        #endregion

        #region Constructors

        public SettingsBrake(MotionController motionController)
        {
            _ownerMotionController = motionController;
            createValuesLists();
            createBrakeValueLists();
            // Selects "Constant voltage", the first entry, whose setter sets DutyCycle to the
            // percentage for raw 2047; the next line then sets it to 100 explicitly.
            BrakeMode = BrakeModeValues.ElementAt<string>(0);
            DutyCycle = DEFAULT_DUTY_CYCLE_PERCENTAGE_VALUE;
            FullReleaseBrakeTime = DEFAULT_FULLRELEASE_BRAKE_TIME_VALUE_STRING;
            IsBrakeModuleAvailable = true;
            IsBrakeModeConfigurationAvailable = true;

            // Subscribed last, so the default values set above do not trigger the category image
            // updates, while every later property change does.
            base.PropertyChanged += SettingsProfiler_PropertyChanged;
        }

        #endregion

        #region Public Variables

        /// <summary>
        /// Holds the "Automatic" or "Manual" label rather than a bool; the constructor never sets
        /// it, so it starts as null.
        /// </summary>
        public string IsBrakeAvailable
        {
            get
            {
                return _isBrakeAvailable;
            }
            set
            {
                _isBrakeAvailable = value;

                // Warnings are refreshed before the change notification is raised, and tree node
                // visibility is refreshed after it.
                _ownerMotionController.UpdateBrakeSettingsWarnings();

                OnPropertyChanged("IsBrakeAvailable");
                _ownerMotionController.setTreeNodesVisibility();
            }
        }

        public bool IsBrakeModuleAvailable
        {
            get
            {
                return _isBrakeModuleAvailable;
            }
            set
            {
                _isBrakeModuleAvailable = value;
                OnPropertyChanged("IsBrakeModuleAvailable");
            }
        }

        public bool IsBrakeModeConfigurationAvailable
        {
            get
            {
                return _isBrakeModeConfigurationAvailable;
            }
            set
            {
                _isBrakeModeConfigurationAvailable = value;
                OnPropertyChanged("IsBrakeModeConfigurationAvailable");
            }
        }

        public ObservableCollection<string> AvailableValues
        {
            get { return _avalaibleValues; }
            private set { _avalaibleValues = value; OnPropertyChanged("AvailableValues"); }
        }

        public ObservableCollection<string> BrakeModeValues
        {
            get { return _brakeModeValues; }
            set { _brakeModeValues = value; OnPropertyChanged("BrakeModeValues"); }
        }

        public string BrakeMode
        {
            get { return _sBrakeMode; }
            set
            {
                _sBrakeMode = value;
                // Only constant-voltage mode changes the duty cycle, and switching to variable
                // voltage keeps the last percentage; DutyCycle raises its own notification before
                // BrakeMode's.
                if (_sBrakeMode == sCConstantBrake)
                    DutyCycle = GetDutyCyclePercentageFromValue(DUTY_CYCLE_MAX_VALUE);
                OnPropertyChanged("BrakeMode");
            }
        }

        public string DelayBefore
        {
            get { return _delayBefore; }
            set { _delayBefore = value; OnPropertyChanged("DelayBefore"); }
        }

        public string DelayAfter
        {
            get { return _delayAfter; }
            set { _delayAfter = value; OnPropertyChanged("DelayAfter"); }
        }

        public double DutyCycle
        {
            get { return _dutyCycle; }
            set { _dutyCycle = value; OnPropertyChanged("DutyCycle"); }
        }

        public string FullReleaseBrakeTime
        {
            get { return _fullReleaseBrakeTime; }
            set { _fullReleaseBrakeTime = value; OnPropertyChanged("FullReleaseBrakeTime"); }
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// The value is read as an unsigned byte: exactly 1 gives "Automatic", and any other number
        /// gives "Manual".
        /// </summary>
        public static string getAvailableBrakeFromValue(string sValue)
        {
            if (DataConverter.getNumericValueU8(sValue) == 1)
                return sCAvailableTrue;
            else
                return sCAvailableFalse;
        }

        /// <summary>
        /// Only the exact "Automatic" label yields "0x1"; "Manual", null or any other text yields
        /// "0x0".
        /// </summary>
        public static string getValueFromAvailableBrake(string sValue)
        {
            if (sValue == sCAvailableTrue)
                return "0x1";
            else
                return "0x0";
        }

        /// <summary>
        /// Same test as getValueFromAvailableBrake, returned as a bool; it reads no instance state.
        /// </summary>
        public bool getBoolValueFromAvailableBrake(string sValue)
        {
            if (sValue == sCAvailableTrue)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Clamps the raw value to 2047, multiplies it by 100, divides by 2047 and rounds to a
        /// whole number. For 1024 that is 102400 / 2047, about 50.02, so 50; 2047 gives 100. Any
        /// exception from the conversion yields 0.
        /// </summary>
        public static double GetDutyCyclePercentageFromValue(ushort dutyCycleValue)
        {
            try
            {
                return Math.Round((Math.Min(DataConverter.getNumericValueU16(dutyCycleValue.ToString()), DUTY_CYCLE_MAX_VALUE) * DEFAULT_DUTY_CYCLE_PERCENTAGE_VALUE) / DUTY_CYCLE_MAX_VALUE, 0);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public static double GetDutyCyclePercentageFromMaxValue()
        {
            return GetDutyCyclePercentageFromValue(DUTY_CYCLE_MAX_VALUE);
        }

        /// <summary>
        /// The percentage is passed through its text form and the 16-bit converter, clamped to 100,
        /// multiplied by 2047 and divided by 100. Math.Round sends midpoints to the even neighbour,
        /// so 50 gives 1023.5, which becomes 1024, and 100 gives 2047. Any exception yields 0.
        /// </summary>
        public static ushort GetDutyCycleValueFromPercentage(double dutyCyclePercentage)
        {
            try
            {
                return (ushort)Math.Round((Math.Min(DataConverter.getNumericValueU16(dutyCyclePercentage.ToString()), DEFAULT_DUTY_CYCLE_PERCENTAGE_VALUE) * DUTY_CYCLE_MAX_VALUE) / DEFAULT_DUTY_CYCLE_PERCENTAGE_VALUE, 0);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Runs after every property change once subscribed, asking CategoryHelper to update the
        /// not-synced image visibility for both the Actuator and Brake categories of the owner.
        /// </summary>
        private void SettingsProfiler_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CategoryHelper.UpdateNodeNotSyncImageVisibilityFromCategory(Category.Actuator, _ownerMotionController);
            CategoryHelper.UpdateNodeNotSyncImageVisibilityFromCategory(Category.Brake, _ownerMotionController);
        }

        private void createValuesLists()
        {
            // Writes the field directly, so no AvailableValues notification is raised.
            _avalaibleValues = new ObservableCollection<string>();
            _avalaibleValues.Add(sCAvailableTrue);
            _avalaibleValues.Add(sCAvailableFalse);
        }

        private void createBrakeValueLists()
        {
            _brakeModeValues = new ObservableCollection<string>();
            // Constant voltage stays first because the constructor selects element 0 as the
            // default mode.
            _brakeModeValues.Add(sCConstantBrake);
            _brakeModeValues.Add(sCVariableBrake);
        }

        #endregion
    }
}
