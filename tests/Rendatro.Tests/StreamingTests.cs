/*
 * Covers RendatroFrame building, parsing and validation, the Context wait for a reply, and
 * SequentialSerializer round trips. A frame is made by Create, turned into text or bytes through
 * IFrameContent, and parsed back by Create. A Context holds the request until SetResponse supplies
 * a reply or the timeout elapses. Each failing frame is reported as a FrameException carrying a
 * FrameError.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Rendatro.Devices.PUE7.Database;
using Rendatro.Streaming;
using Rendatro.Utility;
using Xunit;

namespace Rendatro.Tests
{
    public class StreamingTests
    {
        // A frame built, parsed back from its bytes, answers a waiting context; a record goes through the serializer.
        [Fact]
        public void RendatroFrame_RoundTripsAndAnswersContext()
        {
            var request = RendatroFrame.Create(FrameDirection.Request, 0x1A, "2", "0", "6");
            string text = ((IFrameContent)request).AsString;
            // The last four characters, two hex checksum digits and CRLF, are cut off. What
            // remains is 0x06 for a request, the address as two hex digits, then each field
            // followed by a tab.
            Assert.Equal("\x06" + "1A2\t0\t6\t", text.Substring(0, text.Length - 4));
            var reply = RendatroFrame.Create(((IFrameContent)new RendatroFrame(FrameDirection.Response, 0x1A, "2", "0", "6", "3", "0")).AsBinary);
            Assert.Equal(0x1A, reply.Address);
            Assert.Equal(new[] { "2", "0", "6", "3", "0" }, reply.Fields);
            var ctx = new Context<DatabaseResponse>(request) { Timeout = 5000 };
            // The reply arrives from another thread while WaitForResponse blocks, for up to the
            // 5000 ms Timeout.
            ThreadPool.QueueUserWorkItem(_ => ctx.SetResponse(reply));
            Assert.True(ctx.WaitForResponse());
            Assert.Equal(ContextState.RespondExist, ctx.ContextState);
            Assert.True(ctx.IsResponseOK());
            // Response wraps the very frame passed to SetResponse; it is not a copy.
            Assert.Same(reply, ctx.Response.Base);

            var goods = new GoodsRecord { name = "Mąka", id = 5, masa = 1.5, poprawkaKanal4 = 2 };
            var back = SequentialSerializer.Create<GoodsRecord>(goods.Serializer.Serialize());
            Assert.Equal("Mąka", back.name);
            // The unset ingredients field comes back as an empty string, not null.
            Assert.Equal("", back.ingredients);
            Assert.Equal(2, back.poprawkaKanal4);
        }

        [Fact]
        public void RendatroFrame_RejectsBadFramesAndContextTimesOut()
        {
            string good = ((IFrameContent)RendatroFrame.Create(FrameDirection.Response, 1, "S", "-101")).AsString;
            Func<string, FrameError> error = s => Assert.Throws<FrameException>(() => RendatroFrame.Create(s)).Error;
            Assert.Equal(FrameError.OutOfRange, error("\x07" + "01\t00\r\n"));
            // TrimEnd strips the closing CRLF.
            Assert.Equal(FrameError.EndOfFrame, error(good.TrimEnd()));
            Assert.Equal(FrameError.Direction, error("\x05" + good.Substring(1)));
            // Changing the content leaves the XOR checksum stale.
            Assert.Equal(FrameError.CheckSum, error(good.Replace("S", "T")));
            string badAddress = "\x07" + "ZZS\t";
            // The checksum is computed correctly here, so only the non-hex address "ZZ" can fail.
            Assert.Equal(FrameError.DeviceAddress, error(badAddress + MiscUtil.ComputeXOR(Encoding.UTF8.GetBytes(badAddress)).ToHex() + "\r\n"));

            var state = RendatroFrame.Create(good).AsResponse;
            Assert.False(state.IsOK);
            // -101 parses as STD_TOO_FEW_PARAMETERS. A non-numeric state gives no AsResponse at
            // all, and neither does a request frame.
            Assert.Equal(ResponseState.STD_TOO_FEW_PARAMETERS, state.State);
            Assert.Null(RendatroFrame.Create(FrameDirection.Response, 1, "S", "x").AsResponse);
            Assert.Null(RendatroFrame.Create(FrameDirection.Request, 1, "S", "0").AsResponse);

            var ctx = new Context<DatabaseResponse>(RendatroFrame.Create(FrameDirection.Request, 1, "S")) { Timeout = 20 };
            // No reply comes within 20 ms, so the wait fails and the state is RespondTimeout.
            Assert.False(ctx.WaitForResponse());
            Assert.Equal(ContextState.RespondTimeout, ctx.ContextState);
            Assert.False(ctx.IsResponseOK());
            // A reply that comes after the timeout, with an unparseable state, still does not make
            // the context OK.
            ctx.SetResponse(RendatroFrame.Create(FrameDirection.Response, 1, "S", "x"));
            Assert.False(ctx.IsResponseOK());

            // BinaryReader reads 1 as the length prefix and then the single character A, which is
            // enough for Deserialize to succeed.
            Assert.True(new GoodsRecord().Serializer.Deserialize(new byte[] { 1, 0x41 }));
            Assert.False(new GoodsRecord().Serializer.Deserialize(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF }));
            // Bytes that cannot be read make Deserialize return false and Create return null.
            Assert.Null(SequentialSerializer.Create<GoodsRecord>(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF }));
            // BinaryWriter.Write throws on a null string, and Serialize lets the exception
            // through.
            Assert.Throws<ArgumentNullException>(() => new NamedRecord().Serializer.Serialize());
        }

        /// <summary>
        /// A minimal subclass: SequentialSerializer calls these two hooks to write and read the
        /// fields.
        /// </summary>
        class NamedRecord : SequentialSerializer
        {
            public string Name;
            protected override void DoSerialize(BinaryWriter writer) { writer.Write(Name); }
            protected override bool DoDeserialize(BinaryReader reader) { Name = reader.ReadString(); return true; }
        }
    }
}
