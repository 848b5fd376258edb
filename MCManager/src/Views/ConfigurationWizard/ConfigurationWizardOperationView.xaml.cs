/*
 * Hosts the operation wizard page: after the XAML loads, the constructor builds its view model
 * from the motion controller and sets it as the data context for bindings.
 */
using MCManager.Models;
using MCManager.ViewModels.ConfigurationWizard;
using System.Windows.Controls;

namespace MCManager.Views.ConfigurationWizard
{
    /// <summary>
    /// Interaction logic for ConfigurationWizardOperationView.xaml
    /// </summary>
    public partial class ConfigurationWizardOperationView : UserControl
    {
        ConfigurationWizardOperationViewModel _vm;
        public ConfigurationWizardOperationView(MotionController motionController)
        {
            InitializeComponent();
            _vm = new ConfigurationWizardOperationViewModel(motionController);
            this.DataContext = _vm;
        }
    }
}
