/*
 * Builds PDF lists of the current project's parameters and signals. A filter form supplies the
 * items, XML specifications supply the output path, column layouts and texts, and each object kind
 * becomes its own table before a document with header, footer and tables is rendered.
 * startRenderDocument and the printList overloads are the entry points. printList fills
 * m_ParameterList and m_SignalList from the filter form, and only afterwards does makeList call
 * getParameterList and getSignalList, which read those two fields, so the lists must be loaded
 * before any table is built. getListPath returns the target file path and also stores it in
 * m_strPath, which startRenderDocument reuses on later runs.
 */
using System;
using System.Collections.Generic;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.GProPDFList;
using IXRIRIO.GrafPro.GProPDFList.Interfaces;
using IXRIRIO.GrafPro.GProPDFBaseObjects;
using IXRIRIO.GrafPro.Datentypen;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.Bibliothek;
using System.Windows.Forms;
using System.IO;

//Hinweis: Dieses Projekt benötigt die Referenz auf das Projekt "GProPDFListITextRenderer" (Muss in der Solution Explorer hinzugefügt werden)

namespace IXRIRIO.GrafPro.GProPDFUtils
{
    #region Listmanager

    /// <summary>
    /// Manager on top of CPDFBaseManager that produces the list PDF. Its state is the filter form
    /// created in each constructor, the two item lists reloaded on every print run, and the list
    /// type and filter flag that startRenderDocument passes on to printList.
    /// </summary>
    public class CListManager:CPDFBaseManager
    {

        #region Felder

        /// <summary>
        /// Filterform für die Parameter und Signallisten
        /// </summary>
        protected CListManagerFilterForm m_FilterForm = null;

        /// <summary>
        /// Liste von Parametern
        /// </summary>
        protected List<CSaGPItemParameter> m_ParameterList = null;

        /// <summary>
        /// Liste von Signalen
        /// </summary>
        protected List<CSaGPItemDatenpunkt> m_SignalList = null;

        /// <summary>
        /// Gibt an, welche Art von Liste zurück gegeben werden soll
        /// </summary>
        private TListType m_ListType = TListType.parameterList;

        /// <summary>
        /// Gibt an, ob der Filter für die Liste angezeigt werden soll
        /// </summary>
        private bool m_bShowFilter = false;

        #endregion


        #region Konstruktor

        /// <summary>
        /// Creates the manager with only a parent control. If m_strPath is still null when
        /// startRenderDocument runs, the path is derived there by getListPath from the current
        /// listType.
        /// </summary>
        public CListManager(System.Windows.Forms.Control a_ParentControl)
            : base(a_ParentControl)
        {            
            // The filter form is created once per manager and reused on every print run.
            // Selections made in the dialog therefore stay on this instance until printList resets
            // the form on a run without the dialog.
            this.m_FilterForm = new CListManagerFilterForm();
            
        }

        /// <summary>
        /// Hands a preset output path to the base class together with the parent control.
        /// startRenderDocument computes a path itself only while m_strPath is null.
        /// </summary>
        public CListManager(System.Windows.Forms.Control a_ParentControl, string a_strPath)
            : base(a_ParentControl, a_strPath)
        {
            // printList reads m_FilterForm on every run without a null check, so both constructors
            // must create the form.
            this.m_FilterForm = new CListManagerFilterForm();                        
        }

        #endregion

        #region Eigenschaften

        /// <summary>
        /// Read only by startRenderDocument. When true, printList shows the filter dialog before
        /// building the list and lets the form extend the file path with selection info. When
        /// false, the form is reset to its defaults instead.
        /// </summary>
        public virtual bool showFilter
        {
            get
            {
                return m_bShowFilter;
            }
            set
            {
                // Changing the flag has no effect on a run that is already building its list; it
                // is passed to printList at the next startRenderDocument.
                this.m_bShowFilter = value;
            }
        }

                                       
        /// <summary>
        /// Selects the tables that startRenderDocument builds: three parameter tables, three signal
        /// tables, all six, or, for none, no document at all, because makeList then returns null.
        /// </summary>
        public virtual TListType listType
        {
            get
            {
                return m_ListType;        
            }
            set
            {
                // A new type takes effect at the next startRenderDocument. A path already stored
                // in m_strPath is not recomputed there, so changing the type alone leaves the
                // earlier file name in use.
                m_ListType = value;
            }
        }

        #endregion

        #region Funktionen

        /// <summary>
        /// Holt sich aus den XML-Dateien den Ausgabepfad und das Listenpräfix und setzt daraus den kompletten Pfad zur Liste
        /// </summary>
        /// <returns>Den Pfad zur Liste</returns>
        protected virtual string getListPath(TListType a_ListType)
        {
            //Ausgabepfad holen
            string strPath = CCommonManagerFunctions.getOutputPath(TXMLPropertyDocument.List);

            //Xml holen
            SaPropertyList xmlSetup = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.List, "Setup");

            //Verzeichnistrenner anhängen
            strPath += @"\";

            //Dateinamen holen
            string strFileName = Globals.AnlageName + "_";
            // The file name is the project name, an underscore and a translated prefix from the
            // Setup section. For example, a project name A and a parameter prefix P give "A_P",
            // which then goes through makeValidPath together with the output directory before
            // ".pdf" is appended.
            switch (a_ListType)
            {
                case TListType.parameterList:
                    // Each case reads the Wert of its own prefix entry in Setup. A missing entry
                    // makes Find return nothing usable, and the call on it fails before a name is
                    // built.
                    strFileName += LangUtils.Translate(xmlSetup.Find("PräfixParameterliste").GetItemString("Wert"));
                    break;
                case TListType.signalList:
                    strFileName += LangUtils.Translate(xmlSetup.Find("PräfixSignalliste").GetItemString("Wert"));
                    break;
                // The combined list uses its own prefix entry, separate from the two single-list
                // prefixes, so the three list types get different file names.
                case TListType.paramterAndSignalList:
                    strFileName += LangUtils.Translate(xmlSetup.Find("PräfixDatenpunktliste").GetItemString("Wert"));
                    break;
                case TListType.none:
                    // For none the method returns null before m_strPath is touched. Any path
                    // stored earlier stays, and the printList overloads then pass null on as the
                    // path.
                    return null;
                default:
                    // Any other enum value stops with an exception instead of producing a name
                    // without a prefix.
                    throw new Exception("Es konnte kein Dateiname für den Listentyp " + a_ListType.ToString() + " generiert werden.");

            }

            //Gültigen Dateinamen generieren
            strPath = CCommonManagerFunctions.makeValidPath(strPath, strFileName, 0);

            //Dateiendung hinzufügen
            strPath += ".pdf";

            //Pfad festlegen
            this.m_strPath = strPath;

            //Pfad zurückgeben
            return strPath;
        }

        /// <summary>
        /// Konvertiert einen Text (Aus der XML-Spezifikation) eines Quellwertes einer Tabellen Spalte in
        /// die entsprechende Enumeration
        /// </summary>
        /// <param name="a_strColumnPropertyValueText">Der Wert aus der XML-Spezifikation</param>
        /// <returns>Die Enumeration, welcher der Wert/Text zugeordnet ist</returns>
        protected virtual TColumnValueSource convertValueSource(string a_strColumnPropertyValueText)
        {
            // Upper-casing makes the lookup independent of the letter case used in the XML, so
            // "Einheit", "EINHEIT" and "einheit" all map to unit. A null argument throws here,
            // before the switch is reached.
            a_strColumnPropertyValueText = a_strColumnPropertyValueText.ToUpper();
                      
            switch (a_strColumnPropertyValueText)
            {

                // An empty Wert is accepted and means the column has no data source. Every table
                // kind then prints a single space in that column.
                case "": return TColumnValueSource.none;
                case "NAME": return TColumnValueSource.name;
                case "ID": return TColumnValueSource.iD;
                case "KOMMENTAR": return TColumnValueSource.comment;
                case "WERT": return TColumnValueSource.wert;
                case "EINHEIT": return TColumnValueSource.unit;
                case "BEREICHSGRENZEUNTEN": return TColumnValueSource.minValueLimit;
                case "BEREICHSGRENZEOBEN": return TColumnValueSource.maxValueLimit;
                case "EXPORT": return TColumnValueSource.export;
                case "ARCHIVIERUNG": return TColumnValueSource.archivieren;
                case "ZEITARCHIVIERUNG": return TColumnValueSource.zeitarchivierungszyklus;
                case "BACNET": return TColumnValueSource.bacnet;
                case "ERSATZTEXT0": return TColumnValueSource.ersatztext0;
                case "ERSATZTEXT1": return TColumnValueSource.ersatztext1;
                // ERSATZTEXTE maps to the multi-state text column, which lists all state texts;
                // ERSATZTEXT0 and ERSATZTEXT1 are the two single texts used by binary tables.
                case "ERSATZTEXTE": return TColumnValueSource.ersatztexte;
                case "GRENZWERTUNTEN": return TColumnValueSource.grenzwertunten;
                case "GRENZWERTOBEN": return TColumnValueSource.grenzwertOben;
                case "UEBERWACHUNG": return TColumnValueSource.ueberwachung;
                case "MELDEGRENZE": return TColumnValueSource.meldegrenze;
                case "ARCHIVIERUNGGLT": return TColumnValueSource.archivierungBeiAEnderung;
                // ARCTZGLT maps to aenderungsbetrag. In the analog tables this column shows
                // ArchDeadBand, or 1,00 when that is empty, whenever ArchGLT is "1".
                case "ARCTZGLT": return TColumnValueSource.aenderungsbetrag;
				case "ANZEIGEANFANG": return TColumnValueSource.anzeigeanfang;	
				case "ANZEIGEENDE": return TColumnValueSource.anzeigende;

                // Unknown texts throw. A single misspelt Wert in either a column definition or a
                // column-value definition therefore aborts the whole list, whichever of
                // convertColumn or getTableColumnsDefinitionDict reads it.
                default: throw new Exception("Es existiert kein Wert des Typs TColumnValueSource mit der Bezeichnung: " + a_strColumnPropertyValueText + "!");
            }
        }

