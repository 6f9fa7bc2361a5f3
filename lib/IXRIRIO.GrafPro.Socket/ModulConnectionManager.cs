using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;

namespace IXRIRIO.GrafPro.Socket
{
  /// <summary>
  /// The connections to the stations of the plant (one StationConnection per station, see there for
  /// the frames), the access handles that send over them, and the status polling of the stations the
  /// status managers advise.
  /// </summary>
  public class ModulConnectionManager
  {
    /// <summary>
    /// The status a status manager reports when a station answered the status request.
    /// </summary>
    public const TcpProtData.Status RawDataReceivedStatus = TcpProtData.Status.RawDataReceived;

    /// <summary>
    /// The TCP port of the controllers' command channel when the settings give none.
    /// </summary>
    public const int DefaultPort = 50200;

    internal const uint CMD_STATUS = 1;

    readonly uint m_uiMaxCpu;
    readonly Dictionary<uint, StationConnection> m_tabStation = new Dictionary<uint, StationConnection>();
    readonly Dictionary<uint, int> m_tabPingTimeout = new Dictionary<uint, int>();
    readonly Dictionary<uint, bool> m_tabKommSperre = new Dictionary<uint, bool>();
    readonly Dictionary<uint, DateTime> m_tabNextStatus = new Dictionary<uint, DateTime>();
    readonly List<uint> m_listStatusPending = new List<uint>();
    readonly Dictionary<uint, AccessHandleManager> m_tabHandle = new Dictionary<uint, AccessHandleManager>();
    readonly Thread m_thrdStatus;
    uint m_uiLastHandle = 0;
    long m_lLastTN = 0;
    volatile bool m_bTerminated = false;
    volatile bool m_bOnline = false;
    volatile bool m_bRequestStatus = false;
    volatile bool m_bRequestDpCycleEnabled = true;
    ulong m_ulStatusRequestTime = 7000;

    protected ModulConnectionManager(uint uiMaxCpu)
    {
      m_uiMaxCpu = uiMaxCpu;
      m_thrdStatus = new Thread(StatusLoop);
      m_thrdStatus.IsBackground = true;
      m_thrdStatus.Name = "GrafPro station status";
      m_thrdStatus.Start();
    }

    #region settings (ms / KB; CpuConnectionManager takes them from the program's settings)

    internal virtual int CmdTimeout { get { return 5000; } }
    internal virtual int DpTimeout { get { return 5000; } }
    internal virtual int SendTimeout { get { return 8000; } }
    internal virtual int ReceiveTimeout { get { return 8000; } }
    internal virtual int SendBuffSizeInKB { get { return 10; } }
    internal virtual int ReceiveBuffSizeInKB { get { return 10; } }
    internal virtual int Port { get { return DefaultPort; } }

    #endregion

    #region state

    /// <summary>
    /// Online mode of the program. Going offline stops the status requests and closes the
    /// connections (the next command opens its connection again); going online allows the
    /// data-point requests again.
    /// </summary>
    public bool Online
    {
      get { return m_bOnline; }
      set
      {
        m_bOnline = value;
        if (value) m_bRequestDpCycleEnabled = true;
        else
        {
          m_bRequestStatus = false;
          lock (m_tabStation)
            foreach (StationConnection con in m_tabStation.Values) con.Close();
        }
      }
    }

    /// <summary>
    /// While set, the advised stations are asked for their status every StatusRequestTimeInMS.
    /// </summary>
    public bool RequestStatus
    {
      get { return m_bRequestStatus; }
      set { m_bRequestStatus = value; }
    }

    public ulong StatusRequestTimeInMS
    {
      get { lock (m_tabStation) return m_ulStatusRequestTime; }
      set { lock (m_tabStation) m_ulStatusRequestTime = value; }
    }

    /// <summary>
    /// Cleared, the data-point managers send no requests (until set again or the next going online).
    /// </summary>
    public bool RequestDpCycleEnabled
    {
      get { return m_bRequestDpCycleEnabled; }
      set { m_bRequestDpCycleEnabled = value; }
    }

    /// <summary>
    /// Before a connection to the station is opened, its address must answer a ping within this
    /// time (0: no ping).
    /// </summary>
    public void SetPingTimeout(uint uiStation, int iTimeout)
    {
      lock (m_tabStation) m_tabPingTimeout[uiStation] = iTimeout;
    }

    internal int GetPingTimeout(uint uiStation)
    {
      int iTimeout;
      lock (m_tabStation) return m_tabPingTimeout.TryGetValue(uiStation, out iTimeout) ? iTimeout : 0;
    }

    /// <summary>
    /// Communication lock: no commands go to a locked station, and its status is reported as
    /// KommSperre.
    /// </summary>
    public void SetCommStatusConnectionSocket(uint uiStation, bool bKommSperre)
    {
      lock (m_tabStation) m_tabKommSperre[uiStation] = bKommSperre;
    }

    bool IsKommSperre(uint uiStation)
    {
      bool b;
      lock (m_tabStation) return m_tabKommSperre.TryGetValue(uiStation, out b) && b;
    }

