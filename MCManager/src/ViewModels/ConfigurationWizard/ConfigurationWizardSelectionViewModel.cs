/*
 * Tracks which feedback sensor types the user has selected in a configuration wizard step, and
 * which types the motion controller offers. The constructor can preselect flags from the
 * controller's current commutation, reference, position and velocity sensors, then builds a
 * SettingsFeedbacks from the controller and derives the availability flags from its position and
 * velocity value lists. Selection setters clear selections that conflict with a newly chosen
 * sensor, then raise FieldsChanged and PropertyChanged. Setting IsStepper recomputes availability
 * so that only the digital encoder is offered among the flags it governs.
 */
using System;
using System.Collections.ObjectModel;
using MCManager.Models;
using MCManager.Models.Enums;

namespace MCManager.ViewModels.ConfigurationWizard
{
    public class ConfigurationWizardSelectionViewModel : Telerik.Windows.Controls.ViewModelBase
    {
        /// <summary>
        /// Supplies the lists of position and velocity sensor values that CheckFeedbackAvailability
        /// turns into the Has flags; it is created after any preselection, and the selection
        /// setters never read it.
        /// </summary>
        private SettingsFeedbacks _feedbacks;

        /// <summary>
        /// Selection state behind the Is properties; several pairs exclude each other through the
        /// setters.
        /// </summary>
        private bool _isDigitalEncoder;
        private bool _isDigitalHalls;
        private bool _isAnalogHalls;
        private bool _isSinCos;
        private bool _isSSI;
        private bool _isAnalogSignal;
        private bool _isTachometer;
        private bool _isPWM;
        private bool _isPanasonic;

        /// <summary>
        /// Availability state behind the Has properties, which report which sensor types can be
        /// chosen.
        /// </summary>
        private bool _bHasDigitalEncoder;
        private bool _bHasDigitalHalls;
        private bool _bHasAnalogHalls;
        private bool _bHasSinCos;
        private bool _bHasSSI;
        private bool _bHasAnalogSignal;
        private bool _bHasTachometer;
        private bool _bHasPanasonic;
        /// <summary>
        /// Backing field for IsStepper; CheckFeedbackAvailability reads it directly.
        /// </summary>
        private bool _bIsStepper;

        public event EventHandler FieldsChanged;

        public ConfigurationWizardSelectionViewModel(MotionController motionController, bool bLoadMotorValues)
        {
            // The calls run in this order and each one only sets a flag to true, so a later sensor
            // overrides a conflicting earlier one. Example: commutation sensor AnalogHalls, then
            // position sensor DigitalEncoder ends with IsDigitalEncoder true and IsAnalogHalls
            // false.
            if (bLoadMotorValues)
            {
                SetViewByPositionFeedback(motionController.ConfigHelper.CommutationSettings.CommutationSensor);
                SetViewByPositionFeedback(motionController.ConfigHelper.CommutationSettings.ReferenceSensor);
                SetViewByPositionFeedback(motionController.ConfigHelper.FeedbacksSettings.PositionSensor);
                SetViewByVelocityFeedback(motionController.ConfigHelper.FeedbacksSettings.VelocitySensor);
            }
            _feedbacks = new SettingsFeedbacks(motionController);
            // Runs with _bIsStepper still false here, so availability at this point comes only
            // from the controller's value lists.
            CheckFeedbackAvailability();
        }

        /// <summary>
        /// Only DigitalHalls and Tachometer map to a flag; any other velocity value leaves the
        /// selection unchanged.
        /// </summary>
        private void SetViewByVelocityFeedback(VelocityFeedbacks feedback)
        {
            switch (feedback)
            {
                case VelocityFeedbacks.DigitalHalls:
                    IsDigitalHalls = true;
                    break;
                case VelocityFeedbacks.Tachometer:
                    IsTachometer = true;
                    break;
            }
        }

        /// <summary>
        /// Sets at most one flag and never clears one directly; None, Resolver, Sensorless and
        /// Simulated leave every flag as it was.
        /// </summary>
        private void SetViewByPositionFeedback(PositionFeedbacks feedback)
        {
            switch (feedback)
            {
                case PositionFeedbacks.AnalogHalls:
                    IsAnalogHalls = true;
                    break;
                case PositionFeedbacks.DigitalEncoder:
                    IsDigitalEncoder = true;
                    break;
                case PositionFeedbacks.SinCos:
                    IsSinCos = true;
                    break;
                case PositionFeedbacks.DigitalHalls:
                    IsDigitalHalls = true;
                    break;
                case PositionFeedbacks.SSIAbsoluteEncoder:
                    IsSSI = true;
                    break;
                case PositionFeedbacks.PWMSignal:
                    IsPWM = true;
                    break;
                case PositionFeedbacks.AnalogSignal:
                    IsAnalogSignal = true;
                    break;
                case PositionFeedbacks.Panasonic:
                    IsPanasonic = true;
                    break;
                case PositionFeedbacks.None:
                case PositionFeedbacks.Resolver:
                case PositionFeedbacks.Sensorless:
                case PositionFeedbacks.Simulated:
                    break;
            }
        }

