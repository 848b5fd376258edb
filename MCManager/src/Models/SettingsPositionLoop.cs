/*
 * Holds one motion controller's position-loop settings as a bindable view model: seven tuning
 * values (six gains and an integral limit) with fixed starting values. It also exposes a read-only
 * loop frequency and bandwidth upper bound taken from the device once, at construction. The
 * frequency is read only when the device's available-register count shows its configuration
 * subindex exists. Otherwise, on any read failure, or when the device reports 0 or 0xffff, the two
 * defaults are used together. Any property notification refreshes the owner's not-sync image for
 * the PositionLoop category.
 */
using System;
using System.IO.IsolatedStorage;
using MCLIB_NET;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.ComponentModel;
using Telerik.Windows.Controls;

namespace MCManager.Models
{
    public class SettingsPositionLoop : ViewModelBase
    {
        /// <summary>
        /// Fallback loop frequency, always applied together with the fallback bandwidth bound
        /// below.
        /// </summary>
        private const double DEFAULT_POSITION_VELOCITY_LOOP_FRECUENCY_VALUE = 1000.0F;
        private const int DEFAULT_BANDWIDTH_HIGH_BOUNDARY = 25;
        /// <summary>
        /// This count register is read first to learn how many configuration subindexes the device
        /// offers.
        /// </summary>
        private const string REGISTER_HW_AVAILABLE_REGISTERS_INDEX = "0x2FF3"; //0x2FF3
        private const string REGISTER_HW_AVAILABLE_REGISTERS_SUBINDEX_VALUE = "0x00";
        /// <summary>
        /// Register count used when the count register cannot be read.
        /// </summary>
        private const string DEFAULT_HW_AVAILABLE_REGISTERS_VALUE = "0x27";
        private const string REGISTER_HW_CONFIGURATION_INDEX = "0x2FF0";
        private const string REGISTER_HW_CONFIGURATION_SUBINDEX_VELOCITY_POSITION_LOOP_FRECUENCY = "0x33";

        private uint _u32ProportionalGain;
        private uint _u32IntegralGain;
        private uint _u32DerivativeGain;
        private uint _u32IntegralAWGain;
        private uint _u32VelocityFFGain;
        private uint _u32AccelerationFFGain;
        private uint _u32IntegralLimit;
        private double _positionLoopFrecuency;
        private double _bandwidthHighBoundary;
        private MotionController _ownerMotionController;

        #region Builder
        /// <summary>
        /// Construction assigns fields directly, so nothing is announced. The change handler is
        /// attached after InitializeVariables, so the hardware read triggers no category refresh.
        /// </summary>
        public SettingsPositionLoop(MotionController motionController)
        {
            _ownerMotionController = motionController;
            _u32ProportionalGain = 1000;
            _u32IntegralGain = 5;
            _u32DerivativeGain = 40000;
            _u32IntegralAWGain = 0;
            _u32VelocityFFGain = 0;
            _u32AccelerationFFGain = 0;
            _u32IntegralLimit = 1;

            InitializeVariables();
            this.PropertyChanged += new PropertyChangedEventHandler(SettingsProfiler_PropertyChanged);
        }
        #endregion

        #region Properties
        /// <summary>
        /// The gain setters store any uint without range checks and announce only their own name.
        /// </summary>
        public uint ProportionalGain
        {
            get { return _u32ProportionalGain; }
            set
            {
                _u32ProportionalGain = value;
                OnPropertyChanged("ProportionalGain");
            }
        }

        public uint IntegralGain
        {
            get { return _u32IntegralGain; }
            set
            {
                _u32IntegralGain = value;
                OnPropertyChanged("IntegralGain");
            }
        }

        public uint DerivativeGain
        {
            get { return _u32DerivativeGain; }
            set
            {
                _u32DerivativeGain = value;
                OnPropertyChanged("DerivativeGain");
            }
        }

        public uint IntegralAWGain
        {
            get { return _u32IntegralAWGain; }
            set
            {
                _u32IntegralAWGain = value;
                OnPropertyChanged("IntegralAWGain");
            }
        }

