using System.Windows.Controls;

namespace GuidedTuning.Views.Torque
{
    /// <summary>
    /// Interaction logic for TorqueAutoTuningView.xaml. The page has no view model and runs nothing, so Unload
    /// has nothing to release.
    /// </summary>
    public partial class TorqueAutoTuningView : UserControl
    {
        public TorqueAutoTuningView()
        {
            InitializeComponent();
        }

        public void Unload()
        {
        }
    }
}
