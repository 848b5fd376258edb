/*
 * Holds the state behind an SSI encoder settings page: encoder type and model, frame size,
 * codification, clock rate, endianness, and the bit layout of the status, single-turn,
 * special-flag gap and multi-turn regions. The constructor takes the values from the controller's
 * stored sensor settings when DriveSetupDone is true, and from fixed defaults otherwise. The
 * layout is drawn as a bar 20 units wide per bit. The bit setters update one another so the
 * single-turn region follows the status bits and the multi-turn region follows it. Picking an
 * encoder type runs updateFields, which either unlocks every field or loads a fixed preset and
 * locks the fields.
 */
using MCManager.Models;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Media;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Docking;
using System.Windows;
using MCManager.Views;

namespace MCManager.ViewModels.ConfigurationWizard
{
    /// <summary>
    /// Change notifications go out by property name through OnPropertyChanged, so each name string
    /// must match its property for bindings to refresh.
    /// </summary>
    class ConfigurationWizardSSIViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Read only in the constructor; nothing in this view model writes back to the sensor
        /// settings.
        /// </summary>
        private SettingsSensors _sensors = null;

        private ObservableCollection<String> _ssiTypes;
        private String _ssiType;
        private ObservableCollection<String> _models;
        private String _model;
        private int _size;
        private ObservableCollection<String> _codifications;
        private String _codification;
        private ObservableCollection<String> _maxClockRates;
        private String _maxClockRate;
        private int _singleTurnBits;
        private int _singleTurnStartBit;
        private int _multiTurnBits;
        private int _multiTurnStartBit;
        private ObservableCollection<String> _endiannessTypes;
        private String _endianness;

        /// <summary>
        /// Widths are drawing sizes at 20 per bit, and the text fields show the first and last bit
        /// number of each region.
        /// </summary>
        private double _multiTurnWidth;
        private double _specialFlagWidth;
        private double _singleTurnWidth;
        private double _statusWidth;
        private String _multiTurnFinalBitText;
        private String _multiTurnInitialBitText;
        private String _specialFlagText;
        private String _singleTurnBitTitleText;
        private String _singleTurnStartBitTitleText;
        private String _singleTurnFinalBitText;
        private String _singleTurnInitialBitText;
        private String _statusFinalBitText;
        private String _statusInitialBitText;
        private String _singleTurnStartBitCaptionText;

        private bool _bIsSizeEnabled;
        private bool _bIsCodificationsEnabled;
        private bool _bIsMaxClockRateEnabled;
        private bool _bIsSingleTurnBitsEnabled;
        private bool _bIsSingleTurnStartBitEnabled;
        private bool _bIsMultiTurnBitsEnabled;
        private bool _bIsMultiTurnStartBitEnabled;
        private bool _bIsEndiannessEnabled;
        private bool _bIsMultiTurnMessageVisible;
        private bool _bIsBarEnabled;
        private bool _bIsModelEnabled;

        private Brush _statusBackgroundColor;
        private Brush _singleTurnBackgroundColor;
        private Brush _specialFlagBackgroundColor;
        private Brush _multiTurnBackgroundColor;
        /// <summary>
        /// SingleTurnStartBit sets this while it adjusts SingleTurnBits, so that nested setter
        /// leaves MultiTurnStartBit alone. SingleTurnBits clears it again after every run.
        /// </summary>
        public bool IsStatusBitsChanged { get; set; }

        #endregion

        #region Constructor

