/*
 * View model for the torque (current) loop settings page of one motion controller, chosen by the
 * "ID" navigation parameter. OnNavigatedTo looks up the controller, subscribes to change events on
 * its units, motion, protection and limit settings, and binds two SettingsCurrentLoop objects: the
 * editable one from ConfigHelper and the one from ConfigHelperSync. Bound properties read and
 * write the editable object, and each Color property compares a value with its counterpart in the
 * second object to mark differences. OnNavigatedTo must run before the view reads any property,
 * because nearly every getter dereferences _myMC or _currentLoop. Leaving the page writes the
 * model back to the dictionary while connected, detaches all handlers and clears both loop
 * references.
 */
using MCManager;
using MCManager.Models;
using static MCManager.ResourceNames;
using MCSettings.Views;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Navigation;

namespace MCSettings.ViewModels
{
    /// <summary>
    /// KeepAlive returns false, so Prism removes this view from its region on navigating away, and
    /// each visit builds a new instance that starts with no controller or loop objects.
    /// </summary>
    public class TorqueControlViewModel : ViewModelBase, INavigationAware, IRegionMemberLifetime
    {
        #region Constructor

        private readonly IRegionManager _regionManager;

        public TorqueControlViewModel()
        {
            _regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            // On a new instance both loop fields are already null, so this only leaves them null
            // until GetParameters assigns them.
            ResetLocalModelSettingsVariables();

            LimitsNavigationCommand = new DelegateCommand<object>(OnLimitsNavigate);
            SystemProtectionsNavigationCommand = new DelegateCommand<object>(OnSystemProtectionsNavigate);

            TorqueLoopTuningCommand = new DelegateCommand<object>(OnTorqueLoopTuning);
        }

        #endregion Constructor

        #region Design Values

        public string HeaderImage
        {
            // The "as string" cast yields null if the converter returns anything other than a
            // string.
            get { return ImageConverter.Convert(null, null, "loops_48.png", null) as string; }
        }

        public string SystemProtectionsResume
        {
            get
            {
                // Summary text for the linked protections page; it is refreshed through
                // UpdateParameterValues rather than by its own change event.
                return CategoryHelper.GetResumeCategoryInfo(Category.SystemProtections, _myMC);
            }
        }

        public string LimitsResume
        {
            get
            {
                return CategoryHelper.GetResumeCategoryInfo(Category.MotionLimits, _myMC);
            }
        }

        public double MaximumCurrent
        {
            get
            {
                // Read from the editable protection settings;
                // SystemProtectionSettings_PropertyChanged raises this name when MaxCurrent
                // changes.
                return _myMC.ConfigHelper.SystemProtectionSettings.MaxCurrent;
            }
        }

        public double MaximumTorqueLimit {
            get {
                // Converted from the stored limit into user torque units;
                // MotionLimitsSettings_PropertyChanged and UnitsConverter_PropertyChanged both
                // refresh it.
                return _myMC.UnitsConverter.GetTorqueUserValue(_myMC.ConfigHelper.MotionLimitsSettings.MaximumTorque);
            }
        }

        public double MinimumTorqueLimit {
            get {
                return _myMC.UnitsConverter.GetTorqueUserValue(_myMC.ConfigHelper.MotionLimitsSettings.MinimumTorque);
            }
        }

        public double TorqueOffset
        {
            get
            {
                return _currentLoop.TorqueOffset;
            }
            set
            {
                _currentLoop.TorqueOffset = value;
            }
        }

        public Brush TorqueOffsetColor
        {
            get
            {
                // Each Color property follows this pattern: ModifiedBrush while the edited value
                // differs from the ConfigHelperSync copy, BaseBrush once they match.
                if (_currentLoop.TorqueOffset != _currentLoopSynch.TorqueOffset)
                {
                    return LayoutValues.ModifiedBrush;
                }
                else
                {
                    return LayoutValues.BaseBrush;
                }
            }
        }

        public string TorqueUnits
        {
            get
            {
                return UnitsConverter.GetTorqueUnits(_myMC);
            }
        }

        public bool IsIntegerTorque
        {
            get
            {
                return _myMC.UnitsConverter.IsIntegerTorque();
            }
        }

