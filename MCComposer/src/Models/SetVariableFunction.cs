/*
 * Models a block that writes one value to a controller object chosen by index and subindex,
 * keeping all three as the entered text. The main constructor defaults to 0x607A:00 with value 0
 * and calls getMacroCode. getMacroCode looks the object up on the controller to pick the write
 * width and sets Size. So the controller must be non-null and hold that object, or construction
 * throws. The copy constructor reuses the origin's controller and copies the fields without that
 * lookup. The Index, SubIndex and Value setters also announce Description, which is rebuilt from
 * them on each read.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using MCManager.Models;

namespace MCComposer.Models
{
    /// <summary>
    /// Block that writes a constant value to one controller variable, given by index and subindex.
    /// </summary>
    public class SetVariableFunction : ComposerFunction, IComposerFunction
    {
        private OnChangedValuesDelegate _changedValuesDelegate;
        private bool _bIsActive;
        private UInt16 _u16Size;
        private string _sComment;
        private UInt16 _u16Instruction;
        private string _sLabel;
        private string _sIndex;
        private string _sSubIndex;
        private string _sValue;

        /// <summary>
        /// Read by getMacroCode on every call to find the target object's size, so it is needed
        /// after construction too.
        /// </summary>
        private MotionController _myMC;

        /// <summary>
        /// Subscribing always throws NotSupportedException; field changes go through the
        /// OnChangedValuesDelegate.
        /// </summary>
        public event EventHandler FunctionFieldsChanged
        {
            add { throw new NotSupportedException(); }
            remove { }
        }

        public SetVariableFunction(OnChangedValuesDelegate valuesDelegate, MotionController mc)
        {
            _changedValuesDelegate = valuesDelegate;
            _myMC = mc;
            Active = true;
            Label = "";
            Index = "0x607A";
            SubIndex = "0x00";
            Value = "0";
            // Called for its side effect: it sets Size.
            getMacroCode();
        }

        /// <summary>
        /// Copy constructor. A null or other origin fails on the cast and is rethrown as a generic
        /// "Unable to create function by copy" exception.
        /// </summary>
        public SetVariableFunction(IComposerFunction origin_func)
        {
            try
            {
                SetVariableFunction origin = (SetVariableFunction)origin_func;
                // SelectedController has no setter, so the copy assigns the field directly;
                // getMacroCode on the copy relies on it.
                _myMC = origin.SelectedController;
                Active = origin.Active;
                Delegate = origin.Delegate;
                // Copied rather than recomputed; getMacroCode always sets 1 here.
                Size = origin.Size;
                Comment = origin.Comment;
                Label = origin.Label;
                Index = origin.Index;
                SubIndex = origin.SubIndex;
                Value = origin.Value;
            }
            catch (Exception)
            {
                throw new Exception("Unable to create function by copy");
            }
        }

        [Display(AutoGenerateField = false)]
        public MotionController SelectedController { get { return _myMC; } }

        [Display(AutoGenerateField = false)]
        public bool Active { get { return _bIsActive; } set { _bIsActive = value; OnPropertyChanged("Active"); } }

        [Display(AutoGenerateField = false)]
        public OnChangedValuesDelegate Delegate { get { return _changedValuesDelegate; } set { _changedValuesDelegate = value; OnPropertyChanged("Delegate"); } }

        [Display(AutoGenerateField = false)]
        public string Name { get { return "Set Variable Function"; } }

        [Display(AutoGenerateField = false)]
        public string Description { get { return "Set; Index: " + Index + "; SubIndex: " + SubIndex + "; Value: " + Value; } }

        [Display(AutoGenerateField = false)]
        public EFunctionType Type { get { return EFunctionType.SetVariable; } }

        [Display(AutoGenerateField = false)]
        public string TypeString
        {
            get
            {
                var attributes = (DescriptionAttribute[])Type.GetType().GetField(Type.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
                return attributes.Length > 0 ? attributes[0].Description : Type.ToString();
            }
        }

        [Display(AutoGenerateField = false)]
        public UInt16 Instruction { get { return _u16Instruction; } set { _u16Instruction = value; OnPropertyChanged("Instruction"); } }

        [Display(AutoGenerateField = false)]
        public string Label { get { return _sLabel; } set { _sLabel = value; OnPropertyChanged("Label"); } }

        [Display(AutoGenerateField = false)]
        public UInt16 Size { get { return _u16Size; } set { _u16Size = value; OnPropertyChanged("Size"); } }

        [Display(AutoGenerateField = false)]
        public string Comment { get { return _sComment; } set { _sComment = value; OnPropertyChanged("Comment"); } }

        [Display(Name = "Index", Order = 1)]
        public string Index
        {
            get { return _sIndex; }
            set
            {
                _sIndex = value;
                OnPropertyChanged("Index");
                OnPropertyChanged("Description");
            }
        }

        [Display(Name = "SubIndex", Order = 2)]
        public string SubIndex
        {
            get { return _sSubIndex; }
            set
            {
                _sSubIndex = value;
                OnPropertyChanged("SubIndex");
                OnPropertyChanged("Description");
            }
        }

        [Display(Name = "Value", Order = 3)]
        public string Value
        {
            get { return _sValue; }
            set
            {
                _sValue = value;
                OnPropertyChanged("Value");
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// One object write laid out as Get Variable's read: subindex in the top byte, index in the
        /// 16 bits below it, the value in the low 32 bits. The op is the object's size, as in the
        /// other blocks: 0x10, 0x20 or 0x40 for an 8-, 16- or 32-bit object. Size is 1.
        /// </summary>
        public EmclMacro getMacroCode()
        {
            EmclMacro auxMacro = new EmclMacro();
            auxMacro.Instructions.Add(new MacroInstruction("", "", "", Comment));
            // Looks the object up by the same strings that are packed below. An index and subindex
            // the controller does not know throw a plain Exception, so both the constructor and
            // any later macro build fail for it.
            MCObject mcObject = _myMC.getObjectByIndex(_sIndex, _sSubIndex);
            if (mcObject == null) throw new Exception();
            // DataByteSize is compared as a string: "1" gives 0x10, "2" gives 0x20, and any other
            // text, "4" included, falls through to 0x40.
            UInt64 u64Op = mcObject.DataByteSize == "1" ? 0x10UL : mcObject.DataByteSize == "2" ? 0x20UL : 0x40UL;

            // For the defaults on a 4-byte object: (0x00 << 56) | (0x607A << 40) | (0x40 << 32) |
            // 0 = 0x00607A4000000000. The UInt32 cast confines the value to the low 32 bits, so it
            // cannot reach the op or index bits.
            UInt64 u64Aux = (DataConverter.getNumericValueU64(_sSubIndex) << 56) | (DataConverter.getNumericValueU64(_sIndex) << 40) | (u64Op << 32) | (UInt32)DataConverter.getNumericValue32(_sValue);
            // Sent as the decimal string of the packed 64-bit number, as the other blocks do.
            auxMacro.Instructions.Add(new MacroInstruction("0x2c05", "0x03", u64Aux.ToString(), "Set Value"));
            Size = 1;
            return auxMacro;
        }

        /// <summary>
        /// Empty: Index, SubIndex and Value always show.
        /// </summary>
        public void RefreshFieldsVisibility()
        {
        }
    }
}
