/****************************************************************************
 * Filename: SettingsPDO.cs												    *
 *																		    *
 * Description: Contains Model for communication PDO settings	            *
 ****************************************************************************/

using System.Collections.Generic;
using Telerik.Windows.Controls;

namespace MCManager.Models
{
    /// <summary>
    /// Describes the communication settings of one PDO as properties that each raise a change
    /// notification when set. The PDO type is fixed at construction. The mapping list starts empty,
    /// and the mapping capacity is reported as a fixed eight entries. A static helper turns the
    /// chosen transmission type into its transmission-type value, written as decimal text.
    /// </summary>
    public class SettingsPDO : ViewModelBase
    {
        #region Constants

        /// <summary>
        /// Upper limit of mapped entries, reported through MaximumMappingCapacity.
        /// </summary>
        private const int MAXIMUM_MAPPING_CAPACITY = 8;

        #endregion

        #region Private Variables

        private PDOType _pdoType;
        private bool _isActive;
        private ushort _inhibitTime;
        private ushort _eventTime;
        private ushort _COB_ID;
        private PDOTransmissionType _transmissionType;
        private byte _numberOfSYNCToSendPDO;
        private byte _usedMappingCapacity;
        private List<MCObject> _mappedObjects;
        private byte _numberOfMappedObjects;

        #endregion

        #region Constructors

        public SettingsPDO(PDOType pdoType)
        {
            this.PDOType = pdoType;
            // Starts as an empty list rather than null, so callers can enumerate or add to
            // MappedObjects straight away.
            MappedObjects = new List<MCObject>(); 
        }

        #endregion

        #region Public Variables

        /// <summary>
        /// The setter is private, so the type can be set only through the constructor.
        /// </summary>
        public PDOType PDOType { get { return _pdoType; } private set { _pdoType = value; OnPropertyChanged("PDOType"); } }
        public bool IsActive { get { return _isActive; } set { _isActive = value; OnPropertyChanged("IsActive"); } }
        public ushort InhibitTime { get { return _inhibitTime; } set { _inhibitTime = value; OnPropertyChanged("InhibitTime"); } }
        public ushort EventTime { get { return _eventTime; } set { _eventTime = value; OnPropertyChanged("EventTime"); } }
        public ushort COB_ID { get { return _COB_ID; } set { _COB_ID = value; OnPropertyChanged("COB_ID"); } }
        public PDOTransmissionType TransmissionType { get { return _transmissionType; } set { _transmissionType = value; OnPropertyChanged("TransmissionType"); } }
        public byte NumberOfSYNCToSendPDO { get { return _numberOfSYNCToSendPDO; } set { _numberOfSYNCToSendPDO = value; OnPropertyChanged("NumberOfSYNCToSendPDO"); } }
        public int MaximumMappingCapacity { get { return MAXIMUM_MAPPING_CAPACITY; } }
        /// <summary>
        /// UsedMappingCapacity and NumberOfMappedObjects are stored values and are not derived from
        /// MappedObjects in this class.
        /// </summary>
        public byte UsedMappingCapacity { get { return _usedMappingCapacity; } set { _usedMappingCapacity = value; OnPropertyChanged("UsedMappingCapacity"); } }
        public List<MCObject> MappedObjects { get { return _mappedObjects; } set { _mappedObjects = value; OnPropertyChanged("MappedObjects"); } }
        public byte NumberOfMappedObjects { get { return _numberOfMappedObjects; } set { _numberOfMappedObjects = value; OnPropertyChanged("NumberOfMappedObjects"); } }

        #endregion

        #region Public Functions

        public static string GetTransmissionTypeObjectValueFromPDOSetting(SettingsPDO pdo)
        {
            // Starts at 0, so a transmission type that no case lists returns "0", the same as
            // synchronous acyclic.
            byte val = 0;
            switch (pdo.TransmissionType)
            {
                case PDOTransmissionType.TPDOSyncAcyclic:       val = 0;                       break;
                // Cyclic synchronous transmission uses the SYNC count itself as the value; a count
                // of 4 gives "4", which in CANopen terms means every fourth SYNC.
                case PDOTransmissionType.TPDOSyncCyclic:        val = pdo.NumberOfSYNCToSendPDO; break;
                // 253 and 255 are the fixed codes for RTR-only and event-driven transmit PDOs, and
                // receive PDOs reuse 0 for synchronous and 255 for asynchronous.
                case PDOTransmissionType.TPDORTROnly:           val = 253;                     break;
                case PDOTransmissionType.TPDOEventDriven:       val = 255;                     break;
                case PDOTransmissionType.RPDOSync:              val = 0;                       break;
                case PDOTransmissionType.RPDOAsync:             val = 255;                     break;
                default: break;
            }
            // byte.ToString gives plain decimal digits such as "255", unlike the hex "0x1" form
            // used for the brake availability flag.
            return val.ToString();
        }

        #endregion
    }
}
