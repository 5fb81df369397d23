/*
 * Starts the app on a single form, where a lone "-d" argument turns on debug mode. Any exception
 * that escapes the message loop is shown in an error box before the app exits.
 */
using System;
using System.Windows.Forms;

namespace MeterView
{
  static class Program
  {
    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    /// 

    [STAThread]
    static void Main(string[] args)
    {
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      bool debugMode = false;

      // Only a single argument is checked; "-d" alongside other arguments leaves debug mode off.
      if (args.Length == 1)
      {
        if (args[0] == "-d")
          debugMode = true;
      }

      MeterView.frmSingle frmInstance = new MeterView.frmSingle(debugMode);

      try
      {
        Application.Run(frmInstance);
      }
      catch (Exception ex)
      {
        string errMsg = "A fatal exception has occurred. Please contact " + MeterView.Properties.Settings.Default.CompanyName + " Technical Support. : " + ex.Message;
        MessageBox.Show(errMsg, MeterView.Properties.Settings.Default.CompanyProgramName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        Application.Exit();
      }
    }
  }

}
