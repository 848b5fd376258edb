/*
 * Holds the wizard page choices for how the drive is enabled, which motion mode it runs in and
 * where its commands come from. The enable and command-source options are fixed lists in this
 * class, while the motion modes come from the controller's motion settings. The constructor sets
 * the defaults. The setters only raise PropertyChanged and write nothing into the controller's
 * settings.
 */
using MCManager.Models;
using System;
using System.Collections.ObjectModel;
using Telerik.Windows.Controls;
using MCManager.Models.Enums;

namespace MCManager.ViewModels.ConfigurationWizard
{
    class ConfigurationWizardOperationViewModel : ViewModelBase
    {
        private MotionController _motionController;

        /// <summary>
        /// Option order matters, because the constructor picks its default by index, here index 0.
        /// </summary>
        private ObservableCollection<String> _driveEnableValues = 
            new ObservableCollection<string>
            {
                "Network command",
                "Digital Input",
                "Automatically on Power-up"
            };
        private String _driveEnable;

        private OperationMode _MotionModeValue;

        private ObservableCollection<String> _CommandSourceValues =
            new ObservableCollection<string>
            {
                "Analog Input 1 (0-5 V)",
                "Analog Input 2 (-10-10 V)",
                "USB",
                "RS485",
                "CANopen",
            };
        private string _CommandSourceValue;

        public ConfigurationWizardOperationViewModel(MotionController motionController) {
            _motionController = motionController;
            // Index 2 selects "USB" and index 0 selects "Network command", so reordering either
            // list changes the defaults. Field initializers run before the constructor body, so
            // both lists are already filled here.
            _CommandSourceValue= CommandSourceValues[2];
            _driveEnable = DriveEnableValues[0];
            _MotionModeValue = OperationMode.ProfileVelocity;
        }

        #region Properties
        public ObservableCollection<string> DriveEnableValues
        {
            get
            {
                return _driveEnableValues;
            }
            set
            {
                _driveEnableValues = value;
                OnPropertyChanged("DriveEnableValues");
            }
        }

        public string DriveEnableValue
        {
            get
            {
                return _driveEnable;
            }
            set
            {
                _driveEnable = value;
                OnPropertyChanged("DriveEnableValue");
            }
        }

        /// <summary>
        /// Reads the collection from the controller's motion settings on each get. The
        /// ProfileVelocity default is set in the constructor independently of this collection's
        /// contents.
        /// </summary>
        public ObservableCollection<OperationMode> MotionModeValues
        {
            get
            {
                return _motionController.ConfigHelper.MotionSettings.OperationModeValues;
            }
        }

        public OperationMode MotionModeValue
        {
            get
            {
                return _MotionModeValue;
            }

            set
            {
                _MotionModeValue = value;
                OnPropertyChanged("MotionModeValue");
            }
        }

        public ObservableCollection<string> CommandSourceValues
        {
            get
            {
                return _CommandSourceValues;
            }
            set
            {
                _CommandSourceValues = value;
                OnPropertyChanged("CommandSourceValues");
            }
        }

        public string CommandSourceValue
        {
            get
            {
                return _CommandSourceValue;
            }
            set
            {
                _CommandSourceValue = value;
                OnPropertyChanged("CommandSourceValue");
            }
        }
        #endregion
    }
}
