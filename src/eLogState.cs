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
  /// eStopped is 0, the value an unassigned field of this type holds.
  /// </summary>
  public enum eLogState
  {
    eStopped,
    eRunning,
    ePaused,
  }
}
