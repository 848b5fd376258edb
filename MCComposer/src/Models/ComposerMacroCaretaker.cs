using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace MCComposer.Models
{
    /// <summary>
    /// Snapshot of a macro's blocks. Blocks are changed in place, so the snapshot keeps its own
    /// copies and hands out new copies each time, made by each block's copy constructor.
    /// </summary>
    public class ComposerMacroMemento
    {
        private List<IComposerFunction> _functions;

        public ComposerMacroMemento(ObservableCollection<IComposerFunction> functions)
        {
            _functions = functions.Select(Copy).ToList();
        }

        public ObservableCollection<IComposerFunction> Functions
        {
            get { return new ObservableCollection<IComposerFunction>(_functions.Select(Copy)); }
        }

        private static IComposerFunction Copy(IComposerFunction function)
        {
            return (IComposerFunction)Activator.CreateInstance(function.GetType(), function);
        }
    }

    /// <summary>
    /// Undo and redo over the snapshots ComposerMacro takes after each change: undo steps back to
    /// the snapshot before the newest one (an empty macro before the first), redo forward again.
    /// A new snapshot drops the redo steps.
    /// </summary>
    public class ComposerMacroCaretaker
    {
        private Stack<ComposerMacroMemento> _undo = new Stack<ComposerMacroMemento>();
        private Stack<ComposerMacroMemento> _redo = new Stack<ComposerMacroMemento>();

        public int UndoSize { get { return _undo.Count; } }
        public int RedoSize { get { return _redo.Count; } }

        public void AddUndoMemento(ComposerMacroMemento memento)
        {
            _undo.Push(memento);
            _redo.Clear();
        }

        public ComposerMacroMemento GetUndoMemento()
        {
            _redo.Push(_undo.Pop());
            return _undo.Count > 0 ? _undo.Peek() : new ComposerMacroMemento(new ObservableCollection<IComposerFunction>());
        }

        public ComposerMacroMemento GetRedoMemento()
        {
            _undo.Push(_redo.Pop());
            return _undo.Peek();
        }

        public void ClearMemory()
        {
            _undo.Clear();
            _redo.Clear();
        }
    }
}
