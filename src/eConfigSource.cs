/*
 * Names three configuration sources: defaults, user-defined values and a saved configuration.
 */
namespace MeterView
{
  public enum eConfigSource
  {
    eDefault,
    eUserDefined,
    eSavedConfiguration,
  }
}
