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

namespace IXRIRIO.GrafPro.Datentypen
{
  /// <summary>
  /// A connection of a signal (table TabSigVerbindungen): from an output of a block (Quelle) to an
  /// input of a block (Ziel), with its drawing data. A signal's connections are numbered from 1;
  /// connection 1 is the one that sets the signal.
  /// </summary>
  [Serializable]
  public class CSaGPItemVerbindung : CSaGPItemTab
  {
    internal CSaGPItemVerbindung(CSaGProTabelle owner, Dictionary<string, string> werte)
      : base(owner, werte)
    {
    }

    public CSaGPItemVerbindung(CSaGProTabelle owner, int iIdSig, int iNr, int iIdQuellePlan, int iIdQuelleFB, int iIdQuelleEA,
                               int iIdZielPlan, int iIdZielFB, int iIdZielEA, string strBauPlan)
      : base(owner, new Dictionary<string, string>())
    {
      m_werte["id"] = GpConvert.ToHex(iIdSig);
      m_werte["Nr"] = iNr.ToString();
      SetValues(iIdQuellePlan, iIdQuelleFB, iIdQuelleEA, iIdZielPlan, iIdZielFB, iIdZielEA, strBauPlan);
    }

    private void SetValues(int iIdQuellePlan, int iIdQuelleFB, int iIdQuelleEA, int iIdZielPlan, int iIdZielFB, int iIdZielEA, string strBauPlan)
    {
      Set("idPM_Quelle", GpConvert.ToHex(iIdQuellePlan));
      Set("idFB_Quelle", GpConvert.ToHex(iIdQuelleFB));
      Set("EA_Quelle", iIdQuelleEA.ToString());
      Set("idPM_Ziel", GpConvert.ToHex(iIdZielPlan));
      Set("idFB_Ziel", GpConvert.ToHex(iIdZielFB));
      Set("EA_Ziel", iIdZielEA.ToString());
      Set("obauPlan", strBauPlan);
    }

    /// <summary>
    /// Sets source, target and drawing data.
    /// </summary>
    public void Set(int iIdQuellePlan, int iIdQuelleFB, int iIdQuelleEA, int iIdZielPlan, int iIdZielFB, int iIdZielEA, string strBauPlan)
    {
      SetValues(iIdQuellePlan, iIdQuelleFB, iIdQuelleEA, iIdZielPlan, iIdZielFB, iIdZielEA, strBauPlan);
    }

    /// <summary>The signal's ID.</summary>
    public int ID { get { return GetInt("id"); } }
    public int Nr { get { return GetInt("Nr"); } }
    public int IdQuellePlan { get { return GetInt("idPM_Quelle"); } }
    public int IdQuelleFB { get { return GetInt("idFB_Quelle"); } }
    public int IdQuelleEA { get { return GetInt("EA_Quelle"); } }
    public int IdZielPlan { get { return GetInt("idPM_Ziel"); } }
    public int IdZielFB { get { return GetInt("idFB_Ziel"); } }
    public int IdZielEA { get { return GetInt("EA_Ziel"); } }

    public string BauPlan
    {
      get { return Get("obauPlan"); }
      set { Set("obauPlan", value); }
    }

    /// <summary>
    /// A copy without owner.
    /// </summary>
    public CSaGPItemVerbindung Copy()
    {
      return new CSaGPItemVerbindung(null, Werte);
    }
  }

  /// <summary>
  /// The connections of the signals (table TabSigVerbindungen, key id + Nr).
  /// </summary>
  [Serializable]
  public class CSaGProSigVerbindungen : CSaGProTabelle
  {
    public static readonly string[] FLD_LISTE = { "id", "Nr", "idPM_Quelle", "idFB_Quelle", "EA_Quelle", "idPM_Ziel", "idFB_Ziel", "EA_Ziel", "obauPlan" };

    public CSaGProSigVerbindungen(TurboDataSetGP ds) : base(ds) { }

    public override string TabName { get { return "TabSigVerbindungen"; } }
    public override string[] Felder { get { return FLD_LISTE; } }
    public override string[] KeyFelder { get { return new string[] { "id", "Nr" }; } }

