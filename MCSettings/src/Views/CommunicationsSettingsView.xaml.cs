using MCSettings.ViewModels;
using System.Windows.Controls;

namespace MCSettings.Views
{
    /// <summary>
    /// Interaction logic for CommunicationsSettingsView.xaml
    /// </summary>
    public partial class CommunicationsSettingsView : UserControl
    {
        private CommunicationsSettingsViewModel _vm;

        /// <summary>
        /// Constructor
        /// </summary>
        public CommunicationsSettingsView()
        {
            // The view has no code-behind logic, so all behaviour comes from the view model bound
            // below.
            InitializeComponent();
            // Create view model and assign to the view
            _vm = new CommunicationsSettingsViewModel();
            // The view model is created after InitializeComponent, so XAML bindings resolve when
            // DataContext is set.
            DataContext = _vm;

        }
    }
}
