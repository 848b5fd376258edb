/*
 * Holds the shunt settings of one motion controller. These are whether a shunt is present, as
 * "Yes"/"No" text offered through AvailableValues, plus duty and hysteresis numbers and a
 * module-availability flag. Static helpers convert between that text and numeric strings such as
 * "0x1"/"0x0". Every property change refreshes the not-synchronized markers of both the Actuator
 * and Shunt categories. Setting IsShuntAvailable also makes the owner recompute shunt warnings and
 * tree-node visibility.
 */
using MCManager.Models.Enums;
using System;
using System.Collections.ObjectModel;
using telerik = Telerik.Windows.Controls;
using static System.Windows.Visibility;

namespace MCManager.Models
{
    public class SettingsShunt : telerik.ViewModelBase
    {
        // Constant strings values
        public const String sCAvailableTrue = "Yes";
        private const String sCAvailableFalse = "No";

        // Default values
        private const ushort DEFAULT_DUTY_USED_VALUE = 1024;
        private const byte DEFAULT_HYSTERESIS_VALUE_STRING = 5;


        // Attributes
        private String                  _isShuntAvailable;
        private ObservableCollection<String> _avalaibleValues;
        private UInt16                  _dutyUsed;
        private Byte                    _hysteresis;
        private Boolean                 _isShuntModuleAvailable;
        private MotionController        _ownerMotionController;

        #region CONSTRUCTOR
        /// <summary>
        /// DutyUsed and Hysteresis are set through their properties, but the self-handler is
        /// attached only afterwards, so those first notifications do not update category markers.
        /// IsShuntAvailable is not set here and stays null until assigned.
        /// </summary>
        public SettingsShunt(MotionController motionController)
        {
            _ownerMotionController              = motionController;
            createValuesLists();
            DutyUsed                            = DEFAULT_DUTY_USED_VALUE;
            Hysteresis                          = DEFAULT_HYSTERESIS_VALUE_STRING;
            _isShuntModuleAvailable             = true;

            this.PropertyChanged                += SettingsProfiler_PropertyChanged;
        }
        #endregion

        #region PROPERTIES
        public String IsShuntAvailable
        {
            get { return _isShuntAvailable; }
            // Order matters here. Shunt warnings are recomputed, then listeners are notified, then
            // the owner's setTreeNodesVisibility runs with the new value in place. Any string is
            // accepted, not only the two in AvailableValues.
            set
            {
                _isShuntAvailable = value;
                _ownerMotionController.UpdateShuntSettingsWarnings();
                OnPropertyChanged("IsShuntAvailable");
                _ownerMotionController.setTreeNodesVisibility();
            }
        }
        public Boolean IsShuntModuleAvailable
        {
            get { return _isShuntModuleAvailable; }
            set
            {
                _isShuntModuleAvailable = value;
                OnPropertyChanged("IsShuntModuleAvailable");
            }
        }
        public ObservableCollection<String> AvailableValues
        {
            get { return _avalaibleValues; }
            private set
            {
                _avalaibleValues = value;
                OnPropertyChanged("AvailableValues");
            }
        }
        public UInt16 DutyUsed
        {
            get { return _dutyUsed; }
            set
            {
                _dutyUsed = value;
                OnPropertyChanged("DutyUsed");
            }
        }
        public Byte Hysteresis
        {
            get { return _hysteresis; }
            set
            {
                _hysteresis = value;
                OnPropertyChanged("Hysteresis");
            }
        }
        #endregion
        #region STATIC METHODS
        /// <summary>
        /// Only a numeric value of exactly 1 maps to "Yes". A result of 0, 2 or any other number
        /// maps to "No".
        /// </summary>
        public static String getAvailableShuntFromValue(String sValue)
        {
            if (DataConverter.getNumericValueU8(sValue) == 1)
                return sCAvailableTrue;
            else
                return sCAvailableFalse;
        }
        /// <summary>
        /// Works in the opposite direction: exactly "Yes" gives "0x1", while "No", null or any
        /// other text gives "0x0".
        /// </summary>
        public static String getValueFromAvailableShunt(String sValue)
        {
            if (sValue == sCAvailableTrue)
                return "0x1";
            else
                return "0x0";
        }
        /// <summary>
        /// Uses the same exact match against "Yes" as getValueFromAvailableShunt, returned as a
        /// bool.
        /// </summary>
        public Boolean getBoolValueFromAvailableShunt(String sValue)
        {
            if (sValue == sCAvailableTrue)
                return true;
            else
                return false;
        }
        #endregion
        #region HANDLERS
        private void SettingsProfiler_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            CategoryHelper.UpdateNodeNotSyncImageVisibilityFromCategory(Category.Actuator, _ownerMotionController);
            CategoryHelper.UpdateNodeNotSyncImageVisibilityFromCategory(Category.Shunt, _ownerMotionController);
        }
        #endregion

        #region PRIVATE METHODS
        /// <summary>
        /// Fills the backing field directly, so no AvailableValues notification is raised. "Yes" is
        /// added first, then "No".
        /// </summary>
        private void createValuesLists()
        {
            _avalaibleValues = new ObservableCollection<String>();
            _avalaibleValues.Add(sCAvailableTrue);
            _avalaibleValues.Add(sCAvailableFalse);
        }
        #endregion
    }
}
