using System;
using System.Collections;
using System.Collections.Generic;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.Consistence;
using IXRIRIO.GrafPro.CopyDaten;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.DbUtils;
using IXRIRIO.GrafPro.XmlFB;

namespace IXRIRIO.GrafPro.Datentypen
{
  /// <summary>
  /// A connection of a parameter to an input of a block (table TabParaVerbindungen, key id +
  /// Sequence): plan, block, input number and drawing data of the parameter and of the line.
  /// </summary>
  [Serializable]
  public partial class CSaGPItemParameterConnection : CSaGPItemTab
  {
    internal CSaGPItemParameterConnection(CSaGProTabelle owner, Dictionary<string, string> werte)
      : base(owner, werte)
    {
    }

    public CSaGPItemParameterConnection(CSaGProTabelle owner, uint uiId, int iSequence, uint uiIdPM, uint uiIdFB, int iEA, string strBauPlan, string strBauPlanVerb)
      : base(owner, new Dictionary<string, string>())
    {
      m_werte["id"] = GpConvert.ToHex(uiId);
      m_werte["Sequence"] = iSequence.ToString();
      m_werte["idPM"] = GpConvert.ToHex(uiIdPM);
      m_werte["idFB"] = GpConvert.ToHex(uiIdFB);
      m_werte["EA"] = iEA.ToString();
      m_werte["obauPlan"] = strBauPlan ?? "";
      m_werte["obauPlanVerb"] = strBauPlanVerb ?? "";
    }

    /// <summary>The parameter's ID.</summary>
    public uint ID { get { return GetUInt("id"); } }
    public int Sequence { get { return GetInt("Sequence"); } }
    public uint IdPM { get { return GetUInt("idPM"); } }
    public uint IdFB { get { return GetUInt("idFB"); } }
    public int EA { get { return GetInt("EA"); } }

    /// <summary>Drawing data of the parameter in the plan ("Typ;x;y").</summary>
    public string BauPlan
    {
      get { return Get("obauPlan"); }
      set { Set("obauPlan", value); }
    }

    /// <summary>Drawing data of the line to the block.</summary>
    public string BauPlanVerb
    {
      get { return Get("obauPlanVerb"); }
      set { Set("obauPlanVerb", value); }
    }

    public CSaGPItemParameterConnection Copy()
    {
      return new CSaGPItemParameterConnection(null, Werte);
    }
  }

  [Serializable]
  public class CSaGProParaVerbindungen : CSaGProTabelle
  {
    public static readonly string[] FLD_LISTE = { "id", "Sequence", "idPM", "idFB", "EA", "obauPlan", "obauPlanVerb" };

    public CSaGProParaVerbindungen(TurboDataSetGP ds) : base(ds) { }

    public override string TabName { get { return "TabParaVerbindungen"; } }
    public override string[] Felder { get { return FLD_LISTE; } }
    public override string[] KeyFelder { get { return new string[] { "id", "Sequence" }; } }

    public List<CSaGPItemParameterConnection> GetAll()
    {
      List<CSaGPItemParameterConnection> list = new List<CSaGPItemParameterConnection>();
      foreach (Dictionary<string, string> werte in ReadAll())
        list.Add(new CSaGPItemParameterConnection(this, werte));
      return list;
    }

    public List<CSaGPItemParameterConnection> GetOfParameter(uint uiId)
    {
      List<CSaGPItemParameterConnection> list = new List<CSaGPItemParameterConnection>();
      TurboDataTableGP tab = Table;
      foreach (int row in tab.findRowIndexes("id", GpConvert.ToHex(uiId)))
        list.Add(new CSaGPItemParameterConnection(this, ReadRow(tab, row)));
      return list;
    }
  }

  /// <summary>
  /// An entry of a list parameter (table TabParaFeld): its number in the list (Nr), its own ID
  /// (ItemId), text, properties and value.
  /// </summary>
  [Serializable]
  public partial class TabParaFieldItem : CSaGPItemTab
  {
    internal TabParaFieldItem(CSaGProTabelle owner, Dictionary<string, string> werte)
      : base(owner, werte)
    {
    }

