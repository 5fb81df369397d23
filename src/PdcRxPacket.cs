/*
 * Builds packets from text chunks fed in through the DataReceived setter, which collects them in a
 * buffer until an "02" is followed by an "03". It then publishes the whole buffer through the
 * getter and raises PacketReceived. The value is set before the event is raised, so handlers
 * reading DataReceived see the new packet.
 */
using System;
using System.Text;

namespace MeterView
{
    public class PdcRxPacket
    {
        /// <summary>
        /// Holds partial input across setter calls; it is cleared only after a packet, an error or
        /// a discard.
        /// </summary>
        public StringBuilder dataReceived;
        /// <summary>
        /// Keeps its last value while a packet is incomplete, unless the buffer holds a repeated
        /// "02" or "03", which sets it to null.
        /// </summary>
        private string         lastPacket;
        public string          address;
        public event OnPacketReceived PacketReceived;
        public MVLogger MVLogWriter = MVLogger.Instance;

        public PdcRxPacket()
        {
            dataReceived = new StringBuilder();
        }

        private void RaisePacketReceived()
        {
            if (PacketReceived != null) PacketReceived();
        }

        public void Clear()
        {
            dataReceived.Clear();
        }

        public string DataReceived
        {
            get
            {
                return lastPacket;
            }

            set
            {
                try
                {
                    dataReceived.Append(value);
                    // A stray "03" before the first "02" is dropped with the text before that "02",
                    // so that it cannot keep the next packet from completing.
                    int firstEtx = dataReceived.ToString().IndexOf("03");
                    int firstStx = dataReceived.ToString().IndexOf("02");
                    // If no "02" is present, firstStx is -1 and nothing is removed. For example,
                    // "0301ab02xx03" has ETX at 0 and STX at 6, so it is trimmed to "02xx03".
                    if (firstEtx >= 0 && firstEtx < firstStx)
                        dataReceived.Remove(0, firstStx);
                    // A buffer that is exactly "Err", or empty after an empty append, is reported
                    // as an error packet.
                    if (dataReceived.ToString() == "Err" || dataReceived.Length == 0)
                    {
                        lastPacket = "Err";
                        RaisePacketReceived();
                        dataReceived.Clear();
                    }
                    else if (dataReceived.ToString().Contains("02") && dataReceived.ToString().Contains("03")
                              && (dataReceived.ToString().IndexOf("02") < dataReceived.ToString().IndexOf("03")))
                    {
                        // Text after the first "03" stays in the published packet.
                        lastPacket = dataReceived.ToString();
                        // Clean up code to make sure the ETX was not missed.
                        if (lastPacket.Length > 45 && (lastPacket.IndexOf("03") > 45))
                        {
                            MVLogWriter.LogEvent("ETX (03) missed, discarding packet...", false);
                        }
                        else
                            RaisePacketReceived();
                        dataReceived.Clear();
                    }

                    else if (dataReceived.ToString().IndexOf("02") != dataReceived.ToString().LastIndexOf("02"))
                        lastPacket = null;
                    else if (dataReceived.ToString().IndexOf("03") != dataReceived.ToString().LastIndexOf("03"))
                        lastPacket = null;
                }
                catch (Exception)
                {
                    // Any exception is reported as "Err", and the buffer is reset.
                    lastPacket = "Err";
                    RaisePacketReceived();
                    dataReceived.Clear();                    
                }
            }
        }
    }
}
