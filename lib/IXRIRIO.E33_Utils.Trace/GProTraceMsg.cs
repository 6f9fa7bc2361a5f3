namespace IXRIRIO.E33_Utils.Trace
{
  /// <summary>
  /// A trace channel: Send writes a line to the .NET trace listeners while the channel is enabled.
  /// </summary>
  public class GProTraceChannel
  {
    private string m_strName;

    public bool Enabled = true;

    public GProTraceChannel(string strName)
    {
      m_strName = strName;
    }

    public void Send(string strText)
    {
      if (Enabled)
        System.Diagnostics.Trace.WriteLine(m_strName + ": " + strText);
    }
  }

  /// <summary>
  /// The program's trace of its work (load, save, checks).
  /// </summary>
  public static class GProTraceMsg
  {
    public static GProTraceChannel Debug = new GProTraceChannel("GrafPro");
  }

  /// <summary>
  /// The trace of the communication with the controllers.
  /// </summary>
  public static class GProTraceTcpIp
  {
    public static GProTraceChannel Debug = new GProTraceChannel("GrafPro TCP/IP");
  }
}
