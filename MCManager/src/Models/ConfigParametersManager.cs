using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace MCManager.Models
{
    /// <summary>
    /// The program's fixed parameters (name, active drivers, custom apps, colours, URLs), read
    /// from the parameters file that ships beside the program. Each value has the type its
    /// callers cast to: "bool", "string", "list" (List&lt;string&gt;, one Item per entry) or
    /// "color" (System.Windows.Media.Color, built only when the value is read).
    /// </summary>
    public class ConfigParametersManager
    {
        public const string ParametersFileName = "ConfigParameters.xml";

        private static ConfigParametersManager _instance;
        private Dictionary<string, XElement> _parameters = new Dictionary<string, XElement>();

        private ConfigParametersManager() { }

        public static ConfigParametersManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ConfigParametersManager();
                }
                return _instance;
            }
        }

        public void LoadConfigurationParameters()
        {
            XDocument document = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ParametersFileName));
            _parameters = document.Root.Elements("Parameter").ToDictionary(p => (string)p.Attribute("key"));
        }

        /// <summary>
        /// Null for a key the file does not hold.
        /// </summary>
        public object GetValue(string key)
        {
            XElement parameter;
            if (!_parameters.TryGetValue(key, out parameter))
            {
                return null;
            }

            switch ((string)parameter.Attribute("type"))
            {
                case "bool": return (bool)parameter;
                case "list": return parameter.Elements("Item").Select(i => i.Value).ToList();
                case "color": return ToColor(parameter.Value);
                default: return parameter.Value;
            }
        }

        /// <summary>
        /// Makes the theme named by the key the one in use ("theme").
        /// </summary>
        public void LoadThemeFromKeyString(string key)
        {
            _parameters["theme"] = new XElement("Parameter", new XAttribute("key", "theme"), new XAttribute("type", "string"), key);
        }

        private static object ToColor(string text)
        {
            return (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(text);
        }
    }
}
