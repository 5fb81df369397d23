using System;

namespace MeterView
{
  public class RelaySwitchEventArgs : EventArgs
  {
    /// <summary>
    /// Flag to indicate meter index; 0-based index
    /// </summary>
    public int meterIndex { get; set; }
    /// <summary>
    /// Flag to indicate value of the relay switch event
    /// </summary>
    public bool status { get; set; }

    /// <summary>
    /// meterIndex is 0-based, so -1 marks args not yet tied to any meter. status stays false.
    /// </summary>
    public RelaySwitchEventArgs()
    {
      meterIndex = -1;
    }
  }
}
