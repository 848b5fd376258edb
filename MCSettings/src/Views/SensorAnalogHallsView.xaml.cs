/*
 * Code-behind for a sensor settings page: the constructor makes a new SensorAnalogHallsViewModel
 * the data context, Numeric_KeyDown commits the text of a RadNumericUpDown on Return, and a click
 * on the help text passes DocumentationLinks.sCAnHalls to Process.Start.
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
    /// Interaction logic for SensorAnalogHallsView.xaml
    /// </summary>
    public partial class SensorAnalogHallsView
    {
        private SensorAnalogHallsViewModel _vm;

        public SensorAnalogHallsView()
        {
            InitializeComponent();
            _vm = new SensorAnalogHallsViewModel();
            DataContext = _vm;
        }

        private void Numeric_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Other keys pass through untouched. Blank text sets Value to null instead of
                // keeping the previous number, any other text goes through
                // DataConverter.getNumericValueDouble, and the inner TextBox then selects its
                // whole text again.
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
                    // Set only after the value and selection steps succeed; if one of them throws,
                    // the empty catch leaves the Return press unhandled.
                    e.Handled = true;
                }
            }
            catch (Exception )
            {
            }
        }

        private void HelpTextBlock_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Process.Start(DocumentationLinks.sCAnHalls);
        }
    }
}