    /// <summary>The list parameter.</summary>
    public uint IdListe { get { return GetUInt("id"); } }
    public uint Nr { get { return GetUInt("Nr"); } }
    public uint ItemId { get { return GetUInt("idItem"); } }

    public string Text
    {
      get { return Get("Text"); }
      set { Set("Text", value); }
    }

    public string Eigenschaften
    {
      get { return Get("Eigenschaften"); }
      set { Set("Eigenschaften", value); }
    }

    public string Wert
    {
      get { return Get("Wert"); }
      set { Set("Wert", value); }
    }
  }

  [Serializable]
  public class CSaGProParaFeld : CSaGProTabelle
  {
    public static readonly string[] FLD_LISTE = { "id", "Nr", "idItem", "Text", "Eigenschaften", "Wert" };

    public CSaGProParaFeld(TurboDataSetGP ds) : base(ds) { }

    public override string TabName { get { return "TabParaFeld"; } }
    public override string[] Felder { get { return FLD_LISTE; } }
    public override string[] KeyFelder { get { return new string[] { "id", "Nr" }; } }

    public List<TabParaFieldItem> GetOfListe(uint uiIdListe)
    {
      List<TabParaFieldItem> list = new List<TabParaFieldItem>();
      TurboDataTableGP tab = Table;
      foreach (int row in tab.findRowIndexes("id", GpConvert.ToHex(uiIdListe)))
        list.Add(new TabParaFieldItem(this, ReadRow(tab, row)));
      list.Sort((a, b) => a.Nr.CompareTo(b.Nr));
      return list;
    }

    public List<TabParaFieldItem> GetAll()
    {
      List<TabParaFieldItem> list = new List<TabParaFieldItem>();
      foreach (Dictionary<string, string> werte in ReadAll())
        list.Add(new TabParaFieldItem(this, werte));
      return list;
    }

    /// <summary>Deletes the entry's row.</summary>
    internal void DeleteItem(TabParaFieldItem item)
    {
      TurboDataTableGP tab = Table;
      int row = FindRow(tab, item.Werte);
      if (row >= 0)
        tab.deleteRow(row);
    }

    public TabParaFieldItem FindItem(uint uiItemId)
    {
      TurboDataTableGP tab = Table;
      int row = tab.findRowIndex("idItem", GpConvert.ToHex(uiItemId));
      return row < 0 ? null : new TabParaFieldItem(this, ReadRow(tab, row));
    }
  }

  /// <summary>
  /// A parameter of the plant (table TabParameter): a value the user sets, given to inputs of
  /// blocks through its connections.
  /// </summary>
  [Serializable]
  public partial class CSaGPItemParameter : CSaGPItemDP
  {
    internal CSaGPItemParameter(CSaGProTabelle owner, Dictionary<string, string> werte)
      : base(owner, werte)
    {
    }

    public uint ID { get { return Id; } }

    public override bool RW { get { return true; } }
    public override char MyTyp { get { return 'P'; } }

    protected CSaGProParameter Para { get { return m_owner as CSaGProParameter; } }

    /// <summary>The parameter's connections (empty without plant).</summary>
    public List<CSaGPItemParameterConnection> EnumConnection()
    {
      return Para == null ? new List<CSaGPItemParameterConnection>() : Para.GetConnections(ID);
    }

    public override int CountVerbindungen()
    {
      return EnumConnection().Count;
    }
  }

  /// <summary>
  /// A list parameter: its entries (WerteFeld: number 1..n -> TabParaFieldItem).
  /// </summary>
  [Serializable]
  public partial class CSaGPItemListenParameter : CSaGPItemParameter
  {
    internal CSaGPItemListenParameter(CSaGProTabelle owner, Dictionary<string, string> werte)
      : base(owner, werte)
    {
    }

    /// <summary>The entries of a working copy (copies, changed in the copy until it is taken over).</summary>
    private TabParaField m_feldCopy;

    public TabParaField WerteFeld
    {
      get
      {
        if (m_feldCopy != null) return m_feldCopy;
        TabParaField tab = new TabParaField();
        if (Para != null)
          foreach (TabParaFieldItem item in Para.Feld.GetOfListe(ID))
            tab[(uint)item.Nr] = item;
        SetItemRange(tab);
        return tab;
      }
    }

