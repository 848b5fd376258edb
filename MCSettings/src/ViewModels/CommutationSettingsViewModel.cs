/*
 * Backs the commutation settings page for one online motion controller, reached through Prism
 * region navigation. OnNavigatedTo looks up the controller by the "ID" parameter and attaches to
 * two commutation settings objects: the editable one from ConfigHelper and the one from
 * ConfigHelperSync, which serves as the baseline. Value properties pass straight through to the
 * editable object. Each "Color" property compares a value with the baseline to pick ModifiedBrush
 * or BaseBrush, and the Visibility properties derive from the current values or from the
 * controller's warning list. Change events from either settings object are forwarded as
 * PropertyChanged for the property, its "Color" companion and its dependent visibilities.
 * OnNavigatedFrom writes the values back into the category dictionary when the connection is up,
 * then detaches handlers and toolbar callbacks and nulls both settings references, so anything
 * reading them needs a fresh navigation first.
 */
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using MCManager.Models;
using System.Windows;
using MCManager.ViewModels.ViewHelpers;
using System.Windows.Media;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using MCManager.Models.Enums;
using MCManager;
using MCSettings.Views;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Navigation;
using System.Windows.Controls;
using MCLIB_NET;
using System.Collections.ObjectModel;

namespace MCSettings.ViewModels
{
    /// <summary>
    /// View model for a single controller's commutation page. Because KeepAlive returns false, the
    /// region drops the instance after navigating away, and every visit rebuilds its state through
    /// OnNavigatedTo.
    /// </summary>
    public class CommutationSettingsViewModel : ViewModelBase, INavigationAware, IRegionMemberLifetime
    {
        /// <summary>
        /// This index and subindex address the drive object that IsResetPhasingAvailable probes and
        /// OnResetPhasing overwrites with "0". Both are passed to getObjectByIndex as strings.
        /// </summary>
        public const string MOTOR_IS_PHASED_INDEX = "0x2306";
        public const string MOTOR_IS_PHASED_SUBINDEX = "0x04";

        /// <summary>
        /// Taken from the service locator in the constructor and not used anywhere else in this
        /// class.
        /// </summary>
        private readonly IRegionManager _regionManager;
        /// <summary>
        /// Set only in OnNavigatedTo. Nearly every property and command handler dereferences it, so
        /// they work only after a navigation that carried an "ID".
        /// </summary>
        private MotionController _myMC;
        /// <summary>
        /// Editable settings from ConfigHelper. Bindings read and write through this object.
        /// </summary>
        private SettingsCommutation _commutation;                   //<-- Local values retrieved from drive
        /// <summary>
        /// Settings from ConfigHelperSync. They are never edited here and serve only as the
        /// baseline that the Color properties compare against.
        /// </summary>
        private SettingsCommutation _commutationSynch;              //<-- Local values retrieved from drive

        /// <summary>
        /// Both settings fields are still null at this point, so the reset only clears them. The
        /// commands are created before any controller is attached, and their handlers rely on _myMC
        /// being set by a later OnNavigatedTo.
        /// </summary>
        public CommutationSettingsViewModel()
        {
            _regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            ResetLocalModelSettingsVariables();

            CommutationSensorNavigationCommand = new DelegateCommand<object>(OnCommutationSensorNavigate);
            CalibrateResolverCommand = new DelegateCommand<object>(OnCalibrateResolver);
            CalibrateReferenceSensorCommand = new DelegateCommand<object>(OnCalibrateReferenceSensor);
            ResetPhasingCommand = new DelegateCommand<object>(OnResetPhasing);
        }