        public ushort ProportionalGain
        {
            get
            {
                return _currentLoop.ProportionalGain;
            }
            set
            {
                _currentLoop.ProportionalGain = value;
            }
        }

        public double RealProportionalGain
        {
            get
            {
              
                // Real Kp is gain * 2^scaling / 2^15, rounded to 6 decimals; for example, scaling
                // 4 and gain 16384 give 16 * 16384 / 32768 = 8. The result is also cached in
                // _kpValue for the conversion.
                _kpValue = Math.Round(Math.Pow(2, _currentLoop.ConstantScaling) * _currentLoop.ProportionalGain / Math.Pow(2, 15), 6);
                return _kpValue;
            }
            set
            {
                _kpValue = value;
                // Ki is recomputed from the current registers so the conversion, which reads both
                // cached values, pairs the new Kp with the Ki the registers hold now.
                _kiValue = Math.Pow(2, _currentLoop.ConstantScaling) * _currentLoop.IntegralGain / Math.Pow(2, 15);
                convertRealTorquePIToMotionLab();
            }
        }

        public ushort ProportionalGainMinValue
        {
            get
            {
                return _currentLoop.ProportionalGainMinValue;
            }
        }

        public ushort ProportionalGainMaxValue
        {
            get
            {
                return _currentLoop.ProportionalGainMaxValue;
            }
        }

        public Brush ProportionalGainColor
        {
            get
            {
                if (_currentLoop.ProportionalGain != _currentLoopSynch.ProportionalGain)
                {
                    return LayoutValues.ModifiedBrush;
                }
                else
                {
                    return LayoutValues.BaseBrush;
                }
            }
        }

        public ushort IntegralGain
        {
            get
            {
                return _currentLoop.IntegralGain;
            }
            set
            {
                _currentLoop.IntegralGain = value;
            }
        }

        public double RealIntegralGain
        {
            get
            {
              
                // Same formula as the real proportional gain, applied to IntegralGain with the
                // shared ConstantScaling, so both gains must always use one common scaling.
                _kiValue = Math.Round(Math.Pow(2, _currentLoop.ConstantScaling) * _currentLoop.IntegralGain / Math.Pow(2, 15),6);
                return _kiValue;
            }
            set
            {
                _kiValue = value;
                // Kp is refreshed from the registers for the same reason as Ki in the proportional
                // setter.
                _kpValue = Math.Pow(2, _currentLoop.ConstantScaling) * _currentLoop.ProportionalGain / Math.Pow(2, 15);
                convertRealTorquePIToMotionLab();
            }
        }

        public ushort IntegralGainMinValue
        {
            get
            {
                return _currentLoop.IntegralGainMinValue;
            }
        }

        public ushort IntegralGainMaxValue
        {
            get
            {
                return _currentLoop.IntegralGainMaxValue;
            }
        }

        public Brush IntegralGainColor
        {
            get
            {
                if (_currentLoop.IntegralGain != _currentLoopSynch.IntegralGain)
                {
                    return LayoutValues.ModifiedBrush;
                }
                else
                {
                    return LayoutValues.BaseBrush;
                }
            }
        }

        public byte ConstantScaling
        {
            get
            {
                return _currentLoop.ConstantScaling;
            }
            set
            {
                _currentLoop.ConstantScaling = value;
            }
        }

        public byte ConstantScalingMinValue
        {
            get
            {
                return _currentLoop.ConstantScalingMinValue;
            }
        }

        public byte ConstantScalingMaxValue
        {
            get
            {
                return _currentLoop.ConstantScalingMaxValue;
            }
        }

        public Brush ConstantScalingColor
        {
            get
            {
                if (_currentLoop.ConstantScaling != _currentLoopSynch.ConstantScaling)
                {
                    return LayoutValues.ModifiedBrush;
                }
                else
                {
                    return LayoutValues.BaseBrush;
                }
            }
        }

        public ushort TorqueDemandLowPassFilterCutoffFrequency
        {
            get
            {
                return _currentLoop.TorqueDemandLowPassFilterCutoffFrequency;
            }
            set
            {
                _currentLoop.TorqueDemandLowPassFilterCutoffFrequency = value;
            }
        }

