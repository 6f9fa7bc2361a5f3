namespace IXRIRIO.E33_Utils.Trace
{
  /// <summary>
  /// The trace of the FTP transfers with the controllers.
  /// </summary>
  public static class GProTraceFtp
  {
    public static GProTraceChannel Debug = new GProTraceChannel("GrafPro FTP");
  }
}
