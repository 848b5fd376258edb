/*
 * Loads help texts from config/HelpInformation.xml into one lazily created shared instance, and
 * returns the text of a Help element whose first attribute equals a given id.
 */
using System;
using System.Xml;
using Telerik.Windows.Controls;

namespace MCManager.Models.Utils
{
    class HelpConverter : ViewModelBase // dostep do OnPropChanged
    {
        private XmlDocument _xmlHelpInformation;

        private static HelpConverter instance;

        /// <summary>
        /// The file is loaded in the constructor, so a missing or malformed file throws on the
        /// first access to Instance.
        /// </summary>
        private HelpConverter()
        {
            _xmlHelpInformation = new XmlDocument();
            _xmlHelpInformation.Load("config/HelpInformation.xml"); 
        }

        public static HelpConverter Instance
        {
            get
            {
                // The first access creates and loads the instance; later accesses return that same
                // object.
                if (instance == null)
                {
                    instance = new HelpConverter();
                }
                return instance;
            }
        }

        public XmlDocument XmlHelpInformation
        {
            get
            {
                return _xmlHelpInformation;
            }
            set
            {
                _xmlHelpInformation = value;
                // Notifies bindings through the base class when the whole document is replaced.
                OnPropertyChanged("XmlHelpInformation");
            }
        }

        public XmlNodeList getNodes() {
            return XmlHelpInformation.DocumentElement.SelectNodes("/HelpInformation/Help");
        }

        public string getHelpInformationById(string id) {
            string help = "";
            var nodes = XmlHelpInformation.DocumentElement.SelectNodes("/HelpInformation/Help");
            foreach (XmlNode node in nodes) {
                // Only the first attribute is compared, whatever its name, so <Help key="a">
                // matches id "a". The first match wins, and if nothing matches, help stays empty.
                if (node.Attributes.Item(0).Value.Equals(id)) {
                    help = node.InnerText;
                    break;
                }
            }
            return help;
        }

    }
}
