/*
 * Drives StreamEncoder through a minimal subclass. Its IStreamEncoder view starts on code page
 * 1250 and returns to it when set to null, passes received data and timeouts on to its events, and
 * calls PropertiesChanged for changes to its Properties collection, but not for a collection it no
 * longer holds.
 */
using System.Text;
using Rendatro.Communication;
using Rendatro.Communication.Common;
using Xunit;

namespace Communication.Tests
{
    public class StreamEncoderTests
    {
        // An encoder as a plug-in writes one: passes data and timeouts on, counts property changes.
        class PassEncoder : StreamEncoder
        {
            public int Changes;
            protected override void Received(byte[] bytes) { OnReceivedEvent(bytes); }
            protected override void RespondTimeout() { OnRespondTimeoutEvent(); }
            protected override void PropertiesChanged() { Changes++; }
            protected override short Version => 1;
        }

        [Fact]
        public void CodePageEventsAndPropertyChanges()
        {
            var enc = new PassEncoder();
            IStreamEncoder ie = enc.GetEncoder();
            Assert.Equal(1250, ie.CodepageOfTextEncoding);
            ie.TextEncoding = Encoding.UTF8;
            Assert.Equal(65001, ie.CodepageOfTextEncoding);
            ie.TextEncoding = null;
            // Byte 0xB3 decodes to "ł", showing that null brought back the default encoding.
            Assert.Equal("ł", ie.TextEncoding.GetString(new byte[] { 0xB3 }));

            byte[] got = null;
            int timeouts = 0;
            ie.ReceivedEvent += b => got = b;
            ie.RespondTimeoutEvent += () => timeouts++;
            ie.Received(new byte[] { 7 });
            ie.RespondTimeout();
            Assert.Equal(new byte[] { 7 }, got);
            Assert.Equal(1, timeouts);

            enc.Properties.Add("a", "1");
            enc.Properties["a"] = "2";
            enc.Properties.Remove("a");
            enc.Properties.Remove("a");
            enc.Properties.Clear();
            // Add, set, the first Remove and Clear are counted, Clear even on an already empty
            // set; removing a missing key is not, giving 4.
            Assert.Equal(4, enc.Changes);
        }

        [Fact]
        public void ReplacedPropertySetNoLongerNotifies()
        {
            var enc = new PassEncoder();
            var old = enc.Properties;
            ((IStreamEncoder)enc).Properties = null;
            old.Add("x", "1");
            enc.Properties.Add("y", "1");
            Assert.Equal(2, enc.Changes);
        }
    }
}
