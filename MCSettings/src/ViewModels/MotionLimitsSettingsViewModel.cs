using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using MCManager;
using MCManager.Models;
using MCManager.ViewModels.ViewHelpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace MCSettings.ViewModels
{
    /// <summary>
    /// Represents the ViewModel of the MotionLimitsSettingsView.
    /// </summary>
    public class MotionLimitsSettingsViewModel : Telerik.Windows.Controls.ViewModelBase, INavigationAware, IRegionMemberLifetime
    {
        private readonly IRegionManager _regionManager;
        private MotionController _myMC;
        private SettingsMotionLimits _motionLimits;
        private SettingsMotionLimits _motionLimitsSynch;
        private bool _bIsQuickStopOptionsVisible;

        /// <summary>
        /// Contains the Quick Stop options to be shown in the control
        /// </summary>
        public List<string> QuickStopOptions { get; set; }

        /// <summary>
        /// Initializes a new instance of the view model.
        /// </summary>
        public MotionLimitsSettingsViewModel()
        {
            _regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            // At construction both models are still null, so this call only ensures the fields
            // start cleared. Real values arrive in OnNavigatedTo.
            this.ResetLocalModelSettingsVariables();
            MotorNavigationCommand = new DelegateCommand<object>(OnMotorNavigate);

            // The order of these strings is part of the mapping in QuickStopOption. Index 0 stands
            // for drive code 6 and index 1 for drive code -1, so reordering them swaps the meaning
            // of the selection.
            QuickStopOptions = new List<string> { "Slow down on quick stop ramp and stay in quick stop active", "Slow down on phase short-circuit and stay in quick stop active"};
            // The list starts visible. QuickStopOption hides it when the drive holds a code that
            // neither entry represents.
            _bIsQuickStopOptionsVisible = true;
        }


        /// <summary>
        /// Gets or sets the quick stop deceleration
        /// </summary>
        /// <value>
        /// The quick stop deceleration.
        /// </value>
        public double QuickStopDeceleration
        {
            // The drive stores acceleration in drive units. The getter and setter convert through
            // the controller's unit converter, so a value read back after a set may differ by the
            // conversion rounding.
            get { return _myMC.UnitsConverter.GetAccelerationUserValue(_motionLimits.QuickStopDeceleration); }
            set { _motionLimits.QuickStopDeceleration = _myMC.UnitsConverter.GetAccelerationDriveValue(value); }
        }
        /// <summary>
        /// Gets the color of the quick stop deceleration.
        /// </summary>
        /// <value>
        /// The color of the quick stop deceleration.
        /// </value>
        public Brush QuickStopDecelerationColor
        {
            get
            {
                // Modified status is decided on the raw drive values of the edited and
                // synchronised models, not on the converted user values. A unit change alone
                // therefore never marks a field as modified.
                if (_motionLimits.QuickStopDeceleration != _motionLimitsSynch.QuickStopDeceleration)
                    return LayoutValues.ModifiedBrush;
                else
                    return LayoutValues.BaseBrush;
            }
        }

        /// <summary>
        /// Gets or sets the selected quick stop option
        /// </summary>
        /// <value>
        /// The index of the quick stop option.
        /// </value>
        public int QuickStopOption
        {
            get
            {
                // The drive's quick stop code is mapped to an index in QuickStopOptions. Drive
                // value 6 is index 0 and drive value -1 is index 1, matching the order of the two
                // strings built in the constructor.
                var option = _motionLimits.QuickStopOption;
                if (option == -1)
                {
                    return 1;
                } else if (option == 6)
                {
                    return 0;
                } else
                {
                    // Any other drive code has no matching entry. The option list is hidden and -1
                    // is returned so no item is selected. This getter is the only place shown that
                    // hides the list. Only the constructor and the IsQuickStopOptionsVisible
                    // setter make it visible again.
                    _bIsQuickStopOptionsVisible = false;
                    OnPropertyChanged("IsQuickStopOptionsVisible");
                    return -1;
                }
            }
            set
            {
                // This is the reverse of the getter mapping. Indexes other than 0 and 1, including
                // the -1 "no selection" from the control, leave the drive value unchanged.
                switch (value)
                {
                    case 0:
                        _motionLimits.QuickStopOption = 6;
                        break;
                    case 1:
                        _motionLimits.QuickStopOption = -1;
                        break;
                    default:
                        break;
                }
                
            }
        }
        /// <summary>
        /// Gets the color of the quick stop option.
        /// </summary>
        /// <value>
        /// The color of the quick stop option.
        /// </value>
        public Brush QuickStopOptionColor
        {
            get
            {
                // This compares raw drive codes. A code that maps to no list entry is still
                // flagged as modified when it differs from the synchronised one.
                if (_motionLimits.QuickStopOption != _motionLimitsSynch.QuickStopOption)
                    return LayoutValues.ModifiedBrush;
                else
                    return LayoutValues.BaseBrush;
            }
        }
        /// <summary>
        /// Gets the QuickStop options visibility.
        /// </summary>
        /// <value>
        /// The visibility.
        /// </value>
        public bool IsQuickStopOptionsVisible
        {
            get { return _bIsQuickStopOptionsVisible; }
            set
            {
                _bIsQuickStopOptionsVisible = value;
                OnPropertyChanged("IsQuickStopOptionsVisible");
            }
        }

        /// <summary>
        /// Gets whether the Section links are available for the setting/status Category.
        /// </summary>
        /// <value>
        /// The AreSectionLinksAvailable Visibility.
        /// </value>
        public Visibility AreSectionLinksAvailable
        {
            get
            {
                // Section links show only when the documentation reports them as available.
                if (DocumentationLinks.AreSectionLinksAvailable == false)
                    return Visibility.Collapsed;
                else
                    return Visibility.Visible;
            }
        }

        /// <summary>
        /// Gets the header image for the category.
        /// </summary>
        /// <value>
        /// The header image.
        /// </value>
        public string HeaderImage { get { return (string)ResourceNames.ImageConverter.Convert(null, null, "motion_limits_48.png", null); } }

        #region Position Values
        /// <summary>
        /// Gets or sets the Position Limit Minimum value.
        /// </summary>
        /// <value>
        /// The Position Limit Minimum value.
        /// </value>
        public double MinimumPosition
        {
            get { return _myMC.UnitsConverter.GetPositionUserValue(_motionLimits.MinimumPosition); }
            // Converts user units back to drive units on every edit. The field colour then
            // compares the drive value with the synchronised model.
            set { _motionLimits.MinimumPosition = _myMC.UnitsConverter.GetPositionDriveValue(value); }
        }

        /// <summary>
        /// Gets the color of the Position Limit Minimum text.
        /// </summary>
        /// <value>
        /// The color of the Position Limit Minimum text.
        /// </value>
        public Brush MinimumPositionColor
        {
            get
            {
                if (_motionLimits.MinimumPosition != _motionLimitsSynch.MinimumPosition)
                    return LayoutValues.ModifiedBrush;
                else
                    return LayoutValues.BaseBrush;
            }
        }

        /// <summary>
        /// Gets or sets the Position Limit Maximum value.
        /// </summary>
        /// <value>
        /// The Position Limit Maximum value.
        /// </value>
        public double MaximumPosition
        {
            get { return _myMC.UnitsConverter.GetPositionUserValue(_motionLimits.MaximumPosition); }
            set { _motionLimits.MaximumPosition = _myMC.UnitsConverter.GetPositionDriveValue(value); }
        }

        /// <summary>
        /// Gets the color of the Position Limit Maximum text.
        /// </summary>
        /// <value>
        /// The color of the Position Limit Maximum text.
        /// </value>
        public Brush MaximumPositionColor
        {
            get
            {
                if (_motionLimits.MaximumPosition != _motionLimitsSynch.MaximumPosition)
                    return LayoutValues.ModifiedBrush;
                else
                    return LayoutValues.BaseBrush;
            }
        }

        /// <summary>
        /// Gets the minimum Position value allowed present in the control.
        /// </summary>
        /// <value>
        /// Contains the minimum Position value allowed present in the control.
        /// </value>
        public double MinimumPositionValue
        {
            // The control range for positions is the full 32-bit signed drive range converted to
            // user units. It changes whenever the position unit conversion changes.
            get { return _myMC.UnitsConverter.GetPositionUserValue(Int32.MinValue); }
        }

        /// <summary>
        /// Gets the maximum Position value allowed present in the control.
        /// </summary>
        /// <value>
        /// Contains the maximum Position value allowed present in the control.
        /// </value>
        public double MaximumPositionValue
        {
            // This is the upper end of the same 32-bit signed range used for MinimumPositionValue.
            get { return _myMC.UnitsConverter.GetPositionUserValue(Int32.MaxValue); }
        }

        /// <summary>
        /// Gets the Position Units
        /// </summary>
        /// <value>
        /// The Position Units
        /// </value>
        public string PositionUnits { get { return _myMC.UnitsConverter.PositionUnit; } }

        /// <summary>
        /// Gets if position should use integers
        /// </summary>
        /// <value>
        /// Yes or No
        /// </value>
        public bool IsIntegerPosition { get { return _myMC.UnitsConverter.IsIntegerPosition(); } }

        /// <summary>
        /// Gets the tick frecuency of the minimum and maximum limits sliders
        /// </summary>
        /// <value>
        /// The tick frecuency value of the limit sliders
        /// </value>
        public double PositionTickFrecuency { get { return Math.Abs(this.MinimumPositionValue); } }


        #endregion

        #region Velocity Values

        /// <summary>
        /// Gets or sets the Maximum Profiler Velocity
        /// </summary>
        /// <value>
        /// The Maximum Profiler Velocity.
        /// </value>
        public double MaximumProfilerVelocity
        {
            get { return _myMC.UnitsConverter.GetVelocityUserValue(_motionLimits.MaximumProfilerVelocity); }
            set { _motionLimits.MaximumProfilerVelocity = _myMC.UnitsConverter.GetVelocityDriveValue(value); }
        }

        /// <summary>
        /// Gets or sets the Negative Maximum Profiler Velocity
        /// </summary>
        /// <value>
        /// The Negative Maximum Profiler Velocity.
        /// </value>
        public double NegativeMaximumProfilerVelocity
        {
            // This mirrors MaximumProfilerVelocity so a control can show a symmetric range.
            // Setting it stores the negated value, so entering -100 stores 100 as the maximum.
            get { return -this.MaximumProfilerVelocity; }
            // It writes through the MaximumProfilerVelocity setter, so the unit conversion and
            // change notification follow the same path as a direct edit.
            set { this.MaximumProfilerVelocity = -value; }
        }
        /// <summary>
        /// Gets the color of the Maximum Profiler Velocity text.
        /// </summary>
        /// <value>
        /// The Maximum Profiler Velocity Color.
        /// </value>
        public Brush MaximumProfilerVelocityColor
        {
            get
            {
                if (_motionLimits.MaximumProfilerVelocity != _motionLimitsSynch.MaximumProfilerVelocity)
                    return LayoutValues.ModifiedBrush;
                else
                    return LayoutValues.BaseBrush;
            }
        }

        /// <summary>
        /// Gets the maximum Profiler Velocity value allowed present in the control.
        /// </summary>
        /// <value>
        /// Contains the maximum Profiler Velocity value allowed present in the control.
        /// </value>
        public double MaximumProfilerVelocityValue { get { return _myMC.UnitsConverter.GetVelocityUserValue(uint.MaxValue); } }

        /// <summary>
        /// Gets if velocity should use integers
        /// </summary>
        /// <value>
        /// Yes or No
        /// </value>
        public bool IsIntegerVelocity { get { return _myMC.UnitsConverter.IsIntegerVelocity(); } }

        /// <summary>
        /// Gets the Maximum Motor Speed
        /// </summary>
        /// <value>
        /// The Maximum Motor Speed
        /// </value>
        public double MaximumMotorSpeed { get { return _myMC.UnitsConverter.GetVelocityUserValue(_myMC.ConfigHelper.MotorSettings.MaxMotorSpeed); } }

        /// <summary>
        /// Gets the Negative Maximum Motor Speed
        /// </summary>
        /// <value>
        /// The Negative Maximum Motor Speed
        /// </value>
        public double NegativeMaximumMotorSpeed { get { return -this.MaximumMotorSpeed; } }

        /// <summary>
        /// Gets the Maximum Velocity Warning image based on the MotionLimitsSettings model.
        /// </summary>
        /// <value>
        /// The Warning image source
        /// </value>
        public string MaxVelocityWarningImage
        {
            get
            {
                return DriveConfigurationMessage.GetSeverityImageFromMessageContent(MessageContent.MaxPermissibleSpeedIsAboveMaxMotorSpeed);
            }
        }

        /// <summary>
        /// Gets the Maximum Velocity Warning visibility based on the MotionLimitsSettings model.
        /// </summary>
        /// <value>
        /// The Warning visibility
        /// </value>
        public Visibility MaxVelocityWarningVisibility
        {
            get
            {
                Visibility visibility;

                // The warning shows when at least one current configuration warning has this
                // message content. Duplicates change nothing.
                if (_myMC.ConfigHelper.Warnings.Where(message => message.MessageContent == MessageContent.MaxPermissibleSpeedIsAboveMaxMotorSpeed).Count() > 0)
                    visibility = Visibility.Visible;
                else
                    visibility = Visibility.Collapsed;

                return visibility;
            }
        }

        /// <summary>
        /// Gets the Maximum Velocity Warning message based on the MotionLimitsSettings model.
        /// </summary>
        /// <value>
        /// The Warning message
        /// </value>
        public string MaxVelocityWarningMessage
        {
            get
            {
                return MessageContent.MaxPermissibleSpeedIsAboveMaxMotorSpeed.GetLocalizedDescription();
            }
        }
        #endregion

        #region Acceleration Values

        /// <summary>
        /// Gets or sets the Maximum Profiler Acceleration
        /// </summary>
        /// <value>
        /// The Maximum Profiler Acceleration.
        /// </value>
        public double MaximumProfilerAcceleration
        {
            get { return _myMC.UnitsConverter.GetAccelerationUserValue(_motionLimits.MaximumProfilerAcceleration); }
            set { _motionLimits.MaximumProfilerAcceleration = _myMC.UnitsConverter.GetAccelerationDriveValue(value); }
        }

        /// <summary>
        /// Gets the color of the Maximum Profiler Acceleration text.
        /// </summary>
        /// <value>
        /// The Maximum Profiler Acceleration Color.
        /// </value>
        public Brush MaximumProfilerAccelerationColor
        {
            get
            {
                if (_motionLimits.MaximumProfilerAcceleration != _motionLimitsSynch.MaximumProfilerAcceleration)
                    return LayoutValues.ModifiedBrush;
                else
                    return LayoutValues.BaseBrush;
            }
        }

        /// <summary>
        /// Gets or sets the Maximum Profiler Deceleration
        /// </summary>
        /// <value>
        /// The Maximum Profiler Deceleration.
        /// </value>
        public double MaximumProfilerDeceleration
        {
            get { return _myMC.UnitsConverter.GetAccelerationUserValue(_motionLimits.MaximumProfilerDeceleration); }
            set { _motionLimits.MaximumProfilerDeceleration = _myMC.UnitsConverter.GetAccelerationDriveValue(value); }
        }

        /// <summary>
        /// Gets the color of the Maximum Profiler Deceleration text.
        /// </summary>
        /// <value>
        /// The Maximum Profiler Deceleration Color.
        /// </value>
        public Brush MaximumProfilerDecelerationColor
        {
            get
            {
                if (_motionLimits.MaximumProfilerDeceleration != _motionLimitsSynch.MaximumProfilerDeceleration)
                    return LayoutValues.ModifiedBrush;
                else
                    return LayoutValues.BaseBrush;
            }
        }

        /// <summary>
        /// Gets if acceleration should use integers
        /// </summary>
        /// <value>
        /// Yes or No
        /// </value>
        public bool IsIntegerAcceleration { get { return _myMC.UnitsConverter.IsIntegerAcceleration(); } }

        /// <summary>
        /// Gets the Velocity Units
        /// </summary>
        /// <value>
        /// The Velocity Units
        /// </value>
        public string VelocityUnits { get { return _myMC.UnitsConverter.VelocityUnit; } }

        /// <summary>
        /// Gets the Acceleration Units
        /// </summary>
        /// <value>
        /// The Acceleration Units
        /// </value>
        public string AccelerationUnits { get { return _myMC.UnitsConverter.AccelerationUnit; } }

        /// <summary>
        /// Gets the maximum Acceleration and Deceleration value allowed present in the control.
        /// </summary>
        /// <value>
        /// Contains the maximum Acceleration and Deceleration value allowed present in the control.
        /// </value>
        public double MaximumProfilerAccelerationValue { get { return _myMC.UnitsConverter.GetAccelerationUserValue(uint.MaxValue); } }
        #endregion

        #region Torque lamits

        public string TorqueLimitText
        {
            get { return _myMC.ConfigHelper.MotionLimitsSettings.TorqueLimitText; }
        }

        public string PositiveTorqueLimitText
        {
            get { return _myMC.ConfigHelper.MotionLimitsSettings.PositiveTorqueLimitText; }
        }

        public string NegativeTorqueLimitText
        {
            get { return _myMC.ConfigHelper.MotionLimitsSettings.NegativeTorqueLimitText; }
        }

        public string MaxTorqueCtSpeedText
        {
            get { return _myMC.ConfigHelper.MotionLimitsSettings.MaxTorqueCtSpeedText; }
        }

        public string MaxMotorTorqueText
        {
            get { return _myMC.ConfigHelper.MotionLimitsSettings.MaxMotorTorqueText; }
        }

        /// <summary>
        /// Gets or sets the Minimum Torque
        /// </summary>
        /// <value>
        /// The Minimum Torque.
        /// </value>
        public double MinimumTorque
        {
            get { return _myMC.UnitsConverter.GetTorqueUserValue(_motionLimits.MinimumTorque); }
            set { _motionLimits.MinimumTorque = _myMC.UnitsConverter.GetTorqueDriveValue(value); }
        }

        /// <summary>
        /// Gets the color of the Minimum Torque limit text.
        /// </summary>
        /// <value>
        /// The color of the Minimum Torque limit text.
        /// </value>
        public Brush MinimumTorqueColor
        {
            get
            {
                if (_motionLimits.MinimumTorque != _motionLimitsSynch.MinimumTorque)
                    return LayoutValues.ModifiedBrush;
                else
                    return LayoutValues.BaseBrush;
            }
        }

        /// <summary>
        /// Gets or sets the Maximum Torque
        /// </summary>
        /// <value>
        /// The Maximum Torque.
        /// </value>
        public double MaximumTorque
        {
            get { return _myMC.UnitsConverter.GetTorqueUserValue(_motionLimits.MaximumTorque); }
            set { _motionLimits.MaximumTorque = _myMC.UnitsConverter.GetTorqueDriveValue(value); }
        }

        /// <summary>
        /// Gets the color of the Maximum Torque limit text.
        /// </summary>
        /// <value>
        /// The color of the Maximum Torque limit text.
        /// </value>
        public Brush MaximumTorqueColor
        {
            get
            {
                if (_motionLimits.MaximumTorque != _motionLimitsSynch.MaximumTorque)
                    return LayoutValues.ModifiedBrush;
                else
                    return LayoutValues.BaseBrush;
            }
        }

        /// <summary>
        /// Gets the Torque Units
        /// </summary>
        /// <value>
        /// The Torque Units
        /// </value>
        public string TorqueUnits { get { return UnitsConverter.GetTorqueUnits(_myMC); } }

        /// <summary>
        /// Gets the maximum torque the motor can deliver at its peak current.
        /// </summary>
        /// <value>
        /// The maximum motor torque.
        /// </value>
        public double MaximumMotorTorque
        {
            // The peak torque is rated torque scaled by peak current over rated current. For
            // example, peak 6 and rated current 3 with rated torque 2 give 2 × 6 / 3 = 4. That
            // result goes through torqueValueToRated before conversion to user units.
            get { return _myMC.UnitsConverter.GetTorqueUserValue(_myMC.UnitsConverter.torqueValueToRated(_myMC.ConfigHelper.MotorSettings.PeakCurrent * _myMC.ConfigHelper.MotorSettings.MotorRatedTorque / _myMC.ConfigHelper.MotorSettings.MotorRatedCurrent)); }
        }

        /// <summary>
        /// Gets the negative maximum motor torque.
        /// </summary>
        /// <value>
        /// The negative maximum motor torque.
        /// </value>
        public double NegativeMaximumMotorTorque
        {
            get 
            {
                // For a stepper the lower bound of the torque range is 0 instead of the
                // mirrored peak torque. The MotorType case in _settings_PropertyChanged refreshes
                // this when the motor type changes.
                if (_myMC.ConfigHelper.MotorSettings.MotorType == MCManager.Models.Enums.MotorTypes.Stepper)
                    return 0;
                else
                    return -this.MaximumMotorTorque; 
            }
        }

        /// <summary>
        /// Gets the Torque Limit Maximum valid value.
        /// </summary>
        /// <value>
        /// The Torque Limit Maximum valid value.
        /// </value>
        public double MaximumValidMotorTorque
        {
            // The valid torque range spans the full 16-bit signed range converted to user units.
            // It is the outer bound regardless of motor peak torque.
            get { return _myMC.UnitsConverter.GetTorqueUserValue(short.MaxValue); }
        }

        /// <summary>
        /// Gets the Torque Limit Negative Maximum value.
        /// </summary>
        /// <value>
        /// The Torque Limit Negative Maximum value.
        /// </value>
        public double NegativeMaximumValidMotorTorque
        {
            get { return _myMC.UnitsConverter.GetTorqueUserValue(short.MinValue); }
        }

        /// <summary>
        /// Gets the Positive Torque Warning image based on the MotionLimitsSettings model.
        /// </summary>
        /// <value>
        /// The Warning image source
        /// </value>
        public string PositiveTorqueWarningImage
        {
            get
            {
                return DriveConfigurationMessage.GetSeverityImageFromMessageContent(MessageContent.MaxTorqueLimitIsAboveMaxMotorTorque);
            }
        }

        /// <summary>
        /// Gets the Positive Torque Warning visibility based on the MotionLimitsSettings model.
        /// </summary>
        /// <value>
        /// The Warning visibility
        /// </value>
        public Visibility PositiveTorqueWarningVisibility
        {
            get
            {
                Visibility visibility;

                // This is visible whenever the drive's warning list holds a maximum torque limit
                // message. It is refreshed after torque limit edits.
                if (_myMC.ConfigHelper.Warnings.Where(message => message.MessageContent == MessageContent.MaxTorqueLimitIsAboveMaxMotorTorque).Count() > 0)
                    visibility = Visibility.Visible;
                else
                    visibility = Visibility.Collapsed;

                return visibility;
            }
        }

        /// <summary>
        /// Gets the Positive Torque Warning message based on the MotionLimitsSettings model.
        /// </summary>
        /// <value>
        /// The Warning message
        /// </value>
        public string PositiveTorqueWarningMessage
        {
            get
            {
                return MessageContent.MaxTorqueLimitIsAboveMaxMotorTorque.GetLocalizedDescription();
            }
        }

        /// <summary>
        /// Gets the Negative Torque Warning image based on the MotionLimitsSettings model.
        /// </summary>
        /// <value>
        /// The Warning image source
        /// </value>
        public string NegativeTorqueWarningImage
        {
            get
            {
                return DriveConfigurationMessage.GetSeverityImageFromMessageContent(MessageContent.MinTorqueLimitIsBelowMaxMotorTorque);
            }
        }

        /// <summary>
        /// Gets the Negative Torque Warning visibility based on the MotionLimitsSettings model.
        /// </summary>
        /// <value>
        /// The Warning visibility
        /// </value>
        public Visibility NegativeTorqueWarningVisibility
        {
            get
            {
                Visibility visibility;

                if (_myMC.ConfigHelper.Warnings.Where(message => message.MessageContent == MessageContent.MinTorqueLimitIsBelowMaxMotorTorque).Count() > 0)
                    visibility = Visibility.Visible;
                else
                    visibility = Visibility.Collapsed;

                return visibility;
            }
        }

        /// <summary>
        /// Gets the Negative Torque Warning message based on the MotionLimitsSettings model.
        /// </summary>
        /// <value>
        /// The Warning message
        /// </value>
        public string NegativeTorqueWarningMessage
        {
            get
            {
                return MessageContent.MinTorqueLimitIsBelowMaxMotorTorque.GetLocalizedDescription();
            }
        }

        /// <summary>
        /// Gets the Negative Torque Steppers Warning image based on the MotionLimitsSettings model.
        /// </summary>
        /// <value>
        /// The Warning image source
        /// </value>
        public string NegativeTorqueSteppersWarningImage
        {
            get
            {
                return DriveConfigurationMessage.GetSeverityImageFromMessageContent(MessageContent.TorqueMustBePositiveForSteppers);
            }
        }

        /// <summary>
        /// Gets the Negative Torque Steppers Warning visibility based on the MotionLimitsSettings model.
        /// </summary>
        /// <value>
        /// The Warning visibility
        /// </value>
        public Visibility NegativeTorqueSteppersWarningVisibility
        {
            get
            {
                Visibility visibility;

                if (_myMC.ConfigHelper.Warnings.Where(message => message.MessageContent == MessageContent.TorqueMustBePositiveForSteppers).Count() > 0)
                    visibility = Visibility.Visible;
                else
                    visibility = Visibility.Collapsed;

                return visibility;
            }
        }

        /// <summary>
        /// Gets the Negative Torque Steppers Warning message based on the MotionLimitsSettings model.
        /// </summary>
        /// <value>
        /// The Warning message
        /// </value>
        public string NegativeTorqueSteppersWarningMessage
        {
            get
            {
                return MessageContent.TorqueMustBePositiveForSteppers.GetLocalizedDescription();
            }
        }

        /// <summary>
        /// Gets the Max Torque At Ctel Speed
        /// </summary>
        /// <value>
        /// The driver Max Torque At Ctel Speed
        /// </value>
        public double MaxTorqueCtSpeed
        {
            get { return _myMC.UnitsConverter.GetTorqueUserValue(_motionLimits.MaxTorqueCtSpeed); }
            set { _motionLimits.MaxTorqueCtSpeed = _myMC.UnitsConverter.GetTorqueDriveValue(value); }
        }

        /// <summary>
        /// Gets the color of the Max Torque At Ctel Speed text.
        /// </summary>
        /// <value>
        /// The Max Torque At Ctel Speed Color.
        /// </value>
        public Brush MaxTorqueCtSpeedColor
        {
            get
            {
                if (_motionLimits.MaxTorqueCtSpeed != _motionLimitsSynch.MaxTorqueCtSpeed)
                    return LayoutValues.ModifiedBrush;
                else
                    return LayoutValues.BaseBrush;
            }
        }

        /// <summary>
        /// Gets the maximum Max Torque At Ctel Speed value allowed present in the control.
        /// </summary>
        /// <value>
        /// Contains the maximum Max Torque At Ctel Speed value allowed present in the control.
        /// </value>
        public double MaximumMaxTorqueCtSpeedValue
        {
            // The upper bound for torque at constant speed is the smaller of two values. The first
            // is the larger magnitude of the minimum and maximum torque limits. The second is the
            // motor peak torque in the same drive scale as MaximumMotorTorque. For example, limits
            // -800 and 500 give 800, and a peak of 600 then caps it at 600. It depends on both
            // torque limits, so _settings_PropertyChanged raises it when either one changes.
            get { return _myMC.UnitsConverter.GetTorqueUserValue(Math.Min(Math.Max(Math.Abs(_motionLimits.MinimumTorque), Math.Abs(_motionLimits.MaximumTorque)), 
                                                                         _myMC.UnitsConverter.torqueValueToRated(_myMC.ConfigHelper.MotorSettings.PeakCurrent * _myMC.ConfigHelper.MotorSettings.MotorRatedTorque / _myMC.ConfigHelper.MotorSettings.MotorRatedCurrent))); }
        }

        /// <summary>
        /// Gets if torque should use integers
        /// </summary>
        /// <value>
        /// Yes or No
        /// </value>
        public bool IsIntegerTorque { get { return _myMC.UnitsConverter.IsIntegerTorque(); } }
        #endregion

        #region Warnings

        /// <summary>
        /// Gets the Maximum Profiler Velocity Warning Message based on the MotionLimitsSettings model.
        /// </summary>
        /// <value>
        /// The Warning Max Profiler Velocity Message
        /// </value>
        public string MaxProfVelocityWarningMessage
        {
            get
            {
                return MessageContent.ProfileVelocityOutOfLimits.GetLocalizedDescription();
            }
        }

        /// <summary>
        /// Gets the Maximum Profiler Velocity Warning visibility based on the MotionLimitsSettings model.
        /// </summary>
        /// <value>
        /// The Warning visibility
        /// </value>
        public Visibility MaxProfVelocityWarningVisible
        {
            get
            {
                Visibility visibility;

                if (_myMC.ConfigHelper.Warnings.Where(message => message.MessageContent == MessageContent.ProfileVelocityOutOfLimits).Count() > 0)
                    visibility = Visibility.Visible;
                else
                    visibility = Visibility.Collapsed;

                return visibility;
            }
        }

        /// <summary>
        /// Gets the visibility of the PositionUnits inconsistent Warning.
        /// </summary>
        /// <value>
        /// The visibility of the Warning.
        /// </value>
        public Visibility PositionUnitsWarningVisibility
        {
            get
            {
                Visibility visibility;

                if (_myMC.ConfigHelper.Warnings.Where(message => message.MessageContent == MessageContent.PositionUnitsCannotBeEstimatedFromFeedback).Count() > 0)
                    visibility = Visibility.Visible;
                else
                    visibility = Visibility.Collapsed;

                return visibility;
            }
        }

        /// <summary>
        /// Gets the PositionUnits inconsistent Warning message.
        /// </summary>
        /// <value>
        /// The PositionUnits Warning Message.
        /// </value>
        public string PositionUnitsWarningMessage
        {
            get
            {
                return MessageContent.PositionUnitsCannotBeEstimatedFromFeedback.GetLocalizedDescription();
            }
        }

        /// <summary>
        /// Gets the PositionUnits inconsistent Warning image.
        /// </summary>
        /// <value>
        /// The PositionUnits Warning Image source.
        /// </value>
        public string PositionUnitsWarningImage
        {
            get
            {
                return DriveConfigurationMessage.GetSeverityImageFromMessageContent(MessageContent.PositionUnitsCannotBeEstimatedFromFeedback);
            }
        }

        /// <summary>
        /// Gets the visibility of the VelocityUnits inconsistent Warning.
        /// </summary>
        /// <value>
        /// The visibility of the Warning.
        /// </value>
        public Visibility VelocityUnitsWarningVisibility
        {
            get
            {
                Visibility visibility;

                if (_myMC.ConfigHelper.Warnings.Where(message => message.MessageContent == MessageContent.VelocityUnitsCannotBeEstimatedFromFeedback).Count() > 0)
                    visibility = Visibility.Visible;
                else
                    visibility = Visibility.Collapsed;

                return visibility;
            }
        }

        /// <summary>
        /// Gets the VelocityUnits inconsistent Warning message.
        /// </summary>
        /// <value>
        /// The VelocityUnits Warning Message.
        /// </value>
        public string VelocityUnitsWarningMessage
        {
            get
            {
                return MessageContent.VelocityUnitsCannotBeEstimatedFromFeedback.GetLocalizedDescription();
            }
        }

        /// <summary>
        /// Gets the VelocityUnits inconsistent Warning image.
        /// </summary>
        /// <value>
        /// The VelocityUnits Warning Image source.
        /// </value>
        public string VelocityUnitsWarningImage
        {
            get
            {
                return DriveConfigurationMessage.GetSeverityImageFromMessageContent(MessageContent.VelocityUnitsCannotBeEstimatedFromFeedback);
            }
        }

        /// <summary>
        /// Gets the visibility of the AccelerationUnits inconsistent Warning.
        /// </summary>
        /// <value>
        /// The visibility of the Warning.
        /// </value>
        public Visibility AccelerationUnitsWarningVisibility
        {
            get
            {
                Visibility visibility;

                if (_myMC.ConfigHelper.Warnings.Where(message => message.MessageContent == MessageContent.AccelerationUnitsCannotBeEstimatedFromFeedback).Count() > 0)
                    visibility = Visibility.Visible;
                else
                    visibility = Visibility.Collapsed;

                return visibility;
            }
        }

        /// <summary>
        /// Gets the AccelerationUnits inconsistent Warning message.
        /// </summary>
        /// <value>
        /// The AccelerationUnits Warning Message.
        /// </value>
        public string AccelerationUnitsWarningMessage
        {
            get
            {
                return MessageContent.AccelerationUnitsCannotBeEstimatedFromFeedback.GetLocalizedDescription();
            }
        }
        #endregion

        #region Visibility properties

        /// <summary>
        /// Gets if Min Max Position is available based on the MotionLimitsSettings model.
        /// </summary>
        /// <value>
        /// IsMinMaxPositionAvailable
        /// </value>
        public bool IsMinMaxPositionAvailable
        {
            get
            {
                return MotionParametersHelper.IsMinMaxPositionConfigurable(_myMC);
            }
        }

        /// <summary>
        /// Gets if Max Profiler Velocity is available based on the MotionLimitsSettings model.
        /// </summary>
        /// <value>
        /// IsMaxProfilerVelocityAvailable
        /// </value>
        public bool IsMaxProfilerVelocityAvailable
        {
            get
            {
                return MotionParametersHelper.IsMaxProfilerVelocityConfigurable(_myMC);
            }
        }

        /// <summary>
        /// Gets if Max Profiler Acceleration And Deceleration Velocity is available based on the MotionLimitsSettings model.
        /// </summary>
        /// <value>
        /// IsMaxAccelerationDecelerationVelocityAvailable
        /// </value>
        public bool IsMaxAccelerationDecelerationVelocityAvailable
        {
            get
            {
                return MotionParametersHelper.IsMaxProfilerAccelerationAndDecelerationConfigurable(_myMC);
            }
        }
        /// <summary>
        /// Gets if any of the 2 speed limits is available based on the MotionLimitsSettings model.
        /// </summary>
        /// <value>
        /// AreProfilerLimitSettingsAvailable
        /// </value>
        public bool AreProfilerLimitSettingsAvailable
        {
            get
            {
                // The profiler group shows if either the velocity limit or the acceleration and
                // deceleration limits can be configured.
                return IsMaxProfilerVelocityAvailable || IsMaxAccelerationDecelerationVelocityAvailable;
            }
        }

        /// <summary>
        /// Gets if Min Max Torque is available based on the MotionLimitsSettings model.
        /// </summary>
        /// <value>
        /// IsMinMaxTorqueAvailable
        /// </value>
        public bool IsMinMaxTorqueAvailable
        {
            get
            {
                return MotionParametersHelper.IsMinMaxTorqueConfigurable(_myMC);
            }
        }

        /// <summary>
        /// Gets if Max Torque At Ctel Speed is available based on the MotionLimitsSettings model.
        /// </summary>
        /// <value>
        /// IsMaxTorqueAtCteSpeedAvailable
        /// </value>
        public bool IsMaxTorqueAtCteSpeedAvailable
        {
            get
            {
                return MotionParametersHelper.IsMaxTorqueAtCteSpeedConfigurable(_myMC);
            }
        }
       
        /// <summary>
        /// Gets if any of the 2 torque limits are available based on the MotionLimitsSettings model.
        /// </summary>
        /// <value>
        /// AreTorqueLimitSettingsAvailable
        /// </value>
        public bool AreTorqueLimitSettingsAvailable
        {
            get
            {
                // The torque group shows if either the minimum and maximum torque or the torque at
                // constant speed can be configured.
                return IsMinMaxTorqueAvailable || IsMaxTorqueAtCteSpeedAvailable;
            }
        }
        #endregion

        #region Motor info
        /// <summary>
        /// The Motor Resume for the Motor
        /// </summary>
        /// <value>
        /// The Motor Resume
        /// </value>
        public string MotorResume
        {
            get
            {
                return CategoryHelper.GetResumeCategoryInfo(Category.Motor, _myMC);
            }
        }

        /// <summary>
        /// The Motor Image for the Motor
        /// </summary>
        /// <value>
        /// The Motor image
        /// </value>
        public string MotorImage
        {
            get
            {
                return (string) ResourceNames.ImageConverter.Convert(null, null, "motor_24.png", null);
            }
        }

        /// <summary>
        /// The Motor navigation command
        /// </summary>
        /// <value>
        /// The Motor navigation command
        /// </value>
        public ICommand MotorNavigationCommand { get; set; }

        /// <summary>
        /// Handles Motor navigation.
        /// </summary>
        /// <param name="arg">The argument.</param>
        public void OnMotorNavigate(object arg)
        {
            // The navigation keeps the current drive's type and object id and only swaps the page
            // to the motor category. The motor page therefore opens for the same drive.
            var navItem = new NavigationInfo { type = _myMC.NavInfo.type, object_id = _myMC.NavInfo.object_id, page_url = CategoryHelper.GetPageURIFromCategory(Category.Motor) };
            Tree.Instance.RequestNavigate(navItem);
            // The tree selection is moved after the navigation request so the highlighted node
            // matches the page just opened.
            Tree.Instance.SelectNode(CategoryHelper.GetNodeCategoryPath(Category.Motor, _myMC));
        }
        #endregion


        #region implements INavigationAware

        /// <summary>
        /// Called to determine if this instance can handle the navigation request.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Always true, so the region reuses an existing instance for any request.
            // OnNavigatedTo then rebinds it to the drive named in the request.
            return true;
        }

        /// <summary>
        /// Called when the implementer has been navigated to.
        /// </summary>
        /// <param name="navigationContext">Request information.</param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Nothing is loaded unless the navigation carries an "ID". Until a drive is bound
            // here, _myMC and the limits models stay null, and every value getter on this page
            // would throw.
            if (navigationContext.Parameters["ID"] != null)
            {
                string nameDrive = navigationContext.Parameters["ID"];
                MCManagerClass.Instance.CurrentDriveInfo.Name = nameDrive;

                // The drive is looked up among the online controllers by the name passed in "ID".
                // The same name is also stored as the current drive, so other parts of the manager
                // follow this page's drive.
                _myMC = MCManagerClass.Instance.getOnlineMCByName(nameDrive);

                // The handler is removed before it is added so that navigating to this page again
                // for the same drive never attaches it twice. A doubled handler would raise each
                // refresh twice.
                _myMC.UnitsConverter.PropertyChanged -= UnitsConverter_PropertyChanged;
                _myMC.UnitsConverter.PropertyChanged += UnitsConverter_PropertyChanged;

                // This uses the same remove-then-add pattern as the units converter handler. It
                // keeps exactly one subscription per drive.
                _myMC.ConfigHelper.MotionSettings.PropertyChanged -= MotionSettings_PropertyChanged;
                _myMC.ConfigHelper.MotionSettings.PropertyChanged += MotionSettings_PropertyChanged;

                // GetParameters must run before the toolbar callbacks and the dictionary update
                // below. The callbacks and the change handlers read _motionLimits and
                // _motionLimitsSynch, which are null until this call.
                this.GetParameters();

                // Both toolbar read and write callbacks point to the same refresh, because after
                // either operation the edited and synchronised models may have changed. They are
                // cleared again in OnNavigatedFrom.
                Toolbar.Instance.AfterReadParametersDelegate = AfterReadWriteParameters;
                
                Toolbar.Instance.AfterWriteParametersDelegate = AfterReadWriteParameters;

                // The limits model is reloaded from the drive's parameter dictionary. Then the
                // page refreshes again so the bindings show the reloaded values rather than those
                // seen in GetParameters.
                CategoryHelper.UpdateModelsFromDictionaryFromCategory(Category.MotionLimits, _myMC);

                AfterReadWriteParameters();
            }
        }
        /// <summary>
        /// Called when the implementer is being navigated away from.
        /// </summary>
        /// <param name="navigationContext">Request information.</param>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // _myMC stays null if the page was entered without an "ID", so there is nothing to
            // save or unhook.
            if (_myMC != null)
            {
                // Edits are copied back into the parameter dictionary only while the connection is
                // up. After a lost connection the dictionary and the tree's not-synchronised
                // marker are left as they are.
                if (!_myMC.ConnectionLost)
                {
                    CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.MotionLimits, _myMC);
                    // The tree node's not-synchronised marker is refreshed after the dictionary
                    // update, because it depends on the values just written.
                    Tree.Instance.UpdateNodeNotSyncImageVisibility(CategoryHelper.GetNodeCategoryPath(Category.MotionLimits, _myMC), _myMC);
                }

                // Unhooking here lets a discarded instance (KeepAlive is false) stop reacting to
                // the shared converter and motion settings objects.
                _myMC.UnitsConverter.PropertyChanged -= UnitsConverter_PropertyChanged;
                _myMC.ConfigHelper.MotionSettings.PropertyChanged -= MotionSettings_PropertyChanged;
                _myMC.ConfigHelper.MotorSettings.PropertyChanged -= _settings_PropertyChanged;
            }

            // The toolbar callbacks are cleared even when no drive was bound. This stops a later
            // read or write from calling into this page after it has left.
            Toolbar.Instance.AfterReadParametersDelegate = null;
            Toolbar.Instance.AfterWriteParametersDelegate = null;

            // Detaches from both limits models and drops them, so edits made elsewhere no longer
            // raise events on this instance.
            ResetLocalModelSettingsVariables();
        }

        /// <summary>
        /// Gets a value indicating whether the object is kept alive, regardless of Navigation.
        /// </summary>
        public bool KeepAlive
        {
            // Returning false lets the region remove this view model on navigation away. Each
            // visit builds a fresh instance and runs the constructor again.
            get { return false; }
        }
        #endregion

        #region Private methods
        private void AfterReadWriteParameters()
        {
            // Availability is refreshed first, then values, warnings and colours. This happens on
            // entry and after every toolbar read or write.
            this.UpdateMotionParametersVisibility();
            this.UpdateParameterValues();
            this.UpdateVisibilities();
            this.UpdateParameterColors();
        }

        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void _settings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // One handler serves the edited model, the synchronised model and the motor settings.
            // The property name is forwarded unchanged, so view model properties must share the
            // model's names. The "Color" suffix relies on each colour property being named after
            // its value.
            OnPropertyChanged(e.PropertyName);
            OnPropertyChanged(e.PropertyName + "Color");

            // The torque at constant speed bound, the torque warnings and the valid torque range
            // depend on both torque limits, so they must be raised here as well.
            if (e.PropertyName == "MinimumTorque" || 
                e.PropertyName == "MaximumTorque")
            {
                OnPropertyChanged("MaxTorqueCtSpeed");
                OnPropertyChanged("MaxTorqueCtSpeedColor");
                OnPropertyChanged("MaximumMaxTorqueCtSpeedValue");


                OnPropertyChanged("PositiveTorqueWarningVisibility");
                OnPropertyChanged("NegativeTorqueWarningVisibility");
                OnPropertyChanged("NegativeTorqueSteppersWarningVisibility");

                OnPropertyChanged("MaximumValidMotorTorque");
                OnPropertyChanged("NegativeMaximumValidMotorTorque");
            }

            // The negated velocity and the velocity warning are derived from the maximum velocity
            // and have no model property of their own.
            if (e.PropertyName == "MaximumProfilerVelocity")
            {
                OnPropertyChanged("NegativeMaximumProfilerVelocity");
                OnPropertyChanged("MaxVelocityWarningVisibility");
            }

            // MotorType comes from the motor settings subscription. It changes the lower torque
            // bound and the stepper warning.
            if (e.PropertyName == "MotorType")
            {
                OnPropertyChanged("NegativeMaximumMotorTorque");
                OnPropertyChanged("NegativeTorqueSteppersWarningVisibility");
            }
        }

        private void UnitsConverter_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // While the connection is lost, unit changes do not refresh the displayed values.
            if (_myMC != null && !_myMC.ConnectionLost)
            {
                this.UpdateParameterValues();
            }
        }

        private void MotionSettings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only the operation mode affects which limit groups are configurable, so other motion
            // settings changes are ignored.
            if (e.PropertyName == "OperationMode")
            {
                this.UpdateMotionParametersVisibility();
            }
        }

        /// <summary>
        /// Resets the settings variables.
        /// </summary>
        private void ResetLocalModelSettingsVariables()
        {
            // Both limits models are unhooked before being dropped, so a discarded instance stops
            // receiving their change events.
            if (_motionLimits != null)
            {
                _motionLimits.PropertyChanged -= _settings_PropertyChanged;
            }

            if (_motionLimitsSynch != null)
            {
                _motionLimitsSynch.PropertyChanged -= _settings_PropertyChanged;
            }

            _motionLimits = null;
            _motionLimitsSynch = null;
        }

        /// <summary>
        /// Updates the parameter values.
        /// </summary>
        private void UpdateParameterValues()
        {
            OnPropertyChanged("MinimumPosition");
            OnPropertyChanged("MaximumPosition");
            OnPropertyChanged("MinimumPositionValue");
            OnPropertyChanged("MaximumPositionValue");
            OnPropertyChanged("PositionUnits");
            OnPropertyChanged("IsIntegerPosition");
            OnPropertyChanged("PositionTickFrecuency");

            OnPropertyChanged("MaximumProfilerVelocity");
            OnPropertyChanged("NegativeMaximumProfilerVelocity");
            OnPropertyChanged("MaximumProfilerVelocityValue");
            OnPropertyChanged("IsIntegerVelocity");
            OnPropertyChanged("MaximumMotorSpeed");
            OnPropertyChanged("NegativeMaximumMotorSpeed");

            OnPropertyChanged("MaximumProfilerAcceleration");
            OnPropertyChanged("MaximumProfilerDeceleration");
            OnPropertyChanged("IsIntegerAcceleration");

            OnPropertyChanged("QuickStopDeceleration");

            OnPropertyChanged("VelocityUnits");
            OnPropertyChanged("AccelerationUnits");
            OnPropertyChanged("MaximumProfilerAccelerationValue");

            OnPropertyChanged("PositiveTorqueLimitText");
            OnPropertyChanged("NegativeTorqueLimitText");
            OnPropertyChanged("MaxTorqueCtSpeedText");
            OnPropertyChanged("MaxMotorTorqueText");

            OnPropertyChanged("MinimumTorque");
            OnPropertyChanged("MaximumTorque");
            OnPropertyChanged("TorqueUnits");
            OnPropertyChanged("IsIntegerTorque");
            OnPropertyChanged("MaxTorqueCtSpeed");
            // Raised for any binding that names it. This class defines no such property, so the
            // notification has no effect here.
            OnPropertyChanged("TorqueTickFrecuency");
            OnPropertyChanged("MaximumMotorTorque");
            OnPropertyChanged("NegativeMaximumMotorTorque");
            OnPropertyChanged("MaximumMaxTorqueCtSpeedValue");
            OnPropertyChanged("MaximumValidMotorTorque");
            OnPropertyChanged("NegativeMaximumValidMotorTorque");
        }

        /// <summary>
        /// Updates the visibilities.
        /// </summary>
        private void UpdateVisibilities()
        {
            OnPropertyChanged("MaxProfVelocityWarningVisible");
            OnPropertyChanged("MaxVelocityWarningVisibility");
            // Raised for any binding that names it. This class defines no such property.
            OnPropertyChanged("MaxTorqueWarningVisible");

            OnPropertyChanged("PositionUnitsWarningVisibility");
            OnPropertyChanged("VelocityUnitsWarningVisibility");
            OnPropertyChanged("AccelerationUnitsWarningVisibility");

            OnPropertyChanged("PositiveTorqueWarningVisibility");
            OnPropertyChanged("NegativeTorqueWarningVisibility");
            OnPropertyChanged("NegativeTorqueSteppersWarningVisibility");
        }

        /// <summary>
        /// Updates the parameter colors.
        /// </summary>
        private void UpdateParameterColors()
        {
            OnPropertyChanged("MinimumPositionColor");
            OnPropertyChanged("MaximumPositionColor");
            OnPropertyChanged("MaximumProfilerVelocityColor");
            OnPropertyChanged("MaximumProfilerAccelerationColor");
            OnPropertyChanged("MaximumProfilerDecelerationColor");
            OnPropertyChanged("MinimumTorqueColor");
            OnPropertyChanged("MaximumTorqueColor");
            OnPropertyChanged("MaxTorqueCtSpeedColor");

            OnPropertyChanged("QuickStopDecelerationColor");
        }

        private void UpdateMotionParametersVisibility()
        {
            OnPropertyChanged("IsMinMaxPositionAvailable");
            OnPropertyChanged("IsMaxProfilerVelocityAvailable");
            OnPropertyChanged("IsMaxAccelerationDecelerationVelocityAvailable");
            OnPropertyChanged("AreProfilerLimitSettingsAvailable");
            OnPropertyChanged("IsMinMaxTorqueAvailable");
            OnPropertyChanged("IsMaxTorqueAtCteSpeedAvailable");
            OnPropertyChanged("AreTorqueLimitSettingsAvailable");
        }
        /// <summary>
        /// The Get Parameters method allows know MotionLimitsSettings Attributes data.
        /// </summary>
        private void GetParameters()
        {
            try
            {
                // The page edits the controller's live configuration model directly. The
                // synchronised copy is only read for the modified colours.
                _motionLimits = _myMC.ConfigHelper.MotionLimitsSettings;
                _motionLimits.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(_settings_PropertyChanged);

                // Subscribing to the synchronised model as well refreshes values and colours when
                // a read or write updates it.
                _motionLimitsSynch = _myMC.ConfigHelperSync.MotionLimitsSettings;
                _motionLimitsSynch.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(_settings_PropertyChanged);

                // The motor settings feed the motor-dependent ranges, such as peak torque and
                // stepper bounds, through the same forwarding handler.
                _myMC.ConfigHelper.MotorSettings.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(_settings_PropertyChanged);

                this.AfterReadWriteParameters();
            }
            catch (Exception ex)
            {
                // Any failure while binding is reported to the user instead of propagating. The
                // fields assigned before the failure remain set.
                MCManagerClass.ShowError(ex.Message);
            }
        }
        #endregion
    }
}
