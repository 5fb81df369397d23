/*
 * Names run statuses: stopped, started, or unknown.
 */
namespace MeterView
{
  public enum eRunStatus
  {
    eStopped,
    eStarted,
    eUnknown,
  }
}
