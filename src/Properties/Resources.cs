using System.Drawing;

namespace MeterView.Properties
{
  /// <summary>
  /// The images frmSingle's designer reads, embedded from the Resources folder. Both are blank
  /// placeholders.
  /// </summary>
  internal static class Resources
  {
    private static Bitmap Image(string name)
    {
      return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("MeterView.Resources." + name));
    }

    internal static Bitmap calendar { get { return Image("calendar.png"); } }

    internal static Bitmap logo { get { return Image("logo.png"); } }
  }
}
