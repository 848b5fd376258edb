/*
 * Keeps the user's chosen position, velocity, acceleration, force and torque units for binding,
 * together with the list of choices for each, and converts between unit strings and the numeric
 * codes of USER_UNITS_VALUES. createAvailableValues fills the choice lists first, and the default
 * constructor then takes the first entry of each list as the current unit, so the order of those
 * two steps matters. getUnitsFromValue masks a device value and maps it to a string, and
 * getValueFromUnits maps a string back to hex text; both return null for anything they do not
 * know. The remaining helpers classify a unit string as integer velocity, linear or rotary.
 */
using System;
using System.Linq;
using Telerik.Windows.Controls;
using System.Text.RegularExpressions;
using System.Windows;
using System.Collections.ObjectModel;
using COMMNETAPINET;

using CONTLIBNETAPINET;

namespace MCManager.Models
{
    public class SettingsUnits: ViewModelBase
    {
        /// <summary>
        /// These are the current selections. Their setters accept any string, including one that is
        /// not in the matching choice list.
        /// </summary>
        string _positionUnit;
        string _velocityUnit;
        string _accelerationUnit;
        string _forceUnit;
        string _torqueUnit;

        /// <summary>
        /// The choice lists are rebuilt by every constructor, and the order of each list decides
        /// the default selection.
        /// </summary>
        ObservableCollection<String> _positionUnitValues;
        ObservableCollection<String> _velocityUnitValues;
        ObservableCollection<String> _accelerationUnitValues;
        ObservableCollection<String> _forceUnitValues;
        ObservableCollection<String> _torqueUnitValues;

        /// <summary>
        /// These back IsLinear and IsRotary. Both start Collapsed, and no code here changes them
        /// when the chosen units change.
        /// </summary>
        Visibility _isLinear;
        Visibility _isRotary;
        /// <summary>
        /// Two independent flags; the class never combines them, so what each means is decided by
        /// the code that sets them.
        /// </summary>
        bool _isEnabled;
        bool _userDisabled;


        #region Constructors
        /// <summary>
        /// The defaults are the first list entries: "c", "c/s", "c/s2", "mN" and "mNm". Reordering
        /// createAvailableValues changes these defaults.
        /// </summary>
        public SettingsUnits()
        {
      
            createAvailableValues();
            _isLinear = Visibility.Collapsed ;
            _isRotary = Visibility.Collapsed;
            // ElementAt(0) would throw on an empty list, but createAvailableValues has just put at
            // least one entry in each list.
            _positionUnit =     _positionUnitValues.ElementAt(0);
            _velocityUnit =     _velocityUnitValues.ElementAt(0);
            _accelerationUnit = _accelerationUnitValues.ElementAt(0);
            _forceUnit =        _forceUnitValues.ElementAt(0);
            _torqueUnit =       _torqueUnitValues.ElementAt(0);
            _isEnabled = true;
            _userDisabled = false;
        }
        /// <summary>
        /// Builds fresh choice lists instead of taking the source's, so the copy and the original
        /// can change their lists independently. A list the source replaced through a setter is not
        /// carried over; only selections and flags are copied. A null argument throws
        /// NullReferenceException on the first field read.
        /// </summary>
        public SettingsUnits(SettingsUnits settings)
        {
            createAvailableValues();
       
            _isLinear = settings._isLinear ;
            _isRotary = settings._isRotary ;
            _positionUnit =     settings._positionUnit     ;
            _velocityUnit =     settings._velocityUnit    ;
            _accelerationUnit = settings._accelerationUnit ;
            _forceUnit =        settings._forceUnit       ;
            _torqueUnit    =    settings._torqueUnit     ;
            _isEnabled = settings._isEnabled;
            _userDisabled = settings._userDisabled;
        }
        #endregion

        #region Properties

        public string PositionUnit
        {
            set{_positionUnit=value;
            OnPropertyChanged("PositionUnit");}
            get{return _positionUnit;}
        }
        public ObservableCollection<String> PositionUnitValues
        {
            
            // Replacing a list raises a change for the list property only. The selected unit stays
            // as it was, even if the new list does not contain it.
            set{ _positionUnitValues=value; OnPropertyChanged("PositionUnitValues");}
            get
            {
                return _positionUnitValues;
            }
        }

