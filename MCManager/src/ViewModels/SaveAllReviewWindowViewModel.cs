/*
 * Backs a confirmation dialog shown before saving all parameters, and passes its answer back
 * through the Prism main region's Context. The constructor clears that Context to null. OK or
 * Cancel stores a SaveAllReviewResult there and closes the window, so the opener can read Context
 * once the dialog has closed; null there means neither button ran. The view must assign Window
 * before either command runs.
 */
using System;
using Unity;
using Telerik.Windows.Controls;
using MCManager.Views;
using CommonServiceLocator;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Commands;
using MCManager.Models;
using MCManager;
using MCLIB_NET;
using System.Windows.Input;

namespace MCManager.ViewModels
{
    public class SaveAllReviewWindowViewModel : ViewModelBase
    {
        private readonly IRegionManager _regionManager;
        private MCManagerClass _mcManager;
        private MotionController _myMC;

        private RadWindow _window;

        private bool _commitChanges;


        public SaveAllReviewWindowViewModel()
        {
            _regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            _regionManager.Regions[RegionNames.MainRegion].Context = null;
            _mcManager = MCManagerClass.Instance;

            string currentMCName = _mcManager.CurrentDriveInfo.Name;
            _myMC = _mcManager.getOnlineMCByName(currentMCName);

            // The initial checkbox state comes from a stored setting; Convert.ToBoolean turns a
            // null value into false.
            CommitChanges = Convert.ToBoolean(MCManager.Models.ConfigurationManager.Instance.GetValue("IsSaveToNonVolatileCheckedInWriteWindow"));

            this.OkCommand = new DelegateCommand<object>(this.OnOk);
            this.CancelCommand = new DelegateCommand<object>(this.OnCancel);
        }


        public RadWindow Window
        {
            get
            {
                return _window;
            }
            set
            {
                _window = value;
            }
        }


        
        public bool CommitChanges
        {
            get
            {
                return _commitChanges;
            }
            set
            {
                _commitChanges = value;
                OnPropertyChanged("CommitChanges");
            }
        }

        


        public ICommand OkCommand { get; private set; }
        public void OnOk(object arg)
        {
            SaveAllReviewResult result = new SaveAllReviewResult(true, CommitChanges);
            _regionManager.Regions[RegionNames.MainRegion].Context = result;
            this.Window.Close();
        }

        public ICommand CancelCommand { get; private set; }
        public void OnCancel(object arg)
        {
            // Cancel still records CommitChanges, but Execute is false, so whoever reads the
            // result can tell the two outcomes apart.
            SaveAllReviewResult result = new SaveAllReviewResult(false, CommitChanges);
            _regionManager.Regions[RegionNames.MainRegion].Context = result;
            this.Window.Close();
        }

    }
}
