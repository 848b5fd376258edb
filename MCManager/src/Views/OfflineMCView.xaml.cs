/*
 * User control whose view model Unity injects through the Dependency-marked property, which stores
 * it as DataContext and reads it back from there.
 */
using System.Windows.Controls;
using Unity;
using MCManager.ViewModels;

namespace MCManager.Views
{
    /// <summary>
    /// Interaction logic for OfflineMCView.xaml
    /// </summary>
    public partial class OfflineMCView : UserControl
    {
        [Dependency]
        public OfflineMCViewModel OfflineMCViewModel
        {
            // Returns null when DataContext holds an object of another type.
            get { return DataContext as OfflineMCViewModel; }
            set { DataContext = value; }
        }
		public OfflineMCView()
        {
            InitializeComponent();
        }
    }
}