        /// <summary>
        /// Konvertiert eine SetupProperty aus der XML Spezifikation in eine Column die in die Tabelle eingefügt
        /// werden kann
        /// </summary>
        /// <param name="a_ColumnProperty">Die zu konvertierende Spalte</param>
        /// <returns>Die konvertierte Spalte</returns>
        protected virtual CPDFListTableColumn convertColumn(SaProperty a_ColumnProperty)
        {
            // The column copies font, heading text and both alignments from a text element built
            // from the same XML property, then adds its data source and width. The width comes
            // from float.Parse with the current culture, so under a German culture "12,5" becomes
            // 12.5, while a missing or non-numeric Breite throws.
            CPDFListTableColumn retVal = new CPDFListTableColumn();

            //Die Basis-Eigenschaften der Spalte setzen
            CPDFBaseTextElement textElement = CCommonManagerFunctions.makeTextElement(a_ColumnProperty);
            retVal.font = textElement.font;
            retVal.text = textElement.text;
            retVal.horizontalAlignment = textElement.horizontalAlignment;
            retVal.vertikalAlignment = textElement.vertikalAlignment;

            //Den Wert der Spalte einlesen
            retVal.columnValueSource = this.convertValueSource(a_ColumnProperty.GetItemString("Wert"));

            //Die Breite festlegen
            retVal.columnWidth = float.Parse(a_ColumnProperty.GetItemString("Breite"));

            // The returned column always has its data source set. convertValueSource has either
            // mapped Wert or thrown, so getParameterList and getSignalList can switch on it
            // without a null check.
            return retVal;
        }

        /// <summary>
        /// Erzeugt aus der SaPropertyList mit den Tabelleninformationen für die Tabelle der Werte der Tabellenspalten eine
        /// Dictionary deren Key die zugehörige Enumeration aus TColumnValueSource ist und als Wert das 
        /// CPDFBaseTextElement für die Tabellendefinition gespeichert hat
        /// </summary>
        /// <param name="a_TableColumnsDefinition">SaPropertyList mit den Tabelleninformationen für die Tabelle der Werte der Tabellenspalten</param>
        /// <returns>Dictionary wie oben beschrieben</returns>
        protected virtual Dictionary<TColumnValueSource, CPDFBaseTextElement> getTableColumnsDefinitionDict(SaPropertyList a_TableColumnsDefinition)
        {
            // Builds a lookup from data source to the default cell style for that source.
            // getParameterList and getSignalList take only its font and alignments; the text of
            // these elements is never used for cells.
            Dictionary<TColumnValueSource, CPDFBaseTextElement> retVal = new Dictionary<TColumnValueSource, CPDFBaseTextElement>();

            // A null or empty definition list yields an empty dictionary. Every cell then keeps
            // the font and alignment of the table's cell element from the Listenwerte section.
            if (a_TableColumnsDefinition == null)
            {
                return retVal;
            }

            if (a_TableColumnsDefinition.Count == 0)
            {
                return retVal;
            }

            foreach (SaProperty item in a_TableColumnsDefinition)
            {
                // Each entry's Wert is converted with convertValueSource, so an unknown source
                // throws here as well.
                TColumnValueSource key = this.convertValueSource(item.GetItemString("Wert"));

                //Entsprechendes TextElement erzeugen
                CPDFBaseTextElement value = CCommonManagerFunctions.makeTextElement(item);

                //Hinzufügen
                retVal.Add(key, value);
            }

            return retVal;
        }

