namespace MCManager.ViewModels
{
    /// <summary>
    /// Names of the shell's regions, as the views and view models address them.
    /// </summary>
    public static class RegionNames
    {
        public const string MainRegion = "MainRegion";
    }
}
