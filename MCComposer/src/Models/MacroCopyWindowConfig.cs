namespace MCComposer.Models
{
    /// <summary>
    /// Result of the copy/move dialog, handed back through the MainRegion context.
    /// </summary>
    public struct MacroCopyWindowConfig
    {
        public ushort _u16MacroNumberFrom;
        public ushort _u16MacroNumberTo;
        public bool _bIsCutOperation;
    }
}
