/*
 * Models one controller macro in the editor. It keeps an ordered list of function blocks within a
 * 128-byte budget, stores a snapshot in a caretaker after each edit so the list can be undone or
 * redone, checks the references held by jump, macro and if blocks, and turns the active blocks
 * into controller instructions. The list, the MemoryInfo totals and the instruction numbers
 * written into each block are shared by all of these steps. After any edit, UpdateMemoryUsage must
 * run before the capacity check in addFunction, the instruction matching in CheckMacroErrors and
 * the offsets in getMacroCode can be relied on.
 */
using MCManager.Models;
using System;
using Telerik.Windows.Controls;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;


namespace MCComposer.Models
{
    /// <summary>
    /// Editor model of one controller macro: an ordered list of functions limited to 128 bytes,
    /// with undo/redo snapshots and conversion to controller instruction code.
    /// </summary>
    public class ComposerMacro : ViewModelBase
    {
        /// <summary>
        /// Set once by the constructor through the private setter; ComposerFile creates macros 0 to
        /// 59, looks them up in GetMacro, and getMacroCode writes this number in hex into the
        /// header.
        /// </summary>
        private ushort _u16Number;
        private String _sDescription;
        /// <summary>
        /// UsedMemory here feeds the 128-byte check in addFunction and is added into the file
        /// totals by ComposerFile.RecalcMemoryUsage.
        /// </summary>
        private MemoryInfo _memoryInfo;
        /// <summary>
        /// List order sets the instruction numbers and the byte offsets of jump targets, so
        /// reordering blocks changes the generated code.
        /// </summary>
        private ObservableCollection<IComposerFunction> _functions;
        /// <summary>
        /// Holds the undo and redo snapshots; ComposerFileManager.ClearFile empties it through
        /// ClearMemento before it clears the list.
        /// </summary>
        private ComposerMacroCaretaker _caretaker;

        /// <summary>
        /// Forwarded from the field changes of subscribed jump, macro and if blocks; listeners are
        /// not told which block changed.
        /// </summary>
        public event EventHandler MacroFunctionsChanged;

        public ComposerMacro(ushort u16Number, String sDescription)
        {
            // The private Number setter raises PropertyChanged even during construction, before
            // anything can be bound.
            Number = u16Number;
            Description = sDescription;
            _functions = new ObservableCollection<IComposerFunction>();
            _caretaker = new ComposerMacroCaretaker();

            // Must run before any addFunction call, because addFunction reads
            // _memoryInfo.UsedMemory without a null check; this sets 0 used and 128 free.
            InitMemoryUsage();
        }

        public ushort Number
        {
            get { return _u16Number; }
            private set
            {
                _u16Number = value;
                OnPropertyChanged("Number");
            }
        }

        public String Description
        {
            get { return _sDescription; }
            set
            {
                _sDescription = value;
                OnPropertyChanged("Description");
            }
        }

        public MemoryInfo Memory
        {
            get { return _memoryInfo; }
            set
            {
                _memoryInfo = value;
                OnPropertyChanged("Memory");
            }
        }

        /// <summary>
        /// The setter neither subscribes the new blocks nor recounts memory; UnDo and ReDo call
        /// SubscribeFunctions themselves after using it.
        /// </summary>
        public ObservableCollection<IComposerFunction> Functions
        {
            get { return _functions; }
            set
            {
                _functions = value;
                OnPropertyChanged("Functions");
            }
        }

        public int UndoSize
        {
            get { return _caretaker.UndoSize; }
        }

        public int RedoSize
        {
            get { return _caretaker.RedoSize; }
        }

        /// <summary>
        /// Called after each successful add, after DeleteFunctions, and after deleteAllFunctions
        /// when the list was not empty, so each of these edits stores one step.
        /// </summary>
        internal void CreateUnDo()
        {
            _caretaker.AddUndoMemento(new ComposerMacroMemento(_functions));
        }

        public void ReDo()
        {
            // Assigning through the setter raises PropertyChanged for Functions, so bound views
            // switch to the restored list. Memory totals and instruction numbers are not recounted
            // here; call UpdateMemoryUsage before relying on them.
            Functions = _caretaker.GetRedoMemento().Functions;
            SubscribeFunctions();
        }

