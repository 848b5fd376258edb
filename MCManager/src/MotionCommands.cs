/*
 * Motion command kinds: stop, or a profile position, velocity or torque move.
 */
namespace MCManager
{
    public enum MotionCommands
    {
        Stop, 
        ProfilePosition, 
        ProfileVelocity,
        ProfileTorque
    }
}
