/*
 * Holds five numeric window settings, each paired with a time kept as text, as a bindable model
 * built on Telerik's ViewModelBase. Each setter stores its value and then raises a property-change
 * notification so bound views refresh. No member validates or converts values; the times stay
 * strings.
 */
namespace MCManager.Models
{
    public class SettingsControl : Telerik.Windows.Controls.ViewModelBase
    {
        /// <summary>
        /// Each window value is a double, while its matching time field is a string, so any text,
        /// including empty, is accepted unparsed.
        /// </summary>
        private double _dErrorWindow;
        private string _sErrorTimeout;
        private double _dPositionWindow;
        private string _sPositionWindowTime;
        private double _dVelocityWindow;
        private string _sVelocityWindowTime;
        private double _dVelocityThreshold;
        private string _sVelocityThresholdTime;
        private double _dTorqueWindow;
        private string _sTorqueWindowTime;

        private bool _bInitialized;

        /// <summary>
        /// Numbers start at zero and strings start empty rather than null, so bound text fields
        /// show blank text instead of holding null.
        /// </summary>
        public SettingsControl()
        {
            _dErrorWindow = 0;
            _sErrorTimeout = "";
            _dPositionWindow = 0;
            _sPositionWindowTime = "";
            _dVelocityWindow = 0;
            _sVelocityWindowTime = "";
            _dVelocityThreshold = 0;
            _sVelocityThresholdTime = "";
            _dTorqueWindow = 0;
            _sTorqueWindowTime = "";

            _bInitialized = false;
        }

        public double ErrorWindow
        {
            get { return _dErrorWindow; }
            // No old-versus-new comparison is made, so assigning the same value still raises a
            // notification. The name passed must match the property name exactly, or bound views
            // will not refresh.
            set { _dErrorWindow = value; OnPropertyChanged("ErrorWindow"); }
        }

        public string ErrorTimeout
        {
            get { return _sErrorTimeout; }
            set { _sErrorTimeout = value; OnPropertyChanged("ErrorTimeout"); }
        }

        public double PositionWindow
        {
            get { return _dPositionWindow; }
            set { _dPositionWindow = value; OnPropertyChanged("PositionWindow"); }
        }

        public string PositionWindowTime
        {
            get { return _sPositionWindowTime; }
            set { _sPositionWindowTime = value; OnPropertyChanged("PositionWindowTime"); }
        }

        public double VelocityWindow
        {
            get { return _dVelocityWindow; }
            set { _dVelocityWindow = value; OnPropertyChanged("VelocityWindow"); }
        }

        public string VelocityWindowTime
        {
            get { return _sVelocityWindowTime; }
            set { _sVelocityWindowTime = value; OnPropertyChanged("VelocityWindowTime"); }
        }

        public double VelocityThreshold
        {
            get { return _dVelocityThreshold; }
            set { _dVelocityThreshold = value; OnPropertyChanged("VelocityThreshold"); }
        }

        public string VelocityThresholdTime
        {
            get { return _sVelocityThresholdTime; }
            set { _sVelocityThresholdTime = value; OnPropertyChanged("VelocityThresholdTime"); }
        }

        public double TorqueWindow
        {
            get { return _dTorqueWindow; }
            set { _dTorqueWindow = value; OnPropertyChanged("TorqueWindow"); }
        }

        public string TorqueWindowTime
        {
            get { return _sTorqueWindowTime; }
            set { _sTorqueWindowTime = value; OnPropertyChanged("TorqueWindowTime"); }
        }

        /// <summary>
        /// Starts false and is changed only through this setter; nothing in this class reads it, so
        /// callers decide when the settings count as loaded.
        /// </summary>
        public bool Initialized
        {
            get { return _bInitialized; }
            set { _bInitialized = value; OnPropertyChanged("Initialized"); }
        }
    }
}
