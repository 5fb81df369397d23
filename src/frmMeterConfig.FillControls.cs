/*
 * Loads one meter's stored settings and pushes them into this form's controls and into the parent
 * window's view of that meter. SyncFormControlsToConfigSettings resolves a two-digit meter key and
 * fetches the settings through MVHelper. It fills the text and combo boxes, then formats the
 * scaling, relay, cutoff and analog values by the decimal-point combo, so cbDecimal has to be set
 * before those steps run. A parsed firmware version of 2.5 gates several fields, and older
 * firmware gets n/a placeholders and a fixed dimming level. The loaded object lives in the shared
 * config field and ends up in FormParent.configArray, while CopyConfigValues reloads the same
 * field to fill the calibration label arrays with raw strings.
 */
using System;
using System.Windows.Forms;


namespace MeterView
{
    public partial class frmMeterConfig : Form
    {
        /// <summary>
        /// Sync the form with the current configuration
        /// </summary>
        public void SyncFormControlsToConfigSettings(int meterId = -1, bool updateRelayPos = true)
        {
            // A meterId of -1 means "use the meter currently selected in the parent"; any other
            // value is used as given. Either way it becomes a two-digit string, so 3 gives "03"
            // and the settings key "Meter03", while 12 gives "12".
            string id = string.Empty;

            if (meterId == -1)
            {
                int currentMeterId = FormParent.GetCurrentMeterId();
                id = currentMeterId.ToString("00");
            }
            else
            {
                id = meterId.ToString("00");
            }

            // The result replaces the form-wide config field, which every later step reads and
            // which is finally stored in FormParent.configArray for this meter.
            config = MVHelper.GetConfigSettings(@"Meter" + id); // Get config for name specified

            // Firmware text is shown as stored here, but later steps also parse it as a number to
            // decide which fields apply.
            txtProductId.Text = config.ProductId;
            txtFirmwareRev.Text = config.FirmwareVersion;

            cbInputType.SelectedItem = config.InputType;
            // The field of the same name on FormParent.frmConfig is set to this control instance,
            // so code that reaches the combo through the parent shares this control; the
            // temperature, sensor and decimal combos below are handled the same way.
            FormParent.frmConfig.cbInputType = cbInputType;

            cbTemperature.SelectedItem = config.TemperatureUnit;

            // The index then overrides the item match: only the exact text "Degrees F" selects
            // index 0, and any other text selects index 1.
            if (config.TemperatureUnit.Equals("Degrees F"))
            {
                cbTemperature.SelectedIndex = 0;
            }
            else
            {
                cbTemperature.SelectedIndex = 1;
            }

            FormParent.frmConfig.cbTemperature = cbTemperature;

            cbTempSensor.SelectedItem = config.TemperatureSensor;
            FormParent.frmConfig.cbTempSensor = cbTempSensor;

            // cbDecimal drives all numeric formatting below: the number of decimals shown is 3
            // minus the selected index, so index 0 shows three places and index 3 shows whole
            // numbers.
            cbDecimal.SelectedItem = config.DecimalPoint;
            FormParent.frmConfig.cbDecimal = cbDecimal;

            // Convert.ToDecimal parses with the current culture, and decimal.Round uses banker's
            // rounding. For example, a stored CurrentInput1 of "4.125" at index 1 shows as 4.12,
            // not 4.13.
            switch (cbDecimal.SelectedIndex)
            {
                case 3:
                    {
                        // Whole-number mode uses the "0." format, which drops the fraction with
                        // rounding, so 19.6 shows as "20" and 0.2 as "0".
                        txtScalingCurrentInput1.Text = string.Format("{0:0.}", Convert.ToDecimal(config.CurrentInput1));
                        txtScalingCurrentDisplay1.Text = string.Format("{0:0.}", Convert.ToDecimal(config.CurrentDisplay1));
                        txtScalingCurrentInput2.Text = string.Format("{0:0.}", Convert.ToDecimal(config.CurrentInput2));
                        txtScalingCurrentDisplay2.Text = string.Format("{0:0.}", Convert.ToDecimal(config.CurrentDisplay2));
                        txtScalingVoltageInput1.Text = string.Format("{0:0.}", Convert.ToDecimal(config.VoltageInput1));
                        txtScalingVoltageDisplay1.Text = string.Format("{0:0.}", Convert.ToDecimal(config.VoltageDisplay1));
                        txtScalingVoltageInput2.Text = string.Format("{0:0.}", Convert.ToDecimal(config.VoltageInput2));

                        txtScalingVoltageDisplay2.Text = string.Format("{0:0.}", Convert.ToDecimal(config.VoltageDisplay2));
                    }
                    break;
                case 2:
                    {
                        // One decimal place, with halves going to the even digit: 7.25 shows as
                        // 7.2 and 7.35 as 7.4.
                        txtScalingCurrentInput1.Text = decimal.Round(Convert.ToDecimal(config.CurrentInput1), 1).ToString();
                        txtScalingCurrentDisplay1.Text = decimal.Round(Convert.ToDecimal(config.CurrentDisplay1), 1).ToString();
                        txtScalingCurrentInput2.Text = decimal.Round(Convert.ToDecimal(config.CurrentInput2), 1).ToString();
                        txtScalingCurrentDisplay2.Text = decimal.Round(Convert.ToDecimal(config.CurrentDisplay2), 1).ToString();
                        txtScalingVoltageInput1.Text = decimal.Round(Convert.ToDecimal(config.VoltageInput1), 1).ToString();
                        txtScalingVoltageDisplay1.Text = decimal.Round(Convert.ToDecimal(config.VoltageDisplay1), 1).ToString();
                        txtScalingVoltageInput2.Text = decimal.Round(Convert.ToDecimal(config.VoltageInput2), 1).ToString();

                        txtScalingVoltageDisplay2.Text = decimal.Round(Convert.ToDecimal(config.VoltageDisplay2), 1).ToString();
                    }
                    break;
                case 1:
                    {
                        txtScalingCurrentInput1.Text = decimal.Round(Convert.ToDecimal(config.CurrentInput1), 2).ToString();
                        txtScalingCurrentDisplay1.Text = decimal.Round(Convert.ToDecimal(config.CurrentDisplay1), 2).ToString();
                        txtScalingCurrentInput2.Text = decimal.Round(Convert.ToDecimal(config.CurrentInput2), 2).ToString();
                        txtScalingCurrentDisplay2.Text = decimal.Round(Convert.ToDecimal(config.CurrentDisplay2), 2).ToString();
                        txtScalingVoltageInput1.Text = decimal.Round(Convert.ToDecimal(config.VoltageInput1), 2).ToString();
                        txtScalingVoltageDisplay1.Text = decimal.Round(Convert.ToDecimal(config.VoltageDisplay1), 2).ToString();
                        txtScalingVoltageInput2.Text = decimal.Round(Convert.ToDecimal(config.VoltageInput2), 2).ToString();

                        string displayValue = string.Empty;
                        FormatDisplayValue(txtScalingVoltageInput2.Text, out displayValue);

                        txtScalingVoltageDisplay2.Text = decimal.Round(Convert.ToDecimal(config.VoltageDisplay2), 2).ToString();
                    }
                    break;
                case 0:
                    {
                        // Three decimal places, so a stored 1.23456 shows as 1.235.
                        txtScalingCurrentInput1.Text = decimal.Round(Convert.ToDecimal(config.CurrentInput1), 3).ToString();
                        txtScalingCurrentDisplay1.Text = decimal.Round(Convert.ToDecimal(config.CurrentDisplay1), 3).ToString();
                        txtScalingCurrentInput2.Text = decimal.Round(Convert.ToDecimal(config.CurrentInput2), 3).ToString();
                        txtScalingCurrentDisplay2.Text = decimal.Round(Convert.ToDecimal(config.CurrentDisplay2), 3).ToString();
                        txtScalingVoltageInput1.Text = decimal.Round(Convert.ToDecimal(config.VoltageInput1), 3).ToString();
                        txtScalingVoltageDisplay1.Text = decimal.Round(Convert.ToDecimal(config.VoltageDisplay1), 3).ToString();
                        txtScalingVoltageInput2.Text = decimal.Round(Convert.ToDecimal(config.VoltageInput2), 3).ToString();

                        txtScalingVoltageDisplay2.Text = decimal.Round(Convert.ToDecimal(config.VoltageDisplay2), 3).ToString();

                        string displayValue = string.Empty;
                        FormatDisplayValue(txtScalingVoltageDisplay2.Text, out displayValue);
                    }
                    break;
            }

            // Only the text "True", in any letter case, checks the box; null or any other text
            // leaves it unchecked.
            cbFailSafe1.Checked = string.Equals(config.Relay1FailSafe, "True", StringComparison.CurrentCultureIgnoreCase);
            cbRA1Mode.SelectedItem = config.Relay1Mode;
            // Whenever the decimal index is 0 to 3, one of the branches below replaces this text.
            txtRA1SetPoint.Text = string.Format("{0:####.##}", config.Relay1SetPoint);
            if (cbDecimal.SelectedIndex == 3)
            {
                // Whole-number mode truncates here rather than rounding: the value goes through
                // float and an int cast, so 12.9 shows as 12 and -3.7 as -3. This differs from the
                // scaling boxes above, where "0." rounds.
                txtRA1SetPoint.Text = string.Format("{0:####.}", (int)Convert.ToSingle(config.Relay1SetPoint));
                txtRA1Reset.Text = string.Format("{0:####.}", (int)Convert.ToSingle(config.Relay1ResetPoint));
            }
            else if (cbDecimal.SelectedIndex == 2)
            {
                txtRA1SetPoint.Text = decimal.Round(Convert.ToDecimal(config.Relay1SetPoint), 1).ToString();
                txtRA1Reset.Text = decimal.Round(Convert.ToDecimal(config.Relay1ResetPoint), 1).ToString();
            }
            else if (cbDecimal.SelectedIndex == 1)
            {
                txtRA1SetPoint.Text = decimal.Round(Convert.ToDecimal(config.Relay1SetPoint), 2).ToString();
                txtRA1Reset.Text = decimal.Round(Convert.ToDecimal(config.Relay1ResetPoint), 2).ToString();
            }
            else if (cbDecimal.SelectedIndex == 0)
            {
                txtRA1SetPoint.Text = decimal.Round(Convert.ToDecimal(config.Relay1SetPoint), 3).ToString();
                txtRA1Reset.Text = decimal.Round(Convert.ToDecimal(config.Relay1ResetPoint), 3).ToString();
            }
            // Delay texts are copied unchanged, with no decimal formatting.
            txtRA1Delay.Text = config.Relay1OnDelay;
            txtRA1OffDelay.Text = config.Relay1OffDelay;

            // Relay 2 mirrors relay 1, with the same fail-safe test and the same decimal rules for
            // its set and reset points.
            cbFailSafe2.Checked = string.Equals(config.Relay2FailSafe, "True", StringComparison.CurrentCultureIgnoreCase);
            cbRA2Mode.SelectedItem = config.Relay2Mode;
            txtRA2SetPoint.Text = String.Format("{0:0.00}", config.Relay2SetPoint);
            if (cbDecimal.SelectedIndex == 3)
            {
                txtRA2SetPoint.Text = string.Format("{0:####.}", (int)Convert.ToSingle(config.Relay2SetPoint));
                txtRA2Reset.Text = string.Format("{0:####.}", (int)Convert.ToSingle(config.Relay2ResetPoint));
            }
            else if (cbDecimal.SelectedIndex == 2)
            {
                txtRA2SetPoint.Text = decimal.Round(Convert.ToDecimal(config.Relay2SetPoint), 1).ToString();
                txtRA2Reset.Text = decimal.Round(Convert.ToDecimal(config.Relay2ResetPoint), 1).ToString();
            }
            else if (cbDecimal.SelectedIndex == 1)
            {
                txtRA2SetPoint.Text = decimal.Round(Convert.ToDecimal(config.Relay2SetPoint), 2).ToString();
                txtRA2Reset.Text = decimal.Round(Convert.ToDecimal(config.Relay2ResetPoint), 2).ToString();
            }
            else if (cbDecimal.SelectedIndex == 0)
            {
                txtRA2SetPoint.Text = decimal.Round(Convert.ToDecimal(config.Relay2SetPoint), 3).ToString();
                txtRA2Reset.Text = decimal.Round(Convert.ToDecimal(config.Relay2ResetPoint), 3).ToString();
            }
            txtRA2Delay.Text = config.Relay2OnDelay;
            txtRA2OffDelay.Text = config.Relay2OffDelay;

            txtAdjust.Text = String.Format("{0:0.0}", config.Adjust);
            txtFilter.Text = config.Filter;
            txtBypass.Text = String.Format("{0:0.0}", config.Bypass);
            txtTransDelay.Text = config.TransmitDelay;
            cbRS422.Checked = string.Equals(config.RS422, "True", StringComparison.CurrentCultureIgnoreCase);
            // The firmware text is parsed with the current culture, so "2.5" or higher fills the
            // cutoff by the decimal rule and anything lower disables the box. Text that is not a
            // number makes Convert.ToSingle throw a FormatException.
            if (Convert.ToSingle(config.FirmwareVersion) >= 2.5)
            {
                // Cutoff follows the same rule as the relay points, so 0.0456 at index 1 becomes
                // 0.05, and whole-number mode truncates.
                switch (cbDecimal.SelectedIndex)
                {
                    case 0:
                        txtCutoff.Text = decimal.Round(Convert.ToDecimal(config.Cutoff), 3).ToString();
                        break;
                    case 1:
                        txtCutoff.Text = decimal.Round(Convert.ToDecimal(config.Cutoff), 2).ToString();
                        break;
                    case 2:
                        txtCutoff.Text = decimal.Round(Convert.ToDecimal(config.Cutoff), 1).ToString();
                        break;
                    case 3:
                        txtCutoff.Text = string.Format("{0:####.}", (int)Convert.ToSingle(config.Cutoff));
                        break;
                }
            }
            else
            {
                txtCutoff.Enabled = false;
                txtCutoff.Text = "n\a";
            }

            // Older firmware always gets dimming "2", written into config itself, so the object
            // later stored in configArray carries that value too.
            if (Convert.ToSingle(config.FirmwareVersion) < 2.5)
            {
                config.DisplayDimming = "2";
            }

            // Dimming is 1-based and the combo is 0-based, so "2" selects index 1 and "4" selects
            // index 3.
            cbIntensity.SelectedIndex = Convert.ToInt32(config.DisplayDimming) - 1;

            // Only the exact text "Linear" selects index 0; everything else selects 1.
            cbFunctionType.SelectedIndex = config.FunctionType.Equals(@"Linear") ? 0 : 1;

            txtAnalogOutput.Text = config.OutputOption;
            // A case-sensitive match on "Installed" decides whether the five analog output boxes
            // are editable and show stored values or are disabled and read n/a.
            if (txtAnalogOutput.Text == @"Installed")
            {
                txtAnalogOutOutput1.Enabled = true;
                txtAnalogOutOutput2.Enabled = true;
                txtAnalogOutDisplay1.Enabled = true;
                txtAnalogOutDisplay2.Enabled = true;
                txtSensorBreak.Enabled = true;

                txtAnalogOutOutput1.Text = config.AnalogOutOutput1;
                txtAnalogOutOutput2.Text = config.AnalogOutOutput2;
                txtAnalogOutDisplay1.Text = config.AnalogOutDisplay1;
                txtAnalogOutDisplay2.Text = config.AnalogOutDisplay2;
                txtSensorBreak.Text = config.AnalogOutSensorBreak;
            }
            else
            {
                txtAnalogOutOutput1.Text = @"n/a";
                txtAnalogOutOutput2.Text = @"n/a";
                txtAnalogOutDisplay1.Text = @"n/a";
                txtAnalogOutDisplay2.Text = @"n/a";
                txtSensorBreak.Text = @"n/a";

                txtAnalogOutOutput1.Enabled = false;
                txtAnalogOutOutput2.Enabled = false;
                txtAnalogOutDisplay1.Enabled = false;
                txtAnalogOutDisplay2.Enabled = false;
                txtSensorBreak.Enabled = false;
            }
            // This check runs after the Installed test and can overwrite its texts. On firmware
            // 2.5 or newer, indices 0 to 2 put rounded config values into the five analog boxes
            // even when the option is not installed, and the Enabled flags set above stay as they
            // were.
            if (Convert.ToSingle(config.FirmwareVersion) >= 2.5)
            {
                switch (cbDecimal.SelectedIndex)
                {
                    case 0:
                        txtAnalogOutOutput1.Text = decimal.Round(Convert.ToDecimal(config.AnalogOutOutput1), 3).ToString();
                        txtAnalogOutDisplay1.Text = decimal.Round(Convert.ToDecimal(config.AnalogOutDisplay1), 3).ToString();
                        txtAnalogOutOutput2.Text = decimal.Round(Convert.ToDecimal(config.AnalogOutOutput2), 3).ToString();
                        txtAnalogOutDisplay2.Text = decimal.Round(Convert.ToDecimal(config.AnalogOutDisplay2), 3).ToString();
                        txtSensorBreak.Text = decimal.Round(Convert.ToDecimal(config.AnalogOutSensorBreak), 3).ToString();
                        break;
                    case 1:
                        txtAnalogOutOutput1.Text = decimal.Round(Convert.ToDecimal(config.AnalogOutOutput1), 2).ToString();
                        txtAnalogOutDisplay1.Text = decimal.Round(Convert.ToDecimal(config.AnalogOutDisplay1), 2).ToString();
                        txtAnalogOutOutput2.Text = decimal.Round(Convert.ToDecimal(config.AnalogOutOutput2), 2).ToString();
                        txtAnalogOutDisplay2.Text = decimal.Round(Convert.ToDecimal(config.AnalogOutDisplay2), 2).ToString();
                        txtSensorBreak.Text = decimal.Round(Convert.ToDecimal(config.AnalogOutSensorBreak), 2).ToString();
                        break;
                    case 2:
                        txtAnalogOutOutput1.Text = decimal.Round(Convert.ToDecimal(config.AnalogOutOutput1), 1).ToString();
                        txtAnalogOutDisplay1.Text = decimal.Round(Convert.ToDecimal(config.AnalogOutDisplay1), 1).ToString();
                        txtAnalogOutOutput2.Text = decimal.Round(Convert.ToDecimal(config.AnalogOutOutput2), 1).ToString();
                        txtAnalogOutDisplay2.Text = decimal.Round(Convert.ToDecimal(config.AnalogOutDisplay2), 1).ToString();
                        txtSensorBreak.Text = decimal.Round(Convert.ToDecimal(config.AnalogOutSensorBreak), 1).ToString();
                        break;
                    case 3:
                        txtCutoff.Text = Convert.ToDecimal(config.Cutoff).ToString();
                        break;
                }
            }
            else
            {
                txtAnalogOutOutput1.Text = @"n/a";
                txtAnalogOutDisplay1.Text = @"n/a";
                txtAnalogOutOutput2.Text = @"n/a";
                txtAnalogOutDisplay2.Text = @"n/a";
                txtSensorBreak.Text = @"n/a";
                txtCutoff.Text = @"n/a";

                txtAnalogOutOutput1.Enabled = false;
                txtAnalogOutDisplay1.Enabled = false;
                txtAnalogOutOutput2.Enabled = false;
                txtAnalogOutDisplay2.Enabled = false;
                txtSensorBreak.Enabled = false;
                txtCutoff.Enabled = false;
            }

            // These labels are display-only. Of the gain and offset rows, only the tenth (analog
            // output) depends on firmware and reads n/a below 2.5.
            lblGain1.Text = config.CurrentGain;
            lblGain2.Text = config.VoltageGain;
            lblGain3.Text = config.TestGain;
            lblGain4.Text = string.Format("{0:0.0000000}", config.TCTypeJGain);
            lblGain5.Text = string.Format("{0:0.0000000}", config.TCTypeKGain);
            lblGain6.Text = string.Format("{0:0.0000000}", config.TCTypeTGain);
            lblGain7.Text = string.Format("{0:0.0000000}", config.TCTypeEGain);
            lblGain8.Text = string.Format("{0:0.0000000}", config.RTD100OhmPT385Gain);
            lblGain9.Text = string.Format("{0:0.0000000}", config.RTD100OhmPT392Gain);
            lblGain10.Text = Convert.ToSingle(config.FirmwareVersion) >= 2.5
                                 ? string.Format("{0:0.0000000}", config.AnalogOutputGain)
                                 : @"n/a";

            lblOffset1.Text = config.CurrentOffset;
            lblOffset2.Text = config.VoltageOffset;
            lblOffset3.Text = config.TestOffset;
            lblOffset4.Text = config.TCTypeJOffset;
            lblOffset5.Text = config.TCTypeKOffset;
            lblOffset6.Text = config.TCTypeTOffset;
            lblOffset7.Text = config.TCTypeEOffset;
            lblOffset8.Text = config.RTD100OhmPT385Offset;
            lblOffset9.Text = config.RTD100OhmPT392Offset;
            lblOffset10.Text = Convert.ToSingle(config.FirmwareVersion) >= 2.5
                                   ? string.Format("{0:0.0000000}", config.AnalogOutputOffset)
                                   : @"n/a";

            lblCJr1.Text = String.Format("{0:0.00}", config.TCTypeJCJRef);
            lblCJr2.Text = String.Format("{0:0.00}", config.TCTypeKCJRef);
            lblCJr3.Text = String.Format("{0:0.00}", config.TCTypeTCJRef);
            lblCJr4.Text = String.Format("{0:0.00}", config.TCTypeECJRef);

            // Lock state uses the same case-insensitive "True" test, and exactly one of SetLocked
            // and SetUnlocked runs on each call.
            if (string.Equals(config.Locked, "True", StringComparison.CurrentCultureIgnoreCase))
            {
                SetLocked();
            }
            else
            {
                SetUnlocked();
            }

            UpdateToolTips();

            // The two-digit id turns back into its number, so "03" gives 3. That number indexes
            // FormParent.meterList and configArray, so the meter id must be a valid index into
            // both.
            int meterIndex = Convert.ToInt32(id);
            FormParent.SetLabelDisplay(meterIndex, config.UISettings.ForeColor);
            // Display units and tag use the same "True" test for visibility, and their text values
            // are passed along whichever way the flag goes.
            FormParent.ShowDisplayUnits(meterIndex, string.Equals(config.UISettings.ShowDisplayUnits, "True", StringComparison.CurrentCultureIgnoreCase), config.UISettings.DisplayUnits);
            FormParent.ShowTag(meterIndex, string.Equals(config.UISettings.ShowTag, "True", StringComparison.CurrentCultureIgnoreCase), config.UISettings.Tag);
            // A relay that is on ("0") keeps the on caption and colour it shows.
            if (FormParent.meterList[meterIndex].Relay1Status != "0")
            {
                FormParent.SetRelay1OffTag(meterIndex, config.UISettings.Relay1OffTag);
                FormParent.SetRelay1OffColor(meterIndex, config.UISettings.Relay1OffColor);
            }
            if (FormParent.meterList[meterIndex].Relay2Status != "0")
            {
                FormParent.SetRelay2OffTag(meterIndex, config.UISettings.Relay2OffTag);
                FormParent.SetRelay2OffColor(meterIndex, config.UISettings.Relay2OffColor);
            }

            // Relays are shown only when all three hold: the caller asked for it, the meter is
            // enabled in meterList, and RelayMode is "True". Passing updateRelayPos as false
            // therefore always hides them.
            if (updateRelayPos && FormParent.meterList[meterIndex].IsEnabled && string.Equals(config.UISettings.RelayMode, "True", StringComparison.CurrentCultureIgnoreCase))
            {
                FormParent.ShowRelays(meterIndex, true);
            }
            else
            {
                FormParent.ShowRelays(meterIndex, false);
            }

            // The parent's copy is stored last, so it matches what the form now shows, including
            // the forced dimming for older firmware.
            FormParent.configArray[meterIndex] = config;

            // A single Refresh repaints the parent after all the label, tag, colour and relay
            // updates above.
            FormParent.Refresh();
        }