        public void UnDo()
        {
            // Same as ReDo but takes the snapshot from the undo side of the caretaker, and
            // likewise leaves memory totals as they were.
            Functions = _caretaker.GetUndoMemento().Functions;
            SubscribeFunctions();
        }

        /// <summary>
        /// The restored blocks are new copies: the jump, macro and if blocks among them forward
        /// their field changes again, as addFunction subscribes them.
        /// </summary>
        private void SubscribeFunctions()
        {
            // Only the blocks now in _functions are subscribed; handlers attached to blocks of the
            // replaced list are not touched.
            foreach (IComposerFunction function in _functions)
            {
                if (function.Type == EFunctionType.Jump || function.Type == EFunctionType.Macro || function.Type == EFunctionType.If)
                    function.FunctionFieldsChanged += FunctionFieldsChanged;
            }
        }

        /// <summary>
        /// A null currentFunction appends the block at the end. MoveMacroFunctions uses this, so
        /// copied blocks keep their source order.
        /// </summary>
        internal void addFunction(IComposerFunction newFunction, IComposerFunction currentFunction)
        {
            // If the list was set to null through the Functions setter, it is rebuilt so the add
            // can go ahead.
            if (_functions == null)
            {
                _functions = new ObservableCollection<IComposerFunction>();
            }

            // A function is accepted only if the used bytes plus its size stay within 128; for
            // example with 120 used, an 8-byte function fits but a 9-byte one throws. UsedMemory
            // is only as current as the last UpdateMemoryUsage call.
            if (_memoryInfo.UsedMemory + newFunction.Size <= 128)
            {
                if (currentFunction == null)
                {
                    _functions.Add(newFunction);
                }
                else
                {
                    // An empty list has nothing to insert after, so the new block becomes the
                    // first even when a current block was given.
                    if (_functions.Count == 0)
                    {
                        _functions.Add(newFunction);
                    }
                    else
                    {
                        // Inserts right after currentFunction; if it is not in the list, the new
                        // function goes to the end instead of being dropped.
                        bool bFunctionAdded = false;
                        int iCount = 0;
                        // The match is by reference, not by content. Example: with A, B, C and
                        // currentFunction B, the index is 1, so the new block goes to 2, giving A,
                        // B, new, C.
                        foreach (IComposerFunction mcFunction in _functions)
                        {
                            if (mcFunction == currentFunction)
                            {
                                // Changing the collection inside foreach is only safe because the
                                // break follows at once; going on with the loop would make the
                                // enumerator throw.
                                _functions.Insert(iCount + 1, newFunction);
                                bFunctionAdded = true;
                                break;
                            }
                            iCount++;
                        }

                        if (!bFunctionAdded)
                        {
                            _functions.Add(newFunction);
                        }
                    }
                }
                // The snapshot is taken after the change, so each undo step holds the state
                // following an edit.
                CreateUnDo();
                // Only jump, macro and if functions forward field changes, because only they hold
                // references that CheckMacroErrors must revisit.
                if (newFunction is JumpFunction)
                {
                    // Each branch returns right after subscribing; any other kind of block falls
                    // through to the final return without a handler.
                    newFunction.FunctionFieldsChanged += FunctionFieldsChanged;
                    return;
                }
                if (newFunction is MacroFunction)
                {
                    newFunction.FunctionFieldsChanged += FunctionFieldsChanged;
                    return;
                }
                if (newFunction is IfFunction)
                {
                    newFunction.FunctionFieldsChanged += FunctionFieldsChanged;
                    return;
                }
            }
            else
            {
                // Nothing is added or snapshotted when the macro is full; the caller gets the
                // exception.
                throw new Exception("Not enought macro space");
            }
            // Reached after a successful add of a block that is not a jump, macro or if block.
            return;
        }

        /// <summary>
        /// Raises MacroFunctionsChanged with no sender or args.
        /// </summary>
        public void FunctionFieldsChanged(object sender, EventArgs e)
        {
            // The null-conditional call makes this do nothing when there are no listeners.
            MacroFunctionsChanged?.Invoke(null, null);
        }

