/*
 * Holds the current-loop tuning values of one motion controller for UI binding: proportional and
 * integral gain, a scaling constant, a torque offset and a torque-demand low-pass filter. The
 * constructor sets defaults and then calls InitializeVariables. InitializeVariables queries the
 * owning MotionController's object dictionary for the loop frequency and for the gain limits, and
 * derives the bandwidth boundary and the filter's maximum cutoff from that frequency. After
 * construction, every property change reaches the class's own PropertyChanged handler, which asks
 * CategoryHelper to refresh the not-in-sync indicator for the owner's CurrentLoop category.
 */
using System.Windows;
using CANbootloaderNetLib;
using Telerik.Windows.Data;
using Telerik.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using System.Management;
using System;
using MCLIB_NET;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Telerik.Windows.Controls.ChartView;
using Newtonsoft.Json;
namespace MCManager.Models
{
    public class SettingsCurrentLoop : ViewModelBase
    {
        private ushort _u16ProportionalGain;
        private ushort _u16ProportionalGainMinValue;
        private ushort _u16ProportionalGainMaxValue;
        
        private ushort _u16IntegralGain;
        private ushort _u16IntegralGainMinValue;
        private ushort _u16IntegralGainMaxValue;
        
        private byte _u8ConstantScaling;
        private byte _u8ConstantScalingMinValue;
        private byte _u8ConstantScalingMaxValue;

        private byte _u8TorqueDemandLowPassFilterEnabled;
        private ushort _u16TorqueDemandLowPassFilterCutoffFrequency;
        /// <summary>
        /// Loop rate read from the controller, or DEFAULT_CURRENT_LOOP_FRECUENCY when it can't be
        /// read; it is fixed after construction and feeds both derived limits below.
        /// </summary>
        private double _currentLoopFrecuency;
        /// <summary>
        /// One fifth of the loop rate, rounded; a rate of 10000 gives 2000, which is also the
        /// default boundary constant.
        /// </summary>
        private double _bandwidthHighBoundary;

        /// <summary>
        /// True only when subindices 0x01 and 0x02 of object 0x2504 both exist on the controller.
        /// </summary>
        private bool _canConfigureTorqueDemandLowPassFilter;
        /// <summary>
        /// Upper clamp used by the cutoff setter, computed once from the loop rate.
        /// </summary>
        private ushort _u16TorqueDemandLowPassFilterMaximumCutoffFrequency;

        private double _dTorqueOffset;

        private MotionController _ownerMotionController;

        private const double DEFAULT_CURRENT_LOOP_FRECUENCY = 10000;
        private const int DEFAULT_BANDWIDTH_HIGH_BOUNDARY = 2000;

        /* Variables for limits calculation */
        private const string REGISTER_HW_AVAILABLE_REGISTERS_INDEX = "0x2FF3";
        private const string REGISTER_HW_AVAILABLE_REGISTERS_SUBINDEX_VALUE = "0x00";
        private const string DEFAULT_HW_AVAILABLE_REGISTERS_VALUE = "0x27";

        private const string REGISTER_HW_CONFIGURATION_INDEX = "0x2FF0";
        private const string REGISTER_HW_CONFIGURATION_SUBINDEX_CURRENT_LOOP_FRECUENCY = "0x32";
        

        public SettingsCurrentLoop(MotionController motionController)
        {
            // Stored first because InitializeVariables and the change handler both read it.
            _ownerMotionController = motionController;

            _u16ProportionalGain = 3000;
            _u16ProportionalGainMinValue = 0;
            _u16ProportionalGainMaxValue = 65535;

            _u16IntegralGain = 300;
            _u16IntegralGainMinValue = 0;
            _u16IntegralGainMaxValue = 65535;

            _u8ConstantScaling = 8;
            _u8ConstantScalingMinValue = 0;
            _u8ConstantScalingMaxValue = 255;
            
            // These defaults are written to the fields rather than through the properties, so they
            // skip the clamps and raise no notifications; the cutoff of 100 is not checked against
            // the maximum computed later.
            _u8TorqueDemandLowPassFilterEnabled = 0;
            _u16TorqueDemandLowPassFilterCutoffFrequency = 100;

            _dTorqueOffset = 0.0;
            
            // Must run after the defaults are set, because a failed limit read leaves them in
            // place. It also sets the maximum cutoff that the cutoff setter relies on.
            InitializeVariables();

            // Subscribed last, so construction itself doesn't mark the category as out of sync;
            // from here on any setter does, even one that assigns an unchanged value.
            this.PropertyChanged += SettingsProfiler_PropertyChanged;
        }

