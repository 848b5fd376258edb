namespace MCComposer.Models
{
    /// <summary>
    /// One entry of the fixed interruption list of a file: its code and what raises it.
    /// </summary>
    public class ComposerInterruption
    {
        public ComposerInterruption(string sCode, string sText)
        {
            Code = sCode;
            Text = sText;
        }

        public string Code { get; private set; }
        public string Text { get; private set; }
    }
}
