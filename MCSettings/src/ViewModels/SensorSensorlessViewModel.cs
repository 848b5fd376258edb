/*
 * Backs the sensorless settings page for one online motion controller. It exposes seven numeric
 * parameters that pass straight through to the editable SettingsSensors from ConfigHelper. Each
 * parameter has a Color property that compares it with the synced SettingsSensors from
 * ConfigHelperSync. Navigation with an "ID" parameter binds the controller, attaches handlers and
 * registers toolbar read/write callbacks that re-raise every value and colour. Leaving writes
 * edits back to the dictionary while the connection is alive, then detaches everything.
 */
using MCManager;
using MCManager.Models;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using System.Windows;
using System.Windows.Media;
using Telerik.Windows.Controls;

namespace MCSettings.ViewModels
{
    public class SensorSensorlessViewModel : ViewModelBase, INavigationAware, IRegionMemberLifetime
    {
        private readonly IRegionManager _regionManager;
        private MotionController _myMC;
        /// <summary>
        /// Editable settings; null until GetParameters runs, and reset to null on navigation away.
        /// </summary>
        private SettingsSensors _sensors;
        /// <summary>
        /// Synced baseline, used only by the Color getters.
        /// </summary>
        private SettingsSensors _sensorsSynch;

        public SensorSensorlessViewModel()
        {
            _regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();

            ResetLocalModelSettingsVariables();
        }

        #region Bindings
        public string HeaderImage { get { return (string)ResourceNames.ImageConverter.Convert(null, null, "analog_sensor_48.png", null); } }
        /// <summary>
        /// Setters raise no notification themselves. Bindings refresh only when the SettingsSensors
        /// object raises PropertyChanged, which _settings_PropertyChanged forwards.
        /// </summary>
        public ushort LockTime
        { 
            get { return _sensors.LockTime; }
            set { _sensors.LockTime = value; }
        }
        public ushort OpenLoopFinalSpeed
        { 
            get { return _sensors.OpenLoopFinalSpeed; }
            set { _sensors.OpenLoopFinalSpeed = value; }
        }
        public ushort OpenLoopCurrent
        { 
            get { return _sensors.OpenLoopCurrent; }
            set { _sensors.OpenLoopCurrent = value; }
        }
        public ushort OpenLoopTime
        { 
            get { return _sensors.OpenLoopTime; }
            set { _sensors.OpenLoopTime = value; }
        }
        public byte OpenCloseTransitionEnabled
        { 
            get { return _sensors.OpenCloseTransitionEnabled; }
            set { _sensors.OpenCloseTransitionEnabled = value; }
        }
        public byte SMOGain
        { 
            get { return _sensors.SMOGain; }
            set { _sensors.SMOGain = value; }
        }
        public byte SMOLinearZone
        { 
            get { return _sensors.SMOLinearZone; }
            set { _sensors.SMOLinearZone = value; }
        }

        /// <summary>
        /// The modified brush shows when the edited value differs from the synced one. For example,
        /// LockTime 500 against a synced 400 is shown as modified until a sync makes them equal.
        /// </summary>
        public Brush LockTimeColor { get { return _sensors.LockTime != _sensorsSynch.LockTime ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush; } }
        public Brush OpenLoopFinalSpeedColor { get { return _sensors.OpenLoopFinalSpeed != _sensorsSynch.OpenLoopFinalSpeed ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush; } }
        public Brush OpenLoopCurrentColor { get { return _sensors.OpenLoopCurrent != _sensorsSynch.OpenLoopCurrent ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush; } }
        public Brush OpenLoopTimeColor { get { return _sensors.OpenLoopTime != _sensorsSynch.OpenLoopTime ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush; } }
        public Brush OpenCloseTransitionEnabledColor { get { return _sensors.OpenCloseTransitionEnabled != _sensorsSynch.OpenCloseTransitionEnabled ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush; } }
        public Brush SMOGainColor { get { return _sensors.SMOGain != _sensorsSynch.SMOGain ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush; } }
        public Brush SMOLinearZoneColor { get { return _sensors.SMOLinearZone != _sensorsSynch.SMOLinearZone ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush; } }
        #endregion