        /// <summary>
        /// Exclusive with SinCos and AnalogHalls when set to true.
        /// </summary>
        public bool IsDigitalEncoder
        {
            get { return _isDigitalEncoder; }
            set
            {
                _isDigitalEncoder = value;
                // The cascade only runs for true. Each cleared property receives false, which
                // starts no further cascade, so the setters cannot recurse endlessly.
                if (value)
                {
                    IsSinCos = false;
                    IsAnalogHalls = false;
                }
                // Fires on every assignment, even if the value is unchanged, and passes null as
                // the event arguments.
                if (FieldsChanged != null)
                {
                    FieldsChanged(this, null);
                }
                OnPropertyChanged("IsDigitalEncoder");
            }
        }

        /// <summary>
        /// Excludes AnalogHalls when selected; it does not clear the encoder or SinCos flags.
        /// </summary>
        public bool IsDigitalHalls
        {
            get { return _isDigitalHalls; }
            set
            {
                _isDigitalHalls = value;
                if (value)
                {
                    IsAnalogHalls = false;
                }
                if (FieldsChanged != null)
                {
                    FieldsChanged(this, null);
                }
                OnPropertyChanged("IsDigitalHalls");
            }
        }

        /// <summary>
        /// Tachometer and AnalogSignal exclude each other.
        /// </summary>
        public bool IsTachometer
        {
            get { return _isTachometer; }
            set
            {
                _isTachometer = value;
                if (value)
                {
                    IsAnalogSignal = false;
                }
                if (FieldsChanged != null)
                {
                    FieldsChanged(this, null);
                }
                OnPropertyChanged("IsTachometer");
            }
        }

        /// <summary>
        /// The widest exclusion. Selecting analog halls clears SinCos, DigitalHalls and
        /// DigitalEncoder, so FieldsChanged fires four times in total: once for each cleared
        /// property and once for this one.
        /// </summary>
        public bool IsAnalogHalls
        {
            get { return _isAnalogHalls; }
            set
            {
                _isAnalogHalls = value;
                if (value)
                {
                    IsSinCos = false;
                    IsDigitalHalls = false;
                    IsDigitalEncoder = false;
                }
                if (FieldsChanged != null)
                {
                    FieldsChanged(this, null);
                }
                OnPropertyChanged("IsAnalogHalls");
            }
        }

        /// <summary>
        /// Exclusive with DigitalEncoder and AnalogHalls, mirroring IsDigitalEncoder.
        /// </summary>
        public bool IsSinCos
        {
            get { return _isSinCos; }
            set
            {
                _isSinCos = value;
                if (value)
                {
                    IsDigitalEncoder = false;
                    IsAnalogHalls = false;
                }
                if (FieldsChanged != null)
                {
                    FieldsChanged(this, null);
                }
                OnPropertyChanged("IsSinCos");
            }
        }

        /// <summary>
        /// Clears no other selection, so it can be combined with any sensor.
        /// </summary>
        public bool IsSSI
        {
            get { return _isSSI; }
            set
            {
                _isSSI = value;
                if (FieldsChanged != null)
                {
                    FieldsChanged(this, null);
                }
                OnPropertyChanged("IsSSI");
            }
        }

        /// <summary>
        /// Counterpart of IsTachometer: selecting it clears the tachometer.
        /// </summary>
        public bool IsAnalogSignal
        {
            get { return _isAnalogSignal; }
            set
            {
                _isAnalogSignal = value;
                if (value)
                {
                    IsTachometer = false;
                }
                if (FieldsChanged != null)
                {
                    FieldsChanged(this, null);
                }
                OnPropertyChanged("IsAnalogSignal");
            }
        }

        /// <summary>
        /// Clears no other selection. No availability flag exists for it, so
        /// CheckFeedbackAvailability never affects it.
        /// </summary>
        public bool IsPWM
        {
            get { return _isPWM; }
            set
            {
                _isPWM = value;
                if (FieldsChanged != null)
                {
                    FieldsChanged(this, null);
                }
                OnPropertyChanged("IsPWM");
            }
        }

