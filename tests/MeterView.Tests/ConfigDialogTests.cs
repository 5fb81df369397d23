/*
 * xUnit tests that start the program through TestApp, open frmMeterConfig for a meter and drive
 * its controls and private handlers. TestApp.Answer wraps calls that may raise dialogs, takes the
 * file names to answer file dialogs with, and returns the texts of the messages shown. The tests
 * cover several areas: stored configuration filling the dialog, input types switching the scaling
 * groups and decimal choice, save/load and HTML export/import round trips, and validation and
 * rounding.
 */
using System.IO;
using System.Windows.Forms;
using MeterView;
using Xunit;

namespace MeterView.Tests
{
    public class ConfigDialogTests
    {
        [Fact]
        public void TheDialogShowsTheMetersStoredConfigurationAndTheInputTypeSwitchesTheScalingAndDecimalPoint()
        {
            // Ten meters are created, and "0,3" selects meters 0 and 3, as the logging tests also
            // use it.
            using (frmSingle form = TestApp.Start(10, "0,3"))
            {
                // Meter 3's stored configuration is changed before the dialog opens, so the values
                // asserted below can only have come from storage.
                ConfigSettings stored = MVHelper.ReadConfig("Meter03");
                stored.InputType = "0 to 10 V";
                stored.Relay1Mode = "Latched Operation";
                stored.VoltageDisplay2 = "55.5";
                MVHelper.WriteConfig("Meter03", stored);

                frmMeterConfig dialog = TestApp.OpenConfig(form, 3);
                Assert.Equal("0 to 10 V", dialog.cbInputType.SelectedItem);
                Assert.Equal("Latched Operation", TestApp.Get<ComboBox>(dialog, "cbRA1Mode").SelectedItem);
                Assert.Equal("55.5", TestApp.Get<TextBox>(dialog, "txtScalingVoltageDisplay2").Text);

                // Input type index 2 disables the current scaling group and fills the sensor list
                // with five entries. Picking sensor 1 then disables the decimal choice.
                dialog.cbInputType.SelectedIndex = 2;
                Assert.False(TestApp.Get<GroupBox>(dialog, "grpCurrentScaling").Enabled);
                Assert.Equal(5, dialog.cbTempSensor.Items.Count);
                dialog.cbTempSensor.SelectedIndex = 1;
                Assert.False(dialog.cbDecimal.Enabled);
                // Going back to index 0 turns current scaling on, voltage scaling off and the
                // decimal choice back on, so each switch resets the previous state.
                dialog.cbInputType.SelectedIndex = 0;
                Assert.True(TestApp.Get<GroupBox>(dialog, "grpCurrentScaling").Enabled);
                Assert.False(TestApp.Get<GroupBox>(dialog, "grpVoltageScaling").Enabled);
                Assert.True(dialog.cbDecimal.Enabled);
            }
        }

        [Fact]
        public void ASavedConfigurationLeavesTheStoredOneAndLoadsBackAndAFileThatIsNotOneChangesNothing()
        {
            using (frmSingle form = TestApp.Start(1))
            {
                frmMeterConfig dialog = TestApp.OpenConfig(form, 0);
                TextBox setPoint = TestApp.Get<TextBox>(dialog, "txtRA1SetPoint");
                // The file is deleted first, so File.Exists proves this run wrote it.
                string file = Path.Combine(Path.GetTempPath(), "saved.pdc");
                File.Delete(file);
                string stored = MVHelper.ReadConfig("Meter00").ToJSON();
                setPoint.Text = "8.5";
                // Call invokes the private menu handler by name, and Answer supplies the file as
                // the save dialog's choice.
                TestApp.Answer(() => TestApp.Call(dialog, "saveConfigurationToolStripMenuItem_Click", null, System.EventArgs.Empty), file);
                Assert.True(File.Exists(file));
                // Saving to a file must leave meter 0's stored configuration unchanged, even
                // though the set point was edited to 8.5.
                Assert.Equal(stored, MVHelper.ReadConfig("Meter00").ToJSON());

                setPoint.Text = "1.25";
                // Loading restores 8.5 over the 1.25 typed since, and the status label then names
                // a file as the source.
                Assert.True(dialog.LoadConfigFromFile(file));
                Assert.Equal("8.5", setPoint.Text);
                Assert.StartsWith("Source of configuration: File", dialog.toolStripStatusLabel1.Text);

                string notConfig = Path.Combine(Path.GetTempPath(), "notconfig.pdc");
                // For a file that is not a configuration, loading returns false, leaves the typed
                // 3.75 alone and shows exactly one message.
                File.WriteAllText(notConfig, "<html>not a configuration</html>");
                setPoint.Text = "3.75";
                bool loaded = true;
                string[] messages = TestApp.Answer(() => loaded = dialog.LoadConfigFromFile(notConfig));
                Assert.False(loaded);
                Assert.Equal("3.75", setPoint.Text);
                Assert.Single(messages);
            }
        }

