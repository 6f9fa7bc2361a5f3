/*
 * Archives the project as a zip and runs database repairs. DoZIP collects the project XML plus
 * every file from the backup directories listed in the global settings (or from Image), writes
 * them with sizes and CRCs in the entry headers and the project properties as the archive comment,
 * hands the zip to ZipUtils and returns a message text. DoZIPAs asks for target folder and name
 * through a dialog and then calls DoZIP. Repair runs three function-block repairs and reports
 * their counts.
 */
using System;
using System.IO;
using System.Security.Principal;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Data;
using System.Runtime.Serialization.Formatters.Soap;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml.XPath;


using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;

using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.EventLog;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.E33_Utils.Timer;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.DbUtils;
using IXRIRIO.GrafPro.Datentypen;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.GrafPro.XmlFB;

using SA_GProDialogLib;
using System.Windows.Controls;


namespace IXRIRIO.GrafPro.DataBase
{
    partial class Anlage : IAnlageData
    {
        #region Archiv erstellen

        // ***********************************************************************************************
        /// <summary> 
        /// Anlage im Zip Archiv speichern
        ///  
        /// Parameter: -strArchieveName: Name des zu erstellenden Archives als vollständiger Pfad
        ///            -strPostFix     : Ersetzt den Zeitstempel im Dateinamen des Archives
        /// </summary>
        public string DoZIP(string strArchieveName, string strPostFix, bool bDeleteZip)
        {
            // Archive folder, project folder and name come from the Anlage properties, so they
            // follow the file name the project was opened with.
            string strPath = ArchievePfad;
            string strMainPath = ProjektPfad;
            string strName = Name;

            SaProperty prop;
            Stopwatch sw = new Stopwatch();
            List<string> paths2Copy = new List<string>();
            // The main project XML is always the first entry and is expected as Name.xml in the
            // project folder.
            paths2Copy.Add(strMainPath + "\\" + strName + ".xml");

            string strSubDir = "";
            // Directories listed under "Verzeichnisse" in the global backup settings are searched
            // recursively; if that list is missing or empty, only the top-level files of Image are
            // taken.
            SaPropertyList listProjektPf = Globals.XML_Backup as SaPropertyList;
            prop = listProjektPf.Find("Verzeichnisse");
            if ((prop != null) && (prop.Werteliste.Count > 0))
            {
                List<string> arrayProjektPath = prop.Werteliste; 
                foreach (string strProjektPf in arrayProjektPath)
                {
                    strSubDir = strMainPath + "\\" + strProjektPf;
                    if (System.IO.Directory.Exists(strSubDir))
                    {
                        string[] files = System.IO.Directory.GetFiles(strSubDir, "*.*", System.IO.SearchOption.AllDirectories);
                        if (files.Length > 0)
                            paths2Copy.AddRange(files);
                    }
                }
            }
            else
            {
                strSubDir = strMainPath + "\\Image";
                if (System.IO.Directory.Exists(strSubDir))
                {
                    string[] files = System.IO.Directory.GetFiles(strSubDir);
                    if (files.Length > 0)
                        paths2Copy.AddRange(files);
                }
            }

            //*** ARCHIVE  ******************

            if ((strArchieveName == null) || (strArchieveName == ""))
            {
                // Default archive name: project name, then the timestamp or strPostFix in its
                // place, then "_" plus editor, "_GP" plus GrafPro version and "_Fw" plus
                // description version where present, and "_ZipV02". With postfix "Final" this
                // gives "<Name>_Final_..._ZipV02.zip" in the archive folder.
                string strDateiname = GetFilename_Now();
                if (strPostFix != "")
                    strDateiname = strPostFix;

                // Ticket#6990_000_0002276
                SaProjektInfo prjInfo = Globals.ProjektInfo as SaProjektInfo;
                string strBearbeiter = "";
                string strGrafProVerInfo = "";
                string strTmp = prjInfo.Eigenschaften.GetValue("Bearbeiter");
                if (strTmp.Length > 0)
                {
                    strBearbeiter = "_" + strTmp;
                }
                strTmp = prjInfo.Eigenschaften.GetValue("GrafProVersion");
                if (strTmp.Length > 0)
                {
                    strGrafProVerInfo = "_GP" + strTmp;
                }

                strTmp = Daten.FBCfgObjekte.Version;
                if (strTmp.Length > 0)
                {
                    strGrafProVerInfo += "_Fw" + strTmp;
                }                

                string strArchiveVersion = "_ZipV02";
                strArchieveName = strPath + "\\" + strName + "_" + strDateiname + strBearbeiter + strGrafProVerInfo + strArchiveVersion + ".zip";
            }

            try
            {
                // The archive folder is created even when the caller passed a full path elsewhere.
                DriveUtil.CreateDirectoryGP(strPath);
                Crc32 crc = new Crc32();  //create new weg berechnung der Prüfsumme
                ZipOutputStream s = new ZipOutputStream(File.Create(strArchieveName));

                // Compression level 6 on the 0 to 9 scale.
                s.SetLevel(6); // 0 - store only to 9 - means best compression

                // Ticket#6577_000_0003347, Anforderung 4: Protokollierung des letzten Standes des Benutzers zum letzten Speicherzeitpunkt

                // #6990_000_0002276
                SaProjektInfo prjInfo = Globals.ProjektInfo as SaProjektInfo;
                // The archive comment holds all project properties, one per line.
                if ((prjInfo != null) && (prjInfo.Eigenschaften != null))
                {
                    StrList listProp = prjInfo.Eigenschaften.ToStrList();
                    listProp.Trenner = "\r\n";
                    s.SetComment(listProp.ToString());
                }

                foreach (string filePath in paths2Copy)
                {
                    // Each file is read whole into memory; ZipEntry.CleanName of the full path
                    // keeps the folder structure without the drive, and every entry time is the
                    // moment of archiving.
                    FileStream fs = File.OpenRead(filePath);

                    byte[] buffer = new byte[fs.Length];
                    fs.Read(buffer, 0, buffer.Length);
                    ZipEntry entry = new ZipEntry(ZipEntry.CleanName(filePath));
                    entry.DateTime = DateTime.Now;

                    // set Size and the crc, because the information
                    // about the size and crc should be stored in the header
                    // if it is not set it is automatically written in the footer.
                    // (in this case size == crc == -1 in the header)
                    // Some ZIP programs have problems with zip files that don't store
                    // the size and crc in the header.
                    entry.Size = fs.Length;
                    crc.Reset();
                    crc.Update(buffer);
                    entry.Crc = crc.Value;

                    s.PutNextEntry(entry);
                    s.Write(buffer, 0, buffer.Length);
                    fs.Close();
                }

                s.Finish();
                s.Close();
                // The finished zip is passed to ZipUtils together with bDeleteZip; an empty result
                // shows a message and returns "".
                string strZipFilenameFinal = ZipUtils.StoreStringArchiveFromZipArchive(strArchieveName, bDeleteZip);
                if (string.IsNullOrEmpty(strZipFilenameFinal))
                {
                    MessageBoxSa.Show(LangUtils.Translate("MSG_Kein_Projektarchiv"), LangUtils.Translate("GrafPro.ZipRestore"));
                    return "";
                }


                // The runtime is reported in seconds with three decimals inside the translated
                // success text.
                double dblRuntime = sw.GetSplitTimeInMilliseconds() / 1000.0;
                var strRetVal = LangUtils.Translate("GrafPro.TextArchivierung", strZipFilenameFinal, dblRuntime.ToString("f3"));
                return strRetVal;
            }
            catch (System.Exception e)
            {
                // Any exception is returned as its message text instead of being thrown, so
                // callers always receive a string.
                return e.Message;
            }
        }

