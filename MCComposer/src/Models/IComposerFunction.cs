using System;
using MCManager.Models;

namespace MCComposer.Models
{
    /// <summary>
    /// Called by a block after its shown fields change, so the host rebuilds the field editor.
    /// </summary>
    public delegate void OnChangedValuesDelegate();

    /// <summary>
    /// One block of a macro. The blocks derive from ComposerFunction, which holds the error state.
    /// </summary>
    public interface IComposerFunction
    {
        bool Active { get; set; }
        OnChangedValuesDelegate Delegate { get; set; }
        string Name { get; }
        EFunctionType Type { get; }
        /// <summary>Running number among the active blocks, set by ComposerMacro.UpdateMemoryUsage.</summary>
        ushort Instruction { get; set; }
        string Label { get; }
        /// <summary>Number of instruction words the block emits, set by its getMacroCode.</summary>
        ushort Size { get; }
        /// <summary>Raised by blocks that refer to other blocks or macros (Jump, Macro, If).</summary>
        event EventHandler FunctionFieldsChanged;
        EmclMacro getMacroCode();
        void RefreshFieldsVisibility();
    }
}
