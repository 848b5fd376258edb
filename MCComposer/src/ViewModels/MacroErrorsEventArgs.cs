/*
 * Carries the error collection to MacroErrorsChanged handlers as the same instance that was passed
 * in, not a copy.
 */
using System;
using System.Collections.ObjectModel;
using MCComposer.Models;

namespace MCComposer.ViewModels
{
    public class MacroErrorsEventArgs : EventArgs
    {
        public MacroErrorsEventArgs(ObservableCollection<MCComposer.Models.MacroError> errors)
        {
            Errors = errors;
        }
        public ObservableCollection<MCComposer.Models.MacroError> Errors { get; set; }
    }
}
