namespace IXRIRIO.GrafPro.Socket
{
  /// <summary>The kind of a data point whose value is read from the controllers (SaPluginInterface.IItemAdvisedDP).</summary>
  public enum TypItemAdvised
  {
    Signal,
    Parameter,
    /// <summary>A time program (read from its station).</summary>
    Schedule,
    /// <summary>A time plan without station.</summary>
    ZeitPlan,
    /// <summary>An input of the hardware (read from the station of its channel).</summary>
    ZEALEingang,
    /// <summary>A value of a Modbus device (read from the station of its controller).</summary>
    ModbusAnzeige,
  }
}
