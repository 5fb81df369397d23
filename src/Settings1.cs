using System.CodeDom.Compiler;
using System.Configuration;

namespace MeterView
{
  [GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
  internal sealed class Settings1 : ApplicationSettingsBase
  {

    private static Settings1 defaultInstance = ((Settings1)(SettingsBase.Synchronized(new Settings1())));

    public static Settings1 Default
    {
      get
      {
        return defaultInstance;
      }
    }
  }
}
