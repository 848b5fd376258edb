/*
 * Code-behind for a sensor settings page: the constructor makes a new
 * SensorDigitalEncoderViewModel the data context, Numeric_KeyDown commits typed RadNumericUpDown
 * text on Return, and a click on the help text passes DocumentationLinks.sCDigEncoder to
 * Process.Start.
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
    /// Interaction logic for SensorDigitalEncoderView.xaml
    /// </summary>
    public partial class SensorDigitalEncoderView
    {
        private SensorDigitalEncoderViewModel _vm;

        public SensorDigitalEncoderView()
        {
            InitializeComponent();
            _vm = new SensorDigitalEncoderViewModel();
            DataContext = _vm;
        }

        private void Numeric_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Only Return is acted on. Empty text clears Value to null rather than keeping the
                // old number, other text is converted by DataConverter.getNumericValueDouble, and
                // the box's inner TextBox then reselects all of its text.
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
                    // Reached only when every earlier step succeeded; an exception is swallowed by
                    // the empty catch, so the key press then stays unhandled.
                    e.Handled = true;
                }
            }
            catch (Exception)
            {
            }
        }

        private void HelpTextBlock_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Process.Start(DocumentationLinks.sCDigEncoder);
        }
        
    }
}
