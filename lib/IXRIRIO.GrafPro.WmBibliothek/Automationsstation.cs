using System.Collections.Generic;
using IXRIRIO.E33_Utils;

namespace IXRIRIO.GrafPro.WmBibliothek
{
  /// <summary>
  /// The devices of one controller: the controller itself (Cpu), its I/O devices by logical
  /// address and its Modbus devices.
  /// </summary>
  public partial class Zentralgeraet
  {
    /// <summary>The controller; null while none is bound.</summary>
    public XML_Zentralgeraet Cpu = null;
    public SortedDictionary<uint, XML_IoGeraet> Ust = new SortedDictionary<uint, XML_IoGeraet>();
    public ModbusGeraete ModbusGeraete = new ModbusGeraete();

    public void InitGeraet(XML_Zentralgeraet zg)
    {
      Cpu = zg;
      zg.CpuID = zg.IdGeraet;
    }

    /// <summary>
    /// Puts an I/O device at its logical address (a device there before is replaced).
    /// </summary>
    public void SetUst(XML_IoGeraet io, uint uiLogAdr)
    {
      Ust[uiLogAdr] = io;
      XML_Zentralgeraet zg = Cpu as XML_Zentralgeraet;
      if (zg != null)
        io.CpuID = zg.IdGeraet;
    }

    public void AddMod(XML_ModbusGeraet modbus)
    {
      if (!ModbusGeraete.Contains(modbus))
        ModbusGeraete.Add(modbus);
      XML_Zentralgeraet zg = Cpu as XML_Zentralgeraet;
      if (zg != null)
        modbus.CpuID = zg.IdGeraet;
    }

    /// <summary>
    /// Takes the device out of this controller's lists.
    /// </summary>
    public void Remove(uint uiIdGeraet)
    {
      XML_Geraet cpu = Cpu as XML_Geraet;
      if (cpu != null && cpu.IdGeraet == uiIdGeraet)
        Cpu = null;
      foreach (KeyValuePair<uint, XML_IoGeraet> kvp in new List<KeyValuePair<uint, XML_IoGeraet>>(Ust))
        if (kvp.Value.IdGeraet == uiIdGeraet)
          Ust.Remove(kvp.Key);
      ModbusGeraete.RemoveAll(m => m.IdGeraet == uiIdGeraet);
    }
  }

  /// <summary>
  /// An automation station of the hardware tree (a model node marked "AutoStat") with its devices.
  /// </summary>
  public partial class Automationsstation
  {
    public string Name;
    public uint IdAS;
    public Zentralgeraet Zentralgeraet = new Zentralgeraet();

    public Automationsstation(string strName, uint uiIdAS)
    {
      Name = strName ?? "";
      IdAS = uiIdAS;
    }
  }

  /// <summary>
  /// The automation stations of the plant.
  /// </summary>
  public class Automationsstationen : List<Automationsstation>
  {
    public Automationsstation FindId(int iIdAS)
    {
      return FindId((uint)iIdAS);
    }

    public Automationsstation FindId(uint uiIdAS)
    {
      foreach (Automationsstation a in this)
        if (a.IdAS == uiIdAS)
          return a;
      return null;
    }

    /// <summary>
    /// Takes a device out of the stations (a station whose node has the ID is removed).
    /// </summary>
    public void DeleteItem(uint uiId)
    {
      RemoveAll(a => a.IdAS == uiId);
      foreach (Automationsstation a in this)
        a.Zentralgeraet.Remove(uiId);
    }

    /// <summary>
    /// The station number after the highest one the controllers of the stations have (1 when none).
    /// </summary>
    public uint GetNextCpuAdr()
    {
      uint uiMax = 0;
      foreach (Automationsstation a in this)
      {
        XML_Geraet cpu = a.Zentralgeraet.Cpu as XML_Geraet;
        if (cpu != null && cpu.StationUInt > uiMax)
          uiMax = cpu.StationUInt;
      }
      return uiMax + 1;
    }
  }
}
