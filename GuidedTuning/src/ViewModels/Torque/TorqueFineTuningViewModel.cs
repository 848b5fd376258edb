using Telerik.Windows.Controls;

namespace GuidedTuning.ViewModels.Torque
{
    /// <summary>
    /// Model of the torque fine tuning page; the torque page passes its pro flag down here.
    /// </summary>
    public class TorqueFineTuningViewModel : ViewModelBase
    {
        private bool _bIsProEnabled;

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
