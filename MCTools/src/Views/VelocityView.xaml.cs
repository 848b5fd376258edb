using System.Windows.Controls;

namespace MCTools.Views
{
	/// <summary>
	/// Interaction logic for VelocityView.xaml; the move window sets its DataContext.
	/// </summary>
	public partial class VelocityView : UserControl
	{
		public VelocityView()
		{
			InitializeComponent();
		}
	}
}
