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
                foreach (string refused in new[] { "0000", "123", "12a4" })
                {
                    code.Text = refused;
                    Assert.Single(TestApp.Answer(() => TestApp.Call(lockForm, "btnOk_Click", null, System.EventArgs.Empty)));
                    Assert.Equal(DialogResult.None, lockForm.DialogResult);
                }
                code.Text = "4711";
                Assert.Empty(TestApp.Answer(() => TestApp.Call(lockForm, "btnOk_Click", null, System.EventArgs.Empty)));
                Assert.Equal("4711", config.Password);
            }
        }

        [Fact]
        public void ACancelledUnlockGivesAnEmptyPassword()
        {
            using (frmSingle form = TestApp.Start(1))
            {
                var unlock = new frmUnlock(new frmMeterConfig(form));
                unlock.Controls.OfType<TextBox>().First().Text = "4711";
                unlock.Shown += (s, e) => ((Button)unlock.CancelButton).PerformClick();
                Assert.Equal(DialogResult.Cancel, unlock.ShowDialog());
                Assert.Equal(string.Empty, unlock.Password);
            }
        }

        [Fact]
        public void WriteToMeterWithNoMeterEndsInTheLockStatusMessages()
        {
            using (frmSingle form = TestApp.Start(1))
            {
                var config = new frmMeterConfig(form);
                string[] messages = TestApp.Answer(() => TestApp.Call(config, "btnWriteToMeter_Click", null, System.EventArgs.Empty));
                Assert.Equal(new[] { "Error retrieving Lockout status", "Error retrieving lock status from meter. Please try again at a later time." }, messages);
            }
        }

        [Fact]
        public void TheLockFlagIsStoredAndTheNextDialogOpensLocked()
        {
            using (frmSingle form = TestApp.Start(1))
            {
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
            Stopwatch watch = Stopwatch.StartNew();
            MessageBoxEx.Show("timeout", 300);
            Assert.InRange(watch.ElapsedMilliseconds, 250, 5000);
        }
    }
}