    private void SetItemRange(TabParaField tab)
    {
      string str = GetProp(Eigenschaften, "min_item");
      if (str.Length > 0) tab.MinItem = GpConvert.ToUInt(str);
      str = GetProp(Eigenschaften, "max_item");
      if (str.Length > 0) tab.MaxItem = GpConvert.ToUInt(str);
    }

    /// <summary>A copy for an editor: the list's values and its entries (changes stay in the copy).</summary>
    public override IBACnet_Object CreateWorkingCopy()
    {
      TabParaField tab = new TabParaField();
      TabParaField feld = WerteFeld;
      foreach (DictionaryEntry de in feld)
        tab[de.Key] = ((TabParaFieldItem)de.Value).CreateWorkingCopy();
      tab.MinItem = feld.MinItem;
      tab.MaxItem = feld.MaxItem;
      tab.UpdateNumItem(feld.NumItem);
      CSaGPItemListenParameter copy = (CSaGPItemListenParameter)base.CreateWorkingCopy();
      copy.m_feldCopy = tab;
      return copy;
    }

    /// <summary>
    /// Sets the number of entries; new entries (numbers not held yet) get the value and the time
    /// given. The caller writes the count into the list's properties (item).
    /// </summary>
    public void ChangeNumItem(uint uiNumItem, string strWert, Ixririo_BACnetXmlAtt oBAC, DateTime dtChanged)
    {
      TabParaField tab = WerteFeld;
      string strTime = TimeUtils.GetUnixTimeStamp(dtChanged).ToString();
      for (uint i = tab.NumItem + 1; i <= uiNumItem; i++)
        if (!tab.ContainsKey(i))
          tab.Add(i, new TabParaFieldItem(i, 0, "", strWert, strTime, "", ""));
      tab.UpdateNumItem(uiNumItem);
    }

    /// <summary>
    /// Takes the edited copy over: the list's values and its entries 1..NumItem (new entries get
    /// their own ID, entries above NumItem are deleted); the number of values changed.
    /// </summary>
    public override int UpdateWithWorkingCopy(CSaGPItemDP copy)
    {
      int n = base.UpdateWithWorkingCopy(copy);
      CSaGPItemListenParameter lp = copy as CSaGPItemListenParameter;
      if (lp == null || lp.m_feldCopy == null || Para == null) return n;
      TabParaField feld = WerteFeld;
      TabParaField feldNeu = lp.m_feldCopy;
      for (uint i = 1; i <= feldNeu.NumItem; i++)
      {
        TabParaFieldItem neu = feldNeu[i] as TabParaFieldItem;
        TabParaFieldItem alt = feld[i] as TabParaFieldItem;
        if (neu == null) continue;
        if (alt != null)
          n += alt.UpdateWith(neu);
        else
        {
          Dictionary<string, string> w = neu.Werte;
          w["id"] = GpConvert.ToHex(ID);
          w["Nr"] = i.ToString();
          if (neu.ItemId == 0)
            w["idItem"] = GpConvert.ToHex(Para.doGetNextFreeID(IDKenner.ListenParameterItem));
          Para.Feld.WriteRow(w);
          n++;
        }
      }
      foreach (DictionaryEntry de in feld)
        if ((uint)de.Key > feldNeu.NumItem)
        {
          Para.Feld.DeleteItem((TabParaFieldItem)de.Value);
          n++;
        }
      return n;
    }

    private static string GetProp(string strEigenschaften, string strName)
    {
      if (string.IsNullOrWhiteSpace(strEigenschaften)) return "";
      Ixririo_BACnetXmlAtt att = new Ixririo_BACnetXmlAtt(strEigenschaften);
      return att.IsBACnetPropAvailable(strName) ? att.GetBACnetProp(strName).Trim() : "";
    }

