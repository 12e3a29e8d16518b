/*
 * Turns rows of a SQLite database into a tree of folders, protocols and commands, runs one command
 * at a time over a ManagedStream, and shows the exchange in a summary list and a log. Run sends a
 * request and records the awaited node in pending. Bytes reach the form only through
 * stream_DataRead, which appends them to received. Every 50 ms tick of timerRead reads the stream,
 * cuts received into frames and hands each to OnFrame, then fails the pending run once its
 * deadline has passed. OnFrame either completes the pending run or, while continuous is set, lists
 * stray frames as summary rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Rendatro.Data;
using Rendatro.Forms;
using Rendatro.Streams;
using RDS.Preview;
using RDS.Properties;
using RDS.Protocols;
using RDSLib.RadProtocols.CMP;

namespace RDS.GUI
{
    /// <summary>
    /// Main window: the command tree read from RDS.db, one tab per chosen command (request and
    /// response grids), the exchange summary and the traffic log.
    /// </summary>
    public partial class MainForm : Form
    {
        /// <summary>
        /// No reply within this time ends a run with an ERROR row.
        /// </summary>
        internal int ReplyTimeout = 1500;

        /// <summary>
        /// Starts the PDF viewer or the sample application of a protocol node. Mono's shell execute
        /// never reaches xdg-open (it reports "Access denied"), so off Windows a document goes to
        /// xdg-open; a program is started as it is.
        /// </summary>
        internal Func<ProcessStartInfo, Process> StartProcess = info =>
            Environment.OSVersion.Platform == PlatformID.Unix && !info.FileName.EndsWith(".exe", StringComparison.OrdinalIgnoreCase)
                ? Process.Start("xdg-open", "\"" + info.FileName + "\"") : Process.Start(info);

        /// <summary>
        /// Shown in the status bar, replaced by whatever the settings dialog returns, and passed to
        /// ManagedStreamBuilder on each Connect.
        /// </summary>
        internal String communicationSettings = "TCP//127.0.0.1:4001";
        /// <summary>
        /// Null until the first Connect. Disconnect closes the stream but keeps the reference, so
        /// the timer keeps showing its state and Run sees IsOpen false.
        /// </summary>
        internal ManagedStream stream;
        /// <summary>
        /// One item per message row, in the order it was read; LoadTree clears it together with the
        /// tree.
        /// </summary>
        internal readonly List<CmdItem> commands = new List<CmdItem>();

        // Received text waiting to be cut into CR LF frames.
        readonly StringBuilder received = new StringBuilder();
        // The run waiting for its reply, the reply so far (OMI has several lines) and its deadline.
        TreeNodeTag pending;
        string reply;
        DateTime deadline;
        // Set by C1's reply, cleared by C0's: incoming frames keep going to the summary.
        bool continuous;

        /// <summary>
        /// True from a successful send until the reply completes or times out; Run does nothing
        /// while it is true.
        /// </summary>
        internal bool Busy { get { return pending != null; } }

        public MainForm()
        {
            InitializeComponent();
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            lblSettings.Text = communicationSettings;
            // The tree is built once here and again only through Reload DB.
            LoadTree();
        }

        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Closes the stream so that it does not outlive the window.
            Disconnect();
        }

        #region Command tree

        /// <summary>
        /// Reads folders, protocols and commands from the database of
        /// Settings.Default.RDSConnectionString and builds the tree.
        /// </summary>
        internal void LoadTree()
        {
            // Tab pages belong to the nodes being discarded, so they are cleared as well; a later
            // selection builds new ones.
            tvCommands.Nodes.Clear();
            tabCommands.TabPages.Clear();
            commands.Clear();
            string connectionString = Settings.Default.RDSConnectionString;
            // SQLite would create an empty file for a missing database.
            string file = new SQLiteConnectionStringBuilder(connectionString).DataSource;
            // A missing file is reported with its full path and leaves the tree empty.
            if (!File.Exists(file))
            {
                Log(TEXTY.Cat.Exception, "Database not found: " + Path.GetFullPath(file));
                return;
            }
            try
            {
                DbExecutor db = new DbExecutor(SQLiteFactory.Instance, connectionString);
                // Ordering by SortOrder and then ID keeps rows with equal SortOrder in a fixed
                // order.
                DataTable folders = db.LoadDataTable("SELECT ID, ParentID, Name FROM Folder ORDER BY SortOrder, ID");
                DataTable protocols = db.LoadDataTable("SELECT * FROM Protocol ORDER BY SortOrder, ID");
                DataTable messages = db.LoadDataTable("SELECT * FROM Message ORDER BY SortOrder, ID");

                Dictionary<long, TreeNode> folderNodes = new Dictionary<long, TreeNode>();
                // First pass: one node per folder. Folders with no ParentID get the Foldery image;
                // all others get Folder.
                foreach (DataRow row in folders.Rows)
                {
                    TreeNodeTag tag = NewNode((string)row["Name"], row["ParentID"] is DBNull ? ImgTV.Foldery : ImgTV.Folder);
                    tag.Enabled = true;
                    folderNodes[(long)row["ID"]] = tag.Node;
                }
                // Second pass: linking only after every folder node exists lets a child row come
                // before its parent. A ParentID with no matching row puts the folder at the root.
                foreach (DataRow row in folders.Rows)
                    AddTo(Find(folderNodes, row["ParentID"]), folderNodes[(long)row["ID"]]);

                Dictionary<long, TreeNode> protocolNodes = new Dictionary<long, TreeNode>();
                foreach (DataRow row in protocols.Rows)
                {
                    string kind = row["Kind"] as string;
                    // The Kind column picks the image; a null or unknown kind falls back to Book.
                    TreeNodeTag tag = NewNode((string)row["Name"], kind == "TXT" ? ImgTV.BookTxt : kind == "BIN" ? ImgTV.BookBin : kind == "NAWIASY" ? ImgTV.BookNawiasy : ImgTV.Book);
                    // Enabled before SetPDF: Enabled sets the colour that SetPDF turns DarkRed.
                    tag.Enabled = IsEnabled(row);
                    string pdf = row["PdfFile"] as string;
                    // A protocol without a PDF passes id 0.
                    tag.SetPDF(String.IsNullOrEmpty(pdf) ? 0 : (int)(long)row["ID"], pdf);
                    string exe = row["SampleExe"] as string;
                    if (!String.IsNullOrEmpty(exe))
                        tag.SetSample(row["SampleSubDir"] as string, exe);
                    // A protocol's link carries no messages, only the procedure; the lambda
                    // captures this protocol's own tag.
                    tag.Link = MessagesLink.Create(null, null, () => OpenProtocolFiles(tag));
                    AddTo(Find(folderNodes, row["FolderID"]), tag.Node);
                    protocolNodes[(long)row["ID"]] = tag.Node;
                }

                foreach (DataRow row in messages.Rows)
                {
                    TreeNode parent = Find(protocolNodes, row["ProtocolID"]);
                    // A message whose ProtocolID matches no protocol row is left out of the tree
                    // and out of commands.
                    if (parent == null) continue;
                    string cmd = (string)row["Command"];
                    string name = row["Name"] as string;
                    // Command SI with name Weight gives the text "SI - Weight"; an empty or null
                    // name leaves just "SI". Only Kind BIN gets CmdBin.
                    TreeNodeTag tag = NewNode(String.IsNullOrEmpty(name) ? cmd : cmd + " - " + name, row["Kind"] as string == "BIN" ? ImgTV.CmdBin : ImgTV.CmdTxt);
                    tag.Enabled = IsEnabled(row);
                    tag.Node.ToolTipText = row["Description"] as string;
                    // The nonzero IdMessage set below is what later marks this node as a runnable
                    // command.
                    CmdItem item = new CmdItem { ID_DB = (int)(long)row["ID"], Link = CreateLink(cmd) };
                    commands.Add(item);
                    tag.IdMessage = item.ID_DB;
                    tag.Link = item.Link;
                    parent.Nodes.Add(tag.Node);
                }
                tvCommands.ExpandAll();
            }
            catch (Exception ex)
            {
                // An exception stops the build where it happened; nodes added so far stay in the
                // tree.
                Log(TEXTY.Cat.Exception, ex.Message);
            }
        }

        static bool IsEnabled(DataRow row)
        {
            // A null Enabled counts as enabled; only a stored 0 disables.
            return row["Enabled"] is DBNull || (long)row["Enabled"] != 0;
        }

        static TreeNodeTag NewNode(string text, ImgTV image)
        {
            // The same index serves as image and selected image, so a node keeps its icon when it
            // is selected.
            TreeNode node = new TreeNode(text, (int)image, (int)image);
            TreeNodeTag tag = new TreeNodeTag { Node = node };
            // Node and tag point at each other: event handlers reach the tag through e.Node.Tag,
            // and SetImage reaches the node through tag.Node.
            node.Tag = tag;
            return tag;
        }

        /// <summary>
        /// The node of a row's parent id; null for no id (DBNull) or an id with no node.
        /// </summary>
        static TreeNode Find(Dictionary<long, TreeNode> nodes, object id)
        {
            TreeNode node;
            // A DBNull id or an id with no node both give null, which AddTo treats as the root.
            return id is DBNull || !nodes.TryGetValue((long)id, out node) ? null : node;
        }

        /// <summary>
        /// A null parent adds the node at the top level of the tree.
        /// </summary>
        void AddTo(TreeNode parent, TreeNode node)
        {
            (parent == null ? tvCommands.Nodes : parent.Nodes).Add(node);
        }

        /// <summary>
        /// The request and response classes of a command code.
        /// </summary>
        internal static MessagesLink CreateLink(string cmd)
        {
            // A code not listed below keeps this generic pair, with the code as the request's
            // command.
            RequestCommonMessage request = new RequestCommonMessage(cmd);
            ResponseCommonMessage response = new ResponseCommonMessage();
            switch (cmd)
            {
                case "BP": request = new RequestBeepSoundCommonMessage(); break;
                case "OMS": request = new RequestOMSCommonMessage(); break;
                case "P": request = new RequestSetPlatformCommonMessage(); break;
                case "UT": request = new RequestSetTareCommonMessage(); break;
                case "THS": request = new RequestSetThresholdCommonMessage(cmd); break;
                case "MF": request = new RequestSetMassFormatCommonMessage(cmd); break;
                case "OMI": response = new ResponseOMICommonMessage(); break;
                case "OMG": response = new ResponseOMGCommonMessage(); break;
                case "OT": response = new ResponseOTCommonMessage(); break;
                // SI and S share one response class.
                case "SI":
                case "S": response = new ResponseSICommonMessage(); break;
                case "THG": response = new ResponseThresholdCommonMessage(); break;
                case "SN": response = new ResponseSerialNoCommonMessage(); break;
                case "MP": response = new ResponseMultiplatformCommonMessage(); break;
                // C1 and C0 keep the generic request and only mark it, so OnFrame can switch
                // continuous output on and off.
                case "C1": request.CmdRunExtra = EnCmdRunExtra.CommonC1; break;
                case "C0": request.CmdRunExtra = EnCmdRunExtra.CommonC0; break;
            }
            return MessagesLink.Create(request, response, null);
        }

        /// <summary>
        /// A protocol node's procedure: opens its PDF and starts its sample application.
        /// </summary>
        void OpenProtocolFiles(TreeNodeTag tag)
        {
            // PDF first, then the sample program. Each is tried on its own, so a failure in one
            // still lets the other start.
            foreach (string file in new[] { tag.PlikPDF, tag.SampleApp })
            {
                if (String.IsNullOrEmpty(file)) continue;
                try
                {
                    Log(TEXTY.Cat.Message, "Start " + file);
                    StartProcess(new ProcessStartInfo(file) { UseShellExecute = true });
                }
                catch (Exception ex)
                {
                    Log(TEXTY.Cat.Exception, file + ": " + ex.Message);
                }
            }
        }

        private void tvCommands_AfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeNodeTag tag = e.Node.Tag as TreeNodeTag;
            // Only command nodes get a tab; folder and protocol nodes are ignored.
            if (tag == null || tag.IdMessage == 0) return;
            // The tab is built once per node and reused. Its Tag holds the node's tag, which is
            // how btnRun finds the command.
            if (tag.TabPage == null)
            {
                tag.TabPage = new TabPage(e.Node.Text) { ImageIndex = e.Node.ImageIndex, Tag = tag };
                SplitContainer split = new SplitContainer { Dock = DockStyle.Fill };
                split.Panel1.Controls.Add(NewGridPanel("Request", tag.Link.Request));
                split.Panel2.Controls.Add(NewGridPanel("Response", tag.Link.Response));
                tag.TabPage.Controls.Add(split);
                tabCommands.TabPages.Add(tag.TabPage);
            }
            tabCommands.SelectedTab = tag.TabPage;
        }

        static MyPanel NewGridPanel(string header, object selected)
        {
            MyPanel panel = new MyPanel();
            panel.Dock = DockStyle.Fill;
            panel.HeaderColor1 = System.Drawing.Color.FromArgb(89, 135, 214);
            panel.HeaderColor2 = System.Drawing.Color.FromArgb(3, 56, 147);
            panel.HeaderFont = new System.Drawing.Font("Arial", 10F);
            panel.HeaderForeColor = System.Drawing.Color.White;
            panel.HeaderText = header;
            panel.HeaderTextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            panel.Padding = new Padding(5, 29, 5, 4);
            // The grid's Name is the header text; ResponseGrid finds the response grid by the name
            // "Response".
            panel.Controls.Add(new PropertyGrid { Dock = DockStyle.Fill, Name = header, SelectedObject = selected });
            return panel;
        }

        internal static PropertyGrid ResponseGrid(TreeNodeTag tag)
        {
            // Throws if the tag has no tab page; OnFrame calls it only after checking TabPage.
            return (PropertyGrid)tag.TabPage.Controls.Find("Response", true)[0];
        }

        private void tvCommands_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            TreeNodeTag tag = e.Node.Tag as TreeNodeTag;
            // Folder nodes have no Link and do nothing.
            if (tag == null || tag.Link == null) return;
            // Command nodes run; protocol nodes call their procedure, which is OpenProtocolFiles.
            if (tag.IdMessage != 0)
                Run(tag);
            else if (tag.Link.ExecuteProcedure != null)
                tag.Link.ExecuteProcedure();
        }

        private void btnReload_Click(object sender, EventArgs e)
        {
            LoadTree();
        }

        #endregion

        #region Connection

        private void btnConnect_Click(object sender, EventArgs e)
        {
            using (StreamSettingsForm form = new StreamSettingsForm(communicationSettings))
            {
                DialogResult result = form.ShowDialog(this);
                // Cancel hands back the string it was given.
                communicationSettings = form.GetSettings();
                lblSettings.Text = communicationSettings;
                if (result == DialogResult.OK)
                    Connect();
            }
        }

        private void btnDisconnect_Click(object sender, EventArgs e)
        {
            Disconnect();
        }

        /// <summary>
        /// Creates the stream described by the settings string and opens it.
        /// </summary>
        internal void Connect()
        {
            // Any previous stream is closed and unhooked first, so two streams never feed received
            // at once.
            Disconnect();
            try
            {
                // Provider None gives no stream.
                stream = ManagedStreamBuilder.CreateManagedStream(communicationSettings);
                if (stream == null)
                {
                    Log(TEXTY.Cat.Exception, "No stream for settings '" + communicationSettings + "'");
                    return;
                }
                // Text left over from an earlier connection would otherwise prefix the first frame
                // of this one.
                received.Clear();
                // Hooked before Open, so the handler is in place before any data can arrive.
                stream.DataRead += stream_DataRead;
                stream.Open();
            }
            catch (Exception ex)
            {
                Log(TEXTY.Cat.Exception, "Connect: " + ex.Message);
            }
        }

        internal void Disconnect()
        {
            if (stream == null) return;
            // KeepOpen off first, or a faulted stream reopens itself after 10 s.
            stream.KeepOpen = false;
            stream.Close();
            // Unhooked after Close, so nothing more from this stream reaches received.
            stream.DataRead -= stream_DataRead;
        }

        void stream_DataRead(byte[] buffer, int offset, int count)
        {
            // A frame split across two reads stays in the builder until its CR LF arrives.
            received.Append(MessageBase.TextEncoding.GetString(buffer, offset, count));
        }

        #endregion

        #region Run

        private void btnRun_Click(object sender, EventArgs e)
        {
            // Runs the command of the selected tab; with no tab selected it does nothing.
            TreeNodeTag tag = tabCommands.SelectedTab == null ? null : tabCommands.SelectedTab.Tag as TreeNodeTag;
            if (tag != null)
                Run(tag);
        }

        /// <summary>
        /// Sends the command's request; its reply is taken by the timer (timerRead_Tick).
        /// </summary>
        internal void Run(TreeNodeTag tag)
        {
            // Only one run at a time: a second request while one is pending is dropped without a
            // message.
            if (pending != null) return;
            RequestCommonMessage request = tag.Link.Request;
            // None starts a fresh summary; C0 goes on below the frames C1 started.
            if (request.CmdRunExtra != EnCmdRunExtra.CommonC0)
                lvSummary.Items.Clear();
            // The frame is shown and logged before the stream check, so a failed run still lists
            // what would have been sent.
            string frame = request.ToString();
            AddRows(TEXTY.Cat.REQUEST, frame, request);
            Log(TEXTY.Cat.REQUEST, frame);
            if (stream == null || !stream.IsOpen)
            {
                Error(tag, "Stream not open");
                return;
            }
            try
            {
                // The reply is not awaited here; it arrives through timerRead_Tick.
                CommonMessagingHelper.SendAndReceive(MessageBase.TextEncoding.GetBytes(frame), stream, ReplyTimeout);
            }
            catch (ProtocolException ex)
            {
                Error(tag, "Write failed: " + (ex.InnerException ?? ex).Message);
                return;
            }
            // pending is set only after a successful write, so a failed send leaves no run
            // waiting.
            pending = tag;
            reply = "";
            // With ReplyTimeout 1500, a send at 10:00:00.000 fails on the first tick after
            // 10:00:01.500, up to one 50 ms tick later.
            deadline = DateTime.Now.AddMilliseconds(ReplyTimeout);
        }

        private void timerRead_Tick(object sender, EventArgs e)
        {
            // The state is logged only when it changes, not on every tick.
            string state = stream == null ? "None" : stream.State.ToString();
            if (lblState.Text != state)
            {
                lblState.Text = state;
                Log(TEXTY.Cat.Message, "Stream " + state);
            }
            // A read error is logged and the tick goes on to process frames already received.
            try
            {
                // TcpStream: poll Available before Read, no read timeout.
                while (stream != null && stream.IsOpen && stream.Available > 0)
                    stream.Read();
            }
            catch (Exception ex)
            {
                Log(TEXTY.Cat.Exception, "Read: " + ex.Message);
            }
            string frame;
            // Several complete frames in one tick are all handled, in order; an incomplete tail
            // stays in received.
            while ((frame = CommonMessagingHelper.TryGetFirstFrameAndRemoveFromBuffer(received)) != null)
                OnFrame(frame);
            if (pending != null && DateTime.Now > deadline)
            {
                TreeNodeTag tag = pending;
                // pending is cleared before Error, so a reply arriving after the timeout is only
                // logged as a plain message.
                pending = null;
                // A partly collected reply, for example OMI lines without their closing line, is
                // shown in the error text.
                Error(tag, "No reply within " + ReplyTimeout + " ms" + (reply.Length > 0 ? ": " + Visible(reply) : ""));
            }
        }

        /// <summary>
        /// A frame completes the run only when one is pending. In continuous mode it must also
        /// start with the pending command or with ES. For example, while C0 is pending after C1, a
        /// frame starting with C0 goes to the reply and any other frame becomes a timestamped
        /// summary row.
        /// </summary>
        void OnFrame(string frame)
        {
            // In continuous output, frames that are not the reply of the run belong to C1.
            if (pending == null || continuous && !frame.StartsWith(pending.Link.Request.Command) && !frame.StartsWith("ES"))
            {
                if (continuous)
                    AddRow(TEXTY.Cat.RESPONSE, DateTime.Now.ToString("HH:mm:ss.fff"), Visible(frame));
                Log(continuous ? TEXTY.Cat.RESPONSE : TEXTY.Cat.Message, frame);
                return;
            }
            // Frames are concatenated, so a multi-line OMI reply is parsed as one text.
            reply += frame;
            // OMI: the command line, one line per mode, then a closing line (OK, or ES).
            string line = frame.Trim();
            // For OMI the run stays pending until a line is exactly OK or ES after trimming.
            if (pending.Link.Response is ResponseOMICommonMessage && line != "OK" && line != "ES")
                return;

            TreeNodeTag tag = pending;
            // Cleared before parsing, so an exception below still ends the run.
            pending = null;
            ResponseCommonMessage response = tag.Link.Response;
            Log(TEXTY.Cat.RESPONSE, reply);
            try
            {
                // Parses the whole collected reply into the response object that the grid shows.
                response.SetFullFrame(reply);
                AddRows(TEXTY.Cat.RESPONSE, reply, response);
                bool ok = response.ResponseState == CMPResponseState.Ok;
                // Only C1 and C0 change continuous. A successful C1 sets it; a failed C1 or any C0
                // clears it.
                if (tag.Link.Request.CmdRunExtra != EnCmdRunExtra.None)
                    continuous = ok && tag.Link.Request.CmdRunExtra == EnCmdRunExtra.CommonC1;
                // Green for an Ok state, warning for any other parsed state; a parse exception
                // turns the node red through Error.
                SetImage(tag, ok ? ImgTV.CmdTxtGreen : ImgTV.CmdTxtWarning);
            }
            catch (Exception ex)
            {
                Error(tag, "Reply rejected: " + ex.GetType().Name + ": " + ex.Message);
            }
            // The grid is rebound even after a rejected reply, so it shows whatever was parsed.
            if (tag.TabPage != null)
            {
                // Re-bound so the grid reads the parsed values.
                PropertyGrid grid = ResponseGrid(tag);
                grid.SelectedObject = null;
                grid.SelectedObject = response;
            }
        }

        void Error(TreeNodeTag tag, string message)
        {
            // A run error shows in the summary and the log, and turns the node and its tab red.
            AddRow(TEXTY.Cat.Exception, TEXTY.Disp.ErrorMessage, message);
            Log(TEXTY.Cat.Exception, message);
            SetImage(tag, ImgTV.CmdTxtRed);
        }

        static void SetImage(TreeNodeTag tag, ImgTV image)
        {
            // The tab shares the tree's image list, so one index updates both icons.
            tag.Node.ImageIndex = tag.Node.SelectedImageIndex = (int)image;
            if (tag.TabPage != null)
                tag.TabPage.ImageIndex = (int)image;
        }

        #endregion

        #region Summary and log

        /// <summary>
        /// One row for the frame, then a row per browsable property: Command under COMMAND,
        /// the result under RESPONSE RESULT, the rest under PARAMETERS.
        /// </summary>
        void AddRows(string category, string frame, MessageBase message)
        {
            // The first row is the raw frame under the given category, with escaped CR and LF.
            AddRow(category, DateTime.Now.ToString("HH:mm:ss.fff"), Visible(frame));
            foreach (PropertyDescriptor p in TypeDescriptor.GetProperties(message))
            {
                if (!p.IsBrowsable) continue;
                // Command goes under COMMAND; properties whose category is ResponseResult keep it;
                // all others go under PARAMETERS.
                string cat = p.Name == "Command" ? TEXTY.Cat.COMMAND : p.Category == TEXTY.Cat.ResponseResult ? TEXTY.Cat.ResponseResult : TEXTY.Cat.PARAMETERS;
                object value = p.GetValue(message);
                IEnumerable list = value as IEnumerable;
                // Collections other than strings are joined with spaces, so an int array {1, 2}
                // shows as "1 2". Other values use invariant culture, so 1.5 shows as "1.5" in any
                // locale.
                string text = list != null && !(value is string) ? String.Join(" ", list.Cast<object>()) : Convert.ToString(value, CultureInfo.InvariantCulture);
                AddRow(cat, p.DisplayName, Visible(text));
            }
        }

        void AddRow(string category, string name, string value)
        {
            // Each new row is scrolled into view.
            lvSummary.Items.Add(new ListViewItem(new[] { category, name, value })).EnsureVisible();
        }

        internal void Log(string kind, string text)
        {
            lbLog.Items.Add(DateTime.Now.ToString("HH:mm:ss.fff") + " " + kind + " " + Visible(text));
            // Keeps the last entry visible.
            lbLog.TopIndex = lbLog.Items.Count - 1;
        }

        static string Visible(string text)
        {
            // Null becomes an empty string, and "OK\r\n" shows as OK\r\n on one line.
            return (text ?? "").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        #endregion
    }
}
