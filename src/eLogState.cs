/*
 * Names three log states: stopped, running and paused.
 */
namespace MeterView
{
  public enum eLogState
  {
    eStopped,
    eRunning,
    ePaused,
  }
}
