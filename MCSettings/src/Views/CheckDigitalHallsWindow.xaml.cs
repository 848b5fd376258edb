/*
 * Code-behind for a fixed-size dialog that creates its own CheckDigitalHallsViewModel, makes it
 * the DataContext and gives the view model a reference back to the window. Numeric fields commit
 * their typed text on Enter through Numeric_KeyDown. Closing is gated by the view model's
 * ButtonsEnabled flag, and OnClose is called only when a close is allowed to go ahead.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using MCSettings.ViewModels;
using Telerik.Windows.Controls.GridView;
using MCManager.Models;

namespace MCSettings.Views
{
    /// <summary>
    /// Interaction logic for CheckDigitalHallsWindow.xaml
    /// </summary>
    public partial class CheckDigitalHallsWindow : RadWindow
    {
        CheckDigitalHallsViewModel _vm;

        public CheckDigitalHallsWindow()
        {
            InitializeComponent();
            this.HideMaximizeButton = true;
            this.HideMinimizeButton = true;
            _vm = new CheckDigitalHallsViewModel();
            this.DataContext = _vm;
            _vm.Window = this;

            //Weil Button Abbruch default Button ist, muss der auch beim Laden Focus bekommen
            FocusManager.SetFocusedElement(this, CancelButton);
        }

        /// <summary>
        /// Commits the typed text of a RadNumericUpDown on Enter. Empty text clears Value to null;
        /// otherwise DataConverter.getNumericValueDouble parses it. If that throws, Value stays as
        /// it was and the key is not marked handled.
        /// </summary>
        private void Numeric_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    if (String.IsNullOrEmpty((sender as RadNumericUpDown).ContentText))
                    {
                        (sender as RadNumericUpDown).Value = null;
                    }
                    else
                    {
                        (sender as RadNumericUpDown).Value = DataConverter.getNumericValueDouble((sender as RadNumericUpDown).ContentText);
                    }

                    (sender as RadNumericUpDown).ChildrenOfType<TextBox>().FirstOrDefault().SelectAll();
                    // The text is selected first so the next typing replaces it; marking Enter
                    // handled then keeps it from bubbling on to parent elements.
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Check for close, cancel window close if conditions are not met
        /// </summary>
        /// <param name="args"></param>
        protected override void OnPreviewClosed(WindowPreviewClosedEventArgs args)
        {
            if (!_vm.ButtonsEnabled)
            {
                args.Cancel = true;
            }
            else
            {
                _vm.OnClose();
            }

            base.OnPreviewClosed(args);
        }
    }
}
