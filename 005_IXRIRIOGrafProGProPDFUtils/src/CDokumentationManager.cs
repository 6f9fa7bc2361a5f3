/*
 * Builds the plant documentation PDF: it gathers settings from the documentation XML specification
 * (sections Setup, Kopfzeile, Projektinformation, TreeItems and Fusszeile), project properties,
 * hardware and function block statistics, and the process and hardware trees. All of it goes into
 * one CPDFDocumentationDocument, which a renderer object then writes to the file. Control starts
 * in startRenderDocument, which fixes the output path through getDokumentationPath when m_strPath
 * is still null, then calls makeDocument and finally render. makeDocument fills the project-wide
 * information first, then one copied information block per automation station, and last the tree
 * items built by makeProcessTreeItem and makeHardwareTreeItem.
 */
using System.IO;
using System;
using System.Windows.Forms;
using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.GrafPro.GProPDFDocumentation;
using IXRIRIO.GrafPro.GProPDFBaseObjects;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.Datentypen;
using IXRIRIO.E33_Utils.GrafPro;
using System.Collections;
using System.Collections.Generic;
using IXRIRIO.GrafPro.XmlFB;
using IXRIRIO.E33_Utils.EventLog;
using System.Reflection;
using IXRIRIO.GrafPro.DataBase;
using System.Diagnostics;

namespace IXRIRIO.GrafPro.GProPDFUtils
{
	/// <summary>
	/// Beschreibt den Manager für die Dokumentation, dieser erzeugt den Inhalt
	/// und das Aussehen des Dokumentes. Das eigentliche Rendern wird einem Renderer überlassen.
	/// </summary>
	public class CDokumentationManager : CPDFBaseManager
	{
		#region CONSTRUCTOR

		/// <summary>
		/// Only passes the parent control to the base manager; m_strPath stays as the base leaves
		/// it, so startRenderDocument works out the path later if it is null.
		/// </summary>
		public CDokumentationManager(Control a_ParentControl) : base(a_ParentControl)
		{
		}

		/// <summary>
		/// Passes a path to the base manager as well; if that sets m_strPath, startRenderDocument
		/// skips getDokumentationPath and renders straight to this path.
		/// </summary>
		public CDokumentationManager(Control a_ParentControl, string a_strPath) : base(a_ParentControl, a_strPath)
		{
		}

		#endregion

		#region PROTECTED METHODS

		/// <summary>
		/// Diese Methode sucht den Pfad für das Dokumentationsdokument heraus.
		/// </summary>
		/// <returns>Gibt den Suchpfad für das Dokument zurück</returns>
		protected virtual string getDokumentationPath()
		{
			//Pfad und Namen für die Dokumentation zusammenstellen
			// xml Spezification für den Konfigurierungsabschnitt im Dokument lesen...
			SaPropertyList spezSetup = CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.documentation, "Setup");
			// The output directory for the documentation document type comes from the shared
			// helper; a backslash is appended next, so the file name below is always joined with
			// exactly one added separator.
			string strPath =
				CCommonManagerFunctions.getOutputPath(TXMLPropertyDocument.documentation);

			strPath += @"\";
			// The file name is the plant name, an underscore and the translated prefix from
			// Setup/Präfix/Wert; for a plant "Plant" and a translated prefix "Doku" this gives
			// "Plant_Doku".
			string Filename =
				Globals.AnlageName + "_" +
				LangUtils.Translate(spezSetup.Find("Präfix").GetItemString("Wert"));
			// makeValidPath turns directory and name into the final path without an extension, and
			// ".pdf" is appended after it, so the prefix in the specification must not carry its
			// own extension.
			strPath = CCommonManagerFunctions.makeValidPath(strPath, Filename, 0) + ".pdf";

			// Stores the path in the manager as a side effect, so a later startRenderDocument call
			// reuses this path instead of building a new one.
			m_strPath = strPath;

			return strPath;
		}

		/// <summary>
		/// Diese Methode erzeugt ein PDFDocumentTreeItem für den Prozessbaum.
		/// </summary>
		/// <param name="a_HwInfo">Aus der Anlage eingelesene Hardwarekonfiguration</param>
		/// <param name="a_TreeProperty">PropertyList für das zu erzeugende TreeItem</param>
		/// <param name="a_RawItem">Prozesstreeelement aus der Anlage</param>
		/// <returns>TreeItem für den Prozessbaum</returns>
		protected virtual CPDFDocumentationTreeItem makeProcessTreeItem(
			HwInfo a_HwInfo,
			SaPropertyList a_TreeProperty,
			CSaGProItemFbProzessModell a_RawItem)
		{

			//Einrückung des Tree-Elementes setze
			int intTabulator = a_RawItem.ArrayIDs.Length;

			//Icon des TreeElemente setzen
			TTreeItemIcon itemIcon = 0;
			// Indentation is the length of the item's ID array, so an item with three IDs in its
			// path is indented three steps; the icon follows from the node type: list nodes get a
			// folder, plan nodes a function block.
			switch (a_RawItem.TypeKnoten)
			{
				case (TypeKnotenProzessModell.ListKnot):
					{
						itemIcon = TTreeItemIcon.folder;
						break;
					}
				case (TypeKnotenProzessModell.ListPlan):
					{
						itemIcon = TTreeItemIcon.function_block;
						break;
					}
				// Nodes of type None keep icon value 0, the default of TTreeItemIcon, and are
				// still turned into tree items.
				case (TypeKnotenProzessModell.None):
					{
						break;
					}
				// Any other node type stops the item: the error is written to the event log and
				// shown in a message box titled with the translated application name, and null is
				// returned to the caller, which passes it on to addTreeItem as it is.
				default:
					{
						//Es wurde kein gültiges Icon übergeben, dann wird Warnmeldung erzeugt...
						string strErr = "Es wurde versucht ein Prozessbaumelement mit unbekannten Icon zu erzeugen!";
						SaEventLog.Do.WriteLog(MethodBase.GetCurrentMethod(), EventLogEntryType.Error, strErr);
						MessageBox.Show(strErr, LangUtils.Translate("GrafPro.FullTitle"));
						return null;
					}
			}//end of switch

			CPDFBaseTextElement textHeadline;
			CPDFBaseTextElement textComment;
			CPDFBaseTextElement textLink;
			//Einlesen der Elemente vom dem TreeItem aus der xml-Spezifikation
			textHeadline = null;
			textComment = null;
			textLink = null;
			// The three text elements take font and layout from the Kopf, Kommentar and Link
			// entries of the TreeItems specification; their text is overwritten below with the
			// item's own data.
			try
			{
				textHeadline = CCommonManagerFunctions.makeTextElement(
					a_TreeProperty.Find("Kopf"));

				textComment = CCommonManagerFunctions.makeTextElement(
					a_TreeProperty.Find("Kommentar"));

				textLink = CCommonManagerFunctions.makeTextElement(
					a_TreeProperty.Find("Link"));

			}
			catch (Exception ex)
			{
				// The exception is rethrown, so a missing or bad specification entry ends the
				// whole document build in the caller rather than just this item.
				throw ex;
			}
			//Elemente befüllen

			// Text von der Überschrift des Treeelementes
			textHeadline.text = a_RawItem.Name;

			// Kommentar des TreeItems
			textComment.text = a_RawItem.Kommentar;

			// Link des Treeelementes
			if (a_RawItem.extDaten == "AutoStat")
			{
				// Only items whose extDaten is exactly "AutoStat" get a link text: the CPU with
				// the item's CPU ID is looked up and its station number becomes the link text; for
				// all other items the link keeps the text from the specification.
				CpuInfo kpu = HwInfo.FindCpuById(a_RawItem.IdCPU);
				textLink.text = kpu.Station.ToString();
			}
			// Anlegen des TreeItems
			CPDFDocumentationTreeItem documentationTreeItem = new CPDFDocumentationTreeItem(
				intTabulator,
				itemIcon,
				textLink,
				textHeadline,
				textComment);

			// The finished item carries indentation, icon, link, headline and comment;
			// makeDocument adds it to the process model tree in the order of SortTreePosList.
			return documentationTreeItem;
		}