        /// <summary>
        /// Recomputes the Error of every jump, macro and if function against the current list;
        /// other function types are left untouched.
        /// </summary>
        public void CheckMacroErrors()
        {
            // Results are written into each block's Error and nothing is returned. Instruction
            // matches use the numbers from the last UpdateMemoryUsage.
            foreach (IComposerFunction function in _functions)
            {
                CheckInstrunctionErrors(function);
            }
        }

        private void CheckInstrunctionErrors(IComposerFunction function)
        {
            if (function is JumpFunction)
            {
                JumpFunction jumpFunction = (JumpFunction)function;

                // Any JumpType other than Instruction is checked as a label.
                if (jumpFunction.JumpType == EJumpFunctionType.Instruction)
                {
                    bool bInstrExist = false;
                    // The scan does not stop at the first match; a single match anywhere is
                    // enough.
                    for (int iCount = 0; iCount < _functions.Count; iCount++)
                    {
                        // After UpdateMemoryUsage every inactive block holds Instruction 0, so a
                        // jump to instruction 0 also matches whenever an inactive block exists.
                        if (_functions[iCount].Instruction == jumpFunction.InstructionNumber)
                        {
                            bInstrExist = true;
                        }
                    }
                    if (!bInstrExist)
                    {
                        jumpFunction.Error = InstructionFormatError.InvalidInstruction;
                    }
                    else
                    {
                        jumpFunction.Error = InstructionFormatError.NoError;
                    }
                }
                else
                {
                    bool bLabelExist = false;
                    for (int iCount = 0; iCount < _functions.Count; iCount++)
                    {
                        // Label.Equals throws if any function in the list has a null Label.
                        if (_functions[iCount].Label.Equals(jumpFunction.LabelName))
                        {
                            bLabelExist = true;
                        }
                    }
                    if (!bLabelExist)
                    {
                        jumpFunction.Error = InstructionFormatError.InvalidLabel;
                    }
                    else
                    {
                        jumpFunction.Error = InstructionFormatError.NoError;
                    }
                }
            }
            else if (function is MacroFunction)
            {
                MacroFunction macroFunction = (MacroFunction)function;

                // Only Call and Jump name another macro; any other action is reset to NoError
                // without checking MacroNumber.
                if (macroFunction.Action == EMacroFunctionAction.Call ||
                    macroFunction.Action == EMacroFunctionAction.Jump)
                {
                    // Macro numbers 0 to 59 match the 60 macros each file creates.
                    if (macroFunction.MacroNumber >= 0 && macroFunction.MacroNumber <= 59)
                    {
                        macroFunction.Error = InstructionFormatError.NoError;
                    }
                    else
                    {
                        macroFunction.Error = InstructionFormatError.MacroFunctionInvalidMacroNumber;
                    }
                }
                else
                {
                    macroFunction.Error = InstructionFormatError.NoError;
                }
            }
            else if (function is IfFunction)
            {
                // THEN is checked first. ELSE is checked only while Error is NoError, so when both
                // branches fail, the THEN error is the one kept.
                IfFunction ifFunction = (IfFunction)function;

                // Assign error check for THEN action
                if (ifFunction.ActionThen == EIfFunctionAction.Jump)
                {
                    // When ThenJumpType is neither Instruction nor Label, this part leaves Error
                    // as it was.
                    if (ifFunction.ThenJumpType == EIFFunctionJumpType.Instruction)
                    {
                        bool bInstrExist = false;
                        for (int iCount = 0; iCount < _functions.Count; iCount++)
                        {
                            if (_functions[iCount].Instruction == ifFunction.ThenInstructionNumber)
                            {
                                bInstrExist = true;
                            }
                        }
                        if (!bInstrExist)
                        {
                            ifFunction.Error = InstructionFormatError.IfFunctionThenInvalidInstruction;
                        }
                        else
                        {
                            ifFunction.Error = InstructionFormatError.NoError;
                        }
                    }
                    else if (ifFunction.ThenJumpType == EIFFunctionJumpType.Label)
                    {
                        bool bLabelExist = false;
                        for (int iCount = 0; iCount < _functions.Count; iCount++)
                        {
                            if (_functions[iCount].Label.Equals(ifFunction.ThenLabelName))
                            {
                                bLabelExist = true;
                            }
                        }
                        if (!bLabelExist)
                        {
                            ifFunction.Error = InstructionFormatError.IfFunctionThenInvalidLabel;
                        }
                        else
                        {
                            ifFunction.Error = InstructionFormatError.NoError;
                        }
                    }
                }
                else if (ifFunction.ActionThen == EIfFunctionAction.Macro ||
                    ifFunction.ActionThen == EIfFunctionAction.MacroJump)
                {
                    // A non-numeric or empty macro number is reported as an invalid macro number.
                    int iMacroNumber;
                    // Example: "7" gives NoError, while "60", "-1" or "abc" give
                    // IfFunctionThenInvalidMacroNumber.
                    if (Int32.TryParse(ifFunction.MacroNumberThen, out iMacroNumber) && iMacroNumber >= 0 && iMacroNumber <= 59)
                    {
                        ifFunction.Error = InstructionFormatError.NoError;
                    }
                    else
                    {
                        ifFunction.Error = InstructionFormatError.IfFunctionThenInvalidMacroNumber;
                    }
                }

                // Assign error check for ELSE action
                if (ifFunction.ActionElse == EIfFunctionAction.Jump && ifFunction.Error == InstructionFormatError.NoError)
                {
                    // Works like the THEN checks but uses the ELSE target fields and the ELSE
                    // error codes.
                    if (ifFunction.ElseJumpType == EIFFunctionJumpType.Instruction)
                    {
                        bool bInstrExist = false;
                        for (int iCount = 0; iCount < _functions.Count; iCount++)
                        {
                            if (_functions[iCount].Instruction == ifFunction.ElseInstructionNumber)
                            {
                                bInstrExist = true;
                            }
                        }
                        if (!bInstrExist)
                        {
                            ifFunction.Error = InstructionFormatError.IfFunctionElseInvalidInstruction;
                        }
                        else
                        {
                            ifFunction.Error = InstructionFormatError.NoError;
                        }
                    }
                    else if (ifFunction.ElseJumpType == EIFFunctionJumpType.Label)
                    {
                        bool bLabelExist = false;
                        for (int iCount = 0; iCount < _functions.Count; iCount++)
                        {
                            if (_functions[iCount].Label.Equals(ifFunction.ElseLabelName))
                            {
                                bLabelExist = true;
                            }
                        }
                        if (!bLabelExist)
                        {
                            ifFunction.Error = InstructionFormatError.IfFunctionElseInvalidLabel;
                        }
                        else
                        {
                            ifFunction.Error = InstructionFormatError.NoError;
                        }
                    }
                }
                else if ((ifFunction.ActionElse == EIfFunctionAction.Macro ||
                    ifFunction.ActionElse == EIfFunctionAction.MacroJump) && ifFunction.Error == InstructionFormatError.NoError)
                {
                    int iMacroNumber;
                    // Same 0 to 59 range as THEN; for example "59" passes and "60" fails.
                    if (Int32.TryParse(ifFunction.MacroNumberElse, out iMacroNumber) && iMacroNumber >= 0 && iMacroNumber <= 59)
                    {
                        ifFunction.Error = InstructionFormatError.NoError;
                    }
                    else
                    {
                        ifFunction.Error = InstructionFormatError.IfFunctionElseInvalidMacroNumber;
                    }
                }
            }
        }

