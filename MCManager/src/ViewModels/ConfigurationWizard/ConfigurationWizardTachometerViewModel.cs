/*
 * Holds the tachometer settings entered on the wizard page: the analog input used, the voltage per
 * RPM and the input offset, all as strings. The constructor starts them at zero when drive setup
 * is not done, and otherwise copies them from the controller's sensor settings. Every setter
 * raises FieldsChanged with null event data.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;

using Telerik.Windows.Controls;

using MCManager.Models;


namespace MCManager.ViewModels.ConfigurationWizard
{
    internal class ConfigurationWizardTachometerViewModel : ViewModelBase
    {
		private SettingsSensors _sensors;
		private MotionController _motionController;

        private String _analogInputUsed = "";
        private String _voltagePerRpm = "";
        private String _analogInputOffset = "";
        public event EventHandler FieldsChanged;

        public ConfigurationWizardTachometerViewModel(MotionController motionController, bool DriveSetupDone)
        {
			_motionController = motionController;
            _sensors = _motionController.ConfigHelper.SensorsSettings;

            // Without drive setup, the analog input stays empty and the two values start at "0".
            // No handler can be attached to FieldsChanged yet inside the constructor, so these
            // assignments raise nothing.
            if (!DriveSetupDone)
            {
                this.VoltagePerRpm = "0";
                this.AnalogInputOffset = "0";
            }
            else
            {
                VoltagePerRpm = _sensors.VoltagePerRpm;
                AnalogInputUsed = _sensors.AnalogInputUsed;
                AnalogInputOffset = _sensors.AnalogInputOffset;
            }
        }

        #region Properties

        //Checkboxes
        public ObservableCollection<string> AnalogInputNameValues { get { return _motionController.ConfigHelper.IOSettings.AnalogInputNameValues; } }
		
        /// <summary>
        /// Derived from AnalogInputUsed on each read, which is why that setter also raises this
        /// property's notification.
        /// </summary>
        public string AnalogInputVoltageRange { get { return _motionController.ConfigHelper.IOSettings.GetAnalogInputRange(this.AnalogInputUsed); } }
		
        public string AnalogInputUsed
        {
            get { return _analogInputUsed; }
            set
            {
                _analogInputUsed = value;
                this.OnPropertyChanged("AnalogInputUsed");
                this.OnPropertyChanged("AnalogInputVoltageRange");
                if (FieldsChanged != null)
                    FieldsChanged(this, null);
            }
        }

        /// <summary>
        /// Raises FieldsChanged but no PropertyChanged, unlike AnalogInputUsed; AnalogInputOffset
        /// below behaves the same way.
        /// </summary>
        public String VoltagePerRpm
        {
            get { return _voltagePerRpm; }
            set
            {
                _voltagePerRpm = value;

                if (FieldsChanged != null)
                    FieldsChanged(this, null);
            }
        }
        public String AnalogInputOffset
        {
            get { return _analogInputOffset; }
            set
            {
                _analogInputOffset = value;

                if (FieldsChanged != null)
                    FieldsChanged(this, null);

            }
        }
    }
    #endregion
}
