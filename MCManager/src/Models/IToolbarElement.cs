namespace MCManager.Models
{
    /// <summary>
    /// IToolbarElement interface
    /// </summary>
    public interface IToolbarElement
    {
        /// <summary>
        /// Name is the Windows Key of the ResourceDictionary
        /// </summary>
        string Name { get; set; }
    }
}
