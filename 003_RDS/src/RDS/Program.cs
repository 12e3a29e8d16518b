/*
 * Starts the application: before any form exists it replaces the settings connection string with
 * RDS.db, then enables visual styles and runs MainForm.
 */
using System;
using System.Windows.Forms;

namespace RDS
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
			RDS.Properties.Settings.Default.SetRDSConnectionString(@"data source=RDS.db");

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
         
            Application.Run(new GUI.MainForm());
        }
    }
}
