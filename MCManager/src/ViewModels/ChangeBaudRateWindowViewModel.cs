/*
 * Drives a dialog that changes a motion controller's CANopen baud rate and then restarts it. OnOk
 * starts a BackgroundWorker whose DoWork changes the rate, optionally commits parameters, writes a
 * fixed value to object 0x2FFF and waits, updating the OK button's text, image and enabled state
 * along the way. Any failure in that sequence is shown as an error and clears the shared _bAllOk
 * flag. The completion handler reads that flag to either close the window and return to the online
 * start view, or re-enable the button for another try. Status-bar polling of drive information is
 * paused while the work runs.
 */
using MCLIB_NET;
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Input;
using System.Windows.Media;

using Microsoft.Practices.Prism.Commands;
using Telerik.Windows.Controls;
using MCManager.Models;
using MCManager.Models.Enums;
using CommonServiceLocator;
using Microsoft.Practices.Prism.Regions;

namespace MCManager.ViewModels
{
    public class ChangeBaudRateWindowViewModel : ViewModelBase
    {
        private RadWindow _window;
        private MotionController _mc;
        /// <summary>
        /// Baud rate the user has selected; bound through CANopenBaudRate and written to the
        /// controller by the worker.
        /// </summary>
        private BaudRate _eCANopenBaudRate;
        /// <summary>
        /// Rate the controller had when the dialog opened, used only to decide whether the
        /// selection is shown in the modified colour.
        /// </summary>
        private BaudRate _eCurrentCANopenBaudRate;
        private bool _bComitSelected;
        /// <summary>
        /// Success flag shared between DoWork and the completion handler; any caught error sets it
        /// false, and it is reset to true after each completion so the next attempt starts clean.
        /// </summary>
        private bool _bAllOk;
        private BackgroundWorker _bWorkerChangeBaudRateAndRestart;
        private SolidColorBrush _base;
        private SolidColorBrush _modified;

        // Button ok buttonText.
        const string OKBUTTON_TEXT_DEFAULT = "Apply and reboot";
        const string OKBUTTON_TEXT_FINISH = " Finished! Restarting...";
        const string OKBUTTON_TEXT_STORE = "Storing parameters...";
        const string OKBUTTON_TEXT_CHANGEBAUDRATE = "Changing Baud Rate...";
        string _sOkButtonImage;
        string _sOkButtonText;
        bool _bOkButtonEnabled;

        public ChangeBaudRateWindowViewModel(MotionController mc, BaudRate eCANopenBaudRate, BaudRate eCurrentCANopenBaudRate)
        {
            this._mc = mc;
            // Brushes are built once here, so CANopenBaudRateColor returns one of these two
            // instances instead of creating a brush on every read.
            _base = new SolidColorBrush(LayoutValues.BaseColor);
            _modified = new SolidColorBrush(LayoutValues.ModifiedColor);
            this._eCANopenBaudRate = eCANopenBaudRate;
            this._eCurrentCANopenBaudRate = eCurrentCANopenBaudRate;
            _bAllOk = true;
            this.CommitSelected = false;
            OkButtonText = OKBUTTON_TEXT_DEFAULT;
            OkButtonImage = "";
            OkButtonEnabled = true;
            // Cancellation is off, so once started the change, commit and restart sequence runs to
            // its end or to the first error.
            _bWorkerChangeBaudRateAndRestart = new BackgroundWorker();
            _bWorkerChangeBaudRateAndRestart.DoWork += WorkerChangeNodeAndRestartDoWork;
            _bWorkerChangeBaudRateAndRestart.WorkerSupportsCancellation = false;
            _bWorkerChangeBaudRateAndRestart.RunWorkerCompleted += WorkerChangeNodeAndRestartCompleted;

            this.CancelCommand = new DelegateCommand<object>(this.OnCancel);
            this.OkCommand = new DelegateCommand<object>(this.OnOk);
        }

        private void WorkerChangeNodeAndRestartCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Polling is re-enabled on both the success and failure paths, undoing the pause set
            // at the start of DoWork.
            Statusbar.Instance.CanPoolDriveInformation = true;
            // On success the old connection is closed and MainRegion is navigated to
            // OnlineStartView; on failure the window stays open with the button restored to its
            // initial state.
            if (_bAllOk)
            {
                this.Window.Close();
                MCManagerClass.Instance.closeController(_mc.OnlineInfo, MotionControllerType.Online, false);
                
                IRegionManager regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
                regionManager.RequestNavigate("MainRegion", new Uri("OnlineStartView", UriKind.Relative));
            }
            else
            {
                OkButtonEnabled = true;
                OkButtonText = OKBUTTON_TEXT_DEFAULT;
                OkButtonImage = "";
            }
            _bAllOk = true;
        }

