/*
 * Drives a closed-loop sliding-mode-observer fine-tuning session on the drive chosen in the status
 * bar. Property setters push SMO gain, linear zone, inductance scaling and the internal signal
 * generator settings into the drive's configuration and write the whole category at once.
 * OnEnableMotor starts a BackgroundWorker that configures profile velocity mode, starts the scope
 * model's worker, enables the drive and writes the target velocity. It then polls the statusword,
 * which a drive event delegate mirrors into a field, until the user cancels or the drive leaves
 * operation enabled. The completion handler stops the scope worker and re-enables the button and
 * status bar polling, so pause, disable and unload all end the same way.
 */
namespace MCTools.ViewModels.SensorlessViewModels.SMO
{
    using System;

    using System.Windows;
    using System.Windows.Media;
    using System.Threading;
    using System.ComponentModel;
    using Microsoft.Practices.Prism.Commands;
    using System.Windows.Input;

    using Telerik.Windows.Controls;

    using MCManager.Models;
    using MCManager.Models.Enums;

    using MCLIB_NET;
    using MCTools.Models.Sensorless;
    using MCTools.Models;


    using MCLocalization;
    using MCManager;

    /// <summary>
    /// Closed loop SMO fine tuning ViewModel.
    /// </summary>
    internal class SMOFineSensorlessViewModel : ViewModelBase
    {
        #region Attributes
        
        #region Private Constants

        /// <summary>
        /// Profile torque polling time expressed in milliseconds.
        /// </summary>
        private const int PROFILE_TORQUE_POLLING_ms = 150;

        /// <summary>
        /// Enough time (expressed in milliseconds) to receive next statusword change when a quick stop occurs.
        /// </summary>
        private const int ENOUGH_TIME_TO_RECEIVE_THE_NEXT_STATUSWORD_CHANGE_AFTER_INHIBIT_TIME = 150;

        /// <summary>
        /// Default torque increment.
        /// </summary>
        private const double DEFAULT_TORQUE_INCREMENT = 10;

        /// <summary>
        /// Bit 10 Mask (FBFF)
        /// </summary>
        private const Int64 BIT_10_MASK = 0x0400;

        /// <summary>
        /// Bit 11 Mask (F7FF)
        /// </summary>
        private const Int64 BIT_11_MASK = 0x0800;

        /// <summary>
        /// Bit 13 Mask (DFFF)
        /// </summary>
        private const Int64 BIT_13_MASK = 0x2000;

        #endregion

        #region Private Fields

        /// <summary>
        /// Represents a drive.
        /// </summary>
        private MotionController _motionController;

        /// <summary>
        /// Fine tuning worker thread.
        /// </summary>
        private BackgroundWorker _bWorkerFineSensorless;

        /// <summary>
        /// Defines if the Pro mode is enabled.
        /// </summary>
        private bool _bIsProEnabled;

        /// <summary>
        /// Defines the SMO OpenLoopMode.
        /// </summary>
        private bool _smoOpenLoopMode;

        /// <summary>
        /// Title of the scope chart.
        /// </summary>
        private string _smoChartTitle;

        /// <summary>
        /// Represents the current loop settings.
        /// </summary>
        private SettingsCurrentLoop _currentLoop;

        /// <summary>
        /// <seealso cref="MCObject"/> instance that represents the target velocity of the drive.
        /// </summary>
        private MCObject _targetVelocityObject;

        /// <summary>
        /// The target velocity of the drive.
        /// </summary>
        private double _targetVelocityValue;

        /// <summary>
        /// Defines the statusword mirrored value.
        /// </summary>
        private UInt16 _u16StatusWord;

        /// <summary>
        /// Represents the monitoring model.
        /// </summary>
        private SensorlessSMOMonitoringModel _sensorlessSMOMonitoringModel;

        /// <summary>
        /// Represents the event handler associated with the conencted drive.
        /// </summary>
        private INode.NodeEventHandlerDelegate _statusEvHandler;

        /// <summary>
        /// Defines the Pause, Play and ClearAll buttons color.
        /// </summary>
        private System.Windows.Media.Brush _pauseButtonColor, _playButtonColor, _clearAllButtonColor;

        /// <summary>
        /// Defines if monitoring is paused.
        /// </summary>
        private bool _bMonitoringPaused;

        /// <summary>
        /// Defines the oscillation frequency in Hz.
        /// </summary>
        private double _oscillationFrequency;

        /// <summary>
        /// Defines the oscillation amplitude in Newton Meters.
        /// </summary>
        private uint _oscillationAmplitude;

        /// <summary>
        /// Initial SMOGain value.
        /// </summary>
        private byte _smoGainInitial;

        /// <summary>
        /// Initial SMOLinearZone value.
        /// </summary>
        private byte _smoLinearZoneInitial;

