using System;
using System.IO.Ports;
using System.Threading;
using Rendatro.Utility;
using Xunit;

namespace Rendatro.Tests
{
    public class UtilityTests
    {
        // The conversions the settings strings rest on: invariant numbers, enums by name or number.
        [Fact]
        public void StringConvert_ConvertsInvariantTextAndRejectsBadText()
        {
            Assert.Equal(1.5, StringConvert.ConvertTo<double>("1.5"));
            Assert.Equal(Parity.Even, StringConvert.ConvertTo<Parity>("Even"));
            Assert.Equal(StopBits.Two, StringConvert.ConvertTo<StopBits>("2"));
            Assert.True(StringConvert.ConvertTo<bool>("True"));
            Assert.Equal(new byte[] { 1, 2 }, StringConvert.ConvertTo<byte[]>(StringConvert.ToStringInvariant(new byte[] { 1, 2 }, false)));
            Assert.Equal("2.5", StringConvert.ToStringInvariant(2.5, false));
            Assert.Equal("Even", StringConvert.ToStringInvariant(Parity.Even, true));
            Assert.Equal("2", StringConvert.ToStringInvariant(Parity.Even, false));

            int value;
            Assert.False(StringConvert.TryConvertTo("1,5", out value));
            Assert.Throws<ArgumentNullException>(() => StringConvert.ConvertTo<int>(null));
        }

        [Fact]
        public void TimeoutWatch_InfiniteNeverElapsesAndBelowInfiniteThrows()
        {
            var infinite = new TimeoutWatch(Timeout.Infinite);
            var shortWatch = new TimeoutWatch(20);
            Thread.Sleep(40);
            Assert.False(infinite.Elapsed);
            Assert.True(shortWatch.Elapsed);
            Assert.Throws<ArgumentOutOfRangeException>(() => new TimeoutWatch(-2));
        }
    }
}
