/*
 * Models a composer step that calls, jumps to or repeats a macro, returns, or ends the program,
 * and emits the matching controller macro code. Action drives the rest: its setter shows
 * MacroNumber only for Call and Jump and NumRepetitions only for Repeat by editing their
 * DisplayAttribute, announces the new Description, and rebuilds the code. MacroNumber and
 * NumRepetitions raise FunctionFieldsChanged with a reused args object tagged CallOrJump or
 * Repeat. The _bDelegateActive flag decides whether a visibility change calls Delegate; it stays
 * false until the end of either constructor, so building an object does not trigger editor
 * refreshes.
 */
using MCManager.Models;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace MCComposer.Models
{
    public class MacroFunction: ComposerFunction, IComposerFunction
    {
        /// <summary>
        /// Carries which field last changed. The copy constructor hands the source's instance to
        /// the copy, so the two objects can share it.
        /// </summary>
        public class MacroFunctionEventArgs : EventArgs
        {
            public MacroFunctionEventArgs(ChangedFields changedField)
            {
                ChangedField = changedField;
            }
            public ChangedFields ChangedField { get; set; }
        }

        /// <summary>
        /// NoChanges is the starting value; CallOrJump is shared by the Call and Jump actions
        /// because both use MacroNumber.
        /// </summary>
        public enum ChangedFields
        {
            NoChanges,
            CallOrJump,
            Repeat
        }

        private OnChangedValuesDelegate _changedValuesDelegate;
        private bool _bIsActive;
        private ushort _u16Size;
        private string _sComment;
        private ushort _u16Instruction;
        private string _sLabel;

        private EMacroFunctionAction _macroAction;
        private byte _u8MacroNumber;
        private byte _u8NumRepetitions;

        /// <summary>
        /// False by default, so Action changes made inside the constructors skip the Delegate call;
        /// each constructor sets it true as its last step.
        /// </summary>
        private bool _bDelegateActive;

        public MacroFunctionEventArgs args;
        public event System.EventHandler FunctionFieldsChanged;

        /// <summary>
        /// Action is set before args exists because its setter never touches args; MacroNumber and
        /// NumRepetitions come after, since their setters write args.ChangedField.
        /// </summary>
        public MacroFunction(OnChangedValuesDelegate valuesDelegate)
        {            
            _changedValuesDelegate = valuesDelegate;
            Active = true;
            Label = "";
            Action = EMacroFunctionAction.Call;
            args = new MacroFunctionEventArgs(ChangedFields.NoChanges);

            MacroNumber = 0;
            NumRepetitions = 0;

            // Only sets Size to 1 again, as the Action setter already did; the returned macro is
            // not kept.
            getMacroCode();
            _bDelegateActive = true;
        }

        public MacroFunction(IComposerFunction origin_func)
        {
            // Any failure, including origin_func being null or not a MacroFunction, surfaces as a
            // plain Exception with a fixed message.
            try
            {
                Active          = ((MacroFunction)origin_func).Active;
                Delegate        = ((MacroFunction)origin_func).Delegate;
                Size            = ((MacroFunction)origin_func).Size;
                Comment         = ((MacroFunction)origin_func).Comment;
                Label           = ((MacroFunction)origin_func).Label;
                Instruction     = ((MacroFunction)origin_func).Instruction;
                // Runs the Action setter while _bDelegateActive is still false, so field
                // visibility follows the copied action without calling Delegate.
                Action          = ((MacroFunction)origin_func).Action;
                // Shares the source's args object instead of creating one, so a ChangedField
                // update made through either object is seen by both.
                args            = ((MacroFunction)origin_func).args;
                
                // These setters raise FunctionFieldsChanged on the new object, which has no
                // subscribers yet.
                MacroNumber     = ((MacroFunction)origin_func).MacroNumber;
                NumRepetitions  = ((MacroFunction)origin_func).NumRepetitions;
                _bDelegateActive = true;
            }
            catch (Exception e)
            {
                throw new Exception("Unable to create function by copy");
            }
        }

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
                return "Macro Function";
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
        public EFunctionType Type { get { return EFunctionType.Macro; } }

        [Display(AutoGenerateField = false)]
        public string TypeString
        {
            get
            {
                var descr = Type.ToString();
                // Returns the DescriptionAttribute text of EFunctionType.Macro if the member has
                // one, otherwise the enum name.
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

        /// <summary>
        /// RefreshProperties.All asks a property grid to re-query every property after this one
        /// changes, which picks up the visibility edits made in the setter.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Display(Name = "Action", Order = 1)]
        public EMacroFunctionAction Action
        {
            get
            {
                return _macroAction;
            }
            set
            {
                _macroAction = value;
                OnPropertyChanged("Action");

                // MacroNumber is shown only for Call and Jump and NumRepetitions only for Repeat;
                // restoring the delegate flag before the second change refreshes the editor once,
                // and not while the constructors run.
                bool bDelegateActive = _bDelegateActive;
                _bDelegateActive = false;
                SetFieldVisible("MacroNumber", value == EMacroFunctionAction.Call || value == EMacroFunctionAction.Jump);
                _bDelegateActive = bDelegateActive;
                SetFieldVisible("NumRepetitions", value == EMacroFunctionAction.Repeat);

                // Description text depends on the action, so it is announced here.
                OnPropertyChanged("Description");

                // Called so Size is updated; the returned macro is discarded.
                getMacroCode();
            }
        }

        /// <summary>
        /// Hidden by default; the Action setter flips AutoGenerateField on this attribute when Call
        /// or Jump is chosen.
        /// </summary>
        [Display(Name = "Macro Number", Order = 2, AutoGenerateField = false, AutoGenerateFilter = false)]
        public byte MacroNumber
        {
            get
            {
                return _u8MacroNumber;
            }
            set
            {
                _u8MacroNumber = value;
                OnPropertyChanged("MacroNumber");
                OnPropertyChanged("Description");

                // The shared args is retagged before every raise, so a subscriber must read
                // ChangedField during the call to know which field moved.
                args.ChangedField = ChangedFields.CallOrJump;
                FunctionFieldsChanged?.Invoke(this, args);
            }
        }

        /// <summary>
        /// Hidden by default; shown only while Action is Repeat.
        /// </summary>
        [Display(Name = "Num Repetitions", Order = 3, AutoGenerateField = false, AutoGenerateFilter = false)]
        public byte NumRepetitions
        {
            get
            {
                return _u8NumRepetitions;
            }
            set
            {
                _u8NumRepetitions = value;
                OnPropertyChanged("NumRepetitions");
                OnPropertyChanged("Description");

                // Tagged Repeat, since this value matters only for that action.
                args.ChangedField = ChangedFields.Repeat;
                FunctionFieldsChanged?.Invoke(this, args);
            }
        }

        public EmclMacro getMacroCode()
        {
            var mac = new EmclMacro();
            // The first entry carries only the comment.
            mac.Instructions.Add(new MacroInstruction("", "", "",_sComment));

            // The action checks are separate ifs, but at most one matches because _macroAction
            // holds a single value; a value outside these five produces only the comment entry.
            if (_macroAction == EMacroFunctionAction.Call)
            {
                // The byte is added to a fixed base and written in decimal with no 0x prefix,
                // unlike the Return and EndProgram hex literals. For example, Call with
                // MacroNumber 3 yields the decimal text of the base plus 3.
                ulong call_instruction = ulong.Parse("84447165937614848");
                call_instruction += _u8MacroNumber;
                string s = call_instruction.ToString();
                mac.Instructions.Add(new MacroInstruction("0x2c05", "0x03", s, "Macro Call to " + _u8MacroNumber));
            }

            if (_macroAction == EMacroFunctionAction.Jump)
            {
                ulong jump_instruction = ulong.Parse("228562354013470720");
                jump_instruction += _u8MacroNumber;
                string s = jump_instruction.ToString();
                mac.Instructions.Add(new MacroInstruction("0x2c05", "0x03", s, "Macro Jump to " + _u8MacroNumber));
            }

            if (_macroAction == EMacroFunctionAction.Repeat)
            {
                // Uses NumRepetitions rather than MacroNumber; with 4 repetitions the value is the
                // base plus 4.
                ulong repeat_instruction = ulong.Parse("877078501331566592");
                repeat_instruction += _u8NumRepetitions;
                string s = repeat_instruction.ToString();
                mac.Instructions.Add(new MacroInstruction("0x2c05", "0x03", s, "Repeat " + _u8NumRepetitions + "times"));
            }

            if (_macroAction == EMacroFunctionAction.Return)
            {
                // Return and EndProgram take no parameter, so their values are fixed strings.
                mac.Instructions.Add(new MacroInstruction("0x2c05", "0x03", "0x22C044000000000", "Return"));
            }

            if (_macroAction == EMacroFunctionAction.EndProgram)
            {
                mac.Instructions.Add(new MacroInstruction("0x2c05", "0x03", "0x32C024000000000", "End Program"));
            }

            // Size is 1 for every action, including a value that added no code entry.
            this.Size = 1;

            return mac;
        }

        public void RefreshFieldsVisibility()
        {
            // Reassigning Action replays its setter: the visibility update, the Delegate call if
            // enabled, the Description notice and the code rebuild.
            this.Action = this.Action;            
        }

        private string GetDescription()
        {
            // For example, Call with MacroNumber 3 gives "Action: Call; Macro Number: 3", Jump is
            // formatted the same way, and Repeat with 2 gives "Action: Repeat; Repetitions: 2".
            // Return, EndProgram and any other value give only "Action: " followed by the action
            // name.
            var desc = "";

            switch (this.Action)
            {
                case EMacroFunctionAction.Call:
                    desc = "Action: " + this.Action.ToString() + "; Macro Number: " + this.MacroNumber.ToString();
                    break;

                case EMacroFunctionAction.EndProgram:
                    desc = "Action: " + this.Action.ToString();
                    break;

                case EMacroFunctionAction.Jump:
                    desc = "Action: " + this.Action.ToString() + "; Macro Number: " + this.MacroNumber.ToString();
                    break;

                case EMacroFunctionAction.Repeat:
                    desc = "Action: " + this.Action.ToString() + "; Repetitions: " + this.NumRepetitions.ToString();
                    break;

                case EMacroFunctionAction.Return:
                    desc = "Action: " + this.Action.ToString();
                    break;

                default:
                    desc = "Action: " + this.Action.ToString();
                    break;
            }

            return desc;
        }

        private void SetFieldVisible(string sPropertyName, bool bVisible)
        {
            // Looks up the DisplayAttribute through the type's property descriptors and changes
            // its AutoGenerateField in place, then calls Delegate unless suppressed, so the owner
            // can rebuild its editor.
            PropertyDescriptor descriptor = TypeDescriptor.GetProperties(this.GetType())[sPropertyName];
            DisplayAttribute attribute = (DisplayAttribute)descriptor.Attributes[typeof(DisplayAttribute)];
            attribute.AutoGenerateField = bVisible;
            if (_bDelegateActive)
                Delegate();
        }
    }
}
