/*
 * Code-behind for a Telerik RadWindow. The constructor creates a CheckMotorPhasesWindowViewModel,
 * makes it the data context and hands it a reference back to this window. The one event handler
 * commits text typed into a RadNumericUpDown when Enter is pressed.
 */
using MCLocalization;
using MCManager.Models;
using MCManager.Models.Controls;
using MCSettings.ViewModels;
using CommonServiceLocator;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace MCSettings.Views
{
    #region MotorPhasesWindow

    /// <summary>
    /// Interaction logic for MotorPhasesWindow.xaml
    /// </summary>
    public partial class MotorPhasesWindow : RadWindow
    {
        private CheckMotorPhasesWindowViewModel _vm;

        public MotorPhasesWindow()
            : base()
        {
            InitializeComponent();
            _vm = new CheckMotorPhasesWindowViewModel();
            DataContext = _vm;
            // This runs after DataContext is set, so the view model already backs the bindings
            // when it receives the window it belongs to.
            _vm.Window = this;
        }

        #region Events methods

        /// <summary>
        /// As in the other views, only the Enter key commits the text and marks the key handled.
        /// </summary>
        private void Numeric_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Any exception is caught and dropped, so Handled stays false. That includes a failed
            // cast, a failed parse, or a null from FirstOrDefault when no TextBox child is found.
            try
            {
                if (e.Key != System.Windows.Input.Key.Enter)
                    return;

                // Empty text clears the bound value to null. Any other text is parsed with
                // DataConverter.getNumericValueDouble, so the value is committed without waiting
                // for focus to leave the control.
                if (String.IsNullOrEmpty(((RadNumericUpDown)sender).ContentText))
                {
                    ((RadNumericUpDown)sender).Value = null;
                }
                else
                {
                    ((RadNumericUpDown)sender).Value = DataConverter.getNumericValueDouble(((RadNumericUpDown)sender).ContentText);
                }

                ((RadNumericUpDown)sender).ChildrenOfType<TextBox>().FirstOrDefault().SelectAll();
                // The key is marked handled only after the value is set and the text is selected,
                // so the next entry overwrites it.
                e.Handled = true;
            }
            catch (Exception)
            {

            }
        }
        #endregion
    }
    #endregion
}
