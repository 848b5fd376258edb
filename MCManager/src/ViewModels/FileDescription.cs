/*
 * Holds one file name for data binding: setting Name stores the value and raises a change
 * notification for "Name" through ViewModelBase, even when the value is unchanged.
 */
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using MCManager.Models;

namespace MCManager.ViewModels
{
    public class FileDescription : ViewModelBase
    {
        public FileDescription(string name)
        {
            _name = name;
        }

        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }
    }
}
