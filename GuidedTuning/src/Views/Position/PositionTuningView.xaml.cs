using GuidedTuning.ViewModels;
using System.Windows.Controls;

namespace GuidedTuning.Views.Position
{
    /// <summary>
    /// Interaction logic for PositionTuningView.xaml: the position page of the guided tuning.
    /// </summary>
    public partial class PositionTuningView : UserControl
    {
        private PositionTuningViewModel _vm;

        public PositionTuningView()
        {
            _vm = new PositionTuningViewModel();
            DataContext = _vm;
            InitializeComponent();
        }

        public void Unload()
        {
            _vm.Unload();
        }
    }
}