        public ConfigurationWizardSSIViewModel(MotionController motionController, bool DriveSetupDone)
        {
            // The sensor object is fetched in every case but is read below only when
            // DriveSetupDone is true.
            _sensors = motionController.ConfigHelper.SensorsSettings;

            // ComboBox list of Supported SSI Encoders
            _ssiTypes = new ObservableCollection<String> { "Generic", "AMO", "Posital", "Zettlex", "Hohner" };
            // ComboBox list of Codification
            _codifications = new ObservableCollection<String> { "Binary", "Gray" };
            // ComboBox list of Max Clock Rate
            _maxClockRates = new ObservableCollection<String> { "2000", "1000", "500", "200", "120" };
            // ComboBox list of Endianness
            _endiannessTypes = new ObservableCollection<String> { "Most significant bit (MSB)", "Less significant bit (LSB)" };

            // SSIType is set through its field, not the property, so updateFields does not run
            // here and every input starts enabled.
            _ssiType = "Generic";
            _models = new ObservableCollection<String> { "" };
            _model = "";
            _bIsModelEnabled = false;

            //IF a drive configuration is loaded take values from the device
            if (DriveSetupDone)
            {
                _size = _sensors.SSIAbsoluteEncoderSize;

                // Codification 0 shows as Binary and any other value as Gray.
                if (_sensors.SSIAbsoluteEncoderCodification == 0)
                {
                    _codification = "Binary";
                }
                else
                {
                    _codification = "Gray";
                }

                // The clock rate is shown as the device number's string, and it is kept even when
                // that string is not one of MaxClockRates.
                _maxClockRate = _sensors.SSIAbsoluteEncoderMaxClockRate.ToString();
                _singleTurnBits = _sensors.SSIAbsoluteEncoderNumberOfSingleTurnBits;
                _singleTurnStartBit = _sensors.SSIAbsoluteEncoderSingleTurnStartBit;
                _multiTurnBits = _sensors.SSIAbsoluteEncoderNumberOfMultiTurnBits;
                _multiTurnStartBit = _sensors.SSIAbsoluteEncoderMultiTurnStartBit;

                // Endianness 0 shows as MSB and any other value as LSB.
                if (_sensors.SSIAbsoluteEncoderEndianness == 0)
                {
                    _endianness = "Most significant bit (MSB)";
                }
                else
                {
                    _endianness = "Less significant bit (LSB)";
                }
            }
            //IF a drive configuration is not loaded take default values
            else
            {
                // The defaults describe a 27-bit frame: status bits 0 to 2, single-turn bits 3 to
                // 16, bit 17 unused, and multi-turn bits 18 to 26.
                _size = 27;
                _codification = "Binary";
                _maxClockRate = "1000";
                _singleTurnBits = 14;
                _singleTurnStartBit = 3;
                _multiTurnBits = 9;
                _multiTurnStartBit = 18;
                _endianness = "Less significant bit (LSB)";
            }

            // With the defaults, 3 status bits give a width of 60, 14 single-turn bits give 280
            // and 9 multi-turn bits give 180. SpecialFlagWidth starts at 0 and is recomputed only
            // when a bit setter runs.
            _multiTurnWidth = _multiTurnBits * 20d;
            _specialFlagWidth = 0d;
            _singleTurnWidth = _singleTurnBits * 20d;
            _statusWidth = _singleTurnStartBit * 20d;
            _bIsSizeEnabled = true;
            _bIsCodificationsEnabled = true;
            _bIsMaxClockRateEnabled = true;
            _bIsSingleTurnBitsEnabled = true;
            _bIsSingleTurnStartBitEnabled = true;
            _bIsMultiTurnBitsEnabled = true;
            _bIsMultiTurnStartBitEnabled = true;
            _bIsEndiannessEnabled = true;
            _bIsBarEnabled = true;

            // Last bit = start + count - 1. With the defaults, multi-turn shows 18 to 26,
            // single-turn 3 to 16 and status 0 to 2.
            _multiTurnFinalBitText = (_multiTurnBits + _multiTurnStartBit - 1).ToString();
            _multiTurnInitialBitText = _multiTurnStartBit.ToString();

            _singleTurnFinalBitText = (_singleTurnBits + _singleTurnStartBit - 1).ToString();
            _singleTurnInitialBitText = _singleTurnStartBit.ToString();

            _statusFinalBitText = (_singleTurnStartBit - 1).ToString();
            _statusInitialBitText = "0";

            IsStatusBitsChanged = false;

            _statusBackgroundColor = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#FF0FAD00")));
            _singleTurnBackgroundColor = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#FFFF9900")));
            _specialFlagBackgroundColor = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#FF917E69")));
            _multiTurnBackgroundColor = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#FF3DA8FF")));
        }

        #endregion

        #region Properties

        public ObservableCollection<String> SSITypes
        {
            get { return _ssiTypes; }
            set
            {
                _ssiTypes = value;
                OnPropertyChanged("SSITypes");
            }
        }

