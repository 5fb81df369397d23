/*
 * Drives the main meter window and its dialogs without showing them, calling their private
 * handlers by name through TestApp and then reading controls, fields, settings and the stored
 * per-meter configuration. Each test starts its own frmSingle with TestApp.Start. The second
 * argument is the comma-separated list of enabled meters, in the form that ActiveMeters stores, so
 * one restart passes that setting straight back. Dialogs are built on the running form and
 * accepted through PressOk. Several tests start a second window to show that a change survives a
 * restart.
 */
using System.Linq;
using System.Windows.Forms;
using MeterView;
using Xunit;

namespace MeterView.Tests
{
    public class MainWindowTests
    {
        private static void Click(object form, string handler)
        {
            TestApp.Call(form, handler, null, System.EventArgs.Empty);
        }

        /// <summary>
        /// Presses the dialog's OK button inside TestApp.Answer and returns the array it gives
        /// back. The tests read an empty array as the input being taken and a single entry as one
        /// refusal.
        /// </summary>
        private static string[] PressOk(Form dialog)
        {
            return TestApp.Answer(() => TestApp.Call(dialog, "btnOk_Click", null, System.EventArgs.Empty));
        }

        [Fact]
        public void StopShowsDashesOnEveryEnabledMeterAndTheStoppedTitle()
        {
            using (frmSingle form = TestApp.Start(10, "0,3"))
            {
                // Meters 0 and 3 are enabled, so after stopping only their displays show dashes.
                // Meter 4 was never enabled and keeps an empty label.
                Click(form, "stopToolStripMenuItem_Click");
                Label[] display = TestApp.Get<Label[]>(form, "lblDisplay");
                Assert.Equal("----", display[3].Text);
                Assert.Equal("", display[4].Text);
                Assert.EndsWith("Communication Stopped", form.Text);
            }
        }

