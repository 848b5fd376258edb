/*
 * Builds the If block of a macro: it compares one controller variable with a value and picks the
 * Then or the Else branch, and emits four instruction words. The constructor sets defaults through
 * the public setters and then calls getMacroCode so that Size is valid before the block is placed.
 * Every branch setter goes through BranchChanged. BranchChanged raises the property notifications,
 * recomputes which branch fields are shown, calls the host's Delegate once _bDelegateActive is
 * set, and raises FunctionFieldsChanged. The macro can then check the references again and pass
 * the resolved jump addresses back into getMacroCode.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using MCManager.Models;

namespace MCComposer.Models
{
    /// <summary>
    /// Block that compares one controller variable with a value and runs the Then branch when the
    /// comparison holds, the Else branch otherwise. A branch jumps inside the macro (to an
    /// instruction number or a label), calls a macro or jumps to a macro; the jump addresses are
    /// passed to getMacroCode by ComposerMacro.
    /// </summary>
    public class IfFunction : ComposerFunction, IComposerFunction
    {
        private OnChangedValuesDelegate _changedValuesDelegate;
        private bool _bIsActive;
        private UInt16 _u16Size;
        private string _sComment;
        private UInt16 _u16Instruction;
        private string _sLabel;

        /// <summary>
        /// Index, SubIndex and Value are kept as the strings the user typed, for example "0x60FD".
        /// They are only turned into numbers by DataConverter when code is generated.
        /// </summary>
        private string _sIndex;
        private string _sSubIndex;
        private EIfFunctionCondition _condition;
        private string _sValue;
        private EIfFunctionAction _actionThen;
        private EIFFunctionJumpType _thenJumpType;
        /// <summary>
        /// getMacroCode never reads the instruction number and label fields of either branch. They
        /// feed only Description and the field visibility, and the emitted address comes from the
        /// caller's jump address argument.
        /// </summary>
        private uint _u32ThenInstructionNumber;
        private string _sThenLabelName;
        private string _sMacroNumberThen;
        private EIfFunctionAction _actionElse;
        private EIFFunctionJumpType _elseJumpType;
        private uint _u32ElseInstructionNumber;
        private string _sElseLabelName;
        private string _sMacroNumberElse;

        /// <summary>
        /// Off while fields are set up, so construction and copying never call the Delegate.
        /// </summary>
        private bool _bDelegateActive;

        /// <summary>
        /// Controller used by getMacroCode to check that Index/SubIndex exists. It must not be null
        /// whenever code is generated.
        /// </summary>
        private MotionController _myMC;

        /// <summary>
        /// Raised when a branch field changes, so the macro checks the references again.
        /// </summary>
        public event EventHandler FunctionFieldsChanged;

        /// <summary>
        /// The setters run while _bDelegateActive is still false, so the SetFieldsVisibility calls
        /// made by the branch setters do not reach the Delegate during setup.
        /// </summary>
        public IfFunction(OnChangedValuesDelegate valuesDelegate, MotionController mc)
        {
            _changedValuesDelegate = valuesDelegate;
            _myMC = mc;
            Active = true;
            Label = "";
            Index = "0x60FD";
            SubIndex = "0x00";
            Condition = EIfFunctionCondition.Equal;
            Value = "0";
            ActionThen = EIfFunctionAction.Jump;
            ThenJumpType = EIFFunctionJumpType.Instruction;
            ThenInstructionNumber = 0;
            ThenLabelName = "";
            MacroNumberThen = "0";
            ActionElse = EIfFunctionAction.Jump;
            ElseJumpType = EIFFunctionJumpType.Instruction;
            ElseInstructionNumber = 0;
            ElseLabelName = "";
            MacroNumberElse = "0";
            // Run only to set Size. It throws unless mc is non-null and the controller has object
            // 0x60FD:00, so construction fails the same way.
            getMacroCode();
            // From here on SetFieldsVisibility invokes Delegate directly, so valuesDelegate must
            // be non-null before any branch field is edited.
            _bDelegateActive = true;
        }

        /// <summary>
        /// Copy constructor. A null or other origin fails on the cast and is rethrown as a generic
        /// "Unable to create function by copy" exception.
        /// </summary>
        public IfFunction(IComposerFunction origin_func)
        {
            // Size is copied rather than recomputed, and Instruction is not copied, so it stays 0
            // until the macro numbers the blocks again. Subscribers to FunctionFieldsChanged are
            // not carried over.
            try
            {
                IfFunction origin = (IfFunction)origin_func;
                _myMC = origin.SelectedController;
                Active = origin.Active;
                Delegate = origin.Delegate;
                Size = origin.Size;
                Comment = origin.Comment;
                Label = origin.Label;
                Index = origin.Index;
                SubIndex = origin.SubIndex;
                Condition = origin.Condition;
                Value = origin.Value;
                ActionThen = origin.ActionThen;
                ThenJumpType = origin.ThenJumpType;
                ThenInstructionNumber = origin.ThenInstructionNumber;
                ThenLabelName = origin.ThenLabelName;
                MacroNumberThen = origin.MacroNumberThen;
                ActionElse = origin.ActionElse;
                ElseJumpType = origin.ElseJumpType;
                ElseInstructionNumber = origin.ElseInstructionNumber;
                ElseLabelName = origin.ElseLabelName;
                MacroNumberElse = origin.MacroNumberElse;
                // Set last so that none of the copying setters above calls the Delegate.
                _bDelegateActive = true;
            }
            catch (Exception)
            {
                // The original exception, for example the InvalidCastException, is dropped and
                // only this message remains.
                throw new Exception("Unable to create function by copy");
            }
        }

        /// <summary>
        /// Members marked AutoGenerateField = false stay out of the generated field editor. Only
        /// the Order-numbered fields below are offered for editing.
        /// </summary>
        [Display(AutoGenerateField = false)]
        public MotionController SelectedController { get { return _myMC; } }

        [Display(AutoGenerateField = false)]
        public bool Active { get { return _bIsActive; } set { _bIsActive = value; OnPropertyChanged("Active"); } }

        [Display(AutoGenerateField = false)]
        public OnChangedValuesDelegate Delegate { get { return _changedValuesDelegate; } set { _changedValuesDelegate = value; OnPropertyChanged("Delegate"); } }

        [Display(AutoGenerateField = false)]
        public string Name { get { return "If Function"; } }

        [Display(AutoGenerateField = false)]
        public string Description
        {
            get
            {
                // With the constructor defaults this reads "If 0x60FD-0x00 Equal 0; Then: Jump to
                // Instruction 0; Else: Jump to Instruction 0".
                return "If " + Index + "-" + SubIndex + " " + Condition + " " + Value + "; Then: " + BranchDescription(_actionThen, _thenJumpType, _u32ThenInstructionNumber, _sThenLabelName, _sMacroNumberThen)
                    + "; Else: " + BranchDescription(_actionElse, _elseJumpType, _u32ElseInstructionNumber, _sElseLabelName, _sMacroNumberElse);
            }
        }

        [Display(AutoGenerateField = false)]
        public EFunctionType Type { get { return EFunctionType.If; } }

        [Display(AutoGenerateField = false)]
        public string TypeString
        {
            get
            {
                // EFunctionType.If has no Description attribute, so this returns "If".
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

        /// <summary>
        /// Description is notified as well because it is built from this value. The same holds for
        /// the three fields below.
        /// </summary>
        [Display(Name = "Variable Index", Order = 1)]
        public string Index { get { return _sIndex; } set { _sIndex = value; OnPropertyChanged("Index"); OnPropertyChanged("Description"); } }

        [Display(Name = "Variable SubIndex", Order = 2)]
        public string SubIndex { get { return _sSubIndex; } set { _sSubIndex = value; OnPropertyChanged("SubIndex"); OnPropertyChanged("Description"); } }

        [Display(Name = "Condition", Order = 3)]
        public EIfFunctionCondition Condition { get { return _condition; } set { _condition = value; OnPropertyChanged("Condition"); OnPropertyChanged("Description"); } }

        [Display(Name = "Value", Order = 4)]
        public string Value { get { return _sValue; } set { _sValue = value; OnPropertyChanged("Value"); OnPropertyChanged("Description"); } }

        /// <summary>
        /// RefreshProperties.All makes a property grid re-read every property after this change, so
        /// fields hidden or shown by SetFieldsVisibility appear at once.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Display(Name = "Then", Order = 5)]
        public EIfFunctionAction ActionThen { get { return _actionThen; } set { _actionThen = value; BranchChanged("ActionThen"); } }

        [RefreshProperties(RefreshProperties.All)]
        [Display(Name = "Then Jump Type", Order = 6)]
        public EIFFunctionJumpType ThenJumpType { get { return _thenJumpType; } set { _thenJumpType = value; BranchChanged("ThenJumpType"); } }

        [Display(Name = "Then Instruction #", Order = 7)]
        public uint ThenInstructionNumber { get { return _u32ThenInstructionNumber; } set { _u32ThenInstructionNumber = value; BranchChanged("ThenInstructionNumber"); } }

        [Display(Name = "Then Label Name", Order = 8)]
        public string ThenLabelName { get { return _sThenLabelName; } set { _sThenLabelName = value; BranchChanged("ThenLabelName"); } }

        [Display(Name = "Then Macro Number", Order = 9)]
        public string MacroNumberThen { get { return _sMacroNumberThen; } set { _sMacroNumberThen = value; BranchChanged("MacroNumberThen"); } }

        [RefreshProperties(RefreshProperties.All)]
        [Display(Name = "Else", Order = 10)]
        public EIfFunctionAction ActionElse { get { return _actionElse; } set { _actionElse = value; BranchChanged("ActionElse"); } }

        [RefreshProperties(RefreshProperties.All)]
        [Display(Name = "Else Jump Type", Order = 11)]
        public EIFFunctionJumpType ElseJumpType { get { return _elseJumpType; } set { _elseJumpType = value; BranchChanged("ElseJumpType"); } }

        [Display(Name = "Else Instruction #", Order = 12)]
        public uint ElseInstructionNumber { get { return _u32ElseInstructionNumber; } set { _u32ElseInstructionNumber = value; BranchChanged("ElseInstructionNumber"); } }

        [Display(Name = "Else Label Name", Order = 13)]
        public string ElseLabelName { get { return _sElseLabelName; } set { _sElseLabelName = value; BranchChanged("ElseLabelName"); } }

        [Display(Name = "Else Macro Number", Order = 14)]
        public string MacroNumberElse { get { return _sMacroNumberElse; } set { _sMacroNumberElse = value; BranchChanged("MacroNumberElse"); } }

        /// <summary>
        /// Both addresses are 0 here. This overload serves the constructor's Size computation and
        /// the interface, so any Jump branch it emits points at address 0.
        /// </summary>
        public EmclMacro getMacroCode()
        {
            return getMacroCode(0, 0);
        }

        /// <summary>
        /// Four words, so Size is 4: the variable into the accumulator (0x2C01:16, as Force's
        /// variable mode), the compare word, then the Then and the Else branch words (0x2C04:05
        /// absolute jump, :01 macro call, :03 macro jump, as the Jump and Macro blocks). The compare
        /// word, 0x2C01 with subindex 0x20 plus the condition and the value in the low 32 bits, is
        /// taken to run the next word when the condition holds and the one after it otherwise; no
        /// file of the project defines it.
        /// </summary>
        public EmclMacro getMacroCode(uint u32ThenJumpAddress, uint u32ElseJumpAddress)
        {
            EmclMacro auxMacro = new EmclMacro();
            // The first entry has empty address fields and only carries the block's comment text.
            // Size does not count it.
            auxMacro.Instructions.Add(new MacroInstruction("", "", "", Comment));

            // Generation throws if the controller has no object at this index and subindex.
            if (_myMC.getObjectByIndex(_sIndex, _sSubIndex) == null) throw new Exception();
            // The subindex goes into bits 16 and up and the index into the low bits. For 0x60FD
            // and 0x00 the word is 0x162C0140000060FD, stored as its decimal string.
            UInt64 u64Aux = 0x162C014000000000UL | (DataConverter.getNumericValueU64(_sSubIndex) << 16) | DataConverter.getNumericValueU64(_sIndex);
            auxMacro.Instructions.Add(new MacroInstruction("0x2c05", "0x03", u64Aux.ToString(), "Write register to Acc"));

            // The value is cast to UInt32 first so that a negative value cannot sign-extend into
            // the upper bytes; -1 gives low bits 0xFFFFFFFF. With Greater (index 2) and value 100
            // the word is 0x222C014000000064.
            u64Aux = ((0x20UL + (UInt64)_condition) << 56) | 0x002C014000000000UL | (UInt32)DataConverter.getNumericValue32(_sValue);
            auxMacro.Instructions.Add(new MacroInstruction("0x2c05", "0x03", u64Aux.ToString(), "If Acc " + _condition + " " + _sValue));

            // Then is added before Else, which is the order the compare word is expected to select
            // from.
            auxMacro.Instructions.Add(BranchInstruction(_actionThen, u32ThenJumpAddress, _sMacroNumberThen, "Then"));
            auxMacro.Instructions.Add(BranchInstruction(_actionElse, u32ElseJumpAddress, _sMacroNumberElse, "Else"));
            Size = 4;

            return auxMacro;
        }

        public void RefreshFieldsVisibility()
        {
            SetFieldsVisibility();
        }

        /// <summary>
        /// The two macro actions read the macro number as an 8-bit value. A Jump adds the 32-bit
        /// address to the base word, so a jump to 12 gives 0x052C04400000000C.
        /// </summary>
        private static MacroInstruction BranchInstruction(EIfFunctionAction action, uint u32JumpAddress, string sMacroNumber, string sBranch)
        {
            if (action == EIfFunctionAction.Jump)
            {
                return new MacroInstruction("0x2c05", "0x03", (0x052C044000000000UL + u32JumpAddress).ToString(), sBranch + ": Absolute Jump to " + u32JumpAddress);
            }
            // Read only for the two macro actions. A Macro call to "3" gives 0x012C044000000003,
            // and any action other than Jump or Macro is emitted as a macro jump.
            UInt64 u64Macro = DataConverter.getNumericValueU8(sMacroNumber);
            if (action == EIfFunctionAction.Macro)
            {
                return new MacroInstruction("0x2c05", "0x03", (0x012C044000000000UL + u64Macro).ToString(), sBranch + ": Macro Call to " + u64Macro);
            }
            return new MacroInstruction("0x2c05", "0x03", (0x032C044000000000UL + u64Macro).ToString(), sBranch + ": Macro Jump to " + u64Macro);
        }

        /// <summary>
        /// A macro branch prints the enum name and the number as typed, for example "MacroJump 3".
        /// A Jump branch names the instruction or the label according to its jump type.
        /// </summary>
        private static string BranchDescription(EIfFunctionAction action, EIFFunctionJumpType jumpType, uint u32InstructionNumber, string sLabelName, string sMacroNumber)
        {
            if (action != EIfFunctionAction.Jump)
            {
                return action + " " + sMacroNumber;
            }
            return jumpType == EIFFunctionJumpType.Instruction ? "Jump to Instruction " + u32InstructionNumber : "Jump to Label " + sLabelName;
        }

        /// <summary>
        /// Every branch field: notifies, shows the branch fields that apply and tells the macro.
        /// </summary>
        private void BranchChanged(string sPropertyName)
        {
            // The property notification comes first and the event last, so FunctionFieldsChanged
            // handlers already see the new value and the updated visibility.
            OnPropertyChanged(sPropertyName);
            OnPropertyChanged("Description");
            SetFieldsVisibility();
            FunctionFieldsChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// A Jump branch shows its jump type and the instruction number or the label name; a macro
        /// branch shows its macro number. As in the other blocks the visibility is kept on the type's
        /// DisplayAttribute, so RefreshFieldsVisibility sets it again for the selected block.
        /// </summary>
        private void SetFieldsVisibility()
        {
            // Each pair of conditions is exclusive: exactly one of the instruction number and the
            // label name is shown for a Jump branch, and only the macro number for the two macro
            // actions.
            SetFieldVisible("ThenJumpType", _actionThen == EIfFunctionAction.Jump);
            SetFieldVisible("ThenInstructionNumber", _actionThen == EIfFunctionAction.Jump && _thenJumpType == EIFFunctionJumpType.Instruction);
            SetFieldVisible("ThenLabelName", _actionThen == EIfFunctionAction.Jump && _thenJumpType == EIFFunctionJumpType.Label);
            SetFieldVisible("MacroNumberThen", _actionThen != EIfFunctionAction.Jump);
            SetFieldVisible("ElseJumpType", _actionElse == EIfFunctionAction.Jump);
            SetFieldVisible("ElseInstructionNumber", _actionElse == EIfFunctionAction.Jump && _elseJumpType == EIFFunctionJumpType.Instruction);
            SetFieldVisible("ElseLabelName", _actionElse == EIfFunctionAction.Jump && _elseJumpType == EIFFunctionJumpType.Label);
            SetFieldVisible("MacroNumberElse", _actionElse != EIfFunctionAction.Jump);
            // Skipped during construction and copying; afterwards the host rebuilds the field
            // editor from the attributes just set.
            if (_bDelegateActive)
                Delegate();
        }

        /// <summary>
        /// The lookup goes through the type's property descriptors, not this instance's. The
        /// property must exist and carry a DisplayAttribute, otherwise the cast or the indexer
        /// result is null and this throws.
        /// </summary>
        private void SetFieldVisible(string sPropertyName, bool bVisible)
        {
            ((DisplayAttribute)TypeDescriptor.GetProperties(this.GetType())[sPropertyName].Attributes[typeof(DisplayAttribute)]).AutoGenerateField = bVisible;
        }
    }
}
