/*
 * Builds the macro block for an oscillation step from an amplitude and a frequency, and exposes
 * those fields and the oscillation type to a property editor through change notices. The main
 * constructor pulls default amplitude and frequency values from the given controller, stores them
 * as text, and runs getMacroCode once so Size becomes 3. The copy constructor copies every value,
 * including Size and the shared controller, without reading the controller again. The two strings
 * are parsed only when getMacroCode runs; there each is narrowed to 16 bits and ORed into a fixed
 * instruction base. Subscribing to FunctionFieldsChanged throws.
 */
using MCManager.Models;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace MCComposer.Models
{
    /// <summary>
    /// Program step that sets the oscillation mode, amplitude and frequency; the defaults are read
    /// from the selected controller.
    /// </summary>
    public class OscillationFunction: ComposerFunction, IComposerFunction
    {

        private OnChangedValuesDelegate _changedValuesDelegate;       
        private bool _bIsActive;
        private ushort _u16Size;
        private string _sComment;
        private ushort _u16Instruction;
        private string _sLabel;

        private EOscillationType _oscillationType;
        /// <summary>
        /// Amplitude and frequency are kept as the text the editor holds, and nothing checks them
        /// on assignment, so bad text shows up only when getMacroCode parses it.
        /// </summary>
        private string _sAmplitude;
        private string _sFrequency;
        private bool _bDelegateActive;

        /// <summary>
        /// Set once by a constructor and exposed read-only through SelectedController, which is how
        /// a copy picks up the same controller.
        /// </summary>
        private MotionController _myMC;

        /* Not supported event */
        public new event System.EventHandler FunctionFieldsChanged
        {
            // Adding a handler always throws NotSupportedException; removing one is accepted and
            // does nothing.
            add
            {
                throw new System.NotSupportedException();
            }
            remove { }
        }

        /// <summary>
        /// mc must not be null, because its object values are read here to fill the amplitude and
        /// frequency defaults.
        /// </summary>
        public OscillationFunction(OnChangedValuesDelegate valuesDelegate, MotionController mc)
        {
            _changedValuesDelegate = valuesDelegate;
            // Must be stored before the defaults below, which read from it.
            _myMC = mc;
            Active = true;
            Label = "";
            // Defaults to Sinusoidal; the setter only raises change notices.
            OscillationType = EOscillationType.Sinusoidal;
            // The defaults are controller values at index 0x2436, subindex 2 and subindex 3,
            // stored as text in the editor's number format.
            AmplitudeConstant = DataConverter.getNumericValueU16(_myMC.getObjectByIndex("0x2436", "0x02").Value).ToString();
            // The frequency default is a whole number, and getMacroCode later multiplies it by
            // 100, so a stored "5" is sent as 500.
            FrequencyConstant = DataConverter.getNumericValueU8(_myMC.getObjectByIndex("0x2436", "0x03").Value).ToString();            
            // Called only to set Size to 3; the returned block is discarded.
            getMacroCode();

            // Turned on only at the end, so the setup above never calls the delegate.
            _bDelegateActive = true;
        }

        /// <summary>
        /// Copy constructor; shares the source's controller and throws if origin_func is not an
        /// OscillationFunction.
        /// </summary>
        public OscillationFunction(IComposerFunction origin_func)
        {
            try
            {
                // Written to the field because SelectedController has no setter; the controller is
                // not queried, so copying does not depend on it.
                _myMC               = ((OscillationFunction)origin_func).SelectedController;
                Active              = ((OscillationFunction)origin_func).Active;
                Delegate            = ((OscillationFunction)origin_func).Delegate;
                // Size is copied rather than rebuilt, because getMacroCode is not called here.
                Size                = ((OscillationFunction)origin_func).Size;
                Comment             = ((OscillationFunction)origin_func).Comment;
                Label               = ((OscillationFunction)origin_func).Label;
                // These setters only store the value and raise change notices, so their order here
                // does not matter.
                OscillationType     = ((OscillationFunction)origin_func).OscillationType;
                AmplitudeConstant   = ((OscillationFunction)origin_func).AmplitudeConstant;
                FrequencyConstant   = ((OscillationFunction)origin_func).FrequencyConstant;
            }
            catch (Exception e)
            {
                // The caught exception is dropped, whether it came from the cast for another type
                // or from a null origin_func at the first member access.
                throw new Exception("Unable to create function by copy");
            }
        }

        [Display(AutoGenerateField = false)]
        public MotionController SelectedController { get { return _myMC; } }

        [Display(AutoGenerateField = false)]
        public bool Active
        {
            get
            {
                return _bIsActive;
            }
            set
            {
                _bIsActive = value;
                OnPropertyChanged("Active");
            }
        }

        [Display(AutoGenerateField = false)]
        public OnChangedValuesDelegate Delegate
        {
            get
            {
                return _changedValuesDelegate;
            }
            set
            {
                _changedValuesDelegate = value;
                OnPropertyChanged("Delegate");
            }
        }

        [Display(AutoGenerateField = false)]
        public string Name
        {
            get
            {
                return "Oscillation Function";
            }
        }

        [Display(AutoGenerateField = false)]
        public string Description
        {
            get
            {
                return GetDescription();
            }
        }

        [Display(AutoGenerateField = false)]
        public EFunctionType Type { get { return EFunctionType.Oscillation; } }

        [Display(AutoGenerateField = false)]
        public string TypeString
        {
            get
            {
                var descr = Type.ToString();
                // Looks up a Description attribute on the Oscillation member of EFunctionType;
                // without one the result is the member name "Oscillation".
                var attributes = (System.ComponentModel.DescriptionAttribute[])Type.GetType().GetField(Type.ToString()).GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
                if (attributes.Length > 0)
                    descr = attributes[0].Description;
                return descr;
            }
        }

        [Display(AutoGenerateField = false)]
        public ushort Instruction
        {
            get
            {
                return _u16Instruction;
            }
            set
            {
                _u16Instruction = value;
                OnPropertyChanged("Instruction");
            }
        }

        [Display(AutoGenerateField = false)]
        public string Label
        {
            get
            {
                return _sLabel;
            }
            set
            {
                _sLabel = value;
                OnPropertyChanged("Label");
            }
        }

        [Display(AutoGenerateField = false)]
        public ushort Size
        {
            get
            {
                return _u16Size;
            }
            set
            {
                _u16Size = value;
                OnPropertyChanged("Size");
            }
        }

        [Display(AutoGenerateField = false)]
        public string Comment
        {
            get
            {
                return _sComment;
            }
            set
            {
                _sComment = value;
                OnPropertyChanged("Comment");
            }
        }

        [Display(Name = "Type", Order = 1)]
        public EOscillationType OscillationType
        {
            get
            {
                return _oscillationType;
            }
            set
            {
                _oscillationType = value;
                OnPropertyChanged("OscillationType");
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Shown in the editor with no validation; getMacroCode parses it with
        /// DataConverter.getNumericValue16 and keeps only the low 16 bits.
        /// </summary>
        [Display(Name = "Amplitude (c)", Order = 2)]
        public string AmplitudeConstant
        {
            get
            {
                return _sAmplitude;
            }
            set
            {
                // Neither this setter nor the frequency setter rebuilds the block or updates Size;
                // the new text takes effect the next time getMacroCode runs.
                _sAmplitude = value;
                OnPropertyChanged("AmplitudeConstant");
                OnPropertyChanged("Description");
            }
        }

        [Display(Name = "Frequency (Hz)", Order = 3)]
        public string FrequencyConstant
        {
            get
            {
                return _sFrequency;
            }
            set
            {
                _sFrequency = value;
                OnPropertyChanged("FrequencyConstant");
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Size is rebuilt from 0 and counts only the instruction lines, not the comment line,
        /// giving 3.
        /// </summary>
        public EmclMacro getMacroCode()
        {
            var mac = new EmclMacro();
            // Reset first because the lines below add to Size; without the reset, each call would
            // grow Size by another 3.
            Size = 0;

            mac.Instructions.Add(new MacroInstruction("", "", "",_sComment));
            // This line is the same whatever the field values are.
            mac.Instructions.Add(new MacroInstruction("0x2c05", "0x03", "0x60601000000008", "Set mode of operation to cyclic sync"));
            Size += 1;

            // The amplitude is cut to 16 bits before being ORed into the low bits of a fixed base;
            // the 0xffffffff mask does not narrow it any further.
            var amp = (ushort)DataConverter.getNumericValue16(_sAmplitude);
            // The base is parsed from decimal text with NumberStyles.Integer, which allows
            // surrounding white space and a leading sign.
            var amInstruction = ulong.Parse("154307729584816128", System.Globalization.NumberStyles.Integer);
            // Uses OR instead of addition, so an amplitude of 1000 sets those bits on top of
            // whatever the base already holds in its low part.
            amInstruction |= ((ulong)amp & 0xffffffff);
            // The instruction is written in decimal, with no 0x prefix.
            mac.Instructions.Add(new MacroInstruction("0x2c05", "0x03", amInstruction.ToString(), "Set Amplitude"));
            Size++;

            // Frequency in Hz is stored in hundredths, e.g. "2.5" becomes 250; values above 655.35
            // Hz do not fit in a ushort. Parsing uses the current culture, and non-numeric text
            // throws FormatException.
            var freq = (ushort)(Convert.ToDouble(_sFrequency) * 100);
            var frInstruction = ulong.Parse("226365323622744064", System.Globalization.NumberStyles.Integer);
            // Same OR pattern as the amplitude, e.g. a frequency of "12" Hz gives 1200 ORed into
            // the frequency base.
            frInstruction |= ((ulong)freq & 0xffffffff);
            mac.Instructions.Add(new MacroInstruction("0x2c05", "0x03", frInstruction.ToString(), "Set Frequency"));
            Size++;

            // The returned block has four entries, with the comment line first.
            return mac;
        }

        public void RefreshFieldsVisibility()
        {
            // Self-assignment only raises change notices; no field visibility is changed here.
            this.OscillationType = this.OscillationType;
        }

        /// <summary>
        /// Joins all three fields whatever the type is, e.g. "Type: Sinusoidal; Amplitude: 1000;
        /// Frequency: 5".
        /// </summary>
        private string GetDescription()
        {
            return "Type: " + this.OscillationType.ToString() + "; Amplitude: " + this.AmplitudeConstant.ToString() + "; Frequency: " + this.FrequencyConstant.ToString();
        }

        private void SetFieldVisible(string sPropertyName, bool bVisible)
        {
            PropertyDescriptor descriptor = TypeDescriptor.GetProperties(this.GetType())[sPropertyName];
            DisplayAttribute attribute = (DisplayAttribute)descriptor.Attributes[typeof(DisplayAttribute)];
            attribute.AutoGenerateField = bVisible;
            if (_bDelegateActive)
                Delegate();
        }
    }
}