        /// <summary>
        /// Every change calls updateFields with the new type, which either loads that type's preset
        /// or unlocks the fields.
        /// </summary>
        public String SSIType
        {
            get { return _ssiType; }
            set
            {
                _ssiType = value;
                OnPropertyChanged("SSIType");

                updateFields(_ssiType);
            }
        }

        public ObservableCollection<String> Models
        {
            get { return _models; }
            set
            {
                _models = value;
                OnPropertyChanged("Models");
            }
        }

        public String Model
        {
            get { return _model; }
            set
            {
                _model = value;
                OnPropertyChanged("Model");

                // Model strings match no case in updateFields, so for the listed models or the
                // empty string this call changes nothing.
                updateFields(_model);
            }
        }

        public bool IsModelEnabled
        {
            get { return _bIsModelEnabled; }
            set
            {
                _bIsModelEnabled = value;
                OnPropertyChanged("IsModelEnabled");
            }
        }

        public int Size
        {
            get { return _size; }
            set
            {
                _size = value;
                OnPropertyChanged("Size");
            }
        }

        public ObservableCollection<String> Codifications
        {
            get { return _codifications; }
            set
            {
                _codifications = value;
                OnPropertyChanged("Codifications");
            }
        }

        public String Codification
        {
            get { return _codification; }
            set
            {
                _codification = value;
                OnPropertyChanged("Codification");
            }
        }

        public ObservableCollection<String> MaxClockRates
        {
            get { return _maxClockRates; }
            set
            {
                _maxClockRates = value;
                OnPropertyChanged("MaxClockRates");
            }
        }

        public String MaxClockRate
        {
            get { return _maxClockRate; }
            set
            {
                _maxClockRate = value;
                OnPropertyChanged("MaxClockRate");
            }
        }

        public int SingleTurnBits
        {
            get { return _singleTurnBits; }
            set
            {
                #region Modification of MultiTurn Bit when modifying SingleTurn Bits
                // In free editing, and only when SingleTurnStartBit is not driving this change,
                // the multi-turn start moves by the same amount as the single-turn size, which
                // keeps the gap before it. For example, going from 14 to 16 bits moves
                // MultiTurnStartBit from 18 to 20.
                if (IsBarEnabled && IsStatusBitsChanged == false && !IsMultiTurnMessageVisible)
                {
                    int difference = 0;
                    // If defined SingleTurnBits is greater than the previous one -> MultiTurnStartBit has to increase
                    if (value > _singleTurnBits)
                    {
                        // SingleTurnBits still returns the old value here, because _singleTurnBits
                        // is assigned only below.
                        difference = value - SingleTurnBits;
                        // The nested MultiTurnStartBit setter computes the gap with the old
                        // single-turn size, so its result is temporary until the check at the end
                        // of this setter.
                        MultiTurnStartBit = MultiTurnStartBit + difference;
                    }
                    // If defined SingleTurnBits is smaller than the previous one -> MultiTurnStartBit has to decrease
                    else
                    {
                        difference = SingleTurnBits - value;
                        MultiTurnStartBit = MultiTurnStartBit - difference;
                    }
                }
                #endregion

                _singleTurnBits = value;
                _singleTurnWidth = value * 20d;
                SingleTurnFinalBitText = (_singleTurnBits + _singleTurnStartBit - 1).ToString();
                // Cleared here so the next direct change of SingleTurnBits shifts the multi-turn
                // region again.
                IsStatusBitsChanged = false;
                OnPropertyChanged("SingleTurnBits");
                OnPropertyChanged("SingleTurnWidth");

                // The gap is recomputed from the new sizes: with start 3, 16 bits and multi-turn
                // start 20, it is 20 - 19 = 1 bit, 20 wide. When the multi-turn region starts
                // before the single-turn end, SpecialFlagWidth keeps its last value.
                if (_multiTurnStartBit > _singleTurnBits + _singleTurnStartBit)
                {
                    double difference = _multiTurnStartBit - (_singleTurnBits + _singleTurnStartBit);
                    SpecialFlagWidth = difference * 20d;
                }
                else if (_multiTurnStartBit == _singleTurnBits + _singleTurnStartBit)
                {
                    SpecialFlagWidth = 0d;
                }
            }
        }

