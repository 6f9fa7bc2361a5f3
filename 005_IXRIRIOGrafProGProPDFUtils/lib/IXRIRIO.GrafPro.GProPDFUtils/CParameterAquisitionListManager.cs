/*
 * Builds the parameter acquisition list as a PDF, grouped by automation station.
 * startRenderDocument settles the output path (the constructor's path, or one built from the
 * settings and stored in m_strPath), then has makeAquisitionList assemble header, footer and
 * tables. For each station, makeAquisitionList replaces the inherited m_ParameterList with the
 * parameters used there before building the three tables, so each table is built right after its
 * station's filter. If no table gets a row, no file is written: a message is shown and m_bCancel
 * is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.Datentypen;
using IXRIRIO.GrafPro.GProPDFBaseObjects;
using IXRIRIO.GrafPro.GProPDFList;
using IXRIRIO.GrafPro.HwUtils;

namespace IXRIRIO.GrafPro.GProPDFUtils
{
    /// <summary>
    /// The parameter acquisition list: for every automation station (by number) the parameters
    /// used there, analog, binary and multi-state, with their values in the plant and the columns
    /// the settings (XML\HWParameterUebernahmeDruck.xml) give, e.g. an empty one for the value
    /// read at the station. Built like the parameter list (CListManager) from its own settings;
    /// parameters used at no station are not listed.
    /// </summary>
    public class CParameterAquisitionListManager : CListManager
    {
        public CParameterAquisitionListManager(Control a_ParentControl)
            : base(a_ParentControl)
        {
            listType = TListType.parameterList;
        }

        public CParameterAquisitionListManager(Control a_ParentControl, string a_strPath)
            : base(a_ParentControl, a_strPath)
        {
            listType = TListType.parameterList;
        }

        /// <summary>
        /// The list's file: output folder of the settings, plant name, "_" and the translated prefix.
        /// </summary>
        protected virtual string getAquisitionListPath()
        {
            SaPropertyList xmlSetup = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.parameterAquisitionList, "Setup");
            string strPath = CCommonManagerFunctions.getOutputPath(TXMLPropertyDocument.parameterAquisitionList) + @"\";
            string strFileName = Globals.AnlageName + "_" + LangUtils.Translate(xmlSetup.Find("Präfix").GetItemString("Wert"));
            // The result is kept in m_strPath, so startRenderDocument only calls this when no path
            // was passed in; ".pdf" is appended after makeValidPath.
            m_strPath = CCommonManagerFunctions.makeValidPath(strPath, strFileName, 0) + ".pdf";
            return m_strPath;
        }

        /// <summary>
        /// The document: per station its three tables (tables without a row are left out); null
        /// without a current plant.
        /// </summary>
        protected virtual CPDFListDocument makeAquisitionList(string a_strFilePath)
        {
            IXRIRIO.GrafPro.DataBase.Anlage oAnlage = Daten.CurrentProjekt;
            if (oAnlage == null) return null;

            SaPropertyList xmlHeader = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.parameterAquisitionList, "Kopfzeile");
            SaPropertyList xmlFooter = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.parameterAquisitionList, "Fusszeile");
            SaPropertyList xmlListenWerte = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.parameterAquisitionList, "Listenwerte");
            // These two arrays are read in parallel by index and must keep the same length and
            // order; e.g. i = 1 reads "SpaltenBinärParameterliste" and "WerteBinärParameterliste"
            // for TTableType.binaryTable.
            string[] astrTabellen = { "AnalogParameterliste", "BinärParameterliste", "MultistateParameterliste" };
            TTableType[] aTypen = { TTableType.analogTable, TTableType.binaryTable, TTableType.multistateTable };

            CPDFBaseDocumentHeader header = new CPDFBaseDocumentHeader(DriveUtil.IMGPfad() + @"\" + xmlHeader.Find("Logo").GetItemString("Pfad"));
            CPDFBaseDocumentFooter footer = new CPDFBaseDocumentFooter("", new CPDFBaseFont(TFontFamilie.Arial, TFontStyle.Normal, 8), THorizontalAlignment.Right, TVertikalAlignment.Bottom);
            footer.title = CCommonManagerFunctions.makeTextElement(xmlFooter.Find("Fusszeilentitel"));
            // The footer title from the settings is replaced by the file's name without its
            // folder.
            footer.title.text = Path.GetFileName(a_strFilePath);
            footer.page = CCommonManagerFunctions.makeTextElement(xmlFooter.Find("Seite"));
            // The date is written without zero padding, e.g. day 5 of month 3 gives "5.3." and the
            // year, then the page text from the settings.
            footer.page.text = DateTime.Now.Day + "." + DateTime.Now.Month + "." + DateTime.Now.Year + "      " + footer.page.text;

            // all parameters in the order of the lists (kind, name), then per station
            List<CSaGPItemParameter> listAlle = m_FilterForm.getParameterList(false);
            SaPluginInterface.IDpInfo dpInfo = oAnlage.FbCfg.CreateDpInfo();
            // Station 0 is skipped and duplicates are dropped; after sorting, stations 3, 0, 1, 3
            // in AsListe give 1, 3.
            List<uint> listStationen = new List<uint>();
            foreach (AsInfo info in HwInfo.AsListe)
                if (info.m_Station != 0 && !listStationen.Contains(info.m_Station))
                    listStationen.Add(info.m_Station);
            listStationen.Sort();

            CPDFListDocument document = new CPDFListDocument(new GProPDFListITextRenderer.CPDFListITextRenderer(), header, footer);
            foreach (uint uiStation in listStationen)
            {
                // A parameter belongs to the station only if UsedAtStation returns a table holding
                // that station number; a null table counts as not used.
                m_ParameterList = listAlle.FindAll(p =>
                {
                    Hashtable tabStationen = dpInfo.UsedAtStation(p.ID);
                    return tabStationen != null && tabStationen.ContainsKey(uiStation);
                });
                // A station with no parameters gets no tables at all.
                if (m_ParameterList.Count == 0) continue;

                for (int i = 0; i < aTypen.Length; i++)
                {
                    CPDFListTable table = getParameterList(aTypen[i], xmlListenWerte,
                        CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.parameterAquisitionList, "Spalten" + astrTabellen[i]),
                        CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.parameterAquisitionList, "Werte" + astrTabellen[i]), false);
                    // Tables without rows are left out, so a station may show one or two of its
                    // three tables.
                    if (table.tableRows.Count == 0) continue;
                    // E.g. station 3 gives the translated "Automationsstation", then " 3: " and
                    // the table's own title.
                    table.title.text = LangUtils.Translate("$Automationsstation") + " " + uiStation + ": " + table.title.text;
                    document.listTables.Add(table);
                }
            }
            return document;
        }

        internal override void startRenderDocument()
        {
            // The path from the constructor is kept; otherwise it is built from the settings once.
            if (m_strPath == null)
                getAquisitionListPath();

            CPDFListDocument document = makeAquisitionList(m_strPath);
            // Without a current plant nothing is rendered and no message is shown.
            if (document == null) return;
            if (document.listTables.Count == 0)
            {
                // With no tables, no file is written: the user is told and m_bCancel marks the run
                // as stopped.
                MessageBox.Show(this.parentControl, LangUtils.Translate("$PDFListeNoEntries"), LangUtils.Translate("GrafPro.FullTitle"));
                m_bCancel = true;
                return;
            }
            document.renderDocument(m_strPath);
        }
    }
}
