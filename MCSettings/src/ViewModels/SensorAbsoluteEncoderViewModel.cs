/*
 * Backs a settings page for an absolute encoder on a connected motion controller, binding the page
 * to two settings models held by that controller: an edited copy and a synced copy. On navigation
 * in, it looks up the controller from the "ID" parameter, hooks both models' change events,
 * registers toolbar callbacks and starts a background worker that reads the actual position about
 * every 200 ms. On navigation out, it updates the dictionary from the application model while the
 * connection is up, unhooks everything and cancels the worker. Each editable value has a color
 * property that shows the modified brush while the two copies differ. A load command writes one of
 * four fixed value sets to subindices 0x01 to 0x09 of object 0x2380, chosen by the selected
 * manufacturer, and then refreshes the page from the dictionary. The getters reach through the
 * controller and settings fields, so they need OnNavigatedTo to have run first.
 */
using MCManager;
using MCManager.Models;
using MCManager.ViewModels.ViewHelpers;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using Telerik.Windows.Controls;
using System.Threading;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Input;

namespace MCSettings.ViewModels
{
    /// <summary>
    /// View model of the SensorsABS settings
    /// </summary>
    public class SensorAbsoluteEncoderViewModel : ViewModelBase, INavigationAware, IRegionMemberLifetime
    {
        private readonly IRegionManager _regionManager;

        //Motion Controller
        private MotionController _myMC;

        //Absolute encoder parameters
        SettingsSensors _absoluteEncoder;
        /// <summary>
        /// Synced counterpart of _absoluteEncoder, taken from ConfigHelperSync in GetParameters.
        /// Each ...Color property compares one field of the two copies. Both fields are null until
        /// OnNavigatedTo runs GetParameters, and again after OnNavigatedFrom resets them.
        /// </summary>
        SettingsSensors _absoluteEncoderSynch;

        //Manufacturer and model

        private ObservableCollection<string> _manufacturerNameValues;
        /// <summary>
        /// Selected manufacturer. Its setter rebuilds ModelValues, and OnLoadConfiguration switches
        /// on this string to pick the value set it sends. Model and the model list only feed the
        /// page and are never sent to the drive.
        /// </summary>
        private string _manufacturerName;
        private ObservableCollection<string> _modelValues;
        private string _model;

        // Actual Position
        private string _actualPosition;
		/// <summary>
		/// Polls the actual position. OnNavigatedTo starts it only when it is not busy, and
		/// OnNavigatedFrom and OnCloseSetting cancel it. Cancellation is cooperative, so the worker
		/// ends only when WorkerDoWork next checks CancellationPending.
		/// </summary>
		private BackgroundWorker _bWorker;

        // Frame Type
        private ObservableCollection<string> _frameTypesValues;

        // Codification
        private ObservableCollection<string> _codificationValues;

        // Max Clock Rate
        private ObservableCollection<string> _maxClockRateValues;

        // Polarity Rate
        private ObservableCollection<string> _polarityValues;

        // Endianness Rate
        private ObservableCollection<string> _endiannessValues;

        /// <summary>
        /// Default constructor
        /// </summary>
        public SensorAbsoluteEncoderViewModel()
        {
            // Resolved from the global service locator, so the locator must be configured before
            // this view model is constructed.
            this._regionManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<IRegionManager>();

            // Both settings fields are still null here, so this call only assigns null. The same
            // method later unhooks the models when OnNavigatedFrom calls it.
            ResetLocalModelSettingsVariables();

            LoadConfigurationCommand = new DelegateCommand<object>(OnLoadConfiguration);

            // One worker is created per view model and reused on every visit. Cancellation support
            // must be on because both OnNavigatedFrom and OnCloseSetting call CancelAsync on it.
            _bWorker = new BackgroundWorker();
            _bWorker.DoWork += WorkerDoWork;
            _bWorker.WorkerSupportsCancellation = true;

            // The position of each entry is the stored value. FrameType, Codification, Polarity
            // and Endianness index their list with the stored byte and write back IndexOf, so
            // reordering or inserting entries changes what goes into the model. For example, a
            // stored SSIAbsoluteEncoderCodification of 1 shows the second codification entry.
            _frameTypesValues = new ObservableCollection<string>() { "Generic", "3 status bits at the end of the frame", "1 error bit at the end of the frame" };

            _codificationValues = new ObservableCollection<string>() { "Binary", "Gray" };

            // The MaxClockRate setter parses these entries with UInt16.Parse, so each must stay a
            // whole number from 0 to 65535.
            _maxClockRateValues = new ObservableCollection<string>() { "2000", "1000", "500", "200", "120" };

            _polarityValues = new ObservableCollection<string>() { "Standard", "Reversed" };

            _endiannessValues = new ObservableCollection<string>() { "Most significant bit (MSB)", "Less significant bit (LSB)" };
            // The default manufacturer and model match what updateModels sets for the first
            // manufacturer entry. They are set on the fields directly, so no notification or list
            // rebuild runs during construction.
            _manufacturerNameValues = new ObservableCollection<string>() { "AMO", "Posital", "Zettlex", "Hohner" };
            _manufacturerName = "AMO";
            _modelValues = new ObservableCollection<string>() { "WMKA-20100.114-0360-1-0" };
            _model = "WMKA-20100.114-0360-1-0";
        }

