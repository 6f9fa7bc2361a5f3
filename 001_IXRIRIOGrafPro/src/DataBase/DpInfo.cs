/*
 * Builds an index over one plant configuration, keyed by 32-bit ident, and answers lookups and
 * consistency checks from it. The index wraps function blocks, Modbus, extern and time-program
 * reference objects, schedules, calendars, signals and parameters. The constructor works in three
 * steps: it pulls raw lists from the AnlageFbCfg, analyses them into m_tabInfo and two separate
 * signal and parameter tables, and then merges those two tables into m_tabInfo. Most query methods
 * type-test an entry with "as" and follow DpData.Source to the feeding object to find its station
 * and plan. The maps for visibility masks, user roles and scroll steps are built on first request
 * and kept until a caller asks for a reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using SaPluginInterface;

using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.Datentypen;
using IXRIRIO.GrafPro.Consistence;
using IXRIRIO.GrafPro.WmBibliothek;

//--------------------------------------------------------------------------------
using IXRIRIO.GrafPro.Bibliothek.ManageMultiDisplayFormatObjectGrafik;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.E33_Utils.Trace;
using IXRIRIO.E33_Utils.Timer;

//--------------------------------------------------------------------------------
namespace IXRIRIO.GrafPro.DataBase
{
    /// <summary>
    /// TabInfo: Hashtable(8-stelligen HexIdent, DpInfo.Data)
    /// 
    /// DpInfo.Data: Value
    ///              UsedIn (nur für ListenParameter interessant)
    ///              Source (welche anderen DP sind Quelle für den DP)
    ///              Destination (welche anderen DP sind von diesem DP abhängig)
    /// 
    /// DpInfo.DpData: public objekt                    Value
    ///                public Hashtable TabValueUsedInStation
    ///                public uint FkIdentSource
    ///                public Hashtable TabIdentDestination
    ///                
    /// DpInfo.FbData: public objekt        Value
    ///                public uint          Station
    /// </summary>
    /// 
    public partial class DpInfo : IDpInfo
    {
        /// <summary>
        /// CheckItem aus einem Admin-Objekt erstellen
        /// </summary>
        protected CheckItem BuildCheckItemFromAdmin(CSaGPItemAdminObjekt oAdmin, string strLangRawText, CheckTyp ct)
        {
            // Stays null when oAdmin is null, and the method then returns null. Callers such as
            // CheckModbus and CheckZpgmRef test the result before adding it to their CheckGroup.
            CheckItem ch = null;

            if (oAdmin != null)
            {
                // The plan path in the message comes from the admin object's ID_Quelle. An unknown
                // plan ID gives an empty string from FullPathFromPlanID, not an exception.
                string strDest = FullPathFromPlanID((uint)oAdmin.ID_Quelle);

                // The type label depends on the prefix of the original blueprint name. The three
                // reference blueprints get a translated label; any other blueprint falls back to
                // the object's own MyTyp text. Because StartsWith is used, blueprint names with a
                // suffix after the prefix still match.
                string strAdminSrc = oAdmin.BauPlan; //Ursprungsbauplan
                string strTyp = "";
                if (strAdminSrc.StartsWith("RefModbusFromReg"))
                {
                    strTyp = "Admin.RefModbusFromReg".Translate();
                }
                else if (strAdminSrc.StartsWith("RefModbusToReg"))
                {
                    strTyp = "Admin.RefModbusToReg".Translate();
                }
                else if (strAdminSrc.StartsWith("RefZeitprogramm"))
                {
                    strTyp = "Admin.RefZeitprogramm".Translate();
                }
                else strTyp = oAdmin.MyTyp;

                // The translation template gets three arguments in this order: the type label, the
                // ident as "0x" plus eight upper-case hex digits, and the plan path. For example,
                // ident 0x2C44 is passed as "0x00002C44".
                string strMessage = strLangRawText.Translate(strTyp, "0x" + oAdmin.ID.ToString("X8"), strDest);

                ch = new CheckItem(ct, strMessage);

                // The admin ident is stored on the item next to the text, so the entry stays tied
                // to its object and does not depend on the message alone.
                ch.ID = (uint)oAdmin.ID;
            }
            return ch;
        }

        #region member

        /// <summary>
        /// Source configuration for the whole index. The constructor assigns it before any Create
        /// or Analyse helper runs, because all of them read from it.
        /// </summary>
        private AnlageFbCfg m_fbCfg = null;
        /// <summary>
        /// Main index, keyed by boxed uint ident. Values are mixed: FbData, ModbusData, ExternData,
        /// ZpRefData or DpData wrappers, or raw Kennlinie and visu-graphic objects. Every reader
        /// must type-test the value it gets back.
        /// </summary>
        private Hashtable m_tabInfo = new Hashtable();

        /// <summary>
        /// Replaced as a whole by CreateTabListenParameterItem. UsedAtStationList expects values of
        /// type KeyValuePair&lt;uint, TabParaFieldItem&gt;, whose key is the ident of the owning
        /// list parameter.
        /// </summary>
        private Hashtable m_tabListenParameterItemObj = new Hashtable();

        /// <summary>
        /// Maps plan ID to station number. It gives FBs and admin objects their station and is used
        /// by CheckZpgmRef. A plan missing from this table leaves the station at 0.
        /// </summary>
        private Hashtable m_tabPlanIdToStationNr = null;
        /// <summary>
        /// Maps admin ident to type string. GetListAllExternRefSig filters on the prefix of this
        /// string, and the CompleteDpInfo calls receive the table.
        /// </summary>
        private Hashtable m_tabTypAdmin = null;
        /// <summary>
        /// Built in AnalyseMain from the Modbus object table. CheckModbus reads its LinkedModbus
        /// table to tell linked Modbus references from unlinked ones.
        /// </summary>
        private ModLinkInfo m_tabLinkedAdmin = null;
        /// <summary>
        /// Maps plan ID to its full path text. FullPathFromPlanID reads it for check messages.
        /// </summary>
        private Hashtable m_tabFullPathFromPlanID = null;

        /// <summary>
        /// Used as a keyed set, with null values: it holds the idents of FBs with library number
        /// 570. AnalyseMain fills it, and AnalyseSig and AnalysePara hand it to CompleteDpInfo, so
        /// it must be complete before those two run.
        /// </summary>
        private Hashtable m_tabSSM_FBs = new Hashtable();

        /// <summary>
        /// Maps visu object IdentGuid to that object's data-sheet table. It is rebuilt after the
        /// analysis step of the constructor.
        /// </summary>
        private Hashtable m_tabVisuCfgDatenblaetter = null;
        private List<KeyValuePair<string, string>> m_tabVisuShortcuts = null;

        /// <summary>
        /// Slot exposed through SymtabCreation_TempCache. The constructor sets it to null, so each
        /// new DpInfo starts without cached entries.
        /// </summary>
        private Dictionary<string, Hashtable> m_oSymtabCreationTempCache = null;

        /// <summary>
        /// Cache for CreateTabDpToOskarFBs. It stays null until the first call and is returned
        /// unchanged on later calls unless a reset is requested.
        /// </summary>
        private Dictionary<uint, IOskarManager> m_TabDpToOskarFBs = null;
        /// <summary>
        /// Cache for CreateTabDpToRole, keyed by object identifier or list-element ItemId. It is
        /// built and reset the same way as the Oskar cache.
        /// </summary>
        private Dictionary<uint, int> m_TabDpToRole = null;
        /// <summary>
        /// Cache for CreateTabDpToScrollSchritt, with the same lazy build and reset behaviour as
        /// the other two caches.
        /// </summary>
        private Dictionary<uint, double> m_TabDpToScrollSchritt = null;

        /// <summary>
        /// Per-key substitution-text cache for TranslateEST. It also stores null results, so a key
        /// that Globals.Ersatztexte cannot resolve is fetched only once.
        /// </summary>
        private Dictionary<int, Ersatztexte> m_tabEST = null;

        #endregion member

        #region thread

        /// <summary>
        /// Raw lists filled in the first constructor step and consumed in the second. They stay
        /// referenced afterwards: GetListAllExternRefPara reads m_tmplistPara again, and
        /// GetListAllGrafikWithFormat reads m_tmplistVisuObjektGrafik.
        /// </summary>
        private List<CSaGPItemFunktionsbaustein> m_tmplistFB = null;

        /// <summary>
        /// Signal and parameter lists are kept apart from the FB list. Each one gets its own
        /// analysis pass, which writes into its own temporary table instead of m_tabInfo.
        /// </summary>
        private List<CSaGPItemDatenpunkt> m_tmplistSig = null;
        private List<CSaGPItemParameter> m_tmplistPara = null;

        /// <summary>
        /// Temporary ident-to-DpData tables for signals and parameters. The constructor copies them
        /// into m_tabInfo only after all analysis passes are done.
        /// </summary>
        private Hashtable m_tmptabInfoSig = null;
        private Hashtable m_tmptabInfoPara = null;

        /// <summary>
        /// Alle Kennlinien je Anlage
        /// TabInKey, CSaGProItemKennlinie
        /// </summary>
        private List<CSaGProItemKennlinie> m_tmplistKennlinien = null;
        /// <summary>
        /// Builds the plan-to-station, plan-to-path and admin-type tables. AnalyseMain, AnalyseSig,
        /// AnalysePara and the later checks depend on them, so this has to finish before the
        /// analysis step starts.
        /// </summary>
        private void CreateTabsHelper()
        {
            m_tabPlanIdToStationNr = m_fbCfg.CreateTabPlanIDtoStationNr();
            m_tabFullPathFromPlanID = m_fbCfg.CreateTabAllPlaeneUndKnoten();

            m_tabTypAdmin = m_fbCfg.AdminObj.CreateTypTabAdmin();
        }

        /// <summary>
        /// Runs inside CreateTabSigAndHelper, so the helper tables are ready whenever the signal
        /// list is.
        /// </summary>
        private void CreateTabSigAndHelper()
        {
            CreateTabsHelper();
            // Collects every signal of the configuration. AnalyseSig later turns the list into
            // DpData wrappers.
            m_tmplistSig = m_fbCfg.SIG.GetListAllSig();
        }
        private void CreateTabFB()
        {
            // FB list for AnalyseMain. An empty list skips FB registration there and also leaves
            // m_tabSSM_FBs as it was.
            m_tmplistFB = m_fbCfg.FB.GetAllFb();
        }

        private void CreateTabPara()
        {
            // Parameter list for AnalysePara. GetListAllExternRefPara also reads it after
            // construction.
            m_tmplistPara = m_fbCfg.PARA.GetListAllPara();
        }

        private void CreateTabKennlinien()
        {
            // Kennlinien are stored in m_tabInfo as raw objects, not wrapped in DpData.
            m_tmplistKennlinien = m_fbCfg.Kennlinie.GetListAllKennlinien();
        }

        List<KeyValuePair<uint, CSaGPItemVisuObjektGrafik>> m_tmplistVisuObjektGrafik = null;
        private void CreateTabVisuObjektGrafik()
        {
            // The graphic list is read only when the plant object is an Anlage with a non-null
            // VISUAL_ENUM. The false argument is passed through as it stands.
            if ((m_fbCfg.Anlage != null) && (m_fbCfg.Anlage is Anlage) && (((Anlage)m_fbCfg.Anlage).VISUAL_ENUM != null))
            {
                m_tmplistVisuObjektGrafik = ((Anlage)m_fbCfg.Anlage).VISUAL_ENUM.GetListVisuObjektGrafik(false);
            }
            // An empty list replaces null, so AnalyseMain and GetListAllGrafikWithFormat can read
            // Count and iterate without a null test.
            if (m_tmplistVisuObjektGrafik == null)
                m_tmplistVisuObjektGrafik = new List<KeyValuePair<uint, CSaGPItemVisuObjektGrafik>>();
        }

        private void CreateTabListenParameterItem()
        {
            // Swaps in a new table instead of filling the one created by the field initializer, so
            // any earlier reference to the old table stays stale.
            m_tabListenParameterItemObj = m_fbCfg.PARA.GetTabAllListenParameterItem();
        }

        private void CreateTabVisuCfgDatenblaetter()
        {
            // A new table is created on every call. It stays empty when there is no Anlage or
            // VISUAL_ENUM, so TabVisuCfgDatenblaetter is then empty rather than null.
            m_tabVisuCfgDatenblaetter = new Hashtable();
            if ((m_fbCfg.Anlage != null) && (m_fbCfg.Anlage is Anlage) && (((Anlage)m_fbCfg.Anlage).VISUAL_ENUM != null))
            {
                List<CSaGPItemVisuObjektEnum> listVisuObjekte = ((Anlage)m_fbCfg.Anlage).VISUAL_ENUM.GetListVisuObjects();
                foreach (CSaGPItemVisuObjektEnum visuObjekt in listVisuObjekte)
                {
                    Hashtable tabDatenblaetter = visuObjekt.GetTabDatenBlaetter();
                    // Hashtable.Add throws on a repeated key, so every visu object here must have
                    // a distinct IdentGuid.
                    m_tabVisuCfgDatenblaetter.Add(visuObjekt.IdentGuid, tabDatenblaetter);
                }
            }
        }

        private void CreateTabVisuShortcuts()
        {
            // Each entry pairs a data-sheet GUID with "Idx:Name", where Idx has two digits. Idx 7
            // and name "Kessel" give "07:Kessel". The source is the static shortcut list, not
            // m_fbCfg.
            m_tabVisuShortcuts = new List<KeyValuePair<string, string>>();
            foreach (CSaGProVisuObjekteEnum.ItemShortCuts shortcut in CSaGProVisuObjekteEnum.ListItemShortcuts)
                m_tabVisuShortcuts.Add(new KeyValuePair<string, string>(shortcut.DatenblattGuid, shortcut.Idx.ToString("d2") + ":" + shortcut.Name));
        }

        /// <summary>
        /// Registers the non-signal, non-parameter objects in a fixed order: FBs, Modbus, extern,
        /// time-program references, schedules, calendars, Kennlinien, graphics. Each insertion is
        /// guarded by ContainsKey, so if two groups share an ident, the group registered first
        /// keeps the entry and the later one is silently dropped.
        /// </summary>
        private void AnalyseMain()
        {
            //Funktionsbausteine
            if (m_tmplistFB.Count > 0)
            {
                // The SSM set is cleared and rebuilt only when FBs exist. With an empty FB list it
                // keeps whatever it already held.
                m_tabSSM_FBs.Clear();
                foreach (CSaGPItemFunktionsbaustein fb in m_tmplistFB)
                {
                    if (!m_tabInfo.ContainsKey((uint)fb.ID))
                    {
                        // The FbData wraps the FB object by reference, so later changes to the FB
                        // show through the index.
                        FbData dataFB = new FbData(fb);
                        // An FB whose plan is not in the station table keeps station 0.
                        // CreateTabDiagM and CheckModbus treat station 0 as "not at a project
                        // station".
                        if (m_tabPlanIdToStationNr.ContainsKey((uint)fb.ID_Quelle))
                        {
                            uint uiStation = (uint)m_tabPlanIdToStationNr[(uint)fb.ID_Quelle];
                            dataFB.Station = uiStation;
                        }
                        m_tabInfo.Add((uint)fb.ID, dataFB);
                    }
                    // SSM membership is tested separately from the m_tabInfo insert. An FB whose
                    // ident was already taken can still join the SSM set.
                    if (fb.IDBibFb == 570 && !m_tabSSM_FBs.ContainsKey((uint)fb.ID))
                        m_tabSSM_FBs.Add((uint)fb.ID, null);
                }
            }

            //Modbus-Objekte
            Hashtable tabModbus = m_fbCfg.AdminObj.GetAllModbusObjectsInPlanTable(null);
            // The link info must be built from the same tabModbus that is enumerated below,
            // because CheckModbus later matches m_tabInfo Modbus entries against it by ident.
            m_tabLinkedAdmin = m_fbCfg.BuildModLinkInfo(tabModbus);
            IDictionaryEnumerator ideModbus = tabModbus.GetEnumerator();
            while (ideModbus.MoveNext())
            {
                // Keys come back boxed, so the explicit uint cast must match the key type the
                // admin table used.
                uint uiIdent = (uint)ideModbus.Key;
                CSaGProAdminObjekte.ItemModbusObjects modbus = (CSaGProAdminObjekte.ItemModbusObjects)ideModbus.Value;
                // Modbus, extern and time-program reference wrappers all follow the same pattern:
                // wrap, look up the station by the object's PlanID, default to 0, then insert if
                // the ident is free.
                if (!m_tabInfo.ContainsKey(uiIdent))
                {
                    ModbusData dataModbus = new ModbusData(modbus);
                    if (m_tabPlanIdToStationNr.ContainsKey(modbus.PlanID))
                    {
                        uint uiStation = (uint)m_tabPlanIdToStationNr[modbus.PlanID];
                        dataModbus.Station = uiStation;
                    }
                    m_tabInfo.Add(uiIdent, dataModbus);
                }
            }

            //Extern-Objekte
            Dictionary<uint, CSaGProAdminObjekte.ItemExternObjects> tabExtern = m_fbCfg.AdminObj.GetAllExternObjectsInPlanTable(null, true);
            // The extern table is requested with true as its second argument, unlike the other
            // admin queries. Its entries are wrapped in ExternData, which GetListAllExternRefSig
            // filters by station.
            foreach (KeyValuePair<uint, CSaGProAdminObjekte.ItemExternObjects> kvpExtern in tabExtern)
            {
                uint uiIdent = kvpExtern.Key;
                CSaGProAdminObjekte.ItemExternObjects @extern = kvpExtern.Value;
                if (!m_tabInfo.ContainsKey(uiIdent))
                {
                    ExternData dataExtern = new ExternData(@extern);
                    if (m_tabPlanIdToStationNr.ContainsKey(@extern.PlanID))
                    {
                        uint uiStation = (uint)m_tabPlanIdToStationNr[@extern.PlanID];
                        dataExtern.Station = uiStation;
                    }
                    m_tabInfo.Add(uiIdent, dataExtern);
                }
            }

            //Zeitprogramm-Referenzen
            Hashtable tabZp = m_fbCfg.AdminObj.GetAllZpObjectsInPlanTable(null);
            IDictionaryEnumerator ideZp = tabZp.GetEnumerator();
            while (ideZp.MoveNext())
            {
                // Time-program references use the same station lookup as Modbus.
                // CompleteTabWithExportedDP and CreateSpecialListFromStation later treat ZpRefData
                // as a valid signal source.
                uint uiIdent = (uint)ideZp.Key;
                CSaGProAdminObjekte.ItemZpRefObjects zpRef = (CSaGProAdminObjekte.ItemZpRefObjects)ideZp.Value;
                if (!m_tabInfo.ContainsKey(uiIdent))
                {
                    ZpRefData dataZp = new ZpRefData(zpRef);
                    if (m_tabPlanIdToStationNr.ContainsKey(zpRef.PlanID))
                    {
                        uint uiStation = (uint)m_tabPlanIdToStationNr[zpRef.PlanID];
                        dataZp.Station = uiStation;
                    }
                    m_tabInfo.Add(uiIdent, dataZp);
                }
            }

            //Zeitpläne und Kalender
            Hashtable tabScheduleStations = new Hashtable();
            // Each schedule is marked as used at its own station. The distinct stations are also
            // collected in tabScheduleStations for the calendars below.
            List<CSaGPItemSchedule> listSchedules = m_fbCfg.Schedule.GetListAllSchedule();
            foreach (CSaGPItemSchedule schedule in listSchedules)
            {
                if (!m_tabInfo.ContainsKey(schedule.ID))
                {
                    DpData dataSchedule = new DpData(schedule);
                    // This Add runs only for a fresh DpData, so a duplicate station key cannot
                    // occur here.
                    dataSchedule.TabValueUsedInStation.Add(schedule.Station, null);
                    m_tabInfo.Add(schedule.ID, dataSchedule);
                    if (!tabScheduleStations.ContainsKey(schedule.Station))
                        tabScheduleStations.Add(schedule.Station, null);
                }
            }

            List<CSaGPItemCalendar> listCalendars = m_fbCfg.Calendar.GetListAllCalendar();
            foreach (CSaGPItemCalendar calendar in listCalendars)
            {
                if (!m_tabInfo.ContainsKey(calendar.ID))
                {
                    DpData dataCalendar = new DpData(calendar);
                    // Every calendar gets the same tabScheduleStations instance, so each calendar
                    // counts as used at every station that has a schedule. A change to one
                    // calendar's table changes them all. Example: schedules at stations 2 and 5
                    // make every calendar report {2, 5}.
                    dataCalendar.SetTabValueUsedInStation(tabScheduleStations);
                    m_tabInfo.Add(calendar.ID, dataCalendar);
                }
            }

            //Kennlinien
            if (m_tmplistKennlinien.Count > 0)
            {
                // Kennlinien go in unwrapped, so GetDP and GetFB return null for their idents.
                foreach (CSaGProItemKennlinie kennlinie in m_tmplistKennlinien)
                {
                    if (!m_tabInfo.ContainsKey(kennlinie.ID))
                        m_tabInfo.Add(kennlinie.ID, kennlinie);
                }
            }

            //Visu-Grafiken
            if (m_tmplistVisuObjektGrafik.Count > 0)
            {
                // The graphic's own key from the enumeration list is used as the ident, not the
                // graphic's ID property.
                foreach (KeyValuePair<uint, CSaGPItemVisuObjektGrafik> item in m_tmplistVisuObjektGrafik)
                {
                    if (!m_tabInfo.ContainsKey(item.Key))
                        m_tabInfo.Add(item.Key, item.Value);
                }
            }
        }

        /// <summary>
        /// Wraps each distinct signal Id in a DpData. CompleteDpInfo then fills source,
        /// destination, station and flag data using the admin-type, station and SSM tables, which
        /// must already be built.
        /// </summary>
        private void AnalyseSig()
        {
            m_tmptabInfoSig = new Hashtable();
            // With no signals, the empty table is kept and CompleteDpInfo is not called.
            if (m_tmplistSig.Count > 0)
            {
                foreach (CSaGPItemDatenpunkt sig in m_tmplistSig)
                {
                    if (!m_tmptabInfoSig.ContainsKey(sig.Id))
                        m_tmptabInfoSig.Add(sig.Id, new DpData(sig));
                }
                m_fbCfg.SIG.CompleteDpInfo(m_tmptabInfoSig, m_tabTypAdmin, m_tabPlanIdToStationNr, m_tabSSM_FBs);
            }
        }

        /// <summary>
        /// Same procedure as AnalyseSig, for parameters. The result stays in m_tmptabInfoPara until
        /// the constructor merges it.
        /// </summary>
        private void AnalysePara()
        {
            m_tmptabInfoPara = new Hashtable();
            if (m_tmplistPara.Count > 0)
            {
                foreach (CSaGPItemParameter para in m_tmplistPara)
                {
                    if (!m_tmptabInfoPara.ContainsKey(para.Id))
                        m_tmptabInfoPara.Add(para.Id, new DpData(para));
                }
                m_fbCfg.PARA.CompleteDpInfo(m_tmptabInfoPara, m_tabTypAdmin, m_tabPlanIdToStationNr, m_tabSSM_FBs);
            }
        }

        #endregion thread

        #region private class

        /// <summary>
        /// Wrapper for datapoint-like objects (signals, parameters, schedules, calendars). It holds
        /// the BACnet object, the stations where it is used, the feeding ident and the set of
        /// dependent idents.
        /// </summary>
        public class DpData : IDpData
        {
            protected IBACnet_Object m_Value = null;
            protected Hashtable m_TabValueUsedInStation = new Hashtable();
            /// <summary>
            /// 0 means "no source". GetIdPMfromDP and UsedAtStationList check for 0 before looking
            /// up the source entry.
            /// </summary>
            protected uint m_Source = 0;
            /// <summary>
            /// Keyed by the idents of dependent entries, with no meaningful values.
            /// CompleteTabWithExportedDP enumerates these keys for parameters.
            /// </summary>
            protected Hashtable m_Destination = new Hashtable();

            /// <summary>
            /// These flags start false here; IsModbus reports IsUsedWithModbus.
            /// </summary>
            protected bool m_IsUsedWithModbus = false;
            protected bool m_IsUsedWithSSM = false;

            public DpData(IBACnet_Object value)
            {
                m_Value = value;
            }

            public override string ToString()
            {
                return this.Name;
            }

            #region Template Methods
            /// <summary>
            /// Properties:
            /// Value              (FB-SigPara)
            /// TabValueUsedInStation (FB-SigPara)
            /// Source             (FB-SigPara)
            /// Destination        (FB-SigPara)
            /// </summary>

            public object Value         // anderer Datentyp in Ableitungen möglich
            {
                // Exposed as object, so callers cast it back, usually with "as IBACnet_Object".
                get { return m_Value; }
            }

            public string Name
            {
                get
                {
                    // Gives an empty string when no object is wrapped, so ToString never returns
                    // null through this path.
                    return (m_Value != null) ? m_Value.Object_Name : "";
                }
            }

            public Hashtable TabValueUsedInStation    // anderer Datentyp in Ableitungen möglich
            {
                get { return m_TabValueUsedInStation; }
            }

            /// <summary>
            /// von welchem FB wird der DP gespeist (Quelle)
            /// </summary>
            public uint Source
            {
                get { return m_Source; }
                set { m_Source = value; }
            }

            public Hashtable Destination
            {
                get { return m_Destination; }
            }

            public bool IsUsedWithModbus
            {
                get { return m_IsUsedWithModbus; }
                set { m_IsUsedWithModbus = value; }
            }
            public bool IsUsedWithSSM
            {
                get { return m_IsUsedWithSSM; }
                set { m_IsUsedWithSSM = value; }
            }

            /// <summary>
            /// Stores the reference, not a copy, so the caller's table becomes shared. AnalyseMain
            /// relies on this to give all calendars one station set.
            /// </summary>
            public void SetTabValueUsedInStation(Hashtable tab)
            {
                m_TabValueUsedInStation = tab;
            }
            #endregion
        }

        /// <summary>
        /// Wrapper for a function block plus the station derived from its plan. AnalyseMain sets
        /// the station; it stays 0 when the plan is unmapped.
        /// </summary>
        public class FbData : IFbData, IStationData
        {
            protected CSaGPItemFunktionsbaustein m_Value = null;
            protected uint m_Station = 0;

            public FbData(CSaGPItemFunktionsbaustein value)
            {
                m_Value = value;
            }

            #region Template Methods
            /// <summary>
            /// Properties:
            /// Value           (FB)
            /// Station         (FB)
            /// </summary>
            public CSaGPItemFunktionsbaustein Value
            {
                get { return m_Value; }
            }

            /// <summary>
            /// Returns the same FB as Value, but typed as object.
            /// </summary>
            public object OValue
            {
                get { return m_Value; }
            }

            public string Name
            {
                get 
                {
                    // Uses the FB's Name, while DpData uses Object_Name. Both give "" when nothing
                    // is wrapped.
                    return (m_Value != null) ? m_Value.Name : "";
                }
            }

            public uint Station
            {
                get { return m_Station; }
                set { m_Station = value; }
            }
            #endregion
        }

        /// <summary>
        /// Station-bearing wrapper for a Modbus admin object. CheckModbus only considers entries
        /// whose station is non-zero.
        /// </summary>
        public class ModbusData : IStationData
        {
            protected CSaGProAdminObjekte.ItemModbusObjects m_Value = null;
            protected uint m_Station = 0;

            public ModbusData(CSaGProAdminObjekte.ItemModbusObjects value)
            {
                m_Value = value;
            }

            #region Template Methods
            /// <summary>
            /// Properties:
            /// Value           (ADMIN)
            /// Station         (FB)
            /// </summary>
            public CSaGProAdminObjekte.ItemModbusObjects Value
            {
                get { return m_Value; }
            }

            public uint Station
            {
                get { return m_Station; }
                set { m_Station = value; }
            }
            #endregion
        }

        /// <summary>
        /// Station-bearing wrapper for an extern admin object. GetListAllExternRefSig compares its
        /// Station against the caller's filter.
        /// </summary>
        public class ExternData : IStationData
        {
            protected CSaGProAdminObjekte.ItemExternObjects m_Value = null;
            protected uint m_Station = 0;

            public ExternData(CSaGProAdminObjekte.ItemExternObjects value)
            {
                m_Value = value;
            }

            #region Template Methods
            /// <summary>
            /// Properties:
            /// Value           (ADMIN)
            /// Station         (FB)
            /// </summary>
            public CSaGProAdminObjekte.ItemExternObjects Value
            {
                get { return m_Value; }
            }

            public uint Station
            {
                get { return m_Station; }
                set { m_Station = value; }
            }
            #endregion
        }

        /// <summary>
        /// Station-bearing wrapper for a time-program reference admin object. Its Value.PlanID
        /// selects the export list in CompleteTabWithExportedDP.
        /// </summary>
        public class ZpRefData : IStationData
        {
            protected CSaGProAdminObjekte.ItemZpRefObjects m_Value = null;
            protected uint m_Station = 0;

            public ZpRefData(CSaGProAdminObjekte.ItemZpRefObjects value)
            {
                m_Value = value;
            }

            #region Template Methods
            /// <summary>
            /// Properties:
            /// Value           (ADMIN)
            /// Station         (FB)
            /// </summary>
            public CSaGProAdminObjekte.ItemZpRefObjects Value
            {
                get { return m_Value; }
            }

            public uint Station
            {
                get { return m_Station; }
                set { m_Station = value; }
            }
            #endregion
        }

        /// <summary>
        /// Collects OskarData entries for one target ident. CreateTabDpToOskarFBs keeps one manager
        /// per object identifier or list-element ItemId and appends an entry for each qualifying FB
        /// connection.
        /// </summary>
        public class OskarManager : IOskarManager
        {
            #region klasse

            /// <summary>
            /// One visibility dependency: the FB ident, the Oskar ident, a connection label and the
            /// raw visibility text, which VisibleValue turns into a 32-bit mask string.
            /// </summary>
            public class OskarData : IOskarData
            {
                protected uint m_uidFB = 0;
                protected uint m_uidOskar = 0;
                protected string m_strEA = "";
                protected string m_strVisible = "";

                /// <summary>
                /// Klasse Oskar
                /// </summary>
                /// <param name="uidFB"></param>
                /// <param name="uidOskar"></param>
                /// <param name="strEA"></param>
                /// <param name="strVisible">33850871: Bit 12 + Bit 25 + Bit 26</param>
                public OskarData(uint uidFB, uint uidOskar, string strEA, string strVisible)
                {
                    m_uidFB = uidFB;
                    m_uidOskar = uidOskar;
                    m_strEA = strEA;
                    // The visibility text is stored trimmed, so " 3 " and "3" give the same mask.
                    m_strVisible = strVisible.Trim();
                }

                /// <summary>
                /// Der Oskar ist in Abhängigkeit von anderen DP (als ID)
                /// </summary>
                public uint IdFB
                {
                    get { return m_uidFB; }
                }
                public uint IdOskar
                {
                    get { return m_uidOskar; }
                }
                public string EA
                {
                    get { return m_strEA; }
                }
                public string Visible
                {
                    get { return m_strVisible; }
                }

                /// <summary>
                /// Turns the visibility text into a 32-bit mask written as "0x" plus eight hex
                /// digits. Each listed bit number from 0 to 31 sets that bit, and numbers outside
                /// that range are ignored. For example, "1, 3" gives 0x0000000A and "5" gives
                /// 0x00000020. Empty text gives VisibleAll.
                /// </summary>
                public string VisibleValue(char cTrenner = ',')
                {
                    if (m_strVisible.Length > 0)
                    {
                        // The separator decides between the list path and the single-number path.
                        // Text with a separator is never parsed as a whole.
                        if (m_strVisible.IndexOf(cTrenner) >= 0)
                        {
                            //Zahlen mit Trenner
                            uint uimask = 0;
                            string[] tab = m_strVisible.Split(new char[] { cTrenner });
                            for (uint i = 0; i < tab.Length; i++)
                            {
                                // Segments are trimmed, so spaces around the separator do not stop
                                // parsing.
                                string strTemp = tab[i].Trim();
                                if(strTemp.Length>0)
                                {
                                    int iTempID;
                                    if (int.TryParse(strTemp, out iTempID))
                                    {
                                        // Bits are limited to 0..31 so the result fits a uint. A
                                        // segment such as "40" or "-1" adds nothing to the mask.
                                        if (iTempID >= 0 && iTempID < 32)
                                        {
                                            // 2 to the power n is the mask for bit n. Bit 3 gives
                                            // 8.
                                            uint ui2n = (uint)Math.Pow(2, iTempID);
                                            uimask |= ui2n;
                                        }
                                    }
                                }
                                else
                                {
                                    // A blank segment, such as the middle of "1,,3" or the part
                                    // after a trailing comma, takes this branch instead of being
                                    // parsed as a number.
                                    uimask |= ((uint)Math.Pow(2, 32) - 1);
                                }
                            }
                            // Bits from all segments are ORed, so the order of the segments has no
                            // effect on the result.
                            return "0x" + uimask.ToString("X8");
                        }
                        else
                        {//Zahl ohne Trenner
                            int iTempID;
                            // A single token that is not numeric, or lies outside 0..31, falls
                            // through to the zero mask below.
                            if (int.TryParse(m_strVisible, out iTempID))
                            {
                                if (iTempID >= 0 && iTempID < 32)
                                    return "0x" + ((uint)Math.Pow(2, iTempID)).ToString("X8");
                            }
                            // The result is "0x00000000", meaning no bit set. This differs from
                            // empty text, which yields VisibleAll.
                            return "0x" + 0.ToString("X8");
                        }
                    }
                    // Empty visibility text means visible in all states.
                    return VisibleAll;
                }

                /// <summary>
                /// Pairs the Oskar ident as "0x"+8 hex digits with the visibility mask. When the
                /// mask starts with VisibleAll, the ident part is emptied. Example: IdOskar 0x12
                /// and Visible "3" give ("0x00000012", "0x00000008"); the same ident with an empty
                /// Visible gives ("", "0xFFFFFFFF").
                /// </summary>
                public KeyValuePair<string, string> CalcOskar()
                {
                    string strEA = "0x" + m_uidOskar.ToString("X8");
                    string strVisibility = VisibleValue();
                    if (strVisibility.StartsWith(VisibleAll))
                        strEA = "";

                    return new KeyValuePair<string, string>(strEA, strVisibility);
                }

                //--------statisch
                public static string VisibleAll { get { return "0x" + ((uint)(Math.Pow(2, 32) - 1)).ToString("X8"); } }
            }

            #endregion

            /// <summary>
            /// bei booleschen FB nur 1 Oskar
            /// bei analogen FB max. 32 Oskar
            /// bisher Idx/Oskar als KeyValuePair
            /// jetzt: alle Oskar-Einträge in Liste gekapselt
            /// </summary>
            protected List<IOskarData> m_listOskarData = null;

            /// <summary>
            /// The list is created here, so AddOskarData and ListOskarIds never meet a null list.
            /// </summary>
            public OskarManager()
            {
                m_listOskarData = new List<IOskarData>();
            }

            /// <summary>
            /// Entries are appended in call order, with no check for duplicates.
            /// </summary>
            public void AddOskarData(IOskarData item)
            {
                m_listOskarData.Add(item);
            }

            /// <summary>
            /// Returns the first registered entry, or null if none has been added.
            /// </summary>
            public IOskarData GetRelevantOskarData(uint uiIdent = 0)
            {
                if (m_listOskarData.Count > 0)
                    if (m_listOskarData.Count == 1)
                        return m_listOskarData[0];
                    else
                        return m_listOskarData[0];

                return null;
            }
            /// <summary>
            /// The list follows insertion order and keeps repeated Oskar idents.
            /// </summary>
            public List<uint> ListOskarIds()
            {
                List<uint> listOskarIds = new List<uint>();
                foreach (IOskarData item in m_listOskarData)
                    listOskarIds.Add(item.IdOskar);

                return listOskarIds;
            }
        }

		/// <summary>
		/// Value holder for an ident and a visibility mask. Both default to 0 when built without a
		/// source or from null.
		/// </summary>
		public class SourceDpVisibilityDependency : ISourceDpVisibilityDependency
		{
			//--------------------------------------
			public SourceDpVisibilityDependency(SourceDpVisibilityDependency val = null)
			{
				// The copy constructor copies both values when given a source object and leaves
				// the defaults when given null.
				Set(val);
			}
			public uint ID {get; set;}
			public uint VisuMask { get; set; }
			public void Set(SourceDpVisibilityDependency val)
			{
				if(val!=null)
				{
					ID = val.ID;
					VisuMask = val.VisuMask;
				}
			}
		}
		#endregion private class

		#region properties

		/// <summary>
		/// Returns the live table, not a copy, so callers that change it change the index.
		/// </summary>
		public Hashtable TabInfo
        {
            get { return m_tabInfo; }
        }

        /// <summary>
        /// Stays null until the constructor has run CreateTabVisuCfgDatenblaetter.
        /// </summary>
        public Hashtable TabVisuCfgDatenblaetter
        {
            get { return m_tabVisuCfgDatenblaetter; }
        }
        public List<KeyValuePair<string, string>> TabVisuShortcuts
        {
            get { return m_tabVisuShortcuts; }
        }


        /// <summary>
        /// The constructor sets this to null; callers may then store their own cache through the
        /// setter.
        /// </summary>
        public Dictionary<string, Hashtable> SymtabCreation_TempCache
        {
            get { return m_oSymtabCreationTempCache; }
            set { m_oSymtabCreationTempCache = value; }
        }

        #endregion

        #region construction / destruction

        /// <summary>
        /// Runs in three steps: collect raw lists, analyse them, then merge. Each step needs
        /// results from the one before: the analysis needs the helper tables and lists, and the
        /// merge needs the signal and parameter tables built by the analysis.
        /// </summary>
        public DpInfo(AnlageFbCfg fbCfg)
        {
            //for performace analysis and messurement
            Stopwatch swAll = new Stopwatch();
            // The stopwatch spans the whole constructor, and its split time is written to the
            // debug trace at the end.
            swAll.Start();

            //debug
            //when 'parallel' is true, some problems with streamin on the
            //visu-cfg may occure:
            //StreamReader:
            //1) tmp-zip is invalid 
            //--> problem with streampointer for zipstream in Anlage.UnLockTemp()
            //--> exception
            bool parallel = false;

            // Must be set before any Create or Analyse call, because all of them read m_fbCfg
            // without a null check.
            m_fbCfg = fbCfg;

            // Drops any substitution-text cache, so TranslateEST builds a fresh one on first use.
            if (m_tabEST != null)
            {
                m_tabEST.Clear();
                m_tabEST = null;
            }

            //---------------------------------------------------------------------
            // Geräte, FB, Parameter. DataSet, Alle Parameter eines SigPara, Stationen, Visu
            //---------------------------------------------------------------------
            // #1 paralleler Such-Loop
            if (parallel)
            {
                // In the threaded branch, each raw-list collector runs on its own thread, and all
                // of them are joined before the analysis starts.
                Thread thrTabFullAndSig = new Thread(CreateTabSigAndHelper);
                Thread thrTabFb = new Thread(CreateTabFB);
                Thread thrTabPara = new Thread(CreateTabPara);
                Thread thrTabListenParameterItem = new Thread(CreateTabListenParameterItem);

                Thread thrKennlinien = new Thread(CreateTabKennlinien);
                Thread thrVisuObjektGrafik = new Thread(CreateTabVisuObjektGrafik);

                thrTabFullAndSig.Priority = ThreadPriority.AboveNormal;
                thrTabFullAndSig.Start();
                thrTabFb.Priority = ThreadPriority.AboveNormal;
                thrTabFb.Start();
                thrTabPara.Priority = ThreadPriority.AboveNormal;
                thrTabPara.Start();
                thrTabListenParameterItem.Priority = ThreadPriority.AboveNormal;
                thrTabListenParameterItem.Start();

                thrKennlinien.Priority = ThreadPriority.AboveNormal;
                thrKennlinien.Start();
                thrVisuObjektGrafik.Priority = ThreadPriority.AboveNormal;
                thrVisuObjektGrafik.Start();

                // Every thread of this step is joined here, so the analysis never starts on partly
                // built lists.
                thrTabFullAndSig.Join();
                thrTabFb.Join();
                thrTabPara.Join();
                thrTabListenParameterItem.Join();

                thrKennlinien.Join();
                thrVisuObjektGrafik.Join();
            }
            else
            {
                // CreateTabSigAndHelper comes first because it also builds the plan, path and
                // admin-type tables that the analysis reads.
                CreateTabSigAndHelper();
                CreateTabFB();
                CreateTabPara();
                CreateTabListenParameterItem();

                CreateTabKennlinien();
                CreateTabVisuObjektGrafik();
            }
            //---------------------------------------------------------------------
            //### haben andere DP-Infos als Vorraussetzung!
            //#2 paralleler Such-Loop
            if (parallel)
            {
                // The threaded analysis branch starts AnalyseMain, AnalyseSig and AnalysePara
                // together and joins all three.
                Thread analyseMain = new Thread(AnalyseMain);
                Thread analyseSig = new Thread(AnalyseSig);
                Thread analysePara = new Thread(AnalysePara);

                analyseMain.Priority = ThreadPriority.AboveNormal;
                analyseMain.Start();
                analyseSig.Priority = ThreadPriority.AboveNormal;
                analyseSig.Start();
                analysePara.Priority = ThreadPriority.AboveNormal;
                analysePara.Start();

                analyseMain.Join();
                analyseSig.Join();
                analysePara.Join();
            }
            else
            {
                // AnalyseMain runs first because it fills m_tabSSM_FBs, which AnalyseSig and
                // AnalysePara pass to CompleteDpInfo.
                AnalyseMain();
                AnalyseSig();
                AnalysePara();
            }

            //---------------------------------------------------------------------
            if (m_fbCfg != null)
            {
                // The visu data-sheet and shortcut tables are built only when a configuration was
                // supplied.
                CreateTabVisuCfgDatenblaetter();
                CreateTabVisuShortcuts();
            }
            //---------------------------------------------------------------------

            m_oSymtabCreationTempCache = null;


            // A single enumerator variable is reused for the signal merge and then the parameter
            // merge.
            IDictionaryEnumerator idenum = null;

            //#3
            //Sequentiel, und wichtig für Reihungsfolge der Hauptmap
            idenum = m_tmptabInfoSig.GetEnumerator();
            while (idenum.MoveNext())
            {
                uint i_ident = (uint)idenum.Key;
                object o_data = idenum.Value;

                // The DpData objects are added by reference, so later changes through
                // m_tmptabInfoSig also show in m_tabInfo.
                m_tabInfo.Add(i_ident, o_data);
            }

            // Parameters are merged last. A parameter ident equal to a signal ident would make Add
            // throw here.
            idenum = m_tmptabInfoPara.GetEnumerator();
            while (idenum.MoveNext())
            {
                uint i_ident = (uint)idenum.Key;
                object o_data = idenum.Value;

                m_tabInfo.Add(i_ident, o_data);
            }

            // The elapsed time is written in milliseconds with three decimals.
            string strTime = swAll.GetSplitTimeInMilliseconds().ToString("f3");
            GProTraceMsg.Debug.Send("DpInfo - Konstruktor: " + strTime + " [ms]");
        }

        #endregion

        #region public interface
        /// <summary>
        /// Dp-Wert mit übergebener Ident-Id liefern
        /// </summary>
        /// <param name="uiID"></param>
        /// <returns></returns>
        public object GetTabInfoObject(uint uiID)
        {
            // The Hashtable indexer returns null for an unknown ident, so callers get null instead
            // of an exception.
            return m_tabInfo[uiID];
        }

        public object GetListenParameterItemObject(uint uiID)
        {
            // Returns null when the ident is not a list-parameter element.
            return m_tabListenParameterItemObj[uiID];
        }

        /// <summary>
        /// Returns "" when the path table has not been built yet or the plan ID is not in it.
        /// </summary>
        public string FullPathFromPlanID(uint uiPM)
        {
            if (m_tabFullPathFromPlanID != null)
                if (m_tabFullPathFromPlanID.ContainsKey(uiPM))
                    return m_tabFullPathFromPlanID[uiPM] as string;

            return "";
        }

        /// <summary>
        /// Returns the DP-Value 
        /// </summary>
        /// <param name="uiIdDP"></param>
        /// <returns></returns>
        public IBACnet_Object Value(uint uiIdDP)
        {
            // Only DpData entries give a value; FBs, admin wrappers and raw objects give null.
            DpData data = m_tabInfo[uiIdDP] as DpData;
            if (data != null)
            {
                return data.Value as IBACnet_Object;
            }
            return null;
        }

        /// <summary>
        /// Returns the DP-Object 
        /// </summary>
        /// <param name="uiIdDP"></param>
        /// <returns></returns>
        public DpData GetDP(uint uiIdDP)
        {
            // The "as" cast already gives null for other entry types, so this returns the entry or
            // null.
            DpData data = m_tabInfo[uiIdDP] as DpData;
            if (data != null)
                return data;
            return null;
        }
        public FbData GetFB(uint uiIdFB)
        {
            // Returns null for anything that is not an FB wrapper, including unknown idents.
            FbData data = m_tabInfo[uiIdFB] as FbData;
            if (data != null)
                return data;
            return null;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="uiIdDP"></param>
        /// <returns></returns>
        public List<uint> GetIdPMfromDP(uint uiIdDP)
        {
            // Returns the plan IDs (PM) linked to a datapoint. A signal gives the plan of its
            // source FB. A parameter gives the distinct IdPM values of its connections. Anything
            // else gives an empty list, never null.
            List<uint> listIdPm = new List<uint>();

            DpData data = m_tabInfo[uiIdDP] as DpData;
            if (data != null && data.Value!=null)
            {
				IBACnet_Object objBACn = data.Value as IBACnet_Object;
				if (objBACn != null)
                {
					if (objBACn is CSaGPItemDatenpunkt)
					{
						// Source 0 means no feeding FB, so no lookup is made.
						if (data.Source != 0)//v2.4.195.95 point into 0
						{
							FbData dataFb = m_tabInfo[data.Source] as FbData;
							// Only an FB source adds a plan. A signal fed by a Modbus or
							// time-program reference entry gives an empty list here.
							if(dataFb != null)
								listIdPm.Add((uint)dataFb.Value.ID_Quelle);
						}
					}
					else if (objBACn is CSaGPItemParameter)
					{
						CSaGPItemParameter para = (CSaGPItemParameter)data.Value;
						List<CSaGPItemParameterConnection> listPara = para.EnumConnection();
						// Contains keeps each plan ID once. Two connections on plan 0x20 add 0x20
						// a single time.
						foreach (CSaGPItemParameterConnection item in listPara)
						{
							if (!listIdPm.Contains(item.IdPM))
								listIdPm.Add(item.IdPM);
						}
					}
				}

            }
            return listIdPm;
        }

        //-------------------------------------
        public Hashtable CreateTabDiagM()
        {
            // Groups FBs by station. An FB is listed when its station is non-zero, its library
            // number is 585 and it has a connection named "I2". Example: such FBs 0x10 and 0x20 at
            // station 3 give {3: [0x10, 0x20]}.
            Hashtable tabDiag = new Hashtable();

            // nur FB bearbeiten, DP der Bib-FB und FB_I2, spielen erstmal keine Rolle
            IDictionaryEnumerator idenum = m_tabInfo.GetEnumerator();
            while (idenum.MoveNext())
            {
                FbData dataFB = idenum.Value as FbData;
                if (dataFB != null)
                {
                    // FBs with station 0 are skipped even when their library number matches.
                    if (dataFB.Station != 0 && dataFB.Value.IDBibFb == 585)
                    {
                        // A null connection table, or one without "I2", leaves the FB out.
                        Hashtable tabV = m_fbCfg.FB.GetAllVerbindungenFromFB(dataFB.Value.ID);
                        if (tabV != null && tabV.ContainsKey("I2") == true)
                        {
                            // A station's list is created when its first matching FB is found.
                            if (tabDiag.ContainsKey(dataFB.Station) == false)
                                tabDiag.Add(dataFB.Station, new List<uint>());
                            List<uint> list = (List<uint>)tabDiag[dataFB.Station];
                            list.Add((uint)dataFB.Value.ID);
                        }
                    }
                }
            }

            return tabDiag;
        }

        /// <summary>
        /// Builds, or returns from cache, a map from target ident to OskarManager. For each FB with
        /// bit 0 of UseFBProperty set and an "O64" connection, every other connection that points
        /// to a datapoint with a "Visible" property is recorded. Passing true discards the cache
        /// and rebuilds it.
        /// </summary>
        public Dictionary<uint, IOskarManager> CreateTabDpToOskarFBs(bool bResetTab = false)
        {
            // Both operands are bools, so the non-short-circuit & gives the same result as &&.
            if ((m_TabDpToOskarFBs != null) & bResetTab)
            {
                m_TabDpToOskarFBs.Clear();
                m_TabDpToOskarFBs = null;
            }

            if (m_TabDpToOskarFBs != null)
                return m_TabDpToOskarFBs;

            m_TabDpToOskarFBs = new Dictionary<uint, IOskarManager>();
            IDictionaryEnumerator ide = m_tabInfo.GetEnumerator();
            while (ide.MoveNext())
            {
                FbData dataFB = ide.Value as FbData;
                if (dataFB != null)
                {
                    // Only FBs with bit 0 of UseFBProperty set are considered. A value of 2 skips
                    // the FB, while 3 includes it.
                    if ((dataFB.Value.UseFBProperty & 1) != 0)  //v2.4.92.104
                    {
                        Hashtable tabV = m_fbCfg.FB.GetAllVerbindungenFromFB(dataFB.Value.ID);
                        if (tabV != null)
                        {
                            if (tabV.ContainsKey("O64"))
                            {
                                // The "O64" entry supplies the Oskar ident for every OskarData of
                                // this FB. It is then removed from the connection table, so the
                                // loop below sees only the remaining connections.
                                int iPMfb = (int)tabV["O64"];
                                tabV.Remove("O64");
                                IDictionaryEnumerator iden2 = tabV.GetEnumerator();
                                while (iden2.MoveNext())
                                {
                                    // Only integer connection values are treated as datapoint
                                    // idents. Non-integer and null values are skipped.
                                    if (iden2.Value != null && iden2.Value is int)
                                    {
                                        DpData dataDP = GetDP((uint)(int)iden2.Value);
                                        if (dataDP != null)
                                        {
                                            if (dataDP.Value != null && dataDP.Value is IBACnet_Object)
                                            {
                                                IBACnet_Object o = (IBACnet_Object)dataDP.Value;
                                                string strVisible;
                                                // The attribute wrapper reads the BACnet properties,
                                                // including the "Visible" text used in both blocks
                                                // below.
                                                Ixririo_BACnetXmlAtt att = new Ixririo_BACnetXmlAtt(o.Properties);
                                                BACnet_Object_Type bactyp = o.Object_Type;
                                                switch (bactyp)
                                                {
                                                    // For list parameters, the Visible text is split on
                                                    // commas and the parts are assigned to elements by
                                                    // position. The first part goes to element 1,
                                                    // because WerteFeld keys start at 1. Example: "3,5"
                                                    // gives element 1 the text "3" and element 2 the
                                                    // text "5", with labels "<connection>_1" and
                                                    // "<connection>_2".
                                                    case BACnet_Object_Type.ANALOG_LIST:
                                                    case BACnet_Object_Type.BINARY_LIST:
                                                    case BACnet_Object_Type.MULTISTATE_LIST:
                                                        #region ANALOG/MULTI/BINARY_LIST
                                                        CSaGPItemListenParameter listpara = dataDP.Value as CSaGPItemListenParameter;
                                                        if (att.GetBACnetProp(out strVisible, "Visible"))
                                                        {
                                                            string[] tab = strVisible.Split(new char[] { ',' });
                                                            for (uint j = 0; j < tab.Length; j++)
                                                            {
                                                                string strEA = tab[j].Trim();
                                                                uint uildx = (uint)j + 1;
                                                                // Parts beyond the number of elements in WerteFeld
                                                                // are ignored.
                                                                if (((Hashtable)listpara.WerteFeld).ContainsKey(uildx))
                                                                {
                                                                    TabParaFieldItem parafielditem = (TabParaFieldItem)((Hashtable)listpara.WerteFeld)[uildx];
                                                                    if (!m_TabDpToOskarFBs.ContainsKey(parafielditem.ItemId))
                                                                        m_TabDpToOskarFBs.Add(parafielditem.ItemId, new OskarManager());

                                                                    OskarManager sscOskarManager = (OskarManager)m_TabDpToOskarFBs[parafielditem.ItemId];
                                                                    sscOskarManager.AddOskarData(
                                                                        new OskarManager.OskarData((uint)dataFB.Value.ID, (uint)iPMfb, iden2.Key + "_" + (uildx).ToString(), strEA));
                                                                }
                                                            }
                                                        }
                                                        #endregion
                                                        break;
                                                }

                                                #region alle Typen
                                                // Every datapoint type, list types included, also
                                                // gets one entry keyed by its own object identifier,
                                                // carrying the full Visible text.
                                                if (att.GetBACnetProp(out strVisible, "Visible"))
                                                {
                                                    if (!m_TabDpToOskarFBs.ContainsKey(o.Object_Identifier))
                                                        m_TabDpToOskarFBs.Add(o.Object_Identifier, new OskarManager());

                                                    OskarManager sscOskarManager = (OskarManager)m_TabDpToOskarFBs[o.Object_Identifier];
                                                    sscOskarManager.AddOskarData(
                                                        new OskarManager.OskarData((uint)dataFB.Value.ID, (uint)iPMfb, (string)iden2.Key, strVisible));
                                                }
                                                #endregion
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return m_TabDpToOskarFBs;
        }
        /// <summary>
        /// Builds, or returns from cache, a map from object identifier or list-element ItemId to a
        /// role number. The number comes from the "Benutzerrolle" property, from the list
        /// parameter's role info, or from the default security role.
        /// </summary>
        public Dictionary<uint, int> CreateTabDpToRole(bool bResetTab = false)
        {
            if ((m_TabDpToRole != null) & bResetTab)
            {
                m_TabDpToRole.Clear();
                m_TabDpToRole = null;
            }

            if (m_TabDpToRole != null)
                return m_TabDpToRole;

            m_TabDpToRole = new Dictionary<uint, int>();
            // These pairs are passed by ref to GenerateRoleInfo, and the list-level role is read
            // from kvpRoleListPara afterwards. They persist across loop iterations.
            KeyValuePair<string, int> kvpRoleListPara = default(KeyValuePair<string, int>);
            KeyValuePair<string, int> kvpRoleItems = default(KeyValuePair<string, int>);

            IDictionaryEnumerator ide = m_tabInfo.GetEnumerator();
            while (ide.MoveNext())
            {
                DpData dataDP = ide.Value as DpData;
                if (dataDP != null && dataDP.Value != null && dataDP.Value is IBACnet_Object)
                {
                    IBACnet_Object o = (IBACnet_Object)dataDP.Value;
                    Ixririo_BACnetXmlAtt att = new Ixririo_BACnetXmlAtt(o.Properties);
                    // Read for every datapoint. Only the default branch of the second switch uses
                    // it.
                    string strRole = att.GetBACnetProp("Benutzerrolle").Trim();
                    BACnet_Object_Type bactyp = o.Object_Type;
                    switch (bactyp)
                    {
                        case BACnet_Object_Type.ANALOG_LIST:
                        case BACnet_Object_Type.BINARY_LIST:
                        case BACnet_Object_Type.MULTISTATE_LIST:
                            #region ANALOG/MULTI/BINARY_LIST
                            CSaGPItemListenParameter listpara = dataDP.Value as CSaGPItemListenParameter;
                            // Returns role pairs keyed by element index, where key 0 holds a role
                            // for the whole list.
                            var tabmlpID = listpara.GenerateRoleInfo(ref kvpRoleListPara, ref kvpRoleItems); //v2.4.96
                            // More than one entry means per-element roles. The list itself gets
                            // the list-level role, and each element gets its own entry or the
                            // default. Example: entries {0, 2} on three elements give element 2
                            // its own role and elements 1 and 3 the default.
                            if (tabmlpID.Count > 1)
                            {
                                if(!m_TabDpToRole.ContainsKey(((CSaGPItemParameter)listpara).ID))
                                    m_TabDpToRole.Add(((CSaGPItemParameter)listpara).ID, kvpRoleListPara.Value);

                                for (uint i = 1; i <= ((Hashtable)listpara.WerteFeld).Count; i++)
                                {
                                    // Element indexes run 1..Count, matching the WerteFeld keys.
                                    int iRole = tabmlpID.ContainsKey((int)i) ? tabmlpID[(int)i].Value : GrafProSecurityRoles.GetSecRoleDefault.Value;

                                    TabParaFieldItem parafielditem = (TabParaFieldItem)((Hashtable)listpara.WerteFeld)[i];
                                    if (!m_TabDpToRole.ContainsKey(parafielditem.ItemId))
                                        m_TabDpToRole.Add(parafielditem.ItemId, iRole);
                                }
                            }
                            else
                            {
                                // With one entry or none, the role under key 0, or the default,
                                // applies to the list and all its elements. A single entry under
                                // key 2 therefore still gives everything the default.
                                int iRoleLP = (tabmlpID.ContainsKey(0)) ? tabmlpID[0].Value : GrafProSecurityRoles.GetSecRoleDefault.Value;
                                if (!m_TabDpToRole.ContainsKey(((CSaGPItemParameter)listpara).ID))
                                    m_TabDpToRole.Add(((CSaGPItemParameter)listpara).ID, iRoleLP);

                                for (uint i = 1; i <= ((Hashtable)listpara.WerteFeld).Count; i++)
                                {
                                    TabParaFieldItem parafielditem = (TabParaFieldItem)((Hashtable)listpara.WerteFeld)[i];
                                    if (!m_TabDpToRole.ContainsKey(parafielditem.ItemId))
                                        m_TabDpToRole.Add(parafielditem.ItemId, iRoleLP);
                                }
                            }
                            #endregion
                            break;
                    }
                    #region ..
                    // The second switch handles the non-list types. The list types were already
                    // handled above and have no empty-string fallback here.
                    switch (bactyp)
                    {
                        case BACnet_Object_Type.ANALOG_LIST:
                        case BACnet_Object_Type.BINARY_LIST:
                        case BACnet_Object_Type.MULTISTATE_LIST:
                            #region ANALOG/MULTI/BINARY_LIST
                            //verschoben, im LIST-Block oben
                            #endregion
                            break;
                        default:
                            #region DEFAULT 
                            // An empty or blank Benutzerrolle gives the default role; otherwise
                            // the text is converted with GpConvert.ToInt.
                            int iRole = (strRole.Length > 0) ? IXRIRIO.E33_Utils.GpConvert.ToInt(strRole) : GrafProSecurityRoles.GetSecRoleDefault.Value;

                            // The first writer of an ident wins, so a later datapoint cannot
                            // override a role already stored.
                            if (!m_TabDpToRole.ContainsKey(o.Object_Identifier))
                                m_TabDpToRole.Add(o.Object_Identifier, iRole);
                            #endregion
                            break;
                    }
                    #endregion
                }
            }
            return m_TabDpToRole;
        }

        /// <summary>
        /// Builds, or returns from cache, a map from ident to scroll step. Only ANALOG_LIST
        /// elements and ANALOG_VALUE objects get entries; every other type is skipped.
        /// </summary>
        public Dictionary<uint, double> CreateTabDpToScrollSchritt(bool bResetTab = false)
        {
            if ((m_TabDpToScrollSchritt != null) & bResetTab)
            {
                m_TabDpToScrollSchritt.Clear();
                m_TabDpToScrollSchritt = null;
            }

            if (m_TabDpToScrollSchritt != null)
                return m_TabDpToScrollSchritt;

            m_TabDpToScrollSchritt = new Dictionary<uint, double>();
            IDictionaryEnumerator ide = m_tabInfo.GetEnumerator();
            while (ide.MoveNext())
            {
                DpData dataDP = ide.Value as DpData;
                if (dataDP != null && dataDP.Value != null && dataDP.Value is IBACnet_Object)
                {
                    IBACnet_Object o = (IBACnet_Object)dataDP.Value;
                    Ixririo_BACnetXmlAtt att = new Ixririo_BACnetXmlAtt(o.Properties);
                    BACnet_Object_Type bactyp = o.Object_Type;
                    switch (bactyp)
                    {
                        // Among the list types, only ANALOG_LIST is handled. Binary and multistate
                        // lists get no scroll step.
                        case BACnet_Object_Type.ANALOG_LIST:
                            #region LIST..
                            CSaGPItemListenParameter listpara = dataDP.Value as CSaGPItemListenParameter;
                            Dictionary<int, object> tabss = listpara.GenerateScrollSchrittInfo();
                            // Per-element steps are used when there are several entries or the
                            // only entry is not key 0. Example: {0: …} takes the whole-list
                            // branch, while {2: …} gives only element 2 an entry.
                            if (tabss.Count > 1 || (tabss.Count == 1 && !tabss.ContainsKey(0)))
                            {
                                for (uint i = 1; i <= ((Hashtable)listpara.WerteFeld).Count; i++)
                                {
                                    if (tabss.ContainsKey((int)i))
                                    {
                                        // 0.1 is the fallback when the stored value is not a
                                        // KeyValuePair<string, double>, because the cast then
                                        // throws and the exception is discarded.
                                        double dScrollSchritt = 0.1;
                                        try
                                        {
                                            dScrollSchritt = ((KeyValuePair<string, double>)tabss[(int)i]).Value;
                                        }
                                        catch (Exception ex) { }

                                        TabParaFieldItem parafielditem = (TabParaFieldItem)((Hashtable)listpara.WerteFeld)[i];
                                        if (!m_TabDpToScrollSchritt.ContainsKey(parafielditem.ItemId))
                                            m_TabDpToScrollSchritt.Add(parafielditem.ItemId, dScrollSchritt);
                                    }
                                }
                            }
                            else
                            {
                                //v2.4.96: LIST mit einem ss
                                if (tabss.ContainsKey(0))
                                {
                                    // A single step under key 0 applies to every element of the
                                    // list. With no entries at all, the list's elements get
                                    // nothing.
                                    double dScrollSchritt = 0.1;
                                    try
                                    {
                                        dScrollSchritt = ((KeyValuePair<string, double>)tabss[0]).Value;
                                    }
                                    catch (Exception ex) { }

                                    // The loop covers WerteFeld keys 1..Count, as in the
                                    // per-element branch.
                                    for (uint i = 1; i <= ((Hashtable)listpara.WerteFeld).Count; i++)
                                    {
                                        TabParaFieldItem parafielditem = (TabParaFieldItem)((Hashtable)listpara.WerteFeld)[i];
                                        if (!m_TabDpToScrollSchritt.ContainsKey(parafielditem.ItemId))
                                            m_TabDpToScrollSchritt.Add(parafielditem.ItemId, dScrollSchritt);
                                    }
                                }
                            }
                            #endregion
                            break;
                        // An ANALOG_VALUE uses its own "ScrollSchritt" property when present,
                        // otherwise the global default step.
                        case BACnet_Object_Type.ANALOG_VALUE:
                            #region ANALOG_VALUE
                            double dScrollSchrittAV = 0.1;
                            if (att.IsBACnetPropAvailable("ScrollSchritt"))
                                dScrollSchrittAV = IXRIRIO.E33_Utils.GpConvert.ToDouble(att.GetBACnetProp("ScrollSchritt"));
                            else
                                dScrollSchrittAV = GrafProScrollSchritte.GetDefaultScrollSchritt.Value;

                            // Keyed by the object identifier, so repeated identifiers keep the
                            // first step.
                            if (!m_TabDpToScrollSchritt.ContainsKey(o.Object_Identifier))
                                m_TabDpToScrollSchritt.Add(o.Object_Identifier, dScrollSchrittAV); 
                            #endregion
                            break;
                    }
                }
            }
            return m_TabDpToScrollSchritt;
        }

        //-------------------------------------
        public object CheckModbus()
        {
            // The group is created on the first finding only, so null means no Modbus problem was
            // found.
            CheckGroup grp = null;
            CheckItem ch = null;

            IDictionaryEnumerator idenum = m_tabInfo.GetEnumerator();
            while (idenum.MoveNext())
            {
                uint uiIdent = (uint)idenum.Key;
                ModbusData data = idenum.Value as ModbusData;
                if (data != null)
                {
                    // Only Modbus references at a non-zero station, that is on a project plan, are
                    // checked.
                    if (data.Station != 0)
                    {//ungleich 0, es interessieren nur Projektmodbusobjekte

                        // A linked reference is an error when it is not wired to a datapoint
                        // (GProDpID 0). An unlinked reference is always a warning; the message
                        // depends on whether it is wired.
                        CSaGProAdminObjekte.ItemModbusObjects modbus = m_tabLinkedAdmin.LinkedModbus[uiIdent] as CSaGProAdminObjekte.ItemModbusObjects;
                        if (modbus != null)
                        {
                            if (data.Value.GProDpID == 0)
                            {
                                if (grp == null)
                                    grp = new CheckGroup("DataConsistencyCheck.GroupModbus");

                                // AdminObj is indexed by int, so the uint ident is cast.
                                // BuildCheckItemFromAdmin returns null when the lookup gives null.
                                ch = BuildCheckItemFromAdmin(m_fbCfg.AdminObj[(int)uiIdent], "Konsistenz.NichtVerschalteteMobusRef", CheckTyp.Error);

                                if (ch != null)
                                    grp.Add(ch);
                            }
                        }
                        else
                        {
                            if (data.Value.GProDpID != 0)
                            {
                                if (grp == null)
                                    grp = new CheckGroup("DataConsistencyCheck.GroupModbus");

                                ch = BuildCheckItemFromAdmin(m_fbCfg.AdminObj[(int)uiIdent], "Konsistenz.NichtZugeordneteMobusRef", CheckTyp.Warning);

                                if (ch != null)
                                    grp.Add(ch);
                            }
                            else
                            {
                                if (grp == null)
                                    grp = new CheckGroup("DataConsistencyCheck.GroupModbus");

                                ch = BuildCheckItemFromAdmin(m_fbCfg.AdminObj[(int)uiIdent], "Konsistenz.NichtZugeordneteUndVerschalteteMobusRef", CheckTyp.Warning);

                                if (ch != null)
                                    grp.Add(ch);
                            }
                        }
                    }
                }
            }

            return grp;
        }

        public object CheckModbusSlaveDP()
        {
            // Returns null when no Modbus-slave datapoint breaks the state-count rule.
            CheckGroup grp = null;
            CheckItem ch = null;

            IDictionaryEnumerator idenum = m_tabInfo.GetEnumerator();
            while (idenum.MoveNext())
            {
                DpData data = idenum.Value as DpData;
                if (data != null)
                {
                    IBACnet_Object obj = data.Value as IBACnet_Object;
                    if (obj != null)
                    {
                        // Only datapoints marked as Modbus slaves are checked.
                        if (obj.IsModbusSlave)
                        {
                            IXRIRIO.GrafPro.BACnet.Ixririo_BACnetXmlAtt att = new IXRIRIO.GrafPro.BACnet.Ixririo_BACnetXmlAtt(obj.Properties);

                            // The switch uses the attribute's type name. Binary, analog and their
                            // list forms pass without findings; only multistate types are checked.
                            switch (att.Name)
                            {
                                case "BINARY_LIST":
                                case "ANALOG_LIST":
                                    break;
                                case "ANALOG_VALUE":
                                case "BINARY_VALUE":
                                    break;
                                case "MULTISTATE_LIST":
                                case "MULTISTATE_VALUE":
                                    #region Consistance -> MULTISTATE_LIST, MULTISTATE_VALUE
                                    // The number of states decides whether they fit in the
                                    // register mapping.
                                    int iM_States = IXRIRIO.E33_Utils.GpConvert.ToInt(att.M_States);

                                    bool bModbusUseRegCL = IXRIRIO.E33_Utils.GpConvert.ToBool(att.GetBACnetProp("ModbusUseRegCL"));

                                    // The limit applies only when ModbusUseRegCL is set. Without
                                    // ModbusErw, more than 2 states give a warning; with it, more
                                    // than 4 do. Example: 3 states warn without ModbusErw and pass
                                    // with it.
                                    if (bModbusUseRegCL)
                                    {
                                        bool bModbusErw = IXRIRIO.E33_Utils.GpConvert.ToBool(att.GetBACnetProp("ModbusErw"));
                                        if (!bModbusErw)
                                        {
                                            if (iM_States > 2)
                                            {
                                                if (grp == null)
                                                    grp = new CheckGroup("DataConsistencyCheck.GroupModbusSlave");
                                                // The message carries the identifier as eight hex
                                                // digits without a prefix, plus the object name.
                                                string strmsg = "Konsistenz.ModbusSlaveAbbildungFehlerhaft".Translate(obj.Object_Identifier.ToString("X8"), obj.Object_Name);
                                                ch = new CheckItem(CheckTyp.Warning, strmsg);
                                                ch.ID = obj.Object_Identifier;
                                                ch.Do = WhatCanIDo.selectInExplorer;
                                                grp.Add(ch);
                                            }
                                        }
                                        else
                                        {
                                            if (iM_States > (4))
                                            {
                                                if (grp == null)
                                                    grp = new CheckGroup("DataConsistencyCheck.GroupModbusSlave");
                                                string strmsg = "Konsistenz.ModbusSlaveAbbildungFehlerhaft".Translate(obj.Object_Identifier.ToString("X8"), obj.Object_Name);
                                                ch = new CheckItem(CheckTyp.Warning, strmsg);
                                                ch.ID = obj.Object_Identifier;
                                                ch.Do = WhatCanIDo.selectInExplorer;
                                                grp.Add(ch);
                                            }
                                        }
                                    }
                                    #endregion
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }

            return grp;
        }

        //-------------------------------------
        public object CheckZpgmRef()
        {
            // Returns null when no reference produced a finding.
            CheckGroup grp = null;
            CheckItem ch = null;

            // Each entry maps an admin ident to a pair whose Value is the plan ID of the
            // reference. Only that plan ID is used here.
            Dictionary<uint, KeyValuePair<uint, uint>> tabRefZpgm = m_fbCfg.AdminObj.GetTabRefZeitprogramme(false);

            IDictionaryEnumerator idenum = (IDictionaryEnumerator)tabRefZpgm.GetEnumerator();
            while (idenum.MoveNext())
            {
                uint uiIdent = (uint)idenum.Key;
                KeyValuePair<uint, uint> kvp = (KeyValuePair<uint, uint>)idenum.Value;

                uint uiPlaneIDZentAG = (uint)kvp.Value;
                // References on plans missing from the station table are skipped.
                if (m_tabPlanIdToStationNr.ContainsKey(uiPlaneIDZentAG))
                {
                    uint uiStationZentAG = (uint)m_tabPlanIdToStationNr[uiPlaneIDZentAG];
                    // A reference whose plan lies at a non-zero station produces a warning; a plan
                    // at station 0 produces none.
                    if (uiStationZentAG != 0)
                    {
                        if (grp == null)
                            grp = new CheckGroup("DataConsistencyCheck.GroupZpgmRef");

                        ch = BuildCheckItemFromAdmin(m_fbCfg.AdminObj[(int)uiIdent], "Konsistenz.NichtVerschalteteZpgmRef", CheckTyp.Warning);
                        if (ch != null)
                            grp.Add(ch);
                    }
                }
            }

            return grp;
        }


        //-------------------------------------
        public object CheckZpgmRefUse(ref CheckGroup grp)
        {
            // Adds to the caller's group, creating it on the first finding, and returns that same
            // group. A non-null group passed in therefore collects findings across calls.
            CheckItem ch = null;

            // Reads the current project and the global station list instead of m_fbCfg. A fresh
            // admin-object helper is built from the project's FbCfg and DataSet.
            Anlage anlage = Daten.CurrentProjekt;
            IXRIRIO.TimeprogrammEditor.ScheduleInfo.Data zpinfo = new IXRIRIO.TimeprogrammEditor.ScheduleInfo.Data();
            CSaGProAdminObjekte objadmin = new CSaGProAdminObjekte(anlage.FbCfg, anlage.DataSetProjekt);
            // Requested with true, unlike CheckZpgmRef. The pairs map a reference datapoint Id to
            // its plan ID.
            Dictionary<uint, KeyValuePair<uint, uint>> tabRefZpgm = m_fbCfg.AdminObj.GetTabRefZeitprogramme(true);

            Automationsstationen stations = E33_Utils.GrafPro.Globals.AS_Liste as Automationsstationen;
            for (int j = 0; j < stations.Count; j++)
            {
                // Stations without a CPU are skipped, because the station number is read from the
                // CPU device.
                if (stations[j].Zentralgeraet.Cpu == null)
                    continue;

                uint uiStation = (uint)((XML_Geraet)stations[j].Zentralgeraet.Cpu).StationUInt;

                // The time-program references of one station are collected; each value is an
                // ItemAssignment wrapping a binary reference datapoint.
                zpinfo.TabRefZpgm = objadmin.GetTabAllRefZeitprogrammFromStation(uiStation);

                foreach (DictionaryEntry item in zpinfo.TabRefZpgm)
                {
                    //ist nur der Timeprogramm_Part
                    CSaGPItemBinRefDP item5 = (CSaGPItemBinRefDP)((E33_Utils.GrafPro.ItemAssignment)item.Value).Item;
                    // A reference counts as used when at least one schedule's reference list names
                    // its Id, compared on the lower 24 bits.
                    List<uint> listIdScheduleFromZpRef = GetIdScheduleFromZpRefId(((CSaGPItemDatenpunkt)item5).Id);

                    //v2.4.158 - Bug 913
                    //FB 0x0014911_0x00 wird verwendet, aber wird im Pop-up nicht angezeigt bei nicht verwendeten RefZeitprogrammFb
                    if (listIdScheduleFromZpRef.Count == 0)
                    {
                        uint uiPlaneIDnotUsedRef=0;
                        foreach (KeyValuePair<uint, KeyValuePair<uint, uint>> test in tabRefZpgm)
                        {
                            KeyValuePair<uint, uint> kvp = (KeyValuePair<uint, uint>)test.Value;
                            if ((uint)kvp.Key == ((CSaGPItemDatenpunkt)item5).Id)
                            {
                                uiPlaneIDnotUsedRef = (uint)kvp.Value;
                            }
                        }

                        if (grp == null)
                            grp = new CheckGroup("DataConsistencyCheck.GroupZpgmRef");
                        // FB 0x00002C44_0x02 wird nicht mehr verwendet, Zentralgeräteplan fehlt Admin.101B0100 (kann korrigiert werden)

                        string strPath = FullPathFromPlanID(uiPlaneIDnotUsedRef);
                        string strMessage = "Konsistenz.NichtVerwendeteZpgmRef".Translate(((CSaGPItemDatenpunkt)item5).Name, strPath);
                        ch = new CheckItem(CheckTyp.Warning, strMessage);

                        // The item takes the reference datapoint's ID and asks to be selected in
                        // the explorer.
                        ch.ID = (uint)((CSaGPItemDatenpunkt)item5).ID;
                        ch.Do = WhatCanIDo.selectInExplorer;
                        if (ch != null)
                            grp.Add(ch);
                    }
                }


            }
            return grp;
        }

        //-------------------------------------
        public object CheckZpgmUse()
        {
            // Zeitpläne ohne Objektreferenzen melden

            CheckGroup grp = null;
            // Returns null when every schedule has at least one object reference.
            CheckItem ch = null;

            Anlage anlage = Daten.CurrentProjekt;
            // Reads the current project's schedules, not those of m_fbCfg.
            List<CSaGPItemSchedule> listSchedules = anlage.FbCfg.Schedule.GetListAllSchedule();
            if (listSchedules != null)
            {
                foreach (CSaGPItemSchedule schedule in listSchedules)
                {
                    string strRef = schedule.ListOfObjectPropertyReferences;
                    // A schedule is reported when its reference list is null, empty or begins with
                    // "()".
                    if (String.IsNullOrEmpty(strRef) || (!String.IsNullOrEmpty(strRef) && strRef.Substring(0, 2) == "()"))
                    {
                        if (grp == null)
                            grp = new CheckGroup("DataConsistencyCheck.GroupZpgmUse");
                        // The schedule ID is written as "0x" plus eight hex digits in the detail
                        // text.
                        string strMessage = "DataConsistencyCheck.GroupZpgmUseDetail".Translate(String.Format("0x{0}", schedule.ID.ToString("X8")));
                        ch = new CheckItem(CheckTyp.Warning, strMessage);
                        ch.ID = (uint)schedule.ID;
                        ch.Do = WhatCanIDo.selectScheduleInExplorer;
                        if (ch != null)
                            grp.Add(ch);
                    }
                }
            }
            return grp;
        }

        //-------------------------------------
        public List<Object> CheckInvalidDpNameLength(IXRIRIO.E33_Utils.GrafPro.SaValidCharSet oValidChar)
        {
            // Returns the DpData wrappers, not the idents, of datapoints whose Object_Name is
            // longer than the allowed maximum. A name exactly MaxLen long passes.
            List<Object> tabDpInvalidNameLength = new List<Object>();

            IDictionaryEnumerator ide = m_tabInfo.GetEnumerator();
            while (ide.MoveNext())
            {
                DpData dataDP = ide.Value as DpData;
                if (dataDP != null && dataDP.Value != null && dataDP.Value is IBACnet_Object)
                {
                    IBACnet_Object o = (IBACnet_Object)dataDP.Value;

                    if (o.Object_Name.Length > oValidChar.MaxLen)
                        tabDpInvalidNameLength.Add(dataDP);
                }
            }

            return tabDpInvalidNameLength;
        }

        //-------------------------------------
        public bool IsModbus(uint uiIdDP)
        {
            // Unknown idents and non-datapoint entries give false.
            DpData data = m_tabInfo[uiIdDP] as DpData;
            if (data != null)
            {
                return data.IsUsedWithModbus;
            }
            return false;
        }

        //-------------------------------------
        public bool IsBACnet(uint uiIdDP)
        {
            // The flag comes from the wrapped BACnet object; a datapoint without an object gives
            // false.
            DpData data = m_tabInfo[uiIdDP] as DpData;
            if (data != null)
            {
                IBACnet_Object o = data.Value as IBACnet_Object;
                if (o != null)
                    return o.IsBACnet;
            }
            return false;
        }

        public bool IsUsedAtStation(uint uiIdDP, uint uiStation)
        {
            // Tests only the stations recorded for the datapoint. A calendar answers against the
            // shared schedule-station set.
            DpData data = m_tabInfo[uiIdDP] as DpData;
            if (data != null)
            {
                return data.TabValueUsedInStation.ContainsKey(uiStation);
            }
            return false;
        }

        public Hashtable UsedAtStation(uint uiIdDP)
        {
            DpData data = m_tabInfo[uiIdDP] as DpData;
            if (data != null)
            {
                // Returns a copy, so the caller can change the result without touching the index.
                // Non-datapoints give null.
                Hashtable tab = new Hashtable(data.TabValueUsedInStation);
                return tab;
            }
            return null;
        }

        /// <summary>
        /// Lists the stations where a datapoint is used, with the source FB's station first. A
        /// list-parameter element is resolved to its owning list parameter. Unknown idents give
        /// null.
        /// </summary>
        public List<uint> UsedAtStationList(uint uiIdDP)
        {
            DpData data = m_tabInfo[uiIdDP] as DpData;
            if (data == null)
            {
                //v2.4.96
                //Listenparameter hat bereits ein Objekt im Hash
                object objListPara = m_tabListenParameterItemObj[uiIdDP];
                // Element idents are not in m_tabInfo themselves. Their table entry supplies the
                // owning list's ident, whose DpData is then used.
                if (objListPara != null && objListPara is KeyValuePair<uint,TabParaFieldItem>)
                {
                    KeyValuePair<uint,TabParaFieldItem> tab = (KeyValuePair<uint, TabParaFieldItem>)objListPara;
                    uint uiItemID = tab.Key;
                    
                    data = m_tabInfo[uiItemID] as DpData;
                }
            }

            if (data != null)
            {
                //statt IList<uint> als List<uint> v2.4.96
                uint uiSource = 0;
                // Only an FB source gives a source station. A Modbus or time-program reference
                // source leaves uiSource at 0.
                if (data.Source != 0)
                {
                    FbData dataFB = m_tabInfo[data.Source] as FbData;
                    if (dataFB != null)
                        uiSource = (uint)dataFB.Station;
                }

                List<uint> liste = new List<uint>();
                // Without a source station, the list starts with 0.
                if (uiSource == 0)
                    liste.Add(0);
                IDictionaryEnumerator idenum = data.TabValueUsedInStation.GetEnumerator();
                while (idenum.MoveNext())
                {
                    uint uiStation = (uint)idenum.Key;
                    //Sonderbehandlung für Standort der Quelle
                    if (uiStation == uiSource && uiSource != 0)
                    {
                        if (liste.Count == 0)
                            liste.Add(uiStation);
                        else
                            liste.Insert(0, uiStation);
                    }
                    else
                        liste.Add(uiStation);
                }

                return liste;
            }
            return null;
        }


        public string GetIpAdresseFromDP(uint uiIdDP)
        {
            // Returns "" when no station gives a valid IP address.
            string strIP = "";

            DpData data = m_tabInfo[uiIdDP] as DpData;

            if (data != null && data.Value != null)
            {
                if (data.Value is CSaGPItemDatenpunkt)
                {
                    // The source may be any station-bearing wrapper, not only an FB. Source 0
                    // looks up key 0 and normally gets null.
                    IStationData station = m_tabInfo[data.Source] as IStationData;
                    if (station != null)
                    {
                        //der Source muss nicht der Standort sein !
                        uint uiStation = station.Station;

                        string strStation = GetIpAdresseFromStation(uiStation);
                        // A station address counts only when it passes the IP format check.
                        // Otherwise the method goes on to return "".
                        if (E33_Utils.TypeCheck.IsIpAddr(strStation))
                            return strStation;
                    }
                }
                else
                {
                    if (data.Value is CSaGPItemParameter)
                    {
                        //alle Destination...
                        var eProjectTreat = data.TabValueUsedInStation.GetEnumerator();
                        // A parameter returns the first station address, in table enumeration
                        // order, that is a valid IP.
                        while (eProjectTreat.MoveNext())
                        {
                            uint uiStation = (uint)eProjectTreat.Key;
                            string strStation = GetIpAdresseFromStation(uiStation);
                            if (E33_Utils.TypeCheck.IsIpAddr(strStation))
                                return strStation;
                        }
                    }
                }
            }
            return strIP;
        }

        #region Export
        /// <summary>
        /// Import/Export, v2.3.9: Beginn der Implementierung
        /// </summary>
        public Hashtable CompleteTabWithExportedDP(Hashtable tab, Hashtable tabLastImported)
        {
            // Tracks, per plan, which datapoint Ids have already been handled. Each Id is
            // considered at most once per plan, however many paths lead to it.
            Hashtable tabActualDPVisibility = new Hashtable();

            IDictionaryEnumerator ide = m_tabInfo.GetEnumerator();
            while (ide.MoveNext())
            {
                // Fills the caller's per-plan lists with export-flagged datapoints. Signals are
                // sorted to the plan of their source; parameters go to the plan of each
                // destination. Datapoints listed in tabLastImported are marked as handled but not
                // added again.
                DpData dataDP = ide.Value as DpData;
                if (dataDP != null && dataDP.Value != null)
                {
                    //DP-Signalkanal, durchaus auch parameter mit Kanal
                    if(dataDP.Value is CSaGPItemDatenpunkt)
                    {
                        // Signals are assigned through their source. FB sources use ID_Quelle as
                        // the plan; Modbus and time-program reference sources use their PlanID.
                        object obj = m_tabInfo[dataDP.Source];
                        if (obj != null && obj is FbData)
                        {
                            FbData dataFB = (FbData)obj;
                            // The per-plan set is created before the caller's list is checked, so
                            // plans without a list in tab still get an empty set.
                            if (!tabActualDPVisibility.ContainsKey((uint)dataFB.Value.ID_Quelle))
                                tabActualDPVisibility.Add((uint)dataFB.Value.ID_Quelle, new Hashtable());

                            // Plans for which the caller supplied no list are skipped.
                            List<ItemDpVisuGrid> list = tab[(uint)dataFB.Value.ID_Quelle] as List<ItemDpVisuGrid>;
                            if (list != null)
                            {
                                Hashtable tabActDpPerNode = (Hashtable)tabActualDPVisibility[(uint)dataFB.Value.ID_Quelle];
                                if (!tabActDpPerNode.ContainsKey(((CSaGPItemDatenpunkt)dataDP.Value).Id))
                                {
                                    CSaGPItemDatenpunkt item = (CSaGPItemDatenpunkt)dataDP.Value;
                                    Ixririo_BACnetXmlAtt att = new Ixririo_BACnetXmlAtt(item.Properties);
                                    // Only datapoints with the export flag set are considered.
                                    if (att.Export)
                                    {
                                        // A null tabLastImported means nothing was imported
                                        // before, so every exported datapoint is appended.
                                        if(tabLastImported==null || !tabLastImported.ContainsKey(item.Id))
                                        {
                                            string strComment = item.Kommentar.TranslateCond();
                                            ItemDpVisuGrid tmp = new ItemDpVisuGrid(-1, item.Id, item.Name, strComment);
                                            list.Add(tmp);
                                        }
                                        // The Id is recorded even when it was skipped as already
                                        // imported, so later sightings on the same plan are
                                        // skipped too.
                                        tabActDpPerNode.Add(item.Id, null);
                                    }
                                }
                            }
                        }
                        else if (obj != null && obj is ModbusData)
                        {
                            // Modbus-sourced signals follow the same steps, keyed by the Modbus
                            // object's PlanID.
                            ModbusData dataModbus = (ModbusData)obj; 
                            if (!tabActualDPVisibility.ContainsKey(dataModbus.Value.PlanID))
                                tabActualDPVisibility.Add(dataModbus.Value.PlanID, new Hashtable());

                            List<ItemDpVisuGrid> list = tab[dataModbus.Value.PlanID] as List<ItemDpVisuGrid>;
                            if (list != null)
                            {
                                Hashtable tabActDpPerNode = (Hashtable)tabActualDPVisibility[dataModbus.Value.PlanID];
                                if (!tabActDpPerNode.ContainsKey(((CSaGPItemDatenpunkt)dataDP.Value).Id))
                                {
                                    CSaGPItemDatenpunkt item = (CSaGPItemDatenpunkt)dataDP.Value;
                                    Ixririo_BACnetXmlAtt att = new Ixririo_BACnetXmlAtt(item.Properties);
                                    if (att.Export)
                                    {
                                        if (tabLastImported == null || !tabLastImported.ContainsKey(item.Id))
                                        {
                                            string strComment = item.Kommentar.TranslateCond();
                                            ItemDpVisuGrid tmp = new ItemDpVisuGrid(-1, item.Id, item.Name, strComment);
                                            list.Add(tmp);
                                        }
                                        tabActDpPerNode.Add(item.Id, null);
                                    }
                                }
                            }
                        }
                        else if (obj != null && obj is ZpRefData)
                        {
                            // Time-program reference sources follow the same steps, keyed by their
                            // PlanID.
                            ZpRefData dataModbus = (ZpRefData)obj;
                            if (!tabActualDPVisibility.ContainsKey(dataModbus.Value.PlanID))
                                tabActualDPVisibility.Add(dataModbus.Value.PlanID, new Hashtable());

                            List<ItemDpVisuGrid> list = tab[dataModbus.Value.PlanID] as List<ItemDpVisuGrid>;
                            if (list != null)
                            {
                                Hashtable tabActDpPerNode = (Hashtable)tabActualDPVisibility[dataModbus.Value.PlanID];
                                if (!tabActDpPerNode.ContainsKey(((CSaGPItemDatenpunkt)dataDP.Value).Id))
                                {
                                    CSaGPItemDatenpunkt item = (CSaGPItemDatenpunkt)dataDP.Value;
                                    Ixririo_BACnetXmlAtt att = new Ixririo_BACnetXmlAtt(item.Properties);
                                    if (att.Export)
                                    {
                                        if (tabLastImported == null || !tabLastImported.ContainsKey(item.Id))
                                        {
                                            string strComment = item.Kommentar.TranslateCond();
                                            ItemDpVisuGrid tmp = new ItemDpVisuGrid(-1, item.Id, item.Name, strComment);
                                            list.Add(tmp);
                                        }
                                        tabActDpPerNode.Add(item.Id, null);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A signal with any other kind of source is only traced, with its Id
                            // in hex, and not exported.
                            GProTraceTcpIp.Debug.Send("CompleteTabWithExportedDP: invalid CSaGPItemDatenpunkt <0x" + ((CSaGPItemDatenpunkt)dataDP.Value).Id.ToString("X8") + ">");
                        }
                    }
                    //Ausgangs-Sig-Para (kann auch Kanal haben - Export-Flag?!)
                    else if (dataDP.Value is CSaGPItemParameter)
                    {
                        // A parameter is exported into the list of every plan where a dependent
                        // entry lies, so one parameter can appear under several plans but only
                        // once per plan.
                        IDictionaryEnumerator idb = dataDP.Destination.GetEnumerator();
                        while (idb.MoveNext())
                        {
                            uint uiIdent = (uint)idb.Key;

                            // Destination idents are looked up in the main index, and the branch
                            // is chosen by the wrapper type found.
                            object obj = m_tabInfo[uiIdent];
                            if (obj != null && obj is FbData)
                            {
                                FbData dataFB = (FbData)obj;
                                if (!tabActualDPVisibility.ContainsKey((uint)dataFB.Value.ID_Quelle))
                                    tabActualDPVisibility.Add((uint)dataFB.Value.ID_Quelle, new Hashtable());

                                List<ItemDpVisuGrid> list = tab[(uint)dataFB.Value.ID_Quelle] as List<ItemDpVisuGrid>;
                                if (list != null)
                                {
                                    Hashtable tabActDpPerNode = (Hashtable)tabActualDPVisibility[(uint)dataFB.Value.ID_Quelle];
                                    if (!tabActDpPerNode.ContainsKey(((CSaGPItemParameter)dataDP.Value).Id))
                                    {
                                        CSaGPItemParameter item = (CSaGPItemParameter)dataDP.Value;
                                        Ixririo_BACnetXmlAtt att = new Ixririo_BACnetXmlAtt(item.Properties);
                                        if (att.Export)
                                        {
                                            if (tabLastImported == null || !tabLastImported.ContainsKey(item.Id))
                                            {
                                                string strComment = item.Kommentar.TranslateCond();
                                                ItemDpVisuGrid tmp = new ItemDpVisuGrid(-1, item.Id, item.Name, strComment);
                                                list.Add(tmp);
                                            }
                                            tabActDpPerNode.Add(item.Id, null);
                                        }
                                    }
                                }

                            }
                            else if (obj != null && obj is ModbusData)
                            {
                                ModbusData dataModbus = (ModbusData)obj;
                                if (!tabActualDPVisibility.ContainsKey(dataModbus.Value.PlanID))
                                    tabActualDPVisibility.Add(dataModbus.Value.PlanID, new Hashtable());

                                List<ItemDpVisuGrid> list = tab[dataModbus.Value.PlanID] as List<ItemDpVisuGrid>;
                                if (list != null)
                                {
                                    Hashtable tabActDpPerNode = (Hashtable)tabActualDPVisibility[dataModbus.Value.PlanID];
                                    if (!tabActDpPerNode.ContainsKey(((CSaGPItemParameter)dataDP.Value).Id))
                                    {
                                        CSaGPItemParameter item = (CSaGPItemParameter)dataDP.Value;
                                        Ixririo_BACnetXmlAtt att = new Ixririo_BACnetXmlAtt(item.Properties);
                                        if (att.Export)
                                        {
                                            if (tabLastImported == null || !tabLastImported.ContainsKey(item.Id))
                                            {
                                                string strComment = item.Kommentar.TranslateCond();
                                                ItemDpVisuGrid tmp = new ItemDpVisuGrid(-1, item.Id, item.Name, strComment);
                                                list.Add(tmp);
                                            }
                                            tabActDpPerNode.Add(item.Id, null);
                                        }
                                    }
                                }
                            }
                            else if (obj != null && obj is ZpRefData)
                            {
                                ZpRefData dataModbus = (ZpRefData)obj;
                                if (!tabActualDPVisibility.ContainsKey(dataModbus.Value.PlanID))
                                    tabActualDPVisibility.Add(dataModbus.Value.PlanID, new Hashtable());

                                List<ItemDpVisuGrid> list = tab[dataModbus.Value.PlanID] as List<ItemDpVisuGrid>;
                                if (list != null)
                                {
                                    Hashtable tabActDpPerNode = (Hashtable)tabActualDPVisibility[dataModbus.Value.PlanID];
                                    if (!tabActDpPerNode.ContainsKey(((CSaGPItemParameter)dataDP.Value).Id))
                                    {
                                        CSaGPItemParameter item = (CSaGPItemParameter)dataDP.Value;
                                        Ixririo_BACnetXmlAtt att = new Ixririo_BACnetXmlAtt(item.Properties);
                                        if (att.Export)
                                        {
                                            if (tabLastImported == null || !tabLastImported.ContainsKey(item.Id))
                                            {
                                                string strComment = item.Kommentar.TranslateCond();
                                                ItemDpVisuGrid tmp = new ItemDpVisuGrid(-1, item.Id, item.Name, strComment);
                                                list.Add(tmp);
                                            }
                                            tabActDpPerNode.Add(item.Id, null);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A destination that is not an FB, Modbus or time-program
                                // reference wrapper is only traced.
                                GProTraceTcpIp.Debug.Send("CompleteTabWithExportedDP: invalid CSaGPItemParameter");
                            }
                        }
                    }
                }
            }


            // Returns the same table that was passed in, after changing it.
            return tab;
        }
        #endregion

        #region Methoden rund um die Zeitpläne
        /// <summary>
        /// Returns a list of IDs from the schedules
        /// </summary>
        /// <param name="uiRefId"></param>
        /// <returns></returns>
        public List<uint> GetIdScheduleFromZpRefId(uint uiRefId)
        {
            // Returns the IDs of all schedules whose reference list names the given ident, or an
            // empty list when there are none.
            List<uint> list = new List<uint>();

            // Only the lower 24 bits are compared. For example, 0x0A000123 becomes 0x000123, and
            // an ident whose lower 24 bits are 0 matches nothing.
            uiRefId &= 0xFFFFFF;

            if (uiRefId != 0)
            {
                // Turns a schedule's reference string into a table keyed by the referenced idents.
                CSaGProSchedule.ListOfReferenceParser lorParser = new CSaGProSchedule.ListOfReferenceParser(IXRIRIO.TimeprogrammEditor.ItemScheduleRef.ParseScheduleRefString);

                IDictionaryEnumerator ide = TabInfo.GetEnumerator();
                while (ide.MoveNext())
                {
                    DpData data = ide.Value as DpData;
                    if (data != null && data.Value != null && data.Value is CSaGPItemSchedule)
                    {
                        CSaGPItemSchedule schedule = (CSaGPItemSchedule)data.Value;
                        // Each schedule is parsed anew on every call, so the cost grows with the
                        // number of schedules.
                        Hashtable tabLorRef = lorParser(schedule.ListOfObjectPropertyReferences);
                        if (tabLorRef.ContainsKey(uiRefId))
                        {
                            list.Add(schedule.ID);
                        }
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Liefert die IDs aller Kalender
        /// </summary>
        public List<uint> GetListCalendar()
        {
            // Uses the wrapped calendar's ID, in table enumeration order.
            List<uint> list = new List<uint>();
            IDictionaryEnumerator ide = TabInfo.GetEnumerator();
            while (ide.MoveNext())
            {
                DpData data = ide.Value as DpData;
                if (data != null && data.Value != null && data.Value is CSaGPItemCalendar)
                {
                    list.Add(((CSaGPItemCalendar)data.Value).ID);
                }
            }
            return list;
        }
        #endregion

        #region Visu-Grafik
        /// <summary>
        /// ohne Subscriptions
        /// 
        /// m_strGrafikFormatKenner ="": alle!, ohne MultiDisplay-Format (V2.4.88)
        /// m_strGrafikFormatKenner != "": nur definierte Grafiken (V2.4.88)
        /// </summary>
        /// <returns></returns>
        public Dictionary<uint, object> GetListAllGrafikWithFormat(string m_strGrafikFormatKenner = "")
        {
            // Selects graphics by display format. With an empty format every graphic is taken;
            // otherwise only graphics that define the given multi-display format are taken. The
            // result is keyed by the graphic's ID.
            Dictionary<uint, object> tabVisuGrafikObjekte = new Dictionary<uint, object>();

            foreach (KeyValuePair<uint,CSaGPItemVisuObjektGrafik> item in m_tmplistVisuObjektGrafik)
            {
                // An empty format takes the graphic directly. A non-empty one leaves it null so
                // the format check below decides.
                CSaGPItemVisuObjektGrafik itemVisuObjektGrafik = (m_strGrafikFormatKenner.Length <= 0) ? item.Value : null;
                if(itemVisuObjektGrafik == null)
                {
                    // A graphic without the requested format stays null and is left out.
                    ItemMultiDisplayFormatObjectGrafik itemMultiDisplayFormatObjectGrafik = item.Value.VisuCfgExt.GetMultiDisplayFormatObjectGrafik(m_strGrafikFormatKenner);
                    if (itemMultiDisplayFormatObjectGrafik != null)
                        itemVisuObjektGrafik = item.Value;
                }

                if (itemVisuObjektGrafik != null)
                {
                    // Graphics with the same ID are kept only once, first come first served.
                    if (!tabVisuGrafikObjekte.ContainsKey(itemVisuObjektGrafik.ID))
                        tabVisuGrafikObjekte.Add(itemVisuObjektGrafik.ID, itemVisuObjektGrafik);
                }
            }
            return tabVisuGrafikObjekte;
        }
        #endregion

        #region ExternReferenz-Dlg
        /// <summary>
        /// von einer Anlage
        /// </summary>
        /// <returns></returns>
        public Dictionary<uint, Object> GetListAllExternRefSig(uint uiStationFilter=0)
        {
            // Returns the extern reference objects of this plant: admin idents whose type starts
            // with "QuelleExternObj" or "ZielExternObj" and that are present in m_tabInfo. A
            // non-zero station filter keeps only ExternData at that station.
            Dictionary<uint, Object> dicExt = new Dictionary<uint, Object>();

            if (m_tabTypAdmin != null)
            {
                IDictionaryEnumerator ide = m_tabTypAdmin.GetEnumerator();
                while (ide.MoveNext())
                {
                    uint uiIdent = (uint)ide.Key;
                    String strTyp = (String)ide.Value;
                    if (strTyp.StartsWith("QuelleExternObj") || strTyp.StartsWith("ZielExternObj"))
                    {
                        if (m_tabInfo.ContainsKey(uiIdent))
                        {
                            // With a filter, entries that are not ExternData are dropped, because
                            // only ExternData has a station to compare.
                            if (uiStationFilter != 0)
                            {//nur diese Station
                                ExternData item = m_tabInfo[uiIdent] as ExternData;
                                if (item == null)
                                    continue;
                                if (uiStationFilter != item.Station)
                                    continue;
                            }

                            if (!dicExt.ContainsKey(uiIdent))
                                dicExt.Add(uiIdent, m_tabInfo[uiIdent]);
                        }
                    }
                }
            }

            return dicExt;
        }

        //-------------------------------------
        /// <summary>
        /// von einer Anlage
        /// wird für Test/Debug verwendet
        /// </summary>
        /// <returns></returns>
        public Dictionary<uint, Object> GetListAllExternRefPara()
        {
            // Returns the parameters whose properties contain extern reference data, keyed by
            // parameter ID. It reads the raw parameter list kept from construction.
            Dictionary<uint, Object> dicExt = new Dictionary<uint, object>();

            // With no parameter list, the result is an empty dictionary, not null.
            if (m_tmplistPara != null)
            {
                foreach (CSaGPItemParameter item in m_tmplistPara)
                {
                    IXRIRIO.E33_Utils.SaProperty spropExtRef = ExternReferenceFunc.GetExternalReferenceData(item.Eigenschaften);
                    if (spropExtRef != null)
                    {
                        if (!dicExt.ContainsKey(item.ID))
                            dicExt.Add(item.ID, item);
                    }
                }
            }
            return dicExt;
        }
        #endregion

        public List<KeyValuePair<uint, Object>> CreateSpecialListFromStation(uint uiStation, uint uiBitMask)
        {
            // Lists the signals of a station that are marked for archiving or for alarm/limit
            // monitoring. uiBitMask selects what to test: bit 0 for archiving, bit 1 for alarm or
            // limit. Each entry's key holds the bits that matched.
            List<KeyValuePair<uint, Object>> list = new List<KeyValuePair<uint, object>>();

            IDictionaryEnumerator ide = m_tabInfo.GetEnumerator();
            while (ide.MoveNext())
            {
                DpData dataDP = ide.Value as DpData;
                if (dataDP != null && dataDP.Value != null)
                {
                    if (dataDP.Value is CSaGPItemDatenpunkt)
                    {
                        //Signale
                        object obj = m_tabInfo[dataDP.Source];
                        if (obj != null && obj is FbData)
                        {
                            FbData dataFB = (FbData)obj;
                            // Station 0xFFFF matches every station, as used in this method.
                            if (uiStation == dataFB.Station || uiStation == 0xFFFF)
                            {
                                CSaGPItemDatenpunkt o = (CSaGPItemDatenpunkt)dataDP.Value;
                                Ixririo_BACnetXmlAtt att = new Ixririo_BACnetXmlAtt(o.Properties);

                                uint uiArchLim = 0;

                                // The key is the subset of the requested bits that apply. Mask 3
                                // on an archived signal without alarm or limit gives key 1, and
                                // mask 2 on the same signal gives no entry.
                                if ((uiBitMask & 1) != 0)
                                {
                                    if (att.Arch)
                                        uiArchLim |= 1; 
                                }
                                if ((uiBitMask & 2) != 0)
                                {
                                    if (att.Alarm_Value_Enable || att.Limit_Enable)
                                        uiArchLim |= 2;
                                }

                                // Signals that match none of the requested bits are left out.
                                if(uiArchLim != 0)
                                {
                                    string strChecked = o.Kommentar.TranslateCond();
                                    list.Add(new KeyValuePair<uint, object>(uiArchLim, new ItemDpVisuGrid(-1, o.Id, o.Name, strChecked)));                                    
                                }
                            }
                        }
                        else if (obj != null && obj is ModbusData)
                        {
                            // Modbus-sourced signals are filtered the same way, by the station of
                            // their Modbus wrapper.
                            ModbusData dataModbus = (ModbusData)obj;
                            if (uiStation == dataModbus.Station || uiStation == 0xFFFF)
                            {
                                CSaGPItemDatenpunkt o = (CSaGPItemDatenpunkt)dataDP.Value;
                                Ixririo_BACnetXmlAtt att = new Ixririo_BACnetXmlAtt(o.Properties);

                                uint uiArchLim = 0;

                                if ((uiBitMask & 1) != 0)
                                {
                                    if (att.Arch)
                                        uiArchLim |= 1;
                                }
                                if ((uiBitMask & 2) != 0)
                                {
                                    if (att.Alarm_Value_Enable || att.Limit_Enable)
                                        uiArchLim |= 2;
                                }

                                if (uiArchLim != 0)
                                {
                                    string strChecked = o.Kommentar.TranslateCond();
                                    list.Add(new KeyValuePair<uint, object>(uiArchLim, new ItemDpVisuGrid(-1, o.Id, o.Name, strChecked)));
                                }
                            }
                        }
                        else if (obj != null && obj is ZpRefData)
                        {
                            // Time-program reference sources follow the same filter and bit test.
                            ZpRefData dataZpgm = (ZpRefData)obj;
                            if (uiStation == dataZpgm.Station || uiStation == 0xFFFF)
                            {
                                CSaGPItemDatenpunkt o = (CSaGPItemDatenpunkt)dataDP.Value;
                                Ixririo_BACnetXmlAtt att = new Ixririo_BACnetXmlAtt(o.Properties);

                                uint uiArchLim = 0;

                                if ((uiBitMask & 1) != 0)
                                {
                                    if (att.Arch)
                                        uiArchLim |= 1;
                                }
                                if ((uiBitMask & 2) != 0)
                                {
                                    if (att.Alarm_Value_Enable || att.Limit_Enable)
                                        uiArchLim |= 2;
                                }

                                if (uiArchLim != 0)
                                {
                                    string strChecked = o.Kommentar.TranslateCond();
                                    list.Add(new KeyValuePair<uint, object>(uiArchLim, new ItemDpVisuGrid(-1, o.Id, o.Name, strChecked)));
                                }
                            }
                        }
                        else
                        {
                            // Signals with any other kind of source are only traced.
                            GProTraceTcpIp.Debug.Send("CreateSpecialListFromStation: invalid DP <0x" + ((CSaGPItemDatenpunkt)dataDP.Value).Id.ToString("X8") + ">");
                        }
                    }
                }
            }

            return list;
        }

        #region ESI-Handling NEW (level0: complete, level1&2: ModbusEsiName
        
        /// <summary>
        /// This overload removes line breaks from the translated text by passing
        /// Environment.NewLine as the trim string.
        /// </summary>
        public string TranslateEST(int iKey, string strEST, LangUtilsDyn instLang = null)
        {
            return TranslateEST(iKey, strEST, Environment.NewLine, instLang);
        }
        public string TranslateEST(int iKey, string strEST, string strTrim=null, LangUtilsDyn instLang = null)
        {
            // The input text is returned as is when no substitution-text set exists for the key.
            string text = strEST;

            // Created on first use. The constructor cleared it, so every new DpInfo starts empty.
            if (m_tabEST == null)
                m_tabEST = new Dictionary<int, Ersatztexte>();

            // The lookup result is cached even when it is null, so an unknown key is not fetched
            // again.
            if (!m_tabEST.ContainsKey(iKey))
                m_tabEST.Add(iKey, Globals.Ersatztexte(iKey) as Ersatztexte);

            Ersatztexte oEST = m_tabEST[iKey];
            // The substitution-text set translates the item. The 2 is passed through as it stands.
            if (oEST != null)
                text = oEST.TranslateItem(strEST, 2, instLang);

            // Every occurrence of the trim string is removed, not just those at the ends. Null or
            // empty disables trimming.
            if (!String.IsNullOrEmpty(strTrim))
            {
                text = text.Replace(strTrim, "");
            }

            return text;
        }
        
        /// <summary>
        /// This overload also removes line breaks from each item.
        /// </summary>
        public StringBuilder TranslateEST(out int iCount, object oInstList, string strSep, LangUtilsDyn instLang = null)
        {
            return TranslateEST(out iCount, oInstList, strSep, Environment.NewLine, instLang);
        }


        public StringBuilder TranslateEST(out int iCount, object oInstList, string strSep, string strTrim = null, LangUtilsDyn instLang = null)
        {
            //dynamische UInstanzliste mit StringBuilder!!!!
            StringBuilder sbRetVal = new StringBuilder();

            // -1 signals that oInstList was not a BACnetAttList. Otherwise the count is the list
            // size.
            iCount = -1;

            BACnetAttList biList = oInstList as BACnetAttList;
            if (biList != null)
            {
                String strItem = null;
                // Each item is translated with its position as the key, so item 0 uses
                // substitution set 0 and so on.
                for (int iKey = 0; iKey < biList.Size; iKey++)
                {
                    // The separator goes before every item after the first, even when the item
                    // cannot be read. Example: size 3 with separator ";" gives "a;b;c", and a
                    // failed item 1 gives "a;;c".
                    if (iKey > 0)
                    {
                        sbRetVal.Append(strSep);
                    }

                    if (biList.GetAt(out strItem, (uint)iKey))
                    {
                        var strTranslateItem = TranslateEST(iKey, strItem, strTrim, instLang);
                        sbRetVal.Append(strTranslateItem);
                    }
                }
                // Count is the list size, including items that could not be read.
                iCount = (int)biList.Size;
            }
            return sbRetVal;
        } 
        #endregion

        #endregion
    }
}
