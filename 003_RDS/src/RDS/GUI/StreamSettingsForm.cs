/*
 * Edits a communication-settings string in a dialog. On load, the string is handed to a
 * ManagedStreamBuilder, which a property grid shows for editing. The Connect button stores the
 * builder's settings before closing. So GetSettings returns the edited string after Connect and
 * the original one after Cancel.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Rendatro.Streams;
using Rendatro.Forms;

namespace RDS.GUI
{
    public partial class StreamSettingsForm : Form
    {
        String communicationSettings = String.Empty;
        ManagedStreamBuilder msb;

        public StreamSettingsForm(String communicationSettings)
        {
            this.communicationSettings = communicationSettings;
            InitializeComponent();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // msb exists only once the Load handler has run, so this relies on the form having
            // been shown first.
            communicationSettings = msb.GetSettings();
            Close();
        }

        private void StreamSettingsForm_Load(object sender, EventArgs e)
        {
            msb = new ManagedStreamBuilder();
            msb.SetSettings(communicationSettings);
            propGrComm.SelectedObject = msb;
            propGrComm.ExpandAllGridItems();
            // Mono's grid ignores RefreshProperties.All on Provider and would draw the old settings'
            // rows against the new object: select the builder again when Provider changes.
            TypeDescriptor.GetProperties(msb)["Provider"].AddValueChanged(msb, (s, a) =>
            {
                propGrComm.SelectedObject = null;
                propGrComm.SelectedObject = msb;
                propGrComm.ExpandAllGridItems();
            });
        }

        public String GetSettings()
        {
            return this.communicationSettings;
        }
                
    }
}
