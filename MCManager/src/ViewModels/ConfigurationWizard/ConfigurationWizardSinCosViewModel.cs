/*
 * Backs the sine/cosine sensor step of the configuration wizard. It holds the sensor resolution,
 * the multiplier factor and the derived system resolution that views bind to, and raises change
 * notifications through the Telerik ViewModelBase. InitializeSinCos chooses rotary or linear mode,
 * loads saved values from the controller's sensor settings when drive setup is already done, and
 * sets the unit labels. SystemResolution is recomputed from the current inputs on every read, so
 * each input setter also signals SystemResolution to make bound views fetch it again. roundNumber
 * decides how many decimals that result keeps.
 */
using MCLIB_NET;
using MCManager.Models;
using System.Collections.ObjectModel;
using System.Globalization;

namespace MCManager.ViewModels.ConfigurationWizard
{
    using System;
    using Telerik.Windows.Controls;

    public class ConfigurationWizardSinCosViewModel : ViewModelBase
    {

        public ConfigurationWizardSinCosViewModel(MotionController motionController, bool driveSetupDone)
        {
            _sensorResolution = 0;
            _linearSensorResolution = 1;
            // The multiplier choices are powers of two from 4 to 1024, and the default of 4 on the
            // next line matches the first entry.
            _multiplierFactorValues = new ObservableCollection<int>() { 0x4, 0x8, 0x10, 0x20, 0x40, 0x80, 0x100, 0x200, 0x400 };
            _currentMultiplierFactor = 4;
            _systemResolution = 0;
            _sensorResolutionText = "";
            _multiplierFactorText = "";
            _systemResolutionText = "";
            _bIsSensorResolutionText = true;
            _isRotary = false;
            _bDriveSetupDone = driveSetupDone;
            _motionController = motionController;
            // The settings object is taken from the controller once, here, and InitializeSinCos
            // later reads the saved sensor values from it.
            _sinCosSensor = _motionController.ConfigHelper.SensorsSettings;
        }


        private decimal _sensorResolution;
        private decimal _linearSensorResolution;
        private ObservableCollection<int> _multiplierFactorValues;
        private int _currentMultiplierFactor;
        private decimal _systemResolution;
        private string _sensorResolutionText;
        private string _multiplierFactorText;
        private string _systemResolutionText;

        private bool _bIsSensorResolutionText;
        private bool _isRotary;
        private bool _bDriveSetupDone;
        private SettingsSensors _sinCosSensor;
        private MotionController _motionController;


        public MotionController MotionController
        {
            get => _motionController;
            set { _motionController = value; OnPropertyChanged("MotionController"); }
        }
        public SettingsSensors SinCosSensor
        {
            get => _sinCosSensor;
            set { _sinCosSensor = value; OnPropertyChanged("SinCosSensor"); }
        }
        public decimal SensorResolution
        {
            get => _sensorResolution;
            // Raising SystemResolution as well makes bound views re-read the derived value, which
            // has no input field of its own.
            set { _sensorResolution = value; OnPropertyChanged("SensorResolution"); OnPropertyChanged("SystemResolution"); }
        }
        public decimal LinearSensorResolution
        {
            get => _linearSensorResolution;
            set { _linearSensorResolution = value; OnPropertyChanged("LinearSensorResolution"); OnPropertyChanged("SystemResolution"); }
        }
        public ObservableCollection<int> MultiplierFactorValues
        {
            get => _multiplierFactorValues;
            set { _multiplierFactorValues = value; OnPropertyChanged("MultiplierFactorValues"); OnPropertyChanged("SystemResolution"); }
        }
        public int CurrentMultiplierFactor
        {
            get => _currentMultiplierFactor;
            set { _currentMultiplierFactor = value; OnPropertyChanged("CurrentMultiplierFactor"); OnPropertyChanged("SystemResolution"); }
        }
        /// <summary>
        /// The value is recomputed and stored on every get, so anything written through the setter
        /// lasts only until the next read. Rotary mode gives 360 degrees divided by the counts per
        /// revolution, and linear mode gives the linear resolution divided by the multiplier
        /// factor.
        /// </summary>
        public decimal SystemResolution
        {
            get
            {
                if (IsRotary)
                {
                    // A SensorResolution of 0 (not entered yet) gives 0. Example:
                    // 360 / (1024 * 4) = 0.087890625 has one zero after the point, so it rounds to
                    // 3 decimals, giving 0.088.
                    var temp = SensorResolution == 0 ? 0 : 360 / (SensorResolution * CurrentMultiplierFactor);
                    _systemResolution = decimal.Round(temp, roundNumber(temp), MidpointRounding.AwayFromZero);
                }
                else
                {
                    // Values below 1, such as 0 or 0.5, are raised to 1 through the property
                    // before dividing, so this getter itself raises change notifications.
                    if (LinearSensorResolution < 1)
                        LinearSensorResolution = 1;
                    // Example: 1 / 1024 = 0.0009765625 has three zeros after the point, so it
                    // rounds to 5 decimals, giving 0.00098, while 20 / 4 = 5 keeps 2 decimals.
                    var temp = LinearSensorResolution / CurrentMultiplierFactor;
                    _systemResolution = decimal.Round(temp, roundNumber(temp), MidpointRounding.AwayFromZero);
                }

                return _systemResolution;
            }
            set { _systemResolution = value; OnPropertyChanged("SystemResolution"); }
        }

