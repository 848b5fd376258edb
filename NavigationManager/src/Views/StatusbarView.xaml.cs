/*
 * Code-behind for the statusbar, bound to the shared Statusbar singleton so every instance shows
 * the same status.
 */
using MCManager.Models;
using System.Windows.Controls;

namespace NavigationManager.Views
{
    /// <summary>
    /// Interaction logic for StatusbarView.xaml
    /// </summary>
    public partial class StatusbarView : UserControl
    {
        public StatusbarView()
        {
            InitializeComponent();
            DataContext = Statusbar.Instance;
        }
    }
}
