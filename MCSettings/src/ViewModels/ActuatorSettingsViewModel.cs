/*
 * Shows one drive's actuator settings for a WPF view: motor type, brake, shunt, and position and
 * velocity feedback. It also sends the user to the page for each of those areas. When Prism
 * navigates here with an "ID" parameter, OnNavigatedTo looks up the online MotionController by
 * that name. GetParameters then takes, for each area, an editable settings object from
 * ConfigHelper and a matching one from ConfigHelperSync, and subscribes _settings_PropertyChanged
 * to all eight. That handler turns model changes into change notifications for the bound value,
 * its Color property, and the visibilities, images and summaries that depend on it; each color
 * compares the editable copy against the sync copy. OnNavigatedFrom writes the values back while
 * the drive is connected, detaches every handler and clears the model fields.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Controls;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using MCManager;
using MCManager.Models;
using MCManager.Models.Enums;
using MCManager.ViewModels;
using MCManager.ViewModels.ViewHelpers;

namespace MCSettings.ViewModels
{
    /// <summary>
    /// Main class for the view model.
    /// </summary>
    public class ActuatorSettingsViewModel : ViewModelBase, INavigationAware, IRegionMemberLifetime
    {
        #region Constructor

        /// <summary>
        /// Constructor method.
        /// </summary>
        public ActuatorSettingsViewModel()
        {
            // The region manager comes from the global service locator, so an IRegionManager must
            // already be registered before this view model is built.
            _regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();

            // All model fields are still null here, so nothing is detached; this puts the view
            // model in the same empty state that OnNavigatedFrom returns it to.
            ResetLocalModelSettingsVariables();

            // Each link command wraps one On...Navigate method with no can-execute delegate, so
            // Prism's DelegateCommand reports every command as always executable.
            MotorNavigationCommand = new DelegateCommand<object>(OnMotorNavigate);
            CommutationNavigationCommand = new DelegateCommand<object>(OnCommutationNavigate);
            BrakeNavigationCommand = new DelegateCommand<object>(OnBrakeNavigate);
            ShuntNavigationCommand = new DelegateCommand<object>(OnShuntNavigate);
            PositionSensorNavigationCommand = new DelegateCommand<object>(OnPositionSensorNavigate);
            VelocitySensorNavigationCommand = new DelegateCommand<object>(OnVelocitySensorNavigate);
        }
        #endregion // Constructor

        #region Header

        public Visibility AreSectionLinksAvailable
        {
            get
            {
                // Collapsed removes the section links from the layout instead of leaving an empty
                // gap, as Hidden would.
                return DocumentationLinks.AreSectionLinksAvailable ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public string HeaderImage
        {
            get
            {
                // The image name goes through the shared converter with null target type,
                // parameter and culture; the "as string" cast gives null if the converter returns
                // anything other than a string.
                return ResourceNames.ImageConverter.Convert(null, null, "actuator_48.png", null) as string;
            }
        }
        #endregion // Header

        #region Motor Configuration

        /// <summary>
        /// Get/Set the motor type.
        /// </summary>
        public MotorTypes MotorType
        {
            // Reads and writes go straight to the editable motor model, and the setter raises
            // nothing itself. The view learns of a change only when the model raises
            // PropertyChanged for "MotorType" and _settings_PropertyChanged forwards it, together
            // with "MotorTypeColor".
            get { return _motor.MotorType; }
            set
            {
                _motor.MotorType = value;
            }
        }

        /// <summary>
        /// List of motor types compatible with the actual drive.
        /// </summary>
        public ObservableCollection<MotorTypes> MotorTypes
        {
            get
            {
                // The list of choices comes from the editable model, not from the sync copy.
                return _motor.MotorTypes;
            }
            set
            {
                _motor.MotorTypes = value;
            }
        }

        /// <summary>
        /// Returns the color which should be used depending on the motor type value and its synchronicity.
        /// </summary>
        public Brush MotorTypeColor
        {
            get
            {
                // Worked case: the sync copy holds one motor type and the user picks another in
                // the editable copy, so Equals is false and ModifiedBrush is returned. Picking the
                // first type again returns BaseBrush. Both models feed the same handler, so a
                // change on either side re-raises this color.
                return !_motorSynch.MotorType.Equals(_motor.MotorType) ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush;
            }
        }
        #endregion // Motor Configuration

        #region Brake Configuration

        /// <summary>
        ///Get/Set if brake is available.
        /// </summary>
        public string IsBrakeAvailable
        {
            // Brake availability is kept as a string picked from IsBrakeAvailableAvailableValues,
            // not as a bool; the setter only forwards to the model, as MotorType does.
            get { return _brake.IsBrakeAvailable; }
            set
            {
                _brake.IsBrakeAvailable = value;
            }
        }

        /// <summary>
        /// Get brake values.
        /// </summary>
        public ObservableCollection<string> IsBrakeAvailableAvailableValues
        {
            get
            {
                return _brake.AvailableValues;
            }
        }

        /// <summary>
        /// Returns the color which should be used depending on the isBrakeAvailable value and its synchronicity.
        /// </summary>
        public Brush IsBrakeAvailableColor
        {
            get
            {
                // String != compares contents, so the brush turns ModifiedBrush only when the two
                // texts differ; two nulls count as equal and give BaseBrush.
                return _brakeSynch.IsBrakeAvailable != _brake.IsBrakeAvailable ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush;
            }
        }

        /// <summary>
        /// Get the visibility of the IsBrakeAvailable item depending on brake module existance and the number of digital outputs.
        /// </summary>
        public Visibility IsBrakeAvailableVisibility
        {
            get
            {
                // All three conditions must hold: a brake module with zero digital outputs still
                // gives Collapsed. Because && short-circuits from the left, IOSettings and
                // DriveCapabilities are read only when the brake model reports the module present,
                // and _myMC must already be set by OnNavigatedTo.
                return (_brake.IsBrakeModuleAvailable && _myMC.ConfigHelper.IOSettings.DigitalOutputs.Count > 0 && _myMC.Node.DriveCapabilities.HasBrake) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        #endregion // Brake Configuration

        #region Shunt Configuration

        /// <summary>
        ///Get/Set if shunt is available.
        /// </summary>
        public string IsShuntAvailable
        {
            // Shunt follows the brake pattern: a string value written to the model, with
            // notification arriving through _settings_PropertyChanged.
            get { return _shunt.IsShuntAvailable; }
            set
            {
                _shunt.IsShuntAvailable = value;
            }
        }

        /// <summary>
        /// Get shunt values.
        /// </summary>
        public ObservableCollection<string> IsShuntAvailableAvailableValues
        {
            get
            {
                return _shunt.AvailableValues;
            }
        }

        /// <summary>
        /// Returns the color which should be used depending on the isShuntAvailable value and its synchronicity.
        /// </summary>
        public Brush IsShuntAvailableColor
        {
            get
            {
                // As with the brake, != compares string contents and treats two nulls as equal,
                // which yields BaseBrush.
                return _shuntSynch.IsShuntAvailable != _shunt.IsShuntAvailable ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush;
            }
        }

        /// <summary>
        /// Get the visibility of the IsShuntAvailable item depending on shunt module existance.
        /// </summary>
        public Visibility IsShuntAvailableVisibility
        {
            get
            {
                // Unlike the brake row, the shunt row depends only on the module flag, with no
                // output count or drive capability check.
                return _shunt.IsShuntModuleAvailable ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        #endregion // Shunt Configuration

        #region Detailed configuration

        /// <summary>
        /// Gets the motors supported by the MotionController.
        /// </summary>
        /// <returns>List of supported motors.</returns>
        public IEnumerable<MotorTypes> SupportedMotorTypesGet()
        {
            // This is an iterator, so its body runs only when a caller enumerates the result.
            // _motor is read at that moment, not at the call, and a null MotorTypes list yields an
            // empty sequence instead of throwing.
            if (_motor.MotorTypes != null)
            {
                foreach (MotorTypes value in _motor.MotorTypes)
                    yield return value;
            }
        }

        /// <summary>
        /// Get the configure brake visibility depending on brake availability.
        /// </summary>
        public Visibility ConfigureBrakeVisibility
        {
            get
            {
                // The brake's AvailableValues are "Automatic" and "Manual": only "Automatic" shows
                // the link. Any other text, or null, hides it.
                return _brake.IsBrakeAvailable == SettingsBrake.sCAvailableTrue ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Get the configure shunt visibility depending on shunt availability.
        /// </summary>
        public Visibility ConfigureShuntVisibility
        {
            get
            {
                // Exact, case-sensitive match against the literal "Yes"; any other text, including
                // null or a different casing, collapses the shunt link.
                return _shunt.IsShuntAvailable == "Yes" ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        #endregion // Detailed configuration

        #region Resume

        public Visibility ConfigureCommutationVisibility
        {
            get
            {
                // Reads the motor type through _myMC.ConfigHelper rather than the _motor field;
                // _settings_PropertyChanged re-raises this property whenever "MotorType" is
                // reported.
                return SettingsMotor.IsBrushless(_myMC.ConfigHelper.MotorSettings.MotorType) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public String MotorResume
        {
            get
            {
                // CategoryHelper builds each summary from the drive for one category. This class
                // raises no change notification for the motor, commutation, brake or shunt
                // summaries, unlike the position and velocity ones.
                return CategoryHelper.GetResumeCategoryInfo(Category.Motor, _myMC);
            }
        }

        public String CommutationResume
        {
            get
            {
                return CategoryHelper.GetResumeCategoryInfo(Category.Commutation, _myMC);
            }
        }

        public String BrakeResume
        {
            get
            {
                return CategoryHelper.GetResumeCategoryInfo(Category.Brake, _myMC);
            }
        }

        public String ShuntResume
        {
            get
            {
                return CategoryHelper.GetResumeCategoryInfo(Category.Shunt, _myMC);
            }
        }

        public String PositionSensorImage
        {
            get
            {
                String resumeImage = string.Empty;
                // DigitalHalls uses the digital encoder image, and its summary and link go to the
                // digital halls category. An unlisted value leaves the empty string here, but falls
                // back to the DigitalEncoder summary below.
                switch (_feedbacks.PositionSensor)
                {
                    // SSIAbsoluteEncoder shares the digital encoder image with DigitalEncoder;
                    // AnalogHalls and AnalogSignal both use the analog sensor image, in separate
                    // cases.
                    case PositionFeedbacks.DigitalEncoder:
                    case PositionFeedbacks.SSIAbsoluteEncoder:
                        resumeImage = ResourceNames.ImageConverter.Convert(null, null, "encoder_digital_24.png", null) as string;
                        break;

                    case PositionFeedbacks.DigitalHalls:
                        resumeImage = ResourceNames.ImageConverter.Convert(null, null, "encoder_digital_24.png", null) as string;
                        break;

                    case PositionFeedbacks.AnalogHalls:
                        resumeImage = ResourceNames.ImageConverter.Convert(null, null, "analog_sensor_24.png", null) as string;
                        break;

                    case PositionFeedbacks.AnalogSignal:
                        resumeImage = ResourceNames.ImageConverter.Convert(null, null, "analog_sensor_24.png", null) as string;
                        break;

                    case PositionFeedbacks.SinCos:
                        resumeImage = ResourceNames.ImageConverter.Convert(null, null, "sincos_24.png", null) as string;
                        break;
                }
                // Returns the empty string for any position sensor the switch does not list.
                return resumeImage;
            }
        }

        public String PositionSensorResume
        {
            get
            {
                String resume = string.Empty;
                // Each listed sensor picks the summary for its own category. SinCos maps to
                // Category.SinCosEncoder, so enum and category names need not match.
                switch (_feedbacks.PositionSensor)
                {
                    case PositionFeedbacks.DigitalEncoder:
                        resume = CategoryHelper.GetResumeCategoryInfo(Category.DigitalEncoder, _myMC);
                        break;

                    case PositionFeedbacks.SSIAbsoluteEncoder:
                        resume = CategoryHelper.GetResumeCategoryInfo(Category.SSIAbsoluteEncoder, _myMC);
                        break;

                    case PositionFeedbacks.DigitalHalls:
                        resume = CategoryHelper.GetResumeCategoryInfo(Category.DigitalHalls, _myMC);
                        break;

                    case PositionFeedbacks.AnalogHalls:
                        resume = CategoryHelper.GetResumeCategoryInfo(Category.AnalogHalls, _myMC);
                        break;

                    case PositionFeedbacks.AnalogSignal:
                        resume = CategoryHelper.GetResumeCategoryInfo(Category.AnalogSignal, _myMC);
                        break;

                    case PositionFeedbacks.SinCos:
                        resume = CategoryHelper.GetResumeCategoryInfo(Category.SinCosEncoder, _myMC);
                        break;

                    default:
                        resume = CategoryHelper.GetResumeCategoryInfo(Category.DigitalEncoder, _myMC);
                        break;
                }
                return resume;
            }
        }

        public String VelocitySensorImage
        {
            get
            {
                String resumeImage = string.Empty;
                // The sensor is read once into a local, so the switch tests a single value.
                VelocityFeedbacks velocitySensor = _feedbacks.VelocitySensor;
                // Every branch, default included, converts the same tachometer image name.
                switch (velocitySensor)
                {
                    case VelocityFeedbacks.DigitalHalls:
                    case VelocityFeedbacks.Tachometer:
                        resumeImage = ResourceNames.ImageConverter.Convert(null, null, "tachometer_24.png", null) as string;
                        break;

                    case VelocityFeedbacks.None:
                    case VelocityFeedbacks.EstimateFromPosition:
                    case VelocityFeedbacks.Sensorless:
                    default:
                        resumeImage = ResourceNames.ImageConverter.Convert(null, null, "tachometer_24.png", null) as string;
                        break;
                }
                return resumeImage;
            }
        }

        public String VelocitySensorResume
        {
            get
            {
                String resume = string.Empty;
                VelocityFeedbacks velocitySensor = _feedbacks.VelocitySensor;
                // Only DigitalHalls and Tachometer have a summary. None, EstimateFromPosition,
                // Sensorless and any unlisted value give an empty string.
                switch (velocitySensor)
                {
                    case VelocityFeedbacks.DigitalHalls:
                        resume = CategoryHelper.GetResumeCategoryInfo(Category.DigitalHalls, _myMC);
                        break;

                    // C# matches a switch on its labels, not on their position, so default placed
                    // with None ahead of Tachometer still catches only values that no other case
                    // lists.
                    case VelocityFeedbacks.None:
                    default:
                        break;

                    case VelocityFeedbacks.Tachometer:
                        resume = CategoryHelper.GetResumeCategoryInfo(Category.AnalogTachometer, _myMC);
                        break;

                    case VelocityFeedbacks.EstimateFromPosition:
                    case VelocityFeedbacks.Sensorless:
                        break;
                }
                return resume;
            }
        }

        /// <summary>
        /// Get/Set the position sensor.
        /// </summary>
        public PositionFeedbacks PositionSensor
        {
            // Read and written on the editable feedbacks model. When the model reports
            // "PositionSensor", _settings_PropertyChanged refreshes the image, the summary, the
            // configure link and three warning visibilities.
            get { return _feedbacks.PositionSensor; }
            set
            {
                _feedbacks.PositionSensor = value;
            }
        }

        /// <summary>
        /// Gets the position sensors supported by the MotionController.
        /// </summary>
        /// <returns>List of supported position sensors.</returns>
        public IEnumerable<PositionFeedbacks> SupportedPositionFeedbacksGet()
        {
            // Same deferred iterator pattern as SupportedMotorTypesGet: a null
            // PositionSensorValues yields an empty sequence.
            if (_feedbacks.PositionSensorValues != null)
            {
                foreach (PositionFeedbacks value in _feedbacks.PositionSensorValues)
                    yield return value;
            }
        }

        /// <summary>
        /// Returns the color which should be used depending on the position sensor value and its synchronicity.
        /// </summary>
        public Brush PositionSensorColor
        {
            get
            {
                // Worked case: editable SinCos against sync DigitalEncoder gives ModifiedBrush;
                // once both hold the same sensor it returns BaseBrush.
                return !_feedbacks.PositionSensor.Equals(_feedbacksSynch.PositionSensor) ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush;
            }
        }

        /// <summary>
        /// Get/Set the velocity sensor.
        /// </summary>
        public VelocityFeedbacks VelocitySensor
        {
            // Velocity sensor follows the same pattern as PositionSensor: written to the editable
            // model and refreshed through the handler.
            get { return _feedbacks.VelocitySensor; }
            set
            {
                _feedbacks.VelocitySensor = value;
            }
        }

        /// <summary>
        /// Gets the velocity sensors supported by the MotionController.
        /// </summary>
        /// <returns>List of supported velocity sensors.</returns>
        public IEnumerable<VelocityFeedbacks> SupportedVelocityFeedbacksGet()
        {
            // Deferred iterator again: nothing is read until enumeration, and a null
            // VelocitySensorValues yields nothing.
            if (_feedbacks.VelocitySensorValues != null)
            {
                foreach (VelocityFeedbacks value in _feedbacks.VelocitySensorValues)
                    yield return value;
            }
        }

        /// <summary>
        /// Returns the color which should be used depending on the velocity sensor value and its synchronicity.
        /// </summary>
        public Brush VelocitySensorColor
        {
            get
            {
                // Compares the editable velocity sensor with the sync copy, in the same way as
                // PositionSensorColor.
                return !_feedbacks.VelocitySensor.Equals(_feedbacksSynch.VelocitySensor) ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush;
            }
        }

        /// <summary>
        /// Get the configure position sensor visibility depending on position sensor type.
        /// </summary>
        public Visibility ConfigurePositionSensorVisibility
        {
            get
            {
                // These six sensors are exactly the six that OnPositionSensorNavigate maps to a
                // real category, so the configure link shows only when navigation has a page other
                // than Category.Unknown.
                switch (_feedbacks.PositionSensor)
                {
                    case PositionFeedbacks.DigitalHalls:
                    case PositionFeedbacks.DigitalEncoder:
                    case PositionFeedbacks.AnalogHalls:
                    case PositionFeedbacks.AnalogSignal:
                    case PositionFeedbacks.SSIAbsoluteEncoder:
                    case PositionFeedbacks.SinCos:
                        return Visibility.Visible;
                    default:
                        return Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Get the configure velocity sensor visibility depending on velocity sensor type.
        /// </summary>
        public Visibility ConfigureVelocitySensorVisibility
        {
            get
            {
                VelocityFeedbacks velocitySensor = _feedbacks.VelocitySensor;
                // Only DigitalHalls and Tachometer, the two sensors OnVelocitySensorNavigate maps
                // to a category, show the link; Sensorless, for example, gives Collapsed.
                return velocitySensor == VelocityFeedbacks.DigitalHalls || velocitySensor == VelocityFeedbacks.Tachometer
                    ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Get the visibility of the velocity sensor warning message area.
        /// </summary>
        public Visibility VelocitySensorWarningVisible
        {
            get
            {
                // Scans the whole Warnings list of the editable config and returns Visible if at
                // least one entry has this content. The list itself is not observed: this property
                // is re-read only when PositionSensor or VelocitySensor changes, or when
                // AfterReadWriteParameters runs.
                return _myMC.ConfigHelper.Warnings.Where(message => message.MessageContent == MessageContent.VelocityFeedbackCannotBeEstimatedFromPosition).Count() > 0 ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Get the warning message.
        /// </summary>
        public String VelocitySensorWarningMessage
        {
            get
            {
                // The text depends only on the fixed message content, never on drive state, so it
                // varies only with localization.
                return MessageContent.VelocityFeedbackCannotBeEstimatedFromPosition.GetLocalizedDescription();
            }
        }

        /// <summary>
        /// Get the correct warning image.
        /// </summary>
        public String VelocitySensorWarningImage
        {
            get
            {
                // The severity image is chosen from the same message content that decides whether
                // this warning area is visible.
                return DriveConfigurationMessage.GetSeverityImageFromMessageContent(MessageContent.VelocityFeedbackCannotBeEstimatedFromPosition);
            }
        }

        /// <summary>
        /// Get the visibility of the position sensor warning message area.
        /// </summary>
        public Visibility PositionSensorWarningVisible
        {
            get
            {
                // Same scan for a different message content; this one is re-raised on MotorType
                // and PositionSensor changes and by UpdateVisibilities.
                return _myMC.ConfigHelper.Warnings.Where(message => message.MessageContent == MessageContent.SimulatedOnlyWorksWithStepper).Count() > 0 ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Get the warning message.
        /// </summary>
        public String PositionSensorWarningMessage
        {
            get
            {
                return MessageContent.SimulatedOnlyWorksWithStepper.GetLocalizedDescription();
            }
        }

        /// <summary>
        /// Get the correct warning image.
        /// </summary>
        public String PositionSensorWarningImage
        {
            get
            {
                return DriveConfigurationMessage.GetSeverityImageFromMessageContent(MessageContent.SimulatedOnlyWorksWithStepper);
            }
        }

        /// <summary>
        /// Get the visibility of the position sensor warning message area for NONE position sensor type.
        /// </summary>
        public Visibility PositionSensorNoneWarningVisible
        {
            get
            {
                // Same scan again, for the stepper recommendation shown when no position sensor is
                // used; it has the same refresh triggers as PositionSensorWarningVisible.
                return _myMC.ConfigHelper.Warnings.Where(message => message.MessageContent == MessageContent.SimulatedRecommendedInsteadOfNoneWhenUsingStepper).Count() > 0 ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Get the warning message for NONE position sensor type.
        /// </summary>
        public String PositionSensorNoneWarningMessage
        {
            get
            {
                return MessageContent.SimulatedRecommendedInsteadOfNoneWhenUsingStepper.GetLocalizedDescription();
            }
        }

        /// <summary>
        /// Get the correct warning image for NONE position sensor type.
        /// </summary>
        public String PositionSensorNoneWarningImage
        {
            get
            {
                return DriveConfigurationMessage.GetSeverityImageFromMessageContent(MessageContent.SimulatedRecommendedInsteadOfNoneWhenUsingStepper);
            }
        }
        #endregion // Resume

        #region INavigationAware and IRegionMemberLifetime members

        /// <summary>
        /// Used to determine if this instance can accept navigation request to given URI.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            //Only one instance of this view.
            return true;
        }

        /// <summary>
        /// On navigated to action.
        /// </summary>
        /// <param name="navigationContext">Navigation info.</param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Only navigations carrying an "ID" parameter load a drive; without one, nothing is
            // looked up or subscribed.
            if (navigationContext.Parameters["ID"] != null)
            {
                String driveName = navigationContext.Parameters["ID"];
                // The name is recorded as the current drive before the lookup.
                MCManagerClass.Instance.CurrentDriveInfo.Name = driveName;

                _myMC = MCManagerClass.Instance.getOnlineMCByName(driveName) as MotionController;
                // Removing the handler before adding it keeps exactly one subscription, even if
                // this instance is navigated to twice with no OnNavigatedFrom in between; removing
                // a handler that is not attached does nothing.
                _myMC.UnitsConverter.PropertyChanged -= UnitsConverter_PropertyChanged;
                _myMC.UnitsConverter.PropertyChanged += UnitsConverter_PropertyChanged;

                // GetParameters fills and subscribes the eight model fields that almost every
                // getter here reads, so it has to run before any refresh.
                GetParameters();

                // Read and write both point at the same refresh, so after either toolbar action
                // all values, visibilities and colors are re-raised. These Toolbar slots hold this
                // view's delegates until OnNavigatedFrom sets them to null.
                Toolbar.Instance.AfterReadParametersDelegate = new AfterReadParametersDelegate(AfterReadWriteParameters);
                Toolbar.Instance.AfterWriteParametersDelegate = new AfterWriteParametersDelegate(AfterReadWriteParameters);

                // AfterReadWriteParameters runs once more after this call, so bindings re-read
                // values as they stand once the actuator category update has finished.
                CategoryHelper.UpdateModelsFromDictionaryFromCategory(Category.Actuator, _myMC);
                AfterReadWriteParameters();
            }
        }

        /// <summary>
        /// On navigated from action.
        /// </summary>
        /// <param name="navigationContext">Navigation info.</param>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Checking _myMC covers leaving the view when it never received an ID and so never
            // loaded a drive.
            if (_myMC != null)
            {
                // With the connection lost, nothing is written to the dictionary or the tree; the
                // unit handler, toolbar delegates and model handlers are still cleared below.
                if (!_myMC.ConnectionLost)
                {
                    CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.Actuator, _myMC);
                    // After the model values are written back, the actuator node in the tree has
                    // its not-synced marker refreshed from the drive.
                    Tree.Instance.UpdateNodeNotSyncImageVisibility(CategoryHelper.GetNodeCategoryPath(Category.Actuator, _myMC), _myMC);
                }
                _myMC.UnitsConverter.PropertyChanged -= UnitsConverter_PropertyChanged;
            }

            // Clearing both delegates stops later toolbar reads or writes from refreshing a view
            // model that is no longer shown.
            Toolbar.Instance.AfterReadParametersDelegate = null;
            Toolbar.Instance.AfterWriteParametersDelegate = null;

            // Detaches all eight model handlers and nulls the model fields; _myMC itself is left
            // set.
            ResetLocalModelSettingsVariables();
        }

        /// <summary>
        /// To destroy instance or not.
        /// </summary>
        public bool KeepAlive
        {
            get
            {
                // Returning false tells Prism's region to remove this view once it is deactivated
                // instead of keeping it for reuse.
                return false;
            }
        }
        #endregion // INavigationAware and IRegionMemberLifetime members

        #region Private methods

        private void AfterReadWriteParameters()
        {
            // Values are raised first, then visibilities, then colors. Each step only raises
            // PropertyChanged, so bindings re-read their getters in that order.
            UpdateParameterValues();
            UpdateVisibilities();
            UpdateParameterColors();
        }

        private void _settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Model property names are forwarded unchanged, so they must match the view model's
            // own names. A model raising "PositionSensor" makes this raise "PositionSensor" and
            // "PositionSensorColor". Because both the editable and sync models are subscribed, a
            // change on either side recolors the field.
            OnPropertyChanged(e.PropertyName);
            OnPropertyChanged(e.PropertyName + "Color");

            if (e.PropertyName == "MotorType")
            {
                // The commutation link and both stepper warnings depend on the motor type, so they
                // are re-raised with it.
                OnPropertyChanged("ConfigureCommutationVisibility");

                OnPropertyChanged("PositionSensorWarningVisible");
                OnPropertyChanged("PositionSensorNoneWarningVisible");
            }

            if (e.PropertyName == "IsBrakeModuleAvailable")
            {
                // The brake row's visibility reads the module flag, so it must be re-evaluated
                // when that flag changes.
                OnPropertyChanged("IsBrakeAvailableVisibility");
            }

            if (e.PropertyName == "IsBrakeAvailable")
            {
                // The configure brake link compares IsBrakeAvailable against
                // SettingsBrake.sCAvailableTrue, so it follows that value.
                OnPropertyChanged("ConfigureBrakeVisibility");
            }

            if (e.PropertyName == "IsShuntModuleAvailable")
            {
                // The shunt row's visibility depends only on this module flag.
                OnPropertyChanged("IsShuntAvailableVisibility");
            }

            if (e.PropertyName == "IsShuntAvailable")
            {
                OnPropertyChanged("ConfigureShuntVisibility");
            }

            if (e.PropertyName == "PositionSensor")
            {
                OnPropertyChanged("PositionSensorImage");
                OnPropertyChanged("PositionSensorResume");
                OnPropertyChanged("ConfigurePositionSensorVisibility");

                // A new position sensor can change the velocity warning as well, so that warning
                // is re-raised here alongside the two position warnings.
                OnPropertyChanged("VelocitySensorWarningVisible");
                OnPropertyChanged("PositionSensorWarningVisible");
                OnPropertyChanged("PositionSensorNoneWarningVisible");
            }

            if (e.PropertyName == "VelocitySensor")
            {
                OnPropertyChanged("VelocitySensorImage");
                OnPropertyChanged("VelocitySensorResume");
                OnPropertyChanged("ConfigureVelocitySensorVisibility");

                // The velocity warning is re-raised here too, so either sensor change makes it
                // re-scan the Warnings list.
                OnPropertyChanged("VelocitySensorWarningVisible");
            }
        }

        private void UnitsConverter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A unit change re-raises only values; colors and visibilities stay as they were.
            // Nothing happens when no drive is loaded or its connection is lost.
            if (_myMC != null)
            {
                if (!_myMC.ConnectionLost)
                {
                    UpdateParameterValues();
                }
            }
        }

        #endregion // Private methods

        #region Navigation
        public ICommand MotorNavigationCommand { get; set; }
        /// <summary>
        /// Method used to navigate to the Motor Settings page for the current MotionController
        /// </summary>
        public void OnMotorNavigate(object arg)
        {
            // Needs _myMC to be set by OnNavigatedTo. The new NavigationInfo copies the drive's
            // type and object_id and supplies only the page URI, here the Motor page.
            var customNavInfo = new NavigationInfo()
            {
                type = _myMC.NavInfo.type,
                object_id = _myMC.NavInfo.object_id,
                page_url = CategoryHelper.GetPageURIFromCategory(Category.Motor)
            };

            // Navigation is requested first and the matching tree node selected afterwards, so the
            // tree highlights the page just opened.
            Tree.Instance.RequestNavigate(customNavInfo);
            Tree.Instance.SelectNode(CategoryHelper.GetNodeCategoryPath(Category.Motor, _myMC));
        }

        public ICommand CommutationNavigationCommand { get; set; }
        /// <summary>
        /// Method used to navigate to the Commutation Settings page for the current MotionController
        /// </summary>
        public void OnCommutationNavigate(object arg)
        {
            // Same pattern as OnMotorNavigate, targeting the Commutation category.
            var customNavInfo = new NavigationInfo()
            {
                type = _myMC.NavInfo.type,
                object_id = _myMC.NavInfo.object_id,
                page_url = CategoryHelper.GetPageURIFromCategory(Category.Commutation)
            };

            Tree.Instance.RequestNavigate(customNavInfo);
            Tree.Instance.SelectNode(CategoryHelper.GetNodeCategoryPath(Category.Commutation, _myMC));
        }

        public ICommand BrakeNavigationCommand { get; set; }
        /// <summary>
        /// Method used to navigate to the Brake Settings page for the current MotionController
        /// </summary>
        public void OnBrakeNavigate(object arg)
        {
            // Same pattern as OnMotorNavigate, targeting the Brake category.
            var customNavInfo = new NavigationInfo()
            {
                type = _myMC.NavInfo.type,
                object_id = _myMC.NavInfo.object_id,
                page_url = CategoryHelper.GetPageURIFromCategory(Category.Brake)
            };

            Tree.Instance.RequestNavigate(customNavInfo);
            Tree.Instance.SelectNode(CategoryHelper.GetNodeCategoryPath(Category.Brake, _myMC));
        }

        public ICommand ShuntNavigationCommand { get; set; }
        /// <summary>
        /// Method used to navigate to the Shunt Settings page for the current MotionController
        /// </summary>
        public void OnShuntNavigate(object arg)
        {
            // Same pattern as OnMotorNavigate, targeting the Shunt category.
            var customNavInfo = new NavigationInfo()
            {
                type = _myMC.NavInfo.type,
                object_id = _myMC.NavInfo.object_id,
                page_url = CategoryHelper.GetPageURIFromCategory(Category.Shunt)
            };

            Tree.Instance.RequestNavigate(customNavInfo);
            Tree.Instance.SelectNode(CategoryHelper.GetNodeCategoryPath(Category.Shunt, _myMC));
        }

        public ICommand PositionSensorNavigationCommand { get; set; }
        /// <summary>
        /// Method used to navigate to the selected position Settings page for the current MotionController
        /// </summary>
        public void OnPositionSensorNavigate(object arg)
        {
            // page_url is left out here and filled in after the switch picks the category.
            var customNavInfo = new NavigationInfo()
            {
                type = _myMC.NavInfo.type,
                object_id = _myMC.NavInfo.object_id
            };
            // An unlisted sensor leaves Category.Unknown, and its page URI and tree path are then
            // whatever CategoryHelper returns for Unknown.
            Category positionSensorPage = Category.Unknown;
            switch (_feedbacks.PositionSensor)
            {
                case PositionFeedbacks.DigitalEncoder:
                    positionSensorPage = Category.DigitalEncoder;
                    break;

                case PositionFeedbacks.SSIAbsoluteEncoder:
                    positionSensorPage = Category.SSIAbsoluteEncoder;
                    break;

                case PositionFeedbacks.DigitalHalls:
                    positionSensorPage = Category.DigitalHalls;
                    break;

                case PositionFeedbacks.AnalogHalls:
                    positionSensorPage = Category.AnalogHalls;
                    break;

                case PositionFeedbacks.AnalogSignal:
                    positionSensorPage = Category.AnalogSignal;
                    break;

                case PositionFeedbacks.SinCos:
                    positionSensorPage = Category.SinCosEncoder;
                    break;
            }
            // Worked case: a SinCos sensor gives Category.SinCosEncoder, and the URI comes from
            // that category.
            customNavInfo.page_url = CategoryHelper.GetPageURIFromCategory(positionSensorPage);

            Tree.Instance.RequestNavigate(customNavInfo);
            // The page URI and the tree path come from the same category, so the opened page and
            // the selected node stay matched.
            Tree.Instance.SelectNode(CategoryHelper.GetNodeCategoryPath(positionSensorPage, _myMC));
        }

        public ICommand VelocitySensorNavigationCommand { get; set; }
        /// <summary>
        /// Method used to navigate to the selected velocity Settings page for the current MotionController
        /// </summary>
        public void OnVelocitySensorNavigate(object arg)
        {
            var customNavInfo = new NavigationInfo()
            {
                type = _myMC.NavInfo.type,
                object_id = _myMC.NavInfo.object_id
            };
            // None, EstimateFromPosition, Sensorless and unlisted values navigate with
            // Category.Unknown. The configure link
            // for them is collapsed by ConfigureVelocitySensorVisibility.
            Category velocitySensorPage = Category.Unknown;
            // The sensor is read once into a local, so the switch and the resulting page use a
            // single value.
            VelocityFeedbacks velocitySensor = _feedbacks.VelocitySensor;
            switch (velocitySensor)
            {
                case VelocityFeedbacks.DigitalHalls:
                    velocitySensorPage = Category.DigitalHalls;
                    break;

                case VelocityFeedbacks.None:
                default:
                    break;

                case VelocityFeedbacks.Tachometer:
                    velocitySensorPage = Category.AnalogTachometer;
                    break;

                case VelocityFeedbacks.EstimateFromPosition:
                case VelocityFeedbacks.Sensorless:
                    break;
            }
            // Worked case: a Tachometer sensor gives Category.AnalogTachometer, and its URI is
            // requested below.
            customNavInfo.page_url = CategoryHelper.GetPageURIFromCategory(velocitySensorPage);

            Tree.Instance.RequestNavigate(customNavInfo);
            // Like the position case, the tree path uses the same category as the URI.
            Tree.Instance.SelectNode(CategoryHelper.GetNodeCategoryPath(velocitySensorPage, _myMC));
        }

        #endregion // Navigation

        #region Helper methods

        /// <summary>
        /// Reset Model Settings variables.
        /// </summary>
        private void ResetLocalModelSettingsVariables()
        {
            // Each handler is detached while the field still holds its model; once the field is
            // nulled, there is no reference left to detach from.
            if (_motor != null)
                _motor.PropertyChanged -= _settings_PropertyChanged;

            if (_motorSynch != null)
                _motorSynch.PropertyChanged -= _settings_PropertyChanged;

            // The null checks let this run from the constructor, when nothing was assigned, and
            // again after every navigation away.
            _motor = null;
            _motorSynch = null;

            if (_brake != null)
                _brake.PropertyChanged -= _settings_PropertyChanged;

            if (_brakeSynch != null)
                _brakeSynch.PropertyChanged -= _settings_PropertyChanged;

            _brake = null;
            _brakeSynch = null;


            if (_shunt != null)
                _shunt.PropertyChanged -= _settings_PropertyChanged;

            if (_shuntSynch != null)
                _shuntSynch.PropertyChanged -= _settings_PropertyChanged;

            _shunt = null;
            _shuntSynch = null;

            // The feedbacks pair is detached like the others; editable and sync copies each had
            // their own subscription.
            if (_feedbacks != null)
                _feedbacks.PropertyChanged -= _settings_PropertyChanged;

            if (_feedbacksSynch != null)
                _feedbacksSynch.PropertyChanged -= _settings_PropertyChanged;

            _feedbacks = null;
            _feedbacksSynch = null;
        }

        /// <summary>
        /// Update parameter values.
        /// </summary>
        private void UpdateParameterValues()
        {
            // Raises the bound value properties together with their images, summaries and the
            // velocity warning text and image.
            OnPropertyChanged("SupportedMotorTypes");
            OnPropertyChanged("MotorType");
            OnPropertyChanged("MotorTypes");

            OnPropertyChanged("IsBrakeAvailable");
            OnPropertyChanged("IsBrakeAvailableAvailableValues");

            OnPropertyChanged("MotorType");

            OnPropertyChanged("IsBrakeAvailable");

            OnPropertyChanged("IsShuntAvailable");
            OnPropertyChanged("IsShuntAvailableAvailableValues");

            OnPropertyChanged("PositionSensor");
            OnPropertyChanged("SupportedPositionFeedbacks");
            OnPropertyChanged("VelocitySensor");
            OnPropertyChanged("SupportedVelocityFeedbacks");

            OnPropertyChanged("PositionSensorImage");
            OnPropertyChanged("PositionSensorResume");

            OnPropertyChanged("VelocitySensorImage");
            OnPropertyChanged("VelocitySensorResume");

            OnPropertyChanged("VelocitySensorWarningMessage");
            OnPropertyChanged("VelocitySensorWarningImage");
        }

        /// <summary>
        /// Update visibilities.
        /// </summary>
        private void UpdateVisibilities()
        {
            // Raises every configure link, row visibility and warning area that depends on model
            // values or on the Warnings list.
            OnPropertyChanged("ConfigureCommutationVisibility");

            OnPropertyChanged("IsBrakeAvailableVisibility");
            OnPropertyChanged("ConfigureBrakeVisibility");

            OnPropertyChanged("IsShuntAvailableVisibility");
            OnPropertyChanged("ConfigureShuntVisibility");

            OnPropertyChanged("ConfigurePositionSensorVisibility");
            OnPropertyChanged("ConfigureVelocitySensorVisibility");

            OnPropertyChanged("VelocitySensorWarningVisible");

            OnPropertyChanged("PositionSensorWarningVisible");
            OnPropertyChanged("PositionSensorNoneWarningVisible");
        }

        /// <summary>
        /// Update parameter colors.
        /// </summary>
        private void UpdateParameterColors()
        {
            // Raises the five Color properties; each getter then re-compares its editable and sync
            // values.
            OnPropertyChanged("MotorTypeColor");

            OnPropertyChanged("IsBrakeAvailableColor");
            OnPropertyChanged("IsShuntAvailableColor");

            OnPropertyChanged("PositionSensorColor");
            OnPropertyChanged("VelocitySensorColor");
        }

        /// <summary>
        /// Get all parameters.
        /// </summary>
        private void GetParameters()
        {
            try
            {
                // Each area takes its editable object from ConfigHelper and its sync object from
                // ConfigHelperSync, and both are subscribed, so the color comparisons follow
                // changes on either side.
                _motor = _myMC.ConfigHelper.MotorSettings;
                _motor.PropertyChanged += _settings_PropertyChanged;

                _motorSynch = _myMC.ConfigHelperSync.MotorSettings;
                _motorSynch.PropertyChanged += _settings_PropertyChanged;


                _brake = _myMC.ConfigHelper.BrakeSettings;
                _brake.PropertyChanged += _settings_PropertyChanged;

                _brakeSynch = _myMC.ConfigHelperSync.BrakeSettings;
                _brakeSynch.PropertyChanged += _settings_PropertyChanged;


                _shunt = _myMC.ConfigHelper.ShuntSettings;
                _shunt.PropertyChanged += _settings_PropertyChanged;

                _shuntSynch = _myMC.ConfigHelperSync.ShuntSettings;
                _shuntSynch.PropertyChanged += _settings_PropertyChanged;


                _feedbacks = _myMC.ConfigHelper.FeedbacksSettings;
                _feedbacks.PropertyChanged += _settings_PropertyChanged;

                _feedbacksSynch = _myMC.ConfigHelperSync.FeedbacksSettings;
                _feedbacksSynch.PropertyChanged += _settings_PropertyChanged;

                // The refresh comes last, after all eight fields are set, so bindings read the
                // newly assigned models.
                AfterReadWriteParameters();
            }
            catch (System.Exception ex)
            {
                // Errors are shown to the user and not rethrown. Fields assigned before the
                // failure keep their object and subscription; those after it stay as they were.
                MCManagerClass.ShowError(ex.Message);
            }
        }

        #endregion // Helper methods

        #region Local Variables
        /// <summary>
        /// The drive being shown; set in OnNavigatedTo and not cleared by
        /// ResetLocalModelSettingsVariables.
        /// </summary>
        private MotionController _myMC;
        /// <summary>
        /// Editable motor settings from ConfigHelper; the sync copy below supplies the reference
        /// value for MotorTypeColor.
        /// </summary>
        private SettingsMotor _motor;
        private SettingsMotor _motorSynch;
        /// <summary>
        /// Editable and sync brake settings; IsBrakeAvailableColor compares their IsBrakeAvailable
        /// strings.
        /// </summary>
        private SettingsBrake _brake;
        private SettingsBrake _brakeSynch;
        /// <summary>
        /// Editable and sync shunt settings; IsShuntAvailableColor compares their IsShuntAvailable
        /// strings.
        /// </summary>
        private SettingsShunt _shunt;
        private SettingsShunt _shuntSynch;
        /// <summary>
        /// Editable and sync feedback settings holding both sensors; the position and velocity
        /// color getters compare them.
        /// </summary>
        private SettingsFeedbacks _feedbacks;
        private SettingsFeedbacks _feedbacksSynch;
        readonly IRegionManager _regionManager;
        #endregion // Local Variables
    }
}
