using System;
using System.Collections;
using System.Collections.Generic;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.XmlFB;

namespace IXRIRIO.GrafPro.Datentypen
{
  /// <summary>
  /// A time program (schedule) of a station (table TabZeitprogramme): its BACnet properties, the
  /// station it runs on and the objects it switches (ListOfObjectPropertyReferences).
  /// </summary>
  [Serializable]
  public partial class CSaGPItemSchedule : CSaGPItemDP, IXRIRIO.TimeprogrammEditor.IGProSchedule
  {
    internal CSaGPItemSchedule(CSaGProTabelle owner, Dictionary<string, string> werte)
      : base(owner, werte)
    {
    }

    public uint ID { get { return Id; } }

    public uint Station
    {
      get { return GetUInt("Station"); }
      set { Set("Station", value.ToString()); }
    }

    /// <summary>The objects switched: "((0x..,85),(0x..,85))"; "()" = none.</summary>
    public string ListOfObjectPropertyReferences
    {
      get { return Get("ListOfObjectPropertyReferences"); }
      set { Set("ListOfObjectPropertyReferences", value); }
    }

    public override bool RW { get { return true; } }
    public override char MyTyp { get { return 'M'; } }
  }

  /// <summary>
  /// A calendar (table TabKalender): its BACnet properties, station and date list.
  /// </summary>
  [Serializable]
  public partial class CSaGPItemCalendar : CSaGPItemDP
  {
    internal CSaGPItemCalendar(CSaGProTabelle owner, Dictionary<string, string> werte)
      : base(owner, werte)
    {
    }

    public uint ID { get { return Id; } }

    public uint Station
    {
      get { return GetUInt("Station"); }
      set { Set("Station", value.ToString()); }
    }

    public string DateList
    {
      get { return Get("DateList"); }
      set { Set("DateList", value); }
    }

    public override bool RW { get { return true; } }
    public override char MyTyp { get { return 'M'; } }
  }

  /// <summary>
  /// The time programs of the plant.
  /// </summary>
  [Serializable]
  public partial class CSaGProSchedule : CSaGProTabelle
  {
    public static readonly string[] FLD_LISTE = { "id", "name", "Kommentar", "Text", "Eigenschaften", "Station", "ListOfObjectPropertyReferences", "idBACnet", "EffectivePeriod", "WeeklySchedule", "ExceptionSchedule" };

    public delegate uint OnGetNextFreeID(IDKenner kenner);

    /// <summary>Reads a reference list into a table (reference ID -> reference).</summary>
    public delegate Hashtable ListOfReferenceParser(string strListOfReferences);

    public OnGetNextFreeID doGetNextFreeID;

    private IAnlageData m_oAnlage;

    public CSaGProSchedule(IAnlageData oAnlage, TurboDataSetGP ds, CSaLibFBCfgObjekte oLib)
      : base(ds)
    {
      m_oAnlage = oAnlage;
    }

    public override string TabName { get { return "TabZeitprogramme"; } }
    public override string[] Felder { get { return FLD_LISTE; } }

    public CSaGPItemSchedule this[uint uiId]
    {
      get
      {
        Dictionary<string, string> werte = ReadRow(uiId);
        return werte == null ? null : new CSaGPItemSchedule(this, werte);
      }
    }

    public CSaGPItemSchedule GetSchedule(uint uiId)
    {
      return this[uiId];
    }

    public List<CSaGPItemSchedule> GetListAllSchedule()
    {
      List<CSaGPItemSchedule> list = new List<CSaGPItemSchedule>();
      foreach (Dictionary<string, string> werte in ReadAll())
        list.Add(new CSaGPItemSchedule(this, werte));
      return list;
    }

    public List<uint> FindName(string strUpperName)
    {
      return GetListAllSchedule().FindAll(s => s.Name.ToUpper() == strUpperName).ConvertAll(s => s.ID);
    }

    public List<string> FindNameStartsWith(string strUpperStart)
    {
      return GetListAllSchedule().ConvertAll(s => s.Name.ToUpper()).FindAll(s => s.StartsWith(strUpperStart));
    }

    public int FindUniqueNameWithTab(Hashtable tabSearchUniqueName)
    {
      return GetListAllSchedule().FindAll(s => tabSearchUniqueName.ContainsKey(s.Name.ToUpper())).Count;
    }

    /// <summary>
    /// The time programs that switch the object (reference ID = low 24 bits of its ID).
    /// </summary>
    public List<CSaGPItemSchedule> FindScheduleUsingRef(uint uiRefId, ListOfReferenceParser parser)
    {
      return GetListAllSchedule().FindAll(s => parser(s.ListOfObjectPropertyReferences).ContainsKey(uiRefId));
    }

    /// <summary>
    /// The time programs of a station (ID -> schedule; bWithObject false gives the name instead).
    /// </summary>
    public Hashtable GetTabAllScheduleFromStation(uint uiStation, bool bWithObject)
    {
      Hashtable tab = new Hashtable();
      foreach (CSaGPItemSchedule s in GetListAllSchedule())
        if (s.Station == uiStation)
          tab[s.ID] = bWithObject ? (object)s : s.Name;
      return tab;
    }
  }

  /// <summary>
  /// The calendars of the plant.
  /// </summary>
  [Serializable]
  public partial class CSaGProCalendar : CSaGProTabelle
  {
    public static readonly string[] FLD_LISTE = { "id", "name", "Kommentar", "Text", "Eigenschaften", "Station", "DateList", "idBACnet" };

    public delegate uint OnGetNextFreeID(IDKenner kenner);

    public OnGetNextFreeID doGetNextFreeID;

    private IAnlageData m_oAnlage;

