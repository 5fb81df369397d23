/*
 * Checks the two ways the main window starts. Unconfigured, it opens the setup dialog and lays out
 * the meter count chosen there. Configured, it lays out the stored count and reads each meter's
 * stored settings back.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MeterView;
using Xunit;

namespace MeterView.Tests
{
    public class StartTests
    {
        [Fact]
        public void AFirstStartStoresTheChosenCountAndLaysOutThatManyMeters()
        {
            Properties.Settings.Default.ApplicationVersion = typeof(frmSingle).Assembly.GetName().Version.ToString();
            Properties.Settings.Default.Configured = false;
            Properties.Settings.Default.TotalMeters = 1;
            // PdcComm's static _instance is cleared, so the window does not start with one left by
            // an earlier test.
            typeof(PdcComm).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            frmSingle form = null;
            // The setup dialog opens while the frmSingle constructor is still running. This
            // timer's ticks arrive through that dialog's message loop, so it can choose 100 and
            // press OK; ticks that come before the dialog exists do nothing.
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    frmSetup setup = Application.OpenForms.OfType<frmSetup>().FirstOrDefault();
                    if (setup == null)
                        return;
                    setup.Controls.OfType<ComboBox>().First().SelectedItem = "100";
                    TestApp.Call(setup, "btnOk_Click", setup, System.EventArgs.Empty);
                };
                timer.Start();
                form = new frmSingle(false);
            }
            using (form)
            {
                Assert.True(Properties.Settings.Default.Configured);
                Assert.Equal(100, Properties.Settings.Default.TotalMeters);
                Assert.Equal(100, TestApp.Get<GroupBox[]>(form, "groupBox").Length);
            }
        }

        [Fact]
        public void ALaterStartLaysOutTheStoredCountAndReadsTheStoredMetersBack()
        {
            // The first window stores a tag for meter 3. The second must read it back and show
            // dashes on meter 0 before any reply arrives.
            using (frmSingle first = TestApp.Start(10))
            {
                ConfigSettings stored = MVHelper.ReadConfig("Meter03");
                stored.UISettings.Tag = "Boiler";
                MVHelper.WriteConfig("Meter03", stored);
            }
            using (frmSingle form = TestApp.Start(10))
            {
                Assert.Equal(10, TestApp.Get<GroupBox[]>(form, "groupBox").Length);
                Assert.Equal("Boiler", form.configArray[3].UISettings.Tag);
                Label[] display = TestApp.Get<Label[]>(form, "lblDisplay");
                Assert.Equal("----", display[0].Text);
            }
        }
    }
}
