using GuidedTuning.ViewModels.Torque;
using System.Windows.Controls;

namespace GuidedTuning.Views.Torque
{
    /// <summary>
    /// Interaction logic for TorqueFineTuningView.xaml. The torque page reaches the model
    /// through DataContext.
    /// </summary>
    public partial class TorqueFineTuningView : UserControl
    {
        public TorqueFineTuningView()
        {
            DataContext = new TorqueFineTuningViewModel();
            InitializeComponent();
        }

        public void Unload()
        {
        }
    }
}
