/*
 * Keeps one motion controller's position-feedback and sensor settings as bindable properties, and
 * each property raises PropertyChanged on every assignment. The constructor first builds the
 * choice lists and capability flags by looking up objects on the owning MotionController. It then
 * picks the first entry of each list as the default, and only afterwards subscribes its own
 * handler, which refreshes the not-synchronized marks of eight sensor categories after any change.
 * Static helpers translate between the display strings held here and the controller's raw values,
 * in both directions. Digital encoder resolution and sin/cos resolution share one value, and the
 * resolution-related setters make the owner's UnitsConverter recalculate.
 */
using System.Collections.ObjectModel;
using MCManager.Models.Enums;
using System.Linq;

namespace MCManager.Models
{
    /// <summary>
    /// View model whose public setters store the value and notify; a few setters also call back
    /// into the owning controller.
    /// </summary>
    public class SettingsSensors : Telerik.Windows.Controls.ViewModelBase
    {
        /// <summary>
        /// Counts per encoder line used by GetResolutionFromFeedback to turn the digital encoder's
        /// total resolution into a per-revolution figure; with the default 2000 and one motor
        /// revolution it gives 2000 / (4 × 1) = 500.
        /// </summary>
        public const decimal INCREMENTAL_ENCODER_DECODING_FACTOR = 4.0M;

        #region Attributes

        /// <summary>
        /// Display strings shared by the hall polarity and encoder swap lists. They are const
        /// because the converters use them as switch case labels, so any text change applies to
        /// both directions at once.
        /// </summary>
        private const string sCPolarityInverted = "Inverted";
        private const string sCPolarityStandard = "Standard";

        /// <summary>
        /// Holds the selected display string, one of _DEncoderIncrementalEncoderTypeValues;
        /// GetValueFromEncoderType turns it into the raw value.
        /// </summary>
        private string _sDEncoderIncrementalEncoderType = null;
        ObservableCollection<string> _DEncoderIncrementalEncoderTypeValues = null;

        private string _sDEncoderSwapMode = null;
        ObservableCollection<string> _DEncoderSwapModeValues = null;

        /// <summary>
        /// Shared with _u32SinCosResolution: each of the two setters writes both fields. The
        /// constructor sets only this one to 2000, so SinCosResolution reads 0 until one of the
        /// setters runs.
        /// </summary>
        private uint _u32DigitalEncoderTotalResolution = 0;
        /// <summary>
        /// Stays false unless createAvailableValues reads the controller's version and revision and
        /// the library check accepts them; any failure while reading leaves it false.
        /// </summary>
        private bool _canUseMotorRevolutions = false;

        /// <summary>
        /// These flags are written only from createAvailableValues, from whether the owner returns
        /// an object at the matching index.
        /// </summary>
        private bool _canConfigureDigitalEncoderType = false;
        private bool _canConfigureDigitalEncoderPolarity = false;
        private bool _canConfigureDigitalEncoderResolution = false;

        /// <summary>
        /// Plain stored values with no range check or conversion; this class only keeps them and
        /// raises notifications.
        /// </summary>
        private string _sASignalInputUsed = null;
        private ushort _sLockTime = 0;
        private ushort _sLockCurrent = 0;
        private ushort _sOpenLoopFinalSpeed = 0;
        private ushort _sOpenLoopCurrent = 0;
        private ushort _sOpenLoopTime = 0;
        private byte _sOpenCloseTransitionEnabled = 0;
        private byte _sSMOGain = 0;
        private byte _sSMOLinearZone = 0;
        private ushort _sInductanceScaling = 0;

        //Digital Hall
        private string _sDHallsPolarity = null;
        /// <summary>
        /// Filled in createAvailableValues; the constructor selects the first entries, "Standard"
        /// and "0º".
        /// </summary>
        ObservableCollection<string> _DHallsPolarityValues = null;

        private string _sDHallsStepOffset = null;
        ObservableCollection<string> _DHallsStepOffsetValues = null;

        private bool _canConfigureDigitalHallsPolarity = false;
        private bool _canConfigureDigitalHallsStepOffset = false;
        private bool _canReadDigitalHallsValue = false;

        /// <summary>
        /// Analog hall offsets and gains are kept as text exactly as assigned, with no parsing
        /// here.
        /// </summary>
        private string _sAHallsLinearHall1Offset = null;
        private string _sAHallsLinearHall2Offset = null;
        private string _sAHallsLinearHall3Offset = null;
        private string _sAHallsLinearGain1 = null;
        private string _sAHallsLinearGain2 = null;
        private string _sAHallsLinearGain3 = null;

        // Sin/Cos
        private string _sSinusOffset = null;
        /// <summary>
        /// Sin/cos offsets and gains are likewise kept as unparsed strings.
        /// </summary>
        private string _sCosinusOffset = null;
        private string _sReferenceOffset = null;

        private string _sSinusGain = null;
        private string _sCosinusGain = null;
        private string _sReferenceGain = null;

        /// <summary>
        /// Powers of two from 4 to 1024 as strings, in ascending order;
        /// GetMultiplierFactorFromValue depends on the first entry being the smallest and the last
        /// the largest.
        /// </summary>
        ObservableCollection<string> _sinCosMultiplierFactorValues = null;
        private string _sinCosMultiplierFactor = null;
        private uint _u32SinCosResolution = 0;
        /// <summary>
        /// Divisor in GetResolutionFromFeedback; the constructor sets it to 1 so that the default
        /// ratio is defined.
        /// </summary>
        private uint _u32MotorRevolution = 0;

        /// <summary>
        /// Static, so every instance shares one list, and assigning GlitchFilterValues on any
        /// instance replaces it for all. The position in the list is the raw value:
        /// GetValueFromGlitchFilter returns the index and GetGlitchFilterFromValue looks it up.
        /// Index 0 is therefore "Disabled", and the nine entries cover raw values 0 to 8. The
        /// numbers use a dot as the decimal separator and are parsed with the invariant culture.
        /// </summary>
        static ObservableCollection<string> _glitchFilterValues = new ObservableCollection<string>(new[] { "Disabled", "10", "5", "2", "1", "0.625", "0.3125", "0.15625", "0.03906" }.ToList());
        private string _sGlitchFilter = null;

