/*
 * Backs a status bar for one selected drive as a single shared view model. It shows the drive's
 * name, state, fault text, voltage, temperature and status word, and offers panic, enable/disable
 * motor and fault reset commands. Assigning DriveName starts, cancels or restarts a
 * BackgroundWorker that reads the drive's objects over the network on timed intervals and writes
 * the results into the voltage and temperature properties from the worker thread. A status word
 * assigned to StatusWord is matched against the mask/value pairs of the MCState list and then
 * drives the button texts and enable flags. The CanPoolDriveInformation flag is shared between the
 * UI commands and the worker loop and pauses network reads while a command talks to the drive.
 */
using MCManager.Models.Enums;
using MCLIB_NET;
using Microsoft.Practices.Prism.Commands;
using System.Windows.Input;
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using MCLocalization.Resources;
using System.Windows;
using System.Windows.Media;
using System.Threading;
using System.Windows.Threading;
using System.Linq;
using System.Diagnostics;

namespace MCManager.Models
{
    /// <summary>
    /// Change notifications go through the base view model's OnPropertyChanged, given either a
    /// property name string or a lambda naming the property.
    /// </summary>
    public class Statusbar :  Telerik.Windows.Controls.ViewModelBase
    {
        /// <summary>
        /// Starts true so the enable/disable motor item is usable before any drive state is known.
        /// </summary>
        private bool _bIsEnableDisableMotorEnabled = true;

        #region Attributes
        private MCManager.Models.Enums.StateMachine _driveStatus;
        private string _faultMessage;
        private string _faultMessageTooltip;
        private bool _visible;
        private BackgroundWorker _bWorkerDriveInformation;
        /// <summary>
        /// Read by the polling loop on every pass. When false, network reads are skipped but the
        /// loop keeps running and keeps recomputing voltage and temperature from the last values
        /// read.
        /// </summary>
        private bool _canPoolDriveInformation;
        /// <summary>
        /// Restart request for the polling worker. It is set when a real drive name is assigned and
        /// consumed by WorkerDriveInformationWorkCompleted, which starts a new run once a cancelled
        /// one has ended.
        /// </summary>
        private bool _mustStartDriveInformationWorker;
        private double _dDriveVoltage;
        private double _dDriveTemperature;
        private ushort _u16StatusWord;
        private string _sStatusWord;
        /// <summary>
        /// Built once by createStates. Later code never adds or removes entries; it only flips each
        /// entry's Active flag.
        /// </summary>
        private ObservableCollection<MCState> _states;
        private string _sEnableDisableMotorText;
        private bool _isFaultResetMenuOpened;
        private bool _bIsEnableVisibility;
        #endregion

        #region Constructor through singleton
        private Statusbar()
        {
            _visible = true;
            _driveStatus = StateMachine.Unknown;
            _faultMessage = "";

            PanicCommand = new DelegateCommand<object>(OnPanic);
            EnableDisableMotorCommand = new DelegateCommand<object>(OnEnableDisableMotor);
            FaultResetCommand = new DelegateCommand<object>(OnFaultReset);

            // One worker is created here and reused for every drive; only its runs are started and
            // cancelled.
            _bWorkerDriveInformation = new BackgroundWorker();
            _bWorkerDriveInformation.DoWork += new DoWorkEventHandler(WorkerDriveInformationDoWork);
            _bWorkerDriveInformation.WorkerSupportsCancellation = true;
            _bWorkerDriveInformation.RunWorkerCompleted += new RunWorkerCompletedEventHandler(WorkerDriveInformationWorkCompleted);
            _mustStartDriveInformationWorker = false;

            _canPoolDriveInformation = true;

            _dDriveVoltage = 0.0;
            _dDriveTemperature = 0.0;

            // createStates must run before resetStateMachineStatus, because the reset iterates
            // _states and would fail on a null collection.
            createStates();

            resetStateMachineStatus();

            // Assigned through the property rather than the field so the matching tooltip and
            // image are set as well.
            EnableDisableMotorText = ResourceTexts.EnableMotorText;
            IsEnableDisableMotorEnabled = true;
        }

        private static Statusbar instance;

        /// <summary>
        /// Singleton instance getter
        /// </summary>
        public static Statusbar Instance
        {
            get
            {
                // Created lazily on first access. Because the constructor is private, this getter
                // is the only way to obtain the object.
                if (instance == null)
                {
                    instance = new Statusbar();
                }

                return instance;
            }
        }
        #endregion