    public List<CSaGPItemVerbindung> GetAll()
    {
      List<CSaGPItemVerbindung> list = new List<CSaGPItemVerbindung>();
      foreach (Dictionary<string, string> werte in ReadAll())
        list.Add(new CSaGPItemVerbindung(this, werte));
      return list;
    }

    public List<CSaGPItemVerbindung> GetOfSignal(uint uiIdSig)
    {
      List<CSaGPItemVerbindung> list = new List<CSaGPItemVerbindung>();
      TurboDataTableGP tab = Table;
      foreach (int row in tab.findRowIndexes("id", GpConvert.ToHex(uiIdSig)))
        list.Add(new CSaGPItemVerbindung(this, ReadRow(tab, row)));
      return list;
    }
  }

  /// <summary>
  /// A signal of the plant (table TabSignale): the value an output of a function block gives to
  /// inputs of others, with its BACnet properties and its connections.
  /// </summary>
  [Serializable]
  public partial class CSaGPItemDatenpunkt : CSaGPItemDP
  {
    internal CSaGPItemDatenpunkt(CSaGProTabelle owner, Dictionary<string, string> werte)
      : base(owner, werte)
    {
    }

    public int ID { get { return (int)Id; } }

    /// <summary>The plan the signal is set in.</summary>
    public uint IdPM
    {
      get { return GetUInt("idPM"); }
      set { SetId("idPM", value); }
    }

    public override bool RW { get { return false; } }
    public override char MyTyp { get { return 'S'; } }

    private CSaGProDatenpunkte Sig { get { return m_owner as CSaGProDatenpunkte; } }

    /// <summary>
    /// The signal's connections by number (index 0 and gaps are null); empty without plant.
    /// </summary>
    public CSaGPItemVerbindung[] EnumVerbindungen()
    {
      if (Sig == null) return new CSaGPItemVerbindung[0];
      return Sig.GetAllVerbindungenFromDp(ID);
    }

    public override int CountVerbindungen()
    {
      int n = 0;
      foreach (CSaGPItemVerbindung v in EnumVerbindungen())
        if (v != null) n++;
      return n;
    }

    /// <summary>
    /// A new connection of the signal (the next number), entered in the plant.
    /// </summary>
    public CSaGPItemVerbindung CreateNewVerbindung()
    {
      CSaGPItemVerbindung[] es = EnumVerbindungen();
      int iNr = Math.Max(es.Length, 1);
      CSaGPItemVerbindung v = new CSaGPItemVerbindung(null, ID, iNr, 0, 0, 0, 0, 0, 0, "");
      if (Sig != null)
        Sig.SetVerbindung(v);
      return v;
    }
  }

  /// <summary>
  /// The binary signal a reference to a time program gives (kind RefBinaryT).
  /// </summary>
  [Serializable]
  public class CSaGPItemBinRefDP : CSaGPItemBinSigDP
  {
    internal CSaGPItemBinRefDP(CSaGProTabelle owner, Dictionary<string, string> werte)
      : base(owner, werte)
    {
    }
  }

  /// <summary>
  /// The signals of the plant (table TabSignale) and their connections (TabSigVerbindungen).
  /// </summary>
  [Serializable]
  public partial class CSaGProDatenpunkte : CSaGProTabelle
  {
    public static readonly string[] FLD_LISTE = { "id", "name", "idPM", "Kommentar", "Text", "Einheit", "Eigenschaften", "Wert", "idBACnet" };

    public delegate uint OnGetNextFreeID(IDKenner kenner);

    /// <summary>Gives new IDs (the plant's ID manager).</summary>
    public OnGetNextFreeID doGetNextFreeID;

    private IAnlageData m_oAnlage;
    private CSaGProSigVerbindungen m_Verb;

    public CSaGProDatenpunkte(IAnlageData oAnlage, TurboDataSetGP ds)
      : base(ds)
    {
      m_oAnlage = oAnlage;
      m_Verb = new CSaGProSigVerbindungen(ds);
    }

    public override string TabName { get { return "TabSignale"; } }
    public override string[] Felder { get { return FLD_LISTE; } }

    public new void OnUpdateDataSet(TurboDataSetGP ds)
    {
      base.OnUpdateDataSet(ds);
      m_Verb.OnUpdateDataSet(ds);
    }