        /// <summary>
        /// Copies a function through the copy constructor of its concrete type; a type not listed
        /// throws.
        /// </summary>
        internal IComposerFunction createDuplicateFunction(IComposerFunction origin_func)
        {
            switch (origin_func.Type)
            {
                case EFunctionType.Oscillation:
                    return new OscillationFunction(origin_func);
                case EFunctionType.Force:
                    return new ForceFunction(origin_func);
                case EFunctionType.GetVariable:
                    return new GetVariableFunction(origin_func);
                case EFunctionType.Homing:
                    return new HomingFunction(origin_func);
                case EFunctionType.If:
                    return new IfFunction(origin_func);
                case EFunctionType.Macro:
                    return new MacroFunction(origin_func);
                case EFunctionType.Motor:
                    return new MotorFunction(origin_func);
                case EFunctionType.Position:
                    return new PositionFunction(origin_func);
                case EFunctionType.SetOutput:
                    return new SetOutputFunction(origin_func);
                case EFunctionType.SetVariable:
                    return new SetVariableFunction(origin_func);
                case EFunctionType.Velocity:
                    return new VelocityFunction(origin_func);
                case EFunctionType.Wait:
                    return new WaitFunction(origin_func);
                case EFunctionType.ProfilePosition:
                    return new ProfilePositionFunction(origin_func);
                case EFunctionType.ProfileVelocity:
                    return new ProfileVelocityFunction(origin_func);
                case EFunctionType.ProfileForce:
                    return new ProfileForceFuncion(origin_func);
                case EFunctionType.Stop:
                    return new StopFunction(origin_func);
                case EFunctionType.Jump:
                    return new JumpFunction(origin_func);
                default:
                    throw new Exception("Undefined function type");
            }
        }

