/*
 * Holds eight hardware limits for a drive (voltage, temperature, current and peak time) as
 * bindable properties. InitializeOrUpdateRegisters copies them from the controller's dictionary
 * objects, all found under one index with different subindexes. Each setter raises a change
 * notification, and the peak-time setter also refreshes its derived value in seconds.
 */
using Telerik.Windows.Controls;

namespace MCManager.Models
{
    public class HWConfigRegisters: ViewModelBase
    {
        private uint _peakCurrentRMS;
        private uint _peakTime;
        private uint _nominalCurrent;
        private int _maxTemperature;
        private int _minTemperature;
        private uint _minVoltage;
        private uint _maxVoltage;
        private uint _maxPeakCurrent;

        public HWConfigRegisters()
        {
        }

        /// <summary>
        /// Can be called again to refresh. The values come from each object's Value, not from
        /// SyncValue.
        /// </summary>
        public void InitializeOrUpdateRegisters(MotionController mc)
        {
            MCObject tmp;

            // max voltage
            tmp = mc.getObjectByIndex("0x2FF0", "0x08");
            // When the lookup gives null, the property keeps its previous value, which is zero on
            // a new instance.
            if (tmp != null)
            {
                MaxVoltage = DataConverter.getNumericValueU32(tmp.Value);
            }

            // min voltage
            tmp = mc.getObjectByIndex("0x2FF0", "0x09");
            if (tmp != null)
            {
                MinVoltage = DataConverter.getNumericValueU32(tmp.Value);
            }

            // max temperature
            tmp = mc.getObjectByIndex("0x2FF0", "0x05");
            if (tmp != null)
            {
                // The temperatures are read as signed 32-bit numbers; the other six values are
                // read as unsigned.
                MaxTemperature = DataConverter.getNumericValue32(tmp.Value);
            }

            // min temperature
            tmp = mc.getObjectByIndex("0x2FF0", "0x06");
            if (tmp != null)
            {
                MinTemperature = DataConverter.getNumericValue32(tmp.Value);
            }

            // continous current 
            tmp = mc.getObjectByIndex("0x2FF0", "0x0A");
            if (tmp != null)
            {
                NominalCurrent = DataConverter.getNumericValueU32(tmp.Value);
            }

            // peak current RMS
            tmp = mc.getObjectByIndex("0x2FF0", "0x0B");
            if (tmp != null)
            {
                PeakCurrentRMS = DataConverter.getNumericValueU32(tmp.Value);
            }

            // peak time
            tmp = mc.getObjectByIndex("0x2FF0", "0x0C");
            if (tmp != null)
            {
                PeakTime = DataConverter.getNumericValueU32(tmp.Value);
            }

            // Max peak current
            tmp = mc.getObjectByIndex("0x2FF0", "0x0D");
            if (tmp != null)
            {
                MaxPeakCurrent = DataConverter.getNumericValueU32(tmp.Value);
            }

        }

        #region Getters and Setters

        public uint NominalCurrent
        {
            get
            {
                return _nominalCurrent;
            }
            set
            {
                _nominalCurrent = value;
                OnPropertyChanged("NominalCurrent");
            }
        }

        public uint PeakCurrentRMS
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

        public uint PeakTime
        {
            get
            {
                return _peakTime;
            }
            set
            {
                _peakTime = value;
                OnPropertyChanged("PeakTime");
                // PeakTime_s has no backing field, so bindings to it are refreshed only through
                // this notification.
                OnPropertyChanged("PeakTime_s");
            }
        }

        public double PeakTime_s
        {
            // peak time is given in units of 100 us
            get
            {
                // Each unit is 100 microseconds, so multiplying by 100 and dividing by 1,000,000
                // gives seconds. A raw value of 50 gives 50 × 100 / 1,000,000 = 0.005 s.
                return _peakTime*100.0/1000000;
            }
        }

        public int MaxTemperature
        {
            get
            {
                return _maxTemperature;
            }
            set
            {
                _maxTemperature = value;
                OnPropertyChanged("MaxTemperature");
            }
        }

        public int MinTemperature
        {
            get
            {
                return _minTemperature;
            }
            set
            {
                _minTemperature = value;
                OnPropertyChanged("MinTemperature");
            }
        }

        public uint MinVoltage
        {
            get
            {
                return _minVoltage;
            }
            set
            {
                _minVoltage = value;
                OnPropertyChanged("MinVoltage");
            }
        }

        public uint MaxVoltage
        {
            get
            {
                return _maxVoltage;
            }
            set
            {
                _maxVoltage = value;
                OnPropertyChanged("MaxVoltage");
            }
        }

        public uint MaxPeakCurrent
        {
            get
            {
                return _maxPeakCurrent;
            }
            set
            {
                _maxPeakCurrent = value;
                OnPropertyChanged("MaxPeakCurrent");
            }
        }
        #endregion
    }
}
