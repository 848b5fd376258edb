/*
 * Models a force step of a composed motion program and turns its settings into a macro of
 * controller instructions. Property setters store values and raise change notifications. Assigning
 * TargetForceMethod also shows or hides input fields in a generated editor, then calls the
 * Delegate so a listener can react. getMacroCode reads the current fields, looks up a register
 * object on the controller when the target comes from a variable, and recomputes Size as it
 * appends instructions. The _bDelegateActive flag keeps the Delegate silent while either
 * constructor assigns its starting values.
 */
using System;
using System.ComponentModel.DataAnnotations;
using MCManager.Models;

namespace MCComposer.Models
{
    public class ForceFunction : ComposerFunction, IComposerFunction
    {
        /// <summary>
        /// Callback that SetFieldVisible invokes after a visibility change while _bDelegateActive
        /// is true; it is also exposed through the Delegate property.
        /// </summary>
        private OnChangedValuesDelegate _changedValuesDelegate;
        private bool _bIsActive;
        private UInt16 _u16Size;
        private string _sComment;
        private UInt16 _u16Instruction;
        private string _sLabel;
        
        /// <summary>
        /// Hidden from generated fields; the copy constructor reads it so the copy refers to the
        /// same controller object.
        /// </summary>
        [Display(AutoGenerateField = false)]
        public MotionController SelectedController
        {
            get { return _myMC; }
        }

        /// <summary>
        /// Selects between the constant target (_sTargetForce) and a controller register
        /// (_registerForceIndex/_registerForceSubIndex) in getMacroCode, GetDescription and field
        /// visibility.
        /// </summary>
        private EForceFunctionTargetForce _targetForceMethod;
        private string _sTargetForce;
        private string _registerForceIndex;
        private string _registerForceSubIndex;
        private EForceFunctionWaitMode _waitMode;

        /// <summary>
        /// Subscribing throws NotSupportedException and unsubscribing does nothing; listeners are
        /// reached through OnPropertyChanged and the Delegate instead.
        /// </summary>
        public event EventHandler FunctionFieldsChanged
        {
            add { throw new NotSupportedException(); }
            remove { }
        }

        /// <summary>
        /// False from the start of construction until the last statement of each constructor, so
        /// visibility changes made by setters during construction never call the Delegate.
        /// </summary>
        private bool _bDelegateActive;
        
        private MotionController _myMC;

        /// <summary>
        /// The defaults describe a constant target of "0" that waits until reached. getMacroCode
        /// runs once so Size already holds 4 afterwards: one value instruction plus three fixed
        /// ones. Its controller lookup is not reached, because the default method is Constant.
        /// </summary>
        public ForceFunction(OnChangedValuesDelegate valuesDelegate, MotionController mc)
        {
            _changedValuesDelegate = valuesDelegate;
            _myMC = mc;

            Active = true;
            Label = "";
            TargetForceMethod = EForceFunctionTargetForce.Constant;
            TargetForceConstant = "0";
            RegisterForceIndex = "0x606C";
            RegisterForceSubIndex = "0x00";
            WaitMode = EForceFunctionWaitMode.TargetReached;
                    
            getMacroCode();

            _bDelegateActive = true;
        }

