/*
 * Backs the actuator settings page: it creates its own view model, makes it the data context, and
 * fills three combo boxes (motor type, position sensor, velocity sensor) through
 * ObjectDataProviders that call this view's public Get methods. The providers load nothing on
 * their own. Each list is rebuilt only when the view model raises PropertyChanged for the matching
 * supported-list property, and the velocity list is also rebuilt when MotorType changes. The
 * velocity list hides DigitalHalls unless the motor is brushless. A motor change that leaves
 * DigitalHalls selected on a non-brushless motor moves the selection to EstimateFromPosition.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Input;

using MCSettings.ViewModels;

using MCManager;
using MCManager.Models.Enums;
using System.Windows.Data;
using System.ComponentModel;

namespace MCSettings.Views
{
    /// <summary>
    /// Interaction logic for ActuatorSettingsView.xaml
    /// </summary>
    public partial class ActuatorSettingsView : UserControl
    {
        private ActuatorSettingsViewModel _vm;
        /// <summary>
        /// Each provider, bound as a combo box ItemsSource, invokes one method of this view by the
        /// name given in the constructor, so those methods must stay public with names matching the
        /// strings.
        /// </summary>
        private ObjectDataProvider _motorDataProvider;
        private ObjectDataProvider _positionSensorDataProvider;
        private ObjectDataProvider _velocitySensorDataProvider;

        public ActuatorSettingsView()
        {
            this.InitializeComponent();

            _vm = new ActuatorSettingsViewModel();
            _vm.PropertyChanged += _vm_PropertyChanged;
            this.DataContext = _vm;

            _motorDataProvider = new ObjectDataProvider();
            // Set before ObjectInstance and MethodName so the provider does not query yet;
            // GetSupportedMotorTypes first runs when _vm_PropertyChanged calls Refresh, and until
            // then the combo box has no items.
            _motorDataProvider.IsInitialLoadEnabled = false;
            _motorDataProvider.ObjectInstance = this;
            _motorDataProvider.MethodName = "GetSupportedMotorTypes";
            Binding _motorBinding = new Binding();
            _motorBinding.Source = _motorDataProvider;
            MotorTypeComboBox.SetBinding(ComboBox.ItemsSourceProperty, _motorBinding);

            _positionSensorDataProvider = new ObjectDataProvider();
            _positionSensorDataProvider.IsInitialLoadEnabled = false;
            _positionSensorDataProvider.ObjectInstance = this;
            _positionSensorDataProvider.MethodName = "GetSupportedPositionFeedbacks";
            Binding _posBinding = new Binding();
            _posBinding.Source = _positionSensorDataProvider;
            PositionSensorComboBox.SetBinding(ComboBox.ItemsSourceProperty, _posBinding);

            _velocitySensorDataProvider = new ObjectDataProvider();
            _velocitySensorDataProvider.IsInitialLoadEnabled = false;
            _velocitySensorDataProvider.ObjectInstance = this;
            _velocitySensorDataProvider.MethodName = "GetSupportedVelocityFeedbacks";
            Binding _velBinding = new Binding();
            _velBinding.Source = _velocitySensorDataProvider;
            VelocitySensorComboBox.SetBinding(ComboBox.ItemsSourceProperty, _velBinding);
        }

        /// <summary>
        /// Property names are compared as exact strings, so a view model property raised under
        /// another name no longer refreshes its list.
        /// </summary>
        private void _vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.Equals(e.PropertyName, "SupportedMotorTypes"))
            {
                _motorDataProvider.Refresh();
            }

            if (string.Equals(e.PropertyName, "SupportedPositionFeedbacks"))
            {
                _positionSensorDataProvider.Refresh();
            }

            if (string.Equals(e.PropertyName, "SupportedVelocityFeedbacks"))
            {
                _velocitySensorDataProvider.Refresh();
            }

            if (string.Equals(e.PropertyName, "MotorType"))
            {
                // Computed from the motor type the view model now holds, that is, after the
                // change.
                bool bBrushlessWasSelected = MCManager.Models.SettingsMotor.IsBrushless(_vm.MotorType);

                _velocitySensorDataProvider.Refresh(); // Allow binding to know whether to display Motor_Internal (which is only available if we're using brushless)

                // If we switched away from brushless, switch the loop running on motor internal to digital. We do this here, because if we were to do it from the cue card,
                // Then the actuator config applet isn't the active navigation page and the view wouldn't update properly.
                if (!bBrushlessWasSelected && _vm.VelocitySensor == VelocityFeedbacks.DigitalHalls)
                {
                    // For example, moving from a brushless motor with DigitalHalls selected to a
                    // non-brushless one sets EstimateFromPosition, which the list refreshed above
                    // still offers.
                    _vm.VelocitySensor = VelocityFeedbacks.EstimateFromPosition;
                }
            }
        }

        /// <summary>
        /// Passes the actuator documentation target to Process.Start.
        /// </summary>
        private void HelpTextBlock_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Process.Start(DocumentationLinks.sCActuator);
        }

        /// <summary>
        /// Runs lazily each time the provider enumerates it, so it reflects the view model's list
        /// at refresh time; it yields nothing when the view model or its list is null.
        /// </summary>
        public IEnumerable<MotorTypes> GetSupportedMotorTypes()
        {
            if (_vm != null && _vm.SupportedMotorTypesGet() != null)
            {
                foreach (MotorTypes keyValuePair in _vm.SupportedMotorTypesGet())
                {
                    yield return keyValuePair;
                }
            }
        }

        /// <summary>
        /// Each Configure handler runs the matching navigation command on mouse-up, passing null as
        /// the parameter.
        /// </summary>
        private void ConfigureMotor_MouseUp(object sender, MouseButtonEventArgs e)
        {
            _vm.MotorNavigationCommand.Execute(null);
        }

        private void ConfigureCommutation_MouseUp(object sender, MouseButtonEventArgs e)
        {
            _vm.CommutationNavigationCommand.Execute(null);
        }

        private void ConfigureBrake_MouseUp(object sender, MouseButtonEventArgs e)
        {
            _vm.BrakeNavigationCommand.Execute(null);
        }

        private void ConfigureShunt_MouseUp(object sender, MouseButtonEventArgs e)
        {
            _vm.ShuntNavigationCommand.Execute(null);
        }

        private void ConfigurePositionSensor_MouseUp(object sender, MouseButtonEventArgs e)
        {
            _vm.PositionSensorNavigationCommand.Execute(null);
        }

        private void ConfigureVelocitySensor_MouseUp(object sender, MouseButtonEventArgs e)
        {
            _vm.VelocitySensorNavigationCommand.Execute(null);
        }

        public IEnumerable<PositionFeedbacks> GetSupportedPositionFeedbacks()
        {
            if (_vm != null && _vm.SupportedPositionFeedbacksGet() != null)
            {
                foreach (PositionFeedbacks keyValuePair in _vm.SupportedPositionFeedbacksGet())
                {
                    yield return keyValuePair;
                }
            }
        }

        /// <summary>
        /// Same pattern as GetSupportedMotorTypes, but drops DigitalHalls unless the current motor
        /// is brushless; e.g. {DigitalHalls, EstimateFromPosition} with a non-brushless motor
        /// yields only EstimateFromPosition.
        /// </summary>
        public IEnumerable<VelocityFeedbacks> GetSupportedVelocityFeedbacks()
        {
            if (_vm != null && _vm.SupportedVelocityFeedbacksGet() != null)
            {
                bool isBrushless = MCManager.Models.SettingsMotor.IsBrushless(_vm.MotorType);
                foreach (VelocityFeedbacks keyValuePair in _vm.SupportedVelocityFeedbacksGet())
                {
                    if ((keyValuePair != VelocityFeedbacks.DigitalHalls) || isBrushless)
                    {
                        yield return keyValuePair;
                    }
                }
            }
        }
    }
}
