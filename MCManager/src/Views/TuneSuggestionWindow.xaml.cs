/*
 * Asks a yes/no question: Yes closes the window and then triggers the toolbar's tune item as if
 * clicked, while No only closes it.
 */
using System.Windows;
using Telerik.Windows.Controls;

namespace MCManager.Views
{
    /// <summary>
    /// Interaction logic for TuneSuggestionWindow.xaml
    /// </summary>
    public partial class TuneSuggestionWindow : RadWindow
    {
        public TuneSuggestionWindow()
        {
            InitializeComponent();
        }

        private void Yes_Click(object sender, RoutedEventArgs e) {
			// Close is requested before the simulated click.
			this.Close();
			Models.Toolbar.Instance.SimulateTuneToolbarItemClick();
        }
        private void No_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }
    }
}
