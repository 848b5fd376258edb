/*
 * Applies a support configuration code to the connected drive. Apply locks the inputs and starts a
 * BackgroundWorker. DoWork downloads a JSON description for the code, the drive's product id and
 * its serial number, writes each listed register, then runs the hardware-password, store and
 * reboot steps the reply asks for, updating the status text and icon at each stage. A 404 reply
 * shows the server's message; any other failure shows a generic error. When a reboot was
 * requested, the completion handler closes the window and the controller and navigates to the
 * start view; it always re-enables the inputs.
 */
using Microsoft.Practices.Prism.Commands;
using MCLocalization;
using MCManager.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using Newtonsoft.Json;

namespace MCManager.ViewModels
{
    public class RemoteConfigurationViewModel : ViewModelBase
    {
        /// <summary>
        /// One register write from the JSON reply. index and subindex are passed through as text,
        /// and register_value is turned into its decimal string before the write.
        /// </summary>
        public class RemoteConfigurationRegisterEntry
        {
            public string index { get; set; }
            public string subindex { get; set; }
            public long register_value { get; set; }
        }

        /// <summary>
        /// Root of the JSON reply, mapped by Json.NET through property names. The three flags
        /// choose which steps follow the register writes.
        /// </summary>
        public class RemoteConfigurationEntry
        {
            public bool reboot { get; set; }
            public bool hw_password { get; set; }
            public bool store { get; set; }
            public List<RemoteConfigurationRegisterEntry> registers { get; set; }
        }

        /// <summary>
        /// Body of a 404 reply; its message replaces the status text.
        /// </summary>
        public class ErrorMessageEntry
        {
            public string message { get; set; }
        }

        private enum StatusColor
        {
            Error,
            Success
        }

        /// <summary>
        /// Read by ActualStatusColor to pick the status brush.
        /// </summary>
        private StatusColor _eStatusColor = StatusColor.Success;

        #region Attributes

        private BackgroundWorker _bWorkerApplyConfiguration;

        private RadWindow _window;
        private string _sActualStatusText;
        private string _sRemoteConfigurationToken;
        private string _sActualStatusIcon;
        private bool _bIsApplyEnabled;
        private bool _bIsSupportCodeTextBlockEnabled;
        /// <summary>
        /// Set by DoWork when the reply asks for a reboot. The completion handler reads it to
        /// decide whether to close the connection.
        /// </summary>
        private bool _bCloseAndDisconnect;

        private const string ACTUAL_STATUS_TEXT_DEFAULT = "Please enter a valid support configuration code";
        private const string ACTUAL_STATUS_ICON_DEFAULT = "pencil";
        private const string ACTUAL_STATUS_TEXT_APPLYING = "Applying configuration...";
        private const string ACTUAL_STATUS_ICON_APPLYING = "refresh";
        private const string ACTUAL_STATUS_TEXT_STORE = "Storing parameters to NVM...";
        private const string ACTUAL_STATUS_ICON_STORE = "save";
        private const string ACTUAL_STATUS_TEXT_REBOOT = "Rebooting...";
        private const string ACTUAL_STATUS_ICON_REBOOT = "refresh";
        private const string ACTUAL_STATUS_TEXT_FINISHED = "Finished";
        private const string ACTUAL_STATUS_ICON_FINISHED = "tick";
        private const string ACTUAL_STATUS_TEXT_ERROR = "Error occurred";
        private const string ACTUAL_STATUS_ICON_ERROR = "remove";


        #endregion

        private MotionController _motionController;

        #region Constructors

        public RemoteConfigurationViewModel()
        {
            _bCloseAndDisconnect = false;
            _motionController = null;

            _eStatusColor = StatusColor.Success;
            _sActualStatusText = ACTUAL_STATUS_TEXT_DEFAULT;
            _sActualStatusIcon = ACTUAL_STATUS_ICON_DEFAULT;
            _sRemoteConfigurationToken = "";
            _bIsApplyEnabled = false;
            _bIsSupportCodeTextBlockEnabled = true;

            ApplyCommand = new DelegateCommand<object>(OnApplyCommand);

            _bWorkerApplyConfiguration = new BackgroundWorker();
            _bWorkerApplyConfiguration.DoWork += WorkerApplyConfigurationDoWork;
            _bWorkerApplyConfiguration.RunWorkerCompleted += WorkerApplyConfigurationCompleted;
        }

