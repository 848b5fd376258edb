/*
 * Gathers the text for an About dialog. On construction it collects version strings for the
 * application, the motion-control library and each communication driver enabled in the
 * configuration, and decides whether a custom web link exists. Values come from
 * ConfigParametersManager, CommonValues or the MCLIB_NET singleton. A failed library query becomes
 * an "N/A" entry instead of an exception, so the dialog can still open. The documentation command
 * opens the company site whose host is read from configuration.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using MCLIB_NET;
using MCManager.Models;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace MCManager.ViewModels
{
    public class AboutWindowViewModel : Telerik.Windows.Controls.ViewModelBase
    {
        private string _sDriverVersion;
        private string _sApiVersion;
        private string _sSerialApiVersion;
        private string _sCANopenApiVersion;
        private string _customWebLinkText;
        private bool _isCustomApplication;

        /// <summary>
        /// Both lookups run only once, here, and fill the bindable properties through their
        /// setters. Configuration changes made later are not reflected until a new instance is
        /// built.
        /// </summary>
        public AboutWindowViewModel()
        {
            GetLibVersions();
            GetCustomWebLinks();

            DocumentationCommand = new DelegateCommand<object>(this.OnDocumentation);
        }

        /// <summary>
        /// No backing field and no change notification, here or in TrunkVersion, so the view reads
        /// each value once when it binds.
        /// </summary>
        public string MotionLabVersion
        {
            get
            {
                return CommonValues.sCSoftwareVersion;
            }
        }

        public string TrunkVersion
        {
            get
            {
                return CommonValues.sCSoftwareTrunkVersion;
            }
        }

        public string DriverVersion
        {
            get
            {
                return _sDriverVersion;
            }
            set
            {
                _sDriverVersion = value;
                OnPropertyChanged("DriverVersion");
            }
        }

        public string ApiVersion
        {
            get
            {
                return _sApiVersion;
            }
            set
            {
                _sApiVersion = value;
                OnPropertyChanged("ApiVersion");
            }
        }

        public string SerialApiVersion
        {
            get
            {
                return _sSerialApiVersion;
            }
            set
            {
                _sSerialApiVersion = value;
                OnPropertyChanged("SerialApiVersion");
            }
        }

        public string CANopenApiVersion
        {
            get
            {
                return _sCANopenApiVersion;
            }
            set
            {
                _sCANopenApiVersion = value;
                OnPropertyChanged("CANopenApiVersion");
            }
        }

        public string CustomWebLinkText
        {
            get
            {
                return _customWebLinkText;
            }
            set
            {
                _customWebLinkText = value;
                OnPropertyChanged("CustomWebLinkText");
            }
        }

        public bool IsCustomApplication
        {
            get
            {
                return _isCustomApplication;
            }
            set
            {
                _isCustomApplication = value;
                OnPropertyChanged("IsCustomApplication");
            }
        }

        /// <summary>
        /// Hidden only when the configured application name is exactly "WorkBench", using ordinal,
        /// case-sensitive string equality. Any other name, including null, shows the link. The
        /// value is computed on each read and never announced through OnPropertyChanged.
        /// </summary>
        public Visibility OnlineDocumentationVisibility
        {
            get
            {
                if((string)ConfigParametersManager.Instance.GetValue("app_name_text") == "WorkBench")
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;

            }
        }

        public ICommand DocumentationCommand { get; private set; }
        public void OnDocumentation(object arg)
        {
            Process.Start("http://"+ ConfigParametersManager.Instance.GetValue("company_web_link_text") + "/");
        }

        /// <summary>
        /// The value "none" is the sentinel for no custom link. The string comparison is exact and
        /// case-sensitive, so any other text sets IsCustomApplication. Only the first custom link
        /// key is checked.
        /// </summary>
        private void GetCustomWebLinks()
        {
            if(ConfigParametersManager.Instance.GetValue("custom_web_link_text_1").Equals("none"))
            {
                IsCustomApplication = false;

            }
            else
            {
                IsCustomApplication = true;
            }
        }

        /// <summary>
        /// Each driver block runs only when its configuration flag is true; the flags are unboxed
        /// with (bool), so they must be stored as booleans. Each enabled CAN driver appends a
        /// newline and then its own entry inside its own try, so one missing driver library yields
        /// "&lt;name&gt; N/A" without hiding the others. Example: with only Kvaser and Peak
        /// enabled, DriverVersion starts null and ends as "\nKvaser v&lt;ver&gt;\nPeak
        /// v&lt;ver&gt;".
        /// </summary>
        private void GetLibVersions()
        {
            if ((bool)ConfigParametersManager.Instance.GetValue("serial_rs232_active"))
            {
                
                DriverVersion += "\n";
                try
                {
                    // The serial entry is assigned, not appended, so it replaces the newline added
                    // just above. With serial and Kvaser enabled the text reads "SerialDrive
                    // v<ver>\nKvaser v<ver>".
                    DriverVersion = "SerialDrive v" + MCLIB_NET.MCLIB_NET.Instance.LibVersionGet(EDriverTypeManaged.SERIAL_PORT);
                }
                catch (Exception)
                {
                    DriverVersion = "SerialDrive N/A";
                }
            }

            if ((bool)ConfigParametersManager.Instance.GetValue("can_open_kvaser_active"))
            {
                DriverVersion += "\n";
                try
                {
                    DriverVersion += "Kvaser v" + MCLIB_NET.MCLIB_NET.Instance.LibVersionGet(EDriverTypeManaged.CAN_OPEN_KVASER);
                }
                catch (Exception)
                {
                    DriverVersion += "Kvaser N/A";
                }
            }

            if ((bool)ConfigParametersManager.Instance.GetValue("can_open_peak_active"))
            {
                DriverVersion += "\n";
                try
                {
                    DriverVersion += "Peak v" + MCLIB_NET.MCLIB_NET.Instance.LibVersionGet(EDriverTypeManaged.CAN_OPEN_PEAK);
                }
                catch (Exception)
                {
                    DriverVersion += "Peak N/A";
                }
            }

            if ((bool)ConfigParametersManager.Instance.GetValue("can_open_ixxat_active"))
            {
                DriverVersion += "\n";
                try
                {
                    DriverVersion += "IXXAT v" + MCLIB_NET.MCLIB_NET.Instance.LibVersionGet(EDriverTypeManaged.CAN_OPEN_IXXAT);
                }
                catch (Exception)
                {
                    DriverVersion += "IXXAT N/A";
                }
            }

            if ((bool)ConfigParametersManager.Instance.GetValue("can_open_vector_active"))
            {
                DriverVersion += "\n";
                try
                {
                    DriverVersion += "Vector v" + MCLIB_NET.MCLIB_NET.Instance.LibVersionGet(EDriverTypeManaged.CAN_OPEN_VECTOR);
                }
                catch (Exception)
                {
                    DriverVersion += "Vector N/A";
                }
            }

            if ((bool)ConfigParametersManager.Instance.GetValue("can_open_lawicel_active"))
            {
                DriverVersion += "\n";
                try
                {
                    DriverVersion += "Lawicel v" + MCLIB_NET.MCLIB_NET.Instance.LibVersionGet(EDriverTypeManaged.CAN_OPEN_LAWICEL);
                }
                catch (Exception)
                {
                    DriverVersion += "Lawicel N/A";
                }
            }

            // The three protocol and library versions below are queried whichever drivers are
            // enabled, each with its own fallback text.
            try
            {
                SerialApiVersion = "SerialProtocol v" + MCLIB_NET.MCLIB_NET.Instance.VersionSerialGet();
            }
            catch (Exception)
            {
                SerialApiVersion = "SerialProtocol N/A";
            }

            try
            {
                CANopenApiVersion = "CANopenProtocol v" + MCLIB_NET.MCLIB_NET.Instance.VersionCANopenAPIGet();
            }
            catch (Exception)
            {
                CANopenApiVersion = "CANopenProtocol N/A";
            }

            try
            {
                ApiVersion = "MCLIB v" + MCLIB_NET.MCLIB_NET.Instance.VersionGet();
            }
            catch (Exception)
            {
                ApiVersion = "MCLIB N/A";
            }


            
        }
    }
}
