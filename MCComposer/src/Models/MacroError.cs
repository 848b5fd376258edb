namespace MCComposer.Models
{
    /// <summary>
    /// One entry of the composer's error list: the block and the error CheckMacroErrors found.
    /// </summary>
    public class MacroError
    {
        public MacroError(InstructionFormatError error, IComposerFunction function)
        {
            Error = error;
            Function = function;
        }

        public InstructionFormatError Error { get; private set; }
        public IComposerFunction Function { get; private set; }

        public override string ToString()
        {
            return Function.Name + " (instruction " + Function.Instruction + "): " + Error;
        }
    }
}
