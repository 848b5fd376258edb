/*
 * Groups one settings object per area of a motion controller's configuration and exposes each one
 * through a property that a view can bind to, using ViewModelBase change notification. The
 * constructor builds every settings object from the same MotionController and creates an empty
 * warnings list. After that, nothing in the class replaces the settings objects, because their
 * setters are private. The class also keeps a list of configuration warnings with no duplicate
 * message content. It raises a "Warnings" notification whenever AddWarning, RemoveWarning or
 * RemoveAllWarnings changes that list.
 */
using System.Collections.Generic;
using Telerik.Windows.Controls;
using System.Collections.ObjectModel;

namespace MCManager.Models
{
    /// <summary>
    /// ViewModelBase supplies OnPropertyChanged, which each setter below uses to notify bound
    /// views.
    /// </summary>
    public class MotionControllerConfigurationHelper : ViewModelBase
    {
        /// <summary>
        /// Each settings field backs one property below and is assigned only in the constructor.
        /// </summary>
        private SettingsBrake _brake;
        private SettingsShunt _shunt;
        private SettingsCommunications _communications;
        private SettingsCommutation _commutation;
        private SettingsThresholds _thresholds;
        private SettingsFeedbacks _feedbacks;
        private SettingsHoming _homing;
        private SettingsIO _io;
        private SettingsLoopsConfig _loopConfig;
        private SettingsCurrentLoop _currentLoop;
        private SettingsPositionLoop _positionLoop;
        private SettingsVelocityLoop _velocityLoop;
        private SettingsMotion _motion;
        private SettingsMotor _motor;
        private SettingsProfiler _profiler;
        private SettingsSensors _sensors;
        private SettingsSources _sources;
        private SettingsPDOs _pdos;
        private SettingsEnableDisable _enableDisable;
        private SettingsSystemProtections _systemProtections;
        private SettingsMotionLimits _motionLimits;
        private SettingsFrictionCompensation _frictionCompensation;
        /// <summary>
        /// The warning methods work on whatever collection this field holds at the time of the
        /// call, including one assigned through the Warnings setter.
        /// </summary>
        private ObservableCollection<DriveConfigurationMessage> _warnings;

        /// <summary>
        /// Every settings object receives the same motionController reference. This constructor
        /// does no null check, so what a null argument does depends on the settings constructors.
        /// </summary>
        public MotionControllerConfigurationHelper(MotionController motionController)
        {
            _io = new SettingsIO(motionController);
            _motor = new SettingsMotor(motionController);
            _brake = new SettingsBrake(motionController);
            _shunt = new SettingsShunt(motionController);
            _communications = new SettingsCommunications(motionController);
            _commutation = new SettingsCommutation(motionController);
            _thresholds = new SettingsThresholds(motionController);
            _feedbacks = new SettingsFeedbacks(motionController);
            _loopConfig = new SettingsLoopsConfig(motionController);
            _currentLoop = new SettingsCurrentLoop(motionController);
            _positionLoop = new SettingsPositionLoop(motionController);
            _velocityLoop = new SettingsVelocityLoop(motionController);
            _motion = new SettingsMotion(motionController);
            _profiler = new SettingsProfiler(motionController);
            _sensors = new SettingsSensors(motionController);
            _pdos = new SettingsPDOs(motionController);
            _sources = new SettingsSources(motionController);
            _enableDisable = new SettingsEnableDisable(motionController);
            _systemProtections = new SettingsSystemProtections(motionController);
            _motionLimits = new SettingsMotionLimits(motionController);
            _homing = new SettingsHoming(motionController);
            _frictionCompensation = new SettingsFrictionCompensation(motionController);
            // Starting with an empty collection lets the warning methods iterate and clear it
            // without checking for null.
            _warnings = new ObservableCollection<DriveConfigurationMessage>();
        }

