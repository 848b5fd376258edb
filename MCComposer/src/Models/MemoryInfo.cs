using Telerik.Windows.Controls;

namespace MCComposer.Models
{
    /// <summary>
    /// Memory figures of a macro or a file, changed in place so bindings to them stay attached.
    /// </summary>
    public class MemoryInfo : ViewModelBase
    {
        private int _usedMemory;
        private int _freeMemory;
        private int _reservedMemory;

        public int UsedMemory
        {
            get { return _usedMemory; }
            set { _usedMemory = value; OnPropertyChanged("UsedMemory"); }
        }

        public int FreeMemory
        {
            get { return _freeMemory; }
            set { _freeMemory = value; OnPropertyChanged("FreeMemory"); }
        }

        public int ReservedMemory
        {
            get { return _reservedMemory; }
            set { _reservedMemory = value; OnPropertyChanged("ReservedMemory"); }
        }
    }
}
