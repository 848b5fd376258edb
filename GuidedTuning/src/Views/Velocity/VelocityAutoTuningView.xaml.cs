using System.Windows.Controls;

namespace GuidedTuning.Views.Velocity
{
    /// <summary>
    /// Interaction logic for VelocityAutoTuningView.xaml. The page has no view model and runs nothing, so Unload
    /// has nothing to release.
    /// </summary>
    public partial class VelocityAutoTuningView : UserControl
    {
        public VelocityAutoTuningView()
        {
            InitializeComponent();
        }

        public void Unload()
        {
        }
    }
}