		/// <summary>
		/// Diese Methode erzeugt ein PDFDocumentTreeItem für den Hardwarebaum.
		/// </summary>
		/// <param name="a_HwInfo">Aus der Anlage eingelesene Hardwarekonfiguration</param>
		/// <param name="a_TreeProperty">PropertyList für das zu erzeugende TreeItem</param>
		/// <param name="a_RawItem">Hardwaretreeelement aus der Anlage</param>
		/// <returns>TreeItem für den Hardwarebaum</returns>
		protected virtual CPDFDocumentationTreeItem makeHardwareTreeItem(
			HwInfo a_HwInfo,
			SaPropertyList a_TreeProperty,
			HwModellItem a_RawItem)
		{

			//Einrückung des Tree-Elementes setze
			int intTabulator = a_RawItem.ArrayIDs.Length;

			//Icon des TreeElemente setzen
			TTreeItemIcon itemIcon = 0;
			// Device level nodes get the automation station icon when IsAS is set and the
			// substation icon otherwise; installation location nodes get the link icon, and Undef
			// keeps icon value 0.
			switch (a_RawItem.TypeKnoten)
			{
				case (TypeKnotenHardwareModell.Geraetebene):
					{
						if (a_RawItem.IsAS)
						{
							itemIcon = TTreeItemIcon.automation_station;
						}
						else
						{
							itemIcon = TTreeItemIcon.under_station;
						}
						break;
					}
				case (TypeKnotenHardwareModell.Einbauort):
					{
						itemIcon = TTreeItemIcon.link;
						break;
					}
				case (TypeKnotenHardwareModell.Undef):
					{
						break;
					}
				// An unknown hardware node type is reported the same way as in
				// makeProcessTreeItem: event log entry, message box, and null returned to
				// makeDocument.
				default:
					{
						//Es wurde kein gültiges Icon übergeben, dann wird Warnmeldung erzeugt...
						string strErr = "Es wurde versucht ein Hardwarebaumelement mit unbekannten Icon zu erzeugen!";
						SaEventLog.Do.WriteLog(MethodBase.GetCurrentMethod(), EventLogEntryType.Error, strErr);
						MessageBox.Show(strErr, LangUtils.Translate("GrafPro.FullTitle"));
						return null;
					}
			}//end of switch

			//Einlesen der Elemente vom dem TreeItem aus der xml-Spezifikation
			CPDFBaseTextElement textHeadline;
			CPDFBaseTextElement textComment;
			CPDFBaseTextElement textLink;
			CPDFBaseTextElement textCountTotal,
				textCountCPU, textCountDI, textCountAI, textCountDO, textCountAO, textCountAB, textCountModbus, textCountFree,
				textNumCI, textNumDI, textNumDO, textNumAO, textModbus;
			// All text elements are set to null first, so each is definitely assigned when used
			// after the try block, as the compiler requires.
			textHeadline = null;
			textComment = null;
			textLink = null;
			textCountTotal = null;
			textCountCPU = null;
			textCountDI = null;
			textCountAI = null;
			textCountDO = null;
			textCountAO = null;
			textCountAB = null;
			textCountModbus = null;
			textCountFree = null;
			textNumCI = null;
			textNumDI = null;
			textNumDO = null;
			textNumAO = null;
			textModbus = null;
			// Each text element is built from its named entry of the TreeItems specification; the
			// count and number entries are built for every hardware item, but only the automation
			// station branch below fills and uses them.
			try
			{
				textHeadline = CCommonManagerFunctions.makeTextElement(
					a_TreeProperty.Find("Kopf"));
				textComment = CCommonManagerFunctions.makeTextElement(
					a_TreeProperty.Find("Kommentar"));
				textLink = CCommonManagerFunctions.makeTextElement(
					a_TreeProperty.Find("Link"));
				textCountTotal = CCommonManagerFunctions.makeTextElement(
					a_TreeProperty.Find("Anzahl"));
				textCountCPU = CCommonManagerFunctions.makeTextElement(
					a_TreeProperty.Find("Anzahl6610"));
				textCountAI = CCommonManagerFunctions.makeTextElement(
					a_TreeProperty.Find("Anzahl6615"));
				textCountDI = CCommonManagerFunctions.makeTextElement(
					a_TreeProperty.Find("Anzahl6620"));
				textCountAO = CCommonManagerFunctions.makeTextElement(
					a_TreeProperty.Find("Anzahl6625"));
				textCountDO = CCommonManagerFunctions.makeTextElement(
					a_TreeProperty.Find("Anzahl6630"));
				textCountAB = CCommonManagerFunctions.makeTextElement(
					a_TreeProperty.Find("Anzahl6640"));
				textCountModbus = CCommonManagerFunctions.makeTextElement(
					a_TreeProperty.Find("AnzahlModbus"));
				textCountFree = CCommonManagerFunctions.makeTextElement(
					a_TreeProperty.Find("Frei"));
				textNumCI = CCommonManagerFunctions.makeTextElement(
					a_TreeProperty.Find("UE"));
				textNumDI = CCommonManagerFunctions.makeTextElement(
					a_TreeProperty.Find("BE"));
				textNumDO = CCommonManagerFunctions.makeTextElement(
					a_TreeProperty.Find("BA"));
				textNumAO = CCommonManagerFunctions.makeTextElement(
					a_TreeProperty.Find("AA"));
				textModbus = CCommonManagerFunctions.makeTextElement(
					a_TreeProperty.Find("ModbusDatenpunkte"));
			}
			catch (Exception ex)
			{
				// As in makeProcessTreeItem, the exception is rethrown, so one broken entry aborts
				// the whole document build.
				throw ex;
			}
			//Elemente befüllen

			// Text von der Überschrift des Treeelementes
			textHeadline.text = a_RawItem.Name;

			// Kommentar des TreeItems
			textComment.text = a_RawItem.Kommentar;

			// Textinhalte von der Automatisationstation
			//    CPU
			//    AI, DI, AO, DO, AB, MODBUS
			//    Freie
			//    Eingänge, Ausgänge
			//    Modbusdatenpunkte
			if (a_RawItem.IsAS)
			{
				//Anzahl der Geräte
				int cntCPU = 0, cntDI = 0, cntAI = 0, cntAO = 0, cntDO = 0, cntAB = 0, cntModbus = 0;
				// analizeDeviceList hands back the station's central unit through cpu, which may
				// remain null, and fills devIdLink with one int array per device key; only the
				// first element of each array is read here as the count.
				XML_Zentralgeraet cpu;
				// Daten holen
				AsInfo asInfo = HwInfo.FindAsByID(a_RawItem.ID);
				// A fresh dictionary per item keeps the counts of one station from mixing with
				// those of another station.
				Dictionary<string, int[]> devIdLink = new Dictionary<string, int[]>();
				CCommonManagerFunctions.analizeDeviceList(asInfo.m_Station, out cpu, devIdLink);
				// Each count falls back to 0 when its key is missing from devIdLink, so a station
				// without such devices shows 0 instead of throwing a KeyNotFoundException.
				cntDI = devIdLink.ContainsKey("IO__6620") ?
					devIdLink["IO__6620"][0] : 0;
				cntAI = devIdLink.ContainsKey("IO__6625") ?
					devIdLink["IO__6625"][0] : 0;
				cntDO = devIdLink.ContainsKey("IO__6630") ?
					devIdLink["IO__6630"][0] : 0;
				cntAO = devIdLink.ContainsKey("IO__6640") ?
					devIdLink["IO__6640"][0] : 0;
				// cntAB adds up two keys; with 2 devices under BED_6615 and 1 under BED_6618 it
				// ends up as 3.
				cntAB = devIdLink.ContainsKey("BED_6615") ?
					devIdLink["BED_6615"][0] : 0;
				cntAB += devIdLink.ContainsKey("BED_6618") ?
					devIdLink["BED_6618"][0] : 0;
				// Modbus devices are counted under the key "MOD"; a missing key gives 0.
				cntModbus = devIdLink.ContainsKey("MOD")?
					devIdLink["MOD"][0] : 0;
				//Ausgabe der Daten
				string strTmp = "CPU: " + "0";
				// Without a central unit the text stays "CPU: 0"; with one, the count is 1 and the
				// label is the unit's device type, giving "<device type>: 1".
				if (cpu != null)
				{
					cntCPU = 1;
					strTmp = cpu.Geraetetyp + ": " + cntCPU.ToString();
				}
				// Each count text replaces the text from the specification entirely with a fixed
				// prefix, a colon and one of the counters computed above.
				textCountCPU.text = strTmp;
				
				textCountAI.text = "6615: " + cntAB.ToString();
				
				textCountDI.text = "6620: " + cntDI.ToString();
				
				textCountAO.text = "6625: " + cntAI.ToString();
				
				textCountDO.text = "6630: " + cntDO.ToString();
				
				textCountAB.text = "6640: " + cntAO.ToString();

				textCountModbus.text = "Modbus: " + cntModbus.ToString();

				// The device list of this station is what getStatisticCount walks for the four
				// input and output figures below.
				List<XML_Geraet> lst_Geraete = HwInfo.FindGeraeteListe(asInfo.m_Station);

				// Unlike the count texts, these keep the label from the specification and append
				// ": " and the count; the masks passed are the bitwise complement of each enum's
				// default value, so every bit is set.
				textNumCI.text = textNumCI.text + ": " + CCommonManagerFunctions.getStatisticCount(lst_Geraete, 2047u, ~default(USED_MASK), ~default(LINK_MASK));
				textNumDI.text = textNumDI.text + ": " + CCommonManagerFunctions.getStatisticCount(lst_Geraete, 2049u, ~default(USED_MASK), ~default(LINK_MASK));
				textNumDO.text = textNumDO.text + ": " + CCommonManagerFunctions.getStatisticCount(lst_Geraete, 2147483649u, ~default(USED_MASK), ~default(LINK_MASK));
				textNumAO.text = textNumAO.text + ": " + CCommonManagerFunctions.getStatisticCount(lst_Geraete, 2147483672u, ~default(USED_MASK), ~default(LINK_MASK));
				
				// The Modbus figure is appended after a space to the specification label, and it
				// is taken from the central unit found by analizeDeviceList.
				textModbus.text = textModbus.text + " " + CCommonManagerFunctions.getModbusStatistic(cpu);
				

				// Anlegen des TreeItems
				CPDFDocumentationTreeItem documentationTreeItem = new CPDFDocumentationTreeItem(
					intTabulator,
					itemIcon,
					textLink,
					textHeadline,
					textComment,
					textCountTotal,
					textCountCPU,
					textCountAI,
					textCountDI,
					textCountAO,
					textCountDO,
					textCountAB,
					textCountModbus,
					textCountFree,
					textNumCI,
					textNumDI,
					textNumDO,
					textNumAO,
					textModbus);

				// Automation stations return the long constructor with all counts; the argument
				// order must match the constructor's parameter order, because all of them share
				// one type and a swap would not be caught by the compiler.
				return documentationTreeItem;

			}
			else
			{
				// Any other hardware node gets only indentation, icon, headline and comment, and
				// no link element.
				CPDFDocumentationTreeItem documentationTreeItem = new CPDFDocumentationTreeItem(
					intTabulator,
					itemIcon,
					null,
					textHeadline,
					textComment);
				return documentationTreeItem;
			}
		}

