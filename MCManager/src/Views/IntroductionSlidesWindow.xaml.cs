/*
 * Shows introduction slides bound to an IntroductionSlidesWindowViewModel and stores, when the
 * window is about to close, whether they should appear again. The button only closes the window.
 * The preview-close override, not the button, writes the setting and saves the configuration.
 */
using MCManager.Models;
using MCManager.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using Telerik.Windows.Controls;

namespace MCManager.Views
{
    /// <summary>
    /// Interaction logic for IntroductionSlidesWindow.xaml
    /// </summary>
    public partial class IntroductionSlidesWindow : RadWindow
    {
        IntroductionSlidesWindowViewModel _introductionSlidesWindowViewModel;

        public IntroductionSlidesWindow()
        {
            this.InitializeComponent();
            _introductionSlidesWindowViewModel = new IntroductionSlidesWindowViewModel();
            this.DataContext = _introductionSlidesWindowViewModel;
        }

        private void RadButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        protected override void OnPreviewClosed(WindowPreviewClosedEventArgs args)
        {
            // The stored value is the inverse of the checkbox, so unchecking it later turns the
            // slides back on.
            if(_introductionSlidesWindowViewModel.IsDontShowAgainChecked)
            {
                ConfigurationManager.Instance.SetValue("ShowGettingStartSlides", false);
            }
            else
            {
                ConfigurationManager.Instance.SetValue("ShowGettingStartSlides", true);
            }
            // Saved on every close, even when the value did not change.
            ConfigurationManager.Instance.SaveConfiguration();
        }
    }
}
