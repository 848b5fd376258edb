/*
 * Code-behind for a review dialog bound to a SaveNotSynchReviewWindowViewModel that keeps a
 * reference to the window. It hides the maximize and minimize buttons, starts with focus on
 * Cancel, and has the view model recompute its all-selected state after each checkbox click.
 */
using MCManager.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace MCManager.Views
{
    /// <summary>
    /// Interaction logic for SaveNotSynchReviewWindow.xaml
    /// </summary>
    public partial class SaveNotSynchReviewWindow : RadWindow
    {
        SaveNotSynchReviewWindowViewModel _vm;

        public SaveNotSynchReviewWindow()
        {
            this.InitializeComponent();

            this.HideMaximizeButton = true;
            this.HideMinimizeButton = true;
            this.CanClose = true;

            // The grid is capped at three quarters of the primary screen height, for example 810
            // units when that height is 1080.
            ReviewValuesGrid.MaxHeight = SystemParameters.PrimaryScreenHeight * 3 / 4;

            _vm = new SaveNotSynchReviewWindowViewModel();

            this.DataContext = _vm;
            _vm.Window = this;

            FocusManager.SetFocusedElement(this, CancelButton);
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            _vm.UpdateAllSelected();
        }
    }
}
