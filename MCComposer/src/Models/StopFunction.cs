using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using MCManager.Models;

namespace MCComposer.Models
{
    /// <summary>
    /// Block that stops the current movement; it has no fields and needs no controller.
    /// </summary>
    public class StopFunction : ComposerFunction, IComposerFunction
    {
        private OnChangedValuesDelegate _changedValuesDelegate;
        private bool _bIsActive;
        private UInt16 _u16Size;
        private string _sComment;
        private UInt16 _u16Instruction;
        private string _sLabel;

        /// <summary>
        /// Subscribing always throws NotSupportedException; field changes go through the
        /// OnChangedValuesDelegate.
        /// </summary>
        public event EventHandler FunctionFieldsChanged
        {
            add { throw new NotSupportedException(); }
            remove { }
        }

        public StopFunction(OnChangedValuesDelegate valuesDelegate)
        {
            _changedValuesDelegate = valuesDelegate;
            Active = true;
            Label = "";

            // Called for its side effect: it sets Size.
            getMacroCode();
        }

        /// <summary>
        /// Copy constructor. A null or other origin fails on the cast and is rethrown as a generic
        /// "Unable to create function by copy" exception.
        /// </summary>
        public StopFunction(IComposerFunction origin_func)
        {
            try
            {
                StopFunction origin = (StopFunction)origin_func;
                Active = origin.Active;
                Delegate = origin.Delegate;
                Size = origin.Size;
                Comment = origin.Comment;
                Label = origin.Label;

            }
            catch (Exception)
            {
                throw new Exception("Unable to create function by copy");
            }
        }

        [Display(AutoGenerateField = false)]
        public bool Active { get { return _bIsActive; } set { _bIsActive = value; OnPropertyChanged("Active"); } }

        [Display(AutoGenerateField = false)]
        public OnChangedValuesDelegate Delegate { get { return _changedValuesDelegate; } set { _changedValuesDelegate = value; OnPropertyChanged("Delegate"); } }

        [Display(AutoGenerateField = false)]
        public string Name { get { return "Stop Function"; } }

        [Display(AutoGenerateField = false)]
        public string Description { get { return "Stop"; } }

        [Display(AutoGenerateField = false)]
        public EFunctionType Type { get { return EFunctionType.Stop; } }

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

        /// <summary>
        /// One 16-bit write of the CiA 402 controlword 0x6040 with operation enabled and the halt
        /// bit 8 set (0x010F): the motor stops with its profile deceleration and stays enabled.
        /// Size is 1.
        /// </summary>
        public EmclMacro getMacroCode()
        {
            EmclMacro auxMacro = new EmclMacro();
            // The first entry has empty address fields and only carries the block's comment text.
            auxMacro.Instructions.Add(new MacroInstruction("", "", "", Comment));
            auxMacro.Instructions.Add(new MacroInstruction("0x2c05", "0x03", "0x6040200000010F", "Halt"));
            Size = 1;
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