        #region INavigationAware
        //Returns if the navigator can navigate to this view or not
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Without an "ID" parameter nothing is bound, and the getters above would read null
            // settings.
            if (navigationContext.Parameters["ID"] != null)
            {
                string motionControllerName = navigationContext.Parameters["ID"];
                MCManagerClass.Instance.CurrentDriveInfo.Name = motionControllerName;
                _myMC = MCManagerClass.Instance.getOnlineMCByName(motionControllerName);

                // Removing before adding keeps a single subscription across repeated navigation.
                _myMC.UnitsConverter.PropertyChanged -= UnitsConverter_PropertyChanged;
                _myMC.UnitsConverter.PropertyChanged += UnitsConverter_PropertyChanged;

                GetParameters();

                Toolbar.Instance.AfterReadParametersDelegate = AfterReadWriteParameters;
                Toolbar.Instance.AfterWriteParametersDelegate = AfterReadWriteParameters;

                // Refreshes the models from the dictionary after the handlers are attached, then
                // re-raises all values and colours so the view shows the refreshed data.
                CategoryHelper.UpdateModelsFromDictionaryFromCategory(Category.Sensorless, _myMC);
                AfterReadWriteParameters();
            }
        }
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            //if the device still exists we must update the Dictionary and NotSynch images
            if (_myMC != null)
            {
                // Writes back to the dictionary and refreshes the tree's not-synced marker only
                // while connected. The units handler is detached in either case.
                if (!_myMC.ConnectionLost)
                {
                    CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.Sensorless, _myMC);
                    Tree.Instance.UpdateNodeNotSyncImageVisibility(CategoryHelper.GetNodeCategoryPath(Category.Sensorless, _myMC), _myMC);
                }
                _myMC.UnitsConverter.PropertyChanged -= UnitsConverter_PropertyChanged;
            }
            Toolbar.Instance.AfterReadParametersDelegate = null;
            Toolbar.Instance.AfterWriteParametersDelegate = null;

            // Detaches handlers from the shared settings objects so they no longer notify this
            // discarded instance.
            ResetLocalModelSettingsVariables();
        }

        public bool KeepAlive
        {
            // False makes the region discard the view on navigation away, so state is rebuilt on
            // every visit.
            get { return false; }
        }
        #endregion

        #region Property Changed
        /// <summary>
        /// Raises the model's property name and the same name with "Color" appended. For example,
        /// an "SMOGain" change refreshes both SMOGain and SMOGainColor.
        /// </summary>
        void _settings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnPropertyChanged(e.PropertyName);
            OnPropertyChanged(e.PropertyName + "Color");
        }
        private void UnitsConverter_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Skips converter changes when no controller is bound or the connection is lost.
            if (_myMC != null && !_myMC.ConnectionLost)
                UpdateParameterValues();
        }
        /// <summary>
        /// Raises all seven values first, then all seven colours.
        /// </summary>
        private void AfterReadWriteParameters()
        {
            UpdateParameterValues();
            UpdateParametersColors();
        }
        #endregion

        private void ResetLocalModelSettingsVariables()
        {
            // Unsubscribes before clearing the fields, since nulling alone would leave the models
            // still holding this handler.
            if (_sensors != null) _sensors.PropertyChanged -= _settings_PropertyChanged;
            if (_sensorsSynch != null) _sensorsSynch.PropertyChanged -= _settings_PropertyChanged;

            _sensors = null;
            _sensorsSynch = null;
        }

        #region Updaters
        private void UpdateParameterValues()
        {
            OnPropertyChanged("LockTime");
            OnPropertyChanged("OpenLoopFinalSpeed");
            OnPropertyChanged("OpenLoopCurrent");
            OnPropertyChanged("OpenLoopTime");
            OnPropertyChanged("OpenCloseTransitionEnabled");
            OnPropertyChanged("SMOGain");
            OnPropertyChanged("SMOLinearZone");
        }
        private void UpdateParametersColors()
        {
            OnPropertyChanged("LockTimeColor");
            OnPropertyChanged("OpenLoopFinalSpeedColor");
            OnPropertyChanged("OpenLoopCurrentColor");
            OnPropertyChanged("OpenLoopTimeColor");
            OnPropertyChanged("OpenCloseTransitionEnabledColor");
            OnPropertyChanged("SMOGainColor");
            OnPropertyChanged("SMOLinearZoneColor");
        }
        #endregion

        private void GetParameters()
        {
            try
            {
                // get settings from MCManager
                _sensors = _myMC.ConfigHelper.SensorsSettings;
                // Subscribes to both objects, so a sync from the device updates the colours too.
                // Any exception is shown as an error, and the fields may be only partly set.
                _sensors.PropertyChanged += _settings_PropertyChanged;
                _sensorsSynch = _myMC.ConfigHelperSync.SensorsSettings;
                _sensorsSynch.PropertyChanged += _settings_PropertyChanged;

                AfterReadWriteParameters();
            }
            catch (System.Exception ex)
            {
                MCManagerClass.ShowError(ex.Message);
            }
        }
    }
}
