/*
 * Drives a serial link to a panel meter: it finds a port where a meter answers, frames hex-encoded
 * commands, rebuilds replies from the port's receive events, and turns query replies into
 * configuration values on the parent form. Commands go out through WriteData. Replies arrive on
 * the SerialPort event thread and collect in receivedDataString until a 02 … 03 frame is complete.
 * They then land in receivedPacket, whose PacketReceived handler sets _eventReceived to wake the
 * caller blocked in WaitOne. QueryMeter is the request/response step that DetectFirmwareVersion,
 * DownloadSettings, its per-revision download routines and the relay acknowledgements build on,
 * while GetMeterReading puts each polled reading on bcQueue for the form to consume. One instance,
 * handed out by Instance, owns the port, packet, buffer and event, so only one query may be in
 * flight at a time.
 */
#region Includes

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using MeterView.Properties;
using System.ComponentModel;

#endregion

namespace MeterView {
    /// <summary>
    /// The Guid attribute gives the class a fixed identifier, which COM interop uses when the type
    /// is exposed to COM instead of generating one.
    /// </summary>
    [Guid("E73C671D-460A-4AAB-A2DB-5434E841B69C")]
    public class PdcComm : IDisposable {
        private const string MsgBoxCaption = "MeterView 3";
        /// <summary>
        /// Backing field for Instance. It is set on the first call and then kept, so every later
        /// caller works with the same port, packet and event handlers.
        /// </summary>
        private static PdcComm _instance;
        /// <summary>
        /// Hex text gathered across DataReceived events until a full reply frame is seen. The
        /// receive handlers write it on the port's event thread, and OnPacketReceived and
        /// PdcComm_ReceiveCompleted clear it. Because ByteToHex puts a space after every byte, the
        /// text 02 or 03 can only match a whole byte token, never the end of one byte joined to the
        /// start of the next.
        /// </summary>
        private StringBuilder receivedDataString = new StringBuilder();
        /// <summary>
        /// The port used for every query and poll. The constructor creates it closed.
        /// GetConnectionState, Open, QueryMeter, OneShotRead, GetMeterReading, KeepAliveTimer_Tick
        /// and OnPacketReceived open it lazily when they need it.
        /// </summary>
        private SerialPort comPort;
        /// <summary>
        /// A Windows Forms timer, so its Tick runs on the UI thread. It is set to 3000 ms and
        /// created disabled.
        /// </summary>
        private System.Windows.Forms.Timer dialogTimer;
        /// <summary>
        /// While enabled, it writes the probe frame every 2000 ms. It starts disabled,
        /// SetKeepAliveTimerState switches it, and DownloadSettings and a failed keep-alive write
        /// turn it off.
        /// </summary>
        private System.Windows.Forms.Timer KeepAliveTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// The reply slot that QueryMeter, GetMeterReading and the receive handler share.
        /// ResetPacket replaces it with a new instance, so a reference taken before the swap does
        /// not see replies stored afterwards.
        /// </summary>
        private PdcRxPacket receivedPacket = new PdcRxPacket();
        private Queue<string> queuedData = new Queue<string>();
        /// <summary>
        /// Readings produced by GetMeterReading, one item per completed poll, with an Err packet
        /// standing in for a timeout. GetBCQueue hands this same collection to the consumer.
        /// </summary>
        private readonly BlockingCollection<PdcRxPacket> bcQueue = new BlockingCollection<PdcRxPacket>();
        /// <summary>
        /// Calibration floats by index. Slots 0–24 come from the 25 code-35 queries and slots 25–26
        /// from the code-45 queries of the 3.0 routine. The array lives on the instance, so a slot
        /// whose query fails keeps the value from the previous download.
        /// </summary>
        private float[] floatParams = new float[28];
        private string[] floatTableParams = new string[25];
        /// <summary>
        /// Text forms of floatParams with the same index layout. Each download routine copies them
        /// into the config at its end, and a slot that was never filled holds null.
        /// </summary>
        private string[] strFloatParams = new string[27];
        /// <summary>
        /// Counts the meters polled in the current cycle. GetMeterReading steps it and resets it
        /// when it equals the form's TotalEnabledMeters.
        /// </summary>
        public Counter Counter { get; set; }

        /// <summary>
        /// Shared logger. Receive, port and parsing failures in this class are recorded through it
        /// instead of being thrown.
        /// </summary>
        public MVLogger MVLogWriter = MVLogger.Instance;
        /// <summary>
        /// Returns the collection itself, not a copy, so the consumer takes the very items
        /// GetMeterReading adds.
        /// </summary>
        public BlockingCollection<PdcRxPacket> GetBCQueue() { return bcQueue; }
        public Queue<string> GetQueue() { return queuedData; }

        /// <summary>
        /// Running total of readings queued, timeouts included. GetMeterReading refreshes it from
        /// PacketCounter after each add.
        /// </summary>
        public int PacketsEnqueued { get; set; }
        private DataMode DataMode { get; set; }
        /// <summary>
        /// Its ParentSingleForm supplies the current meter address, the polling state, the progress
        /// button and the config object that the download routines fill.
        /// </summary>
        public PdcMeter ParentMeter { get; set; }

        private int MeterId { get; set; }

        /// <summary>
        /// Port detection runs first and decides the port name. A responding port becomes the name
        /// and marks the state connected. Otherwise the stored name is kept and the state is
        /// disconnected. The port is set to 8 data bits, no parity, one stop bit and 5000 ms read
        /// and write timeouts, and it is left closed. The chosen name is written back to the
        /// settings and saved.
        /// </summary>
        private PdcComm(PdcMeter parentMeter, int baud = 2400, string address = "00", string inPort = "COM1") {
            ParentMeter = parentMeter;
            // The event must exist before DetectAvailablePort runs, because the probe waits on it.
            _eventReceived = new AutoResetEvent(false);
            KeepAliveTimer.Interval = 2000;
            KeepAliveTimer.Enabled = false;
            KeepAliveTimer.Tick += KeepAliveTimer_Tick;
            dialogTimer = new System.Windows.Forms.Timer();
            dialogTimer.Interval = 3000;
            dialogTimer.Enabled = false;
            dialogTimer.Tick += dialogTimer_Tick;
            String portName;
            // Can block the caller for 2000 ms on the stored port plus 1000 ms per listed port
            // while probing.
            portName = DetectAvailablePort();
            if (portName == null) {
                ConnectionState = eConnectionState.eDisconnected;
            } else {
                ConnectionState = eConnectionState.eConnected;
            }
            comPort = new SerialPort();
            comPort.BaudRate = baud;
            // With no port detected, the stored name is kept, so a later Open still tries the
            // previous port.
            comPort.PortName = portName ?? Properties.Settings.Default.PortName;
            comPort.DataBits = 8;
            comPort.Parity = Parity.None;
            comPort.StopBits = StopBits.One;
            comPort.RtsEnable = false;
            comPort.ReadTimeout = 5000;
            comPort.WriteTimeout = 5000;
            // Meter replies are rebuilt by serialPort_GMR_DataReceived. The probe handler
            // serialPort_Rx is only bound to the temporary port that detection uses.
            comPort.DataReceived += serialPort_GMR_DataReceived;
            comPort.ErrorReceived += comPort_ErrorReceived;
            ReceiveCompleted += PdcComm_ReceiveCompleted;
            receivedPacket.PacketReceived += OnPacketReceived;
            // DataMode is private and every assignment to it in this class is Hex, so WriteData
            // always takes its byte-writing branch.
            DataMode = DataMode.Hex;
            Array.Clear(strFloatParams, 0, strFloatParams.Length);
            Array.Clear(floatParams, 0, floatParams.Length);
            LoggingState = eLoggingState.eLoggingStopped;
            // Reads the form's decimal point setting, so ParentMeter, its form and the form's
            // config must already exist when Instance is first called.
            this.DecimalPointFormat = MVHelper.GetDecimalPointPosition(ParentMeter.ParentSingleForm.config.DecimalPoint);
            Settings.Default.PortName = comPort.PortName;
            Settings.Default.Save();

            Counter = new Counter();
            PacketCounter = new Counter();
        }
        /// <summary>
        /// Running count of queued readings. GetMeterReading increments it and copies its value to
        /// PacketsEnqueued after each add.
        /// </summary>
        private Counter PacketCounter { get; set; }

        /// <summary>
        /// Reports the state by trying to open the port. An open port or a successful Open gives
        /// connected, and any exception from Open gives disconnected. Calling it therefore opens
        /// the port as a side effect, and ConnectionState is updated to match the value returned.
        /// </summary>
        public eConnectionState GetConnectionState() {
            if (!comPort.IsOpen) {
                try {
                    comPort.Open();
                    ConnectionState = eConnectionState.eConnected;
                    return eConnectionState.eConnected;
                } catch (Exception) {
                    ConnectionState = eConnectionState.eDisconnected;
                    return eConnectionState.eDisconnected;
                }
            }
            ConnectionState = eConnectionState.eConnected;
            return eConnectionState.eConnected;
        }

        /// <summary>
        /// Disables itself after one tick and sends an Escape keystroke to whichever window has
        /// focus, so a dialog showing at that moment is dismissed.
        /// </summary>
        private void dialogTimer_Tick(object sender, EventArgs e) {
            dialogTimer.Enabled = false;
            SendKeys.SendWait("{ESC}");
        }

        /// <summary>
        /// Writes the probe frame on each tick. The frame is 0x01, the text 00109F and 0x03. Each
        /// character becomes two hex digits, giving 0130303130394603, which StringToByteArray turns
        /// back into eight bytes. Any reply goes through the normal receive handler like any other.
        /// </summary>
        public void KeepAliveTimer_Tick(object o, EventArgs e) {
            String binAddr = "";
            StringBuilder cmd = new StringBuilder();
            DataMode = DataMode.Hex;

            cmd.Append((char)0x01).Append("00109F").Append((char)0x03);
            foreach (char c in cmd.ToString()) {
                binAddr += string.Format("{0:X2}", Convert.ToInt32(c));
            }
            var buffer = MVHelper.StringToByteArray(binAddr);
            // The timer can fire after the port was closed elsewhere, so the port is reopened
            // before the write instead of letting Write throw. A port that cannot be opened stops
            // the keep-alive and is logged.
            try {
                if (!comPort.IsOpen)
                    comPort.Open();
                comPort.Write(buffer, 0, buffer.Length);
            }
            catch (Exception x) {
                KeepAliveTimer.Enabled = false;
                MVLogWriter.LogEvent("Exception caught in KeepAliveTimer_Tick: " + x.Message, false);
            }
        }

        /// <summary>
        /// Auto-reset wait handle that links a reply to the caller waiting for it. OnPacketReceived
        /// and serialPort_Rx set it. QueryMeter, OneShotRead, GetMeterReading and
        /// DetectAvailablePort wait on it, and each successful wait consumes the signal.
        /// </summary>
        private AutoResetEvent _eventReceived;

        /// <summary>
        /// Looks for a port with a meter on it by writing the probe frame and waiting for any
        /// reply. It tries the stored port first with a 2000 ms wait, then each port the system
        /// lists with 1000 ms each. It uses its own temporary SerialPort at 2400 baud, so it works
        /// before comPort exists. It returns the first name that answers, or null when none answers
        /// or when an exception ends the scan.
        /// </summary>
        public string DetectAvailablePort() {
            String[] ports = SerialPort.GetPortNames();
            DataMode = DataMode.Hex;
            SerialPort port = new SerialPort();
            port.BaudRate = 2400;
            port.DataBits = 8;
            port.Parity = Parity.None;
            port.StopBits = StopBits.One;
            port.RtsEnable = false;
            port.ReadTimeout = -1;
            // The probe handler signals on any chunk holding a 02 byte, so any device that sends
            // that byte counts as a meter.
            port.DataReceived += serialPort_Rx;
            receivedPacket.PacketReceived += OnPacketReceived;

            try {
                // DataReceived is raised only after eight bytes are buffered, so short noise on an
                // unrelated port does not signal a reply. Mono's SerialPort does not implement
                // the threshold, and the catch below logs that.
                port.ReceivedBytesThreshold = 8;
                StringBuilder cmd = new StringBuilder();
                String binAddr = "";
                // A stored port that is missing, empty or cannot be opened is logged, and the
                // listed ports are still scanned.
                try {
                    port.PortName = Settings.Default.PortName;
                    if (!port.IsOpen) {
                        port.Open();
                        port.DtrEnable = true;
                    }
                    // The same probe frame as the keep-alive, built and hex-encoded the same way.
                    cmd.Append((Char) 0x01).Append("00109F").Append((Char) 0x03);
                    foreach (char c in cmd.ToString()) {
                        binAddr += string.Format("{0:X2}", Convert.ToInt32(c));
                    }
                    byte[] buffer = MVHelper.StringToByteArray(binAddr);
                    port.Write(buffer, 0, buffer.Length);
                    // WaitOne returns true only if serialPort_Rx or OnPacketReceived set the event
                    // within 2000 ms. It is an AutoResetEvent, so a success consumes the signal.
                    if (_eventReceived.WaitOne(2000, false)) {
                        MVLogWriter.LogEvent("Port " + port.PortName + " connection detected", false);
                        receivedPacket.Clear();
                        return port.PortName;
                    }
                }
                catch (Exception x) {
                    MVLogWriter.LogEvent("Exception caught in DetectAvailablePort: " + x.Message, false);
                }
                // The stored port is closed before the scan, since SerialPort refuses a new
                // PortName while the port is open.
                port.Close();
// ReSharper disable LoopCanBeConvertedToQuery
                foreach (string portName in ports) {
                    port.PortName = portName;
                    binAddr = "";
                    if (!port.IsOpen) {
                        port.Open();
                        port.DtrEnable = true;
                    }
                    // The builder and the hex text are emptied for each port, so every pass
                    // rebuilds the frame from scratch.
                    cmd.Clear();
                    cmd.Append((char)0x01)
                        .Append("00109F")
                        .Append((char)0x03);

                    foreach (var c in cmd.ToString()) {
                        binAddr += string.Format("{0:X2}", Convert.ToInt32(c));
                    }

                    var buffer = MVHelper.StringToByteArray(binAddr);
                    port.Write(buffer, 0, buffer.Length);
                    // Listed ports get half the wait given to the stored port.
                    if (_eventReceived.WaitOne(1000, false)) {
                        MVLogWriter.LogEvent("Port " + portName + " connection detected", false);
                        receivedPacket.Clear();
                        // Only a port found by the scan is saved, because the stored port already
                        // holds its own name.
                        Settings.Default.PortName = portName;
                        Settings.Default.Save();
                        return portName;
                    }
                    // Closed before the next name is assigned, for the same PortName rule as
                    // above.
                    port.Close();
                }
// ReSharper restore LoopCanBeConvertedToQuery
            }
            catch (Exception x) {
                MVLogWriter.LogEvent("Exception caught in DetectAvailablePort: " + x.Message, false);
            }
            finally {
                // The finally block runs on every exit, including the returns inside the try, so
                // the probe port is always closed and free for comPort to open later.
                if (port != null) {
                    port.Close();
                }
            }
            return null;
        }

        private void RemoveClickEvents(SerialPort sp) {
            const BindingFlags flags = BindingFlags.Static | BindingFlags.NonPublic;
            FieldInfo fieldInfo = typeof(Control).GetField("EventClick", flags);
            object eventClick = fieldInfo.GetValue(sp);

            PropertyInfo propInfo = sp.GetType().GetProperty("Events", BindingFlags.NonPublic | BindingFlags.Instance);
            EventHandlerList list = (EventHandlerList)propInfo.GetValue(sp, null);

            list.RemoveHandler(eventClick, list[eventClick]);
        }

        /// <summary>
        /// Handler for the current packet's PacketReceived event. It wakes the waiting caller first
        /// and empties the rebuild buffer for the next reply. Then it opens comPort if needed,
        /// drops any bytes still in its input buffer, and returns the packet's text.
        /// </summary>
        private string OnPacketReceived() {
            _eventReceived.Set();
            receivedDataString.Clear();
            if (!comPort.IsOpen) {
                comPort.Open();
            }
            comPort.DiscardInBuffer();
            return receivedPacket.DataReceived;
        }

        private void OnReceiveCompleted(EventArgs e) {
            EventHandler handler = ReceiveCompleted;
            if (handler != null) handler(this, e);
        }

        public event EventHandler ReceiveCompleted;

        /// <summary>
        /// Receive handler used only during probing. It reads whatever the port holds and converts
        /// it to hex text. When a 02 byte appears in the new chunk or is already buffered, it sets
        /// the event and clears the buffer. Chunks without a 02 are not kept, and any exception is
        /// swallowed here.
        /// </summary>
        private void serialPort_Rx(object s, SerialDataReceivedEventArgs e) {
            try {
                SerialPort sp = (SerialPort)s;
                byte[] buffer = new byte[sp.BytesToRead];
                sp.Read(buffer, 0, buffer.Length);
                var chunkHex = ByteToHex(buffer);
                if ((!receivedDataString.ToString().Contains("02") && chunkHex.Contains("02"))
                    || receivedDataString.ToString().Contains("02")) {
                    if (receivedDataString.ToString().Contains("02")) {
                        receivedDataString.Remove(0, receivedDataString.ToString().IndexOf("02"));
                    }
                    _eventReceived.Set();
                    receivedDataString.Clear();
                }
            }
            catch (Exception) {
            }
        }
        /// <summary>
        /// Line errors such as framing, parity or overrun empty the input buffer, so the damaged
        /// bytes are not read by the next DataReceived.
        /// </summary>
        private void comPort_ErrorReceived(object s, SerialErrorReceivedEventArgs e) {
            comPort.DiscardInBuffer();
        }

