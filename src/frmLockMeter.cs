using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace MeterView
{
    /// <summary>
    /// Asks for the code that locks the meter; OK puts it into the owner's Password.
    /// </summary>
    public class frmLockMeter : Form
    {
        private frmMeterConfig owner;
        private TextBox txtCode;

        public frmLockMeter(frmMeterConfig owner)
        {
            this.owner = owner;
            this.txtCode = DialogLayout.AddField(this, "New lock code", new TextBox(), 0);
            this.txtCode.MaxLength = 4;
            DialogLayout.AddButtons(this, "Lock Meter", 1, this.btnOk_Click);
        }

        /// <summary>
        /// A lock code is four digits; "0000" is what an unlocked meter reports.
        /// </summary>
        public static bool IsValidCode(string code)
        {
            if (Regex.IsMatch(code, "^[0-9]{4}$") && code != "0000")
            {
                return true;
            }
            MessageBox.Show("The lock code must be four digits other than 0000.", "MeterView 3", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            if (IsValidCode(this.txtCode.Text))
            {
                owner.Password = this.txtCode.Text;
                this.DialogResult = DialogResult.OK;
            }
        }
    }
}