    /// <summary>
    /// The user roles of the list (key 0) and of the entries that have their own (key = number);
    /// the list's role and the role of the entries without one are handed back.
    /// </summary>
    public Dictionary<int, KeyValuePair<string, int>> GenerateRoleInfo(ref KeyValuePair<string, int> kvpRoleListe, ref KeyValuePair<string, int> kvpRoleItems)
    {
      Dictionary<int, KeyValuePair<string, int>> tab = new Dictionary<int, KeyValuePair<string, int>>();
      string strRole = GetProp(Eigenschaften, "Benutzerrolle");
      kvpRoleListe = strRole.Length > 0 ? GrafProSecurityRoles.GetSecRoleUser(GpConvert.ToInt(strRole)) : GrafProSecurityRoles.GetSecRoleDefault;
      kvpRoleItems = kvpRoleListe;
      if (strRole.Length > 0)
        tab[0] = kvpRoleListe;
      foreach (DictionaryEntry de in WerteFeld)
      {
        string str = GetProp(((TabParaFieldItem)de.Value).Eigenschaften, "Benutzerrolle");
        if (str.Length > 0)
          tab[(int)(uint)de.Key] = GrafProSecurityRoles.GetSecRoleUser(GpConvert.ToInt(str));
      }
      return tab;
    }

    /// <summary>
    /// The scroll steps of the list (key 0) and of the entries that have their own, as
    /// KeyValuePair("ScrollSchritt", step).
    /// </summary>
    public Dictionary<int, object> GenerateScrollSchrittInfo()
    {
      Dictionary<int, object> tab = new Dictionary<int, object>();
      string str = GetProp(Eigenschaften, "ScrollSchritt");
      if (str.Length > 0)
        tab[0] = new KeyValuePair<string, double>("ScrollSchritt", GpConvert.ToDouble(str));
      foreach (DictionaryEntry de in WerteFeld)
      {
        string s = GetProp(((TabParaFieldItem)de.Value).Eigenschaften, "ScrollSchritt");
        if (s.Length > 0)
          tab[(int)(uint)de.Key] = new KeyValuePair<string, double>("ScrollSchritt", GpConvert.ToDouble(s));
      }
      return tab;
    }
  }

  /// <summary>
  /// The parameters of the plant (tables TabParameter, TabParaFeld, TabParaVerbindungen).
  /// </summary>
  [Serializable]
  public partial class CSaGProParameter : CSaGProTabelle
  {
    public static readonly string[] FLD_LISTE = { "id", "name", "Kommentar", "Text", "Einheit", "Eigenschaften", "Wert", "idBACnet" };

    public delegate uint OnGetNextFreeID(IDKenner kenner);

    /// <summary>Gives new IDs (the plant's ID manager).</summary>
    public OnGetNextFreeID doGetNextFreeID;

    private IAnlageData m_oAnlage;
    private CSaLibFBCfgObjekte m_oLib;
    private CSaGProParaVerbindungen m_Verb;
    private CSaGProParaFeld m_Feld;

    public CSaGProParameter(IAnlageData oAnlage, TurboDataSetGP ds, CSaLibFBCfgObjekte oLib)
      : base(ds)
    {
      m_oAnlage = oAnlage;
      m_oLib = oLib;
      m_Verb = new CSaGProParaVerbindungen(ds);
      m_Feld = new CSaGProParaFeld(ds);
    }

    public override string TabName { get { return "TabParameter"; } }
    public override string[] Felder { get { return FLD_LISTE; } }

    internal CSaGProParaFeld Feld { get { return m_Feld; } }

    public new void OnUpdateDataSet(TurboDataSetGP ds)
    {
      base.OnUpdateDataSet(ds);
      m_Verb.OnUpdateDataSet(ds);
      m_Feld.OnUpdateDataSet(ds);
    }

    public static bool IsListe(IDKenner k)
    {
      return k == IDKenner.ParameterAnaList || k == IDKenner.ParameterBinList || k == IDKenner.ParameterDigiList || k == IDKenner.ParameterMultiStateList;
    }

    /// <summary>The kind of a parameter of that BACnet type.</summary>
    public static IDKenner KennerFromTyp(BACnet_Object_Type typ)
    {
      switch (typ)
      {
        case BACnet_Object_Type.BINARY_VALUE: return IDKenner.ParameterBinaer;
        case BACnet_Object_Type.MULTISTATE_VALUE: return IDKenner.ParameterMultiState;
        case BACnet_Object_Type.DIGITAL_VALUE: return IDKenner.ParameterDigital;
        case BACnet_Object_Type.ANALOG_LIST: return IDKenner.ParameterAnaList;
        case BACnet_Object_Type.BINARY_LIST: return IDKenner.ParameterBinList;
        case BACnet_Object_Type.DIGITAL_LIST: return IDKenner.ParameterDigiList;
        case BACnet_Object_Type.MULTISTATE_LIST: return IDKenner.ParameterMultiStateList;
      }
      return IDKenner.ParameterAnalog;
    }

