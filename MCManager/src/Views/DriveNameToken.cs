using Telerik.Windows.Controls.MaskedInput.Tokens;

namespace MCManager.Views
{
    /// <summary>
    /// Mask token '$' of the drive name input: one character of the name, any printable
    /// ASCII character, since the name is stored on the drive as an 8-character visible string.
    /// </summary>
    public class DriveNameToken : ITokenValidationRule
    {
        public char Token { get { return '$'; } }

        public TokenTypes Type { get { return TokenTypes.Static; } }

        public bool IsValid(char ch)
        {
            return ch >= ' ' && ch <= '~';
        }
    }
}
