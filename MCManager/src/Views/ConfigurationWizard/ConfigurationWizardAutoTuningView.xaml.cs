/*
 * Hosts the auto-tuning wizard page with a view model that also gets a reference to the view
 * itself. Two handlers add behaviour: the full log box scrolls to its newest text on every change,
 * and F12 caught by the preview key handler disables the motor through the view model.
 */
using MCManager.Models;
using MCManager.ViewModels.ConfigurationWizard;
using System.Windows.Controls;
using System.Windows.Input;

namespace MCManager.Views.ConfigurationWizard
{
    /// <summary>
    /// Interaction logic for ConfigurationWizardAutoTuningView.xaml
    /// </summary>
    public partial class ConfigurationWizardAutoTuningView : UserControl
    {
        ConfigurationWizardAutoTuningViewModel _vm;
        public ConfigurationWizardAutoTuningView(MotionController motionController)
        {
            InitializeComponent();
            _vm = new ConfigurationWizardAutoTuningViewModel(motionController, this);
            this.DataContext = _vm;
        }

        private void tbFullLog_TextChanged(object sender, TextChangedEventArgs e)
        {
            tbFullLog.ScrollToEnd();
        }

        private void View_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F12)
            {
                _vm.OnDisableMotor(null);
            }
        }
    }
}
