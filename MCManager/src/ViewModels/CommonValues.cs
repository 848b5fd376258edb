using System.Reflection;

namespace MCManager.ViewModels
{
    /// <summary>
    /// The program's version texts, taken from the version of the program that runs: the short
    /// form (major.minor.build) and the full one with the revision.
    /// </summary>
    public static class CommonValues
    {
        private static readonly System.Version _version = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version;

        public static readonly string sCSoftwareVersion = _version.ToString(3);
        public static readonly string sCSoftwareTrunkVersion = _version.ToString();
    }
}
