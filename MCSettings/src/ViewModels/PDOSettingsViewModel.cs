/*
 * Serves the PDO page, showing one of eight PDOs chosen by _currentPDO. Each editable property
 * reads and writes that PDO in the edited model (ConfigHelper). Its colour property compares the
 * value with the same PDO in the synchronized model (ConfigHelperSync). The base class calls
 * GetModels when the page is navigated to, then AfterReadWriteParameters, which rebuilds the
 * mapping grid before raising every property. Edits to the grid flow back into the PDO's mapping
 * through the collection's change handler.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Media;
using MCManager;
using MCManager.Models;
using static MCManager.ResourceNames;

namespace MCSettings.ViewModels
{
    /// <summary>
    /// View model for the PDO page: one of the four TPDOs or four RPDOs at a time, with its
    /// activation, COB-ID, transmission, times and mapped objects. The mapping grid always holds
    /// MaximumMappingCapacity rows; rows past the mapped objects are empty.
    /// </summary>
    public class PDOSettingsViewModel : SettingsPageViewModel
    {
        /// <summary>
        /// Each value is the PDO's position in SettingPDOCollection, which CurrentPDO reaches by
        /// casting the value to int.
        /// </summary>
        public enum AvailablePDOs
        {
            TPDO1 = SettingsPDOs.TPDO1index,
            TPDO2 = SettingsPDOs.TPDO2index,
            TPDO3 = SettingsPDOs.TPDO3index,
            TPDO4 = SettingsPDOs.TPDO4index,
            RPDO1 = SettingsPDOs.RPDO1index,
            RPDO2 = SettingsPDOs.RPDO2index,
            RPDO3 = SettingsPDOs.RPDO3index,
            RPDO4 = SettingsPDOs.RPDO4index
        }

        private SettingsPDOs _pdos;
        private SettingsPDOs _pdosSynch;
        private AvailablePDOs _currentPDO = AvailablePDOs.TPDO1;
        /// <summary>
        /// Set while LoadMappedObjects rebuilds the grid. Without it, the Clear call would write an
        /// empty mapping into the PDO before the loop reads the PDO's own list.
        /// </summary>
        private bool _loadingMappedObjects;

        public PDOSettingsViewModel() : base(Category.PDO)
        {
            MappedObjects = new ObservableCollection<MCObject>();
            // Attached once for the page's lifetime, so every later add or remove in the grid
            // reaches the handler.
            MappedObjects.CollectionChanged += MappedObjects_CollectionChanged;
        }

        protected override INotifyPropertyChanged[] GetModels()
        {
            // Must run before any property is read, because CurrentPDO and the colours index into
            // these two fields.
            _pdos = _myMC.ConfigHelper.PDOsSettings;
            _pdosSynch = _myMC.ConfigHelperSync.PDOsSettings;
            return new INotifyPropertyChanged[] { _pdos, _pdosSynch };
        }

        protected override void AfterReadWriteParameters()
        {
            // The grid is refilled first so that the refresh raised by the base shows the rows of
            // the current PDO.
            LoadMappedObjects();
            base.AfterReadWriteParameters();
        }

        public string HeaderImage { get { return Image(PDOImage); } }

        public SettingsPDO CurrentPDO { get { return _pdos.SettingPDOCollection[(int)_currentPDO]; } }
        private SettingsPDO CurrentPDOSynch { get { return _pdosSynch.SettingPDOCollection[(int)_currentPDO]; } }

        public void ChangeCurrentPDO(AvailablePDOs pdo)
        {
            _currentPDO = pdo;
            // Only the selection changes, and nothing is written to the controller. The grid and
            // every bound value are reloaded for the new PDO.
            AfterReadWriteParameters();
        }

        public bool IsActive { get { return CurrentPDO.IsActive; } set { CurrentPDO.IsActive = value; } }
        public Brush IsActiveColor { get { return ColorOf(CurrentPDO.IsActive != CurrentPDOSynch.IsActive); } }

        /// <summary>
        /// The COB-ID as hexadecimal text; the view checks the range before the text is taken.
        /// </summary>
        public string COB_ID
        {
            // Uppercase hexadecimal with no prefix, so 0x181 shows as "181".
            get { return CurrentPDO.COB_ID.ToString("X"); }
            set
            {
                ushort cobId;
                // AllowHexSpecifier takes bare hex digits only. Text with a "0x" prefix, text that
                // does not parse, or a value above 0xFFFF leaves the COB-ID unchanged.
                if (ushort.TryParse(value, NumberStyles.AllowHexSpecifier, null, out cobId))
                    CurrentPDO.COB_ID = cobId;
            }
        }

        /// <summary>
        /// The COB-IDs the page accepts (the view checks the typed text with it).
        /// </summary>
        public static bool IsValidCOBId(UInt16 cobId)
        {
            // Accepts 0x181 to 0x57F inclusive, except the multiples of 0x80 inside that range.
            // 0x180 and 0x580 already fall outside the bounds.
            if (cobId >= 0x181 && cobId <= 0x57F && cobId != 0x200 && cobId != 0x280 && cobId != 0x300 && cobId != 0x380 && cobId != 0x400 && cobId != 0x480 && cobId != 0x500)
            {
                return true;
            }
            return false;
        }

        public Brush COB_IDColor { get { return ColorOf(CurrentPDO.COB_ID != CurrentPDOSynch.COB_ID); } }

        public IEnumerable<PDOTransmissionType> TransmissionTypeValues
        {
            get
            {
                // A TPDO offers four transmission types and an RPDO offers two, chosen by the type
                // of the PDO currently shown.
                return CurrentPDO.PDOType == PDOType.TPDO
                    ? new[] { PDOTransmissionType.TPDOSyncAcyclic, PDOTransmissionType.TPDOSyncCyclic, PDOTransmissionType.TPDORTROnly, PDOTransmissionType.TPDOEventDriven }
                    : new[] { PDOTransmissionType.RPDOSync, PDOTransmissionType.RPDOAsync };
            }
        }
        public PDOTransmissionType TransmissionType { get { return CurrentPDO.TransmissionType; } set { CurrentPDO.TransmissionType = value; } }
        public Brush TransmissionTypeColor { get { return ColorOf(CurrentPDO.TransmissionType != CurrentPDOSynch.TransmissionType); } }

        public byte NumberOfSYNCToSendPDO { get { return CurrentPDO.NumberOfSYNCToSendPDO; } set { CurrentPDO.NumberOfSYNCToSendPDO = value; } }
        public Brush NumberOfSYNCToSendPDOColor { get { return ColorOf(CurrentPDO.NumberOfSYNCToSendPDO != CurrentPDOSynch.NumberOfSYNCToSendPDO); } }

        public ushort InhibitTime { get { return CurrentPDO.InhibitTime; } set { CurrentPDO.InhibitTime = value; } }
        public Brush InhibitTimeColor { get { return ColorOf(CurrentPDO.InhibitTime != CurrentPDOSynch.InhibitTime); } }

        public ushort EventTime { get { return CurrentPDO.EventTime; } set { CurrentPDO.EventTime = value; } }
        public Brush EventTimeColor { get { return ColorOf(CurrentPDO.EventTime != CurrentPDOSynch.EventTime); } }

        public ObservableCollection<MCObject> MappedObjects { get; private set; }

        private void LoadMappedObjects()
        {
            _loadingMappedObjects = true;
            MappedObjects.Clear();
            foreach (MCObject mapped in CurrentPDO.MappedObjects)
                MappedObjects.Add(mapped);
            // Padding rows have an empty Index, which the change handler filters out, so they
            // never become part of the mapping.
            while (MappedObjects.Count < CurrentPDO.MaximumMappingCapacity)
                MappedObjects.Add(new MCObject() { Index = "", SubIndex = "", Name = "", DataType = DataTypeValue.None });
            _loadingMappedObjects = false;
        }

        /// <summary>
        /// Rows removed or added in the grid give the PDO its new mapping: the non-empty rows, in
        /// their order.
        /// </summary>
        private void MappedObjects_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_loadingMappedObjects)
                return;
            // For example, eight rows with three filled give a mapping of those three in grid
            // order.
            List<MCObject> mapped = MappedObjects.Where(mcObject => !string.IsNullOrEmpty(mcObject.Index)).ToList();
            CurrentPDO.MappedObjects = mapped;
            // The count is kept equal to the length of the list just stored.
            CurrentPDO.NumberOfMappedObjects = (byte)mapped.Count;
        }
    }
}
