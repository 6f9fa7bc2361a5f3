using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.Exception;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.Datentypen;
using IXRIRIO.GrafPro.HwUtils;

namespace IXRIRIO.GrafPro.SymTab
{
  /// <summary>
  /// The symbol tables of all stations of the plant in work, made as the system start needs them:
  /// the lookup tables of the plant (SymTabAccelerator, SymTabHwAccelerator) built once, then per
  /// controller its table (PM, hardware, BACnet and dimension sections) with its CRC-32 in section
  /// 0x01000002.
  /// </summary>
  public class AnlagenSymtabs
  {
    private Anlage m_anl;
    private SymTabAccelerator m_stAccel;
    private SymTabHwAccelerator m_stHwAccel;
    private Dictionary<uint, SymTabCPU> m_tabSymTab = new Dictionary<uint, SymTabCPU>();
    private SymTabSync m_symTabSync = null;

    /// <summary>Makes the tables of all stations of the plant in work (Daten.CurrentProjekt).</summary>
    public AnlagenSymtabs()
    {
      m_anl = Daten.CurrentProjekt;
      Func.CHECK(m_anl == null, 20320);
      HwInfo.UpdateTables();
      BuildAccelerator();
      foreach (CpuInfo cpu in HwInfo.CpuListe)
        MakeSymTab(cpu.Station, true);
    }

    /// <summary>The table of the station; null when the plant has no controller of that number.</summary>
    public SymTabCPU GetSymTab(uint uiStation)
    {
      SymTabCPU tab;
      return m_tabSymTab.TryGetValue(uiStation, out tab) ? tab : null;
    }

    /// <summary>The stations that have a table.</summary>
    public List<uint> Stationen
    {
      get { return new List<uint>(m_tabSymTab.Keys); }
    }

    /// <summary>
    /// (Re)makes the table of the station (bForce: also when it has one), e.g. after parameters were
    /// taken over from the controller.
    /// </summary>
    public void MakeSymTab(uint uiStation, bool bForce)
    {
      if (!bForce && m_tabSymTab.ContainsKey(uiStation)) return;
      if (HwInfo.FindCpuByAdr(uiStation) == null) return;
      SymTabCPU tab = new SymTabCPU(m_stAccel, m_stHwAccel, uiStation, m_anl.Name);
      tab.CreateSymTabPM(DateTime.Now);
      tab.CreateSymTabHW();
      tab.CreateSymTabBACnet();
      tab.CreateDimensionDescription();
      uint uiCRC = tab.CalcCRC();
      SaProperty sync = tab.SymTabOpt.Find("0x01000002");
      if (sync != null)
        sync.SetItemString("CRC_32", GpConvert.ToHex(uiCRC));
      m_tabSymTab[uiStation] = tab;
    }

    /// <summary>Reads the CRCs of the tables the controllers have (section 0x01000002).</summary>
    public int ReadSyncSections()
    {
      m_symTabSync = new SymTabSync();
      return m_symTabSync.ReadSyncSections();
    }

    /// <summary>The CRC of the table the controller has (after ReadSyncSections); 0 when unknown.</summary>
    public uint OnlineCRC(uint uiStation)
    {
      return m_symTabSync == null ? 0 : m_symTabSync.Online_CRC(uiStation);
    }

    #region Tabellen der Anlage
    private void BuildAccelerator()
    {
      AnlageFbCfg fbCfg = m_anl.FbCfg;
      DpInfo dpInfo = (DpInfo)fbCfg.CreateDpInfo(false);

      m_stAccel = new SymTabAccelerator();
      m_stAccel.tabOptimize = new OptimizeSymTab();
      Hashtable tabCpuIdToStationsNr = new Hashtable();
      foreach (CpuInfo cpu in HwInfo.CpuListe)
        tabCpuIdToStationsNr[(uint)cpu.ID] = cpu.Station;
      m_stAccel.tabPlanIdToStationNr = fbCfg.PM.CreateTabPlanIDtoStationNr(tabCpuIdToStationsNr);
      m_stAccel.tabAllExternRefSig = dpInfo.GetListAllExternRefSig();
      m_stAccel.tabAllExternRefPara = dpInfo.GetListAllExternRefPara();

      // die Bausteine jedes Plans nach ihrer Priorität, ihre Ports aus den Verbindungen
      Hashtable tabAllFbs = new Hashtable();
      Hashtable tabIdPM = new Hashtable();
      m_stAccel.tabDpInPlaene = new Hashtable();
      m_stAccel.tabParaInPlaene = new Hashtable();
      foreach (CSaGProItemFbProzessModell pm in fbCfg.PM.GetAll())
      {
        List<CSaGPItemFunktionsbaustein> listFb = new List<CSaGPItemFunktionsbaustein>(fbCfg.FB.GetAllFBsInPlan(pm.ID));
        listFb.Sort((a, b) => a.Prioritaet.CompareTo(b.Prioritaet));
        Hashtable tabPos = new Hashtable();
        foreach (CSaGPItemFunktionsbaustein fb in listFb)
        {
          tabPos[tabPos.Count + 1] = fb.ID;
          tabAllFbs[fb.ID] = new CSymbTabInfoFunktionsbaustein(fb, fbCfg.FB.GetAllVerbindungenFromFB(fb.ID));
        }
        tabIdPM[pm.ID] = tabPos;

        Hashtable tabPlan = new Hashtable();
        tabPlan[(uint)pm.ID] = null;
        List<uint> listSig = new List<uint>();
        foreach (CSaGPItemDatenpunkt dp in fbCfg.SIG.GetAllDpInPlan(tabPlan))
          listSig.Add(dp.Id);
        m_stAccel.tabDpInPlaene[(uint)pm.ID] = listSig;
        List<uint> listPara = new List<uint>();
        foreach (uint uiId in fbCfg.PARA.GetTabAllParaInPlan(tabPlan, false).Keys)
          listPara.Add(uiId);
        listPara.Sort();
        m_stAccel.tabParaInPlaene[(uint)pm.ID] = listPara;
      }
      m_stAccel.TAB_ALL_FBS = tabAllFbs;
      m_stAccel.tabIdPM = tabIdPM;

      // Querverkehr: Signale, die ein Plan von einem Plan einer anderen Station empfängt
      Hashtable tabExtern = new Hashtable();
      Hashtable tabStation = m_stAccel.tabPlanIdToStationNr;
      foreach (CSaGPItemVerbindung v in fbCfg.SIG.GetAllVerbindungenInProject())
      {
        object oQuelle = tabStation[(uint)v.IdQuellePlan];
        object oZiel = tabStation[(uint)v.IdZielPlan];
        if (oQuelle == null || oZiel == null || (uint)oQuelle == (uint)oZiel) continue;
        Hashtable tabDp = tabExtern[(uint)v.IdZielPlan] as Hashtable;
        if (tabDp == null) tabExtern[(uint)v.IdZielPlan] = tabDp = new Hashtable();
        tabDp[(uint)v.ID] = new CSaGPItemExternDP((uint)v.ID, (uint)v.IdQuellePlan, (uint)v.IdZielPlan);
      }
      m_stAccel.tabAllExternDP = tabExtern;

      m_stHwAccel = new SymTabHwAccelerator();
      m_stHwAccel.dpInfo = dpInfo;
      m_stHwAccel.tabDiagM = dpInfo.CreateTabDiagM();
      m_stHwAccel.tabModbusObjects = fbCfg.AdminObj.CreateTabModbusObjects();
    }
    #endregion

