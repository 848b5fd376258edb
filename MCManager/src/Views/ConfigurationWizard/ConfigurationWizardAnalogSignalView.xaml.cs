/*
 * Hosts the analog signal wizard page: after loading the XAML, the constructor creates one view
 * model from the given motion controller and drive-setup flag and makes it the data context that
 * bindings read.
 */
using MCManager.Models;
using MCManager.ViewModels.ConfigurationWizard;
using System.Windows.Controls;

namespace MCManager.Views.ConfigurationWizard
{
    /// <summary>
    /// Interaction logic for ConfigurationWizardAnalogSignalView.xaml
    /// </summary>
    public partial class ConfigurationWizardAnalogSignalView : UserControl
    {
        ConfigurationWizardAnalogSignalViewModel _vm;
        public ConfigurationWizardAnalogSignalView(MotionController motionController, bool DriveSetupDone)
        {
            InitializeComponent();
            _vm = new ConfigurationWizardAnalogSignalViewModel(motionController, DriveSetupDone);
            this.DataContext = _vm;
        }
    }
}
