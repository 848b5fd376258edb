/*
 * Hosts the open-loop fine-tuning view and passes settings on to its view model. The constructor
 * creates the view, makes it the current view and takes the OpenloopFineSensorlessViewModel from
 * its DataContext. IsProEnabled is then forwarded to that view model whenever the fine view is
 * current. The tuning commands only raise change notices for the button colours, and Unload passes
 * through to the view.
 */
using MCManager;
using MCTools.Views.SensorlessViews.Openloop;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Controls;

namespace MCTools.ViewModels.SensorlessViewModels.Openloop
{
    class OpenloopSensorlessViewModel : ViewModelBase
    {
        #region Attributes
        private bool _bIsProEnabled;
        private OpenloopFineSensorlessView _openloopFineSensorlessView;
        private Object _currentView;
        private bool _bEnableMotorVisibility;
        private OpenloopFineSensorlessViewModel _vmOLFT;
        #endregion

        #region Constructor
        public OpenloopSensorlessViewModel()
        {
            _bIsProEnabled = false;
            _openloopFineSensorlessView = new OpenloopFineSensorlessView();
            // Making the fine view current at construction is what lets ChangeOperationMode
            // forward IsProEnabled.
            CurrentView = VelocityFineSensorlessView;
            FineTuningCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(this.OnFineTuning);
            LiveTuningCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(this.OnLiveTuning);
            _bEnableMotorVisibility = true;
            // The view is expected to have set its own OpenloopFineSensorlessViewModel as
            // DataContext. The direct cast throws if it holds any other type.
            _vmOLFT = (OpenloopFineSensorlessViewModel)_openloopFineSensorlessView.DataContext; ;
        }
        #endregion
        #region Properties

        public bool IsProEnabled
        {
            get { return _bIsProEnabled; }
            set
            {
                _bIsProEnabled = value;
                ChangeOperationMode();
                OnPropertyChanged("IsProEnabled");
            }
        }

        public Object CurrentView
        {
            get { return _currentView; }
            set
            {
                _currentView = value;
                OnPropertyChanged("CurrentView");
            }
        }

        public OpenloopFineSensorlessView VelocityFineSensorlessView
        {
            get { return _openloopFineSensorlessView; }
            set
            {
                _openloopFineSensorlessView = value;
                OnPropertyChanged("OpenloopFineSensorlessView");
            }
        }
        /// <summary>
        /// Both colours return the same LayoutValues brush, so the notices raised by the commands
        /// re-read the same value.
        /// </summary>
        public Brush FineTuningButtonColor
        {
            get { return LayoutValues.FineTuningHeader; }
        }
        public Brush LiveTuningButtonColor
        {
            get { return LayoutValues.FineTuningHeader; }
        }

        public bool EnableMotorVisibility
        {
            get { return _bEnableMotorVisibility; }
            set
            {
                _bEnableMotorVisibility = value;
                OnPropertyChanged("EnableMotorVisibility");
            }
        }
        #endregion
        #region Commands
        public ICommand FineTuningCommand { get; set; }
        public void OnFineTuning(object arg)
        {
            OnPropertyChanged("FineTuningButtonColor");
            OnPropertyChanged("LiveTuningButtonColor");
        }

        public ICommand LiveTuningCommand { get; set; }
        public void OnLiveTuning(object arg)
        {
            OnPropertyChanged("FineTuningButtonColor");
            OnPropertyChanged("LiveTuningButtonColor");
        }
        #endregion
        #region User methods
        private void ChangeOperationMode()
        {
            // Forwards the flag only while the fine view is current; with any other view the flag
            // stays local.
            if (CurrentView == VelocityFineSensorlessView)
            {
                _vmOLFT.IsProEnabled = IsProEnabled;
            }
        }
        private void SignalTypeChanged(string value)
        {
            // "Step" hides the enable motor control; any other value, null included, shows it.
            if (value == "Step")
            {
                EnableMotorVisibility = false;
            }
            else
            {
                EnableMotorVisibility = true;
            }
        }

        #endregion
        #region Generic methods

        public void Load()
        {
        }

        public void Unload()
        {
            // Errors from the view's Unload are ignored.
            try
            {
                _openloopFineSensorlessView.Unload();
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
