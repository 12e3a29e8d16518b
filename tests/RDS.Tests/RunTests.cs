/*
 * Drives MainForm end to end over TCP on 127.0.0.1. The peer is either a DeviceStub process run
 * under mono, which answers commands, or a bare TcpListener that never writes on its own, so a
 * test can feed replies and resets by hand. FreePort picks the port, Stub starts and kills the
 * device process, Connected opens the shipped RDS.db and waits until the form reports the stream
 * open, and Run selects a command, presses Run and waits until the form is no longer busy. Results
 * are read from the typed reply on the command's tag, from the summary list through Rows and from
 * the log through Log. The last two tests call the messaging helper and the reply parsers
 * directly.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using RDS.GUI;
using RDS.Preview;
using RDS.Protocols;
using RDSLib.RadProtocols.CMP;
using Xunit;

namespace RDS.Tests
{
    /// <summary>
    /// Commands run through MainForm's own run path: against the device stand-in (stubs/DeviceStub)
    /// on a free 127.0.0.1 port, or against a silent listener for the error paths.
    /// </summary>
    [Collection("GUI")]
    public class RunTests
    {
        /// <summary>
        /// Binding to port 0 lets the OS choose a free port. The listener is stopped at once so
        /// that the device process can bind the same number.
        /// </summary>
        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// The stand-in started with mono; disposed, it is killed.
        /// </summary>
        sealed class Stub : IDisposable
        {
            /// <summary>
            /// Chosen when the Stub is created and passed to the device process on its command
            /// line.
            /// </summary>
            public readonly int Port = FreePort();
            readonly Process process;

            public Stub(string weights)
            {
                // Climbs five levels from the test output folder to reach the DeviceStub build.
                string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/DeviceStub/bin/Debug/net48/DeviceStub.exe");
                // The arguments are the quoted full exe path, then the port, then the weights
                // string. Stdout is redirected so its first line can be awaited.
                process = new Process { StartInfo = new ProcessStartInfo("mono", "\"" + Path.GetFullPath(exe) + "\" " + Port + " " + weights) { UseShellExecute = false, RedirectStandardOutput = true } };
                var listening = new ManualResetEventSlim();
                // Any line of output sets the event, and the constructor takes it as the sign that
                // the process is ready.
                process.OutputDataReceived += (s, e) => listening.Set();
                process.Start();
                process.BeginOutputReadLine();
                // Waits at most 10 s, so a process that prints nothing fails the test here.
                Assert.True(listening.Wait(10000), "stand-in did not start");
            }

            public void Dispose()
            {
                // Kills the process and then waits up to 2 s for it to end before the next test
                // starts its own.
                process.Kill();
                process.WaitForExit(2000);
            }
        }

        /// <summary>
        /// The shipped RDS.db, connected to 127.0.0.1:port.
        /// </summary>
        static MainForm Connected(int port)
        {
            // Uses the RDS.db copied next to the tests, so the command nodes come from its rows.
            RDS.Properties.Settings.Default.SetRDSConnectionString("data source=" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RDS.db"));
            var form = new MainForm();
            form.Show();
            form.communicationSettings = "TCP//127.0.0.1:" + port;
            // Calls Connect directly rather than through the button. The state label reaching
            // "Opened" within Pump's 5 s marks success.
            form.Connect();
            Assert.True(MainFormTests.Pump(() => form.lblState.Text == "Opened"));
            return form;
        }

        static TreeNodeTag Tag(MainForm form, string cmd)
        {
            // Treats the first child of the first top-level node as the protocol that holds the
            // commands; First throws if no command has the requested code.
            TreeNode protocol = form.tvCommands.Nodes[0].Nodes[0];
            return protocol.Nodes.Cast<TreeNode>().Select(n => (TreeNodeTag)n.Tag).First(t => t.Link.Request.Command == cmd);
        }

        /// <summary>
        /// Chooses the command in the tree, presses Run and waits for the reply (or the error).
        /// </summary>
        static T Run<T>(MainForm form, string cmd, Action<RequestCommonMessage> edit = null) where T : ResponseCommonMessage
        {
            // The cast on the last line throws InvalidCastException when the parsed reply is not
            // of type T, so the type argument also checks which reply class a command uses.
            TreeNodeTag tag = Tag(form, cmd);
            form.tvCommands.SelectedNode = tag.Node;
            // The edit runs after selection and before the click, so the request that is sent
            // carries it.
            if (edit != null) edit(tag.Link.Request);
            form.btnRun.PerformClick();
            // Busy turning false ends the wait both after a reply and after an error; Pump allows
            // it 5 s.
            Assert.True(MainFormTests.Pump(() => !form.Busy));
            return (T)tag.Link.Response;
        }

        static string[] Rows(MainForm form, string category)
        {
            // The category is the first column, and each row reads as second column, "=", third
            // column, for example "Command=OT".
            return form.lvSummary.Items.Cast<ListViewItem>().Where(i => i.Text == category).Select(i => i.SubItems[1].Text + "=" + i.SubItems[2].Text).ToArray();
        }

        static string Log(MainForm form)
        {
            return string.Join("\n", form.lbLog.Items.Cast<string>());
        }

        [Fact]
        public void ConnectAndDisconnect()
        {
            using (var stub = new Stub(""))
            using (MainForm form = Connected(stub.Port))
            {
                Assert.True(form.stream.IsOpen);
                form.btnDisconnect.PerformClick();
                Assert.True(MainFormTests.Pump(() => form.lblState.Text == "Closed"));
                // The log still holds the open message after the stream has closed.
                Assert.Contains("MESSAGE Stream Opened", Log(form));
            }
        }

        [Fact]
        public void EditedParameterIsSent()
        {
            using (var stub = new Stub(""))
            using (MainForm form = Connected(stub.Port))
            {
                TreeNodeTag tag = Tag(form, "P");
                form.tvCommands.SelectedNode = tag.Node;
                var grid = (PropertyGrid)tag.TabPage.Controls.Find("Request", true)[0];
                // Sets Platform through its property descriptor, the same way the grid writes an
                // edit.
                TypeDescriptor.GetProperties(grid.SelectedObject)["Platform"].SetValue(grid.SelectedObject, 2);
                // Platform 2 turns the request into "P2". The log writes the line end as the
                // escaped text \r\n, not as control characters.
                Assert.Equal("P2", Run<ResponseCommonMessage>(form, "P").Command);
                Assert.Contains("REQUEST P2\\r\\n", Log(form));
            }
        }

        [Fact]
        public void RepliesParsed()
        {
            // Gives the device four weights: SI returns the first one and MP returns all four.
            using (var stub = new Stub("-1.2 1 2 3"))
            using (MainForm form = Connected(stub.Port))
            {
                var si = Run<ResponseSICommonMessage>(form, "SI");
                Assert.Equal(new object[] { CMPResponseState.Ok, true, "-1.200", "g" }, new object[] { si.ResponseState, si.WeightIsStable, si.WeightValue, si.WeightUnit });
                Assert.Equal(CMPResponseState.Ok, Run<ResponseCommonMessage>(form, "UT", r => ((RequestSetTareCommonMessage)r).TareToSet = 0.25).ResponseState);
                var ot = Run<ResponseOTCommonMessage>(form, "OT");
                Assert.Equal(0.25, ot.TareValue);
                Assert.Equal("g", ot.TareUnit);
                // After the tare of 0.25 the SI weight is -1.2 - 0.25 = -1.450, and it reads as
                // not stable.
                si = Run<ResponseSICommonMessage>(form, "SI");
                Assert.Equal(new object[] { false, "-1.450" }, new object[] { si.WeightIsStable, si.WeightValue });
                Assert.Equal(new[] { "0 Weighing", "1 Counting", "2 Percent Weighing", "3 Dosing" }, Run<ResponseOMICommonMessage>(form, "OMI").WorkModes);
                // OMS sets mode 3, which OMG then reports as its list entry "3 Dosing".
                Run<ResponseCommonMessage>(form, "OMS", r => ((RequestOMSCommonMessage)r).WorkingMode = 3);
                Assert.Equal("3 Dosing", Run<ResponseOMGCommonMessage>(form, "OMG").WorkingMode);
                Assert.Equal("123456", Run<ResponseSerialNoCommonMessage>(form, "SN").SerialNumber);
                var mp = Run<ResponseMultiplatformCommonMessage>(form, "MP");
                // Each platform reads as a three-decimal value, the unit and the state in
                // brackets.
                Assert.Equal(new[] { "-1.200 g [Ok]", "1.000 g [Ok]", "2.000 g [Ok]", "3.000 g [Ok]" }, new[] { mp.Platform1, mp.Platform2, mp.Platform3, mp.Platform4 });
                // MF with no format is not known to the device: ES.
                Assert.Equal(CMPResponseState.UnknownCommand, Run<ResponseCommonMessage>(form, "MF").ResponseState);
                // The tree icon follows the latest result: a warning for the ES reply and green
                // for a successful one.
                Assert.Equal((int)ImgTV.CmdTxtWarning, Tag(form, "MF").Node.ImageIndex);
                Assert.Equal((int)ImgTV.CmdTxtGreen, Tag(form, "SN").Node.ImageIndex);
            }
        }

        [Fact]
        public void ContinuousOutputUntilC0()
        {
            using (var stub = new Stub(""))
            using (MainForm form = Connected(stub.Port))
            {
                // C1 turns on continuous output. Run returns once the form is not busy, while
                // further frames keep arriving as RESPONSE rows.
                Run<ResponseCommonMessage>(form, "C1");
                Assert.True(MainFormTests.Pump(() => Rows(form, "RESPONSE").Length >= 4));
                Assert.Contains(Rows(form, "RESPONSE"), r => r.EndsWith(" 12.345 g\\r\\n"));
                // FullFrame holds a real CR LF, unlike the escaped text in the summary and the
                // log.
                Assert.Equal("C0 OK\r\n", Run<ResponseCommonMessage>(form, "C0").FullFrame);
                Assert.Contains("Command=C1", Rows(form, "COMMAND"));
                // After C0, 600 ms of pumping must add no rows, which shows that the output
                // stopped.
                int rows = form.lvSummary.Items.Count;
                MainFormTests.Pump(() => false, 600);
                Assert.Equal(rows, form.lvSummary.Items.Count);
            }
        }

        [Fact]
        public void SummaryAndLog()
        {
            using (var stub = new Stub(""))
            using (MainForm form = Connected(stub.Port))
            {
                Run<ResponseOTCommonMessage>(form, "OT");
                // One OT run adds two COMMAND rows but only one REQUEST row.
                Assert.Equal(new[] { "Command=OT", "Command=OT" }, Rows(form, "COMMAND"));
                Assert.Contains("Tare=0", Rows(form, "PARAMETERS"));
                Assert.Contains("Response State=Ok", Rows(form, "RESPONSE RESULT"));
                Assert.Single(Rows(form, "REQUEST"));
                Assert.Contains("REQUEST OT\\r\\n", Log(form));
                // A device started with no weights reports a tare of 0.000 g.
                Assert.Contains("RESPONSE OT 0.000 g\\r\\n", Log(form));
            }
        }

        [Fact]
        public void ErrorsShowAsErrorRows()
        {
            // This listener accepts a connection but never writes on its own, so the test sends
            // each reply by hand through the accepted socket.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            RDS.Properties.Settings.Default.SetRDSConnectionString("data source=" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RDS.db"));
            using (MainForm form = new MainForm())
            {
                form.Show();
                // A 300 ms timeout keeps the no-reply case short, and the error text quotes this
                // value.
                form.ReplyTimeout = 300;
                // Running before Connect produces the "Stream not open" error row.
                Run<ResponseCommonMessage>(form, "SI");
                Assert.Equal(new[] { "Error Message=Stream not open" }, Rows(form, "ERROR"));

                form.communicationSettings = "TCP//127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
                form.Connect();
                // Blocks until the form's connection arrives and returns the socket that acts as
                // the device.
                Socket device = listener.AcceptSocket();
                Run<ResponseCommonMessage>(form, "SI");
                // Each Single() expects the summary to show only the latest run's error.
                Assert.StartsWith("Error Message=No reply within 300 ms", Rows(form, "ERROR").Single());
                Assert.Equal((int)ImgTV.CmdTxtRed, Tag(form, "SI").Node.ImageIndex);

                // Short and empty replies throw in the parsers; an empty one alone is NoResponse.
                device.Send(Encoding.ASCII.GetBytes("OT\r\n"));
                Run<ResponseCommonMessage>(form, "OT");
                Assert.StartsWith("Error Message=Reply rejected: IndexOutOfRangeException", Rows(form, "ERROR").Single());
                // With two empty replies, SI rejects its reply like a short one, while OMG yields
                // the NoResponse state instead of an error.
                device.Send(Encoding.ASCII.GetBytes("\r\n"));
                Run<ResponseCommonMessage>(form, "SI");
                Assert.StartsWith("Error Message=Reply rejected", Rows(form, "ERROR").Single());
                device.Send(Encoding.ASCII.GetBytes("\r\n"));
                Assert.Equal(CMPResponseState.NoResponse, Run<ResponseCommonMessage>(form, "OMG").ResponseState);

                // The device resets the connection: the write fails.
                device.LingerState = new LingerOption(true, 0);
                device.Close();
                Thread.Sleep(200);
                Run<ResponseCommonMessage>(form, "SI");
                Assert.StartsWith("Error Message=Write failed", Rows(form, "ERROR").Single());
                Assert.Contains("ERROR Write failed", Log(form));
            }
            // A failed write is reported with the Failure state, not as Success.
            var closed = new MemoryStream();
            closed.Dispose();
            Assert.Equal(ProtocolOperationState.Failure, Assert.Throws<ProtocolException>(() => CommonMessagingHelper.SendAndReceive(new byte[1], closed, 300)).OperationState);
            Assert.Equal(ProtocolOperationState.Failure, Assert.Throws<ProtocolException>(() => CommonMessagingHelper.Send(new byte[1], closed)).OperationState);
            listener.Stop();
        }

        [Fact]
        public void ParserRules()
        {
            var si = new ResponseSICommonMessage();
            // A plain frame and a frame with "?" and spaces between the sign and the digits both
            // give the signed value -1.200.
            foreach (var frame in new[] { "SI -1.200 g\r\n", "SI ? -    1.200 g\r\n" })
            {
                si.SetFullFrame(frame);
                Assert.Equal("-1.200", si.WeightValue);
            }
            // The '-' in "g-x", which comes after the number, is not taken as the value's sign.
            si.SetFullFrame("SI       1.200 g-x\r\n");
            Assert.Equal("1.200", si.WeightValue);
            // A comma is no thousands separator: the tare or threshold reply is rejected.
            Assert.Throws<FormatException>(() => new ResponseOTCommonMessage().SetFullFrame("OT 0,250 g\r\n"));
            Assert.Throws<FormatException>(() => new ResponseThresholdCommonMessage().SetFullFrame("THG 1,5 g\r\n"));
        }
    }
}
