/*
 * Backs the motor page of the configuration wizard. It holds the editable motor parameters, seeds
 * them either from the controller's motor settings or from fixed defaults, and writes the motor
 * type and some stepper values straight into that shared settings object. A chain of manufacturer,
 * series and part-number selections filters a copy of the motor database. Choosing a part number
 * copies that entry's values into the editable properties through their setters. Choosing a motor
 * type toggles which field groups are visible and re-raises notifications for the properties
 * derived from the type, and most edits raise FieldsChanged.
 */
using MCManager.Models;

using MCManager.Models.Enums;

using MCManager.ViewModels.ConfigurationWizard;

using System;

using System.Collections.Generic;

using System.Collections.ObjectModel;

using System.Linq;

using System.Windows;

using System.Windows.Controls;

using Telerik.Windows.Controls;

using Telerik.Windows.Data;

using MotorDatabaseEntry = MCManager.Models.MotorDatabase.MotorDatabaseEntry;



namespace MCManager.ViewModels.ConfigurationWizard

{

    /// <summary>
    /// View model for one motor. The constructor dereferences the controller's ConfigHelper,
    /// ConfigHelperSync, UnitsConverter, OnlineInfo and HardwareConfig, so each must be set before
    /// an instance is built.
    /// </summary>
    public class ConfigurationWizardMotorViewModel : ViewModelBase

    {

        // Config's helpers

        private SettingsMotor _motor, _motorSynch;

        /// <summary>
        /// Kept after construction for unit conversion in VelocityUnitsTo and for the hardware peak
        /// time in MotorMaxPeakTime.
        /// </summary>
        private MotionController _motionController;

        // Models:

        private ObservableCollection<String> _motorTypes;

        /// <summary>
        /// Display name of the selected type, either empty or one of the _motorTypes strings; the
        /// Is... getters and IsRotary compare against these exact strings.
        /// </summary>
        private String _motorType;

        /// <summary>
        /// Cached result of the IsRotary getter. LoadDBMotors reads this field directly, so it
        /// reflects the type as of the last IsRotary read, not necessarily the current MotorType.
        /// </summary>
        private Boolean _isRotary;

        // MAIN FIELDS

        private String _torqueConstantUnit, _motorManufacturer, _motorModel;

        /// <summary>
        /// Currents are in amperes, peak time in seconds and the torque constant in Nm-based units,
        /// as converted in the constructor; max speed is in whatever unit _sVelocityUnitsTo names.
        /// </summary>
        private Double _motorPeakCurrent, _motorPeakTime, _motorResistance, _motorContCurrent, _motorInductance, _motorMaxSpeed, _torqueConstant, _stepperFullStepsRevolution, _stepperRunCurrent, _stepperStandbyCurrent;

        // ROTARY BRUSHLESS FIELDS

        private UInt16 _rotaryBrushlessPolesField, _rotaryBrushlessPairPoles;

        // LINEAR BRUSHLESS FIELDS

        private Double _linearBrushlessPolePitch;

        // LINEAR VOICE COIL FIELDS

        private Double _linearVoiceCoilStroke; 

        /// <summary>
        /// The first three flags are recomputed from MotorType by their getters, so a value given
        /// to their setters holds only until the next read.
        /// </summary>
        private Boolean _isStepperMotorParameters, _isRotaryBrushless, _isLinearBrushless, _isExtraFieldVisible;

        /// <summary>
        /// Fixed in the constructor from hardware data, in amperes, like _peakCurrentRMS below.
        /// </summary>
        private double _maxCurrentSupported;

        /// <summary>
        /// When true, MotorPeakCurrent is derived from the continuous current instead of holding a
        /// typed value.
        /// </summary>
        private bool _bPeakCurrentEnabled;

        private double _peakCurrentRMS;

        private bool _peakCurrentVisible;

        private bool _peakTimeVisible;

        private bool _strokeVisible;

        private bool _polePitchVisible;

        private bool _bIsStepper;

        private double _stepperStepsPerRevolution;

        /// <summary>
        /// False means RotaryBrushlessPolesField holds the pair count; true means it holds the pole
        /// count, twice the pairs.
        /// </summary>
        private bool _bIsPolesChecked;
        

        // VELOCITY UNITS

        private ObservableCollection<String> _velocityUnitsValues = null;

        /// <summary>
        /// Unit of _motorMaxSpeed. The VelocityUnitsTo setter treats c/s as the native unit and
        /// converts the stored speed whenever the unit changes.
        /// </summary>
        private String _sVelocityUnitsTo="c/s";


        ///[ MOTOR DATABASE FIELDS ]



        private ObservableCollection<String> _manufacturers;

        /// <summary>
        /// _manufacturer, _serie and _partNumber are the three chained selections; Generic and -
        /// are the entries that apply no filter.
        /// </summary>
        private String _manufacturer;

        private ObservableCollection<String> _series;

        private String _serie;

        /// <summary>
        /// Telerik collections, so filterMotors can batch many adds between SuspendNotifications
        /// and ResumeNotifications.
        /// </summary>
        private RadObservableCollection<String> _partNumbers;

        private String _partNumber;

        

        /// <summary>
        /// _loadedMotors is the rotary or linear slice chosen by LoadDBMotors; _motorsFiltered is
        /// the subset that matches the current selections.
        /// </summary>
        private RadObservableCollection<MotorDatabaseEntry> _loadedMotors;

        private RadObservableCollection<MotorDatabaseEntry> _motorsFiltered;

        /// <summary>
        /// Raised with null event args after edits to most editable values and after every
        /// MotorType assignment.
        /// </summary>
        public event EventHandler FieldsChanged;
        /// <summary>
        /// With IsDriveSetup, values come from the controller's current motor settings; otherwise
        /// they start at zero, with a peak time of one second. Parsing the string settings throws
        /// when one of them is not a number in the current culture.
        /// </summary>
        public ConfigurationWizardMotorViewModel(MotionController motionController, Boolean IsDriveSetup)

