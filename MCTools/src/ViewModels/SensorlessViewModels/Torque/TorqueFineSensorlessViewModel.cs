/*
 * Runs a torque-loop tuning screen for one drive. The user sets current-loop PI gains through
 * sliders or numeric values, picks the internal generator's function, amplitude and frequency, and
 * sets the low-pass filter and the torque offset, and each change is written to the drive at once
 * through CategoryHelper. Enable starts a BackgroundWorker that, on the UI thread, switches the
 * drive to profile torque fed by the internal generator and starts the monitoring model's worker,
 * then enables the drive and waits while a status-word event handler keeps _u16StatusWord current.
 * Cancelling (Disable, Pause or Unload) or the drive leaving operation enabled ends the wait. The
 * worker then requests ready to switch on if needed, and the completion handler stops monitoring,
 * re-enables the Enable button and resumes status bar polling.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Telerik.Windows.Controls;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;

using MCManager.Models;
using System.Windows.Media;
using System.Threading;
using System.Windows;
using MCTools.Models;
using MCTools.Models.Sensorless;

using System.Windows.Threading;
using MCManager.Models.Enums;
using MCLIB_NET;
using System.Windows.Media.Effects;

namespace MCTools.ViewModels.SensorlessViewModels.Torque
{
    class TorqueFineSensorlessViewModel : ViewModelBase
    {
        #region Definitions

        private const int PROFILE_TORQUE_POLLING_ms = 150;

        /// <summary>
        /// Sleep interval in milliseconds between checks of _u16StatusWord in the worker loop; the
        /// event handler updates the word between checks.
        /// </summary>
        private const int ENOUGH_TIME_TO_RECEIVE_THE_NEXT_STATUSWORD_CHANGE_AFTER_INHIBIT_TIME = 150;


        /// <summary>
        /// Exponent offset in the slider mapping gain = 2^(20·slider − 10): slider 0.5 gives 2^0 =
        /// 1, and slider 1 gives 2^10 = 1024.
        /// </summary>
        private const double DEFAULT_TORQUE_INCREMENT = 10;

        private const Int64 BIT_10_MASK = 0x0400;
        private const Int64 BIT_11_MASK = 0x0800;
        private const Int64 BIT_13_MASK = 0x2000;

        #endregion


        #region Private members

        private MotionController _motionController;
        private BackgroundWorker _bWorkerFineTuning;

        private bool _bIsProEnabled;

        /// <summary>
        /// Reference taken once in the constructor; the low-pass filter properties go through it,
        /// while other members fetch CurrentLoopSettings from ConfigHelper or ConfigHelperSync on
        /// each access.
        /// </summary>
        private SettingsCurrentLoop _currentLoop;

        /// <summary>
        /// Latest drive status word. StatusWordDelegate writes it from the event reader and the
        /// worker writes it right after enable; the worker loop and its shutdown check read it.
        /// </summary>
        private UInt16 _u16StatusWord;
        #endregion

        #region Plotting Members

        private SensorlessMonitoringModel _sensorlessMonitoringModel;

        #endregion


        #region Acceleration members
        /// <summary>
        /// Held in native torque units; ActualTorque converts to and from the units reported by
        /// TorqueUnits on every access.
        /// </summary>
        private double _dActualTorque;
        #endregion

        #region Status Monitor
        /// <summary>
        /// Set only when object 0x6041 exists, and then it holds the same delegate instance that
        /// was registered with the controller.
        /// </summary>
        private MCLIB_NET.INode.NodeEventHandlerDelegate _statusEvHandler;
        #endregion


        #region Essential Properties

        public TorqueFineSensorlessViewModel()
        {
            // Resolves the drive by the name the status bar shows now; the rest of the constructor
            // uses the result directly, so an online drive with that name is a precondition.
            _motionController = MCManagerClass.Instance.getOnlineMCByName(Statusbar.Instance.DriveName);

            _currentLoop = _motionController.ConfigHelper.CurrentLoopSettings;

            // The worker runs the enable-and-wait sequence; cancellation support is needed because
            // Disable, Pause and Unload stop it with CancelAsync.
            _bWorkerFineTuning = new BackgroundWorker();
            _bWorkerFineTuning.DoWork += WorkerFineTuningDoWork;
            _bWorkerFineTuning.WorkerSupportsCancellation = true;
            _bWorkerFineTuning.RunWorkerCompleted += _bWorkerFineTuningCompleted;

            SolidColorBrush tempBrush = new SolidColorBrush();
            Color tempColor = new Color();

            _channels = new ObservableCollection<ISensorlessMonitoringChannel>();

            // Both channels carry the current offset and units as text, which the TorqueOffset
            // setter rewrites when the offset changes.
            ChannelTorqueActual = new SensorlessMonitoringRegisterChannel(tempBrush, tempColor, "Torque Actual", "0x6077", "1 Nm", TorqueOffset + " " + TorqueUnits);
            ChannelTorqueDemand = new SensorlessMonitoringRegisterChannel(tempBrush, tempColor, "Torque Demand", "0x6074", "1 Nm", TorqueOffset + " " + TorqueUnits);

            _channels.Add(ChannelTorqueActual);
            _channels.Add(ChannelTorqueDemand);


            // The model is built from the two channels' registers. Assigning it through the
            // property raises the oscillation notifications, whose getters set the chart limits on
            // it.
            SensorlessMonitoringModel = new SensorlessMonitoringModel(_motionController, ChannelTorqueActual.Register, ChannelTorqueDemand.Register, "", RegisterType.Torque, "0x0", "0x0", 0);

            _pauseButtonColor = Brushes.White;
            _playButtonColor = Brushes.White;
            _clearAllButtonColor = Brushes.White;

            _bMonitoringPaused = false;


            this.EnableMotorCommand = new DelegateCommand<object>(this.OnEnableMotor);
            this.DisableMotorCommand = new DelegateCommand<object>(this.OnDisableMotor);

            this.PauseCommand = new DelegateCommand<object>(this.OnPause);
            this.PlayCommand = new DelegateCommand<object>(this.OnPlay);
            this.ClearAllCommand = new DelegateCommand<object>(this.OnClearAll);

            this.ScopeDataContext = this;

            _bIsProEnabled = false;

            _sensorlessMonitoringModel.RefreshProgressBarText += monitoring_RefreshProgressBarText;

            // Subscribing to status word events lets _u16StatusWord follow the drive without
            // polling; otherwise the worker loop would only see the single read made after enable.
            MCObject mcObjectStatusWord = _motionController.getObjectByIndex("0x6041", "0x00");

            if (mcObjectStatusWord != null)
            {
                //create delegate and add it
                _statusEvHandler = new MCLIB_NET.INode.NodeEventHandlerDelegate(StatusWordDelegate);
                //add event delegate to status word
                _motionController.addEventReaderDelegate(mcObjectStatusWord, _statusEvHandler);
            }

            // Both fields are loaded from the drive before either setter runs, because each setter
            // calls convertRealTorquePIToMotionLab, which uses both; setting Kp while _kiValue is
            // still 0 would write Ki as 0.
            _kpValue = KpValue;
            _kiValue = KiValue;

            // Assigning through the setters computes the slider positions and writes the gains
            // back to the drive in their encoded form.
            KpValue = KpValue;
            KiValue = KiValue;

            // The values RestoreToOriginalValues writes back are captured here, after the write
            // above.
            _kpInitial = _motionController.ConfigHelper.CurrentLoopSettings.ProportionalGain;
            _kiInitial = _motionController.ConfigHelper.CurrentLoopSettings.IntegralGain;
            _scalingInitial = _motionController.ConfigHelper.CurrentLoopSettings.ConstantScaling;

            _torqueDemandLowPassFilterEnabled = false;

            // These defaults stay in the fields until OnEnableMotor pushes them through the
            // setters to the drive.
            _oscillationAmplitude = 500;
            _oscillationFrequency = 100;
        }

        /// <summary>
        /// Called by the drive library for object 0x6041; the cast keeps the low 16 bits of
        /// i64Data.
        /// </summary>
        void StatusWordDelegate(byte u8ID, UInt32 u32Index, byte u8SubIndex, UInt32 dwObjSize, Int64 i64Data, bool isReadOperation)
        {
            try
            {
                UInt16 statusWord = (UInt16)i64Data;

                _u16StatusWord = statusWord;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Setting the model also notifies OscillationAmplitude and OscillationFrequency, so bound
        /// views re-read them and their getters set MaxY and MaxX on the new model.
        /// </summary>
        public SensorlessMonitoringModel SensorlessMonitoringModel
        {
            get
            {
                return _sensorlessMonitoringModel;
            }
            set
            {
                _sensorlessMonitoringModel = value;

                OnPropertyChanged("SensorlessMonitoringModel");
                OnPropertyChanged("OscillationAmplitude");
                OnPropertyChanged("OscillationFrequency");
            }
        }

        public double ActualTorque
        {
            get
            {
                return _motionController.UnitsConverter.torqueNativeToUser(_dActualTorque, TorqueUnits);
            }
            set
            {
                _dActualTorque = _motionController.UnitsConverter.torqueUserToNative(value, TorqueUnits);
                OnPropertyChanged("ActualTorque");
            }
        }

        public string TorqueUnits
        {
            get { return UnitsConverter.GetTorqueUnits(_motionController); }
        }

        /// <summary>
        /// The getter reads ConfigHelperSync, while the setter changes ConfigHelper and then writes
        /// the whole CurrentLoop category to the drive; the integral gain and constant scaling
        /// below follow the same pattern.
        /// </summary>
        public ushort TorqueProportionalGain
        {
            get
            {
                return _motionController.ConfigHelperSync.CurrentLoopSettings.ProportionalGain;
            }
            set
            {
                _motionController.ConfigHelper.CurrentLoopSettings.ProportionalGain = value;
                CategoryHelper.WriteParametersOfCategory(Category.CurrentLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.CurrentLoop, _motionController));
            }
        }

        public ushort TorqueProportionalGainMinValue
        {
            get
            {
                return _motionController.ConfigHelperSync.CurrentLoopSettings.ProportionalGainMinValue;
            }
        }

        public ushort TorqueProportionalGainMaxValue
        {
            get
            {
                return _motionController.ConfigHelperSync.CurrentLoopSettings.ProportionalGainMaxValue;
            }
        }

        public ushort TorqueIntegralGain
        {
            get
            {
                return _motionController.ConfigHelperSync.CurrentLoopSettings.IntegralGain;
            }
            set
            {
                _motionController.ConfigHelper.CurrentLoopSettings.IntegralGain = value;
                CategoryHelper.WriteParametersOfCategory(Category.CurrentLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.CurrentLoop, _motionController));
            }
        }

        public ushort TorqueIntegralGainMinValue
        {
            get
            {
                return _motionController.ConfigHelperSync.CurrentLoopSettings.IntegralGainMinValue;
            }
        }

        public ushort TorqueIntegralGainMaxValue
        {
            get
            {
                return _motionController.ConfigHelperSync.CurrentLoopSettings.IntegralGainMaxValue;
            }
        }

        public byte TorqueConstantScaling
        {
            get
            {
                return _motionController.ConfigHelperSync.CurrentLoopSettings.ConstantScaling;
            }
            set
            {
                _motionController.ConfigHelper.CurrentLoopSettings.ConstantScaling = value;
                CategoryHelper.WriteParametersOfCategory(Category.CurrentLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.CurrentLoop, _motionController));
            }
        }

        #endregion


        #region Acceleration

        private double _kpSliderValue;
        /// <summary>
        /// Maps the slider to a real Kp as 2^(20·slider − 10), with 0 kept as 0; slider 0.55 gives
        /// 2^1 = 2. The drive is written at once, and the KpValue and KiValue notifications come
        /// from convertRealTorquePIToMotionLab.
        /// </summary>
        public double KpSliderValue
        {
            get
            {
                return _kpSliderValue;
            }
            set
            {
                _kpSliderValue = value;
                _kpValue = value == 0 ? 0 : Math.Pow(2, value * 20 - DEFAULT_TORQUE_INCREMENT);
                convertRealTorquePIToMotionLab();
            }
        }

        /// <summary>
        /// Finds the smallest scaling i in 1..15 for which 2^15·Kp/2^i and 2^15·Ki/2^i both fit in
        /// 32767, then writes both truncated gains and i in one CurrentLoop write. For Kp 3 and Ki
        /// 0.5, i 1 gives 49152 (too large) and i 2 gives 24576 and 4096, so scaling 2 is written.
        /// The smallest fitting i keeps the most resolution. If Kp or Ki exceeds 32767, no i fits
        /// and nothing is written.
        /// </summary>
        private void convertRealTorquePIToMotionLab()
        {
            double kp, ki;

            for (int i = 1; i < 16; i++)
            {
                kp = Math.Pow(2, 15) * _kpValue / Math.Pow(2, i);
                ki = Math.Pow(2, 15) * _kiValue / Math.Pow(2, i);

                if (kp <= 32767 && ki <= 32767)
                {
                    _motionController.ConfigHelper.CurrentLoopSettings.ProportionalGain = (UInt16)kp;
                    _motionController.ConfigHelper.CurrentLoopSettings.IntegralGain = (UInt16)ki;
                    _motionController.ConfigHelper.CurrentLoopSettings.ConstantScaling = (Byte)i;
                    CategoryHelper.WriteParametersOfCategory(Category.CurrentLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.CurrentLoop, _motionController));

                    OnPropertyChanged("KpValue");
                    OnPropertyChanged("KiValue");

                    break;
                }
            }
        }

        public double KpValue
        {
            get
            {
                // Decodes the stored form as 2^scaling·gain/2^15, rounded to 6 places; gain 24576
                // at scaling 2 reads back as 3. Because the gain is truncated to a whole number,
                // the value read back can differ slightly from the value set.
                return Math.Round(Math.Pow(2, _motionController.ConfigHelperSync.CurrentLoopSettings.ConstantScaling) * _motionController.ConfigHelperSync.CurrentLoopSettings.ProportionalGain / Math.Pow(2, 15), 6);
            }
            set
            {
                _kpValue = value;

                // Inverse of the slider mapping, slider = (log2(value) + 10)/20, so value 1 gives
                // 0.5; a value of 0 maps to slider 0 and skips the logarithm.
                _kpSliderValue = value == 0 ? 0 : (Math.Log(1024 * value)) / (20 * Math.Log(2));

                convertRealTorquePIToMotionLab();
                OnPropertyChanged("KpSliderValue");
            }
        }

        public double KiValue
        {
            get
            {
                return Math.Round(Math.Pow(2, _motionController.ConfigHelperSync.CurrentLoopSettings.ConstantScaling) * _motionController.ConfigHelperSync.CurrentLoopSettings.IntegralGain / Math.Pow(2, 15), 6);
            }
            set
            {
                _kiValue = value;

                _kiSliderValue = value == 0 ? 0 : (Math.Log(1024 * value)) / (20 * Math.Log(2));

                convertRealTorquePIToMotionLab();
                OnPropertyChanged("KiSliderValue");
            }
        }

        /// <summary>
        /// The real gains last requested; convertRealTorquePIToMotionLab encodes these, not the
        /// values read from the drive.
        /// </summary>
        private double _kpValue;
        private double _kiValue;


        private double _kiSliderValue;
        /// <summary>
        /// Same mapping as KpSliderValue, applied to Ki.
        /// </summary>
        public double KiSliderValue
        {
            get
            {
                return _kiSliderValue;
            }
            set
            {
                _kiSliderValue = value;
                _kiValue = value == 0 ? 0 : Math.Pow(2, value * 20 - DEFAULT_TORQUE_INCREMENT);
                convertRealTorquePIToMotionLab();
            }
        }

        public bool IsNativeUnitsEnabled
        {
            get
            {
                // Read from the configuration on each access, not cached.
                return Convert.ToBoolean(ConfigurationManager.Instance.GetValue("Control Loop native units"));
            }
        }

        #endregion


        #region Current loop

        private bool _torqueDemandLowPassFilterEnabled;

        public bool TorqueDemandLowPassFilterEnabled
        {

            get
            {
                // A non-zero byte in the settings counts as enabled.
                return _currentLoop.TorqueDemandLowPassFilterEnabled != 0;
            }
            set
            {
                _torqueDemandLowPassFilterEnabled = value;
                _currentLoop.TorqueDemandLowPassFilterEnabled = (value == true) ? (byte)1 : (byte)0;

                // Unlike the gain setters, this write uses GetFriendlyCategoryInfo and then
                // refreshes the dictionary from the application model.
                CategoryHelper.WriteParametersOfCategory(Category.CurrentLoop, _motionController, false, true, true, CategoryHelper.GetFriendlyCategoryInfo(Category.CurrentLoop, _motionController, true));
                CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.CurrentLoop, _motionController);

                OnPropertyChanged("TorqueDemandLowPassFilterEnabled");
            }
        }

        public double CutoffFrequency
        {
            get
            {
                return _currentLoop.TorqueDemandLowPassFilterCutoffFrequency;
            }
            set
            {
                // The cast to UInt16 drops any fraction, so 150.7 is stored as 150.
                _currentLoop.TorqueDemandLowPassFilterCutoffFrequency = (UInt16)value;

                CategoryHelper.WriteParametersOfCategory(Category.CurrentLoop, _motionController, false, true, true, CategoryHelper.GetFriendlyCategoryInfo(Category.CurrentLoop, _motionController, true));
                CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.CurrentLoop, _motionController);
            }
        }
        #endregion


        #region Oscillation

        public ObservableCollection<InternalGeneratorFunctionType> OscillationModeValues
        {
            get
            {
                return _motionController.ConfigHelperSync.SourcesSettings.ISignalFunctionTypeValues;
            }
        }

        public InternalGeneratorFunctionType OscillationMode
        {
            get
            {
                return _motionController.ConfigHelperSync.SourcesSettings.ISignalFunctionType;
            }
            set
            {
                // Changing the function writes the whole CommandSource category to the drive.
                _motionController.ConfigHelper.SourcesSettings.ISignalFunctionType = value;

                CategoryHelper.WriteParametersOfCategory(Category.CommandSource, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.CommandSource, _motionController));
                OnPropertyChanged("OscillationMode");
            }
        }

        private UInt32 _oscillationAmplitude;
        public UInt32 OscillationAmplitude
        {
            get
            {
                // Reading the value also scales the chart: MaxY is twice the amplitude, so 500
                // gives 1000.
                _sensorlessMonitoringModel.MaxY = _oscillationAmplitude * 2;
                return _oscillationAmplitude;
            }
            set
            {
                _oscillationAmplitude = value;
                _motionController.ConfigHelper.SourcesSettings.ISignalAmplitude = value;

                CategoryHelper.WriteParametersOfCategory(Category.CommandSource, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.CommandSource, _motionController));
                OnPropertyChanged("OscillationAmplitude");
            }
        }

        private double _oscillationFrequency;
        public double OscillationFrequency
        {
            get
            {
                // Reading the value sets MaxX to two periods in milliseconds: 100 gives
                // 1/100·1000·2 = 20. A frequency of 0 gives positive infinity in this double
                // division.
                _sensorlessMonitoringModel.MaxX = 1 / _oscillationFrequency * 1000 * 2;
                return _oscillationFrequency;
            }
            set
            {
                _oscillationFrequency = value;
                // The value is stored as the generator's real frequency and written with the
                // CommandSource category.
                _motionController.ConfigHelper.SourcesSettings.ISignalFrequencyReal = value;

                CategoryHelper.WriteParametersOfCategory(Category.CommandSource, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.CommandSource, _motionController));
                OnPropertyChanged("OscillationFrequency");
            }
        }
        #endregion

        #region Torque Offset

        public double TorqueOffset
        {
            get
            {
                // Read from ConfigHelper, so the channel loop below sees the value the setter just
                // stored.
                return _motionController.ConfigHelper.CurrentLoopSettings.TorqueOffset;
            }
            set
            {
                _motionController.ConfigHelper.CurrentLoopSettings.TorqueOffset = value;
                CategoryHelper.WriteParametersOfCategory(Category.CurrentLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.CurrentLoop, _motionController));

                // Rewrites each channel's offset text, so an offset of 2 gives "2 " followed by
                // TorqueUnits.
                foreach (ISensorlessMonitoringChannel channel in Channels)
                {
                    channel.Offset = TorqueOffset + " " + TorqueUnits;
                }
            }
        }

        #endregion

        #region PRO


        public bool IsProEnabled
        {
            get
            {
                return _bIsProEnabled;
            }
            set
            {
                _bIsProEnabled = value;
                OnPropertyChanged("IsProEnabled");
            }
        }

        #endregion



        #region Enable/Disable Motor

        public void OnEnableMotor(object arg)
        {
            // Assigning the fields to their own properties writes the current amplitude and
            // frequency to the drive before the run.
            OscillationFrequency = _oscillationFrequency;
            OscillationAmplitude = _oscillationAmplitude;
            // The button stays disabled until _bWorkerFineTuningCompleted sets it back; if the
            // worker is already busy, no second run starts and that run's completion re-enables
            // it.
            IsEnableMotorEnabled = false;
            if (!_bWorkerFineTuning.IsBusy)
            {
                _bWorkerFineTuning.RunWorkerAsync();
            }
        }

        public void OnDisableMotor(object arg)
        {
            // When a run is active, its completion handler re-enables the button; otherwise this
            // method does it.
            if (_bWorkerFineTuning.IsBusy)
            {
                _bWorkerFineTuning.CancelAsync();
            }
            else
            {
                IsEnableMotorEnabled = true;
            }
            try
            {
                // Writes 0x1 to 0x2C55:01, the value the completion handler also writes; the
                // worker writes 0x2 there at start. A failed write is ignored.
                _motionController.writeMCObjectToNetworkConfirmed("0x2C55", "0x01", "0x1");
            }
            catch (Exception)
            {

            }
        }

        private bool _isEnableMotorEnabled = true;
        public bool IsEnableMotorEnabled
        {
            get
            {
                return _isEnableMotorEnabled;
            }
            set
            {
                _isEnableMotorEnabled = value;
                OnPropertyChanged("IsEnableMotorEnabled");
            }
        }
        #endregion




        #region View Screen Buttons

        private Brush _pauseButtonColor;
        private Brush _playButtonColor;
        private Brush _clearAllButtonColor;
        private bool _bMonitoringPaused;

        public Brush PauseButtonColor
        {
            get { return _pauseButtonColor; }
            set
            {
                _pauseButtonColor = value;
                OnPropertyChanged("PauseButtonColor");
            }
        }

        public Brush PlayButtonColor
        {
            get { return _playButtonColor; }
            set
            {
                _playButtonColor = value;
                OnPropertyChanged("PlayButtonColor");
            }
        }

        public Brush ClearAllButtonColor
        {
            get { return _clearAllButtonColor; }
            set
            {
                _clearAllButtonColor = value;
                OnPropertyChanged("ClearAllButtonColor");
            }
        }

        public bool MonitoringPaused
        {
            get
            {
                return _bMonitoringPaused;
            }
            set
            {
                _bMonitoringPaused = value;
                OnPropertyChanged("MonitoringPaused");

            }
        }

        #endregion



        #region Aux

        public void RestoreToOriginalValues()
        {
            // Writes the gains captured at construction back in one CurrentLoop write, then
            // repeats the constructor's two-step reload so _kpValue, _kiValue and the sliders
            // match the drive.
            _motionController.ConfigHelper.CurrentLoopSettings.ProportionalGain = _kpInitial;
            _motionController.ConfigHelper.CurrentLoopSettings.IntegralGain = _kiInitial;
            _motionController.ConfigHelper.CurrentLoopSettings.ConstantScaling = _scalingInitial;
            CategoryHelper.WriteParametersOfCategory(Category.CurrentLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.CurrentLoop, _motionController));

            _kpValue = KpValue;
            _kiValue = KiValue;

            KpValue = KpValue;
            KiValue = KiValue;

            OnPropertyChanged("KpInitialValueUser");
            OnPropertyChanged("KiInitialValueUser");
            OnPropertyChanged("TorqueProportionalGain");
            OnPropertyChanged("TorqueIntegralGain");
            OnPropertyChanged("TorqueConstantScaling");
        }

        ushort _kpInitial;
        ushort _kiInitial;
        byte _scalingInitial;
        #endregion



        #region Channel Definition

        public TorqueFineSensorlessViewModel ScopeDataContext { get; set; }
        public SensorlessMonitoringRegisterChannel ChannelTorqueActual { get; set; }
        public SensorlessMonitoringRegisterChannel ChannelTorqueDemand { get; set; }

        private ObservableCollection<ISensorlessMonitoringChannel> _channels;

        public ObservableCollection<ISensorlessMonitoringChannel> Channels
        {
            get
            {
                return _channels;
            }

            set
            {
                _channels = value;
                OnPropertyChanged("Channels");
            }
        }
        #endregion

        #region Button Commands

        /// <summary>
        /// Enable motor command object
        /// </summary>
        public ICommand EnableMotorCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Disable motor command object
        /// </summary>
        public ICommand DisableMotorCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Pause command object
        /// </summary>
        public ICommand PauseCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Pause command action handler
        /// </summary>
        /// <param name="arg"></param>
        public void OnPause(object arg)
        {
            System.Console.WriteLine("PAUSE");
            MonitoringPaused = true;
            // Pausing also cancels the fine-tuning worker, so the drive is shut down and the
            // completion handler stops monitoring.
            _bWorkerFineTuning.CancelAsync();
        }

        /// <summary>
        /// Play command object
        /// </summary>
        public ICommand PlayCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Play command action handler
        /// </summary>
        /// <param name="arg"></param>
        public void OnPlay(object arg)
        {
            System.Console.WriteLine("PLAY");
            MonitoringPaused = false;

            // Starts the same worker as OnEnableMotor, but without pushing the oscillation
            // settings or disabling the Enable button.
            if (!_bWorkerFineTuning.IsBusy)
            {
                _bWorkerFineTuning.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Clear all command object
        /// </summary>
        public ICommand ClearAllCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Clear all command action handler
        /// </summary>
        /// <param name="arg"></param>
        public void OnClearAll(object arg)
        {
            System.Console.WriteLine("CLEAR ALL");
            // Only raises a flag on the monitoring model; the clearing itself happens there.
            SensorlessMonitoringModel.IsResetActive = true;
        }


        /// <summary>
        /// Delete channel command object
        /// </summary>
        public ICommand DeleteChannelCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Delete channel command action handler
        /// </summary>
        /// <param name="arg"></param>
        public void OnDeleteChannel(object arg)
        {
            try
            {
                if (arg != null)
                {
                    // An argument that is not an ISensorlessMonitoringChannel throws
                    // InvalidCastException, which is swallowed; removing a channel that is not in
                    // the list changes nothing.
                    ISensorlessMonitoringChannel channel = (ISensorlessMonitoringChannel)arg;
                    this._channels.Remove(channel);
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion


        #region Motion


        /// <summary>
        /// Runs on a worker thread. Drive setup runs on the UI thread first, then the thread waits
        /// for the drive to leave operation enabled or for a cancel, and then shuts the drive down
        /// if needed.
        /// </summary>
        private void WorkerFineTuningDoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;

            try
            {
                // Invoke waits for these writes on the UI thread, so the enable request below
                // follows them.
                Application.Current.Dispatcher.Invoke(
                    DispatcherPriority.Normal,
                    new Action(
                        delegate()
                        {
                            _motionController.ConfigHelper.MotionSettings.OperationMode = OperationMode.ProfileTorque;
                            // Motion is written twice, once for the operation mode and again after
                            // the interpolation period fields change.
                            CategoryHelper.WriteParametersOfCategory(Category.Motion, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.Motion, _motionController));

                            _motionController.ConfigHelper.SourcesSettings.CommandSource = CommandSources.InternalGenerator;
                            CategoryHelper.WriteParametersOfCategory(Category.CommandSource, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.CommandSource, _motionController));

                            _motionController.ConfigHelper.MotionSettings.InterpolationPeriod = 1;
                            _motionController.ConfigHelper.MotionSettings.InterpolationPeriodIndex = 0.0001M;
                            CategoryHelper.WriteParametersOfCategory(Category.Motion, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.Motion, _motionController));

                            // Status bar polling stays off for the whole run;
                            // _bWorkerFineTuningCompleted turns it back on.
                            Statusbar.Instance.CanPoolDriveInformation = false;
                            
                            _motionController.writeMCObjectToNetworkConfirmed("0x2C55", "0x01", "0x2");

                            _motionController.writeMCObjectToNetworkConfirmed("0x2C55", "0x02", "0x6074");

                            _motionController.writeMCObjectToNetworkConfirmed("0x2C55", "0x03", "0x0");

                            // Monitoring runs in auto-rearm mode rather than a single step
                            // capture, and its worker starts only if it is idle.
                            _sensorlessMonitoringModel.AutoRearmEnabled = true;
                            _sensorlessMonitoringModel.IsStepMonitoring = false;

                            if (!_sensorlessMonitoringModel.Worker.IsBusy)
                            {
                                _sensorlessMonitoringModel.Worker.RunWorkerAsync();
                            }

                        }));

                try
                {
                    // A failed enable is ignored. The status word loop then ends when the drive is
                    // not in the enabled state. The status word is read from the drive here, so the
                    // loop starts from the state the enable reached.
                    this._motionController.setStateMachine(EStateMachineStatusManaged.ValueEnabled, false);
                    _u16StatusWord = DataConverter.getNumericValueU16(_motionController.readMCObjectFromNetwork("0x6041", "0x00").Value);
                    
                }
                catch (Exception)
                {

                }

                //keep running while the drive stays in operation enabled (0x27 under mask 0x6F)
                while (!worker.CancellationPending && (_u16StatusWord & (111)) == (39))
                {
                    // CancellationPending is checked only between sleeps, so a cancel is seen up
                    // to about 150 ms late.
                    Thread.Sleep(ENOUGH_TIME_TO_RECEIVE_THE_NEXT_STATUSWORD_CHANGE_AFTER_INHIBIT_TIME);
                }

                // A shutdown is sent only when the drive has not already dropped to ready to switch
                // on (0x21) or switched on (0x23). The status word the loop above watches is used,
                // because the status bar is not polled during the run and can still show the state
                // from before it.
                if (((_u16StatusWord & (111)) != (33)) && ((_u16StatusWord & (111)) != (35)))
                {
                    try
                    {
                        this._motionController.setStateMachine(EStateMachineStatusManaged.ValueReadyToSwitchOn, false);
                    }
                    catch (Exception)
                    {                        
                    }
                }

                // Setting Cancel on every normal exit makes the completion event report Cancelled,
                // whether or not CancelAsync was called.
                e.Cancel = true;
            }
            catch (Exception ex)
            {
                // An exception thrown in the setup delegate is rethrown by Dispatcher.Invoke and
                // lands here, so the enable is skipped. The message is shown on the UI thread
                // unless the connection was lost.
                if (!_motionController.ConnectionLost)
                {
                    Application.Current.Dispatcher.BeginInvoke(
                    DispatcherPriority.Normal,
                    new Action(
                        delegate()
                        {
                            MCManagerClass.ShowError(ex.Message);
                        }));
                }
            }
        }

        /// <summary>
        /// Torque fine tuning finished action handler
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event arguments</param>
        private void _bWorkerFineTuningCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs after every end of the worker, whether normal, cancelled or failed. It stops
            // the monitoring worker, re-enables Enable, writes 0x1 to 0x2C55:01 as OnDisableMotor
            // does, and resumes status bar polling.
            Application.Current.Dispatcher.Invoke(
                DispatcherPriority.Normal,
                new Action(
                    delegate()
                    {
                        _sensorlessMonitoringModel.Worker.CancelAsync();
                        IsEnableMotorEnabled = true;
                        try
                        {
                            _motionController.writeMCObjectToNetworkConfirmed("0x2C55", "0x01", "0x1");
                        }
                        catch (Exception)
                        {
                        }

                        Statusbar.Instance.CanPoolDriveInformation = true;
                    }));
        }

        #endregion

        private void monitoring_RefreshProgressBarText(string value)
        {

        }

        public void Load()
        {

        }

        /// <summary>
        /// Releases used resources
        /// </summary>
        public void Unload()
        {
            try
            {

                // Only requests cancellation; the drive shutdown and cleanup then run in the
                // worker and its completion handler.
                if (_bWorkerFineTuning.IsBusy)
                {
                    _bWorkerFineTuning.CancelAsync();

                }

            }
            catch (Exception)
            {
            }
        }
    }
}