        /// <summary>
        /// Initial Inductance scaling value.
        /// </summary>
        private double _inductanceScalingInitial;

        /// <summary>
        /// Represents the SMO gain value.
        /// </summary>
        private byte _smoGainValue;

        /// <summary>
        /// Represents the SMO linear zone value.
        /// </summary>
        private byte _smoLinearZoneValue;

        /// <summary>
        /// Represnets the Inductance scaling value.
        /// </summary>
        private UInt16 _inductanceScalingValue;

        #endregion

        #region Public Properties

        /// <summary>
        /// ViewModel reference used in data context bindings.
        /// </summary>
        public SMOFineSensorlessViewModel ScopeDataContext { get; set; }

        /// <summary>
        /// I-Alpha estimated channel of the scope.
        /// </summary>
        public SensorlessMonitoringRegisterChannel ChannelIAlphaEstimated { get; set; }

        /// <summary>
        /// I-Alpha measured channel of the scope.
        /// </summary>
        public SensorlessMonitoringRegisterChannel ChannelIAlphaMeasured { get; set; }

        /// <summary>
        /// I-Beta estimated channel of the scope.
        /// </summary>
        public SensorlessMonitoringRegisterChannel ChannelIBetaEstimated { get; set; }

        /// <summary>
        /// I-Beta measured channel of the scope.
        /// </summary>
        public SensorlessMonitoringRegisterChannel ChannelIBetaMeasured { get; set; }

        #endregion

        #endregion

        #region Constructor(s)

        /// <summary>
        /// Initializes a new instance of the <see cref="SMOFineSensorlessViewModel"/> class.
        /// </summary>
        public SMOFineSensorlessViewModel()
        {
            // Title shown until the view changes it; the setter is the only other writer.
            this._smoChartTitle = "SCOPE - OPEN LOOP";
            // The drive is looked up by the name shown in the status bar; if no online drive
            // matches, the next line throws a NullReferenceException and construction fails.
            this._motionController = MCManagerClass.Instance.getOnlineMCByName(Statusbar.Instance.DriveName);
            this._currentLoop = this._motionController.ConfigHelper.CurrentLoopSettings;            
            // The worker runs the whole enable, hold and disable cycle off the UI thread, and its
            // completion handler restores the UI afterwards.
            this._bWorkerFineSensorless = new System.ComponentModel.BackgroundWorker();
            this._bWorkerFineSensorless.DoWork += new System.ComponentModel.DoWorkEventHandler(this.WorkerFineSensorlessDoWork);
            // Must be true because OnPause, OnDisableMotor and Unload call CancelAsync, which
            // throws an InvalidOperationException when the worker does not support cancellation.
            this._bWorkerFineSensorless.WorkerSupportsCancellation = true;
            this._bWorkerFineSensorless.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this._bWorkerFineSensorlessCompleted);

            // Running the setter already writes the Sensorless category to the drive with the
            // close-loop transition disabled, before the scope model exists.
            this.SMOOpenLoopMode = false;

            // UI
            SolidColorBrush appliedColor = new SolidColorBrush();

            // All four channels share the one brush and the same register string, so only their
            // labels tell them apart.
            this.ChannelIAlphaEstimated = new SensorlessMonitoringRegisterChannel(appliedColor, new Color(), "I-Alpha Estimated", "0x2361", "1 Nm", " - ");
            this.ChannelIAlphaMeasured = new SensorlessMonitoringRegisterChannel(appliedColor, new Color(), "I-Alpha Measured", "0x2361", "1 Nm", " - ");
            this.ChannelIBetaEstimated = new SensorlessMonitoringRegisterChannel(appliedColor, new Color(), "I-Beta Estimated", "0x2361", "1 Nm", " - ");
            this.ChannelIBetaMeasured = new SensorlessMonitoringRegisterChannel(appliedColor, new Color(), "I-Beta Measured", "0x2361", "1 Nm", " - ");

            // The model receives the four channel registers in measured/estimated pairs, alpha
            // first, with an empty name and the OpenLoop register type.
            this.SensorlessSMOMonitoringModel = new SensorlessSMOMonitoringModel(_motionController, this.ChannelIAlphaMeasured.Register, this.ChannelIAlphaEstimated.Register, this.ChannelIBetaMeasured.Register, this.ChannelIBetaEstimated.Register, "", RegisterType.OpenLoop);

            this._pauseButtonColor = Brushes.White;
            this._playButtonColor = Brushes.White;
            this._clearAllButtonColor = Brushes.White;
            this._bMonitoringPaused = false;

            // Each button binds to a Prism DelegateCommand whose handler ignores its argument.
            this.EnableMotorCommand = new DelegateCommand<object>(this.OnEnableMotor);
            this.DisableMotorCommand = new DelegateCommand<object>(this.OnDisableMotor);
            this.PauseCommand = new DelegateCommand<object>(this.OnPause);
            this.PlayCommand = new DelegateCommand<object>(this.OnPlay);
            this.ClearAllCommand = new DelegateCommand<object>(this.OnClearAll);
            
