/*
 * Code-behind for the commutation settings panel, which fills its sensor combo box from the view
 * model's supported position feedbacks. An ObjectDataProvider calls GetSupportedPositionFeedbacks
 * on this view. It does no initial query and is refreshed each time the view model reports a
 * SupportedPositionFeedbacks change, so the combo box lists nothing until that first notification.
 * Numeric fields commit on Enter, and two mouse handlers open a help target or run the view
 * model's sensor navigation command.
 */
using Unity;
using MCSettings;
using MCLocalization;
using MCManager;
using MCManager.Models;
using MCManager.Models.Enums;
using MCSettings.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.ComponentModel;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;
using Microsoft.Practices.Prism.UnityExtensions;
using Microsoft.Practices.Prism.Regions;
using System.Diagnostics;

namespace MCSettings.Views
{
    /// <summary>
    /// Interaction logic for CommutationSettingsView.xaml
    /// </summary>
    public partial class CommutationSettingsView : UserControl
    {
        CommutationSettingsViewModel _vm;
        ObjectDataProvider _sensorDataProvider;

        public CommutationSettingsView()
        {
            InitializeComponent();
            _vm = new CommutationSettingsViewModel();
            _vm.PropertyChanged += _vm_PropertyChanged;
            this.DataContext = _vm;

            // With IsInitialLoadEnabled false, the provider does not call the method at
            // construction; it runs only when Refresh is called.
            _sensorDataProvider = new ObjectDataProvider()
            {
                IsInitialLoadEnabled = false,
                ObjectInstance = this,
                MethodName = "GetSupportedPositionFeedbacks"
            };

            Binding bi = new Binding()
            {
                Source = _sensorDataProvider
            };
            CommutationSensorComboBox.SetBinding(ComboBox.ItemsSourceProperty, bi);
        }

        private void _vm_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        { 
            // Matching is by exact, case-sensitive property name; any other property change is
            // ignored.
            if(String.Equals(e.PropertyName, "SupportedPositionFeedbacks"))
            {
                _sensorDataProvider.Refresh();
            }
        }

        /// <summary>
        /// As an iterator method, it queries the view model only when the combo box enumerates the
        /// result. SupportedPositionFeedbacksGet is called twice, once for the null check and once
        /// to enumerate. A null view model or null list yields an empty sequence.
        /// </summary>
        public IEnumerable<PositionFeedbacks> GetSupportedPositionFeedbacks()
        {
            if (_vm != null && _vm.SupportedPositionFeedbacksGet() != null)
            {
                foreach (var v in _vm.SupportedPositionFeedbacksGet())
                {
                    yield return v;
                }
            }
        }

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
            Process.Start(DocumentationLinks.sCCommutation);
        }

        private void Configure_MouseUp(object sender, MouseButtonEventArgs e)
        {
            _vm.CommutationSensorNavigationCommand.Execute(null);
        }
    }
}
