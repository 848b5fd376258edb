/*
 * Hosts the tachometer wizard page: after the XAML loads, the constructor builds a view model from
 * the motion controller and drive-setup flag and sets it as the data context.
 */
using MCManager.Models;
using MCManager.ViewModels.ConfigurationWizard;
using System.Windows.Controls;

namespace MCManager.Views.ConfigurationWizard
{
    /// <summary>
    /// Interaction logic for ConfigurationWizardTachometerView.xaml
    /// </summary>
    public partial class ConfigurationWizardTachometerView : UserControl
    {
        ConfigurationWizardTachometerViewModel _vm;
        public ConfigurationWizardTachometerView(MotionController motionController, bool DriveSetupDone)
        {
            InitializeComponent();
            _vm = new ConfigurationWizardTachometerViewModel(motionController, DriveSetupDone);
            this.DataContext = _vm;
        }
    }
}
