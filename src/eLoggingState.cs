/*
 * Names five logging states: stopped, started, paused, resumed and manual.
 */
namespace MeterView
{
  public enum eLoggingState
  {
    eLoggingStopped,
    eLoggingStarted,
    eLoggingPaused,
    eLoggingResumed,
    eLoggingManual,
  }
}