        {

            _motionController = motionController;


            // _motor is the settings object of the controller's config helper; the MotorType
            // setter and the stepper setters write into it directly, so edits here reach that
            // object at once.
            _motor = _motionController.ConfigHelper.MotorSettings;

            _motorSynch = _motionController.ConfigHelperSync.MotorSettings;

            

            ///// MOTOR DATABASE


            _loadedMotors = new RadObservableCollection<MotorDatabaseEntry>();

            _motorsFiltered = new RadObservableCollection<MotorDatabaseEntry>();



            // Each list starts with its no-filter entry, so index 0 is that entry; filterMotors
            // relies on this when it resets a selection to Series[0] or PartNumbers[0].
            _manufacturers = new ObservableCollection<string>()

            {

                "Generic"

            };

            _series = new ObservableCollection<string>()

            {

                "-"

            };

            _partNumbers = new RadObservableCollection<String>()

            {

                "-"

            };



            

            foreach (MotorDatabaseEntry motor in _motorsFiltered)

            {

                if (!_manufacturers.Any(motor.manufacturer.Contains))

                {

                    _manufacturers.Add(motor.manufacturer);

                }



                if (!_series.Any(motor.serie.Contains) && motor.serie != "")

                {

                    _series.Add(motor.serie);

                }



                _partNumbers.Add(motor.reference);

            }



            _manufacturer = "Generic";

            _serie = "-";

            _partNumber = "-";

            // These strings are matched literally by the MotorType switch, IsRotary, the Is...
            // getters and RefreshMotorValues, so renaming one here needs the same change in each
            // of those places.
            _motorTypes = new ObservableCollection<String>()

            {
                "Squirrel cage induction",

                "Stepper",

                "Rotary Brushless",

                "Rotary Brushed",

                "Rotary Voice Coil",

                "Linear Brushless",

                "Linear Voice Coil"

            };

            _motorType = ""; // avoid visualization in drive mode.


            _isRotary = true;

            _motorResistance = 0;

            _motorInductance = 0;

            // Starting names, replaced when the user edits MotorManufacturer or MotorModel.
            _motorManufacturer = "Default";

            _motorModel = "Default";

                        
            _sVelocityUnitsTo = _motionController.UnitsConverter.VelocityUnit;
            _sVelocityUnitsTo = "c/s";

            

            // SET ROTARY UNITS WHEN STARTING:

            _torqueConstantUnit = "Nm";



            // Starting layout before any type is chosen: peak current and peak time shown; stroke,
            // pole pitch and the stepper block hidden.
            _peakCurrentVisible = true;
            _peakTimeVisible = true;
            _strokeVisible = false;
            _polePitchVisible = false;
            _bIsStepper = false;


            if (IsDriveSetup)

            {

                _motorPeakCurrent = _motor.PeakCurrent / 1000.0; // mA to A


                // PeakTime and TorqueConstant are strings in the settings; Double.Parse reads them
                // with the current culture and throws on text that is not a number.
                _motorPeakTime = Double.Parse(_motor.PeakTime) / 1000.0; // ms to seconds

                _motorContCurrent = _motor.MotorRatedCurrent / 1000.0; // same

                // Read from the sync helper's settings rather than _motor, and converted from
                // native units into _sVelocityUnitsTo, which is c/s at this point.
                _motorMaxSpeed = _motionController.UnitsConverter.velocityNativeToUser(_motionController.ConfigHelperSync.MotorSettings.MaxMotorSpeed, _sVelocityUnitsTo); // conversion

                _torqueConstant = Double.Parse(_motor.TorqueConstant) / 1000.0; // mNm/xxxx to Nm/xxxx


                // Both start from the stored pair count, which matches _bIsPolesChecked being
                // false, where the field shows pairs. UInt16.Parse throws on negative text or on
                // values above 65535.
                _rotaryBrushlessPolesField = UInt16.Parse(_motor.PairPoles);
                _rotaryBrushlessPairPoles = UInt16.Parse(_motor.PairPoles);
                _linearBrushlessPolePitch = _motor.LinearPolePitch;
                _linearVoiceCoilStroke = _motor.Stroke;



                // Stepper parameters
                _stepperStepsPerRevolution = System.Convert.ToDouble(_motor.StepperStepsPerRevolution);
                _stepperRunCurrent = System.Convert.ToDouble(_motor.StepperRunCurrent);
                _stepperStandbyCurrent = System.Convert.ToDouble(_motor.StepperStandByCurrent);

                _bIsPolesChecked = false;



            }

            else

            {

                _motorPeakCurrent = 0.0;



                _motorPeakTime = 1.0;

                _motorContCurrent = 0.0;

                _motorMaxSpeed = 0.0;

                _torqueConstant = 0.0;



                _rotaryBrushlessPolesField = 0;

                _rotaryBrushlessPairPoles = 0;

                _linearBrushlessPolePitch = 0;

                _linearVoiceCoilStroke = 0;



                _stepperStepsPerRevolution = 0;

                _stepperRunCurrent = 0;

                _stepperStandbyCurrent = 0;

                _bIsPolesChecked = false;

            }



            // STEPPER MOTOR

            _isStepperMotorParameters = false;

            _stepperFullStepsRevolution = 0;



            // BOOLEANS

            _isRotaryBrushless = false;

            _isLinearBrushless = false;

            _isExtraFieldVisible = true;





            _velocityUnitsValues = new ObservableCollection<string>();


            // Maximum Current support for UI

            if (motionController.OnlineInfo.ProductName != "Titan")

            {

                // Hardware values are in mA. For every product except the one named in the check,
                // the nominal value is also scaled by the square root of 2: 5000 mA gives about
                // 7.07 A there, and 5.0 A for the named product.
                _maxCurrentSupported = motionController.HardwareConfig.NominalCurrent * Math.Sqrt(2) / 1000.0; //mA to A

            }

            else

            {

                _maxCurrentSupported = motionController.HardwareConfig.NominalCurrent / 1000.0; //mA to A

            }



            if (motionController.OnlineInfo.ProductName != "Titan")

            {

                // Same scaling for the peak limit, which caps the automatic peak current rule in
                // MotorPeakCurrent; for example 3 A continuous with a 5 A limit gives min(6, 5) =
                // 5 A.
                _peakCurrentRMS = motionController.HardwareConfig.PeakCurrentRMS * Math.Sqrt(2) / 1000.0; //mA to A

            }

            else

            {

                _peakCurrentRMS = motionController.HardwareConfig.PeakCurrentRMS / 1000.0; //mA to A

            }



            // The automatic peak rule is switched on when the loaded peak equals the value that
            // rule yields. The comparison is exact, so a value that differs only by rounding counts
            // as manual.
            if (_motorPeakCurrent == Math.Min(2 * _motorContCurrent, _peakCurrentRMS))

                _bPeakCurrentEnabled = true;

            else

                _bPeakCurrentEnabled = false;

        }



