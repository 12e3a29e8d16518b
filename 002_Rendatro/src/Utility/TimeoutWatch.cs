using System.Diagnostics;
using System.Threading;

namespace Rendatro.Utility
{
    /// <summary>
    /// Measures a timeout from its creation. Timeout.Infinite (-1) never elapses.
    /// </summary>
    public sealed class TimeoutWatch
    {
        private readonly int _millisecondsTimeout;
        private readonly Stopwatch _watch = Stopwatch.StartNew();

        public TimeoutWatch(int millisecondsTimeout)
        {
            TimeoutHelper.ValidateTimeout(millisecondsTimeout);
            _millisecondsTimeout = millisecondsTimeout;
        }

        /// <summary>
        /// True once the timeout has passed.
        /// </summary>
        public bool Elapsed
        {
            get { return _millisecondsTimeout != Timeout.Infinite && _watch.ElapsedMilliseconds >= _millisecondsTimeout; }
        }
    }
}
