namespace MeterView
{
  /// <summary>
  /// Names operation types: configuration, acquisition, or unknown.
  /// </summary>
  public enum eOperationType
  {
    eConfiguration,
    eAcquisition,
    eUnknown,
  }
}
