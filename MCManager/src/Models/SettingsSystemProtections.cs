/*
 * Holds one motion controller's software protection limits for current, voltage and temperature,
 * exposes the matching hardware limits read live from the controller's HardwareConfig, and
 * provides static converters between drive units and user units. Setters of the software limits
 * refresh the controller's system protection warnings before raising PropertyChanged. The handler
 * subscribed in the constructor then refreshes the not-synced indicator of the SystemProtections
 * category. The hardware-limit properties have no setters and raise no change events in this
 * class.
 */
using System;
using System.ComponentModel;
using Telerik.Windows.Controls;

namespace MCManager.Models
{
    public class SettingsSystemProtections: ViewModelBase
    {
        #region Variables

        private double _maxCurrent_mA;
        private double _minSWVoltage_mV;
        private double _maxSWVoltage_mV;
        private double _minSWTemperature_moC;
        private double _maxSWTemperature_moC;

        private MotionController _ownerMotionController;
        #endregion
        #region Methods
        //Constructor
        public SettingsSystemProtections(MotionController motionController)
        {
            _ownerMotionController = motionController;

            this.PropertyChanged += SettingsProfiler_PropertyChanged;
        }

        public static double GetVoltageUserValue(double voltage_mV)
        {
            // Converts millivolts to volts rounded to one decimal, so 12345 gives 12.3, and the
            // reverse turns 12.3 into 12300; a round trip can therefore lose detail below 0.1 V.
            return Math.Round((voltage_mV / 1000.0), 1); //V
        }

        public static double GetVoltageDriveValue(double voltage_V)
        {
            return Math.Round( voltage_V * 1000.0, 0) ; //mV
        }

        public static double GetTemperatureUserValue(double Temperature_moC)
        {
            return Math.Round(Temperature_moC / 1000.0, 1); //oC
        }

        public static double GetTemperatureDriveValue(double Temperature_oC)
        {
            // Mirrors the voltage pair using thousandths of a degree: 25.5 gives 25500, and 25549
            // converts back to 25.5.
            return Math.Round(Temperature_oC * 1000.0, 0); //moC
        }


        public static double GetCurrentUserValue(uint ratedCurrent_mA, double valuePerThousandRatedCurrent)
        {
            // Scales a per-thousand fraction of rated current to mA and rounds it: 500 per
            // thousand of a 4000 mA rating gives 2000 mA.
            return Math.Round(valuePerThousandRatedCurrent * ratedCurrent_mA / 1000.0, 0);
        }

        public static UInt16 GetCurrentDriveValue(uint ratedCurrent_mA, double current_mA)
        {
            // Reverses the conversion above: 2000 mA against a 4000 mA rating gives 500, which is
            // rounded and checked against the UInt16 range by DataConverter.checkBoundaries before
            // the cast.
            return (UInt16)DataConverter.checkBoundaries(Math.Round(current_mA * 1000.0 / ratedCurrent_mA, 0), DataTypeValue.UInt16);
        }
        #endregion

        #region Properties
        public double MaximumHWPeakCurrent
        {
            get { return _ownerMotionController.HardwareConfig.MaxPeakCurrent; }
        }

        public double MaxCurrent
        {
            get { return _maxCurrent_mA; }
            // Stored as given, without rounding or a bounds check.
            set { _maxCurrent_mA = value; _ownerMotionController.UpdateSystemProtectionsWarnings(); OnPropertyChanged("MaxCurrent"); }
        }

        public double MinimumHWVoltage
        {
            get { return _ownerMotionController.HardwareConfig.MinVoltage; }
        }

        public double MaximumHWVoltage
        {
            get { return _ownerMotionController.HardwareConfig.MaxVoltage; }
        }

        public double MinimumSWVoltage
        {
            get { return _minSWVoltage_mV; }
            set { _minSWVoltage_mV = value; _ownerMotionController.UpdateSystemProtectionsWarnings(); OnPropertyChanged("MinimumSWVoltage"); }
        }

        public double MaximumSWVoltage
        {
            get { return _maxSWVoltage_mV; }
            set { _maxSWVoltage_mV = value; _ownerMotionController.UpdateSystemProtectionsWarnings(); OnPropertyChanged("MaximumSWVoltage"); }
        }

        public double MinimumHWTemperature
        {
            get { return _ownerMotionController.HardwareConfig.MinTemperature; }
        }

        public double MaximumHWTemperature
        {
            get { return _ownerMotionController.HardwareConfig.MaxTemperature; }
        }

        public double MinimumSWTemperature
        {
            get { return _minSWTemperature_moC; }
            set { _minSWTemperature_moC = value; _ownerMotionController.UpdateSystemProtectionsWarnings(); OnPropertyChanged("MinimumSWTemperature"); }
        }

        public double MaximumSWTemperature
        {
            get { return _maxSWTemperature_moC; }
            set { _maxSWTemperature_moC = value; _ownerMotionController.UpdateSystemProtectionsWarnings(); OnPropertyChanged("MaximumSWTemperature"); }
        }

        private void SettingsProfiler_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CategoryHelper.UpdateNodeNotSyncImageVisibilityFromCategory(Category.SystemProtections, _ownerMotionController);
        }
        #endregion
    }
}
