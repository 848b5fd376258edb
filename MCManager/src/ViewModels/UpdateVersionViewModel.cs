/*
 * Backs the update dialog. It shows the installed and available versions from UpdatesManager,
 * downloads the installer from the update URL into the application's log folder, reports progress
 * as a whole percentage, and then launches the downloaded file. InstallEnabled and InstallText
 * move from "Download and Install" to "Downloading..." and "Downloaded, Installing...". They
 * return to "Try Again" when the download fails or the installer process ends.
 */
using Microsoft.Practices.Prism.Commands;
using MCManager.Models;
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows.Input;

namespace MCManager.ViewModels
{
    class UpdateVersionViewModel : Telerik.Windows.Controls.ViewModelBase
    {
        private string _actualVersion;
        private string _updateVersion;

        private double _progressBarValue;
        private bool _bInstallEnabled = true;
        private string _sInstallText = "Download and Install";

        public UpdateVersionViewModel()
        {
            _actualVersion = UpdatesManager.Instance.GetActualVersion();
            _updateVersion = UpdatesManager.Instance.GetUpdateVersion();

            _progressBarValue = 0;

            InstallCommand = new DelegateCommand<object>(this.OnInstall);
        }

        public String ActualVersion
        {
            get
            {
                return _actualVersion;
            }
            set
            {
                _actualVersion = value;
                OnPropertyChanged("ActualVersion");
            }
        }

        public String UpdateVersion
        {
            get
            {
                return _updateVersion;
            }
            set
            {
                _updateVersion = value;
                OnPropertyChanged("UpdateVersion");
            }
        }
        public double ProgressBarValue
        {
            get
            {
                return _progressBarValue;
            }
            set
            {
                _progressBarValue = value;
                OnPropertyChanged("ProgressBarValue");
            }
        }

        public bool InstallEnabled
        {
            get
            {
                return _bInstallEnabled;
            }
            set
            {
                _bInstallEnabled = value;
                OnPropertyChanged("InstallEnabled");
            }
        }

        public String InstallText
        {
            get
            {
                return _sInstallText;
            }
            set
            {
                _sInstallText = value;
                OnPropertyChanged("InstallText");
            }
        }

        public ICommand InstallCommand { get; private set; }

        public void OnInstall(object arg)
        {
            // The WebClient is created and started on a new thread. DownloadFileAsync returns at
            // once, so that thread ends quickly and the progress and completion handlers below
            // carry the rest of the flow.
            var thread = new System.Threading.Thread(
            () =>
            {
                WebClient localwebClient = new WebClient();
                localwebClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(DownloadProgressChanged);
                localwebClient.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(DownloadFileCompleted);
                localwebClient.DownloadFileAsync(new Uri(UpdatesManager.Instance.GetUpdateUrl()), AssemblyDirectory + @"\log\a.msi");
            });
            thread.Start();

            // InstallEnabled is cleared right after the thread starts; only InstallCancelled sets
            // it again.
            InstallEnabled = false;
            InstallText = "Downloading...";
        }


        /// <summary>
        /// Both byte counts pass through string parsing to become doubles, and the percentage is
        /// truncated, not rounded. Example: 1,536 of 2,048 bytes gives 75.0, so ProgressBarValue
        /// becomes 75.
        /// </summary>
        private void DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            double bytesIn = double.Parse(e.BytesReceived.ToString());
            double totalBytes = double.Parse(e.TotalBytesToReceive.ToString());
            double percentage = bytesIn / totalBytes * 100;
            ProgressBarValue = int.Parse(Math.Truncate(percentage).ToString());
        }

        private void DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            // A failed or cancelled download resets the button to "Try Again" and skips the
            // install.
            if (e.Error != null || e.Cancelled)
            {
                InstallCancelled(sender, e);
                return;
            }

            InstallText = "Downloaded, Installing...";

            // The file name is the same path the download wrote to, so the two must change
            // together. EnableRaisingEvents is required for Exited to fire. Exited resets the
            // button once the installer ends, and a start failure resets it at once.
            System.Diagnostics.Process myProcess = new System.Diagnostics.Process
            {
                StartInfo = { FileName = AssemblyDirectory + @"\log\a.msi" },
                EnableRaisingEvents = true
            };
            myProcess.Exited += InstallCancelled;
            try
            {
                myProcess.Start();
            }
            catch (Exception)
            {
                InstallCancelled(sender, e);
            }

        }
        private void InstallCancelled(object sender, EventArgs e)
        {
            InstallText = "Try Again";
            InstallEnabled = true;
        }

        public static string AssemblyDirectory
        {
            get
            {
                UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
                return Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
            }
        }


    }
}
