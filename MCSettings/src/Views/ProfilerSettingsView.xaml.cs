/*
 * Code-behind for the profiler settings panel: it creates a ProfilerSettingsViewModel as
 * DataContext, commits numeric field text on Enter and opens the help target on click.
 */
using Unity;
using MCSettings;
using MCManager;
using MCManager.Models;
using MCSettings.ViewModels;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Microsoft.Practices.Prism.UnityExtensions;
using System.Diagnostics;

namespace MCSettings.Views
{
    /// <summary>
    /// Interaction logic for ProfilerSettingsView.xaml
    /// </summary>
    public partial class ProfilerSettingsView : UserControl
    {
        ProfilerSettingsViewModel _vm;

        /// <summary>
        /// Construktor
        /// </summary>
        public ProfilerSettingsView()
        {
            InitializeComponent();
            _vm = new ProfilerSettingsViewModel();
            this.DataContext = _vm;
        }

        /// <summary>
        /// On Enter, empty text sets Value to null and other text goes through
        /// DataConverter.getNumericValueDouble. The whole text is then selected so the next input
        /// replaces it, and the key is marked handled. A conversion exception leaves Value
        /// unchanged and the key unhandled.
        /// </summary>
        private void Numeric_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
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

        private void HelpTextBlock_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Process.Start hands DocumentationLinks.sCProfiler to the shell to open.
            Process.Start(DocumentationLinks.sCProfiler);
        }
    }
}
