/*
 * Tests the older Messaging stack. ChecksumEnvelopment and the text envelopment wrap messages into
 * frames, and EnvelopeBuffer cuts frames back out of split input and hands them out through
 * WaitForMessage. MessageReceiving completes a pending receive, and the THB, THBR, R_WLC_X and Y2
 * families read typed values out of decoded replies. RoundTrip encodes a message and decodes the
 * bytes as the requested type, so every typed reader is checked on data that has passed through a
 * frame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Rendatro.Messaging;
using Rendatro.Messaging.Common;
using Rendatro.Messaging.Core;
using Rendatro.Messaging.R_WLC_X;
using Rendatro.Messaging.R_WLC_X.DB;
using Rendatro.Messaging.THB;
using Rendatro.Messaging.THBR;
using Rendatro.Messaging.Y2;
using Rendatro.Messaging.Y2.DB;
using Xunit;
using RAction = Rendatro.Messaging.R_WLC_X.DB.TableAction;
using YAction = Rendatro.Messaging.Y2.DB.TableAction;

namespace Rendatro.Tests
{
    public class MessagingTests
    {
        static T RoundTrip<T>(Message m) where T : Message, new()
        {
            var env = new ChecksumEnvelopment();
            return env.InternalDecode<T>((byte[])env.InternalEncode(m));
        }

        // Two checksummed frames, cut anywhere (CR and LF apart), come out of the buffer and read back.
        [Fact]
        public void EnvelopeBuffer_CutsChecksumFramesFromStream()
        {
            var env = new ChecksumEnvelopment();
            byte[] req = (byte[])env.InternalEncode(new RendatroMessage(0x10, "2", "5", "1"));
            byte[] res = (byte[])env.InternalEncode(new RendatroMessage(0x10, -101, "S"));
            // Up to its last four bytes the request frame is readable text: 0x06 followed by
            // tab-terminated fields.
            Assert.Equal("\x06" + "102\t5\t1\t", Encoding.ASCII.GetString(req, 0, req.Length - 4));
            byte[] all = req.Concat(res).ToArray();
            var buffer = new EnvelopeBuffer(env);
            buffer.Append(all.Take(req.Length - 1).ToArray());
            // The split leaves only the final byte of the first frame for this Append.
            buffer.Append(all.Skip(req.Length - 1).ToArray());
            var r1 = env.InternalDecode<RendatroMessage>(buffer.WaitForMessage(1000));
            var r2 = env.InternalDecode<RendatroMessage>(buffer.WaitForMessage(1000));
            Assert.Equal(new[] { "2", "5", "1" }, r1.Data);
            Assert.Equal(RendatroMessage.MessageDirection.Response, r2.Direction);
            // Response state -101 reads back as ToFewParameters.
            Assert.Equal(RendatroMessage.BaseResponseState.ToFewParameters, r2.GetBaseResponseState());
            Assert.Equal(new[] { "S" }, r2.Data);
        }

        [Fact]
        public void EnvelopeBuffer_RejectsBadFramesAndReadsTextMessages()
        {
            var env = new ChecksumEnvelopment();
            byte[] frame = (byte[])env.InternalEncode(new RendatroMessage(1, "SI"));
            frame[frame.Length - 3] ^= 1;
            // With one byte of the frame changed, Append throws InvalidDataException.
            Assert.Throws<InvalidDataException>(() => new EnvelopeBuffer(env).Append(frame));
            // A buffer limited to 8 bytes rejects 9 bytes given in one Append with the error
            // PrzekroczonoMaxRozmiarBufora.
            var full = Assert.Throws<EnvelopeBufferException>(() => new EnvelopeBuffer(env, 8).Append(new byte[9]));
            Assert.Equal(EnvelopeBufferErrors.PrzekroczonoMaxRozmiarBufora, full.Error);

            var text = MessageEnvelopment.DefaultEnvelopment();
            var buffer = new EnvelopeBuffer(text);
            Exception silent = null;
            buffer.SilentException += e => silent = e;
            // The leading CR LF makes an empty frame, which is reported through SilentException
            // instead of thrown; the two frames after it are still queued.
            buffer.Append(Encoding.ASCII.GetBytes("\r\nSI 12.5 g\r\nSI\r\n"));
            Assert.Equal(EnvelopeBufferErrors.FrameMessageEmpty, ((EnvelopeBufferException)silent).Error);
            var mass = ((CommonMessage)text.InternalDecode<TrivialMessage>(buffer.WaitForMessage(1000))).Cast<MassMessage>();
            Assert.Equal(12.5, mass.Mass);
            Assert.Equal("g", mass.Unit);
            // A bare SI carries no mass or unit, so TryCast gives null instead of throwing.
            Assert.Null(((CommonMessage)text.InternalDecode<TrivialMessage>(buffer.WaitForMessage(1000))).TryCast<MassMessage>());
        }

        // Marks equal by content hash alike; an end mark of repeated bytes ends a frame once, and the next byte starts the next frame.
        [Fact]
        public void EnvelopeBuffer_RepeatedEndMarkAndEqualMarks()
        {
            var marks = new EnvelopeMarks(null, new byte[] { 0x2A, 0x2A });
            // The clone is found in the set, so marks compare and hash by their bytes, not by
            // reference.
            Assert.Contains(marks.Clone(), new HashSet<EnvelopeMarks> { marks });
            var buffer = new EnvelopeBuffer(new MessageEnvelopment(marks));
            buffer.Append(Encoding.ASCII.GetBytes("AB***CD**"));
            // In AB***CD** the first ** ends a frame that keeps the mark, and the third * starts
            // the next frame, *CD**.
            Assert.Equal("AB**", Encoding.ASCII.GetString((byte[])buffer.WaitForMessage(1000)));
            Assert.Equal("*CD**", Encoding.ASCII.GetString((byte[])buffer.WaitForMessage(1000)));
        }

        // A reply and the max timeout completing a receive at the same moment: only one of them completes it.
        [Fact]
        public void MessageReceiving_CompletesOnceWhenReplyAndTimeoutMeet()
        {
            MessageReceiving<string> r = null;
            int calls = 0, twice = 0;
            var go = new Barrier(2);
            // In each round the barrier releases both threads together, and this thread times out
            // the receive while the main thread sets its result. The second wait holds until both
            // calls are done, and a null r tells the thread to exit.
            var timer = new Thread(() => { while (true) { go.SignalAndWait(); if (r == null) return; r.TrySetTimedOut(); go.SignalAndWait(); } });
            timer.Start();
            for (int i = 0; i < 5000; i++)
            {
                calls = 0;
                r = new MessageReceiving<string>(() => Interlocked.Increment(ref calls));
                go.SignalAndWait();
                r.TrySetResult("x");
                go.SignalAndWait();
                // The callback counts completions, so a round with any count other than one
                // completed twice or not at all.
                if (calls != 1) twice++;
            }
            r = null;
            // This last barrier phase lets the timer thread see null and return.
            go.SignalAndWait();
            timer.Join();
            Assert.Equal(0, twice);
        }

        // A THB sensor reply read back from its frame gives the module and its air density.
        [Fact]
        public void ThbSensorReply_CastsToModuleWithDensity()
        {
            var req = RoundTrip<ThbMessage>(ThbRequestFactory.GetWartosciCzujnikow);
            Assert.Equal(ThbMessageID.GetWartosciCzujnikow, req.MessageID);
            // The data describes module 3 with water temperature 21.5, and the reader reports a
            // density of 1.2041 for these values.
            var res = RoundTrip<ThbMessage>(new ThbMessage(3, 0, "4", "0", "21.5", "20", "45.5", "1013.25"));
            var m = res.CastAsGetWartosciCzujnikow().Modules.Single();
            Assert.Equal(3, m.ModuleID);
            Assert.Equal(21.5, m.WaterTemperature);
            Assert.Equal(1.2041, m.Density);

            Assert.Throws<InvalidOperationException>(() => req.CastAsGetWartosciCzujnikow());
            // Both a request and a reply with response state -102 refuse the cast.
            Assert.Throws<InvalidOperationException>(() => new ThbMessage(3, -102, "4", "0").CastAsGetWartosciCzujnikow());
            // An unknown command pair maps to -1.
            Assert.Equal((ThbMessageID)(-1), ThbCommands.GetMessageID("9\t9"));
        }

        // A THBR clock request and reply carry the date as 12 hex digits.
        [Fact]
        public void ThbrClock_RequestAndReplyRoundTrip()
        {
            var dt = new DateTime(2015, 3, 7, 14, 5, 9);
            var req = RoundTrip<ThbrMessage>(ThbrRequestFactory.SetZegarRTC(dt));
            Assert.Equal(ThbrMessageID.SetZegarRTC, req.MessageID);
            Assert.Equal(new[] { "2", "3", "0702730E0509" }, req.Data);
            // A reply carrying the same 12 digits casts back to the original DateTime.
            Assert.Equal(dt, RoundTrip<ThbrMessage>(new ThbrMessage(255, 0, "2", "4", "0702730E0509")).CastAsGetZegarRTC());
        }

        [Fact]
        public void ThbrReplies_TypedReadersAndGuards()
        {
            Assert.Equal(ThbrMessageID.GetPompkaStatus, ThbrRequestFactory.GetPompkaStatus.MessageID);
            Assert.Equal(1, new ThbrMessage(255, 0, "5", "4", "0", "1").CastAsGetPompkaStatus());
            // The config reader takes 600, the third value, as FlashSaveIntervalVbat.
            Assert.Equal(600, new ThbrMessage(255, 0, "5", "1", "10", "60", "600").CastAsGetConfig().FlashSaveIntervalVbat);
            Assert.Equal(ThbrDeviceState.THB_STATE_NOT_CALIBRATED, new ThbrMessage(255, 0, "5", "6", "-1").CastAsGetDeviceState());
            var rec = new ThbrMessage(255, 0, "6", "1", "17", "0702730E0509", "21.5").CastAsFlashRecord();
            Assert.Equal(17, rec.RecordID);
            // x is not a valid record, so the Try form returns null instead of throwing.
            Assert.Null(new ThbrMessage(255, 0, "6", "1", "x").TryCastAsFlashRecord());
            // Response state -100 makes even a well-formed reply refuse the cast.
            Assert.Throws<InvalidOperationException>(() => new ThbrMessage(255, -100, "5", "6", "0").CastAsGetDeviceState());
        }

        // Database requests of both families read back their table and action.
        [Fact]
        public void DbMessages_ReadTableAndActionBack()
        {
            var request = DBMessage.CreateRequest_ReadByIndex(1, 4, 3);
            Assert.Equal(R_WLC_X_MessageSubclass.DatabaseClass, request.MessageSubclass);
            var r = RoundTrip<DBMessage>(request);
            // The request's third field, 2, reads back as ReadByIndex, and in the reply below the
            // third field, 4, reads back as Count.
            Assert.Equal(new[] { "2", "4", "2", "3" }, r.Data);
            Assert.Equal(4, r.Table);
            Assert.Equal(RAction.ReadByIndex, r.Action);
            Assert.Equal(R_WLC_X_MessageSubclass.DatabaseClass, r.MessageSubclass);
            var reply = RoundTrip<DBMessage>(new R_WLC_X_Message(1, R_WLC_X_MessageSubclass.DatabaseClass, 0, "2", "4", "4", "17"));
            Assert.Equal(RAction.Count, reply.Action);

            // Y2 has its own TableAction, hence the RAction and YAction aliases; its request data
            // 2, 1, 4, 42 reads back as table KontroleKTP, action ReadByID and ID 42.
            var yRequest = DbMessage.CreateRequest_ReadByID(1, TableID.KontroleKTP, 42);
            Assert.Equal(Y2MessageSubclass.DatabaseClass, yRequest.MessageSubclass);
            var y = RoundTrip<DbMessage>(yRequest);
            Assert.Equal(new[] { "2", "1", "4", "42" }, y.Data);
            Assert.Equal(TableID.KontroleKTP, y.Table);
            Assert.Equal(YAction.ReadByID, y.Action);
            Assert.Equal(Y2MessageSubclass.DatabaseClass, y.MessageSubclass);
        }
    }
}
