using System.Collections;
using System.Collections.Generic;
using IXRIRIO.E33_Utils.GrafPro;

namespace IXRIRIO.GrafPro.WmBibliothek
{
  public static partial class SaHwTabUtils
  {
    /// <summary>Admin object (IDLink) -> the first data point linked to it; built when asked for.</summary>
    private static Dictionary<uint, ModbusDpkt> m_tabLinkIdToModbusDpkt = null;

    public static HwGeraeteItem FindItem(uint uiIdGeraet)
    {
      return GeraeteItems[uiIdGeraet] as HwGeraeteItem;
    }

    /// <summary>The channel assigned to the function block; null when none.</summary>
    public static XML_EA FindLinkedEA(uint uiIdFB)
    {
      if (uiIdFB == 0) return null;
      foreach (XML_EA ea in LinkedEaTable.Values)
        if (ea.FB == uiIdFB)
          return ea;
      return null;
    }

    public static XML_ModbusGeraet GetModbusGeraet(uint uiIdGeraet)
    {
      return FindXmlGeraet(uiIdGeraet) as XML_ModbusGeraet;
    }

    /// <summary>The Modbus devices at the controller (by the controller's device ID).</summary>
    public static List<XML_ModbusGeraet> FindModbusList(uint uiIdCpu)
    {
      List<XML_ModbusGeraet> list = new List<XML_ModbusGeraet>();
      HwGeraete geraete = Globals.Geraete_Liste as HwGeraete;
      if (geraete == null) return list;
      XML_Geraet cpu = FindXmlGeraet(uiIdCpu);
      foreach (HwGeraeteItem item in geraete)
      {
        XML_ModbusGeraet mg = item.Geraet as XML_ModbusGeraet;
        if (mg == null) continue;
        if (mg.CpuID == uiIdCpu || (mg.CpuID == 0 && cpu != null && mg.IdAS != 0 && mg.IdAS == cpu.IdAS))
          list.Add(mg);
      }
      return list;
    }

    #region Modbus-Datenpunkte
    /// <summary>The data point of that ID; null when none.</summary>
    public static ModbusDpkt GetModbusDpkt(uint uiId)
    {
      if (uiId == 0) return null;
      return m_listModbus.Find(dp => dp.ID == uiId);
    }

    /// <summary>The data point of the device at that register; null when none.</summary>
    public static ModbusDpkt GetModbusDpkt(XML_ModbusGeraet geraet, uint uiRegister)
    {
      if (geraet == null) return null;
      return m_listModbus.Find(dp => dp.IDGeraet == geraet.IdGeraet && dp.Register == uiRegister);
    }

    /// <summary>
    /// Adds a data point for the register of the device (with a new ID of the plant); false when
    /// the device has one there already or no ID can be had.
    /// </summary>
    public static bool AddModbusReg(XML_ModbusGeraet geraet, uint uiRegister)
    {
      if (geraet == null || GetModbusDpkt(geraet, uiRegister) != null) return false;
      ISaIdMgr idMgr = Globals.IdMgr as ISaIdMgr;
      if (idMgr == null) return false;
      uint uiId = idMgr.GetId(IDKenner.InputReg);
      AddModbusReg(new ModbusDpkt(geraet, geraet.IdGeraet, uiId, uiRegister, 0, ""));
      m_tabLinkIdToModbusDpkt = null;
      return true;
    }

    /// <summary>Admin object (IDLink) -> the first data point linked to it.</summary>
    public static Dictionary<uint, ModbusDpkt> TabLinkIdToModbusDpkt()
    {
      if (m_tabLinkIdToModbusDpkt == null)
      {
        Dictionary<uint, ModbusDpkt> tab = new Dictionary<uint, ModbusDpkt>();
        foreach (ModbusDpkt dp in m_listModbus)
          if (dp.IDLink != 0 && !tab.ContainsKey(dp.IDLink))
            tab.Add(dp.IDLink, dp);
        m_tabLinkIdToModbusDpkt = tab;
      }
      return m_tabLinkIdToModbusDpkt;
    }

    /// <summary>Drops the table of links; it is built again when next asked for (links changed).</summary>
    public static void ClearTabAdminIdToModbusDpkte()
    {
      m_tabLinkIdToModbusDpkt = null;
    }

    /// <summary>The analog data points of the device (register -> holding).</summary>
    public static ModbusHoldingList ModbusHoldingListe(XML_ModbusGeraet geraet)
    {
      ModbusHoldingList list = new ModbusHoldingList();
      foreach (ModbusDpkt dp in m_listModbus)
        if (geraet != null && dp.IDGeraet == geraet.IdGeraet && dp.IsAnalog)
          list[dp.Register] = new ModbusHolding(dp);
      return list;
    }

    /// <summary>The binary data points of the device (register -> coil).</summary>
    public static ModbusCoilList ModbusCoilListe(XML_ModbusGeraet geraet)
    {
      ModbusCoilList list = new ModbusCoilList();
      foreach (ModbusDpkt dp in m_listModbus)
        if (geraet != null && dp.IDGeraet == geraet.IdGeraet && !dp.IsAnalog)
          list[dp.Register] = new ModbusCoil(dp);
      return list;
    }
    #endregion
  }
}
