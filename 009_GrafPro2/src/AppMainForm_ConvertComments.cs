/*
 * Fills in missing localized text entries on project items, using their stored comment strings and
 * descriptions found along their signal and parameter connections.
 * CheckAndConvertToTextExtObject_OnlyTextEmpty gathers parameter connections, signal connections,
 * Kennlinien, schedules and calendars by ID. For each ID it resolves through DpInfo, it runs a
 * comment step and then a description step, handing each helper the item's connections and a
 * reverse lookup table from LangUtils. The helpers parse the stored text with SaTextExt and add a
 * DefaultKommentar or Beschreibung entry only when none is defined yet, raising a ref counter when
 * the serialized text changes. ConvertCommentToTabProzessmodell runs only the comment step, for
 * process-model items, and both entry points report exceptions through an out string instead of
 * throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Northwoods.Go;



using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.EventLog;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.E33_Utils.GrafPro.Interface;
using IXRIRIO.E33_Utils.GrafPro.Text;

using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.Datentypen;
using IXRIRIO.GrafPro.XmlFB;


namespace GrafPro2
{
    public partial class AppMainForm : Form
    {
        #region Block ConvertComments and UpdateBeschreibung

        /// <summary>
        /// Adds a DefaultKommentar entry for one list-parameter element, numbered uiNr, built from
        /// strComment. Returns the new serialized text and raises iCntConvert by one only when it
        /// differs from strText; otherwise strText comes back unchanged. A blank comment or an
        /// already defined DefaultKommentar leaves the text as it is.
        /// </summary>
        private string AddCommentToTextLParaElem(ref int iCntConvert, uint uiNr, string strText, string strComment, DpInfo info, Dictionary<string, Dictionary<string, object>> tabFindReverseLangUtils, List<object> listVerb)
        {
            if (strComment.Trim().Length > 0)
            {
                // The stored text is parsed into its keyed entries so that single entries can be
                // checked and set before it is serialized again.
                var EaTextExt = SaTextExt.CreateFromString(strText);
                if (!EaTextExt.IsDefText("DefaultKommentar"))
                {
                    // A comment that LangUtils already accepts as a translatable key is stored as
                    // the DefaultKommentar key itself. Anything else is looked up in the reverse
                    // table, which maps a text to the keys it can come from.
                    bool bDefLang = LangUtils.IsDefTranslate(strComment);
                    if (bDefLang)
                    {
                        EaTextExt.SetOrAdd("DefaultKommentar", strComment);
                    }
                    else
                    {
                        if (tabFindReverseLangUtils.ContainsKey(strComment))
                        {
                            // A text with exactly one matching key is unambiguous, so that key is
                            // used; a null or empty key leaves DefaultKommentar unset. An entry
                            // with zero keys falls through both branches, and nothing is added.
                            if (tabFindReverseLangUtils[strComment].Count == 1)
                            {
                                //Only one entry
                                var v = tabFindReverseLangUtils[strComment].FirstOrDefault();
                                if (v.Key != null && v.Key.Length > 0) EaTextExt.SetOrAdd("DefaultKommentar", v.Key);
                            }
                            else if (tabFindReverseLangUtils[strComment].Count > 1)
                            {
                                // With several candidate keys, the connections decide. The element
                                // text of the first parameter connection that yields one of the
                                // candidate keys wins, and the remaining connections are not
                                // examined.
                                string strVerbindungText = "";
                                List<string> lVerbindungLangText = new List<string>();

                                //Search for connections
                                //First conection beacnet context
                                //More then one connection( Choice the first)
                                foreach (var obj in listVerb)
                                {
                                    // Candidates are collected per connection, so only texts from
                                    // the current connection are compared against the keys.
                                    lVerbindungLangText.Clear();
                                    // Signal connections in listVerb are passed over here; only
                                    // parameter connections supply per-element texts.
                                    if (obj is CSaGPItemParameterConnection)
                                    {
                                        var paraCon = obj as CSaGPItemParameterConnection;
                                        var infoFB = info.GetFB((uint)paraCon.IdFB);
                                        if (infoFB != null && infoFB.Value != null)
                                        {
                                            var xmlInput = infoFB.Value.Input(paraCon.EA);
                                            if (xmlInput != null)
                                            {
                                                // Each BACnet object property of the input's signal
                                                // type may carry its own DefaultText list, and each
                                                // such list can add one candidate.
                                                for (int i = 0; i < xmlInput.SignalTyp.NumProperties; i++)
                                                {
                                                    var bacNetObjProperty = xmlInput.SignalTyp.GetBacNetObjProperties(i);
                                                    if (bacNetObjProperty != null)
                                                    {
                                                        var xmlAtt = new Ixririo_BACnetXmlAtt(bacNetObjProperty.Eigenschaften);
                                                        var defaultText = xmlAtt.GetBACnetProp("DefaultText").Trim();
                                                        if (defaultText.Length > 0)
                                                        {
                                                            var tabLText = new Dictionary<uint, string>();
                                                            var strSeparator = ",";
                                                            var separator = strSeparator.ToCharArray();
                                                            // The comma-separated list is numbered from 1 by
                                                            // position, and empty entries keep their position
                                                            // without getting a number. For "A, B,,C" the table
                                                            // becomes {1:A, 2:B, 4:C}, so uiNr 3 yields no
                                                            // candidate while uiNr 4 yields C.
                                                            var arrTxt = defaultText.Split(separator);

                                                            for (int j = 0; j < arrTxt.Length; j++)
                                                            {
                                                                var st = arrTxt[j].Trim();
                                                                if (st.Length > 0) tabLText.Add((uint)(j + 1), st);
                                                            }

                                                            if (tabLText.ContainsKey(uiNr)) lVerbindungLangText.Add(tabLText[uiNr]);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    if (lVerbindungLangText.Count > 0)
                                    {
                                        foreach (var o in lVerbindungLangText)
                                        {
                                            // The first candidate that is one of the reverse
                                            // table's keys for this comment is chosen; a candidate
                                            // outside those keys is dropped.
                                            if (tabFindReverseLangUtils[strComment].ContainsKey(o))
                                            {
                                                strVerbindungText = o;
                                                break;
                                            }
                                        }
                                    }

                                    if (strVerbindungText.Length > 0)
                                    {
                                        break;
                                    }
                                }

                                // Without a match, DefaultKommentar gets an empty key with the raw
                                // comment as its fallback-language text, so the comment survives
                                // even though no key could be chosen.
                                if (strVerbindungText.Length > 0)
                                {
                                    EaTextExt.SetOrAdd("DefaultKommentar", strVerbindungText);
                                }
                                else
                                {
                                    SaTextExtObject.TextItem textItem = EaTextExt.SetOrAdd("DefaultKommentar", "");
                                    textItem.Set(new SaTextExtObject.TextItem.TextLangItem(GrafProDpTextProperties.FallbackLanguage, strComment));
                                }
                            }
                        }
                        else
                        {
                            // A comment unknown to the reverse table is kept the same way, as
                            // fallback-language text under an empty key.
                            SaTextExtObject.TextItem textItem = EaTextExt.SetOrAdd("DefaultKommentar", "");
                            textItem.Set(new SaTextExtObject.TextItem.TextLangItem(GrafProDpTextProperties.FallbackLanguage, strComment));
                        }
                    }

                    var strNewText = EaTextExt.ConvertToString();
                    // Comparing serialized strings means that a parse and re-serialize producing
                    // identical text counts as no change and is not counted.
                    if (strText != strNewText)
                    {
                        iCntConvert += 1;
                        return strNewText;
                    }
                }
            }
            return strText;
        }

        /// <summary>
        /// Adds a Beschreibung entry for a whole item, read through GetKennerFromFB from the FBs
        /// its connections attach to. Returns the new text and raises iCntUpdate only when the text
        /// changed. An already defined Beschreibung, or connections that yield no text, leave
        /// strText unchanged.
        /// </summary>
        private string AddBeschreibungToText(ref int iCntUpdate, Ixririo_BACnetXmlAtt attDp, string strText, DpInfo info, Dictionary<string, Dictionary<string, object>> tabFindReverseLangUtils, List<object> listVerb)
        {
            var EaTextExt = SaTextExt.CreateFromString(strText);
            if (!EaTextExt.IsDefText("Beschreibung"))
            {
                // bOwn lets the source side of signal connections count once per call. Only the
                // first signal connection whose source FB resolves adds a source ('A') candidate;
                // later ones add only their target ('E') candidate.
                bool bOwn = false;

                string strBeschreibung = "";

                //Suche nach Verbindung (eigeneObjekt muss Beschreibung besitzen) 
                //Suche den Text mit der niedrigsten Sequence
                List<KeyValuePair<uint, List<string>>> Li = new List<KeyValuePair<uint, List<string>>>();

                foreach (var obj in listVerb)
                {
                    // Li holds the candidates of the current connection only, so the sort below
                    // chooses among that connection's one or two entries, not across connections.
                    // Connections are tried in listVerb order until one gives a text.
                    Li.Clear();
                    // A parameter connection gives one candidate, keyed by its Sequence_Nr and
                    // read from the connected FB's input side ('E').
                    if (obj is CSaGPItemParameterConnection) Li.Add(new KeyValuePair<uint, List<string>>(((CSaGPItemParameterConnection)obj).Sequence_Nr, GetKennerFromFB("Beschreibung", ((CSaGPItemParameterConnection)obj).IdFB, ((CSaGPItemParameterConnection)obj).EA, 'E', attDp, info)));
                    else if (obj is CSaGPItemVerbindung)
                    {
                        if (!bOwn)
                        {
                            var SourceObj = info.GetFB((uint)((CSaGPItemVerbindung)obj).IdQuelleFB);

                            if (SourceObj != null && SourceObj.Value != null)
                            {
                                Li.Add(new KeyValuePair<uint, List<string>>((uint)((CSaGPItemVerbindung)obj).Nr, GetKennerFromFB("Beschreibung", (uint)((CSaGPItemVerbindung)obj).IdQuelleFB, ((CSaGPItemVerbindung)obj).IdQuelleEA, 'A', attDp, info)));
                                bOwn = true;
                            }
                        }
                        // The target candidate is keyed Nr + 65535 so it sorts after the source
                        // candidate keyed Nr of the same connection. With Nr 3 the keys are 3 and
                        // 65538, and the source text is preferred when present.
                        Li.Add(new KeyValuePair<uint, List<string>>((uint)(((CSaGPItemVerbindung)obj).Nr + 65535), GetKennerFromFB("Beschreibung", (uint)((CSaGPItemVerbindung)obj).IdZielFB, ((CSaGPItemVerbindung)obj).IdZielEA, 'E', attDp, info)));
                    }

                    if (Li.Count > 0)
                    {
                        Li = Li.OrderBy(x => x.Key).ToList();

                        // Only the lowest-keyed candidate is consulted, and its first text is
                        // taken. If that candidate's list is empty, the connection gives no text
                        // even when the other candidate has one.
                        if (Li[0].Value.Count > 0) strBeschreibung = Li[0].Value[0];
                    }

                    if (strBeschreibung.Length > 0)
                    {
                        break;
                    }
                }

                if (strBeschreibung.Length > 0)
                {
                    EaTextExt.SetOrAdd("Beschreibung", strBeschreibung);
                    var strNewText = EaTextExt.ConvertToString();
                    if (strText != strNewText)
                    {
                        iCntUpdate += 1;
                        return strNewText;
                    }
                }
            }
            return strText;
        }

        /// <summary>
        /// Adds a Beschreibung entry for one list-parameter element numbered uiNr, taken from the
        /// Beschreibung_Lst lists of the FB inputs its parameter connections attach to; signal
        /// connections are skipped. Returns the new text and raises iCntUpdate only when it
        /// changed.
        /// </summary>
        private string AddBeschreibungToTextLParaElem(ref int iCntUpdate, uint uiNr, string strText, DpInfo info, Dictionary<string, Dictionary<string, object>> tabFindReverseLangUtils, List<object> listVerb)
        {
            var EaTextExt = SaTextExt.CreateFromString(strText);
            if (!EaTextExt.IsDefText("Beschreibung"))
            {
                string strBeschreibung = "";
                
                //Suche den Text mit der niedrigsten Sequence
                List<KeyValuePair<uint, List<string>>> Li = new List<KeyValuePair<uint, List<string>>>();

                foreach (var obj in listVerb)
                {
                    Li.Clear();
                    if (obj is CSaGPItemParameterConnection)
                    {
                        var paraCon = obj as CSaGPItemParameterConnection;
                        var infoFB = info.GetFB((uint)paraCon.IdFB);
                        if (infoFB != null && infoFB.Value != null)
                        {
                            var xmlInput = infoFB.Value.Input(paraCon.EA);
                            if (xmlInput != null)
                            {
                                var obLi = new List<string>();
                                for (int i = 0; i < xmlInput.SignalTyp.NumProperties; i++)
                                {
                                    var bacNetObjProperty = xmlInput.SignalTyp.GetBacNetObjProperties(i);
                                    if (bacNetObjProperty != null)
                                    {
                                        var xmlAtt = new Ixririo_BACnetXmlAtt(bacNetObjProperty.Eigenschaften);
                                        // Beschreibung_Lst is numbered like DefaultText: position
                                        // from 1, with empty entries skipped but still counted.
                                        var listTxt = xmlAtt.GetBACnetProp("Beschreibung_Lst").Trim();
                                        if (listTxt.Length > 0)
                                        {
                                            var tabLText = new Dictionary<uint, string>();
                                            var strSeparator = ",";
                                            var separator = strSeparator.ToCharArray();
                                            var arrTxt = listTxt.Split(separator);

                                            for (int j = 0; j < arrTxt.Length; j++)
                                            {
                                                var st = arrTxt[j].Trim();
                                                if (st.Length > 0) tabLText.Add((uint)(j + 1), st);
                                            }

                                            // Every property with an entry at uiNr contributes it,
                                            // in property order, and the first of these is used
                                            // below.
                                            if (tabLText.ContainsKey(uiNr)) obLi.Add(tabLText[uiNr]);

                                        }
                                    }
                                }
                                // A connection with no matching entry adds nothing, so the loop
                                // moves on to the next connection.
                                if (obLi.Count > 0)  Li.Add(new KeyValuePair<uint, List<string>>(paraCon.Sequence_Nr, obLi));
                            }
                        }
                    } 
                    if (Li.Count > 0)
                    {
                        Li = Li.OrderBy(x => x.Key).ToList();

                        if (Li[0].Value.Count > 0) strBeschreibung = Li[0].Value[0];
                    }

                    if (strBeschreibung.Length > 0)
                    {
                        break;
                    }
                }

                if (strBeschreibung.Length > 0)
                {
                    EaTextExt.SetOrAdd("Beschreibung", strBeschreibung);
                    var strNewText = EaTextExt.ConvertToString();
                    if (strText != strNewText)
                    {
                        iCntUpdate += 1;
                        return strNewText;
                    }
                }
            }
            return strText;
        }

        /// <summary>
        /// Visits every item reachable by ID from the project's parameter connections, signal
        /// connections, Kennlinien, schedules and calendars, and fills DefaultKommentar and
        /// Beschreibung into item texts that were empty; each step can be switched off by its flag.
        /// Returns comment conversions as Key and Beschreibung updates as Value. After an exception
        /// it returns the counts gathered so far, with strErrorText holding the message and stack
        /// trace; otherwise strErrorText is empty.
        /// </summary>
        private KeyValuePair<int, int> CheckAndConvertToTextExtObject_OnlyTextEmpty(out string strErrorText, bool bConvertComments = true, bool bUpdateBeschreibung = true)
        {
            int iCountCvtKommentarToText = 0;
            int iCountUpdateBeschreibung = 0;
            strErrorText = "";
            try
            {
                var curAnlage = Daten.CurrentProjekt;
                // One DpInfo and one reverse language table are built up front and shared by every
                // helper call, so all lookups see the project state as of this point.
                var info = (curAnlage.FbCfg.CreateDpInfo() as DpInfo);
                var tabFindReverseLangUtils = LangUtils.CreateTabFindReverse(GrafProDpTextProperties.EnumSupportedLanguage);

                // Parameter connections are added before signal connections. For an ID that has
                // both, the helpers therefore try parameter connections first, and the first one
                // yielding a text wins.
                var tabObj = new Dictionary<uint, List<object>>(); //Key= ID of Element | Value=List of verbindungen or Para-Connections
                var lParaCon = curAnlage.FbCfg.PARA.GetAllParaConnectionInProject(false);
                if (lParaCon != null)
                {
                    foreach (CSaGPItemParameterConnection ob in lParaCon)
                    {
                        if (!tabObj.ContainsKey(ob.ID)) tabObj.Add(ob.ID, new List<object>());
                        tabObj[ob.ID].Add(ob);
                    }
                }
                var lVerbindung = curAnlage.FbCfg.SIG.GetAllVerbindungenInProject();

                if (lVerbindung != null)
                {
                    foreach (CSaGPItemVerbindung ob in lVerbindung)
                    {
                        if (!tabObj.ContainsKey((uint)ob.ID)) tabObj.Add((uint)ob.ID, new List<object>());
                        tabObj[(uint)ob.ID].Add(ob);
                    }
                }
                // Kennlinien, schedules and calendars are registered with empty lists so that
                // their IDs are visited at all; an ID already present keeps its connection list.
                // With an empty list, the description step has no connection to read from.
                var lKennlinie = curAnlage.FbCfg.Kennlinie.GetListAllKennlinien();
                if (lKennlinie != null)
                {
                    foreach (CSaGProItemKennlinie ob in lKennlinie)
                    {
                        if (!tabObj.ContainsKey(ob.ID)) tabObj.Add(ob.ID, new List<object>());
                    }
                }
                var listSch = curAnlage.FbCfg.Schedule.GetListAllSchedule();
                if (listSch != null)
                {
                    foreach (CSaGPItemSchedule ob in listSch)
                    {
                        if (!tabObj.ContainsKey(ob.ID)) tabObj.Add(ob.ID, new List<object>());
                    }
                }
                var listKal = curAnlage.FbCfg.Calendar.GetListAllCalendar();
                if (listKal != null)
                {
                    foreach (CSaGPItemCalendar ob in listKal)
                    {
                        if (!tabObj.ContainsKey(ob.ID)) tabObj.Add(ob.ID, new List<object>());
                    }
                }

                var iEnum = tabObj.GetEnumerator();

                while (iEnum.MoveNext())
                {
                    // An ID is first resolved as a data point through GetDP, and only when that
                    // yields nothing is it looked up as a table object, where just Kennlinien are
                    // handled. Types are tested in order, so an object matching an earlier branch
                    // never reaches a later one.
                    var infoDp = info.GetDP(iEnum.Current.Key);
                    if (infoDp != null && infoDp.Value != null)
                    {
                        if (infoDp.Value is CSaGPItemDatenpunkt)
                        {
                            int iCnt = 0;
                            int iCbu = 0;

                            var tAtt = new Ixririo_BACnetXmlAtt(((CSaGPItemDatenpunkt)infoDp.Value).Eigenschaften);
                            // bTextEmpty records the text before the comment step. The description
                            // is written only if the item had no text at the start; if the comment
                            // step has filled the text in meanwhile, the description is merged
                            // into that new text.
                            bool bTextEmpty = ((CSaGPItemDatenpunkt)infoDp.Value).Text == "";
                            if (bConvertComments)
                            {
                                var convertkommentar = AddCommentToText(ref iCnt, tAtt, ((CSaGPItemDatenpunkt)infoDp.Value).Text, ((CSaGPItemDatenpunkt)infoDp.Value).ConvertKommentarToText, info, tabFindReverseLangUtils, iEnum.Current.Value);
                                // The converted comment is stored only if the item's text is still
                                // empty. The helper raises iCnt whenever its result differs, so
                                // the count also includes texts that are not written back.
                                if (((CSaGPItemDatenpunkt)infoDp.Value).Text == "" && convertkommentar != "") ((CSaGPItemDatenpunkt)infoDp.Value).Text = convertkommentar;
                            }

                            if (bUpdateBeschreibung)
                            {
                                var convertBeschreibung = AddBeschreibungToText(ref iCbu, tAtt, ((CSaGPItemDatenpunkt)infoDp.Value).Text, info, tabFindReverseLangUtils, iEnum.Current.Value);
                                if (bTextEmpty && convertBeschreibung != "") ((CSaGPItemDatenpunkt)infoDp.Value).Text = convertBeschreibung;
                            }

                            iCountCvtKommentarToText += iCnt;
                            iCountUpdateBeschreibung += iCbu;
                        }
                        else if (infoDp.Value is CSaGPItemParameter)
                        {
                            int iCnt = 0;
                            int iCbu = 0;

                            var tAtt = new Ixririo_BACnetXmlAtt(((CSaGPItemParameter)infoDp.Value).Eigenschaften);
                            bool bTextEmpty = ((CSaGPItemParameter)infoDp.Value).Text == "";
                            if (bConvertComments)
                            {
                                var convertkommentar = AddCommentToText(ref iCnt, tAtt, ((CSaGPItemParameter)infoDp.Value).Text, ((CSaGPItemParameter)infoDp.Value).ConvertKommentarToText, info, tabFindReverseLangUtils, iEnum.Current.Value);
                                if (((CSaGPItemParameter)infoDp.Value).Text == "" && convertkommentar != "") ((CSaGPItemParameter)infoDp.Value).Text = convertkommentar;
                            }

                            if (bUpdateBeschreibung)
                            {
                                var convertBeschreibung = AddBeschreibungToText(ref iCbu, tAtt, ((CSaGPItemParameter)infoDp.Value).Text, info, tabFindReverseLangUtils, iEnum.Current.Value);
                                if (bTextEmpty && convertBeschreibung != "") ((CSaGPItemParameter)infoDp.Value).Text = convertBeschreibung;
                            }

                            // List parameters also convert each WerteFeld entry, passing the
                            // entry's Nr so that the helpers pick the matching position from the
                            // comma-separated lists.
                            if (infoDp.Value is CSaGPItemListenParameter)
                            {
                                int iCntListEntry = 0;
                                int iCbuListEntry = 0;

                                var wFeld = ((CSaGPItemListenParameter)infoDp.Value).WerteFeld;
                                foreach (DictionaryEntry DE in wFeld)
                                {
                                    var tabPFItem = DE.Value as TabParaFieldItem;
                                    if (tabPFItem != null)
                                    {
                                        // The same empty-at-start rule applies to each entry
                                        // separately.
                                        bool bEntryTextEmpty = tabPFItem.Text == "";
                                        if (bConvertComments)
                                        {
                                            var convertkommentar = AddCommentToTextLParaElem(ref iCntListEntry, tabPFItem.Nr, tabPFItem.Text, tabPFItem.ConvertKommentarToText, info, tabFindReverseLangUtils, iEnum.Current.Value);
                                            if (tabPFItem.Text == "" && convertkommentar != "") tabPFItem.Text = convertkommentar;

                                        }

                                        if (bUpdateBeschreibung)
                                        {
                                            var convertBeschreibung = AddBeschreibungToTextLParaElem(ref iCbuListEntry, tabPFItem.Nr, tabPFItem.Text, info, tabFindReverseLangUtils, iEnum.Current.Value);
                                            if (bEntryTextEmpty && convertBeschreibung != "") tabPFItem.Text = convertBeschreibung;
                                        }
                                    }
                                }
                                // UpdateWithDBase is called once for the parameter when either
                                // entry counter is non-zero.
                                if (iCntListEntry > 0 || iCbuListEntry > 0) ((CSaGPItemParameter)infoDp.Value).UpdateWithDBase();

                                // Entry counts are folded into the parameter's totals, so one list
                                // parameter can add several to each counter.
                                iCnt += iCntListEntry;
                                iCbu += iCbuListEntry;
                            }

                            iCountCvtKommentarToText += iCnt;
                            iCountUpdateBeschreibung += iCbu;
                        }
                        else if (infoDp.Value is CSaGPItemSchedule)
                        {
                            int iCnt = 0;
                            int iCbu = 0;

                            var tAtt = new Ixririo_BACnetXmlAtt(((CSaGPItemSchedule)infoDp.Value).Eigenschaften);
                            bool bTextEmpty = ((CSaGPItemSchedule)infoDp.Value).Text == "";
                            if (bConvertComments)
                            {
                                var convertkommentar = AddCommentToText(ref iCnt, tAtt, ((CSaGPItemSchedule)infoDp.Value).Text, ((CSaGPItemSchedule)infoDp.Value).ConvertKommentarToText, info, tabFindReverseLangUtils, iEnum.Current.Value);
                                if (((CSaGPItemSchedule)infoDp.Value).Text == "" && convertkommentar != "") ((CSaGPItemSchedule)infoDp.Value).Text = convertkommentar;
                            }

                            if (bUpdateBeschreibung)
                            {
                                var convertBeschreibung = AddBeschreibungToText(ref iCbu, tAtt, ((CSaGPItemSchedule)infoDp.Value).Text, info, tabFindReverseLangUtils, iEnum.Current.Value);
                                if (bTextEmpty && convertBeschreibung != "") ((CSaGPItemSchedule)infoDp.Value).Text = convertBeschreibung;
                            }

                            iCountCvtKommentarToText += iCnt;
                            iCountUpdateBeschreibung += iCbu;
                        }
                        else if (infoDp.Value is CSaGPItemCalendar)
                        {
                            int iCnt = 0;
                            int iCbu = 0;

                            var tAtt = new Ixririo_BACnetXmlAtt(((CSaGPItemCalendar)infoDp.Value).Eigenschaften);
                            bool bTextEmpty = ((CSaGPItemCalendar)infoDp.Value).Text == "";
                            if (bConvertComments)
                            {
                                var convertkommentar = AddCommentToText(ref iCnt, tAtt, ((CSaGPItemCalendar)infoDp.Value).Text, ((CSaGPItemCalendar)infoDp.Value).ConvertKommentarToText, info, tabFindReverseLangUtils, iEnum.Current.Value);
                                if (((CSaGPItemCalendar)infoDp.Value).Text == "" && convertkommentar != "") ((CSaGPItemCalendar)infoDp.Value).Text = convertkommentar;
                            }

                            if (bUpdateBeschreibung)
                            {
                                var convertBeschreibung = AddBeschreibungToText(ref iCbu, tAtt, ((CSaGPItemCalendar)infoDp.Value).Text, info, tabFindReverseLangUtils, iEnum.Current.Value);
                                if (bTextEmpty && convertBeschreibung != "") ((CSaGPItemCalendar)infoDp.Value).Text = convertBeschreibung;
                            }

                            iCountCvtKommentarToText += iCnt;
                            iCountUpdateBeschreibung += iCbu;
                        }
                    }
                    else
                    {
                        // Kennlinien are not returned by GetDP, so they are fetched from the table
                        // objects; an ID unknown to both lookups is skipped.
                        var objInfo = info.GetTabInfoObject(iEnum.Current.Key);
                        if (objInfo != null)
                        {
                            if (objInfo is CSaGProItemKennlinie)
                            {
                                int iCnt = 0;
                                int iCbu = 0;

                                var tAtt = new Ixririo_BACnetXmlAtt(((CSaGProItemKennlinie)objInfo).Eigenschaften);
                                bool bTextEmpty = ((CSaGProItemKennlinie)objInfo).Text == "";
                                if (bConvertComments)
                                {
                                    var convertkommentar = AddCommentToText(ref iCnt, tAtt, ((CSaGProItemKennlinie)objInfo).Text, ((CSaGProItemKennlinie)objInfo).ConvertKommentarToText, info, tabFindReverseLangUtils, iEnum.Current.Value);
                                    if (((CSaGProItemKennlinie)objInfo).Text == "" && convertkommentar != "") ((CSaGProItemKennlinie)objInfo).Text = convertkommentar;
                                }

                                if (bUpdateBeschreibung)
                                {
                                    var convertBeschreibung = AddBeschreibungToText(ref iCbu, tAtt, ((CSaGProItemKennlinie)objInfo).Text, info, tabFindReverseLangUtils, iEnum.Current.Value);
                                    if (bTextEmpty && convertBeschreibung != "") ((CSaGProItemKennlinie)objInfo).Text = convertBeschreibung;
                                }

                                iCountCvtKommentarToText += iCnt;
                                iCountUpdateBeschreibung += iCbu;

                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The message names both flags so runs can be told apart. The walk stops at the
                // first exception, and changes made before it stay applied.
                strErrorText = "CheckAndConvertToTextExtObject( ConvertComments[" + bConvertComments.ToString() + "] | UpdateBeschreibung [" + bUpdateBeschreibung.ToString() + "]) fails:" + ex.Message + " Trace: " + ex.StackTrace;
            }

            return new KeyValuePair<int, int>(iCountCvtKommentarToText, iCountUpdateBeschreibung);
        }

        /// <summary>
        /// Converts Kommentar into Text for process-model plans and nodes whose Text is blank,
        /// using ConvertCommentToText with a reverse language table, and returns how many texts
        /// changed. After an exception it returns the count so far, with strErrorText holding only
        /// the message.
        /// </summary>
        private int ConvertCommentToTabProzessmodell(out string strErrorText)
        {
            int iCountCvtKommentarToText = 0;
            strErrorText = "";
            try
            {
                var tabFindReverseLangUtils = LangUtils.CreateTabFindReverse(GrafProDpTextProperties.EnumSupportedLanguage);

                var curAnlage = Daten.CurrentProjekt;
                var tabPM = curAnlage.FbCfg.PM.CreateTabAllPlaeneUndKnoten();
                // Each entry of tabPM is read through the enumerator's Value; entries that are not
                // CSaGProItemFbProzessModell are skipped.
                var tEnum = tabPM.GetEnumerator();
                while (tEnum.MoveNext())
                {
                    var pmObj = tEnum.Value as CSaGProItemFbProzessModell;
                    if (pmObj != null)
                    {
                        // Only a blank Text with a non-blank Kommentar is converted, so this
                        // method does not overwrite existing texts.
                        if (pmObj.Text.Trim().Length <= 0 && pmObj.Kommentar.Trim().Length > 0)
                        {
                            string strConvertedText = ConvertCommentToText(tabFindReverseLangUtils, pmObj.Kommentar, pmObj.Text);
                            // An empty result, or one equal to the current text, is neither stored
                            // nor counted.
                            if (strConvertedText.Length > 0 && pmObj.Text != strConvertedText)
                            {
                                pmObj.Text = strConvertedText;
                                iCountCvtKommentarToText += 1;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                strErrorText = ex.Message;
            }
            return iCountCvtKommentarToText;
        }

        #endregion
    }
}