        public int SingleTurnStartBit
        {
            get { return _singleTurnStartBit; }
            set
            {
                #region Modification of SingleTurn Bits and MultiTurn when modifying sum of SingleTurn Bits and SingleTurn Start Bit

                // With the bar editable, the single-turn region keeps its end while its start
                // moves. For example, moving the start from 3 to 5 shrinks SingleTurnBits from 14
                // to 12, and start plus bits stays 17. The flag is set first so the nested setter
                // does not move the multi-turn region.
                if (IsBarEnabled)
                {
                    int difference = 0;
                    IsStatusBitsChanged = true;

                    // If defined SingleTurnStartBit is greater than the previous one -> SingleTurnBits has to decrease
                    if (value > _singleTurnStartBit)
                    {
                        difference = value - SingleTurnStartBit;
                        SingleTurnBits = SingleTurnBits - difference;
                    }
                    // If defined SingleTurnStartBit is smaller than the previous one -> SingleTurnBits has to increase
                    else
                    {
                        difference = SingleTurnStartBit - value;
                        SingleTurnBits = SingleTurnBits + difference;
                    }
                }
                #endregion

                // This runs after the nested setter, which built SingleTurnFinalBitText with the
                // old start. The text is rebuilt here with the new start: 12 + 5 - 1 = 16.
                _singleTurnStartBit = value;
                _statusWidth = value * 20d;
                StatusFinalBitText = (_singleTurnStartBit - 1).ToString();
                SingleTurnInitialBitText = _singleTurnStartBit.ToString();
                SingleTurnFinalBitText = (_singleTurnBits + _singleTurnStartBit - 1).ToString();
                // Assigned through the property so the width change is announced.
                SingleTurnWidth = SingleTurnBits * 20;

                OnPropertyChanged("StatusWidth");
                OnPropertyChanged("SingleTurnStartBit");

                // The same gap rule as in SingleTurnBits, now using the new start bit.
                if (_multiTurnStartBit > _singleTurnBits + _singleTurnStartBit)
                {
                    double difference = _multiTurnStartBit - (_singleTurnBits + _singleTurnStartBit);
                    SpecialFlagWidth = difference * 20d;
                }
                else if (_multiTurnStartBit == _singleTurnBits + _singleTurnStartBit)
                {
                    SpecialFlagWidth = 0d;
                }
            }
        }

        public int MultiTurnBits
        {
            get { return _multiTurnBits; }
            set
            {
                // Changes only the multi-turn region itself; it moves no other region and does not
                // recompute the gap.
                _multiTurnBits = value;
                _multiTurnWidth = value * 20d;
                MultiTurnFinalBitText = (_multiTurnBits + _multiTurnStartBit - 1).ToString();
                OnPropertyChanged("MultiTurnBits");
                OnPropertyChanged("MultiTurnWidth");
            }
        }

        public int MultiTurnStartBit
        {
            get { return _multiTurnStartBit; }
            set
            {
                // Negative starts are clamped to 0, so a start of 2 reduced by 5 becomes 0 rather
                // than -3.
                if (value >= 0)
                {
                    _multiTurnStartBit = value;
                }
                else
                {
                    _multiTurnStartBit = 0;
                }

                // Reads MultiTurnBits through its getter, which gives the same value as the field.
                MultiTurnFinalBitText = (_multiTurnStartBit + MultiTurnBits - 1).ToString();
                MultiTurnInitialBitText = _multiTurnStartBit.ToString();

                OnPropertyChanged("MultiTurnStartBit");
                OnPropertyChanged("SingleTurnBits");

                // The gap is computed from the single-turn values held at this moment, which may
                // still be the old ones when SingleTurnBits called this setter.
                if (_multiTurnStartBit > _singleTurnBits + _singleTurnStartBit)
                {
                    double difference = _multiTurnStartBit - (_singleTurnBits + _singleTurnStartBit);
                    SpecialFlagWidth = difference * 20d;
                }
                else if (_multiTurnStartBit == _singleTurnBits + _singleTurnStartBit)
                {
                    SpecialFlagWidth = 0d;
                }
            }
        }

        public ObservableCollection<String> EndiannessTypes
        {
            get { return _endiannessTypes; }
            set
            {
                _endiannessTypes = value;
                OnPropertyChanged("EndiannessTypes");
            }
        }