        public uint VelocityFFGain
        {
            get { return _u32VelocityFFGain; }
            set
            {
                _u32VelocityFFGain = value;
                OnPropertyChanged("VelocityFFGain");
            }
        }

        public uint AccelerationFFGain
        {
            get { return _u32AccelerationFFGain; }
            set
            {
                _u32AccelerationFFGain = value;
                OnPropertyChanged("AccelerationFFGain");
            }
        }

        public uint IntegralLimit
        {
            get { return _u32IntegralLimit; }
            set
            {
                _u32IntegralLimit = value;
                OnPropertyChanged("IntegralLimit");
            }
        }

        /// <summary>
        /// Set once by InitializeVariables at construction and not re-read afterwards.
        /// </summary>
        public double PositionLoopFrecuency
        {
            get { return _positionLoopFrecuency; }
        }

        public double BandwidthHighBoundary
        {
            get { return _bandwidthHighBoundary; }
        }
        #endregion
        private void SettingsProfiler_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CategoryHelper.UpdateNodeNotSyncImageVisibilityFromCategory(Category.PositionLoop, _ownerMotionController);
        }
        #region Private methods
        /// <summary>
        /// Subtracting one turns the register count into the highest usable subindex, which the
        /// frequency subindex is compared against numerically. With a count of 0 the ushort
        /// subtraction wraps to 65535 in an unchecked context, so the comparison passes and a read
        /// is attempted; the defaults apply if that read throws.
        /// </summary>
        private void InitializeVariables()
        {
            ushort addressToObjectsJump = 1;
            ushort numberOfObjects;
            try
            {
                numberOfObjects = DataConverter.getNumericValueU16(_ownerMotionController.readMCObjectFromNetwork(REGISTER_HW_AVAILABLE_REGISTERS_INDEX, REGISTER_HW_AVAILABLE_REGISTERS_SUBINDEX_VALUE).Value);
            }
            catch (Exception)
            {
                numberOfObjects = DataConverter.getNumericValueU16(DEFAULT_HW_AVAILABLE_REGISTERS_VALUE);
            }
            numberOfObjects -= addressToObjectsJump;
            if (DataConverter.getNumericValueU16(REGISTER_HW_CONFIGURATION_SUBINDEX_VELOCITY_POSITION_LOOP_FRECUENCY) <= numberOfObjects)
            {
                try
                {
                    MCObject readMCObject = _ownerMotionController.readMCObjectFromNetwork(REGISTER_HW_CONFIGURATION_INDEX, REGISTER_HW_CONFIGURATION_SUBINDEX_VELOCITY_POSITION_LOOP_FRECUENCY);
                    _positionLoopFrecuency = DataConverter.getNumericValueU16(readMCObject.Value);
                    // The bandwidth bound is a fifth of the loop frequency rounded to a whole
                    // number, e.g. 1000 gives 200.
                    _bandwidthHighBoundary = Math.Round(_positionLoopFrecuency / 5, 0);
                    // 0 and 0xffff count as unset and are replaced by the defaults, overwriting
                    // the bandwidth just computed.
                    if (_positionLoopFrecuency == 0 || _positionLoopFrecuency == 0xffff)
                    {
                        _bandwidthHighBoundary = DEFAULT_BANDWIDTH_HIGH_BOUNDARY;
                        _positionLoopFrecuency = DEFAULT_POSITION_VELOCITY_LOOP_FRECUENCY_VALUE;
                    }
                }
                catch
                {
                    _bandwidthHighBoundary = DEFAULT_BANDWIDTH_HIGH_BOUNDARY;
                    _positionLoopFrecuency = DEFAULT_POSITION_VELOCITY_LOOP_FRECUENCY_VALUE; //Default value
                }
            }
            else
            {
                _bandwidthHighBoundary = DEFAULT_BANDWIDTH_HIGH_BOUNDARY;
                _positionLoopFrecuency = DEFAULT_POSITION_VELOCITY_LOOP_FRECUENCY_VALUE; //Default value
            }
        }
        #endregion
    }
}
