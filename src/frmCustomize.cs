/*
 * Loads the selected meter's UISettings into text boxes, check boxes and colour combo boxes, and
 * writes them back as strings on OK. The tag and units are applied to frmSingle at once. For each
 * relay, only the caption and colour of its current state are pushed to the display. The meter's
 * whole configuration is then saved.
 */
using System;
using System.Windows.Forms;

namespace MeterView
{
    /// <summary>
    /// Edits the selected meter's display settings: its tag, its engineering units, and its relay
    /// captions and colours. They are shown at once and stored in the meter's configuration.
    /// </summary>
    public class frmCustomize : Form
    {
        /// <summary>
        /// These are the colour names offered in each relay combo box. The combo boxes accept typed
        /// text, so a stored or typed name outside this list is kept as it is.
        /// </summary>
        private static readonly string[] colorNames = { "Red", "Lime", "Yellow", "Orange", "Blue", "Gray", "White" };
        private frmSingle parent;
        private TextBox txtTag;
        private CheckBox chkShowTag;
        private TextBox txtEngUnits;
        private CheckBox chkShowUnits;
        /// <summary>
        /// Indexes 0 to 3 stand for Relay1On, Relay1Off, Relay2On and Relay2Off. This is the same
        /// order as the names array in the constructor and the writes in btnOk_Click.
        /// </summary>
        private TextBox[] txtCaptions = new TextBox[4];
        private ComboBox[] cbColors = new ComboBox[4];

        public frmCustomize(frmSingle parent)
        {
            this.parent = parent;
            int id = parent.GetCurrentMeterId();
            UISettings ui = parent.configArray[id].UISettings;
            this.txtTag = DialogLayout.AddField(this, "Tag", new TextBox(), 0);
            this.txtTag.Text = ui.Tag;
            this.chkShowTag = DialogLayout.AddField(this, "Show tag", new CheckBox(), 1);
            // Flags are stored as strings. Only the exact text "True" checks the box, and
            // btnOk_Click writes back bool.ToString(), which gives "True" or "False".
            this.chkShowTag.Checked = ui.ShowTag == "True";
            this.txtEngUnits = DialogLayout.AddField(this, "Engineering units", new TextBox(), 2);
            this.txtEngUnits.Text = ui.DisplayUnits;
            this.chkShowUnits = DialogLayout.AddField(this, "Show units", new CheckBox(), 3);
            this.chkShowUnits.Checked = ui.ShowDisplayUnits == "True";
            string[] names = { "Relay1On", "Relay1Off", "Relay2On", "Relay2Off" };
            string[] captions = { "Relay 1 on", "Relay 1 off", "Relay 2 on", "Relay 2 off" };
            // Each relay state takes two rows, caption then colour: state i uses rows 4+2i and
            // 5+2i. State 3 therefore ends at row 11, and the buttons go at row 12.
            for (int i = 0; i < 4; i++)
            {
                this.txtCaptions[i] = DialogLayout.AddField(this, captions[i] + " caption", new TextBox(), 4 + i * 2);
                // The indexer key is built from the state name, so "Relay2Off" plus "Tag" gives
                // "Relay2OffTag". That matches the property that btnOk_Click writes back.
                this.txtCaptions[i].Text = ui[names[i] + "Tag"];
                this.cbColors[i] = DialogLayout.AddField(this, captions[i] + " colour", new ComboBox(), 5 + i * 2);
                this.cbColors[i].Items.AddRange(colorNames);
                this.cbColors[i].Text = ui[names[i] + "Color"];
            }
            DialogLayout.AddButtons(this, "Customize - Meter #" + id.ToString("00"), 12, this.btnOk_Click);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            int id = parent.GetCurrentMeterId();
            UISettings ui = parent.configArray[id].UISettings;
            ui.Tag = this.txtTag.Text;
            ui.ShowTag = this.chkShowTag.Checked.ToString();
            ui.DisplayUnits = this.txtEngUnits.Text;
            ui.ShowDisplayUnits = this.chkShowUnits.Checked.ToString();
            ui.Relay1OnTag = this.txtCaptions[0].Text;
            ui.Relay1OffTag = this.txtCaptions[1].Text;
            ui.Relay2OnTag = this.txtCaptions[2].Text;
            ui.Relay2OffTag = this.txtCaptions[3].Text;
            ui.Relay1OnColor = this.cbColors[0].Text;
            ui.Relay1OffColor = this.cbColors[1].Text;
            ui.Relay2OnColor = this.cbColors[2].Text;
            ui.Relay2OffColor = this.cbColors[3].Text;

            // The checkbox state, not the stored string, decides whether the tag and units are
            // shown.
            parent.ShowTag(id, this.chkShowTag.Checked, ui.Tag);
            parent.ShowDisplayUnits(id, this.chkShowUnits.Checked, ui.DisplayUnits);
            // The relay buttons show the caption and colour of the state they are in now ("0" is on).
            if (parent.meterList[id].Relay1Status == "0")
            {
                parent.SetRelay1OnTag(id, ui.Relay1OnTag);
                parent.SetRelay1OnColor(id, ui.Relay1OnColor);
            }
            else
            {
                parent.SetRelay1OffTag(id, ui.Relay1OffTag);
                parent.SetRelay1OffColor(id, ui.Relay1OffColor);
            }
            if (parent.meterList[id].Relay2Status == "0")
            {
                parent.SetRelay2OnTag(id, ui.Relay2OnTag);
                parent.SetRelay2OnColor(id, ui.Relay2OnColor);
            }
            else
            {
                parent.SetRelay2OffTag(id, ui.Relay2OffTag);
                parent.SetRelay2OffColor(id, ui.Relay2OffColor);
            }
            // The meter's full configuration is saved under its "MeterNN" key after the display is
            // updated, for example "Meter07" for id 7.
            MVHelper.UpdateConfig("Meter" + id.ToString("00"), parent.configArray[id]);
            // Setting DialogResult closes the dialog and reports OK to the caller.
            this.DialogResult = DialogResult.OK;
        }
    }
}
