/*
 * Builds the About box from the application settings and the running assembly's version, with each
 * value on its own line of a single label.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace MeterView
{
    public class frmAbout : Form
    {
        public frmAbout()
        {
            Properties.Settings settings = Properties.Settings.Default;
            // The array order is the display order. The version line is read from the executing
            // assembly, so it follows the built binary rather than a setting.
            string[] lines = {
                settings.CompanyProgramName,
                "Version " + Assembly.GetExecutingAssembly().GetName().Version,
                settings.CompanyName, settings.CompanyAddress, settings.CompanyPhoneNumber, settings.CompanyWebPage };
            Label lblInfo = new Label();
            lblInfo.Text = string.Join(Environment.NewLine, lines);
            lblInfo.Location = new System.Drawing.Point(12, 12);
            lblInfo.Size = new System.Drawing.Size(320, 110);
            this.Controls.Add(lblInfo);
            DialogLayout.AddButtons(this, "About " + settings.CompanyProgramName, 4, null);
        }
    }
}
