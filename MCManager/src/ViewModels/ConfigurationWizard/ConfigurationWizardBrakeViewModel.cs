/*
 * Holds the wizard page state for a motor brake: the release delays, the full-voltage time, the
 * holding duty cycle, the brake mode and the digital output the brake is wired to. The constructor
 * either starts from zeros or, once drive setup is done, parses the values stored in the
 * controller's brake settings, and it builds the output choices from the I/O settings. Editable
 * properties raise PropertyChanged for binding and then FieldsChanged, so a listener can react to
 * any edit. BrakeMode is the only value written straight into the shared brake settings object;
 * the others stay in this view model's fields.
 */
using MCManager.Models;
using System;
using System.Collections.ObjectModel;
using Telerik.Windows.Controls;

namespace MCManager.ViewModels.ConfigurationWizard
{
    class ConfigurationWizardBrakeViewModel : ViewModelBase
    {
        
        public ConfigurationWizardBrakeViewModel(MotionController motionController, Boolean DriveSetupDone) {
            _motionController = motionController;
            _brake = _motionController.ConfigHelper.BrakeSettings;
            _io = _motionController.ConfigHelper.IOSettings;
            // Without completed drive setup the stored settings are ignored. Every timing starts
            // at zero in constant-voltage mode, which leaves the full-release time enabled below,
            // since 0 is not 100.
            if (DriveSetupDone == false)
            {
                _delayBeforeRelease = 0;
                _delayAfterEnable = 0;
                _timeFullVoltage = 0;
                _voltagePercentRestTime = 0;
                _bIsVariableBrake = false;
            }
            else
            {
                // Int32.Parse and Double.Parse throw on text that is not a number, and the
                // exception escapes the constructor. After setup, DelayBefore and DelayAfter must
                // hold whole numbers and FullReleaseBrakeTime a decimal.
                _delayBeforeRelease = Int32.Parse(_brake.DelayBefore);
                _delayAfterEnable = Int32.Parse(_brake.DelayAfter);
                _timeFullVoltage = Double.Parse(_brake.FullReleaseBrakeTime);
                _voltagePercentRestTime = _brake.DutyCycle;
                // This is an exact, case-sensitive match: "Constant voltage" means a fixed brake
                // voltage, and any other mode string counts as variable.
                if (_brake.BrakeMode == "Constant voltage")
                {
                    _bIsVariableBrake = false;
                }
                else {
                    _bIsVariableBrake = true;
                }
            }

           
            _connectedToValues = new ObservableCollection<String>();
            String a = "";
            _connectedToValue = "";
            // Every output except those named "-" becomes a choice, in list order, and "GPO5" is
            // preselected when present. For example, names GPO1, -, GPO5 give the choices GPO1 and
            // GPO5, with GPO5 selected.
            for (int i = 0; i < _io.DigitalOutputs.Count; i++)
            {
               
                a = _io.DigitalOutputs[i].Name;
                if (a != "-")
                {
                    _connectedToValues.Add(a);
                    if (a == "GPO5")
                    {
                        _connectedToValue = "GPO5";
                    }
                }
            }

            // Falls back to the first listed output; with no usable outputs the selection stays
            // the empty string.
            if (_connectedToValue == "" && _connectedToValues.Count > 0)
            {
                _connectedToValue = _connectedToValues[0];
            }

            // A duty cycle of exactly 100 percent disables the separate full-voltage time field;
            // any other value, including 0, enables it.
            if (_voltagePercentRestTime == 100)
            {
                _bIsFullReleaseBreakTimeEnabled = false;
            }
            else
            {
                _bIsFullReleaseBreakTimeEnabled = true;
            }
        }

        #region Properties
        public Double DelayBeforeRelease
        {
            get
            {
                return _delayBeforeRelease;
            }
            set
            {
                _delayBeforeRelease = value;
                OnPropertyChanged("DelayBeforeRelease");
                if (FieldsChanged != null)
                    FieldsChanged(this, null);
            }
        }

