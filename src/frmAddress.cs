/*
 * Dialog that edits the address of the meter selected in frmSingle. On OK it checks the input,
 * then writes the new address to the meter object, the id-to-address map, the in-memory
 * configuration and the stored configuration. It then updates the status strip and logs the
 * change.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace MeterView
{
    /// <summary>
    /// Changes the selected meter's two-digit address everywhere the program keeps it.
    /// </summary>
    public class frmAddress : Form
    {
        private frmSingle parent;
        private TextBox txtAddress;

        public frmAddress(frmSingle parent)
        {
            this.parent = parent;
            this.txtAddress = DialogLayout.AddField(this, "Meter address", new TextBox(), 0);
            this.txtAddress.MaxLength = 2;
            this.txtAddress.Text = parent.GetCurrentMeter().Address;
            DialogLayout.AddButtons(this, "Change Address - Meter #" + parent.GetCurrentMeterId().ToString("00"), 1, this.btnOk_Click);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            string address = this.txtAddress.Text.Trim();
            int id = parent.GetCurrentMeterId();
            // The anchored pattern accepts exactly two ASCII digits after trimming. MaxLength 2
            // alone would let "7" through, and input like that leaves the dialog open here.
            if (!Regex.IsMatch(address, "^[0-9]{2}$"))
            {
                MessageBox.Show("The address must be two digits, 00 to 99.", "MeterView 3", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Meter 3 gives the key "Meter03", which serves both the map and the stored
            // configuration.
            string key = "Meter" + id.ToString("00");
            parent.meterList[id].Address = address;
            parent.IdToAddressMap[key] = address;
            parent.configArray[id].MeterAddress = address;
            MVHelper.UpdateConfig(key, "MeterAddress", address);
            parent.UpdateStatusStripAddress(address);
            parent.MVLogWriter.LogEvent("Meter " + id.ToString("00") + " address changed to " + address, false);
            // Setting DialogResult closes the modal dialog. The early return above leaves it at
            // None, so the dialog stays open.
            this.DialogResult = DialogResult.OK;
        }
    }
}