            // The view model exposes itself so that scope controls can bind to the same instance.
            this.ScopeDataContext = this;

            this._bIsProEnabled = false;

            // Key channel monitoring configuration
            this._sensorlessSMOMonitoringModel.RefreshProgressBarText += monitoring_RefreshProgressBarText;

            // 0x6041 is the CiA 402 statusword; if the dictionary has no such object, no delegate
            // is registered, the mirrored statusword stays 0, and the worker's hold loop ends at
            // once.
            MCObject obj = this._motionController.getObjectByIndex("0x6041", "0x00");

            if (obj != null)
            {
                // The delegate instance is held in a field for the lifetime of the view model.
                this._statusEvHandler = this.StatusWordDelegate;
                this._motionController.addEventReaderDelegate(obj, this._statusEvHandler);
            }

            // The setter writes the CommandSource category, so the drive's signal generator is set
            // to sinusoidal as soon as the view model is built.
            this.OscillationMode = InternalGeneratorFunctionType.Sinusoidal;

            // These initial values are read back from the configuration model through the getters,
            // not from the drive.
            this._smoLinearZoneInitial = this.SMOLinearZoneValue;
            this._smoGainInitial = this.SMOGainValue;

            this._smoGainValue = this.SMOGainValue;
            this._smoLinearZoneValue = this.SMOLinearZoneValue;
            this._inductanceScalingInitial = this.InductanceScalingValue;
            this._inductanceScalingValue = this.InductanceScalingValue;
            
            this._targetVelocityObject = this._motionController.getObjectByIndex("0x60FF", "0x00");
            // The default target is half the maximum motor speed, e.g. 6000 gives 3000 when the
            // unit is rpm; for any other unit that figure is converted to user units.
            this._targetVelocityValue = this._motionController.UnitsConverter.VelocityUnit == "rpm" ? this._motionController.ConfigHelper.MotorSettings.MaxMotorSpeed / 2.0 : this._motionController.UnitsConverter.GetVelocityUserValue(this._motionController.ConfigHelper.MotorSettings.MaxMotorSpeed / 2.0);

            // Only the field is set here; the amplitude reaches the drive when OnEnableMotor
            // reassigns the property.
            this._oscillationAmplitude = 3000;
            // Frequency = (OpenLoopFinalSpeed / 60) × pole pairs, e.g. 600 / 60 = 10, × 4 pairs =
            // 40; the setter writes it to the drive right away. A PairPoles text that is not a
            // number makes UInt32.Parse throw and construction fail.
            this.OscillationFrequency = (this._motionController.ConfigHelper.SensorsSettings.OpenLoopFinalSpeed / 60) * UInt32.Parse(this._motionController.ConfigHelper.MotorSettings.PairPoles);
        }

        #endregion


        #region Methods

        /// <summary>
        /// Called by the drive event reader for each 0x6041 update; it only stores the value for
        /// the worker's polling loop to read.
        /// </summary>
        private void StatusWordDelegate(byte u8ID, uint u32Index, byte u8SubIndex, uint dwObjSize, Int64 i64Data, Boolean isReadOperation)
        {
            try
            {
                // The explicit cast keeps the low 16 bits of the reported data in the default
                // unchecked context.
                UInt16 statusWord = (UInt16)i64Data;
                this._u16StatusWord = statusWord;
            }
            catch (Exception)
            {

            }
        }

        #endregion


        #region Public Properties

        /// <summary>
        /// False selects pure open loop and true enables the transition to closed loop; each
        /// assignment writes the full Sensorless category to the drive.
        /// </summary>
        public bool SMOOpenLoopMode
        {
            get
            {
                return this._smoOpenLoopMode;
            }
            set
            {
                this._smoOpenLoopMode = value;
                
                // The flag is stored first, then translated into the OpenCloseTransitionEnabled
                // byte of the sensors settings.
                if(!value)
                {
                    //Open Loop Mode
                    this._motionController.ConfigHelper.SensorsSettings.OpenCloseTransitionEnabled = (byte)TransitionEnabledType.Disabled;
                }
                else
                {
                    //Close Loop Mode (for enable motor)
                    this._motionController.ConfigHelper.SensorsSettings.OpenCloseTransitionEnabled = (byte)TransitionEnabledType.EnablesTransitionToCloseLoop;
                }

                // Any write failure is swallowed, so the flag can differ from what the drive
                // actually holds.
                try
                {
                    // writeOnlyModified is false, so every Sensorless parameter is sent, not only
                    // the transition setting.
                    CategoryHelper.WriteParametersOfCategory(Category.Sensorless, this._motionController,
                        commitParameters: false, writeOnlyModified: false, updateDictionaryFromAppModelBeforeWriting: true,
                        reviewValues: CategoryHelper.GetFriendlyCategoryInfo(Category.Sensorless, _motionController, onlyModifiedObjects: false));
                }
                catch (Exception)
                {
                }

                // The property change for the model makes bindings on the scope re-read it after a
                // mode change.
                this.OnPropertyChanged("SMOOpenLoopMode");

                // This is required
                this.OnPropertyChanged("SensorlessSMOMonitoringModel");
            }
        }

