/*
 * Sends the meter settings held in this form's controls to the device as a fixed chain of command
 * uploads, and shows how far the chain has got. Upload30Settings sets TotalQueries to 37 and calls
 * Upload25Settings, which calls Upload20Settings first; each outer method goes on only when
 * PercentDone reached 100, and it continues the step count the inner method returned. Each command
 * goes through Upload with a command code and a text payload built from the controls, and the
 * first failed upload shows a message box and ends the whole chain. After a value is sent, its
 * control text is copied into config. Progress goes to the frmProgress window, which
 * ShowProgressButton must create before any upload method runs.
 */
using System;
using System.Windows.Forms;
using System.Threading;

namespace MeterView
{
    public partial class frmMeterConfig : Form
    {
        /// <summary>
        /// Uploads the MeterView 3 Model 20 super config command.
        /// </summary>
        /// <returns>System.Int32.</returns>
        public int Upload20Settings()
        {
            // The count returned here is the base that Upload25Settings and Upload30Settings keep
            // adding to. After a failed step it holds the number of steps counted before that
            // step.
            int percent = 0;
            // Each step that succeeds adds one to percent; the caller has set TotalQueries for the
            // whole sequence. PercentDone stays below 100 until every step is done.
            PercentDone = 0;

            //============================
            //MV20 Super config
            // The combo index runs opposite to the decimal position: index 0 gives 3 (bits "011",
            // as the setup command sends and the download reads), and index 3 gives 0 (bits "110").
            // An index outside 0 to 3 appends no decimal bits, so the bit string comes out three
            // bits short.
            int intDecimalPos = 3 - cbDecimal.SelectedIndex;
            //cmd_1 + compensate + 300DPS + Engineering Units + decimal point + temp display + ambient enable
            string data = "000" + "1" + "00" + "1" + "1"; //set cmd_1, compensate, 300_DPS           
            // The word is eight fixed bits, then three decimal bits, then four bits for units and
            // temperature, which makes 15 bits when the index is 0 to 3. Example: cbDecimal index
            // 1 gives intDecimalPos 2, so "010" is appended.
            if (intDecimalPos == 3) //set decimal point
            {
                data += "011";
            }
            else if (intDecimalPos == 2)
            {
                data += "010";
            }
            else if (intDecimalPos == 1)
            {
                data += "001";
            }
            else if (intDecimalPos == 0)
            {
                // Each of the four branches appends exactly three bits, so the unit bits after
                // them always start at the same offset.
                data += "110"; //6.5 digit display
            }

            //Engineering units and temp display
            data += "01" + "00"; // Engineering units {0,1,2,DEG_C};set_displaytemp,set_ambienttemp
            // Bin2Hex turns the bit string into the hex text that command "20" carries. How it
            // groups or pads the bits is decided in MVHelper.
            data = MVHelper.Bin2Hex(data);

            //Send
            if (!Upload("20", data))
            {
                // Every failing step shows this same message and returns the count reached so far.
                // Nothing after it is sent, and nothing already sent is undone here.
                MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return percent;
            }
            else
            {
                // percent is incremented before the division. Example: the first success with
                // TotalQueries 37 gives 1/37*100, about 2.7, which the progress window shows as 2.
                UpdateProgressButton((percent += 1) / (double)TotalQueries * 100);
            }

            //============================
            //MV20 Transmitter scaling display
            if (!Upload("32", ""))
            {
                // Every "20" configuration word in this method is followed by a "32" upload with
                // an empty payload, and this pairing happens three times.
                MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return percent;
            }
            else
            {
                UpdateProgressButton((percent += 1) / (double)TotalQueries * 100);
            }

            //============================
            //MV20 current point 1 scaling display
            if (Convert.ToSingle(txtScalingCurrentDisplay1.Text) < 0)
            {
                // The payload is the point digit, then the sign, then "00", then the magnitude
                // formatted "0000". Example: magnitude 125 gives "0-000125". "0000" pads but never
                // truncates, so 12345 gives five digits, and a leftover fraction is rounded (12.6
                // gives "0013"). Convert.ToSingle throws on text that is not a number; nothing
                // here catches it, so the exception leaves the method after the earlier steps were
                // already sent.
                data = "0-00" + Math.Abs(Convert.ToSingle(MVHelper.MoveDecimalPoint(txtScalingCurrentDisplay1.Text, 0))).ToString("0000"); //set point
            }
            else
            {
                data = "0+00" + Math.Abs(Convert.ToSingle(MVHelper.MoveDecimalPoint(txtScalingCurrentDisplay1.Text, 0))).ToString("0000"); //set point
            }
            if (!Upload("2A", data))
            {
                MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return percent;
            }
            else
            {
                UpdateProgressButton((percent += 1) / (double)TotalQueries * 100);
            }

            // This null check comes before the first write to config and before
            // config.DecimalPointV is read for the voltage word. An existing config object is
            // reused, so its fields that are not written here keep their values.
            if (config == null) //If the config object does not exist, create a new one.
            {
                config = new ConfigSettings();
            }
            // The raw text box value is stored, not the formatted payload. A failed upload returns
            // before this line, so config only receives values that were sent.
            config.CurrentDisplay1 = txtScalingCurrentDisplay1.Text;

            //============================
            //MV20 current point 1 scaling input
            data = string.Format("{0:X}", 25) + MVHelper.FloatToHex(100 * Convert.ToSingle(txtScalingCurrentInput1.Text));
            // {0:X} of 25 gives "19", which is followed by FloatToHex of the input times 100.
            // Example: input "4" passes 400 to FloatToHex. The four scaling inputs use 25, 26, 27
            // and 28, which are "19", "1A", "1B" and "1C".
            if (!Upload("35", data))
            {
                MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return percent;
            }
            else
            {
                UpdateProgressButton((percent += 1) / (double)TotalQueries * 100);
            }

            config.CurrentInput1 = txtScalingCurrentInput1.Text;

            //============================
            //MV20 current point 2 scaling display
            if (Convert.ToSingle(txtScalingCurrentDisplay2.Text) < 0)
            {
                // The leading digit selects the point. The current points use 0 and 1 and the
                // voltage points use 2 and 3, so one command "2A" carries all four display points.
                data = "1-00" + Math.Abs(Convert.ToSingle(MVHelper.MoveDecimalPoint(txtScalingCurrentDisplay2.Text, 0))).ToString("0000"); //set point
            }
            else
            {
                data = "1+00" + Math.Abs(Convert.ToSingle(MVHelper.MoveDecimalPoint(txtScalingCurrentDisplay2.Text, 0))).ToString("0000"); //set point
            }
            if (!Upload("2A", data))
            {
                MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return percent;
            }
            else
            {
                UpdateProgressButton((percent += 1) / (double)TotalQueries * 100);
            }

            config.CurrentDisplay2 = txtScalingCurrentDisplay2.Text;

            //============================
            //MV20 current point 2 scaling input
            data = string.Format("{0:X}", 26) + MVHelper.FloatToHex(100 * Convert.ToSingle(txtScalingCurrentInput2.Text));
            // Current point 2 uses index 26, sent as "1A".
            if (!Upload("35", data))
            {
                MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return percent;
            }
            else
            {
                UpdateProgressButton((percent += 1) / (double)TotalQueries * 100);
            }

            config.CurrentInput2 = txtScalingCurrentInput2.Text;

            //============================
            //MV20 current scaling compiled
            if (!Upload("33", "I"))
            {
                MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return percent;
            }
            else
            {
                UpdateProgressButton((percent += 1) / (double)TotalQueries * 100);
            }

            // Blocks the calling thread for 500 ms after the current scaling compile command "33"
            // "I", before the voltage word is built and sent. On the UI thread the form does not
            // repaint during the pause.
            Thread.Sleep(500);

            //============================
            //MV20 Voltage display
            intDecimalPos = Convert.ToInt32(config.DecimalPointV);
            //cmd_1 + compensate + 300DPS + Engineering Units + decimal point + temp display + ambient enable
            data = "000" + "0" + "00" + "0" + "1"; //set cmd_1, compensate, 300_DPS           
            // The voltage word differs from the current word at 30: its fourth bit is "0", the
            // position comes from config.DecimalPointV instead of the combo box, and positions 3
            // and 1 map to "001" and "011", which is the reverse of the current word. Position 0
            // still gives "110".
            if (intDecimalPos == 3) //set decimal point
            {
                data += "001"; //NoDecimal Point
            }
            else if (intDecimalPos == 2)
            {
                data += "010";
            }
            else if (intDecimalPos == 1)
            {
                data += "011";
            }
            else if (intDecimalPos == 0)
            {
                data += "110"; //6.5 digit display
            }

            //Engineering units and temp display
            data += "01" + "00"; // Engineering units {0,1,2,DEG_C};set_displaytemp,set_ambienttemp
            // Two zeros are prefixed whatever the hex length is. The setup word further down pads
            // only a two-character result.
            data = MVHelper.Bin2Hex(data);
            //Add extra zeroes
            data = "00" + data;

            // This is the second "20" upload; it is followed by its own "32" upload just like the
            // current word.
            if (!Upload("20", data))
            {
                MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return percent;
            }
            else
            {
                UpdateProgressButton((percent += 1) / (double)TotalQueries * 100);
            }

            //============================
            //MV20 Transmitter scaling display
            if (!Upload("32", ""))
            {
                MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return percent;
            }
            else
            {
                UpdateProgressButton((percent += 1) / (double)TotalQueries * 100);
            }

            //============================
            //MV20 voltage point 1 scaling display
            if (Convert.ToSingle(txtScalingVoltageDisplay1.Text) < 0)
            {
                // Point digit 2 is voltage point 1. The payload layout matches the current points.
                data = "2-00" + Math.Abs(Convert.ToSingle(MVHelper.MoveDecimalPoint(txtScalingVoltageDisplay1.Text, 0))).ToString("0000"); //set point
            }
            else
            {
                data = "2+00" + Math.Abs(Convert.ToSingle(MVHelper.MoveDecimalPoint(txtScalingVoltageDisplay1.Text, 0))).ToString("0000");
                //set point
            }
            if (!Upload("2A", data))
            {
                MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return percent;
            }
            else
            {
                UpdateProgressButton((percent += 1) / (double)TotalQueries * 100);
            }

            //============================
            //MV20 voltage point 1 scaling input
            data = string.Format("{0:X}", 27) + MVHelper.FloatToHex(100 * Convert.ToSingle(txtScalingVoltageInput1.Text));
            // Voltage point 1 input uses index 27, sent as "1B".
            if (!Upload("35", data))
            {
                MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return percent;
            }
            else
            {
                UpdateProgressButton((percent += 1) / (double)TotalQueries * 100);
            }

            config.VoltageDisplay1 = txtScalingVoltageDisplay1.Text;

            //============================
            //MV20 voltage point 2 scaling display
            if (Convert.ToSingle(txtScalingVoltageDisplay2.Text) < 0)
            {
                data = "3-00" + Math.Abs(Convert.ToSingle(MVHelper.MoveDecimalPoint(txtScalingVoltageDisplay2.Text, 0))).ToString("0000"); //set point
            }
            else
            {
                data = "3+00" + Math.Abs(Convert.ToSingle(MVHelper.MoveDecimalPoint(txtScalingVoltageDisplay2.Text, 0))).ToString("0000");
                //set point
            }
            if (!Upload("2A", data))
            {
                MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return percent;
            }
            else
            {
                UpdateProgressButton((percent += 1) / (double)TotalQueries * 100);
            }

            config.VoltageDisplay2 = txtScalingVoltageDisplay2.Text;

            //============================
            //MV20 voltage point 2 scaling input
            data = string.Format("{0:X}", 28) + MVHelper.FloatToHex(100 * Convert.ToSingle(txtScalingVoltageInput2.Text));
            // Voltage point 2 input uses index 28, sent as "1C".
            if (!Upload("35", data))
            {
                MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return percent;
            }
            else
            {
                UpdateProgressButton((percent += 1) / (double)TotalQueries * 100);
            }

            //============================
            //MV20 voltage scaling compiled
            if (!Upload("33", "V"))
            {
                MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return percent;
            }
            else
            {
                UpdateProgressButton((percent += 1) / (double)TotalQueries * 100);
            }

            // Blocks the calling thread for 250 ms after the voltage compile command "33" "V",
            // before the setup word is built.
            Thread.Sleep(250);

            //============================
            //MV20 Setup
            //cmd_1 + compensate + 300_DPS + ENG_UNITS + DECIMAL POINT + displaytemp + ambienttemp
            if (cbInputType.SelectedIndex == 0)
            {
                // Each input type starts with exactly eight bits: index 0 "00010001", 1
                // "00000000", 2 "00100011", 3 "00100010". Because of that, the bits appended below
                // land at the same offsets for every type.
                data = "00010001";
                //ENG_UNITS value only for V or A
            }
            else if (cbInputType.SelectedIndex == 1)
            {
                data = "00000000";
                //ENG_UNITS value only for V or A
            }
            else if (cbInputType.SelectedIndex == 2)
            {
                data = "00100011";
                //	ENG_UNITS value only for V or A
            }
            else if (cbInputType.SelectedIndex == 3)
            {
                data = "00100010";
            }

            // Appending an int adds its decimal text. cbTemperature index 0 gives "1", index 1
            // gives "0" and index 2 gives "1", so the first two entries send inverted bits.
            data += Math.Abs(cbTemperature.SelectedIndex - 1);

            // Set decimal point
            if ((cbInputType.SelectedIndex == 2) || (cbInputType.SelectedIndex == 3))
            {
                // For input types 2 and 3 the decimal bits come from the temperature sensor combo
                // instead of cbDecimal: sensor index 3 gives "001" and any other index gives
                // "110".
                if (cbTempSensor.SelectedIndex == 3)
                {
                    data += "001";
                    //NoDecimal Point
                }
                else
                {
                    data += "110";
                    //6.5 digit display
                }
            }
            else
            {
                // For the other input types cbDecimal maps as in the super configuration word:
                // index 0 "011", 1 "010", 2 "001", 3 "110".
                if (cbDecimal.SelectedIndex == 0)
                {
                    data += "011";
                    //3 decimal points
                }
                else if (cbDecimal.SelectedIndex == 1)
                {
                    data += "010";
                }
                else if (cbDecimal.SelectedIndex == 2)
                {
                    data += "001";
                }
                else if (cbDecimal.SelectedIndex == 3)
                {
                    data += "110";
                    //6.5 digit display
                }
            }

            //============================
            //Engineering units and temp display
            if (cbInputType.SelectedIndex == 3)
            {
                // Input type 3 sends "0101" for sensor index 0 and "0110" for any other sensor.
                if (cbTempSensor.SelectedIndex == 0)
                {
                    data += "0101";
                    //selectedtemp
                    //set RTD type
                }
                else
                {
                    data += "0110"; //selectedtemp
                    //set RTD type
                }
            }
            else
            {
                if (cbTempSensor.SelectedIndex == 0)
                {
                    // For other input types the sensor index 0 to 4 is written as its own four-bit
                    // binary value. Example: index 3 gives "0011".
                    data += "0000";
                    //set RTD type
                }
                else if (cbTempSensor.SelectedIndex == 1)
                {
                    data += "0001";
                    //set RTD type
                }
                else if (cbTempSensor.SelectedIndex == 2)
                {
                    data += "0010";
                    //set RTD type
                }
                else if (cbTempSensor.SelectedIndex == 3)
                {
                    data += "0011";
                    //set RTD type
                }
                else if (cbTempSensor.SelectedIndex == 4)
                {
                    data += "0100";
                    //set RTD type
                }
            }
            // With every combo in range the setup word is 8 + 1 + 3 + 4 = 16 bits before
            // conversion.
            data = MVHelper.Bin2Hex(data);

            // A two-character Bin2Hex result is padded to four characters with leading zeros; any
            // other length is sent as it is.
            if (data.Length == 2)
            {
                data = "00" + data;
            }

            if (!Upload("20", data))
            {
                MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return percent;
            }
            else
            {
                UpdateProgressButton((percent += 1) / (double)TotalQueries * 100);
            }

            // The "32" upload with an empty payload follows the setup "20" word here too.
            if (!Upload("32", ""))
            {
                MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return percent;
            }
            else
            {
                UpdateProgressButton((percent += 1) / (double)TotalQueries * 100);
            }

            //============================
            //MV20 Adjust
            if (Convert.ToSingle(txtAdjust.Text) < 0)
            {
                // The payload is a sign, then "000", then a three-digit magnitude. Example: -5
                // gives "-000005". "000" does not truncate, so 1234 gives "+0001234".
                data = "-000" + Math.Abs(Convert.ToSingle(MVHelper.MoveDecimalPoint(txtAdjust.Text, 0))).ToString("000");
            }
            else
            {
                data = "+000" + Math.Abs(Convert.ToSingle(MVHelper.MoveDecimalPoint(txtAdjust.Text, 0))).ToString("000");
            }
            if (!Upload("24", data))
            {
                MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return percent;
            }
            else
            {
                UpdateProgressButton((percent += 1) / (double)TotalQueries * 100);
            }

            config.Adjust = txtAdjust.Text;

            //============================
            //MV20 Filter
            data = "+000" + Math.Abs(Convert.ToSingle(MVHelper.MoveDecimalPoint(txtFilter.Text, 0))).ToString("000");

            // The filter payload always carries "+", because Math.Abs removes any sign before
            // formatting. Example: 8 gives "+000008".
            if (!Upload("22", data))
            {
                MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return percent;
            }
            else
            {
                UpdateProgressButton((percent += 1) / (double)TotalQueries * 100);
            }

            config.Filter = txtFilter.Text;

            //============================
            //MV20 Bypass
            data = "+000" + Math.Abs(Convert.ToSingle(MVHelper.MoveDecimalPoint(txtBypass.Text, 0))).ToString("000");

            // The bypass payload is built the same way as the filter one, with a forced "+" and a
            // three-digit magnitude.
            if (!Upload("23", data))
            {
                MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return percent;
            }
            else
            {
                UpdateProgressButton((percent += 1) / (double)TotalQueries * 100);
            }

            config.Bypass = txtBypass.Text;

            //============================
            //MV20 Transmission delay
            if (cbRS422.Checked) //RS422
            {
                // When RS422 is checked the fixed "+000200" is sent and txtTransDelay is not read.
                // Otherwise D3 pads the integer, so 50 gives "+000050". Convert.ToInt32 throws on
                // text such as "1.5".
                data = "+000200"; //200us delay
            }
            else
            {
                data = "+000" + string.Format("{0:D3}", Convert.ToInt32(txtTransDelay.Text));
            }

            if (!Upload("29", data))
            {
                MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return percent;
            }
            else
            {
                UpdateProgressButton((percent += 1) / (double)TotalQueries * 100);
            }

            //============================
            //MV20 Relay1 Mode, Failsafe, Multicast, and Simultaneous Trip
            if (cbRA1Mode.SelectedIndex == 5)
            {
                // The payload is the relay digit, the failsafe digit and the mode digit. Mode
                // index 5 is sent as "7" and every other index as its own digit. Example: relay 1
                // with failsafe and mode 2 gives "012".
                data = "0" + (cbFailSafe1.Checked ? "1" : "0") + "7";
                //Multicast; Off Only if failsafe
            }
            else
            {
                data = "0" + (cbFailSafe1.Checked ? "1" : "0") + cbRA1Mode.SelectedIndex.ToString();
            }

            if (!Upload("27", data))
            {
                MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return percent;
            }

            // This update sits outside an else, but the return in the failure branch gives the
            // same effect as in the other steps.
            UpdateProgressButton((percent += 1) / (double)TotalQueries * 100);

            // config keeps the combo index, so mode 5 is stored as "5" even though "7" was sent.
            config.Relay1Mode = cbRA1Mode.SelectedIndex.ToString();

            //============================
            //MV20 Relay1 setpoint
            if (Convert.ToSingle(txtRA1SetPoint.Text) < 0)
            {
                data = "0-00" + Math.Abs(Convert.ToSingle(MVHelper.MoveDecimalPoint(txtRA1SetPoint.Text, 0))).ToString("0000"); //set point
            }
            else
            {
                data = "0+00" + Math.Abs(Convert.ToSingle(MVHelper.MoveDecimalPoint(txtRA1SetPoint.Text, 0))).ToString("0000"); //set point
            }
            // A char plus a string concatenates to a string, so the payload reads "S0+00" and four
            // digits. Command "26" carries both the setpoint ('S') and the reset ('R') for either
            // relay, and the relay digit follows the letter.
            if (!Upload("26", 'S' + data))
            {
                MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return percent;
            }
            else
            {
                UpdateProgressButton((percent += 1) / (double)TotalQueries * 100);
            }

            config.Relay1SetPoint = txtRA1SetPoint.Text;

            //============================
            //MV20 Relay1 On delay
            data = "0+000" + Convert.ToInt32(txtRA1Delay.Text).ToString("000"); //value of delay

            // The leading '1' marks the on delay and '0' the off delay. Example: 15 gives
            // "10+000015". A successful on-delay upload adds nothing to percent; the total of 37
            // is counted without the two on-delay uploads.
            if (!Upload("28", '1' + data)) //ON_Delay
            {
                MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return percent;
            }

            config.Relay1OnDelay = txtRA1Delay.Text;

            //============================
            //MV20 Relay1 reset
            if (Convert.ToSingle(txtRA1Reset.Text) < 0)
            {
                data = "0-00" + Math.Abs(Convert.ToSingle(MVHelper.MoveDecimalPoint(txtRA1Reset.Text, 0))).ToString("0000"); //set point
            }
            else
            {
                data = "0+00" + Math.Abs(Convert.ToSingle(MVHelper.MoveDecimalPoint(txtRA1Reset.Text, 0))).ToString("0000"); //set point
            }
            // The reset payload uses the setpoint layout with 'R' in front.
            if (!Upload("26", 'R' + data))
            {
                MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return percent;
            }
            else
            {
                UpdateProgressButton((percent += 1) / (double)TotalQueries * 100);
            }

            config.Relay1ResetPoint = txtRA1Reset.Text;

            //============================
            //MV20 Relay1 Off delay
            data = "0+000" + Convert.ToInt32(txtRA1OffDelay.Text).ToString("000"); //value of delay

            // Example: an off delay of 30 gives "00+000030". Unlike the on delay, this step is
            // counted.
            if (!Upload("28", '0' + data)) //OFF_Delay
            {
                MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return percent;
            }
            else
            {
                UpdateProgressButton((percent += 1) / (double)TotalQueries * 100);
            }

            config.Relay1OffDelay = txtRA1OffDelay.Text;

            //============================
            //MV20 Relay2 Mode, Failsafe, Multicast, Simultaneous Trip
            if (cbRA2Mode.SelectedIndex == 5)
            {
                // Relay 2 uses relay digit "1" and otherwise follows the relay 1 mode rules,
                // including index 5 sent as "7".
                data = "1" + (cbFailSafe2.Checked ? "1" : "0") + "7";
                //Multicast; Off Only if failsafe
            }
            else
            {
                data = "1" + (cbFailSafe2.Checked ? "1" : "0") + cbRA2Mode.SelectedIndex.ToString();
            }

            if (!Upload("27", data))
            {
                MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return percent;
            }
            else
            {
                UpdateProgressButton((percent += 1) / (double)TotalQueries * 100);
            }

            config.Relay2Mode = cbRA2Mode.SelectedIndex.ToString();

            //============================
            //MV20 Relay2 setpoint
            if (Convert.ToSingle(txtRA2SetPoint.Text) < 0)
            {
                data = "1-00" + Math.Abs(Convert.ToSingle(MVHelper.MoveDecimalPoint(txtRA2SetPoint.Text, 0))).ToString("0000"); //set point
            }
            else
            {
                data = "1+00" + Math.Abs(Convert.ToSingle(MVHelper.MoveDecimalPoint(txtRA2SetPoint.Text, 0))).ToString("0000"); //set point
            }
            if (!Upload("26", 'S' + data))
            {
                MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return percent;
            }
            else
            {
                UpdateProgressButton((percent += 1) / (double)TotalQueries * 100);
            }

            config.Relay2SetPoint = txtRA2SetPoint.Text;
            //============================
            //MV20 Relay2 On delay
            data = "1+000" + Convert.ToInt32(txtRA2Delay.Text).ToString("000"); //value of delay

            // Relay 2 on delay: like relay 1, it is uploaded without advancing percent.
            if (!Upload("28", '1' + data)) //ON_Delay
            {
                MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return percent;
            }

            config.Relay2OnDelay = txtRA2Delay.Text;

            //============================
            //MV20 Relay2 reset
            if (Convert.ToSingle(txtRA2Reset.Text) < 0)
            {
                data = "1-00" + Math.Abs(Convert.ToSingle(MVHelper.MoveDecimalPoint(txtRA2Reset.Text, 0))).ToString("0000"); //set point
            }
            else
            {
                data = "1+00" + Math.Abs(Convert.ToSingle(MVHelper.MoveDecimalPoint(txtRA2Reset.Text, 0))).ToString("0000"); //set point
            }
            if (!Upload("26", 'R' + data))
            {
                MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return percent;
            }
            else
            {
                UpdateProgressButton((percent += 1) / (double)TotalQueries * 100);
            }

            config.Relay2ResetPoint = txtRA2Reset.Text;

            //============================
            //MV20 Relay2 Off delay
            data = "1+000" + Convert.ToInt32(txtRA2OffDelay.Text).ToString("000"); //value of delay

            if (!Upload("28", '0' + data)) //OFF_Delay
            {
                MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return percent;
            }
            else
            {
                UpdateProgressButton((percent += 1) / (double)TotalQueries * 100);
            }

            config.Relay2OffDelay = txtRA2OffDelay.Text;

            //============================
            //MV20 Function Type
            if (cbFunctionType.SelectedIndex == 0)
            {
                data = "L";
            }
            else
            {
                data = "E";
            }

            // Setting 100 is the only success signal that Upload25Settings checks. Every failure
            // returns before this line and leaves the 0 set at the start.
            PercentDone = 100;

            // After a full run this returns 28: 14 scaling steps, 2 setup steps, 4 for adjust,
            // filter, bypass and delay, and 8 relay steps.
            return percent;
        }

