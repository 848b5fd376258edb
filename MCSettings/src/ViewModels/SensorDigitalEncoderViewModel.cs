/*
 * Backs the digital encoder settings page of an online motion controller, a Prism navigation
 * target whose bindings read and write one SettingsSensors object. A second SettingsSensors object
 * from ConfigHelperSync is only compared against: every Color property returns ModifiedBrush when
 * the two differ. OnNavigatedTo must run before any binding getter is used, because it resolves
 * the controller from the "ID" parameter, attaches both settings objects and starts a
 * BackgroundWorker that keeps refreshing ActualPosition. OnNavigatedFrom pushes the edited values
 * back to the category dictionary, clears the toolbar callbacks, detaches the handlers and
 * requests cancellation of the worker.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Windows;
using Unity;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Telerik.Windows.Controls.GridView;
using MCSettings.Models;
using MCManager.Models;
using MCManager.ViewModels.ViewHelpers;

namespace MCSettings.ViewModels
{
    /// <summary>
    /// KeepAlive returns false, so Prism drops this view from its region after navigating away, and
    /// each visit works on a fresh instance.
    /// </summary>
    public class SensorDigitalEncoderViewModel : Telerik.Windows.Controls.ViewModelBase, INavigationAware, IRegionMemberLifetime
    {
        private IRegionManager _regionManager;
        private MCManager.Models.MotionController _myMC;
        /// <summary>
        /// Edited settings from ConfigHelper. Its PropertyChanged is forwarded to the view through
        /// _settings_PropertyChanged while attached.
        /// </summary>
        private SettingsSensors _digitalEncoder;
        /// <summary>
        /// Reference settings from ConfigHelperSync, read only by the Color getters. It is also
        /// attached to _settings_PropertyChanged so changes to it recolor the view.
        /// </summary>
        private SettingsSensors _digitalEncoderSynch;

        /// <summary>
        /// Backing value for ActualPosition, written from the worker thread in WorkerDoWork.
        /// </summary>
        private string _actualPosition;
        
        private System.ComponentModel.BackgroundWorker _bWorker;
       
        /// <summary>
        /// Both settings fields are null after construction, so every getter that reads them
        /// depends on GetParameters having run from OnNavigatedTo.
        /// </summary>
        public SensorDigitalEncoderViewModel()
        {
            _regionManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<IRegionManager>();
            ResetLocalModelSettingsVariables();
   
            CheckSwapMode = new DelegateCommand<object>(OnCheckSwapMode);

            // Created once per instance and started in OnNavigatedTo only when it is not already
            // running.
            _bWorker = new System.ComponentModel.BackgroundWorker();
            _bWorker.DoWork += new DoWorkEventHandler(WorkerDoWork);
            _bWorker.WorkerSupportsCancellation = true;
        }

        public Visibility AreSectionLinksAvailable { get { if (!MCManager.DocumentationLinks.AreSectionLinksAvailable) return Visibility.Collapsed; return System.Windows.Visibility.Visible; } } //wrapper

        // Bind properties
        public string HeaderImage { get { return (string)MCManager.ResourceNames.ImageConverter.Convert(null, null, "encoder_digital_48.png", null); } }
        public string CheckImage { get { return (string)MCManager.ResourceNames.ImageConverter.Convert(null, null, "magic_wand_32.png", null); } }
        
        #region Bind Properties
        public string IncrementalEncoderType { get { return _digitalEncoder.DEncoderIncrementalEncoderType; } set { _digitalEncoder.DEncoderIncrementalEncoderType = value; OnPropertyChanged("IncrementalEncoderType"); OnPropertyChanged("IncrementalEncoderTypeColor"); } }
        public ObservableCollection<string> IncrementalEncoderTypeValues { get { return _digitalEncoder.DEncoderIncrementalEncoderTypeValues; } }
        /// <summary>
        /// Same pattern as every Color property: the edited value is compared with the
        /// ConfigHelperSync value.
        /// </summary>
        public System.Windows.Media.Brush IncrementalEncoderTypeColor { get { if (_digitalEncoder.DEncoderIncrementalEncoderType != _digitalEncoderSynch.DEncoderIncrementalEncoderType) return MCManager.LayoutValues.ModifiedBrush; else return MCManager.LayoutValues.BaseBrush; } }

        public Visibility EncoderTypeVisibility { get { if (!_digitalEncoder.CanConfigureDigitalEncoderType) return System.Windows.Visibility.Collapsed; return System.Windows.Visibility.Visible; } }
        public Visibility PolarityVisibility { get { if (!_digitalEncoder.CanConfigureDigitalEncoderPolarity) return System.Windows.Visibility.Collapsed; return System.Windows.Visibility.Visible; } }
        public Visibility ResolutionVisibility { get { if (!_digitalEncoder.CanConfigureDigitalEncoderResolution) return System.Windows.Visibility.Collapsed; return System.Windows.Visibility.Visible; } }

        public string SwapMode { get { return _digitalEncoder.DEncoderSwapMode; } set { _digitalEncoder.DEncoderSwapMode = value; OnPropertyChanged("SwapMode"); OnPropertyChanged("SwapModeColor"); } }
        public ObservableCollection<string> SwapModeValues { get { return _digitalEncoder.DEncoderSwapModeValues; } }
        public System.Windows.Media.Brush SwapModeColor { get { if (_digitalEncoder.DEncoderSwapMode != _digitalEncoderSynch.DEncoderSwapMode) return MCManager.LayoutValues.ModifiedBrush; else return MCManager.LayoutValues.BaseBrush; } }
        
        /// <summary>
        /// IsLinearMotor and IsRotaryMotor are exact complements, so exactly one of the two
        /// sections is visible.
        /// </summary>
        public Visibility IsLinearMotor { get { if (!MCManager.Models.SettingsMotor.IsLinear(_myMC.ConfigHelper.MotorSettings.MotorType)) return System.Windows.Visibility.Collapsed; return System.Windows.Visibility.Visible; } }
        public Visibility IsRotaryMotor { get { if (!MCManager.Models.SettingsMotor.IsLinear(_myMC.ConfigHelper.MotorSettings.MotorType)) return System.Windows.Visibility.Visible; return System.Windows.Visibility.Collapsed; } }
        /// <summary>
        /// Exposes the stored pair (total counts, MotorRevolution) as counts per channel, with a
        /// fixed factor of 4 between channel and total resolution.
        /// </summary>
        public decimal DigitalEncoderChannelResolution
        {
            // Example: total 80000 and MotorRevolution 10 give 80000 / (4 * 10) = 2000.
            get { return (decimal)_digitalEncoder.DigitalEncoderTotalResolution / (4.0m*_digitalEncoder.MotorRevolution); }
            set
            {
                try
                {
                    // decimal.GetBits()[3] holds the scale in bits 16 to 23, which is byte 2 on a
                    // little-endian machine, so this is the number of decimal digits of value *
                    // 4.0m. Decimal multiplication adds scales, so 2000 * 4.0m = 8000.0 gives 1,
                    // and 2000.5 * 4.0m = 8002.00 gives 2.
                    int decimalsInDrive = _digitalEncoder.CanUseMotorRevolutions ? BitConverter.GetBytes(decimal.GetBits(value * 4.0m)[3])[2] : 0;
                    // Stores the total as an integer scaled by 10^digits: 8002.00 with 2 digits
                    // becomes 800200 and MotorRevolution 100, and the getter gives back 800200 /
                    // 400 = 2000.5. Without motor revolutions, 2000.3 becomes 8001.2 and rounds to
                    // 8001, which reads back as 2000.25. Math.Round on a decimal rounds midpoints
                    // to even.
                    _digitalEncoder.DigitalEncoderTotalResolution = (uint)Math.Round((value * 4.0M) * (decimal)Math.Max(1, Math.Pow(10, decimalsInDrive)), 0);
                    // Must agree with the scaling above, because every resolution getter divides
                    // by this value.
                    _digitalEncoder.MotorRevolution = (uint)Math.Max(1, Math.Pow(10, decimalsInDrive));
                }
                catch { }
                // All three resolution views and their colors come from the same two stored
                // fields. Any change to one is raised for all, including after a failed
                // conversion, so the UI falls back to the stored values.
                OnPropertyChanged("DigitalEncoderChannelResolution"); OnPropertyChanged("DigitalEncoderChannelResolutionColor");
                OnPropertyChanged("LinearDigitalEncoderChannelResolution"); OnPropertyChanged("LinearDigitalEncoderChannelResolutionColor");
                OnPropertyChanged("DigitalEncoderTotalResolution"); OnPropertyChanged("DigitalEncoderTotalResolutionColor");
            }
        }
        public System.Windows.Media.Brush DigitalEncoderChannelResolutionColor { get { if (_digitalEncoder.DigitalEncoderTotalResolution != _digitalEncoderSynch.DigitalEncoderTotalResolution || _digitalEncoder.MotorRevolution != _digitalEncoderSynch.MotorRevolution) return MCManager.LayoutValues.ModifiedBrush; else return MCManager.LayoutValues.BaseBrush; } }
        public decimal LinearDigitalEncoderChannelResolution
        {
            // Both directions go through DigitalEncoderChannelResolution, so the linear setter
            // follows the same scaling and rounding rules.
            get { return MCManager.Models.SettingsSensors.GetLinearResolutionFromEncoderResolution(_myMC, DigitalEncoderChannelResolution); }
            set { DigitalEncoderChannelResolution = MCManager.Models.SettingsSensors.GetEncoderResolutionFromLinearResolution(_myMC, value); }
        }
        public System.Windows.Media.Brush LinearDigitalEncoderChannelResolutionColor { get { if (_digitalEncoder.DigitalEncoderTotalResolution != _digitalEncoderSynch.DigitalEncoderTotalResolution || _digitalEncoder.MotorRevolution != _digitalEncoderSynch.MotorRevolution) return MCManager.LayoutValues.ModifiedBrush; else return MCManager.LayoutValues.BaseBrush; } }
        
        /// <summary>
        /// The unit label depends on motor type: rotary motors use revolutions, linear brushless
        /// motors use pole pitch and other linear motors use stroke.
        /// </summary>
        public string TotalResolutionUnits { get { string r; if (!MCManager.Models.SettingsMotor.IsLinear(_myMC.ConfigHelper.MotorSettings.MotorType)) r = "counts / revolution"; else if (MCManager.Models.SettingsMotor.IsLinearBrushless(_myMC.ConfigHelper.MotorSettings.MotorType)) r = "counts / magnetic pole pitch"; else r = "counts / stroke"; return r; } } 
        /// <summary>
        /// The getter undoes the MotorRevolution scaling without the factor 4. The setter divides
        /// by 4 and reuses the channel setter, so setting 8000 stores 80000 over 10 and reads back
        /// as 8000.
        /// </summary>
        public decimal DigitalEncoderTotalResolution { get { return (decimal)_digitalEncoder.DigitalEncoderTotalResolution /  (decimal)_digitalEncoder.MotorRevolution ; } set { DigitalEncoderChannelResolution = value / 4.0m; } }
        public System.Windows.Media.Brush DigitalEncoderTotalResolutionColor { get { if (_digitalEncoder.DigitalEncoderTotalResolution != _digitalEncoderSynch.DigitalEncoderTotalResolution || _digitalEncoder.MotorRevolution != _digitalEncoderSynch.MotorRevolution) return MCManager.LayoutValues.ModifiedBrush; else return MCManager.LayoutValues.BaseBrush; } }

        public string NoiseFilter { get { return _digitalEncoder.GlitchFilter; } set { _digitalEncoder.GlitchFilter = value; OnPropertyChanged("NoiseFilter"); OnPropertyChanged("NoiseFilterUnits"); OnPropertyChanged("NoiseFilterColor"); } }
        /// <summary>
        /// The first entry of GlitchFilterValues is treated as the entry without a unit, and every
        /// other entry is shown in MHz.
        /// </summary>
        public string NoiseFilterUnits { get { if (_digitalEncoder.GlitchFilter == NoiseFilterValues[0]) return ""; else return "MHz"; } }
        public ObservableCollection<string> NoiseFilterValues { get { return _digitalEncoder.GlitchFilterValues; } }
        public System.Windows.Media.Brush NoiseFilterColor { get { if (_digitalEncoder.GlitchFilter != _digitalEncoderSynch.GlitchFilter) return MCManager.LayoutValues.ModifiedBrush; else return MCManager.LayoutValues.BaseBrush; } }

        /// <summary>
        /// Only assigned by WorkerDoWork. UpdateParameterValues re-raises the notification but does
        /// not recompute the text.
        /// </summary>
        public string ActualPosition { get { return _actualPosition; } set { _actualPosition = value; OnPropertyChanged("ActualPosition"); } }
        public string PositionUnits { get { return _myMC.UnitsConverter.PositionUnit; } }

        /// <summary>
        /// Visible while the controller's warnings contain at least one
        /// PositionUnitsCannotBeEstimatedFromFeedback message.
        /// </summary>
        public Visibility PositionUnitsWarningVisibility { get{ if( _myMC.ConfigHelper.Warnings.Where(message => message.MessageContent == MCManager.Models.MessageContent.PositionUnitsCannotBeEstimatedFromFeedback).Count() > 0)
            return Visibility.Visible;
            else return Visibility.Collapsed;  }}
        public string PositionUnitsWarningMessage { get { return MCManager.Models.MessageContent.PositionUnitsCannotBeEstimatedFromFeedback.GetLocalizedDescription(); } }
        public string PositionUnitsWarningImage{ get { return DriveConfigurationMessage.GetSeverityImageFromMessageContent(MCManager.Models.MessageContent.PositionUnitsCannotBeEstimatedFromFeedback); }}
        #endregion Bind Properties from Settings
        
        #region Events
        public bool IsNavigationTarget(NavigationContext navigationContext) { return true; }

        /// <summary>
        /// Without an "ID" parameter nothing is initialised, and the settings fields stay null.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            if (navigationContext.Parameters["ID"] != null)
            {
                string driveID = navigationContext.Parameters["ID"];
                MCManager.Models.MCManagerClass.Instance.CurrentDriveInfo.Name = driveID;
                _myMC = MCManager.Models.MCManagerClass.Instance.getOnlineMCByName(driveID);
                // Removing before adding keeps a single subscription if the same controller's
                // converter is reached again.
                _myMC.UnitsConverter.PropertyChanged -= UnitsConverter_PropertyChanged;
                _myMC.UnitsConverter.PropertyChanged += UnitsConverter_PropertyChanged;
                GetParameters();
                // The toolbar holds one delegate per slot, so the view navigated to last receives
                // the read and write callbacks until OnNavigatedFrom clears them.
                MCManager.Models.Toolbar.Instance.AfterReadParametersDelegate = new MCManager.Models.AfterReadParametersDelegate(AfterReadWriteParameters);  //Call another method after read and after write
                MCManager.Models.Toolbar.Instance.AfterWriteParametersDelegate = new MCManager.Models.AfterWriteParametersDelegate(AfterReadWriteParameters);
                
                // Reloads the models from the dictionary for this category after GetParameters has
                // attached the handlers, then refreshes every binding again.
                MCManager.Models.CategoryHelper.UpdateModelsFromDictionaryFromCategory(MCManager.Models.Category.DigitalEncoder, _myMC);
                AfterReadWriteParameters();
                
                // A run that is still in progress, for example one whose cancellation has not
                // finished, is not started twice.
                if (!_bWorker.IsBusy) _bWorker.RunWorkerAsync();
                _myMC.addCloseSettingDelegate(new MCManager.Models.CloseSettingDelegate(this.OnCloseSetting));
            }
        }

        /// <summary>
        /// While the connection is up, the edits go back into the category dictionary and the tree
        /// node's not-synchronised marker is updated. Both steps are skipped after a lost
        /// connection.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            if (_myMC != null)
            {
                if (!_myMC.ConnectionLost)
                {
                    MCManager.Models.CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(MCManager.Models.Category.DigitalEncoder, _myMC);
                    MCManager.Models.Tree.Instance.UpdateNodeNotSyncImageVisibility(MCManager.Models.CategoryHelper.GetNodeCategoryPath(MCManager.Models.Category.DigitalEncoder, _myMC), _myMC);
                }
                _myMC.UnitsConverter.PropertyChanged -= UnitsConverter_PropertyChanged;
            }

            // Clearing the toolbar delegates and detaching the settings handlers keeps later reads
            // and writes from notifying this instance once it has left the region.
            MCManager.Models.Toolbar.Instance.AfterReadParametersDelegate = null;
            MCManager.Models.Toolbar.Instance.AfterWriteParametersDelegate = null;
            ResetLocalModelSettingsVariables();
            // Always true, since the constructor sets it. The loop in WorkerDoWork stops on its
            // next pass.
            if (_bWorker.WorkerSupportsCancellation) 
                _bWorker.CancelAsync();
            if (_myMC != null)
                _myMC.removeCloseSettingDelegate(new MCManager.Models.CloseSettingDelegate(this.OnCloseSetting));
        }

        public bool KeepAlive { get { return false; } }
        #endregion Events

        /// <summary>
        /// Requests cancellation and then blocks the caller for 100 ms. The worker checks the flag
        /// once per loop pass, and each pass sleeps at most 200 ms.
        /// </summary>
        private void OnCloseSetting()
        {
            if (_bWorker.WorkerSupportsCancellation)
                _bWorker.CancelAsync();
            System.Threading.Thread.Sleep(100);
        }

        /// <summary>
        /// Shared refresh after toolbar reads and writes and after navigation. Values are raised
        /// first, then visibilities, then the colors that compare against the synchronised copy.
        /// </summary>
        private void AfterReadWriteParameters()
        {
            UpdateParameterValues();
            UpdateVisibilities();
            UpdateParameterColors();
        }

        /// <summary>
        /// Raises the model's property name as is, plus its Color and Units variants, which
        /// refreshes view properties of the same name. The explicit branches map model names that
        /// differ from the view names.
        /// </summary>
        private void _settings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnPropertyChanged(e.PropertyName);
            OnPropertyChanged(e.PropertyName + "Color");
            OnPropertyChanged(e.PropertyName + "Units");

            if (e.PropertyName == "DEncoderIncrementalEncoderType") { OnPropertyChanged("IncrementalEncoderType"); OnPropertyChanged("IncrementalEncoderTypeColor"); }
            if (e.PropertyName == "DEncoderSwapMode") { OnPropertyChanged("SwapMode"); OnPropertyChanged("SwapModeColor"); }
            // Total counts and MotorRevolution together feed all three resolution views, so a
            // change to either refreshes all of them.
            if (e.PropertyName == "DigitalEncoderTotalResolution" || e.PropertyName == "MotorRevolution")
            {
                OnPropertyChanged("DigitalEncoderChannelResolution"); OnPropertyChanged("DigitalEncoderChannelResolutionColor");
                OnPropertyChanged("LinearDigitalEncoderChannelResolution"); OnPropertyChanged("LinearDigitalEncoderChannelResolutionColor");
                OnPropertyChanged("DigitalEncoderTotalResolution"); OnPropertyChanged("DigitalEncoderTotalResolutionColor");
            }
        }

        /// <summary>
        /// A change of units re-raises the displayed values while the connection is up. The
        /// position text keeps its old units until the worker's next read.
        /// </summary>
        private void UnitsConverter_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (_myMC != null) if (!_myMC.ConnectionLost) UpdateParameterValues();
        }

        #region Navigation Commands
        public ICommand CheckSwapMode { get; private set; }
        #endregion Navigation Commands

        #region Implement Commmands
        /// <summary>
        /// Reads the polarity test from the first channel's node for this controller. It opens the
        /// modal wizard only when that test exists and can run.
        /// </summary>
        public void OnCheckSwapMode(object arg)
        {
            try
            {
                MCLIB_NET.FeedbackPolarityTest test = _myMC.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(_myMC.OnlineInfo.NodeID).FeedbackPolarityTest;
                if (test != null && test.CanTestRun())
                {
                    Views.CheckEncoderPolarityWindow wiz = new Views.CheckEncoderPolarityWindow();
                    wiz.Header = "Identify Encoder Polarity";
                    wiz.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                    wiz.Owner = System.Windows.Application.Current.MainWindow;
                    wiz.ShowDialog();
                    // The wizard leaves its results in ConfigSaver under "DigEncoderWizardResult".
                    // Only the first entry's suggestion is applied, through the SwapMode setter,
                    // so the color updates as well.
                    ObservableCollection<WizardResults> result = _myMC.ConfigSaver.getSavedObject("DigEncoderWizardResult") as ObservableCollection<WizardResults>;
                    if (result != null && result.Count > 0)
                        SwapMode = result.ElementAt(0).SuggestedValue;
                }
                else
                    MCManager.Models.MCManagerClass.ShowError("Unable to open wizard. The current Drive FW version does not support it.");
            }
            catch (System.Exception e)
            {
                // Any failure, including a missing channel or node, is reported as a message
                // rather than thrown to the command binding.
                MCManager.Models.MCManagerClass.ShowError("Error checking polarity: " + e.Message);
            }
        }
        #endregion

        #region Auxiliary methods
        /// <summary>
        /// Detaches the handlers before dropping the references, so the shared settings objects
        /// stop calling into this instance.
        /// </summary>
        private void ResetLocalModelSettingsVariables()
        {
            if (_digitalEncoder != null){_digitalEncoder.PropertyChanged -= _settings_PropertyChanged;}
            if (_digitalEncoderSynch != null){_digitalEncoderSynch.PropertyChanged -= _settings_PropertyChanged;}
            
            _digitalEncoder = null;
            _digitalEncoderSynch=null;
        }

        /// <summary>
        /// Re-raises values and option lists only. Colors and visibilities have their own helpers.
        /// </summary>
        private void UpdateParameterValues()
        {
            OnPropertyChanged("IncrementalEncoderType"); OnPropertyChanged("IncrementalEncoderTypeValues");
            OnPropertyChanged("SwapMode"); OnPropertyChanged("SwapModeValues");
            OnPropertyChanged("DigitalEncoderChannelResolution"); OnPropertyChanged("LinearDigitalEncoderChannelResolution"); OnPropertyChanged("TotalResolutionUnits");  OnPropertyChanged("DigitalEncoderTotalResolution");
            OnPropertyChanged("ActualPosition"); OnPropertyChanged("PositionUnits");
            OnPropertyChanged("NoiseFilter");  OnPropertyChanged("NoiseFilterUnits");
        }
        private void UpdateVisibilities()
        {
            OnPropertyChanged("EncoderTypeVisibility"); OnPropertyChanged("PolarityVisibility"); OnPropertyChanged("ResolutionVisibility");
            OnPropertyChanged("PositionUnitsWarningVisibility");
            OnPropertyChanged("IsLinearMotor");
            OnPropertyChanged("IsRotaryMotor");
        }
        private void UpdateParameterColors()
        {
            OnPropertyChanged("IncrementalEncoderTypeColor");
            OnPropertyChanged("SwapModeColor");
            OnPropertyChanged("DigitalEncoderChannelResolutionColor"); OnPropertyChanged("LinearDigitalEncoderChannelResolutionColor"); OnPropertyChanged("DigitalEncoderTotalResolutionColor");
            OnPropertyChanged("NoiseFilterColor");
        }
        /// <summary>
        /// Both handlers are attached before the first refresh. If an exception occurs, the message
        /// is shown and the fields can be left partly assigned.
        /// </summary>
        private void GetParameters()
        {
            try
            {
                _digitalEncoder = _myMC.ConfigHelper.SensorsSettings;
                _digitalEncoder.PropertyChanged += _settings_PropertyChanged;
                _digitalEncoderSynch = _myMC.ConfigHelperSync.SensorsSettings;
                _digitalEncoderSynch.PropertyChanged += _settings_PropertyChanged;

                AfterReadWriteParameters();
            }
            catch (System.Exception e)
            {
                MCManager.Models.MCManagerClass.ShowError(e.Message);
            }
            
        }

        /// <summary>
        /// Polls the object at index 0x6064, subindex 0x0, converts its 32-bit value with the
        /// controller's units converter and publishes it as ActualPosition. If that object is not
        /// found, the worker ends at once and ActualPosition is never set.
        /// </summary>
        private void WorkerDoWork(object sender, DoWorkEventArgs e)
        {
            System.ComponentModel.BackgroundWorker worker = sender as System.ComponentModel.BackgroundWorker;
            MCManager.Models.MCObject MCObject = _myMC.getObjectByIndex("0x6064", "0x0");
            if (MCObject != null)
            {
                try
                {
                    // The first read happens immediately, so the position appears without waiting
                    // for the first 200 ms interval. A failed read leaves the previous text in
                    // place.
                    MCObject = _myMC.readMCObjectFromNetwork(MCObject);
                    ActualPosition = _myMC.UnitsConverter.positionNativeToUser(MCManager.Models.DataConverter.getNumericValue32(MCObject.Value), PositionUnits).ToString();
                }
                catch (Exception)
                {
                }

                MCManager.Models.Timer timer = new MCManager.Models.Timer();
                uint delay = 200;
                timer.getTick();
                long start = timer.getTick();

                // Runs until cancellation. Each pass either reads, once more than 200 ms have
                // passed since start, or sleeps for the rest of the interval.
                while (true)
                {
                    if (worker.CancellationPending)
                    {
                        e.Cancel = true; 
                        break;
                    }
                    else
                    {
                        long msNow = timer.getTick();
                        double msEllapsedFromTheBeginning = timer.getEllapsedMilliseconds(start, msNow);
                        if (msEllapsedFromTheBeginning > delay)
                        {
                            {
                                try
                                {
                                    MCObject = _myMC.readMCObjectFromNetwork(MCObject);
                                    ActualPosition = _myMC.UnitsConverter.positionNativeToUser(MCManager.Models.DataConverter.getNumericValue32(MCObject.Value), PositionUnits).ToString();
                                }
                                catch (Exception)
                                {
                                }
                            }
                            // The interval restarts after the read, so the period between reads is
                            // the read time plus about 200 ms.
                            start = timer.getTick();
                        }
                        else
                        {
                            // This branch runs only when elapsed is at most 200, so the sleep lies
                            // between 0 and 200 ms. For example, 50 ms elapsed gives a 150 ms
                            // sleep.
                            System.Threading.Thread.Sleep(Math.Max((int)(delay - msEllapsedFromTheBeginning), 0));
                        }
                    }
                }
            }
        }
        #endregion Auxiliary methods
    }
}
