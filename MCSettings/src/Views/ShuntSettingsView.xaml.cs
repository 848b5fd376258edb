/*
 * Code-behind for the shunt settings panel: it creates a ShuntSettingsViewModel as DataContext and
 * commits numeric field text on Enter. Two mouse handlers map clicks to a help target and to the
 * view model's IO navigation command.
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
using Microsoft.Practices.Prism.Regions;
using System.Diagnostics;

namespace MCSettings.Views
{
    /// <summary>
    /// Interaction logic for ShuntSettingsView.xaml
    /// </summary>
    public partial class ShuntSettingsView : UserControl
    {
        ShuntSettingsViewModel _vm;

        /// <summary>
        /// Construktor
        /// </summary>
        public ShuntSettingsView()
        {
            InitializeComponent();
            _vm = new ShuntSettingsViewModel();
            this.DataContext = _vm;
        }

        /// <summary>
        /// Same Enter handling as the other settings views. Empty text nulls Value, and other text
        /// is parsed with DataConverter.getNumericValueDouble; then the text is selected and the
        /// key handled. A throwing conversion skips both steps.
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
                    // Handled stops Enter from bubbling to parent elements once the value is
                    // committed.
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            { }
        }

        private void HelpTextBlock_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Process.Start(DocumentationLinks.sCBrake);
        }

        private void Configure_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Executes IONavigationCommand with a null parameter; CanExecute is not consulted
            // here.
            _vm.IONavigationCommand.Execute(null);
        }
    }
}