        #region Motor Database

        /// <summary>
        /// Full database list, used by RefreshMotorValues to find a part number whether the entry
        /// is rotary or linear.
        /// </summary>
        public List<MotorDatabaseEntry> Motors

        {

            get { return Models.MotorDatabase.Instance.Motors; }

        }



        /// <summary>
        /// RotaryMotors and LinearMotors are the slices that LoadDBMotors copies from, chosen by
        /// _isRotary.
        /// </summary>
        public List<MotorDatabaseEntry> RotaryMotors

        {

            get { return Models.MotorDatabase.Instance.RotaryMotors; }

        }



        public List<MotorDatabaseEntry> LinearMotors

        {

            get { return Models.MotorDatabase.Instance.LinearMotors; }

        }



        /// <summary>
        /// The setter swaps the whole collection and notifies; filterMotors reads whichever
        /// instance is current on each call.
        /// </summary>
        public RadObservableCollection<MotorDatabaseEntry> LoadedMotors

        {

            get { return _loadedMotors; }

            set

            {

                _loadedMotors = value;

                OnPropertyChanged("LoadedMotors");

            }

        }



        public RadObservableCollection<MotorDatabaseEntry> MotorsFiltered

        {

            get { return _motorsFiltered; }

            set

            {

                _motorsFiltered = value;

                OnPropertyChanged("MotorsFiltered");

            }

        }



        public ObservableCollection<string> Manufacturers

        {

            get { return _manufacturers; }

            set

            {

                _manufacturers = value;

                OnPropertyChanged("Manufacturers");

            }

        }



        /// <summary>
        /// Setting a manufacturer runs filterMotors in mode 1, which rebuilds the series and
        /// part-number lists and resets both of those selections to their no-filter entries.
        /// </summary>
        public string Manufacturer

        {

            get { return _manufacturer; }

            set

            {

                _manufacturer = value;

                OnPropertyChanged("Manufacturer");

                filterMotors(1, _manufacturer);

            }

        }



        public ObservableCollection<string> Series

        {

            get { return _series; }

            set

            {

                _series = value;

                OnPropertyChanged("Series");

            }

        }



        /// <summary>
        /// Mode 2 keeps the chosen series and resets only the part number to -.
        /// </summary>
        public string Serie

        {

            get { return _serie; }

            set

            {

                _serie = value;

                OnPropertyChanged("Serie");

                filterMotors(2, _serie);

            }

        }



        public RadObservableCollection<string> PartNumbers

        {

            get { return _partNumbers; }

            set

            {

                _partNumbers = value;

                OnPropertyChanged("PartNumbers");

            }

        }



        /// <summary>
        /// Mode 3 resets the series selection to - but keeps the part number; RefreshMotorValues
        /// runs after the value is stored, because it reads PartNumber to find the database entry.
        /// </summary>
        public string PartNumber

        {

            get { return _partNumber; }

            set

            {

                _partNumber = value;

                OnPropertyChanged("PartNumber");

                filterMotors(3, _partNumber);

                RefreshMotorValues();

            }

        }



        /// <summary>
        /// Read from the configuration store on each access and turned into a boolean by
        /// Convert.ToBoolean; the result is not cached.
        /// </summary>
        public bool EnableMotorDatabase

        {

            get { return Convert.ToBoolean(ConfigurationManager.Instance.GetValue("EnableMotorDatabaseConfigurationWizard")); }

        }

        #endregion





        /// <summary>
        /// Replacing Motor changes which settings object every later type or stepper write goes to.
        /// </summary>
        public SettingsMotor Motor

        {

            get { return _motor; }

            set
            {

                _motor = value;

                OnPropertyChanged("Motor");

            }
        }



        public ObservableCollection<String> MotorTypes

        {

            get { return _motorTypes; }

            set { _motorTypes = value; OnPropertyChanged("MotorTypes"); }

        }


        /// <summary>
        /// Assigning a type writes the matching enum into the shared motor settings at once, then
        /// sets the visibility flags for that type. A string that matches no case, such as the
        /// empty start value, leaves both the settings and the flags as they were, but still raises
        /// every notification below and FieldsChanged.
        /// </summary>
        public String MotorType

