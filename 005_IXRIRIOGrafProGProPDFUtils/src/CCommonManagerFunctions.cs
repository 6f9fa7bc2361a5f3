/*
 * Static helpers that turn print-configuration XML into PDF layout objects and gather project
 * counts for printed lists. getXmlSpezification picks one XML file by list type, finds a named
 * section and loads it into a property list. getOutputPath reads that file's "Setup" section to
 * build and create an export folder, while makeTextElement and makeColumnElement turn single
 * properties into text, font and alignment objects. Other methods count stations, devices, Modbus
 * data points and IO entries from the hardware info, and makeValidPath cleans a target path and
 * deletes an existing PDF of the same name. Most errors are logged and shown in a message box, and
 * the caller gets null or a fallback value, while makeValidPath throws instead.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Xml;
using System.Windows.Forms;
using System.IO;


using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.EventLog;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.E33_Utils.GrafPro.Interface;


using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.GrafPro.GProPDFBaseObjects;
using IXRIRIO.GrafPro.GProPDFPrintUtils;
using IXRIRIO.GrafPro.GProPDFTimeprogrammList;
using IXRIRIO.GrafPro.BACnetTimeprogrammParser;
using IXRIRIO.GrafPro.HwUtils;

namespace IXRIRIO.GrafPro.GProPDFUtils
{
    /// <summary>
    /// Holds no fields; every method works only from its arguments, the current project and the
    /// static hardware lists, so the calls can be made in any order.
    /// </summary>
    internal static class CCommonManagerFunctions
    {
        /// <summary>
        ///     Hilfsfunktion, um die Schriftspezifikationen aus einem Property-Objekt in CPDFBaseTableColumn-Objekte umzuwandeln.
        /// </summary>
        /// <param name="a_Property">Property-Objekt</param>
        /// <returns>CPDFBaseTableColumn-Objekt</returns>
        public static CPDFBaseTableColumn makeColumnElement(SaProperty a_Property)
        {
            // Text, font and alignment come from makeTextElement, so a property whose keys cannot
            // be read yields null here as well, before any width is parsed.
            CPDFBaseTextElement textElement = CCommonManagerFunctions.makeTextElement(a_Property);
            if (textElement == null) return null;

            // The column is created with 1.0 as its width argument, and that value stands until
            // "Breite" is parsed below.
            CPDFBaseTableColumn col = new CPDFBaseTableColumn(textElement.text, textElement.font,
                                                                textElement.vertikalAlignment, textElement.horizontalAlignment,
                                                                1.0f);

            float width;
            // Parsed with the invariant culture, so "12.5" is accepted but "12,5" fails. On
            // failure columnWidth is not assigned, so the column keeps what the constructor set
            // from 1.0; the error is logged and shown, but the column is still returned.
            if (float.TryParse(a_Property.GetItemString("Breite"), NumberStyles.Float, CultureInfo.InvariantCulture, out width))
            {
                col.columnWidth = width;
            }
            else
            {
                string strErrorLog = "Fehler in Funktion makeColumnElement() die Spaltenbreite (" + a_Property.GetItemString("Breite") + ")konnte nicht geparst werden.";
                SaEventLog.Do.WriteLog(MethodInfo.GetCurrentMethod(), EventLogEntryType.Error, strErrorLog);
                MessageBox.Show(strErrorLog, LangUtils.Translate("GrafPro.FullTitle"));
            }

            return col;
        }

        
        /// <summary>
        ///     Hilfsfunktion, um die Spezifikation für den Listenaufbau aus der Konfigurationsdatei auszulesen.
        /// </summary>
        /// <param name="a_XMLPropertyDocument">Listentyp, bei dem die Spezifikation ausgelesen werden soll</param>
        /// <param name="a_strListName">Name der Liste, bei dem die Spezifikation ausgelesen werden soll (z.B. "IO-Datenpunkt")</param>
        /// <returns>Die zurückgegebene PropertyList enthält die Paare Schlüssel + Wert in der in der Konfigurationsliste angegebenen Reihenfolge. </returns>
        internal static SaPropertyList getXmlSpezification(TXMLPropertyDocument a_XMLPropertyDocument, string a_strListName)
        {
            // Each file name below is appended with a leading backslash, so the result of XMLPfad
            // is used as a directory without a trailing separator.
            string strPath = DriveUtil.XMLPfad();

            // Ermittle den gewünschten Konfigurationsabschnitt:
            switch (a_XMLPropertyDocument)
            {
                case TXMLPropertyDocument.assignmentList:
                    {
                        strPath += "\\HWListendruck.xml"; 
                        break;
                    }
                case TXMLPropertyDocument.documentation:
                    {
                        strPath += "\\HwDokumentation.xml"; 
                        break;
                    }
                case TXMLPropertyDocument.List:
                    {
                        strPath += "\\ParamUndSigListenDruck.xml";
                        break;
                    }
                case TXMLPropertyDocument.assignmentPlan:
                    {
                        strPath += "\\VerschaltungsplanDruck.xml";
                        break;
                    }
                case TXMLPropertyDocument.timeprogrammAndCalendarList:
                    {
                        strPath += "\\ZeitprogrammUndKalenderDruck.xml";
                        break;
                    }
                case TXMLPropertyDocument.modbusDPList:
                    {
                        strPath += "\\ModbusDPListeDruck.xml"; 
                        break;
                    }
                case TXMLPropertyDocument.BACnetReferenceList:
                    {
                        strPath += "\\BACnetReferenzListeDruck.xml"; 
                        break;
                    }
                case TXMLPropertyDocument.BACnetObjectList:
                    {
                        strPath += "\\BACnetObjektListeDruck.xml";
                        break;
                    }
                case TXMLPropertyDocument.BACnetObjectPropertyList:
                    {
                        strPath += "\\BACnetObjektPropertyListeDruck.xml";
                        break;
                    }
                case TXMLPropertyDocument.parameterAquisitionList:
                    {
                        strPath += "\\HWParameterUebernahmeDruck.xml";
                        break;
                    }
                // An enum value with no file mapped is logged and shown, and null is returned
                // before any file is opened.
                default:
                    {
                        string strErrorMessage = "Fehler in Funktion IXRIRIO.GrafPro.GProPDFUtils.CCommonManagerFunctions.getxmlSpecification()";
                        SaEventLog.Do.WriteLog(MethodInfo.GetCurrentMethod(), EventLogEntryType.Error, strErrorMessage);
                        MessageBox.Show(strErrorMessage, LangUtils.Translate("GrafPro.FullTitle"));
                        return null;
                    }
            }

            //Lade den gewünschten Abschnitt:
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, loading does not fetch external resources such as DTDs or external
            // entities that the configuration file might reference.
            xmlDoc.XmlResolver = null;

            try
            {
                // The list is created before loading so that it can be returned empty when the
                // section is not found.
                SaPropertyList ptsResultList = new SaPropertyList();

                // A missing file or malformed XML throws here and is handled by the catch block
                // below, which returns null.
                xmlDoc.Load(strPath);

                // Suche in in der XML-Datei den Abschnitt des gewünschten Liste
                XmlNode xmlNodeRoot = xmlDoc;
                // The named section is searched for from the document root. If no node matches,
                // the empty list is returned, so callers can tell an error (null) apart from a
                // missing section (empty list).
                XmlNode xmlNode = XmlUtil.FindNodeByName(xmlNodeRoot, a_strListName);

                // Analysiere den rückgefundenen Abschnitt und lege die Werte in einer PropertyList ab.
                if (xmlNode != null)
                    ptsResultList.Init(xmlNode);

                return ptsResultList;
            }
            catch(Exception ex)
            {
                // The exception text is added only to the dialog. The event log gets just the file
                // path.
                string strErrorMessage = "Fehler beim Auswerten der XML-Datei" + strPath;
                SaEventLog.Do.WriteLog(MethodInfo.GetCurrentMethod(), EventLogEntryType.Error, strErrorMessage);
                MessageBox.Show(strErrorMessage + "\r\n" + ex.Message, LangUtils.Translate("GrafPro.FullTitle"));
                return null;
            }
        }

        /// <summary>
        ///  Hilfsfunktion, um den Schriftspezifikationen enthaltenen Informationen in ein CPDFTextElement umzuwandeln.
        /// </summary>
        /// <param name="a_Property">Enthält die Schriftspezifikation als Property-Objekte</param>
        /// <returns>Beinhaltet den string und die Schrift für einen Kopfzeileneinrag (auch Titel genannt).</returns>
        internal static CPDFBaseTextElement makeTextElement(SaProperty a_Property)
        {
            // These enum values stay in effect whenever a switch below meets an unknown string.
            // For example, a FontStyle of "ITALIC" leaves Normal, and an unknown vertical
            // alignment leaves Center.
            THorizontalAlignment horizontalAlignment = THorizontalAlignment.Left;
            TVertikalAlignment vertikalAlignment = TVertikalAlignment.Center;
            TFontFamilie fontFamilie = TFontFamilie.Arial;
            TFontStyle fontStyle = TFontStyle.Normal;

            string strInlineText = "";
            string strFontFamilie = "NON-SERIF";
            string strFontStyle = "NORMAL";
            string strHorizontalAlignment = "LEFT";
            string strVertikalAlignment = "BOTTOM";
            string strFontSize = "8";

            // All six keys are read in one block, so any exception from a single read, or from
            // ToUpper, returns null for the whole element. Uppercasing makes the matching below
            // case-insensitive: "bold" becomes "BOLD".
            try
            {
                strInlineText = a_Property.GetItemString("Bezeichnung");
                strFontFamilie = a_Property.GetItemString("FontFamilie").ToUpper();
                strFontStyle = a_Property.GetItemString("FontStyle").ToUpper();
                strHorizontalAlignment = a_Property.GetItemString("HorizontalAlignment").ToUpper();
                strVertikalAlignment = a_Property.GetItemString("VertikalAlignment").ToUpper();
                strFontSize = a_Property.GetItemString("FontSize");
            }
            catch (Exception ex)
            {
                string strErrorMessage = "Fehler in Funktion makeTextElemnt().\r\nEiner der Werte konnte nicht gelesen werden.";
                SaEventLog.Do.WriteLog(MethodInfo.GetCurrentMethod(), EventLogEntryType.Error, strErrorMessage);
                MessageBox.Show(strErrorMessage + "\r\n" + ex.Message, LangUtils.Translate("GrafPro.FullTitle"));
                return null;
            }

            // Suchen evtl. ein LCID dieses Textes in der Bezeichnung (z.B. "$HWListDrH3")
            // und dann diesen übersetzen
            string strText = strInlineText;
            // Only a leading "$" marks the text as a translation key. Any other text is printed
            // unchanged.
            if(strText.StartsWith("$")) // evtl. LCID gefunden!
                strText = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate(strText);

            // An unknown value does not stop the method. It shows a dialog and goes on, so one
            // faulty property can raise up to five separate messages: four from these switches and
            // one from the size parse.
            switch (strFontFamilie)
            {
                case "NON-SERIF":
                    {
                        fontFamilie = TFontFamilie.Arial;
                        break;
                    }
                case "SERIF":
                    {
                        fontFamilie = TFontFamilie.Times;
                        break;
                    }
                default:
                    {
                        string strErrorMessage = "Fehler in Funktion makeTextElemnt():\r\n" + "Der Wert \"" + strFontFamilie + "\" ist für die Eigenschaft \"FontFamilie\" nicht erlaubt.";
                        SaEventLog.Do.WriteLog(MethodInfo.GetCurrentMethod(), EventLogEntryType.Error, strErrorMessage);
                        MessageBox.Show(strErrorMessage, LangUtils.Translate("GrafPro.FullTitle"));
                        break;
                    }
            }
            // Only these three style names are recognised; styles cannot be combined in one value.
            switch (strFontStyle)
            {
                case "NORMAL":
                    {
                        fontStyle = TFontStyle.Normal;
                        break;
                    }
                case "BOLD":
                    {
                        fontStyle = TFontStyle.Bold;
                        break;
                    }
                case "UNDERLINE":
                    {
                        fontStyle = TFontStyle.Underline;
                        break;
                    }
                default:
                    {
                        string strErrorMessage = "Fehler in Funktion makeTextElemnt():\r\n" + "Der Wert \"" + strFontStyle + "\" ist für die Eigenschaft \"FontStyle\" nicht erlaubt.";
                        SaEventLog.Do.WriteLog(MethodInfo.GetCurrentMethod(), EventLogEntryType.Error, strErrorMessage);
                        MessageBox.Show(strErrorMessage, LangUtils.Translate("GrafPro.FullTitle"));
                        break;
                    }
            }
            // Same pattern as the font switches: an unmatched value keeps Left.
            switch (strHorizontalAlignment)
            {
                case "LEFT":
                    {
                        horizontalAlignment = THorizontalAlignment.Left;
                        break;
                    }
                case "CENTER":
                    {
                        horizontalAlignment = THorizontalAlignment.Center;
                        break;
                    }
                case "RIGHT":
                    {
                        horizontalAlignment = THorizontalAlignment.Right;
                        break;
                    }
                default:
                    {
                        string strErrorMessage = "Fehler in Funktion makeTextElemnt():\r\n" + "Der Wert \"" + strHorizontalAlignment + "\" ist für die Eigenschaft \"HorizontalAlignment\" nicht erlaubt.";
                        SaEventLog.Do.WriteLog(MethodInfo.GetCurrentMethod(), EventLogEntryType.Error, strErrorMessage);
                        MessageBox.Show(strErrorMessage, LangUtils.Translate("GrafPro.FullTitle"));
                        break;
                    }
            }
            // An unmatched value keeps the Center set at the top, not Bottom.
            switch (strVertikalAlignment)
            {
                case "TOP":
                    {
                        vertikalAlignment = TVertikalAlignment.Top;
                        break;
                    }
                case "CENTER":
                    {
                        vertikalAlignment = TVertikalAlignment.Center;
                        break;
                    }
                case "BOTTOM":
                    {
                        vertikalAlignment = TVertikalAlignment.Bottom;
                        break;
                    }
                default:
                    {
                        string strErrorMessage = "Fehler in Funktion makeTextElemnt():\r\n" + "Der Wert \"" + strVertikalAlignment + "\" ist für die Eigenschaft \"VertikalAlignment\" nicht erlaubt.";
                        SaEventLog.Do.WriteLog(MethodInfo.GetCurrentMethod(), EventLogEntryType.Error, strErrorMessage);
                        MessageBox.Show(strErrorMessage, LangUtils.Translate("GrafPro.FullTitle"));
                        break;
                    }
            }
            
            // Trace: "8" parses to 8.0 and "8.5" to 8.5. An empty string fails, the size stays
            // NaN, and the font and element are still built with that size.
            float size = float.NaN;
            // On failure the size is set back to NaN. The invariant culture requires "8.5", not
            // "8,5".
            if (!float.TryParse(strFontSize, NumberStyles.Float, CultureInfo.InvariantCulture, out size))
            {
                size = float.NaN;
                string strErrorMessage = "Fehler in Funktion makeTextElemnt():\r\n" +
                                            "Der Wert \"" + strFontSize + "\" ist für die Eigenschaft \"FontSize\" nicht erlaubt. Er konnte nicht in ein Wert des Typs float geparst werden.";
                SaEventLog.Do.WriteLog(MethodInfo.GetCurrentMethod(), EventLogEntryType.Error, strErrorMessage);
                MessageBox.Show(strErrorMessage, LangUtils.Translate("GrafPro.FullTitle"));
            }

            // Reached in every case where the reads succeeded, so the caller gets an element even
            // after the warnings above.
            CPDFBaseFont font = new CPDFBaseFont(fontFamilie, fontStyle, size);

            CPDFBaseTextElement textElement = new CPDFBaseTextElement(strText, font, vertikalAlignment, horizontalAlignment);

            return textElement;
        }

        /// <summary>
        /// Anhand von Werten in Xml-Konfigurationsdateien wird der Ort ermittelt wo der Druck abgelegt werden soll.
        /// Den Ort für die jeweilige Druckart, wird anlhand von der in der Konfig-Datei angegebenen Struktur gebildet.
        /// </summary>
        /// <param name="a_PropertyDocument">Gibt Auskunft über die angeforderte Listenart.</param>
        /// <returns>Exportpfad für den Druck</returns>
        internal static string getOutputPath(TXMLPropertyDocument a_PropertyDocument)
        {
            // Reads the "Setup" section from the same file that holds the list layout. Null means
            // the file itself could not be read, and that null is passed on.
            SaPropertyList configSetUpProperties = getXmlSpezification(a_PropertyDocument, "Setup");
            if (configSetUpProperties == null) return null;

            Anlage tmpProject = Daten.CurrentProjekt;
            // The output folder is always placed under the path of the project currently open.
            string strOutputPath = tmpProject.ProjektPfad; 

            // The configured value is appended with no separator added, so it must bring its own.
            // For example, a project path "X" and a value "\\Out" give "X\\Out".
            strOutputPath += configSetUpProperties.Find("Pfad").GetItemString("Wert");

            if (!Directory.Exists(strOutputPath))
            {
                // Any exception while creating the folder is turned into a translated message with
                // $PATH replaced by the folder, and null is returned so that no PDF is written.
                try // try to create the outputPath 
                {
                    DriveUtil.CreateDirectoryGP(strOutputPath);
                }
                catch
                {
                    string strMessage = LangUtils.Translate("$PDExceptionMakePathFailure");
                    strMessage = strMessage.Replace("$PATH", strOutputPath);
                    MessageBox.Show(strMessage, LangUtils.Translate("GrafPro.FullTitle"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return null;
                }
            }
            // When the folder already exists it is returned as is, without a creation attempt.
            return strOutputPath;
        }

        /// <summary>
        ///     Hilfsfunktion um z.B. die Anzahl der Stationen, Unterstationen, Bediengeräte, Modbusknoten zu ermitteln. 
        /// </summary>
        internal static void analizeProject( HwInfo a_HwInfo, UInt32 a_nASID,
                                            out int a_nStations, out int a_nCentralUnits, out int a_nChildStations, out int a_nUserInterfaces, out int a_nModbusUnits)
        {
            // Devices and stations come from static HwInfo members, not from the passed instance.
            List<XML_Geraet> Deviceliste = HwInfo.Geraeteliste();

            //  Stationen-Anzahl;
            a_nStations = HwInfo.AsListe.Count;

            // All out counters must be assigned before the loop, and they start at zero on every
            // call.
            a_nCentralUnits = 0;
            a_nChildStations = 0;
            a_nUserInterfaces = 0;
            a_nModbusUnits = 0;
            foreach (XML_Geraet deviceItem in Deviceliste)
            {
                // An ASID of 0 means the whole project; any other value keeps only devices whose
                // IdAS matches. The station count above always covers every station, whatever the
                // filter.
                if ((a_nASID != 0) && (deviceItem.IdAS != a_nASID)) continue;
                // The else-if chain counts each device in at most one category, and the first
                // matching flag wins. A device with none of the four flags is not counted.
                if (deviceItem.IsZentralgeraet)
                    a_nCentralUnits += 1;
                else if (deviceItem.IsIoGeraet)
                    a_nChildStations += 1;
                else if (deviceItem.IsBedienGeraet)
                    a_nUserInterfaces += 1;
                else if (deviceItem.IsModbus)
                    a_nModbusUnits += 1;
            }
        }

        internal static void analizeProject(HwInfo a_HwInfo,
                                             out int a_nStations, out int a_nCentralUnits, out int a_nChildStations, out int a_nUserInterfaces, out int a_nModbusUnits)
        {
            // Passing 0 as the station ID disables the filter, so this overload counts every
            // device in the project.
            analizeProject(a_HwInfo, 0, out a_nStations, out a_nCentralUnits, out a_nChildStations, out a_nUserInterfaces, out a_nModbusUnits);
        }
        /// <param name="a_EAMask">Artmaske laut ReadOnly_IO_Mask </param>
        internal static int getStatisticCount(List<XML_Geraet> a_DeviceList,
                                                  uint a_EAMask, USED_MASK a_USEDMask, LINK_MASK a_LINKMask)
        {
            // Sums the sizes of the IO lists that match all three masks, across every device in
            // the given list.
            int nCount = 0;

            // A device that implements I_XML_GeraeteProperties can opt out for a given mask.
            // Devices without that interface are always included.
            foreach (XML_Geraet deviceItem in a_DeviceList)
            {
                // prüfe ob dieses Gerät überhauot berücksichtigt werden soll.
                if (deviceItem is I_XML_GeraeteProperties &&
                    ((I_XML_GeraeteProperties)deviceItem).IgnoreDeviceForFilterCondition(a_EAMask))
                    continue;

                // ermittle die EA-Liste:
                XML_EAList deviceEaList = null;

                // FindCategory returns null when no category matches, and such a device then adds
                // nothing.
                deviceEaList = deviceItem.EaListe.FindCategory(a_EAMask, a_USEDMask, a_LINKMask);

                if (deviceEaList != null)
                {
                    nCount += deviceEaList.Count;
                }
            }
            return nCount;
        }

        internal static string getModbusStatistic(XML_Zentralgeraet a_CpuModule)
        {
            // This "0/0" text is returned when no CPU module is given, so callers always get a
            // printable string.
            string strResult = LangUtils.Translate("M_HoldingsCoils", "0", "0");

            if (a_CpuModule == null) return strResult;

            // IDs der Master-Module, für die die Anzahl ermittelt werden sollen
            List<XML_ModbusGeraet> modbusGeraetListe = HwInfo.GetModbusGeraete(a_CpuModule.IdGeraet);
            // Collects the IDs of the Modbus devices below this CPU module; only their data points
            // are counted.
            List<uint> moduleIdListe = new List<uint>();

            foreach (XML_ModbusGeraet modbusGeraet in modbusGeraetListe)
                moduleIdListe.Add(modbusGeraet.IdGeraet);

            // The hardware info is taken from the main application form. Both casts throw
            // InvalidCastException if the form does not implement these interfaces.
            IHwInfo hwInfo = (IHwInfo)((IAppForm_Base)Globals.AppForm).GetHwInfo(); 

            uint nHoldingRegister = 0;
            uint nCoilsBits = 0;
            // Both counters are out arguments, filled in one call for all the collected module
            // IDs.
            hwInfo.GetAllModbusDpkt(moduleIdListe, out nHoldingRegister, out nCoilsBits);
            
            // The two counts are passed as arguments with the same text key that was used for the
            // zero default.
            strResult = LangUtils.Translate("M_HoldingsCoils", nHoldingRegister.ToString(), nCoilsBits.ToString());

            return strResult;
        }
        
        /// <summary>
        /// tabCount is an accumulator owned by the caller. Passing the same dictionary for several
        /// stations adds their counts together, and the "MOD" entry is created on first use as a
        /// one-element array.
        /// </summary>
        internal static void analizeDeviceList(UInt32 a_nStation, out XML_Zentralgeraet a_CPUModule,
                                               Dictionary<string, int[]> tabCount)
        {
            // Stays null when the station has no central device. When there are several, the last
            // one found is returned.
            a_CPUModule = null; // wird ja erst später ermittelt

            // Hole die Liste alle Unterstationen und die Bedienermodule (Gerätetypen) für en gew. Station on einer AS:
            List<XML_Geraet> deviceList = HwInfo.FindGeraeteListe(a_nStation);

            // The three type tests are separate ifs, not an else chain, so a device matching more
            // than one type is handled by each matching branch.
            foreach (XML_Geraet deviceItem in deviceList)
            {
                // dieses Gerät ist ein Zentralgerät oder Zusatzgerät:
                if (deviceItem is XML_Zentralgeraet)
                {
                    // sichern, falls noch einmal benötogt
                    a_CPUModule = (XML_Zentralgeraet)deviceItem;

                    // The Modbus devices below each central device are added to the shared "MOD"
                    // total.
                    List<XML_ModbusGeraet> modbusGeraetliste = HwInfo.GetModbusGeraete(a_CPUModule.IdGeraet);

                    if (!tabCount.ContainsKey("MOD")) tabCount.Add("MOD", new int[1]);
                    tabCount["MOD"][0] += modbusGeraetliste.Count;
                }
                // device ist als Unterstation:
                if (deviceItem is XML_IoGeraet)
                {
                    ((XML_IoGeraet)deviceItem).CountDevice(ref tabCount);
                }
                // device is als Bedienergerät:
                if (deviceItem is XML_Bediengeraet)
                {
                    ((XML_Bediengeraet)deviceItem).CountDevice(ref tabCount);
                }
            }

            return;
        }
        /// <summary>
        /// Prüft den Pfad für Fehlerhafte Zeichen und ersetzt diese mit dem Zeichen "_".
        /// Prüft auch ob es eine gleichnamte PDF-Datei bereits im Verzeichnis gibt.
        ///  Existiert dieslbe pfd-Datei, wird diese gelöschst.
        /// </summary>
        internal static string makeValidPath(string a_strPath, string a_strFileName, int a_nSuffix)
        {
            // nach fehlender Betriebssystemeserlaubnis für den Pfad:
            char[] charPathinvalid = Path.GetInvalidPathChars();
            // Invalid path characters in the directory part are replaced with '_', while the
            // directory separators themselves are kept.
            for (int n = 0; n < charPathinvalid.Length; n++)
            {
                a_strPath = a_strPath.Replace(charPathinvalid[n], '_');
            }

            // nach fehlender Betriebssystemserlaubnis für den Dateinamen:
            char[] charFilenameinvalid = Path.GetInvalidFileNameChars();
            // The file-name set also contains separators and ':', so a name such as "a/b" becomes
            // "a_b" and cannot create subfolders.
            for (int n = 0; n < charFilenameinvalid.Length; n++)
            {
                a_strFileName = a_strFileName.Replace(charFilenameinvalid[n], '_');
            }


            // Joined without a separator, so a_strPath must already end with one. The returned
            // value never includes ".pdf".
            string strPDFFilePathAndName = a_strPath + a_strFileName;

            // Überprüfen ob es die gleiche Datei schon gibt

            if (File.Exists(strPDFFilePathAndName + ".pdf"))
            {
                // gleiche Datei existiert und muss gelöscht werden
                // Begründung:  die jeweils letzte Datei bleibt immer als PDF-Datei im Projektfloder
                //              ein wiederholtes PDFCreatort.create stünde eine Fehlermeldung  
                try
                {
                    // An old PDF of the same name is removed so the new one can be created. An
                    // IOException, for example when the file is open elsewhere, is rethrown with
                    // the full file name as its message; other exceptions, such as
                    // UnauthorizedAccessException, pass through unchanged.
                    File.Delete(strPDFFilePathAndName + ".pdf");
                }
                catch (IOException)
                {
                    throw new System.IO.IOException(strPDFFilePathAndName + ".pdf");
                }
                // Both branches return the same base path without extension; only the deletion
                // differs.
                return strPDFFilePathAndName ;
            }
            else
                return strPDFFilePathAndName ;
        }
    }
}
