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
        public void ALaterStartLaysOutTheStoredCountAndReadsTheStoredMetersBack()
        {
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
