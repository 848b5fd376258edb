/*
 * Backs a WPF settings page for a motion controller's system protection limits: maximum current,
 * software and hardware DC voltage bounds, and temperature bounds. When the page is navigated to
 * with an "ID" parameter, it looks up the online controller by name and binds to two
 * SettingsSystemProtections instances: the editable one from ConfigHelper and the one from
 * ConfigHelperSync. It forwards their change events and the unit converter's changes as WPF
 * notifications. Getters and setters convert voltage and temperature between user and drive units,
 * and the Color properties compare the two instances to mark edited values. Leaving the page
 * writes the category back, clears the toolbar callbacks, and drops the model references.
 */
using MCManager;
using MCManager.Models;
using MCManager.ViewModels.ViewHelpers;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace MCSettings.ViewModels
{
    /// <summary>
    /// Prism region view model; KeepAlive returning false lets the region discard the instance once
    /// it is deactivated, so each visit rebinds through OnNavigatedTo.
    /// </summary>
    public class SystemProtectionsSettingsViewModel : ViewModelBase, INavigationAware, IRegionMemberLifetime
    {
        #region Manager
        IRegionManager _regionManager;
        public SystemProtectionsSettingsViewModel()
        {
            _regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            // Both settings fields are already null here, so this only sets the starting state;
            // every property that reads _myMC or _systemProtections needs OnNavigatedTo to have
            // run with an ID first.
            ResetLocalModelSettingsVariables();
            MotorNavigationCommand = new DelegateCommand<object>(OnMotorNavigate);
        }
        #endregion

        #region UIStrings
        #region General
        public Visibility AreSectionLinksAvailable
        {
            get
            {
                // Maps the shared DocumentationLinks flag to a Visibility so the view can bind to
                // it without a converter.
                if (!DocumentationLinks.AreSectionLinksAvailable) return Visibility.Collapsed;
                else return Visibility.Visible;
            }
        }

        /// <summary>
        /// Passes the image file name as the converter parameter; the "as" cast yields null if the
        /// converter returns anything other than a string.
        /// </summary>
        public string HeaderImage { get => ResourceNames.ImageConverter.Convert(null, null, "system_protections_48.png", null) as string; }
        #endregion

        #region Motor Current
        public string MotorImage { get => ResourceNames.ImageConverter.Convert(null, null, "motor_24.png", null) as string; }
        public string MaxCurrentWarningMessage
        {
            get
            {
                // Returns an empty string when neither current warning is present in
                // ConfigHelper.Warnings.
                var text = string.Empty;
                // The rated current warning wins over the motor peak current warning when
                // both are present, so only one message shows at a time.
                if (_myMC.ConfigHelper.Warnings.Where(message => message.MessageContent == MessageContent.MaxSystemCurrentIsBelowMotorRatedCurrent).Count() > 0)
                {
                    text = MessageContent.MaxSystemCurrentIsBelowMotorRatedCurrent.GetLocalizedDescription();
                }
                else if (_myMC.ConfigHelper.Warnings.Where(message => message.MessageContent == MessageContent.MaxSystemCurrentIsBelowMotorPeakCurrent).Count() > 0)
                {
                    text = MessageContent.MaxSystemCurrentIsBelowMotorPeakCurrent.GetLocalizedDescription();
                }
                return text;
            }
        }
        public string MaxCurrentWarningImage
        {
            get
            {
                // When no rated-current warning exists, this falls back to the peak-current
                // severity image even if that warning is absent too; MaxCurrentWarningVisible
                // decides whether the image is shown at all.
                var image = string.Empty;
                if (_myMC.ConfigHelper.Warnings.Where(message => message.MessageContent == MessageContent.MaxSystemCurrentIsBelowMotorRatedCurrent).Count() > 0)
                {
                    image = DriveConfigurationMessage.GetSeverityImageFromMessageContent(MessageContent.MaxSystemCurrentIsBelowMotorRatedCurrent);
                }
                else { image = DriveConfigurationMessage.GetSeverityImageFromMessageContent(MessageContent.MaxSystemCurrentIsBelowMotorPeakCurrent); }
                return image;
            }
        }
        public Visibility MaxCurrentWarningVisible
        {
            get
            {
                // Visible when either current warning is present, matching the two cases
                // MaxCurrentWarningMessage can report.
                if (_myMC.ConfigHelper.Warnings.Where(message => message.MessageContent == MessageContent.MaxSystemCurrentIsBelowMotorRatedCurrent).Count() > 0 ||
                   _myMC.ConfigHelper.Warnings.Where(message => message.MessageContent == MessageContent.MaxSystemCurrentIsBelowMotorPeakCurrent).Count() > 0)
                {
                    return Visibility.Visible;
                }
                else return Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Read-only values taken straight from the models with no unit conversion, unlike the
        /// voltage and temperature values below.
        /// </summary>
        public double MaximumHWPeakCurrent { get => _systemProtections.MaximumHWPeakCurrent;  }
        public string PeakCurrentText { get => _myMC.ConfigHelper.MotorSettings.PeakCurrentText.ToLowerInvariant(); }
        public string MotorRatedCurrentText { get => _myMC.ConfigHelper.MotorSettings.MotorRatedCurrentText.ToLowerInvariant(); }
        public double PeakCurrent { get => _myMC.ConfigHelper.MotorSettings.PeakCurrent; }
        public UInt32 MotorRatedCurrent { get => _myMC.ConfigHelper.MotorSettings.MotorRatedCurrent; }
        public double MaxCurrent 
        { 
            get => _systemProtections.MaxCurrent; 
            // Sends the entered value through drive units and back, both relative to the motor
            // rated current, so the stored value is one the drive can represent. Unlike the
            // voltage setters, it raises no notification itself; the view hears of the change only
            // through _settings_PropertyChanged if the model reports it.
            set
            {
                // Despite its name, driveValue still holds the user-unit value passed to the
                // setter; only roundedDriveValue is in drive units.
                double driveValue = value;
                double userValue = 0;
                double roundedDriveValue = 0;
                roundedDriveValue = SettingsSystemProtections.GetCurrentDriveValue(_myMC.ConfigHelper.MotorSettings.MotorRatedCurrent, driveValue);

                userValue = SettingsSystemProtections.GetCurrentUserValue(_myMC.ConfigHelper.MotorSettings.MotorRatedCurrent, roundedDriveValue);
                _systemProtections.MaxCurrent = userValue;
            }
        }
        public System.Windows.Media.Brush MaxCurrentColor
        {
            get
            {
                // Exact double comparison against the synchronized copy, so any difference left by
                // rounding also counts as modified.
                if (_systemProtections.MaxCurrent != _systemProtectionsSynch.MaxCurrent) return LayoutValues.ModifiedBrush;
                return LayoutValues.BaseBrush;
            }
        }
        #endregion

        #region DC Voltage
        /// <summary>
        /// Hardware limits are display-only: they are stored in drive units and converted to user
        /// units on every read, so a units change only needs a fresh notification.
        /// </summary>
        public double MinimumHWVoltage { get => SettingsSystemProtections.GetVoltageUserValue(_systemProtections.MinimumHWVoltage); }
        public double MaximumHWVoltage { get => SettingsSystemProtections.GetVoltageUserValue(_systemProtections.MaximumHWVoltage); }
        /// <summary>
        /// The setter stores the drive-unit value and notifies itself; if the model also raises
        /// PropertyChanged, _settings_PropertyChanged sends the same name again along with its
        /// Color name.
        /// </summary>
        public double MinimumSWVoltage { get => SettingsSystemProtections.GetVoltageUserValue(_systemProtections.MinimumSWVoltage); set { _systemProtections.MinimumSWVoltage = SettingsSystemProtections.GetVoltageDriveValue(value); OnPropertyChanged(nameof(MinimumSWVoltage)); } }
        public double MaximumSWVoltage { get => SettingsSystemProtections.GetVoltageUserValue(_systemProtections.MaximumSWVoltage); set { _systemProtections.MaximumSWVoltage = SettingsSystemProtections.GetVoltageDriveValue(value); OnPropertyChanged(nameof(MaximumSWVoltage)); } }
        public System.Windows.Media.Brush MinimumSWVoltageColor 
        {
            get
            {
                if (_systemProtections.MinimumSWVoltage != _systemProtectionsSynch.MinimumSWVoltage) return LayoutValues.ModifiedBrush;
                return LayoutValues.BaseBrush;
            }
        }
        public System.Windows.Media.Brush MaximumSWVoltageColor
        {
            get
            {
                if (_systemProtections.MaximumSWVoltage != _systemProtectionsSynch.MaximumSWVoltage) return LayoutValues.ModifiedBrush;
                return LayoutValues.BaseBrush;
            }
        }
        public string MinVoltageWarningMessage
        {
            get
            {
                var text = string.Empty;
                // Returns empty text when the warning is absent. The max-voltage and temperature
                // message properties always return their localized text and rely on their Visible
                // property to hide it.
                if (_myMC.ConfigHelper.Warnings.Where(message => message.MessageContent == MessageContent.MinVoltageProtectionsOutOfHWLimits).Count() > 0)
                {
                    text = MessageContent.MinVoltageProtectionsOutOfHWLimits.GetLocalizedDescription();
                }
                return text;
            }
        }
        /// <summary>
        /// Always returns the severity image, whether or not the warning is present;
        /// MinVoltageWarningVisible gates its display.
        /// </summary>
        public string MinVoltageWarningImage { get => DriveConfigurationMessage.GetSeverityImageFromMessageContent(MessageContent.MinVoltageProtectionsOutOfHWLimits); }
        public Visibility MinVoltageWarningVisible
        {
            get
            {
                if (_myMC.ConfigHelper.Warnings.Where(message => message.MessageContent == MessageContent.MinVoltageProtectionsOutOfHWLimits).Count() > 0)
                {
                    return Visibility.Visible;
                }
                else return Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Unlike MinVoltageWarningMessage, this returns the text even when the warning is absent.
        /// </summary>
        public string MaxVoltageWarningMessage { get => MessageContent.MaxVoltageProtectionsOutOfHWLimits.GetLocalizedDescription(); }
        public string MaxVoltageWarningImage { get => DriveConfigurationMessage.GetSeverityImageFromMessageContent(MessageContent.MaxVoltageProtectionsOutOfHWLimits);  }
        public Visibility MaxVoltageWarningVisible
        {
            get
            {
                // Each Visible getter scans ConfigHelper.Warnings again, so it reflects the list
                // at the moment the view re-reads it, which happens after UpdateVisibilities or a
                // forwarded change.
                if (_myMC.ConfigHelper.Warnings.Where(message => message.MessageContent == MessageContent.MaxVoltageProtectionsOutOfHWLimits).Count() > 0)
                {
                    return Visibility.Visible;
                }
                else return Visibility.Collapsed;
            }
        }
        #endregion

        #region Temperature
        /// <summary>
        /// Same pattern as the voltage section: models hold drive units and these getters and
        /// setters convert on each access.
        /// </summary>
        public double MinimumHWTemperature { get => SettingsSystemProtections.GetTemperatureUserValue(_systemProtections.MinimumHWTemperature); }
        public double MaximumHWTemperature { get => SettingsSystemProtections.GetTemperatureUserValue(_systemProtections.MaximumHWTemperature); }
        public double MinimumSWTemperature { get => SettingsSystemProtections.GetTemperatureUserValue(_systemProtections.MinimumSWTemperature); set { _systemProtections.MinimumSWTemperature = SettingsSystemProtections.GetTemperatureDriveValue(value); OnPropertyChanged(nameof(MinimumSWTemperature)); } }
        public double MaximumSWTemperature { get => SettingsSystemProtections.GetTemperatureUserValue(_systemProtections.MaximumSWTemperature); set { _systemProtections.MaximumSWTemperature = SettingsSystemProtections.GetTemperatureDriveValue(value); OnPropertyChanged(nameof(MaximumSWTemperature)); } }
        public System.Windows.Media.Brush MinimumSWTemperatureColor
        {
            get
            {
                if (_systemProtections.MinimumSWTemperature != _systemProtectionsSynch.MinimumSWTemperature) return LayoutValues.ModifiedBrush;
                return LayoutValues.BaseBrush;
            }
        }
        public System.Windows.Media.Brush MaximumSWTemperatureColor
        {
            get
            {
                if (_systemProtections.MaximumSWTemperature != _systemProtectionsSynch.MaximumSWTemperature) return LayoutValues.ModifiedBrush;
                return LayoutValues.BaseBrush;
            }
        }
        /// <summary>
        /// Both temperature messages are fixed localized strings; only the matching Visible
        /// property depends on the warnings list.
        /// </summary>
        public string MinTemperatureWarningMessage { get => MessageContent.MinTemperatureProtectionsOutOfHWLimits.GetLocalizedDescription(); }
        public string MinTemperatureWarningImage { get => DriveConfigurationMessage.GetSeverityImageFromMessageContent(MessageContent.MinTemperatureProtectionsOutOfHWLimits); }
        public Visibility MinTemperatureWarningVisible
        {
            get
            {
                if (_myMC.ConfigHelper.Warnings.Where(message => message.MessageContent == MessageContent.MinTemperatureProtectionsOutOfHWLimits).Count() > 0)
                {
                    return Visibility.Visible;
                }
                else return Visibility.Collapsed;
            }
        }
        public string MaxTemperatureWarningMessage { get => MessageContent.MaxTemperatureProtectionsOutOfHWLimits.GetLocalizedDescription(); }
        public string MaxTemperatureWarningImage { get => DriveConfigurationMessage.GetSeverityImageFromMessageContent(MessageContent.MaxTemperatureProtectionsOutOfHWLimits); }
        public Visibility MaxTemperatureWarningVisible
        {
            get
            {
                if (_myMC.ConfigHelper.Warnings.Where(message => message.MessageContent == MessageContent.MaxTemperatureProtectionsOutOfHWLimits).Count() > 0)
                {
                    return Visibility.Visible;
                }
                else return Visibility.Collapsed;
            }
        }
        #endregion

        #region Goto
        /// <summary>
        /// Summary text for the Motor category of the current controller, re-read whenever the view
        /// queries it.
        /// </summary>
        public string MotorResume { get => CategoryHelper.GetResumeCategoryInfo(Category.Motor, _myMC); }
        public ICommand MotorNavigationCommand { get; set; }
        public void OnMotorNavigate(object arg)
        {
            // Keeps the current controller's navigation type and object id and replaces only the
            // page URL with the Motor page, so the same controller stays selected.
            var navInfo = new NavigationInfo() { type = _myMC.NavInfo.type, object_id = _myMC.NavInfo.object_id, page_url = CategoryHelper.GetPageURIFromCategory(Category.Motor) };
            Tree.Instance.RequestNavigate(navInfo);
            // Selects the Motor node after navigating so the tree shows the page that is now
            // displayed.
            Tree.Instance.SelectNode(CategoryHelper.GetNodeCategoryPath(Category.Motor, this._myMC));
        }
        #endregion
        #endregion

        #region LocalVariables

        /// <summary>
        /// Set only in OnNavigatedTo; it stays null if the page is reached without an "ID"
        /// parameter.
        /// </summary>
        MotionController _myMC;
        /// <summary>
        /// Editable settings bound to the view; the Color getters compare them with
        /// _systemProtectionsSynch.
        /// </summary>
        SettingsSystemProtections _systemProtections;
        SettingsSystemProtections _systemProtectionsSynch;

        #endregion

        #region INavigationAware Members
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true makes Prism reuse an existing instance for any navigation to this
            // view.
            return true;
        }
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Without an ID nothing is bound, and the fields stay null.
            if (navigationContext.Parameters["ID"] != null)
            {
                var driveName = navigationContext.Parameters["ID"];
                MCManagerClass.Instance.CurrentDriveInfo.Name = driveName;
                _myMC = MCManagerClass.Instance.getOnlineMCByName(driveName);

                // Removing the handler before adding it keeps one subscription when the page is
                // navigated to again for the same controller.
                _myMC.UnitsConverter.PropertyChanged -= UnitsConverter_PropertyChanged;
                _myMC.UnitsConverter.PropertyChanged += UnitsConverter_PropertyChanged;

                // Subscribes to both settings instances; it must run before the dictionary update
                // below so the models' change events reach this view model.
                GetParameters();

                // Toolbar reads and writes call back here to refresh values, visibilities and
                // colors; OnNavigatedFrom clears these delegates.
                Toolbar.Instance.AfterReadParametersDelegate = AfterReadWriteParameters;
                Toolbar.Instance.AfterWriteParametersDelegate = AfterReadWriteParameters;

                // Loads the SystemProtections category into the models and then refreshes every
                // binding, because GetParameters already refreshed them once before this update.
                CategoryHelper.UpdateModelsFromDictionaryFromCategory(Category.SystemProtections, _myMC);
                AfterReadWriteParameters();
            }
        }
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // _myMC is null if the page was shown without an ID, so there is nothing to write back
            // or unsubscribe.
            if (_myMC != null)
            {
                // With the connection lost, the edited values are not copied back into the
                // dictionary and the tree's not-synchronized marker is left unchanged.
                if (!_myMC.ConnectionLost)
                {
                    CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.SystemProtections, _myMC);
                    Tree.Instance.UpdateNodeNotSyncImageVisibility(CategoryHelper.GetNodeCategoryPath(Category.SystemProtections, _myMC), _myMC);
                }
                _myMC.UnitsConverter.PropertyChanged -= UnitsConverter_PropertyChanged;
            }

            // Cleared so toolbar reads and writes no longer refresh a page that is being
            // discarded.
            Toolbar.Instance.AfterReadParametersDelegate = null;
            Toolbar.Instance.AfterWriteParametersDelegate = null;
            // Detaches from both settings instances; _myMC itself is not reset here.
            ResetLocalModelSettingsVariables();
        }
        public bool KeepAlive { get { return false; } }
        #endregion

        #region Event handlers
        private void AfterReadWriteParameters()
        {
            // Values first, then visibilities, then colors; every step only raises notifications,
            // so the order affects only the sequence of refreshes.
            UpdateParameterValues();
            UpdateVisibilities();
            UpdateParameterColors();
        }
        /// <summary>
        /// Handles changes from both the edited and the synchronized instance, because either one
        /// changing can alter the Color comparison.
        /// </summary>
        private void _settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(e.PropertyName);
            // Relies on the Color properties being named after their value property plus "Color",
            // e.g. MaximumSWVoltage gives MaximumSWVoltageColor; a name with no such property,
            // such as MaximumHWVoltage, produces a notification no binding listens to.
            OnPropertyChanged(e.PropertyName + "Color");

            // Only these five editable values refresh their warning properties here; the warnings
            // themselves come from ConfigHelper.Warnings as it stands when the getters run.
            if (e.PropertyName == nameof(MaxCurrent))
            {
                OnPropertyChanged(nameof(MaxCurrentWarningImage));
                OnPropertyChanged(nameof(MaxCurrentWarningMessage));
                OnPropertyChanged(nameof(MaxCurrentWarningVisible));
            }
            else if (e.PropertyName == nameof(MaximumSWVoltage))
            {
                OnPropertyChanged(nameof(MaxVoltageWarningImage));
                OnPropertyChanged(nameof(MaxVoltageWarningMessage));
                OnPropertyChanged(nameof(MaxVoltageWarningVisible));
            }
            else if (e.PropertyName == nameof(MinimumSWVoltage))
            {
                OnPropertyChanged(nameof(MinVoltageWarningImage));
                OnPropertyChanged(nameof(MinVoltageWarningMessage));
                OnPropertyChanged(nameof(MinVoltageWarningVisible));
            }
            else if (e.PropertyName == nameof(MaximumSWTemperature))
            {
                OnPropertyChanged(nameof(MaxTemperatureWarningImage));
                OnPropertyChanged(nameof(MaxTemperatureWarningMessage));
                OnPropertyChanged(nameof(MaxTemperatureWarningVisible));
            }
            else if (e.PropertyName == nameof(MinimumSWTemperature))
            {
                OnPropertyChanged(nameof(MinTemperatureWarningImage));
                OnPropertyChanged(nameof(MinTemperatureWarningMessage));
                OnPropertyChanged(nameof(MinTemperatureWarningVisible));
            }
        }
        /// <summary>
        /// A units change alters every converted getter, so all values and messages are re-read;
        /// visibilities and colors are not refreshed. Nothing is refreshed while the connection is
        /// lost.
        /// </summary>
        private void UnitsConverter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_myMC != null && !_myMC.ConnectionLost)
            {
                UpdateParameterValues();
            }
        }
        #endregion

        #region Helper methods
        /// <summary>
        /// Unsubscribes before clearing the references, so the models no longer call into this view
        /// model through _settings_PropertyChanged.
        /// </summary>
        private void ResetLocalModelSettingsVariables()
        {
            if (_systemProtections != null) _systemProtections.PropertyChanged -= _settings_PropertyChanged;
            if (_systemProtectionsSynch != null) _systemProtectionsSynch.PropertyChanged -= _settings_PropertyChanged;
            _systemProtections = null;
            _systemProtectionsSynch = null;
        }
        /// <summary>
        /// Re-raises value and warning text and image properties only; visibilities and colors have
        /// their own methods, which AfterReadWriteParameters calls after this one.
        /// </summary>
        void UpdateParameterValues()
        {
            OnPropertyChanged(nameof(MaximumHWPeakCurrent));
            OnPropertyChanged(nameof(PeakCurrentText));
            OnPropertyChanged(nameof(MotorRatedCurrentText));
            OnPropertyChanged(nameof(PeakCurrent));
            OnPropertyChanged(nameof(MotorRatedCurrent));
            OnPropertyChanged(nameof(MaxCurrent));

            OnPropertyChanged(nameof(MinimumHWVoltage));
            OnPropertyChanged(nameof(MaximumHWVoltage));
            OnPropertyChanged(nameof(MinimumSWVoltage));
            OnPropertyChanged(nameof(MaximumSWVoltage));

            OnPropertyChanged(nameof(MinimumHWTemperature));
            OnPropertyChanged(nameof(MaximumHWTemperature));
            OnPropertyChanged(nameof(MinimumSWTemperature));
            OnPropertyChanged(nameof(MaximumSWTemperature));

            OnPropertyChanged(nameof(MaxCurrentWarningImage));
            OnPropertyChanged(nameof(MaxCurrentWarningMessage));
            OnPropertyChanged(nameof(MaxVoltageWarningImage));
            OnPropertyChanged(nameof(MaxVoltageWarningMessage));
            OnPropertyChanged(nameof(MinVoltageWarningImage));
            OnPropertyChanged(nameof(MinVoltageWarningMessage));
            OnPropertyChanged(nameof(MaxTemperatureWarningImage));
            OnPropertyChanged(nameof(MaxTemperatureWarningMessage));
            OnPropertyChanged(nameof(MinTemperatureWarningImage));
            OnPropertyChanged(nameof(MinTemperatureWarningMessage));
        }
        void UpdateVisibilities()
        {
            OnPropertyChanged(nameof(MaxCurrentWarningVisible));
            OnPropertyChanged(nameof(MaxVoltageWarningVisible));
            OnPropertyChanged(nameof(MinVoltageWarningVisible));
            OnPropertyChanged(nameof(MaxTemperatureWarningVisible));
            OnPropertyChanged(nameof(MinTemperatureWarningVisible));
        }
        void UpdateParameterColors()
        {
            OnPropertyChanged(nameof(MaxCurrentColor));

            OnPropertyChanged(nameof(MinimumSWVoltageColor));
            OnPropertyChanged(nameof(MaximumSWVoltageColor));

            OnPropertyChanged(nameof(MinimumSWTemperatureColor));
            OnPropertyChanged(nameof(MaximumSWTemperatureColor));
        }
        /// <summary>
        /// Binds the edited settings from ConfigHelper and the synchronized settings from
        /// ConfigHelperSync to the same forwarding handler, then refreshes every binding.
        /// </summary>
        private void GetParameters()
        {
            try
            {
                _systemProtections = _myMC.ConfigHelper.SystemProtectionSettings;
                _systemProtections.PropertyChanged += _settings_PropertyChanged;
                _systemProtectionsSynch = _myMC.ConfigHelperSync.SystemProtectionSettings;
                _systemProtectionsSynch.PropertyChanged += _settings_PropertyChanged;
                AfterReadWriteParameters();
            }
            catch (Exception ex)
            {
                // Any exception while binding is reported through MCManagerClass.ShowError rather
                // than rethrown, so navigation continues.
                MCManagerClass.ShowError(ex.Message);
            }
        }
        
        #endregion
    }
}
