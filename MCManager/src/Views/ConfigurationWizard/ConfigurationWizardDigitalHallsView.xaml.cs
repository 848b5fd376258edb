/*
 * Hosts the digital halls wizard page: after the XAML loads, the constructor builds its view model
 * from the motion controller alone and sets it as the data context.
 */
using MCManager.Models;
using MCManager.ViewModels.ConfigurationWizard;
using System.Windows.Controls;

namespace MCManager.Views.ConfigurationWizard
{
    /// <summary>
    /// Interaction logic for ConfigurationWizardDigitalHallsView.xaml
    /// </summary>
    public partial class ConfigurationWizardDigitalHallsView : UserControl
    {
        ConfigurationWizardDigitalHallsViewModel _vm;
        public ConfigurationWizardDigitalHallsView(MotionController motionController)
        {
            InitializeComponent();
            _vm = new ConfigurationWizardDigitalHallsViewModel(motionController);
            this.DataContext = _vm;
        }
    }
}