        public Brush TorqueDemandLowPassFilterCutoffFrequencyColor
        {
            get
            {
                if (_currentLoop.TorqueDemandLowPassFilterCutoffFrequency != _currentLoopSynch.TorqueDemandLowPassFilterCutoffFrequency)
                {
                    return LayoutValues.ModifiedBrush;
                }
                else
                {
                    return LayoutValues.BaseBrush;
                }
            }
        }

        public ushort TorqueDemandLowPassFilterMaximumCutoffFrequency
        {
            // The upper cutoff bound comes from the ConfigHelperSync copy, not from the editable
            // settings.
            get { return _myMC.ConfigHelperSync.CurrentLoopSettings.TorqueDemandLowPassFilterMaximumCutoffFrequency; }
        }

        public bool TorqueDemandLowPassFilterEnabled
        {
            // The stored flag is a byte: any nonzero value reads as enabled, and the setter writes
            // 1 or 0.
            get { return _currentLoop.TorqueDemandLowPassFilterEnabled != 0; }
            set { _currentLoop.TorqueDemandLowPassFilterEnabled = Convert.ToByte(value); }
        }

        public bool IsTorqueDemandLowPassFilterEnabledSync
        {
            // True while the edited flag equals the ConfigHelperSync value;
            // _settings_PropertyChanged raises it explicitly whenever the flag changes.
            get { return _currentLoop.TorqueDemandLowPassFilterEnabled == _currentLoopSynch.TorqueDemandLowPassFilterEnabled; }
        }

        public Brush TorqueDemandLowPassFilterEnabledColor
        {
            get
            {
                if (_currentLoop.TorqueDemandLowPassFilterEnabled != _currentLoopSynch.TorqueDemandLowPassFilterEnabled)
                {
                    return LayoutValues.ModifiedBrush;
                }
                else
                {
                    return LayoutValues.BaseBrush;
                }
            }
        }

