/*
 * Saves controller settings around a guided tuning session and decides which of the position,
 * velocity and torque tuning panels to show. Load first puts the state machine into
 * switch-on-disabled. It then sets panel visibility from the motor type, the feedback sensors and
 * the node's supported drive modes, and copies the signal generator, motion and command source
 * settings into private fields. Unload sets switch-on-disabled again, assigns those copies back
 * through ConfigHelper, writes the CommandSource and Motion categories, and ends with one
 * confirmed object write. The _settingsLoaded flag links the two, so values are restored only
 * after a Load that got through every read.
 */
using MCManager;
using System;
using Telerik.Windows.Controls;

namespace GuidedTuning.ViewModels
{
    using MCLIB_NET;
    using MCManager.Models;
    using MCManager.Models.Enums;
    using System.Windows;

    public class GuidedTuningViewModel : ViewModelBase
    {
        /// <summary>
        /// Controller whose settings are read and written; it is only assigned through
        /// MotionController, and Load, Unload and UpdateSupportedModes all dereference it.
        /// </summary>
        private MotionController _motionController;

        /// <summary>
        /// All three panel visibilities start Collapsed; in this class only UpdateSupportedModes
        /// changes them, and only ever to Visible.
        /// </summary>
        private Visibility _positionVisibility = Visibility.Collapsed;
        private Visibility _velocityVisibility = Visibility.Collapsed;
        private Visibility _torqueVisibility = Visibility.Collapsed;

        /// <summary>
        /// Internal generator amplitude, frequency and function type as read by Load, assigned back
        /// by Unload.
        /// </summary>
        private double _bSignalAmplitude;
        private double _bSignalFrequency;
        private InternalGeneratorFunctionType _bSignalFunctionType;

        /// <summary>
        /// Motion settings copies taken by Load and written back as one Motion category write in
        /// Unload.
        /// </summary>
        private OperationMode _bOperationMode;
        private byte _bInterpolationPeriod;
        private decimal _bInterpolationPeriodIndex;

        /// <summary>
        /// Command source copy, restored together with the generator values before the
        /// CommandSource category write.
        /// </summary>
        private CommandSources _bCommandSource;

        /// <summary>
        /// Set when Load has taken all the copies above.
        /// </summary>
        private bool _settingsLoaded;
        
        /// <summary>
        /// Nothing is read here; the controller arrives later through the MotionController
        /// property.
        /// </summary>
        public GuidedTuningViewModel()
        {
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
            }
        }
        /// <summary>
        /// MotionController has to be set before this runs. A failure is shown to the user, and
        /// Unload then writes none of the copies back.
        /// </summary>
        public void Load()
        {
            try
            {
                // Switch-on-disabled is requested before anything is read, the same call Unload
                // begins with.
                _motionController.setStateMachine(EStateMachineStatusManaged.ValueSwitchOnDisabled, true);
                // Visibility is decided before any copy is taken, so a failure here leaves every
                // copy untouched and _settingsLoaded false.
                UpdateSupportedModes();
                
                // If any of these reads throws, the fields after it keep their earlier values and
                // the flag below is never set, so Unload skips all of them.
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
                // The error is shown and not rethrown, so the caller continues as though Load
                // returned normally.
                MCManagerClass.ShowError(_motionController, ex.Message);
            }

        }

        /// <summary>
        /// Restores the values captured by Load; after a failed Load it writes none of them.
        /// </summary>
        public void Unload()
        {
            try
            {
                // Runs even after a failed Load, so the drive is always asked for
                // switch-on-disabled before any write.
                _motionController.setStateMachine(EStateMachineStatusManaged.ValueSwitchOnDisabled, true);

                // Nothing is written back when Load failed, since some copies would still be at
                // their defaults.
                if (_settingsLoaded)
                {
                    // All four source values are assigned before the one CommandSource category
                    // write that follows.
                    _motionController.ConfigHelper.SourcesSettings.ISignalAmplitude = _bSignalAmplitude;
                    _motionController.ConfigHelper.SourcesSettings.ISignalFrequencyReal = _bSignalFrequency;
                    _motionController.ConfigHelper.SourcesSettings.ISignalFunctionType = _bSignalFunctionType;
                    _motionController.ConfigHelper.SourcesSettings.CommandSource = _bCommandSource;

                    // The category info is built for the same category and controller as the first
                    // argument, with the flags passed as false, false, true, matching the Motion
                    // write below.
                    CategoryHelper.WriteParametersOfCategory(Category.CommandSource, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.CommandSource, _motionController));

                    // Same pattern for the Motion category: assign all three motion fields, then
                    // write the category once.
                    _motionController.ConfigHelper.MotionSettings.OperationMode = _bOperationMode;
                    _motionController.ConfigHelper.MotionSettings.InterpolationPeriod = _bInterpolationPeriod;
                    _motionController.ConfigHelper.MotionSettings.InterpolationPeriodIndex = _bInterpolationPeriodIndex;
                
                    CategoryHelper.WriteParametersOfCategory(Category.Motion, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.Motion, _motionController));
                }

