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
    /// Interaction logic for FrictionCompensationView.xaml
    /// </summary>
    public partial class FrictionCompensationView : UserControl
    {
        /// <summary>
        /// The view keeps its own reference to the view model it creates and assigns it as
        /// DataContext.
        /// </summary>
        private FrictionCompensationViewModel _vm;

        /// <summary>
        /// Bacis constructor
        /// </summary>
        public FrictionCompensationView()
        {
            // Create and assign view model to view 
            InitializeComponent();
            // The view model is built after InitializeComponent, so XAML bindings resolve once
            // DataContext is assigned.
            _vm = new FrictionCompensationViewModel();
            DataContext = _vm;
        }

        /// <summary>
		/// Event Handler which fires when a key is pressed in the numeric up down
		/// </summary>
		/// <param name="sender">The numeric up down</param>
		/// <param name="e">Event args about the key pressed</param>
		private void Numeric_KeyDown(object sender, KeyEventArgs e)
        {
            // Exceptions are swallowed, so a failed conversion or a missing inner TextBox leaves
            // the value unchanged and Enter is not marked handled.
            try
            {
                // What to do when a generic key is pressed
                if (e.Key == Key.Return)
                {
                    // If the text block is empty or null, set the value of the nud to null
                    if (string.IsNullOrEmpty(((RadNumericUpDown)sender).ContentText))
                        ((RadNumericUpDown)sender).Value = null;
                    // Otherwise, convert the user input to a double, formatted properly for mcmanager and assign that as the value
                    else
                        ((RadNumericUpDown)sender).Value = DataConverter.getNumericValueDouble(((RadNumericUpDown)sender).ContentText);

                    // Highlight all
                    ((RadNumericUpDown)sender).ChildrenOfType<TextBox>().FirstOrDefault().SelectAll();

                    // Suppress the propogation so parent events don't fire
                    e.Handled = true;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Event handler which fires when the user releases the mouse pointer after clicking on the help text block
        /// inside the view.
        /// </summary>
        /// <param name="sender">The text block inside the view which is clicked</param>
        /// <param name="e">Event args about the mouse used</param>
        /// ///<remarks>Event type: MouseUp</remarks>
        private void HelpTextBlock_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // This page has no dedicated help target, so it opens the generic application
            // documentation through the shell.
            Process.Start(DocumentationLinks.sCGenericAppDocumentation);
        }
    }
}
