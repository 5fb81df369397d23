using System;
using System.IO;
using System.Threading.Tasks;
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

        [Fact]
        public void ProtocolTextRoundTripsAndStopsAtTheEndMarker()
        {
            // 'A' encodes below 0x10 and keeps two digits, so decoding gives the text back.
            Assert.Equal("ABC", MVHelper.DecodeData(MVHelper.EncodeData("ABC")));
            // What follows an ETX ("03") is not part of the reply.
            Assert.Equal("1\u0003", MVHelper.Hex2DecString("31 03 41 42"));
        }

        [Fact]
        public void ASettingStoredForAMeterWithNoFileIsSaved()
        {
            File.Delete(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData),
                Properties.Settings.Default.CompanyName, "Meter97.json"));
            TestApp.Answer(() =>
            {
                MVHelper.UpdateConfigSetting(97, "Locked", "True");
                MVHelper.UpdateConfig("Meter97", "DecimalPoint", "d.ddd");
            });

            ConfigSettings stored = MVHelper.ReadConfig("Meter97");
            Assert.Equal("True", stored.Locked);
            Assert.Equal("d.ddd", stored.DecimalPoint);
        }

        [Fact]
        public void TheEventLogFileIsClosedOnceCreated()
        {
            string file = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData),
                Properties.Settings.Default.CompanyName, "Logs", "eventlog.dat");
            File.Delete(file);
            MVHelper.CreateEventLogFile();
            File.Open(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
        }

        [Fact]
        public void CountersStepAtomicallyFromManyThreads()
        {
            Counter counter = new Counter();
            Parallel.For(0, 200000, i => { counter++; counter--; counter++; });
            Assert.Equal(200000, (int)counter);
        }

        [Fact]
        public void APacketIsDeliveredOnlyWhenItsEndMarkerIsInPlace()
        {
            var packet = new PdcRxPacket();
            var delivered = new System.Collections.Generic.List<string>();
            packet.PacketReceived += () => { delivered.Add(packet.DataReceived); return packet.DataReceived; };
            // A stray ETX before the STX does not hold back the packet that follows it.
            packet.DataReceived = "03 ";
            packet.DataReceived = "02 31 30 03 ";
            // An ETX past position 45 is a missed one: the packet is discarded.
            packet.DataReceived = "02 " + string.Concat(System.Linq.Enumerable.Repeat("31 ", 16)) + "03 ";

            Assert.Equal(new[] { "02 31 30 03 " }, delivered);
        }
    }
}