                // Written with confirmation after both categories are restored, and also when Load
                // failed; the object and value are kept exactly as given.
                _motionController.writeMCObjectToNetworkConfirmed("0x2C55", "0x01", "0x1");
            }
            catch (Exception ex)
            {
                // Any exception stops the sequence at that point; for example, a failing
                // CommandSource write skips the Motion restore and the confirmed object write.
                MCManagerClass.ShowError(_motionController, ex.Message);
            }
        }

        /// <summary>
        /// Sets which panels are shown. For example, a stepper motor sets bStep, so none of the
        /// three flags can turn on and all panels stay Collapsed. A rotary brushless motor with a
        /// position sensor, on a node that supports CYCLIC_SYNC_POSITION, makes the position panel
        /// visible.
        /// </summary>
        private void UpdateSupportedModes()
        {
            Boolean bPosition = false;
            Boolean bTorque = false;
            Boolean bVelocity = false;

            Boolean bStep = false;

            // Only Stepper marks a step motor; every other type, including any not listed, reaches
            // bStep = false.
            switch (_motionController.ConfigHelperSync.MotorSettings.MotorType)
            {
                case MotorTypes.RotaryBrushlessDC:
                case MotorTypes.RotaryBrushlessAC:
                    bStep = false;
                    break;
                case MotorTypes.Stepper:
                    bStep = true;
                    break;
                case MotorTypes.LinearBrushlessAC:
                case MotorTypes.LinearBrushlessDC:
                default:
                    bStep = false;
                    break;
            }

            VelocityFeedbacks tmpVelocitySensors;
            Boolean velocityPosition;
            Boolean noPositionSensor;

            // Read through ConfigHelperSync, while Load's copies come from ConfigHelper.
            tmpVelocitySensors = _motionController.ConfigHelperSync.FeedbacksSettings.VelocitySensor;
            // Compared with the exact string "Yes"; any other text, including a different case,
            // counts as not using the position loop.
            velocityPosition = (_motionController.ConfigHelperSync.LoopsConfigSettings.VelocityModeUsePositionLoopValue == "Yes");
            noPositionSensor = (_motionController.ConfigHelperSync.FeedbacksSettings.PositionSensor == PositionFeedbacks.None);

            // Walks every enum value but acts only on modes the node reports, so an unsupported
            // mode never enables a panel.
            foreach (EDriveModesManaged tmpMode in (EDriveModesManaged[])Enum.GetValues(typeof(EDriveModesManaged)))
            {
                if (_motionController.Node.DriveCapabilities.SupportedDriveModes.Contains(tmpMode))
                {
                    switch (tmpMode)
                    {
                        // These supported modes enable no panel.
                        case EDriveModesManaged.CURRENT_MODE:
                        case EDriveModesManaged.NO_COMMAND:
                        case EDriveModesManaged.ACCELERATION_MODE:
                        case EDriveModesManaged.CLOCK_DIRECTION_MODE:
                        case EDriveModesManaged.CLOCK_DIRECTION_MULTIPLIER_DIVIDER_ACCELERATION_MODE:
                        case EDriveModesManaged.CLOCK_DIRECTION_MULTIPLIER_DIVIDER_MODE:
                        case EDriveModesManaged.INTERPOLATED_POSITION:
                        case EDriveModesManaged.PROFILE_POSITION:
                        case EDriveModesManaged.PROFILE_VELOCITY:
                            break;
                        case EDriveModesManaged.CYCLIC_SYNC_POSITION:
                            // The position panel needs both a position sensor and a motor that is
                            // not a step motor.
                            if (!noPositionSensor && !bStep)
                                bPosition = true;
                            break;
                        case EDriveModesManaged.CYCLIC_SYNC_TORQUE:
                            // skip if step motor
                            if (!bStep)
                            {
                                bTorque = true;
                            }
                            break;
                        case EDriveModesManaged.CYCLIC_SYNC_VELOCITY:
                            // The velocity panel needs a non-step motor and a velocity sensor
                            // other than None, and it is refused without a position sensor in two
                            // cases: velocity uses the position loop, or velocity is
                            // EstimateFromPosition. Example: EstimateFromPosition with "No" and
                            // PositionSensor None is refused; the same settings with a position
                            // sensor present are allowed.
                            if ((!bStep) && (tmpVelocitySensors != VelocityFeedbacks.None) && !((!velocityPosition && tmpVelocitySensors == VelocityFeedbacks.EstimateFromPosition && noPositionSensor) || (velocityPosition && noPositionSensor)))
                                bVelocity = true;
                            break;
                    }
                }

            }


                // A false flag leaves the current value as it is, so a panel made visible by an
                // earlier call stays visible.
                if (bPosition)
                    PositionVisibility = Visibility.Visible;

                if (bTorque)
                    TorqueVisibility = Visibility.Visible;

                if (bVelocity)
                    VelocityVisibility = Visibility.Visible;
            

        }
                

        /// <summary>
        /// Each setter raises PropertyChanged on every assignment, even when the value does not
        /// change.
        /// </summary>
        public Visibility PositionVisibility
        {
            get
            {
                return _positionVisibility;
            }
            set
            {
                _positionVisibility = value;
                OnPropertyChanged("PositionVisibility");
            }
        }

        public Visibility VelocityVisibility
        {
            get
            {
                return _velocityVisibility;
            }
            set
            {
                _velocityVisibility = value;
                OnPropertyChanged("VelocityVisibility");
            }
        }

        public Visibility TorqueVisibility
        {
            get
            {
                return _torqueVisibility;
            }
            set
            {
                _torqueVisibility = value;
                OnPropertyChanged("TorqueVisibility");
            }
        }
    }
}
