/*
 * Keeps the application's user settings in one shared in-memory dictionary of typed defaults,
 * overlaid from a per-user registry key and written back to it on request. The first read of
 * Instance builds the object, which fills the defaults and then replaces each one that has a
 * stored registry value. Callers read and change values with GetValue and SetValue, which touch
 * only memory, and must call SaveConfiguration to persist them and raise OnConfigurationChange.
 * Any exception while loading or saving is swallowed, so a registry failure leaves the current
 * in-memory values in effect.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Windows;

namespace MCManager.Models
{
    public class ConfigurationManager
    {
        #region Attributes

        /// <summary>
        /// Raised by SaveConfiguration only after every value has been written, so handlers that
        /// reread settings see the saved state.
        /// </summary>
        public event OnConfigurationChangeHandler OnConfigurationChange;
        public delegate void OnConfigurationChangeHandler();

        /// <summary>
        /// Setting name to boxed value; the default's type decides how LoadConfiguration converts a
        /// stored string.
        /// </summary>
        private Dictionary<String, object> _configValues;

        /// <summary>
        /// Built once in the static initializer from the app_name_text parameter with spaces
        /// removed, so a name "My App" gives the subkey suffix "MyApp"; the cast requires that
        /// parameter to be a string.
        /// </summary>
        private static string sCBaseKey = @"Software\Jallanex\" + ((string)ConfigParametersManager.Instance.GetValue("app_name_text")).Replace(" ", string.Empty);

        public const string sCAutoDetectXDD = "AutoDetectXDD";
        public const string sCAutoUploadParameters = "AutoUploadParameters";
        public const string sCAutoActivateBinary = "AutomaticallyActivateBinary";
        public const string sCEnableMotorInStatusBar = "EnableMotorInStatusBar";
        public const string sCShowGettingStartSlides = "ShowGettingStartSlides";
        public const string sCShowRemoteConfiguration = "ShowRemoteConfiguration";
        public const string sCEnableTooltips = "EnableTooltips";
        public const string sCEnableComSelection = "EnableComSelection";
        public const string sCAutoScanDevices = "AutomaticallyScanDevices";
        public const string sCIOTimeout = "IOTimeout";
        public const string sCChangeStateTimeout = "ChangeStateMachineStatusTimeout1";
        public const string sCIsBlackListEnabled = "IsBlackListEnabled";
        public const string sCIsGeneralPurposeRegistersWriteEnabled = "IsGeneralPurposeRegistersWriteEnabled";
        public const string sDeveloperModeEnabled = "DEVELOPER_ENABLED";
        public const string sHardwareModeEnabled = "HARDWARE_ENABLED";
        public const string sGuidedTuningModeEnabled = "GTUNING_ENABLED";
        public const string sCIsSaveToNonVolatileCheckedInWriteWindow = "IsSaveToNonVolatileCheckedInWriteWindow";
        public const string sCIsStatusWordOnRequestWhenSerialCommunicationEnabled = "IsStatusWordOnRequestWhenSerialCommunicationEnabled";
        public const string sCIsWatchDogActive = "IsWatchDogActive";
        public const string sCWatchDogTime = "WatchDogTime";
        public const string sCWatchDogSampleRate = "WatchDogSampleRate";
        /// <summary>
        /// Unlike the other names, this one contains spaces, and it is used as-is as a registry
        /// value name.
        /// </summary>
        public const string sCControlLoopNativeUnits = "Control Loop native units";
        public const string sCDownloadBios = "DownloadBios";
        public const string sCMacrosPollingTime = "MacrosPollingTime";
        public const string sCAnalogInputExpanderExpandedState = "AnalogInputExpanderExpandedState";
        public const string sCAnalogOutputExpanderExpandedState = "AnalogOutputExpanderExpandedState";
        public const string sCDigitalInputExpanderExpandedState = "DigitalInputExpanderExpandedState";
        public const string sCDigitalOutputExpanderExpandedState = "DigitalOutputExpanderExpandedState";
        public const string sCParameterAutomaticallyCalculated = "ParameterAutomaticallyCalculated";
        public const string sCAskConfigurationWizard = "AskConfigurationWizard";
        public const string sCFullLogConfigurationWizard = "FullLogConfigurationWizard";
        public const string sCComboBoxConfigurationWizard = "ComboBoxConfigurationWizard";
        public const string sCEnableMotorDatabaseConfigurationWizard = "EnableMotorDatabaseConfigurationWizard";
        public const string sCTorqueTuningUsed = "TorqueTuningUsed";
        public const string sCPositionTuningEnabled = "PositionTuningEnabled";
        public const string sCVelocityTuningEnabled = "VelocityTuningEnabled";
        public const string sCElectricalCompatibilityTestEnabled = "ElectricalCompatibilityTestEnabled";
        public const string sCVersionUpdaterEnabled = "VersionUpdaterEnabled";
        public const string sCLanguage = "Language";
        #endregion Attributes



        /// <summary>
        /// Defaults must be filled before loading, because LoadConfiguration only looks up registry
        /// values whose names are already keys in the dictionary.
        /// </summary>
        private ConfigurationManager()
        {
            InitConfigurationValues();
            LoadConfiguration();
        }

        #region Singleton Instantiation

        private static ConfigurationManager _instance;

        /// <summary>
        /// The first access constructs the instance and reads the registry; later accesses return
        /// the same object and do not reload.
        /// </summary>
        public static ConfigurationManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ConfigurationManager();
                }

                return _instance;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the boxed value or null for an unknown name, so callers must cast, and a null
        /// result can mean either an unknown name or a stored null.
        /// </summary>
        public object GetValue(String sKey)
        {
            if (_configValues.ContainsKey(sKey))
            {
                return _configValues[sKey];
            }

            return null;
        }

        /// <summary>
        /// Adds the name if it is new and replaces it otherwise; nothing reaches the registry until
        /// SaveConfiguration, which then also writes any names added here.
        /// </summary>
        public void SetValue(String sKey, Object data)
        {
            _configValues[sKey] = data;
        }

        public void SaveConfiguration()
        {
            try
            {
                // Makes sure the subkey exists under the current user before values are written
                // through its full path.
                if (Registry.CurrentUser.OpenSubKey(sCBaseKey) == null)
                {
                    Registry.CurrentUser.CreateSubKey(sCBaseKey);
                }

                // Writes every entry, not just changed ones, so the registry afterwards mirrors
                // the whole dictionary.
                foreach (KeyValuePair<String, object> conf in _configValues)
                {
                    // Registry.SetValue picks the value kind from the type: int is stored as a
                    // DWORD and bool as the string "True" or "False". LoadConfiguration turns
                    // those strings back into bool for settings whose default is bool.
                    Registry.SetValue(Registry.CurrentUser.Name + "\\" + sCBaseKey, conf.Key, conf.Value);
                }

                OnConfigurationChange();

            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// The type of each default matters: bool entries come back from the registry as strings
        /// and are converted, while int entries are stored as DWORD values and read back as int.
        /// ParameterAutomaticallyCalculated and TorqueTuningUsed are ints, not bools, so they take
        /// the int path.
        /// </summary>
        private void InitConfigurationValues()
        {
            try
            {
                _configValues = new Dictionary<String, object>();

                _configValues[sCAutoDetectXDD] = true;
                _configValues[sCAutoUploadParameters] = true;
                _configValues[sCAutoActivateBinary] = true;
                _configValues[sCEnableMotorInStatusBar] = false;
                _configValues[sCShowGettingStartSlides] = true;
                _configValues[sCShowRemoteConfiguration] = false;
                _configValues[sCEnableTooltips] = true;
                _configValues[sCEnableComSelection] = false;
                _configValues[sCAutoScanDevices] = true;
                _configValues[sCIOTimeout] = 500;
                _configValues[sCChangeStateTimeout] = 10000;
                _configValues[sCIsBlackListEnabled] = false;
                _configValues[sCIsGeneralPurposeRegistersWriteEnabled] = false;
                _configValues[sDeveloperModeEnabled] = false;
                _configValues[sHardwareModeEnabled] = false;
                _configValues[sGuidedTuningModeEnabled] = false;
                _configValues[sCIsSaveToNonVolatileCheckedInWriteWindow] = true;
                _configValues[sCIsStatusWordOnRequestWhenSerialCommunicationEnabled] = true;
                _configValues[sCIsWatchDogActive] = true;
                _configValues[sCWatchDogTime] = 5000;
                _configValues[sCWatchDogSampleRate] = 1500;
                _configValues[sCControlLoopNativeUnits] = false;
                _configValues[sCDownloadBios] = true;
                _configValues[sCMacrosPollingTime] = 1000;
                _configValues[sCAnalogInputExpanderExpandedState] = false;
                _configValues[sCAnalogOutputExpanderExpandedState] = false;
                _configValues[sCDigitalInputExpanderExpandedState] = false;
                _configValues[sCDigitalOutputExpanderExpandedState] = false;
                _configValues[sCParameterAutomaticallyCalculated] = 1;
                _configValues[sCAskConfigurationWizard] = true;
                _configValues[sCFullLogConfigurationWizard] = false;
                _configValues[sCComboBoxConfigurationWizard] = false;
                _configValues[sCEnableMotorDatabaseConfigurationWizard] = false;
                _configValues[sCTorqueTuningUsed] = 1;
                _configValues[sCVelocityTuningEnabled] = true;
                _configValues[sCPositionTuningEnabled] = true;
                _configValues[sCElectricalCompatibilityTestEnabled] = false;
                _configValues[sCVersionUpdaterEnabled] = true;
                // A string default is read back as a string with no conversion.
                _configValues[sCLanguage] = "en-US";
            }
            catch (Exception)
            {
            }
        }

        private void LoadConfiguration()
        {
            try
            {
                // When the subkey does not exist yet, no values are read and all defaults stay in
                // place.
                RegistryKey ConfigurationKey = Registry.CurrentUser.OpenSubKey(sCBaseKey);

                if (ConfigurationKey != null)
                {
                    // Values are gathered in a separate dictionary because assigning into
                    // _configValues while it is being enumerated would throw
                    // InvalidOperationException.
                    Dictionary<String, object> LocalConfigurationValues = new Dictionary<string, object>();

                    foreach (KeyValuePair<String, object> conf in _configValues)
                    {
                        // A missing value returns null, and that setting keeps its default.
                        Object data = ConfigurationKey.GetValue(conf.Key);
                        if (data != null)
                        {
                            bool bData;
                            // For example, a stored "False" for a setting whose default is true
                            // becomes the bool false. If the text does not parse as a bool, the
                            // raw string is kept and replaces the bool default.
                            if (conf.Value is bool && data is string && bool.TryParse((string)data, out bData))
                            {
                                data = bData;
                            }
                            LocalConfigurationValues[conf.Key] = data;
                        }
                    }

                    // Copies over only the names that had stored values, leaving the other
                    // defaults untouched.
                    foreach (KeyValuePair<String, object> conf in LocalConfigurationValues)
                    {
                        _configValues[conf.Key] = conf.Value;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}
