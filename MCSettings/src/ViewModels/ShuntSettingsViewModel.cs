/*
 * Shows the shunt settings of an online motion controller (duty used, hysteresis and the output
 * assigned to the shunt) in a Prism region view, and colors each value whose working copy differs
 * from the synchronized copy. Navigating in with an "ID" parameter looks up the controller,
 * subscribes to its units converter, binds the working and synchronized ShuntSettings models and
 * registers toolbar callbacks. After each toolbar read or write, those callbacks re-raise values,
 * visibility and colors. Navigating away writes the category back to the dictionary when
 * connected, refreshes the tree's not-synced marker, then drops every subscription and model
 * reference.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using MCManager;
using MCManager.Models;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Telerik.Windows.Controls;
using CommonServiceLocator;

namespace MCSettings.ViewModels
{
    public class ShuntSettingsViewModel : ViewModelBase, INavigationAware, IRegionMemberLifetime
    {
        private readonly IRegionManager _regionManager;
        /// <summary>
        /// Null until OnNavigatedTo finds a controller for the "ID" parameter.
        /// </summary>
        private MotionController _myMC;

        private SettingsShunt _shunt;
        /// <summary>
        /// _shunt comes from ConfigHelper and is edited through the properties; _shuntSynch comes
        /// from ConfigHelperSync and is used only as the reference for the Color properties.
        /// </summary>
        private SettingsShunt _shuntSynch;

        #region Properties

        public ShuntSettingsViewModel()
        {
            _regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            ResetLocalModelSettingsVariables();
            IONavigationCommand = new DelegateCommand<object>(OnIONavigate);
        }

        public Visibility AreSectionLinksAvailable {
            get {
                if (DocumentationLinks.AreSectionLinksAvailable == false) {
                    return Visibility.Collapsed;
                } else {
                    return Visibility.Visible;
                }
            }
        }
        
        public string HeaderImage {
            get {
                return (string)ResourceNames.ImageConverter.Convert(null, null, @"shunt_48.png", null);
            }
        }

        public string IOImage {
            get {
                return (string)ResourceNames.ImageConverter.Convert(null, null, @"io_24.png", null);
            }
        }

        public ushort DutyUsed
        {
            get { return _shunt.DutyUsed; }
            set
            {
                // Raises no notification itself; if the model raises PropertyChanged,
                // _settings_PropertyChanged re-raises both DutyUsed and DutyUsedColor.
                _shunt.DutyUsed = value;
            }
        }
        public Brush DutyUsedColor
        {
            get
            {
                // For example, a working value of 50 against a synchronized 40 gives ModifiedBrush
                // until a read or write makes the two equal again.
                if (_shunt.DutyUsed != _shuntSynch.DutyUsed) {
                    return LayoutValues.ModifiedBrush;
                }
                return LayoutValues.BaseBrush;
            }
        }

        public byte Hysteresis
        {
            get { return _shunt.Hysteresis; }
            set
            {
                _shunt.Hysteresis = value;
            }
        }
        public Brush HysteresisColor
        {
            get
            {
                if (_shunt.Hysteresis != _shuntSynch.Hysteresis) {
                    return LayoutValues.ModifiedBrush;
                }
                else {
                    return LayoutValues.BaseBrush;
                }
            }
        }

        public string ShuntGPO
        {
            get {
                // Finds the index mapped to the shunt function, then turns that index into the
                // output text shown.
                return SettingsIO.GetOutputByValue(SettingsIO.GetGPOMappingParameterIndex(_myMC, GPOMappingParameter.Shunt));
            }
        }

        #endregion

        #region Interface Implementation

        // INavigationAware
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // get parameters
            if (navigationContext.Parameters["ID"] != null) {
                string name = navigationContext.Parameters["ID"];
                // The name is also recorded as the current drive name before the controller is
                // looked up.
                MCManagerClass.Instance.CurrentDriveInfo.Name = name;
                _myMC = MCManagerClass.Instance.getOnlineMCByName(name);

                // Removing before adding keeps a single handler when this controller's page is
                // visited again.
                _myMC.UnitsConverter.PropertyChanged -= UnitsConverter_PropertyChanged;
                _myMC.UnitsConverter.PropertyChanged += UnitsConverter_PropertyChanged;
                
                GetParameters();
                
                // Both delegates run the same refresh, so a toolbar read or write updates this
                // page's values, visibility and colors.
                Toolbar.Instance.AfterReadParametersDelegate = AfterReadWriteParameters;
                Toolbar.Instance.AfterWriteParametersDelegate = AfterReadWriteParameters;

                CategoryHelper.UpdateModelsFromDictionaryFromCategory(Category.Shunt, _myMC);
                // Refreshes again after the models were updated from the category dictionary.
                AfterReadWriteParameters();
            }
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            if (_myMC != null) {
                // getting the variables just to update the MN tree view
                if (!_myMC.ConnectionLost) { 
                    // Skipped when the connection is lost; otherwise the models are copied into
                    // the dictionary so the tree node can show or hide its not-synced image.
                    CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.Shunt, _myMC);
                    Tree.Instance.UpdateNodeNotSyncImageVisibility(CategoryHelper.GetNodeCategoryPath(Category.Shunt, _myMC), _myMC);
                }

                _myMC.UnitsConverter.PropertyChanged -= UnitsConverter_PropertyChanged;
            }
            
            // Cleared so the toolbar stops calling into this view, which is discarded because
            // KeepAlive is false.
            Toolbar.Instance.AfterReadParametersDelegate = null;
            Toolbar.Instance.AfterWriteParametersDelegate = null;
            ResetLocalModelSettingsVariables();
        }

        // IRegionMemberLifetime
        public bool KeepAlive 
        {
            // False lets the region remove this view on navigating away, so each visit builds a
            // new instance.
            get { return false; }
        }

        #endregion

        #region Support Functions

        public Visibility IsShuntOutputConfiguredVisibility
        {
	        get
	        {
                if (_myMC.ConfigHelper.IOSettings.IsAvailableGPIOMappingParameters) {
                    // Collapsed only when mapping parameters are available and the shunt index is
                    // 0 or 9; without mapping support the element is always visible.
                    if (SettingsIO.GetGPOMappingParameterIndex(_myMC, GPOMappingParameter.Shunt) == 0 ||
                        SettingsIO.GetGPOMappingParameterIndex(_myMC, GPOMappingParameter.Shunt) == 9) {

                        return Visibility.Collapsed;
                    }
                }
                return Visibility.Visible;
	        }
        }

        public ICommand IONavigationCommand { get; set; }

        public void OnIONavigate(object arg)
        {
            // Targets the IO page of the same controller object, then selects the matching IO node
            // in the tree.
            NavigationInfo info = new NavigationInfo {
                type = _myMC.NavInfo.type,
                object_id = _myMC.NavInfo.object_id,
                page_url = CategoryHelper.GetPageURIFromCategory(Category.IO)
            };

            Tree.Instance.RequestNavigate(info);
            Tree.Instance.SelectNode(CategoryHelper.GetNodeCategoryPath(Category.IO, _myMC));
        }

        private void AfterReadWriteParameters()
        {
            UpdateParameterValues();
            UpdateVisibilities();
            UpdateParameterColors();
        }

        // subscriptions
        void _settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(e.PropertyName);
            // For example, a "Hysteresis" change also raises "HysteresisColor" so its brush is
            // evaluated again.
            OnPropertyChanged(e.PropertyName + "Color");
        }

        void UnitsConverter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Guarded because the converter can fire while no controller is bound or its
            // connection is lost.
            if (_myMC != null && !_myMC.ConnectionLost) {
                UpdateParameterValues();
            }
        }

        private void ResetLocalModelSettingsVariables()
        {
            // Handlers are detached before the references are dropped, so the models held by the
            // controller stop calling this instance.
            if (_shunt != null) {
                _shunt.PropertyChanged -= _settings_PropertyChanged;
            }

            if (_shuntSynch != null) {
                _shuntSynch.PropertyChanged -= _settings_PropertyChanged;
            }

            _shunt = null;
            _shuntSynch = null;
        }

        private void UpdateParameterValues()
        {
            OnPropertyChanged("Hysteresis");
            OnPropertyChanged("DutyUsed");
            OnPropertyChanged("ShuntGPO");
        }

        private void UpdateVisibilities()
        {
            OnPropertyChanged("IsShuntOutputConfiguredVisibility");
        }

        private void UpdateParameterColors()
        {
            OnPropertyChanged("HysteresisColor");
            OnPropertyChanged("DutyUsedColor");
        }

        private void GetParameters()
        {
            try {
                // Each handler is attached once per GetParameters call, and
                // ResetLocalModelSettingsVariables removes it when navigating away.
                _shunt = _myMC.ConfigHelper.ShuntSettings;
                _shunt.PropertyChanged += _settings_PropertyChanged;

                _shuntSynch = _myMC.ConfigHelperSync.ShuntSettings;
                _shuntSynch.PropertyChanged += _settings_PropertyChanged;

                AfterReadWriteParameters();
            } catch (System.Exception e) {
                // Failures are shown to the user through ShowError rather than thrown out of
                // navigation.
                MCManagerClass.ShowError(e.Message);
            }
        }

        #endregion
    }
}
