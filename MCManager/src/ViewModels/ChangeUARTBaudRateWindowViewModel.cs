/*
 * Changes the drive's UART baud rate and restarts the drive. OK starts a BackgroundWorker whose
 * DoWork pauses status polling and steps the button text through the change, optional commit and
 * restart stages. It sends the new rate, requests the restart and waits. Any failure clears
 * _bAllOk and shows an error. The completion handler resumes polling and reads _bAllOk: on success
 * it closes the window, drops the controller connection and navigates to OnlineStartView; on
 * failure it restores the button so the user can retry.
 */
using Telerik.Windows.Controls;
using Microsoft.Practices.Prism.Commands;
using MCLocalization;
using MCManager.Models;
using MCManager.Models.Enums;
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;

namespace MCManager.ViewModels
{
    public class ChangeUARTBaudRateWindowViewModel : ViewModelBase
    {
        private RadWindow _window;
        private MotionController _mc;
        private bool _bComitSelected;
        /// <summary>
        /// Success flag written by DoWork and read by the completion handler. It is reset to true
        /// after every run, so one failed attempt does not mark the next as failed.
        /// </summary>
        private bool _bAllOk;
        private BackgroundWorker _bWorkerChangeBaudRateAndRestart;

        private UARTBaudRate _eUARTBaudRate;

        private SolidColorBrush _base, _modified;

        private const string OKBUTTON_TEXT_DEFAULT = "Apply and reboot";
        private const string OKBUTTON_TEXT_FINISH = " Finished! Restarting...";
        private const string OKBUTTON_TEXT_STORE = "Storing parameters...";
        private const string OKBUTTON_TEXT_CHANGEBAUDRATE = "Changing Baud Rate...";

        private string _sOkButtonImage;
        private string _sOkButtonText;
        private bool _bOkButtonEnabled;

        public ChangeUARTBaudRateWindowViewModel(MotionController mc)
        {
            _mc = mc;

            _base = new SolidColorBrush(LayoutValues.BaseColor);
            _modified = new SolidColorBrush(LayoutValues.ModifiedColor);

            _bAllOk = true;
            CommitSelected = false;
            OkButtonText = OKBUTTON_TEXT_DEFAULT;
            OkButtonImage = "";
            OkButtonEnabled = true;
            // Starts at the drive's current rate, so the selector shows that rate until the user
            // picks another.
            _eUARTBaudRate = mc.OnlineInfo.UARTBaudRate;

            _bWorkerChangeBaudRateAndRestart = new BackgroundWorker();
            _bWorkerChangeBaudRateAndRestart.DoWork += WorkerChangeNodeAndRestartDoWork;
            _bWorkerChangeBaudRateAndRestart.WorkerSupportsCancellation = false;
            _bWorkerChangeBaudRateAndRestart.RunWorkerCompleted += WorkerChangeNodeAndRestartCompleted;

            CancelCommand = new DelegateCommand<object>(OnCancel);
            OkCommand = new DelegateCommand<object>(OnOk);
        }

        /// <summary>
        /// Runs after DoWork has finished, whether it succeeded or failed. Polling is resumed on
        /// both paths before _bAllOk is checked.
        /// </summary>
        private void WorkerChangeNodeAndRestartCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Statusbar.Instance.CanPoolDriveInformation = true;

            if (_bAllOk)
            {
                _window.Close();
                // The drive has just been asked to restart, so the online controller is closed and
                // the user is sent back to the start view to connect again.
                MCManagerClass.Instance.closeController(_mc.OnlineInfo, MotionControllerType.Online, false);

                ServiceLocator.Current.GetInstance<IRegionManager>().RequestNavigate("MainRegion", new Uri("OnlineStartView", UriKind.Relative));
            }
            else
            {
                // Restores the initial button state from the constructor so OK can be pressed
                // again.
                OkButtonEnabled = true;
                OkButtonText = OKBUTTON_TEXT_DEFAULT;
                OkButtonImage = "";
            }
            _bAllOk = true;
        }

        private void WorkerChangeNodeAndRestartDoWork(object sender, DoWorkEventArgs e)
        {
            Statusbar.Instance.CanPoolDriveInformation = false;

            try
            {
                // OnOk does not disable anything itself, and it ignores a click while the worker
                // is busy.
                OkButtonEnabled = false;
                OkButtonImage = "ambulance";
                OkButtonText = OKBUTTON_TEXT_CHANGEBAUDRATE;

                // An exception here skips the commit and restart steps and lands in the outer
                // catch.
                _mc.ChangeUARTBaudRate(_eUARTBaudRate);

                if (_bComitSelected)
                {
                    // A commit failure is rethrown with a message saying the rate itself was
                    // already changed, so the user knows only the store step failed.
                    try
                    {
                        OkButtonText = OKBUTTON_TEXT_STORE;

                        _mc.CommitParameters();
                        // Pauses 300 ms after the commit before the restart request is written.
                        Thread.Sleep(300);
                    }
                    catch
                    {
                        throw new Exception("The baud rate was changed successfully, "
                          + "but an error occurred"
                          + Environment.NewLine
                          + "while storing the parameters to the non-volatile memory.");
                    }
                }
                OkButtonText = OKBUTTON_TEXT_FINISH;
                try
                {
                    // Restart request written to object 0x2FFF, subindex 0. Any exception is
                    // swallowed, so an error here still counts as success and the connection is
                    // torn down afterwards.
                    _mc.Node.Write(0x2FFF, (byte)0, (uint)0x64747372);
                }
                catch
                {
                }
                // Waits four seconds before the completion handler closes the connection.
                Thread.Sleep(4000);
            }
            catch (Exception ex)
            {
                _bAllOk = false;
                // ex.Message is either the controller's own message or the commit text built
                // above.
                MCManagerClass.ShowError(
                    ErrorManager.GetFormattedErrorMessage(
                        ex.Message));
            }
        }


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

        public string OkButtonImage
        {
            get { return _sOkButtonImage; }
            set
            {
                _sOkButtonImage = value;
                OnPropertyChanged("OkButtonImage");
            }
        }

        public string OkButtonText
        {
            get { return _sOkButtonText; }
            set
            {
                _sOkButtonText = value;
                OnPropertyChanged("OkButtonText");
            }
        }

        public bool OkButtonEnabled
        {
            get { return _bOkButtonEnabled; }
            set
            {
                _bOkButtonEnabled = value;
                OnPropertyChanged("OkButtonEnabled");
            }
        }


        public bool CommitSelected
        {
            get { return _bComitSelected; }
            set
            {
                _bComitSelected = value;
                OnPropertyChanged("CommitSelected");
            }
        }

        /// <summary>
        /// Rate picked in the dialog; DoWork reads it when OK is pressed.
        /// </summary>
        public UARTBaudRate UARTBaudRate
        {
            get { return _eUARTBaudRate; }
            set
            {
                _eUARTBaudRate = value;
                OnPropertyChanged("UARTBaudRate");
                OnPropertyChanged("CANopenBaudRateColor");
            }
        }

        #endregion

        #region Commands
        public ICommand CancelCommand { get; private set; }
        public void OnCancel(object arg)
        {
            _window.Close();
        }

        public ICommand OkCommand { get; private set; }
        public void OnOk(object arg)
        {
            // RunWorkerAsync throws InvalidOperationException when the worker is already running,
            // so a second click during a run is dropped here instead.
            if (_bWorkerChangeBaudRateAndRestart.IsBusy)
            {
                return;
            }
            _bWorkerChangeBaudRateAndRestart.RunWorkerAsync();
        }
        #endregion
    }
}
