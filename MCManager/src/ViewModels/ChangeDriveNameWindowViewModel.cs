/*
 * Renames the connected drive from a dialog. The constructor captures the drive's current display
 * name and presets the store-to-non-volatile checkbox from configuration. OK pads the new name to
 * eight characters, sends it, optionally commits, and then closes the window whether or not it
 * worked.
 */
using Telerik.Windows.Controls;
using Microsoft.Practices.Prism.Commands;
using MCLocalization;
using MCManager.Models;
using System;
using System.Windows.Input;

namespace MCManager.ViewModels
{
    public class ChangeDriveNameWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// Padding character that OnOk uses to fill the name out to eight characters.
        /// </summary>
        private const char SPACE_CHAR = ' ';

        #region Attributes

        private RadWindow _window;
        private MotionController _mc;
        private string _sDriveName;
        private string _actualDriveName;
        private bool _bComitSelected;        

        #endregion

        public ChangeDriveNameWindowViewModel(MotionController mc)
        {
            _mc = mc;
            _sDriveName = string.Empty;
            // Snapshot shown read-only through ActualDriveName; nothing here updates it after a
            // rename.
            _actualDriveName = _mc.DisplayName;
            CommitSelected = Convert.ToBoolean(ConfigurationManager.Instance.GetValue("IsSaveToNonVolatileCheckedInWriteWindow"));

            CancelCommand = new DelegateCommand<object>(OnCancel);
            OkCommand = new DelegateCommand<object>(OnOk);
        }

        #region Properties

        /// <summary>
        /// The view must assign this before either command runs, since both commands call Close on
        /// it.
        /// </summary>
        public RadWindow Window
        {
            get { return _window; }
            set
            {
                _window = value;
                OnPropertyChanged("Window");
            }
        }

        public string DriveName
        {
            get { return _sDriveName; }
            set
            {
                _sDriveName = value;
                OnPropertyChanged("DriveName");
            }
        }

        public string ActualDriveName
        {
            get { return _actualDriveName; }
        }

        public bool CommitSelected
        {
            get { return _bComitSelected; }
            set
            {
                _bComitSelected = value;
                OnPropertyChanged("CommitSelected");
            }
        }

        #endregion

        #region Commands
        public ICommand CancelCommand { get; private set; }
        public void OnCancel(object arg)
        {
            _window.Close();
        }

        public ICommand OkCommand { get; private set; }
        public void OnOk(object arg)
        {
            // Polling is paused so the status bar does not query the drive while the name is
            // written. Because the catch swallows the failure, polling is turned back on below
            // after both success and error.
            Statusbar.Instance.CanPoolDriveInformation = false;
            try
            {
                // Make DriveName 8 chars length
                while (_sDriveName.Length < 8)
                {
                    // For example, "AXIS" becomes "AXIS" followed by four spaces. A name of eight
                    // or more characters is sent unchanged, not truncated.
                    _sDriveName += SPACE_CHAR;
                }

                // A reported error is turned into an exception so it ends in the same message as a
                // thrown one, and the commit below is skipped.
                if (_mc.ChangeDriveName(_sDriveName).ErrorFound)
                {
                    throw new Exception();
                }
                
                // The commit runs only after a successful rename and only when the checkbox is
                // ticked.
                if (_bComitSelected)
                {
                    _mc.CommitParameters();
                }                                        
            }
            catch (Exception)
            {
                MCManagerClass.ShowError("Unable to change Drive Name");
            }

            Statusbar.Instance.CanPoolDriveInformation = true;

            // Reached after an error too, so a failed rename still closes the dialog once the
            // message is shown.
            _window.Close();
        }
        #endregion
    }
}
