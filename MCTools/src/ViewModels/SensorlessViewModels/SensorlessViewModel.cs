using MCLIB_NET;
using MCManager;
using MCManager.Models;
using MCManager.Models.Enums;
using System;
using System.Windows;
using Telerik.Windows.Controls;

namespace MCTools.ViewModels.SensorlessViewModels
{
    /// <summary>
    /// Decides which sensorless tuning views are visible and saves, then restores, the signal,
    /// command source and motion settings that tuning changes.
    /// </summary>
    class SensorlessViewModel : ViewModelBase
    {
        private MotionController _motionController;

        private Visibility _velocityVisibility = Visibility.Collapsed;
        private Visibility _torqueVisibility = Visibility.Collapsed;

        private double _bSignalAmplitude;
        private double _bSignalFrequency;
        private InternalGeneratorFunctionType _bSignalFunctionType;

        private OperationMode _bOperationMode;
        private Byte _bInterpolationPeriod;
        private decimal _bInterpolationPeriodIndex;

        private CommandSources _bCommandSource;

        /// <summary>
        /// Set when Load has saved all the values above.
        /// </summary>
        private bool _settingsLoaded;
        public SensorlessViewModel()
        {
        }

        public MotionController MotionController
        {
            get { return _motionController; }
            set { _motionController = value; }
        }

