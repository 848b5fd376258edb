/*
 * Holds one motion controller's homing settings as bindable properties. It also maps homing
 * methods and position feedbacks to media file names, switch-usage flags and numeric string codes.
 * The constructor writes defaults straight to the fields, then builds the list of selectable
 * startup homing sensors by asking the connected drive which feedbacks it supports. If that query
 * fails, every feedback is offered instead. Each setter raises PropertyChanged, and the class
 * listens to its own event, so any change refreshes the Homing category's not-synchronized
 * indicator; the HomingMethod setter first asks the owner controller to recompute its homing
 * warnings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Telerik.Windows.Controls;

namespace MCManager.Models
{
    /// <summary>
    /// ViewModelBase supplies PropertyChanged and OnPropertyChanged. Each instance is tied for its
    /// whole life to the MotionController passed to the constructor.
    /// </summary>
    public class SettingsHoming : ViewModelBase
    {
        #region Private properties

        /// <summary>
        /// Defaults to CurrentPosition. Changing it through the property also refreshes the owner's
        /// homing warnings.
        /// </summary>
        private Enums.HomingMethods _homingMethod;
        private double _dTorqueLimit;
        private double _dSpeedSwitchSearch;
        private double _dSpeedIndexSearch;
        private double _dHomingAcceleration;
        private double _dHomingOffset;
        /// <summary>
        /// Starts at 8000 in the constructor; the unsigned type rules out negative timeouts.
        /// </summary>
        private UInt32 _u32HomingTimeout;
        /// <summary>
        /// Defaults to DigitalEncoder even if the drive does not list it as supported, so the
        /// selected value may be missing from the available values.
        /// </summary>
        private Enums.PositionFeedbacks _sStartupHomingSensor;
        /// <summary>
        /// Choices offered for StartupHomingSensor; createAvailableValues fills it with the
        /// supported feedbacks and always ends it with None.
        /// </summary>
        private ObservableCollection<Enums.PositionFeedbacks> _startupHomingSensorValues;

        /// <summary>
        /// Used to query the drive, to update homing warnings and to pass to CategoryHelper. The
        /// HomingMethod setter dereferences it with no null check.
        /// </summary>
        private MotionController _ownerMotionController;

        #endregion

        #region Constructor
        /// <summary>
        /// The owner must be set before createAvailableValues runs, because that method reads the
        /// drive information through it.
        /// </summary>
        public SettingsHoming(MotionController motionController)
        {
            _ownerMotionController = motionController;
            // Defaults are written to the backing fields rather than through the setters, so
            // construction neither raises PropertyChanged nor calls UpdateHomingSettingsWarnings.
            _homingMethod = Enums.HomingMethods.CurrentPosition;
            _dTorqueLimit = 0;
            _dSpeedSwitchSearch = 0;
            _dSpeedIndexSearch = 0;
            _dHomingAcceleration = 0;
            _dHomingOffset = 0;
            _u32HomingTimeout = 8000;
            _sStartupHomingSensor = Enums.PositionFeedbacks.DigitalEncoder;
            createAvailableValues();

            //Process property changes
            PropertyChanged += SettingsProfiler_PropertyChanged;
        }

        /// <summary>
        /// Rebuilds the sensor choices from scratch. It walks every EFeedbacksManaged value, keeps
        /// those the drive supports and that have a matching PositionFeedbacks case, and then
        /// appends None.
        /// </summary>
        private void createAvailableValues()
        {
            _startupHomingSensorValues = new ObservableCollection<Enums.PositionFeedbacks>();

            #region Get supported feedbacks from drive
            List<MCLIB_NET.EFeedbacksManaged> supportedFeedbacksManaged;
            try
            {
                // Always reads the first channel and looks up this controller's node ID on it. Any
                // exception anywhere in this chain, such as no channels, no device or an unknown
                // node, is caught below and treated like a missing list.
                supportedFeedbacksManaged = _ownerMotionController.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(_ownerMotionController.OnlineInfo.NodeID).DriveCapabilities.SupportedFeedbacks;
            }
            catch
            {
                // A failed query and a query that returns null both lead to the fallback below.
                supportedFeedbacksManaged = null;
            }
            if (supportedFeedbacksManaged == null)
            {
                // Fallback when drive capabilities are unknown: every managed feedback counts as
                // supported, so the user can pick any of them.
                supportedFeedbacksManaged = new List<MCLIB_NET.EFeedbacksManaged>();
                foreach (MCLIB_NET.EFeedbacksManaged feedback in Enum.GetValues(typeof(MCLIB_NET.EFeedbacksManaged)))
                {
                    supportedFeedbacksManaged.Add(feedback);
                }
            }
            #endregion

            // Iterating the enum rather than the drive's list fixes the order of the result to
            // Enum.GetValues order and keeps duplicates in the drive's list from producing
            // duplicate entries.
            foreach (MCLIB_NET.EFeedbacksManaged value in Enum.GetValues(typeof(MCLIB_NET.EFeedbacksManaged)))
            {
                // Uses List.Contains, so it is a linear search per enum value; for example, if the
                // drive reports only DigitalHalls and Resolver, the result is those two plus None.
                if (supportedFeedbacksManaged.Contains(value))
                {
                    // A supported value with no case here is skipped without notice, so a new
                    // managed feedback only appears after a case is added.
                    switch (value)
                    {
                        case MCLIB_NET.EFeedbacksManaged.DigitalEncoder:
                            _startupHomingSensorValues.Add(Enums.PositionFeedbacks.DigitalEncoder);
                            break;
                        case MCLIB_NET.EFeedbacksManaged.DigitalHalls:
                            _startupHomingSensorValues.Add(Enums.PositionFeedbacks.DigitalHalls);
                            break;
                        case MCLIB_NET.EFeedbacksManaged.AnalogHalls:
                            _startupHomingSensorValues.Add(Enums.PositionFeedbacks.AnalogHalls);
                            break;
                        case MCLIB_NET.EFeedbacksManaged.AnalogSignal:
                            _startupHomingSensorValues.Add(Enums.PositionFeedbacks.AnalogSignal);
                            break;
                        case MCLIB_NET.EFeedbacksManaged.SSIAbsoluteEncoder:
                            _startupHomingSensorValues.Add(Enums.PositionFeedbacks.SSIAbsoluteEncoder);
                            break;
                        case MCLIB_NET.EFeedbacksManaged.SinCos:
                            _startupHomingSensorValues.Add(Enums.PositionFeedbacks.SinCos);
                            break;
                        case MCLIB_NET.EFeedbacksManaged.PWMSignal:
                            _startupHomingSensorValues.Add(Enums.PositionFeedbacks.PWMSignal);
                            break;
                        case MCLIB_NET.EFeedbacksManaged.Resolver:
                            _startupHomingSensorValues.Add(Enums.PositionFeedbacks.Resolver);
                            break;
                    }
                }
            }
            // Added whatever the drive reports, so the list is never empty and None is always the
            // last choice.
            _startupHomingSensorValues.Add(Enums.PositionFeedbacks.None);
        }

        #endregion


        #region Public properties
        /// <summary>
        /// The setter does not compare with the old value, so assigning the same method still
        /// recomputes warnings and raises PropertyChanged.
        /// </summary>
        public Enums.HomingMethods HomingMethod
        {
            get
            {
                return _homingMethod;
            }
            set
            {
                _homingMethod = value;
                // Runs before the change notification, so the owner's warnings are already up to
                // date when listeners react to HomingMethod.
                _ownerMotionController.UpdateHomingSettingsWarnings();
                OnPropertyChanged("HomingMethod");
            }
        }

        /// <summary>
        /// Current Limit Value for HOMING
        /// </summary>
        public double TorqueLimit
        {
            get
            {
                return _dTorqueLimit;
            }
            // No range check: negative values, zero or NaN are stored as given and still mark the
            // category not synchronized.
            set
            {
                _dTorqueLimit = value;
                OnPropertyChanged("TorqueLimit");
            }
        }

        public double SpeedSwitchSearch
        {
            get
            {
                return _dSpeedSwitchSearch;
            }
            // Like the other plain setters, this stores the value unchecked and raises
            // PropertyChanged even when the value is unchanged.
            set
            {
                _dSpeedSwitchSearch = value;
                OnPropertyChanged("SpeedSwitchSearch");
            }
        }

        public double SpeedIndexSearch
        {
            get
            {
                return _dSpeedIndexSearch;
            }
            set
            {
                _dSpeedIndexSearch = value;
                OnPropertyChanged("SpeedIndexSearch");
            }
        }

        public double HomingAcceleration
        {
            get
            {
                return _dHomingAcceleration;
            }
            set
            {
                _dHomingAcceleration = value;
                OnPropertyChanged("HomingAcceleration");
            }
        }

        public double HomingOffset
        {
            get
            {
                return _dHomingOffset;
            }
            // The offset may be negative; nothing here limits its sign or size.
            set
            {
                _dHomingOffset = value;
                OnPropertyChanged("HomingOffset");
            }
        }

        public uint HomingTimeout
        {
            get
            {
                return _u32HomingTimeout;
            }
            // Zero is accepted; the setter does not enforce the 8000 default or any minimum.
            set
            {
                _u32HomingTimeout = value;
                OnPropertyChanged("HomingTimeout");
            }
        }

        public Enums.PositionFeedbacks StartupHomingSensor
        {
            get
            {
                return _sStartupHomingSensor;
            }
            // Not checked against StartupHomingSensorValues, so a value the drive did not report
            // can be set directly.
            set
            {
                _sStartupHomingSensor = value;
                OnPropertyChanged("StartupHomingSensor");
            }
        }

        public ObservableCollection<Enums.PositionFeedbacks> StartupHomingSensorValues
        {
            get
            {
                return _startupHomingSensorValues;
            }
            // Replacing the collection discards the drive-derived list; binding targets are told
            // through the StartupHomingSensorValues notification.
            set
            {
                _startupHomingSensorValues = value;
                OnPropertyChanged("StartupHomingSensorValues");
            }
        }

        #endregion

        /// <summary>
        /// The file name starts as the CurrentPosition image, so a method without a case, including
        /// an undefined enum value, gets that picture.
        /// </summary>
        public static string GetHomingMethodImage(Enums.HomingMethods homingMethod)
        {
            string src = "homing_35.png";
            switch (homingMethod)
            {
                case Enums.HomingMethods.PositiveFollowingError: src = "homing_minus8.png"; break;
                case Enums.HomingMethods.NegativeFollowingError: src = "homing_minus7.png"; break;
                case Enums.HomingMethods.PositiveFollowingErrorAndIndexPulse: src = "homing_minus6.png"; break;
                case Enums.HomingMethods.NegativeFollowingErrorAndIndexPulse: src = "homing_minus5.png"; break;
                case Enums.HomingMethods.PositiveMechanicalLimit: src = "homing_minus4.png"; break;
                case Enums.HomingMethods.NegativeMechanicalLimit: src = "homing_minus3.png"; break;
                case Enums.HomingMethods.PositiveMechanicalLimitAndIndexPulse: src = "homing_minus2.png"; break;
                case Enums.HomingMethods.NegativeMechanicalLimitAndIndexPulse: src = "homing_minus1.png"; break;
                case Enums.HomingMethods.NegativeLimitSwitchAndIndexPulse: src = "homing_1.png"; break;
                case Enums.HomingMethods.PositiveLimitSwitchAndIndexPulse: src = "homing_2.png"; break;
                case Enums.HomingMethods.PositiveHomeSwitchAndIndexPulseLeftHome: src = "homing_3.png"; break;
                case Enums.HomingMethods.PositiveHomeSwitchAndIndexPulseRightHome: src = "homing_4.png"; break;
                case Enums.HomingMethods.NegativeHomeSwitchAndIndexPulseRightHome: src = "homing_5.png"; break;
                case Enums.HomingMethods.NegativeHomeSwitchAndIndexPulseLeftHome: src = "homing_6.png"; break;
                case Enums.HomingMethods.NegativeLimitSwitch: src = "homing_17.png"; break;
                case Enums.HomingMethods.PositiveLimitSwitch: src = "homing_18.png"; break;
                case Enums.HomingMethods.PositiveHomeSwitchLeft: src = "homing_19.png"; break;
                case Enums.HomingMethods.PositiveHomeSwitchRight: src = "homing_20.png"; break;
                case Enums.HomingMethods.NegativeHomeSwitchRight: src = "homing_21.png"; break;
                case Enums.HomingMethods.NegativeHomeSwitchLeft: src = "homing_22.png"; break;
                case Enums.HomingMethods.NegativeIndexPulse: src = "homing_33.png"; break;
                case Enums.HomingMethods.PositiveIndexPulse: src = "homing_34.png"; break;
                // Repeats the starting value, so listing CurrentPosition here changes nothing; it
                // keeps the case list parallel to the video methods.
                case Enums.HomingMethods.CurrentPosition: src = "homing_35.png"; break;
                default:
                    break;
            }
            return src;
        }

        /// <summary>
        /// Same case list as the image method, but the fallback is set explicitly in the default
        /// branch, which also gives the compiler a definite assignment for vid.
        /// </summary>
        public static string GetHomingMethodVideo(Enums.HomingMethods homingMethod)
        {
            string vid;
            switch (homingMethod)
            {
                case Enums.HomingMethods.PositiveFollowingError: vid = "homing_video_minus_8.wmv"; break;
                case Enums.HomingMethods.NegativeFollowingError: vid = "homing_video_minus_7.wmv"; break;
                case Enums.HomingMethods.PositiveFollowingErrorAndIndexPulse: vid = "homing_video_minus_6.wmv"; break;
                case Enums.HomingMethods.NegativeFollowingErrorAndIndexPulse: vid = "homing_video_minus_5.wmv"; break;
                case Enums.HomingMethods.PositiveMechanicalLimit: vid = "homing_video_minus_4.wmv"; break;
                case Enums.HomingMethods.NegativeMechanicalLimit: vid = "homing_video_minus_3.wmv"; break;
                case Enums.HomingMethods.PositiveMechanicalLimitAndIndexPulse: vid = "homing_video_minus_2.wmv"; break;
                case Enums.HomingMethods.NegativeMechanicalLimitAndIndexPulse: vid = "homing_video_minus_1.wmv"; break;
                case Enums.HomingMethods.NegativeLimitSwitchAndIndexPulse: vid = "homing_video_1.wmv"; break;
                case Enums.HomingMethods.PositiveLimitSwitchAndIndexPulse: vid = "homing_video_2.wmv"; break;
                case Enums.HomingMethods.PositiveHomeSwitchAndIndexPulseLeftHome: vid = "homing_video_3.wmv"; break;
                case Enums.HomingMethods.PositiveHomeSwitchAndIndexPulseRightHome: vid = "homing_video_4.wmv"; break;
                case Enums.HomingMethods.NegativeHomeSwitchAndIndexPulseRightHome: vid = "homing_video_5.wmv"; break;
                case Enums.HomingMethods.NegativeHomeSwitchAndIndexPulseLeftHome: vid = "homing_video_6.wmv"; break;
                case Enums.HomingMethods.NegativeLimitSwitch: vid = "homing_video_17.wmv"; break;
                case Enums.HomingMethods.PositiveLimitSwitch: vid = "homing_video_18.wmv"; break;
                case Enums.HomingMethods.PositiveHomeSwitchLeft: vid = "homing_video_19.wmv"; break;
                case Enums.HomingMethods.PositiveHomeSwitchRight: vid = "homing_video_20.wmv"; break;
                case Enums.HomingMethods.NegativeHomeSwitchRight: vid = "homing_video_21.wmv"; break;
                case Enums.HomingMethods.NegativeHomeSwitchLeft: vid = "homing_video_22.wmv"; break;
                case Enums.HomingMethods.NegativeIndexPulse: vid = "homing_video_33.wmv"; break;
                case Enums.HomingMethods.PositiveIndexPulse: vid = "homing_video_34.wmv"; break;
                // CurrentPosition and the default branch return the same file, so unknown methods
                // play the CurrentPosition video.
                case Enums.HomingMethods.CurrentPosition: vid = "homing_video_35.wmv"; break;
                default:
                    vid = "homing_video_35.wmv"; break;
            }
            return vid;
        }

        /// <summary>
        /// Parallel to GetHomingMethodVideo, with the same fallback; only the file name prefix
        /// differs, so adding a homing method means adding a case to all three media methods.
        /// </summary>
        public static string GetHomingMotionMethodVideo(Enums.HomingMethods homingMethod)
        {
            string vid;
            switch (homingMethod)
            {
                case Enums.HomingMethods.PositiveFollowingError: vid = "homing_motion_video_minus_8.wmv"; break;
                case Enums.HomingMethods.NegativeFollowingError: vid = "homing_motion_video_minus_7.wmv"; break;
                case Enums.HomingMethods.PositiveFollowingErrorAndIndexPulse: vid = "homing_motion_video_minus_6.wmv"; break;
                case Enums.HomingMethods.NegativeFollowingErrorAndIndexPulse: vid = "homing_motion_video_minus_5.wmv"; break;
                case Enums.HomingMethods.PositiveMechanicalLimit: vid = "homing_motion_video_minus_4.wmv"; break;
                case Enums.HomingMethods.NegativeMechanicalLimit: vid = "homing_motion_video_minus_3.wmv"; break;
                case Enums.HomingMethods.PositiveMechanicalLimitAndIndexPulse: vid = "homing_motion_video_minus_2.wmv"; break;
                case Enums.HomingMethods.NegativeMechanicalLimitAndIndexPulse: vid = "homing_motion_video_minus_1.wmv"; break;
                case Enums.HomingMethods.NegativeLimitSwitchAndIndexPulse: vid = "homing_motion_video_1.wmv"; break;
                case Enums.HomingMethods.PositiveLimitSwitchAndIndexPulse: vid = "homing_motion_video_2.wmv"; break;
                case Enums.HomingMethods.PositiveHomeSwitchAndIndexPulseLeftHome: vid = "homing_motion_video_3.wmv"; break;
                case Enums.HomingMethods.PositiveHomeSwitchAndIndexPulseRightHome: vid = "homing_motion_video_4.wmv"; break;
                case Enums.HomingMethods.NegativeHomeSwitchAndIndexPulseRightHome: vid = "homing_motion_video_5.wmv"; break;
                case Enums.HomingMethods.NegativeHomeSwitchAndIndexPulseLeftHome: vid = "homing_motion_video_6.wmv"; break;
                case Enums.HomingMethods.NegativeLimitSwitch: vid = "homing_motion_video_17.wmv"; break;
                case Enums.HomingMethods.PositiveLimitSwitch: vid = "homing_motion_video_18.wmv"; break;
                case Enums.HomingMethods.PositiveHomeSwitchLeft: vid = "homing_motion_video_19.wmv"; break;
                case Enums.HomingMethods.PositiveHomeSwitchRight: vid = "homing_motion_video_20.wmv"; break;
                case Enums.HomingMethods.NegativeHomeSwitchRight: vid = "homing_motion_video_21.wmv"; break;
                case Enums.HomingMethods.NegativeHomeSwitchLeft: vid = "homing_motion_video_22.wmv"; break;
                case Enums.HomingMethods.NegativeIndexPulse: vid = "homing_motion_video_33.wmv"; break;
                case Enums.HomingMethods.PositiveIndexPulse: vid = "homing_motion_video_34.wmv"; break;
                case Enums.HomingMethods.CurrentPosition: vid = "homing_motion_video_35.wmv"; break;
                default:
                    vid = "homing_motion_video_35.wmv"; break;
            }
            return vid;
        }

        /// <summary>
        /// Returns true for exactly the twelve methods listed, which include the two pure
        /// index-pulse methods. Methods that use a following error, mechanical limit, limit switch
        /// or home switch without an index pulse, as well as CurrentPosition, return false.
        /// </summary>
        public static bool HomingMethodUsesIndexPulse(Enums.HomingMethods homingMethod)
        {
            bool usesIndexPuse;
            switch (homingMethod)
            {
                case Enums.HomingMethods.PositiveFollowingErrorAndIndexPulse: usesIndexPuse = true; break;
                case Enums.HomingMethods.NegativeFollowingErrorAndIndexPulse: usesIndexPuse = true; break;
                case Enums.HomingMethods.PositiveMechanicalLimitAndIndexPulse: usesIndexPuse = true; break;
                case Enums.HomingMethods.NegativeMechanicalLimitAndIndexPulse: usesIndexPuse = true; break;
                case Enums.HomingMethods.NegativeLimitSwitchAndIndexPulse: usesIndexPuse = true; break;
                case Enums.HomingMethods.PositiveLimitSwitchAndIndexPulse: usesIndexPuse = true; break;
                case Enums.HomingMethods.PositiveHomeSwitchAndIndexPulseLeftHome: usesIndexPuse = true; break;
                case Enums.HomingMethods.PositiveHomeSwitchAndIndexPulseRightHome: usesIndexPuse = true; break;
                case Enums.HomingMethods.NegativeHomeSwitchAndIndexPulseRightHome: usesIndexPuse = true; break;
                case Enums.HomingMethods.NegativeHomeSwitchAndIndexPulseLeftHome: usesIndexPuse = true; break;
                case Enums.HomingMethods.NegativeIndexPulse: usesIndexPuse = true; break;
                case Enums.HomingMethods.PositiveIndexPulse: usesIndexPuse = true; break;
                default:
                    usesIndexPuse = false; break;
            }
            return usesIndexPuse;
        }

        /// <summary>
        /// True only for the two positive limit-switch methods. Positive home-switch,
        /// following-error and mechanical-limit methods return false because they do not use this
        /// switch.
        /// </summary>
        public static bool HomingMethodUsesPositiveSwitch(Enums.HomingMethods homingMethod)
        {
            bool usesPositiveSwitch;
            switch (homingMethod)
            {
                case Enums.HomingMethods.PositiveLimitSwitchAndIndexPulse: usesPositiveSwitch = true; break;
                case Enums.HomingMethods.PositiveLimitSwitch: usesPositiveSwitch = true; break;
                default:
                    usesPositiveSwitch = false; break;
            }
            return usesPositiveSwitch;
        }

        /// <summary>
        /// Mirror of HomingMethodUsesPositiveSwitch: true only for the two negative limit-switch
        /// methods.
        /// </summary>
        public static bool HomingMethodUsesNegativeSwitch(Enums.HomingMethods homingMethod)
        {
            bool usesNegativeSwitch;
            switch (homingMethod)
            {
                case Enums.HomingMethods.NegativeLimitSwitchAndIndexPulse: usesNegativeSwitch = true; break;
                case Enums.HomingMethods.NegativeLimitSwitch: usesNegativeSwitch = true; break;
                default:
                    usesNegativeSwitch = false; break;
            }
            return usesNegativeSwitch;
        }

        /// <summary>
        /// True for the eight home-switch methods, whichever direction or home side they name and
        /// whether or not they use an index pulse; false for everything else.
        /// </summary>
        public static bool HomingMethodUsesHomeSwitch(Enums.HomingMethods homingMethod)
        {
            bool usesHomeSwitch;
            switch (homingMethod)
            {
                case Enums.HomingMethods.PositiveHomeSwitchAndIndexPulseLeftHome: usesHomeSwitch = true; break;
                case Enums.HomingMethods.PositiveHomeSwitchAndIndexPulseRightHome: usesHomeSwitch = true; break;
                case Enums.HomingMethods.NegativeHomeSwitchAndIndexPulseRightHome: usesHomeSwitch = true; break;
                case Enums.HomingMethods.NegativeHomeSwitchAndIndexPulseLeftHome: usesHomeSwitch = true; break;
                case Enums.HomingMethods.PositiveHomeSwitchLeft: usesHomeSwitch = true; break;
                case Enums.HomingMethods.PositiveHomeSwitchRight: usesHomeSwitch = true; break;
                case Enums.HomingMethods.NegativeHomeSwitchRight: usesHomeSwitch = true; break;
                case Enums.HomingMethods.NegativeHomeSwitchLeft: usesHomeSwitch = true; break;
                default:
                    usesHomeSwitch = false; break;
            }
            return usesHomeSwitch;
        }

        /// <summary>
        /// The string is turned into a byte by DataConverter, and that byte selects the feedback.
        /// </summary>
        public static Enums.PositionFeedbacks getStartupHomingSensorByValue(string value_str)
        {
            byte value_u32 = DataConverter.getNumericValueU8(value_str);
            // Code 3 has no case, so it maps to None, as does any code above 9; for example, a
            // parsed 5 gives SSIAbsoluteEncoder and a parsed 3 gives None.
            switch (value_u32)
            {
                case 0: return Enums.PositionFeedbacks.DigitalEncoder;
                case 1: return Enums.PositionFeedbacks.DigitalHalls;
                case 2: return Enums.PositionFeedbacks.AnalogHalls;
                case 4: return Enums.PositionFeedbacks.AnalogSignal;
                case 5: return Enums.PositionFeedbacks.SSIAbsoluteEncoder;
                case 6: return Enums.PositionFeedbacks.SinCos;
                case 7: return Enums.PositionFeedbacks.PWMSignal;
                case 8: return Enums.PositionFeedbacks.Resolver;
                // Listed apart from the default so that the code returned for None maps back to
                // None explicitly.
                case 9: return Enums.PositionFeedbacks.None;
                default:
                    return Enums.PositionFeedbacks.None;
            }
        }

        /// <summary>
        /// Inverse of getStartupHomingSensorByValue: each feedback returns the code that the other
        /// method's switch maps back to it, and 3 is skipped there too.
        /// </summary>
        public static string getValueByStartupHomingSensor(Enums.PositionFeedbacks feedback)
        {
            switch (feedback)
            {
                case Enums.PositionFeedbacks.DigitalEncoder: return "0x0";
                case Enums.PositionFeedbacks.DigitalHalls: return "0x1";
                case Enums.PositionFeedbacks.AnalogHalls: return "0x2";
                case Enums.PositionFeedbacks.AnalogSignal: return "0x4";
                case Enums.PositionFeedbacks.SSIAbsoluteEncoder: return "0x5";
                case Enums.PositionFeedbacks.SinCos: return "0x6";
                case Enums.PositionFeedbacks.PWMSignal: return "0x7";
                case Enums.PositionFeedbacks.Resolver: return "0x8";
                case Enums.PositionFeedbacks.None: return "0x9";
                // A feedback without a case yields an empty string instead of a code; callers get
                // no exception.
                default:
                    return "";
            }
        }

        /// <summary>
        /// Ignores which property changed: every notification from this object marks the Homing
        /// category of the owner controller as possibly out of sync.
        /// </summary>
        private void SettingsProfiler_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            CategoryHelper.UpdateNodeNotSyncImageVisibilityFromCategory(Category.Homing, _ownerMotionController);
        }
    }
}
