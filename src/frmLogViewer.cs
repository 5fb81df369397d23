/*
 * Opens a read-only, fill-docked, unwrapped text view of eventlog.dat. The file lives in the Logs
 * folder under the company name in the local application data folder. The logger is flushed before
 * the file is read.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace MeterView
{
    /// <summary>
    /// Shows the event log that MVLogger writes, recent events included.
    /// </summary>
    public class frmLogViewer : Form
    {
        private TextBox txtLog;

        public frmLogViewer(frmSingle parent)
        {
            this.txtLog = new TextBox();
            this.txtLog.Multiline = true;
            this.txtLog.ReadOnly = true;
            this.txtLog.ScrollBars = ScrollBars.Both;
            this.txtLog.WordWrap = false;
            this.txtLog.Dock = DockStyle.Fill;
            this.Controls.Add(this.txtLog);
            this.ClientSize = new System.Drawing.Size(640, 400);
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Event Log";

            // Without this flush, the newest events may not be on disk yet when the file is read.
            parent.MVLogWriter.FlushLog();
            string logFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                Properties.Settings.Default.CompanyName, "Logs", "eventlog.dat");
            this.txtLog.Text = File.ReadAllText(logFile);
            // Puts the caret after the last character with an empty selection.
            this.txtLog.Select(this.txtLog.TextLength, 0);
        }
    }
}
