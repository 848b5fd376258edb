/*
 * Code-behind for a sensor settings page: the constructor makes a new SensorTachometerViewModel
 * the data context, Numeric_KeyDown commits typed RadNumericUpDown text on Return, and a click on
 * the help text passes DocumentationLinks.sCTachometer to Process.Start.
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
    /// Interaction logic for SensorTachometerView.xaml
    /// </summary>
    public partial class SensorTachometerView
    {
        private SensorTachometerViewModel _vm;

        public SensorTachometerView()
        {
            InitializeComponent();
            _vm = new SensorTachometerViewModel();
            DataContext = _vm;
        }

        private void Numeric_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Keys other than Return are ignored. Empty text sets Value to null instead of
                // keeping the old number; otherwise the text is converted by
                // DataConverter.getNumericValueDouble, and the inner TextBox then reselects its
                // whole text.
                if (e.Key == Key.Return)
                {
                    //Special handling for blank input values
                    if (string.IsNullOrEmpty((sender as RadNumericUpDown).ContentText))
                    {
                        (sender as RadNumericUpDown).Value = null;
                    }
                    else
                    {
                        (sender as RadNumericUpDown).Value = DataConverter.getNumericValueDouble((sender as RadNumericUpDown).ContentText);
                    }

                    //Fix for deselection from RadNumericUpDown
                    (sender as RadNumericUpDown).ChildrenOfType<TextBox>().FirstOrDefault().SelectAll();
                    // Only reached if nothing above threw; the empty catch otherwise swallows the
                    // error and the press stays unhandled.
                    e.Handled = true;
                }
            }
            catch (Exception)
            {
            }
        }

        private void HelpTextBlock_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Process.Start(DocumentationLinks.sCTachometer);
        }
    }
}