        public string VelocityUnit
        {
            set{_velocityUnit=value;
            OnPropertyChanged("VelocityUnit");}
            get{return _velocityUnit;}
        }
        public ObservableCollection<String> VelocityUnitValues
        {
            
            set{ _velocityUnitValues=value; OnPropertyChanged("VelocityUnitValues");}
            get
            {
                return _velocityUnitValues;
            }
        }

        public string AccelerationUnit
        {
            set{_accelerationUnit=value;
            OnPropertyChanged("AccelerationUnit");}
            get{return _accelerationUnit;}
        }
        public ObservableCollection<String> AccelerationUnitValues
        {
            set{ _accelerationUnitValues=value; OnPropertyChanged("AccelerationUnitValues");}
            get 
            {
                return _accelerationUnitValues;
            }
        }

        public string LinearForceUnit
        {
            set{_forceUnit=value;
            OnPropertyChanged("LinearForceUnit");}
            get{return _forceUnit;}
        }
        public ObservableCollection<String> LinearForceUnitValues
        {
            set { _forceUnitValues = value; OnPropertyChanged("LinearForceUnitValues"); }
            get 
            {
                return _forceUnitValues;
            }
        }

        public string RotaryTorqueUnit
        {
            set{_torqueUnit=value;
            OnPropertyChanged("RotaryTorqueUnit");}
            get{return _torqueUnit;}
        }
        public ObservableCollection<String> RotaryTorqueUnitValues
        {
            set{ _torqueUnitValues=value; OnPropertyChanged("RotaryTorqueUnitValues");}
            get
            {
                return _torqueUnitValues;
            }
        }



        public Visibility IsLinear
        {
            get{return _isLinear;}
            set {_isLinear=value;OnPropertyChanged("IsLinear");}
        }
        public Visibility IsRotary
        {
            get{return _isRotary;}
            set {_isRotary=value; OnPropertyChanged("IsRotary");}
        }
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { _isEnabled = value; OnPropertyChanged("IsEnabled"); }
        }

        public bool UserDisabled
        {
            get { return _userDisabled; }
            set { _userDisabled = value; OnPropertyChanged("UserDisabled"); }
        }




      
        #endregion

  

