using System.Windows.Controls;

namespace MCTools.Views.SensorlessViews.Torque
{
	/// <summary>
	/// Interaction logic for TorqueAutoSensorlessView.xaml. The page has no view model and runs nothing, so Unload
	/// has nothing to release.
	/// </summary>
	public partial class TorqueAutoSensorlessView : UserControl
	{
		public TorqueAutoSensorlessView()
		{
			InitializeComponent();
		}

		public void Unload()
		{
		}
	}
}