        /// <summary>
        /// Screens a completed reply before it is stored. While polling is off, every reply passes.
        /// During polling, a reply whose second and third byte tokens are not 31 30 passes
        /// unchecked, and the rest must start with 02 and are then checked on their third and fifth
        /// tokens. Tokens sit three characters apart, so Substring(6, 2) is the third byte and
        /// Substring(12, 2) the fifth. A reply too short for these offsets throws, is logged and
        /// fails.
        /// </summary>
        bool validatePacket(String packet) {
            if (!ParentMeter.ParentSingleForm.CommStarted)
                return true;
            try {
                if (packet.Substring(3, 5) != "31 30")
                    return true;
                if (packet.Substring(0, 2) != "02" ||
                    (packet.Substring(6, 2) != "30" && packet.Substring(6, 2) != "31" &&
                     packet.Substring(6, 2) != "32" && packet.Substring(6, 2) != "33" &&
                     packet.Substring(12, 2) != "55") &&
                    packet.Substring(12, 2) != "4F" && packet.Substring(12, 2) != "50" &&
                    packet.Substring(12, 2) != "2B" && packet.Substring(12, 2) != "2D") {
                    return false;
                }
            }
            catch (Exception x) {
                MVLogWriter.LogEvent("Exception in validate packet: " + x.Message, false);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Main receive handler, run on the port's event thread. It converts each chunk to hex text
        /// and builds one frame in receivedDataString. Nothing is kept until a 02 byte is seen.
        /// Once a 02 … 03 pair appears in that order, the text is trimmed to start at 02, checked,
        /// and written to receivedPacket together with the address the form is acquiring. A frame
        /// shorter than 18 characters, or one that fails validatePacket, is logged and stored as
        /// the text Err.
        /// </summary>
        private void serialPort_GMR_DataReceived(object s, SerialDataReceivedEventArgs e) {
            try {

                // Read first, so the stored packet is tagged with the meter the form is polling
                // when this chunk arrives.
                string address = ParentMeter.ParentSingleForm.GetAcquiringMeterAddress();
                SerialPort sp = (SerialPort)s;
                // A chunk that arrives after the port was closed is dropped without reading.
                if (!sp.IsOpen)
                    return;
                var buffer = new byte[sp.BytesToRead];

                if (!sp.IsOpen)
                    return;

                sp.Read(buffer, 0, buffer.Length);
                var chunkHex = ByteToHex(buffer);
                // Takes this chunk only if it carries a 02 byte or a frame is already under way;
                // otherwise the chunk is dropped.
                if ((!receivedDataString.ToString().Contains("02") && chunkHex.Contains("02"))
                    || receivedDataString.ToString().Contains("02")) {
                    // This branch continues a frame that was already started.
                    if (receivedDataString.ToString().Contains("02")) {

                        // Drops everything before the first 02 and then everything before the last
                        // 02, so a fresh 02 restarts the frame at that point.
                        receivedDataString.Remove(0, receivedDataString.ToString().IndexOf("02"));
                        receivedDataString.Remove(0, receivedDataString.ToString().LastIndexOf("02"));
                        chunkHex = MVHelper.CutAfterEtx(chunkHex);
                        receivedDataString.Append(chunkHex);
                        // The frame is complete once a 03 byte sits after the first 02. Until then
                        // the text stays buffered for the next chunk.
                        if (receivedDataString.ToString().Contains("03") &&
                            receivedDataString.ToString().IndexOf("02") < receivedDataString.ToString().IndexOf("03")) {
                            receivedDataString.Remove(0, receivedDataString.ToString().LastIndexOf("02"));
                            // Eighteen characters is six byte tokens of three characters each, the
                            // smallest frame accepted.
                            if (receivedDataString.ToString().Length < 18 ||
                                !validatePacket(receivedDataString.ToString())) {
                                String strError = "Invalid data detected in serialPort_GMR_DataReceived: " +
                                                  receivedDataString;
                                MVLogWriter.LogEvent(strError, false);
                                // Err replaces the reply text, and receivedDataString is left as
                                // it is.
                                receivedPacket.DataReceived = "Err";
                                receivedPacket.address = address;
                                return;
                            }
                            // A good frame is stored as spaced hex text starting at 02, for
                            // QueryMeter or GetMeterReading to read back.
                            receivedPacket.DataReceived = receivedDataString.ToString();
                            receivedPacket.address = address;
                        }
                    }
                    else {
                        // First chunk of a new frame: it is stored whole and trimmed to its first
                        // 02 once the frame is complete.
                        receivedDataString.Append(chunkHex);
                        // Example: with an empty buffer, the chunk bytes 7F 02 41 42 43 44 03
                        // arrive as 7F 02 41 42 43 44 03 plus a trailing space. A 03 follows the
                        // 02, the leading 7F is cut, and 02 41 42 43 44 03 with its spaces is 18
                        // characters, so it goes on to validatePacket.
                        if (receivedDataString.ToString().Contains("03") &&
                            receivedDataString.ToString().IndexOf("02") < receivedDataString.ToString().IndexOf("03")) {
                            receivedDataString.Remove(0, receivedDataString.ToString().IndexOf("02"));
                            if (receivedDataString.ToString().Length < 18 ||
                                !validatePacket(receivedDataString.ToString())) {
                                String errMsg = "Invalid data detected in serialPort_GMR_DataReceived: " +
                                                receivedDataString;
                                MVLogWriter.LogEvent(errMsg, false);
                                receivedPacket.DataReceived = "Err";
                                receivedPacket.address = address;
                                return;
                            }
                            receivedPacket.DataReceived = receivedDataString.ToString();
                            receivedPacket.address = address;
                        }
                    }
                }
            }
            catch (Exception x) {

                // Catching here keeps any exception from leaving the port's event thread.
                String data = "Exception caught in serialPort_GMR_DataReceived: " + x.Message;
                MVLogWriter.LogEvent(data, true);
            }
        }

        private void serialPort_QM_DataReceived(object s, SerialDataReceivedEventArgs e) {
            try {
                if (comPort.BytesToRead > 0) {
                    var buffer = new byte[comPort.BytesToRead];
                    comPort.Read(buffer, 0, buffer.Length);
                    var data = ByteToHex(buffer);
                    receivedDataString.Append(data);
                    receivedPacket.DataReceived = data;
                }
            }
            catch (Exception x) {
                MVLogWriter.LogEvent("Exception caught in serialPort_QM_DataReceived: " + x.Message, false);
            }
        }

        void PdcComm_ReceiveCompleted(object sender, EventArgs e) {
            OnReceiveCompleted(e);
            receivedDataString.Clear();
        }

        public double UpdateRate { get; set; }
        private eLoggingState LoggingState { get; set; }

        /// <summary>
        /// Maps LoggingState to display text. Any state other than paused, resumed or started reads
        /// as stopped.
        /// </summary>
        public string getLoggingState() {
            if (LoggingState == eLoggingState.eLoggingPaused)
                return "Logging paused";
            if (LoggingState == eLoggingState.eLoggingResumed)
                return "Logging resumed";
            if (LoggingState == eLoggingState.eLoggingStarted)
                return "Logging started";
            return "Logging stopped";
        }

        public eRunStatus RunStatus {
            get; set;
        }

        /// <summary>
        /// Does nothing while the port is closed, because DiscardInBuffer throws on a closed port.
        /// </summary>
        public void FlushInputBuffer() {
            if (comPort.IsOpen)
                comPort.DiscardInBuffer();
        }

        /// <summary>
        /// Same guard as FlushInputBuffer, for the output buffer.
        /// </summary>
        public void FlushOutputBuffer() {
            if (comPort.IsOpen)
                comPort.DiscardOutBuffer();
        }

        public bool IsOpen() {
            return comPort.IsOpen;
        }

        /// <summary>
        /// Opening an already open port would throw, hence the check. A failure to open is not
        /// caught and reaches the caller.
        /// </summary>
        public void Open() {
            if (!comPort.IsOpen) {
                comPort.Open();
            }
        }

        /// <summary>
        /// Errors while closing are logged rather than thrown, so setBaudRate and setPortName still
        /// go on to apply the new value.
        /// </summary>
        public void Close() {
            try {
                if (comPort.IsOpen) {
                    comPort.Close();
                }
            }
            catch (Exception x) {
                MVLogWriter.LogEvent("Exception in Close: " + x.Message, false);
            }
        }

        public String getPortName() {
            return comPort.PortName;
        }

        public String getBaudRate() {
            return comPort.BaudRate.ToString();
        }

        /// <summary>
        /// Closes an open port, sets the rate and reopens it. If rate is not a number,
        /// Convert.ToInt32 throws after the close and the port stays closed.
        /// </summary>
        public void setBaudRate(String rate) {
            bool fReopen = false;
            if (IsOpen()) {
                fReopen = true;
                Close();
            }
            comPort.BaudRate = Convert.ToInt32(rate);
            if (fReopen) Open();
        }

        /// <summary>
        /// SerialPort refuses a new PortName while open, so an open port is closed first and
        /// reopened under the new name. A failure to open the new name goes to the caller.
        /// </summary>
        public void setPortName(String value) {
            bool fReopen = false;
            if (IsOpen()) {
                fReopen = true;
                Close();
            }
            comPort.PortName = value;
            if (fReopen) Open();
        }

        public bool Enabled { get; set; }
        public bool Configure { get; set; }
        public int ErrorCount { get; set; }
        public String SoftwareVersion { get; set; }
        public String FirmwareRevision { get; set; }
        public int QueriesCompleted { get; set; }
        public double PercentDone { get; set; }
        public String Lockout { get; set; }
        public int Filter { get; set; }
        private int QueryTimeout { get; set; }
        private int DecimalPointFormat { get; set; }

        /// <summary>
        /// Enables or stops the periodic probe write. DownloadSettings turns it off and does not
        /// turn it back on.
        /// </summary>
        public void SetKeepAliveTimerState(bool enable) {
            KeepAliveTimer.Enabled = enable;
        }

        public eConnectionState ConnectionState { get; set; }


        /// <summary>
        /// Returns the single instance and creates it only on the first call. The arguments of
        /// later calls are ignored, so the first caller's meter stays the parent. The first call
        /// runs port detection and can block for several seconds.
        /// </summary>
        public static PdcComm Instance(PdcMeter parentMeter, int baud = 2400, string address = "00", string inPort = "COM1") {
            return _instance ?? (_instance = new PdcComm(parentMeter, baud, address, inPort));
        }

        /// <summary>
        /// Disposing the port also closes it, so it needs no separate Close.
        /// </summary>
        public void Dispose() {
            if (comPort != null)
                comPort.Dispose();
        }

        private byte[] HexStringToByteArray(string s) {
            s = s.Replace(" ", "");
            var buffer = new byte[s.Length / 2];
            for (var i = 0; i < s.Length; i += 2)
                buffer[i / 2] = Convert.ToByte(s.Substring(i, 2), 16);
            return buffer;
        }

        /// <summary>
        /// Sends a message in the current DataMode. Text mode opens the port, empties both buffers
        /// and writes the string. Hex mode turns hex digits into bytes with StringToByteArray and
        /// writes them without opening the port, so the caller must open it first. Any other mode
        /// opens the port and writes the string as is.
        /// </summary>
        public void WriteData(string msg) {
            switch (DataMode) {
                case DataMode.Text:
                    if (!comPort.IsOpen)
                        comPort.Open();
                    comPort.DiscardInBuffer();
                    comPort.DiscardOutBuffer();
                    comPort.Write(msg);
                    break;
                case DataMode.Hex:
                    try {
                        var buffer = MVHelper.StringToByteArray(msg);
                        comPort.Write(buffer, 0, buffer.Length);
                    }
                    catch (FormatException x) {
                        MVLogWriter.LogEvent("FormatException caught in WriteData: " + x.Message, false);
                    }
                    break;
                default:
                    if (!comPort.IsOpen)
                        comPort.Open();
                    comPort.Write(msg);
                    break;
            }
        }
        /// <summary>
        /// Turns bytes into upper-case hex text with a space after every byte. Example: bytes 2,
        /// 171 and 3 become 2, ab and 3, are padded to 02, ab and 03 plus a space each, and are
        /// upper-cased to 02 AB 03 with a trailing space. This fixed three-character step is what
        /// lets other code find byte k, counting from zero, at index 3 times k.
        /// </summary>
        private string ByteToHex(byte[] comByte) {
            var builder = new StringBuilder(comByte.Length * 3);
            foreach (var data in comByte) {
                    builder.Append(Convert.ToString(data, 16).PadLeft(2, '0').PadRight(3, ' '));
            }
            return builder.ToString().ToUpper();
        }

        private byte[] HexToByte(string msg) {
            msg = msg.Replace(" ", "");
            byte[] comBuffer = new byte[msg.Length >> 1];
            for (int x = 0; x < msg.Length / 2; x++) {
                comBuffer[x] = Convert.ToByte(msg.Substring(x * 2, 2), 16);
            }
            return comBuffer;
        }

        /// <summary>
        /// Sends one request and waits for its reply. The frame is 0x01, the current meter's
        /// address, the function code, the data, MVHelper.CheckSum of code plus data, and 0x03,
        /// each character written as two hex digits. Before each send the input buffer is emptied
        /// and the packet is replaced, so an earlier reply cannot be taken for this one. It returns
        /// the current packet's text after a reply, or after two attempts that timed out or threw.
        /// </summary>
        public string QueryMeter(string functionCode, string data, bool stopComm = true) {
            var count = 0;
            // With stopComm set, a running poll is stopped through the form's Stop menu handler,
            // so poll replies do not arrive while this query waits. Relay1Acknowledge and
            // Relay2Acknowledge pass false because they stop polling themselves first.
            if (ParentMeter.ParentSingleForm.CommStarted && stopComm) {
                ParentMeter.ParentSingleForm.stopToolStripMenuItem_Click(new object(), new EventArgs());
            }

            // At most two attempts. Each failed wait or exception adds one to count: the first
            // failure takes it from 0 to 1, the second from 1 to 2, and the loop ends with the
            // packet's current text returned.
            while (count < 2) {
                var binAddr = "";
                var cmd = new StringBuilder();
                try {
                    if (!comPort.IsOpen)
                        comPort.Open();
                    comPort.DiscardInBuffer();
                    cmd.Clear();
                    cmd.Append((char)0x01)
                        .Append(ParentMeter.ParentSingleForm.GetCurrentMeter().Address)
                        .Append(functionCode)
                        .Append(data)
                        .Append(MVHelper.CheckSum(functionCode + data))
                        .Append((char)0x3);

                    foreach (var c in cmd.ToString()) {
                        binAddr += string.Format("{0:X2}", Convert.ToInt32(c));
                    }

                    // The packet is replaced before the write, so the reply is stored in the new
                    // packet, whose event this method waits on.
                    ResetPacket();
                    WriteData(binAddr);
                    // Waits up to 2500 ms for OnPacketReceived to set the event.
                    if (!_eventReceived.WaitOne(2500, false)) {
                        if (count++ > 2) {
                            MessageBox.Show("Meter Timeout waiting on event signal...",
                                            MsgBoxCaption,
                                            MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            return null;
                        }
                        continue;
                    }
                }
                catch (Exception x) {
                    // A failed open or write is logged and counts as one attempt.
                    MVLogWriter.LogEvent(x.Message, false);
                    count++;
                    continue;
                }
                break;
            }
            return receivedPacket.DataReceived;
        }

        /// <summary>
        /// Reads the firmware version and the product identifier and stores them in the settings,
        /// the form's config and the config store. The version is the six characters after the
        /// first double quote in the decoded F1 reply, with code 32 tried when F1 gives nothing.
        /// The identifier comes the same way from the F0 reply. Any failure ends in an
        /// ApplicationException, and the config store is written only when nothing threw.
        /// </summary>
        public void DetectFirmwareVersion(out String firmwareVersion, out String productIdentifier) {
            firmwareVersion = "";
            productIdentifier = "";
            var queryCount = 0;
            try {
                var firmWareResult = string.Empty;
                var productResult = string.Empty;
                // Example: if F1 and then 32 both come back empty, queryCount reaches 2 in one
                // pass, the loop ends with the version still empty, and the check below throws.
                while (queryCount < 2) {
                    try {
                        // An empty reply to F1 makes the next query use code 32, whose reply is
                        // then read in its place. The counter limits the loop to two attempts in
                        // total.
                        firmWareResult = QueryMeter("F1", "", true);
                        if (string.IsNullOrEmpty(firmWareResult)) {
                            queryCount++;
                            firmWareResult = QueryMeter("32", "", true);
                            if (string.IsNullOrEmpty(firmWareResult)) {
                                queryCount++;
                                continue;
                            }
                        }
                        // extractMsg decodes the text between the reply's 02 and 03 bytes, which
                        // is where the quoted version is searched for.
                        productResult = extractMsg(firmWareResult);
                        if (!productResult.Contains("\"")) {
                            queryCount++;
                            firmWareResult = QueryMeter("32", "", true);
                            if (string.IsNullOrEmpty(firmWareResult)) {
                                queryCount++;
                            }
                            continue;
                        }
                        // Example: decoded text AB"2.5000 has its quote at index 2, so the cut
                        // starts at 3 and yields 2.5000. Fewer than six characters after the quote
                        // makes Substring throw.
                        productResult = productResult.Substring(productResult.IndexOf("\"") + 1, 6);
                        firmwareVersion = productResult;
                        Settings.Default.FirmwareVersion = firmwareVersion;
                        ParentMeter.ParentSingleForm.config.FirmwareVersion = productResult;
                        if (!string.IsNullOrEmpty(productResult)) {
                            // parses the ascii values ("x2.5x")  from the hex value "78 32 2E 35 78"
                            // first we make sure we have a hex value by looking for the "78 hex" x
                            var startingOccurrence = firmWareResult.IndexOf('x');
                            if (-1 != startingOccurrence) {
                                // then we find the end value, also "78 hex" x
                                var finalOccurance = firmWareResult.LastIndexOf('x');
                                // and take the string in between
                                firmwareVersion = firmWareResult.Substring(startingOccurrence, finalOccurance - startingOccurrence);
                            }
                            else {
                                // if there may not be a character result x
                                firmwareVersion = productResult;
                            }
                            ParentMeter.ParentSingleForm.config.FirmwareVersion = firmwareVersion;
                            break;
                        }
                        queryCount++;
                    }
                    catch (Exception) {
                        // Any exception inside a pass ends the method at once instead of starting
                        // another pass.
                        throw new ApplicationException("Error downloading firmware version.");
                    }
                }
                // A version still empty after both passes is treated as a failure.
                if (firmwareVersion == "") {
                    throw new ApplicationException("Error downloading firmware version.");
                }

                // The product identifier comes from F0 with no retry. If the decoded text has no
                // quote, IndexOf gives -1, so the six characters are taken from the start.
                firmWareResult = QueryMeter("F0", "", true);
                productResult = extractMsg(firmWareResult);
                productResult = productResult.Substring(productResult.IndexOf("\"") + 1, 6);
                productIdentifier = productResult;
                if (!string.IsNullOrEmpty(productResult)) {
                    // parses the ascii values ("x2.5x")  from the hex value "78 32 2E 35 78" take away the final ascii value, too
                    // first we make sure we have a hex value by looking for the "78 hex" x
                    var startingOccurrence = firmWareResult.IndexOf('x');
                    if (-1 != startingOccurrence) {
                        // then we find the end value, also "78 hex" x
                        var finalOccurance = firmWareResult.LastIndexOf('x');
                        // and take the string in between
                        productIdentifier = firmWareResult.Substring(startingOccurrence, finalOccurance - startingOccurrence);
                    }
                    else {
                        // if there may not be a character result x
                        productIdentifier = productResult;
                    }
                    ParentMeter.ParentSingleForm.config.ProductId = productIdentifier;
                }
            }
            catch (Exception x) {
                // Wraps every failure, including the ApplicationExceptions above, so the caller
                // sees one message that starts with this method's name.
                throw new ApplicationException("Exception caught in DetectFirmwareVersion:" + x.Message);
            }
            // Reached only when nothing threw, so a failed read leaves the stored version and
            // identifier as they were.
            MVHelper.UpdateConfigSetting(ParentMeter.ParentSingleForm.GetCurrentMeterId(), "FirmwareVersion", firmwareVersion);
            MVHelper.UpdateConfigSetting(ParentMeter.ParentSingleForm.GetCurrentMeterId(), "ProductId", productIdentifier);
        }

         /// <summary>
         /// Decodes the payload between the first 02 and the first 03 byte tokens of a reply
         /// through MVHelper.Hex2DecString. In ByteToHex text the payload starts 3 characters after
         /// 02 and stops before the space that precedes 03. Example: in 02 41 42 03, 02 is at 0 and
         /// 03 at 9, so Substring(3, 5) gives 41 42. A null reply is logged and yields an empty
         /// string, which the callers' IsNullOrEmpty checks then skip.
         /// </summary>
         private string extractMsg(string strStatus) {
             if (strStatus == null) {
                 MVLogWriter.LogEvent("NULL value passed to extractMsg",false);
                 return string.Empty;
             }
             return MVHelper.Hex2DecString(strStatus.Substring(strStatus.IndexOf("02") + 3, strStatus.IndexOf("03") - strStatus.IndexOf("02") - 4));
        }

        private void DisplayQueryMeterResult(String result, String messageType = "MeterView Error") {
            MessageBox.Show(result, messageType);
        }

        /// <summary>
        /// Clears the current packet, then swaps in a new one bound to OnPacketReceived. Later
        /// replies go into the new instance only, which QueryMeter relies on before every send.
        /// </summary>
        public void ResetPacket() {
            receivedPacket.Clear();
            receivedPacket = new PdcRxPacket();
            receivedPacket.PacketReceived += OnPacketReceived;
        }
        /// <summary>
        /// Reads the meter's full configuration into the form's config and saves it. Polling and
        /// the keep-alive are stopped first and the stored config is reloaded. The product id is
        /// then read with F0 and the firmware revision with F1, and the revision picks one of three
        /// download routines. A lost F0 or F1 reply shows a message and ends the method early, and
        /// any exception is rethrown as an ApplicationException.
        /// </summary>
        public void DownloadSettings() {
            var firmwareVersion = 2d;
            int settingCount, progress, totalQueries;
            String queryResult;

            try {
                settingCount = 0;
                totalQueries = 0;
                progress = 0;
                queryResult = string.Empty;

                ParentMeter.ParentSingleForm.StopComm();
                receivedPacket.Clear();

                Thread.Sleep(500);
                // Keep-alive writes stay off for the rest of the download; nothing in this method
                // turns them back on.
                KeepAliveTimer.Enabled = false;
                ResetPacket();
                Thread.Sleep(500);

                // grab the latest from the DB
                ParentMeter.ParentSingleForm.config = MVHelper.GetConfigSettings("Meter" + ParentMeter.ParentSingleForm.GetCurrentMeterId().ToString("00"));

                ParentMeter.ParentSingleForm.frmConfig.ShowProgressButton("0% Completed");
                // Up to three F0 attempts, each already tried twice inside QueryMeter. Any
                // non-empty text ends the loop, including Err from a rejected frame.
                while (string.IsNullOrEmpty(queryResult) && settingCount < 3) {
                    queryResult = QueryMeter("F0", "", true);
                    if (!string.IsNullOrEmpty(queryResult))
                        break;
                    if (settingCount++ >= 3) {
                        MessageBox.Show("Error obtaining meter result. Please verify that the port, address, and Baud rate are correct.");
                        ParentMeter.ParentSingleForm.frmConfig.HideProgressButton(false);
                        return;
                    }
                }
                // Still empty after the retries: the user is told, the progress button is hidden,
                // and the method ends without saving.
                if (string.IsNullOrEmpty(queryResult)) {
                    MessageBox.Show("Error reading meter result. Please verify that the port, address, and Baud rate are correct.");
                    ParentMeter.ParentSingleForm.frmConfig.HideProgressButton(true);
                    return;
                }
                // The product id is the six characters after the first quote in the decoded F0
                // reply, and it goes to the application settings only.
                while (settingCount < 3) {
                    var productResult = extractMsg(queryResult);
                    if (productResult.IndexOf('\"') == -1) {
                        if (++settingCount >= 3) {
                            MessageBox.Show("Error obtaining meter result. Please verify that the port, address, and Baud rate are correct.");
                            ParentMeter.ParentSingleForm.frmConfig.HideProgressButton(false);
                            return;
                        }
                    }
                    else {
                        productResult = productResult.Substring(productResult.IndexOf('\"') + 1, 6);
                        Settings.Default.ProductId = productResult;
                        break;
                    }
                }
                ResetPacket();
                Thread.Sleep(500);
                settingCount = 0;
                queryResult = null;
                // Two F1 attempts. An empty second reply shows a failure message and ends the
                // method.
                while (settingCount < 2) {
                    queryResult = QueryMeter("F1", "", true);
                    if (!string.IsNullOrEmpty(queryResult))
                        break;
                    if (++settingCount >= 2) {
                        MessageBox.Show("Failure communicating with meter. Please retry again later.", MsgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return;
                    }
                }
                queryResult = extractMsg(queryResult);
                var result = queryResult.Substring(queryResult.IndexOf('\"') + 1, 6);

                firmwareVersion = Convert.ToDouble(result);
                Settings.Default.FirmwareRevision = string.Format("{0:0.00}", firmwareVersion);

                receivedPacket.Clear();

                queryResult = "";

                floatTableParams[0] = "60"; //Gain J
                floatTableParams[1] = "6C"; //Gain K
                floatTableParams[2] = "78"; //Gain T
                floatTableParams[3] = "78";
                floatTableParams[4] = "84"; //Gain E
                floatTableParams[5] = "90"; //Gain RTD385
                floatTableParams[6] = "98"; //Gain RTD392
                floatTableParams[7] = "64"; //Offset J
                floatTableParams[8] = "70"; //Offset K
                floatTableParams[9] = "7C"; //Offset T
                floatTableParams[10] = "7C";
                floatTableParams[11] = "88"; //Offset E
                floatTableParams[12] = "94"; //Offset RTD385
                floatTableParams[13] = "9C"; //Offset RTD392
                floatTableParams[14] = "68"; //JCJRef
                floatTableParams[15] = "74"; //KCJRef
                floatTableParams[16] = "80"; //TCJRef
                floatTableParams[17] = "80";
                floatTableParams[18] = "8C"; //ECJRef
                floatTableParams[19] = "10"; //VoltGain
                floatTableParams[20] = "18"; //CurrentGain
                floatTableParams[21] = "20"; //TestGain
                floatTableParams[22] = "14"; //VoltOffset
                floatTableParams[23] = "1C"; //CurrentOffset
                floatTableParams[24] = "24"; //TestOffset

                // Picks the routine by revision, and the first match wins. 1 through 2 inclusive
                // uses the 2.0 routine, above 2 and below 2.5 the 2.5 routine, 2.5 through 3 the
                // 3.0 routine, and above 3 the 3.0 routine plus the dimming query. Examples: 2.0
                // goes to the 2.0 routine, 2.3 to the 2.5 routine, 2.7 to the 3.0 routine. A
                // revision below 1 runs no routine, but the config is still saved below.
                if (firmwareVersion >= 1d && firmwareVersion <= 2)
                        progress = Download_2_0_Settings(out totalQueries);            
                else if (firmwareVersion > 2 && firmwareVersion < 2.5)         
                        progress = Download_2_5_Settings(out totalQueries);            
                else if (firmwareVersion >= 2 && firmwareVersion <= 3)              
                        progress = Download_3_0_Settings(out totalQueries);
                else if (firmwareVersion > 3) {
                    Download_3_0_Settings(out totalQueries);
                    queryResult = "";
                    // Code 19: the third character of the decoded text is parsed as a whole number
                    // and stored as the display dimming level. A non-digit there throws into the
                    // catch.
                    queryResult = QueryMeter("19", "", true);
                    queryResult = extractMsg(queryResult);
                    if (!string.IsNullOrEmpty(queryResult)) {
                        queryResult = queryResult.Substring(2, 1);
                        var level = Convert.ToInt32(queryResult);
                        ParentMeter.ParentSingleForm.config.DisplayDimming = level.ToString();
                    }
                    progress++;
                    PercentDone = progress / totalQueries;
                    ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(100);
                }
                
                // The whole config, as changed by the routine, is serialised to JSON and written
                // for the current meter.
                MVHelper.UpdateConfigSetting(ParentMeter.ParentSingleForm.GetCurrentMeterId(), MVHelper.ToJSON<ConfigSettings>(ParentMeter.ParentSingleForm.config));
                MessageBox.Show("Settings download complete.", MsgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                ParentMeter.ParentSingleForm.frmConfig.HideProgressButton(true);
                ParentMeter.ParentSingleForm.frmConfig.toolStripStatusLabel1.Text = "Source of configuration: User defined.";
            }
            catch (Exception x) {
                throw new ApplicationException("Exception caught in DownloadSettings: " + x.Message);
            }
        }

        /// <summary>
        /// Download for revisions 1 to 2. It runs a fixed sequence of queries, parses each from
        /// fixed character positions of its decoded reply, and writes the result to the form's
        /// config. After each query, progress steps, PercentDone becomes progress over 49 times
        /// 100, and the progress button is updated. A null reply leaves that setting as it was but
        /// still advances progress. An unknown relay mode ends the routine early and returns the
        /// count reached.
        /// </summary>
        private int Download_2_0_Settings(out int oTotalQueries) {
            var totalQueries = 49;
            var progress = 0;
            oTotalQueries = totalQueries;
            // Code 20 returns the input configuration packed into four hex digits at characters
            // 2–5 of the decoded text.
            var queryResult = QueryMeter("20", "", true);
            if (string.IsNullOrEmpty(queryResult)) {
                ErrorCount += 1;
            }
            else {
                //Query 32
                queryResult = extractMsg(queryResult);

                // The binary form of those digits is read as fixed fields: characters 0–7 are the
                // input type, 8 the degree unit, 9–11 the decimal point and 12–15 the sensor type.
                // Example: 0010001000100101 gives RTD, Degrees C, dd.dd and 100 Ohm Pt RTD (385).
                var decimalpoint = MVHelper.Hex2Bin(queryResult.Substring(2, 4)).Substring(9, 3);
                var degreeunits = MVHelper.Hex2Bin(queryResult.Substring(2, 4)).Substring(8, 1);
                var sensorType = MVHelper.Hex2Bin(queryResult.Substring(2, 4)).Substring(12, 4);

                queryResult = MVHelper.Hex2Bin(queryResult.Substring(2, 4));
                queryResult = queryResult.Substring(0, 8);//do a quick trim on this to get only the input type
                // Any input code other than the three listed counts as a thermocouple.
                if (queryResult.Equals("00000000")) {
                    ParentMeter.ParentSingleForm.config.InputType = "0 to 10 V";
                }
                else if (queryResult.Equals("00010001")) {
                    ParentMeter.ParentSingleForm.config.InputType = "4 to 20 mA";
                }
                else if (queryResult.Equals("00100010")) {
                    ParentMeter.ParentSingleForm.config.InputType = "RTD";
                }
                else {
                    ParentMeter.ParentSingleForm.config.InputType = "Thermocouple";
                }
                MVHelper.UpdateConfigSetting(ParentMeter.ParentSingleForm.GetCurrentMeterId(), "InputType", ParentMeter.ParentSingleForm.config.InputType);
                // The form receives the raw eight-bit code, not the display text.
                ParentMeter.ParentSingleForm.frmConfig.SetInputType(queryResult);

                if (degreeunits.Equals("0")) {
                    ParentMeter.ParentSingleForm.config.TemperatureUnit = "Degrees C";
                }
                else {
                    ParentMeter.ParentSingleForm.config.TemperatureUnit = "Degrees F";
                }
                ParentMeter.ParentSingleForm.frmConfig.SetTempUnits(degreeunits);

                // Codes 000, 100, 101 and 111 match no case, so the stored decimal point keeps its
                // previous value while the form still gets the raw bits.
                if (decimalpoint == "110") {
                    ParentMeter.ParentSingleForm.config.DecimalPoint = "dddd";
                }
                else if (decimalpoint == "001") {
                    ParentMeter.ParentSingleForm.config.DecimalPoint = "ddd.d";
                }
                else if (decimalpoint == "010") {
                    ParentMeter.ParentSingleForm.config.DecimalPoint = "dd.dd";
                }
                else if (decimalpoint == "011") {
                    ParentMeter.ParentSingleForm.config.DecimalPoint = "d.ddd";
                }
                ParentMeter.ParentSingleForm.frmConfig.SetDecimalPoint(decimalpoint);

                // The sensor field is applied only to temperature inputs. A code outside 0000–0110
                // leaves TemperatureSensor unchanged.
                if (ParentMeter.ParentSingleForm.config.InputType != "0 to 10 V" && ParentMeter.ParentSingleForm.config.InputType != "4 to 20 mA") {
                    switch (sensorType) {
                        case "0000":
                            ParentMeter.ParentSingleForm.config.TemperatureSensor = "Type J";
                            break;
                        case "0001":
                            ParentMeter.ParentSingleForm.config.TemperatureSensor = "Type K";
                            break;
                        case "0010":
                            ParentMeter.ParentSingleForm.config.TemperatureSensor = "Type T";
                            break;
                        case "0011":
                            ParentMeter.ParentSingleForm.config.TemperatureSensor = "Type T (0.1°)";
                            break;
                        case "0100":
                            ParentMeter.ParentSingleForm.config.TemperatureSensor = "Type E";
                            break;
                        case "0101":
                            ParentMeter.ParentSingleForm.config.TemperatureSensor = "100 Ohm Pt RTD (385)";
                            break;
                        case "0110":
                            ParentMeter.ParentSingleForm.config.TemperatureSensor = "100 Ohm Pt RTD (392)";
                            break;
                    }
                    ParentMeter.ParentSingleForm.frmConfig.SetSensorType(sensorType);
                }
            }
            // Example: after the first query progress is 1, so PercentDone is 1 / 49 * 100, about
            // 2.04. The + 0.0 makes the division floating point; with integer division the result
            // would stay 0 until the last query.
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 40
            queryResult = "";
            // The lock code is read from the raw reply, not through extractMsg. Characters 15–19
            // and 9–13 are byte tokens 6–7 and 4–5, counted from one; they are joined in that
            // order and decoded by Hex2DecString.
            queryResult = QueryMeter("EF", "02", true);
            if (!string.IsNullOrEmpty(queryResult)) {
                Lockout = MVHelper.Hex2DecString(queryResult.Substring(15, 5) + " " +
                                     queryResult.Substring(9, 5));
                // 0000 means unlocked. Any other value is handed to the form as its password, and
                // the meter is marked locked in both the config store and the config.
                if (Lockout != "0000") {
                    ParentMeter.ParentSingleForm.frmConfig.Password = Lockout;
                    MVHelper.UpdateConfigSetting(ParentMeter.ParentSingleForm.GetCurrentMeterId(), "Locked", "True");
                    ParentMeter.ParentSingleForm.config.Locked = "True";
                }
                else {
                    MVHelper.UpdateConfigSetting(ParentMeter.ParentSingleForm.GetCurrentMeterId(), "Locked", "False");
                    ParentMeter.ParentSingleForm.config.Locked = "False";
                }
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 34
            queryResult = "";
            // Code 22: characters 6–8 of the decoded text are the filter value, parsed as a whole
            // number, so 004 becomes 4.
            queryResult = QueryMeter("22", "", true);
            queryResult = extractMsg(queryResult);
            if (!string.IsNullOrEmpty(queryResult)) {
                queryResult = queryResult.Substring(6, 3);
                Filter = Convert.ToInt32(queryResult);
                ParentMeter.ParentSingleForm.config.Filter = Filter.ToString();
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 35
            queryResult = "";
            // Code 23: characters 6–8 are in tenths, so 015 becomes 1.5.
            queryResult = QueryMeter("23", "", true);
            queryResult = extractMsg(queryResult);
            if (!string.IsNullOrEmpty(queryResult)) {
                queryResult = queryResult.Substring(6, 3);
                ParentMeter.ParentSingleForm.config.Bypass = (Convert.ToSingle(queryResult) / 10f).ToString();
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 36
            queryResult = "";
            // Code 24 uses the same tenths scaling and keeps one decimal: 123 becomes 12.3 and 120
            // becomes 12.0.
            queryResult = QueryMeter("24", "", true);
            queryResult = extractMsg(queryResult);
            if (!string.IsNullOrEmpty(queryResult)) {
                queryResult = queryResult.Substring(6, 3);
                ParentMeter.ParentSingleForm.config.Adjust = (Convert.ToSingle(queryResult) / 10f).ToString("0.0");
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear(); 

            //Query 39
            queryResult = "";
            // Relay 1 from code 27 with data 0: character 2 is the fail-safe flag, where 0 means
            // off and any other digit on, and character 3 is the mode. A non-digit in either place
            // throws and ends the download through the caller's catch.
            queryResult = QueryMeter("27", "0", true);
            queryResult = extractMsg(queryResult);
            if (!string.IsNullOrEmpty(queryResult)) {
                var failsafe_01 = Convert.ToInt32(queryResult.Substring(2, 1));
                ParentMeter.ParentSingleForm.config.Relay1FailSafe = failsafe_01 == 0 ? "False" : "True";
                var mode_01 = Convert.ToInt32(queryResult.Substring(3, 1));
                switch (mode_01)
                {
                    case 0:
                        ParentMeter.ParentSingleForm.config.Relay1Mode = "Automatic Reset";
                        break;
                    case 1:
                        ParentMeter.ParentSingleForm.config.Relay1Mode = "Automatic and Manual Reset";
                        break;
                    case 2:
                        ParentMeter.ParentSingleForm.config.Relay1Mode = "Latched Operation";
                        break;
                    case 3:
                        ParentMeter.ParentSingleForm.config.Relay1Mode = "Latched Operation with Clear";
                        break;
                    case 4:
                        ParentMeter.ParentSingleForm.config.Relay1Mode = "Alternating Operation";
                        break;
                    case 7:
                        ParentMeter.ParentSingleForm.config.Relay1Mode = "Relay Off (Disabled)";
                        break;
                    // Modes 5, 6, 8 and 9 are not listed. A message is shown and the routine stops
                    // here, skipping every later query, while DownloadSettings still saves and
                    // reports completion.
                    default:
                        MessageBox.Show("Invalid Relay Mode", MsgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return progress;
                }
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 37
            queryResult = "";
            // Relay 2 uses the same layout, read with data 1.
            queryResult = QueryMeter("27", "1", true);
            queryResult = extractMsg(queryResult);
            if (!string.IsNullOrEmpty(queryResult)) {
                var failsafe_02 = Convert.ToInt32(queryResult.Substring(2, 1));
                ParentMeter.ParentSingleForm.config.Relay2FailSafe = failsafe_02 == 0 ? "False" : "True";
                var mode_02 = Convert.ToInt32(queryResult.Substring(3, 1));
                switch (mode_02) {
                    case 0:
                        ParentMeter.ParentSingleForm.config.Relay2Mode = "Automatic Reset";
                        break;
                    case 1:
                        ParentMeter.ParentSingleForm.config.Relay2Mode = "Automatic and Manual Reset";
                        break;
                    case 2:
                        ParentMeter.ParentSingleForm.config.Relay2Mode = "Latched Operation";
                        break;
                    case 3:
                        ParentMeter.ParentSingleForm.config.Relay2Mode = "Latched Operation with Clear";
                        break;
                    case 4:
                        ParentMeter.ParentSingleForm.config.Relay2Mode = "Alternating Operation";
                        break;
                    case 7:
                        ParentMeter.ParentSingleForm.config.Relay2Mode = "Relay Off (Disabled)";
                        break;
                    default:
                        MessageBox.Show("Invalid Relay Mode", MsgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return progress;
                }
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 38
            queryResult = "";
            // Set point S0: characters 3–9 of the decoded text are parsed as a float and kept to
            // two decimals, so 0123.45 becomes 123.45.
            queryResult = QueryMeter("26", "S0", true);
            queryResult = extractMsg(queryResult);
            if (!string.IsNullOrEmpty(queryResult)) {
                var setpoint1 = Convert.ToSingle(queryResult.Substring(3, 7));
                ParentMeter.ParentSingleForm.config.Relay1SetPoint = setpoint1.ToString("0.00");
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 39
            queryResult = "";
            // The relay 2 set point uses the same seven-character field with data S1.
            queryResult = QueryMeter("26", "S1", true);
            queryResult = extractMsg(queryResult);
            if (!string.IsNullOrEmpty(queryResult)) {
                var setpoint2 = Convert.ToSingle(queryResult.Substring(3, 7));
                ParentMeter.ParentSingleForm.config.Relay2SetPoint = setpoint2.ToString("0.00");
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 40
            queryResult = "";
            // On delay for relay 1 uses data 10 and reads characters 5–8 as a whole number, so
            // 0250 becomes 250.
            queryResult = QueryMeter("28", "10", true);
            queryResult = extractMsg(queryResult);
            if (!string.IsNullOrEmpty(queryResult)) {
                var ondelay_01 = Convert.ToInt32(queryResult.Substring(5, 4));
                ParentMeter.ParentSingleForm.config.Relay1OnDelay = ondelay_01.ToString();
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 41
            queryResult = "";
            // The relay 2 on delay uses data 11 with the same field.
            queryResult = QueryMeter("28", "11", true);
            queryResult = extractMsg(queryResult);
            if (!string.IsNullOrEmpty(queryResult)) {
                var ondelay_02 = Convert.ToInt32(queryResult.Substring(5, 4));
                ParentMeter.ParentSingleForm.config.Relay2OnDelay = ondelay_02.ToString();
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 42
            queryResult = "";
            // Reset points R0 and R1 use the same seven-character float field and two-decimal
            // format as the set points.
            queryResult = QueryMeter("26", "R0", true);
            queryResult = extractMsg(queryResult);
            if (!string.IsNullOrEmpty(queryResult)) {
                var resetpoint_01 = Convert.ToSingle(queryResult.Substring(3, 7));
                ParentMeter.ParentSingleForm.config.Relay1ResetPoint = resetpoint_01.ToString("0.00");
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 43
            queryResult = "";
            queryResult = QueryMeter("26", "R1", true);
            queryResult = extractMsg(queryResult);
            if (!string.IsNullOrEmpty(queryResult)) {
                var resetpoint_02 = Convert.ToSingle(queryResult.Substring(3, 7));
                ParentMeter.ParentSingleForm.config.Relay2ResetPoint = resetpoint_02.ToString("0.00");
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 44
            queryResult = "";
            // Off delays use data 00 and 01 with the same four-character field as the on delays.
            queryResult = QueryMeter("28", "00", true);
            queryResult = extractMsg(queryResult);
            if (!string.IsNullOrEmpty(queryResult)) {
                var offdelay_01 = Convert.ToInt32(queryResult.Substring(5, 4));
                ParentMeter.ParentSingleForm.config.Relay1OffDelay = offdelay_01.ToString();
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 45
            queryResult = "";
            queryResult = QueryMeter("28", "01", true);
            queryResult = extractMsg(queryResult);
            if (!string.IsNullOrEmpty(queryResult)) {
                var offdelay_02 = Convert.ToInt32(queryResult.Substring(5, 4));
                ParentMeter.ParentSingleForm.config.Relay2OffDelay = offdelay_02.ToString();
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 46
            queryResult = "";
            // Transmit delay: characters 6–8 of the decoded text as a whole number.
            queryResult = QueryMeter("29", "", true);
            queryResult = extractMsg(queryResult);
            if (!string.IsNullOrEmpty(queryResult)) {
                var transmit = Convert.ToInt32(queryResult.Substring(6, 3));
                ParentMeter.ParentSingleForm.config.TransmitDelay = transmit.ToString();
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 55
            queryResult = "";
            // Code 37 is read from the raw reply. Substring(9, 2) and Substring(12, 2) are the
            // fourth and fifth byte tokens, each decoded on its own, for the current and voltage
            // decimal points.
            queryResult = QueryMeter("37", "", true);
            if (!string.IsNullOrEmpty(queryResult)) {
                var decimalpointI = "";
                var decimalpointV = "";
                //'07' 'F7'      'h''h''7''8''6''0''f''f'  'h''h'
                decimalpointI = MVHelper.Hex2DecString(queryResult.Substring(9, 2));
                decimalpointV = MVHelper.Hex2DecString(queryResult.Substring(12, 2));

                MVHelper.UpdateConfigSetting(ParentMeter.ParentSingleForm.GetCurrentMeterId(), "DecimalPointI", decimalpointI);
                MVHelper.UpdateConfigSetting(ParentMeter.ParentSingleForm.GetCurrentMeterId(), "DecimalPointV", decimalpointV);

                ParentMeter.ParentSingleForm.config.DecimalPointI = decimalpointI;
                ParentMeter.ParentSingleForm.config.DecimalPointV = decimalpointV;
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 77
            queryResult = "";
            // Reads the 25 calibration constants with code 35. The data is the index as two
            // upper-case hex digits: an index below 16 gets a leading 0, so 10 sends 0A, and 16
            // through 24 send 10 through 18. Characters 2–9 of each decoded reply are eight hex
            // digits turned into a float by MVHelper.HexToFloat. A null reply leaves that slot as
            // the last download set it.
            for (int j = 0; j < 25; j++) {
                if (j < 16) {
                    queryResult = QueryMeter("35", "0" + j.ToString("X"), true);
                }
                else {
                    queryResult = QueryMeter("35", j.ToString("X"), true);
                }
                queryResult = extractMsg(queryResult);
                if (!string.IsNullOrEmpty(queryResult)) {
                    queryResult = queryResult.Substring(2, 8);
                    floatParams[j] = MVHelper.HexToFloat(queryResult);
                    strFloatParams[j] = string.Format("{0:0.0000000}", floatParams[j]);
                }
            }
            // The 25 queries advance progress by 24 in total.
            progress += 24;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            //Query 78
            queryResult = QueryMeter("2A", "0", true);
            // Current display 1 (code 2A, data 0) is characters 2–9 parsed as a float and
            // formatted by size. 1000 or more either way uses the round-trip form, 100 or more one
            // decimal, and anything else two. Examples: 1234.5 stays 1234.5, 150.27 becomes 150.3,
            // and 12.3 becomes 12.30.
            queryResult = extractMsg(queryResult);
            if (!string.IsNullOrEmpty(queryResult)) {
                queryResult = queryResult.Substring(2, 8);
                var currentDisplay1 = Convert.ToSingle(queryResult);
                if (currentDisplay1 >= 1000 || currentDisplay1 <= -1000)
                    ParentMeter.ParentSingleForm.config.CurrentDisplay1 = currentDisplay1.ToString("R");
                else if (currentDisplay1 >= 100 || currentDisplay1 <= -100)
                    ParentMeter.ParentSingleForm.config.CurrentDisplay1 = currentDisplay1.ToString("0.0");
                else
                    ParentMeter.ParentSingleForm.config.CurrentDisplay1 = currentDisplay1.ToString("0.00");
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 79
            queryResult = "";
            queryResult = QueryMeter("2A", "1", true);
            // Current display 2 uses data 1 and the same field and size rules.
            queryResult = extractMsg(queryResult);
            if (!string.IsNullOrEmpty(queryResult)) {
                queryResult = queryResult.Substring(2, 8);
                var currentDisplay2 = Convert.ToSingle(queryResult);
                if (currentDisplay2 >= 1000 || currentDisplay2 <= -1000)
                    ParentMeter.ParentSingleForm.config.CurrentDisplay2 = currentDisplay2.ToString("R");
                else if (currentDisplay2 >= 100 || currentDisplay2 <= -100)
                    ParentMeter.ParentSingleForm.config.CurrentDisplay2 = currentDisplay2.ToString("0.0");
                else
                    ParentMeter.ParentSingleForm.config.CurrentDisplay2 = currentDisplay2.ToString("0.00");
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 80
            queryResult = "";
            // Voltage displays read characters 3–9 instead of 2–9 but use the same size rules.
            queryResult = QueryMeter("2A", "2", true);
            queryResult = extractMsg(queryResult);
            if (!string.IsNullOrEmpty(queryResult)) {
                queryResult = queryResult.Substring(3, 7);
                var voltageDisplay1 = Convert.ToSingle(queryResult);
                if (voltageDisplay1 >= 1000 || voltageDisplay1 <= -1000)
                    ParentMeter.ParentSingleForm.config.VoltageDisplay1 = voltageDisplay1.ToString("R");
                else if (voltageDisplay1 >= 100 || voltageDisplay1 <= -100)
                    ParentMeter.ParentSingleForm.config.VoltageDisplay1 = voltageDisplay1.ToString("0.0");
                else
                    ParentMeter.ParentSingleForm.config.VoltageDisplay1 = voltageDisplay1.ToString("0.00");
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 81
            queryResult = "";
            queryResult = QueryMeter("2A", "3", true);
            queryResult = extractMsg(queryResult);
            if (!string.IsNullOrEmpty(queryResult)) {
                queryResult = queryResult.Substring(3, 7);
                var voltageDisplay2 = Convert.ToSingle(queryResult);
                if (voltageDisplay2 >= 1000 || voltageDisplay2 <= -1000)
                    ParentMeter.ParentSingleForm.config.VoltageDisplay2 = voltageDisplay2.ToString("R");
                else if (voltageDisplay2 >= 100 || voltageDisplay2 <= -100)
                    ParentMeter.ParentSingleForm.config.VoltageDisplay2 = voltageDisplay2.ToString("0.0");
                else
                    ParentMeter.ParentSingleForm.config.VoltageDisplay2 = voltageDisplay2.ToString("0.00");
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 86
            queryResult = "";
            // Current input 1: the raw float from characters 2–9, times the current gain at index
            // 20, plus the current offset at index 23, divided by 100. With gain 1 and offset 0, a
            // raw 2000 gives 20.00. The constants come from the loop above, so that loop must run
            // first.
            queryResult = QueryMeter("35", "19", true);
            queryResult = extractMsg(queryResult);
            if (!string.IsNullOrEmpty(queryResult)) {
                queryResult = queryResult.Substring(2, 8);
                var currentInput1 = (MVHelper.HexToFloat(queryResult) * floatParams[20] + floatParams[23]) / 100f;
                ParentMeter.ParentSingleForm.config.CurrentInput1 = string.Format("{0:0.00}", currentInput1);
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 87
            queryResult = "";
            // Current input 2 uses index 1A with the same gain, offset and formula.
            queryResult = QueryMeter("35", "1A", true);
            queryResult = extractMsg(queryResult);
            if (!string.IsNullOrEmpty(queryResult)) {
                queryResult = queryResult.Substring(2, 8);
                var currentInput2 = (MVHelper.HexToFloat(queryResult) * floatParams[20] + floatParams[23]) / 100f;
                ParentMeter.ParentSingleForm.config.CurrentInput2 = string.Format("{0:0.00}", currentInput2);
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 88
            queryResult = "";
            queryResult = QueryMeter("35", "1B", true);
            queryResult = extractMsg(queryResult);
            if (!string.IsNullOrEmpty(queryResult)) {
                queryResult = queryResult.Substring(2, 8);
                // Voltage inputs use the voltage gain at index 19 and the offset at index 22 in
                // the same formula.
                var voltageInput1 = (MVHelper.HexToFloat(queryResult) * floatParams[19] + floatParams[22]) / 100f;
                ParentMeter.ParentSingleForm.config.VoltageInput1 = string.Format("{0:0.00}", voltageInput1);
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 89
            queryResult = "";
            queryResult = QueryMeter("35", "1C", true);
            queryResult = extractMsg(queryResult);
            if (!string.IsNullOrEmpty(queryResult)) {
                queryResult = queryResult.Substring(2, 8);

                var voltageInput2 = (MVHelper.HexToFloat(queryResult) * floatParams[19] + floatParams[22]) / 100f;
                ParentMeter.ParentSingleForm.config.VoltageInput2 = string.Format("{0:0.00}", voltageInput2);
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            queryResult = "";
            // Copies the text calibration constants into the config by index. Where two slots feed
            // the same field, the later slot's value is the one kept.
            ParentMeter.ParentSingleForm.config.TCTypeJGain = strFloatParams[0];
            ParentMeter.ParentSingleForm.config.TCTypeKGain = strFloatParams[1];
            ParentMeter.ParentSingleForm.config.TCTypeTGain = strFloatParams[2];
            ParentMeter.ParentSingleForm.config.TCTypeTGain = strFloatParams[3];
            ParentMeter.ParentSingleForm.config.TCTypeEGain = strFloatParams[4];
            ParentMeter.ParentSingleForm.config.RTD100OhmPT385Gain = strFloatParams[5];
            ParentMeter.ParentSingleForm.config.RTD100OhmPT392Gain = strFloatParams[6];
            ParentMeter.ParentSingleForm.config.TCTypeJOffset = strFloatParams[7];
            ParentMeter.ParentSingleForm.config.TCTypeKOffset = strFloatParams[8];
            ParentMeter.ParentSingleForm.config.TCTypeTOffset = strFloatParams[9];
            ParentMeter.ParentSingleForm.config.TCTypeTOffset = strFloatParams[10];
            ParentMeter.ParentSingleForm.config.TCTypeEOffset = strFloatParams[11];
            ParentMeter.ParentSingleForm.config.RTD100OhmPT385Offset = strFloatParams[12];
            ParentMeter.ParentSingleForm.config.RTD100OhmPT392Offset = strFloatParams[13];
            ParentMeter.ParentSingleForm.config.TCTypeJCJRef = strFloatParams[14];
            ParentMeter.ParentSingleForm.config.TCTypeKCJRef = strFloatParams[15];
            ParentMeter.ParentSingleForm.config.TCTypeTCJRef = strFloatParams[16];
            ParentMeter.ParentSingleForm.config.TCTypeTCJRef = strFloatParams[17];
            ParentMeter.ParentSingleForm.config.TCTypeECJRef = strFloatParams[18];
            ParentMeter.ParentSingleForm.config.VoltageGain = strFloatParams[19];
            ParentMeter.ParentSingleForm.config.CurrentGain = strFloatParams[20];
            ParentMeter.ParentSingleForm.config.TestGain = strFloatParams[21];
            ParentMeter.ParentSingleForm.config.VoltageOffset = strFloatParams[22];
            ParentMeter.ParentSingleForm.config.CurrentOffset = strFloatParams[23];
            ParentMeter.ParentSingleForm.config.TestOffset = strFloatParams[24];
            // This revision has no analog output constants, so both fields are set to n/a.
            ParentMeter.ParentSingleForm.config.AnalogOutputGain = "n/a";
            ParentMeter.ParentSingleForm.config.AnalogOutputOffset = "n/a";
            return progress;
        }

        /// <summary>
        /// Download for revisions above 2 and below 2.5, with progress counted over 62. It follows
        /// the 2.0 sequence but reads the decimal points right after the input configuration, adds
        /// the cutoff query (code 47), and alternates display and input queries after the
        /// calibration loop. Unlike the 2.0 routine, it stores the filter as its three raw
        /// characters and the reset points and voltage inputs in default float text.
        /// </summary>
        private int Download_2_5_Settings(out int oTotalQueries) {
            var errorCount = 0;
            var totalQueries = 62;
            var progress = 0;
            oTotalQueries = totalQueries;
            // Code 20 uses the same field layout as the 2.0 routine: characters 2–5 of the decoded
            // text, read as bits 0–7 input, 8 unit, 9–11 decimal point and 12–15 sensor.
            var queryResult = QueryMeter("20", "", true);
            if (string.IsNullOrEmpty(queryResult)) {
                errorCount++;
            }
            else {
                //Query 32
                queryResult = extractMsg(queryResult);
                var decimalpoint = MVHelper.Hex2Bin(queryResult.Substring(2, 4)).Substring(9, 3);
                var degreeunits = MVHelper.Hex2Bin(queryResult.Substring(2, 4)).Substring(8, 1);
                var sensorType = MVHelper.Hex2Bin(queryResult.Substring(2, 4)).Substring(12, 4);
                queryResult = MVHelper.Hex2Bin(queryResult.Substring(2, 4));
                queryResult = queryResult.Substring(0, 8); //do a quick trim on this to get only the input type
                if (queryResult.Equals("00000000")) {
                    ParentMeter.ParentSingleForm.config.InputType = "0 to 10 V";
                }
                else if (queryResult.Equals("00010001")) {
                    ParentMeter.ParentSingleForm.config.InputType = "4 to 20 mA";
                }
                else if (queryResult.Equals("00100010")) {
                    ParentMeter.ParentSingleForm.config.InputType = "RTD";
                }
                else {
                    ParentMeter.ParentSingleForm.config.InputType = "Thermocouple";
                }
                
                MVHelper.UpdateConfigSetting(ParentMeter.ParentSingleForm.GetCurrentMeterId(), "InputType", ParentMeter.ParentSingleForm.config.InputType);
                ParentMeter.ParentSingleForm.frmConfig.SetInputType(queryResult);
                if (degreeunits.Equals("0")) {
                    ParentMeter.ParentSingleForm.config.TemperatureUnit = "Degrees C";
                }
                else {
                    ParentMeter.ParentSingleForm.config.TemperatureUnit = "Degrees F";
                }
                ParentMeter.ParentSingleForm.frmConfig.SetTempUnits(degreeunits);
                if (decimalpoint == "110") {
                    ParentMeter.ParentSingleForm.config.DecimalPoint = "dddd";
                }
                else if (decimalpoint == "001") {
                    ParentMeter.ParentSingleForm.config.DecimalPoint = "ddd.d";
                }
                else if (decimalpoint == "010") {
                    ParentMeter.ParentSingleForm.config.DecimalPoint = "dd.dd";
                }
                else if (decimalpoint == "011") {
                    ParentMeter.ParentSingleForm.config.DecimalPoint = "d.ddd";
                }
                ParentMeter.ParentSingleForm.frmConfig.SetDecimalPoint(decimalpoint);
                if (ParentMeter.ParentSingleForm.config.InputType != "0 to 10 V" && ParentMeter.ParentSingleForm.config.InputType != "4 to 20 mA") {
                    switch (sensorType) {
                        case "0000":
                            ParentMeter.ParentSingleForm.config.TemperatureSensor = "Type J";
                            break;
                        case "0001":
                            ParentMeter.ParentSingleForm.config.TemperatureSensor = "Type K";
                            break;
                        case "0010":
                            ParentMeter.ParentSingleForm.config.TemperatureSensor = "Type T";
                            break;
                        case "0011":
                            ParentMeter.ParentSingleForm.config.TemperatureSensor = "Type T (0.1°)";
                            break;
                        case "0100":
                            ParentMeter.ParentSingleForm.config.TemperatureSensor = "Type E";
                            break;
                        case "0101":
                            ParentMeter.ParentSingleForm.config.TemperatureSensor = "100 Ohm Pt RTD (385)";
                            break;
                        case "0110":
                            ParentMeter.ParentSingleForm.config.TemperatureSensor = "100 Ohm Pt RTD (392)";
                            break;
                    }
                    ParentMeter.ParentSingleForm.frmConfig.SetSensorType(sensorType);
                }
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 37
            queryResult = "";
            // The decimal points come second here, before the lock code, so DecimalPointI and
            // DecimalPointV are set early in this routine.
            queryResult = QueryMeter("37", "", true);
            if (!string.IsNullOrEmpty(queryResult)) {
                var decimalpointI = "";
                var decimalpointV = "";
                //'07' 'F7'      'h''h''7''8''6''0''f''f'  'h''h'
                decimalpointI = MVHelper.Hex2DecString(queryResult.Substring(9, 2));
                decimalpointV = MVHelper.Hex2DecString(queryResult.Substring(12, 2));

                MVHelper.UpdateConfigSetting(ParentMeter.ParentSingleForm.GetCurrentMeterId(), "DecimalPointI", decimalpointI);
                MVHelper.UpdateConfigSetting(ParentMeter.ParentSingleForm.GetCurrentMeterId(), "DecimalPointV", decimalpointV);

                ParentMeter.ParentSingleForm.config.DecimalPointI = decimalpointI;
                ParentMeter.ParentSingleForm.config.DecimalPointV = decimalpointV;
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();

            //Query 40
            queryResult = "";
            // The lock code is read from byte tokens 6–7 and then 4–5 of the raw reply, as in the
            // 2.0 routine, and Lockout keeps the decoded value.
            queryResult = QueryMeter("EF", "02", true);
            if (!string.IsNullOrEmpty(queryResult)) {
                Lockout = MVHelper.Hex2DecString(queryResult.Substring(15, 5) + " " +
                                     queryResult.Substring(9, 5));
                if (Lockout != "0000") {
                    ParentMeter.ParentSingleForm.frmConfig.Password = Lockout;
                    MVHelper.UpdateConfigSetting(ParentMeter.ParentSingleForm.GetCurrentMeterId(), "Locked", "True");
                    ParentMeter.ParentSingleForm.config.Locked = "True";
                }
                else {
                    MVHelper.UpdateConfigSetting(ParentMeter.ParentSingleForm.GetCurrentMeterId(), "Locked", "False");
                    ParentMeter.ParentSingleForm.config.Locked = "False";
                }
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 34
            queryResult = "";
            queryResult = QueryMeter("22", "", true);
            queryResult = extractMsg(queryResult);
            if (!string.IsNullOrEmpty(queryResult)) {
                // The filter is kept as the three raw characters, so 004 stays 004 here, where the
                // 2.0 routine stores 4.
                queryResult = queryResult.Substring(6, 3);
                ParentMeter.ParentSingleForm.config.Filter = queryResult;
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 35
            queryResult = "";
            queryResult = QueryMeter("23", "", true);
            queryResult = extractMsg(queryResult);
            if (!string.IsNullOrEmpty(queryResult)) {
                queryResult = queryResult.Substring(6, 3);
                ParentMeter.ParentSingleForm.config.Bypass = (Convert.ToSingle(queryResult) / 10f).ToString();
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 36
            queryResult = "";
            queryResult = QueryMeter("24", "", true);
            queryResult = extractMsg(queryResult);
            if (!string.IsNullOrEmpty(queryResult)) {
                queryResult = queryResult.Substring(6, 3);
                ParentMeter.ParentSingleForm.config.Adjust = (Convert.ToSingle(queryResult) / 10f).ToString("0.0");
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 39
            queryResult = "";
            // Relay 1 fail-safe and mode use the same character positions as the 2.0 routine.
            queryResult = QueryMeter("27", "0", true);
            queryResult = extractMsg(queryResult);
            if (!string.IsNullOrEmpty(queryResult)) {
                var failsafe_01 = Convert.ToInt32(queryResult.Substring(2, 1));
                ParentMeter.ParentSingleForm.config.Relay1FailSafe = failsafe_01 == 0 ? "False" : "True";
                var mode_01 = Convert.ToInt32(queryResult.Substring(3, 1));
                switch (mode_01) {
                    case 0:
                        ParentMeter.ParentSingleForm.config.Relay1Mode = "Automatic Reset";
                        break;
                    case 1:
                        ParentMeter.ParentSingleForm.config.Relay1Mode = "Automatic and Manual Reset";
                        break;
                    case 2:
                        ParentMeter.ParentSingleForm.config.Relay1Mode = "Latched Operation";
                        break;
                    case 3:
                        ParentMeter.ParentSingleForm.config.Relay1Mode = "Latched Operation with Clear";
                        break;
                    case 4:
                        ParentMeter.ParentSingleForm.config.Relay1Mode = "Alternating Operation";
                        break;
                    case 7:
                        ParentMeter.ParentSingleForm.config.Relay1Mode = "Relay Off (Disabled)";
                        break;
                    default:
                        MessageBox.Show("Invalid Relay Mode", MsgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        // An unlisted mode returns the progress reached so far, and
                        // DownloadSettings goes on to save without the remaining settings.
                        return progress;
                }
            }
            progress++;
            // PercentDone advances here without a button update; the next query's update shows the
            // new value.
            PercentDone = progress / (totalQueries + 0.0) * 100;
            receivedPacket.Clear();
            //Query 37
            queryResult = "";
            queryResult = QueryMeter("27", "1", true);
            queryResult = extractMsg(queryResult);
            if (!string.IsNullOrEmpty(queryResult)) {
                var failsafe_02 = Convert.ToInt32(queryResult.Substring(2, 1));
                ParentMeter.ParentSingleForm.config.Relay2FailSafe = failsafe_02 == 0 ? "False" : "True";
                var mode_02 = Convert.ToInt32(queryResult.Substring(3, 1));
                switch (mode_02) {
                    case 0:
                        ParentMeter.ParentSingleForm.config.Relay2Mode = "Automatic Reset";
                        break;
                    case 1:
                        ParentMeter.ParentSingleForm.config.Relay2Mode = "Automatic and Manual Reset";
                        break;
                    case 2:
                        ParentMeter.ParentSingleForm.config.Relay2Mode = "Latched Operation";
                        break;
                    case 3:
                        ParentMeter.ParentSingleForm.config.Relay2Mode = "Latched Operation with Clear";
                        break;
                    case 4:
                        ParentMeter.ParentSingleForm.config.Relay2Mode = "Alternating Operation";
                        break;
                    case 7:
                        ParentMeter.ParentSingleForm.config.Relay2Mode = "Relay Off (Disabled)";
                        break;
                    default:
                        MessageBox.Show("Invalid Relay Mode", MsgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return progress;
                }
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 38
            queryResult = "";
            queryResult = QueryMeter("26", "S0", true);
            queryResult = extractMsg(queryResult);
            if (!string.IsNullOrEmpty(queryResult)) {
                var setpoint1 = Convert.ToSingle(queryResult.Substring(3, 7));
                ParentMeter.ParentSingleForm.config.Relay1SetPoint = setpoint1.ToString("0.00");
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 39
            queryResult = "";
            queryResult = QueryMeter("26", "S1", true);
            queryResult = extractMsg(queryResult);
            if (!string.IsNullOrEmpty(queryResult)) {
                var setpoint2 = Convert.ToSingle(queryResult.Substring(3, 7));
                ParentMeter.ParentSingleForm.config.Relay2SetPoint = setpoint2.ToString("0.00");
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 40
            queryResult = "";
            queryResult = QueryMeter("28", "10", true);
            queryResult = extractMsg(queryResult);
            if (!string.IsNullOrEmpty(queryResult)) {
                var ondelay_01 = Convert.ToInt32(queryResult.Substring(5, 4));
                ParentMeter.ParentSingleForm.config.Relay1OnDelay = ondelay_01.ToString();
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 41
            queryResult = "";
            queryResult = QueryMeter("28", "11", true);
            queryResult = extractMsg(queryResult);
            if (!string.IsNullOrEmpty(queryResult)) {
                var ondelay_02 = Convert.ToInt32(queryResult.Substring(5, 4));
                ParentMeter.ParentSingleForm.config.Relay2OnDelay = ondelay_02.ToString();
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 42
            queryResult = "";
            queryResult = QueryMeter("26", "R0", true);
            queryResult = extractMsg(queryResult);
            if (!string.IsNullOrEmpty(queryResult)) {
                var resetpoint_01 = Convert.ToSingle(queryResult.Substring(3, 7));
                // Reset points here use default float text, so 123.4 stays 123.4 rather than
                // 123.40.
                ParentMeter.ParentSingleForm.config.Relay1ResetPoint = resetpoint_01.ToString();
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 43
            queryResult = "";
            queryResult = QueryMeter("26", "R1", true);
            queryResult = extractMsg(queryResult);
            if (!string.IsNullOrEmpty(queryResult)) {
                var resetpoint_02 = Convert.ToSingle(queryResult.Substring(3, 7));
                ParentMeter.ParentSingleForm.config.Relay2ResetPoint = resetpoint_02.ToString();
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 44
            queryResult = "";
            queryResult = QueryMeter("28", "00", true);
            queryResult = extractMsg(queryResult);
            if (!string.IsNullOrEmpty(queryResult)) {
                var offdelay_01 = Convert.ToInt32(queryResult.Substring(5, 4));
                ParentMeter.ParentSingleForm.config.Relay1OffDelay = offdelay_01.ToString();
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 45
            queryResult = "";
            queryResult = QueryMeter("28", "01", true);
            queryResult = extractMsg(queryResult);
            if (!string.IsNullOrEmpty(queryResult)) {
                var offdelay_02 = Convert.ToInt32(queryResult.Substring(5, 4));
                ParentMeter.ParentSingleForm.config.Relay2OffDelay = offdelay_02.ToString();
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 46
            queryResult = "";
            queryResult = QueryMeter("29", "", true);
            queryResult = extractMsg(queryResult);
            if (!string.IsNullOrEmpty(queryResult)) {
                var transmit = Convert.ToInt32(queryResult.Substring(6, 3));
                ParentMeter.ParentSingleForm.config.TransmitDelay = transmit.ToString();
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 47
            queryResult = "";            
            // Cutoff from code 47: the decoded text is cut from just after the first plus sign,
            // for Length - 6 characters. Example: in a ten-character text with + at index 2, the
            // cut is characters 3–6. Without a plus sign, IndexOf gives -1 and the cut starts at
            // 0. The cut stays in range only while the plus sign is at index 5 or earlier and the
            // text is at least six characters long; otherwise Substring throws.
            queryResult = QueryMeter("47", "", true);
            if (string.IsNullOrEmpty(queryResult)) {
                errorCount++;
            }
            else {
                var cutoff = extractMsg(queryResult);
                cutoff = cutoff.Substring(cutoff.IndexOf("+") + 1, cutoff.Length - 6);
                ParentMeter.ParentSingleForm.config.Cutoff = cutoff;
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 48
            queryResult = "";
            var protocolResult = string.Empty;
            // The same 25-constant loop as the 2.0 routine, with protocolResult holding each
            // reply's eight hex digits.
            for (int j = 0; j < 25; j++) {
                if (j < 16) {
                    queryResult = QueryMeter("35", "0" + j.ToString("X"), true);
                }
                else {
                    queryResult = QueryMeter("35", j.ToString("X"), true);
                }
                queryResult = extractMsg(queryResult);
                if (!string.IsNullOrEmpty(queryResult)) {
                    protocolResult = queryResult.Substring(2, 8);
                    floatParams[j] = MVHelper.HexToFloat(protocolResult);
                    strFloatParams[j] = string.Format("{0:0.0000000}", floatParams[j]);
                }
            }
            progress += 24;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 77
            queryResult = "";
            // From here display and input readings alternate: current input 1, current display 1,
            // current input 2, current display 2, voltage display 1, voltage inputs 1 and 2,
            // voltage display 2. Current input 1 here takes only characters 4–5 of the decoded
            // text as its raw value before the gain and offset formula.
            queryResult = QueryMeter("35", "19", true);
            queryResult = extractMsg(queryResult);
            if (!string.IsNullOrEmpty(queryResult)) {
                queryResult = queryResult.Substring(4, 2);
                var currentInput1 = (MVHelper.HexToFloat(queryResult) * floatParams[20] + floatParams[23]) / 100f;
                ParentMeter.ParentSingleForm.config.CurrentInput1 = currentInput1.ToString();
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 78
            queryResult = "";
            // Current display 1 reads characters 2–9 with the same size-based formatting as the
            // 2.0 routine.
            queryResult = QueryMeter("2A", "0", true);
            queryResult = extractMsg(queryResult);
            if (!string.IsNullOrEmpty(queryResult)) {
                queryResult = queryResult.Substring(2, 8);
                var currentDisplay1 = Convert.ToSingle(queryResult);
                if (currentDisplay1 >= 1000 || currentDisplay1 <= -1000)
                    ParentMeter.ParentSingleForm.config.CurrentDisplay1 = currentDisplay1.ToString("R");
                else if (currentDisplay1 >= 100 || currentDisplay1 <= -100)
                    ParentMeter.ParentSingleForm.config.CurrentDisplay1 = currentDisplay1.ToString("0.0");
                else
                    ParentMeter.ParentSingleForm.config.CurrentDisplay1 = currentDisplay1.ToString("0.00");
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 79
            queryResult = "";
            // Current input 2 uses the full eight digits and two decimals, as in the 2.0 routine.
            queryResult = QueryMeter("35", "1A", true);
            queryResult = extractMsg(queryResult);
            if (!string.IsNullOrEmpty(queryResult)) {
                queryResult = queryResult.Substring(2, 8);
                var currentInput2 = (MVHelper.HexToFloat(queryResult) * floatParams[20] + floatParams[23]) / 100f;
                ParentMeter.ParentSingleForm.config.CurrentInput2 = string.Format("{0:0.00}", currentInput2);
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 80
            queryResult = "";
            queryResult = QueryMeter("2A", "1", true);
            queryResult = extractMsg(queryResult);
            if (!string.IsNullOrEmpty(queryResult)) {
                queryResult = queryResult.Substring(2, 8);
                var currentDisplay2 = Convert.ToSingle(queryResult);
                if (currentDisplay2 >= 1000 || currentDisplay2 <= -1000)
                    ParentMeter.ParentSingleForm.config.CurrentDisplay2 = currentDisplay2.ToString("R");
                else if (currentDisplay2 >= 100 || currentDisplay2 <= -100)
                    ParentMeter.ParentSingleForm.config.CurrentDisplay2 = currentDisplay2.ToString("0.0");
                else
                    ParentMeter.ParentSingleForm.config.CurrentDisplay2 = currentDisplay2.ToString("0.00");
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 81
            queryResult = "";
            queryResult = QueryMeter("2A", "2", true);
            queryResult = extractMsg(queryResult);
            if (!string.IsNullOrEmpty(queryResult)) {
                queryResult = queryResult.Substring(3, 7);
                var voltageDisplay1 = Convert.ToSingle(queryResult);
                if (voltageDisplay1 >= 1000 || voltageDisplay1 <= -1000)
                    ParentMeter.ParentSingleForm.config.VoltageDisplay1 = voltageDisplay1.ToString("R");
                else if (voltageDisplay1 >= 100 || voltageDisplay1 <= -100)
                    ParentMeter.ParentSingleForm.config.VoltageDisplay1 = voltageDisplay1.ToString("0.0");
                else
                    ParentMeter.ParentSingleForm.config.VoltageDisplay1 = voltageDisplay1.ToString("0.00");
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 82
            queryResult = "";
            queryResult = QueryMeter("35", "1B", true);
            queryResult = extractMsg(queryResult);
            if (!string.IsNullOrEmpty(queryResult)) {
                queryResult = queryResult.Substring(2, 8);
                var voltageInput1 = (MVHelper.HexToFloat(queryResult) * floatParams[19] + floatParams[22]) / 100f;
                // Voltage inputs here keep default float text instead of two decimals.
                ParentMeter.ParentSingleForm.config.VoltageInput1 = voltageInput1.ToString();
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 83
            queryResult = "";
            queryResult = QueryMeter("35", "1C", true);
            queryResult = extractMsg(queryResult);
            if (!string.IsNullOrEmpty(queryResult)) {
                queryResult = queryResult.Substring(2, 8);
                var voltageInput2 = (MVHelper.HexToFloat(queryResult) * floatParams[19] + floatParams[22]) / 100f;
                ParentMeter.ParentSingleForm.config.VoltageInput2 = voltageInput2.ToString();
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            receivedPacket.Clear();
            //Query 84
            queryResult = "";
            queryResult = QueryMeter("2A", "3", true);
            queryResult = extractMsg(queryResult);
            if (!string.IsNullOrEmpty(queryResult)) {
                // Voltage display 2 here is characters 4–5 parsed as a float and stored without
                // size-based formatting.
                queryResult = queryResult.Substring(4, 2);
                var voltageDisplay2 = Convert.ToSingle(queryResult);
                ParentMeter.ParentSingleForm.config.VoltageDisplay2 = voltageDisplay2.ToString();
            }
            progress++;
            PercentDone = progress / (totalQueries + 0.0) * 100;
            ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
            
            ParentMeter.ParentSingleForm.config.TCTypeJGain = strFloatParams[0];
            ParentMeter.ParentSingleForm.config.TCTypeKGain = strFloatParams[1];
            ParentMeter.ParentSingleForm.config.TCTypeTGain = strFloatParams[2];
            ParentMeter.ParentSingleForm.config.TCTypeTGain = strFloatParams[3];
            ParentMeter.ParentSingleForm.config.TCTypeEGain = strFloatParams[4];
            ParentMeter.ParentSingleForm.config.RTD100OhmPT385Gain = strFloatParams[5];
            ParentMeter.ParentSingleForm.config.RTD100OhmPT392Gain = strFloatParams[6];
            ParentMeter.ParentSingleForm.config.TCTypeJOffset = strFloatParams[7];
            ParentMeter.ParentSingleForm.config.TCTypeKOffset = strFloatParams[8];
            ParentMeter.ParentSingleForm.config.TCTypeTOffset = strFloatParams[9];
            ParentMeter.ParentSingleForm.config.TCTypeTOffset = strFloatParams[10];
            ParentMeter.ParentSingleForm.config.TCTypeEOffset = strFloatParams[11];
            ParentMeter.ParentSingleForm.config.RTD100OhmPT385Offset = strFloatParams[12];
            ParentMeter.ParentSingleForm.config.RTD100OhmPT392Offset = strFloatParams[13];
            ParentMeter.ParentSingleForm.config.TCTypeJCJRef = strFloatParams[14];
            ParentMeter.ParentSingleForm.config.TCTypeKCJRef = strFloatParams[15];
            ParentMeter.ParentSingleForm.config.TCTypeTCJRef = strFloatParams[16];
            ParentMeter.ParentSingleForm.config.TCTypeTCJRef = strFloatParams[17];
            ParentMeter.ParentSingleForm.config.TCTypeECJRef = strFloatParams[18];
            ParentMeter.ParentSingleForm.config.VoltageGain = strFloatParams[19];
            ParentMeter.ParentSingleForm.config.CurrentGain = strFloatParams[20];
            ParentMeter.ParentSingleForm.config.TestGain = strFloatParams[21];
            ParentMeter.ParentSingleForm.config.VoltageOffset = strFloatParams[22];
            ParentMeter.ParentSingleForm.config.CurrentOffset = strFloatParams[23];
            ParentMeter.ParentSingleForm.config.TestOffset = strFloatParams[24];
            // Slots 25 and 26 are filled only by the 3.0 routine, so this copies whatever an
            // earlier download on this instance left there, or null if none did.
            ParentMeter.ParentSingleForm.config.AnalogOutputGain = strFloatParams[25];
            ParentMeter.ParentSingleForm.config.AnalogOutputOffset = strFloatParams[26];
            return progress;
        }

        /// <summary>
        /// Download for revisions from 2.5 up, with progress starting at 2 out of 60. It sends code
        /// 32 first, then follows the 2.5 order and adds function type (48), output option (41),
        /// four analog output points (44), sensor break (43) and the two analog output constants
        /// (45). Display values below 100 are formatted from config.DecimalPoint, which the code-20
        /// query earlier in this routine may have just changed. Any exception is rethrown as an
        /// ApplicationException.
        /// </summary>
        private int Download_3_0_Settings(out int oTotalQueries) {
            try {
                var errorCount = 0;
                var totalQueries = 60;
                var progress = 2;
                receivedPacket.Clear();
                // Code 32 is sent first, and its decoded text is not kept.
                var queryResult = QueryMeter("32", "", true);
                if (string.IsNullOrEmpty(queryResult))
                    errorCount++;
                else
                    extractMsg(queryResult);
                progress++;
                // The out value is set only after the first query returns. An exception before
                // this line leaves through the catch, which throws, so no caller ever reads it
                // unset.
                oTotalQueries = totalQueries;
                // Example: progress 3 gives 3 / 60 * 100 = 5 percent.
                PercentDone = progress / (totalQueries + 0.0) * 100;
                //Query 20
                queryResult = QueryMeter("20", "", true);
                if (string.IsNullOrEmpty(queryResult)) {
                    errorCount++;
                }
                else {
                    //Query 32
                    queryResult = extractMsg(queryResult);
                    var decimalpoint = MVHelper.Hex2Bin(queryResult.Substring(2, 4)).Substring(9, 3);
                    var degreeunits = MVHelper.Hex2Bin(queryResult.Substring(2, 4)).Substring(8, 1);
                    var sensorType = MVHelper.Hex2Bin(queryResult.Substring(2, 4)).Substring(12, 4);
                    queryResult = MVHelper.Hex2Bin(queryResult.Substring(2, 4));
                    queryResult = queryResult.Substring(0, 8); //do a quick trim on this to get only the input type
                    if (queryResult.Equals("00000000")) {
                        ParentMeter.ParentSingleForm.config.InputType = "0 to 10 V";
                    }
                    else if (queryResult.Equals("00010001")) {
                        ParentMeter.ParentSingleForm.config.InputType = "4 to 20 mA";
                    }
                    else if (queryResult.Equals("00100010")) {
                        ParentMeter.ParentSingleForm.config.InputType = "RTD";
                    }
                    else {
                        ParentMeter.ParentSingleForm.config.InputType = "Thermocouple";
                    }
                    
                    MVHelper.UpdateConfigSetting(ParentMeter.ParentSingleForm.GetCurrentMeterId(), "InputType",
                                      ParentMeter.ParentSingleForm.config.InputType);
                    ParentMeter.ParentSingleForm.frmConfig.SetInputType(queryResult);
                    if (degreeunits.Equals("0")) {
                        ParentMeter.ParentSingleForm.config.TemperatureUnit = "Degrees C";
                    }
                    else {
                        ParentMeter.ParentSingleForm.config.TemperatureUnit = "Degrees F";
                    }
                    ParentMeter.ParentSingleForm.frmConfig.SetTempUnits(degreeunits);
                    if (decimalpoint == "110") {
                        ParentMeter.ParentSingleForm.config.DecimalPoint = "dddd";
                    }
                    else if (decimalpoint == "001") {
                        ParentMeter.ParentSingleForm.config.DecimalPoint = "ddd.d";
                    }
                    else if (decimalpoint == "010") {
                        ParentMeter.ParentSingleForm.config.DecimalPoint = "dd.dd";
                    }
                    else if (decimalpoint == "011") {
                        ParentMeter.ParentSingleForm.config.DecimalPoint = "d.ddd";
                    }
                    ParentMeter.ParentSingleForm.frmConfig.SetDecimalPoint(decimalpoint);
                    if (ParentMeter.ParentSingleForm.config.InputType != "0 to 10 V" &&
                        ParentMeter.ParentSingleForm.config.InputType != "4 to 20 mA") {
                        switch (sensorType) {
                            case "0000":
                                ParentMeter.ParentSingleForm.config.TemperatureSensor = "Type J";
                                break;
                            case "0001":
                                ParentMeter.ParentSingleForm.config.TemperatureSensor = "Type K";
                                break;
                            case "0010":
                                ParentMeter.ParentSingleForm.config.TemperatureSensor = "Type T";
                                break;
                            case "0011":
                                ParentMeter.ParentSingleForm.config.TemperatureSensor = "Type T (0.1°)";
                                break;
                            case "0100":
                                ParentMeter.ParentSingleForm.config.TemperatureSensor = "Type E";
                                break;
                            case "0101":
                                ParentMeter.ParentSingleForm.config.TemperatureSensor = "100 Ohm Pt RTD (385)";
                                break;
                            case "0110":
                                ParentMeter.ParentSingleForm.config.TemperatureSensor = "100 Ohm Pt RTD (392)";
                                break;
                        }
                        ParentMeter.ParentSingleForm.frmConfig.SetSensorType(sensorType);
                    }
                }
                progress++;
                PercentDone = progress / (totalQueries + 0.0) * 100;
                ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
                receivedPacket.Clear();
                //Query 37
                queryResult = "";
                // Code 37 uses the same raw-reply token positions as the other routines.
                queryResult = QueryMeter("37", "", true);
                if (!string.IsNullOrEmpty(queryResult)) {
                    var decimalpointI = "";
                    var decimalpointV = "";
                    //'07' 'F7'      'h''h''7''8''6''0''f''f'  'h''h'
                    decimalpointI = MVHelper.Hex2DecString(queryResult.Substring(9, 2));
                    decimalpointV = MVHelper.Hex2DecString(queryResult.Substring(12, 2));

                    MVHelper.UpdateConfigSetting(ParentMeter.ParentSingleForm.GetCurrentMeterId(), "DecimalPointI", decimalpointI);
                    MVHelper.UpdateConfigSetting(ParentMeter.ParentSingleForm.GetCurrentMeterId(), "DecimalPointV", decimalpointV);

                    ParentMeter.ParentSingleForm.config.DecimalPointI = decimalpointI;
                    ParentMeter.ParentSingleForm.config.DecimalPointV = decimalpointV;
                }
                progress++;
                PercentDone = progress / (totalQueries + 0.0) * 100;
                ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
                receivedPacket.Clear();
                //Query 40
                queryResult = "";
                queryResult = QueryMeter("EF", "02", true);
                if (!string.IsNullOrEmpty(queryResult)) {
                    // The decoded lock code is kept in queryResult here rather than in Lockout, so
                    // this routine leaves the Lockout property as it was.
                    queryResult = MVHelper.Hex2DecString(queryResult.Substring(15, 5) + " " +
                                                               queryResult.Substring(9, 5));
                    if (queryResult != "0000") {
                        ParentMeter.ParentSingleForm.frmConfig.Password = queryResult;
                        MVHelper.UpdateConfigSetting(ParentMeter.ParentSingleForm.GetCurrentMeterId(), "Locked", "True");
                        ParentMeter.ParentSingleForm.config.Locked = "True";
                    }
                    else {
                        MVHelper.UpdateConfigSetting(ParentMeter.ParentSingleForm.GetCurrentMeterId(), "Locked", "False");
                        ParentMeter.ParentSingleForm.config.Locked = "False";
                    }
                }
                progress++;
                PercentDone = progress / (totalQueries + 0.0) * 100;
                ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
                receivedPacket.Clear();
                //Query 34
                queryResult = "";
                queryResult = QueryMeter("22", "", true);
                queryResult = extractMsg(queryResult);
                if (!string.IsNullOrEmpty(queryResult)) {
                    queryResult = queryResult.Substring(6, 3);
                    // The filter is parsed to a whole number and stored in Filter as well, as in
                    // the 2.0 routine.
                    Filter = Convert.ToInt32(queryResult);
                    ParentMeter.ParentSingleForm.config.Filter = Filter.ToString();
                }
                progress++;
                PercentDone = progress / (totalQueries + 0.0) * 100;
                ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
                receivedPacket.Clear();
                //Query 35
                queryResult = "";
                queryResult = QueryMeter("23", "", true);
                queryResult = extractMsg(queryResult);
                if (!string.IsNullOrEmpty(queryResult)) {
                    queryResult = queryResult.Substring(6, 3);
                    ParentMeter.ParentSingleForm.config.Bypass = (Convert.ToSingle(queryResult) / 10f).ToString();
                }
                progress++;
                PercentDone = progress / (totalQueries + 0.0) * 100;
                ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
                receivedPacket.Clear();
                //Query 36
                queryResult = "";
                queryResult = QueryMeter("24", "", true);
                queryResult = extractMsg(queryResult);
                if (!string.IsNullOrEmpty(queryResult)) {
                    queryResult = queryResult.Substring(6, 3);
                    ParentMeter.ParentSingleForm.config.Adjust = (Convert.ToSingle(queryResult) / 10f).ToString("0.0");
                }
                progress++;
                PercentDone = progress / (totalQueries + 0.0) * 100;
                ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
                receivedPacket.Clear();
                //Query 39
                queryResult = "";
                // Relay 1 fail-safe and mode use the same character positions as the other
                // routines, and an unlisted mode ends the routine early.
                queryResult = QueryMeter("27", "0", true);
                queryResult = extractMsg(queryResult);
                if (!string.IsNullOrEmpty(queryResult)) {
                    var failsafe_01 = Convert.ToInt32(queryResult.Substring(2, 1));
                    ParentMeter.ParentSingleForm.config.Relay1FailSafe = failsafe_01 == 0 ? "False" : "True";
                    var mode_01 = Convert.ToInt32(queryResult.Substring(3, 1));
                    switch (mode_01) {
                        case 0:
                            ParentMeter.ParentSingleForm.config.Relay1Mode = "Automatic Reset";
                            break;
                        case 1:
                            ParentMeter.ParentSingleForm.config.Relay1Mode = "Automatic and Manual Reset";
                            break;
                        case 2:
                            ParentMeter.ParentSingleForm.config.Relay1Mode = "Latched Operation";
                            break;
                        case 3:
                            ParentMeter.ParentSingleForm.config.Relay1Mode = "Latched Operation with Clear";
                            break;
                        case 4:
                            ParentMeter.ParentSingleForm.config.Relay1Mode = "Alternating Operation";
                            break;
                        case 7:
                            ParentMeter.ParentSingleForm.config.Relay1Mode = "Relay Off (Disabled)";
                            break;
                        default:
                            MessageBox.Show("Invalid Relay Mode", MsgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            return progress;
                    }
                }
                progress++;
                PercentDone = progress / (totalQueries + 0.0) * 100;
                receivedPacket.Clear();
                //Query 37
                queryResult = "";
                queryResult = QueryMeter("27", "1", true);
                queryResult = extractMsg(queryResult);
                if (!string.IsNullOrEmpty(queryResult)) {
                    var failsafe_02 = Convert.ToInt32(queryResult.Substring(2, 1));
                    ParentMeter.ParentSingleForm.config.Relay2FailSafe = failsafe_02 == 0 ? "False" : "True";
                    var mode_02 = Convert.ToInt32(queryResult.Substring(3, 1));
                    switch (mode_02) {
                        case 0:
                            ParentMeter.ParentSingleForm.config.Relay2Mode = "Automatic Reset";
                            break;
                        case 1:
                            ParentMeter.ParentSingleForm.config.Relay2Mode = "Automatic and Manual Reset";
                            break;
                        case 2:
                            ParentMeter.ParentSingleForm.config.Relay2Mode = "Latched Operation";
                            break;
                        case 3:
                            ParentMeter.ParentSingleForm.config.Relay2Mode = "Latched Operation with Clear";
                            break;
                        case 4:
                            ParentMeter.ParentSingleForm.config.Relay2Mode = "Alternating Operation";
                            break;
                        case 7:
                            ParentMeter.ParentSingleForm.config.Relay2Mode = "Relay Off (Disabled)";
                            break;
                        default:
                            MessageBox.Show("Invalid Relay Mode", MsgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            return progress;
                    }
                }
                progress++;
                PercentDone = progress / (totalQueries + 0.0) * 100;
                ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
                receivedPacket.Clear();
                //Query 38
                queryResult = "";
                // Set points and reset points keep two decimals in this routine.
                queryResult = QueryMeter("26", "S0", true);
                queryResult = extractMsg(queryResult);
                if (!string.IsNullOrEmpty(queryResult)) {
                    var setpoint1 = Convert.ToSingle(queryResult.Substring(3, 7));
                    ParentMeter.ParentSingleForm.config.Relay1SetPoint = setpoint1.ToString("0.00");
                }
                progress++;
                PercentDone = progress / (totalQueries + 0.0) * 100;
                ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
                receivedPacket.Clear();
                //Query 39
                queryResult = "";
                queryResult = QueryMeter("26", "S1", true);
                queryResult = extractMsg(queryResult);
                if (!string.IsNullOrEmpty(queryResult)) {
                    var setpoint2 = Convert.ToSingle(queryResult.Substring(3, 7));
                    ParentMeter.ParentSingleForm.config.Relay2SetPoint = setpoint2.ToString("0.00");
                }
                progress++;
                PercentDone = progress / (totalQueries + 0.0) * 100;
                ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
                receivedPacket.Clear();
                //Query 40
                queryResult = "";
                // On and off delays use the same four-character field and data codes as the
                // earlier routines.
                queryResult = QueryMeter("28", "10", true);
                queryResult = extractMsg(queryResult);
                if (!string.IsNullOrEmpty(queryResult)) {
                    var ondelay_01 = Convert.ToInt32(queryResult.Substring(5, 4));
                    ParentMeter.ParentSingleForm.config.Relay1OnDelay = ondelay_01.ToString();
                }
                progress++;
                PercentDone = progress / (totalQueries + 0.0) * 100;
                ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
                receivedPacket.Clear();
                //Query 41
                queryResult = "";
                queryResult = QueryMeter("28", "11", true);
                queryResult = extractMsg(queryResult);
                if (!string.IsNullOrEmpty(queryResult)) {
                    var ondelay_02 = Convert.ToInt32(queryResult.Substring(5, 4));
                    ParentMeter.ParentSingleForm.config.Relay2OnDelay = ondelay_02.ToString();
                }
                progress++;
                PercentDone = progress / (totalQueries + 0.0) * 100;
                ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
                receivedPacket.Clear();
                //Query 42
                queryResult = "";
                queryResult = QueryMeter("26", "R0", true);
                queryResult = extractMsg(queryResult);
                if (!string.IsNullOrEmpty(queryResult)) {
                    var resetpoint_01 = Convert.ToSingle(queryResult.Substring(3, 7));
                    ParentMeter.ParentSingleForm.config.Relay1ResetPoint = resetpoint_01.ToString("0.00");
                }
                progress++;
                PercentDone = progress / (totalQueries + 0.0) * 100;
                ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
                receivedPacket.Clear();
                //Query 43
                queryResult = "";
                queryResult = QueryMeter("26", "R1", true);
                queryResult = extractMsg(queryResult);
                if (!string.IsNullOrEmpty(queryResult)) {
                    var resetpoint_02 = Convert.ToSingle(queryResult.Substring(3, 7));
                    ParentMeter.ParentSingleForm.config.Relay2ResetPoint = resetpoint_02.ToString("0.00");
                }
                progress++;
                PercentDone = progress / (totalQueries + 0.0) * 100;
                ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
                receivedPacket.Clear();
                //Query 44
                queryResult = "";
                queryResult = QueryMeter("28", "00", true);
                queryResult = extractMsg(queryResult);
                if (!string.IsNullOrEmpty(queryResult)) {
                    var offdelay_01 = Convert.ToInt32(queryResult.Substring(5, 4));
                    ParentMeter.ParentSingleForm.config.Relay1OffDelay = offdelay_01.ToString();
                }
                progress++;
                PercentDone = progress / (totalQueries + 0.0) * 100;
                ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
                receivedPacket.Clear();
                //Query 45
                queryResult = "";
                queryResult = QueryMeter("28", "01", true);
                queryResult = extractMsg(queryResult);
                if (!string.IsNullOrEmpty(queryResult)) {
                    var offdelay_02 = Convert.ToInt32(queryResult.Substring(5, 4));
                    ParentMeter.ParentSingleForm.config.Relay2OffDelay = offdelay_02.ToString();
                }
                progress++;
                PercentDone = progress / (totalQueries + 0.0) * 100;
                ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
                receivedPacket.Clear();
                //Query 46
                queryResult = "";
                queryResult = QueryMeter("29", "", true);
                queryResult = extractMsg(queryResult);
                if (!string.IsNullOrEmpty(queryResult)) {
                    var transmit = Convert.ToInt32(queryResult.Substring(6, 3));
                    ParentMeter.ParentSingleForm.config.TransmitDelay = transmit.ToString();
                }
                progress++;
                PercentDone = progress / (totalQueries + 0.0) * 100;
                ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
                receivedPacket.Clear();
                //Query 47
                queryResult = "";
                queryResult = QueryMeter("47", "", true);
                if (string.IsNullOrEmpty(queryResult)) {
                    errorCount++;
                }
                else {
                    var cutoff = extractMsg(queryResult);
                    // Cutoff uses Length - 5, one character more than the 2.5 routine, so with +
                    // at index 2 in a ten-character text it is characters 3–7. Because cutoff is a
                    // string, the numeric format in string.Format leaves its text unchanged.
                    cutoff = cutoff.Substring(cutoff.IndexOf("+") + 1, cutoff.Length - 5);
                    ParentMeter.ParentSingleForm.config.Cutoff = string.Format("{0:0.00}", cutoff);
                }
                progress++;
                PercentDone = progress / (totalQueries + 0.0) * 100;
                ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
                receivedPacket.Clear();
                //Query 48
                queryResult = "";
                queryResult = QueryMeter("48", "", true);
                queryResult = extractMsg(queryResult);
                if (!string.IsNullOrEmpty(queryResult)) {
                    // Function type: character 2 of the decoded text; L gives Linear and anything
                    // else gives Square Root.
                    queryResult = queryResult.Substring(2, 1);
                    var result = string.Empty;
                    if (queryResult == "L") {
                        result = "Linear";
                    }
                    else {
                        result = "Square Root";
                    }
                    ParentMeter.ParentSingleForm.config.FunctionType = result.ToString();
                }
                progress++;
                PercentDone = progress / (totalQueries + 0.0) * 100;
                ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
                receivedPacket.Clear();
                //Query 49
                queryResult = "";
                queryResult = QueryMeter("41", "", true);
                queryResult = extractMsg(queryResult);
                if (!string.IsNullOrEmpty(queryResult)) {
                    // Output option: installed when character 2 is 8, otherwise not installed.
                    queryResult = queryResult.Substring(2, 2);
                    var result = string.Empty;
                    if (queryResult.Substring(0, 1) == "8") {
                        result = "Installed";
                    }
                    else {
                        result = "Not installed";
                    }
                    ParentMeter.ParentSingleForm.config.OutputOption = result.ToString();
                }
                progress++;
                PercentDone = progress / (totalQueries + 0.0) * 100;
                ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
                receivedPacket.Clear();
                //Query 50
                queryResult = "";
                // Analog output points from code 44: data 0 and 1 give the display points and data
                // 2 and 3 the output points. Characters 3–8 are parsed as a float and kept to two
                // decimals.
                queryResult = QueryMeter("44", "0", true);
                queryResult = extractMsg(queryResult);
                if (!string.IsNullOrEmpty(queryResult)) {
                    ParentMeter.ParentSingleForm.config.AnalogOutDisplay1 = Convert.ToSingle(queryResult.Substring(3, 6)).ToString("0.00");
                }
                progress++;
                PercentDone = progress / (totalQueries + 0.0) * 100;
                ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
                receivedPacket.Clear();
                //Query 51
                queryResult = "";
                queryResult = QueryMeter("44", "2", true);
                queryResult = extractMsg(queryResult);
                if (!string.IsNullOrEmpty(queryResult)) {
                    ParentMeter.ParentSingleForm.config.AnalogOutOutput1 = Convert.ToSingle(queryResult.Substring(3, 6)).ToString("0.00");
                }
                progress++;
                PercentDone = progress / (totalQueries + 0.0) * 100;
                ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
                receivedPacket.Clear();
                //Query 52
                queryResult = "";
                queryResult = QueryMeter("44", "1", true);
                queryResult = extractMsg(queryResult);
                if (!string.IsNullOrEmpty(queryResult)) {
                    ParentMeter.ParentSingleForm.config.AnalogOutDisplay2 = Convert.ToSingle(queryResult.Substring(3, 6)).ToString("0.00");
                }
                progress++;
                PercentDone = progress / (totalQueries + 0.0) * 100;
                ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
                receivedPacket.Clear();
                //Query 53
                queryResult = "";
                queryResult = QueryMeter("44", "3", true);
                queryResult = extractMsg(queryResult);
                if (!string.IsNullOrEmpty(queryResult)) {
                    ParentMeter.ParentSingleForm.config.AnalogOutOutput2 = Convert.ToSingle(queryResult.Substring(3, 6)).ToString("0.00");
                }
                progress++;
                PercentDone = progress / (totalQueries + 0.0) * 100;
                ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
                receivedPacket.Clear();
                //Query 54
                queryResult = "";
                // Sensor break value from code 43 with data 0, using the same six-character field.
                queryResult = QueryMeter("43", "0", true);
                queryResult = extractMsg(queryResult);
                if (!string.IsNullOrEmpty(queryResult)) {
                    ParentMeter.ParentSingleForm.config.AnalogOutSensorBreak = Convert.ToSingle(queryResult.Substring(3, 6)).ToString("0.00");
                }
                progress++;
                PercentDone = progress / (totalQueries + 0.0) * 100;
                ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
                receivedPacket.Clear();
                //Query 77
                queryResult = "";
                var protocolResult = string.Empty;
                // The calibration loop comes before the analog output and input queries, because
                // the input formulas below read floatParams 19, 20, 22 and 23.
                for (int j = 0; j < 25; j++) {
                    if (j < 16) {
                        queryResult = QueryMeter("35", "0" + j.ToString("X"), true);
                    }
                    else {
                        queryResult = QueryMeter("35", j.ToString("X"), true);
                    }
                    queryResult = extractMsg(queryResult);
                    if (!string.IsNullOrEmpty(queryResult)) {
                        protocolResult = queryResult.Substring(2, 8);
                        floatParams[j] = MVHelper.HexToFloat(protocolResult);
                        strFloatParams[j] = string.Format("{0:0.0000000}", floatParams[j]);
                    }
                }
                progress += 24;
                PercentDone = progress / (totalQueries + 0.0) * 100;
                ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
                receivedPacket.Clear();
                //Query 78
                queryResult = "";
                // The analog output gain goes into slot 25 through MVHelper.Hex2Float, and the
                // offset into slot 26 through MVHelper.HexToFloat. Both are formatted with two
                // decimals rather than the seven used in the calibration loop.
                queryResult = QueryMeter("45", "0", true);
                queryResult = extractMsg(queryResult);
                if (!string.IsNullOrEmpty(queryResult)) {
                    queryResult = queryResult.Substring(2, 8);
                    floatParams[25] = MVHelper.Hex2Float(queryResult);
                    strFloatParams[25] = MVHelper.Hex2Float(queryResult).ToString("0.00");
                }
                progress++;
                PercentDone = progress / (totalQueries + 0.0) * 100;
                ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
                receivedPacket.Clear();
                //Query 79
                queryResult = "";
                queryResult = QueryMeter("45", "1", true);
                queryResult = extractMsg(queryResult);
                if (!string.IsNullOrEmpty(queryResult)) {
                    queryResult = queryResult.Substring(2, 8);
                    floatParams[26] = MVHelper.HexToFloat(queryResult);
                    strFloatParams[26] = MVHelper.HexToFloat(queryResult).ToString("0.00");
                }
                progress++;
                PercentDone = progress / (totalQueries + 0.0) * 100;
                ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
                receivedPacket.Clear();
                //Query 80
                queryResult = "";
                // Current input 1 uses the full eight digits here, as in the 2.0 routine.
                queryResult = QueryMeter("35", "19", true);
                queryResult = extractMsg(queryResult);
                if (!string.IsNullOrEmpty(queryResult)) {
                    queryResult = queryResult.Substring(2, 8);
                    var currentInput1 = (MVHelper.HexToFloat(queryResult) * floatParams[20] + floatParams[23]) / 100f;
                    ParentMeter.ParentSingleForm.config.CurrentInput1 = string.Format("{0:0.00}", currentInput1);
                }
                progress++;
                PercentDone = progress / (totalQueries + 0.0) * 100;
                ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
                receivedPacket.Clear();
                //Query 81
                queryResult = "";
                queryResult = QueryMeter("2A", "0", true);
                queryResult = extractMsg(queryResult);
                if (!string.IsNullOrEmpty(queryResult)) {
                    queryResult = queryResult.Substring(2, 8);
                    var currentDisplay1 = Convert.ToSingle(queryResult);
                    // Below 100, the format follows the decimal point setting: d.ddd gives three
                    // decimals, dd.dd two, ddd.d one, and dddd at most one. Example: 1.5 with
                    // d.ddd gives 1.500, and 12 with dddd gives 12. A setting outside these four
                    // leaves CurrentDisplay1 as it was.
                    if (currentDisplay1 >= 1000 || currentDisplay1 <= -1000)
                        ParentMeter.ParentSingleForm.config.CurrentDisplay1 = currentDisplay1.ToString("R");
                    else if (currentDisplay1 >= 100 || currentDisplay1 <= -100)
                        ParentMeter.ParentSingleForm.config.CurrentDisplay1 = currentDisplay1.ToString("0.0");
                    else if (ParentMeter.ParentSingleForm.config.DecimalPoint == "d.ddd")
                        ParentMeter.ParentSingleForm.config.CurrentDisplay1 = currentDisplay1.ToString("0.000");
                    else if (ParentMeter.ParentSingleForm.config.DecimalPoint == "dd.dd")
                        ParentMeter.ParentSingleForm.config.CurrentDisplay1 = currentDisplay1.ToString("#0.00");
                    else if (ParentMeter.ParentSingleForm.config.DecimalPoint == "ddd.d")
                        ParentMeter.ParentSingleForm.config.CurrentDisplay1 = currentDisplay1.ToString("##0.0");
                    else if (ParentMeter.ParentSingleForm.config.DecimalPoint == "dddd")
                        ParentMeter.ParentSingleForm.config.CurrentDisplay1 = currentDisplay1.ToString("0.#");
                }
                progress++;
                PercentDone = progress / (totalQueries + 0.0) * 100;
                ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
                receivedPacket.Clear();
                //Query 82
                queryResult = "";
                queryResult = QueryMeter("35", "1A", true);
                queryResult = extractMsg(queryResult);
                if (!string.IsNullOrEmpty(queryResult)) {
                    queryResult = queryResult.Substring(2, 8);
                    var currentInput2 = (MVHelper.HexToFloat(queryResult) * floatParams[20] + floatParams[23]) / 100f;
                    ParentMeter.ParentSingleForm.config.CurrentInput2 = string.Format("{0:0.00}", currentInput2);
                }
                progress++;
                PercentDone = progress / (totalQueries + 0.0) * 100;
                ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
                receivedPacket.Clear();
                //Query 83
                queryResult = "";
                queryResult = QueryMeter("2A", "1", true);
                queryResult = extractMsg(queryResult);
                if (!string.IsNullOrEmpty(queryResult)) {
                    queryResult = queryResult.Substring(2, 8);
                    var currentDisplay2 = Convert.ToSingle(queryResult);
                    // Current display 2 follows the same size and decimal point rules.
                    if (currentDisplay2 >= 1000 || currentDisplay2 <= -1000)
                        ParentMeter.ParentSingleForm.config.CurrentDisplay2 = currentDisplay2.ToString("R");
                    else if (currentDisplay2 >= 100 || currentDisplay2 <= -100)
                        ParentMeter.ParentSingleForm.config.CurrentDisplay2 = currentDisplay2.ToString("0.0");
                    else if (ParentMeter.ParentSingleForm.config.DecimalPoint == "d.ddd")
                        ParentMeter.ParentSingleForm.config.CurrentDisplay2 = currentDisplay2.ToString("0.000");
                    else if (ParentMeter.ParentSingleForm.config.DecimalPoint == "dd.dd")
                        ParentMeter.ParentSingleForm.config.CurrentDisplay2 = currentDisplay2.ToString("#0.00");
                    else if (ParentMeter.ParentSingleForm.config.DecimalPoint == "ddd.d")
                        ParentMeter.ParentSingleForm.config.CurrentDisplay2 = currentDisplay2.ToString("##0.0");
                    else if (ParentMeter.ParentSingleForm.config.DecimalPoint == "dddd")
                        ParentMeter.ParentSingleForm.config.CurrentDisplay2 = currentDisplay2.ToString("0.#");
                }
                progress++;
                PercentDone = progress / (totalQueries + 0.0) * 100;
                ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
                receivedPacket.Clear();
                //Query 84
                queryResult = "";
                queryResult = QueryMeter("35", "1B", true);
                queryResult = extractMsg(queryResult);
                if (!string.IsNullOrEmpty(queryResult)) {
                    queryResult = queryResult.Substring(2, 8);
                    var voltageInput1 = (MVHelper.HexToFloat(queryResult) * floatParams[19] + floatParams[22]) / 100f;
                    ParentMeter.ParentSingleForm.config.VoltageInput1 = string.Format("{0:0.00}", voltageInput1);
                }
                progress++;
                PercentDone = progress / (totalQueries + 0.0) * 100;
                ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
                receivedPacket.Clear();
                //Query 85
                queryResult = "";
                // Voltage displays read characters 3–9 and use the same decimal point rules.
                queryResult = QueryMeter("2A", "2", true);
                queryResult = extractMsg(queryResult);
                if (!string.IsNullOrEmpty(queryResult)) {
                    queryResult = queryResult.Substring(3, 7);
                    var voltageDisplay1 = Convert.ToSingle(queryResult);
                    if (voltageDisplay1 >= 1000 || voltageDisplay1 <= -1000)
                        ParentMeter.ParentSingleForm.config.VoltageDisplay1 = voltageDisplay1.ToString("R");
                    else if (voltageDisplay1 >= 100 || voltageDisplay1 <= -100)
                        ParentMeter.ParentSingleForm.config.VoltageDisplay1 = voltageDisplay1.ToString("0.0");
                    else if (ParentMeter.ParentSingleForm.config.DecimalPoint == "d.ddd")
                        ParentMeter.ParentSingleForm.config.VoltageDisplay1 = voltageDisplay1.ToString("0.000");
                    else if (ParentMeter.ParentSingleForm.config.DecimalPoint == "dd.dd")
                        ParentMeter.ParentSingleForm.config.VoltageDisplay1 = voltageDisplay1.ToString("#0.00");
                    else if (ParentMeter.ParentSingleForm.config.DecimalPoint == "ddd.d")
                        ParentMeter.ParentSingleForm.config.VoltageDisplay1 = voltageDisplay1.ToString("##0.0");
                    else if (ParentMeter.ParentSingleForm.config.DecimalPoint == "dddd")
                        ParentMeter.ParentSingleForm.config.VoltageDisplay1 = voltageDisplay1.ToString("0.#");
                }
                progress++;
                PercentDone = progress / (totalQueries + 0.0) * 100;
                ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
                receivedPacket.Clear();
                //Query 86
                queryResult = "";
                queryResult = QueryMeter("35", "1C", true);
                queryResult = extractMsg(queryResult);
                if (!string.IsNullOrEmpty(queryResult)) {
                    queryResult = queryResult.Substring(2, 8);

                    var voltageInput2 = (MVHelper.HexToFloat(queryResult) * floatParams[19] + floatParams[22]) / 100f;
                    ParentMeter.ParentSingleForm.config.VoltageInput2 = string.Format("{0:0.00}", voltageInput2);
                }
                progress++;
                PercentDone = progress / (totalQueries + 0.0) * 100;
                ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
                receivedPacket.Clear();
                //Query 87
                queryResult = "";
                queryResult = QueryMeter("2A", "3", true);
                queryResult = extractMsg(queryResult);
                if (!string.IsNullOrEmpty(queryResult)) {
                    queryResult = queryResult.Substring(3, 7);
                    var voltageDisplay2 = Convert.ToSingle(queryResult);
                    if (voltageDisplay2 >= 1000 || voltageDisplay2 <= -1000)
                        ParentMeter.ParentSingleForm.config.VoltageDisplay2 = voltageDisplay2.ToString("R");
                    else if (voltageDisplay2 >= 100 || voltageDisplay2 <= -100)
                        ParentMeter.ParentSingleForm.config.VoltageDisplay2 = voltageDisplay2.ToString("0.0");
                    else if (ParentMeter.ParentSingleForm.config.DecimalPoint == "d.ddd")
                        ParentMeter.ParentSingleForm.config.VoltageDisplay2 = voltageDisplay2.ToString("0.000");
                    else if (ParentMeter.ParentSingleForm.config.DecimalPoint == "dd.dd")
                        ParentMeter.ParentSingleForm.config.VoltageDisplay2 = voltageDisplay2.ToString("#0.00");
                    else if (ParentMeter.ParentSingleForm.config.DecimalPoint == "ddd.d")
                        ParentMeter.ParentSingleForm.config.VoltageDisplay2 = voltageDisplay2.ToString("##0.0");
                    else if (ParentMeter.ParentSingleForm.config.DecimalPoint == "dddd")
                        ParentMeter.ParentSingleForm.config.VoltageDisplay2 = voltageDisplay2.ToString("0.#");
                }
                progress++;
                PercentDone = progress / (totalQueries + 0.0) * 100;
                ParentMeter.ParentSingleForm.frmConfig.UpdateProgressButton(PercentDone);
                receivedPacket.Clear();
                
                queryResult = "";
                // Slots 25 and 26 now hold the analog output constants read above, so both analog
                // fields get real values in this routine.
                ParentMeter.ParentSingleForm.config.TCTypeJGain = strFloatParams[0];
                ParentMeter.ParentSingleForm.config.TCTypeKGain = strFloatParams[1];
                ParentMeter.ParentSingleForm.config.TCTypeTGain = strFloatParams[2];
                ParentMeter.ParentSingleForm.config.TCTypeTGain = strFloatParams[3];
                ParentMeter.ParentSingleForm.config.TCTypeEGain = strFloatParams[4];
                ParentMeter.ParentSingleForm.config.RTD100OhmPT385Gain = strFloatParams[5];
                ParentMeter.ParentSingleForm.config.RTD100OhmPT392Gain = strFloatParams[6];
                ParentMeter.ParentSingleForm.config.TCTypeJOffset = strFloatParams[7];
                ParentMeter.ParentSingleForm.config.TCTypeKOffset = strFloatParams[8];
                ParentMeter.ParentSingleForm.config.TCTypeTOffset = strFloatParams[9];
                ParentMeter.ParentSingleForm.config.TCTypeTOffset = strFloatParams[10];
                ParentMeter.ParentSingleForm.config.TCTypeEOffset = strFloatParams[11];
                ParentMeter.ParentSingleForm.config.RTD100OhmPT385Offset = strFloatParams[12];
                ParentMeter.ParentSingleForm.config.RTD100OhmPT392Offset = strFloatParams[13];
                ParentMeter.ParentSingleForm.config.TCTypeJCJRef = strFloatParams[14];
                ParentMeter.ParentSingleForm.config.TCTypeKCJRef = strFloatParams[15];
                ParentMeter.ParentSingleForm.config.TCTypeTCJRef = strFloatParams[16];
                ParentMeter.ParentSingleForm.config.TCTypeTCJRef = strFloatParams[17];
                ParentMeter.ParentSingleForm.config.TCTypeECJRef = strFloatParams[18];
                ParentMeter.ParentSingleForm.config.VoltageGain = strFloatParams[19];
                ParentMeter.ParentSingleForm.config.CurrentGain = strFloatParams[20];
                ParentMeter.ParentSingleForm.config.TestGain = strFloatParams[21];
                ParentMeter.ParentSingleForm.config.VoltageOffset = strFloatParams[22];
                ParentMeter.ParentSingleForm.config.CurrentOffset = strFloatParams[23];
                ParentMeter.ParentSingleForm.config.TestOffset = strFloatParams[24];
                ParentMeter.ParentSingleForm.config.AnalogOutputGain = strFloatParams[25];
                ParentMeter.ParentSingleForm.config.AnalogOutputOffset = strFloatParams[26];
                
                return progress;
            }
            catch (Exception x) {
                throw new ApplicationException("Exception caught in DownloadSettings: " + x.Message);
            }
        }
        

        private void CopyCalConstants(ConfigSettings settings) {
            settings.TCTypeJGain = strFloatParams[0];
            settings.TCTypeKGain = strFloatParams[1];
            settings.TCTypeTGain = strFloatParams[2];
            settings.TCTypeTGain = strFloatParams[3];
            settings.TCTypeEGain = strFloatParams[4];
            settings.RTD100OhmPT385Gain = strFloatParams[5];
            settings.RTD100OhmPT392Gain = strFloatParams[6];
            settings.TCTypeJOffset = strFloatParams[7];
            settings.TCTypeKOffset = strFloatParams[8];
            settings.TCTypeTOffset = strFloatParams[9];
            settings.TCTypeTOffset = strFloatParams[10];
            settings.TCTypeEOffset = strFloatParams[11];
            settings.RTD100OhmPT385Offset = strFloatParams[12];
            settings.RTD100OhmPT392Offset = strFloatParams[13];
            settings.TCTypeJCJRef = strFloatParams[14];
            settings.TCTypeKCJRef = strFloatParams[15];
            settings.TCTypeTCJRef = strFloatParams[16];
            settings.TCTypeTCJRef = strFloatParams[17];
            settings.TCTypeECJRef = strFloatParams[18];
            settings.VoltageGain = strFloatParams[19];
            settings.CurrentGain = strFloatParams[20];
            settings.TestGain = strFloatParams[21];
            settings.TestOffset = strFloatParams[22];
            settings.VoltageOffset = strFloatParams[23];
            settings.CurrentOffset = strFloatParams[24];
            settings.TestOffset = strFloatParams[25];
            settings.CurrentInput1 = strFloatParams[26];
            settings.CurrentInput2 = strFloatParams[27];
            settings.VoltageInput1 = strFloatParams[28];
            settings.VoltageInput2 = strFloatParams[29];
        }

        /// <summary>
        /// Clears relay 1 on the given meter with code 39, data 0. It acts only while polling runs
        /// and the form shows relay 1 in its configured on colour; otherwise it returns at once.
        /// Polling is stopped, a one-second pause follows, and up to three attempts are made, each
        /// already tried twice inside QueryMeter. A reply restarts polling after 500 ms; with no
        /// reply the failure is logged and polling stays stopped.
        /// </summary>
        public void Relay1Acknowledge(int meterId) {
            var timesQueried = 0;
            var queryResult = String.Empty;
            var commStarted = ParentMeter.ParentSingleForm.CommStarted;
            
            var settings = MVHelper.GetConfigSettings("Meter" + meterId.ToString("00"));
            if (commStarted && ParentMeter.ParentSingleForm.GetRelay1OnColor(meterId) == settings.UISettings.Relay1OnColor) {
                    ParentMeter.ParentSingleForm.StopComm();
                Thread.Sleep(1000);
            }
            else
                return;
            MVLogWriter.LogEvent(String.Format("User acknowledged relay/alarm 1 on {0}", settings.UISettings.Tag), false);
            while (timesQueried < 3) {
                    // stopComm is false because polling was already stopped above.
                    queryResult = QueryMeter("39", "0", false);
                    if (!string.IsNullOrEmpty(queryResult))
                        break;
                    timesQueried++;
            }
             // Any text counts as a reply here, Err from a rejected frame included.
             if (!String.IsNullOrEmpty(queryResult)) {
                 Thread.Sleep(500);
                 ParentMeter.ParentSingleForm.StartComm();
                 return;
             }    
            MVLogWriter.LogEvent("RelayAcknowledge returned NULL",false);
        }

        /// <summary>
        /// Same flow for relay 2 with data 1, without the one-second and 500 ms pauses.
        /// </summary>
        public void Relay2Acknowledge(int meterId) {
            var timesQueried = 0;
            var queryResult = String.Empty;

            var commStarted = ParentMeter.ParentSingleForm.CommStarted;
            var settings = MVHelper.GetConfigSettings("Meter" + meterId.ToString("00"));
            if (commStarted && ParentMeter.ParentSingleForm.GetRelay2OnColor(meterId) == settings.UISettings.Relay2OnColor)
                    ParentMeter.ParentSingleForm.StopComm();
            else
                return;
            MVLogWriter.LogEvent(String.Format("User acknowledged relay/alarm 2 on {0}", settings.UISettings.Tag), false);
                while (timesQueried < 3) {
                // stopComm is false for the same reason as in Relay1Acknowledge.
                queryResult = QueryMeter("39", "1", false);
                if (!string.IsNullOrEmpty(queryResult))
                    break;
                timesQueried++;
            }
            if (!String.IsNullOrEmpty(queryResult)) {
                    queryResult = extractMsg(queryResult);
                    ParentMeter.ParentSingleForm.StartComm();
                    return;
            }
            MVLogWriter.LogEvent("RelayAcknowledge returned NULL", false);
         }

        /// <summary>
        /// Sends code 39 with data L once, without stopping polling and without checking the reply.
        /// </summary>
        public void RelayAllAcknowledge() {
             QueryMeter("39", "L",false);
        }

        private bool CheckResponse(string functionCode, string response) {
            if (response == "" || //checks for a valid response
                response.Substring(0, 2) != "02" || //checks to see if the message starts with the STX command
                response.Substring(response.Length - 3, 2) != "03") { //checks to see if the message contains ETX
                return false;
            }
            if (
                MVHelper.Hex2DecString(response.Substring(3, 5)) != functionCode) {
                            //checks to see if correct response
                return false;
            }
            if (MVHelper.CheckSum(response.Substring(2, response.Length - 4)) != functionCode ||
                //check the checksum of the message
                response.Substring(response.Length - 1, 1) == "Z") {//checks for an error.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the given meter once, outside the polling cycle. It opens the port, empties its
        /// input, writes the probe frame with that address and waits 2500 ms. Any reply goes
        /// through the normal receive path into the packet, which ResetPacket then replaces whether
        /// or not a reply came. A timeout shows a notice through MessageBoxEx.
        /// </summary>
        public void OneShotRead(string address) {
            String query = "";
            // A port that cannot be opened is logged, and the caller's next query reports the
            // failure in its own message.
            try {
                if (!comPort.IsOpen)
                    comPort.Open();
            }
            catch (Exception x) {
                MVLogWriter.LogEvent("Exception caught in OneShotRead: " + x.Message, false);
                return;
            }
                comPort.DiscardInBuffer();
                StringBuilder cmd = new StringBuilder();
                receivedPacket.Clear();
                // Example: address 05 gives 0x01, 05109F and 0x03, written as 0130353130394603.
                cmd.Append((Char)0x01).Append(address).Append("109F").Append((Char)0x03);
                foreach (Char c in cmd.ToString()) {
                    query += ((Int32)c).ToString("X2");
                }
                WriteData(query);
                if (!_eventReceived.WaitOne(2500, false))
                    MessageBoxEx.Show("GetMeterReading Timeout waiting on event signal...", 3000);
            ResetPacket();
        }

        /// <summary>
        /// One polling step for a meter. It returns at once unless polling runs, then sends the
        /// probe frame for the address and waits 2500 ms. A reply puts the current packet on
        /// bcQueue, and a timeout puts a new packet holding Err and the address instead. Either way
        /// the queued count is refreshed and the form's Consume is called, so each call that
        /// finishes adds exactly one item.
        /// </summary>
        public void GetMeterReading(string address) {
            if (!ParentMeter.ParentSingleForm.CommStarted)
                    return;

                String query = "";
                // Unlike OneShotRead, a failure to open the port is not caught here and goes to
                // the caller.
                if (!comPort.IsOpen)
                    comPort.Open();
                comPort.DiscardInBuffer();
                StringBuilder cmd = new StringBuilder();
                // Steps the per-cycle counter and resets it once it equals the number of enabled
                // meters.
                this.Counter++;
                if (Counter == ParentMeter.ParentSingleForm.TotalEnabledMeters)
                    Counter.Reset();
                cmd.Append((Char)0x01).Append(address).Append("109F").Append((Char)0x03);
                foreach (Char c in cmd.ToString()) {
                    query += ((Int32)c).ToString("X2");
                }
                WriteData(query);
                if (!_eventReceived.WaitOne(2500, false)) {
                    PacketsEnqueued = ++PacketCounter;
                    
                    // The timeout packet is a new object that carries the polled address alongside
                    // Err.
                    bcQueue.Add(new PdcRxPacket {DataReceived = "Err",address = address});
                    ParentMeter.ParentSingleForm.Consume();
                     return;
                }
                if (receivedPacket.DataReceived.Length == 0) {
                        Debugger.Break();
                }
                // On success the live receivedPacket itself is queued.
                bcQueue.Add(receivedPacket);
                
                PacketsEnqueued = ++PacketCounter;

                Thread.Sleep(150);
                ParentMeter.ParentSingleForm.Consume();
        }
    }
}
