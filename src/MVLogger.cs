using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;

namespace MeterView
{
    /// <summary>
    /// This class implements an event logging capability.
    /// </summary>
    public class MVLogger
    {
        private static int MaxLogSize = 512;
        private static int MaxLogAge = 120;     // in seconds
        private static int queueSize = 500;     // Max size of log queue
        static DateTime LastFlushed = DateTime.Now;
        private static MVLogger _instance = null;
        private TextBox loggerTextBox = new TextBox();
        private static Queue<MVLog> logQueue; //Stores the log queue.
        private static string logDir;
        private static string logFileName;

        /// <summary>
        /// This is a private constructor which creates the default log file, moving an
        /// oversized existing log file aside
        /// </summary>
        private MVLogger()
        {
            logDir = System.Environment.GetFolderPath(
                    System.Environment.SpecialFolder.LocalApplicationData) + "\\" +
                    Properties.Settings.Default.CompanyName + "\\Logs";
            logFileName = Path.Combine(logDir, "eventlog.dat");

            // An existing log file larger than the limit is moved to eventlog.da_.

            if (File.Exists(logFileName))
            {
                FileInfo fiFileStat = new FileInfo(logFileName);
                // Rotation uses 50000 bytes, which is separate from the 512-byte MaxLogSize that
                // drives flushing.
                if (fiFileStat.Length > 50000L) 
                {
                    // Any previous backup is deleted first because File.Copy without overwrite
                    // throws when the target exists.
                    if (File.Exists(logDir + "\\eventlog.da_"))
                    {
                         File.Delete(logDir + "\\eventlog.da_");
                    }
                    File.Copy(logFileName, logDir + "\\eventlog.da_");
                    // The log is left absent here; DoPeriodicFlush or the append in FlushLog
                    // creates it again.
                    File.Delete(logFileName);
                }
            }
            else
            {
                if (!Directory.Exists(logDir))
                {
                    Directory.CreateDirectory(logDir);
                }
                File.Create(logFileName).Dispose();  // Create the new file
            }
        }

        /// <summary>
        /// Provides a singleton object for the facility
        /// </summary>
        public static MVLogger Instance
        {
            get
            {
                // The queue is created together with the instance, so LogEvent always finds a
                // queue to lock on.
                if (_instance == null)
                {
                    _instance = new MVLogger();
                    logQueue = new Queue<MVLog>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// This method is used to set the TextBox control, if any, to which events get logged
        /// </summary>
        /// <param name="textBox"></param>
        public void SetLoggerControl(TextBox textBox)
        {
            this.loggerTextBox = textBox;
        }

        /// <summary>
        /// This method implements event logging capability
        /// </summary>
        /// <param name="message">message to log</param>
        /// <param name="forceFlush">true - if immediate flush needed</param>
        public void LogEvent(string message, bool forceFlush=false)
        {
            lock (logQueue)
            {
                MVLog log = new MVLog(message);
                logQueue.Enqueue(log);
                // A flush happens on request, at 500 queued entries, or when DoPeriodicFlush
                // agrees; DoPeriodicFlush runs only when the first two are false.
                if (forceFlush || (logQueue.Count >= queueSize) || 
                    DoPeriodicFlush())
                {
                    FlushLog();
                }
            }
        }

        //Check whether the file age/size exceeds a certain threshold so that I can flush the
        //log to disk.
        private bool DoPeriodicFlush()
        {
            //Check file size and age
            try
            {
                if (!File.Exists(logFileName))
                {
                    File.Create(logFileName).Dispose();  // Create the new file
                }
                FileInfo logFileInfo = new FileInfo(logFileName);
                long logFileSize = logFileInfo.Length;              

                // Once the file holds 512 bytes or more this is true on every call, so from then
                // on each event is written at once.
                if ((DateTime.Now - LastFlushed).TotalSeconds >= MaxLogAge || 
                         logFileSize >= MaxLogSize)
                {
                    // The age clock restarts only when a flush is signalled, so the next age-based
                    // flush comes 120 seconds later.
                    LastFlushed = DateTime.Now;
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                // File errors reach LogEvent callers as ApplicationException carrying only the
                // original message.
                throw new ApplicationException("Exception caught in MVLogger::DoPeriodicFlush: " + ex.Message);
            }
        }

        /// <summary>
        /// Flushes the log queue to the log file.
        /// </summary>
        public void FlushLog()
        {
            lock (logQueue)
            while (logQueue.Count > 0)
            {
                MVLog log = logQueue.Dequeue();
                // The file is reopened in append mode for each entry and created if missing;
                // entries are written in queue order.
                using (FileStream file = File.Open(logFileName, FileMode.Append, FileAccess.Write))
                using (StreamWriter writer = new StreamWriter(file))
                {
                    writer.WriteLine(string.Format("{0}\t{1}", log.LogDateTime, log.Message));
                }
            }
        }
    }
}
