using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using System.Security;
using System.Security.AccessControl;
using System.Security.Permissions;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.ServiceProcess;
using System.Configuration.Install;
using Microsoft.VisualBasic;
using Microsoft.Win32;

namespace MeterView
{
  /// <summary>
  /// eLoggingStopped is 0, so the state reads as stopped until set otherwise.
  /// </summary>
  public enum eLoggingState
  {
    eLoggingStopped,
    eLoggingStarted,
    eLoggingPaused,
    eLoggingResumed,
    eLoggingManual,
  }
}
