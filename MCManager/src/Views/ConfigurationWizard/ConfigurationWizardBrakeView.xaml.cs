/*
 * Hosts the brake wizard page: after the XAML loads, the constructor builds its view model from
 * the motion controller and drive-setup flag and sets it as the data context.
 */
using MCManager.Models;
using MCManager.ViewModels.ConfigurationWizard;
using System.Windows.Controls;

namespace MCManager.Views.ConfigurationWizard
{
    /// <summary>
    /// Interaction logic for ConfigurationWizardBrakeView.xaml
    /// </summary>
    public partial class ConfigurationWizardBrakeView : UserControl
    {
        ConfigurationWizardBrakeViewModel _vm;
        public ConfigurationWizardBrakeView(MotionController motionController, bool DriveSetupDone)
        {
            InitializeComponent();
            _vm = new ConfigurationWizardBrakeViewModel(motionController, DriveSetupDone);
            this.DataContext = _vm;
        }
    }
}
