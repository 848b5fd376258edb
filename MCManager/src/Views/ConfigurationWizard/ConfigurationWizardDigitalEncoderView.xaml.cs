/*
 * Hosts the digital encoder wizard page: after the XAML loads, the constructor builds a view model
 * from the motion controller and drive-setup flag and sets it as the data context for bindings.
 */
using MCManager.Models;
using MCManager.ViewModels.ConfigurationWizard;
using System.Windows.Controls;

namespace MCManager.Views.ConfigurationWizard
{
    /// <summary>
    /// Interaction logic for ConfigurationWizardDigitalEncoderView.xaml
    /// </summary>
    public partial class ConfigurationWizardDigitalEncoderView : UserControl
    {
        ConfigurationWizardDigitalEncoderViewModel _vm;
        public ConfigurationWizardDigitalEncoderView(MotionController motionController, bool DriveSetupDone)
        {
            InitializeComponent();
            _vm = new ConfigurationWizardDigitalEncoderViewModel(motionController, DriveSetupDone);
            this.DataContext = _vm;
        }
    }
}
