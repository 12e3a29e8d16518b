/*
 * Builds a throwaway SQLite database from the RDS.sql schema plus rows given by each test, points
 * the application settings at it and opens MainForm on it, so each test reads a known folder,
 * protocol and message tree. Open must run before a test inspects the form, and Pump, which the
 * run tests share, keeps the message loop turning until a condition holds. The tests check how
 * rows become tree nodes and tags, how the connection settings travel into the settings dialog and
 * back, and which files a protocol's procedure asks to start.
 */
using System;
using System.Data.SQLite;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RDS.GUI;
using RDS.Preview;
using RDS.Protocols;
using Rendatro.Streams;
using Xunit;

namespace RDS.Tests
{
    /// <summary>
    /// MainForm on a small database of its own. All window tests share one collection so they
    /// don't run in parallel.
    /// </summary>
    [Collection("GUI")]
    public class MainFormTests
    {
        /// <summary>
        /// A database with RDS.sql's tables and the given rows; the form is shown (Load runs).
        /// </summary>
        internal static MainForm Open(string inserts)
        {
            // A GUID in "N" form (32 hex digits) gives every call its own file, so tests never see
            // each other's rows.
            string file = Path.Combine(Path.GetTempPath(), "rds-test-" + Guid.NewGuid().ToString("N") + ".db");
            string sql = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RDS.sql"));
            using (var connection = new SQLiteConnection("data source=" + file))
            {
                connection.Open();
                // Only the schema part of the script runs, because everything from its first
                // "INSERT" on is replaced by the test's rows. The script must contain "INSERT";
                // otherwise IndexOf gives -1 and Substring throws.
                new SQLiteCommand(sql.Substring(0, sql.IndexOf("INSERT")) + inserts, connection).ExecuteNonQuery();
            }
            // Set before MainForm is created and shown, so that its loading finds the test
            // database.
            RDS.Properties.Settings.Default.SetRDSConnectionString("data source=" + file);
            var form = new MainForm();
            form.Show();
            // Handles the messages queued by showing the form before the caller inspects it.
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// Runs the message loop in 10 ms steps and returns true once the condition holds, or false
        /// after ms milliseconds. The condition is tested first, so one that is already true
        /// returns at once without pumping. A condition that is never true, as in Pump(() =&gt;
        /// false, 600), makes this a plain wait that keeps the UI responsive.
        /// </summary>
        internal static bool Pump(Func<bool> until, int ms = 5000)
        {
            var end = DateTime.Now.AddMilliseconds(ms);
            while (!until())
            {
                if (DateTime.Now > end) return false;
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            return true;
        }

        /// <summary>
        /// Sub sits inside Root. The Text protocol sits in Sub and has a PDF, a samples folder and
        /// a program, while the Binary protocol sits in Root and has none of them. Each protocol
        /// holds one message; only SI is enabled and only SI has a description.
        /// </summary>
        const string Tree = @"
INSERT INTO Folder VALUES (1, NULL, 'Root', 0), (2, 1, 'Sub', 0);
INSERT INTO Protocol VALUES (1, 2, 'Text', 'TXT', 'doc.pdf', 'Samples', 'demo.exe', 1, 0),
                            (2, 1, 'Binary', 'BIN', '', NULL, NULL, 0, 1);
INSERT INTO Message VALUES (5, 1, 'SI', 'Weight', NULL, 'TXT', 1, 0), (6, 2, 'OT', NULL, NULL, 'BIN', 0, 0);";

        /// <summary>
        /// An enabled item is checked and uses state image 0, and a disabled one is unchecked with
        /// state image 1. The tag must point back at the very node that holds it.
        /// </summary>
        static void Check(TreeNode node, string text, ImgTV image, bool enabled, Color color)
        {
            Assert.Equal(text, node.Text);
            Assert.Equal((int)image, node.ImageIndex);
            Assert.Equal(enabled, node.Checked);
            Assert.Equal(enabled ? 0 : 1, node.StateImageIndex);
            Assert.Equal(color, node.ForeColor);
            Assert.Same(node, ((TreeNodeTag)node.Tag).Node);
        }

        [Fact]
        public void TreeFromDatabase()
        {
            using (MainForm form = Open(Tree))
            {
                // Single() fails unless Root is the only top-level node, so Sub must be nested
                // under it by its parent id.
                TreeNode root = form.tvCommands.Nodes.Cast<TreeNode>().Single();
                Check(root, "Root", ImgTV.Foldery, true, Color.Black);
                TreeNode sub = root.Nodes[0], binary = root.Nodes[1];
                Check(sub, "Sub", ImgTV.Folder, true, Color.Black);
                // A PDF makes the protocol DarkRed; an empty PDF field (id 0) keeps the colour.
                TreeNode text = sub.Nodes[0];
                Check(text, "Text", ImgTV.BookTxt, true, Color.DarkRed);
                Assert.Equal(1, ((TreeNodeTag)text.Tag).IdOpisProtocol);
                Check(binary, "Binary", ImgTV.BookBin, false, Color.Gray);
                Assert.Equal(0, ((TreeNodeTag)binary.Tag).IdOpisProtocol);

                TreeNode si = text.Nodes[0], ot = binary.Nodes[0];
                // The text joins the command and its description with " - ". When the description
                // is NULL, as for OT, the command stands alone.
                Check(si, "SI - Weight", ImgTV.CmdTxt, true, Color.Black);
                Check(ot, "OT", ImgTV.CmdBin, false, Color.Gray);
                TreeNodeTag tag = (TreeNodeTag)si.Tag;
                Assert.Equal(5, tag.IdMessage);
                Assert.Equal("SI", tag.Link.Request.Command);
                Assert.IsType<ResponseSICommonMessage>(tag.Link.Response);
                Assert.IsType<ResponseOTCommonMessage>(((TreeNodeTag)ot.Tag).Link.Response);
                // The form's command list follows the message ids, 5 then 6.
                Assert.Equal(new[] { 5, 6 }, form.commands.Select(c => c.ID_DB));

                // Choosing the command opens its tab with the request and response grids.
                form.tvCommands.SelectedNode = si;
                Assert.Same(tag.TabPage, form.tabCommands.SelectedTab);
                Assert.Same(tag.Link.Response, MainForm.ResponseGrid(tag).SelectedObject);
            }
        }

        [Fact]
        public void SettingsGoIntoTheDialogAndComeBack()
        {
            using (MainForm form = Open(Tree))
            {
                form.communicationSettings = "TCP//127.0.0.1:1";
                string seen = null;
                var rows = new System.Collections.Generic.List<string>();
                var errors = new System.Collections.Generic.List<Exception>();
                // Exceptions that reach Application.ThreadException while the dialog is handled
                // are collected here and must stay none.
                System.Threading.ThreadExceptionEventHandler failed = (s, e) => errors.Add(e.Exception);
                Application.ThreadException += failed;
                var timer = new Timer { Interval = 50 };
                // Polls every 50 ms for the open settings dialog and stops the timer as soon as it
                // finds one, so the edits below run only once.
                timer.Tick += (s, e) =>
                {
                    var dialog = Application.OpenForms.OfType<StreamSettingsForm>().FirstOrDefault();
                    if (dialog == null) return;
                    timer.Stop();
                    seen = dialog.GetSettings();
                    var grid = (PropertyGrid)dialog.Controls.Find("propGrComm", true)[0];
                    ((TcpSettings)((ManagedStreamBuilder)grid.SelectedObject).Current).Port = 2;
                    // The Provider row takes a value as the grid's dropdown gives it; the form
                    // repaints, then the rows under "Properties" are read.
                    Func<GridItem> category = () =>
                    {
                        GridItem root = grid.SelectedGridItem;
                        while (root.Parent != null) root = root.Parent;
                        return root.GridItems[0];
                    };
                    foreach (var provider in new[] { ManagedStreamProvider.RS232, ManagedStreamProvider.TCP })
                    {
                        GridItem item = category().GridItems["Provider"];
                        item.Select();
                        // Calls the grid item's own SetValue(object, ref string) overload, found
                        // by reflection on its runtime type; the null fills the by-ref string
                        // argument.
                        item.GetType().GetMethod("SetValue", new[] { typeof(object), typeof(string).MakeByRefType() })
                            .Invoke(item, new object[] { provider, null });
                        dialog.Refresh();
                        Application.DoEvents();
                        // Collects the labels under the category's first child, joined with
                        // commas. The expected lists are alphabetical: RS232's serial settings
                        // first, then TCP's.
                        rows.Add(string.Join(",", category().GridItems[0].GridItems.Cast<GridItem>().Select(i => i.Label)));
                    }
                    // Accepting the dialog lets the connect click finish. The port edited to 2
                    // survives the switch to RS232 and back to TCP.
                    dialog.AcceptButton.PerformClick();
                };
                timer.Start();
                form.btnConnect.PerformClick();
                timer.Dispose();
                Application.ThreadException -= failed;
                Assert.Empty(errors);
                Assert.Equal(new[] { "BaudRate,DataBits,KeepConnected,Parity,PortName,StopBits", "Host,KeepAlive,KeepConnected,Port" }, rows);
                Assert.Equal("TCP//127.0.0.1:1", seen);
                Assert.Equal("TCP//127.0.0.1:2", form.communicationSettings);
                Assert.Equal("TCP//127.0.0.1:2", form.lblSettings.Text);
            }
        }

        [Fact]
        public void ProtocolProcedureOpensPdfAndSample()
        {
            using (MainForm form = Open(Tree))
            {
                var started = new System.Collections.Generic.List<string>();
                // Records each requested file name instead of starting anything.
                form.StartProcess = info => { started.Add(info.FileName); return null; };
                TreeNode root = form.tvCommands.Nodes[0];
                ((TreeNodeTag)root.Nodes[0].Nodes[0].Tag).Link.ExecuteProcedure();
                // The PDF is opened by its name alone, while the program is joined to its samples
                // folder with a backslash.
                Assert.Equal(new[] { "doc.pdf", "Samples\\demo.exe" }, started);
                started.Clear();
                ((TreeNodeTag)root.Nodes[1].Tag).Link.ExecuteProcedure();
                // Binary has an empty PDF name and no folder or program, so its procedure starts
                // nothing.
                Assert.Empty(started);
            }
        }
    }
}
