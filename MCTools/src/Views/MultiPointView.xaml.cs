using MCTools.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace MCTools.Views
{
	/// <summary>
	/// Interaction logic for MultiPointView.xaml; the move window sets its DataContext.
	/// </summary>
	public partial class MultiPointView : UserControl
	{
		public MultiPointView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Stores the actual position in the point of the clicked row.
		/// </summary>
		private void CaptureButton_Click(object sender, RoutedEventArgs e)
		{
			((MultiPointViewModel)DataContext).CapturePositionToMultipoint((MultiPoint)((FrameworkElement)sender).DataContext);
		}

		private void DeleteButton_Click(object sender, RoutedEventArgs e)
		{
			((MultiPointViewModel)DataContext).DeletePositionFromMultipoint((MultiPoint)((FrameworkElement)sender).DataContext);
		}
	}
}