        [Fact]
        public void AnExportImportedIntoAChangedFormGivesBackTheExportedValues()
        {
            using (frmSingle form = TestApp.Start(1))
            {
                frmMeterConfig dialog = TestApp.OpenConfig(form, 0);
                string file = Path.Combine(Path.GetTempPath(), "export.html");
                File.Delete(file);
                dialog.cbInputType.SelectedItem = "0 to 10 V";
                // A combo box, a text box and a check box are changed, and a label's text is
                // captured, so the import is checked for each kind of control.
                TestApp.Get<TextBox>(dialog, "txtScalingVoltageDisplay1").Text = "2.5";
                TestApp.Get<CheckBox>(dialog, "cbFailSafe2").Checked = true;
                Label cjRef = TestApp.Get<Label>(dialog, "lblCJr3");
                string exportedCjRef = cjRef.Text;
                TestApp.Answer(() => TestApp.Call(dialog, "ExportToHTML"), file);
                Assert.True(File.Exists(file));

                // Every exported value is then overwritten with a different one, so equality after
                // the import shows the values came from the file.
                dialog.cbInputType.SelectedItem = "4 to 20 mA";
                TestApp.Get<TextBox>(dialog, "txtScalingVoltageDisplay1").Text = "9.9";
                TestApp.Get<CheckBox>(dialog, "cbFailSafe2").Checked = false;
                cjRef.Text = "7.77";
                TestApp.Answer(() => TestApp.Call(dialog, "ImportFromHTML"), file);

                Assert.Equal("0 to 10 V", dialog.cbInputType.SelectedItem);
                Assert.Equal("2.5", TestApp.Get<TextBox>(dialog, "txtScalingVoltageDisplay1").Text);
                Assert.True(TestApp.Get<CheckBox>(dialog, "cbFailSafe2").Checked);
                Assert.Equal(exportedCjRef, cjRef.Text);

                // An RTD export has one sensor cell and one cell for each tag and gives its sensor
                // back, and a saved RTD configuration names the sensor chosen.
                dialog.cbInputType.SelectedIndex = 3;
                dialog.cbTempSensor.SelectedIndex = 1;
                File.Delete(file);
                TestApp.Answer(() => TestApp.Call(dialog, "ExportToHTML"), file);
                Assert.Single(System.Text.RegularExpressions.Regex.Matches(File.ReadAllText(file), "<TS>"));
                Assert.Single(System.Text.RegularExpressions.Regex.Matches(File.ReadAllText(file), "<CJCREF0>"));
                // Sensor 0 is chosen after the export, so reading back index 1 proves the sensor
                // came from the file.
                dialog.cbTempSensor.SelectedIndex = 0;
                TestApp.Answer(() => TestApp.Call(dialog, "ImportFromHTML"), file);
                Assert.Equal(1, dialog.cbTempSensor.SelectedIndex);
                string saved = Path.Combine(Path.GetTempPath(), "rtd.pdc");
                File.Delete(saved);
                TestApp.Answer(() => TestApp.Call(dialog, "saveConfigurationToolStripMenuItem_Click", null, System.EventArgs.Empty), saved);
                Assert.Contains("100 Ohm Pt RTD (392)", File.ReadAllText(saved));
            }
        }

        [Fact]
        public void NumericSettingsPassValidationAndScalingValuesRoundWhateverTheirDigits()
        {
            using (frmSingle form = TestApp.Start(1))
            {
                frmMeterConfig dialog = TestApp.OpenConfig(form, 0);
                // Every listed numeric field is set to "1", which the test expects each of them to
                // accept. ValidateSettings must then show no message and return true.
                foreach (string field in new[] { "txtAdjust", "txtAnalogOutDisplay1", "txtAnalogOutOutput1", "txtAnalogOutDisplay2",
                    "txtAnalogOutOutput2", "txtBypass", "txtCutoff", "txtFilter", "txtInputCurrent", "txtSensorBreak" })
                    TestApp.Get<Control>(dialog, field).Text = "1";
                bool valid = false;
                Assert.Empty(TestApp.Answer(() => valid = (bool)TestApp.Call(dialog, "ValidateSettings")));
                Assert.True(valid);

                string shown;
                // "1234.6" comes back as "1235", so the value is rounded to the nearest whole
                // number rather than cut to 1234.
                dialog.FormatDisplayValue("1234.6", out shown);
                Assert.Equal("1235", shown);
                // With no meter the lock call gets no reply, and says so.
                bool sent = true;
                TestApp.Answer(() => sent = dialog.Upload("21", "0000"));
                Assert.False(sent);
            }
        }
    }
}
