using IXRIRIO.E33_Utils;

namespace IXRIRIO.GrafPro.Datenpunkte
{
  /// <summary>
  /// A data point's values as a controller gave them (a section of its GPI answer, see
  /// IXRIRIO.GrafPro.Socket.ResultAvisedDP): v = value, s = status (0 = good), t = unix time of the
  /// last change.
  /// </summary>
  public class CpsDpkt
  {
    private SaProperty m_prop;

    public CpsDpkt(SaProperty prop)
    {
      m_prop = prop;
    }

    /// <summary>
    /// The time of the last change, the value and the status text ("" when good); true when the
    /// value is a good value that may be shown in the data point's format.
    /// </summary>
    public bool ExtValue(ref long lTime, ref string strValue, ref string strStatus)
    {
      lTime = 0;
      strValue = "";
      strStatus = "";
      if (m_prop == null) return false;
      lTime = GpConvert.ToUInt(m_prop.GetItemString("t"));
      strValue = m_prop.GetItemString("v");
      string strS = m_prop.GetItemString("s").Trim();
      if (strS.Length > 0 && strS != "0")
        strStatus = strS;
      return strValue.Trim().Length > 0 && strStatus.Length == 0;
    }
  }
}
