/*
 * Anlage holds one loaded project: a TurboDataSetGP read from an XML file, with function-block
 * (AnlageFbCfg) and hardware (AnlageHwCfg) configurations on top of it, plus visualization,
 * info-object and BACnet collections that subscribe to doUpdateDataSet. The constructor derives
 * path and name and creates the sub-configurations. LoadFromDB must be called before anything
 * else: it reads the XML, migrates ID-manager entries, fills project properties and IdMgr, loads
 * the sub-configurations, prunes unused BACnet objects and converts older project versions. Saving
 * first lets the sub-configurations write into the dataset, then writes the XML and clears change
 * flags. Consistency checks collect CheckGroups from hardware, function blocks and two plugins.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Principal;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Data;
using System.Runtime.Serialization.Formatters.Soap;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml.XPath;


using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;

using PluginAnlageVisualization;
using SaInterface;
using SaPluginInterface;

using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.EventLog;
using IXRIRIO.E33_Utils.Exception;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.E33_Utils.Timer;
using IXRIRIO.E33_Utils.Trace;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.Consistence;
using IXRIRIO.GrafPro.DbUtils;
using IXRIRIO.GrafPro.Datentypen;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.GrafPro.XmlFB;

namespace IXRIRIO.GrafPro.DataBase
{
    [System.SerializableAttribute()]
    public partial class Anlage : IAnlageData
    {        
        /// <summary>
        /// Signature of the handlers that LoadFromDB attaches to doUpdateDataSet; each handler
        /// receives the project dataset.
        /// </summary>
        public delegate void OnUpdateDataSet( TurboDataSetGP dsAllgmCfg );

        /// <summary>
        /// LoadFromDB adds the OnUpdateDataSet handlers of the project events, the visualization
        /// enum, the info objects and the BACnet objects to this multicast event, in that order.
        /// </summary>
        public event OnUpdateDataSet    doUpdateDataSet;

        /// <summary>
        /// Selects where FindUniqueName searches: PM only in the function-block configuration, HW
        /// only in the hardware configuration, BOTH tries function blocks first and falls back to
        /// hardware when that returns 0.
        /// </summary>
        public enum NameScope : int
        {
            PM = 0,
            HW = 1,
            BOTH = 2,
        }

        #region ToDoAfterLoad und ...

        // ***********************************************************************************************
        // ***
        // *** ToDoAfterLoad: wird fuer die ggf. zu tuende Nachbearbeitung nach dem Laden aufgerufen
        // ***
        // ***********************************************************************************************
        protected bool ToDoAfterLoad(SaProjektInfo projInfo, string strProjektGrafProVersion, string strProjektFbDescVersion)
        {
            // bOK is never set to false; the only false result is the early return when the
            // project's function-block description is newer than the installed one.
            bool bOK = true;

            // Fallback version string, used when no git build information is available; LoadFromDB
            // writes the same literal into new projects.
            string strLocalGrafProVersion = "3.91.03 [Rev. 449]";

            // The as-cast yields null when the current sub-version info is not a GitInfo, and the
            // fallback string then stays in effect.
            var gitInfo = GProProgrammInfo.VersionDef.CurrentSubVersionInfo as GProProgrammInfo.VersionDef.GitInfo;
            if (gitInfo != null)
            {
                // A null or empty build string also keeps the fallback.
                if (string.IsNullOrEmpty(gitInfo.BuildInfoFromGit) == false)
                    strLocalGrafProVersion = gitInfo.BuildInfoFromGit;
            }
                

            // Plain string comparison, so any difference, older or newer, runs both conversions. A
            // project without a GrafProVersion property arrives here as "" and is therefore always
            // converted and stamped with the local version.
            if (strProjektGrafProVersion != strLocalGrafProVersion)
            {
                // die eigentliche Abhandlung der einzelnen Versionen ist innerhalb der Funktion ToDoAfterLoad_GrafProChanged implementiert.
                //                 diese und assoziierte Funktionen ruft die Versionskonvertierungen fuer
                //                  Datenbank (DataSet)
                //                  und fuer die Bausteine durch Aufruf von: CAnlageFunctionBlockConfig.ToDoAfterLoad_GrafProChanged
                //                  und fuer die Hardware durch Aufruf von: CAnlageHardwareConfig.ToDoAfterLoad_GrafProChanged
                m_oAFbCfg.ToDoAfterLoad_GrafProChanged(strProjektGrafProVersion, strLocalGrafProVersion);
                // The hardware conversion runs after the function-block conversion and receives
                // the same pair of version strings.
                m_oAHwCfg.ToDoAfterLoad_GrafProChanged(strProjektGrafProVersion, strLocalGrafProVersion);

                // stelle: den neue GrafPro-Stand in der ProjektInfo des Projektes
                projInfo.SetEigenschaft("GrafProVersion", strLocalGrafProVersion);

                // setze das Modified
                Modified = true;
            }

            // Both function-block description versions are trimmed and parsed, so the comparison
            // below is numeric on VersionNum rather than textual.
            GProProgrammInfo.VersionDef.ParsedVerInfo AktFbDescVersionInfo = GProProgrammInfo.VersionDef.ParseReleaseVersionString(Daten.FBCfgObjekte.Version.Trim());
            GProProgrammInfo.VersionDef.ParsedVerInfo LoadPrjFbDescVersionInfo = GProProgrammInfo.VersionDef.ParseReleaseVersionString(strProjektFbDescVersion.Trim());
            // Equal version numbers need no work; only a difference enters either branch.
            if (AktFbDescVersionInfo.VersionNum != LoadPrjFbDescVersionInfo.VersionNum)
            {
                // A project made with a newer description cannot be loaded: the user gets a
                // message, no conversion runs, Modified is not set, and LoadFromDB returns false.
                if (LoadPrjFbDescVersionInfo.VersionNum > AktFbDescVersionInfo.VersionNum)
                {
                    string strError = LangUtils.TranslateMsgBoxText("GrafPro.ToDoAfterLoad_FbDesc_inkompatibel", LoadPrjFbDescVersionInfo.ToString(), AktFbDescVersionInfo.ToString());
                    MessageBoxEx.Show(strError, LangUtils.Manager["GrafPro.FullTitle"], MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                    return false;
                }
                else
                {
                    // die eigentliche Abhandlung der einzelnen Versionen ist innerhalb der Funktion ToDoAfterLoad_FbDescChanged implementiert.
                    //                 diese und assoziierte Funktionen ruft die Versionskonvertierungen fuer
                    //                  Datenbank (DataSet)
                    //                  und fuer die Bausteine
                    m_oAFbCfg.ToDoAfterLoad_FbDescChanged(LoadPrjFbDescVersionInfo, AktFbDescVersionInfo);
                    // The stored value joins version and comment with " - ", the same format
                    // LoadFromDB writes for a new project.
                    string strVersion = Daten.FBCfgObjekte.Version + " - " + Daten.FBCfgObjekte.Kommentar;
                    // stelle: den neue Funktionsbausteinebeschreibungs-Version/Datum in der ProjektInfo des Projektes
                    projInfo.Eigenschaften.SetValue("GrafProFbVersion", strVersion);

                    // setze das Modified
                    Modified = true;
                }
            }
            // True both when nothing differed and after a successful conversion.
            return bOK;
        }
        #endregion

        #region dataConsistencyCheck

        /// <summary>
        /// BACnetFbConsistencyCheck
        ///     
        ///  Überprüfung der Konsistenz eines BACnet-Objektes was einem Funktionsbaustein entspricht.
        ///  Der Eigenschaft dieses Bausteins "Objekt anlegen" ist auf "Nein"  (81099 : 0x00151203: Bacnet-Objekt reversibel löschen) gestellt,
        ///       das es sich um einen Baustein handelt der kein Hardwareobjekt bzw. Initialisierungsobjekt darstellen soll, 
        ///       sondern ein Objekt darstellen soll welches per Softwaremodul angebunden wird.
        ///       wenn:
        ///           Programmiert definiert einen Baustein als Objektbaustein ohne Objekt anlegen
        ///           sind die Eingänge und Ausgänge des Bausteins für BACnet von Bedeutung
        /// </summary>
        protected void BACnetFbConsistencyCheck(uint uiIdDevice, List<IItemBACnetObject> listBACnetObj, out List<string> listWarningError, out bool bError)
        {
            // The out values are always assigned fresh; bError is left false here, so findings are
            // reported only through listWarningError.
            listWarningError = new List<string>();
            bError = false;
            // Only objects whose GrafPro ID carries the FUNKTIONSBAUSTEIN kenner are examined;
            // every other BACnet object is skipped.
            foreach (IItemBACnetObject obj in listBACnetObj)
            {
                IDKenner kid = IdMgr.GetKennerFromID(obj.IdGPro);
                if (kid == IDKenner.FUNKTIONSBAUSTEIN)
                {
                    // A block ID that no longer resolves to a function block is skipped without a
                    // finding.
                    CSaGPItemFunktionsbaustein fb = FbCfg.FB.GetItem((int) obj.IdGPro);
                    if (fb != null)
                    {
                        // get infos for Ausgang/Eingang,
                        Hashtable listVerbindungen = FbCfg.FB.GetAllVerbindungenFromFB(fb.ID);
                        //     Prüfung ob Ausgang/Eingab verwendet wird über Verbindung.
                        IPortProperties[] ports = fb.CreateInputList(XmlBausteinPortFilter.BACNET_LINKED);
                        foreach (IPortProperties port1 in ports)
                        {
                            // For example input Nr 3 becomes key "I3"; if that key is absent the
                            // port has no connection and an error entry is produced.
                            string strIndex = "I" + port1.Nr.ToString(); 
                            if (listVerbindungen.ContainsKey(strIndex) == false)
                            {
                                // Entry layout: translated error prefix, then the marker
                                // "§§FBID§§", a tab, the block ID as "0x" plus eight hex digits, a
                                // tab, and the message. BACnetDataConsistencyCheck splits on the
                                // tabs to get the ID (field 1) and text (field 2).
                                string strErrorDescription = LangUtils.Translate("BAC_ERROR_ERROR");
                                strErrorDescription += "§§FBID§§" + "\t" + "0x" + fb.ID.ToString("X8") + "\t";
                                strErrorDescription += LangUtils.Translate("DataConsistencyCheck.BACnetFbInputPort", fb.Name, obj.ObjectName, port1.Bezeichnung, fb.Text);
                                listWarningError.Add(strErrorDescription);    
                            }
                        }

                        // Outputs are checked the same way with "O" keys and their own message
                        // text.
                        IPortProperties[] ports2 = fb.CreateOutputList(XmlBausteinPortFilter.BACNET_LINKED);
                        foreach (IPortProperties port1 in ports2)
                        {
                            string strIndex = "O" + port1.Nr.ToString(); 
                            if (listVerbindungen.ContainsKey(strIndex) == false)
                            {
                                string strErrorDescription = LangUtils.Translate("BAC_ERROR_ERROR");
                                strErrorDescription += "§§FBID§§" + "\t" + "0x" + fb.ID.ToString("X8") + "\t";
                                strErrorDescription += LangUtils.Translate("DataConsistencyCheck.BACnetFbOutputPort", fb.Name, obj.ObjectName, port1.Bezeichnung, fb.Text);
                                listWarningError.Add(strErrorDescription);    
                            }
                        }
                    }
                }
            }
        }

        // ***********************************************************************************************

        /// <summary>
        /// Konsistenzcheck der BACnetObjekte
        /// 
        /// CheckGroup BACnetDataConsistencyCheck()
        /// 
        /// Funktion wird vom Inspektor aus gerufen
        /// 
        /// </summary>
        /// <returns></returns>
        public CheckGroup BACnetDataConsistencyCheck()
        {
            // The BACnet plugin is loaded from GProBACnet.dll in the plugin path on every call and
            // performs the object-level checks.
            SaInterface.IBACnetMBSToolLib iterater = SFU.GetInterfaceFromDLL("SaInterface.IBACnetMBSToolLib", DriveUtil.PluginPfad(), "GProBACnet.dll") as SaInterface.IBACnetMBSToolLib;

            // Both the plugin check and the function-block check run over this same list of all
            // BACnet objects.
            List<SaInterface.IItemBACnetObject> listBACnetObj = this.BACnet.GetListAllBACnetObjects(); // this are all BAC-Objects
            List<string> listSoftware;
            bool bError;
            // Device ID 0 is passed to the plugin, as it is to BACnetFbConsistencyCheck below.
            iterater.BACnetDataConsistencyCheck(0, listBACnetObj, out listSoftware, out bError);
            
            List<string> listFbKonsistenz;
            bool bErrorFbKonsistenz;
            BACnetFbConsistencyCheck(0, listBACnetObj, out listFbKonsistenz, out bErrorFbKonsistenz);

            // Function-block findings are appended after the plugin's findings so a single loop
            // classifies both.
            listSoftware.AddRange(listFbKonsistenz);

            // With no findings at all the method returns null and DataConsistencyCheck adds no
            // BACnet group.
            if (listSoftware.Count > 0)
            {
                // Maps each object's MBS text to its BACnet ID so plain-text findings can be
                // linked to an object; when two objects share a text, the first one wins.
                Hashtable tab = new Hashtable();
                foreach (IItemBACnetObject obj in listBACnetObj)
                {
                    string strText = obj.CreateMBSText();
                    if (!tab.ContainsKey(strText))
                        tab.Add(strText, obj.IdBACnet);
                }

                CheckGroup chkError = new CheckGroup("DataConsistencyCheck.BACnet");

                // The severity comes from comparing the start of each entry with the translated
                // warning and error words; an entry matching neither becomes Info.
                string strWaringLevelCategorie = LangUtils.Translate("BAC_ERROR_WARNING");
                string strErrorLevelCategorie = LangUtils.Translate("BAC_ERROR_ERROR");
                foreach (string strError in listSoftware)
                {
                    // Leading whitespace is removed first so indented entries still match the
                    // category prefix.
                    string strErrorItem = strError.TrimStart();
                    CheckItem checkItem = null;
                    if (strErrorItem.StartsWith(strWaringLevelCategorie))
                    {
                        // Cuts away the warning prefix, starting one character before its end, and
                        // trims; text then beginning with the marker came from
                        // BACnetFbConsistencyCheck.
                        string strCategoryLessItemText = strErrorItem.Substring(strWaringLevelCategorie.Length - 1).TrimStart();
                        if (strCategoryLessItemText.StartsWith("§§FBID§§"))
                        {
                            // Tab split of a marked entry: [0] marker, [1] "0x" hex block ID, [2]
                            // message; GpConvert.ToUInt turns the hex text into the item ID.
                            string[] attArray = strCategoryLessItemText.Split('\t');
                            checkItem = new CheckItem(CheckTyp.Warning, attArray[2]);
                            checkItem.ID = GpConvert.ToUInt(attArray[1]);
                        }
                        else
                        {
                            checkItem = new CheckItem(CheckTyp.Warning, strCategoryLessItemText);
                            // Plain findings are linked by their text before the first '[',
                            // trimmed, looked up in the MBS table. iPos > 0 means a leading '[' or
                            // no bracket gives no link, and a text with no match leaves the ID
                            // unset.
                            int iPos = strCategoryLessItemText.IndexOf('[');
                            if (iPos > 0)
                            {
                                string strFormerText = strCategoryLessItemText.Substring(0, iPos).Trim();
                                if (tab.ContainsKey(strFormerText))
                                    checkItem.ID = (uint)tab[strFormerText];
                            }
                        }
                    }
                    else if (strErrorItem.StartsWith(strErrorLevelCategorie))
                    {
                        // Error entries are handled exactly like warnings, only with
                        // CheckTyp.Error.
                        string strCategoryLessItemText = strErrorItem.Substring(strErrorLevelCategorie.Length - 1).TrimStart();
                        if (strCategoryLessItemText.StartsWith("§§FBID§§"))
                        {
                            string[] attArray = strCategoryLessItemText.Split('\t');
                            checkItem = new CheckItem(CheckTyp.Error, attArray[2]);
                            checkItem.ID = GpConvert.ToUInt(attArray[1]);
                        }
                        else
                        {
                            checkItem = new CheckItem(CheckTyp.Error, strCategoryLessItemText);
                            int iPos = strCategoryLessItemText.IndexOf('[');
                            if (iPos > 0)
                            {
                                string strFormerText = strCategoryLessItemText.Substring(0, iPos).Trim();
                                if (tab.ContainsKey(strFormerText))
                                    checkItem.ID = (uint)tab[strFormerText];
                            }
                        }
                    }
                    else
                    {
                        // Entries with neither prefix keep their full trimmed text as Info and
                        // carry no ID.
                        checkItem = new CheckItem(CheckTyp.Info, strErrorItem);
                    }

                    if (checkItem != null)
                        chkError.Add(checkItem);
                }

                return chkError;
            }

            return null;
        }

        // ***********************************************************************************************
        /// <summary>
        /// Konsistenzcheck der Prozesssicht
        /// 
        /// CheckGroup ProzessviewDataConsistenzCheck(IDpInfo dpInfo)
        /// 
        /// Funktion wird vom Inspektor aus gerufen
        /// 
        /// </summary>
        /// <returns></returns>
        public CheckGroup ProzessviewDataConsistencyCheck(SaPluginInterface.IDpInfo dpInfo)
        {
            string strError;
            // The visualization plugin is loaded from the plugin path; if it cannot be loaded, or
            // VISUAL_ENUM has not yet been created by LoadFromDB, the method returns null.
            IPluginAnlageVisualization pluginAnlageVis = PluginAnlageVisualization.Func.LoadAnlageVisualization(out strError, DriveUtil.PluginPfad());
            if ((pluginAnlageVis != null) && (VISUAL_ENUM != null))
            {
                List<string> listItems;
                bool bAssoOtherAnlage;
                // The plugin fills listItems with prefixed entries that use the bracket syntax
                // parsed below.
                pluginAnlageVis.DataConsistencyCheck(VISUAL_ENUM, dpInfo, out listItems, out bAssoOtherAnlage);

                // An empty result yields null, so no process-view group is added.
                if (listItems.Count > 0)
                {
                    CheckGroup chkError = new CheckGroup("DataConsistencyCheck.Prozessview");

                    string strWaringLevelCategorie = LangUtils.Translate("BAC_ERROR_WARNING");
                    string strErrorLevelCategorie = LangUtils.Translate("BAC_ERROR_ERROR");

                    foreach (string strItem in listItems)
                    {
                        string strErrorItem = strItem.TrimStart();
                        CheckItem checkItem = null;
                        if (strErrorItem.StartsWith(strWaringLevelCategorie))
                        {
                            // Unlike the BACnet branch, the text after the prefix is not trimmed
                            // here.
                            string strCategoryLessItemText = strErrorItem.Substring(strWaringLevelCategorie.Length - 1);
                            NavToVisuObject navTo = null;
                            // strCategoryLessItemText syntax: "$TEXT$[$ANLAGENKONSTANTE$;$KLASSENNAME;$OBJEKTNAME$]"
                            string[] attArray = strCategoryLessItemText.Split('[', ']');
                            if (attArray.Length == 3)
                            {
                                string strAnlageKonstante = "";
                                // Exactly three ';' fields supply the constant and the navigation
                                // target; otherwise the text is built without brackets and NavTo
                                // stays null.
                                string[] navToArray = attArray[1].Split(';');
                                if (navToArray.Length == 3)
                                {
                                    strAnlageKonstante = navToArray[0];
                                    navTo = new NavToVisuObject(navToArray[1], navToArray[2]);
                                }
                                // Worked example: parts "Sensor missing ", "AK1;Pump;P1", "" give
                                // "Sensor missing [AK1]"; class and object name go only into the
                                // NavToVisuObject, not into the shown text.
                                string strFinalItem = attArray[0] + (strAnlageKonstante.Length > 0 ? "[" + strAnlageKonstante + "]" : "") + attArray[2];

                                checkItem = new CheckItem(CheckTyp.Warning, strFinalItem.Trim());
                                checkItem.NavTo = navTo;
                                // Besides the navigation target, the item carries this project and
                                // the dpInfo used for the check.
                                checkItem.RefAnlage = this;
                                checkItem.RefDpInfo = dpInfo;
                            }
                        }
                        else if (strErrorItem.StartsWith(strErrorLevelCategorie))
                        {
                            // Error entries follow the warning parsing step for step.
                            string strCategoryLessItemText = strErrorItem.Substring(strErrorLevelCategorie.Length - 1);
                            NavToVisuObject navTo = null;
                            // strCategoryLessItemText syntax: "$TEXT$[$ANLAGENKONSTANTE$;$KLASSENNAME;$OBJEKTNAME$]"
                            string[] attArray = strCategoryLessItemText.Split('[', ']');
                            if (attArray.Length == 3)
                            {
                                string strAnlageKonstante = "";
                                string[] navToArray = attArray[1].Split(';');
                                if (navToArray.Length == 3)
                                {
                                    strAnlageKonstante = navToArray[0];
                                    navTo = new NavToVisuObject(navToArray[1], navToArray[2]);
                                }
                                string strFinalItem = attArray[0] + (strAnlageKonstante.Length > 0 ? "[" + strAnlageKonstante + "]" : "") + attArray[2];

                                // Unlike warnings, the error text is not trimmed before it goes
                                // into the CheckItem.
                                checkItem = new CheckItem(CheckTyp.Error, strFinalItem);
                                checkItem.NavTo = navTo;
                                checkItem.RefAnlage = this;
                                checkItem.RefDpInfo = dpInfo;
                            }
                        }
                        else
                        {
                            // Entries without a recognised prefix become Info items with the raw
                            // text and no navigation.
                            checkItem = new CheckItem(CheckTyp.Info, strErrorItem);
                        }

                        if (checkItem != null)
                            chkError.Add(checkItem);
                    }

                    return chkError;
                }
            }
            return null;
        }        

        // ***********************************************************************************************
        /// <summary>
        /// Konsistenzcheck
        ///  |=> liste<CheckGroup> listGroup
        /// </summary>
        /// <returns></returns>
        public bool DataConsistencyCheck(List<CheckGroup> listGroup)
        {
            ((IAppFormFunc)Globals.AppForm).WriteStatusMessage(LangUtils.Translate("DataConsistencyCheck.Caption") + " ...");

            // The status line set above is cleared on both the success path and the failure path.
            try
            {
                // swOfAll measures the whole check, and sw gives the per-section split times
                // written to the debug trace.
                Stopwatch swOfAll = new Stopwatch();
                Stopwatch sw = new Stopwatch();

                swOfAll.Start();

                // create Dp-Error infos (with ErrorLevel-Featuring/Bewertung)
                //      {former eval: data for the possible execute dpError and dpFbError}
                //      IDpInfo createDpInfo()
                string strTime;

                // One dpInfo is created here and shared by the hardware, function-block and
                // process-view checks.
                IDpInfo dpInfo = FbCfg.CreateDpInfo(false);

                sw.Start();
                // The hardware and function-block checks append their groups directly into
                // listGroup, whereas the BACnet and process-view checks return a group or null.
                this.HwCfg.DataConsistencyCheck(listGroup, dpInfo);
                GProTraceMsg.Debug.Send(" *DataConsistencyCheck(HwCfg): " + sw.GetSplitTimeInMilliseconds().ToString("f3") + " [ms]");

                sw.Start();
                this.FbCfg.DataConsistencyCheck(listGroup, dpInfo);
                GProTraceMsg.Debug.Send(" *DataConsistencyCheck(FbCfg): " + sw.GetSplitTimeInMilliseconds().ToString("f3") + " [ms]");

                // The BACnet check runs only when the global project is flagged as a BACnet
                // project.
                if (Globals.BACnetProject)
                {
                    CheckGroup chkBAC = null;
                    sw.Start();
                    chkBAC = this.BACnetDataConsistencyCheck();
                    GProTraceMsg.Debug.Send(" *DataConsistencyCheck(BACnet): " + sw.GetSplitTimeInMilliseconds().ToString("f3") + " [ms]");
                    if (chkBAC != null)
                        listGroup.Add(chkBAC);
                }

                CheckGroup chkProzessview = null;
                sw.Start();
                // The process-view check runs for every project, BACnet or not.
                chkProzessview = ProzessviewDataConsistencyCheck(dpInfo);
                GProTraceMsg.Debug.Send("  >DataConsistencyCheck(Prozessview): " + sw.GetSplitTimeInMilliseconds().ToString("f3") + " [ms]");
                if (chkProzessview != null)
                    listGroup.Add(chkProzessview);
                
                strTime = swOfAll.GetSplitTimeInMilliseconds().ToString("f3");
                GProTraceMsg.Debug.Send("DataConsistencyCheck(Sum): " + strTime + " [ms]");

                // A forced collection follows the check, as it does after load and save.
                System.GC.Collect();

                ((IAppFormFunc)Globals.AppForm).WriteStatusMessage("");
                return true;
            }
            catch (Exception e)
            {
                ((IAppFormFunc)Globals.AppForm).WriteStatusMessage("");
                ((IAppFormFunc)Globals.AppForm).ResetProgressBar();

                // Any failure is wrapped in a GPException with the context "DataConsistencyCheck",
                // logged and rethrown, after status and progress bar are reset; without an
                // exception the method returns true, never false.
                GPException wrapperEx = GPException.CastException(e, "DataConsistencyCheck");
                SaEventLog.Do.WriteToErrLog(MethodInfo.GetCurrentMethod(), wrapperEx);
                throw wrapperEx;
            }
        }

        #endregion

        #region Anlagenelemente

        /// <summary>
        /// Set only by the constructor and exposed through ReadOnly.
        /// </summary>
        private bool m_bReadOnly = false;
        /// <summary>
        /// Raised and lowered by StoreBlocked; while true, store() only traces and takes no
        /// snapshot.
        /// </summary>
        private bool m_bStoreBlocked = false;

        /// <summary>
        /// Full file name given to the constructor; Init derives m_Name and m_strProjektPfad from
        /// it.
        /// </summary>
        private string m_strNameDB = "";
        private string m_Name = "";
        /// <summary>
        /// XML file read by LoadFromDB() and written by SaveToDB, SaveDsRaw and SaveTemp;
        /// SaveToNewDB does not change it.
        /// </summary>
        private string m_strXMLBasisName = "";
        private string m_strProjektPfad = "";

        /// <summary>
        /// Filled from the TabProjektInfo table during load; ProjektInfo hands out a new list built
        /// from it.
        /// </summary>
        private SaPropertyList m_projInfo = new SaPropertyList();

        /// <summary>
        /// Created in the constructor, read in LoadFromDB and shared with every sub-configuration
        /// and collection.
        /// </summary>
        private TurboDataSetGP m_oProjektDS = null;

        /// <summary>
        /// Created in LoadFromDB; IsProgEventHandled and ProgEventHandled read it, so both need a
        /// loaded project.
        /// </summary>
        private SaProjektEvents m_projectEvents = null;     /* Ereignisse welches der Anlage hinzugefügt wurden, Aktuell das Bachelor-Projekt */

        /// <summary>
        /// These three collections stay null until the second phase of LoadFromDB.
        /// </summary>
        private CSaGProVisuObjekteEnum m_VisuObjectsEnum = null;
        private CSaGProInfoObjekte m_IOte = null;
        private CSaGProBACnet m_BACnetObjects = null;

        /// <summary>
        /// Both sub-configurations are created in Init and receive this Anlage.
        /// </summary>
        private AnlageFbCfg m_oAFbCfg = null;
        private AnlageHwCfg m_oAHwCfg = null;

        /// <summary>
        /// Set through DataChanged, Modified or a version conversion; cleared after the dataset is
        /// read and after each successful save. IsChanged ORs it with the other change sources.
        /// </summary>
        private bool m_AnlageChanged = false;
        private bool m_OnlineParameterChanged = false;
        /// <summary>
        /// Starts true and is set true again at the start of every load and every save path.
        /// </summary>
        private bool m_ClearCRC = true;

        /// <summary>
        /// The constructor publishes this instance as Globals.IdMgr, so the most recently
        /// constructed Anlage owns the global ID manager.
        /// </summary>
        public IdMgr m_IdMgr = new IdMgr();

        /// <summary>
        /// Separator returned by Trenner; always a single backslash.
        /// </summary>
        private string m_strTrenner = "\\";

        Hashtable m_tabSelectCpuToUpload = new Hashtable();
        /// <summary>
        /// Dynamic BACnet ID range read from IdMgr during load; both values stay 0 before that.
        /// </summary>
        private uint m_uiMinBACnetId = 0;
        private uint m_uiMaxBACnetId = 0;

        /// <summary>
        /// Set through CreateNew; LoadFromDB uses it once to stamp version properties and then
        /// resets it.
        /// </summary>
        private bool m_bCreateNew = false;

        /// <summary>
        /// Counts how often each program event ident was set; every access happens under a lock on
        /// this dictionary.
        /// </summary>
        private Dictionary<string, int> m_tabProgramEvents = new Dictionary<string, int>();


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="strNameDB"></param>
        /// <param name="bReadOnly"></param>
        public Anlage(string strNameDB, bool bReadOnly)
        {
            // The dataset must exist before Init, because Init creates sub-configurations that
            // hold this Anlage; ProjektName is assigned after Init because m_Name is only derived
            // there.
            m_oProjektDS = new TurboDataSetGP();
            m_bReadOnly = bReadOnly;
            Init(strNameDB);
            m_oProjektDS.ProjektName = m_Name;

            // Makes this project's ID manager the global one used elsewhere.
            Globals.IdMgr = m_IdMgr;

            GProTraceMsg.Debug.Send("Konstruktor Anlage: " + Name);
        }

        // ***********************************************************************************************

        #region Initialisierung

        protected virtual void Init(string strNameDB)
        {
            // Worked example: "C:\Proj\Anlage1.xml" gives iEnd at the last backslash, path
            // "C:\Proj", iStart at the first '.' after it, name "Anlage1". "A.b.xml" in a folder
            // gives "A". Without a separator, or without a dot after it, the whole input string
            // becomes the name.
            m_strNameDB = strNameDB;
            int iStart = -1;
            // Both backslash and forward slash count as directory separators.
            int iEnd = m_strNameDB.LastIndexOfAny(new char[] { '\\', '/' }, m_strNameDB.Length - 1);

            if (!(iEnd < 0))
            {
                m_strProjektPfad = m_strNameDB.Substring(0, iEnd);
                iStart = m_strNameDB.IndexOf('.', iEnd);
            }

            if (!(iStart < 0))
                m_Name = m_strNameDB.Substring(iEnd + 1, iStart - iEnd - 1);
            else
                m_Name = strNameDB;

            // The XML basis file is the full given name, not a name rebuilt from path and name.
            m_strXMLBasisName = strNameDB;

            // The function-block configuration is created before the hardware configuration.
            m_oAFbCfg = new AnlageFbCfg(this);
            m_oAHwCfg = new AnlageHwCfg(this);

            // CRC-Table-Init
            m_oAHwCfg.Init();
            
        }
        #endregion

        // ***********************************************************************************************

        #region Load

        /// <summary>
        /// Laden der Daten nach <see cref="m_strXMLBasisName"/>
        /// </summary>
        /// <returns></returns>
        public virtual bool LoadFromDB()
        {
            return LoadFromDB(m_strXMLBasisName);
        }

        /// <summary>
        /// Lade Projekt-Daten aus XML
        /// </summary>
        public virtual bool LoadFromDB(string strXmlBasisFile)
        {
            // Runtimes are measured with Environment.TickCount in milliseconds and only written to
            // the debug trace.
            int iGpNewRuntime;
            int iGpRuntime;
            int iGpParentRuntime;


            iGpParentRuntime = Environment.TickCount;
            iGpNewRuntime = Environment.TickCount;

            ClearCRC = true;

            try
            {
                try
                {
                    // First phase: reading the XML, migration, properties and IdMgr. A failure
                    // here is wrapped, logged and rethrown, and the outer catch wraps and logs it
                    // once more.
                    m_oProjektDS.readXml(strXmlBasisFile);

                    // Project events are built on the freshly read dataset and are the first
                    // subscriber of doUpdateDataSet.
                    m_projectEvents = new SaProjektEvents(this.DataSetProjekt);
                    doUpdateDataSet += m_projectEvents.OnUpdateDataSet;

                    #region Kennerwertänderungen im der Datenbank

                    {
                        // Migrates two ID-manager rows: BINAER_PARAMETER with kenner 0x17 and
                        // INFO_OBJEKTE with kenner 0x30 get new values; a single message box
                        // appears if any row changed.
                        const string strIdBinPara = "BINAER_PARAMETER";
                        const string strIdInfoObj = "INFO_OBJEKTE";

                        bool bChanged = false;

                        TurboDataTableGP tableIds = m_oProjektDS.getTable("IDManager");
                        for (int iRow = 0; iRow < tableIds.rowCount; iRow++)
                        {
                            string strIdName = tableIds.getItem("Name", iRow);
                            int iKenner = tableIds.getItemInt("Kenner", iRow);

                            if (strIdName == strIdBinPara)
                            {
                                if (iKenner == 0x17)
                                {
                                    // 0x18 + "" is integer-to-string concatenation, so the cell
                                    // receives the decimal text "24", which getItemInt reads back
                                    // as an integer.
                                    tableIds.setItem("Kenner", iRow, 0x18 + "");
                                    bChanged = true;
                                }
                            }
                            else if (strIdName == strIdInfoObj)
                            {
                                if (iKenner == 0x30)
                                {
                                    // "69" is the decimal form of the 0x45 named in the message
                                    // below.
                                    tableIds.setItem("Kenner", iRow, "69");
                                    bChanged = true;
                                }
                            }
                        }

                        if (bChanged)
                            MessageBoxSa.Show("Kenner Id-Manager BINAER_PARAMETER 0x17 => 0x18 / INFO_OBJEKTE 0x30 => 0x45 geändert");
                    }
                    #endregion

                    #region Properties lesen
                    // Each TabProjektInfo row becomes an SaProperty with five items; a row whose
                    // read throws is skipped silently and the remaining rows are still read.
                    TurboDataTableGP table = m_oProjektDS.getTable("TabProjektInfo");
                    for (int i = 0; i < table.rowCount; i++)
                    {
                        SaProperty prop = new SaProperty();
                        try
                        {
                            prop.Name = table.getItem("Name", i);
                            prop.Items.Add(new SaPropertyItem("Bezeichnung", table.getItem("Bezeichnung", i)));
                            prop.Items.Add(new SaPropertyItem("Wert", table.getItem("Wert", i)));
                            prop.Items.Add(new SaPropertyItem("Typ", table.getItem("Typ", i)));
                            prop.Items.Add(new SaPropertyItem("Format", table.getItem("Format", i)));
                            prop.Items.Add(new SaPropertyItem("Change", table.getItem("Change", i)));

                            m_projInfo.Add(prop);
                        }
                        catch (System.Exception)
                        {
                        }
                    }
                    #endregion
                    #region IdMgr
                    // IdMgr is initialized from the dataset before any collection or
                    // sub-configuration is created, because those draw IDs through GetNextFreeID.
                    m_IdMgr.Init(this.m_oProjektDS);
                    int iMin = 0, iMax = 0;
                    // The dynamic BACnet ID range is fetched with the flag true and stored as
                    // unsigned values.
                    m_IdMgr.GetBACnetDynamicIdRange(ref iMin, ref iMax, true);
                    this.m_uiMinBACnetId = (uint) iMin;
                    this.m_uiMaxBACnetId = (uint) iMax;
                    #endregion
                }
                catch (System.Exception e)
                {
                    GPException wrapperEx = GPException.CastException(e);
                    SaEventLog.Do.WriteToErrLog(MethodInfo.GetCurrentMethod(), wrapperEx);

                    throw wrapperEx;
                }

                // The change flag is cleared after reading, so only the steps below (new-project
                // stamping, version conversion) can mark the loaded project as modified.
                m_AnlageChanged = false;

                try
                {
                    iGpNewRuntime = Environment.TickCount;
                    // Second phase: the visualization enum, info objects and BACnet objects are
                    // created on the dataset and subscribed; info objects and BACnet objects draw
                    // new IDs through GetNextFreeID, which asks IdMgr.
                    m_VisuObjectsEnum = new CSaGProVisuObjekteEnum(this, this.DataSetProjekt);
                    doUpdateDataSet += m_VisuObjectsEnum.OnUpdateDataSet;

                    m_IOte = new CSaGProInfoObjekte(ImagePfad, this.DataSetProjekt);
                    m_IOte.doGetNextFreeID += GetNextFreeID;
                    doUpdateDataSet += m_IOte.OnUpdateDataSet;

                    m_BACnetObjects = new CSaGProBACnet(this, this.DataSetProjekt);
                    m_BACnetObjects.doGetNextFreeID += GetNextFreeID;
                    doUpdateDataSet += m_BACnetObjects.OnUpdateDataSet;


                    iGpRuntime = Environment.TickCount - iGpNewRuntime;
                    GProTraceMsg.Debug.Send("Load ALLGM: " + iGpRuntime + " ms");
                    iGpNewRuntime = Environment.TickCount;
                    // Function blocks load before hardware, and both must be loaded before the
                    // BACnet cleanup below collects used IDs from them.
                    m_oAFbCfg.LoadFromDB();
                    iGpRuntime = Environment.TickCount - iGpNewRuntime;
                    GProTraceMsg.Debug.Send("Load PM: " + iGpRuntime + " ms");

                    iGpNewRuntime = Environment.TickCount;
                    m_oAHwCfg.LoadFromDB();
                    iGpRuntime = Environment.TickCount - iGpNewRuntime;
                    GProTraceMsg.Debug.Send("Load HW: " + iGpRuntime + " ms");

                    // The global project info receives this project's name and directory.
                    var prjInfo = Globals.ProjektInfo as SaProjektInfo;
                    if (prjInfo != null)
                    {
                        prjInfo.Eigenschaften.SetValue("Projektname", Name);
                        prjInfo.Eigenschaften.SetValue("Projektverzeichnis", ProjektPfad);

                        // For a newly created project the version properties are written once, the
                        // project is marked modified and the flag is reset.
                        if (m_bCreateNew)
                        {
                            prjInfo.SetEigenschaft("GrafProVersion", "3.91.03 [Rev. 449]");
                            
                            var strVersion = Daten.FBCfgObjekte.Version + " - " + Daten.FBCfgObjekte.Kommentar;
                            prjInfo.Eigenschaften.SetValue("GrafProFbVersion", strVersion);

                            // setze das Modified
                            Modified = true;

                            m_bCreateNew = false;
                        }
                    }

                    // init Eaetab
                    SaHwTabUtils.ClearEaTable();
                    
                    // CleanUpBACnet runs after both configurations are loaded, since it removes
                    // every BACnet object that no signal, parameter, block, EA or device claims.
                    CleanUpBACnet("LoadFromDB");
                    // process all with Settings GrafPro and FbDesc
                    SaProperty dsf = prjInfo.GetEigenschaft("GrafProVersion");
                    SaProperty dsf2 = prjInfo.GetEigenschaft("GrafProFbVersion");
                    // A refused function-block version stops the load, which then returns false.
                    bool bToDo = ToDoAfterLoad(prjInfo, dsf != null ? dsf.Wert : "", dsf2 != null ? dsf2.Wert : "");
                    if (!bToDo)
                        return false;
                }
                catch (System.Exception e)
                {
                    GPException wrapperEx = GPException.CastException(e);
                    SaEventLog.Do.WriteToErrLog(MethodInfo.GetCurrentMethod(), wrapperEx);
                    throw wrapperEx;
                }

                // Only a load that reached this point takes the "init. ProjektDatum" snapshot; the
                // false return above skips it, as does an active StoreBlocked.
                System.GC.Collect();
                iGpRuntime = Environment.TickCount - iGpParentRuntime;
                GProTraceMsg.Debug.Send("Load Anlage: " + Name + "(" + iGpRuntime + " ms)" );
                store("init. ProjektDatum");
            }
            catch (System.Exception e)
            {
                GPException wrapperEx = GPException.CastException(e);
                SaEventLog.Do.WriteToErrLog(MethodInfo.GetCurrentMethod(), wrapperEx);
                throw wrapperEx;
            }
            return true;
        }
        #endregion

        // ***********************************************************************************************

        #region Store

        public bool SaveToDBEx()
        {
            return SaveToDBExCond(false);
        }

        public bool SaveToDBExCond(bool ask)
        {
            // Nothing is written and false is returned when IsChanged is false; with ask set, an
            // InfoBox is shown while saving.
            if (!IsChanged) return false;
            InfoBox ib = null;
            if (ask)
            {
                ib = new InfoBox();
                ib.Show(LangUtils.Translate("Dlg.Datenabgleich"), LangUtils.Translate("Dlg.Projektdatenbank wird aktualisiert"));
            }

            // After saving, orphaned info-object files are deleted, the dataset's stored states
            // are discarded and a new snapshot is taken.
            bool bRet = SaveToDB();

            DoCleanUpFilesTabInfoObjekte();

            m_oProjektDS.deleteAllStates();
            store("SaveToDBEx");

            if (ib != null)
                ib.Dispose();

            return bRet;
        }

        /// <summary>
        /// Parameter speichern
        /// </summary>
        /// <param name="ask"></param>
        /// <returns></returns>
        public bool SaveToDBPar(bool ask)
        {
            // Requires both a modified symbol table and IsChanged; the InfoBox is always shown,
            // and the snapshot uses the same label as SaveToDBExCond.
            if (!IsSymTabChanged) return false;
            if (!IsChanged) return false;

            InfoBox ib = new InfoBox();
            ib.Show(LangUtils.Translate("Dlg.Datenabgleich"), LangUtils.Translate("GrafPro.DialogTxtParSave"));

            bool bRet = SaveToDB();

            DoCleanUpFilesTabInfoObjekte();

            m_oProjektDS.deleteAllStates();
            store("SaveToDBEx");

            ib.Dispose();

            return bRet;
        }




        /// <summary>
        /// Projekt speichern <br/>
        /// Das Projekt wird nach <see cref="m_strXMLBasisName"/> gespeichert.
        /// </summary>
        /// <returns></returns>
        public bool SaveToDB()
        {
            int iGpNewRuntime;
            int iGpRuntime;
            int iGpParentRuntime;
            bool bSymTabModified;
            
            iGpParentRuntime = Environment.TickCount;

            // The symbol-table state is read before saving; when it is modified, plugins receive
            // FileSaveBegin before any data is written.
            bSymTabModified = IsSymTabChanged;
            ClearCRC = true;

            if (bSymTabModified)
                Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.FileSaveBegin));

            int iGpStartRuntime = Environment.TickCount;
            try
            {
                try
                {
                    iGpNewRuntime = Environment.TickCount;
                    // Sub-configurations first write their in-memory state into the dataset,
                    // function blocks before hardware, and only then is the XML written, so the
                    // file contains their latest data.
                    this.m_oAFbCfg.SaveToDB();
                    iGpRuntime = Environment.TickCount - iGpNewRuntime;
                    GProTraceMsg.Debug.Send("Save PM: " + iGpRuntime + " ms");
                    iGpNewRuntime = Environment.TickCount;
                    this.m_oAHwCfg.SaveToDB();
                    iGpRuntime = Environment.TickCount - iGpNewRuntime;
                    GProTraceMsg.Debug.Send("Save HW: " + iGpRuntime + " ms");
                }
                catch (System.Exception e)
                {
                    GPException wrapperEx = GPException.CastException(e);
                    SaEventLog.Do.WriteToErrLog(MethodInfo.GetCurrentMethod(), wrapperEx);

                    throw wrapperEx;
                }

                try
                {
                    // After the XML write the dataset's modified flags are reset and
                    // FbCfg.ResetDpInfo is called.
                    m_oProjektDS.saveXml(m_strXMLBasisName);
                    m_oProjektDS.ResetModifiedFlags();
                    FbCfg.ResetDpInfo();
                }
                catch (System.Exception e)
                {
                    GPException wrapperEx = GPException.CastException(e);
                    SaEventLog.Do.WriteToErrLog(MethodInfo.GetCurrentMethod(), wrapperEx);

                    throw wrapperEx;
                }

                // The change flag is cleared only after a successful write; each stage's exception
                // is wrapped and logged, then wrapped and logged again by the outer catch.
                m_AnlageChanged = false;
                System.GC.Collect();
            }
            catch (System.Exception e)
            {
                GPException wrapperEx = GPException.CastException(e);
                SaEventLog.Do.WriteToErrLog(MethodInfo.GetCurrentMethod(), wrapperEx);

                throw wrapperEx;
            }
            iGpRuntime = Environment.TickCount - iGpStartRuntime;
            GProTraceMsg.Debug.Send("Save Anlage: " + Name + "(" + iGpRuntime + " ms)");

            return true;
        }

        /// <summary>
        /// Projekt speichern <br/>
        /// Das Projekt wird nach <see cref="m_strXMLBasisName"/> gespeichert.
        /// </summary>
        /// <returns></returns>
        public bool SaveDsRaw()
        {
            int iGpNewRuntime;
            int iGpRuntime;
            int iGpParentRuntime;
            bool bSymTabModified;
            
            iGpParentRuntime = Environment.TickCount;

            // Writes the dataset as it stands: unlike SaveToDB, the sub-configurations are not
            // asked to save first and ResetDpInfo is not called.
            bSymTabModified = IsSymTabChanged;
            ClearCRC = true;

            if (bSymTabModified)
                Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.FileSaveBegin));

            iGpNewRuntime = Environment.TickCount;
            try
            {
                try
                {
                    m_oProjektDS.saveXml(m_strXMLBasisName);
                    m_oProjektDS.ResetModifiedFlags();
                }
                catch (System.Exception e)
                {
                    GPException wrapperEx = GPException.CastException(e);
                    SaEventLog.Do.WriteToErrLog(MethodInfo.GetCurrentMethod(), wrapperEx);

                    throw wrapperEx;
                }

                m_AnlageChanged = false;
                System.GC.Collect();
            }
            catch (System.Exception e)
            {
                GPException wrapperEx = GPException.CastException(e);
                SaEventLog.Do.WriteToErrLog(MethodInfo.GetCurrentMethod(), wrapperEx);
                throw wrapperEx;
            }
            iGpRuntime = Environment.TickCount - iGpNewRuntime;
            GProTraceMsg.Debug.Send("Save Anlage: " + Name + "(" + iGpRuntime + " ms)");

            return true;
        }

        /// <summary>
        /// Projekt speichern <br/>
        /// Das Projekt wird nach <paramref name="m_strNewXMLBasisName"/> gespeichert.
        /// </summary>
        /// <returns></returns>
        public bool SaveToNewDB(string m_strNewXMLBasisName)
        {
            int iGpNewRuntime;
            int iGpRuntime;
            int iGpParentRuntime;
            bool bSymTabModified;

            iGpParentRuntime = Environment.TickCount;

            // Same steps as SaveToDB but written to the given path; m_strXMLBasisName stays
            // unchanged, so a later SaveToDB writes the original file, while the change flags are
            // still cleared here.
            bSymTabModified = IsSymTabChanged;
            ClearCRC = true;

            if (bSymTabModified)
                Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.FileSaveBegin));

            int iGpStartRuntime = Environment.TickCount;
            try
            {
                try
                {
                    iGpNewRuntime = Environment.TickCount;
                    this.m_oAFbCfg.SaveToDB();
                    iGpRuntime = Environment.TickCount - iGpNewRuntime;
                    GProTraceMsg.Debug.Send("Save PM: " + iGpRuntime + " ms");
                    iGpNewRuntime = Environment.TickCount;
                    this.m_oAHwCfg.SaveToDB();
                    iGpRuntime = Environment.TickCount - iGpNewRuntime;
                    GProTraceMsg.Debug.Send("Save HW: " + iGpRuntime + " ms");
                }
                catch (System.Exception e)
                {
                    GPException wrapperEx = GPException.CastException(e);
                    SaEventLog.Do.WriteToErrLog(MethodInfo.GetCurrentMethod(), wrapperEx);

                    throw wrapperEx;
                }

                try
                {
                    m_oProjektDS.saveXml(m_strNewXMLBasisName);
                    m_oProjektDS.ResetModifiedFlags();
                    FbCfg.ResetDpInfo();
                }
                catch (System.Exception e)
                {
                    GPException wrapperEx = GPException.CastException(e);
                    SaEventLog.Do.WriteToErrLog(MethodInfo.GetCurrentMethod(), wrapperEx);

                    throw wrapperEx;
                }

                m_AnlageChanged = false;
                System.GC.Collect();
            }
            catch (System.Exception e)
            {
                GPException wrapperEx = GPException.CastException(e);
                SaEventLog.Do.WriteToErrLog(MethodInfo.GetCurrentMethod(), wrapperEx);

                throw wrapperEx;
            }
            iGpRuntime = Environment.TickCount - iGpStartRuntime;

            GProTraceMsg.Debug.Send("SaveToNewDB Anlage: " + m_strNewXMLBasisName + "(" + iGpRuntime + " ms)");

            return true;
        }

        /// <summary>
        /// Projekt im konfigurierten Ausnahmesicherungspfad
        /// <see cref="DlgOptionZip.fullFileNameExceptionSave"/> und
        /// <see cref="DlgOptionZip.ExceptionSaveZipName"/> speichern <br/>
        /// </summary>
        public void ExceptionSaveToDB(string strPath)
        {
            // Each step runs independently and sets its own bit on failure: 0x01 function blocks,
            // 0x02 hardware, 0x04 file write. If hardware and write fail, the message shows "Code
            // 0006"; zero shows "ok".
            UInt32 uiSaveOk = 0;

            // The target directory is created when missing.
            if (!System.IO.Directory.Exists(strPath))
                DriveUtil.CreateDirectoryGP(strPath);

            DateTime dt = DateTime.Now;
            // The timestamp is the four-digit year, month and day, an underscore, then hour,
            // minute and second, each two digits.
            string strDateiname = "" + dt.Year.ToString("D4") + dt.Month.ToString("D2") + dt.Day.ToString("D2");

            strDateiname += "_";
            strDateiname = strDateiname + dt.Hour.ToString("D2") + dt.Minute.ToString("D2") + dt.Second.ToString("D2");

            // The emergency copy goes to its own file ending in "$.xml"; the basis file and the
            // change flags are left untouched.
            string strFullFileName = strPath + "\\" + Name + "_Exception_" + strDateiname + "$.xml";

            try
            {
                m_oAFbCfg.SaveToDB();
            }
            catch (Exception)
            {
                uiSaveOk |= 0x01;
            }

            try
            {
                m_oAHwCfg.SaveToDB();
            }
            catch (Exception)
            {
                uiSaveOk |= 0x02;
            }

            try
            {
                this.m_oProjektDS.saveXml(strFullFileName);
            }
            catch (Exception)
            {
                uiSaveOk |= 0x04;
            }

            string strMsg = "";

            if (uiSaveOk != 0)
            {
                strMsg = LangUtils.Translate("GrafPro.ExceptionSaveMessage", "Code " + uiSaveOk.ToString("X4"));
            }
            else
                strMsg = LangUtils.Translate("GrafPro.ExceptionSaveMessage", "ok");

            MessageBoxSa.Show(strMsg);
        }

        /// <summary>
        /// Projekt temporaer als xml speichern probleme werden nur aufgefangen
        /// </summary>
        /// <returns></returns>
        public bool SaveTemp()
        {
            // A snapshot is stored first, then the basis XML is written without letting the
            // sub-configurations save.
            int iGpNewRuntime = Environment.TickCount;
            try
            {
                store();
            }
            catch (Exception e)
            {
                GPException wrapperEx = GPException.CastException(e);
                SaEventLog.Do.WriteToErrLog(MethodInfo.GetCurrentMethod(), wrapperEx);

                throw wrapperEx;
            }
            try
            {
                m_oProjektDS.saveXml(m_strXMLBasisName);
                m_oProjektDS.ResetModifiedFlags();
            }
            catch (Exception e)
            {
                GPException wrapperEx = GPException.CastException(e);
                SaEventLog.Do.WriteToErrLog(MethodInfo.GetCurrentMethod(), wrapperEx);

                throw wrapperEx;
            }
            m_AnlageChanged = false;
            System.GC.Collect();
            return true;
        }

        /// <summary>
        /// Zwischenstand des Projekt-DataSets ablegen
        /// </summary>
        public void store()
        {
            // Without a description the label is the current tick count in hex.
            store(Environment.TickCount.ToString("X8"));
        }

        /// <summary>
        /// Zwischenstand des Projekt-DataSets mit Beschreibung ablegen
        /// </summary>
        public void store(string strText)
        {
            // While a StoreBlocked is active only a trace line is written.
            if (m_bStoreBlocked)
            {
                GProTraceMsg.Debug.Send("store: blocked");
            }
            else
            {
                int iGpNewRuntime = Environment.TickCount;
                // The dataset snapshot label combines the text with another hex tick count.
                DataSetProjekt.storeDS(strText + " - " + Environment.TickCount.ToString("X8"));
                int iGpRuntime = Environment.TickCount - iGpNewRuntime;
                GProTraceMsg.Debug.Send("store: " + strText + " - " + iGpRuntime + " ms");
            }
        }
        #endregion

        // ***********************************************************************************************

        #region Properties

        /// <summary>
        /// Markiert die Anlage als geändert
        /// </summary>
        public void DataChanged()
        {
            // Only the Anlage flag is set; it is cleared again by the next successful save.
            m_AnlageChanged = true;
        }

        /// <summary>
        /// The getter treats any nonzero IsSymTabModified as modified; the setter forwards to the
        /// dataset and raises SymbolSaved only on a change from true to false.
        /// </summary>
        public bool SymtabModified
        {
            get
            {
                bool ret = (m_oProjektDS.IsSymTabModified != 0);
                return ret;
            }
            set
            {
                bool old = SymtabModified;
                if (value)
                    m_oProjektDS.SymTabModified();
                else
                    m_oProjektDS.ResetSymTabModified();
                if (value != old)
                {
                    if (!value)
                    {
                        Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.SymbolSaved));
                    }
                }
            }
        }
        /// <summary>
        /// Modified flag break by softwareabo, mus capture in main and reset
        /// </summary>
        public void ResetSymtabModified()
        {
            // Clears the dataset's symbol-table flag directly, without the SymbolSaved
            // notification the setter sends.
            m_oProjektDS.ResetSymTabModified();
        }

        // ***********************************************************************************************
        /// <summary>
        /// get/set den Geändert-Status der geladenen Anlage
        /// </summary>
        public bool Modified
        {
            get
            {
                return m_AnlageChanged;
            }

            set
            {
                m_AnlageChanged = value;
            }
        }

        // ***********************************************************************************************
        /// <summary>
        /// get/set den Flag ob Online Parameter sich geändert haben.
        /// </summary>
        public bool OnlineParamChanged
        {
            get
            {
                return m_OnlineParameterChanged;
            }

            set
            {
                m_OnlineParameterChanged = value;
            }
        }

        /// <summary>
        /// set, ob die Anlage neu angelegt wurde
        /// </summary>
        public bool CreateNew
        {
            set
            {
                m_bCreateNew = value;
            }
        }

        /// <summary>
        /// Name der Anlagen
        /// </summary>
        public string Name
        {
            get
            {
                return m_Name;
            }
        }

        // ***********************************************************************************************
        /// <summary>
        /// FileName, aktuell geöffnetes Projekt
        /// </summary>
        public string FileName
        {
            get
            {
                return m_strNameDB;
            }
        }

        // ***********************************************************************************************
        /// <summary>
        /// Liste der ProjektInfos aus der Datenbank
        /// </summary>
        public SaPropertyList ProjektInfo
        {
            get
            {
                // Each call returns a new SaPropertyList built from the properties read at load
                // time.
                return new SaPropertyList(m_projInfo);
            }
        }

        // ***********************************************************************************************
        /// <summary>
        /// Liefert den Dateinamen der XML-Grundanlagen Datenbank
        /// </summary>
        public string XMLBasisFileName
        {
            get
            {
                return m_strXMLBasisName;
            }
        }

        // ***********************************************************************************************
        /// <summary>
        /// Liefert den Pfad zum Anlagen-Verzeichnis.
        /// </summary>
        public string ProjektPfad
        {
            get
            {
                return m_strProjektPfad;
            }
        }

        // ***********************************************************************************************
        /// <summary>
        /// Global verwendeter Bildpfad. (DEPRECATED)
        /// </summary>
        public string ImagePfad
        {
            get
            {
                // Each path property reads its relative part from the registry path definitions on
                // every call and joins it to the project directory with a backslash.
                string strPathDef = Registry.Daten.PathDef.GetXmlProp("Image", "ProjectImage", "Path");
                return m_strProjektPfad + "\\" + strPathDef;
            }
        }

        // ***********************************************************************************************
        /// <summary>
        /// Globals verwendeter EDE-Pfad.
        /// </summary>
        public string EDEPfad
        {
            get
            {
                string strPathDef = Registry.Daten.PathDef.GetXmlProp("EDE", "ProjectBACnetEDE", "Path");
                return m_strProjektPfad + "\\" + strPathDef;
            }
        }

        // ***********************************************************************************************
        /// <summary>
        /// Globaler Ablageort fuer die BACnet-Referenzen Dateien.
        /// </summary>
        public string BACnetReferenzPfad
        {
            get
            {
                string strPathDef = Registry.Daten.PathDef.GetXmlProp("BACnetRefPath", "ProjectBACnetRefPath", "Path");
                return m_strProjektPfad + "\\" + strPathDef;
            }
        }

        // ***********************************************************************************************
        /// <summary>
        /// Globaler Ablageort fuer die BACnet-Eigenschafts Dateien.
        /// </summary>
        public string BACnetEigenschaftsPfad
        {
            get
            {
                string strPathDef = Registry.Daten.PathDef.GetXmlProp("BACnetPropPath", "ProjectBACnetPropPath", "Path");
                return m_strProjektPfad + "\\" + strPathDef;
            }
        }

        /// <summary>
        /// Ablageort für das Archiv ProjektArchieve
        ///  ProjektArchieve/Path
        ///  Name: Arch/"Path"
        /// </summary>
        public string ArchievePfad
        {
            get
            {
                string strPathDef = Registry.Daten.PathDef.GetXmlProp("Arch", "ProjectArchieve", "Path");
                return m_strProjektPfad + "\\" + strPathDef;
            }
        }

        // ***********************************************************************************************
        /// <summary>
        /// Liefert die Anlagen Enum der Visualisierung
        /// </summary>
        public CSaGProVisuObjekteEnum VISUAL_ENUM
        {
            get
            {
                return m_VisuObjectsEnum;
            }
        }

        // ***********************************************************************************************
        /// <summary>
        /// Liefert die Anlagen Enum fuer den Infoobjekte
        /// </summary>
        public CSaGProInfoObjekte INFO
        {
            get
            {
                return m_IOte;
            }
        }

        // ***********************************************************************************************
        /// <summary>
        /// Liefert die BACnet-Objekte der Anlage
        /// </summary>
        public CSaGProBACnet BACnet
        {
            get
            {
                return m_BACnetObjects;
            }
        }

        // ***********************************************************************************************
        /// <summary>
        /// Liefert die Anlagen Zuordnung der Funktionsbausteine
        /// </summary>
        public AnlageFbCfg FbCfg
        {
            get
            {
                return m_oAFbCfg;
            }
        }

        // ***********************************************************************************************
        /// <summary>
        /// Liefert die Anlagen Hardware Zuordnung
        /// </summary>
        public AnlageHwCfg HwCfg
        {
            get
            {
                return m_oAHwCfg;
            }
        }

        // ***********************************************************************************************
        /// <summary>
        /// Liefert das erzeugte Projekt DS
        /// </summary>
        public TurboDataSetGP DataSetProjekt
        {
            get
            {
                return m_oProjektDS;
            }
        }

        // ***********************************************************************************************
        /// <summary>
        /// Liefert das erzeugte Projekt DS
        /// </summary>
        public TurboDataSetGP TurboDS
        {
            // Same dataset as DataSetProjekt, under a second name.
            get
            {
                return m_oProjektDS;
            }
        }

        // ***********************************************************************************************
        /// <summary>
        /// Get den Geändert-Status der geladenen Anlage
        /// </summary>
        public bool IsChanged
        {
            get
            {
                // True when the hardware configuration reports changes, the Anlage flag is set, or
                // the dataset itself has changes; the function-block configuration is not
                // consulted.
                bool ret = m_oAHwCfg.IsChanged || m_AnlageChanged;
                ret = ret || m_oProjektDS.HasChanged;
                return ret;
            }
        }

        // ***********************************************************************************************
        /// <summary>
        /// Get den Geändert-Status der geladenen parameterdaten
        /// </summary>
        public bool IsSymTabChanged
        {
            get
            {
                // Same test as the SymtabModified getter.
                bool ret = (this.m_oProjektDS.IsSymTabModified != 0);
                return ret;
            }
        }

        /// <summary>
        /// get/set den ClearCRC flag ob Online Parameter sich geändert haben.
        /// </summary>
        public bool ClearCRC
        {
            get
            {
                return m_ClearCRC;
            }

            set
            {
                m_ClearCRC = value;
            }
        }
        #endregion

        #region Properties


        // ***********************************************************************************************
        /// <summary>
        /// Liefert alle FBs der Anlage zurück.
        /// </summary>
        public List<CSaGPItemFunktionsbaustein> GetAllFbs()
        {
            return FbCfg.FB.GetAllFb();
        }

        public bool ReadOnly
        {
            get
            {
                return m_bReadOnly;
            }
        }

        /// <summary>
        /// get den global verwendeten Trenner
        /// </summary>
        public string Trenner
        {
            get
            {
                return m_strTrenner;
            }
        }

        public Hashtable SelectCpuToUpload
        {
            get
            {
                return m_tabSelectCpuToUpload;
            }
        }

        public uint MinBACnetId
        {
            get
            {
                return m_uiMinBACnetId;
            }
        }

        public uint MaxBACnetId
        {
            get
            {
                return m_uiMaxBACnetId;
            }
        }
        #endregion


        // ***********************************************************************************************
        /// <summary>
        /// Liefert das Uniquename Dataset
        /// </summary>
        public IdMgr IdMgr
        {
            get
            {
                return m_IdMgr;
            }
        }

        #region Objektsuche

        /// <summary>
        /// Liefert die nächste freie ID zum Kenner
        /// </summary>
        public uint GetNextFreeID(IDKenner kenner)
        {
            // Used directly and as the doGetNextFreeID handler of the info objects and BACnet
            // objects, so every ID comes from the one IdMgr.
            return m_IdMgr.GetId(kenner);
        }

        /// <summary>
        /// Löscht die Dateien der Infoobjekte, die in der Tabelle nicht mehr vorhanden sind
        /// </summary>
        public virtual void DoCleanUpFilesTabInfoObjekte()
        {
            // Deletes image-directory files named "InfoObjekt*" whose name without extension is
            // not a nameObj in TabInfoObjekte; with no table or no directory nothing happens.
            TurboDataTableGP table = m_oProjektDS.getTable("TabInfoObjekte");
            if (table != null)
            {
                try
                {
                    Hashtable tabNames = new Hashtable();
                    if (table.rowCount > 0)
                    {
                        // A duplicate nameObj makes Hashtable.Add throw; the catch below then logs
                        // it and no file is deleted.
                        for (int iRow = 0; iRow < table.rowCount; iRow++)
                            tabNames.Add(table.getItem("nameObj", iRow), null);
                    }

                    string strPath = ImagePfad + "\\";
                    if (Directory.Exists(strPath))
                    {
                        string[] files = Directory.GetFiles(strPath, "InfoObjekt*");
                        if ((files != null) && (files.Length != 0))
                        {
                            for (int i = 0; i < files.Length; i++)
                            {
                                string strFileName = Path.GetFileNameWithoutExtension(files[i]);
                                // Comparison is on the name without extension, so every extension
                                // of a kept object's file survives.
                                if (!tabNames.ContainsKey(strFileName))
                                    File.Delete(files[i]);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    GPException wrapperEx = GPException.CastException(e, "DoCleanUpFilesTabInfoObjekte(" + Name + "): GetChanges() != null");
                    SaEventLog.Do.WriteToErrLog(MethodInfo.GetCurrentMethod(), wrapperEx);
                }
            }
        }

        /// <summary>
        /// Liefert das Objekt zur ID und die ID der zugehörigen CPU
        /// </summary>
        public object GetObjectFromID(out uint uiIdCPU, uint uiID)
        {
            // uiIdCPU stays 0 unless the object and its CPU are found; the kenner of the ID
            // selects the collection that is searched.
            uiIdCPU = 0;
            switch (IdMgr.GetKennerFromID(uiID))
            {
                case IDKenner.RefBinaryT:
                case IDKenner.Datenpunkt:
                case IDKenner.INTEGER_SIGNAL:
                case IDKenner.DatenpunktMultiState:
                case IDKenner.STRUKTUR_SIGNAL:
                case IDKenner.ZEIT_SIGNAL:
                case IDKenner.DATUM_SIGNAL:
                case IDKenner.STRING_SIGNAL:
                case IDKenner.FELD_SIGNAL:
                    {
                        // Signals: the CPU is found through the signal's PM, and only when the
                        // signal exists.
                        CSaGProDatenpunkte sig = FbCfg.SIG;
                        object objSig = sig[(int)uiID];
                        if (objSig != null)
                        {
                            uint uiIdPM = sig.GetIdPM(uiID);
                            uiIdCPU = FbCfg.PM.GetIdCPU(uiIdPM);
                        }
                        return objSig;
                    }
                case IDKenner.ParameterAnalog:
                case IDKenner.ParameterDigital:
                case IDKenner.TEXT_PARAMETER:
                case IDKenner.ParameterBinaer:
                case IDKenner.ParameterMultiStateList:
                case IDKenner.ParameterMultiState:
                case IDKenner.ParameterAnaList:
                case IDKenner.ParameterBinList:
                case IDKenner.ParameterDigiList:
                case IDKenner.HistorieAnalog:
                case IDKenner.HistorieBinaer:
                case IDKenner.Page:
                    {
                        CSaGProParameter para = FbCfg.PARA;
                        // Parameters: when the ID has no PM of its own it is treated as a list
                        // element, and the owning list parameter's ID, PM and CPU are used; the
                        // list parameter entry is returned rather than the element.
                        uint uiIdPM = para.GetIdPM(uiID);
                        if (uiIdPM == 0)
                        {
                            uint uiIdLp = para.GetLpIdFromElementId(uiID);
                            if (uiIdLp != 0)
                            {
                                uiIdPM = para.GetIdPM(uiIdLp);
                                if (uiIdPM != 0)
                                    uiIdCPU = FbCfg.PM.GetIdCPU(uiIdPM);
                            }
                            return para[uiIdLp];
                        }
                        uiIdCPU = FbCfg.PM.GetIdCPU(uiIdPM);
                        return para[uiID];
                    }
                // Schedules and calendars have no object here and return null with CPU 0.
                case IDKenner.Schedule:
                    return null;
                case IDKenner.Calendar:
                    return null;
                case IDKenner.FUNKTIONSBAUSTEIN:
                    {
                        CSaGPItemFunktionsbaustein fb = FbCfg.FB.GetItem((int)uiID);
                        if (fb != null)
                            uiIdCPU = FbCfg.PM.GetIdCPU((uint)fb.ID_Quelle);
                        return fb;
                    }
                case IDKenner.VISU_OBJEKT_GRAFIK:
                    return VISUAL_ENUM.GetItemGrafik(uiID);
                case IDKenner.Kennlinie:
                    return FbCfg.Kennlinie.GetKennlinie(uiID);
            }
            // Any kenner not listed above falls through to the EA search, which sets uiIdCPU to
            // the device ID or 0.
            XML_EA ea = FindEA(out uiIdCPU, uiID);
            return ea;
        }

        /// <summary>
        /// Sucht den eindeutigen Namen im angegebenen Bereich
        /// </summary>
        public uint FindUniqueName(string strSearchUniqueName, NameScope ns)
        {
            // A result of 0 means not found, which is why BOTH falls back to the hardware search
            // only when the function-block search returns 0; an unknown scope also gives 0.
            switch (ns)
            {
                case NameScope.PM:
                    return FbCfg.FindUniqueName(strSearchUniqueName);
                case NameScope.HW:
                    return HwCfg.FindUniqueName(strSearchUniqueName);
                case NameScope.BOTH:
                    {
                        uint uiId = FbCfg.FindUniqueName(strSearchUniqueName);
                        if (uiId != 0)
                            return uiId;
                        return HwCfg.FindUniqueName(strSearchUniqueName);
                    }
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Sucht den EA zur ID und liefert die ID des Gerätes
        /// </summary>
        public XML_EA FindEA(out uint HwID, uint ID)
        {
            // Fast path through the EA table; an EA found there without a parent falls through to
            // the device scan below.
            XML_EA ea = SaHwTabUtils.FindEaByID(ID);
            if (ea != null)
            {
                if (ea.Parent != null)
                {
                    HwID = ea.Parent.IdGeraet;
                    return ea;
                }
            }

            // Scans only central and IO devices for an EA whose PIO equals the ID; the first match
            // wins, and without one HwID is 0 and null is returned.
            foreach (HwGeraeteItem item in HwCfg.Geraete)
            {
                XML_Geraet geraet = item.Geraet;
                if ((geraet is XML_Zentralgeraet) || (geraet is XML_IoGeraet))
                {
                    foreach (XML_EA eaItem in geraet.EaListe)
                    {
                        if (eaItem.PIO == ID)
                        {
                            HwID = geraet.IdGeraet;
                            return eaItem;
                        }
                    }
                }
            }

            HwID = 0;
            return null;
        }

        /// <summary>
        /// Liefert das GrafPro-Objekt zur ID
        /// </summary>
        public object GPObj(uint uiID)
        {
            // Only admin objects, function blocks and info objects are resolved; any other kenner
            // returns null.
            switch (IdMgr.GetKennerFromID(uiID))
            {
                case IDKenner.Admin_Objekt:
                    return FbCfg.AdminObj[(int)uiID];
                case IDKenner.FUNKTIONSBAUSTEIN:
                    return FbCfg.FB[(int)uiID];
                case IDKenner.INFO_OBJEKTE:
                    return INFO[(int)uiID];
            }
            return null;
        }
        #endregion

        #region BACnet bereinigen

        /// <summary>
        /// Löscht alle BACnet-Objekte, die keinem Signal, Parameter, Baustein, EA oder Gerät mehr zugeordnet sind
        /// </summary>
        public uint CleanUpBACnet(string strCallerIdent)
        {
            uint uiCntDeleted = 0;
            Stopwatch sw = new Stopwatch();
            sw.Start();

            // tabUsed maps each BACnet ID in use to its owner ID, collected from signals,
            // parameters, blocks, linked EAs and central devices. Hashtable.Add throws on a
            // duplicate key, so a BACnet ID claimed twice ends the method, and LoadFromDB, with an
            // exception.
            Hashtable tabUsed = new Hashtable();
            FbCfg.SIG.CreateBACnetStatus(tabUsed);
            FbCfg.PARA.CreateBACnetStatus(tabUsed);

            uint uiCntRef = 0;
            List<CSaGPItemFunktionsbaustein> listFb = FbCfg.FB.CreateBACnetLinkedTable();
            foreach (CSaGPItemFunktionsbaustein fb in listFb)
            {
                Ixririo_BACnetXmlAtt att = new Ixririo_BACnetXmlAtt(fb.Eigenschaften);
                // A block's own BAC_ID counts only when the property exists and converts to a
                // nonzero value.
                bool bHasId = att.IsBACnetPropAvailable("BAC_ID") && GpConvert.ToUInt(att.GetBACnetProp("BAC_ID")) != 0;
                if (bHasId)
                    tabUsed.Add(GpConvert.ToUInt(att.GetBACnetProp("BAC_ID")), (uint)fb.ID);

                List<SaPropertyItem> listProp = att.EnumBACnetProp();
                foreach (SaPropertyItem item in listProp)
                {
                    // Automatically assigned IDs are stored as properties named "BACAUTO_ID_...";
                    // each nonzero one is recorded for the block.
                    if (item.Bezeichnung.StartsWith("BACAUTO_ID_") && GpConvert.ToUInt(item.Wert) != 0)
                    {
                        tabUsed.Add(GpConvert.ToUInt(item.Wert), (uint)fb.ID);
                    }
                }
            }

            Hashtable tabLinkedEa = SaHwTabUtils.LinkedEaTable;
            IDictionaryEnumerator en = tabLinkedEa.GetEnumerator();
            while (en.MoveNext())
            {
                // Keys of the linked-EA table are cast to uint as EA IDs; only EAs with a nonzero
                // BACnetID are recorded.
                uint uiIdEa = (uint)en.Key;
                XML_EA ea = (XML_EA)en.Value;
                if ((ea != null) && (ea.BACnetID != 0))
                {
                    tabUsed.Add(ea.BACnetID, uiIdEa);
                }
            }

            en = SaHwTabUtils.GeraeteItems.GetEnumerator();
            while (en.MoveNext())
            {
                HwGeraeteItem item = en.Value as HwGeraeteItem;
                if ((item != null) && (item.Geraet != null))
                {
                    // Among devices only central devices carry a BACnet ID here.
                    if (item.Geraet is XML_Zentralgeraet)
                    {
                        uint uiBACnetId = ((XML_Zentralgeraet)item.Geraet).BACnetID;
                        if (uiBACnetId != 0)
                        {
                            tabUsed.Add(uiBACnetId, item.ID);
                        }
                    }
                }
            }

            // Every BACnet object whose ID is missing from tabUsed is handled by
            // DeleteUnusedBACnetObject, and the number deleted is returned.
            uiCntDeleted = this.BACnet.DeleteUnusedBACnetObject(ref uiCntRef, tabUsed);
            string strTime = sw.GetSplitTimeInMilliseconds().ToString("f3");
            GProTraceMsg.Debug.Send("Anlage::CleanUpBACnet(" + uiCntDeleted.ToString() + "): " + strTime + " ms");
            return uiCntDeleted;
        }

        /// <summary>
        /// Ordnet die BACnet-Objekte den CPUs der Pläne neu zu
        /// </summary>
        public uint ReAssocBACnet()
        {
            uint uiCnt = 0;
            Stopwatch sw = new Stopwatch();
            sw.Start();

            // Builds a plan-to-CPU table and a plan-keyed table of BACnet objects, lets FbCfg add
            // the CPU IDs, and then reassigns the objects; the returned count comes from the
            // BACnet collection.
            Hashtable tabPlanToCpu = FbCfg.PM.CreateTabPlanIDtoCpuID();
            Hashtable tabBACnetObj = this.BACnet.CreateTabBACnetObjDependFromPlan();
            FbCfg.AddCpuIDtoTab(tabBACnetObj, tabPlanToCpu);
            uiCnt = this.BACnet.ReAssocBACnet(tabBACnetObj);

            string strTime = sw.GetSplitTimeInMilliseconds().ToString("f3");
            GProTraceMsg.Debug.Send("Anlage::ReAssocBACnet(" + uiCnt.ToString() + "): " + strTime + " ms");
            return uiCnt;
        }
        #endregion

        #region ZIP/BACNetAutoID

        private string GetFilename_Now()
        {
            // Gives the year, month and day, an underscore, then hour and minute; there are no
            // seconds, so two archives made within one minute get the same default name.
            DateTime dt = DateTime.Now;

            string strDateiname = "" + dt.Year.ToString("D4") + dt.Month.ToString("D2") + dt.Day.ToString("D2");

            strDateiname += "_";
            strDateiname = strDateiname + dt.Hour.ToString("D2") + dt.Minute.ToString("D2");
            return strDateiname;
        }
        #endregion


        #region Indirekte Datenelemente ( BACnet,UDTHandling etc )
        // ***********************************************************************************************
        /// <summary>
        /// Liefert das BACnetDataSet
        /// </summary>
        public CSaGProBACnet BACnetData
        {
            get
            {
                return m_BACnetObjects;
            }
        }






        public SaInterface.IBACnetGrafPro CreateIBACnetGrafPro(uint uiIdGPro)
        {
            // Only function-block IDs produce a container; every other kenner returns null.
            IDKenner kid = IdMgr.GetKennerFromID(uiIdGPro);
            if (kid == IDKenner.FUNKTIONSBAUSTEIN)
            {
                ContainerBACnetObjectAssocWithFB ret = new ContainerBACnetObjectAssocWithFB(uiIdGPro);
                return ret;
            }
            return null;
        }


        #endregion

        #region Ereignisse (EventHandling)

        public bool IsProgEventHandled(string strKennerEvent)
        {
            // Checks the persisted project events, not the in-memory counters, and takes no lock.
            var itmEvent = m_projectEvents.GetItem(strKennerEvent);
            return (itmEvent != null);
        }

        public void SetProgEvent(string strKennerEvent)
        {
            // The first call stores 1 and each repeat adds one, so three calls leave 3.
            lock (m_tabProgramEvents)
            {
                if (m_tabProgramEvents.ContainsKey(strKennerEvent) == false)
                    m_tabProgramEvents.Add(strKennerEvent, 1);
                else
                    m_tabProgramEvents[strKennerEvent]++;
            }
        }

        public int IsProgEventActive(string strKennerEvent)
        {
            // -1 means the event was never set or has already been handled; otherwise the current
            // count is returned.
            int iStatus = -1;
            lock (m_tabProgramEvents)
            {
                if (m_tabProgramEvents.ContainsKey(strKennerEvent) == true)
                    iStatus = m_tabProgramEvents[strKennerEvent];
            }
            return iStatus;
        }

        /// <summary>
        /// ProgEventHandled
        /// </summary>
        /// <param name="strKennerEvent"></param>
        /// <param name="strResult"></param>
        /// <param name="strComment"></param>
        /// <param name="strMoreData"></param>
        /// <returns></returns>
        public bool ProgEventHandled(string strKennerEvent, string strResult = null, string strComment = null, string strMoreData = null)
        {
            // Acts only on an event set through SetProgEvent: the whole counter is removed
            // regardless of its count, and the event is written to the project events with user,
            // machine and time. Unknown idents return false.
            bool bRetVal = false;
            lock (m_tabProgramEvents)
            {
                if (m_tabProgramEvents.ContainsKey(strKennerEvent) == true)
                {
                    // 1. ist der Kennerstring in der Tabelle - also Abhandlung ok - aus der Tabelle herausnehmen
                    m_tabProgramEvents.Remove(strKennerEvent);


                    // identification of the user of the windows session
                    // machine/user
                    string strCurrentUser = "";
                    try
                    {
                        // The user is recorded as the Windows account name followed by the machine
                        // name in brackets; if that lookup throws, "UNDEF" is stored.
                        strCurrentUser = WindowsIdentity.GetCurrent().Name + " [" + Environment.MachineName + "]";
                    }
                    catch (System.Exception)
                    {
                        strCurrentUser = "UNDEF";
                    }
                    // 2. Eintrag in der m_projectEvents abhandeln
                    SaProjektEvents.ItemEvent itmEvent = m_projectEvents.GetItem(strKennerEvent);
                    // A first handling creates the event item, while a later one overwrites user,
                    // time and texts; null arguments are stored as "".
                    if (itmEvent == null)
                    {
                        itmEvent = new SaProjektEvents.ItemEvent();
                        itmEvent.IdentEvent = strKennerEvent;
                        itmEvent.User = strCurrentUser;
                        itmEvent.DateTime = System.DateTime.Now.ToString();
                        itmEvent.Result = (strResult != null) ? strResult : "";
                        itmEvent.Comment = (strComment != null) ? strComment : "";
                        itmEvent.MoreData = (strMoreData != null) ? strMoreData : "";
                        m_projectEvents.SetItem(itmEvent);                      // add
                    }
                    else
                    {
                        itmEvent.User = strCurrentUser;
                        itmEvent.DateTime = System.DateTime.Now.ToString();
                        itmEvent.Result = (strResult != null) ? strResult : "";
                        itmEvent.Comment = (strComment != null) ? strComment : "";
                        itmEvent.MoreData = (strMoreData != null) ? strMoreData : "";
                        m_projectEvents.SetItem(itmEvent);                      // update
                    }
                    bRetVal = true;
                }
            }
            return bRetVal;
        }

        
        /// <summary>
        /// private-private class zur Unterbindung SaveUp. Alle Methoden sind Public nutzen jedoch IDispose int
        /// </summary>
        public class StoreBlocked : IDisposable
        {
            /// <summary>
            /// Intended for a using block: the constructor raises the project's store block and
            /// Dispose clears it. With nested blocks, the inner Dispose already clears the flag,
            /// and a null Anlage has no effect.
            /// </summary>
            Anlage m_oAnlage = null;

            public StoreBlocked(Anlage oAnlage)
            {
                m_oAnlage = oAnlage;

                if (m_oAnlage != null)
                    m_oAnlage.m_bStoreBlocked = true;
            }

            public void Dispose()
            {
                if (m_oAnlage != null)
                    m_oAnlage.m_bStoreBlocked = false;
            }
        }
        #endregion
        #endregion
    }
}