        /// <summary>
        /// Removes the selected items that belong to this macro and detaches their Delegate; items
        /// not found are skipped.
        /// </summary>
        internal void DeleteFunctions(ObservableCollection<Object> deleteFunctions)
        {
            // With a null or empty list nothing is removed and no snapshot is taken.
            if (_functions != null)
            {
                if (_functions.Count > 0)
                {
                    for (int iSelected = 0; iSelected < deleteFunctions.Count; iSelected++)
                    {
                        // A selected item that is not an IComposerFunction makes this cast throw
                        // InvalidCastException.
                        IComposerFunction function = (IComposerFunction)deleteFunctions.ElementAt(iSelected);
                        for (int iCount = 0; iCount < _functions.Count; iCount++)
                        {
                            if (function == _functions.ElementAt(iCount))
                            {
                                // The Delegate is detached before removal, as deleteAllFunctions
                                // and ComposerFileManager.ClearFile also do.
                                function.Delegate = null;
                                _functions.Remove(function);
                                // Stepping iSelected back makes the same index be read again,
                                // which assumes the removal also shrank deleteFunctions, as when
                                // it is a live selection of this list.
                                iSelected--;
                                break;
                            }
                        }
                    }

                    // A snapshot is taken even when no item matched.
                    CreateUnDo();
                }
            }
        }

        /// <summary>
        /// Empties the list with a single undo snapshot; a null or empty list is left alone with no
        /// snapshot. MoveMacroFunctions calls this on the target and, for a cut, on the source.
        /// </summary>
        internal void deleteAllFunctions()
        {
            if (_functions != null)
            {
                if (_functions.Count > 0)
                {
                    // Delegates are cleared during the enumeration and Clear runs after it,
                    // because clearing inside the foreach would make the enumerator throw.
                    foreach(IComposerFunction function in _functions)
                    {
                        function.Delegate = null;
                    }
                    _functions.Clear();

                    CreateUnDo();
                }
            }
        }