        /// <summary>
        /// Erstellt eine ParameterListe für die PDF-Ausgabe
        /// </summary>
        /// <param name="a_TableDefinition">Hashtable mit den Tabelleninformationen für die Tabellen- und Spaltenbeschreibunge</param>
        /// <param name="a_TableColumnDefinitions">Hashtable mit den Informationen über die Spalten der Tabelle</param>
        /// <param name="a_TableColumnValuesDefinitions">Hashtable mit den Informationen über die Tabellenspaltenwerte</param>
        /// <returns>Die nach den vorgegeben Rahmenbedingungen generierte Tabelle</returns>
        protected virtual CPDFListTable getParameterList(TTableType a_TypeOfOutputTable, SaPropertyList a_TableDefinition, SaPropertyList a_TableColumnDefinitions, SaPropertyList a_TableColumnValuesDefinitions, bool a_bFiltered)
        {
            //Tabellenspalten ermitteln
            List<CPDFListTableColumn> columnList = new List<CPDFListTableColumn>();

            // Only columns whose Sichtbar reads TRUE, in any letter case, become table columns.
            // The XML order is kept, and each visible column produces exactly one cell in every
            // row built below.
            foreach (SaProperty item in a_TableColumnDefinitions)
            {
                //Nur Spalten mit Wert "Sichtbar"->"True" hinzufügen
                if (item.GetItemString("Sichtbar").ToUpper() == "TRUE")
                {
                    // A visible column whose Wert or Breite cannot be converted throws here,
                    // before any row exists.
                    columnList.Add(this.convertColumn(item));
                }
            }

            //Tabellenparameter ermitteln
            CPDFBaseTextElement cell = new CPDFBaseTextElement();
            // title and cell are replaced in the switch below by text elements from the
            // Listenwerte section. cell holds the default text, font and alignments for rows and
            // their cells.
            CPDFBaseTextElement title = new CPDFBaseTextElement();

            //BACnet-Typen bestimmen
            List<BACnet_Object_Type> vlg_BACnet = new List<BACnet_Object_Type>();

            // Each parameter table accepts both a value type and its list type; the analog table,
            // for example, takes ANALOG_VALUE and ANALOG_LIST items. The title and cell entries
            // are looked up by name in the table definition for the chosen kind.
            switch (a_TypeOfOutputTable)
            {
                case TTableType.analogTable:
                    title = CCommonManagerFunctions.makeTextElement(a_TableDefinition.Find("AnalogParameterlisteBezeichnung"));
                    cell = CCommonManagerFunctions.makeTextElement(a_TableDefinition.Find("AnalogParameterliste"));
                    if (a_bFiltered)
                    {
                        // For a title text T the filtered title becomes "T [x]", where x is the
                        // translation of GrafPro.Gefiltert.
                        title.text = title.text + " [" + LangUtils.Translate("GrafPro.Gefiltert") + "]";
                    }
                    vlg_BACnet.Add(BACnet_Object_Type.ANALOG_VALUE);
                    vlg_BACnet.Add(BACnet_Object_Type.ANALOG_LIST);
                    break;
                case TTableType.binaryTable:
                    title = CCommonManagerFunctions.makeTextElement(a_TableDefinition.Find("BinaerParameterlisteBezeichnung"));
                    cell = CCommonManagerFunctions.makeTextElement(a_TableDefinition.Find("BinaerParameterliste"));
                    if (a_bFiltered)
                    {
                        title.text = title.text + " [" + LangUtils.Translate("GrafPro.Gefiltert") + "]";
                    }
                    vlg_BACnet.Add(BACnet_Object_Type.BINARY_VALUE);
                    vlg_BACnet.Add(BACnet_Object_Type.BINARY_LIST);
                    break;
                case TTableType.multistateTable:
                    title = CCommonManagerFunctions.makeTextElement(a_TableDefinition.Find("MultistateParameterlisteBezeichnung"));
                    cell = CCommonManagerFunctions.makeTextElement(a_TableDefinition.Find("MultistateParameterliste"));
                    if (a_bFiltered)
                    {
                        title.text = title.text + " [" + LangUtils.Translate("GrafPro.Gefiltert") + "]";
                    }
                    vlg_BACnet.Add(BACnet_Object_Type.MULTISTATE_VALUE);
                    vlg_BACnet.Add(BACnet_Object_Type.MULTISTATE_LIST);
                    break;
                default:
                    // Only the analog, binary and multi-state kinds exist as parameter tables. Any
                    // other table type stops list creation here, before rows are built.
                    throw new Exception("Eine Tabelle vom Typ \"" + a_TypeOfOutputTable.ToString() + "\" kann nicht erstellt werden!");

            }

            //Tabellenspaltendefinition ermitteln
            Dictionary<TColumnValueSource, CPDFBaseTextElement> columnDefDict = this.getTableColumnsDefinitionDict(a_TableColumnValuesDefinitions);


            //Jetzt müssen die Tablellenzeilen zusammengebastelt werden
            List<CPDFBaseTableRow> rowList = new List<CPDFBaseTableRow>();            
            // Rows follow the stored order of m_ParameterList, which printList must already have
            // loaded from the filter form. Items whose object type is not in vlg_BACnet are
            // skipped, so each item appears in at most one of the three parameter tables.
            foreach (CSaGPItemParameter item in this.m_ParameterList)
            {
                if (!vlg_BACnet.Contains(item.Object_Type)) continue;

                // Einbindung an geeigneten Objekttypen
                CPDFBaseTableRow row = new CPDFBaseTableRow(cell.text, cell.font, cell.vertikalAlignment, cell.horizontalAlignment);

                //Zeilen erzeugen
                List<CPDFBaseTextElement> cells = new List<CPDFBaseTextElement>();
                // The item's properties are wrapped in an SaProperty so that keys such as Export,
                // ArchGLT, item, states and txt0 can be read as strings by the cases below.
                SaProperty p = new SaProperty(item.Eigenschaften);
                foreach (CPDFListTableColumn cItem in columnList)
                {
                    // Each cell starts as a single space in the table's cell style. A case that
                    // leaves the text untouched therefore still prints a blank cell rather than an
                    // empty one.
                    CPDFBaseTextElement cellElement = new CPDFBaseTextElement(" ", cell.font, cell.vertikalAlignment, cell.horizontalAlignment);

                    //Einen eventuell vorhandenen Standard für diese Zelle holen
                    CPDFBaseTextElement cellDef = null;
                    // A column-value definition for the same data source overrides only the font
                    // and alignments. The text is always filled in by the switch below.
                    columnDefDict.TryGetValue(cItem.columnValueSource, out cellDef);
                    if (cellDef != null)
                    {
                        cellElement.font = cellDef.font;
                        cellElement.horizontalAlignment = cellDef.horizontalAlignment;
                        cellElement.vertikalAlignment = cellDef.vertikalAlignment;
                    }

                    //Abfrage nach dem Tabellentyp
                    switch (a_TypeOfOutputTable)
                    {
                        #region analoge Parameter
                        // Analog parameters support limit, unit, dead-band and list columns.
                        // Text-replacement columns and limit-value columns such as grenzwertunten
                        // fall to the default and throw.
                        case (TTableType.analogTable):
                            switch (cItem.columnValueSource)
                            {
                                case TColumnValueSource.none: cellElement.text = " "; break;
                                // In the parameter tables the archieren and
                                // zeitarchivierungszyklus columns print the fixed text ???.
                                case TColumnValueSource.archivieren: cellElement.text = "???"; break;
                                // The BACnet flag reads Ja for an item with a non-zero IdBACnet
                                // and Nein when IdBACnet is zero. All six tables use this same
                                // rule.
                                case TColumnValueSource.bacnet:
                                    cellElement.text = LangUtils.Translate("$PDF_Flag_Ja");
                                    if (item.IdBACnet == 0) cellElement.text = LangUtils.Translate("$PDF_Flag_Nein");
                                    break;
                                // maxValueLimit shows Max_Pres_Value and minValueLimit shows
                                // Min_Pres_Value, both as raw property strings without trimValue.
                                case TColumnValueSource.maxValueLimit: cellElement.text = p.GetItemString("Max_Pres_Value"); break;
                                case TColumnValueSource.minValueLimit: cellElement.text = p.GetItemString("Min_Pres_Value"); break;
                                // Flag columns compare against the exact string "1". Any other
                                // value, including an empty or missing entry, prints Nein.
                                case TColumnValueSource.archivierungBeiAEnderung:
                                    {
                                        cellElement.text = LangUtils.Translate("$PDF_Flag_Nein");                                        
                                        if (p.GetItemString("ArchGLT") == "1")
                                        {
                                                cellElement.text = LangUtils.Translate("$PDF_Flag_Ja");
                                        }
                                        break;
                                                        }
                                // With ArchGLT "1" the cell shows ArchDeadBand, or 1,00 when that
                                // entry is empty. Otherwise the cell is set to an empty string,
                                // not the initial space.
                                case TColumnValueSource.aenderungsbetrag:
                                    {
                                        if (p.GetItemString("ArchGLT") == "1")
                                        {
                                            cellElement.text = "1,00";
                                            string strBetrag = p.GetItemString("ArchDeadBand");
                                            if (strBetrag.Length > 0)
                                                cellElement.text = p.GetItemString("ArchDeadBand");
                                        }
                                        else
                                            cellElement.text = "";
                                    } break;
                                case TColumnValueSource.unit:
                                    {
                                        // The unit comes straight from item.Einheit, with no
                                        // translation or trimming.
                                        cellElement.text = item.Einheit;
                                    } break;
                                case TColumnValueSource.export:
                                    {                                      
                                        cellElement.text = LangUtils.Translate("$PDF_Flag_Nein");
                                        if (p.GetItemString("Export") == "1")
                                        {
                                            cellElement.text = LangUtils.Translate("$PDF_Flag_Ja");
                                        }
                                    } break;
                                case TColumnValueSource.iD:
                                    {

                                        // The ID is written in hex for a plain ANALOG_VALUE and,
                                        // with its element IDs, for an ANALOG_LIST array.
                                        if ((BACnet_Object_Type)Convert.ToInt16(item.Object_Type) == (BACnet_Object_Type.ANALOG_VALUE))
                                        {
                                            // A plain analog value shows its own ID converted by
                                            // GpConvert.ToHex.
                                            cellElement.text = GpConvert.ToHex(item.Id);
                                        }

                                        else if ((int)Convert.ToInt16(item.Object_Type) == (int)(BACnet_Object_Type.ANALOG_LIST))
                                        {
                                            // A list parameter collects one line per element and
                                            // ends with the list's own ID. The cell stays empty
                                            // when the element count cannot be read.
                                            cellElement.text = "";
                                            uint anzahl = 0;
                                            // The count comes from the item property. Elements are
                                            // read from WerteFeld with indices 1 to anzahl, so for
                                            // anzahl 2 the text is element 1's ID in hex, a line
                                            // break, element 2's ID in hex, a line break, then the
                                            // list's ID in hex.
                                            if (UInt32.TryParse(p.GetItemString("item"), out anzahl))
                                            {
                                                // An ANALOG_LIST item must be a
                                                // CSaGPItemListenParameter at this point; an item of
                                                // another class makes the cast throw
                                                // InvalidCastException.
                                                CSaGPItemListenParameter array = (CSaGPItemListenParameter)item;
                                                for (uint j = 1; j <= anzahl; j++)
                                                {
                                                    TabParaFieldItem feldItem = (TabParaFieldItem)array.WerteFeld[j];
                                                    cellElement.text = cellElement.text + GpConvert.ToHex(feldItem.ItemId) + "\r\n";
                                                }
                                                cellElement.text = cellElement.text + GpConvert.ToHex(item.Id);
                                            }
                                        }
                                    } break;
                                case TColumnValueSource.comment:
                                    {

                                        if ((BACnet_Object_Type)Convert.ToInt16(item.Object_Type) == (BACnet_Object_Type.ANALOG_VALUE))
                                        {
                                            cellElement.text = item.Kommentar;
                                        }

                                        else if ((int)Convert.ToInt16(item.Object_Type) == (int)(BACnet_Object_Type.ANALOG_LIST))
                                        {
                                            cellElement.text = "";
                                            uint anzahl = 0;
                                            if (UInt32.TryParse(p.GetItemString("item"), out anzahl))
                                            {
                                                CSaGPItemListenParameter array = (CSaGPItemListenParameter)item;
                                                for (uint j = 1; j <= anzahl; j++)
                                                {
                                                    TabParaFieldItem feldItem = (TabParaFieldItem)array.WerteFeld[j];
                                                    string strKom = feldItem.Kommentar;
                                                    // Element comments longer than 38 characters are cut
                                                    // to their first 36 plus " ..". A 50-character
                                                    // comment therefore prints as 39 characters, while
                                                    // comments of up to 38 characters print in full.
                                                    if (strKom.Length > 38)
                                                        strKom = strKom.Substring(0, 36) + " ..";
                                                    cellElement.text = cellElement.text + strKom + "\r\n";
                                                }
                                                // The list's own comment follows the element lines,
                                                // matching the ID column, where the list's ID also
                                                // comes last.
                                                cellElement.text = cellElement.text + item.Kommentar;
                                            }
                                        }
                                    } break;
                                case TColumnValueSource.name:
                                        cellElement.text = item.Name;
                                    break;
                                case TColumnValueSource.wert:
                                    {
                                        if ((BACnet_Object_Type)Convert.ToInt16(item.Object_Type) == (BACnet_Object_Type.ANALOG_VALUE))
                                        {
                                            // Plain analog values are shortened by trimValue to at
                                            // most two digits after the last separator, so
                                            // "21,4567" prints as "21,45".
                                            string strValue = trimValue(item.Wert);
                                            cellElement.text = strValue;
                                        }

                                        else if ((int)Convert.ToInt16(item.Object_Type) == (int)(BACnet_Object_Type.ANALOG_LIST))
                                        {
                                            cellElement.text = "";
                                            uint anzahl = 0;
                                            if (UInt32.TryParse(p.GetItemString("item"), out anzahl))
                                            {
                                                CSaGPItemListenParameter array = (CSaGPItemListenParameter)item;
                                                for (uint j = 1; j <= anzahl; j++)
                                                {
                                                    TabParaFieldItem feldItem = (TabParaFieldItem)array.WerteFeld[j];
                                                    string strValue = trimValue(feldItem.Wert);
                                                    // Each element value, trimmed by trimValue, is
                                                    // prefixed with its 1-based index, giving lines such
                                                    // as "[1] 20,5" and "[2] 18". A further line break
                                                    // follows the last element.
                                                    cellElement.text = cellElement.text + "[" + j.ToString() + "] " + strValue + "\r\n";
                                                }

                                                cellElement.text = cellElement.text + "\r\n";
                                            }
                                        } 
                                    } break;
                                case TColumnValueSource.zeitarchivierungszyklus: cellElement.text = "???"; break;
                                default:
                                    // A visible column whose source has no case for analog
                                    // parameters, such as grenzwertunten or ersatztext0, aborts
                                    // the whole list with this exception.
                                    throw new Exception("In der analogen Parameterliste ist kein Wert vom Typ \"" + cItem.columnValueSource.ToString() + "\" vorgesehen!");
                            }
                            break;
                        #endregion

                        #region binäre Parameter
                        // Binary parameters add the ersatztext0 and ersatztext1 columns. unit, the
                        // limit columns and aenderungsbetrag have no case here and throw in the
                        // default.
                        case (TTableType.binaryTable):
                            switch (cItem.columnValueSource)
                            {
                                case TColumnValueSource.none: 
                                    cellElement.text = " "; 
                                    break;
                                case TColumnValueSource.archivieren: 
                                    cellElement.text = "???"; 
                                    break;
                                case TColumnValueSource.bacnet:
                                    cellElement.text = LangUtils.Translate("$PDF_Flag_Ja");
                                    if (item.IdBACnet == 0) cellElement.text = LangUtils.Translate("$PDF_Flag_Nein");
                                    break;
                                case TColumnValueSource.export:
                                    {
                                        cellElement.text = LangUtils.Translate("$PDF_Flag_Nein");
                                        if (p.GetItemString("Export") == "1")
                                        {
                                            cellElement.text = LangUtils.Translate("$PDF_Flag_Ja");
                                        }
                                    }
                                    break;
                                case TColumnValueSource.archivierungBeiAEnderung:
                                    {
                                        cellElement.text = LangUtils.Translate("$PDF_Flag_Nein");
                                        if (p.GetItemString("ArchGLT") == "1")
                                            cellElement.text = LangUtils.Translate("$PDF_Flag_Ja");
                                        
                                    } break;
                                case TColumnValueSource.iD:
                                    {

                                        if ((BACnet_Object_Type)Convert.ToInt16(item.Object_Type) == (BACnet_Object_Type.BINARY_VALUE))
                                        {
                                            // Plain binary values show their own ID in hex. List
                                            // items follow the same element-then-list order as the
                                            // analog table.
                                            cellElement.text = GpConvert.ToHex(item.Id);
                                        }
                                        else if ((int)Convert.ToInt16(item.Object_Type) == (int)(BACnet_Object_Type.BINARY_LIST))
                                        {
                                            cellElement.text = "";
                                            uint anzahl = 0;
                                            if (UInt32.TryParse(p.GetItemString("item"), out anzahl))
                                            {
                                                CSaGPItemListenParameter array = (CSaGPItemListenParameter)item;
                                                for (uint j = 1; j <= anzahl; j++)
                                                {
                                                    TabParaFieldItem feldItem = (TabParaFieldItem)array.WerteFeld[j];
                                                    cellElement.text = cellElement.text + GpConvert.ToHex(feldItem.ItemId) + "\r\n";
                                                }
                                                cellElement.text = cellElement.text + GpConvert.ToHex(item.Id);
                                            }
                                        }
                                    } break;
                                case TColumnValueSource.comment:
                                    cellElement.text = item.Kommentar;
                                    break;
                                case TColumnValueSource.name:
                                        cellElement.text = item.Name;
                                    break;
                                case TColumnValueSource.wert:
                                    {
                                        
                                        if ((BACnet_Object_Type)Convert.ToInt16(item.Object_Type) == (BACnet_Object_Type.BINARY_VALUE))
                                        {
                                            // Plain binary values print item.Wert unchanged;
                                            // trimValue is applied only in the analog parameter
                                            // table.
                                            cellElement.text = item.Wert;
                                        }
                                        else if ((int)Convert.ToInt16(item.Object_Type) == (int)(BACnet_Object_Type.BINARY_LIST))
                                        {
                                            cellElement.text = "";
                                            uint anzahl = 0;
                                            if (UInt32.TryParse(p.GetItemString("item"), out anzahl))
                                            {
                                                CSaGPItemListenParameter array = (CSaGPItemListenParameter)item;
                                                for (uint j = 1; j <= anzahl; j++)
                                                {
                                                    TabParaFieldItem feldItem = (TabParaFieldItem)array.WerteFeld[j];
                                                    // Element values are printed with ToString and no
                                                    // trimming, using the same "[j] " prefix and closing
                                                    // line break as the analog list.
                                                    cellElement.text = cellElement.text + "[" + j.ToString() + "] " + feldItem.Wert.ToString() + "\r\n";
                                                }

                                                cellElement.text = cellElement.text + "\r\n";
                                            }
                                        } 
                                    } break;
                                case TColumnValueSource.zeitarchivierungszyklus: cellElement.text = "???"; break;
                                case TColumnValueSource.ersatztext0:
                                    // The state-0 text is the txt0 property passed through
                                    // ManageEST.TranslateEST with index 0. ersatztext1 below does
                                    // the same with index 1 and txt1.
                                    cellElement.text = ManageEST.TranslateEST(0, p.GetItemString("txt0"), null);
                                    break;

                                case TColumnValueSource.ersatztext1:
                                    cellElement.text = ManageEST.TranslateEST(1, p.GetItemString("txt1"), null);
                                    break;
                                default:
                                    throw new Exception("In der binären Parameterliste ist kein Wert vom Typ \"" + cItem.columnValueSource.ToString() + "\" vorgesehen!");
                            }
                            break;
                        #endregion

                        #region multistate Parameter
                        // In multi-state parameters, comment and name come straight from the item,
                        // while iD and wert handle MULTISTATE_LIST items with the same element
                        // loop as the other kinds.
                        case (TTableType.multistateTable):
                            switch (cItem.columnValueSource)
                            {
                                case TColumnValueSource.none: cellElement.text = " "; break;
                                case TColumnValueSource.archivieren: cellElement.text = "???"; break;
                                case TColumnValueSource.bacnet:
                                    cellElement.text = LangUtils.Translate("$PDF_Flag_Ja");
                                    if (item.IdBACnet == 0) cellElement.text = LangUtils.Translate("$PDF_Flag_Nein");
                                    break;
                                case TColumnValueSource.export:
                                    {
                                        cellElement.text = LangUtils.Translate("$PDF_Flag_Nein");
                                        if (p.GetItemString("Export") == "1")
                                        {
                                            cellElement.text = LangUtils.Translate("$PDF_Flag_Ja");
                                        }
                                    }
                                    break;
                                case TColumnValueSource.archivierungBeiAEnderung:
                                    {
                                        cellElement.text = LangUtils.Translate("$PDF_Flag_Nein");
                                        if (p.GetItemString("ArchGLT") == "1")
                                            cellElement.text = LangUtils.Translate("$PDF_Flag_Ja");
                                        
                                    } break;
                                case TColumnValueSource.iD:
                                    {

                                        if ((BACnet_Object_Type)Convert.ToInt16(item.Object_Type) == (BACnet_Object_Type.MULTISTATE_VALUE))
                                        {
                                            cellElement.text = GpConvert.ToHex(item.Id);
                                        }
                                        else if ((int)Convert.ToInt16(item.Object_Type) == (int)(BACnet_Object_Type.MULTISTATE_LIST))
                                        {
                                            cellElement.text = "";
                                            uint anzahl = 0;
                                            if (UInt32.TryParse(p.GetItemString("item"), out anzahl))
                                            {
                                                CSaGPItemListenParameter array = (CSaGPItemListenParameter)item;
                                                for (uint j = 1; j <= anzahl; j++)
                                                {
                                                    TabParaFieldItem feldItem = (TabParaFieldItem)array.WerteFeld[j];
                                                    cellElement.text = cellElement.text + GpConvert.ToHex(feldItem.ItemId) + "\r\n";
                                                }
                                                cellElement.text = cellElement.text + GpConvert.ToHex(item.Id);
                                            }
                                        }
                                    } break;
                                case TColumnValueSource.comment:
                                    cellElement.text = item.Kommentar;
                                    break;
                                case TColumnValueSource.name:
                                        cellElement.text = item.Name;
                                    break;
                                case TColumnValueSource.wert:
                                    {
                                        if ((BACnet_Object_Type)Convert.ToInt16(item.Object_Type) == (BACnet_Object_Type.MULTISTATE_VALUE))
                                        {
                                            cellElement.text = item.Wert;
                                        }
                                        else if ((int)Convert.ToInt16(item.Object_Type) == (int)(BACnet_Object_Type.MULTISTATE_LIST))
                                        {
                                            cellElement.text = "";
                                            uint anzahl = 0;
                                            if (UInt32.TryParse(p.GetItemString("item"), out anzahl))
                                            {
                                                CSaGPItemListenParameter array = (CSaGPItemListenParameter)item;
                                                for (uint j = 1; j <= anzahl; j++)
                                                {
                                                    TabParaFieldItem feldItem = (TabParaFieldItem)array.WerteFeld[j];
                                                    cellElement.text = cellElement.text + "[" + j.ToString() + "] " + feldItem.Wert.ToString() + "\r\n";
                                                }

                                                cellElement.text = cellElement.text + "\r\n";
                                            }
                                        } 
                                    } break;
                                case TColumnValueSource.zeitarchivierungszyklus: cellElement.text = "???"; break;
                                // The cell starts as a space and is rebuilt only when states
                                // parses as an integer. For states 3 it holds three lines, "[0] ",
                                // "[1] " and "[2] ", each followed by the translated txt0, txt1 or
                                // txt2. For states 0 the loop never runs and the cell ends up
                                // empty.
                                case TColumnValueSource.ersatztexte:
                                    {
                                        cellElement.text = " ";

                                        int anzahl = 0;
                                        if (int.TryParse(p.GetItemString("states"), out anzahl))
                                        {
                                            cellElement.text = "";
                                            for (int j = 0; j < anzahl; j++)
                                            {
                                                cellElement.text = cellElement.text + "[" + j.ToString() + "] " +
                                                                        ManageEST.TranslateEST(j, p.GetItemString("txt" + j.ToString()), null) + "\r\n";
                                            }
                                        }
                                    } break;
                                default:
                                    // Multi-state parameters have no case for unit, the limit
                                    // columns, aenderungsbetrag or the two single text columns, so
                                    // those columns stop the list here.
                                    throw new Exception("In der multistate Parameterliste ist kein Wert vom Typ \"" + cItem.columnValueSource.ToString() + "\" vorgesehen!");
                            }
                            break;
                        #endregion
                        default:
                            throw new Exception("Eine Tabelle vom Typ \"" + a_TypeOfOutputTable.ToString() + "\" kann nicht erstellt werden!");
                    }

                    // The cell is added even when its case kept the initial space, so the cells of
                    // a row always match columnList one to one.
                    cells.Add(cellElement);
                }

                // The row takes its cells in column order. After the loop the table is built from
                // the columns, all rows, the title and the cell style, even when no item matched
                // and the row list is empty.
                row.addCells(cells);
                rowList.Add(row);
            }

            //Die Tabelle zurückgeben
            return new CPDFListTable(columnList, rowList, title, cell);
        }

