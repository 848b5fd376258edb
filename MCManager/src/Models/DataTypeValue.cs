/*
 * Type codes: unsigned integers take 0 to 3 and signed ones 4 to 7, both from 8 to 64 bits, and
 * String takes 8.
 */
using System;

namespace MCManager.Models
{
    public enum DataTypeValue
    {
        UInt8 = 0x0000,
        UInt16 = 0x0001,
        UInt32 = 0x0002,
        UInt64 = 0x0003,
        Int8 = 0x0004,
        Int16 = 0x0005,
        Int32 = 0x0006,
        Int64 = 0x0007,
        String = 0x0008
    }
}
