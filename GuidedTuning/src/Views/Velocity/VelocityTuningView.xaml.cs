using GuidedTuning.ViewModels;
using System.Windows.Controls;

namespace GuidedTuning.Views.Velocity
{
    /// <summary>
    /// Interaction logic for VelocityTuningView.xaml: the velocity page of the guided tuning.
    /// </summary>
    public partial class VelocityTuningView : UserControl
    {
        private VelocityTuningViewModel _vm;

        public VelocityTuningView()
        {
            _vm = new VelocityTuningViewModel();
            DataContext = _vm;
            InitializeComponent();
        }

        public void Unload()
        {
            _vm.Unload();
        }
    }
}
