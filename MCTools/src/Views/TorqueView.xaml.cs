using System.Windows.Controls;

namespace MCTools.Views
{
	/// <summary>
	/// Interaction logic for TorqueView.xaml; the move window sets its DataContext.
	/// </summary>
	public partial class TorqueView : UserControl
	{
		public TorqueView()
		{
			InitializeComponent();
		}
	}
}