        /// <summary>
        /// Erstellt eine SignalListe für die PDF-Ausgabe
        /// </summary>
        /// <param name="a_TableDefinition">Hashtable mit den Tabelleninformationen für die Tabellen- und Spaltenbeschreibunge</param>
        /// <param name="a_TableColumnDefinitions">Hashtable mit den Informationen über die Spalten der Tabelle</param>
        /// <param name="a_TableColumnValuesDefinitions">Hashtable mit den Informationen über die Tabellenspaltenwerte</param>
        /// <returns>Die nach den vorgegeben Rahmenbedingungen generierte Tabelle</returns>
        protected virtual CPDFListTable getSignalList(TTableType a_TypeOfOutputTable, SaPropertyList a_TableDefinition, SaPropertyList a_TableColumnDefinitions, SaPropertyList a_TableColumnValuesDefinitions, bool a_bFiltered)
        {
            //Tabellenspalten ermitteln
            List<CPDFListTableColumn> columnList = new List<CPDFListTableColumn>();

            // Uses the same visibility rule as getParameterList: only columns whose Sichtbar reads
            // TRUE, in any letter case, are kept, in XML order.
            foreach (SaProperty item in a_TableColumnDefinitions)
            {
                //Nur Spalten mit Wert "Sichtbar"->"True" hinzufügen
                if (item.GetItemString("Sichtbar").ToUpper() == "TRUE")
                {
                    columnList.Add(this.convertColumn(item));
                }
            }

            //Tabellenparameter ermitteln
            CPDFBaseTextElement cell = new CPDFBaseTextElement();
            CPDFBaseTextElement title = new CPDFBaseTextElement();

            //BACnet-Typen bestimmen
            BACnet_Object_Type vlg_BACnet = BACnet_Object_Type.OBJECT_INVALID;  //Springt bewusst nur bei richtiger Vergabe der Typen!

            // Each signal table accepts exactly one object type. vlg_BACnet starts as
            // OBJECT_INVALID and is replaced in every valid case, while any other table type
            // throws before a single item is compared.
            switch (a_TypeOfOutputTable)
            {
                case TTableType.analogTable:
                    title = CCommonManagerFunctions.makeTextElement(a_TableDefinition.Find("AnalogSignallisteBezeichnung"));
                    cell = CCommonManagerFunctions.makeTextElement(a_TableDefinition.Find("AnalogSignalliste"));
                    if (a_bFiltered)
                    {
                        title.text = title.text + " [" + LangUtils.Translate("GrafPro.Gefiltert") + "]";
                    }
                    vlg_BACnet = BACnet_Object_Type.ANALOG_VALUE;
                    break;
                case TTableType.binaryTable:
                    title = CCommonManagerFunctions.makeTextElement(a_TableDefinition.Find("BinaerSignallisteBezeichnung"));
                    cell = CCommonManagerFunctions.makeTextElement(a_TableDefinition.Find("BinaerSignalliste"));
                    if (a_bFiltered)
                    {
                        title.text = title.text + " [" + LangUtils.Translate("GrafPro.Gefiltert") + "]";
                    }
                    vlg_BACnet = BACnet_Object_Type.BINARY_VALUE;
                    break;
                case TTableType.multistateTable:
                    title = CCommonManagerFunctions.makeTextElement(a_TableDefinition.Find("MultistateSignallisteBezeichnung"));
                    cell = CCommonManagerFunctions.makeTextElement(a_TableDefinition.Find("MultistateSignalliste"));
                    if (a_bFiltered)
                    {
                        title.text = title.text + " [" + LangUtils.Translate("GrafPro.Gefiltert") + "]";
                    }
                    vlg_BACnet = BACnet_Object_Type.MULTISTATE_VALUE;
                    break;
                default:
                    throw new Exception("Eine Tabelle vom Typ \"" + a_TypeOfOutputTable.ToString() + "\" kann nicht erstellt werden!");

            }

            //Tabellenspaltendefinition ermitteln
            Dictionary<TColumnValueSource, CPDFBaseTextElement> columnDefDict = this.getTableColumnsDefinitionDict(a_TableColumnValuesDefinitions);


            //Jetzt müssen die Tablellenzeilen zusammengebastelt werden
            List<CPDFBaseTableRow> rowList = new List<CPDFBaseTableRow>();
            // Rows follow the stored order of m_SignalList, which printList loads from the filter
            // form before makeList calls this method.
            foreach (CSaGPItemDatenpunkt item in this.m_SignalList)
            {
                // The comparison is an exact match, so list object types never appear in a signal
                // table and each signal lands in at most one of the three tables.
                if (!(item.Object_Type == vlg_BACnet)) continue;

                // Einbindung an geeigneten Objekttypen
                CPDFBaseTableRow row = new CPDFBaseTableRow(cell.text, cell.font, cell.vertikalAlignment, cell.horizontalAlignment);

                //Zeilen erzeugen
                List<CPDFBaseTextElement> cells = new List<CPDFBaseTextElement>();
                SaProperty p = new SaProperty(item.Eigenschaften);
                foreach (CPDFListTableColumn cItem in columnList)
                {
                    // As in the parameter tables, each cell starts as a space in the table's cell
                    // style, and a matching column-value definition replaces only font and
                    // alignments.
                    CPDFBaseTextElement cellElement = new CPDFBaseTextElement(" ", cell.font, cell.vertikalAlignment, cell.horizontalAlignment);

                    //Einen eventuell vorhandenen Standard für diese Zelle holen
                    CPDFBaseTextElement cellDef = null;
                    columnDefDict.TryGetValue(cItem.columnValueSource, out cellDef);
                    if (cellDef != null)
                    {
                        cellElement.font = cellDef.font;
                        cellElement.horizontalAlignment = cellDef.horizontalAlignment;
                        cellElement.vertikalAlignment = cellDef.vertikalAlignment;
                    }

                    //Abfrage nach dem Tabellentyp
                    switch (a_TypeOfOutputTable)
                    {
                        #region analoge Signalliste
                        case (TTableType.analogTable):
                            switch (cItem.columnValueSource)
                            {
                                case TColumnValueSource.none: cellElement.text = " "; break;
                                // For signals, the archiving flag comes from the Arch property,
                                // whereas parameter tables print ??? in this column.
                                case TColumnValueSource.archivieren:
                                    {
                                        cellElement.text = LangUtils.Translate("$PDF_Flag_Nein");
                                        if (p.GetItemString("Arch") == "1")
                                            cellElement.text = LangUtils.Translate("$PDF_Flag_Ja");
                                    }
                                    break;
                                case TColumnValueSource.bacnet:
                                    cellElement.text = LangUtils.Translate("$PDF_Flag_Ja");
                                    if (item.IdBACnet == 0) cellElement.text = LangUtils.Translate("$PDF_Flag_Nein");
                                    break;
                                case TColumnValueSource.unit:
                                    cellElement.text = item.Einheit;
                                    break;
                                case TColumnValueSource.export:
                                    {
                                            cellElement.text = LangUtils.Translate("$PDF_Flag_Nein");                                            
                                            if (p.GetItemString("Export") == "1")
                                                cellElement.text = LangUtils.Translate("$PDF_Flag_Ja"); 
                                    } break;
                                case TColumnValueSource.iD:
                                    {
                                        // Signals always show their own ID in hex; there is no
                                        // element loop in signal tables.
                                        cellElement.text = GpConvert.ToHex(item.Id);
                                    } break;
                                case TColumnValueSource.comment:
                                    cellElement.text = item.Kommentar;
                                    break;
                                case TColumnValueSource.name:
                                    cellElement.text = item.Name;
                                    break;
                                case TColumnValueSource.wert:
                                    {
                                        // The signal value column shows the IniValue property, not
                                        // item.Wert, and is not shortened by trimValue.
                                        cellElement.text = p.GetItemString("IniValue");
                                        
                                    } break;
                                // A cycle is shown only when Arch is "1". An empty or
                                // whitespace-only ArchTimeCycle is replaced by
                                // SymTab.SymbTabValue.GetDefaultValue("ARCH=10"), and a signal
                                // that is not archived gets an empty cell.
                                case TColumnValueSource.zeitarchivierungszyklus:
                                    {
                                        if (p.GetItemString("Arch") == "1")
                                        {
                                            string strDefZeit = p.GetItemString("ArchTimeCycle");
                                            if (strDefZeit.Trim().Length == 0)
                                                strDefZeit = SymTab.SymbTabValue.GetDefaultValue("ARCH=10");
                                            cellElement.text = strDefZeit;
                                        }
                                        else
                                            cellElement.text = "";
                                    } break;
                                // Lower and upper limits print Low_Limit and High_Limit as raw
                                // strings.
                                case TColumnValueSource.grenzwertunten:
                                    cellElement.text = p.GetItemString("Low_Limit");
                                    break;
                                case TColumnValueSource.grenzwertOben:
                                    cellElement.text = p.GetItemString("High_Limit");
                                    break;
                                // For analog signals, monitoring reads Ja only when Limit_Enable
                                // is "1".
                                case TColumnValueSource.ueberwachung:
                                    cellElement.text = LangUtils.Translate("$PDF_Flag_Nein");
                                    if (p.GetItemString("Limit_Enable") == "1")
                                            cellElement.text = LangUtils.Translate("$PDF_Flag_Ja");
                                    break;
                                case TColumnValueSource.aenderungsbetrag:
                                    {

                                        // Uses the same dead-band rule as the analog parameter
                                        // table: ArchDeadBand, 1,00 when that is empty, or an
                                        // empty cell when ArchGLT is not "1".
                                        if (p.GetItemString("ArchGLT") == "1")
                                        {
                                            cellElement.text = "1,00";
                                            string strBetrag = p.GetItemString("ArchDeadBand");
                                            if (strBetrag.Length > 0)
                                                cellElement.text = p.GetItemString("ArchDeadBand");
                                        }
                                        else
                                            cellElement.text = "";

 
                                    }
                                    break;
                                case TColumnValueSource.archivierungBeiAEnderung:
                                    {
                                            cellElement.text = LangUtils.Translate("$PDF_Flag_Nein");
                                            if (p.GetItemString("ArchGLT") == "1")
                                                cellElement.text = LangUtils.Translate("$PDF_Flag_Ja");
                                    } break;
								// anzeigeanfang and anzeigende show Min_Pres_Value and
								// Max_Pres_Value, the same keys that the analog parameter table
								// uses for its limit columns.
								case TColumnValueSource.anzeigeanfang:
								 {
									cellElement.text = p.GetItemString("Min_Pres_Value");
								 }break;
								case TColumnValueSource.anzeigende:
								 {
									cellElement.text = p.GetItemString("Max_Pres_Value");
								 }break;
								default:
									// Analog signals have no case for minValueLimit, maxValueLimit
									// or any text-replacement column, so those columns stop the
									// list here.
									throw new Exception("In der analogen Signaleliste ist kein Wert vom Typ \"" + cItem.columnValueSource.ToString() + "\" vorgesehen!");
                            }
                            break;
                        #endregion

                        #region binäre Signalliste
                        // Binary signals combine the archive flags, the two single state texts,
                        // and alarm-based meldegrenze and ueberwachung columns; unit and the limit
                        // columns throw in the default.
                        case (TTableType.binaryTable):
                            switch (cItem.columnValueSource)
                            {
                                case TColumnValueSource.none: cellElement.text = " "; break;
                                case TColumnValueSource.archivieren:
                                    {
                                        cellElement.text = LangUtils.Translate("$PDF_Flag_Nein");
                                        if (p.GetItemString("Arch") == "1")
                                            cellElement.text = LangUtils.Translate("$PDF_Flag_Ja");
                                    }
                                    break;

                                case TColumnValueSource.archivierungBeiAEnderung:
                                    {
                                        cellElement.text = LangUtils.Translate("$PDF_Flag_Nein");
                                        if (p.GetItemString("ArchGLT") == "1")
                                            cellElement.text = LangUtils.Translate("$PDF_Flag_Ja");

                                    } break;
                                case TColumnValueSource.bacnet:
                                    cellElement.text = LangUtils.Translate("$PDF_Flag_Ja");
                                    if (item.IdBACnet == 0) cellElement.text = LangUtils.Translate("$PDF_Flag_Nein");
                                    break;
                                case TColumnValueSource.export:
                                    {
                                        cellElement.text = LangUtils.Translate("$PDF_Flag_Nein");
                                        if (p.GetItemString("Export") == "1")
                                            cellElement.text = LangUtils.Translate("$PDF_Flag_Ja");
                                    } break;
                                case TColumnValueSource.iD:
                                    {
                                        cellElement.text = GpConvert.ToHex(item.Id);
                                    } break;
                                case TColumnValueSource.comment:
                                    cellElement.text = item.Kommentar;
                                    break;
                                case TColumnValueSource.name:
                                    cellElement.text = item.Name;
                                    break;
                                case TColumnValueSource.wert:
                                    {
                                        cellElement.text = p.GetItemString("IniValue");
                                    } break;
                                case TColumnValueSource.zeitarchivierungszyklus:
                                    {
                                        if (p.GetItemString("Arch") == "1")
                                        {
                                            string strDefZeit = p.GetItemString("ArchTimeCycle");
                                            if (strDefZeit.Trim().Length == 0)
                                                strDefZeit = SymTab.SymbTabValue.GetDefaultValue("ARCH=10");
                                            cellElement.text = strDefZeit;
                                        }
                                        else
                                            cellElement.text = "";
                                    } break;
                                case TColumnValueSource.ersatztext0:
                                    cellElement.text = ManageEST.TranslateEST(0, p.GetItemString("txt0"), null);
                                    break;

                                case TColumnValueSource.ersatztext1:
                                    cellElement.text = ManageEST.TranslateEST(1, p.GetItemString("txt1"), null);
                                    break;

                                case TColumnValueSource.meldegrenze:
                                    {
                                        // When Alarm_Value_Enable is "1", the cell shows the state
                                        // text for Alarm_Value: txt0 when it is "0", otherwise
                                        // txt1, each passed through LangUtils.TranslateCond. When
                                        // alarms are off, it shows Nein.
                                        if (p.GetItemString("Alarm_Value_Enable") == "1")
                                        {
                                            cellElement.text = LangUtils.TranslateCond(p.GetItemString("txt1"));
                                            if (p.GetItemString("Alarm_Value") == "0")
                                                cellElement.text = LangUtils.TranslateCond(p.GetItemString("txt0"));
                                        }
                                        else                                        
                                        {
                                            cellElement.text = LangUtils.Translate("$PDF_Flag_Nein");
                                        }
                                        
                                    }break;
                                // For binary signals, monitoring follows Alarm_Value_Enable rather
                                // than Limit_Enable, so it reads Ja exactly when meldegrenze shows
                                // a state text.
                                case TColumnValueSource.ueberwachung:
                                    {
                                        cellElement.text = LangUtils.Translate("$PDF_Flag_Nein");
                                        if (p.GetItemString("Alarm_Value_Enable") == "1")
                                            cellElement.text = LangUtils.Translate("$PDF_Flag_Ja");
                                    } break;
                                default:
                                    throw new Exception("In der binären Signaleliste ist kein Wert vom Typ \"" + cItem.columnValueSource.ToString() + "\" vorgesehen!");
                            }
                            break;
                        #endregion

                        #region multistate Signalliste
                        // Multi-state signals list their state texts and show a dash in the
                        // alarm-related columns.
                        case (TTableType.multistateTable):
                            switch (cItem.columnValueSource)
                            {
                                case TColumnValueSource.none: cellElement.text = " "; break;
                                case TColumnValueSource.archivieren:
                                    {
                                        cellElement.text = LangUtils.Translate("$PDF_Flag_Nein");
                                        if (p.GetItemString("Arch") == "1")
                                            cellElement.text = LangUtils.Translate("$PDF_Flag_Ja");
                                    }
                                    break;

                                case TColumnValueSource.archivierungBeiAEnderung:
                                    {
                                        cellElement.text = LangUtils.Translate("$PDF_Flag_Nein");
                                        if (p.GetItemString("ArchGLT") == "1")
                                            cellElement.text = LangUtils.Translate("$PDF_Flag_Ja");

                                    } break;
                                case TColumnValueSource.bacnet:
                                    cellElement.text = LangUtils.Translate("$PDF_Flag_Ja");
                                    if (item.IdBACnet == 0) cellElement.text = LangUtils.Translate("$PDF_Flag_Nein");
                                    break;
                                case TColumnValueSource.export:
                                    {
                                        cellElement.text = LangUtils.Translate("$PDF_Flag_Nein");
                                        if (p.GetItemString("Export") == "1")
                                            cellElement.text = LangUtils.Translate("$PDF_Flag_Ja");
                                    } break;
                                case TColumnValueSource.iD:
                                    {
                                        cellElement.text = GpConvert.ToHex(item.Id);
                                    } break;
                                case TColumnValueSource.comment:
                                    cellElement.text = item.Kommentar;
                                    break;
                                case TColumnValueSource.name:
                                    cellElement.text = item.Name;
                                    break;
                                case TColumnValueSource.wert:
                                    {
                                        cellElement.text = p.GetItemString("IniValue");
                                    } break;
                                // Unlike the analog and binary signal tables, this case does not
                                // check Arch, so every multi-state signal shows ArchTimeCycle or
                                // the ARCH=10 default.
                                case TColumnValueSource.zeitarchivierungszyklus:
                                    {
                                       
                                        string strDefZeit = p.GetItemString("ArchTimeCycle");
                                        if (strDefZeit.Trim().Length == 0)
                                            strDefZeit = SymTab.SymbTabValue.GetDefaultValue("ARCH=10");
                                        cellElement.text = strDefZeit;
                                        
                                    } break;
                                // Uses the same state-text layout as the multi-state parameter
                                // table, from the states count and the txt0 to txtN properties.
                                case TColumnValueSource.ersatztexte:
                                    {
                                        cellElement.text = " ";

                                        int anzahl = 0;
                                        if (int.TryParse(p.GetItemString("states"), out anzahl))
                                        {
                                            cellElement.text = "";
                                            for (int j = 0; j < anzahl; j++)
                                            {
                                                cellElement.text = cellElement.text + "[" + j.ToString() + "] " +
                                                                        ManageEST.TranslateEST(j, p.GetItemString("txt" + j.ToString()), null) + "\r\n";
                                            }
                                        }
                                    } break;
                                // meldegrenze and ueberwachung print the fixed text "  -  " for
                                // every multi-state signal.
                                case TColumnValueSource.meldegrenze:
                                    cellElement.text = "  -  ";
                                    break;
                                case TColumnValueSource.ueberwachung:
                                    cellElement.text = "  -  ";
                                    break;
                                default:
                                    throw new Exception("In der multistate Signaleliste ist kein Wert vom Typ \"" + cItem.columnValueSource.ToString() + "\" vorgesehen!");
                            }
                            break;
                        #endregion
                        default:
                            throw new Exception("Eine Tabelle vom Typ \"" + a_TypeOfOutputTable.ToString() + "\" kann nicht erstellt werden!");
                    }

                    cells.Add(cellElement);
                }

                row.addCells(cells);
                // Rows are only collected here; the table below receives columns, rows, title and
                // cell style, even when no signal matched.
                rowList.Add(row);
            }

            //Die Tabelle zurückgeben
            return new CPDFListTable(columnList, rowList, title, cell);
        }

