using System;
using System.Collections;
using System.Collections.Generic;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.Bibliothek.ManageMultiDisplayFormatObjectGrafik;
using IXRIRIO.GrafPro.XmlFB;

namespace IXRIRIO.GrafPro.Bibliothek
{
  /// <summary>What an object of a plan is (CSaGPItemFunktionsbaustein.Ident).</summary>
  public class CSaGPidItem
  {
    public enum ObjektIdentifikation
    {
      /// <summary>A function block.</summary>
      Fb = 0,
      /// <summary>A block of an input or output of the hardware (library block XML_IO).</summary>
      EaFb = 1,
    }
  }

  public partial class CSaGPItemFunktionsbaustein
  {
    /// <summary>An I/O block (its library block is one of the I/O) or a function block.</summary>
    public CSaGPidItem.ObjektIdentifikation Ident
    {
      get { return m_oFbDef is XML_IO ? CSaGPidItem.ObjektIdentifikation.EaFb : CSaGPidItem.ObjektIdentifikation.Fb; }
    }
  }

  public partial class CSaGProFunktionsbausteine
  {
    /// <summary>A plan whose blocks' priorities are not 1..n.</summary>
    public class ItemCheckAnlagePrioFBs
    {
      public uint IdPM;
    }

    /// <summary>The blocks whose IDs are keys of the table (uint or int): ID (uint) -> block.</summary>
    public Hashtable GetAllFBsInTabIds(Hashtable tabIds)
    {
      Hashtable tab = new Hashtable();
      foreach (object key in tabIds.Keys)
      {
        CSaGPItemFunktionsbaustein fb = GetItem((int)Convert.ToUInt32(key));
        if (fb != null) tab[(uint)fb.ID] = fb;
      }
      return tab;
    }

    /// <summary>The blocks of that name.</summary>
    public ArrayList FindName(string strName)
    {
      return new ArrayList(GetAllFb().FindAll(f => f.Name == strName));
    }

    /// <summary>The plans whose blocks' priorities are not 1..n (doubled or missing numbers).</summary>
    public List<ItemCheckAnlagePrioFBs> CheckAnlagePrioFBs()
    {
      List<ItemCheckAnlagePrioFBs> list = new List<ItemCheckAnlagePrioFBs>();
      Dictionary<int, List<int>> tabPlan = new Dictionary<int, List<int>>();
      foreach (CSaGPItemFunktionsbaustein fb in GetAllFb())
      {
        if (!tabPlan.ContainsKey(fb.ID_Quelle)) tabPlan[fb.ID_Quelle] = new List<int>();
        tabPlan[fb.ID_Quelle].Add(fb.Prioritaet);
      }
      foreach (KeyValuePair<int, List<int>> kvp in tabPlan)
      {
        kvp.Value.Sort();
        for (int i = 0; i < kvp.Value.Count; i++)
          if (kvp.Value[i] != i + 1)
          {
            list.Add(new ItemCheckAnlagePrioFBs { IdPM = (uint)kvp.Key });
            break;
          }
      }
      return list;
    }
  }

  public partial class CSaGPItemAdminObjekt
  {
    /// <summary>The object's ID.</summary>
    public uint Object_Identifier { get { return (uint)ID; } }

    /// <summary>The BACnet properties of the data point the object stands for (a copy made for it).</summary>
    public string EigenschaftenDP
    {
      get { return Eigenschaften; }
      set { Eigenschaften = value; }
    }
  }

  public partial class CSaGProAdminObjekte
  {
    /// <summary>The admin objects whose IDs are keys of the table (uint or int): ID (uint) -> object.</summary>
    public Hashtable GetAllAdminObjekteInTabIds(Hashtable tabIds)
    {
      Hashtable tab = new Hashtable();
      foreach (object key in tabIds.Keys)
      {
        CSaGPItemAdminObjekt item = GetItem(Convert.ToUInt32(key));
        if (item != null) tab[(uint)item.ID] = item;
      }
      return tab;
    }

  }

  public partial class CSaGProInfoObjekte
  {
    /// <summary>The info object of that ID; null when none.</summary>
    public CSaGPItemInfoObjekt GetItem(int iId)
    {
      return GetAll().Find(i => i.ID == iId);
    }
  }

