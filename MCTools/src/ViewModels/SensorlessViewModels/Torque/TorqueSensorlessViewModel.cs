/*
 * Hosts three torque tuning views (fine tuning, auto tuning and analytics) and switches between
 * them through three commands. CurrentView is the one piece of state: setting it updates which tab
 * button is highlighted, and while the fine view is shown it forwards the pro flag to that view's
 * model. The constructor builds all three views up front and starts on the fine view, and Unload
 * releases them in turn.
 */
using MCManager;
using MCManager.Models;
using MCTools.Views.SensorlessViews.Torque;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Controls;

namespace MCTools.ViewModels.SensorlessViewModels.Torque
{
    class TorqueSensorlessViewModel : ViewModelBase
    {
        #region Private members

        private MotionController _motionController;

        private byte _u8CurrentUsed;

        private bool _bIsProEnabled;

        #endregion

        #region Essential Properties

        public TorqueSensorlessViewModel()
        {
            _bIsProEnabled = false;

            // All three views are created once and kept; switching only changes CurrentView, so
            // each view keeps its state between switches.
            this._torqueFineSensorlessView = new TorqueFineSensorlessView();
            this._torqueAutoTuningView = new TorqueAutoSensorlessView();
            this._torqueAnalyticsView = new TorqueAnalyticsView();

            this.FineTuningCommand = new DelegateCommand<object>(this.OnFineTuning);
            this.AutoTuningCommand = new DelegateCommand<object>(this.OnAutoTuning);
            this.AnalyticsCommand = new DelegateCommand<object>(this.OnAnalytics);

            // Assigning through the property, not the field, runs ChangeOperationMode and the
            // color notifications for the first view.
            this.CurrentView = this.TorqueFineSensorlessView;
        }

        public Brush FineTuningButtonColor
        {
            get
            {
                // The active view's button gets FineTuningHeader and the others get DisabledBrush,
                // and the two buttons below follow the same rule; they are recomputed because the
                // CurrentView setter notifies all three.
                if (this.CurrentView != this.TorqueFineSensorlessView)
                {
                    return LayoutValues.DisabledBrush;
                }
                else
                {
                    return LayoutValues.FineTuningHeader;
                }
            }
        }

        public Brush AutoTuningButtonColor
        {
            get
            {
                if (this.CurrentView != this.TorqueAutoTuningView)
                {
                    return LayoutValues.DisabledBrush;
                }
                else
                {
                    return LayoutValues.FineTuningHeader;
                }
            }
        }

        public Brush AnalyticsButtonColor
        {
            get
            {
                if (this.CurrentView != this.TorqueAnalyticsView)
                {
                    return LayoutValues.DisabledBrush;
                }
                else
                {
                    return LayoutValues.FineTuningHeader;
                }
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
                {
                    _u8CurrentUsed = 0;
                }

                OnPropertyChanged("CurrentUsed");
            }
        }

        #endregion


        #region Pro

        public bool IsProEnabled
        {
            get
            {
                return _bIsProEnabled;
            }
            set
            {
                _bIsProEnabled = value;

                // The flag reaches the fine-tuning view model only while that view is current;
                // otherwise it is forwarded the next time the view is selected through
                // CurrentView.
                this.ChangeOperationMode();

                OnPropertyChanged("IsProEnabled");
            }
        }

        #endregion


        #region Views

        private TorqueFineSensorlessView _torqueFineSensorlessView;
        public TorqueFineSensorlessView TorqueFineSensorlessView
        {
            get
            {
                return _torqueFineSensorlessView;
            }
            set
            {
                _torqueFineSensorlessView = value;
                OnPropertyChanged("TorqueFineSensorlessView");
            }
        }

        private TorqueAutoSensorlessView _torqueAutoTuningView;
        public TorqueAutoSensorlessView TorqueAutoTuningView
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

        private TorqueAnalyticsView _torqueAnalyticsView;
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

        #region Button Commands

        private object _currentView;
        public object CurrentView
        {
            get
            {
                return _currentView;
            }
            set
            {
                // The field is set before ChangeOperationMode runs, so the check there sees the
                // new view.
                _currentView = value;
                this.ChangeOperationMode();
                OnPropertyChanged("CurrentView");
                OnPropertyChanged("FineTuningButtonColor");
                OnPropertyChanged("AutoTuningButtonColor");
                OnPropertyChanged("AnalyticsButtonColor");
            }
        }

        /// <summary>
        /// Fine tuning command object
        /// </summary>
        public ICommand FineTuningCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Fine tuning action handler
        /// </summary>
        /// <param name="arg"></param>
        private void OnFineTuning(object arg)
        {
            this.CurrentView = this.TorqueFineSensorlessView;
        }


        /// <summary>
        /// Auto tuning command object
        /// </summary>
        public ICommand AutoTuningCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Auto tuning action handler
        /// </summary>
        /// <param name="arg"></param>
        private void OnAutoTuning(object arg)
        {
            this.CurrentView = this.TorqueAutoTuningView;
        }

        /// <summary>
        /// Analytics command object
        /// </summary>
        public ICommand AnalyticsCommand
        {
            get;
            set;
        }

        private void OnAnalytics(object arg)
        {
            this.CurrentView = this.TorqueAnalyticsView;
        }

        /// <summary>
        /// Expects the fine view's DataContext to be a TorqueFineSensorlessViewModel; any other
        /// type makes the cast throw.
        /// </summary>
        private void ChangeOperationMode()
        {
            if (this.CurrentView == this.TorqueFineSensorlessView)
            {
                ((TorqueFineSensorlessViewModel)this.TorqueFineSensorlessView.DataContext).IsProEnabled = this.IsProEnabled;
            }
        }
        #endregion

        #endregion

        public void Load()
        {

        }

        /// <summary>
        /// Releases used resources
        /// </summary>
        public void Unload()
        {
            try
            {
                // The views are unloaded in order inside one try, so an exception from one skips
                // the rest and is swallowed.
                this._torqueFineSensorlessView.Unload();
                this._torqueAutoTuningView.Unload();
                this._torqueAnalyticsView.Unload();
            }
            catch (Exception)
            {
            }
        }
    }
}
