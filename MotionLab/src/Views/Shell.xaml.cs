using Telerik.Windows.Controls;

namespace MotionLab.Views
{
    /// <summary>
    /// The main window: it hosts the docking with the toolbar, tree, status bar and main regions.
    /// </summary>
    public partial class Shell : RadWindow
    {
        private readonly ShellViewModel vm;

        public Shell()
        {
            InitializeComponent();
            vm = new ShellViewModel(this);
            DataContext = vm;
            vm.Dock = radDocking;
        }

        // The window closes only when the view model has saved the layout and removed every drive.
        private void Shell_PreviewClosed(object sender, WindowPreviewClosedEventArgs e)
        {
            e.Cancel = !vm.onWindowClosed();
        }
    }
}
