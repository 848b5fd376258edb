using MCTools.ViewModels.SensorlessViewModels.Velocity;
using System.Windows.Controls;
using System.Windows.Input;

namespace MCTools.Views.SensorlessViews.Velocity
{
	/// <summary>
	/// Interaction logic for VelocityFineSensorlessView.xaml
	/// </summary>
	public partial class VelocityFineSensorlessView : UserControl
	{
		private VelocityFineSensorlessViewModel _vm;

		public VelocityFineSensorlessView()
		{
			_vm = new VelocityFineSensorlessViewModel();
			DataContext = _vm;
			InitializeComponent();
		}

		private void TextBlock_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			_vm.RestoreToOriginalValues();
		}

		/// <summary>
		/// No Loaded handler is attached, so the host calls Load and Unload itself.
		/// </summary>
		public void Load()
		{
			_vm.Load();
		}

		public void Unload()
		{
			_vm.Unload();
		}
	}
}
