namespace MeterView
{
  /// <summary>
  /// Base of the log event handlers: Publish hands a message to the handler's log, and Shutdown
  /// lets it release its output through onShutdown.
  /// </summary>
  public abstract class LoggerEventHandler
  {
    public void Publish(LoggerMessage message)
    {
      log(message);
    }

    public void Shutdown()
    {
      onShutdown();
    }

    protected abstract void log(LoggerMessage message);

    protected abstract void onShutdown();
  }
}
