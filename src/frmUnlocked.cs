/*
 * A notice titled "Unlock Meter" with one label and the standard dialog buttons. It gets no OK
 * handler, so it only informs.
 */
using System.Windows.Forms;

namespace MeterView
{
    /// <summary>
    /// Tells that the meter is not locked.
    /// </summary>
    public class frmUnlocked : Form
    {
        public frmUnlocked(frmMeterConfig owner)
        {
            Label lblInfo = new Label();
            lblInfo.Text = "The meter is not locked.";
            lblInfo.Location = new System.Drawing.Point(12, 15);
            lblInfo.AutoSize = true;
            this.Controls.Add(lblInfo);
            DialogLayout.AddButtons(this, "Unlock Meter", 1, null);
        }
    }
}
