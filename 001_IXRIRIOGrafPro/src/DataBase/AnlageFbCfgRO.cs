/*
 * Gathers the configuration collections of one plant (process model, function blocks, I/O data
 * points, parameters, admin objects, schedules, calendars and characteristic curves) behind a
 * single read-side object. LoadFromDB builds each of these collections from the plant's project
 * data set, and most other members read through those fields, so it has to run first; until then
 * the collection properties return null and lookups through them fail. Name and ID lookups fan out
 * over the I/O, parameter, schedule and calendar collections. The copy methods assemble DataInPlan
 * and DataInAnlagenEbene snapshots for the clipboard, recursing through the process-model tree.
 * Many interface members only pass code 20900 to Func.CHECK and return a neutral value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using SA_GProManageDpLib;

using IXRIRIO.GrafPro.Datentypen;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.CopyDaten;
using IXRIRIO.GrafPro.DbUtils;

using IXRIRIO.E33_Utils.Exception;

namespace IXRIRIO.GrafPro.DataBase
{
    /// <summary>
    /// Diese Klasse bündelt alle Daten der Projektierung (Funktionsbausteine, Admin-Objekte,...) zur Verwendung im Datenkopf.
    /// </summary>
    [Serializable]
    public class AnlageFbCfgRO : SaPluginInterface.IAnlageFbCfg, SA_GProManageDpLib.Interface.IAnlageFbCfg_Basis
    {
        /// <summary>
        /// Owning plant, and the source of the project data set, FbCfg, name, separator, image
        /// path, ProjektInfo and the INFO and BACnet collections that are read directly through it.
        /// </summary>
        private AnlageRO m_oAnlage = null;
        /// <summary>
        /// The collection fields below stay null until LoadFromDB assigns them. IsHierarchieIdValid
        /// checks this one for null, and CommentPlanID and FullPathFromPlanID guard it with code
        /// 20041.
        /// </summary>
        private CSaGProFbProzessModell m_PM = null;
        private CSaGProFunktionsbausteine m_FBs = null;
        private CSaGProDatenpunkte m_DPte = null;
        private CSaGProParameter m_Para = null;

        /// <summary>
        /// Admin objects and characteristic curves are built from the plant's FbCfg rather than
        /// from the plant itself; see LoadFromDB.
        /// </summary>
        private CSaGProAdminObjekte m_AdminObj = null;
        private CSaGProSchedule m_Schedule = null;
        private CSaGProCalendar m_Calendar = null;
        private CSaGProKennlinie m_Kennlinie = null;

        public delegate void OnUpdateDataSet(TurboDataSetGP dsFbCfg);
        public event OnUpdateDataSet doUpdateDataSet;


        //-----------------------------------------------------------
        public AnlageFbCfgRO(AnlageRO oAnlage)
        {
            // Only stores the plant and builds no collection, so LoadFromDB must be called before
            // any lookup, selector list or copy.
            m_oAnlage = oAnlage;
        }

        //-----------------------------------------------------------
        public virtual bool LoadFromDB()
        {
            // Builds the collections one after another from the same DataSetProjekt. If a
            // constructor throws, the fields assigned before it keep their new objects and the
            // later ones keep their previous values, so the object can be left partly loaded.
            try
            {
                // Process model, I/O points and parameters receive the plant itself. Function
                // blocks, parameters, schedules, calendars and curves also receive
                // Daten.FBCfgObjekte.
                m_PM = new CSaGProFbProzessModell(m_oAnlage, m_oAnlage.DataSetProjekt);
                m_FBs = new CSaGProFunktionsbausteine(m_oAnlage, m_oAnlage.DataSetProjekt, Daten.FBCfgObjekte);
                m_DPte = new CSaGProDatenpunkte(m_oAnlage, m_oAnlage.DataSetProjekt);
                m_Para = new CSaGProParameter(m_oAnlage, m_oAnlage.DataSetProjekt, Daten.FBCfgObjekte);
                
                m_AdminObj = new CSaGProAdminObjekte(m_oAnlage.FbCfg, m_oAnlage.DataSetProjekt);
                m_Schedule = new CSaGProSchedule(m_oAnlage, m_oAnlage.DataSetProjekt, Daten.FBCfgObjekte);
                m_Calendar = new CSaGProCalendar(m_oAnlage, m_oAnlage.DataSetProjekt, Daten.FBCfgObjekte);
                m_Kennlinie = new CSaGProKennlinie(m_oAnlage.FbCfg, m_oAnlage.DataSetProjekt, Daten.FBCfgObjekte);
            }
            catch (Exception e)
            {
                // Any failure is converted to a GPException, written to the error log together
                // with the current method, and rethrown. The method therefore returns true on
                // success and never returns false.
                IXRIRIO.E33_Utils.Exception.GPException anlE = IXRIRIO.E33_Utils.Exception.GPException.CastException(e);
                E33_Utils.EventLog.SaEventLog.Do.WriteToErrLog(System.Reflection.MethodBase.GetCurrentMethod(), anlE);
                throw anlE;
            }
            return true;
        }

  
        //<On><FindUniqueName>
        /// <summary>
        /// Sucht den Namen <para>strSearchUniqueName</para> in den verschiedenen Daten. 
        /// Liefert die erste gefundene ID zurück. Sucht erst in I/O, anschließend in Parameter uns im Regler
        /// ID von I/O ( ID der Art "10" )
        /// ID von Parameter ( ID der Art "22" )
        /// ID von Zeitprogramm ( ID der Art "20" )
        /// </summary>
        /// <param name="strSearchUniqueName">Zu suchender Name</param>
        /// <returns></returns>
        public uint FindUniqueName(string strSearchUniqueName)
        {
            // Every search below is queried with this upper-case form. A null argument throws
            // NullReferenceException here.
            strSearchUniqueName = strSearchUniqueName.ToUpper();

            // Results are appended to the list that SIG returns, in the order I/O, parameters,
            // schedules, calendars. Only the first element is returned, so an I/O hit wins over a
            // parameter of the same name, a parameter over a schedule, and so on.
            List<uint> searchResult = this.SIG.FindName(strSearchUniqueName); // im I/O suchen
            List<uint> tempResult;

            tempResult = this.PARA.FindName(strSearchUniqueName);     // in Parameter suchen
            if (tempResult.Count > 0) searchResult.AddRange(tempResult);

            tempResult = this.Schedule.FindName(strSearchUniqueName);     // in Zeitprogramme suchen
            if (tempResult.Count > 0) searchResult.AddRange(tempResult);

            tempResult = this.Calendar.FindName(strSearchUniqueName);     // in Kalender suchen
            if (tempResult.Count > 0) searchResult.AddRange(tempResult);

            // The parameter library is searched only when all four top-level searches came back
            // empty.
            if (searchResult.Count <= 0)
            {
                // wenn auf der höchste Ebene nichts gefunden würde, dann auch in der Bibliothek wg. Scriptlib-Aufrufe
                tempResult = this.PARA.FindNameInLPara(strSearchUniqueName);     // in der Parameterbibliothek suchen
                if (tempResult.Count > 0) searchResult.AddRange(tempResult);
            }

            // Zero is the not-found value, and DP(string) relies on it to return null.
            uint retValue = (searchResult.Count > 0) ? searchResult[0] : 0;

            return retValue;
        }
        //</On><FindUniqueName>


        //<On><FindNameStartsWith>
        /// <summary>
        /// Sucht zu einem Suchwort die Namen in den verschiedenen Daten aus, wo der strSearchName am Anfang des Namens steht.
        /// </summary>
        /// <param name="strSearchName">zu suchender Name am Anfang eines anderen Namens</param>
        /// <returns>Liste mit gefundenen Namen</returns>
        public List<String> FindNameStartsWith(string strSearchName)
        {
            // Upper-cased as in FindUniqueName. Unlike that method, the library is not searched
            // and every match is returned, with I/O names first.
            strSearchName = strSearchName.ToUpper();

            List<String> searchResult = this.SIG.FindNameStartsWith(strSearchName);     // im Ein- Ausgangsliste suchen
            List<String> tempResult = this.PARA.FindNameStartsWith(strSearchName);      // in Parameter suchen
            
            if (tempResult.Count > 0) searchResult.AddRange(tempResult);
            tempResult = this.Schedule.FindNameStartsWith(strSearchName);               // in Zeitprogramme suchen
            if (tempResult.Count > 0) searchResult.AddRange(tempResult);
            tempResult = this.Calendar.FindNameStartsWith(strSearchName);               // in Kalender suchen
            if (tempResult.Count > 0) searchResult.AddRange(tempResult);
            
            // The lists are concatenated without checking, so a name found in several collections
            // appears once per collection.
            return searchResult;
        }
        //</On><FindNameStartsWith>


        public CopyDaten.DataInPlan CopyPlanDataToSaClipboard(int iIdPlan)
        {
            // Snapshot of one plan: its info objects, admin objects, function blocks, their
            // parameter and I/O connections, and one placeholder per referenced data point.
            CopyDaten.DataInPlan ret = null;

            // The elapsed time is traced only when collecting succeeds, because the catch block
            // rethrows before the trace.
            E33_Utils.Timer.Stopwatch t = new E33_Utils.Timer.Stopwatch();
            try
            {
                ret = new CopyDaten.DataInPlan(this, CopyDaten.DataInPlan.enumTypCopy.CopyItems, m_oAnlage.Name, (uint)iIdPlan, m_oAnlage.ImagePfad);

                // Informationsobjekte in den Plan:
                CSaGPItemInfoObjekt[] arrTemp = m_oAnlage.INFO.GetAllInfoObjekteInPlan(iIdPlan);
                ret.listInfoObj = new List<CSaGPItemInfoObjekt>();
                // Each Get call may return null. The list is then left empty rather than null, so
                // consumers can iterate over it without checks.
                if (arrTemp != null)
                {
                    ret.listInfoObj.AddRange(arrTemp);
                }
                // Each list is also indexed into a Hashtable by ConvertListToHashtable.
                ret.tabInfoObj = DataInPlan.ConvertListToHashtable(ret.listInfoObj);
                // Admin-Objekte in den Plan:
                CSaGPItemAdminObjekt[] arrTempAdmin = AdminObj.GetAllAdminObjekteInPlan(iIdPlan);
                ret.listAdmin = new List<CSaGPItemAdminObjekt>();
                if (arrTempAdmin != null)
                {
                    ret.listAdmin.AddRange(arrTempAdmin);
                }
                ret.tabAdmin = DataInPlan.ConvertListToHashtable(ret.listAdmin);

                // Funktionsbausteine in den Plan:
                CSaGPItemFunktionsbaustein[] arrTempFb = FB.GetAllFBsInPlan(iIdPlan);
                ret.listFB = new List<CSaGPItemFunktionsbaustein>();
                if (arrTempFb != null)
                {
                    ret.listFB.AddRange(arrTempFb);
                }
                ret.tabFB = DataInPlan.ConvertListToHashtable(ret.listFB);

                // Parameter-Datenpunkte in den Plan:
                ret.listConnectionPARA = PARA.GetAllParaConnectionInPlan((uint)iIdPlan, false);

                // I/O-Datenpunkte in den Plan:
                ret.tabConnectionSIG = new Hashtable();
                // I/O connections are grouped by ID: each key holds a list of all connections
                // carrying that ID. For example, connections with IDs 5, 7 and 5 give key 5 with
                // two entries and key 7 with one.
                CSaGPItemVerbindung[] arrTempPA = SIG.GetAllVerbindungenInPlan(iIdPlan);
                if (arrTempPA != null)
                {
                	foreach (CSaGPItemVerbindung item in arrTempPA)
                    {
                        if (!ret.tabConnectionSIG.ContainsKey((uint)item.ID))
                            ret.tabConnectionSIG.Add((uint)item.ID, new List<CSaGPItemVerbindung>());
                        List<CSaGPItemVerbindung> list = (List<CSaGPItemVerbindung>)ret.tabConnectionSIG[(uint)item.ID];
                        list.Add(item);
                    }
                }
                // Platzhalter aller Verbindungen einmal zusammenstellen:
                ret.tabDP = new Hashtable();
                // bei PARA bleiben sie vollständig
                foreach (CSaGPItemParameterConnection PAitem in ret.listConnectionPARA)
                {
                    // Hashtable.Add throws ArgumentException on a duplicate key, so every insert
                    // into tabDP is guarded by ContainsKey; the same data point can occur in
                    // several connections.
                    if (!ret.tabDP.ContainsKey(PAitem.ID)) 
                        ret.tabDP.Add(PAitem.ID, new ItemDP());
                }
                // bei PA nur für die Teilnehmer, die aus dem Plan rauskopiert werden sollen
                IDictionaryEnumerator enumerator = ret.tabConnectionSIG.GetEnumerator();
                // I/O placeholders come from the distinct keys of tabConnectionSIG, one per
                // connection ID found in this plan.
                while (enumerator.MoveNext())
                {
                    uint id = (uint)enumerator.Key;
                    if (!ret.tabDP.ContainsKey(id))
                        ret.tabDP.Add(id, new ItemDP());
                }
                // Admin-Platzhalter für ANALOGIN und BINARYNIPUTS bereit stellen:
                foreach (CSaGPItemAdminObjekt item in ret.listAdmin)
                {
                    // An admin object adds a placeholder only when its IdDP is greater than zero.
                    if ((item.IdDP > 0) && (!ret.tabDP.ContainsKey(item.IdDP)))
                        ret.tabDP.Add(item.IdDP, new ItemDP());
                }
                // Information in den Verbindungen
                SIG.CompleteCopyData(ret);
                // Both completion steps run only after every list and placeholder table has been
                // built, because they receive the whole snapshot; the SIG step runs before the
                // PARA step.
                PARA.CompleteCopyData(ret);
            }
            catch (Exception e)
            {
                // On failure the partial snapshot is dropped and the exception is rethrown as a
                // GPException, so callers never get a half-filled DataInPlan.
                ret = null;
                GPException anlE = E33_Utils.Exception.GPException.CastException(e);
                throw anlE;
            }
            // The split time is formatted with three decimals.
            string strTime = t.GetSplitTimeInMilliseconds().ToString("f3");
            E33_Utils.Trace.GProTraceTcpIp.Debug.Send("CopyPlanDataToSaClipboard: Daten sammeln <" + strTime + " ms>");

            return ret;
        }


        //<On><CopyAnlagenEbeneDataToSaClipboard()>
        public CopyDaten.DataInAnlagenEbene CopyAnlagenEbeneDataToSaClipboard(int iIdKnoten)
        {
            // Copies a hierarchy node. Child list nodes recurse into this method and child plans
            // go through CopyPlanDataToSaClipboard, so the result mirrors the subtree below
            // iIdKnoten.
            CopyDaten.DataInAnlagenEbene ret = null;
            E33_Utils.Timer.Stopwatch t = new E33_Utils.Timer.Stopwatch();
            try
            {
                // Untere Knoten(ebene) ermitteln und als Kopiervorlage bereitstellen:

                List<CSaGProItemFbProzessModell> listSub = PM.ListSubItemFromIdKnoten(iIdKnoten, CSaGProFbProzessModell.enumTyp.ListKnot);

                // A null or empty child list means the node has no sub-levels, and the else branch
                // then returns a bare DataInAnlagenEbene for the node itself.
                if ((listSub != null) && (listSub.Count > 0))
                {
                    ret = new DataInAnlagenEbene(this, m_oAnlage.Name, (uint)iIdKnoten, m_oAnlage.ImagePfad);
                    ret.listData = new List<DataInItem>();

                    // Children of any type other than ListKnot or ListPlan are skipped. The
                    // recursion goes as deep as the subtree, and an exception at any level is
                    // wrapped and propagates up through every level.
                    foreach (CSaGProItemFbProzessModell item in listSub)
                    {   // Regeltechnischen Plan oder ggf. Hierarchiebaum unterhalb der Station ?
                        if (item.TypeKnoten == TypeKnotenProzessModell.ListKnot)
                        {
                            // Each nested result gets the plant's ProjektInfo before it is added
                            // to listData.
                            DataInAnlagenEbene tempItem = CopyAnlagenEbeneDataToSaClipboard(item.ID);
                            if (tempItem != null)
                                ((DataInItem)tempItem).ProjektInfo = m_oAnlage.ProjektInfo;
                            ret.listData.Add(tempItem);
                            // Raises one progress notification per copied child, with int.MaxValue
                            // and the translated copy text.
                            E33_Utils.GrafPro.Globals.GrafProMessenger.RaiseSyncNotify(this, new E33_Utils.GrafPro.SaPlugInEventArgs(E33_Utils.GrafPro.EventHint.LoadFromDatabaseRunning, int.MaxValue, E33_Utils.GrafPro.LangUtils.Translate("PlugInPM.TxtAnlagenEbeneKopieren")));
                        }
                        else if (item.TypeKnoten == TypeKnotenProzessModell.ListPlan)
                        {
                            DataInPlan tempItem = CopyPlanDataToSaClipboard(item.ID);
                            if (tempItem != null)
                                ((DataInItem)tempItem).ProjektInfo = m_oAnlage.ProjektInfo;
                            ret.listData.Add(tempItem);
                            E33_Utils.GrafPro.Globals.GrafProMessenger.RaiseSyncNotify(this, new E33_Utils.GrafPro.SaPlugInEventArgs(E33_Utils.GrafPro.EventHint.LoadFromDatabaseRunning, int.MaxValue, E33_Utils.GrafPro.LangUtils.Translate("PlugInPM.TxtAnlagenEbeneKopieren")));
                        }
                    }
                }
                else
                {   // ansonsten Station direkt verwenden
                    ret = new DataInAnlagenEbene(this, m_oAnlage.Name, (uint)iIdKnoten, m_oAnlage.ImagePfad);

                    if (ret != null)
                        ((DataInItem)ret).ProjektInfo = m_oAnlage.ProjektInfo;
                    // A node without children still raises one progress notification.
                    E33_Utils.GrafPro.Globals.GrafProMessenger.RaiseSyncNotify(this, new E33_Utils.GrafPro.SaPlugInEventArgs(E33_Utils.GrafPro.EventHint.LoadFromDatabaseRunning, int.MaxValue, E33_Utils.GrafPro.LangUtils.Translate("PlugInPM.TxtAnlagenEbeneKopieren")));
                }
            }
            catch (Exception e)
            {
                // As in the plan copy, the result is discarded and the exception rethrown as a
                // GPException.
                ret = null;
                GPException anlE = E33_Utils.Exception.GPException.CastException(e);
                throw anlE;
            }
            string strTime = t.GetSplitTimeInMilliseconds().ToString("f3");
            E33_Utils.Trace.GProTraceTcpIp.Debug.Send("CopyAnlagenEbeneDataToSaClipboard: Knoten - Daten sammeln <" + strTime + " ms>");
            return ret;
        }
        //</On><CopyAnlagenEbeneDataToSaClipboard()>
        

        public CopyDaten.DataInPlan CopyPlanDataToSaClipboard(List<int> list)
        {
            CopyDaten.DataInPlan ret = null;
            return ret;
        }


        /// <summary>
        /// True only when the model is loaded and its indexer returns an item for the ID.
        /// </summary>
        public bool IsHierarchieIdValid(int iId)
        {
            if (PM != null)
            {
                CSaGProItemFbProzessModell item = this.PM[(int)iId];
                return (item != null);
            }
            else
                return false;
        }


        //<On><DP()>  über den Dstenpunktnamen
        /// <summary>
        /// Spezifischen Datenpunkt holen (uns Namen suchen)
        /// </summary>
        /// <param name="strSearchName">String mit Namen des Datenpunktes</param>
        /// <returns></returns>
        public object DP(string strSearchName)
        {
            // Resolves the name with FindUniqueName's collection order and library fallback, then
            // delegates to DP(uint).
            uint iID = this.FindUniqueName(strSearchName);

            if (iID != 0)
                return this.DP(iID);
            else
                return null;
        }
        //</On><DP()>


        //<On><DP()>
        /// <summary>
        /// Spezifischen Datenpunkt holen (uns ID suchen)
        /// </summary>
        /// <param name="uiID">D des Datenpunktes</param>
        /// <returns></returns>
        public object DP(uint uiID)
        {
            // The kind that IdMgr derives from the ID selects the collection to read. Any kind not
            // listed here yields null.
            IDKenner knd = IdMgr.GetKennerFromID(uiID);

            switch (knd)
            {
                case IDKenner.Datenpunkt:
                case IDKenner.RefBinaryT:
                case IDKenner.DPA_ANALOG:
                case IDKenner.DPA_BINAER:
                case IDKenner.DPE_PHYSIKALISCH:
                case IDKenner.DPE_NUMMERISCH:
                case IDKenner.DatenpunktMultiState:
                case IDKenner.DPE_INFO:
                case IDKenner.DPE_ZAEHLER:
                        // The data-point collection is indexed by int, and the parameter, schedule
                        // and calendar collections by uint.
                        return m_DPte[(int)uiID];

                case IDKenner.ParameterAnalog:
                case IDKenner.ParameterBinaer:
                case IDKenner.ParameterDigital:
                case IDKenner.ParameterMultiState:
                case IDKenner.ParameterMultiStateList:
                case IDKenner.ParameterDigiList:
                case IDKenner.ParameterAnaList:
                case IDKenner.ParameterBinList:
                        return m_Para[uiID];

                case IDKenner.Schedule:
                        return m_Schedule[uiID];

                case IDKenner.Calendar:
                        return m_Calendar[uiID];
            }

            return null;
        }
        //</On><DP()>


        /// <summary>
        /// Rückgabe eines Planhierarchiedebug-Kommentars über die Hierarchie-ID (aktuell temporär für die Visualisierung)
        /// </summary>
        /// <param name="iIdPM"></param>
        /// <returns></returns>
        public string CommentPlanID(int iIdPM)
        {
            // Func.CHECK receives code 20041 when the model is not loaded, and code 20042 with the
            // ID when the model has no item for it.
            E33_Utils.Exception.Func.CHECK(m_PM == null, 20041);

            CSaGProItemFbProzessModell item = m_PM[(int)iIdPM];

            E33_Utils.Exception.Func.CHECK(item == null, 20042, iIdPM);

            // Returns the item's Text, not its Name.
            return item.Text;
        }


        /// <summary>
        /// Rückgabe des Komplettpfads eines Plans (ausgehend vom Anlagenamen aufgeteilt auf die Stationshierarchie) über die Hierarchie-ID
        /// </summary>
        /// <param name="iIdPM">Hierarchie-ID</param>
        /// <returns></returns>
        public string FullPathFromPlanID(int iIdPM)   // =anlEvtTemp.STO
        {
            // Same guards as CommentPlanID.
            E33_Utils.Exception.Func.CHECK(m_PM == null, 20041);

            CSaGProItemFbProzessModell item = m_PM[(int)iIdPM];

            E33_Utils.Exception.Func.CHECK(item == null, 20042, iIdPM);

            // Ab jetzt geht es so. Ich muss den vollständigen Pfad bestimmen
            string strObjectName = m_oAnlage.Name + m_oAnlage.Trenner;
            // The path is the plant name, then the name of each ID in ArrayIDs in array order,
            // then the plan's own name, joined by the plant's separator. With separator '/', plant
            // 'A', ArrayIDs naming 'S1' and 'S2', and plan 'P', the result is 'A/S1/S2/P'.
            int[] arrIDs = item.ArrayIDs;

            // Station rückwärts (Parent <-) durchsuchen
            foreach (int Id in arrIDs)
            {
                CSaGProItemFbProzessModell tempItem = m_PM[(int)Id];

                // IDs the model cannot resolve are skipped, so they add neither a segment nor an
                // extra separator.
                if (tempItem != null)
                    strObjectName += tempItem.Name + m_oAnlage.Trenner;
            }

            item = m_PM[(int)iIdPM];
            strObjectName += item.Name;

            return strObjectName;
        }


        public Hashtable CreateTabPlanIDtoStationNr()
        {
            // Passes a true condition and code 20900 to Func.CHECK. The null return is reached
            // only if CHECK returns.
            E33_Utils.Exception.Func.CHECK(true, 20900, "AnlageFbCfgRO::CreateTabPlanIDtoStationNr(): Function not supported");  // not supported
            return null;
        }

        public object CreateZpgmTabsFromStation(uint uiStation)
        {
            E33_Utils.Exception.Func.CHECK(true, 20900, "AnlageFbCfgRO::CreateZpgmTabsFromStation(): Function not supported");  // not supported
            return null;
        }
        //<On><O_Anlage> object
        public object Anlage
        {
            get { return (object)m_oAnlage; }
        }
        //</On><O_Anlage> object


        //<On><AllKennlinieFromFB_AddToList()> object
        public uint AllKennlinieFromFB_AddToList(List<object> list, uint uiIdFB, object oItemFB, List<KeyValuePair<int, int>> listKlRef)
        {
            // Same pattern with the method's own name, followed by a return of 0. The other
            // curve-related members below follow it as well.
            E33_Utils.Exception.Func.CHECK(true, 20900, "AnlageFbCfgRO::AllKennlinieFromFB_AddToList(): Function not supported");  // not supported
            return (uint)0;
        }
        //</On><AllKennlinieFromFB_AddToList()> object


        //<On><CreateAllKennlinieFromFB()> object
        public uint CreateAllKennlinieFromFB(uint uiIdFB, object oItemFB, List<KeyValuePair<int, int>> listKlRef)
        {
            E33_Utils.Exception.Func.CHECK(true, 20900, "AnlageFbCfgRO::CreateAllKennlinieFromFB(): Function not supported");  // not supported
            return (uint)0;
        }
        //</On><CreateAllKennlinieFromFB()> object


        //<On><CreateKennlinieWith()> object
        public uint CreateKennlinieWith(uint uiIdFB, string strNameKl, string Properties)
        {
            E33_Utils.Exception.Func.CHECK(true, 20900, "AnlageFbCfgRO::CreateKennlinieWith(): Function not supported");  // not supported
            return (uint)0;
        }
        //</On><CreateKennlinieWith()> object


        //<On><AllKennlinieFromFB_AddToListEx()> object
        public uint AllKennlinieFromFB_AddToListEx(List<object> list, uint uiIdFB, object oItemFB, Dictionary<int, List<string>> tabListKL)
        {
            E33_Utils.Exception.Func.CHECK(true, 20900, "AnlageFbCfgRO::AllKennlinieFromFB_AddToListEx(): Function not supported");  // not supported
            return (uint)0;
        }
        //</On><AllKennlinieFromFB_AddToListEx()> object


        //<On><CreateAllKennlinieFromFBEx()> object
        public uint CreateAllKennlinieFromFBEx(uint uiIdFB, object oItemFB, Dictionary<int, List<string>> tabListKL)
        {
            E33_Utils.Exception.Func.CHECK(true, 20900, "AnlageFbCfgRO::CreateAllKennlinieFromFBEx(): Function not supported");  // not supported
            return (uint)0;
        }
        //</On><CreateAllKennlinieFromFBEx()> object


        //<On><CreateDpInfo()> object
        public SaPluginInterface.IDpInfo CreateDpInfo()
        {
            E33_Utils.Exception.Func.CHECK(true, 20900, "AnlageFbCfgRO::CreateDpInfo(): Function not supported");  // not supported
            return null;
        }
        //</On><CreateDpInfo()> object


        //<On><O_SIG> object
        public object O_SIG
        {
            // Passes code 20900 to Func.CHECK like the unsupported methods, even though SIG is
            // available as a typed property.
            get { E33_Utils.Exception.Func.CHECK(true, 20900, "AnlageFbCfgRO::O_SIG(): Property not supported"); // not supported
            return null;} 
        }
        //</On><O_SIG> object


        //<On><O_AdminObj> object
        public object O_AdminObj
        {
            // Returns the admin collection, which is null before LoadFromDB.
            get { return AdminObj; }
        }
        //</On><O_AdminObj> object

        //<On><DataToString()> object
        public string DataToString(uint uiID, uint uiNrEA, char cEA)
        {
            E33_Utils.Exception.Func.CHECK(true, 20900, "AnlageFbCfgRO::DataToString(): Function not supported");  // not supported
            return "";
        }
        //</On><DataToString()> object


        //<On><GetListSelectorAllFb()>
        /// <summary>
        /// Liste mit Auswahloptionen  aller FBs in der Anlage  =FILTER_FB
        /// </summary>
        /// <returns></returns>
        public ItemDpSelectorList GetListSelectorAllFb()
        {
            // Every function block shares one image, which is registered once before the loop.
            ItemDpSelectorList listSelector = new ItemDpSelectorList();

            string strImage = "16_bausteinFB.bmp";

            listSelector.AddImage(strImage, ImageLib.GetInstanceImage(strImage));

            // The ID is cast to uint for the selector.
            List<CSaGPItemFunktionsbaustein> items = FB.GetAllFb();

            foreach (CSaGPItemFunktionsbaustein item in items)
            {
                listSelector.AddItem((uint)item.ID, item.Name, item.Kommentar, item.Eigenschaften, strImage);
            }
            return listSelector;
        }
        //</On><GetListSelectorAllFb()>

        public ItemDpSelectorList GetListSelectorAllSig(object listUseKenner = null)
        {
            ItemDpSelectorList listSelector = new ItemDpSelectorList();

            Dictionary<IDKenner, object> dicTmp = null;
            // listUseKenner is typed object. A filter is applied only when it is a List<IDKenner>;
            // null or any other value leaves all data points in. The dictionary serves as a set of
            // allowed kinds and drops duplicates from the input.
            if (listUseKenner != null && listUseKenner is List<IDKenner>)
            {
                dicTmp = new Dictionary<IDKenner, object>();
                foreach (IDKenner knd in ((List<IDKenner>)listUseKenner))
                {
                    if (!dicTmp.ContainsKey(knd))
                        dicTmp.Add(knd, null);
                }
            }

            List<CSaGPItemDatenpunkt> items = this.SIG.GetListAllSig();

            foreach (CSaGPItemDatenpunkt item in items)
            {
                // An empty filter list gives an empty dictionary, so no item passes and the
                // selector comes back empty.
                if (dicTmp != null)
                {
                    IDKenner knd = IdMgr.GetKennerFromID(item.Id);
                    if (!dicTmp.ContainsKey(knd)) continue;
                }

                // The image name is derived from the ID by IdMgr and registered with the selector
                // before the item that refers to it is added.
                String imageFileName = IdMgr.GetImageStringFromID(item.Id);

                listSelector.AddImage(imageFileName, ImageLib.GetInstanceImage(imageFileName));

                String myKom = item.Kommentar;

                listSelector.AddItem(item.Id, item.Name, myKom, item.Eigenschaften, imageFileName);
            }
            return listSelector;
        }

        public ItemDpSelectorList GetListSelectorAllPara(object listUseKenner = null)
        {
            ItemDpSelectorList listSelector = new ItemDpSelectorList();

            Dictionary<IDKenner, object> dicTmp = null;
            // Same filtering as in GetListSelectorAllSig, applied to parameters.
            if (listUseKenner != null && listUseKenner is List<IDKenner>)
            {
                dicTmp = new Dictionary<IDKenner, object>();
                foreach (IDKenner knd in ((List<IDKenner>)listUseKenner))
                {
                    if (!dicTmp.ContainsKey(knd))
                        dicTmp.Add(knd, null);
                }
            }

            List<CSaGPItemParameter> items = this.PARA.GetListAllPara();

            foreach (CSaGPItemParameter item in items)
            {
                if (dicTmp != null)
                {
                    IDKenner knd = IdMgr.GetKennerFromID(item.Id);
                    if (!dicTmp.ContainsKey(knd)) continue;
                }

                String imageFileName = IdMgr.GetImageStringFromID(item.Id);

                listSelector.AddImage(imageFileName, ImageLib.GetInstanceImage(imageFileName));

                String myKom = item.Kommentar;

                listSelector.AddItem(item.Id, item.Name, myKom, item.Eigenschaften, imageFileName);
            }
            return listSelector;
        }

        public ItemDpSelectorList GetListSelectorAllSchedule()
        {
            ItemDpSelectorList listSelector = new ItemDpSelectorList();

            // Schedules and calendars are listed in full, without a kind filter.
            List<CSaGPItemSchedule> items = this.Schedule.GetListAllSchedule();

            foreach (CSaGPItemSchedule item in items)
            {
                String imageFileName = IdMgr.GetImageStringFromID(item.ID);

                listSelector.AddImage(imageFileName, ImageLib.GetInstanceImage(imageFileName));

                String myKom = item.Kommentar;

                listSelector.AddItem(item.ID, item.Name, myKom, item.Eigenschaften, imageFileName);
            }
            return listSelector;
        }

        public ItemDpSelectorList GetListSelectorAllCalendar()
        {
            ItemDpSelectorList listSelector = new ItemDpSelectorList();

            List<CSaGPItemCalendar> items = this.Calendar.GetListAllCalendar();

            foreach (CSaGPItemCalendar item in items)
            {
                String imageFileName = IdMgr.GetImageStringFromID(item.ID);

                listSelector.AddImage(imageFileName, ImageLib.GetInstanceImage(imageFileName));

                String myKom = item.Kommentar;

                listSelector.AddItem(item.ID, item.Name, myKom, item.Eigenschaften, imageFileName);
            }
            return listSelector;
        }

        public ItemDpSelectorList GetListSelectorAllKennlinien()
        {
            ItemDpSelectorList listSelector = new ItemDpSelectorList();

            List<CSaGProItemKennlinie> items = this.Kennlinie.GetListAllKennlinien();

            foreach (CSaGProItemKennlinie item in items)
            {
                String imageFileName = IdMgr.GetImageStringFromID(item.ID);

                listSelector.AddImage(imageFileName, ImageLib.GetInstanceImage(imageFileName));

                // Characteristic curves are added to the selector with a null comment.
                String myKom = null;

                listSelector.AddItem(item.ID, item.Name, myKom, item.Eigenschaften, imageFileName);
            }
            return listSelector;
        }

        public ItemDpSelectorList GetListSelectorAllComment()
        {
            ItemDpSelectorList listSelector = new ItemDpSelectorList();

            List<CSaGPItemInfoObjekt> items = this.INFO.GetListAllComment();

            foreach (CSaGPItemInfoObjekt item in items)
            {
                // Comment entries are added without properties or an image.
                listSelector.AddItem((uint)item.ID, item.Name, item.Comment, null, null);
            }
            return listSelector;
        }

        /// <summary>
        /// PM, FB, SIG, PARA, AdminObj, Schedule, Kennlinie and Calendar return the fields set by
        /// LoadFromDB. O_FB and O_Kennlinie expose two of them as object.
        /// </summary>
        public IXRIRIO.GrafPro.Bibliothek.CSaGProFbProzessModell PM { get { return m_PM; } }

        public object O_FB { get { return this.FB; } }

        /// <summary>
        /// Liefert die Funktionsbausteine in der gegebenen Projektierung.
        /// </summary>
        public IXRIRIO.GrafPro.Bibliothek.CSaGProFunktionsbausteine FB
        {
            get { return m_FBs; }
        }
        public IXRIRIO.GrafPro.Datentypen.CSaGProDatenpunkte SIG
        {
            get { return m_DPte; }
        }
        public IXRIRIO.GrafPro.Datentypen.CSaGProParameter PARA
        {
            get { return m_Para; }
        }
        public IXRIRIO.GrafPro.Bibliothek.CSaGProAdminObjekte AdminObj
        {
            get { return m_AdminObj; }
        }

        public IXRIRIO.GrafPro.Datentypen.CSaGProSchedule Schedule
        {
            get { return m_Schedule; }
        }

        public object O_Kennlinie { get { return this.Kennlinie; } }

        public IXRIRIO.GrafPro.Datentypen.CSaGProKennlinie Kennlinie
        {
            get { return m_Kennlinie; }
        }


        public IXRIRIO.GrafPro.Datentypen.CSaGProCalendar Calendar
        {
            get { return m_Calendar; }
        }
        /// <summary>
        /// INFO and BACnet are read from the plant on each access rather than loaded here, so they
        /// do not depend on LoadFromDB.
        /// </summary>
        public IXRIRIO.GrafPro.Bibliothek.CSaGProInfoObjekte INFO
        {
            get { return m_oAnlage.INFO; }
        }
        public IXRIRIO.GrafPro.Datentypen.CSaGProBACnet BACnet
        {
            get { return m_oAnlage.BACnet; }
        }
      
        
    }
}
