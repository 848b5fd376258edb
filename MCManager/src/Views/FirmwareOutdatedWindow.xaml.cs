/*
 * Notice window with a single OK button that only closes it; it takes no data and has no view
 * model.
 */
using MCManager.Models;
using System.Windows;
using Telerik.Windows.Controls;

namespace MCManager.Views
{
    /// <summary>
    /// Interaction logic for FirmwareOutdatedWindow.xaml
    /// </summary>
    public partial class FirmwareOutdatedWindow : RadWindow
    {
        /***********************
         * Initialization
         ***********************/
        public FirmwareOutdatedWindow()
        {
            InitializeComponent();
        }

        /***************************
         * Menu button event handler
         **************************/
        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            // Closing is the only action this window takes.
            this.Close();
        }
    }
}
