/*
 * View model for a controller's velocity loop page, driven by Prism region navigation.
 * OnNavigatedTo reads the "ID" parameter, looks up the online controller, and binds to two
 * VelocityLoopSettings objects: the editable one from ConfigHelper and the one from
 * ConfigHelperSync, which serves only as the reference for comparison. Raw gain properties pass
 * straight through to the editable settings, Real* properties rescale them from fixed-point, and
 * *Color properties switch brush when the editable value differs from the reference. Sensor
 * properties and commands describe the configured position and velocity sensors, navigate the tree
 * to their pages, or open the tuning window. OnNavigatedFrom calls CategoryHelper for the
 * VelocityLoop category, detaches every handler and nulls the settings; almost every getter
 * dereferences these fields, so bindings read them only between the two navigation calls.
 */
using System;
using System.ComponentModel;
using System.Text;
using Telerik.Windows.Controls;
using CommonServiceLocator;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Commands;
using MCManager;

using static MCManager.ResourceNames;
using System.Windows;
using System.ComponentModel.Design;
using System.Windows.Input;

using MCManager.Models;
using System.Windows.Media;
using MCManager.Models.Enums;
using MCManager.ViewModels;
using MCManager.ViewModels.ViewHelpers;

namespace MCSettings.ViewModels
{
    /// <summary>
    /// Because KeepAlive returns false, Prism removes this view from its region once navigated
    /// away, so each visit normally works on a fresh instance whose fields start null.
    /// </summary>
    public class VelocityControlViewModel : ViewModelBase, INavigationAware, IRegionMemberLifetime
    {
        private readonly IRegionManager _regionManager;

        /// <summary>
        /// Set only in OnNavigatedTo and never cleared; the sensor, visibility and navigation
        /// members dereference it unchecked, so any of them read before a navigation with an "ID"
        /// throws NullReferenceException.
        /// </summary>
        private MotionController _myMC = null;
        /// <summary>
        /// Editable settings that the parameter properties read and write; attached to
        /// _settings_PropertyChanged in GetParameters and detached in
        /// ResetLocalModelSettingsVariables.
        /// </summary>
        private SettingsVelocityLoop _velocityLoop = null;
        /// <summary>
        /// Reference settings that are never written here; only the *Color getters read them, and
        /// their change events are forwarded like those of _velocityLoop, so a change here also
        /// triggers a recolour.
        /// </summary>
        private SettingsVelocityLoop _velocityLoopSynch = null;

        #region Initialization
        public VelocityControlViewModel()
        {
            _regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();

            // Both settings fields are still null at construction, so this call only leaves them
            // null; the same method detaches the handlers on leaving the page.
            ResetLocalModelSettingsVariables();

            // The commands are built once, but each handler reads _myMC and its sensor settings
            // when executed, so they follow whichever controller the latest navigation selected.
            VelocitySensorNavigationCommand = new DelegateCommand<Object>(OnVelocitySensorNavigate);
            TorqueControlNavigationCommand = new DelegateCommand<Object>(OnTorqueControlNavigate);
            PositionSensorNavigationCommand = new DelegateCommand<Object>(OnPositionSensorNavigate);
            VelocityLoopTuningCommand = new DelegateCommand<Object>(OnVelocityLoopTuning);
        }
        #endregion

