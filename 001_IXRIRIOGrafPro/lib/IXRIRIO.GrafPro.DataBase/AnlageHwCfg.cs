using System.Collections.Generic;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.Consistence;
using IXRIRIO.GrafPro.Datentypen;
using IXRIRIO.GrafPro.WmBibliothek;

namespace IXRIRIO.GrafPro.DataBase
{
  /// <summary>
  /// The load of the hardware configuration and the Modbus-slave check (the half of the class the
  /// first commit lacks).
  /// </summary>
  public partial class AnlageHwCfg
  {
    /// <summary>
    /// Loads the hardware of the plant from its data set (the plant's tables) and builds the
    /// station, channel and tree indexes.
    /// </summary>
    public bool LoadFromDB()
    {
      m_tds = m_oAnlage.DataSetProjekt;
      LoadHWFromDB();
      RebuildAsListe();
      RebuildEaListe();
      RebuildHwTreeEx();
      return true;
    }

    /// <summary>
    /// Data points the controller offers as Modbus-slave registers need a controller that is a
    /// Modbus slave (RTU slave or TCP server, in its Modbus extension or by the mode of interface 3);
    /// otherwise the check reports them.
    /// </summary>
    private void CheckDpModbusSlaveDevice(Zentralgeraet centralDevice, List<CheckGroup> listGroup)
    {
      XML_Geraet cpu = centralDevice.Cpu as XML_Geraet;
      if (cpu == null || m_oAnlage.FbCfg == null || m_oAnlage.FbCfg.SIG == null) return;
      ModbusExtension modExt = cpu.m_oModbusExt;
      if (modExt != null && (IsRTUSlaveActive(modExt) || IsTCPCServerActive(modExt))) return;
      // the plain mode of interface 3 (Schnittstelle3) "Modbus RTU Slave", as CpuInfo.ModbusSlave reads it
      string strMode = cpu.Eigenschaften.GetValue("Schnittstelle3");
      if (strMode == "2" || strMode == "Modbus RTU Slave") return;

      int iCount = 0;
      foreach (CSaGPItemDatenpunkt dp in m_oAnlage.FbCfg.SIG.GetListAllSig())
        if (dp.IsModbusSlave && m_oAnlage.FbCfg.PM.GetIdCPU(m_oAnlage.FbCfg.SIG.GetIdPM(dp.Id)) == cpu.IdGeraet)
          iCount++;
      foreach (CSaGPItemParameter para in m_oAnlage.FbCfg.PARA.GetListAllPara())
        if (para.IsModbusSlave && m_oAnlage.FbCfg.PM.GetIdCPU(m_oAnlage.FbCfg.PARA.GetIdPM(para.ID)) == cpu.IdGeraet)
          iCount++;
      if (iCount == 0) return;

      bool alreadyExists;
      bool bAdded = false;
      CheckGroup grp = GetModbusDeviceCheckGroup(listGroup, out alreadyExists);
      HwGeraeteItem cpuItm = this.Geraete[cpu.IdGeraet];
      AddCheckItem(listGroup, grp, "DataConsistencyCheck.GroupModbusSlaveDpWithoutSlave", iCount.ToString(),
                   cpu.IdGeraet, cpuItm != null ? cpuItm.ID_Plan : 0, ref bAdded);
      if (bAdded && !alreadyExists)
        listGroup.Add(grp);
    }
  }
}
