using System.Collections;
using System.Collections.Generic;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.Bibliothek;

namespace IXRIRIO.GrafPro.WmBibliothek
{
  /// <summary>
  /// A node of the hardware tree (table TabHardwareModellDaten): ID, name, node type, extDaten
  /// ("AutoStat" = automation station) and its path "NNNNN=0x00000000-0x..(ancestors)", NNNNN being
  /// its position in the tree.
  /// </summary>
  public partial class HwModellItem
  {
    public int ID;
    public string Name = "";
    public TypeKnotenHardwareModell TypeKnoten = TypeKnotenHardwareModell.Geraetebene;
    public string extDaten = "";
    public string Kommentar = "";
    public string Pfad = "";

    /// <summary>The position in the tree (the number before '=' in the path).</summary>
    public int LfdNrInTree
    {
      get
      {
        int i = Pfad.IndexOf('=');
        return GpConvert.ToInt(i < 0 ? Pfad : Pfad.Substring(0, i));
      }
    }

    /// <summary>The IDs of the ancestors from the top (without the root 0).</summary>
    public int[] ArrayIDs
    {
      get
      {
        List<int> list = new List<int>();
        int i = Pfad.IndexOf('=');
        string strIds = i < 0 ? "" : Pfad.Substring(i + 1);
        foreach (string str in strIds.Split('-'))
        {
          int id = GpConvert.ToInt(str);
          if (id != 0) list.Add(id);
        }
        return list.ToArray();
      }
    }
  }

  /// <summary>
  /// The hardware tree of the plant, read from the table TabHardwareModellDaten of the data set.
  /// </summary>
  public partial class SaHwModellDs
  {
    public const string TAB_NAME = "TabHardwareModellDaten";

    public delegate uint OnGetNextFreeID(IDKenner kenner);

    /// <summary>Gives new IDs (the plant's ID manager).</summary>
    public OnGetNextFreeID doGetNextFreeID;

    private TurboDataSetGP m_ds;

    public SaHwModellDs(TurboDataSetGP ds)
    {
      m_ds = ds;
    }

    public void OnUpdateDataSet(TurboDataSetGP ds)
    {
      m_ds = ds;
    }

    private TurboDataTableGP Table { get { return m_ds == null ? null : m_ds.getTable(TAB_NAME); } }

    private HwModellItem ItemFromRow(TurboDataTableGP tab, int row)
    {
      HwModellItem item = new HwModellItem();
      item.ID = tab.getItemInt("idHW", row);
      item.Name = tab.getItem("nameKnoten", row);
      item.TypeKnoten = HwModellItem.ParseTypeKnoten(tab.containsColumn("typeKnoten") ? tab.getItem("typeKnoten", row) : "");
      item.extDaten = tab.containsColumn("extDaten") ? tab.getItem("extDaten", row) : "";
      item.Kommentar = tab.containsColumn("Kommentar") ? tab.getItem("Kommentar", row) : "";
      item.Pfad = tab.getItem("Pfad", row);
      return item;
    }

    /// <summary>The node of that ID; null when none.</summary>
    public HwModellItem this[int iId]
    {
      get
      {
        TurboDataTableGP tab = Table;
        if (tab == null) return null;
        int row = tab.findRowIndex("idHW", GpConvert.ToHex(iId));
        return row < 0 ? null : ItemFromRow(tab, row);
      }
    }

    /// <summary>
    /// All nodes ordered by their path (a node comes after its parent).
    /// </summary>
    public ArrayList SortTreePosList()
    {
      List<HwModellItem> list = new List<HwModellItem>();
      TurboDataTableGP tab = Table;
      if (tab != null)
        for (int row = 0; row < tab.rowCount; row++)
          list.Add(ItemFromRow(tab, row));
      list.Sort((a, b) => string.CompareOrdinal(a.Pfad, b.Pfad));
      return new ArrayList(list);
    }

    /// <summary>
    /// Deletes the nodes whose ID (int) is a key of the table.
    /// </summary>
    public void DeleteAllInPlanTable(Hashtable tabDelPlanId)
    {
      TurboDataTableGP tab = Table;
      if (tab == null) return;
      for (int row = tab.rowCount - 1; row >= 0; row--)
        if (tabDelPlanId.ContainsKey(tab.getItemInt("idHW", row)))
          tab.deleteRow(row);
    }
  }

  /// <summary>
  /// A node of the hardware tree as shown (plant root, tree nodes, devices with their kind letter
  /// in Ext: Z controller, U I/O device, B operating unit, M Modbus device).
  /// </summary>
  public class HwNode
  {
    public uint Id;
    public string Name;
    public string Ext = "";
    public string ExtDaten = "";
    public object Tag;
    public List<HwNode> Nodes = new List<HwNode>();

    public HwNode(uint uiId, string strName)
    {
      Id = uiId;
      Name = strName ?? "";
    }

    public HwNode(uint uiId, string strName, string strExt)
      : this(uiId, strName)
    {
      Ext = strExt ?? "";
    }

    public void Add(HwNode node)
    {
      Nodes.Add(node);
    }

    /// <summary>This node or a node below it with that ID; null when none.</summary>
    public HwNode FindId(uint uiId)
    {
      if (Id == uiId) return this;
      foreach (HwNode node in Nodes)
      {
        HwNode found = node.FindId(uiId);
        if (found != null) return found;
      }
      return null;
    }

    public HwNode FindId(int iId)
    {
      return FindId((uint)iId);
    }
  }
}