    /// <summary>
    /// Sets the stations (station number -> IP address) the commands can go to. Stations no longer
    /// in the table lose their connection, a changed address connects anew. Entries that are no IP
    /// address, and those beyond the number of CPUs allowed, are left out. Returns the number of
    /// stations set.
    /// </summary>
    public int UpdateConfigSocketsWithTabCPU(Hashtable tabStationIpAdr)
    {
      Dictionary<uint, string> tabNew = new Dictionary<uint, string>();
      foreach (DictionaryEntry entry in tabStationIpAdr)
      {
        IPAddress adr;
        string strIpAdr = entry.Value as string;
        if (tabNew.Count >= m_uiMaxCpu || strIpAdr == null || !IPAddress.TryParse(strIpAdr, out adr)) continue;
        tabNew[Convert.ToUInt32(entry.Key)] = strIpAdr;
      }
      lock (m_tabStation)
      {
        if (m_bTerminated) return 0;
        foreach (uint uiStation in new List<uint>(m_tabStation.Keys))
        {
          if (tabNew.ContainsKey(uiStation)) continue;
          m_tabStation[uiStation].Stop();
          m_tabStation.Remove(uiStation);
        }
        foreach (KeyValuePair<uint, string> item in tabNew)
        {
          StationConnection con;
          if (!m_tabStation.TryGetValue(item.Key, out con))
            m_tabStation.Add(item.Key, new StationConnection(this, item.Key, item.Value));
          else if (con.IpAdr != item.Value)
            con.Reconnect(item.Value);
        }
        return m_tabStation.Count;
      }
    }

    /// <summary>
    /// The socket settings changed: every connection is opened anew before its next command.
    /// </summary>
    protected void ReconnectAll()
    {
      lock (m_tabStation)
      {
        foreach (StationConnection con in m_tabStation.Values) con.Reconnect(con.IpAdr);
      }
    }

    /// <summary>
    /// Closes all connections and ends the threads (end of the program).
    /// </summary>
    public void Terminate()
    {
      lock (m_tabStation)
      {
        m_bTerminated = true;
        foreach (StationConnection con in m_tabStation.Values) con.Stop();
        m_tabStation.Clear();
      }
    }

    #endregion

    #region access handles

    /// <summary>
    /// owner: the object the handle works for (the handle needs nothing of it).
    /// </summary>
    public AccessHandleCmdManager CreateAccessCmdManager(object owner)
    {
      return (AccessHandleCmdManager)AddHandle(new AccessHandleCmdManager(this));
    }

    /// <summary>
    /// A handle that reads data points from the stations (the owner, e.g. an editing dialog, needs
    /// nothing of it); only a CpuConnectionManager knows the stations of the plans.
    /// </summary>
    public AccessHandleDpManager CreateAccessDpManager(object owner)
    {
      return (AccessHandleDpManager)AddHandle(new AccessHandleDpManager((CpuConnectionManager)this));
    }

    public AccessHandleStatusManager CreateAccessStatusManager(IStatusManagerNotify notify)
    {
      return (AccessHandleStatusManager)AddHandle(new AccessHandleStatusManager(this, notify));
    }

    AccessHandleManager AddHandle(AccessHandleManager handle)
    {
      lock (m_tabHandle)
      {
        handle.m_uiId = ++m_uiLastHandle;
        m_tabHandle.Add(handle.m_uiId, handle);
      }
      return handle;
    }

    /// <summary>
    /// The handle sends nothing more; answers still open for it are dropped.
    /// </summary>
    public void DeleteAccessManager(AccessHandleManager handle)
    {
      if (handle == null) return;
      lock (m_tabHandle) m_tabHandle.Remove(handle.m_uiId);
      handle.Delete();
    }

    public List<uint> EnumHandleAccessManager()
    {
      lock (m_tabHandle) return new List<uint>(m_tabHandle.Keys);
    }

    public object GetAccessManager(uint uiId)
    {
      AccessHandleManager handle;
      lock (m_tabHandle) return m_tabHandle.TryGetValue(uiId, out handle) ? handle : null;
    }

    List<T> Handles<T>() where T : AccessHandleManager
    {
      List<T> list = new List<T>();
      lock (m_tabHandle)
      {
        foreach (AccessHandleManager handle in m_tabHandle.Values)
          if (handle is T) list.Add((T)handle);
      }
      return list;
    }

    /// <summary>
    /// Number of data points the data-point managers hold values of.
    /// </summary>
    public int CountAdvisedDP()
    {
      int n = 0;
      foreach (AccessHandleDpManager dpm in Handles<AccessHandleDpManager>()) n += dpm.CountAdvised;
      return n;
    }

