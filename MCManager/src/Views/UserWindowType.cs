namespace MCManager.Views
{
    /// <summary>
    /// Types of windows that can be showed.
    /// </summary>
    public enum UserWindowType
    {
        /// <summary>
        /// Confirm window
        /// </summary>
        Confirm,
        /// <summary>
        /// Error window
        /// </summary>
        Error,
        /// <summary>
        /// Information window
        /// </summary>
        Information,
        /// <summary>
        /// Warning window
        /// </summary>
        Warning,
        /// <summary>
        /// Exit window
        /// </summary>
        Exit,
        /// <summary>
        /// Exit Window with Stop Drive Button
        /// </summary>
        ExitWindow
    }
}
