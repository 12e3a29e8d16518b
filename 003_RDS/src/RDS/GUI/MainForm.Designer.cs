namespace RDS.GUI
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnConnect = new System.Windows.Forms.ToolStripButton();
            this.btnDisconnect = new System.Windows.Forms.ToolStripButton();
            this.btnRun = new System.Windows.Forms.ToolStripButton();
            this.btnReload = new System.Windows.Forms.ToolStripButton();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.lblSettings = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblState = new System.Windows.Forms.ToolStripStatusLabel();
            this.splitMain = new System.Windows.Forms.SplitContainer();
            this.tvCommands = new System.Windows.Forms.TreeView();
            this.imgTV = new System.Windows.Forms.ImageList(this.components);
            this.imgState = new System.Windows.Forms.ImageList(this.components);
            this.splitRight = new System.Windows.Forms.SplitContainer();
            this.tabCommands = new RDS.GUI.MyTabControl();
            this.splitBottom = new System.Windows.Forms.SplitContainer();
            this.lvSummary = new System.Windows.Forms.ListView();
            this.colCategory = new System.Windows.Forms.ColumnHeader();
            this.colName = new System.Windows.Forms.ColumnHeader();
            this.colValue = new System.Windows.Forms.ColumnHeader();
            this.lbLog = new System.Windows.Forms.ListBox();
            this.timerRead = new System.Windows.Forms.Timer(this.components);
            this.toolStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.splitMain.Panel1.SuspendLayout();
            this.splitMain.Panel2.SuspendLayout();
            this.splitMain.SuspendLayout();
            this.splitRight.Panel1.SuspendLayout();
            this.splitRight.Panel2.SuspendLayout();
            this.splitRight.SuspendLayout();
            this.splitBottom.Panel1.SuspendLayout();
            this.splitBottom.Panel2.SuspendLayout();
            this.splitBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnConnect,
            this.btnDisconnect,
            this.btnRun,
            this.btnReload});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(984, 25);
            this.toolStrip1.TabIndex = 0;
            // 
            // btnConnect
            // 
            this.btnConnect.Image = global::RDS.Properties.Resources.ConnectIco16;
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.Text = "Connect";
            this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
            // 
            // btnDisconnect
            // 
            this.btnDisconnect.Image = global::RDS.Properties.Resources.DisconnectIco16;
            this.btnDisconnect.Name = "btnDisconnect";
            this.btnDisconnect.Text = "Disconnect";
            this.btnDisconnect.Click += new System.EventHandler(this.btnDisconnect_Click);
            // 
            // btnRun
            // 
            this.btnRun.Image = global::RDS.Properties.Resources.run;
            this.btnRun.Name = "btnRun";
            this.btnRun.Text = "Run";
            this.btnRun.Click += new System.EventHandler(this.btnRun_Click);
            // 
            // btnReload
            // 
            this.btnReload.Image = global::RDS.Properties.Resources.Data0001;
            this.btnReload.Name = "btnReload";
            this.btnReload.Text = "Reload DB";
            this.btnReload.Click += new System.EventHandler(this.btnReload_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lblSettings,
            this.lblState});
            this.statusStrip1.Location = new System.Drawing.Point(0, 640);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(984, 22);
            this.statusStrip1.TabIndex = 2;
            // 
            // lblSettings
            // 
            this.lblSettings.Name = "lblSettings";
            this.lblSettings.Text = "";
            // 
            // lblState
            // 
            this.lblState.Name = "lblState";
            this.lblState.Text = "None";
            // 
            // splitMain
            // 
            this.splitMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitMain.Location = new System.Drawing.Point(0, 25);
            this.splitMain.Name = "splitMain";
            this.splitMain.Panel1.Controls.Add(this.tvCommands);
            this.splitMain.Panel2.Controls.Add(this.splitRight);
            this.splitMain.Size = new System.Drawing.Size(984, 615);
            this.splitMain.SplitterDistance = 260;
            this.splitMain.TabIndex = 1;
            // 
            // tvCommands
            // 
            this.tvCommands.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvCommands.HideSelection = false;
            this.tvCommands.ImageList = this.imgTV;
            this.tvCommands.Location = new System.Drawing.Point(0, 0);
            this.tvCommands.Name = "tvCommands";
            this.tvCommands.Size = new System.Drawing.Size(260, 615);
            this.tvCommands.StateImageList = this.imgState;
            this.tvCommands.TabIndex = 0;
            this.tvCommands.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvCommands_AfterSelect);
            this.tvCommands.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvCommands_NodeMouseDoubleClick);
            // 
            // imgTV
            // 
            // Images in ImgTV order: the enum values are the indexes.
            this.imgTV.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imgTV.ImageSize = new System.Drawing.Size(16, 16);
            this.imgTV.Images.AddRange(new System.Drawing.Image[] {
            global::RDS.Properties.Resources.Data0002,
            global::RDS.Properties.Resources.Data0003,
            global::RDS.Properties.Resources.Data0004,
            global::RDS.Properties.Resources.Data0005,
            global::RDS.Properties.Resources.Data_291,
            global::RDS.Properties.Resources.Data_292,
            global::RDS.Properties.Resources.RDS,
            global::RDS.Properties.Resources.Data_294,
            global::RDS.Properties.Resources.Data_295,
            global::RDS.Properties.Resources.ewidencja,
            global::RDS.Properties.Resources.Data_310,
            global::RDS.Properties.Resources.Data_311,
            global::RDS.Properties.Resources.Data_312,
            global::RDS.Properties.Resources.Data_313,
            global::RDS.Properties.Resources.Data_314});
            // 
            // imgState
            // 
            // 0 = enabled, 1 = disabled (TreeNodeTag.Enabled).
            this.imgState.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imgState.ImageSize = new System.Drawing.Size(16, 16);
            this.imgState.Images.AddRange(new System.Drawing.Image[] {
            global::RDS.Properties.Resources.App16,
            global::RDS.Properties.Resources.Symbols3_3});
            // 
            // splitRight
            // 
            this.splitRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitRight.Location = new System.Drawing.Point(0, 0);
            this.splitRight.Name = "splitRight";
            this.splitRight.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitRight.Panel1.Controls.Add(this.tabCommands);
            this.splitRight.Panel2.Controls.Add(this.splitBottom);
            this.splitRight.Size = new System.Drawing.Size(720, 615);
            this.splitRight.SplitterDistance = 360;
            this.splitRight.TabIndex = 0;
            // 
            // tabCommands
            // 
            this.tabCommands.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabCommands.ImageList = this.imgTV;
            this.tabCommands.Location = new System.Drawing.Point(0, 0);
            this.tabCommands.Name = "tabCommands";
            this.tabCommands.Padding = new System.Drawing.Point(24, 3);
            this.tabCommands.SelectedIndex = 0;
            this.tabCommands.Size = new System.Drawing.Size(720, 360);
            this.tabCommands.TabIndex = 0;
            // 
            // splitBottom
            // 
            this.splitBottom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitBottom.Location = new System.Drawing.Point(0, 0);
            this.splitBottom.Name = "splitBottom";
            this.splitBottom.Panel1.Controls.Add(this.lvSummary);
            this.splitBottom.Panel2.Controls.Add(this.lbLog);
            this.splitBottom.Size = new System.Drawing.Size(720, 251);
            this.splitBottom.SplitterDistance = 380;
            this.splitBottom.TabIndex = 0;
            // 
            // lvSummary
            // 
            this.lvSummary.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colCategory,
            this.colName,
            this.colValue});
            this.lvSummary.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvSummary.FullRowSelect = true;
            this.lvSummary.Location = new System.Drawing.Point(0, 0);
            this.lvSummary.Name = "lvSummary";
            this.lvSummary.Size = new System.Drawing.Size(380, 251);
            this.lvSummary.TabIndex = 0;
            this.lvSummary.View = System.Windows.Forms.View.Details;
            // 
            // colCategory
            // 
            this.colCategory.Text = "Category";
            this.colCategory.Width = 110;
            // 
            // colName
            // 
            this.colName.Text = "Name";
            this.colName.Width = 110;
            // 
            // colValue
            // 
            this.colValue.Text = "Value";
            this.colValue.Width = 150;
            // 
            // lbLog
            // 
            this.lbLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbLog.HorizontalScrollbar = true;
            this.lbLog.IntegralHeight = false;
            this.lbLog.Location = new System.Drawing.Point(0, 0);
            this.lbLog.Name = "lbLog";
            this.lbLog.Size = new System.Drawing.Size(336, 251);
            this.lbLog.TabIndex = 0;
            // 
            // timerRead
            // 
            this.timerRead.Enabled = true;
            this.timerRead.Interval = 50;
            this.timerRead.Tick += new System.EventHandler(this.timerRead_Tick);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(984, 662);
            this.Controls.Add(this.splitMain);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.toolStrip1);
            this.Name = "MainForm";
            this.Text = "RDS";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.splitMain.Panel1.ResumeLayout(false);
            this.splitMain.Panel2.ResumeLayout(false);
            this.splitMain.ResumeLayout(false);
            this.splitRight.Panel1.ResumeLayout(false);
            this.splitRight.Panel2.ResumeLayout(false);
            this.splitRight.ResumeLayout(false);
            this.splitBottom.Panel1.ResumeLayout(false);
            this.splitBottom.Panel2.ResumeLayout(false);
            this.splitBottom.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStrip1;
        internal System.Windows.Forms.ToolStripButton btnConnect;
        internal System.Windows.Forms.ToolStripButton btnDisconnect;
        internal System.Windows.Forms.ToolStripButton btnRun;
        private System.Windows.Forms.ToolStripButton btnReload;
        private System.Windows.Forms.StatusStrip statusStrip1;
        internal System.Windows.Forms.ToolStripStatusLabel lblSettings;
        internal System.Windows.Forms.ToolStripStatusLabel lblState;
        private System.Windows.Forms.SplitContainer splitMain;
        internal System.Windows.Forms.TreeView tvCommands;
        private System.Windows.Forms.ImageList imgTV;
        private System.Windows.Forms.ImageList imgState;
        private System.Windows.Forms.SplitContainer splitRight;
        internal RDS.GUI.MyTabControl tabCommands;
        private System.Windows.Forms.SplitContainer splitBottom;
        internal System.Windows.Forms.ListView lvSummary;
        private System.Windows.Forms.ColumnHeader colCategory;
        private System.Windows.Forms.ColumnHeader colName;
        private System.Windows.Forms.ColumnHeader colValue;
        internal System.Windows.Forms.ListBox lbLog;
        private System.Windows.Forms.Timer timerRead;
    }
}
