/*
 * Hosts three torque tuning views (fine tuning, auto tuning and analytics) and switches between
 * them. Each command sets CurrentView. Its setter passes the pro flag to the fine tuning view
 * model and raises notices for the three button brushes, so the active view's button gets the
 * header brush and the others get the disabled brush. IsProEnabled also goes through
 * ChangeOperationMode, but it reaches the fine tuning view model only while that view is current.
 * Unload unloads all three views, and Load does nothing.
 */
using GuidedTuning.Views.Torque;
using GuidedTuning.ViewModels.Torque;
using MCManager;
using MCManager.Models;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Controls;

namespace GuidedTuning.ViewModels
{
    public class TorqueTuningViewModel : ViewModelBase
    {
        private MotionController _motionController;
        /// <summary>
        /// Backing value for CurrentUsed; nothing else in this class reads it.
        /// </summary>
        byte _u8CurrentUsed;
        bool _bIsProEnabled;

        /// <summary>
        /// The views are built once in the constructor and kept; switching only changes which
        /// reference CurrentView holds.
        /// </summary>
        private TorqueFineTuningView _torqueFineTuningView;
        private TorqueAutoTuningView _torqueAutoTuningView;
        private TorqueAnalyticsView _torqueAnalyticsView;
        private object _currentView;

        public TorqueTuningViewModel()
        {
            _bIsProEnabled = false;
            _torqueFineTuningView = new TorqueFineTuningView();
            _torqueAutoTuningView = new TorqueAutoTuningView();
            _torqueAnalyticsView = new TorqueAnalyticsView();

            FineTuningCommand = new DelegateCommand<object>(OnFineTuning);
            AutoTuningCommand = new DelegateCommand<object>(OnAutoTuning);
            AnalyticsCommand = new DelegateCommand<object>(OnAnalytics);
            // Assigned after the views exist, because the setter runs ChangeOperationMode, which
            // reads TorqueFineTuningView.DataContext and passes it the initial false pro flag.
            CurrentView = TorqueFineTuningView;
        }

        /// <summary>
        /// The brushes compare CurrentView by reference with each view property; they store nothing
        /// and refresh only through the notices raised by CurrentView's setter.
        /// </summary>
        public Brush FineTuningButtonColor
        {
            get
            {
                if (CurrentView == TorqueFineTuningView)
                {
                    return LayoutValues.FineTuningHeader;
                }
                return LayoutValues.DisabledBrush;
            }
        }

        public Brush AutoTuningButtonColor
        {
            get
            {
                if (CurrentView == TorqueAutoTuningView)
                {
                    return LayoutValues.FineTuningHeader;
                }
                return LayoutValues.DisabledBrush;
            }
        }

        public Brush AnalyticsButtonColor
        {
            get
            {
                if (CurrentView == TorqueAnalyticsView)
                {
                    return LayoutValues.FineTuningHeader;
                }
                return LayoutValues.DisabledBrush;
            }
        }

        public MotionController MotionController
        {
            get
            {
                return _motionController;
            }

            set
            {
                _motionController = value;
            }
        }

        public byte CurrentUsed
        {
            get
            {
                return _u8CurrentUsed;
            }

            set
            {
                _u8CurrentUsed = value;
                if (_u8CurrentUsed < 0)
                    _u8CurrentUsed = 0;
                OnPropertyChanged("CurrentUsed");
            }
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
                // Runs before the notice; when another view is current, the fine tuning view model
                // keeps its old flag until that view is shown again and the CurrentView setter
                // passes the flag on.
                ChangeOperationMode();
                OnPropertyChanged("IsProEnabled");
            }
        }

        public TorqueFineTuningView TorqueFineTuningView
        {
            get
            {
                return _torqueFineTuningView;
            }

            set
            {
                _torqueFineTuningView = value;
                OnPropertyChanged("TorqueFineTuningView");
            }
        }

        public TorqueAutoTuningView TorqueAutoTuningView
        {
            get
            {
                return _torqueAutoTuningView;
            }

            set
            {
                _torqueAutoTuningView = value;
                OnPropertyChanged("TorqueAutoTuningView");
            }
        }

        public TorqueAnalyticsView TorqueAnalyticsView
        {
            get
            {
                return _torqueAnalyticsView;
            }

            set
            {
                _torqueAnalyticsView = value;
                OnPropertyChanged("TorqueAnalyticsView");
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
                // The view is stored and the pro flag passed on before the notices are raised, so
                // the bindings read the new view and the new brushes.
                _currentView = value;
                ChangeOperationMode();
                OnPropertyChanged("CurrentView");
                OnPropertyChanged("FineTuningButtonColor");
                OnPropertyChanged("AutoTuningButtonColor");
                OnPropertyChanged("AnalyticsButtonColor");
            }
        }

        public ICommand FineTuningCommand { get; set; }
        private void OnFineTuning(object arg)
        {
            CurrentView = TorqueFineTuningView;
        }

        public ICommand AutoTuningCommand { get; set; }
        private void OnAutoTuning(object arg)
        {
            CurrentView = TorqueAutoTuningView;
        }

        public ICommand AnalyticsCommand { get; set; }
        private void OnAnalytics(object arg)
        {
            CurrentView = TorqueAnalyticsView;
        }

        //OperationMode Changer
        private void ChangeOperationMode()
        {
            // The cast throws if the fine tuning view's DataContext is not a
            // TorqueFineTuningViewModel; the auto tuning and analytics views receive nothing.
            if (CurrentView == TorqueFineTuningView)
            {
                ((TorqueFineTuningViewModel)TorqueFineTuningView.DataContext).IsProEnabled = IsProEnabled;
            }
            else if (CurrentView == TorqueAutoTuningView)
            {
            }
            else if (CurrentView == TorqueAnalyticsView)
            {
            }

        }

        /// <summary>
        /// No work on load; the views are created in the constructor.
        /// </summary>
        public void Load()
        {
        }

        public void Unload()
        {
            // Views are unloaded in the order fine tuning, auto tuning, analytics; an exception
            // from one skips those after it and is discarded.
            try
            {
                _torqueFineTuningView.Unload();
                _torqueAutoTuningView.Unload();
                _torqueAnalyticsView.Unload();
            }
            catch (Exception)
            { }
        }
    }
}
