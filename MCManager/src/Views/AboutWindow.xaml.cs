/*
 * Code-behind for a RadWindow about dialog that binds to an AboutWindowViewModel it creates
 * itself. Documentation is opened three ways: through the view-model's command, by starting a link
 * directly, and through the shared Toolbar instance on F1.
 */
using MCManager.Models;
using MCManager.ViewModels;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace MCManager.Views
{
    /// <summary>
    /// Interaction logic for AboutWindow.xaml
    /// </summary>
    public partial class AboutWindow : RadWindow
    {
        private AboutWindowViewModel _vm;
        
        public AboutWindow()
        {
            this.InitializeComponent();
            
            _vm = new AboutWindowViewModel();
            // Assigned after InitializeComponent, so bindings declared in the XAML resolve against
            // this view-model.
            this.DataContext = _vm;
        }

        private void TextBlock_MouseUp(object sender, MouseButtonEventArgs e)
        {
            _vm.DocumentationCommand.Execute(null);
        }
        private void documentationTextBlock_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Process.Start(DocumentationLinks.sCGenericAppDocumentation);
        }

        private void View_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Handled in the preview (tunneling) phase, so F1 is seen before focused child
            // controls; Handled is left false, so the key still reaches them.
            if (e.Key == Key.F1)
            {
                Toolbar.Instance.DocumentationCommand.Execute(null);
            }
        }

        
    }
}
