using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using MCManager.Models;

namespace MCComposer.Models
{
    /// <summary>
    /// Block that moves to a target position in profile position mode.
    /// </summary>
    public class PositionFunction : ComposerFunction, IComposerFunction
    {
        private OnChangedValuesDelegate _changedValuesDelegate;
        private bool _bIsActive;
        private UInt16 _u16Size;
        private string _sComment;
        private UInt16 _u16Instruction;
        private string _sLabel;
        private string _sTargetPosition;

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

        public PositionFunction(OnChangedValuesDelegate valuesDelegate, MotionController mc)
        {
            _changedValuesDelegate = valuesDelegate;
            _myMC = mc;
            Active = true;
            Label = "";
            TargetPosition = "0";
            // Called for its side effect: it sets Size.
            getMacroCode();
        }

        /// <summary>
        /// Copy constructor. A null or other origin fails on the cast and is rethrown as a generic
        /// "Unable to create function by copy" exception.
        /// </summary>
        public PositionFunction(IComposerFunction origin_func)
        {
            try
            {
                PositionFunction origin = (PositionFunction)origin_func;
                _myMC = origin.SelectedController;
                Active = origin.Active;
                Delegate = origin.Delegate;
                Size = origin.Size;
                Comment = origin.Comment;
                Label = origin.Label;
                TargetPosition = origin.TargetPosition;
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
        public string Name { get { return "Position Function"; } }

        [Display(AutoGenerateField = false)]
        public string Description { get { return "Target Position: " + TargetPosition; } }

        [Display(AutoGenerateField = false)]
        public EFunctionType Type { get { return EFunctionType.Position; } }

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

        [Display(Name = "Target Position (c)", Order = 1)]
        public string TargetPosition
        {
            get { return _sTargetPosition; }
            set
            {
                _sTargetPosition = value;
                OnPropertyChanged("TargetPosition");
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// CiA 402 objects only (no BIOS function is known for a position move): the mode of
        /// operation 0x6060 = 1, profile position (an 8-bit write, as Oscillation sets its mode),
        /// the target 0x607A, then the controlword 0x6040 = 0x0F and 0x1F, whose rising new
        /// set-point bit starts the move with the profile of 0x6081/83/84. Size is 4.
        /// </summary>
        public EmclMacro getMacroCode()
        {
            EmclMacro auxMacro = new EmclMacro();
            // The first entry has empty address fields and only carries the block's comment text.
            auxMacro.Instructions.Add(new MacroInstruction("", "", "", Comment));
            auxMacro.Instructions.Add(new MacroInstruction("0x2c05", "0x03", "0x60601000000001", "Set mode of operation to profile position"));
            auxMacro.Instructions.Add(new MacroInstruction("0x2c05", "0x03", (0x00607A4000000000UL | (UInt32)DataConverter.getNumericValue32(_sTargetPosition)).ToString(), "Set Target Position"));
            auxMacro.Instructions.Add(new MacroInstruction("0x2c05", "0x03", "0x6040200000000F", "Enable Operation"));
            auxMacro.Instructions.Add(new MacroInstruction("0x2c05", "0x03", "0x6040200000001F", "New Set-Point"));
            Size = 4;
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
