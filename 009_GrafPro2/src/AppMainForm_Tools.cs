using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;


using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.XmlFB;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.E33_Utils.GrafPro.Text;
using IXRIRIO.E33_Utils.GrafPro.Interface;
using IXRIRIO.E33_Utils.EventLog;
using IXRIRIO.E33_Utils;

using IXRIRIO.GrafPro.DataBase;

using IXRIRIO.GrafPro.Datentypen;



using IXRIRIO.GrafPro.BACnet;
using System.Text;
using System.Linq;
using GrafPro2;
using static IXRIRIO.E33_Utils.EventLog.SaErrorMessageBox;
using SaPluginInterface;
using GProWpfCtrlLib;
using GProFormAnlageVisualization;

namespace GrafPro2
{
    public partial class AppMainForm : Form, IEventLogNotiy, IMessengerNotify, IProjektDaten, ISaPluginHost, IAppForm, IAppForm_Base, IAppFormFunc, ISplashWindow, IFrmGpErrorText
    {
        /// <summary>
        /// Builds a map from normalized port key (e.g. "I3" or "O1") to the pair of that port's
        /// signal type properties and the BACnet object of the data point wired to it. Connections
        /// whose value is not an int, whose data point is not a BACnet object, or whose port has no
        /// signal type properties are left out. An empty map is returned when the block has no
        /// connection table.
        /// </summary>
        private Dictionary<string, KeyValuePair<ISignalTypProperties, IBACnet_Object>> CreateInfoTabFromFB(Anlage anl, IDpInfo info, CSaGPItemFunktionsbaustein itemFB)
        {
            Dictionary<string, KeyValuePair<ISignalTypProperties, IBACnet_Object>> tabRet = new Dictionary<string, KeyValuePair<ISignalTypProperties, IBACnet_Object>>();
            // Hashtable keyed by the port identifier string, with the connected data point ID
            // stored as a boxed int in the value.
            System.Collections.Hashtable list_anschluesse = anl.FbCfg.FB.GetAllVerbindungenFromFB(itemFB.ID);
            if (list_anschluesse != null)
            {

                System.Collections.IDictionaryEnumerator enu_list = list_anschluesse.GetEnumerator();
                while (enu_list.MoveNext())
                {
                    // Only int values can be resolved to data points; the unboxing cast below
                    // would throw InvalidCastException for any other boxed type.
                    if (enu_list.Value != null && enu_list.Value is int)
                    {
                        DpInfo.DpData fb_dp = info.GetTabInfoObject((uint)(int)enu_list.Value) as DpInfo.DpData;
                        if (fb_dp != null && fb_dp.Value != null && fb_dp.Value is IBACnet_Object)
                        {
                            string strKenner = enu_list.Key as string;
                            if (!string.IsNullOrEmpty(strKenner))
                            {
                                // Keys are upper-cased and trimmed, so " i3 " and "I3" become the
                                // same map key. Hashtable order is not defined, so whichever of
                                // such duplicates is enumerated first is kept by the ContainsKey
                                // check below.
                                strKenner = strKenner.ToUpper().Trim();
                                // A key of a single character yields a blank type and is skipped,
                                // because it carries no port number.
                                char cTyp = strKenner.Length > 1 ? strKenner[0] : ' ';
                                if (cTyp == 'I' || cTyp == 'O')
                                {
                                    // The rest of the key is the port number, e.g. "I12" gives
                                    // input 12; a non-numeric rest makes Convert.ToInt32 throw
                                    // FormatException, which is not caught here.
                                    int iEaNr = System.Convert.ToInt32(strKenner.Substring(1));
                                    ISignalTypProperties iSignalTypProperties = null;
                                    if (cTyp == 'I')
                                    {
                                        XML_Input input = itemFB.Input(iEaNr);
                                        iSignalTypProperties = input.SignalTypProperties;
                                    }
                                    else if (cTyp == 'O')
                                    {
                                        XML_Output output = itemFB.Output(iEaNr);
                                        iSignalTypProperties = output.SignalTypProperties;
                                    }

                                    // Ports without signal type properties are skipped, and an
                                    // entry already present under the same key is not overwritten.
                                    if (iSignalTypProperties != null && !tabRet.ContainsKey(strKenner))
                                        tabRet.Add(strKenner, new KeyValuePair<ISignalTypProperties, IBACnet_Object>(iSignalTypProperties, (IBACnet_Object)fb_dp.Value));
                                }
                            }
                        }
                    }
                }
            }
            return tabRet;
        }

