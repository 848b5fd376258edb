namespace MCManager.Models
{
    using System.IO;
    using Unity;

    /// <summary>
    /// ICustomApp interface
    /// </summary>
    public interface ICustomApp
    {
        /// <summary>
        /// Load configuration
        /// </summary>
        /// <param name="streamReader"></param>
        void LoadConfiguration(StreamReader streamReader);

        /// <summary>
        /// Save configuration
        /// </summary>
        /// <param name="streamWriter"></param>
        void SaveConfiguration(StreamWriter streamWriter);

        /// <summary>
        /// Load custom application
        /// </summary>
        void Load();

        /// <summary>
        /// Unload the custom application
        /// </summary>
        void Unload();

        /// <summary>
        /// Gives the app the active controller. The interface sets no order relative to Load or the
        /// configuration calls, so implementations should not rely on one.
        /// </summary>
        void SetMotionController(MotionController motionController);
    }
}