        /// <summary>
        /// Check if the documentation sections are available
        /// </summary>
        public Visibility AreSectionLinksAvailable
        {
            get
            {
                if (!DocumentationLinks.AreSectionLinksAvailable)
                    return Visibility.Collapsed;
                else
                    return Visibility.Visible;
            }
        }

        /// <summary>
        /// Set the header image of the settings page
        /// </summary>
        public string HeaderImage
        {
            get
            {
                // The converter is called with a null value and the file name as its parameter,
                // and its result is cast to string.
                return (string)ResourceNames.ImageConverter.Convert(null, null, "encoder_digital_48.png", null);
            }
        }

        /// <summary>
        /// Actual Position property handler
        /// </summary>
        public string ActualPosition
        {
            get { return _actualPosition; }
            set { _actualPosition = value; OnPropertyChanged("ActualPosition"); }
        }

        /// <summary>
        /// Actual Position units
        /// </summary>
        public string PositionUnits
        {
            // Reads the units converter of the current controller, so it throws until
            // OnNavigatedTo has set _myMC. The worker also passes this string to
            // positionNativeToUser on every read.
            get { return _myMC.UnitsConverter.PositionUnit; }
        }

        /// <summary>
        /// Actual Position units warning visibility
        /// </summary>
        public Visibility PositionUnitsWarningVisibility
        {
            get
            {
                // Any PositionUnitsCannotBeEstimatedFromFeedback warning shows the units warning,
                // whatever the number of such warnings.
                if (_myMC.ConfigHelper.Warnings.Where(p => p.MessageContent == MessageContent.PositionUnitsCannotBeEstimatedFromFeedback).Count() > 0)
                    return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Actual Position units warning message
        /// </summary>
        public string PositionUnitsWarningMessage
        {
            get
            {
                return EnumExtender.GetLocalizedDescription(MessageContent.PositionUnitsCannotBeEstimatedFromFeedback);
            }
        }

        /// <summary>
        /// Actual Position units warning image
        /// </summary>
        public string PositionUnitsWarningImage
        {
            get
            {
                return DriveConfigurationMessage.GetSeverityImageFromMessageContent(MessageContent.PositionUnitsCannotBeEstimatedFromFeedback);
            }
        }
        
        /// <summary>
        /// Specifies if the absolute encoder configuration object is available on the drive
        /// </summary>
        public Visibility IsConfigurationAvailable
        {
            get
            {
                // Collapsed when the controller's dictionary has no entry at index 0x2380 subindex
                // 0x0. That is the index every load configuration method writes to.
                if (_myMC.getObjectByIndex("0x2380", "0x0") == null)
                    return Visibility.Collapsed;
                else
                    return Visibility.Visible;
            }
        }

        /// <summary>
        /// Frame types list
        /// </summary>
        public ObservableCollection<string> FrameTypesValues
        {
            get { return _frameTypesValues; }
        }

        /// <summary>
        /// Frame type property handler
        /// </summary>
        public String FrameType
        {
            // Indexes the list with the stored byte, so a stored 2 gives the third entry. A value
            // past the end of the list throws ArgumentOutOfRangeException.
            get { return FrameTypesValues[_absoluteEncoder.SSIAbsoluteEncoderType]; }
            set
            {
                // A string that is not in the list makes IndexOf return -1, which the byte cast
                // turns into 255. FrameTypeColor is raised too, so the brush follows the new
                // value.
                _absoluteEncoder.SSIAbsoluteEncoderType = (byte)FrameTypesValues.IndexOf(value);
                OnPropertyChanged("FrameType");
                OnPropertyChanged("FrameTypeColor");
            }
        }
        /// <summary>
        ///  Frame size property handler
        /// </summary>
        public UInt16 FrameSize
        {
            get { return _absoluteEncoder.SSIAbsoluteEncoderSize; }
            set
            {
                // Raising FrameSizeColor after the store lets the field switch to the modified
                // brush when it moves off the synced value, and back to the base brush when it
                // returns.
                _absoluteEncoder.SSIAbsoluteEncoderSize = value;
                OnPropertyChanged("FrameSize");
                OnPropertyChanged("FrameSizeColor");
            }
        }

        /// <summary>
        /// Codification List
        /// </summary>
        public ObservableCollection<string> CodificationValues
        {
            get { return _codificationValues; }
        }

        /// <summary>
        /// Codification property handler
        /// </summary>
        public String Codification
        {
            get { return CodificationValues[_absoluteEncoder.SSIAbsoluteEncoderCodification]; }
            set
            {
                _absoluteEncoder.SSIAbsoluteEncoderCodification = (byte)CodificationValues.IndexOf(value);
                OnPropertyChanged("Codification");
                OnPropertyChanged("CodificationColor");
            }
        }

        /// <summary>
        /// Max Clock Rate List
        /// </summary>
        public ObservableCollection<string> MaxClockRateValues
        {
            get { return _maxClockRateValues; }
            set
            {
                _maxClockRateValues = value;
                OnPropertyChanged("MaxClockRateValues");
            }
        }

        /// <summary>
        /// Max Clock Rate property handler
        /// </summary>
        public String MaxClockRate
        {
            // Shows the stored number as text, so 1000 becomes "1000". The selection therefore
            // matches a MaxClockRateValues entry whenever the stored rate is one of the listed
            // values.
            get { return _absoluteEncoder.SSIAbsoluteEncoderMaxClockRate.ToString(); }
            set
            {
                // UInt16.Parse throws FormatException for non-numeric text and OverflowException
                // above 65535. In both cases the model is left unchanged and no notification is
                // raised.
                _absoluteEncoder.SSIAbsoluteEncoderMaxClockRate = UInt16.Parse(value);
                OnPropertyChanged("MaxClockRate");
                OnPropertyChanged("MaxClockColor");
            }
        }

        /// <summary>
        /// SingleTurn bits property handler
        /// </summary>
        public byte SingleTurnBits
        {
            get { return _absoluteEncoder.SSIAbsoluteEncoderNumberOfSingleTurnBits; }
            set
            {
                _absoluteEncoder.SSIAbsoluteEncoderNumberOfSingleTurnBits = value;
                OnPropertyChanged("SingleTurnBits");
                OnPropertyChanged("SingleTurnBitsColor");
            }
        }

        /// <summary>
        /// SingleTurn StartBit property handler
        /// </summary>
        public byte SingleTurnStartBit
        {
            get { return _absoluteEncoder.SSIAbsoluteEncoderSingleTurnStartBit; }
            set
            {
                _absoluteEncoder.SSIAbsoluteEncoderSingleTurnStartBit = value;
                OnPropertyChanged("SingleTurnStartBit");
                OnPropertyChanged("SingleTurnStartBitColor");
            }
        }

        /// <summary>
        /// MultiTurn bits property handler
        /// </summary>
        public byte MultiTurnBits
        {
            get { return _absoluteEncoder.SSIAbsoluteEncoderNumberOfMultiTurnBits; }
            set
            {
                _absoluteEncoder.SSIAbsoluteEncoderNumberOfMultiTurnBits = value;
                OnPropertyChanged("MultiTurnBits");
                OnPropertyChanged("MultiTurnBitsColor");
            }
        }

        /// <summary>
        /// MultiTurn StartBit property handler
        /// </summary>
        public byte MultiTurnStartBit
        {
            get { return _absoluteEncoder.SSIAbsoluteEncoderMultiTurnStartBit; }
            set
            {
                _absoluteEncoder.SSIAbsoluteEncoderMultiTurnStartBit = value;
                OnPropertyChanged("MultiTurnStartBit");
                OnPropertyChanged("MultiTurnStartBitColor");
            }
        }
        /// <summary>
        /// Endiannes Rate List
        /// </summary>
        public ObservableCollection<string> EndiannessValues
        {
            get { return _endiannessValues; }
            set
            {
                _endiannessValues = value;
                OnPropertyChanged("EndiannessValues");
            }
        }

        /// <summary>
        /// Endianness Rate property handler
        /// </summary>
        public String Endianness
        {
            get { return EndiannessValues[_absoluteEncoder.SSIAbsoluteEncoderEndianness]; }
            set
            {
                // Same list-position rule as FrameType: the index of the chosen text is what is
                // stored.
                _absoluteEncoder.SSIAbsoluteEncoderEndianness = (byte)EndiannessValues.IndexOf(value);
                OnPropertyChanged("Endianness");
                OnPropertyChanged("EndiannessColor");
            }
        }

        /// <summary>
        /// Polarity Rate List
        /// </summary>
        public ObservableCollection<string> PolarityValues
        {
            get { return _polarityValues; }
            set
            {
                _polarityValues = value;
                OnPropertyChanged("PolarityValues");
            }
        }

        /// <summary>
        /// Polarity Rate property handler
        /// </summary>
        public String Polarity
        {
            get { return PolarityValues[_absoluteEncoder.SSIAbsoluteEncoderPolarity]; }
            set
            {
                _absoluteEncoder.SSIAbsoluteEncoderPolarity = (byte)PolarityValues.IndexOf(value);
                OnPropertyChanged("Polarity");
                OnPropertyChanged("PolarityColor");
            }
        }

        public ObservableCollection<string> ManufacturerNameValues
        {
            get { return _manufacturerNameValues; }
            set
            {
                _manufacturerNameValues = value;
                OnPropertyChanged("ManufacturerNameValues");
            }
        }
        public String ManufacturerName
        {
            get { return _manufacturerName; }
            set
            {
                _manufacturerName = value;
                // updateModels runs before ManufacturerName is raised. By the time the page reacts
                // to the manufacturer change, the model list and Model already hold the new
                // manufacturer's entry.
                updateModels();
                OnPropertyChanged("ManufacturerName");
            }
        }

        public ObservableCollection<string> ModelValues
        {
            get { return _modelValues; }
            set
            {
                _modelValues = value;
                OnPropertyChanged("ModelValues");
            }
        }
        public String Model
        {
            get { return _model; }
            set
            {
                _model = value;
                OnPropertyChanged("Model");
            }
        }

        /// <summary>
        /// Frame Typecolor property handler
        /// </summary>
        public Brush FrameTypeColor
        {
            // Equal values give LayoutValues.BaseBrush and different ones give ModifiedBrush. For
            // example, an edited type of 1 against a synced 0 shows as modified until the synced
            // copy also holds 1. Every color getter below follows the same rule for its own field.
            get { return (_absoluteEncoder.SSIAbsoluteEncoderType == _absoluteEncoderSynch.SSIAbsoluteEncoderType) ? LayoutValues.BaseBrush : LayoutValues.ModifiedBrush; }
        }

        /// <summary>
        /// FrameSize color property handler
        /// </summary>
        public Brush FrameSizeColor
        {
            get { return (_absoluteEncoder.SSIAbsoluteEncoderSize == _absoluteEncoderSynch.SSIAbsoluteEncoderSize) ? LayoutValues.BaseBrush : LayoutValues.ModifiedBrush; }
        }
        /// <summary>
        /// Codification color property handler
        /// </summary>
        public Brush CodificationColor
        {
            get { return (_absoluteEncoder.SSIAbsoluteEncoderCodification == _absoluteEncoderSynch.SSIAbsoluteEncoderCodification) ? LayoutValues.BaseBrush : LayoutValues.ModifiedBrush; }
        }

        /// <summary>
        /// MaxClock color property handler
        /// </summary>
        public Brush MaxClockColor
        {
            // The name is MaxClockColor, not MaxClockRateColor. The MaxClockRate setter and
            // UpdateParameterColors raise this exact name.
            get { return (_absoluteEncoder.SSIAbsoluteEncoderMaxClockRate == _absoluteEncoderSynch.SSIAbsoluteEncoderMaxClockRate) ? LayoutValues.BaseBrush : LayoutValues.ModifiedBrush; }
        }

        /// <summary>
        /// SingleTurn bits color color property handler
        /// </summary>
        public Brush SingleTurnBitsColor
        {
            get { return (_absoluteEncoder.SSIAbsoluteEncoderNumberOfSingleTurnBits == _absoluteEncoderSynch.SSIAbsoluteEncoderNumberOfSingleTurnBits) ? LayoutValues.BaseBrush : LayoutValues.ModifiedBrush; }
        }

        /// <summary>
        /// SingleTurn StartBit color property handler
        /// </summary>
        public Brush SingleTurnStartBitColor
        {
            get { return (_absoluteEncoder.SSIAbsoluteEncoderSingleTurnStartBit == _absoluteEncoderSynch.SSIAbsoluteEncoderSingleTurnStartBit) ? LayoutValues.BaseBrush : LayoutValues.ModifiedBrush; }
        }

        /// <summary>
        /// MultiTurn bits color color property handler
        /// </summary>
        public Brush MultiTurnBitsColor
        {
            get { return (_absoluteEncoder.SSIAbsoluteEncoderNumberOfMultiTurnBits == _absoluteEncoderSynch.SSIAbsoluteEncoderNumberOfMultiTurnBits) ? LayoutValues.BaseBrush : LayoutValues.ModifiedBrush; }
        }

        /// <summary>
        /// MultiTurn StartBit color property handler
        /// </summary>
        public Brush MultiTurnStartBitColor
        {
            get { return (_absoluteEncoder.SSIAbsoluteEncoderMultiTurnStartBit == _absoluteEncoderSynch.SSIAbsoluteEncoderMultiTurnStartBit) ? LayoutValues.BaseBrush : LayoutValues.ModifiedBrush; }
        }
        /// <summary>
        /// Endianness color property handler
        /// </summary>
        public Brush EndiannessColor
        {
            get { return (_absoluteEncoder.SSIAbsoluteEncoderEndianness == _absoluteEncoderSynch.SSIAbsoluteEncoderEndianness) ? LayoutValues.BaseBrush : LayoutValues.ModifiedBrush; }
        }

        /// <summary>
        /// Polarity color property handler
        /// </summary>
        public Brush PolarityColor
        {
            get { return (_absoluteEncoder.SSIAbsoluteEncoderPolarity == _absoluteEncoderSynch.SSIAbsoluteEncoderPolarity) ? LayoutValues.BaseBrush : LayoutValues.ModifiedBrush; }
        }

        /// <summary>
        /// Determines if the view can be recycled
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true lets the region reuse an existing instance for any navigation
            // request, whatever its parameters.
            return true;
        }

        /// <summary>
        /// Updates local variables based on the contents of the application models
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Without an "ID" parameter nothing is set up, so _myMC and the settings fields keep
            // their earlier or null values.
            if (navigationContext.Parameters["ID"] != null)
            {
                String MCName;
                MCName = navigationContext.Parameters["ID"];
                // Records the name on the shared current-drive info before looking up the online
                // controller by that name.
                MCManagerClass.Instance.CurrentDriveInfo.Name = MCName;
                _myMC = MCManagerClass.Instance.getOnlineMCByName(MCName);
                // Removing the handler before adding it keeps a repeat navigation, without a leave
                // in between, from adding a second UnitsConverter handler from this instance.
                _myMC.UnitsConverter.PropertyChanged -= UnitsConverter_PropertyChanged;
                _myMC.UnitsConverter.PropertyChanged += UnitsConverter_PropertyChanged;
                // GetParameters hooks the edited and synced settings models and raises an initial
                // refresh. It must run before anything that reads _absoluteEncoder.
                GetParameters();
                // The toolbar calls back into this view model after each parameter read or write,
                // so values and colors refresh. OnNavigatedFrom clears both delegates.
                Toolbar.Instance.AfterReadParametersDelegate = AfterReadWriteParameters;
                Toolbar.Instance.AfterWriteParametersDelegate = AfterReadWriteParameters;
                // Refreshes the application models from the dictionary for this category.
                // AfterReadWriteParameters then raises the notifications again so the page shows
                // the refreshed values.
                CategoryHelper.UpdateModelsFromDictionaryFromCategory(Category.SSIAbsoluteEncoder, _myMC);
                AfterReadWriteParameters();
                
                // RunWorkerAsync throws InvalidOperationException on a busy worker. A worker still
                // running from an earlier visit is therefore left running rather than started
                // twice.
                if (!_bWorker.IsBusy)
                    _bWorker.RunWorkerAsync();
                // Registers OnCloseSetting with the controller; OnNavigatedFrom removes it again.
                _myMC.addCloseSettingDelegate(OnCloseSetting);
            }
        }

