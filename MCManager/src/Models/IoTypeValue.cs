/*
 * Holds one controller I/O channel for a WPF view: its name, index and units, a raw analog count
 * with its derived millivolt and gauge values, a digital state with polarity, the selected input
 * and output modes, and display brushes. Every setter raises OnPropertyChanged from Telerik's
 * ViewModelBase, and setters whose value feeds computed properties also announce those, so bound
 * controls refresh together. Convert2MilliVolts turns the raw count into millivolts using ADCBits
 * and the analog min/max range. Setting State pushes the new level out through an optional
 * callback, keyed by Index. Both constructors call CreateModes first, because the default mode
 * selections are read from the lists it builds.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using Telerik.Windows.Controls;

namespace MCManager.Models
{
    public class IOTypeValue : ViewModelBase
    {
        /// <summary>
        /// Mode names shown in the combo boxes. CreateModes puts only None, Positive Switch,
        /// Negative Switch, Home Switch and PWM Capture in the input list, and only None, Brake,
        /// Health and Shunt in the output list.
        /// </summary>
        public const string sCModeNone              = "None";
        public const string sCModePositiveSwitch    = "Positive Switch";
        public const string sCModeNegativeSwitch    = "Negative Switch";
        public const string sCModeHomeSwitch        = "Home Switch";
        public const string sCModePWMCapture        = "PWM Capture";
        public const string sCModeMotorEnable       = "Motor Enable";
        public const string sCModeFaultReset        = "Fault Reset";
        public const string sCModeBrake             = "Brake";
        public const string sCModeHealth            = "Health";
        public const string sCModeShunt             = "Shunt";
        public const string sCModeInternalGenerator = "Internal Generator";
        public const string sCModeInternalLimit     = "Internal Limit";
        public const string sCModeTargetReached     = "Target Reached";

        /// <summary>
        /// Lowest DAC count an analog output accepts. It is exposed through
        /// MinimumAnalogOutputDACCount as the partner of MaximumAnalogOutputDACCount.
        /// </summary>
        private const int MINIMUM_ANALOG_OUTPUT_DAC_COUNTS = 0;

        private string _sName;
        private string _sDescription;
        private uint   _u32Index;
        private string _sUnits;
        private bool   _bShowWarning;
        private uint   _u32Value;
        private uint   _u32ADCBits;
        private int    _i32AnalogMinValue;
        private int    _i32AnalogMaxValue;
        private string _sValueUnitsGauge;
        private string _sValueUnits;
        private bool   _bState;
        private AutoUpdateDOutDelegate _delegate;
        private bool _bActiveHighPolarity;

        private string _sDInMode;
        private ObservableCollection<string> _DInModes;

        private string _sDOutMode;
        private ObservableCollection<string> _DOutModes;

        private SolidColorBrush _analogOutputColor;
        private SolidColorBrush _inputColor;
        private SolidColorBrush _outputColor;
        private SolidColorBrush _polarityColor;

        /// <summary>
        /// CreateModes must run before the two ElementAt(0) calls, or the lists would be null.
        /// Index 0 is "None" in both lists, so a new channel starts with no mode. The mode and
        /// brush values go through the property setters here, so each raises a change notification.
        /// </summary>
        public IOTypeValue()
        {
            _sName             = "";
            _sDescription      = "";
            _u32Index          = 0;
            _sUnits            = "-";
            _bShowWarning      = false;
            _sValueUnitsGauge  = "";
            _sValueUnits       = "";
            _u32Value          = 0;
            _u32ADCBits        = 0;
            _i32AnalogMinValue = 0;
            _i32AnalogMaxValue = 0;
            _bState            = false;
            _bActiveHighPolarity = false;

            CreateModes();
            SelectedDInputMode  = _DInModes.ElementAt(0);
            SelectedDOutputMode = _DOutModes.ElementAt(0);

            AnalogOutputColor = new SolidColorBrush(LayoutValues.BaseColor);
            DigitalInputColor = new SolidColorBrush(LayoutValues.BaseColor);
            DigitalOutputColor = new SolidColorBrush(LayoutValues.BaseColor);
            PolarityColor = new SolidColorBrush(LayoutValues.BaseColor);
            
            _delegate          = null;
        }
        /// <summary>
        /// Copy constructor. It builds fresh mode lists for this instance but copies the selected
        /// mode strings. The brushes and the State callback are reference assignments, so the copy
        /// shares them with the source. Setting State on the copy therefore calls the same callback
        /// with the copied Index. A null argument gives the same defaults as the parameterless
        /// constructor, written straight to fields without notifications.
        /// </summary>
        public IOTypeValue(IOTypeValue io_value)
        {
            CreateModes();
            if (io_value != null)
            {
                _sName             = io_value._sName;
                _sDescription      = io_value._sDescription;
                _u32Index          = io_value._u32Index;
                _sUnits            = io_value._sUnits;
                _bShowWarning      = io_value._bShowWarning;
                _sValueUnitsGauge  = io_value._sValueUnitsGauge;
                _sValueUnits       = io_value._sValueUnits;
                _u32Value          = io_value._u32Value;
                _u32ADCBits        = io_value._u32ADCBits;
                _i32AnalogMinValue = io_value.AnalogMinValue;
                _i32AnalogMaxValue = io_value.AnalogMaxValue;
                _bState            = io_value._bState;
                _bActiveHighPolarity = io_value._bActiveHighPolarity;

                _sDInMode          = io_value._sDInMode;
                _sDOutMode         = io_value._sDOutMode;

                _inputColor        = io_value._inputColor;
                _analogOutputColor = io_value._analogOutputColor;
                _outputColor       = io_value._outputColor;
                _polarityColor     = io_value._polarityColor;

                _delegate          = io_value._delegate;
            }
            else
            {
                _sName             = "";
                _sDescription      = "";
                _u32Index          = 0;
                _sUnits            = "-";
                _bShowWarning      = false;
                _sValueUnitsGauge  = "";
                _sValueUnits       = "";
                _u32Value          = 0;
                _u32ADCBits        = 0;
                _i32AnalogMinValue = 0;
                _i32AnalogMaxValue = 0;
                _bState            = false;
                _bActiveHighPolarity = false;

                _sDInMode = _DInModes.ElementAt(0);
                _sDOutMode = _DOutModes.ElementAt(0);

                _inputColor         = new SolidColorBrush(LayoutValues.BaseColor);
                _analogOutputColor  = new SolidColorBrush(LayoutValues.BaseColor);
                _outputColor        = new SolidColorBrush(LayoutValues.BaseColor);
                _polarityColor      = new SolidColorBrush(LayoutValues.BaseColor);

                _delegate          = null;
            }
        }

        public string Name
        {
            get { return _sName; }
            set
            {
                _sName = value;
                OnPropertyChanged("Name");
            }
        }
        public string Description
        {
            get { return _sDescription; }
            set
            {
                _sDescription = value;
                OnPropertyChanged("Description");
            }
        }
        public uint Index
        {
            get { return _u32Index; }
            set
            {
                _u32Index = value;
                OnPropertyChanged("Index");
            }
        }
        public string Units
        {
            get { return _sUnits; }
            set
            {
                _sUnits = value;
                OnPropertyChanged("Units");
            }
        }
        public string UnitsVolts
        {
            get { return "mV"; }
        }
        public string ValueUnits
        {
            get { return _sValueUnits; }
            set
            {
                _sValueUnits = value;
                OnPropertyChanged("ValueUnits");
            }
        }
        public bool ShowWarning
        {
            get { return _bShowWarning; }
            set
            {
                _bShowWarning = value;
                OnPropertyChanged("ShowWarning");
            }
        }
        /// <summary>
        /// Raw ADC/DAC count. ValueVolts, ValueGauge and AnalogOutputColor are announced too,
        /// because bindings on them must re-read after the count changes. AnalogOutputColor is not
        /// recomputed here; only its binding is refreshed.
        /// </summary>
        public uint Value
        {
            get { return _u32Value; }
            set
            {
                _u32Value = value;
                OnPropertyChanged("Value");
                OnPropertyChanged("ValueVolts");
                OnPropertyChanged("ValueGauge");
                OnPropertyChanged("AnalogOutputColor");
            }
        }
        public double ValueVolts     
        {
            get {
                // Recomputed on every read from the current count, bit depth and range; nothing is
                // cached.
                return Convert2MilliVolts(_u32Value); 
            }            
        }
        public double ValueGauge
        {
            get
            {
                // Converts millivolts to volts for the gauge, e.g. 5001 mV gives 5.001.
                return (ValueVolts / 1000);
            }            
        }
        public string ValueUnitsGauge
        {
            get { return _sValueUnitsGauge; }
            set
            {
                _sValueUnitsGauge = value;
                OnPropertyChanged("ValueUnitsGauge");
            }
        }
        /// <summary>
        /// Bit depth used by MaximumAnalogOutputDACCount and Convert2MilliVolts; for example, 12
        /// bits gives a full-scale count of 4095.
        /// </summary>
        public uint ADCBits
        {
            get { return _u32ADCBits; }
            set
            {
                _u32ADCBits = value;
                OnPropertyChanged("ADCBits");
            }
        }
        public int AnalogMinValue
        {
            get { return _i32AnalogMinValue; }
            set
            {
                _i32AnalogMinValue = value; 
                OnPropertyChanged("AnalogMinValue");
                OnPropertyChanged("AnalogMinValueGauge");
            }
        }
        public int AnalogMinValueGauge
        {
            // Integer division truncates toward zero, so -2500 gives -2 and 2500 gives 2, matching
            // the whole-volt gauge scale.
            get { return _i32AnalogMinValue/1000; }            
        }
        public int AnalogMaxValue
        {
            get { return _i32AnalogMaxValue; }
            set
            {
                _i32AnalogMaxValue = value;
                OnPropertyChanged("AnalogMaxValue");
                OnPropertyChanged("AnalogMaxValueGauge");
            }
        }
        public int MinimumAnalogOutputDACCount
        {
            get { return MINIMUM_ANALOG_OUTPUT_DAC_COUNTS; }
        }
        public int MaximumAnalogOutputDACCount
        {
            // Full-scale count is 2^bits − 1: 12 bits gives 4095, 10 bits gives 1023, and 0 bits
            // gives 0.
            get { return Convert.ToInt32(Math.Pow(2, _u32ADCBits) - 1); }
        }
        public int AnalogMaxValueGauge
        {
            get { return _i32AnalogMaxValue / 1000; }            
        }
        public uint AnalogRange
        {
            // Expects AnalogMaxValue ≥ AnalogMinValue; for example, min −5000 and max 5000 give a
            // span of 10000.
            get { return (uint)(_i32AnalogMaxValue - _i32AnalogMinValue); }             
        }
        public uint MajorTicks
        {
            // Spans above 5000 get 10 major ticks and anything up to 5000 gets 5, e.g. a range of
            // 10000 gives 10 and 5000 gives 5.
            get { return (this.AnalogRange > 5000) ? 10 : (uint)5; }            
        }
        /// <summary>
        /// Every assignment raises the notification and then calls the callback, even when the
        /// value is unchanged. The callback receives this channel's Index and the new level.
        /// </summary>
        public bool State
        {
            get { return _bState; }
            set
            {
                _bState = value;
                OnPropertyChanged("State");
                if (_delegate != null)
                {
                    _delegate(_u32Index, _bState);
                }
            }
        }
        /// <summary>
        /// Optional callback that State invokes; when it is null, State changes stay local.
        /// </summary>
        public AutoUpdateDOutDelegate DOUpdateDelegate
        {
            get { return _delegate; }
            set { _delegate = value; }
        }
        /// <summary>
        /// The value is stored as given and is not checked against AvailableDInputModes.
        /// </summary>
        public string SelectedDInputMode
        {
            get { return _sDInMode; }
            set
            {
                _sDInMode = value;
                OnPropertyChanged("SelectedDInputMode");
            }
        }
        public ObservableCollection<String> AvailableDInputModes
        {
            get { return _DInModes; }
            set
            {
                _DInModes = value;
                OnPropertyChanged("AvailableDInputModes");
            }
        }
        public string SelectedDOutputMode
        {
            get { return _sDOutMode; }
            set
            {
                _sDOutMode = value;
                OnPropertyChanged("SelectedDOutputMode");
            }
        }
        public ObservableCollection<String> AvailableDOutputModes
        {
            get { return _DOutModes; }
            set
            {
                _DOutModes = value;
                OnPropertyChanged("AvailableDOutputModes");
            }
        }
        /// <summary>
        /// The setter casts to SolidColorBrush, so any other Brush type throws
        /// InvalidCastException, while null is stored as null. The same holds for the other three
        /// colour setters.
        /// </summary>
        public Brush AnalogOutputColor
        {
            get { return _analogOutputColor; }
            set
            {
                _analogOutputColor = (SolidColorBrush)value;
                OnPropertyChanged("AnalogOutputColor");
            }
        }
        public Brush DigitalInputColor
        {
            get { return _inputColor; }
            set
            {
                _inputColor = (SolidColorBrush)value;
                OnPropertyChanged("DigitalInputColor");
            }
        }
        public Brush DigitalOutputColor
        {
            get { return _outputColor; }
            set
            {
                _outputColor = (SolidColorBrush)value;
                OnPropertyChanged("DigitalOutputColor");
            }
        }
        /// <summary>
        /// ActiveHighPolarity and ActiveLowPolarity are two views of one flag. Each setter
        /// announces both, so paired radio buttons stay in step.
        /// </summary>
        public bool ActiveHighPolarity
        {
            get { return _bActiveHighPolarity; }
            set
            {
                _bActiveHighPolarity = value;
                OnPropertyChanged("ActiveHighPolarity");
                OnPropertyChanged("ActiveLowPolarity");
            }
        }
        public bool ActiveLowPolarity
        {
            get { return !_bActiveHighPolarity; }
            set
            {
                _bActiveHighPolarity = !value;
                OnPropertyChanged("ActiveHighPolarity");
                OnPropertyChanged("ActiveLowPolarity");
            }
        }
        public Brush PolarityColor
        {
            get { return _polarityColor; }
            set
            {
                _polarityColor = (SolidColorBrush)value;
                OnPropertyChanged("PolarityColor");
            }
        }
        public enum AnalogInputTypes 
        {
            Voltage12bits = 0,
            Current12bits = 1,
            Voltage10bits = 2,
            Current10bits = 3
        }

        private double Convert2MilliVolts(uint u32Value)
        {
            try
            {
                // Scales the count over the full-scale count and offsets by the minimum. For
                // example, with 12 bits, min 0, max 10000 and count 2048: 2048·10000/4095 ≈
                // 5001.22, and Math.Round with its default to-even midpoint rule gives 5001 mV.
                return Math.Round(((double)u32Value * AnalogRange) / (Math.Pow(2, _u32ADCBits) - 1) + _i32AnalogMinValue);
            }
            catch (Exception)
            {
                return 0;
            }
        }
        /// <summary>
        /// Builds new lists on each call, replacing any previous ones. Both constructors rely on
        /// "None" being at index 0 of each list.
        /// </summary>
        private void CreateModes()
        {
            _DInModes = new ObservableCollection<string>();
            _DInModes.Add(sCModeNone);
            _DInModes.Add(sCModePositiveSwitch);
            _DInModes.Add(sCModeNegativeSwitch);
            _DInModes.Add(sCModeHomeSwitch);
            _DInModes.Add(sCModePWMCapture);

            _DOutModes = new ObservableCollection<string>();
            _DOutModes.Add(sCModeNone);
            _DOutModes.Add(sCModeBrake);
            _DOutModes.Add(sCModeHealth);
            _DOutModes.Add(sCModeShunt);
        }
    }
}