        #endregion

        #region Properties        
        public RadWindow Window
        {
            get { return _window; }
            set
            {
                _window = value;
                OnPropertyChanged("Window");
            }
        }

        /// <summary>
        /// Drive whose OnlineInfo and Node DoWork uses; it must be set before Apply is used.
        /// </summary>
        public MotionController MotionController
        {
            get { return _motionController; }
            set
            {
                _motionController = value;
                OnPropertyChanged("MCOnlineInfo");
            }
        }
        
        public bool IsApplyEnabled
        {
            get { return _bIsApplyEnabled; }
            set
            {
                _bIsApplyEnabled = value;
                OnPropertyChanged("IsApplyEnabled");
            }
        }

        public bool IsSupportCodeTextBlockEnabled
        {
            get { return _bIsSupportCodeTextBlockEnabled; }
            set
            {
                _bIsSupportCodeTextBlockEnabled = value;
                OnPropertyChanged("IsSupportCodeTextBlockEnabled");
            }
        }


        public string RemoteConfigurationToken
        {
            get { return _sRemoteConfigurationToken; }
            set
            {
                _sRemoteConfigurationToken = value;
                OnPropertyChanged("RemoteConfigurationToken");
            }
        }

        public string ActualStatusText
        {
            get { return _sActualStatusText; }
            set
            {
                _sActualStatusText = value;
                OnPropertyChanged("ActualStatusText");
            }
        }

        public string ActualStatusIcon
        {
            get { return _sActualStatusIcon; }
            set
            {
                _sActualStatusIcon = value;
                OnPropertyChanged("ActualStatusIcon");
            }
        }


        /// <summary>
        /// Error maps to the wizard error brush. Every other value looks the brush up in the
        /// window's resources, so Window must be set before this property is read.
        /// </summary>
        public Brush ActualStatusColor
        {
            get
            {
                return _eStatusColor switch
                {
                    StatusColor.Error => LayoutValues.WizardErrorBrush,
                    StatusColor.Success => _window.FindResource("MainCorporativeColor") as SolidColorBrush,
                    _ => _window.FindResource("MainCorporativeColor") as SolidColorBrush
                };
            }
        }

        #endregion

        #region Commands

        public ICommand ApplyCommand { get; private set; }

        /// <summary>
        /// Disabling both inputs keeps the code from changing mid-run and blocks a second Apply
        /// while the worker is busy, which would make RunWorkerAsync throw.
        /// </summary>
        public void OnApplyCommand(object arg)
        {
            IsApplyEnabled = false;
            IsSupportCodeTextBlockEnabled = false;
            _bWorkerApplyConfiguration.RunWorkerAsync();
        }
        #endregion

