using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MCManager.Models;

namespace MCLocalization
{
    /// <summary>
    /// The program's language, a culture name such as "en-US". The chosen language is kept in
    /// the settings store (ConfigurationManager, key "Language") and takes effect at the next
    /// start; the current one is the language the program started with.
    /// </summary>
    public static class LanguageManager
    {
        private static string _currentLanguage;

        public static string GetCurrentLanguage()
        {
            if (_currentLanguage == null)
            {
                _currentLanguage = GetNewLanguage();
            }
            return _currentLanguage;
        }

        public static string GetNewLanguage()
        {
            return (string)ConfigurationManager.Instance.GetValue(ConfigurationManager.sCLanguage);
        }

        public static void SetNewLanguage(string language)
        {
            GetCurrentLanguage();
            ConfigurationManager.Instance.SetValue(ConfigurationManager.sCLanguage, language);
        }

        public static bool MustRestartApplication()
        {
            return GetNewLanguage() != GetCurrentLanguage();
        }

        public static string GetFriendlyLanguageName(string language)
        {
            return new CultureInfo(language).DisplayName;
        }

        public static string GetNonFriendlyLanguageName(string friendlyName)
        {
            CultureInfo culture = CultureInfo.GetCultures(CultureTypes.AllCultures).FirstOrDefault(c => c.DisplayName == friendlyName);
            return culture != null ? culture.Name : friendlyName;
        }

        public static List<string> GetFriendlyLanguageNameList(List<string> languages)
        {
            return languages.Select(GetFriendlyLanguageName).ToList();
        }
    }
}
