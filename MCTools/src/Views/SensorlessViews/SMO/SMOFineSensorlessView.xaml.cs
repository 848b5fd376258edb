/*
 * Code-behind for the fine SMO sensorless view. It makes its view model the DataContext before
 * InitializeComponent so the bindings see it. It passes the Pro mode flag, the restore-on-press
 * action, Load and Unload to that view model. Load and Unload are public and not tied to control
 * events, so the owner decides when they run.
 */
using MCManager.Models;
using MCTools.ViewModels.SensorlessViewModels.SMO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MCTools.Views.SensorlessViews.SMO
{
    /// <summary>
    /// Interaction logic for SMOFineSensorlessView.xaml
    /// </summary>
    public partial class SMOFineSensorlessView : UserControl
    {
        #region VARIABLES

        private SMOFineSensorlessViewModel _vm;

        #endregion

        #region PUBLIC INTERFACE

        public SMOFineSensorlessView()
        {
            _vm = new SMOFineSensorlessViewModel();
            DataContext = _vm;
            InitializeComponent();
        }

        public void ChangeOperationMode(bool isProEnabled)
        {
            _vm.IsProEnabled = isProEnabled;
        }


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
