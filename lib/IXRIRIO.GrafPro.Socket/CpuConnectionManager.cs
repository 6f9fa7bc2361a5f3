using System;
using System.Collections;
using SaPluginInterface;

namespace IXRIRIO.GrafPro.Socket
{
  /// <summary>
  /// The connection manager of the program (one, made by the main window and reachable as
  /// CpuConnectionManager.ModulConnectionManager). Timeouts and socket settings come from the
  /// settings the main window hands out (IProjektDaten.RegDaten: CmdM_SendCmdTimeout,
  /// DpM_SendCmdTimeout, TcpSocketSend/ReceiveTimeout, TcpSocketSend/ReceiveBuffSizeInKB,
  /// TcpSocketPort), read at every use; without them the defaults of the settings apply
  /// (5000 / 5000 / 8000 / 8000 ms, 10 KB, port 50200).
  /// </summary>
  public class CpuConnectionManager : IXRIRIO.GrafPro.Socket.ModulConnectionManager
  {
    /// <summary>
    /// See AccessHandleCmdManager.ReadData. NO_ERROR is msg_txt.
    /// </summary>
    public enum ReadDataState
    {
      none,
      msg_txt,
      msg_num_error,
      read_error,
      handle_error,
      TIMEOUT,
      NO_ERROR = msg_txt
    }

    static CpuConnectionManager s_mgr = null;
    IProjektDaten m_pd;

    public static CpuConnectionManager ModulConnectionManager { get { return s_mgr; } }

    /// <summary>
    /// uiMaxCpu: the most stations the plant may have.
    /// </summary>
    public CpuConnectionManager(uint uiMaxCpu, IProjektDaten pd) : base(uiMaxCpu)
    {
      m_pd = pd;
      s_mgr = this;
    }

    /// <summary>
    /// The socket settings changed: they apply from the next connection on.
    /// </summary>
    public void UpdateSocketCfg(IProjektDaten pd)
    {
      m_pd = pd;
      ReconnectAll();
    }

    IRegDaten Reg { get { return m_pd != null ? m_pd.RegDaten : null; } }

    internal override int CmdTimeout { get { return Reg != null ? (int)Reg.CmdM_SendCmdTimeout : base.CmdTimeout; } }
    internal override int DpTimeout { get { return Reg != null ? (int)Reg.DpM_SendCmdTimeout : base.DpTimeout; } }
    internal override int SendTimeout { get { return Reg != null ? Reg.TcpSocketSendTimeout : base.SendTimeout; } }
    internal override int ReceiveTimeout { get { return Reg != null ? Reg.TcpSocketReceiveTimeout : base.ReceiveTimeout; } }
    internal override int SendBuffSizeInKB { get { return Reg != null ? Reg.TcpSocketSendBuffSizeInKB : base.SendBuffSizeInKB; } }
    internal override int ReceiveBuffSizeInKB { get { return Reg != null ? Reg.TcpSocketReceiveBuffSizeInKB : base.ReceiveBuffSizeInKB; } }
    internal override int Port { get { return Reg != null ? Reg.TcpSocketPort : base.Port; } }

    internal bool ConvertPlanIDtoLogAdr(out uint uiLogAdr, uint uiPlanId)
    {
      uiLogAdr = 0;
      Hashtable tab = m_pd != null ? m_pd.CreateTabPlanIDtoStationNr(m_pd.GetCurrentAnlageName()) : null;
      if (tab == null || !tab.ContainsKey(uiPlanId)) return false;
      uiLogAdr = Convert.ToUInt32(tab[uiPlanId]);
      return uiLogAdr != 0;
    }
  }
}