        public Double DelayAfterEnable
        {
            get
            {
                return _delayAfterEnable;
            }
            set
            {
                _delayAfterEnable = value;
                OnPropertyChanged("DelayAfterEnable");
                if (FieldsChanged != null)
                    FieldsChanged(this, null);
            }
        }

        public Double TimeFullVoltage
        {
            get
            {
                return _timeFullVoltage;
            }
            set
            {
                _timeFullVoltage = value;
                OnPropertyChanged("TimeFullVoltage");
                if (FieldsChanged != null)
                    FieldsChanged(this, null);
            }
        }

        public Double VoltagePercentRestTime
        {
            get
            {
                return _voltagePercentRestTime;
            }
            // Recomputes the enable flag on every change, so the full-release time field follows
            // the duty cycle: 100 disables it and 99.5 enables it. The flag's own setter notifies
            // the view.
            set
            {
                _voltagePercentRestTime = value;
                if (value == 100)
                {
                    IsFullReleaseBreakTimeEnabled = false;
                }
                else {
                    IsFullReleaseBreakTimeEnabled = true;
                }

                OnPropertyChanged("VoltagePercentRestTime");
                if (FieldsChanged != null)
                    FieldsChanged(this, null);
            }
        }

        public ObservableCollection<string> ConnectedToValues
        {
            get
            {
                return _connectedToValues;
            }
            set
            {
                _connectedToValues = value;
                OnPropertyChanged("ConnectedToValues");
            }
        }
        public string ConnectedToValue
        {
            get
            {
                return _connectedToValue;
            }
            set
            {
                _connectedToValue = value;
                OnPropertyChanged("ConnectedToValue");
                if (FieldsChanged != null)
                    FieldsChanged(this, null);
            }
        }

        public ObservableCollection<String> BrakeModeValues
        {
            get
            {
                return _brake.BrakeModeValues;
            }
            set
            {
                _brake.BrakeModeValues = value;
                OnPropertyChanged("BrakeModeValues");
            }
        }
        public string BrakeMode
        {
            get
            {
                return _brake.BrakeMode;
            }
            // Writes the mode into the shared brake settings at once, then derives IsVariableBrake
            // with the same "Constant voltage" rule as the constructor.
            set
            {
                _brake.BrakeMode = value;
                if (value == "Constant voltage")
                {
                    IsVariableBrake = false;
                }
                else {
                    IsVariableBrake = true;
                }

                OnPropertyChanged("BrakeMode");
                OnPropertyChanged("IsVariableBrake");

                if (FieldsChanged != null)
                    FieldsChanged(this, null);
            }
        }

        /// <summary>
        /// Set only by the constructor and the BrakeMode setter; it does not raise FieldsChanged.
        /// </summary>
        public Boolean IsVariableBrake
        {
            get
            {
                return _bIsVariableBrake;
            }
            set
            {
                _bIsVariableBrake = value;
                OnPropertyChanged("IsVariableBrake");
            }
        }

        public Boolean IsFullReleaseBreakTimeEnabled
        {
            get
            {
                return _bIsFullReleaseBreakTimeEnabled;
            }
            set
            {
                _bIsFullReleaseBreakTimeEnabled = value;
                OnPropertyChanged("IsFullReleaseBreakTimeEnabled");
            }
        }


        #endregion

        private Double _delayBeforeRelease;
        private Double _delayAfterEnable;
        private Double _timeFullVoltage;
        private Double _voltagePercentRestTime;
        private ObservableCollection<String> _connectedToValues;
        private string _connectedToValue;
        private SettingsBrake _brake;
        private SettingsIO _io;
        private MotionController _motionController;
        private Boolean _bIsVariableBrake;
        private Boolean _bIsFullReleaseBreakTimeEnabled;

        /// <summary>
        /// Raised with null event data after each edit of a delay, time, duty cycle, output or
        /// brake mode, so listeners must not read the arguments.
        /// </summary>
        public event EventHandler FieldsChanged;
    }
}