    private CSaGPItemParameter CreateItem(Dictionary<string, string> werte)
    {
      if (IsListe(IdMgr.GetKennerFromID(GpConvert.ToUInt(werte["id"]))))
        return new CSaGPItemListenParameter(this, werte);
      return new CSaGPItemParameter(this, werte);
    }

    public CSaGPItemParameter this[uint uiId]
    {
      get
      {
        Dictionary<string, string> werte = ReadRow(uiId);
        return werte == null ? null : CreateItem(werte);
      }
    }

    public CSaGPItemParameter GetParameter(uint uiId)
    {
      return this[uiId];
    }

    public List<CSaGPItemParameter> GetListAllPara()
    {
      List<CSaGPItemParameter> list = new List<CSaGPItemParameter>();
      foreach (Dictionary<string, string> werte in ReadAll())
        list.Add(CreateItem(werte));
      return list;
    }

    #region Namen
    public List<uint> FindName(string strUpperName)
    {
      List<uint> list = new List<uint>();
      foreach (CSaGPItemParameter p in GetListAllPara())
        if (p.Name.ToUpper() == strUpperName)
          list.Add(p.ID);
      return list;
    }

    /// <summary>The IDs of the list entries whose text (their name) is the name (in capitals).</summary>
    public List<uint> FindNameInLPara(string strUpperName)
    {
      List<uint> list = new List<uint>();
      foreach (TabParaFieldItem item in m_Feld.GetAll())
        if (item.Text.ToUpper() == strUpperName)
          list.Add(item.ItemId);
      return list;
    }

    public List<string> FindNameStartsWith(string strUpperStart)
    {
      List<string> list = new List<string>();
      foreach (CSaGPItemParameter p in GetListAllPara())
        if (p.Name.ToUpper().StartsWith(strUpperStart))
          list.Add(p.Name.ToUpper());
      return list;
    }

    public int FindUniqueNameWithTab(Hashtable tabSearchUniqueName)
    {
      int n = 0;
      foreach (CSaGPItemParameter p in GetListAllPara())
        if (tabSearchUniqueName.ContainsKey(p.Name.ToUpper()))
          n++;
      return n;
    }
    #endregion

    #region Listenparameter
    /// <summary>The list parameter an entry belongs to (by the entry's own ID); 0 when none.</summary>
    public uint GetLpIdFromElementId(uint uiItemId)
    {
      TabParaFieldItem item = m_Feld.FindItem(uiItemId);
      return item == null ? 0 : item.IdListe;
    }

    /// <summary>
    /// The entry of a list parameter by the entry's own ID (TabParaFieldItem), with the list
    /// parameter's ID and the entry's name; null when none.
    /// </summary>
    public object GetItemListenParameter(out uint uiSearchID, out string strSaProperty, uint uiItemId)
    {
      TabParaFieldItem item = m_Feld.FindItem(uiItemId);
      uiSearchID = item == null ? 0 : item.IdListe;
      strSaProperty = item == null ? "" : item.Text;
      return item;
    }

    /// <summary>Entry ID -> KeyValuePair(list ID, entry) of all list entries.</summary>
    public Hashtable GetTabAllListenParameterItem()
    {
      Hashtable tab = new Hashtable();
      foreach (TabParaFieldItem item in m_Feld.GetAll())
        if (!tab.ContainsKey(item.ItemId))
          tab.Add(item.ItemId, new KeyValuePair<uint, TabParaFieldItem>(item.IdListe, item));
      return tab;
    }

    /// <summary>Entry ID -> entry of all list entries.</summary>
    public Hashtable CreateCRT_ListenparameterItem()
    {
      Hashtable tab = new Hashtable();
      foreach (TabParaFieldItem item in m_Feld.GetAll())
        if (!tab.ContainsKey(item.ItemId))
          tab.Add(item.ItemId, item);
      return tab;
    }
    #endregion