    public CSaGProCalendar(IAnlageData oAnlage, TurboDataSetGP ds, CSaLibFBCfgObjekte oLib)
      : base(ds)
    {
      m_oAnlage = oAnlage;
    }

    public override string TabName { get { return "TabKalender"; } }
    public override string[] Felder { get { return FLD_LISTE; } }

    public CSaGPItemCalendar this[uint uiId]
    {
      get
      {
        Dictionary<string, string> werte = ReadRow(uiId);
        return werte == null ? null : new CSaGPItemCalendar(this, werte);
      }
    }

    public CSaGPItemCalendar GetCalendar(uint uiId)
    {
      return this[uiId];
    }

    public List<CSaGPItemCalendar> GetListAllCalendar()
    {
      List<CSaGPItemCalendar> list = new List<CSaGPItemCalendar>();
      foreach (Dictionary<string, string> werte in ReadAll())
        list.Add(new CSaGPItemCalendar(this, werte));
      return list;
    }

    public List<uint> FindName(string strUpperName)
    {
      return GetListAllCalendar().FindAll(s => s.Name.ToUpper() == strUpperName).ConvertAll(s => s.ID);
    }

    public List<string> FindNameStartsWith(string strUpperStart)
    {
      return GetListAllCalendar().ConvertAll(s => s.Name.ToUpper()).FindAll(s => s.StartsWith(strUpperStart));
    }

    public int FindUniqueNameWithTab(Hashtable tabSearchUniqueName)
    {
      return GetListAllCalendar().FindAll(s => tabSearchUniqueName.ContainsKey(s.Name.ToUpper())).Count;
    }
  }

  /// <summary>
  /// A characteristic curve of a block (table TabKennlinien): the block it belongs to (IdSource),
  /// its name and properties (points, axes).
  /// </summary>
  [Serializable]
  public partial class CSaGProItemKennlinie : CSaGPItemTab
  {
    internal CSaGProItemKennlinie(CSaGProTabelle owner, Dictionary<string, string> werte)
      : base(owner, werte)
    {
    }

    public uint ID { get { return GetUInt("id"); } }

    public uint IdSource
    {
      get { return GetUInt("idSource"); }
      set { SetId("idSource", value); }
    }

    public string Name
    {
      get { return Get("name"); }
      set { Set("name", value); }
    }

    public string Kommentar
    {
      get { return Get("Kommentar"); }
      set { Set("Kommentar", value); }
    }

    public string Eigenschaften
    {
      get { return Get("Eigenschaften"); }
      set { Set("Eigenschaften", value); }
    }
  }

  /// <summary>
  /// The characteristic curves of the plant.
  /// </summary>
  [Serializable]
  public class CSaGProKennlinie : CSaGProTabelle
  {
    public static readonly string[] FLD_LISTE = { "id", "name", "idSource", "Kommentar", "Eigenschaften" };

    public delegate uint OnGetNextFreeID(IDKenner kenner);

    public OnGetNextFreeID doGetNextFreeID;

    /// <summary>
    /// A curve as a block defines it, to compare with the curves of the plant.
    /// </summary>
    public class DataKennlinieCompare
    {
      public uint IdFB;
      public string Name;
      public IXRIRIO.GrafPro.BACnet.Ixririo_BACnetXmlAtt Properties;
    }

    private object m_oFbCfg;

    public CSaGProKennlinie(object oFbCfg, TurboDataSetGP ds, CSaLibFBCfgObjekte oLib)
      : base(ds)
    {
      m_oFbCfg = oFbCfg;
    }

    public override string TabName { get { return "TabKennlinien"; } }
    public override string[] Felder { get { return FLD_LISTE; } }

    /// <summary>Makes sure the plant has the table.</summary>
    public void INIT()
    {
      TurboDataTableGP tab = Table;
    }

    public CSaGProItemKennlinie this[uint uiId]
    {
      get
      {
        Dictionary<string, string> werte = ReadRow(uiId);
        return werte == null ? null : new CSaGProItemKennlinie(this, werte);
      }
    }

    public CSaGProItemKennlinie GetKennlinie(uint uiId)
    {
      return this[uiId];
    }

    public List<CSaGProItemKennlinie> GetListAllKennlinien()
    {
      List<CSaGProItemKennlinie> list = new List<CSaGProItemKennlinie>();
      foreach (Dictionary<string, string> werte in ReadAll())
        list.Add(new CSaGProItemKennlinie(this, werte));
      return list;
    }

    /// <summary>
    /// A new curve with a new ID (not yet in the plant, see SetKennlinie).
    /// </summary>
    public CSaGProItemKennlinie CreateNewKennlinie()
    {
      Dictionary<string, string> werte = new Dictionary<string, string>();
      werte["id"] = GpConvert.ToHex(doGetNextFreeID(IDKenner.Kennlinie));
      return new CSaGProItemKennlinie(null, werte);
    }

    /// <summary>Enters the curve into the plant.</summary>
    public void SetKennlinie(CSaGProItemKennlinie item)
    {
      WriteRow(item.Werte);
      item.m_owner = this;
    }

    /// <summary>
    /// Deletes the curves whose block is no longer in the plant.
    /// </summary>
    public void UpdateKennlinienReferenzen()
    {
      TurboDataTableGP tabFb = m_ds.getTable("TabFunktionsbausteine");
      foreach (CSaGProItemKennlinie kl in GetListAllKennlinien())
        if (kl.IdSource != 0 && (tabFb == null || tabFb.findRowIndex("idFB", GpConvert.ToHex(kl.IdSource)) < 0))
          DeleteRow(kl.ID);
    }
  }
}
