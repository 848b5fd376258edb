/*
 * Shows the analog halls wizard page; the constructor only loads its XAML and assigns no view
 * model itself.
 */
using System.Windows.Controls;

namespace MCManager.Views.ConfigurationWizard
{
    /// <summary>
    /// Interaction logic for ConfigurationWizardAnalogHallsView.xaml
    /// </summary>
    public partial class ConfigurationWizardAnalogHallsView : UserControl
    {
        public ConfigurationWizardAnalogHallsView()
        {
            InitializeComponent();
        }
    }
}
