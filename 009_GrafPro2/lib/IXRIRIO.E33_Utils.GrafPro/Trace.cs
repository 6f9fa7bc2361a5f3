using TraceTool;

namespace IXRIRIO.E33_Utils.GrafPro
{
  /// <summary>
  /// The program's trace windows (made by the main window at its start) and whether the
  /// communication with the controllers is traced.
  /// </summary>
  public static class Trace
  {
    public static WinTrace GProTraceMsg;
    public static WinTrace GProTraceErr;
    public static WinTrace GProTraceTcpIp;
    public static WinTrace GProTraceFtp;
    public static WinTrace GProTraceTimer;

    /// <summary>Whether the TCP/IP trace of the controller channel is written.</summary>
    public static bool Trace_TcpIp
    {
      get { return global::IXRIRIO.E33_Utils.Trace.GProTraceTcpIp.Debug.Enabled; }
      set { global::IXRIRIO.E33_Utils.Trace.GProTraceTcpIp.Debug.Enabled = value; }
    }
  }
}
