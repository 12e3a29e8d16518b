/*
 * Carries per-node data for a tree view: the TreeNode it styles, a tab page, a protocol id, a PDF
 * path, a message id, a MessagesLink and a sample application path. Enabled and SetPDF write
 * straight to Node, so Node must be assigned before either is used.
 */
using System.Windows.Forms;
using RDS.Protocols;

namespace RDS.Preview
{
    public class TreeNodeTag
    {

        public TreeNode Node;
        public TabPage TabPage;
        public int IdOpisProtocol;
        public string PlikPDF;
        public int IdMessage = 0;

        public MessagesLink Link;

        public string SampleSubDir;
        public string SampleApp;

        /// <summary>
        /// Set application
        /// </summary>
        /// <param name="sampleSubDir">sample application sub directory</param>
        /// <param name="sampleExeName">sample application to use</param>
        public void SetSample(string sampleSubDir, string sampleExeName)
        {
            SampleSubDir = sampleSubDir;
            // The sub directory and exe name are joined with a backslash, so "Samples" and
            // "demo.exe" give "Samples\demo.exe".
            SampleApp = SampleSubDir + "\\" + sampleExeName;
        }

        private bool _Enabled = true;
        /// <summary>
        /// Setting this also checks or unchecks the node and swaps its state image (0 enabled, 1
        /// disabled) and text colour. The getter reads only the stored flag.
        /// </summary>
        public bool Enabled
        {
            get { return _Enabled; }
            set
            {
                _Enabled = value;
                Node.Checked = value;
                if (value)
                {
                    Node.StateImageIndex = 0;
                    Node.ForeColor = System.Drawing.Color.Black;
                }
                else
                {
                    Node.StateImageIndex = 1;
                    Node.ForeColor = System.Drawing.Color.Gray;
                }
            }
        }

        internal void SetPDF(int idProtocol , string plik = null)
        {
            PlikPDF = plik;
            IdOpisProtocol = idProtocol;
            // An id of 0 still stores both values but leaves the node colour alone. Any other id
            // turns the node dark red.
            if (idProtocol == 0)
            {
                return;
            }
            Node.ForeColor = System.Drawing.Color.DarkRed;
        }
    }
}
