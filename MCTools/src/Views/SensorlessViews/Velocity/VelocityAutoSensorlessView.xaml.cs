using System.Windows.Controls;

namespace MCTools.Views.SensorlessViews.Velocity
{
	/// <summary>
	/// Interaction logic for VelocityAutoSensorlessView.xaml. The page has no view model and runs nothing, so Unload
	/// has nothing to release.
	/// </summary>
	public partial class VelocityAutoSensorlessView : UserControl
	{
		public VelocityAutoSensorlessView()
		{
			InitializeComponent();
		}

		public void Unload()
		{
		}
	}
}
