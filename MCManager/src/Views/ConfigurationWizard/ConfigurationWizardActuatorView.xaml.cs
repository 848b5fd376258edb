/*
 * Hosts the actuator step of the configuration wizard: after loading the XAML, the constructor
 * builds a view model from the motion controller and drive-setup flag and sets it as the data
 * context.
 */
using MCManager.Models;
using MCManager.ViewModels.ConfigurationWizard;
using System.Windows.Controls;

namespace MCManager.Views.ConfigurationWizard
{
    /// <summary>
    /// Interaction logic for ConfigurationWizardActuatorView.xaml
    /// </summary>
    public partial class ConfigurationWizardActuatorView : UserControl
    {
        ConfigurationWizardActuatorViewModel _vm;
        public ConfigurationWizardActuatorView(MotionController motionController, bool _bDriveSetupDone)
        {
            InitializeComponent();
            _vm = new ConfigurationWizardActuatorViewModel(motionController, _bDriveSetupDone);
            this.DataContext = _vm;
        }
    }
}
