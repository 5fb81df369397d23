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
using System.Timers;

namespace MeterView
{
  class InvokeFromMe
  {

    /// <summary>
    /// A field-like event, so its delegate sits in a private field named RaiseMe that FireEvent can
    /// read.
    /// </summary>
    public event ElapsedEventHandler RaiseMe;

  }
}