        /// <summary>
        /// Set once in createAvailableValues and exposed read-only, without a change notification.
        /// </summary>
        private bool _isAvailableSinCosConfiguration = false;

        // Analog Tachometer
        private string _sTachVoltagePerRpm = null;
        /// <summary>
        /// Tachometer settings are stored as text without parsing.
        /// </summary>
        private string _sTachAnalogInputUsed = null;
        private string _sTachAnalogInputOffset = null;

        // SSI Absolute Encoder
        private byte _u8SSIAbsoluteEncoderType = 0;
        /// <summary>
        /// SSI absolute encoder settings are held as raw numbers, with no conversion to display
        /// strings.
        /// </summary>
        private ushort _u16SSIAbsoluteEncoderSize = 0;
        private byte _u8SSIAbsoluteEncoderCodification = 0;
        private ushort _u16SSIAbsoluteEncoderMaxClockRate = 0;
        private byte _u8SSIAbsoluteEncoderNumberOfSingleTurnBits = 0;
        private byte _u8SSIAbsoluteEncoderSingleTurnStartBit = 0;
        private byte _u8SSIAbsoluteEncoderNumberOfMultiTurnBits = 0;
        private byte _u8SSIAbsoluteEncoderMultiTurnStartBit = 0;
        private byte _u8SSIAbsoluteEncoderEndianness = 0;
        private byte _u8SSIAbsoluteEncoderPolarity = 0;

        /// <summary>
        /// Owner passed to the constructor. createAvailableValues reads objects from it outside any
        /// try block, so it must not be null, and several setters call into it.
        /// </summary>
        MotionController _ownerMotionController = null;

        #endregion

        #region Constructors
        /// <summary>
        /// The order of steps matters, because the defaults are read from lists that
        /// createAvailableValues builds.
        /// </summary>
        public SettingsSensors(MotionController motionController)
        {
            _ownerMotionController = motionController;
            // Must run first: the defaults below take ElementAt(0) of the collections it creates,
            // which would fail on a null collection.
            this.createAvailableValues();

            // Defaults go straight into the fields, so none of the setters' side effects run: no
            // homing-warning update, no UnitsConverter recalculation and no notification.
            _u32MotorRevolution = 1;
            _u32DigitalEncoderTotalResolution = 2000;
            _sDEncoderIncrementalEncoderType = DEncoderIncrementalEncoderTypeValues.ElementAt(0);
            _sDEncoderSwapMode = DEncoderSwapModeValues.ElementAt(0);

            _sDHallsPolarity = PolarityValues.ElementAt(0);
            _sDHallsStepOffset = HallsStepOffsetValues.ElementAt(0);
            _sinCosMultiplierFactor = SinCosMultiplierFactorValues.ElementAt(0);

            // Subscribed last, so the PropertyChanged events raised while createAvailableValues
            // set the capability flags never reach the category refresh.
            this.PropertyChanged += SettingsProfiler_PropertyChanged;
        }

        #endregion

        #region Properties

        public bool CanUseMotorRevolutions
        {
            get { return _canUseMotorRevolutions; }
            set
            {
                _canUseMotorRevolutions = value;
                this.OnPropertyChanged("CanUseMotorRevolutions");
            }
        }

        //Digital Encoder
        public string DEncoderIncrementalEncoderType
        {
            get { return _sDEncoderIncrementalEncoderType; }
            set
            {
                // The owner updates its homing-settings warnings on every change of encoder type,
                // before the notification is raised.
                _sDEncoderIncrementalEncoderType = value;
                _ownerMotionController.UpdateHomingSettingsWarnings();
                this.OnPropertyChanged("DEncoderIncrementalEncoderType");
            }
        }

        public ObservableCollection<string> DEncoderIncrementalEncoderTypeValues
        {
            get { return _DEncoderIncrementalEncoderTypeValues; }
            set
            {
                _DEncoderIncrementalEncoderTypeValues = value;
                this.OnPropertyChanged("DEncoderIncrementalEncoderTypeValues");
            }
        }

        public string DEncoderSwapMode
        {
            get { return _sDEncoderSwapMode; }
            set
            {
                _sDEncoderSwapMode = value;
                this.OnPropertyChanged("DEncoderSwapMode");
            }
        }

        public ObservableCollection<string> DEncoderSwapModeValues
        {
            get { return _DEncoderSwapModeValues; }
            set
            {
                _DEncoderSwapModeValues = value;
                this.OnPropertyChanged("DEncoderSwapModeValues");
            }
        }

        public uint DigitalEncoderTotalResolution
        {
            // Writes the shared resolution into both fields and notifies both names so bindings on
            // either property refresh. The converter recalculates only after both fields hold the
            // new value.
            get { return _u32DigitalEncoderTotalResolution; }
            set
            {
                _u32DigitalEncoderTotalResolution = value;
                _u32SinCosResolution = value;

                this.OnPropertyChanged("DigitalEncoderTotalResolution");
                this.OnPropertyChanged("SinCosResolution");

                _ownerMotionController.UnitsConverter.CalculateResolution();
            }
        }

        // Accessibility Digital Encoder
        public bool CanConfigureDigitalEncoderType
        {
            // The three digital encoder flags have private setters and are set once, in
            // createAvailableValues.
            get { return _canConfigureDigitalEncoderType; }
            private set
            {
                _canConfigureDigitalEncoderType = value;
                this.OnPropertyChanged("CanConfigureDigitalEncoderType");
            }
        }