  public partial class CSaGProFbProzessModell
  {
    /// <summary>The plans (nodes holding blocks), in path order.</summary>
    public List<CSaGProItemFbProzessModell> GetListAllPlaene()
    {
      List<CSaGProItemFbProzessModell> list = SortTreePosList();
      return list.FindAll(i => i.TypeKnoten == TypeKnotenProzessModell.ListPlan);
    }

    /// <summary>The plans below the node (at any depth), in path order.</summary>
    public List<CSaGProItemFbProzessModell> ListSubPlaeneFromIdPM(int iIdPM)
    {
      return GetListAllPlaene().FindAll(i => Array.IndexOf(i.ArrayIDs, iIdPM) >= 0);
    }

    /// <summary>The nodes and plans below the node (at any depth): ID (int) -> node.</summary>
    public Hashtable EnumSubNode(int iIdPM)
    {
      Hashtable tab = new Hashtable();
      foreach (CSaGProItemFbProzessModell item in GetAll())
        if (item.ID != iIdPM && Array.IndexOf(item.ArrayIDs, iIdPM) >= 0)
          tab[item.ID] = item;
      return tab;
    }
  }

  public partial class CSaGPItemVisuObjektEnum
  {
    /// <summary>The properties of the visualisation object (XML).</summary>
    public string Eigenschaften { get { return Get("Eigenschaften"); } }

    /// <summary>The hierarchy of its pages as the visualisation stores it.</summary>
    public string Hierachie
    {
      get { return Get("Hierachie"); }
      set { Set("Hierachie", value); }
    }

    /// <summary>The GUID of the configuration its data sheets belong to.</summary>
    public string KonfigurationsGuid
    {
      get { return Get("KonfigurationsGuid"); }
      set { Set("KonfigurationsGuid", value); }
    }
  }

  /// <summary>
  /// A data sheet of the visualisation (table TabVisuDaten): the configuration and data sheet it is
  /// (GUIDs) and its content as the visualisation stores it (VisuCfgValue).
  /// </summary>
  [Serializable]
  public class CSaGPItemVisuObjektData : CSaGPItemTab
  {
    internal CSaGPItemVisuObjektData(CSaGProTabelle owner, Dictionary<string, string> werte)
      : base(owner, werte)
    {
    }

    public uint ID { get { return GetUInt("id"); } }
    public string KonfigurationsGuid { get { return Get("KonfigurationsGuid"); } }
    public string DatenBlattGuid { get { return Get("DatenBlattGuid"); } }

    /// <summary>The name of the page the data sheet is.</summary>
    public string NamePlan { get { return Get("NamePlan"); } }

    /// <summary>The graphic the data sheet shows (0: a page of data points).</summary>
    public uint IdGrafik { get { return GetUInt("IdGrafik"); } }

    public bool IsGrafik { get { return IdGrafik != 0; } }

    public string VisuCfgValue
    {
      get { return Get("VisuCfgValue"); }
      set { Set("VisuCfgValue", value); }
    }
  }

  [Serializable]
  public class CSaGProVisuDaten : CSaGProTabelle
  {
    public static readonly string[] FLD_LISTE = { "id", "KonfigurationsGuid", "DatenBlattGuid", "NamePlan", "IdGrafik", "VisuCfgValue" };

    public CSaGProVisuDaten(TurboDataSetGP ds) : base(ds) { }

    public override string TabName { get { return "TabVisuDaten"; } }
    public override string[] Felder { get { return FLD_LISTE; } }
  }

  public partial class VisuCfgExtGrafik
  {
    /// <summary>
    /// Sets the format of its kenner (a new one is added, bOnlyIfNew keeps an existing one); the
    /// number of formats changed.
    /// </summary>
    public int SetMultiDisplayFormatObjectGrafik(ItemMultiDisplayFormatObjectGrafik item, bool bOnlyIfNew)
    {
      foreach (SaProperty prop in m_list)
        if (prop.Name == "Format" && prop.GetItemString("Kenner") == item.Kenner)
        {
          if (bOnlyIfNew || prop.Wert == item.Daten) return 0;
          prop.Wert = item.Daten;
          return 1;
        }
      SaProperty format = new SaProperty("Format", item.Daten);
      format.SetItemString("Kenner", item.Kenner);
      m_list.Add(format);
      return 1;
    }

    /// <summary>The formats as XML (the graphic's properties).</summary>
    internal string ToXmlString()
    {
      return m_list.ToXmlString();
    }
  }

  public partial class CSaGPItemVisuObjektGrafik
  {
    [NonSerialized]
    private VisuCfgExtGrafik m_oVisuCfgExt;

