using GuidedTuning.ViewModels.Velocity;
using System.Windows.Controls;

namespace GuidedTuning.Views.Velocity
{
    /// <summary>
    /// Interaction logic for VelocityFineTuningView.xaml. The velocity page reaches the model
    /// through DataContext.
    /// </summary>
    public partial class VelocityFineTuningView : UserControl
    {
        public VelocityFineTuningView()
        {
            DataContext = new VelocityFineTuningViewModel();
            InitializeComponent();
        }

        public void Unload()
        {
        }
    }
}
