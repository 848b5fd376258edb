/*
 * Asks whether to save the drive's configuration before a disconnect or before the application
 * closes. IsCanceled starts true and is cleared only by Don't Save or by a completed save, so the
 * caller can tell a dismissal apart from a decision to go on. Save suggests a file name, shows a
 * save dialog for .xdc files and hands the chosen folder and file name to saveValuesToXDC.
 */
using Microsoft.Practices.Prism.Commands;
using MCLocalization;
using MCManager.Models;
using Microsoft.Win32;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace MCManager.ViewModels
{
    public class SaveConfigurationDialogViewModel : ViewModelBase
    {
        private RadWindow _window;
        private MotionController _mc;
        private bool _isCanceled;
        private bool _isApplicationClosing;

        public SaveConfigurationDialogViewModel(RadWindow window, MotionController mc, bool isApplicationClosing)
        {
            _window = window;
            _mc = mc;
            // Stays true if the user presses Cancel or closes the window another way.
            _isCanceled = true;
            _isApplicationClosing = isApplicationClosing;

            DontSaveCommand = new DelegateCommand<object>(OnDontSave);
            SaveCommand = new DelegateCommand<object>(OnSave);
            CancelCommand = new DelegateCommand<object>(OnCancel);
        }

        public string Text
        {
            get
            {
                // The closing wording uses the configured application name; otherwise the prompt
                // refers to disconnecting.
                string applicationClosing = _isApplicationClosing ? "before closing " + (string)ConfigParametersManager.Instance.GetValue("app_name_text") + "?" : "before disconnect?";
                return "Save \""+_mc.DisplayName + " - SN " + _mc.OnlineInfo.SerialNumber + "\" configuration \n" + applicationClosing;
            }
        }

        public bool IsCanceled
        {
            get { return _isCanceled; }
        }


        public ICommand DontSaveCommand { get; private set; }
        public void OnDontSave(object arg)
        {
            _isCanceled = false;
            _window.Close();
        }

        public ICommand SaveCommand { get; private set; }
        public void OnSave(object arg)
        {
            string fileName = string.Empty;

            SaveFileDialog window = new SaveFileDialog();
            char caracter;
            string name;
            // Any value other than "-" is offered as the file name; with "-" the drive's display
            // name is used instead.
            if (_mc.OnlineInfo.LastLoadedXDDFileName != "-")
            {
                name = _mc.OnlineInfo.LastLoadedXDDFileName;
            }
            else
            {
                name = _mc.DisplayName;
                // Trims trailing spaces but keeps at least one character. For example, a display
                // name of "AXIS" followed by four spaces becomes "AXIS".
                for (caracter = ' '; name[name.Length - 1] == caracter && name.Length > 1; name = name.Substring(0, name.Length - 1)) ;
            }
            window.FileName = name;
            window.DefaultExt = ".xdc";
            window.Filter = "Xml Device Configuration (.xdc)|*.xdc";

            bool? result = window.ShowDialog();
            // If the dialog is dismissed, fileName stays empty: nothing is saved, this window
            // stays open and IsCanceled is unchanged.
            if (result == true)
            {
                fileName = window.FileName;
            }
            if (fileName != string.Empty)
            {
                // For "C:\cfg\axis.xdc" this gives path "C:\cfg\", with its trailing backslash,
                // and pathFileName "axis.xdc".
                string[] pathArray = fileName.Split('\\');
                string path = "";
                for (int i = 0; i < pathArray.Length - 1; i++)
                {
                    path += pathArray[i] + "\\";
                }
                string pathFileName = pathArray[pathArray.Length - 1];
                _mc.saveValuesToXDC(path, pathFileName);
                // Cleared only after saveValuesToXDC returns, so the caller treats the dialog as a
                // decision to go on.
                _isCanceled = false;
                _window.Close();
            }
        }

        public ICommand CancelCommand { get; private set; }
        public void OnCancel(object arg)
        {
            _window.Close();
        }

    }
}