        #region Properties
        /// <summary>
        /// The file name goes in as the converter parameter; "as String" yields null, not an
        /// exception, if the converter returns something else.
        /// </summary>
        public String HeaderImage { get { return ImageConverter.Convert(null, null, "loops_48.png", null) as String; } }
        /// <summary>
        /// Exact, case-sensitive comparison with "Yes": "yes" or any other text reads as disabled.
        /// UpdateVisibilities raises this one after a read/write and when OperationMode changes.
        /// </summary>
        public bool IsTorqueControlLoopEnabled {
            get { return (_myMC.ConfigHelper.LoopsConfigSettings.EnableTorqueLoopValue == "Yes"); } }
        /// <summary>
        /// True only when velocity is estimated from the position sensor; every other velocity
        /// source gives false.
        /// </summary>
        public bool IsPositionSensorUsed { get { return (_myMC.ConfigHelper.FeedbacksSettings.VelocitySensor == VelocityFeedbacks.EstimateFromPosition); } }
        public String TorqueControlResume { get { return CategoryHelper.GetResumeCategoryInfo(Category.CurrentLoop, _myMC); } }
        public String PositionSensorName { get { return _myMC.ConfigHelper.FeedbacksSettings.PositionSensor.GetLocalizedDescription(); } }
        /// <summary>
        /// Digital encoder, SSI absolute encoder and digital halls share one icon, analog halls and
        /// analog signal share another, SinCos has its own; every other value, including any not
        /// listed, returns the empty string.
        /// </summary>
        public String PositionSensorImage
        {
            get
            {
                String lValue = String.Empty;
                switch (_myMC.ConfigHelper.FeedbacksSettings.PositionSensor)
                {
                    case PositionFeedbacks.DigitalEncoder:
                        lValue = ImageConverter.Convert(null, null, "encoder_digital_24.png", null) as String;
                        break;
                    case PositionFeedbacks.SSIAbsoluteEncoder:
                        lValue = ImageConverter.Convert(null, null, "encoder_digital_24.png", null) as String;
                        break;
                    case PositionFeedbacks.DigitalHalls:
                        lValue = ImageConverter.Convert(null, null, "encoder_digital_24.png", null) as String;
                        break;
                    case PositionFeedbacks.AnalogHalls:
                        lValue = ImageConverter.Convert(null, null, "analog_sensor_24.png", null) as String;
                        break;
                    case PositionFeedbacks.AnalogSignal:
                        lValue = ImageConverter.Convert(null, null, "analog_sensor_24.png", null) as String;
                        break;
                    case PositionFeedbacks.SinCos:
                        lValue = ImageConverter.Convert(null, null, "sincos_24.png", null) as String;
                        break;
                    case PositionFeedbacks.PWMSignal:
                        break;
                    case PositionFeedbacks.Resolver:
                        break;
                    case PositionFeedbacks.Sensorless:
                        break;
                    case PositionFeedbacks.Simulated:
                        break;
                    case PositionFeedbacks.None:
                        break;
                    case PositionFeedbacks.Panasonic:
                        break;
                }
                return lValue;
            }
        }
        /// <summary>
        /// Maps the sensor to its Category the same way OnPositionSensorNavigate does; sensors with
        /// no category return the empty string rather than calling CategoryHelper.
        /// </summary>
        public String PositionSensorResume
        {
            get
            {
                String lValue = String.Empty;
                switch (_myMC.ConfigHelper.FeedbacksSettings.PositionSensor)
                {
                    case PositionFeedbacks.DigitalEncoder:
                        lValue = CategoryHelper.GetResumeCategoryInfo(Category.DigitalEncoder, _myMC);
                        break;
                    case PositionFeedbacks.SSIAbsoluteEncoder:
                        lValue = CategoryHelper.GetResumeCategoryInfo(Category.SSIAbsoluteEncoder, _myMC);
                        break;
                    case PositionFeedbacks.DigitalHalls:
                        lValue = CategoryHelper.GetResumeCategoryInfo(Category.DigitalHalls, _myMC);
                        break;
                    case PositionFeedbacks.AnalogHalls:
                        lValue = CategoryHelper.GetResumeCategoryInfo(Category.AnalogHalls, _myMC);
                        break;
                    case PositionFeedbacks.AnalogSignal:
                        lValue = CategoryHelper.GetResumeCategoryInfo(Category.AnalogSignal, _myMC);
                        break;
                    case PositionFeedbacks.SinCos:
                        lValue = CategoryHelper.GetResumeCategoryInfo(Category.SinCosEncoder, _myMC);
                        break;
                    case PositionFeedbacks.PWMSignal:
                        break;
                    case PositionFeedbacks.Resolver:
                        break;
                    case PositionFeedbacks.Sensorless:
                        break;
                    case PositionFeedbacks.Simulated:
                        break;
                    case PositionFeedbacks.None:
                        break;
                    case PositionFeedbacks.Panasonic:
                        break;
                }
                return lValue;
            }
        }
        public String VelocitySensorName { get { return _myMC.ConfigHelper.FeedbacksSettings.VelocitySensor.GetLocalizedDescription(); } }
        /// <summary>
        /// Only the tachometer has an icon; the other three velocity sources return the empty
        /// string.
        /// </summary>
        public String VelocitySensorImage
        {
            get
            {
                String lValue = String.Empty;
                switch (_myMC.ConfigHelper.FeedbacksSettings.VelocitySensor)
                {
                    case VelocityFeedbacks.EstimateFromPosition:
                        break;
                    case VelocityFeedbacks.DigitalHalls:
                        break;
                    case VelocityFeedbacks.None:
                        break;
                    case VelocityFeedbacks.Tachometer:
                        lValue = ImageConverter.Convert(null, null, "tachometer_24.png", null) as String;
                        break;
                }
                return lValue;
            }
        }
        public String VelocitySensorResume
        {
            get
            {
                String lValue = String.Empty;
                switch (_myMC.ConfigHelper.FeedbacksSettings.VelocitySensor)
                {
                    case VelocityFeedbacks.EstimateFromPosition:
                        break;
                    case VelocityFeedbacks.DigitalHalls:
                        // Digital halls as velocity sensor are summarised with the digital halls
                        // position sensor category, and navigation below uses the same category.
                        lValue = CategoryHelper.GetResumeCategoryInfo(Category.DigitalHalls, _myMC);
                        break;
                    case VelocityFeedbacks.None:
                        break;
                    case VelocityFeedbacks.Tachometer:
                        lValue = CategoryHelper.GetResumeCategoryInfo(Category.AnalogTachometer, _myMC);
                        break;
                }
                return lValue;
            }
        }
        public bool CanConfigureVelocitySensor
        {
            get
            {
                // No velocity sensor, or a velocity taken from the position sensor, has no
                // configuration page to open.
                return (_myMC.ConfigHelper.FeedbacksSettings.VelocitySensor != VelocityFeedbacks.None &&
                        _myMC.ConfigHelper.FeedbacksSettings.VelocitySensor != VelocityFeedbacks.EstimateFromPosition);
            }
        }
        /// <summary>
        /// Only Panasonic, PWMSignal, Resolver and None are excluded; every other value, including
        /// Sensorless and Simulated, returns true.
        /// </summary>
        public bool CanConfigurePositionSensor
        {
            get
            {
                return (_myMC.ConfigHelper.FeedbacksSettings.PositionSensor != PositionFeedbacks.Panasonic &&
                        _myMC.ConfigHelper.FeedbacksSettings.PositionSensor != PositionFeedbacks.PWMSignal &&
                        _myMC.ConfigHelper.FeedbacksSettings.PositionSensor != PositionFeedbacks.Resolver &&
                        _myMC.ConfigHelper.FeedbacksSettings.PositionSensor != PositionFeedbacks.None);
            }
        }
        #region Parameters
        #region ProportionalGain
        /// <summary>
        /// The setter raises no notification itself; the change reaches bindings only through
        /// _velocityLoop's own PropertyChanged, which _settings_PropertyChanged re-raises under the
        /// same name and with "Color" appended.
        /// </summary>
        public UInt32 ProportionalGain
        {
            get
            {
                return _velocityLoop.ProportionalGain;
            }
            set
            {
                _velocityLoop.ProportionalGain = value;
            }
        }

