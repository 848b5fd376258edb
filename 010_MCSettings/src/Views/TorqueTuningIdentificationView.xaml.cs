using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

using Telerik.Windows.Controls;
using System.Windows.Data;
using System.Windows;
using MCManager.Models;

namespace MCSettings.Views
{
    public partial class TorqueTuningIdentificationView : UserControl
    {
        /// <summary>
        /// Saved Value bindings of Num1 to Num4, captured on Loaded so they can be restored later
        /// if something clears them.
        /// </summary>
        System.Windows.Data.BindingExpression valueBindingExpression1;
        System.Windows.Data.BindingExpression valueBindingExpression2;
        System.Windows.Data.BindingExpression valueBindingExpression3;
        System.Windows.Data.BindingExpression valueBindingExpression4;
        public TorqueTuningIdentificationView()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Enter writes the parsed text to Value at once, or null when the text is empty.
        /// Exceptions are swallowed and the key is left unhandled.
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
        /// <summary>
        /// Captures the binding when the control loads. If Loaded has not fired before the matching
        /// button click, the saved expression is null and restoring it throws.
        /// </summary>
        private void Num1_Loaded(object sender, RoutedEventArgs e)
        {
            valueBindingExpression1 = Num1.GetBindingExpression(Telerik.Windows.Controls.RadRangeBase.ValueProperty);
        }
        private void Num2_Loaded(object sender, RoutedEventArgs e)
        {
            valueBindingExpression2 = Num2.GetBindingExpression(Telerik.Windows.Controls.RadRangeBase.ValueProperty);
        }
        private void Num3_Loaded(object sender, RoutedEventArgs e)
        {
            valueBindingExpression3 = Num3.GetBindingExpression(Telerik.Windows.Controls.RadRangeBase.ValueProperty);
        }
        private void Num4_Loaded(object sender, RoutedEventArgs e)
        {
            valueBindingExpression4 = Num4.GetBindingExpression(Telerik.Windows.Controls.RadRangeBase.ValueProperty);
        }

        /// <summary>
        /// Re-attaches Num1's original binding if it was removed, so the applied value flows back
        /// from the view model.
        /// </summary>
        private void ApplyR_Click(object sender, RoutedEventArgs e)
        {
            if (this.Num1.GetBindingExpression(Telerik.Windows.Controls.RadRangeBase.ValueProperty) == null)
            {
                this.Num1.SetBinding(Telerik.Windows.Controls.RadRangeBase.ValueProperty, valueBindingExpression1.ParentBinding);
            }
        }

        /// <summary>
        /// Same restore step for Num2's Value binding.
        /// </summary>
        private void ApplyL_Click(object sender, RoutedEventArgs e)
        {
            if (this.Num2.GetBindingExpression(Telerik.Windows.Controls.RadRangeBase.ValueProperty) == null)
            {
                this.Num2.SetBinding(Telerik.Windows.Controls.RadRangeBase.ValueProperty, valueBindingExpression2.ParentBinding);
            }
        }

        /// <summary>
        /// Identification can update both Num3 and Num4, so both bindings are restored before it
        /// proceeds.
        /// </summary>
        private void Identify_Click(object sender, RoutedEventArgs e)
        {
            if (this.Num3.GetBindingExpression(Telerik.Windows.Controls.RadRangeBase.ValueProperty) == null)
            {
                this.Num3.SetBinding(Telerik.Windows.Controls.RadRangeBase.ValueProperty, valueBindingExpression3.ParentBinding);
            }
            if (this.Num4.GetBindingExpression(Telerik.Windows.Controls.RadRangeBase.ValueProperty) == null)
            {
                this.Num4.SetBinding(Telerik.Windows.Controls.RadRangeBase.ValueProperty, valueBindingExpression4.ParentBinding);
            }
        }
    }
}
