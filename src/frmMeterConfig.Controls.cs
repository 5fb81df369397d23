/*
 * Backs a meter configuration dialog. When it opens it fills its controls from the meter's stored
 * settings, and it can load fixed defaults, adapt the controls to the chosen input type, route
 * lock, unlock and password requests, and turn the controls back into a ConfigSettings keyed by
 * meter number. Opening turns the current meter's keep-alive timer on and the close button turns
 * it off, and both reach the meter through the parent form. Most settings travel as combo box
 * indexes, not text. The input type handler refills the temperature sensor list, so the sync
 * method has to read that index together with the input type. Tooltips show each field's allowed
 * range, scaled by the chosen decimal point position.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace MeterView
{
public partial class frmMeterConfig : Form
{

    /// <summary>
    /// Holds the firmware version text that the default-loading handler compares against 2.5.
    /// </summary>
    ConfigSettings config;
    public ComboBox cbTempSensor;
    public ComboBox cbDecimal;
    private ComboBox cbTemperature;
    public ComboBox cbInputType;
    public ToolStripStatusLabel toolStripStatusLabel1;
    private GroupBox grpVoltageScaling;
    private TextBox txtScalingVoltageDisplay2;
    private TextBox txtScalingVoltageInput2;
    private TextBox txtScalingVoltageDisplay1;
    private TextBox txtScalingVoltageInput1;
    private GroupBox grpCurrentScaling;
    private TextBox txtScalingCurrentDisplay2;
    private TextBox txtScalingCurrentInput2;
    private TextBox txtScalingCurrentDisplay1;
    private TextBox txtScalingCurrentInput1;
    /// <summary>
    /// A Label despite its prefix; UpdateToolTips range-checks its text like the text boxes.
    /// </summary>
    private Label txtInputCurrent;
    private TextBox txtRA1OffDelay;
    private TextBox txtRA1Reset;
    private TextBox txtRA1Delay;
    private TextBox txtRA1SetPoint;
    private ComboBox cbRA1Mode;
    private CheckBox cbFailSafe1;
    private TextBox txtRA2OffDelay;
    private TextBox txtRA2Reset;
    private TextBox txtRA2Delay;
    private TextBox txtRA2SetPoint;
    private ComboBox cbRA2Mode;
    private CheckBox cbFailSafe2;
    private ComboBox cbFunctionType;
    private ComboBox cbIntensity;
    private CheckBox cbRS422;
    private TextBox txtCutoff;
    private TextBox txtTransDelay;
    private TextBox txtBypass;
    private TextBox txtFilter;
    private TextBox txtAdjust;
    private TextBox txtAnalogOutOutput2;
    private TextBox txtAnalogOutDisplay2;
    private TextBox txtAnalogOutOutput1;
    private TextBox txtAnalogOutDisplay1;
    private TextBox txtSensorBreak;
    /// <summary>
    /// Calibration labels: gains and offsets 1 to 10 and cold junction references 1 to 4 are copied
    /// as text into the calibration fields by SyncConfigSettingsToFormControls.
    /// </summary>
    private Label lblCJr4;
    private Label lblOffset7;
    private Label lblGain7;
    private Label lblCJr3;
    private Label lblOffset6;
    private Label lblGain6;
    private Label lblOffset9;
    private Label lblOffset5;
    private Label lblGain5;
    private Label lblGain10;
    private Label lblOffset4;
    private Label lblGain4;
    private Label lblGain9;
    private Label lblOffset3;
    private Label lblGain3;
    private Label lblGain8;
    private Label lblOffset2;
    private Label lblGain2;
    private Label lblOffset8;
    private Label lblOffset1;
    private Label lblGain1;
    private Label lblOffset10;
    private Label lblCJr2;
    private Label lblCJr1;
    private ToolTip toolTip1;
    /// <summary>
    /// Only its exact text "Not installed" makes the sync method store the output option as absent.
    /// </summary>
    private Label txtAnalogOutput;

    /// <summary>
    /// Written to when defaults are loaded.
    /// </summary>
    public MVLogger MVLogWriter;

    /// <summary>
    /// Number of digits after the decimal point, set from cbDecimal in UpdateToolTips: 3 for
    /// "d.ddd" down to 0 for "dddd".
    /// </summary>
    private int intDecimalPointPosition { get; set; }
    /// <summary>
    /// Read by the unlock menu handler to choose between the unlock dialog and the lock picture
    /// handler.
    /// </summary>
    private bool IsLocked { get; set; }
    /// <summary>
    /// Must be assigned before the dialog loads, because loading, closing and syncing all read
    /// meter data through it.
    /// </summary>
    public frmSingle FormParent { get; set; }
    /// <summary>
    /// Receives the lockout status text read while the dialog loads.
    /// </summary>
    public string Password { get; set; }


    /// <summary>
    /// Puts fixed default values into every control. It writes nothing to the meter or to the
    /// stored configuration; that happens only when the sync method runs later.
    /// </summary>
    private void loadDefaultsToolStripMenuItem_Click(object sender, EventArgs e)
    {
        MVLogWriter.LogEvent("Loading default values", false);

        txtAdjust.Text = "0.0";
        // Analog output and sensor break defaults are numbers only from firmware 2.5 up, otherwise
        // "n/a". For example, "2.4" takes the n/a branch. Text that is not a number throws here,
        // after only txtAdjust has changed.
        if (Convert.ToSingle(config.FirmwareVersion) >= 2.5)
        {
            txtAnalogOutDisplay1.Text = "10.00";
            txtAnalogOutOutput1.Text = "10.00";
            txtAnalogOutDisplay2.Text = "0.00";
            txtAnalogOutOutput2.Text = "0.00";
            txtSensorBreak.Text = "3.00";
        }
        else
        {
            txtAnalogOutDisplay1.Text = "n/a";
            txtAnalogOutOutput1.Text = "n/a";
            txtAnalogOutDisplay2.Text = "n/a";
            txtAnalogOutOutput2.Text = "n/a";
            txtSensorBreak.Text = "n/a";

        }
        txtBypass.Text = "0.2";
        txtScalingCurrentDisplay1.Text = "4.00";
        txtScalingCurrentInput1.Text = "4.00";
        txtScalingCurrentDisplay2.Text = "20.00";
        txtScalingCurrentInput2.Text = "20.00";
        txtCutoff.Text = "0.00";
        // These indexes follow the lists the sync method reads: decimal index 1 is "dd.dd",
        // intensity index 5 stores dimming "6", input type 0 is 4 to 20 mA, function type 0 is
        // Linear and relay mode 0 is Automatic Reset.
        cbDecimal.SelectedIndex = 1;
        cbIntensity.SelectedIndex = 5;
        txtFilter.Text = "10";
        // If the index really changes, this raises cbInputType_SelectedIndexChanged, which turns
        // on the current scaling group.
        cbInputType.SelectedIndex = 0;
        txtAnalogOutput.Text = "Not installed";
        cbFunctionType.SelectedIndex = 0;
        cbFailSafe1.Checked = false;
        cbRA1Mode.SelectedIndex = 0;
        txtRA1SetPoint.Text = "7.00";
        txtRA1Reset.Text = "6.00";
        txtRA1Delay.Text = "0";
        txtRA1OffDelay.Text = "0";

        cbFailSafe2.Checked = false;
        cbRA2Mode.SelectedIndex = 0;
        txtRA2SetPoint.Text = "10.00";
        txtRA2Reset.Text = "9.00";
        txtRA2Delay.Text = "0";
        txtRA2OffDelay.Text = "0";

        cbRS422.Checked = false;
        // By now the input type is 0, so these two zeros sync as "Degrees F" and "Type J",
        // whichever sensor list is loaded.
        cbTemperature.SelectedIndex = 0;
        cbTempSensor.SelectedIndex = 0;
        txtTransDelay.Text = "10";
        toolStripStatusLabel1.Text = "Source of configuration: Default settings.";
    }

    private void lockMeterToolStripMenuItem_Click(object sender, EventArgs e)
    {
        // The lock menu shares the lock picture's click handler.
        this.picImageLock_Click(sender, e);
    }

    private void unlockMeterToolStripMenuItem_Click(object sender, EventArgs e)
    {
        // When not locked, the unlock dialog opens modally and receives this form. When locked,
        // the request goes through the same handler as the lock menu.
        if (!IsLocked)
        {
            frmUnlocked unlockedForm = new frmUnlocked(this);
            unlockedForm.ShowDialog();
        }
        else
        {
            this.picImageLock_Click(sender, e);
        }
    }

    private void changePasswordToolStripMenuItem_Click(object sender, EventArgs e)
    {
        // Modal dialog; it receives this form, which holds the Password property.
        frmPassword passwordForm = new frmPassword(this);
        passwordForm.ShowDialog();
    }

    private void btnClose_Click(object sender, EventArgs e)
    {
        // Turns off the keep-alive timer that loading turned on, before the form closes. The
        // current meter is looked up again here, so it must still be available.
        FormParent.GetCurrentMeter().PdcComm.SetKeepAliveTimerState(false);
        this.Close();
    }


    /// <summary>
    /// Enables the controls that suit the chosen input type. The first block covers every index
    /// except thermocouple and RTD, including -1 when nothing is selected.
    /// </summary>
    private void cbInputType_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (cbInputType.SelectedIndex != 2 && cbInputType.SelectedIndex != 3)
        {
            cbTemperature.Enabled = cbTempSensor.Enabled = false;
            cbDecimal.Enabled = true;
            txtCutoff.Enabled = true;
            txtAdjust.Enabled = false;

        }

        // Current and voltage only swap which scaling group is enabled and reset both temperature
        // combos to their first entry. The sensor list is not refilled here.
        if (cbInputType.SelectedIndex == 0) //Current
        {
            grpVoltageScaling.Enabled = false;
            grpCurrentScaling.Enabled = true;
            cbTemperature.SelectedIndex = 0;
            cbTempSensor.SelectedIndex = 0;
        }
        else if (cbInputType.SelectedIndex == 1) //Voltage
        {
            grpVoltageScaling.Enabled = true;
            grpCurrentScaling.Enabled = false;
            cbTemperature.SelectedIndex = 0;
            cbTempSensor.SelectedIndex = 0;
        }
        else if (cbInputType.SelectedIndex == 2) //T/C
        {

            // The sensor list is cleared and refilled, so SelectedIndex now points into the
            // thermocouple list. SyncConfigSettingsToFormControls maps indexes 0-4 to thermocouple
            // names.
            cbTempSensor.Items.Clear();
            cbTempSensor.Items.Add("Type J");
            cbTempSensor.Items.Add("Type K");
            cbTempSensor.Items.Add("Type T");
            cbTempSensor.Items.Add("Type T (0.1°)");
            cbTempSensor.Items.Add("Type E");

            // These are selected by text rather than index, so the strings must match the list
            // entries exactly.
            cbTemperature.SelectedItem = "Degrees F";
            cbTempSensor.SelectedItem = "Type J";
            cbTemperature.Enabled = true;
            cbTempSensor.Enabled = true;
            if (cbTempSensor.SelectedIndex == 3)
            {
                cbDecimal.Enabled = true;
            }
            else
            {
                cbDecimal.Enabled = false;
            }
            // "dddd" is decimal index 3, so temperature inputs show no decimal places. Adjust
            // opens for entry and cutoff closes.
            cbDecimal.SelectedItem = "dddd";
            txtCutoff.Enabled = false;
            txtAdjust.Enabled = true;

            // Neither scaling group applies to temperature inputs.
            grpVoltageScaling.Enabled = false;
            grpCurrentScaling.Enabled = false;
        }
        else if (cbInputType.SelectedIndex == 3) //RTD
        {
            // Once this refill runs, the RTD sensors sit at indexes 0 and 1 of the list.
            // SyncConfigSettingsToFormControls reads them as 5 and 6 of the same switch, the RTD
            // names.
            cbTempSensor.Items.Clear();
            cbTempSensor.Items.Add("100 Ohm Pt RTD (385)");
            cbTempSensor.Items.Add("100 Ohm Pt RTD (392)");

            // Unlike the thermocouple branch, this one leaves the temperature unit at whatever was
            // already selected.
            cbTempSensor.SelectedItem = "100 Ohm Pt RTD (385)";
            cbTemperature.Enabled = true;
            cbTempSensor.Enabled = true;
            cbDecimal.Enabled = false;
            cbDecimal.SelectedItem = "dddd";
            txtCutoff.Enabled = false;
            txtAdjust.Enabled = true;
            grpVoltageScaling.Enabled = false;
            grpCurrentScaling.Enabled = false;
        }
        // Runs after every branch, including an index outside 0 to 3.
        MVHelper.ShowConfig();
    }

    /// <summary>
    /// Loads in this order: title, controls from stored settings, keep-alive on, firmware check,
    /// lockout status, then the optional read. An exception at any step shows a message about the
    /// meter address. The dialog stays open with whatever was filled so far.
    /// </summary>
    private void frmMeterConfig_Load(object sender, EventArgs e)
    {
        try
        {
            // The meter id is shown as two digits; for example, meter 3 gives "Meter #03".
            this.Text = "MeterView Configuration - Meter #" + FormParent.GetCurrentMeterId().ToString("00");

            // The dialog opens on the meter's stored configuration.
            SyncFormControlsToConfigSettings(-1, FormParent.GetRelayVisibleStatus(FormParent.GetCurrentMeterId()));

            // The timer stays on until btnClose_Click turns it off.
            FormParent.GetCurrentMeter().PdcComm.SetKeepAliveTimerState(true);

            //Disable some controls until we get accurate info from the meter later
            cbTemperature.Enabled = false;
            cbTempSensor.Enabled = false;
            grpVoltageScaling.Enabled = false;
            txtAdjust.Enabled = false;

            #region Check firmware version

            string strFwPrimaryVersion;
            string strProductId;
            // Asks the meter itself for its firmware version and product ID through the current
            // meter's communication object.
            FormParent.GetCurrentMeter().PdcComm.DetectFirmwareVersion(out strFwPrimaryVersion, out strProductId);

            // There are three bands. From 3.2 up, nothing changes. Below 2.5, the analog output is
            // marked not installed, intensity is fixed at index 2, and intensity, function type
            // and transmit delay are disabled. From 2.5 up to just below 3.2, for example "3.0",
            // nothing changes either. Non-numeric text throws into the catch.
            if (Convert.ToSingle(strFwPrimaryVersion) >= 3.2)
            {
                //FW version is okay....carry on
            }
            else if (Convert.ToSingle(strFwPrimaryVersion) < 2.5)
            {
                txtAnalogOutput.Text = "Not installed";
                cbIntensity.SelectedIndex = 2;
                cbIntensity.Enabled = false;
                cbFunctionType.Enabled = false;
                txtTransDelay.Enabled = false;
            }

            #endregion Check firmware version

            String lockoutStatus = string.Empty;
            // CheckLockoutStatus fills the string by reference, and the result becomes Password.
            CheckLockoutStatus(ref lockoutStatus);
            Password = lockoutStatus;

            DialogResult response = MessageBox.Show("Would you like to read the meter settings now?", "MeterView 3.3",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            // Yes downloads the meter's settings and then syncs the controls a second time so they
            // show what was just read. No leaves the stored values on screen.
            if (response == DialogResult.Yes)
            {
                FormParent.GetCurrentMeter().PdcComm.DownloadSettings();
                SyncFormControlsToConfigSettings(-1, FormParent.GetRelayVisibleStatus(FormParent.GetCurrentMeterId()));
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show("An exception has occurred: "+ex.Message+" Please verify that the correct address is specified for the meter", "MeterView 3.3", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
        }
    }

    /// <summary>
    /// Code for Syncing the config data in MeterView to on-screen elements in frmMeterConfig
    /// </summary>
    /// <param name="store">false only builds the configuration, leaving the stored one as it was</param>
    /// <returns></returns>
    public ConfigSettings SyncConfigSettingsToFormControls(int meterId = -1, bool store = true)
    {
        // Builds on top of the meter's stored configuration. Any combo whose index matches no
        // case, such as -1, therefore keeps the stored value instead of leaving it blank.
        ConfigSettings newConfig;
        try
        {
            newConfig = new ConfigSettings();
            int theMeter = -1;
            // -1 stands for the parent form's current meter.
            if (meterId == -1)
            {
                theMeter = FormParent.GetCurrentMeterId();
            }
            else
            {
                theMeter = meterId;
            }

            // The key is "Meter" plus two digits; for example, meter 7 reads "Meter07". A null
            // result falls back to a new ConfigSettings. theMeter must also be a valid index into
            // meterList for the address lookup.
            newConfig = MVHelper.GetConfigSettings("Meter" + theMeter.ToString("00")) ?? newConfig;
            newConfig.MeterAddress = FormParent.meterList[theMeter].Address;



            //INPUT TAB
            //Input Type
            switch (cbInputType.SelectedIndex)
            {
                // Index order of the input type list: current, voltage, thermocouple, RTD.
                case 0:
                    newConfig.InputType = "4 to 20 mA";
                    break;
                case 1:
                    newConfig.InputType = "0 to 10 V";
                    break;
                case 2:
                    newConfig.InputType = "Thermocouple";
                    break;
                case 3:
                    newConfig.InputType = "RTD";
                    break;
            }

            //Temperature
            switch (cbTemperature.SelectedIndex)
            {
                case 0:
                    newConfig.TemperatureUnit = "Degrees F";
                    break;
                case 1:
                    newConfig.TemperatureUnit = "Degrees C";
                    break;
            }

            //Temperature Sensor: the RTD list's two entries are the names at 5 and 6.
            switch (cbTempSensor.SelectedIndex + (cbInputType.SelectedIndex == 3 ? 5 : 0))
            {
                // The offset of 5 applies only when the input type is RTD. For example, RTD list
                // index 1 becomes case 6, "100 Ohm Pt RTD (392)", while thermocouple index 1 stays
                // case 1, "Type K".
                case 0:
                    newConfig.TemperatureSensor = "Type J";
                    break;
                case 1:
                    newConfig.TemperatureSensor = "Type K";
                    break;
                case 2:
                    newConfig.TemperatureSensor = "Type T";
                    break;
                case 3:
                    newConfig.TemperatureSensor = "Type T (0.1°)";
                    break;
                case 4:
                    newConfig.TemperatureSensor = "Type E";
                    break;
                case 5:
                    newConfig.TemperatureSensor = "100 Ohm Pt RTD (385)";
                    break;
                case 6:
                    newConfig.TemperatureSensor = "100 Ohm Pt RTD (392)";
                    break;
            }

            //Decimal Point
            switch (cbDecimal.SelectedIndex)
            {
                // Index 0 to 3 runs from three decimals to none, which is why UpdateToolTips
                // computes 3 minus this index.
                case 0:
                    newConfig.DecimalPoint = "d.ddd";
                    break;
                case 1:
                    newConfig.DecimalPoint = "dd.dd";
                    break;
                case 2:
                    newConfig.DecimalPoint = "ddd.d";
                    break;
                case 3:
                    newConfig.DecimalPoint = "dddd";
                    break;
            }

            //Current Scaling
            newConfig.CurrentInput1 = txtScalingCurrentInput1.Text;
            // Scaling text is stored exactly as typed, with no parsing or range check. Both
            // current and voltage pairs are saved whichever input type is active.
            newConfig.CurrentDisplay1 = txtScalingCurrentDisplay1.Text;
            newConfig.CurrentInput2 = txtScalingCurrentInput2.Text;
            newConfig.CurrentDisplay2 = txtScalingCurrentDisplay2.Text;

            //Voltage Scaling
            newConfig.VoltageInput1 = txtScalingVoltageInput1.Text;
            newConfig.VoltageDisplay1 = txtScalingVoltageDisplay1.Text;
            newConfig.VoltageInput2 = txtScalingVoltageInput2.Text;
            newConfig.VoltageDisplay2 = txtScalingVoltageDisplay2.Text;

            #region Relay Scaling

            //RELAY SCALING TAB 
            //Relay 1
            newConfig.Relay1FailSafe = cbFailSafe1.Checked.ToString();
            //Mode
            switch (cbRA1Mode.SelectedIndex)
            {
                // Mode indexes 0 to 5 follow the relay mode list. Fail-safe was just stored as
                // "True" or "False" from bool.ToString.
                case 0:
                    newConfig.Relay1Mode = "Automatic Reset";
                    break;
                case 1:
                    newConfig.Relay1Mode = "Automatic and Manual Reset";
                    break;
                case 2:
                    newConfig.Relay1Mode = "Latched Operation";
                    break;
                case 3:
                    newConfig.Relay1Mode = "Latched Operation with Clear";
                    break;
                case 4:
                    newConfig.Relay1Mode = "Alternating Operation";
                    break;
                case 5:
                    newConfig.Relay1Mode = "Relay Off (Disabled)";
                    break;
            }
            // Set points and delays are stored as typed text.
            newConfig.Relay1SetPoint = txtRA1SetPoint.Text;
            newConfig.Relay1ResetPoint = txtRA1Reset.Text;
            newConfig.Relay1OnDelay = txtRA1Delay.Text;
            newConfig.Relay1OffDelay = txtRA1OffDelay.Text;

            //Relay 2
            newConfig.Relay2FailSafe = cbFailSafe2.Checked.ToString();
            //Mode
            switch (cbRA2Mode.SelectedIndex)
            {
                case 0:
                    newConfig.Relay2Mode = "Automatic Reset";
                    break;
                case 1:
                    newConfig.Relay2Mode = "Automatic and Manual Reset";
                    break;
                case 2:
                    newConfig.Relay2Mode = "Latched Operation";
                    break;
                case 3:
                    newConfig.Relay2Mode = "Latched Operation with Clear";
                    break;
                case 4:
                    newConfig.Relay2Mode = "Alternating Operation";
                    break;
                case 5:
                    newConfig.Relay2Mode = "Relay Off (Disabled)";
                    break;
            }
            newConfig.Relay2SetPoint = txtRA2SetPoint.Text;
            newConfig.Relay2ResetPoint = txtRA2Reset.Text;
            newConfig.Relay2OnDelay = txtRA2Delay.Text;
            newConfig.Relay2OffDelay = txtRA2OffDelay.Text;
            #endregion

            #region Settings

            //PROCESS SETTINGS TAB
            newConfig.Adjust = txtAdjust.Text;
            // Process settings are copied as text, and RS422 becomes "True" or "False".
            newConfig.Filter = txtFilter.Text;
            newConfig.Bypass = txtBypass.Text;
            newConfig.TransmitDelay = txtTransDelay.Text;
            newConfig.RS422 = cbRS422.Checked.ToString();
            newConfig.Cutoff = txtCutoff.Text;

            //INITIALIZE TAB
            switch (cbIntensity.SelectedIndex)
            {
                // The dimming level is the index plus one; for example, index 5 stores "6".
                case 0:
                    newConfig.DisplayDimming = "1";
                    break;
                case 1:
                    newConfig.DisplayDimming = "2";
                    break;
                case 2:
                    newConfig.DisplayDimming = "3";
                    break;
                case 3:
                    newConfig.DisplayDimming = "4";
                    break;
                case 4:
                    newConfig.DisplayDimming = "5";
                    break;
                case 5:
                    newConfig.DisplayDimming = "6";
                    break;
                case 6:
                    newConfig.DisplayDimming = "7";
                    break;
                case 7:
                    newConfig.DisplayDimming = "8";
                    break;
            }

            switch (cbFunctionType.SelectedIndex)
            {
                case 0:
                    newConfig.FunctionType = "Linear";
                    break;
                case 1:
                    newConfig.FunctionType = "Square Root";
                    break;
            }

            // Any label text other than exactly "Not installed", including empty text, stores
            // "Installed".
            if (txtAnalogOutput.Text == "Not installed")
            {
                newConfig.OutputOption = "Not installed";
            }
            else
            {
                newConfig.OutputOption = "Installed";
            }

            newConfig.AnalogOutOutput1 = txtAnalogOutOutput1.Text;
            newConfig.AnalogOutDisplay1 = txtAnalogOutDisplay1.Text;
            newConfig.AnalogOutOutput2 = txtAnalogOutOutput2.Text;
            newConfig.AnalogOutDisplay2 = txtAnalogOutDisplay2.Text;
            newConfig.AnalogOutSensorBreak = txtSensorBreak.Text;

            // The display settings come from the parent form's per-meter state, not from this
            // dialog's controls.
            newConfig.UISettings.ShowDisplayUnits = FormParent.GetShowDisplayUnits(theMeter) ? "True" : "False";
            newConfig.UISettings.Tag = FormParent.GetTag(theMeter);
            newConfig.UISettings.ForeColor = FormParent.GetLabelDisplay(theMeter);
            newConfig.UISettings.DisplayUnits = FormParent.GetEngUnits(theMeter);
            // With exactly 100 meters and this meter enabled, relay mode is forced to "True".
            // Otherwise the parent's relay mode for the meter is used.
            if (FormParent.TotalMeters == 100 && FormParent.meterList[theMeter].IsEnabled)
            {
                newConfig.UISettings.RelayMode = "True";
            }
            else
            {

                newConfig.UISettings.RelayMode = FormParent.GetRelayMode(theMeter) ? "True" : "False";
            }

            //CALIBRATION TAB
            newConfig.CurrentGain = lblGain1.Text;
            // Gain labels 1 to 10 run current, voltage, test, J, K, T, E, RTD 385, RTD 392, analog
            // output. Offsets follow the same order, and the four cold junction labels cover J, K,
            // T and E.
            newConfig.VoltageGain = lblGain2.Text;
            newConfig.TestGain = lblGain3.Text;
            newConfig.TCTypeJGain = lblGain4.Text;
            newConfig.TCTypeKGain = lblGain5.Text;
            newConfig.TCTypeTGain = lblGain6.Text;
            newConfig.TCTypeEGain = lblGain7.Text;
            newConfig.RTD100OhmPT385Gain = lblGain8.Text;
            newConfig.RTD100OhmPT392Gain = lblGain9.Text;
            newConfig.AnalogOutputGain = lblGain10.Text;

            newConfig.CurrentOffset = lblOffset1.Text;
            newConfig.VoltageOffset = lblOffset2.Text;
            newConfig.TestOffset = lblOffset3.Text;
            newConfig.TCTypeJOffset = lblOffset4.Text;
            newConfig.TCTypeKOffset = lblOffset5.Text;
            newConfig.TCTypeTOffset = lblOffset6.Text;
            newConfig.TCTypeEOffset = lblOffset7.Text;
            newConfig.RTD100OhmPT385Offset = lblOffset8.Text;
            newConfig.RTD100OhmPT392Offset = lblOffset9.Text;
            newConfig.AnalogOutputOffset = lblOffset10.Text;

            newConfig.TCTypeJCJRef = lblCJr1.Text;
            newConfig.TCTypeKCJRef = lblCJr2.Text;
            newConfig.TCTypeTCJRef = lblCJr3.Text;
            newConfig.TCTypeECJRef = lblCJr4.Text;
            #endregion
            // With store false, the caller gets the built configuration and neither the JSON store
            // nor configArray changes.
            if (!store)
            {
                return newConfig;
            }

            #region JSON File

            //Update the JSON file, then write to disk
            MVHelper.UpdateConfig("Meter" + theMeter.ToString("00"), newConfig);

            #endregion
            // The in-memory array is updated after the JSON store, so both hold the same object.
            FormParent.configArray[theMeter] = newConfig;
        }
        catch (Exception)
        {
            // Rethrowing with throw; keeps the original stack trace for the caller.
            throw;
        }
        return newConfig;
    }

    /// <summary>
    /// HELPER METHODS FOR FRMMETERCONFIG. THESE DON'T NEED TO BE INCLUDED IN FORMCONFIG
    /// </summary>
    /// <param name="value"></param>
    /// <param name="formattedValue"></param>
    public void FormatDisplayValue(string value, out string formattedValue)
    {
        // Rounds by where the decimal point falls, keeping four significant digits when one to
        // three digits come before it. For example, "1.23456" gives "1.235", "12.347" gives
        // "12.35" and "123.46" gives "123.5". A null value throws at Contains.
        if (value.Contains("."))
        {
            if (value.IndexOf(".") == 0)
            {
                // A leading dot or four or more digits before the dot round to a whole number; no
                // dot at all goes through Convert.ToInt32, which throws on text that is not numeric.
                formattedValue = String.Format("{0:####.}", Convert.ToDecimal(value));
            }
            else if (value.IndexOf(".") == 1)
            {
                formattedValue = Math.Round(Convert.ToDecimal(value), 3).ToString();
            }
            else if (value.IndexOf(".") == 2)
            {
                formattedValue = Math.Round(Convert.ToDecimal(value), 2).ToString();
            }
            else if (value.IndexOf(".") == 3)
            {
                formattedValue = Math.Round(Convert.ToDecimal(value), 1).ToString();
            }
            else
            {
                // For example, "12345.6" formats as "12346".
                formattedValue = String.Format("{0:####.}", Convert.ToDecimal(value));
            }
        }
        else
        {
            formattedValue = String.Format("{0:####.}", Convert.ToInt32(value));
        }
    }


    /// <summary>
    /// Sets a tooltip with the allowed range for each field whose text is numeric; a field with
    /// non-numeric text keeps its previous tooltip. Ranges that depend on the display scale pass
    /// their bounds through MVHelper.MoveDecimalPoint with the digit count taken from cbDecimal.
    /// </summary>
    public void UpdateToolTips()
    {
        // For example, "dd.dd" at index 1 gives 2, and no selection at index -1 gives 4.
        intDecimalPointPosition = 3 - cbDecimal.SelectedIndex;

        if (MVHelper.IsNumeric(txtAdjust.Text))
        {
            // Adjust, bypass, filter, delays and voltage inputs use fixed ranges that ignore the
            // decimal setting.
            toolTip1.SetToolTip(txtAdjust, "Allowed values: -19.9 to 19.9");
        }

        if (MVHelper.IsNumeric(txtAnalogOutDisplay1.Text))
        {
            // Both analog display bounds, "1999" and "9999", are shifted by the same digit count.
            toolTip1.SetToolTip(txtAnalogOutDisplay1, "Allowed values: " + MVHelper.MoveDecimalPoint("1999", intDecimalPointPosition) + " to " +
                MVHelper.MoveDecimalPoint("9999", intDecimalPointPosition));
        }

        if (MVHelper.IsNumeric(txtAnalogOutDisplay2.Text))
        {
            toolTip1.SetToolTip(txtAnalogOutDisplay2, "Allowed values: " + MVHelper.MoveDecimalPoint("1999", intDecimalPointPosition) + " to " +
                MVHelper.MoveDecimalPoint("9999", intDecimalPointPosition));
        }

        if (MVHelper.IsNumeric(txtAnalogOutOutput1.Text))
        {
            toolTip1.SetToolTip(txtAnalogOutOutput1, "Allowed values: " + MVHelper.MoveDecimalPoint("0.00", intDecimalPointPosition) + " to " +
                MVHelper.MoveDecimalPoint("23.99", intDecimalPointPosition));
        }

        if (MVHelper.IsNumeric(txtAnalogOutOutput2.Text))
        {
            toolTip1.SetToolTip(txtAnalogOutOutput2, "Allowed values: " + MVHelper.MoveDecimalPoint("0.00", intDecimalPointPosition) + " to " +
                MVHelper.MoveDecimalPoint("23.99", intDecimalPointPosition));
        }

        if (MVHelper.IsNumeric(txtBypass.Text))
        {
            toolTip1.SetToolTip(txtBypass, "Allowed values: 0.2 to 99.9");
        }

        if (MVHelper.IsNumeric(txtFilter.Text, true))
        {
            toolTip1.SetToolTip(txtFilter, "Allowed values: 0, 2 to 199");
        }

        if (MVHelper.IsNumeric(txtInputCurrent.Text))
        {
            toolTip1.SetToolTip(txtInputCurrent, "Allowed values: " + MVHelper.MoveDecimalPoint("00.00", intDecimalPointPosition) + " to " +
                MVHelper.MoveDecimalPoint("20.00", intDecimalPointPosition));
        }


        if (MVHelper.IsNumeric(txtRA1Reset.Text))
        {
            toolTip1.SetToolTip(txtRA1Reset, "Allowed values: " + MVHelper.MoveDecimalPoint("-1999", intDecimalPointPosition) + " to " +
                MVHelper.MoveDecimalPoint("9999", intDecimalPointPosition));
        }

        if (MVHelper.IsNumeric(txtRA1SetPoint.Text))
        {
            toolTip1.SetToolTip(txtRA1SetPoint, "Allowed values: " + MVHelper.MoveDecimalPoint("-1999", intDecimalPointPosition) + " to " +
                MVHelper.MoveDecimalPoint("9999", intDecimalPointPosition));
        }

        if (MVHelper.IsNumeric(txtRA2Reset.Text))
        {
            toolTip1.SetToolTip(txtRA2Reset, "Allowed values: " + MVHelper.MoveDecimalPoint("-1999", intDecimalPointPosition) + " to " +
                MVHelper.MoveDecimalPoint("9999", intDecimalPointPosition));
        }

        if (MVHelper.IsNumeric(txtRA2SetPoint.Text))
        {
            toolTip1.SetToolTip(txtRA2SetPoint, "Allowed values: " + MVHelper.MoveDecimalPoint("-1999", intDecimalPointPosition) + " to " +
                MVHelper.MoveDecimalPoint("9999", intDecimalPointPosition));
        }

        if (MVHelper.IsNumeric(txtRA1Delay.Text, true))
        {
            toolTip1.SetToolTip(txtRA1Delay, "Allowed values: 0 to 199");
        }

        if (MVHelper.IsNumeric(txtRA1OffDelay.Text, true))
        {
            toolTip1.SetToolTip(txtRA1OffDelay, "Allowed values: 0 to 199");
        }

        if (MVHelper.IsNumeric(txtRA2Delay.Text, true))
        {
            toolTip1.SetToolTip(txtRA2Delay, "Allowed values: 0 to 199");
        }

        if (MVHelper.IsNumeric(txtRA2OffDelay.Text, true))
        {
            toolTip1.SetToolTip(txtRA2OffDelay, "Allowed values: 0 to 199");
        }


        if (MVHelper.IsNumeric(txtScalingCurrentDisplay1.Text))
        {
            toolTip1.SetToolTip(txtScalingCurrentDisplay1, "Allowed values: " + MVHelper.MoveDecimalPoint("-1999", intDecimalPointPosition) + " to " +
                MVHelper.MoveDecimalPoint("9999", intDecimalPointPosition));
        }

        if (MVHelper.IsNumeric(txtScalingCurrentDisplay2.Text))
        {
            toolTip1.SetToolTip(txtScalingCurrentDisplay2, "Allowed values: " + MVHelper.MoveDecimalPoint("-1999", intDecimalPointPosition) + " to " +
                MVHelper.MoveDecimalPoint("9999", intDecimalPointPosition));
        }

        if (MVHelper.IsNumeric(txtScalingCurrentInput1.Text))
        {
            toolTip1.SetToolTip(txtScalingCurrentInput1, "Allowed values: " + MVHelper.MoveDecimalPoint("00.00", intDecimalPointPosition) + " to " +
                MVHelper.MoveDecimalPoint("20.00", intDecimalPointPosition));
        }

        if (MVHelper.IsNumeric(txtScalingCurrentInput2.Text))
        {
            toolTip1.SetToolTip(txtScalingCurrentInput2, "Allowed values: " + MVHelper.MoveDecimalPoint("00.00", intDecimalPointPosition) + " to " +
                MVHelper.MoveDecimalPoint("20.00", intDecimalPointPosition));
        }

        if (MVHelper.IsNumeric(txtScalingVoltageDisplay1.Text))
        {
            toolTip1.SetToolTip(txtScalingVoltageDisplay1, "Allowed values: " + MVHelper.MoveDecimalPoint("-1999", intDecimalPointPosition) + " to " +
                MVHelper.MoveDecimalPoint("9999", intDecimalPointPosition));
        }

        if (MVHelper.IsNumeric(txtScalingVoltageDisplay2.Text))
        {
            toolTip1.SetToolTip(txtScalingVoltageDisplay2, "Allowed values: " + MVHelper.MoveDecimalPoint("-1999", intDecimalPointPosition) + " to " +
                MVHelper.MoveDecimalPoint("9999", intDecimalPointPosition));
        }

        if (MVHelper.IsNumeric(txtScalingVoltageInput1.Text))
        {
            toolTip1.SetToolTip(txtScalingVoltageInput1, "Allowed values: -10.00 to 10.00");
        }

        if (MVHelper.IsNumeric(txtScalingVoltageInput2.Text))
        {
            toolTip1.SetToolTip(txtScalingVoltageInput2, "Allowed values: -10.00 to 10.00");
        }

        if (MVHelper.IsNumeric(txtSensorBreak.Text))
        {
            // Sensor break is reformatted as well as given a tooltip. A positive value gets two
            // decimals, so "3" becomes "3.00"; zero or negative text stays as typed. The
            // conversion runs only after the numeric check has passed.
            float value = Convert.ToSingle(txtSensorBreak.Text);

            if (value > 0)
            {
                txtSensorBreak.Text = value.ToString("0.00");
            }

            toolTip1.SetToolTip(txtSensorBreak, "Allowed values: " + MVHelper.MoveDecimalPoint("0.00", intDecimalPointPosition) + " to " +
                MVHelper.MoveDecimalPoint("23.99", intDecimalPointPosition));
        }

        // Transmit delay, like the relay delays, uses the fixed range 0 to 199.
        if (MVHelper.IsNumeric(txtTransDelay.Text, true))
        {
            toolTip1.SetToolTip(txtTransDelay, "Allowed values: 0 to 199");
        }
    }
}
}
