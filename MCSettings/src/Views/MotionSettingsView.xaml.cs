/*
 * Code-behind for a WPF control whose DataContext is a MotionSettingsViewModel it creates itself.
 * The constructor binds the motion combo box to an ObjectDataProvider that calls
 * GetSupportedDriveModes on this control, and the provider is re-queried each time the view model
 * reports a SupportedDriveModes change. Numeric fields commit their typed text when Return is
 * pressed. Clicks on diagram shapes either flip a two-valued view-model setting or run a
 * navigation command, and some of those commands are gated by the view model's configurable flags.
 * The help label opens DocumentationLinks.sCMotion through Process.Start.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Telerik.Windows.Controls;
using MCManager.Models;
using MCManager.Models.Enums;
using MCManager;
using MCSettings.ViewModels;
using Telerik.Windows.Controls.ChartView;

namespace MCSettings.Views
{
    /// <summary>
    /// Interaction logic for MotionSettingsView.xaml
    /// </summary>
    public partial class MotionSettingsView : UserControl
    {
        #region Constructor and class attributes
        
        public MotionSettingsView()
        {
            InitializeComponent();
            // The view model has to exist before the provider is wired up, because
            // GetSupportedDriveModes reads it.
            _vm = new MotionSettingsViewModel();
            this._vm.PropertyChanged += new PropertyChangedEventHandler(_vm_PropertyChanged);
            this.DataContext = _vm;

            _motionDataProvider = new ObjectDataProvider();
            // With the initial load disabled, the provider does not query when the binding
            // attaches, so the combo box stays empty until the first Refresh.
            _motionDataProvider.IsInitialLoadEnabled = false;
            // The provider invokes the method on this existing control instead of constructing a
            // new object.
            _motionDataProvider.ObjectInstance = this;
            _motionDataProvider.MethodName = "GetSupportedDriveModes";

            Binding myBinding = new Binding();
            myBinding.Source = _motionDataProvider;
            this.MotionComboBox.SetBinding(ItemsControl.ItemsSourceProperty, myBinding);
        }

        private MotionSettingsViewModel _vm;
        private ObjectDataProvider _motionDataProvider;
        #endregion

        private void _vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a SupportedDriveModes change re-runs GetSupportedDriveModes and replaces the
            // combo box items, and the name match is case-sensitive.
            if (string.Equals(e.PropertyName, "SupportedDriveModes"))
            {
                _motionDataProvider.Refresh(); 
            }
        }

        #region RadClampValue

        /// <summary>
        /// On Return, empty text clears Value to null and other text is parsed by
        /// DataConverter.getNumericValueDouble. The text is then selected so the next typing
        /// replaces it. Any exception, such as a failed parse or a sender that is not a
        /// RadNumericUpDown, is swallowed, which leaves Value and e.Handled as they were.
        /// </summary>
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
                        (sender as RadNumericUpDown).Value = DataConverter.getNumericValueDouble((sender as RadNumericUpDown).ContentText);

                    ((RadNumericUpDown)sender).ChildrenOfType<TextBox>().FirstOrDefault().SelectAll();

                    // Marking the key handled stops Return from being processed further.
                    e.Handled = true;
                }
            }
            catch (Exception) { }
        }
        #endregion

        /// <summary>
        /// This method handles the events of mouse up in motion help label to open the help window
        /// </summary>
        /// <param name="sender">Help label</param>
        /// <param name="e">Event arguments</param>
        private void HelpTextBlock_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Process.Start(DocumentationLinks.sCMotion);
        }
        /// <summary>
        /// Provides the supported drive modes for the motion combo box data provider.
        /// </summary>
        /// <returns>The drive modes supported by the view model.</returns>
        public IEnumerable<OperationMode> GetSupportedDriveModes()
        {
            // This is a deferred iterator that yields nothing when either the view model or its
            // list is null.
            if (this._vm != null && this._vm.SupportedDriveModesGet() != null)
            {
                foreach (OperationMode supported in this._vm.SupportedDriveModesGet())
                {
                    yield return supported;
                }
            }
        }

        #region Diagram Events

        private void shapeSelectorPositionVelocityControl_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The click toggles between the first two entries. If the current value equals entry 0
            // it becomes entry 1, and any other value, including one outside the list, becomes
            // entry 0.
            if (_vm.VelocityModeUsePositionLoopValue == _vm.VelocityModeUsePositionLoopValues[0])
                _vm.VelocityModeUsePositionLoopValue = _vm.VelocityModeUsePositionLoopValues[1];

            else
                _vm.VelocityModeUsePositionLoopValue = _vm.VelocityModeUsePositionLoopValues[0];
        }

        private void shapeSelectorTorqueControl_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (_vm.EnableTorqueLoopValue == _vm.EnableTorqueLoopValues[0])
                _vm.EnableTorqueLoopValue = _vm.EnableTorqueLoopValues[1];

            else
                _vm.EnableTorqueLoopValue = _vm.EnableTorqueLoopValues[0];
        }

        private void shapeTargetsSource_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Shapes like this one run their navigation command with a null parameter and no
            // check.
            _vm.NavigateTargetsSource.Execute(null);
        }

        private void shapeLimits_MouseUp(object sender, MouseButtonEventArgs e)
        {
            _vm.NavigateLimits.Execute(null);
        }

        private void shapeThresholds_MouseUp(object sender, MouseButtonEventArgs e)
        {
            _vm.NavigateThresholds.Execute(null);
        }

        private void shapeCommutation_MouseUp(object sender, MouseButtonEventArgs e)
        {
            _vm.NavigateCommutation.Execute(null);
        }

        private void shapeFeedbacks_MouseUp(object sender, MouseButtonEventArgs e)
        {
            _vm.NavigateFeedbacks.Execute(null);
        }

        private void shapePositionControl_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // When IsPositionControlConfigurable is false, the click does nothing; the velocity
            // and torque shapes below follow the same rule with their own flags.
            if (_vm.IsPositionControlConfigurable)
                _vm.NavigatePositionControl.Execute(null);
        }

        private void shapeVelocityControl_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (_vm.IsVelocityControlConfigurable)
                _vm.NavigateVelocityControl.Execute(null);
        }

        private void shapeTorqueControl_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (_vm.IsTorqueControlConfigurable)
                _vm.NavigateTorqueControl.Execute(null);
        }

        private void shapeProfiler_MouseUp(object sender, MouseButtonEventArgs e)
        {
            _vm.NavigateProfiler.Execute(null);
        }
        #endregion
    }
}
