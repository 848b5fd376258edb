using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Input;
using MCComposer.Models;
using MCManager.Models;
using Microsoft.Win32;
using Telerik.Windows.Controls;

namespace MCComposer.ViewModels
{
    /// <summary>
    /// View model of the composer window of one drive: the drive's macro file, a MacroViewModel
    /// per macro opened in this window (kept until the window closes) and the fields of the
    /// selected block.
    /// </summary>
    public class ComposerViewModel : ViewModelBase
    {
        private MotionController _myMC;
        private RadWindow _window;
        private ComposerFile _file;
        private Dictionary<ushort, MacroViewModel> _macroViewModels;
        private MacroViewModel _currentMacro;
        private ushort _u16SelectedMacro;
        private IComposerFunction _selectedFunction;

        public ComposerViewModel(string sDrive, RadWindow window)
        {
            _window = window;
            // As in WindowsManager: the composer also works on offline drives.
            _myMC = MCManagerClass.Instance.getOnlineMCByName(sDrive) ?? MCManagerClass.Instance.getOfflineMCByName(sDrive);
            _file = ComposerFileManager.Instance.GetDriveFile(_myMC.Name);
            _macroViewModels = new Dictionary<ushort, MacroViewModel>();

            MacroSelectionCommand = new DelegateCommand(OnMacroSelection);
            SizeRecalcCommand = new DelegateCommand(OnSizeRecalc);
            FunctionSelectionCommand = new DelegateCommand(OnFunctionSelection);
            OpenFileCommand = new DelegateCommand(OnOpenFile);
            SaveFileCommand = new DelegateCommand(OnSaveFile);
            CloseCommand = new DelegateCommand(arg => _window.Close());

            // Cleared in OnWindowClosed; the drive closes this window through CloseCommand.
            _myMC.ComposerWindowOpen = true;
            _myMC.ComposerCloseCommand = CloseCommand;

            MacroSelectionCommand.Execute((ushort)0);
        }

        public ComposerFile File { get { return _file; } }

        public ComposerMacro SelectedMacro { get { return _file.GetMacro(_u16SelectedMacro); } }

        public ushort SelectedMacroNumber
        {
            get { return _u16SelectedMacro; }
            set { MacroSelectionCommand.Execute(value); }
        }

        public MacroViewModel CurrentMacro
        {
            get { return _currentMacro; }
            set
            {
                _currentMacro = value;
                OnPropertyChanged("CurrentMacro");
            }
        }

        /// <summary>
        /// The selected block alone, as rows for the field editor; a new array each time, so the
        /// editor builds its fields again.
        /// </summary>
        public object[] FunctionFields
        {
            get { return _selectedFunction == null ? new object[0] : new object[] { _selectedFunction }; }
        }

        public ICommand MacroSelectionCommand { get; private set; }
        public ICommand SizeRecalcCommand { get; private set; }
        public ICommand FunctionSelectionCommand { get; private set; }
        public ICommand OpenFileCommand { get; private set; }
        public ICommand SaveFileCommand { get; private set; }
        public ICommand CloseCommand { get; private set; }

        /// <summary>
        /// A committed edit of a block field or of a grid cell: the open macro takes a snapshot.
        /// </summary>
        public void FunctionFieldEdited()
        {
            try
            {
                if (_currentMacro != null)
                    _currentMacro.CreateUndo();
            }
            catch (Exception ex)
            {
                MCManagerClass.ShowError(ex.Message, _window);
            }
        }

        public void ActivateFunction(IComposerFunction function)
        {
            _currentMacro.ActivateFunction(function);
        }

        /// <summary>
        /// Closes the macro view models and empties the drive's file, whose blocks call back into
        /// this window; then the drive learns that its composer is closed.
        /// </summary>
        public void OnWindowClosed()
        {
            foreach (MacroViewModel macroViewModel in _macroViewModels.Values)
                macroViewModel.OnClose();
            _macroViewModels.Clear();
            ComposerFileManager.Instance.ClearFile(_myMC.Name);
            _myMC.ComposerWindowOpen = false;
        }

