/*
 * Hosts three velocity sensorless views, shows the fine-tuning view first and relays settings and
 * button commands to the fine view's view model. The constructor takes that view model from the
 * fine view's DataContext and subscribes to its SignalTypeChanged event, so EnableMotorVisibility
 * follows the chosen signal type. The fine and live tuning commands set the view model's
 * IsScopeSelected flag and raise change notices for both button brushes, which are computed from
 * that flag. Unload unloads all three views and swallows any exception.
 */
using MCManager;
using Microsoft.Practices.Prism.Commands;
using MCTools.ViewModels.SensorlessViewModels.Velocity;
using MCTools.Views.SensorlessViews.Velocity;
using System;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Controls;

namespace MCTools.ViewModels.SensorlessViewModels
{
    class VelocitySensorlessViewModel : ViewModelBase
    {
        private Boolean _bIsProEnabled;

        private VelocityFineSensorlessView _velocityFineSensorlessView;
        private VelocityAutoSensorlessView _velocityAutoSensorlessView;
        private VelocityAnalyticsView _velocityAnalyticsView;

        private object _currentView;

        private Boolean _bEnableMotorVisibility;

        private VelocityFineSensorlessViewModel _vmVFT;
        public VelocitySensorlessViewModel()
        {
            _bIsProEnabled = false;

            _velocityFineSensorlessView = new VelocityFineSensorlessView();
            _velocityAutoSensorlessView = new VelocityAutoSensorlessView();
            _velocityAnalyticsView = new VelocityAnalyticsView();

            // The fine view is also the only view that ChangeOperationMode forwards IsProEnabled
            // to.
            this.CurrentView = this.VelocityFineSensorlessView;

            this.FineTuningCommand = new DelegateCommand<object>(this.OnFineTuning);
            this.LiveTuningCommand = new DelegateCommand<object>(this.OnLiveTuning);

            _bEnableMotorVisibility = true;

            // The cast needs the fine view to have set its DataContext to a
            // VelocityFineSensorlessViewModel while it was being constructed. Any other type makes
            // the constructor throw.
            _vmVFT = (VelocityFineSensorlessViewModel)_velocityFineSensorlessView.DataContext;
            _vmVFT.SignalTypeChanged += SignalTypeChanged;

        }

        public Boolean IsProEnabled
        {
            get { return _bIsProEnabled; }
            set
            {
                _bIsProEnabled = value;

                // This runs after the field is stored, so the fine view model gets the new value
                // before the change notice is raised.
                ChangeOperationMode();

                OnPropertyChanged(nameof(IsProEnabled));
            }
        }

        public object CurrentView
        {
            get { return _currentView; }
            set
            {
                _currentView = value;
                OnPropertyChanged(nameof(CurrentView));
            }
        }

        public VelocityFineSensorlessView VelocityFineSensorlessView
        {
            get { return _velocityFineSensorlessView; }
            set
            {
                _velocityFineSensorlessView = value;
                OnPropertyChanged(nameof(VelocityFineSensorlessView));
            }
        }

        public VelocityAutoSensorlessView VelocityAutoSensorlessView
        {
            get { return _velocityAutoSensorlessView; }
            set
            {
                _velocityAutoSensorlessView = value;
                OnPropertyChanged(nameof(VelocityAutoSensorlessView));
            }
        }

        public VelocityAnalyticsView VelocityAnalyticsView
        {
            get { return _velocityAnalyticsView; }
            set
            {
                _velocityAnalyticsView = value;
                OnPropertyChanged(nameof(VelocityAnalyticsView));
            }
        }
        
        /// <summary>
        /// Both brushes are worked out from IsScopeSelected and have no backing field, so bindings
        /// refresh only when a change notice is raised. For example, with IsScopeSelected true this
        /// returns BaseBrush and LiveTuningButtonColor returns FineTuningHeader.
        /// </summary>
        public Brush FineTuningButtonColor
        {
            get
            {
                if (_vmVFT.IsScopeSelected)
                {
                    return LayoutValues.BaseBrush;
                }
                else
                {
                    return LayoutValues.FineTuningHeader;
                }

            }
        }

        public Brush LiveTuningButtonColor
        {
            get
            {
                if (_vmVFT.IsScopeSelected)
                {
                    return LayoutValues.FineTuningHeader;
                }
                else
                {
                    return LayoutValues.BaseBrush;
                }

            }
        }

        public ICommand FineTuningCommand { get; set; }

        public void OnFineTuning(object arg)
        {

            _vmVFT.IsScopeSelected = false; // Set false that Scope is not displayed
            // Both notices are needed because each command changes the two colors at once. Without
            // them the buttons would keep their old brushes.
            OnPropertyChanged(nameof(FineTuningButtonColor));
            OnPropertyChanged(nameof(LiveTuningButtonColor));
        }

        public ICommand LiveTuningCommand { get; set; }

        public void OnLiveTuning(object arg)
        {

            _vmVFT.IsScopeSelected = true;
            OnPropertyChanged(nameof(FineTuningButtonColor));
            OnPropertyChanged(nameof(LiveTuningButtonColor));
        }

        private void ChangeOperationMode()
        {
            // These are reference comparisons with the view properties. The auto and analytics
            // branches return without forwarding anything, and any other CurrentView object also
            // leaves the value unforwarded.
            if (this.CurrentView == this.VelocityFineSensorlessView)
            {
                _vmVFT.IsProEnabled = this.IsProEnabled;
                return;
            }
            else if (this.CurrentView == this.VelocityAutoSensorlessView)
            {
                return;
            }
            else if (this.CurrentView == this.VelocityAnalyticsView)
            {
                return;
            }
        }

        public Boolean EnableMotorVisibility
        {
            get { return _bEnableMotorVisibility; }
            set
            {
                _bEnableMotorVisibility = value;

                OnPropertyChanged(nameof(EnableMotorVisibility));
            }
        }

        private void SignalTypeChanged(string value)
        {
            // Only the exact string "Step" hides the motor-enable control. Any other value,
            // including null, sets EnableMotorVisibility back to true.
            if (value == "Step")
            {
                EnableMotorVisibility = false;
            }
            else
            {
                EnableMotorVisibility = true;
            }
        }

        public void Load()
        {
        }

        public void Unload()
        {
            // The views unload in order: analytics, auto, fine. If one throws, the later views are
            // skipped and the exception is discarded without being shown.
            try
            {
                _velocityAnalyticsView.Unload();
                _velocityAutoSensorlessView.Unload();
                _velocityFineSensorlessView.Unload();
            }
            catch (Exception)
            {

            }
        }
    }
}
