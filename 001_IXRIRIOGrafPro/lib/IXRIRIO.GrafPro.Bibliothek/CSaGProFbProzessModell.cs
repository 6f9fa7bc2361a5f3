using System;
using System.Collections;
using System.Collections.Generic;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;

namespace IXRIRIO.GrafPro.Bibliothek
{
  /// <summary>
  /// The kind of a node of the process model: a node that holds nodes and plans, or a plan that
  /// holds function blocks.
  /// </summary>
  public enum TypeKnotenProzessModell
  {
    None = 0,
    ListKnot = 1,
    ListPlan = 2,
  }

  /// <summary>
  /// A node or plan of the process model (table TabProzessModell): name, comment (Text), kind,
  /// the controller it runs on (IdCPU, the device ID; 0 = that of the node above) and its path
  /// "NNNNN=0x00000000-0x..(ancestors)".
  /// </summary>
  [Serializable]
  public partial class CSaGProItemFbProzessModell : CSaGPItemTab
  {
    internal CSaGProItemFbProzessModell(CSaGProTabelle owner, Dictionary<string, string> werte)
      : base(owner, werte)
    {
    }

    public int ID { get { return GetInt("idPM"); } }

    public string Name
    {
      get { return Get("namePM"); }
      set { Set("namePM", value); }
    }

    public string Text
    {
      get { return Get("Text"); }
      set { Set("Text", value); }
    }

    public TypeKnotenProzessModell TypeKnoten { get { return (TypeKnotenProzessModell)GetInt("typeKnoten"); } }

    public int IdCPU
    {
      get { return GetInt("idCPU"); }
      set { SetId("idCPU", (uint)value); }
    }

    public string Pfad { get { return Get("Pfad"); } }

    /// <summary>The IDs of the nodes above, from the top (without the root 0).</summary>
    public int[] ArrayIDs
    {
      get
      {
        List<int> list = new List<int>();
        string str = Pfad;
        int i = str.IndexOf('=');
        foreach (string s in (i < 0 ? "" : str.Substring(i + 1)).Split('-'))
        {
          int id = GpConvert.ToInt(s);
          if (id != 0) list.Add(id);
        }
        return list.ToArray();
      }
    }

    /// <summary>The node above (0 = the root).</summary>
    public int ParentID
    {
      get
      {
        int[] ids = ArrayIDs;
        return ids.Length > 0 ? ids[ids.Length - 1] : 0;
      }
    }
  }

  /// <summary>
  /// The process model of the plant: its nodes and plans.
  /// </summary>
  [Serializable]
  public partial class CSaGProFbProzessModell : CSaGProTabelle
  {
    public static readonly string[] FLD_LISTE = { "idPM", "namePM", "typeKnoten", "Pfad", "idCPU", "Text", "obauPlan" };

    public delegate uint OnGetNextFreeID(IDKenner kenner);

    public OnGetNextFreeID doGetNextFreeID;

    /// <summary>What ListSubItemFromIdKnoten lists: the nodes and plans directly below a node.</summary>
    public enum enumTyp
    {
      ListKnot = 0,
    }

    /// <summary>A plan and the controller (device ID) it runs on.</summary>
    public class ItemTabPlanIDtoCpuID
    {
      public uint IdPlan;
      public uint DpsID;
    }

    private IAnlageData m_oAnlage;

    public CSaGProFbProzessModell(IAnlageData oAnlage, TurboDataSetGP ds)
      : base(ds)
    {
      m_oAnlage = oAnlage;
    }

    public override string TabName { get { return "TabProzessModell"; } }
    public override string[] Felder { get { return FLD_LISTE; } }

    public CSaGProItemFbProzessModell this[int iId]
    {
      get { return GetItem(iId); }
    }

    public CSaGProItemFbProzessModell GetItem(int iId)
    {
      Dictionary<string, string> werte = ReadRow((uint)iId);
      return werte == null ? null : new CSaGProItemFbProzessModell(this, werte);
    }

    public List<CSaGProItemFbProzessModell> GetAll()
    {
      List<CSaGProItemFbProzessModell> list = new List<CSaGProItemFbProzessModell>();
      foreach (Dictionary<string, string> werte in ReadAll())
        list.Add(new CSaGProItemFbProzessModell(this, werte));
      return list;
    }

    /// <summary>
    /// The controller a plan runs on: its own IdCPU, else that of the next node above; 0 when none.
    /// </summary>
    public uint GetIdCPU(uint uiIdPM)
    {
      CSaGProItemFbProzessModell item = GetItem((int)uiIdPM);
      while (item != null)
      {
        if (item.IdCPU != 0) return (uint)item.IdCPU;
        int iParent = item.ParentID;
        item = iParent == 0 ? null : GetItem(iParent);
      }
      return 0;
    }

    /// <summary>Node ID -> node of all nodes and plans.</summary>
    public Hashtable CreateTabAllPlaeneUndKnoten()
    {
      Hashtable tab = new Hashtable();
      foreach (CSaGProItemFbProzessModell item in GetAll())
        tab[(uint)item.ID] = item;
      return tab;
    }

    /// <summary>Plan ID -> ItemTabPlanIDtoCpuID of the plans that run on a controller.</summary>
    public Hashtable CreateTabPlanIDtoCpuID()
    {
      Hashtable tab = new Hashtable();
      foreach (CSaGProItemFbProzessModell item in GetAll())
      {
        uint uiCpu = GetIdCPU((uint)item.ID);
        if (uiCpu != 0)
          tab[(uint)item.ID] = new ItemTabPlanIDtoCpuID { IdPlan = (uint)item.ID, DpsID = uiCpu };
      }
      return tab;
    }

    /// <summary>
    /// The station number of the controller a plan runs on (the controller's property Station in
    /// TabHardwareGeraete); 0 when the plan runs on none.
    /// </summary>
    public uint StationOfPlan(uint uiIdPM)
    {
      uint uiCpu = GetIdCPU(uiIdPM);
      TurboDataTableGP tab = uiCpu == 0 ? null : m_ds.getTable("TabHardwareGeraete");
      int row = tab == null ? -1 : tab.findRowIndex("idHW", GpConvert.ToHex(uiCpu));
      if (row < 0 || !tab.containsColumn("Options")) return 0;
      SaPropertyList list = new SaPropertyList();
      string strOptions = tab.getItem("Options", row);
      if (strOptions.Trim().Length > 0)
        list.FromXmlString(strOptions);
      return GpConvert.ToUInt(list.GetValue("Station"));
    }

    /// <summary>The nodes and plans directly below the node (0 = the root), in path order.</summary>
    public List<CSaGProItemFbProzessModell> ListSubItemFromIdKnoten(int iIdKnoten, enumTyp typ)
    {
      List<CSaGProItemFbProzessModell> list = GetAll().FindAll(i => i.ParentID == iIdKnoten && i.ID != iIdKnoten);
      list.Sort((a, b) => string.CompareOrdinal(a.Pfad, b.Pfad));
      return list;
    }
  }
}