        public bool IsDriveConnected {
            get {
                try
                {
                    // Any exception here, including the one raised when no online controller
                    // matches the name, is reported as not connected.
                    return MCManagerClass.Instance.getOnlineMCByName(this.DriveName).IsConnected;
                }
                catch
                {
                    return false;
                }
            }
            // The assigned value is discarded. Assigning anything only raises the notification so
            // bindings re-read the getter.
            set
            {
                OnPropertyChanged("IsDriveConnected");
            }
        }

        /// <summary>
        /// Has the EventHandler signature. It ignores sender and arguments and only raises a change
        /// notification for IsContinueEnabled.
        /// </summary>
        public void FieldsChanged(Object sender, EventArgs e)
        {
            OnPropertyChanged("IsContinueEnabled");
        }
        #region Panic Button
        /// <summary>
        /// Resolves the image file name through the shared converter on every read.
        /// </summary>
        public String PanicImage { get { return (String)ResourceNames.ImageConverter.Convert(null, null, "panic_24.png", null); } }

        #endregion

        #region Drive Information
        /// <summary>
        /// String that identifies the drive that is displayed on the status bar
        /// </summary>
        public string DriveName
        {
            // The name always comes from the manager's current drive. The setter never stores its
            // value, so the manager must be updated before this property is assigned.
            get { return MCManagerClass.Instance.CurrentDriveInfo.Name; }
            set
            {
                // Every property derived from the drive name is re-announced so bindings pick up
                // the manager's new current drive.
                this.OnPropertyChanged(() => this.DriveName);
                this.OnPropertyChanged(() => this.DisplayDriveName);
                this.OnPropertyChanged(() => this.IsDriveConnected);
                OnPropertyChanged("DriveInformationVisibility");
                // "N/A" is the sentinel for no drive selected; any other value is treated as a
                // real drive.
                if (value != "N/A")
                {
                    _mustStartDriveInformationWorker = true;
                    // A running worker is only asked to cancel. The completion handler sees
                    // _mustStartDriveInformationWorker and starts the new run, because
                    // RunWorkerAsync on a busy worker would throw.
                    if (_bWorkerDriveInformation.IsBusy)
                    {
                        _bWorkerDriveInformation.CancelAsync();
                    }
                    else
                    {
                        _bWorkerDriveInformation.RunWorkerAsync();
                    }

                    // Queues a refresh of the button state on the UI dispatcher, using the
                    // controller's own reported state.
                    UpdateDriveOperationButtons();
                }
                else
                {
                    // The flag is cleared first so that cancelling the current run does not lead
                    // to a restart.
                    _mustStartDriveInformationWorker = false;
                    if (_bWorkerDriveInformation.IsBusy)
                    {
                        _bWorkerDriveInformation.CancelAsync();
                    }
                    // Clears the status word text and all active flags, then forces the buttons to
                    // their no-controller defaults.
                    resetStateMachineStatus();
                    UpdateDriveOperationButtons(null, EStateMachineStatusManaged.ValueUNKNOWN);
                }
            }
        }

        /// <summary>
        /// String that identifies the drive that is displayed on the status bar, with alias if assigned.
        /// </summary>
        public string DisplayDriveName
        {
            get
            {
                string sName = DriveName;
                // Falls back to the raw name when no online controller matches, for example while
                // DriveName is "N/A".
                MotionController mctrl = MCManagerClass.Instance.getOnlineMCByName(DriveName);
                if (mctrl != null)
                {
                    sName = mctrl.DisplayName;
                }
                return sName;
            }
        }

