namespace IXRIRIO.GrafPro.GProPDFUtils
{
    using IXRIRIO.E33_Utils;
    using IXRIRIO.E33_Utils.GrafPro;
    using IXRIRIO.GrafPro.DataBase;
    using IXRIRIO.GrafPro.GProPDFBACnetReferenceList;
    using IXRIRIO.GrafPro.GProPDFBACnetReferenceListITextRenderer;
    using IXRIRIO.GrafPro.GProPDFBaseObjects;
    using IXRIRIO.GrafPro.WmBibliothek;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Forms;

    public class CBACnetReferenceListManager : CPDFBaseManager
    {
        //CSV File path is not static, can be different if we generate more than one plan
        protected String m_strCSVPath = null;

        public virtual string csvPath
        {
            get { return m_strCSVPath; }
            set { m_strCSVPath = value; }
        }

        public CBACnetReferenceListManager(Control a_ParentControl) : base(a_ParentControl)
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
            if (CSVLineList.Count < 7)
            {
                throw new Exception("Die CSV-Datei enthält eine ungültige Anzahl von Zeilen!");
            }
            return CSVLineList;
        }

        internal override void startRenderDocument()
        {
            if (string.IsNullOrEmpty(m_strCSVPath))
            {
                throw new Exception("Keine CSV-Datei übergeben!");
            }

            SaProjektInfo ProjektInfo = (SaProjektInfo)E33_Utils.GrafPro.Globals.ProjektInfo;

            SaPropertyList oSetup = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.BACnetReferenceList, "Setup");
            SaPropertyList oHeaderProperties = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.BACnetReferenceList, "Kopfzeile");
            SaPropertyList oTitleProperties = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.BACnetReferenceList, "Überschrift");
            SaPropertyList oTableRowsProperties = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.BACnetReferenceList, "Tabellenzeilen");
            SaPropertyList oProjektProperties = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.BACnetReferenceList, "GeräteInfo");
            SaPropertyList oTableColunmsProperties = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.BACnetReferenceList, "Tabellenspalten");
            SaPropertyList oFooterProperties = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.BACnetReferenceList, "Tabellenfuss");

            CPDFBaseFont aGlobalFont = new CPDFBaseFont(TFontFamilie.Arial, TFontStyle.Normal);
            CPDFBACnetReferenceListDocument oD = new CPDFBACnetReferenceListDocument("X", aGlobalFont, 8f,
                THorizontalAlignment.Center, TVertikalAlignment.Bottom, 1.0f, new CPDFBACnetRefListITextRenderer());
            // Output name: the CSV folder, plus the CSV name without extension and the translated
            // Setup 'Präfix' value passed through makeValidPath, then '.pdf'. strFilename keeps
            // the name before makeValidPath, and the footer uses it later.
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
            oD.documentTitle = CCommonManagerFunctions.makeTextElement(oTitleProperties.Find("Titel"));
            //also we have to read the data from the CSV
            List<string> csvLines = readCSV(m_strCSVPath);

            CPDFBACnetReferenceListTableHeader tableHeader = new CPDFBACnetReferenceListTableHeader("X", aGlobalFont,
                                                                    THorizontalAlignment.Left,
                                                                    TVertikalAlignment.Center, 1.0f);
            // Each label and value cell is built from the device info section. The text of the
            // three value cells is overwritten below with values from the CSV.
            tableHeader.projectName = CCommonManagerFunctions.makeColumnElement(oProjektProperties.Find("Gerät"));
            tableHeader.projectNameValue = CCommonManagerFunctions.makeColumnElement(oProjektProperties.Find("GerätWert"));
            tableHeader.device = CCommonManagerFunctions.makeColumnElement(oProjektProperties.Find("Device"));
            tableHeader.deviceValue = CCommonManagerFunctions.makeColumnElement(oProjektProperties.Find("DeviceWert"));
            tableHeader.automationStation = CCommonManagerFunctions.makeColumnElement(oProjektProperties.Find("Automationsstation"));
            tableHeader.automationStationValue = CCommonManagerFunctions.makeColumnElement(oProjektProperties.Find("AutomationsstationWert"));


            // Visible columns, whose Sichtbar item equals TRUE ignoring case, are added to the
            // header in specification order.
            for (int i = 0; i < oTableColunmsProperties.Count; i++)
            {
                SaProperty aCol = oTableColunmsProperties[i];
                if (aCol.GetItemString("Sichtbar").ToUpper() == "TRUE")
                {
                    tableHeader.addColumn(CCommonManagerFunctions.makeColumnElement(aCol));
                }
            }


            //line one must be projektname
            String[] projectName = csvLines[0].Split(':');
            if (projectName.Length != 2)
            {
                throw new Exception("Der Projektname konnte nicht aus der CSV-Datei ermittelt werden!");
            }
            tableHeader.projectNameValue.text = projectName[1];

            //line two is modulnumber
            String[] modulnumber = csvLines[1].Split(':');
            if (modulnumber.Length != 2)
            {
                throw new Exception("Die Modulnummer konnte nicht aus der CSV-Datei ermittelt werden!");
            }
            tableHeader.automationStationValue.text = modulnumber[1];

            //line three is device name
            String[] device = csvLines[2].Split(':');
            if (device.Length != 2)
            {
                throw new Exception("Das Device konnte nicht aus der CSV-Datei ermittelt werden!");
            }
            tableHeader.deviceValue.text = device[1];

            oD.tableHeader = tableHeader;

            for (int i = 7; i < csvLines.Count; i++)
            {
                string csvLine = csvLines[i];
                string[] values = csvLine.Split('\t');
                if (values.Length != 3)
                {
                    throw new Exception("Die CSC-Datei Tabellenzeile " + i.ToString() + " enthält eine ungültige Anzahl von Elementen!");
                }
                // A non-empty first field starts a new row with one cell per field, each in the
                // global font with centred alignment, and the row is not followed by a page break.
                if (values[0] != "")
                {
                    CPDFBaseTableRow aTableRow = new CPDFBaseTableRow("X", aGlobalFont, TVertikalAlignment.Center, THorizontalAlignment.Center);
                    aTableRow.grayFill = 1.0f;
                    aTableRow.pageBreakAfterRow = false;
                    List<CPDFBaseTextElement> rowCells = new List<CPDFBaseTextElement>();
                    for (int j = 0; j < values.Length; j++)
                    {
                        rowCells.Add(new CPDFBaseTextElement(values[j], aGlobalFont, TVertikalAlignment.Center, THorizontalAlignment.Center));
                    }
                    aTableRow.addCells(rowCells);
                    oD.listTableRows.Add(aTableRow);
                }
                else
                {
                    //fortsetzung in ZIeltext
                    List<CPDFBaseTextElement> oDummyZielCells = oD.listTableRows[oD.listTableRows.Count - 1].cellList;
                    // A line with an empty first field continues the previous row: its third field
                    // is appended on a new line to that row's last cell. So 'A\tB\tx' followed by
                    // '\t\ty' leaves the last cell as 'x\ny'. A continuation therefore needs a
                    // normal row before it.
                    CPDFBaseTextElement aZiel = oDummyZielCells[oDummyZielCells.Count - 1];
                    aZiel.text += "\n" + values[2];
                }
            }

            CPDFBaseDocumentFooter oFooter = new CPDFBaseDocumentFooter("", aGlobalFont);
            oFooter.title = CCommonManagerFunctions.makeTextElement(oFooterProperties.Find("Fusszeilentitel"));
            // The footer shows strFilename plus .pdf rather than the name returned by
            // makeValidPath. The page text gets the unpadded day.month.year date and six spaces in
            // front.
            oFooter.title.text = strFilename + ".pdf";
            oFooter.page = CCommonManagerFunctions.makeTextElement(oFooterProperties.Find("Seite"));
            oFooter.page.text = DateTime.Now.Day + "." + DateTime.Now.Month + "." + DateTime.Now.Year + "      " + oFooter.page.text;
            oD.documentFooter = oFooter;

            // Renders to the validated name; m_strPath is set to the same value afterwards.
            oD.renderDocument(strValidName);
            m_strPath = strValidName;
        }
    }
}