        /// <summary>
        /// arg is the macro number to show, or null when a macro view model closes.
        /// </summary>
        private void OnMacroSelection(object arg)
        {
            if (arg == null)
            {
                CurrentMacro = null;
                return;
            }

            _u16SelectedMacro = (ushort)arg;
            MacroViewModel macroViewModel;
            if (_macroViewModels.TryGetValue(_u16SelectedMacro, out macroViewModel))
            {
                CurrentMacro = macroViewModel;
                // Its macro may have been filled or emptied by a copy/move since it was shown.
                macroViewModel.UpdateMemoryCharts();
                macroViewModel.SelectMacro();
            }
            else
            {
                macroViewModel = new MacroViewModel(_window, _myMC, SelectedMacro, MacroSelectionCommand, SizeRecalcCommand,
                    FunctionSelectionCommand, OnFunctionValuesChanged);
                _macroViewModels[_u16SelectedMacro] = macroViewModel;
                CurrentMacro = macroViewModel;
            }
            OnPropertyChanged("SelectedMacroNumber");
            OnPropertyChanged("SelectedMacro");
        }

        /// <summary>
        /// Compiles every macro, so a block field that does not compile (empty, not a number) is
        /// shown as an error here.
        /// </summary>
        private void OnSizeRecalc(object arg)
        {
            try
            {
                _file.RecalcMemoryUsage();
            }
            catch (Exception ex)
            {
                MCManagerClass.ShowError(ex.Message, _window);
            }
        }

        /// <summary>
        /// arg is [macro number, selected block or null], as MacroViewModel sends it.
        /// </summary>
        private void OnFunctionSelection(object arg)
        {
            _selectedFunction = (IComposerFunction)((List<object>)arg)[1];
            if (_selectedFunction != null)
                _selectedFunction.RefreshFieldsVisibility();
            OnPropertyChanged("FunctionFields");
        }

        /// <summary>
        /// The blocks' delegate: their shown fields changed. It can run inside an edit of the field
        /// editor, so the editor is rebuilt afterwards.
        /// </summary>
        private void OnFunctionValuesChanged()
        {
            _window.Dispatcher.BeginInvoke((Action)(() => OnPropertyChanged("FunctionFields")));
        }

        /// <summary>
        /// The loaded macros replace those of the drive's file, and the open macro view models
        /// take theirs from it again.
        /// </summary>
        private void OnOpenFile(object arg)
        {
            var openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Composer Macros File|*.ximf";
            if (openFileDialog.ShowDialog() == true)
            {
                try
                {
                    ComposerFile file = ComposerFileManager.Instance.LoadComposerFile(Path.GetDirectoryName(openFileDialog.FileName) + "\\",
                        Path.GetFileName(openFileDialog.FileName), OnFunctionValuesChanged, _myMC);
                    _file.Name = file.Name;
                    _file.Macros = file.Macros;
                    foreach (MacroViewModel macroViewModel in _macroViewModels.Values)
                        macroViewModel.UpdateFunctions();
                    OnPropertyChanged("SelectedMacro");
                }
                catch (Exception ex)
                {
                    MCManagerClass.ShowError("Open File", "Unable to open file: " + ex.Message, _window);
                }
            }
        }

        private void OnSaveFile(object arg)
        {
            var saveFileDialog = new SaveFileDialog();
            saveFileDialog.FileName = _file.Name;
            saveFileDialog.DefaultExt = ".ximf";
            saveFileDialog.Filter = "Composer Macros File|*.ximf";
            if (saveFileDialog.ShowDialog() == true)
            {
                try
                {
                    ComposerFileManager.Instance.SaveMacrosToFile(Path.GetDirectoryName(saveFileDialog.FileName) + "\\",
                        Path.GetFileName(saveFileDialog.FileName), _file);
                    _file.Name = Path.GetFileName(saveFileDialog.FileName);
                }
                catch (Exception ex)
                {
                    MCManagerClass.ShowError("Save File", "Unable to save file: " + ex.Message, _window);
                }
            }
        }
    }
}
