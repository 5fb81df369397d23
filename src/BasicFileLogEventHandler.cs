using System;

namespace MeterView
{
	/// <summary>
	/// Simple event handler that writes to a text file
	/// given to the constructor.
	/// 
	/// A lot of this basic capability will be handled by
	/// the common logging infrastructure.
	/// </summary>
	public class BasicFileLogEventHandler : LoggerEventHandler
	{
		/// <summary>
		/// Opens the given file for writing; a null file name
		/// leaves the handler without output.
		/// </summary>
		/// <param name="filename"></param>
		public BasicFileLogEventHandler(string filename)
		{
			if(filename!=null) 
			{
				System.IO.FileMode fMode;

				if(this.append)fMode=System.IO.FileMode.Append;
				else fMode=System.IO.FileMode.Create;

				// FileShare.Read lets other programs read the log while it stays open for writing.
				System.IO.FileStream     fs = new System.IO.FileStream(filename,fMode,
					System.IO.FileAccess.Write,System.IO.FileShare.Read);

				// Output is buffered up to 4096 characters and reaches the file only when the
				// buffer fills or onShutdown flushes it.
				stream=new System.IO.StreamWriter(fs,System.Text.Encoding.UTF8,4096);
			}
			
		}

		private bool append = true;

		public void setAppend(bool flag) {this.append = flag; }
		public bool getAppend() { return this.append; } 
		/// <summary>
		/// Internal log message routine that the base class will call.
		/// </summary>
		/// <param name="message"></param>
		protected override void log(LoggerMessage message)
		{
			if(stream==null)return;

			// message.time is read as a Windows file time and shown as local time in the current
			// culture's format.
			DateTime time=DateTime.FromFileTime(message.time);
			string timestr=time.ToString();

			// For example, level 3, level_desc "INFO", tag "comm" and message "open" give "[<time>
			// [3:INFO (comm)] open ]".
			this.stream.Write("[" + timestr + 
				" [" + message.level + 
				":" + message.level_desc  + 
				" (" + message.tag + ")] "+
				message.message + " ]\r\n");
		}
		
		/// <summary>
		/// This overload is called by the base object subject
		/// to the methods in the web to which this overload is
		/// hooked.
		/// </summary>
		protected override void onShutdown() {
			if(this.stream!=null) {
				this.stream.Flush();
				this.stream.Close();
			}
		}

		
		/// <summary>
		/// Note the true base name for this must be pulled in from some
		/// configuration source.
		/// </summary>
		private System.IO.StreamWriter stream;
	}
}
