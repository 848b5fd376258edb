using System;
using System.ComponentModel;
using System.Windows.Input;
using MCLIB_NET;
using MCManager.Models;
using Microsoft.Practices.Prism.Commands;
using Telerik.Windows.Controls;

namespace MCSettings.ViewModels.Autotuning
{
    /// <summary>
    /// The responses a tuning window can show: the controller alone, the open loop or the closed
    /// loop.
    /// </summary>
    public enum SystemResponses
    {
        Controller,
        OpenLoop,
        CloseLoop
    }

    /// <summary>
    /// What the three loop tuning wizards share: the controller the page was opened for, the
    /// wizard's inputs (desired bandwidth, verification signal amplitude, shown response) and the
    /// identification, which runs the drive's test of the loop and takes the values it proposes
    /// into the dictionary and the loop's models.
    /// </summary>
    public abstract class TuningViewModel : ViewModelBase
    {
        protected readonly MotionController _myMC;
        private readonly Category _category;
        private readonly BackgroundWorker _worker = new BackgroundWorker();
        private IObjectsTest _test;
        private double _desiredBandwidth;
        private double _verificationSignalAmplitude;
        private SystemResponses _systemResponse;
        private string _statusMessage = string.Empty;
        private bool _buttonsEnabled = true;

        protected TuningViewModel(Category category)
        {
            _category = category;
            _myMC = MCManagerClass.Instance.getOnlineMCByName(MCManagerClass.Instance.CurrentDriveInfo.Name);
            _worker.DoWork += Worker_DoWork;
            _worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            IdentifyCommand = new DelegateCommand<object>(OnIdentify);
        }

        public RadWindow Window { get; set; }

        /// <summary>
        /// The loop's test on the drive's node, prepared to run.
        /// </summary>
        protected abstract IObjectsTest GetTest(INode node);

        public double DesiredBandwidth
        {
            get { return _desiredBandwidth; }
            set { _desiredBandwidth = value; OnPropertyChanged("DesiredBandwidth"); }
        }

        public double VerificationSignalAmplitude
        {
            get { return _verificationSignalAmplitude; }
            set { _verificationSignalAmplitude = value; OnPropertyChanged("VerificationSignalAmplitude"); }
        }

        public SystemResponses SystemResponse
        {
            get { return _systemResponse; }
            set
            {
                _systemResponse = value;
                OnPropertyChanged("SystemResponse");
                OnPropertyChanged("IsControllerResponse");
                OnPropertyChanged("IsOpenLoopResponse");
                OnPropertyChanged("IsCloseLoopResponse");
            }
        }

        public bool IsControllerResponse { get { return _systemResponse == SystemResponses.Controller; } set { if (value) SystemResponse = SystemResponses.Controller; } }
        public bool IsOpenLoopResponse { get { return _systemResponse == SystemResponses.OpenLoop; } set { if (value) SystemResponse = SystemResponses.OpenLoop; } }
        public bool IsCloseLoopResponse { get { return _systemResponse == SystemResponses.CloseLoop; } set { if (value) SystemResponse = SystemResponses.CloseLoop; } }

        public string StatusMessage
        {
            get { return _statusMessage; }
            private set { _statusMessage = value; OnPropertyChanged("StatusMessage"); }
        }

        public bool ButtonsEnabled
        {
            get { return _buttonsEnabled; }
            private set { _buttonsEnabled = value; OnPropertyChanged("ButtonsEnabled"); }
        }

        public ICommand IdentifyCommand { get; private set; }

        private void OnIdentify(object arg)
        {
            if (_worker.IsBusy)
                return;
            ButtonsEnabled = false;
            StatusMessage = "Running...";
            _worker.RunWorkerAsync();
        }

        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            _test = GetTest(_myMC.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(_myMC.OnlineInfo.NodeID));
            _test.Run();
            foreach (tProposedObjectManaged proposed in _test.ProposedObjects)
            {
                _myMC.setObjectValue(proposed.u32ObjectIndex.ToString(), proposed.u8ObjectSubindex.ToString(), proposed.i64ObjectValue.ToString());
            }
        }

        /// <summary>
        /// The loop's models take the proposed values; a failed run leaves them as they were.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            _test = null;
            if (e.Error != null)
            {
                StatusMessage = ErrorManager.GetFormattedErrorMessage(e.Error.Message);
            }
            else
            {
                CategoryHelper.UpdateModelsFromDictionaryFromCategory(_category, _myMC);
                StatusMessage = "Test finished successfully!";
                OnPropertyChanged(string.Empty);
            }
            ButtonsEnabled = true;
        }

        /// <summary>
        /// Closing the window stops a test still running and hands the loop's edited values to
        /// the dictionary.
        /// </summary>
        public void OnWindowClose()
        {
            try
            {
                if (_test != null)
                    _test.Stop();
            }
            catch (Exception ex)
            {
                MCManagerClass.ShowError(ex.Message);
            }
            CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(_category, _myMC);
        }
    }
}
