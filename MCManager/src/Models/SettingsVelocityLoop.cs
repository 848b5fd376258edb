/*
 * Holds the velocity-loop gains for one motion controller as a bindable view model. It also holds
 * two read-only values, the loop frequency and the bandwidth high boundary, which are read from
 * the controller once during construction. The constructor sets default gains, then calls
 * InitializeVariables, which queries the controller over the network and falls back to defaults on
 * any failure. Only after that does it subscribe to its own PropertyChanged. From then on, every
 * property change calls CategoryHelper.UpdateNodeNotSyncImageVisibilityFromCategory for the
 * VelocityLoop category and this object's controller.
 */
using System;
using Telerik.Windows.Controls;

namespace MCManager.Models
{
    public class SettingsVelocityLoop : ViewModelBase
    {
        private uint _u32ProportionalGain;
        private uint _u32IntegralGain;
        private uint _u32DerivativeGain;
        private uint _u32IntegralAWGain;
        private uint _u32AccelerationFFGain;
        private uint _u32IntegralLimit;
        /// <summary>
        /// The frequency and the boundary have no setters. They are assigned only in
        /// InitializeVariables and never raise PropertyChanged.
        /// </summary>
        private double _velocityLoopFrecuency;
        private double _bandwidthHighBoundary;
        /// <summary>
        /// The two fallbacks are always applied together: 1000 for the frequency and 200 for the
        /// boundary. This pair matches the frequency/5 rule used when a real value is read.
        /// </summary>
        private const double DEFAULT_POSITION_VELOCITY_LOOP_FRECUENCY_VALUE = 1000;
        private const int DEFAULT_BANDWIDTH_HIGH_BOUNDARY = 200;

        private const string REGISTER_HW_AVAILABLE_REGISTERS_INDEX = "0x2FF3";
        private const string REGISTER_HW_AVAILABLE_REGISTERS_SUBINDEX_VALUE = "0x00";
        private const string DEFAULT_HW_AVAILABLE_REGISTERS_VALUE = "0x27";
        private const string REGISTER_HW_CONFIGURATION_INDEX = "0x2FF0";
        private const string REGISTER_HW_CONFIGURATION_SUBINDEX_VELOCITY_POSITION_LOOP_FRECUENCY = "0x33";

        private MotionController _ownerMotionController;

        public SettingsVelocityLoop(MotionController motionController)
        {
            _ownerMotionController = motionController;

            _u32ProportionalGain = 4000;
            _u32IntegralGain = 50;
            _u32DerivativeGain = 40000;
            _u32IntegralAWGain = 0;
            _u32AccelerationFFGain = 0;
            _u32IntegralLimit = 10;

            InitializeVariables();

            // Subscribed after InitializeVariables. Construction assigns fields directly, so no
            // change event would fire during it in any case.
            this.PropertyChanged += SettingsProfiler_PropertyChanged;
        }

        #region Public Properties

        public uint ProportionalGain
        {
            get
            {
                return _u32ProportionalGain;
            }
            set
            {
                _u32ProportionalGain = value;
                OnPropertyChanged("ProportionalGain");
            }
        }

        public uint IntegralGain
        {
            get
            {
                return _u32IntegralGain;
            }
            set
            {
                _u32IntegralGain = value;
                OnPropertyChanged("IntegralGain");
            }
        }

        public uint DerivativeGain
        {
            get
            {
                return _u32DerivativeGain;
            }
            set
            {
                _u32DerivativeGain = value;
                OnPropertyChanged("DerivativeGain");
            }
        }

        public uint IntegralAWGain
        {
            get
            {
                return _u32IntegralAWGain;
            }
            set
            {
                _u32IntegralAWGain = value;
                OnPropertyChanged("IntegralAWGain");
            }
        }

        public uint AccelerationFFGain
        {
            get
            {
                return _u32AccelerationFFGain;
            }
            set
            {
                _u32AccelerationFFGain = value;
                OnPropertyChanged("AccelerationFFGain");
            }
        }

