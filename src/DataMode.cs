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
  /// Text is 0 and so the default; Hex is 1.
  /// </summary>
  public enum DataMode
  {
    Text,
    Hex,
  }
}