        /// <summary>
        /// Visibility of the drive informations, which are only visible if a drive is connected.
        /// </summary>
        public Visibility DriveInformationVisibility
        {
            get
            {
                // Collapses the voltage, temperature and status area whenever the "N/A" sentinel
                // is current.
                return (DriveName == "N/A") ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public bool IsEnableVisibility
        {
            get
            {
                // The value comes from configuration on every read. A null value converts to
                // false, and a string that is neither "True" nor "False" makes Convert.ToBoolean
                // throw.
                return Convert.ToBoolean(ConfigurationManager.Instance.GetValue("EnableMotorInStatusBar"));
            }
            set
            {
                _bIsEnableVisibility = value;
                OnPropertyChanged("IsEnableVisibility");
            }
        }


        /// <summary>
        /// Voltage of the drive.
        /// </summary>
        public double DriveVoltage
        {
            get { return _dDriveVoltage; }
            set
            {
                // The worker assigns this on every loop pass, about every 2 ms. The equality check
                // keeps notifications to real changes only.
                if (_dDriveVoltage != value)
                {
                    _dDriveVoltage = value;
                    OnPropertyChanged("DriveVoltage");
                }
            }
        }

        /// <summary>
        /// Temperature of the drive.
        /// </summary>
        public double DriveTemperature
        {
            get { return _dDriveTemperature; }
            set
            {
                if (_dDriveTemperature != value)
                {
                    _dDriveTemperature = value;
                    OnPropertyChanged("DriveTemperature");
                }
            }
        }

        /// <summary>
        /// Drive motor status (ENABLED, DISABLED, FAULT, N/A).
        /// </summary>
        public StateMachine DriveStatus
        {
            get { return _driveStatus; }
            set
            {
                // Stored and announced without an equality check. The text, fault message and both
                // backgrounds are derived from this value, so each of them is re-announced as
                // well.
                _driveStatus = value;
                OnPropertyChanged("DriveStatus");
                OnPropertyChanged("DriveStatusText");
                OnPropertyChanged("FaultMessage");
                OnPropertyChanged("DriveStatusBackground");
                OnPropertyChanged("FaultMessageBackground");
            }
        }

        public string DriveStatusText { get { return GetFriendlyDriveStatusText(_driveStatus); } }

        public System.Windows.Media.Brush DriveStatusBackground
        {
            get
            {
                // Grey for Unknown, red for the two fault states, and green when the motor is
                // enabled or in quick stop. Every other state, for example SwitchedOn, falls to
                // orange.
                switch (DriveStatus)
                {
                    case StateMachine.Unknown:
                        return LayoutValues.StatusBarBackgroundDefaultBrush;
                    case StateMachine.Fault:
                    case StateMachine.FaultReactionActive:
                        return LayoutValues.StatusBarBackgroundRedBrush;
                    case StateMachine.OperationEnabled:
                    case StateMachine.QuickStopActive:
                        return LayoutValues.StatusBarBackgroundGreenBrush;
                    default:
                        return LayoutValues.StatusBarBackgroundOrangeBrush;
                }
            }
        }

        public System.Windows.Media.Brush FaultMessageBackground
        {
            get
            {
                switch (DriveStatus)
                {
                    case StateMachine.Fault:
                    case StateMachine.FaultReactionActive:
                        return LayoutValues.StatusBarBackgroundRedBrush;
                    default:
                        return LayoutValues.StatusBarBackgroundDefaultBrush;
                }
            }
        }

        /// <summary>
        /// Fault error message.
        /// </summary>
        public string FaultMessage
        {
            get
            {
                // The stored message is only exposed while the drive is faulted. In any other
                // state the getter returns "N/A" even when a message is stored.
                if(DriveStatus == StateMachine.Fault || DriveStatus == StateMachine.FaultReactionActive)
                {
                    return _faultMessage;
                }
                else
                {
                    return "N/A";
                }

            }
            set
            {
                // Stored whatever the current state is, so a message set before a fault appears
                // once DriveStatus becomes a fault state.
                _faultMessage = value;
                OnPropertyChanged("FaultMessage");
            }
        }

        /// <summary>
        /// Fault error tooltip .
        /// </summary>
        public string FaultMessageTooltip
        {
            get { return _faultMessageTooltip; }
            set
            {
                _faultMessageTooltip = value;
                OnPropertyChanged("FaultMessageTooltip");
            }
        }

        /// <summary>
        /// Flag that tells if the Statusbar is visible.
        /// </summary>
        public bool IsVisible
        {
            get { return _visible; }
            set
            {
                this._visible = value;
                OnPropertyChanged("IsVisible");
                // Visible is derived from IsVisible, so it is notified together with it.
                OnPropertyChanged("Visible");
            }
        }

        /// <summary>
        /// Visibility equivalent of the flag IsVisible.
        /// </summary>
        public Visibility Visible
        {
            get
            {
                if (IsVisible)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Current status word of the state machine.
        /// </summary>
        public UInt16 StatusWord
        {
            get { return _u16StatusWord; }
            set
            {
                // The field is stored first because the StatusWordStr setter formats the binary
                // part from _u16StatusWord, not from its own value.
                _u16StatusWord = value;
                StatusWordStr = Convert.ToString(_u16StatusWord, 16);
                // Only the MCState flags are updated here. DriveStatus is not changed, so the
                // button update below uses whatever DriveStatus was last set to elsewhere.
                setActiveState();
                // Calls the private overload directly on the calling thread, unlike the public
                // overload, which goes through the dispatcher.
                UpdateDriveOperationButtons(MCManagerClass.Instance.getOnlineMCByName(DriveName), GetStateMachineStatusManagedFromStateMachine(DriveStatus));
            }
        }

        public string StatusWordStr
        {
            get { return _sStatusWord; }
            set
            {
                _sStatusWord = value;
                // The value is expected to be the hex digits; a prefix and the grouped binary form
                // of _u16StatusWord are added. Example: 0x0237 gives "237", which becomes "0x237 (
                // 0000 0010 0011 0111 )". The hex part is lower case and not zero padded.
                _sStatusWord = "0x" + _sStatusWord + " ( ";

                string sTemp = Convert.ToString(_u16StatusWord, 2);
                // Padding to 16 characters lets the four 4-bit groups below be cut at fixed
                // offsets.
                sTemp = sTemp.PadLeft(16, '0');

                if (sTemp.Length == 16)
                {
                    _sStatusWord = _sStatusWord + sTemp.Substring(0, 4) + " " +
                        sTemp.Substring(4, 4) + " " +
                        sTemp.Substring(8, 4) + " " +
                        sTemp.Substring(12, 4);
                }

                _sStatusWord += " )";

                this.OnPropertyChanged("StatusWordStr");
            }
        }

        public ObservableCollection<MCState> States
        {
            get { return _states; }
        }
        #endregion

        #region State Machine Methods

        /// <summary>
        /// Sets the flag that authorizes (or not) the worker of the drive information to pool.
        /// For critical tasks, this flag must be set to false in order to avoid any kind of interference on the CAN communication.
        /// </summary>
        public bool CanPoolDriveInformation
        {
            get { return _canPoolDriveInformation; }
            set
            {
                _canPoolDriveInformation = value;
                OnPropertyChanged("CanPoolDriveInformation");
            }
        }

        private void createStates()
        {
            // Each state pairs a display name with a mask and an expected value, which
            // setActiveState tests against the status word. The six booleans are handed to
            // MCState.SetOperations as they stand.
            _states = new System.Collections.ObjectModel.ObservableCollection<MCState>();

            MCState state = new MCState("NOT READY TO SWITCH ON", 0x4F, 0x00);
            state.SetOperations(true, true, true, false, true, false);
            _states.Add(state);

            state = new MCState("SWITCH ON DISABLED", 0x4F, 0x40);
            state.SetOperations(true, true, true, false, true, false);
            _states.Add(state);

            state = new MCState("READY TO SWITCH ON", 0x6F, 0x21);
            state.SetOperations(true, true, true, false, true, false);
            _states.Add(state);

            state = new MCState("SWITCHED ON", 0x6F, 0x23);
            state.SetOperations(true, true, true, false, true, false);
            _states.Add(state);

            state = new MCState("OPERATION ENABLED", 0x6F, 0x27);
            state.SetOperations(true, true, true, true, false, true);
            _states.Add(state);

            state = new MCState("QUICK STOP ACTIVE", 0x6F, 0x07);
            state.SetOperations(true, true, true, true, false, true);
            _states.Add(state);

            state = new MCState("FAULT REACTION ACTIVE", 0x4F, 0x0F);
            state.SetOperations(true, true, true, true, false, true);
            _states.Add(state);

            state = new MCState("FAULT", 0x4F, 0x08);
            state.SetOperations(true, true, true, false, true, false);
            _states.Add(state);
        }

        private void setActiveState()
        {
            foreach (MCState state in _states)
            {
                // A state is active when the masked bits equal its value. Example: for 0x0237, the
                // 0x6F mask gives 0x27 and only "OPERATION ENABLED" matches; the 0x4F mask gives
                // 0x07, which none of the 0x4F states expect.
                if ((_u16StatusWord & state.Mask) == state.Value)
                {
                    state.Active = (true);
                }
                else
                {
                    state.Active = (false);
                }
            }
        }

        private void resetStateMachineStatus()
        {
            // Written to the field directly, bypassing the setter, which would wrap the text in
            // "0x ... ( ... )". Only the notification is raised here.
            _sStatusWord = "-";
            this.OnPropertyChanged("StatusWordStr");
            foreach (MCState state in _states)
            {
                state.Active = (false);
            }
        }

        /// <summary>
        /// Triggers the update of the healthiness status of the drive operation buttons
        /// </summary>
        public void UpdateDriveOperationButtons()
        {
            // Without a running WPF application there is no dispatcher, and the request is
            // silently dropped.
            if (Application.Current != null)
            {
                // Queued with BeginInvoke, so callers on any thread, including the polling worker
                // path, return at once. The buttons change later on the UI thread.
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(() =>
                    {
                        try
                        {
                            MotionController motionController = MCManagerClass.Instance.getOnlineMCByName(this.DriveName);
                            var stateMachineStatus = EStateMachineStatusManaged.ValueUNKNOWN;
                            if (motionController != null)
                            {
                                // The state comes from the controller itself rather than from
                                // DriveStatus. Without a controller it stays ValueUNKNOWN.
                                stateMachineStatus = motionController.getCurrentState();
                            }
                            UpdateDriveOperationButtons(motionController, stateMachineStatus);
                        }
                        catch (Exception) { }
                    }
                ));
            }
        }

        private void UpdateDriveOperationButtons(MotionController motionController, EStateMachineStatusManaged currentStateMachineStatus)
        {
            // Only the two fault states enable fault reset. The label reads Disable Motor only
            // while the motor is enabled or in quick stop; every other case, including no
            // controller, shows Enable Motor.
            if (motionController != null)
            {
                switch (currentStateMachineStatus)
                {
                    case EStateMachineStatusManaged.ValueNotReadyToSwitchOn:
                    case EStateMachineStatusManaged.ValueSwitchOnDisabled:
                    case EStateMachineStatusManaged.ValueReadyToSwitchOn:
                    case EStateMachineStatusManaged.ValueSwitchedOn:
                        IsFaultResetEnabled = false;
                        EnableDisableMotorText = ResourceTexts.EnableMotorText;
                        break;

                    case EStateMachineStatusManaged.ValueEnabled:
                    case EStateMachineStatusManaged.ValueQuickStopActive:
                        IsFaultResetEnabled = false;
                        EnableDisableMotorText = ResourceTexts.DisableMotorText;
                        break;

                    case EStateMachineStatusManaged.ValueFaultReactionActive:
                    case EStateMachineStatusManaged.ValueFault:
                        IsFaultResetEnabled = true;
                        EnableDisableMotorText = ResourceTexts.EnableMotorText;
                        break;

                    case EStateMachineStatusManaged.ValueUNKNOWN:
                    default:
                        IsFaultResetEnabled = false;
                        EnableDisableMotorText = ResourceTexts.EnableMotorText;
                        break;
                }
            }
            else
            {
                IsFaultResetEnabled = false;
                EnableDisableMotorText = ResourceTexts.EnableMotorText;
            }
            // Closes the fault reset menu on every update so a stale open menu does not survive a
            // state change.
            IsFaultResetMenuOpened = false;
            // IsFaultResetEnabled is an auto-property with no notification of its own, so both
            // flags are announced here for bindings to re-read.
            OnPropertyChanged("IsEnableDisableMotorEnabled");
            OnPropertyChanged("IsFaultResetEnabled");
        }

        /// <summary>
        /// Returns the equivalent ESM status from the EStateMachine enum in MCManager
        /// </summary>
        /// <param name="stateMachine">StateMachine null value corresponds to unknown</param>
        /// <returns>The equivalent ESM status from the EStateMachine enum, with unknown ESM status as default value</returns>
        private EStateMachineStatusManaged GetStateMachineStatusManagedFromStateMachine(StateMachine stateMachine)
        {
            // A one-to-one translation between the two enums. Unknown and any unlisted value map
            // to ValueUNKNOWN.
            EStateMachineStatusManaged esmStatus = EStateMachineStatusManaged.ValueUNKNOWN;
            switch(stateMachine)
            {
                case StateMachine.NotReadyToSwitchOn:
                    esmStatus = EStateMachineStatusManaged.ValueNotReadyToSwitchOn;
                    break;
                case StateMachine.SwitchOnDisabled:
                    esmStatus = EStateMachineStatusManaged.ValueSwitchOnDisabled;
                    break;
                case StateMachine.ReadyToSwitchOn:
                    esmStatus = EStateMachineStatusManaged.ValueReadyToSwitchOn;
                    break;
                case StateMachine.SwitchedOn:
                    esmStatus = EStateMachineStatusManaged.ValueSwitchedOn;
                    break;
                case StateMachine.OperationEnabled:
                    esmStatus = EStateMachineStatusManaged.ValueEnabled;
                    break;
                case StateMachine.QuickStopActive:
                    esmStatus = EStateMachineStatusManaged.ValueQuickStopActive;
                    break;
                case StateMachine.FaultReactionActive:
                    esmStatus = EStateMachineStatusManaged.ValueFaultReactionActive;
                    break;
                case StateMachine.Fault:
                    esmStatus = EStateMachineStatusManaged.ValueFault;
                    break;
                case StateMachine.Unknown:
                default:
                    esmStatus = EStateMachineStatusManaged.ValueUNKNOWN;
                    break;
            }
            return esmStatus;
        }

        /// <summary>
        /// Returns the ESM status text that will be displayed in the status bar
        /// </summary>
        /// <param name="stateMachine">StateMachine null value corresponds to unknown</param>
        /// <returns>Returns the ESM status text that will be displayed in the status bar with unknown as default value</returns>
        public static string GetFriendlyDriveStatusText(StateMachine stateMachine)
        {
            // Groups states into three labels for display. Example: ReadyToSwitchOn shows "MOTOR
            // DISABLED", and Unknown or any unlisted value shows "N/A".
            string statusText = "UNKNOWN";
            switch (stateMachine)
            {
                case StateMachine.OperationEnabled:
                case StateMachine.QuickStopActive:
                    statusText = "MOTOR ENABLED";
                    break;
                case StateMachine.NotReadyToSwitchOn:
                case StateMachine.SwitchOnDisabled:
                case StateMachine.ReadyToSwitchOn:
                case StateMachine.SwitchedOn:
                    statusText = "MOTOR DISABLED";
                    break;
                case StateMachine.FaultReactionActive:
                case StateMachine.Fault:
                    statusText = "FAULT";
                    break;
                case StateMachine.Unknown:
                default:
                    statusText = "N/A";
                    break;
            }
            return statusText;
        }
        #endregion

        /// <summary>
        /// Sets the text of enable/disable motor menu item
        /// </summary>
        public string EnableDisableMotorText
        {
            get { return _sEnableDisableMotorText; }
            set
            {

                _sEnableDisableMotorText = value;
                // The tooltip and image are chosen by comparing the new text with the localized
                // resource strings. Example: assigning DisableMotorText selects the disable
                // description and disable_motor_24.png.
                if (_sEnableDisableMotorText == ResourceTexts.EnableMotorText)
                {
                    EnableDisableMotorTooltipText = ResourceTexts.EnableMotorDescriptionText;
                    EnableDisableMotorImage = (String)ResourceNames.ImageConverter.Convert(null, null, "enable_motor_24.png", null);
                }
                else if (_sEnableDisableMotorText == ResourceTexts.DisableMotorText)
                {
                    EnableDisableMotorTooltipText = ResourceTexts.DisableMotorDescriptionText;
                    EnableDisableMotorImage = (String)ResourceNames.ImageConverter.Convert(null, null, "disable_motor_24.png", null);
                }
                else
                {
                    // Any text other than the two resource strings gets a fixed "ENABLING
                    // MOTOR..." tooltip and the disable image.
                    EnableDisableMotorTooltipText = "ENABLING MOTOR...";
                    EnableDisableMotorImage = (String)ResourceNames.ImageConverter.Convert(null, null, "disable_motor_24.png", null);
                }
                // The image and tooltip are plain auto-properties, so their notifications are
                // raised here after both have been assigned.
                OnPropertyChanged("EnableDisableMotorText");
                OnPropertyChanged("EnableDisableMotorTooltipText");
                OnPropertyChanged("EnableDisableMotorImage");
            }
        }

        /// <summary>
        /// No notification of its own; EnableDisableMotorText announces it after changing it.
        /// </summary>
        public string EnableDisableMotorImage { get; set; }

        public string EnableDisableMotorTooltipText { get; set; }

        public bool IsEnableDisableMotorEnabled
        {
            get
            {
                return _bIsEnableDisableMotorEnabled;
            }
            set
            {
                _bIsEnableDisableMotorEnabled = value;
                OnPropertyChanged("IsEnableDisableMotorEnabled");
            }
        }

        /// <summary>
        /// No notification of its own; UpdateDriveOperationButtons and OnFaultReset raise
        /// "IsFaultResetEnabled" explicitly after assigning it.
        /// </summary>
        public bool IsFaultResetEnabled { get; set; }

        /// <summary>
        /// Indicates if the fault reset menu is opened
        /// </summary>
        public bool IsFaultResetMenuOpened
        {
            get
            {
                // Reports open only while fault reset is enabled, so bindings see the menu closed
                // as soon as the reset option is disabled.
                return IsFaultResetEnabled && _isFaultResetMenuOpened;
            }
            set
            {
                _isFaultResetMenuOpened = value;
                OnPropertyChanged("IsFaultResetMenuOpened");
            }
        }

        #region Enable/Disable Drive Command
        public ICommand EnableDisableMotorCommand
        {
            get; private set;
        }
        public void OnEnableDisableMotor(Object arg)
        {
            // Pauses the worker's network reads so they do not interleave with the state machine
            // request. Statusbar.Instance is this same object, because the constructor is private.
            Statusbar.Instance.CanPoolDriveInformation = false;
            try
            {
                MotionController mc = MCManagerClass.Instance.getOnlineMCByName(DriveName);
                if (mc != null)
                {
                    // The direction of the toggle is taken from the current label. If the label is
                    // anything other than the two resource texts, no request is sent and the label
                    // stays unchanged.
                    if (EnableDisableMotorText == ResourceTexts.EnableMotorText)
                    {
                        mc.setStateMachine(EStateMachineStatusManaged.ValueEnabled, true);
                        // The label is flipped right after the request without reading the drive
                        // back; the next button update corrects it from the drive's real state.
                        EnableDisableMotorText = ResourceTexts.DisableMotorText;
                    }
                    else if (EnableDisableMotorText == ResourceTexts.DisableMotorText)
                    {
                        mc.setStateMachine(EStateMachineStatusManaged.ValueSwitchedOn, true);
                        EnableDisableMotorText = ResourceTexts.EnableMotorText;
                    }
                }
            }
            catch (Exception e)
            {
                // The exception message is shown, and execution falls through so polling is
                // resumed below.
                MCManagerClass.ShowError(e.Message);
            }
            // Runs after both success and caught failure, so polling always resumes once this
            // method returns.
            Statusbar.Instance.CanPoolDriveInformation = true;
        }
        #endregion

        #region Fault Reset Command
        public ICommand FaultResetCommand
        {
            get; private set;
        }
        public void OnFaultReset(Object arg)
        {
            try
            {
            MotionController mc = MCManagerClass.Instance.getOnlineMCByName(DriveName);
            if (mc != null)
            {
                // A fault reset is requested as a move to ValueSwitchOnDisabled. Afterwards the
                // reset option is disabled and the enable/disable item is enabled.
                mc.setStateMachine(EStateMachineStatusManaged.ValueSwitchOnDisabled, true);
                IsFaultResetEnabled = false;
                IsEnableDisableMotorEnabled = true;
                OnPropertyChanged("IsFaultResetEnabled");
                OnPropertyChanged("IsEnableDisableMotorEnabled");
            }
            }
            catch
            {
                // The caught exception is discarded and a fixed message is shown in its place.
                MCManagerClass.ShowError("Fault Reset failed. Check the error code to determine the root cause.");
            }
        }
        #endregion

        #region Panic Command
        public ICommand PanicCommand { get; private set; }
        private void OnPanic(Object arg)
        {
            try
            {
                // Asks every online controller to stop movement, not just the displayed drive. An
                // exception from any controller ends the loop and its message is shown.
                foreach (MotionController mc in MCManagerClass.Instance.OnlineMControllers)
                {
                    mc.StopMovement();
                }
            }
            catch (Exception e)
            {
                MCManagerClass.ShowError(e.Message);
            }
        }
        #endregion

        #region Worker for Drive Information
        private void ReadRegister(MotionController mc, ref MCObject obj)
        {
            // A null object, such as the status word when isStatusWordRequestNeeded is false, is
            // skipped.
            if (obj != null)
            {
                try
                {
                    // A failed read leaves obj untouched, so the previous value keeps being
                    // displayed.
                    obj = mc.readMCObjectFromNetwork(obj);
                }
                catch
                {
                }
            }
        }

        private bool isStatusWordRequestNeeded(MotionController mc)
        {
            // True for CAN and EtherCAT nodes, and for serial nodes whose UARTStatusWord setting
            // is 0.
            return mc.OnlineInfo.IsCANNode || mc.OnlineInfo.IsECATNode
                || (mc.Node is SerialNode && mc.ConfigHelper.CommunicationsSettings.UARTStatusWord == 0);
        }

        private void WorkerDriveInformationDoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The controller is looked up once per run. If no online controller matches, the
                // first getObjectByIndex call throws, the outer catch ends the run, and the
                // completion handler follows.
                MotionController mc = MCManagerClass.Instance.getOnlineMCByName(DriveName);
                Stopwatch sw = Stopwatch.StartNew();

                MCObject DriveVoltageInfo = mc.getObjectByIndex("0x6079", "0x0");
                MCObject DriveTemperatureInfo = mc.getObjectByIndex("0x20c2", "0x01");
                MCObject DriveStatusWordInfo = isStatusWordRequestNeeded(mc) ? mc.getObjectByIndex("0x6041", "0x00") : null;

                try
                {
                    // Initial read so values appear at once instead of after the first timed
                    // interval. Example: a raw value of 24567 becomes 24.567 and is rounded to one
                    // decimal, 24.6.
                    DriveVoltageInfo = mc.readMCObjectFromNetwork(DriveVoltageInfo);
                    DriveVoltage = Math.Round(DataConverter.getNumericValue32(DriveVoltageInfo.Value) / 1000.0, 1);

                    DriveTemperatureInfo = mc.readMCObjectFromNetwork(DriveTemperatureInfo);
                    DriveTemperature = Math.Round(DataConverter.getNumericValue32(DriveTemperatureInfo.Value) / 1000.0, 1);

                }
                catch { }

                // The last interval index at which each read was done. Both start at 0, so the
                // first timed reads happen at 500 ms and at 5000 ms.
                long warningElapsed5s = 0;
                long warningElapsed500ms = 0;

                while (!(sender as BackgroundWorker).CancellationPending)
                {
                    // Integer division turns the elapsed time into an interval index. Example: at
                    // 1234 ms the 500 ms index is 2, and the next read happens when it becomes 3
                    // at 1500 ms.
                    long elapsed500ms = sw.ElapsedMilliseconds / 500;
                    long elapsed5s = sw.ElapsedMilliseconds / 5000;

                    if (_canPoolDriveInformation)
                    {
                        // Status word and voltage are read once per 500 ms interval.
                        if(elapsed500ms != warningElapsed500ms) {
                            warningElapsed500ms = elapsed500ms;
                            ReadRegister(mc, ref DriveStatusWordInfo);
                            ReadRegister(mc, ref DriveVoltageInfo);
                        }

                        // Temperature is read once per 5 s interval.
                        if (elapsed5s != warningElapsed5s) {
                            warningElapsed5s = elapsed5s;
                            ReadRegister(mc, ref DriveTemperatureInfo);
                        }
                    }

                    // Recomputed on every pass even when nothing was read. The property setters
                    // only notify when the rounded value actually changes.
                    try
                    {
                        DriveVoltage = Math.Round(DataConverter.getNumericValue32(DriveVoltageInfo.Value) / 1000.0, 1);
                    }
                    catch { }

                    try
                    {
                        DriveTemperature = Math.Round(DataConverter.getNumericValue32(DriveTemperatureInfo.Value) / 1000.0, 1);
                    }
                    catch { }

                    // A fresh object reference for the next pass, or null when the node type needs
                    // no status word request.
                    DriveStatusWordInfo = isStatusWordRequestNeeded(mc) ? mc.getObjectByIndex("0x6041", "0x00") : null;
                    // The short sleep keeps the loop from spinning a core while still letting it
                    // react quickly to cancellation and to the interval boundaries.
                    Thread.Sleep(2);
                }

            }
            catch { }
        }

        private void WorkerDriveInformationWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The flag is cleared before restarting, so each completion starts at most one new
            // run. When the name was set to "N/A", the flag is false and the worker stays stopped.
            if (_mustStartDriveInformationWorker)
            {
                _mustStartDriveInformationWorker = false;
                this._bWorkerDriveInformation.RunWorkerAsync();
            }
        }
        #endregion
    }
}
