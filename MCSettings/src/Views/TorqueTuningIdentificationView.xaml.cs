/*
 * Code-behind for a tuning identification page with four numeric boxes: resistance, inductance,
 * bandwidth and amplitude. When each box loads, its Value binding is saved. The two Apply click
 * handlers and the Identify click handler reattach a saved binding whenever its box no longer has
 * one, so the box follows the view model again. Enter in a numeric box commits its text, and F1 or
 * F12 anywhere in the view reach the shared documentation or panic command.
 */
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
        /// Saved Value bindings of the four numeric boxes, captured on Loaded so they can be restored later
        /// if something clears them.
        /// </summary>
        System.Windows.Data.BindingExpression resistanceBindingExpression;
        System.Windows.Data.BindingExpression inductanceBindingExpression;
        System.Windows.Data.BindingExpression bandwidthBindingExpression;
        System.Windows.Data.BindingExpression amplitudeBindingExpression;
        public TorqueTuningIdentificationView()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// On Enter the text is committed at once: empty text sets Value to null, other text goes
        /// through DataConverter, and the inner TextBox is reselected. Under WPF rules this local
        /// Value assignment replaces a binding that is not TwoWay, and that is a case the click
        /// handlers below undo.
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

                    // Marking Enter handled keeps it from routing on to ancestors. Any exception
                    // in this block, such as one from a sender that is not a RadNumericUpDown, is
                    // swallowed.
                    e.Handled = true;

                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Because this is a preview handler, F1 and F12 reach the shared commands before the
        /// focused child sees its KeyDown.
        /// </summary>
        private void View_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
                Toolbar.Instance.DocumentationCommand.Execute(null);
            else if (e.Key == Key.F12)
                Statusbar.Instance.PanicCommand.Execute(null);
        }
        /// <summary>
        /// Each Loaded handler stores whatever Value binding the box has at that moment; if the box
        /// has none, the field is null. Loaded can fire again when a control is re-added to the
        /// tree, and each time it overwrites the field.
        /// </summary>
        private void ResistanceNumeric_Loaded(object sender, RoutedEventArgs e)
        {
            resistanceBindingExpression = ResistanceNumeric.GetBindingExpression(Telerik.Windows.Controls.RadRangeBase.ValueProperty);
        }
        private void InductanceNumeric_Loaded(object sender, RoutedEventArgs e)
        {
            inductanceBindingExpression = InductanceNumeric.GetBindingExpression(Telerik.Windows.Controls.RadRangeBase.ValueProperty);
        }
        private void BandwidthNumeric_Loaded(object sender, RoutedEventArgs e)
        {
            bandwidthBindingExpression = BandwidthNumeric.GetBindingExpression(Telerik.Windows.Controls.RadRangeBase.ValueProperty);
        }
        private void AmplitudeNumeric_Loaded(object sender, RoutedEventArgs e)
        {
            amplitudeBindingExpression = AmplitudeNumeric.GetBindingExpression(Telerik.Windows.Controls.RadRangeBase.ValueProperty);
        }

        /// <summary>
        /// Re-attaches ResistanceNumeric's original binding if it was removed, so the applied value flows back
        /// from the view model.
        /// </summary>
        private void ApplyR_Click(object sender, RoutedEventArgs e)
        {
            // GetBindingExpression returns null when Value has no Binding, so a box whose binding
            // is still intact is left alone rather than bound twice.
            if (this.ResistanceNumeric.GetBindingExpression(Telerik.Windows.Controls.RadRangeBase.ValueProperty) == null)
            {
                // ParentBinding is the Binding the saved expression came from, and reapplying it
                // creates a fresh expression. This needs ResistanceNumeric_Loaded to have stored a
                // non-null expression; otherwise the access throws, and nothing here catches it.
                this.ResistanceNumeric.SetBinding(Telerik.Windows.Controls.RadRangeBase.ValueProperty, resistanceBindingExpression.ParentBinding);
            }
        }

        /// <summary>
        /// Same restore step for InductanceNumeric's Value binding.
        /// </summary>
        private void ApplyL_Click(object sender, RoutedEventArgs e)
        {
            if (this.InductanceNumeric.GetBindingExpression(Telerik.Windows.Controls.RadRangeBase.ValueProperty) == null)
            {
                this.InductanceNumeric.SetBinding(Telerik.Windows.Controls.RadRangeBase.ValueProperty, inductanceBindingExpression.ParentBinding);
            }
        }

        /// <summary>
        /// Identification can update both BandwidthNumeric and AmplitudeNumeric, so both bindings are restored before it
        /// proceeds.
        /// </summary>
        private void Identify_Click(object sender, RoutedEventArgs e)
        {
            // Each box is checked on its own, so only a box that has lost its binding is rebound.
            if (this.BandwidthNumeric.GetBindingExpression(Telerik.Windows.Controls.RadRangeBase.ValueProperty) == null)
            {
                this.BandwidthNumeric.SetBinding(Telerik.Windows.Controls.RadRangeBase.ValueProperty, bandwidthBindingExpression.ParentBinding);
            }
            if (this.AmplitudeNumeric.GetBindingExpression(Telerik.Windows.Controls.RadRangeBase.ValueProperty) == null)
            {
                this.AmplitudeNumeric.SetBinding(Telerik.Windows.Controls.RadRangeBase.ValueProperty, amplitudeBindingExpression.ParentBinding);
            }
        }
    }
}
