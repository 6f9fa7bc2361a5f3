using System.Collections.Generic;
using System.Drawing;
using IXRIRIO.E33_Utils;

namespace IXRIRIO.GrafPro.Bauplan
{
  /// <summary>
  /// The drawing data of an object in a plan ("Bauplan"): parts separated by tabs, each part a
  /// name and its values separated by ';', e.g. "LinkStroke;10;20;10;40\tVerbNr;3".
  /// </summary>
  public class SaBauPlan
  {
    private Dictionary<string, object> m_tabParts = new Dictionary<string, object>();

    public SaBauPlan(string strBauPlan)
    {
      foreach (string strPart in (strBauPlan ?? "").Split('\t'))
      {
        string[] values = strPart.Split(';');
        string strName = values[0].Trim();
        if (strName.Length == 0 || m_tabParts.ContainsKey(strName)) continue;
        if (strName == SaLinkStrokeBP.NAME)
          m_tabParts.Add(strName, new SaLinkStrokeBP(values));
        else
          m_tabParts.Add(strName, values);
      }
    }

    /// <summary>
    /// The part of that name (a SaLinkStrokeBP for "LinkStroke", else its values as string[]); null when absent.
    /// </summary>
    public object this[string strName]
    {
      get
      {
        object o;
        return m_tabParts.TryGetValue(strName, out o) ? o : null;
      }
    }
  }

  /// <summary>
  /// The course of a connection line: its points.
  /// </summary>
  public class SaLinkStrokeBP
  {
    public const string NAME = "LinkStroke";

    public List<PointF> Points = new List<PointF>();

    public SaLinkStrokeBP(string[] values)
    {
      for (int i = 1; i + 1 < values.Length; i += 2)
        Points.Add(new PointF(GpConvert.ToFloat(values[i]), GpConvert.ToFloat(values[i + 1])));
    }
  }
}
