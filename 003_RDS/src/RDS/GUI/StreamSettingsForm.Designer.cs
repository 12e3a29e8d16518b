namespace RDS.GUI
{
    partial class StreamSettingsForm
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
            this.btnCancel = new System.Windows.Forms.Button();
            this.myPanel1 = new Rendatro.Forms.MyPanel();
            this.propGrComm = new System.Windows.Forms.PropertyGrid();
            this.btnOK = new System.Windows.Forms.Button();
            this.myPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Image = global::RDS.Properties.Resources.Symbols3_3;
            this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancel.Location = new System.Drawing.Point(267, 322);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(96, 32);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // myPanel1
            // 
            this.myPanel1.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.myPanel1.Collapsed = false;
            this.myPanel1.Controls.Add(this.propGrComm);
            this.myPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.myPanel1.HeaderColor1 = System.Drawing.Color.FromArgb(89, 135, 214);
            this.myPanel1.HeaderColor2 = System.Drawing.Color.FromArgb(3, 56, 147);
            this.myPanel1.HeaderFont = new System.Drawing.Font("Arial", 10F);
            this.myPanel1.HeaderForeColor = System.Drawing.Color.White;
            this.myPanel1.HeaderText = "Devices connection interface";
            this.myPanel1.HeaderTextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.myPanel1.Icon = null;
            this.myPanel1.IconTransparentColor = System.Drawing.Color.White;
            this.myPanel1.Location = new System.Drawing.Point(0, 0);
            this.myPanel1.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.myPanel1.Name = "myPanel1";
            this.myPanel1.Padding = new System.Windows.Forms.Padding(5, 29, 5, 4);
            this.myPanel1.Size = new System.Drawing.Size(375, 315);
            this.myPanel1.TabIndex = 2;
            // 
            // propGrComm
            // 
            this.propGrComm.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propGrComm.Location = new System.Drawing.Point(5, 29);
            this.propGrComm.Name = "propGrComm";
            this.propGrComm.Size = new System.Drawing.Size(365, 282);
            this.propGrComm.TabIndex = 2;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Image = global::RDS.Properties.Resources.App16;
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOK.Location = new System.Drawing.Point(165, 322);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(96, 32);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "Connect";
            this.btnOK.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // StreamSettingsForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(375, 366);
            this.Controls.Add(this.myPanel1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Name = "StreamSettingsForm";
            this.Text = "Stream parameters";
            this.Load += new System.EventHandler(this.StreamSettingsForm_Load);
            this.myPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private Rendatro.Forms.MyPanel myPanel1;
        private System.Windows.Forms.PropertyGrid propGrComm;
    }
}