    public static bool IsSignalKenner(IDKenner k)
    {
      switch (k)
      {
        case IDKenner.PinEA:
        case IDKenner.PinAA:
        case IDKenner.Datenpunkt:
        case IDKenner.DatenpunktMultiState:
        case IDKenner.DatenpunktMem:
        case IDKenner.ImageInfo:
        case IDKenner.ImageInfoCyc:
        case IDKenner.BitFieldInfo:
        case IDKenner.RefBinaryT:
          return true;
      }
      return false;
    }

    /// <summary>The kind of a signal of that BACnet type.</summary>
    public static IDKenner KennerFromTyp(BACnet_Object_Type typ)
    {
      switch (typ)
      {
        case BACnet_Object_Type.MULTISTATE_VALUE: return IDKenner.DatenpunktMultiState;
        case BACnet_Object_Type.IXRIRIO_REF_BINARY_T: return IDKenner.RefBinaryT;
      }
      return IDKenner.Datenpunkt;
    }

    private CSaGPItemDatenpunkt CreateItem(Dictionary<string, string> werte)
    {
      if (IdMgr.GetKennerFromID(GpConvert.ToUInt(werte["id"])) == IDKenner.RefBinaryT)
        return new CSaGPItemBinRefDP(this, werte);
      string strProps = werte.ContainsKey("Eigenschaften") ? werte["Eigenschaften"] : "";
      switch (strProps.Trim().Length > 0 ? new Ixririo_BACnetXmlAtt(strProps).GetBACnetTyp() : BACnet_Object_Type.NONE)
      {
        case BACnet_Object_Type.ANALOG_VALUE:
        case BACnet_Object_Type.IXRIRIO_ANALOG_T:
          return new CSaGPItemAnaSigDP(this, werte);
        case BACnet_Object_Type.BINARY_VALUE:
        case BACnet_Object_Type.IXRIRIO_BINARY_T:
        case BACnet_Object_Type.MULTISTATE_VALUE:
          return new CSaGPItemBinSigDP(this, werte);
      }
      return new CSaGPItemDatenpunkt(this, werte);
    }

    public CSaGPItemDatenpunkt this[int iId]
    {
      get
      {
        Dictionary<string, string> werte = ReadRow((uint)iId);
        return werte == null ? null : CreateItem(werte);
      }
    }

    public List<CSaGPItemDatenpunkt> GetListAllSig()
    {
      List<CSaGPItemDatenpunkt> list = new List<CSaGPItemDatenpunkt>();
      foreach (Dictionary<string, string> werte in ReadAll())
        list.Add(CreateItem(werte));
      return list;
    }

    #region Namen
    /// <summary>The IDs of the signals with that name (the name in capitals).</summary>
    public List<uint> FindName(string strUpperName)
    {
      List<uint> list = new List<uint>();
      TurboDataTableGP tab = Table;
      for (int row = 0; row < tab.rowCount; row++)
        if (tab.getItem("name", row).ToUpper() == strUpperName)
          list.Add(tab.getItemUInt("id", row));
      return list;
    }

    /// <summary>The names (in capitals) that start with the text (in capitals).</summary>
    public List<string> FindNameStartsWith(string strUpperStart)
    {
      List<string> list = new List<string>();
      TurboDataTableGP tab = Table;
      for (int row = 0; row < tab.rowCount; row++)
      {
        string str = tab.getItem("name", row).ToUpper();
        if (str.StartsWith(strUpperStart))
          list.Add(str);
      }
      return list;
    }

    /// <summary>The number of signals whose name (in capitals) is a key of the table.</summary>
    public int FindUniqueNameWithTab(Hashtable tabSearchUniqueName)
    {
      int n = 0;
      TurboDataTableGP tab = Table;
      for (int row = 0; row < tab.rowCount; row++)
        if (tabSearchUniqueName.ContainsKey(tab.getItem("name", row).ToUpper()))
          n++;
      return n;
    }

    public List<ItemPropDpEx> ConvertDpIDsToName(Hashtable tabIds)
    {
      List<ItemPropDpEx> list = new List<ItemPropDpEx>();
      foreach (object key in tabIds.Keys)
      {
        CSaGPItemDatenpunkt dp = this[(int)Convert.ToUInt32(key)];
        if (dp != null)
          list.Add(new ItemPropDpEx(dp.Id, dp.Name, dp.Text));
      }
      return list;
    }
    #endregion

