/*
 * Bundles an integer ID_DB with a MessagesLink as two public fields.
 */
using System.Data.SQLite;
using System.Windows.Forms;
using Rendatro.Data;
using RDS.Protocols;

namespace RDS
{
    public class CmdItem
    {
        public int ID_DB;
        public MessagesLink Link;
    }
}