        /// <summary>
        /// The raw value holds 16 fractional bits, so raw 98304 reads as 1.5. The setter's plain
        /// cast truncates instead of rounding: 1.00001 gives 65536.66 and stores 65536.
        /// </summary>
        public Double RealProportionalGain
        {
            get
            {
                return _velocityLoop.ProportionalGain / 1024.0 / 64.0; // 1024 = 2^10; 64 = 2^6
            }
            set
            {
                _velocityLoop.ProportionalGain = (UInt32)(1024.0 * 64.0 * value); // 1024 = 2^10; 64 = 2^6
                OnPropertyChanged("RealProportionalGain");
            }
        }

        /// <summary>
        /// ModifiedBrush while the edited gain differs from the reference value, BaseBrush once
        /// they match.
        /// </summary>
        public System.Windows.Media.Brush ProportionalGainColor
        {
            get
            {
                return (_velocityLoop.ProportionalGain != _velocityLoopSynch.ProportionalGain) ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush;
            }
        }
        #endregion
        #region IntegralGain
        public UInt32 IntegralGain
        {
            get
            {
                return _velocityLoop.IntegralGain;
            }
            set
            {
                _velocityLoop.IntegralGain = value;
            }
        }

        /// <summary>
        /// Raw = real × 65536 / 1000, so raw 65536 reads as 1000.0; setting 2.5 gives 163.84, which
        /// rounds to 164 and then reads back as about 2.502.
        /// </summary>
        public Double RealIntegralGain
        {
            get
            {
                return _velocityLoop.IntegralGain / 65.536; // 65.536 = 2^10 * 2^6 / 1000
            }
            set
            {
                _velocityLoop.IntegralGain = (UInt32)System.Math.Round(value * 65.536); // 65.536 = 2^10 * 2^6 / 1000
                OnPropertyChanged("RealIntegralGain");
            }
        }

