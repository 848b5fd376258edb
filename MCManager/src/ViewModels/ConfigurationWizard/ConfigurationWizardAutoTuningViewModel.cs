/*
 * Runs the automatic-tuning step of the configuration wizard. InitializeTests builds an ordered
 * list of test items from the motor, sensor and mode choices held by the parent wizard view model,
 * and the enable-motor command starts a BackgroundWorker that runs those items. The worker first
 * saves a set of drive registers. It then runs DoGeneralConfiguration on the UI thread, which
 * turns the wizard choices into motor, commutation, feedback, homing and profiler settings and
 * writes them to the drive. Next it overwrites the bus-voltage limits and input mapping, runs each
 * test from FirstAutoTuningTest onward, writes back test-proposed values, and finally restores
 * every saved register. The completion handler reports errors, offers a retry, and either sends
 * the wizard back to configuration or moves it on.
 */
namespace MCManager.ViewModels.ConfigurationWizard
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.ComponentModel;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;
  using System.Windows.Media;
  using System.Windows.Threading;
  using MCLIB_NET;
  using MCLocalization.Resources;
  using MCManager.Models;
  using MCManager.Models.Enums;
  using MCManager.Views;
  using MCManager.Views.ConfigurationWizard;
  using Microsoft.Practices.Prism.Commands;
  using Telerik.Windows.Controls;

  /// <summary>
  /// ViewModel class for the auto tuning main view.
  /// </summary>
  /// <seealso cref="Telerik.Windows.Controls.ViewModelBase" />
  public class ConfigurationWizardAutoTuningViewModel : ViewModelBase
  {
    #region Constants

    /// <summary>
    /// The digital encoder test definition.
    /// </summary>
    public const string DigitalEncoderTestName = "Checking Digital Encoder Polarity";

    /// <summary>
    /// The SinCos test definition.
    /// </summary>
    public const string SinCosTestName = "Checking SinCos Polarity";

    /// <summary>
    /// The electrical verification test definition.
    /// </summary>
    public const string ElectricalVerificationName = "Checking Electrical Compatibility";

    /// <summary>
    /// The analog halls test definition.
    /// </summary>
    public const string AnalogHallsTestName = "Checking Analog Halls Polarity";

    /// <summary>
    /// The digital halls test definition.
    /// </summary>
    public const string DigitalHallsTestName = "Checking Digital Halls Polarity";

    /// <summary>
    /// The SSI test definition.
    /// </summary>
    public const string SSITestName = "Checking SSI Absolute Encoder Polarity";

    /// <summary>
    /// The reference sensor test definition.
    /// </summary>
    public const string ReferenceSensorTestName = "Calibrating Reference Sensor";

    /// <summary>
    /// The system polarity test definition.
    /// </summary>
    public const string SystemPolarityTextName = "Setting System Polarity";

    #endregion

    #region Attributes

    /// <summary>
    /// The corporative color brush
    /// </summary>
    private SolidColorBrush jallanexColor;

    /// <summary>
    /// The _b worker configuration wizards
    /// </summary>
    public BackgroundWorker _bWorkerConfigurationWizards;

    /// <summary>
    /// The _progress bar value
    /// </summary>
    public int _progressBarValue;

    /// <summary>
    /// The _is enable motor enabled
    /// </summary>
    private bool _isEnableMotorEnabled;

    /// <summary>
    /// The _is disable motor enabled
    /// </summary>
    private bool _isDisableMotorEnabled;

    /// <summary>
    /// The _full log
    /// </summary>
    private bool _fullLog;

    /// <summary>
    /// The _b is configuration wizard working
    /// </summary>
    private bool _bIsConfigurationWizardWorking;

    /// <summary>
    /// The _b back to configuration requested
    /// </summary>
    private bool _bBackToConfigRequested;

    /// <summary>
    /// The _motion controller
    /// </summary>
    private MotionController _motionController;

    /// <summary>
    /// The _node
    /// </summary>
    private INode _node;

    /// <summary>
    /// The _full log text
    /// </summary>
    private string _fullLogText;

    /// <summary>
    /// The motor settings
    /// </summary>
    public SettingsMotor _motorSettings;

    /// <summary>
    /// The sensor settings
    /// </summary>
    public SettingsSensors _sensorSettings;

    /// <summary>
    /// The commutation settings
    /// </summary>
    public SettingsCommutation _commutationSettings;

    /// <summary>
    /// The feedback settings
    /// </summary>
    public SettingsFeedbacks _feedbackSettings;

    /// <summary>
    /// The command source
    /// </summary>
    private SettingsSources _commandSource;

    /// <summary>
    /// The profiler
    /// </summary>
    public SettingsProfiler _profiler;

    /// <summary>
    /// The limits
    /// </summary>
    private SettingsMotionLimits _limits;

    /// <summary>
    /// The homing
    /// </summary>
    private SettingsHoming _homing;

    /// <summary>
    /// The _b auto tuning finished
    /// </summary>
    private bool _bAutoTuningFinished;

    /// <summary>
    /// The _b auto tuning succeed
    /// </summary>
    private bool _bAutoTuningSucceed;

    /// <summary>
    /// The test item view model viewmodel of the first auto tuning test.
    /// </summary>
    private TestItemViewModel _firstAutoTuningTest;

    /// <summary>
    /// The test item view model viewmodel of the last auto tuning test executed.
    /// </summary>
    private TestItemViewModel _lastTestExecuted;

    /// <summary>
    /// The _last exception thrwon
    /// </summary>
    private Exception _lastExceptionThrwon;

    /// <summary>
    /// The _b is stepper
    /// </summary>
    private bool _bIsStepper;

    /// <summary>
    /// The repeat execution
    /// </summary>
    private bool repeatExecution;

    /// <summary>
    /// The _is velocity system polarity check
    /// </summary>
    private bool _isVelocitySystemPolarityCheck;

    /// <summary>
    /// The _is torque system polarity check
    /// </summary>
    private bool _isTorqueSystemPolarityCheck;

    /// <summary>
    /// The feedbacks
    /// </summary>
    private SettingsFeedbacks _feedbacks;

    /// <summary>
    /// The Backup Registers List
    /// </summary>
    private List<BackupRegister> registers = new List<BackupRegister>();

    /// <summary>
    /// The automatic tuning tests
    /// </summary>
    private ObservableCollection<TestItemViewModel> _tests = new ObservableCollection<TestItemViewModel>();

    /// <summary>
    /// Backup registers indexes and subindexes
    /// </summary>
    private const uint DRIVE_BUS_VOLTAGE_INDEX = 0x00002101;
    /// <summary>
    /// Subindexes under DRIVE_BUS_VOLTAGE_INDEX for the user maximum and minimum bus voltage.
    /// DoCommonTestConfiguration overwrites them with hardware limits, and
    /// InitializeBackupRegisters saves them first so the worker can write them back after the
    /// tests.
    /// </summary>
    private const byte DRIVE_MAX_USER_VOLTAGE_SUBINDEX = 0x02;
    private const byte DRIVE_MIN_USER_VOLTAGE_SUBINDEX = 0x03;

    /// <summary>
    /// Index read only by DoCommonTestConfiguration. Its subindexes 8 and 9 supply the maximum and
    /// minimum voltages that are copied into the user bus-voltage limits.
    /// </summary>
    private const uint HWCONFIG_INDEX = 0x00002FF0;
    private const byte HWCONFIG_MAX_VOLTAGE_SUBINDEX = 0x8;
    private const byte HWCONFIG_MIN_VOLTAGE_SUBINDEX = 0x9;

    /// <summary>
    /// Subindexes 1 to 10 of this index are set to zero before the tests and are part of the saved
    /// set that is written back at the end of the run.
    /// </summary>
    private const uint GPI_MAPPING_INDEX = 0x00002A10;

    private const uint BRAKE_OPTIONS_INDEX = 0x00002A05;
    private const byte BRAKE_AVAILABLE_SUBINDEX = 0x01;

    /// <summary>
    /// The _b is configuration wizard closed
    /// </summary>
    private bool _bIsConfigurationWizardClosed;

    /// <summary>
    /// The is sensorless
    /// </summary>
    public bool isSensorless;

    /// <summary>
    /// Set by InitializeTests, alongside isSensorless, only when no sensor option is selected. It
    /// is true when the conditions for sensorless operation were not met, and either flag cuts the
    /// test list down to power supply plus torque tuning.
    /// </summary>
    private bool isNone;

    /// <summary>
    /// The _current test
    /// </summary>
    private TestItemViewModel _currentTest;

    #endregion

    #region Events

    /// <summary>
    /// Occurs when [fields changed].
    /// </summary>
    public event EventHandler FieldsChanged;

    /// <summary>
    /// Back state event handler (to disable back button)
    /// </summary>
    /// <param name="b">b.</param>
    public delegate void BackStateHandler(bool b);

    /// <summary>
    /// Occurs when back is enabled.
    /// </summary>
    public event BackStateHandler BackEnabled;

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="ConfigurationWizardAutoTuningViewModel" /> class.
    /// </summary>
    /// <param name="motionController">The motion controller.</param>
    /// <param name="window">The usercontrol window.</param>
    public ConfigurationWizardAutoTuningViewModel(MotionController motionController, UserControl window)
    {
      this._progressBarValue = 0;
      this._bIsConfigurationWizardWorking = false;
      // One worker is created per view model and reused by every run. DoWork runs the tests off
      // the UI thread and RunWorkerCompleted handles the outcome. Cancellation support must stay
      // on, because OnDisableMotor and DisableMotorOnClose only call CancelAsync when
      // WorkerSupportsCancellation is true.
      this._bWorkerConfigurationWizards = new BackgroundWorker();
      this._bWorkerConfigurationWizards.DoWork += new DoWorkEventHandler(this.WorkerCheckMotorOperation);
      this._bWorkerConfigurationWizards.WorkerSupportsCancellation = true;
      this._bWorkerConfigurationWizards.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.WorkerCheckMotorOperationCompleted);

      // FindResource throws when the key is not found. A resource of another type leaves
      // jallanexColor null.
      this.jallanexColor = window.FindResource("MainCorporativeColor") as SolidColorBrush;

      // The enable and disable command flags are always flipped as a pair when a run starts or
      // ends, so only one of the two commands is available at a time.
      this._isEnableMotorEnabled = true;
      this._isDisableMotorEnabled = false;
      this.EnableMotorCommand = new DelegateCommand<object>(this.OnEnableMotor);
      this.DisableMotorCommand = new DelegateCommand<object>(this.OnDisableMotor);
      this._fullLog = false;
      this._motionController = motionController;
      // The node is cached once here. All register reads, writes and backups go through it, so
      // assigning a new MotionController later leaves this node and the settings objects below
      // unchanged.
      this._node = this._motionController.Node;

      // DoGeneralConfiguration edits these settings objects and then calls CategoryHelper with the
      // controller to write each category to the drive.
      this._motorSettings = this._motionController.ConfigHelper.MotorSettings;
      this._sensorSettings = this._motionController.ConfigHelper.SensorsSettings;
      this._commutationSettings = this._motionController.ConfigHelper.CommutationSettings;
      this._feedbackSettings = this._motionController.ConfigHelper.FeedbacksSettings;
      this._commandSource = this._motionController.ConfigHelper.SourcesSettings;
      this._profiler = this._motionController.ConfigHelper.ProfilerSettings;
      this._limits = this._motionController.ConfigHelper.MotionLimitsSettings;
      this._homing = this._motionController.ConfigHelper.HomingSettings;

      // A separate feedbacks object built from the controller. DoGeneralConfiguration uses it only
      // to check whether the Simulated position sensor is offered for a stepper.
      this._feedbacks = new SettingsFeedbacks(motionController);

      this._fullLogText = string.Empty;
      this._bAutoTuningFinished = false;
      // Starts true and is cleared only by a missing connection, a failed test, a worker error or cancellation.
      this._bAutoTuningSucceed = true;
      this._bBackToConfigRequested = false;
      this._bIsStepper = false;
      this._bIsConfigurationWizardClosed = false;
      this.repeatExecution = false;
      this._isVelocitySystemPolarityCheck = false;
      this._isTorqueSystemPolarityCheck = false;

      this.isSensorless = false;
      this.isNone = false;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets a value indicating whether [automatic tuning finished].
    /// </summary>
    public bool AutoTuningFinished
    {
      get
      {
        return this._bAutoTuningFinished;
      }

      set
      {
        // Set to true only by the completion handler, when the run neither asked to go back nor to
        // repeat. InitializeTests sets it back to false.
        this._bAutoTuningFinished = value;
        this.OnPropertyChanged("AutoTuningFinished");
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [automatic tuning succeed].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [automatic tuning succeed]; otherwise, <c>false</c>.
    /// </value>
    public bool AutoTuningSucceed
    {
      get
      {
        return this._bAutoTuningSucceed;
      }

      set
      {
        // The completion handler reads this to decide whether to show the error dialog or send the
        // success event.
        this._bAutoTuningSucceed = value;
        this.OnPropertyChanged("AutoTuningSucceed");
      }
    }

    /// <summary>
    /// Gets or sets the configuration wizard view model.
    /// </summary>
    /// <value>
    /// The configuration wizard view model.
    /// </value>
    public ConfigurationWizardViewModel _cwVM { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is stepper.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is stepper; otherwise, <c>false</c>.
    /// </value>
    public bool IsStepper
    {
      get
      {
        return this._bIsStepper;
      }

      set
      {
        // Read by InitializeTests. When true and neither sensorless flag is set, the list holds
        // only the power-supply item; for example, a stepper with a digital encoder gets just that
        // one test.
        this._bIsStepper = value;
        this.OnPropertyChanged("IsStepper");
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [repeat execution].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [repeat execution]; otherwise, <c>false</c>.
    /// </value>
    public bool RepeatExecution
    {
      get
      {
        return this.repeatExecution;
      }

      set
      {
        // The error dialog's retry choice sets the backing field directly. The completion handler
        // restarts the run when the value is true, and InitializeAutoTuning resets it to false
        // first.
        this.repeatExecution = value;
        this.OnPropertyChanged("RepeatExecution");
      }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Initializes the tests.
    /// </summary>
    public void InitializeTests()
    {
      // Both flags are recomputed on each call. They stay false whenever any sensor is selected,
      // because the block below runs only when every sensor option is off.
      this.isSensorless = false;
      this.isNone = false;

      if (!this._cwVM._cVS.IsAnalogHalls && !this._cwVM._cVS.IsAnalogSignal
            && !this._cwVM._cVS.IsDigitalEncoder && !this._cwVM._cVS.IsDigitalHalls
            && !this._cwVM._cVS.IsPanasonic && !this._cwVM._cVS.IsPWM && !this._cwVM._cVS.IsSinCos
            && !this._cwVM._cVS.IsSSI && !this._cwVM._cVS.IsStepper && !this._cwVM._cVS.IsTachometer)
      {
        if (this._cwVM._cVA.CurrentModeOperation.Equals("Velocity")
          || this._cwVM._cVA.CurrentModeOperation.Equals("Torque"))
        {
          if (this._cwVM._cVM.MotorType.Equals("Rotary Brushless"))
          {
            // Not saturate model
            bool EstimatedOK = this._motionController.getObjectByIndex("0x2360", "0x00") != null && System.Convert.ToInt32(this._motionController.getObjectByIndex("0x2360", "0x00").Value, 16) > 7;

            // Sensorless is chosen only when the drive lists OfflineStartup among its supported
            // feedbacks and object 0x2360/0x00 exists with a value above 7 when parsed as
            // hexadecimal. For example, "0xA" parses to 10 and passes, while "0x5" parses to 5 and
            // fails. Any other rotary brushless case, and every other motor type or operating mode
            // without sensors, sets isNone instead.
            if (this._node.DriveCapabilities.SupportedFeedbacks.Contains(EFeedbacksManaged.OfflineStartup) && EstimatedOK)
            {
              this.isSensorless = true;
            }
            else
            {
              this.isNone = true;
            }
          }
          else
          {
            this.isNone = true;
          }
        }
        else
        {
          this.isNone = true;
        }
      }

      // Cleared so the view shows the step as unfinished while the new list is built and run.
      this.AutoTuningFinished = false;

      // Each test object comes from the node with the controller's NodeID on channel 0 of the
      // online device. The item view models only wrap these objects, so the same test objects are
      // reused by every run.
      PowerSupplyCheckTest pwrt = this._motionController.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(this._motionController.OnlineInfo.NodeID).PowerSupplyCheckTest;
      OnlineIdentificationMultisinusTest fudt = this._motionController.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(this._motionController.OnlineInfo.NodeID).OnlineIdentificationMultisinusTest;
      ElectricalVerificationTest evt = this._motionController.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(this._motionController.OnlineInfo.NodeID).ElectricalVerificationTest;
      FeedbackPolarityTest fpt = this._motionController.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(this._motionController.OnlineInfo.NodeID).FeedbackPolarityTest;
      CalibrateReferenceSensorTest crst = this._motionController.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(this._motionController.OnlineInfo.NodeID).CalibrateReferenceSensorTest;
      VelocityTuningTest vt = this._motionController.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(this._motionController.OnlineInfo.NodeID).VelocityTuningTest;
      PositionAutoTuningTest pt = this._motionController.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(this._motionController.OnlineInfo.NodeID).PositionAutoTuningTest;
      SystemPolarityCheckTest spt = this._motionController.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(this._motionController.OnlineInfo.NodeID).SystemPolarityCheckTest;

      // INITIALIZATION OF TESTS
      this.AutoTuningTests.Clear();

      // Power supply test
      TestItemViewModel opt = new TestItemViewModel("Checking Power Supply", pwrt, this);
      // Power supply is added first in every case, so index 0 always holds this item and
      // FirstAutoTuningTest below always points at it.
      this.AutoTuningTests.Add(opt);

      // Torque tuning
      TestItemViewModel autp_torque = new TestItemViewModel("Torque Tuning", fudt, this);

      // The full list is built only for a non-stepper motor that has a sensor. For example, a
      // rotary brushless motor in position mode with a digital encoder and digital halls gets:
      // power supply, torque tuning, the optional electrical check, encoder polarity, halls
      // polarity, reference sensor, position tuning if enabled, then system polarity. When either
      // sensorless flag is set, only torque tuning follows power supply.
      if (!this.IsStepper && !this.isSensorless && !this.isNone)
      {
        ////Torque Tuning
        this.AutoTuningTests.Add(autp_torque);

      // Electrical verification test
      if (System.Convert.ToBoolean(ConfigurationManager.Instance.GetValue("ElectricalCompatibilityTestEnabled")))
      {
        // The electrical check is added only when the configuration value
        // ElectricalCompatibilityTestEnabled converts to true.
        this.AutoTuningTests.Add(new TestItemViewModel(ConfigurationWizardAutoTuningViewModel.ElectricalVerificationName, evt, this));
      }

      // Digital encoder
      if (this._cwVM._cVS.IsDigitalEncoder)
      {
        // Every feedback-polarity item wraps the same FeedbackPolarityTest object. The worker
        // tells the items apart by TestName and calls SetFeedback before each run, so item names
        // and the worker's checks must both use these shared constants.
        TestItemViewModel deptTest = new TestItemViewModel(ConfigurationWizardAutoTuningViewModel.DigitalEncoderTestName, fpt, this);
        this.AutoTuningTests.Add(deptTest);
      }

      // Sincos
      if (this._cwVM._cVS.IsSinCos)
      {
        TestItemViewModel sptTest = new TestItemViewModel(ConfigurationWizardAutoTuningViewModel.SinCosTestName, fpt, this);
        this.AutoTuningTests.Add(sptTest);
      }

      // Analog Halls
      if (this._cwVM._cVS.IsAnalogHalls)
      {
        TestItemViewModel ahptTest = new TestItemViewModel(ConfigurationWizardAutoTuningViewModel.AnalogHallsTestName, fpt, this);
        this.AutoTuningTests.Add(ahptTest);
      }

      // Digital Halls
      if (this._cwVM._cVS.IsDigitalHalls)
      {
        TestItemViewModel dhptTest = new TestItemViewModel(ConfigurationWizardAutoTuningViewModel.DigitalHallsTestName, fpt, this);
        this.AutoTuningTests.Add(dhptTest);
      }

      // SSI
      if (this._cwVM._cVS.IsSSI)
      {
        TestItemViewModel ssiTest = new TestItemViewModel(ConfigurationWizardAutoTuningViewModel.SSITestName, fpt, this);
        this.AutoTuningTests.Add(ssiTest);
      }

      // Reference Sensor
      if (this._cwVM._cVM.MotorType.Contains("Brushless"))
      {
        // Added for any motor type whose text contains "Brushless", whether rotary or linear.
        TestItemViewModel crstTest = new TestItemViewModel(ConfigurationWizardAutoTuningViewModel.ReferenceSensorTestName, crst, this);
        this.AutoTuningTests.Add(crstTest);
      }

      // Auto tuning velocity
      if (!this._cwVM._cVM.MotorType.Contains("Linear") && this._cwVM._cVA.CurrentModeOperation.Equals("Velocity"))
      {
        // Velocity mode on a non-linear motor: the system polarity test is set to check velocity,
        // and velocity tuning is added only if VelocityTuningEnabled converts to true. No position
        // tuning is added in this case.
        this._isVelocitySystemPolarityCheck = true;
        this._isTorqueSystemPolarityCheck = false;

        TestItemViewModel vtptTest = new TestItemViewModel("Velocity Tuning", vt, this);

        if (System.Convert.ToBoolean(ConfigurationManager.Instance.GetValue("VelocityTuningEnabled")))
        {
          this.AutoTuningTests.Add(vtptTest);
        }
      }
      else if (this._cwVM._cVA.CurrentModeOperation.Equals("Torque") && !this._cwVM._cVM.MotorType.Contains("Linear"))
      {
        // Torque mode on a non-linear motor adds no tuning test; it only marks the polarity check
        // as a torque check.
        this._isTorqueSystemPolarityCheck = true;
      }

      // Auto tuning position
      else if (!this._cwVM._cVA.CurrentModeOperation.Equals("Torque") || ! this._cwVM._cVM.MotorType.Contains("Linear"))
      {
        // Reached in every remaining case except a linear motor in torque mode. For example, a
        // linear motor in velocity mode gets position tuning here, not velocity tuning. The item
        // is added only if PositionTuningEnabled converts to true.
        this._isVelocitySystemPolarityCheck = false;
        this._isTorqueSystemPolarityCheck = false;

        TestItemViewModel ptptTest = new TestItemViewModel("Position Tuning", pt, this);
        if (System.Convert.ToBoolean(ConfigurationManager.Instance.GetValue("PositionTuningEnabled")))
        {
          this.AutoTuningTests.Add(ptptTest);
        }
      }

      // System polarity
      TestItemViewModel sptTestItem = new TestItemViewModel("System Polarity Check", spt, this);
      // The flags chosen above are passed to the shared polarity test before its item is added.
      // Because it is added last, it runs after every tuning test in the full list.
      spt.SetControlVariable(this._isVelocitySystemPolarityCheck, this._isTorqueSystemPolarityCheck);
      this.AutoTuningTests.Add(sptTestItem);
      }
      else if (this.isSensorless || this.isNone)
        this.AutoTuningTests.Add(autp_torque);
      
      // The run's start point. The worker searches the list for an item with this name, and since
      // power supply is always at index 0, a freshly built list always runs from its first item.
      this.FirstAutoTuningTest = this.AutoTuningTests[0];
  }

    /// <summary>
    /// Does the general configuration.
    /// </summary>
    private void DoGeneralConfiguration()
    {
      // Reset previous position feedback configuration to avoid errors
      this._commutationSettings.CommutationSensor = PositionFeedbacks.None;
      // Clearing all four sensor selections before the first category writes means the drive gets
      // None for any sensor the chains below do not set. A position sensor left at None here is
      // what later makes the worker drop position tuning.
      this._commutationSettings.ReferenceSensor = PositionFeedbacks.None;
      this._feedbackSettings.PositionSensor = PositionFeedbacks.None;
      this._feedbackSettings.VelocitySensor = VelocityFeedbacks.None;

      // Commutation and Actuator are written right after the reset, before the motor type and
      // sensors are decided. Every category write in this method is followed by an update of the
      // controller's dictionary from the model for that category.
      CategoryHelper.WriteParametersOfCategory(
          Category.Commutation,
          this._motionController,
          false,
          true,
          true,
          CategoryHelper.GetFriendlyCategoryInfo(Category.Commutation, this._motionController, true));
      CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.Commutation, this._motionController);

      CategoryHelper.WriteParametersOfCategory(
          Category.Actuator,
          this._motionController,
          false,
          true,
          true,
          CategoryHelper.GetFriendlyCategoryInfo(Category.Actuator, this._motionController, true));
      CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.Actuator, this._motionController);

      // Motor Type
      if (this._cwVM._cVM.MotorType.Contains("Brushless"))
      {
        // A brushless motor becomes a DC type only when digital halls are the only sensor among
        // halls, analog halls, encoder, PWM, SinCos and SSI. For example, "Rotary Brushless" with
        // halls alone becomes RotaryBrushlessDC, while halls plus a digital encoder gives
        // RotaryBrushlessAC. Analog signal, Panasonic and tachometer choices do not affect this
        // decision.
        if (this._cwVM._cVS.IsDigitalHalls && !this._cwVM._cVS.IsAnalogHalls && !this._cwVM._cVS.IsDigitalEncoder && !this._cwVM._cVS.IsPWM
            && !this._cwVM._cVS.IsSinCos && !this._cwVM._cVS.IsSSI)
        {
          if (this._cwVM._cVM.MotorType.Contains("Linear"))
          {
            this._motorSettings.MotorType = MotorTypes.LinearBrushlessDC;
          }
          else
          {
            this._motorSettings.MotorType = MotorTypes.RotaryBrushlessDC;
          }
        }
        else
        {
          if (this._cwVM._cVM.MotorType.Contains("Linear"))
          {
            this._motorSettings.MotorType = MotorTypes.LinearBrushlessAC;
          }
          else
          {
            this._motorSettings.MotorType = MotorTypes.RotaryBrushlessAC;
          }
        }
      }
      else if (this._cwVM._cVM.MotorType.Contains("Voice"))
      {
        // Each family is split into linear or rotary depending on whether the motor type text
        // contains "Linear".
        if (this._cwVM._cVM.MotorType.Contains("Linear"))
        {
          this._motorSettings.MotorType = MotorTypes.LinearVoiceCoil;
        }
        else
        {
          this._motorSettings.MotorType = MotorTypes.RotaryVoiceCoil;
        }
      }
      else if (this._cwVM._cVM.MotorType.Contains("Brushed"))
      {
        // If the motor type text contains none of "Brushless", "Voice" or "Brushed", the motor
        // type in the settings is left unchanged.
        if (this._cwVM._cVM.MotorType.Contains("Linear"))
        {
          this._motorSettings.MotorType = MotorTypes.LinearBrushedDC;
        }
        else
        {
          this._motorSettings.MotorType = MotorTypes.RotaryBrushedDC;
        }
      }

      // Encoder type
      if (this._cwVM._cVS.IsDigitalEncoder || this._cwVM._cVS.IsSinCos)
      {
        // A digital encoder or SinCos selection sets the incremental encoder type to this value.
        this._sensorSettings.DEncoderIncrementalEncoderType = "2 channels + index encoder (single ended)";
      }
      else if (this._cwVM._cVS.IsSinCos)
      {
        this._sensorSettings.DEncoderIncrementalEncoderType = "2 channels encoder (differential)";
      }

      // Commutation depends on the motor type chosen above. Brushed and voice-coil types keep the
      // None commutation and reference sensors set at the start.
      if (this._motorSettings.MotorType == MotorTypes.RotaryBrushlessDC || this._motorSettings.MotorType == MotorTypes.LinearBrushlessDC)
      {
        this._commutationSettings.CommutationSensor = PositionFeedbacks.DigitalHalls;
        this._commutationSettings.InitialAngleDetermination = "Non incremental sensor used";
        this._commutationSettings.ReferenceSensor = PositionFeedbacks.DigitalHalls;
      }
      else if (this._motorSettings.MotorType == MotorTypes.LinearBrushlessAC || this._motorSettings.MotorType == MotorTypes.RotaryBrushlessAC)
      {
        // The AC branches are tried in order and the first match wins: SSI with an incremental
        // sensor and halls, SSI with an incremental sensor, SSI without an incremental sensor, a
        // lone encoder or SinCos, an incremental sensor with halls, analog halls, analog signal,
        // Panasonic, and finally no sensor at all. Wherever both a digital encoder and SinCos are
        // selected, the digital encoder is used for commutation.
        if (this._cwVM._cVS.IsSSI && (this._cwVM._cVS.IsDigitalEncoder || this._cwVM._cVS.IsSinCos) && this._cwVM._cVS.IsDigitalHalls)
        {
          if (this._cwVM._cVS.IsDigitalEncoder)
          {
            this._commutationSettings.CommutationSensor = PositionFeedbacks.DigitalEncoder;
          }
          else
          {
            this._commutationSettings.CommutationSensor = PositionFeedbacks.SinCos;
          }

          this._commutationSettings.InitialAngleDetermination = "Non incremental sensor used";
          this._commutationSettings.ReferenceSensor = PositionFeedbacks.DigitalHalls;
        }
        else if (this._cwVM._cVS.IsSSI && (this._cwVM._cVS.IsDigitalEncoder || this._cwVM._cVS.IsSinCos))
        {
          if (this._cwVM._cVS.IsDigitalEncoder)
          {
            this._commutationSettings.CommutationSensor = PositionFeedbacks.DigitalEncoder;
          }
          else
          {
            this._commutationSettings.CommutationSensor = PositionFeedbacks.SinCos;
          }

          this._commutationSettings.InitialAngleDetermination = "Non incremental sensor used";
          this._commutationSettings.ReferenceSensor = PositionFeedbacks.SSIAbsoluteEncoder;
        }
        else if (this._cwVM._cVS.IsSSI)
        {
          this._commutationSettings.CommutationSensor = PositionFeedbacks.SSIAbsoluteEncoder;
          this._commutationSettings.InitialAngleDetermination = "Non incremental sensor used";
          this._commutationSettings.ReferenceSensor = PositionFeedbacks.SSIAbsoluteEncoder;
        }
        else if ((this._cwVM._cVS.IsDigitalEncoder
              && !this._cwVM._cVS.IsAnalogHalls
              && !this._cwVM._cVS.IsDigitalHalls
              && !this._cwVM._cVS.IsPWM
              && !this._cwVM._cVS.IsSinCos
              && !this._cwVM._cVS.IsSSI)
            || (this._cwVM._cVS.IsSinCos
                 && !this._cwVM._cVS.IsAnalogHalls
                 && !this._cwVM._cVS.IsDigitalHalls
                 && !this._cwVM._cVS.IsPWM
                 && !this._cwVM._cVS.IsDigitalEncoder
                 && !this._cwVM._cVS.IsSSI))
        {
          if (this._cwVM._cVS.IsDigitalEncoder)
          {
            this._commutationSettings.CommutationSensor = PositionFeedbacks.DigitalEncoder;
          }
          else
          {
            this._commutationSettings.CommutationSensor = PositionFeedbacks.SinCos;
          }

          // In this branch there is no reference sensor, and the initial angle is found by forced
          // alignment. The process current is half the rated current, so 4 A rated gives 2 A, and
          // tolerance and time are stored as the strings "10" and "2000".
          this._commutationSettings.InitialAngleDetermination = "Forced alignment method";
          this._commutationSettings.ReferenceSensor = PositionFeedbacks.None;
          this._commutationSettings.ProcessTolerance = "10";
          this._commutationSettings.ProcessTime = "2000";
          this._commutationSettings.ProcessCurrent = this._motorSettings.MotorRatedCurrent * 0.5;
        }
        else if ((this._cwVM._cVS.IsDigitalEncoder && this._cwVM._cVS.IsDigitalHalls)
                 || (this._cwVM._cVS.IsSinCos && this._cwVM._cVS.IsDigitalHalls))
        {
          if (this._cwVM._cVS.IsDigitalEncoder)
          {
            this._commutationSettings.CommutationSensor = PositionFeedbacks.DigitalEncoder;
          }
          else
          {
            this._commutationSettings.CommutationSensor = PositionFeedbacks.SinCos;
          }

          this._commutationSettings.InitialAngleDetermination = "Non incremental sensor used";
          this._commutationSettings.ReferenceSensor = PositionFeedbacks.DigitalHalls;
        }
        else if (this._cwVM._cVS.IsAnalogHalls)
        {
          this._commutationSettings.CommutationSensor = PositionFeedbacks.AnalogHalls;
          this._commutationSettings.InitialAngleDetermination = "Non incremental sensor used";
          this._commutationSettings.ReferenceSensor = PositionFeedbacks.AnalogHalls;
        }
        else if (this._cwVM._cVS.IsAnalogSignal)
        {
          this._commutationSettings.CommutationSensor = PositionFeedbacks.AnalogSignal;
          this._commutationSettings.InitialAngleDetermination = "Non incremental sensor used";
          this._commutationSettings.ReferenceSensor = PositionFeedbacks.AnalogSignal;
        }
        else if (this._cwVM._cVS.IsPanasonic)
        {
          this._commutationSettings.CommutationSensor = PositionFeedbacks.Panasonic;
          this._commutationSettings.InitialAngleDetermination = "Non incremental sensor used";
          this._commutationSettings.ReferenceSensor = PositionFeedbacks.Panasonic;
        }
        else if (!this._cwVM._cVS.IsAnalogHalls && !this._cwVM._cVS.IsAnalogSignal
            && !this._cwVM._cVS.IsDigitalEncoder && !this._cwVM._cVS.IsDigitalHalls
            && !this._cwVM._cVS.IsPanasonic && !this._cwVM._cVS.IsPWM && !this._cwVM._cVS.IsSinCos
            && !this._cwVM._cVS.IsSSI && !this._cwVM._cVS.IsStepper && !this._cwVM._cVS.IsTachometer)
        {
          // With no sensor at all, Sensorless commutation is used only if InitializeTests set
          // isSensorless. InitializeTests must therefore have run on the current selections before
          // this method.
          if (this._cwVM._cVA.CurrentModeOperation.Equals("Velocity")
              || this._cwVM._cVA.CurrentModeOperation.Equals("Torque"))
          {
            if (this.isSensorless)
            {
              this._commutationSettings.CommutationSensor = PositionFeedbacks.Sensorless;
            }
            else
            {
              this._commutationSettings.CommutationSensor = PositionFeedbacks.None;
            }
          }
          else
          {
            this._commutationSettings.CommutationSensor = PositionFeedbacks.None;
          }
        }
      }

      // position feedback
      if (this._cwVM._cVS.IsSSI)
      {
        // SSI wins position feedback whatever else is selected. Single-sensor cases come next,
        // then halls combined with an encoder or SinCos, where the incremental sensor is used. If
        // no case matches, the position sensor stays None from the reset above.
        this._feedbackSettings.PositionSensor = PositionFeedbacks.SSIAbsoluteEncoder;
      }
      else if (this._cwVM._cVS.IsDigitalEncoder
            && !this._cwVM._cVS.IsAnalogHalls
            && !this._cwVM._cVS.IsDigitalHalls
            && !this._cwVM._cVS.IsPWM
            && !this._cwVM._cVS.IsSinCos
            && !this._cwVM._cVS.IsSSI)
      {
        this._feedbackSettings.PositionSensor = PositionFeedbacks.DigitalEncoder;
      }
      else if (this._cwVM._cVS.IsSinCos
               && !this._cwVM._cVS.IsAnalogHalls
               && !this._cwVM._cVS.IsDigitalHalls
               && !this._cwVM._cVS.IsPWM
               && !this._cwVM._cVS.IsDigitalEncoder
               && !this._cwVM._cVS.IsSSI)
      {
        this._feedbackSettings.PositionSensor = PositionFeedbacks.SinCos;
      }
      else if (this._cwVM._cVS.IsAnalogHalls
               && !this._cwVM._cVS.IsSinCos
               && !this._cwVM._cVS.IsDigitalHalls
               && !this._cwVM._cVS.IsPWM
               && !this._cwVM._cVS.IsDigitalEncoder
               && !this._cwVM._cVS.IsSSI)
      {
        this._feedbackSettings.PositionSensor = PositionFeedbacks.AnalogHalls;
      }
      else if (this._cwVM._cVS.IsDigitalHalls
               && !this._cwVM._cVS.IsSinCos
               && !this._cwVM._cVS.IsAnalogHalls
               && !this._cwVM._cVS.IsPWM
               && !this._cwVM._cVS.IsDigitalEncoder
               && !this._cwVM._cVS.IsSSI)
      {
        this._feedbackSettings.PositionSensor = PositionFeedbacks.DigitalHalls;
      }
      else if (this._cwVM._cVS.IsDigitalHalls && this._cwVM._cVS.IsDigitalEncoder)
      {
        this._feedbackSettings.PositionSensor = PositionFeedbacks.DigitalEncoder;
      }
      else if (this._cwVM._cVS.IsDigitalHalls && this._cwVM._cVS.IsSinCos)
      {
        this._feedbackSettings.PositionSensor = PositionFeedbacks.SinCos;
      }
      else if (this._cwVM._cVS.IsAnalogSignal)
      {
        this._feedbackSettings.PositionSensor = PositionFeedbacks.AnalogSignal;
      }
      else if (this._cwVM._cVS.IsPanasonic)
      {
        this._feedbackSettings.PositionSensor = PositionFeedbacks.Panasonic;
      }
      else if (this._cwVM._cVS.IsStepper && this._feedbacks.PositionSensorValues.Contains(PositionFeedbacks.Simulated))
      {
        // A stepper gets the Simulated position sensor only when the feedbacks object lists it
        // among the position sensor values.
        this._feedbackSettings.PositionSensor = PositionFeedbacks.Simulated;
      }

      // Velocity Feedback
      if (this._feedbackSettings.PositionSensor == PositionFeedbacks.DigitalHalls)
      {
        // This chain always gives the velocity sensor a value: digital halls when they are the
        // position sensor, otherwise tachometer, then sensorless, and finally estimation from
        // position.
        this._feedbackSettings.VelocitySensor = VelocityFeedbacks.DigitalHalls;
      }
      else if (this._cwVM._cVS.IsTachometer)
      {
        this._feedbackSettings.VelocitySensor = VelocityFeedbacks.Tachometer;
      }
      else if (this.isSensorless)
      {
        this._feedbackSettings.VelocitySensor = VelocityFeedbacks.Sensorless;
      }
      else
      {
        this._feedbackSettings.VelocitySensor = VelocityFeedbacks.EstimateFromPosition;
      }

      // Commands come from the network during the tests. Actuator is written again to carry the
      // motor type and sensors chosen above, and then the parent wizard saves its configuration
      // with the sensorless flag.
      this._commandSource.CommandSource = CommandSources.Network;
      CategoryHelper.WriteParametersOfCategory(
          Category.Actuator, this._motionController, false, true, true, CategoryHelper.GetFriendlyCategoryInfo(Category.Actuator, this._motionController, true));
      CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.Actuator, this._motionController);

      this._cwVM.SaveConfiguration(this.isSensorless);

      // Profile acceleration, profile deceleration and both of their limits are set to twice the
      // maximum profiler velocity; for example, a maximum velocity of 50 gives 100 for all four.
      double newValue = this._limits.MaximumProfilerVelocity * 2;
      this._profiler.ProfileAcceleration = newValue;
      this._profiler.ProfileDeceleration = newValue;
      this._limits.MaximumProfilerAcceleration = newValue;
      this._limits.MaximumProfilerDeceleration = newValue;

      // Startup homing uses the SSI sensor only when SSI is the position sensor; every other case
      // gets None.
      if (this._feedbackSettings.PositionSensor == PositionFeedbacks.SSIAbsoluteEncoder)
      {
        this._homing.StartupHomingSensor = PositionFeedbacks.SSIAbsoluteEncoder;
      }
      else
      {
        this._homing.StartupHomingSensor = PositionFeedbacks.None;
      }

      // Configure glitch filter
      if (this._feedbackSettings.PositionSensor == PositionFeedbacks.DigitalEncoder || this._feedbackSettings.PositionSensor == PositionFeedbacks.SinCos)
      {
        // Only encoder and SinCos position sensors get a glitch filter. The target is the maximum
        // motor speed times the sensor resolution divided by 60, then doubled. For example, 3000
        // with a resolution of 4000 gives 3000 × 4000 / 60 = 200000, so 400000 is passed to the
        // settings object, which maps it to a glitch filter value.
        double monitorSpeed = this._cwVM._cVM.MotorMaxSpeed * (double)this._sensorSettings.GetResolutionFromFeedback(this._feedbackSettings.PositionSensor) / 60;
        double filterFrequency = 2 * monitorSpeed;
        this._sensorSettings.GlitchFilter = this._sensorSettings.GetGlitchFilterFromAproximatedValue(filterFrequency);
      }

      // The rest of the categories are written in this order, homing first and motion limits last.
      // Actuator and Commutation are written again here, now with their final values.
      CategoryHelper.WriteParametersOfCategory(
          Category.Homing, this._motionController, false, true, true, CategoryHelper.GetFriendlyCategoryInfo(Category.Homing, this._motionController, true));
      CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.Homing, this._motionController);

      CategoryHelper.WriteParametersOfCategory(
          Category.Actuator,
          this._motionController,
          false,
          true,
          true,
          CategoryHelper.GetFriendlyCategoryInfo(Category.Actuator, this._motionController, true));
      CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.Actuator, this._motionController);

      CategoryHelper.WriteParametersOfCategory(
          Category.Motor,
          this._motionController,
          false,
          true,
          true,
          CategoryHelper.GetFriendlyCategoryInfo(Category.Motor, this._motionController, true));
      CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.Motor, this._motionController);

      CategoryHelper.WriteParametersOfCategory(
          Category.Commutation, this._motionController, false, true, true, CategoryHelper.GetFriendlyCategoryInfo(Category.Commutation, this._motionController, true));
      CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.Commutation, this._motionController);

      CategoryHelper.WriteParametersOfCategory(
          Category.CommandSource, this._motionController, false, true, true, CategoryHelper.GetFriendlyCategoryInfo(Category.CommandSource, this._motionController, true));
      CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.CommandSource, this._motionController);

      CategoryHelper.WriteParametersOfCategory(
          Category.Profiler, this._motionController, false, true, true, CategoryHelper.GetFriendlyCategoryInfo(Category.Profiler, this._motionController, true));
      CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.Profiler, this._motionController);

      CategoryHelper.WriteParametersOfCategory(
          Category.MotionLimits,
          this._motionController,
          false,
          true,
          true,
          CategoryHelper.GetFriendlyCategoryInfo(Category.MotionLimits, this._motionController, true));
      CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.MotionLimits, this._motionController);
    }

    /// <summary>
    /// Gets or sets the value of the progress bar.
    /// </summary>
    /// <value>
    /// The progress bar value.
    /// </value>
    public int ProgressBarValue
    {
      get
      {
        return this._progressBarValue;
      }

      set
      {
        // InitializeAutoTuning sets this back to 0 at the start of each run.
        this._progressBarValue = value;
        this.OnPropertyChanged("ProgressBarValue");
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [configuration wizard is working].
    /// </summary>
    /// <value>
    /// <c>true</c> if [configuration wizard is working]; otherwise, <c>false</c>.
    /// </value>
    public bool IsConfigurationWizardWorking
    {
      get
      {
        return this._bIsConfigurationWizardWorking;
      }

      set
      {
        // True from InitializeAutoTuning until the completion handler ends a run by going back or
        // continuing. A retry leaves it true.
        this._bIsConfigurationWizardWorking = value;
        this.OnPropertyChanged("IsConfigurationWizardWorking");
      }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is enable motor enabled.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is enable motor enabled; otherwise, <c>false</c>.
    /// </value>
    public bool IsEnableMotorEnabled
    {
      get
      {
        return this._isEnableMotorEnabled;
      }

      set
      {
        // Cleared when a run starts or a retry is chosen, and set again by the completion handler
        // when the run goes back or continues.
        this._isEnableMotorEnabled = value;
        this.OnPropertyChanged("IsEnableMotorEnabled");
      }
    }

    /// <summary>
    /// Gets a value indicating whether [is disable motor enabled].
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is disable motor enabled; otherwise, <c>false</c>.
    /// </value>
    public bool IsDisableMotorEnabled
    {
      get
      {
        return this._isDisableMotorEnabled;
      }

      set
      {
        this._isDisableMotorEnabled = value;
        this.OnPropertyChanged("IsDisableMotorEnabled");
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [full log].
    /// </summary>
    /// <value>
    ///  <c>true</c> if [full log]; otherwise, <c>false</c>.
    /// </value>
    public bool FullLog
    {
      get
      {
        return this._fullLog;
      }

      set
      {
        this._fullLog = value;
        this.OnPropertyChanged("FullLog");
      }
    }

    /// <summary>
    /// Gets or sets the motion controller.
    /// </summary>
    /// <value>
    /// The motion controller.
    /// </value>
    public MotionController MotionController
    {
      get
      {
        return this._motionController;
      }

      set
      {
        this._motionController = value;
        this.OnPropertyChanged("MotionController");
      }
    }

    /// <summary>
    /// Gets a value indicating whether [full log configuration wizard visible].
    /// </summary>
    /// <value>
    /// <c>true</c> if [full log configuration wizard visible]; otherwise, <c>false</c>.
    /// </value>
    public bool FullLogConfigurationWizardVisible
    {
      get
      {
        // Read from the configuration manager on every get. No change notification is raised when
        // the configured value changes.
        return System.Convert.ToBoolean(ConfigurationManager.Instance.GetValue("FullLogConfigurationWizard"));
      }
    }

    /// <summary>
    /// Gets a value indicating whether [combo box configuration wizard visible].
    /// </summary>
    /// <value>
    /// <c>true</c> if [combo box configuration wizard visible]; otherwise, <c>false</c>.
    /// </value>
    public bool ComboBoxConfigurationWizardVisible
    {
      get
      {
        // Same pattern as above: converted from the configuration value on each read, with no
        // notification.
        return System.Convert.ToBoolean(ConfigurationManager.Instance.GetValue("ComboBoxConfigurationWizard"));
      }
    }

    /// <summary>
    /// Initializes the backup registers.
    /// </summary>
    private void InitializeBackupRegisters()
    {
      // Clearing first drops any entries added by AddBackupRegister during an earlier run, so each
      // run writes back only what it saved itself. The saved set matches exactly what
      // DoCommonTestConfiguration overwrites: the two user bus-voltage limits and GPI mapping
      // subindexes 1 to 10.
      this.registers.Clear();
      this.registers.Add(new BackupRegister(DRIVE_BUS_VOLTAGE_INDEX, DRIVE_MAX_USER_VOLTAGE_SUBINDEX, DataTypeValue.UInt32));
      this.registers.Add(new BackupRegister(DRIVE_BUS_VOLTAGE_INDEX, DRIVE_MIN_USER_VOLTAGE_SUBINDEX, DataTypeValue.UInt32));
      this.registers.Add(new BackupRegister(GPI_MAPPING_INDEX, 1, DataTypeValue.UInt16));
      this.registers.Add(new BackupRegister(GPI_MAPPING_INDEX, 2, DataTypeValue.UInt16));
      this.registers.Add(new BackupRegister(GPI_MAPPING_INDEX, 3, DataTypeValue.UInt16));
      this.registers.Add(new BackupRegister(GPI_MAPPING_INDEX, 4, DataTypeValue.UInt16));
      this.registers.Add(new BackupRegister(GPI_MAPPING_INDEX, 5, DataTypeValue.UInt16));
      this.registers.Add(new BackupRegister(GPI_MAPPING_INDEX, 6, DataTypeValue.UInt16));
      this.registers.Add(new BackupRegister(GPI_MAPPING_INDEX, 7, DataTypeValue.UInt16));
      this.registers.Add(new BackupRegister(GPI_MAPPING_INDEX, 8, DataTypeValue.UInt16));
      this.registers.Add(new BackupRegister(GPI_MAPPING_INDEX, 9, DataTypeValue.UInt16));
      this.registers.Add(new BackupRegister(GPI_MAPPING_INDEX, 10, DataTypeValue.UInt16));

      foreach (BackupRegister item in this.registers)
      {
        // All twelve registers are read as uint whatever their declared type; the data type
        // matters only when the value is written back.
        uint valueReaded = this._node.Read<uint>(item.index, item.subindex);
        item.value = valueReaded;
      }
    }

    /// <summary>
    /// Adds the backup register.
    /// </summary>
    /// <param name="register">The register.</param>
    private void AddBackupRegister(BackupRegister register)
    {
      // The current drive value is read into the register before it joins the list. The worker
      // then replaces it with the test's proposed value and writes that, so the entry ends up
      // holding the proposed value and the end-of-run write keeps it.
      register.ReadFromDrive(this._node);
      this.registers.Add(register);
    }

    /// <summary>
    /// Backs the up registers.
    /// </summary>
    private void BackupRegisters()
    {
      // Writes every saved value back to the drive in list order, so when the same index and
      // subindex appear twice, the later entry wins. A failed write is swallowed so the remaining
      // registers are still written.
      foreach (BackupRegister item in this.registers)
      {
        try
        {
          item.WriteToDrive(this._node);
        }
        catch (Exception)
        {
        }
      }
    }

    /// <summary>
    /// The class to manage registers for backup and restoring values
    /// requires for configuration wizard
    /// </summary>
    private class BackupRegister
    {
      public BackupRegister(uint index, byte subindex, DataTypeValue dataType)
      {
        // Holds one register's address, its value widened to 64 bits, and the data type that
        // decides how the value is narrowed when written.
        this.index = index;
        this.subindex = subindex;
        this.dataType = dataType;
      }

      public uint index
      {
        get;
        set;
      }

      public byte subindex
      {
        get;
        set;
      }

      public ulong value
      {
        get;
        set;
      }

      public DataTypeValue dataType
      {
        get;
        set;
      }

      public void ReadFromDrive(INode node)
      {
        // Reads the full 64-bit width, whereas InitializeBackupRegisters reads 32 bits.
        this.value = node.Read<ulong>(this.index, this.subindex);
      }

      public void WriteToDrive(INode node)
      {
        // The 64-bit value is cast to the declared width, keeping the low bits, since C# casts are
        // unchecked unless the build turns on overflow checking. For example, a proposed -5 stored
        // as 18446744073709551611 becomes -5 again for Int16 and Int32, and 0x1FF becomes 0xFF for
        // UInt8. Int8 is written as an unsigned byte with the same bits.
        switch (this.dataType)
        {
          case DataTypeValue.Int8:
          case DataTypeValue.UInt8:
            node.Write<byte>(this.index, this.subindex, (byte)this.value);
            break;
          case DataTypeValue.Int16:
            node.Write<short>(this.index, this.subindex, (short)this.value);

            break;
          case DataTypeValue.UInt16:
            node.Write<ushort>(this.index, this.subindex, (ushort)this.value);
            break;
          case DataTypeValue.Int32:
            node.Write<Int32>(this.index, this.subindex, (Int32)this.value);
            break;
          case DataTypeValue.UInt32:
            node.Write<UInt32>(this.index, this.subindex, (UInt32)this.value);

            break;
          case DataTypeValue.UInt64:
            break;

          default:
            break;
        }
      }
    }

    /// <summary>
    /// Does the common test configuration.
    /// </summary>
    private void DoCommonTestConfiguration()
    {
      // Get bus voltages
      UInt32 max_volt = this._node.Read<UInt32>(HWCONFIG_INDEX, HWCONFIG_MAX_VOLTAGE_SUBINDEX);
      // The user bus-voltage limits are widened to the hardware limits for the tests.
      // InitializeBackupRegisters must run first so the previous values can be written back. The
      // worker swallows any exception from this method, so a failed write skips the remaining
      // steps and the tests still run.
      this._node.Write<UInt32>(DRIVE_BUS_VOLTAGE_INDEX, DRIVE_MAX_USER_VOLTAGE_SUBINDEX, max_volt);

      UInt32 min_volt = this._node.Read<UInt32>(HWCONFIG_INDEX, HWCONFIG_MIN_VOLTAGE_SUBINDEX);
      this._node.Write<UInt32>(DRIVE_BUS_VOLTAGE_INDEX, DRIVE_MIN_USER_VOLTAGE_SUBINDEX, min_volt);

      // Do GPI mapping clear
      this._node.Write<UInt16>(GPI_MAPPING_INDEX, 1, 0);
      // Subindexes 1 to 10 are all set to zero for the tests; the worker writes the saved values
      // back when the run ends.
      this._node.Write<UInt16>(GPI_MAPPING_INDEX, 2, 0);
      this._node.Write<UInt16>(GPI_MAPPING_INDEX, 3, 0);
      this._node.Write<UInt16>(GPI_MAPPING_INDEX, 4, 0);
      this._node.Write<UInt16>(GPI_MAPPING_INDEX, 5, 0);
      this._node.Write<UInt16>(GPI_MAPPING_INDEX, 6, 0);
      this._node.Write<UInt16>(GPI_MAPPING_INDEX, 7, 0);
      this._node.Write<UInt16>(GPI_MAPPING_INDEX, 8, 0);
      this._node.Write<UInt16>(GPI_MAPPING_INDEX, 9, 0);
      this._node.Write<UInt16>(GPI_MAPPING_INDEX, 10, 0);
    }

    /// <summary>
    /// Gets the automatic tuning tests.
    /// </summary>
    /// <value>
    /// The automatic tuning tests.
    /// </value>
    public ObservableCollection<TestItemViewModel> AutoTuningTests
    {
      get
      {
        // The collection is bound to the view. InitializeTests clears and fills it, and the worker
        // removes items from it only through the dispatcher.
        return this._tests;
      }
    }

    /// <summary>
    /// Gets or sets the full log text.
    /// </summary>
    /// <value>
    /// The full log text.
    /// </value>
    public string FullLogText
    {
      get
      {
        return this._fullLogText;
      }

      set
      {
        this._fullLogText = value;
        this.OnPropertyChanged("FullLogText");
      }
    }

    /// <summary>
    /// Gets or sets the test item view model first auto tuning test.
    /// </summary>
    /// <value>
    /// The test item view model first auto tuning test.
    /// </value>
    public TestItemViewModel FirstAutoTuningTest
    {
      get
      {
        return this._firstAutoTuningTest;
      }

      set
      {
        // Set by InitializeTests. The worker matches on this item's TestName, not on the
        // reference, to find where to start.
        this._firstAutoTuningTest = value;
        this.OnPropertyChanged("FirstAutoTuningTest");
      }
    }

    #endregion

    #region BackgroundWorker

    /// <summary>
    /// The workercheck motor operation.
    /// </summary>
    /// <param name="sender">
    /// The sender.
    /// </param>
    /// <param name="e">
    /// The e.
    /// </param>
    private void WorkerCheckMotorOperation(object sender, DoWorkEventArgs e)
    {
      // Runs on the worker thread. Every UI-bound step below goes through
      // Application.Current.Dispatcher.Invoke, which blocks this thread until the UI thread has
      // run the delegate, so settings, collection edits and dialogs finish before the next step. A
      // null log becomes empty so the later string concatenations start clean.
      this.FullLogText = this.FullLogText ?? string.Empty;

      // Cleared at the start of every run. Only the pole-pairs dialog sets it, and it decides how
      // the completion handler ends the run.
      this._bBackToConfigRequested = false;

      // Without a drive, the run stops here before any register is saved or written, and the
      // completion handler reports the disconnection.
      if (!Statusbar.Instance.IsDriveConnected)
      {
        this.AutoTuningSucceed = false;
        return;
      }

      // Backup registers
      this.InitializeBackupRegisters();

      // Do PreTest configuration
      Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
      {
        // DoGeneralConfiguration runs on the UI thread because it edits bound settings and reads
        // the parent wizard's view models. Its sensor choices then trim the list: a None position
        // sensor removes position tuning, and a None velocity sensor removes velocity tuning.
        this.DoGeneralConfiguration();

        // If feedback position is None, remove position tuning
        if (this._feedbackSettings.PositionSensor == PositionFeedbacks.None)
        {
          // ToList takes a copy, so items can be removed from the bound collection while the loop
          // iterates.
          foreach (TestItemViewModel tiVM in this.AutoTuningTests.ToList())
          {
            if (tiVM.Test is PositionAutoTuningTest)
            {
              this.AutoTuningTests.Remove(tiVM);
            }
          }
        }

        // If feedback velocity is None, remove velocity tuning
        if (this._feedbackSettings.VelocitySensor == VelocityFeedbacks.None)
        {
          foreach (TestItemViewModel tiVM in this.AutoTuningTests.ToList())
          {
            if (tiVM.Test is VelocityTuningTest)
            {
              this.AutoTuningTests.Remove(tiVM);
            }
          }
        }
      }));

      // Initialize tests
      try
      {
        // The registers this method overwrites were saved just above.
        this.DoCommonTestConfiguration();
      }
      catch (Exception)
      {
      }

      // Finds the index of the item whose name equals FirstAutoTuningTest's name; for a list built
      // by InitializeTests, that is index 0.
      int iter = 0;
      bool exit = false;

      // Search for the first test of this execution (FirstAutoTestTest)
      while (!exit)
      {
        if (iter == this.AutoTuningTests.Count)
        {
          iter = 0;
          exit = true;
        }

        if (this.AutoTuningTests[iter].TestName == this.FirstAutoTuningTest.TestName)
        {
          exit = true;
          break;
        }

        iter++;
      }

      // Run tests
      for (int i = iter; i < this.AutoTuningTests.Count; i++)
      {
        // Both fields are set before anything can fail. _lastTestExecuted lets the completion
        // handler read the failing test's emergency error, and _currentTest lets OnDisableMotor
        // and DisableMotorOnClose stop the test in progress.
        TestItemViewModel it = this.AutoTuningTests[i];
        this._lastTestExecuted = it;
        this._currentTest = it;

        try
        {
          Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
          {
            // The corporative brush is applied through the dispatcher because it is a UI object
            // assigned to a bound property.
            it.TextForeground = this.jallanexColor;
          }));

          it.Status = TestItemViewModel.TestStatus.Running;

          // Set the feedback if we are talking about feedback polarity
          if (it.Test is FeedbackPolarityTest)
          {
            // The shared polarity test is pointed at the sensor named by the item; a name that
            // matches none of the constants keeps whatever feedback was set before. Every polarity
            // test gets a target torque of 500. The multisinus, velocity and position tests are
            // each set to their *_EXC test type.
            if (it.TestName.Equals(ConfigurationWizardAutoTuningViewModel.DigitalEncoderTestName))
            {
              (it.Test as FeedbackPolarityTest).SetFeedback(EFeedbacksManaged.DigitalEncoder);
            }
            else if (it.TestName.Equals(ConfigurationWizardAutoTuningViewModel.AnalogHallsTestName))
            {
              (it.Test as FeedbackPolarityTest).SetFeedback(EFeedbacksManaged.AnalogHalls);
            }
            else if (it.TestName.Equals(ConfigurationWizardAutoTuningViewModel.SinCosTestName))
            {
              (it.Test as FeedbackPolarityTest).SetFeedback(EFeedbacksManaged.SinCos);
            }
            else if (it.TestName.Equals(ConfigurationWizardAutoTuningViewModel.DigitalHallsTestName))
            {
              (it.Test as FeedbackPolarityTest).SetFeedback(EFeedbacksManaged.DigitalHalls);
            }
            else if (it.TestName.Equals(ConfigurationWizardAutoTuningViewModel.SSITestName))
            {
              (it.Test as FeedbackPolarityTest).SetFeedback(EFeedbacksManaged.SSIAbsoluteEncoder);
            }

            (it.Test as FeedbackPolarityTest).TargetTorque = 500;
          }
          else if (it.Test is OnlineIdentificationMultisinusTest)
          {
            (it.Test as OnlineIdentificationMultisinusTest).TestType = EMultisinusTestTypeManaged.eSTT_MSIN_EXC;
          }
          else if (it.Test is VelocityTuningTest)
          {
            (it.Test as VelocityTuningTest).TestType = EVelocityTuningTestTypeManaged.eVT_TT_EXC;
          }
          else if (it.Test is PositionAutoTuningTest)
          {
            (it.Test as PositionAutoTuningTest).TestType = EPositionAutoTuningTestTypeManaged.eATT_PT_EXC;
          }

          // The timer starts just before the test. It is stopped on success, on a back request or
          // on failure, and once more after the try block.
          it.StartTimer();

          // SystemPolarityTest as an especial case where we need user interaction. We need to display a new window.
          if (!(it.Test is SystemPolarityCheckTest))
          {
            // Any exception from Run ends the whole run through the catch below.
            it.Test.Run();
          }
          else
          {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
              // The system polarity test needs user input, so its window is shown modally on the
              // UI thread, and the worker waits in Invoke until the window closes. The window
              // receives this view model, the controller and the test.
              SystemPolarityWindow w = new SystemPolarityWindow(this, this._motionController, it.Test)
              {
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                Owner = System.Windows.Window.GetWindow(System.Windows.Application.Current.MainWindow),
                ResizeMode = System.Windows.ResizeMode.NoResize
              };

              w.ShowDialog();
            }));
          }

          // Backup necessary registers for the test
          foreach (tProposedObjectManaged objectToLoad in it.Test.ProposedObjects)
          {
            // After the test, each proposed object with a non-zero index is saved with its current
            // drive value, then given the proposed value and written to the drive. Its data type
            // comes from the controller's object lookup using decimal-text index and subindex.
            if (!objectToLoad.u32ObjectIndex.ToString().Equals("0"))
            {
              this.AddBackupRegister(new BackupRegister(objectToLoad.u32ObjectIndex, objectToLoad.u8ObjectSubindex, this._motionController.getObjectByIndex(objectToLoad.u32ObjectIndex.ToString(), objectToLoad.u8ObjectSubindex.ToString()).DataType));
              // The signed proposed value is stored as ulong; for example, -5 becomes
              // 18446744073709551611 here and is narrowed back to -5 by WriteToDrive for signed
              // types.
              this.registers.Last().value = (ulong)objectToLoad.i64ObjectValue;
              this.registers.Last().WriteToDrive(this._node);
            }
          }

          if (it.Test is FeedbackPolarityTest)
          {
            EFeedbacksManaged feedSelected = (it.Test as FeedbackPolarityTest).Feedback;

            // For a rotary brushless motor checked with an encoder, SinCos or SSI sensor, the pole
            // pairs computed by the test are compared with the configured motor setting. A
            // mismatch opens a modal dialog on the UI thread.
            if (this._cwVM._cVM.IsRotaryBrushless)
            {
              if (feedSelected == EFeedbacksManaged.DigitalEncoder || feedSelected == EFeedbacksManaged.SinCos
                  || feedSelected == EFeedbacksManaged.SSIAbsoluteEncoder)
              {
              Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
              {
                ushort calculatedPoles = (ushort)(it.Test as FeedbackPolarityTest).PairPoles;

                if (DataConverter.getNumericValueU8(this._motionController.ConfigHelper.MotorSettings.PairPoles) != calculatedPoles)
                {
                  PairPolesAndResolutionWindow w = new PairPolesAndResolutionWindow(this, this._motionController, feedSelected)
                  {
                    WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                    Owner = System.Windows.Window.GetWindow(System.Windows.Application.Current.MainWindow),
                    ResizeMode = System.Windows.ResizeMode.NoResize
                  };
                  w.ShowDialog();

                  // Result 0 means retry. The lambda captures the loop variable itself, so
                  // decrementing it here lets the loop's own i++ return to the same index; for
                  // example, 4 becomes 3 and then 4 again, and the same polarity test runs once
                  // more. The item is still logged as a success before the rerun.
                  if (((PairPolesAndResolutionViewModel)w.DataContext).Result == 0)
                  {
                    // Retry
                    i--;

                    // Set real value
                    this._cwVM._cVM.RotaryBrushlessPairPoles = DataConverter.getNumericValueU8(this._motionController.ConfigHelper.MotorSettings.PairPoles);
                  }

                  // Result 2 asks to go back to configuration: the flag makes the check below mark
                  // the item failed and leave the loop. Any other result continues with the next
                  // test, and both handled results copy the configured pole pairs into the wizard.
                  if (((PairPolesAndResolutionViewModel)w.DataContext).Result == 2)
                  {
                    // Set real value
                    this._cwVM._cVM.RotaryBrushlessPairPoles = DataConverter.getNumericValueU8(this._motionController.ConfigHelper.MotorSettings.PairPoles);
                    this._bBackToConfigRequested = true;
                  }
                }
              }));
              }
            }
          }

          // Back to config requested (from polespair change)
          if (this._bBackToConfigRequested)
          {
            // A back request leaves the loop without clearing AutoTuningSucceed. The completion
            // handler checks this flag first, so it goes back without reporting an error.
            this.FullLogText = this.FullLogText + it.TestName + " Back Request! \n";
            it.Status = TestItemViewModel.TestStatus.Failed;
            it.StopTimer();
            break;
          }

          // Log lines end with a newline; the completion handler appends "ALL DONE!" and, on the
          // fallback error path, sends the whole log to analytics.
          this.FullLogText = this.FullLogText + it.TestName + " Success! \n";
          it.Status = TestItemViewModel.TestStatus.Success;
          it.StopTimer();
        }
        catch (Exception ex)
        {
          // The exception is kept for the completion handler, which formats its message and may
          // parse it as an error number. The item is marked failed and the loop stops, so later
          // items keep their initialized state.
          this._lastExceptionThrwon = ex;

          it.Status = TestItemViewModel.TestStatus.Failed;
          it.TextForeground = this.jallanexColor;
          it.StopTimer();
          this.FullLogText = this.FullLogText + it.TestName + " Failed! \n";
          this.AutoTuningSucceed = false;
          break;
        }

        it.StopTimer();

        // If cancellation pending, finish loop
        if (this._bWorkerConfigurationWizards.CancellationPending)
        {
          // Cancellation is checked only between tests; the cancel paths also call Stop on the
          // current test to end the one in progress. Setting e.Cancel makes the completion handler
          // see Cancelled, and the saved registers are still written back after the loop.
          this.AutoTuningSucceed = false;
          e.Cancel = true;
          break;
        }
      }

      // Restore registers
      this.BackupRegisters();
    }

    /// <summary>
    /// Workers the operation completed.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="RunWorkerCompletedEventArgs"/> instance containing the event data.</param>
    private void WorkerCheckMotorOperationCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      // Runs after DoWork ends. When the worker was started from the UI thread, BackgroundWorker
      // raises this event on that thread, which the dialogs below depend on. Back is re-enabled
      // first in every case.
      if (this.BackEnabled != null)
      {
        this.BackEnabled(true);
      }

      this.FullLogText += "ALL DONE!";

      // An exception that escaped DoWork arrives here as e.Error and counts as a failure.
      if (e.Error != null)
      {
        this._lastExceptionThrwon = e.Error;
        this.AutoTuningSucceed = false;
      }

      // Error or success reporting is skipped entirely when the user asked to go back to
      // configuration.
      if (!this._bBackToConfigRequested)
      {
        if (!this.AutoTuningSucceed)
        {
          // Show the error to the user
          try
          {
            bool emergencyOccured = false;
            uint errorId = 0;

            // The error number is chosen in this order: cancellation, lost connection, then the
            // stored exception. For an emergency, the test's own emergency error is used when
            // non-zero, otherwise the controller's last one. For any other exception, the message
            // itself is parsed as a number, and a non-numeric message throws into the fallback
            // catch below.
            if (e.Cancelled)
            {
              // User-cancelled
              emergencyOccured = false;
              errorId = 3224371207;
            }
            else if (!Statusbar.Instance.IsDriveConnected)
            {
              // Drive disconnected
              emergencyOccured = false;
              errorId = 3222536192;
            }
            else
            {
              emergencyOccured = ErrorManager.GetFormattedErrorMessage(this._lastExceptionThrwon.Message).Equals(ResourceTexts.TEST_EMERGENCY_ERROR_DETECTED);
              errorId = emergencyOccured ? this._lastTestExecuted.Test.EmergencyError != 0 ? (uint)this._lastTestExecuted.Test.EmergencyError : this._motionController.U32LastEmergencyError : uint.Parse(this._lastExceptionThrwon.Message);
            }

            // Emergencies are looked up as Fault entries and everything else as Exception entries,
            // keyed by the decimal text of the number.
            ErrorMessagesDatabase.ErrorMessageEntry dbEntry = ErrorMessagesDatabase.Instance.FindByTypeAndValue(emergencyOccured ? ErrorMessagesDatabase.ErrorMessageType.Fault : ErrorMessagesDatabase.ErrorMessageType.Exception, errorId.ToString());

            try
            {
              // If the drive's documentation name cannot be read, the entry gets an empty drive
              // field instead of losing the dialog.
              dbEntry.drive = this._motionController.OnlineInfo.DriveInfo.documentation_name;
            }
            catch
            {
              dbEntry.drive = string.Empty;
            }

            // Show the dialog only while the wizard is open
            if (!this._bIsConfigurationWizardClosed)
            {
              // DisableMotorOnClose sets the closed flag, so once the wizard is closed no dialog
              // is shown, though the rest of this handler still runs.
              MCManager.Views.ErrorMessageDialog errorDialog = new MCManager.Views.ErrorMessageDialog(dbEntry)
              {
                Owner = Application.Current.MainWindow,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
              };

              errorDialog.PreviewClosed += (s, a) =>
              {
                // Focus goes back to the main window when the dialog starts closing.
                Application.Current.MainWindow.Focus();
              };

              errorDialog.ShowDialog();

              // The retry choice is stored in the field with no change notification. A retry puts
              // the buttons back in their running state and disables back; the actual restart
              // happens at the end of this handler.
              this.repeatExecution = errorDialog.ViewModel.isRetryButtonClicked;

              if (this.repeatExecution)
              {
                this.IsEnableMotorEnabled = false;
                this.IsDisableMotorEnabled = true;
                this.AutoTuningSucceed = false;

                if (this.BackEnabled != null)
                {
                  this.BackEnabled(false);
                }
              }
            }
          }
          catch
          {
            // Something happend when PTE error detected
            try
            {
              // Inform analytics
              string excepctionDisplayed = ErrorManager.GetFormattedErrorMessage(this._lastExceptionThrwon.Message);

              // Fallback for when building or showing the dialog threw. The message is shown
              // through ShowErrorSync and sent to analytics together with the full log. For an
              // emergency, the text gains either the test's formatted and described error or the
              // controller's last emergency error. Any failure here is swallowed.
              if (excepctionDisplayed.Equals(ResourceTexts.TEST_EMERGENCY_ERROR_DETECTED))
              {
                // Get error code from test or from motion controller
                if (this._lastTestExecuted.Test.EmergencyError != 0)
                {
                  excepctionDisplayed = DriveErrorManager.GetFormattedErrorMessage((uint)this._lastTestExecuted.Test.EmergencyError) + "\n" + DriveErrorManager.GetDescErrorMessage((uint)this._lastTestExecuted.Test.EmergencyError);
                }
                else
                {
                  excepctionDisplayed = excepctionDisplayed + "\n" + this.MotionController.LastEmergencyError;
                }
              }

              MCManager.Models.MCManagerClass.ShowErrorSync(excepctionDisplayed);
              MCManager.Models.AnalyticsManager.Instance.SendEventWithDetail("cw-error", excepctionDisplayed + "\nLOG: \n----------------------\n" + this.FullLogText);
            }
            catch
            {
            }
          }
        }
        else
        {
          try
          {
            // A successful run sends a single analytics event, and a failure while sending it is
            // ignored.
            MCManager.Models.AnalyticsManager.Instance.SendEvent("cw-success");
          }
          catch
          {
          }
        }
      }

      // Three possible endings. A back request returns the wizard to configuration and re-enables
      // the enable command. Otherwise, unless a retry was chosen, the step is marked finished and
      // the wizard continues. A retry rebuilds the run state and starts the worker again.
      if (this._bBackToConfigRequested)
      {
        this._cwVM.OnBack(null);

        // Notify changes in config
        if (this.FieldsChanged != null)
        {
          // Listeners receive this view model as sender and null event data.
          this.FieldsChanged(this, null);
        }

        this.IsEnableMotorEnabled = true;
        this.IsDisableMotorEnabled = false;
        this.IsConfigurationWizardWorking = false;
      }
      else
      {
        if (!this.RepeatExecution)
        {
          this.AutoTuningFinished = true;

          // Notify changes in config
          if (this.FieldsChanged != null)
          {
            this.FieldsChanged(this, null);
          }

          // The wizard moves on even after a failed or cancelled run, unless a retry was chosen.
          this._cwVM.OnContinue(null);

          this.IsEnableMotorEnabled = true;
          this.IsDisableMotorEnabled = false;
          this.IsConfigurationWizardWorking = false;
        }
        else
        {
          // InitializeAutoTuning reuses the existing list without calling InitializeTests, so any
          // items the previous run removed stay removed.
          this.InitializeAutoTuning();
        }
      }
    }
    #endregion

    #region Command

    /// <summary>
    /// Gets the enable motor command.
    /// </summary>
    /// <value>
    /// The enable motor command.
    /// </value>
    public ICommand EnableMotorCommand { get; private set; }

    /// <summary>
    /// Called when [enable motor].
    /// </summary>
    /// <param name="arg">The argument.</param>
    public void OnEnableMotor(object arg)
    {
      // The motor type text is lower-cased and stripped of spaces to form the event name; for
      // example, "Rotary Brushless" gives cw-configure-motor-rotarybrushless. One more event is
      // then sent for each selected sensor.
      string optionSelected = this._cwVM._cVM.MotorType.ToLower();
      Console.WriteLine(optionSelected);

      if (optionSelected.Contains(" "))
      {
        optionSelected = optionSelected.Replace(" ", string.Empty);
      }

      // Push motor selection event to GA
      MCManager.Models.AnalyticsManager.Instance.SendEvent("cw-configure-motor-" + optionSelected);

      // Push feedback event to GA
      if (this._cwVM._cVS.IsDigitalEncoder)
      {
        MCManager.Models.AnalyticsManager.Instance.SendEvent("cw-configure-feedback-digitalencoder");
      }

      if (this._cwVM._cVS.IsDigitalHalls)
      {
        MCManager.Models.AnalyticsManager.Instance.SendEvent("cw-configure-feedback-digitalhalls");
      }

      if (this._cwVM._cVS.IsAnalogHalls)
      {
        MCManager.Models.AnalyticsManager.Instance.SendEvent("cw-configure-feedback-analoghalls");
      }

      if (this._cwVM._cVS.IsSinCos)
      {
        MCManager.Models.AnalyticsManager.Instance.SendEvent("cw-configure-feedback-sincos");
      }

      if (this._cwVM._cVS.IsSSI)
      {
        MCManager.Models.AnalyticsManager.Instance.SendEvent("cw-configure-feedback-ssi");
      }

      if (this._cwVM._cVS.IsAnalogSignal)
      {
        MCManager.Models.AnalyticsManager.Instance.SendEvent("cw-configure-feedback-analogsignal");
      }

      if (this._cwVM._cVS.IsTachometer)
      {
        MCManager.Models.AnalyticsManager.Instance.SendEvent("cw-configure-feedback-tachometer");
      }

      if (this._cwVM._cVS.IsPWM)
      {
        MCManager.Models.AnalyticsManager.Instance.SendEvent("cw-configure-feedback-pwm");
      }

      // Before the run starts, the enable command is disabled, the disable command enabled and
      // back disabled. InitializeAutoTuning then resets the items and starts the worker on the
      // list InitializeTests built earlier.
      this.IsEnableMotorEnabled = false;
      this.IsDisableMotorEnabled = true;
      this.AutoTuningSucceed = true;
      if (this.BackEnabled != null)
      {
        this.BackEnabled(false);
      }

      this.InitializeAutoTuning();
    }

    /// <summary>
    /// Gets the disable motor command.
    /// </summary>
    /// <value>
    /// The disable motor command.
    /// </value>
    public ICommand DisableMotorCommand { get; private set; }

    /// <summary>
    /// Called when [disable motor].
    /// </summary>
    /// <param name="arg">The argument.</param>
    public void OnDisableMotor(object arg)
    {
      // Cancellation is cooperative: CancelAsync only sets CancellationPending, which the worker
      // checks after each test, while Stop ends the test in progress. The enable command is
      // switched back on by the completion handler, not here.
      this.IsDisableMotorEnabled = false;
      if (this.BackEnabled != null)
      {
        this.BackEnabled(true);
      }

      if (this._bWorkerConfigurationWizards != null &&
              this._bWorkerConfigurationWizards.WorkerSupportsCancellation)
      {
        // Cancel the asynchronous operation.
        this._bWorkerConfigurationWizards.CancelAsync();

        // _currentTest is null only before the first run; after that it holds the last item the
        // worker started.
        if (this._currentTest != null)
        {
          this._currentTest.Test.Stop();
        }
      }
    }

    #endregion

    #region Common

    /// <summary>
    /// Initializes the automatic tuning.
    /// </summary>
    public void InitializeAutoTuning()
    {
      // Resets the run state and every item, then starts the worker. OnEnableMotor and a retry
      // from the completion handler both call it. RepeatExecution is cleared first, so the
      // multisinus test is always passed false here.
      this.RepeatExecution = false;
      this.ProgressBarValue = 0;

      foreach (TestItemViewModel test in this.AutoTuningTests)
      {
        if (test.Test is OnlineIdentificationMultisinusTest)
        {
          this._motionController.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(this._motionController.OnlineInfo.NodeID).OnlineIdentificationMultisinusTest.RepeatExecutionTest(this.RepeatExecution);
        }

        // Each item is reset before the run so statuses and timers from the previous run do not
        // carry over.
        test.Initialize();
      }

      // The log is emptied here rather than in the worker, so a retry starts with a fresh log.
      this.FullLogText = string.Empty;
      this.AutoTuningSucceed = true;
      this.IsConfigurationWizardWorking = true;

      // Run automatic tuning
      if (!this._bWorkerConfigurationWizards.IsBusy)
      {
        // RunWorkerAsync throws while the worker is busy. This guard means a call during a run
        // resets the items but starts nothing new.
        this._bWorkerConfigurationWizards.RunWorkerAsync();
      }
    }

    /// <summary>
    /// Disables the motor on close.
    /// </summary>
    public void DisableMotorOnClose()
    {
      // Cancels the same way as OnDisableMotor and also marks the wizard closed, so the completion
      // handler shows no error dialog. The handler still runs and still calls the parent wizard's
      // back or continue.
      this.IsDisableMotorEnabled = false;
      if (this.BackEnabled != null)
      {
        this.BackEnabled(true);
      }

      if (this._bWorkerConfigurationWizards != null &&
              this._bWorkerConfigurationWizards.WorkerSupportsCancellation)
      {
        // Cancel the asynchronous operation.
        this._bWorkerConfigurationWizards.CancelAsync();

        if (this._currentTest != null)
        {
          this._currentTest.Test.Stop();
        }
      }

      this._bIsConfigurationWizardClosed = true;
    }
    #endregion
  }
}
