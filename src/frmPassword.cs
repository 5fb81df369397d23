/*
 * Takes the current and new four-digit codes for the frmMeterConfig that opened it. OK runs in a
 * fixed order: check the new code, read the lock state from the meter, unlock with the current
 * code if needed, then lock with the new code and record the locked state. Any failure returns
 * with the dialog still open.
 */
using System;
using System.Windows.Forms;

namespace MeterView
{
    /// <summary>
    /// Changes the meter's lock code: unlocks it with the current code when it is locked, then
    /// locks it with the new one.
    /// </summary>
    public class frmPassword : Form
    {
        private frmMeterConfig owner;
        private TextBox txtCurrent;
        private TextBox txtNew;

        public frmPassword(frmMeterConfig owner)
        {
            this.owner = owner;
            this.txtCurrent = DialogLayout.AddField(this, "Current code", new TextBox(), 0);
            this.txtNew = DialogLayout.AddField(this, "New code", new TextBox(), 1);
            this.txtCurrent.MaxLength = this.txtNew.MaxLength = 4;
            DialogLayout.AddButtons(this, "Change Password", 2, this.btnOk_Click);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // This is the same rule the lock dialog applies. A new code that fails it returns
            // before the meter is queried.
            if (!frmLockMeter.IsValidCode(this.txtNew.Text))
            {
                return;
            }

            string lockCode = string.Empty;
            // CheckLockoutStatus fills lockCode from the meter. If it returns false, the dialog
            // stays open with no further step.
            if (!owner.CheckLockoutStatus(ref lockCode))
            {
                return;
            }
            // A lock code of "0000" skips the unlock step, so txtCurrent is used only when the
            // meter reports another code.
            if (lockCode != "0000")
            {
                if (!owner.UnlockMeter(this.txtCurrent.Text))
                {
                    MessageBox.Show("Incorrect password. Meter is still locked.", "MeterView 3", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                owner.SetUnlocked();
            }

            // Password is set before LockMeter runs and keeps the new code even if locking fails
            // below.
            owner.Password = this.txtNew.Text;
            if (!owner.LockMeter(owner.Password))
            {
                MessageBox.Show("A communication error occurred. The meter is not locked.", "MeterView 3", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // This runs only after LockMeter succeeds. SetLocked also stores Locked as "True" in
            // the meter's configuration.
            owner.SetLocked();
            MessageBox.Show("The lock code was changed.", "MeterView 3", MessageBoxButtons.OK, MessageBoxIcon.Information);
            this.DialogResult = DialogResult.OK;
        }
    }
}
