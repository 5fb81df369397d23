using System;

namespace MeterView
{
    /// <summary>
    /// This class encapsulated a log event - Callers setting severity and error codes to 0
    /// will receive a much simpler version of the overloaded constructor.
    /// </summary>
    public class MVLog
    {
        /// <summary>
        /// ErrCode and Severity stay 0 with this constructor.
        /// </summary>
        public MVLog(string message)
        {
            this.Message = message;
            // The stamp is taken when the entry is queued, not when it is written, at minute
            // precision, so events within one minute share a stamp.
            this.LogDateTime = DateTime.Now.ToString("MM/dd/yyyy HH:mm");
        }

        public MVLog(int errCode, int severity, string message) {
            this.Message = message;
            this.LogDateTime = DateTime.Now.ToString("MM/dd/yyyy HH:mm");
            this.ErrCode= errCode;
            this.Severity = severity;
        }

        public string Message { get; set; }
        public string LogDateTime { get; set; }
        public int Severity { get; set; }
        public int ErrCode { get; set; }
    }

}
