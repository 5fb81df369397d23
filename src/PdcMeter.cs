/*
 * Declares a log message record, a packet callback delegate, the log message kinds, and PdcMeter.
 * PdcMeter ties a meter id, its two-digit address and its display values to a PdcComm link. Port,
 * baud rate and connection state are read and written through that PdcComm.
 */
using System;

namespace MeterView
{
  public struct LoggerMessage
  {
    public int level;
    public String level_desc;
    public String tag;
    public String message;
    public long time;
  }

  public delegate string OnPacketReceived();

  public enum LogMsgType
  {
    Incoming,
    Outgoing,
    Normal,
    Warning,
    Error,
  }

  public class PdcMeter
  {
    public Int32 MeterId { get; set; }
    public String CommPort
    {
      get
      {
        return PdcComm.getPortName();
      }
      set
      {
        if (PdcComm != null)
        {
          if (PdcComm.getPortName() != value)
          {
            if (PdcComm.IsOpen())
              PdcComm.Close();
          }
          PdcComm.setPortName(value);
        }
      }
    }
    public String BaudRate
    {
      get
      {
        return PdcComm.getBaudRate();
      }
      set
      {
        if (PdcComm != null && PdcComm.getBaudRate() != value && PdcComm.IsOpen())
        {
          PdcComm.Close();
        }
        PdcComm.setBaudRate(value);
      }
    }
    public String Address { get; set; }
    public Boolean IsAlive { get; set; }
    public String Tag { get; set; }
    public PdcComm PdcComm { get; set; }
    public frmSingle ParentSingleForm { get; set; }
    
    public String CurrentValue { get; set; }
    public String Relay1Status { get; set; }
    public String Relay2Status { get; set; }

    /// <summary>
    /// volatile, so reads and writes from other threads see the latest value without locking.
    /// </summary>
    public volatile bool IsEnabled;
    public String EngUnits { get; set; }

    public eConnectionState ConnectionState { get { return PdcComm.ConnectionState; } set { PdcComm.ConnectionState = value; } }

    public PdcMeter(frmSingle parent, int Id, String baud = "2400", String port = "COM1")
    {
      IsEnabled = false;
      MeterId = Id;
      ParentSingleForm = parent;
      // PdcComm is still null here, so the setter does nothing; the port reaches the link through
      // Instance below.
      CommPort = port;
      Address = Id.ToString("00");
      PdcComm = MeterView.PdcComm.Instance(this, Convert.ToInt32(baud), Address, port);

    }
  }
}