        /// <summary>
        /// Scope chart title.
        /// </summary>
        public string SMOChartTitle
        {
            get
            {
                return this._smoChartTitle;
            }
            set
            {
                this._smoChartTitle = value;
                this.OnPropertyChanged("SMOChartTitle");
            }
        }

        /// <summary>
        /// Gets or sets the monitoring model.
        /// </summary>
        public SensorlessSMOMonitoringModel SensorlessSMOMonitoringModel
        {
            get
            {
                return this._sensorlessSMOMonitoringModel;
            }

            set
            {
                // Replacing the model also raises changes for amplitude and frequency, so their
                // getters run again and set MaxY and MaxX on the new model.
                this._sensorlessSMOMonitoringModel = value;
                this.OnPropertyChanged("SensorlessSMOMonitoringModel");

                this.OnPropertyChanged("OscillationAmplitude");
                this.OnPropertyChanged("OscillationFrequency");
            }
        }

        /// <summary>
        /// Gets if the native units are enabled.
        /// </summary>
        public bool IsNativeUnitsEnabled
        {
            get
            {
                // Convert.ToBoolean accepts "True" or "False" in any case; a null value gives
                // false, and any other text throws a FormatException.
                return Convert.ToBoolean(ConfigurationManager.Instance.GetValue("Control Loop native units"));
            }
        }