        /// <summary>
        /// Must run after MotionController is set, or every access throws and the error is shown,
        /// so nothing is saved and Unload writes nothing back.
        /// </summary>
        public void Load()
        {
            try
            {

                // The drive is disabled before settings are read so that nothing moves while the
                // tuning views come up.
                _motionController.setStateMachine(EStateMachineStatusManaged.ValueSwitchOnDisabled, true);

                UpdateSupportedModes();

                // These saved values are what Unload writes back, once all of them are saved.
                _bSignalAmplitude = _motionController.ConfigHelper.SourcesSettings.ISignalAmplitude;
                _bSignalFrequency = _motionController.ConfigHelper.SourcesSettings.ISignalFrequencyReal;
                _bSignalFunctionType = _motionController.ConfigHelper.SourcesSettings.ISignalFunctionType;

                _bOperationMode = _motionController.ConfigHelper.MotionSettings.OperationMode;
                _bInterpolationPeriod = _motionController.ConfigHelper.MotionSettings.InterpolationPeriod;
                _bInterpolationPeriodIndex = _motionController.ConfigHelper.MotionSettings.InterpolationPeriodIndex;

                _bCommandSource = _motionController.ConfigHelper.SourcesSettings.CommandSource;
                _settingsLoaded = true;
            }
            catch (Exception ex)
            {
                MCManagerClass.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Runs the same disable step as Load and then writes back the saved values, when Load saved
        /// them all. Any failure stops the remaining writes and is shown.
        /// </summary>
        public void Unload()
        {
            try
            {

                // The drive is disabled first so the restored settings are not applied to a
                // running motor.
                _motionController.setStateMachine(EStateMachineStatusManaged.ValueSwitchOnDisabled, true);

                // Nothing is written back when Load failed, since some saved values would still be
                // at their defaults.
                if (_settingsLoaded)
                {
                    // The source values are all set before the CMD_SOURCES write, which sends the
                    // whole category in one go.
                    _motionController.ConfigHelper.SourcesSettings.ISignalAmplitude = _bSignalAmplitude;
                    _motionController.ConfigHelper.SourcesSettings.ISignalFrequencyReal = _bSignalFrequency;
                    _motionController.ConfigHelper.SourcesSettings.ISignalFunctionType = _bSignalFunctionType;
                    _motionController.ConfigHelper.SourcesSettings.CommandSource = _bCommandSource;
                    CategoryHelper.WriteParametersOfCategory(Category.CommandSource, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.CommandSource, _motionController));

                    // The motion values are sent with the Motion category, so they must be set
                    // before that write.
                    _motionController.ConfigHelper.MotionSettings.OperationMode = _bOperationMode;
                    _motionController.ConfigHelper.MotionSettings.InterpolationPeriod = _bInterpolationPeriod;
                    _motionController.ConfigHelper.MotionSettings.InterpolationPeriodIndex = _bInterpolationPeriodIndex;
                    CategoryHelper.WriteParametersOfCategory(Category.Motion, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.Motion, _motionController));
                }

                //Reset Modes Of Operation
                _motionController.writeMCObjectToNetworkConfirmed("0x2C55", "0x01", "0x1");
            }
            catch (Exception ex)
            {
                MCManagerClass.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Visibility only ever changes from Collapsed to Visible here, so calling Load again never
        /// hides a view that was shown.
        /// </summary>
        private void UpdateSupportedModes()
        {
            Boolean _bTorqueVisibility = false;
            Boolean _bVelocityVisibility = false;

            MotorTypes _MotorType;
            VelocityFeedbacks _VelocityType;

            Boolean _bInterpolation;
            Boolean _bGeneric;
            Boolean _bPositionGeneric;

            // Stepper types and any unlisted type both count as not generic. Only GENERIC turns on
            // the generic motor path.
            _MotorType = _motionController.ConfigHelperSync.MotorSettings.MotorType;
            switch (_MotorType)
            {
                // These Values are Stepper Types
                case MotorTypes.Stepper:
                    _bGeneric = false;
                    break;

                case MotorTypes.Generic:
                    _bGeneric = true;
                    break;

                default:
                    _bGeneric = false;
                    break;
            }

            _VelocityType = _motionController.ConfigHelperSync.FeedbacksSettings.VelocitySensor;
            // This is a plain string comparison, so any value other than exactly "Yes" counts as
            // no interpolation.
            _bInterpolation = _motionController.ConfigHelperSync.LoopsConfigSettings.VelocityModeUsePositionLoopValue == "Yes";
            _bPositionGeneric = _motionController.ConfigHelperSync.FeedbacksSettings.PositionSensor == PositionFeedbacks.None;

            // Each mode counts only when the node lists it as supported. Modes with an empty case
            // have no effect on visibility.
            foreach (EDriveModesManaged Modes in Enum.GetValues(typeof(EDriveModesManaged)))
            {

                if (_motionController.Node.DriveCapabilities.SupportedDriveModes.Contains(Modes) == true)
                {

                    switch (Modes)
                    {
                        // Illegal Mode, does not exist or is not supported
                        case EDriveModesManaged.ERROR_MODE:
                            break;

                        // No command is Transmitter to the Drive
                        case EDriveModesManaged.NO_COMMAND:
                            break;

                        // Clears all Settings
                        case EDriveModesManaged.VENDOR_SPECIFIC_RESET:
                            break;

                        // Linear Ramp Mode
                        case EDriveModesManaged.RAMP_MODE:
                            break;

                        // Continues Sinus Mode
                        case EDriveModesManaged.CONTINUES_SINUS:
                            break;

                        // Repeting Sequence for Identification
                        case EDriveModesManaged.IDENTIFICATION:
                            break;

                        // Repeating Set/Reset of Integrals for Autotuning
                        case EDriveModesManaged.AUTO_TUNE:
                            break;

                        // Internal Refernce Generator Mode
                        case EDriveModesManaged.REFERENCE_GENERATOR_MODE:
                            break;

                        // Student Mode
                        case EDriveModesManaged.STUDENT_MODE:
                            break;

                        // Runs the Current Loop only as Open Loop
                        case EDriveModesManaged.CURRENT_MODE:

                            // Torque tuning is offered for any motor type except GENERIC.
                            if (_bGeneric == false)
                            {

                                _bTorqueVisibility = true;
                            }

                            break;

                        // Runs Profile Velocity
                        case EDriveModesManaged.PROFILE_VELOCITY:

                            // Runs in Opern Loop Genereic Mode no Velocity Sensor is Allowed
                            if ((_bGeneric == false) && (_VelocityType != VelocityFeedbacks.None))
                            {

                                // Velocity tuning is hidden when the position sensor is generic
                                // and either interpolation is on, or interpolation is off with a
                                // Hall velocity sensor.
                                if (!((_bInterpolation == false) && (_VelocityType == VelocityFeedbacks.DigitalHalls) && (_bPositionGeneric == true))
                                    && !((_bInterpolation == true) && (_bPositionGeneric == true)))
                                {

                                    _bVelocityVisibility = true;
                                }
                            }

                            break;

                        // Runs Profile Position
                        case EDriveModesManaged.PROFILE_POSITION:
                            break;

                        default:

                            break;
                    }
                }
            }

            if (_bTorqueVisibility == true)
            {

                TorqueVisibility = Visibility.Visible;
            }

            if (_bVelocityVisibility == true)
            {

                VelocityVisibility = Visibility.Visible;
            }
        }

        public Visibility VelocityVisibility
        {
            get { return _velocityVisibility; }
            set
            {
                _velocityVisibility = value;
                OnPropertyChanged(nameof(VelocityVisibility));
            }
        }

        public Visibility TorqueVisibility
        {
            get { return _torqueVisibility; }
            set
            {
                _torqueVisibility = value;
                OnPropertyChanged(nameof(TorqueVisibility));
            }
        }
    }
}
