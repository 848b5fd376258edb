/*
 * Backs a dialog that lists the current controller's objects whose values are not synchronized,
 * and lets the user pick which ones to write. Each MCObject is wrapped in ObjectToDownload, which
 * adds an IsActive selection flag and read-only pass-throughs for the grid columns. A tri-state
 * AllSelected header drives every row's flag, and UpdateAllSelected derives the header back from
 * the rows. OK stores the chosen objects and the commit flag in the controller's ConfigSaver;
 * Cancel stores nothing.
 */
using System;
using System.Collections.ObjectModel;
using Unity;
using Telerik.Windows.Controls;
using MCManager.Views;
using CommonServiceLocator;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Commands;
using MCManager.Models;
using MCManager;
using MCLIB_NET;
using System.Windows;
using System.Windows.Input;

namespace MCManager.ViewModels
{
    /// <summary>
    /// IsActive starts false; the dialog's constructor then sets it on every row through
    /// AllSelected.
    /// </summary>
    public class ObjectToDownload : ViewModelBase
    {
        private bool _bIsActive;
        private MCObject _mcObj;

        public ObjectToDownload(MCObject mcObj)
        {
            _mcObj = mcObj;
        }

        public bool IsActive
        {
            get
            {
                return _bIsActive;
            }
            set
            {
                _bIsActive = value;
                OnPropertyChanged("IsActive");
            }
        }

        public MCObject Object
        {
            get
            {
                return _mcObj;
            }
            set
            {
                _mcObj = value;
                OnPropertyChanged("Object");
            }
        }

        /// <summary>
        /// These getters read the wrapped object on each call and raise no notifications of their
        /// own. Replacing Object raises only "Object", so the column values refresh only when the
        /// grid reads them again.
        /// </summary>
        public string Index
        {
            get
            {
                return _mcObj.Index;
            }
        }
        public string SubIndex
        {
            get
            {
                return _mcObj.SubIndex;
            }
        }

        public string Name
        {
            get
            {
                return _mcObj.Name;
            }
        }

        public string Value
        {
            get
            {
                return _mcObj.Value;
            }
        }

        public string SyncValue
        {
            get
            {
                return _mcObj.SyncValue;
            }
        }

    }

    public class SaveNotSynchReviewWindowViewModel : ViewModelBase
    {
        private readonly IRegionManager _regionManager;
        private MCManagerClass _mcManager;
        private MotionController _myMC;

        private RadWindow _window;

        private bool _bSyncValuesNotNull;
        ObservableCollection<ObjectToDownload> _downloadObjects;
        private bool? _bAllSelected;
        private bool _bCommitChanges;
        private const string sCAllSyncMessage = "All values are synchronized.";


