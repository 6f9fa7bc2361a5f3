/*
 * Exposes one function block of the current project, together with its associated BACnet object,
 * through the two BACnet GrafPro interfaces, so that BACnet editors can read and edit that object.
 * Each constructor resolves both items from one starting point: an ID, the BACnet object or the
 * function block. AssocToBACnetObjectProperties walks the block's input and output ports. For each
 * port that carries a BACnet link description, it resolves the connected data point, BACnet ID,
 * unit and tooltip info through ExtractPortProperties, BuildInfo and GetBACnetUnitFromDP. The edit
 * and create methods open a plugin dialog on a working copy. They write back only on
 * DialogResult.Yes, then store the project and raise a redraw event.
 */
#region Using directives
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.Exception;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.Datentypen;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.XmlFB;
using IXRIRIO.GrafPro.DbUtils;
using IXRIRIO.TimeprogrammEditor;
using SaInterface;
using SaPluginInterface;
#endregion

namespace IXRIRIO.GrafPro
{

    /// <summary>
    /// ContainerBACnetObjectAssocWithFB (TAXI_BACNET_1)
    /// </summary>
    public partial class ContainerBACnetObjectAssocWithFB : IBACnetGraf_BACnetObjectAssocWithFB,
                                                    IBACnetGrafPro
    {
        #region Protected members

        /// <summary>
        /// Backing field for IsApplyButtonEnabled; it starts false and only the private setter can
        /// change it.
        /// </summary>
        bool _bIsApplyButtonEnabled = false;

        /// <summary>
        /// Captured once from Daten.CurrentProjekt at construction; most members read the project
        /// through it, while EditBACnetObject reads Daten.CurrentProjekt again at call time.
        /// </summary>
        protected Anlage m_anl = null;
        protected CSaGPItemFunktionsbaustein m_oFB = null;                  // needed for gridfb view
        protected CSaGPItemBACnetObject m_oBACnetFB = null;                 // needed for standard BACnetObject view / not assigned with gridfb view

        #endregion Protected members

        public bool IsApplyButtonEnabled
        {
            get { return _bIsApplyButtonEnabled; }
            private set { _bIsApplyButtonEnabled = value; }
        }

        #region Constructors

        /// <summary>
        /// Constructor for withFB-Section
        /// </summary>
        public ContainerBACnetObjectAssocWithFB(uint uiIdFB)
        {
            // The same uiIdFB serves two lookups: it is the GrafPro ID for the BACnet object and,
            // cast to int, the key of the function block item.
            m_anl = Daten.CurrentProjekt;
            Func.CHECK(m_anl == null, 20600, "ContainerBACnetObjectAssocWithFB fails (Anlage referenced null)");

            m_oBACnetFB = m_anl.FbCfg.BACnet.GetBACnetObjFromGrafProID(uiIdFB);
            Func.CHECK(m_oBACnetFB == null, 20600, "ContainerBACnetObjectAssocWithFB fails (CSaGPItemBACnetObject referenced null)");

            m_oFB = m_anl.FbCfg.FB.GetItem((int)uiIdFB);
            Func.CHECK(m_oFB == null, 20600, "ContainerBACnetObjectAssocWithFB fails (CSaGPItemFunktionsbaustein referenced null)");
        }

        public ContainerBACnetObjectAssocWithFB( CSaGPItemBACnetObject oBACnetFB )
        {
            m_anl = Daten.CurrentProjekt;
            Func.CHECK(m_anl == null, 20600, "ContainerBACnetObjectAssocWithFB 2 fails (Anlage referenced null)");

            m_oBACnetFB = oBACnetFB;
            Func.CHECK(m_oBACnetFB == null, 20600, "ContainerBACnetObjectAssocWithFB 2 fails (CSaGPItemBACnetObject referenced null)");

            // Starting from the given BACnet object, the matching function block is found through
            // its IdGPro.
            m_oFB = m_anl.FbCfg.FB.GetItem((int)m_oBACnetFB.IdGPro);
            Func.CHECK(m_oFB == null, 20600, "ContainerBACnetObjectAssocWithFB 2 fails (CSaGPItemFunktionsbaustein referenced null)");
        }

        public ContainerBACnetObjectAssocWithFB(CSaGPItemFunktionsbaustein oFB)
        {
            m_anl = Daten.CurrentProjekt;
            Func.CHECK(m_anl == null, 20600, "ContainerBACnetObjectAssocWithFB 3 fails (Anlage referenced null)");

            m_oFB = oFB;
            Func.CHECK(m_oFB == null, 20600, "ContainerBACnetObjectAssocWithFB 3 fails (CSaGPItemFunktionsbaustein referenced null)");

            // Reverse direction: the BACnet object is found from the block's ID, so all three
            // constructors end with both members resolved from one shared ID.
            m_oBACnetFB = m_anl.FbCfg.BACnet.GetBACnetObjFromGrafProID((uint)oFB.ID);
            Func.CHECK(m_oBACnetFB == null, 20600, "ContainerBACnetObjectAssocWithFB 3 fails (CSaGPItemBACnetObject referenced null)");
        }

        #endregion Constructors

        #region IBACnetGraf_BACnetObjectAssocWithFB

        /// <summary>
        /// Doesn't support
        /// </summary>
        public void EnableApplyButton()
        {
            // The condition passed is the literal true, so this check fires on every call and no
            // state changes.
            Func.CHECK(true, 0xFFFE, "EnableApplyButton not supported");
        }

        /// <summary>
        /// Doesn't support
        /// </summary>
        public bool ApplyButtonUpdate()
        {
            // The check fires unconditionally; the false return is reached only if Func.CHECK
            // returns.
            Func.CHECK(true, 0xFFFE, "ApplyButtonUpdate not supported");
            return false;
        }

        /// <summary>
        /// All BACnet-Objects from DEVICE
        /// </summary>
        public List<IItemBACnetObject> ListBACnetObject()
        {
            // Returns whatever list the project's BACnet store hands back; this method filters
            // nothing by device or block.
            List<IItemBACnetObject> lst = m_anl.BACnet.GetListAllBACnetObjects();
            return lst;
        }

        /// <summary>
        /// Edit BACnetObject with DPID from BACnetObjAssocWithFB-List
        /// </summary>
        public bool EditBACnetObject(uint uiIdDP)
        {
            Anlage anl = Daten.CurrentProjekt;
            if (anl != null)
            {
                // Only IDs whose kenner group is "BAC" can be edited; any other ID returns false
                // without a message.
                string sKanner = IdMgr.GetKennerGroupFromID(uiIdDP);

                if (sKanner == "BAC")
                {
                    CSaGPItemBACnetObject oBACnetObj = anl.BACnet.GetBACnetObject(uiIdDP);
                    if (oBACnetObj != null)
                    {
                        // The dialog edits a working copy, so closing it with any result other
                        // than Yes leaves oBACnetObj unchanged.
                        SaBACnetGrafProContainer spgc = new SaBACnetGrafProContainer(oBACnetObj.CreateWorkingCopy());
                        IFfrmTypBacnet ffrmTypBacnet = SFU.GetInterfaceFromDLL("SaPluginInterface.IFfrmTypBacnet", DriveUtil.PluginPfad(), "GProFrmBacnetTypSil.dll") as IFfrmTypBacnet;
                        Form frm = ffrmTypBacnet.FrmModalDialogBacnetTyp(spgc);
                        if (frm != null)
                        {
                            frm.StartPosition = FormStartPosition.CenterScreen;            // DPI-Skalierung muss im Formular nachtraeglich angepasst werden
                            DialogResult dr = frm.ShowDialog();
                            // Only Yes commits; OK, No, Cancel and closing the window all fall
                            // through to return false.
                            if (dr == DialogResult.Yes)
                            {
                                CSaGPItemBACnetObject workingCopy = spgc.WorkingCopy as CSaGPItemBACnetObject;
                                oBACnetObj.UpdateWithWorkingCopy(workingCopy);

                                // Persist first, then notify, so listeners that redraw on
                                // REDRAW_BACNET_ONLY see the stored state.
                                Daten.CurrentProjekt.store("EditBACnetObject");
                                Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.REDRAW_BACNET_ONLY, null));                        // Event for GPViewHMI
                                return true;
                            }
                        }
                        else { MessageBoxSa.Show("Editierdialog für BACnet-Objekt nicht verfügbar !"); }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Create new BACnet-Object
        /// Edit BACnetObject with DPID from BACnetObjAssocWithFB-List
        /// </summary>
        public IItemBACnetObject CreateNewBACnetObject(InterfaceType typ, bool bShowEditDialog)
        {
            // When the store returns null, the method returns null and raises no event.
            CSaGPItemBACnetObject BACnetObj = m_anl.BACnet.CreateNewBACnetObj(typ);

            if (BACnetObj != null)
            {
                // The new object inherits device and last station from this block's BACnet object,
                // placing it beside the block's object.
                BACnetObj.IdDevice = m_oBACnetFB.IdDevice;
                BACnetObj.LastUsingInStation = m_oBACnetFB.LastUsingInStation;

                // With bShowEditDialog false, the object is returned as created and the redraw
                // event is still raised.
                if (bShowEditDialog)    // normal -> show dialog BACnet-object
                {
                    SaBACnetGrafProContainer spgc = new SaBACnetGrafProContainer(BACnetObj.CreateWorkingCopy());
                    IFfrmTypBacnet ffrmTypBacnet = SFU.GetInterfaceFromDLL("SaPluginInterface.IFfrmTypBacnet", DriveUtil.PluginPfad(), "GProFrmBacnetTypSil.dll") as IFfrmTypBacnet;
                    Form frm = ffrmTypBacnet.FrmModalDialogBacnetTyp(spgc);
                    if (frm != null)
                    {
                        frm.StartPosition = FormStartPosition.CenterScreen;            // DPI-Skalierung muss im Formular nachtraeglich angepasst werden
                        DialogResult dr = frm.ShowDialog();
                        // On any result other than Yes, the object is re-read from the store by
                        // its IdBACnet; that lookup may yield null, which suppresses the event and
                        // makes the method return null.
                        if (dr == DialogResult.Yes)
                        {
                            CSaGPItemBACnetObject workingCopy = spgc.WorkingCopy as CSaGPItemBACnetObject;
                            BACnetObj.UpdateWithWorkingCopy(workingCopy);

                            Daten.CurrentProjekt.store("EditBACnetObject");
                        }
                        else { BACnetObj = m_anl.BACnet[BACnetObj.IdBACnet]; }   // EditDialog cancel: -> Restore Stand form DB
                    }
                    else MessageBoxSa.ShowError("Editierdialog nicht verfügbar !");
                }

                // Also reached when no dialog form was available: the error box is shown, yet the
                // unedited object is still returned and announced.
                if (BACnetObj != null)
                    Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.REDRAW_BACNET_ONLY, null));        // Event for GPViewHMI

                return BACnetObj;
            }
            else { return null; }
        }

        /// <summary>
        /// Save BACnetObject
        /// </summary>
        public bool SaveBACnetObject(IItemBACnetObject obj)
        {
            // The argument is converted with "as", so an IItemBACnetObject of another class
            // reaches SetBACnetObject as null.
            return m_anl.BACnet.SetBACnetObject(obj as CSaGPItemBACnetObject, true);
        }

        /// <summary>
        /// Show helppage for BACnet-Objecttype
        /// </summary>
        public void ShowHelp(uint uiBACnetID)
        {
            // Turns the BACnet ID into a PDF file name and hands it to the string overload of
            // ShowHelp.
            ShowHelp(BACnetObjectHelpFile.GetFileNamePDF(uiBACnetID));
        }

        /// <summary>
        /// Create PDF from CSV-File
        /// </summary>
        public bool MakePDFfromCSVfile(string strCSVfilename, CSVTyp typ)
        {
            // Always passes the fixed category "BACNET" to the application form, along with the
            // file and CSV type.
            return ((IAppFormFunc)Globals.AppForm).MakePDFfromCSVfile("BACNET", strCSVfilename, typ);
        }

        /// <summary>
        /// Reports which parts of a schedule differ from fixed default strings; the effective
        /// period and default value are accepted but not examined.
        /// </summary>
        public string GetBACnetScheduleString(string strEffectivePeriod, string strWeeklySchedule, string strExceptionSchedule, string strScheduleDefault)
        {
            Boolean bWP = false;
            Boolean bA = false;
            string strReturn;

            try
            {
                // Any exception from parsing or translation is caught below and yields the
                // translated "none" text.
                TimePgmComparer scheduleInfo = new TimePgmComparer();

                // Compare WeeklySchedule with default
                bWP = !scheduleInfo.IsEqual_WeeklySchedule(strWeeklySchedule, "((),(),(),(),(),(),())||W");

                // Compare Exceptions with default
                bA = !scheduleInfo.IsEqual_ExceptionSchedule(strExceptionSchedule, "()||W");

                // create return-string
                string str = (bWP ? " " + LangUtils.Translate("DlgEditSchedule.State_WP") + " " : "");
                // Example: when only the weekly schedule differs, str is " <WP text> "; when both
                // differ, it is " <WP text>  <A text> ". Both forms are returned untrimmed.
                str += (bA ? " " + LangUtils.Translate("DlgEditSchedule.State_A") + " " : "");
                // Trim is used only for the emptiness test; a result of spaces alone falls back to
                // the "none" text.
                strReturn = str.Trim().Length > 0 ? str : LangUtils.Translate("DlgEditSchedule.State_Kein");
            }
            catch (Exception) { strReturn = LangUtils.Translate("DlgEditSchedule.State_Kein"); }

            return strReturn;
        }

        public string GetBACnetCalendarString(string strDateList)
        {
            // Example: a date list with 3 entries returns "3"; with 0 entries it returns the
            // translated "none" text instead of "0".
            uint uiCount = ScheduleInfo.CountItemDateList(strDateList);
            return (uiCount > 0) ? uiCount.ToString() : LangUtils.Translate("DlgEditSchedule.State_Keine");
        }

        public bool EditBACnetSchedule(uint uiScheduleID, ref string strEffectivePeriod, ref string strWeeklySchedule, ref string strExceptionSchedule, ref string strScheduleDefault, System.Collections.Hashtable tabCalendarName, System.Collections.Hashtable tabCalendarDateList, string strName, string strDescription)
        {
            string strReturn = "";
            // strReturn is a throwaway ref slot required by the shared schedule/calendar editor
            // call; the schedule strings come back through the caller's refs.
            return ((IAppFormFunc)Globals.AppForm).EditBACnetZpgmObject(uiScheduleID, strName, strDescription, ref strEffectivePeriod, ref strWeeklySchedule, ref strExceptionSchedule, ref strScheduleDefault, ref strReturn, tabCalendarName, tabCalendarDateList);
        }

        public bool EditBACnetCalendar(uint uiCalendarID, ref string strDateList, string strName, string strDescription)
        {
            string str1 = "";
            string str2 = "";
            string str3 = "";
            string str4 = "";
            // The four empty strings fill the schedule ref slots the shared editor expects; the
            // date list travels in the fifth ref slot, and calendars get no name or date tables.
            return ((IAppFormFunc)Globals.AppForm).EditBACnetZpgmObject(uiCalendarID, strName, strDescription, ref str1, ref str2, ref str3, ref str4, ref strDateList, null, null);
        }

        #endregion IBACnetGraf_BACnetObjectAssocWithFB


        #region IBACnetGrafPro Member (magic white squirrel)

        public bool OnlineBetrieb
        {
            get
            {
                return Globals.OnlineBetrieb;
            }
        }

        public Color ColCfgErr
        {
            get
            {
                return Registry.Daten.ColCfgErr;
            }
        }

        /// <summary>
        /// Get BACnetInterfaceType for CSaGPItemBACnetObject
        /// </summary>
        public InterfaceType Typ
        {
            // Recomputed on each read from both the BACnet ID and the GrafPro ID of the held
            // object; nothing is cached.
            get { return CSaGProBACnet.BACnetInterfaceTyp(m_oBACnetFB.IdBACnet, m_oBACnetFB.IdGPro); }
        }


        public uint IdBACnet
        {
            get { return m_oBACnetFB.IdBACnet; }
        }


        public uint IdDevice
        {
            get { return m_oBACnetFB.IdDevice; }
        }


        public string ObjectName
        {
            get { return m_oBACnetFB.ObjectName; }
            // Writes straight into the held BACnet object; nothing is stored to the project here.
            set { m_oBACnetFB.ObjectName = value; }
        }


        public string ObjectDescription
        {
            get { return m_oBACnetFB.ObjectDescription; }
            set { m_oBACnetFB.ObjectDescription = value; }
        }


        public bool Commandable
        {
            get { return m_oBACnetFB.IsCommandable; }
        }


        public bool GetBACnetObjectInitProperties(out string strValue, string strNameProperty)
        {
            return m_oBACnetFB.GetBACnetObjectInitProperties(out strValue, strNameProperty);
        }


        public bool GetObjectProperties(out string strVal, string strName)
        {
            return m_oBACnetFB.GetObjectProperties(out strVal, strName);
        }


        public string GetObjectProperties(string strName)
        {
            string str;
            // The boolean result is discarded, so the caller gets whatever the out parameter was
            // set to, even when the lookup failed.
            GetObjectProperties(out str, strName);
            return str;
        }

        public void SetObjectProperties(string strName, string strValue)
        {
            m_oBACnetFB.SetObjectProperties(strName, strValue);
        }


        public void RemoveObjectProperties(string strName)
        {
            m_oBACnetFB.RemoveObjectProperties(strName);
        }


        public uint TypFromOffset
        {
            get
            {
                IdMgr mgr = Globals.IdMgr as IdMgr;
                // Parses the block's BACnetObjectTyp description and reads its "TYP" property as
                // an IDKenner name.
                AutoBuildDescriptionDP desc = new AutoBuildDescriptionDP(m_oFB.BACnetObjectTyp.Trim());
                IDKenner kenner = mgr.KennerFromString(desc.GetPropDP("TYP"));
                // The kenner's numeric value minus 186; for example a kenner with value 190 gives
                // 4.
                return ((uint)kenner) - 186u;
            }
        }

        public string NameFB
        {
            get { return m_oFB.Text; }
        }

        public string InfoBACnetObject
        {
            // Always the empty string.
            get { return ""; }
        }

        public List<ItemBACnetObjectAssocWithFB> AssocToBACnetObjectProperties()
        {
            List<ItemBACnetObjectAssocWithFB> listIsAssoc = new List<ItemBACnetObjectAssocWithFB>();
            // Maps port names such as "I2" to connected data-point IDs stored as boxed Int32.
            Hashtable tabInputs2FB = m_anl.FbCfg.FB.GetAllVerbindungenFromFB(m_oFB.ID);

            // Get idBACAUTODP                                           // Liste
            Ixririo_BACnetXmlAtt BACnetXmlAtt = new Ixririo_BACnetXmlAtt(m_oFB.Eigenschaften);
            // Fallback IDs from the block's own properties, keyed "E00x" / "A00x" for use when a
            // port has no connection.
            Dictionary<string,KeyValuePair<string,UInt32>> tabBACAUTODP = ConvertListBACAUTODPtoTab(BACnetXmlAtt.EnumBACnetProp());


            // Get all Inputs from FB
            IPortProperties[] listInp = m_oFB.CreateInputList(XmlBausteinPortFilter.ALL);                             // CreateInputList
            // Inputs are processed before outputs, each in the order returned by the port lists,
            // and the result list keeps that order.
            foreach (IPortProperties pInp in listInp)
            {
                BuildAssocWithFB(listIsAssoc, "I", pInp, tabInputs2FB, tabBACAUTODP);
            }

            // Get all Outputs from FB
            IPortProperties[] listOut = m_oFB.CreateOutputList(XmlBausteinPortFilter.ALL);
            foreach (IPortProperties pOut in listOut)
            {
                BuildAssocWithFB(listIsAssoc, "O", pOut, tabInputs2FB, tabBACAUTODP);
            }

            return listIsAssoc;
        }

        /// <summary>
        /// Converts a port name (Ix / Ox) into the key of the BACAUTO table (E00x / A00x)
        /// </summary>
        public static string ConvertToAccessKeyTabBACAUTODP(string strAccessKey)
        {
            // Example: "I3" gives "E003", "O12" gives "A012"; any other first letter leaves the
            // key empty.
            string strDirection = strAccessKey.Substring(0, 1);
            uint uiNr = GpConvert.ToUInt(strAccessKey.Substring(1));
            string strKey = "";

            if (strDirection == "I")
                strKey = "E" + uiNr.ToString("D3");
            else if (strDirection == "O")
                strKey = "A" + uiNr.ToString("D3");

            return strKey;
        }

        /// <summary>
        /// Builds the BACAUTO table from the "BACAUTO_ID_.." and "GPAUTO_ID_.." properties
        /// </summary>
        public static Dictionary<string, KeyValuePair<string, uint>> ConvertListBACAUTODPtoTab(List<SaPropertyItem> listSPI)
        {
            Dictionary<string, KeyValuePair<string, uint>> tab = new Dictionary<string, KeyValuePair<string, uint>>();

            foreach (SaPropertyItem item in listSPI)
            {
                if (item.Bezeichnung.StartsWith("BACAUTO_ID_"))
                {
                    string strKey = item.Bezeichnung.Substring(item.Bezeichnung.LastIndexOf('_') + 1);
                    // Replace changes every matching letter in the suffix, not just the first one.
                    if (strKey.StartsWith("I"))
                        strKey = strKey.Replace('I', 'E');
                    else
                        strKey = strKey.Replace('O', 'A');

                    // Dictionary.Add throws ArgumentException when a BACAUTO and a GPAUTO entry,
                    // or two entries of one kind, produce the same key.
                    tab.Add(strKey, new KeyValuePair<string, uint>("BACAUTO_ID", GpConvert.ToUInt(item.Wert)));
                }
                else if (item.Bezeichnung.StartsWith("GPAUTO_ID_"))
                {
                    string strKey = item.Bezeichnung.Substring(item.Bezeichnung.LastIndexOf('_') + 1);
                    if (strKey.StartsWith("I"))
                        strKey = strKey.Replace('I', 'E');
                    else
                        strKey = strKey.Replace('O', 'A');

                    tab.Add(strKey, new KeyValuePair<string, uint>("GPAUTO_ID", GpConvert.ToUInt(item.Wert)));
                }
            }

            return tab;
        }

        /// <summary>
        /// Per-port lookup result; a zero ID means nothing was found for that slot.
        /// </summary>
        public class ItemPortProperties
        {
            public UInt32 uiIdDP = 0;            // According to "BACAUTO_ID_.." or "GPAUTO_ID_.." defined in IOBasis
            public UInt32 uiIdBACnet = 0;        // According to uiIdDP -> from Grafpro.xml's internal
            public UInt32 uiIdBACEIN = 0;        // According for Uneven ZPGM/ZKAL
            public UInt32 uiIdBACnetBACEIN = 0;  // According to uiIdBACEIN -> from Grafpro.xml's internal
            public UInt32 uiIdDIM = 0;           // According to "BACAUTO_ID_.." or "GPAUTO_ID_.." defined in IOBasis -> Dimension
            /// <summary>
            /// Stays NO_UNITS unless an analog data point with a known dimension is found.
            /// </summary>
            public Int32 iBACnetUnit = (int)BACnet_Engineering_Units.NO_UNITS; 
        }

        protected ItemPortProperties ExtractPortProperties(string strIdent, IPortProperties port, Hashtable tabFBVerb, Dictionary<string, KeyValuePair<string, uint>> tabBACAUTODP)
        {
            ItemPortProperties itemPropPort = new ItemPortProperties();

            // --------------------------------------------
            // Get DPs for data-access from FBD
            // --------------------------------------------
            string ident = strIdent + port.Nr.ToString();       // name INx or OUTx

            // Get data-access to DP
            if (tabFBVerb.ContainsKey(ident))
            {
                // The Hashtable value is unboxed as Int32 before the uint cast, so values of any
                // other type throw InvalidCastException.
                itemPropPort.uiIdDP = (uint)((Int32)tabFBVerb[ident]);
            }
            else itemPropPort.uiIdDP = 0;

            // Get data-access to DP from idBACAUTODP defined in ForteContainer
            if (itemPropPort.uiIdDP == 0)
            {
                // Used when the port has no connection or its connection ID is 0, for example "I2"
                // looked up as "E002".
                string strAKey = ContainerBACnetObjectAssocWithFB.ConvertToAccessKeyTabBACAUTODP(ident);
                if (tabBACAUTODP.ContainsKey(strAKey))
                {
                    uint uiIOID = tabBACAUTODP[strAKey].Value;
                    string kennler = m_anl.IdMgr.KennerGroupFromID(uiIOID);
                    // A "BAC" ID already names a BACnet object, so it goes into uiIdBACnet and
                    // uiIdDP stays 0.
                    if (kennler == "BAC")   // UnevenZPGM/ZKAL
                    {
                        itemPropPort.uiIdDP = 0;
                        itemPropPort.uiIdBACnet = uiIOID;
                    }
                    else itemPropPort.uiIdDP = uiIOID;
                }
            }

            // Get BACnetID
            if (itemPropPort.uiIdDP != 0)
            {
                // Maps the data point to its BACnet object; when none exists, uiIdBACnet keeps any
                // value set above.
                CSaGPItemBACnetObject bacnetObj = m_anl.BACnet.GetBACnetObjFromGrafProID(itemPropPort.uiIdDP);
                if (bacnetObj != null)
                    itemPropPort.uiIdBACnet = bacnetObj.IdBACnet;
            }




            // --------------------------------------------
            // Get DPs from behind FB from (Uneven ZPGM/ZKAL)
            // --------------------------------------------
            // Get BACEIN-DP for Uneven ZPGM/ZKAL
            if (port.BACEIN_SRC.Trim().Length > 0)
            {
                // Applies only when the port names a BACEIN source. That source is resolved like
                // the port itself: first through a connection, then through the BACAUTO table.
                uint uiIdBACEIN = 0;
                if (tabFBVerb.ContainsKey(port.BACEIN_SRC))
                    uiIdBACEIN = (uint)((Int32)tabFBVerb[port.BACEIN_SRC]);

                // Get data-access to DP from idBACAUTODP defined in FotreContainer
                if (uiIdBACEIN == 0)
                {
                    string strAKey = ContainerBACnetObjectAssocWithFB.ConvertToAccessKeyTabBACAUTODP(port.BACEIN_SRC);   // Must be IN-DP with connection to port
                    if (tabBACAUTODP.ContainsKey(strAKey))
                        uiIdBACEIN = tabBACAUTODP[strAKey].Value;
                }

                // Get internal ID
                string kennler = m_anl.IdMgr.KennerGroupFromID(uiIdBACEIN);
                // Same split as for the port: a "BAC" ID is stored as the BACnet ID, any other ID
                // as the data point.
                if (kennler == "BAC")   // UnevenZPGM/ZKAL
                {
                    itemPropPort.uiIdBACEIN = 0;
                    itemPropPort.uiIdBACnetBACEIN = uiIdBACEIN;
                }
                else itemPropPort.uiIdBACEIN = uiIdBACEIN;
            }




            // --------------------------------------------
            // Get DPs from behind FB with BACDIM_SRC (Dimension for passig to BACnet)
            // --------------------------------------------

            // Get BACDIM-DP for passig to BACnet
            if (port.BACDIM_SRC.Trim().Length > 0)
            {
                // Get via FB-Connections
                if (tabFBVerb.ContainsKey(port.BACDIM_SRC))
                {
                    // Dimension source: a connection ID wins, and the BACAUTO table is consulted
                    // only if that leaves 0.
                    itemPropPort.uiIdDIM = (uint)((Int32)tabFBVerb[port.BACDIM_SRC]);
                }

                // Get data-access to DP from idBACAUTODP defined in FotreContainer
                if (itemPropPort.uiIdDIM == 0)
                {
                    string strAKey = ContainerBACnetObjectAssocWithFB.ConvertToAccessKeyTabBACAUTODP(port.BACDIM_SRC); // -> Must be IN-DP with connection to port
                    if (tabBACAUTODP.ContainsKey(strAKey))
                        itemPropPort.uiIdDIM = tabBACAUTODP[strAKey].Value;
                }
            }

            return itemPropPort;
        }

        protected void BuildAssocWithFB(List<ItemBACnetObjectAssocWithFB> listItemAssoc, string strIdent, IPortProperties pIO, Hashtable tabFBVerb, Dictionary<string, KeyValuePair<string, uint>> tabBACAUTODP)
        {
            // Ports without a link description produce no list entry at all.
            if (pIO.BACnetLnkDesc.Trim().Length > 0)
            {
                ItemPortProperties itemPropPort = ExtractPortProperties(strIdent, pIO, tabFBVerb, tabBACAUTODP);

                // Process EAU-Linkdescription (BACEIN)
                Int32 iProp = -1;
                Int32 iOccIdx = -1;
                Int32 iAlID = -1;
                Boolean bIsBACEIN = false;

                // Link-description in Port for BACnet 
                // (Nullwerte sind mit Def.-Dlg. zu ETZ111 als solche geben !
                string[] parts = pIO.BACnetLnkDesc.Split(new char[] { ',' });
                // Example: "85, NULL, 3, BACEIN" gives iProp 85, iOccIdx -1, iAlID 3 and bIsBACEIN
                // true. With fewer than three parts, all three stay -1 and the flag stays false.
                if (parts.Length >= 3)
                {
                    string part1 = parts[0].Trim().ToUpper();
                    if (part1 != "NULL") iProp = GpConvert.ToInt(part1);

                    string part2 = parts[1].Trim().ToUpper();
                    if (part2 != "NULL") iOccIdx = GpConvert.ToInt(part2);

                    string part3 = parts[2].Trim().ToUpper();
                    if (part3 != "NULL") iAlID = GpConvert.ToInt(part3);

                    if (parts.Length >= 4)
                    {
                        string part4 = parts[3].Trim().ToUpper();
                        // The text is upper-cased first, so any casing of a leading "bacein" sets
                        // the flag.
                        bIsBACEIN = part4.StartsWith("BACEIN");
                    }
                }


                // Get info line from connected DP for tooltip
                IBACnet_Object bacnetObj = null;
                // When a dimension data point exists, it supplies the unit in place of the port's
                // own data point.
                UInt32 uiIdDP = (itemPropPort.uiIdDIM > 0) ? itemPropPort.uiIdDIM : itemPropPort.uiIdDP;        // S/M BVs -> Value from "SetCOVTarget" converted by Dimension
                if (uiIdDP != 0)
                {
                    bacnetObj = m_anl.FbCfg.DP(uiIdDP) as IBACnet_Object;
                    if (bacnetObj != null)
                        itemPropPort.iBACnetUnit = GetBACnetUnitFromDP(bacnetObj);
                }

                // Get info 
                ItemBACnetObjectAssocWithFB.Info oDP = null;
                UInt32 currentUiIdForInfo = (bIsBACEIN) ? itemPropPort.uiIdBACEIN : itemPropPort.uiIdDP;
                if (currentUiIdForInfo != 0)
                {
                    // The object fetched for the unit is reused only if its identifier equals the
                    // ID the info needs; otherwise it is fetched again.
                    if (bacnetObj == null || (bacnetObj != null && bacnetObj.Object_Identifier != currentUiIdForInfo))
                        bacnetObj = m_anl.FbCfg.DP(currentUiIdForInfo) as IBACnet_Object;

                    if (bacnetObj != null)
                        oDP = BuildInfo(bacnetObj);
                }

                // Build ItemBACnetObjectAssocWithFB
                ItemBACnetObjectAssocWithFB item = new ItemBACnetObjectAssocWithFB(strIdent + pIO.Nr.ToString(),
                                                                                   (bIsBACEIN) ? itemPropPort.uiIdBACEIN : itemPropPort.uiIdDP,
                                                                                   (bIsBACEIN) ? itemPropPort.uiIdBACnetBACEIN : itemPropPort.uiIdBACnet,
                                                                                   itemPropPort.iBACnetUnit, iProp, iOccIdx, iAlID, bIsBACEIN);
                // The item above takes the BACEIN IDs when the flag is set, otherwise the port's
                // IDs. oDP is null when no data point was found or its type is not analog, binary
                // or multistate.
                item.SetInfo(oDP);

                listItemAssoc.Add(item);
            }
        }


        /// <summary>
        /// Builds the tooltip info by BACnet type: analog gives name, unit text and unit ID; binary
        /// gives the two state texts; multistate gives the translated text list.
        /// </summary>
        protected ItemBACnetObjectAssocWithFB.Info BuildInfo(IBACnet_Object oDP)
        {
            SaDimensionListe list = Globals.DimensionList as SaDimensionListe;

            ItemBACnetObjectAssocWithFB.Info ret = null;

            Ixririo_BACnetXmlAtt xmlAtt = new Ixririo_BACnetXmlAtt(oDP.Properties);
            // The type is read from the data point's XML properties rather than from the object
            // interface.
            switch (xmlAtt.GetBACnetTyp())
            {
                case BACnet_Object_Type.ANALOG_VALUE:
                case BACnet_Object_Type.IXRIRIO_ANALOG_T:
                    int iUnit = GetBACnetUnitFromDP(oDP);
                    ret = new ItemBACnetObjectAssocWithFB.AnalogInfo(oDP.Object_Name,
                                                                     LangUtils.TranslateCond(xmlAtt.Units),
                                                                     iUnit);
                    break;
                case BACnet_Object_Type.BINARY_VALUE:
                case BACnet_Object_Type.IXRIRIO_BINARY_T:
                    List<string> coll01 = new List<string>();
                    coll01.Add(LangUtils.TranslateCond(xmlAtt.txt0));
                    coll01.Add(LangUtils.TranslateCond(xmlAtt.txt1));
                    ret = new ItemBACnetObjectAssocWithFB.BinaryAndMultistateInfo(oDP.Object_Name,
                                                                                  coll01);
                    break;

                case BACnet_Object_Type.MULTISTATE_VALUE:
                // One translated entry per multistate text, in list order from index 0.
                case BACnet_Object_Type.MULTISTATE_LIST:
                    List<string> coll = new List<string>();
                    BACnetAttList listBACnetAttMSText = xmlAtt.GetBACnetPropMultiStateTxtList();
                    for (int iI = 0; iI < listBACnetAttMSText.Size; ++iI)
                        coll.Add(LangUtils.Translate(listBACnetAttMSText[(uint)iI], 2));

                    ret = new ItemBACnetObjectAssocWithFB.BinaryAndMultistateInfo(oDP.Object_Name,
                                                                                  coll);
                    break;

                // Other types return null, so the associated item carries no info.
                default:
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Returns a BACnet engineering unit ID for analog data points and NO_UNITS for every other
        /// case.
        /// </summary>
        protected int GetBACnetUnitFromDP(IBACnet_Object oDP)
        {
            SaDimensionListe list = Globals.DimensionList as SaDimensionListe;

            Ixririo_BACnetXmlAtt atts = new Ixririo_BACnetXmlAtt(oDP.Properties);      // Known method for extracting BACnetXmlAtt-Data
            switch (atts.GetBACnetTyp())
            {
                case BACnet_Object_Type.ANALOG_VALUE:
                case BACnet_Object_Type.IXRIRIO_ANALOG_T:
                    // The translated unit text is the lookup key into the global dimension list; a
                    // missing dimension falls through to NO_UNITS.
                    SaDimension dim = list.Find(LangUtils.TranslateCond(atts.Units));
                    if (dim != null)
                        return dim.BACnetID;
                    break;
                default:
                    break;
            }

            return (int)BACnet_Engineering_Units.NO_UNITS;
        }

        #endregion IBACnetGrafPro

    }
}