        public System.Windows.Media.Brush IntegralGainColor
        {
            get
            {
                return (_velocityLoop.IntegralGain != _velocityLoopSynch.IntegralGain) ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush;
            }
        }
        #endregion
        #region DerivativeGain
        public UInt32 DerivativeGain
        {
            get
            {
                return _velocityLoop.DerivativeGain;
            }
            set
            {
                _velocityLoop.DerivativeGain = value;
            }
        }

        /// <summary>
        /// Raw = real × 65536 × 1000, so raw 65536 reads as 0.001 and setting 0.0005 stores 32768.
        /// Anything below about 7.6e-9 rounds to 0.
        /// </summary>
        public Double RealDerivativeGain
        {
            get
            {
                return _velocityLoop.DerivativeGain / 65536000.0; // 65536000 = 2^10 * 2^6 * 1000
            }
            set
            {
                _velocityLoop.DerivativeGain = (UInt32)System.Math.Round(value * 65536000.0); // 65536000 = 2^10 * 2^6 * 1000
                OnPropertyChanged("RealDerivativeGain");
            }
        }

        public System.Windows.Media.Brush DerivativeGainColor
        {
            get
            {
                return (_velocityLoop.DerivativeGain != _velocityLoopSynch.DerivativeGain) ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush;
            }
        }
        #endregion
        #region IntegralAWGain
        /// <summary>
        /// Shown and edited in raw units only; no Real counterpart exists for this gain.
        /// </summary>
        public UInt32 IntegralAWGain
        {
            get
            {
                return _velocityLoop.IntegralAWGain;
            }
            set
            {
                _velocityLoop.IntegralAWGain = value;
            }
        }

