/*
 * Presents a motion controller's parameter list in a grid, with text filtering, a decimal display
 * switch, and commands that read all values from the drive, write all or only modified values to
 * it, and request a factory-defaults restore. The MotionController setter supplies _myMC, which
 * every other member reads, so it must be set first. Each drive transfer follows the same order: a
 * confirmation or review dialog, then a BackgroundWorker whose DoWork does the network calls off
 * the UI thread. A modal LoadingWindow bound to a LoadingViewModel stays open until the worker's
 * completion handler closes it, applies the results to the controller and raises MCObjects. Review
 * dialogs hand back their choice through the MainRegion Context for write-all and through the
 * controller's ConfigSaver for write-modified.
 */
using MCManager.Models;
using MCManager.Views;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;


namespace MCManager.ViewModels
{
    public class ParametersGridViewModel : ViewModelBase
    {
        #region Constructors

        /// <summary>
        /// Search starts unfiltered; each of the three workers is wired once here to its DoWork and
        /// completion handlers and reused for every later run.
        /// </summary>
        public ParametersGridViewModel()
        {
            // Get a reference to the global Region Manager
            _regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();

            SearchText = "";
            _bIsFiltered = false;
            _filteredObjects = new ObservableCollection<Models.MCObject>();

            // Initialize action commands
            LoadAllCommand = new DelegateCommand<object>(this.OnLoadAll);
            SaveAllCommand = new DelegateCommand<object>(this.OnSaveAll);
            SaveModifiedCommand = new DelegateCommand<object>(this.OnSaveModified);
            SearchCommand = new DelegateCommand<object>(this.OnSearch);
            RestoreDefaultValuesCommand = new DelegateCommand<object>(this.OnRestoreDefaultValues);

            bWorkerLoadAll = new BackgroundWorker();
            this.bWorkerLoadAll.DoWork += new DoWorkEventHandler(WorkerDoLoad);
            this.bWorkerLoadAll.RunWorkerCompleted += new RunWorkerCompletedEventHandler(WorkerLoadCompleted);

            bWorkerSaveAll = new BackgroundWorker();
            this.bWorkerSaveAll.DoWork += new DoWorkEventHandler(WorkerDoSave);
            this.bWorkerSaveAll.RunWorkerCompleted += new RunWorkerCompletedEventHandler(WorkerSaveCompleted);

            bWorkerSaveNotSync = new BackgroundWorker();
            this.bWorkerSaveNotSync.DoWork += new DoWorkEventHandler(WorkerDoSaveNotSync);
            this.bWorkerSaveNotSync.RunWorkerCompleted += new RunWorkerCompletedEventHandler(WorkerSaveNotSyncCompleted);
        }

        #endregion //Constructors

        #region Public Properties

        public string LoadAllImage
        {
            get
            {
                return (string)ResourceNames.ImageConverter.Convert(null, null, "read_params_24.png", null);
            }
        }
        public string SaveAllImage
        {
            get
            {
                return (string)ResourceNames.ImageConverter.Convert(null, null, "write_params_24.png", null);
            }
        }

        public string RestoreDefaultsIcon
        {
            get
            {
                return (string)ResourceNames.ImageConverter.Convert(null, null, "factory_defaults_24.png", null);
            }
        }


        /// <summary>
        /// Write-only: assigning a controller raises IsDecimal and MCObjects so bindings re-read
        /// both from the new controller.
        /// </summary>
        public MotionController MotionController
        {
            set
            {
                _myMC = value;
                OnPropertyChanged("IsDecimal");
                OnPropertyChanged("MCObjects");
            }
        }

        /// <summary>
        /// The getter returns convertValues of the filtered list while a search is active,
        /// otherwise of the full register list, formatted according to IsDecimal. Setting replaces
        /// the controller's register list.
        /// </summary>
        public ObservableCollection<MCObject> MCObjects
        {
            get
            {
                
                if (_bIsFiltered)
                    return _myMC.convertValues(IsDecimal, _filteredObjects);
                else
                    return _myMC.convertValues(IsDecimal);
            }

            set
            {
                _myMC.RegisterList = value;

                OnPropertyChanged("MCObjects");
            }
        }

