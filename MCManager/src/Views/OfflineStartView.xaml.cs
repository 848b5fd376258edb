/*
 * User control whose OfflineStartViewModel Unity injects through the Dependency-marked property,
 * kept as the DataContext.
 */
using System.Windows.Controls;
using Unity;
using MCManager.ViewModels;

namespace MCManager.Views
{
    /// <summary>
    /// Interaction logic for OfflineStartView.xaml
    /// </summary>
    public partial class OfflineStartView : UserControl
    {
        [Dependency]
        public OfflineStartViewModel MCManagerOfflineStartViewModel
        {
            // The getter returns null if DataContext has been replaced by an object of another
            // type.
            get { return DataContext as OfflineStartViewModel; }
            set { DataContext = value; }
        }
        
		public OfflineStartView()
        {
            InitializeComponent();
        }
    }
}