    #region Verbindungen
    internal List<CSaGPItemParameterConnection> GetConnections(uint uiId)
    {
      return m_Verb.GetOfParameter(uiId);
    }

    /// <summary>
    /// The plan of a parameter (the plan of its first connection); 0 when none.
    /// </summary>
    public uint GetIdPM(uint uiId)
    {
      foreach (CSaGPItemParameterConnection c in m_Verb.GetOfParameter(uiId))
        return c.IdPM;
      return 0;
    }

    public void SetConnection(CSaGPItemParameterConnection c)
    {
      m_Verb.WriteRow(c.Werte);
      c.m_owner = m_Verb;
    }

    /// <summary>All connections (bOnlyWithFB: only those to an input of a block).</summary>
    public List<CSaGPItemParameterConnection> GetAllParaConnectionInProject(bool bOnlyWithFB)
    {
      List<CSaGPItemParameterConnection> list = m_Verb.GetAll();
      if (bOnlyWithFB)
        list.RemoveAll(c => c.IdFB == 0);
      return list;
    }

    public List<CSaGPItemParameterConnection> GetAllParaConnectionInPlan(uint uiIdPlan, bool bOnlyWithFB)
    {
      return GetAllParaConnectionInProject(bOnlyWithFB).FindAll(c => c.IdPM == uiIdPlan);
    }

    public int SyncBauPlanDataInPlan(int iIdPlan, Hashtable tabGoObjectInPlan)
    {
      if (tabGoObjectInPlan == null) return 0;
      int n = 0;
      foreach (CSaGPItemParameterConnection c in GetAllParaConnectionInPlan((uint)iIdPlan, false))
      {
        string strBauPlan = tabGoObjectInPlan[c.ID.ToString("X8") + "_" + c.Sequence] as string;
        if (strBauPlan != null && strBauPlan != c.BauPlan)
        {
          c.BauPlan = strBauPlan;
          n++;
        }
      }
      return n;
    }
    #endregion

    /// <summary>
    /// A new parameter like the given one (new ID of the same kind, list entries copied with new
    /// IDs, the default name when bDefaultName); connections are not copied.
    /// </summary>
    public CSaGPItemParameter CreateNewParameter(CSaGPItemParameter src, bool bDefaultName, List<CSaGPItemParameterConnection> listConnections)
    {
      IDKenner k = IdMgr.GetKennerFromID(src.ID);
      uint uiId = doGetNextFreeID(k);
      Dictionary<string, string> werte = src.Werte;
      werte["id"] = GpConvert.ToHex(uiId);
      werte["idBACnet"] = GpConvert.ToHex(0);
      if (bDefaultName)
        werte["name"] = SymTab.SymbTabValue.CreateDpDefaultName(uiId);
      WriteRow(werte);
      CSaGPItemListenParameter lp = src as CSaGPItemListenParameter;
      if (lp != null)
      {
        foreach (DictionaryEntry de in lp.WerteFeld)
        {
          Dictionary<string, string> w = ((TabParaFieldItem)de.Value).Werte;
          IDKenner kItem = IdMgr.GetKennerFromID(GpConvert.ToUInt(w["idItem"]));
          w["id"] = GpConvert.ToHex(uiId);
          w["idItem"] = GpConvert.ToHex(doGetNextFreeID(kItem == IDKenner.INVALID ? IDKenner.HistorieAnalog : kItem));
          m_Feld.WriteRow(w);
        }
      }
      return this[uiId];
    }

    public void DeleteItem(uint uiId)
    {
      m_Verb.DeleteRows("id", GpConvert.ToHex(uiId));
      m_Feld.DeleteRows("id", GpConvert.ToHex(uiId));
      DeleteRow(uiId);
    }

    public void CreateBACnetStatus(Hashtable tabUsed)
    {
      foreach (CSaGPItemParameter p in GetListAllPara())
      {
        uint uiBac = p.IdBACnet;
        if (uiBac != 0 && !tabUsed.ContainsKey(uiBac))
          tabUsed.Add(uiBac, p.ID);
      }
    }

