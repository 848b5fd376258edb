/*
 * Hosts the motor parameters wizard page with its view model, and makes Enter in numeric up-down
 * fields commit the typed text at once.
 */
using MCManager.Models;
using MCManager.ViewModels.ConfigurationWizard;
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace MCManager.Views.ConfigurationWizard
{
    /// <summary>
    /// Interaction logic for ConfigurationWizardMotorView.xaml
    /// </summary>
    public partial class ConfigurationWizardMotorView : UserControl
    {
        ConfigurationWizardMotorViewModel _vm;
        public ConfigurationWizardMotorView(MotionController motionController, bool IsDriveSetup)
        {
            InitializeComponent();
            _vm = new ConfigurationWizardMotorViewModel(motionController, IsDriveSetup);
            this.DataContext = _vm;
        }

        private void Numeric_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    // On Enter, empty text sets the value to null and any other text is parsed by
                    // DataConverter.getNumericValueDouble; the inner text box then has its text
                    // selected, so the next entry overwrites it.
                    if (String.IsNullOrEmpty((sender as RadNumericUpDown).ContentText))
                    {
                        (sender as RadNumericUpDown).Value = null;
                    }
                    else
                    {
                        (sender as RadNumericUpDown).Value = DataConverter.getNumericValueDouble((sender as RadNumericUpDown).ContentText);
                    }
                    (sender as RadNumericUpDown).ChildrenOfType<TextBox>().FirstOrDefault().SelectAll();
                    // Marking the key as handled stops other handlers from processing this Enter.
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