    #region Parameterübernahme
    /// <summary>
    /// The properties that decide whether a value of a list parameter's entry is valid: the entry's
    /// own (when it has any), completed by those of the list it lacks.
    /// </summary>
    public static Ixririo_BACnetXmlAtt CreateRelevantBACnetXmlAttFromLPara(string strListe, string strItem)
    {
      if (string.IsNullOrWhiteSpace(strItem))
        return new Ixririo_BACnetXmlAtt(strListe);
      Ixririo_BACnetXmlAtt att = new Ixririo_BACnetXmlAtt(strItem);
      if (!string.IsNullOrWhiteSpace(strListe))
        foreach (SaPropertyItem item in new Ixririo_BACnetXmlAtt(strListe).EnumBACnetProp())
          if (!att.IsBACnetPropAvailable(item.Bezeichnung))
            att.SetBACnetProp(item.Wert, item.Bezeichnung);
      return att;
    }

    /// <summary>
    /// Checks a value and its time stamp read from a controller before they are taken over: null
    /// when usable, otherwise what is wrong. The value must be a number (analog), a whole number
    /// (binary, multistate); the time stamp (seconds since 1970) a whole number or empty.
    /// </summary>
    public static string CheckParameterWithTimestampIsValid(Ixririo_BACnetXmlAtt att, string strValue, string strZeit)
    {
      double d;
      if (!double.TryParse((strValue ?? "").Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
        return "value <" + strValue + "> is no number";
      BACnet_Object_Type typ = att == null ? BACnet_Object_Type.NONE : att.GetBACnetTyp();
      if ((typ == BACnet_Object_Type.BINARY_VALUE || typ == BACnet_Object_Type.MULTISTATE_VALUE) && d != Math.Floor(d))
        return "value <" + strValue + "> is no whole number";
      uint uiZeit;
      if ((strZeit ?? "").Trim().Length > 0 && !uint.TryParse(strZeit.Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out uiZeit))
        return "time stamp <" + strZeit + "> invalid";
      return null;
    }

    /// <summary>
    /// Appends the log of a takeover to the station's log file: the changes, the errors (when
    /// given), then a separating and an empty line (bTrenner) or an empty line.
    /// </summary>
    public static void WriteLog(uint uiStation, string strDir, string strFile, StrList listChanged, StrList listErrors, bool bTrenner)
    {
      StrList list = new StrList();
      if (listChanged != null) list.AddRange(listChanged);
      if (listErrors != null) list.AddRange(listErrors);
      if (bTrenner) list.Trennzeile();
      list.Leerzeile();
      DriveUtil.CreateDirectoryGP(strDir);
      File.AppendAllText(strFile, list.ToString() + list.Trenner);
    }
    #endregion

    /// <summary>
    /// The process-view configuration (JSON) a station gets when it shows no process view: the
    /// plant's name, the time, the stations with their addresses and no views.
    /// </summary>
    public static StringBuilder CreateEmptyProzessviewConfiguration(string strAnlage, DateTime dtCfg, List<KeyValuePair<uint, string>> listIpAdr)
    {
      StringBuilder sb = new StringBuilder();
      sb.AppendLine("{");
      sb.AppendLine("   \"project\" : \"" + (strAnlage ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"") + "\",");
      sb.AppendLine("   \"configDate\" : \"" + SF.BuildStaticDateFormat(dtCfg) + "\",");
      sb.AppendLine("   \"stations\" : [");
      for (int i = 0; listIpAdr != null && i < listIpAdr.Count; i++)
        sb.AppendLine("      { \"station\" : " + listIpAdr[i].Key + ", \"ip\" : \"" + listIpAdr[i].Value + "\" }" + (i + 1 < listIpAdr.Count ? "," : ""));
      sb.AppendLine("   ],");
      sb.AppendLine("   \"views\" : [ ]");
      sb.Append("}");
      return sb;
    }
  }
}
