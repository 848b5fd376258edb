/*
 * Shows the operation command wizard page; the constructor only loads its XAML and assigns no view
 * model itself.
 */
using System.Windows.Controls;

namespace MCManager.Views.ConfigurationWizard
{
    /// <summary>
    /// Interaction logic for ConfigurationWizardOperationCommandView.xaml
    /// </summary>
    public partial class ConfigurationWizardOperationCommandView : UserControl
    {
        public ConfigurationWizardOperationCommandView()
        {
            InitializeComponent();
        }
    }
}
