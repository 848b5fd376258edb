/*
 * Names GPO functions as ushort codes, where values run 0 to 5 and then jump to 9 for Shunt.
 */
namespace MCManager
{
    public enum GPOMappingParameter : ushort
    {
        None = 0000,
        Brake = 0x0001,
        Health = 0x0002,
        InternalLimit = 0x0003,
        TargetReached = 0x0004,
        InternalGenerator = 0x0005,
        Shunt = 0x0009
    }
}
