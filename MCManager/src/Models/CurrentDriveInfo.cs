/*
 * Tracks the drive currently selected in the manager and mirrors its name, state and fault text
 * onto the toolbar and status bar singletons. Setting Name moves event subscriptions from the
 * previously named online motion controller to the new one. These cover its configuration warnings
 * collection, its config helper's property changes, and a reader delegate on object 0x6041 sub
 * 0x00. Each value read from that object reaches StatusWordDelegate, which decodes it into a
 * StateMachine value and stores it through CurrentState. Warning events only raise notifications,
 * because NumberOfConfigurationErrors and ErrorImage recompute from the controller's warnings on
 * every read.
 */
using MCLIB_NET;
using MCLocalization.Resources;
using MCManager.Models.Enums;
using MCManager.ViewModels;
using MCManager.Views;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Telerik.Windows.Controls;

namespace MCManager.Models
{
    public class CurrentDriveInfo : ViewModelBase
    {
        private String _sName;
        private StateMachine _sState;
        private String _sFaultMsg;
        private String _sFaultTooltip;
        private ushort _u16NumberOfFaults;
        private UpdateWarningsDelegate _warningsDelegate;
        /// <summary>
        /// Holds the delegate registered on the current controller's 0x6041 object so that the same
        /// instance can be removed when Name changes; it is null while no registration is held.
        /// </summary>
        private MCLIB_NET.INode.NodeEventHandlerDelegate _statusEvHandler;

        public CurrentDriveInfo()
        {
            _sName = "N/A";
            _sState = StateMachine.Unknown;
            _sFaultMsg = "";
            _sFaultTooltip = "";
            _warningsDelegate = null;
            _statusEvHandler = null;
        }

