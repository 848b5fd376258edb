/*
 * Models a step that reads one controller object, addressed by index and subindex strings, and
 * turns it into a macro. Setters store values and raise change notifications, and Description is
 * re-announced whenever the address changes. getMacroCode checks the address against the
 * controller's object list and packs index and subindex into one 64-bit instruction value. It then
 * adds a fixed instruction labelled "Wait 10 ms" and sets Size to the count of those two
 * instructions. There is no field visibility switching, so RefreshFieldsVisibility does nothing.
 */
using System;
using System.ComponentModel.DataAnnotations;
using MCManager.Models;

namespace MCComposer.Models
{
    public class GetVariableFunction : ComposerFunction, IComposerFunction
    {
        private OnChangedValuesDelegate _changedValuesDelegate;
        private bool _bIsActive;
        private UInt16 _u16Size;
        private string _sComment;
        private UInt16 _u16Instruction;
        private string _sLabel;
        private string _sIndex;
        private string _sSubindex;

        [Display(AutoGenerateField = false)]
        public MotionController SelectedController
        {
            get { return _myMC; }
        }
        
        /// <summary>
        /// Subscribing throws NotSupportedException and unsubscribing is ignored; changes are
        /// reported through OnPropertyChanged.
        /// </summary>
        public event EventHandler FunctionFieldsChanged
        {
            add { throw new NotSupportedException(); }
            remove { }
        }

        private MotionController _myMC;

        /// <summary>
        /// getMacroCode runs at the end, so the controller must resolve the default object
        /// 0x6040/0x00 or the constructor throws; on success Size is 2.
        /// </summary>
        public GetVariableFunction(OnChangedValuesDelegate valuesDelegate, MotionController mc)
        {
            _changedValuesDelegate = valuesDelegate;
            _myMC = mc;

            Active = true;
            Label = "";
            Index = "0x6040";
            SubIndex = "0x00";

            getMacroCode();
        }

        /// <summary>
        /// Copies the controller, settings and Size from another GetVariableFunction. An origin of
        /// another type, or any other failure, surfaces only as a generic exception with a fixed
        /// message.
        /// </summary>
        public GetVariableFunction(IComposerFunction origin_func)
        {
            try
            {
                _myMC = ((GetVariableFunction)origin_func).SelectedController;
                Active = ((GetVariableFunction)origin_func).Active;
                Delegate = ((GetVariableFunction)origin_func).Delegate;
                Size = ((GetVariableFunction)origin_func).Size;
                Comment = ((GetVariableFunction)origin_func).Comment;

                Label = ((GetVariableFunction)origin_func).Label;
                Index = ((GetVariableFunction)origin_func).Index;
                SubIndex = ((GetVariableFunction)origin_func).SubIndex;
            }
            catch (Exception)
            {
                throw new Exception("Unable to create function by copy");
            }
        }

        [Display(AutoGenerateField = false)]
        public bool Active
        {
            get { return _bIsActive; }
            set
            {
                _bIsActive = value;
                OnPropertyChanged("Active");
            }
        }

        [Display(AutoGenerateField = false)]
        public OnChangedValuesDelegate Delegate
        {
            get { return _changedValuesDelegate; }
            set
            {
                _changedValuesDelegate = value;
                OnPropertyChanged("Delegate");
            }
        }

        [Display(AutoGenerateField = false)]
        public string Name
        {
            get { return "Get Variable Function"; }
        }

        [Display(AutoGenerateField = false)]
        public string Description
        {
            // Example: the constructor defaults give "Get; Index: 0x6040; SubIndex: 0x00".
            get { return "Get; Index: " + Index + "; SubIndex: " + SubIndex; }
        }

        [Display(AutoGenerateField = false)]
        public EFunctionType Type
        {
            get { return EFunctionType.GetVariable; }
        }

        [Display(AutoGenerateField = false)]
        public string TypeString
        {
            get
            {
                string strDescription = Type.ToString();
                // Reads the DescriptionAttribute on the GetVariable enum member, falling back to
                // the member name when there is none.
                var field = Type.GetType().GetField(Type.ToString());
                var attributes = (System.ComponentModel.DescriptionAttribute[])field.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);

                if (attributes.Length > 0)
                {
                    strDescription = attributes[0].Description;
                }
                return strDescription;
            }
        }

        [Display(AutoGenerateField = false)]
        public UInt16 Instruction
        {
            get { return _u16Instruction; }
            set
            {
                _u16Instruction = value;
                OnPropertyChanged("Instruction");
            }
        }

        [Display(AutoGenerateField = false)]
        public string Label
        {
            get { return _sLabel; }
            set
            {
                _sLabel = value;
                OnPropertyChanged("Label");
            }
        }

        [Display(AutoGenerateField = false)]
        public UInt16 Size
        {
            get { return _u16Size; }
            set
            {
                _u16Size = value;
                OnPropertyChanged("Size");
            }
        }

        [Display(AutoGenerateField = false)]
        public string Comment
        {
            get { return _sComment; }
            set
            {
                _sComment = value;
                OnPropertyChanged("Comment");
            }
        }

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
            get { return _sSubindex; }
            set
            {
                _sSubindex = value;
                OnPropertyChanged("SubIndex");
                OnPropertyChanged("Description");
            }
        }

        public EmclMacro getMacroCode()
        {
            EmclMacro auxMacro = new EmclMacro();
            UInt64 u64Aux;

            // Reset so Size ends at 2, the two instructions after the uncounted comment entry,
            // however often this runs.
            Size = 0;

            auxMacro.Instructions.Add(new MacroInstruction("", "", "", Comment));

            UInt64 u64Dev;
            UInt64 u64Index;
            u64Index = DataConverter.getNumericValueU32(Index);
            u64Dev = DataConverter.getNumericValueU32(SubIndex);
            // An address the controller cannot find aborts generation with a bare Exception before
            // any instruction value is built.
            if (_myMC.getObjectByIndex(Index, SubIndex) == null) throw new Exception();

            // The subindex lands in bits 56–63 and the index in bits 40–55, above a fixed pattern
            // in the lower bits. With index 0x6040 and subindex 0x00 the value is
            // 0x0060404100000000. A subindex above 0xFF loses its high bits in the shift, and an
            // index above 0xFFFF overlaps the subindex bits.
            u64Dev = DataConverter.getNumericValueU64(SubIndex) << 56;
            u64Index = DataConverter.getNumericValueU64(Index) << 40;

            u64Aux = 0x0000004100000000UL | u64Dev | u64Index;
            auxMacro.Instructions.Add(new MacroInstruction("0x2c05", "0x03", u64Aux.ToString(), "Get Value"));

            // Appended after the read in every case; together with it this gives the fixed Size of
            // 2.
            auxMacro.Instructions.Add(new MacroInstruction("0x2c05", "0x03", "0xD2C02400000000A", "Wait 10 ms"));

            Size += 2;

            return auxMacro;
        }

        /// <summary>
        /// No field here changes visibility with other settings, so the refresh has nothing to do.
        /// </summary>
        public void RefreshFieldsVisibility()
        {
        }
    }
}