        {

            get { return _motorType; }

            set
            {

                _motorType = value;

                // Filter only the appropriate featureset visibilities!

                // Switch in every case:


                switch (_motorType)

                {

                    case "Squirrel cage induction":
                        _motor.MotorType = MCManager.Models.Enums.MotorTypes.SquirrelCageInduction;


                        IsExtraFieldVisible = true;

                        PeakCurrentVisible = true;

                        PeakTimeVisible = true;

                        IsStepper = false;

                        StrokeVisible = false;
                        break;


                    case "Stepper":

                        _motor.MotorType = MCManager.Models.Enums.MotorTypes.Stepper;



                        // Stepper hides the extra, peak current and peak time fields and shows the
                        // stepper block in their place.
                        IsExtraFieldVisible = false;

                        PeakCurrentVisible = false;

                        PeakTimeVisible = false;

                        IsStepper = true;

                        StrokeVisible = false;



                        break;


                    case "Rotary Brushless":
                        _motor.MotorType = MCManager.Models.Enums.MotorTypes.RotaryBrushlessAC;


                        IsExtraFieldVisible = true;

                        PeakCurrentVisible = true;

                        PeakTimeVisible = true;

                        IsStepper = false;

                        StrokeVisible = false;



                        break;



                    case "Rotary Brushed":
                        _motor.MotorType = MCManager.Models.Enums.MotorTypes.RotaryBrushedDC;


                        IsExtraFieldVisible = false;

                        PeakCurrentVisible = true;

                        PeakTimeVisible = true;

                        IsStepper = false;

                        StrokeVisible = false;


                        break;



                    case "Rotary Voice Coil":
                        _motor.MotorType = MCManager.Models.Enums.MotorTypes.RotaryVoiceCoil;


                        IsExtraFieldVisible = false;

                        PeakCurrentVisible = true;

                        PeakTimeVisible = true;

                        IsStepper = false;

                        StrokeVisible = false;



                        break;



                    case "Linear Brushless":
                        _motor.MotorType = MCManager.Models.Enums.MotorTypes.LinearBrushlessAC;


                        IsExtraFieldVisible = true;

                        PeakCurrentVisible = true;

                        PeakTimeVisible = true;

                        IsStepper = false;

                        StrokeVisible = false;

                        PolePitchVisible = true;



                        break;



                    case "Linear Voice Coil":
                        _motor.MotorType = MCManager.Models.Enums.MotorTypes.LinearVoiceCoil;


                        IsExtraFieldVisible = true;

                        PeakCurrentVisible = true;

                        PeakTimeVisible = true;

                        StrokeVisible = true;

                        PolePitchVisible = false;

                        IsStepper = false;
                        break;

                }

                // The derived properties read _motorType, so they are announced after it is
                // stored. A binding that re-reads IsRotary also resets the velocity unit, which
                // converts MotorMaxSpeed into the new unit.
                OnPropertyChanged("MotorType");



                // Refresh values

                OnPropertyChanged("IsStepperMotorParameters");

                OnPropertyChanged("IsRotaryBrushless");

                OnPropertyChanged("IsLinearBrushless");

                OnPropertyChanged("IsRotary");

                OnPropertyChanged("TorqueConstantText");

                OnPropertyChanged("TorqueConstantUnit");

                OnPropertyChanged("PeakCurrentText");

                OnPropertyChanged("MotorRatedCurrentText");

                OnPropertyChanged("MotorResistanceText");

                OnPropertyChanged("InductanceText");
                if (FieldsChanged != null)
                {
                    FieldsChanged(this, null);
                }
            }
        }



        /// <summary>
        /// These labels take the settings object's text and append a colon for the form.
        /// </summary>
        public String TorqueConstantText

        {

            get { return _motor.TorqueConstantText + ":"; }

        }


        public String PeakCurrentText
        {
            get { return _motor.PeakCurrentText + ":"; }
        }


        public String PeakTimeText
        {
            get { return _motor.PeakTime + ":"; }
        }


        public String MotorRatedCurrentText
        {
            get { return _motor.MotorRatedCurrentText + ":"; }
        }


        public String MotorResistanceText
        {
            get { return _motor.MotorResistanceText + ":"; }
        }


        public String InductanceText
        {
            get { return _motor.InductanceText + ":"; }
        }


        /// <summary>
        /// The getter recomputes the unit from IsRotary on each read, so a value given to the
        /// setter lasts only until the next get, and each read also runs the unit reset inside
        /// IsRotary.
        /// </summary>
        public String TorqueConstantUnit
        {

            get
            {

                if (IsRotary) _torqueConstantUnit = "Nm/A";

                else _torqueConstantUnit = "N/A";



                return _torqueConstantUnit;

            }

            set { _torqueConstantUnit = value; OnPropertyChanged("TorqueConstantUnit"); }

        }



        /// <summary>
        /// Empty and the five rotary names count as rotary; the two linear names do not. Each read
        /// assigns VelocityUnitsTo, which converts MotorMaxSpeed into rpm or mm/s, and replaces the
        /// list of units offered. The setter's value is overwritten on the next read.
        /// </summary>
        public Boolean IsRotary

        {

            get
            {

                if (MotorType == "Stepper" || MotorType == "Squirrel cage induction" || MotorType == "Rotary Brushless" || MotorType == "Rotary Brushed" || MotorType == "Rotary Voice Coil" || MotorType == "")

                {

                    _isRotary = true;

                    VelocityUnitsTo = "rpm";
                    VelocityUnitsValues = new ObservableCollection<String>() { "rad/s", "rpm", "º/s" };
                }

                else

                {

                    VelocityUnitsTo = "mm/s";

                    _isRotary = false;


                    VelocityUnitsValues = new ObservableCollection<String>() { "mm/s", "m/s" };
                }



                return _isRotary;

            }

            set { _isRotary = value; OnPropertyChanged("IsRotary"); }

        }



        /// <summary>
        /// Free text; each change raises FieldsChanged, as MotorModel below does.
        /// </summary>
        public String MotorManufacturer

        {

            get { return _motorManufacturer; }

            set
            {

                _motorManufacturer = value;

                OnPropertyChanged("MotorManufacturer");

                if (FieldsChanged != null)
                {
                    FieldsChanged(this, null);
                }
            }

        }


        public String MotorModel

        {

            get { return _motorModel; }

            set
            {

                _motorModel = value;

                OnPropertyChanged("MotorModel");
                if (FieldsChanged != null)
                {
                    FieldsChanged(this, null);
                }
            }

        }


        /// <summary>
        /// While PeakCurrentEnabled is true, each read recomputes and stores twice the continuous
        /// current, capped by PeakCurrentRMS: 3 A continuous with a 5 A cap gives 5 A, and 2 A
        /// gives 4 A. A value set in the meantime is overwritten on the next read.
        /// </summary>
        public Double MotorPeakCurrent

