/*
 * Code-behind for the fine open-loop sensorless view. It creates the view model and makes it the
 * DataContext before InitializeComponent, so the XAML bindings resolve against it from the start.
 * The mode switch, Load, Unload and a press on a text block that restores the original values are
 * all passed to the view model. Load and Unload are not tied to the Loaded or Unloaded events, so
 * the owning code must call them.
 */
using MCTools.Models.Sensorless;
using MCTools.ViewModels.SensorlessViewModels.Openloop;
using Telerik.Windows.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MCTools.Views.SensorlessViews.Openloop
{
    /// <summary>
    /// Interaction logic for OpenloopFineSensorlessView.xaml
    /// </summary>
    public partial class OpenloopFineSensorlessView : UserControl
    {

        #region VARIABLES

        private OpenloopFineSensorlessViewModel _vm;

        #endregion

        #region PUBLIC INTERFACE

        public OpenloopFineSensorlessView()
        {
            _vm = new OpenloopFineSensorlessViewModel();
            DataContext = _vm;
            InitializeComponent();
        }

        public void ChangeOperationMode(bool isProEnabled)
        {
            _vm.IsProEnabled = isProEnabled;
        }

        private void RemoveChannelButton_Click(object sender, RoutedEventArgs e)
        {
            var tag = (ISensorlessMonitoringChannel)((RadButton)sender).Tag;
        }

        /// <summary>
        /// Preview runs before the text block's own handling, so the values are restored before the
        /// press reaches the control.
        /// </summary>
        private void TextBlock_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            _vm.RestoreToOriginalValues();
        }

        public void Load()
        {
            _vm.Load();
        }

        public void Unload()
        {
            _vm.Unload();
        }
        #endregion


    }
}
