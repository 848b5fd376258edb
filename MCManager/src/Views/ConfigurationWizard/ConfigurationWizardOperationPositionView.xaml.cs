/*
 * Hosts the operation position wizard page: after the XAML loads, the constructor builds a view
 * model from the motion controller and sets it as the data context that bindings read.
 */
using MCManager.Models;
using MCManager.ViewModels.ConfigurationWizard;
using System.Windows.Controls;

namespace MCManager.Views.ConfigurationWizard
{
    /// <summary>
    /// Interaction logic for ConfigurationWizardOperationPositionView.xaml
    /// </summary>
    public partial class ConfigurationWizardOperationPositionView : UserControl
    {
        ConfigurationWizardOperationPositionViewModel _vm;
        public ConfigurationWizardOperationPositionView(MotionController motionController)
        {
            InitializeComponent();
            _vm = new ConfigurationWizardOperationPositionViewModel(motionController);
            this.DataContext = _vm;
        }
    }
}
