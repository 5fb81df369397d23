/*
 * A borderless splash with a title, a progress label and a progress bar, centred on the screen.
 * The loader calls UpdateProgressBar with a percentage, and each call updates the bar and the
 * label and repaints through DialogLayout.RepaintNow. The Shown handler repaints once so the first
 * frame is drawn.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MeterView
{
    /// <summary>
    /// Shown while frmSingle_Load loads the meters. The UI thread pumps no messages meanwhile, so
    /// the form paints itself each time the progress changes.
    /// </summary>
    public class frmSplash : Form
    {
        private ProgressBar progressBar;
        private Label lblProgress;

        public frmSplash()
        {
            Label lblTitle = new Label();
            lblTitle.Text = Properties.Settings.Default.CompanyProgramName;
            lblTitle.Font = new Font(FontFamily.GenericSansSerif, 16F, FontStyle.Bold);
            lblTitle.Location = new Point(20, 20);
            lblTitle.AutoSize = true;
            this.lblProgress = new Label();
            this.lblProgress.Text = "Loading meters...";
            this.lblProgress.Location = new Point(20, 70);
            this.lblProgress.AutoSize = true;
            this.progressBar = new ProgressBar();
            this.progressBar.Location = new Point(20, 95);
            this.progressBar.Size = new Size(320, 20);
            this.Controls.Add(lblTitle);
            this.Controls.Add(this.lblProgress);
            this.Controls.Add(this.progressBar);
            this.ClientSize = new Size(360, 135);
            this.FormBorderStyle = FormBorderStyle.None;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Shown += new EventHandler(this.frmSplash_Shown);
        }

        private void frmSplash_Shown(object sender, EventArgs e)
        {
            // This paints the form as soon as it appears, before any progress call arrives.
            DialogLayout.RepaintNow(this);
        }

        public void UpdateProgressBar(int percent)
        {
            // The ProgressBar keeps its default range of 0 to 100, so percent is used directly. A
            // value outside that range throws ArgumentOutOfRangeException.
            this.progressBar.Value = percent;
            this.lblProgress.Text = "Loading meters... " + percent + "%";
            DialogLayout.RepaintNow(this);
        }
    }
}