        private void CopyConfigValues()
        {
            // Always uses the parent's current meter, since there is no id parameter, and reloads
            // the settings instead of reading configArray; the shared config field is replaced as
            // a side effect.
            int id = FormParent.GetCurrentMeterId();
            config = MVHelper.GetConfigSettings(@"Meter" + id.ToString(@"00"));

            // Raw stored strings go into the label arrays with no firmware check, so index 9 shows
            // the analog output gain and offset even where the main labels read n/a. The arrays
            // need at least ten gain, ten offset and four cold-junction entries.
            lblGainValues[0].Text = config.CurrentGain;
            lblGainValues[1].Text = config.VoltageGain;
            lblGainValues[2].Text = config.TestGain;
            lblGainValues[3].Text = config.TCTypeJGain;
            lblGainValues[4].Text = config.TCTypeKGain;
            lblGainValues[5].Text = config.TCTypeTGain;
            lblGainValues[6].Text = config.TCTypeEGain;
            lblGainValues[7].Text = config.RTD100OhmPT385Gain;
            lblGainValues[8].Text = config.RTD100OhmPT392Gain;
            lblGainValues[9].Text = config.AnalogOutputGain;

            lblOffsetValues[0].Text = config.CurrentOffset;
            lblOffsetValues[1].Text = config.VoltageOffset;
            lblOffsetValues[2].Text = config.TestOffset;
            lblOffsetValues[3].Text = config.TCTypeJOffset;
            lblOffsetValues[4].Text = config.TCTypeKOffset;
            lblOffsetValues[5].Text = config.TCTypeTOffset;
            lblOffsetValues[6].Text = config.TCTypeEOffset;
            lblOffsetValues[7].Text = config.RTD100OhmPT385Offset;
            lblOffsetValues[8].Text = config.RTD100OhmPT392Offset;
            lblOffsetValues[9].Text = config.AnalogOutputOffset;

            lblCJrValues[0].Text = config.TCTypeJCJRef;
            lblCJrValues[1].Text = config.TCTypeKCJRef;
            lblCJrValues[2].Text = config.TCTypeTCJRef;
            lblCJrValues[3].Text = config.TCTypeECJRef;
        }
    }
}
