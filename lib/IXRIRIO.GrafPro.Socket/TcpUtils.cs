using System.Net.NetworkInformation;

namespace IXRIRIO.GrafPro.Socket
{
  public static class TcpUtils
  {
    /// <summary>
    /// True when the address answers an ICMP echo within timeout ms.
    /// </summary>
    public static bool PingTest(string strIpAdr, int timeout)
    {
      try
      {
        using (Ping ping = new Ping())
          return ping.Send(strIpAdr, timeout).Status == IPStatus.Success;
      }
      catch (System.Exception)
      {
        return false;
      }
    }
  }
}
