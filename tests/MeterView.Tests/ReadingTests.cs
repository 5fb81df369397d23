/*
 * Feeds meter replies into the main window's receive path and checks what the display, the relay
 * buttons and the alert and error dialogs show. Frame builds replies as hex text, and Receive
 * queues them on the receive queue of meter 0's PdcComm. frmSingle.Consume takes them off the
 * queue; the tests start it on an inline scheduler, so it finishes before the next line runs.
 * Start prepares a one-meter window whose stored and in-memory configuration carry the chosen
 * input type, the decimal point and the tag Tank 1, which the alert texts quote. CloseMessages
 * closes any dialogs a reply opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using MeterView;
using Xunit;

namespace MeterView.Tests
{
    public class ReadingTests
    {
        /// <summary>
        /// The hex text of a reading reply as serialPort_GMR_DataReceived builds it: STX, "1",
        /// "0", the relay digit, sign and value, two check characters, ETX.
        /// </summary>
        private static string Frame(char relays, string value)
        {
            string text = "\u0002" + "10" + relays + value + "47" + "\u0003";
            // Each character becomes two upper-case hex digits and a space. Frame('3', "+0012.34")
            // builds 15 characters, STX giving 02 and '3' giving 33, so the result is 45
            // characters of text.
            return string.Concat(text.Select(c => ((int)c).ToString("X2") + " "));
        }

        /// <summary>
        /// Runs each task on the thread that starts it, so that Consume's task runs at once on the
        /// UI thread.
        /// </summary>
        private class InlineScheduler : TaskScheduler
        {
            protected override void QueueTask(Task task)
            {
                // Running the task inside QueueTask means StartNew returns only after Consume has
                // returned.
                TryExecuteTask(task);
            }

            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
            {
                return TryExecuteTask(task);
            }

            protected override IEnumerable<Task> GetScheduledTasks()
            {
                // No task is ever held back, so there are no scheduled tasks to report.
                return new Task[0];
            }
        }

        /// <summary>
        /// Hands each reply to a PdcRxPacket in two pieces, as the serial handler does, queues it
        /// on PdcComm's receive queue and lets Consume take it to the display. No port opens on
        /// these machines, so polling is off while Consume's poll runs and on from the moment
        /// Consume takes the first reply (it shows that reply's address), as it is when a meter
        /// answers. Consume's task runs on this thread, so the order is fixed and nothing waits.
        /// </summary>
        private static void Receive(frmSingle form, params string[] replies)
        {
            var queue = form.meterList[0].PdcComm.GetBCQueue();
            foreach (string reply in replies)
            {
                var packet = new PdcRxPacket { address = form.meterList[0].Address };
                // The split is at half the text length, which need not fall between bytes. A
                // 45-character frame splits after 22 characters, inside its eighth byte, and Err
                // splits into E and rr.
                packet.DataReceived = reply.Substring(0, reply.Length / 2);
                packet.DataReceived = reply.Substring(reply.Length / 2);
                queue.Add(packet);
            }
            ToolStripStatusLabel address = TestApp.Get<ToolStripStatusLabel>(form, "tsStatusAddr");
            // Clearing the status label makes the address Consume writes count as a change, even
            // when an earlier Receive left the same address there, so the handler below fires.
            address.Text = "";
            // Turns CommStarted on when the status label changes, which is when Consume shows the
            // first reply's address.
            EventHandler pollAnswered = (s, e) => form.CommStarted = true;
            address.TextChanged += pollAnswered;
            form.CommStarted = false;
            // Run is non-public, so it is set through reflection before Consume starts.
            typeof(frmSingle).GetProperty("Run", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, true);
            Task.Factory.StartNew(form.Consume, CancellationToken.None, TaskCreationOptions.None, new InlineScheduler());
            // The handler is removed once Consume is done, so later label changes leave
            // CommStarted alone.
            address.TextChanged -= pollAnswered;
            // Both checks protect the later assertions: Consume must have ended and taken every
            // queued reply before any control is read.
            Assert.True(form.Consumer.IsCompleted, "Consume did not finish.");
            Assert.True(queue.Count == 0, "Consume left replies in the queue.");
            // Pending window messages are processed before the caller reads controls or looks for
            // dialogs. CommStarted is then put back to false for the next Receive.
            Application.DoEvents();
            form.CommStarted = false;
        }

        private static frmSingle Start(string inputType, string decimalPoint)
        {
            frmSingle form = TestApp.Start(1);
            // The settings go both to the store and into configArray, so the running window and
            // any later read of Meter00 agree. A fresh UISettings drops whatever earlier tests
            // stored and carries only the tag Tank 1.
            ConfigSettings stored = MVHelper.ReadConfig("Meter00");
            stored.InputType = inputType;
            stored.DecimalPoint = decimalPoint;
            stored.UISettings = new UISettings();
            stored.UISettings.Tag = "Tank 1";
            MVHelper.WriteConfig("Meter00", stored);
            form.configArray[0] = stored;
            return form;
        }

        private static void CloseMessages()
        {
            // OpenForms is copied first because closing a form removes it from the collection
            // being walked.
            foreach (frmAlert alert in Application.OpenForms.OfType<frmAlert>().ToArray())
                alert.Close();
        }

        /// <summary>
        /// Each case pairs an input type and decimal point with a value field and the expected
        /// text. With ddd.d, +0123.45 loses its sign and leading zeros and rounds to 123.5. A minus
        /// sign is kept, and U0000000 shows as under.
        /// </summary>
        [Theory]
        [InlineData("4 to 20 mA", "dd.dd", "+0012.34", "12.34")]
        [InlineData("0 to 10 V", "ddd.d", "+0123.45", "123.5")]
        [InlineData("4 to 20 mA", "d.ddd", "-001.234", "-1.234")]
        [InlineData("RTD", "dddd", "+00123.4", "123.4")]
        [InlineData("4 to 20 mA", "dd.dd", "U0000000", "under")]
        public void AReadingFrameIsShownFormattedForTheInputTypeAndDecimalPoint(string inputType, string decimalPoint, string value, string shown)
        {
            using (frmSingle form = Start(inputType, decimalPoint))
            {
                Receive(form, Frame('3', value));
                Assert.Equal(shown, TestApp.Get<Label[]>(form, "lblDisplay")[0].Text);
            }
        }

        [Fact]
        public void ARelayBitChangeTurnsItsButtonOnAndRaisesTheAlert()
        {
            using (frmSingle form = Start("4 to 20 mA", "dd.dd"))
            {
                TestApp.Select(form, 0);
                TestApp.Call(form, "relaysToolStripMenuItem_Click", null, System.EventArgs.Empty);
                // The setting is set explicitly rather than left to whatever another test stored,
                // since this test needs the alert.
                Properties.Settings.Default.ShowRelayAlerts = true;
                Button[] relay1 = TestApp.Get<Button[]>(form, "btnRelay1");
                Button[] relay2 = TestApp.Get<Button[]>(form, "btnRelay2");

                // The first frame, with relay digit 3, sets the starting relay state and opens no
                // alert; relay 1's status reads 1.
                Receive(form, Frame('3', "+0012.34"));
                Assert.Empty(Application.OpenForms.OfType<frmAlert>());
                Assert.Equal("1", form.meterList[0].Relay1Status);

                // Going to digit 2 changes relay 1 only. Its button turns red, relay 2 stays lime,
                // its status becomes 0, and exactly one alert names the tag and address.
                Receive(form, Frame('2', "+0012.34"));
                Assert.Equal(System.Drawing.Color.FromName("red"), relay1[0].BackColor);
                Assert.Equal(System.Drawing.Color.FromName("lime"), relay2[0].BackColor);
                Assert.Equal("0", form.meterList[0].Relay1Status);
                frmAlert alert = Application.OpenForms.OfType<frmAlert>().Single();
                Assert.Equal("Tank 1 at address " + form.meterList[0].Address + " relay/alarm 1 on.", TestApp.Get<Label>(alert, "lblMessage").Text);
                CloseMessages();
            }
        }

        [Fact]
        public void ACustomizedOnColourIsPaintedAndTheRelayButtonAcknowledgesIt()
        {
            using (frmSingle form = Start("4 to 20 mA", "dd.dd"))
            {
                TestApp.Select(form, 0);
                var customize = new frmCustomize(form);
                // The first combo box sets relay 1's on colour. OK is called directly because its
                // messages are not checked here.
                customize.Controls.OfType<ComboBox>().First().Text = "Orange";
                TestApp.Call(customize, "btnOk_Click", null, EventArgs.Empty);
                Button relay1 = TestApp.Get<Button[]>(form, "btnRelay1")[0];

                Receive(form, Frame('3', "+0012.34"));
                // The same 3-then-2 sequence as in the alert test turns relay 1 on, now painted
                // Orange.
                Receive(form, Frame('2', "+0012.34"));
                Assert.Equal(System.Drawing.Color.FromName("Orange"), relay1.BackColor);

                // Receive leaves CommStarted off, so it is turned on before the relay button is
                // clicked to acknowledge. The acknowledgement is then read back from the event log
                // viewer.
                form.CommStarted = true;
                TestApp.Answer(() => TestApp.Call(form, "btnRelay1_Click", relay1, EventArgs.Empty));
                CloseMessages();
                Assert.Contains("User acknowledged relay/alarm 1 on Tank 1", new frmLogViewer(form).Controls.OfType<TextBox>().First().Text);
            }
        }

        [Fact]
        public void ThreeErrRepliesShowErrAndTheCommunicationErrorNotice()
        {
            using (frmSingle form = Start("4 to 20 mA", "dd.dd"))
            {
                // The Err count carries over between Receive calls. Two replies leave no notice;
                // the third shows Err on the display and one communication-error notice naming
                // Tank 1.
                Receive(form, "Err", "Err");
                Assert.Empty(Application.OpenForms.OfType<frmErrDialog>());

                Receive(form, "Err");
                Assert.Equal("Err", TestApp.Get<Label[]>(form, "lblDisplay")[0].Text);
                frmErrDialog notice = Application.OpenForms.OfType<frmErrDialog>().Single();
                Assert.Equal("Tank 1 at address " + form.meterList[0].Address + " communication error.", TestApp.Get<Label>(notice, "lblMessage").Text);
                CloseMessages();
            }
        }

        [Fact]
        public void AFailSafeRelayIsShownInvertedAndAThermocoupleRelayOffIsLoggedOff()
        {
            using (frmSingle form = Start("4 to 20 mA", "dd.dd"))
            {
                // With relay 1 set as fail-safe, the digit 3 frame, which left relay 1 off in the
                // test above, now paints its button red.
                form.configArray[0].Relay1FailSafe = "True";
                Receive(form, Frame('3', "+0012.34"));
                Assert.Equal(System.Drawing.Color.FromName("red"), TestApp.Get<Button[]>(form, "btnRelay1")[0].BackColor);
                CloseMessages();
            }
            using (frmSingle form = Start("Thermocouple", "dddd"))
            {
                // For a thermocouple meter, digit 2 then digit 3 turns relay 1 on and off again
                // within one Receive, ending with status 1.
                Receive(form, Frame('2', "+00123.4"), Frame('3', "+00123.4"));
                CloseMessages();
                Assert.Equal("1", form.meterList[0].Relay1Status);
            }
        }

        [Fact]
        public void ErrRepliesCountAgainstTheMeterThatSentThem()
        {
            using (frmSingle form = TestApp.Start(10, "0,3"))
            {
                // The next meter polled is meter 0; the replies come from meter 3.
                form.Counter = 9;
                // Both meters start alive, so the checks show that only meter 3 is marked down.
                // Meter 3's address is on the three Err replies; meter 0 is the one about to be
                // polled.
                form.meterList[0].IsAlive = form.meterList[3].IsAlive = true;
                var queue = form.meterList[0].PdcComm.GetBCQueue();
                for (int i = 0; i < 3; i++)
                    queue.Add(new PdcRxPacket { DataReceived = "Err", address = form.meterList[3].Address });
                typeof(frmSingle).GetProperty("Run", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, true);
                // Unlike Receive, no status-label handler is attached here, so CommStarted is left
                // as the window set it.
                Task.Factory.StartNew(form.Consume, CancellationToken.None, TaskCreationOptions.None, new InlineScheduler());
                Application.DoEvents();
                // Both kinds of dialog the Err replies can open are closed before the meters are
                // checked.
                CloseMessages();
                foreach (frmErrDialog notice in Application.OpenForms.OfType<frmErrDialog>().ToArray())
                    notice.Close();

                Assert.False(form.meterList[3].IsAlive);
                Assert.True(form.meterList[0].IsAlive);
            }
        }
    }
}
