/*
 * Code-behind for a dialog that wraps one error message entry in its view model and binds that as
 * data context.
 */
using static MCManager.Models.ErrorMessagesDatabase;
using MCManager.ViewModels;
using System.Windows;
using Telerik.Windows.Controls;

namespace MCManager.Views
{
    public partial class ErrorMessageDialog : RadWindow
    {
        /// <summary>
        /// Public field, so code that creates the dialog can reach the view model.
        /// </summary>
        public ErrorMessageDialogViewModel ViewModel;

        public ErrorMessageDialog(ErrorMessageEntry errorMessage)
        {
            InitializeComponent();

            ViewModel = new ErrorMessageDialogViewModel(errorMessage);
            this.DataContext = ViewModel;
        }
    }
}
