/*
 * Parameterless void delegate types for getting, saving and updating settings, and for enabled
 * changes.
 */
namespace MCManager.Models
{
    public delegate void GetParametersDelegate();
    public delegate void SaveParametersDelegate();
    public delegate void UpdateSettingDelegate();
    public delegate void SettingEnabledChangedDelegate();
}
