using System.Diagnostics;

namespace BusinessObjects
{
    /// <summary>
    /// Times a piece of code. Portable form of the kernel32 QueryPerformanceCounter timer, built on
    /// Stopwatch.
    /// </summary>
    public class QueryPerfCounter
    {
        private long _Start;
        private long _Stop;

        public void Start()
        {
            _Start = Stopwatch.GetTimestamp();
        }

        public void Stop()
        {
            _Stop = Stopwatch.GetTimestamp();
        }

        /// <summary>
        /// Nanoseconds per iteration between the last Start and Stop.
        /// </summary>
        public double Duration(int iterations)
        {
            return ((double)(_Stop - _Start) * 1.0e9 / Stopwatch.Frequency) / iterations;
        }
    }
}
