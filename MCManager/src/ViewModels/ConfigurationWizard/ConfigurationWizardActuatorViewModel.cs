/*
 * Holds the actuator choices for a configuration wizard step: the mechanical arrangement, the
 * operation mode, the brake and an unbalanced vertical load. It also derives a feedback
 * description and several visibility flags from those choices. The constructor sets fixed defaults
 * and, when asked, replaces them with the controller's stored motion, motor and brake settings. It
 * assigns those stored values through the property setters, so UpdateParameters reruns and the
 * derived flags stay in step. Setting CurrentElectroMechanical or Brake reruns UpdateParameters,
 * while setting UnbalancedVerticalLoad raises FieldsChanged.
 */
using MCManager.Models;
using MCManager.Models.Enums;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using Telerik.Windows.Controls;

namespace MCManager.ViewModels.ConfigurationWizard
{
    public class ConfigurationWizardActuatorViewModel : ViewModelBase
    {
        private MotionController _motionController;
        /// <summary>
        /// The constructor reads these two entries by position ([0] rotary, [1] linear), and
        /// UpdateParameters compares them as literal text, so reordering or renaming them must be
        /// matched in both places.
        /// </summary>
        private ObservableCollection<string> _electroMechanicalTypes;
        private string _currentElectroMechanical;
        private string _feedbackConfig;
        private ObservableCollection<string> _modeOperationTypes;
        private string _currentModeOperation;

        /// <summary>
        /// Derived by UpdateParameters: after each run that matches a known arrangement, exactly
        /// one of IsRotaryMotor, IsRotaryMotorBrake and IsLinearMotor is true.
        /// </summary>
        private bool _bIsRotaryMotor;
        private bool _bIsRotaryMotorBrake;
        private bool _bIsLinearMotor;
        private bool _bIsBrakeEnabled;

        private bool _bBrake;
        private bool _bUnbalancedVerticalLoad;
        /// <summary>
        /// Raised with null event args, and in this class only by the UnbalancedVerticalLoad
        /// setter.
        /// </summary>
        public event EventHandler FieldsChanged;
        public ConfigurationWizardActuatorViewModel(MotionController motionController, bool bLoadMotorValues)
        {
            _motionController = motionController;
            _electroMechanicalTypes = new ObservableCollection<string>() { "Rotary Motor with Rotary Load",
                                                                         "Linear Motor with Linear Load"
                                                                         };
            _currentElectroMechanical = "Rotary Motor with Rotary Load";
            this._feedbackConfig = "Rotary Feedback on Motor";

            this._modeOperationTypes = new ObservableCollection<string>() { "Position",
                                                                         "Velocity",
                                                                         "Torque"
                                                                         };
            this._currentModeOperation = "Position";

            // These defaults equal what UpdateParameters gives for a rotary arrangement without a
            // brake. That matters because field assignments skip the setters, so UpdateParameters
            // never runs here unless bLoadMotorValues is true.
            this._bIsRotaryMotor = true;
            this._bIsRotaryMotorBrake = false;
            this._bIsLinearMotor = false;
            this._bBrake = false;
            this._bIsBrakeEnabled = true;
            this._bUnbalancedVerticalLoad = false;
            if (bLoadMotorValues)
            {
                // An operation mode other than the three profile modes keeps the default
                // "Position".
                switch (_motionController.ConfigHelper.MotionSettings.OperationMode)
                {
                    case OperationMode.ProfilePosition:
                        this.CurrentModeOperation = "Position";
                        break;
                    case OperationMode.ProfileTorque:
                        this.CurrentModeOperation = "Torque";
                        break;
                    case OperationMode.ProfileVelocity:
                        this.CurrentModeOperation = "Velocity";
                        break;
                }
                // Assigning through the property runs UpdateParameters. A motor type that is in
                // neither group keeps the rotary default.
                switch (_motionController.ConfigHelper.MotorSettings.MotorType)
                {
                    case MotorTypes.LinearBrushlessAC:
                    case MotorTypes.LinearBrushlessDC:
                    case MotorTypes.LinearBrushedDC:
                    case MotorTypes.LinearVoiceCoil:
                        CurrentElectroMechanical = ElectroMechanicalTypes[1];
                        break;
                    case MotorTypes.RotaryBrushlessAC:
                    case MotorTypes.RotaryBrushlessDC:
                    case MotorTypes.RotaryBrushedDC:
                    case MotorTypes.RotaryVoiceCoil:
                    case MotorTypes.Stepper:
                        CurrentElectroMechanical = ElectroMechanicalTypes[0];
                        break;
                }
                // Brake is set last, so its UpdateParameters run sees the arrangement loaded
                // above. For example, a linear motor with a brake available ends with Brake true,
                // but the linear branch still sets IsBrakeEnabled and IsRotaryMotorBrake to false.
                this.Brake = _motionController.ConfigHelper.BrakeSettings.getBoolValueFromAvailableBrake(_motionController.ConfigHelper.BrakeSettings.IsBrakeAvailable);                
            }
        }

