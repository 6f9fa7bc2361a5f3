using System;
using System.Collections.Generic;
using System.Collections;


using IXRIRIO.TurboDataSet;
using System.Text;
using System.Threading;

using System.ComponentModel;

using System.Reflection;

using IXRIRIO.E33_Utils.Trace;
using IXRIRIO.E33_Utils.Exception;
using IXRIRIO.E33_Utils.EventLog;
using IXRIRIO.E33_Utils.Timer;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.E33_Utils.GrafPro.Text;

using IXRIRIO.GrafPro.Consistence;
using IXRIRIO.GrafPro.Datentypen;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.Bauplan;
using IXRIRIO.GrafPro.DbUtils;
using IXRIRIO.GrafPro.SymTab;
using IXRIRIO.GrafPro.XmlFB;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.GrafPro.CopyDaten;

using System.Windows.Forms;
using IXRIRIO.E33_Utils;
using System.Drawing;
using System.ComponentModel.Design;
using GProProgrammInfo;
using SaPluginInterface;
using SA_GProManageDpLib;
using SA_GProManageDpLib.Interface;


using IXRIRIO.TimeprogrammEditor;

using GrafProGlobals = IXRIRIO.E33_Utils.GrafPro.Globals;

namespace IXRIRIO.GrafPro.DataBase
{
  [Serializable]
  public partial class AnlageFbCfg : IAnlageFbCfg, IAnlageFbCfg_Basis
  {
    public delegate void OnUpdateDataSet(TurboDataSetGP dsFbCfg);

    public event OnUpdateDataSet doUpdateDataSet;

    private Anlage m_oAnlage = null;
    private CSaGProFbProzessModell m_PM = null;
    private CSaGProFunktionsbausteine m_FBs = null;
    private CSaGProDatenpunkte m_DPte = null;
    private CSaGProParameter m_Para = null;
    private CSaGProAdminObjekte m_AdminObj = null;
    private CSaGProSchedule m_Schedule = null;
    private CSaGProCalendar m_Calendar = null;
    private CSaGProKennlinie m_Kennlinie = null;

    private DpInfo m_tmpDpInfo = null;

    public AnlageFbCfg(Anlage oAnlage)
    {
      m_oAnlage = oAnlage;

    }

    protected bool ExtractFromKlDef(out string strText, out int iPos, string strKlDef)
    {
      strText = "";
      iPos = -1;
      try
      {
        int iIdx = strKlDef.IndexOf('=');
        if (iIdx >= 0)
        {
          if (iIdx > 0)
            strText = strKlDef.Substring(0, iIdx);
          iPos = GpConvert.ToInt(strKlDef.Substring(iIdx + 1));
          return true;
        }
      }
      catch (Exception)
      {
      }
      return false;
    }

    protected object GetItemListenParameterFromID(uint uiID)
    {
      uint uiSearchID;
      string strSaProperty;

      CSaGPItemListenParameter itemLP = null;

      object oItemLP = null;


      oItemLP = m_Para.GetItemListenParameter(out uiSearchID, out strSaProperty, uiID);
      if (oItemLP != null && oItemLP is TabParaFieldItem)
      {
        TabParaFieldItem item = (TabParaFieldItem)oItemLP;

        string strEigenschaften = item.Eigenschaften.Trim();
        string strText = item.Text.Trim();

        if (strEigenschaften.Length <= 0 || strText.Length <= 0)
        {
          itemLP = DP(uiSearchID) as CSaGPItemListenParameter;
          if (itemLP != null)
          {
            //1.3.4 ==> Kompatibilität schaffen
            if (strEigenschaften.Length <= 0)
            {
              String sEigensch = itemLP.Eigenschaften;
              if (sEigensch.Contains("<ANALOG_LIST"))
                sEigensch = sEigensch.Replace("<ANALOG_LIST", "<ANALOG_VALUE");
              else if (sEigensch.Contains("<BINARY_LIST"))
                sEigensch = sEigensch.Replace("<BINARY_LIST", "<BINARY_VALUE");
              else if (sEigensch.Contains("<MULTISTATE_LIST"))
                sEigensch = sEigensch.Replace("<MULTISTATE_LIST", "<MULTISTATE_VALUE");

              item.Eigenschaften = sEigensch;
            }
            if (strText.Length <= 0)
              item.Text = itemLP.Text;
          }
        }
      }
      return oItemLP;
    }


    #region IAnlageFbCfg members
    /// <summary>
    /// Prozessmodel, bausteinmodel, Datenpunktmodell und Parametermodell von der DB abholen
    /// </summary>
    /// <returns>
    /// Return: true - alle ok
    ///         false - bei einem Fehler
    /// </returns>
    public virtual bool LoadFromDB()
    {
      try
      {
        // PM-Model
        //
        m_PM = new CSaGProFbProzessModell(m_oAnlage, m_oAnlage.DataSetProjekt);
        m_PM.doGetNextFreeID += new CSaGProFbProzessModell.OnGetNextFreeID(m_oAnlage.GetNextFreeID);
        this.doUpdateDataSet += new OnUpdateDataSet(m_PM.OnUpdateDataSet);


        // FB-Model
        //
        m_FBs = new CSaGProFunktionsbausteine(m_oAnlage, m_oAnlage.DataSetProjekt, Daten.FBCfgObjekte);
        m_FBs.doGetNextFreeID += new CSaGProFunktionsbausteine.OnGetNextFreeID(m_oAnlage.GetNextFreeID);
        this.doUpdateDataSet += new OnUpdateDataSet(m_FBs.OnUpdateDataSet);

        // DP-Model
        //
        m_DPte = new CSaGProDatenpunkte(m_oAnlage, m_oAnlage.DataSetProjekt);
        m_DPte.doGetNextFreeID += new CSaGProDatenpunkte.OnGetNextFreeID(m_oAnlage.GetNextFreeID);
        this.doUpdateDataSet += new OnUpdateDataSet(m_DPte.OnUpdateDataSet);

        // P-Model
        //
        m_Para = new CSaGProParameter(m_oAnlage, m_oAnlage.DataSetProjekt, Daten.FBCfgObjekte);
        m_Para.doGetNextFreeID += new CSaGProParameter.OnGetNextFreeID(m_oAnlage.GetNextFreeID);
        this.doUpdateDataSet += new OnUpdateDataSet(m_Para.OnUpdateDataSet);

        // AdminObj-Model
        //
        m_AdminObj = new CSaGProAdminObjekte(this, m_oAnlage.DataSetProjekt);
        m_AdminObj.doGetNextFreeID += new CSaGProAdminObjekte.OnGetNextFreeID(m_oAnlage.GetNextFreeID);
        this.doUpdateDataSet += new OnUpdateDataSet(m_AdminObj.OnUpdateDataSet);

        //Sch - Model
        m_Schedule = new CSaGProSchedule(m_oAnlage, m_oAnlage.DataSetProjekt, Daten.FBCfgObjekte);
        m_Schedule.doGetNextFreeID += new CSaGProSchedule.OnGetNextFreeID(m_oAnlage.GetNextFreeID);
        this.doUpdateDataSet += new OnUpdateDataSet(m_Schedule.OnUpdateDataSet);

        // Calendar - Model
        //
        m_Calendar = new CSaGProCalendar(m_oAnlage, m_oAnlage.DataSetProjekt, Daten.FBCfgObjekte);
        m_Calendar.doGetNextFreeID += new CSaGProCalendar.OnGetNextFreeID(m_oAnlage.GetNextFreeID);
        this.doUpdateDataSet += new OnUpdateDataSet(m_Calendar.OnUpdateDataSet);


        // Kennlinie - Model
        //
        m_Kennlinie = new CSaGProKennlinie(this, m_oAnlage.DataSetProjekt, Daten.FBCfgObjekte);
        m_Kennlinie.doGetNextFreeID += new CSaGProKennlinie.OnGetNextFreeID(m_oAnlage.GetNextFreeID);
        this.doUpdateDataSet += new OnUpdateDataSet(m_Kennlinie.OnUpdateDataSet);
        m_Kennlinie.INIT();

        if (!m_oAnlage.IsProgEventHandled("EVT_AddTabTextField"))
          m_oAnlage.SetProgEvent("EVT_AddTabTextField");
      }
      catch (Exception ex)
      {
        GPException gpex = GPException.CastException(ex);
        SaEventLog.Do.WriteToErrLog(MethodBase.GetCurrentMethod(), gpex);
        throw gpex;
      }
      return true;
    }