    /// <summary>
    /// The plan of a signal (the plan it is set in; else the plan of its first connection); 0 when none.
    /// </summary>
    public uint GetIdPM(uint uiId)
    {
      Dictionary<string, string> werte = ReadRow(uiId);
      if (werte == null) return 0;
      uint uiPM = GpConvert.ToUInt(werte["idPM"]);
      if (uiPM != 0) return uiPM;
      foreach (CSaGPItemVerbindung v in m_Verb.GetOfSignal(uiId))
        return (uint)v.IdQuellePlan;
      return 0;
    }

    /// <summary>
    /// A new signal like the given one (new ID of the same kind, the default name when bDefaultName);
    /// its connections are not copied.
    /// </summary>
    public CSaGPItemDatenpunkt CreateNewDP(CSaGPItemDatenpunkt src, bool bDefaultName)
    {
      IDKenner k = IdMgr.GetKennerFromID(src.Id);
      if (!IsSignalKenner(k)) k = KennerFromTyp(src.Object_Type);
      uint uiId = doGetNextFreeID(k);
      Dictionary<string, string> werte = src.Werte;
      werte["id"] = GpConvert.ToHex(uiId);
      werte["idBACnet"] = GpConvert.ToHex(0);
      if (bDefaultName)
        werte["name"] = SymTab.SymbTabValue.CreateDpDefaultName(uiId);
      WriteRow(werte);
      return this[(int)uiId];
    }

    /// <summary>
    /// Deletes the signal and its connections.
    /// </summary>
    public void DeleteItem(uint uiId)
    {
      m_Verb.DeleteRows("id", GpConvert.ToHex(uiId));
      DeleteRow(uiId);
    }

    #region Verbindungen
    /// <summary>
    /// Enters the connection into the plant (replacing one of the same signal and number).
    /// </summary>
    public void SetVerbindung(CSaGPItemVerbindung v)
    {
      m_Verb.WriteRow(v.Werte);
      v.m_owner = m_Verb;
    }

    public CSaGPItemVerbindung[] GetAllVerbindungenFromDp(int iIdSig)
    {
      List<CSaGPItemVerbindung> list = m_Verb.GetOfSignal((uint)iIdSig);
      int iMax = 0;
      foreach (CSaGPItemVerbindung v in list)
        iMax = Math.Max(iMax, v.Nr);
      CSaGPItemVerbindung[] arr = new CSaGPItemVerbindung[list.Count > 0 ? iMax + 1 : 0];
      foreach (CSaGPItemVerbindung v in list)
        if (v.Nr >= 0) arr[v.Nr] = v;
      return arr;
    }

    public List<CSaGPItemVerbindung> GetAllVerbindungenInProject()
    {
      return m_Verb.GetAll();
    }

    /// <summary>The connections whose source or target lies in the plan.</summary>
    public CSaGPItemVerbindung[] GetAllVerbindungenInPlan(int iIdPlan)
    {
      return m_Verb.GetAll().FindAll(v => v.IdQuellePlan == iIdPlan || v.IdZielPlan == iIdPlan).ToArray();
    }

    public int SyncBauPlanDataInPlan(int iIdPlan, Hashtable tabGoObjectInPlan)
    {
      if (tabGoObjectInPlan == null) return 0;
      int n = 0;
      foreach (CSaGPItemVerbindung v in GetAllVerbindungenInPlan(iIdPlan))
      {
        string strBauPlan = tabGoObjectInPlan[((uint)v.ID).ToString("X8") + "_" + v.Nr] as string;
        if (strBauPlan != null && strBauPlan != v.BauPlan)
        {
          v.BauPlan = strBauPlan;
          n++;
        }
      }
      return n;
    }
    #endregion

    /// <summary>
    /// Enters the BACnet objects of the signals (BACnet ID -> signal ID) into the table.
    /// </summary>
    public void CreateBACnetStatus(Hashtable tabUsed)
    {
      foreach (CSaGPItemDatenpunkt dp in GetListAllSig())
      {
        uint uiBac = dp.IdBACnet;
        if (uiBac != 0 && !tabUsed.ContainsKey(uiBac))
          tabUsed.Add(uiBac, dp.Id);
      }
    }

