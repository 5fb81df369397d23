using System;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using System.Security;
using System.Security.AccessControl;
using System.Security.Permissions;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Media;
using System.ServiceProcess;
using System.Configuration.Install;
using Microsoft.VisualBasic;
using Microsoft.Win32;
using System.Web;


namespace MeterView
{
  public class RelaySwitchEventArgs : EventArgs
  {
    /// <summary>
    /// Flag to indicate meter index; 0-based index
    /// </summary>
    public int meterIndex { get; set; }
    /// <summary>
    /// Flag to indicate value of the relay switch event
    /// </summary>
    public bool status { get; set; }

    /// <summary>
    /// meterIndex is 0-based, so -1 marks args not yet tied to any meter. status stays false.
    /// </summary>
    public RelaySwitchEventArgs()
    {
      meterIndex = -1;
    }
  }
}
