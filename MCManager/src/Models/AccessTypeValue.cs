/*
 * Access modes coded 0 to 3, where ReadWrite's 3 equals ReadOnly | WriteOnly numerically.
 */
namespace MCManager.Models
{
    public enum AccessTypeValue
    {
        Const = 0x0000,
        ReadOnly = 0x0001,
        WriteOnly = 0x0002,
        ReadWrite = 0x0003            
    }
}
