using MCSettings.ViewModels;
using System.Windows.Controls;

namespace MCSettings.Views
{
    /// <summary>
    /// Interaction logic for SensorSensorlessView.xaml
    /// </summary>
    public partial class SensorSensorlessView : UserControl
    {
        /// <summary>
        /// Base View Model
        /// </summary>
        SensorSensorlessViewModel _vm;

        /// <summary>
        /// Constructor
        /// </summary>
        public SensorSensorlessView()
        {
            // The view has no code-behind logic, so its behaviour comes from the bound view model.
            InitializeComponent();
            // Create view model and assign to the view
            _vm = new SensorSensorlessViewModel();
            // The view model is created after InitializeComponent, so XAML bindings resolve once
            // DataContext is assigned.
            DataContext = _vm;

        }
    }
}
