using System.Collections.ObjectModel;
using System.Windows.Input;
using MCManager.Models;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using Telerik.Windows.Controls;

namespace MCManager.ViewModels
{
    /// <summary>
    /// View model of the dialog that lists the objects a write could not set. Like the read errors
    /// dialog, it takes the list from the region context, which printWriteErrors fills before
    /// opening it, and blanks the context.
    /// </summary>
    public class WriteErrorsWindowViewModel
    {
        private ObservableCollection<MCObjectErrorInfo> _errorList;

        public WriteErrorsWindowViewModel()
        {
            IRegionManager regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            _errorList = regionManager.Regions[RegionNames.MainRegion].Context as ObservableCollection<MCObjectErrorInfo>;
            regionManager.Regions[RegionNames.MainRegion].Context = "";

            OkCommand = new DelegateCommand<object>(OnOk);
        }

        public RadWindow Window { get; set; }

        public ObservableCollection<MCObjectErrorInfo> ErrorsList
        {
            get { return _errorList; }
        }

        public ICommand OkCommand { get; private set; }

        public void OnOk(object arg)
        {
            Window.Close();
        }
    }
}