        public String Name
        {
            get
            {
                return _sName;
            }
            set
            {
                // The subscription swap runs only on a real change, so assigning the same name
                // never subscribes twice. The lookup below still uses the old _sName, which is
                // assigned only at the end of this block, and that is what lets the old
                // controller's handlers be removed.
                if (_sName != value)
                {
                    MotionController currentMc = MCManagerClass.Instance.getOnlineMCByName(_sName);
                    if (currentMc != null)
                    {
                        currentMc.ConfigHelper.Warnings.CollectionChanged -= Warnings_CollectionChanged;
                        currentMc.ConfigHelper.PropertyChanged -= ConfigHelper_PropertyChanged;
                        if (_statusEvHandler != null)
                        {
                            // The status object is looked up again by index rather than stored,
                            // and the delegate is removed from it.
                            MCObject statusObj = currentMc.getObjectByIndex("0x6041", "0x00");
                            if (statusObj != null)
                            {
                                currentMc.deleteEventReaderDelegate(statusObj, _statusEvHandler);
                            }
                            _statusEvHandler = null;
                        }
                    }
                    _statusEvHandler = null;
                    currentMc = MCManagerClass.Instance.getOnlineMCByName(value);
                    if (currentMc != null)
                    {
                        currentMc.ConfigHelper.Warnings.CollectionChanged += Warnings_CollectionChanged;
                        currentMc.ConfigHelper.PropertyChanged += ConfigHelper_PropertyChanged;
                        MCObject statusObj = currentMc.getObjectByIndex("0x6041", "0x00");
                        // _statusEvHandler has just been cleared, so a handler is created whenever
                        // the new controller exposes the object. If it does not, no status values
                        // arrive and CurrentState keeps its last value.
                        if (statusObj != null && _statusEvHandler == null)
                        {
                            _statusEvHandler = new MCLIB_NET.INode.NodeEventHandlerDelegate(StatusWordDelegate);
                            currentMc.addEventReaderDelegate(statusObj, _statusEvHandler);
                        }
                    }
                    _sName = value;
                }
                // These updates and the warnings callback run even when the name did not change,
                // so reassigning the same name refreshes the toolbar, status bar and warnings.
                Toolbar.Instance.CurrentDrive = value;
                Statusbar.Instance.DriveName = value;
                if (_warningsDelegate != null)
                {
                    // Get the warnings of the current drive
                    _warningsDelegate(value);

                    // Update icon and tooltip manually because of update delay 
                    OnPropertyChanged("ErrorImage");
                    OnPropertyChanged("NumberOfConfigurationErrors");
                }

                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Only i64Data is used, cut to its low 16 bits. The low four bits pick a case, and bits
        /// 0x20 and 0x40 refine it. For example, 0x0237 has low bits 0x07 and 0x0237 &amp; 0x60 =
        /// 0x20, giving OperationEnabled. 0x0040 has low bits 0x00 with 0x40 set, giving
        /// SwitchOnDisabled. Unmatched combinations, such as low bits 0x05, leave Unknown. Any
        /// exception is swallowed, so the previous state stays shown.
        /// </summary>
        private void StatusWordDelegate(byte u8ID, uint u32Index, byte u8SubIndex, uint dwObjSize, long i64Data, bool isReadOperation)
        {
            try
            {
                ushort state;
                StateMachine sm = StateMachine.Unknown;
                ushort status = (ushort)i64Data;

                state = (ushort)(0x0F & status);
                switch (state)
                {
                    case 0x00:
                        if ((status & 0x40) == 0x00)
                        {
                            sm = StateMachine.NotReadyToSwitchOn;
                        }
                        else
                        {
                            sm = StateMachine.SwitchOnDisabled;
                        }
                        break;
                    case 0x01:
                        if ((status & 0x60) == 0x20)
                        {
                            sm = StateMachine.ReadyToSwitchOn;
                        }
                        break;
                    case 0x03:
                        if ((status & 0x60) == 0x20)
                        {
                            sm = StateMachine.SwitchedOn;
                        }
                        break;
                    case 0x07:
                        if ((status & 0x60) == 0x20)
                        {
                            sm = StateMachine.OperationEnabled;
                        }
                        else if ((status & 0x60) == 0x00)
                        {
                            sm = StateMachine.QuickStopActive;
                        }
                        break;
                    case 0x0F:
                        if ((status & 0x40) == 0x00)
                        {
                            sm = StateMachine.FaultReactionActive;
                        }
                        break;
                    case 0x08:
                        if ((status & 0x40) == 0x00)
                        {
                            sm = StateMachine.Fault;
                        }
                        break;
                }
                // The state is written only when the status bar shows a different one, so
                // identical readings raise no notifications. The CurrentState setter also writes
                // Statusbar.DriveStatus, which keeps this comparison in step. The raw word is
                // stored on every call.
                if (Statusbar.Instance.DriveStatus != sm)
                {
                    MCManagerClass.Instance.CurrentDriveInfo.CurrentState = sm;
                }
                Statusbar.Instance.StatusWord = status;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A "Warnings" property change and an edit to the collection both lead to the same two
        /// notifications, since those properties are computed on each read rather than stored.
        /// </summary>
        private void ConfigHelper_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Warnings")
            {
                OnPropertyChanged("ErrorImage");
                OnPropertyChanged("NumberOfConfigurationErrors");
            }
        }

        private void Warnings_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("ErrorImage");
            OnPropertyChanged("NumberOfConfigurationErrors");
        }

        public StateMachine CurrentState
        {
            get
            {
                return _sState;
            }
            set
            {
                // This setter has no equality check, so every assignment rewrites the status bar
                // and notifies; the fault message setters behave the same way.
                _sState = value;
                Statusbar.Instance.DriveStatus = value;
                OnPropertyChanged("CurrentState");
            }
        }

        public String FaultMessageTooltip
        {
            get
            {
                return _sFaultTooltip;
            }
            set
            {
                _sFaultTooltip = value;
                Statusbar.Instance.FaultMessageTooltip = value;
                OnPropertyChanged("FaultMessageTooltip");
            }
        }

        public String FaultMessage
        {
            get
            {
                return _sFaultMsg;
            }
            set
            {
                _sFaultMsg = value;
                Statusbar.Instance.FaultMessage = value;
                OnPropertyChanged("FaultMessage");
            }
        }

        public ushort NumberOfFaults
        {
            get
            {
                return _u16NumberOfFaults;
            }
            set
            {
                if (_u16NumberOfFaults != value)
                {
                    _u16NumberOfFaults = value;
                    OnPropertyChanged("NumberOfFaults");
                }
            }
        }

        public UpdateWarningsDelegate WarningsDelegate
        {
            get
            {
                return _warningsDelegate;
            }
            // Assigning the callback refreshes the warning icon and count at once, because Name
            // only calls the callback when one is set.
            set
            {
                _warningsDelegate = value;

                OnPropertyChanged("WarningsDelegate");
                OnPropertyChanged("ErrorImage");
                OnPropertyChanged("NumberOfConfigurationErrors");
            }
        }

        public int NumberOfConfigurationErrors
        {
            get
            {
                int numberOfErrors;
                // Counts entries of every severity. The result is 0 when no controller with the
                // current name is online or when it has no warnings collection.
                MotionController currentMc = MCManagerClass.Instance.getOnlineMCByName(Name);
                if (currentMc == null || currentMc.ConfigHelper.Warnings == null)
                {
                    numberOfErrors = 0;
                }
                else
                {
                    numberOfErrors = currentMc.ConfigHelper.Warnings.Count;
                }
                return numberOfErrors;
            }
        }

        public String ErrorImage
        {
            get
            {
                // Errors take precedence. One Error entry selects the first alternative even if
                // warnings also exist, and Warning entries alone select the second. Otherwise,
                // including when no controller is online, this default stays.
                String image = "\uF05A";
                MotionController currentMc = MCManagerClass.Instance.getOnlineMCByName(Name);
                if (currentMc != null && currentMc.ConfigHelper.Warnings != null)
                {
                    if (currentMc.ConfigHelper.Warnings.Where((driveConfigurationMessage) =>
                        driveConfigurationMessage.MessageSeverity == MessageSeverity.Error).Count() > 0)
                    {
                        image = "\uF06A";
                    }
                    else if (currentMc.ConfigHelper.Warnings.Where((driveConfigurationMessage) =>
                        driveConfigurationMessage.MessageSeverity == MessageSeverity.Warning).Count() > 0)
                    {
                        image = "\uF071";
                    }
                }
                return image;
            }
        }
    }

}