        public String Endianness
        {
            get { return _endianness; }
            set
            {
                _endianness = value;
                OnPropertyChanged("Endianness");
            }
        }

        public double MultiTurnWidth
        {
            get { return _multiTurnWidth; }
            set
            {
                _multiTurnWidth = value;
                OnPropertyChanged("MultiTurnWidth");
            }
        }

        public double SpecialFlagWidth
        {
            get { return _specialFlagWidth; }
            set
            {
                _specialFlagWidth = value;
                OnPropertyChanged("SpecialFlagWidth");
            }
        }

        public double SingleTurnWidth
        {
            get { return _singleTurnWidth; }
            set
            {
                _singleTurnWidth = value;
                OnPropertyChanged("SingleTurnWidth");
            }
        }

        public double StatusWidth
        {
            get { return _statusWidth; }
            set
            {
                _statusWidth = value;
                OnPropertyChanged("StatusWidth");
            }
        }

        public String MultiTurnFinalBitText
        {
            get { return _multiTurnFinalBitText; }
            set
            {
                _multiTurnFinalBitText = value;
                OnPropertyChanged("MultiTurnFinalBitText");
            }
        }

        public String MultiTurnInitialBitText
        {
            get { return _multiTurnInitialBitText; }
            set
            {
                _multiTurnInitialBitText = value;
                OnPropertyChanged("MultiTurnInitialBitText");
            }
        }

        public String SpecialFlagText
        {
            get { return _specialFlagText; }
            set
            {
                _specialFlagText = value;
                OnPropertyChanged("SpecialFlagText");
            }
        }

        public String SingleTurnBitTitleText
        {
            get { return _singleTurnBitTitleText; }
            set
            {
                _singleTurnBitTitleText = value;
                OnPropertyChanged("SingleTurnBitTitleText");
            }
        }

        public String SingleTurnStartBitTitleText
        {
            get { return _singleTurnStartBitTitleText; }
            set
            {
                _singleTurnStartBitTitleText = value;
                OnPropertyChanged("SingleTurnStartBitTitleText");
            }
        }

        public String SingleTurnFinalBitText
        {
            get { return _singleTurnFinalBitText; }
            set
            {
                _singleTurnFinalBitText = value;
                OnPropertyChanged("SingleTurnFinalBitText");
            }
        }

        public String SingleTurnInitialBitText
        {
            get { return _singleTurnInitialBitText; }
            set
            {
                _singleTurnInitialBitText = value;
                OnPropertyChanged("SingleTurnInitialBitText");
            }
        }

        public String StatusFinalBitText
        {
            get { return _statusFinalBitText; }
            set
            {
                _statusFinalBitText = value;
                OnPropertyChanged("StatusFinalBitText");
            }
        }

        public String StatusInitialBitText
        {
            get { return _statusInitialBitText; }
            set
            {
                _statusInitialBitText = value;
                OnPropertyChanged("StatusInitialBitText");
            }
        }

        public String SingleTurnStartBitCaptionText
        {
            get { return _singleTurnStartBitCaptionText; }
            set
            {
                _singleTurnStartBitCaptionText = value;
                OnPropertyChanged("SingleTurnStartBitCaptionText");
            }
        }

        public bool IsMultiTurnMessageVisible
        {
            get { return _bIsMultiTurnMessageVisible; }
            set
            {
                _bIsMultiTurnMessageVisible = value;
                OnPropertyChanged("IsMultiTurnMessageVisible");
            }
        }

        public bool IsSizeEnabled
        {
            get { return _bIsSizeEnabled; }
            set
            {
                _bIsSizeEnabled = value;
                OnPropertyChanged("IsSizeEnabled");
            }
        }

        public bool IsCodificationsEnabled
        {
            get { return _bIsCodificationsEnabled; }
            set
            {
                _bIsCodificationsEnabled = value;
                OnPropertyChanged("IsCodificationsEnabled");
            }
        }

        public bool IsMaxClockRateEnabled
        {
            get { return _bIsMaxClockRateEnabled; }
            set
            {
                _bIsMaxClockRateEnabled = value;
                OnPropertyChanged("IsMaxClockRateEnabled");
            }
        }

