/*
 * Code-behind for the analog signal sensor panel. It only creates a SensorAnalogSignalViewModel as
 * its DataContext and, when the help text is clicked, passes DocumentationLinks.sCAnSignal to
 * Process.Start.
 */
using Unity;
using MCSettings;
using MCManager;
using MCManager.Models;
using MCSettings.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Controls.Primitives;
using Telerik.Windows;
using System.Diagnostics;

namespace MCSettings.Views
{
    /// <summary>
    /// Interaction logic for SensorAnalogSignalView.xaml
    /// </summary>
    public partial class SensorAnalogSignalView : UserControl
    {
        SensorAnalogSignalViewModel _vm;

        public SensorAnalogSignalView()
        {
            InitializeComponent();
            // The view model is built after InitializeComponent, so the XAML bindings resolve once
            // DataContext is set.
            _vm = new SensorAnalogSignalViewModel();
            this.DataContext = _vm;
        }

        private void HelpTextBlock_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Process.Start(DocumentationLinks.sCAnSignal);
        }
    }
}