        /// <summary>
        /// Builds the controller code: a header with the macro number, then the code of every
        /// active function, with jump targets turned into byte offsets from the start of the macro.
        /// </summary>
        internal EmclMacro getMacroCode()
        {
            // Both strings are set outside the try so the catch can report them; m_intruction
            // stays "0" if the failure happens before the first block.
            string m_function = Number.ToString();
            string m_intruction = "0";
            try
            {
                EmclMacro macroCode = new EmclMacro();
                // Header instruction carrying the macro number in hex; for macro 12 the value is
                // "0xC".
                macroCode.Instructions.Add(new MacroInstruction("0x2c05", "0x01", "0x" + Number.ToString("X")));

                // A byte counter, so past 255 it wraps to 0 in the default unchecked context.
                byte jumpInstructionNumber = 0;

                // Blocks are read in list order; inactive blocks produce no code and do not
                // advance the counter.
                foreach (IComposerFunction currFunction in Functions)
                {
                    m_intruction = currFunction.Name; 

                    if (currFunction.Active)
                    {
                        EmclMacro emclCode = null;

                        if(currFunction.Type == EFunctionType.Jump)
                        {
                            EJumpFunctionType type = ((JumpFunction)currFunction).JumpType;
                            if (type == EJumpFunctionType.Label)
                            {
                                string strLabel = (((JumpFunction)currFunction).LabelName);
                                // Offset of the label is the sum of Size of the active functions
                                // before it, as only those are emitted; for sizes 4, 6, 8 a label
                                // on the third function gives 10. With no match the offset is the
                                // total size.
                                uint counter = 0;
                                bool bFound = false;
                                foreach(IComposerFunction function in Functions)
                                {
                                    if (!function.Active) continue;
                                    if(function.Label == strLabel)
                                    {
                                        bFound = true;
                                        break;
                                    }
                                    counter += function.Size;
                                }

                                // The offset counts from the first active block; the header
                                // instruction added above is not included.
                                emclCode = ((JumpFunction)currFunction).getMacroCode(counter);
                            }
                            else if (type == EJumpFunctionType.Instruction)
                            {
                                uint instructionNumber = ((JumpFunction)currFunction).InstructionNumber;
                                         
                                // Example: active blocks numbered 0, 1, 2 with sizes 4, 6, 8; a
                                // jump to instruction 2 gives 10, and a number with no match gives
                                // the full 18.
                                uint byteCounter = 0;
                                // Instruction numbers come from UpdateMemoryUsage and count the
                                // active functions only; inactive ones all hold 0 and are skipped.
                                foreach (IComposerFunction function in Functions)
                                {
                                    if (!function.Active) continue;
                                    if(function.Instruction == instructionNumber)
                                    {
                                        break;
                                    }
                                    byteCounter += function.Size;
                                }

                                emclCode = ((JumpFunction)currFunction).getMacroCode(byteCounter);
                            }
                            else
                            {
                                // A JumpType other than Label or Instruction throws; the catch
                                // below rethrows it with the macro and block names.
                                throw new Exception();
                            }
                        }
                        else if(currFunction.Type == EFunctionType.If)
                        {
                            // A branch that does not jump keeps address 0.
                            uint ThenJumpDestAddress = 0;
                            uint ElseJumpDestAddress = 0;

                            // The THEN and ELSE targets are resolved separately, each with the
                            // same label or instruction scan that jump blocks use.
                            if (((IfFunction)currFunction).ActionThen == EIfFunctionAction.Jump)
                            {
                                EIFFunctionJumpType type = ((IfFunction)currFunction).ThenJumpType;
                                if (type == EIFFunctionJumpType.Label)
                                {
                                    string strLabel = (((IfFunction)currFunction).ThenLabelName);
                                    uint counter = 0;
                                    bool bFound = false;
                                    foreach (IComposerFunction function in Functions)
                                    {
                                        if (!function.Active) continue;
                                        if (function.Label == strLabel)
                                        {
                                            bFound = true;
                                            break;
                                        }
                                        counter += function.Size;
                                    }

                                    ThenJumpDestAddress = counter;
                                }
                                else if (type == EIFFunctionJumpType.Instruction)
                                {
                                    uint instructionNumber = ((IfFunction)currFunction).ThenInstructionNumber;

                                    uint byteCounter = 0;
                                    foreach (IComposerFunction function in Functions)
                                    {
                                        if (!function.Active) continue;
                                        if (function.Instruction == instructionNumber)
                                        {
                                            break;
                                        }
                                        byteCounter += function.Size;
                                    }

                                    ThenJumpDestAddress = byteCounter;
                                }
                                else
                                {
                                    // An unknown THEN jump type aborts code generation through the
                                    // catch below.
                                    throw new Exception();
                                }
                            }

                            if (((IfFunction)currFunction).ActionElse == EIfFunctionAction.Jump)
                            {
                                EIFFunctionJumpType type = ((IfFunction)currFunction).ElseJumpType;
                                if (type == EIFFunctionJumpType.Label)
                                {
                                    string strLabel = (((IfFunction)currFunction).ElseLabelName);
                                    uint counter = 0;
                                    bool bFound = false;
                                    foreach (IComposerFunction function in Functions)
                                    {
                                        if (!function.Active) continue;
                                        if (function.Label == strLabel)
                                        {
                                            bFound = true;
                                            break;
                                        }
                                        counter += function.Size;
                                    }

                                    ElseJumpDestAddress = counter;
                                }
                                else if (type == EIFFunctionJumpType.Instruction)
                                {
                                    uint instructionNumber = ((IfFunction)currFunction).ElseInstructionNumber;

                                    uint byteCounter = 0;
                                    foreach (IComposerFunction function in Functions)
                                    {
                                        if (!function.Active) continue;
                                        if (function.Instruction == instructionNumber)
                                        {
                                            break;
                                        }
                                        byteCounter += function.Size;
                                    }

                                    ElseJumpDestAddress = byteCounter;
                                }
                                else
                                {
                                    // An unknown ELSE jump type also aborts generation through the
                                    // catch below.
                                    throw new Exception();
                                }
                            }
                            // Both addresses are passed together; a branch that does not jump
                            // passes 0.
                            emclCode = ((IfFunction)currFunction).getMacroCode(ThenJumpDestAddress, ElseJumpDestAddress);
                        }
                        else
                        {
                            // Every other block builds its own code without any address input.
                            emclCode = currFunction.getMacroCode();
                        }
                        

                        // A block that returns null code adds nothing to the output and does not
                        // advance the counter.
                        if (emclCode != null)
                        {
                            foreach (MacroInstruction instruction in emclCode.Instructions)
                            {
                                // Every instruction with a non-empty Index is preceded by an
                                // instruction holding a running counter, numbered in output order
                                // across the whole macro.
                                if (instruction.Index != "")
                                {
                                    // The counter is written as a decimal string, unlike the hex
                                    // header; the first indexed instruction gets "0", the next
                                    // "1", across all blocks.
                                    macroCode.Instructions.Add(new MacroInstruction("0x2c05", "0x02", jumpInstructionNumber.ToString()));
                                    jumpInstructionNumber++;
                                }
                                // The block's own instruction always comes after any counter
                                // instruction added for it.
                                macroCode.Instructions.Add(instruction);
                            }
                        }
                    }
                }

                return (macroCode);
            }
            catch (Exception)
            {
                // Any failure in the try becomes this exception with no inner exception attached;
                // ComposerFile.RecalcMemoryUsage calls getMacroCode so that such a failure
                // surfaces there.
                throw new Exception("Error generating Macro code. Macro: " + m_function + ". Function: " + m_intruction);
            }
        }
        
