/*
 * Code-behind for the online controller view, which forwards user clicks to its view model. The
 * Unity container supplies the view model through the injected property, and that property keeps
 * it only as the DataContext. The help link opens the view model's documentation link through
 * Process.Start. Each Configure handler runs one of the view model's navigation commands.
 */
using MCManager.ViewModels;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MCManager.Views
{
    /// <summary>
    /// Interaction logic for OnlineMCView.xaml
    /// </summary>
    public partial class OnlineMCView : UserControl
    {
        /// <summary>
        /// Unity sets this property after construction. The property keeps no field of its own, so
        /// XAML bindings and every handler below reach the view model through DataContext.
        /// </summary>
        [Unity.Dependency]
        public OnlineMCViewModel MCManagerOnlineMCViewModel
        {
            get
            {
                // Using "as" gives null, not an exception, when DataContext holds some other type.
                // The handlers below then fail when they dereference that null, so they need
                // DataContext to hold an OnlineMCViewModel.
                return this.DataContext as OnlineMCViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        public OnlineMCView()
        {
            InitializeComponent();
        }

        private void HelpTextBlock_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Process.Start with a single string uses the shell, so the link opens in whatever
            // program the system associates with it.
            System.Diagnostics.Process.Start((this.DataContext as OnlineMCViewModel).DriveDocumentationLink);
        }

        /// <summary>
        /// Every Configure handler passes null as the command parameter, so the clicked element
        /// adds nothing beyond the fact that the click happened.
        /// </summary>
        private void ConfigureActuator_MouseUp(object sender, MouseButtonEventArgs e)
        {
            (this.DataContext as OnlineMCViewModel).NavigateActuatorCommand.Execute(null);
        }

        private void ConfigureMotion_MouseUp(object sender, MouseButtonEventArgs e)
        {
            (this.DataContext as OnlineMCViewModel).NavigateMotionCommand.Execute(null);
        }

        private void ConfigureCommutation_MouseUp(object sender, MouseButtonEventArgs e)
        {
            (this.DataContext as OnlineMCViewModel).NavigateCommutationCommand.Execute(null);
        }
        private void ConfigureCommandSource_MouseUp(object sender, MouseButtonEventArgs e)
        {
            (this.DataContext as OnlineMCViewModel).NavigateCommandSourceCommand.Execute(null);
        }

        private void ConfigureMotionLimits_MouseUp(object sender, MouseButtonEventArgs e)
        {
            (this.DataContext as OnlineMCViewModel).NavigateMotionLimitsCommand.Execute(null);
        }

        private void ConfigureSystemProtections_MouseUp(object sender, MouseButtonEventArgs e)
        {
            (this.DataContext as OnlineMCViewModel).NavigateSystemProtectionsCommand.Execute(null);
        }

        private void ConfigureIO_MouseUp(object sender, MouseButtonEventArgs e)
        {
            (this.DataContext as OnlineMCViewModel).NavigateIOCommand.Execute(null);
        }
    }
}