        public SettingsBrake BrakeSettings
        {
            get
            {
                return _brake;
            }
            // The string passed to OnPropertyChanged must match the property name exactly, or
            // bound views will not refresh. Every other string-based setter in this class follows
            // the same rule.
            private set
            {
                _brake = value;
                OnPropertyChanged("BrakeSettings");
            }
        }

        public SettingsShunt ShuntSettings
        {
            get
            {
                return _shunt;
            }
            private set
            {
                _shunt = value;
                OnPropertyChanged("ShuntSettings");
            }
        }
        /// <summary>
        /// Communication settings class object
        /// </summary>
        public SettingsCommunications CommunicationsSettings
        {
            get
            {
                return _communications;
            }
            private set
            {
                _communications = value;
                OnPropertyChanged("CommunicationsSettings");
            }
        }

        public SettingsEnableDisable EnableDisableSettings
        {
            get
            {
                return _enableDisable;
            }
            private set
            {
                _enableDisable = value;
                OnPropertyChanged("EnableDisableSettings");
            }
        }

        public SettingsSystemProtections SystemProtectionSettings
        {
            get
            {
                return _systemProtections;
            }
            private set
            {
                _systemProtections = value;
                OnPropertyChanged("SystemProtectionSettings");
            }
        }

        public SettingsMotionLimits MotionLimitsSettings
        {
            get
            {
                return _motionLimits;
            }
            private set
            {
                _motionLimits = value;
                OnPropertyChanged("MotionLimitsSettings");
            }
        }

        public SettingsMotor MotorSettings
        {
            get
            {
                return _motor;
            }
            private set
            {
                _motor = value;
                OnPropertyChanged("MotorSettings");
            }
        }

        public SettingsIO IOSettings
        {
            get
            {
                return _io;
            }
            private set
            {
                _io = value;
                OnPropertyChanged("IOSettings");
            }
        }

        public SettingsSources SourcesSettings
        {
            get
            {
                return _sources;
            }
            private set
            {
                _sources = value;
                OnPropertyChanged("SourcesSettings");
            }
        }

        public SettingsProfiler ProfilerSettings
        {
            get
            {
                return _profiler;
            }
            private set
            {
                _profiler = value;
                OnPropertyChanged("ProfilerSettings");
            }
        }

        public SettingsThresholds ThresholdsSettings
        {
            get
            {
                return _thresholds;
            }
            private set
            {
                _thresholds = value;
                OnPropertyChanged("ThresholdsSettings");
            }
        }
        public SettingsFrictionCompensation FrictionCompensationSettings
        {
            get
            {
                return _frictionCompensation;
            }
            private set
            {
                _frictionCompensation = value;
                // This setter passes a lambda instead of a string, so ViewModelBase reads the
                // property name from the expression, and a rename keeps the notification in step.
                OnPropertyChanged(() => FrictionCompensationSettings);
            }
        }

        public SettingsHoming HomingSettings
        {
            get
            {
                return _homing;
            }
            private set
            {
                _homing = value;
                OnPropertyChanged("HomingSettings");
            }
        }

        public SettingsCommutation CommutationSettings
        {
            get
            {
                return _commutation;
            }
            private set
            {
                _commutation = value;
                OnPropertyChanged("CommutationSettings");
            }
        }

        public SettingsFeedbacks FeedbacksSettings
        {
            get
            {
                return _feedbacks;
            }
            private set
            {
                _feedbacks = value;
                OnPropertyChanged("FeedbacksSettings");
            }
        }

        public SettingsSensors SensorsSettings
        {
            get
            {
                return _sensors;
            }
            private set
            {
                _sensors = value;
                OnPropertyChanged("SensorsSettings");
            }
        }

        public SettingsLoopsConfig LoopsConfigSettings
        {
            get
            {
                return _loopConfig;
            }
            private set
            {
                _loopConfig = value;
                OnPropertyChanged("LoopsConfigSettings");
            }
        }