        public MotionController MotionController
        {
            get
            {
                return _motionController;
            }
            set
            {
                _motionController = value;
                OnPropertyChanged("MotionController");
            }
        }

        public ObservableCollection<string> ElectroMechanicalTypes
        {
            get
            {
                return this._electroMechanicalTypes;
            }
            set
            {
                this._electroMechanicalTypes = value;
                this.OnPropertyChanged("ElectroMechanicalTypes");
            }
        }

        /// <summary>
        /// Computed again on every read, with no change notification. It is Visible only when at
        /// least one digital output exists and the drive reports a brake.
        /// </summary>
        public Visibility IsBrakeAvailable
        {
            get
            {
                if (this._motionController.ConfigHelper.IOSettings.DigitalOutputs.Count > 0 && this._motionController.Node.DriveCapabilities.HasBrake)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// The setter notifies first and then reruns UpdateParameters, so the feedback text and
        /// motor flags follow the new arrangement.
        /// </summary>
        public string CurrentElectroMechanical
        {
            get
            {
                return this._currentElectroMechanical;
            }
            set
            {
                this._currentElectroMechanical = value;
                this.OnPropertyChanged("CurrentElectroMechanical");
                this.UpdateParameters();
            }
        }

        public string FeedbackConfig
        {
            get
            {
                return this._feedbackConfig;
            }
            set
            {
                this._feedbackConfig = value;
                this.OnPropertyChanged("FeedbackConfig");
            }
        }

        public ObservableCollection<string> ModeOperationTypes
        {
            get
            {
                return _modeOperationTypes;
            }
            set
            {
                _modeOperationTypes = value;
                OnPropertyChanged("ModeOperationTypes");
            }
        }

        /// <summary>
        /// Changing the mode only notifies bindings; it neither reruns UpdateParameters nor raises
        /// FieldsChanged.
        /// </summary>
        public string CurrentModeOperation
        {
            get { return _currentModeOperation; }
            set
            {
                _currentModeOperation = value;
                OnPropertyChanged("CurrentModeOperation");
            }
        }

        /// <summary>
        /// The setter reruns UpdateParameters, but the brake value changes the flags only in the
        /// rotary arrangement.
        /// </summary>
        public bool Brake
        {
            get
            {
                return this._bBrake;
            }
            set
            {
                this._bBrake = value;
                this.OnPropertyChanged("Brake");
                this.UpdateParameters();
            }
        }

        public bool UnbalancedVerticalLoad
        {
            get
            {
                return this._bUnbalancedVerticalLoad;
            }
            set
            {
                this._bUnbalancedVerticalLoad = value;
                this.OnPropertyChanged("UnbalancedVerticalLoad");
                if (FieldsChanged != null)
                {
                    FieldsChanged(this, null);
                }
            }
        }

        public bool IsRotaryMotor
        {
            get { return _bIsRotaryMotor; }
            set
            {
                _bIsRotaryMotor = value;
                OnPropertyChanged("IsRotaryMotor");
            }
        }

        public bool IsRotaryMotorBrake
        {
            get { return _bIsRotaryMotorBrake; }
            set
            {
                _bIsRotaryMotorBrake = value;
                OnPropertyChanged("IsRotaryMotorBrake");
            }
        }

        public bool IsLinearMotor
        {
            get { return _bIsLinearMotor; }
            set
            {
                _bIsLinearMotor = value;
                OnPropertyChanged("IsLinearMotor");
            }
        }

        public bool IsBrakeEnabled
        {
            get { return _bIsBrakeEnabled; }
            set
            {
                _bIsBrakeEnabled = value;
                OnPropertyChanged("IsBrakeEnabled");
            }
        }

        /// <summary>
        /// Recomputes FeedbackConfig, IsBrakeEnabled and the three motor flags from
        /// CurrentElectroMechanical and Brake. A string that matches neither case leaves all of
        /// them unchanged.
        /// </summary>
        private void UpdateParameters()
        {
            string currentElectroMechanical = this.CurrentElectroMechanical;
            switch (currentElectroMechanical)
            {
                case "Rotary Motor with Rotary Load":
                    this.FeedbackConfig = "Rotary Feedback on Motor";
                    this.IsBrakeEnabled = true;
                    // With a brake, the rotary case switches to its brake variant:
                    // IsRotaryMotorBrake becomes true and IsRotaryMotor false.
                    if (this.Brake)
                    {
                        this.IsRotaryMotor = false;
                        this.IsRotaryMotorBrake = true;
                        this.IsLinearMotor = false;                        
                    }
                    else
                    {
                        this.IsRotaryMotor = true;
                        this.IsRotaryMotorBrake = false;
                        this.IsLinearMotor = false;
                    }
                    break;
                case "Linear Motor with Linear Load":
                    this.FeedbackConfig = "Linear Feedback on Motor";
                    this.IsRotaryMotor = false;
                    this.IsRotaryMotorBrake = false;
                    this.IsLinearMotor = true;
                    // In the linear arrangement the brake option is disabled whatever Brake holds,
                    // and Brake itself keeps its value.
                    this.IsBrakeEnabled = false;
                    break;
            }
        }
    }
}
