using System;
using System.Collections;
using System.Collections.Generic;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.Consistence;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.XmlFB;

namespace IXRIRIO.GrafPro.Bibliothek
{
  /// <summary>
  /// A block of a plan that a connection or parameter uses, with the pins used ("I001", "O002").
  /// </summary>
  public class ItemBausteinHT
  {
    public Hashtable PinNr = new Hashtable();
    /// <summary>The block or admin object of the plant (set by CompleteTab).</summary>
    public object Baustein;
  }

  /// <summary>
  /// A function block of a plan (table TabFunktionsbausteine): its library block (IDBibFb), name,
  /// plan (ID_Quelle), cycle and priority, drawing data, properties (BACnet etc.), comment and
  /// texts. The ports come from the library block.
  /// </summary>
  [Serializable]
  public partial class CSaGPItemFunktionsbaustein : CSaGPItemTab
  {
    [NonSerialized]
    private IBausteineFBcfg m_oFbDef;

    internal CSaGPItemFunktionsbaustein(CSaGProTabelle owner, IBausteineFBcfg oFbDef, Dictionary<string, string> werte)
      : base(owner, werte)
    {
      m_oFbDef = oFbDef;
    }

    public CSaGPItemFunktionsbaustein(CSaGProTabelle owner, IBausteineFBcfg oFbDef, int iId, string strName, int iIdQuelle, int iTakt, int iPrioritaet,
                                      string strExtDaten, string strBauPlan, string strBauPlanEx, string strEigenschaften, bool bRenamed)
      : base(owner, new Dictionary<string, string>())
    {
      m_oFbDef = oFbDef;
      m_werte["idFB"] = GpConvert.ToHex(iId);
      m_werte["nameFB"] = strName ?? "";
      m_werte["idPM"] = GpConvert.ToHex(iIdQuelle);
      m_werte["idBibFb"] = oFbDef != null ? oFbDef.ID.ToString() : "0";
      m_werte["Takt"] = iTakt.ToString();
      m_werte["Prioritaet"] = iPrioritaet.ToString();
      m_werte["extDaten"] = strExtDaten ?? "";
      m_werte["obauPlan"] = strBauPlan ?? "";
      m_werte["obauPlanEx"] = strBauPlanEx ?? "";
      m_werte["Eigenschaften"] = strEigenschaften ?? "";
      m_werte["Renamed"] = bRenamed ? "1" : "0";
    }

    public int ID { get { return GetInt("idFB"); } }

    public string Name
    {
      get { return Get("nameFB"); }
      set { Set("nameFB", value); }
    }

    /// <summary>The plan the block lies in.</summary>
    public int ID_Quelle { get { return GetInt("idPM"); } }

    public int IDBibFb { get { return GetInt("idBibFb"); } }

    public int Takt
    {
      get { return GetInt("Takt"); }
      set { Set("Takt", value.ToString()); }
    }

    public int Prioritaet
    {
      get { return GetInt("Prioritaet"); }
      set { Set("Prioritaet", value.ToString()); }
    }

    public string ExtDaten
    {
      get { return Get("extDaten"); }
      set { Set("extDaten", value); }
    }

    public string BauPlan
    {
      get { return Get("obauPlan"); }
      set { Set("obauPlan", value); }
    }

    /// <summary>More drawing data, e.g. the ports in use ("Uses" property).</summary>
    public string BauPlanEx
    {
      get { return Get("obauPlanEx"); }
      set { Set("obauPlanEx", value); }
    }

    public string Eigenschaften
    {
      get { return Get("Eigenschaften"); }
      set { Set("Eigenschaften", value); }
    }

    public string Kommentar
    {
      get { return Get("Kommentar"); }
      set { Set("Kommentar", value); }
    }

    /// <summary>The block's text (the library block's text unless the plant sets one).</summary>
    public string Text
    {
      get
      {
        string str = Get("Text");
        return str.Length > 0 || m_oFbDef == null ? str : m_oFbDef.Text;
      }
      set { Set("Text", value); }
    }

    /// <summary>True when the user renamed the block.</summary>
    public bool Renamed
    {
      get { return GpConvert.ToBool(Get("Renamed")); }
      set { Set("Renamed", value ? "1" : "0"); }
    }

    /// <summary>True when the library has the block.</summary>
    public bool IsXmlAvailable { get { return m_oFbDef != null; } }

    public IBausteineFBcfg FbDef { get { return m_oFbDef; } }

    public string BACnetObjectTyp { get { return m_oFbDef != null ? (m_oFbDef.BACnetObjectTyp ?? "") : ""; } }

    public uint UseFBProperty { get { return m_oFbDef != null ? m_oFbDef.UseFBProperty : 0; } }

    public XML_Input Input(int iNr)
    {
      return m_oFbDef != null ? m_oFbDef.Input(iNr) : null;
    }