        public SaveNotSynchReviewWindowViewModel()
        {
            _regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            // The shared region Context is cleared on open. This dialog never writes it back and
            // returns its result through ConfigSaver instead.
            _regionManager.Regions[RegionNames.MainRegion].Context = null;
            _mcManager = MCManagerClass.Instance;

            string currentMCName = _mcManager.CurrentDriveInfo.Name;
            _myMC = _mcManager.getOnlineMCByName(currentMCName);

            // With no unsynchronized objects, the row collection is never created and stays null.
            // SyncValuesNotNull is then false, which shows the all-synchronized message instead of
            // the grid.
            ObservableCollection<MCObject> notSyncObjects = _myMC.getNotSyncObjects();

            if (notSyncObjects.Count == 0)
            {
                SyncValuesNotNull = false;
            }
            else
            {
                SyncValuesNotNull = true;

                _downloadObjects = new ObservableCollection<ObjectToDownload>();

                foreach (MCObject obj in notSyncObjects)
                {
                    _downloadObjects.Add(new ObjectToDownload(obj));
                }
            }

            // Runs after the rows exist, so every row starts selected. When the collection is
            // null, UpdateSelectedValues skips the loop.
            AllSelected = true;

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

        public string WarningImage
        {
            get
            {
                return "warning";
            }
        }

        /// <summary>
        /// Setting true or false pushes that value to every row. Null, the mixed state, only
        /// updates the header and leaves the rows as they are.
        /// </summary>
        public bool? AllSelected
        {
            get
            {
                return _bAllSelected;
            }
            set
            {
                _bAllSelected = value;

                OnPropertyChanged("AllSelected");
                UpdateSelectedValues(value);

            }
        }
        
        public bool CommitChanges
        {
            get
            {
                return _bCommitChanges;
            }
            set
            {
                _bCommitChanges = value;
                OnPropertyChanged("CommitChanges");
            }
        }

        public ObservableCollection<ObjectToDownload> DownloadObjects
        {
            get
            {
                return _downloadObjects;
            }
            set
            {
                _downloadObjects = value;
                OnPropertyChanged("DownloadObjects");
            }
        }

        public string AllSyncMessage
        {
            get
            {
                return sCAllSyncMessage;
            }
        }


        public bool SyncValuesNotNull
        {
            get
            {
                return _bSyncValuesNotNull;
            }
            // Raises notifications for the two visibility properties derived from the flag rather
            // than for its own name. MessageVisible and GridVisible are always opposite.
            set
            {
                _bSyncValuesNotNull = value;
                OnPropertyChanged("MessageVisible");
                OnPropertyChanged("GridVisible");
            }
        }

        public Visibility MessageVisible
        {
            get
            {
                if (_bSyncValuesNotNull)
                    return Visibility.Collapsed;

                return Visibility.Visible;
            }
        }

        public Visibility GridVisible
        {
            get
            {
                if (_bSyncValuesNotNull)
                    return Visibility.Visible;

                return Visibility.Collapsed;
            }
        }

        public ICommand OkCommand { get; private set; }
        public void OnOk(object arg)
        {
            // Objects are stored only when rows exist, so for a fully synchronized controller OK
            // acts like Cancel. Unchecked rows are left out; if none is checked, an empty
            // collection is still stored under "ModifiedObjects2Download".
            if (_downloadObjects != null)
            {
                ObservableCollection<MCObject> objectsToSave = new ObservableCollection<MCObject>();
                foreach (ObjectToDownload download in _downloadObjects)
                {
                    if (download.IsActive)
                        objectsToSave.Add(download.Object);
                }

                _myMC.ConfigSaver.addSavedObject("ModifiedObjects2Download", objectsToSave);
                _myMC.ConfigSaver.addSavedObject("ModifiedObjectsCommit", _bCommitChanges);
            }
            this.Window.Close();
        }

        public ICommand CancelCommand { get; private set; }
        public void OnCancel(object arg)
        {
            this.Window.Close();
        }

        /// <summary>
        /// Derives the header state from the rows: true if every row is active, false if none is,
        /// null if they are mixed. Example: rows true, false, true clear both flags and give null.
        /// An empty collection leaves bAllTrue set and yields true. Setting AllSelected to true or
        /// false re-applies that same value to each row, which changes nothing.
        /// </summary>
        internal void UpdateAllSelected()
        {
            bool bAllTrue = true;
            bool bAllFalse = true;

            foreach (ObjectToDownload oDownload in _downloadObjects)
            {
                if (oDownload.IsActive == false)
                    bAllTrue = false;
                if (oDownload.IsActive == true)
                    bAllFalse = false;
            }

            if (bAllTrue)
            {
                AllSelected = true;
            }
            else if (bAllFalse)
            {
                AllSelected = false;
            }
            else
            {
                AllSelected = null;
            }
        }

        private void UpdateSelectedValues(bool? bValue)
        {
            if (bValue.HasValue)
            {
                bool bToggle = bValue.Value;

                if (_downloadObjects != null)
                {
                    foreach (ObjectToDownload download in _downloadObjects)
                    {
                        download.IsActive = bToggle;
                    }
                }
            }
        }
    }
}
