/*
 * Holds one drive macro in a bindable form: its number, an instruction count and the macro code.
 * Each setter raises a property-change notification so that a bound view refreshes.
 */
using System.Windows.Markup;
using Telerik.Windows.Controls;

namespace MCManager.Models
{
    public class DriveMacroInfo : ViewModelBase
    {
        private ushort _u16MacroNumber;
        private ushort _u16MacroInstructions;
        private EmclMacro _macroCode;

        public DriveMacroInfo(ushort u16MacroNumber)
        {
            _u16MacroNumber = u16MacroNumber;
            // A new macro starts with a count of zero and an empty EmclMacro, so MacroCode is not
            // null right after construction.
            _u16MacroInstructions = 0;
            _macroCode = new EmclMacro();
        }

        public ushort MacroNumber
        {
            get { return _u16MacroNumber; }
            set
            {
                _u16MacroNumber = value;
                OnPropertyChanged("MacroNumber");
            }
        }

        public ushort MacroInstructionsCount
        {
            get { return _u16MacroInstructions; }
            // The count is stored on its own. Setting it does not touch MacroCode, and replacing
            // MacroCode does not update the count.
            set
            {
                _u16MacroInstructions = value;
                OnPropertyChanged("MacroInstructionsCount");
            }
        }

        public EmclMacro MacroCode
        {
            get { return _macroCode; } 
            set {
                _macroCode = value;
                OnPropertyChanged("MacroCode");
            }
        }
    }

}
