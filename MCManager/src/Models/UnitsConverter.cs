/*
 * Converts motion quantities between the drive's native units (counts, counts per second, counts
 * per second squared, and per-thousand of rated torque or continuous force) and the units the user
 * picks, and holds those picks and their option lists for data binding. CalculateResolution
 * derives counts per revolution for position, velocity and acceleration from the motor and sensor
 * settings. Every conversion reads those shared fields and _polePitch, so it uses whatever the
 * last calculation left; before the first one they are zero. When the resolution changes,
 * configured values are captured in user units, the resolution is recomputed, and objects are
 * rewritten so they keep the same user value.
 */
using MCManager;
using MCManager.Models.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace MCManager.Models
{
    /// <summary>
    /// One instance belongs to each MotionController, which the static helpers reach through its
    /// UnitsConverter property. OnPropertyChanged, inherited from the Telerik ViewModelBase, raises
    /// the change notices that bound views listen to. The class has no locking, so calls are
    /// expected to come from one thread at a time.
    /// </summary>
    public class UnitsConverter : Telerik.Windows.Controls.ViewModelBase
    {
        // Members
        private MotionController _ownerMotionController;

        /// <summary>
        /// Native position counts per revolution, or per pole pitch for linear units: every
        /// position conversion divides by it. For example, with 4000, a reading of 2000 c is 0.5
        /// rev. It stays zero until CalculateResolution has run.
        /// </summary>
        private double _resPos;
        /// <summary>
        /// Native velocity counts per revolution, used by every velocity conversion. It is chosen
        /// from the velocity sensor and falls back to _resPos in some cases. The native-to-user
        /// path returns 0 while it is zero, so no division by zero is done there.
        /// </summary>
        private double _resVel;
        /// <summary>
        /// Counts per revolution used for acceleration. CalculateResolution always sets it equal to
        /// _resPos, so acceleration follows the position sensor and never the velocity sensor.
        /// </summary>
        private double _resAcc;
        /// <summary>
        /// Copies of the motor type and sensor kinds, taken from ConfigHelperSync on each
        /// resolution update. They are only read within CalculateResolution, to pick the resolution
        /// formulas.
        /// </summary>
        private MCManager.Models.Enums.MotorTypes _eMotorType;
        private MCManager.Models.Enums.VelocityFeedbacks _eVelocitySensor;
        private MCManager.Models.Enums.PositionFeedbacks _ePositionSensor;
        /// <summary>
        /// Stepper values that hold until the first update. They give 2^2 * 200 = 800 counts per
        /// revolution for a stepper with simulated position feedback.
        /// </summary>
        private byte _microstepBits = 2;
        private ushort _stepsRev = 200;
        /// <summary>
        /// Length that one revolution or count period maps to: the configured stroke or pole pitch
        /// divided by 1000. The mm, m and um conversions multiply by it; the mm factor adds a
        /// further 1000 and the um factor 1000 * 1000.
        /// </summary>
        private double _polePitch;
        private byte _pairPoles;
        /// <summary>
        /// Total resolution of the digital encoder. It is divided by
        /// _positionEncoderResolutionMotorRevolution for the digital encoder and sin/cos cases.
        /// </summary>
        private uint _posEncInc;
        /// <summary>
        /// 2 raised to the configured number of single-turn bits of the SSI absolute encoder. It is
        /// used directly as the position resolution when that sensor is selected.
        /// </summary>
        private double _posEncAbs;
        /// <summary>
        /// Power-of-two exponent applied to the encoder increments for sin/cos feedback, rounded to
        /// a whole number when it is loaded.
        /// </summary>
        private short _sinCosMultiplierFactor;
        /// <summary>
        /// Divisor from the MotorRevolution setting. It scales encoder increments to counts per
        /// motor revolution in the digital encoder and sin/cos formulas.
        /// </summary>
        private uint _positionEncoderResolutionMotorRevolution;
        /// <summary>
        /// Resolution of the tachometer, used as _resVel when the velocity sensor is a tachometer.
        /// It is 2000 when the drive has no tachometer resolution object.
        /// </summary>
        private uint _velEncInc;

        /// <summary>
        /// Fixed resolutions assigned to _resPos for the analog input, PWM, resolver and Panasonic
        /// position sensors. KAnalogHalls is multiplied by the pole pairs, so 4 pairs give 16384.
        /// </summary>
        private const ushort KAnalogInput = 4096;
        private const ushort KPWM = 65535;
        private const ushort KAnalogHalls = 4096;
        private const ushort KResolver = 4096;
        private const uint KPanasonic = 1048575;

        /// <summary>
        /// The selected unit strings. Each one is meant to equal an entry of the matching list,
        /// because conversions switch on the exact text. A drive code that the table does not know
        /// leaves an empty string, which the conversions treat as native units.
        /// </summary>
        private string _positionUnit;
        private string _velocityUnit;
        private string _accelerationUnit;
        private string _forceUnit;
        private string _torqueUnit;

        /// <summary>
        /// Option lists for the unit pickers. Their order matters: entry 0 is the default,
        /// IsIntegerTorque relies on index 2, and the force and torque lists are paired by index.
        /// </summary>
        private ObservableCollection<string> _positionUnitValues;
        private ObservableCollection<string> _velocityUnitValues;
        private ObservableCollection<string> _accelerationUnitValues;
        private ObservableCollection<string> _forceUnitValues;
        private ObservableCollection<string> _torqueUnitValues;

        /// <summary>
        /// Visibility values for binding. They start Collapsed and are changed only through their
        /// property setters; no code here derives them from the motor type.
        /// </summary>
        private Visibility _isLinear;
        private Visibility _isRotary;
        private bool _isEnabled;

        /// <summary>
        /// Categories of the objects that RestoreObject rewrote during the current
        /// CalculateResolution. Each category is held only once; the list is cleared at the start
        /// of a calculation and refreshed from at its end.
        /// </summary>
        private List<Category> _categoriesToUpdate;
        /// <summary>
        /// Set while CalculateResolution rewrites objects and refreshes categories. Any call to
        /// CalculateResolution made while it is set returns at once without doing anything.
        /// </summary>
        bool _isRestoringUnitsRelatedValues;

        // Constructor
        public UnitsConverter(MotionController mc)
        {
            // The owner must be stored first, because every later step and every conversion method
            // goes through it.
            _ownerMotionController = mc;
            _categoriesToUpdate = new List<Category>();
            _isRestoringUnitsRelatedValues = false;

            // The lists must exist before the default units are taken from their first entries.
            createAvailableValues();

            _isLinear = Visibility.Collapsed;
            _isRotary = Visibility.Collapsed;

            // Get Default Values
            _positionUnit = _positionUnitValues.ElementAt(0);
            _velocityUnit = _velocityUnitValues.ElementAt(0);
            _accelerationUnit = _accelerationUnitValues.ElementAt(0);

            // getObjectByIndex returns null when the drive has no such object; that unit then
            // keeps its default from the first list entry.
            MCObject positionUnitsObject = mc.getObjectByIndex("0x60A8", "0x00");
            MCObject velocityUnitsObject = mc.getObjectByIndex("0x60A9", "0x00");
            MCObject accelerationUnitsObject = mc.getObjectByIndex("0x60AA", "0x00");

            // Get position units
            if (positionUnitsObject != null)
            {
                // A confirmed read from the drive, unlike UpdateUnits, which only uses cached
                // values. If the read reports an error, the default unit stays. A code the table
                // does not know makes the unit an empty string.
                MCObjectIOResult res = mc.readMCObjectFromNetworkConfirmed(positionUnitsObject);
                if (!res.ErrorFound)
                {
                    _positionUnit = GetUnitsFromValue(DataConverter.getNumericValueU32(res.Object.Value));
                }
            }

            // Get velocity units
            if (velocityUnitsObject != null)
            {
                MCObjectIOResult res = mc.readMCObjectFromNetworkConfirmed(velocityUnitsObject);
                if (!res.ErrorFound)
                {
                    _velocityUnit = GetUnitsFromValue(DataConverter.getNumericValueU32(res.Object.Value));
                }
            }

            // Get acceleration units
            if (accelerationUnitsObject != null)
            {
                MCObjectIOResult res = mc.readMCObjectFromNetworkConfirmed(accelerationUnitsObject);
                if (!res.ErrorFound)
                {
                    _accelerationUnit = GetUnitsFromValue(DataConverter.getNumericValueU32(res.Object.Value));
                }
            }

            // Force and torque units are not read from the drive. They always start as mN and mNm,
            // which are entries 0 of the two paired lists.
            _forceUnit = _forceUnitValues.ElementAt(0);
            _torqueUnit = _torqueUnitValues.ElementAt(0);

            // The initial visibilities and IsEnabled are set straight on the fields, so building
            // the object raises no change notices.
            _isEnabled = true;
        }

        /// <summary>
        /// Read-only views of the last computed resolutions. Their values change only when
        /// CalculateResolution runs.
        /// </summary>
        public double ResPos { get { return _resPos; } }
        public double ResVel { get { return _resVel; } }

        //
        // Properties
        //

        public String PositionUnit
        {
            get { return _positionUnit; }
            // The setter has no equality check, so assigning the same unit still raises
            // PropertyChanged. It does not write the unit to the drive or recompute any value.
            set
            {
                _positionUnit = value;
                OnPropertyChanged("PositionUnit");
            }
        }

        /// <summary>
        /// Replacing a whole list raises a change notice. Replacing it with one in another order
        /// would change the defaults and the index pairing the other methods rely on.
        /// </summary>
        public ObservableCollection<String> PositionUnitValues
        {
            get
            {
                return _positionUnitValues;
            }
            set
            {
                _positionUnitValues = value;
                OnPropertyChanged("PositionUnitValues");
            }
        }

        public String VelocityUnit
        {
            get { return _velocityUnit; }
            set
            {
                _velocityUnit = value;
                OnPropertyChanged("VelocityUnit");
            }
        }

        public ObservableCollection<String> VelocityUnitValues
        {
            get
            {
                return _velocityUnitValues;
            }
            set
            {
                _velocityUnitValues = value;
                OnPropertyChanged("VelocityUnitValues");
            }
        }

        public String AccelerationUnit
        {
            get { return _accelerationUnit; }
            set
            {
                _accelerationUnit = value;
                OnPropertyChanged("AccelerationUnit");
            }
        }

        public ObservableCollection<String> AccelerationUnitValues
        {
            get
            {
                return _accelerationUnitValues;
            }
            set
            {
                _accelerationUnitValues = value;
                OnPropertyChanged("AccelerationUnitValues");
            }
        }

        /// <summary>
        /// Force and torque units move together by list index. Choosing "N" also sets the torque
        /// unit to "Nm", so conversions that pick either list by motor type agree.
        /// </summary>
        public String LinearForceUnit
        {
            get { return _forceUnit; }
            set
            {
                _forceUnit = value;
                // SetAssociatedTorqueUnit writes the torque field and raises its notice itself, so
                // it never calls back into this setter; the two units cannot loop. A unit that is
                // not in the force list makes IndexOf return -1, and the indexer then throws.
                SetAssociatedTorqueUnit(value);
                OnPropertyChanged("LinearForceUnit");
            }
        }

        public ObservableCollection<String> LinearForceUnitValues
        {
            get
            {
                return _forceUnitValues;
            }
            set
            {
                _forceUnitValues = value;
                OnPropertyChanged("LinearForceUnitValues");
            }
        }

        /// <summary>
        /// Mirror of LinearForceUnit: setting a torque unit also sets the force unit with the same
        /// list index.
        /// </summary>
        public String RotaryTorqueUnit
        {
            get { return _torqueUnit; }
            set
            {
                _torqueUnit = value;
                SetAssociatedForceUnit(value);
                OnPropertyChanged("RotaryTorqueUnit");
            }
        }

        public ObservableCollection<String> RotaryTorqueUnitValues
        {
            get
            {
                return _torqueUnitValues;
            }
            set
            {
                _torqueUnitValues = value;
                OnPropertyChanged("RotaryTorqueUnitValues");
            }
        }

        /// <summary>
        /// Visibility rather than bool, so a view can bind it directly to element visibility
        /// without a converter.
        /// </summary>
        public Visibility IsLinear
        {
            get
            {
                return _isLinear;
            }
            set
            {
                _isLinear = value;
                OnPropertyChanged("IsLinear");
            }
        }

        public Visibility IsRotary
        {
            get
            {
                return _isRotary;
            }
            set
            {
                _isRotary = value;
                OnPropertyChanged("IsRotary");
            }
        }

        /// <summary>
        /// Plain bindable flag. It starts true, and nothing in this class reads it.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// Takes the units from the cached object Values without a network read. It sets the fields
        /// directly, so no PropertyChanged is raised for the three units. As in the constructor, a
        /// unit whose object the drive lacks is left as it is.
        /// </summary>
        public void UpdateUnits()
        {
            MCObject positionUnitsObject = _ownerMotionController.getObjectByIndex("0x60A8", "0x00");
            MCObject velocityUnitsObject = _ownerMotionController.getObjectByIndex("0x60A9", "0x00");
            MCObject accelerationUnitsObject = _ownerMotionController.getObjectByIndex("0x60AA", "0x00");
            // Get position unit value
            if (positionUnitsObject != null)
                _positionUnit = GetUnitsFromValue(DataConverter.getNumericValueU32(positionUnitsObject.Value));
            // Get velocity unit value
            if (velocityUnitsObject != null)
                _velocityUnit = GetUnitsFromValue(DataConverter.getNumericValueU32(velocityUnitsObject.Value));
            // Get acceleration unit value
            if (accelerationUnitsObject != null)
                _accelerationUnit = GetUnitsFromValue(DataConverter.getNumericValueU32(accelerationUnitsObject.Value));
        }


        /// <summary>
        /// Recomputes the position, velocity and acceleration resolutions from the synced motor and
        /// sensor settings, then keeps each configured value at the same number in user units.
        /// Example: a position window shown as 90º at 4000 counts per revolution stays 90º after
        /// the resolution becomes 8000, because the drive value is rewritten from 1000 to 2000
        /// counts.
        /// </summary>
        public void CalculateResolution()
        {
            // Reentry guard: calls made while the rewrite is running return at once, so the values
            // captured earlier are not recomputed from half-updated state.
            if (_isRestoringUnitsRelatedValues == false)
            {
                // Starts a fresh set of categories, so only the objects rewritten by this call are
                // refreshed at the end.
                _categoriesToUpdate.Clear();
                // Change User Units
                double oldPositionOffset = 0, oldPositionOffsetSync = 0, oldPositionOffset2 = 0, oldPositionOffsetSync2 = 0;
                double oldPositionRange = 0, oldPositionRangeSync = 0, oldPositionRange2 = 0, oldPositionRangeSync2 = 0;

                // The analog and PWM motion offset and range mean position in the position modes
                // and velocity in the velocity modes, so they are captured with the matching unit
                // kind.
                switch (_ownerMotionController.ConfigHelper.MotionSettings.OperationMode)
                {
                    case MCManager.Models.Enums.OperationMode.ProfilePosition:
                    case MCManager.Models.Enums.OperationMode.InterpolatedPosition:
                    case MCManager.Models.Enums.OperationMode.CyclicSyncPosition:
                        {
                            oldPositionOffset = GetPositionUserValue(_ownerMotionController.ConfigHelper.SourcesSettings.AnalogInputMotionOffset);
                            oldPositionOffsetSync = GetPositionUserValue(_ownerMotionController.ConfigHelperSync.SourcesSettings.AnalogInputMotionOffset);

                            oldPositionOffset2 = GetPositionUserValue(_ownerMotionController.ConfigHelper.SourcesSettings.PWMMotionOffset);
                            oldPositionOffsetSync2 = GetPositionUserValue(_ownerMotionController.ConfigHelperSync.SourcesSettings.PWMMotionOffset);

                            oldPositionRange = GetPositionUserValue(_ownerMotionController.ConfigHelper.SourcesSettings.AnalogInputMotionRange);
                            oldPositionRangeSync = GetPositionUserValue(_ownerMotionController.ConfigHelperSync.SourcesSettings.AnalogInputMotionRange);
                            oldPositionRange2 = GetPositionUserValue(_ownerMotionController.ConfigHelper.SourcesSettings.PWMMotionRange);
                            oldPositionRangeSync2 = GetPositionUserValue(_ownerMotionController.ConfigHelperSync.SourcesSettings.PWMMotionRange);
                        }
                        break;
                    case MCManager.Models.Enums.OperationMode.ProfileVelocity:
                    case MCManager.Models.Enums.OperationMode.CyclicSyncVelocity:
                        {
                            oldPositionOffset = GetVelocityUserValue(_ownerMotionController.ConfigHelper.SourcesSettings.AnalogInputMotionOffset);
                            oldPositionOffsetSync = GetVelocityUserValue(_ownerMotionController.ConfigHelperSync.SourcesSettings.AnalogInputMotionOffset);

                            oldPositionOffset2 = GetVelocityUserValue(_ownerMotionController.ConfigHelper.SourcesSettings.PWMMotionOffset);
                            oldPositionOffsetSync2 = GetVelocityUserValue(_ownerMotionController.ConfigHelperSync.SourcesSettings.PWMMotionOffset);

                            oldPositionRange = GetVelocityUserValue(_ownerMotionController.ConfigHelper.SourcesSettings.AnalogInputMotionRange);
                            oldPositionRangeSync = GetVelocityUserValue(_ownerMotionController.ConfigHelperSync.SourcesSettings.AnalogInputMotionRange);
                            oldPositionRange2 = GetVelocityUserValue(_ownerMotionController.ConfigHelper.SourcesSettings.PWMMotionRange);
                            oldPositionRangeSync2 = GetVelocityUserValue(_ownerMotionController.ConfigHelperSync.SourcesSettings.PWMMotionRange);
                        }
                        break;
                    default:
                        {
                            // NaN marks these values as not captured. RestoreObject skips any
                            // object whose previous or new value is NaN.
                            oldPositionOffset = double.NaN;
                            oldPositionOffsetSync = double.NaN;

                            oldPositionOffset2 = double.NaN;
                            oldPositionOffsetSync2 = double.NaN;

                            oldPositionRange = double.NaN;
                            oldPositionRangeSync = double.NaN;
                            oldPositionRange2 = double.NaN;
                            oldPositionRangeSync2 = double.NaN;
                        }
                        break;
                }


                // From here every value is captured regardless of operation mode, each as a pair:
                // the ConfigHelper value and its ConfigHelperSync counterpart, both converted with
                // the resolution still in force.
                double oldVelocityDeadband = GetVelocityUserValue(_ownerMotionController.ConfigHelper.SourcesSettings.VelocityDeadband);
                double oldVelocityDeadbandSync = GetVelocityUserValue(_ownerMotionController.ConfigHelperSync.SourcesSettings.VelocityDeadband);
                double oldVelocityDeadband2 = GetVelocityUserValue(_ownerMotionController.ConfigHelper.SourcesSettings.PWMVelocityDeadband);
                double oldVelocityDeadbandSync2 = GetVelocityUserValue(_ownerMotionController.ConfigHelperSync.SourcesSettings.PWMVelocityDeadband);

                double oldStepValue = GetPositionUserValue(_ownerMotionController.ConfigHelper.SourcesSettings.StepValue);
                double oldStepValueSync = GetPositionUserValue(_ownerMotionController.ConfigHelperSync.SourcesSettings.StepValue);

                double oldISignalAmplitude = GetPositionUserValue(_ownerMotionController.ConfigHelper.SourcesSettings.ISignalAmplitude);
                double oldISignalAmplitudeSync = GetPositionUserValue(_ownerMotionController.ConfigHelperSync.SourcesSettings.ISignalAmplitude);

                double oldHomingAcceleration = GetAccelerationUserValue(_ownerMotionController.ConfigHelper.HomingSettings.HomingAcceleration);
                double oldHomingAccelerationSync = GetAccelerationUserValue(_ownerMotionController.ConfigHelperSync.HomingSettings.HomingAcceleration);

                double oldHomingOffset = GetPositionUserValue(_ownerMotionController.ConfigHelper.HomingSettings.HomingOffset);
                double oldHomingOffsetSync = GetPositionUserValue(_ownerMotionController.ConfigHelperSync.HomingSettings.HomingOffset);

                double oldSpeedSwitchSearch = GetVelocityUserValue(_ownerMotionController.ConfigHelper.HomingSettings.SpeedSwitchSearch);
                double oldSpeedSwitchSearchSync = GetVelocityUserValue(_ownerMotionController.ConfigHelperSync.HomingSettings.SpeedSwitchSearch);

                double oldSpeedIndexSearch = GetVelocityUserValue(_ownerMotionController.ConfigHelper.HomingSettings.SpeedIndexSearch);
                double oldSpeedIndexSearchSync = GetVelocityUserValue(_ownerMotionController.ConfigHelperSync.HomingSettings.SpeedIndexSearch);

                double oldMinimumPosition = GetPositionUserValue(_ownerMotionController.ConfigHelper.MotionLimitsSettings.MinimumPosition);
                double oldMinimumPositionSync = GetPositionUserValue(_ownerMotionController.ConfigHelperSync.MotionLimitsSettings.MinimumPosition);

                double oldMaximumPosition = GetPositionUserValue(_ownerMotionController.ConfigHelper.MotionLimitsSettings.MaximumPosition);
                double oldMaximumPositionSync = GetPositionUserValue(_ownerMotionController.ConfigHelperSync.MotionLimitsSettings.MaximumPosition);

                double oldMaximumProfilerVelocity = GetVelocityUserValue(_ownerMotionController.ConfigHelper.MotionLimitsSettings.MaximumProfilerVelocity);
                double oldMaximumProfilerVelocitySync = GetVelocityUserValue(_ownerMotionController.ConfigHelperSync.MotionLimitsSettings.MaximumProfilerVelocity);

                double ondMaximumProfilerAcceleration = GetAccelerationUserValue(_ownerMotionController.ConfigHelper.MotionLimitsSettings.MaximumProfilerAcceleration);
                double ondMaximumProfilerAccelerationSync = GetAccelerationUserValue(_ownerMotionController.ConfigHelperSync.MotionLimitsSettings.MaximumProfilerAcceleration);

                double ondMaximumProfilerDeacceleration = GetAccelerationUserValue(_ownerMotionController.ConfigHelper.MotionLimitsSettings.MaximumProfilerDeceleration);
                double ondMaximumProfilerDeaccelerationSync = GetAccelerationUserValue(_ownerMotionController.ConfigHelperSync.MotionLimitsSettings.MaximumProfilerDeceleration);

                double oldErrorWindow = GetPositionUserValue(_ownerMotionController.ConfigHelper.ThresholdsSettings.ErrorWindow);
                double oldErrorWindowSync = GetPositionUserValue(_ownerMotionController.ConfigHelperSync.ThresholdsSettings.ErrorWindow);

                double oldPositionWindow = GetPositionUserValue(_ownerMotionController.ConfigHelper.ThresholdsSettings.PositionWindow);
                double oldPositionWindowSync = GetPositionUserValue(_ownerMotionController.ConfigHelperSync.ThresholdsSettings.PositionWindow);

                double oldVelocityWindow = GetVelocityUserValue(_ownerMotionController.ConfigHelper.ThresholdsSettings.VelocityWindow);
                double oldVelocityWindowSync = GetVelocityUserValue(_ownerMotionController.ConfigHelperSync.ThresholdsSettings.VelocityWindow);

                double oldVelocityThreshold = GetVelocityUserValue(_ownerMotionController.ConfigHelper.ThresholdsSettings.VelocityThreshold);
                double oldVelocityThresholdSync = GetVelocityUserValue(_ownerMotionController.ConfigHelperSync.ThresholdsSettings.VelocityThreshold);

                double oldTorqueWindow = GetTorqueUserValue(_ownerMotionController.ConfigHelper.ThresholdsSettings.TorqueWindow);
                double oldTorqueWindowSync = GetTorqueUserValue(_ownerMotionController.ConfigHelperSync.ThresholdsSettings.TorqueWindow);

                double oldRatedMotorSpeed = GetVelocityUserValue(_ownerMotionController.ConfigHelper.MotorSettings.MaxMotorSpeed);
                double oldRatedMotorSpeedSync = GetVelocityUserValue(_ownerMotionController.ConfigHelperSync.MotorSettings.MaxMotorSpeed);

                double oldProfileVelocity = GetVelocityUserValue(_ownerMotionController.ConfigHelper.ProfilerSettings.ProfileVelocity);
                double oldProfileVelocitySync = GetVelocityUserValue(_ownerMotionController.ConfigHelperSync.ProfilerSettings.ProfileVelocity);

                double oldProfileAcceleration = GetAccelerationUserValue(_ownerMotionController.ConfigHelper.ProfilerSettings.ProfileAcceleration);
                double oldProfileAccelerationSync = GetAccelerationUserValue(_ownerMotionController.ConfigHelperSync.ProfilerSettings.ProfileAcceleration);

                double oldProfileDeacceleration = GetAccelerationUserValue(_ownerMotionController.ConfigHelper.ProfilerSettings.ProfileDeceleration);
                double oldProfileDeaccelerationSync = GetAccelerationUserValue(_ownerMotionController.ConfigHelperSync.ProfilerSettings.ProfileDeceleration);

                // Must come after every capture above. The Get*UserValue calls read _resPos,
                // _resVel and _resAcc, so capturing after this update would use the new
                // resolution, and no change would be seen.
                UpdateResolutionDependantVariables();

                // Calculate position resolution
                if ((_eMotorType == MCManager.Models.Enums.MotorTypes.Stepper) && (_ePositionSensor == MCManager.Models.Enums.PositionFeedbacks.Simulated))
                {
                    // Stepper with simulated position: 2^microstep bits * steps per revolution.
                    // For example, 2^4 * 200 = 3200 counts per revolution. Velocity takes the same
                    // value unless a velocity sensor rule below overrides it.
                    _resPos = Convert.ToUInt32(Math.Pow(2, _microstepBits) * _stepsRev);
                    _resVel = _resPos;
                }
                else
                {
                    // Each sensor kind has its own formula. A position sensor not listed here
                    // leaves _resPos at its previous value.
                    if (_ePositionSensor == MCManager.Models.Enums.PositionFeedbacks.DigitalEncoder)
                    {
                        // Encoder increments per motor revolution. For example, 4000 / 1 = 4000; a
                        // divisor of 2 would give 2000.
                        _resPos = ((double)_posEncInc / _positionEncoderResolutionMotorRevolution);
                    }
                    else if (_ePositionSensor == MCManager.Models.Enums.PositionFeedbacks.DigitalHalls)
                    {
                        // Six counts per electrical period times the pole pairs. For example, 4
                        // pole pairs give 24 counts per revolution.
                        _resPos = (6 * _pairPoles);
                    }
                    else if (_ePositionSensor == MCManager.Models.Enums.PositionFeedbacks.AnalogHalls)
                    {
                        _resPos = (KAnalogHalls * _pairPoles);
                    }
                    else if (_ePositionSensor == MCManager.Models.Enums.PositionFeedbacks.AnalogSignal)
                    {
                        _resPos = KAnalogInput;
                    }
                    else if (_ePositionSensor == MCManager.Models.Enums.PositionFeedbacks.SinCos)
                    {
                        // Interpolated sin/cos: 2^exponent * increments / revolutions. For
                        // example, 2^10 * 1024 / 1 = 1048576.
                        _resPos = (Math.Pow(2, _sinCosMultiplierFactor) * _posEncInc / _positionEncoderResolutionMotorRevolution);
                    }
                    else if (_ePositionSensor == MCManager.Models.Enums.PositionFeedbacks.PWMSignal)
                    {
                        _resPos = KPWM;
                    }
                    else if (_ePositionSensor == MCManager.Models.Enums.PositionFeedbacks.Resolver)
                    {
                        _resPos = KResolver;
                    }
                    else if (_ePositionSensor == MCManager.Models.Enums.PositionFeedbacks.SSIAbsoluteEncoder)
                    {
                        // The SSI resolution is already 2^single-turn bits, so 17 bits give
                        // 131072.
                        _resPos = _posEncAbs;
                    }
                    else if (_ePositionSensor == MCManager.Models.Enums.PositionFeedbacks.Panasonic)
                    {
                        _resPos = KPanasonic;
                    }

                    // These two rules run only outside the stepper-simulated case. A velocity
                    // sensor not handled here or below keeps the previous _resVel.
                    if (_eVelocitySensor == MCManager.Models.Enums.VelocityFeedbacks.Tachometer)
                    {
                        _resVel = _velEncInc;
                    }
                    else if (_eVelocitySensor == MCManager.Models.Enums.VelocityFeedbacks.DigitalHalls)
                    {
                        _resVel = (6 * _pairPoles);
                    }
                }
                // Else calculate velocity resolution:
                if (_eVelocitySensor == MCManager.Models.Enums.VelocityFeedbacks.EstimateFromPosition)
                {
                    // Checked for every motor and sensor combination, so these two rules override
                    // any velocity value chosen above. Sensorless always uses 60.
                    _resVel = _resPos;
                }
                else if (_eVelocitySensor == MCManager.Models.Enums.VelocityFeedbacks.Sensorless)
                {
                    _resVel = (60);
                }
                // Acceleration always shares the position resolution, even when velocity uses a
                // separate sensor.
                _resAcc = _resPos;

                // While the controller is reading all categories, only the resolution is updated;
                // no object is rewritten.
                if (_ownerMotionController.IsReadingAllCategories() == false)
                {
                    // Set before the first write. Writes and category refreshes can lead back into
                    // CalculateResolution, and the flag makes those calls do nothing.
                    _isRestoringUnitsRelatedValues = true;
                    try
                    {
                        // Uses the same unit kind per mode as the capture above, so each old value
                        // is converted back with the kind it was captured in.
                        switch (_ownerMotionController.ConfigHelper.MotionSettings.OperationMode)
                        {
                            case MCManager.Models.Enums.OperationMode.ProfilePosition:
                            case MCManager.Models.Enums.OperationMode.InterpolatedPosition:
                            case MCManager.Models.Enums.OperationMode.CyclicSyncPosition:
                                {
                                    RestoreObject("0x2434", "0x02", ObjectMotionType.Position, oldPositionOffset, oldPositionOffsetSync, _ownerMotionController.ConfigHelper.SourcesSettings.AnalogInputMotionOffset, _ownerMotionController.ConfigHelperSync.SourcesSettings.AnalogInputMotionOffset);
                                    RestoreObject("0x2434", "0x04", ObjectMotionType.Position, oldPositionRange, oldPositionRangeSync, _ownerMotionController.ConfigHelper.SourcesSettings.AnalogInputMotionRange, _ownerMotionController.ConfigHelperSync.SourcesSettings.AnalogInputMotionRange);

                                    RestoreObject("0x2435", "0x02", ObjectMotionType.Position, oldPositionOffset2, oldPositionOffsetSync2, _ownerMotionController.ConfigHelper.SourcesSettings.PWMMotionOffset, _ownerMotionController.ConfigHelperSync.SourcesSettings.PWMMotionOffset);
                                    RestoreObject("0x2435", "0x04", ObjectMotionType.Position, oldPositionRange2, oldPositionRangeSync2, _ownerMotionController.ConfigHelper.SourcesSettings.PWMMotionRange, _ownerMotionController.ConfigHelperSync.SourcesSettings.PWMMotionRange);
                                }
                                break;
                            case MCManager.Models.Enums.OperationMode.ProfileVelocity:
                            case MCManager.Models.Enums.OperationMode.CyclicSyncVelocity:
                                {
                                    RestoreObject("0x2434", "0x02", ObjectMotionType.Velocity, oldPositionOffset, oldPositionOffsetSync, _ownerMotionController.ConfigHelper.SourcesSettings.AnalogInputMotionOffset, _ownerMotionController.ConfigHelperSync.SourcesSettings.AnalogInputMotionOffset);
                                    RestoreObject("0x2434", "0x04", ObjectMotionType.Velocity, oldPositionRange, oldPositionRangeSync, _ownerMotionController.ConfigHelper.SourcesSettings.AnalogInputMotionRange, _ownerMotionController.ConfigHelperSync.SourcesSettings.AnalogInputMotionRange);

                                    RestoreObject("0x2435", "0x02", ObjectMotionType.Velocity, oldPositionOffset2, oldPositionOffsetSync2, _ownerMotionController.ConfigHelper.SourcesSettings.PWMMotionOffset, _ownerMotionController.ConfigHelperSync.SourcesSettings.PWMMotionOffset);
                                    RestoreObject("0x2435", "0x04", ObjectMotionType.Velocity, oldPositionRange2, oldPositionRangeSync2, _ownerMotionController.ConfigHelper.SourcesSettings.PWMMotionRange, _ownerMotionController.ConfigHelperSync.SourcesSettings.PWMMotionRange);
                                }
                                break;
                            // These modes captured nothing above, so nothing is restored for them.
                            case MCManager.Models.Enums.OperationMode.OpenLoopVector:
                                break;
                            case MCManager.Models.Enums.OperationMode.OpenLoopScalar:
                                break;
                            case MCManager.Models.Enums.OperationMode.NoOperationMode:
                                break;
                            case MCManager.Models.Enums.OperationMode.CyclicSyncTorque:
                                break;
                            default:
                                break;
                        }

                        // Each call passes the index and subindex of the object to rewrite, the
                        // unit kind, the two captured user values, and the current native values
                        // from ConfigHelper and ConfigHelperSync.
                        RestoreObject("0x2434", "0x03", ObjectMotionType.Velocity, oldVelocityDeadband, oldVelocityDeadbandSync, _ownerMotionController.ConfigHelper.SourcesSettings.VelocityDeadband, _ownerMotionController.ConfigHelperSync.SourcesSettings.VelocityDeadband);
                        RestoreObject("0x2435", "0x03", ObjectMotionType.Velocity, oldVelocityDeadband2, oldVelocityDeadbandSync2, _ownerMotionController.ConfigHelper.SourcesSettings.PWMVelocityDeadband, _ownerMotionController.ConfigHelperSync.SourcesSettings.PWMVelocityDeadband);
                        RestoreObject("0x2433", "0x01", ObjectMotionType.Position, oldStepValue, oldStepValueSync, _ownerMotionController.ConfigHelper.SourcesSettings.StepValue, _ownerMotionController.ConfigHelperSync.SourcesSettings.StepValue);
                        RestoreObject("0x2436", "0x02", ObjectMotionType.Position, oldISignalAmplitude, oldISignalAmplitudeSync, _ownerMotionController.ConfigHelper.SourcesSettings.ISignalAmplitude, _ownerMotionController.ConfigHelperSync.SourcesSettings.ISignalAmplitude);
                        RestoreObject("0x609A", "0x00", ObjectMotionType.Acceleration, oldHomingAcceleration, oldHomingAccelerationSync, _ownerMotionController.ConfigHelper.HomingSettings.HomingAcceleration, _ownerMotionController.ConfigHelperSync.HomingSettings.HomingAcceleration);
                        RestoreObject("0x607C", "0x00", ObjectMotionType.Position, oldHomingOffset, oldHomingOffsetSync, _ownerMotionController.ConfigHelper.HomingSettings.HomingOffset, _ownerMotionController.ConfigHelperSync.HomingSettings.HomingOffset);
                        RestoreObject("0x6099", "0x01", ObjectMotionType.Velocity, oldSpeedSwitchSearch, oldSpeedSwitchSearchSync, _ownerMotionController.ConfigHelper.HomingSettings.SpeedSwitchSearch, _ownerMotionController.ConfigHelperSync.HomingSettings.SpeedSwitchSearch);
                        RestoreObject("0x6099", "0x02", ObjectMotionType.Velocity, oldSpeedIndexSearch, oldSpeedIndexSearchSync, _ownerMotionController.ConfigHelper.HomingSettings.SpeedIndexSearch, _ownerMotionController.ConfigHelperSync.HomingSettings.SpeedIndexSearch);
                        RestoreObject("0x607D", "0x01", ObjectMotionType.Position, oldMinimumPosition, oldMinimumPositionSync, _ownerMotionController.ConfigHelper.MotionLimitsSettings.MinimumPosition, _ownerMotionController.ConfigHelperSync.MotionLimitsSettings.MinimumPosition);
                        RestoreObject("0x607D", "0x02", ObjectMotionType.Position, oldMaximumPosition, oldMaximumPositionSync, _ownerMotionController.ConfigHelper.MotionLimitsSettings.MaximumPosition, _ownerMotionController.ConfigHelperSync.MotionLimitsSettings.MaximumPosition);
                        RestoreObject("0x607F", "0x00", ObjectMotionType.Velocity, oldMaximumProfilerVelocity, oldMaximumProfilerVelocitySync, _ownerMotionController.ConfigHelper.MotionLimitsSettings.MaximumProfilerVelocity, _ownerMotionController.ConfigHelperSync.MotionLimitsSettings.MaximumProfilerVelocity);
                        RestoreObject("0x60C5", "0x00", ObjectMotionType.Acceleration, ondMaximumProfilerAcceleration, ondMaximumProfilerAccelerationSync, _ownerMotionController.ConfigHelper.MotionLimitsSettings.MaximumProfilerAcceleration, _ownerMotionController.ConfigHelperSync.MotionLimitsSettings.MaximumProfilerAcceleration);
                        RestoreObject("0x60C6", "0x00", ObjectMotionType.Acceleration, ondMaximumProfilerDeacceleration, ondMaximumProfilerDeaccelerationSync, _ownerMotionController.ConfigHelper.MotionLimitsSettings.MaximumProfilerDeceleration, _ownerMotionController.ConfigHelperSync.MotionLimitsSettings.MaximumProfilerDeceleration);
                        RestoreObject("0x6065", "0x00", ObjectMotionType.Position, oldErrorWindow, oldErrorWindowSync, _ownerMotionController.ConfigHelper.ThresholdsSettings.ErrorWindow, _ownerMotionController.ConfigHelperSync.ThresholdsSettings.ErrorWindow);
                        RestoreObject("0x6067", "0x00", ObjectMotionType.Position, oldPositionWindow, oldPositionWindowSync, _ownerMotionController.ConfigHelper.ThresholdsSettings.PositionWindow, _ownerMotionController.ConfigHelperSync.ThresholdsSettings.PositionWindow);
                        RestoreObject("0x606D", "0x00", ObjectMotionType.Velocity, oldVelocityWindow, oldVelocityWindowSync, _ownerMotionController.ConfigHelper.ThresholdsSettings.VelocityWindow, _ownerMotionController.ConfigHelperSync.ThresholdsSettings.VelocityWindow);
                        RestoreObject("0x606F", "0x00", ObjectMotionType.Velocity, oldVelocityThreshold, oldVelocityThresholdSync, _ownerMotionController.ConfigHelper.ThresholdsSettings.VelocityThreshold, _ownerMotionController.ConfigHelperSync.ThresholdsSettings.VelocityThreshold);
                        RestoreObject("0x2508", "0x00", ObjectMotionType.Torque, oldTorqueWindow, oldTorqueWindowSync, _ownerMotionController.ConfigHelper.ThresholdsSettings.TorqueWindow, _ownerMotionController.ConfigHelperSync.ThresholdsSettings.TorqueWindow);
                        RestoreObject("0x6080", "0x00", ObjectMotionType.Velocity, oldRatedMotorSpeed, oldRatedMotorSpeedSync, _ownerMotionController.ConfigHelper.MotorSettings.MaxMotorSpeed, _ownerMotionController.ConfigHelperSync.MotorSettings.MaxMotorSpeed);
                        RestoreObject("0x6081", "0x00", ObjectMotionType.Velocity, oldProfileVelocity, oldProfileVelocitySync, _ownerMotionController.ConfigHelper.ProfilerSettings.ProfileVelocity, _ownerMotionController.ConfigHelperSync.ProfilerSettings.ProfileVelocity);
                        RestoreObject("0x6083", "0x00", ObjectMotionType.Acceleration, oldProfileAcceleration, oldProfileAccelerationSync, _ownerMotionController.ConfigHelper.ProfilerSettings.ProfileAcceleration, _ownerMotionController.ConfigHelperSync.ProfilerSettings.ProfileAcceleration);
                        RestoreObject("0x6084", "0x00", ObjectMotionType.Acceleration, oldProfileDeacceleration, oldProfileDeaccelerationSync, _ownerMotionController.ConfigHelper.ProfilerSettings.ProfileDeceleration, _ownerMotionController.ConfigHelperSync.ProfilerSettings.ProfileDeceleration);

                        // Runs once for each category touched, after every object has been
                        // written, so each category's models are rebuilt from the updated object
                        // values.
                        foreach (Category category in _categoriesToUpdate)
                        {
                            CategoryHelper.UpdateModelsFromDictionaryFromCategory(category, _ownerMotionController);
                        }
                    }
                    finally
                    {
                        // Also run when a write or a category refresh throws, so later calls are not
                        // skipped.
                        _isRestoringUnitsRelatedValues = false;
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the conversion by finding which unit list of the owner's converter holds the
        /// text: position, then velocity, then acceleration, then torque and force. A unit in none
        /// of them, the empty string included, throws.
        /// </summary>
        public double NativeToUser(double value, string unitsTo) 
        {
            double result;

            if (_ownerMotionController.UnitsConverter.PositionUnitValues.Contains(unitsTo))
            {
                result = positionNativeToUser(value, unitsTo);
            }
            else if (_ownerMotionController.UnitsConverter.VelocityUnitValues.Contains(unitsTo))
            {
                result = velocityNativeToUser(value, unitsTo);
            }
            else if (_ownerMotionController.UnitsConverter.AccelerationUnitValues.Contains(unitsTo))
            {
                result = accelerationNativeToUser(value, unitsTo);
            }
            else if ((_ownerMotionController.UnitsConverter.RotaryTorqueUnitValues.Contains(unitsTo) ||
                (_ownerMotionController.UnitsConverter.LinearForceUnitValues.Contains(unitsTo))))
            {
                result = torqueNativeToUser(value, unitsTo);
            }
            else
            {
                throw new System.Exception("Undefined unit type in UnitsConverter.convertValue");
            }

            return result;
        }

        /// <summary>
        /// Turns counts into user units while position feedback is active: the value is divided by
        /// _resPos and scaled per unit, then rounded to two decimals. "c", units that are not
        /// listed, and inactive feedback all give whole counts.
        /// </summary>
        public double positionNativeToUser(double value, string units_to)
        {
            // Activate only if positionsensor is at least tachometer
            if (_ownerMotionController.ConfigHelper.FeedbacksSettings.IsPositionFeedBackActive())
            {
                switch (units_to)
                {
                    case "c":
                        return Math.Round(value, 0);
                    case "rev":
                        // Example: 2000 c with _resPos 4000 gives 2000 * (1 / 4000) = 0.5 rev.
                        double revolutions = (1 / _resPos);
                        return Math.Round((value * revolutions), 2);
                    case "rad":
                        double radians = 1 / _resPos * (Math.PI * 2);
                        return Math.Round((value * radians), 2);
                    case "º":
                        // Example: 1000 c with _resPos 4000 gives 1000 * 360 / 4000 = 90º.
                        double degrees = 1 / _resPos * (360.0);
                        return Math.Round((value * degrees), 2);
                    case "mm":
                        // Example: _resPos 1000 and _polePitch 0.032 give 0.032 mm per count, so
                        // 500 c is 16 mm.
                        double millimeters = 1 / _resPos * (_polePitch) * 1000;
                        return Math.Round((value * millimeters), 2);
                    case "um":
                        double micrometers = 1 / _resPos * (_polePitch) * 1000.0 * 1000.0;
                        return Math.Round((value * micrometers), 2);
                    default:
                        return Math.Round(value, 0);
                }
            }
            else
            {
                // Without position feedback, every unit returns the count rounded to a whole
                // number, so the chosen unit has no effect.
                return Math.Round(value);
            }

        }

        /// <summary>
        /// Counts per second to the chosen velocity unit, scaled by _resVel. Each scaled unit
        /// returns 0 while _resVel is zero. m/s keeps four decimals and the others two. Without
        /// velocity feedback the value is only rounded to two decimals.
        /// </summary>
        public double velocityNativeToUser(double value, string units_to)
        {
            // Activate only if velocitysensor is at least tachometer
            if (_ownerMotionController.ConfigHelper.FeedbacksSettings.IsVelocityFeedBackActive())
            {
                switch (units_to)
                {
                    case "c/s":
                        return Math.Round(value, 0);
                    case "rpm":
                        // Guard against a zero resolution, which CalculateResolution can leave in
                        // place, for example when the tachometer resolution read from the drive is
                        // 0.
                        if (_resVel == 0)
                        {
                            return 0;
                        }
                        else
                        {
                            // Example: 8000 c/s with _resVel 4000 gives 8000 * 60 / 4000 = 120
                            // rpm.
                            double rpm = (1 / _resVel) * 60;
                            return Math.Round((value * rpm), 2);
                        }
                    case "rad/s":
                        if (_resVel == 0)
                        {
                            return 0;
                        }
                        else
                        {
                            double radians = (1 / _resVel) * (Math.PI * 2);
                            return Math.Round((value * radians), 2);
                        }
                    case "º/s":
                        if (_resVel == 0)
                        {
                            return 0;
                        }
                        else
                        {
                            double degrees = (1 / _resVel) * 360.0;
                            return Math.Round((value * degrees), 2);
                        }
                    case "mm/s":
                        if (_resVel == 0)
                        {
                            return 0;
                        }
                        else
                        {
                            double millimeters = (1 / _resVel) * (_polePitch) * 1000;
                            return Math.Round((value * millimeters), 2);
                        }
                    case "m/s":
                        if (_resVel == 0)
                        {
                            return 0;
                        }
                        else
                        {
                            double meters = (1 / _resVel) * (_polePitch);
                            // Four decimals because metres per second are usually small numbers;
                            // two decimals would lose most of the precision.
                            return Math.Round((value * meters), 4);
                        }
                    case "um/s":
                        if (_resVel == 0)
                        {
                            return 0;
                        }
                        else
                        {
                            double micrometers = (1 / _resVel) * (_polePitch) * 1000.0 * 1000.0;
                            return Math.Round((value * micrometers), 2);
                        }
                    default:
                        return Math.Round(value, 0);
                }
            }
            else
            {
                // Without velocity feedback the value is only rounded, here to two decimals,
                // whereas the position path rounds to whole counts.
                return Math.Round(value, 2);
            }
        }

        /// <summary>
        /// Counts per second squared to the chosen unit using _resAcc, which equals _resPos. It is
        /// gated on position feedback, not velocity feedback, and has no zero guard.
        /// </summary>
        public double accelerationNativeToUser(double value, string units_to)
        {
            // Activate only if positionsensor is at least tachometer
            if (_ownerMotionController.ConfigHelper.FeedbacksSettings.IsPositionFeedBackActive())
            {
                switch (units_to)
                {
                    case "c/s2":
                        return Math.Round(value, 0);
                    case "rev/s2":
                        double revolutions = (1 / _resAcc);
                        return Math.Round((value * revolutions), 2);
                    case "rad/s2":
                        double radians = (1 / _resAcc) * 2 * Math.PI;
                        return Math.Round((value * radians), 2);
                    case "º/s2":
                        double degrees = (1 / _resAcc) * 360;
                        return Math.Round((value * degrees), 2);
                    case "mm/s2":
                        double millimeters = (1 / _resAcc) * (_polePitch) * 1000;
                        return Math.Round((value * millimeters), 2);
                    case "m/s2":
                        double meters = (1 / _resAcc) * (_polePitch);
                        return Math.Round((value * meters), 4);
                    case "um/s2":
                        double micrometers = (1 / _resAcc) * (_polePitch) * 1000.0 * 1000.0;
                        return Math.Round((value * micrometers), 2);
                    case "rpm/s":
                        // Example: 8000 c/s2 with _resAcc 4000 gives 8000 * 60 / 4000 = 120 rpm/s.
                        // accelerationUserToNative turns 120 rpm/s back into 8000.
                        double rpms = (1 / _resAcc) * 60;
                        return Math.Round((value * rpms), 2);
                    default:
                        return Math.Round(value, 0);
                }
            }
            else
            {
                return Math.Round(value, 2);
            }
        }

        /// <summary>
        /// Native torque is per-thousand of the rated value. Any unit text that contains "cont
        /// force" or "rated torque", including the ‰ list entries, is reduced to that phrase first.
        /// </summary>
        public double torqueNativeToUser(double value, string units_to)
        {
            if (units_to.Contains("cont force"))
            {
                units_to = "cont force";
            }
            else if (units_to.Contains("rated torque"))
            {
                units_to = "rated torque";
            }

            // "rated torque" has no case of its own and falls to the default, so both per-thousand
            // units return the value rounded to a whole number.
            switch (units_to)
            {
                case "cont force":
                    return Math.Round(value, 0);
                case "mNm":
                    // Example: 500 with MotorRatedTorque 2000 gives 500 * 2000 / 1000 = 1000 mNm;
                    // the Nm branch divides by a further 1000 and gives 1. mN and N use the same
                    // arithmetic.
                    return Math.Round(((value) * _ownerMotionController.ConfigHelper.MotorSettings.MotorRatedTorque / 1000), 2);
                case "Nm":
                    return Math.Round(((value) * _ownerMotionController.ConfigHelper.MotorSettings.MotorRatedTorque / 1000 / 1000), 2);
                case "mN":
                    return Math.Round(((value) * _ownerMotionController.ConfigHelper.MotorSettings.MotorRatedTorque / 1000), 2);
                case "N":
                    return Math.Round(((value) * _ownerMotionController.ConfigHelper.MotorSettings.MotorRatedTorque / 1000 / 1000), 2);
                default:
                    return Math.Round(value, 0);
            }
        }

        /// <summary>
        /// Per-thousand to a value using the configured MotorRatedTorque, without rounding. For
        /// example, 250 with 2000 gives 500.
        /// </summary>
        public double torqueRatedToValue(double value)
        {
            return ((value) * _ownerMotionController.ConfigHelper.MotorSettings.MotorRatedTorque / 1000);
        }

        /// <summary>
        /// Same as the overload above, but with a given rated torque instead of the configured one,
        /// for callers that hold a different rating.
        /// </summary>
        public double torqueRatedToValue(double value, uint rated_torque_value)
        {
            return ((value) * rated_torque_value / 1000);
        }

        /// <summary>
        /// Per-thousand of MotorRatedCurrent to a value, without rounding. For example, 500 with
        /// 3000 gives 1500.
        /// </summary>
        public double currentRatedToValue(double value)
        {
            return ((value) * _ownerMotionController.ConfigHelper.MotorSettings.MotorRatedCurrent / 1000);
        }

        public double currentRatedToValue(double value, uint u32RatedCurrentValue)
        {
            return ((value) * u32RatedCurrentValue / 1000);
        }

        /// <summary>
        /// Reverse of NativeToUser, using the same list lookup order. It also throws for a unit
        /// that no list holds.
        /// </summary>
        public double UserToNative(double value, string unitsTo)
        {
            double result;

            if (_ownerMotionController.UnitsConverter.PositionUnitValues.Contains(unitsTo))
            {
                result = positionUserToNative(value, unitsTo);
            }
            else if (_ownerMotionController.UnitsConverter.VelocityUnitValues.Contains(unitsTo))
            {
                result = velocityUserToNative(value, unitsTo);
            }
            else if (_ownerMotionController.UnitsConverter.AccelerationUnitValues.Contains(unitsTo))
            {
                result = accelerationUserToNative(value, unitsTo);
            }
            else if ((_ownerMotionController.UnitsConverter.RotaryTorqueUnitValues.Contains(unitsTo) ||
                (_ownerMotionController.UnitsConverter.LinearForceUnitValues.Contains(unitsTo))))
            {
                result = torqueUserToNative(value, unitsTo);
            }
            else
            {
                throw new System.Exception("Undefined unit type in UnitsConverter.convertValue");
            }

            return result;

        }

        /// <summary>
        /// Divides by the per-count factor instead of multiplying, then rounds to whole counts,
        /// since the drive stores integer positions. Example: 90º with _resPos 4000 gives 90 / (360
        /// / 4000) = 1000 c.
        /// </summary>
        public double positionUserToNative(double value, string units_from)
        {
            // Activate only if positionsensor is at least tachometer
            if (_ownerMotionController.ConfigHelper.FeedbacksSettings.IsPositionFeedBackActive())
            {
                switch (units_from)
                {
                    case "c":
                        return Math.Round(value, 0);
                    case "rev":
                        double revolutions = (1 / _resPos);
                        return Math.Round((value / revolutions), 0);
                    case "rad":
                        double radians = (1 / _resPos) * (Math.PI * 2);
                        return Math.Round((value / radians), 0);
                    case "º":
                        double degrees = (1 / _resPos) * (360.0);
                        return Math.Round((value / degrees), 0);
                    case "mm":
                        double millimeters = (1 / _resPos) * (_polePitch) * 1000;
                        return Math.Round((value / millimeters), 0);
                    case "um":
                        double micrometers = (1 / _resPos) * (_polePitch) * 1000.0 * 1000.0;
                        return Math.Round((value / micrometers), 0);
                    default:
                        return Math.Round(value, 0);
                }
            }
            else
            {
                return Math.Round(value, 0);
            }

        }

        /// <summary>
        /// Reverse of velocityNativeToUser. m/s keeps four decimals; all the others round to whole
        /// counts per second. With _resVel zero, 1/_resVel is positive infinity, so rpm, rad/s and
        /// º/s give 0 for any finite input.
        /// </summary>
        public double velocityUserToNative(double value, string units_from)
        {
            // Activate only if velocitysensor is at least tachometer
            if (_ownerMotionController.ConfigHelper.FeedbacksSettings.IsVelocityFeedBackActive())
            {
                switch (units_from)
                {
                    case "c/s":
                        return Math.Round(value, 0);
                    case "rpm":
                        double rpm = (1 / _resVel) * 60;
                        return Math.Round((value / rpm), 0);
                    case "rad/s":
                        double radians = (1 / _resVel) * (Math.PI * 2);
                        return Math.Round((value / radians), 0);
                    case "º/s":
                        double degrees = (1 / _resVel) * 360.0;
                        return Math.Round((value / degrees), 0);
                    case "mm/s":
                        double millimeters = (1 / _resVel) * (_polePitch) * 1000;
                        return Math.Round((value / millimeters), 0);
                    case "m/s":
                        double meters = (1 / _resVel) * (_polePitch);
                        return Math.Round((value / meters), 4);
                    case "um/s":
                        double micrometers = (1 / _resVel) * (_polePitch) * 1000.0 * 1000.0;
                        return Math.Round((value / micrometers), 0);
                    default:
                        return Math.Round(value, 0);
                }
            }
            else
            {
                return Math.Round(value, 0);
            }
        }

        /// <summary>
        /// Reverse of accelerationNativeToUser, gated on position feedback. Results are whole
        /// counts except m/s2, which keeps four decimals.
        /// </summary>
        public double accelerationUserToNative(double value, string units_from)
        {
            // Activate only if positionsensor is at least tachometer
            if (_ownerMotionController.ConfigHelper.FeedbacksSettings.IsPositionFeedBackActive())
            {
                switch (units_from)
                {
                    case "c/s2":
                        return Math.Round(value, 0);
                    case "rev/s2":
                        double revolutions = (1 / _resAcc);
                        return Math.Round((value / revolutions), 0);
                    case "rad/s2":
                        double radians = (1 / _resAcc) * 2.0 * Math.PI;
                        return Math.Round((value / radians), 0);
                    case "º/s2":
                        double degrees = (1 / _resAcc) * 360.0;
                        return Math.Round((value / degrees), 0);
                    case "mm/s2":
                        double millimeters = (1 / _resAcc) * (_polePitch) * 1000;
                        return Math.Round((value / millimeters), 0);
                    case "m/s2":
                        double meters = (1 / _resAcc) * (_polePitch);
                        return Math.Round((value / meters), 4);
                    case "um/s2":
                        double micrometers = (1 / _resAcc) * (_polePitch) * 1000.0 * 1000.0;
                        return Math.Round((value / micrometers), 0);
                    case "rpm/s":
                        double rpms = (1 / _resAcc);
                        // value / (1 / _resAcc) / 60 equals value * _resAcc / 60. For example, 120
                        // rpm/s at 4000 gives 8000 c/s2.
                        return Math.Round((value / rpms / 60), 0);
                    default:
                        return Math.Round(value, 0);
                }
            }
            else
            {
                return Math.Round(value, 0);
            }
        }

        /// <summary>
        /// Turns a torque or force entered by the user into per-thousand of MotorRatedTorque,
        /// rounded to a whole number. mN and mNm share one formula, and so do N and Nm.
        /// </summary>
        public double torqueUserToNative(double value, string units_from)
        {
            if (units_from.Contains("cont force"))
            {
                units_from = "cont force";
            }
            else if (units_from.Contains("rated torque"))
            {
                units_from = "rated torque";
            }

            switch (units_from)
            {
                case "rated torque":
                case "cont force":
                    return Math.Round(value, 0);
                case "mN":
                case "mNm":
                    // Example: 1000 mNm with MotorRatedTorque 2000 gives 1000 * 1000 / 2000 = 500
                    // per-thousand; the next case turns 1 Nm into 500 as well.
                    return Math.Round(((value * 1000) / _ownerMotionController.ConfigHelper.MotorSettings.MotorRatedTorque), 0);
                case "N":
                case "Nm":
                    return Math.Round(((value * 1000 * 1000) / _ownerMotionController.ConfigHelper.MotorSettings.MotorRatedTorque), 0);
                default:
                    return Math.Round(value, 0);
            }
        }

        /// <summary>
        /// Inverse of torqueRatedToValue, without rounding. For example, 500 with MotorRatedTorque
        /// 2000 gives 250 per-thousand.
        /// </summary>
        public double torqueValueToRated(double value)
        {
            return (value / _ownerMotionController.ConfigHelper.MotorSettings.MotorRatedTorque * 1000);
        }

        /// <summary>
        /// A value to per-thousand of MotorRatedCurrent, without rounding. For example, 1500 with
        /// 3000 gives 500.
        /// </summary>
        public double currentValueToRated(double value)
        {
            return ((value) * 1000 / _ownerMotionController.ConfigHelper.MotorSettings.MotorRatedCurrent);
        }

        /// <summary>
        /// Same with a given rated current. A rating of 0 makes the double division return infinity
        /// or NaN rather than throw.
        /// </summary>
        public double currentValueToRated(double value, uint u32RatedCurrentValue)
        {
            return ((value) * 1000 / u32RatedCurrentValue);
        }

        /// <summary>
        /// The Get*UserValue and Get*DriveValue helpers convert using the unit currently selected,
        /// which is why CalculateResolution can call them without naming a unit.
        /// </summary>
        public double GetPositionUserValue(double position_c)
        {
            return this.positionNativeToUser(position_c, PositionUnit);
        }

        public double GetPositionDriveValue(double position_userUnits)
        {
            return this.positionUserToNative(position_userUnits, PositionUnit);
        }

        public double GetVelocityUserValue(double velocity_c_s)
        {
            return this.velocityNativeToUser(velocity_c_s, VelocityUnit);
        }

        public double GetVelocityDriveValue(double velocity_userUnits)
        {
            return this.velocityUserToNative(velocity_userUnits, VelocityUnit);
        }

        public double GetAccelerationUserValue(double acceleration_c_s2)
        {
            return this.accelerationNativeToUser(acceleration_c_s2, AccelerationUnit);
        }

        public double GetAccelerationDriveValue(double acceleration_userUnits)
        {
            return this.accelerationUserToNative(acceleration_userUnits, AccelerationUnit);
        }

        /// <summary>
        /// Picks the force unit for linear motors and the torque unit otherwise, through
        /// GetTorqueUnits.
        /// </summary>
        public double GetTorqueUserValue(double torque_perThousandRatedTorque)
        {
            return this.torqueNativeToUser(torque_perThousandRatedTorque, GetTorqueUnits(_ownerMotionController));
        }

        public double GetTorqueDriveValue(double torque_userUnits)
        {
            return this.torqueUserToNative(torque_userUnits, GetTorqueUnits(_ownerMotionController));
        }

        /// <summary>
        /// Converts only when the given native unit text is exactly one of the native spellings
        /// below. Anything else is returned unchanged, as if it had no unit.
        /// </summary>
        public double GetUserValue(double nativeValue, String nativeUnitsFrom)
        {
            double result;

            switch (nativeUnitsFrom)
            {
                case "c":
                    result = GetPositionUserValue(nativeValue);
                    break;
                case "c/s":
                    result = GetVelocityUserValue(nativeValue);
                    break;
                case "c/s2":
                    result = GetAccelerationUserValue(nativeValue);
                    break;
                case "‰ cont force":
                case "‰ rated torque":
                    result = GetTorqueUserValue(nativeValue);
                    break;
                default:
                    result = nativeValue;
                    break;
            }

            return result;
        }


        /// <summary>
        /// Parses the text through the DataConverter parser that matches the integer type and
        /// widens the result to double. Types that are not listed give 0. Values beyond 2^53 in the
        /// 64-bit cases lose precision in the double.
        /// </summary>
        public static double GetValue(DataTypeValue dataType, String value)
        {
            double valueToTransform = 0;
            switch (dataType)
            {
                case DataTypeValue.UInt8:
                    valueToTransform = (double)DataConverter.getNumericValueU8(value);
                    break;
                case DataTypeValue.UInt16:
                    valueToTransform = (double)DataConverter.getNumericValueU16(value);
                    break;
                case DataTypeValue.UInt32:
                    valueToTransform = (double)DataConverter.getNumericValueU32(value);
                    break;
                case DataTypeValue.UInt64:
                    valueToTransform = (double)DataConverter.getNumericValueU64(value);
                    break;
                case DataTypeValue.Int8:
                    valueToTransform = (double)DataConverter.getNumericValue8(value);
                    break;
                case DataTypeValue.Int16:
                    valueToTransform = (double)DataConverter.getNumericValue16(value);
                    break;
                case DataTypeValue.Int32:
                    valueToTransform = (double)DataConverter.getNumericValue32(value);
                    break;
                case DataTypeValue.Int64:
                    valueToTransform = (double)DataConverter.getNumericValue64(value);
                    break;
                default:
                    valueToTransform = 0;
                    break;
            }
            return valueToTransform;
        }

        /// <summary>
        /// Loads every input of the resolution formulas from ConfigHelperSync, the copy kept in
        /// step with the drive. If any step throws, the fields already set keep their new values,
        /// the rest keep their old ones, and the calculation continues.
        /// </summary>
        private void UpdateResolutionDependantVariables()
        {

            try
            {
                _eMotorType = _ownerMotionController.ConfigHelperSync.MotorSettings.MotorType;
                _eVelocitySensor = _ownerMotionController.ConfigHelperSync.FeedbacksSettings.VelocitySensor;
                _ePositionSensor = _ownerMotionController.ConfigHelperSync.FeedbacksSettings.PositionSensor;

                // Linear voice-coil and linear brushed DC motors use the stroke as the length per
                // period; every other motor type uses the linear pole pitch.
                if (_eMotorType == MCManager.Models.Enums.MotorTypes.LinearVoiceCoil || _eMotorType == MCManager.Models.Enums.MotorTypes.LinearBrushedDC)
                {
                    _polePitch = (_ownerMotionController.ConfigHelperSync.MotorSettings.Stroke) / 1000.0;
                }
                else
                {
                    _polePitch = (_ownerMotionController.ConfigHelperSync.MotorSettings.LinearPolePitch) / 1000.0;
                }
                // Pole pairs come as text and are parsed to a byte; the Halls formulas multiply by
                // them.
                _pairPoles = DataConverter.getNumericValueU8(_ownerMotionController.ConfigHelperSync.MotorSettings.PairPoles);

                _posEncInc = _ownerMotionController.ConfigHelperSync.SensorsSettings.DigitalEncoderTotalResolution;
                // For example, 17 single-turn bits give 2^17 = 131072 counts per revolution.
                _posEncAbs = Math.Pow(2, _ownerMotionController.ConfigHelperSync.SensorsSettings.SSIAbsoluteEncoderNumberOfSingleTurnBits);
                _sinCosMultiplierFactor = (short)Math.Round(SettingsSensors.GetValueFromMultiplierFactor(_ownerMotionController.ConfigHelperSync.SensorsSettings.SinCosMultiplierFactor), 0);
                _positionEncoderResolutionMotorRevolution = _ownerMotionController.ConfigHelperSync.SensorsSettings.MotorRevolution;
                
                // Taken from the synced value of the tachometer resolution object when the drive
                // has one; otherwise a fixed 2000 is used.
                MCObject tachometerResolutionObject = _ownerMotionController.getObjectByIndex("0x6090", "0x01");

                if (tachometerResolutionObject != null)
                {
                    _velEncInc = DataConverter.getNumericValueU32(tachometerResolutionObject.SyncValue);
                }
                else
                {
                    _velEncInc = 2000;
                }

                _microstepBits = _ownerMotionController.ConfigHelperSync.MotorSettings.StepperMicrostepBits;
                _stepsRev = DataConverter.getNumericValueU16(_ownerMotionController.ConfigHelperSync.MotorSettings.StepperStepsPerRevolution);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Keeps one object at its earlier user value after a resolution change. The current native
        /// values are converted to user units with the new resolution; if either user value moved,
        /// both earlier user values are converted back to native, clamped to the object's data
        /// type, and stored. Returns true only when a rewrite happened.
        /// </summary>
        private bool RestoreObject(String index, String subIndex, ObjectMotionType eMotionType, double previousUserValue, double previousUserValueSync, double newNativeValue, double newNativeValueSync)
        {
            bool restored = false;

            double newUserValue = double.NaN;
            double newUserValueSync = double.NaN;

            switch (eMotionType)
            {
                case ObjectMotionType.Position:
                    newUserValue = GetPositionUserValue(newNativeValue);
                    newUserValueSync = GetPositionUserValue(newNativeValueSync);
                    break;
                case ObjectMotionType.Velocity:
                    newUserValue = GetVelocityUserValue(newNativeValue);
                    newUserValueSync = GetVelocityUserValue(newNativeValueSync);
                    break;
                case ObjectMotionType.Acceleration:
                    newUserValue = GetAccelerationUserValue(newNativeValue);
                    newUserValueSync = GetAccelerationUserValue(newNativeValueSync);
                    break;
                case ObjectMotionType.Torque:
                    newUserValue = GetTorqueUserValue(newNativeValue);
                    newUserValueSync = GetTorqueUserValue(newNativeValueSync);
                    break;
                default:                    
                    break;
            }

            // Any NaN, from the mode capture or from a kind with no conversion, skips the object
            // and leaves it untouched.
            if (!(double.IsNaN(previousUserValue) || double.IsNaN(previousUserValueSync) || double.IsNaN(newUserValue) || double.IsNaN(newUserValueSync)))
            {

                // Example: a position window captured as 90º at 4000 counts per revolution. After
                // the change to 8000 the stored 1000 counts read 45º, which differs, so 2000
                // counts are written.
                if (previousUserValue != newUserValue || previousUserValueSync != newUserValueSync)
                {
                    // Looked up again by index and subindex, because the native values passed in
                    // are only copies.
                    MCObject objectToRestore = _ownerMotionController.getObjectByIndex(index, subIndex);

                    switch (eMotionType)
                    {
                        case ObjectMotionType.Position:

                            // The synced copy is updated and the same text written to the drive,
                            // so both agree. Value, the locally edited copy, is then converted
                            // from its own captured user value.
                            objectToRestore.SyncValue = DataConverter.checkBoundaries(GetPositionDriveValue(previousUserValueSync), objectToRestore.DataType).ToString();
                            _ownerMotionController.writeMCObjectToNetwork(objectToRestore, DataConverter.checkBoundaries(GetPositionDriveValue(previousUserValueSync), objectToRestore.DataType).ToString());

                            objectToRestore.Value = DataConverter.checkBoundaries(GetPositionDriveValue(previousUserValue), objectToRestore.DataType).ToString();

                            break;
                        case ObjectMotionType.Velocity:
                            objectToRestore.SyncValue = DataConverter.checkBoundaries(GetVelocityDriveValue(previousUserValueSync), objectToRestore.DataType).ToString();
                            _ownerMotionController.writeMCObjectToNetwork(objectToRestore, DataConverter.checkBoundaries(GetVelocityDriveValue(previousUserValueSync), objectToRestore.DataType).ToString());

                            objectToRestore.Value = DataConverter.checkBoundaries(GetVelocityDriveValue(previousUserValue), objectToRestore.DataType).ToString();

                            break;
                        case ObjectMotionType.Acceleration:
                            objectToRestore.SyncValue = DataConverter.checkBoundaries(GetAccelerationDriveValue(previousUserValueSync), objectToRestore.DataType).ToString();
                            _ownerMotionController.writeMCObjectToNetwork(objectToRestore, DataConverter.checkBoundaries(GetAccelerationDriveValue(previousUserValueSync), objectToRestore.DataType).ToString());

                            objectToRestore.Value = DataConverter.checkBoundaries(GetAccelerationDriveValue(previousUserValue), objectToRestore.DataType).ToString();

                            break;
                        case ObjectMotionType.Torque:
                            objectToRestore.SyncValue = DataConverter.checkBoundaries(GetTorqueDriveValue(previousUserValueSync), objectToRestore.DataType).ToString();
                            _ownerMotionController.writeMCObjectToNetwork(objectToRestore, DataConverter.checkBoundaries(GetTorqueDriveValue(previousUserValueSync), objectToRestore.DataType).ToString());

                            objectToRestore.Value = DataConverter.checkBoundaries(GetTorqueDriveValue(previousUserValue), objectToRestore.DataType).ToString();
                            break;
                        default:
                            break;
                    }

                    // Records the object's category once, so CalculateResolution can refresh its
                    // models after all the writes.
                    Category objectCategory = CategoryHelper.GetCategory(objectToRestore);
                    if (!_categoriesToUpdate.Contains(objectCategory))
                    {
                        _categoriesToUpdate.Add(objectCategory);
                    }
                    restored = true;
                }
            }
            return restored;
        }

        /// <summary>
        /// The lowest byte is cleared before the lookup, so codes that differ only in that byte map
        /// to the same unit. For example, 0x00B500FF is looked up as 0x00B50000.
        /// </summary>
        static public String GetUnitsFromValue(uint value)
        {
            value = value & 0xFFFFFF00;

            return GetUnitsStringFromValue(value);
        }

        /// <summary>
        /// Gives the code for a unit as hexadecimal text with a 0x prefix, or an empty string for a
        /// unit that is not known.
        /// </summary>
        static public String GetValueFromUnits(String units)
        {
            return GetValueStringFromUnitsString(units);
        }

        /// <summary>
        /// True when the selected position unit shows whole counts: "c", the empty string and any
        /// unknown text count as integer.
        /// </summary>
        public bool IsIntegerPosition()
        {
            switch (_positionUnit)
            {
                case "rev":
                case "rad":
                case "º":
                case "mm":
                case "um":
                    return false;
                case "c":
                default:
                    return true;
            }
        }

        /// <summary>
        /// Velocity version: only "c/s" and units that are not listed give integer values.
        /// </summary>
        public bool IsIntegerVelocity()
        {
            switch (_velocityUnit)
            {
                case "rpm":
                case "rad/s":
                case "º/s":
                case "mm/s":
                case "m/s":
                case "um/s":
                    return false;
                case "c/s":
                default:
                    return true;
            }
        }

        /// <summary>
        /// Acceleration version: only "c/s2" and units that are not listed give integer values.
        /// </summary>
        public bool IsIntegerAcceleration()
        {
            switch (_accelerationUnit)
            {
                case "rev/s2":
                case "rpm/s":
                case "rad/s2":
                case "º/s2":
                case "mm/s2":
                case "m/s2":
                case "um/s2":
                    return false;
                case "c/s2":
                default:
                    return true;
            }
        }

        /// <summary>
        /// Compares with entry 2 of the torque list, "‰ rated torque", the only torque unit whose
        /// values stay whole numbers.
        /// </summary>
        public bool IsIntegerTorque()
        {
            if (RotaryTorqueUnit == RotaryTorqueUnitValues[2])
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True for units that suit a linear axis. The native count units appear in both this list
        /// and the rotary one.
        /// </summary>
        static public bool isLinearUnits(String units)
        {
            switch (units)
            {
                case "c":
                case "mm":
                case "um":
                case "c/s":
                case "mm/s":
                case "m/s":
                case "um/s":
                case "c/s2":
                case "mm/s2":
                case "m/s2":
                case "um/s2":
                    return true;
                default: return false;
            }
        }

        /// <summary>
        /// True for units that suit a rotary axis, native count units included.
        /// </summary>
        static public bool isRotaryUnits(String units)
        {
            switch (units)
            {
                case "c":
                case "rev":
                case "rad":
                case "º":
                case "c/s":
                case "rpm":
                case "rad/s":
                case "º/s":
                case "c/s2":
                case "rev/s2":
                case "rad/s2":
                case "º/s2":
                case "rpm/s":
                    return true;
                default: return false;
            }
        }

        /// <summary>
        /// Reads the units from the controller's own converter, so it reflects the current force or
        /// torque choice for that controller's motor.
        /// </summary>
        static public string GetTorqueUnits(MotionController motionController)
        {
            string ret;

            if (SettingsMotor.IsLinear(motionController.ConfigHelper.MotorSettings.MotorType))
            {
                ret = motionController.UnitsConverter.LinearForceUnit;
            }
            else
            {
                ret = motionController.UnitsConverter.RotaryTorqueUnit;
            }

            return ret;

        }

        /// <summary>
        /// Always the milli units, mN or mNm, whichever unit is selected.
        /// </summary>
        static public string GetRatedTorqueUnits(MotionController motionController)
        {
            string ret;

            if (SettingsMotor.IsLinear(motionController.ConfigHelper.MotorSettings.MotorType))
            {
                ret = "mN";
            }
            else
            {
                ret = "mNm";
            }

            return ret;

        }

        // Private functions
        private void createAvailableValues()
        {
            // The first entry of each list is the default unit. Adding, removing or reordering
            // entries changes those defaults and the index pairing that the other methods rely on.
            _positionUnitValues = new ObservableCollection<string>();
            _positionUnitValues.Add("c");
            _positionUnitValues.Add("º");
            _positionUnitValues.Add("rad");
            _positionUnitValues.Add("rev");
            _positionUnitValues.Add("mm");
            _positionUnitValues.Add("um");

            _velocityUnitValues = new ObservableCollection<string>();
            _velocityUnitValues.Add("c/s");
            _velocityUnitValues.Add("º/s");
            _velocityUnitValues.Add("rad/s");
            _velocityUnitValues.Add("rpm");
            _velocityUnitValues.Add("mm/s");
            _velocityUnitValues.Add("m/s");
            _velocityUnitValues.Add("um/s");

            _accelerationUnitValues = new ObservableCollection<string>();
            _accelerationUnitValues.Add("c/s2");
            _accelerationUnitValues.Add("º/s2");
            _accelerationUnitValues.Add("rad/s2");
            _accelerationUnitValues.Add("rev/s2");
            _accelerationUnitValues.Add("rpm/s");
            _accelerationUnitValues.Add("mm/s2");
            _accelerationUnitValues.Add("m/s2");
            _accelerationUnitValues.Add("um/s2");

            // The force and torque lists must stay the same length and in matching order: entry i
            // of one is paired with entry i of the other.
            _forceUnitValues = new ObservableCollection<string>();
            _forceUnitValues.Add("mN");
            _forceUnitValues.Add("N");
            _forceUnitValues.Add("‰ cont force");

            _torqueUnitValues = new ObservableCollection<string>();
            _torqueUnitValues.Add("mNm");
            _torqueUnitValues.Add("Nm");
            _torqueUnitValues.Add("‰ rated torque");
        }

        /// <summary>
        /// Maps by position in the lists: "mN" gives "mNm", "N" gives "Nm", and "‰ cont force"
        /// gives "‰ rated torque".
        /// </summary>
        private void SetAssociatedTorqueUnit(string forceUnit)
        {
            _torqueUnit = RotaryTorqueUnitValues[LinearForceUnitValues.IndexOf(forceUnit)];

            OnPropertyChanged("RotaryTorqueUnit");
        }

        /// <summary>
        /// Reverse mapping, torque to force, using the same pairing by index.
        /// </summary>
        private void SetAssociatedForceUnit(string torqueUnit)
        {
            _forceUnit = LinearForceUnitValues[RotaryTorqueUnitValues.IndexOf(torqueUnit)];

            OnPropertyChanged("LinearForceUnit");
        }

        /// <summary>
        /// Looks up the unit text for a code after masking. Any code that is not listed returns
        /// String.Empty.
        /// </summary>
        private static String GetUnitsStringFromValue(uint value)
        {
            switch (value)
            {
                case 0x00B50000:
                    return "c";
                case 0xFD010000:
                    return "mm";
                case 0xFA010000:
                    return "um";
                case 0x00B40000:
                    return "rev";
                case 0x00100000:
                    return "rad";
                case 0x00410000:
                    return "º";
                case 0x00B50300:
                    return "c/s";
                case 0xFD010300:
                    return "mm/s";
                case 0x00010300:
                    return "m/s";
                case 0xFA010300:
                    return "um/s";
                case 0x00B44700:
                    return "rpm";
                case 0x00100300:
                    return "rad/s";
                case 0x00410300:
                    return "º/s";
                case 0x00B55700:
                    return "c/s2";
                case 0xFD015700:
                    return "mm/s2";
                case 0x00015700:
                    return "m/s2";
                case 0xFA015700:
                    return "um/s2";
                case 0x00B45700:
                    return "rev/s2";
                case 0x00105700:
                    return "rad/s2";
                case 0x00415700:
                    return "º/s2";
                case 0x00C00000:
                    return "rpm/s";
                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// Reverse of the table above. "X" formatting drops leading zeros, so "c" gives "0xB50000".
        /// An unknown unit gives an empty string, without the prefix.
        /// </summary>
        private static String GetValueStringFromUnitsString(String units)
        {
            switch (units)
            {
                case "c":
                    return "0x" + (0x00B50000).ToString("X");
                case "mm":
                    return "0x" + (0xFD010000).ToString("X");
                case "um":
                    return "0x" + (0xFA010000).ToString("X");
                case "rev":
                    return "0x" + (0x00B40000).ToString("X");
                case "rad":
                    return "0x" + (0x00100000).ToString("X");
                case "º":
                    return "0x" + (0x00410000).ToString("X");
                case "c/s":
                    return "0x" + (0x00B50300).ToString("X");
                case "mm/s":
                    return "0x" + (0xFD010300).ToString("X");
                case "m/s":
                    return "0x" + (0x00010300).ToString("X");
                case "um/s":
                    return "0x" + (0xFA010300).ToString("X");
                case "rpm":
                    return "0x" + (0x00B44700).ToString("X");
                case "rad/s":
                    return "0x" + (0x00100300).ToString("X");
                case "º/s":
                    return "0x" + (0x00410300).ToString("X");
                case "c/s2":
                    return "0x" + (0x00B55700).ToString("X");
                case "mm/s2":
                    return "0x" + (0xFD015700).ToString("X");
                case "m/s2":
                    return "0x" + (0x00015700).ToString("X");
                case "um/s2":
                    return "0x" + (0xFA015700).ToString("X");
                case "rev/s2":
                    return "0x" + (0x00B45700).ToString("X");
                case "rad/s2":
                    return "0x" + (0x00105700).ToString("X");
                case "º/s2":
                    return "0x" + (0x00415700).ToString("X");
                case "rpm/s":
                    return "0x" + (0x00C00000).ToString("X");
                default:
                    return String.Empty;
            }
        }
    }
}
