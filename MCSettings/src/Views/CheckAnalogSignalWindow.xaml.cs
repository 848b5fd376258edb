using System;
using System.Linq;
using System.Windows.Input;
using Telerik.Windows.Controls;
using System.Windows.Controls;

using MCSettings.ViewModels;

namespace MCSettings.Views
{
    public partial class CheckAnalogSignalWindow : RadWindow
    {
        private CheckAnalogSignalWindowViewModel _vm;
        public CheckAnalogSignalWindow()
        {
            this.InitializeComponent();

            _vm = new CheckAnalogSignalWindowViewModel();
            this.DataContext = _vm;
            // The view model keeps a reference to this window so it can act on it directly.
            _vm.Window = this;

        }

        /// <summary>
        /// This is a handler for any numeric textboxes within this window
        /// </summary>
        /// <param name="sender">The numeric textbox</param>
        /// <param name="e">Info about the event</param>
        private void Numeric_KeyDown(object sender, KeyEventArgs e)
        {
            // A sender that is not a RadNumericUpDown, or has no inner TextBox, throws; the
            // exception is swallowed and the key stays unhandled.
            try
            {
                // Return commits the text immediately. Empty text sets the value to null rather
                // than zero.
                if (e.Key == Key.Return)
                {
                    // Force the value to update and then move focus
                    if (string.IsNullOrEmpty((sender as RadNumericUpDown).ContentText))
                    {
                        (sender as RadNumericUpDown).Value = null;
                    }
                    else
                    {
                        (sender as RadNumericUpDown).Value = MCManager.Models.DataConverter.getNumericValueDouble((sender as RadNumericUpDown).ContentText);
                    }
                    (sender as RadNumericUpDown).ChildrenOfType<TextBox>().FirstOrDefault().SelectAll();

                    e.Handled = true;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
