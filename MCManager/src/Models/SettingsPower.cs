/*
 * Holds power-stage settings as bindable properties: motor enable sources, current range, bus
 * voltages and limits, temperatures and warning limits, and regenerative braking options. Every
 * setter stores the value and then raises a change notification through the Telerik ViewModelBase,
 * even when the value is unchanged. The constructor fills the resistor choice list and selects its
 * first entry, so RegenerativeResistorType starts as "Onboard". The numeric values start at 0, and
 * CurrentRange, DutyUsed and Hysteresis start as null.
 */
using System.Linq;
using System.Collections.ObjectModel;
using Telerik.Windows.Controls;

namespace MCManager.Models
{
    public class SettingsPower : ViewModelBase
    {
        public SettingsPower()
        {
            // Sets up both the resistor choice list and its selected entry, so bindings to either
            // see valid data from the start.
            createAvailableValues();
            _bMotorEnableAutomatic = false;
            _bMotorEnableGPDI1 = false;
            _bRegenerationEnabled = false;
        }

        public bool MotorEnableAutomatic
        {
            get
            {
                return _bMotorEnableAutomatic;
            }
            set
            {
                _bMotorEnableAutomatic = value;
                // The name passed must match the property name exactly; otherwise bound controls
                // keep showing the old value.
                this.OnPropertyChanged("MotorEnableAutomatic");
            }
        }

        public bool MotorEnableGPDI1
        {
            get
            {
                return _bMotorEnableGPDI1;
            }
            set
            {
                _bMotorEnableGPDI1 = value;
                this.OnPropertyChanged("MotorEnableGPDI1");
            }
        }

        public string CurrentRange
        {
            get { return _sCurrentRange; }
            set 
            { 
                _sCurrentRange = value;
                this.OnPropertyChanged("CurrentRange");
            }
        }

        public double BusActualVoltage
        {
            get { return _dBusActualVoltage; }
            set
            {
                _dBusActualVoltage = value;
                this.OnPropertyChanged("BusActualVoltage");
            }
        }

        public double BusOverVoltage
        {
            get { return _dBusOverVoltage; }
            set
            {
                _dBusOverVoltage = value;
                this.OnPropertyChanged("BusOverVoltage");
            }
        }

        public double BusUnderVoltage
        {
            get { return _dBusUnderVoltage; }
            set
            {
                _dBusUnderVoltage = value;
                this.OnPropertyChanged("BusUnderVoltage");
            }
        }

        public double ActualTemperature
        {
            get { return _dTemperatureActual; }
            set
            {
                _dTemperatureActual = value;
                this.OnPropertyChanged("ActualTemperature");
            }
        }

        public double OverTemperatureWarning
        {
            get { return _dTemperatureOver; }
            set
            {
                _dTemperatureOver = value;
                this.OnPropertyChanged("OverTemperatureWarning");
            }
        }

        public double UnderTemperatureWarning
        {
            get { return _dTemperatureUnder; }
            set
            {
                _dTemperatureUnder = value;
                this.OnPropertyChanged("UnderTemperatureWarning");
            }
        }

        public bool RegenerationEnabled
        {
            get { return _bRegenerationEnabled; }
            set
            {
                _bRegenerationEnabled = value;
                this.OnPropertyChanged("RegenerationEnabled");
            }
        }

        public string RegenerativeResistorType
        {
            get { return _sRegenerative_resistor; }
            set
            {
                _sRegenerative_resistor = value;
                this.OnPropertyChanged("RegenerativeResistorType");
            }
        }

        public ObservableCollection<string> RegenerativeResistorTypeValues
        {
            get { return _regenerativeResistorValues; }
            set
            {
                // Replacing the list leaves RegenerativeResistorType untouched, so the selection
                // can name an entry that the new list lacks.
                _regenerativeResistorValues = value;
                this.OnPropertyChanged("RegenerativeResistorTypeValues");
            }
        }

        /// <summary>
        /// Kept as text, unlike the voltage and temperature values; nothing here checks its format.
        /// </summary>
        public string DutyUsed
        {
            get { return _sRegenerativeDuty; }
            set
            {
                _sRegenerativeDuty = value;
                this.OnPropertyChanged("DutyUsed");
            }
        }

        public string Hysteresis
        {
            get { return _sRegenerativeHysteresis; }
            set
            {
                _sRegenerativeHysteresis = value;
                this.OnPropertyChanged("Hysteresis");
            }
        }
        #region private
        private void createAvailableValues()
        {
            _regenerativeResistorValues = new ObservableCollection<string>();
            _regenerativeResistorValues.Add("Onboard");
            _regenerativeResistorValues.Add("External Shunt");
            // ElementAt(0) picks "Onboard" from the list just filled; it cannot fail here because
            // the two Add calls guarantee a first entry.
            _sRegenerative_resistor = _regenerativeResistorValues.ElementAt(0);
        }

        /// <summary>
        /// Backing fields for the properties above. Only the setters raise notifications, so
        /// writing a field directly updates no binding.
        /// </summary>
        private bool _bMotorEnableAutomatic;
        private bool _bMotorEnableGPDI1;
        private string _sCurrentRange;
        private double _dBusActualVoltage;
        private double _dBusOverVoltage;
        private double _dBusUnderVoltage;
        private double _dTemperatureActual;
        private double _dTemperatureOver;
        private double _dTemperatureUnder;
        private bool _bRegenerationEnabled;
        private string _sRegenerative_resistor;
        private ObservableCollection<string> _regenerativeResistorValues;
        private string _sRegenerativeDuty;
        private string _sRegenerativeHysteresis;
        #endregion
    }
}
