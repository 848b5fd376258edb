/*
 * Names the functions a GPI can be mapped to, as ushort codes 0 through 6, with None as 0.
 */
namespace MCManager
{
    public enum GPIMappingParameter : ushort
    {
        None = 0000,
        PositiveLimit = 0001,
        NegativeLimit = 0002,
        HomeLimit = 0003,
        EnableDisable = 0004,
        FaultReset = 0005,
        PWMCapture = 0006
    }
}
