/*
 * Builds the macro block for a motor on/off step and exposes the step's fields to a property
 * editor through change notices. The constructor sets defaults and runs getMacroCode once so Size
 * holds its block length of 3, while the copy constructor copies Size instead of rebuilding it.
 * Position is the only editable field, and it feeds both Description and the parameter line of the
 * generated block. This type never touches DisplayAttribute visibility, never calls its delegate,
 * and throws when anything subscribes to FunctionFieldsChanged.
 */
using MCManager.Models;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace MCComposer.Models
{
    /// <summary>
    /// Program step that switches the motor on or off; its field visibility never changes.
    /// </summary>
    public class MotorFunction: ComposerFunction, IComposerFunction
    {

        /// <summary>
        /// Stored and copied so the step carries the editor's callback, but nothing in this type
        /// calls it.
        /// </summary>
        private OnChangedValuesDelegate _changedValuesDelegate;
        private bool _bIsActive;
        private ushort _u16Size;
        private string _sComment;
        private ushort _u16Instruction;
        private string _sLabel;

        /// <summary>
        /// Read by Description and by the branch in getMacroCode that picks the parameter line.
        /// </summary>
        private EMotorPosition _position;

        /* Not supported event */
        public new event System.EventHandler FunctionFieldsChanged
        {
            // Adding a handler always throws NotSupportedException, so code that subscribes to
            // every step's FunctionFieldsChanged must leave this type out; removing a handler is
            // accepted and does nothing.
            add
            {
                throw new System.NotSupportedException();
            }
            remove { }
        }

        public MotorFunction(OnChangedValuesDelegate valuesDelegate)
        {            
            _changedValuesDelegate = valuesDelegate;
            Active      = true;
            Label       = "";
            // The Position setter only raises change notices, so setting it here has no other
            // effect.
            Position    = EMotorPosition.On;
            // Called only to set Size to 3; the returned block is discarded.
            getMacroCode();
        }

        /// <summary>
        /// Copy constructor; throws if origin_func is not a MacroFunction-like MotorFunction
        /// mismatch, i.e. any other type.
        /// </summary>
        public MotorFunction(IComposerFunction origin_func)
        {
            try
            {
                // Each of these setters only stores the value and raises a change notice, so their
                // order does not matter; Size is copied rather than recomputed by getMacroCode.
                Active      = ((MotorFunction)origin_func).Active;
                Delegate    = ((MotorFunction)origin_func).Delegate;
                Comment     = ((MotorFunction)origin_func).Comment;
                Label       = ((MotorFunction)origin_func).Label;
                Size        = ((MotorFunction)origin_func).Size;
                Position    = ((MotorFunction)origin_func).Position;
            }
            catch (Exception e)
            {
                // The caught exception is not kept, whether it came from the cast for another
                // function type or from a null origin_func at the first member access.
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
                return "Motor Function";
            }
        }

        [Display(AutoGenerateField = false)]
        public string Description
        {
            get
            {
                // Uses the enum member name, e.g. "Motor: On".
                return "Motor: " + this.Position.ToString();
            }
        }

        [Display(AutoGenerateField = false)]
        public EFunctionType Type { get { return EFunctionType.Motor; } }

        [Display(AutoGenerateField = false)]
        public string TypeString
        {
            get
            {
                var descr = Type.ToString();
                // Reads a Description attribute on the Motor member of EFunctionType if it has
                // one; otherwise the member name "Motor" is returned.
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

        [Display(Name = "Motor", Order = 1)]
        public EMotorPosition Position
        {
            get
            {
                return _position;
            }
            set
            {
                _position = value;
                OnPropertyChanged("Position");
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Always emits three instructions after the comment line: an axis call, an on or off
        /// parameter, and a BIOS call, so Size is 3. Only the parameter line depends on Position.
        /// </summary>
        public EmclMacro getMacroCode()
        {
            var mac = new EmclMacro();           
            mac.Instructions.Add(new MacroInstruction("", "", "",_sComment));

            mac.Instructions.Add(new MacroInstruction("0x2c05", "0x03", "0x602C004000000001", "Call to Axis Function"));
            // Every Position other than On takes the OFF branch, including any other value of the
            // enum.
            if (this._position == EMotorPosition.On)
                mac.Instructions.Add(new MacroInstruction("0x2c05", "0x03", "0x622C004000000001", "Axis Parameter: ON"));
            else
                mac.Instructions.Add(new MacroInstruction("0x2c05", "0x03", "0x622C004000000000", "Axis Parameter: OFF"));
            mac.Instructions.Add(new MacroInstruction("0x2c05", "0x03", "0x12C04400000003D", "Call to BIOS"));
            // Fixed at 3 whichever Position branch ran, since each branch adds exactly one line.
            this.Size = 3;

            return mac;
        }

        /// <summary>
        /// Has nothing to reapply, so it raises no change notices, unlike the versions in the other
        /// step types that re-run a setter.
        /// </summary>
        public void RefreshFieldsVisibility()
        {            
        }
    }
}