        {

            get
            {
                if (PeakCurrentEnabled)
                {
                    double contRatedCurrent = MotorContCurrent * 2;
                    double maxCurrent = PeakCurrentRMS;
                    _motorPeakCurrent = Math.Min(contRatedCurrent, maxCurrent);
                }

                return _motorPeakCurrent;
            }

            set
            {

                _motorPeakCurrent = value;
                OnPropertyChanged("MotorPeakCurrent");
                if (FieldsChanged != null)
                {
                    FieldsChanged(this, null);
                }
            }

        }



        public Double MotorPeakTime

        {

            get { return _motorPeakTime; }

            set
            {

                _motorPeakTime = value;

                OnPropertyChanged("MotorPeakTime");
                if (FieldsChanged != null)
                {
                    FieldsChanged(this, null);
                }
            }

        }

        /// <summary>
        /// Hardware limit, read from the controller on each access rather than stored here.
        /// </summary>
        public Double MotorMaxPeakTime

        {
            get { return _motionController.HardwareConfig.PeakTime_s; }

        }



        public Double MotorResistance

        {

            get { return _motorResistance; }

            set
            {

                _motorResistance = value;

                OnPropertyChanged("MotorResistance");
                if (FieldsChanged != null)
                {
                    FieldsChanged(this, null);
                }
            }

        }



        /// <summary>
        /// Also announces MotorPeakCurrent, because the automatic rule derives the peak from this
        /// value and the view must re-read it.
        /// </summary>
        public Double MotorContCurrent

        {

            get { return _motorContCurrent; }

            set
            {

                _motorContCurrent = value;

                OnPropertyChanged("MotorContCurrent");

                OnPropertyChanged("MotorPeakCurrent");
                if (FieldsChanged != null)
                {
                    FieldsChanged(this, null);
                }
            }

        }



        public Double MotorInductance

        {

            get { return _motorInductance; }

            set
            {

                _motorInductance = value;

                OnPropertyChanged("MotorInductance");
                if (FieldsChanged != null)
                {
                    FieldsChanged(this, null);
                }
            }

        }



        public Double MotorMaxSpeed

        {

            get { return _motorMaxSpeed; }

            set
            {

                _motorMaxSpeed = value;

                OnPropertyChanged("MotorMaxSpeed");
                if (FieldsChanged != null)
                {
                    FieldsChanged(this, null);
                }
            }

        }




        public Double TorqueConstant

        {

            get { return _torqueConstant; }

            set
            {

                _torqueConstant = value;

                OnPropertyChanged("TorqueConstant");
                if (FieldsChanged != null)
                {
                    FieldsChanged(this, null);
                }
            }

        }

        /// <summary>
        /// Computed from MotorType on each read, so the setter's value does not last past the next
        /// get.
        /// </summary>
        public Boolean IsStepperMotorParameters

        {

            get
            {

                if (MotorType.ToString() == "Stepper") _isStepperMotorParameters = true;

                else _isStepperMotorParameters = false;



                return _isStepperMotorParameters;

            }

            set { _isStepperMotorParameters = value; OnPropertyChanged("IsStepperMotorParameters"); }

        }


        public Double StepperFullStepsRevolution

        {

            get { return _stepperFullStepsRevolution; }

            set { _stepperFullStepsRevolution = value; OnPropertyChanged("StepperFullStepsRevolution");
                if (FieldsChanged != null)
                {
                    FieldsChanged(this, null);
                }
            }

        }


        public Double StepperRunCurrent

        {

            get { return _stepperRunCurrent; }

            set { _stepperRunCurrent = value; OnPropertyChanged("StepperRunCurrent");
                if (FieldsChanged != null)
                {
                    FieldsChanged(this, null);
                }
            }

        }


        public Double StepperStandbyCurrent

        {

            get { return _stepperStandbyCurrent; }

            set { _stepperStandbyCurrent = value; OnPropertyChanged("StepperStandbyCurrent");
                if (FieldsChanged != null)
                {
                    FieldsChanged(this, null);
                }
            }

        }

        /// <summary>
        /// Passed straight through to the settings object; no change notification is raised here.
        /// </summary>
        public ObservableCollection<string> StepperMicrostepBitsValues
        {
            get
            {
                return _motor.StepperMicrostepBitsValues;
            }
            set
            {
                _motor.StepperMicrostepBitsValues = value; 
            }
        }

        
        /// <summary>
        /// Converted between the displayed string and the stored setting value by the SettingsMotor
        /// helpers, in both directions.
        /// </summary>
        public string StepperMicrostepBits
        {
            get
            {
                return SettingsMotor.getStepperMicroStepBitsFromValue(_motor.StepperMicrostepBits);
            }
            set
            {
                _motor.StepperMicrostepBits = SettingsMotor.getValueFromStepperMicroStepBits(value);
                if (FieldsChanged != null)
                {
                    FieldsChanged(this, null);
                }
            }
        }

        //############################################
        // ROTARY BRUSHLESS MOTOR
        //############################################

        public Boolean IsRotaryBrushless

        {

            get
            {

                if (MotorType.ToString() == "Rotary Brushless") _isRotaryBrushless = true;

                else _isRotaryBrushless = false;



                return _isRotaryBrushless;

            }

            set { _isRotaryBrushless = value; OnPropertyChanged("IsRotaryBrushless"); }

        }

        /// <summary>
        /// When IsPolesChecked is true the field is a pole count and the pair count is half of it
        /// by integer division, so 7 gives 3; otherwise the field is the pair count itself. The
        /// pair count is set through its property, which raises FieldsChanged.
        /// </summary>
        public UInt16 RotaryBrushlessPolesField
        {

            get { return _rotaryBrushlessPolesField; }

            set
            {

                _rotaryBrushlessPolesField = value;

                // If the true pole number is checked, then set field as PairPoles directly

                if (IsPolesChecked) RotaryBrushlessPairPoles = (UInt16)(_rotaryBrushlessPolesField / 2);

                else RotaryBrushlessPairPoles = _rotaryBrushlessPolesField;





                OnPropertyChanged("RotaryBrushlessPolesField");

                OnPropertyChanged("RotaryBrushlessPairPoles");

            }

        }



