/*
 * Code-behind for the I/O settings panel. The constructor restores the expanded or collapsed state
 * of four expanders (analog in, analog out, digital in, digital out) from ConfigurationManager and
 * binds a new IOSettingsViewModel. When an expander opens or closes, all four states are written
 * back and the configuration is saved. The remaining handlers forward UI events to the view model
 * so it can recompute values and colours. They also commit numeric input on Return and open the
 * help target.
 */
using MCManager;
using MCManager.Models;
using MCManager.Models.Controls;
using MCSettings.ViewModels;
using Telerik.Windows.Controls;
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls.GridView;

namespace MCSettings.Views
{
    #region IOSettingsView

    /// <summary>
    /// Interaction logic for IOSettingsView.xaml
    /// </summary>
    public partial class IOSettingsView : UserControl
    {
        #region attributes

        /// <summary>
        /// Created once in the constructor and used by every forwarding handler, so those handlers
        /// rely on the constructor having run.
        /// </summary>
        IOSettingsViewModel _vm;

        #endregion

        #region constructors

        public IOSettingsView()
        {
            InitializeComponent();

            // Each saved state goes through Convert.ToBoolean. Setting IsExpanded here can raise
            // Expanded or Collapsed before the control is loaded, and SaveExpanderState ignores
            // those calls.
            analogInputExpander.IsExpanded = Convert.ToBoolean(ConfigurationManager.Instance.GetValue("AnalogInputExpanderExpandedState"));
            analogOutputExpander.IsExpanded = Convert.ToBoolean(ConfigurationManager.Instance.GetValue("AnalogOutputExpanderExpandedState"));
            digitalInputExpander.IsExpanded = Convert.ToBoolean(ConfigurationManager.Instance.GetValue("DigitalInputExpanderExpandedState"));
            digitalOutputExpander.IsExpanded = Convert.ToBoolean(ConfigurationManager.Instance.GetValue("DigitalOutputExpanderExpandedState"));

            // The view model is created after the expanders are restored, so their initial state
            // does not depend on it.
            _vm = new IOSettingsViewModel();
            DataContext = _vm;
        }

        #endregion

        #region methods

        /// <summary>
        /// Key.Return and Key.Enter are the same WPF key value, so this matches the Enter check in
        /// the other views.
        /// </summary>
        private void Numeric_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (e.Key == System.Windows.Input.Key.Return)
                {
                    // Empty text clears the value to null. Otherwise the text is parsed with
                    // DataConverter.getNumericValueDouble and committed at once.
                    if (String.IsNullOrEmpty(((RadNumericUpDown)sender).ContentText))
                    {
                        ((RadNumericUpDown)sender).Value = null;
                    }
                    else
                    {
                        ((RadNumericUpDown)sender).Value = DataConverter.getNumericValueDouble(((RadNumericUpDown)sender).ContentText);
                    }

                    ((RadNumericUpDown)sender).ChildrenOfType<TextBox>().FirstOrDefault().SelectAll();
                    // Handled is set only on success. The empty catch swallows a failed cast, a
                    // failed parse or a missing TextBox child, and leaves the key unhandled.
                    e.Handled = true;
                }
            }
            catch (Exception)
            {

            }
        }

        private void HelpTextBlock_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Process.Start opens the target stored in DocumentationLinks.sCIO.
            Process.Start(DocumentationLinks.sCIO);
        }

        private void RadComboBox_SelectionChanged_DigInput(object sender, SelectionChangedEventArgs e)
        {
            // Any change of a digital input combo selection makes the view model recompute all
            // digital input values.
            _vm.UpdateDigInputsValues();
        }

        private void RadComboBox_SelectionChanged_DigOutput(object sender, SelectionChangedEventArgs e)
        {
            _vm.UpdateDigOutputsValues();
        }

        private void RadioButton_Inputs_Click(object sender, RoutedEventArgs e)
        {
            // Clicking a polarity radio button makes the view model recompute the polarity colours
            // for the digital inputs.
            _vm.UpdateDigitalInputsPolarityColor();
        }

        private void RadioButton_Outputs_Click(object sender, RoutedEventArgs e)
        {
            _vm.UpdateDigitalOutputsPolarityColor();
        }

        private void AnalogOutputRadNumericUpDown_ValueChanged(object sender, RadRangeBaseValueChangedEventArgs e)
        {
            // Each analog output value change makes the view model recompute the analog output
            // colours.
            _vm.UpdateAnalogOutputsColor();
        }

        /* EXPANDER EVENTS HANDLERS */
        private void IOExpander_Expanded(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            SaveExpanderState();
        }

        private void IOExpander_Collapsed(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            SaveExpanderState();
        }

        /// <summary>
        /// Shared by the Expanded and Collapsed handlers, so any single toggle rewrites all four
        /// keys.
        /// </summary>
        private void SaveExpanderState()
        {
            // The IsLoaded guard stops the constructor's restore step from writing the
            // configuration back while it is still reading it.
            if (IsLoaded)
            {
                ConfigurationManager.Instance.SetValue("AnalogInputExpanderExpandedState", analogInputExpander.IsExpanded);
                ConfigurationManager.Instance.SetValue("AnalogOutputExpanderExpandedState", analogOutputExpander.IsExpanded);
                ConfigurationManager.Instance.SetValue("DigitalInputExpanderExpandedState", digitalInputExpander.IsExpanded);
                ConfigurationManager.Instance.SetValue("DigitalOutputExpanderExpandedState", digitalOutputExpander.IsExpanded);
                // SaveConfiguration runs once, after all four SetValue calls, so the stored states
                // always change together.
                ConfigurationManager.Instance.SaveConfiguration();
            }
        }
        #endregion
    }
    #endregion
}
