namespace MCManager.ViewModels
{
    /// <summary>
    /// Delegate to refresh the values of the grid where items are created
    /// </summary>
    public delegate void RefreshGridValuesDelegate();
}