        public bool CanConfigureDigitalEncoderPolarity
        {
            get { return _canConfigureDigitalEncoderPolarity; }
            private set
            {
                _canConfigureDigitalEncoderPolarity = value;
                this.OnPropertyChanged("CanConfigureDigitalEncoderPolarity");
            }
        }

        public bool CanConfigureDigitalEncoderResolution
        {
            get { return _canConfigureDigitalEncoderResolution; }
            private set
            {
                _canConfigureDigitalEncoderResolution = value;
                this.OnPropertyChanged("CanConfigureDigitalEncoderResolution");
            }
        }

        // Analog Signal
        public string ASignalInputUsed
        {
            get { return _sASignalInputUsed; }
            set
            {
                _sASignalInputUsed = value;
                this.OnPropertyChanged("ASignalInputUsed");
            }
        }

        /// <summary>
        /// Like every property here, the setter does not compare with the old value, so assigning
        /// the same number still raises PropertyChanged and, with it, the refresh of all eight
        /// categories.
        /// </summary>
        public ushort LockTime
        {
            get { return _sLockTime; }
            set
            {
                _sLockTime = value;
                this.OnPropertyChanged("LockTime");
            }
        }

        public ushort LockCurrent
        {
            get { return _sLockCurrent; }
            set
            {
                _sLockCurrent = value;
                this.OnPropertyChanged("LockCurrent");
            }
        }

        public ushort OpenLoopFinalSpeed
        {
            get { return _sOpenLoopFinalSpeed; }
            set
            {
                _sOpenLoopFinalSpeed = value;
                this.OnPropertyChanged("OpenLoopFinalSpeed");
            }
        }

        public ushort OpenLoopCurrent
        {
            get { return _sOpenLoopCurrent; }
            set
            {
                _sOpenLoopCurrent = value;
                this.OnPropertyChanged("OpenLoopCurrent");
            }
        }

        public ushort OpenLoopTime
        {
            get { return _sOpenLoopTime; }
            set
            {
                _sOpenLoopTime = value;
                this.OnPropertyChanged("OpenLoopTime");
            }
        }

        public byte OpenCloseTransitionEnabled
        {
            get { return _sOpenCloseTransitionEnabled; }
            set
            {
                _sOpenCloseTransitionEnabled = value;
                this.OnPropertyChanged("OpenCloseTransitionEnabled");
            }
        }

        public byte SMOGain
        {
            get { return _sSMOGain; }
            set
            {
                _sSMOGain = value;
                this.OnPropertyChanged("SMOGain");
            }
        }

        public byte SMOLinearZone
        {
            get { return _sSMOLinearZone; }
            set
            {
                _sSMOLinearZone = value;
                this.OnPropertyChanged("SMOLinearZone");
            }
        }

        public ushort InductanceScaling
        {
            get { return _sInductanceScaling; }
            set
            {
                _sInductanceScaling = value;
                this.OnPropertyChanged("InductanceScaling");
            }
        }

        //Digital Hall

        public string Polarity
        {
            // Holds a PolarityValues entry. GetValueFromDigitalHallsPolarity turns it into "0" or
            // "1" and throws for any other text.
            get { return _sDHallsPolarity; }
            set
            {
                _sDHallsPolarity = value;
                this.OnPropertyChanged("Polarity");
            }
        }

        public ObservableCollection<string> PolarityValues
        {
            get { return _DHallsPolarityValues; }
            set
            {
                _DHallsPolarityValues = value;
                this.OnPropertyChanged("PolarityValues");
            }
        }

        public string HallsStepOffset
        {
            // Holds a step offset string such as "120º", which GetValueFromDigitalHallsOffset
            // converts to its step number.
            get { return _sDHallsStepOffset; }
            set
            {
                _sDHallsStepOffset = value;
                this.OnPropertyChanged("HallsStepOffset");
            }
        }

        public ObservableCollection<string> HallsStepOffsetValues
        {
            get { return _DHallsStepOffsetValues; }
            set
            {
                _DHallsStepOffsetValues = value;
                this.OnPropertyChanged("HallsStepOffsetValues");
            }
        }

        //Accessibility Digital Hall
        public bool CanConfigureDigitalHallsPolarity
        {
            get { return _canConfigureDigitalHallsPolarity; }
            private set
            {
                _canConfigureDigitalHallsPolarity = value;
                this.OnPropertyChanged("CanConfigureDigitalHallsPolarity");
            }
        }

        public bool CanConfigureDigitalHallsStepOffset
        {
            get { return _canConfigureDigitalHallsStepOffset; }
            private set
            {
                _canConfigureDigitalHallsStepOffset = value;
                this.OnPropertyChanged("CanConfigureDigitalHallsStepOffset");
            }
        }

        public bool CanReadDigitalHallsValue
        {
            get { return _canReadDigitalHallsValue; }
            private set
            {
                _canReadDigitalHallsValue = value;
                this.OnPropertyChanged("CanReadDigitalHallsValue");
            }
        }

        // Analog Hall
        public string LinearHall1Offset
        {
            get { return _sAHallsLinearHall1Offset; }
            set
            {
                _sAHallsLinearHall1Offset = value;
                this.OnPropertyChanged("LinearHall1Offset");
            }
        }

        public string LinearHall2Offset
        {
            get { return _sAHallsLinearHall2Offset; }
            set
            {
                _sAHallsLinearHall2Offset = value;
                this.OnPropertyChanged("LinearHall2Offset");
            }
        }

        public string LinearHall3Offset
        {
            get { return _sAHallsLinearHall3Offset; }
            set
            {
                _sAHallsLinearHall3Offset = value;
                this.OnPropertyChanged("LinearHall3Offset");
            }
        }

        public string LinearGain1
        {
            get { return _sAHallsLinearGain1; }
            set
            {
                _sAHallsLinearGain1 = value;
                this.OnPropertyChanged("LinearGain1");
            }
        }

        public string LinearGain2
        {
            get { return _sAHallsLinearGain2; }
            set
            {
                _sAHallsLinearGain2 = value;
                this.OnPropertyChanged("LinearGain2");
            }
        }

