/*
 * Holds one motion controller's motion settings as a bindable view model: operation mode, system
 * polarity, buffer organization, and the interpolation time period with its power-of-ten index. It
 * also converts these settings to and from raw device values. At construction the selectable
 * operation modes come from the drive modes the connected node reports. If that lookup fails,
 * every drive mode is offered instead, and the first entry of each list becomes the current value.
 * Choosing a cyclic or interpolated mode rebuilds the interpolation index list from the owner's
 * current-loop or position-loop frequency, then asks the owner to refresh tree visibility and its
 * warnings. Every property notification also refreshes the owner's not-sync image for the Motion
 * category.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;
using MCLIB_NET;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;
using System.Xml.Schema;
using Telerik.Windows.Controls;

namespace MCManager.Models
{
    public class SettingsMotion : ViewModelBase
    {
        /// <summary>
        /// Display names offered in SystemPolarityValues and matched exactly by
        /// getValueFromPolarity.
        /// </summary>
        private const string sCPolarityNormal = "Normal";
        private const string sCPolarityReversed = "Reversed";
        /// <summary>
        /// Lower bound returned for the period whenever the selected index is not the last one, and
        /// the starting value of the tighter bound below.
        /// </summary>
        private const byte DEFAULT_MINIMUM_INTERPOLATION_TIME_PERIOD_VALUE = 1;
        private const int ITEM_NOT_FOUND = -1;

        private Enums.OperationMode _sOperationMode;
        private string _sSystemPolarity;
        private ObservableCollection<string> _systemPolarityValues;
        private byte _iInterpolationPeriod;
        /// <summary>
        /// Descending powers of ten with 1 at entry 0, holding only 1 until a cyclic mode is
        /// chosen.
        /// </summary>
        private ObservableCollection<decimal> _interpolationPeriodIndexes;
        private decimal _interpolationPeriodIndex;
        private Enums.BufferOrganization _bufferOrganization;
        private ObservableCollection<Enums.OperationMode> _operationModeValues;
        private MotionController _ownerMotionController;

        /// <summary>
        /// Smallest period allowed while the last (smallest) index is selected. It starts at 1 and
        /// is recomputed from the loop frequency by UpdateInterpolationPeriodIndexes, e.g. 4 for a
        /// 3000 Hz loop.
        /// </summary>
        private byte _minimumInterpolationTimePeriodWhenIndexIsTheLowest;

        #region Builder
        /// <summary>
        /// The owner must be stored before createAvailableValues, which reads its online info.
        /// Fields are assigned directly rather than through the properties, so no notifications or
        /// owner refreshes run here, and the change handler is attached last. ElementAt(0) needs
        /// each list to hold at least one entry and throws on an empty operation-mode list.
        /// </summary>
        public SettingsMotion(MotionController motionController)
        {
            _ownerMotionController = motionController;
            _minimumInterpolationTimePeriodWhenIndexIsTheLowest = DEFAULT_MINIMUM_INTERPOLATION_TIME_PERIOD_VALUE;
            createAvailableValues();
            // The default mode is whichever supported mode comes first in EDriveModesManaged
            // declaration order.
            _sOperationMode = _operationModeValues.ElementAt(0);
            _sSystemPolarity = _systemPolarityValues.ElementAt(0);
            _interpolationPeriodIndex = _interpolationPeriodIndexes.ElementAt(0);
            _bufferOrganization = Enums.BufferOrganization.FIFO;
            this.PropertyChanged += new PropertyChangedEventHandler(SettingsProfiler_PropertyChanged);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Any assignment, even of the current mode, runs the owner refreshes and announces
        /// OperationMode last. For CyclicSyncPosition, CyclicSyncVelocity, CyclicSyncTorque and
        /// InterpolatedPosition the index list is rebuilt first and the dependent interpolation
        /// names are raised so bindings re-read them. Other modes leave the list and the selected
        /// index as they were.
        /// </summary>
        public Enums.OperationMode OperationMode
        {
            get { return _sOperationMode; }
            set
            {
                _sOperationMode = value;
                if (IsCyclicMode(_sOperationMode))
                {
                    UpdateInterpolationPeriodIndexes();
                    OnPropertyChanged("InterpolationPeriodIndexes");
                    OnPropertyChanged("InterpolationPeriodIndex");
                    OnPropertyChanged("MaximumInterpolationTimePeriodValue");
                    OnPropertyChanged("InterpolationPeriodIndexColor");
                    OnPropertyChanged("InterpolationPeriodColor");
                }
                // These run after the new mode is stored, so any of them that reads OperationMode
                // sees the new value.
                _ownerMotionController.setTreeNodesVisibility();
                _ownerMotionController.UpdateTargetsSourceWarnings();
                _ownerMotionController.UpdateMotionSettingsWarnings();
                _ownerMotionController.UpdateProfilerSettingsWarnings();
                OnPropertyChanged("OperationMode");
            }
        }
        public string SystemPolarity
        {
            get { return _sSystemPolarity; }
            set
            {
                _sSystemPolarity = value;
                OnPropertyChanged("SystemPolarity");
            }
        }

        public ObservableCollection<string> SystemPolarityValues
        {
            get { return _systemPolarityValues; }
            set
            {
                _systemPolarityValues = value;
                OnPropertyChanged("SystemPolarityValues");
            }
        }
        public byte InterpolationPeriod
        {
            get { return _iInterpolationPeriod; }
            set
            {
                _iInterpolationPeriod = value;
                OnPropertyChanged("InterpolationPeriod");
                OnPropertyChanged("InterpolationPeriodColor");
            }
        }

        /// <summary>
        /// Replacing the whole collection re-announces the minimum too, since the minimum depends
        /// on which entry is last.
        /// </summary>
        public ObservableCollection<decimal> InterpolationPeriodIndexes
        {
            get { return _interpolationPeriodIndexes; }
            set
            {
                _interpolationPeriodIndexes = value;
                OnPropertyChanged("InterpolationPeriodIndexes");
                OnPropertyChanged("MinimumInterpolationTimePeriodValue");
                OnPropertyChanged("InterpolationPeriod");
                OnPropertyChanged("InterpolationPeriodColor");
            }
        }

        /// <summary>
        /// Changing the index re-announces MinimumInterpolationTimePeriodValue, so a binding
        /// reading it can push InterpolationPeriod up to the bound.
        /// </summary>
        public decimal InterpolationPeriodIndex
        {
            get { return _interpolationPeriodIndex; }
            set
            {
                _interpolationPeriodIndex = value;
                OnPropertyChanged("InterpolationPeriodIndex");
                OnPropertyChanged("InterpolationPeriodIndexColor");
                OnPropertyChanged("MinimumInterpolationTimePeriodValue");
                OnPropertyChanged("InterpolationPeriod");
                OnPropertyChanged("InterpolationPeriodColor");
            }
        }
        public Enums.BufferOrganization BufferOrganization
        {
            get { return _bufferOrganization; }
            set
            {
                _bufferOrganization = value;
                OnPropertyChanged("BufferOrganization");
            }
        }

        /// <summary>
        /// The setter stores without any notification; the constructor fills the list once through
        /// the field.
        /// </summary>
        public ObservableCollection<Enums.OperationMode> OperationModeValues
        {
            get { return _operationModeValues; }
            set { _operationModeValues = value; }
        }
        
        /// <summary>
        /// Returns the tighter bound only when the selected index equals the last entry, which
        /// UpdateInterpolationPeriodIndexes makes the smallest power of ten; otherwise, including
        /// on an empty list, it returns 1. Reading has a side effect: a period below the bound is
        /// raised to it through the InterpolationPeriod setter, firing its notifications. Example:
        /// with bound 4 and the last index selected, a period of 2 becomes 4 and 4 is returned.
        /// </summary>
        public byte MinimumInterpolationTimePeriodValue
        {
            get
            {
                if (InterpolationPeriodIndexes.Count > 0 && InterpolationPeriodIndex == InterpolationPeriodIndexes.ElementAt(InterpolationPeriodIndexes.Count - 1))
                {
                    if (InterpolationPeriod < _minimumInterpolationTimePeriodWhenIndexIsTheLowest)
                    {
                        InterpolationPeriod = _minimumInterpolationTimePeriodWhenIndexIsTheLowest;
                    }
                    return _minimumInterpolationTimePeriodWhenIndexIsTheLowest;
                }
                return DEFAULT_MINIMUM_INTERPOLATION_TIME_PERIOD_VALUE;
            }
        }

        /// <summary>
        /// Unlike the static IsCyclicOperationMode, this includes InterpolatedPosition, matching
        /// the private IsCyclicMode used by the OperationMode setter.
        /// </summary>
        public bool CanConfigureCyclicSettings
        {
            get
            {
                return (OperationMode == Enums.OperationMode.CyclicSyncPosition || OperationMode == Enums.OperationMode.CyclicSyncVelocity || OperationMode == Enums.OperationMode.CyclicSyncTorque || OperationMode == Enums.OperationMode.InterpolatedPosition);
            }
        }
        public bool CanConfigureInterpolatedPositionSettings
        {
            get
            {
                return (OperationMode == Enums.OperationMode.InterpolatedPosition);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Plain cast with no range check, so any sbyte yields an enum value, whether or not it is
        /// a defined member.
        /// </summary>
        public static Enums.OperationMode getOpModeFromValue(sbyte i8Value)
        {
            return (Enums.OperationMode)i8Value;
        }

        public static sbyte getValueFromOpMode(Enums.OperationMode operationMode)
        {
            return (sbyte)operationMode;
        }

        /// <summary>
        /// Zero reads as Normal; every nonzero value, not only 0xff, reads as Reversed.
        /// </summary>
        public static String getPolarityFromValue(uint u32Value)
        {
            if (u32Value == 0)
            {
                return sCPolarityNormal;
            }
            else
            {
                return sCPolarityReversed;
            }
        }

        /// <summary>
        /// Turns a polarity name into register text. The comparison is exact and case-sensitive, so
        /// any other string, including null, throws.
        /// </summary>
        public static String getValueFromPolarity(String sPolarity)
        {
            if (sPolarity == sCPolarityNormal)
            {
                return "0x00";
            }
            else if (sPolarity == sCPolarityReversed)
            {
                return "0xff";
            }
            else
            {
                throw new Exception("MotionSettingsViewModel.getValueFromSystemPolarity: System polarity value is invalid (" + sPolarity + ")");
            }
        }
        /// <summary>
        /// Turns a signed exponent into an index, e.g. -3 gives 0.001. The value is computed
        /// through double and normalized to drop trailing zeros.
        /// </summary>
        public static decimal GetInterpolationTimeIndexFromValue(sbyte i8IndexValue)
        {
            return Normalize((decimal)Math.Pow(10, i8IndexValue));
        }
        /// <summary>
        /// The base-10 logarithm is cast to sbyte, which truncates toward zero; 0.01 gives -2.
        /// </summary>
        public static sbyte GetValueFromInterpolationTimeIndex(decimal interpolationTimeIndex)
        {
            return (sbyte)Math.Log10((double)interpolationTimeIndex);
        }

        public static bool IsTorqueOperationMode(Enums.OperationMode operationMode)
        {
            switch (operationMode)
            {
                case Enums.OperationMode.CyclicSyncTorque:
                case Enums.OperationMode.ProfileTorque:
                    return true;
                default:
                    return false;
            }
        }
        public static bool IsVelocityOperationMode(Enums.OperationMode operationMode)
        {
            switch (operationMode)
            {
                case Enums.OperationMode.ProfileVelocity:
                case Enums.OperationMode.CyclicSyncVelocity:
                    return true;
                default:
                    return false;
            }
        }
        public static bool IsPositionOperationMode(Enums.OperationMode operationMode)
        {
            switch (operationMode)
            {
                case Enums.OperationMode.InterpolatedPosition:
                case Enums.OperationMode.CyclicSyncPosition:
                case Enums.OperationMode.ProfilePosition:
                    return true;
                default:
                    return false;
            }
        }
        public static bool IsProfilerOperationMode(Enums.OperationMode operationMode)
        {
            switch (operationMode)
            {
                case Enums.OperationMode.ProfilePosition:
                case Enums.OperationMode.ProfileVelocity:
                case Enums.OperationMode.ProfileTorque:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Narrower than IsCyclicMode because InterpolatedPosition is excluded. Among these five
        /// classifiers, InterpolatedPosition counts only as position, and Homing, OpenLoopScalar
        /// and OpenLoopVector fall in none.
        /// </summary>
        public static bool IsCyclicOperationMode(Enums.OperationMode operationMode)
        {
            switch (operationMode)
            {
                case Enums.OperationMode.CyclicSyncTorque:
                case Enums.OperationMode.CyclicSyncVelocity:
                case Enums.OperationMode.CyclicSyncPosition:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Reads the mode from the owner's ConfigHelper.MotionSettings, not from a passed-in
        /// instance. Velocity modes get the velocity unit and torque modes the torque unit; every
        /// other mode, including homing and open-loop ones, falls back to the position unit.
        /// </summary>
        public static string GetMotionUnits(MotionController motionController)
        {
            string motionUnits = string.Empty;
            switch (motionController.ConfigHelper.MotionSettings.OperationMode)
            {
                case Enums.OperationMode.ProfileVelocity:
                case Enums.OperationMode.CyclicSyncVelocity:
                    motionUnits = motionController.UnitsConverter.VelocityUnit;
                    break;
                case Enums.OperationMode.ProfileTorque:
                case Enums.OperationMode.CyclicSyncTorque:
                    motionUnits = UnitsConverter.GetTorqueUnits(motionController);
                    break;
                default:
                    motionUnits = motionController.UnitsConverter.PositionUnit;
                    break;
            }
            return motionUnits;
        }
        /// <summary>
        /// Fires for every name raised by this object, so one OperationMode change can run the
        /// Motion category refresh several times.
        /// </summary>
        private void SettingsProfiler_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CategoryHelper.UpdateNodeNotSyncImageVisibilityFromCategory(Category.Motion, _ownerMotionController);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// The drive-mode lookup walks the first channel of the online device to this node's entry.
        /// Any exception along that chain is swallowed and treated like a null result, and both
        /// cases offer every EDriveModesManaged value.
        /// </summary>
        private void createAvailableValues()
        {
            _operationModeValues = new ObservableCollection<Enums.OperationMode>();
            List<EDriveModesManaged> supportedDriveModes;
            try
            {
                supportedDriveModes = _ownerMotionController.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(_ownerMotionController.OnlineInfo.NodeID).DriveCapabilities.SupportedDriveModes;
            }
            catch
            {
                supportedDriveModes = null;
            }

            if (supportedDriveModes == null) //If it's not a controller we add all
            {
                supportedDriveModes = new List<EDriveModesManaged>();
                foreach (EDriveModesManaged operationMode in Enum.GetValues(typeof(EDriveModesManaged)))
                {
                    supportedDriveModes.Add(operationMode);
                }
            }

            // Iterating the enum rather than the device list fixes the order to declaration order;
            // drive-mode values without a case below are left out.
            foreach (EDriveModesManaged operationMode in Enum.GetValues(typeof(EDriveModesManaged)))
            {
                if (supportedDriveModes.Contains(operationMode))
                {
                    switch (operationMode)
                    {
                        case EDriveModesManaged.CYCLIC_SYNC_POSITION:
                            _operationModeValues.Add(Enums.OperationMode.CyclicSyncPosition);
                            break;
                        case EDriveModesManaged.CYCLIC_SYNC_TORQUE:
                            _operationModeValues.Add(Enums.OperationMode.CyclicSyncTorque);
                            break;
                        case EDriveModesManaged.CYCLIC_SYNC_VELOCITY:
                            _operationModeValues.Add(Enums.OperationMode.CyclicSyncVelocity);
                            break;
                        case EDriveModesManaged.HOMING:
                            _operationModeValues.Add(Enums.OperationMode.Homing);
                            break;
                        case EDriveModesManaged.INTERPOLATED_POSITION:
                            _operationModeValues.Add(Enums.OperationMode.InterpolatedPosition);
                            break;
                        case EDriveModesManaged.OPEN_LOOP_SCALAR:
                            _operationModeValues.Add(Enums.OperationMode.OpenLoopScalar);
                            break;
                        case EDriveModesManaged.OPEN_LOOP_VECTOR:
                            _operationModeValues.Add(Enums.OperationMode.OpenLoopVector);
                            break;
                        case EDriveModesManaged.PROFILE_POSITION:
                            _operationModeValues.Add(Enums.OperationMode.ProfilePosition);
                            break;
                        case EDriveModesManaged.PROFILE_TORQUE:
                            _operationModeValues.Add(Enums.OperationMode.ProfileTorque);
                            break;
                        case EDriveModesManaged.PROFILE_VELOCITY:
                            _operationModeValues.Add(Enums.OperationMode.ProfileVelocity);
                            break;
                    }
                }
            }
            _systemPolarityValues = new ObservableCollection<string>();
            _systemPolarityValues.Add(sCPolarityNormal);
            _systemPolarityValues.Add(sCPolarityReversed);
            _interpolationPeriodIndexes = new ObservableCollection<decimal>();
            _interpolationPeriodIndexes.Add(1);
        }

        /// <summary>
        /// Also true for InterpolatedPosition, so that mode rebuilds the index list as well.
        /// </summary>
        private bool IsCyclicMode(Enums.OperationMode operationMode)
        {
            return (operationMode == Enums.OperationMode.CyclicSyncPosition || operationMode == Enums.OperationMode.CyclicSyncVelocity || operationMode == Enums.OperationMode.CyclicSyncTorque || operationMode == Enums.OperationMode.InterpolatedPosition);
        }

        /// <summary>
        /// Rebuilds the list as descending powers of ten from 1 down to one loop period, measured
        /// against the period scaled into [1, 10). CyclicSyncTorque uses the current-loop frequency
        /// and every other mode the position-loop frequency. At 1000 Hz the loop collects 0.001,
        /// 0.01 and 0.1 and stops at 1.0, giving bound 1 and list 1, 0.1, 0.01, 0.001. At 3000 Hz
        /// it ends near 3.33, giving bound 4 and about 1, 0.1, 0.01, 0.001, 0.0001, since 1/3000 is
        /// not exact in decimal.
        /// </summary>
        private void UpdateInterpolationPeriodIndexes()
        {
            double loopFrecuency;
            if (OperationMode == Enums.OperationMode.CyclicSyncTorque)
            {
                loopFrecuency = _ownerMotionController.ConfigHelper.CurrentLoopSettings.CurrentLoopFrecuency;
            }
            else
            {
                loopFrecuency = _ownerMotionController.ConfigHelper.PositionLoopSettings.PositionLoopFrecuency;
            }

            // The collection is cleared and refilled in place, so its own change events reach
            // bindings; the property setter does not run.
            _interpolationPeriodIndexes.Clear();
            byte interpolationPeriodIndexes = 0;
            // A zero frequency makes this decimal division throw.
            decimal iterator = 1.0m / (decimal)loopFrecuency;
            List<decimal> availableIndexes = new List<decimal>();
            // The do-while adds at least one value even when the loop period is already 1 or
            // longer.
            do
            {
                availableIndexes.Add(Normalize(iterator));
                interpolationPeriodIndexes++;
                iterator *= 10;
            } while (iterator < 1);

            // For frequencies above 1 Hz the iterator ends in [1, 10), so the byte cast fits. The
            // value is rounded up, e.g. 3.33 gives 4.
            _minimumInterpolationTimePeriodWhenIndexIsTheLowest = (byte)Math.Ceiling(Normalize(iterator));
            // Entry 0 is always 1, the top of the scale and the fallback index below.
            _interpolationPeriodIndexes.Add(Normalize(iterator / iterator)); //1
            foreach (decimal value in availableIndexes.AsEnumerable().Reverse())
            {
                _interpolationPeriodIndexes.Add(Normalize(value / iterator));
                // Reassigning an equal index re-runs its setter, so its notifications fire against
                // the new list.
                if (InterpolationPeriodIndex == _interpolationPeriodIndexes.ElementAt(_interpolationPeriodIndexes.Count - 1))
                {
                    InterpolationPeriodIndex = _interpolationPeriodIndexes.ElementAt(_interpolationPeriodIndexes.Count - 1);
                }
            }
            // A selection missing from the rebuilt list, e.g. 0.0001 after moving from a 3000 Hz
            // to a 1000 Hz loop, is reset to 1.
            if (_interpolationPeriodIndexes.IndexOf(InterpolationPeriodIndex) == ITEM_NOT_FOUND)
            {
                InterpolationPeriodIndex = _interpolationPeriodIndexes.ElementAt(0);
            }
        }

        /// <summary>
        /// Dividing by 1 written with 28 decimal places strips trailing zeros from the decimal's
        /// scale, e.g. 1.000 becomes 1 and 0.0010 becomes 0.001. The numeric value and decimal
        /// equality are unchanged.
        /// </summary>
        private static decimal Normalize(decimal value)
        {
            return value / 1.0000000000000000000000000000m;
        }
        #endregion
    }
}
