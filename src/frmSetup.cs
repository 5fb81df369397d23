using System;
using System.Windows.Forms;

namespace MeterView
{
    /// <summary>
    /// First-run setup: how many meters the main window shows. OK stores the count and marks the
    /// program configured.
    /// </summary>
    public class frmSetup : Form
    {
        private ComboBox cbMeterCount;

        public frmSetup()
        {
            this.cbMeterCount = new ComboBox();
            this.cbMeterCount.DropDownStyle = ComboBoxStyle.DropDownList;
            // The only layouts frmSingle draws: DrawOneMeterPage, DrawTenMeterPage, DrawTenPageForm.
            this.cbMeterCount.Items.AddRange(new object[] { "1", "10", "100" });
            this.cbMeterCount.SelectedIndex = 0;
            DialogLayout.AddField(this, "Number of meters", this.cbMeterCount, 0);
            DialogLayout.AddButtons(this, "MeterView Setup", 1, this.btnOk_Click);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            Properties.Settings.Default.TotalMeters = Convert.ToInt32(this.cbMeterCount.SelectedItem);
            // Meter 0 is always enabled; any earlier list may name meters the new count lacks.
            Properties.Settings.Default.ActiveMeters = "0";
            Properties.Settings.Default.Configured = true;
            Properties.Settings.Default.Save();
            this.DialogResult = DialogResult.OK;
        }
    }
}
