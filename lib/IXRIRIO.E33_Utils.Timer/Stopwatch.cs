namespace IXRIRIO.E33_Utils.Timer
{
  /// <summary>
  /// Measures a split time: Start sets the start (again), GetSplitTimeInMilliseconds gives the
  /// time since then (0 before the first Start).
  /// </summary>
  public partial class Stopwatch
  {
    private System.Diagnostics.Stopwatch m_sw = new System.Diagnostics.Stopwatch();

    public void Start()
    {
      m_sw.Reset();
      m_sw.Start();
    }

    public double GetSplitTimeInMilliseconds()
    {
      return m_sw.Elapsed.TotalMilliseconds;
    }
  }
}