        #region Public functions
        /// <summary>
        /// For example, 0x00AB12CD becomes 0x00AB1200 before lookup. Because of the mask, only unit
        /// codes whose lowest byte is zero can ever match, and a value that matches nothing returns
        /// null.
        /// </summary>
        public string getUnitsFromValue(uint value)
        {
            //Firstly, delete unit depth
            value &=0xFFFFFF00;
            return getUnitsStringFromValue(value);
        }
        /// <summary>
        /// The result is "0x" followed by the code in upper-case hex with no padding; for example,
        /// a code of 6656 gives "0x1A00". It is text, so a caller that wants to pass it back to
        /// getUnitsFromValue must parse it first.
        /// </summary>
        public string getValueFromUnits(string units)
        {
           return getValueStringFromUnitsString(units);

        }
        /// <summary>
        /// Only the five listed units return false. "c/s", null and any unknown string reach the
        /// default and return true, so an unset or mistyped unit is treated as integer.
        /// </summary>
        public bool IsIntegerVelocity()
        {
            switch(_velocityUnit)
            {
                case "rpm":
                case "rad/s":
                case "º/s":
                case "mm/s":
                case "um/s":
                    return false;
                case "c/s":
                default:
                    return true;
            }
        }
        /// <summary>
        /// The count units "c", "c/s" and "c/s2" pass both this check and isRotaryUnits, so the two
        /// checks do not split units into separate groups. Revolution, radian, degree and rpm units
        /// are not linear here.
        /// </summary>
        public bool isLinearUnits(string units)
        {
            switch(units)
            {
                case "c":
                case "mm":
                case "um":
                case "c/s":
                case "mm/s":
                case "um/s":
                case "c/s2":
                case "mm/s2":
                case "um/s2":
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// The millimetre and micrometre units return false here and "rpm/s" returns true. Any
        /// other string, including null, returns false.
        /// </summary>
        public bool isRotaryUnits(string units)
        {
            switch (units)
            {
                case "c":
                case "rev":
                case "rad":
                case "º":
                case "c/s":
                case "rpm":
                case "rad/s":
                case "º/s":
                case "c/s2":           
                case "rev/s2":
                case "rad/s2":
                case "º/s2":
                case "rpm/s":
                    return true;
                default:
                    return false;
            } 
        }
        
        #endregion

        #region Private functions
        /// <summary>
        /// This must run before any list is read, because the default constructor reads element 0
        /// of each. Every call replaces all five lists with new ones.
        /// </summary>
        private  void createAvailableValues()
        {
       

            _positionUnitValues = new ObservableCollection<String>();
            _positionUnitValues.Add(@"c");
            _positionUnitValues.Add(@"mm");
            _positionUnitValues.Add(@"um");
            _positionUnitValues.Add(@"rev");
            _positionUnitValues.Add(@"rad");
            _positionUnitValues.Add(@"º");

            _velocityUnitValues = new ObservableCollection<String>();
            _velocityUnitValues.Add(@"c/s");
            _velocityUnitValues.Add(@"mm/s");
            _velocityUnitValues.Add(@"um/s");
            _velocityUnitValues.Add(@"rpm");
            _velocityUnitValues.Add(@"rad/s");
            _velocityUnitValues.Add(@"º/s");

            _accelerationUnitValues = new ObservableCollection<String>();
            _accelerationUnitValues.Add(@"c/s2");
            _accelerationUnitValues.Add(@"mm/s2");
            _accelerationUnitValues.Add(@"um/s2");
            _accelerationUnitValues.Add(@"rev/s2");
            _accelerationUnitValues.Add(@"rad/s2");
            _accelerationUnitValues.Add(@"º/s2");
            _accelerationUnitValues.Add(@"rpm/s");

            
            _forceUnitValues = new ObservableCollection<String>();
            _forceUnitValues.Add(@"mN");
            _forceUnitValues.Add(Regex.Unescape(@"\u2030 cont force"));

            _torqueUnitValues = new ObservableCollection<String>();
            _torqueUnitValues.Add(@"mNm");
            _torqueUnitValues.Add(Regex.Unescape(@"\u2030 rated torque"));
        }
        /// <summary>
        /// Compares the already masked value exactly against each USER_UNITS_VALUES code cast to
        /// uint. Any other value, including one that still has low bits set, returns null.
        /// </summary>
        private string getUnitsStringFromValue(uint value)
        {
            switch (value)
            {
                case (uint)USER_UNITS_VALUES.UNIT_POSITION_COUNTS  :
                    return "c";
                case (uint)USER_UNITS_VALUES.UNIT_POSITION_MM      :
                    return "mm";
                case (uint)USER_UNITS_VALUES.UNIT_POSITION_UM      :
                    return "um";
                case (uint)USER_UNITS_VALUES.UNIT_POSITION_REV     :
                    return "rev";
                case (uint)USER_UNITS_VALUES.UNIT_POSITION_RADIANS :
                    return "rad";
                case (uint)USER_UNITS_VALUES.UNIT_POSITION_DEGREES :
                    return "º";
                case (uint)USER_UNITS_VALUES.UNIT_VELOCITY_COUNTS  :
                    return "c/s";
                case (uint)USER_UNITS_VALUES.UNIT_VELOCITY_MM      :
                    return "mm/s";
                case (uint)USER_UNITS_VALUES.UNIT_VELOCITY_UM      :
                    return "um/s";
                case (uint)USER_UNITS_VALUES.UNIT_VELOCITY_RPM     :
                    return "rpm";
                case (uint)USER_UNITS_VALUES.UNIT_VELOCITY_RADS    :
                    return "rad/s";
                case (uint)USER_UNITS_VALUES.UNIT_VELOCITY_DEGS    :
                    return "º/s";
                case (uint)USER_UNITS_VALUES.UNIT_ACCEL_COUNTS     :
                    return "c/s2";
                case (uint)USER_UNITS_VALUES.UNIT_ACCEL_MM         :
                    return "mm/s2";
                case (uint)USER_UNITS_VALUES.UNIT_ACCEL_UM         :
                    return "um/s2";
                case (uint)USER_UNITS_VALUES.UNIT_ACCEL_REVS2      :
                    return "rev/s2";
                case (uint)USER_UNITS_VALUES.UNIT_ACCEL_RADS2      :
                    return "rad/s2";
                case (uint)USER_UNITS_VALUES.UNIT_ACCEL_DEGS2      :
                    return "º/s2";
                case (uint)USER_UNITS_VALUES.UNIT_ACCEL_RPMS       :
                    return "rpm/s";
                default:
                    return null;
            }       
        }
        /// <summary>
        /// This is the inverse of getUnitsStringFromValue over the same nineteen strings. Matching
        /// is exact and case-sensitive, so "MM" or " mm" returns null, as do force and torque
        /// strings such as "mN".
        /// </summary>
        private string getValueStringFromUnitsString(string units)
        {
            switch(units)
            {
                case "c"    :
                    return "0x" + ((UInt32)USER_UNITS_VALUES.UNIT_POSITION_COUNTS).ToString("X");
                case "mm"   :
                    return "0x" + ((UInt32)USER_UNITS_VALUES.UNIT_POSITION_MM).ToString("X");
                case "um"   :
                    return "0x" + ((UInt32)USER_UNITS_VALUES.UNIT_POSITION_UM).ToString("X");
                case "rev"  :
                    return "0x" + ((UInt32)USER_UNITS_VALUES.UNIT_POSITION_REV).ToString("X");
		        case "rad"  :
                    return "0x" + ((UInt32)USER_UNITS_VALUES.UNIT_POSITION_RADIANS).ToString("X");
                case "º"    :
                    return "0x" + ((UInt32)USER_UNITS_VALUES.UNIT_POSITION_DEGREES).ToString("X");
                case "c/s"  :
                    return "0x" + ((UInt32)USER_UNITS_VALUES.UNIT_VELOCITY_COUNTS).ToString("X"); 
                case "mm/s" :
                    return "0x" + ((UInt32)USER_UNITS_VALUES.UNIT_VELOCITY_MM).ToString("X");
                case "um/s" :
                    return "0x" + ((UInt32)USER_UNITS_VALUES.UNIT_VELOCITY_UM).ToString("X"); 
                case "rpm"  :
                    return "0x" + ((UInt32)USER_UNITS_VALUES.UNIT_VELOCITY_RPM).ToString("X");
                case "rad/s":
                    return "0x" + ((UInt32)USER_UNITS_VALUES.UNIT_VELOCITY_RADS).ToString("X"); 
                case "º/s"  :
                    return "0x" + ((UInt32)USER_UNITS_VALUES.UNIT_VELOCITY_DEGS).ToString("X"); 
                case "c/s2" :
                    return "0x" + ((UInt32)USER_UNITS_VALUES.UNIT_ACCEL_COUNTS).ToString("X");
                case "mm/s2":
                    return "0x" + ((UInt32)USER_UNITS_VALUES.UNIT_ACCEL_MM).ToString("X");
                case "um/s2":
                    return "0x" + ((UInt32)USER_UNITS_VALUES.UNIT_ACCEL_UM).ToString("X"); 
                case "rev/s2": 
                    return "0x" + ((UInt32)USER_UNITS_VALUES.UNIT_ACCEL_REVS2).ToString("X"); 
                case "rad/s2":
                    return "0x" + ((UInt32)USER_UNITS_VALUES.UNIT_ACCEL_RADS2).ToString("X"); 
                case "º/s2" :
                    return "0x" + ((UInt32)USER_UNITS_VALUES.UNIT_ACCEL_DEGS2).ToString("X"); 
                case "rpm/s":
                    return "0x" + ((UInt32)USER_UNITS_VALUES.UNIT_ACCEL_RPMS).ToString("X"); 
                default:
                    return null;
            }
        }
        #endregion
    }

}
