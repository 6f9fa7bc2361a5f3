using System.Collections;
using System.Collections.Generic;
using IXRIRIO.E33_Utils.GrafPro;

namespace IXRIRIO.GrafPro.WmBibliothek
{
  /// <summary>
  /// A device of the plant: its row of TabHardwareGeraete (ID, name, plan node, library entry,
  /// drawing data, station node in extDaten) and the device object (Geraet) built from the library.
  /// </summary>
  public partial class HwGeraeteItem
  {
    public uint ID;
    public string Name = "";
    public string IdBibl = "";
    public string NameBibl = "";
    public int ID_Plan = 0;
    public string BauPlan = "";
    public string extDaten = "";
    public XML_Geraet m_Geraet = null;
    /// <summary>True until the device's row has been written (saving with change tracking).</summary>
    public bool m_modified = true;

    public HwGeraeteItem(uint uiId, string strName)
    {
      ID = uiId;
      Name = strName ?? "";
    }

    public XML_Geraet Geraet
    {
      get { return m_Geraet; }
      set { m_Geraet = value; }
    }
  }

  /// <summary>
  /// The devices of the plant by ID, in the order they were added.
  /// </summary>
  public partial class HwGeraete : IEnumerable<HwGeraeteItem>
  {
    public delegate uint OnGetNextFreeID(IDKenner kenner);

    /// <summary>Gives new IDs (the plant's ID manager).</summary>
    public OnGetNextFreeID doGetNextFreeID;

    private Dictionary<uint, HwGeraeteItem> m_tabItems = new Dictionary<uint, HwGeraeteItem>();
    private List<uint> m_listOrder = new List<uint>();

    public HwGeraeteItem this[uint uiId]
    {
      get
      {
        HwGeraeteItem item;
        return m_tabItems.TryGetValue(uiId, out item) ? item : null;
      }
    }

    public int Count { get { return m_listOrder.Count; } }

    public void AddItem(HwGeraeteItem item)
    {
      if (!m_tabItems.ContainsKey(item.ID))
        m_listOrder.Add(item.ID);
      m_tabItems[item.ID] = item;
    }

    public bool DeleteItem(uint uiId)
    {
      m_listOrder.Remove(uiId);
      return m_tabItems.Remove(uiId);
    }

    public void Clear()
    {
      m_tabItems.Clear();
      m_listOrder.Clear();
    }

    public List<uint> GetIdList()
    {
      return new List<uint>(m_listOrder);
    }

    public IEnumerator<HwGeraeteItem> GetEnumerator()
    {
      foreach (uint uiId in m_listOrder.ToArray())
        yield return m_tabItems[uiId];
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }
  }
}
