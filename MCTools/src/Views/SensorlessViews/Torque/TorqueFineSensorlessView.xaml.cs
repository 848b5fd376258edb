using MCTools.ViewModels.SensorlessViewModels.Torque;
using System.Windows.Controls;
using System.Windows.Input;

namespace MCTools.Views.SensorlessViews.Torque
{
	/// <summary>
	/// Interaction logic for TorqueFineSensorlessView.xaml
	/// </summary>
	public partial class TorqueFineSensorlessView : UserControl
	{
		private TorqueFineSensorlessViewModel _vm;

		public TorqueFineSensorlessView()
		{
			_vm = new TorqueFineSensorlessViewModel();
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
