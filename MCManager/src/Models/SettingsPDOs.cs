using System.Collections.ObjectModel;
using Telerik.Windows.Controls;

namespace MCManager.Models
{
    /// <summary>
    /// PDOs configuration: TPDOs + RPDOs
    /// </summary>
    public class SettingsPDOs : ViewModelBase
    {

        /// <summary>
        /// Positions in SettingPDOCollection. They hold only while the constructor adds the four
        /// TPDOs first (0 to 3) and then the four RPDOs (4 to 7).
        /// </summary>
        public const int TPDO1index = 0x00;         // 1st TPDO
        public const int TPDO2index = 0x01;         // 2nd TPDO
        public const int TPDO3index = 0x02;         // 3rd TPDO
        public const int TPDO4index = 0x03;         // 4th TPDO
        public const int RPDO1index = 0x04;         // 1st RPDO
        public const int RPDO2index = 0x05;         // 2nd RPDO
        public const int RPDO3index = 0x06;         // 3rd RPDO
        public const int RPDO4index = 0x07;         // 4th RPDO

        private ObservableCollection<SettingsPDO> _settingPDOCollection;
        private MotionController _ownerMotionController;

        public SettingsPDOs(MotionController motionController)
        {
            _ownerMotionController = motionController;
            _settingPDOCollection = new ObservableCollection<SettingsPDO>();
            // Keep this order in step with the index constants above.
            _settingPDOCollection.Add(new SettingsPDO(PDOType.TPDO));
            _settingPDOCollection.Add(new SettingsPDO(PDOType.TPDO));
            _settingPDOCollection.Add(new SettingsPDO(PDOType.TPDO));
            _settingPDOCollection.Add(new SettingsPDO(PDOType.TPDO));
            _settingPDOCollection.Add(new SettingsPDO(PDOType.RPDO));
            _settingPDOCollection.Add(new SettingsPDO(PDOType.RPDO));
            _settingPDOCollection.Add(new SettingsPDO(PDOType.RPDO));
            _settingPDOCollection.Add(new SettingsPDO(PDOType.RPDO));
            // Every PDO forwards its property changes through SettingsPDOs_PropertyChanged.
            _settingPDOCollection[0].PropertyChanged += SettingsPDOs_PropertyChanged;
            _settingPDOCollection[1].PropertyChanged += SettingsPDOs_PropertyChanged; ;            
            _settingPDOCollection[2].PropertyChanged += SettingsPDOs_PropertyChanged; ;            
            _settingPDOCollection[3].PropertyChanged += SettingsPDOs_PropertyChanged; ;            
            _settingPDOCollection[4].PropertyChanged += SettingsPDOs_PropertyChanged; ;            
            _settingPDOCollection[5].PropertyChanged += SettingsPDOs_PropertyChanged;            
            _settingPDOCollection[6].PropertyChanged += SettingsPDOs_PropertyChanged; ;
            _settingPDOCollection[7].PropertyChanged += SettingsPDOs_PropertyChanged;
            this.OnPropertyChanged("SettingPDOCollection");
            // Any change raised on this object, including one forwarded from a PDO, refreshes both
            // the Communications and the PDO not-sync icons.
            this.PropertyChanged += SettingsProfiler_PropertyChanged;          
        }


        /// <summary>
        /// Collection of PDOs
        /// </summary>
        public ObservableCollection<SettingsPDO> SettingPDOCollection
        {
            // Fixed at eight entries; there is no setter.
            get
            {                               
                return _settingPDOCollection;
            }
        }

        /// <summary>
        /// Recieves the property changes of each PDO register and notifies the PDO register change to update
        /// the not syncronized icon in the tree view
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SettingsPDOs_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Re-raising here also fires SettingsProfiler_PropertyChanged, so one PDO change
            // refreshes the PDO icon twice and the Communications icon once.
            this.OnPropertyChanged(e.PropertyName);
            CategoryHelper.UpdateNodeNotSyncImageVisibilityFromCategory(Category.PDO, _ownerMotionController);
        }

        /// <summary>
        /// Recieves the property changes of parameter and notifies the PDO register change to update
        /// the not syncronized icon in the tree view
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SettingsProfiler_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            CategoryHelper.UpdateNodeNotSyncImageVisibilityFromCategory(Category.Communications, _ownerMotionController);
            CategoryHelper.UpdateNodeNotSyncImageVisibilityFromCategory(Category.PDO, _ownerMotionController);
        }

    }
}
