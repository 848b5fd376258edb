/*
 * Holds a motion controller's commutation settings for a data-bound view and converts them to and
 * from the hex-text codes exchanged with the device. At construction, the owning MotionController
 * is asked for the drive's supported feedbacks and for objects looked up by index and subindex.
 * Together these decide what the sensor, initial-angle and alignment-method lists offer, and which
 * process parameters can be edited. The sensor and initial-angle setters call back into the owner
 * to refresh warnings and tree-node visibility, and every property change raised after
 * construction triggers the Commutation category update through CategoryHelper. The static
 * converters are lookups that throw on unknown codes or labels, except the sensor pair, which fall
 * back to None or an empty string.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Telerik.Windows.Controls;
using MCManager.Models.Enums;

namespace MCManager.Models
{
    public class SettingsCommutation : ViewModelBase
    {
        // ATTRIBUTES
        #region Attributes

        private PositionFeedbacks _sCommutationSensor;
        /// <summary>
        /// Never assigned in the constructor, so until ReferenceSensor is set it holds the default
        /// value of PositionFeedbacks.
        /// </summary>
        private PositionFeedbacks _sReferenceSensor;
        /// <summary>
        /// Built once by createAvailableValues; DigitalEncoder and Sensorless can appear in the
        /// commutation list but never in the reference list, and both lists always end with None.
        /// </summary>
        private ObservableCollection<PositionFeedbacks> _commutationSensorValues;
        private ObservableCollection<PositionFeedbacks> _referenceSensorValues;

        /// <summary>
        /// Set by the constructor to the first entry of InitialAngleDeterminationValues, and left
        /// null when that list is empty.
        /// </summary>
        private string _sInitialAngleDetermination;
        private ObservableCollection<string> _initialAngleDeterminationValues;
        
        // Classical Method
        private string _sProcessTime;
        private double _dProcessCurrent;
        private string _sProcessTolerance;
        private double _dInitialRotorAngle;
        /// <summary>
        /// The three CanConfigure flags are set only by createAvailableValues, from whether
        /// subindices 0x01 to 0x03 of object 0x2306 exist.
        /// </summary>
        private bool _canConfigureProcessTime;
        private bool _canConfigureProcessCurrent;
        private bool _canConfigureProcessTolerance;

        // Alignment Method
        private string _sAlignmentMethodDetermination;
        /// <summary>
        /// Gets both alignment methods only when object 0x2306 exists, the same condition that adds
        /// the forced alignment option.
        /// </summary>
        private ObservableCollection<string> _alignmentMethodValues;

        // Alignment method shaking
        private double _dAlignmentMethodValue;
        private string _sShakingTime;
        private string _sShakingMaximumVoltage;
        private double _dShakingFrequency;
        private double _dMinimumAngleVariation;        

        /// <summary>
        /// Supplies device information and object lookups, and receives warning and tree-visibility
        /// refreshes; it must be assigned before createAvailableValues runs.
        /// </summary>
        private MotionController _ownerMotionController;

        #endregion Attributes

        // CONSTANTS
        #region Constants
        public const string FORCE_ALIGNMENT_METHOD = "Forced alignment method";       // 0x0
        public const string INITIAL_ROTOR_POSITION_KNOWN = "Initial rotor position known";     // 0x2
        public const string NON_INCREMENTAL_SENSOR_USED = "Non incremental sensor used";      // 0x1

        /// <summary>
        /// The converters switch on these label strings, so editing the text changes which labels
        /// convert back to codes.
        /// </summary>
        public const string CLASSICAL_ALIGNMENT_METHOD = "Classical alignment method";         // 0x0
        public const string RICARDO_ALIGNMENT_METHOD = "Shaking alignment method";           // 0x1

        #endregion Constants
    
        /// <summary>
        /// Order matters: the owner is stored before createAvailableValues reads it, and the
        /// PropertyChanged handler is attached last, so the CanConfigure notifications raised while
        /// building the lists do not trigger the category update. Fields are set directly, not
        /// through the properties, so no warning or tree-visibility refresh reaches the owner
        /// during construction.
        /// </summary>
        public SettingsCommutation(MotionController motionController)
        {
       
            _ownerMotionController = motionController;
            createAvailableValues();

            _sCommutationSensor = PositionFeedbacks.None;

            // Example: if only objects 0x2307 and 0x2308 exist, the list is [Initial rotor
            // position known, Non incremental sensor used] and the first becomes the default; the
            // alignment list is then empty, so AlignmentMethodDetermination stays null.
            if (InitialAngleDeterminationValues.Count > 0)
            {
                _sInitialAngleDetermination = InitialAngleDeterminationValues.ElementAt(0);

                if (AlignmentMethodDeterminationValues.Count > 0)
                {
                    _sAlignmentMethodDetermination = AlignmentMethodDeterminationValues.ElementAt(0);
                }
            }
            this.PropertyChanged += new PropertyChangedEventHandler(SettingsProfiler_PropertyChanged);
        }

        // GETTERS AND SETTERS 
        #region Getters and Setters

        public PositionFeedbacks CommutationSensor
        {
            get { return _sCommutationSensor; }
            // UpdateCommutationSettingsWarnings runs with the new value already stored, then
            // PropertyChanged fires, which also runs the category update through the constructor's
            // handler, and tree-node visibility is refreshed last. ReferenceSensor and
            // InitialAngleDetermination follow the same order.
            set
            {
                _sCommutationSensor = value;
                _ownerMotionController.UpdateCommutationSettingsWarnings();
                OnPropertyChanged("CommutationSensor");
                _ownerMotionController.setTreeNodesVisibility(); 
            }
        }
        public ObservableCollection<PositionFeedbacks> CommutationSensorValues
        {
            get { return _commutationSensorValues; }
            set { _commutationSensorValues = value;
                OnPropertyChanged("CommutationSensorValues");
            }
        }

        public PositionFeedbacks ReferenceSensor
        {
            get { return _sReferenceSensor; }
            set
            {
                _sReferenceSensor = value;
                _ownerMotionController.UpdateCommutationSettingsWarnings();
                OnPropertyChanged("ReferenceSensor");
                _ownerMotionController.setTreeNodesVisibility(); 
            }
        }
        public ObservableCollection<PositionFeedbacks> ReferenceSensorValues
        {
            get { return _referenceSensorValues; }
            set
            {
                _referenceSensorValues = value;
                OnPropertyChanged("ReferenceSensorValues");
            }
        }

        public string InitialAngleDetermination
        {
            get { return _sInitialAngleDetermination; }
            set
            {
                _sInitialAngleDetermination = value;
                _ownerMotionController.UpdateCommutationSettingsWarnings();
                OnPropertyChanged("InitialAngleDetermination");
                _ownerMotionController.setTreeNodesVisibility(); 
            }
        }

        public ObservableCollection<string> InitialAngleDeterminationValues
        {
            get { return _initialAngleDeterminationValues; }
            set
            {
                _initialAngleDeterminationValues = value;
                OnPropertyChanged("InitialAngleDeterminationValues");
            }
        }

        /// <summary>
        /// Process time and tolerance are kept as text, while current and rotor angle are doubles;
        /// these setters do no validation and do not call the owner, so only the category update
        /// through PropertyChanged runs.
        /// </summary>
        public string ProcessTime
        {
            get { return _sProcessTime; }
            set
            {
                _sProcessTime = value;
                OnPropertyChanged("ProcessTime");
            }
        }

        public double ProcessCurrent
        {
            get { return _dProcessCurrent; }
            set
            {
                _dProcessCurrent = value;
                OnPropertyChanged("ProcessCurrent");
            }
        }

        public string ProcessTolerance
        {
            get { return _sProcessTolerance; }
            set
            {
                _sProcessTolerance = value;
                OnPropertyChanged("ProcessTolerance");
            }
        }

        public double InitialRotorAngle
        {
            get { return _dInitialRotorAngle; }
            set
            {
                _dInitialRotorAngle = value;
                OnPropertyChanged("InitialRotorAngle");
            }
        }

        /// <summary>
        /// The private setters fix these flags at construction, and they raise PropertyChanged like
        /// the public properties.
        /// </summary>
        public bool CanConfigureProcessTime
        {
            get { return _canConfigureProcessTime; }
            private set { _canConfigureProcessTime = value; OnPropertyChanged("CanConfigureProcessTime"); }
        }

        public bool CanConfigureProcessCurrent
        {
            get { return _canConfigureProcessCurrent; }
            private set { _canConfigureProcessCurrent = value; OnPropertyChanged("CanConfigureProcessCurrent"); }
        }

        public bool CanConfigureProcessTolerance
        {
            get { return _canConfigureProcessTolerance; }
            private set { _canConfigureProcessTolerance = value; OnPropertyChanged("CanConfigureProcessTolerance"); }
        }

        /// <summary>
        /// Unlike the sensor and initial-angle setters, this one does not refresh warnings or
        /// tree-node visibility.
        /// </summary>
        public string AlignmentMethodDetermination
        {
            get { return _sAlignmentMethodDetermination; }
            set
            {
                _sAlignmentMethodDetermination = value;
                OnPropertyChanged("AlignmentMethodDetermination");
            }
        }

        public ObservableCollection<string> AlignmentMethodDeterminationValues
        {
            get { return _alignmentMethodValues; }
            set
            {
                _alignmentMethodValues = value;
                OnPropertyChanged("AlignmentMethodDeterminationValues");
            }
        }
        /// <summary>
        /// The shaking parameters follow the classical ones: time and maximum voltage are kept as
        /// text, frequency and minimum angle variation as doubles, with no validation.
        /// </summary>
        public string ShakingTime
        {
            get { return _sShakingTime; }
            set
            {
                _sShakingTime = value;
                OnPropertyChanged("ShakingTime");
            }
        }

        public string ShakingMaximumVoltage
        {
            get { return _sShakingMaximumVoltage; }
            set
            {
                _sShakingMaximumVoltage = value;
                OnPropertyChanged("ShakingMaximumVoltage");
            }
        }

        public double ShakingFrequency
        {
            get { return _dShakingFrequency; }
            set
            {
                _dShakingFrequency = value;
                OnPropertyChanged("ShakingFrequency");
            }
        }

        public double MinimumAngleVariation
        {
            get { return _dMinimumAngleVariation; }
            set
            {
                _dMinimumAngleVariation = value;
                OnPropertyChanged("MinimumAngleVariation");
            }
        }

        #endregion Getters and Setters


        // METHODS
        #region Methods

        public static PositionFeedbacks getCommutationSensorByValue(string value_str)
        {
             // The text is reduced to a byte by DataConverter before matching; for example, a byte
             // of 0x05 maps to SSIAbsoluteEncoder, which getValueByCommutationSensor writes back
             // as "0x5".
             byte value = DataConverter.getNumericValueU8(value_str);
                
             PositionFeedbacks commutationSensor;

            switch (value)
            {
                case 0x00:
                    commutationSensor = PositionFeedbacks.DigitalEncoder;
                    break;

                case 0x01:
                    commutationSensor = PositionFeedbacks.DigitalHalls;
                    break;

                case 0x02:
                    commutationSensor = PositionFeedbacks.AnalogHalls;
                    break;

                case 0x04:
                    commutationSensor = PositionFeedbacks.AnalogSignal;
                    break;

                case 0x05:
                    commutationSensor = PositionFeedbacks.SSIAbsoluteEncoder;
                    break;

                case 0x06:
                    commutationSensor = PositionFeedbacks.SinCos;
                    break;

                case 0x07:
                    commutationSensor = PositionFeedbacks.PWMSignal;
                    break;

                case 0x08:
                    commutationSensor = PositionFeedbacks.Resolver;
                    break;

                case 0x09:
                    commutationSensor = PositionFeedbacks.None;
                    break;

                case 0x0A:
                    commutationSensor = PositionFeedbacks.Sensorless;
                    break;

                case 0x0D:
                    commutationSensor = PositionFeedbacks.Panasonic;
                    break;

                // Unlisted codes such as 0x03, 0x0B or 0x0C read as None, the same as 0x09, so
                // writing the value back produces "0x9" rather than the original code.
                default:
                    commutationSensor = PositionFeedbacks.None;
                    break;
            }
            return commutationSensor;
        }

        /// <summary>
        /// Inverse of getCommutationSensorByValue, producing unpadded hex text such as "0xA" for
        /// Sensorless.
        /// </summary>
        public static string getValueByCommutationSensor(PositionFeedbacks feedback)
        {
            string value;

            switch (feedback)
            {
                case PositionFeedbacks.DigitalEncoder:
                    value = "0x0";
                    break;

                case PositionFeedbacks.DigitalHalls:
                    value = "0x1";
                    break;

                case PositionFeedbacks.AnalogHalls:
                    value = "0x2";
                    break;

                case PositionFeedbacks.AnalogSignal:
                    value = "0x4";
                    break;

                case PositionFeedbacks.SSIAbsoluteEncoder:
                    value = "0x5";
                    break;

                case PositionFeedbacks.SinCos:
                    value = "0x6";
                    break;

                case PositionFeedbacks.PWMSignal:
                    value = "0x7";
                    break;

                case PositionFeedbacks.Resolver:
                    value = "0x8";
                    break;

                case PositionFeedbacks.None:
                    value = "0x9";
                    break;

                case PositionFeedbacks.Sensorless:
                    value = "0xA";
                    break;

                case PositionFeedbacks.Panasonic:
                    value = "0xD";
                    break;
                    
                // A PositionFeedbacks value without a case yields an empty string instead of
                // throwing.
                default:
                    value = "";
                    break;
            }

            return value;
        }

        /// <summary>
        /// Maps a stored byte to its label; any value above 0x2, such as 3, throws a plain
        /// Exception rather than returning a default.
        /// </summary>
        public static string getInitialAngleFromValue(byte initial_angle)
        {
            switch (initial_angle)
            {
                case 0x0:
                    return FORCE_ALIGNMENT_METHOD;

                case 0x1:
                    return NON_INCREMENTAL_SENSOR_USED;

                case 0x2:
                    return INITIAL_ROTOR_POSITION_KNOWN;
            }

            throw new Exception("SettingsCommutation.getInitialAngleFromValue: INVALID VALUE: " + initial_angle);
        }

        /// <summary>
        /// Matching is exact and case-sensitive against the label constants; a null or unknown
        /// label falls through the switch and throws.
        /// </summary>
        public static string getValueFromInitialAngle(string initial_angle_determination)
        {
            switch (initial_angle_determination)
            {
                case FORCE_ALIGNMENT_METHOD:
                    return "0x0";

                case NON_INCREMENTAL_SENSOR_USED:
                    return "0x1";

                case INITIAL_ROTOR_POSITION_KNOWN:
                    return "0x2";
            }

            throw new Exception("SettingsCommutation.getInitialAngleFromValue: INVALID VALUE: " + initial_angle_determination);
        }

        /// <summary>
        /// Only 0x0 and 0x1 are accepted; any other byte throws.
        /// </summary>
        public static string getAlignmentMethodFromValue(byte alignment_method)
        {
            switch (alignment_method)
            {
                case 0x0:
                    return CLASSICAL_ALIGNMENT_METHOD;

                case 0x1:
                    return RICARDO_ALIGNMENT_METHOD;
            }

            throw new Exception("SettingsCommutation.getInitialAngleFromValue: INVALID VALUE: " + alignment_method);
        }

        /// <summary>
        /// Inverse of getAlignmentMethodFromValue, with the same exact-match rule and throw on null
        /// or unknown labels.
        /// </summary>
        public static string getValueFromAlignmentMethod(string alignment_method_determination)
        {
            switch (alignment_method_determination)
            {
                case CLASSICAL_ALIGNMENT_METHOD:
                    return "0x0";

                case RICARDO_ALIGNMENT_METHOD:
                    return "0x1";
            }

            throw new Exception("SettingsCommutation.getInitialAngleFromValue: INVALID VALUE: " + alignment_method_determination);
        }


        /// <summary>
        /// Attached to this object's own PropertyChanged, so every property change after
        /// construction, including the list and flag setters, calls CategoryHelper's node image
        /// update for the Commutation category; the sender and event arguments are ignored.
        /// </summary>
        private void SettingsProfiler_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CategoryHelper.UpdateNodeNotSyncImageVisibilityFromCategory(Category.Commutation, _ownerMotionController);
        }

        /// <summary>
        /// Builds every choice list and the CanConfigure flags from the connected device. It writes
        /// the list backing fields directly, so no list notifications are raised, and it must run
        /// after _ownerMotionController is set.
        /// </summary>
        private void createAvailableValues()
        {
            _commutationSensorValues = new ObservableCollection<PositionFeedbacks>();
            _referenceSensorValues = new ObservableCollection<PositionFeedbacks>();

            List<MCLIB_NET.EFeedbacksManaged> feedbacks_list;

            try
            {
                // Any exception along this chain, such as a missing device, channel or node, is
                // caught and handled like a null result.
                feedbacks_list = _ownerMotionController.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(_ownerMotionController.OnlineInfo.NodeID).DriveCapabilities.SupportedFeedbacks;
            }
            catch
            {
                feedbacks_list = null;
            }

            // Without device capabilities, every EFeedbacksManaged value counts as supported, so
            // the lists offer every sensor that has a case below.
            if (feedbacks_list == null)
            {
                feedbacks_list = new List<MCLIB_NET.EFeedbacksManaged>();
                foreach (MCLIB_NET.EFeedbacksManaged feedback in (MCLIB_NET.EFeedbacksManaged[])Enum.GetValues(typeof(MCLIB_NET.EFeedbacksManaged)))
                {
                    feedbacks_list.Add(feedback);
                }
            }
            // PositionFeedbacks 
            foreach (MCLIB_NET.EFeedbacksManaged object_id in (MCLIB_NET.EFeedbacksManaged[])Enum.GetValues(typeof(MCLIB_NET.EFeedbacksManaged)))
            {
                // Enum.GetValues returns values sorted by their underlying numbers, so the lists
                // follow that order rather than the device's; supported values without a case
                // below are skipped.
                if (feedbacks_list.Contains(object_id))
                {
                    switch (object_id)
                    {
                        // DigitalEncoder is added to the commutation list only, never to the
                        // reference list.
                        case MCLIB_NET.EFeedbacksManaged.DigitalEncoder:
                            _commutationSensorValues.Add(PositionFeedbacks.DigitalEncoder);
                            break;

                        case MCLIB_NET.EFeedbacksManaged.DigitalHalls:
                            _commutationSensorValues.Add(PositionFeedbacks.DigitalHalls);
                            _referenceSensorValues.Add(PositionFeedbacks.DigitalHalls);
                            break;

                        case MCLIB_NET.EFeedbacksManaged.AnalogHalls:
                            _commutationSensorValues.Add(PositionFeedbacks.AnalogHalls);
                            _referenceSensorValues.Add(PositionFeedbacks.AnalogHalls);
                            break;

                        case MCLIB_NET.EFeedbacksManaged.AnalogSignal:
                            _commutationSensorValues.Add(PositionFeedbacks.AnalogSignal);
                            _referenceSensorValues.Add(PositionFeedbacks.AnalogSignal);
                            break;

                        case MCLIB_NET.EFeedbacksManaged.SinCos:
                            _commutationSensorValues.Add(PositionFeedbacks.SinCos);
                            _referenceSensorValues.Add(PositionFeedbacks.SinCos);
                            break;

                        case MCLIB_NET.EFeedbacksManaged.PWMSignal:
                            _commutationSensorValues.Add(PositionFeedbacks.PWMSignal);
                            _referenceSensorValues.Add(PositionFeedbacks.PWMSignal);
                            break;

                        case MCLIB_NET.EFeedbacksManaged.Resolver:
                            _commutationSensorValues.Add(PositionFeedbacks.Resolver);
                            _referenceSensorValues.Add(PositionFeedbacks.Resolver);
                            break;

                        case MCLIB_NET.EFeedbacksManaged.SSIAbsoluteEncoder:
                            _commutationSensorValues.Add(PositionFeedbacks.SSIAbsoluteEncoder);
                            _referenceSensorValues.Add(PositionFeedbacks.SSIAbsoluteEncoder);
                            break;

                        case MCLIB_NET.EFeedbacksManaged.Panasonic:
                            _commutationSensorValues.Add(PositionFeedbacks.Panasonic);
                            _referenceSensorValues.Add(PositionFeedbacks.Panasonic);
                            break;

                        case MCLIB_NET.EFeedbacksManaged.SensorlessNCBF:
                            // Sensorless is offered for commutation only, and only when object
                            // 0x2360 subindex 0x00 exists and its Value, parsed as base-16 text,
                            // exceeds 0x07; for example, "8" adds it and "7" does not.
                            if (_ownerMotionController.getObjectByIndex("0x2360", "0x00") != null && Convert.ToInt32(_ownerMotionController.getObjectByIndex("0x2360", "0x00").Value, 16) > 0x07)
                            {
                                _commutationSensorValues.Add(PositionFeedbacks.Sensorless);
                            }
                            break;
                    }
                }
            }
            // Adding none to the list
            _commutationSensorValues.Add(PositionFeedbacks.None);
            // None is appended last to both lists unconditionally, so neither list is ever empty
            // and the constructor's default commutation sensor is always a listed entry.
            _referenceSensorValues.Add(PositionFeedbacks.None);
            
            // Init
            _initialAngleDeterminationValues = new ObservableCollection<string>();
            _alignmentMethodValues = new ObservableCollection<string>();

            // The order of these checks sets the list order: forced alignment, then known rotor
            // position, then non incremental sensor, each present only if its object exists. This
            // ordering is unrelated to their codes.
            if (_ownerMotionController.getObjectByIndex("0x2306", "0x0") != null)
            {
                _initialAngleDeterminationValues.Add(FORCE_ALIGNMENT_METHOD);
                _alignmentMethodValues.Add(CLASSICAL_ALIGNMENT_METHOD);
                _alignmentMethodValues.Add(RICARDO_ALIGNMENT_METHOD);
            }

            if (_ownerMotionController.getObjectByIndex("0x2307", "0x0") != null)
            {
                _initialAngleDeterminationValues.Add(INITIAL_ROTOR_POSITION_KNOWN);
            }

            if (_ownerMotionController.getObjectByIndex("0x2308", "0x0") != null)
            {
                _initialAngleDeterminationValues.Add(NON_INCREMENTAL_SENSOR_USED);
            }

            // These go through the private setters and raise PropertyChanged before the
            // constructor attaches its handler.
            CanConfigureProcessTime = _ownerMotionController.getObjectByIndex("0x2306", "0x01") != null;
            CanConfigureProcessCurrent = _ownerMotionController.getObjectByIndex("0x2306", "0x02") != null;
            CanConfigureProcessTolerance = _ownerMotionController.getObjectByIndex("0x2306", "0x03") != null;
        }

        #endregion Methods
    }
}
