using GuidedTuning.ViewModels;
using System.Windows.Controls;

namespace GuidedTuning.Views.Torque
{
    /// <summary>
    /// Interaction logic for TorqueTuningView.xaml: the torque page of the guided tuning.
    /// </summary>
    public partial class TorqueTuningView : UserControl
    {
        private TorqueTuningViewModel _vm;

        public TorqueTuningView()
        {
            _vm = new TorqueTuningViewModel();
            DataContext = _vm;
            InitializeComponent();
        }

        public void Unload()
        {
            _vm.Unload();
        }
    }
}