        /// <summary>
        /// Erstellt aus den vom Anwender ausgewählten Bereichen ein CPDFListDocument, welches das endgültige Listendokument darstellt
        /// und somit zum rendern bereit ist
        /// </summary>
        /// <param name="a_ListType">Der zu erstellende Listentyp</param>
        /// <param name="a_strFilePath">Der Pfad der Ausgabedatei, dessen Dateiname in der Fußzeile ausgegeben wird</param>
        /// <param name="a_bShowFilter">Gibt an, ob die Tabellentitel als gefiltert gekennzeichnet werden</param>
        /// <returns>Der CPDFList-Container mit dem vollständigen Dokument</returns>
        protected virtual CPDFListDocument makeList(TListType a_ListType, string a_strFilePath, bool a_bShowFilter)
        {
            //Anlage holen 
            IXRIRIO.GrafPro.DataBase.Anlage a = Daten.CurrentProjekt;
            // With no current project the method returns null, and printList then renders nothing.
            if (a == null) return null;

            //Einfache Formatierung
            CPDFBaseFont normalFont = new CPDFBaseFont(TFontFamilie.Arial, TFontStyle.Normal, 8);
            // Both fonts are Arial at size 8; normalFont is the default for the footer built
            // further down.
            CPDFBaseFont normalBoldFont = new CPDFBaseFont(TFontFamilie.Arial, TFontStyle.Bold, 8);

            //Setup holen
            SaPropertyList xmlSetup = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.List, "Setup");
            //Kopf-/Fußzeilen-Elemente holen/erzeugen

