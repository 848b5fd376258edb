using MCManager.Models;
using MCTools.ViewModels.SensorlessViewModels;
using System.Windows.Controls;

namespace MCTools.Views.SensorlessViews
{
	/// <summary>
	/// Interaction logic for SensorlessView.xaml: the tuning tabs of the current online drive.
	/// Loading saves the drive's settings and picks the tabs the drive supports; unloading
	/// writes the settings back.
	/// </summary>
	public partial class SensorlessView : UserControl
	{
		private SensorlessViewModel _vm;

		public SensorlessView()
		{
			_vm = new SensorlessViewModel();
			_vm.MotionController = MCManagerClass.Instance.getOnlineMCByName(MCManagerClass.Instance.CurrentDriveInfo.Name);
			DataContext = _vm;
			InitializeComponent();

			this.Loaded += (sender, e) => _vm.Load();
			this.Unloaded += (sender, e) => _vm.Unload();
		}
	}
}
