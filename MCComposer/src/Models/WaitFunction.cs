/*
 * Models a macro block that pauses for a number of milliseconds, held as text in Time. The field
 * editor shows only Time, because every other property carries AutoGenerateField = false. Editing
 * Time raises change notices for both Time and Description. getMacroCode turns the block into an
 * EmclMacro made of a comment line plus one encoded instruction. Both constructors leave Size set
 * before the block is used: the first through getMacroCode, the copy by taking the origin's value.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using MCManager.Models;

namespace MCComposer.Models
{
    /// <summary>
    /// Block that makes the macro wait a number of milliseconds.
    /// </summary>
    public class WaitFunction : ComposerFunction, IComposerFunction
    {
        private OnChangedValuesDelegate _changedValuesDelegate;
        private bool _bIsActive;
        private UInt16 _u16Size;
        private string _sComment;
        private UInt16 _u16Instruction;
        private string _sLabel;
        /// <summary>
        /// The wait time as typed, not a number; it is converted only when getMacroCode runs.
        /// </summary>
        private string _sTime;

        /// <summary>
        /// The drive this block was built for; it is read only, exposed through SelectedController
        /// and carried over by the copy constructor.
        /// </summary>
        private MotionController _myMC;

        /// <summary>
        /// Subscribing always throws NotSupportedException; field changes go through the
        /// OnChangedValuesDelegate.
        /// </summary>
        public event EventHandler FunctionFieldsChanged
        {
            add { throw new NotSupportedException(); }
            // Removing a handler does nothing, so code that detaches a handler does not throw even
            // though attaching always does.
            remove { }
        }

        public WaitFunction(OnChangedValuesDelegate valuesDelegate, MotionController mc)
        {
            _changedValuesDelegate = valuesDelegate;
            _myMC = mc;
            // A new block starts active and unlabeled, with a 10 ms wait.
            Active = true;
            Label = "";
            Time = "10";
            // Called for its side effect: it sets Size.
            getMacroCode();
        }

        /// <summary>
        /// Copy constructor. A null or other origin fails on the cast and is rethrown as a generic
        /// "Unable to create function by copy" exception.
        /// </summary>
        public WaitFunction(IComposerFunction origin_func)
        {
            try
            {
                // The copy shares the origin's controller and delegate object, so both blocks
                // report changes through the same callback.
                WaitFunction origin = (WaitFunction)origin_func;
                _myMC = origin.SelectedController;
                Active = origin.Active;
                Delegate = origin.Delegate;
                Size = origin.Size;
                Comment = origin.Comment;
                Label = origin.Label;
                Time = origin.Time;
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
        public string Name { get { return "Wait Function"; } }

        [Display(AutoGenerateField = false)]
        public string Description { get { return "Wait: " + Time + " ms"; } }

        [Display(AutoGenerateField = false)]
        public EFunctionType Type { get { return EFunctionType.Wait; } }

        [Display(AutoGenerateField = false)]
        public string TypeString
        {
            get
            {
                // Reads the DescriptionAttribute on the EFunctionType.Wait enum field; if the
                // field has none, the text is the member name, "Wait".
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

        [Display(Name = "Time (ms)", Order = 1)]
        public string Time
        {
            get { return _sTime; }
            set
            {
                _sTime = value;
                OnPropertyChanged("Time");
                // Description is built from Time, so it is announced together with it: Time "250"
                // reads "Wait: 250 ms".
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// One engine word, 0x2C02:0D wait n ms (the word Get Variable emits after its read), so
        /// Size is 1.
        /// </summary>
        public EmclMacro getMacroCode()
        {
            // The first instruction has empty fields and carries only the block's Comment.
            EmclMacro auxMacro = new EmclMacro();
            auxMacro.Instructions.Add(new MacroInstruction("", "", "", Comment));
            // The constant's low 32 bits are zero, so the converted time fills them unchanged:
            // Time "10" gives 0x0D2C02400000000A, which the next line stores as a decimal string.
            UInt64 u64Aux = 0x0D2C024000000000UL | DataConverter.getNumericValueU32(_sTime);
            auxMacro.Instructions.Add(new MacroInstruction("0x2c05", "0x03", u64Aux.ToString(), "Wait " + _sTime + " ms"));
            // Size counts only the encoded word, not the comment line, so it stays 1 for any Time.
            Size = 1;
            return auxMacro;
        }

        /// <summary>
        /// There is nothing to toggle here: Time, the only field the editor shows, is shown in
        /// every state.
        /// </summary>
        public void RefreshFieldsVisibility()
        {
        }
    }
}
