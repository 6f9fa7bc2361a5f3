namespace IXRIRIO.GrafPro.GProPDFUtils
{
    using IXRIRIO.E33_Utils;
    using IXRIRIO.E33_Utils.GrafPro;
    using IXRIRIO.GrafPro.DataBase;
    using IXRIRIO.GrafPro.GProPDFBACnetObjectList;
    using IXRIRIO.GrafPro.GProPDFBACnetObjectPropertyList;
    using IXRIRIO.GrafPro.GProPDFBACnetObjectPropertyListITexRenderer;
    using IXRIRIO.GrafPro.GProPDFBaseObjects;
    using IXRIRIO.GrafPro.WmBibliothek;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Forms;

    public class CBACnetObjectPropertyListManager : CPDFBaseManager
    {
        /// <summary>
        /// Reads and writes the static m_strCSVPath, so a value set through one instance is seen by
        /// every other instance of this class.
        /// </summary>
        public virtual string csvPath
        {
            get
            {
                return m_strCSVPath;
            }
            set
            {
                m_strCSVPath = value;
            }
        }

        public CBACnetObjectPropertyListManager(Control a_ParentControl)
            : base(a_ParentControl)
        {
        }

        protected virtual List<string> readCSV(string a_strFullCSVPath)
        {
            if (!File.Exists(m_strCSVPath))
            {
                throw new Exception("Die angegebene CSV-Datei existiert nicht!");
            }
            string[] strCSVLines = File.ReadAllLines(m_strCSVPath);
            List<string> CSVLineList = new List<string>();
            for (int i = 0; i < strCSVLines.Length; i++)
            {
                CSVLineList.Add(strCSVLines[i]);
            }
            if (CSVLineList.Count < 6)
            {
                throw new Exception("Die CSV-Datei enthält eine ungültige Anzahl von Zeilen!");
            }
            return CSVLineList;
        }

        internal override void startRenderDocument()
        {
            // An unset path, or a project with no BACnet objects, ends rendering silently: no PDF
            // is written and m_strPath is left as it was.
            if (string.IsNullOrEmpty(m_strCSVPath))
            {
                return;
            }
            //  Haben wir ueberhaupt BACnet Objekte in der Anlage?
            Anlage CurrentProject = Daten.CurrentProjekt;
            if (CurrentProject == null || CurrentProject.BACnet.Count == 0)
            {
                return;
            }

            SaProjektInfo ProjektInfo = (SaProjektInfo)E33_Utils.GrafPro.Globals.ProjektInfo;

            //global settings are contained in the PDF spec
            SaPropertyList oSetup = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.BACnetObjectPropertyList, "Setup");
            SaPropertyList oHeaderProperties = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.BACnetObjectPropertyList, "Kopfzeile");
            SaPropertyList oTitleProperties = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.BACnetObjectPropertyList, "Titel");
            SaPropertyList oTableRowsProperties = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.BACnetObjectPropertyList, "Tabellenzeilen");
            SaPropertyList oInfoRowProperties = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.BACnetObjectPropertyList, "Informationszeile");
            SaPropertyList oTableColunmsProperties = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.BACnetObjectPropertyList, "Tabellenspalten");
            SaPropertyList oFooterProperties = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.BACnetObjectPropertyList, "Tabellenfuss");

            CPDFBaseFont aGlobalFont = new CPDFBaseFont(TFontFamilie.Arial, TFontStyle.Normal);
            CBACnetObjectPropertyListTableDocument oD = new CBACnetObjectPropertyListTableDocument("X", aGlobalFont, 8f,
                THorizontalAlignment.Center, TVertikalAlignment.Bottom, 1.0f, new CBACnetObjectPropertyListITextRender());
            // The PDF goes into the CSV's folder. The CSV name without extension plus the
            // translated Setup 'Präfix' value is passed to makeValidPath, and '.pdf' is appended
            // afterwards. For example, C:\exp\as1.csv with a prefix translating to _obj gives
            // folder C:\exp\ and name as1_obj.
            string strPath = Path.GetDirectoryName(m_strCSVPath);
            strPath += "\\";
            string strFilename = Path.GetFileNameWithoutExtension(m_strCSVPath);
            strFilename += LangUtils.Translate(oSetup.Find("Präfix").GetItemString("Wert"));
            string strValidName = CCommonManagerFunctions.makeValidPath(strPath, strFilename, 0);
            strValidName += ".pdf";
            m_strPath = strValidName;

            string imgPath = "";
            imgPath = oHeaderProperties.Find("Logo").GetItemString("Pfad");
            imgPath = DriveUtil.IMGPfad() + "\\" + imgPath;
            CPDFBaseDocumentHeader oHeader = new CPDFBaseDocumentHeader(imgPath);
            oD.documentHeader = oHeader;

            oD.company = CCommonManagerFunctions.makeTextElement(oTitleProperties.Find("Firma"));
            oD.documentTitle = CCommonManagerFunctions.makeTextElement(oTitleProperties.Find("Überschrift"));

            //also we have to read the data from the CSV
            List<string> csvLines = readCSV(m_strCSVPath);

            // Each info-row label is translated only when it starts with $; any other label is
            // used exactly as configured.
            string infoRowProjectPrefix = oInfoRowProperties.Find("Strings").GetItemString("Projekt");
            if (infoRowProjectPrefix.StartsWith("$"))
            {
                infoRowProjectPrefix = LangUtils.Translate(infoRowProjectPrefix);
            }
            string infoRowDevicePrefix = oInfoRowProperties.Find("Strings").GetItemString("Device");
            if (infoRowDevicePrefix.StartsWith("$"))
            {
                infoRowDevicePrefix = LangUtils.Translate(infoRowDevicePrefix);
            }
            string infoRowModuleOperationPrefix = oInfoRowProperties.Find("Strings").GetItemString("Automationsstation");
            if (infoRowModuleOperationPrefix.StartsWith("$"))
            {
                infoRowModuleOperationPrefix = LangUtils.Translate(infoRowModuleOperationPrefix);
            }

            string projektInfoValue = csvLines[0].Split(':')[1];
            string deviceInfoValue = csvLines[2].Split(':')[1];
            string automationsStationInfoValue = csvLines[1].Split(':')[1];

            CPDFBaseTextElement oInfoRow = CCommonManagerFunctions.makeTextElement(oInfoRowProperties.Find("Aussehen"));

            // The labels are printed in the order project, device, automation station, which
            // differs from the CSV line order. The same oInfoRow object is handed to every table
            // built below.
            oInfoRow.text = infoRowProjectPrefix + " " + projektInfoValue + "  |  "
                                + infoRowDevicePrefix + " " + deviceInfoValue + "  |  "
                                + infoRowModuleOperationPrefix + " " + automationsStationInfoValue;


            //table columns from property list
            List<CPDFBaseTableColumn> colList = new List<CPDFBaseTableColumn>();
            // Only columns whose Sichtbar item reads TRUE, in any letter case, are kept, in
            // specification order.
            for (int i = 0; i < oTableColunmsProperties.Count; i++)
            {
                SaProperty aCol = oTableColunmsProperties[i];
                if (aCol.GetItemString("Sichtbar").ToUpper() == "TRUE")
                {
                    colList.Add(CCommonManagerFunctions.makeColumnElement(aCol));
                }
            }

            //document table
            string previousRow = null;
            List<CPDFBaseTableRow> objectRows = new List<CPDFBaseTableRow>();
            for (int i = 6; i < csvLines.Count; i++)
            {
                string csvLine = csvLines[i];
                string[] values = csvLine.Split('\t');
                if (values.Length != 4)
                {
                    if (csvLine != "")
                        throw new Exception("Fehler in der CSV Datei: Zu wenige Spalten in Zeile: " + i.ToString());
                }

                //if we reach a second empty row in a row...
                if (csvLine == "" && previousRow == csvLine)
                {
                    //form the current table
                    List<CPDFBaseTableRow> oDummyTableRows = new List<CPDFBaseTableRow>();
                    // The second of two consecutive blank lines closes the current block. Its rows
                    // are copied into a fresh list because objectRows is cleared and reused right
                    // after. A third blank line in a row matches again and adds a table with no
                    // rows.
                    foreach (CPDFBaseTableRow aRow in objectRows)
                    {
                        oDummyTableRows.Add(aRow);
                    }
                    CBACnetObjectPropertyListTable oTable = new CBACnetObjectPropertyListTable(oInfoRow, oDummyTableRows, colList,
                            new CPDFBaseTableColumn(" ", aGlobalFont), new CPDFBaseTextElement("X", aGlobalFont, TVertikalAlignment.Center));
                    oD.tableList.Add(oTable);
                    objectRows.Clear();
                }

                // A blank line adds no row; it only records itself, so that a following blank line
                // closes the table. A block reaches the document only when two blank lines follow
                // it.
                if (csvLine == "")
                {
                    previousRow = csvLine;
                    continue;
                }

                CPDFBaseTableRow aTableRow = new CPDFBaseTableRow(" ", aGlobalFont,
                                        TVertikalAlignment.Center,
                                        THorizontalAlignment.Center);
                List<CPDFBaseTextElement> rowCells = new List<CPDFBaseTextElement>();
                for (int j = 0; j < values.Length; j++)
                {
                    String strValue = values[j];
                    // Empty fields become a single space before the cell is built, so 'a\t\tc\td'
                    // yields the cells a, space, c and d.
                    if (strValue == "")
                    {
                        strValue = " ";
                    }
                    rowCells.Add(new CPDFBaseTextElement(strValue, aGlobalFont, TVertikalAlignment.Center,
                                                                                THorizontalAlignment.Center));
                }
                aTableRow.addCells(rowCells);
                objectRows.Add(aTableRow);
                previousRow = csvLine;

            }

            // The footer title shows the file name of the PDF path chosen above. The page text is
            // prefixed with today's date as day.month.year without zero padding, so day 5 of month
            // 3 gives 5.3. followed by the year and six spaces.
            CPDFBaseDocumentFooter oFooter = new CPDFBaseDocumentFooter("", aGlobalFont);
            oFooter.title = CCommonManagerFunctions.makeTextElement(oFooterProperties.Find("Fusszeilentitel"));
            oFooter.title.text = Path.GetFileName(m_strPath);
            oFooter.page = CCommonManagerFunctions.makeTextElement(oFooterProperties.Find("Seite"));
            oFooter.page.text = DateTime.Now.Day + "." + DateTime.Now.Month + "." + DateTime.Now.Year + "      " + oFooter.page.text;
            oD.documentFooter = oFooter;

            oD.renderDocument(m_strPath);
        }

        /// <summary>
        /// Static, so one CSV path is shared by all instances of this manager; it is null until
        /// csvPath is set.
        /// </summary>
        protected static String m_strCSVPath = null;
    }
}
