/*
 * Code-behind for a dialog that binds a view model built from the motion controller and commits a
 * numeric field's typed text when Return is pressed.
 */
using MCManager.Models;
using MCManager.ViewModels;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace MCManager.Views
{
    public partial class ChangeNodeIDWindow : RadWindow
    {
        ChangeNodeIDWindowViewModel _vm;

        public ChangeNodeIDWindow(MotionController mc)
        {
            InitializeComponent();
           
            _vm = new ChangeNodeIDWindowViewModel(mc);
            _vm.Window = this;

            DataContext = _vm;

            FocusManager.SetFocusedElement(this, CancelButton);
        }

        /// <summary>
        /// On Return, writes the typed text into the control's Value and selects it all, so the
        /// user can type a new value at once; other keys pass through.
        /// </summary>
        private void Numeric_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    // Empty text clears the value to null rather than parsing; other text is
                    // converted by DataConverter.getNumericValueDouble.
                    if (string.IsNullOrEmpty((sender as RadNumericUpDown).ContentText))
                        (sender as RadNumericUpDown).Value = null;
                    else
                        (sender as RadNumericUpDown).Value = DataConverter.getNumericValueDouble((sender as RadNumericUpDown).ContentText);

                    (sender as RadNumericUpDown).ChildrenOfType<TextBox>().FirstOrDefault().SelectAll();
                    // Marking the key handled stops Return from reaching other handlers; if any
                    // step above throws, the catch ignores it and this line is skipped.
                    e.Handled = true;
                }
            }
            catch (Exception)
            {
            }
        }

    }
}
