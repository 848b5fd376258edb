/*
 * Runs the system polarity step of the wizard. It records a starting value of controller object
 * "0x6064"/"0x0" as a software zero, polls that object every 40 ms on a background worker and
 * publishes the difference as ActualPosition. MoveMotor runs the supplied test on a second worker,
 * and when that worker finishes, IsNextEnabled turns true. Next stops polling, stores the chosen
 * polarity, writes the Motion category to the controller, refreshes the dictionary and closes the
 * window. Skip only stops polling and closes the window.
 */
using MCManager.Models;
using System.Threading;
using System.ComponentModel;
using System.Windows.Input;
using Telerik.Windows.Controls;
using MCManager.Views.ConfigurationWizard;
using Microsoft.Practices.Prism.Commands;
using MCLIB_NET;

namespace MCManager.ViewModels.ConfigurationWizard
{
    class SystemPolarityViewModel : ViewModelBase
    {
        public MotionController motionController;

        private RadWindow _window;
        private IObjectsTest Test;

        private double _dActualPosition;
        private bool _bIsPositiveChecked;
        private bool _bIsNegativeChecked;
        private bool _bIsNextEnabled;

        private BackgroundWorker _bWorkerMotor;
        private BackgroundWorker _bWorkerActualPosition;

        /// <summary>
        /// Reused by every poll; each network read replaces it with the freshly read object.
        /// </summary>
        private MCObject actualPositionObject;

        /// <summary>
        /// The raw value read once in the constructor; each later reading is reported relative to
        /// it.
        /// </summary>
        private double swZero;

        public SystemPolarityViewModel(ConfigurationWizardAutoTuningViewModel cwAutoTuningViewModel, RadWindow window, MotionController mc, IObjectsTest test)
        {
            this.motionController = mc;
            this._window = window;
            this.Test = test;

            this._dActualPosition = 0;
            this._bIsPositiveChecked = true;
            this._bIsNegativeChecked = false;
            this._bIsNextEnabled = false;

            // Both the lookup and the first network read happen synchronously in the constructor,
            // before any worker starts.
            this.actualPositionObject = motionController.getObjectByIndex("0x6064", "0x0");
            this.actualPositionObject = motionController.readMCObjectFromNetwork(this.actualPositionObject);
            this.swZero = DataConverter.getNumericValue32(this.actualPositionObject.Value);

            _bWorkerMotor = new BackgroundWorker();
            _bWorkerMotor.DoWork += WorkerDoWork;
            // Cancellation support must be enabled, because BackgroundWorker.CancelAsync throws
            // InvalidOperationException otherwise.
            _bWorkerMotor.WorkerSupportsCancellation = true;
            _bWorkerMotor.RunWorkerCompleted += WorkerWorkCompleted;

            _bWorkerActualPosition = new BackgroundWorker();
            _bWorkerActualPosition.DoWork += WorkerActualPositionDoWork;
            _bWorkerActualPosition.WorkerSupportsCancellation = true;
            _bWorkerActualPosition.RunWorkerCompleted += WorkerActualPositionWorkCompleted;

            // Polling starts as soon as the view model is built and runs until Skip or Next
            // cancels it.
            if (!_bWorkerActualPosition.IsBusy)
            {
                _bWorkerActualPosition.RunWorkerAsync();
            }

            this.SkipCommand = new DelegateCommand<object>(this.OnSkip);
            this.NextCommand = new DelegateCommand<object>(this.OnNext);
        }

        public double ActualPosition
        {
            get
            {
                return this._dActualPosition;
            }
            set
            {
                this._dActualPosition = value;
                this.OnPropertyChanged("ActualPosition");
            }
        }

        public bool IsPositiveChecked
        {
            get
            {
                return this._bIsPositiveChecked;
            }
            set
            {
                this._bIsPositiveChecked = value;
                this.OnPropertyChanged("IsPositiveChecked");
            }
        }

        public bool IsNegativeChecked
        {
            get
            {
                return this._bIsNegativeChecked;
            }
            set
            {
                this._bIsNegativeChecked = value;
                this.OnPropertyChanged("IsNegativeChecked");
            }
        }

        public bool IsNextEnabled
        {
            get
            {
                return this._bIsNextEnabled;
            }
            set
            {
                this._bIsNextEnabled = value;
                this.OnPropertyChanged("IsNextEnabled");
            }
        }

        /// <summary>
        /// A call made while the motor worker is still busy is ignored, so the test runs at most
        /// once at a time.
        /// </summary>
        public void MoveMotor()
        {
            if (!_bWorkerMotor.IsBusy)
            {
                _bWorkerMotor.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Failures here, including a test object that is not an ITest, are shown to the user
        /// through MCManagerClass.ShowError.
        /// </summary>
        public void StopMotor()
        {
            try
            {
                ((ITest)this.Test).Stop();
            }
            catch (System.Exception ex)
            {
                MCManagerClass.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Any exception from Run is caught here, so RunWorkerCompleted still fires and Next
        /// becomes enabled either way.
        /// </summary>
        private void WorkerDoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                ((ITest)this.Test).Run();
            }
            catch
            { 

            }
            
        }

        /// <summary>
        /// Next is unlocked only after the motor test has finished, whether it succeeded or not.
        /// </summary>
        private void WorkerWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.IsNextEnabled = true;
        }

        private void WorkerActualPositionDoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker w = sender as BackgroundWorker;

            // The loop checks CancellationPending on each pass, so after CancelAsync it ends
            // within about one 40 ms sleep plus one read.
            while (true)
            {
                if (w.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                else
                {
                    Thread.Sleep(40);
                    this.actualPositionObject = motionController.readMCObjectFromNetwork(this.actualPositionObject);
                    // The field is written directly and the change is announced by hand. For
                    // example, with swZero 1000 and a new reading of 1250, ActualPosition becomes
                    // 250.
                    this._dActualPosition = DataConverter.getNumericValue32(this.actualPositionObject.Value) - this.swZero;
                    this.OnPropertyChanged("ActualPosition");
                }
            }
        }

        private void WorkerActualPositionWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        public ICommand SkipCommand { get; private set; }

        public void OnSkip(object arg)
        {
            // CancelAsync only sets a request; the polling loop ends on its next check, possibly
            // after the window has closed.
            if (this._bWorkerActualPosition.WorkerSupportsCancellation == true)
            {
                this._bWorkerActualPosition.CancelAsync();
            }
  
            this._window.Close();
        }

        public ICommand NextCommand { get; private set; }

        public void OnNext(object arg)
        {
            if (this._bWorkerActualPosition.WorkerSupportsCancellation == true)
            {
                this._bWorkerActualPosition.CancelAsync();
            }

            // Only IsPositiveChecked is checked: true selects SystemPolarityValues[0], and
            // anything else selects index 1, so the order of that list matters.
            if (this.IsPositiveChecked == true)
            {
                this.motionController.ConfigHelper.MotionSettings.SystemPolarity = this.motionController.ConfigHelper.MotionSettings.SystemPolarityValues[0];
            }
            else
            {
                this.motionController.ConfigHelper.MotionSettings.SystemPolarity = this.motionController.ConfigHelper.MotionSettings.SystemPolarityValues[1];
            }

            // The polarity is written to the controller before the dictionary is updated from the
            // application model.
            CategoryHelper.WriteParametersOfCategory(Category.Motion, this.motionController, false, true, true, CategoryHelper.GetFriendlyCategoryInfo(Category.Motion, this.motionController, true));
            CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.Motion, this.motionController);

            this._window.Close();
        }
    }
}
