/*
 * Hosts the limits and protections wizard page: after the XAML loads, the constructor builds a
 * ConfigurationWizardLimitsViewModel from the motion controller and sets it as the data context.
 */
using MCManager.Models;
using MCManager.ViewModels.ConfigurationWizard;
using System.Windows.Controls;

namespace MCManager.Views.ConfigurationWizard
{
    /// <summary>
    /// Interaction logic for ConfigurationWizardLimitsProtectionsView.xaml
    /// </summary>
    public partial class ConfigurationWizardLimitsProtectionsView : UserControl
    {
        ConfigurationWizardLimitsViewModel _vm;
        public ConfigurationWizardLimitsProtectionsView(MotionController motionController)
        {
            InitializeComponent();
            _vm = new ConfigurationWizardLimitsViewModel(motionController);
            this.DataContext = _vm;
        }
    }
}