        /// <summary>
        /// Stored on the controller rather than here, so the choice follows the controller;
        /// changing it raises MCObjects because the displayed values must be converted again.
        /// </summary>
        public bool IsDecimal
        {
            get
            {
                return _myMC.DecimalValues;
            }
            set
            {
                _myMC.DecimalValues = value;
                OnPropertyChanged("IsDecimal");
                OnPropertyChanged("MCObjects");
            }
        }


        public string SearchText
        {
            get
            {
                return _sSearchText;
            }
            set
            {
                _sSearchText = value; OnPropertyChanged("SearchText");
            }
        }

        /// <summary>
        /// Lets other code make the grid re-read the values after the controller changed them.
        /// </summary>
        public void RefreshValues()
        {
            this.OnPropertyChanged("MCObjects");
        }


        #endregion

        #region Search CMD

        //Functions for Search
        public ICommand SearchCommand
        {
            get;
            private set;
        }


        /// <summary>
        /// A non-empty search rebuilds _filteredObjects from scratch; null or empty text turns
        /// filtering off. A top-level object is added if its name or its index text contains the
        /// search text, ignoring case. Only when neither matches are its sub-objects checked, by
        /// name alone. Searching acc adds a parent named Acceleration but none of its sub-objects,
        /// while a parent with no match adds each of its sub-objects whose name contains acc.
        /// </summary>
        public void OnSearch(object arg)
        {
            if (_sSearchText != null && _sSearchText != "")
            {
                _bIsFiltered = true;
                _filteredObjects.Clear();
                // Any exception during the scan ends it, keeping the matches added so far, and the
                // grid still refreshes below.
                try
                {
                    foreach (Models.MCObject obj in _myMC.RegisterList)
                    {
                        if (obj.Name.ToLower().Contains(_sSearchText.ToLower()))
                        {
                            _filteredObjects.Add(obj);
                        
                        }
                        else if ((obj.Index).ToString().ToLower().Contains(_sSearchText.ToLower()))
                        {
                            _filteredObjects.Add(obj);
                        }
                        else if (obj.SubNumber > 0)
                        {
                            foreach (Models.MCObject subObj in obj.SubObjects)
                            {
                                if (subObj.Name.ToLower().Contains(_sSearchText.ToLower()))
                                {
                                    _filteredObjects.Add(subObj);

                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            else
            {
                _bIsFiltered = false;
            }
            OnPropertyChanged("MCObjects");
        }



        #endregion //Search CMD
        #region Load All CMD

        public ICommand LoadAllCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Asks first because reading replaces values the user changed; onCloseLoad starts the read
        /// when confirmed.
        /// </summary>
        public void OnLoadAll(object arg)
        {
            string sTitle = "Read All Parameters";

            string sMsg = "This will overwrite user-modified values." +
                            "\n\nDo you want to continue?";

            UserInteractionWindow window = new UserInteractionWindow(UserWindowType.Confirm,
                                                                     sTitle,
                                                                     sMsg,
                                                                     "", "")
            {
                Owner = Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
            };

            window.Closed += onCloseLoad;
            window.ShowDialog();
           
        }


        /// <summary>
        /// The worker starts before the modal loading window is shown, because ShowDialog blocks
        /// here until WorkerLoadCompleted closes the window through vmLoad. If a read is already
        /// running, no second one starts.
        /// </summary>
        private void onCloseLoad(object sender, WindowClosedEventArgs e)
        {
            if (e.DialogResult == true)
            {
                if (!bWorkerLoadAll.IsBusy)
                    bWorkerLoadAll.RunWorkerAsync();

                vmLoad = new LoadingViewModel();
                vmLoad.IsBusy = true;
                vmLoad.Message = "Reading parameters from drive...";

                LoadingWindow window = new LoadingWindow()
                                        {
                                                Height = 150,
                                                Width = 250,
                                                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                                Owner = Application.Current.MainWindow,
                                                Header = "Please wait",
                                                ResizeMode = System.Windows.ResizeMode.NoResize,
                                                CanMove = false,
                                        };

                window.setDataContext(vmLoad);                        
                window.ShowDialog();
            }
        }

        /// <summary>
        /// Runs on the worker thread. On an exception the error is shown and e.Result stays null,
        /// so WorkerLoadCompleted leaves the controller's values as they are.
        /// </summary>
        private void WorkerDoLoad(object sender, DoWorkEventArgs e)
        {
            try
            {
                ObservableCollection<MCObjectIOResult> results = _myMC.loadValuesFromNetwork();

                ObservableCollection<MCObject> list = _myMC.getObjectsfromIOResult(results);
                ObservableCollection<MCObjectErrorInfo> errors = _myMC.getErrorsfromIOResult(results);

                if (errors.Count > 0)
                {

                    // DoWork runs off the UI thread, so showing the errors is marshalled to the
                    // dispatcher, and Invoke waits until they have been shown. Partial failures
                    // still return the objects that were read.
                    Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                                          new Action(delegate { _myMC.printReadErrors(errors); }));
                }

                e.Result = list;
            }
            catch (Exception)
            {
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                                      new Action(delegate
                                                      {
                                                          MCManagerClass.ShowError("Read Values", "Unable to Read Parameters from Drive");
                                                      }));
            }
            
        }

        /// <summary>
        /// Closes the loading window first so it goes away on failure too. A null Result means
        /// WorkerDoLoad caught an exception and has already reported it.
        /// </summary>
        private void WorkerLoadCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            vmLoad.IsBusy = false;
            vmLoad.OnClose(null);

            if (e.Result == null)
                return;


            // Applies every value read to the controller, then refreshes the grid.
            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, 
                                                    new Action(delegate { _myMC.setAllControllerNetworkValues((ObservableCollection<MCObject>)e.Result);

                                                    OnPropertyChanged("MCObjects");
                                                        }));
        }


        #endregion //Load All CMD

        #region Save All CMD

        public ICommand SaveAllCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// SaveAllReviewWindow leaves a SaveAllReviewResult in the MainRegion Context, and null
        /// there means no choice was made. The Context is reset to null after reading so the next
        /// call cannot reuse an old result. Nothing is written unless Execute is set, and Commit
        /// decides whether a commit follows the write.
        /// </summary>
        public void OnSaveAll(object arg)
        {
            SaveAllReviewWindow window = new SaveAllReviewWindow()
            {
                Header = "Write All Parameters",
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Owner = Application.Current.MainWindow,
                HideMaximizeButton = true,
                HideMinimizeButton = true,
                CanClose = true,
                MaxHeight = 900


            };

            
            window.ShowDialog();

            var context = _regionManager.Regions["MainRegion"].Context;

            if (context != null)
            {
                SaveAllReviewResult result = (SaveAllReviewResult)context;
                _regionManager.Regions["MainRegion"].Context = null;

                if (result.Execute)
                {
                    StartDownloadAll(result.Commit);

                }
            }                 
        }

        /// <summary>
        /// Passes commit to the worker as its argument, then blocks in the modal loading window
        /// until WorkerSaveCompleted closes it through vmSave.
        /// </summary>
        private void StartDownloadAll(bool commit)
        {
            if (!bWorkerSaveAll.IsBusy)
                bWorkerSaveAll.RunWorkerAsync(commit);

            vmSave = new LoadingViewModel();
            vmSave.IsBusy = true;
            vmSave.Message = "Writing parameters to drive...";

            LoadingWindow window = new LoadingWindow()
            {
                Height = 150,
                Width = 250,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Header = "Please wait",
                ResizeMode = System.Windows.ResizeMode.NoResize,
                CanMove = false,
            };

            window.setDataContext(vmSave);

            window.ShowDialog();
        }

        /// <summary>
        /// A missing argument means no commit. Exceptions from saveValuesToNetwork are not caught
        /// here; BackgroundWorker hands them to WorkerSaveCompleted through e.Error. Per-object
        /// write errors are shown, but the returned objects are still kept.
        /// </summary>
        private void WorkerDoSave(object sender, DoWorkEventArgs e)
        {
            bool commit = false;

            if (e.Argument != null)
                commit = (bool)e.Argument;

            ObservableCollection<MCObjectIOResult> results = _myMC.saveValuesToNetwork();

            ObservableCollection<MCObject> list = _myMC.getObjectsfromIOResult(results);
            ObservableCollection<MCObjectErrorInfo> errors = _myMC.getErrorsfromIOResult(results);

            if (errors.Count > 0)
            {
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                        new Action(delegate { _myMC.printWriteErrors(errors); }));

            }

            e.Result = list;

            // Commit runs only after the write, and a commit failure is reported without
            // discarding the write results already stored in e.Result.
            if (commit)
            {
                try
                {
                _myMC.CommitParameters();
                }
                catch (Exception)
                {
                    Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                                          new Action(delegate
                                                          {
                                                              MCManagerClass.ShowError("Save Values", "Unable to Commit Parameters to Drive");
                                                          }));
                       
                }
            }
        }

