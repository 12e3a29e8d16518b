/*
 * Downloads one table of the scales' database into an IDatabaseAccess over the R/WLC/X message
 * exchange. Download asks for the record count, then reads records by index one at a time. Each
 * reply's hex text is turned into bytes by StrToByteArray and handed to the destination through a
 * BinaryReader. Progress is reported after every record, including records that failed. The
 * messaging is stopped at the end only when Download was the one that started it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Rendatro.Messaging.CommonBase;
using Rendatro.Messaging.Core;

namespace Rendatro.Messaging.R_WLC_X
{
    /// <summary>
    /// Message exchanger which defines methods to send and receive messages to and from the scales communication 
    /// proceeded in Rendatro R, WLC and X scales format.
    /// </summary>
    /// \ingroup MessageClass_R_WLC_X
    public class R_WLC_X_DBManager : DBManagerBase<R_WLC_X_Message>
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="R_WLC_X_DBManager"/> class.
        /// </summary>
        public R_WLC_X_DBManager() : base(new R_WLC_X_MessageExchange())
        {
        }

        public R_WLC_X_DBManager(string communicationSettings) :
            base(communicationSettings, new R_WLC_X_MessageExchange())
        {
        }
        #endregion

        #region Download
        /// <summary>
        /// Looks each two-character pair up in a table of "00" to "FF", so only uppercase digits
        /// work. For example, "0AFF" gives {0x0A, 0xFF}, and "" gives an empty array. A lowercase
        /// pair throws KeyNotFoundException, and an odd length throws from Substring.
        /// </summary>
        private Byte[] StrToByteArray(string str)
        {
            var dic = new Dictionary<string, byte>();

            for (int i = 0; i <= 0xff; i++)
                dic.Add(i.ToString("X2"), (byte)i);

            var list = new List<byte>();

            for (int i = 0; i < str.Length; i += 2)
                list.Add(dic[str.Substring(i, 2)]);

            return list.ToArray();
        }

        public override void Download(IDatabaseAccess destination, int tableId, CancellationToken? cancelToken = null, int? lastRecordCount = null)
        {
            CancellationToken ct = cancelToken ?? CancellationToken.None;
            ct.ThrowIfCancellationRequested();

            // The returned flag records whether messaging was already running, and the final step
            // uses it to decide whether to stop messaging.
            var messagingInitiallyRuning = EnsureMessagingStart();

            // The table is cleared before the count is requested, so it is left empty when the
            // count request fails.
            destination.ClearTable(tableId);

            var requestMessage = R_WLC_X.DB.DBMessage.CreateRequest_RecordCount(ScalesAddress, tableId);
            var resultsAsync = Messaging.ExchangeAsync(requestMessage);
            var readingResult = resultsAsync.ReceivingResults.Wait();

            // Records are read only when the exchange completed and the scales answered OK;
            // otherwise control goes straight to the stop step.
            if (readingResult == ExchangingStatus.CompletedSuccessfully &&
                resultsAsync.ReceivingResults.Result.GetBaseResponseState() == R_WLC_X_Message.BaseResponseState.OK)
            {
                var recordCount = resultsAsync.ReceivingResults.Result.Data[3].ConvertTo<int>();

                if (recordCount != 0)
                {
                    var sw = new SpinWait();

                    int first = 0;

                    // This keeps only the newest records. With recordCount 100 and lastRecordCount
                    // 30, first is 70 and indices 70 to 99 are read. A lastRecordCount of 100 or
                    // more reads everything.
                    if (lastRecordCount != null && recordCount > lastRecordCount.Value)
                    {
                        first = recordCount - lastRecordCount.Value;
                    }

                    for (int index = first; index < recordCount; index++)
                    {
                        ct.ThrowIfCancellationRequested();

                        MemoryStream stream = null;
                        BinaryReader br = null;

                        // nieistniejący rekord jest detekowany zgodnie z opisem - 
                        // Result.Data[3] jest pustym ciągiem
                        try
                        {
                            requestMessage = R_WLC_X.DB.DBMessage.CreateRequest_ReadByIndex(ScalesAddress, tableId, index);
                            resultsAsync = Messaging.ExchangeAsync(requestMessage);
                            // The status is not examined here; an exception while reading the
                            // reply, converting it or adding the record lands in the catch below.
                            readingResult = resultsAsync.ReceivingResults.Wait();

                            var record = resultsAsync.ReceivingResults.Result.Data[3];

                            var buffer = StrToByteArray(record);

                            stream = new MemoryStream(buffer, false);
                            br = new BinaryReader(stream, Encoding.UTF8);

                            destination.AddRecord(tableId, br, 0);
                            // Progress is index + 1 of recordCount, so a partial download from 70
                            // starts by reporting 71 of 100.
                            OnProgressChanged(new ProgressInfo(TransferDirection.Download, tableId, recordCount, index + 1));

                            sw.SpinOnce();
                        }
                        catch (Exception ex)
                        {
                            System.Diagnostics.Debug.Print("Błąd dodania rekordu: {0}", ex.Message);

                            // A failed record is reported with its exception, and the loop
                            // continues with the next index.
                            OnProgressChanged(new ProgressInfo(TransferDirection.Download, tableId, recordCount, index + 1, ex));
                        }

                        // Both objects are closed after success or a caught failure. Closing the
                        // reader also closes the stream, and closing a MemoryStream twice does no
                        // harm.
                        if (stream != null)
                            stream.Close();

                        if (br != null)
                            br.Close();
                    }
                }
            }

            if (!messagingInitiallyRuning)
                Messaging.Stop(true);
        }
        #endregion
    }
}
