/*
 * Converts text into each integer type and into double, and clamps a double into the range of a
 * chosen integer type. Every integer parser follows one pattern: a lowercase "0x" prefix selects
 * base-16 parsing, and anything else is parsed as decimal. Any failure, whether null input, bad
 * format or overflow, is rethrown as a plain Exception naming the target type, and the original
 * exception is dropped. checkBoundaries is independent of the parsers. The class has no fields, so
 * its methods can be called in any order.
 */
using System;

namespace MCManager.Models
{
    public class DataTransformer
    {
        /// <summary>
        /// Convert.ToByte with base 16 accepts the "0x" prefix itself, so the whole string is
        /// passed on unchanged: "0x1F" gives 31 and "200" gives 200.
        /// </summary>
        public byte   getNumericValueU8(string value_str)
        {   /* parse the byte value from a string. HEX numbers may have a '0x' tag for indication */
            try	{
                byte data;
                // Only the lowercase prefix is recognised, so "0X1F" takes the decimal branch and
                // fails. A null string throws here at StartsWith, before any conversion, and lands
                // in the catch.
                if (value_str.StartsWith("0x"))
                    data = Convert.ToByte(value_str, 16);
    	        else
    		        data = Convert.ToByte(value_str);
                return (data);
            } catch(Exception )
	        {
    		    // The caller sees only this message: whether the cause was a format error, an
    		    // overflow such as "256", or null input is lost.
    		    throw new Exception("Error in byte number conversion");
    	    }

        }

        public ushort getNumericValueU16(string value_str)
        {   /* parse the ushort value from a string */
            try {
    	        ushort data;
    	        // Same rule as the byte parser: "0xFFFF" gives 65535, while "65536" overflows and
    	        // is reported as a ushort conversion error.
    	        if (value_str.StartsWith("0x"))
    		        data = Convert.ToUInt16(value_str, 16);
    	        else
    		        data = Convert.ToUInt16(value_str);
                return (data);
            } catch(Exception )
	        {
    		    throw new Exception("Error in ushort number conversion");
    	    }
        }

        public uint getNumericValueU32(string value_str)
        {    /* parse the uint value from a string */
            try {
    	        uint data;
    	        if (value_str.StartsWith("0x"))
    		        data = Convert.ToUInt32(value_str, 16);
    	        else
    		        data = Convert.ToUInt32(value_str);
    	        return (data);
            } catch(Exception )
	        {
    		    throw new Exception("Error in uint number conversion");
    	    }
        }

        public ulong getNumericValueU64(string value_str)
        {   /* parse the ulong value from a string */
            try {
    	        ulong data;
    	        if (value_str.StartsWith("0x"))
    		        data = Convert.ToUInt64(value_str, 16);
    	        else
    		        data = Convert.ToUInt64(value_str);
                return (data);
            } catch(Exception )
	        {
    		    throw new Exception("Error in ulong number conversion");
    	    }
        }

        public sbyte  getNumericValue8(string value_str)
        {   /* parse the signed byte value from a string */
            try {
    	        // Base-16 input to a signed type is read as two's complement, so "0xFF" gives -1
    	        // and "0x80" gives -128. A leading minus sign cannot be combined with the hex
    	        // form.
    	        sbyte data;
    	        if (value_str.StartsWith("0x"))
    		        data = Convert.ToSByte(value_str, 16);
    	        else
    		        data = Convert.ToSByte(value_str);
                return (data);
            } catch(Exception )
	        {
    		    throw new Exception("Error in sbyte number conversion");
    	    }
        }

        public short  getNumericValue16(string value_str)
        {   /* parse the signed short value from a string */
            try {
    	        short data;
                // As with sbyte, "0xFFFF" gives -1 and "0x7FFF" gives 32767.
                if (value_str.StartsWith("0x"))
                    data = Convert.ToInt16(value_str, 16);
                else
                    data = Convert.ToInt16(value_str);
                return (data);
            } catch(Exception )
	        {
    		    throw new Exception("Error in short number conversion");
    	    }
    	}