        public bool IsSingleTurnBitsEnabled
        {
            get { return _bIsSingleTurnBitsEnabled; }
            set
            {
                _bIsSingleTurnBitsEnabled = value;
                OnPropertyChanged("IsSingleTurnBitsEnabled");
            }
        }

        public bool IsSingleTurnStartBitEnabled
        {
            get { return _bIsSingleTurnStartBitEnabled; }
            set
            {
                _bIsSingleTurnStartBitEnabled = value;
                OnPropertyChanged("IsSingleTurnStartBitEnabled");
            }
        }

        public bool IsMultiTurnBitsEnabled
        {
            get { return _bIsMultiTurnBitsEnabled; }
            set
            {
                _bIsMultiTurnBitsEnabled = value;
                OnPropertyChanged("IsMultiTurnBitsEnabled");
            }
        }

        public bool IsMultiTurnStartBitEnabled
        {
            get { return _bIsMultiTurnStartBitEnabled; }
            set
            {
                _bIsMultiTurnStartBitEnabled = value;
                OnPropertyChanged("IsMultiTurnStartBitEnabled");
            }
        }

        public bool IsEndiannessEnabled
        {
            get { return _bIsEndiannessEnabled; }
            set
            {
                _bIsEndiannessEnabled = value;
                OnPropertyChanged("IsEndiannessEnabled");
            }
        }

        public bool IsBarEnabled
        {
            get { return _bIsBarEnabled; }
            set
            {
                _bIsBarEnabled = value;
                OnPropertyChanged("IsBarEnabled");
            }
        }

        public Brush StatusBackgroundColor
        {
            get { return _statusBackgroundColor; }
            set
            {
                _statusBackgroundColor = value;
                OnPropertyChanged("StatusBackgroundColor");
            }
        }

        public Brush SingleTurnBackgroundColor
        {
            get { return _singleTurnBackgroundColor; }
            set
            {
                _singleTurnBackgroundColor = value;
                OnPropertyChanged("SingleTurnBackgroundColor");
            }
        }

        public Brush SpecialFlagBackgroundColor
        {
            get { return _specialFlagBackgroundColor; }
            set
            {
                _specialFlagBackgroundColor = value;
                OnPropertyChanged("SpecialFlagBackgroundColor");
            }
        }

        public Brush MultiTurnBackgroundColor
        {
            get { return _multiTurnBackgroundColor; }
            set
            {
                _multiTurnBackgroundColor = value;
                OnPropertyChanged("MultiTurnBackgroundColor");
            }
        }

        #endregion

