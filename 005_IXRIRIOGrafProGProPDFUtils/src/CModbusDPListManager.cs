/*
 * Builds Modbus data-point lists as PDF documents for one Modbus device, for one automation
 * station, or for every station of the project. startRenderDocument picks a print method from the
 * list type given to the constructor. The variable-path methods derive a default file name from
 * project, station and device names, take the target from a save dialog or the configured output
 * directory, store it in m_strPath and call their fixed-path overload. The fixed-path overloads
 * build documents: makeModbusList (a device on the master side) and makeModbusSlaveList (a slave
 * CPU) each assemble the header, optional project and Modbus information, table columns from XML
 * specification sections, one row per data point, and a footer. makeStationList groups these per
 * station and printDatabaseList groups stations sorted by number, both checking m_bCancel between
 * documents. Errors while reading the XML specification are logged, shown in a message box, and
 * make the builders return null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using IXRIRIO.E33_Utils.EventLog;
using System.IO;
using System.Globalization;

using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.DbUtils;

using IXRIRIO.GrafPro.GProPDFModbusDPList;
using IXRIRIO.GrafPro.GProPDFModbusDPListITextRenderer;
using IXRIRIO.GrafPro.GProPDFBaseObjects;

namespace IXRIRIO.GrafPro.GProPDFUtils
{
    public class CModbusDPListManager : CPDFBaseManager
    {
        #region internal variables
        /// <summary>
        /// Created on first use in showSaveAsDialog and kept for later calls; every call resets its
        /// initial directory, file name, path checks and filter, so nothing from an earlier dialog
        /// carries over except the instance itself.
        /// </summary>
        protected SaveFileDialog m_ctrlSaveFileDialog = null;
        #endregion

        #region background color
        /// <summary>
        /// white background
        /// </summary>
        protected const float WHITE_BACKROUND = 1.0f;
        /// <summary>
        /// gray background, default
        /// </summary>
        protected const float GRAY_BACKROUND = 0.85f;
        #endregion

        #region public properties
        /// <summary>
        /// true if the list must be printed with all columns
        /// </summary>
        public bool printCheckColumns
        {
            get { return m_bPrintCheckColumns; }
            set { m_bPrintCheckColumns = value; }
        }
        /// <summary>
        /// When false, every column whose index in the "Tabellenspalten" section is at or beyond
        /// the header's innerTableColumnCount is left out of both the table header and each row, so
        /// only the inner table is printed.
        /// </summary>
        protected bool m_bPrintCheckColumns = true;

        /// <summary>
        /// show an save as diablog for printing
        /// </summary>
        public bool showSaveAs
        {
            get { return m_bShowSaveAs; }
            set { m_bShowSaveAs = value; }
        }
        /// <summary>
        /// Only read by the variable-path list types; when true the output file comes from the save
        /// dialog, otherwise from the configured output directory plus the derived default name.
        /// </summary>
        protected bool m_bShowSaveAs = false;

        public uint stationNumber
        {
            get { return m_nStationNumber; }
            set { m_nStationNumber = value; }
        }
        /// <summary>
        /// Station whose lists the station list types print; a value of 0 makes makeStationList
        /// return null, so nothing is rendered.
        /// </summary>
        protected uint m_nStationNumber = 0;

        public XML_Geraet device
        {
            get { return m_Device; }
            set { m_Device = value; }
        }
        /// <summary>
        /// Device printed by the device list types; makeModbusList casts it to XML_ModbusGeraet, so
        /// it must be a Modbus device or the cast throws.
        /// </summary>
        protected XML_Geraet m_Device = null;

        public TModbusDPListType listType
        {
            get { return m_ListType; }
            set { m_ListType = value; }
        }
        /// <summary>
        /// Chooses the print method run by startRenderDocument; the default none makes that method
        /// do nothing.
        /// </summary>
        private TModbusDPListType m_ListType = TModbusDPListType.none;

        #endregion

        #region constructor
        /// <summary>
        /// constructor
        /// </summary>
        public CModbusDPListManager
        (
            TModbusDPListType a_ListType,
            Control a_ParentControl
        )
            :
                base(a_ParentControl)
        {
            // The list type is fixed here; the parent control is handed to the base class.
            m_ListType = a_ListType;
        }
        public CModbusDPListManager
        (
            TModbusDPListType a_ListType,
            Control a_ParentControl,
            string a_strPath
        )
            :
                base(a_ParentControl, a_strPath)
        {
            // The path is handed to the base constructor; the fixed-path list types render to
            // m_strPath instead of deriving a name or showing a dialog.
            m_ListType = a_ListType;
        }
        #endregion

        #region default filename to printing
        /// <summary>
        /// give an default name for the list, depending on current project and current device names
        /// </summary>
        /// <returns>string</returns>
        protected virtual string getDefaultDeviceListFilename
        (
            XML_Geraet a_currDevice
        )
        {
            /**
             * Result must be:    CURR-PROJECT-NAME + "_" + AS_NAME + "_" + "ModbusList" + "_"  + DEVICE_NAME + ".pdf"
             * 1. The current projectname must be request from project info
             * 2. The station name must be request from global list of current project
             */
            string strListTitle = null;

            // The device's station is looked up by its IdAS; if no station matches, the next line
            // throws, and printDeviceList catches any exception here and shows the list-name error
            // instead.
            AsInfo itemAs = HwInfo.FindAsByID(a_currDevice.IdAS);

            // Reuses the station name so device, station and project file names share one prefix;
            // a null result turns into an empty string in the concatenation below.
            strListTitle = getDefaultStationListFilename(itemAs.m_Station);

            // The cast requires a Modbus device. Example: station prefix "Plant_ModbusList_AS1",
            // StationsNr 5 and Bezeichnung "Pump" give "Plant_ModbusList_AS1_5_Pump"; no extension
            // is added here.
            strListTitle = strListTitle + "_" + ((XML_ModbusGeraet)a_currDevice).StationsNr + "_" + a_currDevice.Bezeichnung;

            return strListTitle;
        }
        /// <summary>
        /// give an default name for the list, depending on current project and current device names
        /// </summary>
        /// <param name="a_nCurrStation"></param>
        /// <returns>string</returns>
        protected virtual string getDefaultStationListFilename
        (
            uint a_nCurrStation
        )
        {
            /**
             * Result must be:    CURR-PROJECT-NAME + "_" + "ModbusList" + "_"  + AS_NAME + ".pdf"
             * 1. The current projectname must be request from project info
             * 2. The station name must be request from global list of current project
             */
            string strFilePath = null;

            // Linear search over all stations; the first entry with a matching station number
            // wins, and when none matches the method returns null without reading the project
            // name.
            List<AsInfo> listAsInfo = HwInfo.AsListe;

            AsInfo itemAs = null;
            foreach (AsInfo itemInfo in listAsInfo)
            {
                if (itemInfo.m_Station == a_nCurrStation)
                {
                    itemAs = itemInfo;
                    break;
                }
            }

            if (itemAs != null)
            {
                strFilePath = getDefaultProjectListFilename();
                // Example: project part "Plant_ModbusList" and station name "AS1" give
                // "Plant_ModbusList_AS1".
                strFilePath = strFilePath + "_" + itemAs.m_Name;
            }

            return strFilePath;
        }
        /// <summary>
        /// give an default name for the list, depending on current project
        /// </summary>
        /// <returns>string</returns>
        protected virtual string getDefaultProjectListFilename()
        {
            /**
             * Result must be:  CURR-PROJECT-NAME + "_" + "ModbusList"
             * 1. The current projectname must be request from project info
             * 2. The station name must be request from global list of current project
             */
            SaPropertyList lstCurrentPrefixesTranslated = 
                CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.modbusDPList, "Setup");

            // The translated prefix from the "Setup" section is appended to Globals.AnlageName
            // with no separator, so any separator must be part of the prefix text itself; callers
            // wrap this in a try block and report any failure as a list-name error.
            string strListTitle = 
                Globals.AnlageName + LangUtils.Translate(lstCurrentPrefixesTranslated.Find("PräfixModbusListe").GetItemString("Wert"));

            return strListTitle;
        }
        #endregion

        #region list sorting
        /// <summary>
        /// sorting a list of modbus objects first by module name and second by register number
        /// </summary>
        protected virtual int sortFirstByModuleNameAndSecondByRegister
        (
            ModbusDpkt a_X,
            ModbusDpkt a_Y
        )
        {
            // Ordinal comparison compares character codes, so it does not depend on culture and
            // upper-case names sort before lower-case ones, for example "Z" before "a".
            string strModuleNameX = a_X.ModulName;
            string strModuleNameY = a_Y.ModulName;
            int nResult = string.CompareOrdinal(strModuleNameX, strModuleNameY);
            if (nResult != 0)
            {
                return nResult;
            }
            // Ties on module name fall back to ascending register order. Example: ("A", 40002)
            // against ("A", 40001) returns 1, while ("B", 1) against ("A", 99999) is decided by
            // the names alone and returns a positive value.
            if (a_X.Register < a_Y.Register)
            {
                return -1;
            }
            if (a_X.Register > a_Y.Register)
            {
                return 1;
            }

            return 0;
        }
        #endregion

        #region save as dialog
        /// <summary>
        /// Returns the chosen file name, or null when no output path is configured (no dialog is
        /// shown) or the user cancels; every caller treats null as "do not print".
        /// </summary>
        protected virtual string showSaveAsDialog
        (
            string a_strInitialFilename
        )
        {
            string strPath = CCommonManagerFunctions.getOutputPath(TXMLPropertyDocument.modbusDPList);

            if (strPath == null)
            {
                return null;
            }

            if (m_ctrlSaveFileDialog == null)
            {
                m_ctrlSaveFileDialog = new SaveFileDialog();
            }
            m_ctrlSaveFileDialog.InitialDirectory = strPath;
            m_ctrlSaveFileDialog.FileName = a_strInitialFilename;
            // The directory must exist but the file need not, so the user can type a new file
            // name; an existing file can also be chosen.
            m_ctrlSaveFileDialog.CheckPathExists = true;
            m_ctrlSaveFileDialog.CheckFileExists = false;
            m_ctrlSaveFileDialog.Filter = LangUtils.Translate("$PDFListeSaveAsFilter");

            if (m_ctrlSaveFileDialog.ShowDialog() == DialogResult.OK)
            {
                return m_ctrlSaveFileDialog.FileName;
            }
            else
            {
                return null;
            }
        }
        #endregion

        #region string conversation
        /// <summary>
        /// Finds a translated value of a valuelist entry. For example PropertyBooleanGrafPro.OK:1 found in PropertyBoolean will return OK
        /// </summary>
        protected virtual string getValuelistEntry(List<string> a_ValueList, string a_strIndex)
        {
            string strReturn = "";

            // A null list, an empty list and an index that matches no entry all give an empty
            // string rather than null.
            if (a_ValueList == null)
                return strReturn;

            if (a_ValueList.Count == 0)
                return strReturn;

            foreach (string s in a_ValueList)
            {
                // Every entry must contain a colon, since the part at position 1 is read
                // unchecked; with more than one colon only the first two parts are used and the
                // rest is ignored.
                string[] arrayStrings = s.Split(new char[] { ':' });
                if (arrayStrings[1] == a_strIndex)
                {
                    strReturn = LangUtils.TranslateCond(arrayStrings[0]);
                    // Stops at the first match, so with duplicate indices the earlier entry wins.
                    break;
                }
            }

            return strReturn;
        }
        #endregion

        #region reflection methods for special SaObject
        /// <summary>
        /// Search the type for SaObject properties with "Value" property
        /// </summary>
        protected virtual Dictionary<string, List<PropertyInfo>> CreatePropertyTabListInformation(Type typeObject)
        {
            // Pairs each public property of type exactly CPDFBaseTextElement with a sibling named
            // the same plus "Value". Example: properties "Baudrate" and "BaudrateValue" give the
            // entry "Baudrate" mapped to [Baudrate, BaudrateValue]; "BaudrateValue" gets no entry
            // of its own because there is no "BaudrateValueValue".
            Dictionary<string, List<PropertyInfo>> tabDictionaryMembers = new Dictionary<string, List<PropertyInfo>>();

            var publicProperties = typeObject.GetProperties();
            // The type test is an exact match, so properties typed as a subclass of
            // CPDFBaseTextElement are not collected.
            var properties =
                publicProperties.Where(x => x.PropertyType == typeof(CPDFBaseTextElement));

            var propertyDictionary =
                properties.ToDictionary(
                    x => x.Name,
                    x => x
                );

            foreach (PropertyInfo item in propertyDictionary.Values.ToList())
            {
                // Iterates over a copy of the values, and looks each sibling up by name in the
                // dictionary, which keeps the pairing independent of the order GetProperties
                // returns.
                if (propertyDictionary.ContainsKey(item.Name + "Value"))
                    tabDictionaryMembers.Add(item.Name, new List<PropertyInfo> { propertyDictionary[item.Name], propertyDictionary[item.Name + "Value"] });
            }

            return tabDictionaryMembers;
        }
        #endregion

        #region update information values
        /// <summary>
        /// Syncronize information list with CPDFBaseTextElements and used values to control and update the UI
        /// </summary>
        /// <param name="listInformationBase"></param>
        /// <param name="listUsedValue"></param>
        protected void SyncListInformation(
            CModbusDPListInformationBase listInformationBase,
            List<KeyValuePair<string, List<object>>> listUsedValue
            )
        {
            // Only the CModbusDPListInformation6611X type takes the collected legend texts as
            // UsedValue; any other information type, and a null one, leaves the list unused
            // because the type test fails.
            if (listInformationBase is CModbusDPListInformation6611X)
            {
                ((CModbusDPListInformation6611X)listInformationBase).UsedValue = listUsedValue;
            }
        }
        #endregion

        #region make lists to render
        protected virtual CModbusDPListDocument makeModbusList
        (
            XML_Geraet a_CpuDevice,
            XML_Geraet a_CurrDevice,
            bool a_bShowProjectInformation,
            bool a_bPrintForSingleDevice,
            bool a_bPrintCheckColumns,
            string a_strFilePath
        )
        {
            // A plain cast outside any try block: passing a device that is not an XML_ModbusGeraet
            // throws out of this method instead of returning null.
            XML_ModbusGeraet currDevice = (XML_ModbusGeraet)a_CurrDevice;

            // printDeviceList passes no CPU device, and then the CPU is looked up by the device's
            // own id; makeStationList passes the CPU found for the station.
            CpuInfo currCPU = HwInfo.FindCpuByGeraeteId
            (
                a_CpuDevice != null ? a_CpuDevice.IdGeraet : a_CurrDevice.IdGeraet
            );

            // The station is resolved from the CPU's station address, and the CPU's Modbus
            // information is either an SaPropertyList or a ModbusExtension; those are the two
            // cases handled in the project information below.
            AsInfo currStation = HwInfo.FindAsByCpuAdr(currCPU.Station);
            object oModbusInfoCurrCPU = HwInfo.ModbusInfo(currCPU.uID);

            XML_Zentralgeraet cpu = null;
            int cntStations = 0;
            int cntEvU = 0;
            int cntEvUSlave = 0;
            int cntIO = 0;
            int cntBED = 0;
            int cntMOD = 0;
            int cntStationBED = 0;
            int cntStationMOD = 0;

            // Maps a device type name to a counter array; only element 0 is read here and treated
            // as the number of devices of that type in the station.
            Dictionary<string, int[]> tabDeviceTypeCounter = new Dictionary<string, int[]>();

            CCommonManagerFunctions.analizeDeviceList(currStation.m_Station, out cpu, tabDeviceTypeCounter);

            // Types missing from the dictionary count as 0. Example: "IO__6620" mapped to [3] and
            // "IO__6640" mapped to [2] with no other IO types gives 5.
            cntIO = (tabDeviceTypeCounter.ContainsKey("IO__6620") ? tabDeviceTypeCounter["IO__6620"][0] : 0) +
                    (tabDeviceTypeCounter.ContainsKey("IO__6625") ? tabDeviceTypeCounter["IO__6625"][0] : 0) +
                    (tabDeviceTypeCounter.ContainsKey("IO__6630") ? tabDeviceTypeCounter["IO__6630"][0] : 0) +
                    (tabDeviceTypeCounter.ContainsKey("IO__6640") ? tabDeviceTypeCounter["IO__6640"][0] : 0);

            cntStationBED = (tabDeviceTypeCounter.ContainsKey("BED_6615") ? tabDeviceTypeCounter["BED_6615"][0] : 0) +
                     (tabDeviceTypeCounter.ContainsKey("BED_6618") ? tabDeviceTypeCounter["BED_6618"][0] : 0);

            // This station's Modbus device count is what the StationModbusGeräte legend entry
            // shows for the master configurations below.
            cntStationMOD = (tabDeviceTypeCounter.ContainsKey("MOD") ? tabDeviceTypeCounter["MOD"][0] : 0);


            // Passing null makes the counts cover the whole project rather than one station; they
            // fill the project-wide legend entries.
            CCommonManagerFunctions.analizeProject(null, out cntStations, out cntEvU, out cntEvUSlave, out cntBED, out cntMOD);

            List<XML_Geraet> universalClient = HwInfo.FindGeraeteListe(currStation.m_Station);

            // All six layout sections of the Modbus list specification are read once up front and
            // reused by the header, information, table, row and footer steps.
            SaPropertyList lstCurrentHeaderTranslated = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.modbusDPList, "Kopfzeile");
            SaPropertyList lstCurrentProjectinformationTranslated = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.modbusDPList, "Projektinformation");
            SaPropertyList lstCurrentTableHeaderTranslated = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.modbusDPList, "Tabellenkopf");
            SaPropertyList lstCurrentTableRowsTranslated = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.modbusDPList, "Tabellenzeilen");
            SaPropertyList lstCurrentColumsTranslated = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.modbusDPList, "Tabellenspalten");
            SaPropertyList lstCurrentTableFooterTranslated = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.modbusDPList, "Tabellenfuss");

            SaProjektInfo projectInfo = (SaProjektInfo)Globals.ProjektInfo;

            #region header
            string strLogo = "";

            CPDFBaseFont baseFontList = new CPDFBaseFont(TFontFamilie.Times, TFontStyle.Normal, 8);

            // The document gets the project-information section; its listInformation and
            // listTableHeader are filled by the steps below.
            CModbusDPListDocument docModbusList = new CModbusDPListDocument("X",
                baseFontList,
                8, THorizontalAlignment.Left, TVertikalAlignment.Top, 2, new CModbusDPListITextRenderer(), lstCurrentProjectinformationTranslated);

            // A missing logo entry is reported but does not stop the build; strLogo stays empty
            // and the path below becomes the image directory with a trailing backslash.
            try
            {
                strLogo = lstCurrentHeaderTranslated.Find("Logo").GetItemString("Pfad");
            }
            catch (Exception e)
            {
                string strLocalErrorMessage = "Fehler beim Auswerten der XML-Datei. Der Header-Property \"Logo\" konnte nicht gefunden werden.";
                SaEventLog.Do.WriteLog(MethodBase.GetCurrentMethod(), EventLogEntryType.Error, strLocalErrorMessage);
                MessageBox.Show(strLocalErrorMessage + "\r\n" + e.Message, LangUtils.Translate("GrafPro.FullTitle"));
            }

            strLogo = DriveUtil.IMGPfad() + "\\" + strLogo;

            CPDFBaseDocumentHeader header = new CPDFBaseDocumentHeader(strLogo);

            docModbusList.header = header;
            #endregion

            #region project information

            // Each legend entry pairs a specification key with a two-element list of an empty
            // string and the value text; title and "Modbus_Empty" entries carry a null list
            // instead. Any exception in this block, including reading a missing project property,
            // abandons the whole list and returns null.
            if (a_bShowProjectInformation)
            {
                List<KeyValuePair<string, List<object>>> listLegendTexts = new List<KeyValuePair<string, List<object>>>();
                try
                {
                    // Without Modbus information for the CPU the else branch throws, which lands
                    // in the catch below like any other missing value.
                    if (oModbusInfoCurrCPU != null)
                    {
                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("StationAutomationsstation", 
                            new List<object>{"",
                            (currStation.m_Station.ToString() + " -  [" + currCPU.Geraet.Bezeichnung + "]")}
                            ));

                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("Kommentar", new List<object>{"",
                            currCPU.Geraet.Kommentar}));

                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("Automationsstationen", new List<object>{"",cntStations.ToString()}));

                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("Zentralgeräte", new List<object>{"",cntEvU.ToString()}));

                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("Unterstationen", new List<object>{"",cntEvUSlave.ToString()}));

                        listLegendTexts.Add(new KeyValuePair<string, List<object>> ("AnzBediengeräte", new List<object>{"",cntBED.ToString()}));

                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("ProjektModbusGeräte", new List<object>{"",cntMOD.ToString()}));

                        // Project values come from the project info's Eigenschaften by property
                        // name and are converted with ToString, so each named property must exist
                        // with a non-null Wert.
                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("Kunde", new List<object> { "", projectInfo.Eigenschaften.Find("Kunde").Wert.ToString() }));

                        // Project name and project property are joined as "name | project" in one
                        // value.
                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("Projekt", new List<object> { "", projectInfo.Eigenschaften.Find("Projektname").Wert.ToString() + " | " + projectInfo.Eigenschaften.Find("Projekt").Wert.ToString() }));

                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("Kommisionsnummer", new List<object> { "", projectInfo.Eigenschaften.Find("Komm_nr").Wert.ToString() }));

                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("Bearbeiter", new List<object> { "", projectInfo.Eigenschaften.Find("Bearbeiter").Wert.ToString() }));

                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("Erstellt", new List<object> { "", projectInfo.Eigenschaften.Find("Erstellung").Wert.ToString() }));

                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("Bemerkung", new List<object> { "", projectInfo.Eigenschaften.Find("Kommentar").Wert.ToString() }));

                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("ErsteÄnderung", new List<object> { "", projectInfo.Eigenschaften.Find("Change1").Wert.ToString() }));

                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("ErsteÄnderungBemerkung", new List<object> { "", projectInfo.Eigenschaften.Find("Change1Comment").Wert.ToString() }));

                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("ZweiteÄnderung", new List<object> { "", projectInfo.Eigenschaften.Find("Change2").Wert.ToString() }));

                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("ZweiteÄnderungBemerkung", new List<object> { "", projectInfo.Eigenschaften.Find("Change2Comment").Wert.ToString() }));

                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("DritteÄnderung", new List<object> { "", projectInfo.Eigenschaften.Find("Change3").Wert.ToString() }));

                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("DritteÄnderungBemerkung", new List<object> { "", projectInfo.Eigenschaften.Find("Change3Comment").Wert.ToString() }));


                        // Older Modbus configuration stored as a flat property list; ModbusStateUI
                        // 3 is treated as TCP client and every other state as RTU master.
                        if (oModbusInfoCurrCPU is SaPropertyList)
                        {
                            #region old Modbus handling
                            SaPropertyList lstModbusInfoCurrCPU = (SaPropertyList)oModbusInfoCurrCPU;

                            SaProperty propParity = lstModbusInfoCurrCPU.Find("Parity");
                            SaProperty propStopBits = lstModbusInfoCurrCPU.Find("StopBits");
                            SaProperty propEchoResponse = lstModbusInfoCurrCPU.Find("EchoResponse");
                            SaProperty propBroadcast = lstModbusInfoCurrCPU.Find("sycBroadcast");
                            SaProperty propParaAktu = lstModbusInfoCurrCPU.Find("ParaAktu");

                            listLegendTexts.Add(new KeyValuePair<string, List<object>>("StationModbusGeräte", new List<object>{"",
                            cntStationMOD.ToString()}));

                            // The title entry has no value list, only a key, and it decides which
                            // heading precedes the parameters that follow.
                            listLegendTexts.Add(new KeyValuePair<string, List<object>>((currCPU.ModbusStateUI == 3) ? "Modbus_Title_TCP_Client" : "Modbus_Title_RTU_Master", null));

                            // Serial settings (baud rate, data bits, parity, stop bits, mode) are
                            // only listed for the RTU master case, not for state 3.
                            if (currCPU.ModbusStateUI != 3)
                            {
                                listLegendTexts.Add(new KeyValuePair<string, List<object>>("Baudrate", new List<object> { "", lstModbusInfoCurrCPU.GetValue("BaudRate") }));

                                listLegendTexts.Add(new KeyValuePair<string, List<object>>("Datenbits", new List<object> { "", lstModbusInfoCurrCPU.GetValue("DataBits") }));

                                // Coded settings are shown as translated text: the stored Wert is
                                // looked up in the property's Werteliste through
                                // getValuelistEntry.
                                listLegendTexts.Add(new KeyValuePair<string, List<object>>("Parität", new List<object> { "", getValuelistEntry(propParity.GetItemList("Werteliste"), propParity.GetItemString("Wert")) }));

                                listLegendTexts.Add(new KeyValuePair<string, List<object>>("Stoppbits", new List<object> { "", getValuelistEntry(propStopBits.GetItemList("Werteliste"), propStopBits.GetItemString("Wert")) }));

                                listLegendTexts.Add(new KeyValuePair<string, List<object>>("Betriebsart", new List<object> { "", getValuelistEntry(propEchoResponse.GetItemList("Werteliste"), propEchoResponse.GetItemString("Wert")) }));
                            }

                            // Timeout, retry, time synchronisation, parameter update, poll delay
                            // and deadband are listed for both RTU and TCP.
                            listLegendTexts.Add(new KeyValuePair<string, List<object>>("AntwortWartezeiten", new List<object> { "", lstModbusInfoCurrCPU.GetValue("RecvTimeout") }));

                            listLegendTexts.Add(new KeyValuePair<string, List<object>>("Telegrammwiederholungen", new List<object> { "", lstModbusInfoCurrCPU.GetValue("TelgrRetry") }));

                            listLegendTexts.Add(new KeyValuePair<string, List<object>>("Uhrzeitsynchronisation", new List<object> { "", getValuelistEntry(propBroadcast.GetItemList("Werteliste"), propBroadcast.GetItemString("Wert")) }));

                            listLegendTexts.Add(new KeyValuePair<string, List<object>>("Parameteraktualisierung", new List<object> { "", getValuelistEntry(propParaAktu.GetItemList("Werteliste"), propParaAktu.GetItemString("Wert")) }));

                            listLegendTexts.Add(new KeyValuePair<string, List<object>>("Laufzeitfaktor", new List<object> { "", lstModbusInfoCurrCPU.GetValue("PollDelay") }));

                            listLegendTexts.Add(new KeyValuePair<string, List<object>>("Toleranzband", new List<object> { "", lstModbusInfoCurrCPU.GetValue("Deadband") }));

                            // Frame settings and diagnostic flags are again RTU-only.
                            if (currCPU.ModbusStateUI != 3)
                            {

                                listLegendTexts.Add(new KeyValuePair<string, List<object>>("Framesicherung", new List<object> { "", lstModbusInfoCurrCPU.GetValue("EnableFrame") }));

                                listLegendTexts.Add(new KeyValuePair<string, List<object>>("Framepause", new List<object> { "", lstModbusInfoCurrCPU.GetValue("FrameDelay") }));

                                listLegendTexts.Add(new KeyValuePair<string, List<object>>("Diagnoseflags", new List<object> { "", lstModbusInfoCurrCPU.GetValue("DiagFlags") }));
                            }
                            #endregion
                        }
                        else if (oModbusInfoCurrCPU is ModbusExtension)
                        {
                            // Newer configuration: each entry of Using may switch on a named
                            // configuration, and both the RTU master and the TCP client block can
                            // be listed, each with its own station device count and a closing
                            // "Modbus_Empty" entry. A key whose configuration is not found adds
                            // nothing.
                            ModbusExtension oModbusExt = ((ModbusExtension)oModbusInfoCurrCPU);

                            foreach (KeyValuePair<string, string> _oUsing in oModbusExt.Using)
                            {
                                if (_oUsing.Key == "Modbus_RTU_Master")
                                {
                                    ModbusExtension.Configuration.Item oItemRTU = oModbusExt.Configurations.ListConfigurations.Find(x => x.Name == "Modbus_RTU_Master");
                                    if (oItemRTU != null)
                                    {
                                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("StationModbusGeräte", new List<object>{"",
                                                                                                    cntStationMOD.ToString()}));

                                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("Modbus_Title_RTU_Master", null));

                                        // Keys carry an "$RTU:" prefix so the RTU parameters are
                                        // looked up separately from the TCP ones in the
                                        // specification.
                                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("$RTU:Baudrate", new List<object> { "", oItemRTU.ListItemAttribute.GetValue("BaudRate") }));

                                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("$RTU:Datenbits", new List<object> { "", oItemRTU.ListItemAttribute.GetValue("DataBits") }));

                                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("$RTU:Parität", new List<object> { "", getValuelistEntry(oItemRTU.ListItemAttribute["Parity"].GetItemList("Werteliste"), oItemRTU.ListItemAttribute.GetValue("Parity")) }));

                                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("$RTU:Stoppbits", new List<object> { "", getValuelistEntry(oItemRTU.ListItemAttribute["StopBits"].GetItemList("Werteliste"), oItemRTU.ListItemAttribute.GetValue("StopBits")) }));

                                        // The mode text is always looked up with index "1", not
                                        // with a stored value.
                                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("$RTU:Betriebsart", new List<object> { "", getValuelistEntry(oItemRTU.ListItemAttribute["EchoResponse"].GetItemList("Werteliste"), "1") }));


                                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("$RTU:AntwortWartezeiten", new List<object> { "", oItemRTU.ListItemAttribute.GetValue("RecvTimeout") }));

                                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("$RTU:Telegrammwiederholungen", new List<object> { "", oItemRTU.ListItemAttribute.GetValue("TelgrRetry") }));

                                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("$RTU:Uhrzeitsynchronisation", new List<object> { "", getValuelistEntry(oItemRTU.ListItemAttribute["sycBroadcast"].GetItemList("Werteliste"), oItemRTU.ListItemAttribute.GetValue("sycBroadcast")) }));

                                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("$RTU:Parameteraktualisierung", new List<object> { "", getValuelistEntry(oItemRTU.ListItemAttribute["ParaAktu"].GetItemList("Werteliste"), oItemRTU.ListItemAttribute.GetValue("ParaAktu")) }));

                                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("$RTU:Laufzeitfaktor", new List<object> { "", oItemRTU.ListItemAttribute.GetValue("PollDelay") }));

                                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("$RTU:Toleranzband", new List<object> { "", oItemRTU.ListItemAttribute.GetValue("Deadband") }));

                                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("$RTU:Framesicherung", new List<object> { "", oItemRTU.ListItemAttribute.GetValue("EnableFrame") }));

                                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("$RTU:Framepause", new List<object> { "", oItemRTU.ListItemAttribute.GetValue("FrameDelay") }));


                                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("Modbus_Empty", null));
                                    }
                                }
                                // Checked independently of the RTU key above, so one Using entry
                                // can add at most one of the two blocks, but different entries can
                                // add both.
                                if (_oUsing.Key == "Modbus_TCP_Client")
                                {
                                    ModbusExtension.Configuration.Item oItemTCPClient = oModbusExt.Configurations.ListConfigurations.Find(x => x.Name == "Modbus_TCP_Client");
                                    if (oItemTCPClient != null)
                                    {
                                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("StationModbusGeräte", new List<object>{"",
                                                                                                    cntStationMOD.ToString()}));

                                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("Modbus_Title_TCP_Client", null));

                                        // The TCP client block lists only timing and
                                        // synchronisation values, with "$TCP:" prefixed keys, and
                                        // no serial settings.
                                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("$TCP:AntwortWartezeiten", new List<object> { "", oItemTCPClient.ListItemAttribute.GetValue("RecvTimeout") }));

                                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("$TCP:Telegrammwiederholungen", new List<object> { "", oItemTCPClient.ListItemAttribute.GetValue("TelgrRetry") }));

                                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("$TCP:Uhrzeitsynchronisation", new List<object> { "", getValuelistEntry(oItemTCPClient.ListItemAttribute["sycBroadcast"].GetItemList("Werteliste"), oItemTCPClient.ListItemAttribute.GetValue("sycBroadcast")) }));

                                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("$TCP:Parameteraktualisierung", new List<object> { "", getValuelistEntry(oItemTCPClient.ListItemAttribute["ParaAktu"].GetItemList("Werteliste"), oItemTCPClient.ListItemAttribute.GetValue("ParaAktu")) }));

                                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("$TCP:Laufzeitfaktor", new List<object> { "", oItemTCPClient.ListItemAttribute.GetValue("PollDelay") }));

                                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("$TCP:Toleranzband", new List<object> { "", oItemTCPClient.ListItemAttribute.GetValue("Deadband") }));

                                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("Modbus_Empty", null));
                                    }
                                }

                            }

                        }
                    }
                    else
                        throw new Exception("invalid modbus configuration");
                }
                catch (Exception e)
                {
                    // Any failure in the information block is logged and shown, and the method
                    // returns null, so the caller gets no document for this device at all.
                    string strLocalErrorMessage = "Eine Projektinformation konnte nicht ermittelt werden. Fehlt sie oder ist sie falsch geschrieben?";
                    SaEventLog.Do.WriteLog(MethodBase.GetCurrentMethod(), EventLogEntryType.Error, strLocalErrorMessage);
                    MessageBox.Show(strLocalErrorMessage + "\r\n" + e.Message, LangUtils.Translate("GrafPro.FullTitle"));
                    return null;
                }


                // Runs only after every legend entry was collected without error.
                SyncListInformation(docModbusList.listInformation, listLegendTexts);
            }
            else
            {
                // Without project information the document's information part is cleared.
                docModbusList.listInformation = null;
            }
            
            #endregion

            #region table
            // Any failure while building the table header, including a missing section entry or a
            // non-numeric column count, is logged and shown and makes the method return null.
            try
            {
                docModbusList.listTableHeader.subscribe =
                    CCommonManagerFunctions.makeTextElement(
                            lstCurrentTableHeaderTranslated.Find("Unterschrift")
                        );

                docModbusList.listTableHeader.check =
                    CCommonManagerFunctions.makeTextElement(
                            lstCurrentTableHeaderTranslated.Find("Check")
                        );

                docModbusList.listTableHeader.title =
                    CCommonManagerFunctions.makeTextElement(
                            lstCurrentTableHeaderTranslated.Find("Titel")
                        );

                docModbusList.listTableHeader.field =
                    CCommonManagerFunctions.makeTextElement(
                            lstCurrentTableHeaderTranslated.Find("Feld")
                        );

                // Parts of the title line: the translated station label with an underscore
                // appended, and the translated device label.
                string strTemp = LangUtils.Translate("$Automationsstation") + "_";
                string strTemp1 = LangUtils.Translate("$PDFModbusgerät");
                string strTemp2 = LangUtils.Translate("$PDFListeTyp");
                strTemp2 += ":";

                string strSpecialComment = "";

                // The bracketed mode text depends on ModbusStateUI: 1 gives RTU master, 3 gives
                // TCP client, and 256 or more defers to the device's "Zuordnung" value (0 RTU
                // master, 1 TCP client, otherwise "(-undef-) "). Any other state, or a missing
                // "Zuordnung", leaves it empty.
                if (currCPU.ModbusStateUI == 1)
                {
                    strSpecialComment = "(" + LangUtils.TranslateCond("$PDFModbus_RTU_Master") + ") ";
                }
                else if (currCPU.ModbusStateUI == 3)
                {
                    strSpecialComment = "(" + LangUtils.TranslateCond("$PDFModbus_TCP_Client") + ") ";
                }
                else if (currCPU.ModbusStateUI >= 256)
                {
                    SaProperty propCpuType = currDevice.m_PropListStd.Find("Zuordnung");

                    if (propCpuType != null)
                    {
                        switch (propCpuType.GetItemInt("Wert"))
                        {
                            case 0: strSpecialComment = "(" + LangUtils.TranslateCond("$PDFModbus_RTU_Master") + ") "; break;
                            case 1: strSpecialComment = "(" + LangUtils.TranslateCond("$PDFModbus_TCP_Client") + ") "; break;
                            default: strSpecialComment = "(-undef-) "; break;
                        }
                    }
                }

                // Example: station label "AS_", station 3, device label "Dev", StationsNr 7, mode
                // text "(RTU) " and Bezeichnung "Pump" give "AS_3  Dev7 (RTU) Pump".
                docModbusList.listTableHeader.title.text = strTemp + currStation.m_Station.ToString() + "  " + strTemp1 + currDevice.StationsNr + " " + strSpecialComment + a_CurrDevice.Bezeichnung;

                // The three device comments are joined with " / " even when empty, so three empty
                // comments still yield " /  / ".
                string strGeraeteWert = ((XML_Geraet)currDevice).m_PropListStd.Find("Kommentar1").GetItemString("Wert");
                strGeraeteWert += " / " + ((XML_Geraet)currDevice).m_PropListStd.Find("Kommentar2").GetItemString("Wert");
                strGeraeteWert += " / " + ((XML_Geraet)currDevice).m_PropListStd.Find("Kommentar3").GetItemString("Wert");

                docModbusList.listTableHeader.field.text = strGeraeteWert;

                // int.Parse throws on a non-numeric value, which ends in the catch below.
                docModbusList.listTableHeader.innerTableColumnCount = int.Parse(lstCurrentTableHeaderTranslated.Find("InnereTabelle").GetItemString("AnzahlSpalten"));

                // The index i counts every column, hidden ones included. Example: columns A
                // visible, B hidden, C visible and D visible with an inner count of 3 and check
                // columns off give A and C; D at index 3 is dropped.
                for (int i = 0; i < lstCurrentColumsTranslated.Count; i++)
                {
                    SaProperty item = lstCurrentColumsTranslated[i];
                    if (item.GetItemString("Sichtbar").ToUpper() == "TRUE")
                    {
                        if (a_bPrintCheckColumns)
                            docModbusList.listTableHeader.addColumn(CCommonManagerFunctions.makeColumnElement(item));
                        else
                        {
                            if (i < docModbusList.listTableHeader.innerTableColumnCount)
                                docModbusList.listTableHeader.addColumn(CCommonManagerFunctions.makeColumnElement(item));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                string strLocalErrorMessage = "Fehler beim Auswerten der XML-Datei. Eine Tabellenkopfdefinition konnte nicht initialisiert werden.";
                SaEventLog.Do.WriteLog(MethodBase.GetCurrentMethod(), EventLogEntryType.Error, strLocalErrorMessage);
                MessageBox.Show(strLocalErrorMessage + "\r\n" + e.Message, LangUtils.Translate("GrafPro.FullTitle"));
                return null;
            }
            #endregion

            #region table row
            // Row colours come from the "Hintergrundfarbe" entry, parsed with the invariant
            // culture so a dot is the decimal separator; "0.9" parses but "0,9" fails and falls
            // back.
            float fBGColor1 = WHITE_BACKROUND;
            float fBGColor2 = GRAY_BACKROUND;

            string strCurrBGColor1 = lstCurrentTableRowsTranslated.Find("Hintergrundfarbe").GetItemString("Weiss");
            string strCurrBGColor2 = lstCurrentTableRowsTranslated.Find("Hintergrundfarbe").GetItemString("Grau");
            
            // TryParse sets its output to 0 on failure, so the default has to be written back
            // explicitly.
            if(!float.TryParse(strCurrBGColor1, NumberStyles.Float, CultureInfo.InvariantCulture, out fBGColor1))
                fBGColor1 = WHITE_BACKROUND;

            if (!float.TryParse(strCurrBGColor2, NumberStyles.Float, CultureInfo.InvariantCulture, out fBGColor2))
                fBGColor2 = GRAY_BACKROUND;
            #endregion

            #region rows

            // For Romutec devices the data points are sorted by module name and then register;
            // otherwise the order HwInfo returns is kept.
            List<ModbusDpkt> listModbusDpkt = HwInfo.GetLinkedDp(currDevice);

            if (currDevice.IsRomutec)
            {
                listModbusDpkt.Sort(new Comparison<ModbusDpkt>(sortFirstByModuleNameAndSecondByRegister));
            }

            // Every row is added with the first background colour and background drawing switched
            // off.
            for (int r = 0; r < listModbusDpkt.Count; r++)
            {
                bool bDrawBackround = false;

                float fCurrBGColor = fBGColor1;

                List<CPDFBaseTextElement> listColums = new List<CPDFBaseTextElement>();

                for (int c = 0; c < lstCurrentColumsTranslated.Count; c++)
                {
                    SaProperty property = lstCurrentColumsTranslated[c];

                    string strCurrVisible = property.GetItemString("Sichtbar");


                    // The same two filters as the header loop, applied with the same column index,
                    // keep the number and order of cells in each row equal to the header columns.
                    if (c >= docModbusList.listTableHeader.innerTableColumnCount && !a_bPrintCheckColumns)
                        continue;

                    strCurrVisible = strCurrVisible.ToUpper();

                    if (strCurrVisible != "TRUE")
                        continue;

                    // Column names are matched case-insensitively; any visible column without a
                    // case here gets a single space so the row still has one cell per header
                    // column.
                    switch (property.Name.ToUpper())
                    {
                        case "SIGNALNAME":
                            {
                                string strValue = HwInfo.Modbus_GetDpktName(listModbusDpkt[r]);

                                listColums.Add(new CPDFBaseTextElement(strValue));
                            }
                            break;
                        case "KOMMENTAR":
                            {
                                string strValue = listModbusDpkt[r].Kommentar;
                                if (currDevice.IsRomutec)
                                {
                                    // For Romutec devices the module name precedes the comment,
                                    // separated by "  |  ", which matches the module-first sort
                                    // above.
                                    strValue = listModbusDpkt[r].ModulName +  "  |  " + strValue;
                                }
                                listColums.Add(new CPDFBaseTextElement(strValue));
                            }
                            break;
                        case "REGISTER":
                            {
                                // The prefix follows the register range: below 10000 "CL", 10000
                                // to 29999 "IN", 30000 to 39999 "IR", 40000 and above "HR".
                                // Example: register 30005 gives "IR_" followed by its
                                // RegisterString.
                                string strValue = "";
                                if (listModbusDpkt[r].Register < 10000)
                                {
                                    strValue = "CL";
                                }
                                else if (listModbusDpkt[r].Register < 30000)
                                {
                                    strValue = "IN";
                                }
                                else if (listModbusDpkt[r].Register < 40000)
                                {
                                    strValue = "IR";
                                }
                                else
                                {
                                    strValue = "HR";
                                }
                                strValue = strValue + "_" + listModbusDpkt[r].RegisterString;
                                listColums.Add(new CPDFBaseTextElement(strValue));
                            }
                            break;
                        case "ZIEL":
                            {
                                // Shows the plan the data point is linked to.
                                listColums.Add(new CPDFBaseTextElement(listModbusDpkt[r].LinkedPlan));
                            }
                            break;
                        default:
                            {
                                listColums.Add(new CPDFBaseTextElement(" "));
                            }
                            break;
                    }
                }

                docModbusList.addRow(listColums, fCurrBGColor, bDrawBackround);
            }
            #endregion

            #region footer
            // Any failure while building the footer is logged and shown and the method returns
            // null; only the file name part of the target path appears in the footer.
            try
            {
                // Example: "out\List.pdf" becomes "List.pdf"; an empty or null path gives an empty
                // or null name that drops out of the concatenation.
                a_strFilePath = Path.GetFileName(a_strFilePath);

                CPDFBaseDocumentFooter footer =
                    new CPDFBaseDocumentFooter("", baseFontList, THorizontalAlignment.Left, TVertikalAlignment.Top);

                footer.title =
                    CCommonManagerFunctions.makeTextElement(lstCurrentTableFooterTranslated.Find("Fusszeilentitel"));

                // The title line joins the file name, a run of spaces, the project name, the
                // station name, the device Name and its StationsNr.
                footer.title.text =
                    a_strFilePath
                    + "                       " +
                    projectInfo.Eigenschaften.Find("Projektname").Wert.ToString() + " / " +
                    currStation.m_Name.ToString() + " / " + a_CurrDevice.Name +
                    "   " +
                    currDevice.StationsNr.ToString()
                    ;

                footer.page =
                    CCommonManagerFunctions.makeTextElement(lstCurrentTableFooterTranslated.Find("Seite"));

                // Day, month and year are joined with dots and no zero padding, so single-digit
                // days and months take one character; the date is put in front of the page text
                // from the specification.
                footer.page.text =
                    (DateTime.Now.Day + "." + DateTime.Now.Month + "." + DateTime.Now.Year) +
                    "      " +
                    footer.page.text;

                docModbusList.footer = footer;
            }
            catch (Exception e)
            {
                string strLocalErrorMessage = "Fehler beim Auswerten der XML-Datei. Der Seitenfuss konnte nicht initialisiert werden.";
                SaEventLog.Do.WriteLog(MethodBase.GetCurrentMethod(), EventLogEntryType.Error, strLocalErrorMessage);
                MessageBox.Show(strLocalErrorMessage +  "\r\n" + e.Message, LangUtils.Translate("GrafPro.FullTitle"));
                return null;
            }
            #endregion

            return docModbusList;
        }

        /// <summary>
        /// Builds the list for the Modbus slave side of a CPU, with the same layout steps as
        /// makeModbusList but slave settings in the legend and the CPU's slave data points as rows.
        /// </summary>
        protected virtual CModbusDPListDocument makeModbusSlaveList
        (
            XML_Geraet a_CurrDevice,
            bool a_bShowProjectInformation,
            bool a_bPrintForSingleDevice,
            bool a_bPrintCheckColumns,
            string a_strFilePath
        )
        {
            // A new XML_ModbusGeraet is built from the device instead of casting it, so the CPU
            // device passed by makeStationList can be used here.
            XML_ModbusGeraet currDevice =
                new XML_ModbusGeraet(a_CurrDevice);

            // The CPU is found by the passed device's own id.
            CpuInfo currCPU = HwInfo.FindCpuByGeraeteId(a_CurrDevice.IdGeraet);

            AsInfo currStation = HwInfo.FindAsByCpuAdr(currCPU.Station);
            object oModbusInfoCurrCPU = HwInfo.ModbusInfo(currCPU.uID);

            int cntStations = 0;
            int cntEvU = 0;
            int cntEvUSlave = 0;
            int cntBED = 0;
            int cntMOD = 0;

            // Project-wide counts for the legend; no station device types are counted here.
            CCommonManagerFunctions.analizeProject(null, out cntStations, out cntEvU, out cntEvUSlave, out cntBED, out cntMOD);

            List<XML_Geraet> universalClient = HwInfo.FindGeraeteListe(currStation.m_Station);

            SaPropertyList lstCurrentHeaderTranslated = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.modbusDPList, "Kopfzeile");
            SaPropertyList lstCurrentProjectinformationTranslated = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.modbusDPList, "Projektinformation");
            SaPropertyList lstCurrentTableHeaderTranslated = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.modbusDPList, "Tabellenkopf");
            SaPropertyList lstCurrentTableRowsTranslated = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.modbusDPList, "Tabellenzeilen");
            SaPropertyList lstCurrentColumsTranslated = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.modbusDPList, "Tabellenspalten");
            SaPropertyList lstCurrentTableFooterTranslated = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.modbusDPList, "Tabellenfuss");

            SaProjektInfo projectInfo = (SaProjektInfo)Globals.ProjektInfo;

            #region header
            string strLogo = "";

            CPDFBaseFont baseFontList = new CPDFBaseFont(TFontFamilie.Times, TFontStyle.Normal, 8);

            CModbusDPListDocument docModbusList = new CModbusDPListDocument("X",
                baseFontList,
                8, THorizontalAlignment.Left, TVertikalAlignment.Top, 2, new CModbusDPListITextRenderer(), lstCurrentProjectinformationTranslated);
            // As in makeModbusList, a missing logo entry is reported and the build continues with
            // the image directory as the logo path.
            try
            {
                strLogo = lstCurrentHeaderTranslated.Find("Logo").GetItemString("Pfad");
            }
            catch (Exception e)
            {
                string strLocalErrorMessage = "Fehler beim Auswerten der XML-Datei. Der Header-Property \"Logo\" konnte nicht gefunden werden.";
                SaEventLog.Do.WriteLog(MethodBase.GetCurrentMethod(), EventLogEntryType.Error, strLocalErrorMessage);
                MessageBox.Show(strLocalErrorMessage + "\r\n" + e.Message, LangUtils.Translate("GrafPro.FullTitle"));
            }

            strLogo = DriveUtil.IMGPfad() + "\\" + strLogo;

            CPDFBaseDocumentHeader header = new CPDFBaseDocumentHeader(strLogo);

            docModbusList.header = header;
            #endregion


            #region project information

            // Same legend structure as the master list, but the Modbus part lists slave settings
            // and the station device count entry carries two null values instead of a count.
            if (a_bShowProjectInformation)
            {
                int cntObjects = 0;
                List<KeyValuePair<string, List<object>>> listLegendTexts = new List<KeyValuePair<string, List<object>>>();
                try
                {
                    if (oModbusInfoCurrCPU != null)
                    {
                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("StationAutomationsstation", new List<object>{"",
                            (currStation.m_Station.ToString() + " -  [" + currCPU.Geraet.Bezeichnung + "]")}
                            ));

                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("Kommentar", new List<object>{"",
                            currCPU.Geraet.Kommentar}));

                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("Automationsstationen", new List<object>{"",cntStations.ToString()}));

                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("Zentralgeräte", new List<object>{"",cntEvU.ToString()}));

                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("Unterstationen", new List<object>{"",cntEvUSlave.ToString()}));

                        listLegendTexts.Add(new KeyValuePair<string, List<object>> ("AnzBediengeräte", new List<object>{"",cntBED.ToString()}));

                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("ProjektModbusGeräte", new List<object>{"",cntMOD.ToString()}));

                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("Kunde", new List<object> { "", projectInfo.Eigenschaften.Find("Kunde").Wert.ToString() }));

                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("Projekt", new List<object> { "", projectInfo.Eigenschaften.Find("Projektname").Wert.ToString() + " | " + projectInfo.Eigenschaften.Find("Projekt").Wert.ToString() }));

                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("Kommisionsnummer", new List<object> { "", projectInfo.Eigenschaften.Find("Komm_nr").Wert.ToString() }));

                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("Bearbeiter", new List<object> { "", projectInfo.Eigenschaften.Find("Bearbeiter").Wert.ToString() }));

                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("Erstellt", new List<object> { "", projectInfo.Eigenschaften.Find("Erstellung").Wert.ToString() }));

                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("Bemerkung", new List<object> { "", projectInfo.Eigenschaften.Find("Kommentar").Wert.ToString() }));

                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("ErsteÄnderung", new List<object> { "", projectInfo.Eigenschaften.Find("Change1").Wert.ToString() }));

                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("ErsteÄnderungBemerkung", new List<object> { "", projectInfo.Eigenschaften.Find("Change1Comment").Wert.ToString() }));

                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("ZweiteÄnderung", new List<object> { "", projectInfo.Eigenschaften.Find("Change2").Wert.ToString() }));

                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("ZweiteÄnderungBemerkung", new List<object> { "", projectInfo.Eigenschaften.Find("Change2Comment").Wert.ToString() }));

                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("DritteÄnderung", new List<object> { "", projectInfo.Eigenschaften.Find("Change3").Wert.ToString() }));

                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("DritteÄnderungBemerkung", new List<object> { "", projectInfo.Eigenschaften.Find("Change3Comment").Wert.ToString() }));


                        // Older flat configuration: always shown under the RTU slave heading with
                        // its serial parameters.
                        if (oModbusInfoCurrCPU is SaPropertyList)
                        {

                            #region old Modbus handling
                            SaPropertyList lstModbusInfoCurrCPU = (SaPropertyList)oModbusInfoCurrCPU;

                            SaProperty propParity = lstModbusInfoCurrCPU.Find("Parity");
                            SaProperty propStopBits = lstModbusInfoCurrCPU.Find("StopBits");
                            SaProperty propEchoResponse = lstModbusInfoCurrCPU.Find("EchoResponse");
                            SaProperty propBroadcast = lstModbusInfoCurrCPU.Find("sycBroadcast");
                            SaProperty propParaAktu = lstModbusInfoCurrCPU.Find("ParaAktu");

                            listLegendTexts.Add(new KeyValuePair<string, List<object>>("StationModbusGeräte", new List<object>{(null),
                                (null)                                 }
                                ));

                            listLegendTexts.Add(new KeyValuePair<string, List<object>>("Modbus_Title_RTU_Slave", null));

                            listLegendTexts.Add(new KeyValuePair<string, List<object>>("Baudrate", new List<object> { "", lstModbusInfoCurrCPU.GetValue("BaudRate") }));

                            listLegendTexts.Add(new KeyValuePair<string, List<object>>("Datenbits", new List<object> { "", lstModbusInfoCurrCPU.GetValue("DataBits") }));

                            listLegendTexts.Add(new KeyValuePair<string, List<object>>("Parität", new List<object> { "", getValuelistEntry(propParity.GetItemList("Werteliste"), propParity.GetItemString("Wert")) }));

                            listLegendTexts.Add(new KeyValuePair<string, List<object>>("Stoppbits", new List<object> { "", getValuelistEntry(propStopBits.GetItemList("Werteliste"), propStopBits.GetItemString("Wert")) }));

                            listLegendTexts.Add(new KeyValuePair<string, List<object>>("Betriebsart", new List<object> { "", getValuelistEntry(propEchoResponse.GetItemList("Werteliste"), propEchoResponse.GetItemString("Wert")) }));

                            #endregion
                            cntObjects++;
                        }
                        else if (oModbusInfoCurrCPU is ModbusExtension)
                        {
                            // Newer configuration: an RTU slave block and a TCP server block are
                            // each added when Using names them and the named configuration exists,
                            // each ending with a "Modbus_Empty" entry.
                            ModbusExtension oModbusExt = ((ModbusExtension)oModbusInfoCurrCPU);

                            foreach (KeyValuePair<string, string> _oUsing in oModbusExt.Using)
                            {
                                if (_oUsing.Key == "Modbus_RTU_Slave")
                                {
                                    ModbusExtension.Configuration.Item oItemRTU = oModbusExt.Configurations.ListConfigurations.Find(x => x.Name == "Modbus_RTU_Slave");
                                    if (oItemRTU != null)
                                    {
                                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("StationModbusGeräte", new List<object>{(null),
                                                                                                    (null)}));

                                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("Modbus_Title_RTU_Slave", null));

                                        // Both slave blocks list the configured slave address
                                        // first.
                                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("SlaveAdr", new List<object> { "", oItemRTU.ListItemAttribute.GetValue("SlaveAdr") }));

                                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("$RTU:Baudrate", new List<object> { "", oItemRTU.ListItemAttribute.GetValue("BaudRate") }));

                                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("$RTU:Datenbits", new List<object> { "", oItemRTU.ListItemAttribute.GetValue("DataBits") }));

                                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("$RTU:Parität", new List<object> { "", getValuelistEntry(oItemRTU.ListItemAttribute["Parity"].GetItemList("Werteliste"), oItemRTU.ListItemAttribute.GetValue("Parity")) }));

                                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("$RTU:Stoppbits", new List<object> { "", getValuelistEntry(oItemRTU.ListItemAttribute["StopBits"].GetItemList("Werteliste"), oItemRTU.ListItemAttribute.GetValue("StopBits")) }));

                                        // As on the master side, the mode text is looked up with
                                        // index "1".
                                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("$RTU:Betriebsart", new List<object> { "", getValuelistEntry(oItemRTU.ListItemAttribute["EchoResponse"].GetItemList("Werteliste"), "1") }));


                                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("Modbus_Empty", null));

                                        cntObjects++;
                                    }
                                }
                                if (_oUsing.Key == "Modbus_TCP_Server")
                                {
                                    ModbusExtension.Configuration.Item oItemTCPServer = oModbusExt.Configurations.ListConfigurations.Find(x => x.Name == "Modbus_TCP_Server");
                                    if (oItemTCPServer != null)
                                    {
                                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("StationModbusGeräte", new List<object>{(null),
                                                                                                    (null)}));

                                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("Modbus_Title_TCP_Server", null));

                                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("SlaveAdr", new List<object> { "", oItemTCPServer.ListItemAttribute.GetValue("SlaveAdr") }));

                                        // When UseNewDefaultPort equals "1" the port is the fixed
                                        // value 502; otherwise ServerPort is converted to a
                                        // number. Example: "0" and "1502" give 1502, and a
                                        // non-numeric ServerPort throws into the catch below.
                                        uint rPortNumber = Convert.ToBoolean(oItemTCPServer.ListItemAttribute.GetValue("UseNewDefaultPort") == "1") ? 502 : Convert.ToUInt32(oItemTCPServer.ListItemAttribute.GetValue("ServerPort"));

                                        // The raw UseNewDefaultPort value is listed as well as the
                                        // port that results from it.
                                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("$TCP:UseNewDefaultPort", new List<object> { "", oItemTCPServer.ListItemAttribute.GetValue("UseNewDefaultPort") }));

                                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("$TCP:Port", new List<object> { "", rPortNumber.ToString() }));

                                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("$TCP:AnzahlVerbindungen", new List<object> { "", oItemTCPServer.ListItemAttribute.GetValue("ServerConnect") }));

                                        listLegendTexts.Add(new KeyValuePair<string, List<object>>("Modbus_Empty", null));

                                        cntObjects++;
                                    }
                                }

                            }

                        }
                    }
                    else
                        throw new Exception("invalid modbus configuration");
                }
                catch (Exception e)
                {
                    // Any failure here, including a missing configuration attribute, is logged and
                    // shown and the method returns null.
                    string strLocalErrorMessage = "Eine Projektinformation konnte nicht ermittelt werden. Fehlt sie oder ist sie falsch geschrieben?";
                    SaEventLog.Do.WriteLog(MethodBase.GetCurrentMethod(), EventLogEntryType.Error, strLocalErrorMessage);
                    MessageBox.Show(strLocalErrorMessage + "\r\n" + e.Message, LangUtils.Translate("GrafPro.FullTitle"));
                    return null;
                }

                SyncListInformation(docModbusList.listInformation, listLegendTexts);
            }
            else
            {
                docModbusList.listInformation = null;
            }
            #endregion

            #region table
            // Table header built as in makeModbusList; any failure returns null.
            try
            {
                docModbusList.listTableHeader.subscribe =
                    CCommonManagerFunctions.makeTextElement(
                            lstCurrentTableHeaderTranslated.Find("Unterschrift")
                        );

                docModbusList.listTableHeader.check =
                    CCommonManagerFunctions.makeTextElement(
                            lstCurrentTableHeaderTranslated.Find("Check")
                        );

                docModbusList.listTableHeader.title =
                    CCommonManagerFunctions.makeTextElement(
                            lstCurrentTableHeaderTranslated.Find("Titel")
                        );

                docModbusList.listTableHeader.field =
                    CCommonManagerFunctions.makeTextElement(
                            lstCurrentTableHeaderTranslated.Find("Feld")
                        );

                string strTemp = LangUtils.Translate("$Automationsstation") + "_";
                string strTemp1 = LangUtils.Translate("$PDFModbusgerät");
                string strTemp2 = LangUtils.Translate("$PDFListeTyp");
                strTemp2 += ":";

                // The title uses the CPU's slave address instead of the device station number and
                // has no mode text. Example: station 3, slave address 12 and Bezeichnung "CPU"
                // give "<station label>_3  <device label>12  CPU".
                int adrSlave = currCPU.ModbusSlaveStation;
                string adrSlaveString = adrSlave.ToString();

                docModbusList.listTableHeader.title.text = strTemp + currStation.m_Station.ToString() + "  " + strTemp1 + adrSlaveString
                    + "  " + a_CurrDevice.Bezeichnung;

                // The field line shows only the device's own comment.
                string strGeraeteWert = a_CurrDevice.Kommentar;

                docModbusList.listTableHeader.field.text = strGeraeteWert;

                docModbusList.listTableHeader.innerTableColumnCount = int.Parse(lstCurrentTableHeaderTranslated.Find("InnereTabelle").GetItemString("AnzahlSpalten"));

                // Same visibility and inner-column filter as the master list, so rows and header
                // agree.
                for (int i = 0; i < lstCurrentColumsTranslated.Count; i++)
                {
                    SaProperty item = lstCurrentColumsTranslated[i];
                    if (item.GetItemString("Sichtbar").ToUpper() == "TRUE")
                    {
                        if (a_bPrintCheckColumns)
                            docModbusList.listTableHeader.addColumn(CCommonManagerFunctions.makeColumnElement(item));
                        else
                        {
                            if (i < docModbusList.listTableHeader.innerTableColumnCount)
                                docModbusList.listTableHeader.addColumn(CCommonManagerFunctions.makeColumnElement(item));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                string strLocalErrorMessage = "Fehler beim Auswerten der XML-Datei. Eine Tabellenkopfdefinition konnte nicht initialisiert werden.";
                SaEventLog.Do.WriteLog(MethodBase.GetCurrentMethod(), EventLogEntryType.Error, strLocalErrorMessage);
                MessageBox.Show(strLocalErrorMessage + "\r\n" + e.Message, LangUtils.Translate("GrafPro.FullTitle"));
                return null;
            }
            #endregion

            #region table row
            // Background colours parsed as in makeModbusList, falling back to the defaults when
            // parsing fails.
            float fBGColor1 = WHITE_BACKROUND;
            float fBGColor2 = GRAY_BACKROUND;

            string strCurrBGColor1 = lstCurrentTableRowsTranslated.Find("Hintergrundfarbe").GetItemString("Weiss");
            string strCurrBGColor2 = lstCurrentTableRowsTranslated.Find("Hintergrundfarbe").GetItemString("Grau");
            
            if(!float.TryParse(strCurrBGColor1, NumberStyles.Float, CultureInfo.InvariantCulture, out fBGColor1))
                fBGColor1 = WHITE_BACKROUND;

            if (!float.TryParse(strCurrBGColor2, NumberStyles.Float, CultureInfo.InvariantCulture, out fBGColor2))
                fBGColor2 = GRAY_BACKROUND;
            #endregion

            #region rows

            // Rows are the slave data points of the CPU, in the order HwInfo returns them.
            List<CModbusSlaveDpktEx> listSlaveDpkt = HwInfo.GetModSlaveDpList(currCPU);

            // As in makeModbusList, every row uses the first colour with background drawing off.
            for (int r = 0; r < listSlaveDpkt.Count; r++)
            {
                bool bDrawBackround = false;

                float fCurrBGColor = fBGColor1;

                List<CPDFBaseTextElement> listColums = new List<CPDFBaseTextElement>();

                for (int c = 0; c < lstCurrentColumsTranslated.Count; c++)
                {
                    SaProperty property = lstCurrentColumsTranslated[c];

                    string strCurrVisible = property.GetItemString("Sichtbar");

                    // Same filters as the header loop, keeping one cell per header column.
                    if (c >= docModbusList.listTableHeader.innerTableColumnCount && !a_bPrintCheckColumns)
                        continue;

                    strCurrVisible = strCurrVisible.ToUpper();

                    if (strCurrVisible != "TRUE")
                        continue;

                    switch (property.Name.ToUpper())
                    {
                        case "SIGNALNAME":
                            {
                                string strValue = listSlaveDpkt[r].Name;

                                listColums.Add(new CPDFBaseTextElement(strValue));
                            }
                            break;
                        case "KOMMENTAR":
                            {
                                string strValue = listSlaveDpkt[r].Kommentar;

                                // Holding registers (40000 and above) whose id kenner is spzeql or
                                // anzeql get their substitute texts appended, each as "[key]:
                                // value" on its own line. Example: comment "Mode" with entries 0
                                // "Off" and 1 "On" gives "Mode", "[0]: Off", "[1]: On" on three
                                // lines.
                                if (listSlaveDpkt[r].Register >= 40000 && (DbUtils.IdMgr.GetKennerFromID(listSlaveDpkt[r].DpktID) == IDKenner.spzeql || DbUtils.IdMgr.GetKennerFromID(listSlaveDpkt[r].DpktID) == IDKenner.anzeql))
                                {
                                    StringBuilder sbBuild = new StringBuilder();
                                    // A blank or whitespace-only comment is dropped, so the first
                                    // substitute text starts the cell without a leading line
                                    // break.
                                    if ( !string.IsNullOrWhiteSpace(strValue) )
                                        sbBuild.Append(strValue);
                                    var result = listSlaveDpkt[r].Ersatztexte(true);
                                    if (result != null && result.Count > 0)
                                    {
                                        bool bIsFilled = sbBuild.Length > 0;
                                        foreach (var item in result)
                                        {
                                            if (bIsFilled)
                                            {
                                                sbBuild.AppendLine();
                                            }
                                            else
                                                bIsFilled = true;
                                            sbBuild.Append("[" + item.Key + "]: " + item.Value);
                                        }
                                    }
                                    strValue = sbBuild.ToString();
                                }
                                listColums.Add(new CPDFBaseTextElement(strValue));
                            }
                            break;
                        case "REGISTER":
                            {
                                string strValue = "";
                                // Data points whose kenner is dpflag get "ZP" whatever their
                                // register; all others use the same range prefixes as the master
                                // list.
                                if (DbUtils.IdMgr.GetKennerFromID(listSlaveDpkt[r].DpktID) == IDKenner.dpflag)
                                {
                                    strValue = "ZP";
                                }
                                else if (listSlaveDpkt[r].Register < 10000)
                                {
                                    strValue = "CL";
                                }
                                else if (listSlaveDpkt[r].Register < 30000)
                                {
                                    strValue = "IN";
                                }
                                else if (listSlaveDpkt[r].Register < 40000)
                                {
                                    strValue = "IR";
                                }
                                else
                                {
                                    strValue = "HR";
                                }
                                strValue = strValue + "_" + listSlaveDpkt[r].RegisterString;
                                listColums.Add(new CPDFBaseTextElement(strValue));
                            }
                            break;
                        case "ZIEL":
                            {
                                // Shows the plan information of the slave data point.
                                listColums.Add(new CPDFBaseTextElement(listSlaveDpkt[r].PlanInfo));
                            }
                            break;
                        default:
                            {
                                listColums.Add(new CPDFBaseTextElement(" "));
                            }
                            break;
                    }
                }

                docModbusList.addRow(listColums, fCurrBGColor, bDrawBackround);
            }
            #endregion

            #region footer

            // Footer as in makeModbusList; the station number comes from the XML_ModbusGeraet
            // built from the CPU device.
            try
            {
                a_strFilePath = Path.GetFileName(a_strFilePath);

                CPDFBaseDocumentFooter footer =
                    new CPDFBaseDocumentFooter("", baseFontList, THorizontalAlignment.Left, TVertikalAlignment.Top);

                footer.title =
                    CCommonManagerFunctions.makeTextElement(lstCurrentTableFooterTranslated.Find("Fusszeilentitel"));

                footer.title.text =
                    a_strFilePath
                    + "                       " +
                    projectInfo.Eigenschaften.Find("Projektname").Wert.ToString() + " / " +
                    currStation.m_Name.ToString() + " / " + a_CurrDevice.Name +
                    "   " +
                    currDevice.StationsNr.ToString()
                    ;

                footer.page =
                    CCommonManagerFunctions.makeTextElement(lstCurrentTableFooterTranslated.Find("Seite"));

                footer.page.text =
                    (DateTime.Now.Day + "." + DateTime.Now.Month + "." + DateTime.Now.Year) +
                    "      " +
                    footer.page.text;

                docModbusList.footer = footer;
            }
            catch (Exception e)
            {
                string strLocalErrorMessage = "Fehler beim Auswerten der XML-Datei. Der Seitenfuss konnte nicht initialisiert werden.";
                SaEventLog.Do.WriteLog(MethodBase.GetCurrentMethod(), EventLogEntryType.Error, strLocalErrorMessage);
                MessageBox.Show(strLocalErrorMessage +  "\r\n" + e.Message, LangUtils.Translate("GrafPro.FullTitle"));
                return null;
            }
            #endregion

            return docModbusList;
        }

        /// <summary>
        /// Collects the station's slave CPU list and one master list per Modbus device into a
        /// single station document, or returns null for station 0, an unknown station, or a
        /// cancelled run.
        /// </summary>
        protected virtual CModbusDPListStationDocument makeStationList
        (
            uint a_nStationNumber,
            bool a_bPrintCheckColumns,
            string a_strPath
        )
        {

            if (a_nStationNumber == 0)
            {
                return null;
            }

            AsInfo itemASinfo = HwInfo.AsListe.Find(x => x.m_Station == a_nStationNumber);

            if (itemASinfo == null)
            {
                return null;
            }

            Dictionary<string, object> dictionaryDocumentSources = new Dictionary<string, object>();

            // Devices belong to the station when their IdAS equals the station's m_ID, not its
            // station number.
            var devices =
                HwInfo.Geraeteliste().FindAll(new Predicate<XML_Geraet>(x => x.IdAS == itemASinfo.m_ID));

            // CPUs with Modbus state 1 to 255 are sorted by state: 2 is the slave, any other the
            // master. From 256 up the Modbus extension decides and may make one CPU both. Only the
            // first CPU found for each role is kept, state 0 is ignored, and every other Modbus
            // device is collected in list order under "DEVICE".
            foreach (var item in devices)
            {
                if (item.IsZentralgeraet)
                {
                    CpuInfo info = HwInfo.FindCpuByGeraeteId(item.IdGeraet);
                    if (info != null)
                    {
                        uint nState = info.ModbusStateUI;
                        if (nState > 0 && nState <= 255)
                        {
                            if (nState == 2)
                            {
                                if (!dictionaryDocumentSources.ContainsKey("CPU-SLAVE"))
                                    dictionaryDocumentSources.Add("CPU-SLAVE", item);
                            }
                            else
                            {
                                if (!dictionaryDocumentSources.ContainsKey("CPU"))
                                    dictionaryDocumentSources.Add("CPU", item);
                            }
                        }
                        else if (nState >= 256 && item.m_oModbusExt != null)
                        {
                            if(item.m_oModbusExt.IsModbusSlave)
                            {
                                if (!dictionaryDocumentSources.ContainsKey("CPU-SLAVE"))
                                    dictionaryDocumentSources.Add("CPU-SLAVE", item);
                            }
                            if (item.m_oModbusExt.IsModbusMaster)
                            {
                                if (!dictionaryDocumentSources.ContainsKey("CPU"))
                                    dictionaryDocumentSources.Add("CPU", item);
                            }
                        }
                    }
                }
                else if (item.IsModbus)
                {
                    if (!dictionaryDocumentSources.ContainsKey("DEVICE"))
                        dictionaryDocumentSources.Add("DEVICE", new List<XML_Geraet>());
                    (dictionaryDocumentSources["DEVICE"] as List<XML_Geraet>).Add(item);
                }
            }

            // An empty station document is returned when the station has no usable CPU, so callers
            // check documentList.Count.
            CModbusDPListStationDocument docStationList = new CModbusDPListStationDocument(new CModbusDPListITextRenderer());

            // The flag starts false, so the slave list is always built with project information
            // and added whenever it is not null.
            if (dictionaryDocumentSources.ContainsKey("CPU-SLAVE") && dictionaryDocumentSources["CPU-SLAVE"] is XML_Geraet)
            {
                bool bDoGenerate = false;

                CModbusDPListDocument modbusDocument = null;
                if (!bDoGenerate)
                    modbusDocument = makeModbusSlaveList(dictionaryDocumentSources["CPU-SLAVE"] as XML_Geraet, true, false, a_bPrintCheckColumns, a_strPath);
                else
                    modbusDocument = makeModbusSlaveList(dictionaryDocumentSources["CPU-SLAVE"] as XML_Geraet, false, false, a_bPrintCheckColumns, a_strPath);
                if (modbusDocument != null)
                {
                    if (!bDoGenerate || 0 < modbusDocument.listTableRows.Count)
                    {
                        docStationList.addDocument(modbusDocument);
                        bDoGenerate = true;
                    }
                }
            }

            // Master lists need both a master CPU and at least one Modbus device.
            if (dictionaryDocumentSources.ContainsKey("CPU") && dictionaryDocumentSources["CPU"] is XML_Geraet)
            {
                if (dictionaryDocumentSources.ContainsKey("DEVICE") && dictionaryDocumentSources["DEVICE"] is List<XML_Geraet>)
                {
                    // The first device list built without error carries the project information
                    // and is added even when empty; later ones omit it and are added only when
                    // they have rows. Example: devices A with 0 rows, B with 5 and C with 0 add A
                    // and B. If A's build returns null, B gets the information instead.
                    bool bDoGenerate = false;
                    for (int i = 0; i < (dictionaryDocumentSources["DEVICE"] as List<XML_Geraet>).Count; i++)
                    {
                        // Cancelling drops the whole station document, including the slave list
                        // already added.
                        if (m_bCancel)
                        {
                            return null;
                        }
                        CModbusDPListDocument modbusDocument = null;
                        if (!bDoGenerate)
                            modbusDocument = makeModbusList(dictionaryDocumentSources["CPU"] as XML_Geraet, (dictionaryDocumentSources["DEVICE"] as List<XML_Geraet>)[i], true, false, a_bPrintCheckColumns, a_strPath);
                        else
                            modbusDocument = makeModbusList(dictionaryDocumentSources["CPU"] as XML_Geraet, (dictionaryDocumentSources["DEVICE"] as List<XML_Geraet>)[i], false, false, a_bPrintCheckColumns, a_strPath);
                        if (modbusDocument != null)
                        {
                            if (!bDoGenerate || 0 < modbusDocument.listTableRows.Count)
                            {
                                docStationList.addDocument(modbusDocument);
                                bDoGenerate = true;
                            }
                        }
                    }
                }
            }

            return docStationList;
        }
        #endregion

        #region PRINT LISTS
        /// <summary>
        /// Derives the default device file name; a failure there ends with an error message and no
        /// output.
        /// </summary>
        protected virtual void printDeviceList
        (
            XML_Geraet a_CurrDevice,
            bool a_bShowSaveAs,
            bool a_bPrintCheckColumns
        )
        {
            string strPath = CCommonManagerFunctions.getOutputPath(TXMLPropertyDocument.modbusDPList);

            string strListTitle = null;

            try
            {
                strListTitle = getDefaultDeviceListFilename(a_CurrDevice);
            }
            catch
            {
                string strError = LangUtils.Translate("$PDExceptionMakeListName");
                MessageBox.Show(strError, LangUtils.Translate("GrafPro.FullTitle"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // With the dialog the user's file name is used as it is; otherwise the configured
            // directory, a backslash and the default name pass through makeValidPath and ".pdf" is
            // appended.
            if (a_bShowSaveAs)
            {
                strPath = showSaveAsDialog(strListTitle);
            }
            else
            {
                strPath += "\\";
                strPath = CCommonManagerFunctions.makeValidPath(strPath, strListTitle, 0);
                strPath += ".pdf";
            }

            // A null path, from a cancelled dialog or a missing output directory, skips printing.
            if (strPath != null)
            {
                m_strPath = strPath;
                printDeviceList(strPath, a_CurrDevice, a_bPrintCheckColumns);
            }
        }
        protected virtual void printDeviceList
        (
            string a_strPath,
            XML_Geraet a_CurrDevice,
            bool a_bPrintCheckColumns
        )
        {
            // Builds the list without project information and with the CPU looked up from the
            // device itself.
            m_strPath = a_strPath;

            CModbusDPListDocument docModbusList = makeModbusList(null, a_CurrDevice, false, true, a_bPrintCheckColumns, a_strPath); ;

            if (docModbusList == null)
            {
                return;
            }

            // An empty table is reported with the render error text and no file is written;
            // exceptions from rendering are logged and shown rather than passed on.
            if (docModbusList.listTableRows.Count == 0)
            {
                MessageBox.Show(LangUtils.Translate("$PDFListeRenderError"), LangUtils.Translate("GrafPro.FullTitle"));
            }
            else
            {
                try
                {
                    docModbusList.renderDocument(a_strPath);
                }
                catch (Exception e)
                {
                    string strLocalErrorMessage = LangUtils.Translate("$PDFListeRenderError");
                    SaEventLog.Do.WriteLog(MethodBase.GetCurrentMethod(), EventLogEntryType.Error, strLocalErrorMessage);
                    MessageBox.Show(strLocalErrorMessage + "\r\n" + e.Message, LangUtils.Translate("GrafPro.FullTitle"));

                }
            }
        }

        /// <summary>
        /// Same steps as the device variant, with the default name taken from the station.
        /// </summary>
        protected virtual void printStationList
        (
            uint a_nStationNumber,
            bool a_bShowSaveAsDialog,
            bool a_bPrintCheckColumns
        )
        {
            string strPath = CCommonManagerFunctions.getOutputPath(TXMLPropertyDocument.modbusDPList);

            string strListTitle = null;

            try
            {
                strListTitle = getDefaultStationListFilename(a_nStationNumber);
            }
            catch
            {
                string strError = LangUtils.Translate("$PDExceptionMakeListName");
                MessageBox.Show(strError, LangUtils.Translate("GrafPro.FullTitle"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (a_bShowSaveAsDialog)
            {
                strPath = showSaveAsDialog(strListTitle);
            }
            else
            {
                strPath += "\\";
                strPath = CCommonManagerFunctions.makeValidPath(strPath, strListTitle, 0);
                strPath += ".pdf";
                m_strPath = strPath;
            }

            if (strPath != null)
            {
                m_strPath = strPath;
                printStationList(strPath, a_nStationNumber, a_bPrintCheckColumns);
            }
        }
        /// <summary>
        /// A null station document returns quietly, but one with no documents throws a plain
        /// exception outside the try, so it reaches whoever called startRenderDocument.
        /// </summary>
        protected virtual void printStationList
        (
            string a_strPath,
            uint a_nStationNumber,
            bool a_bPrintCheckColumns
        )
        {
            m_strPath = a_strPath;

            CModbusDPListStationDocument docStationList = makeStationList(a_nStationNumber, a_bPrintCheckColumns, a_strPath);

            if (docStationList == null)
            {
                return;
            }

            if(docStationList.documentList.Count == 0)
            {
                throw new Exception();
            }

            try
            {
                // Rendering is skipped when the run was cancelled while the station document was
                // being built.
                if (!m_bCancel && docStationList.documentList.Count > 0)
                {
                    docStationList.renderDocument(a_strPath);
                }
            }
            catch (Exception e)
            {
                string strLocalErrorMessage = LangUtils.Translate("$PDFListeRenderError");
                SaEventLog.Do.WriteLog(MethodBase.GetCurrentMethod(), EventLogEntryType.Error, strLocalErrorMessage);
                MessageBox.Show(strLocalErrorMessage + "\r\n" + e.Message, LangUtils.Translate("GrafPro.FullTitle"));
            }
        }

        /// <summary>
        /// Same steps as the other variants, but the default directory comes from the
        /// assignmentList output path and the name from the project alone.
        /// </summary>
        protected virtual void printDatabaseList
        (
            bool a_bShowSaveAsDialog,
            bool a_bPrintCheckColumns
        )
        {
            string strPath = CCommonManagerFunctions.getOutputPath(TXMLPropertyDocument.assignmentList);

            string strListTitle = null;

            try
            {
                strListTitle = getDefaultProjectListFilename();
            }
            catch
            {
                string strError = LangUtils.Translate("$PDExceptionMakeListName");
                MessageBox.Show(strError, LangUtils.Translate("GrafPro.FullTitle"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (a_bShowSaveAsDialog)
            {
                strPath = showSaveAsDialog(strListTitle);
            }
            else
            {
                strPath += "\\";
                strPath = CCommonManagerFunctions.makeValidPath(strPath, strListTitle, 0);
                strPath += ".pdf";
            }

            if (strPath != null)
            {
                m_strPath = strPath;
                printDatabaseList(strPath, a_bPrintCheckColumns);
            }
        }
        /// <summary>
        /// Renders one document holding every station that produced at least one list, in ascending
        /// station number order.
        /// </summary>
        protected virtual void printDatabaseList
        (
            string a_strPath,
            bool a_bPrintCheckColumns
        )
        {
            m_strPath = a_strPath;

            CModbusDPListDatabaseDocument docDatabaseList = 
                new CModbusDPListDatabaseDocument(new CModbusDPListITextRenderer());

            List<AsInfo> listCurrStations = HwInfo.AsListe;

            List<uint> listSortStationIDs = new List<uint>();

            // Station numbers are sorted and each is mapped back to the first station carrying it.
            // Example: stations 5, 2 and 9 are processed as 2, 5, 9; two stations sharing number 3
            // both map to the first one, which then appears twice.
            foreach (AsInfo item in listCurrStations)
            {
                listSortStationIDs.Add(item.m_Station);
            }

            listSortStationIDs.Sort();

            List<AsInfo> listSortCurrStations = new List<AsInfo>();

            foreach (uint item in listSortStationIDs)
            {
                foreach (AsInfo aItem in listCurrStations)
                {
                    if (aItem.m_Station == item)
                    {
                        listSortCurrStations.Add(aItem);
                        break;
                    }
                }
            }

            foreach (AsInfo item in listSortCurrStations)
            {
                // Cancelling between stations returns without writing a file.
                if (m_bCancel)
                {
                    return;
                }

                CModbusDPListStationDocument docStationList = makeStationList(item.m_Station, a_bPrintCheckColumns, a_strPath);

                if (docStationList != null)
                {
                    // Stations without a usable CPU or device list are skipped silently.
                    if (docStationList.documentList.Count > 0)
                    {
                        docDatabaseList.addStation(docStationList);
                    }
                }
            }

            // No station with content throws a plain exception; this method has no try block, so
            // that exception and any rendering exception pass to the caller.
            if (docDatabaseList.stationList.Count == 0)
            {
                throw new Exception();
            }

            if (m_bCancel)
                return;

            docDatabaseList.renderDocument(a_strPath);
        }
        #endregion

        #region internal thread method
        /// <summary>
        /// Runs the print method chosen by the list type: the fixed-path types render to m_strPath,
        /// the variable-path types derive a name and may ask with a dialog; none does nothing and
        /// an unknown value only triggers a debug assertion.
        /// </summary>
        internal override void startRenderDocument()
        {
            switch (m_ListType)
            {
                case TModbusDPListType.none: break;
                case TModbusDPListType.deviceListFixPath:
                    {
                        printDeviceList(m_strPath, m_Device, m_bPrintCheckColumns); break;
                    }
                case TModbusDPListType.deviceListVariablePath:
                    {
                        printDeviceList(m_Device, m_bShowSaveAs, m_bPrintCheckColumns); break;
                    }
                case TModbusDPListType.stationListFixPath:
                    {
                        printStationList(m_strPath, m_nStationNumber, m_bPrintCheckColumns); break;
                    }
                case TModbusDPListType.stationLIstVariablePath:
                    {
                        printStationList(m_nStationNumber, m_bShowSaveAs, m_bPrintCheckColumns); break;
                    }
                case TModbusDPListType.projectListFixPath:
                    {
                        printDatabaseList(m_strPath, m_bPrintCheckColumns); break;
                    }
                case TModbusDPListType.projectListVariablePath:
                    {
                        printDatabaseList(m_bShowSaveAs, m_bPrintCheckColumns); break;
                    }
                default:
                    {
                        Debug.Assert(false);
                        Debug.WriteLine("Fehler in  IXRIRIO.E33_Utils.CAssignmentListManager.startRenderDocument();");
                        break;
                    }
            }
        }
        #endregion
    }
}