    /// <summary>
    /// Completes the data-point info of the parameters: the blocks they feed and the stations of
    /// the plans they are used in.
    /// </summary>
    public void CompleteDpInfo(Hashtable tabInfoPara, Hashtable tabTypAdmin, Hashtable tabPlanIdToStationNr, Hashtable tabSSM_FBs)
    {
      foreach (CSaGPItemParameterConnection c in m_Verb.GetAll())
      {
        DpInfo.DpData data = tabInfoPara[c.ID] as DpInfo.DpData;
        if (data == null) continue;
        if (c.IdFB != 0 && !data.Destination.ContainsKey(c.IdFB))
          data.Destination.Add(c.IdFB, c.EA);
        if (tabPlanIdToStationNr != null && tabPlanIdToStationNr.ContainsKey(c.IdPM))
        {
          object oStation = tabPlanIdToStationNr[c.IdPM];
          if (!data.TabValueUsedInStation.ContainsKey(oStation))
            data.TabValueUsedInStation.Add(oStation, null);
        }
        string strTyp = tabTypAdmin == null ? null : tabTypAdmin[c.IdFB] as string;
        if (strTyp != null && strTyp.StartsWith("RefModbus"))
          data.IsUsedWithModbus = true;
        if (tabSSM_FBs != null && tabSSM_FBs.ContainsKey(c.IdFB))
          data.IsUsedWithSSM = true;
      }
    }

    public void CompleteCopyData(DataInPlan data)
    {
      foreach (DictionaryEntry de in data.tabDP)
      {
        ItemDP item = de.Value as ItemDP;
        if (item == null || item.Item != null) continue;
        CSaGPItemParameter p = this[(uint)de.Key];
        if (p != null)
          item.Item = (CSaGPItemDP)p.CreateWorkingCopy();
      }
    }

    /// <summary>
    /// Reports the parameters without connection.
    /// </summary>
    public void DataConsistencyCheck(List<CheckGroup> listGroup, DpInfo dpInfo, AnlageFbCfg fbCfg)
    {
      CheckGroup grp = null;
      foreach (CSaGPItemParameter p in GetListAllPara())
      {
        if (p.CountVerbindungen() > 0) continue;
        if (grp == null) grp = new CheckGroup("DataConsistencyCheck.GroupPara");
        CheckItem ci = new CheckItem(CheckTyp.Warning, LangUtils.Translate("Konsistenz.ParameterOhneVerbindung", p.Name, "0x" + p.ID.ToString("X8")));
        ci.ID = p.ID;
        // what the repair (Anlage.Repair) removes
        ci.Do = WhatCanIDo.CanRepair;
        grp.Add(ci);
      }
      if (grp != null)
        listGroup.Add(grp);
    }

    /// <summary>Deletes the parameters without connection; the number deleted.</summary>
    public uint RepairParameterOhneVerbindung()
    {
      uint n = 0;
      foreach (CSaGPItemParameter p in GetListAllPara())
      {
        if (m_Verb.GetOfParameter(p.ID).Count == 0)
        {
          DeleteItem(p.ID);
          n++;
        }
      }
      return n;
    }

    /// <summary>
    /// Numbers the entries of every list parameter 1..n again where numbers are missing or doubled;
    /// the number of lists repaired.
    /// </summary>
    public uint RepairParameterUnterschiedlicherFeldlaengen()
    {
      uint n = 0;
      foreach (CSaGPItemParameter p in GetListAllPara())
      {
        if (!(p is CSaGPItemListenParameter)) continue;
        List<TabParaFieldItem> items = m_Feld.GetOfListe(p.ID);
        bool bOk = true;
        for (int i = 0; i < items.Count && bOk; i++)
          bOk = items[i].Nr == i + 1;
        if (bOk) continue;
        m_Feld.DeleteRows("id", GpConvert.ToHex(p.ID));
        for (int i = 0; i < items.Count; i++)
        {
          Dictionary<string, string> w = items[i].Werte;
          w["Nr"] = (i + 1).ToString();
          m_Feld.WriteRow(w);
        }
        n++;
      }
      return n;
    }
  }
}