        /// <summary>
        /// Torque cutoff frequency in rad/s
        /// </summary>
        public double CutoffFrequency
        {
            get
            {
                // The value is read from the current loop settings model, not from the drive.
                return this._currentLoop.TorqueDemandLowPassFilterCutoffFrequency;
            }

            set
            {
                // The cast to ushort drops any fraction, e.g. 150.7 becomes 150.
                this._currentLoop.TorqueDemandLowPassFilterCutoffFrequency = (ushort)value;

                // Here only modified CurrentLoop objects are written, unlike the Sensorless
                // setters, and the dictionary is then refreshed from the application model.
                CategoryHelper.WriteParametersOfCategory(Category.CurrentLoop, this._motionController, false, true, true,
                    CategoryHelper.GetFriendlyCategoryInfo(Category.CurrentLoop, _motionController, onlyModifiedObjects: true));
                CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.CurrentLoop, this._motionController);
            }
        }

        /// <summary>
        /// Gets or sets the list of available modes.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<InternalGeneratorFunctionType> OscillationModeValues
        {
            get
            {
                // The list comes from ConfigHelperSync, while the OscillationMode setter writes
                // through ConfigHelper.
                return this._motionController.ConfigHelperSync.SourcesSettings.ISignalFunctionTypeValues;
            }
        }

        /// <summary>
        /// Gets or sets the Oscillation mode.
        /// </summary>
        public InternalGeneratorFunctionType OscillationMode
        {
            get
            {
                return this._motionController.ConfigHelperSync.SourcesSettings.ISignalFunctionType;
            }

            set
            {
                // The new function type goes into the configuration model, and the write below
                // sends the whole CommandSource category.
                this._motionController.ConfigHelper.SourcesSettings.ISignalFunctionType = value;

                CategoryHelper.WriteParametersOfCategory(Category.CommandSource, this._motionController,
                    commitParameters: false, writeOnlyModified: false, updateDictionaryFromAppModelBeforeWriting: true,
                    reviewValues: CategoryHelper.GetMotionFriendlyCategoryInfo(Category.CommandSource, _motionController));

                this.OnPropertyChanged("OscillationMode");
            }
        }

        /// <summary>
        /// Gets or sets the oscillation amplitude in Newton Meters.
        /// </summary>
        public uint OscillationAmplitude
        {
            get 
            {
                // Reading the amplitude also sizes the scope's Y range to twice the amplitude,
                // e.g. 3000 gives a MaxY of 6000.
                this._sensorlessSMOMonitoringModel.MaxY = this._oscillationAmplitude*2;
                return this._oscillationAmplitude;
            }
            set 
            {
                // The field is updated before the drive write, so the value OnEnableMotor resends
                // is the last one the user typed.
                this._oscillationAmplitude = value;
                this._motionController.ConfigHelper.SourcesSettings.ISignalAmplitude = value;

                CategoryHelper.WriteParametersOfCategory(Category.CommandSource, this._motionController,
                    commitParameters: false, writeOnlyModified: false, updateDictionaryFromAppModelBeforeWriting: true,
                    reviewValues: CategoryHelper.GetMotionFriendlyCategoryInfo(Category.CommandSource, _motionController));

                this.OnPropertyChanged("OscillationAmplitude");
            }
        }

        /// <summary>
        /// Gets or sets the oscillation frequency in Hertzs.
        /// </summary>
        public double OscillationFrequency
        {
            get 
            {
                // Reading the frequency also sets the scope's X range to two periods in
                // milliseconds, e.g. 40 Hz gives 1/40 × 1000 × 2 = 50; a frequency of 0 makes MaxX
                // positive infinity.
                this._sensorlessSMOMonitoringModel.MaxX = 1 / this._oscillationFrequency * 1000 * 2;
                return this._oscillationFrequency;
            }
            set 
            {
                this._oscillationFrequency = value;
                // The value goes to ISignalFrequencyReal and is written with the whole
                // CommandSource category.
                this._motionController.ConfigHelper.SourcesSettings.ISignalFrequencyReal = value;

                CategoryHelper.WriteParametersOfCategory(Category.CommandSource, this._motionController,
                    commitParameters: false, writeOnlyModified: false, updateDictionaryFromAppModelBeforeWriting: true,
                    reviewValues: CategoryHelper.GetMotionFriendlyCategoryInfo(Category.CommandSource, _motionController));

                this.OnPropertyChanged("OscillationFrequency");
            }
        }

        /// <summary>
        /// Gets or sets if the Pro mode is enabled or not.
        /// </summary>
        public bool IsProEnabled
        {
            get
            {
                return this._bIsProEnabled;
            }
            set
            {
                this._bIsProEnabled = value;
                this.OnPropertyChanged("IsProEnabled");
            }
        }

        
        /// <summary>
        /// Method called when the EnableMotor command is executed.
        /// </summary>
        /// <param name="arg"></param>
        public void OnEnableMotor(object arg)
        {
            // After the user sets the values of Oscillation Frequency & Amplitude, 
            // when he enables the Motor the values will be written
            this.OscillationFrequency = this._oscillationFrequency;
            // Assigning the fields back to their properties runs both setters, so the current
            // frequency and amplitude are written to the drive before the worker starts.
            this.OscillationAmplitude = this._oscillationAmplitude;

            // The button stays disabled until the worker's completion handler, or OnDisableMotor
            // when no worker is running, sets it back to true.
            this.IsEnableMotorEnabled = false;

            Thread.Sleep(10);

            // A second press while a cycle is running does not start another one.
            if (!this._bWorkerFineSensorless.IsBusy)
            {
                this._bWorkerFineSensorless.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Cancelling a running worker ends its hold loop, and the completion handler then restores
        /// the button; when no worker runs, the button is restored here instead.
        /// </summary>
        public void OnDisableMotor(object arg)
        {
            if(this._bWorkerFineSensorless.IsBusy)
            {
                this._bWorkerFineSensorless.CancelAsync();
            }
            else
            {
                this.IsEnableMotorEnabled = true;
            }

            try
            {
                // The same write also runs in the worker's completion handler, so it may reach the
                // drive twice; any failure is ignored.
                _motionController.writeMCObjectToNetworkConfirmed("0x2C55", "0x01", "0x1");
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Enables/Disables "Enable Motor" button.
        /// </summary>
        public bool IsEnableMotorEnabled
        {
            get
            {
                // The backing field starts as true, so the Enable button is available when the
                // view opens.
                return this._isEnableMotorEnabled;
            }
            set
            {
                this._isEnableMotorEnabled = value;
                this.OnPropertyChanged("IsEnableMotorEnabled");
            }
        }
        bool _isEnableMotorEnabled = true;

        public System.Windows.Media.Brush PauseButtonColor
        {
            get
            {
                return this._pauseButtonColor;
            }
            set
            {
                this._pauseButtonColor = value;
                this.OnPropertyChanged("PauseButtonColor");
            }
        }

        public System.Windows.Media.Brush PlayButtonColor
        {
            get
            {
                return this._playButtonColor;
            }
            set
            {
                this._playButtonColor = value;
                this.OnPropertyChanged("PlayButtonColor");
            }
        }

        public System.Windows.Media.Brush ClearAllButtonColor
        {
            get
            {
                return this._clearAllButtonColor;
            }
            set
            {
                this._clearAllButtonColor = value;
                this.OnPropertyChanged("ClearAllButtonColor");
            }
        }


        /// <summary>
        /// The flag is only stored and announced; OnPause and OnPlay are the code that changes it.
        /// </summary>
        public bool MonitoringPaused
        {
            get
            {
                return this._bMonitoringPaused;
            }

            set
            {
                this._bMonitoringPaused = value;

                this.OnPropertyChanged("MonitoringPaused");
            }
        }

        /// <summary>
        /// Restore values to the ones that were presented when the view was loaded.
        /// </summary>
        public void RestoreToOriginalValues()
        {
        }

        /// <summary>
        /// Gets or sets the target velocity of the drive.
        /// </summary>
        public double TargetVelocity
        {
            get
            {
                return this._targetVelocityValue;
            }

            set
            {
                // The setter writes straight to the drive with a confirmed network write; for rpm
                // the value is sent as is, otherwise it is converted to drive units first.
                this._targetVelocityValue = value;
                this._targetVelocityObject.Value = this._motionController.UnitsConverter.VelocityUnit == "rpm" ? value.ToString() : this._motionController.UnitsConverter.GetVelocityDriveValue(value).ToString();
                this._motionController.writeMCObjectToNetworkConfirmed(this._targetVelocityObject);

                this.OnPropertyChanged("TargetVelocity");
            }
        }

        /// <summary>
        /// Gets or sets the Inductance scaling value.
        /// </summary>
        public UInt16 InductanceScalingValue
        {
            get
            {
                // The getter reads the configuration model, so the value shown is the last one
                // applied there, not a fresh read from the drive.
                return this._motionController.ConfigHelper.SensorsSettings.InductanceScaling;
            }
            set
            {
                // The mirror field is set first, then copied into the sensors settings before the
                // whole Sensorless category is written.
                this._inductanceScalingValue = value;
                this._motionController.ConfigHelper.SensorsSettings.InductanceScaling = this._inductanceScalingValue;

                CategoryHelper.WriteParametersOfCategory(Category.Sensorless, this._motionController,
                    commitParameters: false, writeOnlyModified: false, updateDictionaryFromAppModelBeforeWriting: true,
                    reviewValues: CategoryHelper.GetFriendlyCategoryInfo(Category.Sensorless, _motionController, onlyModifiedObjects: false));

                this.OnPropertyChanged("InductanceScalingValue");
            }
        }

        /// <summary>
        /// Gets or sets the SMO gain value.
        /// </summary>
        public byte SMOGainValue
        {
            get
            {
                return this._motionController.ConfigHelper.SensorsSettings.SMOGain;
            }
            set
            {
                // Like the other SMO setters, this writes every Sensorless parameter, not just the
                // gain.
                this._smoGainValue = value;
                this._motionController.ConfigHelper.SensorsSettings.SMOGain = this._smoGainValue;

                CategoryHelper.WriteParametersOfCategory(Category.Sensorless, this._motionController,
                    commitParameters: false, writeOnlyModified: false, updateDictionaryFromAppModelBeforeWriting: true,
                    reviewValues: CategoryHelper.GetFriendlyCategoryInfo(Category.Sensorless, _motionController, onlyModifiedObjects: false));

                this.OnPropertyChanged("SMOGainValue");
            }
        }

        /// <summary>
        /// Gets or sets the SMOLinearZone value.
        /// </summary>
        public byte SMOLinearZoneValue
        {
            get
            {
                return this._motionController.ConfigHelper.SensorsSettings.SMOLinearZone;
            }
            set
            {
                // The setter writes the whole Sensorless category to the drive, not just the
                // linear zone.
                this._smoLinearZoneValue = value;
                this._motionController.ConfigHelper.SensorsSettings.SMOLinearZone = this._smoLinearZoneValue;

                CategoryHelper.WriteParametersOfCategory(Category.Sensorless, this._motionController,
                    commitParameters: false, writeOnlyModified: false, updateDictionaryFromAppModelBeforeWriting: true,
                    reviewValues: CategoryHelper.GetFriendlyCategoryInfo(Category.Sensorless, _motionController, onlyModifiedObjects: false));

                this.OnPropertyChanged("SMOLinearZoneValue");
            }
        }

        /// <summary>
        /// Unit label read live from the drive's units converter; TargetVelocity uses the same text
        /// to choose between passing its value as is and converting it.
        /// </summary>
        public string VelocityUnits { get { return this._motionController.UnitsConverter.VelocityUnit; } }
        #endregion


        #region Drive Settings Commands

        /// <summary>
        /// Gets or sets the command used to enable the drive.
        /// </summary>
        public ICommand EnableMotorCommand { get; set; }

        /// <summary>
        /// Gets or sets the command used to disable the motor.
        /// </summary>
        public ICommand DisableMotorCommand { get; set; }

        /// <summary>
        /// Gets or sets the command used to pause the scope.
        /// </summary>
        public ICommand PauseCommand { get; set; }

        /// <summary>
        /// Method called when the Pause command is executed.
        /// </summary>
        /// <param name="arg"></param>
        public void OnPause(object arg)
        {
            Console.WriteLine("PAUSE");
            // Pausing also cancels the worker, so the drive is taken out of operation enabled, not
            // only the scope frozen.
            this.MonitoringPaused = true;

            // If the worker is idle this only marks a cancellation request, which the next
            // RunWorkerAsync clears.
            this._bWorkerFineSensorless.CancelAsync();
        }


        /// <summary>
        /// Gets or sets the command used to play the scope
        /// </summary>
        public ICommand PlayCommand { get; set; }

        /// <summary>
        /// Method called when the PLAY command is executed.
        /// </summary>
        /// <param name="arg"></param>
        public void OnPlay(object arg)
        {
            Console.WriteLine("PLAY");
            // Play runs the full enable sequence again in the worker, including the drive
            // configuration and state machine request.
            this.MonitoringPaused = false;

            if (!this._bWorkerFineSensorless.IsBusy)
            {
                this._bWorkerFineSensorless.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Gets or sets the command used to clear all the scope.
        /// </summary>
        public ICommand ClearAllCommand { get; set; }

        /// <summary>
        /// Method called when CLEARALL command is executed.
        /// </summary>
        /// <param name="arg"></param>
        public void OnClearAll(object arg)
        {

            Console.WriteLine("CLEAR ALL");

            // Only the reset flag is raised on the monitoring model, which handles clearing the
            // scope.
            this.SensorlessSMOMonitoringModel.IsResetActive = true;
        }


        #endregion


        #region Fine Tuning functions

        /// <summary>
        /// The run happens in three phases: configuration on the UI thread, an enable request with
        /// a velocity write, then a polling loop that holds until cancellation or a state change
        /// and ends by switching the drive back to switched on.
        /// </summary>
        private void WorkerFineSensorlessDoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker bw = sender as BackgroundWorker;
            try
            {
                // Invoke waits, so this configuration block has finished before the enable request
                // below reaches the drive.
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    // Assigning the property to itself reruns its setter, which rewrites the
                    // close-loop transition setting in the Sensorless category.
                    this.SMOOpenLoopMode = this.SMOOpenLoopMode;

                    OscillationMode = InternalGeneratorFunctionType.Sinusoidal;
                    // Profile velocity mode is written with the Motion category before the command
                    // source is switched to the network.
                    _motionController.ConfigHelper.MotionSettings.OperationMode = OperationMode.ProfileVelocity;

                    CategoryHelper.WriteParametersOfCategory(Category.Motion, _motionController,
                        commitParameters: false, writeOnlyModified: false, updateDictionaryFromAppModelBeforeWriting: true,
                        reviewValues: CategoryHelper.GetMotionFriendlyCategoryInfo(Category.Motion, _motionController));
                    _motionController.ConfigHelper.SourcesSettings.CommandSource = CommandSources.Network;

                    CategoryHelper.WriteParametersOfCategory(Category.CommandSource, _motionController,
                        commitParameters: false, writeOnlyModified: false, updateDictionaryFromAppModelBeforeWriting: true,
                        reviewValues: CategoryHelper.GetMotionFriendlyCategoryInfo(Category.CommandSource, _motionController));

                    // The period is set to 1 with an index of 0.0001 and written as a second
                    // Motion category write.
                    _motionController.ConfigHelper.MotionSettings.InterpolationPeriod = 1;
                    _motionController.ConfigHelper.MotionSettings.InterpolationPeriodIndex = 0.0001M;

                    CategoryHelper.WriteParametersOfCategory(Category.Motion, _motionController,
                        commitParameters: false, writeOnlyModified: false, updateDictionaryFromAppModelBeforeWriting: true, 
                        reviewValues: CategoryHelper.GetMotionFriendlyCategoryInfo(Category.Motion, _motionController));

                    // Status bar polling of the drive stays off for the whole run and is turned
                    // back on only in the completion handler.
                    Statusbar.Instance.CanPoolDriveInformation = false;

                    // The two times are summed, multiplied by 10 and formatted as hexadecimal with
                    // at least two digits, e.g. 2 + 3 = 5, × 10 = 50, sent as "0x32".
                    string smoOpenLoopState = ((_motionController.ConfigHelper.SensorsSettings.LockTime + _motionController.ConfigHelper.SensorsSettings.OpenLoopTime) * 10).ToString("X2");
                    // Subindex 0x01 is written as 0 here and written back to 1 after the run ends.
                    _motionController.writeMCObjectToNetworkConfirmed("0x2C55", "0x01", "0x00");
                    _motionController.writeMCObjectToNetworkConfirmed("0x2C55", "0x06", "0x" + smoOpenLoopState);

                    // The scope re-arms by itself and runs in continuous mode, not single-step
                    // mode.
                    this.SensorlessSMOMonitoringModel.AutoRearmEnabled = true;
                    this.SensorlessSMOMonitoringModel.IsStepMonitoring = false;

                    // The scope worker is started only if idle, so a pause followed by play does
                    // not throw on a running worker.
                    if (!this.SensorlessSMOMonitoringModel.Worker.IsBusy)
                    {
                        this.SensorlessSMOMonitoringModel.Worker.RunWorkerAsync();
                    }


                }));

                try
                {
                    // A failed enable request is ignored; the hold loop below then ends at once if
                    // the statusword does not show operation enabled.
                    this._motionController.setStateMachine(EStateMachineStatusManaged.ValueEnabled, false);
                }
                catch (Exception)
                {

                }
                // Zero is sent first, then the stored target through the property setter, so the
                // motor starts from a zero command.
                this._targetVelocityObject.Value = "0";
                this._motionController.writeMCObjectToNetworkConfirmed(this._targetVelocityObject);

                this.TargetVelocity = this._targetVelocityValue;
                
                //OpEnableWithSwitchOn
                UInt16 operationEnableWithSwitchOn = 0x27;
                // Mask 0x6F with value 0x27 is the CiA 402 operation enabled pattern. The loop
                // keeps going only while the mirrored statusword shows it, so a fault, a quick
                // stop or a disable ends it as surely as cancellation.
                while(!bw.CancellationPending && (this._u16StatusWord & 0x006F) == operationEnableWithSwitchOn)
                {
                    System.Threading.Thread.Sleep(PROFILE_TORQUE_POLLING_ms);
                }

                // During quick stop or fault reaction the drive is left to finish on its own, and
                // no switched-on request is sent.
                if (Statusbar.Instance.DriveStatus != StateMachine.QuickStopActive && Statusbar.Instance.DriveStatus != StateMachine.FaultReactionActive)
                {
                    try
                    {
                        this._motionController.setStateMachine(EStateMachineStatusManaged.ValueSwitchedOn, false);
                    }
                    catch (Exception)
                    {

                    }
                }

                // The flag is set on every normal exit, so the completion handler sees the run as
                // cancelled even when the drive left the state by itself.
                e.Cancel = true;
            }
            catch (Exception ex)
            {
                // Errors are shown only while the connection is up, and they are posted to the UI
                // thread without waiting.
                if (!this._motionController.ConnectionLost)
                {
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                    {
                        MCManagerClass.ShowError(ex.Message);
                    }));

                }
            }
           

        }

        /// <summary>
        /// Teardown runs on the UI thread for every ending, whether the worker was cancelled,
        /// finished normally or hit an error.
        /// </summary>
        private void _bWorkerFineSensorlessCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Used to pass back to dispatcher thread to update UI

            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                // The scope worker is stopped first, before the button and status bar polling are
                // restored.
                this._sensorlessSMOMonitoringModel.Worker.CancelAsync();
                this.IsEnableMotorEnabled = true;

                try
                {
                    // Writes subindex 0x01 back to 1 after the 0 written at the start of the run;
                    // any failure is ignored.
                    this._motionController.writeMCObjectToNetworkConfirmed("0x2C55", "0x01", "0x1");
                }
                catch (Exception)
                {
                }
                // This re-enables the status bar polling that was turned off during configuration.
                Statusbar.Instance.CanPoolDriveInformation = true;
            }));
        }

        #endregion


        #region <<=== Events ===>>>

        /// <summary>
        /// Subscribed to the monitoring model in the constructor; the text it receives is not used.
        /// </summary>
        private void monitoring_RefreshProgressBarText(String value)
        {
        }

        #endregion

        /// <summary>
        /// Method executed when view is loaded.
        /// </summary>
        public void Load()
        {
            // Any read or parse failure is swallowed, and the target velocity is then left
            // unchanged.
            try
            {
                MCObject targetVelocityObject = this._motionController.getObjectByIndex("0x2360", "0x02");
                // The object is refreshed from the drive before its value is compared.
                targetVelocityObject = this._motionController.readMCObjectFromNetwork(targetVelocityObject);

                // The drive value is parsed as hexadecimal, e.g. "3E8" is 1000, and the user
                // target is truncated to an integer before the comparison.
                if (Convert.ToInt32(this.TargetVelocity) < Convert.ToInt32(targetVelocityObject.Value, 16))
                {
                    // A lower target is raised to one above the drive value, converted to user
                    // units, e.g. 1000 + 1 = 1001; the setter writes it to the drive immediately.
                    this.TargetVelocity = this._motionController.UnitsConverter.GetVelocityUserValue(Convert.ToInt32(targetVelocityObject.Value, 16) + 1);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Method executed when view is unloaded.
        /// </summary>
        public void Unload()
        {
            try
            {
                // Leaving the view cancels a running cycle, so the worker switches the drive back
                // and its completion handler restores polling.
                if (this._bWorkerFineSensorless.IsBusy)
                {
                    this._bWorkerFineSensorless.CancelAsync();
                }
            }
            catch (Exception)
            {
                
            }
        }
        #region Event Handlers

        #endregion
    }
}
