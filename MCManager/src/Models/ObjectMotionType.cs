/*
 * Motion quantities coded 0 to 3, from Position up to Torque.
 */
namespace MCManager.Models
{
    public enum ObjectMotionType
    {
        Position = 0x0000,
        Velocity = 0x0001,
        Acceleration = 0x0002,
        Torque = 0x0003
    }
}
