/*
 * Imports a GrafKon project as a small progress dialog. When the form loads it starts DoAction,
 * which turns each FbRequestStruct in the supplied GrafKonImportData into a function block in its
 * plan. It then wires each block's outputs and inputs to data points, parameters and schedule
 * references. DoAction makes three passes over the request list and then reorganises the plans.
 * Pass 1 fills tabFBPos with snapped block and port rectangles, pass 2 creates output data points
 * and caches them by name in tabNameToDP, and pass 3 looks those names up to connect inputs,
 * creating parameters on demand through GetOrCreateParamter. Problems go into the import error
 * list instead of stopping the run, and the form refuses to close until DoAction sets
 * m_bTerminate, stores the project and closes it.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.Import65xx;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.Datentypen;
using IXRIRIO.GrafPro.XmlObjFactory;
using IXRIRIO.GrafPro.XmlFB;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.E33_Utils.GrafPro.Text;
using IXRIRIO.E33_Utils.Exception;
using IXRIRIO.E33_Utils.EventLog;
using BACnet = IXRIRIO.GrafPro.BACnet;
using Datentypen = IXRIRIO.GrafPro.Datentypen;
using XmlFB = IXRIRIO.GrafPro.XmlFB;
using Bibliothek = IXRIRIO.GrafPro.Bibliothek;
using E33_Utils = IXRIRIO.E33_Utils;
using TimeprogrammEditor = IXRIRIO.TimeprogrammEditor;

namespace GrafPro2
{
    /// <summary>
    /// Shows a status label and a progress bar while the import runs. All imported data comes from
    /// the GrafKonImportData passed to the constructor and is written into Daten.CurrentProjekt.
    /// </summary>
    public class FormImportGK : Form
    {
        /// <summary>
        /// Signature that WriteStatusMessage uses to call itself again through Control.Invoke when
        /// it is reached from a thread other than the UI thread.
        /// </summary>
        public delegate void WriteStatusMessageHandler(string strMsg);
        /// <summary>
        /// Signature for DoAction, used both for the asynchronous start in FormImportGK_Load and
        /// for moving the run back onto the UI thread.
        /// </summary>
        public delegate void DoActionHandler();

        /// <summary>
        /// Each pass calls WaitAndDoEvents(10) when iCount is 0, 5, 10 and so on, that is once
        /// every COUNT_TICK requests, before handling that request.
        /// </summary>
        const uint COUNT_TICK = 5;
        private ProgressBar statusProgressBar;
        private Label lbImportInfoMsg;
        private System.ComponentModel.IContainer components = null;
        
        /// <summary>
        /// Input and output of the run. FbReqListe is read, and IdFB is written into each
        /// successful request; ImportErrors collects every problem found. Set once in the
        /// constructor.
        /// </summary>
        GrafKonImportData m_Data = null;
        /// <summary>
        /// Stays false while the import runs, so FormImportGK_FormClosing cancels any close
        /// attempt. DoAction sets it to true just before calling Close.
        /// </summary>
        bool m_bTerminate = false;


        /// <summary>
        /// Shows strMsg in the status label. From a non-UI thread it calls itself again through
        /// Invoke, which blocks until the UI thread has set the text. Text equal to the current
        /// text is skipped, so no repaint is forced. Update repaints at once, which matters because
        /// DoAction keeps the UI thread busy between steps.
        /// </summary>
        public void WriteStatusMessage(string strMsg)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new WriteStatusMessageHandler(WriteStatusMessage), new object[] {strMsg});
                // Returning here keeps the off-thread call from touching the label directly once
                // the invoked call has done the work.
                return;
            }
            if (lbImportInfoMsg.Text != strMsg)
            {
                lbImportInfoMsg.Text = strMsg;
                lbImportInfoMsg.Update();
            }
        }

        /// <summary>
        /// Moves the bar to iVal, clamped into Minimum..Maximum because ProgressBar.Value throws
        /// ArgumentOutOfRangeException outside that range. int.MaxValue is a marker that means one
        /// step further. Example with range 0..10 and current value 7: SetProgressBar(int.MaxValue)
        /// gives 8, SetProgressBar(15) gives 10 and SetProgressBar(-3) gives 0.
        /// </summary>
        public void SetProgressBar(int iVal)
        {
            // The bar is made visible on first use, because ResetProgressBar hides it.
            if (!statusProgressBar.Visible) statusProgressBar.Visible = true;
            if (iVal == int.MaxValue)
            { // increase value
              // Steps on from the current value. When the bar is already at Maximum, the clamp
              // below keeps it there.
              iVal = statusProgressBar.Value + 1;
            }
            int iMin = statusProgressBar.Minimum;
            int iMax = statusProgressBar.Maximum;
            if (iVal < iMin)
            {
                iVal = iMin;
            }
            else if (iVal > iMax)
            {
                iVal = iMax;
            }
            statusProgressBar.Value = iVal;
            // Repaints the bar immediately, for the same reason as the status label in
            // WriteStatusMessage.
            statusProgressBar.Update();
        }

        /// <summary>
        /// Returns the bar to a hidden 0..100 state. DoAction calls this at the start of each pass
        /// and then InitProgressBar with the item count of that pass.
        /// </summary>
        public void ResetProgressBar()
        {
            statusProgressBar.Value = 0;
            statusProgressBar.Visible = false;
            statusProgressBar.Minimum = 0;
            statusProgressBar.Maximum = 100;
            statusProgressBar.Update();
        }

        /// <summary>
        /// Sets the range without touching Value or visibility. DoAction passes 0 and the item
        /// count of the coming pass in every call. The bar then follows the loop counter, so with
        /// 20 requests it shows 0 to 19.
        /// </summary>
        public void InitProgressBar(int iMinimum, int iMaximum)
        {
            statusProgressBar.Minimum = iMinimum;
            statusProgressBar.Maximum = iMaximum;
        }



        /// <summary>
        /// Creates a new parameter in the plant from the library object configuration with id iID.
        /// It returns null when that entry is not an XML_Parameter or when a list would have more
        /// than 99 entries. The BACnet description comes from the first property entry (index 0) of
        /// the parameter's signal type. For lists (iLen &gt; 1) the 'item' attribute is set to the
        /// list length before CreateNewParameter gets the description. Example: iLen 12 yields
        /// item=12; iLen 1 passes the library description unchanged.
        /// </summary>
        protected Datentypen.CSaGPItemParameter CreateParameterFromID(int iID, int iLen, Anlage oAnl)
        {
            // A null entry, or an entry of another configuration type, fails the is-test below and
            // ends in return null.
            XmlFB.XML_ObjCfgItem objCfg = Daten.FBCfgObjekte[iID] as XmlFB.XML_ObjCfgItem;

            if (objCfg is XmlFB.XML_Parameter)
            {
                // Only index 0 of the signal type's property entries is used as the template for
                // the new parameter.
                BACnet.BacNetObjProperty bacProps = (objCfg as XmlFB.XML_Parameter).SignalTyp.GetBacNetObjProperties(0);
                if (iLen > 1)
                { // ist list
                    // Lists longer than 99 entries are not created; GetOrCreateParamter turns this
                    // null into an import error for the request.
                    if (iLen > 99)
                    {
                        return null;
                    }
                    // The list length is written into the 'item' attribute, and a new property
                    // object built with Ident.Parameter replaces bacProps for the rest of this
                    // call.
                    BACnet.Ixririo_BACnetXmlAtt bacAtt = new BACnet.Ixririo_BACnetXmlAtt(bacProps.Eigenschaften);
                    bacAtt.SetBACnetProp(iLen.ToString(), "item");
                    bacProps = new BACnet.BacNetObjProperty(bacProps.Typ, BACnet.BacNetObjProperty.Ident.Parameter, bacAtt.BuildPropertyString());
                }
                // The current plant's parameter configuration creates and returns the parameter
                // object from the prepared description.
                return oAnl.FbCfg.PARA.CreateNewParameter(bacProps);
            }
            return null;
        }

        /// <summary>
        /// Writes substitute texts from tabES (state number to text) into oAtt. Exactly two entries
        /// produce a two-state description: states=2, plus txt0 and txt1 from keys 0 and 1 when
        /// present. More than two entries produce a multistate text list. Zero or one entry writes
        /// nothing. Every text first goes through the matching global Ersatztexte table, and the
        /// string that table returns is the one stored.
        /// </summary>
        protected void SetErsatztexte(Ixririo_BACnetXmlAtt oAtt, Hashtable tabES)
        {
            if (tabES.Count == 2)
            { // binary only 2 states
                oAtt.SetBACnetProp("2", "states");
                if (tabES.ContainsKey(0))
                {
                    Bibliothek.Ersatztexte itemET_0 = E33_Utils.GrafPro.Globals.Ersatztexte_0 as Bibliothek.Ersatztexte;
                    string strESTxt = (string)tabES[0];
                    // ErsatztexteExt tables get the import variant AddTranslatedImportValue; any
                    // other Ersatztexte uses AddTranslatedValue. The returned text replaces the
                    // imported one.
                    strESTxt = itemET_0 is ErsatztexteExt ? (itemET_0 as ErsatztexteExt).AddTranslatedImportValue(strESTxt) : itemET_0.AddTranslatedValue(strESTxt);
                    oAtt.SetBACnetProp(strESTxt, "txt0");
                }
                if (tabES.ContainsKey(1))
                {
                    Bibliothek.Ersatztexte itemET_1 = E33_Utils.GrafPro.Globals.Ersatztexte_1 as Bibliothek.Ersatztexte;
                    string strESTxt = (string)tabES[1];
                    strESTxt = itemET_1 is ErsatztexteExt ? (itemET_1 as ErsatztexteExt).AddTranslatedImportValue(strESTxt) : itemET_1.AddTranslatedValue(strESTxt);
                    oAtt.SetBACnetProp(strESTxt, "txt1");
                }
            }
            else if (tabES.Count >= 2)
            { // multistate only more then 2 states
                oAtt.SetBACnetProp(tabES.Count.ToString(), "states");
                BACnetAttList oTxtList = new BACnetAttList();
                // The list gets one slot per entry before any slot is filled by state number.
                oTxtList.Size = (uint)tabES.Count;
                IDictionaryEnumerator oEnum = tabES.GetEnumerator();
                while (oEnum.MoveNext())
                {
                    // Keys must be boxed int values, otherwise this cast throws. Negative state
                    // numbers are skipped.
                    int nr = (int)oEnum.Key;
                    if (nr >= 0)
                    {
                        Bibliothek.Ersatztexte itemET = E33_Utils.GrafPro.Globals.Ersatztexte(nr) as Bibliothek.Ersatztexte;
                        string strESTxt = (string)oEnum.Value;
                        strESTxt = itemET is ErsatztexteExt ? (itemET as ErsatztexteExt).AddTranslatedImportValue(strESTxt) : itemET.AddTranslatedValue(strESTxt);
                        // Slots are filled by state number rather than by enumeration order,
                        // because a Hashtable enumerates in no defined order.
                        oTxtList.SetAt((uint)nr, strESTxt);
                    }
                }
                oAtt.SetBACnetPropMultiStateTxtList(oTxtList);
            }
        }

        /// <summary>
        /// Returns the object already registered in tabNameToDP under paraConv.NameGP, or creates
        /// one from the imported description and registers it under that name. Every input that
        /// names the same parameter therefore shares one object. Type 'A' gives an analog parameter
        /// or list, 'B' a binary or multistate parameter or list, and 'Y' or 'X' a schedule. Any
        /// other type returns null without an error entry. A creation failure adds an
        /// ItemErrorDoImportFB for fbRequest and returns null.
        /// </summary>
        protected BACnet.IBACnet_Object GetOrCreateParamter(c65Conv66Param paraConv, Hashtable tabNameToDP, FbRequestStruct fbRequest, Hashtable tabPlanIdToStationNr, GrafKonImportErrors ListImportErrors, Anlage oAnl)
        {
            // The as-cast gives null for a name that is not registered yet, and that null leads to
            // creating a new object.
            BACnet.IBACnet_Object obj = tabNameToDP[paraConv.NameGP] as BACnet.IBACnet_Object;
            if (obj != null)
                return obj;
            else
            {
                char cType = paraConv.para65.Typ;
                // A ListeLen above 1 selects the list variant of each parameter type.
                int iLen = paraConv.para65.ListeLen;
                if (cType == 'A')
                {
                    Datentypen.CSaGPItemParameter newPara = null;
                    ItemAnaPara analogeParameterdaten = paraConv.para65 as ItemAnaPara;
                    if (analogeParameterdaten != null)
                    {
                        if (iLen > 1) // Listenparameter
                        {
                            newPara = CreateParameterFromID((int)XmlFB.XML_ObjCfgItem.ObjCfgItemId.Para_AnaIn_List, iLen, oAnl);
                        }
                        else
                        {
                            newPara = CreateParameterFromID((int)XmlFB.XML_ObjCfgItem.ObjCfgItemId.Para_AnaIn, 1, oAnl);
                        }
                        if (newPara != null)
                        {
                            newPara.Name = paraConv.NameGP;
                            // Attribute edits go through paraProp and only take effect once
                            // rebuilt into a string and assigned back to Properties below.
                            BACnet.Ixririo_BACnetXmlAtt paraProp = new BACnet.Ixririo_BACnetXmlAtt(newPara.Properties);

                            E33_Utils.SaDimensionListe gpDimList = E33_Utils.GrafPro.Globals.DimensionList as E33_Utils.SaDimensionListe;
                            // AddDim on the global dimension list returns the SaDimension whose
                            // Text is written as Units. UG and OG become the presentation range.
                            E33_Utils.SaDimension dimension = gpDimList.AddDim(analogeParameterdaten.Dim);
                            paraProp.SetBACnetProp(dimension.Text, "Units");
                            paraProp.SetBACnetProp(analogeParameterdaten.UG.ToString(), "Min_Pres_Value");
                            paraProp.SetBACnetProp(analogeParameterdaten.OG.ToString(), "Max_Pres_Value");

                            newPara.Properties = paraProp.BuildPropertyString();
                            // Only a list parameter object gets per-index values; any other
                            // parameter object gets one initial value in the else branch.
                            if (newPara is Datentypen.CSaGPItemListenParameter)
                            {
                                Datentypen.CSaGPItemListenParameter newParaIOList = newPara as Datentypen.CSaGPItemListenParameter;
                                // SetIndexValue indices are 1-based and the imported list is
                                // 0-based, hence List[k - 1]. Each entry gets its value with five
                                // decimals (format F5) and the current Unix time stamp as change
                                // time. Example: values 1.5 and 0.25 become 1.50000 and 0.25000 in
                                // a culture with a point as decimal separator.
                                for (int k = 1; k <= iLen; k++)
                                {
                                    float fValue = analogeParameterdaten.List[k - 1];
                                    string strWert = fValue.ToString("F5");
                                    string stuzeit = E33_Utils.TimeUtils.GetUnixTimeStamp(DateTime.Now).ToString();
                                    newParaIOList.SetIndexValue((uint)k, strWert, stuzeit);
                                }
                            }
                            else
                            {
                                // Wert
                                float fValue = analogeParameterdaten.InitA;
                                // A single parameter takes InitA as its value and the current Unix
                                // time as the time of the change.
                                newPara.Wert = fValue.ToString("F5");
                                newPara.WertGeaendert = E33_Utils.TimeUtils.GetUnixTimeStamp(DateTime.Now).ToString();
                            }
                            obj = newPara;
                        }
                        else
                        {
                            ItemErrorDoImportFB error = new ItemErrorDoImportFB();
                            error.FbRequest = fbRequest;
                            error.Text = (iLen > 1 ? "Analoger Listenparameter" : "Analoger Parameter") + " <" + paraConv.NameGP + "> konnte nicht erzeugt werden";
                            ListImportErrors.Add(error);
                        }
                    }
                    else
                    {
                        ItemErrorDoImportFB error = new ItemErrorDoImportFB();
                        error.FbRequest = fbRequest;
                        error.Text = " Typ ist analog aber itemAnaPara65 ist null";
                        ListImportErrors.Add(error);
                    }
                }
                else if (cType == 'B')
                {
                    Datentypen.CSaGPItemParameter newPara = null;
                    ItemBinPara binaereParameterdaten = paraConv.para65 as ItemBinPara;
                    if (binaereParameterdaten != null)
                    {
                        if (iLen > 1) // Listenparameter
                        {
                            // More than two substitute texts select multistate, otherwise binary.
                            // This holds for lists and single parameters alike, and SetErsatztexte
                            // later applies the same count rule.
                            if (binaereParameterdaten.TabErsatztexte.Count > 2)
                            {
                                newPara = CreateParameterFromID((int)XmlFB.XML_ObjCfgItem.ObjCfgItemId.Para_MulIn_List, iLen, oAnl);
                            }
                            else
                            {
                                newPara = CreateParameterFromID((int)XmlFB.XML_ObjCfgItem.ObjCfgItemId.Para_BinIn_List, iLen, oAnl);
                            }
                            if (newPara != null)
                            {
                                // The list is configured only when the created object is a
                                // CSaGPItemListenParameter. Otherwise an error is logged and obj
                                // stays null, so nothing is cached or returned.
                                if (newPara is Datentypen.CSaGPItemListenParameter)
                                {
                                    Datentypen.CSaGPItemListenParameter newParaIOList = newPara as Datentypen.CSaGPItemListenParameter;
                                    newParaIOList.Name = paraConv.NameGP;
                                    BACnet.Ixririo_BACnetXmlAtt bacProp = new BACnet.Ixririo_BACnetXmlAtt(newParaIOList.Properties);

                                    // The name is set first, then the substitute texts are written
                                    // into a separate attribute object and assigned back as the
                                    // properties string.
                                    SetErsatztexte(bacProp, binaereParameterdaten.TabErsatztexte);

                                    newParaIOList.Properties = bacProp.BuildPropertyString();

                                    // Binary list values are written as plain integers, for
                                    // example state 1 as "1", at indices 1 to iLen.
                                    for (int k = 1; k <= iLen; k++)
                                    {
                                        short iValue = binaereParameterdaten.List[k - 1];
                                        string strWert = iValue.ToString();
                                        string stuzeit = E33_Utils.TimeUtils.GetUnixTimeStamp(DateTime.Now).ToString();
                                        newParaIOList.SetIndexValue((uint)k, strWert, stuzeit);
                                    }
                                    obj = newPara;
                                }
                                else
                                {
                                    ItemErrorDoImportFB error = new ItemErrorDoImportFB();
                                    error.FbRequest = fbRequest;
                                    error.Text = (binaereParameterdaten.TabErsatztexte.Count > 2 ? "Multistate Listenparameter" : "Binärer Listenparameter") + " <" + paraConv.NameGP + "> konnte nicht erzeugt werden";
                                    ListImportErrors.Add(error);
                                }
                            }
                            else
                            {
                                ItemErrorDoImportFB error = new ItemErrorDoImportFB();
                                error.FbRequest = fbRequest;
                                error.Text = (binaereParameterdaten.TabErsatztexte.Count > 2 ? "Multistate Listenparameter" : "Binärer Listenparameter") + " <" + paraConv.NameGP + "> konnte nicht erzeugt werden";
                                ListImportErrors.Add(error);
                            }
                        }
                        else
                        {
                            if (binaereParameterdaten.TabErsatztexte.Count > 2)
                            {
                                newPara = CreateParameterFromID((int)XmlFB.XML_ObjCfgItem.ObjCfgItemId.Para_MulIn, 1, oAnl);
                            }
                            else
                            {
                                newPara = CreateParameterFromID((int)XmlFB.XML_ObjCfgItem.ObjCfgItemId.Para_BinIn, 1, oAnl);
                            }
                            if (newPara != null)
                            {
                                newPara.Name = paraConv.NameGP;
                                BACnet.Ixririo_BACnetXmlAtt bacProp = new BACnet.Ixririo_BACnetXmlAtt(newPara.Properties);

                                SetErsatztexte(bacProp, binaereParameterdaten.TabErsatztexte);

                                newPara.Properties = bacProp.BuildPropertyString();
                                // Wert
                                ushort iValue = binaereParameterdaten.InitB;
                                // InitB becomes the initial value of a single binary or multistate
                                // parameter, time-stamped with the current Unix time.
                                newPara.Wert = iValue.ToString();
                                newPara.WertGeaendert = E33_Utils.TimeUtils.GetUnixTimeStamp(DateTime.Now).ToString();
                                obj = newPara;
                            }
                            else
                            {
                                ItemErrorDoImportFB error = new ItemErrorDoImportFB();
                                error.FbRequest = fbRequest;
                                error.Text = (binaereParameterdaten.TabErsatztexte.Count > 2 ? "Multistate Parameter" : "Binärer Parameter") + " <" + paraConv.NameGP + "> konnte nicht erzeugt werden";
                                ListImportErrors.Add(error);
                            }
                        }
                    }
                    else
                    {
                        ItemErrorDoImportFB error = new ItemErrorDoImportFB();
                        error.FbRequest = fbRequest;
                        error.Text = " Typ ist binär aber itemBinPara65 ist null";
                        ListImportErrors.Add(error);
                    }
                }
                else if (cType == 'Y' || cType == 'X') // Zeitprogramm range/value
                {
                    // A schedule gets no value here. It gets the name, an empty DefaultKommentar
                    // in the current language and the station of the plan that requested it.
                    Datentypen.CSaGPItemSchedule newSchedule = oAnl.FbCfg.Schedule.CreateNewSchedule();
                    if (newSchedule != null)
                    {
                        newSchedule.Name = paraConv.NameGP;
                        newSchedule.Text = newSchedule.Text.SetInsideJsonStringEx("DefaultKommentar", "", E33_Utils.GrafPro.LangUtils.Language);
                        // A plan with no entry in tabPlanIdToStationNr gives station 0. The
                        // schedule branch of DoAction never treats 0 as a matching station,
                        // because it requires iStationFB > 0.
                        if (tabPlanIdToStationNr.ContainsKey(fbRequest.IdPm))
                            newSchedule.Station = (uint)tabPlanIdToStationNr[fbRequest.IdPm];
                        else
                            newSchedule.Station = 0;
                        obj = newSchedule;
                    }
                    else
                    {
                        ItemErrorDoImportFB error = new ItemErrorDoImportFB();
                        error.FbRequest = fbRequest;
                        error.Text = (cType == 'Y' ? "binäres Zeitprogramm" : "analoges Zeitprogramm") + " <" + paraConv.NameGP + "> konnte nicht erzeugt werden";
                        ListImportErrors.Add(error);
                    }
                }
                // Only successfully created objects are cached, so a name that failed is tried
                // again for the next input that uses it.
                if (obj != null)
                    tabNameToDP.Add(paraConv.NameGP, obj);
                return obj;
            }
        }

        /// <summary>
        /// Walks the port's accepted BACnet property entries from index 0 until
        /// GetBacNetObjProperties returns null. It returns the 1-based position of the first entry
        /// whose type equals the data point's type, or -1 if none matches. Example: port entries
        /// [BINARY_VALUE, MULTISTATE_VALUE] with a MULTISTATE_VALUE data point give 2, and an
        /// ANALOG_VALUE data point gives -1. Callers only test the result for &gt;= 0.
        /// </summary>
        protected int IsTypCompatible(Ixririo_BACnetXmlAtt attDP, XML_TypBacNet typPort)
        {
            // vergleiche Typen je nach erforderten XmlAttributen
            BACnet.BACnet_Object_Type typDP = attDP.GetBACnetTyp();
            int iReturn = -1;
            int iLine = 0;
            BACnet.BacNetObjProperty bacObj;
            do
            {
                bacObj = typPort.GetBacNetObjProperties(iLine);
                // The counter is incremented before the comparison, which makes the returned
                // position 1-based.
                ++iLine;
                if (bacObj != null && bacObj.Typ == typDP)
                    return iLine;

            } while (bacObj != null);

            return iReturn;
        }

        /// <summary>
        /// Builds a short type text for error messages. Binary signals give their Typ plus the
        /// number of substitute texts, for example "&lt;Typ&gt; (EST=3)". Analog signals give their
        /// Typ alone. Null or any other item gives "???".
        /// </summary>
        protected string BuildTypInfo(ItemGkPM item)
        {
            if (item != null)
            {
                if (item is ItemBinSig)
                {
                    string strErg = (item as ItemBinSig).Typ.ToString();
                    string strErsatz = "EST=" + (item as ItemBinSig).TabErsatztexte.Count.ToString();
                    return strErg + " (" + strErsatz + ")";
                }
                if (item is ItemAnaSig)
                {
                    return (item as ItemAnaSig).Typ.ToString();
                }
            }
            return "???";
        }

        /// <summary>
        /// Places a function block in a grid taken from its priority. Index Prio-1 gives column
        /// index % iPlanInXDirection and row index / iPlanInXDirection, with pX and pY as cell
        /// sizes. Example: Prio 7, 3 columns, pX 200 and pY 150 give index 6, column 0 and row 2,
        /// so x = 476 and y is about 313.6. DoAction later rewrites BauPlan with the grid-snapped
        /// location.
        /// </summary>
        protected void HelperSetFB_Position(float pX, float pY, int iPlanInXDirection, int iPlanInYDirection, FbRequestStruct fbRequest, CSaGPItemFunktionsbaustein fb)
        {
            int nIndex  = (int)fbRequest.Prio - 1;
            double fOffset = 476; // [px] abs-Version
            double x = ((double)(nIndex % iPlanInXDirection)) * (double)pX + fOffset;
            double y = ((double)(nIndex / iPlanInXDirection)) * (double)pY + 13.6000003814697;
            // Replacing commas with points keeps the BauPlan numbers readable regardless of a
            // decimal-comma culture.
            fb.BauPlan = ("FB;" + x.ToString() + ";" + y.ToString()).Replace(',','.');
        }

        /// <summary>
        /// Stacks IO blocks six to a grid cell. (Prio-1)/6 picks the cell and (Prio-1)%6 the slot
        /// in it, and each slot sits 98 units lower. Example: Prio 8, 3 columns, pX 200 and pY 150
        /// give cell 1 and slot 1, so x = 676 and y is 11.6 + 98, about 109.6.
        /// </summary>
        protected void HelperSetIOFB_Position(float pX, float pY, int iPlanInXDirection, int iPlanInYDirection, FbRequestStruct fbRequest, CSaGPItemFunktionsbaustein fb)
        {
            int iX = (int)((fbRequest.Prio - 1) / 6);
            int iY = (int)((fbRequest.Prio - 1) % 6);
            double fOffset = 476; // [px] abs-Version
            double x = ((double)(iX % iPlanInXDirection)) * (double)pX + fOffset + 0;
            double y = ((double)(iX / iPlanInXDirection)) * (double)pY + 11.6000003814697 + iY * (100 - 2);
            fb.BauPlan = ("IO;" + x.ToString() + ";" + y.ToString()).Replace(',','.');
        }

        /// <summary>
        /// Builds the drawing description of a straight horizontal connection. It writes
        /// "LinkStroke;", then eight "x|y" points separated by ";" and all on dbLineStartY, in the
        /// order start, X1, X1a, X1a, X2a, X2a, X2, end. Then come a tab-separated LinkProp and a
        /// LinkLabel at the label position, followed by fixed trailing fields. Example: start 100,
        /// X1 114, X1a 128, X2a 172, X2 186, end 200 and y 50 give
        /// "100|50;114|50;128|50;128|50;172|50;172|50;186|50;200|50".
        /// </summary>
        protected System.Text.StringBuilder BuildBauPlan(double dbLineStartX, double dbLineStartY, double dbLineEndX, double dbLineX1, double dbLineX1a, double dbLineX2, double dbLineX2a, double dbLinkLableX, double dbLinkLableY)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder("LinkStroke;");
            sb.Append(dbLineStartX.ToString() + "|" + dbLineStartY.ToString());
            sb.Append(";");
            sb.Append(dbLineX1.ToString() + "|" + dbLineStartY.ToString());
            sb.Append(";");
            sb.Append(dbLineX1a.ToString() + "|" + dbLineStartY.ToString());
            sb.Append(";");
            sb.Append(dbLineX1a.ToString() + "|" + dbLineStartY.ToString());
            sb.Append(";");
            sb.Append(dbLineX2a.ToString() + "|" + dbLineStartY.ToString());
            sb.Append(";");
            sb.Append(dbLineX2a.ToString() + "|" + dbLineStartY.ToString());
            sb.Append(";");
            sb.Append(dbLineX2.ToString() + "|" + dbLineStartY.ToString());
            sb.Append(";");
            sb.Append(dbLineEndX.ToString() + "|" + dbLineStartY.ToString());
            // Every caller in this class passes the line's own Y as the label Y, so the label sits
            // on the line.
            sb.Append("\tLinkProp;1\tLinkLabel;");
            sb.Append(dbLinkLableX.ToString() + ";" + dbLinkLableY.ToString());
            sb.Append(";0;14;2;14,06439");
            return sb;
        }

        /// <summary>
        /// Runs the whole import. FormImportGK_Load starts it on a thread-pool thread through
        /// BeginInvoke, and it re-invokes itself on the UI thread, so all model and control access
        /// below happens there. The passes must keep their order. Pass 1 creates the blocks and
        /// sets item.IdFB and tabFBPos. Pass 2 needs those to attach output data points and fills
        /// tabNameToDP. Pass 3 looks input sources up in tabNameToDP, and the final step
        /// reorganises plan priorities. After the global catch the project is stored and the form
        /// closes.
        /// </summary>
        protected void DoAction()
        {
            if (InvokeRequired)
            {
                // Invoke blocks the background thread until the UI-thread run has finished.
                Invoke(new DoActionHandler(DoAction));
            }
            else
            {
                GrafKonImportErrors ListImportErrors = m_Data.ImportErrors;
                List<FbRequestStruct> ListFbReqs = m_Data.FbReqListe;
                uint iCount = 0;

                ListImportErrors.ClearAll(); // if user start again with previous opend data dialog
                try
                {
                    // Maps UsedEA keys that are not port names to the port key used in
                    // TabBoundPorts. 'E' maps to input E01; 'AE', 'BE', 'ME' and 'REW' map to
                    // output A01; 'ZEA' maps to output A02. Keys not in the table, such as 'E03',
                    // are used unchanged.
                    Hashtable tabEATrans = new Hashtable();
                    tabEATrans.Add("E", "E01");
                    tabEATrans.Add("AE", "A01");
                    tabEATrans.Add("BE", "A01");
                    tabEATrans.Add("ME", "A01");
                    tabEATrans.Add("REW", "A01");
                    tabEATrans.Add("ZEA", "A02");

                    // Maps a name to the object created for it (data point, parameter or
                    // schedule). It is shared by pass 2, pass 3 and GetOrCreateParamter. A name is
                    // registered once; a later output with the same name is reported as an error.
                    Hashtable tabNameToDP = new Hashtable();

                    Anlage oAnl = Daten.CurrentProjekt;
                    E33_Utils.Exception.Func.CHECK(oAnl == null, (uint)GRAFPROERR.ERR_ACTION_NOT_ALLOWED);
                    E33_Utils.SFU.WaitAndDoEvents(1500);

                    // Maps plan id to station number. It gives schedules their station and decides
                    // whether a schedule reference may be created in the requesting plan.
                    Hashtable tabPlanIdToStationNr = oAnl.FbCfg.CreateTabPlanIDtoStationNr();

                    // This document and view serve only as the context for the graphic objects
                    // built below, which snap positions, report port rectangles and measure text
                    // widths. Both are released at the end of the try block.
                    PlugInFormFbView.GraphDoc oDoc = new PlugInFormFbView.GraphDoc();
                    PlugInFormFbView.GraphView oView = new PlugInFormFbView.GraphView(null);
                    float fMaxX = 0;
                    float fMaxY = 0;
                    int iPlanInXDirection = 0;
                    int iPlanInYDirection = 0;
                    // Fills the number of plan cells per direction and the cell size used by
                    // HelperSetFB_Position and HelperSetIOFB_Position.
                    oDoc.GetPlanDescription(ref iPlanInXDirection, ref iPlanInYDirection, ref fMaxX, ref fMaxY);

                    Cursor = Cursors.WaitCursor;
                    /////////////////////////////////
                    iCount = 0;
                    ResetProgressBar();
                    InitProgressBar(0, ListFbReqs.Count);
                    WriteStatusMessage(LangUtils.Translate("DoImportFBs.FB_IOFB_BEARBEITEN"));

                    // Maps block id to the snapped block bounds and port rectangles. Pass 1 writes
                    // it; passes 2 and 3 read it.
                    Hashtable tabFBPos = new Hashtable();
                    foreach (FbRequestStruct item in ListFbReqs)
                    {
                        if (iCount % COUNT_TICK == 0)
                            E33_Utils.SFU.WaitAndDoEvents(10);
                        try
                        {
                            // Post-increment, so the bar shows the index of the request being
                            // processed, 0 for the first.
                            SetProgressBar((int)iCount++);

                            // Looks up the library configuration by BibFbId. A missing or
                            // non-block entry is logged and the request skipped; its IdFB is then
                            // not assigned, and the later passes find no position for it.
                            IBausteineFBcfg fbbCfg = Daten.FBCfgObjekte[(int)item.BibFbId] as IBausteineFBcfg;
                            if (fbbCfg != null)
                            {
                                // The clone receives the port changes below and supplies
                                // GetCfgEA_Uses. The new item itself is built from the library
                                // configuration fbbCfg.
                                IBausteineFBcfg newfbbCfg = ((ICloneable)fbbCfg).Clone() as IBausteineFBcfg;

                                // Phase 1
                                IDictionaryEnumerator oEnum = item.UsedEA.GetEnumerator();
                                while (oEnum.MoveNext())
                                {
                                    IChangePortProperties newPort = null;
                                    string strIdent = (string)oEnum.Key;
                                    // For keys such as 'E03' or 'A01', the text after the first
                                    // letter is converted with GpConvert.ToInt to select the input
                                    // or output port. Keys starting with neither letter change no
                                    // port.
                                    if (strIdent.StartsWith("E"))
                                    { // change new port in the same way as the port in grafkonDelivery-list
                                        int nrInput = GpConvert.ToInt(strIdent.Substring(1));
                                        newPort = newfbbCfg.Input(nrInput);
                                    }
                                    else if (strIdent.StartsWith("A"))
                                    {
                                        int nrOutput = GpConvert.ToInt(strIdent.Substring(1));
                                        newPort = newfbbCfg.Output(nrOutput);
                                    }
                                    if (newPort != null)
                                        newPort.SetNewProperties(XmlPortUse.Free, false); // change port to free port
                                }

                                // ein- und ausgang
                                string strUsedEA = newfbbCfg.GetCfgEA_Uses();
                                // The use string of the modified clone becomes the new block's
                                // input/output configuration, together with name, cycle (Takt) and
                                // priority from the request.
                                CSaGPItemFunktionsbaustein oItemNew = new CSaGPItemFunktionsbaustein(null, fbbCfg, 0, item.Name, 0, (int)item.Takt, (int)item.Prio, "", "", strUsedEA, "", false);
                                // The block is created inside plan IdPm. All further settings go
                                // to oItemIn, the object CreateNewItemInPlan returns.
                                CSaGPItemFunktionsbaustein oItemIn = oAnl.FbCfg.FB.CreateNewItemInPlan((int)item.IdPm, oItemNew);

                                // Library ids below 1000 are placed as ordinary function blocks
                                // through SaFunctionCircuit. Ids of 1000 and above are placed as
                                // IO blocks through SaIOCircuit with the six-per-cell layout.
                                if (item.BibFbId < 1000)
                                {
                                    oItemIn.Name = item.Name;
                                    HelperSetFB_Position(fMaxX, fMaxY, iPlanInXDirection, iPlanInYDirection, item, oItemIn);

                                    // zum Speichern der Position des FB's und der Ports --> Verbindungen!!!
                                    ItemImportFbPosition itemFbPos = new ItemImportFbPosition();
                                    itemFbPos.IdFB = (uint)oItemIn.ID;

                                    SaFunctionCircuit gp_fbTemp = new SaFunctionCircuit(oItemIn, oView);
                                    // SnapToGrid moves the temporary graphic. Its snapped location
                                    // is then written back into BauPlan, and its bounds are kept
                                    // for routing the links in passes 2 and 3.
                                    gp_fbTemp.SnapToGrid();
                                    oItemIn.BauPlan = ("FB;" + gp_fbTemp.Bounds.Location.X.ToString() + ";" + gp_fbTemp.Bounds.Location.Y.ToString()).Replace(',','.');
                                    itemFbPos.BoundFB = new RectangleF(gp_fbTemp.Bounds.Location, gp_fbTemp.Bounds.Size);
                                    foreach (Northwoods.Go.GoPort gp_port in gp_fbTemp.Ports)
                                    {
                                        SaGoPort gp_portTemp = gp_port as SaGoPort;
                                        // Normalises port keys to the import's naming. Input ports
                                        // ('I…') become 'E' plus a two-digit number, output ports
                                        // ('O…') become 'A', and others keep their IdentStr.
                                        // Example: input 3 gives 'E03' and output 12 gives 'A12'.
                                        // Only the first port seen for a key is recorded.
                                        string strTmp = "";
                                        if (gp_portTemp.IFPort.IdentStr.StartsWith("I"))
                                            strTmp = "E" + gp_portTemp.IFPort.Nr.ToString("D2");
                                        else if (gp_portTemp.IFPort.IdentStr.StartsWith("O"))
                                            strTmp = "A" + gp_portTemp.IFPort.Nr.ToString("D2");
                                        else
                                            strTmp = gp_portTemp.IFPort.IdentStr + gp_portTemp.IFPort.Nr.ToString("D2");

                                        if (!itemFbPos.TabBoundPorts.ContainsKey(strTmp))
                                            itemFbPos.TabBoundPorts.Add(strTmp, new ItemImportFbPosition.PortInfo(gp_portTemp.Bounds, gp_portTemp.IFPort.SignalTyp.Clone() as XML_TypBacNet, (uint)gp_portTemp.IFPort.Nr));
                                    }
                                    // A block id is recorded once; if the id is already in the
                                    // table, the position stored first is kept.
                                    if (!tabFBPos.ContainsKey((uint)oItemIn.ID))
                                        tabFBPos.Add((uint)oItemIn.ID, itemFbPos);
                                }
                                else
                                {
                                    // Same capture as the branch above, but using the IO layout,
                                    // SaIOCircuit and the "IO;" BauPlan prefix.
                                    HelperSetIOFB_Position(fMaxX, fMaxY, iPlanInXDirection, iPlanInYDirection, item, oItemIn);

                                    // zum Speichern der Position des FB's und der Ports --> Verbindungen!!!
                                    ItemImportFbPosition itemFbPos = new ItemImportFbPosition();
                                    itemFbPos.IdFB = (uint)oItemIn.ID;

                                    SaIOCircuit gp_fbTemp = new SaIOCircuit(oItemIn, oView);
                                    gp_fbTemp.SnapToGrid();
                                    oItemIn.BauPlan = ("IO;" + gp_fbTemp.Bounds.Location.X.ToString() + ";" + gp_fbTemp.Bounds.Location.Y.ToString()).Replace(',','.');
                                    itemFbPos.BoundFB = new RectangleF(gp_fbTemp.Bounds.Location, gp_fbTemp.Bounds.Size);
                                    foreach (Northwoods.Go.GoPort gp_port in gp_fbTemp.Ports)
                                    {
                                        SaGoPort gp_portTemp = gp_port as SaGoPort;
                                        string strTmp = "";
                                        if (gp_portTemp.IFPort.IdentStr.StartsWith("I"))
                                            strTmp = "E" + gp_portTemp.IFPort.Nr.ToString("D2");
                                        else if (gp_portTemp.IFPort.IdentStr.StartsWith("O"))
                                            strTmp = "A" + gp_portTemp.IFPort.Nr.ToString("D2");
                                        else
                                            strTmp = gp_portTemp.IFPort.IdentStr + gp_portTemp.IFPort.Nr.ToString("D2");

                                        if (!itemFbPos.TabBoundPorts.ContainsKey(strTmp))
                                            itemFbPos.TabBoundPorts.Add(strTmp, new ItemImportFbPosition.PortInfo(gp_portTemp.Bounds, gp_portTemp.IFPort.SignalTyp.Clone() as XML_TypBacNet, (uint)gp_portTemp.IFPort.Nr));
                                    }
                                    if (!tabFBPos.ContainsKey((uint)oItemIn.ID))
                                        tabFBPos.Add((uint)oItemIn.ID, itemFbPos);
                                }

                                // IdFB ties the request to its block for passes 2 and 3.
                                // TabIdToDesc lets error reports show the block's name and library
                                // text.
                                item.IdFB = (uint)oItemIn.ID;
                                ListImportErrors.TabIdToDesc.Add(item.IdFB, new GrafKonImportErrors.ItemIdToDesc(oItemIn.Name, fbbCfg.Text));
                            }
                            else
                            {
                                ItemErrorDoImportFB error = new ItemErrorDoImportFB();
                                error.FbRequest = item;
                                error.Data = "Der Typ des FB wird nicht unterstützt bzw. ist nicht in der Bibliothek vorhanden";
                                ListImportErrors.Add(error);
                            }
                        }
                        catch (Exception ex)
                        {
                            ItemErrorDoImportFB error = new ItemErrorDoImportFB();
                            error.FbRequest = item;
                            error.Text = ex.Message;
                            ListImportErrors.Add(error);
                        }
                    }
                    Cursor = Cursors.WaitCursor;

                    /////////////////////////////////
                    iCount = 0;
                    ResetProgressBar();
                    InitProgressBar(0, ListFbReqs.Count);
                    WriteStatusMessage(LangUtils.Translate("DoImportFBs.FB_IOFB_AUSG_BEARBEITEN"));

                    // Pass 2: for each output listed in UsedEA, creates a source object to the
                    // right of the block, a data point of the port's signal type, and a link from
                    // the block output to that object.
                    foreach (FbRequestStruct item in ListFbReqs)
                    {
                        if (iCount % COUNT_TICK == 0)
                            E33_Utils.SFU.WaitAndDoEvents(10);
                        try
                        {
                            SetProgressBar((int)iCount++);
                            // The first three path segments of the block's plan prefix each data
                            // point comment set in this pass.
                            string strPlanPath = CreatePlanPath(oAnl, (int)item.IdPm);

                            List<string> list = new List<string>();
                            IDictionaryEnumerator oEnum = item.UsedEA.GetEnumerator();
                            while (oEnum.MoveNext())
                                list.Add((string)oEnum.Key);
                            // Sorting gives a repeatable order, since Hashtable enumeration order
                            // is undefined. That order decides the alternating offsets below.
                            list.Sort();

                            // Numbers the handled ports from 1. Odd and even values pick two
                            // different horizontal offsets, so consecutive ports alternate between
                            // them.
                            int iQvLine = 1;
                            foreach (string strIdent in list)
                            {
                                c65Conv66Item itemPortEA = item.UsedEA[strIdent] as c65Conv66Item;
                                string strPortName = strIdent;
                                if (tabEATrans.ContainsKey(strPortName))
                                    strPortName = (string)tabEATrans[strPortName];

                                ////// Ausgänge
                                if (strPortName.StartsWith("A"))
                                {
                                    // A block that failed in pass 1 has no position and is skipped
                                    // here without an error; pass 3 reports it.
                                    ItemImportFbPosition fbPosition = tabFBPos[item.IdFB] as ItemImportFbPosition;
                                    if (fbPosition != null)
                                    {
                                        // A port name with no recorded rectangle gives null, and
                                        // that port is skipped.
                                        ItemImportFbPosition.PortInfo portPosition = fbPosition.TabBoundPorts[strPortName] as ItemImportFbPosition.PortInfo;
                                        if (portPosition != null)
                                        {
                                            // Example: the first output (iQvLine 1) lands 29 × 14
                                            // = 406 right of the block's left edge, the second 26
                                            // × 14 = 364, and the third 406 again.
                                            int iLevelX = (iQvLine % 2) == 0 ? 26 : 29;
                                            double dbBeginX = fbPosition.BoundFB.X + iLevelX * 14;
                                            double dbBeginY = portPosition.Rect.Y - portPosition.Rect.Height / 2 + 1; // offset 1 bug?
                                            // The source object is placed at the computed point,
                                            // snapped to the grid through SaQvQuellenObjekt, and
                                            // its BauPlan rewritten with the snapped location.
                                            CSaGPItemAdminObjekt oItemQv = oAnl.FbCfg.AdminObj.CreateNewItem();
                                            oItemQv.ID_Quelle = (int)item.IdPm;
                                            oItemQv.BauPlan = ("QuelleQvObj;" + dbBeginX.ToString() + ";" + dbBeginY.ToString()).Replace(',','.');

                                            XML_Admin xml_qo = Daten.FBCfgObjekte[(int)XML_ObjCfgItem.ObjCfgItemId.Admin_Source] as XML_Admin;
                                            SaQvQuellenObjekt uo_qo = new SaQvQuellenObjekt(xml_qo.PictureInPlan, oItemQv, oView);
                                            uo_qo.SnapToGrid();
                                            oItemQv.BauPlan = ("QuelleQvObj;" + uo_qo.Bounds.Location.X.ToString() + ";" + uo_qo.Bounds.Location.Y.ToString()).Replace(',','.');

                                            // DP
                                            CSaGPItemDatenpunkt newDP = oAnl.FbCfg.SIG.CreateNewDP(portPosition.Typ);
                                            if (itemPortEA != null)
                                            {
                                                // Only the port's first property entry decides how
                                                // the data point is filled.
                                                BACnet.BacNetObjProperty typ = portPosition.Typ.GetBacNetObjProperties(0);

                                                newDP.Name = itemPortEA.NameGP;
                                                SetCommentFromName(newDP, strPlanPath); // GrafKonName zusätzlich als Tooltip im Kommentarfeld, wenn oben nicht belegt.

                                                // A name already in tabNameToDP is reported and the
                                                // port skipped before any link is made. The first
                                                // output with that name stays the one that inputs
                                                // connect to.
                                                if (tabNameToDP.ContainsKey(newDP.Name))
                                                {
                                                    ItemErrorDoImportFB error = new ItemErrorDoImportFB();
                                                    error.FbRequest = item;
                                                    error.Data = new ItemErrorDoImportFB.ItemPortError('A', portPosition.Nr, "Signal <" + newDP.Name + "> in der TabNameToDP enthalten ??");
                                                    ListImportErrors.Add(error);
                                                    continue;
                                                }
                                                // Registering the name here lets pass 3 find this
                                                // data point for any input that uses the same signal
                                                // name.
                                                tabNameToDP.Add(newDP.Name, newDP);

                                                if (itemPortEA is c65Conv66Signal)
                                                {
                                                    ItemSig signal65 = (itemPortEA as c65Conv66Signal).sig65 as ItemSig;
                                                    if (signal65 != null)
                                                    {
                                                        BACnet.Ixririo_BACnetXmlAtt att = new BACnet.Ixririo_BACnetXmlAtt(newDP.Properties);
                                                        // Arch > 0 switches archiving on, and its value
                                                        // becomes the cycle. Example: Arch 15 gives Arch=1
                                                        // and ArchTimeCycle=15; Arch 0 gives Arch=0 and
                                                        // ArchTimeCycle=0.
                                                        att.SetBACnetProp(signal65.Arch > 0 ? "1" : "0", "Arch");
                                                        att.SetBACnetProp(signal65.Arch.ToString(), "ArchTimeCycle");
                                                        // Analog signals are handled only on ANALOG_VALUE
                                                        // ports. An analog signal on any other port fails
                                                        // the binary test too and ends in the
                                                        // unsupported-object error.
                                                        if (typ.Typ == BACnet.BACnet_Object_Type.ANALOG_VALUE && signal65 is ItemAnaSig)
                                                        {
                                                            // analogDatenpunkt
                                                            E33_Utils.SaDimensionListe gpDimList = E33_Utils.GrafPro.Globals.DimensionList as E33_Utils.SaDimensionListe;
                                                            E33_Utils.SaDimension dimension = gpDimList.AddDim((signal65 as ItemAnaSig).Dim);

                                                            // The units come from the global dimension list as
                                                            // in GetOrCreateParamter. InitA, MBA and MBE give
                                                            // the initial value and the presentation range.
                                                            att.SetBACnetProp(dimension.Text, "Units");
                                                            att.SetBACnetProp((signal65 as ItemAnaSig).InitA.ToString(), "IniValue");
                                                            att.SetBACnetProp((signal65 as ItemAnaSig).MBA.ToString(), "Min_Pres_Value");
                                                            att.SetBACnetProp((signal65 as ItemAnaSig).MBE.ToString(), "Max_Pres_Value");

                                                            // Limit monitoring: Ueberwachungsflag switches it
                                                            // on, and MeldegrenzeOG and MeldegrenzeUG give the
                                                            // high and low limits with five decimals.
                                                            att.SetBACnetProp((itemPortEA as c65Conv66Signal).Ueberwachungsflag ? "1" : "0", "Limit_Enable");
                                                            att.SetBACnetProp((itemPortEA as c65Conv66Signal).MeldegrenzeOG.ToString("F5"), "High_Limit");
                                                            att.SetBACnetProp((itemPortEA as c65Conv66Signal).MeldegrenzeUG.ToString("F5"), "Low_Limit");
                                                        }
                                                        else if (signal65 is ItemBinSig)
                                                        {
                                                            // binaerderDatenpunkt oder multistate
                                                            att.SetBACnetProp((signal65 as ItemBinSig).InitB.ToString(), "IniValue");

                                                            Hashtable tabES = (signal65 as ItemBinSig).TabErsatztexte;
                                                            // Binary ports get txt0 and txt1 plus the alarm
                                                            // value; multistate ports get a text list. Unlike
                                                            // SetErsatztexte, the port type picks the form, so a
                                                            // BINARY_VALUE port with three texts uses only keys
                                                            // 0 and 1.
                                                            if (typ.Typ == BACnet.BACnet_Object_Type.BINARY_VALUE && tabES.Count >= 2)
                                                            {
                                                                if (tabES.ContainsKey(0))
                                                                {
                                                                    Bibliothek.Ersatztexte itemET_0 = E33_Utils.GrafPro.Globals.Ersatztexte_0 as Bibliothek.Ersatztexte;
                                                                    string strESTxt = (string)tabES[0];
                                                                    strESTxt = itemET_0 is ErsatztexteExt ? (itemET_0 as ErsatztexteExt).AddTranslatedImportValue(strESTxt) : itemET_0.AddTranslatedValue(strESTxt);
                                                                    att.SetBACnetProp(strESTxt, "txt0");
                                                                }
                                                                if (tabES.ContainsKey(1))
                                                                {
                                                                    Bibliothek.Ersatztexte itemET_1 = E33_Utils.GrafPro.Globals.Ersatztexte_1 as Bibliothek.Ersatztexte;
                                                                    string strESTxt = (string)tabES[1];
                                                                    strESTxt = itemET_1 is ErsatztexteExt ? (itemET_1 as ErsatztexteExt).AddTranslatedImportValue(strESTxt) : itemET_1.AddTranslatedValue(strESTxt);
                                                                    att.SetBACnetProp(strESTxt, "txt1");
                                                                }

                                                                // The alarm is enabled by Ueberwachungsflag, and
                                                                // MeldegrenzeBin is written unformatted as the alarm
                                                                // state.
                                                                att.SetBACnetProp((itemPortEA as c65Conv66Signal).Ueberwachungsflag ? "1" : "0", "Alarm_Value_Enable");
                                                                att.SetBACnetProp((itemPortEA as c65Conv66Signal).MeldegrenzeBin.ToString(), "Alarm_Value");
                                                            }
                                                            else if (typ.Typ == BACnet.BACnet_Object_Type.MULTISTATE_VALUE && tabES.Count >= 2)
                                                            {
                                                                BACnetAttList oTxtList = new BACnetAttList();
                                                                oTxtList.Size = (uint)tabES.Count;
                                                                IDictionaryEnumerator oEnumES = tabES.GetEnumerator();
                                                                while (oEnumES.MoveNext())
                                                                {
                                                                    // Keys must be boxed ints. Negative keys are
                                                                    // skipped, and the rest fill slots by state number.
                                                                    int nIndex = (int)oEnumES.Key;
                                                                    if (nIndex >= 0)
                                                                    {
                                                                        Bibliothek.Ersatztexte itemET = E33_Utils.GrafPro.Globals.Ersatztexte(nIndex) as Bibliothek.Ersatztexte;
                                                                        string strESTxt = (string)oEnumES.Value;
                                                                        strESTxt = itemET is ErsatztexteExt ? (itemET as ErsatztexteExt).AddTranslatedImportValue(strESTxt) : itemET.AddTranslatedValue(strESTxt);
                                                                        oTxtList.SetAt((uint)nIndex, strESTxt);
                                                                    }
                                                                }
                                                                att.SetBACnetPropMultiStateTxtList(oTxtList);
                                                            }
                                                            else
                                                            {
                                                                // Fewer than two texts, or a port type other than
                                                                // binary or multistate, is reported. The data point
                                                                // is still saved with Arch and IniValue and still
                                                                // linked.
                                                                ItemErrorDoImportFB error = new ItemErrorDoImportFB();
                                                                error.FbRequest = item;
                                                                error.Data = new ItemErrorDoImportFB.ItemPortError('A', portPosition.Nr, "Signal <" + newDP.Name + "> nicht unterstützter Typ [Port= " + typ.Typ.ToString() + " / Sig= " + BuildTypInfo(signal65) + "]");
                                                                ListImportErrors.Add(error);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            ItemErrorDoImportFB error = new ItemErrorDoImportFB();
                                                            error.FbRequest = item;
                                                            error.Data = new ItemErrorDoImportFB.ItemPortError('A', portPosition.Nr, "Signal <" + newDP.Name + "> nicht unterstützter sig65 Objekt [" + signal65.ToString() + "]");
                                                            ListImportErrors.Add(error);
                                                        }
                                                        // The edited attributes take effect only once
                                                        // rebuilt and assigned back to Properties. The
                                                        // source object copies this final string at the end
                                                        // of this port.
                                                        newDP.Properties = att.BuildPropertyString();
                                                    }
                                                }
                                            }

                                            // Link trace with block right edge R and source object
                                            // x S. The points are R, R+14, R+28, R+28, S-28, S-28,
                                            // S-14 and S, and the label sits at R+42.
                                            CSaGPItemVerbindung oLink = newDP.CreateNewVerbindung();
                                            double dblinkBeginX = (fbPosition.BoundFB.X + fbPosition.BoundFB.Width);
                                            double dblinkBeginY = portPosition.Rect.Y + portPosition.Rect.Height / 2;
                                            double dbX1 = dbBeginX;
                                            double dbX1a = dblinkBeginX + 14;
                                            double dbX2a = dbX1a + 14;
                                            double dbX2 = dbBeginX - 14;
                                            double dbX2aa = dbX2 - 14;
                                            double dbLinkLabel = dblinkBeginX + 42;
                                            double dbLinkLabeY = dblinkBeginY;

                                            System.Text.StringBuilder strLink = BuildBauPlan(dblinkBeginX, dblinkBeginY, dbX1, dbX1a, dbX2a, dbX2, dbX2aa, dbLinkLabel, dbLinkLabeY);
                                            // Compared with the input links of pass 3, the block's
                                            // plan, id and port number come first here and the
                                            // admin object's plan, id and port 1 second.
                                            oLink.Set((int)item.IdPm, (int)item.IdFB, (int)portPosition.Nr, oItemQv.ID_Quelle, oItemQv.ID, 1, strLink.ToString());

                                            // The source object records which data point it shows
                                            // and that data point's properties string.
                                            oItemQv.IdDP = newDP.Id;
                                            oItemQv.EigenschaftenDP = newDP.Properties;
                                        }
                                    }
                                    // Counts every output key, including those whose block or port
                                    // position was missing.
                                    ++iQvLine;
                                } // position is output
                            }
                        } // foreach
                        catch (Exception ex)
                        { // global try
                            ItemErrorDoImportFB error = new ItemErrorDoImportFB();
                            error.FbRequest = item;
                            error.Text = ex.Message;
                            ListImportErrors.Add(error);
                        }
                    }
                    Cursor = Cursors.WaitCursor;
                    /////////////////////////////////
                    iCount = 0;
                    ResetProgressBar();
                    InitProgressBar(0, ListFbReqs.Count);
                    WriteStatusMessage(LangUtils.Translate("DoImportFBs.FB_IOFB_EING_BEARBEITEN"));

                    // Pass 3 connects each input port to its source. The source is a data point
                    // created in pass 2 for an analog or binary signal, a parameter or list
                    // parameter, or a reference to a schedule. Signal sources are found by NameGP
                    // in tabNameToDP, so an input whose output was not created in pass 2 is
                    // reported as unavailable.
                    foreach (FbRequestStruct item in ListFbReqs)
                    {
                        if (iCount % COUNT_TICK == 0)
                            E33_Utils.SFU.WaitAndDoEvents(10);
                        try
                        {
                            SetProgressBar((int)iCount++);
                            string strPlanPath = CreatePlanPath(oAnl, (int)item.IdPm);

                            ItemImportFbPosition fbPosition = tabFBPos[item.IdFB] as ItemImportFbPosition;
                            // Requests that got no block in pass 1 are reported once here and
                            // skipped.
                            if (fbPosition == null)
                            {
                                ItemErrorDoImportFB error = new ItemErrorDoImportFB();
                                error.FbRequest = item;
                                error.Text = " Baustein in tabFBs nicht verfügbar";
                                ListImportErrors.Add(error);
                                continue;
                            }

                            List<string> list = new List<string>();
                            IDictionaryEnumerator oEnum = item.UsedEA.GetEnumerator();
                            while (oEnum.MoveNext())
                                list.Add((string)oEnum.Key);
                            list.Sort();

                            int iQvLine = 1;
                            foreach (string strIdent in list)
                            {
                                c65Conv66Item itemPortEA = item.UsedEA[strIdent] as c65Conv66Item;
                                // A null entry is expected for the 'IOLINK' key and skipped
                                // quietly; for any other key it is reported.
                                if (itemPortEA == null)
                                {
                                    if (strIdent != "IOLINK")
                                    {
                                        ItemErrorDoImportFB error = new ItemErrorDoImportFB();
                                        error.FbRequest = item;
                                        error.Text = " Datenpunktbeschreibung (c65Conv66Item) für Eingang <" + strIdent + "> in UsedEA nicht verfügbar";
                                        ListImportErrors.Add(error);
                                    }
                                    continue;
                                }

                                string strPortName = strIdent;
                                if (tabEATrans.ContainsKey(strPortName))
                                    strPortName = (string)tabEATrans[strPortName];

                                // Only keys that translate to an 'E…' name are inputs, since
                                // outputs were handled in pass 2. iQvLine counts input ports only.
                                if (strPortName.StartsWith("E")) // Eingänge
                                {
                                    ItemImportFbPosition.PortInfo portPosition = fbPosition.TabBoundPorts[strPortName] as ItemImportFbPosition.PortInfo;
                                    if (portPosition != null)
                                    {
                                        if (itemPortEA is c65Conv66Signal)
                                        {
                                            c65Conv66Signal itemPort65Sig = (c65Conv66Signal)itemPortEA;
                                            // Analog and binary signals follow the same steps. The
                                            // existing data point is looked up and its comment
                                            // set, its BACnet type checked against the port, and
                                            // then a destination object and a link are created.
                                            if (itemPort65Sig.sig65 != null && itemPort65Sig.sig65 is ItemAnaSig)
                                            {
                                                CSaGPItemDatenpunkt newItem = tabNameToDP[itemPort65Sig.NameGP] as CSaGPItemDatenpunkt;
                                                if (newItem != null)
                                                {
                                                    SetCommentFromName(newItem, strPlanPath); // GrafKonName zusätzlich als Tooltip im Kommentarfeld, wenn oben nicht belegt.
                                                    // The width of the name in the plan's pin font
                                                    // places the link label, half of it past the first
                                                    // bend.
                                                    SizeF sFtPins = oView.MeasureFtPins(newItem.Name);
                                                    BACnet.Ixririo_BACnetXmlAtt oAtt = new BACnet.Ixririo_BACnetXmlAtt(newItem.Properties);
                                                    // Any accepted property entry of the port may match;
                                                    // only a result of -1 is rejected.
                                                    int TypNr = IsTypCompatible(oAtt, portPosition.Typ);
                                                    if (TypNr >= 0)
                                                    { // tabDP  --> DP
                                                        // Destinations are placed left of the block. The
                                                        // first input lands 14 × 14 = 196 left of the
                                                        // block's left edge, the second 17 × 14 = 238, and
                                                        // so on alternately.
                                                        int iLevelX = (iQvLine % 2) == 0 ? 17 : 14;
                                                        double dbBeginX = fbPosition.BoundFB.X - iLevelX * 14;
                                                        double dbBeginY = portPosition.Rect.Y + portPosition.Rect.Height / 2 - 1; // offset 1 Pixel
                                                        CSaGPItemAdminObjekt oItemQv = oAnl.FbCfg.AdminObj.CreateNewItem();
                                                        oItemQv.ID_Quelle = (int)item.IdPm;
                                                        oItemQv.BauPlan = ("ZielQvObj;" + dbBeginX.ToString() + ";" + dbBeginY.ToString()).Replace(',','.');

                                                        XML_Admin xml_qo = Daten.FBCfgObjekte[(int)XML_ObjCfgItem.ObjCfgItemId.Admin_Dest] as XML_Admin;
                                                        // SaQvZielObjekt snaps the destination object to the
                                                        // grid, and its Location is written back into
                                                        // BauPlan.
                                                        SaQvZielObjekt uo_qo = new SaQvZielObjekt(xml_qo.PictureInPlan, oItemQv, oView);
                                                        uo_qo.SnapToGrid();
                                                        oItemQv.BauPlan = ("ZielQvObj;" + uo_qo.Location.X.ToString() + ";" + uo_qo.Location.Y.ToString()).Replace(',','.');
                                                        // Link trace with destination x D and block left
                                                        // edge L. The points are D, D+14, D+28, D+28, L-28,
                                                        // L-28, L-14 and L, and the label sits at D + 14 +
                                                        // half the name width.
                                                        CSaGPItemVerbindung oLink = newItem.CreateNewVerbindung();
                                                        double dblinkBeginX = dbBeginX;
                                                        double dblinkBeginY = portPosition.Rect.Y + portPosition.Rect.Height / 2;
                                                        double dbLinkEndX = fbPosition.BoundFB.X;
                                                        double dbX1 = dblinkBeginX + 14;
                                                        double dbX1a = dbX1 + 14;
                                                        double dbX2 = dbLinkEndX - 14;
                                                        double dbX2a = dbX2 - 14;
                                                        double dbLinkLabel = dblinkBeginX + 14 + sFtPins.Width / 2;
                                                        double dbLinkLabeY = dblinkBeginY;

                                                        System.Text.StringBuilder strLink = BuildBauPlan(dblinkBeginX, dblinkBeginY, dbLinkEndX, dbX1, dbX1a, dbX2, dbX2a, dbLinkLabel, dbLinkLabeY);
                                                        // Here the destination object's plan, id and port 1
                                                        // come first and the block's plan, id and input
                                                        // number last, the reverse of the output links in
                                                        // pass 2.
                                                        oLink.Set(oItemQv.ID_Quelle, oItemQv.ID, 1, (int)item.IdPm, (int)item.IdFB, (int)portPosition.Nr, strLink.ToString());

                                                        oItemQv.IdDP = newItem.Id;
                                                        oItemQv.EigenschaftenDP = newItem.Properties;
                                                    }
                                                    else
                                                    {
                                                        ItemErrorDoImportFB error = new ItemErrorDoImportFB();
                                                        error.FbRequest = item;
                                                        error.Data = new ItemErrorDoImportFB.ItemPortError('E', portPosition.Nr, "Signal <" + newItem.Name + "> ist nicht kompatibel zum Eingangstyp [Sig= " + oAtt.GetBACnetTyp().ToString() + " / Port= " + portPosition.Typ.ToString() + "]");
                                                        ListImportErrors.Add(error);
                                                    }
                                                }
                                                else
                                                {
                                                    ItemErrorDoImportFB error = new ItemErrorDoImportFB();
                                                    error.FbRequest = item;
                                                    error.Data = new ItemErrorDoImportFB.ItemPortError('E', portPosition.Nr, "Signal <" + itemPort65Sig.NameGP + "> Quelle65 = FB " + itemPort65Sig.sig65.Quelle + "/" + itemPort65Sig.sig65.QuelleAus + " nicht verfügbar");
                                                    ListImportErrors.Add(error);
                                                }
                                            }
                                            else if (itemPort65Sig.sig65 != null && itemPort65Sig.sig65 is ItemBinSig)
                                            {
                                                // Same handling as the analog branch above, for
                                                // binary and multistate signals.
                                                CSaGPItemDatenpunkt newItem = tabNameToDP[itemPort65Sig.NameGP] as CSaGPItemDatenpunkt;
                                                if (newItem != null)
                                                {
                                                    SetCommentFromName(newItem, strPlanPath); // GrafKonName zusätzlich als Tooltip im Kommentarfeld, wenn oben nicht belegt.
                                                    SizeF sFtPins = oView.MeasureFtPins(newItem.Name);
                                                    Ixririo_BACnetXmlAtt oAtt = new Ixririo_BACnetXmlAtt(newItem.Properties);
                                                    int TypNr = IsTypCompatible(oAtt, portPosition.Typ);
                                                    if (TypNr >= 0)
                                                    { // tabDP  --> DP
                                                        int iLevelX = (iQvLine % 2) == 0 ? 17 : 14;
                                                        double dbBeginX = fbPosition.BoundFB.X - iLevelX * 14;
                                                        double dbBeginY = portPosition.Rect.Y + portPosition.Rect.Height / 2 - 1; // offset 1 Pixel
                                                        CSaGPItemAdminObjekt oItemQv = oAnl.FbCfg.AdminObj.CreateNewItem();
                                                        oItemQv.ID_Quelle = (int)item.IdPm;
                                                        oItemQv.BauPlan = ("ZielQvObj;" + dbBeginX.ToString() + ";" + dbBeginY.ToString()).Replace(',','.');

                                                        XML_Admin xml_qo = Daten.FBCfgObjekte[(int)XML_ObjCfgItem.ObjCfgItemId.Admin_Dest] as XML_Admin;
                                                        SaQvZielObjekt uo_qo = new SaQvZielObjekt(xml_qo.PictureInPlan, oItemQv, oView);
                                                        uo_qo.SnapToGrid();
                                                        oItemQv.BauPlan = ("ZielQvObj;" + uo_qo.Location.X.ToString() + ";" + uo_qo.Location.Y.ToString()).Replace(',','.');
                                                        CSaGPItemVerbindung oLink = newItem.CreateNewVerbindung();
                                                        double dblinkBeginX = dbBeginX;
                                                        double dblinkBeginY = portPosition.Rect.Y + portPosition.Rect.Height / 2;
                                                        double dbLinkEndX = fbPosition.BoundFB.X;
                                                        double dbX1 = dblinkBeginX + 14;
                                                        double dbX1a = dbX1 + 14;
                                                        double dbX2 = dbLinkEndX - 14;
                                                        double dbX2a = dbX2 - 14;
                                                        double dbLinkLabel = dblinkBeginX + 14 + sFtPins.Width / 2;
                                                        double dbLinkLabeY = dblinkBeginY;

                                                        System.Text.StringBuilder strLink = BuildBauPlan(dblinkBeginX, dblinkBeginY, dbLinkEndX, dbX1, dbX1a, dbX2, dbX2a, dbLinkLabel, dbLinkLabeY);
                                                        oLink.Set(oItemQv.ID_Quelle, oItemQv.ID, 1, (int)item.IdPm, (int)item.IdFB, (int)portPosition.Nr, strLink.ToString());

                                                        oItemQv.IdDP = newItem.Id;
                                                        oItemQv.EigenschaftenDP = newItem.Properties;
                                                    }
                                                    else
                                                    {
                                                        ItemErrorDoImportFB error = new ItemErrorDoImportFB();
                                                        error.FbRequest = item;
                                                        error.Data = new ItemErrorDoImportFB.ItemPortError('E', portPosition.Nr, "Signal <" + newItem.Name + "> ist nicht kompatibel zum Eingangstyp [Sig= " + oAtt.GetBACnetTyp().ToString() + " / Port= " + portPosition.Typ.ToString() + "]");
                                                        ListImportErrors.Add(error);
                                                    }
                                                }
                                                else
                                                {
                                                    ItemErrorDoImportFB error = new ItemErrorDoImportFB();
                                                    error.FbRequest = item;
                                                    error.Data = new ItemErrorDoImportFB.ItemPortError('E', portPosition.Nr, "Signal <" + itemPort65Sig.NameGP + "> Quelle65 = FB " + itemPort65Sig.sig65.Quelle + "/" + itemPort65Sig.sig65.QuelleAus + " nicht verfügbar");
                                                    ListImportErrors.Add(error);
                                                }
                                            }
                                            else
                                            {
                                                ItemErrorDoImportFB error = new ItemErrorDoImportFB();
                                                error.FbRequest = item;
                                                error.Data = new ItemErrorDoImportFB.ItemPortError('A', portPosition.Nr, " nicht unterstütztes sig65 Objekt [" + (itemPort65Sig.sig65 != null ? itemPort65Sig.sig65.ToString() : "null") + "]");
                                                ListImportErrors.Add(error);
                                            }
                                        }
                                        else if (itemPortEA is c65Conv66Param)
                                        {
                                            c65Conv66Param itemPort65Sig = (c65Conv66Param)itemPortEA;
                                            // Parameters and schedules are created on first use
                                            // and reused by later inputs with the same name.
                                            BACnet.IBACnet_Object objPara = GetOrCreateParamter(itemPort65Sig, tabNameToDP, item, tabPlanIdToStationNr, ListImportErrors, oAnl);
                                            if (objPara != null && objPara is CSaGPItemParameter)
                                            {
                                                CSaGPItemParameter newPara = objPara as CSaGPItemParameter;
                                                if (newPara != null)
                                                    SetCommentFromName(newPara, strPlanPath); // GrafKonName zusätzlich als Tooltip im Kommentarfeld, wenn oben nicht belegt.
                                                // The label position again comes from the measured
                                                // width of the parameter name.
                                                SizeF sFtPins = oView.MeasureFtPins(newPara.Name);
                                                BACnet.Ixririo_BACnetXmlAtt oAtt = new BACnet.Ixririo_BACnetXmlAtt(newPara.Properties);
                                                int TypNr = IsTypCompatible(oAtt, portPosition.Typ);
                                                if (TypNr >= 0)
                                                { // tabDP  --> DP
                                                    int iLevelX = (iQvLine % 2) == 0 ? 17 : 14;
                                                    double dbBeginX = fbPosition.BoundFB.X - iLevelX * 14;
                                                    double dbBeginY = portPosition.Rect.Y + portPosition.Rect.Height / 2 - 1; // offset 1 Pixel

                                                    // Parameters need no admin object. The connection
                                                    // carries the block id, the port number and a
                                                    // "Parameter;x;y" position, and the
                                                    // SaParameterObject built on it snaps that position
                                                    // to the grid.
                                                    CSaGPItemParameterConnection oLink = newPara.CreateNewConnection(item.IdPm, 0);
                                                    double dblinkBeginX = dbBeginX;
                                                    double dblinkBeginY = portPosition.Rect.Y + portPosition.Rect.Height / 2;
                                                    double dbLinkEndX = fbPosition.BoundFB.X;
                                                    double dbX1 = dblinkBeginX + 14;
                                                    double dbX1a = dbX1 + 14;
                                                    double dbX2 = dbLinkEndX - 14;
                                                    double dbX2a = dbX2 - 14;
                                                    double dbLinkLabel = dblinkBeginX + 14 + sFtPins.Width / 2;
                                                    double dbLinkLabeY = dblinkBeginY;

                                                    System.Text.StringBuilder strLink = BuildBauPlan(dblinkBeginX, dblinkBeginY, dbLinkEndX, dbX1, dbX1a, dbX2, dbX2a, dbLinkLabel, dbLinkLabeY);
                                                    oLink.Set(item.IdFB, (int)portPosition.Nr, "Parameter;" + dbBeginX.ToString() + ";" + dbBeginY.ToString(), strLink.ToString());
                                                    SaParameterObject oParaObj = new SaParameterObject(oLink, oView);
                                                    oParaObj.SnapToGrid();
                                                    // The snapped location replaces the raw position
                                                    // passed to Set.
                                                    oLink.BauPlan = ("Parameter;" + oParaObj.Location.X.ToString() + ";" + oParaObj.Location.Y.ToString()).Replace(',','.');
                                                }
                                                else
                                                {
                                                    ItemErrorDoImportFB error = new ItemErrorDoImportFB();
                                                    error.FbRequest = item;
                                                    error.Data = new ItemErrorDoImportFB.ItemPortError('E', portPosition.Nr, "Parameter <" + newPara.Name + "> ist nicht kompatibel zum Eingangstyp [Para= " + oAtt.GetBACnetTyp().ToString() + " / Port= " + portPosition.Typ.ToString() + "]");
                                                    ListImportErrors.Add(error);
                                                }
                                            }
                                            else if (objPara != null && objPara is CSaGPItemSchedule)
                                            {
                                                CSaGPItemSchedule zpobj = objPara as CSaGPItemSchedule;

                                                uint iStationNr = zpobj.Station;
                                                uint iStationFB = 0;
                                                if (tabPlanIdToStationNr.ContainsKey(item.IdPm)) iStationFB = (uint)tabPlanIdToStationNr[item.IdPm];
                                                // A reference is created only when the plan's
                                                // station is known and equals the schedule's
                                                // station; otherwise an error is logged. Example:
                                                // schedule station 3 and plan station 3 give a
                                                // reference; 3 and 5 give an error; 0 and 0 give an
                                                // error.
                                                if (iStationFB > 0 && iStationNr == iStationFB)
                                                {
                                                    // eigene TA
                                                    XML_TypBacNet bnTyp1 = new XML_TypBacNet(new BACnet.BacNetObjProperty(BACnet.BACnet_Object_Type.OBJECT_STRING_VALUE));
                                                    // The reference is an OBJECT_STRING_VALUE data point
                                                    // named "<schedule>_REF" when FindUniqueName returns
                                                    // 0 for that name. Otherwise it keeps the name
                                                    // CreateNewDP gave it.
                                                    CSaGPItemDatenpunkt oZPRef = oAnl.FbCfg.SIG.CreateNewDP(bnTyp1);
                                                    string NameRef = zpobj.Name + "_REF";
                                                    if (oAnl.FbCfg.FindUniqueName(NameRef) == 0)
                                                        oZPRef.Name = NameRef;

                                                    int iLevelX = (iQvLine % 2) == 0 ? 17 : 14;
                                                    double dbBeginX = fbPosition.BoundFB.X - iLevelX * 14;
                                                    double dbBeginY = portPosition.Rect.Y + portPosition.Rect.Height / 2 - 1; // offset 1 Pixel
                                                    CSaGPItemAdminObjekt oItemSch = oAnl.FbCfg.AdminObj.CreateNewItem();

                                                    oItemSch.ID_Quelle = (int)item.IdPm;
                                                    // The reference object is positioned, snapped by
                                                    // SaZeitprogrammRefObjekt and its BauPlan rewritten,
                                                    // like the destination objects for signals.
                                                    oItemSch.BauPlan = ("RefZeitprogramm;" + dbBeginX.ToString() + ";" + dbBeginY.ToString()).Replace(',','.');
                                                    XML_Admin xml_sch = Daten.FBCfgObjekte[(int)XML_ObjCfgItem.ObjCfgItemId.Admin_SchedRef] as XML_Admin;
                                                    SaZeitprogrammRefObjekt uo_sch = new SaZeitprogrammRefObjekt(xml_sch.PictureInPlan, (XML_ObjCfgItem.ObjCfgItemId)GpConvert.ToInt(xml_sch.Typ), oItemSch, oView);
                                                    uo_sch.SnapToGrid();
                                                    oItemSch.BauPlan = ("RefZeitprogramm;" + uo_sch.Location.X.ToString() + ";" + uo_sch.Location.Y.ToString()).Replace(',','.');
                                                    BACnet.Ixririo_BACnetXmlAtt bnRefAttr = new BACnet.Ixririo_BACnetXmlAtt(oZPRef.Properties);
                                                    BACnet.BacNetObjProperty bnPortTyp = portPosition.Typ.GetBacNetObjProperties(0);
                                                    // Only the port's first property entry is checked.
                                                    // BINARY_VALUE and OBJECT_STRING_VALUE ports accept
                                                    // the reference, which copies the port's txt0 and
                                                    // txt1 as its two states.
                                                    if (bnPortTyp != null && (bnPortTyp.Typ == BACnet.BACnet_Object_Type.BINARY_VALUE || bnPortTyp.Typ == BACnet.BACnet_Object_Type.OBJECT_STRING_VALUE))
                                                    {
                                                        SizeF sFtPins = oView.MeasureFtPins(oZPRef.Name);
                                                        BACnet.Ixririo_BACnetXmlAtt bnTempAtt = new BACnet.Ixririo_BACnetXmlAtt(bnPortTyp.Eigenschaften);
                                                        string strTab = bnTempAtt.GetBACnetProp("txt0");
                                                        string strAb = bnTempAtt.GetBACnetProp("txt1");

                                                        bnRefAttr.SetBACnetProp("2", "states");
                                                        bnRefAttr.SetBACnetProp(strTab, "txt0");
                                                        bnRefAttr.SetBACnetProp(strAb, "txt1");

                                                        oZPRef.Properties = bnRefAttr.BuildPropertyString();
                                                        // ref link
                                                        CSaGPItemVerbindung oLink = oZPRef.CreateNewVerbindung();
                                                        double dblinkBeginX = dbBeginX;
                                                        double dblinkBeginY = portPosition.Rect.Y + portPosition.Rect.Height / 2;
                                                        double dbLinkEndX = fbPosition.BoundFB.X;
                                                        double dbX1 = dblinkBeginX + 14;
                                                        double dbX1a = dbX1 + 14;
                                                        double dbX2 = dbLinkEndX - 14;
                                                        double dbX2a = dbX2 - 14;
                                                        double dbLinkLabel = dblinkBeginX + 14 + sFtPins.Width / 2;
                                                        double dbLinkLabeY = dblinkBeginY;

                                                        System.Text.StringBuilder strLink = BuildBauPlan(dblinkBeginX, dblinkBeginY, dbLinkEndX, dbX1, dbX1a, dbX2, dbX2a, dbLinkLabel, dbLinkLabeY);
                                                        // Argument order matches the other input links:
                                                        // admin object fields first, block and input number
                                                        // last.
                                                        oLink.Set(oItemSch.ID_Quelle, oItemSch.ID, 1, (int)item.IdPm, (int)item.IdFB, (int)portPosition.Nr, strLink.ToString());

                                                        oItemSch.IdDP = oZPRef.Id;
                                                        oItemSch.EigenschaftenDP = oZPRef.Properties;

                                                        // Reference entries already on the schedule are
                                                        // kept, and the new reference is appended under the
                                                        // lower 24 bits of its id. Example: 0x02000015
                                                        // becomes 0x15. Nothing is added if that id is
                                                        // already listed.
                                                        Hashtable tabOPR = TimeprogrammEditor.ItemScheduleRef.ParseScheduleRefString(zpobj.ListOfObjectPropertyReferences);
                                                        List<TimeprogrammEditor.ItemScheduleRef> listRef = new List<TimeprogrammEditor.ItemScheduleRef>();
                                                        IDictionaryEnumerator oEnumOPR = tabOPR.GetEnumerator();
                                                        while (oEnumOPR.MoveNext())
                                                        {
                                                            TimeprogrammEditor.ItemScheduleRef itemRef = oEnumOPR.Value as TimeprogrammEditor.ItemScheduleRef;
                                                            if (itemRef != null)
                                                                listRef.Add(itemRef);
                                                        }
                                                        uint iRefID = oZPRef.Id & 0xFFFFFF;
                                                        if (!tabOPR.ContainsKey(iRefID))
                                                        {
                                                            // A schedule holds at most 10 references; with 10
                                                            // already present the link is refused and reported.
                                                            // A successful link is reported too, because the
                                                            // switching times are not carried over.
                                                            if (tabOPR.Count < 10)
                                                            {
                                                                listRef.Add(new TimeprogrammEditor.ItemScheduleRef(iRefID));
                                                                string strOPR = TimeprogrammEditor.ItemScheduleRef.CreateScheduleRefString(listRef);
                                                                zpobj.ListOfObjectPropertyReferences = strOPR;

                                                                ItemErrorDoImportFB error = new ItemErrorDoImportFB();
                                                                error.FbRequest = item;
                                                                error.Data = new ItemErrorDoImportFB.ItemPortError('E', portPosition.Nr, "  Schaltzeiten des Zeitprogramms " + zpobj.Name + " werden nicht übernommen");
                                                                ListImportErrors.Add(error);
                                                            }
                                                            else
                                                            {
                                                                ItemErrorDoImportFB error = new ItemErrorDoImportFB();
                                                                error.FbRequest = item;
                                                                error.Data = new ItemErrorDoImportFB.ItemPortError('E', portPosition.Nr, "Zeitprogrammreferenz <" + oZPRef.Name + "> kann nicht mit dem Zeitprogramm <" + zpobj.Name + "> verknüpft werden weil die maximale Anzahl [10] erreicht ist");
                                                                ListImportErrors.Add(error);
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        ItemErrorDoImportFB error = new ItemErrorDoImportFB();
                                                        error.FbRequest = item;
                                                        error.Data = new ItemErrorDoImportFB.ItemPortError('E', portPosition.Nr, "Zeitprogrammreferenz <" + oZPRef.Name + "> ist nicht kompatibel zum Eingangstyp [ZPRef= " + bnRefAttr.GetBACnetTyp().ToString() + " / Port= " + portPosition.Typ.ToString() + "]");
                                                        ListImportErrors.Add(error);
                                                    }
                                                }
                                                else
                                                {
                                                    ItemErrorDoImportFB error = new ItemErrorDoImportFB();
                                                    error.FbRequest = item;
                                                    error.Data = new ItemErrorDoImportFB.ItemPortError('E', portPosition.Nr, "Zeitprogramm <" + zpobj.Name + "> kann nicht bearbeitet werden weil die zu verknüpfende Referenz auf einer anderen Station liegt [Station ZP= " + iStationNr.ToString() + " / Station Ref= " + iStationFB.ToString() + "]");
                                                    ListImportErrors.Add(error);
                                                }
                                            }
                                            else
                                            {
                                                ItemErrorDoImportFB error = new ItemErrorDoImportFB();
                                                error.FbRequest = item;
                                                error.Data = new ItemErrorDoImportFB.ItemPortError('E', portPosition.Nr, "Parameter <" + itemPort65Sig.NameGP + "> Datenpunktbeschreibung nicht verfügbar");
                                                ListImportErrors.Add(error);
                                            }
                                        }
                                        else
                                        {
                                            ItemErrorDoImportFB error = new ItemErrorDoImportFB();
                                            error.FbRequest = item;
                                            error.Data = new ItemErrorDoImportFB.ItemPortError('A', portPosition.Nr, " nicht unterstütztes Objekt [" + (itemPortEA != null ? itemPortEA.ToString() : "itemPort") + "]");
                                            ListImportErrors.Add(error);
                                        }
                                    }
                                    ++iQvLine;
                                } // position is input
                            }
                        } // foreach
                        catch (Exception ex)
                        { // global try
                            ItemErrorDoImportFB error = new ItemErrorDoImportFB();
                            error.FbRequest = item;
                            error.Text = ex.Message;
                            ListImportErrors.Add(error);
                        }
                    }
                    Cursor = Cursors.WaitCursor;

                    // all FB's have own numbers
                    E33_Utils.GrafPro.Globals.GrafProMessenger.RaiseSyncNotify(this, new E33_Utils.GrafPro.SaPlugInEventArgs(E33_Utils.GrafPro.EventHint.BauplanAddLine, (string)null));

                    Cursor = Cursors.WaitCursor;

                    // Final step: for each plan node of type ListPlan, the block priority list is
                    // reorganised and UpdateKennlinienReferenzen is called. Other node types only
                    // advance the progress bar.
                    List<CSaGProItemFbProzessModell> listPlans = oAnl.FbCfg.PM.GetListAllPlaene();
                    iCount = 0;
                    ResetProgressBar();
                    InitProgressBar(0, listPlans.Count);
                    WriteStatusMessage(LangUtils.Translate("DoImportFBs.PLAENE_REORGANISIEREN"));
                    foreach (CSaGProItemFbProzessModell item in listPlans)
                    {
                        SetProgressBar((int)iCount++);
                        if (item != null && item.TypeKnoten == TypeKnotenProzessModell.ListPlan) // is Bausteinplan
                        {
                            oAnl.FbCfg.FB.ReOrgPriorityList(item.ID);
                            oAnl.FbCfg.Kennlinie.UpdateKennlinienReferenzen();
                        }
                    }

                    // The scratch view and document are released once every pass has run.
                    if (oView != null) oView.Dispose();
                    if (oDoc != null) oDoc.Clear();
                }
                catch (Exception e)
                { // globalCatch
                    // Any error outside the per-request handlers ends the passes. It is converted
                    // to a GPException, written to the error log and shown, and the run still
                    // finishes below.
                    GPException exGP = E33_Utils.Exception.GPException.CastException(e);
                    SaEventLog.Do.WriteToErrLog(System.Reflection.MethodBase.GetCurrentMethod(), exGP);
                    SaErrorMessageBox.DisplayError(exGP);
                }

                // The project is stored under the label "Import FB's" whether or not the passes
                // completed.
                Daten.CurrentProjekt.store("Import FB's");

                ResetProgressBar();
                WriteStatusMessage("");
                // Set before Close, so FormImportGK_FormClosing lets this close through.
                m_bTerminate = true;
                Close();
            }
        }

        /// <summary>
        /// Keeps the import data; the work starts only when the form loads.
        /// </summary>
        public FormImportGK(GrafKonImportData data)
        {
            this.m_Data = data;
            InitializeComponent();
        }

        /// <summary>
        /// Sets the translated title and repaints it. It then starts DoAction through the
        /// delegate's BeginInvoke, so Load returns and the form can appear. DoAction then moves
        /// back to the UI thread with Invoke.
        /// </summary>
        private void FormImportGK_Load(object sender, EventArgs e)
        {
            this.Text = LangUtils.Translate("Import6500_CreatePMdata");
            this.Update();
            DoActionHandler da = new DoActionHandler(DoAction);
            da.BeginInvoke(null, null);
        }

        /// <summary>
        /// Cancels every close attempt, including the user's, until DoAction has set m_bTerminate,
        /// and tells the user that the creation cannot be aborted.
        /// </summary>
        private void FormImportGK_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (m_bTerminate == false)
            {
                e.Cancel = true;
                MessageBox.Show(LangUtils.Translate("Import6500_CannotAbortCreatePMdata"), LangUtils.Translate("GrafPro.FullTitle"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void FormImportGK_FormClosed(object sender, FormClosedEventArgs e)
        {
        }


        /// <summary>
        /// Turns the plan's full path into a comment prefix from segments 1 to 3, each followed by
        /// "|". Example: "R\\S1\\S2\\S3\\S4" gives "S1|S2|S3|". Paths with three or fewer segments
        /// give an empty prefix. Segment 0 and anything after segment 3 are left out.
        /// </summary>
        private string CreatePlanPath(Anlage oAnl, int iPlanId)
        {
            string[] list = oAnl.FbCfg.FullPathFromPlanID(iPlanId).Split('\\');
            string strPlanPath = "";
            if (list.Length > 3)
            {
                strPlanPath = list[1] + "|" + list[2] + "|" + list[3] + "|";
            }
            return strPlanPath;
        }

        /// <summary>
        /// Rewrites the data point's DefaultKommentar in the fallback language as plan prefix plus
        /// name, for example "S1|S2|S3|" + "TK01" gives "S1|S2|S3|TK01". This happens after
        /// RemoveIdLanguage has removed the $ANA_EIN and $BIN_EIN markers from the text.
        /// </summary>
        private void SetCommentFromName(Datentypen.CSaGPItemDatenpunkt dp, string strPlanPath)
        {
            string strUserText = RemoveIdLanguage(dp.Text);
            dp.Text = strUserText.SetInsideJsonStringEx("DefaultKommentar", strPlanPath + dp.Name, GrafProDpTextProperties.FallbackLanguage);
        }

        /// <summary>
        /// Same as the data point overload, applied to parameters.
        /// </summary>
        private void SetCommentFromName(Datentypen.CSaGPItemParameter dp, string strPlanPath)
        {
            string strUserText = RemoveIdLanguage(dp.Text);
            dp.Text = strUserText.SetInsideJsonStringEx("DefaultKommentar", strPlanPath + dp.Name, GrafProDpTextProperties.FallbackLanguage);
        }

        /// <summary>
        /// Removes every occurrence of the two markers and keeps the rest of the text as it is.
        /// </summary>
        private string RemoveIdLanguage(string strText)
        {
            if (strText.Contains("$ANA_EIN")) strText = strText.Replace("$ANA_EIN", "");
            if (strText.Contains("$BIN_EIN")) strText = strText.Replace("$BIN_EIN", "");
            return strText;
        }

        /// <summary>
        /// Releases the designer components, then the form itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the status label on top and the progress bar below it, in a fixed,
        /// non-resizable dialog centred on screen and kept on top. The Load and closing handlers
        /// are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormImportGK));
            this.statusProgressBar = new System.Windows.Forms.ProgressBar();
            this.lbImportInfoMsg = new System.Windows.Forms.Label();
            this.SuspendLayout();

            // statusProgressBar
            this.statusProgressBar.Location = new System.Drawing.Point(11, 49);
            this.statusProgressBar.Name = "statusProgressBar";
            this.statusProgressBar.Size = new System.Drawing.Size(441, 23);
            this.statusProgressBar.TabIndex = 1;

            // lbImportInfoMsg
            this.lbImportInfoMsg.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lbImportInfoMsg.Location = new System.Drawing.Point(11, 9);
            this.lbImportInfoMsg.Name = "lbImportInfoMsg";
            this.lbImportInfoMsg.Size = new System.Drawing.Size(442, 23);
            this.lbImportInfoMsg.TabIndex = 3;
            this.lbImportInfoMsg.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            // FormImportGK
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(463, 84);
            this.Controls.Add(this.lbImportInfoMsg);
            this.Controls.Add(this.statusProgressBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormImportGK";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "GrafKon-Projekt importieren";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.FormImportGK_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormImportGK_FormClosed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormImportGK_FormClosing);
            this.ResumeLayout(false);
        }


        /// <summary>
        /// ItemImportFbPosition
        /// </summary>
        private class ItemImportFbPosition
        {
            /// <summary>
            /// Project id of the block these positions belong to.
            /// </summary>
            public uint IdFB = 0;
            /// <summary>
            /// Block bounds after snapping. Passes 2 and 3 place objects relative to its X and, for
            /// outputs, its right edge.
            /// </summary>
            public RectangleF BoundFB;
            /// <summary>
            /// Maps a port key such as 'E03' or 'A01' to its PortInfo; pass 1 fills it once per
            /// key.
            /// </summary>
            public System.Collections.Hashtable TabBoundPorts = new System.Collections.Hashtable();

            /// <summary>
            /// Snapped rectangle, signal type and number of one block port. They are used to place
            /// objects at the port's height, to create matching data points and to check type
            /// compatibility.
            /// </summary>
            public class PortInfo
            {
                public RectangleF Rect;
                public XML_TypBacNet Typ = null;
                public uint Nr;

                /// <summary>
                /// Copies the rectangle into a new RectangleF and keeps the given type and port
                /// number.
                /// </summary>
                public PortInfo(RectangleF v1, XML_TypBacNet v2, uint v3)
                {
                    Rect = new RectangleF(v1.Location, v1.Size);
                    Typ = v2;
                    Nr = v3;
                }
            }
        }        
    }
}
