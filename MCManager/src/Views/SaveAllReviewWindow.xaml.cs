/*
 * Code-behind for a save-all review dialog: it creates a SaveAllReviewWindowViewModel, binds it as
 * the data context, gives it a reference to the window, and puts initial focus on the Cancel
 * button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MCManager.ViewModels;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;

namespace MCManager.Views
{
    /// <summary>
    /// Interaction logic for SaveAllReviewWindow.xaml
    /// </summary>
    public partial class SaveAllReviewWindow : RadWindow
    {
        SaveAllReviewWindowViewModel _vm;

        public SaveAllReviewWindow()
        {
            this.InitializeComponent();


            _vm = new SaveAllReviewWindowViewModel();

            this.DataContext = _vm;
            _vm.Window = this;

            FocusManager.SetFocusedElement(this, CancelButton);
        }
    }
}
