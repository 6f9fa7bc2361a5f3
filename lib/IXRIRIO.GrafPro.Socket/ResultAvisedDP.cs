using IXRIRIO.E33_Utils;

namespace IXRIRIO.GrafPro.Socket
{
  /// <summary>
  /// The values a station gave for one data point: one section of its answer (items v, s, t, ...).
  /// </summary>
  public class ResultAvisedDP
  {
    public SaProperty PropDP = null;

    internal ResultAvisedDP(SaProperty prop)
    {
      PropDP = prop;
    }
  }
}
