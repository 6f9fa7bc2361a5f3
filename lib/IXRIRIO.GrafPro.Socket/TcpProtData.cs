namespace IXRIRIO.GrafPro.Socket
{
  /// <summary>
  /// The answer of a station to one command (see StationConnection for the frames), or the reason
  /// why none came.
  /// </summary>
  public class TcpProtData
  {
    /// <summary>
    /// What the status manager reports about a station (IStatusManagerNotify).
    /// </summary>
    public enum Status
    {
      NotConnected,
      ModulConnected,
      ModulDisconnected,
      ModulOffline,
      KommSperre,
      NotOnline,
      Stop,
      Busy,
      StatusData,
      StatusNichtVergleichbar,
      UnknownType,
      RawDataReceived
    }

    /// <summary>
    /// OK: the station answered; Fehler: it answered with an error (ErrorText); KommFehler: no
    /// answer (no connection, connection lost or timeout; LastExceptionText says why).
    /// </summary>
    public enum StError
    {
      OK,
      Fehler,
      KommFehler
    }

    /// <summary>
    /// The frame head of the answer: command/data type, number of data bytes, ...
    /// </summary>
    public class Tkata
    {
      public ulong TN = 0;
      public uint Station = 0;
      public uint Ticks = 0;
      public uint TypData = 0;
      public uint nData = 0;
    }

    public Tkata RecTkata = new Tkata();
    public byte[] Data = new byte[0];
    public StError StatusData = StError.OK;
    public string ErrorText = "";
    public string LastExceptionText = "";

    public string StatusDataToString()
    {
      switch (StatusData)
      {
        case StError.OK: return "OK";
        case StError.Fehler: return "Station meldet Fehler";
        default: return "Kommunikationsfehler";
      }
    }
  }
}
