/*
 * Hosts the sin/cos calibration dialog. The constructor creates its view model, binds it as
 * DataContext and hands it a reference back to this window. A close request is refused while the
 * view model reports its buttons disabled; otherwise the view model's OnClose runs first. Mouse
 * handlers on the chart show a hand cursor while the right button is held. Between mouse down and
 * mouse up they also attach a window-level Escape handler, so Escape can cancel a drag-to-zoom
 * through the pan-and-zoom behavior.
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
    /// Extended window for Sin/Cos Cal Procedure
    /// </summary>
    public partial class CalibrateSinCosWindow : RadWindow
    {
        /// <summary>
        /// Created once in the constructor and read again by the close logic, which checks
        /// ButtonsEnabled and calls OnClose.
        /// </summary>
        CalibrateSinCosWindowViewModel _vm;



        /// <summary>
        /// Define control behavior
        /// </summary>
        public CalibrateSinCosWindow()
        {
            InitializeComponent();

            HideMaximizeButton = true;
            HideMinimizeButton = true;

            _vm = new CalibrateSinCosWindowViewModel();
            DataContext = _vm;

            _vm.Window = this;


            FocusManager.SetFocusedElement(this, CancelButton);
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
                    // Empty text clears the value to null instead of being parsed. Otherwise the
                    // text is converted and written to Value right away, so Enter commits what was
                    // typed.
                    if (string.IsNullOrEmpty((sender as RadNumericUpDown).ContentText))
                    {
                        (sender as RadNumericUpDown).Value = null;
                    }
                    else
                    {
                        (sender as RadNumericUpDown).Value = DataConverter.getNumericValueDouble((sender as RadNumericUpDown).ContentText);
                    }

                    (sender as RadNumericUpDown).ChildrenOfType<TextBox>().FirstOrDefault().SelectAll();

                    // Set only after the value and the text selection succeed. If any step above
                    // throws, the catch discards the exception and the key stays unhandled.
                    e.Handled = true;
                }
            }
            catch(Exception) { }
        }

        /// <summary>
        /// Cancel close if buttons are disabled
        /// </summary>
        /// <param name="args"></param>
        protected override void OnPreviewClosed(WindowPreviewClosedEventArgs args)
        {
            // While buttons are disabled the close is cancelled and OnClose is not called.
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

        /// <summary>
        /// Handle mouse button events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChannelsChart_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            panAndZoomBehavior.CancelDragToZoom();
        }

        private void ChannelsChart_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Window win = Window.GetWindow(this);
            if (win != null)
            {
                // Subscribed on each mouse down and removed on mouse up, so Escape cancels a zoom
                // drag only while a button is held.
                win.KeyDown += Window_KeyDown;
            }

            if (e.RightButton == MouseButtonState.Pressed)
            {
                Mouse.OverrideCursor = Cursors.Hand;
            }
        }

        private void ChannelsChart_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Window win = Window.GetWindow(this);
            if (win != null)
            {
                win.KeyDown -= Window_KeyDown;
            }
            if (e.RightButton == MouseButtonState.Released)
            {
                Mouse.OverrideCursor = null;
            }
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                panAndZoomBehavior.CancelDragToZoom();
            }
        }

        private void ChannelsChart_MouseLeave(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = null;
        }
    }


}
