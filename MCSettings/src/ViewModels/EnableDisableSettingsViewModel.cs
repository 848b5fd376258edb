/*
 * View model behind an enable/disable settings page for one online motion controller.
 * OnNavigatedTo uses the "ID" navigation parameter to look up the controller. It then takes two
 * EnableDisableSettings objects: the editable one from ConfigHelper and the one from
 * ConfigHelperSync. Each field's brush comes from comparing the two copies. Both objects report
 * changes through one handler, which re-raises the field and its "Color" property. Toolbar
 * read/write callbacks and units-converter changes re-raise every bound property. OnNavigatedFrom
 * removes those hooks and drops both objects, so the getters that read them only work between
 * OnNavigatedTo and OnNavigatedFrom.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using MCManager;
using MCManager.Models;
using MCManager.ViewModels.ViewHelpers;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Telerik.Windows.Controls;
using Action = System.Action;

namespace MCSettings.ViewModels
{
    public class EnableDisableSettingsViewModel : ViewModelBase, INavigationAware, IRegionMemberLifetime
    {
        #region Members

        private readonly IRegionManager _regionManager;
        /// <summary>
        /// Set in OnNavigatedTo from the ID parameter. OnNavigatedFrom does not clear it, unlike
        /// the two settings fields.
        /// </summary>
        private MotionController _myMC;
        /// <summary>
        /// Editable settings that the view binds to. Its setters write here directly.
        /// </summary>
        private SettingsEnableDisable _enableDisable;
        /// <summary>
        /// Copy from ConfigHelperSync that each edited value is compared against to pick a brush.
        /// It is subscribed to the same handler as the editable copy.
        /// </summary>
        private SettingsEnableDisable _enableDisableSynch;
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>

        public EnableDisableSettingsViewModel()
        {
            _regionManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<IRegionManager>();
            // Both models are still null here, so this only leaves them null; OnNavigatedFrom runs
            // the same cleanup.
            ResetLocalModelSettingsVariables();

            // The command argument is passed through but OnIONavigate does not use it.
            IONavigationCommand = new DelegateCommand<object>(OnIONavigate);
        }

        #endregion

        #region ViewHeader

        public Visibility AreSectionLinksAvailable
        {
            get
            {
                if (!DocumentationLinks.AreSectionLinksAvailable)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        public string HeaderImage
        {
            // The converter gets only the file name as its parameter; value, target type and
            // culture are null.
            get {return (string)ResourceNames.ImageConverter.Convert(null, null, "enable_disable_48.png", null);}
        }

        #endregion

        #region IO/GPIO Information

        /// <summary>
        /// Gets the IO image.
        /// </summary>
        public string IOImage
        {
            get { return (string) ResourceNames.ImageConverter.Convert(null, null, "io_24.png", null); }
        }

        /// <summary>
        /// Gets the is old GPIO configuration.
        /// </summary>
        /// <value>The is old GPIO configuration.</value>
        public Visibility IsOldGPIOConfigurationVisibility
        {
            // The older GPIO configuration hint shows only when the controller lacks the GPIO
            // mapping parameters. This needs _myMC to be set.
            get { return _myMC.ConfigHelper.IOSettings.IsAvailableGPIOMappingParameters ? Visibility.Collapsed : Visibility.Visible; }
        }

        #endregion

        #region Parameters related to Motor Enable

        public bool MotorEnableGPDI1
        {
            get { return _enableDisable.MotorEnableGPDI1; }
            // The model raises PropertyChanged, and _enableDisable_PropertyChanged then refreshes
            // both this property and MotorEnableGPDI1Color.
            set { _enableDisable.MotorEnableGPDI1 = value; }
        }

        public Brush MotorEnableGPDI1Color
        {
            get
            {
                // For example, edited true against sync false gives ModifiedBrush; equal values
                // give BaseBrush.
                return _enableDisable.MotorEnableGPDI1 != _enableDisableSynch.MotorEnableGPDI1 ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush;
            }
        }

        public string EnableMotorGPI
        {
            get
            {
                // The index of the general-purpose input mapped to enable/disable is turned into
                // its switch text.
                var enableMotorIndex = SettingsIO.GetGPIMappingParameterIndex(_myMC, GPIMappingParameter.EnableDisable);
                var switchValue = SettingsIO.GetSwitchValueFromIndex(enableMotorIndex);
                // The check ignores case, so a text such as "None" is shown as "None GPI" to say
                // no input is mapped.
                if (switchValue.ToUpper().Contains("NONE")) switchValue += " GPI";
                return switchValue;
            }
        }

        public Brush IsMotorEnableInputColor
        {
            get
            {
                var enableMotorIndex = SettingsIO.GetGPIMappingParameterIndex(_myMC, GPIMappingParameter.EnableDisable);
                var syncEnableMotorIndex = SettingsIO.GetGPIMappingParameterSyncIndex(_myMC, GPIMappingParameter.EnableDisable);
                // The input mapping is colored by comparing the current and synchronized mapping
                // indexes rather than the settings objects.
                return enableMotorIndex != syncEnableMotorIndex ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush;
            }
        }

        public bool MotorEnableAutomatic
        {
            get { return _enableDisable.MotorEnableAutomatic; }
            set { _enableDisable.MotorEnableAutomatic = value; }
        }

        public Brush MotorEnableAutomaticColor
        {
            get
            {
                return _enableDisable.MotorEnableAutomatic != _enableDisableSynch.MotorEnableAutomatic ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush;
            }
        }

        public Visibility MotorEnableAfterPowerOnWarningVisibility
        {
            get
            {
                // One visibility covers two warnings. The message and image getters below give
                // priority to MotorEnableAfterPowerOnUnchecked and fall back to
                // MotorEnableAfterPowerOnChecked when it is absent.
                return
                    _myMC.ConfigHelper.Warnings.Where(
                        message =>
                            message.MessageContent == MessageContent.MotorEnableAfterPowerOnUnchecked ||
                            message.MessageContent == MessageContent.MotorEnableAfterPowerOnChecked).Count() > 0
                        ? Visibility.Visible
                        : Visibility.Collapsed;
            }
        }

        public string MotorEnableAfterPowerOnWarningMessage
        {
            get
            {
                // Unchecked wins when both warnings are present. If neither is present, the
                // Checked text is returned anyway, but the visibility getter keeps it hidden then.
                if (_myMC.ConfigHelper.Warnings.Where(message => message.MessageContent == MessageContent.MotorEnableAfterPowerOnUnchecked).Count() > 0)
                {
                    return MessageContent.MotorEnableAfterPowerOnUnchecked.GetLocalizedDescription();
                }
                else
                {
                    return MessageContent.MotorEnableAfterPowerOnChecked.GetLocalizedDescription();
                }
            }
        }

        public string MotorEnableAfterPowerOnWarningImage
        {
            get
            {
                if (_myMC.ConfigHelper.Warnings.Where(message => message.MessageContent == MessageContent.MotorEnableAfterPowerOnUnchecked).Count() > 0)
                {
                    return DriveConfigurationMessage.GetSeverityImageFromMessageContent(MessageContent.MotorEnableAfterPowerOnUnchecked);
                }
                else
                {
                    return DriveConfigurationMessage.GetSeverityImageFromMessageContent(MessageContent.MotorEnableAfterPowerOnChecked);
                }
            }
        }

        public Visibility MotorEnableIsMappedToGPIWarningVisibility
        {
            get
            {
                // Visible as soon as at least one matching warning is in the controller's list.
                return _myMC.ConfigHelper.Warnings.Where(message => message.MessageContent == MessageContent.MotorEnableIsMappedToGPI).Count() >
                       0
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }
        }

        public string MotorEnableIsMappedToGPIWarningMessage
        {
            get
            {
                return MessageContent.MotorEnableIsMappedToGPI.GetLocalizedDescription();
            }
        }

        public string MotorEnableIsMappedToGPIWarningImage
        {
            get
            {
                return DriveConfigurationMessage.GetSeverityImageFromMessageContent(MessageContent.MotorEnableIsMappedToGPI);
            }
        }
        #endregion

        #region Navigation
        #region Related to I/O

        /// <summary>
        /// Gets the io navigation command.
        /// </summary>
        /// <value>The io navigation command.</value>
        public ICommand IONavigationCommand { get; set; }

        /// <summary>
        /// Called when [io navigate].
        /// </summary>
        /// <param name="arg">The argument.</param>
        public void OnIONavigate(object arg)
        {
            // Keeps the controller's navigation type and object id and swaps only the page to the
            // IO category, so the same controller's IO page opens.
            var info = new NavigationInfo
            {
                type = _myMC.NavInfo.type,
                object_id = _myMC.NavInfo.object_id,
                page_url = CategoryHelper.GetPageURIFromCategory(Category.IO)
            };
            Tree.Instance.RequestNavigate(info);
            // The tree node is selected after navigating so the tree matches the page shown.
            Tree.Instance.SelectNode(CategoryHelper.GetNodeCategoryPath(Category.IO, _myMC));
        }


        #endregion

        #region Navigation

        /// <summary>
        /// Called to determine if this instance is a navigation target.
        /// </summary>
        /// <param name="navigationContext">The navigation context.</param>
        /// <returns>
        /// true if this instance accepts the navigation request; otherwise, false.
        /// </returns>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Always accepts, so an existing instance in the region handles the request.
            return true;
        }

        /// <summary>
        /// Called when the implementer has been navigated to.
        /// </summary>
        /// <param name="navigationContext">The navigation context.</param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Without an "ID" parameter nothing is loaded and the models stay as they were.
            if (navigationContext.Parameters["ID"] != null)
            {
                var driveName = navigationContext.Parameters["ID"];
                MCManagerClass.Instance.CurrentDriveInfo.Name = driveName;
                // The lookup result is used without a null check in the lines that follow.
                _myMC = MCManagerClass.Instance.getOnlineMCByName(driveName);

                _myMC.UnitsConverter.PropertyChanged -= UnitsConverter_PropertyChanged;
                // Removing before adding keeps one subscription when the same instance is
                // navigated to again.
                _myMC.UnitsConverter.PropertyChanged += UnitsConverter_PropertyChanged;
                //Specific category initializations
                GetParameters();

                // Update values if necessary after reading or writing parameters 
                Toolbar.Instance.AfterReadParametersDelegate = AfterReadWriteParameters;
                // These toolbar delegates are global; the page navigated to most recently owns
                // them until OnNavigatedFrom clears them.
                Toolbar.Instance.AfterWriteParametersDelegate = AfterReadWriteParameters;

                // Updating dictionary for automatic profile saving
                CategoryHelper.UpdateModelsFromDictionaryFromCategory(Category.EnableDisable, _myMC);
                // GetParameters already refreshed once. This second refresh picks up values the
                // dictionary update may have changed.
                AfterReadWriteParameters();
            }
        }



        /// <summary>
        /// Called when the implementer is being navigated away from.
        /// </summary>
        /// <param name="navigationContext">The navigation context.</param>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            //Specific category deinitializations
            if (_myMC != null)
            {
                // Saving to the profile dictionary and updating the tree image are skipped when
                // the connection is lost. Unsubscribing from the units converter still happens.
                if (!_myMC.ConnectionLost)
                {
                    //Update Dictionary for Automatic Profile Saving
                    CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.EnableDisable, _myMC);

                    //Update the tree synch image visibility
                    Tree.Instance.UpdateNodeNotSyncImageVisibility(
                        CategoryHelper.GetNodeCategoryPath(Category.EnableDisable, _myMC), _myMC);
                }
                _myMC.UnitsConverter.PropertyChanged -= UnitsConverter_PropertyChanged;
            }
            Toolbar.Instance.AfterReadParametersDelegate = null;
            Toolbar.Instance.AfterWriteParametersDelegate = null;
            // Drops the model subscriptions so the controller's settings objects stop calling into
            // this view model.
            ResetLocalModelSettingsVariables();
        }

        #endregion

        /// <summary>
        /// False lets the region remove this view on navigation away, so a later visit gets a new
        /// instance.
        /// </summary>
        public bool KeepAlive { get { return false; } }
        #endregion

        #region Helper Methods
        /// <summary>
        /// Raises values, then visibilities, then colors. Each group only raises notifications; the
        /// getters recompute from the models.
        /// </summary>
        private void AfterReadWriteParameters()
        {
            UpdateParameterValues();
            UpdateVisibilities();
            UpdateParameterColors();
        }

        private void _enableDisable_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(e.PropertyName);
            // For example, a change to MotorEnableGPDI1 also raises MotorEnableGPDI1Color. Because
            // the sync copy reports here too, a read that updates it recolors the field.
            OnPropertyChanged(e.PropertyName + "Color");
            // Only the warning image and message are raised here; their visibility is refreshed by
            // UpdateVisibilities.
            if (e.PropertyName == "MotorEnableAutomatic")
            {
                OnPropertyChanged("MotorEnableAfterPowerOnWarningImage");
                OnPropertyChanged("MotorEnableAfterPowerOnWarningMessage");
            }
        }

        private void UnitsConverter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Ignores unit changes once the connection is lost or before a controller is chosen.
            if (_myMC != null && !_myMC.ConnectionLost)
            {
                UpdateParameterValues();
            }
        }

        private void ResetLocalModelSettingsVariables()
        {
            // Each handler is removed before its reference is dropped, and each model is checked
            // for null first.
            if (_enableDisable != null) _enableDisable.PropertyChanged -= _enableDisable_PropertyChanged;
            if (_enableDisableSynch != null) _enableDisableSynch.PropertyChanged -= _enableDisable_PropertyChanged;
            _enableDisable = null;
            _enableDisableSynch = null;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// EnableMotorGPI is included because the input mapping lives in the IO settings, which
        /// have no handler here.
        /// </summary>
        private void UpdateParameterValues()
        {
            OnPropertyChanged("MotorEnableAutomatic");
            OnPropertyChanged("MotorEnableGPDI1");
            OnPropertyChanged("EnableMotorGPI");
            OnPropertyChanged("MotorEnableIsMappedToGPIWarningImage");
            OnPropertyChanged("MotorEnableIsMappedToGPIWarningMessage");
            OnPropertyChanged("MotorEnableAfterPowerOnWarningImage");
            OnPropertyChanged("MotorEnableAfterPowerOnWarningMessage");

        }

        private void UpdateVisibilities()
        {
            OnPropertyChanged("IsOldGPIOConfigurationVisibility");
            OnPropertyChanged("MotorEnableIsMappedToGPIWarningVisibility");
            OnPropertyChanged("MotorEnableAfterPowerOnWarningVisibility");
        }

        private void UpdateParameterColors()
        {
            OnPropertyChanged("MotorEnableAutomaticColor");
            OnPropertyChanged("MotorEnableGPDI1Color");
            OnPropertyChanged("IsMotorEnableInputColor");
        }

        /// <summary>
        /// Gets the parameters.
        /// </summary>
        private void GetParameters()
        {
            try
            {
                // Both objects come from the controller's helpers and are used in place, so edits
                // in the view go straight into ConfigHelper.EnableDisableSettings.
                _enableDisable = _myMC.ConfigHelper.EnableDisableSettings;
                _enableDisable.PropertyChanged += _enableDisable_PropertyChanged;

                _enableDisableSynch = _myMC.ConfigHelperSync.EnableDisableSettings;
                _enableDisableSynch.PropertyChanged += _enableDisable_PropertyChanged;

                AfterReadWriteParameters();

            }
            catch (Exception ex)
            {
                // Any failure while loading is shown as an error message. Subscriptions made
                // before the failure stay in place.
                MCManagerClass.ShowError(ex.Message);
            }
        }

        #endregion

    }
}