        public string LinearGain3
        {
            get { return _sAHallsLinearGain3; }
            set
            {
                _sAHallsLinearGain3 = value;
                this.OnPropertyChanged("LinearGain3");
            }
        }

        // Sin/Cos
        public string SinusOffset
        {
            get { return _sSinusOffset; }
            set
            {
                _sSinusOffset = value;
                this.OnPropertyChanged("SinusOffset");
            }
        }

        public string CosinusOffset
        {
            get { return _sCosinusOffset; }
            set
            {
                _sCosinusOffset = value;
                this.OnPropertyChanged("CosinusOffset");
            }
        }

        public string ReferenceOffset
        {
            get { return _sReferenceOffset; }
            set
            {
                _sReferenceOffset = value;
                this.OnPropertyChanged("ReferenceOffset");
            }
        }

        public string SinusGain
        {
            get { return _sSinusGain; }
            set
            {
                _sSinusGain = value;
                this.OnPropertyChanged("SinusGain");
            }
        }

        public string CosinusGain
        {
            get { return _sCosinusGain; }
            set
            {
                _sCosinusGain = value;
                this.OnPropertyChanged("CosinusGain");
            }
        }

        public string ReferenceGain
        {
            get { return _sReferenceGain; }
            set
            {
                _sReferenceGain = value;
                this.OnPropertyChanged("ReferenceGain");
            }
        }

        public ObservableCollection<string> SinCosMultiplierFactorValues
        {
            get { return _sinCosMultiplierFactorValues; }
            set
            {
                _sinCosMultiplierFactorValues = value;
                this.OnPropertyChanged("SinCosMultiplierFactorValues");
            }
        }

        public string SinCosMultiplierFactor
        {
            get { return _sinCosMultiplierFactor; }
            set
            {
                // The owner's UnitsConverter recalculates after every change of factor, following
                // the notification.
                _sinCosMultiplierFactor = value;
                this.OnPropertyChanged("SinCosMultiplierFactor");
                _ownerMotionController.UnitsConverter.CalculateResolution();
            }
        }

        public uint SinCosResolution
        {
            // Counterpart of DigitalEncoderTotalResolution with the same two-field write.
            // OptimizeSincosResolution assigns this and MotorRevolution one after the other, so
            // the converter recalculates once per assignment.
            get { return _u32SinCosResolution; }
            set
            {
                _u32SinCosResolution = value;
                _u32DigitalEncoderTotalResolution = value;

                this.OnPropertyChanged("SinCosResolution");
                this.OnPropertyChanged("DigitalEncoderTotalResolution");

                _ownerMotionController.UnitsConverter.CalculateResolution();
            }
        }

        public uint MotorRevolution
        {
            // Any value is accepted, zero included. GetResolutionFromFeedback divides by it, so it
            // must be non-zero when a resolution is requested; OptimizeSincosResolution simply
            // returns on zero.
            get { return _u32MotorRevolution; }
            set
            {
                _u32MotorRevolution = value;

                this.OnPropertyChanged("MotorRevolution");

                _ownerMotionController.UnitsConverter.CalculateResolution();
            }
        }

        public bool IsAvailableSinCosConfiguration
        {
            get { return _isAvailableSinCosConfiguration; }
        }

        public ObservableCollection<string> GlitchFilterValues
        {
            // Reads and replaces the static list shared by all instances.
            get { return _glitchFilterValues; }
            set
            {
                _glitchFilterValues = value;
                this.OnPropertyChanged("GlitchFilterValues");
            }
        }

        public string GlitchFilter
        {
            get { return _sGlitchFilter; }
            set
            {
                _sGlitchFilter = value;
                this.OnPropertyChanged("GlitchFilter");
            }
        }

        // Analog Tachometer
        public string VoltagePerRpm
        {
            get { return _sTachVoltagePerRpm; }
            set
            {
                _sTachVoltagePerRpm = value;
                this.OnPropertyChanged("VoltagePerRpm");
            }
        }

        public string AnalogInputUsed
        {
            get { return _sTachAnalogInputUsed; }
            set
            {
                _sTachAnalogInputUsed = value;
                this.OnPropertyChanged("AnalogInputUsed");
            }
        }

        public string AnalogInputOffset
        {
            get { return _sTachAnalogInputOffset; }
            set
            {
                _sTachAnalogInputOffset = value;
                this.OnPropertyChanged("AnalogInputOffset");
            }
        }

        // SSI Encoder
        public byte SSIAbsoluteEncoderType
        {
            get { return _u8SSIAbsoluteEncoderType; }
            set
            {
                _u8SSIAbsoluteEncoderType = value;
                this.OnPropertyChanged("SSIAbsoluteEncoderType");
            }
        }

        public ushort SSIAbsoluteEncoderSize
        {
            get { return _u16SSIAbsoluteEncoderSize; }
            set
            {
                _u16SSIAbsoluteEncoderSize = value;
                this.OnPropertyChanged("SSIAbsoluteEncoderSize");
            }
        }

        public byte SSIAbsoluteEncoderCodification
        {
            get { return _u8SSIAbsoluteEncoderCodification; }
            set
            {
                _u8SSIAbsoluteEncoderCodification = value;
                this.OnPropertyChanged("SSIAbsoluteEncoderCodification");
            }
        }

        public ushort SSIAbsoluteEncoderMaxClockRate
        {
            get { return _u16SSIAbsoluteEncoderMaxClockRate; }
            set
            {
                _u16SSIAbsoluteEncoderMaxClockRate = value;
                this.OnPropertyChanged("SSIAbsoluteEncoderMaxClockRate");
            }
        }

        public byte SSIAbsoluteEncoderNumberOfSingleTurnBits
        {
            get { return _u8SSIAbsoluteEncoderNumberOfSingleTurnBits; }
            set
            {
                _u8SSIAbsoluteEncoderNumberOfSingleTurnBits = value;
                this.OnPropertyChanged("SSIAbsoluteEncoderNumberOfSingleTurnBits");
            }
        }

