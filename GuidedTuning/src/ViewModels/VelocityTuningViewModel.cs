/*
 * Hosts the velocity tuning views and switches the fine tuning view model between its fine tuning
 * and live (scope) modes. Unlike the torque host, the two commands leave CurrentView alone. They
 * set IsScopeSelected on the fine tuning view model and raise notices for the two button brushes,
 * which read that flag. The constructor subscribes to SignalTypeChanged, so a "Step" signal hides
 * the enable-motor control. IsProEnabled reaches the fine tuning view model only while that view
 * is current.
 */
using GuidedTuning.Views.Velocity;
using MCManager;
using MCManager.Models;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Controls;
using GuidedTuning.ViewModels.Velocity;

namespace GuidedTuning.ViewModels
{
    internal class VelocityTuningViewModel : ViewModelBase
    {
        bool _bIsProEnabled;

        private VelocityFineTuningView _velocityFineTuningView;
        private VelocityAutoTuningView _velocityAutoTuningView;
        private VelocityAnalyticsView _velocityAnalyticsView;
        private object _currentView;
        private bool _bEnableMotorVisibility;

        /// <summary>
        /// The fine tuning view's DataContext is taken once in the constructor; replacing
        /// VelocityFineTuningView later changes neither this reference nor the event subscription.
        /// </summary>
        private VelocityFineTuningViewModel _vmVFT;

        public VelocityTuningViewModel()
        {
            _bIsProEnabled = false;
            _velocityFineTuningView = new VelocityFineTuningView();    
            _velocityAutoTuningView = new VelocityAutoTuningView();
            _velocityAnalyticsView = new VelocityAnalyticsView();
            // Assigned to the field directly, so construction raises no notice and does not run
            // ChangeOperationMode.
            _currentView = VelocityFineTuningView;
            FineTuningCommand = new DelegateCommand<object>(OnFineTuning);
            LiveTuningCommand = new DelegateCommand<object>(OnLiveTuning);
            _bEnableMotorVisibility = true;

            // The cast throws if the DataContext is not a VelocityFineTuningViewModel, so
            // construction fails before the event is subscribed.
            _vmVFT = (VelocityFineTuningViewModel)_velocityFineTuningView.DataContext;
            _vmVFT.SignalTypeChanged += new VelocityFineTuningViewModel.SignalTypeHandler(SignalTypeChanged);

        }

        public bool IsProEnabled
        {
            get
            {
                return _bIsProEnabled;
            }

            set
            {
                _bIsProEnabled = value;
                // Passed on only when CurrentView is the fine tuning view; nothing in this class
                // changes CurrentView after the constructor.
                ChangeOperationMode();
                OnPropertyChanged("IsProEnabled");
            }
        }

        public object CurrentView
        {
            get
            {
                return _currentView;
            }
            set
            {
                _currentView = value;
                OnPropertyChanged("CurrentView");
            }
        }

        public VelocityFineTuningView VelocityFineTuningView
        {
            get
            {
                return _velocityFineTuningView;
            }

            set
            {
                _velocityFineTuningView = value;
                OnPropertyChanged("VelocityFineTuningView");
            }
        }

        public VelocityAutoTuningView VelocityAutoTuningView
        {
            get
            {
                return _velocityAutoTuningView;
            }

            set
            {
                _velocityAutoTuningView = value;
                OnPropertyChanged("VelocityAutoTuningView");
            }
        }

        public VelocityAnalyticsView VelocityAnalyticsView
        {
            get
            {
                return _velocityAnalyticsView;
            }

            set
            {
                _velocityAnalyticsView = value;
                OnPropertyChanged("VelocityAnalyticsView");
            }
        }

        public Brush FineTuningButtonColor
        {
            get
            {
                // The two brushes are always opposite: with the scope selected, the fine tuning
                // button gets BaseBrush and the live tuning button gets the header brush, and the
                // reverse otherwise.
                if (_vmVFT.IsScopeSelected)
                {
                    return LayoutValues.BaseBrush;
                }else
                {
                    return LayoutValues.FineTuningHeader;
                }
            }
        }

        public Brush LiveTuningButtonColor
        {
            get
            {
                if (!_vmVFT.IsScopeSelected)
                {
                    return LayoutValues.BaseBrush;
                }
                else
                {
                    return LayoutValues.FineTuningHeader;
                }
            }
        }

        public bool EnableMotorVisibility
        {
            get
            {
                return _bEnableMotorVisibility;
            }
            set
            {
                _bEnableMotorVisibility = value;
                OnPropertyChanged("EnableMotorVisibility");
            }
        }

        public ICommand FineTuningCommand { get; set; }
        public void OnFineTuning(object arg)
        {
            // Both brushes depend on this flag and have no backing fields, so both notices must
            // follow every change to it.
            _vmVFT.IsScopeSelected = false;
            OnPropertyChanged("FineTuningButtonColor");
            OnPropertyChanged("LiveTuningButtonColor");
        }

        public ICommand LiveTuningCommand { get; set; }
        public void OnLiveTuning(object arg)
        {
            _vmVFT.IsScopeSelected = true;
            OnPropertyChanged("FineTuningButtonColor");
            OnPropertyChanged("LiveTuningButtonColor");
        }

        //OperationMode Changer
        private void ChangeOperationMode()
        {
            if (CurrentView == VelocityFineTuningView)
            {
                _vmVFT.IsProEnabled = IsProEnabled;
            }
            else if (CurrentView == VelocityAutoTuningView)
            {
            }
            else if (CurrentView == VelocityAnalyticsView)
            {
            }

        }

        private void SignalTypeChanged(string value)
        {
            // An exact, case-sensitive match on "Step"; any other value, including null, shows the
            // control again.
            if(value == "Step")
            {
                EnableMotorVisibility = false;
            }else
            {
                EnableMotorVisibility = true;
            }
            
        }

        /// <summary>
        /// No work on load; the views and the subscription are set up in the constructor.
        /// </summary>
        public void Load()
        {
        }

        public void Unload()
        {
            // Views are unloaded in the order analytics, auto tuning, fine tuning, the reverse of
            // the torque host; an exception skips the views after it and is discarded.
            try
            {
                _velocityAnalyticsView.Unload();
                _velocityAutoTuningView.Unload();
                _velocityFineTuningView.Unload();

            }
            catch (Exception )
            { }
        }


    }
}
