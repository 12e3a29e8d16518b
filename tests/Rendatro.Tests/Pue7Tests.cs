/*
 * Checks the PUE7 records and the database and synchronizer contexts. Records are written with
 * their Serializer and rebuilt by Create, including from byte arrays cut short as an older,
 * shorter record would be. Frames made by RendatroFrame are passed to the contexts, which either
 * accept or refuse them and then parse the accepted reply into typed fields.
 */
using System;
using System.Linq;
using Rendatro.Devices.PUE7;
using Rendatro.Devices.PUE7.Database;
using Rendatro.Devices.PUE7.Synchronizer;
using Rendatro.Messaging.Y2.DB;
using Rendatro.Streaming;
using Xunit;
using Unit = Rendatro.Devices.PUE7.Database.Unit;

namespace Rendatro.Tests
{
    using Net = Rendatro.Devices.PUE7.Database.Net;

    public class Pue7Tests
    {
        // Records serialized and read back (older, shorter ones too) and a database reply in its context.
        [Fact]
        public void Pue7_RecordsRoundTripAndDatabaseReply()
        {
            var rec = new WeightRecord { id = 7, DateTime = new DateTime(2020, 1, 2, 3, 4, 5), NettoCal_Value = 12.5, NettoCal_Unit = Unit.kg,
                NrSerii = new string('x', 20), ktpStatusNieUzywac = EStatusKontroliKTP.ErrorT2, ktpStatusEx = EStatusKontroliKTPEx.ErrorAvg, Vibrations = 0.5f };
            byte[] bytes = rec.Serializer.Serialize();
            var back = WeightRecord.Create(bytes);
            Assert.Equal(rec.DateTime, back.DateTime);
            // The 20-character serial number comes back as 16 characters, so the serializer keeps
            // only the first 16.
            Assert.Equal(16, back.NrSerii.Length);
            Assert.Equal(EStatusKontroliKTPEx.ErrorAvg, back.ktpStatusEx);
            Assert.Equal(0.5f, back.Vibrations);
            // Without the last 20 bytes the extended fields are absent, and ktpStatusEx then takes
            // the value given to ktpStatusNieUzywac, ErrorT2, not the ErrorAvg that was written.
            Assert.Equal(EStatusKontroliKTPEx.ErrorT2, WeightRecord.Create(bytes.Take(bytes.Length - 20).ToArray()).ktpStatusEx);
            var status = new Pue7Status { masa = "1.5", NrSerii = "A", BarcodeValue = "" };
            bytes = status.Serializer.Serialize();
            // When the trailing bytes are missing, BarcodeValue is null rather than the empty
            // string that was set.
            Assert.Null(Pue7Status.Create(bytes.Take(bytes.Length - 9).ToArray()).BarcodeValue);
            // Unreadable bytes make Create return null instead of throwing.
            Assert.Null(GoodsRecord.Create(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF }));

            // The reply goes through AsBinary and is parsed back, so the context receives a frame
            // read from bytes. Its extra fields 17 and 0 are read below as Param 17 and state OK.
            var reply = RendatroFrame.Create(((IFrameContent)new RendatroFrame(FrameDirection.Response, 1, "2", "1", "6", "17", "0")).AsBinary);
            var ctx = new DatabaseContext(RendatroFrame.Create(FrameDirection.Request, 1, "2", "1", "6"));
            Assert.True(ctx.SetResponse(reply));
            // The response is already set, so the wait returns true at once.
            Assert.True(ctx.WaitForResponse());
            Assert.Equal(DatabaseResponseState.OK, ctx.ResponseState);
            Assert.Equal(CommandGroup.Database, ctx.Response.GroupCommand);
            Assert.Equal(TablesForRead.KTP_Controls, ctx.Response.Table);
            Assert.Equal(OperationDB.cmdCount, ctx.Response.Operation);
            Assert.Equal(17L, ctx.Response.Param);
        }

        [Fact]
        public void Pue7_MassUnitsAndContextsRejectRequestFrames()
        {
            var units = new[] { Unit.g, Unit.kg, Unit.lb, Unit.oz, Unit.ct, Unit.N };
            // 1 oz is 28.35 g, so lb to oz (16) agrees with the rest to 4 places only.
            foreach (var a in units)
                foreach (var b in units)
                    Assert.Equal(1.0, Gross.GetMultiply(a, Unit.g) * Gross.GetMultiply(Unit.g, b) / Gross.GetMultiply(a, b), 4);
            // 0.45359237 kg per lb times 9.80665 m/s² gives 4.4482216152605 N.
            Assert.Equal(4.4482216152605, Gross.GetMultiply(Unit.lb, Unit.N), 12);
            // ml has no mass factor, so the factor is NaN rather than a number.
            Assert.True(double.IsNaN(Gross.GetMultiply(Unit.ml, Unit.g)));
            // The sum is in kg: 1.250 + 500 g as 0.5 kg gives 1.75.
            Assert.Equal(1.75, (new Net("1.250", Unit.kg) + new Net("500", Unit.g)).Value, 12);

            var request = RendatroFrame.Create(FrameDirection.Request, 1, "2", "1", "6");
            var db = new DatabaseContext(request);
            // A request frame is refused as a response, and the state stays EX_NULL.
            Assert.False(db.SetResponse(request));
            Assert.Equal(DatabaseResponseState.EX_NULL, db.ResponseState);
            Assert.Equal(FrameError.Direction, Assert.Throws<FrameException>(() => new DatabaseResponse(request)).Error);
            var sync = new SynchContext(request);
            Assert.False(sync.SetResponse(request));
            // The synchronizer does accept a response frame; its -103 maps to
            // STD_CMD_CANNOT_EXECUTE, so IsResponseOK is false.
            Assert.True(sync.SetResponse(RendatroFrame.Create(FrameDirection.Response, 1, "3", "1", "-103")));
            Assert.Equal(SynchCommand.GetStatus, sync.Response.Command);
            Assert.Equal(SynchResponseState.STD_CMD_CANNOT_EXECUTE, sync.ResponseState);
            Assert.False(sync.IsResponseOK());
        }
    }
}