        public int    getNumericValue32(string value_str)
        {    /* parse the signed int value from a string */
            try {
    	        int data;
                if (value_str.StartsWith("0x"))
                    data = Convert.ToInt32(value_str, 16);
                else
                    data = Convert.ToInt32(value_str);
                return (data);
            } catch(Exception )
	        {
    		    throw new Exception("Error in int number conversion");
    	    }
    	}

        public long   getNumericValue64(string value_str)
        {    /* parse the signed long value from a string */
            try {
    	        long data;
                // Decimal strings may carry a sign, as in "-42", and are read with the current
                // culture's number format.
                if (value_str.StartsWith("0x"))
                    data = Convert.ToInt64(value_str, 16);
                else
                    data = Convert.ToInt64(value_str);
                return (data);
            } catch(Exception )
	        {
    		    throw new Exception("Error in long number conversion");
    	    }
        }

        public double getNumericValueDouble(string value_str)
        {    /* parse the double value from a string */
            try {
    	        // Hex is not handled here: "0x10" fails. The decimal separator follows the current
    	        // thread culture, so "1,5" parses as 1.5 in a culture whose decimal separator is a
    	        // comma.
    	        return Convert.ToDouble(value_str, System.Threading.Thread.CurrentThread.CurrentCulture);
            } catch(Exception )
	        {
    		    throw new Exception("Error in double number conversion");
    	    }
        }

        /// <summary>
        /// Returns dValue pulled into the range of the given type without rounding. For example,
        /// 300 as UInt8 becomes 255, -5 as UInt16 becomes 0, and 3.7 as Int8 stays 3.7. String and
        /// any type not listed pass the value through unchanged.
        /// </summary>
        public double checkBoundaries( double dValue, DataTypeValue eDataType)
        {   /* this function limits an over or underflow of integer values to the
            maximum or minimum integer value. */
            double result;
            try	{
                // NaN and both infinities are replaced by 0 before clamping, so positive infinity
                // as UInt8 gives 0 rather than 255.
                if ((double.IsNaN(dValue)) || double.IsInfinity(dValue) || double.IsPositiveInfinity(dValue) || double.IsNegativeInfinity(dValue))
                    dValue = 0;
                result = dValue;
                switch (eDataType)
                {
                    case DataTypeValue.Int8:
                        // Both tests compare the original dValue, and at most one can be true, so
                        // result ends up as either the input or exactly one limit.
                        if (dValue > 127)
                            result = 127;
                        if (dValue < -128)
                            result = -128;
                        break;
                    case DataTypeValue.UInt8:
                        if (dValue > 255)
                            result = 255;
                        if (dValue < 0)
                            result = 0;
                        break;
                    case DataTypeValue.Int16:
                        if (dValue > 32767)
                            result = 32767;
                        if (dValue < -32768)
                            result = -32768;
                        break;
                    case DataTypeValue.UInt16:
                        if (dValue > 65535)
                            result = 65535;
                        if (dValue < 0)
                            result = 0;
                        break;
                    case DataTypeValue.Int32:
                        if (dValue > 2147483647)
                            result = 2147483647;
                        if (dValue < -2147483648)
                            result = -2147483648;
                        break;
                    case DataTypeValue.UInt32:
                        if (dValue > 4294967295)
                            result = 4294967295;
                        if (dValue < 0)
                            result = 0;
                        break;
                    case DataTypeValue.Int64:
                        if (dValue > 9223372036854775807)
                            result = 9223372036854775807;
                        if (dValue < -9223372036854775808)
                            result = -9223372036854775808;
                        break;
                    case DataTypeValue.UInt64:
                        if (dValue > 18446744073709551615)
                            result = 18446744073709551615;
                        if (dValue < 0)
                            result = 0;
                        break;
                    case DataTypeValue.String:
                    default:
                        result = dValue;
                        break;
                }
                return (result);
            } catch(Exception )
	        {
    		    throw new Exception("Error in checkBoundaries");
    	    }
        }


    }
}
