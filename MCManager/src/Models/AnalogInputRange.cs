/*
 * Holds one analog input range as an index plus its minimum and maximum values, all set once by
 * the constructor; the private setters keep them read-only to other code, and nothing checks that
 * MinValue is not above MaxValue.
 */
namespace MCManager.Models
{
	///=========================================================================================
	/// <summary>
	///  Range of an analog input
	/// </summary>
	///=========================================================================================
	internal class AnalogInputRange
    {
        public int RangeIndex { get; private set; }

        public int MinValue { get; private set; }

        public int MaxValue { get; private set; }

        public AnalogInputRange(int rangeIndex, int minValue, int maxValue)
        {
            RangeIndex = rangeIndex;
            MinValue = minValue;
            MaxValue = maxValue;
        }
    }
}
