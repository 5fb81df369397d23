using System;
using System.Drawing;
using System.Windows.Forms;

namespace MeterView
{
    /// <summary>
    /// The modeless progress of a read from or write to the meter. The UI thread waits on the
    /// serial line between updates, so the form paints itself each time. The user may close it;
    /// later updates then go nowhere.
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
            this.Shown += (s, e) => DialogLayout.RepaintNow(this);
        }

        public void SetLabelText(int percent)
        {
            if (this.IsDisposed)
            {
                return;
            }
            this.progressBar.Value = Math.Max(0, Math.Min(100, percent));
            this.lblPercent.Text = percent + "%";
            DialogLayout.RepaintNow(this);
        }
    }
}
