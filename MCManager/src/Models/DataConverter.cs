/*
 * Text is parsed into signed or unsigned integers from 8 to 64 bits, or into a double, and a
 * double can then be limited to the range of a chosen DataTypeValue. Each integer parser picks
 * base 16 or base 10 from the text's prefix and wraps any failure in a new exception with a fixed
 * message. Parsing and clamping keep no shared state, so they can be called in any order or
 * chained, such as getNumericValueDouble followed by checkBoundaries for the type a value will be
 * stored as.
 */
using System;
using System.Windows;
using System.Threading;

namespace MCManager.Models
{
    /// <summary>
    /// In the code shown, only checkBoundaries reads this enum. Only the eight integer members from
    /// Int8 to UInt64 have a clamping case there; every other member takes the default branch.
    /// </summary>
    public enum DataTypeValue
    {
        Int8,
        UInt8,
        Int16,
        UInt16,
        Int32,
        UInt32,
        Int64,
        UInt64,
        Float,
        Double,
        Dat,
        Hex32Reversed,
        String,
        Hex16ByteByByteInverted,
        Boolean,
        None
    }
    /// <summary>
    /// Turns register text into numbers and clamps values to a data type's range. Every failure,
    /// including a null string, surfaces as a plain Exception whose message names the target type.
    /// The original exception is not kept.
    /// </summary>
    public static class DataConverter
    {
        /// <summary>
        /// The whole string, prefix included, goes to Convert.ToByte with base 16, which accepts
        /// the "0x" itself. So "0xFF" gives 255, while "0x100", "256" or "-1" overflow and "" fails
        /// as a format error. All of them end in the generic exception.
        /// </summary>
        public static byte getNumericValueU8(string value_str)
        {
            try
            {
                byte result;
                // Only a lowercase "0x" prefix selects hex, so "0X1F" takes the decimal path and
                // fails. Decimal text is parsed with the current culture. The same rule holds for
                // every integer method below.
                if(value_str.StartsWith("0x"))
                    result = System.Convert.ToByte(value_str, 16);
                else
                    result = System.Convert.ToByte(value_str);
                return result;
            }
            catch (Exception)
            {
                throw new Exception("Error in byte number conversion");
            }
        }

        /// <summary>
        /// "0xFFFF" gives 65535, and "65536" or any negative decimal fails.
        /// </summary>
        public static ushort getNumericValueU16(string value_str)
        {
            try
            {
                ushort result;
                if (value_str.StartsWith("0x"))
                    result = System.Convert.ToUInt16(value_str, 16);
                else
                    result = System.Convert.ToUInt16(value_str);
                return result;
            }
            catch (Exception)
            {
                throw new Exception("Error in ushort number conversion");
            }
        }

        /// <summary>
        /// "0xFFFFFFFF" gives 4294967295, and "4294967296" fails.
        /// </summary>
        public static uint getNumericValueU32(string value_str)
        {
            try
            {
                uint result;
                if (value_str.StartsWith("0x"))
                    result = System.Convert.ToUInt32(value_str, 16);
                else
                    result = System.Convert.ToUInt32(value_str);
                return result;
            }
            catch (Exception)
            {
                throw new Exception("Error in uint number conversion");
            }
        }

        /// <summary>
        /// "0xFFFFFFFFFFFFFFFF" gives the largest ulong, and a leading minus sign fails.
        /// </summary>
        public static ulong getNumericValueU64(string value_str)
        {
            try
            {
                ulong result;
                if (value_str.StartsWith("0x"))
                    result = System.Convert.ToUInt64(value_str, 16);
                else
                    result = System.Convert.ToUInt64(value_str);
                return result;
            }
            catch (Exception)
            {
                throw new Exception("Error in ulong number conversion");
            }
        }

        public static sbyte getNumericValue8(string value_str)
        {
            try
            {
                sbyte result;
                // Hex text is read as two's complement, so "0x80" gives -128 and "0xFF" gives -1.
                // Decimal text must be within range.
                if (value_str.StartsWith("0x"))
                    result = System.Convert.ToSByte(value_str, 16);
                else
                    result = System.Convert.ToSByte(value_str);
                return result;
            }
            catch (Exception)
            {
                throw new Exception("Error in sbyte number conversion");
            }
        }

        /// <summary>
        /// Hex follows the same two's-complement rule as the sbyte parser, so "0xFFFF" gives -1 and
        /// "0x8000" gives -32768, while decimal "32768" overflows.
        /// </summary>
        public static short getNumericValue16(string value_str)
        {
            try
            {
                short result;
                if (value_str.StartsWith("0x"))
                    result = System.Convert.ToInt16(value_str, 16);
                else
                    result = System.Convert.ToInt16(value_str);
                return result;
            }
            catch (Exception)
            {
                throw new Exception("Error in short number conversion");
            }
        }

