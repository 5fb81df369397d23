using System;
using System.Windows.Forms;

namespace MeterView
{
    /// <summary>
    /// Asks for the meter's lock code. After Cancel, Password is empty, so it matches no code.
    /// </summary>
    public class frmUnlock : Form
    {
        private TextBox txtCode;

        public string Password { get; private set; }

        public frmUnlock(frmMeterConfig owner)
        {
            this.Password = string.Empty;
            this.txtCode = DialogLayout.AddField(this, "Lock code", new TextBox(), 0);
            this.txtCode.MaxLength = 4;
            this.txtCode.UseSystemPasswordChar = true;
            DialogLayout.AddButtons(this, "Unlock Meter", 1, this.btnOk_Click);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            this.Password = this.txtCode.Text;
            this.DialogResult = DialogResult.OK;
        }
    }
}
