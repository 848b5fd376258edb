/*
 * Builds the configuration wizard's selection view model from the given motion controller and load
 * flag, then binds this WPF control to it.
 */
namespace MCManager.Views.ConfigurationWizard
{
    using System.Windows;
    using System.Windows.Controls;
    using MCManager.ViewModels.ConfigurationWizard;
    using MCManager.Models;


    public partial class ConfigurationWizardSelectionView : UserControl
    {
        ConfigurationWizardSelectionViewModel _vm;

        public ConfigurationWizardSelectionView(MotionController motionController, bool bLoadMotorValues)
        {
            this.InitializeComponent();
            _vm = new ConfigurationWizardSelectionViewModel(motionController, bLoadMotorValues);

            // Every XAML binding in this control and its children now resolves against this view
            // model.
            this.DataContext = _vm;
        }
    }

}
