using System.Linq;
using System.Reflection;
using System.Threading;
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
            return string.Concat(text.Select(c => ((int)c).ToString("X2") + " "));
        }

        /// <summary>
        /// Hands each reply to a PdcRxPacket in two pieces, as the serial handler does, queues it
        /// on PdcComm's receive queue and lets Consume take it to the display. No port opens on
        /// these machines, so polling is off while Consume's poll runs and on once the queue is
        /// taken, as it is when a meter answers.
        /// </summary>
        private static void Receive(frmSingle form, params string[] replies)
        {
            var queue = form.meterList[0].PdcComm.GetBCQueue();
            foreach (string reply in replies)
            {
                var packet = new PdcRxPacket { address = form.meterList[0].Address };
                packet.DataReceived = reply.Substring(0, reply.Length / 2);
                packet.DataReceived = reply.Substring(reply.Length / 2);
                queue.Add(packet);
            }
            form.CommStarted = false;
            typeof(frmSingle).GetProperty("Run", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, true);
            form.Consume();
            while (queue.Count > 0)
                Thread.Sleep(10);
            form.CommStarted = true;
            while (!form.Consumer.IsCompleted)
                Application.DoEvents();
            Application.DoEvents();
            form.CommStarted = false;
        }

        private static frmSingle Start(string inputType, string decimalPoint)
        {
            frmSingle form = TestApp.Start(1);
            ConfigSettings stored = MVHelper.ReadConfig("Meter00");
            stored.InputType = inputType;
            stored.DecimalPoint = decimalPoint;
            stored.UISettings.Tag = "Tank 1";
            MVHelper.WriteConfig("Meter00", stored);
            form.configArray[0] = stored;
            return form;
        }

        private static void CloseMessages()
        {
            foreach (frmAlert alert in Application.OpenForms.OfType<frmAlert>().ToArray())
                alert.Close();
        }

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
                Properties.Settings.Default.ShowRelayAlerts = true;
                Button[] relay1 = TestApp.Get<Button[]>(form, "btnRelay1");
                Button[] relay2 = TestApp.Get<Button[]>(form, "btnRelay2");

                Receive(form, Frame('3', "+0012.34"));
                Assert.Empty(Application.OpenForms.OfType<frmAlert>());
                Assert.Equal("1", form.meterList[0].Relay1Status);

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
        public void ThreeErrRepliesShowErrAndTheCommunicationErrorNotice()
        {
            using (frmSingle form = Start("4 to 20 mA", "dd.dd"))
            {
                Receive(form, "Err", "Err");
                Assert.Empty(Application.OpenForms.OfType<frmErrDialog>());

                Receive(form, "Err");
                Assert.Equal("Err", TestApp.Get<Label[]>(form, "lblDisplay")[0].Text);
                frmErrDialog notice = Application.OpenForms.OfType<frmErrDialog>().Single();
                Assert.Equal("Tank 1 at address " + form.meterList[0].Address + " communication error.", TestApp.Get<Label>(notice, "lblMessage").Text);
                CloseMessages();
            }
        }
    }
}
