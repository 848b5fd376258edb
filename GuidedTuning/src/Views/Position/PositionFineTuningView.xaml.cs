using GuidedTuning.ViewModels.Position;
using System.Windows;
using System.Windows.Controls;

namespace GuidedTuning.Views.Position
{
    /// <summary>
    /// Interaction logic for PositionFineTuningView.xaml. The model needs the status bar's drive
    /// online, and the position page reaches it through DataContext.
    /// </summary>
    public partial class PositionFineTuningView : UserControl
    {
        private PositionFineTuningViewModel _vm;

        public PositionFineTuningView()
        {
            _vm = new PositionFineTuningViewModel();
            DataContext = _vm;
            InitializeComponent();
        }

        private void RestoreButton_Click(object sender, RoutedEventArgs e)
        {
            _vm.RestoreToOriginalValues();
        }

        public void Unload()
        {
            _vm.Unload();
        }
    }
}
