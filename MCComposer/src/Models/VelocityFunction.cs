using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using MCManager.Models;

namespace MCComposer.Models
{
    /// <summary>
    /// Block that runs at a target velocity in profile velocity mode.
    /// </summary>
    public class VelocityFunction : ComposerFunction, IComposerFunction
    {
        private OnChangedValuesDelegate _changedValuesDelegate;
        private bool _bIsActive;
        private UInt16 _u16Size;
        private string _sComment;
        private UInt16 _u16Instruction;
        private string _sLabel;
        private string _sTargetVelocity;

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

        public VelocityFunction(OnChangedValuesDelegate valuesDelegate, MotionController mc)
        {
            _changedValuesDelegate = valuesDelegate;
            _myMC = mc;
            Active = true;
            Label = "";
            TargetVelocity = "0";
            // Called for its side effect: it sets Size.
            getMacroCode();
        }

        /// <summary>
        /// Copy constructor. A null or other origin fails on the cast and is rethrown as a generic
        /// "Unable to create function by copy" exception.
        /// </summary>
        public VelocityFunction(IComposerFunction origin_func)
        {
            try
            {
                VelocityFunction origin = (VelocityFunction)origin_func;
                _myMC = origin.SelectedController;
                Active = origin.Active;
                Delegate = origin.Delegate;
                Size = origin.Size;
                Comment = origin.Comment;
                Label = origin.Label;
                TargetVelocity = origin.TargetVelocity;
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
        public string Name { get { return "Velocity Function"; } }

        [Display(AutoGenerateField = false)]
        public string Description { get { return "Target Velocity: " + TargetVelocity; } }

        [Display(AutoGenerateField = false)]
        public EFunctionType Type { get { return EFunctionType.Velocity; } }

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

        [Display(Name = "Target Velocity (c/s)", Order = 1)]
        public string TargetVelocity
        {
            get { return _sTargetVelocity; }
            set
            {
                _sTargetVelocity = value;
                OnPropertyChanged("TargetVelocity");
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// CiA 402 objects only (no BIOS function is known for a velocity move): the mode of
        /// operation 0x6060 = 3, profile velocity (an 8-bit write, as Oscillation sets its mode),
        /// the target 0x60FF, then the controlword 0x6040 = 0x0F (operation enabled, the halt bit
        /// of a Stop cleared), so the motor runs up with the profile of 0x6083/84. Size is 3.
        /// </summary>
        public EmclMacro getMacroCode()
        {
            EmclMacro auxMacro = new EmclMacro();
            // The first entry has empty address fields and only carries the block's comment text.
            auxMacro.Instructions.Add(new MacroInstruction("", "", "", Comment));
            auxMacro.Instructions.Add(new MacroInstruction("0x2c05", "0x03", "0x60601000000003", "Set mode of operation to profile velocity"));
            auxMacro.Instructions.Add(new MacroInstruction("0x2c05", "0x03", (0x0060FF4000000000UL | (UInt32)DataConverter.getNumericValue32(_sTargetVelocity)).ToString(), "Set Target Velocity"));
            auxMacro.Instructions.Add(new MacroInstruction("0x2c05", "0x03", "0x6040200000000F", "Enable Operation"));
            Size = 3;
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
