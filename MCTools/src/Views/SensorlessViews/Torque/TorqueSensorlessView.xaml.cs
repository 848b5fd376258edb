/*
 * Code-behind for the torque sensorless view. It creates its view model and sets it as the
 * DataContext before InitializeComponent, so the bindings resolve against it. The view model's
 * Load and Unload are hooked to the control's Loaded and Unloaded events, so they can run again
 * each time the control is shown or removed.
 */
using MCTools.ViewModels.SensorlessViewModels.Torque;
using System.Windows;
using System.Windows.Controls;

namespace MCTools.Views.SensorlessViews.Torque
{
    /// <summary>
    /// Interaction logic for TorqueSensorlessView.xaml
    /// </summary>
    public partial class TorqueSensorlessView : UserControl
    {

        #region VARIABLES
        private TorqueSensorlessViewModel _vm;

        #endregion

        #region PUBLIC INTERFACE
        public TorqueSensorlessView()
        {
            _vm = new TorqueSensorlessViewModel();
            DataContext = _vm;

            InitializeComponent();

            this.Loaded += Load;
            this.Unloaded += Unload;
        }

        #endregion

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
