/*
 * Code-behind for the motor settings panel. Three buttons choose which of rated torque, torque
 * constant and rated current the view model derives from the other two. Each button writes an "=",
 * "*" or "/" sign beside the three fields and fills in the formula parts of the view model's
 * tooltip. When the view model reports a change to AreParameterValuesRelated,
 * AreLinkedButton_Checked either replays the selected button's click or clears the signs. Other
 * handlers cancel chart drag-to-zoom, open the help target and run view model commands.
 */
using MCLocalization;
using MCManager;
using MCManager.Models;
using MCManager.Models.Controls;
using MCSettings.ViewModels;
using CommonServiceLocator;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace MCSettings.Views
{
    #region MotorSettingsView

    /// <summary>
    /// Interaction logic for MotorSettingsView.xaml
    /// </summary>
    public partial class MotorSettingsView : UserControl
    {
        #region ATTRIBUTES
        /// <summary>
        /// The sign strings placed beside the three motor fields. ChangeCalculateText compares
        /// against them to pick font size and margin.
        /// </summary>
        private const string EQUALS_TEXT = "=";
        private const string MULTIPLIED_TEXT = "*";
        private const string DIVISION_TEXT = "/";
        /// <summary>
        /// The empty sign clears a field's marker. It matches no styling branch, so it keeps
        /// whatever font size and margin were set last.
        /// </summary>
        private const string EMPTY_TEXT = "";

        private MotorSettingsViewModel _vm;
        #endregion

        #region CONSTRUCTORS
        public MotorSettingsView()
        {
            InitializeComponent();
            _vm = new MotorSettingsViewModel();
            // The handler is attached before DataContext is set, so changes raised once bindings
            // start are already seen.
            _vm.PropertyChanged += _vm_PropertyChanged;
            DataContext = _vm;
        }
        #endregion

        #region EVENTS METHODS
        private void CheckPhasesButton_Click(object sender, RoutedEventArgs e)
        {
            // The command runs with a null parameter.
            _vm.CheckMotorCommand.Execute(null);
        }

        private void HelpTextBlock_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Process.Start(DocumentationLinks.sCMotor);
        }

        /// <summary>
        /// A right mouse button press inside the chart aborts a drag-to-zoom in progress.
        /// </summary>
        private void RadCartesianChart_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            //Cancel drag to zoom
            panAndZoomBehavior.CancelDragToZoom();
        }

        /// <summary>
        /// PreviewKeyDown tunnels, so Escape reaches this control before a focused child can handle
        /// it.
        /// </summary>
        private void UserControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                //Cancel drag to zoom
                panAndZoomBehavior.CancelDragToZoom();
            }
        }

        /// <summary>
        /// Rated torque is the derived value: it gets "=" and the other two fields get "*", giving
        /// rated torque = torque constant * rated current.
        /// </summary>
        private void calculateRatedTorqueButton_Click(object sender, RoutedEventArgs e)
        {
            ChangeCalculateText(calculateRatedTorqueTextBlock, EQUALS_TEXT);
            ChangeCalculateText(calculateTorqueConstantTextBlock, MULTIPLIED_TEXT);
            ChangeCalculateText(calculateRatedCurrentTextBlock, MULTIPLIED_TEXT);

            // The choice is stored on the view model before UpdateTooltipContent reads it back.
            _vm.ParameterCalculatedAutomatically = MotorSettingsViewModel.CalculateAutomatically.RatedTorque;
            UpdateTooltipContent(_vm.ParameterCalculatedAutomatically);
        }

        /// <summary>
        /// Torque constant is the derived value: it gets "=", rated torque gets "*" and rated
        /// current gets "/". The tooltip reads torque constant = rated torque / rated current.
        /// </summary>
        private void calculateTorqueConstantButton_Click(object sender, RoutedEventArgs e)
        {
            ChangeCalculateText(calculateRatedTorqueTextBlock, MULTIPLIED_TEXT);
            ChangeCalculateText(calculateTorqueConstantTextBlock, EQUALS_TEXT);
            ChangeCalculateText(calculateRatedCurrentTextBlock, DIVISION_TEXT);

            _vm.ParameterCalculatedAutomatically = MotorSettingsViewModel.CalculateAutomatically.TorqueConstant;
            UpdateTooltipContent(_vm.ParameterCalculatedAutomatically);
        }

        /// <summary>
        /// Rated current is the derived value: it gets "=", torque constant gets "/" and rated
        /// torque gets "*". The tooltip reads rated current = rated torque / torque constant.
        /// </summary>
        private void calculateRatedCurrentButton_Click(object sender, RoutedEventArgs e)
        {
            ChangeCalculateText(calculateRatedTorqueTextBlock, MULTIPLIED_TEXT);
            ChangeCalculateText(calculateTorqueConstantTextBlock, DIVISION_TEXT);
            ChangeCalculateText(calculateRatedCurrentTextBlock, EQUALS_TEXT);

            _vm.ParameterCalculatedAutomatically = MotorSettingsViewModel.CalculateAutomatically.RatedCurrent;
            UpdateTooltipContent(_vm.ParameterCalculatedAutomatically);
        }

        /// <summary>
        /// Only one of the two formula layouts is visible at a time. The product layout is used for
        /// rated torque, the division layout for the other two. Each case fills only the text parts
        /// its own layout shows.
        /// </summary>
        private void UpdateTooltipContent(MotorSettingsViewModel.CalculateAutomatically parameterCalculatedAutomatically)
        {
            switch (parameterCalculatedAutomatically)
            {
                case MotorSettingsViewModel.CalculateAutomatically.RatedTorque:
                    _vm.IsDivisionOperation = System.Windows.Visibility.Collapsed;
                    _vm.IsProductOperation = System.Windows.Visibility.Visible;
                    
                    // Set left hand side text
                    _vm.LeftHandSideText = _vm.MotorRatedTorqueText;

                    // Set right hand side left text
                    _vm.RightHandSideLeftText = _vm.TorqueConstantText;

                    // Set right hand side right text
                    _vm.RightHandSideRightText = _vm.MotorRatedCurrentText;
                    break;
                case MotorSettingsViewModel.CalculateAutomatically.TorqueConstant:
                    // For example, with TorqueConstant the left side is the torque constant text,
                    // the numerator is the rated torque text and the denominator is the rated
                    // current text.
                    _vm.IsDivisionOperation = System.Windows.Visibility.Visible;
                    _vm.IsProductOperation = System.Windows.Visibility.Collapsed;

                    // Set left hand side text
                    _vm.LeftHandSideText = _vm.TorqueConstantText;

                    // Set numerator text
                    _vm.RightHandSideTopText = _vm.MotorRatedTorqueText;

                    // Set denominator text
                    _vm.RightHandSideBottomText = _vm.MotorRatedCurrentText;
                    break;
                case MotorSettingsViewModel.CalculateAutomatically.RatedCurrent:
                    _vm.IsDivisionOperation = System.Windows.Visibility.Visible;
                    _vm.IsProductOperation = System.Windows.Visibility.Collapsed;

                    // Set left hand side text
                    _vm.LeftHandSideText = _vm.MotorRatedCurrentText;

                    // Set numerator text
                    _vm.RightHandSideTopText = _vm.MotorRatedTorqueText;

                    // Set denominator text
                    _vm.RightHandSideBottomText = _vm.TorqueConstantText;
                    break;
                // Any other value, including None, leaves the visibility and texts as they were.
                default:
                    break;
            }
        }

        /// <summary>
        /// Also called from _vm_PropertyChanged with null arguments, so neither argument is read.
        /// </summary>
        private void AreLinkedButton_Checked(object sender, RoutedEventArgs e)
        {
            // When the values are linked, raising Click on the matching button reruns its handler,
            // which restores the signs and tooltip for the current choice. None raises nothing.
            if (_vm.AreParameterValuesRelated)
            {
                switch (_vm.ParameterCalculatedAutomatically)
                {
                    case MotorSettingsViewModel.CalculateAutomatically.None:
                        break;
                    case MotorSettingsViewModel.CalculateAutomatically.RatedTorque:
                        calculateRatedTorqueButton.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                        break;
                    case MotorSettingsViewModel.CalculateAutomatically.TorqueConstant:
                        calculateTorqueConstantButton.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                        break;
                    case MotorSettingsViewModel.CalculateAutomatically.RatedCurrent:
                        calculateRatedCurrentButton.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // Clear signs
                ChangeCalculateText(calculateRatedTorqueTextBlock, EMPTY_TEXT);
                // Passing the empty sign clears the text but leaves font size and margin as they
                // were.
                ChangeCalculateText(calculateTorqueConstantTextBlock, EMPTY_TEXT);
                ChangeCalculateText(calculateRatedCurrentTextBlock, EMPTY_TEXT);

                // With the link off, the tooltip shows the formula for
                // LastParameterCalculatedAutomatically rather than the current choice.
                UpdateTooltipContent(_vm.LastParameterCalculatedAutomatically);
            }
        }

        /// <summary>
        /// Sets the sign text and then adjusts size and margin per sign: "=" is 20 pt, shifted up
        /// 5; "*" is 17 pt with bottom margin -4; "/" is 16 pt, shifted left 1. Any other text
        /// changes only Text.
        /// </summary>
        private void ChangeCalculateText(TextBlock textBlock, string newTextValue)
        {
            textBlock.Text = newTextValue;

            // Change font size and text margin
            if (newTextValue == EQUALS_TEXT)
            {
                textBlock.FontSize = 20;
                textBlock.Margin = new Thickness(0, -5, 0, 0);
            }
            else if (newTextValue == MULTIPLIED_TEXT)
            {
                textBlock.FontSize = 17;
                textBlock.Margin = new Thickness(0, 0, 0, -4);
            }
            else if (newTextValue == DIVISION_TEXT)
            {
                textBlock.FontSize = 16;
                textBlock.Margin = new Thickness(-1, 0, 0, 1);
            }
        }

        /// <summary>
        /// Reacts only to AreParameterValuesRelated, so changing the link state from the view model
        /// updates the signs and tooltip just as the button would.
        /// </summary>
        private void _vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("AreParameterValuesRelated"))
            {
                AreLinkedButton_Checked(null, null);
            }
        }

        /// <summary>
        /// Runs the view model's commutation navigation command with a null parameter.
        /// </summary>
        private void ConfigureCommutation_MouseUp(object sender, MouseButtonEventArgs e)
        {
            _vm.CommutationNavigationCommand.Execute(null);
        }
        #endregion
    }
    #endregion
}
