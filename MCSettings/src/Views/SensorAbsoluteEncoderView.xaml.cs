/*
 * Code-behind for the absolute encoder sensor view: the constructor creates its view model and
 * sets it as DataContext, so bindings in the markup resolve against it. Enter in a numeric box
 * writes the parsed text, or null for empty text, into the box's value and reselects the text. The
 * help link opens the absolute encoder documentation.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using MCSettings.ViewModels;
using System.Diagnostics;
using MCManager;
using MCManager.Models;


namespace MCSettings.Views
{
    /// <summary>
    /// Interaction logic for SensorAbsoluteEncoderView.xaml
    /// </summary>
    public partial class SensorAbsoluteEncoderView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Held for the view's lifetime; the markup's bindings reach it through DataContext.
        /// </summary>
        private SensorAbsoluteEncoderViewModel _vm;


        /// <summary>
        /// Constructor.
        /// </summary>
        public SensorAbsoluteEncoderView()
        {
            InitializeComponent();

            _vm = new SensorAbsoluteEncoderViewModel();
            DataContext = _vm;
        }

        /// <summary>
        /// Use enter key to trigger value change.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Numeric_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    if (string.IsNullOrEmpty((sender as RadNumericUpDown).ContentText))
                    {
                        (sender as RadNumericUpDown).Value = null;
                    }
                    else
                    {
                        (sender as RadNumericUpDown).Value = DataConverter.getNumericValueDouble((sender as RadNumericUpDown).ContentText);
                    }

                    (sender as RadNumericUpDown).ChildrenOfType<TextBox>().FirstOrDefault().SelectAll();

                    // Set only after the value and selection succeed. An exception from any step
                    // above is caught and ignored, which leaves the key unhandled.
                    e.Handled = true;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Event handler for help link.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HelpTextBlock_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Process.Start(DocumentationLinks.sCAbsEncoder);
        }
    }


}
