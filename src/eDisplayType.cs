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
  /// eVoltageOrCurrent is 0, so it is the default for any unset field.
  /// </summary>
  public enum eDisplayType
  {
    eVoltageOrCurrent,
    eTemperature,
    eUnsupported,
  }
}