        public System.Windows.Media.Brush IntegralAWGainColor
        {
            get
            {
                return (_velocityLoop.IntegralAWGain != _velocityLoopSynch.IntegralAWGain) ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush;
            }
        }
        #endregion
        #region AccelerationFFGain
        public UInt32 AccelerationFFGain
        {
            get
            {
                return _velocityLoop.AccelerationFFGain;
            }
            set
            {
                _velocityLoop.AccelerationFFGain = value;
            }
        }
        /// <summary>
        /// Same 2^16 scale as the proportional gain, but it rounds: 0.5 stores 32768, and 0.00001
        /// (0.655 raw) rounds to 1. The setter raises no "RealAccelerationFFGain" notification of
        /// its own.
        /// </summary>
        public Double RealAccelerationFFGain
        {
            get
            {
                return _velocityLoop.AccelerationFFGain / 1024.0 / 64.0; // 1024 = 2^10; 64 = 2^6
            }
            set
            {
                _velocityLoop.AccelerationFFGain = (UInt32)System.Math.Round(value * 1024.0 * 64.0); // 1024 = 2^10; 64 = 2^6
            }
        }
        public System.Windows.Media.Brush AccelerationFFGainColor
        {
            get
            {
                return (_velocityLoop.AccelerationFFGain != _velocityLoopSynch.AccelerationFFGain) ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush;
            }
        }
        #endregion
        #region IntegralLimit
        public UInt32 IntegralLimit
        {
            get
            {
                return _velocityLoop.IntegralLimit;
            }
            set
            {
                _velocityLoop.IntegralLimit = value;
            }
        }

        /// <summary>
        /// The getter multiplies the raw value by 32.768 and the setter divides by it, so raw 1000
        /// reads as 32768.0. Setting 100 gives 3.05, stored as 3, which reads back as 98.304: steps
        /// in the real unit are 32.768 wide.
        /// </summary>
        public double RealIntegralLimit
        {
            get
            {
                return _velocityLoop.IntegralLimit / 1000.0 * 32768.0; // A % x 1000 / 2^15
            }
            set
            {
                _velocityLoop.IntegralLimit = (UInt32)System.Math.Round(value * 1000.0 / 32768.0); // A x 2^15 / 1000 %
            }
        }

        public System.Windows.Media.Brush IntegralLimitColor
        {
            get
            {
                return (_velocityLoop.IntegralLimit != _velocityLoopSynch.IntegralLimit) ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush;
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Read from configuration on every access. Null converts to false; text other than
        /// "true"/"false" in any letter case throws FormatException.
        /// </summary>
        public bool IsNativeUnitsEnabled { get { return Convert.ToBoolean(ConfigurationManager.Instance.GetValue("Control Loop native units")); } }
        #endregion
        #region INavigationAware plus IRegionMemberLifeitime implementation
        /// <summary>
        /// Returning true for every context lets Prism reuse an existing instance of this view
        /// rather than create a new one.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Without an "ID" parameter nothing happens and _myMC keeps its previous value, null on a
        /// fresh instance.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            if (navigationContext.Parameters["ID"] != null)
            {
                String lID = navigationContext.Parameters["ID"];
                // Records the selected controller name in the shared CurrentDriveInfo before the
                // lookup.
                MCManagerClass.Instance.CurrentDriveInfo.Name = lID;
                _myMC = MCManagerClass.Instance.getOnlineMCByName(lID);

                // Register with every event that affects layout changes
                _myMC.UnitsConverter.PropertyChanged -= UnitsConverter_PropertyChanged;
                _myMC.UnitsConverter.PropertyChanged += UnitsConverter_PropertyChanged;

                // Removing before adding, as with the units converter, keeps one subscription per
                // handler when the same controller is navigated to again.
                _myMC.ConfigHelper.MotionSettings.PropertyChanged -= MotionSettings_PropertyChanged;
                _myMC.ConfigHelper.MotionSettings.PropertyChanged += MotionSettings_PropertyChanged;

                // Must come before the toolbar registration and the refresh below, since those
                // read _velocityLoop and _velocityLoopSynch.
                GetParameters();

                // Register with button events
                Toolbar.Instance.AfterReadParametersDelegate = new AfterReadParametersDelegate(this.AfterReadWriteParameters);
                // The toolbar holds a single delegate per event, so these assignments replace
                // whatever another page registered; reads and writes both run the same refresh.
                Toolbar.Instance.AfterWriteParametersDelegate = new AfterWriteParametersDelegate(this.AfterReadWriteParameters);

                // Runs after GetParameters has attached the settings; its name suggests it fills
                // the models from the category dictionary, and the next call refreshes every
                // binding afterwards.
                CategoryHelper.UpdateModelsFromDictionaryFromCategory(Category.VelocityLoop, _myMC);

                AfterReadWriteParameters();
            }
        }

        /// <summary>
        /// Raises notifications for every value, the visibility flag and every colour. The toolbar
        /// calls it after a parameter read or write, and navigation calls it directly.
        /// </summary>
        private void AfterReadWriteParameters()
        {
            UpdateParameterValues();
            UpdateVisibilities();
            UpdateParameterColors();
        }

        /// <summary>
        /// Shared by both settings objects. Re-raising the same name updates the raw property, and
        /// name + "Color" updates its brush, e.g. "IntegralGain" also raises "IntegralGainColor".
        /// Real* properties are not raised here.
        /// </summary>
        private void _settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.OnPropertyChanged(e.PropertyName);
            this.OnPropertyChanged(e.PropertyName + "Color");
        }

