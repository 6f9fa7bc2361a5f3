using System.Collections;
using System.Collections.Generic;
using System.Text;
using IXRIRIO.E33_Utils;

namespace IXRIRIO.GrafPro.Socket
{
  /// <summary>
  /// Reads data points (parameters, signals) from the stations with the GPI text command (0) and
  /// keeps the last values read. While the connection manager's RequestDpCycleEnabled is cleared it
  /// sends nothing and gives the values it has.
  /// </summary>
  public class AccessHandleDpManager : AccessHandleManager
  {
    readonly Dictionary<string, ResultAvisedDP> m_tabAdvised = new Dictionary<string, ResultAvisedDP>();

    internal AccessHandleDpManager(CpuConnectionManager mgr) : base(mgr)
    {
    }

    internal int CountAdvised { get { lock (m_tabAdvised) return m_tabAdvised.Count; } }

    /// <summary>
    /// The station the plan runs on.
    /// </summary>
    public bool ConvertPlanIDtoLogAdr(out uint uiLogAdr, uint uiPlanId)
    {
      return ((CpuConnectionManager)m_mgr).ConvertPlanIDtoLogAdr(out uiLogAdr, uiPlanId);
    }

    /// <summary>
    /// The values of the data point uiId in the station (null when it gave none).
    /// </summary>
    public ResultAvisedDP ReadAdvisedDP(uint uiId, uint uiStation)
    {
      Read(uiId, uiStation);
      ResultAvisedDP result;
      lock (m_tabAdvised) return m_tabAdvised.TryGetValue(Key(uiStation, GpConvert.ToHex(uiId)), out result) ? result : null;
    }

    /// <summary>
    /// The values of a list parameter: every section of the station's answer, by its ID (uint).
    /// </summary>
    public Hashtable ReadItemLP(uint uiId, uint uiStation)
    {
      List<SaProperty> answer = Read(uiId, uiStation);
      if (answer == null) return null;
      Hashtable tab = new Hashtable();
      foreach (SaProperty prop in answer)
      {
        ResultAvisedDP result;
        lock (m_tabAdvised) m_tabAdvised.TryGetValue(Key(uiStation, prop.Name), out result);
        tab[GpConvert.ToUInt(prop.Name)] = result;
      }
      return tab;
    }

    List<SaProperty> Read(uint uiId, uint uiStation)
    {
      if (m_bDeleted || !m_mgr.RequestDpCycleEnabled) return null;
      byte[] request = Encoding.UTF8.GetBytes(GpConvert.ToSection(uiId) + "\n[]\n");
      TcpProtData res = m_mgr.SendAndWait(uiStation, 0, request, m_mgr.DpTimeout);
      if (res == null || res.StatusData != TcpProtData.StError.OK) return null;

      List<SaProperty> list = new List<SaProperty>();
      SaProperty prop = null;
      foreach (string strLine in Encoding.UTF8.GetString(res.Data).Split('\n'))
      {
        string line = strLine.Trim();
        int iPos = line.IndexOf('=');
        if (line.StartsWith("[") && line.EndsWith("]"))
        {
          string strName = line.Substring(1, line.Length - 2).Trim();
          prop = strName.Length > 0 ? new SaProperty(strName) : null;
          if (prop != null) list.Add(prop);
        }
        else if (prop != null && iPos > 0)
          prop.Items.Add(new SaPropertyItem(line.Substring(0, iPos).Trim(), line.Substring(iPos + 1).Trim()));
      }
      lock (m_tabAdvised)
      {
        foreach (SaProperty p in list) m_tabAdvised[Key(uiStation, p.Name)] = new ResultAvisedDP(p);
      }
      return list;
    }

    static string Key(uint uiStation, string strId)
    {
      return uiStation + ":" + GpConvert.ToHex(strId);
    }
  }
}
