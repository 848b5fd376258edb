/*
 * View model for a page that shows and edits one motion controller's position-loop gains within
 * Prism region navigation. OnNavigatedTo uses the "ID" parameter to look up the controller. It
 * takes two position-loop settings objects from it: the one being edited and the one from
 * ConfigHelperSync. It subscribes to their change events and registers refresh callbacks with the
 * toolbar. The raw gain properties read and write the edited object, the Real* properties scale
 * those raw integers, and the *Color properties compare the two objects. Commands move to the
 * current-loop or position-sensor pages, or open a tuning window. OnNavigatedFrom copies the
 * models back unless the connection is lost, then detaches everything.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Navigation;
using MCManager;
using MCManager.Models;
using MCManager.Models.Enums;
using static MCManager.ResourceNames;
using MCManager.ViewModels.ViewHelpers;
using MCSettings.Views;

namespace MCSettings.ViewModels
{
    /// <summary>
    /// Nearly every getter dereferences _myMC or the loop settings, which only OnNavigatedTo
    /// assigns. Bindings therefore produce meaningful values only after a navigation that carried
    /// an "ID" parameter.
    /// </summary>
    public class PositionControlViewModel : ViewModelBase, INavigationAware, IRegionMemberLifetime
    {
        private readonly IRegionManager _regionManager;
        /// <summary>
        /// Controller chosen by the last navigation; it stays null until the first navigation with
        /// an ID.
        /// </summary>
        private MotionController _myMC;

        /// <summary>
        /// Settings object that the raw and Real* properties read and write; it comes from
        /// ConfigHelper.
        /// </summary>
        private SettingsPositionLoop _positionLoop;
        /// <summary>
        /// Second settings object, from ConfigHelperSync, used only as the reference the *Color
        /// properties compare against.
        /// </summary>
        private SettingsPositionLoop _positionLoopSynch;

        public PositionControlViewModel()
        {
            _regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();

            // Both settings fields are still null here, so this only sets them to null; the
            // unsubscribe branches matter when it runs again from OnNavigatedFrom.
            ResetLocalModelSettingsVariables();
            
            TorqueControlNavigationCommand = new DelegateCommand<object>(OnTorqueControlNavigate);
            PositionSensorNavigationCommand = new DelegateCommand<object>(OnPositionSensorNavigate);
            PositionLoopTuningCommand = new DelegateCommand<object>(OnPositionLoopTuning);
        }

        #region General
        public string HeaderImage
        {
            get { return (string)ImageConverter.Convert(null, null, "loops_48.png", null); }
        }

        /// <summary>
        /// Exact, case-sensitive string comparison: "yes", an empty string or null all give false.
        /// </summary>
        public bool IsTorqueControlLoopEnabled
        {
            get { return _myMC.ConfigHelper.LoopsConfigSettings.EnableTorqueLoopValue == "Yes" ? true : false; }
        }

        public string TorqueControlResume
        {
            get { return CategoryHelper.GetResumeCategoryInfo(Category.CurrentLoop, _myMC); }
        }

        public string PositionSensorName
        {
            get { return _myMC.ConfigHelper.FeedbacksSettings.PositionSensor.GetLocalizedDescription(); }
        }

        /// <summary>
        /// Digital encoder, SSI absolute encoder and digital halls share one icon; analog halls and
        /// analog signal share another. Sensor types without a case that sets it return an empty
        /// string.
        /// </summary>
        public string PositionSensorImage
        {
            get
            {
                string s = string.Empty;

                switch (_myMC.ConfigHelper.FeedbacksSettings.PositionSensor)
                {
                    case PositionFeedbacks.DigitalEncoder: s = (string)ImageConverter.Convert(null, null, "encoder_digital_24.png", null);
                        break;
                    case PositionFeedbacks.SSIAbsoluteEncoder: s = (string)ImageConverter.Convert(null, null, "encoder_digital_24.png", null);
                        break;
                    case PositionFeedbacks.DigitalHalls: s = (string)ImageConverter.Convert(null, null, "encoder_digital_24.png", null);
                        break;
                    case PositionFeedbacks.AnalogHalls: s = (string)ImageConverter.Convert(null, null, "analog_sensor_24.png", null);
                        break;
                    case PositionFeedbacks.AnalogSignal: s = (string)ImageConverter.Convert(null, null, "analog_sensor_24.png", null);
                        break;
                    case PositionFeedbacks.SinCos: s = (string)ImageConverter.Convert(null, null, "sincos_24.png", null);
                        break;
                    case PositionFeedbacks.PWMSignal: break;
                    case PositionFeedbacks.Resolver: break;
                    case PositionFeedbacks.Sensorless: break;
                    case PositionFeedbacks.Simulated: break;
                    case PositionFeedbacks.None: break;
                    case PositionFeedbacks.Panasonic: break;

                    default: break;
                }
                
                return s;
            }
        }

        /// <summary>
        /// Maps the sensor type to the Category whose summary text is shown; sensor types without a
        /// matching category get an empty string.
        /// </summary>
        public string PositionSensorResume
        {
            get
            {
                string s = string.Empty;

                switch (_myMC.ConfigHelper.FeedbacksSettings.PositionSensor)
                {
                    case PositionFeedbacks.DigitalEncoder: s = CategoryHelper.GetResumeCategoryInfo(Category.DigitalEncoder, _myMC);
                        break;
                    case PositionFeedbacks.SSIAbsoluteEncoder: s = CategoryHelper.GetResumeCategoryInfo(Category.SSIAbsoluteEncoder, _myMC);
                        break;
                    case PositionFeedbacks.DigitalHalls: s = CategoryHelper.GetResumeCategoryInfo(Category.DigitalHalls, _myMC);
                        break;
                    case PositionFeedbacks.AnalogHalls: s = CategoryHelper.GetResumeCategoryInfo(Category.AnalogHalls, _myMC);
                        break;
                    case PositionFeedbacks.AnalogSignal: s = CategoryHelper.GetResumeCategoryInfo(Category.AnalogSignal, _myMC);
                        break;
                    case PositionFeedbacks.SinCos: s = CategoryHelper.GetResumeCategoryInfo(Category.SinCosEncoder, _myMC);
                        break;
                    case PositionFeedbacks.PWMSignal: break;
                    case PositionFeedbacks.Resolver: break;
                    case PositionFeedbacks.Sensorless: break;
                    case PositionFeedbacks.Simulated: break;
                    case PositionFeedbacks.None: break;
                    case PositionFeedbacks.Panasonic: break;
                    default: break;
                }

                return s;
            }
        }

        /// <summary>
        /// False only for Panasonic, Simulated, None and Sensorless; every other sensor type,
        /// including ones with no image or summary, counts as configurable.
        /// </summary>
        public bool CanConfigurePositionSensor
        {
            get
            {
                return _myMC.ConfigHelper.FeedbacksSettings.PositionSensor != PositionFeedbacks.Panasonic &&
                    _myMC.ConfigHelper.FeedbacksSettings.PositionSensor != PositionFeedbacks.Simulated &&
                    _myMC.ConfigHelper.FeedbacksSettings.PositionSensor != PositionFeedbacks.None &&
                    _myMC.ConfigHelper.FeedbacksSettings.PositionSensor != PositionFeedbacks.Sensorless;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Raw integer as stored in the settings object. Assigning it raises no notification here;
        /// refresh comes from the model's own PropertyChanged via _settings_PropertyChanged.
        /// </summary>
        public UInt32 ProportionalGain
        {
            get { return _positionLoop.ProportionalGain; }
            set 
            {
                _positionLoop.ProportionalGain = value;
            }
        }

        /// <summary>
        /// Raw value is fixed-point with 16 fractional bits. Example: raw 98304 / 65536 = 1.5, and
        /// setting 1.5 stores 98304.
        /// </summary>
        public double RealProportionalGain
        {
            get { return (double)_positionLoop.ProportionalGain / 0x0001_0000; }
            // Unlike the other Real* setters this truncates instead of rounding: 0.00002 * 65536 =
            // 1.31 stores 1.
            set { _positionLoop.ProportionalGain = (UInt32)(0x0001_0000 * value); }
        }

        /// <summary>
        /// ModifiedBrush whenever the edited value differs from the ConfigHelperSync value,
        /// BaseBrush when they match; the other *Color properties follow the same rule.
        /// </summary>
        public Brush ProportionalGainColor
        {
            get { return _positionLoop.ProportionalGain != _positionLoopSynch.ProportionalGain ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush; }
        }

        public UInt32 IntegralGain
        {
            get { return _positionLoop.IntegralGain; }
            set
            {
                _positionLoop.IntegralGain = value;
            }
        }

        /// <summary>
        /// Scaled by 65.536. Setting 10 stores Math.Round(655.36) = 655, which reads back as about
        /// 9.9945, so round trips are not exact.
        /// </summary>
        public double RealIntegralGain
        {
            get { return (double)_positionLoop.IntegralGain / 65.536; }
            set { _positionLoop.IntegralGain = (UInt32)Math.Round(value * 65.536); }
        }

        public Brush IntegralGainColor
        {
            get { return _positionLoop.IntegralGain != _positionLoopSynch.IntegralGain ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush; }
        }

        public UInt32 DerivativeGain
        {
            get { return _positionLoop.DerivativeGain; }
            set
            {
                _positionLoop.DerivativeGain = value;
            }
        }

        /// <summary>
        /// Scaled by 65536000. Example: raw 65536 reads as 0.001, and setting 0.002 stores 131072.
        /// </summary>
        public double RealDerivativeGain
        {
            get { return (double)_positionLoop.DerivativeGain / 65536000; }
            set { _positionLoop.DerivativeGain = (UInt32)Math.Round(value * 65536000); }
        }

        public Brush DerivativeGainColor
        {
            get { return _positionLoop.DerivativeGain != _positionLoopSynch.DerivativeGain ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush; }
        }

        /// <summary>
        /// Has no Real* counterpart, so it is shown only as the raw integer.
        /// </summary>
        public UInt32 IntegralAWGain
        {
            get { return _positionLoop.IntegralAWGain; }
            set
            {
                _positionLoop.IntegralAWGain = value;
            }
        }

        public Brush IntegralAWGainColor
        {
            get { return _positionLoop.IntegralAWGain != _positionLoopSynch.IntegralAWGain ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush; }
        }

        public UInt32 VelocityFFGain
        {
            get { return _positionLoop.VelocityFFGain; }
            set
            {
                _positionLoop.VelocityFFGain = value;
            }
        }

        /// <summary>
        /// 16 fractional bits with rounding: raw 32768 reads as 0.5, and setting 0.25 stores 16384.
        /// </summary>
        public double RealVelocityFFGain
        {
            get { return (double)_positionLoop.VelocityFFGain / 65536; }
            set { _positionLoop.VelocityFFGain = (UInt32)Math.Round(value * 65536); }
        }

        public Brush VelocityFFGainColor
        {
            get { return _positionLoop.VelocityFFGain != _positionLoopSynch.VelocityFFGain ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush; }
        }

        public UInt32 AccelerationFFGain
        {
            get { return _positionLoop.AccelerationFFGain; }
            set
            {
                _positionLoop.AccelerationFFGain = value;
            }
        }

        /// <summary>
        /// Same scaling as the velocity feed-forward gain: raw 65536 reads as 1.0.
        /// </summary>
        public double RealAccelerationFFGain
        {
            get { return (double)_positionLoop.AccelerationFFGain / 65536; }
            set { _positionLoop.AccelerationFFGain = (UInt32)Math.Round(value * 65536); }
        }

        public Brush AccelerationFFGainColor
        {
            get { return _positionLoop.AccelerationFFGain != _positionLoopSynch.AccelerationFFGain ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush; }
        }

        public UInt32 IntegralLimit
        {
            get { return _positionLoop.IntegralLimit; }
            set
            {
                _positionLoop.IntegralLimit = value;
            }
        }

        /// <summary>
        /// Divides by 1000 and multiplies by 32768. Raw 1000 reads as 32768. Setting 100 stores
        /// Math.Round(3.05) = 3, which reads back as 98.304, so small values lose most of their
        /// precision.
        /// </summary>
        public double RealIntegralLimit
        {
            get { return ((double)_positionLoop.IntegralLimit / 1000) * 32768; }
            set { _positionLoop.IntegralLimit = (UInt32)Math.Round(value * 1000 / 32768); }
        }

        public Brush IntegralLimitColor
        {
            get { return _positionLoop.IntegralLimit != _positionLoopSynch.IntegralLimit ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush; }
        }

        /// <summary>
        /// Convert.ToBoolean gives false for null. If the setting is text, it accepts only "true"
        /// or "false" in any letter case and throws FormatException for anything else.
        /// </summary>
        public bool IsNativeUnitsEnabled
        {
            get { return Convert.ToBoolean(ConfigurationManager.Instance.GetValue("Control Loop native units")); }
        }
        #endregion

        #region Logic
        /// <summary>
        /// Returning true tells Prism to reuse this instance for any navigation request to this
        /// view.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Without an "ID" parameter nothing is loaded and all controller-based state stays as
            // it was.
            if (navigationContext.Parameters["ID"] != null)
            {
                var drive = navigationContext.Parameters["ID"];
                MCManagerClass.Instance.CurrentDriveInfo.Name = drive;

                _myMC = MCManagerClass.Instance.getOnlineMCByName(drive);
                // Removing before adding keeps a single subscription even if this instance is
                // navigated to again; C# delegate removal matches on target and method, so a new
                // delegate instance still removes the earlier one.
                _myMC.UnitsConverter.PropertyChanged -= new PropertyChangedEventHandler(UnitsConverter_PropertyChanged);
                _myMC.UnitsConverter.PropertyChanged += new PropertyChangedEventHandler(UnitsConverter_PropertyChanged);
                _myMC.ConfigHelper.MotionSettings.PropertyChanged -= new PropertyChangedEventHandler(MotionSettings_PropertyChanged);
                _myMC.ConfigHelper.MotionSettings.PropertyChanged += new PropertyChangedEventHandler(MotionSettings_PropertyChanged);

                // Must run before the dictionary update below so the settings fields are set when
                // their change events fire.
                GetParameters();

                // The toolbar holds a single callback per action, so this page replaces whatever
                // the previous page registered; OnNavigatedFrom clears them again.
                Toolbar.Instance.AfterReadParametersDelegate = AfterReadWriteParameters;
                Toolbar.Instance.AfterWriteParametersDelegate = AfterReadWriteParameters;

                // Fills the position-loop models from the controller's dictionary; any changed
                // properties reach the view through _settings_PropertyChanged.
                CategoryHelper.UpdateModelsFromDictionaryFromCategory(Category.PositionLoop, _myMC);

                // Repeats the full refresh after the models update, so values, visibility and
                // colors reflect the loaded data.
                AfterReadWriteParameters();
            }
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            if (_myMC != null)
            {
                // When the connection is lost, the write-back to the dictionary and the tree image
                // update are skipped, but the handlers below are still detached.
                if (!_myMC.ConnectionLost)
                {
                    CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.PositionLoop, _myMC);
                    Tree.Instance.UpdateNodeNotSyncImageVisibility(CategoryHelper.GetNodeCategoryPath(Category.PositionLoop, _myMC), _myMC);
                }

                _myMC.UnitsConverter.PropertyChanged -= new PropertyChangedEventHandler(UnitsConverter_PropertyChanged);
                _myMC.ConfigHelper.MotionSettings.PropertyChanged -= new PropertyChangedEventHandler(MotionSettings_PropertyChanged);
            }

            // This viewModel is getting deactivated , reset the delegate to null,
            // Should be set the needed methods at the next loaded viewmodel 
            Toolbar.Instance.AfterReadParametersDelegate = null;
            Toolbar.Instance.AfterWriteParametersDelegate = null;

            // Detaches the handlers that GetParameters attached, so the old settings objects no
            // longer call into this instance.
            ResetLocalModelSettingsVariables();
        }

        /// <summary>
        /// False makes Prism remove this view from the region when it is navigated away from, so
        /// later visits build a new instance.
        /// </summary>
        public bool KeepAlive
        {
            get { return false; }
        }

        /// <summary>
        /// Full refresh used after toolbar reads and writes: values first, then torque-loop
        /// visibility, then modified-state colors.
        /// </summary>
        private void AfterReadWriteParameters()
        {
            UpdateParameterValues();
            UpdateVisibilities();
            UpdateParameterColors();
        }

        /// <summary>
        /// Relies on the model's property names matching this class's raw property names, so
        /// "ProportionalGain" also refreshes "ProportionalGainColor". The Real* properties are not
        /// raised here; they refresh through UpdateParameterValues.
        /// </summary>
        private void _settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(e.PropertyName);
            OnPropertyChanged(e.PropertyName + "Color");
        }

        /// <summary>
        /// Unit changes only re-raise the values; colors and visibility are left as they are.
        /// </summary>
        private void UnitsConverter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_myMC != null && !_myMC.ConnectionLost)
            {
                UpdateParameterValues();
            }
        }

        /// <summary>
        /// Only an OperationMode change triggers the visibility refresh; other motion setting
        /// changes are ignored.
        /// </summary>
        private void MotionSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "OperationMode")
            {
                UpdateVisibilities();
            }
        }
        #endregion

        #region Actions
        #region Torque Control
        public ICommand TorqueControlNavigationCommand { get; set; }
        /// <summary>
        /// Keeps the controller's navigation type and object id and swaps in the current-loop page,
        /// then selects the matching tree node.
        /// </summary>
        public void OnTorqueControlNavigate(object arg)
        {
            NavigationInfo navigationInfo = new NavigationInfo() { type = _myMC.NavInfo.type, object_id = _myMC.NavInfo.object_id };
            navigationInfo.page_url = CategoryHelper.GetPageURIFromCategory(Category.CurrentLoop);

            Tree.Instance.RequestNavigate(navigationInfo);
            Tree.Instance.SelectNode(CategoryHelper.GetNodeCategoryPath(Category.CurrentLoop, _myMC));
        }

        #endregion

        #region Position Sensor
        public ICommand PositionSensorNavigationCommand { get; set; }
        /// <summary>
        /// Builds the target page from the active sensor type, using the same sensor-to-category
        /// mapping as PositionSensorResume.
        /// </summary>
        public void OnPositionSensorNavigate(object arg)
        {
            NavigationInfo navigationInfo = new NavigationInfo() { type = _myMC.NavInfo.type, object_id = _myMC.NavInfo.object_id };
            // Sensor types without a settings page leave Unknown, which is still passed on to
            // the tree.
            Category category = Category.Unknown;

            switch (_myMC.ConfigHelper.FeedbacksSettings.PositionSensor)
            {
                case PositionFeedbacks.DigitalEncoder: category = Category.DigitalEncoder;
                    break;
                case PositionFeedbacks.SSIAbsoluteEncoder: category = Category.SSIAbsoluteEncoder;
                    break;
                case PositionFeedbacks.DigitalHalls: category = Category.DigitalHalls;
                    break;
                case PositionFeedbacks.AnalogHalls: category = Category.AnalogHalls;
                    break;
                case PositionFeedbacks.AnalogSignal: category = Category.AnalogSignal;
                    break;
                case PositionFeedbacks.SinCos: category = Category.SinCosEncoder;
                    break;
                case PositionFeedbacks.PWMSignal: break;
                case PositionFeedbacks.Resolver: break;
                case PositionFeedbacks.Sensorless: break;
                case PositionFeedbacks.Simulated: break;
                case PositionFeedbacks.None: break;
                case PositionFeedbacks.Panasonic: break;
                default: break;
            }

            navigationInfo.page_url = CategoryHelper.GetPageURIFromCategory(category);

            Tree.Instance.RequestNavigate(navigationInfo);
            Tree.Instance.SelectNode(CategoryHelper.GetNodeCategoryPath(category, _myMC));
        }

        #endregion

        #region Tuning
        public ICommand PositionLoopTuningCommand { get; set; }
        /// <summary>
        /// The window is owned by the main window and shown in the taskbar; construction or display
        /// failures are reported as an error message instead of propagating.
        /// </summary>
        public void OnPositionLoopTuning(object arg)
        {
            try
            {
                PositionTuningWindow positionTuningWindow = new PositionTuningWindow(_myMC);
                positionTuningWindow.Owner = Application.Current.MainWindow;
                positionTuningWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;

                RadWindowInteropHelper.SetShowInTaskbar(positionTuningWindow, true);
                positionTuningWindow.ShowDialog();
                positionTuningWindow.BringToFront();
            }
            catch (Exception ex)
            {
                MCManagerClass.ShowError("Unable to open Position Loop Tuning window: " + ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// Handlers are removed before the fields are cleared, since after nulling the old objects
        /// could no longer be reached to unsubscribe.
        /// </summary>
        private void ResetLocalModelSettingsVariables()
        {
            if (_positionLoop != null)
                _positionLoop.PropertyChanged -= new PropertyChangedEventHandler(_settings_PropertyChanged);
            if (_positionLoopSynch != null)
                _positionLoopSynch.PropertyChanged -= new PropertyChangedEventHandler(_settings_PropertyChanged);

            _positionLoop = null;
            _positionLoopSynch = null;
        }

        /// <summary>
        /// Raises every raw and Real* value property except RealIntegralAWGain, which does not
        /// exist.
        /// </summary>
        private void UpdateParameterValues()
        {
            OnPropertyChanged("ProportionalGain");
            OnPropertyChanged("RealProportionalGain");
            OnPropertyChanged("IntegralGain");
            OnPropertyChanged("RealIntegralGain");
            OnPropertyChanged("DerivativeGain");
            OnPropertyChanged("RealDerivativeGain");
            OnPropertyChanged("IntegralAWGain");
            OnPropertyChanged("VelocityFFGain");
            OnPropertyChanged("RealVelocityFFGain");
            OnPropertyChanged("AccelerationFFGain");
            OnPropertyChanged("RealAccelerationFFGain");
            OnPropertyChanged("IntegralLimit");
            OnPropertyChanged("RealIntegralLimit");
        }

        private void UpdateVisibilities()
        {
            OnPropertyChanged("IsTorqueControlLoopEnabled");
        }

        /// <summary>
        /// Needed after reads and writes because either settings object may change, which changes
        /// each comparison result.
        /// </summary>
        private void UpdateParameterColors()
        {
            OnPropertyChanged("ProportionalGainColor");
            OnPropertyChanged("IntegralGainColor");
            OnPropertyChanged("DerivativeGainColor");
            OnPropertyChanged("IntegralAWGainColor");
            OnPropertyChanged("VelocityFFGainColor");
            OnPropertyChanged("AccelerationFFGainColor");
            OnPropertyChanged("IntegralLimitColor");
        }

        /// <summary>
        /// Both settings objects are taken by reference from the controller, so edits through the
        /// properties go straight into ConfigHelper.PositionLoopSettings.
        /// </summary>
        private void GetParameters()
        {
            try
            {
                _positionLoop = _myMC.ConfigHelper.PositionLoopSettings;
                _positionLoop.PropertyChanged += new PropertyChangedEventHandler(_settings_PropertyChanged);
                _positionLoopSynch = _myMC.ConfigHelperSync.PositionLoopSettings;
                _positionLoopSynch.PropertyChanged += new PropertyChangedEventHandler(_settings_PropertyChanged);

                AfterReadWriteParameters();
            }
            catch (Exception ex)
            {
                // A failure here leaves the fields possibly unset, and the error is only shown to
                // the user.
                MCManagerClass.ShowError(ex.Message);
            }
        }
        #endregion
    }
}