        public double TorqueOffset
        {
            get { return _dTorqueOffset; }
            set
            {
                _dTorqueOffset = value;
                OnPropertyChanged("TorqueOffset");
            }
        }

        public ushort ProportionalGain
        {
            get { return _u16ProportionalGain; }
            set
            {
                _u16ProportionalGain = value;
                OnPropertyChanged("ProportionalGain");
            }
        }

        public ushort ProportionalGainMinValue
        {
            get { return _u16ProportionalGainMinValue; }
        }
        public ushort ProportionalGainMaxValue
        {
            get { return _u16ProportionalGainMaxValue; }
        }

        public ushort IntegralGain
        {
            get { return _u16IntegralGain; }
            set
            {
                _u16IntegralGain = value;
                OnPropertyChanged("IntegralGain");
            }
        }

        public ushort IntegralGainMinValue
        {
            get { return _u16IntegralGainMinValue; }
        }

        public ushort IntegralGainMaxValue
        {
            get { return _u16IntegralGainMaxValue; }
        }

        public byte ConstantScaling
        {
            get { return _u8ConstantScaling; }
            set
            {
                _u8ConstantScaling = value;
                OnPropertyChanged("ConstantScaling");
            }
        }

        public byte ConstantScalingMinValue
        {
            get { return _u8ConstantScalingMinValue; }
        }

        public byte ConstantScalingMaxValue
        {
            get { return _u8ConstantScalingMaxValue; }
        }

        public byte TorqueDemandLowPassFilterEnabled
        {
            get { return _u8TorqueDemandLowPassFilterEnabled; }
            set
            {
                // Restricts the flag to 0 or 1; for example, assigning 5 stores 1.
                _u8TorqueDemandLowPassFilterEnabled = Math.Min( Math.Max(value, (byte)0), (byte)1 );
                OnPropertyChanged("TorqueDemandLowPassFilterEnabled");
            }
        }

        public ushort TorqueDemandLowPassFilterCutoffFrequency
        {
            get { return _u16TorqueDemandLowPassFilterCutoffFrequency; }
            set
            {
                // Clamps against the maximum derived from the loop rate; with the default rate of
                // 10000 the maximum is 1592, so assigning 2000 stores 1592.
                _u16TorqueDemandLowPassFilterCutoffFrequency = Math.Min( Math.Max( value , (ushort)0 ) , _u16TorqueDemandLowPassFilterMaximumCutoffFrequency );
                OnPropertyChanged("TorqueDemandLowPassFilterCutoffFrequency");
            }
        }

        public bool CanConfigureTorqueDemandLowPassFilter
        {
            get { return _canConfigureTorqueDemandLowPassFilter; }
        }

        public ushort TorqueDemandLowPassFilterMaximumCutoffFrequency
        {
            get { return _u16TorqueDemandLowPassFilterMaximumCutoffFrequency; }
        }

        public double CurrentLoopFrecuency
        {
            get { return _currentLoopFrecuency; }
        }

        public double BandwidthHighBoundary
        {
            get { return _bandwidthHighBoundary; }
        }

        void SettingsProfiler_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CategoryHelper.UpdateNodeNotSyncImageVisibilityFromCategory(Category.CurrentLoop, _ownerMotionController);
        }

