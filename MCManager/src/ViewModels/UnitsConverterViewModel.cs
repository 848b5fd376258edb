/*
 * Provides the data and commands behind a units converter window for the motion controller that
 * matches the current drive's name. The constructor picks starting source and target units for
 * position, velocity, acceleration, torque and force. It also subscribes to the controller's units
 * converter and motor settings, reads the drive's unit objects through UpdateUnitsSection, and
 * runs one conversion per quantity. OnConvert converts in two steps: from the source unit to the
 * native unit, then from native to the target unit. The PositionUnit, VelocityUnit and
 * AccelerationUnit setters write the chosen unit code to the drive with a confirmed write, then
 * update the controller's units converter from the value the drive echoed.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Text;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using MCManager.Models;
using MCManager.ViewModels.ViewHelpers;
using Telerik.Windows.Controls;
using DataConverter = MCManager.Models.DataConverter;

namespace MCManager.ViewModels
{
    public class UnitsConverterViewModel : ViewModelBase
    {
        private IRegionManager _regionManager;
        /// <summary>
        /// Controller resolved from the current drive's name; unit lists, conversions, unit objects
        /// and warnings all go through it.
        /// </summary>
        MotionController _myMC = null;
        SettingsMotor _motor = null;

        #region Notify Properties

        /// <summary>
        /// Kept in a field so the same delegate instance that is passed to addNameDelegate stays
        /// referenced by this view model.
        /// </summary>
        private NameChangedDelegate _nameChangedDelegate;
        private WindowClosedDelegate _unitsEnabledDelegate;
        private RadWindow _window;
        // position
        private double _dPositionInitial;
        /// <summary>
        /// Calculated values are outputs, written only by OnConvert from the matching Initial value
        /// and From/To units.
        /// </summary>
        private double _dPositionCalculated;
        /// <summary>
        /// From/To unit strings are matched exactly against the native unit strings in OnConvert,
        /// so their spelling decides whether the first conversion step runs.
        /// </summary>
        private string _sPositionUnitsFrom;
        private string _sPositionUnitsTo;
        // velocity
        private double _dVelocityInitial;
        private double _dVelocityCalculated;
        private string _sVelocityUnitsFrom;
        private string _sVelocityUnitsTo;
        // acceleration
        private double _dAccelerationInitial;
        private double _dAccelerationCalculated;
        private string _sAccelerationUnitsFrom;
        private string _sAccelerationUnitsTo;
        // torque
        private double _dTorqueInitial;
        private double _dTorqueCalculated;
        private string _sTorqueUnitsFrom;
        private string _sTorqueUnitsTo;
        // force
        private double _dForceInitial;
        private double _dForceCalculated;
        private string _sForceUnitsFrom;
        private string _sForceUnitsTo;

        #endregion

        // Internal variables

        private MCObject _positionUnitsObject;
        /// <summary>
        /// Object dictionary entries for the three unit codes, looked up in UpdateUnitsSection;
        /// each may stay null if the lookup finds nothing, in which case that unit is not read at
        /// startup.
        /// </summary>
        private MCObject _velocityUnitsObject;
        private MCObject _accelerationUnitsObject;

        
        public UnitsConverterViewModel()
        {
            // The region manager comes from the Prism service locator, so a container must be
            // configured before this view model is built.
            _regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();

            string currentDriveName = MCManagerClass.Instance.CurrentDriveInfo.Name;
            // The lookup can return null; the next line then falls back to the raw drive name for
            // the header.
            _myMC = MCManagerClass.Instance.getOnlineMCByName(currentDriveName);

            // Calls the rename handler directly with an empty old name so the header is set before
            // any rename event arrives.
            onDriveNameChanged("", _myMC != null ? _myMC.DisplayName : currentDriveName);
            _motor = _myMC.ConfigHelper.MotorSettings;

            // window content initialization

            // position
            PositionInitial = 1;
            PositionCalculated = 0;
            PositionUnitsFrom = "c";
            // If the drive's position unit is already "c", the target would equal the source, so a
            // fallback is used: "um" for a linear motor, "º" otherwise. For example, drive unit
            // "c" on a rotary motor gives c → º, while drive unit "mm" gives c → mm.
            PositionUnitsTo = _myMC.UnitsConverter.PositionUnit == PositionUnitsFrom ? (SettingsMotor.IsLinear(_motor.MotorType) ? "um" : "º") : _myMC.UnitsConverter.PositionUnit;

            // velocity
            VelocityInitial = 1;
            VelocityCalculated = 0;
            VelocityUnitsFrom = "c/s";
            VelocityUnitsTo = _myMC.UnitsConverter.VelocityUnit == VelocityUnitsFrom ? (SettingsMotor.IsLinear(_motor.MotorType) ? "um/s" : "rpm") : _myMC.UnitsConverter.VelocityUnit;

            // acceleration
            AccelerationInitial = 1;
            AccelerationCalculated = 0;
            AccelerationUnitsFrom = "c/s2";
            AccelerationUnitsTo = _myMC.UnitsConverter.AccelerationUnit == AccelerationUnitsFrom ? (SettingsMotor.IsLinear(_motor.MotorType) ? "um/s2" : "º/s2") : _myMC.UnitsConverter.AccelerationUnit;

            // torque
            TorqueInitial = 1;
            TorqueCalculated = 0;
            TorqueUnitsFrom = "‰ rated torque";
            // Unlike position, velocity and acceleration, the torque fallback "mNm" does not
            // depend on the motor type.
            TorqueUnitsTo = _myMC.UnitsConverter.RotaryTorqueUnit == TorqueUnitsFrom ? "mNm" : _myMC.UnitsConverter.RotaryTorqueUnit;

            // force
            ForceInitial = 1;
            ForceCalculated = 0;
            ForceUnitsFrom = "‰ cont force";
            ForceUnitsTo = _myMC.UnitsConverter.LinearForceUnit == ForceUnitsFrom ? "mN" : _myMC.UnitsConverter.LinearForceUnit;

            // Marks the controller's converter window as open; onWindowClosed clears the flag
            // again.
            _myMC.UnitsConverterWindowOpen = true;
            _nameChangedDelegate = onDriveNameChanged;
            // Registering the handler makes the header follow later renames of the controller.
            _myMC.addNameDelegate(_nameChangedDelegate);
            _unitsEnabledDelegate = onSettingEnabledChanged;

            // Each command passes its parameter straight to the wrapped method; ConvertCommand's
            // parameter names the quantity to convert.
            ConvertCommand = new DelegateCommand<object>(this.OnConvert);
            SwitchUnitsCommand = new DelegateCommand<object>(this.SwitchUnits);
            CloseCommand = new DelegateCommand<object>(this.OnClose);

            // Hands the close command to the controller, so code holding the controller can close
            // this window through it.
            _myMC.UnitsConverterCloseCommand = CloseCommand;

            // These subscriptions refresh the enabled state when the converter's IsEnabled
            // changes, and refresh the motor-type-dependent rows when MotorType changes.
            _myMC.UnitsConverter.PropertyChanged += UnitsConverter_PropertyChanged;
            _myMC.ConfigHelper.MotorSettings.PropertyChanged += MotorSettings_PropertyChanged;

            // Must run after _myMC is set. It reads the unit objects from the drive and assigns
            // them through the unit setters, which write each value back to the drive.
            UpdateUnitsSection();

            // Preform initial conversion with default values
            ConvertCommand.Execute("Position");
            ConvertCommand.Execute("Velocity");
            ConvertCommand.Execute("Acceleration");
            ConvertCommand.Execute("Torque");
            ConvertCommand.Execute("Force");
        }

        /// <summary>
        /// Acts only on IsEnabled changes and only while the connection is up. It re-raises the two
        /// derived properties, because neither has a setter that would notify on its own.
        /// </summary>
        private void UnitsConverter_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (_myMC != null && !_myMC.ConnectionLost && e.PropertyName == "IsEnabled")
            {
                OnPropertyChanged("IsControlEnabled");
                OnPropertyChanged("AlertMessageVisibility");
            }
        }        

        #region Public Properties

        public RadWindow Window
        {
            get { return _window; }
            set
            {
                _window = value;
                OnPropertyChanged("Window");
            }
        }

        public string WindowHeader
        {
            get;
            set;
        }
        
        public string ConvertButtonImage
        {
            // The image path is built by the shared image converter, with the file name passed as
            // the converter parameter.
            get { return (string)ResourceNames.ImageConverter.Convert(null, null, "units_convert_button_16.png", null); }
        }

        public double PositionInitial
        {
            get { return _dPositionInitial; }
            set
            {
                _dPositionInitial = value;
                OnPropertyChanged("PositionInitial");
            }
        }

        public double PositionCalculated
        {
            get { return _dPositionCalculated; }
            set
            {
                _dPositionCalculated = value;
                OnPropertyChanged("PositionCalculated");
            }
        }

        public string PositionUnitsFrom
        {
            get { return _sPositionUnitsFrom; }
            set
            {
                _sPositionUnitsFrom = value;
                OnPropertyChanged("PositionUnitsFrom");
            }
        }

        public string PositionUnitsTo
        {
            get { return _sPositionUnitsTo; }
            set
            {
                _sPositionUnitsTo = value;
                OnPropertyChanged("PositionUnitsTo");
            }
        }

        /// <summary>
        /// Returns the controller's own collection instead of a copy, so items added to it appear
        /// in the bound list.
        /// </summary>
        public ObservableCollection<string> PositionUnitsValues
        {
            get { return _myMC.UnitsConverter.PositionUnitValues; }
        }

        public double VelocityInitial
        {
            get { return _dVelocityInitial; }
            set
            {
                _dVelocityInitial = value;
                OnPropertyChanged("VelocityInitial");
            }
        }

        public double VelocityCalculated
        {
            get { return _dVelocityCalculated; }
            set
            {
                _dVelocityCalculated = value;
                OnPropertyChanged("VelocityCalculated");
            }
        }

        public string VelocityUnitsFrom
        {
            get { return _sVelocityUnitsFrom; }
            set
            {
                _sVelocityUnitsFrom = value;
                OnPropertyChanged("VelocityUnitsFrom");
            }
        }

        public string VelocityUnitsTo
        {
            get { return _sVelocityUnitsTo; }
            set
            {
                _sVelocityUnitsTo = value;
                OnPropertyChanged("VelocityUnitsTo");
            }
        }

        public ObservableCollection<string> VelocityUnitsValues
        {
            get { return _myMC.UnitsConverter.VelocityUnitValues; }
        }

        public double AccelerationInitial
        {
            get { return _dAccelerationInitial; }
            set
            {
                _dAccelerationInitial = value;
                OnPropertyChanged("AccelerationInitial");
            }
        }

        public double AccelerationCalculated
        {
            get { return _dAccelerationCalculated; }
            set
            {
                _dAccelerationCalculated = value;
                OnPropertyChanged("AccelerationCalculated");
            }
        }

        public string AccelerationUnitsFrom
        {
            get { return _sAccelerationUnitsFrom; }
            set
            {
                _sAccelerationUnitsFrom = value;
                OnPropertyChanged("AccelerationUnitsFrom");
            }
        }

        public string AccelerationUnitsTo
        {
            get { return _sAccelerationUnitsTo; }
            set
            {
                _sAccelerationUnitsTo = value;
                OnPropertyChanged("AccelerationUnitsTo");
            }
        }

        public ObservableCollection<string> AccelerationUnitsValues
        {
            get { return _myMC.UnitsConverter.AccelerationUnitValues; }
        }

        public double TorqueInitial
        {
            get { return _dTorqueInitial; }
            set
            {
                _dTorqueInitial = value;
                OnPropertyChanged("TorqueInitial");
            }
        }

        public double TorqueCalculated
        {
            get { return _dTorqueCalculated; }
            set
            {
                _dTorqueCalculated = value;
                OnPropertyChanged("TorqueCalculated");
            }
        }

        public string TorqueUnitsFrom
        {
            get { return _sTorqueUnitsFrom; }
            set
            {
                _sTorqueUnitsFrom = value;
                OnPropertyChanged("TorqueUnitsFrom");
            }
        }

        public string TorqueUnitsTo
        {
            get { return _sTorqueUnitsTo; }
            set
            {
                _sTorqueUnitsTo = value;
                OnPropertyChanged("TorqueUnitsTo");
            }
        }

        public ObservableCollection<string> TorqueUnitsValues
        {
            get
            {
                return _myMC.UnitsConverter.RotaryTorqueUnitValues;
            }
        }

        public double ForceInitial
        {
            get { return _dForceInitial; }
            set
            {
                _dForceInitial = value;
                OnPropertyChanged("ForceInitial");
            }
        }

        public double ForceCalculated
        {
            get { return _dForceCalculated; }
            set
            {
                _dForceCalculated = value;
                OnPropertyChanged("ForceCalculated");
            }
        }

        public string ForceUnitsFrom
        {
            get { return _sForceUnitsFrom; }
            set
            {
                _sForceUnitsFrom = value;
                OnPropertyChanged("ForceUnitsFrom");
            }
        }

        public string ForceUnitsTo
        {
            get { return _sForceUnitsTo; }
            set
            {
                _sForceUnitsTo = value;
                OnPropertyChanged("ForceUnitsTo");
            }
        }

        public ObservableCollection<string> ForceUnitsValues
        {
            get { return _myMC.UnitsConverter.LinearForceUnitValues; }
        }

        /// <summary>
        /// The getter reads the controller's unit. The setter encodes the unit name, stores it in
        /// the local object and writes it to the drive with a confirmed write. On error it shows a
        /// message and stores the requested code in the object again. On success it stores the
        /// drive's returned value as both value and sync value, then decodes the sync value into
        /// the controller's PositionUnit, so the controller shows what the drive accepted.
        /// </summary>
        public string PositionUnit
        {
            get { return _myMC.UnitsConverter.PositionUnit; }
            set
            {
                _myMC.setObjectValue(_positionUnitsObject, UnitsConverter.GetValueFromUnits(value));
                MCObjectIOResult res = _myMC.writeMCObjectToNetworkConfirmed(_positionUnitsObject);
                if (res.ErrorFound)
                {
                    MCManagerClass.ShowError("An error occurred sending the value to drive. Please try again.");
                    _myMC.setObjectValue(_positionUnitsObject, UnitsConverter.GetValueFromUnits(value));
                }
                else
                {
                    _myMC.setObjectValueAndSync(_positionUnitsObject, res.Object.Value);
                    _myMC.UnitsConverter.PositionUnit = UnitsConverter.GetUnitsFromValue(DataConverter.getNumericValueU32(_positionUnitsObject.SyncValue));
                }
                OnPropertyChanged("PositionUnit");
            }
        }

        public Visibility PositionUnitsWarningVisibility
        {
            get
            {
                // Visible when at least one configuration warning says position units cannot be
                // estimated from feedback.
                return _myMC.ConfigHelper.Warnings.Where(message => message.MessageContent == MessageContent.PositionUnitsCannotBeEstimatedFromFeedback).Count() > 0 ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public string PositionUnitsWarningMessage
        {
            get { return MessageContent.PositionUnitsCannotBeEstimatedFromFeedback.GetLocalizedDescription(); }
        }

        public string PositionUnitsWarningImage
        {
            get { return DriveConfigurationMessage.GetSeverityImageFromMessageContent(MessageContent.PositionUnitsCannotBeEstimatedFromFeedback); }
        }

        /// <summary>
        /// Same write, confirm and sync sequence as PositionUnit, using the velocity unit object
        /// and the controller's VelocityUnit.
        /// </summary>
        public string VelocityUnit
        {
            get { return _myMC.UnitsConverter.VelocityUnit; }
            set
            {
                _myMC.setObjectValue(_velocityUnitsObject, UnitsConverter.GetValueFromUnits(value));
                MCObjectIOResult res = _myMC.writeMCObjectToNetworkConfirmed(_velocityUnitsObject);
                if (res.ErrorFound)
                {
                    MCManagerClass.ShowError("An error occurred sending the value to drive. Please try again.");
                    _myMC.setObjectValue(_velocityUnitsObject, UnitsConverter.GetValueFromUnits(value));
                }
                else
                {
                    _myMC.setObjectValueAndSync(_velocityUnitsObject, res.Object.Value);
                    _myMC.UnitsConverter.VelocityUnit = UnitsConverter.GetUnitsFromValue(DataConverter.getNumericValueU32(_velocityUnitsObject.SyncValue));
                }
                OnPropertyChanged("VelocityUnit");
            }
        }

        public Visibility VelocityUnitsWarningVisibility
        {
            get
            {
                // Visible when at least one configuration warning concerns velocity units.
                return _myMC.ConfigHelper.Warnings.Where(message => message.MessageContent == MessageContent.VelocityUnitsCannotBeEstimatedFromFeedback).Count() > 0 ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public string VelocityUnitsWarningMessage
        {
            get { return MessageContent.VelocityUnitsCannotBeEstimatedFromFeedback.GetLocalizedDescription(); }
        }

        public string VelocityUnitsWarningImage
        {
            get { return DriveConfigurationMessage.GetSeverityImageFromMessageContent(MessageContent.VelocityUnitsCannotBeEstimatedFromFeedback); }
        }

        /// <summary>
        /// Same write, confirm and sync sequence as PositionUnit, using the acceleration unit
        /// object and the controller's AccelerationUnit.
        /// </summary>
        public string AccelerationUnit
        {
            get { return _myMC.UnitsConverter.AccelerationUnit; }
            set
            {
                _myMC.setObjectValue(_accelerationUnitsObject, UnitsConverter.GetValueFromUnits(value));
                MCObjectIOResult res = _myMC.writeMCObjectToNetworkConfirmed(_accelerationUnitsObject);
                if (res.ErrorFound)
                {
                    MCManagerClass.ShowError("An error occurred sending the value to drive. Please try again.");
                    _myMC.setObjectValue(_accelerationUnitsObject, UnitsConverter.GetValueFromUnits(value));
                }
                else
                {
                    _myMC.setObjectValueAndSync(_accelerationUnitsObject, res.Object.Value);
                    _myMC.UnitsConverter.AccelerationUnit = UnitsConverter.GetUnitsFromValue(DataConverter.getNumericValueU32(_accelerationUnitsObject.SyncValue));
                }
                OnPropertyChanged("AccelerationUnit");
            }
        }

        public Visibility AccelerationUnitsWarningVisibility
        {
            get
            {
                // Visible when at least one configuration warning concerns acceleration units.
                return _myMC.ConfigHelper.Warnings.Where(message => message.MessageContent == MessageContent.AccelerationUnitsCannotBeEstimatedFromFeedback).Count() > 0 ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public string AccelerationUnitsWarningMessage
        {
            get { return MessageContent.AccelerationUnitsCannotBeEstimatedFromFeedback.GetLocalizedDescription(); }
        }

        public string AccelerationUnitsWarningImage
        {
            get { return DriveConfigurationMessage.GetSeverityImageFromMessageContent(MessageContent.AccelerationUnitsCannotBeEstimatedFromFeedback); }
        }

        /// <summary>
        /// Force and torque units are only stored in the controller's units converter; unlike the
        /// three units above, nothing is written to the drive, and no change notification is raised
        /// here.
        /// </summary>
        public string ForceUnit
        {
            get { return _myMC.UnitsConverter.LinearForceUnit; }
            set
            {
                _myMC.UnitsConverter.LinearForceUnit = value;
            }
        }

        public string TorqueUnit
        {
            get { return _myMC.UnitsConverter.RotaryTorqueUnit; }
            set
            {
                _myMC.UnitsConverter.RotaryTorqueUnit = value;
            }
        }

        /// <summary>
        /// The force row is shown only for linear motor types; MotorSettings_PropertyChanged
        /// re-raises this property when the motor type changes.
        /// </summary>
        public Visibility ForceUnitsVisibility
        {
            get
            {
                if (SettingsMotor.IsLinear(_myMC.ConfigHelper.MotorSettings.MotorType))
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Mirrors the converter's IsEnabled flag; the alert below is shown exactly when this is
        /// false.
        /// </summary>
        public bool IsControlEnabled
        {
            get { return _myMC.UnitsConverter.IsEnabled; }
        }

        public Visibility AlertMessageVisibility
        {
            get { return IsControlEnabled ? Visibility.Collapsed : Visibility.Visible; }
        }

        public string AlertMessage
        {
            get { return "Units cannot be changed while scope window is open"; }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Called by the view on close; it clears the open flag set in the constructor.
        /// </summary>
        public void onWindowClosed()
        {
            _myMC.UnitsConverterWindowOpen = false;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The old name is not used; the header is rebuilt from the new name. WindowHeader has a
        /// plain auto setter, so the change is announced here by hand.
        /// </summary>
        private void onDriveNameChanged(string current_name, string future_name)
        {
            WindowHeader = "UNITS: " + future_name;
            OnPropertyChanged("WindowHeader");
        }

        /// <summary>
        /// Reacts only to events tagged "SCOPE" whose name matches this controller, re-raising the
        /// enabled state and alert visibility.
        /// </summary>
        private void onSettingEnabledChanged(string type, string name)
        {
            if (type == "SCOPE" && name == _myMC.Name)
            {
                OnPropertyChanged("IsControlEnabled");
                OnPropertyChanged("AlertMessageVisibility");
            }
        }

        /// <summary>
        /// Only a MotorType change matters here. Every torque and force property is re-raised so
        /// the bindings re-read units and visibility that depend on linear versus rotary motors.
        /// </summary>
        private void MotorSettings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MotorType")
            {
                // Update all labels that display units that depend on the motor type
                OnPropertyChanged("TorqueInitial");
                OnPropertyChanged("TorqueCalculated");
                OnPropertyChanged("TorqueUnitsFrom");
                OnPropertyChanged("TorqueUnitsTo");
                OnPropertyChanged("TorqueUnitsValues");
                OnPropertyChanged("ForceInitial");
                OnPropertyChanged("ForceCalculated");
                OnPropertyChanged("ForceUnitsFrom");
                OnPropertyChanged("ForceUnitsTo");
                OnPropertyChanged("ForceUnitsValues");
                OnPropertyChanged("ForceUnitsVisibility");
                OnPropertyChanged("ForceUnit");
                OnPropertyChanged("TorqueUnit");
            }
        }

        #endregion

        #region Commands

        public ICommand ConvertCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// The argument selects the quantity. A null or unrecognised value matches no case and
        /// leaves every result unchanged, and a non-string argument throws on the cast. Each case
        /// first converts to native units, skipping that step when the source is already native,
        /// and then converts to the target unit. Example: Position 1 from "c" to "um" keeps 1
        /// count, then positionNativeToUser(1, "um") gives the displayed result.
        /// </summary>
        public void OnConvert(object arg)
        {
            string conversionTypeString = "";
            if (arg != null)
            {
                conversionTypeString = (string)arg;
            }

            double convertedValue;
            switch (conversionTypeString)
            {
                case "Position":
                    // First convert to native / SI units
                    convertedValue = PositionInitial;
                    if (PositionUnitsFrom != "c")
                    {
                        convertedValue = _myMC.UnitsConverter.positionUserToNative(convertedValue, PositionUnitsFrom);
                    }

                    // Next convert to desired output units
                    PositionCalculated = _myMC.UnitsConverter.positionNativeToUser(convertedValue, PositionUnitsTo);
                    break;
                case "Velocity":
                    // First convert to native / SI units
                    convertedValue = VelocityInitial;
                    if (VelocityUnitsFrom != "c/s")
                    {
                        convertedValue = _myMC.UnitsConverter.velocityUserToNative(convertedValue, VelocityUnitsFrom);
                    }

                    // Next convert to desired output units
                    VelocityCalculated = _myMC.UnitsConverter.velocityNativeToUser(convertedValue, VelocityUnitsTo);
                    break;
                case "Acceleration":
                    // First convert to native / SI units
                    convertedValue = AccelerationInitial;
                    if (AccelerationUnitsFrom != "c/s2")
                    {
                        convertedValue = _myMC.UnitsConverter.accelerationUserToNative(convertedValue, AccelerationUnitsFrom);
                    }

                    // Next convert to desired output units
                    AccelerationCalculated = _myMC.UnitsConverter.accelerationNativeToUser(convertedValue, AccelerationUnitsTo);
                    break;
                case "Torque":
                    // First convert to native / SI units
                    convertedValue = TorqueInitial;
                    if (TorqueUnitsFrom != "‰ rated torque")
                    {
                        convertedValue = _myMC.UnitsConverter.torqueUserToNative(convertedValue, TorqueUnitsFrom);
                    }

                    // Next convert to desired output units
                    TorqueCalculated = _myMC.UnitsConverter.torqueNativeToUser(convertedValue, TorqueUnitsTo);
                    break;
                case "Force":
                    // First convert to native / SI units
                    convertedValue = ForceInitial;
                    if (ForceUnitsFrom != "‰ cont force")
                    {
                        convertedValue = _myMC.UnitsConverter.torqueUserToNative(convertedValue, ForceUnitsFrom);
                    }

                    // Next convert to desired output units
                    ForceCalculated = _myMC.UnitsConverter.torqueNativeToUser(convertedValue, ForceUnitsTo);
                    break;
            }
        }

        public ICommand SwitchUnitsCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Swaps source and target units for all five quantities while keeping the entered values,
        /// then recomputes every result. For example, 1 c → um becomes 1 um → c.
        /// </summary>
        public void SwitchUnits(object arg)
        {
            // Position
            string units = PositionUnitsFrom;
            PositionUnitsFrom = PositionUnitsTo;
            PositionUnitsTo = units;

            // Velocity
            units = VelocityUnitsFrom;
            VelocityUnitsFrom = VelocityUnitsTo;
            VelocityUnitsTo = units;

            // Acceleration
            units = AccelerationUnitsFrom;
            AccelerationUnitsFrom = AccelerationUnitsTo;
            AccelerationUnitsTo = units;

            // Torque
            units = TorqueUnitsFrom;
            TorqueUnitsFrom = TorqueUnitsTo;
            TorqueUnitsTo = units;

            // Force
            units = ForceUnitsFrom;
            ForceUnitsFrom = ForceUnitsTo;
            ForceUnitsTo = units;

            // Recomputation is needed because swapping units does not trigger a conversion on its
            // own; without it the old results would stay shown against the swapped units.
            ConvertCommand.Execute("Position");
            ConvertCommand.Execute("Velocity");
            ConvertCommand.Execute("Acceleration");
            ConvertCommand.Execute("Torque");
            ConvertCommand.Execute("Force");
        }

        public ICommand CloseCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Requires the view to have assigned Window first; closing goes through the RadWindow
        /// itself.
        /// </summary>
        public void OnClose(object arg)
        {
            Window.Close();
        }
        #endregion

        #region Private Methods

        // Set initial values for all unit strings based on drive's OMM DSP402 section int he object dictionary
        private void UpdateUnitsSection()
        {
            // Looks up the three unit objects by object dictionary index with subindex 0x00. If
            // any lookup throws, all three fields are reset to null and the exception is rethrown,
            // so it propagates out of the constructor.
            try
            {
                _positionUnitsObject = _myMC.getObjectByIndex("0x60A8", "0x00");
                _velocityUnitsObject = _myMC.getObjectByIndex("0x60A9", "0x00");
                _accelerationUnitsObject = _myMC.getObjectByIndex("0x60AA", "0x00");
            }
            catch
            {
                _positionUnitsObject = null;
                _velocityUnitsObject = null;
                _accelerationUnitsObject = null;
                throw;
            }

            // Each found object is read from the drive with a confirmed read. Its synced value is
            // decoded to a unit name and assigned through the unit setter, which writes that value
            // back to the drive and syncs the controller's unit.
            if (_positionUnitsObject != null)
            {
                _myMC.readMCObjectFromNetworkConfirmed(_positionUnitsObject);
                PositionUnit = UnitsConverter.GetUnitsFromValue(DataConverter.getNumericValueU32(_positionUnitsObject.SyncValue));
            }

            if (_velocityUnitsObject != null)
            {
                _myMC.readMCObjectFromNetworkConfirmed(_velocityUnitsObject);
                VelocityUnit = UnitsConverter.GetUnitsFromValue(DataConverter.getNumericValueU32(_velocityUnitsObject.SyncValue));
            }

            if (_accelerationUnitsObject != null)
            {
                _myMC.readMCObjectFromNetworkConfirmed(_accelerationUnitsObject);
                AccelerationUnit = UnitsConverter.GetUnitsFromValue(DataConverter.getNumericValueU32(_accelerationUnitsObject.SyncValue));
            }

            // Announces the lists and the current units once all three reads are done, so bindings
            // pick up the drive's values together.
            OnPropertyChanged("PositionUnitsValues");
            OnPropertyChanged("VelocityUnitsValues");
            OnPropertyChanged("AccelerationUnitsValues");
            OnPropertyChanged("PositionUnit");
            OnPropertyChanged("VelocityUnit");
            OnPropertyChanged("AccelerationUnit");
        }

        #endregion
    }
}
