/*
 * Code-behind for the thresholds settings panel. The constructor binds a new
 * ThresholdsSettingsViewModel as the data context. The handlers commit numeric input on Return and
 * open the help target.
 */
using MCLocalization;
using MCManager;
using MCManager.Models;
using MCManager.Models.Controls;
using MCSettings.ViewModels;
using CommonServiceLocator;
using Telerik.Windows.Controls;
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MCSettings.Views
{
    #region ThresholdsSettingsView

    /// <summary>
    /// Interaction logic for ThresholdsSettingsView.xaml
    /// </summary>
    public partial class ThresholdsSettingsView : UserControl
    {
        #region attributes

        private ThresholdsSettingsViewModel _vm;

        #endregion

        #region constructors

        public ThresholdsSettingsView()
        {
            InitializeComponent();
            _vm = new ThresholdsSettingsViewModel();
            DataContext = _vm;
        }

        #endregion

        #region methods

        /// <summary>
        /// Return commits the typed text at once: empty text sets the value to null, any other text
        /// is parsed with DataConverter.getNumericValueDouble. The text is then selected so the
        /// next entry replaces it.
        /// </summary>
        private void Numeric_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (e.Key == System.Windows.Input.Key.Return)
                {
                    if (String.IsNullOrEmpty(((RadNumericUpDown)sender).ContentText))
                    {
                        ((RadNumericUpDown)sender).Value = null;
                    }
                    else
                    {
                        ((RadNumericUpDown)sender).Value = DataConverter.getNumericValueDouble(((RadNumericUpDown)sender).ContentText);
                    }

                    ((RadNumericUpDown)sender).ChildrenOfType<TextBox>().FirstOrDefault().SelectAll();
                    // Handled is set only on success. If the cast or parse throws, or no TextBox
                    // child is found, the empty catch drops the exception and the key stays
                    // unhandled.
                    e.Handled = true;
                }
            }
            catch (Exception)
            {

            }
        }

        private void HelpTextBlock_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Process.Start opens the target stored in DocumentationLinks.sCThresholds.
            Process.Start(DocumentationLinks.sCThresholds);
        }

        #endregion
    }
    #endregion
}
