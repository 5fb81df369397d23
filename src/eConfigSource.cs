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
  /// eDefault is 0 and is what an unset field of this type holds.
  /// </summary>
  public enum eConfigSource
  {
    eDefault,
    eUserDefined,
    eSavedConfiguration,
  }
}
