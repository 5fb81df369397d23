/*
 * Names display kinds: voltage or current, temperature, or unsupported.
 */
namespace MeterView
{
  public enum eDisplayType
  {
    eVoltageOrCurrent,
    eTemperature,
    eUnsupported,
  }
}