        public Visibility TorqueDemandLowPassFilterVisibility
        {
            // Whether the filter can be configured is taken from the ConfigHelperSync copy;
            // UpdateVisibilities re-raises this when OperationMode changes.
            get { return _myMC.ConfigHelperSync.CurrentLoopSettings.CanConfigureTorqueDemandLowPassFilter ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// Converts real kp and ki values to gain and scaling register values
        /// </summary>
        void convertRealTorquePIToMotionLab()
        {
            // Tries each scaling from 1 upward and keeps the first one at which both register
            // values fit in 32767. Example: Kp 8, Ki 0.5 gives pgain 131072, 65536, 32768 for p =
            // 1 to 3, then 16384 with igain 1024 at p = 4, which is accepted. At p = 15 each
            // register equals the real gain, so a gain above 32767 matches no p and leaves the
            // registers and notifications unchanged.
            for (int p = 1; p < 16; p++)
            {
                double pgain = (Math.Pow(2, 15) * _kpValue) / Math.Pow(2, p);
                double igain = (Math.Pow(2, 15) * _kiValue) / Math.Pow(2, p);
                if (pgain <= 32767 && igain <= 32767)
                {
                    // The casts truncate any fractional part, so the real gains read back can be
                    // slightly lower than the values typed in.
                    _currentLoop.ProportionalGain = (UInt16)pgain;
                    _currentLoop.IntegralGain = (UInt16)igain;
                    _currentLoop.ConstantScaling = (byte)p;
                    // The real-gain notifications make the view re-read the rounded values that
                    // the new registers produce.
                    OnPropertyChanged("RealProportionalGain");
                    OnPropertyChanged("RealIntegralGain");

                    break;
                }
            }
        }

        public bool IsNativeUnitsEnabled
        {
            get { return Convert.ToBoolean(ConfigurationManager.Instance.GetValue("Control Loop native units")); }
        }
        #endregion Design Values

        #region INavigationAware implementation

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Every navigation request may reuse this instance.
            return true;
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            _navigationContext = navigationContext;

            // Without an ID nothing is loaded, and _myMC and the loop objects stay as they were,
            // which is null on a fresh instance.
            if (navigationContext.Parameters["ID"] != null)
            {
                String selectedMC = navigationContext.Parameters["ID"];
                MCManagerClass.Instance.CurrentDriveInfo.Name = selectedMC;
                _myMC = MCManagerClass.Instance.getOnlineMCByName(selectedMC);

                // Detaching before attaching keeps a repeated navigation to the same instance from
                // adding a second handler.
                _myMC.UnitsConverter.PropertyChanged -= UnitsConverter_PropertyChanged;//Ensure updates
                _myMC.UnitsConverter.PropertyChanged += UnitsConverter_PropertyChanged;
                _myMC.ConfigHelper.MotionSettings.PropertyChanged -= MotionSettings_PropertyChanged;
                _myMC.ConfigHelper.MotionSettings.PropertyChanged += MotionSettings_PropertyChanged;
                _myMC.ConfigHelper.SystemProtectionSettings.PropertyChanged -= SystemProtectionSettings_PropertyChanged;
                _myMC.ConfigHelper.SystemProtectionSettings.PropertyChanged += SystemProtectionSettings_PropertyChanged;
                _myMC.ConfigHelper.MotionLimitsSettings.PropertyChanged -= MotionLimitsSettings_PropertyChanged;
                _myMC.ConfigHelper.MotionLimitsSettings.PropertyChanged += MotionLimitsSettings_PropertyChanged;

                // read parameters
                GetParameters();

                // The toolbar holds one delegate per action, so the page navigated to last
                // receives read and write refreshes; OnNavigatedFrom clears them.
                Toolbar.Instance.AfterReadParametersDelegate = new AfterReadParametersDelegate(AfterReadWriteParameters);
                Toolbar.Instance.AfterWriteParametersDelegate = new AfterWriteParametersDelegate(AfterReadWriteParameters);

                //Update checks and models from dictionary
                CategoryHelper.UpdateModelsFromDictionaryFromCategory(Category.CurrentLoop, _myMC);

                // The models are refreshed from the dictionary after GetParameters has already
                // refreshed the view, so the view is refreshed again to show the dictionary
                // values.
                AfterReadWriteParameters();
            }
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            if (_myMC != null)
            {
                // The write-back to the dictionary and the tree image refresh happen only while
                // the connection is up; handlers are detached in either case.
                if (_myMC.ConnectionLost == false)
                {
                    CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.CurrentLoop, _myMC);

                    //Update no synch. left tree image node, if necessary
                    Tree.Instance.UpdateNodeNotSyncImageVisibility(CategoryHelper.GetNodeCategoryPath(Category.CurrentLoop, _myMC), _myMC);
                }

                _myMC.UnitsConverter.PropertyChanged -= UnitsConverter_PropertyChanged;//Ensure updates
                _myMC.ConfigHelper.MotionSettings.PropertyChanged -= MotionSettings_PropertyChanged;
                _myMC.ConfigHelper.SystemProtectionSettings.PropertyChanged -= SystemProtectionSettings_PropertyChanged;
                _myMC.ConfigHelper.MotionLimitsSettings.PropertyChanged -= MotionLimitsSettings_PropertyChanged;
            }

            // Cleared even when no controller was loaded, so the toolbar never calls a page that
            // has been left.
            Toolbar.Instance.AfterReadParametersDelegate = null;
            Toolbar.Instance.AfterWriteParametersDelegate = null;
            // After this reset the bound getters would throw until the next OnNavigatedTo assigns
            // the loop objects again.
            ResetLocalModelSettingsVariables();
        }

        public bool KeepAlive
        {
            get
            {
                return false;
            }
        }

        #endregion INavigationAware implementation

        /// <summary>
        /// Refreshes values, then visibility, then colors; the toolbar calls it after every
        /// parameter read or write, and both GetParameters and OnNavigatedTo call it too.
        /// </summary>
        private void AfterReadWriteParameters()
        {
            //Update viewModel
            UpdateParameterValues();

            //Update control visibility
            UpdateVisibilities();

            //Update control colors
            UpdateParameterColors();
        }

