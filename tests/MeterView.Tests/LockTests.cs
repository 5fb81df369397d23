/*
 * Tests of the lock code rules and the lock flow of frmMeterConfig with no meter attached. They
 * cover which codes frmLockMeter accepts, the messages shown when the lock status cannot be read,
 * the stored Locked flag, the self-closing MessageBoxEx, and how an upload that cannot reach the
 * meter stops. Messages are collected through TestApp.Answer so that no dialog blocks the run.
 */
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using MeterView;
using Xunit;

namespace MeterView.Tests
{
    public class LockTests
    {
        [Fact]
        public void TheLockCodeMustBeFourDigitsOtherThanZeros()
        {
            using (frmSingle form = TestApp.Start(1))
            {
                var config = new frmMeterConfig(form);
                var lockForm = new frmLockMeter(config);
                TextBox code = lockForm.Controls.OfType<TextBox>().First();
                // "0000" and a three-digit code are each refused with exactly one message, and the
                // dialog stays open with DialogResult None.
                foreach (string refused in new[] { "0000", "123" })
                {
                    code.Text = refused;
                    Assert.Single(TestApp.Answer(() => TestApp.Call(lockForm, "btnOk_Click", null, System.EventArgs.Empty)));
                    Assert.Equal(DialogResult.None, lockForm.DialogResult);
                }
                // A valid code shows no message and becomes the config form's Password.
                code.Text = "4711";
                Assert.Empty(TestApp.Answer(() => TestApp.Call(lockForm, "btnOk_Click", null, System.EventArgs.Empty)));
                Assert.Equal("4711", config.Password);
            }
        }

        [Fact]
        public void WriteToMeterWithNoMeterEndsInTheLockStatusMessages()
        {
            using (frmSingle form = TestApp.Start(1))
            {
                var config = new frmMeterConfig(form);
                // With no meter, the lock status read fails, and exactly these two messages arrive
                // in this order.
                string[] messages = TestApp.Answer(() => TestApp.Call(config, "btnWriteToMeter_Click", null, System.EventArgs.Empty));
                Assert.Equal(new[] { "Error retrieving Lockout status", "Error retrieving lock status from meter. Please try again at a later time." }, messages);
            }
        }

        [Fact]
        public void ChangePasswordWithNoMeterEndsInTheLockStatusMessages()
        {
            using (frmSingle form = TestApp.Start(1))
            {
                // The last TextBox is the new code, because frmPassword adds the current code
                // field first.
                var password = new frmPassword(new frmMeterConfig(form));
                password.Controls.OfType<TextBox>().Last().Text = "4711";
                string[] messages = TestApp.Answer(() => TestApp.Call(password, "btnOk_Click", null, System.EventArgs.Empty));
                // Only the first message appears, because frmPassword returns at the failed status
                // read with no further message.
                Assert.Equal(new[] { "Error retrieving Lockout status" }, messages);
                Assert.Equal(DialogResult.None, password.DialogResult);
            }
        }

        [Fact]
        public void TheLockFlagIsStoredAndTheNextDialogOpensLocked()
        {
            using (frmSingle form = TestApp.Start(1))
            {
                // A throwaway dialog sets the flag. A new dialog for the same meter reads it back
                // from storage, and SetUnlocked stores "False".
                new frmMeterConfig(form).SetLocked();
                Assert.Equal("True", MVHelper.ReadConfig("Meter00").Locked);
                frmMeterConfig next = TestApp.OpenConfig(form, 0);
                Assert.True(TestApp.Get<bool>(next, "IsLocked"));
                next.SetUnlocked();
                Assert.Equal("False", MVHelper.ReadConfig("Meter00").Locked);
            }
        }

        [Fact]
        public void TheTimedMessageClosesItself()
        {
            bool closedByTest = false;
            Stopwatch watch = Stopwatch.StartNew();
            using (var fallback = new Timer { Interval = 5000 })
            {
                // Closes the message if its own timer does not, so that the test fails instead of hanging.
                fallback.Tick += (s, e) =>
                {
                    closedByTest = true;
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Text == "MeterView 3").ToArray())
                        box.Close();
                };
                fallback.Start();
                // The stopwatch started before this call, so the elapsed time covers the full 300
                // ms wait. The check below asks for at least 250 ms.
                MessageBoxEx.Show("timeout", 300);
            }
            Assert.False(closedByTest, "The timed message did not close itself.");
            Assert.True(watch.ElapsedMilliseconds >= 250, "The timed message closed before its time.");
        }

        [Fact]
        public void AnUploadThatCannotReachTheMeterStopsAtTheFirstFailureAndSaysSo()
        {
            using (frmSingle form = TestApp.Start(1))
            {
                frmMeterConfig dialog = TestApp.OpenConfig(form, 0);
                // The nested sequences stop with the first command that fails, on the full count.
                string[] messages = TestApp.Answer(() => dialog.Upload30Settings());
                Assert.Equal(new[] { "A communication error occurred. Please try your command again." }, messages);
                Assert.Equal(37, TestApp.Get<int>(dialog, "TotalQueries"));

                // UploadSettings ends with a message that starts with its own name, whatever
                // messages come before it.
                messages = TestApp.Answer(() => TestApp.Call(dialog, "UploadSettings"));
                Assert.StartsWith("Exception caught in UploadSettings", messages.Last());
            }
        }
    }
}