        public SettingsCurrentLoop CurrentLoopSettings
        {
            get
            {
                return _currentLoop;
            }
            private set
            {
                _currentLoop = value;
                OnPropertyChanged("CurrentLoopSettings");
            }
        }

        public SettingsVelocityLoop VelocityLoopSettings
        {
            get
            {
                return _velocityLoop;
            }
            private set
            {
                _velocityLoop = value;
                OnPropertyChanged("VelocityLoopSettings");
            }
        }

        public SettingsPositionLoop PositionLoopSettings
        {
            get
            {
                return _positionLoop;
            }
            private set
            {
                _positionLoop = value;
                OnPropertyChanged("PositionLoopSettings");
            }
        }

        public SettingsMotion MotionSettings
        {
            get
            {
                return _motion;
            }
            private set
            {
                _motion = value;
                OnPropertyChanged("MotionSettings");
            }
        }
        public SettingsPDOs PDOsSettings
        {
            get
            {
                return _pdos;
            }
            private set
            {
                _pdos = value;
                OnPropertyChanged("PDOsSettings");
            }
        }

        /// <summary>
        /// Unlike the settings properties, this setter is public. Raising "Warnings" makes bindings
        /// switch to the new collection instance. The warning methods below assume the assigned
        /// collection is not null.
        /// </summary>
        public ObservableCollection<DriveConfigurationMessage> Warnings
        {
            get { return _warnings; }
            set
            {
                _warnings = value;
                OnPropertyChanged("Warnings");
            }
        }

        /// <summary>
        /// Adds a warning only if no existing entry has the same MessageContent under its ==
        /// operator. Category plays no part in the match. For example, AddWarning(A, c1) followed
        /// by AddWarning(A, c2) leaves one entry for A, still with category c1. Because duplicates
        /// are refused here, RemoveWarning can stop at the first match.
        /// </summary>
        public void AddWarning(MessageContent messageContent, Category category)
        {
            bool isPresent = false;
            // A linear scan, so the cost grows with the number of warnings. It stops at the first
            // match.
            foreach (DriveConfigurationMessage msg in _warnings)
            {
                if (msg.MessageContent == messageContent)
                {
                    isPresent = true;
                    break;
                }
            }
            if (!isPresent)
            {
                // The collection raises its own CollectionChanged event when an item is added. The
                // extra "Warnings" notification that follows also refreshes bindings that watch
                // the property itself, such as a count or a visibility bound to it.
                _warnings.Add(new DriveConfigurationMessage(messageContent, category));
                OnPropertyChanged("Warnings");
            }
        }

        /// <summary>
        /// Empties the current collection instance rather than replacing it, so existing bindings
        /// to that instance stay attached. The notification is raised even when the list was
        /// already empty.
        /// </summary>
        public void RemoveAllWarnings()
        {
            _warnings.Clear();
            OnPropertyChanged("Warnings");
        }

        /// <summary>
        /// Removes the first warning whose MessageContent matches. If none matches, nothing changes
        /// and no notification is raised.
        /// </summary>
        public void RemoveWarning(MessageContent messageContent)
        {
            // The match is remembered and removed after the loop. Removing an item from an
            // ObservableCollection while a foreach is enumerating it throws
            // InvalidOperationException.
            DriveConfigurationMessage warningToRemove = null;
            foreach (DriveConfigurationMessage msg in _warnings)
            {
                if (msg.MessageContent == messageContent)
                {
                    warningToRemove = msg;
                    break;
                }
            }
            // A null here means no entry matched, so the method returns quietly instead of calling
            // Remove and raising a change for nothing.
            if (warningToRemove != null)
            {
                // This removes only one entry. If duplicates were placed in the collection through
                // the Warnings setter or by direct access to the collection, later matches stay
                // until further calls remove them.
                _warnings.Remove(warningToRemove);
                OnPropertyChanged("Warnings");
            }
        }
    }
}