        /// <summary>
        /// Archiv unter einem im Dialog gewählten Namen erstellen
        /// </summary>
        /// <returns></returns>
        public string DoZIPAs()
        {
            try
            {
                string strFilename;
                string strZip = GetFilename_Now();
                string strInitDir = Registry.Daten.TransportPath;

                // A trailing backslash is removed, and an empty or nonexistent transport path
                // falls back to the drive "c:" or "C:".
                if (strInitDir.EndsWith("\\"))
                    strInitDir = strInitDir.Substring(0, strInitDir.Length - 1);

                if ((strInitDir == null) || (strInitDir == ""))
                    strInitDir = "c:";

                if (!Directory.Exists(strInitDir))
                    strInitDir = "C:";

                // Ticket#6990_000_0002276
                SaProjektInfo prjInfo = Globals.ProjektInfo as SaProjektInfo;
                string strBearbeiter = "";
                string strGrafProVerInfo = "";
                string strTmp = prjInfo.Eigenschaften.GetValue("Bearbeiter");
                if (strTmp.Length > 0)
                {
                    strBearbeiter = "_" + strTmp;
                }
                strTmp = prjInfo.Eigenschaften.GetValue("GrafProVersion");
                if (strTmp.Length > 0)
                {
                    strGrafProVerInfo = "_GP" + strTmp;
                }
                strTmp = Daten.FBCfgObjekte.Version;
                if (strTmp.Length > 0)
                {
                    strGrafProVerInfo += "_Fw" + strTmp;
                }
                
                // Name suggestion built the same way as DoZIP's default name, with the timestamp
                // and without postfix or archive suffix.
                string strNamenVorschlag = Name + "_" + strZip + strBearbeiter + strGrafProVerInfo;
                strFilename = LangUtils.Translate("GrafPro.ZipSaveAs.Description").Replace("$arg1$", strNamenVorschlag);

                string strInitialDir = Registry.Daten.TransportPath;

                var dlg = new DlgProjectArchiveUnder("arc", "$META_DATA$");
                dlg.InitDirectory = strInitialDir;

                // The dialog fills the "$META_DATA$" placeholder of this pattern; the editor name
                // without underscores is offered as the initial value.
                dlg.PatternArchiveFileName = Name + "_" + strZip + strGrafProVerInfo + "_$META_DATA$_ZipV02";
                dlg.InitMetaData = strBearbeiter.Trim(new char[] { '_' });

                bool? bOk = dlg.ShowDialog();
                var strMsg = "";
                // Only a confirmed dialog archives: the chosen folder becomes the new transport
                // path, DoZIP gets the full file name with bDeleteZip false, and its message is
                // returned after a line break. A cancelled dialog returns "".
                if (bOk.HasValue && bOk.Value)
                {
                    string dirPathSelected = dlg.InitDirectory;
                    string strCompressedFileNameN = dlg.CompressedFileName;

                    Registry.Daten.TransportPath = dirPathSelected;

                    string strZipPath = strCompressedFileNameN + ".zip";
                    strZipPath = System.IO.Path.Combine(dirPathSelected, strZipPath);

                    string strTmpMsg;
                    // 6990_000_0002772
                    strTmpMsg = DoZIP(strZipPath, "", false);
                    strMsg = "\r\n" + strTmpMsg;
                }
                else
                {
                    strMsg = "";
                }
                return strMsg;
            }
            catch (System.SystemException)
            {
                // Any SystemException in the dialog or naming steps yields a translated error
                // text.
                return LangUtils.Translate("GrafPro.ZipSaveAs.Error");
            }
        }
        #endregion

        // Ticket#6990_000_0003007: Reparatur-Aktion für Funktionsbausteine , 1., 2.
        public bool Repair(object obj)
        {
            // Runs three repairs on the function-block data and shows how many signals, parameters
            // and field elements each one handled.
            uint uiCntSigRMV = m_oAFbCfg.SIG.RepairSignaleOhneVerbindung();
            uint uiCntParaRMV = m_oAFbCfg.PARA.RepairParameterOhneVerbindung();
            uint uiCntParaFeldElementRMC = m_oAFbCfg.PARA.RepairParameterUnterschiedlicherFeldlaengen();

            string strFormatt = "Sig.:" + uiCntSigRMV.ToString() + " / Para.:" + uiCntParaRMV.ToString() + " / Para.FeldElemente:" + uiCntParaFeldElementRMC.ToString();

            string strText = LangUtils.Translate("GrafPro.RepairDatenbankProjekt");
            // The translated text uses "$LF$" for line breaks and "$arg1$" for the counts.
            strText = strText.Replace("$LF$", "\r\n");
            strText = strText.Replace("$arg1$", strFormatt);
            MessageBoxSa.Show(strText);

            // The result is always false, whatever the repairs did.
            return false;
        }
    }
}
