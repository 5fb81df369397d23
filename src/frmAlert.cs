/*
 * Builds a fixed-size alert box by hand from a message label and an OK button that closes it. The
 * constructor leaves the label empty, and its text is set only through setDisplayMessage.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MeterView
{
    /// <summary>
    /// The relay alert that SetRelay1Status and SetRelay2Status show, modeless, when a relay
    /// changes.
    /// </summary>
    public class frmAlert : Form
    {
        private Label lblMessage;

        public frmAlert(frmSingle parent)
        {
            // An owned form stays above its owner and is minimised and closed with it.
            this.Owner = parent;
            this.lblMessage = new Label();
            this.lblMessage.Location = new Point(12, 12);
            this.lblMessage.Size = new Size(360, 60);
            Button btnOk = new Button();
            btnOk.Text = "OK";
            btnOk.Location = new Point(150, 80);
            btnOk.Click += new EventHandler(this.btnOk_Click);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(btnOk);
            // AcceptButton lets Enter press OK, which closes the alert.
            this.AcceptButton = btnOk;
            this.ClientSize = new Size(384, 116);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Relay/Alarm Alert";
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        public void setDisplayMessage(string message)
        {
            this.lblMessage.Text = message;
        }
    }
}