        /// <summary>
        /// When e.Error is set, reading Result would throw, so the handler reports the failure and
        /// returns before touching it.
        /// </summary>
        private void WorkerSaveCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            vmSave.IsBusy = false;
            vmSave.OnClose(null);

            if (e.Error != null)
            {
                MCManagerClass.ShowError("Save Values", "Unable to Write Parameters to Drive");
                return;
            }

            // Applies all returned values to the controller, then refreshes the grid.
            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                                        new Action(delegate { _myMC.setAllControllerNetworkValues((ObservableCollection<MCObject>)e.Result);

                                                            OnPropertyChanged("MCObjects");
                                                        }));
        }


        #endregion //Save All CMD

        #region SaveNotSync

        public ICommand SaveModifiedCommand
        {
            get;
            private set;
        }

        
       
        /// <summary>
        /// SaveNotSynchReviewWindow leaves its selection in the controller's ConfigSaver under
        /// ModifiedObjects2Download and its commit choice under ModifiedObjectsCommit. A null or
        /// empty selection writes nothing. Both entries and both fields are cleared afterwards.
        /// StartSynch returns only once the loading window has closed, so the worker has finished
        /// reading _notSyncObjects and _bCommit by then.
        /// </summary>
        public void OnSaveModified(object arg)
        {
            
            SaveNotSynchReviewWindow window = new SaveNotSynchReviewWindow()
            {
                Header = "Write Modified to Drive",
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Owner = Application.Current.MainWindow,
            };


            window.ShowDialog();

            _notSyncObjects = (ObservableCollection<MCObject>)_myMC.ConfigSaver.getSavedObject("ModifiedObjects2Download");
            

            if (_notSyncObjects != null)
            {
                if(_notSyncObjects.Count > 0)
                {
                    // Read only when there is something to write; the cast expects the review
                    // window to have stored a bool.
                    _bCommit = (bool)_myMC.ConfigSaver.getSavedObject("ModifiedObjectsCommit");
                    StartSynch();
                }
            }

            _myMC.ConfigSaver.addSavedObject("ModifiedObjects2Download",null);
            _myMC.ConfigSaver.addSavedObject("ModifiedObjectsCommit",null);

            _notSyncObjects = null;
            _bCommit = false;
        }

        /// <summary>
        /// vmSave is created before the worker starts, since WorkerSaveNotSyncCompleted closes the
        /// window through it; the modal ShowDialog then blocks until that happens.
        /// </summary>
        private void StartSynch()
        {
            vmSave = new LoadingViewModel();
            vmSave.IsBusy = true;
            vmSave.Message = "Writing parameters to drive...";

            LoadingWindow window = new LoadingWindow()
            {
                Height = 150,
                Width = 250,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Header = "Please wait",
                ResizeMode = System.Windows.ResizeMode.NoResize,
                CanMove = false,
            };

            window.setDataContext(vmSave);

            if (!bWorkerSaveNotSync.IsBusy)
                bWorkerSaveNotSync.RunWorkerAsync();

            window.ShowDialog();

        }

        /// <summary>
        /// Writes only the objects chosen in the review window, using the fields set by
        /// OnSaveModified; commit follows the same rules as in WorkerDoSave.
        /// </summary>
        private void WorkerDoSaveNotSync(object sender, DoWorkEventArgs e)
        {
            ObservableCollection<MCObjectIOResult> results = _myMC.saveNotSyncValuesToNetwork(_notSyncObjects);

            ObservableCollection<MCObject> list = _myMC.getObjectsfromIOResult(results);
            ObservableCollection<MCObjectErrorInfo> errors = _myMC.getErrorsfromIOResult(results);

            if (errors.Count > 0)
            {
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                        new Action(delegate { _myMC.printWriteErrors(errors); }));

            }

            e.Result = list;

            if (_bCommit)
            {
                try
                {
                    _myMC.CommitParameters();
                }
                catch (Exception)
                {
                    Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                                          new Action(delegate
                                                          {
                                                              MCManagerClass.ShowError("Save Values", "Unable to Commit Parameters to Drive");
                                                          }));

                }
            }
        }



        /// <summary>
        /// Unlike the other two completion handlers, this one applies the results with
        /// setControllerNetworkValues, and it skips the update when no application or dispatcher is
        /// available.
        /// </summary>
        private void WorkerSaveNotSyncCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            vmSave.IsBusy = false;
            vmSave.OnClose(null);

            if (e.Error != null)
            {
                MCManagerClass.ShowError("Save Values", "Unable to Write Parameters to Drive");
                return;
            }

            if (Application.Current != null && Application.Current.Dispatcher != null)
            {
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                                             new Action(delegate { _myMC.setControllerNetworkValues((ObservableCollection<MCObject>)e.Result);

                                                                 OnPropertyChanged("MCObjects");
                                                             }));
            }

        }




        #endregion

        #region Restore CMD
        public ICommand RestoreDefaultValuesCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Asks for confirmation; OnClosedRestore does the write.
        /// </summary>
        public void OnRestoreDefaultValues(object arg)
        {
            UserInteractionWindow window = new Views.UserInteractionWindow(UserWindowType.Confirm,
                                                                           "Restore Defaults",
                                                                           "This will restore all the drive parameter to their default factory values.\n\nNew values will be available at next Power On.\n\nContinue anyway?",
                                                                           "","")
            {
                Owner = Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
            };

            window.Closed += OnClosedRestore;
            window.ShowDialog();
        }

        /// <summary>
        /// On confirmation, writes a fixed value to the object at index 0x1011, sub-index 0x01,
        /// directly from the UI thread and without a loading window. If the controller has no such
        /// object, nothing is written and the user is not told.
        /// </summary>
        private void OnClosedRestore(object sender, WindowClosedEventArgs e)
        {
            if (e.DialogResult == true)
            {
                MCObject obj = _myMC.getObjectByIndex("0x1011", "0x01");

                if (obj !=null)
                {
                    obj.Value = "0x64616f6c";
                    _myMC.writeMCObjectToNetwork(obj);
                }
            }
        } 
        #endregion

        #region Get Size of Param
        /// <summary>
        /// Returns the sub-object count that the controller reports for the given index text.
        /// </summary>
        public byte getNumSubObjects(String sIndex)
        {
            return _myMC.getObjectSubNumber(sIndex);
        }
        #endregion
        #region Private Members

        private readonly IRegionManager _regionManager;
        private MCManager.Models.MotionController _myMC;

        /// <summary>
        /// Each worker is reused across runs; IsBusy keeps a new run from starting while the
        /// previous one is still going.
        /// </summary>
        private BackgroundWorker bWorkerLoadAll;
        private BackgroundWorker bWorkerSaveAll;
        private BackgroundWorker bWorkerSaveNotSync;

        /// <summary>
        /// Shared by the write-all and write-modified paths; each start assigns a new instance for
        /// its own loading window.
        /// </summary>
        private LoadingViewModel vmSave;
        private LoadingViewModel vmLoad;

        private String _sSearchText;
        /// <summary>
        /// True while a non-empty search is active; it selects _filteredObjects as the grid's
        /// source.
        /// </summary>
        private bool _bIsFiltered;

        private ObservableCollection<Models.MCObject> _filteredObjects;

        /// <summary>
        /// Set by OnSaveModified for one write-modified run and read by WorkerDoSaveNotSync.
        /// </summary>
        ObservableCollection<MCObject> _notSyncObjects;

        bool _bCommit;

        #endregion //Private Members
    }
}
