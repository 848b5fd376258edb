/*
 * Declares nine delegate types, and every one returns void. Four take no arguments. The rest pass
 * strings, except AutoUpdateDOutDelegate, which passes a uint id and a bool state.
 */
namespace MCManager.Models
{
    public delegate void CloseSettingDelegate();
    public delegate void SelectedFunctionTypeDelegate(string type);
    public delegate void UpdateWarningsDelegate(string sControllerName);
    public delegate void WindowClosedDelegate(string type, string name);
    public delegate void AfterReadParametersDelegate();
    public delegate void AfterWriteParametersDelegate();
    public delegate void NameChangedDelegate(string current_name, string future_name);
    public delegate void SettingsVisibilityUpdatedDelegate();
    public delegate void AutoUpdateDOutDelegate(uint id, bool state);
}
