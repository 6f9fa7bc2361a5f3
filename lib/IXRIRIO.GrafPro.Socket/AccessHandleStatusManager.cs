using System.Collections.Generic;

namespace IXRIRIO.GrafPro.Socket
{
  /// <summary>
  /// Advises stations: while the connection manager requests status, it tells its
  /// IStatusManagerNotify the status of each advised station after every request, and keeps the
  /// station's last status text.
  /// </summary>
  public class AccessHandleStatusManager : AccessHandleManager
  {
    class StationState
    {
      internal bool bKnown = false;
      internal TcpProtData.Status status = TcpProtData.Status.NotConnected;
      internal string strRaw = "";
    }

    readonly IStatusManagerNotify m_notify;
    readonly Dictionary<uint, StationState> m_tabStation = new Dictionary<uint, StationState>();

    internal AccessHandleStatusManager(ModulConnectionManager mgr, IStatusManagerNotify notify) : base(mgr)
    {
      m_notify = notify;
    }

    public void AdviseStation(List<uint> listStation)
    {
      lock (m_tabStation)
      {
        foreach (uint uiStation in listStation)
          if (!m_tabStation.ContainsKey(uiStation)) m_tabStation.Add(uiStation, new StationState());
      }
    }

    public void UnAdviseAll()
    {
      lock (m_tabStation) m_tabStation.Clear();
    }

    /// <summary>
    /// The last status text of the station ("" when it gave none or is not advised).
    /// </summary>
    public string Status(uint uiStation)
    {
      StationState s;
      lock (m_tabStation) return m_tabStation.TryGetValue(uiStation, out s) ? s.strRaw : "";
    }

    internal List<uint> AdvisedStations()
    {
      lock (m_tabStation) return m_bDeleted ? new List<uint>() : new List<uint>(m_tabStation.Keys);
    }

    internal void Notify(uint uiStation, TcpProtData.Status status, string strRaw)
    {
      bool bChanged;
      lock (m_tabStation)
      {
        StationState s;
        if (m_bDeleted || !m_tabStation.TryGetValue(uiStation, out s)) return;
        bChanged = !s.bKnown || s.status != status || s.strRaw != strRaw;
        s.bKnown = true;
        s.status = status;
        s.strRaw = strRaw;
      }
      if (m_notify != null) m_notify.StatusManagerNotify(uiStation, status, bChanged);
    }
  }
}
