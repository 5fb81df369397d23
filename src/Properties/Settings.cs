using System.CodeDom.Compiler;
using System.Configuration;

namespace MeterView.Properties
{
  [GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
  internal sealed class Settings : ApplicationSettingsBase
  {

    private static Settings defaultInstance = ((Settings)(SettingsBase.Synchronized(new Settings())));

    public static Settings Default
    {
      get
      {
        return defaultInstance;
      }
    }

    public Settings()
    {
      // Mono's settings provider writes a setting that was never read as an empty value, so each
      // one is read before a save.
      SettingsSaving += new SettingsSavingEventHandler(this.Settings_SettingsSaving);
    }

    private void Settings_SettingsSaving(object sender, System.ComponentModel.CancelEventArgs e)
    {
      foreach (SettingsProperty property in Properties)
      {
        object value = this[property.Name];
      }
    }

    // Placeholder company values: they name no real company. CompanyName is also the folder
    // under the local application data folder that holds the meters' files and the logs.
    [ApplicationScopedSetting, DefaultSettingValue("MeterViewCompany")]
    public string CompanyName { get { return (string)this["CompanyName"]; } }

    [ApplicationScopedSetting, DefaultSettingValue("MeterView 3")]
    public string CompanyProgramName { get { return (string)this["CompanyProgramName"]; } }

    [ApplicationScopedSetting, DefaultSettingValue("Panel Meter")]
    public string CompanyModelName { get { return (string)this["CompanyModelName"]; } }

    [ApplicationScopedSetting, DefaultSettingValue("Company address")]
    public string CompanyAddress { get { return (string)this["CompanyAddress"]; } }

    [ApplicationScopedSetting, DefaultSettingValue("Company phone number")]
    public string CompanyPhoneNumber { get { return (string)this["CompanyPhoneNumber"]; } }

    [ApplicationScopedSetting, DefaultSettingValue("https://example.com/")]
    public string CompanyWebPage { get { return (string)this["CompanyWebPage"]; } }

    [UserScopedSetting, DefaultSettingValue("")]
    public string ActiveMeters { get { return (string)this["ActiveMeters"]; } set { this["ActiveMeters"] = value; } }

    [UserScopedSetting, DefaultSettingValue("")]
    public string ApplicationVersion { get { return (string)this["ApplicationVersion"]; } set { this["ApplicationVersion"] = value; } }

    [UserScopedSetting, DefaultSettingValue("False")]
    public bool Configured { get { return (bool)this["Configured"]; } set { this["Configured"] = value; } }

    [UserScopedSetting, DefaultSettingValue("")]
    public string FirmwareRevision { get { return (string)this["FirmwareRevision"]; } set { this["FirmwareRevision"] = value; } }

    [UserScopedSetting, DefaultSettingValue("")]
    public string FirmwareVersion { get { return (string)this["FirmwareVersion"]; } set { this["FirmwareVersion"] = value; } }

    [UserScopedSetting, DefaultSettingValue("2000")]
    public string LogTimerInterval { get { return (string)this["LogTimerInterval"]; } set { this["LogTimerInterval"] = value; } }

    [UserScopedSetting, DefaultSettingValue("COM1")]
    public string PortName { get { return (string)this["PortName"]; } set { this["PortName"] = value; } }

    [UserScopedSetting, DefaultSettingValue("")]
    public string ProductId { get { return (string)this["ProductId"]; } set { this["ProductId"] = value; } }

    [UserScopedSetting, DefaultSettingValue("True")]
    public bool ShowRelayAlerts { get { return (bool)this["ShowRelayAlerts"]; } set { this["ShowRelayAlerts"] = value; } }

    [UserScopedSetting, DefaultSettingValue("1")]
    public int TotalMeters { get { return (int)this["TotalMeters"]; } set { this["TotalMeters"] = value; } }
  }
}