        private void InitializeVariables()
        {
            ushort currentLoopFrecuency;
            // Object reporting how many hardware-configuration entries the controller provides;
            // the null check below handles a controller that lacks it.
            MCObject objectToRead = _ownerMotionController.getObjectByIndex(REGISTER_HW_AVAILABLE_REGISTERS_INDEX, REGISTER_HW_AVAILABLE_REGISTERS_SUBINDEX_VALUE);
            ushort iIndexBase = 1;
            // Starts from the default count string minus one, and is replaced below by the
            // controller's own count, also minus one, when the object exists.
            ushort maxEntriesAllowed = (ushort)(DataConverter.getNumericValueU16(DEFAULT_HW_AVAILABLE_REGISTERS_VALUE) - iIndexBase);
            if ((objectToRead != null))
            {
                maxEntriesAllowed = (ushort)(DataConverter.getNumericValueU16(objectToRead.Value) - iIndexBase);
            }

            // The loop-frequency subindex is read only when it falls within the reported number of
            // entries; otherwise the defaults apply.
            if( DataConverter.getNumericValueU16(REGISTER_HW_CONFIGURATION_SUBINDEX_CURRENT_LOOP_FRECUENCY) <= maxEntriesAllowed )
            {
                try
                {
                    // If the lookup yields null, the .Value access throws, and the catch below
                    // falls back to the defaults, as it does for any failure while reading the
                    // value.
                    currentLoopFrecuency = DataConverter.getNumericValueU16(_ownerMotionController.getObjectByIndex(REGISTER_HW_CONFIGURATION_INDEX, REGISTER_HW_CONFIGURATION_SUBINDEX_CURRENT_LOOP_FRECUENCY).Value);

                    // 0 and 65535 are treated as unset and replaced by the defaults; a reading of
                    // 20000 gives a boundary of 4000.
                    if( (currentLoopFrecuency != 0) && (currentLoopFrecuency != 65535) )
                    {
                        _bandwidthHighBoundary = Math.Round(((double)currentLoopFrecuency) / 5.0, 0);
                        _currentLoopFrecuency = currentLoopFrecuency;
                    }
                    else
                    {
                        _bandwidthHighBoundary = DEFAULT_BANDWIDTH_HIGH_BOUNDARY;
                        _currentLoopFrecuency = DEFAULT_CURRENT_LOOP_FRECUENCY;
                    }

                }
                catch
                {
                    _bandwidthHighBoundary = DEFAULT_BANDWIDTH_HIGH_BOUNDARY;
                    _currentLoopFrecuency = DEFAULT_CURRENT_LOOP_FRECUENCY;
                }
            }
            else
            {
                _bandwidthHighBoundary = DEFAULT_BANDWIDTH_HIGH_BOUNDARY;
                _currentLoopFrecuency = DEFAULT_CURRENT_LOOP_FRECUENCY;
            }

            // Divides the loop rate by 2π and rounds; 10000 / 6.2832 ≈ 1591.55, stored as 1592.
            _u16TorqueDemandLowPassFilterMaximumCutoffFrequency = Convert.ToUInt16(Math.Round( _currentLoopFrecuency / (2.0 * Math.PI) , 0));
            _canConfigureTorqueDemandLowPassFilter = ( (_ownerMotionController.getObjectByIndex("0x2504", "0x01") != null) && (_ownerMotionController.getObjectByIndex("0x2504", "0x02") != null) );

            // Each limit is written as soon as it is read, so a lookup that throws partway keeps
            // the limits already updated and leaves the rest at their constructor values; if the
            // integral gain object is missing, only the proportional limits change.
            try
            {
                _u16ProportionalGainMinValue = DataConverter.getNumericValueU16(_ownerMotionController.getObjectByIndex("0x2503", "0x01").MinValue);
                _u16ProportionalGainMaxValue = DataConverter.getNumericValueU16(_ownerMotionController.getObjectByIndex("0x2503", "0x01").MaxValue);

                _u16IntegralGainMinValue = DataConverter.getNumericValueU16(_ownerMotionController.getObjectByIndex("0x2503", "0x02").MinValue);
                _u16IntegralGainMaxValue = DataConverter.getNumericValueU16(_ownerMotionController.getObjectByIndex("0x2503", "0x02").MaxValue);

                _u8ConstantScalingMinValue = DataConverter.getNumericValueU8(_ownerMotionController.getObjectByIndex("0x2503", "0x03").MinValue);
                _u8ConstantScalingMaxValue = DataConverter.getNumericValueU8(_ownerMotionController.getObjectByIndex("0x2503", "0x03").MaxValue);
            }
            catch // Use default values
            {
            }
        }
    }
}
