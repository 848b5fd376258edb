/*
 * Code-behind for a Telerik dialog whose only logic closes the window when its OK button is
 * clicked.
 */
using System.Windows;
using Telerik.Windows.Controls;

namespace MCManager.Views.ConfigurationWizard
{
    public partial class AutoConfigurationFinishedWindow : RadWindow
    {
        public AutoConfigurationFinishedWindow()
        {
            InitializeComponent();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