    public XML_Output Output(int iNr)
    {
      return m_oFbDef != null ? m_oFbDef.Output(iNr) : null;
    }

    public IPortProperties[] CreateInputList(XmlBausteinPortFilter filter)
    {
      return m_oFbDef != null ? m_oFbDef.CreateInputList(filter) : new IPortProperties[0];
    }

    public IPortProperties[] CreateOutputList(XmlBausteinPortFilter filter)
    {
      return m_oFbDef != null ? m_oFbDef.CreateOutputList(filter) : new IPortProperties[0];
    }

    public override string ToString()
    {
      return Name;
    }
  }

  /// <summary>
  /// The function blocks of the plant.
  /// </summary>
  [Serializable]
  public partial class CSaGProFunktionsbausteine : CSaGProTabelle
  {
    public static readonly string[] FLD_LISTE = { "idFB", "nameFB", "idPM", "idBibFb", "Takt", "Prioritaet", "obauPlan", "obauPlanEx", "extDaten", "Eigenschaften", "Kommentar", "Text", "Renamed" };

    public delegate uint OnGetNextFreeID(IDKenner kenner);

    public OnGetNextFreeID doGetNextFreeID;

    private IAnlageData m_oAnlage;
    [NonSerialized]
    private CSaLibFBCfgObjekte m_oLib;

    public CSaGProFunktionsbausteine(IAnlageData oAnlage, TurboDataSetGP ds, CSaLibFBCfgObjekte oLib)
      : base(ds)
    {
      m_oAnlage = oAnlage;
      m_oLib = oLib;
    }

    public override string TabName { get { return "TabFunktionsbausteine"; } }
    public override string[] Felder { get { return FLD_LISTE; } }

    private CSaGPItemFunktionsbaustein CreateItem(Dictionary<string, string> werte)
    {
      IBausteineFBcfg def = m_oLib == null ? null : m_oLib[GpConvert.ToInt(werte["idBibFb"])] as IBausteineFBcfg;
      return new CSaGPItemFunktionsbaustein(this, def, werte);
    }

    public CSaGPItemFunktionsbaustein this[int iId]
    {
      get { return GetItem(iId); }
    }

    public CSaGPItemFunktionsbaustein GetItem(int iId)
    {
      Dictionary<string, string> werte = ReadRow((uint)iId);
      return werte == null ? null : CreateItem(werte);
    }

    public List<CSaGPItemFunktionsbaustein> GetAllFb()
    {
      List<CSaGPItemFunktionsbaustein> list = new List<CSaGPItemFunktionsbaustein>();
      foreach (Dictionary<string, string> werte in ReadAll())
        list.Add(CreateItem(werte));
      return list;
    }

    public CSaGPItemFunktionsbaustein[] GetAllFBsInPlan(int iIdPlan)
    {
      return GetAllFb().FindAll(f => f.ID_Quelle == iIdPlan).ToArray();
    }

    /// <summary>
    /// The connections of a block's pins: "I&lt;input&gt;" / "O&lt;output&gt;" -> ID (int) of the
    /// signal or parameter connected.
    /// </summary>
    public Hashtable GetAllVerbindungenFromFB(int iIdFB)
    {
      Hashtable tab = new Hashtable();
      string strId = GpConvert.ToHex(iIdFB);
      TurboDataTableGP sig = m_ds.getTable("TabSigVerbindungen");
      if (sig != null)
      {
        for (int row = 0; row < sig.rowCount; row++)
        {
          int iSig = sig.getItemInt("id", row);
          if (sig.getItem("idFB_Quelle", row) == strId)
            tab["O" + sig.getItemInt("EA_Quelle", row)] = iSig;
          if (sig.getItem("idFB_Ziel", row) == strId)
            tab["I" + sig.getItemInt("EA_Ziel", row)] = iSig;
        }
      }
      TurboDataTableGP para = m_ds.getTable("TabParaVerbindungen");
      if (para != null)
        for (int row = 0; row < para.rowCount; row++)
          if (para.getItem("idFB", row) == strId)
            tab["I" + para.getItemInt("EA", row)] = para.getItemInt("id", row);
      return tab;
    }

    /// <summary>
    /// Puts the plant's block into each entry of the table whose key is a block ID; the number found.
    /// </summary>
    public uint CompleteTab(Hashtable tabIDs)
    {
      uint n = 0;
      foreach (object key in new ArrayList(tabIDs.Keys))
      {
        ItemBausteinHT item = tabIDs[key] as ItemBausteinHT;
        if (item == null) continue;
        CSaGPItemFunktionsbaustein fb = GetItem((int)Convert.ToUInt32(key));
        if (fb != null)
        {
          item.Baustein = fb;
          n++;
        }
      }
      return n;
    }