        #region Class Methods
        /// <summary>
        /// Acts only on the five names in SSITypes; any other string matches no case and changes
        /// nothing.
        /// </summary>
        public void updateFields(String type)
        {
            switch (type)
            {
                // Generic
                case "Generic": 
                    // Unlocks the inputs but keeps the current values. The multi-turn inputs stay
                    // locked while IsMultiTurnMessageVisible is true.
                    IsModelEnabled = false;
                    this.Models = new ObservableCollection<String> { "" };
                    Model = "";
                    IsSizeEnabled = true;
                    IsCodificationsEnabled = true;
                    IsMaxClockRateEnabled = true;
                    IsSingleTurnBitsEnabled = true;
                    IsSingleTurnStartBitEnabled = true;

                    if (IsMultiTurnMessageVisible == false)
                    {
                        IsMultiTurnBitsEnabled = true;
                        IsMultiTurnStartBitEnabled = true;
                    }
                    else
                    {
                        IsMultiTurnBitsEnabled = false;
                        IsMultiTurnStartBitEnabled = false;
                    }

                    IsBarEnabled = true;
                    IsEndiannessEnabled = true;

                    break;

                // AMO
                case "AMO": //AMO Encoder
                    // Locks every input and turns IsBarEnabled off before assigning values, so the
                    // bit setters skip their linked adjustments and each preset number is stored
                    // as given.
                    IsModelEnabled = true;
                    this.Models = new ObservableCollection<String> { "WMKA-20100.114-0360-1-0" };
                    Model = "WMKA-20100.114-0360-1-0";
                    IsSizeEnabled = false;
                    IsCodificationsEnabled = false;
                    IsMaxClockRateEnabled = false;
                    IsSingleTurnBitsEnabled = false;
                    IsSingleTurnStartBitEnabled = false;
                    IsMultiTurnBitsEnabled = false;
                    IsMultiTurnStartBitEnabled = false;
                    IsBarEnabled = false;
                    IsEndiannessEnabled = false;
                    Size = 28;
                    Codification = "Binary";
                    MaxClockRate = "1000";
                    // With the bar locked, 10 single-turn bits from start 3 end at bit 12, and the
                    // multi-turn start of 13 follows at once, so the gap the setters compute is 0.
                    SingleTurnBits = 10;
                    SingleTurnStartBit = 3;
                    MultiTurnBits = 15;
                    MultiTurnStartBit = 13;
                    SpecialFlagWidth = 0d;
                    Endianness = "Most significant bit (MSB)";

                    break;

                // Posital
                case "Posital":
                    IsModelEnabled = true;
                    this.Models = new ObservableCollection<String> { "MCD-S101G-1312-A060-CRW-434" };
                    Model = "MCD-S101G-1312-A060-CRW-434";
                    IsSizeEnabled = false;
                    IsCodificationsEnabled = false;
                    IsMaxClockRateEnabled = false;
                    IsSingleTurnBitsEnabled = false;
                    IsSingleTurnStartBitEnabled = false;
                    IsMultiTurnBitsEnabled = false;
                    IsMultiTurnStartBitEnabled = false;
                    IsBarEnabled = false;
                    IsEndiannessEnabled = false;
                    Size = 25;
                    Codification = "Gray";
                    MaxClockRate = "2000";
                    SingleTurnBits = 12;
                    // A start bit of 0 leaves no status bits, so StatusWidth becomes 0.
                    SingleTurnStartBit = 0;
                    MultiTurnBits = 13;
                    MultiTurnStartBit = 12;
                    SpecialFlagWidth = 0d;
                    Endianness = "Most significant bit (MSB)";

                    break;

                // Zettlex
                case "Zettlex":
                    IsModelEnabled = true;
                    this.Models = new ObservableCollection<String> { "INC-3-100-140101-SSI3-AC1-12-AN" };
                    Model = "INC-3-100-140101-SSI3-AC1-12-AN";
                    IsSizeEnabled = false;
                    IsCodificationsEnabled = false;
                    IsMaxClockRateEnabled = false;
                    IsSingleTurnBitsEnabled = false;
                    IsSingleTurnStartBitEnabled = false;
                    IsMultiTurnBitsEnabled = false;
                    IsMultiTurnStartBitEnabled = false;
                    IsBarEnabled = false;
                    IsEndiannessEnabled = false;
                    Size = 17;
                    Codification = "Binary";
                    MaxClockRate = "1000";
                    SingleTurnBits = 14;
                    SingleTurnStartBit = 1;
                    // Zero multi-turn bits leave the multi-turn region empty, with width 0.
                    MultiTurnBits = 0;
                    MultiTurnStartBit = 0;
                    SpecialFlagWidth = 0d;
                    Endianness = "Most significant bit (MSB)";

                    break;

                // Hohner
                case "Hohner":
                    IsModelEnabled = true;
                    this.Models = new ObservableCollection<String> { "SMRS10-21112311S-13" };
                    Model = "SMRS10-21112311S-13";
                    IsSizeEnabled = false;
                    IsCodificationsEnabled = false;
                    IsMaxClockRateEnabled = false;
                    IsSingleTurnBitsEnabled = false;
                    IsSingleTurnStartBitEnabled = false;
                    IsMultiTurnBitsEnabled = false;
                    IsMultiTurnStartBitEnabled = false;
                    IsBarEnabled = false;
                    IsEndiannessEnabled = false;
                    Size = 15;
                    Codification = "Gray";
                    MaxClockRate = "1000";
                    SingleTurnBits = 13;
                    SingleTurnStartBit = 2;
                    // SpecialFlagWidth is set before the multi-turn values here; MultiTurnStartBit
                    // 15 equals 2 + 13, so its setter also yields a gap of 0.
                    SpecialFlagWidth = 0d;
                    MultiTurnBits = 0;
                    MultiTurnStartBit = 15;
                    Endianness = "Most significant bit (MSB)";

                    break;
            }
        }
        #endregion
    }
}
