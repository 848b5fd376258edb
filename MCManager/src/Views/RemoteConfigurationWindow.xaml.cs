/*
 * Code-behind for a remote configuration window that limits the support code box to ASCII letters
 * and digits, enables Apply only at exactly 15 characters, and closes on Escape.
 */
using MCManager.Models;
using MCManager.ViewModels;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace MCManager.Views
{
    public partial class RemoteConfigurationWindow : RadWindow
    {
        private RemoteConfigurationViewModel _remoteConfigurationViewModel;

        public RemoteConfigurationWindow()
        {
            InitializeComponent();
            // PreviewKeyDown tunnels from the window down, so Escape is seen here before any child
            // control handles it.
            this.PreviewKeyDown += new KeyEventHandler(HandleEsc);

            _remoteConfigurationViewModel = new RemoteConfigurationViewModel();
            this.DataContext = _remoteConfigurationViewModel;

            _remoteConfigurationViewModel.Window = this;
        }

        /// <summary>
        /// The constructor leaves the view model's controller unset; callers pass it in here after
        /// creating the window.
        /// </summary>
        public void SetMotionController(MotionController mc)
        {
            _remoteConfigurationViewModel.MotionController = mc;
        }

        private static bool IsTextAllowed(string text)
        {
            // The pattern matches any character outside ASCII letters and digits, so "a1B" passes,
            // "a-1" fails, and an empty string passes.
            Regex regex = new Regex("[^a-zA-Z0-9]"); //Allow only numbers and letters.
            return !regex.IsMatch(text);
        }

        private void PreviewSupportCodeInput(object sender, TextCompositionEventArgs e)
        {
            // Setting Handled to true drops the typed character before it reaches the text box.
            e.Handled = !IsTextAllowed(e.Text);
        }

        private void SupportCodeTextBoxPasting(object sender, DataObjectPastingEventArgs e)
        {
            // Pasted text must pass the same check as typing; a paste with no string data is
            // always cancelled.
            if(e.DataObject.GetDataPresent(typeof(string)))
            {
                string text = (string)e.DataObject.GetData(typeof(string));
                if (!IsTextAllowed(text))
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }

        private void SupportCodeTextChanged(object sender, TextChangedEventArgs e)
        {
            // Apply is enabled only at exactly 15 characters; 14 or 16 disable it again, and this
            // runs on every change, including pastes.
            if(SupportCodeText.Text.Count() == 15)
            {
                _remoteConfigurationViewModel.IsApplyEnabled = true;
            }
            else
            {
                _remoteConfigurationViewModel.IsApplyEnabled = false;
            }
        }

        private void HandleEsc(object sender, KeyEventArgs e)
        {
            //Hande ESC button
            if (e.Key == Key.Escape)
            {
                // Escape closes the window without applying anything.
                this.Close();
            }
        }
    }
}
