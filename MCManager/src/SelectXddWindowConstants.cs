/*
 * Holds the header text of a window as an internal constant.
 */
using System.Linq;

namespace MCManager
{
    internal class SelectXddWindowConstants
    {
        internal const string Header = "Create drive from device sheet";   
    }
}
