/*
 * Offline is 0, which makes it the default of any unset MotionControllerType field.
 */
namespace MCManager.Models
{
    public enum MotionControllerType
    {
        Offline = 0,
        Online = 1
    }
}