        private void WorkerApplyConfigurationDoWork(object sender, DoWorkEventArgs e)
        {
            // Stays true unless the run finishes or a 404 message is shown; in that case the check
            // after the catches shows the generic error.
            bool bShowFail = true;
            // Reset so a reboot requested by a previous run does not close the window after this
            // one.
            _bCloseAndDisconnect = false;
           
            ActualStatusIcon = ACTUAL_STATUS_ICON_APPLYING;
            ActualStatusText = "Connecting...";

            try
            {
                // Build url
                
                string sUrl = "https://db.vendor.example/api/remote_configurations/" + RemoteConfigurationToken +  "?product_code=" + _motionController.OnlineInfo.ProductId + "&serial_number=" + _motionController.OnlineInfo.SerialNumber;
                // The code goes into the request path, and the product code and serial number go
                // into the query, so the reply is specific to this drive. DownloadString throws
                // WebException for a non-success status, which is handled below.
                WebClient webClient = new WebClient();
                RemoteConfigurationEntry remoteConfigurationEntry = JsonConvert.DeserializeObject<RemoteConfigurationEntry>(webClient.DownloadString(sUrl).ToString());
                Thread.Sleep(1000);

                // Apply configuration
                ActualStatusText = ACTUAL_STATUS_TEXT_APPLYING;
                ActualStatusIcon = ACTUAL_STATUS_ICON_APPLYING;
                // Writes go out in the order of the JSON array. A null registers list, or a write
                // that throws, stops all later steps and ends in the generic error.
                foreach (RemoteConfigurationRegisterEntry remoteConfigurationRegisterEntry in remoteConfigurationEntry.registers)
                {
                    _motionController.writeMCObjectToNetworkConfirmed(remoteConfigurationRegisterEntry.index, remoteConfigurationRegisterEntry.subindex, remoteConfigurationRegisterEntry.register_value.ToString());
                }
                Thread.Sleep(3000);

                // HW protection
                if (remoteConfigurationEntry.hw_password)
                {
                    // When hw_password is set, these two values are written to object 0x2FF1,
                    // subindex 0, in this order.
                    _motionController.Node.Write(0x2FF1, (byte)0, 33941);
                    _motionController.Node.Write(0x2FF1, (byte)0, 41276);
                    Thread.Sleep(50);
                }

                // Store to NVM
                if (remoteConfigurationEntry.store)
                {
                    ActualStatusText = ACTUAL_STATUS_TEXT_STORE;
                    ActualStatusIcon = ACTUAL_STATUS_ICON_STORE;
                    // The commit runs after the register writes, so it stores the values just
                    // applied.
                    _motionController.CommitParameters();
                    Thread.Sleep(300);
                }

                // Reboot drive
                if (remoteConfigurationEntry.reboot)
                {
                    // Set before the reboot write so the completion handler disconnects even
                    // though errors from that write are ignored.
                    _bCloseAndDisconnect = true;

                    ActualStatusText = ACTUAL_STATUS_TEXT_REBOOT;
                    ActualStatusIcon = ACTUAL_STATUS_ICON_REBOOT;
                    try
                    {
                        // Restart request; exceptions are swallowed, and the four-second wait
                        // gives the drive time before the connection is closed.
                        _motionController.Node.Write(0x2FFF, (byte)0, (uint)0x64747372);
                    }
                    catch
                    {
                    }
                    Thread.Sleep(4000);
                }

                ActualStatusText = ACTUAL_STATUS_TEXT_FINISHED;
                ActualStatusIcon = ACTUAL_STATUS_ICON_FINISHED;
                bShowFail = false;
            }
            catch (WebException ex)
            {
                // ProtocolError with a response means the server answered with an HTTP status.
                // Only 404 is read for a message; other statuses fall through to the generic
                // error.
                if (ex.Status == WebExceptionStatus.ProtocolError && ex.Response != null)
                {
                    try
                    {
                        HttpWebResponse resp = (HttpWebResponse)ex.Response;
                        if (resp.StatusCode == HttpStatusCode.NotFound)
                        {
                            // If the body is not the expected JSON, the empty catch below leaves
                            // bShowFail true.
                            ErrorMessageEntry errorMessageEntry = JsonConvert.DeserializeObject<ErrorMessageEntry>(new StreamReader(resp.GetResponseStream()).ReadToEnd().ToString());
                            ActualStatusText = errorMessageEntry.message;
                            ActualStatusIcon = ACTUAL_STATUS_ICON_ERROR;
                            bShowFail = false;
                        }
                    }
                    catch { }
                }
            }
            catch { }
           
            if (bShowFail)
            {
                ActualStatusText = ACTUAL_STATUS_TEXT_ERROR;
                ActualStatusIcon = ACTUAL_STATUS_ICON_ERROR;
            }

        }

        private void WorkerApplyConfigurationCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Statusbar.Instance.CanPoolDriveInformation = false;

            // Only a requested reboot tears down the connection. Failed runs, and runs without a
            // reboot, keep the window open.
            if (_bCloseAndDisconnect)
            {
                _window.Close();
                MCManagerClass.Instance.closeController(_motionController.OnlineInfo, MotionControllerType.Online, false);
                ServiceLocator.Current.GetInstance<IRegionManager>().RequestNavigate("MainRegion", new Uri("OnlineStartView", UriKind.Relative));
            }
            // Inputs are re-enabled after every run so another code can be entered.
            IsSupportCodeTextBlockEnabled = true;
            IsApplyEnabled = true;
        }
    }
}