        /// <summary>
        /// Value in pair terms. RotaryBrushlessPolesField writes it, but setting it alone leaves
        /// the field unchanged.
        /// </summary>
        public UInt16 RotaryBrushlessPairPoles

        {

            get { return _rotaryBrushlessPairPoles; }

            set
            {

                _rotaryBrushlessPairPoles = value;

                OnPropertyChanged("RotaryBrushlessPairPoles");
                if (FieldsChanged != null)
                {
                    FieldsChanged(this, null);
                }
            }

        }


        /// <summary>
        /// Toggling converts the field so that the pair count stays put: with 4 pairs, checking
        /// turns the field into 8 and its setter recomputes 8 / 2 = 4 pairs; unchecking halves 8
        /// back to 4 and copies it as pairs. Setting the current value again skips the conversion.
        /// </summary>
        public Boolean IsPolesChecked
        {
            get { return _bIsPolesChecked; }
            set
            {
                if (_bIsPolesChecked != value)
                {
                    _bIsPolesChecked = value;
                    // Must convert any change on pole pairs over the field with 1:2 conversion:
                    if(value) // True
                    {
                        // This switches the field between a pair count and a pole count.
                        // _bIsPolesChecked is updated first, so the field setter called here
                        // sees the new checkbox state. The UInt16 cast is unchecked, so
                        // doubling wraps above 32767: 40000 becomes 14464.
                        RotaryBrushlessPolesField = (UInt16)(RotaryBrushlessPolesField * 2);

                    }
                    else // False
                    {
                        // Integer division, so an odd pole count such as 9 becomes 4.
                        RotaryBrushlessPolesField = (UInt16)(RotaryBrushlessPolesField / 2);
                    }
                }

                _bIsPolesChecked = value;
                OnPropertyChanged("IsPolesChecked");
                OnPropertyChanged("RotaryBrushlessPolesField");
            }
        }

        //############################################

        // LINEAR BRUSHLESS MOTOR

        //############################################

        public Boolean IsLinearBrushless

        {

            get
            {

                if (MotorType.ToString() == "Linear Brushless") _isLinearBrushless = true;

                else _isLinearBrushless = false;



                return _isLinearBrushless;

            }

            set { _isLinearBrushless = value; OnPropertyChanged("IsLinearBrushless"); }

        }



        public Double LinearBrushlessPolePitch

        {

            get { return _linearBrushlessPolePitch; }

            set
            {

                _linearBrushlessPolePitch = value;

                OnPropertyChanged("LinearBrushlessPolePitch");
                if (FieldsChanged != null)
                {
                    FieldsChanged(this, null);
                }
            }

        }



        public Double LinearVoiceCoilStroke

        {

            get { return _linearVoiceCoilStroke; }

            set 
            {

                _linearVoiceCoilStroke = value;

                OnPropertyChanged("LinearVoiceCoilStroke");
                if (FieldsChanged != null)
                {
                    FieldsChanged(this, null);
                }

            }

        }

        /// <summary>
        /// The visibility flags are set by the MotorType setter; each notifies on every assignment,
        /// whether or not the value changes.
        /// </summary>
        public Boolean PeakCurrentVisible

        {

            get { return _peakCurrentVisible; }

            set { _peakCurrentVisible = value; OnPropertyChanged("PeakCurrentVisible"); }

        }


        public Boolean PeakTimeVisible
        {

            get { return _peakTimeVisible; }

            set { _peakTimeVisible = value; OnPropertyChanged("PeakTimeVisible"); }

        }

        public Boolean StrokeVisible

        {

            get { return _strokeVisible; }

            set { _strokeVisible = value; OnPropertyChanged("StrokeVisible"); }

        }



        public Boolean PolePitchVisible

        {

            get { return _polePitchVisible; }

            set { _polePitchVisible = value; OnPropertyChanged("PolePitchVisible"); }

        }

        // Stepper boolean

        public Boolean IsStepper

        {

            get { return _bIsStepper; }

            set { _bIsStepper = value; OnPropertyChanged("IsStepper"); }

        }



        // STEPPER MOTOR TEXT PROPERTIES



        public Double StepperStepsPerRevolution

        {

            get { return _stepperStepsPerRevolution; }

            // Writes the value as text into the shared settings and into the local field, then
            // announces the degrees-per-step text that depends on it.
            set { _motor.StepperStepsPerRevolution = value.ToString(); _stepperStepsPerRevolution = value; OnPropertyChanged("StepperStepsPerRevolution"); OnPropertyChanged("StepperDegreesPerStepValue"); }

        }



        /// <summary>
        /// Divides 360 by the steps per revolution after passing it through its text form, rounds
        /// to two decimals and appends the unit.
        /// </summary>
        public String StepperDegreesPerStepValue
        {
            get
            {
                double deg_rev = 360;
                double result = StepperStepsPerRevolution;
                result = Math.Round(deg_rev / DataConverter.getNumericValueU16(result.ToString()), 2);
                return result.ToString() + "º/step";
            }

        }

        /// <summary>
        /// Written through to the settings object; no change notification is raised here.
        /// </summary>
        public bool UseEnhancedCurrentMode
        {
            get { return _motor.UseEnhancedCurrentMode; }
            set
            {
                _motor.UseEnhancedCurrentMode = value;
            }
        }

        /// <summary>
        /// True only when the chosen microstep setting is not the first one listed and the settings
        /// report that the mode can be configured.
        /// </summary>
        public bool IsUseEnhancedCurrentModeVisible
        {
            get
            {
                return StepperMicrostepBits != StepperMicrostepBitsValues[0] && _motor.CanConfigureEnhancedCurrentMode;
            }
        }