    /// <summary>The blocks that stand for a BACnet object.</summary>
    public List<CSaGPItemFunktionsbaustein> CreateBACnetLinkedTable()
    {
      return GetAllFb().FindAll(f => f.BACnetObjectTyp.Trim().Length > 0
                                     || (f.Eigenschaften.Trim().Length > 0 && new Ixririo_BACnetXmlAtt(f.Eigenschaften).IsBACnetPropAvailable("BAC_ID")));
    }

    /// <summary>
    /// A copy of the block in the plan with a new ID and its default name.
    /// </summary>
    public CSaGPItemFunktionsbaustein CreateNewItemInPlan(int iIdPlan, CSaGPItemFunktionsbaustein src)
    {
      uint uiId = doGetNextFreeID(IDKenner.FUNKTIONSBAUSTEIN);
      Dictionary<string, string> werte = src.Werte;
      werte["idFB"] = GpConvert.ToHex(uiId);
      werte["idPM"] = GpConvert.ToHex(iIdPlan);
      werte["nameFB"] = SymTab.SymbTabValue.CreateIoFBDefaultName((int)uiId, src.IDBibFb);
      if (!werte.ContainsKey("idBibFb") || werte["idBibFb"].Length == 0)
        werte["idBibFb"] = src.IDBibFb.ToString();
      WriteRow(werte);
      return GetItem((int)uiId);
    }

    /// <summary>
    /// Renumbers the priorities of the plan's blocks 1..n in their order.
    /// </summary>
    public void ReOrgPriorityList(int iIdPlan)
    {
      List<CSaGPItemFunktionsbaustein> list = new List<CSaGPItemFunktionsbaustein>(GetAllFBsInPlan(iIdPlan));
      list.Sort((a, b) => a.Prioritaet.CompareTo(b.Prioritaet));
      for (int i = 0; i < list.Count; i++)
        list[i].Prioritaet = i + 1;
    }

    public int SyncBauPlanDataInPlan(int iIdPlan, Hashtable tabGoObjectInPlan)
    {
      return SyncBauPlan("idPM", "obauPlan", iIdPlan, tabGoObjectInPlan);
    }

    /// <summary>
    /// Gives blocks without a name (plants of old versions) their default name.
    /// </summary>
    public void ToDoAfterObjectCreated()
    {
      foreach (CSaGPItemFunktionsbaustein fb in GetAllFb())
        if (fb.Name.Trim().Length == 0)
          fb.Name = SymTab.SymbTabValue.CreateIoFBDefaultName(fb.ID, fb.IDBibFb);
    }

    /// <summary>
    /// Checks the blocks: a block the library lacks, a required input without connection (group
    /// GroupFB), and connections of pins the library block does not have (entered in
    /// tabItemsToRemove: block ID -> texts).
    /// </summary>
    public void DataConsistencyCheck(List<CheckGroup> listGroup, Hashtable tabItemsToRemove, DpInfo dpInfo, AnlageFbCfg fbCfg)
    {
      CheckGroup grp = null;
      foreach (CSaGPItemFunktionsbaustein fb in GetAllFb())
      {
        Hashtable tabVerb = GetAllVerbindungenFromFB(fb.ID);
        if (!fb.IsXmlAvailable)
        {
          if (grp == null) grp = new CheckGroup("DataConsistencyCheck.GroupFB");
          CheckItem ci = new CheckItem(CheckTyp.Error, LangUtils.Translate("Konsistenz.FbNichtInBibliothek", fb.Name, fb.IDBibFb.ToString()));
          ci.ID = (uint)fb.ID;
          grp.Add(ci);
          continue;
        }
        foreach (IPortProperties port in fb.CreateInputList(XmlBausteinPortFilter.REQUIRED))
        {
          if (tabVerb.ContainsKey("I" + port.Nr)) continue;
          if (grp == null) grp = new CheckGroup("DataConsistencyCheck.GroupFB");
          CheckItem ci = new CheckItem(CheckTyp.Error, LangUtils.Translate("Konsistenz.PflichtEingangOffen", fb.Name, port.Bezeichnung));
          ci.ID = (uint)fb.ID;
          grp.Add(ci);
        }
        foreach (DictionaryEntry de in tabVerb)
        {
          string strKey = (string)de.Key;
          int iNr = GpConvert.ToInt(strKey.Substring(1));
          bool bPort = strKey[0] == 'I' ? fb.Input(iNr) != null : fb.Output(iNr) != null;
          if (bPort) continue;
          List<string> list = tabItemsToRemove[(uint)fb.ID] as List<string>;
          if (list == null)
          {
            list = new List<string>();
            tabItemsToRemove[(uint)fb.ID] = list;
          }
          list.Add(LangUtils.Translate("Konsistenz.VerbindungOhnePin", fb.Name, strKey));
        }
      }
      if (grp != null)
        listGroup.Add(grp);
    }
  }
}