        public string SensorResolutionText
        {
            get => _sensorResolutionText;
            set { _sensorResolutionText = value; OnPropertyChanged("SensorResolutionText"); }
        }
        public string MultiplierFactorText
        {
            get => _multiplierFactorText;
            set { _multiplierFactorText = value; OnPropertyChanged("MultiplierFactorText"); }
        }
        public string SystemResolutionText
        {
            get => _systemResolutionText;
            set { _systemResolutionText = value; OnPropertyChanged("SystemResolutionText"); }
        }

        public bool IsSensorResolutionText
        {
            get => _bIsSensorResolutionText;
            set { _bIsSensorResolutionText = value; OnPropertyChanged("IsSensorResolutionText"); }
        }
        public bool IsRotary
        {
            get => _isRotary;
            set { _isRotary = value; OnPropertyChanged("IsRotary"); }
        }

        public bool DriveSetupDone
        {
            get => _bDriveSetupDone;
            set { _bDriveSetupDone = value; OnPropertyChanged("DriveSetupDone"); }
        }





        /// <summary>
        /// Call this after construction and before the view reads SystemResolution, so that the
        /// mode and the unit labels are set.
        /// </summary>
        public void InitializeSinCos(bool isRotary)
        {
            IsRotary = isRotary;

            if (DriveSetupDone)
            {
                // Cycles per motor revolution; the cast makes the division decimal, so fractional
                // results are kept. int.Parse on the next line throws if the stored factor text is
                // not a plain integer.
                SensorResolution = (decimal)SinCosSensor.SinCosResolution / SinCosSensor.MotorRevolution;
                CurrentMultiplierFactor = int.Parse(SinCosSensor.SinCosMultiplierFactor);
                // The settings helper derives this from the rotary sensor resolution just set, and
                // the result is divided by 1000 before it is stored in the linear field.
                LinearSensorResolution = SettingsSensors.GetLinearResolutionFromEncoderResolution(_motionController, SensorResolution) / 1000;
            }

            if (IsRotary == true)
            {
                SensorResolutionText = "cycles/revolution";
                MultiplierFactorText = "counts/cycle";
                SystemResolutionText = "º";

                // IsSensorResolutionText is true only in rotary mode, and the linear branch sets
                // it to false.
                IsSensorResolutionText = true;
            }
            else
            {
                SensorResolutionText = "um/cycle";
                MultiplierFactorText = "counts/cycle";
                SystemResolutionText = "um";

                IsSensorResolutionText = false;
            }
        }
        /// <summary>
        /// Number of decimals to round to: 2 plus the count of leading zeros after the decimal point for values below 1.
        /// </summary>
        private int roundNumber(decimal decValue)
        {
            // Invariant culture makes '.' the separator whatever the system locale is. A string
            // starting with '0' is a value below 1, and counting the zeros after the point keeps
            // two significant digits. Values of 1 or more, and negative ones that start with '-',
            // keep 2 decimals.
            string inputStr = decValue.ToString(CultureInfo.InvariantCulture);
            int indDot = inputStr.IndexOf('.');
            int numForRound = 2;
            if (inputStr[0] == '0')
            {
                // For an exact zero the string "0" has no point, so indDot is -1, the loop starts
                // at index 0 and the count becomes 3; rounding 0 still gives 0.
                for (int i = indDot + 1; i < inputStr.Length; i++)
                {
                    if (inputStr[i] != '0')
                        break;
                    numForRound++;
                }
            }
            else
                numForRound = 2;

            if (numForRound < 2)
                numForRound = 2;

            return numForRound;
        }
    }
}
