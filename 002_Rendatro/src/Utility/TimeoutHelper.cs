using System;
using System.Threading;

namespace Rendatro.Utility
{
    /// <summary>
    /// Timeout rules shared by the streams and the messaging classes.
    /// </summary>
    public static class TimeoutHelper
    {
        /// <summary>
        /// The infinite timeout (-1 ms) as a TimeSpan.
        /// </summary>
        public static readonly TimeSpan InfiniteTimeSpan = TimeSpan.FromMilliseconds(Timeout.Infinite);

        /// <summary>
        /// Throws ArgumentOutOfRangeException for a timeout below Timeout.Infinite (-1).
        /// </summary>
        public static void ValidateTimeout(int millisecondsTimeout)
        {
            if (millisecondsTimeout < Timeout.Infinite)
                throw new ArgumentOutOfRangeException("millisecondsTimeout", millisecondsTimeout, "The timeout must be -1 (infinite) or greater.");
        }
    }
}
