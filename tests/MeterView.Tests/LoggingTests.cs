/*
 * Tests of frmSingle's data logging, driven through its private handlers and timers called
 * directly. ClickStart presses the Start button and answers the file dialog with the given names;
 * a second press with no names ends a run before the file is read. The tests cover the HTML log
 * layout, the debug-mode text log, the Manual interval, and a cancelled file dialog leaving
 * logging off.
 */
using System.IO;
using System.Windows.Forms;
using MeterView;
using Xunit;

namespace MeterView.Tests
{
    public class LoggingTests
    {
        private static void ClickStart(frmSingle form, params string[] files)
        {
            Button start = TestApp.Get<Button>(form, "btnStartLog");
            // With no file names passed, the file dialog goes unanswered. The last test relies on
            // this to act as a cancelled dialog.
            TestApp.Answer(() => TestApp.Call(form, "btnStartLog_Click", start, System.EventArgs.Empty), files);
        }

        [Fact]
        public void AnHtmlLogGetsItsHeaderAFirstRowATimerRowAndItsClosingTags()
        {
            using (frmSingle form = TestApp.Start(10, "0,3"))
            {
                string file = Path.Combine(Path.GetTempPath(), "log.htm");
                File.Delete(file);
                ClickStart(form, file);
                // The timer handler is called directly with nulls, so one timed row is written
                // without waiting for a tick.
                TestApp.Call(form, "loggingTimer_Elapsed", null, null);
                ClickStart(form);

                string log = File.ReadAllText(file);
                Assert.Contains("<td><center><b>Relay 2</b></center></td>", log);
                // a first row and a timer row for each of meters 0 and 3
                Assert.Equal(4, log.Split(new[] { "<tr><td>" }, System.StringSplitOptions.None).Length - 1);
                Assert.EndsWith("</table></center></table></body></html>" + System.Environment.NewLine, log);
            }
        }

        [Fact]
        public void TheDebugModeTextLogGetsAFirstRowAndATimerRow()
        {
            // debugMode makes the log a text file, whose timer handler is
            // loggingTimerText_Elapsed.
            using (frmSingle form = TestApp.Start(1, "0", debugMode: true))
            {
                string file = Path.Combine(Path.GetTempPath(), "log.txt");
                File.Delete(file);
                ClickStart(form, file);
                Assert.True(TestApp.Get<System.Timers.Timer>(form, "loggingTimer").Enabled);
                TestApp.Call(form, "loggingTimerText_Elapsed", null, null);
                ClickStart(form);

                string[] rows = File.ReadAllLines(file);
                Assert.Equal(2, rows.Length);
                // The timed row ends in a tab, so every field, the last one included, is followed
                // by a tab.
                Assert.EndsWith("\t", rows[1]);
            }
        }

        [Fact]
        public void AManualIntervalTakesOtherUnitsStartsNoTimerAndItsLogPressAddsARowToTheTextLog()
        {
            using (frmSingle form = TestApp.Start(1, "0", debugMode: true))
            {
                string file = Path.Combine(Path.GetTempPath(), "manual.txt");
                File.Delete(file);
                TestApp.Get<ComboBox>(form, "cbInterval").SelectedItem = "Manual";
                TestApp.Get<ComboBox>(form, "cbIntervalUnits").SelectedItem = "minutes";
                ClickStart(form, file);
                // With a Manual interval no timer runs, and the pause button reads "&Log" instead.
                // One press adds one row, so the file holds the first row and the manual one.
                Assert.False(TestApp.Get<System.Timers.Timer>(form, "loggingTimer").Enabled);
                Button log = TestApp.Get<Button>(form, "btnPauseLog");
                Assert.Equal("&Log", log.Text);
                Assert.Empty(TestApp.Answer(() => TestApp.Call(form, "btnPauseLog_Click", log, System.EventArgs.Empty)));
                ClickStart(form);

                Assert.Equal(2, File.ReadAllLines(file).Length);
            }
        }

        [Fact]
        public void ACancelledFileDialogLeavesLoggingStopped()
        {
            using (frmSingle form = TestApp.Start(1))
            {
                Button start = TestApp.Get<Button>(form, "btnStartLog");
                string[] messages = TestApp.Answer(() => TestApp.Call(form, "btnStartLog_Click", start, System.EventArgs.Empty));
                // With no file name given, this exact message appears, the button keeps its
                // "&Start" text and the timer stays off.
                Assert.Equal(new[] { "A valid log file name is required. Please try again." }, messages);
                Assert.Equal("&Start", start.Text);
                Assert.False(TestApp.Get<System.Timers.Timer>(form, "loggingTimer").Enabled);
            }
        }
    }
}