        /// <summary>
        /// Refreshes only values, not colours or visibility, and does nothing with no controller or
        /// a lost connection.
        /// </summary>
        private void UnitsConverter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_myMC != null && !_myMC.ConnectionLost)
                UpdateParameterValues();
        }

        /// <summary>
        /// Any property other than OperationMode is ignored.
        /// </summary>
        private void MotionSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "OperationMode")
                UpdateVisibilities();
        }

        public ICommand TorqueControlNavigationCommand { get; set; }
        /// <summary>
        /// The request reuses the controller's navigation type and object id with the current loop
        /// page URI; the tree node is selected after the navigation request.
        /// </summary>
        public void OnTorqueControlNavigate(Object arg)
        {
            NavigationInfo lRequest = new NavigationInfo()
            {
                type = _myMC.NavInfo.type,
                object_id = _myMC.NavInfo.object_id,
                page_url = CategoryHelper.GetPageURIFromCategory(Category.CurrentLoop)
            };
            Tree.Instance.RequestNavigate(lRequest);
            Tree.Instance.SelectNode(CategoryHelper.GetNodeCategoryPath(Category.CurrentLoop, _myMC));
        }
        public ICommand VelocitySensorNavigationCommand { get; set; }
        /// <summary>
        /// Same pattern as the torque navigation, but the target page depends on the velocity
        /// source.
        /// </summary>
        public void OnVelocitySensorNavigate(Object arg)
        {
            NavigationInfo lRequest = new NavigationInfo()
            {
                type = _myMC.NavInfo.type,
                object_id = _myMC.NavInfo.object_id
            };
            // EstimateFromPosition and None keep Category.Unknown: the same two sources for which
            // CanConfigureVelocitySensor is false.
            Category lCategory = Category.Unknown;
            switch (_myMC.ConfigHelper.FeedbacksSettings.VelocitySensor)
            {
                case VelocityFeedbacks.EstimateFromPosition:
                    break;
                case VelocityFeedbacks.DigitalHalls:
                    lCategory = Category.DigitalHalls;
                    break;
                case VelocityFeedbacks.None:
                    break;
                case VelocityFeedbacks.Tachometer:
                    lCategory = Category.AnalogTachometer;
                    break;
            }
            lRequest.page_url = CategoryHelper.GetPageURIFromCategory(lCategory);
            Tree.Instance.RequestNavigate(lRequest);
            Tree.Instance.SelectNode(CategoryHelper.GetNodeCategoryPath(lCategory, _myMC));
        }
        public ICommand PositionSensorNavigationCommand { get; set; }
        public void OnPositionSensorNavigate(Object arg)
        {
            NavigationInfo lRequest = new NavigationInfo()
            {
                type = _myMC.NavInfo.type,
                object_id = _myMC.NavInfo.object_id
            };
            // Left as Category.Unknown for PWMSignal, Resolver, Sensorless, Simulated, None and
            // Panasonic; the mapping matches PositionSensorResume.
            Category lCategory = Category.Unknown;
            switch (_myMC.ConfigHelper.FeedbacksSettings.PositionSensor)
            {
                case PositionFeedbacks.DigitalEncoder:
                    lCategory = Category.DigitalEncoder;
                    break;
                case PositionFeedbacks.SSIAbsoluteEncoder:
                    lCategory = Category.SSIAbsoluteEncoder;
                    break;
                case PositionFeedbacks.DigitalHalls:
                    lCategory = Category.DigitalHalls;
                    break;
                case PositionFeedbacks.AnalogHalls:
                    lCategory = Category.AnalogHalls;
                    break;
                case PositionFeedbacks.AnalogSignal:
                    lCategory = Category.AnalogSignal;
                    break;
                case PositionFeedbacks.SinCos:
                    lCategory = Category.SinCosEncoder;
                    break;
                case PositionFeedbacks.PWMSignal:
                    break;
                case PositionFeedbacks.Resolver:
                    break;
                case PositionFeedbacks.Sensorless:
                    break;
                case PositionFeedbacks.Simulated:
                    break;
                case PositionFeedbacks.None:
                    break;
                case PositionFeedbacks.Panasonic:
                    break;
            }
            lRequest.page_url = CategoryHelper.GetPageURIFromCategory(lCategory);
            Tree.Instance.RequestNavigate(lRequest);
            Tree.Instance.SelectNode(CategoryHelper.GetNodeCategoryPath(lCategory, _myMC));
        }
        /// <summary>
        /// Leaving always clears the toolbar delegates and settings fields, even with no
        /// controller; only the CategoryHelper call and the tree update are skipped on a lost
        /// connection.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            if (_myMC != null)
            {
                if (!_myMC.ConnectionLost)
                {
                    CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.VelocityLoop, _myMC);
                    // Runs after the category update, so the tree node's out-of-sync indicator
                    // reflects the values just handed over.
                    Tree.Instance.UpdateNodeNotSyncImageVisibility(CategoryHelper.GetNodeCategoryPath(Category.VelocityLoop, _myMC), _myMC);
                }

                // The controller objects outlive this view, so without these removals they would
                // keep calling into a page no longer shown.
                _myMC.UnitsConverter.PropertyChanged -= UnitsConverter_PropertyChanged;
                _myMC.ConfigHelper.MotionSettings.PropertyChanged -= MotionSettings_PropertyChanged;
            }

            // Unregister with button events
            Toolbar.Instance.AfterReadParametersDelegate = null;
            Toolbar.Instance.AfterWriteParametersDelegate = null;

            this.ResetLocalModelSettingsVariables();
        }
        /// <summary>
        /// False tells Prism to remove the view from its region when it is deactivated.
        /// </summary>
        public bool KeepAlive
        {
            get
            {
                return false;
            }
        }
        #endregion

				#region VelocityLoopTuning
				public ICommand VelocityLoopTuningCommand { get; set; }
				/// <summary>
				/// Looks up the tuning test on the first channel of the device, by the controller's
				/// node id. A null test or a failed CanTestRun shows the firmware message; any
				/// exception during the lookup or window creation is caught and shown with its
				/// message.
				/// </summary>
				public void OnVelocityLoopTuning(Object arg)
				{
						MCLIB_NET.VelocityTuningTest vel_test;
						try
						{
								vel_test = _myMC.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(_myMC.OnlineInfo.NodeID).VelocityTuningTest;
								if (vel_test != null && vel_test.CanTestRun())
								{
										MCSettings.Views.VelocityTuningWindow window = new MCSettings.Views.VelocityTuningWindow(_myMC)
										{
												Owner = Application.Current.MainWindow,
												WindowStartupLocation = WindowStartupLocation.CenterScreen
										};
										Telerik.Windows.Controls.Navigation.RadWindowInteropHelper.SetShowInTaskbar(window, true);

										// ShowDialog blocks until the window closes, so
										// BringToFront runs only after that.
										window.ShowDialog();
										window.BringToFront();
								}
								else
										MCManager.Models.MCManagerClass.ShowError("Unable to open wizard. The current Drive FW version does not support it.");
						}
						catch (Exception ce)
						{
								MCManager.Models.MCManagerClass.ShowError("Unable to open Velocity Loop Tuning window: " + ce.Message);
						}
				}
				#endregion

				#region Local methods
				/// <summary>
				/// Detaches _settings_PropertyChanged before dropping the references, so the
				/// settings objects stop raising notifications into this instance; safe when the
				/// fields are already null.
				/// </summary>
				private void ResetLocalModelSettingsVariables()
        {
            // Clear all model variables
            if (_velocityLoop != null)
            {
                _velocityLoop.PropertyChanged -= _settings_PropertyChanged;
            }
            if (_velocityLoopSynch != null)
            {
                _velocityLoopSynch.PropertyChanged -= _settings_PropertyChanged;
            }

            _velocityLoop = null;
            _velocityLoopSynch = null;
        }

        /// <summary>
        /// Raw and Real names for every parameter except IntegralAWGain, which has no Real form; a
        /// new parameter property needs its name added here.
        /// </summary>
        private void UpdateParameterValues()
        {
            this.OnPropertyChanged("ProportionalGain");
            this.OnPropertyChanged("RealProportionalGain");
            this.OnPropertyChanged("IntegralGain");
            this.OnPropertyChanged("RealIntegralGain");
            this.OnPropertyChanged("DerivativeGain");
            this.OnPropertyChanged("RealDerivativeGain");
            this.OnPropertyChanged("IntegralAWGain");
            this.OnPropertyChanged("AccelerationFFGain");
            this.OnPropertyChanged("RealAccelerationFFGain");
            this.OnPropertyChanged("IntegralLimit");
            this.OnPropertyChanged("RealIntegralLimit");
        }

        /// <summary>
        /// Only the torque loop flag is refreshed; it is the one property linked to OperationMode.
        /// </summary>
        private void UpdateVisibilities()
        {
            this.OnPropertyChanged("IsTorqueControlLoopEnabled");
        }

        /// <summary>
        /// These names follow the name + "Color" pattern that _settings_PropertyChanged also
        /// raises.
        /// </summary>
        private void UpdateParameterColors()
        {
            this.OnPropertyChanged("ProportionalGainColor");
            this.OnPropertyChanged("IntegralGainColor");
            this.OnPropertyChanged("DerivativeGainColor");
            this.OnPropertyChanged("IntegralAWGainColor");
            this.OnPropertyChanged("AccelerationFFGainColor");
            this.OnPropertyChanged("IntegralLimitColor");
        }

        /// <summary>
        /// Subscribes to both settings objects, then refreshes every binding. Any exception, for
        /// example a null settings object, is shown as an error and may leave the fields only
        /// partly set.
        /// </summary>
        private void GetParameters()
        {
            try
            {
                _velocityLoop = _myMC.ConfigHelper.VelocityLoopSettings;
                _velocityLoop.PropertyChanged += _settings_PropertyChanged;
                _velocityLoopSynch = _myMC.ConfigHelperSync.VelocityLoopSettings;
                _velocityLoopSynch.PropertyChanged += _settings_PropertyChanged;

                AfterReadWriteParameters();
            }
            catch (Exception e)
            {
                MCManagerClass.ShowError(e.Message);
            }
        }
        #endregion
    }
}
