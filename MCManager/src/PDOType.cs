/*
 * TPDO is 0, which is also the default, and RPDO is 1.
 */
namespace MCManager
{
    public enum PDOType
    {
        TPDO = 000,
        RPDO = 0001
    }
}
