/*
 * Builds a macro block that writes a profile acceleration and a profile deceleration to a motion
 * controller. The first constructor takes its defaults from the controller's objects 0x6083 and
 * 0x6084, and the copy constructor copies the field values from another instance of this block.
 * Each setter raises a property-change notification, and the two parameter setters also refresh
 * Description. getMacroCode packs each text value into a 64-bit word written through 0x2c05:03,
 * and it sets Size as it does so.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using MCManager.Models;

namespace MCComposer.Models
{
    /// <summary>
    /// Block that sets the velocity profile parameters; the defaults are the controller's current
    /// values.
    /// </summary>
    public class ProfileVelocityFunction : ComposerFunction, IComposerFunction
    {
        private OnChangedValuesDelegate _changedValuesDelegate;
        private bool _bIsActive;
        private UInt16 _u16Size;
        private string _sComment;
        private UInt16 _u16Instruction;
        private string _sLabel;
        private string _sProfileAcceleration;
        private string _sProfileDeceleration;

        /// <summary>
        /// Read for the defaults and exposed through SelectedController, so a copied block refers
        /// to the same controller object.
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

        /// <summary>
        /// mc must not be null, because its object values are read here for the defaults.
        /// </summary>
        public ProfileVelocityFunction(OnChangedValuesDelegate valuesDelegate, MotionController mc)
        {
            _changedValuesDelegate = valuesDelegate;
            _myMC = mc;
            Active = true;
            Label = "";
            // Both objects must exist on the controller. The values are stored as decimal text,
            // the same form the user types into the editor.
            ProfileAcceleration = DataConverter.getNumericValueU32(_myMC.getObjectByIndex("0x6083", "0x00").Value).ToString();
            ProfileDeceleration = DataConverter.getNumericValueU32(_myMC.getObjectByIndex("0x6084", "0x00").Value).ToString();
            // Called for its side effect: it sets Size.
            getMacroCode();
        }

        /// <summary>
        /// Copy constructor. A null or other origin fails on the cast and is rethrown as a generic
        /// "Unable to create function by copy" exception.
        /// </summary>
        public ProfileVelocityFunction(IComposerFunction origin_func)
        {
            try
            {
                ProfileVelocityFunction origin = (ProfileVelocityFunction)origin_func;
                // This is a reference assignment, so the copy and the origin share one
                // MotionController.
                _myMC = origin.SelectedController;
                Active = origin.Active;
                Delegate = origin.Delegate;
                // Size is copied rather than recomputed, because the copy constructor never calls
                // getMacroCode.
                Size = origin.Size;
                Comment = origin.Comment;
                Label = origin.Label;
                ProfileAcceleration = origin.ProfileAcceleration;
                ProfileDeceleration = origin.ProfileDeceleration;
            }
            catch (Exception)
            {
                // The original exception and its message are dropped, so callers only see this
                // generic message.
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
        public string Name { get { return "Profile Velocity Function"; } }

        [Display(AutoGenerateField = false)]
        public string Description { get { return "ProfileAcceleration: " + ProfileAcceleration + "; " + "ProfileDeceleration: " + ProfileDeceleration; } }

        [Display(AutoGenerateField = false)]
        public EFunctionType Type { get { return EFunctionType.ProfileVelocity; } }

        [Display(AutoGenerateField = false)]
        public string TypeString
        {
            get
            {
                // Reflection reads a DescriptionAttribute from the enum member. If the member has
                // none, the member name is returned instead.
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
        /// Only this property and ProfileDeceleration appear in the generated editor, in Order 1
        /// then 2. The text is parsed only when the macro is built.
        /// </summary>
        [Display(Name = "Profile Acceleration (c/s2)", Order = 1)]
        public string ProfileAcceleration
        {
            get { return _sProfileAcceleration; }
            set
            {
                _sProfileAcceleration = value;
                OnPropertyChanged("ProfileAcceleration");
                // Description is built from both parameters, so it has to be re-notified whenever
                // either one changes.
                OnPropertyChanged("Description");
            }
        }

        [Display(Name = "Profile Deceleration (c/s2)", Order = 2)]
        public string ProfileDeceleration
        {
            get { return _sProfileDeceleration; }
            set
            {
                _sProfileDeceleration = value;
                OnPropertyChanged("ProfileDeceleration");
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// One 32-bit write per parameter, so Size is 2.
        /// </summary>
        public EmclMacro getMacroCode()
        {
            EmclMacro auxMacro = new EmclMacro();
            // The first entry has empty address fields and only carries the block's comment text.
            auxMacro.Instructions.Add(new MacroInstruction("", "", "", Comment));
            // The word holds subindex 0x00 in the top byte, index 0x6083 below it, and op 0x40 for
            // a 32-bit write, with the value in the low 32 bits. For example, "1000" gives
            // 0x00608340000003E8, and ToString writes that word in decimal. The UInt32 cast keeps
            // a value such as -1 to 0xFFFFFFFF, so it cannot touch the address bits.
            auxMacro.Instructions.Add(new MacroInstruction("0x2c05", "0x03", (0x0060834000000000UL | (UInt32)DataConverter.getNumericValue32(_sProfileAcceleration)).ToString(), "Set Profile Acceleration"));
            // This uses the same layout as the acceleration write, with index 0x6084 instead.
            auxMacro.Instructions.Add(new MacroInstruction("0x2c05", "0x03", (0x0060844000000000UL | (UInt32)DataConverter.getNumericValue32(_sProfileDeceleration)).ToString(), "Set Profile Deceleration"));
            // Size counts only the two writes and not the leading comment entry.
            Size = 2;
            return auxMacro;
        }

        /// <summary>
        /// This block has no conditional fields, so there is nothing to refresh.
        /// </summary>
        public void RefreshFieldsVisibility()
        {
        }
    }
}
