using MCManager.Models;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace MCComposer.Models
{
    public class JumpFunction: ComposerFunction, IComposerFunction
    {

        /// <summary>
        /// Carries which target field last changed; this object creates one instance and reuses it
        /// for every FunctionFieldsChanged it raises.
        /// </summary>
        public class JumpFunctionEventArgs : EventArgs
        {
            public JumpFunctionEventArgs(ChangedFields changedField)
            {
                ChangedField = changedField;
            }
            public ChangedFields ChangedField { get; set; }
        }

        /// <summary>
        /// NoChanges is the starting value; the InstructionNumber and LabelName setters switch it
        /// to Instruction or Label just before raising the event.
        /// </summary>
        public enum ChangedFields
        {
            NoChanges,
            Instruction,
            Label
        }

        private OnChangedValuesDelegate _changedValuesDelegate;        
        private bool _bIsActive;
        private ushort _u16Size;
        private string _sComment;
        private ushort _u16Instruction;
        private string _sLabel;

        private EJumpFunctionType _jumpType;
        private string _sLabelName;
        private uint _u32InstructionNumber;

        /// <summary>
        /// When false, SetFieldVisible edits the attribute without calling Delegate; it is dropped
        /// around grouped visibility changes so the owner is notified only once per group.
        /// </summary>
        private bool _bDelegateActive;        

        private MotionController _myMC;

        /// <summary>
        /// Both constructors create this before any InstructionNumber or LabelName setter runs,
        /// because those setters write its ChangedField.
        /// </summary>
        public JumpFunctionEventArgs args;
        public event System.EventHandler FunctionFieldsChanged;

        /// <summary>
        /// The jump type and target fields are assigned directly rather than through their setters,
        /// because those setters write to args, which is only created at the end. JumpType bypasses
        /// its setter too, so field visibility stays as the attributes declare it until JumpType
        /// changes or RefreshFieldsVisibility runs.
        /// </summary>
        public JumpFunction(OnChangedValuesDelegate valuesDelegate, MotionController mc)
        {            
            _changedValuesDelegate = valuesDelegate;
            _myMC = mc;
            _bDelegateActive = false;

            Active = true;
            Label = "";
            _jumpType = EJumpFunctionType.Instruction;
            _sLabelName = "";
            _u32InstructionNumber = 0;

            _bDelegateActive = true;

            // Called for its side effect of setting Size to 1; the returned macro is discarded.
            getMacroCode(0);

            args = new JumpFunctionEventArgs(ChangedFields.NoChanges);
        }

        /// <summary>
        /// Copy constructor; throws if origin_func is not a JumpFunction.
        /// </summary>
        public JumpFunction(IComposerFunction origin_func)
        {
            // Any failure, including origin_func being null or not a JumpFunction, surfaces as a
            // plain Exception with a fixed message.
            try
            {
                _myMC           = ((JumpFunction)origin_func).SelectedController;
                Active          = ((JumpFunction)origin_func).Active;
                Delegate        = ((JumpFunction)origin_func).Delegate;
                Comment         = ((JumpFunction)origin_func).Comment;
                Label           = ((JumpFunction)origin_func).Label;
                Size            = ((JumpFunction)origin_func).Size;
                // Assigned by field so that copying triggers no visibility change and no Delegate
                // call.
                _jumpType       = ((JumpFunction)origin_func).JumpType;

                // The copy gets its own args, so it shares no event state with the source; args
                // must exist before the two setters below run.
                args            = new JumpFunctionEventArgs(ChangedFields.NoChanges);
                _bDelegateActive = false;
                // These setters raise PropertyChanged and FunctionFieldsChanged, but the object
                // under construction has no FunctionFieldsChanged subscribers yet.
                LabelName       = ((JumpFunction)origin_func).LabelName;
                InstructionNumber = ((JumpFunction)origin_func).InstructionNumber;
                _bDelegateActive = true;
                                
            }
            catch (Exception e)
            {
                throw new Exception("Unable to create function by copy");
            }
        }

        [Display(AutoGenerateField = false)]
        public MotionController SelectedController { get { return _myMC; } }

        [Display(AutoGenerateField = false)]
        public bool Active {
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
                return "Jump Function";
            }
        }

        [Display(AutoGenerateField = false)]
        public string Description
        {
            get
            {
                // For example, Instruction with number 7 gives "Type: Instruction; Number: 7", and
                // Label with name loop gives "Type: Label; Name: loop"; any other JumpType gives
                // just "Type: ".
                var desc = "Type: ";
                if (_jumpType == EJumpFunctionType.Instruction)
                {
                    desc += "Instruction; Number: " + _u32InstructionNumber.ToString();
                }
                else if (_jumpType == EJumpFunctionType.Label)
                {
                    desc += "Label; Name: " + _sLabelName;
                }
                return desc;
            }
        }

        [Display(AutoGenerateField = false)]
        public EFunctionType Type { get { return EFunctionType.Jump; } }

        [Display(AutoGenerateField = false)]
        public string TypeString
        {
            get
            {
                var descr = Type.ToString();
                // Reads the DescriptionAttribute on the EFunctionType.Jump enum member by
                // reflection; if the member has none, the enum name is returned.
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

        [Display(Name = "Jump type", Order = 1, AutoGenerateField = true)]
        public EJumpFunctionType JumpType
        {
            get
            {
                return _jumpType;
            }
            set
            {
                _jumpType = value;
                OnPropertyChanged("JumpType");
                // Description text depends on the jump type, so it is announced as changed as
                // well.
                OnPropertyChanged("Description");

                // Runs even when the value is unchanged, which RefreshFieldsVisibility relies on
                // to reapply visibility.
                SetFieldsVisibilityByJumpType(value);
            }
        }

        [Display(Name = "Instruction #", Order = 2, AutoGenerateField = true)]
        public uint InstructionNumber
        {
            get
            {
                return _u32InstructionNumber;
            }
            set
            {
                _u32InstructionNumber = value;
                OnPropertyChanged("InstructionNumber");
                // Description includes the instruction number, so bound views must re-read it.
                OnPropertyChanged("Description");

                // The same args instance is mutated and passed to every subscriber, so a handler
                // that keeps the reference sees later changes.
                args.ChangedField = ChangedFields.Instruction;
                FunctionFieldsChanged?.Invoke(this, args);
            }
        }

        [Display(Name = "Label Name", Order = 3, AutoGenerateField = true)]
        public string LabelName
        {
            get
            {
                return _sLabelName;
            }
            set
            {
                _sLabelName = value;
                OnPropertyChanged("LabelName");
                OnPropertyChanged("Description");

                // Same pattern as InstructionNumber: the shared args is retagged, then passed to
                // subscribers.
                args.ChangedField = ChangedFields.Label;
                FunctionFieldsChanged?.Invoke(this, args);
            }
        }

        /// <summary>
        /// Equivalent to building the jump with position 0.
        /// </summary>
        public EmclMacro getMacroCode()
        {
            return getMacroCode(0);
        }

        public EmclMacro getMacroCode(uint u32JumpPosition)
        {
            var mac = new EmclMacro();
            // The first entry carries only the comment text, with empty code fields.
            mac.Instructions.Add(new MacroInstruction("", "", "",_sComment));

            // The position is added to this fixed base; for any uint position the sum stays within
            // ulong range.
            ulong jump_instruction = ulong.Parse("372677542089326592");

            jump_instruction += (ulong)u32JumpPosition;

            // Formatted as uppercase hexadecimal with a 0x prefix and no leading zeros; for
            // example, position 10 yields the hex form of the base plus 10.
            string s = "0x" + jump_instruction.ToString("X");

            mac.Instructions.Add(new MacroInstruction("0x2c05", "0x03", s, "Absolute Jump to " + u32JumpPosition));
            // Size is set to 1 whatever the position, even though the macro holds the comment
            // entry plus the jump.
            this.Size = 1;

            return mac;
        }

        /// <summary>
        /// Reassigning JumpType to itself replays its setter: PropertyChanged for JumpType and
        /// Description, the visibility update, and one Delegate call.
        /// </summary>
        public void RefreshFieldsVisibility()
        {
            this.JumpType = this.JumpType;
        }

        private void SetFieldVisible(string sPropertyName, bool bVisible)
        {
            // The descriptor is looked up by type, not by instance, and the AutoGenerateField flag
            // of the DisplayAttribute it returns is changed in place.
            PropertyDescriptor descriptor = TypeDescriptor.GetProperties(this.GetType())[sPropertyName];
            DisplayAttribute attribute = (DisplayAttribute)descriptor.Attributes[typeof(DisplayAttribute)];
            attribute.AutoGenerateField = bVisible;
            // Lets the owner rebuild its editor; this call is skipped while _bDelegateActive is
            // false.
            if (_bDelegateActive)
                Delegate();
        }

        private void SetFieldsVisibilityByJumpType(EJumpFunctionType value)
        {
            // The first change runs with the delegate suppressed and the second with it enabled,
            // so the owner is notified once, after both flags are set.
            if (value == EJumpFunctionType.Instruction)
            {
                _bDelegateActive = false;
                this.SetFieldVisible("InstructionNumber", true);
                _bDelegateActive = true;
                this.SetFieldVisible("LabelName", false);
            }
            else
            {
                _bDelegateActive = false;
                this.SetFieldVisible("InstructionNumber", false);
                _bDelegateActive = true;
                this.SetFieldVisible("LabelName", true);
            }
            // Both fields are announced so bound views re-read them under their new visibility.
            OnPropertyChanged("InstructionNumber");
            OnPropertyChanged("LabelName");
        }
    }
}
