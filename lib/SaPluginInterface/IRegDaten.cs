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
    /// <summary>The TCP port of the controllers' command channel.</summary>
    int TcpSocketPort { get; }
  }
}
