/*
 * Code-behind for a WPF view: Enter in a Telerik numeric box commits the typed text, F1 runs the
 * documentation command and F12 runs the panic command.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace MCSettings.Views
{
    public partial class VelocityTuningIdentificationView
    {
        public VelocityTuningIdentificationView()
        {
            InitializeComponent();
        }

        private void Numeric_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Only Return is acted on, and Value is written directly so the entry applies
                // without leaving the field. Empty ContentText gives null, and other text goes
                // through DataConverter.getNumericValueDouble.
                if (e.Key == Key.Return)
                {

                    if (String.IsNullOrEmpty((sender as RadNumericUpDown).ContentText))
                        (sender as RadNumericUpDown).Value = null;
                    else
                        (sender as RadNumericUpDown).Value = MCManager.Models.DataConverter.getNumericValueDouble((sender as RadNumericUpDown).ContentText);
                    
                    (sender as RadNumericUpDown).ChildrenOfType<System.Windows.Controls.TextBox>().FirstOrDefault().SelectAll();
                    // The inner TextBox's text was just selected so the next keystrokes replace
                    // it, and Enter is marked handled so it goes no further.
                    e.Handled = true;
                }
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// As a tunnelling handler on the view, this sees F1 and F12 before a focused child can
        /// handle them.
        /// </summary>
        private void View_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1) MCManager.Models.Toolbar.Instance.DocumentationCommand.Execute(null);
            if (e.Key == Key.F12) MCManager.Models.Statusbar.Instance.PanicCommand.Execute(null);
        }
    }
}
