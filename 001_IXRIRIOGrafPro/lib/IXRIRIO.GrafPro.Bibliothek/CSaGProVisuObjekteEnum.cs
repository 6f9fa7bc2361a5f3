using System;
using System.Collections;
using System.Collections.Generic;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.Bibliothek.ManageMultiDisplayFormatObjectGrafik;

namespace IXRIRIO.GrafPro.Bibliothek
{
  /// <summary>
  /// A visualisation object of the plant (table TabVisuObjekte; the visualisation plug-in makes
  /// them): its GUID, the hierarchy of its pages, the GUID of its configuration and the data
  /// sheets of that configuration (table TabVisuDaten).
  /// </summary>
  [Serializable]
  public partial class CSaGPItemVisuObjektEnum : CSaGPItemTab
  {
    internal CSaGPItemVisuObjektEnum(CSaGProTabelle owner, Dictionary<string, string> werte)
      : base(owner, werte)
    {
    }

    public uint ID { get { return GetUInt("id"); } }
    public string Name { get { return Get("name"); } }
    public string IdentGuid { get { return Get("IdentGuid"); } }

    /// <summary>Data sheet GUID -> data sheet (CSaGPItemVisuObjektData) of its configuration.</summary>
    public Hashtable GetTabDatenBlaetter()
    {
      CSaGProVisuObjekteEnum owner = m_owner as CSaGProVisuObjekteEnum;
      return owner == null ? new Hashtable() : owner.GetDatenBlaetter(KonfigurationsGuid);
    }
  }

  /// <summary>
  /// The display formats of a graphic (properties "Format": kenner -> format data).
  /// </summary>
  public partial class VisuCfgExtGrafik
  {
    private SaPropertyList m_list;

    public VisuCfgExtGrafik(SaPropertyList list)
    {
      m_list = list;
    }

    /// <summary>The format of that kenner; null when the graphic has none.</summary>
    public ItemMultiDisplayFormatObjectGrafik GetMultiDisplayFormatObjectGrafik(string strFormatKenner)
    {
      foreach (SaProperty prop in m_list)
        if (prop.Name == "Format" && prop.GetItemString("Kenner") == strFormatKenner)
          return new ItemMultiDisplayFormatObjectGrafik(strFormatKenner, prop.Wert);
      return null;
    }
  }

  /// <summary>
  /// A graphic of the visualisation (table TabVisuGrafik).
  /// </summary>
  [Serializable]
  public partial class CSaGPItemVisuObjektGrafik : CSaGPItemTab
  {
    internal CSaGPItemVisuObjektGrafik(CSaGProTabelle owner, Dictionary<string, string> werte)
      : base(owner, werte)
    {
    }

    public uint ID { get { return GetUInt("id"); } }
    public string Name { get { return Get("name"); } set { Set("name", value); } }

    /// <summary>The display formats (one object per graphic: changes are written by Update).</summary>
    public VisuCfgExtGrafik VisuCfgExt { get { return m_oVisuCfgExt ?? (m_oVisuCfgExt = new VisuCfgExtGrafik(CSaGProVisuObjekteEnum.ReadProps(Get("Eigenschaften")))); } }
  }

  [Serializable]
  public class CSaGProVisuGrafik : CSaGProTabelle
  {
    public static readonly string[] FLD_LISTE = { "id", "name", "idVisu", "Eigenschaften" };

    public CSaGProVisuGrafik(TurboDataSetGP ds) : base(ds) { }

    public override string TabName { get { return "TabVisuGrafik"; } }
    public override string[] Felder { get { return FLD_LISTE; } }
  }

  /// <summary>
  /// The visualisation objects and graphics of the plant.
  /// </summary>
  [Serializable]
  public partial class CSaGProVisuObjekteEnum : CSaGProTabelle
  {
    public static readonly string[] FLD_LISTE = { "id", "name", "IdentGuid", "Eigenschaften", "Hierachie", "KonfigurationsGuid" };

    /// <summary>A shortcut to a data sheet: its number and name.</summary>
    public class ItemShortCuts
    {
      public string DatenblattGuid;
      public int Idx;
      public string Name;
    }

    /// <summary>The shortcuts to data sheets the user set.</summary>
    public static List<ItemShortCuts> ListItemShortcuts = new List<ItemShortCuts>();

    private IAnlageData m_oAnlage;
    private CSaGProVisuGrafik m_Grafik;

    public CSaGProVisuObjekteEnum(IAnlageData oAnlage, TurboDataSetGP ds)
      : base(ds)
    {
      m_oAnlage = oAnlage;
      m_Grafik = new CSaGProVisuGrafik(ds);
    }

    public override string TabName { get { return "TabVisuObjekte"; } }
    public override string[] Felder { get { return FLD_LISTE; } }

    public new void OnUpdateDataSet(TurboDataSetGP ds)
    {
      base.OnUpdateDataSet(ds);
      m_Grafik.OnUpdateDataSet(ds);
    }

    internal static SaPropertyList ReadProps(string strXml)
    {
      SaPropertyList list = new SaPropertyList();
      if (!string.IsNullOrWhiteSpace(strXml))
        list.FromXmlString(strXml);
      return list;
    }

    public List<CSaGPItemVisuObjektEnum> GetListVisuObjects()
    {
      List<CSaGPItemVisuObjektEnum> list = new List<CSaGPItemVisuObjektEnum>();
      foreach (Dictionary<string, string> werte in ReadAll())
        list.Add(new CSaGPItemVisuObjektEnum(this, werte));
      return list;
    }

    public CSaGPItemVisuObjektGrafik GetItemGrafik(uint uiId)
    {
      Dictionary<string, string> werte = m_Grafik.ReadRow(uiId);
      return werte == null ? null : new CSaGPItemVisuObjektGrafik(m_Grafik, werte);
    }

    /// <summary>ID -> graphic of all graphics (bWithSubscriptions: also the ones of other objects).</summary>
    public List<KeyValuePair<uint, CSaGPItemVisuObjektGrafik>> GetListVisuObjektGrafik(bool bWithSubscriptions)
    {
      List<KeyValuePair<uint, CSaGPItemVisuObjektGrafik>> list = new List<KeyValuePair<uint, CSaGPItemVisuObjektGrafik>>();
      foreach (Dictionary<string, string> werte in m_Grafik.ReadAll())
      {
        CSaGPItemVisuObjektGrafik g = new CSaGPItemVisuObjektGrafik(m_Grafik, werte);
        list.Add(new KeyValuePair<uint, CSaGPItemVisuObjektGrafik>(g.ID, g));
      }
      return list;
    }
  }
}
