/*
 * Checks whether a newer software release is listed than the running entry assembly, and supplies
 * that release's version and download link. A single lazily created instance keeps the version and
 * file id found by IsNewVersionAvailable. GetUpdateVersion and GetUpdateUrl therefore return empty
 * or stale data unless that check has run first. Updates count as available only when the
 * "updates_url" configuration value exists.
 */
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Windows;
using Telerik.Windows.Controls;

namespace MCManager.Models
{
    public class UpdatesManager
    {
        private static UpdatesManager instance = null;
        private string _availableVersion = "";
        private string _fileName = "";

        private UpdatesManager()
        {

        }

        public static UpdatesManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new UpdatesManager();
                }
                return instance;
            }
        }

        public bool IsUpdaterAvailable()
        {
            return (ConfigParametersManager.Instance.GetValue("updates_url") != null);
        }

        public bool IsNewVersionAvailable()
        {
            bool bOutdated = false;

            try
            {
                if (IsUpdaterAvailable())
                {
                    DriveInformationDatabase.SoftwareInformationEntry version = DriveInformationDatabase.Instance.getLastSoftwareVersion();
                    _availableVersion = version.version.Replace("v", "");
                    _fileName = version.id.ToString();
                    List<string> available = _availableVersion.Split('.').ToList();
                    List<string> actual = Assembly.GetEntryAssembly().GetName().Version.ToString().Split('.').ToList();
                    string message = "updated";

                    for (int i = 0; i < Math.Min(actual.Count, available.Count); i++)
                    {
                        if (int.Parse(available[i].ToString()) > int.Parse(actual[i].ToString()))
                        {
                            message = "outdated " + Assembly.GetEntryAssembly().GetName().Version.ToString() + " -> " + _availableVersion;
                            bOutdated = true;
                        }
                        else if (int.Parse(available[i].ToString()) < int.Parse(actual[i].ToString()))
                        {
                            break;
                        }
                    }
                    Console.WriteLine(message);
                }
            }
            catch (Exception e)
            { }

            // Any exception, such as a non-numeric version part, ends the check early and returns
            // the result reached so far.
            return bOutdated;
        }

        public string GetActualVersion()
        {
            return Assembly.GetEntryAssembly().GetName().Version.ToString();
        }

        public string GetUpdateVersion()
        {
            return _availableVersion;
        }

        public string GetUpdateUrl()
        {
            string sUrl = "";

            if (IsUpdaterAvailable())
            {
                // Appends the id stored by IsNewVersionAvailable, which stays empty until that
                // check has run.
                sUrl = "https://db.vendor.example/softwares/download/" + _fileName;
            }

            return sUrl;
        }
    }
}