    /// <summary>
    /// Statistics of the connections for the TCP/IP journal, one line per station.
    /// </summary>
    public string CreateStatistik()
    {
      StringBuilder sb = new StringBuilder();
      lock (m_tabStation)
      {
        sb.AppendLine("Stationen: " + m_tabStation.Count + ", Online=" + m_bOnline + ", Statusabfrage=" + m_bRequestStatus +
          " (" + m_ulStatusRequestTime + " ms), Datenpunktabfrage=" + m_bRequestDpCycleEnabled + ", Transaktionen=" + Interlocked.Read(ref m_lLastTN));
        List<uint> stations = new List<uint>(m_tabStation.Keys);
        stations.Sort();
        foreach (uint uiStation in stations)
          sb.AppendLine(m_tabStation[uiStation].Statistik() + (IsKommSperre(uiStation) ? " - gesperrt" : ""));
      }
      return sb.ToString();
    }

    #endregion

    #region commands

    /// <summary>
    /// Queues a command for the station. register (if given) gets the transaction before it is
    /// queued; onDone (if given) is called from the station's thread when it has ended.
    /// </summary>
    internal TNdata Send(uint uiStation, uint uiTicks, uint uiTypData, byte[] data, int iTimeout, int iAttempts,
      Action<Transaction> onDone, Dictionary<ulong, Transaction> register)
    {
      TNdata tn = new TNdata();
      StationConnection con = null;
      lock (m_tabStation)
      {
        if (m_bTerminated) tn.ERROR = "Verbindungsmanager beendet";
        else if (IsKommSperre(uiStation)) tn.ERROR = "Station " + uiStation + ": Kommunikation gesperrt";
        else if (!m_tabStation.TryGetValue(uiStation, out con)) tn.ERROR = "Station " + uiStation + " ist nicht konfiguriert";
        if (tn.ERROR.Length > 0) return tn;
      }
      Transaction t = new Transaction();
      t.TN = (ulong)Interlocked.Increment(ref m_lLastTN);
      t.Station = uiStation;
      t.Ticks = uiTicks;
      t.TypData = uiTypData;
      t.Data = data ?? new byte[0];
      t.Timeout = iTimeout;
      t.Attempts = Math.Max(1, iAttempts);
      t.OnDone = onDone;
      if (register != null)
        lock (register) register.Add(t.TN, t);
      tn.TN = t.TN;
      con.Enqueue(t);
      return tn;
    }

    internal void Complete(Transaction t, TcpProtData res)
    {
      t.Result = res;
      if (t.OnDone == null) return;
      try { t.OnDone(t); }
      catch (Exception) { }
    }

    /// <summary>
    /// Sends and waits for the end of the command; null when it could not be sent.
    /// </summary>
    internal TcpProtData SendAndWait(uint uiStation, uint uiTypData, byte[] data, int iTimeout)
    {
      TcpProtData res = null;
      ManualResetEvent done = new ManualResetEvent(false);
      TNdata tn = Send(uiStation, 0, uiTypData, data, iTimeout, 1, t => { res = t.Result; done.Set(); }, null);
      if (tn.ERROR.Length > 0) return null;
      done.WaitOne(iTimeout + SendTimeout + 1000);
      return res;
    }

    #endregion

    #region status polling

    void StatusLoop()
    {
      while (!m_bTerminated)
      {
        Thread.Sleep(100);
        if (!m_bRequestStatus) continue;

        List<AccessHandleStatusManager> managers = Handles<AccessHandleStatusManager>();
        List<uint> stations = new List<uint>();
        foreach (AccessHandleStatusManager asm in managers)
          foreach (uint uiStation in asm.AdvisedStations())
            if (!stations.Contains(uiStation)) stations.Add(uiStation);

        foreach (uint uiStation in stations)
        {
          lock (m_tabStation)
          {
            DateTime due;
            if (m_listStatusPending.Contains(uiStation)) continue;
            if (m_tabNextStatus.TryGetValue(uiStation, out due) && DateTime.Now < due) continue;
            m_tabNextStatus[uiStation] = DateTime.Now.AddMilliseconds(m_ulStatusRequestTime);
            m_listStatusPending.Add(uiStation);
          }
          TNdata tn = Send(uiStation, 0, CMD_STATUS, null, CmdTimeout, 1, StatusAnswer, null);
          if (tn.ERROR.Length > 0)
          {
            lock (m_tabStation) m_listStatusPending.Remove(uiStation);
            NotifyStatus(uiStation, IsKommSperre(uiStation) ? TcpProtData.Status.KommSperre : TcpProtData.Status.ModulOffline, "");
          }
        }
      }
    }

    void StatusAnswer(Transaction t)
    {
      lock (m_tabStation) m_listStatusPending.Remove(t.Station);
      if (t.Result.StatusData == TcpProtData.StError.OK)
        NotifyStatus(t.Station, RawDataReceivedStatus, Encoding.UTF8.GetString(t.Result.Data));
      else
        NotifyStatus(t.Station, TcpProtData.Status.ModulOffline, "");
    }

    void NotifyStatus(uint uiStation, TcpProtData.Status status, string strRaw)
    {
      foreach (AccessHandleStatusManager asm in Handles<AccessHandleStatusManager>())
      {
        try { asm.Notify(uiStation, status, strRaw); }
        catch (Exception) { }
      }
    }

    #endregion
  }
}