        // Background worker function for changing the baud rate
        private void WorkerChangeNodeAndRestartDoWork(object sender, DoWorkEventArgs e)
        {
            // Drive-information polling is paused while the controller is being reconfigured and
            // restarted.
            Statusbar.Instance.CanPoolDriveInformation = false;

            try
            {
                // Changing baud rate.
                OkButtonEnabled = false;
                OkButtonImage = "ambulance";
                OkButtonText = OKBUTTON_TEXT_CHANGEBAUDRATE;                
                // An exception here jumps to the outer catch, so neither the commit nor the
                // restart write happens.
                _mc.ChangeCANopenBaudRate(_eCANopenBaudRate);

                // Committing parameters.
                if (_bComitSelected)
                {
                    try
                    {
                        OkButtonText = OKBUTTON_TEXT_STORE;
                        _mc.CommitParameters();
                        Thread.Sleep(300);
                    }
                    catch
                    {
                        // Any commit failure is replaced with this message, which the outer catch
                        // reports; the rate change has already been applied by this point and the
                        // restart write is skipped.
                        throw new Exception("The baud rate was changed successfully, but an error occurred" + Environment.NewLine +
                                            "while storing the parameters to the non-volatile memory.");
                    }
                }

                // Restarting
                OkButtonText = OKBUTTON_TEXT_FINISH;
                try
                {
                    // Errors from this write are swallowed, so a failure here neither clears
                    // _bAllOk nor shows an error; the 4000 ms sleep runs either way before
                    // completion closes the window.
                    _mc.Node.Write<uint>(0x2FFF, 0x00, 1685353330u);
                }
                catch { }
                Thread.Sleep(4000);

            }
            catch (Exception err)
            {
                _bAllOk = false;
                MCManagerClass.ShowError(ErrorManager.GetFormattedErrorMessage(err.Message));
            }
        }

        public RadWindow Window { get { return _window; } set { _window = value; OnPropertyChanged("Window"); } }
        
        // Okbutton image property.
        public string OkButtonImage { get { return _sOkButtonImage; } set { _sOkButtonImage = value; OnPropertyChanged("OkButtonImage"); } }

        // Okbutton text property
        public string OkButtonText { get { return _sOkButtonText; } set { _sOkButtonText = value; OnPropertyChanged("OkButtonText"); } }

        // Okbutton enabled.
        public bool OkButtonEnabled { get { return _bOkButtonEnabled; } set { _bOkButtonEnabled = value; OnPropertyChanged("OkButtonEnabled"); } }

        // Commit.
        public bool CommitSelected { get { return _bComitSelected; } set { _bComitSelected = value; OnPropertyChanged("CommitSelected"); } }

        public BaudRate CANopenBaudRate
        {
            get { return _eCANopenBaudRate; }
            set
            {
                _eCANopenBaudRate = value;
                OnPropertyChanged("CANopenBaudRate");
                // The colour depends on the selected rate, so its binding is told to re-read it
                // whenever the rate changes.
                OnPropertyChanged("CANopenBaudRateColor");
            }
        }

        /// <summary>
        /// retrieve foreground for label.
        /// </summary>
        public Brush CANopenBaudRateColor
        {
            get
            {
                // Modified colour only when the node with the controller's node ID on channel 0 is
                // a CAN node and the selection differs from the rate read at open; selecting the
                // opening rate again returns _base.
                if ((_mc.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(_mc.OnlineInfo.NodeID) is CANNode) && (_eCANopenBaudRate != _eCurrentCANopenBaudRate))
                {
                    return _modified;
                }
                else
                {
                    return _base;
                }
            }
        }

        #region CancelCommand

        public ICommand CancelCommand { get; private set; }

        public void OnCancel(object arg)
        {
            this.Window.Close();
        }

        #endregion

        #region OkCommand

        public ICommand OkCommand { get; private set; }

        public void OnOk(object arg)
        {
            // RunWorkerAsync throws InvalidOperationException on a busy BackgroundWorker, so
            // clicks while the sequence runs are ignored.
            if (_bWorkerChangeBaudRateAndRestart.IsBusy)
            {
                return;
            }
            _bWorkerChangeBaudRateAndRestart.RunWorkerAsync();
        }

        #endregion
    }
}
