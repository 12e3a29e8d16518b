/*
 * Tests the Messaging2 stack from framing upward. The R3 and R4 transport protocols pack messages
 * into packets, and their buffers cut packets back out of arbitrarily split input and hand each
 * one to a callback, here the got collection. ITWMessageProvider converts R3 messages to and from
 * binary, MessageService sends and receives over a TCP stream, and SyncExchange pairs queued
 * requests with replies. The helpers wait at most five seconds, so a broken path fails rather than
 * hangs.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Rendatro.Messaging2;
using Rendatro.Messaging2.Core;
using Rendatro.Messaging2.ITW;
using Rendatro.Messaging2.ITW.Resource;
using Rendatro.Streams;
using Xunit;

namespace Rendatro.Tests
{
    public class Messaging2Tests
    {
        static readonly ITWMessageProvider Provider = new ITWMessageProvider();
        readonly BlockingCollection<TransportPacket> got = new BlockingCollection<TransportPacket>();

        /// <summary>
        /// Encodes the message with the shared provider and packs the bytes into a complete R3
        /// packet, the form a peer would send.
        /// </summary>
        static byte[] R3Bytes(R3Message m)
        {
            return new R3TransportProtocol().PackMessage(Provider.MessageToBinary(m).Array).Buffer;
        }

        byte[] Take()
        {
            TransportPacket p;
            Assert.True(got.TryTake(out p, 5000));
            // Copies only the message part of the packet, without its framing bytes.
            return p.Message.AsSegmentOf(p).ToArray();
        }

        static PacketErrors Error(Action a) { return Assert.Throws<PacketException>(a).ErrorCode; }

        static void Until(Func<bool> condition)
        {
            var sw = Stopwatch.StartNew();
            bool done;
            while (!(done = condition()) && sw.ElapsedMilliseconds < 5000) Thread.Sleep(5);
            Assert.True(done);
        }

        // Two R3 packets, cut between CR and LF, are reassembled and read back as messages.
        [Fact]
        public void R3Buffer_ReassemblesPacketsIntoMessages()
        {
            byte[] a = R3Bytes(new R3Message(1, 0, "S", "12.5", "g"));
            byte[] all = a.Concat(R3Bytes(new R3Message(2, "SI"))).ToArray();
            using (var buffer = new R3TransportProtocol().CreateBuffer(got.Add))
            {
                buffer.Append(all, 0, a.Length - 1);
                // Cutting at a.Length - 1 leaves only the final LF of the first packet for this
                // call, which also carries the whole second packet.
                buffer.Append(all, a.Length - 1, all.Length - a.Length + 1);
                var m1 = Provider.MessageFromBinary(new ArraySegment<byte>(Take()));
                Assert.Equal(0, m1.ResponseState);
                Assert.Equal(new[] { "S", "12.5", "g" }, m1.Data);
                Assert.Equal(2, Provider.MessageFromBinary(new ArraySegment<byte>(Take())).Address);
            }
        }

        [Fact]
        public void R3Protocol_RejectsBadPackets()
        {
            var protocol = new R3TransportProtocol();
            Assert.Equal(PacketErrors.PacketSizeTooShort, Error(() => protocol.MakePacket(new byte[] { 0x30, 13, 10 })));
            byte[] good = R3Bytes(new R3Message(1, "SI")), bad = (byte[])good.Clone();
            // Flips one bit three bytes from the end, which the buffer must report as a checksum
            // error.
            bad[bad.Length - 3] ^= 1;
            using (var buffer = protocol.CreateBuffer(got.Add))
            {
                // A bad packet does not stop parsing: its error surfaces as an AggregateException
                // from Append, and the good packet after it is still delivered.
                var agg = Assert.Throws<AggregateException>(() => buffer.Append(bad.Concat(good).ToArray()));
                Assert.Equal(PacketErrors.PacketChecksumError, ((PacketException)agg.InnerException).ErrorCode);
                // The message handed out is the packet minus its last four bytes.
                Assert.Equal(good.Take(good.Length - 4), Take());
            }
            Assert.Throws<InvalidCastException>(() => Provider.MessageFromBinary(new ArraySegment<byte>(new byte[] { 0x58, 0x30, 0x31, 0x53 })));
        }

        // R4 frames (start byte, big-endian length, XOR) are packed and rebuilt from 7-byte chunks.
        [Fact]
        public void R4Buffer_ReassemblesPackedFrames()
        {
            var protocol = new R4TransportProtocol();
            byte[] small = protocol.PackMessage(new byte[] { 1, 2 }).Buffer, big = new byte[300];
            // Worked frame for payload 1, 2: start byte 0xFF, the length 0x0002 as two big-endian
            // bytes, the XOR 1 ^ 2 = 3, then the payload.
            Assert.Equal(new byte[] { 0xFF, 0, 2, 3, 1, 2 }, small);
            big[299] = 9;
            byte[] all = small.Concat(protocol.PackMessage(big).Buffer).ToArray();
            using (var buffer = protocol.CreateBuffer(got.Add))
            {
                // Seven-byte chunks split both the small frame and the 300-byte one (length field
                // 0x012C) across several Append calls.
                for (int i = 0; i < all.Length; i += 7) buffer.Append(all, i, Math.Min(7, all.Length - i));
                Assert.Equal(new byte[] { 1, 2 }, Take());
                Assert.Equal(big, Take());
            }
        }

        [Fact]
        public void R4Protocol_RejectsBadFrames()
        {
            var protocol = new R4TransportProtocol();
            // 65536 does not fit the 16-bit length field, while 65535 does and encodes as 0xFF
            // 0xFF, so byte 2, the low length byte, is 0xFF.
            Assert.Equal(PacketErrors.PacketSizeTooLong, Error(() => protocol.PackMessage(new byte[65536])));
            Assert.Equal(0xFF, protocol.PackMessage(new byte[65535]).Buffer[2]);
            // The stored XOR is 0, but 1 ^ 2 gives 3.
            Assert.Equal(PacketErrors.PacketChecksumError, Error(() => protocol.MakePacket(new byte[] { 0xFF, 0, 2, 0, 1, 2 })));
            // The header claims 3 payload bytes, but only 2 follow.
            Assert.Equal(PacketErrors.PacketHeaderError, Error(() => protocol.MakePacket(new byte[] { 0xFF, 0, 3, 3, 1, 2 })));
            using (var buffer = protocol.CreateBuffer(got.Add))
            {
                // A stray byte and a zero-length header are reported; the frame after them still arrives.
                var agg = Assert.Throws<AggregateException>(() => buffer.Append(new byte[] { 7, 0xFF, 0, 0, 0, 0xFF, 0, 1, 5, 5 }));
                // The input parses as a stray 7, then 0xFF 0 0 0 as a zero-length header, then
                // 0xFF 0 1 5 5 as a frame of length 1 with XOR 5 and payload 5.
                Assert.Equal(2, agg.InnerExceptions.Count(e => ((PacketException)e).ErrorCode == PacketErrors.PacketHeaderError));
                Assert.Equal(new byte[] { 5 }, Take());
            }
        }

        // Segments are equal only at the same place, even when their hashes agree; a new buffer holds no data.
        [Fact]
        public void Segments_EqualByPlace_CommonBufferStartsEmpty()
        {
            TransportPacket.Segment a = new TransportPacket.Segment(25, 518), b = new TransportPacket.Segment(125, 530);
            // These two segments hash alike, so Equals must compare their positions rather than
            // rely on the hash.
            Assert.Equal(a.GetHashCode(), b.GetHashCode());
            Assert.False(a.Equals(b));
            Assert.True(a.Equals((object)new TransportPacket.Segment(25, 518)));
            Assert.Equal(0, new CommonTransportProtocol().CreateBuffer().DataLength);
        }

        // A service over a TcpStream sends a request, receives replies, and runs again after Stop.
        [Fact]
        public void MessageService_SendsReceivesAndRunsAgainAfterStop()
        {
            // Port 0 lets the system choose a free loopback port, which is read back to build the
            // stream address.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var stream = ManagedStreamBuilder.CreateManagedStream("TCP//127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
                var service = new MessageService<R3Message>(new R3TransportProtocol(), stream) { MessageProvider = Provider };
                var messages = new BlockingCollection<R3Message>();
                service.MessageReceived += (s, e) => messages.Add(e.Message);
                service.Run();
                using (var peer = listener.AcceptTcpClient())
                {
                    var ps = peer.GetStream();
                    service.Send(new R3Message(1, "SI"));
                    byte[] sent = new byte[10];
                    // Read may return fewer bytes than asked for, so the loop runs until all ten
                    // bytes of the packed request have arrived.
                    for (int n = 0; n < 10; ) n += ps.Read(sent, n, 10 - n);
                    Assert.Equal(R3Bytes(new R3Message(1, "SI")), sent);
                    for (int run = 0; run < 2; run++)
                    {
                        // The second pass restarts the stopped service, so receiving the 1.0 reply
                        // proves that Run works again after Stop.
                        if (run == 1) service.Run();
                        byte[] reply = R3Bytes(new R3Message(1, 0, "SI", run + ".0", "g"));
                        ps.Write(reply, 0, reply.Length);
                        R3Message m;
                        Assert.True(messages.TryTake(out m, 5000));
                        Assert.Equal(run + ".0", m.Data[1]);
                        service.Stop();
                        // The next pass starts only once the service reports that it has stopped.
                        Until(() => !service.IsRunning);
                    }
                    // Stop and Run back to back: the old run's end leaves the new run running.
                    for (int i = 0; i < 10; i++)
                    {
                        service.Stop();
                        service.Run();
                        Thread.Sleep(50);
                        Assert.True(service.IsRunning && service.Status == TaskStatus.Running, "not running after re-run " + i);
                    }
                    service.Stop();
                }
                stream.KeepOpen = false;
                stream.Close();
            }
            finally { listener.Stop(); }
        }

        // Queued requests are answered one at a time; an unanswered one times out; cancelled ones never run.
        [Fact]
        public void SyncExchange_AnswersInOrderTimesOutAndCancels()
        {
            var exchange = new SyncExchange<string>();
            var cts = new CancellationTokenSource();
            exchange.Run(cts.Token);
            // With no request queued, the value has no taker and SetReceived returns false.
            Assert.False(exchange.SetReceived("nobody waits"));
            TaskCompletionSource<string> first = new TaskCompletionSource<string>(), second = new TaskCompletionSource<string>();
            exchange.AddToQueue(first);
            exchange.AddToQueue(second);
            // Retried until a queued request is waiting to take the value.
            Until(() => exchange.SetReceived("A"));
            Assert.Equal("A", first.Task.Result);
            // No second reply is sent, so the second request ends with a TimeoutException, which
            // Wait wraps in an AggregateException.
            Assert.IsType<TimeoutException>(Assert.Throws<AggregateException>(() => second.Task.Wait(5000)).InnerException);
            cts.Cancel();
            var third = new TaskCompletionSource<string>();
            exchange.AddToQueue(third);
            // After cancellation, a newly queued request is cancelled at once.
            Assert.True(third.Task.IsCanceled);
            exchange.Stop();
        }

        // ITW panel requests, and the weight-display fields of a reply read back from its packet.
        [Fact]
        public void ItwRequests_AndWeightDisplayReply()
        {
            var factory = new ITWMessageFactory(3);
            Assert.Equal(new[] { "5", "7", "0", "2" }, factory.Platform.GetDisplay(2).Data);
            // Color.Red appears as 16711680, its RGB value 0xFF0000, and Monday as 1, its
            // DayOfWeek value.
            Assert.Equal(new[] { "5", "1", "16711680", "1", "", "1" }, factory.BuildRequest(1, Color.Red, true, null, DayOfWeek.Monday).Data);

            var packet = new R3TransportProtocol().MakePacket(R3Bytes(new R3Message(3, 0, "5", "7", "0", "g", "12.50", "2", "1", "0", "0")));
            // The reply is packed and cut again, so its data takes the same packet path as
            // received traffic.
            var w = new WeightDisplayResponse(Provider.MessageFromBinary(packet.Message.AsSegmentOf(packet)).Data, 3);
            Assert.Equal("g", w.Unit);
            Assert.Equal(12.5, w.WeightValue);
            Assert.Equal(2, w.WeightPrecision);
            Assert.True(w.IsStable && !w.UsesTare && !w.IsZero);
        }
    }
}
