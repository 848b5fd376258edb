/*
 * Lists parameters to write in a tree list. Check boxes ask the view model to recompute its
 * selection, and a toggle filters the rows to those whose IsSync is false. One filter descriptor
 * is created and kept, so that the same instance can be added and later removed. The list's height
 * is capped at three quarters of the primary screen.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;
using MCManager.ViewModels;

namespace MCManager.Views
{
    /// <summary>
    /// Interaction logic for WriteParametersWindow.xaml
    /// </summary>
    public partial class WriteParametersWindow : RadWindow
    {
        private WriteParametersWindowViewModel _vm;
        private Telerik.Windows.Data.FilterDescriptor _notSynchedFilterDescriptor;
        bool _isFirstTimeFiltered;

		public WriteParametersWindow()
        {
            InitializeComponent();
            // On a primary screen 1080 pixels high, this caps the list at 810 pixels.
            radTreeListView.MaxHeight = SystemParameters.PrimaryScreenHeight * 3 / 4;
            _vm = new WriteParametersWindowViewModel();
            _vm.Window = this;
            this.DataContext = _vm;
            // The filter compares against the string "False", the value of bool.FalseString.
            _notSynchedFilterDescriptor = new Telerik.Windows.Data.FilterDescriptor("IsSync", Telerik.Windows.Data.FilterOperator.IsEqualTo, bool.FalseString);
            _isFirstTimeFiltered = true;
            FocusManager.SetFocusedElement(this, OkButton);
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            _vm.UpdateSelected();
        }

        private void ShowOnlyModifiedClick(object sender, RoutedEventArgs e)
        {
            if (_isFirstTimeFiltered)
            {
                _isFirstTimeFiltered = false;
                // Flipping the box twice leaves its value unchanged but raises its checked-state
                // change twice. This happens only on the first filter click.
                AutoExpandItemsCheckBox.IsChecked = !AutoExpandItemsCheckBox.IsChecked;
                AutoExpandItemsCheckBox.IsChecked = !AutoExpandItemsCheckBox.IsChecked;
            }
            if (_vm.ShowOnlyModified)
                radTreeListView.FilterDescriptors.Add(_notSynchedFilterDescriptor);
            else
                radTreeListView.FilterDescriptors.Remove(_notSynchedFilterDescriptor);
        }
    }
}