        public String VelocityUnitsTo

        {

            get { return _sVelocityUnitsTo; }

            // Order matters: the speed is converted out of the old unit before the field changes.
            // From c/s the value is already native; from any other unit it is first turned into
            // native units, then into the new unit, and MotorMaxSpeed's setter raises
            // FieldsChanged.
            set
            {
                // Convert MaxSpeed from stored selection to new selection value before refreshing OnPropertyChanged

                Double converted_speed = MotorMaxSpeed; // Previous value will then be converted to the new value and assigned to MotorMaxSpeed.

                if (_sVelocityUnitsTo != "c/s")
                {

                    // If selected unit is not basic 

                    converted_speed = _motionController.UnitsConverter.velocityUserToNative(converted_speed, _sVelocityUnitsTo);
                }


                // Convert back the value to the displayed UNIT:

                MotorMaxSpeed = _motionController.UnitsConverter.velocityNativeToUser(converted_speed, value);


                // Stored only after the conversion, because the step above must still see the old
                // unit.
                _sVelocityUnitsTo = value; OnPropertyChanged("VelocityUnitsTo");

            }

        }

        /// <summary>
        /// Replaced by IsRotary with the units that fit the current kind of motor.
        /// </summary>
        public ObservableCollection<String> VelocityUnitsValues

        {

            get { return _velocityUnitsValues; }

            set { _velocityUnitsValues = value; OnPropertyChanged("VelocityUnitsValues"); }

        }



        // To show in the wizard: PolePitch, Stroke, PairPoles, LinearPolePitch.

        public Boolean IsExtraFieldVisible

        {

            get { return _isExtraFieldVisible; }

            set { _isExtraFieldVisible = value; OnPropertyChanged("IsExtraFieldVisible"); }

        }


        // HELP VIEWHELPERS

        public string MotorTypeHelp

        {

            // Each help property looks up its text by id on every read.
            get { return MCManager.Models.Utils.HelpConverter.Instance.getHelpInformationById("MotorType"); }

        }

        public string ContCurrentHelp

        {

            get { return MCManager.Models.Utils.HelpConverter.Instance.getHelpInformationById("ContCurrent"); }

        }

        public string PeakCurrentHelp

        {

            get { return MCManager.Models.Utils.HelpConverter.Instance.getHelpInformationById("PeakCurrent"); }

        }

        public string PeakTimeHelp

        {

            get { return MCManager.Models.Utils.HelpConverter.Instance.getHelpInformationById("PeakTime"); }

        }

        public string TorqueConstantHelp

        {

            get { return MCManager.Models.Utils.HelpConverter.Instance.getHelpInformationById("TorqueConstant"); }

        }

        public string MaxSpeedHelp

        {

            get { return MCManager.Models.Utils.HelpConverter.Instance.getHelpInformationById("MaxSpeed"); }

        }



        // Filter Controls for MaxCurrent and Save Configuration 
        public double MaxCurrentSupported
        {
            get
            {
                return _maxCurrentSupported;
            }
            set
            {
                _maxCurrentSupported = value;
                OnPropertyChanged("MaxCurrentSupported");
            }
        }

        /// <summary>
        /// The flag is stored before the peak is written, so the MotorPeakCurrent read inside the
        /// assignment already goes through the automatic rule. Turning the flag off keeps the last
        /// derived value, which then stays until edited.
        /// </summary>
        public bool PeakCurrentEnabled
        {
            get
            {
                return _bPeakCurrentEnabled;
            }
            set
            {
                _bPeakCurrentEnabled = value;
                if (value)
                {
                    MotorPeakCurrent = Math.Min(2 * MotorPeakCurrent, PeakCurrentRMS);
                }
                OnPropertyChanged("PeakCurrentEnabled");
            }
        }

        public double PeakCurrentRMS
        {
            get
            {
                return _peakCurrentRMS;
            }
            set
            {
                _peakCurrentRMS = value;
                OnPropertyChanged("PeakCurrentRMS");
            }
        }

        /// <summary>
        /// Chooses the rotary or linear slice from _isRotary, copies it into new collections and
        /// rebuilds the three lists with their no-filter entries first. Selections are reset
        /// through their fields, so filterMotors does not run. Because new instances replace the
        /// old ones, the notifications at the end are needed for bindings to see them.
        /// </summary>
        public void LoadDBMotors()

        {

            if (_isRotary)

            {

                _loadedMotors = new RadObservableCollection<MotorDatabaseEntry>(RotaryMotors);

            }

            else

            {

                _loadedMotors = new RadObservableCollection<MotorDatabaseEntry>(LinearMotors);

            }



            _motorsFiltered = new RadObservableCollection<MotorDatabaseEntry>(_loadedMotors);



            _manufacturers = new ObservableCollection<string>()

            {

                "Generic"

            };

            _series = new ObservableCollection<string>()

            {

                "-"

            };

            _partNumbers = new RadObservableCollection<String>()

            {

                "-"

            };



            
            // Manufacturers and series are added once each, in order of first appearance, and
            // empty series names are left out; every entry adds its part number, so a repeated
            // reference is listed once per entry.
            foreach (MotorDatabaseEntry motor in _motorsFiltered)

            {

                // A manufacturer is skipped when it equals one already listed, Generic included.
                if (!_manufacturers.Contains(motor.manufacturer))

                {

                    _manufacturers.Add(motor.manufacturer);

                }



                if (!_series.Contains(motor.serie) && motor.serie != "")

                {

                    _series.Add(motor.serie);

                }



                _partNumbers.Add(motor.reference);

            }



            _manufacturer = "Generic";

            _serie = "-";

            _partNumber = "-";



            OnPropertyChanged("MotorsFiltered");

            OnPropertyChanged("Manufacturers");

            OnPropertyChanged("Series");

            OnPropertyChanged("PartNumbers");

        }

