/*
 * Code-behind with no input handling of its own: the constructor makes a new
 * SensorDigitalHallsViewModel the data context, and a click on the help text passes
 * DocumentationLinks.sCDigHalls to Process.Start.
 */
using MCManager;
using MCSettings.ViewModels;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;

namespace MCSettings.Views
{
    /// <summary>
    /// Interaction logic for SensorDigitalHallsView.xaml
    /// </summary>
    public partial class SensorDigitalHallsView
    {
        private SensorDigitalHallsViewModel _vm;

        public SensorDigitalHallsView()
        {
            InitializeComponent();
            _vm = new SensorDigitalHallsViewModel();
            DataContext = _vm;
        }

        private void HelpTextBlock_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Process.Start(DocumentationLinks.sCDigHalls);
        }
    }
}
