using GuidedTuning.ViewModels.Position;
using GuidedTuning.Views.Position;
using System;
using Telerik.Windows.Controls;

namespace GuidedTuning.ViewModels
{
    /// <summary>
    /// Position counterpart of the velocity model: hosts the position fine tuning page, passes the
    /// pro flag down and hides the enable motor button while the step signal is chosen.
    /// </summary>
    internal class PositionTuningViewModel : ViewModelBase
    {
        bool _bIsProEnabled;
        private bool _bEnableMotorVisibility;

        private PositionFineTuningView _positionFineTuningView;
        private PositionFineTuningViewModel _vmPFT;

        public PositionTuningViewModel()
        {
            _bIsProEnabled = false;
            _positionFineTuningView = new PositionFineTuningView();
            _bEnableMotorVisibility = true;

            // The page raises SignalTypeChanged from its OscillationMode setter without a null
            // check, so it is subscribed here as soon as the page exists.
            _vmPFT = (PositionFineTuningViewModel)_positionFineTuningView.DataContext;
            _vmPFT.SignalTypeChanged += new PositionFineTuningViewModel.SignalTypeHandler(SignalTypeChanged);
        }

        public object CurrentView
        {
            get
            {
                return _positionFineTuningView;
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
                _vmPFT.IsProEnabled = value;
                OnPropertyChanged("IsProEnabled");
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

        private void SignalTypeChanged(string value)
        {
            // As on the velocity page, only "Step" hides the enable motor button.
            EnableMotorVisibility = value != "Step";
        }

        public void Unload()
        {
            try
            {
                _positionFineTuningView.Unload();
            }
            catch (Exception)
            { }
        }
    }
}
