/*
 * Offers the ports the system reports plus the current meter's port, and a fixed list of baud
 * rates. On OK it checks both values and stops communication if it is running. It then writes the
 * port and rate to the current meter and the port to the saved settings, updates the status
 * display and logs the change. Finally it restarts communication only if it had been running.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;

namespace MeterView
{
    /// <summary>
    /// Picks the serial port and baud rate for the meters.
    /// </summary>
    public class frmSerialSetup : Form
    {
        private frmSingle parent;
        private ComboBox cbPort;
        private ComboBox cbBaudRate;

        public frmSerialSetup(frmSingle parent)
        {
            this.parent = parent;
            PdcMeter meter = parent.GetCurrentMeter();
            this.cbPort = DialogLayout.AddField(this, "Serial port", new ComboBox(), 0);
            // Union adds the meter's stored port even when the system does not report it now. It
            // also drops duplicates, so a present port is listed once.
            this.cbPort.Items.AddRange(SerialPort.GetPortNames().Union(new[] { meter.CommPort }).ToArray());
            this.cbPort.Text = meter.CommPort;
            this.cbBaudRate = DialogLayout.AddField(this, "Baud rate", new ComboBox(), 1);
            // These rates are only suggestions. The combo box takes typed text, and btnOk_Click
            // accepts any positive integer, such as "38400".
            this.cbBaudRate.Items.AddRange(new object[] { "1200", "2400", "4800", "9600", "19200" });
            this.cbBaudRate.Text = meter.BaudRate;
            DialogLayout.AddButtons(this, "Serial Settings", 2, this.btnOk_Click);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            string port = this.cbPort.Text.Trim();
            int baudRate;
            if (port.Length == 0)
            {
                MessageBox.Show("Please choose a serial port.", "MeterView 3", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (!int.TryParse(this.cbBaudRate.Text.Trim(), out baudRate) || baudRate <= 0)
            {
                MessageBox.Show("The baud rate must be a number.", "MeterView 3", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Communication is stopped before the port changes and restarted afterwards only if it
            // was running, so a stopped link stays stopped.
            bool restart = parent.CommStarted;
            if (restart)
            {
                parent.StopComm();
            }
            PdcMeter meter = parent.GetCurrentMeter();
            meter.CommPort = port;
            meter.BaudRate = baudRate.ToString();
            // Only the port name goes to the saved settings; the baud rate is kept on the meter
            // object.
            Properties.Settings.Default.PortName = port;
            Properties.Settings.Default.Save();
            parent.UpdateSerialPortNameStatus(port);
            parent.MVLogWriter.LogEvent("Serial settings changed to " + port + ", " + baudRate + " baud", false);
            if (restart)
            {
                parent.StartComm();
            }
            this.DialogResult = DialogResult.OK;
        }
    }
}
