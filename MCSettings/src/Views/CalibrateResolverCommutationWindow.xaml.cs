/*
 * Code-behind for a resolver commutation calibration dialog window. It creates its view model as
 * the data context, gives it a reference back to the window, and commits numeric entries when
 * Enter is pressed.
 */
using MCManager.Models;
using MCSettings.ViewModels;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace MCSettings.Views
{
    public partial class CalibrateResolverCommutationWindow : RadWindow
    {
        CalibrateResolverCommutationViewModel _vm;
       
        public CalibrateResolverCommutationWindow()
        {
            InitializeComponent();
            HideMaximizeButton = true;
            HideMinimizeButton = true;
            _vm = new CalibrateResolverCommutationViewModel();
            this.DataContext = _vm;
            // The view model gets a reference to this window.
            _vm.Window = this;
        }

        void Numeric_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    // Empty text clears the value to null; other text is parsed by DataConverter.
                    // The text is then selected, and any exception is swallowed, leaving the value
                    // unchanged.
                    if (String.IsNullOrEmpty((sender as RadNumericUpDown).ContentText))
                    {
                        (sender as RadNumericUpDown).Value = null;
                    }
                    else
                    {
                        (sender as RadNumericUpDown).Value = DataConverter.getNumericValueDouble((sender as RadNumericUpDown).ContentText);
                    }
                    ((TextBox)((RadNumericUpDown)sender).ChildrenOfType<TextBox>().FirstOrDefault()).SelectAll();
                    // Marking the key as handled stops Enter from being processed further.
                    e.Handled = true;
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
