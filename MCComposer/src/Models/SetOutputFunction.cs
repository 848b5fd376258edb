/*
 * Models a block that drives one digital output: it holds the output number and an On/Off state
 * and emits two controller writes for them. The main constructor picks output 1, On, and calls
 * getMacroCode so that Size is filled in. The copy constructor copies the fields from an existing
 * block instead. The Output and State setters also announce Description, which is built from both
 * on every read. No controller is held, so getMacroCode depends only on Output, State and Comment.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using MCManager.Models;

namespace MCComposer.Models
{
    /// <summary>
    /// Block that switches one digital output on or off; it needs no controller.
    /// </summary>
    public class SetOutputFunction : ComposerFunction, IComposerFunction
    {
        private OnChangedValuesDelegate _changedValuesDelegate;
        private bool _bIsActive;
        private UInt16 _u16Size;
        private string _sComment;
        private UInt16 _u16Instruction;
        private string _sLabel;
        /// <summary>
        /// The output number as entered. getMacroCode maps it to bit 15 + n, so outputs 1 to 16
        /// land on bits 16 to 31.
        /// </summary>
        private byte _u8Output;
        private ESetOutputFunctionState _state;

        /// <summary>
        /// Subscribing always throws NotSupportedException; field changes go through the
        /// OnChangedValuesDelegate.
        /// </summary>
        public event EventHandler FunctionFieldsChanged
        {
            add { throw new NotSupportedException(); }
            remove { }
        }

        public SetOutputFunction(OnChangedValuesDelegate valuesDelegate)
        {
            _changedValuesDelegate = valuesDelegate;
            Active = true;
            Label = "";
            Output = 1;
            State = ESetOutputFunctionState.On;
            // Called for its side effect: it sets Size.
            getMacroCode();
        }

        /// <summary>
        /// Copy constructor. A null or other origin fails on the cast and is rethrown as a generic
        /// "Unable to create function by copy" exception.
        /// </summary>
        public SetOutputFunction(IComposerFunction origin_func)
        {
            try
            {
                // Fails for a block of another type. Each setter below raises its change
                // notifications during the copy.
                SetOutputFunction origin = (SetOutputFunction)origin_func;
                Active = origin.Active;
                Delegate = origin.Delegate;
                // Copied, not recomputed; getMacroCode always gives 2 here.
                Size = origin.Size;
                Comment = origin.Comment;
                Label = origin.Label;
                Output = origin.Output;
                State = origin.State;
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
        public string Name { get { return "Set Output Function"; } }

        /// <summary>
        /// State.ToString() yields the enum member name, for example "Output 1: On".
        /// </summary>
        [Display(AutoGenerateField = false)]
        public string Description { get { return "Output " + Output.ToString() + ": " + State.ToString(); } }

        [Display(AutoGenerateField = false)]
        public EFunctionType Type { get { return EFunctionType.SetOutput; } }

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

        [Display(Name = "Output", Order = 1)]
        public byte Output
        {
            get { return _u8Output; }
            set
            {
                _u8Output = value;
                OnPropertyChanged("Output");
                OnPropertyChanged("Description");
            }
        }

        [Display(Name = "State", Order = 2)]
        public ESetOutputFunctionState State
        {
            get { return _state; }
            set
            {
                _state = value;
                OnPropertyChanged("State");
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Output n is bit 15 + n of 0x60FE (the upper 16 bits hold the outputs, as
        /// IOCategoryHelper reads them): the mask 0x60FE:02 selects that output alone, then
        /// 0x60FE:01 sets or clears it. Size is 2.
        /// </summary>
        public EmclMacro getMacroCode()
        {
            EmclMacro auxMacro = new EmclMacro();
            auxMacro.Instructions.Add(new MacroInstruction("", "", "", Comment));
            // Output 1 gives 1 << 16 = 0x10000, and output 16 gives 1 << 31, the highest kept bit.
            // Output 0 gives bit 15. From 17 on, the bit lands above bit 31 and the mask clears
            // it, so both writes carry no output bit. C# takes a ulong shift count mod 64, so
            // outputs from 49 up wrap back into the low bits.
            UInt64 u64Bit = (1UL << (15 + _u8Output)) & 0xFFFFFFFF;
            // For output 1: 0x0260FE4000000000 | 0x10000 = 0x0260FE4000010000, that is subindex
            // 02, index 0x60FE, a 32-bit write, and the mask in the low word.
            auxMacro.Instructions.Add(new MacroInstruction("0x2c05", "0x03", (0x0260FE4000000000UL | u64Bit).ToString(), "Select Output"));
            // Writing 0 for Off changes only the bit the preceding mask selected, so this write
            // must come after Select Output. Output 1 On gives 0x0160FE4000010000, and Off gives
            // 0x0160FE4000000000.
            auxMacro.Instructions.Add(new MacroInstruction("0x2c05", "0x03", (0x0160FE4000000000UL | (_state == ESetOutputFunctionState.On ? u64Bit : 0)).ToString(), "Output " + _u8Output + " " + _state));
            Size = 2;
            return auxMacro;
        }

        /// <summary>
        /// Empty: Output and State always show.
        /// </summary>
        public void RefreshFieldsVisibility()
        {
        }
    }
}
