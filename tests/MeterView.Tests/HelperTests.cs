using System;
using System.IO;
using MeterView;
using Xunit;

namespace MeterView.Tests
{
    public class HelperTests
    {
        [Fact]
        public void CheckSumOfThePollFunctionCodeIsTheOneThePollFrameCarries()
        {
            // The poll frame is SOH "00" "10" "9F" ETX: "9F" is the checksum of function code "10".
            Assert.Equal("9F", MVHelper.CheckSum("10"));
            // A small result keeps its leading zero: "~" (126) plus "}" (125) is 251, giving 05.
            Assert.Equal("05", MVHelper.CheckSum("~}"));
        }

        [Fact]
        public void BasicFileLogEventHandlerWritesPublishedMessagesWhenShutDown()
        {
            string file = Path.GetTempFileName();
            var handler = new BasicFileLogEventHandler(file);
            handler.setAppend(false);
            handler.Publish(new LoggerMessage { level = 3, level_desc = "INFO", tag = "comm", message = "open", time = DateTime.Now.ToFileTime() });
            handler.Shutdown();

            Assert.EndsWith("[3:INFO (comm)] open ]\r\n", File.ReadAllText(file));
        }
    }
}
