/*
 * Shows a read-errors window driven by its own view model, which receives a reference to the
 * window. The caller hands in the motion controller through SetMotionController, and a close
 * attempt runs the view model's cancel command.
 */
using System.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using MCManager.ViewModels;

namespace MCManager.Views
{
    /// <summary>
    /// Interaction logic for ReadErrorsWindow.xaml
    /// </summary>
    public partial class ReadErrorsWindow : RadWindow
    {
        private ReadErrorsWindowViewModel _vm;
        bool _isClosing;
        
		public ReadErrorsWindow()
        {
            InitializeComponent();
            _vm = new ReadErrorsWindowViewModel();
            this.DataContext = _vm;
            _vm.Window = this;
            _isClosing = false;
        }

        public void SetMotionController(Models.MotionController _motionController)
        {
            _vm.SetMotionController(_motionController);
        }

        protected override void OnPreviewClosed(WindowPreviewClosedEventArgs args)
        {
            // The flag limits the cancel command to the first close attempt, so later close
            // requests do not run it again.
            if (!_isClosing)
            {
                _isClosing = true;
                _vm.CancelCommand.Execute(null);
            }
        }
    }
}