    public void ToDoAfterLoad_GrafProChanged(String strProjektGrafProVersion, String strGrafProVersion)
    {
      VersionDef.ParsedVerInfo pvi = VersionDef.ParseReleaseVersionString(strProjektGrafProVersion);
      int iGrafProVersion = pvi.VersionNum;

      #region ProjektVersionGrafPro'100'  bis GrafProversion'101'
      if (iGrafProVersion <= 100)
      { // da GrafPro100 nicht unterstützt wird, ist es auch nicht zu ändern
        m_FBs.ToDoAfterObjectCreated();
      }
      #endregion

      #region ProjektVersionGrafPro'XXX'    bis GrafProversion'110.3'
      if (iGrafProVersion < 110 || (iGrafProVersion == 110 && pvi.OptionalNumber < 3))
      { // Vergabe von Modbus-Reg., WC-Idx enthält auch CPU-ID   
        GrafProGlobals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.ClearGrafProLabelProgress, 0, "Projektdaten werden an Grafpro angepasst ..."));
        ConvertDataPmModell("");
        Thread.Sleep(2000);
        GrafProGlobals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.ClearGrafProLabelProgress, 0, ""));
      }
      #endregion

      #region ProjektVersionGrafPro'XXX'    bis GrafProversion'1.38'
      if (iGrafProVersion < 138)
      { // Kompatibilität herstellen. Defaultwert für neues Item 'BACNET_Object_Description_Use'
        int iZaehler = 0;
        List<CSaGPItemDatenpunkt> listDp = SIG.GetListAllSig();
        foreach (CSaGPItemDatenpunkt itemDp in listDp)
        {
          Ixririo_BACnetXmlAtt bxa = new Ixririo_BACnetXmlAtt(itemDp.Eigenschaften);
          BacNetObjProperty itemProp = new BacNetObjProperty(bxa.GetBACnetTyp(), BacNetObjProperty.Ident.Signal, itemDp.Eigenschaften);
          string strNeu = itemDp.Eigenschaften;
          if (itemProp.Typ == BACnet_Object_Type.ANALOG_VALUE)
            strNeu = XML_BACnet_Init_Typ.DefaultSigAna(itemProp.Eigenschaften);
          else if (itemProp.Typ == BACnet_Object_Type.BINARY_VALUE)
            strNeu = XML_BACnet_Init_Typ.DefaultSigBin(itemProp.Eigenschaften);
          else if (itemProp.Typ == BACnet_Object_Type.DIGITAL_VALUE)
            strNeu = XML_BACnet_Init_Typ.DefaultSigDigital(itemProp.Eigenschaften);
          else if (itemProp.Typ == BACnet_Object_Type.MULTISTATE_VALUE)
            strNeu = XML_BACnet_Init_Typ.DefaultSigMultiState(itemProp.Eigenschaften);
          else if (itemProp.Typ == BACnet_Object_Type.IXRIRIO_REF_BINARY_T)
            strNeu = XML_BACnet_Init_Typ.DefaultSigRefBinaryT(itemProp.Eigenschaften);
          if (strNeu != itemDp.Eigenschaften)
          {
            itemDp.Eigenschaften = strNeu;
            iZaehler++;
          }
        }

        List<CSaGPItemParameter> listPara = PARA.GetListAllPara();
        foreach (CSaGPItemParameter itemPara in listPara)
        {
          Ixririo_BACnetXmlAtt bxa = new Ixririo_BACnetXmlAtt(itemPara.Eigenschaften);
          BacNetObjProperty itemProp = new BacNetObjProperty(bxa.GetBACnetTyp(), BacNetObjProperty.Ident.Parameter, itemPara.Eigenschaften);
          string strNeu = itemPara.Eigenschaften;
          if (itemProp.Typ == BACnet_Object_Type.ANALOG_VALUE)
            strNeu = XML_BACnet_Init_Typ.DefaultParaAna(itemProp.Eigenschaften);
          else if (itemProp.Typ == BACnet_Object_Type.BINARY_VALUE)
            strNeu = XML_BACnet_Init_Typ.DefaultParaBin(itemProp.Eigenschaften);
          else if (itemProp.Typ == BACnet_Object_Type.DIGITAL_VALUE)
            strNeu = XML_BACnet_Init_Typ.DefaultParaDigital(itemProp.Eigenschaften);
          else if (itemProp.Typ == BACnet_Object_Type.MULTISTATE_VALUE)
            strNeu = XML_BACnet_Init_Typ.DefaultParaMultiState(itemProp.Eigenschaften);
          else if (itemProp.Typ == BACnet_Object_Type.ANALOG_LIST)
            strNeu = XML_BACnet_Init_Typ.DefaultListenParaAna(itemProp.Eigenschaften);
          else if (itemProp.Typ == BACnet_Object_Type.BINARY_LIST)
            strNeu = XML_BACnet_Init_Typ.DefaultListenParaBin(itemProp.Eigenschaften);
          else if (itemProp.Typ == BACnet_Object_Type.DIGITAL_LIST)
            strNeu = XML_BACnet_Init_Typ.DefaultListenParaDigital(itemProp.Eigenschaften);
          else if (itemProp.Typ == BACnet_Object_Type.MULTISTATE_LIST)
            strNeu = XML_BACnet_Init_Typ.DefaultListenParaMultiState(itemProp.Eigenschaften);

          if (strNeu != itemPara.Eigenschaften)
          {
            itemPara.Eigenschaften = strNeu;
            iZaehler++;
          }
        }
      }
      #endregion
    }

    public void ToDoAfterLoad_FbDescChanged(VersionDef.ParsedVerInfo pviProjFbDesc, VersionDef.ParsedVerInfo pviFbDesc)
    {
      if (pviFbDesc.Major < 1) return;

      //--- Init EA-Use-Property "ea1=unverwendet" and "ea2=unbenutzt"

      System.Text.StringBuilder sbProtokoll = new System.Text.StringBuilder();

      List<CSaGPItemFunktionsbaustein> listIts = FB.GetAllFb();
      foreach (CSaGPItemFunktionsbaustein itFB in listIts)
      {
        if (itFB == null)
          continue;
        IBausteineFBcfg oFbCfg = Daten.FBCfgObjekte[itFB.IDBibFb] as IBausteineFBcfg;
        if (oFbCfg == null)
          continue;

        string strEigenPrev = itFB.BauPlanEx;
        if (strEigenPrev.Trim().Length <= 0)
          continue;

        SaProperty saProperty = new SaProperty(strEigenPrev);
        if (saProperty != null && saProperty.Name == "Uses")
        {
          Hashtable tabFbVerbindungen = null;
          IPortProperties[] tabPortPropertiesFromFB = oFbCfg.CreateEAList();
          foreach (IPortProperties pp in tabPortPropertiesFromFB)
          {
            if (pp.Rev.Trim().Length > 0)
            {
              VersionDef.ParsedVerInfo pviFb = VersionDef.ParseReleaseVersionString(pp.Rev);
              if (pviFb.VersionNum > pviProjFbDesc.VersionNum)
              {
                string strHashKey = pp.IdentStr + pp.Nr.ToString();
                var itProp = saProperty.GetItem(strHashKey);
                if (itProp == null)
                {
                  XmlPortUse use = (XmlPortUse)pp.Use;
                  if (use == XmlPortUse.Free)
                  {
                    if (tabFbVerbindungen == null)
                      tabFbVerbindungen = FB.GetAllVerbindungenFromFB(itFB.ID);
                    if (!tabFbVerbindungen.ContainsKey(strHashKey))
                      saProperty.SetItemString(strHashKey, "");
                  }
                }
              }
            }
          }
        }

        string strEigenNext = saProperty.ToXmlString();
        if (strEigenNext != strEigenPrev)
        {
          itFB.BauPlanEx = strEigenNext;
          sbProtokoll.AppendLine(itFB.Name + ": Prev <" + strEigenPrev + "> ==> <" + strEigenNext + ">");
        }
      }
    }


    /// <summary>
    /// Prozessmodel, bausteinmodel, Datenpunktmodell und Parametermodell in DB sichern
    /// </summary>
    /// <returns>
    /// Return: true - alle ok
    ///         false - bei einem Fehler
    /// </returns>
    public bool SaveToDB()
    {
      return true;
    }

    /// <summary>
    /// Namen Suche im gesamten Model
    /// </summary>
    /// <returns>
    /// Return: ID = 0 - nicht gefunden
    ///         ID <> 0 - ID des gefunden Objektes
    /// </returns>
    public uint FindUniqueName(string strSearchUniqueName)
    {
      strSearchUniqueName = strSearchUniqueName.ToUpper();

      List<uint> listID = SIG.FindName(strSearchUniqueName);

      // Parameter mit dazu nehmen
      List<uint> listIDpara = PARA.FindName(strSearchUniqueName);
      List<uint> listIDsch = Schedule.FindName(strSearchUniqueName);
      List<uint> listIDCal = Calendar.FindName(strSearchUniqueName);

      if (listIDpara.Count > 0)
        listID.AddRange(listIDpara);

      if (listIDsch.Count > 0)
        listID.AddRange(listIDsch);

      if (listIDCal.Count > 0)
        listID.AddRange(listIDCal);

      //In Liste suchen
      if (listID.Count <= 0)
      {
        List<uint> listIDparaLst = PARA.FindNameInLPara(strSearchUniqueName);
        if (listIDparaLst.Count > 0)
          listID.AddRange(listIDparaLst);

      }

      uint uiRet = listID.Count > 0 ? listID[0] : 0;
      return uiRet;
    }

    /// <summary>
    /// Namen Suche im gesamten Model und Tabreferenzen auf Validität prüfen
    /// </summary>
    /// <param name="listSearchUniqueName">Liste der IoAutoCfgObj()</param>
    /// <returns>
    ///   1: gefunden mit Tablink
    ///   0: nicht gefunden
    ///  -1: doppelt gesetzter Port-Name
    /// </returns>
    public int FindUniqueNameWithTab(List<IoAutoCfgObj> listSearchUniqueName)
    {
      Hashtable tabSearchUniqueName = new Hashtable();
      foreach (IoAutoCfgObj item in listSearchUniqueName)
      {
        String key = item.PortName.ToUpper();
        if (tabSearchUniqueName.ContainsKey(key))
        {
          return -1;
        }
        tabSearchUniqueName.Add(key, item);
      }

      int iCount = 0;
      iCount += SIG.FindUniqueNameWithTab(tabSearchUniqueName);
      iCount += PARA.FindUniqueNameWithTab(tabSearchUniqueName);
      iCount += Schedule.FindUniqueNameWithTab(tabSearchUniqueName);
      iCount += Calendar.FindUniqueNameWithTab(tabSearchUniqueName);

      return iCount > 0 ? 1 : 0;
    }

    /// <summary>
    /// Namen Suche im gesamten Model startet mit 
    /// </summary>
    /// <returns>
    /// Liste der gefundenen Namen (leer, wenn nichts gefunden)
    /// </returns>
    public List<string> FindNameStartsWith(string strSearchName)
    {
      strSearchName = strSearchName.ToUpper();

      List<string> listNames = SIG.FindNameStartsWith(strSearchName);

      // Parameter mit dazu nehmen
      List<string> listNamesPara = PARA.FindNameStartsWith(strSearchName);
      List<string> listNamesSch = Schedule.FindNameStartsWith(strSearchName);
      List<string> listNamesCal = Calendar.FindNameStartsWith(strSearchName);

      if (listNamesPara.Count > 0)
        listNames.AddRange(listNamesPara);

      if (listNamesSch.Count > 0)
        listNames.AddRange(listNamesSch);

      if (listNamesCal.Count > 0)
        listNames.AddRange(listNamesCal);

      return listNames;
    }

    /// <summary>
    /// Es wird nach eindeutigen namen geprüft
    /// </summary>
    /// <param name="strPrefix">muss als als anfang frei sein</param>
    /// <returns>Es wird ein eindeutiger Name geliefert</returns>
    public string GetUniquePrefix(string strPrefix)
    {
      List<string> listNames = this.FindNameStartsWith(strPrefix);

      // wenn es für diesen Prefix keine Namen gibt dann 
      // kann der gewünschte PreFix auch genommen werden
      //
      if (listNames.Count <= 0)
        return strPrefix;

      string strSearch;
      for (int i = 1; i < 100; ++i)
      {
        strSearch = strPrefix + i.ToString("D2");
        bool bFound = true;
        foreach (string strVal in listNames)
        {
          if (strVal.StartsWith(strSearch.ToUpper()))
          {
            bFound = false;
            break;
          }
        }

        if (bFound)
          return strSearch;
      }

      Func.CHECK(true, 0x0000514A, "GetUniquePrefix: Can't create Unique Prefix");

      // nicht erreichbar, weil der Exception
      //
      return "";
    }

    public object GetParameter(uint uiSearchID)
    {
      IDKenner kennerUi = IdMgr.GetKennerFromID(uiSearchID);

      if (kennerUi == IDKenner.Calendar)
        return Calendar.GetCalendar(uiSearchID);
      else if (kennerUi == IDKenner.Schedule)
        return Schedule.GetSchedule(uiSearchID);
      else
        return PARA.GetParameter(uiSearchID);
    }

    public PasteDataHashtable PasteCopyPlanData(out GroupPasteCopyFails grpPasteFails, DataInPlan data, int iIdPlan, IHwInfo IFhwInfo)
    {
      return PasteCopyPlanData(out grpPasteFails, data, iIdPlan, "", null, IFhwInfo);
    }

    public PasteDataHashtable PasteCopyPlanData(out GroupPasteCopyFails grpPasteFails, DataInPlan data, int iIdPlan, string strPrefixCopy, DataInAnlagenEbene.CopyHelper cph, IHwInfo IFhwInfo)
    {
      bool bResult = false;
      Dictionary<uint, Dictionary<string, object>> tabUsedFBPins = null;

      grpPasteFails = new GroupPasteCopyFails(m_oAnlage, data, iIdPlan);
      PasteDataHashtable helperTabIdCopy = new PasteDataHashtable();
      if (data != null)
      {
        Stopwatch oStopwatch = new Stopwatch();

        try
        {
          if (strPrefixCopy.Length <= 0)
          {
            strPrefixCopy = "CPY";
            CSaGProItemFbProzessModell itemPM = this.PM.GetItem(iIdPlan);
            if (itemPM != null)
              strPrefixCopy = itemPM.Name;
            strPrefixCopy = GetUniquePrefix(strPrefixCopy);
          }

          bool arePlansFromOtherProject = (data.AnlagenName != m_oAnlage.Name);

          Hashtable tabOldIdToNewId = null;
          Hashtable tabSigInOtherPlan = null;
          Hashtable tabAdminInOtherPlan = null;

          if (cph != null)
          {
            tabOldIdToNewId = cph.tabOldIdToNewId;
            tabSigInOtherPlan = cph.tabSigInOtherPlan;
            tabAdminInOtherPlan = cph.tabAdminInOtherPlan;
          }
          else
          {
            tabOldIdToNewId = new Hashtable();
            tabSigInOtherPlan = data.GetTabSigInOtherPlan();
            tabAdminInOtherPlan = data.GetAdminAsscocInOtherPlan();
          }

          SaDimensionListe grafProDims = GrafProGlobals.DimensionList as SaDimensionListe;


          IDictionaryEnumerator idEnumerator = data.tabDP.GetEnumerator();
          while (idEnumerator.MoveNext())
          {
            ItemDP itemDP = idEnumerator.Value as ItemDP;
            if (itemDP != null && itemDP.Item != null)
            {
              if (itemDP.Item is CSaGPItemDatenpunkt)
              {
                CSaGPItemDatenpunkt itemSIG = (CSaGPItemDatenpunkt)itemDP.Item;
                bool bOnlyConnected = !tabSigInOtherPlan.ContainsKey((uint)itemSIG.ID);

                if (cph != null)
                  bOnlyConnected &= !cph.tabSigInCopiedPlan.ContainsKey((uint)itemSIG.ID);

                if (bOnlyConnected)
                {
                  List<CSaGPItemVerbindung> verbSig = data.tabConnectionSIG[(uint)itemSIG.ID] as List<CSaGPItemVerbindung>;
                  if (verbSig != null)
                  {
                    bool bSetInEA1 = false;
                    foreach (CSaGPItemVerbindung itemVerb in verbSig)
                    {
                      if (itemVerb.Nr == 1)
                      {
                        bSetInEA1 = true;
                        break;
                      }
                    }
                    if (bSetInEA1)
                    {
                      if (!tabOldIdToNewId.ContainsKey((uint)itemSIG.ID))
                      {
                        CSaGPItemDatenpunkt newItemDP = SIG.CreateNewDP(itemSIG, true);
                        if (newItemDP.Text.Trim().Length <= 0 && newItemDP.Kommentar.Trim().Length > 0)
                        {
                          newItemDP.Text = SaTextExt.SetInsideJsonStringEx(newItemDP.Text, "DefaultKommentar", newItemDP.Kommentar, GrafProDpTextProperties.FallbackLanguage);
                        }

                        tabOldIdToNewId.Add((uint)itemSIG.ID, (uint)newItemDP.ID);

                        // einen "richtigen" Namen evtl. generieren
                        //
                        string strDefaultName = SymbTabValue.CreateDpDefaultName((uint)itemSIG.ID);
                        if (itemSIG.Name != strDefaultName)
                        {
                          newItemDP.Name = strPrefixCopy + "_" + itemSIG.Name;
                        }

                        string strOldDim = newItemDP.Einheit;
                        string strNewDim = grafProDims.ChkAndTranslateDim(strOldDim);
                        if (strNewDim.ToUpper().StartsWith("<ID:"))
                          strNewDim = strOldDim;

                        SaDimension newDim = grafProDims.Find(strNewDim);
                        if (newDim == null)
                          grafProDims.AddDim(strNewDim);

                        if (cph != null)
                        {
                          if (cph.tabSigInCopiedPlan.ContainsKey((uint)itemSIG.ID))
                          {
                            if (!cph.tabCreateSigInCopiedPlan.ContainsKey((uint)itemSIG.ID))
                              cph.tabCreateSigInCopiedPlan.Add((uint)itemSIG.ID, newItemDP);
                          }
                        }
                      }
                    }
                    else
                    {
                      if (!tabOldIdToNewId.ContainsKey((uint)itemSIG.ID))
                        tabOldIdToNewId.Add((uint)itemSIG.ID, arePlansFromOtherProject ? 0 : (uint)itemSIG.ID);
                    }
                  }
                }
                else
                {
                  if (cph != null && cph.tabSigInCopiedPlan.ContainsKey((uint)itemSIG.ID))
                  {
                    if (!tabOldIdToNewId.ContainsKey((uint)itemSIG.ID))
                    {
                      CSaGPItemDatenpunkt newItemDP = null;
                      if (!cph.tabCreateSigInCopiedPlan.ContainsKey((uint)itemSIG.ID))
                      {
                        newItemDP = SIG.CreateNewDP(itemSIG, true);
                        if (newItemDP.Text.Trim().Length <= 0 && newItemDP.Kommentar.Trim().Length > 0)
                        {
                          newItemDP.Text = SaTextExt.SetInsideJsonStringEx(newItemDP.Text, "DefaultKommentar", newItemDP.Kommentar, GrafProDpTextProperties.FallbackLanguage);
                        }

                        // einen "richtigen" Namen evtl. generieren
                        //
                        string strDefaultName = SymbTabValue.CreateDpDefaultName((uint)itemSIG.ID);
                        if (itemSIG.Name != strDefaultName)
                        {
                          newItemDP.Name = strPrefixCopy + "_" + itemSIG.Name;
                        }

                        string strOldDim = newItemDP.Einheit;
                        string strNewDim = grafProDims.ChkAndTranslateDim(strOldDim);
                        if (strNewDim.ToUpper().StartsWith("<ID:"))
                          strNewDim = strOldDim;

                        SaDimension newDim = grafProDims.Find(strNewDim);
                        if (newDim == null)
                          grafProDims.AddDim(strNewDim);

                        cph.tabCreateSigInCopiedPlan.Add((uint)itemSIG.ID, newItemDP);
                      }
                      else
                        newItemDP = (CSaGPItemDatenpunkt)cph.tabCreateSigInCopiedPlan[(uint)itemSIG.ID];

                      if (!tabOldIdToNewId.ContainsKey((uint)itemSIG.ID))
                        tabOldIdToNewId.Add((uint)itemSIG.ID, (uint)newItemDP.ID);
                    }
                  }
                  else
                  {
                    if (!tabOldIdToNewId.ContainsKey((uint)itemSIG.ID))
                      tabOldIdToNewId.Add((uint)itemSIG.ID, arePlansFromOtherProject ? 0 : (uint)itemSIG.ID);
                  }
                }
              }
              else if (itemDP.Item is CSaGPItemParameter)
              {
                CSaGPItemParameter itemPARA = (CSaGPItemParameter)itemDP.Item;
                if (!tabOldIdToNewId.ContainsKey(itemPARA.ID))
                {
                  CSaGPItemParameter newItemPARA = PARA.CreateNewParameter(itemPARA, true, data.listConnectionPARA);
                  if (newItemPARA.Text.Trim().Length <= 0 && newItemPARA.Kommentar.Trim().Length > 0)
                  {
                    newItemPARA.Text = SaTextExt.SetInsideJsonStringEx(newItemPARA.Text, "DefaultKommentar", newItemPARA.Kommentar, GrafProDpTextProperties.FallbackLanguage);
                  }
                  tabOldIdToNewId.Add(itemPARA.ID, newItemPARA.ID);

                  // einen "richtigen" Namen evtl. generieren
                  //
                  string strDefaultName = SymbTabValue.CreateDpDefaultName(itemPARA.ID);
                  if (itemPARA.Name != strDefaultName)
                  {
                    newItemPARA.Name = strPrefixCopy + "_" + itemPARA.Name;
                  }

                  string strOldDim = newItemPARA.Einheit;
                  string strNewDim = grafProDims.ChkAndTranslateDim(strOldDim);
                  if (strNewDim.ToUpper().StartsWith("<ID:"))
                    strNewDim = strOldDim;

                  SaDimension newDim = grafProDims.Find(strNewDim);
                  if (newDim == null)
                    grafProDims.AddDim(strNewDim);

                }
              }
            }
          }

          Hashtable oldZpgmIdsToDelete = new Hashtable();

          foreach (CSaGPItemAdminObjekt itemAdm in data.listAdmin)
          {
            CSaGPItemAdminObjekt newItemAdm = AdminObj.CreateNewItemInPlan(iIdPlan, itemAdm);
            tabOldIdToNewId.Add((uint)itemAdm.ID, (uint)newItemAdm.ID);

            if (data.tabNCAdmin == null || !data.tabNCAdmin.ContainsKey((uint)itemAdm.ID))
            {
              if (itemAdm.IdDP != 0)
              {
                // Der DP-ID kann ein Datenpunkt oder ein Admin-Objekt sein
                // 
                bool bOk = tabOldIdToNewId.ContainsKey(itemAdm.IdDP);
                if (bOk)
                {
                  uint uiNewIdDP = (uint)tabOldIdToNewId[itemAdm.IdDP];
                  if (uiNewIdDP == 0)
                  {
                    if (tabAdminInOtherPlan.ContainsKey((uint)itemAdm.ID))
                    {
                      AdminObj.DeleteItem(newItemAdm.ID);
                      if (!oldZpgmIdsToDelete.ContainsKey((uint)itemAdm.ID))
                        oldZpgmIdsToDelete.Add((uint)itemAdm.ID, new ItemPasteCopyFails(iIdPlan, ItemPasteCopyFails.Tag.ObjektQuelleInExternenProjekt, itemAdm));
                    }
                  }
                  else
                  {
                    newItemAdm.IdDP = uiNewIdDP;
                  }
                }
                else
                {
                  newItemAdm.IdDP = itemAdm.IdDP;
                }
              }
            }

            string strKey = newItemAdm.ID.ToString("X8");
            if (!helperTabIdCopy.ContainsKey(strKey))
              helperTabIdCopy.Add(strKey, null);
          }

          // suche nach Komentarbausteinen
          //
          List<string> listBausteinKommentarLueckenklappen = new List<string>();

          // vor dem Kopieren die Bausteine nach der Priorität sortieren
          //
          var listItemPrioFbs = new List<ItemPriorityFB>();

          foreach (CSaGPItemFunktionsbaustein oItem in data.listFB)
          {
            var itemFromCopy = oItem;
            // Kompatibilität zur alten GrafPro-Version
            //
            if (!itemFromCopy.IsXmlAvailable)
            {
              IBausteineFBcfg oFbDef = Daten.FBCfgObjekte[itemFromCopy.IDBibFb] as IBausteineFBcfg;
              itemFromCopy = new CSaGPItemFunktionsbaustein(
                                null,
                                oFbDef,
                                itemFromCopy.ID,
                                itemFromCopy.Name,
                                itemFromCopy.ID_Quelle,
                                itemFromCopy.Takt,
                                itemFromCopy.Prioritaet,
                                itemFromCopy.ExtDaten,
                                itemFromCopy.BauPlan,
                                itemFromCopy.BauPlanEx,
                                itemFromCopy.Eigenschaften,
                                itemFromCopy.Renamed
                                );
            }


            CSaGPItemFunktionsbaustein itemFb = FB.CreateNewItemInPlan(iIdPlan, itemFromCopy);


            #region Create Pins with min versions >ProjInfo.FBDesc
            IBausteineFBcfg oFbDef2 = Daten.FBCfgObjekte[itemFb.IDBibFb] as IBausteineFBcfg;
            if (oFbDef2 != null)
            {
              //--- hole die FBDescVersion des gesicherten Moduls
              VersionDef.ParsedVerInfo pviProjFbDesc = null;
              if (data.ProjektInfo != null)
              {
                SaProperty pFBDescModule = data.ProjektInfo.Find("GrafProFbVersion");
                if (pFBDescModule != null)
                  pviProjFbDesc = VersionDef.ParseReleaseVersionString(pFBDescModule.Wert);
                else
                  pviProjFbDesc = VersionDef.ParseReleaseVersionString("1.00 - Fw-SVN-Rev 1");
              }


              //--- schaue ob die EAListe einen Pin mit einer PinVerSion>pviProjFbDesc
              if (pviProjFbDesc != null)
              {
                SaProperty saProperty = null;
                if (itemFb.BauPlanEx.Trim().Length > 0)
                {
                  saProperty = new SaProperty(itemFb.BauPlanEx);
                  int iChanged = 0;
                  IPortProperties[] tabPortPropertiesFromFB = oFbDef2.CreateEAList();
                  foreach (IPortProperties pp in tabPortPropertiesFromFB)
                  {
                    if (pp.Rev.Trim().Length > 0)
                    {
                      VersionDef.ParsedVerInfo pviFb = VersionDef.ParseReleaseVersionString(pp.Rev);
                      if (pviFb.VersionNum > pviProjFbDesc.VersionNum)
                      {
                        string strHashKey = pp.IdentStr + pp.Nr.ToString();

                        var itProp = saProperty.GetItem(strHashKey);
                        if (itProp == null)
                        {
                          XmlPortUse use = (XmlPortUse)pp.Use;
                          if (use == XmlPortUse.Free)
                          {
                            if (tabUsedFBPins == null)
                            {
                              tabUsedFBPins = new Dictionary<uint, Dictionary<string, object>>();
                              foreach (CSaGPItemParameterConnection itemParaVerb in data.listConnectionPARA)
                              {
                                if (!tabUsedFBPins.ContainsKey(itemParaVerb.IdFB))
                                  tabUsedFBPins.Add(itemParaVerb.IdFB, new Dictionary<string, object>());
                                Dictionary<string, object> tabEA = tabUsedFBPins[itemParaVerb.IdFB];
                                String strEA = "I" + itemParaVerb.EA.ToString();
                                if (!tabEA.ContainsKey(strEA))
                                  tabEA.Add(strEA, null);
                              }

                              IDictionaryEnumerator it = data.tabConnectionSIG.GetEnumerator();
                              while (it.MoveNext())
                              {
                                uint uiKeyIdItemDp = (uint)it.Key;
                                List<CSaGPItemVerbindung> verbDp = (List<CSaGPItemVerbindung>)it.Value;
                                if (verbDp != null)
                                {
                                  foreach (CSaGPItemVerbindung itVerb in verbDp)
                                  {
                                    if (!tabUsedFBPins.ContainsKey((uint)itVerb.IdQuelleFB))
                                      tabUsedFBPins.Add((uint)itVerb.IdQuelleFB, new Dictionary<string, object>());

                                    Dictionary<string, object> tabEA = tabUsedFBPins[(uint)itVerb.IdQuelleFB];
                                    String strEA = "O" + itVerb.IdQuelleEA.ToString();
                                    if (!tabEA.ContainsKey(strEA))
                                      tabEA.Add(strEA, null);


                                    if (!tabUsedFBPins.ContainsKey((uint)itVerb.IdZielFB))
                                      tabUsedFBPins.Add((uint)itVerb.IdZielFB, new Dictionary<string, object>());

                                    tabEA = tabUsedFBPins[(uint)itVerb.IdZielFB];
                                    strEA = "I" + itVerb.IdZielEA.ToString();
                                    if (!tabEA.ContainsKey(strEA))
                                      tabEA.Add(strEA, null);
                                  }
                                }
                              }
                            }

                            if (tabUsedFBPins.ContainsKey((uint)itemFromCopy.ID))
                            {
                              Dictionary<string, object> tabEA = tabUsedFBPins[(uint)itemFromCopy.ID];
                              if (!tabEA.ContainsKey(strHashKey))
                              {
                                saProperty.SetItemString(strHashKey, "");
                                ++iChanged;
                              }
                            }
                            else
                            {
                              saProperty.SetItemString(strHashKey, "");
                              ++iChanged;
                            }
                          }
                        }
                      }
                    }
                  }

                  if (iChanged > 0)
                    itemFb.BauPlanEx = saProperty.ToXmlString();
                }
              }
            }

            #endregion


            listItemPrioFbs.Add(new ItemPriorityFB(itemFromCopy.Prioritaet, itemFb));

            tabOldIdToNewId.Add((uint)itemFromCopy.ID, (uint)itemFb.ID);

            // einen "richtigen" Namen evtl. generieren
            // 
            string strDefaultName = SymbTabValue.CreateIoFBDefaultName(itemFromCopy.ID, itemFromCopy.IDBibFb);
            if (itemFromCopy.Name != strDefaultName)
            {
              itemFb.Name = strPrefixCopy + "_" + itemFromCopy.Name;
            }

            string strKey = itemFb.ID.ToString("X8");
            if (!helperTabIdCopy.ContainsKey(strKey))
              helperTabIdCopy.Add(strKey, null);
          }

          // sortiere FB-Liste und organisiere Prioriteten neu, damit keine Prio doppel auftaucht
          listItemPrioFbs.Sort(new ItemPriorityFBSortByPriority());
          int iPriority = 0x100000;
          foreach (ItemPriorityFB itemPrioFb in listItemPrioFbs)
          {
            itemPrioFb.FB.Prioritaet = iPriority++;
          }
          FB.ReOrgPriorityList(iIdPlan);


          #region KENNLINIEN
          Kennlinie.UpdateKennlinienReferenzen();
          #endregion

          #region KOMMENTARE
          foreach (CSaGPItemInfoObjekt oItemInfo in data.listInfoObj)
          {
            try
            {
              CSaGPItemInfoObjekt newItemInfo = INFO.CreateNewItemInPlan(iIdPlan, oItemInfo, data.ImagePath);
              string strKey = newItemInfo.ID.ToString("X8");
              if (!helperTabIdCopy.ContainsKey(strKey))
                helperTabIdCopy.Add(strKey, null);
            }
            catch (Exception)
            {
              //Kommentarobjekt gab es nicht --> ignorieren
              grpPasteFails.InfoObj.Add(new ItemPasteCopyFails(iIdPlan, ItemPasteCopyFails.Tag.ObjektNichtVorhanden, oItemInfo));
            }
          }
          #endregion

          #region PARAMETER Verbindungen
          foreach (CSaGPItemParameterConnection oItem in data.listConnectionPARA)
          {
            bool isValid = true;
#if !UnitTest
            Func.CHECK(!tabOldIdToNewId.ContainsKey(oItem.ID), 0x00005144, "PasteCopyPlanData: Paste fails");
#endif
            uint uiNewIdP = (uint)tabOldIdToNewId[oItem.ID];
            //------------>
            uint uiNewIdFB = 0;
            bool bVerbFBNecessary = (oItem.IdFB > 0 && oItem.EA > 0);
            if (bVerbFBNecessary)
            {
              if (data.tabFB.ContainsKey(oItem.IdFB))
              {
#if !UnitTest
                Func.CHECK(!tabOldIdToNewId.ContainsKey(oItem.IdFB), 0x00005145, "PasteCopyPlanData: Paste fails");
#endif
                uiNewIdFB = (uint)tabOldIdToNewId[oItem.IdFB];
              }
              else if (data.tabAdmin.ContainsKey(oItem.IdFB))
              {
#if !UnitTest
                Func.CHECK(!tabOldIdToNewId.ContainsKey(oItem.IdFB), 0x00005145, "PasteCopyPlanData: Paste fails");
#endif
                uiNewIdFB = (uint)tabOldIdToNewId[oItem.IdFB];
              }
              else
                isValid = false;
            }
            else
              uiNewIdFB = 0;

            if (isValid)
            {
              CSaGPItemParameterConnection newItemPVerb = new CSaGPItemParameterConnection(null, uiNewIdP, oItem.Sequence, (uint)iIdPlan, uiNewIdFB, oItem.EA, oItem.BauPlan, oItem.BauPlanVerb);
              PARA.SetConnection(newItemPVerb);

              string strKey = newItemPVerb.ID.ToString("X8") + "_" + newItemPVerb.Sequence;
              if (!helperTabIdCopy.ContainsKey(strKey))
                helperTabIdCopy.Add(strKey, null);
            }
          }
          #endregion

          #region IO Verbindungen

          IDictionaryEnumerator oDicEnum = data.tabConnectionSIG.GetEnumerator();
          while (oDicEnum.MoveNext())
          {
            uint uiIdSig = (uint)oDicEnum.Key;
            List<CSaGPItemVerbindung> listItemSigVerb = (List<CSaGPItemVerbindung>)oDicEnum.Value;
#if !UnitTest
            Func.CHECK(!tabOldIdToNewId.ContainsKey(uiIdSig), 0x00005146, "PasteCopyPlanData: Paste fails");
#endif
            uint uiNewIdSig = (uint)tabOldIdToNewId[uiIdSig];
            if (uiNewIdSig != 0)
            {
              if (uiIdSig == uiNewIdSig)
              {
                CSaGPItemDatenpunkt newItemDP = SIG[(int)uiIdSig];
                if (newItemDP != null)
                {
                  List<CSaGPItemVerbindung> listNewSigVerb = new List<CSaGPItemVerbindung>();
                  Hashtable tabOldVerbNrToNewVerbNr = new Hashtable();
                  foreach (CSaGPItemVerbindung oItemSigVerb in listItemSigVerb)
                  {
#if !UnitTest
                    Func.CHECK(!tabOldIdToNewId.ContainsKey((uint)oItemSigVerb.IdQuelleFB), 0x00005147, "PasteCopyPlanData: Paste fails");
                    Func.CHECK(!tabOldIdToNewId.ContainsKey((uint)oItemSigVerb.IdZielFB), 0x00005148, "PasteCopyPlanData: Paste fails");
#endif
                    uint uiNewIdQuelle = (uint)tabOldIdToNewId[(uint)oItemSigVerb.IdQuelleFB];
                    uint uiNewIdZiel = (uint)tabOldIdToNewId[(uint)oItemSigVerb.IdZielFB];
                    CSaGPItemVerbindung itemNewSigVerb = newItemDP.CreateNewVerbindung();
                    itemNewSigVerb.Set(iIdPlan, (int)uiNewIdQuelle, oItemSigVerb.IdQuelleEA, iIdPlan, (int)uiNewIdZiel, oItemSigVerb.IdZielEA, oItemSigVerb.BauPlan);
                    listNewSigVerb.Add(itemNewSigVerb);
                    tabOldVerbNrToNewVerbNr.Add((uint)oItemSigVerb.Nr, (uint)itemNewSigVerb.Nr);

                    string strKey = itemNewSigVerb.ID.ToString("X8") + "_" + itemNewSigVerb.Nr;
                    if (!helperTabIdCopy.ContainsKey(strKey))
                      helperTabIdCopy.Add(strKey, null);
                  }

                  // Kompatibilität zur Version 1.01, in Vers. 1.02 fehlt die Nummer der Verbindung
                  // und in Version 1.03 haben WireConnections eine Ident. die von der eigenen Nummer abgeleitet wird
                  //
                  string strVerbNrHelper = "VerbNr;";
                  foreach (CSaGPItemVerbindung itemNewSigVerb in listNewSigVerb)
                  {
                    string strNewBauplanVerb = itemNewSigVerb.BauPlan;
                    if (strNewBauplanVerb.StartsWith(strVerbNrHelper))
                    {
                      int iIdx = strNewBauplanVerb.IndexOf("ProxyPort", strVerbNrHelper.Length);
                      Func.CHECK(iIdx < 0, 0x0000514C, "PasteCopyPlanData: Paste fails");
                      string strOldVerbNr = strNewBauplanVerb.Substring(strVerbNrHelper.Length, iIdx - strVerbNrHelper.Length - 1);
                      uint uiOldVerbNr = GpConvert.ToUInt(strOldVerbNr);
                      uint uiNewVerdNr = (uint)tabOldVerbNrToNewVerbNr[uiOldVerbNr];
                      string newBauPlanVerb = "VerbNr;" + uiNewVerdNr.ToString() + "\t" + strNewBauplanVerb.Substring(iIdx);
                      itemNewSigVerb.BauPlan = newBauPlanVerb;
                    }
                  }
                }
              }
              else
              {
                foreach (CSaGPItemVerbindung oItemSigVerb in listItemSigVerb)
                {
#if !UnitTest
                  Func.CHECK(!tabOldIdToNewId.ContainsKey((uint)oItemSigVerb.IdQuelleFB), 0x00005147, "PasteCopyPlanData: Paste fails");
                  Func.CHECK(!tabOldIdToNewId.ContainsKey((uint)oItemSigVerb.IdZielFB), 0x00005148, "PasteCopyPlanData: Paste fails");
#endif
                  uint uiNewIdQuelle = (uint)tabOldIdToNewId[(uint)oItemSigVerb.IdQuelleFB];
                  uint uiNewIdZiel = (uint)tabOldIdToNewId[(uint)oItemSigVerb.IdZielFB];
                  CSaGPItemVerbindung itemNewSigVerb = new CSaGPItemVerbindung(null, (int)uiNewIdSig, oItemSigVerb.Nr, iIdPlan, (int)uiNewIdQuelle, oItemSigVerb.IdQuelleEA, iIdPlan, (int)uiNewIdZiel, oItemSigVerb.IdZielEA, oItemSigVerb.BauPlan);
                  SIG.SetVerbindung(itemNewSigVerb);

                  string strKey = itemNewSigVerb.ID.ToString("X8") + "_" + itemNewSigVerb.Nr;
                  if (!helperTabIdCopy.ContainsKey(strKey))
                    helperTabIdCopy.Add(strKey, null);
                }
              }
            }
            else
            {
              if (listItemSigVerb.Count > 0)
              {
                ItemPasteCopyFails itemPasteVerb = new ItemPasteCopyFails(iIdPlan, ItemPasteCopyFails.Tag.ObjektQuelleInExternenProjekt, new List<ItemPasteCopyFails>());
                foreach (CSaGPItemVerbindung oItemSigVerb in listItemSigVerb)
                {
                  List<ItemPasteCopyFails> lafItemlist = (List<ItemPasteCopyFails>)itemPasteVerb.Obj;
                  ItemPasteCopyFails itemRealPasteVerb = new ItemPasteCopyFails(iIdPlan, ItemPasteCopyFails.Tag.ObjektQuelleInExternenProjekt, oItemSigVerb);
                  itemRealPasteVerb.IdFB = (uint)tabOldIdToNewId[(uint)oItemSigVerb.IdZielFB];
                  itemRealPasteVerb.IdEA = (uint)oItemSigVerb.IdZielEA;
                  lafItemlist.Add(itemRealPasteVerb);
                }
                grpPasteFails.VerbObj.Add(itemPasteVerb);
              }
            }
          }
          #endregion

          #region Remove from the AdminObj List all previously deregistered objects
          if (oldZpgmIdsToDelete.Count > 0)
          {
            var listIdsToDelete = oldZpgmIdsToDelete.GetEnumerator();
            while (listIdsToDelete.MoveNext())
            {
              ItemPasteCopyFails item = listIdsToDelete.Value as ItemPasteCopyFails;

              if (item != null)
                grpPasteFails.AdminObj.Add(item);
            }
          }
          #endregion

          #region Behandle evtl. Modbusverknuepfung
          if (IFhwInfo != null && data.tabDpToModbus != null && data.tabDpToModbus.Count > 0)
          {
            List<KeyValuePair<uint, string>> listCpuId_ModSlave = data.tabDpToModbus.ListLogAdr();
            if (listCpuId_ModSlave.Count == 1)
            {
              string strCpuIdModSlave = listCpuId_ModSlave[0].Value;
              CSaGProItemFbProzessModell itemPM = PM.GetItem(iIdPlan);
              Dictionary<uint, Dictionary<uint, object>> tabUsedRegister = data.tabDpToModbus.UsedRegister();

              List<KeyValuePair<uint, string>> validModListToPaste = IFhwInfo.GetValidModbusGeraete(itemPM.IdCPU, strCpuIdModSlave, tabUsedRegister);
              if (validModListToPaste.Count > 0)
              {
                DlgSelModbusgeraet dMg = new DlgSelModbusgeraet(strCpuIdModSlave, validModListToPaste);
                dMg.ShowDialog();
                if (dMg.DialogResult == DlgSelModbusgeraet.Result.OK)
                {
                  DlgSelModbusgeraet.ItemModbusGeraet itGeraet = dMg.SelModbusgeraet;
                  if (itGeraet != null)
                  {
                    Dictionary<uint, KeyValuePair<uint, uint>> tabDPNr2Reg = new Dictionary<uint, KeyValuePair<uint, uint>>();
                    Dictionary<uint, uint> tabDPId2AdmIds = new Dictionary<uint, uint>();

                    // für alle kopierten DPs diese in eine Hashtabelle damit die IDs später umgewandelt werden können (noch alte)
                    //
                    IDictionaryEnumerator itDps = ((Hashtable)data.tabDpToModbus).GetEnumerator();
                    while (itDps.MoveNext())
                    {
                      ItemDpToModbus itemDpToModbus = itDps.Value as ItemDpToModbus;
                      if (itemDpToModbus != null)
                      {
                        if (tabOldIdToNewId.ContainsKey((uint)itemDpToModbus.IdDP))
                        {
                          uint uiNewDpId = (uint)tabOldIdToNewId[(uint)itemDpToModbus.IdDP];
                          KeyValuePair<uint, uint> kvp = new KeyValuePair<uint, uint>((uint)itemDpToModbus.Register, (uint)itemDpToModbus.NumRegister);
                          if (uiNewDpId != 0)
                            tabDPNr2Reg.Add(uiNewDpId, kvp);
                        }
                      }
                    }

                    // liste verbodener Plaetze holen
                    TabModbusObjects tabValidMobusObjects = AdminObj.CreateTabModbusObjects();
                    IDictionaryEnumerator it = (tabValidMobusObjects as Hashtable).GetEnumerator();
                    while (it.MoveNext())
                    {
                      ItemModbusObject itemModObj = it.Value as ItemModbusObject;
                      if (itemModObj != null)
                      {
                        if (tabDPNr2Reg.ContainsKey(itemModObj.IdLinkDP))
                        {
                          if (!tabDPId2AdmIds.ContainsKey(itemModObj.IdLinkDP))
                            tabDPId2AdmIds.Add(itemModObj.IdLinkDP, itemModObj.IdAdmin);
                          else
                            MessageBoxSa.Show("Geht eigentlich nicht ??");
                        }
                      }
                    }

                    if (tabDPNr2Reg.Count > 0)
                    {
                      bool bResult2 = IFhwInfo.LinkDpWithModbusGeraet((uint)itemPM.IdCPU, itGeraet.Value.Key, strCpuIdModSlave, tabDPNr2Reg, tabDPId2AdmIds);
                    }
                  }
                }
              }
            }
          }

          #endregion

          bResult = true;
        }
        catch (Exception ex)
        {
          GPException gpex = GPException.CastException(ex);
          throw gpex;
        }

        string strTime = oStopwatch.GetSplitTimeInMilliseconds().ToString("f3");
        GProTraceMsg.Debug.Send("PasteCopyPlanData <" + strTime + " ms>");
      }
      return bResult ? helperTabIdCopy : null;
    }

    public DataInAnlagenEbene CopyAnlagenEbeneDataToSaClipboard(int iIdKnoten)
    {
      DataInAnlagenEbene retValue = null;

      Stopwatch oStopwatch = new Stopwatch();
      try
      {
        List<CSaGProItemFbProzessModell> listItems = PM.ListSubItemFromIdKnoten(iIdKnoten, CSaGProFbProzessModell.enumTyp.ListKnot);
        if (listItems != null && listItems.Count > 0)
        {
          retValue = new DataInAnlagenEbene(this, m_oAnlage.Name, (uint)iIdKnoten, m_oAnlage.ImagePfad);
          retValue.listData = new List<DataInItem>();
          foreach (CSaGProItemFbProzessModell item in listItems)
          {
            if (item.TypeKnoten == TypeKnotenProzessModell.ListKnot)
            {
              DataInAnlagenEbene sub = this.CopyAnlagenEbeneDataToSaClipboard(item.ID);
              if (sub != null)
                sub.ProjektInfo = m_oAnlage.ProjektInfo;
              retValue.listData.Add(sub);

              GrafProGlobals.GrafProMessenger.RaiseSyncNotify(this, new IXRIRIO.E33_Utils.GrafPro.SaPlugInEventArgs(EventHint.SetGrafProLabelProgress, int.MaxValue, LangUtils.Translate("PlugInPM.TxtAnlagenEbeneKopieren")));
            }
            else if (item.TypeKnoten == TypeKnotenProzessModell.ListPlan)
            {
              DataInPlan plan = this.CopyPlanDataToSaClipboard(item.ID);
              if (plan != null)
                plan.ProjektInfo = m_oAnlage.ProjektInfo;
              retValue.listData.Add(plan);

              GrafProGlobals.GrafProMessenger.RaiseSyncNotify(this, new IXRIRIO.E33_Utils.GrafPro.SaPlugInEventArgs(EventHint.SetGrafProLabelProgress, int.MaxValue, LangUtils.Translate("PlugInPM.TxtAnlagenEbeneKopieren")));
            }
          }
        }
        else
        {
          retValue = new DataInAnlagenEbene(this, m_oAnlage.Name, (uint)iIdKnoten, m_oAnlage.ImagePfad);
          if (retValue != null)
            retValue.ProjektInfo = m_oAnlage.ProjektInfo;

          GrafProGlobals.GrafProMessenger.RaiseSyncNotify(this, new IXRIRIO.E33_Utils.GrafPro.SaPlugInEventArgs(EventHint.SetGrafProLabelProgress, int.MaxValue, LangUtils.Translate("PlugInPM.TxtAnlagenEbeneKopieren")));
        }
      }
      catch (Exception ex)
      {
        retValue = null;
        GPException gpex = GPException.CastException(ex);
        throw gpex;
      }

      string strTime = oStopwatch.GetSplitTimeInMilliseconds().ToString("f3");
      GProTraceTcpIp.Debug.Send("CopyAnlagenEbeneDataToSaClipboard: Knoten - Daten sammeln <" + strTime + " ms>");

      return retValue;
    }

    public void PasteCopyAnlagenEbeneData(Hashtable tabGrpPasteFails,
                                          PasteDataHashtable tabIdCopy,
                                          DataInAnlagenEbene data,
                                          string strPrefixCopy,
                                          DataInAnlagenEbene.CopyHelper cph)
    {
      if (data.listData.Count > 0)
      {
        foreach (DataInItem itemInList in data.listData)
        {
          itemInList.ProjektInfo = data.ProjektInfo;

          if (itemInList is DataInAnlagenEbene)
          {
            this.PasteCopyAnlagenEbeneData(tabGrpPasteFails, tabIdCopy, (DataInAnlagenEbene)itemInList, strPrefixCopy, cph);
          }
          else if (itemInList is DataInPlan)
          {


            GroupPasteCopyFails grpPasteFails;
            PasteDataHashtable ret = this.PasteCopyPlanData(out grpPasteFails, (DataInPlan)itemInList, (int)itemInList.PlanIDFromCopy, strPrefixCopy, cph, null);
            tabIdCopy.AddPasteTable(ret);
            tabGrpPasteFails.Add(itemInList.PlanIDFromCopy, grpPasteFails);

            GrafProGlobals.GrafProMessenger.RaiseSyncNotify(this, new IXRIRIO.E33_Utils.GrafPro.SaPlugInEventArgs(EventHint.SetGrafProLabelProgress, int.MaxValue, LangUtils.Translate("PlugInPM.TxtAnlagenEbeneEinfuegen")));
          }
        }
      }
    }

    public PasteDataHashtable PasteCopyAnlagenEbeneDataEntry(Hashtable tabGrpPasteFails, DataInAnlagenEbene data)
    {
      var tabIdCopy = new PasteDataHashtable();
      if (data != null)
      {
        Stopwatch oStopwatch = new Stopwatch();

        try
        {
          string strPrefixCopy = "CPY";
          CSaGProItemFbProzessModell itemPM = this.PM.GetItem((int)data.PlanIDFromCopy);
          if (itemPM != null)
            strPrefixCopy = itemPM.Name;
          strPrefixCopy = GetUniquePrefix(strPrefixCopy);

          DataInAnlagenEbene.CopyHelper cph = data.CreateTabsObjectInOtherPlan(data);

          PasteCopyAnlagenEbeneData(tabGrpPasteFails, tabIdCopy, data, strPrefixCopy, cph);
        }
        catch (Exception ex)
        {
          GPException gpex = GPException.CastException(ex);
          throw gpex;
        }

        string strTime = oStopwatch.GetSplitTimeInMilliseconds().ToString("f3");
        GProTraceMsg.Debug.Send("PasteCopyPlanData <" + strTime + " ms>");
      }
      return tabIdCopy;
    }

    public int CreateWarningMessageInPlan(uint uiIdPlan, float x, float y, string strMessage)
    {
      CSaGPItemInfoObjekt oItem = INFO.CreateNewWarningCommentItem(uiIdPlan, x, y, strMessage);
      return oItem.ID;
    }

    public bool IsHierarchieIdValid(int iId)
    {
      if (m_PM != null)
      {
        CSaGProItemFbProzessModell item = (CSaGProItemFbProzessModell)m_PM[iId];
        if (item != null)
          return true;
      }
      return false;
    }

    public void SyncBauPlanDataInPlan(int iIdPlan, Hashtable tabGoObjectInPlan)
    {
      int ts = Environment.TickCount;

      AdminObj.SyncBauPlanDataInPlan(iIdPlan, tabGoObjectInPlan);
      m_FBs.SyncBauPlanDataInPlan(iIdPlan, tabGoObjectInPlan);
      m_DPte.SyncBauPlanDataInPlan(iIdPlan, tabGoObjectInPlan);
      m_Para.SyncBauPlanDataInPlan(iIdPlan, tabGoObjectInPlan);
      m_oAnlage.INFO.SyncBauPlanDataInPlan(iIdPlan, tabGoObjectInPlan);

      int ts2 = Environment.TickCount - ts;
      GProTraceMsg.Debug.Send("SyncBauPlanDataInPlan[" + iIdPlan.ToString() + "]= " + ts2.ToString() + " ms");
    }

    /// <returns>
    /// Return: null - nicht gefunden
    ///         'wert' - Objekt (Kopie)
    /// </returns>
    public object DP(String strSearchName)
    {
      uint iId = FindUniqueName(strSearchName);
      if (iId != 0)
      {
        Object oItem = DP(iId);
        return oItem;
      }
      else
        return null;
    }

    /// <returns>
    /// Return: null - nicht gefunden
    ///         'wert' - Objekt (Kopie)
    /// </returns>
    public object DP(uint uiID)
    {
      switch (IdMgr.GetKennerFromID(uiID))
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
          {
            return m_DPte[(int)uiID];
          }
        case IDKenner.ParameterAnalog:
        case IDKenner.ParameterBinaer:
        case IDKenner.ParameterAnaList:
        case IDKenner.ParameterBinList:
        case IDKenner.ParameterDigital:
        case IDKenner.ParameterDigiList:
        case IDKenner.ParameterMultiState:
        case IDKenner.ParameterMultiStateList:
          {
            Object itemPara = m_Para[uiID];
            if (itemPara == null)
              itemPara = this.GetItemListenParameterFromID(uiID);
            return itemPara;
          }
        case IDKenner.HistorieAnalog:
        case IDKenner.HistorieBinaer:
        case IDKenner.Page:
          {
            return this.GetItemListenParameterFromID(uiID);
          }

        case IDKenner.Schedule:
          {
            return m_Schedule[uiID];
          }
        case IDKenner.Calendar:
          {
            return m_Calendar[uiID];
          }
        case IDKenner.Kennlinie:
          {
            return m_Kennlinie[uiID];
          }
      }
      return null;
    }

    public void DataConsistencyCheck(List<CheckGroup> listGroup, IDpInfo idpInfo)
    {
      Stopwatch oStopwatch = new Stopwatch();

      DpInfo dpInfo = idpInfo as DpInfo;
      ((IAppFormFunc)GrafProGlobals.AppForm).SetProgressBar(0);
      ((IAppFormFunc)GrafProGlobals.AppForm).SetProgressBar(10);

      Hashtable tabItemsToRemove = new Hashtable();

      oStopwatch.Start();

      // Tabelle HashTable
      FB.DataConsistencyCheck(listGroup, tabItemsToRemove, dpInfo, this);

      GProTraceMsg.Debug.Send("  >DataConsistencyCheck(FbCfg-FB): " + oStopwatch.GetSplitTimeInMilliseconds().ToString("f3") + " [ms]");
      oStopwatch.Start();

      // Tabelle SigX
      SIG.DataConsistencyCheck(listGroup, dpInfo, this);
      GProTraceMsg.Debug.Send("  >DataConsistencyCheck(FbCfg-SIG): " + oStopwatch.GetSplitTimeInMilliseconds().ToString("f3") + " [ms]");
      oStopwatch.Start();

      // Table ParaX
      PARA.DataConsistencyCheck(listGroup, dpInfo, this);
      GProTraceMsg.Debug.Send("  >DataConsistencyCheck(FbCfg-PARA): " + oStopwatch.GetSplitTimeInMilliseconds().ToString("f3") + " [ms]");

      ((IAppFormFunc)GrafProGlobals.AppForm).SetProgressBar(40);


      CheckGroup cg = null;
      #region Check NotConnected FB's, etc "Eingang nicht verbunden"
      oStopwatch.Start();

      var listIoErrs = dpInfo.CheckZugeordneteEAs();
      if (listIoErrs.Count > 0)
      {
        bool bGenerateWarning = false;
        if (cg == null)
        {
          cg = new CheckGroup("DataConsistencyCheck.GroupIOlinkHW");
          bGenerateWarning = true;
        }
        foreach (IfEaInfo itErr in listIoErrs)
        {
          uint uiDpID = itErr.FbID;
          DpInfo.FbData itemFb = dpInfo.GetFB(itErr.FbID);
          string strDpName = itemFb.Value.Name;
          string strErr = LangUtils.Translate("DataKonsistenz.ErrTexFB_1", itemFb.Value.Name);
          CheckItem item = new CheckItem(CheckTyp.Error, strErr);
          item.ID = itErr.FbID;
          cg.Add(item);
        }
        if (bGenerateWarning)
          listGroup.Add(cg);
      }
      #endregion

      #region Check NotConnected FB's, etc "Eingang nie benutzt"
      listIoErrs = dpInfo.CheckNichtZugeordneteEAs();
      if (listIoErrs.Count > 0 || tabItemsToRemove.Count > 0)
      {
        bool bGenerateWarning = false;
        if (cg == null)
        {
          cg = new CheckGroup("DataConsistencyCheck.GroupIO");
          bGenerateWarning = true;
        }

        #region FB neuinitialisieren mit [NotConnected]
        foreach (CSaGPItemFunktionsbaustein item in listIoErrs)
        {
          string strErr = LangUtils.Translate("Konsistenz.NichtVerknuepfterEA", item.Name, FullPathFromPlanID(item.ID_Quelle));
          CheckItem newItem = new CheckItem(CheckTyp.Warning, strErr);
          newItem.ID = (uint)item.ID;
          cg.Add(newItem);
        }
        #endregion
        #region Ein- oder Ausgänge mit Verbindungen
        IDictionaryEnumerator e = tabItemsToRemove.GetEnumerator();
        while (e.MoveNext())
        {
          uint uiIdToRemove = (uint)e.Key;
          List<string> listOfKeys = (List<string>)e.Value;

          foreach (string strKeyToRemove in listOfKeys)
          {
            CheckItem newItem = new CheckItem(CheckTyp.Error, strKeyToRemove);
            newItem.ID = uiIdToRemove;
            cg.Add(newItem);
          }
        }
        #endregion

        if (bGenerateWarning)
        {
          listGroup.Add(cg);
        }

      }
      #endregion
      GProTraceMsg.Debug.Send("  >DataConsistencyCheck(FbCfg-EA's): " + oStopwatch.GetSplitTimeInMilliseconds().ToString("f3") + " [ms]");
      oStopwatch.Start();

      #region Check Modbus
      cg = dpInfo.CheckModbus() as CheckGroup;
      if (cg != null)
        listGroup.Add(cg);
      #endregion

      #region Check Modbus-Slave Broker
      cg = dpInfo.CheckModbusSlaveDP() as CheckGroup;
      if (cg != null)
        listGroup.Add(cg);
      GProTraceMsg.Debug.Send("  >DataConsistencyCheck(FbCfg-Modbus): " + oStopwatch.GetSplitTimeInMilliseconds().ToString("f3") + " [ms]");
      oStopwatch.Start();
      #endregion

      #region Check Zeitprogramm
      cg = dpInfo.CheckZpgmRef() as CheckGroup;
      cg = dpInfo.CheckZpgmRefUse(ref cg) as CheckGroup;
      if (cg != null)
        listGroup.Add(cg);
      GProTraceMsg.Debug.Send("  >DataConsistencyCheck(FbCfg-Zeitpgm): " + oStopwatch.GetSplitTimeInMilliseconds().ToString("f3") + " [ms]");
      oStopwatch.Start();
      #endregion

      #region Check WC-Use
      cg = dpInfo.CheckZpgmUse() as CheckGroup;
      if (cg != null)
        listGroup.Add(cg);

      GProTraceMsg.Debug.Send("  >DataConsistencyCheck(FbCfg-Zeitpgm-Use): " + oStopwatch.GetSplitTimeInMilliseconds().ToString("f3") + " [ms]");
      oStopwatch.Start();
      #endregion

      #region Invalid IP-Address
      var listIps = dpInfo.CheckQVsWithInvalidIP();
      if (listIps.Count > 0)
      {
        cg = new CheckGroup("DataConsistencyCheck.GroupInvalidQV");
        foreach (DpInfo.DpData itemData in listIps)
        {
          IBACnet_Object item = (IBACnet_Object)itemData.Value;
          string strObjName = item.Object_Name + " [0x" + item.Object_Identifier.ToString("X8") + "]";
          CheckItem itemErr = new CheckItem(CheckTyp.Error, strObjName);
          itemErr.ID = (uint)item.Object_Identifier;
          cg.Add(itemErr);
        }
        listGroup.Add(cg);
      }
      GProTraceMsg.Debug.Send("  >DataConsistencyCheck(FbCfg-SIG invalid IP): " + oStopwatch.GetSplitTimeInMilliseconds().ToString("f3") + " [ms]");
      oStopwatch.Start();
      #endregion

      #region Maximale Zeichenlaenge (z.B. 126)
      SaValidCharSet lenCharSet = Registry.Daten.GetValidCharset("ZS_NAME_PROJ");
      var listInvalidDpNames = dpInfo.CheckInvalidDpNameLength(lenCharSet);
      if (listInvalidDpNames.Count > 0)
      {
        string strHeader = LangUtils.Translate("DataConsistencyCheck.GroupMaxLenghtDp", lenCharSet.MaxLen.ToString());
        cg = new CheckGroup("DataConsistencyCheck.GroupInvalidDpNameLength", strHeader);
        foreach (DpInfo.DpData itemData in listInvalidDpNames)
        {
          IBACnet_Object item = (IBACnet_Object)itemData.Value;
          string strObjName = item.Object_Name + " " + LangUtils.Translate("DataConsistencyCheck.GroupCurrentLenghtDp", item.Object_Name.Length.ToString());
          CheckItem itemErr = new CheckItem(CheckTyp.Warning, strObjName);
          itemErr.ID = (uint)item.Object_Identifier;
          cg.Add(itemErr);
        }
        listGroup.Add(cg);
      }
      GProTraceMsg.Debug.Send("  >DataConsistencyCheck(FbCfg-SIG/PARA invalid Len): " + oStopwatch.GetSplitTimeInMilliseconds().ToString("f3") + " [ms]");
      #endregion

      ((IAppFormFunc)GrafProGlobals.AppForm).SetProgressBar(100);
      System.Threading.Thread.Sleep(200);
      ((IAppFormFunc)GrafProGlobals.AppForm).ResetProgressBar();
    }

    protected void HelperAddCpuIDtoTab(Datentypen.CSaGProBACnet.ItemTabBACnetObjDependFromPlan itemObj, uint iIdPM, Hashtable tabPlaene)
    {

      // ermittle für die gerade vom Benutzer eingestellte CPU-ID
      CSaGProFbProzessModell.ItemTabPlanIDtoCpuID cpuInfo = tabPlaene[iIdPM] as CSaGProFbProzessModell.ItemTabPlanIDtoCpuID;

      if (cpuInfo != null)
      {
        if (itemObj.DpsID != 0)
        {
          if (itemObj.DpsID != cpuInfo.DpsID)
          {
            string strBacId = "0x" + itemObj.BACnetID.ToString("X8");
            MessageBoxSa.Show("ERROR: BACnet-Datenpunkt [" + strBacId + "] wird auf mehreren Stationen verwendet ???");
          }
        }
        itemObj.DpsID = cpuInfo.DpsID;
      }

    }

    public void AddCpuIDtoTab(Hashtable tabBACnetObj, Hashtable tabPlaene)
    {
      TurboDataTableGP paraCon = m_oAnlage.DataSetProjekt.getTable("TabParaVerbindungen");
      for (int iRow = paraCon.rowCount - 1; iRow >= 0; --iRow)
      {
        uint idParaVerb = paraCon.getItemUInt("id", iRow);

        if (tabBACnetObj.ContainsKey(idParaVerb))
        {
          Datentypen.CSaGProBACnet.ItemTabBACnetObjDependFromPlan itemObj = tabBACnetObj[idParaVerb] as Datentypen.CSaGProBACnet.ItemTabBACnetObjDependFromPlan;
          if (itemObj != null)
          {
            uint idPlan = paraCon.getItemUInt("idPM", iRow);
            HelperAddCpuIDtoTab(itemObj, idPlan, tabPlaene);
          }
        }
      }

      TurboDataTableGP sigCon = m_oAnlage.DataSetProjekt.getTable("TabSigVerbindungen");
      for (int iRow = sigCon.rowCount - 1; iRow >= 0; --iRow)
      {
        uint uiIdSigVerb = sigCon.getItemUInt("id", iRow);
        if (tabBACnetObj.ContainsKey(uiIdSigVerb))
        {
          uint uiIdQuelleFB = sigCon.getItemUInt("idFB_Quelle", iRow);
          if (IdMgr.GetKennerFromID(uiIdQuelleFB) == IDKenner.Admin_Objekt)
          {
            CSaGPItemAdminObjekt oItemAdmin = AdminObj[(int)uiIdQuelleFB];
            switch (oItemAdmin.MyTyp)
            {
              case "RefZeitprogramm":
              case "RefModbusToReg":
              case "RefModbusFromReg":
                break;
              default:
                continue;
            }
          }

          Datentypen.CSaGProBACnet.ItemTabBACnetObjDependFromPlan itemObj = tabBACnetObj[uiIdSigVerb] as Datentypen.CSaGProBACnet.ItemTabBACnetObjDependFromPlan;
          if (itemObj != null)
          {
            uint idPlan = sigCon.getItemUInt("idPM_Quelle", iRow);
            HelperAddCpuIDtoTab(itemObj, idPlan, tabPlaene);
          }
        }

      }

      TurboDataTableGP fbCon = m_oAnlage.DataSetProjekt.getTable("TabFunktionsbausteine");
      for (int iRow = fbCon.rowCount - 1; iRow >= 0; --iRow)
      {
        uint idfb = fbCon.getItemUInt("idFB", iRow);

        if (tabBACnetObj.ContainsKey(idfb))
        {
          Datentypen.CSaGProBACnet.ItemTabBACnetObjDependFromPlan itemObj = tabBACnetObj[idfb] as Datentypen.CSaGProBACnet.ItemTabBACnetObjDependFromPlan;
          if (itemObj != null)
          {
            uint idPlan = fbCon.getItemUInt("idPM", iRow);
            HelperAddCpuIDtoTab(itemObj, idPlan, tabPlaene);
          }
        }

      }

      var tabWmEas = SaHwTabUtils.LinkedEaTable;
      var e = tabWmEas.GetEnumerator();
      while (e.MoveNext())
      {
        XML_EA itemEA = e.Value as XML_EA;
        if (itemEA != null)
        {
          Datentypen.CSaGProBACnet.ItemTabBACnetObjDependFromPlan itemBacObj = tabBACnetObj[itemEA.PIO] as Datentypen.CSaGProBACnet.ItemTabBACnetObjDependFromPlan;
          if (itemBacObj != null)
          {
            itemBacObj.DpsID = itemEA.Parent.CpuID;
          }
        }
      }
    }

    public string DataToString(uint uiID, uint uiNrEA, char cEA)
    {
      IDKenner kenner = IdMgr.GetKennerFromID(uiID);
      if (kenner == IDKenner.FUNKTIONSBAUSTEIN)
      {
        CSaGPItemFunktionsbaustein itemFB = FB[(int)uiID];
        if (itemFB != null)
        {
          if (cEA == 'I')
          {
            XML_Input oItemInput = itemFB.Input((int)uiNrEA);
            if (oItemInput != null)
              return itemFB.Name + " [" + oItemInput.Bezeichnung + "]";
            else
              return itemFB.Name + " [undef]";
          }
          else if (cEA == 'O')
          {
            XML_Output oItemOutput = itemFB.Output((int)uiNrEA);
            if (oItemOutput != null)
              return itemFB.Name + " [" + oItemOutput.Bezeichnung + "]";
            else
              return itemFB.Name + " [undef]";
          }
          else
            return itemFB.Name + " [undef]";
        }
        else
        {
          return "0x" + uiID.ToString("X8") + " [" + uiNrEA.ToString() + "]";
        }
      }
      else if (kenner == IDKenner.Admin_Objekt)
      {
        CSaGPItemAdminObjekt itemObj = AdminObj[(int)uiID];
        if (itemObj != null)
        {
          if (itemObj.BauPlan.StartsWith("RefModbusFromReg"))
            return LangUtils.Translate("PlugInOL.MOD_SRC");
          if (itemObj.BauPlan.StartsWith("RefModbusToReg"))
            return LangUtils.Translate("PlugInOL.MOD_DEST");
          if (itemObj.BauPlan.StartsWith("RefZeitprogramm"))
            return LangUtils.Translate("PlugInOL.ZPGM_REF");
        }
        else
        {
          return "0x" + uiID.ToString("X8") + " [" + uiNrEA.ToString() + "]";
        }
      }
      return LangUtils.Translate("GrafPro.notConnected");
    }

    public ZpgmLinkInfo BuildZpgmLinkInfo(Hashtable tabPlanIdAS)
    {
      ZpgmLinkInfo zlI = new ZpgmLinkInfo();
      zlI.LinkedZpgm = new Hashtable();

      Hashtable planZpgmLink = AdminObj.GetTabAllRefZeitprogrammInPlanTable(tabPlanIdAS);
      IDictionaryEnumerator it = planZpgmLink.GetEnumerator();
      while (it.MoveNext())
      {
        uint uiRefAdmObjZeitpgmLink = (uint)it.Key;

        List<CSaGPItemSchedule> tabLinkedScheduels = Schedule.FindScheduleUsingRef(uiRefAdmObjZeitpgmLink & 0x00FFFFFF, ItemScheduleRef.ParseScheduleRefString);
        if (tabLinkedScheduels.Count > 0)
        {
          if (!zlI.LinkedZpgm.ContainsKey(uiRefAdmObjZeitpgmLink))
            zlI.LinkedZpgm.Add(uiRefAdmObjZeitpgmLink, tabLinkedScheduels);
        }
      }

      return zlI;
    }

    public EnumAllUsedDpObjects GetAllUsedDpObjects(uint uiIdDP, bool bBuildAutoNamen)
    {
      return new EnumAllUsedDpObjects(uiIdDP, this, bBuildAutoNamen);
    }

    public Hashtable GetAllUsedFbObjects(uint uiIdFB, bool bBuildAutoNamen)
    {
      Hashtable tab = new Hashtable();
      Hashtable oVerbindungHashTable = FB.GetAllVerbindungenFromFB((int)uiIdFB);
      if (oVerbindungHashTable.Count > 0)
      {
        IDictionaryEnumerator oIdEnum = oVerbindungHashTable.GetEnumerator();
        while (oIdEnum.MoveNext())
        {
          int iIdDpFb = (int)oIdEnum.Value;

          EnumAllUsedDpObjects item = new EnumAllUsedDpObjects((uint)iIdDpFb, this, true);

          if (!tab.ContainsKey((uint)iIdDpFb))
            tab.Add((uint)iIdDpFb, item);
        }
      }

      return tab;
    }

    public EnumAllFbConnectionInProject GetAllFbConnectionInProject()
    {
      return new EnumAllFbConnectionInProject(this);
    }

    public bool IsNameVerbDpOK(out string strNewName, uint uiIdDP, EnumAllUsedDpObjects oAllUsedDpObjectsBeforeDelete)
    {
      strNewName = "";
      if (uiIdDP != 0)
      {
        EnumAllUsedDpObjects item = new EnumAllUsedDpObjects(uiIdDP, this, true);
        if (item.DP != null)
        {
          string strDpName = item.DP.Object_Name;
          if (item.AUTO_NAMEN != null && item.AUTO_NAMEN.Contains(strDpName))
            return true;
          else if (oAllUsedDpObjectsBeforeDelete.AUTO_NAMEN != null)
          {
            if (oAllUsedDpObjectsBeforeDelete.AUTO_NAMEN.Contains(strDpName))
            {
              // Wert muss vorher "autogenerierten Wert" gehabt haben, nun sieht es nach benutzervergebenen aus
              // das muss abgefangen werden !
              strNewName = SymbTabValue.CreateDpDefaultName(item.DP.Object_Identifier);
              return false;
            }
          }
        }
      }
      return true;
    }

    public bool IsNameVerbFbOK(out Hashtable tabNewName, uint uiIdFB, Hashtable tabAllUsedFbObjectsBeforeDelete)
    {
      uint uiError = 0;
      tabNewName = new Hashtable();
      if (uiIdFB != 0)
      {
        Hashtable oVerbindungHashTable = FB.GetAllVerbindungenFromFB((int)uiIdFB);
        if (oVerbindungHashTable.Count > 0)
        {
          IDictionaryEnumerator oIdEnum = oVerbindungHashTable.GetEnumerator();
          while (oIdEnum.MoveNext())
          {
            int iIdDpFb = (int)oIdEnum.Value;

            EnumAllUsedDpObjects item = new EnumAllUsedDpObjects((uint)iIdDpFb, this, true);
            if (item.DP != null)
            {
              string strDpName = item.DP.Object_Name;
              if (item.AUTO_NAMEN != null && item.AUTO_NAMEN.Contains(strDpName))
              {
                continue;
              }
              else if (tabAllUsedFbObjectsBeforeDelete != null)
              {
                EnumAllUsedDpObjects itemBefore = tabAllUsedFbObjectsBeforeDelete[(uint)iIdDpFb] as EnumAllUsedDpObjects;
                if (itemBefore != null)
                {
                  if (itemBefore.AUTO_NAMEN != null && itemBefore.AUTO_NAMEN.Contains(strDpName))
                  {
                    // Wert muss vorher "autogenerierten Wert" gehabt haben, nun sieht es nach benutzervergebenen aus
                    // das muss abgefangen werden !
                    string strNewDpName = SymbTabValue.CreateDpDefaultName((uint)iIdDpFb);
                    tabNewName.Add((uint)iIdDpFb, strNewDpName);
                    ++uiError;
                  }
                }
              }
            }
          }
        }
      }
      return uiError == 0;
    }

    public int ConvertDataPmModell(string strGrafProVersion)
    {
      int iCountOk = 0;

      // ==============================================================
      //             Korrigiere Position in den Parametern
      // ==============================================================
      List<CSaGPItemParameterConnection> listVerbindungPara = PARA.GetAllParaConnectionInProject(true);
      if (listVerbindungPara != null)
      {
        foreach (CSaGPItemParameterConnection itemPara in listVerbindungPara)
        {
          char[] cTrenner = ";".ToCharArray();
          string[] strHelper = itemPara.BauPlan.Split(cTrenner, 3);
          System.Drawing.PointF pt2 = new PointF(GpConvert.ToFloat(strHelper[1]), GpConvert.ToFloat(strHelper[2]));

          SaBauPlan oBauPlanVerb = new SaBauPlan(itemPara.BauPlanVerb);
          SaLinkStrokeBP oLink = oBauPlanVerb["LinkStroke"] as SaLinkStrokeBP;
          if (oLink != null)
          {
            System.Drawing.PointF pt1 = oLink.Points[0];

            itemPara.BauPlan = strHelper[0] + ";" + (pt1.X.ToString() + ";" + pt2.Y.ToString()).Replace(',', '.');
            ++iCountOk;
          }
        }
      }


      // ==============================================================
      //             Korrigiere Position in den Admin-Objekten
      // ==============================================================

      var tabAdminObj = AdminObj.GetAllAdminObjekteInPlanTable(null, true, false);
      IDictionaryEnumerator oIt = tabAdminObj.GetEnumerator();
      while (oIt.MoveNext())
      {
        CSaGPItemAdminObjekt itemAdmObj = oIt.Value as CSaGPItemAdminObjekt;
        if (itemAdmObj != null)
        {
          uint uiIdAdminObj = (uint)itemAdmObj.ID;
          string strAdminTyp = itemAdmObj.BauPlan;

          // unterscheidung in welche Klasse hineinsortiert werden muss
          string strNewBauPlanStart = "";

          if (strAdminTyp.StartsWith("ZielQvObj"))
            strNewBauPlanStart = "ZielQvObj";
          else if (strAdminTyp.StartsWith("RefModbusFromReg"))
            strNewBauPlanStart = "RefModbusFromReg";
          else if (strAdminTyp.StartsWith("RefZeitprogramm"))
            strNewBauPlanStart = "RefZeitprogramm";
          else
            continue;

          uint uiIdDp = itemAdmObj.IdDP;
          if (uiIdDp == 0)
            continue;

          char[] cTrenner = ";".ToCharArray();
          string[] strHelper = itemAdmObj.BauPlan.Split(cTrenner, 3);
          System.Drawing.PointF pt2 = new PointF(GpConvert.ToFloat(strHelper[1]), GpConvert.ToFloat(strHelper[2]));

          CSaGPItemVerbindung[] oVerbToDp = SIG.GetAllVerbindungenFromDp((int)uiIdDp);
          if (oVerbToDp != null)
          {
            foreach (CSaGPItemVerbindung oSigVerb in oVerbToDp)
            {
              if (oSigVerb == null)
                continue;

              if (itemAdmObj.ID_Quelle == oSigVerb.IdQuellePlan && itemAdmObj.ID == oSigVerb.IdQuelleFB)
              {
                if (!oSigVerb.BauPlan.StartsWith("LinkStroke"))
                  continue;

                SaBauPlan oBauPlanVerb = new SaBauPlan(oSigVerb.BauPlan);

                SaLinkStrokeBP oLink = oBauPlanVerb["LinkStroke"] as SaLinkStrokeBP;
                if (oLink != null)
                {
                  System.Drawing.PointF pt1 = oLink.Points[0];

                  if (strNewBauPlanStart == "RefModbusFromReg")
                    itemAdmObj.BauPlan = strNewBauPlanStart + ";" + (pt1.X.ToString() + ";" + pt2.Y.ToString()).Replace(',', '.');
                  else
                    itemAdmObj.BauPlan = strNewBauPlanStart + ";" + (pt1.X.ToString() + ";" + pt1.Y.ToString()).Replace(',', '.');
                  ++iCountOk;
                }
                break;
              }
            }
          }
        }
      }

      return iCountOk;
    }

    public Hashtable CreateTabAllPlaeneUndKnoten()
    {
      Hashtable tab = new Hashtable();

      Hashtable tabHelperPlaene = PM.CreateTabAllPlaeneUndKnoten();
      IDictionaryEnumerator it = tabHelperPlaene.GetEnumerator();
      while (it.MoveNext())
      {
        uint uiPlanId = (uint)it.Key;
        CSaGProItemFbProzessModell item = (CSaGProItemFbProzessModell)it.Value;
        if (!tab.ContainsKey(uiPlanId))
        {
          string strVollerName = FullPathFromPlanID((int)uiPlanId, tabHelperPlaene);
          tab.Add(uiPlanId, strVollerName);
        }
      }
      return tab;
    }

    public void ResetDpInfo()
    {
      m_tmpDpInfo = null;
    }

    public SaPluginInterface.SpeedUpParameterUebernahme CreateTabSpeedUpParameterUebernahme()
    {
      SaPluginInterface.SpeedUpParameterUebernahme tab = new SaPluginInterface.SpeedUpParameterUebernahme();

      var listAllPara = PARA.GetListAllPara();
      foreach (var itemPara in listAllPara)
      {
        if (!tab.TabPara.ContainsKey(itemPara.ID))
          tab.TabPara.Add(itemPara.ID, itemPara);
      }

      tab.TabItemListenPara = PARA.CreateCRT_ListenparameterItem();

      return tab;
    }

    public string FullPathFromPlanID(int iIdPM)
    {
      return FullPathFromPlanID(iIdPM, null);
    }

    public string FullPathFromPlanID(int iIdPM, Hashtable tabHelper)
    {
      Func.CHECK(m_PM == null, 0x00004E49);
      CSaGProItemFbProzessModell itemPlan = null;
      if (tabHelper != null)
      {
        if (tabHelper.ContainsKey((uint)iIdPM))
          itemPlan = tabHelper[(uint)iIdPM] as CSaGProItemFbProzessModell;
      }
      else
      {
        itemPlan = (CSaGProItemFbProzessModell)m_PM[iIdPM];
      }

      Func.CHECK(itemPlan == null, 0x00004E4A, iIdPM);

      string strName = itemPlan.Name;
      string strVollerName = m_oAnlage.Name + m_oAnlage.Trenner;
      int[] iIdNodePM = itemPlan.ArrayIDs;
      foreach (int iID in iIdNodePM)
      {
        CSaGProItemFbProzessModell itemNode = null;
        if (tabHelper != null)
        {
          if (tabHelper.ContainsKey((uint)iID))
            itemNode = tabHelper[(uint)iID] as CSaGProItemFbProzessModell;
        }
        else
        {
          itemNode = (CSaGProItemFbProzessModell)m_PM[iID];
        }

        if (itemNode != null)
          strVollerName += itemNode.Name + m_oAnlage.Trenner;
      }
      strVollerName += strName;
      return strVollerName;
    }

    public string CommentPlanID(int iIdPM)
    {
      return CommentPlanID(iIdPM, null);
    }
    public string CommentPlanID(int iIdPM, Hashtable tabHelper)
    {
      Func.CHECK(m_PM == null, 0x00004E49);
      CSaGProItemFbProzessModell itemPlan = null;
      if (tabHelper != null)
      {
        if (tabHelper.ContainsKey((uint)iIdPM))
          itemPlan = tabHelper[(uint)iIdPM] as CSaGProItemFbProzessModell;
      }
      else
      {
        itemPlan = (CSaGProItemFbProzessModell)m_PM[iIdPM];
      }

      Func.CHECK(itemPlan == null, 0x00004E4A, iIdPM);

      return itemPlan.Text;
    }

    public Hashtable CreateTabPlanIDtoStationNr()
    {
      return ((IAppFormFunc)GrafProGlobals.AppForm).CreateTabPlanIDtoStationNr(m_oAnlage.Name);
    }

    public Object CreateZpgmTabsFromStation(uint uiStation)
    {
      ScheduleInfo.Data daten = new ScheduleInfo.Data();

      daten.TabZpgm = m_Schedule.GetTabAllScheduleFromStation(uiStation, true);
      daten.TabRefZpgm = m_AdminObj.GetTabAllRefZeitprogrammFromStation(uiStation);

      return daten;
    }
    #endregion

    #region IAnlageFbCfg_Basis methods

    /// <summary>
    /// Zugriff auf Anlage.
    /// </summary>
    public Object Anlage
    {
      get { return m_oAnlage; }
    }

    #region Methoden für Kennlinie bearbeiten
    public uint CreateKennlinieWith(uint uiIdFB, string strNameKl, string strProperties)
    {
      CSaGProKennlinie oKreis = m_Kennlinie;
      if (oKreis != null && uiIdFB != 0)
      {
        CSaGProItemKennlinie newKreis = oKreis.CreateNewKennlinie();
        newKreis.IdSource = uiIdFB;
        newKreis.Name = strNameKl;
        newKreis.Eigenschaften = strProperties;

        oKreis.SetKennlinie(newKreis);
        return newKreis.ID;
      }
      return 0;
    }

    public uint AllKennlinieFromFB_AddToList(List<object> listItemKl, uint uiIdFB, Object oItemFB, List<KeyValuePair<int, int>> listKlRef)
    {
      uint iCount = 0;
      if (uiIdFB > 0 && oItemFB != null && oItemFB is CSaGPItemFunktionsbaustein)
      {
        CSaGPItemFunktionsbaustein FBItem = (CSaGPItemFunktionsbaustein)oItemFB;

        string strModuleName = "";
        string strPlanName = this.FullPathFromPlanID(FBItem.ID_Quelle);

        int iIdx = strPlanName.IndexOf('\\');
        if (iIdx > 0 && iIdx + 2 <= strPlanName.Length)
          strPlanName = strPlanName.Substring(iIdx + 1);
        strPlanName = strPlanName.Replace('\\', '_');

        strModuleName = (0xFFFFFF & FBItem.ID).ToString();

        Dictionary<uint, List<KeyValuePair<uint, string>>> tabNewKlFromFirstEA = new Dictionary<uint, List<KeyValuePair<uint, string>>>();
        foreach (var item in listKlRef)
        {
          int iKlEA = item.Value;
          int iXEA = item.Key;

          if (!tabNewKlFromFirstEA.ContainsKey((uint)iKlEA))
            tabNewKlFromFirstEA.Add((uint)iKlEA, new List<KeyValuePair<uint, string>>());

          List<KeyValuePair<uint, string>> tabForKlEA = tabNewKlFromFirstEA[(uint)iKlEA];
          tabForKlEA.Add(new KeyValuePair<uint, string>((uint)iXEA, FBItem.Input(iXEA).Bezeichnung));
        }
        var enumerator = tabNewKlFromFirstEA.GetEnumerator();
        while (enumerator.MoveNext())
        {
          uint iKlEA = enumerator.Current.Key;
          var listXEAs = enumerator.Current.Value;

          String strOrigKlEaName = FBItem.Input((int)iKlEA).Bezeichnung;

          if (listXEAs.Count > 1)
          {
            //springe z.T. von Vorlage der Kennlinie X-Klassen
            Ixririo_BACnetXmlAtt oBxa = new Ixririo_BACnetXmlAtt("<KENNLINIE />");
            oBxa.SetBACnetProp(iKlEA.ToString(), "X");
            strOrigKlEaName = "";
            foreach (var itemXEA in listXEAs)
              strOrigKlEaName += itemXEA.Key.ToString() + " ";
            oBxa.SetBACnetProp(strOrigKlEaName, "Y");
            var data = new Datentypen.CSaGProKennlinie.DataKennlinieCompare
            {
              IdFB = (uint)FBItem.ID,
              Name = FBItem.Input((int)iKlEA).Bezeichnung + "_" + strPlanName + "_" + FBItem.Text + "_" + strModuleName,
              Properties = oBxa
            };
            listItemKl.Add(data);
            ++iCount;
          }

          foreach (var itemXEA in listXEAs)
          {
            Ixririo_BACnetXmlAtt oBxa = new Ixririo_BACnetXmlAtt("<KENNLINIE />");
            oBxa.SetBACnetProp(iKlEA.ToString(), "X");
            oBxa.SetBACnetProp(itemXEA.Key.ToString(), "Y");

            var data = new Datentypen.CSaGProKennlinie.DataKennlinieCompare
            {
              IdFB = (uint)FBItem.ID,
              Name = itemXEA.Value + "_" + strPlanName + "_" + FBItem.Text + "_" + strModuleName,
              Properties = oBxa
            };
            listItemKl.Add(data);
            ++iCount;
          }
        }
      }

      return iCount;
    }

    /// <summary>
    /// Extrahiere Kennlinien-Eigenschaften 
    /// </summary>
    /// <param name="list">Liste der erzeugten Kennlinien</param>
    /// <param name="uiIdFB">Id des Funktionsbausteins</param>
    /// <param name="oItemFB">Item des Funktionsbausteins</param>
    /// <param name="tabListKL">Index des FB-Eingangs mit den zugehörigen Kennlinien-Definitionen</param>
    /// <returns>Anzahl der erzeugten Kennlinien</returns>
    public uint AllKennlinieFromFB_AddToListEx(List<object> list, uint uiIdFB, Object oItemFB, Dictionary<int, List<string>> tabListKL)
    {
      uint iCount = 0;
      if (uiIdFB > 0 && oItemFB != null && oItemFB is CSaGPItemFunktionsbaustein)
      {
        CSaGPItemFunktionsbaustein FBItem = (CSaGPItemFunktionsbaustein)oItemFB;

        string strModuleName = "";
        string strPlanName = this.FullPathFromPlanID(FBItem.ID_Quelle);

        int iIdx = strPlanName.IndexOf('\\');
        if (iIdx > 0 && iIdx + 2 <= strPlanName.Length)
          strPlanName = strPlanName.Substring(iIdx + 1);
        strPlanName = strPlanName.Replace('\\', '_');

        strModuleName = (0xFFFFFF & FBItem.ID).ToString();

        foreach (var item in tabListKL)
        {
          int iKlEA = item.Key;
          List<string> listKlDef = item.Value;

          //Bezeichung der Eingangs aka. Legendenname
          String strOrigKlEaName = FBItem.Input((int)iKlEA).Bezeichnung;

          int iNrKennliniePair = 1;
          foreach (string strKlItem in listKlDef)
          {
            try
            {
              String[] strNewKlDef = strKlItem.Split(';');

              if (strNewKlDef.Length >= 3)
              {
                Ixririo_BACnetXmlAtt oBxa = new Ixririo_BACnetXmlAtt("<KENNLINIE_EX />");
                oBxa.SetBACnetProp(iKlEA.ToString(), "I");

                uint uiRtvSumPoints = GpConvert.ToUInt(strNewKlDef[0]);//Kennlinie muss mindestens aus zwei Punkten bestehen
                if (uiRtvSumPoints < 2)
                  throw new Exception("Kennlinie muss mindestens aus zwei Punkten bestehen");
                oBxa.SetBACnetProp(uiRtvSumPoints.ToString(), "N");

                string strXC;
                int iXC;
                if (!ExtractFromKlDef(out strXC, out iXC, strNewKlDef[1]))
                  throw new Exception("Kennlinie muss ein X-Achse haben");

                oBxa.SetBACnetProp(iXC.ToString(), "X");
                oBxa.SetBACnetProp(string.IsNullOrEmpty(strXC) ? iNrKennliniePair + "X" : strXC, "XN");


                string strYC;
                int iYC;
                if (!ExtractFromKlDef(out strYC, out iYC, strNewKlDef[2]))
                  throw new Exception("Kennlinie muss ein Y-Achse haben");

                oBxa.SetBACnetProp(iYC.ToString(), "Y");
                oBxa.SetBACnetProp(string.IsNullOrEmpty(strYC) ? iNrKennliniePair + "Y" : strYC, "YN");
                var data = new Datentypen.CSaGProKennlinie.DataKennlinieCompare
                {
                  IdFB = (uint)FBItem.ID,
                  Name = oBxa.GetBACnetProp("YN") + "_" + strOrigKlEaName + "_" + strPlanName + "_" + FBItem.Text + "_" + strModuleName,
                  Properties = oBxa
                };
                list.Add(data);
                ++iCount;


                if (strNewKlDef.Length > 3)
                {
                  Ixririo_BACnetXmlAtt oBxaX = new Ixririo_BACnetXmlAtt(oBxa.BuildPropertyString());
                  for (int iEaIdx = 3; iEaIdx < strNewKlDef.Length; iEaIdx++)
                  {
                    if (ExtractFromKlDef(out strYC, out iYC, strNewKlDef[iEaIdx]))
                    {
                      Ixririo_BACnetXmlAtt oBxaY = new Ixririo_BACnetXmlAtt(oBxa.BuildPropertyString());

                      oBxaY.SetBACnetProp(iYC.ToString(), "Y");
                      oBxaY.SetBACnetProp(string.IsNullOrEmpty(strYC) ? iNrKennliniePair + "Y" : strYC, "YN");

                      data = new Datentypen.CSaGProKennlinie.DataKennlinieCompare
                      {
                        IdFB = (uint)FBItem.ID,
                        Name = oBxaY.GetBACnetProp("YN") + "_" + strOrigKlEaName + "_" + strPlanName + "_" + FBItem.Text + "_" + strModuleName,
                        Properties = oBxaY
                      };
                      list.Add(data);
                      ++iCount;

                      // nur die Yn müssen geändert werden
                      {
                        string strTag = "Y" + (iEaIdx - 2).ToString();
                        oBxaX.SetBACnetProp(iYC.ToString(), strTag);

                        oBxaX.SetBACnetProp(string.IsNullOrEmpty(strYC) ? iNrKennliniePair + strTag : strYC, "YN" + (iEaIdx - 2).ToString());
                      }
                    }
                  }
                  data = new Datentypen.CSaGProKennlinie.DataKennlinieCompare
                  {
                    IdFB = (uint)FBItem.ID,
                    Name = oBxaX.GetBACnetProp("XN") + "_" + strOrigKlEaName + "_" + strPlanName + "_" + FBItem.Text + "_" + strModuleName,
                    Properties = oBxaX
                  };
                  list.Add(data);
                  ++iCount;
                }
              }
            }
            catch (Exception ex)
            {
              System.Windows.Forms.MessageBox.Show("ERROR AllKennlinieFromFB_AddToListEx: " + ex.Message);
            }
            ++iNrKennliniePair;
          }
        }
      }
      return iCount;
    }

    #endregion

    public IDpInfo CreateDpInfo()
    {
      return this.CreateDpInfo(true);
    }
    public IDpInfo CreateDpInfo(Boolean bForceCreate)
    {
      if ((m_tmpDpInfo == null || this.m_oAnlage.Modified || this.m_oAnlage.IsChanged) || bForceCreate)
      {
        ((IAppFormFunc)GrafProGlobals.AppForm).WriteStatusMessage(LangUtils.Translate("GrafPro.Meldung.VorgangVorbereiten") + " ...");

        m_tmpDpInfo = new DpInfo(this);

        ((IAppFormFunc)GrafProGlobals.AppForm).WriteStatusMessage("");
      }

      return m_tmpDpInfo;
    }

    public ItemDpSelectorList GetListSelectorAllFb()
    {
      ItemDpSelectorList list = new ItemDpSelectorList();

      string strImageFile = "16_bausteinFB.bmp";
      list.AddImage(strImageFile, ImageLib.GetInstanceImage(strImageFile));


      List<CSaGPItemFunktionsbaustein> itemFBList = FB.GetAllFb();
      foreach (var item in itemFBList)
        list.AddItem((uint)item.ID, item.Name, item.Kommentar, item.Eigenschaften, strImageFile, null);

      return list;
    }

    /// <param name="listUseKenner">Typ: List&lt;IDKenner&gt;.</param>
    public ItemDpSelectorList GetListSelectorAllSig(Object listUseKenner = null)
    {
      ItemDpSelectorList list = new ItemDpSelectorList();



      Dictionary<IDKenner, Object> dicIncludeOnlyKenner = null;
      if (listUseKenner != null && listUseKenner is List<IDKenner>)
      {
        dicIncludeOnlyKenner = new Dictionary<IDKenner, object>();
        foreach (var item in (List<IDKenner>)listUseKenner)
        {
          if (!dicIncludeOnlyKenner.ContainsKey(item))
            dicIncludeOnlyKenner.Add(item, null);
        }
      }



      List<CSaGPItemDatenpunkt> listScheduleRef = new List<CSaGPItemDatenpunkt>();

      var itemDpList = SIG.GetListAllSig();
      foreach (var item in itemDpList)
      {
        if (dicIncludeOnlyKenner != null)
        {
          IDKenner kennerId = IdMgr.GetKennerFromID(item.Id);
          if (!dicIncludeOnlyKenner.ContainsKey(kennerId))
            continue;
        }

        if (IdMgr.GetKennerFromID(item.Id) == IDKenner.RefBinaryT)
        {
          listScheduleRef.Add(item);
          continue;
        }
        string strImageFile = IdMgr.GetImageStringFromID(item.Id);
        list.AddImage(strImageFile, ImageLib.GetInstanceImage(strImageFile));

        list.AddItem(item.Id, item.Name, item.Kommentar, item.Eigenschaften, strImageFile, null);
      }


      if (listScheduleRef.Count > 0)
      {
        Dictionary<uint, CSaGPItemSchedule> tabScheduleRefByUnit = new Dictionary<uint, CSaGPItemSchedule>();
        List<CSaGPItemSchedule> zpgms = Schedule.GetListAllSchedule();
        foreach (var zpgm in zpgms)
        {
          string x = zpgm.ListOfObjectPropertyReferences;
          var refHT = ItemScheduleRef.ParseScheduleRefString(zpgm.ListOfObjectPropertyReferences);
          var listRef = new List<ItemScheduleRef>();
          var it = refHT.GetEnumerator();
          while (it.MoveNext())
          {
            ItemScheduleRef itemRef = it.Value as ItemScheduleRef;
            if (itemRef != null)
            {
              uint refKey = itemRef.IdReference | (uint)IDKenner.RefBinaryT << 24;
              if (!tabScheduleRefByUnit.ContainsKey(refKey))
                tabScheduleRefByUnit.Add(refKey, zpgm);
            }
          }
        }

        foreach (var item in listScheduleRef)
        {
          string strImageFile = IdMgr.GetImageStringFromID(item.Id);
          list.AddImage(strImageFile, ImageLib.GetInstanceImage(strImageFile));
          string strComment = LangUtils.Translate("GrafPro.ScheduleRef.Unused");
          if (tabScheduleRefByUnit.ContainsKey(item.Id))
          {
            strComment = tabScheduleRefByUnit[item.Id].Object_Description;
            if (string.IsNullOrWhiteSpace(strComment))
              strComment = tabScheduleRefByUnit[item.Id].Object_Name;
          }
          strComment = LangUtils.Translate("GrafPro.ScheduleRef.CommentPattern", strComment, (string.IsNullOrWhiteSpace(item.Kommentar) ? "---" : item.Kommentar));
          list.AddItem(item.Id, item.Name, strComment, item.Eigenschaften, strImageFile, null);
        }
      }
      return list;
    }

    /// <param name="listUseKenner">Typ: List&lt;IDKenner&gt;.</param>
    public ItemDpSelectorList GetListSelectorAllPara(Object listUseKenner = null)
    {
      ItemDpSelectorList list = new ItemDpSelectorList();

      Dictionary<IDKenner, Object> dicIncludeOnlyKenner = null;
      if (listUseKenner != null && listUseKenner is List<IDKenner>)
      {
        dicIncludeOnlyKenner = new Dictionary<IDKenner, object>();
        foreach (var item in (List<IDKenner>)listUseKenner)
        {
          if (!dicIncludeOnlyKenner.ContainsKey(item))
            dicIncludeOnlyKenner.Add(item, null);
        }
      }

      List<CSaGPItemParameter> itemParaList = PARA.GetListAllPara();
      foreach (var item in itemParaList)
      {
        if (dicIncludeOnlyKenner != null)
        {
          IDKenner kennerId = IdMgr.GetKennerFromID(item.Id);
          if (!dicIncludeOnlyKenner.ContainsKey(kennerId))
            continue;
        }

        string strImageFile = IdMgr.GetImageStringFromID(item.Id);
        list.AddImage(strImageFile, ImageLib.GetInstanceImage(strImageFile));

        string strComment = item.Kommentar;

        list.AddItem(item.Id, item.Name, strComment, item.Eigenschaften, strImageFile, null);
      }

      return list;
    }

    public ItemDpSelectorList GetListSelectorAllSchedule()
    {
      ItemDpSelectorList list = new ItemDpSelectorList();

      List<CSaGPItemSchedule> scheduleList = Schedule.GetListAllSchedule();
      foreach (var item in scheduleList)
      {
        string strImageFile = IdMgr.GetImageStringFromID(item.ID);
        list.AddImage(strImageFile, ImageLib.GetInstanceImage(strImageFile));

        string strComment = item.Kommentar;
        list.AddItem(item.ID, item.Name, strComment, item.Eigenschaften, strImageFile, null);
      }

      return list;
    }


    public ItemDpSelectorList GetListSelectorAllCalendar()
    {
      ItemDpSelectorList list = new ItemDpSelectorList();

      List<CSaGPItemCalendar> calendarList = Calendar.GetListAllCalendar();
      foreach (var item in calendarList)
      {
        string strImageFile = IdMgr.GetImageStringFromID(item.ID);
        list.AddImage(strImageFile, ImageLib.GetInstanceImage(strImageFile));

        string strComment = item.Kommentar;
        list.AddItem(item.ID, item.Name, strComment, item.Eigenschaften, strImageFile, null);
      }

      return list;
    }

    public ItemDpSelectorList GetListSelectorAllKennlinien()
    {
      ItemDpSelectorList list = new ItemDpSelectorList();

      List<CSaGProItemKennlinie> itemKlList = Kennlinie.GetListAllKennlinien();
      foreach (var item in itemKlList)
      {
        string strImageFile = IdMgr.GetImageStringFromID(item.ID);
        list.AddImage(strImageFile, ImageLib.GetInstanceImage(strImageFile));

        string strComment = item.Kommentar;
        list.AddItem(item.ID, item.Name, strComment, item.Eigenschaften, strImageFile, null);
      }

      return list;
    }

    public ItemDpSelectorList GetListSelectorAllComment()
    {

      ItemDpSelectorList list = new ItemDpSelectorList();



      var itemCommentList = INFO.GetListAllComment();
      foreach (var item in itemCommentList)
      {
        list.AddItem((uint)item.ID, item.Name, item.Comment, null, null, null);
      }
      return list;
    }

    public ItemDpSelectorList ConvertDpIDsToNameInListSelector(Hashtable tabQVIdsDP)
    {
      ItemDpSelectorList list = new ItemDpSelectorList();
      if (tabQVIdsDP != null)
        list = ConvertListDpInListSelector(SIG.ConvertDpIDsToName(tabQVIdsDP));

      return list;
    }

    public ItemDpSelectorList ConvertListDpInListSelector(Object listConv)
    {
      ItemDpSelectorList list = new ItemDpSelectorList();
      if (listConv != null)
      {
        if (listConv is List<ItemPropFb>)
        {
          String str = "16_bausteinFB.bmp";
          list.AddImage(str, ImageLib.GetInstanceImage(str));
          foreach (var item in (List<ItemPropFb>)listConv)
          {
            string strModifierId = LangUtils.TranslateCond(item.Name);

            string comment = "";

            if ((item is ItemPropFbEx) && ((ItemPropFbEx)item).Kommentar.Trim().Length > 0)
              comment = LangUtils.Translate(((ItemPropFbEx)item).Kommentar);


            list.AddItem(item.ID, strModifierId, comment, "", str, null);
          }
        }
        else if (listConv is List<ItemPropDpEx>)
        {
          foreach (var item in (List<ItemPropDpEx>)listConv)
          {
            string str = IdMgr.GetImageStringFromID(item.ID);
            list.AddImage(str, ImageLib.GetInstanceImage(str));

            string strComment = SaTextExt.GetFromJsonStringEx(item.Text, "DefaultKommentar", "", LangUtils.LanguageWithoutUpdate);

            list.AddItem(item.ID, item.Name, strComment, "", str, null);
          }
        }
      }
      return list;
    }


    public void SyncExternalReferences()
    {
      Stopwatch oStopwatch = new Stopwatch();

      oStopwatch.Start();
      string strTime;
      var listSig = SIG.GetListAllSig();
      foreach (var itemDp in listSig)
      {
        SaProperty pExternalRef = ExternReferenceFunc.GetExternalReferenceData(itemDp.Eigenschaften);
        if (pExternalRef != null)
        {
          bool bIsConnectedToExterne = false;
          CSaGPItemVerbindung[] es = itemDp.EnumVerbindungen();
          if (es != null && es.Length >= 2)
          {
            // von außen auf den SIG
            if (es[1] != null && (es[1].IdQuelleFB & 0xFF000000) == ((long)IDKenner.Admin_Objekt << 24))
            {
              CSaGPItemAdminObjekt itemAdmin = AdminObj.GetItem((long)es[1].IdQuelleFB);
              if (itemAdmin != null && itemAdmin.BauPlan.StartsWith("QuelleExternObj"))
              { // Extern-Namen werden beim export nicht mit gespeichert/benutzt
                bIsConnectedToExterne = true;
              }
            }
            if (!bIsConnectedToExterne)
            {
              // vom SIG zum ext.-Obj.
              for (int i = 1; i < es.Length; ++i)
              {
                if (es[i] != null && (es[i].IdZielFB & 0xFF000000) == ((long)IDKenner.Admin_Objekt << 24))
                {
                  CSaGPItemAdminObjekt itemAdmin = AdminObj.GetItem((long)es[i].IdZielFB);
                  if (itemAdmin != null && itemAdmin.BauPlan.StartsWith("ZielExternObj"))
                  { // Extern-Namen werden beim export nicht mit gespeichert/benutzt
                    bIsConnectedToExterne = true;
                    break;
                  }
                }
              }
            }
          }

          if (!bIsConnectedToExterne)
          {
            itemDp.Eigenschaften = ExternReferenceFunc.SetExternalReferenceData(null, itemDp.Eigenschaften);
          }
        }
      }
      strTime = oStopwatch.GetSplitTimeInMilliseconds().ToString("f3");
    }
    #endregion


    #region properties

    [Browsable(false)]
    public object O_PM
    {
      get
      {
        return PM;
      }
    }

    /// <summary>
    /// Model für das Prozessmodell
    /// </summary>
    public CSaGProFbProzessModell PM
    {
      get
      {
        return m_PM;
      }
    }

    [Browsable(false)]
    public object O_FB
    {
      get
      {
        return FB;
      }
    }

    /// <summary>
    /// Model für FB-Verknüpfungen
    /// </summary>
    public CSaGProFunktionsbausteine FB
    {
      get
      {
        return m_FBs;
      }
    }

    [Browsable(false)]
    public object O_SIG
    {
      get
      {
        return SIG;
      }
    }

    /// <summary>
    /// Model für Datenpunkte
    /// </summary>
    public CSaGProDatenpunkte SIG
    {
      get
      {
        return m_DPte;
      }
    }

    [Browsable(false)]
    public object O_PARA
    {
      get
      {
        return PARA;
      }
    }

    public CSaGProParameter PARA
    {
      get
      {
        return m_Para;
      }
    }

    [Browsable(false)]
    public object O_AdminObj
    {
      get
      {
        return AdminObj;
      }
    }

    public CSaGProAdminObjekte AdminObj
    {
      get
      {
        return m_AdminObj;
      }
    }

    [Browsable(false)]
    public object O_Schedule
    {
      get
      {
        return Schedule;
      }
    }

    /// <summary>
    /// Model für Zeitprogramme
    /// </summary>
    public CSaGProSchedule Schedule
    {
      get
      {
        return m_Schedule;
      }
    }

    [Browsable(false)]
    public object O_Kennlinie
    {
      get
      {
        return Kennlinie;
      }
    }

    /// <summary>
    /// Model für Kennlinien
    /// </summary>
    public CSaGProKennlinie Kennlinie
    {
      get
      {
        return m_Kennlinie;
      }
    }

    [Browsable(false)]
    public object O_Calendar
    {
      get
      {
        return Calendar;
      }
    }

    /// <summary>
    /// Model für Kalender
    /// </summary>
    public CSaGProCalendar Calendar
    {
      get
      {
        return m_Calendar;
      }
    }

    [Browsable(false)]
    public CSaGProInfoObjekte INFO
    {
      get { return m_oAnlage.INFO; }
    }

    [Browsable(false)]
    public CSaGProBACnet BACnet
    {
      get { return m_oAnlage.BACnet; }
    }

    #endregion properties

    protected class ItemPriorityFB
    {
      public int Priority = -1;
      public CSaGPItemFunktionsbaustein FB = null;

      public ItemPriorityFB(int iPriority, CSaGPItemFunktionsbaustein oFB)
      {
        this.Priority = iPriority;
        this.FB = oFB;
      }
    }

    protected class ItemPriorityFBSortByPriority : IComparer<ItemPriorityFB>
    {
      int IComparer<ItemPriorityFB>.Compare(ItemPriorityFB x, ItemPriorityFB y)
      {
        if (x.Priority < y.Priority)
          return -1;
        else if (x.Priority > y.Priority)
          return 1;
        return 0;
      }
    }


    public class EnumAllUsedDpObjects
    {
      protected void Init(uint uiIdDP, AnlageFbCfg anlFB, bool bBuildAutoName)
      {
        if (uiIdDP != 0)
        {
          m_oDP = anlFB.DP(uiIdDP) as IBACnet_Object;
          if (m_oDP == null)
            return;

          if (m_oDP is CSaGPItemDatenpunkt)
          {
            m_tabIDs = new Hashtable();

            CSaGPItemVerbindung[] itemDpVerb = (m_oDP as CSaGPItemDatenpunkt).EnumVerbindungen();
            m_lSigVerb = new List<CSaGPItemVerbindung>();
            foreach (CSaGPItemVerbindung itemVerb in itemDpVerb)
            {
              if (itemVerb != null)
                m_lSigVerb.Add(itemVerb);
            }

            // Tabelle in Tabelle "verbrannt" und einzelne DPs rausgesucht
            foreach (CSaGPItemVerbindung itemVerb in m_lSigVerb)
            {
              uint uiId;
              string strFbPin;

              uiId = (uint)itemVerb.IdQuelleFB;
              strFbPin = "O" + itemVerb.IdQuelleEA.ToString("D3");
              if (!m_tabIDs.ContainsKey(uiId))
                m_tabIDs.Add(uiId, new ItemBausteinHT());
              ItemBausteinHT itemFbHT1 = (ItemBausteinHT)m_tabIDs[uiId];
              if (!itemFbHT1.PinNr.ContainsKey(strFbPin))
                itemFbHT1.PinNr.Add(strFbPin, null);



              uiId = (uint)itemVerb.IdZielFB;
              strFbPin = "I" + itemVerb.IdZielEA.ToString("D3");
              if (!m_tabIDs.ContainsKey(uiId))
                m_tabIDs.Add(uiId, new ItemBausteinHT());
              ItemBausteinHT itemFbHT2 = (ItemBausteinHT)m_tabIDs[uiId];
              if (!itemFbHT2.PinNr.ContainsKey(strFbPin))
                itemFbHT2.PinNr.Add(strFbPin, null);
            }
          }
          else if (m_oDP is CSaGPItemParameter)
          {
            m_tabIDs = new Hashtable();
            m_lParaVerb = (m_oDP as CSaGPItemParameter).EnumConnection();

            foreach (CSaGPItemParameterConnection itemVerb in m_lParaVerb)
            {
              if (itemVerb != null)
              {
                uint uiId = itemVerb.IdFB;
                if (uiId != 0)
                {
                  string strFbPin = "I" + itemVerb.EA.ToString("D3");

                  // Verwendung in FB
                  if (!m_tabIDs.ContainsKey(uiId))
                    m_tabIDs.Add(uiId, new ItemBausteinHT());
                  ItemBausteinHT itemFbHT = (ItemBausteinHT)m_tabIDs[uiId];
                  if (!itemFbHT.PinNr.ContainsKey(strFbPin))
                    itemFbHT.PinNr.Add(strFbPin, null);
                }
              }
            }
          }

          if (m_tabIDs != null)
          {
            uint numberOfAETables = anlFB.AdminObj.CompleteTab(m_tabIDs);
            uint itCount = anlFB.FB.CompleteTab(m_tabIDs);
          }
        }

        if (bBuildAutoName)
          m_lAutoNamen = anlFB.BuildListAutoNamen(this);
      }

      protected IBACnet_Object m_oDP = null;
      protected List<CSaGPItemVerbindung> m_lSigVerb = null;
      protected List<CSaGPItemParameterConnection> m_lParaVerb = null;
      protected Hashtable m_tabIDs = null;
      protected List<string> m_lAutoNamen = null;

      public EnumAllUsedDpObjects(uint uiIdDP, AnlageFbCfg anlFB)
      {
        Init(uiIdDP, anlFB, false);
      }

      public EnumAllUsedDpObjects(uint uiIdDP, AnlageFbCfg anlFB, bool bBuildAutoName)
      {
        Init(uiIdDP, anlFB, bBuildAutoName);
      }

      public IBACnet_Object DP
      {
        get
        {
          return m_oDP;
        }
      }

      public List<CSaGPItemVerbindung> VERB_SIG
      {
        get
        {
          return m_lSigVerb;
        }
      }

      public List<CSaGPItemParameterConnection> VERB_PARA
      {
        get
        {
          return m_lParaVerb;
        }
      }

      public Hashtable TAB
      {
        get
        {
          return m_tabIDs;
        }
      }

      public List<string> AUTO_NAMEN
      {
        get
        {
          return m_lAutoNamen;
        }
      }
    }

    public class GroupPasteCopyFails
    {
      private int m_iIdPlan;
      private Anlage m_oCurrAnlage = null;
      private DataInPlan m_dataInPlan = null;

      public List<ItemPasteCopyFails> AdminObj = new List<ItemPasteCopyFails>();
      public List<ItemPasteCopyFails> InfoObj = new List<ItemPasteCopyFails>();
      public List<ItemPasteCopyFails> VerbObj = new List<ItemPasteCopyFails>();

      public GroupPasteCopyFails(
          Anlage oCurrAnlage
        , DataInPlan dataInPlan
        , int iIdPlan)
      {
        m_oCurrAnlage = oCurrAnlage;
        m_dataInPlan = dataInPlan;
        m_iIdPlan = iIdPlan;
      }

      public int Count
      {
        get { return AdminObj.Count + InfoObj.Count + VerbObj.Count; }
      }

      public StringBuilder BuildPasteFailInfo(out string strHeader)
      {
        StringBuilder strHeader2 = new StringBuilder();
        strHeader2.AppendLine(LangUtils.Translate("GrafPro.InfoQuelleHeaderLine", m_dataInPlan.ToString()));
        strHeader2.AppendLine(LangUtils.Translate("GrafPro.InfoZielHeaderLine", m_oCurrAnlage.FbCfg.FullPathFromPlanID(m_iIdPlan)));
        strHeader2.AppendLine();
        strHeader = strHeader2.ToString();

        StringBuilder strContent = new StringBuilder();
        // alle Kommentarobjekte (Text) die nicht einfügbar waren
        //
        if (this.InfoObj.Count > 0)
        {
          strContent.AppendLine(LangUtils.Translate("GrafPro.InfoInfoHeaderLine"));

          foreach (ItemPasteCopyFails item in this.InfoObj)
          {
            CSaGPItemInfoObjekt oItemInfo = item.Obj as CSaGPItemInfoObjekt;
            if (oItemInfo != null)
            {
              string strInfoText = LangUtils.Translate("GrafPro.InfoInfoObjekt",
                                        oItemInfo.Name);
              strContent.AppendLine("   " + strInfoText);
            }
          }
          strContent.AppendLine();
        }

        // alle Verbindungen die nicht einfuegbar waren
        //
        if (this.VerbObj.Count > 0)
        {
          strContent.AppendLine(LangUtils.Translate("GrafPro.InfoVerbindungHeaderLine"));

          foreach (ItemPasteCopyFails item in this.VerbObj)
          {

            List<ItemPasteCopyFails> verbList = item.Obj as List<ItemPasteCopyFails>;
            foreach (var itemVerb in verbList)
            {
              CSaGPItemVerbindung oSigVerb = itemVerb.Obj as CSaGPItemVerbindung;
              if (oSigVerb != null)
              {
                string strConnectedDpName = "connected with undefined type";
                ItemDP itemDpCopy = m_dataInPlan.tabDP[(uint)oSigVerb.ID] as ItemDP;
                if (itemDpCopy != null)
                {
                  if (itemDpCopy.Item is CSaGPItemDatenpunkt)
                    strConnectedDpName = itemDpCopy.Item.Object_Name;
                  else if (itemDpCopy.Item is CSaGPItemParameter)
                    strConnectedDpName = "connected with parameter";
                }


                string strFbName0;
                string strFbName;
                string strPinName;

                CSaGPItemFunktionsbaustein itemFb = m_oCurrAnlage.FbCfg.FB[(int)itemVerb.IdFB];
                if (itemFb != null)
                {
                  XML_Input itemInput = itemFb.Input((int)itemVerb.IdEA);
                  strPinName = itemInput != null ? itemInput.Bezeichnung : itemVerb.IdEA.ToString();
                  strFbName = itemFb.Name;
                  strFbName0 = LangUtils.Translate("GrafPro.InfoVerbindung", strFbName, strPinName, strConnectedDpName);
                }
                else if (m_oCurrAnlage.FbCfg.AdminObj[(int)itemVerb.IdFB] != null)
                {
                  strFbName0 = LangUtils.Translate("GrafPro.InfoVerbindungModbus", strConnectedDpName);
                }
                else
                {
                  strPinName = itemVerb.IdEA.ToString();
                  strFbName = "0x" + itemVerb.IdFB.ToString("X8");
                  strFbName0 = LangUtils.Translate("GrafPro.InfoVerbindung", strFbName, strPinName, strConnectedDpName);
                }

                strContent.AppendLine("   " + strFbName0);
              }
            }
          }
          strContent.AppendLine();
        }

        return strContent;
      }

      public int IdPlan
      {
        get { return m_iIdPlan; }
      }
    }

    public class ItemPasteCopyFails
    {
      public enum Tag
      {
        ObjektQuelleInExternenProjekt = 1,
        ObjektNichtVorhanden,
      };

      private Tag m_tag;
      private int m_iIdPlan;
      private Object m_Obj;

      public uint IdFB = 0;
      public uint IdEA = 0;

      public ItemPasteCopyFails(int iIdPlan, Tag tag, Object obj)
      {
        m_iIdPlan = iIdPlan;
        m_tag = tag;
        m_Obj = obj;
      }

      public int IdPlan
      {
        get { return m_iIdPlan; }
      }

      public Object Obj
      {
        get { return m_Obj; }
      }

      public String Text()
      {
        return "";
      }
    }

    public class EnumAllFbConnectionInProject
    {
      protected void Init(AnlageFbCfg anlFB)
      {
        if (anlFB != null)
        {

          //--- SIG-Verbindungen zu den EAs
          //
          List<CSaGPItemVerbindung> tabVerb = anlFB.SIG.GetAllVerbindungenInProject();
          foreach (CSaGPItemVerbindung itemSigVerb in tabVerb)
          {
            uint uiIdFbOut = (uint)itemSigVerb.IdQuelleFB;
            uint uiIdFbIn = (uint)itemSigVerb.IdZielFB;

            if (!m_tabConnectionsFB.ContainsKey(uiIdFbOut))
              m_tabConnectionsFB.Add(uiIdFbOut, new Dictionary<String, uint>());

            Dictionary<String, uint> tabPinNrToSigId = m_tabConnectionsFB[uiIdFbOut];

            string strPinName = "O" + itemSigVerb.IdQuelleEA.ToString();
            if (!tabPinNrToSigId.ContainsKey(strPinName))
              tabPinNrToSigId.Add(strPinName, (uint)itemSigVerb.ID);

            // -------------------------------------

            if (!m_tabConnectionsFB.ContainsKey(uiIdFbIn))
              m_tabConnectionsFB.Add(uiIdFbIn, new Dictionary<String, uint>());

            tabPinNrToSigId = m_tabConnectionsFB[uiIdFbIn];
            strPinName = "I" + itemSigVerb.IdZielEA.ToString();
            if (!tabPinNrToSigId.ContainsKey(strPinName))
              tabPinNrToSigId.Add(strPinName, (uint)itemSigVerb.ID);
          }

          //--- PARA-Verbindungen zu den EAs
          //
          List<CSaGPItemParameterConnection> tabParaVerb = anlFB.PARA.GetAllParaConnectionInProject(false);
          foreach (CSaGPItemParameterConnection itemParaVerb in tabParaVerb)
          {
            uint uiIdFbIn = itemParaVerb.IdFB;

            if (!m_tabConnectionsFB.ContainsKey(uiIdFbIn))
              m_tabConnectionsFB.Add(uiIdFbIn, new Dictionary<String, uint>());

            var tabPinNrToParaId = m_tabConnectionsFB[uiIdFbIn];

            string strPinName = "I" + itemParaVerb.EA.ToString();
            if (!tabPinNrToParaId.ContainsKey(strPinName))
              tabPinNrToParaId.Add(strPinName, itemParaVerb.ID);
          }

        }

      }

      protected Dictionary<uint, Dictionary<String, uint>> m_tabConnectionsFB = new Dictionary<uint, Dictionary<String, uint>>();

      public EnumAllFbConnectionInProject(AnlageFbCfg anlFB)
      {
        Init(anlFB);
      }

      public Dictionary<uint, Dictionary<String, uint>> TabFBs
      {
        get
        {
          return m_tabConnectionsFB;
        }
      }


      public Dictionary<String, uint> GetAllVerbindungenFromFB(uint uiIdFB)
      {
        if (m_tabConnectionsFB.ContainsKey(uiIdFB))
          return m_tabConnectionsFB[uiIdFB];
        return null;
      }
    }

  }
}
