/*
 * Holds a numbered range with lower and upper bounds; private setters mean the values can only be
 * set inside the class, here by the constructor.
 */
using System.Windows;

namespace MCManager.Models
{
    class PWMInputRange
    {
        public int RangeIndex { get; private set; }
        public int MinValue { get; private set; }
        public int MaxValue { get; private set; }

        /// <summary>
        /// Stores all three arguments exactly as passed.
        /// </summary>
        public PWMInputRange(int rangeIndex, int minValue, int maxValue)
        {
            RangeIndex = rangeIndex;
            MinValue = minValue;
            MaxValue = maxValue;
        }
    }
}
