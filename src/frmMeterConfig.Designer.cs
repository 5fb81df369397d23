namespace MeterView
{
    partial class frmMeterConfig
    {
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem loadDefaultsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveConfigurationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loadConfigurationCtrlToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportToHTMLCtrlEToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem importFromHTMLCtrlIToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem printConfigurationCtrlPToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem restoreMeterToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem lockMeterToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem unlockMeterToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem changePasswordToolStripMenuItem;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.Button btnReadMeter;
        private System.Windows.Forms.Button btnWriteToMeter;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.PictureBox picImageLock;
        private System.Windows.Forms.ComboBox cbInstalledOption;
        private System.Windows.Forms.Timer dialogTimer;
        public System.Windows.Forms.OpenFileDialog openFileDialog1;
        public System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.TextBox txtFirmwareRev;
        private System.Windows.Forms.TextBox txtProductId;

        /// <summary>
        /// Lays out the dialog: a menu, the meter's identity and lock picture, one tab for each
        /// group of settings (input, relays, process settings, initialize, calibration), the read,
        /// write and close buttons and the status line.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.dialogTimer = new System.Windows.Forms.Timer(this.components);
            this.dialogTimer.Tick += new System.EventHandler(this.dialogTimer_Tick);
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.SuspendLayout();

            // menu
            this.loadDefaultsToolStripMenuItem = NewMenuItem("Load defaults", null, this.loadDefaultsToolStripMenuItem_Click);
            this.saveConfigurationToolStripMenuItem = NewMenuItem("Save configuration", "Ctrl+S", this.saveConfigurationToolStripMenuItem_Click);
            this.loadConfigurationCtrlToolStripMenuItem = NewMenuItem("Load configuration", "Ctrl+L", this.loadConfigurationCtrlToolStripMenuItem_Click);
            this.exportToHTMLCtrlEToolStripMenuItem = NewMenuItem("Export to HTML", "Ctrl+E", this.exportToHTMLCtrlEToolStripMenuItem_Click);
            this.importFromHTMLCtrlIToolStripMenuItem = NewMenuItem("Import from HTML", "Ctrl+I", this.importFromHTMLCtrlIToolStripMenuItem_Click);
            this.printConfigurationCtrlPToolStripMenuItem = NewMenuItem("Print configuration", "Ctrl+P", this.printConfigurationCtrlPToolStripMenuItem_Click);
            this.exitToolStripMenuItem = NewMenuItem("Exit", "Ctrl+X", this.exitToolStripMenuItem_Click);
            this.restoreMeterToolStripMenuItem = NewMenuItem("Restore meter", null, this.restoreMeterToolStripMenuItem_Click);
            this.lockMeterToolStripMenuItem = NewMenuItem("Lock meter", "Ctrl+K", this.lockMeterToolStripMenuItem_Click);
            this.unlockMeterToolStripMenuItem = NewMenuItem("Unlock meter", "Ctrl+U", this.unlockMeterToolStripMenuItem_Click);
            this.changePasswordToolStripMenuItem = NewMenuItem("Change password", "Ctrl+H", this.changePasswordToolStripMenuItem_Click);
            System.Windows.Forms.ToolStripMenuItem fileMenu = new System.Windows.Forms.ToolStripMenuItem("&File");
            fileMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.loadDefaultsToolStripMenuItem, this.saveConfigurationToolStripMenuItem, this.loadConfigurationCtrlToolStripMenuItem,
                this.exportToHTMLCtrlEToolStripMenuItem, this.importFromHTMLCtrlIToolStripMenuItem, this.printConfigurationCtrlPToolStripMenuItem,
                new System.Windows.Forms.ToolStripSeparator(), this.exitToolStripMenuItem });
            System.Windows.Forms.ToolStripMenuItem meterMenu = new System.Windows.Forms.ToolStripMenuItem("&Meter");
            meterMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.restoreMeterToolStripMenuItem, this.lockMeterToolStripMenuItem, this.unlockMeterToolStripMenuItem, this.changePasswordToolStripMenuItem });
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { fileMenu, meterMenu });

            // meter identity and lock state
            System.Windows.Forms.Panel header = new System.Windows.Forms.Panel();
            header.Location = new System.Drawing.Point(8, 28);
            header.Size = new System.Drawing.Size(620, 36);
            this.txtProductId = DialogLayout.NewField(header, new System.Windows.Forms.TextBox(), "Product ID", 0, 6, 80, 110);
            this.txtFirmwareRev = DialogLayout.NewField(header, new System.Windows.Forms.TextBox(), "Firmware version", 200, 6, 110, 60);
            this.txtProductId.ReadOnly = this.txtFirmwareRev.ReadOnly = true;
            this.picImageLock = new System.Windows.Forms.PictureBox();
            this.picImageLock.Location = new System.Drawing.Point(560, 0);
            this.picImageLock.Size = new System.Drawing.Size(34, 34);
            this.picImageLock.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.picImageLock.BackColor = System.Drawing.Color.WhiteSmoke;
            this.picImageLock.Click += new System.EventHandler(this.picImageLock_Click);
            this.picImageLock.MouseEnter += new System.EventHandler(this.picImageLock_MouseEnter);
            this.picImageLock.MouseLeave += new System.EventHandler(this.picImageLock_MouseLeave);
            this.toolTip1.SetToolTip(this.picImageLock, "Lock or unlock the meter");
            header.Controls.Add(this.picImageLock);

            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabControl1.Location = new System.Drawing.Point(8, 68);
            this.tabControl1.Size = new System.Drawing.Size(620, 330);

            // INPUT TAB
            System.Windows.Forms.TabPage tabInput = NewTab("Input");
            this.cbInputType = DialogLayout.NewField(tabInput, NewCombo("4 to 20 mA", "0 to 10 V", "Thermocouple", "RTD"), "Input type", 10, 12, 100, 160);
            this.cbInputType.SelectedIndexChanged += new System.EventHandler(this.cbInputType_SelectedIndexChanged);
            this.cbDecimal = DialogLayout.NewField(tabInput, NewCombo("d.ddd", "dd.dd", "ddd.d", "dddd"), "Decimal point", 10, 40, 100, 160);
            this.cbDecimal.SelectedIndexChanged += new System.EventHandler(this.cbDecimal_SelectedIndexChanged);
            this.cbTempSensor = DialogLayout.NewField(tabInput, NewCombo("Type J", "Type K", "Type T", "Type T (0.1°)", "Type E", "100 Ohm Pt RTD (385)", "100 Ohm Pt RTD (392)"), "Temperature sensor", 300, 12, 120, 170);
            this.cbTempSensor.SelectedIndexChanged += new System.EventHandler(this.cbTempSensor_SelectedIndexChanged);
            this.cbTemperature = DialogLayout.NewField(tabInput, NewCombo("Degrees F", "Degrees C"), "Temperature units", 300, 40, 120, 170);
            this.grpCurrentScaling = NewGroup(tabInput, "Current scaling (4 to 20 mA)", 10, 80);
            this.txtInputCurrent = new System.Windows.Forms.Label();
            this.txtInputCurrent.Text = "Input (mA) and display";
            this.txtInputCurrent.Location = new System.Drawing.Point(10, 20);
            this.txtInputCurrent.AutoSize = true;
            this.grpCurrentScaling.Controls.Add(this.txtInputCurrent);
            this.txtScalingCurrentInput1 = DialogLayout.NewField(this.grpCurrentScaling, NewTextBox(this.txtScalingCurrentInput1_Validating), "Input 1", 10, 44, 70, 80);
            this.txtScalingCurrentDisplay1 = DialogLayout.NewField(this.grpCurrentScaling, NewTextBox(this.txtScalingCurrentDisplay1_Validating), "Display 1", 10, 72, 70, 80);
            this.txtScalingCurrentInput2 = DialogLayout.NewField(this.grpCurrentScaling, NewTextBox(this.txtScalingCurrentInput2_Validating), "Input 2", 10, 100, 70, 80);
            this.txtScalingCurrentDisplay2 = DialogLayout.NewField(this.grpCurrentScaling, NewTextBox(this.txtScalingCurrentDisplay2_Validating), "Display 2", 10, 128, 70, 80);
            this.grpVoltageScaling = NewGroup(tabInput, "Voltage scaling (0 to 10 V)", 300, 80);
            this.txtScalingVoltageInput1 = DialogLayout.NewField(this.grpVoltageScaling, NewTextBox(this.txtScalingVoltageInput1_Validating), "Input 1", 10, 44, 70, 80);
            this.txtScalingVoltageDisplay1 = DialogLayout.NewField(this.grpVoltageScaling, NewTextBox(this.txtScalingVoltageDisplay1_Validating), "Display 1", 10, 72, 70, 80);
            this.txtScalingVoltageInput2 = DialogLayout.NewField(this.grpVoltageScaling, NewTextBox(this.txtScalingVoltageInput2_Validating), "Input 2", 10, 100, 70, 80);
            this.txtScalingVoltageDisplay2 = DialogLayout.NewField(this.grpVoltageScaling, NewTextBox(this.txtScalingVoltageDisplay2_Validating), "Display 2", 10, 128, 70, 80);

            // RELAY TAB
            System.Windows.Forms.TabPage tabRelays = NewTab("Relays");
            string[] relayModes = { "Automatic Reset", "Automatic and Manual Reset", "Latched Operation", "Latched Operation with Clear", "Alternating Operation", "Relay Off (Disabled)" };
            System.Windows.Forms.GroupBox grpRelay1 = NewGroup(tabRelays, "Relay 1", 10, 10);
            this.cbRA1Mode = DialogLayout.NewField(grpRelay1, NewCombo(relayModes), "Mode", 10, 24, 70, 190);
            this.cbRA1Mode.SelectedIndexChanged += new System.EventHandler(this.cbRA1Mode_SelectedIndexChanged);
            this.txtRA1SetPoint = DialogLayout.NewField(grpRelay1, NewTextBox(null), "Set point", 10, 52, 70, 80);
            this.txtRA1Reset = DialogLayout.NewField(grpRelay1, NewTextBox(null), "Reset point", 10, 80, 70, 80);
            this.txtRA1Delay = DialogLayout.NewField(grpRelay1, NewTextBox(this.txtRA1Delay_Validating), "On delay", 10, 108, 70, 80);
            this.txtRA1OffDelay = DialogLayout.NewField(grpRelay1, NewTextBox(this.txtRA1OffDelay_Validating), "Off delay", 10, 136, 70, 80);
            this.cbFailSafe1 = NewCheckBox(grpRelay1, "Fail-safe", 10, 164);
            System.Windows.Forms.GroupBox grpRelay2 = NewGroup(tabRelays, "Relay 2", 300, 10);
            this.cbRA2Mode = DialogLayout.NewField(grpRelay2, NewCombo(relayModes), "Mode", 10, 24, 70, 190);
            this.cbRA2Mode.SelectedIndexChanged += new System.EventHandler(this.cbRA2Mode_SelectedIndexChanged);
            this.txtRA2SetPoint = DialogLayout.NewField(grpRelay2, NewTextBox(null), "Set point", 10, 52, 70, 80);
            this.txtRA2Reset = DialogLayout.NewField(grpRelay2, NewTextBox(null), "Reset point", 10, 80, 70, 80);
            this.txtRA2Delay = DialogLayout.NewField(grpRelay2, NewTextBox(this.txtRA2Delay_Validating), "On delay", 10, 108, 70, 80);
            this.txtRA2OffDelay = DialogLayout.NewField(grpRelay2, NewTextBox(this.txtRA2OffDelay_Validating), "Off delay", 10, 136, 70, 80);
            this.cbFailSafe2 = NewCheckBox(grpRelay2, "Fail-safe", 10, 164);

            // PROCESS SETTINGS TAB
            System.Windows.Forms.TabPage tabSettings = NewTab("Process Settings");
            this.txtAdjust = DialogLayout.NewField(tabSettings, NewTextBox(this.txtAdjust_Validating), "Adjust", 10, 12, 130, 80);
            this.txtFilter = DialogLayout.NewField(tabSettings, NewTextBox(this.txtFilter_Validating), "Filter", 10, 40, 130, 80);
            this.txtBypass = DialogLayout.NewField(tabSettings, NewTextBox(this.txtBypass_Validating), "Bypass", 10, 68, 130, 80);
            this.txtTransDelay = DialogLayout.NewField(tabSettings, NewTextBox(this.txtTransDelay_Validating), "Transmit delay", 10, 96, 130, 80);
            this.txtCutoff = DialogLayout.NewField(tabSettings, NewTextBox(this.txtCutoff_Validating), "Cutoff", 10, 124, 130, 80);
            this.cbRS422 = NewCheckBox(tabSettings, "RS422 mode", 10, 152);

            // INITIALIZE TAB
            System.Windows.Forms.TabPage tabInitialize = NewTab("Initialize");
            this.cbIntensity = DialogLayout.NewField(tabInitialize, NewCombo("1", "2", "3", "4", "5", "6", "7", "8"), "Display intensity", 10, 12, 130, 80);
            this.cbFunctionType = DialogLayout.NewField(tabInitialize, NewCombo("Linear", "Square Root"), "Function type", 10, 40, 130, 120);
            this.txtAnalogOutput = DialogLayout.NewField(tabInitialize, new System.Windows.Forms.Label(), "Output option", 10, 71, 130, 120);
            this.cbInstalledOption = DialogLayout.NewField(tabInitialize, NewCombo("Installed", "Not installed"), "Installed option", 10, 96, 130, 120);
            this.cbInstalledOption.SelectedIndexChanged += new System.EventHandler(this.cbInstalledOption_SelectedIndexChanged);
            System.Windows.Forms.GroupBox grpAnalog = NewGroup(tabInitialize, "Analog output", 300, 10);
            this.txtAnalogOutDisplay1 = DialogLayout.NewField(grpAnalog, NewTextBox(null), "Display 1", 10, 24, 90, 80);
            this.txtAnalogOutOutput1 = DialogLayout.NewField(grpAnalog, NewTextBox(null), "Output 1", 10, 52, 90, 80);
            this.txtAnalogOutDisplay2 = DialogLayout.NewField(grpAnalog, NewTextBox(null), "Display 2", 10, 80, 90, 80);
            this.txtAnalogOutOutput2 = DialogLayout.NewField(grpAnalog, NewTextBox(null), "Output 2", 10, 108, 90, 80);
            this.txtSensorBreak = DialogLayout.NewField(grpAnalog, NewTextBox(this.txtSensorBreak_Validating), "Sensor break", 10, 136, 90, 80);

            // CALIBRATION TAB
            System.Windows.Forms.TabPage tabCalibration = NewTab("Calibration");
            DialogLayout.NewCaption(tabCalibration, "Input", 10, 8);
            DialogLayout.NewCaption(tabCalibration, "Gain", 200, 8);
            DialogLayout.NewCaption(tabCalibration, "Offset", 330, 8);
            DialogLayout.NewCaption(tabCalibration, "CJC reference", 460, 8);
            System.Windows.Forms.Label[] gains = new System.Windows.Forms.Label[10];
            System.Windows.Forms.Label[] offsets = new System.Windows.Forms.Label[10];
            System.Windows.Forms.Label[] cjrs = new System.Windows.Forms.Label[4];
            for (int i = 0; i < 10; i++)
            {
                int y = 30 + i * 26;
                DialogLayout.NewCaption(tabCalibration, i < 9 ? this.strCalConstantArrayVals[i] : "Analog Output", 10, y);
                gains[i] = DialogLayout.NewCaption(tabCalibration, "", 200, y);
                offsets[i] = DialogLayout.NewCaption(tabCalibration, "", 330, y);
                if (i >= 3 && i <= 6)
                {
                    cjrs[i - 3] = DialogLayout.NewCaption(tabCalibration, "", 460, y);
                }
            }
            this.lblGain1 = gains[0]; this.lblGain2 = gains[1]; this.lblGain3 = gains[2]; this.lblGain4 = gains[3]; this.lblGain5 = gains[4];
            this.lblGain6 = gains[5]; this.lblGain7 = gains[6]; this.lblGain8 = gains[7]; this.lblGain9 = gains[8]; this.lblGain10 = gains[9];
            this.lblOffset1 = offsets[0]; this.lblOffset2 = offsets[1]; this.lblOffset3 = offsets[2]; this.lblOffset4 = offsets[3]; this.lblOffset5 = offsets[4];
            this.lblOffset6 = offsets[5]; this.lblOffset7 = offsets[6]; this.lblOffset8 = offsets[7]; this.lblOffset9 = offsets[8]; this.lblOffset10 = offsets[9];
            this.lblCJr1 = cjrs[0]; this.lblCJr2 = cjrs[1]; this.lblCJr3 = cjrs[2]; this.lblCJr4 = cjrs[3];

            // buttons and status line
            this.btnReadMeter = NewButton("Read from meter", 8, this.btnReadMeter_Click);
            this.btnWriteToMeter = NewButton("Write to meter", 138, this.btnWriteToMeter_Click);
            this.btnClose = NewButton("Close", 500, this.btnClose_Click);
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.statusStrip1.Items.Add(this.toolStripStatusLabel1);

            // frmMeterConfig
            this.ClientSize = new System.Drawing.Size(636, 470);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(header);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.KeyPreview = true;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "MeterView Configuration";
            this.Load += new System.EventHandler(this.frmMeterConfig_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmMeterConfig_KeyDown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ToolStripMenuItem NewMenuItem(string text, string shortcut, System.EventHandler click)
        {
            // The shortcut is only shown: frmMeterConfig_KeyDown handles the keys.
            System.Windows.Forms.ToolStripMenuItem item = new System.Windows.Forms.ToolStripMenuItem(text);
            item.ShortcutKeyDisplayString = shortcut;
            item.Click += click;
            return item;
        }

        private System.Windows.Forms.TabPage NewTab(string text)
        {
            System.Windows.Forms.TabPage page = new System.Windows.Forms.TabPage(text);
            this.tabControl1.TabPages.Add(page);
            return page;
        }

        private System.Windows.Forms.GroupBox NewGroup(System.Windows.Forms.Control parent, string text, int x, int y)
        {
            System.Windows.Forms.GroupBox group = new System.Windows.Forms.GroupBox();
            group.Text = text;
            group.Location = new System.Drawing.Point(x, y);
            group.Size = new System.Drawing.Size(280, 196);
            parent.Controls.Add(group);
            return group;
        }

        private System.Windows.Forms.ComboBox NewCombo(params string[] items)
        {
            System.Windows.Forms.ComboBox combo = new System.Windows.Forms.ComboBox();
            combo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            combo.Items.AddRange(items);
            return combo;
        }

        private System.Windows.Forms.TextBox NewTextBox(System.ComponentModel.CancelEventHandler validating)
        {
            System.Windows.Forms.TextBox text = new System.Windows.Forms.TextBox();
            if (validating != null)
            {
                text.Validating += validating;
            }
            return text;
        }

        private System.Windows.Forms.CheckBox NewCheckBox(System.Windows.Forms.Control parent, string text, int x, int y)
        {
            System.Windows.Forms.CheckBox check = new System.Windows.Forms.CheckBox();
            check.Text = text;
            check.Location = new System.Drawing.Point(x, y);
            check.AutoSize = true;
            parent.Controls.Add(check);
            return check;
        }

        private System.Windows.Forms.Button NewButton(string text, int x, System.EventHandler click)
        {
            System.Windows.Forms.Button button = new System.Windows.Forms.Button();
            button.Text = text;
            button.Location = new System.Drawing.Point(x, 408);
            button.Size = new System.Drawing.Size(120, 28);
            button.Click += click;
            this.Controls.Add(button);
            return button;
        }

        #endregion

        private void cbDecimal_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            int DecimalPoint;

            DecimalPoint = 3 - cbDecimal.SelectedIndex;

            if (MVHelper.IsNumeric((txtAnalogOutDisplay1.Text), false))
            {
                txtAnalogOutDisplay1.Text = MVHelper.MoveDecimalPoint(txtAnalogOutDisplay1.Text, DecimalPoint);
            }
            if (MVHelper.IsNumeric((txtAnalogOutDisplay2.Text), false))
            {
                txtAnalogOutDisplay2.Text = MVHelper.MoveDecimalPoint(txtAnalogOutDisplay2.Text, DecimalPoint);
            }
            if (MVHelper.IsNumeric((txtRA1SetPoint.Text), false))
            {
                txtRA1SetPoint.Text = MVHelper.MoveDecimalPoint(txtRA1SetPoint.Text, DecimalPoint);
            }
            if (MVHelper.IsNumeric((txtRA1Reset.Text), false))
            {
                txtRA1Reset.Text = MVHelper.MoveDecimalPoint(txtRA1Reset.Text, DecimalPoint);
            }
            if (MVHelper.IsNumeric((txtRA2SetPoint.Text), false))
            {
                txtRA2SetPoint.Text = MVHelper.MoveDecimalPoint(txtRA2SetPoint.Text, DecimalPoint);
            }
            if (MVHelper.IsNumeric((txtRA2Reset.Text), false))
            {
                txtRA2Reset.Text = MVHelper.MoveDecimalPoint(txtRA2Reset.Text, DecimalPoint);
            }

            if (cbInputType.SelectedIndex == 0) // Current loop
            {
                if (MVHelper.IsNumeric((txtScalingCurrentDisplay1.Text), false))
                {
                    txtScalingCurrentDisplay1.Text = MVHelper.MoveDecimalPoint(txtScalingCurrentDisplay1.Text, DecimalPoint);
                }
                if (MVHelper.IsNumeric((txtScalingCurrentDisplay2.Text), false))
                {
                    txtScalingCurrentDisplay2.Text = MVHelper.MoveDecimalPoint(txtScalingCurrentDisplay2.Text, DecimalPoint);
                }
                if (MVHelper.IsNumeric((txtCutoff.Text), false))
                {
                    txtCutoff.Text = MVHelper.MoveDecimalPoint(txtCutoff.Text, DecimalPoint);
                }
            }
            else if (cbInputType.SelectedIndex == 1) // Voltage mode
            {
                if (MVHelper.IsNumeric((txtScalingVoltageDisplay1.Text), false))
                {
                    txtScalingVoltageDisplay1.Text = MVHelper.MoveDecimalPoint(txtScalingVoltageDisplay1.Text, DecimalPoint);
                }
                if (MVHelper.IsNumeric((txtScalingVoltageDisplay2.Text), false))
                {
                    txtScalingVoltageDisplay2.Text = MVHelper.MoveDecimalPoint(txtScalingVoltageDisplay2.Text, DecimalPoint);
                }
                if (MVHelper.IsNumeric((txtCutoff.Text), false))
                {
                    txtCutoff.Text = MVHelper.MoveDecimalPoint(txtCutoff.Text, DecimalPoint);
                }
            }
        }

        public bool getFailSafe1()
        {
            return cbFailSafe1.Checked;
        }

        public bool getFailSafe2()
        {
            return cbFailSafe2.Checked;
        }
    }
}