        /// <summary>
        /// On success this adds eight steps to the count from Upload20Settings, taking it from 28
        /// to 36.
        /// </summary>
        public int Upload25Settings()
        {
            // Upload20Settings runs first. Its returned count is the base for the steps below; when
            // it stopped early, this sequence stops too.
            int percent = Upload20Settings();
            if (PercentDone < 100)
                return percent;
            // The reset means that a failure below leaves PercentDone under 100, which
            // Upload30Settings checks.
            PercentDone = 0;
            string data;
            //============================
            //MV20 Cutoff first
            data = "+00" + Convert.ToSingle(MVHelper.MoveDecimalPoint(txtCutoff.Text, 0)).ToString("0000");
            // The cutoff value is formatted "0000" after "+00" without Math.Abs. Example: 50 gives
            // "+000050".
            if (!Upload("47", data))
            {
                MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return percent;
            }
            else
            {
                UpdateProgressButton((percent += 1) / (double)TotalQueries * 100);
            }

            config.Cutoff = txtCutoff.Text;

            //============================
            //MV20 Function Type
            if (cbFunctionType.SelectedIndex == 0)
            {
                // Index 0 sends "L" and any other index sends "E". config records these as
                // "Linear" and "Square Root".
                data = "L";
            }
            else
            {
                data = "E";
            }
            if (!Upload("48", data))
            {
                MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return percent;
            }
            else
            {
                UpdateProgressButton((percent += 1) / (double)TotalQueries * 100);
            }

            config.FunctionType = (cbFunctionType.SelectedIndex == 0) ? "Linear" : "Square Root";

            //============================

            //MV20 Is Analog Output Installed
            if (txtAnalogOutput.Text == "Not installed")
            {
                // Only the exact text "Not installed" is recorded as not installed; any other text
                // is recorded as "Installed".
                config.OutputOption = "Not installed";
            }
            else
            {
                config.OutputOption = ("Installed");

            }

            // This step is counted without an upload, so it adds one whether or not an output is
            // installed.
            UpdateProgressButton((percent += 1) / (double)TotalQueries * 100);
            //MV20 Analog Out Super Config - installed 4-20 mA
            if (String.Equals(txtAnalogOutput.Text, "Installed", StringComparison.CurrentCultureIgnoreCase))
            {
                // Output Mode point 1 - Display
                if (Convert.ToSingle(txtAnalogOutDisplay1.Text) < 0)
                {
                    // All four output points go through command "44". The display points use
                    // digits 0 and 1, while the output points use 2 and 3, always with "+" and no
                    // Math.Abs.
                    data = "0-00" + Math.Abs(Convert.ToSingle(MVHelper.MoveDecimalPoint(txtAnalogOutDisplay1.Text, 0))).ToString("0000");
                    //Set point
                }
                else
                {
                    data = "0+00" + Math.Abs(Convert.ToSingle(MVHelper.MoveDecimalPoint(txtAnalogOutDisplay1.Text, 0))).ToString("0000");
                    //Set point
                }
                if (!Upload("44", data))
                {
                    MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return percent;
                }
                else
                {
                    UpdateProgressButton((percent += 1) / (double)TotalQueries * 100);
                }

                config.AnalogOutDisplay1 = txtAnalogOutDisplay1.Text;

                // Output Mode point 1 - Output
                data = "2+00" + Convert.ToSingle(MVHelper.MoveDecimalPoint(txtAnalogOutOutput1.Text, 0)).ToString("0000");
                //set point
                if (!Upload("44", data))
                {
                    MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return percent;
                }
                else
                {
                    UpdateProgressButton((percent += 1) / (double)TotalQueries * 100);
                }

                config.AnalogOutOutput1 = txtAnalogOutOutput1.Text;

                // Output Mode point 2 - Display
                if (Convert.ToSingle(txtAnalogOutDisplay2.Text) < 0)
                {
                    data = "1-00" + Math.Abs(Convert.ToSingle(MVHelper.MoveDecimalPoint(txtAnalogOutDisplay2.Text, 0))).ToString("0000");
                    //Set point
                }
                else
                {
                    data = "1+00" + Math.Abs(Convert.ToSingle(MVHelper.MoveDecimalPoint(txtAnalogOutDisplay2.Text, 0))).ToString("0000");
                    //Set point
                }

                if (!Upload("44", data))
                {
                    MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return percent;
                }
                else
                {
                    UpdateProgressButton((percent += 1) / (double)TotalQueries * 100);
                }

                config.AnalogOutDisplay2 = txtAnalogOutDisplay2.Text;

                // Output Mode point 2 - Output
                data = "3+00" + Convert.ToSingle(MVHelper.MoveDecimalPoint(txtAnalogOutOutput2.Text, 0)).ToString("0000");
                //set point
                if (!Upload("44", data))
                {
                    MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return percent;
                }
                else
                {
                    UpdateProgressButton((percent += 1) / (double)TotalQueries * 100);
                }

                config.AnalogOutOutput2 = txtAnalogOutOutput2.Text;

                // Output Mode Sensor Break Value
                data = "0+00" + Convert.ToSingle(MVHelper.MoveDecimalPoint(txtSensorBreak.Text, 0)).ToString("0000");

                // The sensor break value goes through command "43" and has the same "0+00" and
                // four-digit layout.
                if (!Upload("43", data))
                {
                    MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return percent;
                }
                else
                {
                    UpdateProgressButton((percent += 1) / (double)TotalQueries * 100);
                }

                config.AnalogOutSensorBreak = txtSensorBreak.Text;
            }
            else // if Analog Output not installed
            {
                // The five skipped output steps are credited in one go, so the count still reaches
                // the same total.
                percent += 5;

                // These "n/a" markers also replace config.Cutoff, which was set after the cutoff
                // upload earlier in this method.
                config.AnalogOutDisplay1 = "n/a";
                config.AnalogOutOutput1 = "n/a";
                config.AnalogOutDisplay2 = "n/a";
                config.AnalogOutOutput2 = "n/a";
                config.AnalogOutSensorBreak = "n/a";
                config.Cutoff = "n/a";
                // Example: percent 31 becomes 36, which shows 36/37*100, about 97.3, as 97.
                UpdateProgressButton(percent / (double)TotalQueries * 100);
            }

           // Signals Upload30Settings that every step of this method ran.
           PercentDone = 100;
           return percent;

        }
        /// <summary>
        /// Runs the whole chain and returns the percentage reached. A full run gives 100, because
        /// 28 + 8 + 1 = 37 steps.
        /// </summary>
        public double Upload30Settings()
        {
            // TotalQueries has to be set before Upload25Settings runs, because every progress
            // update in the chain divides by it.
            TotalQueries = 37;
            PercentDone = 0;

            int percent = Upload25Settings();
            // A failure there ends the sequence, with the percentage reached.
            if (PercentDone < 100)
                return percent / (double)TotalQueries * 100;
            PercentDone = 0;

            //============================
            //MV20 Intensity
            string data;
            // Combo index 0 to 4 is sent as "1" to "5". With no selection (index -1) the digit
            // sent is "0".
            data = (cbIntensity.SelectedIndex + 1).ToString();
            //Intensity from 1-5

            if (!Upload("19", data))
            {
                MessageBox.Show("A communication error occurred. Please try your command again.", "MeterView 3",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return percent / (double)TotalQueries * 100;
            }
            else
            {
                UpdateProgressButton((percent += 1) / (double)TotalQueries * 100);
            }

            // config keeps the digit string that was sent, not the combo index.
            config.DisplayDimming = data;
            // On success this is 37/37*100 = 100. Upload20Settings and Upload25Settings leave
            // PercentDone at 100 when they finish; this method stores the computed percentage.
            PercentDone = percent / (double)TotalQueries * 100;
            return PercentDone;
        }

        /// <summary>
        /// Each call creates a new frmProgress owned by FormParent. It has to run before
        /// UpdateProgressButton and HideProgressButton, which both use this.frmProgress.
        /// </summary>
        public void ShowProgressButton(string initialCaption = "")
        {
            this.frmProgress = new frmProgress(FormParent);
            this.frmProgress.Show();
        }

        public void UpdateProgressButton(double percentComplete)
        {
            // The clamp also covers a TotalQueries of 0: a positive count divided by 0.0 gives
            // positive infinity, which is shown as 100.
            if (percentComplete >= 100)
            {
                percentComplete = 100;
            }
            // The int cast truncates the value. Example: 97.3 is shown as 97.
            this.frmProgress.SetLabelText((int)percentComplete);
        }

        public void HideProgressButton(bool sleep = true)
        {
            // By default this waits 2 seconds on the calling thread before closing; passing false
            // closes the window at once.
            if (sleep)
            {
                Thread.Sleep(2000);
            }
            // Closes the window created by the latest ShowProgressButton call.
            this.frmProgress.Close();
        }
    }
}
