using System.ComponentModel;

namespace MCComposer.Models
{
    /// <summary>
    /// Block types in the order of the composer's type list. A Description, where given, is the
    /// name shown; with its spaces removed it is the member name again (MacroViewModel.OnAddFunction).
    /// </summary>
    public enum EFunctionType
    {
        Oscillation,
        Force,
        [Description("Get Variable")]
        GetVariable,
        Homing,
        If,
        Macro,
        Motor,
        Position,
        [Description("Set Output")]
        SetOutput,
        [Description("Set Variable")]
        SetVariable,
        Velocity,
        Wait,
        Stop,
        [Description("Profile Position")]
        ProfilePosition,
        [Description("Profile Velocity")]
        ProfileVelocity,
        [Description("Profile Force")]
        ProfileForce,
        Jump
    }

    /// <summary>
    /// Result of ComposerMacro.CheckMacroErrors for one block; NoError clears the row's colour.
    /// </summary>
    public enum InstructionFormatError
    {
        NoError = 0,
        InvalidInstruction,
        InvalidLabel,
        MacroFunctionInvalidMacroNumber,
        IfFunctionThenInvalidInstruction,
        IfFunctionThenInvalidLabel,
        IfFunctionThenInvalidMacroNumber,
        IfFunctionElseInvalidInstruction,
        IfFunctionElseInvalidLabel,
        IfFunctionElseInvalidMacroNumber
    }

    public enum EJumpFunctionType { Instruction, Label }

    public enum EMacroFunctionAction { Call, Jump, Repeat, Return, EndProgram }

    public enum EMotorPosition { On, Off }

    public enum EOscillationType { Sinusoidal }

    public enum EForceFunctionTargetForce { Constant, Variable }

    /// <summary>
    /// Parameter 0x2C00:62 of the BIOS motion functions: 0 waits until the target is reached, 1
    /// goes on at once. The Force block uses it.
    /// </summary>
    public enum EForceFunctionWaitMode { TargetReached, NoWait }

    public enum EHomingFunctionMethod
    {
        UseCurrentPosition,
        Switch,
        Indexpulse,
        EndstopAndIndexpulse,
        Endstop,
        FollowingError,
        FollowingErrorAndIndexpulse
    }

    public enum EHomingFunctionDirection { Positive, Negative }

    public enum EHomingFunctionSwitch { Home, HomeAndIndex, MechanicalLimit, MechanicalLimitAndIndex }

    public enum EHomingFunctionEdge { Rising, Falling }

    /// <summary>
    /// What a branch of an If block does: jump inside the macro, call a macro, or jump to a macro.
    /// </summary>
    public enum EIfFunctionAction { Jump, Macro, MacroJump }

    public enum EIFFunctionJumpType { Instruction, Label }

    /// <summary>
    /// Comparison of an If block between the variable and the value; its index is added to the
    /// compare word's subindex (IfFunction.getMacroCode).
    /// </summary>
    public enum EIfFunctionCondition { Equal, NotEqual, Greater, Lower }

    public enum ESetOutputFunctionState { On, Off }
}
