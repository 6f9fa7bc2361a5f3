/*
 * Renders every BACnet object of the current project as a PDF table. It reads header, title,
 * column and footer sections from the list's XML specification and sorts the objects by device
 * number or by station, depending on sorting. It then emits one row per object, with one cell per
 * visible column. When there is no current project or it has no BACnet objects, nothing is
 * produced and m_strPath stays unchanged.
 */
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.EventLog;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.GProPDFBACnetObjectList;
using IXRIRIO.GrafPro.GProPDFBaseObjects;
using IXRIRIO.GrafPro.WmBibliothek;
using SaInterface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace IXRIRIO.GrafPro.GProPDFUtils
{
    public class CBACnetObjectListManager : CPDFBaseManager
    {
        #region Attributes -------------------------------------------------

        /// <summary>
        /// Device order is the default; any other value of sorting makes startRenderDocument sort
        /// by station.
        /// </summary>
        protected TBACnetObjectListSortedBy m_Sorting = TBACnetObjectListSortedBy.device;

        #endregion Attributes

        #region Properties -------------------------------------------------

        public virtual TBACnetObjectListSortedBy sorting
        {
            get { return m_Sorting; }
            set { m_Sorting = value; }
        }

        #endregion Properties

        #region C'tor ------------------------------------------------------

        public CBACnetObjectListManager(Control a_ParentControl)
            : base(a_ParentControl)
        {

        }

        #endregion C'tor

        #region Methods ----------------------------------------------------

        /// <summary>
        /// Ermittelt den Listen-Dateinamen mit Pfad als String.
        /// </summary>
        ///<returns>Pfad der Liste als String</returns>
        protected virtual String getListPath()
        {
            // The prefix comes from the object list's "Setup" section, but the output folder comes
            // from the general list document.
            SaPropertyList l_ListSetup = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.BACnetObjectList, "Setup");
            String l_strPath = CCommonManagerFunctions.getOutputPath(TXMLPropertyDocument.List);
            l_strPath = l_strPath + "\\";
            // No separator is inserted, so plant "A" and translated prefix "_B" give "A_B" before
            // makeValidPath and ".pdf".
            String l_strName = Globals.AnlageName +
                LangUtils.Translate(l_ListSetup.Find("Präfix").GetItemString("Wert"));
            l_strPath = CCommonManagerFunctions.makeValidPath(l_strPath, l_strName, 0) + ".pdf";
            // Sets m_strPath as a side effect, before the document is even rendered.
            this.m_strPath = l_strPath;
            return l_strPath;
        }

        /// <summary>
        /// Ascending by IdDevice; explicit comparisons are used because subtracting unsigned values
        /// would wrap, so 5 against 7 returns -1.
        /// </summary>
        protected virtual int sortByDevicNumber(IItemBACnetObject a_X, IItemBACnetObject a_Y)
        {
            UInt32 x, y;
            x = a_X.IdDevice;
            y = a_Y.IdDevice;
            if (x > y)
                return 1;
            else if (x < y)
                return -1;
            else
                return 0;
        }

        /// <summary>
        /// Same scheme on LastUsingInStation; List.Sort is not stable, so objects with equal keys
        /// keep no fixed order.
        /// </summary>
        protected virtual int sortByStation(IItemBACnetObject a_X, IItemBACnetObject a_Y)
        {
            UInt32 x, y;
            x = a_X.LastUsingInStation;
            y = a_Y.LastUsingInStation;
            if (x > y)
                return 1;
            else if (x < y)
                return -1;
            else
                return 0;
        }

        /// <summary>
        /// Zeichnet das GProPDFBACnetObjectListDocument.
        /// </summary>
        internal override void startRenderDocument()
        {
            Anlage l_Projekt = Daten.CurrentProjekt;
            if (l_Projekt == null || l_Projekt.BACnet.Count == 0)
            {
                return;
            }

            SaProjektInfo l_ProjektInfo = (SaProjektInfo)Globals.ProjektInfo;
            SaPropertyList l_xmlSetup = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.BACnetObjectList, "Setup");
            SaPropertyList l_xmlListHeader = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.BACnetObjectList, "Kopfzeile");
            SaPropertyList l_xmlListTitle = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.BACnetObjectList, "Titel");
            SaPropertyList l_xmlListRows = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.BACnetObjectList, "Tabellenzeilen");            
            SaPropertyList l_xmlListColumns = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.BACnetObjectList, "Tabellenspalten");
            SaPropertyList l_xmlListFooter = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.BACnetObjectList, "Tabellenfuss");

            CPDFBaseFont l_Font = new CPDFBaseFont(TFontFamilie.Arial, TFontStyle.Normal, 8);
            CPDFBACnetObjectListDocument l_Liste =
                new CPDFBACnetObjectListDocument("X", l_Font, 8, THorizontalAlignment.Left, TVertikalAlignment.Top, 1, new IXRIRIO.GrafPro.GProPDFBACnetObjListITextRenderer.CPDFBACnetObjListITextRenderer());

            //Angaben zur Liste machen
            String l_strFileName = getListPath();

            //Angaben zur Projektinformation
            String l_strLogoPath = "";

            // Unlike the plan manager, there is no catch here, so a missing "Logo" item ends
            // startRenderDocument with an exception before any file is written.
            l_strLogoPath = l_xmlListHeader.Find("Logo").GetItemString("Pfad");
            l_strLogoPath = DriveUtil.IMGPfad() + "\\" + l_strLogoPath;
            CPDFBaseDocumentHeader l_ListHeader = new CPDFBaseDocumentHeader(l_strLogoPath);
            l_Liste.documentHeader = l_ListHeader;
            l_Liste.company =  CCommonManagerFunctions.makeTextElement(l_xmlListTitle.Find("Firma"));
            l_Liste.documentTitle = CCommonManagerFunctions.makeTextElement(l_xmlListTitle.Find("Überschrift"));

            //Tabellenbereich-Angaben
            CPDFBACnetObjectListTableHeader l_ListeTableHeader = 
                new CPDFBACnetObjectListTableHeader("X", l_Font, THorizontalAlignment.Center, TVertikalAlignment.Center, 1);
            // Only columns whose "Sichtbar" value equals "true" in any letter case become header
            // columns, in XML order; the rows apply the same test so their cells line up with the
            // header.
            for (int i = 0; i < l_xmlListColumns.Count; i++)
            {
                SaProperty t = (SaProperty)l_xmlListColumns[i];
                if (t.GetItemString("Sichtbar").ToUpper() == "TRUE")
                {
                    l_ListeTableHeader.addColumn(CCommonManagerFunctions.makeColumnElement(t));
                }
            }
            l_Liste.tableHeader = l_ListeTableHeader;
            // The sort calls require the returned IList to be a List, which they sort in place.
            IList<IItemBACnetObject> l_BACnetObjects = l_Projekt.BACnet.GetListAllBACnetObjects();
            if (this.m_Sorting == TBACnetObjectListSortedBy.device)
                (l_BACnetObjects as List<IItemBACnetObject>).Sort(sortByDevicNumber);
            else
                (l_BACnetObjects as List<IItemBACnetObject>).Sort(sortByStation);
            //Für alle Variablen...
            foreach (IItemBACnetObject zeile in l_BACnetObjects)
            {
                //Tabellenzeilenobjekt zusammenbauen
                CPDFBaseTableRow l_TableRow = new CPDFBaseTableRow("X", l_Font, TVertikalAlignment.Center, THorizontalAlignment.Left);
                //Tabelle kann unterbrochen werden
                l_TableRow.grayFill = 1f;
                l_TableRow.pageBreakAfterRow = false;
                List<CPDFBaseTextElement> l_Cells = new List<CPDFBaseTextElement>();
                // Cells are built only from columns whose "Sichtbar" value is "true", matching the
                // header; unknown names produce none.
                for (int j = 0; j < l_xmlListColumns.Count; j++)
                {
                    if (((SaProperty)l_xmlListColumns[j]).GetItemString("Sichtbar").ToUpper() != "TRUE")
                        continue;
                    switch ((l_xmlListColumns[j]).Name)
                    {
                        case "Gerät":
                            {
                                // The station is padded to two digits, so device 12 in station 3
                                // gives "12 / [03]", while station 123 stays "123".
                                l_Cells.Add(new CPDFBaseTextElement(
                                    zeile.IdDevice.ToString() + " / [" + zeile.LastUsingInStation.ToString("D2") + "]",
                                    l_Font, TVertikalAlignment.Center, THorizontalAlignment.Left));
                                break;
                            }
                        case "Identifizierer":
                            {
                                l_Cells.Add(new CPDFBaseTextElement(
                                    zeile.CreateMBSText(),
                                    l_Font, TVertikalAlignment.Center, THorizontalAlignment.Left));
                                break;
                            }
                        case "Name":
                            {
                                l_Cells.Add(new CPDFBaseTextElement(zeile.ObjectName, l_Font, TVertikalAlignment.Center, THorizontalAlignment.Left));
                                break;
                            }
                        case "Beschreibung":
                            {
                                l_Cells.Add(new CPDFBaseTextElement(zeile.ObjectDescription, l_Font, TVertikalAlignment.Center, THorizontalAlignment.Left));
                                break;
                            }
                        // A visible column with an unknown name adds no cell, so the row has fewer
                        // cells than the header has columns.
                        default:
                            {
                                break;
                            }
                    }
                }
                l_TableRow.addCells(l_Cells);
                l_Liste.listTableRows.Add(l_TableRow);
            }

            CPDFBaseDocumentFooter l_ListFooter = new CPDFBaseDocumentFooter("", l_Font, THorizontalAlignment.Left, TVertikalAlignment.Top);
            l_ListFooter.title = CCommonManagerFunctions.makeTextElement(l_xmlListFooter.Find("Fusszeilentitel"));
            // The title text from the XML is replaced by the bare file name of the PDF.
            l_ListFooter.title.text = Path.GetFileName(l_strFileName);
            l_ListFooter.page = CCommonManagerFunctions.makeTextElement(l_xmlListFooter.Find("Seite"));
            // Unpadded day, month and year, six spaces, then the page text taken from the XML
            // "Seite" item.
            l_ListFooter.page.text = DateTime.Now.Day + "." + DateTime.Now.Month + "."
                + DateTime.Now.Year + "      " + l_ListFooter.page.text;
            l_Liste.documentFooter = l_ListFooter;

            l_Liste.renderDocument(l_strFileName);
            // The path from getListPath is stored again once rendering has finished.
            this.m_strPath = l_strFileName;
        }
        #endregion Methods
    }
}
