/*
 * Drives the editor for one composer macro: it wraps a ComposerMacro, exposes its function list to
 * a grid and turns toolbar commands into edits on that macro. Most edits follow the same path:
 * change the macro, raise Functions, call UpdateMemoryCharts (recompute memory, refresh charts
 * through SizeRecalcCommand, set toolbar button states, rebuild MacroErrors), then report a
 * selection through FunctionSelectionCommand. Toolbar buttons are found by name, so the toolbar
 * has to exist before anything sets their state. Writing to the drive runs on a BackgroundWorker
 * behind a confirmation dialog and a modal progress window that the completion handler closes.
 * OnClose detaches from the macro and tells the owner with a null macro selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using MCComposer.Models;
using MCComposer.Views;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using Microsoft.Win32;
using MCManager.Models;
using MCManager.ViewModels;
using MCManager.Views;
using Telerik.Windows.Controls;

namespace MCComposer.ViewModels
{
    //---------------------------------------------------------------------------
    // CLASS NAME: MacroViewModel
    //---------------------------------------------------------------------------
    public class MacroViewModel : ViewModelBase
    {
        #region events

        public event EventHandler MacroErrorsChanged;
        /// <summary>
        /// Rebuilt from scratch by CheckErrors, with one entry for each function whose Error is not
        /// NoError, in function order.
        /// </summary>
        public ObservableCollection<MacroError> MacroErrors { get; set; }

        #endregion


        #region constructors

        //---------------------------------------------------------------------------
        // NAME:		MacroViewModel
        // DESCRIPTION:	Constructor
        //---------------------------------------------------------------------------
        public MacroViewModel(RadWindow composerWindow, MotionController mc, ComposerMacro macro, ICommand macroSelectionCommand, ICommand sizeRecalcCommand, ICommand functionSelectionCommand, OnChangedValuesDelegate functionValesDelegate)
        {
            // Order in this constructor matters. Commands are created before CreateToolbarItems
            // because the buttons capture them.
            _regionManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<IRegionManager>();
            _window = composerWindow;
            _myMC = mc;
            _macro = macro;
            _functionValesChangedDelegate = functionValesDelegate;
            MacroSelectionCommand = macroSelectionCommand;
            SizeRecalcCommand = sizeRecalcCommand;
            FunctionSelectionCommand = functionSelectionCommand;
            AddFunctionCommand = new DelegateCommand(OnAddFunction);
            DeleteFunctionCommand = new DelegateCommand(OnDeleteFunction);
            DeleteAllFunctionsCommand = new DelegateCommand(OnDeleteAllFunctions);
            UndoCommand = new DelegateCommand(OnUndo);
            RedoCommand = new DelegateCommand(OnRedo);
            CopyMoveMacroCommand = new DelegateCommand(OnCopyMoveMacro);
            SaveMacroFileCommand = new DelegateCommand(OnSaveMacroFile);
            DownloadMacroCommand = new DelegateCommand(OnDownloadMacro);

            // A single worker is wired here and reused for every write. DoWork runs off the UI
            // thread, and RunWorkerCompleted comes back on the thread that started it.
            _bWorkerDownloadMacro = new BackgroundWorker();
            _bWorkerDownloadMacro.DoWork += WorkerDoDownloadMacro;
            _bWorkerDownloadMacro.RunWorkerCompleted += WorkerDownloadMacroCompleted;

            MacroErrors = new ObservableCollection<MacroError>();
            MacroErrors.CollectionChanged += MacroErrors_CollectionChanged;

            // Edits made on the macro elsewhere re-run CheckErrors through this subscription.
            // OnClose and UpdateFunctions detach it.
            _macro.MacroFunctionsChanged += OnMacroFunctionsChanged;
            // Function types, the default type and the type-changed delegate must all exist before
            // CreateToolbarItems hands them to the combobox. The toolbar must then exist before
            // UpdateMemoryCharts enables its buttons by name.
            CreateFunctionTypes();
            _functionTypeChanged = OnFunctionTypeChanged;
            CreateToolbarItems();
            UpdateMemoryCharts();
            // This works before GridView is assigned, because SelectFunction touches the grid only
            // for a non-null function. It still sends the macro number with no function to
            // FunctionSelectionCommand.
            SelectFunction(null);
        }

        /// <summary>
        /// Fires for every collection change, so one CheckErrors pass raises one event for the
        /// Clear and one for each Add. Two errors give three events, each carrying the whole
        /// collection.
        /// </summary>
        private void MacroErrors_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            MacroErrorsEventArgs args = new MacroErrorsEventArgs(MacroErrors);
            MacroErrorsChanged?.Invoke(this, args);
        }

        #endregion


        #region methods

        //---------------------------------------------------------------------------
        // NAME:		MacroMoved
        //---------------------------------------------------------------------------
        public void MacroMoved()
        {
        }

        #endregion


        #region fields

        private readonly IRegionManager _regionManager;

        //---------------------------------------------------------------------------
        // NAME:		MyMC
        // DESCRIPTION:	Associated MotionController
        //---------------------------------------------------------------------------
        private MotionController _myMC;

        //---------------------------------------------------------------------------
        // NAME:		Macro
        // DESCRIPTION:	Associated macro
        //---------------------------------------------------------------------------
        public ComposerMacro _macro;

        //---------------------------------------------------------------------------
        // FIELD NAME:	Window
        // DESCRIPTION:	Winow containing ComposerWindow
        //---------------------------------------------------------------------------
        private RadWindow _window;

        //---------------------------------------------------------------------------
        // FIELD NAME:	GridView
        // DESCRIPTION:	GridView containing function's list
        //---------------------------------------------------------------------------
        private RadGridView _gridView;

        //---------------------------------------------------------------------------
        // FIELD NAME:	ToolbarItems
        // DESCRIPTION:	Toolbar of Composer window
        //---------------------------------------------------------------------------
        private ObservableCollection<IToolbarElement> _toolbarItems;

        //---------------------------------------------------------------------------
        // FIELD NAME:	SelectedFunction
        // DESCRIPTION:	Current selected function
        //---------------------------------------------------------------------------
        private IComposerFunction _selectedFunction;

        //---------------------------------------------------------------------------
        // FIELD NAME:	FunctionValesChangedDelegate
        // DESCRIPTION:	Event Handler when function values have changed
        //---------------------------------------------------------------------------
        private OnChangedValuesDelegate _functionValesChangedDelegate;

        //---------------------------------------------------------------------------
        // FIELD NAME:	_selectedFunctionType
        // DESCRIPTION:	Type of the function currently selected
        //---------------------------------------------------------------------------
        private string _selectedFunctionType;

        //---------------------------------------------------------------------------
        // FIELD NAME:	_functionTypes
        // DESCRIPTION:	List of possible function types
        //---------------------------------------------------------------------------
        private ObservableCollection<string> _functionTypes;

        //---------------------------------------------------------------------------
        // FIELD NAME:	_functionTypeChanged
        // DESCRIPTION:	Event Handler when function type have been selected
        //---------------------------------------------------------------------------
        private SelectedFunctionTypeDelegate _functionTypeChanged;

        //---------------------------------------------------------------------------
        // FIELD NAME:	_bWorkerDownloadMacro
        // DESCRIPTION:	WorkerThread used to Download Macro to motor
        //---------------------------------------------------------------------------
        BackgroundWorker _bWorkerDownloadMacro;

        //---------------------------------------------------------------------------
        // FIELD NAME:	_loadingWindow
        // DESCRIPTION:	Progress bar window
        //---------------------------------------------------------------------------
        LoadingWindow _loadingWindow;

        //---------------------------------------------------------------------------
        // FIELD NAME:	loadingViewModel
        // DESCRIPTION:	ViewModel associate to _loadingWindow
        //---------------------------------------------------------------------------
        LoadingViewModel _loadingViewModel;

        //---------------------------------------------------------------------------
        // FIELD NAME:	_bErrorFound
        // DESCRIPTION:	Indicates if errors have being found while writing Macro
        //---------------------------------------------------------------------------
        bool _bErrorFound;

        //---------------------------------------------------------------------------
        // FIELD NAME:	_sErrorDescription
        // DESCRIPTION:	Error description
        //---------------------------------------------------------------------------
        string _sErrorDescription;

        /// <summary>
        /// Set only by OnClosedDownloadMacro when the confirmation dialog closes with DialogResult
        /// true, and reset before each prompt.
        /// </summary>
        private bool bExecuteDownload;

        /// <summary>
        /// The folder part (with its trailing backslash) and the file part of the last chosen save
        /// path, split by OnSaveMacroFile.
        /// </summary>
        private string sMacrosFilePath;
        private string sMacrosFileName;

        #endregion


        #region properties

        //---------------------------------------------------------------------------
        // PROPERTY NAME:	Window
        // DESCRIPTION:		Gets/sets Window
        //---------------------------------------------------------------------------
        public RadWindow Window
        {
            get { return _window; }
            set
            {
                _window = value;
                OnPropertyChanged("Window");
            }
        }

        //---------------------------------------------------------------------------
        // PROPERTY NAME:	MacroNumber
        // DESCRIPTION:		Gets macro number
        //---------------------------------------------------------------------------
        public UInt16 MacroNumber
        {
            // Read live from the wrapped macro, so it follows the replacement macro after
            // UpdateFunctions.
            get { return _macro.Number; }
        }

        //---------------------------------------------------------------------------
        // PROPERTY NAME:	ToolbarItems
        // DESCRIPTION:		Gets/Sets the toolbar items list
        //---------------------------------------------------------------------------
        public ObservableCollection<IToolbarElement> ToolbarItems
        {
            get { return _toolbarItems; }
            set
            {
                _toolbarItems = value;
                OnPropertyChanged("ToolbarItems");
            }
        }

        //---------------------------------------------------------------------------
        // PROPERTY NAME:	AddFunctionImage
        // DESCRIPTION:		Gets the image assigned to AddFunctionCommand
        //---------------------------------------------------------------------------
        public string AddFunctionImage
        {
            get { return "../Resources/add.png"; }
        }

        //---------------------------------------------------------------------------
        // PROPERTY NAME:	DeleteFunctionImage
        // DESCRIPTION:		Gets the image assigned to DeleteFunctionCommand
        //---------------------------------------------------------------------------
        public string DeleteFunctionImage
        {
            get { return "../Resources/remove.png"; }
        }

        //---------------------------------------------------------------------------
        // PROPERTY NAME:	DeleteAllFunctionsImage
        // DESCRIPTION:		Gets the image assigned to DeleteAllFunctionsCommand
        //---------------------------------------------------------------------------
        public string DeleteAllFunctionsImage
        {
            get { return "../Resources/removeAll.png"; }
        }

        //---------------------------------------------------------------------------
        // PROPERTY NAME:	UnDoImage
        // DESCRIPTION:		Gets the image assigned to UnDoCommand
        //---------------------------------------------------------------------------
        public string UnDoImage
        {
            get { return "../Resources/undo.png"; }
        }

        //---------------------------------------------------------------------------
        // PROPERTY NAME:	ReDoImage
        // DESCRIPTION:		Gets the image assigned to ReDoCommand
        //---------------------------------------------------------------------------
        public string ReDoImage
        {
            get { return "../Resources/redo.png"; }
        }

        //---------------------------------------------------------------------------
        // PROPERTY NAME:	Functions
        // DESCRIPTION:		Gets/Sets the functions of the macro
        //---------------------------------------------------------------------------
        public ObservableCollection<IComposerFunction> Functions
        {
            // Passes straight through to the macro's collection. Handlers raise Functions after
            // editing the model so the grid re-reads it.
            get { return _macro.Functions; }
            set
            {
                _macro.Functions = value;
                OnPropertyChanged("Functions");
            }
        }

        //---------------------------------------------------------------------------
        // PROPERTY NAME:	SelectedFunctionType
        // DESCRIPTION:		Gets/Sets the current selected function type
        //---------------------------------------------------------------------------
        public string SelectedFunctionType
        {
            // Holds display text, either a Description or an enum name. OnAddFunction strips its
            // spaces to parse it back into EFunctionType.
            get { return _selectedFunctionType; }
            set
            {
                _selectedFunctionType = value;
                OnPropertyChanged("SelectedFunctionType");
            }
        }

        //---------------------------------------------------------------------------
        // PROPERTY NAME:	FunctionTypes
        // DESCRIPTION:		Gets/Sets the function type list
        //---------------------------------------------------------------------------
        public ObservableCollection<string> FunctionTypes
        {
            get { return _functionTypes; }
            set
            {
                _functionTypes = value;
                OnPropertyChanged("FunctionTypes");
            }
        }

        //---------------------------------------------------------------------------
        // PROPERTY NAME:	SelectedFunction
        // DESCRIPTION:		Gets/Sets the current selected function
        //---------------------------------------------------------------------------
        public IComposerFunction SelectedFunction
        {
            get { return _selectedFunction; }
            // Setting this only stores the value and notifies. Unlike SelectFunction, it neither
            // informs FunctionSelectionCommand nor updates the Delete button.
            set
            {
                _selectedFunction = value;
                OnPropertyChanged("SelectedFunction");
            }
        }

        //---------------------------------------------------------------------------
        // PROPERTY NAME:	GridView
        // DESCRIPTION:		Gets/Sets GridView
        //---------------------------------------------------------------------------
        public RadGridView GridView
        {
            get { return _gridView; }
            set
            {
                _gridView = value;
                OnPropertyChanged("GridView");
            }
        }


        #endregion


        #region commands

        /// <summary>
        /// All three are supplied by the owner. MacroSelectionCommand receives a macro number or
        /// null, SizeRecalcCommand receives null, and FunctionSelectionCommand receives a two-item
        /// list of macro number and function.
        /// </summary>
        public ICommand MacroSelectionCommand { get; private set; }
        public ICommand SizeRecalcCommand { get; private set; }
        public ICommand FunctionSelectionCommand { get; private set; }

        //---------------------------------------------------------------------------
        // PROPERTY NAME:	AddFunctionCommand
        // DESCRIPTION:		Gets AddFunctionCommand
        //---------------------------------------------------------------------------
        public DelegateCommand AddFunctionCommand { get; private set; }

        public void OnAddFunction(object arg)
        {
            try
            {
                // get current selected FunctionType
                string sType = SelectedFunctionType.Replace(" ", "");
                // Display names are matched to enum member names after spaces are removed, so a
                // Description of "A B" parses only if a member named AB exists. A mismatch throws
                // and ends in the error message below.
                EFunctionType functionType = (EFunctionType)Enum.Parse(typeof(EFunctionType), sType);

                // get current selected function
                IComposerFunction currentSelectedFunction = (IComposerFunction)GridView.SelectedItem;

                // create new function
                IComposerFunction newFunction = FunctionFactory.Create(functionType, _functionValesChangedDelegate,
                    _myMC);

                // add new function to vector
                _macro.addFunction(newFunction, currentSelectedFunction);

                // update macro grid
                OnPropertyChanged("Functions");

                // Runs before SelectFunction, so the Delete button state set here from the old
                // selection is then replaced by one based on the new function.
                UpdateMemoryCharts();

                // select new function
                SelectFunction(newFunction);
            }
            catch (Exception ex)
            {
                // Any failure here (parsing, an unset grid, or the factory) shows this fixed text,
                // and the exception detail is not shown.
                MCManager.Models.MCManagerClass.ShowError("Unable to add function", _window);
            }
        }

        public void OnMacroFunctionsChanged(object sender, EventArgs e)
        {
            // Raised by the macro itself. Only the error list is rebuilt here; memory and toolbar
            // state are left alone.
            CheckErrors();
        }

        private void CheckErrors()
        {
            // The macro's own check runs first so each function's Error is current before it is
            // read.
            _macro.CheckMacroErrors();
            MacroErrors.Clear();
            for (int Idx = 0; Idx < _macro.Functions.Count; Idx++)
            {
                // The cast requires every entry to be a ComposerFunction; any other
                // IComposerFunction throws InvalidCastException here.
                if (((ComposerFunction)_macro.Functions[Idx]).Error != InstructionFormatError.NoError)
                {
                    MacroError macroError = new MacroError(((ComposerFunction)_macro.Functions[Idx]).Error,
                        _macro.Functions[Idx]);
                    MacroErrors.Add(macroError);
                }
            }
        }

        //---------------------------------------------------------------------------
        // PROPERTY NAME:	DeleteFunctionCommand
        // DESCRIPTION:		Gets DeleteFunctionCommand
        //---------------------------------------------------------------------------
        public DelegateCommand DeleteFunctionCommand { get; private set; }

        public void OnDeleteFunction(object arg)
        {
            try
            {
                // The argument is the grid's selected-items collection. Null shows the message
                // below instead of deleting anything.
                if (arg != null)
                {
                    // An argument of any other type throws on this cast and lands in the catch
                    // with the generic delete message.
                    var itemsToDelete = (ObservableCollection<object>)arg;
                    if (itemsToDelete != null)
                    {
                        _macro.DeleteFunctions(itemsToDelete);

                        // update macro grid
                        OnPropertyChanged("Functions");

                        // Memory and buttons are refreshed before the new selection, so Delete
                        // ends up enabled for the first remaining function and disabled when none
                        // remain. The selected-items collection is then emptied.
                        UpdateMemoryCharts();

                        // select different function
                        if (_macro.Functions.Count > 0)
                            SelectFunction(_macro.Functions.ElementAt(0));
                        else
                            SelectFunction(null);

                        // clear selected items
                        itemsToDelete.Clear();
                    }
                }
                else
                {
                    MCManager.Models.MCManagerClass.ShowError("Delete function", "No function selected", _window);
                }
            }
            catch (Exception ex)
            {
                MCManager.Models.MCManagerClass.ShowError("Unable to delete function", _window);
            }
        }

        //---------------------------------------------------------------------------
        // PROPERTY NAME:	DeleteAllFunctionsCommand
        // DESCRIPTION:		Gets DeleteAllFunctionsCommand
        //---------------------------------------------------------------------------
        public DelegateCommand DeleteAllFunctionsCommand { get; private set; }

        public void OnDeleteAllFunctions(object arg)
        {
            try
            {
                // A null collection skips everything silently; an empty one still runs the delete
                // and the refresh.
                if (_macro.Functions != null)
                {
                    // delete all functions
                    _macro.deleteAllFunctions();

                    // update macro grid
                    OnPropertyChanged("Functions");

                    UpdateMemoryCharts();

                    // deselect function
                    SelectFunction(null);
                }
            }
            catch (Exception ex)
            {
                MCManager.Models.MCManagerClass.ShowError("Unable to delete all functions", _window);
            }
        }

        //---------------------------------------------------------------------------
        // PROPERTY NAME:	UnDoCommand
        // DESCRIPTION:		Gets UnDoCommand
        //---------------------------------------------------------------------------
        public DelegateCommand UndoCommand { get; private set; }

        public void OnUndo(object arg)
        {
            try
            {
                // After restoring, the grid is re-read and memory recomputed. Undo and Redo
                // enabling then follows the new UndoSize and RedoSize, and the selection is
                // cleared.
                _macro.UnDo();

                // update macro grid
                OnPropertyChanged("Functions");

                UpdateMemoryCharts();

                // deselect function
                SelectFunction(null);
            }
            catch (Exception ex)
            {
                MCManager.Models.MCManagerClass.ShowError("Unable to undo", _window);
            }
        }

        //---------------------------------------------------------------------------
        // PROPERTY NAME:	ReDoCommand
        // DESCRIPTION:		Gets ReDoCommand
        //---------------------------------------------------------------------------
        public DelegateCommand RedoCommand { get; private set; }

        public void OnRedo(object arg)
        {
            try
            {
                // Mirrors OnUndo with the redo history, ending with no function selected.
                _macro.ReDo();

                // update macro grid
                OnPropertyChanged("Functions");

                UpdateMemoryCharts();

                // deselect function
                SelectFunction(null);
            }
            catch (Exception ex)
            {
                MCManager.Models.MCManagerClass.ShowError("Unable to redo", _window);
            }
        }

        //---------------------------------------------------------------------------
        // PROPERTY NAME:	CopyMoveMacroCommand
        // DESCRIPTION:		Gets CopyMoveMacroCommand
        //---------------------------------------------------------------------------
        public ICommand CopyMoveMacroCommand { get; private set; }

        public void OnCopyMoveMacro(object arg)
        {
            // Only works when a drive file is registered under the controller's name; otherwise
            // the command does nothing.
            ComposerFile aComposerFile =
                ComposerFileManager.Instance.GetDriveFile(_myMC.Name);
            if (aComposerFile != null)
            {
                // Clearing the context first stops a config left from an earlier dialog from being
                // read as this dialog's result.
                _regionManager.Regions["MainRegion"].Context = "";
                MacroCopyWindow revisionHistory = new MacroCopyWindow(aComposerFile, MacroNumber);
                revisionHistory.Owner = Window;
                revisionHistory.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                // ShowDialog blocks until the dialog closes. Its OK handler puts a
                // MacroCopyWindowConfig into this context only when the move returned normally.
                revisionHistory.ShowDialog();
                //update macro grid
                OnPropertyChanged("Functions");

                // Only a completed copy or move switches the editor. The context is cleared again
                // and the owner selects the destination; a move from 5 to 0 selects macro 0.
                if (_regionManager.Regions["MainRegion"].Context is MacroCopyWindowConfig)
                {
                    MacroCopyWindowConfig aMacroCopyWindowConfig =
                        (MacroCopyWindowConfig)_regionManager.Regions["MainRegion"].Context;
                    _regionManager.Regions["MainRegion"].Context = "";
                    MacroSelectionCommand.Execute(aMacroCopyWindowConfig._u16MacroNumberTo);
                }
            }
        }

        //---------------------------------------------------------------------------
        // PROPERTY NAME:	DownloadMacroCommand
        // DESCRIPTION:		Gets DownloadMacroCommand
        //---------------------------------------------------------------------------
        public DelegateCommand DownloadMacroCommand { get; private set; }

        public void OnDownloadMacro(object arg)
        {
            if (_macro != null)
            {
                // Reset before each prompt so an earlier confirmation cannot start this write.
                bExecuteDownload = false;

                string sCaption = "Write Macro";
                string sText = "This operation will write current macro to the drive.\n" +
                               "Motor will be switched off during the process.\n" +
                               "Do you want to continue?";
                UserInteractionWindow window = new UserInteractionWindow(UserWindowType.Confirm, sCaption,
                    sText, "", "");
                window.Owner = Window;
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                // The Closed handler runs before ShowDialog returns, so bExecuteDownload is
                // settled by the check below.
                window.Closed += OnClosedDownloadMacro;
                window.ShowDialog();

                if (bExecuteDownload)
                {
                    // Error state is cleared here because the worker only ever sets it.
                    _bErrorFound = false;
                    _sErrorDescription = "";

                    // Started before the progress window because its ShowDialog blocks.
                    // RunWorkerCompleted is queued to this UI thread, so it cannot run before
                    // _loadingViewModel below is assigned, and it closes the window through that
                    // view model.
                    if (!_bWorkerDownloadMacro.IsBusy)
                        _bWorkerDownloadMacro.RunWorkerAsync();

                    // A new progress view model and window are built for each write. The
                    // completion handler reaches the window only through _loadingViewModel.
                    _loadingViewModel = new LoadingViewModel();
                    _loadingViewModel.IsBusy = true;
                    _loadingViewModel.Message = "Writing Macro to Drive..";

                    _loadingWindow = new LoadingWindow();
                    _loadingWindow.Height = 150;
                    _loadingWindow.Width = 250;
                    _loadingWindow.Owner = Window;
                    _loadingWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    _loadingWindow.Header = "Please wait";
                    _loadingWindow.ResizeMode = ResizeMode.NoResize;
                    _loadingWindow.CanMove = false;
                    _loadingWindow.setDataContext(_loadingViewModel);
                    // Blocks until WorkerDownloadMacroCompleted calls OnClose on the view model.
                    _loadingWindow.ShowDialog();
                }
            }
            else
            {
                MCManager.Models.MCManagerClass.ShowError("Write Macro", "No macro selected", _window);
            }
        }

        private void OnClosedDownloadMacro(object sender, WindowClosedEventArgs e)
        {
            // DialogResult is a nullable bool; only an explicit true counts as confirmation, and
            // false or null leave the flag unset.
            if (e.DialogResult == true)
                bExecuteDownload = true;
        }

        private void WorkerDoDownloadMacro(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Runs on the worker thread. Movement is stopped before any object is written, and
                // any exception below stops the remaining writes.
                _myMC.StopMovement();

                // Code is generated from the current function list. The first instruction's Value
                // is what ResetMacro writes, so an empty instruction list throws and is reported
                // as a failed write.
                EmclMacro macro = _macro.getMacroCode();

                // reset macro
                ResetMacro(macro.Instructions.ElementAt(0).Value);

                foreach (MacroInstruction Instruction in macro.Instructions)
                {
                    // Instructions with an empty Index are skipped and never written.
                    if (Instruction.Index != "")
                    {
                        // Each write is confirmed. The first one reporting an error throws with
                        // its info, so later instructions are never written.
                        MCObjectIOResult result = _myMC.writeMCObjectToNetworkConfirmed(Instruction.Index,
                            Instruction.Subindex, Instruction.Value);
                        if (result.ErrorFound)
                        {
                            throw new Exception(result.ErrorInfo.ErrorInfo);
                        }
                    }
                }

                // Reached only after every write succeeded.
                _myMC.MacrosInfoUpdated = false;
            }
            catch (Exception ex)
            {
                // Invoke blocks until the UI thread has stored the error, so both fields are set
                // before RunWorkerCompleted reads them.
                Application.Current.Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Normal,
                    (Action)delegate()
                    {
                        _bErrorFound = true;
                        _sErrorDescription = "Write failed: " + ex.Message;
                    });
            }
        }

        private void WorkerDownloadMacroCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread after DoWork. Closing the progress window makes the ShowDialog
            // call in OnDownloadMacro return, and only then is any error shown.
            _loadingViewModel.IsBusy = false;
            _loadingViewModel.OnClose(null);

            if (_bErrorFound)
            {
                Application.Current.Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Normal,
                    (Action)delegate()
                    {
                        MCManager.Models.MCManagerClass.ShowError("Write Macro", _sErrorDescription, _window);
                    });
            }
        }

        //---------------------------------------------------------------------------
        // PROPERTY NAME:	SaveMacroFileCommand
        // DESCRIPTION:		Gets SaveMacroFileCommand
        //---------------------------------------------------------------------------
        public DelegateCommand SaveMacroFileCommand { get; private set; }

        public void OnSaveMacroFile(object arg)
        {
            if (_macro != null)
            {
                try
                {
                    var saveFilemDialog = new SaveFileDialog();
                    // The suggested name is built from the macro number; macro 3 suggests macro_3
                    // with the .ximf extension.
                    saveFilemDialog.FileName = "macro_" + _macro.Number;
                    saveFilemDialog.DefaultExt = ".ximf";
                    saveFilemDialog.Filter = "Xml Jallanex Macros File|*.ximf|MotionLab Macro|*.mlm";

                    // Show save file dialog box
                    Nullable<bool> result = saveFilemDialog.ShowDialog();

                    if (result == true)
                    {
                        // The chosen path is split on backslashes: C:\work\macro_3.ximf gives the
                        // folder C:\work\ with its trailing backslash and the name macro_3.ximf.
                        string[] parts = saveFilemDialog.FileName.Split('\\');
                        sMacrosFilePath = "";
                        int iIndex;
                        for (iIndex = 0; iIndex < parts.Length - 1; iIndex++)
                        {
                            sMacrosFilePath += parts[iIndex] + "\\";
                        }

                        sMacrosFileName = parts[iIndex];

                        // The extension match ignores case. A name ending in neither extension
                        // saves nothing and shows no message.
                        if (sMacrosFileName.EndsWith(".ximf", true, System.Globalization.CultureInfo.InvariantCulture))
                        {
                            // The .ximf format is written from the composer macro itself, while
                            // the .mlm branch below writes the generated macro code.
                            ComposerFileManager.Instance.SaveSingleMacroToFile(sMacrosFilePath, sMacrosFileName, _macro);
                        }
                        else if (sMacrosFileName.EndsWith(".mlm", true,
                                     System.Globalization.CultureInfo.InvariantCulture))
                        {
                            var macro = _macro.getMacroCode();
                            var serializer = new MacroFileSerializer();
                            serializer.SaveSingleMacroToMlmFile(sMacrosFilePath, sMacrosFileName, macro);
                        }
                    }
                }
                catch (Exception ex)
                {
                    MCManager.Models.MCManagerClass.ShowError("SaveMacroFile",
                        "Unable to save file: " + ex.Message, _window);
                }
            }
        }

        #endregion

        public void OnClose()
        {
            // The memento is cleared and the handler removed before _macro is nulled, since both
            // need it. The owner is told last, through MacroSelectionCommand with null. Members
            // that use _macro without a check throw after this, so it must be the final call.
            _macro.ClearMemento();
            _macro.MacroFunctionsChanged -= OnMacroFunctionsChanged;
            _window = null;
            _myMC = null;
            _macro = null;
            _functionTypes.Clear();
            _toolbarItems.Clear();
            _functionValesChangedDelegate = null;
            _functionTypeChanged = null;
            MacroSelectionCommand.Execute(null);
        }

        //---------------------------------------------------------------------------
        // NAME:		OnFunctionTypeChanged
        // DESCRIPTION:	Called when Function Type have been selected
        //---------------------------------------------------------------------------
        private void OnFunctionTypeChanged(string sFunctionType)
        {
            // The toolbar combobox calls this. It writes the field directly, so no
            // SelectedFunctionType change notification is raised.
            _selectedFunctionType = sFunctionType;
        }

        //---------------------------------------------------------------------------
        // NAME:		ActivateFunction
        // DESCRIPTION: Called when a function is activated
        //---------------------------------------------------------------------------
        public void ActivateFunction(IComposerFunction function)
        {
            //check that we can activate it
            if (!function.Active) //asking to deactivate
            {
                // Active already holds the requested state. Turning a function off cannot raise
                // usage, so only the charts and buttons are refreshed.
                UpdateMemoryCharts();
            }
            else //asking to activate
            {
                // Usage is recomputed with the function already counted. Above 128 the function is
                // switched back off: 130 reverts it, while exactly 128 keeps it.
                _macro.UpdateMemoryUsage();
                if (_macro.Memory.UsedMemory > 128)
                {
                    //deactivate as it's not possible, otherwise macro will not fit in microprocessor.
                    function.Active = false;
                    MCManager.Models.MCManagerClass.ShowError("Error",
                        "Function cannot be activated: not enought memory.", _window);
                }

                // Runs in both outcomes, so the charts show usage after any revert.
                UpdateMemoryCharts();
            }
        }

        //---------------------------------------------------------------------------
        // NAME:		CreateUndo
        // DESCRIPTION:	Called when a function value has changed
        //---------------------------------------------------------------------------
        internal void CreateUndo()
        {
            // Does nothing once OnClose has nulled _macro. Otherwise it snapshots the macro for
            // undo and refreshes, which enables Undo.
            if (_macro != null)
            {
                _macro.CreateUnDo();
                UpdateMemoryCharts();
            }
        }

        //---------------------------------------------------------------------------
        // NAME:		SelectFunction
        // DESCRIPTION:	Called when Function has got selected
        //---------------------------------------------------------------------------
        public void SelectFunction(IComposerFunction function)
        {
            // The field is set before the list is built, so FunctionSelectionCommand and
            // DeleteEnabled both see the new selection.
            _selectedFunction = function;
            var selectedItemList = new List<object>();
            selectedItemList.Add(_macro.Number);
            selectedItemList.Add(_selectedFunction);
            FunctionSelectionCommand.Execute(selectedItemList);
            // The list is emptied right after Execute. A receiver must read its items (macro
            // number, then function) during the call rather than keep the list.
            selectedItemList.Clear();
            DeleteEnabled(_selectedFunction != null);

            // Null never touches the grid, which lets the constructor call this before GridView is
            // assigned. In that case the grid keeps whatever selection it had.
            if (function != null)
                //select function in macro grid
                GridView.SelectedItem = function;
        }

        //---------------------------------------------------------------------------
        // NAME:		SelectMacro
        // DESCRIPTION:	Called when Macro has got selected
        //---------------------------------------------------------------------------
        public void SelectMacro()
        {
            // Re-sends the current macro number and selection without changing them, using the
            // same list protocol as SelectFunction.
            var selectedItemList = new List<object>();
            selectedItemList.Add(_macro.Number);
            selectedItemList.Add(_selectedFunction);
            FunctionSelectionCommand.Execute(selectedItemList);
            selectedItemList.Clear();
            DeleteEnabled(_selectedFunction != null);

            if (_selectedFunction != null)
                // select function in macro grid
                GridView.SelectedItem = _selectedFunction;
        }

        public void UpdateMemoryCharts()
        {
            // Usage is recomputed before SizeRecalcCommand so the charts read fresh values;
            // toolbar enabling and the error list follow.
            _macro.UpdateMemoryUsage();

            // update memory charts
            SizeRecalcCommand.Execute(null);

            UpdateToolbarButtons();

            CheckErrors();
        }

        //---------------------------------------------------------------------------
        // PROPERTY NAME:	UpdateFunctions
        // DESCRIPTION:		Update functions with current values on device
        //---------------------------------------------------------------------------
        public void UpdateFunctions()
        {
            // Re-reads this macro from the controller's drive file. With no file registered,
            // nothing changes.
            ComposerFile aComposerFile =
                ComposerFileManager.Instance.GetDriveFile(_myMC.Name);
            if (aComposerFile != null)
            {
                // Detaches from the old macro before replacing it so the old macro no longer calls
                // back. The number passed to GetMacro comes from the old macro.
                _macro.MacroFunctionsChanged -= OnMacroFunctionsChanged;
                _macro = aComposerFile.GetMacro(_macro.Number);
                // If the file has no macro with this number, _macro stays null and no handler is
                // attached. The grid, charts and selection are then not refreshed.
                if (_macro != null)
                {
                    _macro.MacroFunctionsChanged += OnMacroFunctionsChanged;
                    // update macro grid
                    OnPropertyChanged("Functions");

                    UpdateMemoryCharts();

                    // deselect function
                    SelectFunction(null);
                }
            }
        }

        //---------------------------------------------------------------------------
        // NAME:		ResetMacro
        // DESCRIPTION:	Resets macro number
        //---------------------------------------------------------------------------
        private void ResetMacro(string sMacroNumber)
        {
            try
            {
                // Writes the given value to a fixed object and subindex with a confirmed write.
                if (_myMC.writeMCObjectToNetworkConfirmed("0x2c04", "0x04", sMacroNumber).ErrorFound)
                {
                    throw new System.Exception();
                }
            }
            catch (Exception ex)
            {
                // Any failure, whether a reported error or an exception from the write, becomes
                // one message naming the value, such as "Unable to reset macro 3". The worker then
                // shows it as "Write failed: Unable to reset macro 3".
                throw new Exception("Unable to reset macro " + sMacroNumber);
            }
        }

        //---------------------------------------------------------------------------
        // NAME:		CreateFunctionTypes
        // DESCRIPTION:	Creates list of possible function types
        //---------------------------------------------------------------------------
        private void CreateFunctionTypes()
        {
            _functionTypes = new ObservableCollection<string>();
            // Enum.GetValues lists members in ascending order of their underlying values. Each
            // member's field is looked up by name, and its first DescriptionAttribute, if present,
            // replaces the plain name.
            foreach (EFunctionType FuncType in Enum.GetValues(typeof(EFunctionType)))
            {
                var memInfo = FuncType.GetType().GetField(FuncType.ToString());
                var attributes =
                    (System.ComponentModel.DescriptionAttribute[])memInfo.GetCustomAttributes(
                        typeof(System.ComponentModel.DescriptionAttribute), false);
                // Returns the Description value defined in the first attribute decorating the enumeration
                string sName = FuncType.ToString();
                if (attributes.Length != 0)
                    sName = attributes[0].Description;
                _functionTypes.Add(sName);
            }

            OnPropertyChanged("FunctionTypes");
            // The first entry becomes the default type; an enum with no members would make
            // ElementAt throw.
            SelectedFunctionType = _functionTypes.ElementAt(0);
        }

        //---------------------------------------------------------------------------
        // NAME:		UpdateToolbarButtons
        // DESCRIPTION:	Updates toolbar buttons status.
        //---------------------------------------------------------------------------
        private void UpdateToolbarButtons()
        {
            // delete function: enabled only if a function is selected
            DeleteEnabled(_selectedFunction != null);

            // delete all functions: enabled only if macro has any function
            DeleteAllEnabled(_macro.Functions.Count > 0);

            // download macro: enabled only if macro has any function
            DownloadEnabled(_macro.Functions.Count > 0);

            // Redo: enabled only if ReDoSize != 0
            RedoEnabled(_macro.RedoSize > 0);

            // Undo: enabled only if UndoSize != 0
            UndoEnabled(_macro.UndoSize > 0);
        }

        //---------------------------------------------------------------------------
        // NAME:		CreateToolbarItems
        // DESCRIPTION:	Creates toolbar buttons.
        //---------------------------------------------------------------------------
        private void CreateToolbarItems()
        {
            // Items are added in display order. The button names are the keys the enable helpers
            // search for, so the two must stay in step.
            _toolbarItems = new ObservableCollection<IToolbarElement>();

            ToolbarButton addFunctionButton = new ToolbarButton("AddFunctionButton", "Add", "../Resources/add.png",
                "Add Function to Macro", AddFunctionCommand);
            _toolbarItems.Add(addFunctionButton);

            // The combobox receives the list, the current default and the delegate that writes the
            // chosen text back into _selectedFunctionType.
            ToolbarCombobox typesCombo = new ToolbarCombobox("TypesCombo", _functionTypes, _selectedFunctionType, 140,
                _functionTypeChanged);
            _toolbarItems.Add(typesCombo);

            ToolbarSeparator separator1 = new ToolbarSeparator("Separator1");
            _toolbarItems.Add(separator1);

            ToolbarButton deleteButton = new ToolbarButton("DeleteButton", "Remove", "../Resources/remove.png",
                "Delete Function from Macro", DeleteFunctionCommand);
            _toolbarItems.Add(deleteButton);

            ToolbarButton deleteAllButton = new ToolbarButton("DeleteAllButton", "Remove All",
                "../Resources/removeAll.png", "Delete All Functions from Macro", DeleteAllFunctionsCommand);
            _toolbarItems.Add(deleteAllButton);

            ToolbarSeparator separator2 = new ToolbarSeparator("Separator2");
            _toolbarItems.Add(separator2);

            ToolbarButton undoButton = new ToolbarButton("UndoButton", "Undo", "../Resources/undo.png", "Undo", UndoCommand);
            _toolbarItems.Add(undoButton);

            ToolbarButton redoButton = new ToolbarButton("RedoButton", "Redo", "../Resources/redo.png", "Redo", RedoCommand);
            _toolbarItems.Add(redoButton);

            ToolbarSeparator separator3 = new ToolbarSeparator("Separator3");
            _toolbarItems.Add(separator3);

            ToolbarButton saveFileMacroButton = new ToolbarButton("SaveFileMacroButton", "Save",
                "../Resources/file_save.png", "Save Macro To File", SaveMacroFileCommand);
            _toolbarItems.Add(saveFileMacroButton);

            //show Download button only for CAN controllers
            if (_myMC.Type == MotionControllerType.Online)
            {
                // Added only for Online controllers. Elsewhere DownloadEnabled finds no button and
                // changes nothing.
                ToolbarButton downloadMacroButton = new ToolbarButton("DownloadMacroButton", "Write",
                    "../Resources/download_macro.png", "Write Current Macro", DownloadMacroCommand);
                _toolbarItems.Add(downloadMacroButton);
            }

            ToolbarSeparator separator4 = new ToolbarSeparator("Separator4");
            _toolbarItems.Add(separator4);

            var copyMacroButton = new ToolbarButton("CopyMacroButton", "Copy/Move", "", "Copy/Move Macro",
                CopyMoveMacroCommand);
            _toolbarItems.Add(copyMacroButton);

            OnPropertyChanged("ToolbarItems");
        }

        //---------------------------------------------------------------------------
        // NAME:		DeleteEnabled
        // DESCRIPTION:	Enables/disables "Delete function" button
        //---------------------------------------------------------------------------
        private void DeleteEnabled(bool bDeleteEnabled)
        {
            // Searches the toolbar by name.
            foreach (IToolbarElement item in _toolbarItems)
            {
                // Linear search by name: the first match is updated and the search stops, and a
                // missing name changes nothing. The helpers below repeat this pattern for their
                // own button names.
                if (item.Name == "DeleteButton")
                {
                    ((ToolbarButton)item).IsEnabled = bDeleteEnabled;
                    return;
                }
            }
        }

        //---------------------------------------------------------------------------
        // NAME:		DeleteAllEnabled
        // DESCRIPTION:	Enables/disables "Delete all functions" button
        //---------------------------------------------------------------------------
        private void DeleteAllEnabled(bool bDeleteAllEnabled)
        {
            foreach (IToolbarElement item in _toolbarItems)
            {
                if (item.Name == "DeleteAllButton")
                {
                    ((ToolbarButton)item).IsEnabled = bDeleteAllEnabled;
                    return;
                }
            }
        }

        //---------------------------------------------------------------------------
        // NAME:		DownloadEnabled
        // DESCRIPTION:	Enables/disables download button
        //---------------------------------------------------------------------------
        private void DownloadEnabled(bool bDownloadEnabled)
        {
            foreach (IToolbarElement item in _toolbarItems)
            {
                if (item.Name == "DownloadMacroButton")
                {
                    ((ToolbarButton)item).IsEnabled = bDownloadEnabled;
                    return;
                }
            }
        }

        //---------------------------------------------------------------------------
        // NAME:		RedoEnabled
        // DESCRIPTION:	Enables/disables redo function
        //---------------------------------------------------------------------------
        private void RedoEnabled(bool bRedoEnabled)
        {
            foreach (IToolbarElement item in _toolbarItems)
            {
                if (item.Name == "RedoButton")
                {
                    ((ToolbarButton)item).IsEnabled = bRedoEnabled;
                    return;
                }
            }
        }

        //---------------------------------------------------------------------------
        // NAME:		UndoEnabled
        // DESCRIPTION:	Enables/disables undo function
        //---------------------------------------------------------------------------
        private void UndoEnabled(bool bUndoEnabled)
        {
            foreach (IToolbarElement item in _toolbarItems)
            {
                if (item.Name == "UndoButton")
                {
                    ((ToolbarButton)item).IsEnabled = bUndoEnabled;
                    return;
                }
            }
        }
    }
}