        /// <summary>
        /// True only when AlignmentMethodDetermination equals this exact, case-sensitive text. The
        /// AlignmentMethodDetermination setter raises a change for this name as well, because the
        /// value is derived from it.
        /// </summary>
        public bool RicardoAlignmentSelected
        {
            get
            {
                if (AlignmentMethodDetermination.Equals("Shaking alignment method"))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Reads a static flag on DocumentationLinks, so the result is the same for every drive.
        /// </summary>
        public Visibility AreSectionLinksAvailable
        {
            get
            {
                if (DocumentationLinks.AreSectionLinksAvailable == false)
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }
        /// <summary>
        /// The image file name goes in as the converter parameter. The "as string" cast yields null
        /// if the converter returns anything other than a string.
        /// </summary>
        public string HeaderImage
        {
            get { return ResourceNames.ImageConverter.Convert(null, null, "commutation_48.png", null) as string; }
        }

        /// <summary>
        /// Picks an icon from the commutation sensor. Digital encoders and digital Halls share the
        /// digital image, analog Halls and analog signals share the analog image, and SinCos gets
        /// its own.
        /// </summary>
        public string CommutationSensorImage
        {
            get
            {
                string path = ResourceNames.ImageConverter.Convert(null, null, "encoder_digital_24.png", null) as string;
                // Any sensor without a case here, such as Resolver, keeps the digital encoder
                // image assigned above.
                switch (_commutation.CommutationSensor)
                {
                    case PositionFeedbacks.DigitalEncoder:
                        {
                            path = ResourceNames.ImageConverter.Convert(null, null, "encoder_digital_24.png", null) as string;
                            break;
                        }
                    case PositionFeedbacks.DigitalHalls:
                        {
                            path = ResourceNames.ImageConverter.Convert(null, null, "encoder_digital_24.png", null) as string;
                            break;
                        }
                    case PositionFeedbacks.AnalogHalls:
                        {
                            path = ResourceNames.ImageConverter.Convert(null, null, "analog_sensor_24.png", null) as string;
                            break;
                        }
                    case PositionFeedbacks.AnalogSignal:
                        {
                            path = ResourceNames.ImageConverter.Convert(null, null, "analog_sensor_24.png", null) as string;
                            break;
                        }
                    case PositionFeedbacks.SinCos:
                        {
                            path = ResourceNames.ImageConverter.Convert(null, null, "sincos_24.png", null) as string;
                            break;
                        }
                }
                return path;
            }
        }

        /// <summary>
        /// The setter raises no notification itself. Refreshes for this name and its dependents
        /// come from _settings_PropertyChanged when _commutation fires PropertyChanged.
        /// </summary>
        public PositionFeedbacks CommutationSensor
        {
            get { return _commutation.CommutationSensor; }
            set
            {
                _commutation.CommutationSensor = value;
            }
        }

        public PositionFeedbacks ReferenceSensor
        {
            get { return _commutation.ReferenceSensor; }
            set
            {
                _commutation.ReferenceSensor = value;
            }
        }

        /// <summary>
        /// Returns the model's own collection, so in-place changes to it reach the bound list
        /// without a property change here.
        /// </summary>
        public ObservableCollection<PositionFeedbacks> ReferenceSensorValues
        {
            get { return _commutation.ReferenceSensorValues; }
        }

        /// <summary>
        /// Visible as soon as ConfigHelper.Warnings holds at least one message with this content.
        /// The other *WarningVisible properties follow the same pattern, each checking its own
        /// message.
        /// </summary>
        public Visibility CommutationSensorWarningVisible
        {
            get
            {
                if (_myMC.ConfigHelper.Warnings.Where(message => message.MessageContent == MessageContent.DigitalHallsNotRecommendedWithBrushlessAC).Count() > 0)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Image chosen from the severity attached to this message content, independent of whether
        /// the warning is currently shown.
        /// </summary>
        public string CommutationSensorWarningImage
        {
            get
            {
                return DriveConfigurationMessage.GetSeverityImageFromMessageContent(MessageContent.DigitalHallsNotRecommendedWithBrushlessAC);
            }
        }

        /// <summary>
        /// Iterator with deferred execution. It reads _commutation when enumeration starts, not
        /// when the method is called, and yields nothing when CommutationSensorValues is null.
        /// </summary>
        public IEnumerable<PositionFeedbacks> SupportedPositionFeedbacksGet()
        {
            if (_commutation.CommutationSensorValues != null)
            {
                foreach (PositionFeedbacks key in _commutation.CommutationSensorValues)
                {
                    yield return key;
                }
            }
        }

        /// <summary>
        /// Highlights an unsynchronised edit. For example, switching from DigitalEncoder to SinCos
        /// while the baseline holds DigitalEncoder gives ModifiedBrush, and switching back gives
        /// BaseBrush again. All the Color properties below use this comparison.
        /// </summary>
        public Brush CommutationSensorColor
        {
            get
            {
                if (_commutation.CommutationSensor != _commutationSynch.CommutationSensor)
                {
                    return LayoutValues.ModifiedBrush;
                }
                else
                {
                    return LayoutValues.BaseBrush;
                }
            }
        }
        public Brush ReferenceSensorColor
        {
            get
            {
                if (_commutation.ReferenceSensor != _commutationSynch.ReferenceSensor)
                {
                    return LayoutValues.ModifiedBrush;
                }
                else
                {
                    return LayoutValues.BaseBrush;
                }
            }
        }

        public string CommutationSensorWarning { get { return MessageContent.DigitalHallsNotRecommendedWithBrushlessAC.GetLocalizedDescription(); } }

        /// <summary>
        /// Held as display text. IsForcedAlignment, IsInitialRotorKnown and the non-incremental
        /// checks compare it to literal strings, so the values must match those texts exactly.
        /// </summary>
        public string InitialAngleDetermination
        {
            get { return _commutation.InitialAngleDetermination; }
            set
            {
                _commutation.InitialAngleDetermination = value;
            }
        }

        /// <summary>
        /// Visible while the warning list holds the message about using a fixed initial angle with
        /// digital Halls.
        /// </summary>
        public Visibility InitialAngleWarningVisible
        {
            get
            {
                if (_myMC.ConfigHelper.Warnings.Where(message => message.MessageContent == MessageContent.InitialAngleDeterminationShouldBeFixedIfUsingDigitalHalls).Count() > 0)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        public string InitialAngleWarningImage
        {
            get
            {
                return DriveConfigurationMessage.GetSeverityImageFromMessageContent(MessageContent.InitialAngleDeterminationShouldBeFixedIfUsingDigitalHalls);
            }
        }

        /// <summary>
        /// Visible while the warning list holds the message about using the non-incremental-sensor
        /// initial angle with a resolver.
        /// </summary>
        public Visibility ResolverWarningVisible
        {
            get
            {
                if (_myMC.ConfigHelper.Warnings.Where(message => message.MessageContent == MessageContent.InitialAngleDeterminationShouldBeNonSensorUsedIfUsingResolver).Count() > 0)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        public string ResolverWarningImage
        {
            get
            {
                return DriveConfigurationMessage.GetSeverityImageFromMessageContent(MessageContent.InitialAngleDeterminationShouldBeNonSensorUsedIfUsingResolver);
            }
        }

        public string ResolverWarning { get { return MessageContent.InitialAngleDeterminationShouldBeNonSensorUsedIfUsingResolver.GetLocalizedDescription(); } }

        /// <summary>
        /// Visible while the warning list holds the message about expecting a BLDC motor with an
        /// incremental commutation sensor and Halls for the initial angle.
        /// </summary>
        public Visibility BLDCWarningVisible
        {
            get
            {
                if (_myMC.ConfigHelper.Warnings.Where(message => message.MessageContent == MessageContent.MotorShouldBeBLDCWhenUsingIncrementalCommutationSensorAndHallsForInitialAngle).Count() > 0)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        public string BLDCWarningImage
        {
            get
            {
                return DriveConfigurationMessage.GetSeverityImageFromMessageContent(MessageContent.MotorShouldBeBLDCWhenUsingIncrementalCommutationSensorAndHallsForInitialAngle);
            }
        }

        public string BLDCWarning { get { return MessageContent.MotorShouldBeBLDCWhenUsingIncrementalCommutationSensorAndHallsForInitialAngle.GetLocalizedDescription(); } }

        /// <summary>
        /// The setter replaces the model's collection. AngleDeterminationVisible and
        /// InitialRotorAngleVisibility read this list and are refreshed only by UpdateVisibilities.
        /// </summary>
        public ObservableCollection<string> InitialAngleDeterminationValues
        {
            get { return _commutation.InitialAngleDeterminationValues; }
            set
            {
                _commutation.InitialAngleDeterminationValues = value;
            }
        }

        public Brush InitialAngleDeterminationColor
        {
            get
            {
                if(_commutation.InitialAngleDetermination != _commutationSynch.InitialAngleDetermination)
                {
                    return LayoutValues.ModifiedBrush;
                }
                else
                {
                    return LayoutValues.BaseBrush;
                }
            }
        }

        public string InitialAngleWarning { get { return MessageContent.InitialAngleDeterminationShouldBeFixedIfUsingDigitalHalls.GetLocalizedDescription(); } }

        /// <summary>
        /// Kept as text, so the comparison in ProcessTimeColor is ordinal string equality. For
        /// example, "10" and "010" count as different.
        /// </summary>
        public string ProcessTime
        {
            get
            {
                return _commutation.ProcessTime;
            }

            set
            {
                _commutation.ProcessTime = value;
            }
        }

        /// <summary>
        /// Upper bound exposed to the view for the process time, set to the full uint range of
        /// 4294967295.
        /// </summary>
        public uint MaximumProcessTime
        {
            get
            {
                return uint.MaxValue;
            }
        }

        public Brush ProcessTimeColor
        {
            get
            {
                if (_commutation.ProcessTime != _commutationSynch.ProcessTime)
                {
                    return LayoutValues.ModifiedBrush;
                }
                else
                {
                    return LayoutValues.BaseBrush;
                }
            }
        }

        /// <summary>
        /// The setter converts the typed value to a drive value and back, both times against
        /// MotorRatedCurrent. The stored value is therefore the one re-derived from the drive
        /// representation, so any loss in that conversion pair shows immediately. This needs
        /// ConfigHelper.MotorSettings to be available.
        /// </summary>
        public double ProcessCurrent
        {
            get
            {
                return _commutation.ProcessCurrent;
            }

            set
            {
                double tempRMS = value;
                double tempDrive = SettingsSystemProtections.GetCurrentDriveValue(_myMC.ConfigHelper.MotorSettings.MotorRatedCurrent, tempRMS);
                double newUserValue = SettingsSystemProtections.GetCurrentUserValue(_myMC.ConfigHelper.MotorSettings.MotorRatedCurrent, tempDrive);
                _commutation.ProcessCurrent = newUserValue;
            }
        }

        /// <summary>
        /// Exact double comparison, so any difference left by the conversion round trip in the
        /// setter counts as modified.
        /// </summary>
        public Brush ProcessCurrentColor
        {
            get
            {
                if (_commutation.ProcessCurrent != _commutationSynch.ProcessCurrent)
                {
                    return LayoutValues.ModifiedBrush;
                }
                else
                {
                    return LayoutValues.BaseBrush;
                }
            }
        }

        public string ProcessTolerance
        {
            get
            {
                return _commutation.ProcessTolerance;
            }

            set
            {
                _commutation.ProcessTolerance = value;
            }
        }

        public Brush ProcessToleranceColor
        {
            get
            {
                if (_commutation.ProcessTolerance != _commutationSynch.ProcessTolerance)
                {
                    return LayoutValues.ModifiedBrush;
                }
                else
                {
                    return LayoutValues.BaseBrush;
                }
            }
        }

        /// <summary>
        /// Stored and shown without unit conversion, unlike MinimumAngleVariation.
        /// </summary>
        public double InitialRotorAngle
        {
            get
            {
                return _commutation.InitialRotorAngle;
            }

            set
            {
                _commutation.InitialRotorAngle = value;
            }
        }

        public Brush InitialRotorAngleColor
        {
            get
            {
                if (_commutation.InitialRotorAngle != _commutationSynch.InitialRotorAngle)
                {
                    return LayoutValues.ModifiedBrush;
                }
                else
                {
                    return LayoutValues.BaseBrush;
                }
            }
        }

        /// <summary>
        /// Shown only while the forced alignment text is the selected initial angle method.
        /// </summary>
        public Visibility IsForcedAlignment
        {
            get
            {
                if (_commutation.InitialAngleDetermination == "Forced alignment method")
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Shown only while the known-initial-rotor-position text is selected.
        /// </summary>
        public Visibility IsInitialRotorKnown
        {
            get
            {
                if (_commutation.InitialAngleDetermination == "Initial rotor position known")
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Shown only while the non-incremental-sensor text is selected.
        /// </summary>
        public Visibility IsNonIncrementalAlignment
        {
            get
            {
                if (_commutation.InitialAngleDetermination == "Non incremental sensor used")
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Both conditions must hold. For example, the non-incremental method with SinCos stays
        /// collapsed, and only a resolver makes it visible.
        /// </summary>
        public Visibility IsNonIncrementalAlignmentAndResolver
        {
            get
            {
                if (_commutation.InitialAngleDetermination == "Non incremental sensor used" &&
                    _commutation.CommutationSensor == PositionFeedbacks.Resolver)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Hides the whole angle determination section when the model offers no methods. With one
        /// or more entries it is visible.
        /// </summary>
        public Visibility AngleDeterminationVisible
        {
            get
            {
                if (InitialAngleDeterminationValues.Count > 0)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Each of these three visibilities mirrors a CanConfigure flag of the model and does not
        /// depend on the selected method.
        /// </summary>
        public Visibility ProcessTimeVisibility
        {
            get
            {
                if (_commutation.CanConfigureProcessTime == false)
                    return Visibility.Collapsed;
                else
                    return Visibility.Visible;
            }
        }

        public Visibility ProcessCurrentVisibility
        {
            get
            {
                if (_commutation.CanConfigureProcessCurrent == false)
                    return Visibility.Collapsed;
                else
                    return Visibility.Visible;
            }
        }

        public Visibility ProcessToleranceVisibility
        {
            get
            {
                if (_commutation.CanConfigureProcessTolerance == false)
                    return Visibility.Collapsed;
                else
                    return Visibility.Visible;
            }
        }

        /// <summary>
        /// Depends on whether the non-incremental option is offered in the list, not on whether it
        /// is selected. That is the difference from IsNonIncrementalAlignment.
        /// </summary>
        public Visibility InitialRotorAngleVisibility
        {
            get
            {
                if (!_commutation.InitialAngleDeterminationValues.Contains("Non incremental sensor used"))
                    return Visibility.Collapsed;
                else
                    return Visibility.Visible;
            }
        }

        /// <summary>
        /// Visible for the same five sensors that OnCommutationSensorNavigate maps to a
        /// configuration category. Resolver, None and any other value collapse the link.
        /// </summary>
        public Visibility ConfigureSensorVisibility
        {
            get
            {
                switch (_commutation.CommutationSensor)
                {
                    case PositionFeedbacks.DigitalHalls:
                    case PositionFeedbacks.DigitalEncoder:
                    case PositionFeedbacks.AnalogSignal:
                    case PositionFeedbacks.AnalogHalls:
                    case PositionFeedbacks.SinCos:
                        return Visibility.Visible;
                    case PositionFeedbacks.None:
                    case PositionFeedbacks.Resolver:
                    default:
                        return Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// True when the controller exposes the phased-flag object, which is the object
        /// OnResetPhasing writes to.
        /// </summary>
        public bool IsResetPhasingAvailable
        {
            get
            {
                return _myMC.getObjectByIndex(MOTOR_IS_PHASED_INDEX, MOTOR_IS_PHASED_SUBINDEX) == null ? false : true;
            }
        }

        /// <summary>
        /// Summary text of the sensor's own category. Any sensor without a category, including
        /// values not listed here, falls to the shared label group and gets an empty string.
        /// </summary>
        public string CommutationSensorResume
        {
            get
            {
                switch (_commutation.CommutationSensor)
                {
                    case PositionFeedbacks.DigitalEncoder:
                        return CategoryHelper.GetResumeCategoryInfo(Category.DigitalEncoder, _myMC);
                    case PositionFeedbacks.AnalogHalls:
                        return CategoryHelper.GetResumeCategoryInfo(Category.AnalogHalls, _myMC);
                    case PositionFeedbacks.DigitalHalls:
                        return CategoryHelper.GetResumeCategoryInfo(Category.DigitalHalls, _myMC);
                    case PositionFeedbacks.AnalogSignal:
                        return CategoryHelper.GetResumeCategoryInfo(Category.AnalogSignal, _myMC);
                    case PositionFeedbacks.SinCos:
                        return CategoryHelper.GetResumeCategoryInfo(Category.SinCosEncoder, _myMC);
                    default:
                    case PositionFeedbacks.None:
                    case PositionFeedbacks.PWMSignal:
                    case PositionFeedbacks.Sensorless:
                    case PositionFeedbacks.SSIAbsoluteEncoder:
                    case PositionFeedbacks.Panasonic:
                    case PositionFeedbacks.Resolver:
                        return string.Empty;
                }
            }
        }
        /// <summary>
        /// Unit name from the controller's converter. It is not re-raised in UpdateParameterValues,
        /// unlike the converted values.
        /// </summary>
        public string PositionUnits
        {
            get
            {
                return _myMC.UnitsConverter.PositionUnit;
            }
        }

        /// <summary>
        /// Unlike the pass-through properties above, this setter raises its own change plus the
        /// derived RicardoAlignmentSelected, rather than relying only on the model's event.
        /// </summary>
        public string AlignmentMethodDetermination
        {
            get { return _commutation.AlignmentMethodDetermination; }

            set
            {
                _commutation.AlignmentMethodDetermination = value;
                OnPropertyChanged("AlignmentMethodDetermination");
                OnPropertyChanged("RicardoAlignmentSelected");
            }
        }

        /// <summary>
        /// The setter replaces the whole collection and notifies for it, so the view rebinds the
        /// option list.
        /// </summary>
        public ObservableCollection<string> AlignmentMethodDeterminationValues
        {
            get { return _commutation.AlignmentMethodDeterminationValues; }

            set
            {
                _commutation.AlignmentMethodDeterminationValues = value;
                OnPropertyChanged("AlignmentMethodDeterminationValues");
            }
        }

        public Brush AlignmentMethodDeterminationColor
        {
            get
            {
                if (_commutation.AlignmentMethodDetermination != _commutationSynch.AlignmentMethodDetermination)
                {
                    return LayoutValues.ModifiedBrush;
                }
                else
                {
                    return LayoutValues.BaseBrush;
                }
            }
        }

        /// <summary>
        /// The Shaking* setters raise their own change directly. _settings_PropertyChanged may
        /// raise the same name again if the model reports it.
        /// </summary>
        public string ShakingTime
        {
            get
            {
                return _commutation.ShakingTime;
            }

            set
            {
                _commutation.ShakingTime = value;
                OnPropertyChanged("ShakingTime");
            }
        }

        public Brush ShakingTimeColor
        {
            get
            {
                if (_commutation.ShakingTime != _commutationSynch.ShakingTime)
                {
                    return LayoutValues.ModifiedBrush;
                }
                else
                {
                    return LayoutValues.BaseBrush;
                }
            }
        }

        /// <summary>
        /// Kept as text and compared by ordinal string equality in ShakingMaximumVoltageColor.
        /// </summary>
        public string ShakingMaximumVoltage
        {
            get
            {
                return _commutation.ShakingMaximumVoltage;
            }

            set
            {
                _commutation.ShakingMaximumVoltage = value;
                OnPropertyChanged("ShakingMaximumVoltage");
            }
        }

        public Brush ShakingMaximumVoltageColor
        {
            get
            {
                if (_commutation.ShakingMaximumVoltage != _commutationSynch.ShakingMaximumVoltage)
                {
                    return LayoutValues.ModifiedBrush;
                }
                else
                {
                    return LayoutValues.BaseBrush;
                }
            }
        }

        /// <summary>
        /// Exact double comparison drives ShakingFrequencyColor.
        /// </summary>
        public double ShakingFrequency
        {
            get
            {
                return _commutation.ShakingFrequency;
            }

            set
            {
                _commutation.ShakingFrequency = value;
                OnPropertyChanged("ShakingFrequency");
            }
        }

        public Brush ShakingFrequencyColor
        {
            get
            {
                if (_commutation.ShakingFrequency != _commutationSynch.ShakingFrequency)
                {
                    return LayoutValues.ModifiedBrush;
                }
                else
                {
                    return LayoutValues.BaseBrush;
                }
            }
        }

        /// <summary>
        /// Stored in drive units and shown in user units. The getter converts on every read, so a
        /// units change re-raised through UnitsConverter_PropertyChanged updates the displayed
        /// number without touching the stored value.
        /// </summary>
        public double MinimumAngleVariation
        {
            get
            {
                return _myMC.UnitsConverter.GetPositionUserValue(_commutation.MinimumAngleVariation);
            }

            set
            {
                _commutation.MinimumAngleVariation = _myMC.UnitsConverter.GetPositionDriveValue(value);
                OnPropertyChanged("MinimumAngleVariation");
            }
        }

        /// <summary>
        /// Compares raw drive values, so switching display units never marks this field as
        /// modified.
        /// </summary>
        public Brush MinimumAngleVariationColor
        {
            get
            {
                if (_commutation.MinimumAngleVariation != _commutationSynch.MinimumAngleVariation)
                {
                    return LayoutValues.ModifiedBrush;
                }
                else
                {
                    return LayoutValues.BaseBrush;
                }
            }
        }

        #region INavigationAware
        /// <summary>
        /// Accepts every navigation request. Because KeepAlive is false, an instance is still
        /// discarded once the page is left.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// This function is called by the destination partner when the ViewModel is navigated to from another ViewModel.
        /// </summary>
        /// <param name="navigationContext"></param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Without an "ID" parameter nothing is loaded, and _myMC and _commutation keep
            // whatever they held before, which is null on a fresh instance.
            if (navigationContext.Parameters["ID"] != null)
            {
                string name = navigationContext.Parameters["ID"] as string;
                // Records the selected drive name globally before the controller lookup.
                MCManagerClass.Instance.CurrentDriveInfo.Name = name;
                _myMC = MCManagerClass.Instance.getOnlineMCByName(name);
                // Unsubscribing first keeps the handler attached only once if the same controller
                // is navigated to twice.
                _myMC.UnitsConverter.PropertyChanged -= UnitsConverter_PropertyChanged;
                _myMC.UnitsConverter.PropertyChanged += UnitsConverter_PropertyChanged;
                // GetParameters attaches the settings objects, which must happen before the
                // toolbar callbacks can refresh anything.
                GetParameters();
                // The toolbar calls back here after reading or writing parameters, so values,
                // visibilities and colors reflect the new baseline. OnNavigatedFrom clears both
                // delegates.
                Toolbar.Instance.AfterReadParametersDelegate = AfterReadWriteParameters;
                Toolbar.Instance.AfterWriteParametersDelegate = AfterReadWriteParameters;

                // Reloads the commutation models from the dictionary. The second refresh after it
                // makes bindings show the reloaded values, since GetParameters already refreshed
                // once before this step.
                CategoryHelper.UpdateModelsFromDictionaryFromCategory(Category.Commutation, _myMC);
                AfterReadWriteParameters();
            }
        }

        /// <summary>
        /// This function is called by the source partner when the ViewModel is navigated from another ViewModel.
        /// </summary>
        /// <param name="navigationContext"></param>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Only a page that got a controller has anything to write back or unsubscribe.
            if (_myMC != null)
            {
                if (!_myMC.ConnectionLost)
                {
                    // Pushes edited values into the dictionary and updates the tree node's
                    // not-synchronised image. Both steps are skipped when the connection is lost.
                    CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.Commutation, _myMC);
                    Tree.Instance.UpdateNodeNotSyncImageVisibility(CategoryHelper.GetNodeCategoryPath(Category.Commutation, _myMC), _myMC);
                }
                _myMC.UnitsConverter.PropertyChanged -= UnitsConverter_PropertyChanged;
            }

            // Clearing the toolbar delegates stops read and write completions from refreshing a
            // page that is no longer shown.
            Toolbar.Instance.AfterReadParametersDelegate = null;
            Toolbar.Instance.AfterWriteParametersDelegate = null;
            // Runs last so the write-back above still sees the settings objects. It then detaches
            // the handlers and nulls both references.
            ResetLocalModelSettingsVariables();
        }

        /// <summary>
        /// False makes the region remove this view model after it is navigated away from.
        /// </summary>
        public bool KeepAlive { get { return false; } }
        #endregion INavigationAware

        /// <summary>
        /// The order is values, then visibilities, then colors. Each group only raises
        /// PropertyChanged, so bindings re-read the getters against the current models.
        /// </summary>
        private void AfterReadWriteParameters()
        {
            UpdateParameterValues();
            UpdateVisibilities();
            UpdateParameterColors();
        }

        /// <summary>
        /// Handles events from both the editable and the baseline object. Each name is forwarded
        /// along with name plus "Color". For example, a ProcessTime change raises "ProcessTime" and
        /// "ProcessTimeColor", so the highlight follows edits and baseline updates alike.
        /// </summary>
        private void _settings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnPropertyChanged(e.PropertyName);
            OnPropertyChanged(e.PropertyName + "Color");
            // A sensor change alters the warnings, alignment visibilities, icon, configure link
            // and summary, so all of them are re-raised.
            if (e.PropertyName == "CommutationSensor")
            {
                OnPropertyChanged("CommutationSensorWarningVisible");
                OnPropertyChanged("InitialAngleWarningVisible");
                OnPropertyChanged("ResolverWarningVisible");
                OnPropertyChanged("BLDCWarningVisible");
                OnPropertyChanged("IsForcedAlignment");
                OnPropertyChanged("IsInitialRotorKnown");
                OnPropertyChanged("IsNonIncrementalAlignment");
                OnPropertyChanged("IsNonIncrementalAlignmentAndResolver");
                OnPropertyChanged("CommutationSensorImage");
                OnPropertyChanged("ConfigureSensorVisibility");
                OnPropertyChanged("CommutationSensorResume");
            }
            // A method change only affects the warnings and the alignment-specific sections. The
            // sensor icon and summary stay.
            if (e.PropertyName == "InitialAngleDetermination")
            {
                OnPropertyChanged("InitialAngleWarningVisible");
                OnPropertyChanged("ResolverWarningVisible");
                OnPropertyChanged("BLDCWarningVisible");
                OnPropertyChanged("IsForcedAlignment");
                OnPropertyChanged("IsInitialRotorKnown");
                OnPropertyChanged("IsNonIncrementalAlignment");
                OnPropertyChanged("IsNonIncrementalAlignmentAndResolver");
            }
        }

        /// <summary>
        /// Re-raises the values when display units change, which updates converted properties such
        /// as MinimumAngleVariation. Nothing happens while the connection is lost.
        /// </summary>
        private void UnitsConverter_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (_myMC != null)
            {
                if (!_myMC.ConnectionLost)
                {
                    UpdateParameterValues();
                }
            }
        }

        ///<summary> 
        ///Get and Set help Property, Returns MVVM Link Commander 
        ///</summary>
        public ICommand CommutationSensorNavigationCommand { get; set; }

        /// <summary>
        /// Builds a navigation target from the controller's type and object id plus the page of the
        /// sensor's category, then navigates and selects the matching tree node.
        /// </summary>
        public void OnCommutationSensorNavigate(object arg)
        {
            NavigationInfo info = new NavigationInfo
            {
                type = _myMC.NavInfo.type,
                object_id = _myMC.NavInfo.object_id,
            };
            // Sensors without their own configuration page keep the Unknown category as the
            // navigation target.
            MCManager.Models.Category category = MCManager.Models.Category.Unknown;
            switch (_commutation.CommutationSensor)
            {
                case PositionFeedbacks.DigitalEncoder:
                    category = MCManager.Models.Category.DigitalEncoder;
                    break;
                case PositionFeedbacks.AnalogHalls:
                    category = MCManager.Models.Category.AnalogHalls;
                    break;
                case PositionFeedbacks.DigitalHalls:
                    category = MCManager.Models.Category.DigitalHalls;
                    break;
                case PositionFeedbacks.AnalogSignal:
                    category = MCManager.Models.Category.AnalogSignal;
                    break;
                case PositionFeedbacks.SinCos:
                    category = MCManager.Models.Category.SinCosEncoder;
                    break;
                case PositionFeedbacks.None:
                case PositionFeedbacks.PWMSignal:
                case PositionFeedbacks.Sensorless:
                case PositionFeedbacks.SSIAbsoluteEncoder:
                case PositionFeedbacks.Panasonic:
                case PositionFeedbacks.Resolver:
                    break;
            }
            // The page URL comes from the chosen category, so the DigitalEncoder case opens the
            // digital encoder page.
            info.page_url = CategoryHelper.GetPageURIFromCategory(category);
            Tree.Instance.RequestNavigate(info);
            Tree.Instance.SelectNode(MCManager.Models.CategoryHelper.GetNodeCategoryPath(category, _myMC));
        }

        ///<summary> 
        ///Get and Set help Property, Returns MVVM Link Commander 
        ///</summary>
        public ICommand CalibrateReferenceSensorCommand { get; set; }

        /// <summary>
        /// Opens the reference-sensor calibration dialog only when the drive node offers a runnable
        /// test. Any exception, including one from an empty channel list, is reported as an error
        /// rather than thrown.
        /// </summary>
        public void OnCalibrateReferenceSensor(object arg)
        {
            try
            {
                // Looks up the controller's node on the first channel of the device, by node id.
                var test = _myMC.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(_myMC.OnlineInfo.NodeID).CalibrateReferenceSensorTest;
                if (test != null && test.CanTestRun())
                {
                    //First write parameters
                    CategoryHelper.WriteParametersOfCategory(Category.Commutation, _myMC, false, true, true, CategoryHelper.GetFriendlyCategoryInfo(Category.Commutation, _myMC, true));
                    // After writing the commutation parameters, the dictionary is refreshed from
                    // the models before the dialog opens.
                    CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.Commutation, _myMC);
                    //Call config window
                    CalibrateReferenceSensorWindow window = new CalibrateReferenceSensorWindow
                    {
                        Header = "Calibrate reference sensor",
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                        Owner = (ContentControl)Application.Current.MainWindow
                    };
                    // Modal dialog centred on the main window. The handler returns only after it
                    // closes.
                    window.ShowDialog();
                }
                else
                {
                    MCManagerClass.ShowError("Unable to open wizard. The current Drive FW version does not support it.");
                }
            }
            catch (Exception ex)
            {
                MCManagerClass.ShowError("Error on calibrate reference sensor: " + ex.Message);
            }
        }

        ///<summary> 
        ///Get and Set help Property, Returns MVVM Link Commander 
        ///</summary>
        public ICommand CalibrateResolverCommand { get; set; }

        /// <summary>
        /// Opens the resolver commutation calibration dialog when the node's resolver test exists
        /// and can run. Otherwise, or on any exception, it shows an error message.
        /// </summary>
        public void OnCalibrateResolver(object arg)
        {
            try
            {
                // Same node lookup as the reference-sensor calibration, on the first channel and
                // by node id.
                var msgWindow = _myMC.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(_myMC.OnlineInfo.NodeID).ResolverCommutationTest;
                if (msgWindow != null && msgWindow.CanTestRun())
                {
                    var window = new CalibrateResolverCommutationWindow
                    {
                        Owner = (ContentControl)Application.Current.MainWindow,
                        WindowStartupLocation = WindowStartupLocation.CenterScreen
                    };
                    // Gives the modal window its own taskbar entry before it is shown.
                    RadWindowInteropHelper.SetShowInTaskbar(window, true);
                    window.ShowDialog();
                    window.BringToFront();
                }
                else
                {
                    MCManagerClass.ShowError("Unable to open wizard. The current Drive FW version does not support it.");
                }
            }
            catch (Exception ex)
            {
                MCManagerClass.ShowError("Unable to open Resolver commutation calibration window: " + ex.Message);
            }
        }

        ///<summary> 
        ///Get and Set help Property, Returns MVVM Link Commander 
        ///</summary>
        public ICommand ResetPhasingCommand { get; set; }

        /// <summary>
        /// Writes "0" into the phased-flag object through WriteRegister.
        /// </summary>
        public void OnResetPhasing(object arg)
        {
            WriteRegister(MOTOR_IS_PHASED_INDEX, MOTOR_IS_PHASED_SUBINDEX, "0");
        }

        /// <summary>
        /// Detaches the change handler from both settings objects before nulling them, so models
        /// that outlive this page stop calling into it.
        /// </summary>
        private void ResetLocalModelSettingsVariables()
        {
            if(_commutation != null)
            {
                _commutation.PropertyChanged -= _settings_PropertyChanged;
            }
            if(_commutationSynch != null)
            {
                _commutationSynch.PropertyChanged -= _settings_PropertyChanged;
            }
            _commutation = null;
            _commutationSynch = null;
        }

        /// <summary>
        /// Refreshes every value-bearing property and the warnings tied to it. Called after
        /// read/write, after navigation and when units change.
        /// </summary>
        private void UpdateParameterValues()
        {
            OnPropertyChanged("CommutationSensor");
            OnPropertyChanged("CommutationSensorWarningVisible");
            OnPropertyChanged("SupportedPositionFeedbacks");
            OnPropertyChanged("InitialAngleDetermination");
            OnPropertyChanged("InitialAngleWarningVisible");
            OnPropertyChanged("ResolverWarningVisible");
            OnPropertyChanged("BLDCWarningVisible");
            OnPropertyChanged("InitialAngleDeterminationValues");
            OnPropertyChanged("ProcessTime");
            OnPropertyChanged("ProcessCurrent");
            OnPropertyChanged("ProcessTolerance");
            OnPropertyChanged("InitialRotorAngle");
            OnPropertyChanged("IsForcedAlignment");
            OnPropertyChanged("IsInitialRotorKnown");
            OnPropertyChanged("IsNonIncrementalAlignmentAndResolver");
            OnPropertyChanged("IsNonIncrementalAlignment");
            OnPropertyChanged("CommutationSensorImage");
            OnPropertyChanged("InitialAngleWarningImage");
            OnPropertyChanged("CommutationSensorWarningImage");
            OnPropertyChanged("CommutationSensorResume");
            OnPropertyChanged("AlignmentMethodDetermination");
            OnPropertyChanged("RicardoAlignmentSelected");
            OnPropertyChanged("AlignmentMethodDeterminationValues");
            OnPropertyChanged("ShakingTime");
            OnPropertyChanged("ShakingMaximumVoltage");
            OnPropertyChanged("ShakingFrequency");
            OnPropertyChanged("MinimumAngleVariation");
        }

        /// <summary>
        /// Refreshes only the section visibilities that _settings_PropertyChanged does not cover,
        /// such as the ones based on the option list or the CanConfigure flags.
        /// </summary>
        private void UpdateVisibilities()
        {
            OnPropertyChanged("AngleDeterminationVisible");
            OnPropertyChanged("ProcessTimeVisibility");
            OnPropertyChanged("ProcessCurrentVisibility");
            OnPropertyChanged("ProcessToleranceVisibility");
            OnPropertyChanged("InitialRotorAngleVisibility");
            OnPropertyChanged("ConfigureSensorVisibility");
        }

        /// <summary>
        /// Refreshes every Color property, needed after a read or write moves the baseline so
        /// edited and synchronised values compare anew.
        /// </summary>
        private void UpdateParameterColors()
        {
            OnPropertyChanged("CommutationSensorColor");
            OnPropertyChanged("ReferenceSensorColor");
            OnPropertyChanged("InitialAngleDeterminationColor");
            OnPropertyChanged("ProcessTimeColor");
            OnPropertyChanged("ProcessCurrentColor");
            OnPropertyChanged("ProcessToleranceColor");
            OnPropertyChanged("InitialRotorAngleColor");
            OnPropertyChanged("AlignmentMethodDeterminationColor");
            OnPropertyChanged("ShakingTimeColor");
            OnPropertyChanged("ShakingMaximumVoltageColor");
            OnPropertyChanged("ShakingFrequencyColor");
            OnPropertyChanged("MinimumAngleVariationColor");
        }

        /// <summary>
        /// Attaches both settings objects and refreshes the page. On any exception it shows the
        /// message. In that case _commutation may already be set while the baseline object is not.
        /// </summary>
        private void GetParameters()
        {
            try
            {
                //Commutation Settings
                _commutation = _myMC.ConfigHelper.CommutationSettings;
                _commutation.PropertyChanged += _settings_PropertyChanged;
                _commutationSynch = _myMC.ConfigHelperSync.CommutationSettings;
                // Subscribing to the baseline too means the Color properties update when the
                // synchronised values change, not only when the user edits.
                _commutationSynch.PropertyChanged += _settings_PropertyChanged;

                AfterReadWriteParameters();
            }
            catch (Exception ex)
            {
                MCManagerClass.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Sets the object's value, writes it to the drive with confirmation, and then records it
        /// as the controller's network value, in that order.
        /// </summary>
        private void WriteRegister(string index, string subindex, string value)
        {
            MCObject mc = _myMC.getObjectByIndex(index, subindex);
            mc.Value = value;
            _myMC.writeMCObjectToNetworkConfirmed(mc);
            _myMC.setControllerNetworkValue(mc);
        }
    }
}
