using System.Windows.Controls;

namespace MCTools.Views.SensorlessViews.Torque
{
	/// <summary>
	/// Interaction logic for TorqueAnalyticsView.xaml. The page has no view model and runs nothing, so Unload
	/// has nothing to release.
	/// </summary>
	public partial class TorqueAnalyticsView : UserControl
	{
		public TorqueAnalyticsView()
		{
			InitializeComponent();
		}

		public void Unload()
		{
		}
	}
}
