using System.Windows.Controls;

namespace GuidedTuning.Views.Velocity
{
    /// <summary>
    /// Interaction logic for VelocityAnalyticsView.xaml. The page has no view model and runs nothing, so Unload
    /// has nothing to release.
    /// </summary>
    public partial class VelocityAnalyticsView : UserControl
    {
        public VelocityAnalyticsView()
        {
            InitializeComponent();
        }

        public void Unload()
        {
        }
    }
}
