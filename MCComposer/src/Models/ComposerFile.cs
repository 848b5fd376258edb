/*
 * A single, lazily created ComposerFileManager keeps one ComposerFile per drive name and hands
 * loading and saving to a ComposerFileSerializer. GetDriveFile builds a default "Unnamed.ximf"
 * file the first time a drive name is asked for, and again after ClearFile has emptied and nulled
 * that entry. Each ComposerFile starts with 60 empty macros numbered 0 to 59, a fixed list of
 * interruption entries and fresh memory totals. RecalcMemoryUsage rebuilds those totals from the
 * macros' own memory figures, and property setters raise change notifications.
 */
using MCManager.Models;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Telerik.Windows.Controls;


namespace MCComposer.Models
{
    public class ComposerFileManager : ViewModelBase
    {
        /// <summary>
        /// Keyed by drive name; a null value marks an entry emptied by ClearFile, which
        /// GetDriveFile replaces on the next request.
        /// </summary>
        private Dictionary<string, ComposerFile> _files;
        private ComposerFileSerializer _fileSerializer;
        private static ComposerFileManager instance;

        private ComposerFileManager() 
        {
            _files = new Dictionary<string, ComposerFile>();
            _fileSerializer = new ComposerFileSerializer();
        }

        /// <summary>
        /// Builds the manager on first access and returns that same object on every later access.
        /// </summary>
        public static ComposerFileManager Instance
        {
            get
            {
                if (null == instance)
                {
                    instance = new ComposerFileManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// Both branches return a non-null file, so callers never get null for any drive name.
        /// </summary>
        internal ComposerFile GetDriveFile(string sDriveName)
        {
            if(_files.ContainsKey(sDriveName))
            {
                if(_files[sDriveName] == null)
                {
                    _files[sDriveName] = new ComposerFile("Unnamed.ximf");
                }
                return _files[sDriveName];
            }
            else
            {
               _files[sDriveName] = new ComposerFile("Unnamed.ximf");
               return _files[sDriveName];
            }
        }

        /// <summary>
        /// Does nothing when the name is unknown or the entry is already null. Delegates are set to
        /// null and mementos are cleared before the function lists are emptied. Then the macro list
        /// is emptied and the entry is set to null, so anyone still holding the old ComposerFile
        /// sees an empty Macros list.
        /// </summary>
        internal void ClearFile(string sDriveName)
        {
            if (_files.ContainsKey(sDriveName))
            {
                if (_files[sDriveName] != null)
                {
                    ComposerFile file = _files[sDriveName];
                    foreach (var macro in file.Macros)
                    {
                        foreach (var function in macro.Functions)
                        {
                            function.Delegate = null;
                        }
                        macro.ClearMemento();
                        macro.Functions.Clear();
                    }
                    file.Macros.Clear();
                    _files[sDriveName] = null;
                }
            }
        }

        /// <summary>
        /// A null result from the serializer is turned into an exception, so callers get either a
        /// loaded file or an exception, never null.
        /// </summary>
        public ComposerFile LoadComposerFile(String sFilePath, String sFileName, OnChangedValuesDelegate valuesDelegate, MotionController mc)
        {
            ComposerFile file = _fileSerializer.LoadComposerFile(sFilePath, sFileName, valuesDelegate, mc);
            
            if(file != null)
            {
                return file;
            }
            else
            {
                throw new Exception("Unexpected error loading file");
            }
        }

        public void SaveSingleMacroToFile(String sFilePath, String sFileName, ComposerMacro macro)
        {
            _fileSerializer.SaveSingleMacroToFile(sFilePath, sFileName, macro);
        }

        public void SaveMacrosToFile(String sFilePath, String sFileName, ComposerFile composerFile)
        {
            _fileSerializer.SaveAllMacrosToFile(sFilePath, sFileName, composerFile);
        }
    }

    public class ComposerFile : ViewModelBase
    {
        private String _sFileName;
        private ObservableCollection<ComposerMacro> _macros;
        private ObservableCollection<ComposerInterruption> _interruptions;
        private MemoryInfo _memoryInfo;

        public ComposerFile(String sFileName)
        {
            _sFileName = sFileName;
            
            CreateComposerMacros();
            CreateInterruptionsInfoValues();
            InitMemoryInfoValues();
        }

        public String Name 
        {
            get { return _sFileName;}
            set 
            {
                _sFileName = value;
                OnPropertyChanged("Name");
            }
        
        }
        
        public ObservableCollection<ComposerMacro> Macros
        {
            get { return _macros; }
            set
            {
                _macros = value;
                OnPropertyChanged("Macros");
            }
        }

        public ObservableCollection<ComposerInterruption> Interruptions
        {
            get { return _interruptions; }
            set
            {
                _interruptions = value;
                OnPropertyChanged("Interruptions");
            }
        }

        public MemoryInfo Memory
        {
            get { return _memoryInfo; }
            set
            {
                _memoryInfo = value;
                OnPropertyChanged("Memory");
            }
        }

        /// <summary>
        /// Linear search that returns the first macro whose Number matches, or null when none does.
        /// With the 60 default macros, numbers 60 and above give null.
        /// </summary>
        public ComposerMacro GetMacro(ushort u16MacroNumber)
        {
            ComposerMacro retVal = null;
            foreach(ComposerMacro macro in _macros)
            {
                if(macro.Number == u16MacroNumber)
                {
                    retVal = macro;
                    break;
                }
            }

            return retVal;
        }

        /// <summary>
        /// The target is emptied first. Each source function is then duplicated through the source
        /// macro and added to the target, so the two macros share no function objects. A cut
        /// empties the source only after all copies are made.
        /// </summary>
        internal void MoveMacroFunctions(ushort u16MacroNumberFrom, ushort u16MacroNumberTo, bool bIsCutOperation)
        {
            ComposerMacro macroFrom = GetMacro(u16MacroNumberFrom);
            ComposerMacro macroTo = GetMacro(u16MacroNumberTo);

            macroTo.deleteAllFunctions();
            foreach (IComposerFunction function in macroFrom.Functions)
            {
                macroTo.addFunction(macroFrom.createDuplicateFunction(function), null);
            }

            if (bIsCutOperation)
            {
                macroFrom.deleteAllFunctions();
            }
        }

        /// <summary>
        /// Resets the totals, then calls getMacroCode on each macro before reading that macro's
        /// Memory. Example: two macros using 100 and 50 end with UsedMemory 150 and FreeMemory 7680
        /// - 150 = 7530, while ReservedMemory stays 512.
        /// </summary>
        internal void RecalcMemoryUsage()
        {
            InitMemoryInfoValues();

            foreach (ComposerMacro macro in Macros)
            {
                EmclMacro emclCode = macro.getMacroCode();
                _memoryInfo.UsedMemory += macro.Memory.UsedMemory;
                _memoryInfo.FreeMemory -= macro.Memory.UsedMemory;
            }
        }

        private void CreateComposerMacros()
        {
            _macros = new ObservableCollection<ComposerMacro>();
            // The macro numbers 0 to 59 match their list positions, each with an empty second
            // constructor argument.
            for (ushort u16Macro = 0; u16Macro < 60; u16Macro++)
            {
                _macros.Add(new ComposerMacro(u16Macro, ""));
            }
        }

        private void CreateInterruptionsInfoValues()
        {
            // Eleven entries with codes 0x01 to 0x0b, always added in this order.
            _interruptions = new ObservableCollection<ComposerInterruption>();
            _interruptions.Add(new ComposerInterruption("0x01", "GPI1 state enabled"));
            _interruptions.Add(new ComposerInterruption("0x02", "GPI2 state enabled"));
            _interruptions.Add(new ComposerInterruption("0x03", "GPI3 state enabled"));
            _interruptions.Add(new ComposerInterruption("0x04", "GPI4 state enabled"));
            _interruptions.Add(new ComposerInterruption("0x05", "Timer 1 overflow"));
            _interruptions.Add(new ComposerInterruption("0x06", "Timer 2 overflow"));
            _interruptions.Add(new ComposerInterruption("0x07", "Timer 3 underflow"));
            _interruptions.Add(new ComposerInterruption("0x08", "Timer 4 underflow"));
            _interruptions.Add(new ComposerInterruption("0x09", "User I2t exceeded"));
            _interruptions.Add(new ComposerInterruption("0x0a", "HS_GPI1 state enabled"));
            _interruptions.Add(new ComposerInterruption("0x0b", "HS_GPI2 state enabled"));
        }

        /// <summary>
        /// Reuses an existing MemoryInfo rather than replacing it, so anything bound to Memory sees
        /// the reset values. The first call, from the constructor, creates the object.
        /// </summary>
        private void InitMemoryInfoValues()
        {
            if (_memoryInfo == null)
            {
                _memoryInfo = new MemoryInfo();
            }
            _memoryInfo.UsedMemory = 0;
            _memoryInfo.FreeMemory = 7680;
            _memoryInfo.ReservedMemory = 512;
        }
    }
}
