namespace MCManager.ViewModels
{
    /// <summary>
    /// What the pole pairs and resolution dialog asks the auto-tuning to do next. The values are
    /// the numbers the auto-tuning compares Result with.
    /// </summary>
    public enum EOperationResult
    {
        Verify = 0,
        Skip = 1,
        Edit = 2
    }
}
