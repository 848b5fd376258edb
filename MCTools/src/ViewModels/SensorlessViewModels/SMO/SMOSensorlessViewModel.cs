namespace MCTools.ViewModels.SensorlessViewModels.SMO
{
    using System;

    using System.Windows;
    using System.Windows.Media;

    using Microsoft.Practices.Prism.Commands;
    using System.Windows.Input;

    using Telerik.Windows.Controls;

    using MCManager.Models;
    using MCManager.Models.Enums;

    using MCLIB_NET;
    using MCTools.Models.Sensorless;
    using MCTools.Models;
    using MCLocalization;
    using MCManager;

    using MCTools.Views.SensorlessViews.SMO;

    /// <summary>
    /// Closed loop SMO tuning ViewModel.
    /// </summary>
    internal class SMOSensorlessViewModel : ViewModelBase
    {
        #region Attributes

        #region Private Fields

        /// <summary>
        /// Represents a drive.
        /// </summary>
        private MotionController _motionController;

        /// <summary>
        /// Represents the current used by the view.
        /// </summary>
        private byte _u8CurrentUsed;

        /// <summary>
        /// Defines if the Pro mode is enabled.
        /// </summary>
        private bool _bIsProEnabled;

        /// <summary>
        /// Represents the smo fine tuning view.
        /// </summary>
        private SMOFineSensorlessView _smoFineSensorlessView;

        /// <summary>
        /// Defines the current view to be displayed.
        /// </summary>
        private object _currentView;

        #endregion

        #endregion

        #region Constructor(s)


        /// <summary>
        /// Initializes a new instance of the <see cref="SMOSensorlessViewModel"/> class.
        /// </summary>
        public SMOSensorlessViewModel()
        {
            this._bIsProEnabled = false;
            
            // The fine-tuning view is created once and kept for the life of this view model.
            this._smoFineSensorlessView = new SMOFineSensorlessView();

            this.FineTuningCommand = new DelegateCommand<object>(this.OnFineTuning);

            // At this point _bIsProEnabled is false, so the fine-tuning view model also receives
            // false.
            this.CurrentView = this.SMOFineSensorlessView;
            
        }

        #endregion


        #region Methods

        #endregion


        #region Public Properties

        public System.Windows.Media.Brush FineTuningButtonColor
        {
            get
            {
                // The fine-tuning header brush is used only while the fine-tuning view is showing;
                // otherwise the disabled brush is used.
                return (this.CurrentView != this.SMOFineSensorlessView) ? LayoutValues.DisabledBrush : LayoutValues.FineTuningHeader;
            }
        }

        /// <summary>
        /// Gets or sets the Motion Controller reference.
        /// </summary>
        public MotionController MotionController
        {
            get
            {
                return this._motionController;
            }

            set
            {
                this._motionController = value;
            }
        }

        /// <summary>
        /// Gets or sets the current used.
        /// </summary>
        public byte CurrentUsed
        {
            get
            {
                return this._u8CurrentUsed;
            }

            set
            {
                this._u8CurrentUsed = value;

                // A byte is never below zero, so this check never takes effect.
                if (this._u8CurrentUsed < 0)
                {
                    this._u8CurrentUsed = 0;
                }

                this.OnPropertyChanged("CurrentUsed");
            }
        }

        /// <summary>
        /// Gets or sets if the Pro mode is enabled or not.
        /// </summary>
        public bool IsProEnabled
        {
            get
            {
                return this._bIsProEnabled;
            }

            set
            {
                this._bIsProEnabled = value;
                // The Pro flag is passed on before the change is announced.
                this.ChangeOperationMode();
                this.OnPropertyChanged("IsProEnabled");
            }
        }

        /// <summary>
        /// Gets or sets the SMO fine tuning sensorless view.
        /// </summary>
        public SMOFineSensorlessView SMOFineSensorlessView
        {
            get
            {
                return this._smoFineSensorlessView;
            }

            set
            {
                this._smoFineSensorlessView = value;
                this.OnPropertyChanged("SMOFineSensorlessView");
            }
        }

        /// <summary>
        /// Gets or sets the current view to be displayed.
        /// </summary>
        public object CurrentView
        {
            get
            {
                return this._currentView;
            }

            set
            {
                this._currentView = value;
                // The Pro setting is passed to the new view before the view and button colour are
                // announced.
                this.ChangeOperationMode();
                this.OnPropertyChanged("CurrentView");
                this.OnPropertyChanged("FineTuningButtonColor");
            }
        }


        #endregion


        #region Private Methods

        #endregion

        public ICommand FineTuningCommand { get; set; }

        private void OnFineTuning(object arg)
        {
            this.CurrentView = this.SMOFineSensorlessView;
        }

        /// <summary>
        /// Change the operation mode from Pro to Basic or viceversa.
        /// </summary>
        private void ChangeOperationMode()
        {
            // Fine tuning
            if (this.CurrentView == this.SMOFineSensorlessView)
            {
                ((SMOFineSensorlessViewModel)this.SMOFineSensorlessView.DataContext).IsProEnabled = this.IsProEnabled;
            }
        }

        /// <summary>
        /// Method executed when view is loaded.
        /// </summary>
        public void Load()
        {
            try
            {
                // Any failure while loading the view is ignored, so a load error leaves the view
                // as it was.
                this._smoFineSensorlessView.Load();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Method executed when view is unloaded.
        /// </summary>
        public void Unload()
        {
            try
            {
                this._smoFineSensorlessView.Unload();
            }
            catch (Exception)
            {
                
            }
            
        }
    }
}
