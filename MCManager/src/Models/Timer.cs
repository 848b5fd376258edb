/*
 * Measures elapsed time with the Windows high-resolution performance counter. Constructing an
 * instance loads the counter frequency, getTick reads raw ticks at start and stop, and the tick
 * difference is converted to milliseconds or seconds.
 */
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace MCManager.Models
{
    public class Timer
    {
        [DllImport("Kernel32.dll")]
        private static extern bool QueryPerformanceCounter(out long lpPerformanceCount);

        [DllImport("Kernel32.dll")]
        private static extern bool QueryPerformanceFrequency(out long lpFrequency);

        /// <summary>
        /// Static, so it is shared by all instances and overwritten by each constructor. The
        /// conversions need at least one constructed Timer.
        /// </summary>
        private static long freq;

        public Timer()
        {
            if (QueryPerformanceFrequency(out freq) == false)
            {
                // high-performance counter not supported
                throw new Win32Exception();
            }
        }

        public long getTick()
        {
            long ticks;
            QueryPerformanceCounter(out ticks);
            return ticks;
        }

        public double getEllapsedMilliseconds(long start, long stop)
        {
            // Multiplying by 1000d first keeps the fraction. For example, 5,000 ticks at a
            // frequency of 10,000,000 give 0.5 ms.
            return (stop - start) * 1000d / freq;
        }

        public double getEllapsedSeconds(long start, long stop)
        {
            return (stop - start) / (double)freq;
        }
    }
}
