/*
 * Builds PDF assignment lists, which are tables of a device's terminals and channels, for three
 * scopes: one device, every device of one station, or every station in the project.
 * startRenderDocument picks one of three print families from the list type set in the constructor.
 * Each variable-path variant derives a default name, may ask for a path in a SaveAs dialog, stores
 * the result in the inherited m_strPath and then calls its fixed-path overload. The fixed-path
 * overloads build the document and render it. makeAssignmentList builds one device's table and
 * makeStationList calls it once per device of a station. The station and project builds check the
 * inherited m_bCancel between devices or stations and stop early when it is set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.EventLog;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.GProAssignmentListiTextSharpRenderer;
using IXRIRIO.GrafPro.GProPDFAssignmentList;
using IXRIRIO.GrafPro.GProPDFBaseObjects;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.WmBibliothek;

namespace IXRIRIO.GrafPro.GProPDFUtils
{
    /*******************************************************/
    // Class CAssignmentListManager
    /*******************************************************/
    /// <summary>
    /// Manager class to print the project assignment list (PDF)
    /// </summary>
	public class CAssignmentListManager: CPDFBaseManager
	{
        //############
        //#region Constants
        protected const float WHITE_BACKROUND = 1.0f; //Value whith is used for background color for a white line
        /// <summary>
        /// Fallback background shades for table rows, used only when the "Weiss" or "Grau" entries
        /// of the row background spec do not parse as invariant-culture floats; the gray shade also
        /// marks every row that is not a channel terminal.
        /// </summary>
        protected const float GRAY_BACKROUND = 0.85f; //Value whith is used for background color for a gray line
        //#endregion

        //############
        //#region Attributes
        protected SaveFileDialog m_ctrlSaveFileDialog = null; //SaveFileDialog object to chose the output filename and path

  		/// <summary>
  		/// Passed on as a_bPrintCheckColumns; when false, every column whose index in the column
  		/// spec is at or beyond innerTableColumnCount is left out of both the header and each row,
  		/// so the table gets narrower instead of showing empty cells.
  		/// </summary>
  		protected bool m_bPrintCheckColumns = true; //If true the columns links and right are printed with a simple check symbol. Otherwise they are empty
		/// <summary>
		/// Read only by the variable-path list types in startRenderDocument; the fixed-path types
		/// ignore it and write straight to m_strPath.
		/// </summary>
		protected bool m_bShowSaveAs = false; //If true a save as dialog is shown to chose the filename and path for output. Otherwise the default filename und path will be used
		/// <summary>
		/// Used by the station list types; a value of 0 makes makeStationList return null, so
		/// nothing is built for it.
		/// </summary>
		protected uint m_nStationNumber = 0; //The station number/Address of the station list to print
		/// <summary>
		/// Used by the device list types; makeAssignmentList dereferences it at once (IdGeraet,
		/// m_Klemmen), so a device list needs it set before rendering starts.
		/// </summary>
		protected XML_Geraet m_Device = null; // The Device list to print

        /// <summary>
        /// Fixed by the constructor but changeable through listType; startRenderDocument switches
        /// on it, and the value none renders nothing.
        /// </summary>
        private TAssignmentListType m_ListType = TAssignmentListType.none; //The type of the assignment list this manager should print
        //#endregion

        //############
        //#region Properties
        /// <summary>
        /// If true the columns links and right are printed with a simple check symbol. Otherwise they are empty
        /// </summary>
        public bool printCheckColumns
        {
            get
            {
                // Read at render time, so changing it at any point before startRenderDocument runs
                // takes effect.
                return m_bPrintCheckColumns;
            }

            set
            {
                m_bPrintCheckColumns = value;
            }
        }

        /// <summary>
        /// If true a save as dialog is shown to chose the filename and path for output. Otherwise the default filename und path will be used
        /// </summary>
        public bool showSaveAs
        {
            get
            {
                return m_bShowSaveAs;
            }

            set
            {
                // Has effect only for deviceListVariablePath, stationLIstVariablePath and
                // projectListVariablePath.
                m_bShowSaveAs = value;
            }
        }

        /// <summary>
        /// The station number/Address of the station list to print
        /// </summary>
        public uint stationNumber
        {
            get
            {
                return m_nStationNumber;
            }

            set
            {
                // Must be a station number that HwInfo knows; the station print paths look it up
                // in HwInfo.AsListe and HwInfo.FindGeraeteListe.
                m_nStationNumber = value;
            }
        }

        /// <summary>
        /// The Device list to print
        /// </summary>
        public XML_Geraet device
        {
            get
            {
                return m_Device;
            }

            set
            {
                m_Device = value;
            }
        }

        /// <summary>
        /// The type of the assignment list this manager should print
        /// </summary>
        public TAssignmentListType listType
        {
            get
            {
                return m_ListType;
            }

            set
            {
                // Changing the type after construction also changes which print path
                // startRenderDocument takes on its next call.
                m_ListType = value;
            }
        }
        //#endregion

        //############
        //#region Constructors/Destructors
        /// <summary>
		/// Constructor
		/// </summary>
		/// <param name="a_ListType">The type of the assignment list this manager has to print</param>
		/// <param name="a_ParentControl">The parent control of this assignment list manager</param>
        public CAssignmentListManager(TAssignmentListType a_ListType, Control a_ParentControl)
            : base(a_ParentControl)
		{
			// Only the list type is kept here; all path handling is left to the base constructor.
			m_ListType = a_ListType;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="a_ListType">The type of the list to print with the foxed path</param>
		/// <param name="a_ParentControl">The parent control of this assignment list manager</param>
		/// <param name="a_strPath">The fixed path to print the assignment list to</param>
        public CAssignmentListManager(TAssignmentListType a_ListType, Control a_ParentControl, string a_strPath)
            : base(a_ParentControl, a_strPath)
		{
			// The path goes to the base constructor; the fixed-path branches of
			// startRenderDocument later pass m_strPath to their print overloads.
			m_ListType = a_ListType;
		}
        //#endregion

        //############
        //#region Protected methods
        /// <summary>
		/// Generates the default station list file name from the given device. If there is no string can be generated an exception will be thrown
		/// </summary>
		/// <param name="a_currDevice">The device for that the default station list file name shall be generated </param>
		/// <returns>The generated default station list file name from the given device</returns>
        protected virtual string getDefaultDeviceListFilename(XML_Geraet a_currDevice)
        {
            // Builds on the station name: the AS found through the device's IdAS supplies the
            // station, whose default name gets "_" plus the logical address appended. With a
            // station name "N" and LogAdr 7 the result is "N_7". If the station name comes back
            // null, C# string concatenation treats it as empty, giving "_7".
            string strFilename = null;

            // Any exception thrown from here is caught by printDeviceList, which shows the
            // translated $PDExceptionMakeListName text and prints nothing.
            IXRIRIO.GrafPro.HwUtils.AsInfo asCurr = IXRIRIO.GrafPro.HwUtils.HwInfo.FindAsByID(a_currDevice.IdAS);
            strFilename = getDefaultStationListFilename(asCurr.m_Station);
            strFilename += "_" + a_currDevice.LogAdr;

            return strFilename;
        }

        /// <summary>
		/// Generates the default station list file name from the station addresse. If there is no string can be generated an exception will be thrown
		/// </summary>
		/// <param name="a_nCurrStation">The station for that the default station list file name shall be generated </param>
		/// <returns>The generated default station list file name from the staion addresse</returns>
        protected virtual string getDefaultStationListFilename(uint a_nCurrStation)
        {
            string strFilename = null;

            // Linear search over all known automation stations; the break makes the first AS with
            // a matching station number win if several share it.
            List<AsInfo> listAsInfo = HwInfo.AsListe;

            AsInfo asCurr = null;
            foreach (AsInfo asSingle in listAsInfo)
            {
                if (asSingle.m_Station == a_nCurrStation) 
                {
                    asCurr = asSingle;
                    break;
                }
            }

            // When no AS matches, the method returns null without throwing; otherwise the name is
            // the project list name plus "_" and the AS name, e.g. project name "P" and AS name
            // "AS3" give "P_AS3".
            if (asCurr != null)
            {
                strFilename = getDefaultProjectListFilename();
                strFilename += "_" + asCurr.m_Name;
            }

            return strFilename;
        }

        /// <summary>
		/// Generates the default project list file name. If there is no string can be generated an exception will be thrown
		/// </summary>
		/// <returns>The generated project list file name</returns>
        protected virtual string getDefaultProjectListFilename()
        {
            // The prefix comes from the "Setup" section of the assignment-list spec, property
            // "PräfixHWListe", item "Wert". It is translated and appended directly to
            // Globals.AnlageName with no separator. A missing property throws, and
            // printDatabaseList catches that.
            SaPropertyList propList = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.assignmentList, "Setup");
            string strFilename = Globals.AnlageName + LangUtils.Translate(propList.Find("PräfixHWListe").GetItemString("Wert"));

            return strFilename;
        }

        /// <summary>
		/// Lets the user chose the filename and path with a SaveAs dialog
		/// </summary>
		/// <param name="a_strInitialFilename">The initial filename to show in the save as dialog</param>
		/// <returns>The chosen filename and path or null if the dialog has been canceled</returns>
		protected virtual string showSaveAsDialog(string a_strInitialFilename)
        {
            // When no output directory is configured, the method returns null without showing the
            // dialog; every caller treats null as "do not print".
            string strInitialDir = CCommonManagerFunctions.getOutputPath(TXMLPropertyDocument.assignmentList);
            if (strInitialDir == null)
            {
                return null;
            }

            // The dialog is created on first use and reused afterwards. Its directory, file name,
            // checks and filter are set again on every call, so earlier settings do not carry
            // over.
            if (m_ctrlSaveFileDialog == null)
            {
                m_ctrlSaveFileDialog = new SaveFileDialog();
            }

            m_ctrlSaveFileDialog.InitialDirectory = strInitialDir;
            m_ctrlSaveFileDialog.FileName = a_strInitialFilename;
            // The folder must exist but the file need not, so the user can type a new PDF name.
            m_ctrlSaveFileDialog.CheckPathExists = true;
            m_ctrlSaveFileDialog.CheckFileExists = false;
            m_ctrlSaveFileDialog.Filter = LangUtils.Translate("$PDFListeSaveAsFilter");

            // Only OK yields a path; closing or cancelling the dialog returns null, which the
            // callers treat as cancel.
            if (m_ctrlSaveFileDialog.ShowDialog() == DialogResult.OK) 
            {
                return m_ctrlSaveFileDialog.FileName;            
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The checks run in sequence and each match overwrites the previous one. For outputs a
        /// binary flag wins over analog. For inputs the order of precedence is counter, then
        /// binary, then analog. If no flag is set the result stays an empty string.
        /// </summary>
        protected virtual string getEATypeInformation(XML_EA a_ea)
        {
            string strEATypInformation = "";
            if (a_ea.IsOutput)
            {
                if (a_ea.IsAnalog) 
                {
                    strEATypInformation = LangUtils.Translate("$PDFListeAA");
                }
                if (a_ea.IsBinary)
                {
                    strEATypInformation = LangUtils.Translate("$PDFListeBA");
                }
            }
            else
            {
                if (a_ea.IsAnalog)
                {
                    strEATypInformation = LangUtils.Translate("$PDFListeAE");
                }
                if (a_ea.IsBinary)
                {
                    strEATypInformation = LangUtils.Translate("$PDFListeBE");
                }
                if (a_ea.IsCounter)
                {
                    strEATypInformation = LangUtils.Translate("$PDFListeZE");
                }
            }
            return strEATypInformation;
        }

        /// <summary>
		/// Makes an assignment list depending on the current project
		/// </summary>
		/// <param name="a_CurrDevice">The current device an assignment list shall be generated for</param>
		/// <param name="a_bShowProjectInformation">If true the project information table will be printed. Otherwise it will be omitted</param>
		/// <param name="a_bPrintForSingleDevice">True means, only the device list for a specific device should be printed</param>
		/// <param name="a_bPrintCheckColumns">True means, the first and the last column are empty. False means, the first and the last column are printed with a check symbol in it</param>
		/// <param name="a_strFilePath">The filename and path of the output file. Just for footer use</param>
		/// <returns>An assignment list with data of the current project. If no list can be generated null will be returned</returns>
		protected virtual CAssignmentListDocument makeAssignmentList(XML_Geraet a_CurrDevice, bool a_bShowProjectInformation, bool a_bPrintForSingleDevice, bool a_bPrintCheckColumns, string a_strFilePath)
        {
            // The device's automation station is found in two steps: the CPU that holds the
            // device, then the AS at that CPU's station. All station-wide data (module counts,
            // interfaces, statistics) therefore refer to the CPU's station, not to anything stored
            // on the device.
            CpuInfo cpuInfo = IXRIRIO.GrafPro.HwUtils.HwInfo.FindCpuByGeraeteId(a_CurrDevice.IdGeraet);
            IXRIRIO.GrafPro.HwUtils.AsInfo asInfo = IXRIRIO.GrafPro.HwUtils.HwInfo.FindAsByCpuAdr(cpuInfo.Station);

            XML_Zentralgeraet refUc = null;
            int nIO_6620_Count = 0;
            int nIO_6625_Count = 0;
            int nIO_6630_Count = 0;
            int nIO_6640_Count = 0;
            int nBediengeraete_Count = 0;
            int nModbus_Count = 0;

            int nASCount = 0;
            int nZGCount = 0;
            int nUSCount = 0;
            int nBGCount = 0;
            int nMBPCount = 0;

            // Filled by analizeDeviceList with one entry per device type key; element [0] of each
            // array is used as that type's count.
            Dictionary<string, int[]> devlist = new Dictionary<string, int[]>();

            CCommonManagerFunctions.analizeDeviceList(asInfo.m_Station, out refUc, devlist);

            // Missing keys count as 0. Operator devices add up two keys, e.g. 2 "BED_6615" plus 1
            // "BED_6618" give an operator count of 3.
            nIO_6620_Count = devlist.ContainsKey("IO__6620") ? devlist["IO__6620"][0] : 0;
            nIO_6625_Count = devlist.ContainsKey("IO__6625") ? devlist["IO__6625"][0] : 0;
            nIO_6630_Count = devlist.ContainsKey("IO__6630") ? devlist["IO__6630"][0] : 0;
            nIO_6640_Count = devlist.ContainsKey("IO__6640") ? devlist["IO__6640"][0] : 0;
            nBediengeraete_Count += devlist.ContainsKey("BED_6615") ? devlist["BED_6615"][0] : 0;
            nBediengeraete_Count += devlist.ContainsKey("BED_6618") ? devlist["BED_6618"][0] : 0;
            nModbus_Count = devlist.ContainsKey("MOD") ? devlist["MOD"][0] : 0;

            // Project-wide totals for automation stations, central units, substations, operator
            // devices and Modbus devices; they fill the statistics part of the information block.
            CCommonManagerFunctions.analizeProject(null, out nASCount, out nZGCount, out nUSCount, out nBGCount, out nMBPCount);

            // The devices of this station, used further down as the base for the free-channel
            // statistics.
            List<XML_Geraet> listDevices = IXRIRIO.GrafPro.HwUtils.HwInfo.FindGeraeteListe(asInfo.m_Station);

            // All six spec sections are fetched up front. Later Find calls on them throw for
            // missing entries, and each build step below catches that separately.
            SaPropertyList PL_head = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.assignmentList, "Kopfzeile");
            SaPropertyList PL_projektInfo = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.assignmentList, "Projektinformation");
            SaPropertyList PL_table = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.assignmentList, "Tabellenkopf");
            SaPropertyList PL_tableRow = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.assignmentList, "Tabellenzeilen");
            SaPropertyList PL_tableCols = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.assignmentList, "Tabellenspalten");
            SaPropertyList PL_footer = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.assignmentList, "Tabellenfuss");
            SaProjektInfo projektInfo = (SaProjektInfo)Globals.ProjektInfo;
            
            //Document font
            CPDFBaseFont defaultFont = new CPDFBaseFont(TFontFamilie.Arial, TFontStyle.Normal, 8.0f);

            // One 8-point Arial font serves as the default for the table and is reused for the
            // footer.
            CAssignmentListDocument doc = new CAssignmentListDocument("X", defaultFont, 8.0f, THorizontalAlignment.Center, TVertikalAlignment.Center, 2f, new CAssignmentListiTextSharpRenderer());

            //Make the header
            string imgPath = "";
            // A missing logo entry is logged and reported, but the build goes on with an empty
            // name, so the header then gets only the image folder plus a backslash as its path.
            try
            {
                imgPath = PL_head.Find("Logo").GetItemString("Pfad");
            }
            catch (Exception e)
            {
                string strError = "Fehler beim Auswerten der XML-Datei. Der Header-Property \"Logo\" konnte nicht gefunden werden.";
                SaEventLog.Do.WriteLog(MethodInfo.GetCurrentMethod(), EventLogEntryType.Error, strError);
                MessageBox.Show(strError + "\r\n" + e.Message, LangUtils.Translate("GrafPro.FullTitle"));
            }
            imgPath = DriveUtil.IMGPfad() + "\\" + imgPath;
            CPDFBaseDocumentHeader header = new CPDFBaseDocumentHeader(imgPath);
            doc.header = header;

            // The information block is built only when requested. makeStationList requests it for
            // the first device of a station only, and the single-device print path never requests
            // it. For a station with three devices, only the first table carries the block.
            if (a_bShowProjectInformation)
            {
                //Make the project information list
                //Make structure
                try
                {
                    // Every label/value pair is created from its own spec entry, and the value
                    // elements get their text further down. If any single entry is missing, the
                    // whole list is abandoned with null after logging and showing the error.
                    doc.listInformation.company = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("Firma"));
                    doc.listInformation.assignmentList = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("Belegungsliste"));
                    doc.listInformation.stationNumber = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("Stationsnummer"));
                    doc.listInformation.stationNumberValue = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("StationsnummerWert"));

                    doc.listInformation.comment = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("Kommentar"));
                    doc.listInformation.commentValue = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("KommentarWert"));

                    doc.listInformation.cPUModule = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("CPUModul"));
                    doc.listInformation.cPUModuleValue = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("CPUModulWert"));

                    doc.listInformation.iOModule = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("IOModul"));
                    doc.listInformation.iOModuleValue = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("IOModulWert"));
                    doc.listInformation.iOModule6625 = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("IOModul6625"));
                    doc.listInformation.iOModuleValue6625 = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("IOModul6625Wert"));
                    doc.listInformation.iOModule6630 = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("IOModul6630"));
                    doc.listInformation.iOModuleValue6630 = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("IOModul6630Wert"));
                    doc.listInformation.iOModule6640 = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("IOModul6640"));
                    doc.listInformation.iOModuleValue6640 = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("IOModul6640Wert"));

                    doc.listInformation.userInterface = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("Bediengeräte"));
                    doc.listInformation.userInterfaceValue = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("BediengeräteWert"));

                    doc.listInformation.aSModbusDevices = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("ASModbusGeräte"));
                    doc.listInformation.aSModbusDevicesValue = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("ASModbusgeräteWert"));

                    doc.listInformation.projectInformation = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("Projektinformationen"));

                    doc.listInformation.customer = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("Kunde"));
                    doc.listInformation.customerValue = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("KundeWert"));
                    doc.listInformation.projekt = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("Projekt"));
                    doc.listInformation.projectValue = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("ProjektWert"));
                    doc.listInformation.commisionNumber = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("Kommisionsnummer"));
                    doc.listInformation.commisionNumberValue = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("KommisionsnummerWert"));
                    doc.listInformation.worker = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("Bearbeiter"));
                    doc.listInformation.workerValue = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("BearbeiterWert"));

                    doc.listInformation.dateOfCreation = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("Erstellt"));
                    doc.listInformation.dateOfCreationValue = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("ErstelltWert"));
                    doc.listInformation.remark = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("Bemerkung"));
                    doc.listInformation.remarkValue = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("BemerkungWert"));
                    doc.listInformation.firstChange = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("ErsteÄnderung"));
                    doc.listInformation.firstChangeValue = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("ErsteÄnderungWert"));
                    doc.listInformation.firstChangeAnotation = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("ErsteÄnderungBemerkung"));
                    doc.listInformation.firstChangeAnotationValue = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("ErsteÄnderungBemerkungWert"));
                    doc.listInformation.secondChange = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("ZweiteÄnderung"));
                    doc.listInformation.secondChangeValue = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("ZweiteÄnderungWert"));
                    doc.listInformation.secondChangeAnotation = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("ZweiteÄnderungBemerkung"));
                    doc.listInformation.secondChangeAnotationValue = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("ZweiteÄnderungBemerkungWert"));
                    doc.listInformation.thirdChange = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("DritteÄnderung"));
                    doc.listInformation.thridChangeValue = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("DritteÄnderungWert"));
                    doc.listInformation.thirdChangeAnotation = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("DritteÄnderungBemerkung"));
                    doc.listInformation.thirdChangeAnotationValue = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("DritteÄnderungBemerkungWert"));

                    doc.listInformation.interfaces = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("Schnittstellen"));
                    doc.listInformation.ethernet = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("Ethernet"));
                    doc.listInformation.ethernetValue = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("EthernetWert"));
                    doc.listInformation.rS232 = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("RS232"));
                    doc.listInformation.rS232Value = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("RS232Wert"));
                    doc.listInformation.rS485 = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("RS485"));
                    doc.listInformation.rS485Value = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("RS485Wert"));
                    doc.listInformation.firstUSB = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("USB1"));
                    doc.listInformation.firstUSBValue = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("USB1Wert"));
                    doc.listInformation.secondUSB = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("USB2"));
                    doc.listInformation.secondUSBValue = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("USB2Wert"));

                    doc.listInformation.statistics = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("Statistik"));
                    doc.listInformation.free = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("Frei"));
                    doc.listInformation.ue = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("UE"));
                    doc.listInformation.freeUE = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("UEFrei"));
                    doc.listInformation.be = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("BE"));
                    doc.listInformation.freeBE = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("BEFrei"));
                    doc.listInformation.ba = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("BA"));
                    doc.listInformation.freeBA = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("BAFrei"));
                    doc.listInformation.aa = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("AA"));
                    doc.listInformation.freeAA = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("AAFrei"));
                    doc.listInformation.ae = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("AE"));
                    doc.listInformation.freeAE = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("AEFrei"));
                    doc.listInformation.modbusDatapoints = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("ModbusDatenpunkte"));
                    doc.listInformation.freeModbusDatapoints = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("ModbusDatenpunkteFrei"));

                    doc.listInformation.automationStations = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("Automationsstationen"));
                    doc.listInformation.automationstationsValue = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("AutomationsstationenWert"));
                    doc.listInformation.centralUnits = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("Zentralgeräte"));
                    doc.listInformation.centralUnitsValue = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("ZentralgeräteWert"));
                    doc.listInformation.childStations = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("Unterstationen"));
                    doc.listInformation.childStationsValue = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("UnterstationenWert"));
                    doc.listInformation.userInterfaces = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("AnzBediengeräte"));
                    doc.listInformation.userInterfacesValue = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("AnzBediengeräteWert"));
                    doc.listInformation.projectModbusDevices = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("ProjektModbusGeräte"));
                    doc.listInformation.projectModbusDevicesValue = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("ProjektModbusGeräteWert"));

                    doc.listInformation.baudrateIO = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("BaudrateIO"));
                    doc.listInformation.baudrateIOValue = CCommonManagerFunctions.makeTextElement(PL_projektInfo.Find("BaudrateIOWert"));

                }
                catch (Exception e)
                {
                    string strError = "Fehler beim Auswerten der XML-Datei. Eine Basisinformation konnte nicht initialisiert werden.";
                    SaEventLog.Do.WriteLog(MethodInfo.GetCurrentMethod(), EventLogEntryType.Error, strError);
                    MessageBox.Show(strError + "\r\n" + e.Message, LangUtils.Translate("GrafPro.FullTitle"));
                    return null;
                }

                //Make values
                string propListIOModul = " ";
                string propListIOModul6625 = " ";
                string propListIOModul6630 = " ";
                string propListIOModul6640 = " ";
                string propListBediengeraete = " ";
                string propListASModborgeraete = " ";
                string propListKunde = " ";
                string propListProjektname = " ";
                string propListKommissionsnummer = " ";
                string propListBearbeiter = " ";
                string propListErstellung = " ";
                string propListKommentar = " ";
                string propListChange1 = " ";
                string propListChange1Comment = " ";
                string propListChange2 = " ";
                string propListChange2Comment = " ";
                string propListChange3 = " ";
                string propListChange3Comment = " ";
                string propListSchnittstelle1 = " ";
                string propListSchnittstelle2 = " ";
                string propListSchnittstelle3 = "-";
                string propListKommentarASInfo = " ";
                string propListUSBSchnittstelle1 = " ";
                string propListUSBSchnittstelle2 = " ";
                string propListDatenpunkteIOBaud = " ";
                try
                {
                    // The comment comes from the station's AS record. The module designations come
                    // from the spec's "Bezeichnung" items. Customer, project, editor, dates and
                    // change notes come from the project properties as their Wert converted to
                    // text.
                    propListKommentarASInfo = asInfo.Kommentar;
                    propListIOModul = PL_projektInfo.Find("IOModulWert").GetItemString("Bezeichnung");
                    propListIOModul6625 = PL_projektInfo.Find("IOModul6625Wert").GetItemString("Bezeichnung");
                    propListIOModul6630 = PL_projektInfo.Find("IOModul6630Wert").GetItemString("Bezeichnung");
                    propListIOModul6640 = PL_projektInfo.Find("IOModul6640Wert").GetItemString("Bezeichnung");
                    propListBediengeraete = PL_projektInfo.Find("BediengeräteWert").GetItemString("Bezeichnung");
                    propListASModborgeraete = PL_projektInfo.Find("ASModbusgeräteWert").GetItemString("Bezeichnung");
                    propListKunde = projektInfo.Eigenschaften.Find("Kunde").Wert.ToString();
                    // Two project properties are joined with " | ", e.g. name "Hall" and project
                    // "12" give "Hall | 12".
                    propListProjektname = projektInfo.Eigenschaften.Find("Projektname").Wert.ToString() + " | " + projektInfo.Eigenschaften.Find("Projekt").Wert.ToString();
                    propListKommissionsnummer = projektInfo.Eigenschaften.Find("Komm_nr").Wert.ToString();
                    propListBearbeiter = projektInfo.Eigenschaften.Find("Bearbeiter").Wert.ToString();
                    propListErstellung = projektInfo.Eigenschaften.Find("Erstellung").Wert.ToString();
                    propListKommentar = projektInfo.Eigenschaften.Find("Kommentar").Wert.ToString();
                    propListChange1 = projektInfo.Eigenschaften.Find("Change1").Wert.ToString();
                    propListChange1Comment = projektInfo.Eigenschaften.Find("Change1Comment").Wert.ToString();
                    propListChange2 = projektInfo.Eigenschaften.Find("Change2").Wert.ToString();
                    propListChange2Comment = projektInfo.Eigenschaften.Find("Change2Comment").Wert.ToString();
                    propListChange3 = projektInfo.Eigenschaften.Find("Change3").Wert.ToString();
                    propListChange3Comment = projektInfo.Eigenschaften.Find("Change3Comment").Wert.ToString();

                    // refUc is the central unit reported by analizeDeviceList. The Ethernet,
                    // RS232, USB and baud-rate texts are read from its standard property list, and
                    // RS485 is derived from its Schnittstelle3 value.
                    propListSchnittstelle1 = refUc.m_PropListStd.Find("Schnittstelle1").GetItemString("Wert");
                    propListSchnittstelle2 = refUc.m_PropListStd.Find("Schnittstelle2").GetItemString("Wert");

                    // XMLProperty	   PropertyOP
                    //<ItemProperty Name="Schnittstelle3">
                    //	<ItemOPProperty Name="AUS" Bitlaenge="1" Position="0" Wert="0" isVisible="true" />
                    //	<ItemOPProperty Name="Master" Bitlaenge="8" Position="1" Wert="1" isVisible="true" />
                    //	<ItemOPProperty Name="Slave" Bitlaenge="8" Position="2" Wert="2" isVisible="true" />
                    //	<ItemOPProperty Name="Master + Slave" Bitlaenge="8" Position="9" Wert="256" isVisible="true" />
                    //</ItemProperty>

                    switch (GpConvert.ToInt(refUc.m_PropListStd.Find("Schnittstelle3").Wert))
                    {
                        // Values 1 and 2 map to a fixed Modbus role text; the value 256 builds the
                        // text from the CPU's Modbus extension flags; 0 and any other value give
                        // "-".
                        case 1:
                            propListSchnittstelle3 = "Modbus RTU Master";
                            break;
                        case 2:
                            propListSchnittstelle3 = "Modbus RTU Slave";
                            break;
                        // Both flags set gives "Modbus RTU Master | Modbus RTU Slave"; only one
                        // gives that role alone; neither leaves the string empty, and the check
                        // below turns it into "-".
                        case 256:
                            propListSchnittstelle3 = "";
                            if (cpuInfo.Geraet.m_oModbusExt.IsModbusRTU_Master)
                                propListSchnittstelle3 = "Modbus RTU Master";
                            if (cpuInfo.Geraet.m_oModbusExt.IsModbusRTU_Slave)
                                propListSchnittstelle3 += (propListSchnittstelle3.Length > 0 ? " | " : "") + "Modbus RTU Slave";
                            if (!(propListSchnittstelle3.Length > 0))
                                propListSchnittstelle3 = "-";
                            break;
                        default: /*AUS = 0*/
                            propListSchnittstelle3 = "-";
                            break;
                    }
                    propListUSBSchnittstelle1 = refUc.m_PropListStd.Find("USBSchnittstelle1").GetItemString("Wert");
                    propListUSBSchnittstelle2 = refUc.m_PropListStd.Find("USBSchnittstelle2").GetItemString("Wert");

                    propListDatenpunkteIOBaud = refUc.m_PropListStd.Find("IOBaud").GetItemString("Wert");
                }
                catch (Exception e)
                {
                    string strError = "Eine Projektinformation konnte nicht ermittelt werden. Fehlt sie oder ist sie falsch geschrieben?";
                    SaEventLog.Do.WriteLog(MethodInfo.GetCurrentMethod(), EventLogEntryType.Error, strError);
                    MessageBox.Show(strError + "\r\n" + e.Message, LangUtils.Translate("GrafPro.FullTitle"));
                    return null;
                }

                // Only the spec-derived module and device designations pass through conditional
                // translation; the project texts are printed exactly as stored.
                propListIOModul = LangUtils.TranslateCond(propListIOModul);
                propListIOModul6625 = LangUtils.TranslateCond(propListIOModul6625);
                propListIOModul6630 = LangUtils.TranslateCond(propListIOModul6630);
                propListIOModul6640 = LangUtils.TranslateCond(propListIOModul6640);
                propListBediengeraete = LangUtils.TranslateCond(propListBediengeraete);
                propListASModborgeraete = LangUtils.TranslateCond(propListASModborgeraete);

                //Set Values
                doc.listInformation.commentValue.text = propListKommentarASInfo;
                // The station number is the AS's, reached through the device's CPU, not any number
                // stored on the device.
                doc.listInformation.stationNumberValue.text = asInfo.m_Station.ToString();
                // Appended with +=, so the text already set from the spec stays in front. The
                // result looks like "<spec text> 3 / IP <IpAdr>  -  [<Bezeichnung>]" for a central
                // unit at station 3.
                doc.listInformation.cPUModuleValue.text += " " + refUc.Station.ToString();
                doc.listInformation.cPUModuleValue.text += " / IP " + refUc.IpAdr + "  -  [" + refUc.Bezeichnung + "]";
                // Each module line is the designation, a space and the count from devlist; a
                // designation "X" with 2 modules gives "X 2", and an absent type gives "X 0".
                doc.listInformation.iOModuleValue.text = propListIOModul + " " + nIO_6620_Count.ToString();
                doc.listInformation.iOModuleValue6625.text = propListIOModul6625 + " " + nIO_6625_Count.ToString();
                doc.listInformation.iOModuleValue6630.text = propListIOModul6630 + " " + nIO_6630_Count.ToString();
                doc.listInformation.iOModuleValue6640.text = propListIOModul6640 + " " + nIO_6640_Count.ToString();
                doc.listInformation.userInterfaceValue.text = propListBediengeraete + " " + nBediengeraete_Count.ToString();
                doc.listInformation.aSModbusDevicesValue.text = propListASModborgeraete + " " + nModbus_Count.ToString();
                doc.listInformation.customerValue.text = propListKunde;
                doc.listInformation.projectValue.text = propListProjektname;
                doc.listInformation.commisionNumberValue.text = propListKommissionsnummer;
                doc.listInformation.workerValue.text = propListBearbeiter;
                doc.listInformation.dateOfCreationValue.text = propListErstellung;
                doc.listInformation.remarkValue.text = propListKommentar;
                doc.listInformation.firstChangeValue.text = propListChange1;
                doc.listInformation.firstChangeAnotationValue.text = propListChange1Comment;
                doc.listInformation.secondChangeValue.text = propListChange2;
                doc.listInformation.secondChangeAnotationValue.text = propListChange2Comment;
                doc.listInformation.thridChangeValue.text = propListChange3;
                doc.listInformation.thirdChangeAnotationValue.text = propListChange3Comment;

                doc.listInformation.ethernetValue.text = propListSchnittstelle1;
                // The RS232 line is filled only when the CPU type string contains "6610". For any
                // other CPU both label and value are set to empty text, so that line prints blank.
                if (cpuInfo.strTyp.Contains("6610")) doc.listInformation.rS232Value.text = propListSchnittstelle2; else doc.listInformation.rS232.text = doc.listInformation.rS232Value.text = "";
                doc.listInformation.rS485Value.text = propListSchnittstelle3;
                doc.listInformation.firstUSBValue.text = propListUSBSchnittstelle1;
                doc.listInformation.secondUSBValue.text = propListUSBSchnittstelle2;

                // Gesamtanlage betreffend
                doc.listInformation.freeUE.text = CCommonManagerFunctions.getStatisticCount(listDevices, 2047u, USED_MASK.DONT_CARE, LINK_MASK.DONT_CARE).ToString();
                doc.listInformation.freeBE.text = CCommonManagerFunctions.getStatisticCount(listDevices, 2049u, USED_MASK.DONT_CARE, LINK_MASK.DONT_CARE).ToString();
                doc.listInformation.freeBA.text = CCommonManagerFunctions.getStatisticCount(listDevices, 2147483649u, USED_MASK.DONT_CARE, LINK_MASK.DONT_CARE).ToString();
                doc.listInformation.freeAA.text = CCommonManagerFunctions.getStatisticCount(listDevices, 2147483672u, USED_MASK.DONT_CARE, LINK_MASK.DONT_CARE).ToString();
                doc.listInformation.freeAE.text = CCommonManagerFunctions.getStatisticCount(listDevices, 1046524u, USED_MASK.DONT_CARE, LINK_MASK.DONT_CARE).ToString();
                // The Modbus datapoint figure is taken as ready-made text from the central unit.
                doc.listInformation.freeModbusDatapoints.text = CCommonManagerFunctions.getModbusStatistic(refUc);

                // These project totals come from analizeProject, not from this station's device
                // list.
                doc.listInformation.automationstationsValue.text = nASCount.ToString();
                doc.listInformation.centralUnitsValue.text = nZGCount.ToString();
                doc.listInformation.childStationsValue.text = nUSCount.ToString();
                doc.listInformation.userInterfacesValue.text = nBGCount.ToString();
                doc.listInformation.projectModbusDevicesValue.text = nMBPCount.ToString();

                doc.listInformation.baudrateIOValue.text = propListDatenpunkteIOBaud;
            }
            else
            {
                // Without the block the document carries no information object at all, not an
                // empty one.
                doc.listInformation = null;
            }

            //Make table
            //Columns
            string strKlemmenlistePfad;
            // i is declared here because the header loop and the terminal row loop below both use
            // it.
            int i;
            SaProperty item;
            try
            {
                // The header texts come from the "Tabellenkopf" section. Any missing entry, or an
                // AnzahlSpalten value that int.Parse rejects, ends the whole build with null.
                doc.listTableHeader.subscribe = CCommonManagerFunctions.makeTextElement(PL_table.Find("Unterschrift"));
                doc.listTableHeader.check = CCommonManagerFunctions.makeTextElement(PL_table.Find("Check"));

                doc.listTableHeader.title = CCommonManagerFunctions.makeTextElement(PL_table.Find("Titel"));
                    // The title joins the translated station word, "_", the station number, two
                    // spaces and the device designation. A central unit then gets " [IP …]"; any
                    // other device gets "_" and its logical address. Station 3, designation "IO1"
                    // and LogAdr 12 give "<text>_3  IO1_12".
                    doc.listTableHeader.title.text = LangUtils.Translate("$Automationsstation") + "_" + refUc.Station.ToString() + "  ";
                    doc.listTableHeader.title.text += a_CurrDevice.Bezeichnung;
                    if (a_CurrDevice is XML_Zentralgeraet)
                    {
                        doc.listTableHeader.title.text += " [IP " + a_CurrDevice.IpAdr + "]";
                    }
                    else
                    {
                        doc.listTableHeader.title.text += "_" + a_CurrDevice.LogAdr.ToString();
                    }
                doc.listTableHeader.@field = CCommonManagerFunctions.makeTextElement(PL_table.Find("Feld"));
                // The field line joins the device's Kommentar, Einbauort and Schranknummer values
                // with " / "; an empty value still leaves its separator, e.g. " / Room 1 / 4".
                strKlemmenlistePfad = a_CurrDevice.m_PropListStd.Find("Kommentar").GetItemString("Wert");
                strKlemmenlistePfad += " / " + a_CurrDevice.m_PropListStd.Find("Einbauort").GetItemString("Wert");
                strKlemmenlistePfad += " / " + a_CurrDevice.m_PropListStd.Find("Schranknummer").GetItemString("Wert");
                doc.listTableHeader.@field.text = strKlemmenlistePfad;
            
                doc.listTableHeader.innerTableColumnCount = int.Parse(PL_table.Find("InnereTabelle").GetItemString("AnzahlSpalten"));
                // Only columns whose "Sichtbar" reads TRUE in any letter case are added. Without
                // check columns, the index limit applies to the position in the full spec,
                // invisible columns included. With 11 spec columns and innerTableColumnCount 9,
                // columns 9 and 10 are dropped.
                for (i = 0; i < PL_tableCols.Count; i++)
                {
                    item = PL_tableCols[i];
                    if (item.GetItemString("Sichtbar").ToUpper() == "TRUE")
                    {
                        if(a_bPrintCheckColumns)
                        {
                            doc.listTableHeader.addColumn(CCommonManagerFunctions.makeColumnElement(item));
                        }
                        else
                        {
                            if (i < doc.listTableHeader.innerTableColumnCount)
                            {
                                doc.listTableHeader.addColumn(CCommonManagerFunctions.makeColumnElement(item));
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                string strError = "Fehler beim Auswerten der XML-Datei. Eine Tabellenkopfdefinition konnte nicht initialisiert werden.";
                SaEventLog.Do.WriteLog(MethodInfo.GetCurrentMethod(), EventLogEntryType.Error, strError);
                MessageBox.Show(strError + "\r\n" + e.Message, LangUtils.Translate("GrafPro.FullTitle"));
                return null;
            }

            //Rows

            float fBrushColor = WHITE_BACKROUND;
            float fAlternativeBrushColor = GRAY_BACKROUND;
            string strClearColorValue = PL_tableRow.Find("Hintergrundfarbe").GetItemString("Weiss");
            string strGrayColorValue = PL_tableRow.Find("Hintergrundfarbe").GetItemString("Grau");
            if (!(float.TryParse(strClearColorValue, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out fBrushColor)))
            {
                fBrushColor = WHITE_BACKROUND;
            }

            if (!(float.TryParse(strGrayColorValue, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out fAlternativeBrushColor)))
            {
                fAlternativeBrushColor = GRAY_BACKROUND;
            }

            // One table row per terminal in the device's terminal order; each may be followed by
            // the extra bus and supply rows further down.
            for (i = 0; i < a_CurrDevice.m_Klemmen.Count; i++)
            {
                XML_Klemme klemme = (XML_Klemme)a_CurrDevice.m_Klemmen[i];

                // Terminal rows are never marked red; only the extra rows below can set this flag.
                bool bSignalMarkedRed = false;

                float fCurrBackroundBrushColor = fBrushColor;

                List<CPDFBaseTextElement> lstFields = new List<CPDFBaseTextElement>();
                // Channel terminals get the white shade; all other terminals take the alternative
                // gray shade set in the else branch.
                if (klemme.IsEA)
                {
                    // A channel terminal whose channel object cannot be found produces no row at
                    // all, so the table skips it rather than showing an empty line.
                    XML_EA ea = a_CurrDevice.FindEA(klemme);
                    if (ea == null)
                    {
                        continue;
                    }

                    for (int nDataIndex = 0; nDataIndex < PL_tableCols.Count; nDataIndex++)
                    {
                        SaProperty column = PL_tableCols[nDataIndex];

                        // Both filters must match the header loop exactly, so that every row has
                        // as many cells as the header has columns.
                        if (nDataIndex >= doc.listTableHeader.innerTableColumnCount && !a_bPrintCheckColumns)
                        {
                            continue;
                        }

                        if (column.GetItemString("Sichtbar").ToUpper() != "TRUE")
                        {
                            continue;
                        }

                        switch (column.Name.ToUpper())
                        {
                            case "KANAL":
                                // The channel number is wrapped as "< n >" only when FB is 0 and
                                // either the comment or the own name is non-empty. FB 0 with
                                // comment "Pump" gives "< 3 >". FB 0 with both texts empty, or any
                                // non-zero FB, gives plain "3".
                                if (ea.FB != 0 || (ea.FB == 0 && ea.Kommentar.Length == 0 && ea.Eigenname.Length == 0))
                                {
                                    lstFields.Add(new CPDFBaseTextElement(ea.Kanalnummer));
                                }
                                else
                                {
                                    string tmp = "< " + ea.Kanalnummer + " >";
                                    lstFields.Add(new CPDFBaseTextElement(tmp));
                                }
                                break;
                            case "ART":
                                lstFields.Add(new CPDFBaseTextElement(ea.FixName));
                                break;
                            case "TYP":
                                // The untranslated type key picks a translation key. Voltage
                                // inputs and voltage outputs share one text. PT1000, resistance
                                // and every unlisted key print the type's own translated string
                                // from GetStrTyp(true).
                                switch (ea.Kanaltyp.GetStrTyp(false))
                                {
                                    case "$Zaehlereingang":
                                        lstFields.Add(new CPDFBaseTextElement(LangUtils.Translate("$PDFListeZaehlereingang")));
                                        break;
                                    case "$Spannungseingang":
                                        lstFields.Add(new CPDFBaseTextElement(LangUtils.Translate("$PDFListeSpannungseingangAusgang")));
                                        break;
                                    case "$Spannungseingang_FILTER":
                                        lstFields.Add(new CPDFBaseTextElement(LangUtils.Translate("$PDFListeSpannungseingang_Filter")));
                                        break;
                                    case "$Spannungseingang_L":
                                        lstFields.Add(new CPDFBaseTextElement(LangUtils.Translate("$PDFListeSpannungseingang_L")));
                                        break;
                                    case "$Spannungseingang_FILTER_L":
                                        lstFields.Add(new CPDFBaseTextElement(LangUtils.Translate("$PDFListeSpannungseingang_Filter_L")));
                                        break;
                                    case "$Spannungsausgang":
                                        lstFields.Add(new CPDFBaseTextElement(LangUtils.Translate("$PDFListeSpannungseingangAusgang")));
                                        break;
                                    case "$Binaereingang Oeffner":
                                        lstFields.Add(new CPDFBaseTextElement(LangUtils.Translate("$PDFListeBinaeereingangOeffner")));
                                        break;
                                    case "$Binaereingang Schliesser":
                                        lstFields.Add(new CPDFBaseTextElement(LangUtils.Translate("$PDFListeBinaereingangSchliesser")));
                                        break;
                                    case "$Binaereingang Oeffner_Ext":
                                        lstFields.Add(new CPDFBaseTextElement(LangUtils.Translate("$PDFListeBinaeereingangOeffner_Ext")));
                                        break;
                                    case "$Binaereingang Schliesser_Ext":
                                        lstFields.Add(new CPDFBaseTextElement(LangUtils.Translate("$PDFListeBinaereingangSchliesser_Ext")));
                                        break;
                                    case "$Binärausgang":
                                        lstFields.Add(new CPDFBaseTextElement(LangUtils.Translate("$PDFListeBinaeerausgang")));
                                        break;
                                    case "$PT1000":
                                    case "$PT1000_FILTER":
                                        lstFields.Add(new CPDFBaseTextElement(ea.Kanaltyp.GetStrTyp(true)));
                                        break;
                                    case "$Widerstand":
                                    case "$Widerstand_FILTER":
                                        lstFields.Add(new CPDFBaseTextElement(ea.Kanaltyp.GetStrTyp(true)));
                                        break;
                                    case "$Spannungsausgang_L":
                                        lstFields.Add(new CPDFBaseTextElement(LangUtils.Translate("$PDFListeSpannungsausgang_L")));
                                        break;
                                    case "$Spannungsausgang_C":
                                        lstFields.Add(new CPDFBaseTextElement(LangUtils.Translate("$PDFListeSpannungsausgang_C")));
                                        break;
                                    case "$Stromausgang":
                                        lstFields.Add(new CPDFBaseTextElement(LangUtils.Translate("$PDFListeStromausgang")));
                                        break;
                                    case "$Stromausgang_L":
                                        lstFields.Add(new CPDFBaseTextElement(LangUtils.Translate("$PDFListeStromausgang_L")));
                                        break;
                                    case "$Stromausgang_C":
                                        lstFields.Add(new CPDFBaseTextElement(LangUtils.Translate("$PDFListeStromausgang_C")));
                                        break;
                                    case "$Stromeingang":
                                        lstFields.Add(new CPDFBaseTextElement(LangUtils.Translate("$PDFListeStromeingang")));
                                        break;
                                    case "$Stromeingang_L":
                                        lstFields.Add(new CPDFBaseTextElement(LangUtils.Translate("$PDFListeStromeingang_L")));
                                        break;
                                    case "$Strom_FILTER":
                                        lstFields.Add(new CPDFBaseTextElement(LangUtils.Translate("$PDFListeStrom_FILTER")));
                                        break;
                                    case "$Strom_FILTER_L":
                                        lstFields.Add(new CPDFBaseTextElement(LangUtils.Translate("$PDFListeStrom_FILTER_L")));
                                        break;
                                    default:
                                        lstFields.Add(new CPDFBaseTextElement(ea.Kanaltyp.GetStrTyp(true)));
                                        break;
                                }
                                break;
                            case "SIGNALNAME":
                                lstFields.Add(new CPDFBaseTextElement(ea.Name));
                                break;
                            case "DIM":
                                // An empty cell is still added when no measuring range exists, so
                                // the row keeps its cell count; otherwise the range is cast to
                                // SaZahlenwert and its dimension is conditionally translated.
                                string dim = "";
                                if (ea.Messbereich != null)
                                {
                                    dim = LangUtils.TranslateCond(((SaZahlenwert)ea.Messbereich).Dimension);
                                }
                                lstFields.Add(new CPDFBaseTextElement(dim));
                                break;
                            case "MBA":
                                // Range start by default. For BINARY and BINARY_EXT channels it is
                                // replaced by the translated state text for 0, but only when a
                                // measuring range object exists at all; without one the cell is
                                // empty.
                                string mba = "";
                                if (ea.Messbereich != null)
                                {
                                    mba = ((SaZahlenwert)ea.Messbereich).sMin;
                                    if (ea.IOPTyp == "BINARY" || ea.IOPTyp == "BINARY_EXT")
                                    {
                                        mba = ManageEST.TranslateEST(0, ea.Text0);
                                    }
                                }
                                lstFields.Add(new CPDFBaseTextElement(mba));
                                break;
                            case "MBE":
                                // Mirror of MBA: range end, or the state text for 1 for binary
                                // channel types, again only when a measuring range exists.
                                string mbe = "";
                                if (ea.Messbereich != null)
                                {
                                    mbe = ((SaZahlenwert)ea.Messbereich).sMax;
                                    if (ea.IOPTyp == "BINARY" || ea.IOPTyp == "BINARY_EXT")
                                    {
                                        mbe = ManageEST.TranslateEST(1, ea.Text1);
                                    }
                                }
                                lstFields.Add(new CPDFBaseTextElement(mbe));
                                break;
                            case "KLEMME":
                                lstFields.Add(new CPDFBaseTextElement(klemme.m_strNr));
                                break;
                            case "KOMMENTAR":
                                lstFields.Add(new CPDFBaseTextElement(ea.Kommentar));
                                break;
                            // The remark column shows the channel's Check value.
                            case "ANMERKUNG":
                                lstFields.Add(new CPDFBaseTextElement(ea.Check));
                                break;
                            // Visible columns that this switch does not know still get a blank
                            // cell, which keeps the row aligned with the header.
                            default:
                                lstFields.Add(new CPDFBaseTextElement(" "));
                                break;
                        }
                    }
                }
                else
                {
                    // Non-channel terminals fill only the KLEMME, ART and KOMMENTAR columns; every
                    // other visible column gets a blank cell.
                    fCurrBackroundBrushColor = fAlternativeBrushColor;
                    for (int nDataIndex = 0; nDataIndex < PL_tableCols.Count; nDataIndex++)
                    {
                        SaProperty column = PL_tableCols[nDataIndex];

                        if (nDataIndex >= doc.listTableHeader.innerTableColumnCount && !a_bPrintCheckColumns)
                        {
                            continue;
                        }

                        if (column.GetItemString("Sichtbar").ToUpper() != "TRUE")
                        {
                            continue;
                        }

                        switch (column.Name.ToUpper())
                        {
                            case "KLEMME":
                                lstFields.Add(new CPDFBaseTextElement(klemme.m_strNr));
                                break;
                            case "ART":
                                // The designation is tested for substrings in a fixed order: GND,
                                // then L_BA, then 3L, then 24. The first hit wins, so a
                                // designation containing both "3L" and "24" prints "3L". A
                                // designation with none of them gives a blank cell.
                                if(klemme.m_Bezeichnung.Contains("GND"))
                                {
                                    lstFields.Add(new CPDFBaseTextElement("GND"));
                                }
                                else if(klemme.m_Bezeichnung.Contains("L_BA"))
                                {
                                    lstFields.Add(new CPDFBaseTextElement("L"));
                                }
                                else if(klemme.m_Bezeichnung.Contains("3L"))
                                {
                                    lstFields.Add(new CPDFBaseTextElement("3L"));
                                }
                                else if(klemme.m_Bezeichnung.Contains("24"))
                                {
                                    lstFields.Add(new CPDFBaseTextElement("+24V"));
                                }
                                else
                                {
                                    lstFields.Add(new CPDFBaseTextElement(" "));
                                }
                                break;
                            case "KOMMENTAR":
                                lstFields.Add(new CPDFBaseTextElement(klemme.m_Bezeichnung));
                                break;
                            default:
                                lstFields.Add(new CPDFBaseTextElement(" "));
                                break;
                        }
                    }
                }

                // The row is added with its shade and the red flag, which is always false for
                // terminal rows at this point.
                doc.addRow(lstFields, fCurrBackroundBrushColor, bSignalMarkedRed); 

                // When the device implements I_XML_GeraeteProperties and reports true for terminal
                // index i, five fixed rows follow right after that terminal's row: bus A, bus B,
                // shield and two supply rows.
                if (a_CurrDevice is I_XML_GeraeteProperties && ((I_XML_GeraeteProperties)a_CurrDevice).CheckKlemmeBeforeAddInfo(i))
                {
                    // The terminal, type and signal lists are parallel and indexed by nNewRow. The
                    // loop runs to lstSignalName.Count, so the other two lists must be at least as
                    // long as it.
                    List<string> lstKlemmenNr = new List<string>();
                    lstKlemmenNr.Add("A");
                    lstKlemmenNr.Add("B");
                    lstKlemmenNr.Add("S");
                    lstKlemmenNr.Add("U");
                    lstKlemmenNr.Add("U");

                    List<string> lstTyp = new List<string>();
                    lstTyp.Add(LangUtils.Translate("$PDFBus"));
                    lstTyp.Add(LangUtils.Translate("$PDFBus"));
                    lstTyp.Add(LangUtils.Translate("$PDFShield"));
                    lstTyp.Add("24 V AC");
                    lstTyp.Add("24 V AC");

                    List<string> lstSignalName = new List<string>();
                    lstSignalName.Add(LangUtils.Translate("$PDFSystembusA"));
                    lstSignalName.Add(LangUtils.Translate("$PDFSystembusB"));
                    lstSignalName.Add(LangUtils.Translate("$PDFShield"));
                    // Central units and IO devices append their PowerSupply() text to both supply
                    // rows; other device types show the bare translated label.
                    if (a_CurrDevice.IsZentralgeraet)
                    {
                        lstSignalName.Add(LangUtils.Translate("$PDFPowerSupply") + ((XML_Zentralgeraet)a_CurrDevice).PowerSupply());
                        lstSignalName.Add(LangUtils.Translate("$PDFPowerSupply") + ((XML_Zentralgeraet)a_CurrDevice).PowerSupply());
                    }
                    else if (a_CurrDevice.IsIoGeraet)
                    {
                        lstSignalName.Add(LangUtils.Translate("$PDFPowerSupply") + ((XML_IoGeraet)a_CurrDevice).PowerSupply());
                        lstSignalName.Add(LangUtils.Translate("$PDFPowerSupply") + ((XML_IoGeraet)a_CurrDevice).PowerSupply());
                    }
                    else
                    {
                        lstSignalName.Add(LangUtils.Translate("$PDFPowerSupply"));
                        lstSignalName.Add(LangUtils.Translate("$PDFPowerSupply"));
                    }

                    for (int nNewRow = 0; nNewRow < lstSignalName.Count; nNewRow++)
                    {
                        string strKlemme = lstKlemmenNr[nNewRow];
                        string strTyp = lstTyp[nNewRow];
                        string strSignalName = lstSignalName[nNewRow];

                        List<CPDFBaseTextElement> lstNeueRow = new List<CPDFBaseTextElement>();

                        // Only the row whose index equals REMARK_3RD_PSU is marked red, and only
                        // on central units. The flag is set anew on every pass, so no other row
                        // inherits it.
                        if (nNewRow == (int)TDeviceAssignmentAddInfo.REMARK_3RD_PSU && a_CurrDevice.IsZentralgeraet)
                        {
                            bSignalMarkedRed = true;
                        }
                        else
                        {
                            bSignalMarkedRed = false;
                        }

                        for (int nDataIndex = 0; nDataIndex < PL_tableCols.Count; nDataIndex++)
                        {
                            SaProperty column = PL_tableCols[nDataIndex];

                            if (nDataIndex >= doc.listTableHeader.innerTableColumnCount && !a_bPrintCheckColumns)
                            {
                                continue;
                            }

                            if (column.GetItemString("Sichtbar").ToUpper() != "TRUE")
                            {
                                continue;
                            }

                            // Like the terminal rows, these extra rows skip columns whose
                            // "Sichtbar" flag is not set. Only KLEMME, TYP and SIGNALNAME
                            // carry text.
                            switch (column.Name.ToUpper())
                            {
                                case "KLEMME":
                                    lstNeueRow.Add(new CPDFBaseTextElement(strKlemme));
                                    break;
                                case "TYP":
                                    lstNeueRow.Add(new CPDFBaseTextElement(strTyp));
                                    break;
                                case "SIGNALNAME":
                                    lstNeueRow.Add(new CPDFBaseTextElement(strSignalName));
                                    break;
                                default:
                                    lstNeueRow.Add(new CPDFBaseTextElement(" "));
                                    break;
                            }
                        }

                        // Extra rows always use the alternative gray shade, whatever the terminal
                        // row above them used.
                        doc.addRow(lstNeueRow, fAlternativeBrushColor, bSignalMarkedRed);
                    }
                }
            }
    

           //Make the footer
            try
            {            
                // Only the file name goes into the footer, e.g. a full path ending in
                // "List_AS1.pdf" contributes just "List_AS1.pdf".
                a_strFilePath = System.IO.Path.GetFileName(a_strFilePath);
                CPDFBaseDocumentFooter footer = new CPDFBaseDocumentFooter("", defaultFont, THorizontalAlignment.Center, TVertikalAlignment.Center);
                footer.title = CCommonManagerFunctions.makeTextElement(PL_footer.Find("Fusszeilentitel"));

                // The footer title is the file name, a wide run of spaces, then project name, AS
                // name and device name joined by " / ", and a trailing space. Central units then
                // get their station number; other devices get their logical address.
                footer.title.text = a_strFilePath + "                       " + projektInfo.Eigenschaften.Find("Projektname").Wert.ToString() + " / " + asInfo.m_Name.ToString() + " / " + a_CurrDevice.Name + " ";
                if (a_CurrDevice.IsZentralgeraet)
                {
                    footer.title.text += refUc.Station.ToString();
                }
                else
                {
                    footer.title.text += a_CurrDevice.LogAdr;
                }
                footer.page = CCommonManagerFunctions.makeTextElement(PL_footer.Find("Seite"));
                // The current date is built from day, month and year without zero padding and is
                // placed in front of the spec's page text.
                footer.page.text = System.DateTime.Now.Day + "." + System.DateTime.Now.Month + "." + System.DateTime.Now.Year + "      " + footer.page.text;

                doc.footer = footer;
            }
            catch (Exception e)
            {
                // A failure anywhere in the footer, including a missing project name property,
                // discards the whole list and returns null.
                string strError = "Fehler beim Auswerten der XML-Datei. Der Seitenfuss konnte nicht initialisiert werden.";
                SaEventLog.Do.WriteLog(MethodInfo.GetCurrentMethod(), EventLogEntryType.Error, strError);
                MessageBox.Show(strError + "\r\n" + e.Message, LangUtils.Translate("GrafPro.FullTitle"));
                return null;
            }

            return doc;
        }

		/// <summary>
		/// Makes an assignment list depending on the current project.
		/// </summary>
		/// <param name="a_nStationNumber">The station number the assignment list for the devices in it shall be made</param>
		/// <param name="a_bPrintCheckColumns">True means, the first and the last column are empty. False means, the first and the last column are printed with a check symbol in it</param>
		/// <param name="a_strPath">The filename and path of the output file. Just for footer use</param>
		/// <returns>An assignment list with data of the current project. If no list can be generated null will be returned</returns>
		protected virtual CAssignmentListStationDocument makeStationList(uint a_nStationNumber, bool a_bPrintCheckColumns, string a_strPath)
		{
			// Station 0 is rejected at once and no document is built.
			if(a_nStationNumber == 0)
			{
				return null;
			}

			List<XML_Geraet> listDev = HwInfo.FindGeraeteListe(a_nStationNumber);
			CAssignmentListStationDocument doc = new CAssignmentListStationDocument(new CAssignmentListiTextSharpRenderer());

			for(int i = 0; i < listDev.Count; i++)
			{
				// m_bCancel is checked before each device; when it is set the partial document is
				// dropped and null returned, and printStationList then skips rendering.
				if(m_bCancel)
				{
					return null;
				}
				// Only the first device carries the project information block, so it appears once
				// at the start of the station document.
				if(i==0)
				{
					doc.addDocument(makeAssignmentList(listDev[i], true, false, a_bPrintCheckColumns, a_strPath));
				}
				else
				{
					doc.addDocument(makeAssignmentList(listDev[i], false, false, a_bPrintCheckColumns, a_strPath));
				}
			}

			return doc;
		}

		/// <summary>
		/// Prints the device List to a PDF.
		/// </summary>
		/// <param name="a_CurrDevice">The device to print</param>
		/// <param name="a_bShowSaveAs">If true the user will be asked for the output filename ans path. Otherwise the default filename will be used</param>
		/// <param name="a_bPrintCheckColumns">True means, the first and the last column are empty. False means, the first and the last column are printed with a check symbol in it</param>
		protected virtual void printDeviceList(XML_Geraet a_CurrDevice, bool a_bShowSaveAs, bool a_bPrintCheckColumns)
		{
			// The configured output directory is the starting value; it is kept only for the
			// automatic path and is replaced by the dialog result when the dialog is used.
			string strSelectedFilename = CCommonManagerFunctions.getOutputPath(TXMLPropertyDocument.assignmentList);
            string strDefaultPDFListFilename = null;
			try
			{
				// A failure to build the name ends the call after a message box; nothing is
				// written.
				strDefaultPDFListFilename = getDefaultDeviceListFilename(a_CurrDevice);
			}
			catch
			{
				string strError = LangUtils.Translate("$PDExceptionMakeListName");
				MessageBox.Show(strError, LangUtils.Translate("GrafPro.FullTitle"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}

			if(a_bShowSaveAs)
			{
				strSelectedFilename = showSaveAsDialog(strDefaultPDFListFilename);
			}
			else
			{
                // Automatic path: directory, backslash, then makeValidPath with the default name
                // and 0, then ".pdf". With a directory "D" and name "N" the input to makeValidPath
                // is "D\\" and "N".
                strSelectedFilename += "\\";
                strSelectedFilename = CCommonManagerFunctions.makeValidPath(strSelectedFilename, strDefaultPDFListFilename, 0);
                strSelectedFilename += ".pdf";
                m_strPath = strSelectedFilename;
			}

			// A null here means the dialog was cancelled or no output directory exists; then
			// nothing is printed and m_strPath stays as it was.
			if(strSelectedFilename != null)
			{
				m_strPath = strSelectedFilename;
				printDeviceList(strSelectedFilename, a_CurrDevice, a_bPrintCheckColumns);
			}
		}

		/// <summary>
		/// Prints the device to a PDF.
		/// </summary>
		/// <param name="a_strPath">The filename and path of the PDF</param>
		/// <param name="a_CurrDevice">The device to print</param>
		/// <param name="a_bPrintCheckColumns">True means, the first and the last column are empty. False means, the first and the last column are printed with a check symbol in it</param>
		protected virtual void printDeviceList(string a_strPath, XML_Geraet a_CurrDevice, bool a_bPrintCheckColumns)
		{
			m_strPath = a_strPath;
            // Single-device output has no information block and sets the single-device flag.
            CAssignmentListDocument doc = makeAssignmentList(a_CurrDevice, false, true, a_bPrintCheckColumns, a_strPath);
            try
            {
				// Rendering errors are logged and shown in a message box but not rethrown, so the
				// caller cannot tell success from failure.
				doc.renderDocument(a_strPath);
			}
			catch(Exception e)
			{
				string strError = LangUtils.Translate("$PDFListeRenderError");
                SaEventLog.Do.WriteLog(MethodInfo.GetCurrentMethod(), EventLogEntryType.Error, strError);
				MessageBox.Show(strError + "\r\n" + e.Message, LangUtils.Translate("GrafPro.FullTitle"));
			}
		}

		/// <summary>
		/// Prints the station list to a PDF.
		/// </summary>
		/// <param name="a_nStationNumber">The station number the station list shall be printed for</param>
		/// <param name="a_bShowSaveAsDialog">If true the user will be asked for the output filename ans path. Otherwise the default filename will be used</param>
		/// <param name="a_bPrintCheckColumns">True means, the first and the last column are empty. False means, the first and the last column are printed with a check symbol in it</param>
		protected virtual void printStationList(uint a_nStationNumber, bool a_bShowSaveAsDialog, bool a_bPrintCheckColumns)
		{
			// Same name-then-path flow as printDeviceList, but the default name comes from the
			// station number.
			string strSelectedFilename = CCommonManagerFunctions.getOutputPath(TXMLPropertyDocument.assignmentList);
			string strDefaultPDFListFilename = null;
			try
			{
				strDefaultPDFListFilename = getDefaultStationListFilename(a_nStationNumber);
			}
			catch
			{
				string strError = LangUtils.Translate("$PDExceptionMakeListName");
				MessageBox.Show(strError, LangUtils.Translate("GrafPro.FullTitle"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}

			if (a_bShowSaveAsDialog)
			{
				strSelectedFilename = showSaveAsDialog(strDefaultPDFListFilename);
			}
			else
			{
                // Automatic path built the same way as for a device list: directory, backslash,
                // valid name from makeValidPath, ".pdf".
                strSelectedFilename += "\\";
                strSelectedFilename = CCommonManagerFunctions.makeValidPath(strSelectedFilename, strDefaultPDFListFilename, 0);
                strSelectedFilename += ".pdf";
			}

			if(strSelectedFilename != null)
			{
				m_strPath = strSelectedFilename;
				printStationList(strSelectedFilename, a_nStationNumber, a_bPrintCheckColumns);
			}
		}

		/// <summary>
		/// Prints the station to a PDF.
		/// </summary>
		/// <param name="a_strPath">The filename and path of the PDF</param>
		/// <param name="a_nStationNumber">the station number of the station list shall be printed for</param>
		/// <param name="a_bPrintCheckColumns">True means, the first and the last column are empty. False means, the first and the last column are printed with a check symbol in it</param>
		protected virtual void printStationList(string a_strPath, uint a_nStationNumber, bool a_bPrintCheckColumns)
		{
			m_strPath = a_strPath;
			// makeStationList returns null for station 0 or on cancel; with m_bCancel set, the
			// check below keeps rendering from running.
			CAssignmentListStationDocument doc = makeStationList(a_nStationNumber, a_bPrintCheckColumns, a_strPath);
			try
			{
				if(!m_bCancel)
				{
				    doc.renderDocument(a_strPath);
				}
			}
			catch(Exception e)
			{
				string strError = LangUtils.Translate("$PDFListeRenderError");
                SaEventLog.Do.WriteLog(MethodInfo.GetCurrentMethod(), EventLogEntryType.Error, strError);
				MessageBox.Show(strError + "\r\n" + e.Message, LangUtils.Translate("GrafPro.FullTitle"));
			}
		}

		/// <summary>
		/// Prints the database list to a PDF.
		/// </summary>
		/// <param name="a_bShowSaveAsDialog">If true the user will be asked for the output filename ans path. Otherwise the default filename will be used</param>
		/// <param name="a_bPrintCheckColumns">True means, the first and the last column are empty. False means, the first and the last column are printed with a check symbol in it</param>
		protected virtual void printDatabaseList(bool a_bShowSaveAsDialog, bool a_bPrintCheckColumns)
		{
			// Same flow again, with the project list name and no station or device input.
			string strSelectedFilename = CCommonManagerFunctions.getOutputPath(TXMLPropertyDocument.assignmentList);
			string strDefaultPDFListFilename = null;
			try
			{
				strDefaultPDFListFilename = getDefaultProjectListFilename();
			}
			catch
			{
				string strError = LangUtils.Translate("$PDExceptionMakeListName");
				MessageBox.Show(strError, LangUtils.Translate("GrafPro.FullTitle"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}

			if (a_bShowSaveAsDialog)
			{
				strSelectedFilename = showSaveAsDialog(strDefaultPDFListFilename);
			}
			else
			{
                // Automatic project path: directory, backslash, makeValidPath result, ".pdf".
                strSelectedFilename += "\\";
                strSelectedFilename = CCommonManagerFunctions.makeValidPath(strSelectedFilename, strDefaultPDFListFilename, 0);
				strSelectedFilename += ".pdf";
			}

			if(strSelectedFilename != null)
			{
				m_strPath = strSelectedFilename;
				printDatabaseList(strSelectedFilename, a_bPrintCheckColumns);
			}
		}

		/// <summary>
		/// Prints the database to a PDF.
		/// </summary>
		/// <param name="a_strPath">The filename and path of the PDF</param>
		/// <param name="a_bPrintCheckColumns">True means, the first and the last column are empty. False means, the first and the last column are printed with a check symbol in it</param>
		protected virtual void printDatabaseList(string a_strPath, bool a_bPrintCheckColumns)
		{
			m_strPath = a_strPath;
			CAssignmentListDatabaseDocument doc = new CAssignmentListDatabaseDocument(new CAssignmentListiTextSharpRenderer());

            // Station numbers are sorted ascending, and for each number the first AS with it is
            // picked, so stations appear in numeric order. Repeated numbers repeat that first AS:
            // stations 5, 2, 5 yield the AS for 2, then the first AS for 5 twice.
            List<AsInfo> listAS = HwInfo.AsListe;
            List<uint> stationNrList = new List<uint>();
            foreach (var itemAS in listAS)
            {
                stationNrList.Add(itemAS.m_Station);
            }
            stationNrList.Sort();
            List<AsInfo> arrListAS = new List<AsInfo>();
            foreach (var itemProj in stationNrList)
            {
                foreach (var itemAS in listAS)
                {
                    if (itemAS.m_Station == itemProj)
                    {
                        arrListAS.Add(itemAS);
                        break;
                    }
                }
            }

			foreach(AsInfo info in arrListAS)
			{
				// The cancel flag is checked before each station and once more after the loop;
				// either way the method returns without rendering anything.
				if(m_bCancel)
				{
					return;
				}
				// Each station document comes from makeStationList, so every station starts with
				// its own information block on its first device.
				doc.addStation(makeStationList(info.m_Station, a_bPrintCheckColumns, a_strPath));
			}
			if(m_bCancel)
			{
				return;
			}

			// This call has no try block here, so rendering errors propagate to whoever called
			// printDatabaseList.
			doc.renderDocument(a_strPath);
		}
        //#endregion

        //############
        //#region Inherited methods
        /// <summary>
        /// Calls the correct print method depending on the given TAssignmentListType
        /// </summary>
        internal override void startRenderDocument()
        {
                // Fixed-path types print straight to m_strPath; variable-path types go through
                // name generation and the optional SaveAs dialog first.
                switch (m_ListType)
                {
                    case TAssignmentListType.none:
                        {
                            break;
                        }

                    case TAssignmentListType.deviceListFixPath:
                        {
                            printDeviceList(m_strPath, m_Device, m_bPrintCheckColumns);
                            break;
                        }

                    case TAssignmentListType.deviceListVariablePath:
                        {
                            printDeviceList(m_Device, m_bShowSaveAs, m_bPrintCheckColumns);
                            break;
                        }

                    case TAssignmentListType.stationListFixPath:
                        {
                            printStationList(m_strPath, m_nStationNumber, m_bPrintCheckColumns);
                            break;
                        }

                    case TAssignmentListType.stationLIstVariablePath:
                        {
                            printStationList(m_nStationNumber, m_bShowSaveAs, m_bPrintCheckColumns);
                            break;
                        }

                    case TAssignmentListType.projectListFixPath:
                        {
                            printDatabaseList(m_strPath, m_bPrintCheckColumns);
                            break;
                        }

                    case TAssignmentListType.projectListVariablePath:
                        {
                            printDatabaseList(m_bShowSaveAs, m_bPrintCheckColumns);
                            break;
                        }

                    default:
                        {
                            // Debug.Assert and Debug.WriteLine take effect only in builds with
                            // DEBUG defined; elsewhere an unknown list type does nothing.
                            Debug.Assert(false);
                            Debug.WriteLine("Fehler in  IXRIRIO.E33_Utils.CAssignmentListManager.startRenderDocument();");
                            break;
                        }
                }
        }
        //#endregion
    }
}