        /// <summary>
        /// Mode 1, 2 and 3 mean that the change came from Manufacturer, Serie or PartNumber. A null
        /// value leaves every list and selection as it is. The selection fields are read directly,
        /// so all three already hold their current values when this runs.
        /// </summary>
        private void filterMotors(int mode, String value)

        {

            if (value != null)

            {

                ObservableCollection<MotorDatabaseEntry> aux = new ObservableCollection<MotorDatabaseEntry>(_loadedMotors);



                // Changes to both Telerik collections are batched until the loop ends, so bound
                // views are not updated item by item.
                _motorsFiltered.SuspendNotifications();

                _motorsFiltered.Clear();

                // Series gets a new instance while part numbers are cleared in place, so Series
                // has to be announced by name further down for bindings to pick up the new list.
                _series = new ObservableCollection<string>()

                {

                    "-"

                };

                _partNumbers.SuspendNotifications();

                _partNumbers.Clear();

                _partNumbers.Add("-");



                foreach (MotorDatabaseEntry motor in aux)

                {

                    // With a specific manufacturer, entries of that manufacturer are kept, limited
                    // to the chosen series when one is set. With Generic, every loaded part number
                    // is offered and the filtered list stays empty.
                    if (!_manufacturer.Equals("Generic"))

                    {

                        if (motor.manufacturer.Equals(_manufacturer))

                        {

                            // Mode 1 ignores the stored series, since it may belong to the
                            // previous manufacturer; that series is reset to - further down.
                            if (mode == 1 || _serie.Equals("-") || motor.serie.Equals(_serie))

                            {

                                _motorsFiltered.Add(motor);

                                _partNumbers.Add(motor.reference);

                            }



                            // A series is skipped when it equals a name already listed. Empty
                            // names are skipped too.
                            if (!_series.Contains(motor.serie) && motor.serie != "")

                            {

                                _series.Add(motor.serie);

                            }

                        }

                    }

                    else

                    {

                        _partNumbers.Add(motor.reference);

                    }

                }



                _partNumbers.ResumeNotifications();

                _motorsFiltered.ResumeNotifications();



                OnPropertyChanged("Series");



                // Selections are reset through their fields, not their properties, so filterMotors
                // is not entered again. Series[0] and PartNumbers[0] are the - entries added
                // above.
                if (mode != 2)

                {

                    _serie = Series[0];

                    OnPropertyChanged("Manufacturer");

                    OnPropertyChanged("Serie");

                }



                if (mode != 3)

                {

                    _partNumber = PartNumbers[0];

                    OnPropertyChanged("Manufacturer");

                    OnPropertyChanged("PartNumber");

                }

            }
        }

        /// <summary>
        /// Does nothing while the part number is -. Otherwise it takes the first entry with that
        /// reference from the full database and sets the type first, so visibility and units are in
        /// place, then assigns each value through its setter, and each setter raises FieldsChanged.
        /// </summary>
        public void RefreshMotorValues()

        {

            if(!PartNumber.Equals("-"))

            {

                MotorDatabaseEntry selectedMotor = null;



                ObservableCollection<MotorDatabaseEntry> all_motors = new ObservableCollection<MotorDatabaseEntry>(Motors);

                foreach (MotorDatabaseEntry motor in all_motors)

                {

                    if (motor.reference.Equals(PartNumber))

                    {

                        selectedMotor = motor;

                        break;

                    }

                }



                if (selectedMotor != null)

                {



                    // Brushless AC and DC entries map to the same display type; a type outside
                    // these cases, such as squirrel cage induction, leaves MotorType unchanged.
                    switch (selectedMotor.MotorType)

                    {

                        case MCManager.Models.Enums.MotorTypes.RotaryBrushlessAC:
                            MotorType = "Rotary Brushless";
                            break;
                        case MCManager.Models.Enums.MotorTypes.RotaryBrushlessDC:
                            MotorType = "Rotary Brushless";
                            break;
                        case MCManager.Models.Enums.MotorTypes.RotaryBrushedDC:
                            MotorType = "Rotary Brushed";
                            break;
                        case MCManager.Models.Enums.MotorTypes.RotaryVoiceCoil:
                            MotorType = "Rotary Voice Coil";
                            break;
                        case MCManager.Models.Enums.MotorTypes.Stepper:
                            MotorType = "Stepper";
                            break;
                        case MCManager.Models.Enums.MotorTypes.LinearBrushlessAC:
                            MotorType = "Linear Brushless";
                            break;
                        case MCManager.Models.Enums.MotorTypes.LinearBrushlessDC:
                            MotorType = "Linear Brushless";
                            break;
                        case MCManager.Models.Enums.MotorTypes.LinearVoiceCoil:
                            MotorType = "Linear Voice Coil";
                            break;

                    }





                    // Continuous current is set before peak current; when PeakCurrentEnabled is
                    // true, the peak getter then replaces the database peak with the automatic
                    // value.
                    MotorContCurrent = selectedMotor.cont_current; // A

                    MotorPeakCurrent = Convert.ToDouble(selectedMotor.peak_current); // A

                    MotorPeakTime = Convert.ToDouble(selectedMotor.peak_time) / 1000.0; // ms to seconds



                    TorqueConstant = selectedMotor.torque_constant;



                    // Assigned as the database gives it, without passing through UnitsConverter.
                    MotorMaxSpeed = Convert.ToDouble(selectedMotor.max_speed);



                    // Pairs are set first, then the field. With poles checked, 4 pairs give a
                    // field of 8, and its setter recomputes 8 / 2 = 4 pairs, so both agree. The
                    // product is computed as an int before the cast.
                    RotaryBrushlessPairPoles = Convert.ToUInt16(selectedMotor.pair_poles);

                    RotaryBrushlessPolesField = (UInt16)(Convert.ToUInt16(selectedMotor.pair_poles) * (IsPolesChecked ? 2 : 1));

                }

            }

        }
    }
}
