/*
 * Code-behind for a fixed-size dialog that builds a CheckEncoderPolarityViewModel, binds it as
 * DataContext and hands it this window. Numeric inputs commit their text when Enter is pressed.
 * Any close request passes through OnPreviewClosed, which consults the view model's ButtonsEnabled
 * flag before letting the window go and calling OnClose.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using MCSettings.ViewModels;
using MCManager.Models;

namespace MCSettings.Views
{
    /// <summary>
    /// Interaction logic for CheckEncoderPolarityWindow.xaml
    /// </summary>
    public partial class CheckEncoderPolarityWindow : RadWindow
    {
        CheckEncoderPolarityViewModel _vm;

        public CheckEncoderPolarityWindow()
        {
            InitializeComponent();
            this.HideMaximizeButton = true;
            this.HideMinimizeButton = true;
            _vm = new CheckEncoderPolarityViewModel();
            this.DataContext = _vm;
            _vm.Window = this;

            //Weil Button Abbruch default Button ist, muss der auch beim Laden Focus bekommen
            FocusManager.SetFocusedElement(this, CancelButton);
        }

        /// <summary>
        /// On Enter, empty text sets Value to null and any other text is converted with
        /// DataConverter.getNumericValueDouble. The whole text is then selected and the key marked
        /// handled. A conversion exception leaves Value unchanged and the key unhandled.
        /// </summary>
        private void Numeric_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    if (String.IsNullOrEmpty((sender as RadNumericUpDown).ContentText))
                    {
                        (sender as RadNumericUpDown).Value = null;
                    }
                    else
                    {
                        (sender as RadNumericUpDown).Value = DataConverter.getNumericValueDouble((sender as RadNumericUpDown).ContentText);
                    }

                    (sender as RadNumericUpDown).ChildrenOfType<TextBox>().FirstOrDefault().SelectAll();
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Check for close, cancel window close if conditions are not met
        /// </summary>
        /// <param name="args"></param>
        protected override void OnPreviewClosed(WindowPreviewClosedEventArgs args)
        {
            // While ButtonsEnabled is false every close attempt is cancelled, so the dialog stays
            // open; the base method runs in both branches.
            if (!_vm.ButtonsEnabled)
            {
                args.Cancel = true;
            }
            else
            {
                _vm.OnClose();
            }

            base.OnPreviewClosed(args);
        }
    }
}
