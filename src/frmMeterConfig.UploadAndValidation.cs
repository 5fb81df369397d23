/*
 * Writes the settings shown on the meter configuration form to the connected meter, and keeps the
 * form's inputs consistent and in range while they are edited. UploadSettings stops polling and
 * the keep-alive timer, asks for confirmation and reads the firmware version. It then either sends
 * a fixed sequence of commands itself or hands off to a version-specific upload method, and
 * afterwards rebuilds the config from the controls and saves it under the meter's id. The shared
 * fields TotalQueries and PercentDone carry progress; only a final value of at least 100 produces
 * the success message, which dialogTimer later dismisses. The Set methods turn stored bit codes
 * back into combo box selections, the relay mode handlers couple the two relay combos, the
 * Validating handlers reject or clamp text box values, and the key handler maps Ctrl shortcuts to
 * menu actions.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Timers;
using System.Windows.Forms;
using System.Threading;
using System.Text;
using System.Globalization;

namespace MeterView
{
    public partial class frmMeterConfig : Form
    {
        /// <summary>
        /// Communication is stopped and the keep-alive timer turned off before the confirmation
        /// prompt, so a No answer returns with both still off; this method does not turn either
        /// back on.
        /// </summary>
        public void UploadSettings()
        {
            // DataToWrite holds each command payload in turn, and each block below starts it with
            // a fresh assignment before appending to it.
            string DataToWrite = string.Empty;
            string firmwareVersion = string.Empty;
            string productId = string.Empty;
            // i counts only the commands the meter accepted, and it is the numerator of
            // PercentDone on the first-generation path.
            int i = 0;

            FormParent.StopComm();
            FormParent.GetCurrentMeter().PdcComm.SetKeepAliveTimerState(false);

            try
            {
                // Any answer but Yes returns before the progress button appears or any command
                // goes out, and it also skips the resync and save at the end.
                var result = MessageBox.Show("Overwrite current meter settings?", "MeterView 3", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result != DialogResult.Yes)
                    return;

                ShowProgressButton("0% completed");
                // The firmware version returned here, not the product id, is what chooses the
                // upload path below.
                FormParent.GetCurrentMeter().PdcComm.DetectFirmwareVersion(out firmwareVersion, out productId);
                // The firmware version is parsed as a float and compared against version ranges.
                // For example, 1.x takes the inline sequence, 2.0–2.49 takes Upload20Settings,
                // 2.5–2.99 takes Upload25Settings, and 3.0 or above takes Upload30Settings. A
                // value below 1.0 writes nothing, but the config is still resynced and saved
                // afterwards.
                var DetectedFirmware = Convert.ToSingle(firmwareVersion, CultureInfo.InvariantCulture);

                // A firmware string that is not a number throws in the conversion above and goes
                // straight to the catch, so nothing is written or saved. The ranges are half-open:
                // exactly 2.0 takes the second branch and exactly 3.0 takes the last.
                if (DetectedFirmware >= 1.0 && DetectedFirmware < 2.0)
                {
                    // Sixteen matches the number of Upload calls in this branch, so when every
                    // call succeeds i ends at 16 and PercentDone at exactly 100.
                    TotalQueries = 16;
                    // COMMAND 20, 0-F - SMARTMPUT: scaling, type of input we're using. 
                    int dp = Convert.ToInt32(config.DecimalPointI);

                    //*** INPUT TYPE  ***\\ 
                    DataToWrite = "000100011"; // B  7 6 5 4 3 2 1

                    //*** DECIMAL POINT ***\\
                    if (dp == 3)
                    {
                        DataToWrite += "001";
                    }
                    else if (dp == 2)
                    {
                        DataToWrite += "010";
                    }
                    else if (dp == 1)
                    {
                        DataToWrite += "011";
                    }
                    else if (dp == 0)
                    {
                        DataToWrite += "110";
                    }

                    //  temp(-)   units    sensor type
                    DataToWrite += "0100";
                    // The bit string is nine fixed digits, three decimal-point digits and four
                    // more, sixteen in all. A dp outside 0 to 3 adds no decimal digits and leaves
                    // thirteen.
                    DataToWrite = MVHelper.Bin2Hex(DataToWrite);
                    // Only a command that the meter answered counts, so one that fails keeps the
                    // sequence below 100% and the success message away.
                    if (Upload("20", DataToWrite))
                        i++;

                    // The counter is divided as a double and scaled to a percentage. After the first
                    // of 16 steps it is 1 / 16 * 100 = 6.25.
                    PercentDone = i / (TotalQueries + 0.0d) * 100;

                    // The button is redrawn only at some steps, but PercentDone is recomputed
                    // after every command, so the final value is right even where no redraw
                    // follows.
                    UpdateProgressButton(PercentDone);

                    // COMMAND 32, 0-F - SMART: current scaling
                    if (Upload("32", ""))
                        i++;
                    PercentDone = i / (TotalQueries + 0.0d) * 100;

                    // display2     input2 
                    DataToWrite = "0000" + String.Format("{0:X}", MVHelper.MoveDecimalPoint(txtScalingCurrentDisplay1.Text, 0));
                    // Left-padding with zeros and keeping the last four characters fixes the hex
                    // value at four digits. A value formatted as 1F4 becomes 00001F4 and then
                    // 01F4, and anything above FFFF loses its high digits.
                    DataToWrite = DataToWrite.Substring(DataToWrite.Length - 4, 4);
                    // The same four digits are appended a second time, one copy for each display
                    // field, which gives for example 01F401F4.
                    DataToWrite += DataToWrite.Substring(DataToWrite.Length - 4, 4); // SHOW 1, SHOW 2
                    // Each four-digit half is byte-swapped so that its low byte comes first. For
                    // example, 01F401F4 is rebuilt from F4, 01, F4, 01 into F401F401.
                    DataToWrite = DataToWrite.Substring(2, 2) + DataToWrite.Substring(0, 2) + DataToWrite.Substring(DataToWrite.Length - 2, 2) + DataToWrite.Substring(4,2);


                    // 38 is placed in front of the eight swapped digits to form this EF payload.
                    if (Upload("EF", "38" + DataToWrite))
                        i++;
                    // The config field takes the text box value whether or not the upload
                    // succeeded, and the same holds for every config assignment in this branch.
                    config.CurrentDisplay1 = txtScalingCurrentDisplay1.Text;
                    PercentDone = i / (TotalQueries + 0.0d) * 100;
                    UpdateProgressButton(PercentDone);

                    // INPUT
                    DataToWrite = String.Format("{0:X}", 48) + MVHelper.FloatToHex(100 * Convert.ToSingle(txtScalingCurrentInput1.Text));
                    // Formatting 48 with X gives the two-character prefix 30. The input is
                    // multiplied by 100 before FloatToHex, so 4 becomes 400. Convert.ToSingle here
                    // follows the current culture, unlike the invariant parse of the firmware
                    // string, and non-numeric text throws into the catch.
                    if (Upload("EF", DataToWrite))
                        i++;
                    PercentDone = i / (TotalQueries + 0.0d) * 100;
                    if (Upload("EF", "I")) //TRIGUPD_CHAR
                        i++;
                    PercentDone = i / (TotalQueries + 0.0d) * 100;
                    UpdateProgressButton(PercentDone);
                    config.CurrentInput1 = txtScalingCurrentInput1.Text;

                    // The pause follows the trigger command and comes before the next command 20,
                    // holding this method for half a second.
                    Thread.Sleep(500); //We have to give the meter a second before writing this command after writing the other one. 


                    // ****************** COMMAND 20, 0-F 
                    int rPt = 0;
                    DataToWrite = "000000001"; //Low Span/High Span
                    // rPt is assigned 0 just above, so only the last branch runs and the payload
                    // is built from 000000001, 110 and 0100.
                    if (rPt == 3)
                    {
                        DataToWrite += "001";
                    }
                    else if (rPt == 2)
                    {
                        DataToWrite += "010";
                    }
                    else if (rPt == 1)
                    {
                        DataToWrite += "011";
                    }
                    else if (rPt == 0)
                    {
                        DataToWrite += "110";
                    }
                    //  temp(-)   units    sensor type
                    DataToWrite += "0100";
                    DataToWrite = MVHelper.Bin2Hex(DataToWrite);
                    // This command 20 payload differs from the first one in its leading nine
                    // digits, and it always uses the decimal code 110.
                    if (Upload("20", DataToWrite))
                        i++;
                    PercentDone = i / (TotalQueries + 0.0d) * 100;
                    UpdateProgressButton(PercentDone);

                    // COMMAND 32, 0-F - SMART: current scaling
                    if (Upload("32", ""))
                        i++;
                    PercentDone = i / (TotalQueries + 0.0d) * 100;
                    UpdateProgressButton(PercentDone);


                    // display2     input2 
                    DataToWrite = "0000" + String.Format("{0:X}", MVHelper.MoveDecimalPoint(txtScalingVoltageDisplay1.Text, 0));
                    // The voltage display text goes through the same padding, duplication and byte
                    // swap as the current display value.
                    DataToWrite = DataToWrite.Substring(DataToWrite.Length - 4, 4);
                    DataToWrite += DataToWrite.Substring(DataToWrite.Length - 4, 4); // SHOW 1, SHOW 2
                    DataToWrite = DataToWrite.Substring(2, 2) + DataToWrite.Substring(0, 2) + DataToWrite.Substring(DataToWrite.Length - 2, 2) + DataToWrite.Substring(4, 2);


                    // Here the prefix 48 is used directly as text, whereas the input writes build
                    // their prefix by formatting a number as hex.
                    if (Upload("EF", "48" + DataToWrite))
                        i++;
                    PercentDone = i / (TotalQueries + 0.0d) * 100;
                    UpdateProgressButton(PercentDone);
                    config.VoltageDisplay1 = txtScalingVoltageDisplay1.Text;
                    
                    // INPUT 1: Low Span
                    DataToWrite = String.Format("{0:X}", 64) + MVHelper.FloatToHex(100 * Convert.ToSingle(txtScalingVoltageInput1.Text));
                    // 64 formats as the prefix 40, and the low-span input is scaled by 100 before
                    // conversion.
                    if (Upload("EF", DataToWrite))
                        i++;
                    PercentDone = i / (TotalQueries + 0.0d) * 100;
                    UpdateProgressButton(PercentDone);
                    config.VoltageInput1 = txtScalingVoltageInput1.Text;

                    // INPUT 2: High Span
                    DataToWrite = String.Format("{0:X}", 68) + MVHelper.FloatToHex(100 * Convert.ToSingle(txtScalingVoltageInput2.Text));
                    // 68 formats as the prefix 44 for the high-span input, which is also scaled by
                    // 100.
                    if (Upload("EF", DataToWrite))
                        i++;
                    PercentDone = i / (TotalQueries + 0.0d) * 100;
                    UpdateProgressButton(PercentDone);
                    config.VoltageInput2 = txtScalingVoltageInput2.Text;

                    // TRIGGER UPDATE
                    if (Upload("33", "V"))
                        i++;
                    PercentDone = i / (TotalQueries + 0.0d) * 100;
                    UpdateProgressButton(PercentDone);

                    Thread.Sleep(500); //We have to give the meter a second before writing this command after writing the other one. 

                    // ****************** COMMAND 20, 0-F                 
                    if (cbInputType.SelectedIndex == 0)
                    {
                        // Each of these eight-digit codes is one that SetInputType maps back to
                        // the same index, so a saved code restores the same selection. An index
                        // outside 0 to 3 leaves the previous payload text in place, and the digits
                        // below are appended to it.
                        DataToWrite = "00010001";
                    }
                    else if (cbInputType.SelectedIndex == 1)
                    {
                        DataToWrite = "00000000";
                    }
                    else if (cbInputType.SelectedIndex == 2)
                    {
                        // Smart Input Type - 4(20mA) or 5(100mVtc)
                        DataToWrite = "00100011";
                    }
                    else if (cbInputType.SelectedIndex == 3)
                    {
                        // Smart Input Type - temperature (RTD)
                        DataToWrite = "00100010";
                    }

                    // This adds one digit for the temperature unit: index 1 gives 0 and index 0
                    // gives 1, and SetTempUnits reverses that pairing. With no selection (index
                    // -1) the digit is 2.
                    DataToWrite += Math.Abs(cbTemperature.SelectedIndex - 1);

                    // Decimal index 0, 1, 2 or 3 appends 001, 010, 011 or 110, and any other index
                    // appends nothing.
                    if (cbDecimal.SelectedIndex == 0)
                    {
                        DataToWrite += "001";
                    }
                    else if (cbDecimal.SelectedIndex == 1)
                    {
                        DataToWrite += "010";
                    }
                    else if (cbDecimal.SelectedIndex == 2)
                    {
                        DataToWrite += "011";
                    }
                    else if (cbDecimal.SelectedIndex == 3)
                    {
                        DataToWrite += "110";
                    }


                    // RTD input (index 3) uses the two RTD codes. Every other input type takes a
                    // thermocouple code for sensor indexes 0 to 4, and a higher index appends
                    // nothing.
                    if (cbInputType.SelectedIndex == 3)
                    {
                        if (cbTempSensor.SelectedIndex == 0)
                            DataToWrite += "0101"; // 385
                        else
                            DataToWrite += "0110"; // 392
                    }
                    else
                    {
                        if (cbTempSensor.SelectedIndex == 0)
                            DataToWrite += "0000"; //J
                        else if (cbTempSensor.SelectedIndex == 1)
                            DataToWrite += "0001"; //K
                        else if (cbTempSensor.SelectedIndex == 2)
                            DataToWrite += "0010";//T
                        else if (cbTempSensor.SelectedIndex == 3)
                            DataToWrite += "0011";//T
                        else if (cbTempSensor.SelectedIndex == 4)
                            DataToWrite += "0100";
                    }


                    // When every field matched, the string is 8 + 1 + 3 + 4 = 16 binary digits
                    // before Bin2Hex.
                    DataToWrite = MVHelper.Bin2Hex(DataToWrite);
                    if (Upload("20", DataToWrite))
                        i++;

                    PercentDone = i / (TotalQueries + 0.0d) * 100;
                    UpdateProgressButton(PercentDone);
                    // ******************* COMMAND 32, 0-F
                    if (cbDecimal.SelectedIndex == 0)
                    {
                        DataToWrite = "0.0";
                    }
                    else if (cbDecimal.SelectedIndex == 1)
                    {
                        DataToWrite = "0.00";
                    }
                    else if (cbDecimal.SelectedIndex == 2)
                    {
                        DataToWrite = "0.000";
                    }
                    else if (cbDecimal.SelectedIndex == 3)
                    {
                        DataToWrite = "0";
                    }

                    if (Upload("32", ""))
                        i++;
                    PercentDone = i / (TotalQueries + 0.0d) * 100;

                    UpdateProgressButton(PercentDone);

                    // ADJUST
                    if (Convert.ToSingle(txtAdjust.Text) < 0)
                    {
                        // The sign comes from the parsed text, because Math.Abs drops it from the
                        // digits. If MoveDecimalPoint yields -25, the payload is -000025. {0:000}
                        // pads to three digits without truncating, so 1000 or more gives a longer
                        // string.
                        DataToWrite = "-000" + string.Format("{0:000}", Math.Abs(Convert.ToInt32(MVHelper.MoveDecimalPoint(txtAdjust.Text, 0))));
                    }
                    else
                    {
                        // Zero takes this branch and is sent with a plus sign, as +000000.
                        DataToWrite = "+000" + string.Format("{0:000}", Math.Abs(Convert.ToInt32(MVHelper.MoveDecimalPoint(txtAdjust.Text, 0))));
                    }

                    if (Upload("24", DataToWrite))
                        i++;
                    PercentDone = i / (TotalQueries + 0.0d) * 100;
                    UpdateProgressButton(PercentDone);
                    config.Adjust = txtAdjust.Text;

                    // FILTER
                    DataToWrite = "+000" + string.Format("{0:000}", Math.Abs(Convert.ToInt32(MVHelper.MoveDecimalPoint(txtFilter.Text, 0))));
                    // Filter always carries a plus sign, and Math.Abs makes its digits
                    // non-negative, so -5 would go out as +000005.
                    if (Upload("22", DataToWrite))
                        i++;
                    PercentDone = i / (TotalQueries + 0.0d) * 100;
                    UpdateProgressButton(PercentDone);
                    config.Filter = txtFilter.Text;

                    // BYPASS
                    DataToWrite = "+000" + string.Format("{0:000}", Math.Abs(Convert.ToInt32(MVHelper.MoveDecimalPoint(txtBypass.Text, 0))));
                    // Bypass is formatted the same way as the filter and sent as command 23.
                    if (Upload("23", DataToWrite))
                        i++;
                    PercentDone = i / (TotalQueries + 0.0d) * 100;
                    UpdateProgressButton(PercentDone);
                    config.Bypass = txtBypass.Text;
                }
                else if (DetectedFirmware >= 2.0 && DetectedFirmware < 2.5)
                {
                    // The progress denominators: 28 steps for the 2.0 sequence, 36 for 2.5.
                    TotalQueries = 28;
                    Upload20Settings();
                }    
                else if (DetectedFirmware >= 2.5 && DetectedFirmware < 3.0)
                {
                    TotalQueries = 36;
                    Upload25Settings();
                }
                else if (DetectedFirmware >= 3.0)
                {
                    // TotalQueries is not assigned on this branch, so it keeps whatever value the
                    // field already held.
                    Upload30Settings();
                }


                // This resync runs after every firmware branch, including a version below 1.0 that
                // sent nothing. It replaces config with a new result, so the field assignments
                // made above do not survive it.
                config = SyncConfigSettingsToFormControls(-1);
                // The save key is Meter followed by the id in two digits, so meter 3 is stored as
                // Meter03.
                MVHelper.UpdateConfig("Meter" + FormParent.GetCurrentMeterId().ToString("00"), config);

                

                // If any command failed, PercentDone stays below 100. Then no success message or
                // log entry appears, and the progress button is not hidden here.
                if (PercentDone >= 100)
                {
                    // Hide progress bar
                    UpdateProgressButton(100);
                    // The timer arms a 3-second auto-close. dialogTimer_Tick sends ESC, which dismisses
                    // the success message box below if the operator has not already closed it.
                    dialogTimer.Interval = 3000;
                    dialogTimer.Enabled = true;
                    HideProgressButton(true);
                    toolStripStatusLabel1.Text = "Source of configuration: Meter at address " + FormParent.GetCurrentMeter().Address;
                    // The message box blocks until the operator closes it or the timer's ESC
                    // arrives.
                    MessageBox.Show("Settings successfully written to the meter.");
                    // Success is logged only after the message box has closed.
                    MVLogWriter.LogEvent("Settings successfully written to meter " + FormParent.GetCurrentMeterId().ToString("00"), false);
                }
            }
            catch (Exception ex)
            {
                // Each level of the exception chain adds its message and stack trace to the
                // builder, starting with the outermost.
                StringBuilder sb = new StringBuilder();
                Exception current = ex;
                while (current != null)
                {
                    sb.AppendLine(current.Message);
                    sb.AppendLine(current.StackTrace);
                    current = current.InnerException;
                    // The log call sits inside the loop and passes the whole builder, so a chain
                    // of two writes the outer level alone and then the outer and inner levels
                    // together.
                    MVLogWriter.LogEvent(sb.ToString(), false);
                }
            
                // A shorter summary of only the outermost exception is logged after the chain and
                // shown to the operator.
                string ExceptionReceived = "Exception caught in UploadSettings: " + ex.Message;
                MVLogWriter.LogEvent(ExceptionReceived, false);
                MessageBox.Show(ExceptionReceived, "MeterView 3", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Disabling the timer first makes it fire only once per arming. SendKeys delivers ESC to
        /// whichever window is active at that moment.
        /// </summary>
        private void dialogTimer_Tick(object sender, EventArgs e)
        {
            dialogTimer.Enabled = false;
            SendKeys.Send("{ESC}");
        }

        /// <summary>
        /// Choosing Alternating Operation here forces relay 2 into the same mode and disables its
        /// combo. The partner's handler is detached while its selection changes; otherwise it would
        /// run, set this combo again and disable it too. Relay Off disables only relay 1's fields
        /// and leaves cbRA2Mode's enabled state as it was, and only the last branch re-enables
        /// cbRA2Mode.
        /// </summary>
        private void cbRA1Mode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbRA1Mode.SelectedItem.ToString() == "Alternating Operation")
            {
                cbRA2Mode.SelectedIndexChanged -= cbRA2Mode_SelectedIndexChanged;
                cbRA2Mode.SelectedItem = "Alternating Operation";
                cbRA2Mode.Enabled = false;
                cbRA2Mode.SelectedIndexChanged += cbRA2Mode_SelectedIndexChanged;
            }
            else if (cbRA1Mode.SelectedItem.ToString().Equals("Relay Off (Disabled)"))
            {
                // Disable this relay's controls
                txtRA1Delay.Enabled = false;
                txtRA1OffDelay.Enabled = false;
                txtRA1Reset.Enabled = false;
                txtRA1SetPoint.Enabled = false;
            }
            else
            {
                cbRA2Mode.Enabled = true;
                txtRA1Delay.Enabled = true;
                txtRA1OffDelay.Enabled = true;
                txtRA1Reset.Enabled = true;
                txtRA1SetPoint.Enabled = true;
            }

        }

        /// <summary>
        /// This mirrors the relay 1 handler with the roles swapped: Alternating Operation here
        /// forces and locks cbRA1Mode, whose handler is detached during the change.
        /// </summary>
        private void cbRA2Mode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbRA2Mode.SelectedItem.ToString() == "Alternating Operation")
            {
                cbRA1Mode.SelectedIndexChanged -= cbRA1Mode_SelectedIndexChanged;
                cbRA1Mode.SelectedItem = "Alternating Operation";
                cbRA1Mode.Enabled = false;
                cbRA1Mode.SelectedIndexChanged += cbRA1Mode_SelectedIndexChanged;
            }
            else if (cbRA2Mode.SelectedItem.ToString().Equals("Relay Off (Disabled)"))
            {
                // Disable this relay's controls
                txtRA2Delay.Enabled = false;
                txtRA2OffDelay.Enabled = false;
                txtRA2Reset.Enabled = false;
                txtRA2SetPoint.Enabled = false;
            }
            else
            {
                cbRA1Mode.Enabled = true;
                txtRA2Delay.Enabled = true;
                txtRA2OffDelay.Enabled = true;
                txtRA2Reset.Enabled = true;
                txtRA2SetPoint.Enabled = true;
            }
        }

        /// <summary>
        /// Setting Cancel keeps focus in the box until the text passes, and IsNumeric decides what
        /// counts as numeric.
        /// </summary>
        private void txtCutoff_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!MVHelper.IsNumeric(txtCutoff.Text, false))
            {
                e.Cancel = true;
                MessageBox.Show("Cutoff value must contain a numeric value", "Error");
            }
        }

        // *********************
        // These functions are for sync'ing our form data to a loaded config object.

        public void SetInputType(string inputType)
        {
            // Two codes select index 2, 00100011 and 00110011. Any unknown code shows an error and
            // leaves the current selection untouched.
            if (inputType.Equals("00000000")) //0000 0000
                cbInputType.SelectedIndex = 1;
            else if (inputType.Equals("00100010")) //00100010
                cbInputType.SelectedIndex = 3;
            else if (inputType.Equals("00100011")
                || inputType.Equals("00110011")) //00110011
                cbInputType.SelectedIndex = 2;
            else if (inputType.Equals("00010001"))
                cbInputType.SelectedIndex = 0;
            else
                MessageBox.Show("Invalid Input Type specified.", "MeterView 3", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Unmatched codes are ignored without a message, leaving cbDecimal as it was.
        /// </summary>
        public void SetDecimalPoint(string inputDP)
        {
            if (inputDP.Equals("110"))
                cbDecimal.SelectedIndex = 3;
            else if (inputDP.Equals("010"))
                cbDecimal.SelectedIndex = 1;
            else if (inputDP.Equals("001"))
                cbDecimal.SelectedIndex = 2;
            else if (inputDP.Equals("011"))
                cbDecimal.SelectedIndex = 0;
        }

        public void SetSensorType(string st)
        {
            // Selection is by item text, so these strings must match the combo's items exactly,
            // and an unknown code changes nothing.
            switch (st)
            {
                case "0101":
                    cbTempSensor.SelectedItem = "100 Ohm Pt RTD (385)";
                    break;
                case "0110":
                    cbTempSensor.SelectedItem = "100 Ohm Pt RTD (392)";
                    break;
                case "0000":
                    cbTempSensor.SelectedItem = "Type J";
                    break;
                case "0001":
                    cbTempSensor.SelectedItem = "Type K";
                    break;
                case "0010":
                    cbTempSensor.SelectedItem = "Type T";
                    break;
                case "0011":
                    cbTempSensor.SelectedItem = "Type T (0.1°)";
                    break;
                case "0100":
                    cbTempSensor.SelectedItem = "Type E";
                    break;
                default:
                    break;
            }
        }


        public void SetTempUnits(string s)
        {
            // Only exactly "0" selects index 1, and any other string selects index 0.
            if (s.Equals("0"))
                cbTemperature.SelectedIndex = 1;
            else
                cbTemperature.SelectedIndex = 0;

        }

        private void cbTempSensor_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The sensor decides the decimal setting for temperature inputs only. Of those, only
            // sensor index 3 allows it, and it forces index 2; every other sensor locks cbDecimal
            // at whatever it last held.
            if (cbInputType.SelectedIndex != 2 && cbInputType.SelectedIndex != 3)
            {
                // Input types 0 and 1 stop here, so sensor changes leave cbDecimal's enabled state
                // alone for them.
                return;
            }
            if (cbTempSensor.SelectedIndex == 3) 
            {
                cbDecimal.Enabled = true;
                cbDecimal.SelectedIndex = 2;
            }
            else
                cbDecimal.Enabled = false;
        }


        /// <summary>
        /// TryParse follows the current culture. The message box offers OK and Cancel, but either
        /// answer only closes it, and setting Cancel on the event keeps focus in the box.
        /// </summary>
        private void txtScalingCurrentInput1_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            double result;
            if (!double.TryParse(txtScalingCurrentInput1.Text, out result))
            {
                e.Cancel = true;
                MessageBox.Show("Please enter a numeric value.", "MeterView 3.3", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Cuts a number to a fixed width of x digits plus a sign and a decimal point, truncating
        /// rather than rounding. A plus sign is added for zero and for positive numbers, and F50
        /// always contains a point for finite numbers, so the first branch runs. With x = 4, 3.5
        /// gives +3.500 and -12.25 gives -12.25; with x = 3, 2.999 gives +2.99, not +3.00. The F50
        /// text is at least 53 characters long, so padding adds zeros only when x exceeds 51.
        /// </summary>
        public string FormatNumDigits(double number, int x)
        {

            string val = (number >= 0 ? "+" : "") + number.ToString("F50", CultureInfo.InvariantCulture);
            if (val.Contains("."))
            {
                if (val.Length > (x + 2))
                    return val.Substring(0, x + 2);
                else return val.Insert(val.Length, new String('0', (x + 2) - val.Length));
            }
            else
            {
                if (val.Length > (x + 1))
                    return val.Substring(0, x + 1);
                else return val.Insert(1, new String('0', (x + 1) - val.Length));
            }

        }

        /// <summary>
        /// This applies the same numeric check as the first current input.
        /// </summary>
        private void txtScalingCurrentInput2_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            double result;
            if (!double.TryParse(txtScalingCurrentInput2.Text, out result))
            {
                e.Cancel = true;
                MessageBox.Show("Please enter a numeric value.", "MeterView 3.3", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// If parsing fails, result is 0 and the switch still runs, so the text is rewritten to a
        /// formatted zero such as 0.000 while Cancel keeps focus. The limits depend on cbDecimal:
        /// at index 0 the range is -1.99 to 9.99 with three decimals, so 5 becomes 5.000 and 12
        /// becomes 9.99. With no selection the text is left alone.
        /// </summary>
        private void txtScalingCurrentDisplay1_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            double result;
            if (!double.TryParse(txtScalingCurrentDisplay1.Text, out result))
            {
                e.Cancel = true;
                MessageBox.Show("Please enter a numeric value.", "MeterView 3.3", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
            }

            switch (cbDecimal.SelectedIndex)
            {
                case 0:
                    // A value exactly at a limit is replaced by the literal text, so -1.99 shows
                    // as -1.99 rather than -1.990.
                    if (result <= -1.99)
                        txtScalingCurrentDisplay1.Text = "-1.99";
                    else if (result >= 9.99)
                        txtScalingCurrentDisplay1.Text = "9.99";
                    else
                        txtScalingCurrentDisplay1.Text = result.ToString("F3");
                    break;
                case 1:
                    if (result <= -19.99)
                        txtScalingCurrentDisplay1.Text = "-19.99";
                    else if (result >= 99.99)
                        txtScalingCurrentDisplay1.Text = "99.99";
                    else
                        txtScalingCurrentDisplay1.Text = result.ToString("F2");
                    break;
                case 2:
                    if (result <= -199.9)
                        txtScalingCurrentDisplay1.Text = "-199.9";
                    else if (result >= 999.9)
                        txtScalingCurrentDisplay1.Text = "999.9";
                    else
                        txtScalingCurrentDisplay1.Text = result.ToString("F1");
                    break;
                case 3:
                    if (result <= -1999)
                        txtScalingCurrentDisplay1.Text = "-1999";
                    else if (result >= 9999)
                        txtScalingCurrentDisplay1.Text = "9999";
                    else
                        txtScalingCurrentDisplay1.Text = result.ToString("F0");
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// The same clamping as the first current display, by the same cbDecimal index, is applied
        /// to this box.
        /// </summary>
        private void txtScalingCurrentDisplay2_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            double result;
            if (!double.TryParse(txtScalingCurrentDisplay2.Text, out result))
            {
                e.Cancel = true;
                MessageBox.Show("Please enter a numeric value.", "MeterView 3.3", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
            }

            switch (cbDecimal.SelectedIndex)
            {
                case 0:
                    if (result <= -1.99)
                        txtScalingCurrentDisplay2.Text = "-1.99";
                    else if (result >= 9.99)
                        txtScalingCurrentDisplay2.Text = "9.99";
                    else
                        txtScalingCurrentDisplay2.Text = result.ToString("F3");
                    break;
                case 1:
                    if (result <= -19.99)
                        txtScalingCurrentDisplay2.Text = "-19.99";
                    else if (result >= 99.99)
                        txtScalingCurrentDisplay2.Text = "99.99";
                    else
                        txtScalingCurrentDisplay2.Text = result.ToString("F2");
                    break;
                case 2:
                    if (result <= -199.9)
                        txtScalingCurrentDisplay2.Text = "-199.9";
                    else if (result >= 999.9)
                        txtScalingCurrentDisplay2.Text = "999.9";
                    else
                        txtScalingCurrentDisplay2.Text = result.ToString("F1");
                    break;
                case 3:
                    if (result <= -1999)
                        txtScalingCurrentDisplay2.Text = "-1999";
                    else if (result >= 9999)
                        txtScalingCurrentDisplay2.Text = "9999";
                    else
                        txtScalingCurrentDisplay2.Text = result.ToString("F0");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// This applies the same numeric check as the current inputs.
        /// </summary>
        private void txtScalingVoltageInput1_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            double result;
            if (!double.TryParse(txtScalingVoltageInput1.Text, out result))
            {
                e.Cancel = true;
                MessageBox.Show("Please enter a numeric value.", "MeterView 3.3", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// This applies the same numeric check as the low-span voltage input.
        /// </summary>
        private void txtScalingVoltageInput2_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            double result;
            if (!double.TryParse(txtScalingVoltageInput2.Text, out result))
            {
                e.Cancel = true;
                MessageBox.Show("Please enter a numeric value.", "MeterView 3.3", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The same clamping as the current displays, including the rewrite to a formatted zero
        /// after a failed parse, is applied to this box.
        /// </summary>
        private void txtScalingVoltageDisplay1_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            double result;
            if (!double.TryParse(txtScalingVoltageDisplay1.Text, out result))
            {
                e.Cancel = true;
                MessageBox.Show("Please enter a numeric value.", "MeterView 3.3", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
            }

            switch (cbDecimal.SelectedIndex)
            {
                case 0:
                    if (result <= -1.99)
                        txtScalingVoltageDisplay1.Text = "-1.99";
                    else if (result >= 9.99)
                        txtScalingVoltageDisplay1.Text = "9.99";
                    else
                        txtScalingVoltageDisplay1.Text = result.ToString("F3");
                    break;
                case 1:
                    if (result <= -19.99)
                        txtScalingVoltageDisplay1.Text = "-19.99";
                    else if (result >= 99.99)
                        txtScalingVoltageDisplay1.Text = "99.99";
                    else
                        txtScalingVoltageDisplay1.Text = result.ToString("F2");
                    break;
                case 2:
                    if (result <= -199.9)
                        txtScalingVoltageDisplay1.Text = "-199.9";
                    else if (result >= 999.9)
                        txtScalingVoltageDisplay1.Text = "999.9";
                    else
                        txtScalingVoltageDisplay1.Text = result.ToString("F1");
                    break;
                case 3:
                    if (result <= -1999)
                        txtScalingVoltageDisplay1.Text = "-1999";
                    else if (result >= 9999)
                        txtScalingVoltageDisplay1.Text = "9999";
                    else
                        txtScalingVoltageDisplay1.Text = result.ToString("F0");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The same clamping as the other display boxes is applied to this box.
        /// </summary>
        private void txtScalingVoltageDisplay2_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            double result;
            if (!double.TryParse(txtScalingVoltageDisplay2.Text, out result))
            {
                e.Cancel = true;
                MessageBox.Show("Please enter a numeric value.", "MeterView 3.3", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
            }

            switch (cbDecimal.SelectedIndex)
            {
                case 0:
                    if (result <= -1.99)
                        txtScalingVoltageDisplay2.Text = "-1.99";
                    else if (result >= 9.99)
                        txtScalingVoltageDisplay2.Text = "9.99";
                    else
                        txtScalingVoltageDisplay2.Text = result.ToString("F3");
                    break;
                case 1:
                    if (result <= -19.99)
                        txtScalingVoltageDisplay2.Text = "-19.99";
                    else if (result >= 99.99)
                        txtScalingVoltageDisplay2.Text = "99.99";
                    else
                        txtScalingVoltageDisplay2.Text = result.ToString("F2");
                    break;
                case 2:
                    if (result <= -199.9)
                        txtScalingVoltageDisplay2.Text = "-199.9";
                    else if (result >= 999.9)
                        txtScalingVoltageDisplay2.Text = "999.9";
                    else
                        txtScalingVoltageDisplay2.Text = result.ToString("F1");
                    break;
                case 3:
                    if (result <= -1999)
                        txtScalingVoltageDisplay2.Text = "-1999";
                    else if (result >= 9999)
                        txtScalingVoltageDisplay2.Text = "9999";
                    else
                        txtScalingVoltageDisplay2.Text = result.ToString("F0");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only whole numbers from 0 to 199 pass. Empty or non-integer text raises FormatException
        /// and is rejected the same way, while text too large for an int raises OverflowException,
        /// which this catch does not handle.
        /// </summary>
        private void txtRA1Delay_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                int result = Int32.Parse(txtRA1Delay.Text);
                if (result < 0 || result > 199)
                {
                    e.Cancel = true;
                    MessageBox.Show("Please enter an integer value between 0 and 199");
                }
            }
            catch (FormatException)
            {
                e.Cancel = true;
                MessageBox.Show("Please enter an integer value between 0 and 199");
            }
        }

        /// <summary>
        /// This applies the same 0 to 199 integer rule as the relay 1 delay.
        /// </summary>
        private void txtRA1OffDelay_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                int result = Int32.Parse(txtRA1OffDelay.Text);
                if (result < 0 || result > 199)
                {
                    e.Cancel = true;
                    MessageBox.Show("Please enter an integer value between 0 and 199");
                }
            }
            catch (FormatException)
            {
                e.Cancel = true;
                MessageBox.Show("Please enter an integer value between 0 and 199");
            }
            
        }

        /// <summary>
        /// This applies the same 0 to 199 integer rule as the relay 1 delays.
        /// </summary>
        private void txtRA2Delay_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                int result = Int32.Parse(txtRA2Delay.Text);
                if (result < 0 || result > 199)
                {
                    e.Cancel = true;
                    MessageBox.Show("Please enter an integer value between 0 and 199");
                }
            }
            catch (FormatException)
            {
                e.Cancel = true;
                MessageBox.Show("Please enter an integer value between 0 and 199");
            }
        }

        /// <summary>
        /// This applies the same 0 to 199 integer rule as the other relay delays.
        /// </summary>
        private void txtRA2OffDelay_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                int result = Int32.Parse(txtRA2OffDelay.Text);
                if (result < 0 || result > 199)
                {
                    e.Cancel = true;
                    MessageBox.Show("Please enter an integer value between 0 and 199");
                }
            }
            catch (FormatException)
            {
                e.Cancel = true;
                MessageBox.Show("Please enter an integer value between 0 and 199");
            }
        }

        /// <summary>
        /// 1 is the only value inside 0 to 199 that is refused.
        /// </summary>
        private void txtFilter_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                int result = Int32.Parse(txtFilter.Text);
                if (result < 0 || result == 1 || result > 199)
                {
                    e.Cancel = true;
                    MessageBox.Show("Please enter an integer value of 0, or 2 to 199");
                }
            }
            catch (FormatException)
            {
                e.Cancel = true;
                MessageBox.Show("Please enter an integer value of 0, or 2 to 199");
            }
        }

        /// <summary>
        /// float.Parse follows the current culture, and the parsed value is compared against the
        /// bounds 0.2 and 99.9.
        /// </summary>
        private void txtBypass_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                float result = float.Parse(txtBypass.Text);
                if (result < 0.2 || result > 99.9)
                {
                    e.Cancel = true;
                    MessageBox.Show("Please enter a decimal value between 0.2 and 99.9");
                }
            }
            catch (FormatException)
            {
                e.Cancel = true;
                MessageBox.Show("Please enter a decimal value between 0.2 and 99.9");
            }
        }

        /// <summary>
        /// This applies the same 0 to 199 integer rule as the relay delays.
        /// </summary>
        private void txtTransDelay_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                int result = Int32.Parse(txtTransDelay.Text);
                if (result < 0 || result > 199)
                {
                    e.Cancel = true;
                    MessageBox.Show("Please enter an integer between 0 and 199");
                }
            }
            catch (FormatException)
            {
                e.Cancel = true;
                MessageBox.Show("Please enter an integer between 0 and 199");
            }
        }

        /// <summary>
        /// The value is parsed as a double and must lie from 0 to 23.99.
        /// </summary>
        private void txtSensorBreak_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                double result = Double.Parse(txtSensorBreak.Text);
                if (result < 0 || result > 23.99)
                {
                    e.Cancel = true;
                    MessageBox.Show("Please enter a decimal value between 0.00 and 23.99");
                }
            }
            catch (FormatException)
            {
                e.Cancel = true;
                MessageBox.Show("Please enter a decimal value between 0.00 and 23.99");
            }
        }

        /// <summary>
        /// Negative values are allowed here, unlike the other ranges, and UploadSettings later
        /// sends the sign separately from the digits.
        /// </summary>
        private void txtAdjust_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                float result = float.Parse(txtAdjust.Text);
                if (result < -19.9 || result > 19.9)
                {
                    e.Cancel = true;
                    MessageBox.Show("Please enter a decimal value between -19.9 and 19.9");
                }
            }

            catch (FormatException)
            {
                e.Cancel = true;
                MessageBox.Show("Please enter a decimal value between -19.9 and 19.9");
            }
        }

        /// <summary>
        /// Only the Control flag is tested, so Ctrl+Shift or Ctrl+Alt with the same letter also
        /// triggers. Each handler receives a new object as sender and empty EventArgs, so handlers
        /// must not rely on sender being the menu item.
        /// </summary>
        private void frmMeterConfig_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.S)
            {
                saveConfigurationToolStripMenuItem_Click(new object(), new EventArgs());
            }
            else if (e.Control && e.KeyCode == Keys.L)
            {
                loadConfigurationCtrlToolStripMenuItem_Click(new object(), new EventArgs());
            }
            else if (e.Control && e.KeyCode == Keys.E)
            {
                exportToHTMLCtrlEToolStripMenuItem_Click(new object(), new EventArgs());
            }
            else if (e.Control && e.KeyCode == Keys.I)
            {
                importFromHTMLCtrlIToolStripMenuItem_Click(new object(), new EventArgs());
            }
            else if (e.Control && e.KeyCode == Keys.P)
            {
                printConfigurationCtrlPToolStripMenuItem_Click(new object(), new EventArgs());
            }
            else if (e.Control && e.KeyCode == Keys.X)
            {
                exitToolStripMenuItem_Click(new object(), new EventArgs());
            }
            else if (e.Control && e.KeyCode == Keys.K)
            {
                lockMeterToolStripMenuItem_Click(new object(), new EventArgs());
            }
            else if (e.Control && e.KeyCode == Keys.U)
            {
                unlockMeterToolStripMenuItem_Click(new object(), new EventArgs());
            }
            else if (e.Control && e.KeyCode == Keys.H)
            {
                changePasswordToolStripMenuItem_Click(new object(), new EventArgs());
            }
        }
    }
}