        [Fact]
        public void TheEnabledMetersAndTheEventLogAreStoredAtExitAndTheMetersRestoredAtTheNextStart()
        {
            using (frmSingle form = TestApp.Start(10, "0"))
            {
                // Enabling meter 5 by its group box name adds it to IdToAddressMap under Meter05,
                // with the two-digit address 05.
                TestApp.Call(form, "EnableMeter", "groupbox05", true);
                Assert.Equal("05", form.IdToAddressMap["Meter05"]);
                // The form's own closing handler must do two things: store the enabled meters,
                // where 0 and 5 give 0,5, and append the closing line to eventlog.dat in the
                // company folder under local application data.
                TestApp.Answer(() => TestApp.Call(form, "frmSingle_FormClosing", form, new FormClosingEventArgs(CloseReason.UserClosing, false)));
                Assert.Equal("0,5", Properties.Settings.Default.ActiveMeters);
                string log = System.IO.File.ReadAllText(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData),
                    Properties.Settings.Default.CompanyName, "Logs", "eventlog.dat"));
                Assert.EndsWith("Program closing." + System.Environment.NewLine, log);
            }
            // The second start is given the stored list, so meter 5 comes back enabled.
            using (frmSingle form = TestApp.Start(10, Properties.Settings.Default.ActiveMeters))
            {
                Assert.True(form.meterList[5].IsEnabled);
            }
        }

        [Fact]
        public void ATaggedMeterIsDisabledAndEnabledFromItsContextMenu()
        {
            using (frmSingle form = TestApp.Start(10, "0,3"))
            {
                // Meter 3 is selected and given the tag Pump through the customize dialog before
                // its context menu is opened.
                TestApp.Select(form, 3);
                var customize = new frmCustomize(form);
                customize.Controls.OfType<TextBox>().First().Text = "Pump";
                Assert.Empty(PressOk(customize));
                ContextMenuStrip menu = TestApp.Get<ContextMenuStrip>(form, "contextMenuStrip1");
                ToolStripMenuItem enabled = TestApp.Get<ToolStripMenuItem>(form, "enabledToolStripMenuItem");
                // The right-click message that opens the context menu on the meter's group box.
                GroupBox meter = TestApp.Get<GroupBox[]>(form, "groupBox")[3];
                TestApp.Call(meter, "WndProc", Message.Create(meter.Handle, 0x007B, meter.Handle, System.IntPtr.Zero));
                // Each click on the Enabled item flips the meter, so the first click disables
                // meter 3 and the second enables it again.
                TestApp.Call(form, "enabledToolStripMenuItem_Click", enabled, System.EventArgs.Empty);
                Assert.False(form.meterList[3].IsEnabled);
                TestApp.Call(form, "enabledToolStripMenuItem_Click", enabled, System.EventArgs.Empty);
                Assert.True(form.meterList[3].IsEnabled);
                // The menu opened by the message is closed before the form is disposed.
                menu.Close();
            }
        }

        [Fact]
        public void AMeterDisabledAtStartKeepsItsStoredAddress()
        {
            using (frmSingle form = TestApp.Start(10, "0"))
            {
                // Meter 5 is enabled in neither window, so when the second window starts the
                // address 55 exists only in the stored configuration.
                MVHelper.UpdateConfig("Meter05", "MeterAddress", "55");
            }
            using (frmSingle form = TestApp.Start(10, "0"))
            {
                TestApp.Call(form, "EnableMeter", "groupbox05", true);
                // Enabling the meter afterwards takes its address from the stored configuration,
                // giving 55.
                Assert.Equal("55", form.meterList[5].Address);
            }
        }

        [Fact]
        public void NoRelaysHidesTheRelayButtonsAndStoresTheMode()
        {
            using (frmSingle form = TestApp.Start(1))
            {
                Click(form, "noRelaysToolStripMenuItem_Click");
                Assert.False(form.GetRelayVisibleStatus(0));
                // The relay mode is stored as the text False in Meter00's UI settings.
                Assert.Equal("False", MVHelper.ReadConfig("Meter00").UISettings.RelayMode);
            }
        }

        [Fact]
        public void ShowRelayAlertsTogglesTheSetting()
        {
            using (frmSingle form = TestApp.Start(1))
            {
                Click(form, "showRelayAlertsToolStripMenuItem_Click");
                // The assertion relies on the setting being on when the window starts, so one
                // click turns it off.
                Assert.False(Properties.Settings.Default.ShowRelayAlerts);
            }
        }

        [Fact]
        public void TheEventLogViewerShowsRecentEvents()
        {
            using (frmSingle form = TestApp.Start(1))
            {
                // The event is logged through the running form's writer, and the viewer built on
                // that form shows it in its first text box.
                form.MVLogWriter.LogEvent("an event just now", false);
                var viewer = new frmLogViewer(form);
                Assert.Contains("an event just now", viewer.Controls.OfType<TextBox>().First().Text);
            }
        }

        [Fact]
        public void SerialSettingsRefuseAnEmptyPortAndAWrongBaudRateAndStoreAGoodOne()
        {
            using (frmSingle form = TestApp.Start(1))
            {
                var setup = new frmSerialSetup(form);
                ComboBox[] boxes = setup.Controls.OfType<ComboBox>().ToArray();
                // The first combo box holds the port name and the second the baud rate. An empty
                // port and the non-numeric rate fast are each refused with one message.
                boxes[0].Text = "";
                Assert.Single(PressOk(setup));
                boxes[0].Text = "COM7";
                boxes[1].Text = "fast";
                Assert.Single(PressOk(setup));
                boxes[1].Text = "9600";
                Assert.Empty(PressOk(setup));
                // Once the input is accepted, the port reaches the settings and the status bar,
                // and the baud rate reaches the selected meter.
                Assert.Equal("COM7", Properties.Settings.Default.PortName);
                Assert.Equal("9600", form.GetCurrentMeter().BaudRate);
                Assert.Equal("COM7", TestApp.Get<ToolStripStatusLabel>(form, "tsStatusComPort").Text);
            }
        }

        [Fact]
        public void ChangeAddressRefusesABadAddressAndReachesEveryPlace()
        {
            using (frmSingle form = TestApp.Start(10, "0,3"))
            {
                TestApp.Select(form, 3);
                var dialog = new frmAddress(form);
                TextBox address = dialog.Controls.OfType<TextBox>().First();
                // The address 7 is refused with one message. The address 42 is accepted, and the
                // checks below follow it into the meter object, the id map, the in-memory
                // configuration and the stored one.
                address.Text = "7";
                Assert.Single(PressOk(dialog));
                address.Text = "42";
                Assert.Empty(PressOk(dialog));
                Assert.Equal("42", form.meterList[3].Address);
                Assert.Equal("42", form.IdToAddressMap["Meter03"]);
                Assert.Equal("42", form.configArray[3].MeterAddress);
                Assert.Equal("42", MVHelper.ReadConfig("Meter03").MeterAddress);
            }
        }

        [Fact]
        public void CustomizedDisplaySettingsAreStillThereAfterARestart()
        {
            using (frmSingle form = TestApp.Start(1))
            {
                var dialog = new frmCustomize(form);
                TextBox[] texts = dialog.Controls.OfType<TextBox>().ToArray();
                // The first, second and fourth text boxes hold the tag, the engineering units and
                // relay 1's off label. The label shows on relay 1's button at once.
                texts[0].Text = "Tank 7";
                texts[1].Text = "psi";
                texts[3].Text = "Low";
                Assert.Empty(PressOk(dialog));
                Assert.Equal("Tank 7", form.GetTag(0));
                Assert.Equal("Low", TestApp.Get<Button[]>(form, "btnRelay1")[0].Text);
            }
            // A fresh window reads all three values back from the stored configuration.
            using (frmSingle form = TestApp.Start(1))
            {
                Assert.Equal("Tank 7", form.GetTag(0));
                Assert.Equal("psi", form.GetEngUnits(0));
                Assert.Equal("Low", form.configArray[0].UISettings.Relay1OffTag);
            }
        }

        [Fact]
        public void AboutShowsTheProgramVersion()
        {
            var about = new frmAbout();
            // The first label of the about box must contain the assembly version of the main
            // program.
            Assert.Contains(typeof(frmSingle).Assembly.GetName().Version.ToString(), about.Controls.OfType<Label>().First().Text);
        }
    }
}
