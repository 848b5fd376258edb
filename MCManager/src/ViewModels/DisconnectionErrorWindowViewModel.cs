/*
 * Backs a disconnection error dialog with three outcomes, each reported to the caller through the
 * RadWindow's DialogResult before the window closes: null for save, false for disconnect and true
 * for try again. The try-again choice is shown only while retries remain, and its caption carries
 * the remaining count.
 */
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Telerik.Windows.Controls;

namespace MCManager.ViewModels
{
    public class DisconnectionErrorWindowViewModel : ViewModelBase
    {
        private RadWindow _window;
        private string _sText;
        private bool _bContinueVisible;
        private int _numberOfTriesLeft;

        public DisconnectionErrorWindowViewModel(int numberOfTriesLeft)
        {
            // Zero or negative counts hide the try-again button; e.g. 3 shows it and 0 collapses
            // it.
            ContinueVisible = numberOfTriesLeft > 0;
            this._numberOfTriesLeft = numberOfTriesLeft;
            this.SaveCommand = new DelegateCommand<object>(this.OnSave);
            this.DisconnectCommand = new DelegateCommand<object>(this.OnDisconnect);
            this.ContinueCommand = new DelegateCommand<object>(this.OnContinue);
        }

        public RadWindow Window { get { return _window; } set { _window = value; OnPropertyChanged("Window"); } }

        public string Image { get { return "exclamation-circle"; } }

        public string Text { get { return _sText; } set { _sText = value; OnPropertyChanged("Text"); } }

        /// <summary>
        /// Built from the count given at construction, e.g. 2 gives "Try again (2 tries left)".
        /// </summary>
        public string ContinueText { get { return "Try again (" + _numberOfTriesLeft + " tries left)"; } }

        /// <summary>
        /// Also raises ContinueVisibility, because that value is computed from the same flag.
        /// </summary>
        public bool ContinueVisible { get { return _bContinueVisible; } set { _bContinueVisible = value; OnPropertyChanged("ContinueVisible"); OnPropertyChanged("ContinueVisibility"); } }

        public Visibility ContinueVisibility
        {
            get
            {
                if (_bContinueVisible)
                {
                    return Visibility.Visible;
                }
                // Collapsed rather than Hidden, so the hidden button takes no layout space.
                return Visibility.Collapsed;
            }
        }

        #region SaveCommand

        public ICommand SaveCommand { get; private set; }

        public void OnSave(object arg)
        {
            // Window must be assigned before any command runs; the DialogResult value is how the
            // caller tells the three buttons apart.
            _window.DialogResult = null;
            this.Window.Close();
        }

        #endregion

        #region DisconnectCommand

        public ICommand DisconnectCommand { get; private set; }

        public void OnDisconnect(object arg)
        {
            _window.DialogResult = false;
            this.Window.Close();
        }

        #endregion

        #region ContinueCommand

        public ICommand ContinueCommand { get; private set; }

        public void OnContinue(object arg)
        {
            _window.DialogResult = true;
            this.Window.Close();
        }

        #endregion

        public void onWindowClosed()
        {
        }
    }
}
