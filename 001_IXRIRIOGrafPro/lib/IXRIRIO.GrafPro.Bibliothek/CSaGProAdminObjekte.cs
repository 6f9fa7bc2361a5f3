using System;
using System.Collections;
using System.Collections.Generic;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.Datentypen;

namespace IXRIRIO.GrafPro.Bibliothek
{
  /// <summary>
  /// An admin object of a plan (table TabAdminObjekte): a reference to a Modbus register
  /// (RefModbusFromReg/RefModbusToReg), a time program (RefZeitprogramm), a value outside the
  /// plant (QuelleExternObj/ZielExternObj) or a cross connection (QuelleQvObj/ZielQvObj). Its kind
  /// is the first part of its drawing data ("RefZeitprogramm;x;y"); IdDP is the data point it
  /// stands for.
  /// </summary>
  [Serializable]
  public partial class CSaGPItemAdminObjekt : CSaGPItemTab
  {
    internal CSaGPItemAdminObjekt(CSaGProTabelle owner, Dictionary<string, string> werte)
      : base(owner, werte)
    {
    }

    public int ID { get { return GetInt("idObj"); } }

    public string Name
    {
      get { return Get("nameObj"); }
      set { Set("nameObj", value); }
    }

    /// <summary>The plan the object lies in.</summary>
    public int ID_Quelle { get { return GetInt("idPM"); } set { SetId("idPM", (uint)value); } }

    public uint IdDP
    {
      get { return GetUInt("idDP"); }
      set { SetId("idDP", value); }
    }

    public string BauPlan
    {
      get { return Get("obauPlan"); }
      set { Set("obauPlan", value); }
    }

