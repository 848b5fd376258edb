/*
 * Backs the report page shown at the end of the configuration wizard. The success flag picks the
 * icon name and result text. The constructor reads the drive's documentation link and falls back
 * to an empty string when the lookup throws, which disables the documentation button. Five
 * commands mark the wizard as closed from the report and close its window, and four of them then
 * switch the main toolbar to another page. The documentation and support commands open a link and
 * leave the window open.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;

using Microsoft.Practices.Prism.Commands;

using Telerik.Windows.Controls;
using System.Windows.Media;
using System.Windows;

using MCManager.Models;

namespace MCManager.ViewModels.ConfigurationWizard
{
    internal class ConfigurationWizardReportViewModel : ViewModelBase
    {
        private bool _bIsSuccess;
        private String _resultIcon;
        private String _resultText;

        private ConfigurationWizardViewModel _cWVM;
        private MotionController _motionController;

        /// <summary>
        /// Empty when no link is known; IsDocumentationEnabled and OnDocumentation both test for
        /// the empty string.
        /// </summary>
        private string documentationUrl;

        private bool _bIsSensorless;

        public ConfigurationWizardReportViewModel(MotionController motionController, bool isSuccess, ConfigurationWizardViewModel cWVM, bool isSensorless = false)
        {
            _cWVM = cWVM;
            _motionController = motionController;

            //-------------------------------------------------------------------------------
            // Background colors
            //-------------------------------------------------------------------------------
            BackgroundCorporativeGreenBrush = (SolidColorBrush)LayoutValues.StatusBarBackgroundCorporativeGreenBrush;
            // New brushes built from the same color, so setting their opacity to 25% and 50%
            // leaves the shared layout brush unchanged.
            BackgroundCorporativeGreenBrush25 = new SolidColorBrush(((SolidColorBrush)LayoutValues.StatusBarBackgroundCorporativeGreenBrush).Color);
            BackgroundCorporativeGreenBrush25.Opacity = 0.25;
            BackgroundCorporativeGreenBrush50 = new SolidColorBrush(((SolidColorBrush)LayoutValues.StatusBarBackgroundCorporativeGreenBrush).Color);
            BackgroundCorporativeGreenBrush50.Opacity = 0.5;

            _bIsSuccess = isSuccess;
            if (_bIsSuccess)
            {
                _resultIcon = "check-circle";
                _resultText = "Configuration completed successfully";
            }
            else
            {
                _resultIcon = "times-circle";
                _resultText = "Configuration Failed";
            }

            try
            {
                // Any exception along this chain of lookups is swallowed and leaves an empty link.
                this.documentationUrl = _motionController.OnlineInfo.DriveInfo.documentation_url;
            }
            catch
            {
                this.documentationUrl = "";
            }

            this._bIsSensorless = isSensorless;

            #region Commands
            //-------------------------------------------------------------------------------
            // Buttons commands
            //-------------------------------------------------------------------------------
            this.FineTuningCommand = new DelegateCommand<object>(this.OnFineTuning);
            this.SensorlessTuningCommand = new DelegateCommand<object>(this.OnSensorlessTuning);
            this.MoveCommand = new DelegateCommand<object>(this.OnMove);
            this.ProgramCommand = new DelegateCommand<object>(this.OnProgram);
            this.DocumentationCommand = new DelegateCommand<object>(this.OnDocumentation);
            this.ManualConfigurationCommand = new DelegateCommand<object>(this.OnManualConfiguration);
            this.SupportCommand = new DelegateCommand<object>(this.OnSupport);
            #endregion
        }

        #region Properties
        public SolidColorBrush BackgroundCorporativeGreenBrush { get; }
        public SolidColorBrush BackgroundCorporativeGreenBrush25 { get; }
        public SolidColorBrush BackgroundCorporativeGreenBrush50 { get; }
        public SolidColorBrush BackgroundDefaultBrush { get => ((SolidColorBrush)LayoutValues.StatusBarBackgroundDefaultBrush); }

        public bool IsDocumentationEnabled
        {
            get
            {
                if(!this.documentationUrl.Equals(""))
                {
                    return true;
                }
                return false;
            }
        }

        public bool IsSuccess
        {
            get { return _bIsSuccess; }
            set
            {
                // Keeps the icon and text in step with the flag, using the same choice as the
                // constructor. It raises all three notifications because the backing fields are
                // written directly.
                _bIsSuccess = value;
                if(_bIsSuccess)
                {
                    _resultIcon = "check-circle";
                    _resultText = "Configuration completed successfully";
                }
                else
                {
                    _resultIcon = "times-circle";
                    _resultText = "Configuration Failed";
                }
                this.OnPropertyChanged("IsSuccess");
                this.OnPropertyChanged("ResultIcon");
                this.OnPropertyChanged("ResultText");
            }
        }

        public String ResultIcon
        {
            get { return _resultIcon; }
            set
            {
                _resultIcon = value;
                this.OnPropertyChanged("ResultIcon");
            }
        }

        public String ResultText
        {
            get { return _resultText; }
            set
            {
                _resultText = value;
                this.OnPropertyChanged("ResultText");
            }
        }

        public bool IsSensorless
        {
            get { return _bIsSensorless; }
            set
            {
                _bIsSensorless = value;
                this.OnPropertyChanged("IsSensorless");
            }
        }
        #endregion

        #region Command methods
        public ICommand FineTuningCommand { get; private set; }

        public void OnFineTuning(object arg)
        {
            // The flag is set before Close, so it already reads true while the window is closing.
            // The toolbar switch happens only after the window has closed.
            _cWVM.IsClosedFromReport = true;
            _cWVM._window.Close();

            Toolbar.Instance.SimulateTuneToolbarItemClick();
        }

        public ICommand SensorlessTuningCommand { get; private set; }

        public void OnSensorlessTuning(object arg)
        {
            _cWVM.IsClosedFromReport = true;
            _cWVM._window.Close();

            Toolbar.Instance.SimulateSensorlessToolbarItemClick();
        }

        public ICommand MoveCommand { get; private set; }

        public void OnMove(object arg)
        {
            _cWVM.IsClosedFromReport = true;
            _cWVM._window.Close();

            // Switch to "Motion" page
            Toolbar.Instance.SimulateMotionToolbarItemClick();
        }

        public ICommand ProgramCommand { get; private set; }

        public void OnProgram(object arg)
        {
            _cWVM.IsClosedFromReport = true;
            _cWVM._window.Close();

            Toolbar.Instance.SimulateComposerToolbarItemClick();
        }

        public ICommand DocumentationCommand { get; private set; }

        public void OnDocumentation(object arg)
        {
            // Starts no process when the link is empty, even if the command is invoked while no
            // link is known.
            if (!this.documentationUrl.Equals(""))
            {
                Process.Start(this.documentationUrl);
            }
        }

        public ICommand ManualConfigurationCommand { get; private set; }

        public void OnManualConfiguration(object arg)
        {
            // Only closes the wizard, leaving the main window on its current page with no toolbar
            // switch.
            _cWVM.IsClosedFromReport = true;
            _cWVM._window.Close();
        }

        public ICommand SupportCommand { get; private set; }

        public void OnSupport(object arg)
        {
            // The support link is read from the configuration parameters on each call, not at
            // construction.
            Process.Start(ConfigParametersManager.Instance.GetValue("contact_support_url").ToString());
        }
        #endregion
    }
}
