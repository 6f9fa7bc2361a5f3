using System.Collections.Generic;
using System.Globalization;

namespace IXRIRIO.E33_Utils.Timer
{
  /// <summary>
  /// Several numbered time measurements: StartTimer(n) starts measurement n, TimeStr(n, format)
  /// gives its time so far in ms, put in place of "$t$" in the format.
  /// </summary>
  public class CalcTimeSpan
  {
    private Dictionary<int, Stopwatch> m_tab = new Dictionary<int, Stopwatch>();

    public void StartTimer(int iNr)
    {
      Stopwatch sw = new Stopwatch();
      m_tab[iNr] = sw;
      sw.Start();
    }

    public string TimeStr(int iNr, string strFormat)
    {
      Stopwatch sw;
      double dMs = m_tab.TryGetValue(iNr, out sw) ? sw.GetSplitTimeInMilliseconds() : 0;
      return (strFormat ?? "$t$").Replace("$t$", dMs.ToString("f3", CultureInfo.InvariantCulture));
    }
  }
}
