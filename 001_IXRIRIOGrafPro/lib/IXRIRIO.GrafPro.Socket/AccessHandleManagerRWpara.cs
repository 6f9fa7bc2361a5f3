using System;
using System.Collections;
using System.Text;
using System.Threading;
using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro.Datentypen;
using SaPluginInterface;

namespace IXRIRIO.GrafPro.Socket
{
  /// <summary>
  /// Writes the values of parameters to their station (the main window's one, for the plant's
  /// views): the GPI text command (0) with one section per value, [0x&lt;id&gt;] v=&lt;value&gt; (a list
  /// parameter: one section per entry under the entry's ID; a calendar: c=&lt;date list&gt;), and
  /// save=1 when the station is to keep the value in its stored data (SendParaToStation.SaveStation).
  /// When the station answered or the command failed, the caller's OnCallComplete is called from a
  /// worker thread: bComplete true with the answer text (the sections with the station's time stamp
  /// t) as oResult, or false with the reason as oError.
  /// </summary>
  public class AccessHandleManagerRWpara
  {
    public delegate void OnCallComplete(bool bComplete, uint uiID, object oError, object oResult);

    readonly CpuConnectionManager m_mgr;
    readonly IProjektDaten m_pd;
    AccessHandleCmdManager m_cmd = null;

    /// <summary>mgr: the program's connection manager (a CpuConnectionManager); pd: the open plant.</summary>
    public AccessHandleManagerRWpara(object mgr, IProjektDaten pd)
    {
      m_mgr = (CpuConnectionManager)mgr;
      m_pd = pd;
    }

    /// <summary>
    /// Sends the value(s) of obj (CSaGPItemParameter, CSaGPItemListenParameter, CSaGPItemCalendar)
    /// to the station, or, when uiStation is 0, to the station of the plan uiPlanID. False when
    /// nothing was sent (unknown object, no station, station not reachable by the manager).
    /// </summary>
    public bool GP_SendParaToStation(object obj, uint uiStation, uint uiPlanID, uint uiTimeout, SendParaToStation oAction, OnCallComplete onComplete)
    {
      string strSave = oAction == SendParaToStation.SaveStation ? "save=1\n" : "";
      StringBuilder sb = new StringBuilder();
      uint uiId;
      if (obj is CSaGPItemListenParameter)
      {
        uiId = ((CSaGPItemListenParameter)obj).ID;
        foreach (DictionaryEntry de in ((CSaGPItemListenParameter)obj).WerteFeld)
        {
          TabParaFieldItem item = (TabParaFieldItem)de.Value;
          sb.Append(GpConvert.ToSection(item.ItemId) + "\nv=" + item.Wert + "\n" + strSave);
        }
      }
      else if (obj is CSaGPItemParameter)
      {
        uiId = ((CSaGPItemParameter)obj).ID;
        sb.Append(GpConvert.ToSection(uiId) + "\nv=" + ((CSaGPItemParameter)obj).Wert + "\n" + strSave);
      }
      else if (obj is CSaGPItemCalendar)
      {
        uiId = ((CSaGPItemCalendar)obj).ID;
        sb.Append(GpConvert.ToSection(uiId) + "\nc=" + ((CSaGPItemCalendar)obj).DateList + "\n" + strSave);
      }
      else return false;
      if (sb.Length == 0) return false;
      sb.Append("[]\n");

      if (uiStation == 0 && m_pd != null)
      {
        Hashtable tab = m_pd.CreateTabPlanIDtoStationNr(m_pd.GetCurrentAnlageName());
        if (tab != null && tab.ContainsKey(uiPlanID)) uiStation = Convert.ToUInt32(tab[uiPlanID]);
      }
      if (uiStation == 0) return false;

      lock (this)
        if (m_cmd == null) m_cmd = m_mgr.CreateAccessCmdManager(this);
      byte[] data = GpConvert.ToByteArr(sb.ToString());
      TNdata tn = uiTimeout > 0 ? m_cmd.SendCmdWithRetryEx(uiStation, 0, 0, data, (int)uiTimeout, 1) : m_cmd.SendCmd(uiStation, 0, 0, data);
      if (tn.ERROR.Length > 0) return false;
      new Thread(() => WaitForAnswer(tn.TN, uiId, onComplete)) { IsBackground = true, Name = "GrafPro write parameter" }.Start();
      return true;
    }

    void WaitForAnswer(ulong tn, uint uiId, OnCallComplete onComplete)
    {
      TcpProtData res = null;
      CpuConnectionManager.ReadDataState state;
      while ((state = m_cmd.ReadData(ref res, tn)) == CpuConnectionManager.ReadDataState.none)
        Thread.Sleep(20);
      if (onComplete == null) return;
      if (state == CpuConnectionManager.ReadDataState.msg_txt && res.StatusData == TcpProtData.StError.OK)
        onComplete(true, uiId, null, GpConvert.FromByteArray(res.Data));
      else
        onComplete(false, uiId, res != null ? (res.ErrorText + " " + res.LastExceptionText).Trim() : state.ToString(), null);
    }
  }
}
