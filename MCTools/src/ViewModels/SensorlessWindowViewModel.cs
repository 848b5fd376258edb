/*
 * View model for the sensorless window of the drive that is current in the manager. The
 * constructor marks that drive's sensorless window as open and sets the title from the drive's
 * name. It also records the drive's command source and operation mode, closes the drive's motion,
 * scope, composer and guided-tuning windows, and gives the drive its close command. OnWindowClosed
 * undoes this: it clears the open flag and writes the recorded command source and operation mode
 * back to the drive, together with an enabled open/close transition. Window must be set before the
 * close command runs.
 */
using MCTools.Views;
using MCManager.Models;
using MCManager.Models.Enums;
using Microsoft.Practices.Prism.Commands;
using System;
using System.ComponentModel;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace MCTools.ViewModels
{
    internal class SensorlessWindowViewModel : ViewModelBase
    {
        private RadWindow _window;
        private MotionController _myMC;
        private MCManagerClass _mcManager;
        private string _sWindowHeader;
        /// <summary>
        /// Taken in the constructor and written back in OnWindowClosed.
        /// </summary>
        private CommandSources _initCommandSources;
        private OperationMode _initOperationMode;

        public SensorlessWindowViewModel()
        {
            // Initial state
            _mcManager = MCManagerClass.Instance;
            // _myMC is used right after this lookup, so the constructor throws when the current
            // drive is not online.
            _myMC = _mcManager.getOnlineMCByName(_mcManager.CurrentDriveInfo.Name);
            _myMC.SensorlessWindowOpen = true;
            string drive_name = MCManagerClass.Instance.CurrentDriveInfo.Name;
            _myMC = MCManagerClass.Instance.getOnlineMCByName(drive_name);
            // When no online controller is found, the title uses the raw drive name instead of the
            // display name.
            onDriveNameChanged("", _myMC!=null?_myMC.DisplayName:drive_name);
            _initCommandSources = _myMC.ConfigHelper.SourcesSettings.CommandSource;
            _initOperationMode = _myMC.ConfigHelper.MotionSettings.OperationMode;
            //End of initial state

            // Close automatically Motion and Scope windows
            _myMC.closeMotionWindow();
            _myMC.closeScopeWindow();
            _myMC.closeComposerWindow();    // Close automatically Composer
            _myMC.closeGuidedTuningWindow();    // Closing Guided tuning window

            //close window command
            CloseCommand = new DelegateCommand<object>(OnClose);
            // Lets closeSensorlessWindow close this window, also with several windows open
            _myMC.SensorlessCloseCommand = CloseCommand;
        }
        
        // Window

        public ICommand CloseCommand { get; private set; }

        public void OnClose(object arg)
        {
            // Throws if Window was never assigned.
            Window.Close();
        }

        public RadWindow Window
        {
            get
            {
                return _window;
            }
            set
            {
                _window = value;
                OnPropertyChanged("Window");
            }
        }

        #region Window title
        /// <summary>
        /// Gets or sets the title of the window on the title bar.
        /// </summary>
        public string WindowHeader
        {
            get { return _sWindowHeader; }
            set { _sWindowHeader = value; OnPropertyChanged("WindowHeader"); }
        }
        #endregion

        // Public Methods

        public void OnWindowClosed()
        {
            // Restore
            _myMC.SensorlessWindowOpen = false;
            // Each setting is changed in the config first, and then its category is written to the
            // drive. Order: command source, motion, sensorless. If one write throws, the remaining
            // writes are skipped and the message is shown, but the open flag has already been
            // cleared.
            try
            {
                _myMC.ConfigHelper.SourcesSettings.CommandSource = _initCommandSources;
                CategoryHelper.WriteParametersOfCategory(Category.CommandSource, _myMC, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.CommandSource, _myMC));
                
                _myMC.ConfigHelper.MotionSettings.OperationMode = _initOperationMode;
                CategoryHelper.WriteParametersOfCategory(Category.Motion, _myMC, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.Motion, _myMC));

                // Always sets the transition to 1 on close, whatever its value was when the window
                // opened.
                _myMC.ConfigHelper.SensorsSettings.OpenCloseTransitionEnabled = 1;
                CategoryHelper.WriteParametersOfCategory(Category.Sensorless, _myMC, false, false, true, CategoryHelper.GetFriendlyCategoryInfo(Category.Sensorless, _myMC, false));
            }
            catch (Exception e) { MCManagerClass.ShowError(e.Message); }
            //End of restore
        }

        #region Drive name in the window title
        //Change Display Name on Drive Change
        private void onDriveNameChanged(string current_name, string future_name)
        {
            // For example, future_name Drive1 gives the title SENSORLESS: Drive1; current_name is
            // not used.
            WindowHeader = "SENSORLESS: "+future_name;
            OnPropertyChanged("WindowHeader");
        }
        #endregion

    }
}//end of namespace MCTools.ViewModels
