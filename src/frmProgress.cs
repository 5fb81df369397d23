using System;
using System.Drawing;
using System.Windows.Forms;

namespace MeterView
{
    /// <summary>
    /// The modeless progress of a read from or write to the meter. The UI thread waits on the
    /// serial line between updates, so the form paints itself each time.
    /// </summary>
    public class frmProgress : Form
    {
        private ProgressBar progressBar;
        private Label lblPercent;

        public frmProgress(frmSingle parent)
        {
            this.Owner = parent;
            this.lblPercent = new Label();
            this.lblPercent.Text = "0%";
            this.lblPercent.Location = new Point(12, 12);
            this.lblPercent.AutoSize = true;
            this.progressBar = new ProgressBar();
            this.progressBar.Location = new Point(12, 36);
            this.progressBar.Size = new Size(300, 20);
            this.Controls.Add(this.lblPercent);
            this.Controls.Add(this.progressBar);
            this.ClientSize = new Size(324, 70);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Progress";
            this.Shown += new EventHandler(this.frmProgress_Shown);
        }

        private void frmProgress_Shown(object sender, EventArgs e)
        {
            DialogLayout.RepaintNow(this);
        }

        public void SetLabelText(int percent)
        {
            this.progressBar.Value = percent;
            this.lblPercent.Text = percent + "%";
            DialogLayout.RepaintNow(this);
        }

        /// <summary>
        /// Removes the window. Mono ignores a Close of this modeless window while the
        /// configuration dialog is shown modal, so it is disposed instead.
        /// </summary>
        public new void Close()
        {
            this.Dispose();
        }
    }
}
