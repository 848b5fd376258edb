/*
 * Code-behind for the SMO sensorless view. It sets a new view model as the DataContext before the
 * XAML loads. It subscribes to the control's Loaded and Unloaded events so the view model's Load
 * and Unload follow the control entering and leaving the visual tree.
 */
using MCTools.ViewModels.SensorlessViewModels.SMO;
using System.Windows;
using System.Windows.Controls;

namespace MCTools.Views.SensorlessViews.SMO
{
    /// <summary>
    /// Interaction logic for SMOSensorlessView.xaml
    /// </summary>
    public partial class SMOSensorlessView : UserControl
    {
        private SMOSensorlessViewModel _vm;

        public SMOSensorlessView()
        {
            _vm = new SMOSensorlessViewModel();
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