		/// <summary>
		/// Diese Methode den Inhalt des PDFDocuments.
		/// </summary>
		/// <param name="a_strFilePath">Dateipfad des Dokumentes</param>
		/// <returns>Gibt ein CPDFDocumenteumentationDocument zurück</returns>
		protected virtual CPDFDocumentationDocument makeDocument(string a_strFilePath)
		{
            // Without a current project there is nothing to document, so null is returned and
            // startRenderDocument stops without rendering.
            Anlage caPlant = Daten.CurrentProjekt;
			if (caPlant == null)
				return null;
			//Standardfont für das gesamte Dokument vorbereiten
			CPDFBaseFont defaultFont = new CPDFBaseFont(
				TFontFamilie.Arial,
				TFontStyle.Normal,
				8);

			//Document mit default Font anlegen
			CPDFDocumentationDocument documentationDoc =
				new CPDFDocumentationDocument("",
					defaultFont,
					THorizontalAlignment.Left,
					TVertikalAlignment.Top,
					new GProPDFDocumentationITextRenderer.CPDFDocumentITextRenderer());

			//Wichtigen Daten holen
			HwInfo caHwInfo = new HwInfo();

			//Konfigurierung holen
			SaPropertyList spezSetup =
				CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.documentation, "Setup");
			// Each section of the documentation specification is read once here and reused for
			// every element taken from it below.
			SaPropertyList spezHeader =
				CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.documentation, "Kopfzeile");
			SaPropertyList spezProjectInformation =
				CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.documentation, "Projektinformation");
			SaPropertyList spezTreeItems =
				CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.documentation, "TreeItems");
			SaPropertyList spezFooter =
				CCommonManagerFunctions.getXmlSpezification(TXMLPropertyDocument.documentation, "Fusszeile");

			//Daten holen
			SaProjektInfo caSaProjektInfo =
				(SaProjektInfo)Globals.ProjektInfo;

			//Projektstatistik... -- Welche Geräte sind in dem Projekt
			int numAS, numZG, numUS, numOG, numMGW;
			// The counters are set to zero and then filled by analizeProject through its out
			// parameters for the whole project; the same variables are reused later for each
			// station.
			numAS = numZG = numUS = numOG = numMGW = 0;
			CCommonManagerFunctions.analizeProject(caHwInfo,
				out numAS, out numZG, out numUS, out numOG, out numMGW);

			//Documenteinstellungen
			// Ausrichtung der Seite bestimmen
			documentationDoc.rotateDocument = true;
			// The page is landscape unless Setup/Querformat/Wert differs from "TRUE" ignoring
			// case; "true" or "True" keep landscape, while any other value, including an empty
			// one, switches to portrait.
			if (spezSetup.Find("Querformat").GetItemString("Wert").ToUpper() != "TRUE")
				documentationDoc.rotateDocument = false;

			// PDF - Erstelle Kopfzeile
			// Logo in die Kopfzeile eintragen.
			string imgPfad = "";
			// Only the logo path is read inside the try; a failure is rethrown and ends the build.
			try
			{
				imgPfad = spezHeader.Find("Logo").GetItemString("Pfad");
			}
			catch (Exception ex)
			{
				throw ex;
			}
			// The configured logo path is taken relative to the image directory returned by
			// DriveUtil.IMGPfad, joined with a backslash.
			imgPfad = DriveUtil.IMGPfad() + "\\" + imgPfad;

			CPDFBaseDocumentHeader documentHeader = new CPDFBaseDocumentHeader(imgPfad);
			documentationDoc.documentHeader = documentHeader;

			//
			// Projektinformation setzen
			//
			//Angaben zur Tabellen Einstellungen holen
			string strColumnWidth_1, strColumnWidth_2;
			// Both column widths are read as strings from TabellenspaltenBreite, entries Spalte1
			// and Spalte2.
			strColumnWidth_1 = spezProjectInformation.Find("TabellenspaltenBreite").GetItemString("Spalte1");
			strColumnWidth_2 = spezProjectInformation.Find("TabellenspaltenBreite").GetItemString("Spalte2");
			float fVal_1 = float.NaN, fVal_2 = float.NaN;
			// Widths are parsed with the invariant culture, so "35.5" becomes 35.5 on any system
			// locale, while "35,5" fails; both values must parse, otherwise neither width is set
			// and the document keeps its own defaults, and if the first fails the second is not
			// even parsed.
			if (float.TryParse(strColumnWidth_1, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out fVal_1) &&
				float.TryParse(strColumnWidth_2, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out fVal_2))
			{
				documentationDoc.projectInformation.firstColumnWidth = fVal_1;
				documentationDoc.projectInformation.secondColumnWidth = fVal_2;
			}
			//Überschrift der Prozessmodell/Hardwaremodell
			try
			{
				// Every label and value element of the project information is created from its own
				// specification entry inside one try, so the first failing entry ends the whole
				// build after the rethrow.
				documentationDoc.processTreeHeader =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("ProjektübersichtProzessmodell"));
				documentationDoc.hardwareTreeHeader =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("ProjektübersichtHardwaremodell"));

				//Firma
				documentationDoc.projectInformation.company =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("Firma"));
				//Projektübersicht
				documentationDoc.projectInformation.projectOverview =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("Projektübersicht"));

				//Projektname
				documentationDoc.projectInformation.projectName =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("Projektname"));
				// Value elements get only their layout here; their text is filled after the
				// project properties have been read.
				documentationDoc.projectInformation.projectNameValue =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("ProjektnameWert"));

				//Projektverzeichnis
				documentationDoc.projectInformation.projectPath =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("Projekverzeichnis"));
				documentationDoc.projectInformation.projectPathValue =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("ProjekverzeichnisWert"));

				//Erstellungsdatum
				documentationDoc.projectInformation.dateOfCreation =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("ProjektErstellt"));
				documentationDoc.projectInformation.dateOfCreationValue =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("ProjektErstelltWert"));

				//Letzte Änderung
				documentationDoc.projectInformation.lastChange =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("LetzteÄnderung"));
				documentationDoc.projectInformation.lastChangeValue =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("LetzteÄnderungWert"));

				//Kunde
				documentationDoc.projectInformation.customer =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("Kunde"));
				documentationDoc.projectInformation.customerValue =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("KundeWert"));

				//Projekt
				documentationDoc.projectInformation.project =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("Projekt"));
				documentationDoc.projectInformation.projectValue =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("ProjektWert"));

				//Kommissionsnummer
				documentationDoc.projectInformation.commisionNumber =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("Kommisionsnummer"));
				documentationDoc.projectInformation.commisionNumberValue =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("KommisionsnummerWert"));

				//Bearbeiter
				documentationDoc.projectInformation.worker =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("Bearbeiter"));
				documentationDoc.projectInformation.workerValue =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("BearbeiterWert"));
				//Erstellung
				documentationDoc.projectInformation.created =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("Erstellt"));
				documentationDoc.projectInformation.createdValue =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("ErstelltWert"));

				//Kommentar
				documentationDoc.projectInformation.comment =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("Kommentar"));
				documentationDoc.projectInformation.commentValue =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("KommentarWert"));

				//Erste Änderung
				documentationDoc.projectInformation.firstChange =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("ErsteÄnderung"));
				documentationDoc.projectInformation.firstChangeValue =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("ErsteÄnderungWert"));

				//Bemerkung erste Änderung
				documentationDoc.projectInformation.firstChangeAnotation =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("ErsteÄnderungBemerkung"));
				documentationDoc.projectInformation.firstChangeAnotationValue =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("ErsteÄnderungBemerkungWert"));

				//Zweite Änderung
				documentationDoc.projectInformation.secondChange =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("ZweiteÄnderung"));
				documentationDoc.projectInformation.secondChangeValue =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("ZweiteÄnderungWert"));

				//Bemerkung zweite Änderung
				documentationDoc.projectInformation.secondChangeAnotation =
					CCommonManagerFunctions.makeTextElement(
		spezProjectInformation.Find("ZweiteÄnderungBemerkung"));
				documentationDoc.projectInformation.secondChangeAnotationValue =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("ZweiteÄnderungBemerkungWert"));

				//Dritte Änderung
				documentationDoc.projectInformation.thirdChange =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("DritteÄnderung"));
				documentationDoc.projectInformation.thirdChangeValue =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("DritteÄnderungWert"));

				//Bemerkung dritte Änderung
				documentationDoc.projectInformation.thirdChangeAnotation =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("DritteÄnderungBemerkung"));
				documentationDoc.projectInformation.thirdChangeAnotationValue =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("DritteÄnderungBemerkungWert"));
				//Anzahl Automationsstationen
				documentationDoc.projectInformation.automationStation =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("Automationsstationen"));
				documentationDoc.projectInformation.automationStationValue =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("AutomationsstationenWert"));

				//Anzahl Zentralgeräte
				documentationDoc.projectInformation.centralUnit =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("Zentralgeräte"));
				documentationDoc.projectInformation.centralUnitValue =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("ZentralgeräteWert"));

				//Anzahl Unterstationen
				documentationDoc.projectInformation.underStation =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("Unterstationen"));
				documentationDoc.projectInformation.underStationValue =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("UnterstationenWert"));

				//Anzahl Bediengeräte
				documentationDoc.projectInformation.operatorUnit =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("Bediengeräte"));
				documentationDoc.projectInformation.operationUnitValue =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("BediengeräteWert"));

				//Anzahl Modbusgeräte
				documentationDoc.projectInformation.modbusUnits =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("ModbusGeräte"));
				documentationDoc.projectInformation.modbusUnitsValue =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("ModbusGeräteWert"));

				//Anzahl Universaleingänge
				documentationDoc.projectInformation.universalInput =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("Universaleingänge"));
				documentationDoc.projectInformation.universalInputValue =
					CCommonManagerFunctions.makeTextElement(
						spezProjectInformation.Find("UniversaleingängeWert"));

				//Anzahl Binäreingänge
				documentationDoc.projectInformation.binInput =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("Binäreingänge"));
				documentationDoc.projectInformation.binInputValue =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("BinäreingängeWert"));

				//Anzahl Binäreingänge Insgesamt
				documentationDoc.projectInformation.binaereingaengeInsgesamt =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("BinäreingängeInsgesamt"));
				documentationDoc.projectInformation.binaereingaengeInsgesamtWert =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("BinäreingängeInsgesamtWert"));

				//Anzahl PT1000 Eingänge
				documentationDoc.projectInformation.pT1000Eingaenge =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("PTTausendEingaenge"));
				documentationDoc.projectInformation.pT1000EingaengeWert =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("PTTausendEingaengeWert"));

				//Anzahl PT100 Eingänge
				documentationDoc.projectInformation.pT100Eingaenge =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("PTHundertEingaenge"));
				documentationDoc.projectInformation.pT100EingaengeWert =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("PTHundertEingaengeWert"));

				//Anzahl Spannungseingänge
				documentationDoc.projectInformation.spannungseingaenge =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("Spannungseingaenge"));
				documentationDoc.projectInformation.spannungseingaengeWert =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("SpannungseingaengeWert"));

				//Anzahl Widerstandseingänge
				documentationDoc.projectInformation.widerstandseingaenge =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("Widerstandseingaenge"));
				documentationDoc.projectInformation.widerstandseingaengeWert =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("WiderstandseingaengeWert"));

				//Anzahl Stromeingänge
				documentationDoc.projectInformation.stromeingaenge =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("Stromeingaenge"));
				documentationDoc.projectInformation.stromeingaengeWert =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("StromeingaengeWert"));

				//Anzahl Analogausgänge
				documentationDoc.projectInformation.analogOutput =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("Analogausgänge"));
				documentationDoc.projectInformation.analogOutputValue =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("AnalogausgängeWert"));

				//Anzahl Spannungsausgänge
				documentationDoc.projectInformation.spannungsOutput =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("Spannungsausgänge"));
				documentationDoc.projectInformation.spannungsOutputValue =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("SpannungsausgängeWert"));

				//Anzahl Stromausgänge
				documentationDoc.projectInformation.stromOutput =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("Stromausgänge"));
				documentationDoc.projectInformation.stromOutputValue =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("StromausgängeWert"));

				//anzahl binäreausgänge
				documentationDoc.projectInformation.binaryOutput =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("Binärausgänge"));
				documentationDoc.projectInformation.binaryOutputValue =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("BinärausgängeWert"));

				//Anzahl Modbusdatenpunkte
				documentationDoc.projectInformation.modbusDatapoints =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("ModbusDatenpunkte"));
				documentationDoc.projectInformation.modbusDatapointsValue =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("ModbusDatenpunkteWert"));

				//Anzahl Funktionsbausteine
				documentationDoc.projectInformation.functionBlocks =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("AnzahlFunktionsbausteine"));
				documentationDoc.projectInformation.functionBlocksValue =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("AnzahlFunktionsbausteineWert"));

				//Anzahl Ein/Ausgänge
				documentationDoc.projectInformation.inputOutputCount =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("AnzahlEinAusgänge"));
				documentationDoc.projectInformation.inputOutputCountValue =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("AnzahlEinAusgängeWert"));

				// Anzahl an Signalen nach Typ (analog, binaer)
				documentationDoc.projectInformation.anzahlSignaleAnalog =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("AnzahlSignaleAnalog"));
				documentationDoc.projectInformation.anzahlSignaleAnalogWert =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("AnzahlSignaleAnalogWert"));

				documentationDoc.projectInformation.anzahlSignaleBinaer =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("AnzahlSignaleBinaer"));
				documentationDoc.projectInformation.anzahlSignaleBinaerWert =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("AnzahlSignaleBinaerWert"));

				documentationDoc.projectInformation.anzahlSignaleMehrwertig =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("AnzahlSignaleMehrwertig"));
				documentationDoc.projectInformation.anzahlSignaleMehrwertigWert =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("AnzahlSignaleMehrwertigWert"));

				// Anzahl an Parametern nach Typ (analog, binaer)
				documentationDoc.projectInformation.anzahlParameterAnalog =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("AnzahlParameterAnalog"));
				documentationDoc.projectInformation.anzahlParameterAnalogWert =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("AnzahlParameterAnalogWert"));

				documentationDoc.projectInformation.anzahlParameterBinaer =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("AnzahlParameterBinaer"));
				documentationDoc.projectInformation.anzahlParameterBinaerWert =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("AnzahlParameterBinaerWert"));

				documentationDoc.projectInformation.anzahlParameterMehrwertig =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("AnzahlParameterMehrwertig"));
				documentationDoc.projectInformation.anzahlParameterMehrwertigWert =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("AnzahlParameterMehrwertigWert"));

				// Anzahl an Listenparametern nach Typ (analog, binaer)
				documentationDoc.projectInformation.anzahlListenparameterAnalog =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("AnzahlListenParameterAnalog"));
				documentationDoc.projectInformation.anzahlListenparameterAnalogWert =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("AnzahlListenParameterAnalogWert"));

				documentationDoc.projectInformation.anzahlListenparameterBinaer =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("AnzahlListenParameterBinaer"));
				documentationDoc.projectInformation.anzahlListenparameterBinaerWert =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("AnzahlListenParameterBinaerWert"));

				documentationDoc.projectInformation.anzahlListenparameterMehrwertig =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("AnzahlListenParameterMehrwertig"));
				documentationDoc.projectInformation.anzahlListenparameterMehrwertigWert =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("AnzahlListenParameterMehrwertigWert"));

				// Anzahl an Datenquellen nach Typ (modbus, schaltzeit)
				documentationDoc.projectInformation.modbusReferenceCount =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("AnzahlModbusReferenzen"));
				documentationDoc.projectInformation.modbusReferenceCountValue =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("AnzahlModbusReferenzenWert"));

				documentationDoc.projectInformation.switchingTimeReference =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("AnzahlSchaltzeitReferenzen"));
				documentationDoc.projectInformation.switchingTimeReferenceValue =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("AnzahlSchaltzeitReferenzenWert"));

				// Anzahl an Zeitschaltprogrammen und Kalendern
				documentationDoc.projectInformation.timeprogrammCount =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("AnzahlZeitschaltprogramme"));
				documentationDoc.projectInformation.timeprogrammCountValue =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("AnzahlZeitschaltprogrammeWert"));

				documentationDoc.projectInformation.calendarCount =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("AnzahlKalender"));
				documentationDoc.projectInformation.calendarCountValue =
					CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("AnzahlKalenderWert"));
			}
			catch (Exception ex)
			{
				// Rethrows; no part of the project information is used if any element could not be
				// built.
				throw ex;
			}

			//erzeuge Property um die Textelemente zu bestücken
			string strFirma = "";
			string strProjektname = "";
			string strVerzeichnis = "";
			string strErstelltAm = "";
			string strLetzteAenderungAm = "";
			string strKummer = "";
			string strProjekt = "";
			string strKommissonsNummer = "";
			string strBearbeiter = "";
			string strErstellung = "";
			string strErsteAenderung = "";
			string strZweiteAenderung = "";
			string strDritteAenderung = "";
			string strBemerkungErsteAenderung = "";
			string strBemerkungZweiteAenderung = "";
			string strBemerkungDritteAenderung = "";
			string strKommentar = "";

			// Projektstatistik... -- Ausgabe
			try
			{
				// All project properties are read inside one try; the manufacturer comes from
				// Kennwerte, all others from Eigenschaften, always through the Wert item of the
				// named entry.
				strFirma = caSaProjektInfo.Kennwerte.Find("Hersteller").GetItemString("Wert");
				strProjektname = caSaProjektInfo.Eigenschaften.Find("Projektname").GetItemString("Wert");
				strVerzeichnis = caSaProjektInfo.Eigenschaften.Find("Projektverzeichnis").GetItemString("Wert");
				strErstelltAm = caSaProjektInfo.Eigenschaften.Find("Created").GetItemString("Wert");
				strLetzteAenderungAm = caSaProjektInfo.Eigenschaften.Find("Modified").GetItemString("Wert");
				strKummer = caSaProjektInfo.Eigenschaften.Find("Kunde").GetItemString("Wert");
				strProjekt = caSaProjektInfo.Eigenschaften.Find("Projekt").GetItemString("Wert");
				strKommissonsNummer = caSaProjektInfo.Eigenschaften.Find("Komm_nr").GetItemString("Wert");
				strBearbeiter = caSaProjektInfo.Eigenschaften.Find("Bearbeiter").GetItemString("Wert");
				strErstellung = caSaProjektInfo.Eigenschaften.Find("Erstellung").GetItemString("Wert");
				strErsteAenderung = caSaProjektInfo.Eigenschaften.Find("Change1").GetItemString("Wert");
				strBemerkungErsteAenderung = caSaProjektInfo.Eigenschaften.Find("Change1Comment").GetItemString("Wert");
				strZweiteAenderung = caSaProjektInfo.Eigenschaften.Find("Change2").GetItemString("Wert");
				strBemerkungZweiteAenderung = caSaProjektInfo.Eigenschaften.Find("Change2Comment").GetItemString("Wert");
				strDritteAenderung = caSaProjektInfo.Eigenschaften.Find("Change3").GetItemString("Wert");
				strBemerkungDritteAenderung = caSaProjektInfo.Eigenschaften.Find("Change3Comment").GetItemString("Wert");
				strKommentar = caSaProjektInfo.Eigenschaften.Find("Kommentar").GetItemString("Wert");
			}
			catch (Exception ex)
			{
				// Because the texts are assigned only after this block, an exception here leaves
				// the document without any project texts and ends the build.
				throw ex;
			}
			// The company element is created from the Firma label entry, but its text is replaced
			// with the manufacturer value read above.
			documentationDoc.projectInformation.company.text = strFirma;
			documentationDoc.projectInformation.projectNameValue.text = strProjektname;
			documentationDoc.projectInformation.projectPathValue.text = strVerzeichnis;
			documentationDoc.projectInformation.dateOfCreationValue.text = strErstelltAm;
			documentationDoc.projectInformation.lastChangeValue.text = strLetzteAenderungAm;
			documentationDoc.projectInformation.customerValue.text = strKummer;
			documentationDoc.projectInformation.projectValue.text = strProjekt;
			documentationDoc.projectInformation.commisionNumberValue.text = strKommissonsNummer;
			documentationDoc.projectInformation.workerValue.text = strBearbeiter;
			documentationDoc.projectInformation.createdValue.text = strErstellung;
			documentationDoc.projectInformation.firstChangeValue.text = strErsteAenderung;
			documentationDoc.projectInformation.firstChangeAnotationValue.text = strBemerkungErsteAenderung;
			documentationDoc.projectInformation.secondChangeValue.text = strZweiteAenderung;
			documentationDoc.projectInformation.secondChangeAnotationValue.text = strBemerkungZweiteAenderung;
			documentationDoc.projectInformation.thirdChangeValue.text = strDritteAenderung;
			documentationDoc.projectInformation.thirdChangeAnotationValue.text = strBemerkungDritteAenderung;
			documentationDoc.projectInformation.commentValue.text = strKommentar;
			// These five values are the project-wide counts from analizeProject, written before
			// the station loop reuses the same variables.
			documentationDoc.projectInformation.automationStationValue.text = numAS.ToString();
			documentationDoc.projectInformation.centralUnitValue.text = numZG.ToString();
			documentationDoc.projectInformation.underStationValue.text = numUS.ToString();
			documentationDoc.projectInformation.operationUnitValue.text = numOG.ToString();
			documentationDoc.projectInformation.modbusUnitsValue.text = numMGW.ToString();

            // Schedules and calendars are counted across the whole plant; in the station loop only
            // the schedule count is replaced.
            documentationDoc.projectInformation.timeprogrammCountValue.text = caPlant.FbCfg.Schedule.Count.ToString();
            documentationDoc.projectInformation.calendarCountValue.text = caPlant.FbCfg.Calendar.Count.ToString();
            // The hardware node list is built once from the global hardware root and is queried
            // both for the project and for each station below.
            HwNode rootNode = Globals.HwRoot as HwNode;
			HwNodeList aHwNodeList = new HwNodeList(rootNode);

			// At project level the statistics are asked for with station 0 or no station at all;
			// stations numbered 0 are left out of the station loop, so 0 never stands for a real
			// station there.
			documentationDoc.projectInformation.universalInputValue.text = aHwNodeList.getUEStatistics();
			// The two binary input figures differ only in the filter name passed, FilterFixedBE
			// for one and AllBE for the other.
			documentationDoc.projectInformation.binInputValue.text = aHwNodeList.getBEStatistics(0, "FilterFixedBE");
			documentationDoc.projectInformation.binaereingaengeInsgesamtWert.text = aHwNodeList.getBEStatistics(0, "AllBE");
			// Universal input figures per signal kind are picked by the filter string: PT1000,
			// PT100, VOLTAGE, RESISTANCE or CURRENT.
			documentationDoc.projectInformation.pT1000EingaengeWert.text = aHwNodeList.getUEStatistics(0, "PT1000");
			documentationDoc.projectInformation.pT100EingaengeWert.text = aHwNodeList.getUEStatistics(0, "PT100");
			documentationDoc.projectInformation.spannungseingaengeWert.text = aHwNodeList.getUEStatistics(0, "VOLTAGE");
			documentationDoc.projectInformation.widerstandseingaengeWert.text = aHwNodeList.getUEStatistics(0, "RESISTANCE");
			documentationDoc.projectInformation.stromeingaengeWert.text = aHwNodeList.getUEStatistics(0, "CURRENT");

			// Output statistics use dedicated methods per kind; their overloads with a station
			// number are used in the loop.
			documentationDoc.projectInformation.analogOutputValue.text = aHwNodeList.getAAStatistics();
			documentationDoc.projectInformation.spannungsOutputValue.text = aHwNodeList.getAASpannungsStatistics();
			documentationDoc.projectInformation.stromOutputValue.text = aHwNodeList.getAAStromStatistics();
			documentationDoc.projectInformation.binaryOutputValue.text = aHwNodeList.getBAStatistics();

            // For BACnet projects a translated suffix in parentheses is appended to the project
            // name value; this text element is also the headline of both tree roots built further
            // down.
            if (Globals.BACnetProject)
            {
                documentationDoc.projectInformation.projectNameValue.text += " (" + LangUtils.Translate("$BACnetPro") + ")";
            }
            //Funktionsbausteine
            int numFB = caPlant.FbCfg.FB.CountAllFBsInPlanListe(null, typeof(XML_Fb));
            // A null plan filter counts function blocks of type XML_Fb in all plans of the
            // project.
            documentationDoc.projectInformation.functionBlocksValue.text = numFB.ToString();

            //Ein/Ausgänge
            Hashtable htInOut = caPlant.FbCfg.FB.GetAllIOsInPlanTable(null);

            // cntOutOfStation counts the linked IO entries whose function block ID is a key of
            // htInOut; with 40 IOs in htInOut of which 6 are linked this way, the text shows 40
            // and 6.
            int cntOutOfStation = 0;
            HwInfo hw = new HwInfo();
					// A new HwInfo is created for this lookup, and every linked IO entry is tested
					// against the table of IOs in the plans.
					List<EaInfo> eaInfoList = hw.FindLinkedEa();
					foreach(EaInfo info in eaInfoList)
            {
                // The FbID is cast to int because htInOut is a non-generic Hashtable, where a key
                // only matches when its boxed type matches too.
                if (htInOut.ContainsKey((int)info.FbID))
                    cntOutOfStation++;
            }
					int cntInStation = htInOut.Count - cntOutOfStation;
            // The IO text is produced from the translated format with the total number of IOs and
            // the number of linked ones.
            documentationDoc.projectInformation.inputOutputCountValue.text =
                LangUtils.Translate("GrafPro.NumChildIOs_Format", htInOut.Count.ToString(), cntOutOfStation.ToString());

            // Signale und Parameter für das Gesamtprojekt:
            Hashtable htAutomatFbIDs = new Hashtable();
            // htAutomatFbIDs maps each CPU ID, boxed as uint, to its station number; a repeated ID
            // keeps the first station, since Hashtable.Add would throw on a duplicate key.
            CpuInfoList aCpuInfoList = new CpuInfoList();
            foreach (CpuInfo aCpuInfo in aCpuInfoList.CpuListe)
            {
                uint automatStation = aCpuInfo.Station;
                if (!htAutomatFbIDs.ContainsKey((uint)aCpuInfo.ID))
                    htAutomatFbIDs.Add((uint)aCpuInfo.ID, aCpuInfo.Station);
            }
            // The CPU-to-station table is turned into a plan-to-station table and then filtered
            // with station 0, which yields the plan IDs used for the project-wide counts.
            Hashtable htPlanIDs = caPlant.FbCfg.PM.FilterTabPlanIDs(0, caPlant.FbCfg.PM.CreateTabPlanIDtoStationNr(htAutomatFbIDs), "ConvertToInt");
            // htModbusFbIDs is used as a set: each distinct IDLink of the Modbus datapoint list is
            // a key with a null value, and the check avoids the exception Add throws on a
            // duplicate key.
            Hashtable htModbusFbIDs = new Hashtable();
            List<ModbusDpkt> modbusDatenpunkte = SaHwTabUtils.ModbusListe();
            foreach (ModbusDpkt objHash in modbusDatenpunkte)
            {
                if (!htModbusFbIDs.ContainsKey(objHash.IDLink))
                    htModbusFbIDs.Add(objHash.IDLink, null);
            }
            int numAllSigsAS = 0, numAllSigsBS = 0, numAllSigsMS = 0, numAllSigsRefT = 0;
            // The four signal totals come back through out parameters, and the returned table is
            // handed to CountMoreFromSig together with the plan and Modbus sets to get the further
            // counts per signal kind.
            Hashtable ht = caPlant.FbCfg.SIG.CountAllSigInPlanListe(
                out numAllSigsAS, out numAllSigsBS, out numAllSigsMS, out numAllSigsRefT, htPlanIDs);
            ResultExtendingSigCount csm = caPlant.FbCfg.SIG.CountMoreFromSig(ht, htPlanIDs, htModbusFbIDs);
            // Analog and binary signals fill a seven-argument format with the total followed by
            // six detail counts; multi-valued signals use a different format with the total and
            // four details.
            documentationDoc.projectInformation.anzahlSignaleAnalogWert.text =
                LangUtils.Translate("$PDFSignalOderParameterInfo", 
                numAllSigsAS.ToString(), 
                csm.AS_export.ToString(), 
                csm.AS_ueberwachung.ToString(), 
                csm.AS_archCPU.ToString(), 
                csm.AS_archGLT.ToString(), 
                csm.AS_bacnet.ToString(), 
                csm.AS_modbus.ToString());
            documentationDoc.projectInformation.anzahlSignaleBinaerWert.text =
                LangUtils.Translate("$PDFSignalOderParameterInfo",
                numAllSigsBS.ToString(), 
                csm.BS_export.ToString(), 
                csm.BS_ueberwachung.ToString(), 
                csm.BS_archCPU.ToString(), 
                csm.BS_archGLT.ToString(),
                csm.BS_bacnet.ToString(), 
                csm.BS_modbus.ToString());
            documentationDoc.projectInformation.anzahlSignaleMehrwertigWert.text = 
                LangUtils.Translate("$PDFAnzahlSignaleMehrwertigWert", 
                numAllSigsMS.ToString(),
                csm.MS_export.ToString(), 
                csm.MS_archCPU.ToString(), 
                csm.MS_bacnet.ToString(), 
                csm.MS_modbus.ToString());

            int numAllParsAP = 0, numAllParsBP = 0, numAllParsMP = 0, numAllParsALP = 0, numAllParsBLP = 0, numAllParsMLP = 0;
            // The six parameter totals come back through out parameters in the order analog,
            // binary, multi-valued, then analog, binary and multi-valued list parameters; the
            // false flag is passed unchanged in the station loop as well.
            Hashtable htp = caPlant.FbCfg.PARA.CountAllParaInPlanListe(
                out numAllParsAP, out numAllParsBP, out numAllParsMP, out numAllParsALP, out numAllParsBLP, out numAllParsMLP, 
                htPlanIDs, false);
            ResultExtendingParaCount cpm = caPlant.FbCfg.PARA.CountMoreFromPara(htp, htPlanIDs, htModbusFbIDs);
            // Analog and binary parameters fill a five-argument format with the total and four
            // detail counts, multi-valued parameters a four-argument one, and list parameters a
            // three-argument one.
            documentationDoc.projectInformation.anzahlParameterAnalogWert.text = 
                LangUtils.Translate("$PDFAnzahlSignaleMehrwertigWert",
                numAllParsAP.ToString(), 
                cpm.AP_export.ToString(), 
                cpm.AP_archGLT.ToString(), 
                cpm.AP_bacnet.ToString(), 
                cpm.AP_modbus.ToString());
            documentationDoc.projectInformation.anzahlParameterBinaerWert.text = 
                LangUtils.Translate("$PDFAnzahlSignaleMehrwertigWert", 
                numAllParsBP.ToString(), 
                cpm.BP_export.ToString(), 
                cpm.BP_archGLT.ToString(), 
                cpm.BP_bacnet.ToString(), 
                cpm.BP_modbus.ToString());
            documentationDoc.projectInformation.anzahlParameterMehrwertigWert.text = 
                LangUtils.Translate("$PDFAnzahlParameterMehrwertigWert", 
                numAllParsMP.ToString(), 
                cpm.MP_export.ToString(), 
                cpm.MP_bacnet.ToString(), 
                cpm.MP_modbus.ToString());
            documentationDoc.projectInformation.anzahlListenparameterAnalogWert.text = 
                LangUtils.Translate("$PDFAnzahlListenparameterWert",
                numAllParsALP.ToString(), 
                cpm.ALP_export.ToString(), 
                cpm.ALP_modbus.ToString());
            documentationDoc.projectInformation.anzahlListenparameterBinaerWert.text = 
                LangUtils.Translate("$PDFAnzahlListenparameterWert", 
                numAllParsBLP.ToString(), 
                cpm.BLP_export.ToString(), 
                cpm.BLP_modbus.ToString());
            documentationDoc.projectInformation.anzahlListenparameterMehrwertigWert.text =
                LangUtils.Translate("$PDFAnzahlListenparameterWert", 
                numAllParsMLP.ToString(), 
                cpm.MLP_export.ToString(), 
                cpm.MLP_modbus.ToString());

            // The switching time reference text uses the reference total from the signal count
            // above and four of its detail counts.
            documentationDoc.projectInformation.switchingTimeReferenceValue.text = 
                LangUtils.Translate("$PDFSignalRefTInfo",
                numAllSigsRefT.ToString(), 
                csm.REF_T_export.ToString(), 
                csm.REF_T_ueberwachung.ToString(), 
                csm.REF_T_archCPU.ToString(), 
                csm.REF_T_archGLT.ToString());

            // Both Modbus reference counters are passed by ref and filled by
            // CountAllModbusReferenceInPlanListe; a null plan filter counts across the whole
            // project.
            int modbusReferences = 0, numUsedModbusReferences = 0;
            caPlant.FbCfg.AdminObj.CountAllModbusReferenceInPlanListe(ref modbusReferences, ref numUsedModbusReferences, null, false);
            // The text shows the number of used references first and the total second.
            documentationDoc.projectInformation.modbusReferenceCountValue.text =
                LangUtils.Translate("GrafPro.NumChildModbus_Format", numUsedModbusReferences.ToString(), modbusReferences.ToString());
            uint anzahlEinzelwerteAusgang = 0, anzahlMulitplexAusgang = 0;
            // The two Modbus datapoint counts come back as unsigned values and are shown through
            // the translated M_HoldingsCoils format.
            caHwInfo.GetAllModbusDpkt(out anzahlEinzelwerteAusgang, out anzahlMulitplexAusgang);
            string strMD = LangUtils.Translate("M_HoldingsCoils",
              anzahlEinzelwerteAusgang.ToString(), anzahlMulitplexAusgang.ToString());
            documentationDoc.projectInformation.modbusDatapointsValue.text = strMD;

            // Statistiken für alle Stationen (nicht nur die aktuelle) für das resultierende Dokument
            List<uint> stationNrList = new List<uint>();
            // stationIdList maps station number to automation station ID; SortedList.Add throws on
            // a repeated station number, so two automation stations with the same nonzero number
            // would stop the build here.
            SortedList<uint, uint> stationIdList = new SortedList<uint, uint>();
            foreach (AsInfo aAsInfo in HwInfo.AsListe)
            {
                // Automation stations with station number 0 are skipped and get no block of their
                // own.
                if (aAsInfo.m_Station != 0)
                {
                    stationNrList.Add(aAsInfo.m_Station);
                    stationIdList.Add(aAsInfo.m_Station, aAsInfo.m_ID);
                }
            }
            // Sorting makes the station blocks appear in ascending station number, for example 3,
            // 7, 12, regardless of the order of the station list.
            stationNrList.Sort();
            foreach (uint aStationNumber in stationNrList)
            {

                // Each station block starts as a copy of the project information; fields not
                // reassigned in this loop, such as the company or the calendar count, keep
                // whatever the copy gave them.
                CPDFDocumentationProjectInformation documentationDocStationInformation = documentationDoc.projectInformation.copy();
                CCommonManagerFunctions.analizeProject(caHwInfo, stationIdList[aStationNumber],
                    out numAS, out numZG, out numUS, out numOG, out numMGW);
                // analizeProject is called with the station's ID, and only the substation,
                // operator unit and Modbus unit counts are taken over into the station block.
                documentationDocStationInformation.underStationValue.text = numUS.ToString();
                documentationDocStationInformation.operationUnitValue.text = numOG.ToString();
                documentationDocStationInformation.modbusUnitsValue.text = numMGW.ToString();

                // The earlier plan table is cleared before being replaced; all project-wide texts
                // were already formatted, so clearing it no longer changes any of them.
                if (htPlanIDs != null)
                {
                    htPlanIDs.Clear();
                }
                // The plan filter now uses the station number, so all following counts in this
                // loop body cover only the plans of this station.
                htPlanIDs = caPlant.FbCfg.PM.FilterTabPlanIDs(aStationNumber, caPlant.FbCfg.PM.CreateTabPlanIDtoStationNr(htAutomatFbIDs), "ConvertToInt");

                // The overview heading gets its own element from
                // ProjektübersichtAutomationsstation, and its text is the translated label of that
                // entry with the station number passed as the format argument.
                documentationDocStationInformation.projectOverview =
                    CCommonManagerFunctions.makeTextElement(spezProjectInformation.Find("ProjektübersichtAutomationsstation"));
                documentationDocStationInformation.projectOverview.text = LangUtils.Translate(
                    spezProjectInformation.Find("ProjektübersichtAutomationsstation").GetItemString("Bezeichnung"),
                    aStationNumber.ToString());
                // Universaleingänge:
                documentationDocStationInformation.universalInputValue.text = aHwNodeList.getUEStatistics(aStationNumber, "");
                // Binäreingänge:
                documentationDocStationInformation.binInputValue.text = aHwNodeList.getBEStatistics(aStationNumber, "FilterFixedBE");
                // Input and output statistics repeat the project-level calls with the station
                // number in place of 0.
                documentationDocStationInformation.binaereingaengeInsgesamtWert.text = aHwNodeList.getBEStatistics(aStationNumber, "AllBE");
                // PT1000-Eingänge:
                documentationDocStationInformation.pT1000EingaengeWert.text = aHwNodeList.getUEStatistics(aStationNumber, "PT1000");
                // PT100-Eingänge:
                documentationDocStationInformation.pT100EingaengeWert.text = aHwNodeList.getUEStatistics(aStationNumber, "PT100");
                // Spannungseingänge:
                documentationDocStationInformation.spannungseingaengeWert.text = aHwNodeList.getUEStatistics(aStationNumber, "VOLTAGE");
                // Widerstandseingänge:
                documentationDocStationInformation.widerstandseingaengeWert.text = aHwNodeList.getUEStatistics(aStationNumber, "RESISTANCE");
                // Stromeingänge:
                documentationDocStationInformation.stromeingaengeWert.text = aHwNodeList.getUEStatistics(aStationNumber, "CURRENT");

                // Analogausgänge:
                documentationDocStationInformation.analogOutputValue.text = aHwNodeList.getAAStatistics(aStationNumber);
                // Spannungsausgänge:
                documentationDocStationInformation.spannungsOutputValue.text = aHwNodeList.getAASpannungsStatistics(aStationNumber);
                // Stromausgänge:
                documentationDocStationInformation.stromOutputValue.text = aHwNodeList.getAAStromStatistics(aStationNumber);
                // Binärausgänge:
                documentationDocStationInformation.binaryOutputValue.text = aHwNodeList.getBAStatistics(aStationNumber);

                // Funktionsbausteine:
                numFB = caPlant.FbCfg.FB.CountAllFBsInPlanListe(htPlanIDs, typeof(XML_Fb));
                // numFB is reused; counting with the station's plan filter limits the function
                // blocks to that station.
                documentationDocStationInformation.functionBlocksValue.text = numFB.ToString();

                // Ein/Ausgänge:
                htInOut.Clear();
                // The old IO table is cleared and replaced by the IOs in the station's plans, and
                // the linked IO entries are matched against it exactly as at project level.
                htInOut = caPlant.FbCfg.FB.GetAllIOsInPlanTable(htPlanIDs);

                // The linked-IO counter starts at zero for each station so counts from earlier
                // stations are not carried over.
                int cntOutOfStation2 = 0;
                hw = new HwInfo();
				eaInfoList = hw.FindLinkedEa();
				foreach(EaInfo info in eaInfoList)
				{
					// The same int cast as at project level is needed for the Hashtable key to
					// match.
					if (htInOut.ContainsKey((int)info.FbID))
						cntOutOfStation2++;
				}
								int cntInStation2 = htInOut.Count - cntOutOfStation2;
                documentationDocStationInformation.inputOutputCountValue.text =
                    LangUtils.Translate("GrafPro.NumChildIOs_Format", htInOut.Count.ToString(), cntOutOfStation2.ToString());

                // Signale und Parameter für die Automatisierungsstation:
                ht.Clear();
                // The previous result table is cleared and the signal totals are recounted for the
                // station's plans, with the same Modbus set as for the whole project.
                ht = caPlant.FbCfg.SIG.CountAllSigInPlanListe(
                    out numAllSigsAS, out numAllSigsBS, out numAllSigsMS, out numAllSigsRefT, htPlanIDs);
                // The detail counts must be taken from the newly returned table, since the tables
                // from the project level and from earlier stations have been cleared.
                csm = caPlant.FbCfg.SIG.CountMoreFromSig(ht, htPlanIDs, htModbusFbIDs);

                documentationDocStationInformation.anzahlSignaleAnalogWert.text =
                    LangUtils.Translate("$PDFSignalOderParameterInfo",
                    numAllSigsAS.ToString(), 
                    csm.AS_export.ToString(), 
                    csm.AS_ueberwachung.ToString(), 
                    csm.AS_archCPU.ToString(),
                    csm.AS_archGLT.ToString(), 
                    csm.AS_bacnet.ToString(), 
                    csm.AS_modbus.ToString());
                documentationDocStationInformation.anzahlSignaleBinaerWert.text =
                    LangUtils.Translate("$PDFSignalOderParameterInfo", 
                    numAllSigsBS.ToString(), 
                    csm.BS_export.ToString(), 
                    csm.BS_ueberwachung.ToString(), 
                    csm.BS_archCPU.ToString(),
                    csm.BS_archGLT.ToString(), 
                    csm.BS_bacnet.ToString(), 
                    csm.BS_modbus.ToString());
                documentationDocStationInformation.anzahlSignaleMehrwertigWert.text =
                    LangUtils.Translate("$PDFAnzahlSignaleMehrwertigWert", 
                    numAllSigsMS.ToString(), 
                    csm.MS_export.ToString(), 
                    csm.MS_archCPU.ToString(), 
                    csm.MS_bacnet.ToString(), 
                    csm.MS_modbus.ToString());

                // Parameters are recounted the same way as signals: clear the old table, count for
                // the station's plans, then derive the detail counts.
                htp.Clear();
                htp = caPlant.FbCfg.PARA.CountAllParaInPlanListe(
                    out numAllParsAP, out numAllParsBP, out numAllParsMP, out numAllParsALP, out numAllParsBLP, out numAllParsMLP, 
                    htPlanIDs, false);
                // The station parameter texts use the same formats and argument order as the
                // project-level texts, so both kinds of block line up in the document.
                cpm = caPlant.FbCfg.PARA.CountMoreFromPara(htp, htPlanIDs, htModbusFbIDs);

                documentationDocStationInformation.anzahlParameterAnalogWert.text = 
                    LangUtils.Translate("$PDFAnzahlSignaleMehrwertigWert",
                    numAllParsAP.ToString(), 
                    cpm.AP_export.ToString(), 
                    cpm.AP_archGLT.ToString(), 
                    cpm.AP_bacnet.ToString(), 
                    cpm.AP_modbus.ToString());
                documentationDocStationInformation.anzahlParameterBinaerWert.text = 
                    LangUtils.Translate("$PDFAnzahlSignaleMehrwertigWert", 
                    numAllParsBP.ToString(), 
                    cpm.BP_export.ToString(), 
                    cpm.BP_archGLT.ToString(), 
                    cpm.BP_bacnet.ToString(), 
                    cpm.BP_modbus.ToString());
                documentationDocStationInformation.anzahlParameterMehrwertigWert.text = 
                    LangUtils.Translate("$PDFAnzahlParameterMehrwertigWert", 
                    numAllParsMP.ToString(), 
                    cpm.MP_export.ToString(), 
                    cpm.MP_bacnet.ToString(), 
                    cpm.MP_modbus.ToString());
                documentationDocStationInformation.anzahlListenparameterAnalogWert.text = 
                    LangUtils.Translate("$PDFAnzahlListenparameterWert", 
                    numAllParsALP.ToString(), 
                    cpm.ALP_export.ToString(), 
                    cpm.ALP_modbus.ToString());
                documentationDocStationInformation.anzahlListenparameterBinaerWert.text =
                    LangUtils.Translate("$PDFAnzahlListenparameterWert",
                    numAllParsBLP.ToString(), 
                    cpm.BLP_export.ToString(), 
                    cpm.BLP_modbus.ToString());
                documentationDocStationInformation.anzahlListenparameterMehrwertigWert.text =
                    LangUtils.Translate("$PDFAnzahlListenparameterWert",
                    numAllParsMLP.ToString(), 
                    cpm.MLP_export.ToString(), 
                    cpm.MLP_modbus.ToString());
                documentationDocStationInformation.switchingTimeReferenceValue.text = 
                    LangUtils.Translate("$PDFSignalRefTInfo",
                    numAllSigsRefT.ToString(), 
                    csm.REF_T_export.ToString(), 
                    csm.REF_T_ueberwachung.ToString(), 
                    csm.REF_T_archCPU.ToString(), 
                    csm.REF_T_archGLT.ToString());

                // Zeitschaltprogramme und Zeitreferenzen
                documentationDocStationInformation.timeprogrammCountValue.text = 
                    caPlant.FbCfg.Schedule.GetTabAllScheduleFromStation(aStationNumber, false).Count.ToString();

                // The reference counters are passed by ref again, this time with the station's
                // plan filter.
                caPlant.FbCfg.AdminObj.CountAllModbusReferenceInPlanListe(ref modbusReferences, ref numUsedModbusReferences, htPlanIDs, false);
                documentationDocStationInformation.modbusReferenceCountValue.text = 
                    LangUtils.Translate("GrafPro.NumChildModbus_Format", numUsedModbusReferences.ToString(), modbusReferences.ToString());
                // The overload with the plan table limits the Modbus datapoint counts to this
                // station.
                caHwInfo.GetAllModbusDpkt(out anzahlEinzelwerteAusgang, out anzahlMulitplexAusgang, htPlanIDs);
                strMD = LangUtils.Translate("M_HoldingsCoils", 
                    anzahlEinzelwerteAusgang.ToString(), 
                    anzahlMulitplexAusgang.ToString());
                documentationDocStationInformation.modbusDatapointsValue.text = strMD;
                // The finished block is appended, so the station blocks stay in the sorted order
                // of stationNrList.
                documentationDoc.stationInformation.Add(documentationDocStationInformation);
            }
            // Prozessmodell
						List<CSaGProItemFbProzessModell> treeElements = caPlant.FbCfg.PM.SortTreePosList();


			//Prozessbaum in dem Markupdokument anlegen
			documentationDoc.addTreeItem(
				TTreeItemType.processModel,
				new CPDFDocumentationTreeItem(0,
					TTreeItemIcon.plant,
					null,
					documentationDoc.projectInformation.projectNameValue,
					documentationDoc.projectInformation.commentValue));

			//TreeItems im PDF erzeugen aus den Items des DataModells
			foreach (CSaGProItemFbProzessModell objItem in treeElements)
			{
				// Process items are added in the order of SortTreePosList right after the root
				// item, which is built from the project name and comment value elements and has
				// indentation 0 and the plant icon.
				documentationDoc.addTreeItem(
					TTreeItemType.processModel,
					this.makeProcessTreeItem(caHwInfo, spezTreeItems, objItem));
			}

			//Hardwarebaum in dem Markupdokument anlegen
						ArrayList hardwareModelItems = caPlant.HwCfg.HW.SortTreePosList();
						
			// The hardware tree gets its own root item built from the same project name and
			// comment elements, before the items of the hardware model are added.
			documentationDoc.addTreeItem(
				TTreeItemType.hardwareModel,
				new CPDFDocumentationTreeItem(0,
					TTreeItemIcon.plant,
					null, /*Verweis in das PDF*/
					documentationDoc.projectInformation.projectNameValue,
					documentationDoc.projectInformation.commentValue));

			
			//TreeItems im PDF erzeugen aus den Items des DataModells
			foreach (HwModellItem objItem in hardwareModelItems)
			{
								// Hardware items are added in the order of the hardware model's
								// SortTreePosList; each is built by makeHardwareTreeItem.
								documentationDoc.addTreeItem(TTreeItemType.hardwareModel,
					this.makeHardwareTreeItem(caHwInfo, spezTreeItems, objItem));
			}

			// Only the file name part of the path goes into the footer, so "out\Plant_Doku.pdf"
			// shows as "Plant_Doku.pdf".
			try
			{
				//Dateiname ermitteln
				a_strFilePath = Path.GetFileName(a_strFilePath);
				//Dateinamen in dem Seitenfuß setzen
				//Footer setzen
				CPDFBaseDocumentFooter documentFooter = 
					new CPDFBaseDocumentFooter("", defaultFont, 
					THorizontalAlignment.Left, 
					TVertikalAlignment.Bottom);
				// The footer title and page elements get their layout from the Fusszeile
				// specification, and the footer uses the same default font as the document.
				documentFooter.title = CCommonManagerFunctions.makeTextElement(spezFooter.Find("Fusszeilentitel"));
				documentFooter.title.text = a_strFilePath;
				documentFooter.page = CCommonManagerFunctions.makeTextElement(spezFooter.Find("Seite"));
				// Day, month and year of the current date are joined with dots, without leading
				// zeros, followed by six spaces and the page text from the specification.
				documentFooter.page.text = DateTime.Now.Day+"."+DateTime.Now.Month+"."+DateTime.Now.Year+"      "+
					documentFooter.page.text;
				documentationDoc.documentFooter = documentFooter;
			}
			catch (Exception ex)
			{
				throw ex;
			}
			// The document is returned to startRenderDocument without being rendered; it holds
			// everything the renderer needs.
			return documentationDoc;
		}

		#endregion

		#region OVERRIDED METHODS

		/// <summary>
		/// Runs the whole output in order: settle the path, build the document, render it to that
		/// path.
		/// </summary>
		internal override void startRenderDocument()
		{
			//Dateinamen festlegen wenn es noch nicht gemacht wurde.
			if (m_strPath == null)
			{
				// Only a null path triggers getDokumentationPath, which also stores its result in
				// m_strPath, so a path given at construction is used as it is.
				m_strPath = getDokumentationPath();
			}
			//Document erstellen
			CPDFDocumentationDocument aDocument = this.makeDocument(m_strPath);
			// A null document means no current project; the method returns without writing a file.
			if (aDocument == null)
				return;
			try
			{
				// The renderer given to the document's constructor in makeDocument writes the PDF
				// to m_strPath.
				aDocument.render(m_strPath);
			}
			catch (Exception Ex)
			{
				// Rendering errors are rethrown to the caller of startRenderDocument; nothing is
				// caught or reported here.
				throw Ex;
			}
		}

		#endregion

	}

}
