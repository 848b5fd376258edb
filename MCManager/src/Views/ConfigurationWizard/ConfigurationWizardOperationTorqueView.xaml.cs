/*
 * Hosts the operation torque wizard page: after the XAML loads, the constructor builds a view
 * model from the motion controller and sets it as the data context that bindings read.
 */
using MCManager.Models;
using MCManager.ViewModels.ConfigurationWizard;
using System.Windows.Controls;

namespace MCManager.Views.ConfigurationWizard
{
    /// <summary>
    /// Interaction logic for ConfigurationWizardOperationTorqueView.xaml
    /// </summary>
    public partial class ConfigurationWizardOperationTorqueView : UserControl
    {
        ConfigurationWizardOperationTorqueViewModel _vm;
        public ConfigurationWizardOperationTorqueView(MotionController motionController)
        {
            InitializeComponent();
            _vm = new ConfigurationWizardOperationTorqueViewModel(motionController);
            this.DataContext = _vm;
        }
    }
}