    /// <summary>The kind (the drawing data up to the first ';').</summary>
    public string MyTyp
    {
      get
      {
        string str = BauPlan;
        int i = str.IndexOf(';');
        return i < 0 ? str : str.Substring(0, i);
      }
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

  /// <summary>A Modbus admin object and the data point it is linked to (0 = none).</summary>
  public class ItemModbusObject
  {
    public uint IdAdmin;
    public uint IdLinkDP;
    /// <summary>The plan of the admin object.</summary>
    public uint IdPlan;
    /// <summary>The kind of the link (item Kng of its properties: 0 read, 1 parameter, 2 write only).</summary>
    public int Kng;
  }

  /// <summary>Admin ID -> ItemModbusObject.</summary>
  public class TabModbusObjects : Hashtable, SaPluginInterface.ITabModbusObjects
  {
  }

  /// <summary>
  /// The admin objects of the plant.
  /// </summary>
  [Serializable]
  public partial class CSaGProAdminObjekte : CSaGProTabelle
  {
    public static readonly string[] FLD_LISTE = { "idObj", "nameObj", "idPM", "obauPlan", "idDP", "Kommentar", "Eigenschaften" };

    public delegate uint OnGetNextFreeID(IDKenner kenner);

    public OnGetNextFreeID doGetNextFreeID;

    public class ItemModbusObjects
    {
      public uint IdAdmin;
      public uint PlanID;
      /// <summary>The plant's data point linked (0 = none).</summary>
      public uint GProDpID;
    }

    public partial class ItemExternObjects
    {
      public uint IdAdmin;
      public uint PlanID;
      public uint IdDP;
      public string Typ;
      /// <summary>The admin object (CSaGPItemAdminObjekt).</summary>
      public object ExternInfo;

      public ItemExternObjects() { }

      public ItemExternObjects(ItemExternObjects src)
      {
        IdAdmin = src.IdAdmin;
        PlanID = src.PlanID;
        IdDP = src.IdDP;
        Typ = src.Typ;
        ExternInfo = src.ExternInfo;
      }

      /// <summary>The plant's data point the object stands for.</summary>
      public uint GProDpID { get { return IdDP; } }
    }

    public class ItemZpRefObjects
    {
      public uint IdAdmin;
      public uint PlanID;
      public uint IdDP;
    }

    private object m_oFbCfg;

    public CSaGProAdminObjekte(object oFbCfg, TurboDataSetGP ds)
      : base(ds)
    {
      m_oFbCfg = oFbCfg;
    }

    public override string TabName { get { return "TabAdminObjekte"; } }
    public override string[] Felder { get { return FLD_LISTE; } }

    public CSaGPItemAdminObjekt this[int iId]
    {
      get { return GetItem(iId); }
    }

    public CSaGPItemAdminObjekt GetItem(long lId)
    {
      Dictionary<string, string> werte = ReadRow((uint)lId);
      return werte == null ? null : new CSaGPItemAdminObjekt(this, werte);
    }

    public List<CSaGPItemAdminObjekt> GetAll()
    {
      List<CSaGPItemAdminObjekt> list = new List<CSaGPItemAdminObjekt>();
      foreach (Dictionary<string, string> werte in ReadAll())
        list.Add(new CSaGPItemAdminObjekt(this, werte));
      return list;
    }

    private List<CSaGPItemAdminObjekt> GetAll(Hashtable tabPlan, string strTypStart)
    {
      return GetAll().FindAll(a => InPlanTable(tabPlan, (uint)a.ID_Quelle) && (strTypStart == null || a.BauPlan.StartsWith(strTypStart)));
    }

    /// <summary>
    /// How admin objects use the data point: bit 1 when one gives its value from outside (a Modbus
    /// register read, an external source), bit 2 when one gives it outside (a register written, an
    /// external target); 0 when none is linked to it.
    /// </summary>
    public uint AssocBy(uint uiIdDP)
    {
      uint ui = 0;
      if (uiIdDP == 0) return ui;
      foreach (CSaGPItemAdminObjekt a in GetAll())
      {
        if (a.IdDP != uiIdDP) continue;
        if (a.MyTyp == "RefModbusFromReg" || a.MyTyp.StartsWith("QuelleExternObj")) ui |= 1;
        else if (a.MyTyp == "RefModbusToReg" || a.MyTyp.StartsWith("ZielExternObj")) ui |= 2;
      }
      return ui;
    }

    public CSaGPItemAdminObjekt[] GetAllAdminObjekteInPlan(int iIdPlan)
    {
      return GetAll().FindAll(a => a.ID_Quelle == iIdPlan).ToArray();
    }

    /// <summary>Admin ID -> object of the plans of the table (null = all plans).</summary>
    public Hashtable GetAllAdminObjekteInPlanTable(Hashtable tabPlan, bool bWithObject, bool bOnlyLinked)
    {
      Hashtable tab = new Hashtable();
      foreach (CSaGPItemAdminObjekt a in GetAll(tabPlan, null))
        if (!bOnlyLinked || a.IdDP != 0)
          tab[(uint)a.ID] = bWithObject ? (object)a : a.BauPlan;
      return tab;
    }

    /// <summary>Admin ID -> kind of all admin objects.</summary>
    public Hashtable CreateTypTabAdmin()
    {
      Hashtable tab = new Hashtable();
      foreach (CSaGPItemAdminObjekt a in GetAll())
        tab[(uint)a.ID] = a.MyTyp;
      return tab;
    }

    public uint CompleteTab(Hashtable tabIDs)
    {
      uint n = 0;
      foreach (object key in new ArrayList(tabIDs.Keys))
      {
        ItemBausteinHT item = tabIDs[key] as ItemBausteinHT;
        if (item == null) continue;
        CSaGPItemAdminObjekt a = GetItem(Convert.ToUInt32(key));
        if (a != null)
        {
          item.Baustein = a;
          n++;
        }
      }
      return n;
    }

    /// <summary>A copy of the admin object in the plan with a new ID.</summary>
    public CSaGPItemAdminObjekt CreateNewItemInPlan(int iIdPlan, CSaGPItemAdminObjekt src)
    {
      uint uiId = doGetNextFreeID(IDKenner.Admin_Objekt);
      Dictionary<string, string> werte = src.Werte;
      werte["idObj"] = GpConvert.ToHex(uiId);
      werte["idPM"] = GpConvert.ToHex(iIdPlan);
      WriteRow(werte);
      return GetItem(uiId);
    }

    public void DeleteItem(int iId)
    {
      DeleteRow((uint)iId);
    }

    public TabModbusObjects CreateTabModbusObjects()
    {
      TabModbusObjects tab = new TabModbusObjects();
      foreach (CSaGPItemAdminObjekt a in GetAll(null, "RefModbus"))
        tab[(uint)a.ID] = new ItemModbusObject { IdAdmin = (uint)a.ID, IdLinkDP = a.IdDP, IdPlan = (uint)a.ID_Quelle, Kng = new SaProperty(a.Eigenschaften).GetItemInt("Kng") };
      return tab;
    }

    public Hashtable GetAllModbusObjectsInPlanTable(Hashtable tabPlan)
    {
      Hashtable tab = new Hashtable();
      foreach (CSaGPItemAdminObjekt a in GetAll(tabPlan, "RefModbus"))
        tab[(uint)a.ID] = new ItemModbusObjects { IdAdmin = (uint)a.ID, PlanID = (uint)a.ID_Quelle, GProDpID = a.IdDP };
      return tab;
    }

    public Dictionary<uint, ItemExternObjects> GetAllExternObjectsInPlanTable(Hashtable tabPlan, bool bAll)
    {
      Dictionary<uint, ItemExternObjects> tab = new Dictionary<uint, ItemExternObjects>();
      foreach (CSaGPItemAdminObjekt a in GetAll(tabPlan, null))
        if (a.MyTyp == "QuelleExternObj" || a.MyTyp == "ZielExternObj")
          if (bAll || a.IdDP != 0)
            tab[(uint)a.ID] = new ItemExternObjects { IdAdmin = (uint)a.ID, PlanID = (uint)a.ID_Quelle, IdDP = a.IdDP, Typ = a.MyTyp, ExternInfo = a };
      return tab;
    }

    public Hashtable GetAllZpObjectsInPlanTable(Hashtable tabPlan)
    {
      Hashtable tab = new Hashtable();
      foreach (CSaGPItemAdminObjekt a in GetAll(tabPlan, "RefZeitprogramm"))
        tab[(uint)a.ID] = new ItemZpRefObjects { IdAdmin = (uint)a.ID, PlanID = (uint)a.ID_Quelle, IdDP = a.IdDP };
      return tab;
    }

    /// <summary>
    /// Admin ID -> KeyValuePair(data point, plan) of the time-program references (bAll false: only
    /// the ones without a data point).
    /// </summary>
    public Dictionary<uint, KeyValuePair<uint, uint>> GetTabRefZeitprogramme(bool bAll)
    {
      Dictionary<uint, KeyValuePair<uint, uint>> tab = new Dictionary<uint, KeyValuePair<uint, uint>>();
      foreach (CSaGPItemAdminObjekt a in GetAll(null, "RefZeitprogramm"))
        if (bAll || a.IdDP == 0)
          tab[(uint)a.ID] = new KeyValuePair<uint, uint>(a.IdDP, (uint)a.ID_Quelle);
      return tab;
    }

    /// <summary>
    /// Data point ID -> admin object of the time-program references in the plans of the table.
    /// </summary>
    public Hashtable GetTabAllRefZeitprogrammInPlanTable(Hashtable tabPlan)
    {
      Hashtable tab = new Hashtable();
      foreach (CSaGPItemAdminObjekt a in GetAll(tabPlan, "RefZeitprogramm"))
        if (a.IdDP != 0)
          tab[a.IdDP] = a;
      return tab;
    }

    /// <summary>
    /// Admin ID -> ItemAssignment(signal of the reference, plan) of the time-program references in
    /// the plans that run on the station.
    /// </summary>
    public Hashtable GetTabAllRefZeitprogrammFromStation(uint uiStation)
    {
      Hashtable tab = new Hashtable();
      CSaGProFbProzessModell pm = new CSaGProFbProzessModell(null, m_ds);
      CSaGProDatenpunkte sig = new CSaGProDatenpunkte(null, m_ds);
      foreach (CSaGPItemAdminObjekt a in GetAll(null, "RefZeitprogramm"))
      {
        if (pm.StationOfPlan((uint)a.ID_Quelle) != uiStation) continue;
        CSaGPItemBinRefDP dp = a.IdDP == 0 ? null : sig[(int)a.IdDP] as CSaGPItemBinRefDP;
        if (dp != null)
          tab[(uint)a.ID] = new ItemAssignment(dp, (uint)a.ID_Quelle);
      }
      return tab;
    }

    public int SyncBauPlanDataInPlan(int iIdPlan, Hashtable tabGoObjectInPlan)
    {
      return SyncBauPlan("idPM", "obauPlan", iIdPlan, tabGoObjectInPlan);
    }
  }
}
