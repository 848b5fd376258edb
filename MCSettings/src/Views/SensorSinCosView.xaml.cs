/*
 * Code-behind for a sensor settings page: the constructor makes a new SensorSinCosViewModel the
 * data context, Numeric_KeyDown commits typed RadNumericUpDown text on Return, a change in the
 * configuration box reruns the view model's trajectory command, and a click on the help text
 * passes DocumentationLinks.sCSinCosEncoder to Process.Start.
 */
using MCManager;
using MCManager.Models;
using MCSettings.ViewModels;
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace MCSettings.Views
{
    /// <summary>
    /// Interaction logic for SensorSinCosView.xaml
    /// </summary>
    public partial class SensorSinCosView
    {
        private SensorSinCosViewModel _vm;

        public SensorSinCosView()
        {
            InitializeComponent();
            _vm = new SensorSinCosViewModel();
            DataContext = _vm;
        }

        private void Numeric_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Blank text becomes a null Value rather than the previous number; other text is
                // converted by DataConverter.getNumericValueDouble, and the inner TextBox then
                // selects all of its text.
                if(e.Key == Key.Return)
                {
                    //Special handling for blank input values
                    if(string.IsNullOrEmpty((sender as RadNumericUpDown).ContentText))
                    {
                        (sender as RadNumericUpDown).Value = null;
                    }
                    else
                    {
                        (sender as RadNumericUpDown).Value = DataConverter.getNumericValueDouble((sender as RadNumericUpDown).ContentText);
                    }
                    
                    //Fix for deselection from RadNumericUpDown
                    (sender as RadNumericUpDown).ChildrenOfType<TextBox>().FirstOrDefault().SelectAll();
                    // Skipped when an earlier step throws, because the empty catch swallows the
                    // exception and leaves the press unhandled.
                    e.Handled = true;
                }
            }
            catch (Exception )
            {
            }
        }

        private void HelpTextBlock_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Process.Start(DocumentationLinks.sCSinCosEncoder);
        }

        private void ConfigurationUpDownBox_ValueChanged(object sender, RadRangeBaseValueChangedEventArgs e)
        {
            // Every value change of the box executes CreateTrajectoryCommand with a null
            // parameter, so the trajectory is rebuilt for each new value.
            _vm.CreateTrajectoryCommand.Execute(null);
        }
        
    }
}
