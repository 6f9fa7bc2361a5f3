using System.Net;

namespace IXRIRIO.E33_Utils
{
  public static class TypeCheck
  {
    /// <summary>
    /// True for an IPv4 address in dotted form with four parts ("127.0.0.1"); "0.0.0.0" is not an address.
    /// </summary>
    public static bool IsIpAddr(string strText)
    {
      if (string.IsNullOrEmpty(strText)) return false;
      string[] parts = strText.Trim().Split('.');
      if (parts.Length != 4) return false;
      IPAddress addr;
      if (!IPAddress.TryParse(strText.Trim(), out addr)) return false;
      return !addr.Equals(IPAddress.Any);
    }
  }
}
