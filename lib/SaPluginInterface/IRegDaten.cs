namespace SaPluginInterface
{
  /// <summary>
  /// The program's settings as the main window hands them out (implemented by IXRIRIO.GrafPro.RegDaten).
  /// Times are in milliseconds.
  /// </summary>
  public interface IRegDaten
  {
    uint MaxCpuInProject { get; }
    uint CmdM_SendCmdTimeout { get; }
    uint DpM_SendCmdTimeout { get; }
    int TcpSocketSendTimeout { get; }
    int TcpSocketReceiveTimeout { get; }
    int TcpSocketSendBuffSizeInKB { get; }
    int TcpSocketReceiveBuffSizeInKB { get; }
    /// <summary>The language of the program's texts (e.g. "deu").</summary>
    string Language { get; }
    /// <summary>The settings as text, one "name=value" a line, lines ended by strTrenner.</summary>
    string XmlDatenToString(string strTrenner);
    /// <summary>The TCP port of the controllers' command channel.</summary>
    int TcpSocketPort { get; }
  }
}
