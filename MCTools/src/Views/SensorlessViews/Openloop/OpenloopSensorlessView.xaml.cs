/*
 * Code-behind for the open-loop sensorless view. It sets a new view model as the DataContext
 * before InitializeComponent. It hooks the view model's Load and Unload to the control's Loaded
 * and Unloaded events, so they run each time the control enters or leaves the visual tree.
 */
using MCTools.ViewModels.SensorlessViewModels.Openloop;
using System.Windows;
using System.Windows.Controls;

namespace MCTools.Views.SensorlessViews.Openloop
{
    /// <summary>
    /// Interaction logic for OpenloopSensorlessView.xaml
    /// </summary>
    public partial class OpenloopSensorlessView : UserControl
    {
        private OpenloopSensorlessViewModel _vm;

        public OpenloopSensorlessView()
        {
            _vm = new OpenloopSensorlessViewModel();
            DataContext = _vm;
            InitializeComponent();

            this.Loaded += Load;
            this.Unloaded += Unload;
        }

        private void Load(object sender, RoutedEventArgs e)
        {
            _vm?.Load();
        }


        public void Unload(object sender, RoutedEventArgs e)
        {
            _vm?.Unload();
        }


    }
}
