/*
 * Exposes the analog input selected in a wizard step, together with the input names and the
 * voltage range, both read from the controller's IO settings. Setting the selected input notifies
 * bindings of both the name and the computed range, then raises FieldsChanged.
 */
using MCManager.Models;
using System;
using System.Collections.ObjectModel;
using Telerik.Windows.Controls;

namespace MCManager.ViewModels.ConfigurationWizard
{
    class ConfigurationWizardAnalogSignalViewModel : ViewModelBase
    {
        public event EventHandler FieldsChanged;
        private SettingsSensors _sensors;
        private MotionController _motionController;
        private string _ASignalInputUsed = "";
        /// <summary>
        /// When drive setup is done, the stored input name is copied through the setter.
        /// FieldsChanged is then raised before anyone can subscribe, which the null check
        /// tolerates.
        /// </summary>
        public ConfigurationWizardAnalogSignalViewModel(MotionController motionController, bool DriveSetupDone)
        {
            this._motionController = motionController;
            this._sensors = this._motionController.ConfigHelper.SensorsSettings;
            if (DriveSetupDone == true)
            {
                this.ASignalInputUsed = this._sensors.ASignalInputUsed;
            }
        }

        public ObservableCollection<string> AnalogInputNameValues
        {
            get
            {
                return this._motionController.ConfigHelper.IOSettings.AnalogInputNameValues;
            }
        }

        /// <summary>
        /// Looked up on each read for the current input name, so the setter's extra notification
        /// makes bound views fetch it again.
        /// </summary>
        public string AnalogInputVoltageRange
        {
            get
            {
                return this._motionController.ConfigHelper.IOSettings.GetAnalogInputRange(this.ASignalInputUsed);
            }
        }

        public string ASignalInputUsed
        {
            get
            {

                return this._ASignalInputUsed;
            }
            set
            {
                this._ASignalInputUsed = value;
                this.OnPropertyChanged("ASignalInputUsed");
                this.OnPropertyChanged("AnalogInputVoltageRange");
                if (this.FieldsChanged != null)
                {
                    this.FieldsChanged(this, null);
                }
            }
        }
    }
}