        /// <summary>
        /// "0xFFFFFFFF" gives -1, while decimal "2147483648" overflows.
        /// </summary>
        public static int getNumericValue32(string value_str)
        {
            try
            {
                int result;
                if (value_str.StartsWith("0x"))
                    result = System.Convert.ToInt32(value_str, 16);
                else
                    result = System.Convert.ToInt32(value_str);
                return result;
            }
            catch (Exception)
            {
                throw new Exception("Error in int number conversion");
            }
        }

        /// <summary>
        /// "0x8000000000000000" gives the smallest long.
        /// </summary>
        public static long getNumericValue64(string value_str)
        {
            try
            {
                long result;
                if (value_str.StartsWith("0x"))
                    result = System.Convert.ToInt64(value_str, 16);
                else
                    result = System.Convert.ToInt64(value_str);
                return result;
            }
            catch (Exception)
            {
                throw new Exception("Error in long number conversion");
            }

        }

        public static double getNumericValueDouble(string value_str)
        {
            try
            {
                // The decimal separator follows the user's culture, so "1,5" is 1.5 under a comma
                // culture. Hex text is not accepted here.
                return System.Convert.ToDouble(value_str, Thread.CurrentThread.CurrentCulture);
            }
            catch(Exception)
            {
                throw new Exception("Error in double number conversion");
            }
        }

        /// <summary>
        /// Limits a value to what the given type can hold, without rounding. 300 as UInt8 gives
        /// 255, -5 gives 0, and 3.7 as Int8 stays 3.7. Float, Double, Dat and the string and hex
        /// types pass through unchanged.
        /// </summary>
        public static double checkBoundaries(double dValue, DataTypeValue eDataType)
        {            
            try
            {
                // NaN and both infinities become 0 before clamping, so +infinity as UInt8 returns
                // 0, not 255.
                if (Double.IsNaN(dValue) || Double.IsInfinity(dValue) || Double.IsPositiveInfinity(dValue) || Double.IsNegativeInfinity(dValue))
                {
                    dValue = 0.0;
                }

                // The result starts as the input and is overwritten only when a bound is crossed.
                // Both tests compare the original dValue, so at most one of them can fire.
                double dReturnValue = dValue;
                switch ( eDataType )
                {
                    // The comparisons are strict, so the bounds themselves pass through. 127.0
                    // stays 127.0, 127.5 becomes 127.0, and -128.9 becomes -128.0.
                    case DataTypeValue.Int8:
                        {
                            if (dValue > 127.0)
                                dReturnValue = 127.0;

                            if (dValue < -128.0)
                                dReturnValue = -128.0;

                            break;
                        }
                    case DataTypeValue.UInt8:
                        {
                            if (dValue > 255.0)
                                dReturnValue = 255.0;

                            if (dValue < 0.0)
                                dReturnValue = 0.0;

                            break;
                        }
                    case DataTypeValue.Int16:
                        {
                            if (dValue > 32767.0)
                                dReturnValue = 32767.0;

                            if (dValue < -32768.0)
                                dReturnValue = -32768.0;

                            break;
                        }
                    case DataTypeValue.UInt16:
                        {
                            if (dValue > 65535.0)
                                dReturnValue = 65535.0;

                            if (dValue < 0.0)
                                dReturnValue = 0.0;

                            break;
                        }
                    // Every bound up to the 32-bit types is held exactly in a double, so these
                    // limits match the integer type's range.
                    case DataTypeValue.Int32:
                        {
                            if (dValue > 2147483647.0)
                                dReturnValue = 2147483647.0;

                            if (dValue < -2147483648.0)
                                dReturnValue = -2147483648.0;

                            break;
                        }
                    case DataTypeValue.UInt32:
                        {                            
                            if (dValue > 4294967295.0)
                                dReturnValue = 4294967295.0;

                            if (dValue < 0.0)
                                dReturnValue = 0.0;

                            break;
                        }
                    case DataTypeValue.Int64:
                        {
                            // This literal is the nearest double to 2^63, since
                            // 9223372036854775807 itself cannot be held in a double.
                            if (dValue > 9223372036854776000.0)
                                dReturnValue = 9223372036854776000.0;

                            // The lower literal is exactly -2^63, the smallest long, because a
                            // power of two is held exactly in a double.
                            if (dValue < -9223372036854776000.0)
                                dReturnValue = -9223372036854776000.0;
                            
                            break;
                        }
                    case DataTypeValue.UInt64:
                        {
                            // This literal is the nearest double to 2^64.
                            if (dValue > 18446744073709552000.0)
                                dReturnValue = 18446744073709552000.0;

                            // The break after this block ends the case just as the breaks inside
                            // the other blocks do.
                            if (dValue < 0.0)
                                dReturnValue = 0.0;
                        }
                        break;
                    // Float, Double, Dat, Hex32Reversed, String, Hex16ByteByByteInverted, Boolean
                    // and None arrive here. The NaN and infinity reset above still applies to
                    // them, so NaN as Float comes back as 0.0.
                    default:
                        dReturnValue = dValue;
                        break;
                }

                return dReturnValue;
            }
            catch (Exception)
            {
                throw new Exception("Error in checkBoundaries");
            }
        }



    }
}