    /// <summary>
    /// Completes the data-point info of the signals: the block that feeds each (Source), the
    /// blocks it feeds (Destination), the stations it is used at, and whether Modbus or an SSM
    /// block uses it.
    /// </summary>
    public void CompleteDpInfo(Hashtable tabInfoSig, Hashtable tabTypAdmin, Hashtable tabPlanIdToStationNr, Hashtable tabSSM_FBs)
    {
      foreach (CSaGPItemVerbindung v in m_Verb.GetAll())
      {
        DpInfo.DpData data = tabInfoSig[(uint)v.ID] as DpInfo.DpData;
        if (data == null) continue;
        uint uiQuelle = (uint)v.IdQuelleFB;
        uint uiZiel = (uint)v.IdZielFB;
        if (v.Nr == 1 || data.Source == 0)
          data.Source = uiQuelle;
        if (uiZiel != 0 && !data.Destination.ContainsKey(uiZiel))
          data.Destination.Add(uiZiel, v.IdZielEA);
        foreach (uint uiPlan in new uint[] { (uint)v.IdQuellePlan, (uint)v.IdZielPlan })
        {
          if (tabPlanIdToStationNr != null && tabPlanIdToStationNr.ContainsKey(uiPlan))
          {
            object oStation = tabPlanIdToStationNr[uiPlan];
            if (!data.TabValueUsedInStation.ContainsKey(oStation))
              data.TabValueUsedInStation.Add(oStation, null);
          }
        }
        foreach (uint uiFb in new uint[] { uiQuelle, uiZiel })
        {
          string strTyp = tabTypAdmin == null ? null : tabTypAdmin[uiFb] as string;
          if (strTyp != null && strTyp.StartsWith("RefModbus"))
            data.IsUsedWithModbus = true;
          if (tabSSM_FBs != null && tabSSM_FBs.ContainsKey(uiFb))
            data.IsUsedWithSSM = true;
        }
      }
    }

    /// <summary>
    /// Puts a copy of each signal the copy of a plan refers to into the copy (ItemDP.Item).
    /// </summary>
    public void CompleteCopyData(DataInPlan data)
    {
      foreach (DictionaryEntry de in data.tabDP)
      {
        ItemDP item = de.Value as ItemDP;
        if (item == null || item.Item != null) continue;
        CSaGPItemDatenpunkt dp = this[(int)(uint)de.Key];
        if (dp != null)
          item.Item = (CSaGPItemDP)dp.CreateWorkingCopy();
      }
    }

    /// <summary>
    /// Reports the signals that no block sets (no connection 1) and the ones without any connection.
    /// </summary>
    public void DataConsistencyCheck(List<CheckGroup> listGroup, DpInfo dpInfo, AnlageFbCfg fbCfg)
    {
      CheckGroup grp = null;
      foreach (CSaGPItemDatenpunkt dp in GetListAllSig())
      {
        CSaGPItemVerbindung[] es = dp.EnumVerbindungen();
        if (es.Length > 1 && es[1] != null) continue;
        if (grp == null) grp = new CheckGroup("DataConsistencyCheck.GroupSig");
        string strKey = es.Length == 0 ? "Konsistenz.SignalOhneVerbindung" : "Konsistenz.SignalOhneQuelle";
        CheckItem ci = new CheckItem(CheckTyp.Warning, LangUtils.Translate(strKey, dp.Name, "0x" + dp.Id.ToString("X8")));
        ci.ID = dp.Id;
        // A signal without any connection is what the repair (Anlage.Repair) removes.
        ci.Do = es.Length == 0 ? WhatCanIDo.CanRepair : WhatCanIDo.selectInExplorer;
        grp.Add(ci);
      }
      if (grp != null)
        listGroup.Add(grp);
    }

    /// <summary>
    /// Deletes the signals that have no connection; the number deleted.
    /// </summary>
    public uint RepairSignaleOhneVerbindung()
    {
      uint n = 0;
      foreach (CSaGPItemDatenpunkt dp in GetListAllSig())
      {
        if (m_Verb.GetOfSignal(dp.Id).Count == 0)
        {
          DeleteItem(dp.Id);
          n++;
        }
      }
      return n;
    }
  }
}
