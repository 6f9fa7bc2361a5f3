using System.Collections;
using System.Collections.Generic;
using IXRIRIO.E33_Utils.GrafPro;

namespace IXRIRIO.GrafPro.WmBibliothek
{
  /// <summary>
  /// Lookup tables of the hardware of the plant in work: devices by ID, channels by PIO (all and
  /// the ones assigned to a function block) and the data points of the Modbus devices.
  /// </summary>
  public static class SaHwTabUtils
  {
    private static Hashtable m_tabGeraeteItems = null;
    private static object m_oGeraeteQuelle = null;
    private static Hashtable m_tabEa = null;
    private static Hashtable m_tabLinkedEa = null;
    private static List<ModbusDpkt> m_listModbus = new List<ModbusDpkt>();

    /// <summary>Device ID -> HwGeraeteItem of the plant's devices (Globals.Geraete_Liste).</summary>
    public static Hashtable GeraeteItems
    {
      get
      {
        if (m_tabGeraeteItems == null || m_oGeraeteQuelle != Globals.Geraete_Liste)
        {
          m_oGeraeteQuelle = Globals.Geraete_Liste;
          m_tabGeraeteItems = new Hashtable();
          HwGeraete geraete = Globals.Geraete_Liste as HwGeraete;
          if (geraete != null)
            foreach (HwGeraeteItem item in geraete)
              m_tabGeraeteItems[item.ID] = item;
        }
        return m_tabGeraeteItems;
      }
    }

    /// <summary>PIO -> XML_EA of all channels (built from the devices when asked for after a clear).</summary>
    public static Hashtable EaTable
    {
      get
      {
        if (m_tabEa == null) MakeEaTable();
        return m_tabEa;
      }
    }

    /// <summary>PIO -> XML_EA of the channels assigned to a function block.</summary>
    public static Hashtable LinkedEaTable
    {
      get
      {
        if (m_tabLinkedEa == null) MakeEaTable();
        return m_tabLinkedEa;
      }
    }

    /// <summary>
    /// Builds the channel tables from the channels (with a PIO) of the plant's devices.
    /// </summary>
    public static void MakeEaTable()
    {
      m_tabEa = new Hashtable();
      m_tabLinkedEa = new Hashtable();
      foreach (DictionaryEntry de in GeraeteItems)
      {
        HwGeraeteItem item = (HwGeraeteItem)de.Value;
        if (item.Geraet == null) continue;
        foreach (XML_EA ea in item.Geraet.EaListe)
        {
          ea.Parent = item.Geraet;
          UpdateEa(ea);
        }
      }
    }

    /// <summary>
    /// Enters the channel under its PIO into the channel tables (when built).
    /// </summary>
    internal static void UpdateEa(XML_EA ea)
    {
      if (ea.PIO == 0 || m_tabEa == null) return;
      m_tabEa[ea.PIO] = ea;
      if (ea.FB != 0)
        m_tabLinkedEa[ea.PIO] = ea;
      else
        m_tabLinkedEa.Remove(ea.PIO);
    }

    /// <summary>
    /// Builds the device and channel tables from the plant's devices.
    /// </summary>
    public static void InitGeraeteListen()
    {
      m_tabGeraeteItems = null;
      MakeEaTable();
    }

    /// <summary>
    /// Drops the channel tables; they are built again when next asked for.
    /// </summary>
    public static void ClearEaTable()
    {
      m_tabEa = null;
      m_tabLinkedEa = null;
    }

    /// <summary>
    /// Drops the device table; it is built again when next asked for.
    /// </summary>
    public static void ClearAll()
    {
      m_tabGeraeteItems = null;
    }

    public static XML_EA FindEaByID(uint uiPIO)
    {
      return m_tabEa[uiPIO] as XML_EA;
    }

    public static XML_Geraet FindXmlGeraet(uint uiIdGeraet)
    {
      HwGeraeteItem item = GeraeteItems[uiIdGeraet] as HwGeraeteItem;
      return item == null ? null : item.Geraet;
    }

    #region Modbus
    public static void ClearModbusReg()
    {
      m_listModbus.Clear();
    }

    public static void AddModbusReg(ModbusDpkt dp)
    {
      m_listModbus.Add(dp);
    }

    public static void RemoveModbusReg(uint uiIdGeraet)
    {
      m_listModbus.RemoveAll(dp => dp.IDGeraet == uiIdGeraet);
    }

    /// <summary>All data points of the Modbus devices.</summary>
    public static List<ModbusDpkt> ModbusListe()
    {
      return new List<ModbusDpkt>(m_listModbus);
    }

    /// <summary>The data points of the devices that are linked to a data point of the plant.</summary>
    public static List<ModbusDpkt> ModbusListeLinkedDp(List<XML_ModbusGeraet> listGeraete)
    {
      List<ModbusDpkt> list = new List<ModbusDpkt>();
      foreach (ModbusDpkt dp in m_listModbus)
        if (dp.IDLink != 0 && listGeraete.Exists(g => g.IdGeraet == dp.IDGeraet))
          list.Add(dp);
      return list;
    }

    /// <summary>
    /// The register of the device's library template as a data point; null when the template lacks it.
    /// </summary>
    public static ModbusDpkt FindDpktInTemplate(XML_ModbusGeraet geraet, uint uiRegister)
    {
      if (geraet == null || geraet.FindRegister(uiRegister) == null) return null;
      return new ModbusDpkt(geraet, geraet.IdGeraet, 0, uiRegister, 0, "");
    }
    #endregion
  }

  /// <summary>
  /// What goes with hardware that is deleted: the plant objects assigned to it (function blocks of
  /// channels and Modbus data points, schedules, BACnet objects), by ID.
  /// </summary>
  public class HelperDeleteHwZuordnung
  {
    public Hashtable TabEaAndModbus = new Hashtable();
    public Hashtable TabZpgm = new Hashtable();
    public Hashtable TabBACnet = new Hashtable();
    public Hashtable TabBACnetMBS = new Hashtable();

    public int Count { get { return TabEaAndModbus.Count + TabZpgm.Count + TabBACnet.Count + TabBACnetMBS.Count; } }
  }
}
