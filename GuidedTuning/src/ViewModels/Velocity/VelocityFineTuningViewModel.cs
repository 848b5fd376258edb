using Telerik.Windows.Controls;

namespace GuidedTuning.ViewModels.Velocity
{
    /// <summary>
    /// Model of the velocity fine tuning page. The velocity page switches IsScopeSelected between
    /// fine (false) and live (true) tuning, passes its pro flag down, and hides its enable motor
    /// control while SignalTypeChanged reports the step signal.
    /// </summary>
    public class VelocityFineTuningViewModel : ViewModelBase
    {
        private bool _bIsScopeSelected;
        private bool _bIsProEnabled;

        public delegate void SignalTypeHandler(string value);
        public event SignalTypeHandler SignalTypeChanged;

        public bool IsScopeSelected
        {
            get
            {
                return _bIsScopeSelected;
            }
            set
            {
                _bIsScopeSelected = value;
                OnPropertyChanged("IsScopeSelected");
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
                OnPropertyChanged("IsProEnabled");
            }
        }
    }
}
