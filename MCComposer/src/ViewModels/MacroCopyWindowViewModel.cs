/*
 * Backs the dialog that copies or moves one macro's functions to another macro number. The
 * constructor fixes the source number and picks a default destination, and bound properties then
 * edit the destination and the cut flag. OK runs the move on the composer file and leaves the
 * settings in the main region's context, where the opener looks for them once the dialog closes.
 */
using System;
using System.Windows.Input;
using MCComposer.Models;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using Telerik.Windows.Controls;

namespace MCComposer.ViewModels
{
    public class MacroCopyWindowViewModel : ViewModelBase
    {
        private readonly IRegionManager _regionManager;
        private RadWindow _window;
        private ComposerFile _composerFile;
        private MacroCopyWindowConfig _config;

        public MacroCopyWindowViewModel(ComposerFile composerFile, ushort u16MacroOrigin)
        {
            _regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            _composerFile = composerFile;
            // The default destination always differs from the source: source 5 gives destination
            // 0, and source 0 gives destination 1. Cut is preselected.
            _config._u16MacroNumberFrom = u16MacroOrigin;
            if (_config._u16MacroNumberFrom != 0)
                _config._u16MacroNumberTo = 0;
            else
                _config._u16MacroNumberTo = 1;
            _config._bIsCutOperation = true;

            CancelCommand = new DelegateCommand<object>(OnCancel);
            OkCommand = new DelegateCommand<object>(OnOk);
        }

        public RadWindow Window
        {
            get { return _window; }
            set
            {
                _window = value;
                OnPropertyChanged("Window");
            }
        }

        public string WarningImage
        {
            get { return "warning"; }
        }

        public ushort MacroNumberTo
        {
            get { return _config._u16MacroNumberTo; }
            set
            {
                _config._u16MacroNumberTo = value;
                OnPropertyChanged("MacroNumberTo");
            }
        }

        public bool IsCutOperation
        {
            get { return _config._bIsCutOperation; }
            set
            {
                _config._bIsCutOperation = value;
                OnPropertyChanged("IsCutOperation");
            }
        }

        public ICommand CancelCommand { get; private set; }
        public void OnCancel(object arg)
        {
            _window.Close();
        }

        public ICommand OkCommand { get; private set; }
        public void OnOk(object arg)
        {
            try
            {
                //copy macro to destination
                _composerFile.MoveMacroFunctions(_config._u16MacroNumberFrom, _config._u16MacroNumberTo,
                    _config._bIsCutOperation);
                // The settings are published only after MoveMacroFunctions returns. If it throws,
                // the context keeps whatever the opener put there, and the dialog closes with no
                // message.
                _regionManager.Regions["MainRegion"].Context = _config;
                _window.Close();
            }
            catch (Exception)
            {
                _window.Close();
            }
        }
    }
}