            #region Kopf-/Fuszeile
            SaPropertyList xmlHeader = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.List, "Kopfzeile");            
            // The header, footer and Listenwerte sections are read for every list type.
            // Listenwerte provides the title and cell elements for all six tables.
            SaPropertyList xmlFooter = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.List, "Fusszeile");
            SaPropertyList xmlListenWerte = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.List, "Listenwerte");
            #endregion

            #region XMLs holen/erzeugen
            // Every column and column-value section starts as null and is filled below only for
            // the list type requested.
            SaPropertyList xmlColumnsAnalogParameter = null,
                           xmlColumnValuesAnalogParameter = null,
                           xmlColumnsBinaryParameter = null,
                           xmlColumnValuesBinaryParameter = null,
                           xmlColumnsMultistateParameter = null,
                           xmlColumnValuesMultistateParameter = null,
                           xmlColumnsAnalogSignal = null,
                           xmlColumnValuesAnalogSignal = null,
                           xmlColumnsBinarySignal = null,
                           xmlColumnValuesBinarySignal = null,
                           xmlColumnsMultistateSignal = null,
                           xmlColumnValuesMultistateSignal = null;
            //Hack, damit die Erstellung nur der Signalliste und nur der Parameterliste nicht zu doppelten Fehlermeldungen führt
            xmlColumnValuesMultistateSignal = null;
            // After this, the switch loads only the sections for the requested type, so a
            // parameter-only run never reads the signal sections, and a signal-only run never
            // reads the parameter sections.
            xmlColumnValuesBinarySignal = null;
            xmlColumnValuesAnalogSignal = null;
            xmlColumnsMultistateSignal = null;
            xmlColumnsBinarySignal = null;
            xmlColumnsAnalogSignal = null;
            switch (a_ListType)
            {
                case TListType.parameterList:
                    // Each table kind has a Spalten section for its columns and a Werte section
                    // for its per-source cell styles; the combined list loads all twelve.
                    xmlColumnsAnalogParameter = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.List, "SpaltenAnalogParameterliste");
                    xmlColumnValuesAnalogParameter = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.List, "WerteAnalogParameterliste");
                    xmlColumnsBinaryParameter = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.List, "SpaltenBinärParameterliste");
                    xmlColumnValuesBinaryParameter = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.List, "WerteBinärParameterliste");
                    xmlColumnsMultistateParameter = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.List, "SpaltenMultistateParameterliste");
                    xmlColumnValuesMultistateParameter = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.List, "WerteMultistateParameterliste");
                    break;
                case TListType.signalList:
                    xmlColumnsAnalogSignal = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.List, "SpaltenAnalogSignalliste");
                    xmlColumnValuesAnalogSignal = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.List, "WerteAnalogSignalliste");
                    xmlColumnsBinarySignal = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.List, "SpaltenBinärSignalliste");
                    xmlColumnValuesBinarySignal = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.List, "WerteBinärSignalliste");
                    xmlColumnsMultistateSignal = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.List, "SpaltenMultistateSignalliste");
                    xmlColumnValuesMultistateSignal = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.List, "WerteMultistateSignalliste");
                    break;
                case TListType.paramterAndSignalList:
                    xmlColumnsAnalogParameter = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.List, "SpaltenAnalogParameterliste");
                    xmlColumnValuesAnalogParameter = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.List, "WerteAnalogParameterliste");
                    xmlColumnsBinaryParameter = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.List, "SpaltenBinärParameterliste");
                    xmlColumnValuesBinaryParameter = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.List, "WerteBinärParameterliste");
                    xmlColumnsMultistateParameter = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.List, "SpaltenMultistateParameterliste");
                    xmlColumnValuesMultistateParameter = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.List, "WerteMultistateParameterliste");
                    xmlColumnsAnalogSignal = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.List, "SpaltenAnalogSignalliste");
                    xmlColumnValuesAnalogSignal = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.List, "WerteAnalogSignalliste");
                    xmlColumnsBinarySignal = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.List, "SpaltenBinärSignalliste");
                    xmlColumnValuesBinarySignal = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.List, "WerteBinärSignalliste");
                    xmlColumnsMultistateSignal = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.List, "SpaltenMultistateSignalliste");
                    xmlColumnValuesMultistateSignal = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.List, "WerteMultistateSignalliste");
                    break;
                case TListType.none:
                    // For none, the method returns null after the header, footer and Listenwerte
                    // sections have been read but before any table or header object is built.
                    return null;
                default:
                    throw new Exception("Fehler: Es wurde versucht eine Liste unbekannten Typs (" + a_ListType.ToString() + ") zu erstellen!");
            }
            #endregion

            //Dokumentenkopf erzeugen - mit Ausgabe des Logos
            #region Header
            string strLogoPath = "";
            try
            {
                // A missing Logo entry or Pfad value ends list creation here, and the exception is
                // passed upward.
                strLogoPath = xmlHeader.Find("Logo").GetItemString("Pfad");
            }
            catch (Exception e)
            {
                //Lade Exception erneut um sie weiter zu leiten
                throw e;
            }

            //Den Pfad zusammensetzen
            strLogoPath = DriveUtil.IMGPfad() + @"\" + strLogoPath;

            // The logo path is DriveUtil.IMGPfad(), a backslash and the configured relative path,
            // so the configured value must be relative to that image folder.
            CPDFBaseDocumentHeader header = new CPDFBaseDocumentHeader(strLogoPath);
            #endregion

            //Die Tabellen-Seiten erzeugen
            #region Tabelle erzeugen
            List<CPDFListTable> tablesList = new List<CPDFListTable>();
            // Tables are added in a fixed order, analog, binary, then multi-state, with parameter
            // tables before signal tables in the combined list. A table with no matching items is
            // still added with an empty row list.
            switch (a_ListType)
            {
                case TListType.parameterList:
                    tablesList.Add(this.getParameterList(TTableType.analogTable, xmlListenWerte, xmlColumnsAnalogParameter, xmlColumnValuesAnalogParameter, a_bShowFilter));
                    tablesList.Add(this.getParameterList(TTableType.binaryTable, xmlListenWerte, xmlColumnsBinaryParameter, xmlColumnValuesBinaryParameter, a_bShowFilter));
                    tablesList.Add(this.getParameterList(TTableType.multistateTable, xmlListenWerte, xmlColumnsMultistateParameter, xmlColumnValuesMultistateParameter, a_bShowFilter));
                    break;
                case TListType.signalList:
                    tablesList.Add(this.getSignalList(TTableType.analogTable, xmlListenWerte, xmlColumnsAnalogSignal, xmlColumnValuesAnalogSignal, a_bShowFilter));
                    tablesList.Add(this.getSignalList(TTableType.binaryTable, xmlListenWerte, xmlColumnsBinarySignal, xmlColumnValuesBinarySignal, a_bShowFilter));
                    tablesList.Add(this.getSignalList(TTableType.multistateTable, xmlListenWerte, xmlColumnsMultistateSignal, xmlColumnValuesMultistateSignal, a_bShowFilter));
                    break;
                case TListType.paramterAndSignalList:
                    tablesList.Add(this.getParameterList(TTableType.analogTable, xmlListenWerte, xmlColumnsAnalogParameter, xmlColumnValuesAnalogParameter, a_bShowFilter));
                    tablesList.Add(this.getParameterList(TTableType.binaryTable, xmlListenWerte, xmlColumnsBinaryParameter, xmlColumnValuesBinaryParameter, a_bShowFilter));
                    tablesList.Add(this.getParameterList(TTableType.multistateTable, xmlListenWerte, xmlColumnsMultistateParameter, xmlColumnValuesMultistateParameter, a_bShowFilter));
                    tablesList.Add(this.getSignalList(TTableType.analogTable, xmlListenWerte, xmlColumnsAnalogSignal, xmlColumnValuesAnalogSignal, a_bShowFilter));
                    tablesList.Add(this.getSignalList(TTableType.binaryTable, xmlListenWerte, xmlColumnsBinarySignal, xmlColumnValuesBinarySignal, a_bShowFilter));
                    tablesList.Add(this.getSignalList(TTableType.multistateTable, xmlListenWerte, xmlColumnsMultistateSignal, xmlColumnValuesMultistateSignal, a_bShowFilter));
                    break;
                default:
                    throw new Exception("Eine Liste vom Typ \"" + a_ListType.ToString() + "\" ist unbekannt!");
            }

            #endregion

            //Die Fußleiste erzeugen
            #region Fuszeile

            //Den Text ersetzen (Kann nur nach erstellen der Liste funktionieren)                            
            CPDFBaseDocumentFooter footer;
            try
            {
                // Only the file name part of the path appears in the footer; the directory is
                // dropped.
                a_strFilePath = Path.GetFileName(a_strFilePath);
                footer = new CPDFBaseDocumentFooter("", normalFont, THorizontalAlignment.Right, TVertikalAlignment.Bottom);
                // The configured footer title is kept only for its style, because its text is then
                // replaced by the file name.
                footer.title = CCommonManagerFunctions.makeTextElement(xmlFooter.Find("Fusszeilentitel"));
                footer.title.text = a_strFilePath;
                footer.page = CCommonManagerFunctions.makeTextElement(xmlFooter.Find("Seite"));
                // The page text gets a prefix of day, month and year joined by dots without zero
                // padding, so single-digit days and months stay one digit, followed by six spaces
                // and the configured page text.
                footer.page.text = (DateTime.Now.Day + "." + DateTime.Now.Month + "." + DateTime.Now.Year + "      " + footer.page.text);
            }
            catch (Exception e)
            {
                //Lade Exception erneut um sie weiter zu leiten
                throw e;
            }
            #endregion

            //Ein CPDFListDocument generieren                        
            CPDFListDocument listDocument = new CPDFListDocument(new GProPDFListITextRenderer.CPDFListITextRenderer(), header, footer);

            //Liste der Tabellen hinzufügen
            listDocument.listTables = tablesList;

            //Dokument zurückgeben
            return listDocument;
        }

        /// <summary>
        /// Rendert einen PDF-Plan mit dem angegebenen Listentyp
        /// </summary>
        /// <param name="a_ListType">Der auszugebende Listentyp</param>
        protected virtual void printList(TListType a_ListType)
        {
            // getListPath also stores the path in m_strPath, so a later startRenderDocument reuses
            // it. This overload never shows the filter dialog.
            string strListPath = getListPath(a_ListType);
            printList(a_ListType, false, strListPath);
        }

        /// <summary>
        /// Rendert einen PDF-Plan mit dem angegebenen Listentyp
        /// </summary>
        /// <param name="a_ListType">Der auszugebende Listentyp</param>
        /// <param name="a_bShowFilter">Gibt an ob der Filter für die Listenerstellung angezeigt werden soll</param>
        protected virtual void printList(TListType a_ListType, bool a_bShowFilter)
        {
            // Same as above, but the caller decides whether the filter dialog appears.
            string strListPath = getListPath(a_ListType);
            printList(a_ListType, a_bShowFilter, strListPath);
        }

        /// <summary>
        /// Rendert einen PDF-Plan mit dem angegebenen Listentyp
        /// </summary>
        /// <param name="a_ListType">Der auszugebende Listentyp</param>
        protected virtual void printList(TListType a_ListType, bool a_bShowFilter, string a_strPath)
        {
            try
            {
                // The dialog is modal; its result decides whether this run goes on.
                if (a_bShowFilter)
                {
                    if (m_FilterForm.ShowDialog() == DialogResult.Cancel)
                    {                        
                        // Cancelling the dialog ends the run without loading lists, building a
                        // document, or setting m_bCancel.
                        return;
                    }
                }
                else
                {
                    // Without the dialog, the form is reset to its defaults, so filters chosen in
                    // an earlier run do not carry over into this list.
                    m_FilterForm.resetToDefaults();
                }

                //Listen aus dem Filter holen
                m_ParameterList = m_FilterForm.getParameterList(a_bShowFilter);
                // Both lists are replaced on every run, and getParameterList and getSignalList
                // read them only through these fields, so they must be set before makeList runs.
                m_SignalList = m_FilterForm.getSignalList(a_bShowFilter);

                if (a_bShowFilter)
                {
                    // With the dialog shown, the form may extend the path with its selection info.
                    // The result is both used for rendering and stored in m_strPath.
                    a_strPath = m_FilterForm.getSelectionInfoForPath(a_strPath);
                    m_strPath = a_strPath;
                }

                //Prüfen, ob Elemente in der Liste sind
                if (m_ParameterList.Count == 0 && m_SignalList.Count == 0)
                {
                    // When neither list has items, a message is shown, m_bCancel is set and no
                    // file is written. A list with items of only one kind still produces a
                    // document.
                    MessageBox.Show(this.parentControl, LangUtils.Translate("$PDFListeNoEntries"), LangUtils.Translate("GrafPro.FullTitle"));
                    this.m_bCancel = true;
                    return;
                }                

                // Titles are marked as filtered according to filterActive(), not a_bShowFilter, so
                // a dialog closed without an active filter gives unmarked titles.
                CPDFListDocument a_doc = makeList(a_ListType, a_strPath, m_FilterForm.filterActive());

                if (a_doc != null)
                {                    
                    // Rendering uses a_strPath, the same path whose file name makeList placed in
                    // the footer.
                    a_doc.renderDocument(a_strPath);
                }
            }
            catch (Exception e)
            {
                // The exact type comparison means only an exception of type IOException itself is
                // replaced by a new IOException whose message is m_strPath. Subclasses such as
                // FileNotFoundException, and all other exceptions, are rethrown as they are.
                IOException currentTypeExeption = new IOException(this.m_strPath);
                if (e.GetType() == currentTypeExeption.GetType())
                {
                    //Exception erneut werfen falls Datei nicht grafisch dargestellt werden konnte (wird dann auf höheren Ebenen behandelt)                    
                    throw currentTypeExeption;
                }
                else
                {
                    //Exception erneut werfen
                    throw e;
                }
            }
        }

        /// <summary>
        /// Kürzt den als String übergebenen Wert auf zwei Nachkommastellen
        /// </summary>
        /// <param name="a_strValue"></param>
        /// <returns></returns>
        protected virtual string trimValue(string a_strValue)
        {
            // letzte Position des Kommas
            int lastKommaPos = a_strValue.LastIndexOf(',');
            // The last comma and the last point both count as a decimal separator, and the later
            // one wins. A string with neither is returned unchanged, and a null string throws on
            // LastIndexOf.
            int lastPointPos = a_strValue.LastIndexOf('.');
            int latestDecimalPoint = -1;

            // Abbruch, wenn im String kein Komma enthalten ist
            if (lastKommaPos == -1 && lastPointPos == -1)
                return a_strValue;

            // ermittelt letzte Position des decimal point
            if (lastPointPos != -1)
                latestDecimalPoint = lastPointPos;

            // For "1.234,5678" the point is at 1 and the comma at 5, so the separator is 5, the
            // cut position is 8 and the result is "1.234,56". Digits are cut off, not rounded.
            if (lastKommaPos != -1)
                if (latestDecimalPoint < lastKommaPos)
                    latestDecimalPoint = lastKommaPos;

            // letzte Auszuschneidende position
            int lastElementNB = latestDecimalPoint + 3;

            // Only longer strings are cut. For "3,4" the cut position 4 exceeds the last index, so
            // the value is returned as is, and "12.3456" becomes "12.34".
            if (a_strValue.Length > lastElementNB)
                a_strValue = a_strValue.Remove(lastElementNB);

            return a_strValue;
        }

        #endregion


        /// <summary>
        /// Entry point called through the base class. It uses the listType and showFilter values
        /// that must have been set beforehand.
        /// </summary>
        internal override void startRenderDocument()
        {            
            if (this.m_strPath == null)
            {
                // The path is computed only while none is stored. getListPath also writes it into
                // m_strPath, so later runs keep this file name even if listType changes.
                this.m_strPath = getListPath(m_ListType);
            }

            // printList repeats the filter, load, build and render sequence on every call,
            // reloading both item lists from the filter form each time.
            printList(this.m_ListType, this.m_bShowFilter, this.m_strPath);
        }
    }

    #endregion
}
