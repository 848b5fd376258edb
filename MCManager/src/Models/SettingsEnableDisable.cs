/*
 * Holds the two motor enable settings of one motion controller for data binding, and converts the
 * first one between drive text and a bool. Every property change reaches the handler subscribed in
 * the constructor, which asks CategoryHelper to refresh the not-synced indicator of the
 * EnableDisable category for the owning controller.
 */
using System.ComponentModel;
using Telerik.Windows.Controls;

namespace MCManager.Models
{
    public class SettingsEnableDisable: ViewModelBase
    {
        #region Variables
        private bool _bMotorEnableGPDI1;
        private bool _bMotorEnableAutomatic;

        private MotionController _ownerMotionController;

        #endregion
        #region Methods
        //Constructor
        public SettingsEnableDisable(MotionController motionController)
        {
            _ownerMotionController = motionController;

            _bMotorEnableGPDI1 = false;
            _bMotorEnableAutomatic = false;

            // The fields are assigned directly above, so construction raises no change event; only
            // later setter calls reach the handler.
            this.PropertyChanged += SettingsProfiler_PropertyChanged;
        }

        #endregion

        #region Properties
        public bool MotorEnableGPDI1
        {
            get { return _bMotorEnableGPDI1; }
            set { _bMotorEnableGPDI1 = value; OnPropertyChanged("MotorEnableGPDI1"); }
        }

        public bool MotorEnableAutomatic
        {
            get { return _bMotorEnableAutomatic; }
            // Warnings are refreshed before listeners are notified of the new value.
            set { _bMotorEnableAutomatic = value; _ownerMotionController.UpdateEnableDisableWarnings(); OnPropertyChanged("MotorEnableAutomatic"); }
        }
        #endregion

        public static bool GetMotorEnableGPDI1FromValue(string sValue)
        {
            bool bValue = false;

            // Any nonzero byte value parsed from the text gives true, and zero gives false.
            if (DataConverter.getNumericValueU8(sValue) != 0)
            {
                bValue = true;
            }
            return bValue;
        }

        public static string GetMotorEnableGPDI1FromUser(bool bValue)
        {
            string sValue = "0x0";

            if (true == bValue)
            {
                sValue = "0x1";
            }

            return sValue;
        }

        private void SettingsProfiler_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CategoryHelper.UpdateNodeNotSyncImageVisibilityFromCategory(Category.EnableDisable, _ownerMotionController);
        }
    }
}
