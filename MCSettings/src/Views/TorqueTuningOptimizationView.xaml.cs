/*
 * Code-behind for a tuning optimization page that adds only keyboard handling. Enter in a numeric
 * box commits its text, and F1 or F12 anywhere in the view reach the shared documentation or panic
 * command.
 */
using MCLocalization;
using MCManager.Models;
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace MCSettings.Views
{
	public partial class TorqueTuningOptimizationView : UserControl
	{
        public TorqueTuningOptimizationView()
		{
			this.InitializeComponent();
		}
        /// <summary>
        /// Empty text sets Value to null and other text is parsed by DataConverter. The TextBox is
        /// then reselected and Enter is marked handled. Any exception is swallowed.
        /// </summary>
        private void Numeric_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Enter)
                {

                    if (String.IsNullOrEmpty((sender as RadNumericUpDown).ContentText))
                        (sender as RadNumericUpDown).Value = null;
                    else
                        (sender as RadNumericUpDown).Value = DataConverter.getNumericValueDouble((sender as RadNumericUpDown).ContentText);

                    ((sender as RadNumericUpDown).ChildrenOfType<TextBox>().FirstOrDefault()).SelectAll();

                    e.Handled = true;
                }
            }
            catch (Exception)
            {
            }
        }
        private void View_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
                Toolbar.Instance.DocumentationCommand.Execute(null);
            else if (e.Key == Key.F12)
                Statusbar.Instance.PanicCommand.Execute(null);
        }
    }
}