        public byte SSIAbsoluteEncoderSingleTurnStartBit
        {
            get { return _u8SSIAbsoluteEncoderSingleTurnStartBit; }
            set
            {
                _u8SSIAbsoluteEncoderSingleTurnStartBit = value;
                this.OnPropertyChanged("SSIAbsoluteEncoderSingleTurnStartBit");
            }
        }

        public byte SSIAbsoluteEncoderNumberOfMultiTurnBits
        {
            get { return _u8SSIAbsoluteEncoderNumberOfMultiTurnBits; }
            set
            {
                _u8SSIAbsoluteEncoderNumberOfMultiTurnBits = value;
                this.OnPropertyChanged("SSIAbsoluteEncoderNumberOfMultiTurnBits");
            }
        }

        public byte SSIAbsoluteEncoderMultiTurnStartBit
        {
            get { return _u8SSIAbsoluteEncoderMultiTurnStartBit; }
            set
            {
                _u8SSIAbsoluteEncoderMultiTurnStartBit = value;
                this.OnPropertyChanged("SSIAbsoluteEncoderMultiTurnStartBit");
            }
        }

        public byte SSIAbsoluteEncoderEndianness
        {
            get { return _u8SSIAbsoluteEncoderEndianness; }
            set
            {
                _u8SSIAbsoluteEncoderEndianness = value;
                this.OnPropertyChanged("SSIAbsoluteEncoderEndianness");
            }
        }

        public byte SSIAbsoluteEncoderPolarity
        {
            get { return _u8SSIAbsoluteEncoderPolarity; }
            set
            {
                _u8SSIAbsoluteEncoderPolarity = value;
                this.OnPropertyChanged("SSIAbsoluteEncoderPolarity");
            }
        }
        #endregion

        #region Methods

        #region GetsAndSets

        /// <summary>
        /// Raw 0 gives "Standard" and 1 gives "Inverted"; any other byte gives an empty string
        /// rather than an error.
        /// </summary>
        public static string GetDigitalHallsPolarityFromValue(byte digitalHallspolarity)
        {
            switch (digitalHallspolarity)
            {
                case 0:
                    return sCPolarityStandard;

                case 1:
                    return sCPolarityInverted;

                default:
                    return "";
            }
        }

        /// <summary>
        /// Reverse of GetDigitalHallsPolarityFromValue, returning the raw value as decimal text.
        /// Anything else, null included, reaches the default branch and throws, so an empty string
        /// from the forward direction cannot be converted back.
        /// </summary>
        public static string GetValueFromDigitalHallsPolarity(string digitalHallsPolarity)
        {
            switch (digitalHallsPolarity)
            {
                case sCPolarityStandard:
                    return "0";

                case sCPolarityInverted:
                    return "1";

                default:
                    throw new System.Exception("SensorDigitalHallsViewModel.Error in getValueFromPolarity. Value: " + digitalHallsPolarity);
            }
        }

        /// <summary>
        /// Folds values above 6 down in steps of 6, then multiplies by 60: 8 becomes 2 and gives
        /// "120º", while 6 and 12 both give "360º", which HallsStepOffsetValues does not contain.
        /// The suffix character must match the one in the list and in
        /// GetValueFromDigitalHallsOffset, or the texts will not compare equal.
        /// </summary>
        public static string GetDigitalHallsOffsetFromValue(byte value)
        {
            while (value > 6)
            {
                value = (byte)(value - 6);
            }
            return (value * 60).ToString()+"º";
        }

        /// <summary>
        /// Accepts "0º" to "360º" in steps of 60 and returns the step number 0 to 6 as text; any
        /// other string throws.
        /// </summary>
        public static string GetValueFromDigitalHallsOffset(string hallsStepOffset)
        {
            switch (hallsStepOffset)
            {
                case "0º":
                    return "0";

                case "60º":
                    return "1";

                case "120º":
                    return "2";

                case "180º":
                    return "3";

                case "240º":
                    return "4";

                case "300º":
                    return "5";

                case "360º":
                    return "6";

                default:
                    throw new System.Exception("SensorDigitalHallsViewModel.Error in getValueFromOffset. Value: " + hallsStepOffset);
            }
        }

        /// <summary>
        /// Raw values 1 to 4 map in order onto the four encoder type list entries, so the list
        /// index is the raw value minus one; 0 and anything above 4 give an empty string.
        /// </summary>
        public static string GetEncoderTypeFromValue(byte encoder_type)
        {
            switch (encoder_type)
            {
                case 1:
                    return "2 channels encoder (single ended)";

                case 2:
                    return "2 channels + index encoder (single ended)";

                case 3:
                    return "2 channels encoder (differential)";

                case 4:
                    return "2 channels + index encoder (differential)";

                default:
                    return "";
            }
        }

        /// <summary>
        /// Exact string comparison with the two entries that include an index channel; any other
        /// text, an empty string included, gives false.
        /// </summary>
        public static bool EncoderTypeHasIndexPulse(string encoderType)
        {
            return encoderType == "2 channels + index encoder (single ended)"
                || encoderType == "2 channels + index encoder (differential)";
        }

        /// <summary>
        /// Same mapping as hall polarity: 0 gives "Standard", 1 gives "Inverted", and other bytes
        /// give an empty string.
        /// </summary>
        public static string GetEncoderSwapFromValue(byte encoder_swap)
        {
            switch (encoder_swap)
            {
                case 0:
                    return sCPolarityStandard;

				case 1:
                    return sCPolarityInverted;

                default:
                    return "";
            }
        }

