/*
 * Fixed counts and sizes for macros and drive storage; 64 macros of 128 bytes each make up the
 * 8192 drive size.
 */
using System;

namespace MCManager
{
    public class MacrosConstants
    {
        public const UInt16 u16CAvailableMacros = 60;
        public const UInt16 u16CTotalMacros = 64;
        public const UInt16 u16CMacroSize = 128;
        public const UInt16 u16CDriveSize = 8192;

        /// <summary>
        /// BIOS macros start at 61, so the three of them take slots 61 to 63.
        /// </summary>
        public const byte u8CInitialBiosMacro = 61;
        public const byte u8CTotalBiosMacros = 3;
    }
}
