/*
 * Exports each project station's data points into three text files and sets up a web-terminal
 * application folder for each station. The constructor reads the project path and the previously
 * used web-terminal type. When asked to show the dialog, it also picks the two text encodings,
 * collects the point keys already present in existing point files via CheckExisting, and lists the
 * installed web-terminal variants via ParseInstalledWebTerm. It then shows the selection dialog
 * and, on OK, calls CreateAll. CreateAll runs CreateList once per station, and CreateList writes
 * the point file, the alarm-comment file and the trend file before copying the chosen variant
 * folder. File names, prefixes, separators and colours come from the inherited property list
 * through GetValue, Find and FindAll. The two encoders are only assigned on the dialog path of the
 * constructor, so the readers and writers depend on that path having run.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.BACnet;
using System.Windows.Forms;
using IXRIRIO.GrafPro.FormUtils;
using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.Datentypen;
using System.Xml.Serialization;
using System.Text;


namespace GrafPro2
{
    /// <summary>
    /// Inherits the property list that holds every export setting; Count, Find, FindAll and
    /// GetValue used below are read from it.
    /// </summary>
    class WebCtrl : IXRIRIO.E33_Utils.SaPropertyList
    {
        /// <summary>
        /// When both of these files exist in a station folder, CreateList skips copying a variant
        /// there, and the constructor tells the dialog not to show all variants.
        /// </summary>
        public const string WEB_TERM_APP_PROJFILE = "6610.prj";
        public const string WEB_TERM_APP_FILENAME = "6610.html";

        /// <summary>
        /// Scans every subfolder of the data path for the variant info file and uses only its first
        /// valid line: type, language and default language separated by ';'. For example, the line
        /// "std;de;Deutsch" in folder X gives tabWebTerm["DE"].LangData["STD"] = ("Deutsch", X).
        /// The result is the number of language entries, including any that were already in the
        /// dictionary passed in.
        /// </summary>
        protected int ParseInstalledWebTerm(Dictionary<string, DlgExportDpkt.WebTermItem> tabWebTerm)
        {
            string[] alldirectories = Directory.GetDirectories(DriveUtil.DatenPfad());
            foreach (string dir in alldirectories)
            {
                string txtFile = Path.Combine(dir, "_66xxWebTermInfo.txt");
                if (File.Exists(txtFile))
                {
                    StreamReader sr = new StreamReader(txtFile);
                    string strLine = "";
                    // The loop ends at end of file or right after the first accepted line.
                    while (strLine != null)
                    {
                        strLine = sr.ReadLine();
                        if (strLine == null)
                            break;
                        strLine = strLine.Trim();
                        // Lines are trimmed first, so a REM comment may be indented and may use
                        // any letter case.
                        if (strLine.ToUpper().StartsWith("REM"))
                            continue;

                        string[] strTeile = strLine.Trim().Split(';');

                        // Lines with fewer than three fields, or with a blank one among the first
                        // three, are skipped and reading continues with the next line.
                        if (strTeile != null &&
                            strTeile.Length >= 3 &&
                            strTeile[0].Trim().Length > 0 &&
                            strTeile[1].Trim().Length > 0 &&
                            strTeile[2].Trim().Length > 0)
                        {
                            string strTyp = strTeile[0].ToUpper().Trim();
                            string strLang = strTeile[1].ToUpper().Trim();
                            string strDefLang = strTeile[2].Trim();

                            // A language entry is created once and then shared, so several folders
                            // can add different types to the same language.
                            if (!tabWebTerm.ContainsKey(strLang))
                                tabWebTerm.Add(strLang, new DlgExportDpkt.WebTermItem(strLang, LangUtils.Language));

                            DlgExportDpkt.WebTermItem swti = tabWebTerm[strLang];

                            // If two folders give the same type for one language, the folder found
                            // first by GetDirectories is kept.
                            if (!swti.LangData.ContainsKey(strTyp))
                                swti.LangData.Add(strTyp, new KeyValuePair<string,string>(strDefLang, dir));

                            break; // Infodatei zu einer WebTerm-Variante wurde gefunden (eine Typ-Zeile mit Sprach- u. Pfadangaben)
                        }
                    }
                    sr.Close();
                }
            }

            return tabWebTerm.Count;
        }

        /// <summary>
        /// Project properties, read for the used variant type, the file header lines and the PWD
        /// values.
        /// </summary>
        private SaProjektInfo m_ProjektInfo = null;
        /// <summary>
        /// Encoding for reading and writing the point file (CreateFile1, CheckExisting).
        /// </summary>
        private System.Text.Encoding m_encoder = null;
        /// <summary>
        /// Encoding for the alarm-comment file and the trend file (CreateFile2, CreateFile3).
        /// </summary>
        private System.Text.Encoding m_encoderAlarming = null;
        /// <summary>
        /// Root folder under which Pfad and the two-digit station folders are built.
        /// </summary>
        string m_ProjektPfad = "";

        /// <summary>
        /// A null pList is replaced by an empty list. Without the dialog, only the project info and
        /// project path are set and nothing is exported.
        /// </summary>
        internal WebCtrl(SaPropertyList pList, bool bShowDialog) :
            base(pList ?? new SaPropertyList())
        {
            m_ProjektInfo = Globals.ProjektInfo as SaProjektInfo;
            Anlage anl = IXRIRIO.GrafPro.Daten.CurrentProjekt;
            m_ProjektPfad = anl.ProjektPfad;
            SaProperty saPropUsedTerm = m_ProjektInfo.GetEigenschaft("UsedWebTerm");
            // If the property is missing, the value is empty, so any selected type then counts as
            // a change below.
            string strUsedSpider = (saPropUsedTerm != null) ? saPropUsedTerm.Wert : "";

            if (bShowDialog == false)
                return;

            try
            {
                // The encoding name comes from the registry settings; an unknown name throws, and
                // the catch leads to the fixed fallback below.
                m_encoder = Encoding.GetEncoding(IXRIRIO.GrafPro.Registry.Daten.WebCtrlEncoder);
            }
            catch (Exception)
            {
                m_encoder = null;
            }

            if (m_encoder == null)
                m_encoder = Encoding.GetEncoding("iso-8859-9");

            try
            {
                m_encoderAlarming = Encoding.GetEncoding(IXRIRIO.GrafPro.Registry.Daten.WebCtrlEncoderAlarm);
            }
            catch (Exception)
            {
                m_encoderAlarming = null;
            }

            // Only the alarm encoder fallback is reported to the user. The message gets the
            // configured name and the fallback's header name, and $LF$ markers become CR/LF.
            if (m_encoderAlarming == null)
            {
                m_encoderAlarming = Encoding.GetEncoding("iso-8859-9");
                string s = LangUtils.Translate("GrafPro.Meldung.EncoderNotAvailable", IXRIRIO.GrafPro.Registry.Daten.WebCtrlEncoderAlarm, m_encoderAlarming.HeaderName).Replace("$LF$", "\r\n");
                MessageBox.Show(s, LangUtils.Translate("GrafPro.FullTitle"));
            }
            int        iAnz   = Count;
            Hashtable  OldHt  = new Hashtable();

            // CheckExisting fills OldHt with keys from existing point files. A negative result
            // means the user chose Abort on a failed open, and then no dialog is shown.
            if (CheckExisting(OldHt) >= 0)
            {
                DlgExportDpkt DlgDpkt  = new DlgExportDpkt();
                DlgDpkt.oldHt          = OldHt;

                Dictionary<string, DlgExportDpkt.WebTermItem> tabWebTerm = new Dictionary<string,DlgExportDpkt.WebTermItem>();
                ParseInstalledWebTerm(tabWebTerm);

                // Stays true only when no station folder already holds both application files; the
                // search stops at the first station that does.
                bool bShowAll=true;

                CpuInfoList       ciList = new CpuInfoList();
                foreach (CpuInfo cpu in ciList.CpuListe)
                {
                    string strPfad = GetWebCtrlPath(cpu);
                    if (Directory.Exists(strPfad))
                    {
                        string strFilenamePrj = strPfad + "\\" + WEB_TERM_APP_PROJFILE;
                        string strFilenameHtml = strPfad + "\\" + WEB_TERM_APP_FILENAME;
                        bool bFilesExist = File.Exists(strFilenamePrj) && File.Exists(strFilenameHtml);
                        if (bFilesExist)
                        {
                            bShowAll = false;
                            break;
                        }
                    }
                }

                // The dialog gets the installed variants, the previously used type and the flag
                // computed above.
                DlgDpkt.ActivateSelectionSpiderTemplate(tabWebTerm, strUsedSpider, bShowAll);
                DlgDpkt.ShowDialog();

                if (DlgDpkt.DialogResult == DialogResult.OK)
                {
                    DlgExportDpkt.WebTermItem selWebTerm = DlgDpkt.GetSelectionSpiderTemplate;
                    // The stored type is updated, and the project marked modified, only when a
                    // variant was chosen and it differs from the stored one.
                    if ((selWebTerm != null) && (strUsedSpider != selWebTerm.Typ))
                    {
                        m_ProjektInfo.SetEigenschaft("UsedWebTerm", selWebTerm.Typ);
                        anl.Modified = true;
                    }

                    ExportDpktListe      List       = DlgDpkt.ExportListe;
                    ExportDpktListe      AlarmList  = DlgDpkt.AlarmListe;
                    ExportDpktListe      TrendList  = DlgDpkt.ExportListe;

                    // The lists are read out before the dialog is disposed, because the export
                    // below only needs them.
                    DlgDpkt.Dispose();
                    // Laufbalken an -----
                    HwMsgUtils.SendMessage(EventHint.MessageTextChange, "Dateien für 6615 exportieren");
                    // The export runs between two status messages; the second one, with empty
                    // text, clears the first.
                    CreateAll(List, AlarmList, TrendList, selWebTerm);
                    // Laufbalken aus -----
                    HwMsgUtils.SendMessage(EventHint.MessageTextChange, "");
                }
            }
        }

        /// <summary>
        /// Collects one selected ExportDpkt per base point name from each station's existing point
        /// file. Comment lines, FixLine1 lines and lines with fewer than five ';' fields are
        /// skipped. The key is the first field with its last index-separator part removed. Returns
        /// -1 when the user aborts a failed open, otherwise 1.
        /// </summary>
        internal int CheckExisting(Hashtable OldHt)
        {
            // When null is passed, a local table is filled, which the caller cannot see.
            if (OldHt == null)
                OldHt = new Hashtable();
            else
                OldHt.Clear();

            ExportDpktListe   dl	  = new ExportDpktListe();
            CpuInfoList       ciList  = new CpuInfoList();
            string            kommAnf = KommentarAnfang;
            // FixLine1 values are the fixed lines CreateFile1 writes, so lines equal to one of
            // them are not taken as data points.
            SaPropertyList    pl      = FindAll("FixLine1");
            StrList           strBlackList = new StrList();

            foreach (SaProperty saF1Line in pl)
                strBlackList.Add(saF1Line.Wert);

            foreach (CpuInfo cpu in ciList.CpuListe)
            {
                // Name der Export-Datei
                string strFilenamePpo = GetPpoFilename(cpu);
                // Stations without a point file add nothing.
                if (File.Exists(strFilenamePpo) == false)
                    continue;

                String strLine = "";
                StreamReader sr = null;
                int iUse = 0;

                // Open loop. Retry tries again, Ignore skips this station (iUse 0), and Abort
                // makes the method return -1 at once, ending the whole check.
                for (; ; )
                {
                    try
                    {
                        sr = new StreamReader(strFilenamePpo, m_encoder);
                        iUse = 1;
                    }
                    catch (SystemException ex)
                    {
                        DialogResult res = MessageBox.Show(ex.Message, "Export CSV", MessageBoxButtons.AbortRetryIgnore);
                        if (res == DialogResult.Retry)
                        {
                            continue;
                        }
                        else if (res == DialogResult.Ignore)
                            iUse = 0;
                        else
                            iUse = -1;
                    }
                    break;
                }

                if (iUse < 0)
                    return iUse;

                if (iUse == 0) // Open failed
                    continue;

                // Any SystemException while reading is caught below; keys read before it stay in
                // the table, and the next station follows.
                try
                {
                    StrList vorhandene = new StrList();

                    // Uses the same "." default as CreateFile1, so the list element names written
                    // there as Name + separator + NN reduce back to their base name here.
                    string strIndexTrenner = GetValue("IndexTrenner1");
                    if (strIndexTrenner == "")
                        strIndexTrenner = ".";

                    char[] charSeparators = new char[] { ';' };

                    for (; (strLine = sr.ReadLine()) != null; )
                    {
                        // An empty comment prefix turns this filter off; otherwise StartsWith("")
                        // would match every line.
                        if ((kommAnf != "") && (strLine.StartsWith(kommAnf)))
                            continue;

                        bool bInBlackList = false;
                        foreach (string strBL in strBlackList)
                        {
                            if (strLine == strBL)
                            {
                                bInBlackList = true;
                                break;
                            }
                        }

                        if (bInBlackList)
                            continue;

                        // A binary point line written by CreateFile1, "Name;ID;;;;;", splits into
                        // seven fields, so it passes the check below.
                        string[] strlNamPtr = strLine.Split(charSeparators);

                        if (strlNamPtr.Length < 5)
                            continue;

                        uint iStation = cpu.Station;
                        string strKey = strlNamPtr[0];
                        // Only the last separator part is removed, e.g. with ".": "Pump.03" gives
                        // "Pump" and "A.B.C" gives "A.B".
                        if (strKey.Contains(strIndexTrenner))
                        {
                            int lastIndex = strKey.LastIndexOf(strIndexTrenner);
                            strKey = strKey.Substring(0, lastIndex);
                        }

                        // The first occurrence of a key wins, so all elements of a list collapse
                        // into one entry.
                        if (OldHt.ContainsKey(strKey))
                            continue;

                        ExportDpkt ed  = new ExportDpkt(strKey);
                        ed.Auswahl     = true;

                        OldHt.Add(strKey, ed);
                    }
                    sr.Close();
                }
                catch (SystemException)
                {
                    /* Exception der für uns nicht von Interesse ist. 
                     * Die Datei konnte geöffnet und bearbeitet werden, eine 
                     * neue ist ja geplant und wird */

                }
            }

            int iAnz = OldHt.Count;
            return 1;
        }

        /// <summary>
        /// Sorts the alarm list once, then runs CreateList for each station. A negative result
        /// stops the export without any message. Otherwise each station is counted as complete
        /// (&gt;0) or incomplete (0), and its number is added as two digits to a comma-separated
        /// list, e.g. "01, 03".
        /// </summary>
        internal void CreateAll(ExportDpktListe ExportListe, ExportDpktListe AlarmListe, ExportDpktListe TrendListe, DlgExportDpkt.WebTermItem selWebTerm)
        {
            int iRet              = 0;
            string okStr          = "";
            string noStr          = "";
            AlarmListe.SortStation();
            CpuInfoList cil       = new CpuInfoList();
            foreach (CpuInfo cpu  in cil.CpuListe)
			{
                iRet = CreateList(cpu, ExportListe, AlarmListe, TrendListe, selWebTerm);
                if (iRet < 0)
                {
                    return;
                }
                else if (iRet > 0)
                {
                    if (okStr == "")
                        okStr  += cpu.Station.ToString("D2");
                    else
                        okStr  += ", " + cpu.Station.ToString("D2");
                }
                else
                {
                    if (noStr == "")
                        noStr  += cpu.Station.ToString("D2");
                    else
                        noStr  += ", " + cpu.Station.ToString("D2");
                }
			}

            string strMsg  = "";

            // The full-success text is used only when at least one station succeeded and none
            // failed. In every other case, including a project with no stations, the partial text
            // with both lists and the warning is shown.
            if ((okStr != "") && (noStr == ""))
            {
                strMsg     = LangUtils.Translate("MSGExportListeOk", okStr);
            }
            else
            {
                strMsg     = LangUtils.Translate("MSGExportListeTeil", okStr, noStr);
                strMsg    += "$LF$$LF$" + LangUtils.Translate("Warn_Nicht_alle_Dateien");
            }

            if (strMsg != "")
                 strMsg    = LangUtils.GetMultiLines(strMsg);

            MessageBox.Show(strMsg, LangUtils.Translate("DlgExport"));
        }

        /// <summary>
        /// Makes sure the station folder exists, then writes the three files in order; a negative
        /// (Abort) result returns at once and leaves the later files unwritten. If both application
        /// files already exist, nothing is copied. Otherwise the chosen variant folder is copied in
        /// without overwriting, and the copied info file is deleted. The result is 1 only when all
        /// three files were written, in either branch.
        /// </summary>
        internal int CreateList(CpuInfo cpu, ExportDpktListe ExportListe, ExportDpktListe AlarmListe, ExportDpktListe TrendListe, DlgExportDpkt.WebTermItem selWebTerm)
        {
            string strPfad = Pfad;
            string strFilenamePath = GetWebCtrlPath(cpu);
            DriveUtil.CreateDirectoryGP(strFilenamePath);

            int iCreate1 = CreateFile1(cpu, ExportListe);
            if (iCreate1 < 0)
                return iCreate1;

            int iCreate2 = CreateFile2(cpu, AlarmListe);
            if (iCreate2 < 0)
                return iCreate2;

            int iCreate3 = CreateFile3(cpu, TrendListe);
            if (iCreate3 < 0)
                return iCreate3;

            bool bFilesExist;
            string strFilenamePrj = strFilenamePath + "\\" + WEB_TERM_APP_PROJFILE;
            string strFilenameHtml = strFilenamePath + "\\" + WEB_TERM_APP_FILENAME;

            bFilesExist = (File.Exists(strFilenamePrj) && File.Exists(strFilenameHtml));

            if (bFilesExist)
                return ((iCreate1 > 0) && (iCreate2 > 0) && (iCreate3 > 0)) ? 1 : 0;
            else
            {
                // With no selection, or with a missing variant folder, the copy is skipped and the
                // files written above stay.
                string strWebTermPath = (selWebTerm != null) ? selWebTerm.CurrLangPfad : "";

                try
                {
                    if ((strWebTermPath.Length > 0) && Directory.Exists(strWebTermPath))
                    {
                        IXRIRIO.E33_Utils.SFU.CopyDir(strWebTermPath, strFilenamePath, false); // überschreiben = false

                        // Infodatei zur WebTerm-Varinate löschen, wenn vorhanden
                        string strInfoFile = Path.Combine(strFilenamePath, "_66xxWebTermInfo.txt");
                        if (File.Exists(strInfoFile))
                            File.Delete(strInfoFile);
                    }
                }
                catch (System.SystemException ex)
                {
                    // A copy failure only has its message read; it does not change the return
                    // value.
                    string str = ex.Message;
                }

                return ((iCreate1 > 0) && (iCreate2 > 0) && (iCreate3 > 0)) ? 1 : 0;
            }
        }

        /// <summary>
        /// Builds the point file in memory with m_encoder, then writes it to disk. The order is:
        /// Start1 lines, a comment header with project and station, FixLine1 lines, one line per
        /// point of this station (list points get one line per element), and End1 lines. Returns 1
        /// when written, 0 on Ignore and -1 on Abort.
        /// </summary>
        internal int CreateFile1(CpuInfo cpu, ExportDpktListe Liste)
        {
            MemoryStream memWrite = new MemoryStream();

            StreamWriter srout;
            string      strFilename = GetPpoFilename(cpu);
            srout = new StreamWriter(memWrite, m_encoder);

            SaPropertyList saPl = FindAll("Start1");

            foreach (SaProperty saStart1 in saPl)
                srout.WriteLine(saStart1.Wert);

            // Projektinformationen
            string strText = m_ProjektInfo.GetLine("Projektname");
            srout.WriteLine(CommentEntry(strText));
            strText    = m_ProjektInfo.GetLine("Created");
            srout.WriteLine(CommentEntry(strText));
            strText    = m_ProjektInfo.GetLine("Modified");
            srout.WriteLine(CommentEntry(strText));
            srout.WriteLine(CommentEntry(""));
            uint iStat = cpu.Station;
            strText    = "Station: " + cpu.Station; 
            srout.WriteLine(CommentEntry(strText));
            srout.WriteLine(CommentEntry("------------------------------------------------------------"));

            saPl       = FindAll("FixLine1");
            foreach (SaProperty saF1Line in saPl)
                srout.WriteLine(saF1Line.Wert);

            string strIndexTrenner = GetValue("IndexTrenner1");
            if (strIndexTrenner == "")
                strIndexTrenner = ".";
            // The separators are swapped: with DezimalTrenner1 ".", any "," in Min/Max is
            // replaced, so "12,5" becomes "12.5". Any other setting leaves the values unchanged.
            string strDezTrennerSource = GetValue("DezimalTrenner1");
            string strDezTrennerDest = "";
            if (strDezTrennerSource == ".")
                strDezTrennerDest = ",";
            else if (strDezTrennerSource == ",")
                strDezTrennerDest = ".";

            foreach (ExportDpkt expDpkt in Liste)
            {
                // Points not assigned to this station are left out.
                if (!expDpkt.Stationen.ContainsKey(iStat))
                    continue;

                SaProperty sa = expDpkt.Properties;
                // The object type is parsed from the property name; types not matched below reach
                // default and write nothing.
                BACnet_Object_Type bacType  = XML_BACnet.ParseObjectType(sa.Name);

                // Konvertierung in Werte fuer den WebTerm-Export:
                string strMin, strMax, strNKS, strUnit;
                // Every point line has the layout Name;ID in hex;Min;Max;format;unit; and types
                // that have no min, max or unit leave those fields empty.
                strMin = strMax = strUnit = "";
                strNKS = "FLT2DEC0";
                double dblScrollSchritt = 0;
                strText = "";

                switch (bacType)
                {
                case BACnet_Object_Type.BINARY_INPUT:
                case BACnet_Object_Type.BINARY_OUTPUT:
                case BACnet_Object_Type.BINARY_VALUE:
                case BACnet_Object_Type.IXRIRIO_REF_BINARY_T:
                    strText    = expDpkt.Name + ";" + GpConvert.ToHex(expDpkt.uID) + ";;;;;";
                    break;

                case BACnet_Object_Type.ANALOG_INPUT:
                case BACnet_Object_Type.ANALOG_OUTPUT:
                case BACnet_Object_Type.ANALOG_VALUE:
                    strMin     = sa.GetItemValue("Min_Pres_Value");

                    if (strDezTrennerDest != "")
                        strMin = strMin.Replace(strDezTrennerDest, strDezTrennerSource);

                    strMax     = sa.GetItemValue("Max_Pres_Value");

                    if (strDezTrennerDest != "")
                        strMax = strMax.Replace(strDezTrennerDest, strDezTrennerSource);

                    strUnit    = expDpkt.Einheit;
                    strNKS     = "FLT2DEC1"; // Standard lt. GrafPro 4.07: ScrollSchritt = 0.1 
                    // A missing step keeps FLT2DEC1. Otherwise the number of decimal places
                    // derived from the step is used, and values outside 0 to 4 fall back to
                    // FLT2DEC0.
                    string strScrollSchritt = sa.GetItemValue("ScrollSchritt");

                    if (strScrollSchritt != null)
                    {
                        dblScrollSchritt = GpConvert.ToDouble(strScrollSchritt);
                        int iNKS = GrafProScrollSchritte.GetNKSfromScrollSchritt(dblScrollSchritt);
                        if ((iNKS >= 0) && (iNKS <= 4))
                            strNKS = "FLT2DEC" + iNKS.ToString();
                        else
                            strNKS = "FLT2DEC0";
                    }

                    strText    = expDpkt.Name + ";" + GpConvert.ToHex(expDpkt.uID) + ";" + strMin + ";" + strMax + ";" + strNKS + ";" + strUnit + ";";
                    break;

                case BACnet_Object_Type.MULTISTATE_INPUT:
                case BACnet_Object_Type.MULTISTATE_OUTPUT:
                case BACnet_Object_Type.MULTISTATE_VALUE:
                    // Multistate points get the INT format and no min, max or unit.
                    strText    = expDpkt.Name + ";" + GpConvert.ToHex(expDpkt.uID) + ";;;INT;;";
                    break;

                case BACnet_Object_Type.BINARY_LIST:
                case BACnet_Object_Type.ANALOG_LIST:
                case BACnet_Object_Type.MULTISTATE_LIST:

                    // List points give one line per element. The name gets the index separator and
                    // a two-digit number, e.g. "Pump" becomes "Pump.01", "Pump.02", and the ID is
                    // taken from each element's ItemId.
                    object o = expDpkt.Obj;

                    // If Obj is not a list parameter, this point writes nothing.
                    if (o is CSaGPItemListenParameter)
                    {
                        uint values = 0;
                        CSaGPItemListenParameter tpClient1 = (CSaGPItemListenParameter)o;
                        int nValues = tpClient1.WerteFeld.Count;
                        string strItemId = "";

                        // This switch tests the property name string, not bacType. A name other
                        // than these three leaves strItemId empty, so the lines contain only
                        // Name;ID.
                        switch (sa.Name)
                        {
                        case "BINARY_LIST":
                            strItemId = ";;;;;";
                            break;
                        case "ANALOG_LIST":
                            strMin = sa.GetItemValue("Min_Pres_Value");
                            if (strDezTrennerDest != "")
                                strMin = strMin.Replace(strDezTrennerDest, strDezTrennerSource);
                            strMax = sa.GetItemValue("Max_Pres_Value");
                            if (strDezTrennerDest != "")
                                strMax = strMax.Replace(strDezTrennerDest, strDezTrennerSource);
                            strUnit = expDpkt.Einheit;
                            strNKS = "FLT2DEC1"; // Standard lt. GrafPro 4.07: ScrollSchritt = 0.1 
                            strScrollSchritt = sa.GetItemValue("ScrollSchritt");

                            if (strScrollSchritt != null)
                            {
                                dblScrollSchritt = GpConvert.ToDouble(strScrollSchritt);
                                int iNKS = GrafProScrollSchritte.GetNKSfromScrollSchritt(dblScrollSchritt);
                                if ((iNKS >= 0) && (iNKS <= 4))
                                    strNKS = "FLT2DEC" + iNKS.ToString();
                                else
                                    strNKS = "FLT2DEC0";
                            }

                            strItemId = ";" + strMin + ";" + strMax + ";" + strNKS + ";" + strUnit + ";";
                            break;
                        case "MULTISTATE_LIST":
                            strItemId = ";;;INT;;";
                            break;
                        }


                        // WerteFeld is read with keys 1 to Count, matching the one-based two-digit
                        // suffixes.
                        for (values = 1; values <= tpClient1.WerteFeld.Count; values++)
                        {
                            string strName = expDpkt.Name + strIndexTrenner + values.ToString("D2");
                            TabParaFieldItem tpfi = (TabParaFieldItem)tpClient1.WerteFeld[values];

                            strText    = strName + ";" + GpConvert.ToHex(tpfi.ItemId) + strItemId;
                            srout.WriteLine(strText);
                        }
                    }
                    // The list lines are already written inside the loop, so the shared write
                    // after the switch is skipped.
                    continue;

                default:
                    strText = "";
                    break;
                }

				// The default case leaves the text empty, so no line is written.
				if (strText.Length > 0)
					srout.WriteLine(strText);
            }

            saPl       = FindAll("End1");
            foreach (SaProperty saEnd1 in saPl)
                srout.WriteLine(saEnd1.Wert);

            byte[] output  = null;
            int size = 0;

            // Flushing moves all encoded text into the memory stream. GetBuffer can be longer than
            // the content, so Length limits how many bytes are written.
            srout.Flush();
            memWrite.Seek(0, SeekOrigin.Begin);
            output     = memWrite.GetBuffer();
            size       = (int)memWrite.Length;
            srout.Close();

            // Datei schreiben
            for (int i = 0; ; )
            {
                try
                {
                    FileStream myFile = new FileStream(strFilename, FileMode.Create, FileAccess.Write);
					BinaryWriter bw = new BinaryWriter(myFile);
                    bw.Write(output, i, size - i);
					bw.Close();
					myFile.Close();
                }
                catch (SystemException ex)
                {
                    DialogResult res = MessageBox.Show(ex.Message, "Export CSV", MessageBoxButtons.AbortRetryIgnore);
					
					if ( res == DialogResult.Retry )
					{
						continue;
					}
					else if ( res == DialogResult.Ignore )
						return 0;
					else
						return -1;
                }
                // Loop verlassen
                break;
            }
            return 1;
        }

        /// <summary>
        /// Writes the alarm-comment file with m_encoderAlarming: Start2 and FixLine2 lines, then
        /// one line per point of this station that has a comment, then PWD lines and End2 lines.
        /// For example, Prefix2 "A" and uID 42 give "A00000042;text". Returns 1, 0 or -1 in the
        /// same way as CreateFile1.
        /// </summary>
        internal int CreateFile2(CpuInfo cpu, ExportDpktListe Liste)
        {
            MemoryStream memWrite = new MemoryStream();

            StreamWriter  srout;
            string        strFilename = GetIniFilename(cpu);
            srout         = new StreamWriter(memWrite, m_encoderAlarming);

            SaPropertyList saPl = FindAll("Start2");

            foreach (SaProperty saStart2 in saPl)
                srout.WriteLine(saStart2.Wert);

            saPl          = FindAll("FixLine2");
            foreach (SaProperty saF2Line in saPl)
                srout.WriteLine(saF2Line.Wert);

            // Expects a Prefix2 entry in the settings, since Wert is read from the Find result
            // directly.
            string strPre2 = Find("Prefix2").Wert;

            foreach (ExportDpkt expDpkt in Liste)
            {
                bool station = false;
                uint iStat = cpu.Station;
                SortedList tmp = expDpkt.Stationen;
                if (tmp.ContainsKey(iStat))
                {
                    string id      = expDpkt.uID.ToString("D8");
                    string comment = expDpkt.Kommentar;

                    // Points without a comment are not written.
                    if (comment == "")
                    {
                        continue;
                    }

                    string text    = strPre2 + id + ";" + comment;
                    srout.WriteLine(text);
                }
            }
            // Each PWD setting whose Bezeichnung is PWD1 to PWD4 writes its own value, ';', and
            // the project property of the same name. Any other Bezeichnung writes nothing.
            saPl          = FindAll("PWD");
            foreach (SaProperty saPWD in saPl)
            {
                string strTmp = "";
                switch (saPWD.Bezeichnung)
                {
                case "PWD1":
                    strTmp = m_ProjektInfo.GetEigenschaft("PWD1").Wert;
                    srout.WriteLine(saPWD.Wert + ";" + strTmp);
                    break;
                case "PWD2":
                    strTmp = m_ProjektInfo.GetEigenschaft("PWD2").Wert;
                    srout.WriteLine(saPWD.Wert + ";" + strTmp);
                    break;
                case "PWD3":
                    strTmp = m_ProjektInfo.GetEigenschaft("PWD3").Wert;
                    srout.WriteLine(saPWD.Wert + ";" + strTmp);
                    break;
                case "PWD4":
                    strTmp = m_ProjektInfo.GetEigenschaft("PWD4").Wert;
                    srout.WriteLine(saPWD.Wert + ";" + strTmp);
                    break;
                }
            }
            saPl = FindAll("End2");
            foreach (SaProperty saEnd2 in saPl)
                                srout.WriteLine(saEnd2.Wert);

            byte[] output = null;
            int size = 0;

            // Same buffer and file-write steps as in CreateFile1.
            srout.Flush();
            memWrite.Seek(0, SeekOrigin.Begin);
            output = memWrite.GetBuffer();
            size = (int)memWrite.Length;
            srout.Close();

            // Datei schreiben
            for (int i = 0; ; )
            {
                try
                {
                    FileStream myFile = new FileStream(strFilename, FileMode.Create, FileAccess.Write);
                    BinaryWriter bw = new BinaryWriter(myFile);
                    bw.Write(output, i, size - i);
                    bw.Close();
                    myFile.Close();
                }
                catch (SystemException ex)
                {
                    DialogResult res = MessageBox.Show(ex.Message, "Export CSV", MessageBoxButtons.AbortRetryIgnore);

                    if (res == DialogResult.Retry)
                    {
                        continue;
                    }
                    else if (res == DialogResult.Ignore)
                        return 0;
                    else
                        return -1;
                }
                // Loop verlassen
                break;
            }
            return 1;
        }


        /// <summary>
        /// Writes the trend file with m_encoderAlarming for the points of this station whose
        /// archive flag is set. Each row is name, min, max and colour joined by SpaltenTrenner3 and
        /// ended by ZeilenTrenner3. Write is used instead of WriteLine, so line breaks come only
        /// from ZeilenTrenner3. Returns 1, 0 or -1 in the same way as CreateFile1.
        /// </summary>
        internal int CreateFile3(CpuInfo cpu, ExportDpktListe Liste)
        {
            MemoryStream memWrite = new MemoryStream();
            StreamWriter srout;
            string strFilename      = GetTrendFilename(cpu);
            srout                   = new StreamWriter(memWrite, m_encoderAlarming);
            string strPre3          = Find("Prefix3").Wert;
            string strSpalten3      = Find("SpaltenTrenner3").Wert;
            string strZeilen3       = Find("ZeilenTrenner3").Wert;
            // Binary and multistate rows use these fixed min/max settings; only analog rows take
            // the point's own values.
            string strBinMin        = Find("Bin_Min").Wert;
            string strBinMax        = Find("Bin_Max").Wert;
            string strMultMin       = Find("Multi_Min").Wert;
            string strMultMax       = Find("Multi_Max").Wert;
            // DezimalTrenner3 controls the same separator swap as in CreateFile1, but for the
            // trend file.
            string strDezTrennerSource = GetValue("DezimalTrenner3");
            string strDezTrennerDest = "";
            if (strDezTrennerSource == ".")
                strDezTrennerDest = ",";
            else if (strDezTrennerSource == ",")
                strDezTrennerDest = ".";

            // The file starts with Prefix3 followed by one row separator, before the first point
            // row.
            srout.Write(strPre3 + strZeilen3);
            uint iStat = cpu.Station;
            int iCol    = 1;
            string sFarbe;
            foreach (ExportDpkt expDpkt in Liste)
            {
                SaProperty sa   = null;
                if (!expDpkt.Stationen.ContainsKey(iStat))
                    continue;

                if (expDpkt.ArchieveFlag == 0)
                    continue;

                sa = expDpkt.Properties;
                BACnet_Object_Type bacType  = XML_BACnet.ParseObjectType(sa.Name);

                // Konvertierung in Werte fuer den WebTerm-Export:
                string strMin, strMax, strLine;
                strMin = strMax = strLine = "";

                switch (bacType)
                {
                case BACnet_Object_Type.BINARY_INPUT:
                case BACnet_Object_Type.BINARY_OUTPUT:
                case BACnet_Object_Type.BINARY_VALUE:
                case BACnet_Object_Type.IXRIRIO_REF_BINARY_T:
                    strMin  = strBinMin;
                    strMax  = strBinMax;
                    // Colours Farbe_01 to Farbe_12 are given out in turn, and the counter advances
                    // only for rows that are written.
                    sFarbe  = Find("Farbe_" + iCol.ToString("d2")).Wert;
                    iCol++;

					strLine        = expDpkt.Name + strSpalten3 + strMin + strSpalten3 + strMax + strSpalten3 + sFarbe + strZeilen3;
                    break;

                case BACnet_Object_Type.ANALOG_INPUT:
                case BACnet_Object_Type.ANALOG_OUTPUT:
                case BACnet_Object_Type.ANALOG_VALUE:
                    strMin  = sa.GetItemValue("Min_Pres_Value");
					if (strDezTrennerDest != "")
						strMin = strMin.Replace(strDezTrennerDest, strDezTrennerSource);
					else
					{
						// With no decimal separator set, the value is cut at its first '.' or ',',
						// e.g. "12.5" becomes "12" and "-0,5" becomes "-0".
						if (strMin.IndexOfAny(new char[]{'.',','}) != -1)
							strMin = strMin.Remove(strMin.IndexOfAny(new char[]{'.',','}));
					}

                    strMax  = sa.GetItemValue("Max_Pres_Value");
					if (strDezTrennerDest != "")
						strMax = strMax.Replace(strDezTrennerDest, strDezTrennerSource);
					else
					{
						if (strMax.IndexOfAny(new char[]{'.',','}) != -1)
							strMax = strMax.Remove(strMax.IndexOfAny(new char[]{'.',','}));
					}
                    sFarbe  = Find("Farbe_" + iCol.ToString("d2")).Wert;
                    iCol++;

					strLine        = expDpkt.Name + strSpalten3 + strMin + strSpalten3 + strMax + strSpalten3 + sFarbe + strZeilen3;
                    break;

                case BACnet_Object_Type.MULTISTATE_INPUT:
                case BACnet_Object_Type.MULTISTATE_OUTPUT:
                case BACnet_Object_Type.MULTISTATE_VALUE:
                    strMin  = strMultMin;
                    strMax  = strMultMax;
                    sFarbe  = Find("Farbe_" + iCol.ToString("d2")).Wert;
                    iCol++;

					strLine        = expDpkt.Name + strSpalten3 + strMin + strSpalten3 + strMax + strSpalten3 + sFarbe + strZeilen3;
                    break;

                default:
                    strLine = "";
                    break;
                }

				if (strLine.Length > 0)
					srout.Write(strLine);

                // After the twelfth colour the counter wraps, so the thirteenth row gets Farbe_01
                // again.
                if (iCol > 12)
                    iCol = 1;
            }

            // Same buffer and file-write steps as in CreateFile1.
            byte[] output = null;
            int size = 0;
            srout.Flush();
            memWrite.Seek(0, SeekOrigin.Begin);
            output = memWrite.GetBuffer();
            size = (int)memWrite.Length;
            srout.Close();

            // Datei schreiben
            for (int i = 0; ; )
            {
                try
                {
                    FileStream myFile = new FileStream(strFilename, FileMode.Create, FileAccess.Write);
                    BinaryWriter bw = new BinaryWriter(myFile);
                    bw.Write(output, i, size - i);
                    bw.Close();
                    myFile.Close();
                }
                catch (SystemException ex)
                {
                    DialogResult res = MessageBox.Show(ex.Message, "Export CSV", MessageBoxButtons.AbortRetryIgnore);

                    if (res == DialogResult.Retry)
                    {
                        continue;
                    }
                    else if (res == DialogResult.Ignore)
                        return 0;
                    else
                        return -1;
                }
                // Loop verlassen
                break;
            }
            return 1;
        }

		/// <summary>
		/// Folder name placed between the project path and the station folders.
		/// </summary>
		internal string Pfad
		{
			get { return GetValue("Pfad"); }
		}

		/// <summary>
		/// FileName1 to FileName3 are the file names of the point, alarm-comment and trend files in
		/// each station folder.
		/// </summary>
		internal string FileName1
		{
            get { return GetValue("Export1"); }
		}

		internal string FileName2
		{
			get { return GetValue("Export2"); }
		}

		internal string FileName3
		{
			get { return GetValue("Export3"); }
		}

        /// <summary>
        /// Builds project path \ Pfad \ station as two digits, e.g. station 3 gives "...\03"; the
        /// overload below does the same from a bare number.
        /// </summary>
        internal string GetWebCtrlPath(CpuInfo cpu)
        {
            string strFilenamePath = m_ProjektPfad + "\\" + Pfad + "\\" + cpu.Station.ToString("D2");
            return strFilenamePath;
        }

        internal string GetWebCtrlPath(uint uiStation)
        {
            string strFilenamePath = m_ProjektPfad + "\\" + Pfad + "\\" + uiStation.ToString("D2");
            return strFilenamePath;
        }

        /// <summary>
        /// The three file-path builders append the matching FileName setting to the station folder.
        /// </summary>
        private string GetPpoFilename(CpuInfo cpu)
        {
            string strFilenamePath = m_ProjektPfad + "\\" + Pfad + "\\" + cpu.Station.ToString("D2") + "\\" + FileName1;
            return strFilenamePath;
        }

        private string GetIniFilename(CpuInfo cpu)
        {
            string strFilenamePath = m_ProjektPfad + "\\" + Pfad + "\\" + cpu.Station.ToString("D2") + "\\" + FileName2;
            return strFilenamePath;
        }

        private string GetTrendFilename(CpuInfo cpu)
        {
            string strFilenamePath = m_ProjektPfad + "\\" + Pfad + "\\" + cpu.Station.ToString("D2") + "\\" + FileName3;
            return strFilenamePath;
        }

		/// <summary>
		/// Prefix that marks comment lines; CheckExisting skips lines starting with it, and
		/// CommentEntry puts it in front.
		/// </summary>
		internal string KommentarAnfang
		{
            get { return GetValue("KommentarAnfang"); }
		}

        /// <summary>
        /// Joins prefix, a space, the text, a space and the KommentarEnde setting, e.g. "//" and ""
        /// with "abc" give "// abc ".
        /// </summary>
        internal string CommentEntry(string strText)
        {
            string strsEntry = KommentarAnfang + " " + strText + " " + GetValue("KommentarEnde");

            return strsEntry;
        }
    }
}