        /// <summary>
        /// Handles changes from both loop objects. Each name is forwarded as-is and with "Color"
        /// appended, so "IntegralGain" also refreshes "IntegralGainColor". This depends on the view
        /// model's property names matching the settings names.
        /// </summary>
        private void _settings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnPropertyChanged(e.PropertyName);
            OnPropertyChanged(e.PropertyName + "Color");

            // Necessary to solve Telerik1488
            if (e.PropertyName == "TorqueDemandLowPassFilterEnabled")
            {
                OnPropertyChanged("IsTorqueDemandLowPassFilterEnabledSync");
            }
        }

        /// <summary>
        /// Updates general units
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void UnitsConverter_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Unit changes alter converted values such as the torque limits and units, so all
            // values are re-raised, but only while connected.
            if (_myMC != null)
            {
                if (_myMC.ConnectionLost == false)
                {
                    UpdateParameterValues();
                }

            }
        }

        private void MotionSettings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a change of OperationMode can change what is shown; other motion settings are
            // ignored.
            if (e.PropertyName == "OperationMode")
            {
                UpdateVisibilities();
            }
        }

        private void SystemProtectionSettings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MaxCurrent")
            {
                // Translates the settings name MaxCurrent to this view model's MaximumCurrent.
                OnPropertyChanged("MaximumCurrent");
            }
        }

        private void MotionLimitsSettings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            if (e.PropertyName == "MaximumTorque") {
                // The limits are exposed under different names, so each settings name is mapped to
                // its converted property.
                OnPropertyChanged("MaximumTorqueLimit");

            } else if(e.PropertyName == "MinimumTorque") {
                OnPropertyChanged("MinimumTorqueLimit");

            }
        }
        #region Commands

        public ICommand LimitsNavigationCommand { get; set; }

        public void OnLimitsNavigate(object arg)
        {
            // Targets the motion limits page of the same controller object, using its navigation
            // type and id.
            NavigationInfo nAvInfo = new NavigationInfo()
            {
                type = _myMC.NavInfo.type,
                object_id = _myMC.NavInfo.object_id,
                page_url = CategoryHelper.GetPageURIFromCategory(Category.MotionLimits)
            };
            Tree.Instance.RequestNavigate(nAvInfo);
            // The tree node is selected as well, so the tree matches the page opened by the
            // navigation request.
            Tree.Instance.SelectNode(CategoryHelper.GetNodeCategoryPath(Category.MotionLimits, _myMC));
        }

        public ICommand SystemProtectionsNavigationCommand { get; set; }

        public void OnSystemProtectionsNavigate(object arg)
        {
            NavigationInfo nAvInfo = new NavigationInfo()
            {
                type = _myMC.NavInfo.type,
                object_id = _myMC.NavInfo.object_id,
                page_url = CategoryHelper.GetPageURIFromCategory(Category.SystemProtections)
            };
            Tree.Instance.RequestNavigate(nAvInfo);
            Tree.Instance.SelectNode(CategoryHelper.GetNodeCategoryPath(Category.SystemProtections, _myMC));
        }

        public ICommand TorqueLoopTuningCommand { get; set; }

        public void OnTorqueLoopTuning(object arg)
        {
            try
            {
                // The test object belongs to the node with this controller's NodeID on the first
                // channel; any lookup failure, such as an empty channel list, is caught below and
                // shown as an error.
                var test = _myMC.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(_myMC.OnlineInfo.NodeID).OnlineIdentificationMultisinusTest;

                // A missing test or one that reports it cannot run is shown as unsupported
                // firmware, not as an exception.
                if (test != null && test.CanTestRun())
                {
                    TorqueTuningWindow wizard = new TorqueTuningWindow(_myMC);
                    wizard.Owner = Application.Current.MainWindow;
                    wizard.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    RadWindowInteropHelper.SetShowInTaskbar(wizard, true);
                    wizard.ShowDialog();
                    wizard.BringToFront();
                }
                else
                {
                    MCManagerClass.ShowError("Unable to open wizard. The current Drive FW version does not support it.");
                    return;
                }
            }
            catch (Exception exc)
            {
                MCManagerClass.ShowError("Unable to open Torque Loop Tuning window: " + exc.Message);
            }
        }

        #endregion Commands

        #region Private

        /// <summary>
        /// Set in OnNavigatedTo from the "ID" parameter; most getters and every command dereference
        /// it.
        /// </summary>
        MCManager.Models.MotionController _myMC;

        /// <summary>
        /// The editable settings that the bound value properties read and write.
        /// </summary>
        private SettingsCurrentLoop _currentLoop;

        /// <summary>
        /// The ConfigHelperSync copy, used only as the comparison baseline for Color and Sync
        /// properties.
        /// </summary>
        private SettingsCurrentLoop _currentLoopSynch;

        /// <summary>
        /// Last real gains written by the real-gain getters and setters;
        /// convertRealTorquePIToMotionLab reads both.
        /// </summary>
        private double _kpValue;
        private double _kiValue;

        private NavigationContext _navigationContext;

        /// <summary>
        /// Detaches the handler before dropping each reference, so the old settings objects stop
        /// raising events into this view model.
        /// </summary>
        private void ResetLocalModelSettingsVariables()
        {
            if (_currentLoop != null)
            {
                _currentLoop.PropertyChanged -= _settings_PropertyChanged;
            }
            if (_currentLoopSynch != null)
            {
                _currentLoopSynch.PropertyChanged -= _settings_PropertyChanged;
            }
            _currentLoop = null;
            _currentLoopSynch = null;
        }

        /// <summary>
        /// Raises value properties only; colors are raised separately by UpdateParameterColors.
        /// </summary>
        private void UpdateParameterValues()
        {
            // Control Loop tab strings
            OnPropertyChanged("TorqueOffset");
            OnPropertyChanged("TorqueUnits");
            OnPropertyChanged("IsIntegerTorque");

            // PI Control Loop properties 
            OnPropertyChanged("ProportionalGain");
            OnPropertyChanged("RealProportionalGain");
            OnPropertyChanged("IntegralGain");
            OnPropertyChanged("RealIntegralGain");
            OnPropertyChanged("ConstantScaling");

            OnPropertyChanged("TorqueDemandLowPassFilterCutoffFrequency");
            OnPropertyChanged("TorqueDemandLowPassFilterMaximumCutoffFrequency");
            OnPropertyChanged("TorqueDemandLowPassFilterEnabled");
            OnPropertyChanged("IsTorqueDemandLowPassFilterEnabledSync");

            // Design specific properties
            OnPropertyChanged("SystemProtectionsResume");
            OnPropertyChanged("LimitsResume");
            OnPropertyChanged("MaximumCurrent");
            OnPropertyChanged("MaximumTorqueLimit");
            OnPropertyChanged("MinimumTorqueLimit");
        }

        private void UpdateVisibilities()
        {
            OnPropertyChanged("TorqueDemandLowPassFilterVisibility");
        }

        private void UpdateParameterColors()
        {
            // Control Loop tab strings
            OnPropertyChanged("TorqueOffsetColor");

            // PI Control Loop properties 
            OnPropertyChanged("ProportionalGainColor");
            OnPropertyChanged("IntegralGainColor");
            OnPropertyChanged("ConstantScalingColor");
            OnPropertyChanged("TorqueDemandLowPassFilterCutoffFrequencyColor");
            OnPropertyChanged("TorqueDemandLowPassFilterEnabledColor");
        }

        /// <summary>
        /// Any failure while binding, such as missing settings, is shown as an error message rather
        /// than thrown to the navigation code.
        /// </summary>
        private void GetParameters()
        {
            try
            {
                // Cotrol Loop tab strings
                _currentLoop = _myMC.ConfigHelper.CurrentLoopSettings;
                // Both objects are subscribed so that changes to either the edited or the baseline
                // values refresh the value and its color.
                _currentLoop.PropertyChanged += _settings_PropertyChanged;

                _currentLoopSynch = _myMC.ConfigHelperSync.CurrentLoopSettings;
                _currentLoopSynch.PropertyChanged += _settings_PropertyChanged;

                // Update View model and settings colors
                AfterReadWriteParameters();
            }
            catch (Exception e)
            {
                MCManagerClass.ShowError(e.Message);
            }
        }
        #endregion Private
    }
}
