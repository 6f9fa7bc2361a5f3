/*
 * Holds the GrafPro program settings in memory and moves them between three sources: the
 * WorkingData and PathData sections of GrafProIni.xml, a QuickRegistry store, and the field
 * initializers as defaults. Load reads the XML file first and clamps its numbers through the
 * GetXmlProp helpers. It then overlays the registry values, deserializes two SOAP-encoded property
 * sets and derives the drive root that prefixes the directory properties. Save writes the
 * registry-backed values and both property sets back; the limits and timeouts from the XML file
 * are not written. m_oGProPropALL refers to the same two property objects as m_oGProProp and
 * m_oGProPropVisu, so each replacement of either object must also be stored there.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Xml;
using System.Runtime.Serialization.Formatters.Soap;
using System.Collections;

using SaPluginInterface;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.EventLog;
using IXRIRIO.E33_Utils.GrafPro;

using IXRIRIO.E33_Utils.Exception;
using IXRIRIO.GrafPro.Properties;
using IXRIRIO.GrafPro.XmlFB;

namespace IXRIRIO.GrafPro
{
    public class RegDaten : IRegDaten
    {
        /// <summary>
        /// Relative default paths. They are used when GrafProIni.xml gives no GrafPro path entry,
        /// and ApplicationDirectory and its siblings put ApplicationLW in front of them, so they
        /// must not begin with a separator.
        /// </summary>
        protected const string m_strDefaultAppPath = @"IXRIRIO\TROVIS\App";
        protected const string m_strDefaultAppUserPath = @"IXRIRIO\TROVIS\GrafPro_Bib";
        protected const string m_strDefaultAppLibPath = @"IXRIRIO\TROVIS\$AppLib";
        protected const string m_strDefaultAppUserProzessviewBibPath = @"IXRIRIO\TROVIS\GrafPro_Prozessview_Bib";

        /// <summary>
        /// Packs the bits of ba into bytes with the lowest bit first, so bit i lands in byte i / 8
        /// at weight 2^(i % 8). This is the same order the BitArray(byte[]) constructor in Load
        /// reads back. For example, with bits 0 and 3 set, the first byte is 1 + 8 = 0x09.
        /// </summary>
        private byte[] BitArrayToByteArray(BitArray ba)
        {
            int Start = 0;
            int BitsPerToken = 8;
            // Rounds the byte count up, so 64 bits give 8 bytes and 10 bits give 2.
            int DataLen = ba.Count / BitsPerToken;
            if ((ba.Count % BitsPerToken) > 0) DataLen++;
            byte[] TokenArray = new byte[DataLen];
            byte TokenValue = 0x00;
            byte ValueToAdd = 0x01;
            int TokenPos = 0;
            // Start is 0, so i - Start is just i, and the loop runs once per bit.
            for (int i = Start; i - Start < ba.Count; )
            {
                if (ba[i]) TokenValue = (byte)(TokenValue + ValueToAdd);
                i++;
                // After every eighth bit, the finished byte is stored and the accumulator and the
                // bit weight start over at 1.
                if ((i % BitsPerToken) == 0)
                {
                    TokenArray[TokenPos] = TokenValue;
                    TokenPos++;
                    TokenValue = 0x00;
                    ValueToAdd = 1;
                }
                else ValueToAdd = (byte)(ValueToAdd * 2);
            }
            return TokenArray;
        }

        /// <summary>
        /// Loads strXmlFile and returns the properties under the first node named strSectionName.
        /// If the section is absent, it returns an empty list, and if loading or parsing throws, it
        /// returns null. Load tells these apart: with null, every GetXmlProp helper falls back to
        /// its default.
        /// </summary>
        private SaPropertyList ReadProjektXmlFile(string strXmlFile, string strSectionName)
        {
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            // With no resolver, the document loads without fetching external resources that it
            // references.
            xmlDoc.XmlResolver = null;
            SaPropertyList list;

            try
            {
                list = new SaPropertyList();

                // XML-Datei laden
                xmlDoc.Load(strXmlFile);
                System.Xml.XmlNode xmlNodeRoot = xmlDoc;
                System.Xml.XmlNode xmlNode = XmlUtil.FindNodeByName(xmlNodeRoot, strSectionName);

                if (xmlNode != null)
                {
                    list.Init(xmlNode);
                }
                // The list is returned even when the section was not found, so the caller gets an
                // empty but usable list.
                return list;
            }
            catch(System.Exception)
                {}
            // Reached only through the catch. The exception is dropped, and null tells the caller
            // that the file could not be used.
            return null;
        }

        /// <summary>
        /// Clamps iVal into iMinValue..iMaxValue. With the range 500..120000, an entry of 200
        /// becomes 500, and 200000 becomes 120000.
        /// </summary>
        private int CheckValueToLimits(int iVal, int iMinValue, int iMaxValue)
        {
            if (iVal < iMinValue) return iMinValue;
            else if (iVal > iMaxValue) return iMaxValue;
            else return iVal;
        }

        /// <summary>
        /// Unsigned twin of CheckValueToLimits for GetXmlPropUint, with the same clamping rule.
        /// </summary>
        private uint CheckUIValueToLimits(uint uiVal, uint uiMinValue, uint uiMaxValue)
        {
            if (uiVal < uiMinValue) return uiMinValue;
            else if (uiVal > uiMaxValue) return uiMaxValue;
            else return uiVal;
        }

        /// <summary>
        /// Aggregate that Save serializes from. Its PropEx and PropVisu must point at the same
        /// objects as m_oGProProp and m_oGProPropVisu.
        /// </summary>
        SaGProPropertiesALL m_oGProPropALL = new SaGProPropertiesALL();

        /// <summary>
        /// Field initializers run in text order before this body, so m_oGProProp and
        /// m_oGProPropVisu already exist here, although they are declared below.
        /// </summary>
        public RegDaten()
        {
            // Links the aggregate to the two default property objects. Load and the GProProp
            // setter redo this link whenever they replace an object.
            m_oGProPropALL.PropEx = m_oGProProp;
            m_oGProPropALL.PropVisu = m_oGProPropVisu;
        }

        /// <summary>
        /// The replaceable property sets. Load sets them from the registry values PropertiesEx and
        /// PropertiesVisu unless an installation run is flagged.
        /// </summary>
        SaGProPropertiesEx m_oGProProp = new SaGProPropertiesEx();
        SaGProPropertiesVisu m_oGProPropVisu = new SaGProPropertiesVisu();
        /// <summary>
        /// Drive or share root that prefixes the directory properties. It stays empty until the
        /// registry or the end of Load sets it.
        /// </summary>
        string m_strAppLW = "";
        string m_strLanguage = "deu";
        /// <summary>
        /// The registry branch of Load uses 200, not these 100, when the value is missing. The
        /// initializer survives only when no usable registry is passed.
        /// </summary>
        int m_iLinkLabelVisibleDist = 100;
        int m_iLinkAutomaticDist = 100;
        /// <summary>
        /// Same pattern: Load sets true when the registry value is missing, so false remains only
        /// when the registry is not read.
        /// </summary>
        bool m_bShowSharedView = false;
        string m_strLastSelectedSharedForm = "";
        int m_iRaster = 0;
        int m_iDpInfo = 0;
        float m_strLabelFontSize = 7;
        string m_transportPath = "";
        /// <summary>
        /// WorkingData section of GrafProIni.xml. It is null when the file is missing or
        /// unreadable, which makes the GetXmlProp helpers return their defaults.
        /// </summary>
        SaPropertyList m_listPropXml = null;
        /// <summary>
        /// PathData section of the same file. PathDef wraps it on each access.
        /// </summary>
        SaPropertyList m_listPropXml_Path = null;
        bool m_bDevelopFlag = false;
        int m_iFBExpertFlag = 0;
        int m_iObjLibExpertFlag = 0;
        bool m_bCreateSymTabBin = true;
        bool m_bSendSymTabToModulFlag = true;
        /// <summary>
        /// Packs two bytes: VisualCfgTyp reads the low byte and VisualCfgSubTyp the second byte.
        /// </summary>
        int m_iVisualCfgTyp = 1;
        string m_strVisualCfgSvgFilesExtCompressed = "";
        bool m_bVisualCfgJScriptFilesCompressed = false;
        bool m_bVisualCfgJsonFilesCompressed = false;
        bool m_bUseNativePDFviewer = false;
        bool m_bUserRoleScheduleChangeable = false;
        /// <summary>
        /// These trace masks start at 1 and are changed only through their setters; Load and Save
        /// do not touch them.
        /// </summary>
        uint m_uiTraceAktualisierung = 1;
        uint m_uiTraceSymTab = 1;
        bool m_bImport65xxFlag = false;
        string m_strImport65xxAnlagenpfad = "";
        bool m_bVisualDllAvailable = true;

        /// <summary>
        /// Start from the constants and are replaced by the GrafPro entries of the XML file when
        /// present. They are read untrimmed, so surrounding spaces in the file are kept.
        /// </summary>
        string m_strApplicationPath = m_strDefaultAppPath;
        string m_strApplicationUserPath = m_strDefaultAppUserPath;
        string m_strApplicationLibPath = m_strDefaultAppLibPath;
        string m_strUsedApplicationLibPath = "";   // Pfad der wirklich verwendeten Applikationsbibliothek nach dem Laden der Anlage.
        string m_strApplicationUserProzessviewBibPath = m_strDefaultAppUserProzessviewBibPath;

        Color m_colOnline = Color.Purple;
        Color m_colPlanBackground = Color.White;
        Color m_colPrintBackground = Color.White;
        Color m_colTextLabel = Color.Navy;
        Color m_colPrintTextLabel = Color.Navy;

        /// <summary>
        /// Each of these timeouts except UpLoadSymTab is clamped by Load to 500..120000 ms when the
        /// XML entry exists. UpLoadSymTab_Timeout allows up to 240000 and RequestDPCycle up to
        /// 30000.
        /// </summary>
        int m_iCmdM_SendCmdTimeout = 5000;      // Time in milliseconds.
        int m_iDpM_SendCmdTimeout = 5000; 	 // Time in milliseconds.
        int m_iDpM_WriteCmdTimeout  = 5000; 	// Time in milliseconds.
        int m_iPara_WriteCmdTimeout = 5000; 	 // Time in milliseconds.
        int m_iZp_ReadCmdTimeout = 5000;   	// Time in milliseconds.
        int m_iSymTab_Timeout = 5000; 	    // Time in milliseconds.
        int m_iDynSymTab_Timeout = 5000; 	    // Time in milliseconds.
        int m_iSarTab_Timeout = 5000; 	    // Time in milliseconds.
        int m_iSyncSymTab_Timeout = 5000; 	 // Time in milliseconds.
        int m_iUpLoadSymTab_Timeout = 30000;  // Time in milliseconds.
        int m_iConM_RequestDPCycle = 2000; 	 // Time in milliseconds.

        /// <summary>
        /// Load clamps both socket timeouts to 500..120000 ms.
        /// </summary>
        int m_iTcpSocketSendTimeout = 8000; 	//  Socket sendtimeout in milliseconds.
        int m_iTcpSocketReceiveTimeout = 8000; 	//  Socket receivetimeout in milliseconds.

        /// <summary>
        /// Load clamps both buffer sizes to 1..64 KB.
        /// </summary>
        int m_iTcpSocketReceiveBuffSizeInKB = 10;      // Socket receive buffer in kilobytes.
        int m_iTcpSocketSendBuffSizeInKB = 10;         // Socket send buffer in kilobytes.
        /// <summary>
        /// Load clamps the XML value to 1..65535, the valid TCP port range.
        /// </summary>
        int m_iTcpSocketPort = 50200;                  // TCP port of the controllers' command channel.

        int m_iFTPtransmissionTimeout = 8000; // max. time in msec to send or receive a request data from other device or wait

        /// <summary>
        /// Load clamps this to 1..64 and the name length below to 1..128.
        /// </summary>
        int m_iMaxCpuInProject = 32;           // Max. number of CPUs allowed in one project.
        int m_iMaxCharNameDatenpunkt = 40;     // Max. number of characters a Name of a datapoint.
        string m_strInvalidCharInNameDatenpunkt = " "; // Chars that are not allowed within the Name of a datapoint. In IRegDaten it must be a string.
        
        /// <summary>
        /// 64 filter bits, all set by default. Save stores them through BitArrayToByteArray and
        /// Load rebuilds them from the stored bytes, so the bit count after Load is eight times the
        /// stored byte count.
        /// </summary>
        BitArray m_oBACnetTabPageObjectFilterExt = new BitArray(64, true);
        /// <summary>
        /// Load replaces this with UInt32.MaxValue, not 0xfff, when the registry lacks the value.
        /// </summary>
        uint m_uiBACnetTabPageObjectFilter = 0xfff;
        uint m_uiBACnetTabPageDeviceFilter = 0;        
        string m_strBACnetTabPageSort = "";

        string m_strWebCtrlEncoder = "iso-8859-9";
        string m_strWebCtrlEncoderAlarm = "iso-8859-9";

        /// <summary>
        /// Defaults for the search list. Load resets both to these same values when the registry
        /// has no usable entry.
        /// </summary>
        SearchListMode m_SLM = SearchListMode.CursorStillAndSingleRow; // Default-Wert
        SearchListCaseSensitive m_SLCS = SearchListCaseSensitive.CaseInsensitive; // Default-Wert

        #region Methods

        #region Load
        /// <summary>
        /// Call order inside Load matters: the XML file fills the XML-backed fields first, then the
        /// registry overrides its own fields, and only then is the drive root derived. That root
        /// uses ApplicationLW from the registry when one was stored.
        /// </summary>
        public void Load(QuickRegistry reg)
        {
            // The ini file sits in the folder that DriveUtil.XMLPfad returns. If the file is
            // absent, both section lists stay null and every XML-backed field keeps its
            // initializer.
            string strXmlFile = DriveUtil.XMLPfad() + "\\GrafProIni.xml";
            if (System.IO.File.Exists(strXmlFile))
            {
                // Each XML-backed field below needs this list. If it is null, the whole block is
                // skipped and the initializers remain, although the PathData section is still
                // attempted.
                m_listPropXml = ReadProjektXmlFile(strXmlFile, "WorkingData");
                if (m_listPropXml != null)
                {
                    // A flag entry counts as true only when its number is greater than 0.
                    m_bSendSymTabToModulFlag = GetXmlPropFlag(true, "Diagnostic", "SendSymTabToModulFlag");
                    m_colOnline = GetXmlPropColor(Color.Purple, "Online", "ColorPresentValue");
                    m_strApplicationPath = GetXmlProp(m_strDefaultAppPath, "GrafPro", "ApplicationPath", false);
                    m_strApplicationUserPath = GetXmlProp(m_strDefaultAppUserPath, "GrafPro", "ApplicationUserPath", false);
                    m_strApplicationLibPath = GetXmlProp(m_strDefaultAppLibPath, "GrafPro", "ApplicationLibPath", false);
                    m_strApplicationUserProzessviewBibPath = GetXmlProp(m_strDefaultAppUserProzessviewBibPath, "GrafPro", "ApplicationUserProzessViewBibPath", false);
                    // Each integer goes through GetXmlPropInt, so an out-of-range entry is
                    // clamped, not rejected. For example, MaxInProject = 100 gives 64.
                    m_iMaxCpuInProject = GetXmlPropInt(32, 1, 64, "CPU", "MaxInProject");
                    m_iMaxCharNameDatenpunkt = GetXmlPropInt(40, 1, 128, "PM", "MaxCharNameDatenpunkt");
                    m_strInvalidCharInNameDatenpunkt = GetXmlProp(" ", "PM", "InvalidCharInNameDatenpunkt", false);

                    // Timeout after TCP-Socket connection to datagrafik is established and waiting for response packet.
                    m_iTcpSocketSendTimeout = GetXmlPropInt(8000, 500, 120000, "TcpSocket", "SendTimeout");
                    m_iTcpSocketReceiveTimeout = GetXmlPropInt(8000, 500, 120000, "TcpSocket", "ReceiveTimeout");
                    m_iTcpSocketSendBuffSizeInKB = GetXmlPropInt(10, 1, 64, "TcpSocket", "SendBuffSizeInKB");
                    m_iTcpSocketReceiveBuffSizeInKB = GetXmlPropInt(10, 1, 64, "TcpSocket", "ReceiveBuffSizeInKB");
                    // Per the clamp, a port entry of 0 becomes 1 and 70000 becomes 65535.
                    m_iTcpSocketPort = GetXmlPropInt(50200, 1, 65535, "TcpSocket", "Port");
                    m_iFTPtransmissionTimeout = GetXmlPropInt(8000, 500, 120000, "FTP", "TransmissionTimeout");
                    m_iPara_WriteCmdTimeout = GetXmlPropInt(5000, 500, 120000, "DpManager", "ParaWriteTimeout");
                    m_iZp_ReadCmdTimeout = GetXmlPropInt(5000, 500, 120000, "DpManager", "ZpReadTimeout");
                    m_iSymTab_Timeout = GetXmlPropInt(5000, 500, 120000, "SymTabManager", "SymTabTimeout");
                    m_iDynSymTab_Timeout = GetXmlPropInt(5000, 500, 120000, "SymTabManager", "DynSymTabTimeout");
                    m_iSarTab_Timeout = GetXmlPropInt(5000, 500, 120000, "SymTabManager", "SarTabTimeout");
                    m_iSyncSymTab_Timeout = GetXmlPropInt(5000, 500, 120000, "SymTabManager", "SyncTabTimeout");
                    // The upload timeout has a wider ceiling of 240000 ms than the other timeouts,
                    // while its 500 ms floor is the same.
                    m_iUpLoadSymTab_Timeout = GetXmlPropInt(30000, 500, 240000, "SymTabManager", "UpLoadSymTabTimeout");
                    m_iDpM_SendCmdTimeout = GetXmlPropInt(5000, 500, 120000, "DpManager", "SendCmdTimeout");
                    m_iDpM_WriteCmdTimeout = GetXmlPropInt(5000, 500, 120000, "DpManager", "WriteCmdTimeout");
                    m_iConM_RequestDPCycle = GetXmlPropInt(2000, 500, 30000, "DpManager", "RequestDPCycle");
                    m_iCmdM_SendCmdTimeout = GetXmlPropInt(5000, 500, 120000, "CmdManager", "SendCmdTimeout");
                }
                // Read separately, so the PathData section can load even when WorkingData is
                // absent. It is null when the file fails to load.
                m_listPropXml_Path = ReadProjektXmlFile(strXmlFile, "PathData");
            }

            // With a null registry, or one that reports Error, every registry-backed field keeps
            // its initializer and the property sets keep their defaults.
            if (reg != null && !reg.Error)
            {
                // True only on the first Load after a positive Installation value has been stored.
                bool bInstallation = false;
                // bInstallation setzen
                object oInst = reg.GetValue("Installation");
                if (oInst != null && oInst is int)
                {
                    // Any positive int counts as an installation run.
                    bInstallation = (int)oInst > 0;
                    int iInst = 0;
                    // Clears the marker right away, so later Loads read the stored property sets
                    // again.
                    reg.SetValue("Installation", iInst);
                }
                else bInstallation = false;

                // The registry values follow one rule: the value is used only when it exists with
                // the expected type (int or string), otherwise a fixed default is assigned. Some
                // of those defaults differ from the field initializers.
                object oDevelopFlag = reg.GetValue("DiagDevelopFlag");
                if (oDevelopFlag != null && oDevelopFlag is int)
                    m_bDevelopFlag = (int)oDevelopFlag != 0;
                else
                    m_bDevelopFlag = false;

                object oFBExpert = reg.GetValue("FBExpert");
                if (oFBExpert != null && oFBExpert is int)
                    m_iFBExpertFlag = (int)oFBExpert;
                else
                    m_iFBExpertFlag = 0;

                object oObjLibExpert = reg.GetValue("ObjLibExpert");
                if (oObjLibExpert != null && oObjLibExpert is int)
                    m_iObjLibExpertFlag = (int)oObjLibExpert;
                else
                    m_iObjLibExpertFlag = 0;

                object oCreateSymTabBin = reg.GetValue("DiagCreateSymTabBin");
                if (oCreateSymTabBin != null && oCreateSymTabBin is int)
                    m_bCreateSymTabBin = (int)oCreateSymTabBin != 0;
                else
                    m_bCreateSymTabBin = true;

                // Kept as a raw int, and VisualCfgTyp and VisualCfgSubTyp unpack it. The default 1
                // gives type 1 and subtype 1.
                object oVisualCfgTyp = reg.GetValue("VisualCfgTyp");
                if (oVisualCfgTyp != null && oVisualCfgTyp is int)
                    m_iVisualCfgTyp = (int)oVisualCfgTyp;
                else
                    m_iVisualCfgTyp = 1;

                object oImport65xxFlag = reg.GetValue("Import65xxFlag");
                if (oImport65xxFlag != null && oImport65xxFlag is int)
                    m_bImport65xxFlag = (int)oImport65xxFlag != 0;
                else
                    m_bImport65xxFlag = false;

                // No registry value feeds this field, and Load resets it to an empty string on
                // each registry read.
                m_strVisualCfgSvgFilesExtCompressed = "";

                object oVisualCfgJScriptFilesCompressed = reg.GetValue("VisualCfgJScriptFilesCompressed");
                if (oVisualCfgJScriptFilesCompressed != null && oVisualCfgJScriptFilesCompressed is int)
                    m_bVisualCfgJScriptFilesCompressed = (int)oVisualCfgJScriptFilesCompressed != 0;
                else
                    m_bVisualCfgJScriptFilesCompressed = false;

                object oVisualCfgJsonFilesCompressed = reg.GetValue("VisualCfgJsonFilesCompressed");
                if (oVisualCfgJsonFilesCompressed != null && oVisualCfgJsonFilesCompressed is int)
                    m_bVisualCfgJsonFilesCompressed = (int)oVisualCfgJsonFilesCompressed != 0;
                else
                    m_bVisualCfgJsonFilesCompressed = false;

                object oUseNativePDFviewer = reg.GetValue("UseNativePDFviewer");
                if (oUseNativePDFviewer != null && oUseNativePDFviewer is int)
                    m_bUseNativePDFviewer = (int)oUseNativePDFviewer != 0;
                else
                    m_bUseNativePDFviewer = false;

                object oImport65xxAnlagenpfad = reg.GetValue("Import65xxAnlagenpfad");
                if (oImport65xxAnlagenpfad != null && oImport65xxAnlagenpfad is string)
                    m_strImport65xxAnlagenpfad = (string)oImport65xxAnlagenpfad;
                else
                    m_strImport65xxAnlagenpfad = "";

                object oLanguage = reg.GetValue("Language");
                if (oLanguage != null && oLanguage is string)
                    m_strLanguage = (string)oLanguage;
                else
                    m_strLanguage = "deu";

                // The stored int is cast to the enum as-is, without a range check.
                object oSearchListMode = reg.GetValue("SearchListMode");
                if (oSearchListMode != null && oSearchListMode is int)
                    SearchList_Mode = (SearchListMode)((int)(oSearchListMode));
                else
                    SearchList_Mode = SearchListMode.CursorStillAndSingleRow;

                object oSearchListCaseSensitive = reg.GetValue("SearchListCaseSensitive");
                if (oSearchListCaseSensitive != null && oSearchListCaseSensitive is int)
                    SearchList_CaseSensitive = (SearchListCaseSensitive)((int)(oSearchListCaseSensitive));
                else
                    SearchList_CaseSensitive = SearchListCaseSensitive.CaseInsensitive;

                // Unlike most values here, a missing ApplicationLW leaves the current field
                // untouched, so the root derivation at the end of Load can fill it.
                object oAppLW = reg.GetValue("ApplicationLW");
                if (oAppLW != null && oAppLW is string)
                    m_strAppLW = (string)oAppLW;

                // A missing value likewise keeps the current library path, which
                // ApplicationLibraryDirectory returns.
                object oUsedAppLibPath = reg.GetValue("AppLibSearchPath");
                if (oUsedAppLibPath != null && oUsedAppLibPath is string)
                    m_strUsedApplicationLibPath = (string)oUsedAppLibPath;

                // Missing values give 200 here, not the 100 from the initializer.
                object oLinkLabelVisibleDist = reg.GetValue("LinkLabelVisibleDist");
                if (oLinkLabelVisibleDist != null && oLinkLabelVisibleDist is int)
                    m_iLinkLabelVisibleDist = (int)oLinkLabelVisibleDist;
                else
                    m_iLinkLabelVisibleDist = 200;

                object oLinkAutomaticDist = reg.GetValue("LinkAutomaticDist");
                if (oLinkAutomaticDist != null && oLinkAutomaticDist is int)
                    m_iLinkAutomaticDist = (int)oLinkAutomaticDist;
                else
                    m_iLinkAutomaticDist = 200;

                // Any positive stored int means true, and a missing value means true.
                object oShowSharedView = reg.GetValue("ShowSharedView");
                if (oShowSharedView != null && oShowSharedView is int)
                    m_bShowSharedView = (int)oShowSharedView > 0;
                else
                    m_bShowSharedView = true;

                object oLastSelectedSharedForm = reg.GetValue("LastSelectedSharedForm");
                if (oLastSelectedSharedForm != null && oLastSelectedSharedForm is string)
                    m_strLastSelectedSharedForm = (string)oLastSelectedSharedForm;
                else
                    m_strLastSelectedSharedForm = "";

                object oRaster = reg.GetValue("Raster");
                if (oRaster != null && oRaster is int)
                {
                    m_iRaster = (int)oRaster;
                }
                else
                    m_iRaster = 0;

                object oDpInfo = reg.GetValue("DpInfo");
                if (oDpInfo != null && oDpInfo is int)
                    m_iDpInfo = (int)oDpInfo;
                else
                    m_iDpInfo = 0;

                // The registry holds this value as an int. The cast to uint keeps the bit pattern,
                // so a stored -1 becomes UInt32.MaxValue.
                object oBACnetTabPageObjectFilter = reg.GetValue("BACnetTabPageObjectFilter");
                if (oBACnetTabPageObjectFilter != null && oBACnetTabPageObjectFilter is int)
                {
                    int iValue = (int)oBACnetTabPageObjectFilter;
                    m_uiBACnetTabPageObjectFilter = (uint)iValue;
                }
                else
                    m_uiBACnetTabPageObjectFilter = UInt32.MaxValue;

                // Only a byte array is accepted. Anything else restores 64 set bits.
                object oBACnetTabPageObjectFilterExt = reg.GetValue("BACnetTabPageObjectFilterExt");
                if (oBACnetTabPageObjectFilterExt != null && oBACnetTabPageObjectFilterExt is byte[])
                {
                    byte[] byteArray = (byte[])oBACnetTabPageObjectFilterExt;
                    // The BitArray holds eight bits per stored byte, lowest bit first, which
                    // matches BitArrayToByteArray.
                    m_oBACnetTabPageObjectFilterExt = new BitArray(byteArray);
                }
                else
                    m_oBACnetTabPageObjectFilterExt = new BitArray(64, true);

                // The same signed-to-unsigned reinterpretation as the object filter, with a
                // default of 0.
                object oBACnetTabPageDeviceFilter = reg.GetValue("BACnetTabPageDeviceFilter");
                if (oBACnetTabPageDeviceFilter != null && oBACnetTabPageDeviceFilter is int)
                {
                    int iValue = (int)oBACnetTabPageDeviceFilter;
                    m_uiBACnetTabPageDeviceFilter = (uint)iValue;
                }
                else
                    m_uiBACnetTabPageDeviceFilter = 0;

                object oBACnetTabPageSort = reg.GetValue("BACnetTabPageSort");
                if (oBACnetTabPageSort != null && oBACnetTabPageSort is string)
                    m_strBACnetTabPageSort = (string)oBACnetTabPageSort;
                else
                    m_strBACnetTabPageSort = "";

                object oWebCtrlEncoder = reg.GetValue("WebCtrlEncoder");
                if (oWebCtrlEncoder != null && oWebCtrlEncoder is string)
                    m_strWebCtrlEncoder = (string)oWebCtrlEncoder;
                else
                    m_strWebCtrlEncoder = "iso-8859-9";

                object oWebCtrlAlarm = reg.GetValue("WebCtrlEncoderAlarming");
                if (oWebCtrlAlarm != null && oWebCtrlAlarm is string)
                    m_strWebCtrlEncoderAlarm = (string)oWebCtrlAlarm;
                else
                    m_strWebCtrlEncoderAlarm = "iso-8859-9";

                // Only the stored value 1 selects the XP theme; any other int or a missing value
                // selects Normal. This sets the shared Globals field, not a field of this class.
                object oTheme = reg.GetValue("Themes");
                if (oTheme != null && oTheme is int)
                {
                    int iTheme = (int)oTheme;
                    if (iTheme == 1)
                        Globals.GrafProTheme = Globals.GPThemes.XP;
                    else
                        Globals.GrafProTheme = Globals.GPThemes.Normal;
                }
                else
                    Globals.GrafProTheme = Globals.GPThemes.Normal;

                object oTransportPath = reg.GetValue("TransportPath");
                if (oTransportPath != null && oTransportPath is string)
                    m_transportPath = (string)oTransportPath;
                else
                    m_transportPath = "";

                // On an installation run, the stored property sets are skipped and the defaults
                // stay. The next Save then overwrites the stored sets with those defaults.
                if (!bInstallation)
                {
                    // Both property sets are stored as SOAP-serialized byte arrays, the format
                    // Save writes.
                    object oPropEx = reg.GetValue("PropertiesEx");
                    if (oPropEx != null && oPropEx is byte[])
                    {
                        try
                        {
                            // The cast after Deserialize throws when the stored data holds another
                            // type. The catch below then handles it like a read failure.
                            MemoryStream memoryStream = new MemoryStream((byte[])oPropEx);
                            SoapFormatter fomatter = new SoapFormatter();
                            m_oGProProp = (SaGProPropertiesEx)fomatter.Deserialize(memoryStream);
                        }
                        catch (System.Exception ex)
                        {
                            // A failed PropertiesEx read falls back to a fresh default object, and
                            // the error goes to the event log.
                            m_oGProProp = new SaGProPropertiesEx();
                            GPException exGP = GPException.CastException(ex);
                            SaEventLog.Do.WriteToErrLog(System.Reflection.MethodBase.GetCurrentMethod(), exGP);
                        }
                        // Re-links the aggregate after either branch, so Save serializes the
                        // object in use and not the one the constructor created.
                        m_oGProPropALL.PropEx = m_oGProProp;
                    }

                    // Same pattern for PropertiesVisu.
                    object oPropVisu = reg.GetValue("PropertiesVisu");
                    if (oPropVisu != null && oPropVisu is byte[])
                    {
                        try
                        {
                            MemoryStream memoryStream = new MemoryStream((byte[])oPropVisu);
                            SoapFormatter fomatter = new SoapFormatter();
                            m_oGProPropVisu = (SaGProPropertiesVisu)fomatter.Deserialize(memoryStream);
                        }
                        catch (System.Exception)
                        {
                            // A failure here is not logged; it only restores defaults.
                            m_oGProPropVisu = new SaGProPropertiesVisu();
                        }
                        // Keeps the aggregate linked to the current visual property object.
                        m_oGProPropALL.PropVisu = m_oGProPropVisu;
                    }
                }
            }

            // Derives the root the default paths hang under. "\\srv\share\dir" gives "\\srv\",
            // "D:\Work" gives "D:\", "/home/dir" gives "/", and anything else gives "C:\".
            if (m_strAppLW.Trim().Length == 0)
            {
                // DriveUtil.GetCwd supplies the directory whose root becomes ApplicationLW.
                string strVerzeichnis = DriveUtil.GetCwd();
                if (strVerzeichnis.StartsWith("\\\\"))
                {
                    // Finds the separator after the server name, which starts at index 2 behind
                    // the leading double backslash. The root keeps the trailing separator, so
                    // appending a relative path works.
                    int pos = strVerzeichnis.IndexOf('\\', 2);
                    if (pos > 0) m_strAppLW = strVerzeichnis.Substring(0, pos + 1);
                    else m_strAppLW = @"C:\";
                }
                else if (strVerzeichnis.StartsWith("/")) m_strAppLW = "/";
                else if (strVerzeichnis[1] == ':')
                {
                    // Keeps the drive letter, the colon and the character after it, so "D:\Work"
                    // yields "D:\".
                    m_strAppLW = strVerzeichnis.Substring(0, 3);
                }
                else
                {
                    // The final fallback for any other form of the working directory.
                    m_strAppLW = @"C:\";
                }
            }
        }
        #endregion

        #region Save
        /// <summary>
        /// Writes the registry-backed settings only. The XML-backed limits, the timeouts, the trace
        /// masks and the colors are not persisted here. Each value is written on every call, and a
        /// null registry makes the whole method a no-op.
        /// </summary>
        public void Save(QuickRegistry reg)
        {
            if (reg != null)
            { 
                // Booleans are stored as 1 or 0, and Load treats a non-zero or positive int as
                // true.
                reg.SetValue("DiagDevelopFlag", (m_bDevelopFlag) ? 1 : 0);
                reg.SetValue("DiagCreateSymTabBin", (m_bCreateSymTabBin) ? 1 : 0);

                reg.SetValue("VisualCfgJScriptFilesCompressed", (m_bVisualCfgJScriptFilesCompressed) ? 1 : 0);
                reg.SetValue("VisualCfgJsonFilesCompressed", (m_bVisualCfgJsonFilesCompressed) ? 1 : 0);
                reg.SetValue("UseNativePDFviewer", (m_bUseNativePDFviewer) ? 1 : 0);
                reg.SetValue("FBExpert", m_iFBExpertFlag);
                reg.SetValue("ObjLibExpert", m_iObjLibExpertFlag);
                reg.SetValue("VisualCfgTyp", m_iVisualCfgTyp);
                reg.SetValue("Import65xxFlag", (m_bImport65xxFlag) ? 1 : 0);
                reg.SetValue("Import65xxAnlagenpfad", m_strImport65xxAnlagenpfad);
                reg.SetValue("Language", m_strLanguage);
                reg.SetValue("SearchListMode", (int)SearchList_Mode);
                reg.SetValue("SearchListCaseSensitive", (int)SearchList_CaseSensitive);
                reg.SetValue("ApplicationLW", m_strAppLW);
                reg.SetValue("LinkLabelVisibleDist", m_iLinkLabelVisibleDist);
                reg.SetValue("LinkAutomaticDist", m_iLinkAutomaticDist);
                reg.SetValue("ShowSharedView", (m_bShowSharedView) ? 1 : 0);
                reg.SetValue("LastSelectedSharedForm", m_strLastSelectedSharedForm);
                reg.SetValue("Raster", m_iRaster);
                reg.SetValue("DpInfo", m_iDpInfo);
                reg.SetValue("BACnetTabPageObjectFilter", (int)m_uiBACnetTabPageObjectFilter);
                reg.SetValue("BACnetTabPageDeviceFilter", (int)m_uiBACnetTabPageDeviceFilter);
                reg.SetValue("BACnetTabPageSort", m_strBACnetTabPageSort);
                // Persists the library path that was actually used. Load restores it into
                // ApplicationLibraryDirectory.
                reg.SetValue("AppLibSearchPath", m_strUsedApplicationLibPath);

                // The filter bits go out as bytes with the lowest bit first, which is the layout
                // Load passes to new BitArray.
                byte[] byteArray = BitArrayToByteArray(m_oBACnetTabPageObjectFilterExt);
                reg.SetValue("BACnetTabPageObjectFilterExt", byteArray);

                reg.SetValue("TransportPath", m_transportPath);
                // The encoders and the theme are always written, so a return to the default
                // replaces an older stored value. Load supplies that default when the value is absent.
                reg.SetValue("WebCtrlEncoder", m_strWebCtrlEncoder);
                reg.SetValue("WebCtrlEncoderAlarming", m_strWebCtrlEncoderAlarm);
                reg.SetValue("Themes", (int)Globals.GrafProTheme);


                // Serializes through m_oGProPropALL, so the aggregate must hold the current
                // objects. Load and the GProProp setter keep that link.
                MemoryStream memoryStream = new MemoryStream();
                SoapFormatter fomatter = new SoapFormatter();
                fomatter.Serialize(memoryStream, m_oGProPropALL.PropEx);
                reg.SetValue("PropertiesEx", memoryStream.GetBuffer());

                MemoryStream memoryStream2 = new MemoryStream();
                SoapFormatter fomatter2 = new SoapFormatter();
                // SyncState runs before serialization, so whatever state it updates is part of the
                // stored bytes.
                m_oGProPropVisu.SyncState();
                fomatter2.Serialize(memoryStream2, m_oGProPropALL.PropVisu);
                reg.SetValue("PropertiesVisu", memoryStream2.GetBuffer());
            }
        }
        #endregion

        #region GetXmlPropFlag
        /// <summary>
        /// Looks up strSection, then the item strBez, in the WorkingData list. The trimmed value is
        /// true only when it converts to a number above 0, so "0" or "-1" give false. A missing
        /// list, section or item returns bDefault.
        /// </summary>
        public bool GetXmlPropFlag(bool bDefault, string strSection, string strBez)
        {
            if (m_listPropXml != null)
            {
                SaProperty prop = m_listPropXml.Find(strSection);
                if (prop != null)
                {
                    SaPropertyItem item = prop.GetItem(strBez);
                    if (item != null)
                        return ((GpConvert.ToInt(item.Wert.Trim()) > 0) ? true : false);
                }
            }
            return bDefault;
        }
        #endregion

        #region GetXmlPropInt
        /// <summary>
        /// Reads an integer entry and clamps it to iMinValue..iMaxValue. The default is clamped
        /// too, so a call with default 0 and range 1..64 returns 1 when the entry is missing.
        /// </summary>
        public int GetXmlPropInt(int iDefault, int iMinValue, int iMaxValue, string strSection, string strBez)
        {
            if (m_listPropXml != null)
            {
                SaProperty prop = m_listPropXml.Find(strSection);
                if (prop != null)
                {
                    SaPropertyItem item = prop.GetItem(strBez);
                    if (item != null)
                        return CheckValueToLimits(GpConvert.ToInt(item.Wert.Trim()), iMinValue, iMaxValue);
                }
            }
            // Clamping the default as well guarantees that the result lies in range on every path.
            return CheckValueToLimits(iDefault, iMinValue, iMaxValue);
        }
        #endregion

        #region GetXmlPropUint
        /// <summary>
        /// Unsigned twin of GetXmlPropInt with the same lookup and clamping, including the clamped
        /// default.
        /// </summary>
        public uint GetXmlPropUint(uint uiDefault, uint uiMinValue, uint uiMaxValue, string strSection, string strBez)
        {
            if (m_listPropXml != null)
            {
                SaProperty prop = m_listPropXml.Find(strSection);
                if (prop != null)
                {
                    SaPropertyItem item = prop.GetItem(strBez);
                    if (item != null)
                        return CheckUIValueToLimits(GpConvert.ToUInt(item.Wert.Trim()), uiMinValue, uiMaxValue);
                }
            }
            return CheckUIValueToLimits(uiDefault, uiMinValue, uiMaxValue);
        }
        #endregion

        #region GetXmlProp
        /// <summary>
        /// Returns the trimmed entry text, or strDefault when the list, section or item is missing.
        /// strDefault itself is returned untrimmed.
        /// </summary>
        public string GetXmlProp(string strDefault, string strSection, string strBez)
        {
            if (m_listPropXml != null)
            {
                SaProperty prop = m_listPropXml.Find(strSection);
                if (prop != null)
                {
                    SaPropertyItem item = prop.GetItem(strBez);
                    if (item != null)
                        return item.Wert.Trim();
                }
            }
            return strDefault;
        }

        /// <summary>
        /// Like the three-argument overload, except bTrim decides whether surrounding whitespace is
        /// stripped. Load passes false for paths and for the invalid-character list, whose default
        /// is a single space that trimming would erase.
        /// </summary>
        public string GetXmlProp(string strDefault, string strSection, string strBez, bool bTrim)
        {
            if (m_listPropXml != null)
            {
                SaProperty prop = m_listPropXml.Find(strSection);
                if (prop != null)
                {
                    SaPropertyItem item = prop.GetItem(strBez);
                    if (item != null)
                        return ((bTrim) ? item.Wert.Trim() : item.Wert);
                }
            }
            return strDefault;
        }
        #endregion

        #region GetXmlProp
        /// <summary>
        /// Reads a color entry, falling back to colDefault whenever the list, section or item is
        /// missing or the text does not yield a color.
        /// </summary>
        public Color GetXmlPropColor(Color colDefault, string strSection, string strBez)
        {
            if (m_listPropXml != null)
            {
                SaProperty prop = m_listPropXml.Find(strSection);
                if (prop != null)
                {
                    SaPropertyItem item = prop.GetItem(strBez);
                    if (item != null)
                    {
                        string ColorValue = item.Wert.Trim();
                        if (ColorValue.StartsWith("RGB("))
                        {
                        }
                        else
                        {
                            // A Transparent result counts as unparsable unless the text literally
                            // reads "Transparent", so unknown names fall back to colDefault
                            // instead of becoming invisible.
                            Color col = XML_ShareFunc.GetColorFromString(ColorValue);
                            if (col == Color.Transparent && ColorValue != "Transparent")
                                return colDefault;
                            return col;
                        }
                    }
                }
            }
            return colDefault;
        }
        #endregion

        #region XmlDatenToString
        /// <summary>Gibt alle in GrafProIni.xml eventuell definierten geänderten Sections mit deren Namen und Beschreibung sowie 
        /// Bezeichnungen und Werten als StrList getrennt mit "Trenner-Symbol" zurück.</summary>
        public string XmlDatenToString(string strTrenner)
        {
            // Without a WorkingData list there is nothing to list, so the result is an empty
            // string.
            if (m_listPropXml != null)
            {
                // Each section is followed by an extra line, and strTrenner becomes the separator
                // between entries when the list is turned into a string.
                StrList strList = m_listPropXml.ToStrList_WithExtraLineAfterSection();
                strList.Trenner = strTrenner;
                return strList.ToString();
            }
            else
                return "";
        }
        #endregion

        #endregion

        #region Properties
        /// <summary>
        /// Load sets this from the registry, with "deu" when the value is missing, and Save writes
        /// it back.
        /// </summary>
        public string Language { get { return m_strLanguage; } set { m_strLanguage = value; } }

        /// <summary>
        /// After Load this is never empty: either the registry value or the derived root. It ends
        /// in a separator, since the directory properties append relative paths to it.
        /// </summary>
        public string ApplicationLW { get { return m_strAppLW; } set { m_strAppLW = value; } }

        /// <summary>
        /// Steuerung der Suchliste, siehe auch SaPluginInterface.SearchListMode (SaPluginInterface.dll)
        /// </summary>
        public SearchListMode SearchList_Mode { get { return m_SLM; } set { m_SLM = value; } }

        /// <summary>Steuerung der Suchliste, case sensitive oder case insensitive.
        /// <br/>siehe auch SaPluginInterface.SearchListCaseSensitive (SaPluginInterface.dll)
        /// </summary>
        public SearchListCaseSensitive SearchList_CaseSensitive { get { return m_SLCS; } set { m_SLCS = value; } }

        /// <summary>Kompl. Property-Satz zum Transportieren der über PropertDlg geänderten Properties</summary>
        public SaGProPropertiesEx GProProp
        {
            // Returns the live object, so changes made by callers are serialized on the next Save.
            get { return m_oGProProp; }
            set 
            {
                // Updates the aggregate as well, because Save serializes m_oGProPropALL.PropEx and
                // not this field.
                m_oGProProp = value;
                m_oGProPropALL.PropEx = m_oGProProp;
            }
        }

        /// <summary>
        /// Read-only. Load replaces the object, and this getter returns whichever object is
        /// current.
        /// </summary>
        public SaGProPropertiesVisu GProPropVisu { get { return m_oGProPropVisu; } }

        /// <summary>Kompl. Property-Satz des SaGProPropertiesEx-Objekts zum Transportieren der über PropertDlg geänderten Properties.</summary>
        public SaGProPropertiesALL GProPropALL { get { return m_oGProPropALL; } }
        public int LinkLabelVisibleDist { get { return m_iLinkLabelVisibleDist; } set { m_iLinkLabelVisibleDist = value; } }
        public int LinkAutomaticDist { get { return m_iLinkAutomaticDist; } set { m_iLinkAutomaticDist = value; } }
        public bool ShowSharedView { get { return m_bShowSharedView; } set { m_bShowSharedView = value; } }
        public string LastSelectedSharedForm { get { return m_strLastSelectedSharedForm; } set { m_strLastSelectedSharedForm = value; } }
        public int Raster { get { return m_iRaster; } set { m_iRaster = value; } }
        public int DpInfo { get { return m_iDpInfo; } set { m_iDpInfo = value; } }
        /// <summary>
        /// The registry stores this as an int; values above Int32.MaxValue round-trip as negative
        /// ints.
        /// </summary>
        public uint BACnetTabPageObjectFilter { get { return m_uiBACnetTabPageObjectFilter; } set { m_uiBACnetTabPageObjectFilter = value; } }

        /// <summary>
        /// Exposes the live BitArray. A replacement with a different length is stored with its own
        /// byte count.
        /// </summary>
        public BitArray BACnetTabPageObjectFilterExt { get { return m_oBACnetTabPageObjectFilterExt; } set { m_oBACnetTabPageObjectFilterExt = value; } }

        public uint BACnetTabPageDeviceFilter { get { return m_uiBACnetTabPageDeviceFilter; } set { m_uiBACnetTabPageDeviceFilter = value;} }
        public string BACnetTabPageSort { get { return m_strBACnetTabPageSort; } set { m_strBACnetTabPageSort = value; } }
        public string WebCtrlEncoder { get { return m_strWebCtrlEncoder; } set { m_strWebCtrlEncoder = value; } }
        public string WebCtrlEncoderAlarm { get { return m_strWebCtrlEncoderAlarm; } set { m_strWebCtrlEncoderAlarm = value; } }
        public Color ColorPlanBackground { get { return m_colPlanBackground; } set { m_colPlanBackground = value; } }
        public Color ColorPrintBackground { get { return m_colPrintBackground; } set { m_colPrintBackground = value; } }
        public Color ColorTextLabel { get { return m_colTextLabel; } set { m_colTextLabel = value; } }
        public Color ColorPrintTextLabel { get { return m_colPrintTextLabel; } set { m_colPrintTextLabel = value; } }

        public string TransportPath { get { return m_transportPath; } set { m_transportPath = value; } }

        /// <summary>Schriftgröße der Programmlabels in den UserCtrls.<br/>Ist normalerweise immer 7.</summary>
        public float LabelFontSize { get { return m_strLabelFontSize; } }

        public int WaitAfterDeleteAccessManager { get { return 100; } }

        /// <summary>Aktiviert Rückgabewerte und Meldungen für den EventLog, die in der Enduser-Version überflüssig sind.</summary>
        public bool DevelopFlag { get { return m_bDevelopFlag; } }

        public int FBExpert { get { return m_iFBExpertFlag; } }

        public int ObjLibExpert { get { return m_iObjLibExpertFlag; } }

        public bool Import65xxFlag { get { return m_bImport65xxFlag; } }

        public string Import65xxAnlagenpfad { get { return m_strImport65xxAnlagenpfad; } set { m_strImport65xxAnlagenpfad = value; } }
        /// <summary>
        /// Low byte of the stored int. For 0x0203 this gives 3.
        /// </summary>
        public uint VisualCfgTyp { get { return (uint)(0x000000ff & (m_iVisualCfgTyp >> 0)); } }
        /// <summary>
        /// Second byte of the stored int, with 0 mapped to 1. For 0x0203 this gives 2, and for the
        /// default 1 it gives 1.
        /// </summary>
        public uint VisualCfgSubTyp{ get { uint uiNr = (uint)(0x000000ff & (m_iVisualCfgTyp >> 8)); return (uiNr==0)?1:uiNr; } }
        /// <summary>
        /// Load only ever sets this to an empty string.
        /// </summary>
        public string VisualCfgCompressSvgFiles { get { return m_strVisualCfgSvgFilesExtCompressed; } }
        public bool VisualCfgCompressJScript { get { return m_bVisualCfgJScriptFilesCompressed; } }

        public bool VisualCfgCompressJson { get { return m_bVisualCfgJsonFilesCompressed; } }

        public bool UseNativePDFviewer { get { return m_bUseNativePDFviewer; } }

        /// <summary>
        /// Nothing in this class sets this, so it keeps its initializer false.
        /// </summary>
        public bool IsUserRoleScheduleChangeable { get { return m_bUserRoleScheduleChangeable; } }        // User kann eigEbahrungsplaene erstellen.
        public bool VisualDllAvailable { get { return m_bVisualDllAvailable; } set { m_bVisualDllAvailable = value; } }
        public bool CreateSymTabBin { get { return m_bCreateSymTabBin; } }
        public bool SendSymTabToModulFlag { get { return m_bSendSymTabToModulFlag; } }

        public Color ColorOnlineValue { get { return m_colOnline; } }
        public string ApplicationPath { get { return m_strApplicationPath; } }
        public string ApplicationUserPath { get { return m_strApplicationUserPath; } }
        public string ApplicationUserProzessviewBibPath { get { return m_strApplicationUserProzessviewBibPath; } }
        public string ApplicationLibPath { get { return m_strApplicationLibPath; } }
        /// <summary>
        /// Joins the root and a relative path. "D:\" and the default application path give
        /// "D:\IXRIRIO\TROVIS\App".
        /// </summary>
        public string ApplicationDirectory { get { return ApplicationLW + ApplicationPath; } }
        public string ApplicationUserDirectory { get { return ApplicationLW + ApplicationUserPath; } }
        public string ApplicationUserProzessviewBibDirectory { get { return ApplicationLW + ApplicationUserProzessviewBibPath; } }
        /// <summary>
        /// Unlike the three directory properties above, this does not prefix ApplicationLW. It
        /// returns the library path stored or set as actually used, which can be empty.
        /// </summary>
        public string ApplicationLibraryDirectory { get { return m_strUsedApplicationLibPath; } set { m_strUsedApplicationLibPath = value; } }

        // Contig-Socket-Timeouts
        public ulong ConM_RequestDPCycle { get { return (ulong)m_iConM_RequestDPCycle; } set { m_iConM_RequestDPCycle = (int)value; } }
        /// <summary>
        /// The timeouts are stored as int and exposed unsigned. Values clamped by Load are
        /// positive, so the casts keep them unchanged.
        /// </summary>
        public uint CmdM_SendCmdTimeout { get { return (uint)m_iCmdM_SendCmdTimeout; } set { m_iCmdM_SendCmdTimeout = (int)value; } }
        public uint DpM_SendCmdTimeout { get { return (uint)m_iDpM_SendCmdTimeout; } set { m_iDpM_SendCmdTimeout = (int)value; } }
        public uint DpM_WriteCmdTimeout { get { return (uint)m_iDpM_WriteCmdTimeout; } set { m_iDpM_WriteCmdTimeout = (int)value; } }
        public uint Para_WriteCmdTimeout { get { return (uint)m_iPara_WriteCmdTimeout; } set { m_iPara_WriteCmdTimeout = (int)value; } }
        public uint ZP_ReadCmdTimeout { get { return (uint)m_iZp_ReadCmdTimeout; } set { m_iZp_ReadCmdTimeout = (int)value; } }
        public uint SymTab_Timeout { get { return (uint)m_iSymTab_Timeout; } set { m_iSymTab_Timeout = (int)value; } }
        public uint DynSymTab_Timeout { get { return (uint)m_iDynSymTab_Timeout; } set { m_iDynSymTab_Timeout = (int)value; } }
        public uint SarTab_Timeout { get { return (uint)m_iSarTab_Timeout; } set { m_iSarTab_Timeout = (int)value; } }
        public uint SyncSymTab_Timeout { get { return (uint)m_iSyncSymTab_Timeout; } set { m_iSyncSymTab_Timeout = (int)value; } }
        public uint UpLoadSymTab_Timeout { get { return (uint)m_iUpLoadSymTab_Timeout; } set { m_iUpLoadSymTab_Timeout = (int)value; } }


        // TCP Socket für 4.Gen
        public int TcpSocketSendTimeout { get { return m_iTcpSocketSendTimeout; } set { m_iTcpSocketSendTimeout = (int)value; } }
        /// <summary>
        /// Socket settings are exposed as int, matching their fields, so these setters need no real
        /// conversion.
        /// </summary>
        public int TcpSocketReceiveTimeout { get { return m_iTcpSocketReceiveTimeout; } set { m_iTcpSocketReceiveTimeout = (int)value; } }
        public int TcpSocketReceiveBuffSizeInKB { get { return m_iTcpSocketReceiveBuffSizeInKB; } set { m_iTcpSocketReceiveBuffSizeInKB = (int)value; } }
        public int TcpSocketSendBuffSizeInKB { get { return m_iTcpSocketSendBuffSizeInKB; } set { m_iTcpSocketSendBuffSizeInKB = (int)value; } }
        public int TcpSocketPort { get { return m_iTcpSocketPort; } set { m_iTcpSocketPort = value; } }
        public int FTPtransmission_Timeout { get { return m_iFTPtransmissionTimeout; } set { m_iFTPtransmissionTimeout = (int)value; } }

        /// <summary>
        /// Exposed as uint. Load keeps both limits at 1 or more when the XML entry exists, and the
        /// initializers are positive as well.
        /// </summary>
        public uint MaxCpuInProject { get { return (uint)m_iMaxCpuInProject; } }
        public uint MaxCharNameDatenpunkt { get { return (uint)m_iMaxCharNameDatenpunkt; } }
        public string InvalidCharInNameDatenpunkt { get { return m_strInvalidCharInNameDatenpunkt; } }
        /// <summary>
        /// A fixed color with no backing field and no setter.
        /// </summary>
        public Color HighlightColor { get { return Color.YellowGreen; } }
        public Color ColCfgErr // FB Konfigurations-Fehler als rot dargestellt. Juli 2016
        {
       	    // Read again from the WorkingData list on every access, untrimmed, with "Red" when the
       	    // entry is missing.
       	    get 
            {
                string colorText = GetXmlProp("Red", "GrafPro", "ColCfgErr", false);
                // Color.FromName takes known color names. For an unknown name it returns a color
                // that is not a known color and has all ARGB components zero.
                Color xmlColorSet = Color.FromName(colorText);
                return xmlColorSet;
            }
        }

        /// <summary>
        /// Builds a new wrapper on each access around the PathData list, which is null when that
        /// section could not be read.
        /// </summary>
        public XmlRegDaten PathDef { get { return new XmlRegDaten(m_listPropXml_Path); } }

        /// <summary>Liefert einen unsigned int, der die relevanten Debug-Meldungen für alles enthält, was mit der Aktualisierung des Bildes in den UserCtrls zu tun hat.</summary>
        public uint TraceFlagsAktualisierung { get { return m_uiTraceAktualisierung; } set { m_uiTraceAktualisierung = value; } }
        /// <summary>Liefert einen unsigned int, der die relevanten Debug-Meldungen für alles enthält, was mit der Übertragung der SymbolTabelle zu tun hat.</summary>
        public uint TraceFlagsSymTab { get { return m_uiTraceSymTab; } set { m_uiTraceSymTab = value; } }

        #endregion

        /// <summary>
        /// Returns a character set descriptor for zsName from the shared Globals.Zeichensaetze
        /// list. If that list is not a SaZeichensatzListe or has no entry for the name, the
        /// returned object keeps its default Value and MaxLen.
        /// </summary>
        public SaValidCharSet GetValidCharset(string zsName)
        {
            SaValidCharSet vcs = new SaValidCharSet();
            // The as cast turns a list of another type into null, which leads to the default
            // result.
            SaZeichensatzListe ZSL = Globals.Zeichensaetze as SaZeichensatzListe;
            if (ZSL != null)
            {
                // The indexer looks up by name, and a null result leaves vcs at its defaults.
                SaZeichensatz zs = ZSL[zsName];
                if (zs != null)
                {
                    // Copies the entry's Wert through its SaProperty view, together with its
                    // maximum length.
                    vcs.Value = ((SaProperty)zs).Wert;
                    vcs.MaxLen = zs.MaxLen;
                }
            }
            return vcs;
        }
    }
}
