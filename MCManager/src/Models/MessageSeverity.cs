/*
 * Error is 0 and Information is 2, so sorting ascending by value lists errors first.
 */
namespace MCManager.Models
{
    public enum MessageSeverity
    {
        Error = 0,
        Warning = 1,
        Information = 2
    }
}