        /// <summary>
        /// Clears no other selection.
        /// </summary>
        public bool IsPanasonic
        {
            get { return _isPanasonic; }
            set
            {
                _isPanasonic = value;
                if (FieldsChanged != null)
                {
                    FieldsChanged(this, null);
                }
                OnPropertyChanged("IsPanasonic");
            }
        }

        /// <summary>
        /// The Has setters raise only PropertyChanged, not FieldsChanged, so listeners to
        /// FieldsChanged see only selection changes.
        /// </summary>
        public bool HasDigitalEncoder
        {
            get { return _bHasDigitalEncoder; }
            set
            {
                _bHasDigitalEncoder = value;
                OnPropertyChanged("HasDigitalEncoder");
            }
        }

        public bool HasDigitalHalls
        {
            get { return _bHasDigitalHalls; }
            set
            {
                _bHasDigitalHalls = value;
                OnPropertyChanged("HasDigitalHalls");
            }
        }

        public bool HasAnalogHalls
        {
            get { return _bHasAnalogHalls; }
            set
            {
                _bHasAnalogHalls = value;
                OnPropertyChanged("HasAnalogHalls");
            }
        }

        public bool HasSinCos
        {
            get { return _bHasSinCos; }
            set
            {
                _bHasSinCos = value;
                OnPropertyChanged("HasSinCos");
            }
        }

        public bool HasSSI
        {
            get { return _bHasSSI; }
            set
            {
                _bHasSSI = value;
                OnPropertyChanged("HasSSI");
            }
        }

        public bool HasTachometer
        {
            get { return _bHasTachometer; }
            set
            {
                _bHasTachometer = value;
                OnPropertyChanged("HasTachometer");
            }
        }

        public bool HasAnalogSignal
        {
            get { return _bHasAnalogSignal; }
            set
            {
                _bHasAnalogSignal = value;
                OnPropertyChanged("HasAnalogSignal");
            }
        }

        public bool HasPanasonic
        {
            get { return _bHasPanasonic; }
            set
            {
                _bHasPanasonic = value;
                OnPropertyChanged("HasPanasonic");
            }
        }

        /// <summary>
        /// Each assignment re-runs the availability check before notifying, so bound views see the
        /// stepper restrictions applied.
        /// </summary>
        public bool IsStepper
        {
            get { return _bIsStepper; }
            set
            {
                _bIsStepper = value;
                CheckFeedbackAvailability();
                OnPropertyChanged("IsStepper");
            }
        }

        /// <summary>
        /// Raises a Has flag to true for each matching value found in the controller's lists. Flags
        /// are never lowered here except in the stepper branch, so a flag that is already true
        /// stays true when its value is absent from the list.
        /// </summary>
        private void CheckFeedbackAvailability()
        {
            ObservableCollection<PositionFeedbacks> positionSensorValues = _feedbacks.PositionSensorValues;
            ObservableCollection<VelocityFeedbacks> velocitySensorValues = _feedbacks.VelocitySensorValues;

            if (positionSensorValues.Contains(PositionFeedbacks.DigitalEncoder))
            {
                HasDigitalEncoder = true;
            }
            // DigitalHalls availability is taken from the position list only; the velocity list is
            // consulted only for the tachometer.
            if (positionSensorValues.Contains(PositionFeedbacks.DigitalHalls))
            {
                HasDigitalHalls = true;
            }
            if (positionSensorValues.Contains(PositionFeedbacks.AnalogHalls))
            {
                HasAnalogHalls = true;
            }
            if (positionSensorValues.Contains(PositionFeedbacks.SinCos))
            {
                HasSinCos = true;
            }
            if (positionSensorValues.Contains(PositionFeedbacks.SSIAbsoluteEncoder))
            {
                HasSSI = true;
            }
            if (positionSensorValues.Contains(PositionFeedbacks.AnalogSignal))
            {
                HasAnalogSignal = true;
            }
            if (positionSensorValues.Contains(PositionFeedbacks.Panasonic))
            {
                HasPanasonic = true;
            }
            // Tachometer is the only flag driven by the velocity sensor list.
            if (velocitySensorValues.Contains(VelocityFeedbacks.Tachometer))
            {
                HasTachometer = true;
            }

            // Applied after the list checks so that it overrides them. The digital encoder is
            // forced on even if the controller does not list it, and HasPanasonic is left as the
            // lists set it.
            if (_bIsStepper)
            {
                HasDigitalEncoder = true;
                HasDigitalHalls = false;
                HasAnalogHalls = false;
                HasSinCos = false;
                HasSSI = false;
                HasAnalogSignal = false;
                HasTachometer = false;
            }
        }
    }
}