        /// <summary>
        /// Returns hexadecimal text from "0x1" to "0x4", unlike the hall converters, which return
        /// decimal text. Unknown text gives an empty string instead of throwing.
        /// </summary>
        public static string GetValueFromEncoderType(string IncrementalEncoderType)
        {
            if (IncrementalEncoderType == "2 channels encoder (single ended)")
            {
                return "0x1";
            }
            else if (IncrementalEncoderType == "2 channels + index encoder (single ended)")
            {
                return "0x2";
            }
            else if (IncrementalEncoderType == "2 channels encoder (differential)")
            {
                return "0x3";
            }
            else if (IncrementalEncoderType == "2 channels + index encoder (differential)")
            {
                return "0x4";
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Returns "0x0" or "0x1"; unknown text gives an empty string.
        /// </summary>
        public static string GetValueFromEncoderSwap(string SwapMode)
        {
            switch (SwapMode)
            {
                case sCPolarityStandard:
                    return "0x0";

                case sCPolarityInverted:
                    return "0x1";

                default:
                    return "";
            }
        }

        #region Feedback conversors
        /// <summary>
        /// Uses the linear pole pitch for a linear brushless motor and the stroke for any other
        /// type. It multiplies by 1,000,000, divides by the encoder resolution and rounds to three
        /// decimals: a pitch of 32 with 2000 counts gives 16000.000. Any exception, such as a zero
        /// resolution or missing motor settings, yields 0.
        /// </summary>
        public static decimal GetLinearResolutionFromEncoderResolution(MotionController motionController, decimal encoderResolution)
        {
            try
            {
                if (SettingsMotor.IsLinearBrushless(motionController.ConfigHelper.MotorSettings.MotorType))
                {
                    return System.Math.Round((decimal)motionController.ConfigHelper.MotorSettings.LinearPolePitch * 1000.0M * 1000.0M / encoderResolution, 3);
                }
                else
                {
                    return System.Math.Round((decimal)motionController.ConfigHelper.MotorSettings.Stroke * 1000.0M * 1000.0M / encoderResolution, 3);
                }
            }
            catch
            {
                return 0.0M;
            }
        }

        /// <summary>
        /// Same formula as GetLinearResolutionFromEncoderResolution with the divisor swapped, which
        /// makes it the inverse: 32 × 1,000,000 / 16000 gives back 2000.000. A zero input or any
        /// other exception returns 0.
        /// </summary>
        public static decimal GetEncoderResolutionFromLinearResolution(MotionController motionController, decimal linearResolution_nm)
        {
            try
            {
                if (SettingsMotor.IsLinearBrushless(motionController.ConfigHelper.MotorSettings.MotorType))//linear_brushless
                {
                    return System.Math.Round((decimal)motionController.ConfigHelper.MotorSettings.LinearPolePitch * 1000.0M * 1000.0M / linearResolution_nm, 3);
                }
                else
                {
                    return System.Math.Round((decimal)motionController.ConfigHelper.MotorSettings.Stroke * 1000.0M * 1000.0M / linearResolution_nm, 3);
                }
            }
            catch
            {
                return 0.0M;
            }
        }
        #endregion

        /// <summary>
        /// Base-2 logarithm of the factor text: "256" gives 8.0. uint.Parse throws for text that is
        /// not a non-negative integer.
        /// </summary>
        public static double GetValueFromMultiplierFactor(string multiplierFactor)
        {
            return System.Math.Log(uint.Parse(multiplierFactor), 2);
        }

        /// <summary>
        /// Raises 2 to the numeric value of the text and rounds. Because the list runs from "4" to
        /// "1024", any result above 4 is returned as is, and 4 itself passes through the list
        /// check. A smaller result, such as 2 from a numeric value of 1, is returned only when
        /// isSyncValue is true; otherwise the first list entry "4" is used.
        /// </summary>
        public string GetMultiplierFactorFromValue(string value, bool isSyncValue)
        {
            string strValue;
            uint intValue = (uint)System.Math.Round(System.Math.Pow(2, DataConverter.getNumericValue16(value)), 0);

            // Spanish locale does not respect the order of the values
            if (intValue > uint.Parse(SinCosMultiplierFactorValues[0])
                || (intValue < uint.Parse(SinCosMultiplierFactorValues[SinCosMultiplierFactorValues.Count - 1])
                    && SinCosMultiplierFactorValues.Contains(intValue.ToString())))
            {
                strValue = intValue.ToString();
            }
            else
            {
                if (isSyncValue)
                {
                    strValue = intValue.ToString();
                }
                else
                {
                    strValue = SinCosMultiplierFactorValues[0];
                }
            }

            return strValue;
        }

        /// <summary>
        /// Uses the raw byte as an index into the shared list: 0 gives "Disabled", 3 gives "2", and
        /// 9 or more gives an empty string.
        /// </summary>
        public string GetGlitchFilterFromValue(string value)
        {
            string strValue = "";

            byte intValue = DataConverter.getNumericValueU8(value);

            if(intValue < 9)
            {
                strValue = _glitchFilterValues.ElementAt((int)intValue);
            }

            return strValue;
        }

        /// <summary>
        /// Walks the list in order, skipping "Disabled", and compares each entry multiplied by
        /// 1,000,000 with value. At the first entry below value it returns the entry before it, the
        /// next larger setting. For 3,000,000, "10" and "5" are not below but "2" is, so "5" is
        /// returned; for 20,000,000 the first entry "10" is already below, giving "Disabled". When
        /// no entry is below, as for 1000, the last entry "0.03906" is returned.
        /// </summary>
        public string GetGlitchFilterFromAproximatedValue(double value)
        {
            string strValue = "";

            foreach (string filter in _glitchFilterValues)
            {
                if ((filter != _glitchFilterValues[0])
                    && double.Parse(filter, System.Globalization.CultureInfo.InvariantCulture) * 1e6 < (double)value)
                {
                    strValue = _glitchFilterValues[_glitchFilterValues.IndexOf(filter) - 1];
                    break;
                }
            }

            if (strValue == "")
            {
                strValue = _glitchFilterValues.Last();

            }

            return strValue;
        }

        /// <summary>
        /// Returns the list index as the raw value. An unknown string makes IndexOf return -1,
        /// which the byte cast turns into 255 in an unchecked context.
        /// </summary>
        public static byte GetValueFromGlitchFilter(string glitchFilter)
        {
            return (byte)_glitchFilterValues.IndexOf(glitchFilter);
        }

        #endregion

        #region Optimize

        /// <summary>
        /// Divides SinCosResolution and MotorRevolution by the same power of ten, 10 raised to the
        /// smaller of their trailing-zero counts, by trimming decimal digits, so their ratio is
        /// unchanged: 20000 and 100 have four and two trailing zeros and become 200 and 1.
        /// </summary>
        public void OptimizeSincosResolution()
        {
            // Zero has no non-zero digit, so the scans below would run past the start of the
            // string; this guard leaves both values untouched instead.
            if (SinCosResolution == 0 || MotorRevolution == 0)
            {
                return;
            }

            string sinCosResolution = SinCosResolution.ToString();
            string motorRevolution = MotorRevolution.ToString();
            int sinCosZeroCount = 0;
            int motorRevolutionZeroCount = 0;
            bool continueProcess = true;

            // SinCosResolution
            int i = sinCosResolution.Length - 1;
            // Stops at the first non-zero digit from the right; one always exists because the
            // value is non-zero here.
            while (continueProcess)
            {
                if (sinCosResolution[i] == '0')
                {
                    sinCosZeroCount++;
                }
                else
                {
                    continueProcess = false;
                }

                i--;
            }

            // MotorRevolution
            continueProcess = true;
            i = motorRevolution.Length - 1;
            while (continueProcess)
            {
                if (motorRevolution[i] == '0')
                {
                    motorRevolutionZeroCount++;
                }
                else
                {
                    continueProcess = false;
                }

                i--;
            }

            // Writes the zero counts to the console; nothing else reads this output.
            System.Console.WriteLine("SinCosResolution = " + sinCosZeroCount + ", MotorRevolution = " + motorRevolutionZeroCount);

            // Minimum
            if (sinCosZeroCount > motorRevolutionZeroCount)
            {
                // In this branch both loops stop after motorRevolutionZeroCount zeros, the second
                // one by reaching a non-zero digit, so both values lose the smaller count.
                for (int sinCosIndex = 0; sinCosIndex < motorRevolutionZeroCount; sinCosIndex++)
                {
                    if (sinCosResolution[sinCosResolution.Length - 1] != '0')
                    {
                        break;
                    }
                    else
                    {
                        sinCosResolution = sinCosResolution.Remove(sinCosResolution.Length - 1);
                    }
                }
                for (int motorRevIndex = 0; motorRevIndex < sinCosZeroCount; motorRevIndex++)
                {
                    if (motorRevolution[motorRevolution.Length - 1] != '0')
                    {
                        break;
                    }
                    else
                    {
                        motorRevolution = motorRevolution.Remove(motorRevolution.Length - 1);
                    }
                }
            }
            else
            {
                // Here sinCosZeroCount is the smaller or equal count, and both loops remove
                // exactly that many zeros.
                for (int motorRevIndex = 0; motorRevIndex < sinCosZeroCount; motorRevIndex++)
                {
                    if (motorRevolution[motorRevolution.Length - 1] != '0')
                    {
                        break;
                    }
                    else
                    {
                        motorRevolution = motorRevolution.Remove(motorRevolution.Length - 1);
                    }
                }
                for (int sinCosIndex = 0; sinCosIndex < sinCosZeroCount; sinCosIndex++)
                {
                    if (sinCosResolution[sinCosResolution.Length - 1] != '0')
                    {
                        break;
                    }
                    else
                    {
                        sinCosResolution = sinCosResolution.Remove(sinCosResolution.Length - 1);
                    }
                }
            }

            System.Console.WriteLine("SinCosResolution = " + sinCosResolution + ", MotorRevolution = " + motorRevolution);
            // The first assignment already recalculates the converter using the reduced resolution
            // and the old revolution count; the second recalculates again with both reduced.
            // Setting SinCosResolution also rewrites DigitalEncoderTotalResolution.
            SinCosResolution = uint.Parse(sinCosResolution);
            MotorRevolution = uint.Parse(motorRevolution);


        }

        #endregion

        #region Feedback

        //get: Position_Command/Constant_factor
        public decimal GetResolutionFromFeedback(PositionFeedbacks feedback)
        {
            // For the digital encoder, the total resolution is divided by four times the
            // revolution count, so 2000 and 1 give 500. For sin/cos, the resolution is divided by
            // the revolution count alone, and any other feedback gives 0. Decimal division by a
            // zero MotorRevolution throws DivideByZeroException.
            decimal positionCommand;
            switch (feedback)
            {
                case PositionFeedbacks.DigitalEncoder:
                    positionCommand = (decimal) DigitalEncoderTotalResolution/(INCREMENTAL_ENCODER_DECODING_FACTOR*MotorRevolution);
                    break;
                case PositionFeedbacks.SinCos:
                    positionCommand = (decimal)SinCosResolution / MotorRevolution;
                    break;
                default:
                    positionCommand = 0;
                    break;
            }
            return positionCommand;
        }

        #endregion

        #region Events

        /// <summary>
        /// Ignores which property changed and refreshes the not-synchronized marks of all eight
        /// sensor categories on every notification, including changes to the capability flags.
        /// </summary>
        void SettingsProfiler_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            CategoryHelper.UpdateNodeNotSyncImageVisibilityFromCategory(Category.DigitalEncoder, _ownerMotionController);
            CategoryHelper.UpdateNodeNotSyncImageVisibilityFromCategory(Category.SinCosEncoder, _ownerMotionController);
            CategoryHelper.UpdateNodeNotSyncImageVisibilityFromCategory(Category.DigitalHalls, _ownerMotionController);
            CategoryHelper.UpdateNodeNotSyncImageVisibilityFromCategory(Category.AnalogHalls, _ownerMotionController);
            CategoryHelper.UpdateNodeNotSyncImageVisibilityFromCategory(Category.AnalogSignal, _ownerMotionController);
            CategoryHelper.UpdateNodeNotSyncImageVisibilityFromCategory(Category.AnalogTachometer, _ownerMotionController);
            CategoryHelper.UpdateNodeNotSyncImageVisibilityFromCategory(Category.SSIAbsoluteEncoder, _ownerMotionController);
            CategoryHelper.UpdateNodeNotSyncImageVisibilityFromCategory(Category.Sensorless, _ownerMotionController);
        }

        #endregion

        #region Aux

        /// <summary>
        /// Builds the choice lists and capability flags from the owner. It is called from the
        /// constructor before the PropertyChanged handler is attached.
        /// </summary>
        private void createAvailableValues()
        {
            /* MOTOR REVOLUTIONS */
            CanUseMotorRevolutions = false;
            // Any failure while reading the version objects, such as a missing object, is
            // swallowed and leaves CanUseMotorRevolutions false.
            try
            {
                // Version and revision are read as 32-bit values from two subindexes of the same
                // object.
                uint version = DataConverter.getNumericValueU32(_ownerMotionController.getObjectByIndex("0x1018", "0x02").Value);
                uint revision = DataConverter.getNumericValueU32(_ownerMotionController.getObjectByIndex("0x1018", "0x03").Value);

                if (revision == 0 || revision == 1) //Revision is both FW/BL -> We need to get this value, reading 0x2FF2 object directly
                {
                    revision = DataConverter.getNumericValueU16(_ownerMotionController.getObjectByIndex("0x2FF2", "0x00").Value);
                }

                // Passes version 25 and revision 277 with the values read to the library's
                // IsValidVersion, whose answer becomes the flag; the sin/cos check below makes the
                // same call with revision 273.
                CanUseMotorRevolutions = MCLIB_NET.MCLIB_NET.Instance.IsValidVersion(
                    version, 25, 
                    revision, 277, false, 0);
            }
            catch
            {
            }

            /* DIGITAL ENCODER */
            CanConfigureDigitalEncoderType = _ownerMotionController.getObjectByIndex("0x2312", "0x00") != null;
            // A setting counts as configurable when the owner returns a non-null object for its
            // index. These lookups are outside any try, so an exception from getObjectByIndex
            // propagates out of the constructor.
            CanConfigureDigitalEncoderPolarity = _ownerMotionController.getObjectByIndex("0x2311", "0x00") != null;
            CanConfigureDigitalEncoderResolution = _ownerMotionController.getObjectByIndex("0x608F", "0x00") != null;

            // Order matters: GetEncoderTypeFromValue maps raw 1 to 4 onto these entries in
            // sequence, and the constructor's default is the first one.
            _DEncoderIncrementalEncoderTypeValues = new ObservableCollection<string>();
            _DEncoderIncrementalEncoderTypeValues.Add("2 channels encoder (single ended)");
            _DEncoderIncrementalEncoderTypeValues.Add("2 channels + index encoder (single ended)");
            _DEncoderIncrementalEncoderTypeValues.Add("2 channels encoder (differential)");
            _DEncoderIncrementalEncoderTypeValues.Add("2 channels + index encoder (differential)");

            // "Standard" comes first, so it is the default swap mode, as it is for hall polarity
            // below.
            _DEncoderSwapModeValues = new ObservableCollection<string>();
            _DEncoderSwapModeValues.Add(sCPolarityStandard);
            _DEncoderSwapModeValues.Add(sCPolarityInverted);

            /*DIGITAL HALL*/
            _DHallsPolarityValues = new ObservableCollection<string>();
            _DHallsPolarityValues.Add(sCPolarityStandard);
            _DHallsPolarityValues.Add(sCPolarityInverted);

            // The three hall flags test different subindexes of one object.
            CanConfigureDigitalHallsPolarity = _ownerMotionController.getObjectByIndex("0x2321", "0x01") != null;
            CanConfigureDigitalHallsStepOffset = _ownerMotionController.getObjectByIndex("0x2321", "0x03") != null;
            CanReadDigitalHallsValue = _ownerMotionController.getObjectByIndex("0x2321", "0x02") != null;

            _DHallsStepOffsetValues = new ObservableCollection<string>();
            // Six entries from "0º" to "300º"; "360º", which both offset converters accept or
            // produce, is not in this list.
            for (byte i = 0; i < 6; i++)
            {
                _DHallsStepOffsetValues.Add((i * 60).ToString() + "º");
            }

            /* SINCOS */
            _sinCosMultiplierFactorValues = new ObservableCollection<string>();
            // 2^2 to 2^10 gives nine ascending entries; they are whole numbers, so the text has no
            // decimal separator.
            for (byte i = 2; i <= 10; i++)
            {
                _sinCosMultiplierFactorValues.Add(System.Math.Pow(2, i).ToString());
            }

            /* SINCOS AVAILABLE */
            _isAvailableSinCosConfiguration = false;
            // Repeats the same version reading for the sin/cos flag; any failure leaves it false.
            try
            {
                uint version = DataConverter.getNumericValueU32(_ownerMotionController.getObjectByIndex("0x1018", "0x02").Value);
                uint revision = DataConverter.getNumericValueU32(_ownerMotionController.getObjectByIndex("0x1018", "0x03").Value);
                if (revision == 0 || revision == 1) //Revision is both FW/BL -> We need to get this value, reading 0x2FF2 object directly
                {
                    revision = DataConverter.getNumericValueU16(_ownerMotionController.getObjectByIndex("0x2FF2", "0x00").Value);
                }
                _isAvailableSinCosConfiguration = MCLIB_NET.MCLIB_NET.Instance.IsValidVersion(version, 25, revision, 273, false, 0);
            }
            catch
            {
            }
        }

        #endregion

        #endregion
    }
}
