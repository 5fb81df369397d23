/*
 * Backs a meter configuration dialog that moves one meter's settings between several places: the
 * form's controls, the per-meter configuration store, .pdc files holding JSON, an exported HTML
 * page and a printable HTML report. It also sends calibration constants to the meter. File loads
 * and HTML imports change only the controls, while the save handler serializes what
 * SyncConfigSettingsToFormControls returns. Printing writes the report to a fixed temp file that a
 * hidden WebBrowser loads, after which PrintDocument prints and deletes it. Restoring asks for
 * confirmation, lets the user pick a file, checks the lock status and any password, then uploads
 * the gain, offset and lblCJr labels one at a time before UploadSettings.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Web.UI;

namespace MeterView
{
    public partial class frmMeterConfig : Form
    {
        private int TotalQueries { get; set; }
        private double PercentDone { get; set; }
        /// <summary>
        /// The restore handler reads this right after CheckLockoutStatus succeeds. Any value other
        /// than "0000" makes it ask for a password, and a failed unlock stops the restore before
        /// anything is uploaded.
        /// </summary>
        private string LockoutCode { get; set; }
        /// <summary>
        /// Path of the temporary print report. WriteConfigSettings sets it to a fixed name in the
        /// user's temp folder, the print handler points the hidden browser at it, and PrintDocument
        /// deletes the file, so each print overwrites the previous report.
        /// </summary>
        private string ConfigFileName { get; set; }
        private FileStream cfgFileStream;
        private frmProgress frmProgress;
        /// <summary>
        /// Index i holds the label numbered i+1, so ImportFromHTML puts marker GAIN0 into lblGain1
        /// and GAIN9 into lblGain10. The gain and offset arrays hold ten labels each and
        /// lblCJrValues four, matching the loop bounds there.
        /// </summary>
        private Label[] lblGainValues;
        private Label[] lblOffsetValues;
        private Label[] lblCJrValues;

        // Row captions of the calibration table, in the order of lblGain1..lblGain9.
        private readonly string[] strCalConstantArrayVals = { "4 to 20 mA", "0 to 10 V", "Test", "Type J", "Type K", "Type T", "Type E", "100 Ohm Pt RTD (385)", "100 Ohm Pt RTD (392)" };

        /// <summary>
        /// The program's version and the meter's firmware version, as the exported report prints
        /// them.
        /// </summary>
        private class VersionInfo
        {
            public int Major;
            public int Minor;
            public int Revision;
            public string FirmwareRevision;
        }

        /// <summary>
        /// Built fresh on every read: Major, Minor and Revision come from the running assembly's
        /// version, and FirmwareRevision from whatever txtFirmwareRev shows at that moment.
        /// </summary>
        private VersionInfo Version
        {
            get
            {
                System.Version assemblyVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                return new VersionInfo { Major = assemblyVersion.Major, Minor = assemblyVersion.Minor, Revision = assemblyVersion.Revision, FirmwareRevision = txtFirmwareRev.Text };
            }
        }

        /// <summary>
        /// Builds the dialog only: the meter's settings are filled in later by
        /// SyncFormControlsToConfigSettings, since this runs inside frmSingle's constructor.
        /// </summary>
        public frmMeterConfig(frmSingle parent)
        {
            InitializeComponent();
            FormParent = parent;
            MVLogWriter = MVLogger.Instance;
            // The arrays are filled after InitializeComponent because they copy the designer's
            // label references; built earlier they would hold nulls and ImportFromHTML would fail
            // on them.
            lblGainValues = new Label[] { lblGain1, lblGain2, lblGain3, lblGain4, lblGain5, lblGain6, lblGain7, lblGain8, lblGain9, lblGain10 };
            lblOffsetValues = new Label[] { lblOffset1, lblOffset2, lblOffset3, lblOffset4, lblOffset5, lblOffset6, lblOffset7, lblOffset8, lblOffset9, lblOffset10 };
            lblCJrValues = new Label[] { lblCJr1, lblCJr2, lblCJr3, lblCJr4 };
        }

        /// <summary>
        /// Enables or disables every control whose handler talks to the meter.
        /// </summary>
        public void EnableReadWriteButtons(bool enable)
        {
            btnReadMeter.Enabled = btnWriteToMeter.Enabled = picImageLock.Enabled = enable;
            restoreMeterToolStripMenuItem.Enabled = lockMeterToolStripMenuItem.Enabled = enable;
            unlockMeterToolStripMenuItem.Enabled = changePasswordToolStripMenuItem.Enabled = enable;
        }

        /// <summary>
        /// Lets the user pick one .pdc file and hands it to LoadConfigFromFile; cancelling the
        /// dialog changes nothing.
        /// </summary>
        private void loadConfigurationCtrlToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Filter, index, multiselect and file name are reset on each use because
            // openFileDialog1 is shared with the HTML import and the restore handler, which set
            // their own values.
            openFileDialog1.Filter = Properties.Settings.Default.CompanyModelName + " Config File (*.pdc)|*.pdc";
            openFileDialog1.FilterIndex = 1;
            openFileDialog1.Multiselect = false;
            openFileDialog1.FileName = "";
            DialogResult openFileResult = openFileDialog1.ShowDialog();
            if (openFileResult == DialogResult.OK)
            {
                // The bool result is not read here, since LoadConfigFromFile already shows its own
                // warning for a file it cannot use.
                LoadConfigFromFile(openFileDialog1.FileName);
            }
        }

        /// <summary>
        /// Writes the JSON of the settings returned by SyncConfigSettingsToFormControls(-1, false)
        /// to a user-chosen .pdc file, the same form LoadConfigFromFile parses back. It then
        /// reports the path in the status bar and the event log.
        /// </summary>
        private void saveConfigurationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            saveFileDialog1.Filter = Properties.Settings.Default.CompanyModelName + " Config File (*.pdc)|*.pdc";
            saveFileDialog1.FileName = "";
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // A configuration file holds the same JSON as the meter's stored configuration,
                // which is left as it was: only a write to the meter stores the new one.
                File.WriteAllText(saveFileDialog1.FileName, SyncConfigSettingsToFormControls(-1, false).ToJSON());
                toolStripStatusLabel1.Text = "Configuration saved to " + saveFileDialog1.FileName;
                MVLogWriter.LogEvent("Configuration saved to " + saveFileDialog1.FileName, false);
            }
        }

        /// <summary>
        /// Fills the form from a configuration file written by Save configuration. The meter's
        /// stored configuration is left as it was: only a write to the meter stores the new one.
        /// </summary>
        public bool LoadConfigFromFile(string path)
        {
            ConfigSettings loaded = null;
            // Any failure to read or parse, such as a missing file or malformed JSON, is logged
            // and leaves loaded null. It then ends in the same warning as a file that parses but
            // lacks InputType or UISettings: the caller gets false and the form is untouched.
            try
            {
                loaded = MVHelper.FromJSON<ConfigSettings>(File.ReadAllText(path));
            }
            catch (Exception ex)
            {
                MVLogWriter.LogEvent("Exception caught in LoadConfigFromFile: " + ex.Message, false);
            }
            if (loaded == null || loaded.InputType == null || loaded.UISettings == null)
            {
                MessageBox.Show(path + " is not a configuration file.", "MeterView 3", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // The store key is "Meter" plus the id padded to two digits, so meter 3 uses "Meter03"
            // and meter 12 uses "Meter12".
            int id = FormParent.GetCurrentMeterId();
            string key = "Meter" + id.ToString("00");
            ConfigSettings stored = MVHelper.GetConfigSettings(key);
            // The order matters: the file's settings are written under the key just before the
            // form is synced, and the previously stored settings are written back right after.
            // This way the file's values reach the controls but not the store; skipping the
            // write-back would leave the file's settings stored for this meter.
            MVHelper.WriteConfig(key, loaded);
            SyncFormControlsToConfigSettings(-1, FormParent.GetRelayVisibleStatus(id));
            MVHelper.WriteConfig(key, stored);
            // The parent's configArray entry for this meter is pointed at the stored object as
            // well, so its in-memory copy agrees with what was written back.
            FormParent.configArray[id] = stored;
            toolStripStatusLabel1.Text = "Source of configuration: File " + path;
            return true;
        }

        /// <summary>
        /// The value ExportToHTML wrote between the marker pair &lt;tag&gt;...&lt;tagEND&gt;, or null when
        /// the page has no such pair. Where a marker stands twice, the last one counts.
        /// </summary>
        private static string HtmlMarkerValue(string html, string tag)
        {
            // Example: for tag "DP" in "...<DP>2<DPEND>...", start finds "<DP>", adding tag.Length
            // + 2 = 4 skips that marker's four characters, and the substring up to "<DPEND>" is
            // "2". "<DPEND>" never matches "<DP>" because the closing bracket must follow the tag
            // directly.
            int start = html.LastIndexOf("<" + tag + ">");
            int end = html.LastIndexOf("<" + tag + "END>");
            // A missing opening marker gives start -1, and a missing closing marker gives end -1,
            // which is below any found start. Either way the result is null, as it is when the
            // last closing marker comes before the last opening one.
            if (start < 0 || end < start)
            {
                return null;
            }
            start += tag.Length + 2;
            return html.Substring(start, end - start);
        }

        /// <summary>
        /// Reads a page written by Export to HTML back into the controls it was written from.
        /// </summary>
        private void ImportFromHTML()
        {
            openFileDialog1.Filter = "HTML Files (*.htm;*.html)|*.htm;*.html";
            openFileDialog1.FileName = "";
            // Cancelling the dialog leaves every control as it was.
            if (openFileDialog1.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            string html = File.ReadAllText(openFileDialog1.FileName);
            // A page without an INPUTYPE marker is rejected before any control changes.
            if (HtmlMarkerValue(html, "INPUTYPE") == null)
            {
                MessageBox.Show(openFileDialog1.FileName + " is not an exported configuration.", "MeterView 3", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The input type comes first, since its handler refills the sensors and resets the
            // decimal point, and the decimal point before the values that it reformats.
            // The sensor cell reads "Type T, 0.1 deg" for the item "Type T (0.1°)", and
            // "100 ohm RTD, 385" for the item "100 Ohm Pt RTD (385)".
            string sensor = HtmlMarkerValue(html, "TS");
            // Worked case: "100 ohm RTD, 392" has the 13-character prefix "100 ohm RTD, ", so
            // Substring(13) is "392" and the item becomes "100 Ohm Pt RTD (392)". A missing TS
            // marker stays null and is skipped in the loop below.
            if (sensor == "Type T, 0.1 deg")
                sensor = "Type T (0.1°)";
            else if (sensor != null && sensor.StartsWith("100 ohm RTD, "))
                sensor = "100 Ohm Pt RTD (" + sensor.Substring(13) + ")";
            // tags and targets are parallel: entry i of one goes with entry i of the other, and
            // both hold 34 entries. Their order is the order the controls are set in, so an
            // insertion in one array must be matched at the same position in the other.
            string[] tags = {
                "INPUTYPE", "TS", "DP", "FUNCTIONTYPE",
                "INPUT0", "DISPLAY0", "INPUT1", "DISPLAY1",
                "INPUT2", "DISPLAY2", "INPUT3", "DISPLAY3",
                "RELAYMODE1", "RELAYMODE2", "RELAYSET1", "RELAYSET2",
                "RELAYRESET1", "RELAYRESET2", "RELAYON1", "RELAYON2",
                "RELAYOFF1", "RELAYOFF2", "ADJUST", "FILTER",
                "BYPASS", "TTD", "CUTOFF", "DISPLAYDIMMING",
                "OUTPUTOPTION", "DACDISPLAY1", "DACOUTPUT1",
                "DACDISPLAY2", "DACOUTPUT2", "SENSORBREAK" };
            System.Windows.Forms.Control[] targets = {
                cbInputType, cbTempSensor, cbDecimal, cbFunctionType,
                txtScalingCurrentInput1, txtScalingCurrentDisplay1, txtScalingCurrentInput2, txtScalingCurrentDisplay2,
                txtScalingVoltageInput1, txtScalingVoltageDisplay1, txtScalingVoltageInput2, txtScalingVoltageDisplay2,
                cbRA1Mode, cbRA2Mode, txtRA1SetPoint, txtRA2SetPoint,
                txtRA1Reset, txtRA2Reset, txtRA1Delay, txtRA2Delay,
                txtRA1OffDelay, txtRA2OffDelay, txtAdjust, txtFilter,
                txtBypass, txtTransDelay, txtCutoff, cbIntensity,
                txtAnalogOutput, txtAnalogOutDisplay1, txtAnalogOutOutput1,
                txtAnalogOutDisplay2, txtAnalogOutOutput2, txtSensorBreak };
            for (int i = 0; i < tags.Length; i++)
            {
                string value = tags[i] == "TS" ? sensor : HtmlMarkerValue(html, tags[i]);
                ComboBox combo = targets[i] as ComboBox;
                // A marker the page lacks leaves its control unchanged rather than clearing it.
                if (value == null)
                    continue;
                // Combo boxes are set through SelectedItem, so the cell text has to name a list
                // item exactly as it stands in the list. Text boxes take the text as is, with no
                // numeric check.
                if (combo != null)
                    combo.SelectedItem = value;
                else
                    targets[i].Text = value;
            }
            // Only the exact text "degrees C" selects index 1; anything else, including a missing
            // FC marker, selects index 0.
            cbTemperature.SelectedIndex = HtmlMarkerValue(html, "FC") == "degrees C" ? 1 : 0;
            // These checks are set on every import: a missing or different marker clears them,
            // unlike the controls in the loop above, which keep their value.
            cbFailSafe1.Checked = HtmlMarkerValue(html, "RELAYSAFE1") == "On";
            cbFailSafe2.Checked = HtmlMarkerValue(html, "RELAYSAFE2") == "On";
            cbRS422.Checked = HtmlMarkerValue(html, "RS422") == "True";
            // Each label falls back to its current text when its GAIN, OFFSET or CJCREF marker is
            // absent, so a page with fewer rows leaves the remaining labels alone.
            for (int i = 0; i < 10; i++)
            {
                lblGainValues[i].Text = HtmlMarkerValue(html, "GAIN" + i) ?? lblGainValues[i].Text;
                lblOffsetValues[i].Text = HtmlMarkerValue(html, "OFFSET" + i) ?? lblOffsetValues[i].Text;
            }
            for (int i = 0; i < 4; i++)
            {
                lblCJrValues[i].Text = HtmlMarkerValue(html, "CJCREF" + i) ?? lblCJrValues[i].Text;
            }
            // The status bar names the HTML file as the source, in the same wording
            // LoadConfigFromFile uses for .pdc files.
            toolStripStatusLabel1.Text = "Source of configuration: File " + openFileDialog1.FileName;
        }

        /// <summary>
        /// Any exception from ExportToHTML is logged and shown in a message box, not rethrown, so a
        /// failed export leaves the dialog open and usable.
        /// </summary>
        private void exportToHTMLCtrlEToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                this.ExportToHTML();
            }
            catch(Exception ex)
            {
                string message = string.Format("Exception in ExportToHTML: {0}", ex.Message);
                MVLogWriter.LogEvent(message);
                MessageBox.Show(message, "MeterView 3", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Same handling for the import: an exception from reading the file or setting a control is
        /// logged and shown. Controls set before the failure keep their new values.
        /// </summary>
        private void importFromHTMLCtrlIToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                this.ImportFromHTML();
            }
            catch (Exception ex)
            {
                string message = string.Format("Exception in ImportToHTML: {0}", ex.Message);
                MVLogWriter.LogEvent(message);
                MessageBox.Show(message, "MeterView 3", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Writes a two-column HTML report of the current meter's stored settings to ConfigFileName
        /// for printing. The settings come from the store under the "MeterNN" key rather than from
        /// the form's controls, so values typed into the form but not yet stored do not appear. The
        /// left cell lists input, function type, scaling, both relays and the delay response
        /// values; the right cell lists address, output option, analog output and the calibration
        /// constants.
        /// </summary>
        private void WriteConfigSettings()
        {
            string firmwareVersion = "3.03";
            string firmwareBuild = "0010";
            config = MVHelper.GetConfigSettings("Meter" + this.FormParent.GetCurrentMeterId().ToString("00"));
            // The report always has the same name in the temp folder, so the StreamWriter below
            // overwrites the report left by an earlier print.
            this.ConfigFileName = Path.GetTempPath() + "ConfigFileName.html";
            TextWriter w = new StreamWriter(this.ConfigFileName);
            HtmlTextWriter writer = new HtmlTextWriter(w);
            try
            {
                PdcMeter meter = this.FormParent.GetCurrentMeter();
                // The address printed is that of the meter object the parent reports as current,
                // set on the loaded settings object just before the report is written.
                config.MeterAddress = meter.Address;

                // The header line prints config.FirmwareVersion as the version and the
                // FirmwareRevision application setting as the build.
                firmwareVersion = config.FirmwareVersion;
                firmwareBuild = Properties.Settings.Default.FirmwareRevision;

                writer.WriteLine("<!DOCTYPE html><html><body>");
                writer.WriteLine("<table width=\"100%\" border=\"0px\">");
                writer.WriteLine("<tr><td align=\"left\">Printed by MeterView {0} - Build {1}</td>", firmwareVersion, firmwareBuild);
                // DateTime.Now is formatted with the current culture's default date and time
                // pattern.
                writer.WriteLine("<td align=\"right\">Printed on {0}</td></tr>", System.DateTime.Now);
                // The heading shows the two-digit meter number after the model name from
                // application settings, e.g. "Meter #03" for meter 3.
                writer.WriteLine(String.Format("<tr><td colspan=2><h1><center>" + Properties.Settings.Default.CompanyModelName + " Configuration File - Meter #{0}</center></h1></td></tr>", this.FormParent.GetCurrentMeterId().ToString("00")));
                writer.WriteLine("<td width=\"50%\">");
                writer.WriteLine("<ul style=\"list-style:none\"><h3>Input Configuration</h3>");
                writer.Write("<li>Input selected: ");
                writer.WriteLine(config.InputType);
                writer.WriteLine("</li>");
                writer.Write("<li>Decimal point: ");
                writer.WriteLine(config.DecimalPoint);
                writer.WriteLine("</li>");
                writer.Write("<li>Temperature units: ");
                writer.WriteLine(config.TemperatureUnit);
                writer.WriteLine("</li>");
                writer.Write("<li>Temperature sensor: ");
                writer.WriteLine(config.TemperatureSensor);
                writer.WriteLine("</li>");
                writer.WriteLine("</ul>");

                writer.WriteLine("<ul style=\"list-style:none;\">");
                writer.WriteLine("<li>");
                writer.WriteLine("<h3>Function Type</h3>");
                writer.Write("Function type: ");
                // Only the exact string "Linear" prints Linear; any other FunctionType, including
                // an empty one, prints Square Root.
                if (config.FunctionType == "Linear")
                {
                    writer.WriteLine("Linear");
                }
                else
                {
                    writer.WriteLine("Square Root");                     
                }
                writer.WriteLine("</li>");
                writer.WriteLine("</ul>");

                writer.WriteLine("<ul style=\"list-style:none;\">");
                writer.WriteLine("<h3>Current Scaling (4-20 mA)</h3>");
                writer.Write("<li>Input 1: ");
                writer.Write(config.CurrentInput1);
                writer.WriteLine("</li>");
                writer.Write("<li>Display 1: ");
                writer.Write(config.CurrentDisplay1);
                writer.WriteLine("</li>");
                writer.Write("<li>Input 2: ");
                writer.Write(config.CurrentInput2);
                writer.WriteLine("</li>");
                writer.Write("<li>Display 2: ");
                writer.Write(config.CurrentDisplay2);
                writer.WriteLine("</li>");
                writer.WriteLine("</ul>");

                writer.WriteLine("<ul style=\"list-style:none\">");
                writer.WriteLine("<h3>Voltage Scaling (0-10 V)</h3>");
                writer.Write("<li>Input 1: ");
                writer.Write(config.VoltageInput1);
                writer.WriteLine("</li>");
                writer.Write("<li>Display 1: ");
                writer.Write(config.VoltageDisplay1);
                writer.WriteLine("</li>");
                writer.Write("<li>Input 2: ");
                writer.Write(config.VoltageInput2);
                writer.WriteLine("</li>");
                writer.Write("<li>Display 2: ");
                writer.Write(config.VoltageDisplay2);
                writer.WriteLine("</li>");
                writer.WriteLine("</ul>");

                writer.WriteLine("<ul style=\"list-style:none\">");
                writer.WriteLine("<h3>Relay/Alarm 1 Settings</h3>");
                writer.Write("<li>Action : ");
                writer.Write(config.Relay1Mode);
                writer.WriteLine("</li>");
                writer.Write("<li>Fail-safe : ");
                // The stored fail-safe flag is text: "True" in any letter case prints On, and
                // every other value prints Off. Relay 2 below follows the same rule.
                writer.Write(config.Relay1FailSafe.Equals("True", StringComparison.CurrentCultureIgnoreCase) ? "On" : "Off");
                writer.WriteLine("</li>");
                writer.Write("<li>Set point : ");
                writer.Write(config.Relay1SetPoint);
                writer.WriteLine("</li>");
                writer.Write("<li>On Delay : ");
                writer.Write(config.Relay1OnDelay);
                writer.WriteLine("</li>");
                writer.Write("<li>Reset point : ");
                writer.Write(config.Relay1ResetPoint);
                writer.WriteLine("</li>");
                writer.Write("<li>Off Delay : ");
                writer.Write(config.Relay1OffDelay);
                writer.WriteLine("</li>");
                writer.WriteLine("</ul>");

                writer.WriteLine("<ul style=\"list-style:none\">");
                writer.WriteLine("<h3>Relay/Alarm 2 Settings</h3>");
                writer.Write("<li>Action : ");
                writer.Write(config.Relay2Mode);
                writer.WriteLine("</li>");
                writer.Write("<li>Fail-safe : ");
                writer.Write(config.Relay2FailSafe.Equals("True", StringComparison.CurrentCultureIgnoreCase) ? "On" : "Off");
                writer.WriteLine("</li>");
                writer.Write("<li>Set point : ");
                writer.Write(config.Relay2SetPoint);
                writer.WriteLine("</li>");
                writer.Write("<li>On Delay : ");
                writer.Write(config.Relay2OnDelay);
                writer.WriteLine("</li>");
                writer.Write("<li>Reset point : ");
                writer.Write(config.Relay2ResetPoint);
                writer.WriteLine("</li>");
                writer.Write("<li>Off Delay : ");
                writer.Write(config.Relay2OffDelay);
                writer.WriteLine("</li>");
                writer.WriteLine("</ul>");

                writer.WriteLine("<ul style=\"list-style:none\">");
                writer.WriteLine("<h3>Delay Response Variables</h3>");
                writer.Write("<li>Adjustment: ");
                writer.Write(config.Adjust);
                writer.WriteLine("</li>");
                writer.Write("<li>Filter: ");
                writer.Write(config.Filter);
                writer.WriteLine("</li>");
                writer.Write("<li>Bypass: ");
                writer.Write(config.Bypass);
                writer.WriteLine("</li>");
                writer.Write("<li>Transmit Delay: ");
                writer.Write(config.TransmitDelay);
                writer.WriteLine("</li>");
                writer.Write("<li>Cutoff: ");
                writer.Write(config.Cutoff);
                writer.WriteLine("</li></ul></td>");
                // The first cell closes here and the second, top-aligned cell begins, holding the
                // remaining sections.
                writer.WriteLine("<td valign=\"top\" width=\"50%\">");
                writer.WriteLine("<ul style=\"list-style:none\">");
                writer.WriteLine("<h3>Miscellaneous</h3>");
                writer.Write("<li>Password: ");
                // The password is never read for the report; a fixed mask is printed in its place.
                writer.Write("xxxx");
                writer.WriteLine("</li>");
                writer.Write("<li>Meter address: ");
                writer.Write(config.MeterAddress);
                writer.WriteLine("</li>");
                writer.WriteLine("</ul>");

                writer.WriteLine("<ul style=\"list-style:none\">");
                writer.WriteLine("<h3>Output Option Installed</h3>");
                writer.Write("<li>Option installed: ");
                // Convert.ToSingle parses the stored firmware version with the current culture:
                // "3.03" gives 3.03, at least 2.5, so the option state is printed, while "2.4"
                // prints n/a. A version text that does not parse throws FormatException, which
                // leaves this method through the finally block below.
                if (Convert.ToSingle(config.FirmwareVersion) >= 2.5)
                {
                    if (config.OutputOption == "Installed")
                    {
                        writer.Write("Installed");
                    }
                    else
                    {
                        writer.Write("Not installed");
                    }
                }
                else
                {
                    writer.Write("n/a");
                }
                writer.WriteLine("</li>");
                writer.WriteLine("</ul>");

                writer.WriteLine("<ul style=\"list-style:none\">");
                writer.WriteLine("<h3>Analog Output Settings</h3>");
                writer.Write("<li>Display 1: ");
                writer.Write(config.AnalogOutDisplay1);
                writer.WriteLine("</li>");
                writer.Write("<li>Output 1: ");
                writer.Write(config.AnalogOutOutput1);
                writer.WriteLine("</li>");
                writer.Write("<li>Display 2: ");
                writer.Write(config.AnalogOutDisplay2);
                writer.WriteLine("</li>");
                writer.Write("<li>Output 2: ");
                writer.Write(config.AnalogOutOutput2);
                writer.WriteLine("</li>");
                writer.WriteLine("</ul>");

                writer.WriteLine("<ul style=\"list-style:none\">");
                writer.WriteLine("<h3>Factory Calibration Constants</h3>");
                writer.Write("<li>Current gain: ");
                writer.Write(config.CurrentGain);
                writer.WriteLine("</li>");
                writer.Write("<li>Current offset: ");
                writer.Write(config.CurrentOffset);
                writer.WriteLine("</li>");
                writer.Write("<li>Voltage gain: ");
                writer.Write(config.VoltageGain);
                writer.WriteLine("</li>");
                writer.Write("<li>Voltage offset: ");
                writer.Write(config.VoltageOffset);
                writer.WriteLine("</li>");
                writer.Write("<li>Test gain: ");
                writer.Write(config.TestGain);
                writer.WriteLine("</li>");
                writer.Write("<li>Test offset: ");
                writer.Write(config.TestOffset);
                writer.WriteLine("</li>");
                writer.Write("<li>TC Type J Gain: ");
                writer.Write(config.TCTypeJGain);
                writer.WriteLine("</li>");
                writer.Write("<li>TC Type J Offset: ");
                writer.Write(config.TCTypeJOffset);
                writer.WriteLine("</li>");
                writer.Write("<li>TC Type J CJ ref.: ");
                writer.Write(config.TCTypeJCJRef);
                writer.WriteLine("</li>");
                writer.Write("<li>TC Type K Gain: ");
                writer.Write(config.TCTypeKGain);
                writer.WriteLine("</li>");
                writer.Write("<li>TC Type K Offset: ");
                writer.Write(config.TCTypeKOffset);
                writer.WriteLine("</li>");
                writer.Write("<li>TC Type K CJ ref.: ");
                writer.Write(config.TCTypeKCJRef);
                writer.WriteLine("</li>");
                writer.Write("<li>TC Type T Gain: ");
                writer.Write(config.TCTypeTGain);
                writer.WriteLine("</li>");
                writer.Write("<li>TC Type T Offset: ");
                writer.Write(config.TCTypeTOffset);
                writer.WriteLine("</li>");
                writer.Write("<li>TC Type T CJ ref.: ");
                writer.Write(config.TCTypeTCJRef);
                writer.WriteLine("</li>");
                writer.Write("<li>TC Type E Gain: ");
                writer.Write(config.TCTypeEGain);
                writer.WriteLine("</li>");
                writer.Write("<li>TC Type E Offset: ");
                writer.Write(config.TCTypeEOffset);
                writer.WriteLine("</li>");
                writer.Write("<li>TC Type E CJ ref.: ");
                writer.Write(config.TCTypeECJRef);
                writer.WriteLine("</li>");
                writer.Write("<li>RTD 100 Ohn PT (385) gain: ");
                writer.Write(config.RTD100OhmPT385Gain);
                writer.WriteLine("</li>");
                writer.Write("<li>RTD 100 Ohn PT (385) offset: ");
                writer.Write(config.RTD100OhmPT385Offset);
                writer.WriteLine("</li>");
                writer.Write("<li>RTD 100 Ohn PT (392) gain: ");
                writer.Write(config.RTD100OhmPT392Gain);
                writer.WriteLine("</li>");
                writer.Write("<li>RTD 100 Ohn PT (392) offset: ");
                writer.Write(config.RTD100OhmPT392Offset);
                writer.WriteLine("</li>");
                writer.Write("<li>Analog output gain: ");
                // The analog output gain and offset use the same firmware test as the output
                // option to decide whether they print or show n/a.
                if (Convert.ToSingle(config.FirmwareVersion) >= 2.5)
                {
                    writer.Write(String.Format("{0:0.0000000}", config.AnalogOutputGain));
                }
                else
                {
                    writer.Write("n/a");
                }
                writer.WriteLine("</li>");
                writer.Write("<li>Analog output offset: ");
                if (Convert.ToSingle(config.FirmwareVersion) >= 2.5)
                {
                    writer.Write(String.Format("{0:0.0000000}", config.AnalogOutputOffset));
                }
                else
                {
                    writer.Write("n/a");
                }
                writer.WriteLine("</li>");
                writer.WriteLine("</li></ul></td>");
                writer.WriteLine("</body></html>");
                writer.Close();
            }
            finally
            {
                // The finally block releases the file even when a write throws part-way, leaving a
                // partial report at ConfigFileName; the exception still reaches the print handler.
                if(writer != null)
                    writer.Dispose();
            }
        }


        private void printConfigurationCtrlPToolStripMenuItem_Click(object sender, EventArgs e)
        {
            //write out configuration to file
            //send file to webbrowser control to print

            try
            {
                WriteConfigSettings();
                // The browser loads the file asynchronously, so the handler is attached before Url
                // is set. The report must already be complete and closed at this point, which
                // holds because WriteConfigSettings returns only after its writer is disposed.
                WebBrowser wbrowser = new WebBrowser();
                wbrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(PrintDocument);
                wbrowser.Url = new Uri(ConfigFileName);
            }
            catch (Exception ex)
            {
                // Errors from writing the report or starting the load are rethrown as
                // ApplicationException with a prefix. Unlike the export and import handlers, this
                // one shows no message box of its own.
                string message = "Exception caught in Print Configuration: " + ex.Message;
                throw new System.ApplicationException(message);
            }
        }

        /// <summary>
        /// Runs when the hidden browser finishes loading the temporary report. The print dialog is
        /// offered only if the browser reports Complete; in every case the browser is then disposed
        /// and the report file deleted.
        /// </summary>
        private void PrintDocument(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            WebBrowser wb = sender as WebBrowser;
            if (wb.ReadyState.Equals(WebBrowserReadyState.Complete))
            {
                wb.ShowPrintDialog();
            }
            wb.Dispose();
            System.IO.File.Delete(ConfigFileName);
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Shows which setting failed validation, titled with the program name from application
        /// settings. The box offers Abort, Retry and Ignore, but the result is not read, so every
        /// button simply closes it and validation still fails.
        /// </summary>
        private void ShowSettingValueError(string settingName)
        {
            MessageBox.Show("The configuration setting " + settingName + " is invalid.",
            Properties.Settings.Default.CompanyProgramName + " error", MessageBoxButtons.AbortRetryIgnore);
        }

        /// <summary>
        /// Checks 26 text boxes in a fixed order with MVHelper.IsNumeric and stops at the first
        /// that fails. That box is named in a message and the method returns false, so only one bad
        /// field is reported per call; it returns true only when every box passes.
        /// </summary>
        private bool ValidateSettings()
        {
            bool isValid = false;

            if(!MVHelper.IsNumeric(txtAdjust.Text, false))
            { 
                ShowSettingValueError("Adjust Value");
                return isValid;
            }

            if (!MVHelper.IsNumeric(txtAnalogOutDisplay1.Text, false))
            {
                ShowSettingValueError("Analog Output Display 1");
                return isValid;
            }

            if (!MVHelper.IsNumeric(txtAnalogOutOutput1.Text, false))
            {
                ShowSettingValueError("Analog Out Output 1");
                return isValid;
            }

            if (!MVHelper.IsNumeric(txtAnalogOutDisplay2.Text, false))
            {
                ShowSettingValueError("Analog Output Display 2");
                return isValid;
            }

            if (!MVHelper.IsNumeric(txtAnalogOutOutput2.Text, false))
            {
                ShowSettingValueError("Analog Out Output 2");
                return isValid;
            }

            if (!MVHelper.IsNumeric(txtBypass.Text, false))
            {
                ShowSettingValueError("Bypass");
                return isValid;
            }

            if (!MVHelper.IsNumeric(txtCutoff.Text, false))
            {
                ShowSettingValueError("Cutoff");
                return isValid;
            }

            if (!MVHelper.IsNumeric(txtFilter.Text, false))
            {
                ShowSettingValueError("Filter");
                return isValid;
            }

            if (!MVHelper.IsNumeric(txtInputCurrent.Text, false))
            {
                ShowSettingValueError("Current Input");
                return isValid;
            }

            if (!MVHelper.IsNumeric(txtRA1Delay.Text, false))
            {
                ShowSettingValueError("Relay/Alarm 1 Delay");
                return isValid;
            }

            if (!MVHelper.IsNumeric(txtRA2Delay.Text, false))
            {
                ShowSettingValueError("Relay/Alarm 2 Delay");
                return isValid;
            }

            if (!MVHelper.IsNumeric(txtRA1OffDelay.Text, false))
            {
                ShowSettingValueError("Relay/Alarm 1 Off Delay");
                return isValid;
            }

            if (!MVHelper.IsNumeric(txtRA2OffDelay.Text, false))
            {
                ShowSettingValueError("Relay/Alarm 2 Off Delay");
                return isValid;
            }

            if (!MVHelper.IsNumeric(txtRA1Reset.Text, false))
            {
                ShowSettingValueError("Relay/Alarm 1 Reset");
                return isValid;
            }

            if (!MVHelper.IsNumeric(txtRA2Reset.Text, false))
            {
                ShowSettingValueError("Relay/Alarm 2 Reset");
                return isValid;
            }

            if (!MVHelper.IsNumeric(txtRA1SetPoint.Text, false))
            {
                ShowSettingValueError("Relay/Alarm 1 Set");
                return isValid;
            }

            if (!MVHelper.IsNumeric(txtRA2SetPoint.Text, false))
            {
                ShowSettingValueError("Relay/Alarm 2 Set");
                return isValid;
            }

            if (!MVHelper.IsNumeric(txtScalingCurrentDisplay1.Text, false))
            {
                ShowSettingValueError("Scaling - Current Display 1");
                return isValid;
            }

            if (!MVHelper.IsNumeric(txtScalingCurrentInput1.Text, false))
            {
                ShowSettingValueError("Scaling - Current Input 1");
                return isValid;
            }

            if (!MVHelper.IsNumeric(txtScalingCurrentDisplay2.Text, false))
            {
                ShowSettingValueError("Scaling - Current Display 2");
                return isValid;
            }

            if (!MVHelper.IsNumeric(txtScalingCurrentInput2.Text, false))
            {
                ShowSettingValueError("Scaling - Current Input 2");
                return isValid;
            }

            if (!MVHelper.IsNumeric(txtScalingVoltageDisplay1.Text, false))
            {
                ShowSettingValueError("Scaling - Voltage Display 1");
                return isValid;
            }

            if (!MVHelper.IsNumeric(txtScalingVoltageDisplay2.Text, false))
            {
                ShowSettingValueError("Scaling - Voltage Display 2");
                return isValid;
            }

            if (!MVHelper.IsNumeric(txtScalingVoltageInput1.Text, false))
            {
                ShowSettingValueError("Scaling - Voltage Input 1");
                return isValid;
            }

            if (!MVHelper.IsNumeric(txtScalingVoltageInput2.Text, false))
            {
                ShowSettingValueError("Scaling - Voltage Input 2");
                return isValid;
            }

            if (!MVHelper.IsNumeric(txtSensorBreak.Text, false))
            {
                ShowSettingValueError("Sensor Break");
                return isValid;
            }

            isValid = true;
            return isValid;
        }

        /// <summary>
        /// Sends the calibration labels to the meter one value at a time, each as an Upload with
        /// "35". Each command is a two-character code followed by MVHelper.FloatToHex of the
        /// label's value, and UploadSettings runs last. The order is gains 1 to 9, offsets 1 to 9,
        /// then lblCJr1 to lblCJr4; each row has its own code, which does not follow row order
        /// (lblGain1 sends "14", lblGain2 sends "13").
        /// </summary>
        private void RestoreMeter()
        {
            string command = string.Empty;

            try
            {
                // An empty label is skipped, so that constant is not sent and the meter keeps
                // whatever it holds for it.
                if (!string.IsNullOrEmpty(lblGain1.Text))
                {
                    // Example: lblGain4 holding "1.5" is parsed by Convert.ToSingle with the
                    // current culture and sent as "00" followed by the hex text FloatToHex returns
                    // for 1.5f. Text that does not parse throws and ends the whole restore through
                    // the catch below.
                    command = "14" + MVHelper.FloatToHex(Convert.ToSingle(lblGain1.Text));

                    // A failed upload shows a message and returns at once. Values uploaded before
                    // it stay on the meter, later ones and UploadSettings are not sent, and no
                    // exception reaches the caller.
                    if (!Upload("35", command))
                    {
                        MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }

                if (!string.IsNullOrEmpty(lblGain2.Text))
                {
                    command = "13" + MVHelper.FloatToHex(Convert.ToSingle(lblGain2.Text));

                    if (!Upload("35", command))
                    {
                        MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }

                if (!string.IsNullOrEmpty(lblGain3.Text))
                {
                    command = "15" + MVHelper.FloatToHex(Convert.ToSingle(lblGain3.Text));

                    if (!Upload("35", command))
                    {
                        MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }

                if (!string.IsNullOrEmpty(lblGain4.Text))
                {
                    command = "00" + MVHelper.FloatToHex(Convert.ToSingle(lblGain4.Text));

                    if (!Upload("35", command))
                    {
                        MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }

                if (!string.IsNullOrEmpty(lblGain5.Text))
                {
                    command = "01" + MVHelper.FloatToHex(Convert.ToSingle(lblGain5.Text));

                    if (!Upload("35", command))
                    {
                        MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }

                if (!string.IsNullOrEmpty(lblGain6.Text))
                {
                    command = "02" + MVHelper.FloatToHex(Convert.ToSingle(lblGain6.Text));
                    if (!Upload("35", command))
                    {
                        MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }

                if (!string.IsNullOrEmpty(lblGain7.Text))
                {
                    command = "04" + MVHelper.FloatToHex(Convert.ToSingle(lblGain7.Text));
                    if (!Upload("35", command))
                    {
                        MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }

                if (!string.IsNullOrEmpty(lblGain8.Text))
                {
                    command = "05" + MVHelper.FloatToHex(Convert.ToSingle(lblGain8.Text));
                    if (!Upload("35", command))
                    {
                        MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }

                if (!string.IsNullOrEmpty(lblGain9.Text))
                {
                    command = "06" + MVHelper.FloatToHex(Convert.ToSingle(lblGain9.Text));
                    if (!Upload("35", command))
                    {
                        MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }

                // Offsets follow the gains, in the same row order, each with its own code.
                if (!string.IsNullOrEmpty(lblOffset1.Text))
                {
                    command = "17" + MVHelper.FloatToHex(Convert.ToSingle(lblOffset1.Text));
                    if (!Upload("35", command))
                    {
                        MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }

                if (!string.IsNullOrEmpty(lblOffset2.Text))
                {
                    command = "16" + MVHelper.FloatToHex(Convert.ToSingle(lblOffset2.Text));
                    if (!Upload("35", command))
                    {
                        MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }

                if (!string.IsNullOrEmpty(lblOffset3.Text))
                {
                    command = "18" + MVHelper.FloatToHex(Convert.ToSingle(lblOffset3.Text));
                    if (!Upload("35", command))
                    {
                        MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }

                if (!string.IsNullOrEmpty(lblOffset4.Text))
                {
                    command = "07" + MVHelper.FloatToHex(Convert.ToSingle(lblOffset4.Text));
                    if (!Upload("35", command))
                    {
                        MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }

                if (!string.IsNullOrEmpty(lblOffset5.Text))
                {
                    command = "08" + MVHelper.FloatToHex(Convert.ToSingle(lblOffset5.Text));
                    if (!Upload("35", command))
                    {
                        MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }

                if (!string.IsNullOrEmpty(lblOffset6.Text))
                {
                    command = "09" + MVHelper.FloatToHex(Convert.ToSingle(lblOffset6.Text));
                    if (!Upload("35", command))
                    {
                        MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }

                if (!string.IsNullOrEmpty(lblOffset7.Text))
                {
                    command = "0B" + MVHelper.FloatToHex(Convert.ToSingle(lblOffset7.Text));
                    if (!Upload("35", command))
                    {
                        MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }

                if (!string.IsNullOrEmpty(lblOffset8.Text))
                {
                    command = "0C" + MVHelper.FloatToHex(Convert.ToSingle(lblOffset8.Text));
                    if (!Upload("35", command))
                    {
                        MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }

                if (!string.IsNullOrEmpty(lblOffset9.Text))
                {
                    command = "0D" + MVHelper.FloatToHex(Convert.ToSingle(lblOffset9.Text));
                    if (!Upload("35", command))
                    {
                        MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }

                // The four lblCJr labels come last, before the general settings.
                if (!string.IsNullOrEmpty(lblCJr1.Text))
                {
                    command = "0E" + MVHelper.FloatToHex(Convert.ToSingle(lblCJr1.Text));
                    if (!Upload("35", command))
                    {
                        MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }

                if (!string.IsNullOrEmpty(lblCJr2.Text))
                {
                    command = "0F" + MVHelper.FloatToHex(Convert.ToSingle(lblCJr2.Text));
                    if (!Upload("35", command))
                    {
                        MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }

                if (!string.IsNullOrEmpty(lblCJr3.Text))
                {
                    command = "10" + MVHelper.FloatToHex(Convert.ToSingle(lblCJr3.Text));
                    if (!Upload("35", command))
                    {
                        MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }

                if (!string.IsNullOrEmpty(lblCJr4.Text))
                {
                    command = "12" + MVHelper.FloatToHex(Convert.ToSingle(lblCJr4.Text));
                    if (!Upload("35", command))
                    {
                        MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }

                // UploadSettings runs only after every non-empty label above has been accepted.
                UploadSettings();
            }
            catch (Exception ex)
            {
                // Any exception, including a parse error in a label, is rethrown as
                // ApplicationException with a prefix; the restore handler does not catch it.
                throw new System.ApplicationException("Exception caught in Restore Meter: " + ex.Message);
            }
        }

        /// <summary>
        /// Each step that fails returns before RestoreMeter is reached, except the file choice.
        /// </summary>
        private void restoreMeterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The dialog is set up for .pdc files before the confirmation, since openFileDialog1
            // is shared with the load and import handlers.
            openFileDialog1.Filter = Properties.Settings.Default.CompanyModelName + " Config File (*.pdc)|*.pdc";
            openFileDialog1.FilterIndex = 1;
            openFileDialog1.Multiselect = false;
            openFileDialog1.FileName = "";

            // Confirm that the user wants to restore the meter
            DialogResult answer = MessageBox.Show("Are you sure you want to restore this meter to a previous configuration?",
                "MeterView 3.3", MessageBoxButtons.YesNoCancel);

            // Only Yes continues; No, Cancel or closing the box ends the handler before anything
            // is logged.
            if (answer == DialogResult.No || answer == DialogResult.Cancel)
            {
                return;
            }

            // The event is logged before the file choice, so it is recorded even when a later
            // check stops the restore.
            MVLogWriter.LogEvent("Restoring meter values");

            // Cancelling the file dialog, or picking a file that LoadConfigFromFile rejects, does
            // not stop the restore: the calibration labels are sent with whatever they show at
            // that point.
            DialogResult openFileResult = openFileDialog1.ShowDialog();
            if (openFileResult == DialogResult.OK)
            {
                LoadConfigFromFile(openFileDialog1.FileName);
            }

            //Check to see if the meter is locked
            string errorValue = string.Empty;
            // errorValue is passed by reference but not read afterwards; only the bool result
            // decides whether to go on.
            if (!CheckLockoutStatus(ref errorValue))
            {
                MessageBox.Show("Error retrieving lock status from meter. Please try again at a later time.", "MeterView 3",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            //meter is locked, prompt for password
            if (this.LockoutCode != "0000")
            {
                // frmUnlock is constructed with this form. Its Password is read after the modal
                // dialog closes and handed to UnlockMeter, and a false result stops the restore.
                frmUnlock unlockForm = new frmUnlock(this);
                unlockForm.ShowDialog();

                if (!UnlockMeter(unlockForm.Password))
                {
                    MessageBox.Show("Incorrect password. Meter is still locked.", "MeterView 3", MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return;
                }
            }


            // The wait cursor covers RestoreMeter, which runs all its uploads on this thread
            // before the handler goes on.
            Cursor = Cursors.WaitCursor;

            RestoreMeter();
                  
            Cursor = Cursors.Default;
            toolStripStatusLabel1.Text = "Source of configuration: Factory values.";
        }
    }
}