    /// <summary>The multilingual texts of the graphic (JSON, see SaTextExt).</summary>
    public string Text
    {
      get { return Get("Text"); }
      set { Set("Text", value); }
    }

    /// <summary>The graphic as the editor stores it.</summary>
    public string VisuCfg
    {
      get { return Get("VisuCfg"); }
      set { Set("VisuCfg", value); }
    }

    /// <summary>The graphic handed to the editor.</summary>
    public string VisuCfgValue { get { return VisuCfg; } }

    /// <summary>The data points the graphic shows (as the editor lists them).</summary>
    public string VisuConfiguredDP
    {
      get { return Get("VisuConfiguredDP"); }
      set { Set("VisuConfiguredDP", value); }
    }

    /// <summary>The language keys of the graphic's texts.</summary>
    public string VisuMultiLang
    {
      get { return Get("VisuMultiLang"); }
      set { Set("VisuMultiLang", value); }
    }

    /// <summary>The user role that may use the graphic (property "Benutzerrolle"; name, number).</summary>
    public KeyValuePair<string, int> SecurityRole
    {
      get
      {
        string str = CSaGProVisuObjekteEnum.ReadProps(Get("Eigenschaften")).GetItemValue("Benutzerrolle", "Wert");
        return new KeyValuePair<string, int>("Benutzerrolle", str.Length > 0 ? GpConvert.ToInt(str) : GrafProSecurityRoles.GetSecRoleDefault.Value);
      }
    }

    /// <summary>True when the graphic is one of the plant's table of graphics (has an owner).</summary>
    public bool IsVisuGrafikInDataTable()
    {
      return m_owner != null && m_owner.FindRow(ID) >= 0;
    }

    /// <summary>Writes the display formats changed through VisuCfgExt into the graphic's properties.</summary>
    public void Update()
    {
      if (m_oVisuCfgExt != null)
        Set("Eigenschaften", m_oVisuCfgExt.ToXmlString());
    }
  }

  public partial class CSaGProVisuObjekteEnum
  {
    private CSaGProVisuDaten m_Daten;

    private CSaGProVisuDaten Daten
    {
      get
      {
        if (m_Daten == null) m_Daten = new CSaGProVisuDaten(m_ds);
        return m_Daten;
      }
    }

    /// <summary>The data sheet of the configuration; null when none.</summary>
    public CSaGPItemVisuObjektData GetDatenBlatt(string strKonfigurationsGuid, string strDatenBlattGuid)
    {
      TurboDataTableGP tab = Daten.Table;
      List<int> rows = tab.findRowIndexesAND(new string[] { "KonfigurationsGuid", "DatenBlattGuid" }, new string[] { strKonfigurationsGuid, strDatenBlattGuid });
      return rows.Count > 0 ? new CSaGPItemVisuObjektData(Daten, Daten.ReadRow(tab, rows[0])) : null;
    }

    /// <summary>Data sheet GUID -> data sheet of all data sheets of the configuration.</summary>
    internal Hashtable GetDatenBlaetter(string strKonfigurationsGuid)
    {
      Hashtable tabDaten = new Hashtable();
      TurboDataTableGP tab = Daten.Table;
      foreach (int row in tab.findRowIndexes("KonfigurationsGuid", strKonfigurationsGuid))
      {
        CSaGPItemVisuObjektData data = new CSaGPItemVisuObjektData(Daten, Daten.ReadRow(tab, row));
        tabDaten[data.DatenBlattGuid] = data;
      }
      return tabDaten;
    }

    /// <summary>Deletes the graphic.</summary>
    public void DeleteItemGrafik(uint uiId)
    {
      m_Grafik.DeleteRow(uiId);
    }
  }
}

namespace IXRIRIO.GrafPro.Bibliothek.ManageMultiDisplayFormatObjectGrafik
{
  public partial class ItemMultiDisplayFormatObjectGrafik
  {
    /// <summary>The format's ID (its kenner).</summary>
    public string ID { get { return Kenner; } }

    /// <summary>The format's data as stored (Daten).</summary>
    public string CompessedData { get { return Daten; } }

    /// <summary>
    /// Stores the data the editor gives. The stored form of the formats is not known here (no part of
    /// the program writes or shows one), so this refuses.
    /// </summary>
    public void SetUncompressedData(string strData)
    {
      throw new NotSupportedException("The stored form of a graphic's display format is not known.");
    }
  }
}
