/*
 * Runs the main window of a serial meter monitor. It lays out one, ten or a hundred meter panels
 * from the saved meter count, loads each meter's stored configuration, and polls the enabled
 * meters over a serial link. Starting communication opens the port and calls Consume, which on a
 * pool thread picks the next enabled meter under _locker, requests its reading, drains the shared
 * receive queue and maps each reply's address back to a meter through IdToAddressMap.
 * UpdateMeterDisplay then formats the value by input type and decimal setting on the UI thread,
 * and UpdateRelays paints the relay buttons from the status nibble and RelaysStatus. Timers
 * refresh the status strip, blink failed readings, animate the logging icon and append HTML or
 * tab-separated log rows at the chosen interval. Panel controls carry their meter index in names
 * of the form groupboxNN or in their Tag, which the click and menu handlers parse back out.
 */
namespace MeterView
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Timers;
    using System.Web;
    using System.Windows.Forms;
    using HtmlTextWriter = System.Web.UI.HtmlTextWriter;

    public partial class frmSingle : Form
    {
        /// <summary>
        /// Backing field for CurrentMeter, the index into meterList of the meter last selected
        /// through a group box, a relay button or the context menu; writes go through the property
        /// so they are taken under _locker.
        /// </summary>
        private int currentMeter;
        /// <summary>
        /// Holds one PdcMeter per panel, added in frmSingle_Load with its index i as the second
        /// constructor argument; polling, stopping and the status strip all reach the serial link
        /// through meterList[0].PdcComm.
        /// </summary>
        public volatile List<PdcMeter> meterList;
        /// <summary>
        /// Fires every second once frmSingle_Load enables it; its SynchronizingObject is the form,
        /// so UpdateToolstripItems runs on the UI thread and can write the status labels.
        /// </summary>
        private System.Timers.Timer uiUpdateTimer;
        /// <summary>
        /// Writes log rows each time its interval elapses; the constructor wires it to the
        /// text-file handler in debug mode and to the HTML handler otherwise, and its interval
        /// follows LogTimerInterval.
        /// </summary>
        private System.Timers.Timer loggingTimer;
        /// <summary>
        /// Steps the logging icon every 500 ms while logging runs.
        /// </summary>
        private System.Timers.Timer logAnimationTimer;
        /// <summary>
        /// A Windows Forms timer, so its 250 ms ticks run on the UI thread; flipping visibility on
        /// each tick gives failed readings one on-off blink every half second.
        /// </summary>
        private System.Windows.Forms.Timer flashTimer;
        /// <summary>
        /// Shared lock taken by the CurrentMeter setter, by Consume while it picks the next meter,
        /// and by the HTML log writes, so a timed log row and the closing tags cannot interleave.
        /// </summary>
        private object _locker;

        // control arrays for the meter displays
        private GroupBox[] groupBox;
        /// <summary>
        /// Each control array has TotalMeters slots filled by DrawOneMeterPage or AddMeterToForm;
        /// slot i shows meterList[i]. The constructor lays out only counts of 1, 10 and 100.
        /// </summary>
        private Label[] lblDisplay;
        private Label[] lblEngUnits;
        private Button[] btnRelay1;
        private Button[] btnRelay2;

        /// <summary>
        /// Result of the latest BeginInvoke from a relay status update made off the UI thread;
        /// stopToolStripMenuItem_Click waits on it with EndInvoke before reporting the stop.
        /// </summary>
        private IAsyncResult AsyncResult;
        /// <summary>
        /// Meter configuration form created once in the constructor; frmSingle_Load uses it to sync
        /// controls per meter and start and stop switch its read/write buttons, while the Configure
        /// menu opens a separate new instance.
        /// </summary>
        public frmMeterConfig frmConfig;
        /// <summary>
        /// Relay alert window, created lazily on the UI thread by the relay status methods and
        /// replaced when it has been disposed.
        /// </summary>
        private frmAlert alertForm;
        private frmLogViewer formLogViewer;
        /// <summary>
        /// Communication error dialog obtained from frmErrDialog.GetInstance; shown when a meter
        /// keeps replying with errors.
        /// </summary>
        private frmErrDialog errDialog;
        /// <summary>
        /// Index of the next animation frame in logImages, cycling through 0 to 3.
        /// </summary>
        private int logImageOffset;
        public MVLogger MVLogWriter;
        /// <summary>
        /// Milliseconds from sending the last poll request to handling the last packet drained in
        /// that pass; UpdateUpdateRate scales it by the enabled meter count.
        /// </summary>
        private double elapsedMS;
        /// <summary>
        /// Seconds since local midnight, refreshed by each read of CurrentTimeStamp.
        /// </summary>
        private int currentTimeStamp;
        /// <summary>
        /// Five logging icons loaded in frmSingle_Load: slots 0 to 3 are animation frames and slot
        /// 4 is shown when logging stops.
        /// </summary>
        private Icon[] logImages;
        /// <summary>
        /// Maps keys "MeterNN" to meter addresses so IdFromAddress can tell which meter sent a
        /// reply; EnableMeter adds and removes entries, and frmSingle_Load fills one for every
        /// meter.
        /// </summary>
        public volatile Dictionary<String, String> IdToAddressMap;

        /// <summary>
        /// Scratch configuration last loaded by UpdateMeterUI; per-meter settings live in
        /// configArray.
        /// </summary>
        public ConfigSettings config { get; set; }

        /// <summary>
        /// Per-meter configuration loaded in frmSingle_Load, indexed like meterList; relay colours
        /// and captions, tags, relay mode and fail-safe flags are read from here.
        /// </summary>
        public ConfigSettings[] configArray { get; set; }

        /// <summary>
        /// Set true at the end of frmSingle_Load, just before communication is started.
        /// </summary>
        private bool IsLoadComplete { get; set; }

        /// <summary>
        /// Reads are not locked; writes take _locker so they cannot land while Consume is choosing
        /// a meter under the same lock.
        /// </summary>
        private int CurrentMeter
        {
            get
            {
                return currentMeter;
            }
            set
            {
                lock (_locker)
                {
                    currentMeter = value;
                }
            }
        }

        /// <summary>
        /// Meter most recently chosen for polling by Consume, kept so error handling can name it.
        /// </summary>
        private PdcMeter AcquiringMeter { get; set; }

        /// <summary>
        /// Falls back to the selected meter when no poll has happened yet, and caches it as the
        /// acquiring meter.
        /// </summary>
        public string GetAcquiringMeterAddress()
        {
            if (AcquiringMeter == null)
            {
                AcquiringMeter = GetCurrentMeter();
            }
            return AcquiringMeter.Address;
        }

        public int TotalMeters { get; set; }

        /// <summary>
        /// Count of meters with IsEnabled set, maintained by EnableMeter and capped at TotalMeters;
        /// when it drops to zero, EnableMeter stops communication.
        /// </summary>
        public int TotalEnabledMeters { get; set; }

        /// <summary>
        /// Any exception from the lookup, such as an index out of range or an unset list, yields
        /// null instead.
        /// </summary>
        public PdcMeter GetCurrentMeter()
        {
            try
            {
                return meterList[CurrentMeter];
            }
            catch
            {
                return null;
            }
        }

        public int GetCurrentMeterId()
        {
            return CurrentMeter;
        }

        /// <summary>
        /// True between a successful start and a stop; UpdateMeterDisplay drops updates while it is
        /// false, and fail-safe inversion in UpdateRelays applies only while it is true.
        /// </summary>
        public bool CommStarted { get; set; }

        /// <summary>
        /// Logging phase set by the log buttons; the context menu refuses to open while it is
        /// started or paused.
        /// </summary>
        private eLoggingState loggingState { get; set; }

        private int timerInterval { get; set; }

        private string timerPeriod { get; set; }

        /// <summary>
        /// Logging period in milliseconds, e.g. 5 with "minutes" gives 5 * 60000 = 300000; it is
        /// copied into loggingTimer.Interval and the LogTimerInterval setting.
        /// </summary>
        private long LogTimerInterval { get; set; }

        private bool LoggingActive { get; set; }

        private string LogFileName { get; set; }

        private string TxtLogFileName { get; set; }

        private string HtmlLogFileName { get; set; }

        private StreamWriter logFileWriter { get; set; }

        private FileStream logFileStream { get; set; }

        public string ProductIdentifier { get; set; }

        public string FirmwareRevision { get; set; }

        /// <summary>
        /// Position of each reading label as laid out, used to restore it when relays are hidden
        /// and to tell whether it has already been moved up.
        /// </summary>
        private Point[] DisplayHome { get; set; }

        private Point[] EngUnitsHome { get; set; }

        /// <summary>
        /// Last relay state per meter as "00" + S2 + S1, e.g. "0001"; the empty string set during
        /// layout marks that no relay data has arrived yet.
        /// </summary>
        private string[] RelaysStatus { get; set; }

        /// <summary>
        /// Cleared at the start of every UpdateMeterDisplay call.
        /// </summary>
        public int ErrorCount { get; set; }

        /// <summary>
        /// Index of the meter last polled; GetNextMeter and startToolStripMenuItem_Click convert it
        /// to and from int.
        /// </summary>
        public Counter Counter { get; set; }

        public Counter PacketCounter { get; set; }

        /// <summary>
        /// Gate read by the polling task; a pass started after it is cleared does nothing.
        /// </summary>
        private bool Run { get; set; }

        /// <summary>
        /// Task started by the latest Consume call.
        /// </summary>
        public Task Consumer { get; set; }

        public event EventHandler RelaySwitchEvent_Click;

        /// <summary>
        /// Returns Color.ToString of the reading label's text colour, e.g. "Color [Red]".
        /// </summary>
        public string GetLabelDisplay(int idx)
        {
            return lblDisplay[idx].ForeColor.ToString();
        }

        public Point GetLabelDisplayPosition(int idx)
        {
            return lblDisplay[idx].Location;
        }

        public Point GetLabelDisplayPositionHome(int idx)
        {
            return DisplayHome[idx];
        }

        /// <summary>
        /// Both relay buttons are shown and hidden together, so this doubles as a relay-mode query,
        /// as GetRelayMode does.
        /// </summary>
        public bool GetRelayVisibleStatus(int idx)
        {
            return btnRelay1[idx].Visible;
        }

        public void SetLabelDisplay(int idx, string value)
        {
            lblDisplay[idx].ForeColor = Color.FromName("red");
        }

        public string GetEngUnits(int idx)
        {
            return lblEngUnits[idx].Text;
        }

        public void SetEngUnits(int idx, string value)
        {
            lblEngUnits[idx].Text = value;
        }

        /// <summary>
        /// Invalidate makes the label repaint with its new text and visibility.
        /// </summary>
        public void ShowDisplayUnits(int idx, bool enable, string units)
        {
            lblEngUnits[idx].Text = units;
            lblEngUnits[idx].Visible = enable;
            lblEngUnits[idx].Invalidate();
        }

        public bool GetShowDisplayUnits(int idx)
        {
            return lblEngUnits[idx].Visible;
        }

        /// <summary>
        /// Disabling clears the group box caption rather than hiding the box.
        /// </summary>
        public void ShowTag(int idx, bool enable, string tag)
        {
            if (!enable)
            {
                groupBox[idx].Text = "";
                return;
            }
            groupBox[idx].Text = tag;
        }

        public string GetTag(int idx)
        {
            return groupBox[idx].Text;
        }

        /// <summary>
        /// Strips "Color [" and "]" from Color.ToString so a named colour comes back as its name,
        /// e.g. Lime gives "Lime", which Color.FromName in the setter accepts; a colour without a
        /// name comes back as its component list.
        /// </summary>
        public string GetRelay1OnColor(int idx)
        {
            return btnRelay1[idx].BackColor.ToString().Replace("Color [", "").Replace("]", "");
        }

        public void SetRelay1OnColor(int idx, string value)
        {
            btnRelay1[idx].BackColor = Color.FromName(value);
        }

        public string GetRelay2OnColor(int idx)
        {
            return btnRelay2[idx].BackColor.ToString().Replace("Color [", "").Replace("]", "");
        }

        public void SetRelay2OnColor(int idx, string value)
        {
            btnRelay2[idx].BackColor = Color.FromName(value);
        }

        /// <summary>
        /// Reads the button's current back colour, the same value the on-colour getter returns;
        /// which of the two configured colours it holds depends on the relay's last shown state.
        /// </summary>
        public string GetRelay1OffColor(int idx)
        {
            return btnRelay1[idx].BackColor.ToString().Replace("Color [", "").Replace("]", "");
        }

        public void SetRelay1OffColor(int idx, string value)
        {
            btnRelay1[idx].BackColor = Color.FromName(value);
        }

        public string GetRelay2OffColor(int idx)
        {
            return btnRelay2[idx].BackColor.ToString().Replace("Color [", "").Replace("]", "");
        }

        public void SetRelay2OffColor(int idx, string value)
        {
            btnRelay2[idx].BackColor = Color.FromName(value);
        }

        public string GetRelay1OnTag(int idx)
        {
            return btnRelay1[idx].Text;
        }

        public void SetRelay1OnTag(int idx, string value)
        {
            btnRelay1[idx].Text = value;
        }

        public string GetRelay2OnTag(int idx)
        {
            return btnRelay2[idx].Text;
        }

        public void SetRelay2OnTag(int idx, string value)
        {
            btnRelay2[idx].Text = value;
        }

        /// <summary>
        /// Returns the button's current caption, the same text GetRelay1OnTag returns.
        /// </summary>
        public string GetRelay1OffTag(int idx)
        {
            return btnRelay1[idx].Text;
        }

        public void SetRelay1OffTag(int idx, string value)
        {
            btnRelay1[idx].Text = value;
        }

        public string GetRelay2OffTag(int idx)
        {
            return btnRelay2[idx].Text;
        }

        public void SetRelay2OffTag(int idx, string value)
        {
            btnRelay2[idx].Text = value;
        }

        public bool GetRelayMode(int idx)
        {
            return btnRelay1[idx].Visible;
        }

        /// <summary>
        /// Seconds since local midnight: at 13:05:20 the value is (13 * 60 + 5) * 60 + 20 = 47120.
        /// A value put in through the setter is replaced by the next read.
        /// </summary>
        public int CurrentTimeStamp
        {
            get
            {
                DateTime now = DateTime.Now;
                currentTimeStamp = (now.Hour * 60 + now.Minute) * 60 + now.Second;
                return currentTimeStamp;
            }
            set
            {
                currentTimeStamp = value;
            }
        }

        /// <summary>
        /// The address string is used as the format pattern with "00" as its only argument, so a
        /// plain address such as "05" is shown unchanged.
        /// </summary>
        public void UpdateStatusStripAddress(string addr)
        {
            tsStatusAddr.Text = string.Format(addr, "00");
        }

        public void UpdateSerialPortNameStatus(string name)
        {
            tsStatusComPort.Text = name;
        }

        /// <summary>
        /// Estimates a full polling cycle as the last poll time times the enabled meter count: 300
        /// ms with 10 meters gives 3.0 and "Update rate: 3.00 sec", while 350 ms with 2 meters
        /// gives 0.7 and "&lt; 1 sec.". Math.Round runs before formatting, so 2.6 is shown as
        /// "3.00".
        /// </summary>
        public void UpdateUpdateRate()
        {
            if (!CommStarted)
            {
                tsStatusUpdateRate.Text = "Update rate: stopped";
                return;
            }

            // approximate time to poll all enabled meters
            double rate = elapsedMS / 1000.0 * TotalEnabledMeters;
            if (rate < 1.0)
            {
                tsStatusUpdateRate.Text = "Update rate: < 1 sec.";
                return;
            }
            tsStatusUpdateRate.Text = "Update rate: " + Math.Round(rate).ToString("0.00") + " sec";
        }

        /// <summary>
        /// Prefixes "Meter#" to the tag as given.
        /// </summary>
        public void UpdateGroupBoxTag(int idx, string tag)
        {
            groupBox[idx].Text = "Meter#" + tag;
        }

        public void SetRelay1Color(int idx, Color color)
        {
            btnRelay1[idx].BackColor = color;
        }

        public void SetRelay1Caption(int idx, string caption)
        {
            btnRelay1[idx].Text = caption;
        }

        /// <summary>
        /// ToolTip.Show pops the text up next to the button at once rather than waiting for the
        /// mouse to hover.
        /// </summary>
        public void SetRelay1Tooltip(int idx, string tip)
        {
            toolTip1.Show(tip, btnRelay1[idx]);
        }

        public void SetRelay2Color(int idx, Color color)
        {
            btnRelay2[idx].BackColor = color;
        }

        public void SetRelay2Caption(int idx, string caption)
        {
            btnRelay2[idx].Text = caption;
        }

        public void SetRelay2Tooltip(int idx, string tip)
        {
            toolTip1.Show(tip, btnRelay2[idx]);
        }

        private bool DebugMode { get; set; }

        /// <summary>
        /// Per-meter flag, static so every instance of the form shares it, set when the
        /// communication error dialog has been shown for that meter and cleared by the next good
        /// reply or by a start; while set, further error dialogs for that meter are held back.
        /// </summary>
        private static bool[] hasCommErr { get; set; }

        /// <summary>
        /// Per-meter count of "Err" replies since the last dialog or start; the third one triggers
        /// the error display, as traced in Consume.
        /// </summary>
        private static int[] commErrCount { get; set; }

        /// <summary>
        /// Builds timers, helpers and the meter panels for the saved meter count; the meters
        /// themselves and their configuration are loaded later, in frmSingle_Load.
        /// </summary>
        public frmSingle(Boolean debugMode)
        {
            this.DebugMode = debugMode;
            this.InitializeComponent();

            //protect this code from running inside a designer environment
            if (!this.DesignMode)
            {
                this.MVLogWriter = MVLogger.Instance;
            }


            // Any exception here is shown in a message box, and construction continues with
            // whatever had been set up.
            try
            {
                Assembly myAssembly = Assembly.GetExecutingAssembly();
                String ver = myAssembly.GetName().Version.ToString();

                // upgrade the user settings when the application version changes
                if (Properties.Settings.Default.ApplicationVersion != ver)
                {
                    // ApplicationSettingsBase.Upgrade copies the user settings saved by the
                    // previous application version; recording the new version right after makes
                    // this run once per version change.
                    Properties.Settings.Default.Upgrade();
                    //manual assignment of the version field
                    Properties.Settings.Default.ApplicationVersion = ver;
                }

                //show quick setup form on first run
                if (!Properties.Settings.Default.Configured)
                {
                    frmSetup setupForm = new frmSetup();
                    // On cancel the user chooses: Yes continues with the settings as they stand,
                    // No ends the process at once.
                    if (setupForm.ShowDialog(this) != DialogResult.OK)
                    {
                        DialogResult result = MessageBox.Show("MeterView must be configured before proceeding. Please try again.",
                                         "MeterView 3", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                        if (result == DialogResult.No)
                        {
                            Environment.Exit(0);
                            return;
                        }
                    }

                    setupForm.Dispose();
                }
                TotalMeters = Properties.Settings.Default.TotalMeters;
                // Sets capacity only; the PdcMeter objects are added in frmSingle_Load.
                meterList = new List<PdcMeter>(TotalMeters);
                TotalEnabledMeters = 0;

                // create logging timer
                this.loggingTimer = new System.Timers.Timer();
                this.loggingTimer.Enabled = false;
                // Debug mode chooses the tab-separated text log; otherwise rows go into an HTML
                // table. btnStartLog_Click and btnPauseLog_Click make the same choice.
                if (DebugMode)
                {
                    // For text file log file
                    this.loggingTimer.Elapsed += new ElapsedEventHandler(this.loggingTimerText_Elapsed);
                }
                else
                {
                    // For web page log file
                    this.loggingTimer.Elapsed += new ElapsedEventHandler(this.loggingTimer_Elapsed);
                }
                // Matches the "2 seconds" default of the interval boxes; frmSingle_Load replaces
                // it with the computed interval.
                this.loggingTimer.Interval = 2000;
                // With the form as SynchronizingObject, the Elapsed handler runs on the UI thread,
                // where it can show the save dialog and touch controls.
                this.loggingTimer.SynchronizingObject = this;

                // create log timer control animation timer
                this.logAnimationTimer = new System.Timers.Timer();
                this.logAnimationTimer.Interval = 500;
                this.logAnimationTimer.Elapsed += new ElapsedEventHandler(this.logAnimationTimer_Elapsed);
                this.logAnimationTimer.SynchronizingObject = this;

                // create application settings container
                this.config = new ConfigSettings();

                // create meter config form
                this.frmConfig = new frmMeterConfig(this);

                // create updateUI timer
                this.uiUpdateTimer = new System.Timers.Timer();
                this.uiUpdateTimer.Interval = 1000;
                this.uiUpdateTimer.Elapsed += new ElapsedEventHandler(uiUpdateTimer_Elapsed);
                this.uiUpdateTimer.SynchronizingObject = this;

                // create the flash timer
                this.flashTimer = new System.Windows.Forms.Timer();
                this.flashTimer.Interval = 250;
                this.flashTimer.Tick += new EventHandler(flashTimer_Tick);
                this.flashTimer.Enabled = false;

                // Created here, before frmSingle_Load sets CurrentMeter through the locking
                // setter.
                _locker = new object();

                MVHelper.CreateEventLogFile();

                // declare control arrays for user interface components
                this.groupBox = new GroupBox[TotalMeters];
                this.lblDisplay = new Label[TotalMeters];
                this.lblEngUnits = new Label[TotalMeters];
                this.btnRelay1 = new Button[TotalMeters];
                this.btnRelay2 = new Button[TotalMeters];
                this.DisplayHome = new Point[TotalMeters];
                this.EngUnitsHome = new Point[TotalMeters];
                this.RelaysStatus = new String[TotalMeters];

                // load UI state
                configArray = new ConfigSettings[TotalMeters];

                // The static arrays are reallocated for each form, sized to the meter count;
                // Consume and startToolStripMenuItem_Click index them by meter.
                hasCommErr = new bool[TotalMeters];

                commErrCount = new int[TotalMeters];

                Counter = new Counter();
                PacketCounter = new Counter();

                // manually layout the main form
                // add groupBox controls each containing one lbl_Disp and one lbl_EUi for TotalMeters

                // restore form positions for single meter case
                if (TotalMeters == 1)
                {
                    this.DrawOneMeterPage();
                }
                // layout for 10 meters
                else if (TotalMeters == 10)
                {
                    this.DrawTenMeterPage(true);
                }
                // ten pages of ten meters each
                else if (TotalMeters == 100) // 10 x 10
                {
                    // 45 is the Y offset passed down for the tab layout; DrawTenMeterPage reduces
                    // it by 20 and moves each box up by the result.
                    this.DrawTenPageForm(45);
                }

                // create a reference to the relay alert dialog
                errDialog = frmErrDialog.GetInstance(this);
            }
            catch (Exception error)
            {
                System.Windows.Forms.MessageBox.Show("Exception caught in frmSingle(): " + error.Message, "MeterView 3");
            }
        }

        /// <summary>
        /// Blinks the reading of each enabled meter that shows "Err" and is flagged not alive, by
        /// flipping its visibility on every tick. Any other label with text is forced visible
        /// again, which also brings back labels hidden by ShowRelays. Empty labels keep their
        /// state.
        /// </summary>
        private void flashTimer_Tick(Object s, EventArgs e)
        {
            // flash questionable display information
            for (int j = 0; j < meterList.Count; j++)
            {
                // check for questionable readings and flash. if meter disabled show "" string and stop flashing
                if (this.meterList[j].IsEnabled && lblDisplay[j].Text == "Err" && !this.meterList[j].IsAlive)
                {
                    lblDisplay[j].Visible = !lblDisplay[j].Visible;
                }
                else if (!String.IsNullOrEmpty(lblDisplay[j].Text))
                {
                    lblDisplay[j].Visible = true;
                }
            }
        }


        /// <summary>
        /// Performs application configuration from the user preferences file.
        /// </summary>
        private void frmSingle_Load(object sender, EventArgs e)
        {
            // The catch reports the line of the deepest stack frame, where the exception was
            // thrown; without debug symbols that line number is 0.
            try
            {
                Cursor.Current = Cursors.WaitCursor;


                // show the splash screen form
                var splash = new frmSplash();
                splash.Show();

                // load the serialized meter count
                TotalMeters = Properties.Settings.Default.TotalMeters;

                // get currently enabled meters
                string activeMeters = Properties.Settings.Default.ActiveMeters;

                // populate the time interval combo controls
                cbInterval.Items.Add("Manual");
                // Fills "Manual" followed by "2" to "60", so index 0 is manual logging and there
                // is no "1".
                for (int i = 2; i < 61; i++)
                {
                    cbInterval.Items.Add(i.ToString());
                }
                // The units handler is detached while "2" is selected; cbInterval's own handler
                // still runs and returns early because no unit is selected yet.
                cbIntervalUnits.SelectedIndexChanged -= this.cbIntervalUnits_SelectedIndexChanged;
                cbInterval.SelectedItem = "2";
                cbIntervalUnits.SelectedIndexChanged += this.cbIntervalUnits_SelectedIndexChanged;
                // add options for seconds, minutes, hours
                cbIntervalUnits.Items.Add("seconds");
                cbIntervalUnits.Items.Add("minutes");
                cbIntervalUnits.Items.Add("hours");
                // Selecting "seconds" raises cbIntervalUnits_SelectedIndexChanged, which already
                // computes 2 * 1000 = 2000 ms; the block below computes the same value again.
                cbIntervalUnits.SelectedItem = "seconds";

                // compute the logging interval from the controls
                string units = (string)cbIntervalUnits.SelectedItem;
                // e.g. "60" with "hours" gives 60 * 3600000 = 216000000 ms, which still fits in an
                // int.
                if (units == "seconds")
                {
                    this.LogTimerInterval = Convert.ToInt32(this.cbInterval.SelectedItem) * 1000;
                }
                else if (units == "minutes")
                {
                    this.LogTimerInterval = Convert.ToInt32(this.cbInterval.SelectedItem) * 60000;
                }
                else if (units == "hours")
                {
                    this.LogTimerInterval = Convert.ToInt32(this.cbInterval.SelectedItem) * 3600000;
                }

                // set the logging timer interval to the number of milliseconds
                this.loggingTimer.Interval = this.LogTimerInterval;

                // update the system clock and date display
                this.tsStatusClock.Text = DateTime.Now.ToString("HH:mm:ss");
                tsStatusCal.Text = DateTime.Now.Date.ToShortDateString();
                // logging is stopped at this time
                this.tsStatusLogging.Text = "Logging stopped";

                // reset the current meter and default meterId
                this.CurrentMeter = 0;

                // Capacity only; entries are added by EnableMeter and by the configuration loop
                // below.
                IdToAddressMap = new Dictionary<String, String>(TotalMeters);

                // adds the serial line manager instance first for disable logic to work propeerly
                for (int i = 0; i < TotalMeters; i++)
                {
                    // Each meter starts with these placeholder serial values; its address is
                    // replaced from the stored configuration further down.
                    this.meterList.Add(new PdcMeter(this, i, "2400", "COM1"));
                }

                // disable all user interface controls by default, enable when loading
                for (int i = 0; i < TotalMeters; i++)
                {
                    // Meter 0 is enabled first, moving TotalEnabledMeters from 0 to 1. The other
                    // calls find their meter already off, so they only clear its panel through
                    // UpdateMeterUI; the count stays 1, which keeps EnableMeter from stopping
                    // communication.
                    if (i == 0)
                    {
                        // first meter is always enabled...we need something to read :)
                        EnableMeter("groupbox" + "00", true);
                    }
                    else
                    {
                        EnableMeter("groupbox" + i.ToString("00"), false);
                    }
                }

                // attempt to load active meter information from user preferences
                if ((TotalMeters > 1) && (activeMeters.Length > 0))
                {
                    // enable the active meters
                    string[] list = activeMeters.Split(new char[] { ',' });
                    // A saved list with more ids than meters is ignored as a whole. With "0,3,7",
                    // "0" is skipped since meter 0 is already on and EnableMeter with true on an
                    // enabled meter takes its disable branch; 3 and 7 are enabled as "groupbox03"
                    // and "groupbox07". Non-numeric ids are skipped.
                    if (list.Length <= TotalMeters)
                    {
                        foreach (string id in list)
                        {
                            if (id != "0")
                            {
                                if (MVHelper.IsNumeric(id, false))
                                {
                                    // enable the groupBox and meter
                                    EnableMeter("groupbox" + Convert.ToInt32(id).ToString("00"), enable: true);
                                }
                            }
                        }
                    }
                }

                // get the application state for each control
                for (int i = 0; i < TotalMeters; i++)
                {
                    // read in the meter configuration parameters
                    String key = "Meter" + i.ToString("00");
                    // A null stored configuration means a first run: defaults are built with tag
                    // "Meter #NN" and address NN, e.g. "Meter #04" at address "04", and written
                    // back at once.
                    ConfigSettings newConfig = MVHelper.ReadConfig(key);
                    if (newConfig == null)
                    {
                        //create a new configuration immediately the first time program is run
                        newConfig = new ConfigSettings();
                        newConfig.UISettings.Tag = "Meter #" + i.ToString("00");
                        newConfig.MeterAddress = i.ToString("00");

                        MVHelper.WriteConfig(key, newConfig);
                    }
                    else
                    {
                        // update the stored configuration
                        MVHelper.UpdateConfig(key, newConfig);
                    }

                    // EnableMeter above added map entries before any address was loaded; these
                    // lines overwrite them, so after the loop the map holds every meter, enabled
                    // or not, with its stored address, and IdFromAddress skips the disabled ones.
                    if (!IdToAddressMap.ContainsKey(key))
                    {
                        IdToAddressMap.Add(key, newConfig.MeterAddress);
                    }
                    else
                    {
                        // update existing polling map
                        IdToAddressMap[key] = newConfig.MeterAddress;
                    }
                    meterList[i].Address = newConfig.MeterAddress;

                    // synchronize controls with presistant setup
                    frmConfig.SyncFormControlsToConfigSettings(i, true);

                    // update and synchronize the UI with new config data including address
                    configArray[i] = newConfig;

                    // Progress for ten meters runs 0, 10, ... 90; for a hundred meters 0 to 99; a
                    // single meter reports nothing until the 100 below.
                    if (TotalMeters == 10)
                    {
                        splash.UpdateProgressBar(i * 10);
                    }
                    else if (TotalMeters == 100)
                    {
                        splash.UpdateProgressBar(i * 1);
                    }
                }

                // by default relay labels are on at start
                noRelaysToolStripMenuItem.Checked = false;
                // Relay mode and relay alerts are switched on at each start; the alert setting is
                // not saved here, but any later Save of the settings writes it.
                relaysToolStripMenuItem.Checked = true;
                Properties.Settings.Default.ShowRelayAlerts = true;
                showRelayAlertsToolStripMenuItem.Checked = true;

                splash.UpdateProgressBar(100);

                // keeps the splash screen up briefly
                System.Threading.Thread.Sleep(250);
                splash.Close();

                // load the logging animation images
                logImages = new Icon[5];
                Assembly thisExe;
                thisExe = System.Reflection.Assembly.GetExecutingAssembly();
                // Order matters: slots 0 to 3 are the frames logAnimationTimer_Elapsed cycles
                // through, and slot 4 is the stopped icon set when logging ends.
                System.IO.Stream file = thisExe.GetManifestResourceStream("MeterView.Resources.logging1.ico");
                logImages[0] = new Icon(file);
                file = thisExe.GetManifestResourceStream("MeterView.Resources.logging2.ico");
                logImages[1] = new Icon(file);
                file = thisExe.GetManifestResourceStream("MeterView.Resources.logging3.ico");
                logImages[2] = new Icon(file);
                file = thisExe.GetManifestResourceStream("MeterView.Resources.log.ico");
                logImages[3] = new Icon(file);
                file = thisExe.GetManifestResourceStream("MeterView.Resources.logstop.ico");
                logImages[4] = new Icon(file);

                // Status strip refreshes start only now, after meterList is filled, since
                // UpdateToolstripItems reads meterList[0] and the selected meter.
                this.uiUpdateTimer.Enabled = true;

                this.Show();
                Cursor.Current = Cursors.Default;

                // log the program start
                MVLogWriter.LogEvent("Start program", false);

                // Communication is then started through the Start menu handler, which needs at
                // least one enabled meter.
                this.IsLoadComplete = true;

                // start PDC comms
                startToolStripMenuItem_Click(new Object(), new EventArgs());
            }
            catch (Exception error)
            {
                StackTrace stackTrace = new StackTrace(error, true);
                StackFrame thisFrame = stackTrace.GetFrame(0);
                int curLineNumber = thisFrame.GetFileLineNumber();
                MessageBox.Show("Exception caught in frmSingle_Load: " + error.Message + " at line: " + curLineNumber, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// UpdateToolStripItems
        /// </summary>
        private void UpdateToolstripItems()
        {
            // Runs every second on the UI thread; the port name comes from meterList[0]'s link and
            // the address from the selected meter.
            tsStatusClock.Text = DateTime.Now.ToString("HH:mm:ss");
            tsStatusCal.Text = DateTime.Now.Date.ToShortDateString();
            this.tsStatusComPort.Text = this.meterList[0].PdcComm.getPortName().Trim();
            this.tsStatusAddr.Text = this.meterList[this.CurrentMeter].Address;
            this.UpdateUpdateRate();
        }

        // grpBox click event handler
        private void GroupBox_Click(object sender, System.EventArgs e)
        {
            // Names follow "groupboxNN", and "groupbox" is eight characters, so Substring(8, 2) of
            // "groupbox42" gives 42. The handler is wired only to group boxes, so the cast finds
            // one.
            GroupBox mBox = sender as GroupBox;

            // Lookup meter by group box index 
            CurrentMeter = Convert.ToInt32(mBox.Name.Substring(8, 2));
            // set address on toolstrip
            UpdateStatusStripAddress(CurrentMeter.ToString("00"));

        }

        /// <summary>
        /// Gets the meter Id for a supplied address key
        /// </summary>
        /// <param name="address">the address key to search for</param>
        /// <returns>the meter Id (string) or a string empty, if unable to locate address</returns>
        public string IdFromAddress(string address)
        {
            // Linear search for an entry whose address equals the one given. For a "MeterNN" key
            // the digits are returned only if that meter is enabled, e.g. "Meter07" gives "07"; a
            // disabled match is passed over and the search goes on. A key without "Meter" is
            // returned as it stands. Exceptions are logged and, like no match, give the empty
            // string, which Consume treats as a packet to discard.
            try
            {
                foreach (KeyValuePair<String, String> entry in IdToAddressMap)
                {
                    String mId = string.Empty;
                    if (entry.Value == address)
                    {
                        if (entry.Key.Contains("Meter"))
                        {
                            // metered index portion of key
                            mId = entry.Key.Replace("Meter", "").Trim();
                            // Convert.ToInt32 reads "07" as 7, the list index of that meter.
                            if (meterList[Convert.ToInt32(mId)].IsEnabled)
                            {
                                return mId;
                            }
                        }
                        else
                        {
                            // no metered key, id only portion key is key
                            mId = entry.Key.Trim();
                            return mId;

                        }
                    }
                }
            }
            catch (Exception exc)
            {
                MVLogWriter.LogEvent("IdFromAddress Exception: " + exc.ToString(), false);
            }
            // meter id not found...
            return string.Empty;
        }

        /// <summary>
        /// Updates the menu items and display controls of a meter for its enabled state
        /// </summary>
        /// <param name="enable">true if the meter is enabled</param>
        /// <param name="meterId">the meter index</param>
        private void UpdateMeterUI(Boolean enable, Int32 meterId)
        {
            //enable the UI
            this.enabledToolStripMenuItem.Enabled = true;

            // attempt to get config from UserSettings
            this.config = MVHelper.GetConfigSettings("Meter" + meterId.ToString("00"));

            //no last config found in user setttings new meter
            if (this.config == null)
            {
                // With no stored settings the meter gets a default configuration whose tag is
                // "Meter#NN".
                this.config = new ConfigSettings();
                this.config.UISettings.Tag = "Meter#" + meterId.ToString("00");
            }

            // The shared context-menu items are set as well as the panel, so they reflect the
            // meter passed in, which need not be the selected one.
            if (!enable)
            {
                // disable the meter
                this.enabledToolStripMenuItem.Checked = false;

                // disable the option to change
                this.changeAddressToolStripMenuItem.Enabled = false;

                // disable relay options
                this.modeToolStripMenuItem.Enabled = false;

                // disable configuration option
                this.configureToolStripMenuItem.Enabled = false;

                // disable the display
                this.lblDisplay[meterId].Text = "";

                // turn off the relay buttons
                this.btnRelay1[meterId].Visible = false;
                this.btnRelay2[meterId].Visible = false;

                // disable the display units
                this.lblEngUnits[meterId].Visible = false;

                // turn off the enabled caption
                this.groupBox[meterId].ForeColor = Color.LightGray;

                // Disabling stops here: the reading is blanked, the relays and units hidden and
                // the caption greyed.
                return;
            }

            // show enabled option as an option
            this.enabledToolStripMenuItem.Checked = true;

            // enable the option change address option
            this.changeAddressToolStripMenuItem.Enabled = true;

            // enable relay options
            this.modeToolStripMenuItem.Enabled = true;

            // enable configuration option
            this.configureToolStripMenuItem.Enabled = true;

            // restore UI state for this group box title bar
            if (String.Equals(config.UISettings.ShowDisplayUnits, "True", StringComparison.CurrentCultureIgnoreCase))
            {
                // set Eng Units
                this.lblEngUnits[meterId].Text = config.UISettings.DisplayUnits;

                // make label visible
                this.lblEngUnits[meterId].Visible = true;
            }
            else
            {
                // hide right legend
                this.lblEngUnits[meterId].Visible = false;
            }
            
            // clear the display
            this.lblDisplay[meterId].Text = "----";

            // actions for relay status
            if (String.Equals(MVHelper.GetRelayStatus(meterId), "True", StringComparison.CurrentCultureIgnoreCase))
            {
                // get the preserved status and handle showing or hiding the Alert labels
                this.ShowRelays(meterId, true);
            }
            else
            {
                // ShowRelays(false) also hides the reading label; flashTimer_Tick makes it visible
                // again once it has text and the timer runs.
                this.ShowRelays(meterId, false);
            }
            // set the tag to the current value
            this.groupBox[meterId].ForeColor = Color.Blue;
            // The group box Tag takes the configured tag; its name "groupboxNN", which the
            // handlers parse, is left alone.
            this.groupBox[meterId].Tag = config.UISettings.Tag;
        }

        /// <summary>
        /// Creates a ','-delimited line of key:value pairs.
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        private string GetLine(Dictionary<string, string> d)
        {
            // Joins pairs as "key:value" separated by commas with the trailing comma trimmed, e.g.
            // {a:1, b:2} gives "a:1,b:2"; an empty dictionary gives "".
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> kvp in d)
            {
                sb.Append(kvp.Key).Append(":").Append(kvp.Value).Append(',');
            }

            var result = sb.ToString();
            result = result.TrimEnd(new char[] { ',' });

            return result;
        }

        /// <summary>
        /// Enables or disables polling of the meter shown in the named group box
        /// </summary>
        /// <param name="groupBoxName">the group box name ending with the meter index</param>
        /// <param name="enable">true to enable the meter</param>
        private void EnableMeter(String groupBoxName, Boolean enable)
        {
            // Whether communication was running on entry; it is restarted below only if it was
            // running then and has stopped since.
            bool isReadWriteEnabled = CommStarted;

            // get the index from the UI control name
            int index = Convert.ToInt32(groupBoxName.Substring(8, 2));
            // The index is the two digits after "groupbox". A meter already enabled takes the
            // second branch whatever enable says, so the call turns it off; a meter already off
            // with enable false takes neither branch and only its panel is refreshed.
            if (enable && !this.meterList[index].IsEnabled)
            {
                // enable polling of this meter
                this.meterList[index].IsEnabled = true;

                // The cap keeps the count within TotalMeters.
                if (this.TotalEnabledMeters < TotalMeters)
                {
                    this.TotalEnabledMeters++;
                }

                // Add the meter to the map of grpBox to address
                if (!IdToAddressMap.ContainsKey("Meter" + index.ToString("00")))
                {
                    // Enabled meters get a map entry so their replies are accepted; an entry
                    // already present keeps its address.
                    IdToAddressMap.Add("Meter" + index.ToString("00"), meterList[index].Address);
                }

                MVLogWriter.LogEvent("Meter" + index.ToString("00") + " enabled at address " + this.meterList[index].Address, false);
            }
            else if (this.meterList[index].IsEnabled)
            {
                // disable polling of this meter
                this.meterList[index].IsEnabled = false;

                // Disabling also removes the meter's map entry, so later replies from its address
                // are discarded by Consume unless another entry carries the same address.
                this.TotalEnabledMeters--;

                // set display value to nothing
                UpdateMeterDisplay(index, "");

                // By design the GetNextMeter() function skips over disabled meters
                // when running the PDC serial state machine.
                
                // Remove the meter from the address map.
                IdToAddressMap.Remove("Meter" + index.ToString("00"));
                MVLogWriter.LogEvent("Meter" + index.ToString("00") + " disabled at address " + this.meterList[index].Address, false);
            }

            // ---------- Handle menu item status

            // enabled menu item is set inside of the function
            UpdateMeterUI(enable, index);

            // With at least one meter enabled the interval boxes stay usable; with none,
            // communication is stopped through the Stop handler.
            if (this.TotalEnabledMeters > 0)
            {
                // enable the communication configuration controls
                this.cbInterval.Enabled = true;
                this.cbIntervalUnits.Enabled = true;

                if (isReadWriteEnabled && !CommStarted)
                {
                    startToolStripMenuItem_Click(new Object(), new EventArgs());
                }

            }
            else
            {
                // disable the communication configuration controls
                this.cbInterval.Enabled = false;
                this.cbIntervalUnits.Enabled = false;

                // stop the communication
                stopToolStripMenuItem_Click(new Object(), new EventArgs());
            }
        }

        /// <summary>
        /// Walks down through nested containers by ActiveControl until it reaches a control that is
        /// not a container; the input comes back if it is not one, and the result is null if a
        /// container has no active control.
        /// </summary>
        public static Control FindFocusedControl(Control control)
        {
            var container = control as ContainerControl;
            while (container != null)
            {
                control = container.ActiveControl;
                container = control as ContainerControl;
            }
            return control;
        }

        /// <summary>
        /// UpdateDisplay
        /// </summary>
        /// <param name="displayString"></param>
        /// <param name="meterId"></param>
        public void UpdateDisplay(string displayString, Int32 meterId)
        {
            // CurrentValue is what both log formats write, so a log row shows the last text
            // displayed, including "Err", "under" and the like.
            lblDisplay[meterId].Text = displayString;
            meterList[meterId].CurrentValue = displayString;
        }

        /// <summary>
        /// Updates the relay1 UI state
        /// </summary>
        /// <param name="idx">meter idx</param>
        /// <param name="strStatus">the relay status</param>
        /// <param name="relayOff">true if relay off, false if on</param>
        /// <param name="firstUpdate">true of first transmission from the meter</param>
        /// <returns>strStatus</returns>
        public string SetRelay1Status(int idx, string strStatus, bool relayOff, bool firstUpdate)
        {
            // Shows relay 1 as off ("1") or on ("0") using the colours and captions in
            // configArray, marshalling to the UI thread with BeginInvoke when called from the
            // polling task. With relay mode on, the change is written to the event log and, if
            // alerts are wanted and this is not the first update, an alert window shows it.
            String strInfo = "";

            ToolTip tooltip = new ToolTip();
            if (relayOff)
            {
                // for thread-safe access
                if (this.btnRelay1[idx].InvokeRequired)
                {
                    // The result is kept so a stop can wait for this update to finish.
                    this.AsyncResult = this.btnRelay1[idx].BeginInvoke((MethodInvoker)delegate()
                    {
                        this.btnRelay1[idx].BackColor = Color.FromName(configArray[idx].UISettings.Relay1OffColor);
                        this.btnRelay1[idx].Text = configArray[idx].UISettings.Relay1OffTag;
                        tooltip.SetToolTip(this.btnRelay1[idx], "");

                        //update current status
                        meterList[idx].Relay1Status = "1";

                        // log it
                        MVLogWriter.LogEvent("Relay1 status set to OFF", false);
                    });
                }
                else
                {
                    // On the UI thread the colour, caption, tooltip, meter tag and status are set
                    // directly.
                    this.btnRelay1[idx].BackColor = Color.FromName(configArray[idx].UISettings.Relay1OffColor);
                    this.btnRelay1[idx].Text = configArray[idx].UISettings.Relay1OffTag;
                    meterList[idx].Tag = configArray[idx].UISettings.Tag;
                    tooltip.SetToolTip(this.btnRelay1[idx], "");
                    meterList[idx].Relay1Status = "1";
                }
            }
            else
            {
                // action to update the relay control on the UI thread
                MethodInvoker actionToGuiControl = delegate()
                {
                    this.btnRelay1[idx].BackColor = Color.FromName(configArray[idx].UISettings.Relay1OnColor);
                    this.btnRelay1[idx].Text = configArray[idx].UISettings.Relay1OnTag;
                    //update current status
                    meterList[idx].Relay1Status = "0";
                };

                if (this.btnRelay1[idx].InvokeRequired)
                {
                    this.btnRelay1[idx].BeginInvoke(actionToGuiControl);
                }
                else
                {
                    // else if we're already on the main thread update directly
                    this.btnRelay1[idx].BackColor = Color.FromName(configArray[idx].UISettings.Relay1OnColor);
                    this.btnRelay1[idx].Text = configArray[idx].UISettings.Relay1OnTag;
                }
            }

            // if the relays are visible the show the alarm/alarm indicators
            if (String.Equals(configArray[idx].UISettings.RelayMode, "True", StringComparison.CurrentCultureIgnoreCase))
            {
                // determine if we need to show the relay alerts
                Boolean showAlerts = Properties.Settings.Default.ShowRelayAlerts;

                // check user settingsfor fail safe
                if (!String.IsNullOrEmpty(configArray[idx].UISettings.Tag))
                {
                    // The message reads like "Pump 2 at address 05 relay/alarm 1 off."; a tagless
                    // meter is called "Meter".
                    strInfo = configArray[idx].UISettings.Tag + " at address " + meterList[idx].Address +
                                        " relay/alarm " + "1" + (relayOff ? " off." : " on.");
                }
                else
                {
                    strInfo = "Meter at address " + meterList[idx].Address + " relay/alarm " + "1" + (relayOff ? " off." : " on.");
                }
                // The change is logged whenever relay mode is on, even when no alert is shown.
                MVLogWriter.LogEvent(strInfo, false);

                // showing alerts
                if (showAlerts && !firstUpdate)
                {
                    // The first update only reports the starting state, so it gets no popup. The
                    // action runs on the UI thread; a visible alert is left as it is, so a later
                    // message is not put into it until it is closed.
                    MethodInvoker action = delegate()
                    {
                        if (alertForm == null)
                        {
                            alertForm = new frmAlert(this);
                        }

                        if (!alertForm.Visible)
                        {
                            // A closed alert window has been disposed, so a fresh one is made
                            // before showing.
                            if (this.alertForm.IsDisposed)
                            {
                                this.alertForm = new frmAlert(this);
                            }

                            alertForm.setDisplayMessage(strInfo);
                            alertForm.Show();
                        }
                    };

                    this.BeginInvoke(action);
                }
            }
            // The status is returned as passed in, so UpdateRelays keeps S1 unchanged.
            return strStatus;
        }

        /// <summary>
        /// Updates the relay2 UI state
        /// </summary>
        /// <param name="idx">meter idx</param>
        /// <param name="strStatus">the relay status</param>
        /// <param name="relayOff">true if relay off, false if on</param>
        /// <param name="firstUpdate">true of first transmission from the meter</param> 
        /// <returns>strStatus</returns>
        public string SetRelay2Status(int idx, string strStatus, bool relayOff, Boolean firstUpdate)
        {
            // Works like SetRelay1Status for relay 2, except that the button is repainted only for
            // an enabled meter, while logging and alerts do not depend on that.
            string strInfo = "";

            ToolTip tooltip = new ToolTip();
            if (meterList[idx].IsEnabled)
            {
                if (relayOff)
                {
                    if (this.btnRelay2[idx].InvokeRequired)
                    {
                        this.AsyncResult = this.btnRelay2[idx].BeginInvoke((MethodInvoker)delegate()
                        {
                            this.btnRelay2[idx].BackColor = Color.FromName(configArray[idx].UISettings.Relay2OffColor);
                            this.btnRelay2[idx].Text = configArray[idx].UISettings.Relay2OffTag;
                            tooltip.SetToolTip(this.btnRelay2[idx], "");

                            //update current status
                            meterList[idx].Relay2Status = "1";
                        });
                    }
                    else
                    {
                        this.btnRelay2[idx].BackColor = Color.FromName(configArray[idx].UISettings.Relay2OffColor);
                        this.btnRelay2[idx].Text = configArray[idx].UISettings.Relay2OffTag;
                        tooltip.SetToolTip(this.btnRelay2[idx], "");
                    }
                }
                else
                {
                    if (this.btnRelay2[idx].InvokeRequired)
                    {
                        this.AsyncResult = this.btnRelay2[idx].BeginInvoke((MethodInvoker)delegate()
                        {
                            this.btnRelay2[idx].BackColor = Color.FromName(configArray[idx].UISettings.Relay2OnColor);
                            this.btnRelay2[idx].Text = configArray[idx].UISettings.Relay2OnTag;

                            //update current status
                            meterList[idx].Relay2Status = "0";
                        });
                    }
                    else
                    {
                        this.btnRelay2[idx].BackColor = Color.FromName(configArray[idx].UISettings.Relay2OnColor);
                        this.btnRelay2[idx].Text = configArray[idx].UISettings.Relay2OnTag;
                    }
                }
            }

            // if the relays are visible the show the alarm/alarm indicators
            if (String.Equals(configArray[idx].UISettings.RelayMode.ToString(), "True", StringComparison.CurrentCultureIgnoreCase))
            {
                // determine if we need to show the relay alerts
                Boolean showAlerts = Properties.Settings.Default.ShowRelayAlerts;

                // check user settingsfor fail safe
                ConfigSettings currSetting = MVHelper.GetConfigSettings("Meter" + idx.ToString("00"));
                // Whether a tag exists is judged from the stored settings, while the message uses
                // the tag in configArray.
                if (!String.IsNullOrEmpty(currSetting.UISettings.Tag))
                {
                    strInfo = configArray[idx].UISettings.Tag + " at address " + meterList[idx].Address +
                                        " relay/alarm " + "2" + (relayOff ? " off." : " on.");
                }
                else
                {
                    strInfo = "Meter at address " + meterList[idx].Address + " relay/alarm " + "2" + (relayOff ? " off." : " on.");
                }
                MVLogWriter.LogEvent(strInfo, false);
                if (showAlerts && !firstUpdate)
                {
                    MethodInvoker action = delegate()
                    {
                        // check for the initial condition
                        if (alertForm == null)
                        {
                            this.alertForm = new frmAlert(this);
                        }

                        if (!alertForm.Visible)
                        {
                            // check for closed windows and reopen
                            if (alertForm.IsDisposed)
                            {
                                this.alertForm = new frmAlert(this);
                            }

                            alertForm.setDisplayMessage(strInfo);
                            alertForm.Show();
                        }
                    };

                    this.BeginInvoke(action);
                }
            }
            return strStatus;
        }

        /// <summary>
        /// UpdateRelays
        /// </summary>
        /// <param name="meterId"></param>
        /// <param name="currentStatus"></param>
        /// <returns></returns>
        private bool UpdateRelays(int meterId, string currentStatus, bool error = false)
        {
            // Turns the relay nibble of a reading into button states. S1 is bit 0 and S2 bit 1 of
            // the nibble's 4-character binary text, e.g. "5" becomes "0101", so S1 = "1" (relay 1
            // off) and S2 = "0" (relay 2 on). A button is repainted only when its bit differs from
            // RelaysStatus or no state is stored yet.
            Boolean updateStatus = false;
            Boolean passed = false;
            Boolean firstUpdate = false;

            // The state saved at the end is "00" + S2 + S1 after any fail-safe inversion. With
            // error set no button is repainted, yet the state is still saved, e.g. "F" without
            // fail-safe stores "0011".
            try
            {
                /*
                            xxxa               
                R2 R1                    S1 S2
                1   1  alarm setpoint = red on   lime off
                1   0  alarm setpoint = red off  lime on
                0   1  alarm open     = red/lime flash
                0   0  alarm reset    = lime alternate
                 */

                // convert lower nibble to 4 char binary string
                string status = MVHelper.Hex2Bin(currentStatus);

                // Set relay1 UI
                string S1 = status.Substring(3, 1);

                // Set relay2 UI
                string S2 = status.Substring(2, 1);

                // check if first update from a meter?
                if (RelaysStatus[meterId] == "")
                {
                    // An empty stored state means no relay data has arrived for this meter since
                    // layout.
                    firstUpdate = true;
                }
                else
                {
                    firstUpdate = false;
                }

                // handle the fail safe deal here if necessary--watch for 1(on) and 0(off) is returned as S1 & S2 for fail safe
                if (String.Equals(configArray[meterId].Relay1FailSafe, "True", StringComparison.CurrentCultureIgnoreCase) && CommStarted)
                {
                    // Fail-safe flips the last bit while communication runs: "0101" becomes
                    // "0100", so S1 goes from "1" to "0".
                    status = status.Substring(0, status.Length - 1) + Math.Abs(Convert.ToInt32(status.Substring(status.Length - 1, 1)) - 1);
                    S1 = status.Substring(3, 1);
                }

                // only update the indicator if it has changed...even when showing alerts for the first time
                if (!String.IsNullOrEmpty(RelaysStatus[meterId]) && !error)
                {
                    // Compares with bit 0 of the stored state, e.g. stored "0001" and a new S1 of
                    // "0" repaints relay 1.
                    if (S1 != RelaysStatus[meterId].Substring(3, 1))
                    {
                        updateStatus = true;
                    }
                    else
                    {
                        updateStatus = false;
                    }
                }
                else if (String.IsNullOrEmpty(RelaysStatus[meterId]) && !error)
                {
                    // With no stored state and no error the first reading paints the button, and
                    // firstUpdate keeps the alert from popping up.
                    updateStatus = true;
                }

                if (updateStatus)
                {
                    // S1 is the bit after any fail-safe inversion above; "1" is shown as relay
                    // off (lime).
                    S1 = SetRelay1Status(meterId, S1, S1 == "1", firstUpdate);
                }

                // handle the fail safe deal here if necessary
                if (String.Equals(configArray[meterId].Relay2FailSafe, "True", StringComparison.CurrentCultureIgnoreCase) && CommStarted)
                {
                    // Relay 2's fail-safe flips the third character: "0101" becomes "0111".
                    status = status.Substring(0, 2) + Math.Abs(Convert.ToInt32(status.Substring(2, 1)) - 1) + status.Substring(3, 1);
                    S2 = status.Substring(2, 1);
                }

                // only update the indicator if it has changed
                if (!String.IsNullOrEmpty(RelaysStatus[meterId]) && CommStarted && !error)
                {
                    // Unlike relay 1, this comparison also needs communication to be running; when
                    // it is stopped and a state is stored, updateStatus keeps the value relay 1's
                    // check left.
                    if (S2 != RelaysStatus[meterId].Substring(2, 1))
                    {
                        updateStatus = true;
                    }
                    else
                    {
                        updateStatus = false;
                    }
                }
                else if (String.IsNullOrEmpty(RelaysStatus[meterId]) && !error)
                {
                    updateStatus = true;
                }

                // perform transition if transition state identified
                if (updateStatus)
                {
                    // RelaysStatus is written right after this, e.g. S2 "0" and S1 "1" give
                    // "0001".
                    S2 = SetRelay2Status(meterId, S2, S2 == "1", firstUpdate);
                }

                // save last relay state
                RelaysStatus[meterId] = "00" + S2 + S1;
            }
            catch (Exception err)
            {
                // log it.
                MVLogWriter.LogEvent("Exception caught in UpdateRelays: " + err.Message, true);
            }

            return passed;
        }

        /// <summary>
        /// UpdateMeterDisplay
        /// </summary>
        /// <param name="meterId"></param>
        /// <param name="msg"></param>
        private void UpdateMeterDisplay(int meterId, string msg)
        {
            // clear global state for the current message
            ErrorCount = 0;

            // log message
            if (msg != "Err")
            {
                // Empty replies and "EOF" are logged for enabled meters and change nothing on
                // screen.
                if (msg.Length == 0 || msg == "EOF")
                {
                    if (meterList[meterId].IsEnabled)
                    {
                        MVLogWriter.LogEvent("Meter " + meterId.ToString() + ": Empty or error message found.", false);
                        Trace.WriteLine("Empty or error message found.");
                    }
                    return;
                }

                // sign and value portion of the message
                string sign = msg.Substring(1, 8);

                // look at relay information into character buffer to update relay status
                if (msg.IndexOf("+") + msg.IndexOf("-") == 2)
                {
                    // The nibble at position 2 is read only when the first positions of "+" and
                    // "-" add up to 2, -1 standing for absent: a "+" at position 3 with no "-"
                    // gives 3 + (-1) = 2. Messages of another shape skip the relay update here.
                    UpdateRelays(meterId, msg.Substring(2, 1));
                }
            }
            else
            {
                MVLogWriter.LogEvent("Error packet recieved for display update.", false);
            }

            // Formatting uses the stored configuration when there is one, else the copy in
            // configArray.
            ConfigSettings config = MVHelper.GetConfigSettings("Meter" + meterId.ToString("00"));
            if (config == null)
            {
                config = this.configArray[meterId];
            }

            // update the display on the UI thread
            this.Invoke(new EventHandler(delegate
            {
                // Invoke runs this block on the UI thread and blocks the calling thread until it
                // finishes. Updates arriving after a stop are dropped here.
                if (!this.CommStarted)
                {
                    return;
                }

                double val;

                // value portion of the message
                string displayVal = string.Empty;
                if (msg.Length != 0 && msg != "Err")
                {
                    // The value occupies positions 3 to 10, e.g. "+0012.34" from a message whose
                    // sign is at position 3, which parses to 12.34.
                    displayVal = msg.Substring(3, 8);
                }
                else if (msg.Length == 0)
                {
                    MVLogWriter.LogEvent("Empty message found.", false);
                    Trace.WriteLine("Empty message found.");
                    return;
                }

                string adjustedValue = string.Empty;

                // Invariant culture with signs, decimal point, thousands separators and exponents
                // allowed; the under, over and open codes and "Err" fail to parse and are handled
                // in the else branch.
                NumberStyles style = NumberStyles.AllowLeadingWhite |
                                               NumberStyles.AllowTrailingWhite |
                                               NumberStyles.AllowLeadingSign |
                                               NumberStyles.AllowTrailingSign |
                                               NumberStyles.AllowDecimalPoint |
                                               NumberStyles.AllowThousands |
                                               NumberStyles.AllowExponent;

                if (Double.TryParse(displayVal, style, CultureInfo.InvariantCulture, out val))
                {
                    // Analog inputs are formatted by sign and decimal setting, after which the
                    // relay bits are stored and the method returns.
                    if (config.InputType == "4 to 20 mA" || config.InputType == "0 to 10 V")
                    {
                        if (displayVal.IndexOf("+") > -1)
                        {
                            if (displayVal.IndexOf(".") > -1)
                            {
                                // Under 100 the decimal setting chooses the places, e.g. 12.34
                                // with "dd.dd" gives "12.34" and with "ddd.d" "12.3"; a setting
                                // outside the four cases leaves the text empty. At 100 or more one
                                // place is kept, e.g. 123.456 gives "123.5". Width 4 only pads
                                // short results on the left.
                                if (val < 100)
                                {
                                    switch (config.DecimalPoint)
                                    {
                                        case "ddd.d": adjustedValue = String.Format("{0,4:0.0}", val); break;
                                        case "dd.dd": adjustedValue = String.Format("{0,4:0.00}", val); break;
                                        case "d.ddd": adjustedValue = String.Format("{0,4:0.000}", val); break;
                                        case "dddd": adjustedValue = String.Format("{0,4:0.#}", val); break;
                                    }
                                }
                                else
                                {
                                    // show 1 place since PD765 can't show the other three places
                                    adjustedValue = String.Format("{0,4:0.0}", val);
                                }
                            }
                            else
                            {
                                // Without a decimal point the value shows as a whole number with
                                // at most one place, e.g. 42 gives "  42".
                                adjustedValue = String.Format("{0,4:0.#}", val);
                            }

                            // Update Meter Display
                            UpdateDisplay(adjustedValue, meterId);
                        }
                        else if (displayVal.IndexOf("-") > -1)
                        {
                            if (displayVal.IndexOf(".") > -1)
                            {
                                // Mirrors the positive case: above -100 the decimal setting
                                // applies, e.g. -12.34 with "dd.dd" gives "-12.34"; at -100 or
                                // below one place is kept, e.g. -150.27 gives "-150.3".
                                if (val > -100)
                                {
                                    switch (config.DecimalPoint)
                                    {
                                        case "ddd.d": adjustedValue = String.Format("{0,4:0.0}", val); break;
                                        case "dd.dd": adjustedValue = String.Format("{0,4:0.00}", val); break;
                                        case "d.ddd": adjustedValue = String.Format("{0,4:0.000}", val); break;
                                        case "dddd": adjustedValue = String.Format("{0,4:0.#}", val); break;
                                    }
                                }
                                else
                                {
                                    // show 1 place since PD765 can't show the other three places
                                    adjustedValue = String.Format("{0,4:0.0}", val);
                                }
                            }
                            else
                            {
                                adjustedValue = String.Format("{0,4:0.#}", val);
                            }

                            // Update Meter Display
                            UpdateDisplay(adjustedValue, meterId);
                        }
                        else
                        {
                            // Value text with neither sign: here values above 100 use the decimal
                            // setting and others keep one place.
                            if (config.InputType == "4 to 20 mA" || config.InputType == "0 to 10 V")
                            {
                                if (displayVal.IndexOf(".") > -1)
                                {
                                    if (val > 100)
                                    {
                                        switch (config.DecimalPoint)
                                        {
                                            case "ddd.d": adjustedValue = String.Format("{0,4:0.0}", val); break;
                                            case "dd.dd": adjustedValue = String.Format("{0,4:0.00}", val); break;
                                            case "d.ddd": adjustedValue = String.Format("{0,4:0.000}", val); break;
                                            case "dddd": adjustedValue = String.Format("{0,4:0.#}", val); break;
                                        }
                                    }
                                    else
                                    {
                                        adjustedValue = String.Format("{0,4:0.0}", val);
                                    }
                                }
                                else
                                {
                                    adjustedValue = String.Format("{0,4:0.#}", val);
                                }
                            }
                            else if (config.InputType == "Thermocouple" && config.TemperatureSensor == "Type T (0.1°)")
                            {
                                adjustedValue = String.Format("{0,4:0.0}", val);
                            }
                            else if (config.InputType == "Thermocouple" || config.InputType == "RTD")
                            {
                                adjustedValue = String.Format("{0,4:0.#}", val);
                            }

                            // Update Meter Display
                            UpdateDisplay(adjustedValue, meterId);
                        }

                        // store the relay status
                        String bin = MVHelper.Hex2Bin(msg.Substring(2, 1));
                        // Relay bits come from position 2 of the message; bit 0 goes to
                        // Relay1Status and bit 1 to Relay2Status, e.g. "5" gives "0101", relay 1
                        // "1" (off) and relay 2 "0" (on), which the log rows print as OFF and ON.
                        if (bin.Length == 4)
                        {
                            meterList[meterId].Relay1Status = bin.Substring(3, 1);
                            meterList[meterId].Relay2Status = bin.Substring(2, 1);
                        }
                        else
                        {
                            // Binary text of another length is logged and both relay statuses stay
                            // as they were.
                            MVLogWriter.LogEvent("Relay status appears invalid: " + bin, false);
                        }
                        return;
                    }
                    else
                    {
                        // Type T thermocouples show one place, e.g. 23.46 gives "23.5"; other
                        // thermocouples and RTDs show whole values with at most one place, e.g.
                        // 72.0 gives "  72". Any other input type leaves the display as it was.
                        if (config.InputType == "Thermocouple" && config.TemperatureSensor == "Type T (0.1°)")
                        {
                            adjustedValue = String.Format("{0,4:0.0}", val);
                            UpdateDisplay(adjustedValue, meterId);
                            return;
                        }
                        else if (config.InputType == "Thermocouple" || config.InputType == "RTD")
                        {
                            adjustedValue = String.Format("{0,4:0.#}", val);
                            UpdateDisplay(adjustedValue, meterId);
                            return;
                        }
                    }
                }
                else
                {
                    // Text that did not parse lands here; "Err" itself comes this way, since its
                    // value text is left empty.
                    switch (msg)
                    {
                        // Dashes mean no reading; relays are treated as an error with nibble "F",
                        // which saves both bits as off without repainting.
                        case "----":
                        {
                            // turn off relays for communications error
                            UpdateRelays(meterId, "F", true);
                            return;
                        }
                        case "Err":
                        {
                            // flashTimer_Tick blinks this text once the meter is flagged not
                            // alive.
                            UpdateDisplay("Err", meterId);
                            return;
                        }
                    }

                    // handle under range, over range and open input values
                    if (displayVal.Substring(0, 1) == "U")
                    {
                        // A first character of "U", "O" or "P" in the value text shows "under",
                        // "over" or "open"; afterwards the relay state is saved as an error with
                        // nibble "0", without repainting.
                        UpdateDisplay("under", meterId);
                        ErrorCount = 0;
                    }
                    else if (displayVal.Substring(0, 1) == "O")
                    {
                        UpdateDisplay("over", meterId);
                        ErrorCount = 0;
                    }
                    else if (displayVal.Substring(0, 1) == "P")
                    {
                        UpdateDisplay("open", meterId);
                        ErrorCount = 0;
                    }

                    // turn off relays for communications error
                    UpdateRelays(meterId, "0", true);

                    if (ErrorCount > 2)
                    {
                        UpdateDisplay("Err", meterId);

                        string errMsg;
                        if (!String.IsNullOrEmpty(config.UISettings.Tag))
                        {
                            errMsg = config.UISettings.Tag + " at address " + meterList[meterId].Address + " communication error.";
                        }
                        else
                        {
                            errMsg = "Meter at address " + meterList[meterId].Address + " communication error.";
                        }
                        MVLogWriter.LogEvent(errMsg, false);
                        errDialog.setDisplayMessage(errMsg);
                        if (!errDialog.Visible)
                        {
                            errDialog.Show();
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// Gets the next enabled meter to poll
        /// </summary>
        /// <returns>the next enabled meter</returns>
        public PdcMeter GetNextMeter()
        {
            // Round-robin over enabled meters, starting one past Counter and wrapping: with 10
            // meters, Counter 8 and meters 0, 3 and 9 enabled, it returns 9, then 0, then 3. At
            // least one meter must be enabled, as the while loop ends only on one. Consume calls
            // it under _locker.
            int counter = this.Counter;
            // increment the count by one
            if (++counter >= TotalMeters)
            {
                counter = 0;
            }

            // get the next available meter
            while (!this.meterList[counter].IsEnabled)
            {
                if (++counter >= TotalMeters)
                {
                    counter = 0;
                }
            }

            // set the new state
            this.Counter = counter;

            // return the next meter
            return this.meterList[counter];
        }

        /// <summary>
        /// Polls the next enabled meter and dispatches the received data to the display
        /// </summary>
        public void Consume()
        {
            // Each call runs one polling pass on a pool thread: pick the next meter under the
            // lock, request its reading, then drain the shared receive queue and dispatch each
            // packet, which may belong to another meter. Exceptions in the dispatch are logged by
            // the catches; one escaping them, such as from the meter selection, faults the task,
            // and the continuation logs its type.
            this.Consumer = Task.Factory.StartNew(() =>
            {
                // A pass started after Run was cleared does nothing.
                if (this.Run)
                {
                    PdcMeter m = null;

                    string adr = string.Empty;

                    // control access to this code block for multiple threads
                    int meterId = -1;
                    bool lockTaken = false;
                    try
                    {
                        // The lockTaken form lets the finally release only a lock that was really
                        // taken.
                        Monitor.Enter(_locker, ref lockTaken);
                        // get the next meter
                        m = GetNextMeter();

                        // set the meter address
                        adr = m.Address;
                        meterId = m.MeterId;

                        // Record in a holding var for error use by handler below
                        this.AcquiringMeter = m;
                    }
                    finally
                    {
                        // make sure the lock is always released
                        if (lockTaken)
                        {
                            Monitor.Exit(_locker);
                        }
                    }

                    // started sending relay request buffer
                    DateTime start = DateTime.UtcNow;
                    // The request goes out over meterList[0]'s link whichever meter is addressed,
                    // and the poll time is measured from here.
                    try
                    {
                        // write to the PDC device
                        this.meterList[0].PdcComm.GetMeterReading(adr);                                                
                        
                        // the receive queue shares meter data collected from the line with the user interface
                        var receiveQueue = meterList[0].PdcComm.GetBCQueue();

                        // check in case the form was closed
                        if (this.IsDisposed)
                        {
                            // Ends the pass quietly if the form was closed while the request was
                            // on the line.
                            return;
                        }

                        // consume the queue data to update the UI
                        string reply = string.Empty;
                        PdcRxPacket packet;
                        // TryTake can fail if the queue empties in between, and the loop then
                        // checks the count again.
                        while (receiveQueue.Count > 0)
                        {
                            if (receiveQueue.TryTake(out packet))
                            {
                                // this is the *only* place where data is handled from the serial line
                                if (packet != null && packet.DataReceived != null && packet.DataReceived != "")
                                {
                                    // Only packets with text reach this branch; empty ones go to
                                    // the "EOF" branch below.
                                    reply = packet.DataReceived;

                                    // since data is not tagged with a meter id we need look up the meter id
                                    string packetMeterId = IdFromAddress(packet.address);

                                    // An address no enabled meter uses ends the whole pass,
                                    // leaving any remaining packets in the queue for the next
                                    // pass.
                                    if (string.IsNullOrEmpty(packetMeterId))
                                    {
                                        this.MVLogWriter.LogEvent("Meter with address " + packet.address + " is no longer valid. Discarding data packet.", false);
                                        return;
                                    }

                                    UpdateStatusStripAddress(packet.address);
                                    // The flags and counts below belong to the meter that replied,
                                    // which need not be the one just polled.
                                    meterId = Convert.ToInt32(packetMeterId);

                                    // run through the packet list, dispatch to UI
                                    if (reply == "Err")
                                    {
                                        // Handle meter time out
                                        if (!hasCommErr[meterId] & ++commErrCount[meterId] > 2)
                                        {
                                            // assume something is wrong when polling, update display to flash
                                            this.meterList[meterId].IsAlive = false;
                                            // Reached on an "Err" reply when no dialog is pending
                                            // for the meter and this is its third error or later;
                                            // the single & makes the count rise even while the
                                            // flag is set. With the flag clear, replies 1 and 2
                                            // only count, and reply 3 marks the meter not alive,
                                            // shows "Err" and asks for the dialog.
                                            UpdateMeterDisplay(meterId, "Err");

                                            ConfigSettings config = MVHelper.GetConfigSettings("Meter" + meterId.ToString("00"));
                                            if (config == null)
                                            {
                                                config = configArray[meterId];
                                            }

                                            // A tagless meter is named by id, e.g. "Meter #07".
                                            var label = string.IsNullOrEmpty(config.UISettings.Tag) ? "Meter #" + packetMeterId : config.UISettings.Tag;
                                            string errMsg = string.Format("{0} at address {1} communication error.", label, packet.address);

                                            // manage the serial line dialog for this event
                                            MethodInvoker displayAction = delegate()
                                            {
                                                // Runs on the UI thread. The flag is set and the
                                                // count reset only when the dialog is actually
                                                // shown; while it is already visible, the count
                                                // keeps rising and the next error tries again.
                                                if (errDialog == null)
                                                {
                                                    // create a reference to the relay alert dialog
                                                    errDialog = frmErrDialog.GetInstance(this);
                                                }

                                                if (!errDialog.Visible)
                                                {
                                                    // A disposed dialog is replaced through GetInstance
                                                    // before use.
                                                    if (errDialog.IsDisposed)
                                                    {
                                                        errDialog = frmErrDialog.GetInstance(this);
                                                    }

                                                    // Show the dialog
                                                    errDialog.setDisplayMessage(errMsg);

                                                    // show the serial comm dialoog
                                                    errDialog.Show();

                                                    hasCommErr[meterId] = true;
                                                    commErrCount[meterId] = 0;
                                                }
                                            };

                                            // send the invocatoin request to the UI thread for management
                                            this.BeginInvoke(displayAction);
                                        }
                                    }
                                    else
                                    {
                                        // clear the dead meter flag!
                                        this.meterList[meterId].IsAlive = true;

                                        // A non-error reply marks the meter alive, which stops its
                                        // blinking. Replies of 45 characters or more are cut at
                                        // the first "02"; after Remove the text starts with "02",
                                        // so the 38 characters from position 3 are converted by
                                        // Hex2DecString and displayed. A reply without "02" throws
                                        // inside Remove and is logged by the catch, ending the
                                        // pass.
                                        if (reply.Length >= 45)
                                        {
                                            reply = reply.Remove(0, reply.IndexOf("02"));
                                            reply = reply.Substring(reply.IndexOf("02") + 3, 38);

                                            UpdateMeterDisplay(meterId, MVHelper.Hex2DecString(reply));

                                            // allow for the possibility of reconnetion
                                            hasCommErr[meterId] = false;
                                        }
                                        else
                                        {
                                            // Shorter replies show "Err" without touching the
                                            // error flag or counter.
                                            UpdateMeterDisplay(meterId, "Err");
                                        }
                                    }
                                }
                                else
                                {
                                    // prevent enabled and disabled packets from disrupting noraml polling
                                    string packetMeterId = IdFromAddress(packet.address);
                                    // Empty packets are matched to a meter the same way and
                                    // reported as "EOF", which UpdateMeterDisplay only logs.
                                    if (string.IsNullOrEmpty(packetMeterId))
                                    {
                                        this.MVLogWriter.LogEvent("Meter with Id " + packetMeterId + " is no longer valid. Discarding data packet.", false);
                                        return;
                                    }

                                    // always update the display when an error condition is found
                                    UpdateMeterDisplay(Convert.ToInt32(packetMeterId), "EOF");
                                   
                                    this.MVLogWriter.LogEvent("EOF returned from meter#" + packetMeterId, false);
                                }
                            }
                            // track the elspased task time
                            DateTime end = DateTime.UtcNow;
                            // Updated after each drained packet, so elapsedMS covers the request
                            // and every packet handled so far; a pass that finds the queue empty
                            // leaves it unchanged.
                            this.elapsedMS = (end - start).TotalMilliseconds;
                        }
                    }
                    catch (FormatException fex)
                    {
                        // Format errors, such as converting a non-numeric id, are logged apart
                        // from other exceptions.
                        this.MVLogWriter.LogEvent("Consume() FormatException: " + fex.ToString() + " meter was probably disabled and removed from the pool...", false);
                    }
                    catch (Exception ex)
                    {
                        this.MVLogWriter.LogEvent("Consume() Exception: " + ex.ToString(), false);
                    }
                }
            }).ContinueWith(t => this.MVLogWriter.LogEvent("Task completion: " + t.Exception.InnerException.GetType().Name, false), TaskContinuationOptions.OnlyOnFaulted);
        }

        #region LoggingTimerElapsed
        /// <summary>
        /// Shows the frame at logImageOffset, then advances; after frame 3 the offset becomes 4 and
        /// is reset, so frames cycle 0, 1, 2, 3 and the stopped icon in slot 4 is not used here.
        /// </summary>
        private void logAnimationTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // update the control animation
            tsStatusLogging.Image = logImages[logImageOffset++].ToBitmap();
            tsStatusLogging.Text = "Logging started.";
            if (logImageOffset > 3)
            {
                logImageOffset = 0;
            }
        }

        private void uiUpdateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // update the toolstrip
            UpdateToolstripItems();
        }

        #endregion

        #region ButtonActions

        /// <summary>
        /// Saves the meter configuration and the application settings
        /// </summary>
        /// <param name="meterId"></param>
        private void SaveMeterSettings(Int32 meterId, Boolean promptUser = true)
        {
            // Only Yes proceeds; No and Cancel leave everything unsaved.
            if (promptUser)
            {
                DialogResult dlgR = MessageBox.Show("Saving MeterView settintgs -- Continue?", "MeterView 3",
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (dlgR == DialogResult.No || dlgR == DialogResult.Cancel)
                {
                    return;
                }
            }
            // Writes this meter's configArray entry to the store, then saves all application
            // settings, including ActiveMeters, ShowRelayAlerts and LogTimerInterval. Errors are
            // logged with the inner exception when there is one.
            try
            {
                // store this meter's own configuration, which every change updates
                MVHelper.UpdateConfig("Meter" + meterId.ToString("00"), configArray[meterId]);

                // save the current window positions, they are automatically
                // read at the next startup
                Properties.Settings.Default.Save();
            }
            catch (Exception ex)
            {
                MVLogWriter.LogEvent("Exception caught in SaveMeterSettings: " + (ex.InnerException ?? ex).ToString(), false);
            }
        }

        private void saveSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Saves the selected meter's configuration only.
            SaveMeterSettings(GetCurrentMeterId(), true);
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Application.Exit raises FormClosing, where the user confirms and the settings are
            // saved.
            Application.Exit();
        }

        /// <summary>
        /// Clearing Run lets a pass already running finish while the next one does nothing.
        /// Flashing stays on, so readings marked "Err" keep blinking. Called from the menu, Ctrl+P,
        /// StopComm, closing, and EnableMeter when the last meter goes off.
        /// </summary>
        public void stopToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // stop the consumer loop
            Run = false;

            // flash questionable display information
            this.flashTimer.Enabled = true;

            // when communications are stopped we disable button for logging
            btnStartLog.Enabled = false;
            btnPauseLog.Text = "&Pause";
            // Both buffers are flushed before the port is closed.
            this.meterList[0].PdcComm.FlushOutputBuffer();
            this.meterList[0].PdcComm.FlushInputBuffer();

            if (this.meterList[0].PdcComm.IsOpen())
            {
                this.meterList[0].PdcComm.Close();
            }

            // update the menu items
            stopToolStripMenuItem.Enabled = false;
            startToolStripMenuItem.Enabled = true;
            this.Text = "MeterView 3.3 - Communication Stopped";
            // set all displays to show default dashes
            for (int i = 0; i < this.TotalMeters; i++)
            {
                if (this.meterList[i].IsEnabled)
                {
                    // Disabled meters keep their blank display.
                    this.lblDisplay[i].Text = "----";
                }
            }

            btnPauseLog.Text = "&Pause";

            this.Refresh();

            frmConfig.EnableReadWriteButtons(false);

            // Cleared after the screen is refreshed; display updates queued by the polling task
            // check it and are dropped once it is false.
            CommStarted = false;

            // Waits for the last relay update started with BeginInvoke to complete.
            if (this.AsyncResult != null)
            {
                this.EndInvoke(AsyncResult);
            }

            MVLogWriter.LogEvent("Stopped serial communication.", false);
        }

        /// <summary>
        /// Finds the first enabled meter, refreshes tags and units from stored settings, resets
        /// error flags, opens the port and starts a polling pass through Consume. Errors while
        /// opening the port are logged by type.
        /// </summary>
        private void startToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                //enable the UI changes
                stopToolStripMenuItem.Enabled = true;
                startToolStripMenuItem.Enabled = false;

                // The loop leaves CurrentMeter on the first enabled meter; with none enabled it is
                // left as it was and the check below returns.
                int i = 0;

                //find first enabled meter
                for (; i < TotalMeters; i++)
                {
                    if (meterList[i].IsEnabled)
                    {
                        CurrentMeter = i;
                        break;
                    }
                }

                // don't enable if no device is selected
                if (!this.meterList[this.CurrentMeter].IsEnabled)
                {
                    return;
                }
                else
                {
                    //enable the button for start logging
                    this.btnStartLog.Enabled = true;


                    // Tags and units read here are what the HTML log writes per row; error flags
                    // and counters are reset for every meter, enabled or not.
                    for (i = 0; i < TotalMeters; i++)
                    {
                        if (this.meterList[i].IsEnabled)
                        {
                            // get the tag and units from the last saved settings
                            ConfigSettings cfg = MVHelper.GetConfigSettings("Meter" + i.ToString("00"));
                            this.meterList[i].Tag = cfg.UISettings.Tag;

                            this.meterList[i].EngUnits = cfg.UISettings.DisplayUnits;
                        }

                        // clear the hasCommErr flag;
                        hasCommErr[i] = false;
                        commErrCount[i] = 0;
                    }

                    // disable the read/write buttons to prevent errors
                    frmConfig.EnableReadWriteButtons(false);

                    // stop the keep alive timer
                    meterList[0].PdcComm.SetKeepAliveTimerState(false);

                    // Before opening, the config form's read/write buttons are disabled and the
                    // keep-alive timer is stopped; the port is then opened through the first
                    // enabled meter's link.
                    for (i = 0; i < TotalMeters; i++)
                    {
                        if (meterList[i].IsEnabled)
                        {
                            meterList[i].PdcComm.Open();
                            break;
                        }
                    }

                    bool found = false;

                    // start polling at the first enabled meter
                    for (i = 0; i < TotalMeters; i++)
                    {
                        if (meterList[i].IsEnabled)
                        {
                            found = true;
                            // Counter starts on the first enabled meter, and GetNextMeter advances
                            // before polling, so with meters 2 and 5 enabled the first poll goes
                            // to 5, then 2.
                            this.Counter = meterList[i].MeterId;
                            break;
                        }
                    }

                    // no meters were enabled...warn user
                    if (!found)
                    {
                        MessageBox.Show("At least one meter must be enabled to start communication. Please enable a meter and retry.", "MeterView 3", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }

                    // indicate serial comm setup
                    CommStarted = true;

                    // CommStarted was set just before, ahead of Run and the first pass, so
                    // UpdateMeterDisplay accepts that pass's replies.
                    this.Text = "MeterView 3.3 - Communication Started";
                    MVLogWriter.LogEvent("Start serial communication.", false);

                    // allow the consumer to run
                    Run = true;

                    // flash the display for questionable data
                    flashTimer.Enabled = true;

                    // Each call of Consume runs a single pass.
                    Consume();
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                MVLogWriter.LogEvent("UnauthorizedAccessException caught in start: " + ex.Message, false);
            }
            catch (ArgumentException ex)
            {
                MVLogWriter.LogEvent("ArgumentException caught in start: " + ex.Message, false);
            }
            catch (System.IO.IOException ex)
            {
                MVLogWriter.LogEvent("IOException caught in start: " + ex.Message, false);
            }
            catch (Exception ex)
            {
                MVLogWriter.LogEvent("Exception caught in start: " + ex.Message, false);
            }
        }

        private void aboutMeterView4ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frmAbout about = new frmAbout();
            about.ShowDialog();
        }

        /// <summary>
        /// Toggles the enabled state of the meter the context menu was opened on
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void enabledToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The meter comes from the control the context menu was opened on; an unset owner
            // leaves the name empty, Substring then throws and the catch logs it.
            ToolStripItem item = sender as ToolStripItem;
            string groupBoxName = "";

            try
            {
                if (item != null)
                {
                    ContextMenuStrip owner = item.Owner as ContextMenuStrip;
                    if (owner != null)
                    {
                        // The index comes from the last two characters of the group box Name,
                        // "groupboxNN", which a customized tag leaves as it is.
                        groupBoxName = owner.SourceControl.Name;
                    }
                }

                // extract meter from the tag
                groupBoxName = "groupBox" + groupBoxName.Substring((groupBoxName.Length) - 2, 2);

                // toggle the enabled state of this meter
                enabledToolStripMenuItem.Checked = !enabledToolStripMenuItem.Checked;
                // The name is rebuilt as "groupBox" plus the two digits; EnableMeter reads only
                // positions 8 and 9, so the case does not matter. The menu check is flipped first
                // and its new state passed as enable.
                EnableMeter(groupBoxName, enabledToolStripMenuItem.Checked);
            }
            catch (Exception err)
            {
                MVLogWriter.LogEvent("Exception caught in enabledToolStripMenuItem_Click: " + err.Message, false);
            }
        }

        private void changeAddressToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Modal; the address dialog gets this form.
            frmAddress frm = new frmAddress(this);
            frm.ShowDialog();
        }

        private void configureToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // A new modal configuration form, separate from the frmConfig instance.
            frmMeterConfig frm = new frmMeterConfig(this);
            frm.ShowDialog();
        }

        private void customizeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frmCustomize frm = new frmCustomize(this);
            frm.ShowDialog();
        }

        private void showRelayAlertsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The toggle is saved right away; frmSingle_Load switches alerts on again at the next
            // start.
            this.showRelayAlertsToolStripMenuItem.Checked = !this.showRelayAlertsToolStripMenuItem.Checked;
            Properties.Settings.Default.ShowRelayAlerts = showRelayAlertsToolStripMenuItem.Checked;
            Properties.Settings.Default.Save();

            // log it
            MVLogWriter.LogEvent("Show alerts status changed.", false);
        }

        private void registerMeterViewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Process.Start opens the address with its associated program; a failure shows the
                // company name and page in a message.
                Process.Start(Properties.Settings.Default.CompanyWebPage);
            }
            catch (Exception)
            {
                var msg = "Exception caught while attempting to access the " + Properties.Settings.Default.CompanyName +
                    " " + Properties.Settings.Default.CompanyWebPage;
                MessageBox.Show(msg, Properties.Settings.Default.CompanyProgramName, MessageBoxButtons.OKCancel);
            }
        }

        /// <summary>
        /// Acknowledges relay 1 of the meter whose button was clicked (its Tag is the meter index);
        /// the meter is selected first, since QueryMeter addresses the selected meter.
        /// </summary>
        private void btnRelay1_Click(object sender, EventArgs e)
        {
            int idx = Convert.ToInt32(((Control)sender).Tag);
            CurrentMeter = idx;
            meterList[idx].PdcComm.Relay1Acknowledge(idx);
        }

        private void btnRelay2_Click(object sender, EventArgs e)
        {
            // The button's Tag holds its meter index, set during layout.
            int idx = Convert.ToInt32(((Control)sender).Tag);
            CurrentMeter = idx;
            meterList[idx].PdcComm.Relay2Acknowledge(idx);
        }

        private void noRelaysToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // get the related meter from the event args
            int idx = -1;
            // A RelaySwitchEventArgs of exactly that type supplies the meter index; other event
            // args, or a failing lookup, fall back to the selected meter.
            RelaySwitchEventArgs relayArgs = new RelaySwitchEventArgs();
            try
            {
                if (relayArgs.GetType() == e.GetType())
                {
                    relayArgs = (RelaySwitchEventArgs)e;
                }
                else
                {
                    relayArgs.meterIndex = meterList[this.CurrentMeter].MeterId;
                }
            }
            catch
            {
                relayArgs.meterIndex = meterList[this.CurrentMeter].MeterId;
            }
            // find the display labels of the current meter
            Control[] lblDispl = this.Controls.Find("lblDisplay" + meterList[this.CurrentMeter].MeterId.ToString("00"), true);
            // The labels moved below are those of the selected meter, found by name; the buttons
            // and the saved setting use idx.
            Label displayLabel = (Label)lblDispl[0];

            Control[] lblEngUnit = this.Controls.Find("lblEngUnits" + meterList[this.CurrentMeter].MeterId.ToString("00"), true);
            Label engUnitsLabel = (Label)lblEngUnit[0];

            // A meterIndex of -1 also falls back to the selected meter.
            if (relayArgs.meterIndex == -1)
            {
                idx = meterList[this.CurrentMeter].MeterId;
            }
            else
            {
                idx = relayArgs.meterIndex;
            }

            // hide the control labels
            btnRelay1[idx].Visible = false;
            btnRelay2[idx].Visible = false;

            // set up or left/right menuitem checked states
            this.noRelaysToolStripMenuItem.Checked = true;
            this.relaysToolStripMenuItem.Checked = false;

            // return to the original display position(s)
            if (this.TotalMeters > 1)
            {
                // With several meters the labels go back to their recorded home; with one, both
                // move down 20 pixels from where they are.
                displayLabel.Location = this.DisplayHome[idx];
                engUnitsLabel.Location = this.EngUnitsHome[idx];
            }
            else
            {
                displayLabel.Location = new Point(this.lblDisplay[0].Location.X, this.lblDisplay[0].Location.Y + 20);
                engUnitsLabel.Location = new Point(this.lblEngUnits[idx].Location.X, this.lblEngUnits[idx].Location.Y + 20);
            }

            // save state to key value store
            configArray[idx].UISettings.RelayMode = false.ToString();
            // Relay mode "False" is stored for the meter so UpdateMeterUI and UpdateRelays see it.
            MVHelper.UpdateConfig("Meter" + idx.ToString("00"), configArray[idx]);
        }

        private void relaysToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // get the related meter from the event args
            int idx = -1;
            // Mirrors noRelaysToolStripMenuItem_Click, moving the labels up instead and storing
            // relay mode "True".
            RelaySwitchEventArgs relayArgs = new RelaySwitchEventArgs();
            try
            {
                if (relayArgs.GetType() == e.GetType())
                {
                    relayArgs = (RelaySwitchEventArgs)e;
                }
                else
                {
                    relayArgs.meterIndex = meterList[this.CurrentMeter].MeterId;
                }
            }
            catch (Exception)
            {
                relayArgs.meterIndex = meterList[this.CurrentMeter].MeterId;
            }
            // find the display labels of the current meter
            Control[] lblDispl = this.Controls.Find("lblDisplay" + meterList[this.CurrentMeter].MeterId.ToString("00"), true);
            Label displayLabel = (Label)lblDispl[0];

            Control[] lblEngUnit = this.Controls.Find("lblEngUnits" + meterList[this.CurrentMeter].MeterId.ToString("00"), true);
            Label engUnitsLabel = (Label)lblEngUnit[0];

            if (relayArgs.meterIndex == -1)
            {
                idx = meterList[this.CurrentMeter].MeterId;
            }
            else
            {
                idx = relayArgs.meterIndex;
            }

            // move display lables to appropriate state postion
            if (this.TotalMeters > 1)
            {
                Point p = displayLabel.Location;
                // Labels move up 10 only while still at home height, so a second click does not
                // move them further; the single-meter layout moves them 20 per click.
                if (p.Y == this.DisplayHome[this.CurrentMeter].Y)
                {
                    displayLabel.Location = new Point(this.lblDisplay[idx].Location.X, this.lblDisplay[idx].Location.Y - 10);
                    engUnitsLabel.Location = new Point(this.lblEngUnits[idx].Location.X, this.lblEngUnits[idx].Location.Y - 10);
                }
            }
            else
            {
                displayLabel.Location = new Point(this.lblDisplay[0].Location.X, this.lblDisplay[0].Location.Y - 20);
                engUnitsLabel.Location = new Point(this.lblEngUnits[idx].Location.X, this.lblEngUnits[idx].Location.Y - 20);
            }


            // show the control labels
            btnRelay1[idx].Visible = true;
            btnRelay2[idx].Visible = true;

            // set up or left/right menuitem checked states
            this.relaysToolStripMenuItem.Checked = true;
            this.noRelaysToolStripMenuItem.Checked = false;

            // save state to key value store
            configArray[idx].UISettings.RelayMode = true.ToString();
            MVHelper.UpdateConfig("Meter" + idx.ToString("00"), configArray[idx]);
        }

        /// <summary>
        /// Recomputes the logging period from the two boxes, e.g. "5" with "minutes" gives 300000
        /// ms. "Manual" keeps the previous period and changes only the second button's caption. The
        /// period goes into the settings object, which the next Save writes.
        /// </summary>
        private void cbInterval_SelectedIndexChanged(object sender, EventArgs e)
        {
            // wait until the units are selected
            if (cbIntervalUnits.SelectedItem == null)
            {
                // During frmSingle_Load no unit is selected yet when "2" is chosen, so this
                // returns.
                return;
            }

            string units = (string)this.cbIntervalUnits.SelectedItem;

            if (this.cbInterval.SelectedItem.ToString() != "Manual")
            {
                if (units == "seconds")
                {
                    this.LogTimerInterval = Convert.ToInt32(this.cbInterval.SelectedItem) * 1000;
                }
                else if (units == "minutes")
                {
                    this.LogTimerInterval = Convert.ToInt32(this.cbInterval.SelectedItem) * 60000;
                }
                else if (units == "hours")
                {
                    this.LogTimerInterval = Convert.ToInt32(this.cbInterval.SelectedItem) * 3600000;
                }

                // restore the button caption from manual mode
                this.btnPauseLog.Text = "&Pause";
            }
            else
            {
                // manual logging mode
                this.btnPauseLog.Text = "Log";
            }

            // set the logging timer interval to the number of milliseconds
            this.loggingTimer.Interval = this.LogTimerInterval;

            Properties.Settings.Default.LogTimerInterval = this.LogTimerInterval.ToString();
        }

        /// <summary>
        /// The same calculation when the unit changes, skipped while the interval is "Manual".
        /// </summary>
        private void cbIntervalUnits_SelectedIndexChanged(object sender, EventArgs e)
        {
            // a manual interval has no timer to set
            if (this.cbInterval.SelectedItem.ToString() == "Manual")
            {
                return;
            }

            // get the selected units from the control
            string units = (string)this.cbIntervalUnits.SelectedItem;

            if (units == "seconds")
            {
                this.LogTimerInterval = Convert.ToInt32(this.cbInterval.SelectedItem) * 1000;
            }
            else if (units == "minutes")
            {
                this.LogTimerInterval = Convert.ToInt32(this.cbInterval.SelectedItem) * 60000;
            }
            else if (units == "hours")
            {
                this.LogTimerInterval = Convert.ToInt32(this.cbInterval.SelectedItem) * 3600000;
            }

            // set the logging timer interval to the number of milliseconds
            this.loggingTimer.Interval = this.LogTimerInterval;

            Properties.Settings.Default.LogTimerInterval = this.LogTimerInterval.ToString();
        }

        /// <summary>
        /// Stops the serial communication
        /// </summary>
        public void StopComm()
        {
            // Cleared before the Stop handler runs, so display updates still queued are dropped.
            CommStarted = false;

            // stop the communication thread
            stopToolStripMenuItem_Click(new Object(), new EventArgs());
        }


        /// <summary>
        /// Starts the serial communication
        /// </summary>
        public void StartComm()
        {
            // set the started state for both the meter state and the UI
            CommStarted = true;

            // start the communication thread
            startToolStripMenuItem_Click(new Object(), new EventArgs());
        }

        #endregion


        private void serialSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // let's show the serial port setup form
            frmSerialSetup serialSetup = new frmSerialSetup(this);
            serialSetup.ShowDialog();
        }

        /// <summary>
        /// While logging is started or paused the menu is cancelled, but the rest still runs:
        /// CurrentMeter is set to the box under the menu and the items are set to its state.
        /// </summary>
        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            // prevent option changes while logging
            if ((this.loggingState == eLoggingState.eLoggingStarted) ||
                (loggingState == eLoggingState.eLoggingPaused))
            {
                e.Cancel = true;
            }

            // set the context menu back to enabled
            contextMenuStrip1.Enabled = true;
            // SourceControl is the group box named "groupboxNN"; its digits become CurrentMeter.
            ContextMenuStrip owner = sender as ContextMenuStrip;

            // set the status context index
            CurrentMeter = Convert.ToInt32(owner.SourceControl.Name.Substring(8, 2));

            // set to meter to known state
            if (this.meterList[this.CurrentMeter].IsEnabled)
            {
                // show the menu so the state can be changed
                enabledToolStripMenuItem.Enabled = true;
                enabledToolStripMenuItem.Checked = true;
                // enable the option change address option
                changeAddressToolStripMenuItem.Enabled = true;

                // enable relay options
                modeToolStripMenuItem.Enabled = true;

                // enable configuration option
                configureToolStripMenuItem.Enabled = true;

                // enable scaling option
                customizeToolStripMenuItem.Enabled = true;
            }
            else
            {
                // set the meter to disabled
                enabledToolStripMenuItem.Checked = false;
                // disable the option change address option
                changeAddressToolStripMenuItem.Enabled = false;

                // disable relay options
                modeToolStripMenuItem.Enabled = false;

                // disable configuration option
                configureToolStripMenuItem.Enabled = false;

                // disable scaling option
                customizeToolStripMenuItem.Enabled = false;
            }

            // The status strip then shows that meter's address.
            UpdateStatusStripAddress(this.meterList[this.CurrentMeter].Address);
        }

        /// <summary>
        /// Shows the event log form
        /// </summary>
        private void eventLogToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // show the event log
            this.formLogViewer = new frmLogViewer(this);

            // The log viewer opens modal.
            this.formLogViewer.ShowDialog();
        }

        // auto close message dialogs
        private void dialogTimer_Tick(object sender, EventArgs e)
        {
            // auto close the dialog
            this.dialogTimer.Enabled = false;
            // Turns itself off, so it fires once, and sends Escape to the active window to close
            // an open message box.
            SendKeys.SendWait("{ESC}");
        }

        // support for the data logging options
        #region LoggingSupport

        /// <summary>
        /// Creates the text log file
        /// </summary>
        /// <returns></returns>
        private bool CreateDataLogTextFile()
        {
            // Asks for a text log name, suggesting "logfile" plus month-day and the hour and
            // minute without padding: at 9:05 the suffix is "_95", at 10:30 "_1030". Returns false
            // on cancel and leaves TxtLogFileName as it was.
            DateTime dtNow = DateTime.Now;
            DateTime date = dtNow.Date;

            this.saveLogFileDialog.Filter = "Text Files (*.txt)|*.txt";
            this.saveLogFileDialog.FileName = "logfile" + date.ToString("MM-dd") + "_" + dtNow.Hour.ToString() + dtNow.Minute.ToString();
            this.saveLogFileDialog.Title = "Save MeterView log file";

            DialogResult result = this.saveLogFileDialog.ShowDialog();

            if (result == DialogResult.OK)
            {
                this.TxtLogFileName = this.saveLogFileDialog.FileName;
                return true;

            }
            // Cancel button was pressed.
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Creates the HTML log file
        /// </summary>
        /// <returns></returns>
        private bool CreateDataLogFile()
        {
            // Same for the HTML log, with "-" before the time, e.g. "-95" at 9:05.
            DateTime dtNow = DateTime.Now;
            DateTime date = dtNow.Date;

            this.saveLogFileDialog.Filter = "HTML Log Files (*.htm)|*.htm";
            this.saveLogFileDialog.FileName = "logfile" + date.ToString("MM-dd") + "-" + dtNow.Hour.ToString() + dtNow.Minute.ToString();
            this.saveLogFileDialog.Title = "Save MeterView log file";

            DialogResult result = this.saveLogFileDialog.ShowDialog();

            if (result == DialogResult.OK)
            {
                this.HtmlLogFileName = this.saveLogFileDialog.FileName;
                return true;

            }
            // Cancel button was pressed.
            else
            {
                return false;
            }
        }

        // logs a line of data to the text log file
        private void loggingTimerText_Elapsed(object s, System.Timers.ElapsedEventArgs e)
        {
            // Adds one tab-separated row: the time, then the current value of each enabled meter
            // in index order, with no header line. If the file does not exist it asks for a name
            // first. The tab sits inside the date format, which copies it as a literal.
            DateTime dtNow = DateTime.Now;
            // create the log file if needed
            if (this.TxtLogFileName == null || !File.Exists(this.TxtLogFileName))
            {
                CreateDataLogTextFile();
            }

            using (TextWriter tw = File.AppendText(this.TxtLogFileName))
            {
                tw.Write(dtNow.ToString("MM/dd/yy H:mm:ss" + "\t"));
                for (int i = 0; i < TotalMeters; i++)
                {
                    if (this.meterList[i].IsEnabled)
                    {
                        tw.Write(meterList[i].CurrentValue + "\t");
                    }
                }
                tw.WriteLine("");
            }
        }

        /// <summary>
        /// Logs data to the HTML data file, CreateDataLogFile() must be called prior to this function being called
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void loggingTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Appends one table row per enabled meter to the HTML log under _locker, so it cannot
            // interleave with the closing tags. If the file does not exist it prompts for a name,
            // and that file gets rows without the header. Failures are logged and rethrown to the
            // caller, which for a manual row is btnPauseLog_Click.
            DateTime dtNow = DateTime.Now;

            lock (_locker)
            {
                try
                {
                    // create the log file if needed
                    if (this.HtmlLogFileName == null || !File.Exists(this.HtmlLogFileName))
                    {
                        CreateDataLogFile();
                    }
                    TextWriter logFile = File.AppendText(this.HtmlLogFileName);

                    using (HtmlTextWriter html = new HtmlTextWriter(logFile))
                    {
                        WriteHtmlLogRows(html, dtNow);
                        html.Close();
                    }
                }
                catch (Exception exception)
                {
                    string error = "Exception caught in LogTimerProc: " + exception.Message;
                    MVLogWriter.LogEvent(error, true);
                    throw new ApplicationException(error);
                }
            }
        }

        /// <summary>
        /// Writes one table row per enabled meter, stamped with the given time, for both the row
        /// written when logging starts and the rows the logging timer adds.
        /// </summary>
        private void WriteHtmlLogRows(HtmlTextWriter html, DateTime dtNow)
        {
            // Rows are written only for enabled meters, with tag, value and units HTML-encoded and
            // the address written as it is. A relay status of "1" prints OFF; anything else,
            // including an unset status, prints ON.
            for (int i = 0; i < TotalMeters; i++)
            {
                // we want to log only enabled meters...
                if (this.meterList[i].IsEnabled)
                {
                    html.WriteLine("<tr><td>" + dtNow.ToString("MM/dd/yy H:mm:ss") + "</td>");
                    html.WriteLine("<td>" + HttpUtility.HtmlEncode(this.meterList[i].Tag) + "</td>");
                    html.WriteLine("<td>" + this.meterList[i].Address + "</td>");
                    html.WriteLine("<td>" + HttpUtility.HtmlEncode(this.meterList[i].CurrentValue) + "</td>");
                    html.WriteLine("<td>" + HttpUtility.HtmlEncode(this.meterList[i].EngUnits) + "</td>");
                    // relay states
                    if (this.meterList[i].Relay1Status == "1")
                    {
                        html.WriteLine("<td>OFF</td>");
                    }
                    else
                    {
                        html.WriteLine("<td>ON</td>");
                    }
                    if (this.meterList[i].Relay2Status == "1")
                    {
                        html.WriteLine("<td>OFF</td>");
                    }
                    else
                    {
                        html.WriteLine("<td>ON</td>");
                    }
                }
            }
        }

        // starts or stops logging
        private void btnStartLog_Click(object sender, EventArgs e)
        {
            // The button caption acts as the state: "&Start" begins logging and "&Stop" ends it.
            Button mStart = sender as Button;
            DateTime dtNow = DateTime.Now;
            try
            {
                if (mStart.Text == "&Start")
                {
                    // Meter options are locked while logging, and the menus below are disabled
                    // too, so meters, communication and settings cannot change under a running
                    // log.
                    this.contextMenuStrip1.Enabled = false;

                    // acquire the log filename if possible
                    if (this.DebugMode)
                    {
                        // Cancelling the save dialog stops here with a message.
                        if (!CreateDataLogTextFile())
                        {
                            MessageBox.Show("A valid log file name is required. Please try again.",
                                MeterView.Properties.Settings.Default.CompanyModelName, MessageBoxButtons.RetryCancel);
                            return;
                        }
                    }
                    else
                    {
                        if (!CreateDataLogFile())
                        {
                            MessageBox.Show("A valid log file name is required. Please try again.",
                                MeterView.Properties.Settings.Default.CompanyModelName, MessageBoxButtons.RetryCancel);
                            return;
                        }
                    }

                    // The started state makes the context menu refuse to open.
                    this.loggingState = eLoggingState.eLoggingStarted;

                    //turn on the animation...
                    this.logAnimationTimer.Enabled = true;
                    this.logAnimationTimer.Start();

                    // change the button to stop logging
                    mStart.Text = "&Stop";
                    // turn on the log button
                    if (this.cbInterval.Text == "Manual")
                    {
                        this.btnPauseLog.Enabled = true;
                        this.btnPauseLog.Text = "&Log";
                    }
                    else
                    {
                        this.btnPauseLog.Text = "&Pause";
                        this.btnPauseLog.Enabled = true;
                    }
                    // disable the interval selector
                    this.cbInterval.Enabled = false;
                    // disable the timing selector
                    this.cbIntervalUnits.Enabled = false;

                    // disable all menus
                    this.fileToolStripMenuItem.Enabled = false;
                    this.editToolStripMenuItem.Enabled = false;
                    this.viewToolStripMenuItem.Enabled = false;
                    this.commToolStripMenuItem.Enabled = false;
                    this.helpToolStripMenuItem.Enabled = false;

                    this.tsStatusLogging.Text = "Logging started";
                    this.Refresh();

                    // log a line of data right away
                    if (this.DebugMode)
                    {
                        // The first row is written at once, so the log starts with the state at
                        // the moment logging begins.
                        TextWriter textLog = File.AppendText(this.TxtLogFileName);
                        textLog.Write(dtNow.ToString("MM/dd/yy H:mm:ss" + "\t"));   // log current time
                        for (int i = 0; i < TotalMeters; i++)
                        {
                            if (this.meterList[i].IsEnabled)
                            {
                                textLog.Write(this.meterList[i].CurrentValue + "\t");
                            }
                        }
                        textLog.WriteLine("");
                        textLog.Close();
                    }
                    else
                    {
                        // write the HTML log header and the first line of data
                        TextWriter logFile = File.AppendText(this.HtmlLogFileName);

                        // Appends a document head, a summary table and the column header row, then
                        // the first data rows; the closing tags are written when logging stops. A
                        // chosen file that already exists gets this appended after its old
                        // content.
                        using (HtmlTextWriter html = new HtmlTextWriter(logFile))
                        {
                            html.WriteLine("<!DOCTYPE html><html><body>");
                            html.WriteLine("<head><title>PD765 Log File - " + dtNow.Date.ToString() + " " + dtNow.TimeOfDay.ToString() + "</title></head>");
                            html.WriteLine("<body bgcolor=#ffffff>");
                            html.WriteLine("<center><h1><b>PD765 Log File</b></h1><hr>");
                            html.WriteLine("<table border=0><tr><td width=500><b>Name:</b> " + this.HtmlLogFileName + "</td>");
                            html.WriteLine("<td width=300><b>Created:</b> " + dtNow.ToString() + "</td></tr></table>");
                            // Port and baud rate come from the selected meter's link.
                            html.WriteLine("<table border=0><tr><td width=160><b>Serial Port:</b> " + this.meterList[this.CurrentMeter].PdcComm.getPortName().Trim() + "</td>");
                            html.WriteLine("<td width=300><b>Connection speed:</b> " + this.meterList[this.CurrentMeter].PdcComm.getBaudRate() + " Baud</td>");

                            if (this.cbInterval.Text == "Manual")
                            {
                                html.WriteLine("<td width=300><b>Logging rate:</b> manual logging</td></tr></table><hr>");
                            }
                            else
                            {
                                // e.g. "1 update every 5 minutes".
                                html.WriteLine("<td width=300><b>Logging rate:</b> 1 update every " + this.cbInterval.Text + " " + this.cbIntervalUnits.Text + "</td></tr></table><hr>");
                            }
                            html.WriteLine("<table border=1><b><tr>");
                            html.WriteLine("<td><center><b>Date & Time</b></center></td>");
                            html.WriteLine("<td><center><b>Tag Number</b></center></td>");
                            html.WriteLine("<td><center><b>Address</b></center></td>");
                            html.WriteLine("<td><center><b>Display</b></center></td>");
                            html.WriteLine("<td><center><b>Units</b></center></td>");
                            html.WriteLine("<td><center><b>Relay 1</b></center></td>");
                            html.WriteLine("<td><center><b>Relay 2</b></center></td>");
                            WriteHtmlLogRows(html, dtNow);
                            html.Close();
                        }
                    }

                    // start the logging timer; a manual log writes a row at each Log press only
                    if (this.cbInterval.Text != "Manual")
                    {
                        // Manual mode does not start the timer, so rows come only from Log
                        // presses.
                        this.loggingTimer.Start();
                    }
                }
                else  // stop logging ----------------
                {
                    // The timer is stopped before the closing tags are written, and the tags are
                    // written under _locker, so a row already being written finishes first.
                    this.loggingTimer.Stop();
                    loggingState = eLoggingState.eLoggingStopped;

                    // enable the context menu
                    this.contextMenuStrip1.Enabled = true;

                    // change the button to start logging
                    mStart.Text = "&Start";
                    this.btnPauseLog.Enabled = false;

                    //turn off the animation!
                    this.logAnimationTimer.Enabled = false;
                    this.logAnimationTimer.Stop();
                    // Slot 4 holds the stopped icon.
                    this.tsStatusLogging.Image = logImages[4].ToBitmap();

                    this.cbInterval.Enabled = true;
                    this.cbIntervalUnits.Enabled = true;

                    // enable all menus
                    this.fileToolStripMenuItem.Enabled = true;
                    this.editToolStripMenuItem.Enabled = true;
                    this.viewToolStripMenuItem.Enabled = true;
                    this.commToolStripMenuItem.Enabled = true;
                    this.helpToolStripMenuItem.Enabled = true;

                    this.tsStatusLogging.Text = "Logging stopped";
                    this.Refresh();

                    if (this.DebugMode)
                    {
                        // The text log has nothing to close off; this open and close adds nothing
                        // to it.
                        TextWriter textLog = File.AppendText(this.TxtLogFileName);
                        textLog.Close();
                        // a text log has no closing tags
                        return;
                    }

                    // close the HTML document
                    bool lockTaken = false;
                    try
                    {
                        Monitor.Enter(_locker, ref lockTaken);

                        TextWriter logFile = File.AppendText(this.HtmlLogFileName);

                        using (HtmlTextWriter html = new HtmlTextWriter(logFile))
                        {
                            html.WriteLine("</table></center></table></body></html>");

                            html.Close();
                        }
                    }
                    finally
                    {
                        if (lockTaken)
                        {
                            Monitor.Exit(_locker);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                MVLogWriter.LogEvent("Exception caught in btnStartLog_Click: " + err.Message, true);
            }
        }

        /// <summary>
        /// The button caption selects the action: "&amp;Pause" stops both timers, "&amp;Log" writes
        /// one manual row, and other captions such as "Resume" restart the timers.
        /// </summary>
        private void btnPauseLog_Click(object sender, EventArgs e)
        {
            // keep track if we are on or off
            if (this.btnPauseLog.Text == "&Pause")
            {
                this.loggingTimer.Enabled = false;
                loggingTimer.Stop();
                //stop the timer for animation
                this.logAnimationTimer.Enabled = false;
                logAnimationTimer.Stop();

                this.btnPauseLog.Text = "Resume";
                this.tsStatusLogging.Text = "Logging paused";
                this.Refresh();

                // The paused state also keeps the context menu from opening.
                loggingState = eLoggingState.eLoggingPaused;
                MVLogWriter.LogEvent("Logging paused", false);
            }
            else if (this.btnPauseLog.Text == "&Log")
            {
                this.loggingTimer.Enabled = false;
                loggingTimer.Stop();
                //stop the timer for animation
                this.logAnimationTimer.Enabled = false;
                logAnimationTimer.Stop();

                InvokeFromMe invoker = new InvokeFromMe();
                invoker.RaiseMe += new ElapsedEventHandler(loggingTimer_Elapsed);
                // The manual row goes through the same handler as timed rows for the current log
                // format, called directly with no event data, which neither handler reads.
                loggingState = eLoggingState.eLoggingManual;

                //handle the insertion of the manual log event, into the log of the current mode
                if (DebugMode)
                    loggingTimerText_Elapsed(new object(), null);
                else
                    loggingTimer_Elapsed(new object(), null);

                this.Refresh();
                MVLogWriter.LogEvent("Manual log invoked.", false);
            }
                // now handle the manual logging only situation
            else if (this.cbIntervalUnits.SelectedItem.ToString() == "Manual")
            {
                this.btnPauseLog.Text = "&Log";
                this.tsStatusLogging.Text = "Manual logging.";

            }
            else
            {
                //start the logging timer...
                this.loggingTimer.Enabled = true;
                // Resuming restarts both timers and the animation.
                loggingTimer.Start();
                //start the timer for animation
                this.logAnimationTimer.Enabled = true;
                logAnimationTimer.Start();

                this.btnPauseLog.Text = "&Pause";
                this.tsStatusLogging.Text = "Logging resumed";
                this.Refresh();
                loggingState = eLoggingState.eLoggingResumed;
                MVLogWriter.LogEvent("Logging resumed.", false);
            }
        }
        #endregion

        #region TabularForms
        /// <summary>
        /// Builds the single-meter panel at a larger scale than the multi-meter boxes, with the
        /// reading label, the units label and both relay buttons in one box named "groupbox00".
        /// </summary>
        private void DrawOneMeterPage()
        {
            // set the form size
            this.Size = new Size(574, 250);

            this.groupBox[0] = new GroupBox();
            this.groupBox[0].Location = new Point(12, 25);
            this.groupBox[0].Size = new Size(280, 135);
            this.groupBox[0].Name = "groupbox00";
            this.groupBox[0].Tag = "groupbox00";
            this.groupBox[0].Click += new EventHandler(this.GroupBox_Click);
            this.groupBox[0].Text = "Meter #00";
            this.groupBox[0].Visible = true;
            this.groupBox[0].Enabled = true;
            this.groupBox[0].ContextMenuStrip = this.contextMenuStrip1;
            //===============================
            this.lblDisplay[0] = new Label();
            this.lblDisplay[0].Location = new Point(61, 49);
            this.lblDisplay[0].AutoSize = true;
            this.lblDisplay[0].Font = new System.Drawing.Font("7 Segment",
                42.0F, FontStyle.Regular);

            this.lblDisplay[0].ForeColor = System.Drawing.Color.Red;
            this.lblDisplay[0].Text = "----";
            this.lblDisplay[0].TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblDisplay[0].Name = "lblDisplay00";
            this.groupBox[0].Controls.Add(this.lblDisplay[0]);
            //==============================            
            this.lblEngUnits[0] = new Label();
            this.lblEngUnits[0].Location = new Point(202, 60);
            this.lblEngUnits[0].AutoSize = true;
            this.lblEngUnits[0].Font = new System.Drawing.Font("Microsoft Sans Serif",
                16.0F, FontStyle.Regular);

            this.lblEngUnits[0].ForeColor = System.Drawing.Color.Blue;
            this.lblEngUnits[0].Text = "";
            this.lblEngUnits[0].Name = "lblEngUnits00";
            this.lblEngUnits[0].Visible = false;
            lblEngUnits[0].BringToFront();
            this.groupBox[0].Controls.Add(this.lblEngUnits[0]);
            //=======================================
            this.btnRelay1[0] = new Button();
            this.btnRelay1[0].Location = new Point(56, 82);
            this.btnRelay1[0].Size = new Size(72, 33);
            this.btnRelay1[0].Text = "Off";
            this.btnRelay1[0].BackColor = System.Drawing.Color.Lime;
            // Tag 0 is the meter index the relay click handlers read.
            this.btnRelay1[0].Tag = 0;
            this.btnRelay1[0].Click += new EventHandler(this.btnRelay1_Click);
            this.groupBox[0].Controls.Add(this.btnRelay1[0]);
            //========================================            
            this.btnRelay2[0] = new Button();
            this.btnRelay2[0].Location = new Point(150, 82);
            this.btnRelay2[0].Size = new Size(72, 33);
            this.btnRelay2[0].Text = "Off";
            this.btnRelay2[0].BackColor = System.Drawing.Color.Lime;
            this.btnRelay2[0].Tag = 0;
            this.btnRelay2[0].Click += new EventHandler(this.btnRelay2_Click);
            this.groupBox[0].Controls.Add(this.btnRelay1[0]);
            this.groupBox[0].Controls.Add(this.btnRelay2[0]);
            this.Controls.Add(this.groupBox[0]);
            //=====================================
            this.DisplayHome[0] = this.lblDisplay[0].Location;
            this.EngUnitsHome[0] = this.lblEngUnits[0].Location;
            // The empty relay state marks that no relay data has arrived yet.
            this.RelaysStatus[0] = "";
        }

        /// <summary>
        /// Places one meter's group box and its four child controls at location, on the form or on
        /// a tab page, and records their home positions; each box starts with the reading "----"
        /// and relay buttons showing "Off" in lime.
        /// </summary>
        private void AddMeterToForm(GroupBox box, Int32 index, String name, Point location, TabPage tabPage = null)
        {
            groupBox[index] = box;
            this.groupBox[index].Location = location;
            this.groupBox[index].Size = new Size(157, 74);
            this.groupBox[index].ForeColor = System.Drawing.Color.Blue;
            this.groupBox[index].BackColor = System.Drawing.SystemColors.Control;
            this.groupBox[index].Name = name;
            this.groupBox[index].Click += new EventHandler(this.GroupBox_Click);
            // The name "groupboxNN" is what GroupBox_Click, EnableMeter and the context menu
            // parse; UpdateMeterUI replaces the Tag with the configured tag.
            this.groupBox[index].Text = "Meter #" + index.ToString("00");
            this.groupBox[index].Tag = "Meter #" + index.ToString("00");
            this.groupBox[index].Enabled = true;
            this.groupBox[index].Visible = true;
            this.groupBox[index].ContextMenuStrip = this.contextMenuStrip1;
            //===============================
            this.lblDisplay[index] = new Label();
            // Inside a 157 by 74 box the reading sits at (40, 29) and the units label at (96, 32);
            // this home Y of 29 is shared by every reading this method lays out.
            this.lblDisplay[index].Location = new Point(40, 29);
            this.lblDisplay[index].Size = new Size(81, 23);
            this.lblDisplay[index].Font = new System.Drawing.Font("7 Segment",
                18.0F, FontStyle.Regular);

            this.lblDisplay[index].ForeColor = System.Drawing.Color.Red;
            this.lblDisplay[index].Text = "----";
            this.lblDisplay[index].Visible = true;
            this.lblDisplay[index].Name = "lblDisplay" + index.ToString("00");
            this.groupBox[index].Controls.Add(this.lblDisplay[index]);
            //==============================            
            this.lblEngUnits[index] = new Label();
            this.lblEngUnits[index].Location = new Point(96, 32);
            this.lblEngUnits[index].AutoSize = true;
            this.lblEngUnits[index].Font = new System.Drawing.Font("Microsoft Sans Serif",
                12.0F, FontStyle.Regular);

            this.lblEngUnits[index].ForeColor = System.Drawing.Color.Blue;
            this.lblEngUnits[index].Text = "";
            this.lblEngUnits[index].Name = "lblEngUnits" + index.ToString("00");
            this.lblEngUnits[index].Visible = this.lblEngUnits[index].Enabled = true;
            this.groupBox[index].Controls.Add(this.lblEngUnits[index]);
            this.lblEngUnits[index].BringToFront();
            this.lblEngUnits[index].Invalidate();

            //=======================================
            this.btnRelay1[index] = new Button();
            this.btnRelay1[index].Location = new Point(17, 45);
            this.btnRelay1[index].Size = new Size(55, 23);
            this.btnRelay1[index].Text = "Off";
            this.btnRelay1[index].BackColor = System.Drawing.Color.Lime;
            // Button names repeat across meters; the click handlers find the meter through Tag,
            // not Name.
            this.btnRelay1[index].Name = "btnRelay0";
            this.btnRelay1[index].Click += new EventHandler(this.btnRelay1_Click);
            this.btnRelay1[index].Tag = index;
            this.groupBox[index].Controls.Add(this.btnRelay1[index]);
            //========================================            
            this.btnRelay2[index] = new Button();
            this.btnRelay2[index].Location = new Point(84, 45);
            this.btnRelay2[index].Size = new Size(55, 23);
            this.btnRelay2[index].Text = "Off";
            this.btnRelay2[index].BackColor = System.Drawing.Color.Lime;
            this.btnRelay2[index].Name = "btnRelay1";
            this.btnRelay2[index].Tag = index;
            this.btnRelay2[index].Click += new EventHandler(this.btnRelay2_Click);
            this.groupBox[index].Controls.Add(this.btnRelay2[index]);

            // Without a tab page the box goes straight onto the form.
            if (tabPage == null)
            {
                this.Controls.Add(this.groupBox[index]);
            }
            else
            {
                tabPage.Controls.Add(this.groupBox[index]);
            }
            //=====================================

            this.DisplayHome[index] = lblDisplay[index].Location;
            this.EngUnitsHome[index] = this.lblEngUnits[index].Location;
            this.RelaysStatus[index] = "";
        }

        /// <summary>
        /// Lays out ten meters, indexes tabPageIndex * 10 to tabPageIndex * 10 + 9, in three
        /// columns at x 22, 185 and 352; the third column holds two boxes, and the logging panel
        /// and picture are moved below them.
        /// </summary>
        private void DrawTenMeterPage(bool resize = false, Int32 tabPageIndex = 0, Int32 YOffSet = 0, TabPage tabPage = null)
        {
            // set form size for 10 meters
            if (resize)
            {
                // Only the stand-alone ten-meter layout resizes the form; the tab layout has sized
                // it already.
                this.Size = new Size(540, 415);
            }

            if (this.Controls.Contains(this.grpLogging))
            {
                // move the log pane to better show the additional controls
                this.grpLogging.Location = new Point(352, 186 + YOffSet);
                // grpLogging sits on the form itself, so in the tab layout each page's call moves
                // it to the same spot, 186 plus the offset.
                this.grpLogging.Size = new Size(157, 92);
                this.cbInterval.Location = new Point(10, 32);
                this.cbInterval.Size = new Size(67, 21);
                this.cbIntervalUnits.Location = new Point(83, 32);
                this.cbIntervalUnits.Size = new Size(67, 21);
                this.btnStartLog.Location = new Point(13, 61);
                this.btnStartLog.Size = new Size(65, 23);
                this.btnPauseLog.Location = new Point(85, 61);
                this.btnPauseLog.Size = new Size(65, 23);
                this.label1.Location = new Point(13, 16);
            }

            if (this.Controls.Contains(this.pictureBox1))
            {
                // move the picturebox to bottom right corner
                this.pictureBox1.Location = new Point(368, 286 + YOffSet);
            }

            // add the ten meter boxes with their labels and buttons
            int[] slotX = new int[10] { 22, 22, 22, 22, 185, 185, 185, 185, 352, 352 };
            // e.g. slot 5 lands at (185, 106 + 5) = (185, 111) when there is no offset.
            int[] slotY = new int[10] { 26, 106, 186, 266, 26, 106, 186, 266, 26, 106 };
            int offset = 5;

            // An offset of 45 becomes 25, which is subtracted from each Y: slot 0 then sits at 26
            // + 5 - 25 = 6 on its tab page.
            YOffSet = YOffSet == 0 ? 0 : YOffSet - 20;
            for (int i = 0; i < 10; i++)
            {
                // Page 3, slot 4 becomes meter 34 in box "groupbox34".
                groupBox[tabPageIndex * 10 + i] = new GroupBox();
                AddMeterToForm(groupBox[tabPageIndex * 10 + i], tabPageIndex*10+i, "groupbox" + (tabPageIndex * 10 + i).ToString("00"),
                                 new Point(slotX[i], slotY[i] + offset - YOffSet), tabPage);
            }
        }
        #endregion

        // show/hide relays set the home tag values
        public void ShowRelays(Int32 idx, Boolean show)
        {
            // With several meters, showing relays moves the reading and units up 10 pixels unless
            // the reading has left its home height; those readings share one home Y, so comparing
            // with the selected meter's home works for any idx. With one meter both move up 20 and
            // that spot becomes the new home. Hiding puts them back at home and hides the reading,
            // which flashTimer_Tick shows again once it has text.
            if (show)
            {
                if (this.TotalMeters > 1)
                {
                    Point p = this.lblDisplay[idx].Location;
                    if (p.Y == this.DisplayHome[this.CurrentMeter].Y)
                    {
                        this.lblDisplay[idx].Location = new Point(lblDisplay[idx].Location.X, lblDisplay[idx].Location.Y - 10);
                        this.lblEngUnits[idx].Location = new Point(lblEngUnits[idx].Location.X, lblEngUnits[idx].Location.Y - 10);
                    }
                }
                else
                {
                    // The new position is stored as home.
                    this.DisplayHome[0] = this.lblDisplay[0].Location = new Point(lblDisplay[0].Location.X, lblDisplay[0].Location.Y - 20);
                    this.EngUnitsHome[0] = this.lblEngUnits[0].Location = new Point(lblEngUnits[0].Location.X, lblEngUnits[0].Location.Y - 20);
                }

                // show
                this.lblDisplay[idx].Visible = true;

                // show the control labels
                this.btnRelay1[idx].Visible = true;
                this.btnRelay2[idx].Visible = true;
            }
            else
            {
                this.lblDisplay[idx].Visible = false;
                this.lblDisplay[idx].Location = this.DisplayHome[idx];
                this.lblEngUnits[idx].Location = this.EngUnitsHome[idx];

                // hide the control buttons
                this.btnRelay1[idx].Visible = false;
                this.btnRelay2[idx].Visible = false;
            }
        }

        // useful to track down the selected page
        private void UpdateMainWindowText(String text)
        {
            this.Text = text;
        }

        private void tabControl_MouseClick(object sender, MouseEventArgs e)
        {
            // update the form caption
            TabControl control = (TabControl)sender;
            // The caption shows the selected tab's text, e.g. "Meters 30 to 39".
            UpdateMainWindowText("MeterView 3.3 - " + control.SelectedTab.Text);
        }

        private void DrawTenPageForm(int YOffset)
        {
            this.Size = new Size(550, 450);

            // tab control holding ten pages of ten meters
            TabControl tabControl = new TabControl();
            // Ten fixed-size tabs labelled "Meters 0 to 9" up to "Meters 90 to 99", each then
            // filled with ten boxes.
            tabControl.Multiline = true;
            tabControl.SizeMode = TabSizeMode.Fixed;
            tabControl.Name = "tabControl";
            tabControl.Location = new Point(0, 24);
            tabControl.Size = new Size(570, 400);
            tabControl.MouseClick += new MouseEventHandler(this.tabControl_MouseClick);

            for (int i = 0; i < 10; i++)
            {
                TabPage tabPage = new TabPage();
                tabPage.Text = "Meters " + (i * 10).ToString() + " to " + ((i * 10) + 9).ToString();
                tabPage.Name = "TabPage" + i.ToString();
                tabPage.Size = new System.Drawing.Size(540, 415);
                tabPage.BackColor = System.Drawing.SystemColors.Control;
                tabPage.ForeColor = System.Drawing.Color.Black;
                tabPage.Padding = new Padding(3, 3, 3, 3);
                tabControl.TabPages.Add(tabPage);
            }
            // The tab control is added after the designer's controls, so it lies behind them in
            // the z-order and the logging panel stays on top.
            this.Controls.Add(tabControl);
            int pageIndex = 0;

            foreach (TabPage t in tabControl.TabPages)
            {
                DrawTenMeterPage(false, pageIndex++, YOffset, t);
            }
        }

        /// <summary>
        /// Sets the two mode items to match whether the selected meter's relay buttons are visible.
        /// </summary>
        private void modeToolStripMenuItem_MouseHover(object sender, EventArgs e)
        {
            if (this.btnRelay1[GetCurrentMeterId()].Visible)
            {
                relaysToolStripMenuItem.CheckState = CheckState.Checked;
                noRelaysToolStripMenuItem.CheckState = CheckState.Unchecked;
            }
            else
            {
                relaysToolStripMenuItem.CheckState = CheckState.Unchecked;
                noRelaysToolStripMenuItem.CheckState = CheckState.Checked;
            }
        }

        /// <summary>
        /// Answering No or Cancel keeps the form open. On Yes, communication stops, each meter's
        /// configuration is stored without prompting, and the enabled ids are saved as ActiveMeters
        /// for frmSingle_Load.
        /// </summary>
        private void frmSingle_FormClosing(object sender, FormClosingEventArgs e)
        {
            // make sure this is the operators intention terminate MV
            DialogResult result = MessageBox.Show("Are you sure you want to exit?", "MeterView 3.3",
                MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

            if (result == DialogResult.No || result == DialogResult.Cancel)
            {
                e.Cancel = true;
                return;
            }

            StopComm();

            for (int i = 0; i < this.TotalMeters; i++)
            {
                // save modified settings
                SaveMeterSettings(i, false);
            }

            // convert the array of active meters to a cs format string to avoid unnecessary address scanning
            StringBuilder sb = new StringBuilder();
            int count = 0;
            foreach (PdcMeter m in meterList)
            {
                if (m.IsEnabled)
                {
                    sb.Append(m.MeterId);
                    // A comma follows each enabled id while the count is below the number of meters.
                    // With {0,3} of 10 enabled this gives "0,3,", trimmed to "0,3", which
                    // frmSingle_Load reads back.
                    if (++count < meterList.Count)
                    {
                        sb.Append(",");
                    }
                }
            }
            string enabledIds = sb.ToString();
            if (enabledIds.Length > 0 && enabledIds[enabledIds.Length - 1] == ',')
            {
                enabledIds = enabledIds.TrimEnd(new char[] { ',' });
            }

            // update the settings
            Properties.Settings.Default.ActiveMeters = enabledIds;
            // Save writes ActiveMeters along with any other changed settings.
            Properties.Settings.Default.Save();

            // log it, writing out the queued events before the program ends
            MVLogWriter.LogEvent("Program closing.", true);
        }

        // support form key events
        private void frmSingle_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview lets the form see these keys before its controls; Ctrl+T starts only
            // while communication is stopped, and each combination calls the matching menu
            // handler.
            if (e.Control && e.KeyCode == Keys.T && !CommStarted) // start comm
            {
                startToolStripMenuItem_Click(new object(), new EventArgs());
                return;
            }

            if (e.Control && e.KeyCode == Keys.P) // stop Comm
            {
                stopToolStripMenuItem_Click(new object(), new EventArgs());
                return;
            }

            if (e.Control && e.KeyCode == Keys.S) // Save Settings
            {
                saveSettingsToolStripMenuItem_Click(new object(), new EventArgs());
                return;
            }

            if (e.Control && e.KeyCode == Keys.X)
            {
                exitToolStripMenuItem_Click(new object(), new EventArgs());
                return;
            }

            if (e.Control && e.KeyCode == Keys.E)
            {
                serialSettingsToolStripMenuItem_Click(new object(), new EventArgs());
                return;
            }

            if (e.Control && e.KeyCode == Keys.R)
            {
                registerMeterViewToolStripMenuItem_Click(new object(), new EventArgs());
                return;
            }

            if (e.Control && e.KeyCode == Keys.A)
            {
                aboutMeterView4ToolStripMenuItem_Click(new object(), new EventArgs());
                return;
            }
        }
    }
}
