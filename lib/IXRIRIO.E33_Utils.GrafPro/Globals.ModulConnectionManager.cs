namespace IXRIRIO.E33_Utils.GrafPro
{
  public static partial class Globals
  {
    /// <summary>
    /// The connection manager to the controllers (an IXRIRIO.GrafPro.Socket.CpuConnectionManager).
    /// </summary>
    public static object ModulConnectionManager;
  }
}
