/*
 * Drives a dialog that assigns a new node ID to a motion controller and then restarts it, starting
 * from the controller's current NetworkID. OnOk runs a BackgroundWorker that changes the ID,
 * optionally commits parameters, writes a fixed value to object 0x2FFF and waits, while updating
 * the OK button's bound text, image and enabled state. A failed ID change, a failed commit or any
 * other exception is shown as an error and clears _bAllOk. The completion handler then either
 * closes the window, closes the controller and shows OnlineStartView, or re-enables the button.
 */
using MCLIB_NET;
using MCManager.Models;
using MCManager.Models.Enums;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace MCManager.ViewModels
{
    public class ChangeNodeIDWindowViewModel : ViewModelBase
    {
        private RadWindow _window;
        private MotionController _mc;
        private byte _u8NodeId;
        private bool _bComitSelected;
        /// <summary>
        /// Written by DoWork, then read and reset to true by the completion handler, so each
        /// attempt starts as successful.
        /// </summary>
        private bool _bAllOk;
        private BackgroundWorker _bWorkerChangeNodeAndRestart;

        // Button ok buttonText.
        const string OKBUTTON_TEXT_DEFAULT = "Apply and reboot";
        const string OKBUTTON_TEXT_FINISH = "Finished! Restarting...";
        const string OKBUTTON_TEXT_STORE = "Storing parameters...";
        const string OKBUTTON_TEXT_CHANGENODEID = " Changing Node ID...";
        string _sOkButtonImage;
        string _sOkButtonText;
        bool _bOkButtonEnabled;

        public ChangeNodeIDWindowViewModel(MotionController mc)
        {
            this._mc = mc;
            // The editable ID starts at the controller's current ID, so applying without edits
            // sends the same value.
            this._u8NodeId = _mc.NetworkID;
            _bAllOk = true;
            this.CommitSelected = false;
            OkButtonText = OKBUTTON_TEXT_DEFAULT;
            OkButtonImage = "";
            OkButtonEnabled = true;
            _bWorkerChangeNodeAndRestart = new BackgroundWorker();
            _bWorkerChangeNodeAndRestart.DoWork += WorkerChangeNodeAndRestartDoWork;
            _bWorkerChangeNodeAndRestart.WorkerSupportsCancellation = false;
            _bWorkerChangeNodeAndRestart.RunWorkerCompleted += WorkerChangeNodeAndRestartCompleted;

            this.CancelCommand = new DelegateCommand<object>(this.OnCancel);
            this.OkCommand = new DelegateCommand<object>(this.OnOk);
        }

        private void WorkerChangeNodeAndRestartCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Undoes the polling pause from DoWork whether or not the sequence succeeded.
            Statusbar.Instance.CanPoolDriveInformation = true;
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
            // Reset after the branch so a failed attempt does not leave the next click marked as
            // failed.
            _bAllOk = true;
        }

        // Background worker function for changing the node id
        private void WorkerChangeNodeAndRestartDoWork(object sender, DoWorkEventArgs e)
        {
            Statusbar.Instance.CanPoolDriveInformation = false;
            try
            {
                // Changing node id.
                OkButtonEnabled = false;
                OkButtonImage = "ambulance";
                OkButtonText = OKBUTTON_TEXT_CHANGENODEID;
                // ChangeNodeID reports failure through its result, so the result is checked and
                // turned into an exception that the shared catch shows.
                MCObjectIOResult result = _mc.ChangeNodeID(_u8NodeId);

                if (result.ErrorFound)
                {
                    throw new Exception(result.ErrorInfo.ErrorInfo);
                }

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
                        // Any commit error becomes this fixed message; the new ID has already been
                        // applied, and the restart write is skipped.
                        throw new Exception("The node ID was changed successfully, but an error occurred" + Environment.NewLine +
                                            "while storing the parameters to the non-volatile memory.");
                    }
                }

                // Restarting
                OkButtonText = OKBUTTON_TEXT_FINISH;
                try
                {
                    // Failures of this write are ignored and do not affect _bAllOk; the fixed 4000
                    // ms sleep follows regardless, keeping the worker busy before completion runs.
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

        public byte NodeID 
        { 
            get { return _u8NodeId; } 
            set { _u8NodeId = value; 
                  OnPropertyChanged(() => NodeID);
                  // NodeIDHex is derived from the same field, so both bindings are refreshed
                  // together.
                  OnPropertyChanged(() => NodeIDHex);
            } 
        }

        // Okbutton image property.
        public string OkButtonImage { get { return _sOkButtonImage; } set { _sOkButtonImage = value; OnPropertyChanged("OkButtonImage"); } }

        // Okbutton text property
        public string OkButtonText { get { return _sOkButtonText; } set { _sOkButtonText = value; OnPropertyChanged("OkButtonText"); } }

        // Okbutton enabled.
        public bool OkButtonEnabled { get { return _bOkButtonEnabled; } set { _bOkButtonEnabled = value; OnPropertyChanged("OkButtonEnabled"); } }

        /// <summary>
        /// Two-digit uppercase hex in parentheses, e.g. 10 gives "( 0x0A )" and 255 gives "( 0xFF
        /// )".
        /// </summary>
        public string NodeIDHex { get { return "( 0x" + _u8NodeId.ToString("X2") + " )";} }

        public bool CommitSelected { get { return _bComitSelected; } set { _bComitSelected = value; OnPropertyChanged("CommitSelected"); } }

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
            // Ignores clicks while the worker runs, since RunWorkerAsync on a busy
            // BackgroundWorker throws.
            if (_bWorkerChangeNodeAndRestart.IsBusy)
            {
                return;
            }
            _bWorkerChangeNodeAndRestart.RunWorkerAsync();
        }

        #endregion        
    }
}
