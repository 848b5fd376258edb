/*
 * Maps each EFunctionType value to a newly constructed function object. The caller's change
 * delegate goes to every one, and the motion controller goes only to constructors that take it. No
 * object is reused between calls. A type without a case yields null, so callers must check the
 * result before use.
 */
using MCComposer.Models;
using MCManager.Models;

namespace MCComposer.Models
{
    public static class FunctionFactory
    {
        /// <summary>
        /// Each call constructs a new object, so each constructor's own setup, such as the macro
        /// generation some perform, runs again on every call.
        /// </summary>
        public static IComposerFunction Create(EFunctionType type, OnChangedValuesDelegate valuesDelegate, MotionController mc)
        {
            switch (type)
            {
                case EFunctionType.Oscillation:
                    return new OscillationFunction(valuesDelegate, mc);
                case EFunctionType.Force:
                    return new ForceFunction(valuesDelegate, mc);
                case EFunctionType.GetVariable:
                    return new GetVariableFunction(valuesDelegate, mc);
                case EFunctionType.Homing:
                    return new HomingFunction(valuesDelegate, mc);
                case EFunctionType.If:
                    return new IfFunction(valuesDelegate, mc);
                case EFunctionType.Macro:
                    // Macro, Motor, SetOutput and Stop functions are built from the delegate
                    // alone; the mc argument is not passed to them.
                    return new MacroFunction(valuesDelegate);
                case EFunctionType.Motor:
                    return new MotorFunction(valuesDelegate);
                case EFunctionType.Position:
                    return new PositionFunction(valuesDelegate, mc);
                case EFunctionType.SetOutput:
                    return new SetOutputFunction(valuesDelegate);
                case EFunctionType.SetVariable:
                    return new SetVariableFunction(valuesDelegate, mc);
                case EFunctionType.Velocity:
                    return new VelocityFunction(valuesDelegate, mc);
                case EFunctionType.Wait:
                    return new WaitFunction(valuesDelegate, mc);
                case EFunctionType.Stop:
                    return new StopFunction(valuesDelegate);
                case EFunctionType.ProfilePosition:
                    return new ProfilePositionFunction(valuesDelegate, mc);
                case EFunctionType.ProfileVelocity:
                    return new ProfileVelocityFunction(valuesDelegate, mc);
                case EFunctionType.ProfileForce:
                    return new ProfileForceFuncion(valuesDelegate, mc);
                case EFunctionType.Jump:
                    return new JumpFunction(valuesDelegate, mc);
                // Values without a case return null rather than throwing an exception.
                default:
                    return null;
            }
        }
    }
}