        /// <summary>
        /// Stores the local values into the application models and stops the position polling
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            if (_myMC != null)
            {
                // When the connection is lost, the dictionary and the tree node are left
                // untouched. Only the unhooking below still runs.
                if (!_myMC.ConnectionLost)
                {
                    // Updates the dictionary from the application model for this category, then
                    // refreshes the tree node's not-synced image for the same category path.
                    CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.SSIAbsoluteEncoder, _myMC);
                    Tree.Instance.UpdateNodeNotSyncImageVisibility(CategoryHelper.GetNodeCategoryPath(Category.SSIAbsoluteEncoder, _myMC), _myMC);
                }
                _myMC.UnitsConverter.PropertyChanged -= UnitsConverter_PropertyChanged;
            }
            // Clearing the delegates stops toolbar reads and writes from calling into this view
            // model after it has left the region.
            Toolbar.Instance.AfterReadParametersDelegate = null;
            Toolbar.Instance.AfterWriteParametersDelegate = null;

            // Unhooks and drops both settings models. After this, the value and color getters need
            // a new OnNavigatedTo before they can be read.
            ResetLocalModelSettingsVariables();

            if (_bWorker.WorkerSupportsCancellation)
            {
                // Only requests cancellation. The worker stops at its next CancellationPending
                // check, which comes at most about one polling interval later.
                _bWorker.CancelAsync();
            }
            if (_myMC != null)
                _myMC.removeCloseSettingDelegate(OnCloseSetting);
        }

        /// <summary>
        /// Determines if the viewmodel should be kept alive after the last view disengages
        /// </summary>
        public bool KeepAlive
        {
            // False lets the region remove this view model once its view is navigated away from.
            get { return false; }
        }

        /// <summary>
        /// Registered with the controller as the close-setting callback in OnNavigatedTo. It
        /// requests worker cancellation, then blocks the calling thread for 100 ms, giving the
        /// polling loop time to reach its CancellationPending check.
        /// </summary>
        private void OnCloseSetting()
        {
            if (_bWorker.WorkerSupportsCancellation)
            {
                _bWorker.CancelAsync();
            }
            Thread.Sleep(100);
        }

        /// <summary>
        /// Shared refresh used by GetParameters, by OnNavigatedTo and as the toolbar's after-read
        /// and after-write callback. It only raises notifications, so the bindings re-read every
        /// getter.
        /// </summary>
        void AfterReadWriteParameters()
        {
            UpdateParameterValues();
            UpdateVisibilities();
            UpdateParameterColors();
        }

        void _settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Re-raises the model's property name and the same name with "Color" appended. A
            // change to "X" therefore reaches the page as "X" and "XColor".
            OnPropertyChanged(e.PropertyName);
            OnPropertyChanged(e.PropertyName + "Color");
        }

        private void UnitsConverter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A units change re-raises the value notifications only while a controller is set and
            // still connected, so the unit label follows the new unit.
            if (_myMC != null && !_myMC.ConnectionLost)
            {
                UpdateParameterValues();
            }
        }
        #region Load Configuration

        /// <summary>
        /// Load Configuration Command Property
        /// </summary>
        public ICommand LoadConfigurationCommand { get; private set; }

        public void OnLoadConfiguration(object arg)
        {
            // A name other than the four listed ones matches no case, and nothing is written.
            switch (ManufacturerName)
            {
                case "AMO":
                    OnLoadConfigurationA();
                    break;
                case "Posital":
                    OnLoadConfigurationB();
                    break;
                case "Zettlex":
                    OnLoadConfigurationC();
                    break;
                case "Hohner":
                    OnLoadConfigurationD();
                    break;
            }
        }
        public void OnLoadConfigurationA()
        {
            // Writes the nine subindices 0x01 to 0x09 of object 0x2380 in that order. The first
            // failing write throws out of the block, so the later subindices are not sent, while
            // the earlier ones stay written on the drive and marked synced.
            bool error = false;
            string errorMessage = "";
            try
            {
                this.SendValueToDriveAndMarkAsSync("0x2380", "0x01", "0");
                this.SendValueToDriveAndMarkAsSync("0x2380", "0x02", "28");
                this.SendValueToDriveAndMarkAsSync("0x2380", "0x03", "0");
                this.SendValueToDriveAndMarkAsSync("0x2380", "0x04", "1000");
                this.SendValueToDriveAndMarkAsSync("0x2380", "0x05", "10");
                this.SendValueToDriveAndMarkAsSync("0x2380", "0x06", "3");
                this.SendValueToDriveAndMarkAsSync("0x2380", "0x07", "15");
                this.SendValueToDriveAndMarkAsSync("0x2380", "0x08", "13");
                this.SendValueToDriveAndMarkAsSync("0x2380", "0x09", "0");
            }
            catch (Exception e)
            {
                error = true;
                errorMessage = e.Message;
            }
            // A message is shown in either case. The refresh below also runs in either case, so
            // the page reflects whatever was written before any failure.
            if (error)
                MCManagerClass.ShowError(_myMC, "Load configuration", "Error loading configuration:\n" + errorMessage);
            else
                MCManagerClass.ShowInfo(_myMC, "Load configuration", "Configuration loaded successfully.");
            // Reloads the application models from the dictionary that
            // SendValueToDriveAndMarkAsSync just updated. It then recomputes the units converter
            // resolution before raising the value and color notifications.
            CategoryHelper.UpdateModelsFromDictionaryFromCategory(Category.SSIAbsoluteEncoder, _myMC);
            _myMC.UnitsConverter.CalculateResolution();
            UpdateParameterValues();
            UpdateParameterColors();
        }
        /// <summary>
        /// Same sequence as OnLoadConfigurationA, with the value set for the second manufacturer
        /// entry.
        /// </summary>
        public void OnLoadConfigurationB()
        {
            bool error = false;
            string errorMessage = "";
            try
            {
                this.SendValueToDriveAndMarkAsSync("0x2380", "0x01", "0");
                this.SendValueToDriveAndMarkAsSync("0x2380", "0x02", "25");
                this.SendValueToDriveAndMarkAsSync("0x2380", "0x03", "1");
                this.SendValueToDriveAndMarkAsSync("0x2380", "0x04", "2000");
                this.SendValueToDriveAndMarkAsSync("0x2380", "0x05", "12");
                this.SendValueToDriveAndMarkAsSync("0x2380", "0x06", "0");
                this.SendValueToDriveAndMarkAsSync("0x2380", "0x07", "13");
                this.SendValueToDriveAndMarkAsSync("0x2380", "0x08", "12");
                this.SendValueToDriveAndMarkAsSync("0x2380", "0x09", "0");
            }
            catch (Exception e)
            {
                error = true;
                errorMessage = e.Message;
            }
            if (error)
                MCManagerClass.ShowError(_myMC, "Load configuration", "Error loading configuration:\n" + errorMessage);
            else
                MCManagerClass.ShowInfo(_myMC, "Load configuration", "Configuration loaded successfully.");
            CategoryHelper.UpdateModelsFromDictionaryFromCategory(Category.SSIAbsoluteEncoder, _myMC);
            _myMC.UnitsConverter.CalculateResolution();
            UpdateParameterValues();
            UpdateParameterColors();
        }
        /// <summary>
        /// Same sequence as OnLoadConfigurationA, with the value set for the third manufacturer
        /// entry.
        /// </summary>
        public void OnLoadConfigurationC()
        {
            bool error = false;
            string errorMessage = "";
            try
            {
                this.SendValueToDriveAndMarkAsSync("0x2380", "0x01", "2");
                this.SendValueToDriveAndMarkAsSync("0x2380", "0x02", "17");
                this.SendValueToDriveAndMarkAsSync("0x2380", "0x03", "0");
                this.SendValueToDriveAndMarkAsSync("0x2380", "0x04", "1000");
                this.SendValueToDriveAndMarkAsSync("0x2380", "0x05", "14");
                this.SendValueToDriveAndMarkAsSync("0x2380", "0x06", "1");
                this.SendValueToDriveAndMarkAsSync("0x2380", "0x07", "0");
                this.SendValueToDriveAndMarkAsSync("0x2380", "0x08", "0");
                this.SendValueToDriveAndMarkAsSync("0x2380", "0x09", "0");
            }
            catch (Exception e)
            {
                error = true;
                errorMessage = e.Message;
            }
            if (error)
                MCManagerClass.ShowError(_myMC, "Load configuration", "Error loading configuration:\n" + errorMessage);
            else
                MCManagerClass.ShowInfo(_myMC, "Load configuration", "Configuration loaded successfully.");
            CategoryHelper.UpdateModelsFromDictionaryFromCategory(Category.SSIAbsoluteEncoder, _myMC);
            _myMC.UnitsConverter.CalculateResolution();
            UpdateParameterValues();
            UpdateParameterColors();
        }
        /// <summary>
        /// Same sequence as OnLoadConfigurationA, with the value set for the fourth manufacturer
        /// entry.
        /// </summary>
        public void OnLoadConfigurationD()
        {
            bool error = false;
            string errorMessage = "";
            try
            {
                this.SendValueToDriveAndMarkAsSync("0x2380", "0x01", "0");
                this.SendValueToDriveAndMarkAsSync("0x2380", "0x02", "15");
                this.SendValueToDriveAndMarkAsSync("0x2380", "0x03", "1");
                this.SendValueToDriveAndMarkAsSync("0x2380", "0x04", "1000");
                this.SendValueToDriveAndMarkAsSync("0x2380", "0x05", "13");
                this.SendValueToDriveAndMarkAsSync("0x2380", "0x06", "2");
                this.SendValueToDriveAndMarkAsSync("0x2380", "0x07", "0");
                this.SendValueToDriveAndMarkAsSync("0x2380", "0x08", "15");
                this.SendValueToDriveAndMarkAsSync("0x2380", "0x09", "0");
            }
            catch (Exception e)
            {
                error = true;
                errorMessage = e.Message;
            }
            if (error)
                MCManagerClass.ShowError(_myMC, "Load configuration", "Error loading configuration:\n" + errorMessage);
            else
                MCManagerClass.ShowInfo(_myMC, "Load configuration", "Configuration loaded successfully.");
            CategoryHelper.UpdateModelsFromDictionaryFromCategory(Category.SSIAbsoluteEncoder, _myMC);
            _myMC.UnitsConverter.CalculateResolution();
            UpdateParameterValues();
            UpdateParameterColors();
        }

        private void SendValueToDriveAndMarkAsSync(String index, String subindex, String value)
        {
            // The confirmed write goes to the drive first. Only when it reports no error is the
            // local object set and marked synced, so a failed write leaves the dictionary
            // unchanged for that subindex.
            MCObjectIOResult ioResult = _myMC.writeMCObjectToNetworkConfirmed(index, subindex, value);
            if (ioResult.ErrorFound)
            {
                // The error text becomes the exception message, which the load configuration
                // methods show in their error dialog.
                throw new Exception(ioResult.ErrorInfo.ErrorInfo);
            }
            _myMC.setObjectValueAndSync(index, subindex, value);
        }

        private void updateModels()
        {
            // Each manufacturer maps to exactly one model: the list is cleared, refilled with that
            // model, and Model is set to it, which raises "Model". An unknown manufacturer leaves
            // the list empty and Model unchanged.
            ModelValues.Clear();
            Console.WriteLine(ManufacturerName);
            switch (ManufacturerName)
            {
                case "AMO":
                    ModelValues.Add("WMKA-20100.114-0360-1-0");
                    Model = "WMKA-20100.114-0360-1-0";
                    break;
                case "Posital":
                    ModelValues.Add("MCD-S101G-1312-A060-CRW-434");
                    Model = "MCD-S101G-1312-A060-CRW-434";
                    break;
                case "Zettlex":
                    ModelValues.Add("INC-3-100-140101-SSI3-AC1-12-AN");
                    Model = "INC-3-100-140101-SSI3-AC1-12-AN";
                    break;
                case "Hohner":
                    ModelValues.Add("SMRS10-21112311S-13");
                    Model = "SMRS10-21112311S-13";
                    break;
            }
        }

        #endregion

        private void ResetLocalModelSettingsVariables()
        {
            // Unhooking before nulling stops the old settings instances from calling back into
            // this view model after it leaves. With null fields, as during construction, nothing
            // is unhooked.
            if (_absoluteEncoder != null)
                _absoluteEncoder.PropertyChanged -= _settings_PropertyChanged;
            if (_absoluteEncoderSynch != null)
                _absoluteEncoderSynch.PropertyChanged -= _settings_PropertyChanged;

            _absoluteEncoder = null;
            _absoluteEncoderSynch = null;
        }

        private void UpdateParameterValues()
        {
            // PositionUnits is included so a units change updates the unit label. ActualPosition
            // is a cached string, so it keeps its last text until the worker's next read.
            OnPropertyChanged("ActualPosition");
            OnPropertyChanged("PositionUnits");
            OnPropertyChanged("FrameType");
            OnPropertyChanged("FrameSize");
            OnPropertyChanged("Codification");
            OnPropertyChanged("MaxClockRate");
            OnPropertyChanged("SingleTurnBits");
            OnPropertyChanged("SingleTurnStartBit");
            OnPropertyChanged("MultiTurnBits");
            OnPropertyChanged("MultiTurnStartBit");
            OnPropertyChanged("Endianness");
            OnPropertyChanged("Polarity");
        }

        private void UpdateVisibilities()
        {
        }

        /// <summary>
        /// Raises every color name, including MaxClockColor, so each brush is checked again against
        /// the synced copy.
        /// </summary>
        private void UpdateParameterColors()
        {
            OnPropertyChanged("FrameTypeColor");
            OnPropertyChanged("FrameSizeColor");
            OnPropertyChanged("CodificationColor");
            OnPropertyChanged("MaxClockColor");
            OnPropertyChanged("SingleTurnBitsColor");
            OnPropertyChanged("SingleTurnStartBitColor");
            OnPropertyChanged("MultiTurnBitsColor");
            OnPropertyChanged("MultiTurnStartBitColor");
            OnPropertyChanged("EndiannessColor");
            OnPropertyChanged("PolarityColor");
        }

        /// <summary>
        /// Get Settings parameters
        /// </summary>
        private void GetParameters()
        {
            try
            {
                // The edited copy comes from ConfigHelper and the synced copy from
                // ConfigHelperSync. Both are hooked, so a change in either one re-raises the value
                // and its color.
                _absoluteEncoder = _myMC.ConfigHelper.SensorsSettings;
                _absoluteEncoder.PropertyChanged += _settings_PropertyChanged;
                _absoluteEncoderSynch = _myMC.ConfigHelperSync.SensorsSettings;
                _absoluteEncoderSynch.PropertyChanged += _settings_PropertyChanged;
                AfterReadWriteParameters();
            }
            catch (Exception e)
            {
                // Any exception is reported through ShowError, and the page is left without the
                // refresh.
                MCManager.Models.MCManagerClass.ShowError(e.Message);
            }
        }

        private void WorkerDoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a thread-pool thread. ActualPosition is assigned from here, so its change
            // notification is raised off the UI thread.
            BackgroundWorker worker = sender as BackgroundWorker;
            MCObject positionActual;
            // If the dictionary has no entry at index 0x6064 subindex 0x0, the worker returns at
            // once and ActualPosition is not updated on this visit.
            positionActual = _myMC.getObjectByIndex("0x6064", "0x0");
            if (positionActual != null)
            {
                try
                {
                    // One read right away shows a position before the first 200 ms interval ends.
                    // Read or conversion errors are ignored, and ActualPosition keeps its last
                    // text.
                    positionActual = _myMC.readMCObjectFromNetwork(positionActual);
                    // The raw value is taken as a 32-bit number and converted to the user unit
                    // named by PositionUnits.
                    ActualPosition = _myMC.UnitsConverter.positionNativeToUser(MCManager.Models.DataConverter.getNumericValue32(positionActual.Value), PositionUnits).ToString();
                }
                catch (Exception) { }

                MCManager.Models.Timer myTimer = new MCManager.Models.Timer();
                uint delayTime = (uint)200;

                // The first tick is read and discarded. start is the baseline for measuring each
                // interval.
                myTimer.getTick();
                long start = myTimer.getTick(), end;
                double waitTimeEllapsed;
                while (true)
                {
                    if (worker.CancellationPending)
                    {
                        e.Cancel = true;
                        break;
                    }
                    end = myTimer.getTick();
                    waitTimeEllapsed = myTimer.getEllapsedMilliseconds(start, end);
                    // Once more than 200 ms have passed, the position is read again and the
                    // baseline is reset. Otherwise the loop sleeps for the remainder, for example
                    // 150 ms when 50 ms have elapsed, so a cancellation request is seen within one
                    // interval.
                    if (waitTimeEllapsed > delayTime)
                    {
                        try
                        {
                            positionActual = _myMC.readMCObjectFromNetwork(positionActual);
                            ActualPosition = _myMC.UnitsConverter.positionNativeToUser(MCManager.Models.DataConverter.getNumericValue32(positionActual.Value), PositionUnits).ToString();
                        }
                        catch (Exception) { }

                        // The baseline restarts after the read, so each interval is measured from
                        // the end of a read, not on a fixed schedule.
                        start = myTimer.getTick();
                    }
                    else
                        System.Threading.Thread.Sleep((int)Math.Max(delayTime - waitTimeEllapsed, 0));
                }
            }
        }
    }
}
