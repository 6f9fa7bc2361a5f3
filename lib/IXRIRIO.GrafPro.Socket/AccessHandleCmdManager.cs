using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace IXRIRIO.GrafPro.Socket
{
  /// <summary>
  /// Sends commands to stations and hands out the answers by transaction number. Each answer is
  /// read once.
  /// </summary>
  public class AccessHandleCmdManager : AccessHandleManager
  {
    readonly Dictionary<ulong, Transaction> m_tabTN = new Dictionary<ulong, Transaction>();
    long m_lSent = 0;

    internal AccessHandleCmdManager(ModulConnectionManager mgr) : base(mgr)
    {
    }

    /// <summary>
    /// Entry 0: the number of commands sent through this handle (as text).
    /// </summary>
    public Hashtable SendeJournal
    {
      get
      {
        Hashtable tab = new Hashtable();
        tab.Add((uint)0, Interlocked.Read(ref m_lSent).ToString());
        return tab;
      }
    }

    /// <summary>
    /// One attempt; the answer is awaited for the command timeout of the settings.
    /// </summary>
    public TNdata SendCmd(uint uiStation, uint uiTicks, uint uiTypData, byte[] data)
    {
      return Send(uiStation, uiTicks, uiTypData, data, m_mgr.CmdTimeout, 1);
    }

    /// <summary>
    /// Up to iRetries attempts, each waiting iTimeout ms for the answer.
    /// </summary>
    public TNdata SendCmdWithRetryEx(uint uiStation, uint uiTicks, uint uiTypData, byte[] data, int iTimeout, int iRetries)
    {
      return Send(uiStation, uiTicks, uiTypData, data, iTimeout, iRetries);
    }

    TNdata Send(uint uiStation, uint uiTicks, uint uiTypData, byte[] data, int iTimeout, int iAttempts)
    {
      if (m_bDeleted)
      {
        TNdata err = new TNdata();
        err.ERROR = "Zugriff wurde gelöscht";
        return err;
      }
      TNdata tn = m_mgr.Send(uiStation, uiTicks, uiTypData, data, iTimeout, iAttempts, null, m_tabTN);
      if (tn.ERROR.Length <= 0) Interlocked.Increment(ref m_lSent);
      return tn;
    }

    /// <summary>
    /// msg_txt (= NO_ERROR): the station answered, data holds the answer (an error answer has
    /// ErrorText). none: no answer yet. TIMEOUT: none came (data says why). msg_num_error: the
    /// number is not an open command of this handle. handle_error: the handle was deleted.
    /// </summary>
    public CpuConnectionManager.ReadDataState ReadData(ref TcpProtData data, ulong tn)
    {
      Transaction t;
      lock (m_tabTN)
      {
        if (m_bDeleted) return CpuConnectionManager.ReadDataState.handle_error;
        if (!m_tabTN.TryGetValue(tn, out t)) return CpuConnectionManager.ReadDataState.msg_num_error;
        if (t.Result == null) return CpuConnectionManager.ReadDataState.none;
        m_tabTN.Remove(tn);
      }
      data = t.Result;
      if (t.Result.StatusData == TcpProtData.StError.KommFehler) return CpuConnectionManager.ReadDataState.TIMEOUT;
      return CpuConnectionManager.ReadDataState.msg_txt;
    }

    internal override void Delete()
    {
      lock (m_tabTN)
      {
        base.Delete();
        m_tabTN.Clear();
      }
    }
  }
}