        /// <summary>
        /// After the user confirms, copies type-level settings from each port's signal type onto
        /// the BACnet attributes of the data point wired to it. The warning dialog defaults to No,
        /// so only an explicit Yes continues. Blocks are handled in list order, and each block's
        /// port map is rebuilt through CreateInfoTabFromFB.
        /// </summary>
        private void Helper_ImportNewFeatureFromFB(Anlage anl, IDpInfo info, List<CSaGPItemFunktionsbaustein> listFilteredFBs)
        {
            if (MessageBox.Show("Vererbung (Scrollschritt,Benutzerrolle und Oskar) der an den Slot-FB's verschalteten Datenpunkte nochmals durchführen (!! vorhandene Einstellung wird überschrieben) ?", LangUtils.Translate("GrafPro.FullTitle"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.No)
                return;

            foreach (CSaGPItemFunktionsbaustein itemFB in listFilteredFBs)
            {
                Dictionary<string, KeyValuePair<ISignalTypProperties, IBACnet_Object>> tabDestDp = CreateInfoTabFromFB(anl, info, itemFB);
                foreach (KeyValuePair<string, KeyValuePair<ISignalTypProperties, IBACnet_Object>> tabEA in tabDestDp)
                {
                    // Wraps the data point's property XML so single BACnet properties can be read
                    // and set by name.
                    Ixririo_BACnetXmlAtt attDp = new Ixririo_BACnetXmlAtt(tabEA.Value.Value.Properties);

                    // Looks up the property set that the port's signal type defines for the data
                    // point's own BACnet type; null means the type defines nothing for it, and the
                    // data point is then left as is.
                    BacNetObjProperty bacNetTyp = tabEA.Value.Key.GetBacNetObjProperties(attDp.GetBACnetTyp(), true /*bNoShowCommentAndRange*/);
                    if (bacNetTyp != null)
                    {//vorhanden, wird abgegliechen
                        Ixririo_BACnetXmlAtt attBacNetTyp = new Ixririo_BACnetXmlAtt(bacNetTyp.Eigenschaften);
                        // Counts how many properties were written for this data point.
                        int iCntConvert = 0;

                        string strScrollSchritt;
                        // ScrollSchritt is only added when the data point has none yet, so an
                        // existing value survives, while Visible and Benutzerrolle below are
                        // overwritten whenever the type defines them.
                        if (attBacNetTyp.GetBACnetProp(out strScrollSchritt, "ScrollSchritt"))
                        {
                            string test;
                            if (!attDp.GetBACnetProp(out test, "ScrollSchritt"))
                            {//nicht vorhanden, wird in Dp übernommen
                                attDp.SetBACnetProp(strScrollSchritt, "ScrollSchritt");
                                iCntConvert++;
                            }
                        }
                        string strVisible;
                        if (attBacNetTyp.GetBACnetProp(out strVisible, "Visible"))
                        {
                            attDp.SetBACnetProp(strVisible, "Visible");
                            iCntConvert++;
                        }
                        string strBenutzerrolle;
                        if (attBacNetTyp.GetBACnetProp(out strBenutzerrolle, "Benutzerrolle"))
                        {
                            attDp.SetBACnetProp(strBenutzerrolle, "Benutzerrolle");
                            iCntConvert++;
                        }
                        if (iCntConvert > 0)
                        {
                        }
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Formats the header line of one report entry, with the plan path resolved from the
        /// block's ID_Quelle. The marker goes directly before the type, e.g. marker "* " and type
        /// ANALOG_LIST give Typ: '* ANALOG_LIST'.
        /// </summary>
        private string BuildMismatchInfo(IDpInfo info, CSaGPItemFunktionsbaustein itemFB, string strPort, string strTyp, string strMarker)
        {
            string strRet = "Plan: '" + info.FullPathFromPlanID((uint)itemFB.ID_Quelle) + "' Name: '" + itemFB.Name + "' Port: '" + strPort + "' Typ: '" + strMarker + strTyp + "'";
            return strRet;
        }

        /// <summary>
        /// Removes every space character only when bDel is true and otherwise returns the string
        /// unchanged, so callers can switch the comparison mode with one flag.
        /// </summary>
        private string DeleteSpaces(string str, bool bDel = false)
        {
            return bDel ? str.Replace(" ", "") : str;
        }

        /// <summary>
        /// Compares two comma-separated property values element by element and returns a text block
        /// listing each index where they differ. It returns an empty string when all elements match
        /// or when either value is null. Each element is compared after removing CR LF pairs and
        /// trimming, with all spaces removed when bDelSpaces is true. Example: FB "a,b,c" and DP
        /// "a, b" match at indexes 0 and 1 (the leading space is trimmed), and index 2 is reported
        /// as "Port | c" over "DP   | -//-".
        /// </summary>
        private string CheckProperty(string strPropFB, string strPropDP, bool bDelSpaces)
        {
            System.Text.StringBuilder str = new System.Text.StringBuilder();
            if (strPropFB != null && strPropDP != null)
            {
                string[] strPropertiesFB = strPropFB.Split(',');
                string[] strPropertiesDP = strPropDP.Split(',');
                // Looping to the longer length makes surplus elements on either side show up as
                // mismatches instead of being ignored.
                int iMaxCnt = Math.Max(strPropertiesFB.Length, strPropertiesDP.Length);
                for (int ii = 0; ii < iMaxCnt; ii++)
                {
                    bool bCheck = true;
                    // An index present on only one side always counts as a mismatch.
                    if (ii < strPropertiesFB.Length && ii < strPropertiesDP.Length)
                    {
                        string strFbT = DeleteSpaces(strPropertiesFB[ii].Replace("\r\n", "").Trim(),bDelSpaces);
                        string strDpT = DeleteSpaces(strPropertiesDP[ii].Replace("\r\n", "").Trim(),bDelSpaces);
                        if (strFbT != strDpT)
                            bCheck = false;
                    }
                    else
                        bCheck = false;

                    if(!bCheck)
                    {
                        // The index label such as "  [02]: " is padded to 12 characters, and the
                        // DP line below is indented by the same 12 spaces, so both values line up.
                        str.Append(("  [" + ii.ToString("D2") + "]: ").PadRight(12));
                        
                        // The side that has no element at this index is shown as -//-.
                        if (ii < strPropertiesFB.Length)
                            str.Append("Port | " + DeleteSpaces(strPropertiesFB[ii].Replace("\r\n", "").Trim(),bDelSpaces));
                        else
                            str.Append("Port | -//-");
                        str.AppendLine();
                        str.Append(" ".PadRight(12));
                        if (ii < strPropertiesDP.Length)
                            str.Append("DP   | " + DeleteSpaces(strPropertiesDP[ii].Replace("\r\n", "").Trim(), bDelSpaces));
                        else
                            str.Append("DP   | -//-");
                        str.AppendLine();
                    }
                }
            }
            return str.ToString();
        }

        private string BuildPortDescription(IBausteineFBcfg oXML_FB, string strPortIdent)
        {
            if (oXML_FB != null)
            {
                
                string strPortIdentT = strPortIdent.ToUpper().Trim();
                if (strPortIdentT.StartsWith("I"))
                {
                    int iEaNr = System.Convert.ToInt32(strPortIdentT.Substring(1));
                    XML_Input input = oXML_FB.Input(iEaNr);
                    if(input!=null)
                        return input.Bezeichnung + " [" + strPortIdentT + "]";
                }
                else if (strPortIdentT.StartsWith("O"))
                {
                    int iEaNr = System.Convert.ToInt32(strPortIdentT.Substring(1));
                    XML_Output output = oXML_FB.Output(iEaNr);
                    if (output != null)
                        return output.Bezeichnung + " [" + strPortIdentT + "]";
                }
            }
            return strPortIdent;
        }

        /// <summary>
        /// Builds the mismatch report for the given blocks: for every wired BACnet data point whose
        /// type is selected, each selected type-level property is compared with the data point's
        /// own value. tabCheckedTyp maps an upper-case BACnet type name to extra properties checked
        /// for that type, and null selects every type. tabCheckedPropertiesAllgm holds properties
        /// checked for all types. In both sets the bool says whether spaces are removed before
        /// comparing. Returns an empty string when nothing differs.
        /// </summary>
        private string Helper_CheckProperties(Anlage anl, IDpInfo info, List<CSaGPItemFunktionsbaustein> listFilteredFBs, Dictionary<string, Dictionary<string, bool>> tabCheckedTyp, Dictionary<string, bool> tabCheckedPropertiesAllgm)
        {
            StringBuilder sb=new StringBuilder();
            foreach (CSaGPItemFunktionsbaustein itemFB in listFilteredFBs)
            {
                // Library configuration of the block, used only to label ports; when the lookup
                // gives no IBausteineFBcfg, the raw port key appears in the report instead.
                IBausteineFBcfg oXML_FB = Daten.FBCfgObjekte[itemFB.IDBibFb] as IBausteineFBcfg;

                Dictionary<string, KeyValuePair<ISignalTypProperties, IBACnet_Object>> tabDestDp = CreateInfoTabFromFB(anl, info, itemFB);
                foreach (KeyValuePair<string, KeyValuePair<ISignalTypProperties, IBACnet_Object>> tabEA in tabDestDp)
                {
                    Ixririo_BACnetXmlAtt attDp = new Ixririo_BACnetXmlAtt(tabEA.Value.Value.Properties);
                    Ixririo_BACnetXmlAtt attBacNetTyp = null;

                    // Property set that the port's signal type defines for the data point's BACnet
                    // type; when there is none, attBacNetTyp stays null and the data point is not
                    // checked.
                    BacNetObjProperty bacNetTyp = tabEA.Value.Key.GetBacNetObjProperties(attDp.GetBACnetTyp(), true /*bNoShowCommentAndRange*/);
                    if (bacNetTyp != null)
                        attBacNetTyp = new Ixririo_BACnetXmlAtt(bacNetTyp.Eigenschaften);

                    // Type filter: with a type table, only data points whose upper-case BACnet
                    // type name is a key of that table are checked.
                    if (tabCheckedTyp==null || tabCheckedTyp.ContainsKey(attDp.GetBACnetTyp().ToString().ToUpper()))
                    {
                        if (attDp != null && attBacNetTyp != null)
                        {//vorhanden, wird abgegliechen
                            // Works on a copy, so merging type-specific entries does not change
                            // the general set shared by all blocks and ports.
                            Dictionary<string, bool> tabCheckedProperties = tabCheckedPropertiesAllgm != null ? new Dictionary<string, bool>(tabCheckedPropertiesAllgm) : new Dictionary<string, bool>();
                            if (tabCheckedTyp != null)
                            {
                                Dictionary<string, bool> tabMerge = tabCheckedTyp[attDp.GetBACnetTyp().ToString().ToUpper()];
                                if (tabMerge != null)
                                {
                                    // General entries take precedence: a type-specific key that is
                                    // already in the general set keeps the general bool.
                                    foreach (KeyValuePair<string, bool> elem in tabMerge)
                                    {
                                        if (!tabCheckedProperties.ContainsKey(elem.Key))
                                            tabCheckedProperties.Add(elem.Key, elem.Value);
                                    }
                                }
                            }

                            string strListItemMarker = "";
                            
                            bool bItemFixed = false;
                            // For list types, a list whose min_item equals max_item is treated as
                            // fixed and marked with "* " in the report.
                            if (attBacNetTyp.GetBACnetTyp().ToString().StartsWith("ANALOG_LIST"))
                            {
                                if (attBacNetTyp.IsBACnetPropAvailable("min_item") && attBacNetTyp.IsBACnetPropAvailable("max_item"))
                                {
                                    try
                                    {
                                        // A value that cannot be converted is caught, and the list
                                        // then stays unmarked.
                                        bItemFixed = GpConvert.ToInt(attBacNetTyp.GetBACnetProp("min_item")) == GpConvert.ToInt(attBacNetTyp.GetBACnetProp("max_item"));
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }
                            strListItemMarker = bItemFixed ? "* " : "";

                            List<SaPropertyItem> list_BACnetTypProp = attBacNetTyp.EnumBACnetProp();
                            foreach (SaPropertyItem elemBacNetTypProp in list_BACnetTypProp)
                            {
                                // Property names are matched upper-case, so the Bezeichnung
                                // ScrollSchritt hits the key SCROLLSCHRITT; properties not in the
                                // merged set are skipped.
                                if (tabCheckedProperties == null || tabCheckedProperties.ContainsKey(elemBacNetTypProp.Bezeichnung.ToUpper()))
                                {
                                    string strBacNetTypPropFB = elemBacNetTypProp.Wert;
                                    // null stands for a property the data point does not have,
                                    // which is reported as not available rather than compared.
                                    string strBacNetTypPropDP = attDp.IsBACnetPropAvailable(elemBacNetTypProp.Bezeichnung) ? attDp.GetBACnetProp(elemBacNetTypProp.Bezeichnung) : null;
                                    if (strBacNetTypPropDP != null)
                                    {
                                        // The bool stored for this property decides whether spaces
                                        // are removed before comparing.
                                        string strMismatch = CheckProperty(strBacNetTypPropFB, strBacNetTypPropDP, tabCheckedProperties[elemBacNetTypProp.Bezeichnung.ToUpper()]);
                                        if (!string.IsNullOrEmpty(strMismatch))
                                        {
                                            // Writes one header line naming plan, block, port and
                                            // type, followed by the per-index differences from
                                            // CheckProperty.
                                            sb.AppendLine(BuildMismatchInfo(info, itemFB, BuildPortDescription(oXML_FB, tabEA.Key), attBacNetTyp.GetBACnetTyp().ToString(), strListItemMarker) + " => '" + elemBacNetTypProp.Bezeichnung + "' property not equal");
                                            sb.AppendLine(strMismatch);
                                        }
                                    }
                                    else
                                        sb.AppendLine(BuildMismatchInfo(info, itemFB, BuildPortDescription(oXML_FB, tabEA.Key), attBacNetTyp.GetBACnetTyp().ToString(), strListItemMarker) + " => '" + elemBacNetTypProp.Bezeichnung + "' property not available");
                                }
                            }
                        }
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Checks the current project's blocks for type-level BACnet properties that differ from,
        /// or are missing on, the data points wired to them, and shows the result. Blocks are
        /// chosen by Filter_ImportNewFeatureFromFB with priority 1 and null as the last argument.
        /// The report appears in a rich text dialog; otherwise a message box says that no
        /// difference was detected.
        /// </summary>
        protected void CheckNewFeatureFromFB()
        {
            Anlage anlCurr = Daten.CurrentProjekt;
            // Data point lookup used by the helpers below to resolve connections, data points and
            // plan paths.
            IDpInfo info = anlCurr.FbCfg.CreateDpInfo();

            #region zu prüfende Bausteintypen
            ushort usPrio = 1;
            List<CSaGPItemFunktionsbaustein> listFBs = new List<CSaGPItemFunktionsbaustein>();
            foreach (CSaGPItemFunktionsbaustein itemFB in anlCurr.FbCfg.FB.GetAllFb())
            {
                if (Filter_ImportNewFeatureFromFB(itemFB,usPrio, null))
                    listFBs.Add(itemFB);
            } 
            #endregion

            #region zu prüfende BACnetTyp un diverse Eigenschaften
            // Checked for every BACnet type; true means spaces are removed before comparing these
            // values. Keys are upper-cased to match the ToUpper lookups in Helper_CheckProperties.
            Dictionary<string, bool> tabCheckedProperties = new Dictionary<string, bool>() { { "Benutzerrolle".ToUpper(), true }, { "ScrollSchritt".ToUpper(), true }, { "Visible".ToUpper(), true } };
            // Only ANALOG_LIST is a key here, so only data points whose type name is exactly
            // ANALOG_LIST are checked. For them, Typ, DefaultText, Beschreibung_Lst and item are
            // compared in addition to the general properties.
            Dictionary<string, Dictionary<string, bool>> tabCheckedTyp = new Dictionary<string, Dictionary<string, bool>>() 
            { 
                { "ANALOG_LIST".ToUpper(), new Dictionary<string, bool>() 
                    { 
                        { "Typ".ToUpper(),true }, 
                        { "DefaultText".ToUpper(),true },
                        { "Beschreibung_Lst".ToUpper(),true },
                        { "item".ToUpper(),true },
                    }
                }
            };
            #endregion

            string strCheckInfo = Helper_CheckProperties(anlCurr, info, listFBs, tabCheckedTyp, tabCheckedProperties);
            if (!string.IsNullOrEmpty(strCheckInfo))
            {
                CtrlShowRtfText ctrl = new CtrlShowRtfText(LangUtils.Manager["GrafPro.MenuExtraInheritNewPropSlotFb"],"",strCheckInfo );
                ctrl.ShowDialog();
            }
            else
                MessageBox.Show("no difference detected", LangUtils.Manager["GrafPro.MenuExtraInheritNewPropSlotFb"], MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Collects the non-empty values of one named text property (for example DefaultKommentar)
        /// from the BACnet property sets of one block port, keeping only sets whose BACnet type
        /// equals the data point's type. cTyp 'E' reads input iEaNr and 'A' reads output iEaNr; any
        /// other letter, an unknown block or a missing port gives an empty list. Values are trimmed
        /// and returned in the order of the signal type's property sets.
        /// </summary>
        private List<string> GetKennerFromFB(string strSelectedTextProperties,uint uiIdFb, int iEaNr, char cTyp,Ixririo_BACnetXmlAtt attDp, DpInfo info)
        {
            List<string> retList = new List<string>();
            DpInfo.FbData fbData = info.GetFB(uiIdFb);
            if (fbData != null && fbData.Value != null)
            {
                if (cTyp == 'E')
                {
                    XML_Input input = fbData.Value.Input(iEaNr);
                    if (input != null)
                    {
                        for (int ii = 0; ii < input.SignalTyp.NumProperties; ii++)
                        {
                            BacNetObjProperty bacNetObjProperty = input.SignalTyp.GetBacNetObjProperties(ii);
                            if (bacNetObjProperty != null)
                            {
                                Ixririo_BACnetXmlAtt bacNetProp = new Ixririo_BACnetXmlAtt(bacNetObjProperty.Eigenschaften);
                                if (bacNetProp.GetBACnetTyp() == attDp.GetBACnetTyp())
                                {
                                    string strKommentar = bacNetProp.GetBACnetProp(strSelectedTextProperties).Trim();
                                    if(strKommentar.Length>0)
                                        retList.Add(strKommentar);
                                }
                                else
                                { }
                            }
                        }
                    }
                }
                else if (cTyp == 'A')
                {
                    XML_Output output = fbData.Value.Output(iEaNr);
                    if (output != null)
                    {
                        for (int ii = 0; ii < output.SignalTyp.NumProperties; ii++)
                        {
                            BacNetObjProperty bacNetObjProperty = output.SignalTyp.GetBacNetObjProperties(ii);
                            if (bacNetObjProperty != null)
                            {
                                Ixririo_BACnetXmlAtt bacNetProp = new Ixririo_BACnetXmlAtt(bacNetObjProperty.Eigenschaften);
                                if (bacNetProp.GetBACnetTyp() == attDp.GetBACnetTyp())
                                {
                                    string strKommentar = bacNetProp.GetBACnetProp(strSelectedTextProperties).Trim();
                                    if(strKommentar.Length>0)
                                        retList.Add(strKommentar);
                                }
                                else
                                { }
                            }
                        }
                    }
                }
            }
            return retList;
        }

        /// <summary>
        /// Fills the DefaultKommentar entry of a parsed text from a plain comment and returns the
        /// serialized text, or an empty string when DefaultKommentar is already defined. A comment
        /// that is itself a defined translation key is stored as is. Otherwise the reverse lookup
        /// table, which maps a translated text to the keys that produce it, supplies the first key
        /// it enumerates. A comment that is not in the table is stored as literal text in the
        /// fallback language.
        /// </summary>
        private string ConvertCommentToText(Dictionary<string, Dictionary<string,object>> tabFindReverseLangUtils,string strComment, string strText)
        {
            SaTextExt textExt = SaTextExt.CreateFromString(strText);
            if (!textExt.IsDefText("DefaultKommentar"))
            {

                bool bDefTranslation = LangUtils.IsDefTranslate(strComment);
                if (bDefTranslation)
                    textExt.SetOrAdd("DefaultKommentar", strComment);
                else 
                {
                    if (tabFindReverseLangUtils.ContainsKey(strComment))
                    {
                        // A table entry with no keys leaves DefaultKommentar unset, but the
                        // serialized text is still returned.
                        if (tabFindReverseLangUtils[strComment].Count >= 1)
                        {
                            //erster gewinnt
                            KeyValuePair<string, object> o = tabFindReverseLangUtils[strComment].FirstOrDefault();
                            if(o.Key!=null && o.Key.Length>0)
                                textExt.SetOrAdd("DefaultKommentar", o.Key);
                        }
                        else
                        {
                            //leer
                        }
                    }
                    else
                    {
                        //Befehlstext speichern
                        SaTextExtObject.TextItem item = textExt.SetOrAdd("DefaultKommentar", "");
                        // Storing the comment under the fallback language keeps the text even
                        // though no translation key produces it.
                        item.Set(new SaTextExtObject.TextItem.TextLangItem(GrafProDpTextProperties.FallbackLanguage, strComment));
                    }
                }
                return textExt.ConvertToString();                            
            }
            return "";
        }

        /// <summary>
        /// Uses the same key resolution as ConvertCommentToText, but reports changes through a ref
        /// counter. A blank comment, an already defined DefaultKommentar or a result equal to the
        /// input returns strText unchanged. Only a changed text increments iCntConvert and is
        /// returned, and unlike ConvertCommentToText it never returns an empty string.
        /// </summary>
        private string AddCommentToTextPM(ref int iCntConvert, string strText, string strComment, Dictionary<string, Dictionary<string, object>> tabFindReverseLangUtils)
        {
            if (strComment.Trim().Length > 0)
            {
                SaTextExt textExt = SaTextExt.CreateFromString(strText);
                if (!textExt.IsDefText("DefaultKommentar"))
                {
                    bool bDefTranslation = LangUtils.IsDefTranslate(strComment);
                    if (bDefTranslation)
                        textExt.SetOrAdd("DefaultKommentar", strComment);
                    else
                    {
                        if (tabFindReverseLangUtils.ContainsKey(strComment))
                        {
                            if (tabFindReverseLangUtils[strComment].Count >= 1)
                            {
                                //erster gewinnt
                                KeyValuePair<string, object> o = tabFindReverseLangUtils[strComment].FirstOrDefault();
                                if (o.Key != null && o.Key.Length > 0)
                                    textExt.SetOrAdd("DefaultKommentar", o.Key);
                            }
                            else
                            {
                                //leer
                            }
                        }
                        else
                        {
                            //Befehlstext speichern
                            SaTextExtObject.TextItem item = textExt.SetOrAdd("DefaultKommentar", "");
                            item.Set(new SaTextExtObject.TextItem.TextLangItem(GrafProDpTextProperties.FallbackLanguage, strComment));
                        }
                    }

                    string strConvString = textExt.ConvertToString();
                    // Counting only real changes lets the caller tell how many texts were
                    // converted.
                    if (strText != strConvString)
                    {
                        iCntConvert++;
                        return strConvString;
                    }
                }
            }
            return strText;
        }

        /// <summary>
        /// Works like AddCommentToTextPM, but a comment that maps to several translation keys, or
        /// to none, is resolved by reading DefaultKommentar from the blocks connected to the data
        /// point through listVerb. Parameter connections contribute their block's input. Wiring
        /// connections contribute their target input and, for the first one whose source block can
        /// be resolved, the source output, filtered to the data point's BACnet type by
        /// GetKennerFromFB. iCntConvert is incremented only when the resulting text differs from
        /// strText.
        /// </summary>
        private string AddCommentToText(ref int iCntConvert,Ixririo_BACnetXmlAtt attDp, string strText, string strComment,DpInfo info,Dictionary<string, Dictionary<string, object>> tabFindReverseLangUtils, List<object> listVerb)
        {
            if (strComment.Trim().Length > 0)
            {
                SaTextExt textExt = SaTextExt.CreateFromString(strText);
                if (!textExt.IsDefText("DefaultKommentar"))
                {
                    bool bDefTranslation = LangUtils.IsDefTranslate(strComment);
                    if (bDefTranslation)
                        textExt.SetOrAdd("DefaultKommentar", strComment);
                    else
                    {
                        if (tabFindReverseLangUtils.ContainsKey(strComment))
                        {
                            // With exactly one key, that key is taken directly without looking at
                            // the connections.
                            if (tabFindReverseLangUtils[strComment].Count == 1)
                            {
                                //beim ersten Durchlauf (Findkommentar)
                                KeyValuePair<string, object> o = tabFindReverseLangUtils[strComment].FirstOrDefault();
                                if (o.Key != null && o.Key.Length > 0)
                                    textExt.SetOrAdd("DefaultKommentar", o.Key);
                            }
                            else if (tabFindReverseLangUtils[strComment].Count > 1)
                            {
                                //jetzt diese Teil für mehrere komme (beim zweiten Durchlauf (FindWert))
                                bool bWithExtDp = false;
                                // With several keys, the connections are walked in order, and the
                                // first candidate from a connection that is also among this
                                // comment's keys is stored.
                                string strFindKey = "";

                                List<string> listKennerIn_Domain = new List<string>();
                                foreach (object o in listVerb)
                                {
                                    // Candidates are reset for each connection, so a match is
                                    // searched for one connection at a time, and the loop stops at
                                    // the first connection that yields one.
                                    listKennerIn_Domain.Clear();

                                    if (o is CSaGPItemParameterConnection)
                                        listKennerIn_Domain.AddRange(GetKennerFromFB("DefaultKommentar", ((CSaGPItemParameterConnection)o).IdFB, ((CSaGPItemParameterConnection)o).EA, 'E' ,attDp,info));
                                    else if (o is CSaGPItemVerbindung)
                                    {
                                        // The source block's output is read only once, for the
                                        // first wiring connection whose source block can be
                                        // resolved; later connections add only their target input.
                                        if (!bWithExtDp)
                                        {
                                            DpInfo.FbData fbSource = info.GetFB((uint)((CSaGPItemVerbindung)o).IdQuelleFB);
                                            if (fbSource != null && fbSource.Value != null)
                                            {
                                                listKennerIn_Domain.AddRange(GetKennerFromFB("DefaultKommentar", (uint)((CSaGPItemVerbindung)o).IdQuelleFB, ((CSaGPItemVerbindung)o).IdQuelleEA, 'A', attDp, info));
                                                bWithExtDp = true;
                                            }
                                        }
                                        listKennerIn_Domain.AddRange(GetKennerFromFB("DefaultKommentar",(uint)((CSaGPItemVerbindung)o).IdZielFB, ((CSaGPItemVerbindung)o).IdZielEA, 'E' ,attDp,info));
                                    }

                                    if (listKennerIn_Domain.Count > 0)
                                    {//Hier auf Anschlussebene
                                        //zuerst den manuellen Eintrag auflösen
                                        foreach (string strKennerIn_Domain in listKennerIn_Domain)
                                        {
                                            if (tabFindReverseLangUtils[strComment].ContainsKey(strKennerIn_Domain))
                                            {
                                                strFindKey = strKennerIn_Domain;
                                                break;
                                            }
                                        }
                                    }
                                    if (strFindKey.Length > 0)
                                    {//Hier auf DP-Ebene
                                        break;
                                    }
                                }

                                //1.variante
                                if (strFindKey.Length > 0)
                                {
                                    textExt.SetOrAdd("DefaultKommentar", strFindKey);
                                }
                                else
                                {
                                    //Befehlstext speichern
                                    SaTextExtObject.TextItem item = textExt.SetOrAdd("DefaultKommentar", "");
                                    // Reached when no connection gave a matching key, so the
                                    // comment is kept as literal fallback-language text.
                                    item.Set(new SaTextExtObject.TextItem.TextLangItem(GrafProDpTextProperties.FallbackLanguage, strComment));
                                }
                            }
                            else
                            {
                                //leer
                            }
                        }
                        else
                        {
                            //zuerst den manuellen Eintrag auflösen
                            bool bWithExtDp = false;

                            // When the comment is not in the reverse table, candidates from all
                            // connections are gathered into one list, and each candidate is
                            // translated into the enabled languages until one translation equals
                            // the comment exactly.
                            List<string> listKennerIn_Domain = new List<string>();
                            foreach (object o in listVerb)
                            {
                                if (o is CSaGPItemParameterConnection)
                                    listKennerIn_Domain.AddRange(GetKennerFromFB("DefaultKommentar", ((CSaGPItemParameterConnection)o).IdFB, ((CSaGPItemParameterConnection)o).EA, 'E' ,attDp,info));
                                else if (o is CSaGPItemVerbindung)
                                {
                                    if (!bWithExtDp)
                                    {
                                        DpInfo.FbData fbSource = info.GetFB((uint)((CSaGPItemVerbindung)o).IdQuelleFB);
                                        if (fbSource != null && fbSource.Value != null)
                                        {
                                            listKennerIn_Domain.AddRange(GetKennerFromFB("DefaultKommentar", (uint)((CSaGPItemVerbindung)o).IdQuelleFB, ((CSaGPItemVerbindung)o).IdQuelleEA, 'A', attDp, info));
                                            bWithExtDp = true;
                                        }
                                    }
                                    listKennerIn_Domain.AddRange(GetKennerFromFB("DefaultKommentar", (uint)((CSaGPItemVerbindung)o).IdZielFB, ((CSaGPItemVerbindung)o).IdZielEA, 'E' ,attDp,info));
                                }
                            }

                            bool bFind = false;
                            if (listKennerIn_Domain.Count > 0)
                            {
                                foreach (string strKennerIn_Domain in listKennerIn_Domain)
                                {
                                    foreach (string strLang in GrafProDpTextProperties.EnumSupportedLanguage.Keys)
                                    {
                                        // Only languages whose flag is set in
                                        // EnumSupportedLanguage are tried.
                                        if (GrafProDpTextProperties.EnumSupportedLanguage[strLang].Key)
                                        {
                                            string strString = LangUtils.Translate_L(strKennerIn_Domain, strLang);
                                            // Example: if candidate key K translates to exactly
                                            // the comment text in any enabled language, K is
                                            // stored as DefaultKommentar instead of the literal
                                            // text.
                                            if (strComment == strString)
                                            {
                                                textExt.SetOrAdd("DefaultKommentar", strKennerIn_Domain);
                                                bFind = true;
                                                break;
                                            }
                                        }
                                    }
                                    if (bFind)
                                    {//in einer Sprache gibt es einen Treffer
                                        break;
                                    }
                                }
                            }
                            // Reached when no candidate translates to the comment in any enabled
                            // language.
                            if (!bFind)
                            {
                                //Befehlstext speichern
                                SaTextExtObject.TextItem item = textExt.SetOrAdd("DefaultKommentar", "");
                                item.Set(new SaTextExtObject.TextItem.TextLangItem(GrafProDpTextProperties.FallbackLanguage, strComment));
                            }
                        }
                    }

                    // Serializing and comparing with the input decides whether anything changed
                    // and must be counted.
                    string strConvString = textExt.ConvertToString();
                    if (strText != strConvString)
                    {
                        iCntConvert++;
                        return strConvString;
                    }
                }
            }
            return strText;
        }
    }
}
