/*
 * Names the three connection states, from disconnected through connecting to connected.
 */
namespace MeterView
{
  public enum eConnectionState
  {
    eDisconnected,
    eConnecting,
    eConnected,
  }
}
