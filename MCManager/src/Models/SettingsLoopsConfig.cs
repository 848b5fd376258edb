/*
 * Holds two Yes/No loop options for a motion controller, the torque-loop enable and whether
 * velocity mode uses the position loop. Each change refreshes the motion warnings and the tree
 * visibility. The static helpers translate between these strings and device bytes, with opposite
 * polarity for the two options. A third flag records, once at construction, whether the device
 * exposes the object that allows the velocity-mode option to be configured.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Telerik.Windows.Controls;

namespace MCManager.Models
{
    public class SettingsLoopsConfig : ViewModelBase
    {
        #region Public properties
        public const string sCYesValue = "Yes";
        public const string sCNoValue = "No";
        private const string sCSensorlessValue = "No";
        #endregion

        #region Private
        private string _sEnableTorqueLoopValue;
        private string _sVelocityModeUsePositionLoopValue;

        private ObservableCollection<string> _enableTorqueLoopValue;
        private ObservableCollection<string> _velocityModeUsePositionLoopValues;
        private bool _canConfigureVelocityModeToUsePositionLoop;

        private MotionController _ownerMotionController;
        #endregion

        /// <summary>
        /// The collections must be filled before ElementAt(0) reads them, so both options start as
        /// "Yes", the first entry added. The fields are written directly, so the setters' side
        /// effects do not run during construction.
        /// </summary>
        public SettingsLoopsConfig(MotionController motionController) : base()
        {
            _ownerMotionController = motionController;

            createAvailableValues();

            _sEnableTorqueLoopValue = _enableTorqueLoopValue.ElementAt(0);
            _sVelocityModeUsePositionLoopValue = _velocityModeUsePositionLoopValues.ElementAt(0);

            PropertyChanged += SettingsProfiler_PropertyChanged;
        }

        public string EnableTorqueLoopValue
        {
            get
            {
                return _sEnableTorqueLoopValue;
            }
            // Assigning the same value again still refreshes the warnings and tree visibility and
            // raises PropertyChanged.
            set
            {
                _sEnableTorqueLoopValue = value;
                _ownerMotionController.UpdateMotionSettingsWarnings();
                OnPropertyChanged("EnableTorqueLoopValue");
                _ownerMotionController.setTreeNodesVisibility();
            }
        }
        public ObservableCollection<string> EnableTorqueLoopValues
        {
            get
            {
                return _enableTorqueLoopValue;
            }
        }

        public string VelocityModeUsePositionLoopValue
        {
            get
            {
                return _sVelocityModeUsePositionLoopValue;
            }
            set
            {
                _sVelocityModeUsePositionLoopValue = value;
                _ownerMotionController.UpdateMotionSettingsWarnings();
                OnPropertyChanged("VelocityModeUsePositionLoopValue");
                _ownerMotionController.setTreeNodesVisibility();
            }
        }
        public ObservableCollection<string> VelocityModeUsePositionLoopValues
        {
            get
            {
                return _velocityModeUsePositionLoopValues;
            }
        }

        /// <summary>
        /// This flag is only set inside createAvailableValues, so it reflects the object dictionary
        /// at construction and is not rechecked later.
        /// </summary>
        public bool CanConfigureVelocityModeToUsePositionLoop
        {
            get { return _canConfigureVelocityModeToUsePositionLoop; }
            private set
            {
                _canConfigureVelocityModeToUsePositionLoop = value;
                OnPropertyChanged("CanConfigureVelocityModeToUsePositionLoop");
            }
        }

        /// <summary>
        /// A native 0 means the torque loop is enabled. For example, 0 gives "Yes", while 0xff or
        /// any other non-zero byte gives "No".
        /// </summary>
        public static string getValueFromNativeTorque(byte u8Value)
        {
            if (u8Value == 0)
            {
                return sCYesValue;
            }
            else
            {
                return sCNoValue;
            }
        }
        /// <summary>
        /// Only the exact, case-sensitive string "Yes" encodes as "0x0". Anything else, including
        /// null, encodes as "0xff", so "No" written as "0xff" reads back as "No".
        /// </summary>
        public static string getNativeFromValueTorque(string sValue)
        {
            if (sValue == sCYesValue)
            {
                return "0x0";
            }
            else
            {
                return "0xff";
            }
        }
        /// <summary>
        /// The polarity is the reverse of torque: 0 gives "No" and any non-zero byte gives "Yes".
        /// </summary>
        public static string getValueFromNativeVelocity(byte u8Value)
        {
            if (u8Value == 0)
            {
                return sCNoValue;
            }
            else
            {
                return sCYesValue;
            }
        }
        /// <summary>
        /// "Yes" encodes as "0xff" and every other string as "0x0", which reads back as "No"
        /// through getValueFromNativeVelocity.
        /// </summary>
        public static string getNativeFromValueVelocity(string sValue)
        {
            if (sValue == sCYesValue)
            {
                return "0xff";
            }
            else
            {
                return "0x0";
            }
        }

        #region Helper
        /// <summary>
        /// Any change on this object refreshes the not-in-sync marker for the Motion category.
        /// </summary>
        private void SettingsProfiler_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            CategoryHelper.UpdateNodeNotSyncImageVisibilityFromCategory(Category.Motion, _ownerMotionController);
        }
        #endregion

        #region Private helper
        private void createAvailableValues()
        {
            _enableTorqueLoopValue = new ObservableCollection<string>();
            _enableTorqueLoopValue.Add(sCYesValue);
            _enableTorqueLoopValue.Add(sCNoValue);

            _velocityModeUsePositionLoopValues = new ObservableCollection<string>();
            _velocityModeUsePositionLoopValues.Add(sCYesValue);
            _velocityModeUsePositionLoopValues.Add(sCNoValue);

            // The option counts as configurable when object 0x2507 sub-index 0x05 is present. The
            // setter raises PropertyChanged, but the handler is not attached yet when this runs
            // from the constructor.
            CanConfigureVelocityModeToUsePositionLoop = _ownerMotionController.getObjectByIndex("0x2507", "0x05") != null;
        }
        #endregion
    }
}
