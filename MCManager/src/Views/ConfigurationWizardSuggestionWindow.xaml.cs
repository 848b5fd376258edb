/*
 * Code-behind for a prompt offering to run the configuration wizard: Yes starts it through the
 * toolbar, while Ask Later and Never store true or false under AskConfigurationWizard.
 */
using MCManager.Models;
using System.Windows;
using Telerik.Windows.Controls;

namespace MCManager.Views
{
    public partial class ConfigurationWizardSuggestionWindow : RadWindow
    {

        public ConfigurationWizardSuggestionWindow()
        {
            InitializeComponent();
        }

        /***************************
         * Menu button event handler
         **************************/
        private void Yes_Click(object sender, RoutedEventArgs e)
        {
            // Yes leaves the AskConfigurationWizard setting unchanged.
            Close();
            // The prompt closes first, then the wizard is started as if its toolbar item were
            // clicked.
            Toolbar.Instance.SimulateConfigurationWizardToolbarItemClick();
        }
        private void AskLater_Click(object sender, RoutedEventArgs e)
        {
            Close();
            // Save AskConfigurationWizard to true
            ConfigurationManager.Instance.SetValue("AskConfigurationWizard", true);
            // The setting is saved right after it is set, in the same handler.
            ConfigurationManager.Instance.SaveConfiguration();
        }

        private void Never_Click(object sender, RoutedEventArgs e)
        {
            Close();
            // Save AskConfigurationWizard to false
            ConfigurationManager.Instance.SetValue("AskConfigurationWizard", false);
            ConfigurationManager.Instance.SaveConfiguration();
        }
    }
}
