using System.Collections;
using System.Collections.Generic;
using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro.BACnet;

namespace IXRIRIO.GrafPro.HwUtils
{
  /// <summary>
  /// The Modbus slave register tables of the controllers (by the controller's device ID): which
  /// data points, parameters and schedules a controller offers as Modbus slave, at which register.
  /// </summary>
  public class CModbusSlaveInfoList
  {
    private Dictionary<uint, CModbusSlaveInfo> m_tabCpu = new Dictionary<uint, CModbusSlaveInfo>();

    public void Clear()
    {
      m_tabCpu.Clear();
    }

    /// <summary>Empties the table of the controller (it stays known).</summary>
    public void Clear(uint uiIdCpu)
    {
      CModbusSlaveInfo info;
      if (m_tabCpu.TryGetValue(uiIdCpu, out info))
        info.Clear();
    }

    /// <summary>Makes the (empty) table of the controller.</summary>
    public void Init(uint uiIdCpu)
    {
      if (!m_tabCpu.ContainsKey(uiIdCpu))
        m_tabCpu.Add(uiIdCpu, new CModbusSlaveInfo());
    }

    /// <summary>The table of the controller; null when it has none.</summary>
    public CModbusSlaveInfo GetModbusCpu(uint uiIdCpu)
    {
      CModbusSlaveInfo info;
      return m_tabCpu.TryGetValue(uiIdCpu, out info) ? info : null;
    }

    public bool CreateModDpkt(uint uiIdCpu, uint uiIdDpkt, string strProp, BACnet_Object_Type typ, bool bIsSignal)
    {
      return CreateModDpkt(uiIdCpu, uiIdDpkt, strProp, typ, bIsSignal, 1);
    }

    /// <summary>
    /// Enters the object at the register its properties ask for; bIsSignal: a signal or a
    /// schedule (false: a parameter).
    /// </summary>
    public bool CreateModDpkt(uint uiIdCpu, uint uiIdDpkt, string strProp, BACnet_Object_Type typ, bool bIsSignal, int iLaenge)
    {
      CModbusSlaveInfo info = GetModbusCpu(uiIdCpu);
      return info != null && info.CreateModDpkt(uiIdDpkt, strProp, typ, bIsSignal, iLaenge);
    }

    public void UpdateModDpkt(uint uiIdCpu, uint uiIdDpkt, string strProp, BACnet_Object_Type typ, bool bIsZp)
    {
      UpdateModDpkt(uiIdCpu, uiIdDpkt, strProp, typ, bIsZp, 1);
    }

    /// <summary>
    /// Enters, moves or (without the slave flag) removes the entry of the object (a signal of the
    /// plant, a parameter or, bIsZp, a schedule).
    /// </summary>
    public void UpdateModDpkt(uint uiIdCpu, uint uiIdDpkt, string strProp, BACnet_Object_Type typ, bool bIsZp, int iLaenge)
    {
      Init(uiIdCpu);
      DataBase.Anlage anlage = Daten.CurrentProjekt;
      bool bSignal = bIsZp || (anlage != null && anlage.FbCfg.SIG.GetDP((int)uiIdDpkt) != null);
      GetModbusCpu(uiIdCpu).UpdateModDpkt(uiIdDpkt, strProp, typ, bSignal, iLaenge);
    }

    /// <summary>Removes the entries whose IDs are not keys of the table.</summary>
    public void SyncDpkt(Hashtable tabIds)
    {
      foreach (CModbusSlaveInfo info in m_tabCpu.Values)
        info.SyncDpkt(tabIds);
    }

    public bool DeleteModDpkt(uint uiIdCpu, string strRegListe, uint uiIdDpkt, string strProp, int iReg)
    {
      CModbusSlaveInfo info = GetModbusCpu(uiIdCpu);
      return info != null && info.DeleteModDpkt(strRegListe, uiIdDpkt, strProp, iReg);
    }

    public int CountModDpkt(uint uiIdCpu)
    {
      CModbusSlaveInfo info = GetModbusCpu(uiIdCpu);
      return info == null ? 0 : info.CountModDpkt();
    }

    /// <summary>The register of the object in any controller's table; 0 when it has none.</summary>
    public int GetRegisterFromDpktID(uint uiIdDpkt)
    {
      foreach (CModbusSlaveInfo info in m_tabCpu.Values)
      {
        int iReg = info.GetRegisterFromDpktID(uiIdDpkt);
        if (iReg > 0) return iReg;
      }
      return 0;
    }

    /// <summary>The controller whose table holds the object; 0 when none.</summary>
    public uint GetCpuIDFromDpktID(uint uiIdDpkt)
    {
      foreach (KeyValuePair<uint, CModbusSlaveInfo> kvp in m_tabCpu)
        if (kvp.Value.GetRegisterFromDpktID(uiIdDpkt) > 0)
          return kvp.Key;
      return 0;
    }

    public int GetNextFreeHolding(uint uiIdCpu, uint uiIdDpkt, bool bErw, int iLaenge)
    {
      Init(uiIdCpu);
      return GetModbusCpu(uiIdCpu).GetNextFreeHolding(uiIdDpkt, bErw, iLaenge);
    }

    public int GetNextFreeCoil(uint uiIdCpu, uint uiIdDpkt, bool bErw, int iLaenge)
    {
      Init(uiIdCpu);
      return GetModbusCpu(uiIdCpu).GetNextFreeCoil(uiIdDpkt, bErw, iLaenge);
    }

    /// <summary>
    /// The register the object asks for (item ModbusReg of its properties) when free, else the
    /// next free one; the properties get that register.
    /// </summary>
    public int GetNextFreeReg(uint uiIdCpu, uint uiIdDpkt, ref string strProp, BACnet_Object_Type typ)
    {
      Init(uiIdCpu);
      SaProperty prop = CModbusSlaveDpkt.GetProperty(strProp);
      if (prop == null) return 0;
      int iReg = GetModbusCpu(uiIdCpu).GetNextFreeReg(uiIdDpkt, prop, prop.GetItemInt("ModbusReg"), typ);
      if (iReg > 0)
      {
        prop.SetItemString("ModbusReg", iReg.ToString());
        strProp = prop.ToXmlString();
      }
      return iReg;
    }

    public bool IsValid(uint uiIdCpu, uint uiIdDpkt, int iReg, string strProp)
    {
      SaProperty prop = CModbusSlaveDpkt.GetProperty(strProp);
      bool bErw = prop != null && GpConvert.ToBool(prop.GetItemString("ModbusErw"));
      return IsValid(uiIdCpu, uiIdDpkt, iReg, strProp, bErw, 1);
    }

    public bool IsValid(uint uiIdCpu, uint uiIdDpkt, int iReg, string strProp, bool bErw, int iLaenge)
    {
      Init(uiIdCpu);
      return GetModbusCpu(uiIdCpu).IsValid(uiIdDpkt, CModbusSlaveDpkt.GetProperty(strProp), iReg, bErw, iLaenge);
    }
  }
}