        /// <summary>
        /// Any failure, including an origin that is not a ForceFunction and fails the cast, is
        /// replaced by a generic exception, so the underlying exception's type and message do not
        /// reach the caller.
        /// </summary>
        public ForceFunction(IComposerFunction origin_func)
        {
            try
            {
                _myMC = ((ForceFunction)origin_func).SelectedController;
                Active = ((ForceFunction)origin_func).Active;
                // Delegate calls stay off until the end, as in the other constructor.
                Delegate = ((ForceFunction)origin_func).Delegate;
                // Size is copied rather than recomputed, so it matches the origin's last
                // getMacroCode run.
                Size = ((ForceFunction)origin_func).Size;
                Comment = ((ForceFunction)origin_func).Comment;

                Label = ((ForceFunction)origin_func).Label;
                TargetForceMethod = ((ForceFunction)origin_func).TargetForceMethod;
                TargetForceConstant = ((ForceFunction)origin_func).TargetForceConstant;
                RegisterForceIndex = ((ForceFunction)origin_func).RegisterForceIndex;
                RegisterForceSubIndex = ((ForceFunction)origin_func).RegisterForceSubIndex;
                WaitMode = ((ForceFunction)origin_func).WaitMode;
                _bDelegateActive = true;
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
            get { return "Force Function"; }
        }

        [Display(AutoGenerateField = false)]
        public string Description
        {
            get { return GetDescription(); }
        }

        [Display(AutoGenerateField = false)]
        public EFunctionType Type
        {
            get { return EFunctionType.Force; }
        }

        [Display(AutoGenerateField = false)]
        public string TypeString
        {
            get
            {
                string strDescription = Type.ToString();
                // Finds the enum member of the same name so its DescriptionAttribute text can
                // replace the plain name; with no attribute the ToString name is returned.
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

        [Display(Name = "Target Force", Order = 1)]
        public EForceFunctionTargetForce TargetForceMethod
        {
            get
            {
                return _targetForceMethod;
            }

            set
            {
                _targetForceMethod = value;
                // Runs on every assignment, even of an unchanged value, which
                // RefreshFieldsVisibility relies on.
                SetFieldsVisibilityByTargetCondition(value);
                OnPropertyChanged("TargetForceMethod");
                // The Description text depends on the method, so it is announced as changed too.
                OnPropertyChanged("Description");
            }
        }

        [Display(Name = "Target Force Value (‰r)", Order = 2)]
        public string TargetForceConstant
        {
            get { return _sTargetForce; }
            set
            {
                _sTargetForce = value;
                OnPropertyChanged("TargetForceConstant");
                OnPropertyChanged("Description");
            }
        }
        
        [Display(Name = "Variable Index", Order = 3)]
        public string RegisterForceIndex
        {
            get { return _registerForceIndex; }
            set
            {
                _registerForceIndex = value;
                OnPropertyChanged("RegisterForceIndex");
            }
        }

        [Display(Name = "Variable SubIndex", Order = 4)]
        public string RegisterForceSubIndex
        {
            get { return _registerForceSubIndex; }
            set
            {
                _registerForceSubIndex = value;
                OnPropertyChanged("RegisterForceSubIndex");
            }
        }

        [Display(Name = "Wait Mode", Order = 6)]
        public EForceFunctionWaitMode WaitMode
        {
            get { return _waitMode; }
            set
            {
                _waitMode = value;
                OnPropertyChanged("WaitMode");
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Builds a new macro from the current fields on each call; Size is updated as a side
        /// effect, and the Variable path throws when the register is unknown.
        /// </summary>
        public EmclMacro getMacroCode()
        {
            EmclMacro auxMacro = new EmclMacro();
            Int32 i32Value;
            UInt64 u64Aux;

            // Reset so repeated calls count from zero. Size ends as the number of appended
            // instructions excluding the leading comment entry: 4 for Constant, 5 for Variable.
            Size = 0;

            // This entry has empty address fields and carries only the Comment text; it is not
            // counted in Size.
            auxMacro.Instructions.Add(new MacroInstruction("", "", "", Comment));

            if (_targetForceMethod == EForceFunctionTargetForce.Constant)
            {
                i32Value = DataConverter.getNumericValue32(_sTargetForce);

                // Example: if getNumericValue32 yields -1, the cast to UInt32 gives 0xFFFFFFFF
                // without sign extension, so u64Aux becomes 0x00607120FFFFFFFF. A value of 0
                // leaves the fixed pattern 0x0060712000000000 unchanged.
                u64Aux = 0x0060712000000000UL | ((UInt32)i32Value & 0xFFFFFFFF);
                // u64Aux.ToString() passes the value as decimal text, while the fixed instructions
                // below are written as hex literals.
                auxMacro.Instructions.Add(new MacroInstruction("0x2c05", "0x03", u64Aux.ToString(), "Set Target Torque"));

                Size++;
            }
            else
            {
                UInt64 u64Dev;
                UInt64 u64Index;
                u64Index = DataConverter.getNumericValueU32(_registerForceIndex);
                u64Dev = DataConverter.getNumericValueU32(_registerForceSubIndex);

                // The register must exist in the controller's object list; otherwise a bare
                // Exception ends generation before any register instruction is added.
                if (_myMC.getObjectByIndex(_registerForceIndex, _registerForceSubIndex) == null) throw new Exception();

                // The subindex is shifted to start at bit 16 and the index fills the low 16 bits.
                // With index 0x606C and subindex 0x01, u64Aux is 0x162C01400001606C. An index
                // wider than 16 bits would overlap the subindex bits.
                u64Dev = DataConverter.getNumericValueU64(_registerForceSubIndex) << 16;
                u64Index = DataConverter.getNumericValueU64(_registerForceIndex);

                u64Aux = 0x162C014000000000UL | u64Dev | u64Index;

                auxMacro.Instructions.Add(new MacroInstruction("0x2c05", "0x03", u64Aux.ToString(), "Write register to Acc"));

                auxMacro.Instructions.Add(new MacroInstruction("0x2c05", "0x03", "0x152C014000006071", "Write Acc to Target Torque"));

                Size += 2;
            }

            // These three instructions follow either target path in this order and account for the
            // final Size += 3.
            auxMacro.Instructions.Add(new MacroInstruction("0x2c05", "0x03", "0x602C004000000002", "Call to Torque Function"));

            // Any wait mode other than TargetReached selects the no-wait parameter.
            if (_waitMode == EForceFunctionWaitMode.TargetReached)
            {
                auxMacro.Instructions.Add(new MacroInstruction("0x2c05", "0x03", "0x622C004000000000", "Torque Parameter = Mode Wait Reached"));
            }
            else
            {
                auxMacro.Instructions.Add(new MacroInstruction("0x2c05", "0x03", "0x622C004000000001", "Torque Parameter = Mode None Wait"));
            }

            auxMacro.Instructions.Add(new MacroInstruction("0x2c05", "0x03", "0x12C04400000003D", "Call to BIOS"));

            Size += 3;

            return auxMacro;
        }

        public void RefreshFieldsVisibility()
        {
            // The self-assignment reruns the TargetForceMethod setter. This reapplies field
            // visibility and re-raises its change notifications without altering the value.
            TargetForceMethod = TargetForceMethod;
        }

        private string GetDescription()
        {
            // Example: Variable with index "0x606C" and subindex "0x00" yields "Target Force:
            // 0x606C-0x00"; a method outside the two handled values yields an empty string.
            string description = "";

            if (_targetForceMethod == EForceFunctionTargetForce.Constant)
            {
                description = "Target Force: " + TargetForceConstant.ToString();
            }
            else if(TargetForceMethod == EForceFunctionTargetForce.Variable)
            {
                description = "Target Force: " + RegisterForceIndex + "-" + RegisterForceSubIndex;
            }

            return description;
        }

        /// <summary>
        /// The DisplayAttribute is looked up through TypeDescriptor by the class type rather than
        /// by this instance. After updating it, the method calls Delegate unless calls are
        /// suppressed.
        /// </summary>
        private void SetFieldVisible(string sPropertyName, bool bVisible)
        {
            (System.ComponentModel.TypeDescriptor.GetProperties(this.GetType())[sPropertyName].Attributes[typeof(DisplayAttribute)] as DisplayAttribute).AutoGenerateField = bVisible;

            if(_bDelegateActive)
            {
                Delegate();
            }
        }

        /// <summary>
        /// Constant shows TargetForceConstant and hides the register fields; Variable shows
        /// RegisterForceIndex and RegisterForceSubIndex and hides the constant.
        /// </summary>
        private void SetFieldsVisibilityByTargetCondition(EForceFunctionTargetForce targetCondition)
        {
            bool bConstantVisibility = false;
            bool bVariableVisibility = false;

            // A value other than Constant or Variable leaves both flags false and hides all three
            // fields.
            switch (targetCondition)
            {
                case EForceFunctionTargetForce.Constant:
                    bConstantVisibility = true;
                    bVariableVisibility = false;

                    break;
                case EForceFunctionTargetForce.Variable:
                    bConstantVisibility = false;
                    bVariableVisibility = true;

                    break;
            }

            // Delegate calls are suppressed for the first two updates and restored before the
            // last. The listener is then notified once, after all three attributes hold their new
            // state, and not at all while the constructors run.
            bool bDelegateActive = _bDelegateActive;
            _bDelegateActive = false;

            SetFieldVisible("TargetForceConstant", bConstantVisibility);
            SetFieldVisible("RegisterForceIndex", bVariableVisibility);

            _bDelegateActive = bDelegateActive;
            SetFieldVisible("RegisterForceSubIndex", bVariableVisibility);
        }
    }
}