        public uint IntegralLimit
        {
            get
            {
                return _u32IntegralLimit;
            }
            set
            {
                _u32IntegralLimit = value;
                OnPropertyChanged("IntegralLimit");
            }
        }

        public double VelocityLoopFrecuency
        {
            get
            {
                return _velocityLoopFrecuency;
            }
        }

        public double BandwidthHighBoundary
        {
            get
            {
                return _bandwidthHighBoundary;
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Runs for every property change on this object; e is not inspected, so which property
        /// changed makes no difference.
        /// </summary>
        private void SettingsProfiler_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            CategoryHelper.UpdateNodeNotSyncImageVisibilityFromCategory(Category.VelocityLoop, _ownerMotionController);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Reads the register count at 0x2FF3/0x00 to decide whether the controller exposes the
        /// loop-frequency register. Only when subindex 0x33 lies within that count does it read
        /// 0x2FF0/0x33. Every path leaves both the frequency and the boundary set.
        /// </summary>
        private void InitializeVariables()
        {
            ushort u16register1 = 1;

            ushort u16AvailableRegistersInitialIndex;

            try
            {
                u16AvailableRegistersInitialIndex = DataConverter.getNumericValueU16(_ownerMotionController.readMCObjectFromNetwork(REGISTER_HW_AVAILABLE_REGISTERS_INDEX, REGISTER_HW_AVAILABLE_REGISTERS_SUBINDEX_VALUE).Value);
            }
            catch (Exception)
            {
                // Any read or parse failure uses the default count 0x27. After the decrement
                // below, that is 0x26, which is lower than 0x33, so the defaults are then used
                // without a second read.
                u16AvailableRegistersInitialIndex = DataConverter.getNumericValueU16(DEFAULT_HW_AVAILABLE_REGISTERS_VALUE);
            }

            // Turns the count into the highest valid subindex: a count of 0x34 gives 0x33, which
            // just allows the frequency read. A count of 0 wraps to 65535 in an unchecked context,
            // so the comparison then passes.
            u16AvailableRegistersInitialIndex -= u16register1;

            if (DataConverter.getNumericValueU16(REGISTER_HW_CONFIGURATION_SUBINDEX_VELOCITY_POSITION_LOOP_FRECUENCY) <= u16AvailableRegistersInitialIndex)
            {
                try
                {
                    MCObject velocityPositionLoopFrecuencyobject = _ownerMotionController.readMCObjectFromNetwork(REGISTER_HW_CONFIGURATION_INDEX, REGISTER_HW_CONFIGURATION_SUBINDEX_VELOCITY_POSITION_LOOP_FRECUENCY);

					_velocityLoopFrecuency = DataConverter.getNumericValueU16(velocityPositionLoopFrecuencyobject.Value);
					// The boundary is a fifth of the frequency, rounded to a whole number. For
					// example, 2000 gives 400, and 1013 gives 202.6, which rounds to 203.
					_bandwidthHighBoundary = Math.Round(_velocityLoopFrecuency / 5, 0);

					// A frequency of 0 or 65535 is treated as no usable value, and both results
					// are replaced by the defaults.
					if (_velocityLoopFrecuency == 0 || _velocityLoopFrecuency == 65535)						
					{						
						_bandwidthHighBoundary = DEFAULT_BANDWIDTH_HIGH_BOUNDARY;						
						_velocityLoopFrecuency = DEFAULT_POSITION_VELOCITY_LOOP_FRECUENCY_VALUE;
					}	
				}
                catch //If there is an error reading registers, use these default values
                {
                    _bandwidthHighBoundary = DEFAULT_BANDWIDTH_HIGH_BOUNDARY;
                    _velocityLoopFrecuency = DEFAULT_POSITION_VELOCITY_LOOP_FRECUENCY_VALUE;
                }
            }
            else
            {
                // Subindex 0x33 is beyond the available registers, so the register is not read and
                // the defaults apply.
                _bandwidthHighBoundary = DEFAULT_BANDWIDTH_HIGH_BOUNDARY;
                _velocityLoopFrecuency = DEFAULT_POSITION_VELOCITY_LOOP_FRECUENCY_VALUE;
            }
        }

        #endregion
    }
}