        /// <summary>
        /// Recounts used and free bytes from active functions only and numbers them 0, 1, 2... in
        /// list order; inactive ones get 0. Jump checks and code generation rely on these numbers.
        /// </summary>
        internal void UpdateMemoryUsage()
        {
            // Resets to 0 used and 128 free, so the totals come only from this pass.
            InitMemoryUsage();
            if (_functions != null)
            {
                ushort instructionNumber = 0;

                // Example: active blocks of 8 and 12 bytes around an inactive 6-byte block give 20
                // used and 108 free; the instructions are numbered 0 and 1, and the inactive block
                // gets 0.
                foreach (IComposerFunction mcFunction in _functions)
                {
                    if (mcFunction.Active)
                    {
                        _memoryInfo.UsedMemory += mcFunction.Size;
                        _memoryInfo.FreeMemory -= mcFunction.Size;
                        mcFunction.Instruction = instructionNumber;
                        instructionNumber++;
                    }
                    else
                    {
                        mcFunction.Instruction = 0;
                    }
                }
                // Raised even though the list reference has not changed, so bindings read the list
                // again and show the new instruction numbers; it is not raised when the list is
                // null.
                OnPropertyChanged("Functions");
            }
        }
        
        public void ClearMemento()
        {
            // Drops all undo and redo snapshots; ComposerFileManager.ClearFile calls this before
            // it empties the list.
            _caretaker.ClearMemory();
        }

        /// <summary>
        /// Reuses the existing MemoryInfo so bindings to Memory stay attached; the macro budget is
        /// 128 bytes.
        /// </summary>
        private void InitMemoryUsage()
        {
            if (_memoryInfo == null)
            {
                _memoryInfo = new MemoryInfo();
            }
            _memoryInfo.UsedMemory = 0;
            _memoryInfo.FreeMemory = 128;
        }
    }
}
