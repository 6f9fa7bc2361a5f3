/*
 * Moves files between the PC and a networked CPU module over FTP or FTPS, with the target chosen
 * by station number. Each transfer method builds CpuProperties.Data for the station and asks its
 * SecInfo for an FTP_Interface under an application name. It sets the remote host, logs in
 * (directly or through FtpTransfer), transfers, closes, and shows the collected Errors in a
 * FormError dialog and the event log. For process-view uploads and removals, firmware and revision
 * values parsed from the station status decide graphic-file support, which changes both the local
 * file selection and the remote directory. On FTPS connections several operations also write an
 * UploadInfo.json describing the project.
 */
using System;
using System.IO;
using System.Text;          // für "StringBuilder"
using System.Collections.Generic;
using System.Windows.Forms;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.Trace;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.GrafPro.Ftp;
using IXRIRIO.E33_Utils.Exception;
using IXRIRIO.E33_Utils.GrafPro.Text;
using IXRIRIO.GrafPro.Utils;
using System.Linq;
using System.Text.RegularExpressions;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Reflection;
using GProHwUtils.UploadViaFtp.Helper;
using GProProgrammInfo;
using EventLogEntryType = System.Diagnostics.EventLogEntryType;
using GProTraceMsg = IXRIRIO.E33_Utils.Trace.GProTraceMsg;
using EventLog = IXRIRIO.E33_Utils.EventLog;

namespace IXRIRIO.GrafPro.HwUtils.UploadViaFtp
{
    /// <summary>
    /// Holds only static members and no shared fields. Each transfer method opens and closes its
    /// own connection, so calls do not depend on one another's order.
    /// </summary>
    public class UploadFiles_66xx
    {
        #region BuildInfoUpload..
        /// <summary>
        /// info group in json-format...
        /// </summary>
        protected static StringBuilder BuildInfoUpload()
        {
            // Builds the JSON text by string concatenation instead of a serializer. "lastUpload"
            // is always written. The project block is added only when Globals.ProjektInfo is an
            // SaProjektInfo, and a missing property becomes an empty string. Each field line
            // carries its own trailing comma except "grafpro_fb". Each change entry starts with
            // ",\n" and so supplies the separator itself. Example: with only Change2Comment set,
            // the text ends with "grafpro_fb" : "x", then "change2" : "a|b", then "}".
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("{");
            // Uses Append rather than AppendLine so that the separator is chosen after the type
            // check: ",\n" when project fields follow, a bare newline otherwise.
            sb.Append("   \"lastUpload\" : \"" + SF.BuildStaticDateFormat(System.DateTime.Now) + "\"");
            // The as-cast gives null both when ProjektInfo is null and when it is another type;
            // either case leaves only the lastUpload field in the object.
            SaProjektInfo pi = Globals.ProjektInfo as SaProjektInfo;
            if (pi != null)
            {
                sb.AppendLine(",");
                sb.AppendLine("   \"project\" : \"" + pi.Projektname + "\",");
                SaProperty spGrafProVersion = pi.Eigenschaften.Find("GrafProVersion");
                SaProperty spGrafProFbVersion = pi.Eigenschaften.Find("GrafProFbVersion");
                SaProperty spBearbeiter = pi.Eigenschaften.Find("Bearbeiter");
                SaProperty spKommentar = pi.Eigenschaften.Find("Kommentar");

                // Joins the three revision parts with ";" as version;modifications;date. The field
                // stays empty when CurrentSubVersionInfo is null.
                StringBuilder sb_GrafProRevision = null;
                if (VersionDef.CurrentSubVersionInfo != null)
                {
                    sb_GrafProRevision = new StringBuilder();
                    sb_GrafProRevision.Append(VersionDef.CurrentSubVersionInfo.RevVersionString);
                    sb_GrafProRevision.Append(";");
                    sb_GrafProRevision.Append(VersionDef.CurrentSubVersionInfo.RevModifikations);
                    sb_GrafProRevision.Append(";");
                    sb_GrafProRevision.Append(VersionDef.CurrentSubVersionInfo.RevDateString);
                }
                sb.AppendLine("   \"comment\" : \"" + (spKommentar != null ? spKommentar.Wert : "") + "\",");
                sb.AppendLine("   \"user\" : \"" + (spBearbeiter != null ? spBearbeiter.Wert : "") + "\",");
                sb.AppendLine("   \"grafpro\" : \"" + (spGrafProVersion != null ? spGrafProVersion.Wert : "") + "\",");
                sb.AppendLine("   \"grafpro_rev\" : \"" + (sb_GrafProRevision != null ? sb_GrafProRevision.ToString() : "") + "\",");
                // Deliberately has no trailing comma, because the change entries below add their
                // own leading comma only when they are written.
                sb.Append("   \"grafpro_fb\" : \"" + (spGrafProFbVersion != null ? spGrafProFbVersion.Wert : "") + "\"");

                StringBuilder sbChange = new StringBuilder();
                SaProperty spChange1 = pi.Eigenschaften.Find("Change1");
                SaProperty spChange1Comment = pi.Eigenschaften.Find("Change1Comment");
                SaProperty spChange2 = pi.Eigenschaften.Find("Change2");
                SaProperty spChange2Comment = pi.Eigenschaften.Find("Change2Comment");
                SaProperty spChange3 = pi.Eigenschaften.Find("Change3");
                SaProperty spChange3Comment = pi.Eigenschaften.Find("Change3Comment");
                // A change entry is written only when its comment is non-blank after trimming. The
                // ChangeN value is an optional prefix joined with "|". Example: Change1 "1.2" with
                // comment "fix" gives "1.2|fix"; without Change1 it gives just "fix".
                if ((spChange1Comment != null) && (spChange1Comment.Wert.Trim().Length > 0))
                {
                    sbChange.AppendLine(",");
                    sbChange.Append("   \"change1\" : \"" + (spChange1 != null ? spChange1.Wert +  "|" : "") + spChange1Comment.Wert + "\"");
                }
                if ((spChange2Comment != null) && (spChange2Comment.Wert.Trim().Length > 0))
                {
                    sbChange.AppendLine(",");
                    sbChange.Append("   \"change2\" : \"" + (spChange2 != null ? spChange2.Wert + "|" : "") + spChange2Comment.Wert + "\"");
                }
                if ((spChange3Comment != null) && (spChange3Comment.Wert.Trim().Length > 0))
                {
                    sbChange.AppendLine(",");
                    sbChange.Append("   \"change3\" : \"" + (spChange3 != null ? spChange3.Wert + "|" : "") + spChange3Comment.Wert + "\"");
                }
                if (sbChange.Length > 0)
                    sb.Append(sbChange);

                // Ends the last field line so that the closing brace sits on its own line in both
                // branches.
                sb.AppendLine();
            }
            else
            {
                sb.AppendLine();
            }
            sb.AppendLine("}");
            return sb;
        }
        #endregion

        /// <summary>
        /// Result of GetRevisonNumberFromCPU. -1 in either field means that value could not be
        /// determined. The parameterless constructor leaves both fields at -1.
        /// </summary>
        private class ModulVersionData
        {
            public int FirmwareVersion = -1;
            public int Revision = -1;
            public ModulVersionData() {}
            public ModulVersionData(int iFV, int iRev)
            {
                FirmwareVersion = iFV;
                Revision = iRev;
            }
        }
        
        /// <summary>
        /// Spider Version Revision-Nummer vom CPU-Modul lesen 
        /// </summary>
        /// <param name="uiStation"></param>
        /// <returns>ModulVersionData, wenn -1 dann ist die Revisionsnummer nicht bekannt</returns>
        private static ModulVersionData GetRevisonNumberFromCPU(uint uiStation)
        {
            // Reads the cached status for the station and returns both fields as -1 when there is
            // none. The firmware string "major.minor" is encoded as major*100+minor, so "3.12"
            // becomes 312 and "2.5" becomes 205. A string without a dot leaves the firmware value
            // at -1.
            HwStationStatus ss = HwStatus.GetModulStatus(uiStation);
            if (ss != null)
            {
                int iFV = -1;
                int iRev = -1;
                if (ss.m_Version != null)
                {
                    string[] sa = ss.m_Version.FirmwareVersion.Split(new Char[] { '.' });
                    if ((sa != null) && (sa.Length >= 2))
                    {
                        int i1 = GpConvert.ToInt(sa[0].Trim());
                        int i2 = GpConvert.ToInt(sa[1].Trim());
                        iFV = (i1 * 100) + i2;
                    }
                    // The revision is only read when it is enclosed in parentheses with at least
                    // one character inside. Example: "(656)" gives 656, while "656" or "()" leave
                    // -1.
                    string sFactoryUploadVersion = ss.m_Version.Revision != null ? ss.m_Version.Revision.Trim() : "";
                    if (sFactoryUploadVersion.StartsWith("(") && sFactoryUploadVersion.EndsWith(")") && (sFactoryUploadVersion.Length > 2))
                    {
                        int result;
                        string str = sFactoryUploadVersion.Substring(1, sFactoryUploadVersion.Length - 2);
                        // Content of exactly 40 characters is never parsed as a number. If every
                        // character is hex, the fixed value 815 is used. Otherwise the revision
                        // stays -1, because the TryParse branch is skipped for this length.
                        if (str.Length == 40)                           // hex-coded (40 chars)
                        {
                            bool bHexCoded = true;
                            char[] carray = str.ToCharArray();
                            foreach (char c in carray)
                            {
                                if (Uri.IsHexDigit(c) == false)
                                {
                                    bHexCoded = false;
                                    break;
                                }
                            }
                            if (bHexCoded == true)
                            {
                                iRev = 815;
                            }
                        }
                        else if (Int32.TryParse(str, out result)) // not hex-coded
                        {
                            iRev = result;
                        }
                    }
                }
                return new ModulVersionData(iFV, iRev);
            }
            return new ModulVersionData();
        }

        /// <summary>
        /// Firmware Version ist verfügbar
        /// </summary>
        /// <param name="uiStation"></param>
        /// <returns></returns>
        public static bool HasCPUFirmwareVersion(uint uiStation)
        {
            // Returns true when both parsed values are known and false when only one is known
            // (firmware 312 with revision -1 gives false). When both are unknown, the status is
            // refreshed with CheckStatus and only the raw strings are tested for non-emptiness. In
            // that case a revision such as "(abc)" still counts.
            ModulVersionData mvd = GetRevisonNumberFromCPU(uiStation);
            if ((mvd.FirmwareVersion == -1) && (mvd.Revision == -1))
            {
                HwStationStatus stationStatus = HwStatus.GetModulStatus(uiStation);
                if (stationStatus == null)
                    return false;

                stationStatus.CheckStatus();
                if ((stationStatus.m_Version != null) && (String.IsNullOrEmpty(stationStatus.m_Version.FirmwareVersion) == false) && (String.IsNullOrEmpty(stationStatus.m_Version.Revision) == false))
                {
                    return true;
                }
                return false;
            }
            else if ((mvd.FirmwareVersion > -1) && (mvd.Revision > -1))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// prozessview-Dateien aus Projektmodulpfad lesen
        /// </summary>
        private static List<CopyFileItem> GetProzessViewFiles(string strPath, bool bGraphicFilesSupported, CpuProperties.Data cpu)
        {
            // Selects local files for a process-view upload and returns an empty list when the
            // folder is empty or missing. Project JSON sources carry the device-type prefix and an
            // encoding tag. ISO-8859-1 files are taken only for CPUs without UTF-8 support, and
            // UTF8-ob files only for CPUs with it. Multi-language CPUs get one
            // "ixririo_project.<lang>.json" per language. Other CPUs get "ixririo_project.json"
            // without a language part.
            List<CopyFileItem> CopyFileItemlist = new List<CopyFileItem>();

            if (strPath == "") return CopyFileItemlist;
            if (Directory.Exists(strPath) == false) return CopyFileItemlist;

            String[] ss = Directory.GetFiles(strPath);
            if (ss != null)
            {
                foreach (string s in ss)
                {
                    // Uppercases the name so that every literal comparison below, which is
                    // uppercased too, is case-insensitive. The regex branch further down
                    // deliberately uses the original casing.
                    string sFileName = Path.GetFileName(s).ToUpper();

                    // The continue at the end of this block means that a file carrying the ISO tag
                    // never reaches the JSON/CSV or graphic checks, even when it is skipped for a
                    // different device type or CPU format.
                    if (sFileName.Contains(@".ixririo_project.ISO-8859-1.".ToUpper()))
                    {
                        if (sFileName.StartsWith(cpu.Geraetetyp.ToUpper()))
                        {
                            if (cpu.SupportCpuUtf8_JsonFormat == false)
                            {
                                if (cpu.SupportMultiLanguage_JsonFormat == false)
                                {
                                    CopyFileItem cfi = new CopyFileItem(s);
                                    // The source name with device prefix and encoding tag is
                                    // replaced by a fixed destination name. Every matching ISO
                                    // file in this branch gets that same name.
                                    cfi.DestFileName = "ixririo_project.json";
                                    cfi.Stream = new MemoryStream();
                                    CopyFileItemlist.Add(cfi);
                                }
                                else
                                {
                                    // An empty result means the language is not supported, and the
                                    // file is then skipped rather than uploaded under a guessed
                                    // name.
                                    string lang = GrafProDpTextProperties.ParseKennerSupportedLanguage(sFileName);
                                    if (lang.Length > 0)
                                    {
                                        CopyFileItem cfi = new CopyFileItem(s);
                                        cfi.DestFileName = @"ixririo_project." + lang + @".json";
                                        cfi.Stream = new MemoryStream();
                                        CopyFileItemlist.Add(cfi);
                                    }
                                }
                            }
                        }
                        continue;
                    }
                    if (sFileName.Contains(@".ixririo_project.UTF8-ob.".ToUpper()))
                    {
                        if (sFileName.StartsWith(cpu.Geraetetyp.ToUpper()))
                        {
                            if (cpu.SupportCpuUtf8_JsonFormat == true)
                            {
                                if (cpu.SupportMultiLanguage_JsonFormat == true)
                                {
                                    string lang = GrafProDpTextProperties.ParseKennerSupportedLanguage(sFileName);
                                    if (lang.Length > 0)
                                    {
                                        CopyFileItem cfi = new CopyFileItem(s);
                                        cfi.DestFileName = @"ixririo_project." + lang + @".json";
                                        cfi.Stream = new MemoryStream();
                                        CopyFileItemlist.Add(cfi);
                                    }
                                }
                                else 
                                {
                                    string lang = GrafProDpTextProperties.ParseKennerSupportedLanguage(sFileName);
                                    if (lang.Length > 0)
                                    {
                                        // For a UTF-8 CPU without multi-language support, only the
                                        // German source is uploaded, as the plain
                                        // "ixririo_project.json".
                                        if (lang == "de")
                                        {
                                            CopyFileItem cfi = new CopyFileItem(s);
                                            cfi.DestFileName = @"ixririo_project.json";
                                            cfi.Stream = new MemoryStream();
                                            CopyFileItemlist.Add(cfi);
                                        }
                                    }
                                }
                            }
                        }
                        continue;
                    }

                    // Any other .json or .csv file is uploaded under its own name, whatever the
                    // CPU flags or the graphic-file support say.
                    bool bIsFullName = (sFileName.EndsWith(".JSON") || sFileName.EndsWith(".CSV"));
                    if (bIsFullName == true)
                    {
                        CopyFileItemlist.Add(new CopyFileItem(s));
                        continue;
                    }

                    // The remaining files are uploaded only when graphic files are supported and
                    // the CPU lists patterns. Each pattern's "Wert" is turned into an anchored,
                    // case-sensitive regex. Example: "pv_*.svg" is escaped to "pv_\*\.svg" and
                    // becomes "^pv_.*\.svg$", where "?" stands for exactly one character.
                    if ((cpu.SupportGrafikFiles != null) && (bGraphicFilesSupported == true))
                    {
                        string strFileName = Path.GetFileName(s);
                        foreach (SaProperty sp in (List<SaProperty>)cpu.SupportGrafikFiles)
                        {
                            string strName = sp.GetItemValue("Wert");
                            string pattern = "^" + Regex.Escape(strName).Replace("\\*", ".*").Replace("\\?", ".") + "$";
                            Regex regE = new Regex(pattern);
                            if (regE.IsMatch(strFileName) == true)
                            {
                                if (CopyFileItemlist.Exists(x => x.FullFileName == strFileName) == false)
                                    CopyFileItemlist.Add(new CopyFileItem(s));
                            }
                        }
                    }
                }
            }
            return CopyFileItemlist;
        }

        /// <summary>
        /// WebControl-Dateien auf der CPU ermitteln, die zu löschen sind
        /// </summary>
        private static List<string> GetWCtrlFilesForDelete(out bool bRes, FtpTransfer ftp, bool bUploadWebCtrlFiles)
        {
            // Lists every remote file and always leaves bRes false. Names starting with
            // modassignment.json are kept. The listed JSON/CSV files and PV_ .js/.svg files are
            // always marked for deletion, and every other file only when bUploadWebCtrlFiles is
            // true. Matching is a case-insensitive prefix test, so "ixririo_project.json.bak" is
            // also deleted. A failed listing yields an empty list.
            bRes = false;
            List<string> wCtrlFiles = new List<string>();    // zu löschende Dateien

            List<string> listFiles = new List<string>();
            if (ftp.GetFileList(listFiles, "*.*"))
            {
                foreach (string s in listFiles)
                {
                    string str = s.ToUpper();
                    if (str.Length > 0)
                    {
                        if (str.StartsWith(@"modassignment.json".ToUpper()))
                        {
                            continue;
                        }
                        if (str.StartsWith(@"ixririo_counter.json".ToUpper()))    // E2201101806
                        {
                            wCtrlFiles.Add(s);
                            continue;
                        }
                        if (str.StartsWith(@"ixririo_project.json".ToUpper()))
                        {
                            wCtrlFiles.Add(s);
                            continue;
                        }
                        if (str.StartsWith(@"ixririo_io_s.json".ToUpper()))
                        {
                            wCtrlFiles.Add(s);
                            continue;
                        }
                        if (str.StartsWith(@"ixririo_pwd.csv".ToUpper()))
                        {
                            wCtrlFiles.Add(s);
                            continue;
                        }


                        if (str.StartsWith(@"project.json".ToUpper()))           // E2110101724
                        {
                            wCtrlFiles.Add(s);
                            continue;
                        }
                        if (str.StartsWith(@"io_s.json".ToUpper()))                // E2110101724
                        {
                            wCtrlFiles.Add(s);
                            continue;
                        }


                        // Only PV_ files ending in .JS or .SVG fall under this rule. .JGUI files
                        // are treated like any other file and are deleted only when web-control
                        // files are uploaded.
                        bool bDel = (str.StartsWith("PV_".ToUpper())) && (str.EndsWith(".JS".ToUpper()) || (str.EndsWith(".SVG".ToUpper())));
                        if (bDel == true)
                        {
                            wCtrlFiles.Add(s);
                            continue;
                        }

                        if (bUploadWebCtrlFiles == true)
                            wCtrlFiles.Add(s);

                    }
                }
            }
            return wCtrlFiles;
        }

        private static Dictionary<string, string> GetAllGrafikFilesFromCPU(out bool bRes, FtpTransfer ftp)
        {
            // Collects the PV graphic files present on the CPU: names containing "PV_" anywhere
            // that end in .JS, .JGUI or .SVG. The key is the uppercased name and the value the
            // original name, so later lookups are case-insensitive while deletion uses the real
            // name. With case-only duplicates, the first one listed is kept. bRes is always left
            // false.
            bRes = false;
            Dictionary<string, string> grafikFiles = new Dictionary<string, string>();    // alle bereits vorhandenen grafik-Elemente auf der CPU

            List<string> listFiles = new List<string>();
            if (ftp.GetFileList(listFiles, "*.*"))
            {
                foreach (string s in listFiles)
                {
                    string str = s.ToUpper();
                    if (str.Length > 0)
                    {
                        if (str.Contains("PV_"))
                        {
                            string sGrafikFile = "";
                            if (str.EndsWith(".JS")) sGrafikFile = str;
                            else if (str.EndsWith(".JGUI")) sGrafikFile = str;
                            else if (str.EndsWith(".SVG")) sGrafikFile = str;

                            if ((sGrafikFile.Length > 0) && (grafikFiles.ContainsKey(sGrafikFile) == false))
                                grafikFiles.Add(sGrafikFile, s);                    // Dateiname groß, Dateiname
                        }
                    }
                }
            }
            return grafikFiles;
        }

        /// <summary>
        /// FTP-Upload Web Cockpit: Spider-Dateien ermitteln
        /// </summary>
        public static string[] GetWebCtrlFiles(string strPath, bool bSpiderFiles, uint uiStation)
        {
           
            // Splits the local folder into two disjoint sets of full paths. bSpiderFiles true
            // returns everything except PV_ .js/.svg files. False returns only those PV_ files.
            // The three names in the switch are excluded in both modes, compared
            // case-insensitively.
            string[] sa = new string[] { };
            if (strPath == "") return sa;
            if (Directory.Exists(strPath) == false) return sa;
            

            string sTargetPlatform = "";
            // When no CPU is found the prefix stays empty, and then only names that begin directly
            // with "ixririo_project.ISO-8859-1" or "ixririo_project.UTF8-ob" are excluded below.
            CpuInfo cpu = HwInfo.FindCpuByAdr(uiStation);
            if (cpu != null)
                sTargetPlatform = ((XML_Geraet)(cpu.Geraet)).Geraetetyp + ".";

            List<string> fileList = new List<string>();
            String[] ss = Directory.GetFiles(strPath);
            if (ss != null)
            {
                foreach (string s in ss)
                {
                    string sFullFileName = Path.GetFileName(s);          // ohne Ordner

                    // folgende Dateien nicht übertragen ...
                    switch (sFullFileName.ToLower())
                    {
                        case "ixririo_pwd.csv":
                        case "ixririo_io_s.json":
                        case "ixririo_counter.json":
                            continue;
                    }

                    string fileName = String.Empty;
                    string fileNameUpper = Path.GetFileName(s).ToUpper();

                    bool bIsSpiderFile = fileNameUpper.StartsWith("PV_") && (fileNameUpper.EndsWith(".JS") || fileNameUpper.EndsWith(".SVG"));
                    if (bIsSpiderFile == true)
                    {
                        fileName = bSpiderFiles == true ? "" : s;
                    }
                    else
                    {
                        // Device-typed project sources are excluded here because
                        // GetProzessViewFiles uploads them under renamed destinations. This test
                        // is case-sensitive, unlike the PV_ test above.
                        if ((sFullFileName.StartsWith(sTargetPlatform + "ixririo_project.ISO-8859-1")) ||
                            (sFullFileName.StartsWith(sTargetPlatform + "ixririo_project.UTF8-ob")))
                            continue;

                        fileName = bSpiderFiles == true ? s : "";
                    }

                    if (fileName.Length > 0) fileList.Add(fileName);
                    
                }
            }
            return fileList.ToArray();
        }


        public static bool FtpUploadViewFiles(uint uiStation, SaWebFontHelper webFont, bool msg, ref int iProgress, int iTransmissionTimeout)
        {
            // Graphic support comes from firmware >= 300 or revision >= 656, or otherwise from any
            // device type other than exactly "6610". Example: firmware 205 with unknown revision
            // on "6610" gives false, and the default path is then redirected to /mnt/www/wctrl. A
            // type like "6610X" gets support from the second rule, so the StartsWith block does
            // not redirect it.
            ModulVersionData mvd = GetRevisonNumberFromCPU(uiStation);
            bool bGraphicFilesSupported = (mvd.FirmwareVersion >= 300) || (mvd.Revision >= 656);

            CpuProperties.Data cpu = CpuProperties.Create(uiStation, false, null);
            if (cpu == null) throw new Exception("CPU not available");
            

            if (bGraphicFilesSupported == false)
            {
                bGraphicFilesSupported = cpu.Geraetetyp != "6610";
            }

            // Exceptions thrown before the try block reach the caller directly, without the
            // message box or event-log entry that the catch below provides.
            FTP_Interface ftp = cpu.SecInfo.GetFtpApplicationAccess("FtpUploadViewFiles", iTransmissionTimeout);
            if (ftp == null) throw new Exception("Upload not supported");
            

            ftp.setRemoteHost(cpu.IpAdresse);

            if (cpu.Geraetetyp.StartsWith("6610"))
            {
                if (bGraphicFilesSupported == false)
                {
                    ftp.DefaultPath = "/mnt/www/wctrl";
                }
            }

            string strRes = "";              // leeren String benutzen, um die ersten Schritte des Uploads zu prüfen
            FtpTransfer fxp = new FtpTransfer(ftp);
            try
            {
                // Ping, Open and ChangeToDefaultDir must succeed in this order. Any failure throws
                // into the catch, which shows a message box and returns false.
                if (fxp.Ping() == false)
                    throw new Exception("not available");

                if (fxp.Open() == false)
                {
                    string s = "Connection fails";
                    if (fxp.Errors.Count >= 1) s += "\r\n\r\n " + fxp.Errors[0] + "\r\n\r\nFTP service not active ?";
                    throw new Exception(s);
                }

                // Da manche FTP-Programme das Wechseln in bestimmte Verzeichnisse nicht zulassen, müssen wir sicher das aktuelle Verzeichnis im FTP-Programm mit dem remoteDir synchronisieren
                if (fxp.ChangeToDefaultDir() == false) throw new Exception("cant change to default directory");

                List<CopyFileItem> listFilesToCopy = new List<CopyFileItem>();

                // alle bereits vorhandenen grafik-Elemente auf der CPU ermitteln
                Dictionary<string, string> grafikFiles = GetAllGrafikFilesFromCPU(out bool bRes, fxp);

                // Called with ushort.MaxValue rather than the station number. Files from this
                // folder are queued before the station's own folder.
                string strGrafikPath = DriveUtil.WebProzessView(ushort.MaxValue);
                List<CopyFileItem> fileListGrafik = GetProzessViewFiles(strGrafikPath, bGraphicFilesSupported, cpu);
                if (fileListGrafik.Count > 0)
                {
                    listFilesToCopy.AddRange(fileListGrafik);

                    // zu übertragende Dateien nicht auf der CPU löschen
                    foreach (CopyFileItem cfi in fileListGrafik)
                    {
                        string strCompareName = Path.GetFileName(cfi.FullFileName).ToUpper();
                        if (grafikFiles.ContainsKey(strCompareName)) grafikFiles.Remove(strCompareName);
                    }
                }

                // Spider-Dateien ermitteln
                string strPath = DriveUtil.WebProzessView(uiStation);
                List<CopyFileItem> fileList = GetProzessViewFiles(strPath, bGraphicFilesSupported, cpu);
                if (fileList.Count > 0)
                {
                    foreach (CopyFileItem cfi in fileList)
                    {
                        // - ixririo_pwd.csv bei Security überspringen (nicht auf Modul uploaden)
                        if (((ftp as FTPS_Interface) != null) && (cfi.FullFileName.ToUpper().Contains(@"ixririo_pwd.csv".ToUpper()) == true))
                        { }
                        else
                        {
                            listFilesToCopy.Add(cfi);

                            // zu übertragende Dateien nicht auf der CPU löschen
                            string strCompareName = Path.GetFileName(cfi.FullFileName).ToUpper();
                            if (grafikFiles.ContainsKey(strCompareName)) grafikFiles.Remove(strCompareName);
                        }

                    }
                }

                // Web-Schriftarten
                if (bGraphicFilesSupported == true)
                {
                    // - Web-Schriftart Verwaltung (Fonts Upload)
                    string curFontList = "";
                    // Fonts.info is read only when it exists; otherwise an empty list is passed
                    // in. When fonts are missing, the new Fonts.info is uploaded right away,
                    // before the queued font files are copied in the transfer loop.
                    if (fxp.ExistFile("Fonts.info", "")) fxp.DownloadTextFile(out curFontList, "Fonts.info");
                    List<string> missingFonts = webFont.BuildUploadFontList(curFontList);
                    if (missingFonts.Count > 0)
                    {
                        string strData = webFont.GetUploadFontList();
                        fxp.UploadTextFile("Fonts.info", strData);
                        foreach (string pathFile in missingFonts) listFilesToCopy.Add(new CopyFileItem(pathFile));
                    }
                }

                // delete unused Files in CPU
                List<string> listUnuesedFiles = grafikFiles.Select(kvp => kvp.Value).ToList();
                // Deletion failures and exceptions are ignored per file. Only the count of
                // successful deletions is traced. DoEvents keeps the window responsive between FTP
                // calls.
                if (listUnuesedFiles.Count > 0)
                {
                    int iDel = 0;
                    foreach (string f in listUnuesedFiles)
                    {
                        Application.DoEvents();
                        
                        try
                        {
                            if (fxp.Delete(f)) 
                                iDel++;
                        }
                        catch (Exception) {}
                    }
                    GProTraceMsg.Debug.Send("FtpUploadViewFiles() - " + iDel.ToString() + " von " + listUnuesedFiles.Count.ToString() + " nicht verwendete Dateien auf der CPU gelöscht");
                }

                // Dateiübertragung ausführen
                strRes = "";
                CopyFileItem[] filesToCopy = listFilesToCopy.ToArray();
                int iCopyFileSuccessfull = 0;

                // If the caller's iProgress is >= 0, it is raised by 10 per file and written back
                // through ref, with no clamp in that branch. Otherwise each file adds 100/n
                // percent, clamped at 100. Example: with 4 files the bar shows 25, 50, 75 and 100.
                int iLocalProgress = 100;                       // Lokaler ProgressBar Stand in Prozent
                double dAnteilsProzent = 100.0;
                double dSumProzent = 0.0;

                // With no files the share stays 100, but the loop body never runs, so the bar is
                // only reset afterwards.
                if (filesToCopy.GetLength(0) > 0)
                    dAnteilsProzent = 100.0 / (double)filesToCopy.GetLength(0);

                foreach (CopyFileItem cfi in filesToCopy)
                {
                    if (iProgress >= 0)
                    {
                        iProgress += 10;
                        iLocalProgress = iProgress;
                    }
                    else
                    {
                        dSumProzent += dAnteilsProzent;
                        iLocalProgress = (int)dSumProzent;
                        if (iLocalProgress > 100) iLocalProgress = 100;
                    }
                    Globals.AppForm.SetProgressBar(iLocalProgress);
                    Application.DoEvents();

                    bool bFileCopyRes = false;
                    // A failed copy only marks strRes and is traced; the loop goes on with the
                    // remaining files. Because the return below sits inside the try, such a
                    // failure returns false without the transfer-error message box.
                    bFileCopyRes = fxp.CopyTo(cfi);

                    if (bFileCopyRes == true)
                    {
                        iCopyFileSuccessfull++;
                    }
                    else
                    {
                        strRes = "Error";
                        GProTraceMsg.Debug.Send("FtpUploadViewFiles() - CopyTo Error <" + cfi.FullFileName + ">");
                    }
                    Application.DoEvents();
                }
                
                // On FTPS only: returns to the default directory and writes the BuildInfoUpload
                // JSON as UTF-8 under the name UploadInfo.json.
                if ((ftp as FTPS_Interface) != null)
                {
                    ftp.chdir(ftp.DefaultPath);
                    StringBuilder sb = BuildInfoUpload();
                    ftp.upload("UploadInfo.json", new MemoryStream(Encoding.UTF8.GetBytes(sb.ToString())));
                }

                fxp.Close();

                Globals.AppForm.ResetProgressBar();
                // Errors collected by FtpTransfer are shown and logged, but they do not affect the
                // return value. Only copy failures and exceptions do.
                if (fxp.Errors.Count > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (string sFTPERR in fxp.Errors)
                        sb.AppendLine(sFTPERR);

                    FormError f = new FormError(LangUtils.Translate("GrafPro.FullTitle"), "Beim FTP-Upload Vorgang traten folgende Probleme auf ...", sb);
                    f.ShowDialog();
                    EventLog.SaEventLog.Do.WriteLog(MethodBase.GetCurrentMethod(), EventLogEntryType.Error, sb.ToString());
                }

                return strRes == "";
            }
            catch (Exception e)                             // Fehlerbehandlung für eigenen Code
            {
                // The "####0" format prints the station number without padding but with at least
                // one digit, for example 0 or 12.
                strRes = "ERROR - FtpUploadViewFiles Station <" + uiStation.ToString("####0") + ">:  " + e.Message;
                GProTraceMsg.Debug.Send(strRes);

                GPException gpE = GPException.CastException(e);
                EventLog.SaEventLog.Do.WriteToErrLog(MethodBase.GetCurrentMethod(), gpE);
                
                Globals.AppForm.ResetProgressBar();
            }
            // Reached only through the catch, which always sets a non-empty strRes, so this path
            // shows the message and returns false.
            if (strRes != "")
            {
                MessageBoxSa.Show(strRes, LangUtils.Translate("MSG_TransferError"));
                return false;
            }
            return true;
        }


        /// <summary>
        /// u.a. FTP-Upload Web Cockpit
        /// </summary>
        public static bool FtpUploadIxririoCounter(uint uiStation, string strPathSpider, bool msg, bool bUploadWebCtrlFiles, ref int iProgress, int iTransmissionTimeout)
        {
            // Replaces only ixririo_counter.json on the CPU. The remote copy is deleted first,
            // then the local one from strPathSpider is uploaded if it exists. Connection failures
            // return false without a message. Once the local folder is valid it returns true, even
            // when the copy fails; that failure is only traced.
            CpuProperties.Data cpu = CpuProperties.Create(uiStation, false, null);
            if (cpu == null) throw new Exception("ERROR - FtpUploadIxririoCounter(): CPU not available");

            FTP_Interface ftp = cpu.SecInfo.GetFtpApplicationAccess("FtpUploadSpider", iTransmissionTimeout);
            if (ftp == null) return false;


            ModulVersionData mvd = GetRevisonNumberFromCPU(uiStation);
            ftp.setRemoteHost(cpu.IpAdresse);

            string strRes = "";              // leeren String benutzen, um die ersten Schritte des Uploads zu prüfen
            FtpTransfer fxp = new FtpTransfer(ftp);
            
            try
            {
                if (fxp.Ping() == false)
                    return false;

                if (fxp.Open() == false)
                {
                    return false;
                }

                // Da manche FTP-Programme das Wechseln in bestimmte Verzeichnisse nicht zulassen, müssen wir sicher das aktuelle Verzeichnis im FTP-Programm mit dem remoteDir synchronisieren
                if (fxp.ChangeToDefaultDir() == false) 
                    return false;

                #region .. spider ixririo_counter.json auf der CPU entfernen ..
                // Deletion errors are swallowed, so a missing or locked remote counter file does
                // not stop the upload.
                try
                {
                    List<string> wcListFiles = new List<string>();
                    if (fxp.GetFileList(wcListFiles, "ixririo_counter.json"))
                    {
                        foreach (string s in wcListFiles) 
                            fxp.Delete(s);
                    }
                }
                catch (Exception) { }

                #endregion


                // The local folder is checked only after the remote deletion. With an empty or
                // missing path, the remote counter file is already gone, nothing is uploaded, and
                // false is returned.
                string strPath = strPathSpider;
                if (strPath == "") 
                    return false;
                
                if (Directory.Exists(strPath) == false)
                    return false;


                // Dateiübertragung ausführen 
                string spiderFile = Path.Combine(strPath, "ixririo_counter.json");
                if (File.Exists(spiderFile))
                {
                    bool bFileCopyRes = fxp.CopyTo(new CopyFileItem(spiderFile));
                    if (bFileCopyRes == false)
                    {
                        GProTraceMsg.Debug.Send("FtpUploadIxririoCounter() - CopyTo Error <" + spiderFile + ">");
                    }
                }
                
                fxp.Close();
                // Reads the errors of the underlying FTP_Interface, not those of the FtpTransfer
                // wrapper.
                if (ftp.Errors.Count > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (string s in ftp.Errors)
                        sb.AppendLine(s);

                    FormError f = new FormError(LangUtils.Translate("GrafPro.FullTitle"), "Beim FTP-Upload Vorgang traten folgende Probleme auf ...", sb);
                    f.ShowDialog();
                    EventLog.SaEventLog.Do.WriteLog(MethodBase.GetCurrentMethod(), EventLogEntryType.Error, sb.ToString());
                }
                return true;
            }
            catch (Exception e)
            {
                strRes = "Error:" + e.Message;       // Fehlerbehandlung für eigenen Code
                GProTraceMsg.Debug.Send("FtpUploadIxririoCounter() - " + strRes);

                GPException gpE = GPException.CastException(e);
                EventLog.SaEventLog.Do.WriteToErrLog(MethodBase.GetCurrentMethod(), gpE);
                
                Globals.AppForm.ResetProgressBar();
            }

            // strRes is set only in the catch and always starts with "Error:", so this message box
            // appears exactly when an exception occurred.
            if (strRes != "")
            {
                MessageBoxSa.Show(strRes, LangUtils.Translate("MSG_TransferError"));
                return false;
            }
            return false;
        }


        /// <summary>
        /// u.a. FTP-Upload Web Cockpit
        /// </summary>
        /// <param name="msg">Messagebox anzeigen</param>
        public static bool FtpUploadSpider(uint uiStation, string strPathSpider, bool msg, bool bUploadWebCtrlFiles, ref int iProgress, int iTransmissionTimeout)
        {
            // Cleans up the CPU with GetWCtrlFilesForDelete and then uploads ixririo_counter.json
            // plus, when bUploadWebCtrlFiles is true, every non-PV web-control file from
            // strPathSpider. Early connection failures return false silently. Once uploading
            // starts it returns true even when individual copies fail. A summary message is shown
            // only when msg is true.
            CpuProperties.Data cpu = CpuProperties.Create(uiStation, false, null);
            if (cpu == null) throw new Exception("ERROR - FtpUploadSpider(): CPU not available");

            FTP_Interface ftp = cpu.SecInfo.GetFtpApplicationAccess("FtpUploadSpider", iTransmissionTimeout);
            if (ftp == null) return false;

            ModulVersionData mvd = GetRevisonNumberFromCPU(uiStation);
            ftp.setRemoteHost(cpu.IpAdresse);

            string strRes = "";              // leeren String benutzen, um die ersten Schritte des Uploads zu prüfen
            FtpTransfer fxp = new FtpTransfer(ftp);
            try
            {
                if (fxp.Ping() == false)
                    return false;

                if (fxp.Open() == false)
                {
                    return false;
                }

                // Da manche FTP-Programme das Wechseln in bestimmte Verzeichnisse nicht zulassen, müssen wir sicher das aktuelle Verzeichnis im FTP-Programm mit dem remoteDir synchronisieren
                if (fxp.ChangeToDefaultDir() == false) 
                    return false;

                bool bRes = false;
                // Runs before the local folder is validated, so an invalid strPathSpider still
                // leaves the CPU with its web-control files deleted and returns false.
                List<string> wCtrlFiles = GetWCtrlFilesForDelete(out bRes, fxp, bUploadWebCtrlFiles); // zu löschende Dateien
                if (wCtrlFiles.Count > 0)
                {
                    foreach (string s in wCtrlFiles)
                    {
                        try
                        {
                            fxp.Delete(s);
                        }
                        catch (Exception) { }
                    }
                }

                string strPath = strPathSpider;
                if (strPath == "") 
                    return false;
                
                if (Directory.Exists(strPath) == false)
                    return false;


                // Dateien zusammentragen
                List<string> fileList = new List<string>();
                {
                    // The counter file is queued first. GetWebCtrlFiles excludes
                    // ixririo_counter.json, so it is never queued twice.
                    string spiderFile = Path.Combine(strPath, "ixririo_counter.json");
                    if (File.Exists(spiderFile))
                        fileList.Add(spiderFile);
                }

                #region zusätzliche spider CSS, JS Dateien hinzufügen
                if (bUploadWebCtrlFiles)
                {
                    string[] sa = GetWebCtrlFiles(strPath, true, uiStation);
                    foreach (string s in sa) fileList.Add(s);
                }
                #endregion

                // Uploadliste nach progress statistik anpassen
                string[] files = fileList.ToArray();

                string strResult = "";
                int iCopyFileSuccessfull = 0;

                int iLocalProgress = 100;                       // Lokaler ProgressBar Stand in Prozent
                double dAnteilsProzent = 100.0;
                double dSumProzent = 0.0;

                // Same progress scheme as the view-file upload. The shared iProgress grows by 10
                // per file, or the local bar advances by 100/n percent.
                if (files.GetLength(0) > 0)
                    dAnteilsProzent = 100.0 / (double)files.GetLength(0);

                foreach (string file in files)
                {
                    if (iProgress >= 0)
                    {
                        iProgress += 10;
                        iLocalProgress = iProgress;
                    }
                    else
                    {
                        dSumProzent += dAnteilsProzent;
                        iLocalProgress = (int)dSumProzent;
                        if (iLocalProgress > 100) iLocalProgress = 100;
                    }
                    Globals.AppForm.SetProgressBar(iLocalProgress);
                    Application.DoEvents();

                    bool bFileCopyRes = false;
                    bFileCopyRes = fxp.CopyTo(new CopyFileItem(file));

                    if (bFileCopyRes == true)
                    {
                        iCopyFileSuccessfull++;
                    }
                    else
                    {
                        strResult = "Error";
                        GProTraceMsg.Debug.Send("FtpUploadSpider() - CopyTo Error <" + file + ">");
                    }
                    Application.DoEvents();
                }

                fxp.Close();

                Globals.AppForm.ResetProgressBar();
                // Ergebnis melden
                strResult = LangUtils.Translate("MSG_CopyInfo2", iCopyFileSuccessfull.ToString(), files.Length.ToString());
                if(ftp.Errors.Count>0) 
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (string s in ftp.Errors)
                        sb.AppendLine(s);

                    FormError f = new FormError(LangUtils.Translate("GrafPro.FullTitle"), "Beim FTP-Upload Vorgang traten folgende Probleme auf ...", sb);
                    f.ShowDialog();
                    EventLog.SaEventLog.Do.WriteLog(MethodBase.GetCurrentMethod(), EventLogEntryType.Error, sb.ToString());
                }
                if(msg) MessageBox.Show(strResult, LangUtils.Translate("MSG_TransferOK"));
                return true;
            }
            catch (Exception e)
            {
                strRes = "Error:" + e.Message;       // Fehlerbehandlung für eigenen Code
                GProTraceMsg.Debug.Send("FtpUploadSpider() - " + strRes);

                GPException gpE = GPException.CastException(e);
                EventLog.SaEventLog.Do.WriteToErrLog(MethodBase.GetCurrentMethod(), gpE);
                
                Globals.AppForm.ResetProgressBar();
            }

            if (strRes != "")
            {
                MessageBoxSa.Show(strRes, LangUtils.Translate("MSG_TransferError"));
                return false;
            }
            return false;
        }

        /// <summary>
        /// Generische Dateien ab PC auf die CPU kopieren ... 
        /// </summary>
        /// <param name="uiStation"></param>
        /// <param name="listFiles"></param>
        /// <param name="iTimeoutTransmission"></param>
        /// <param name="strAccess"></param>
        /// <returns></returns>
        public static string UploadFilesViaFtp(uint uiStation, List<FtpFileItem> listFiles, int iTimeoutTransmission, String strAccess = "")
        {
            // Uploads arbitrary local files to the paths and users that SecInfo maps to each file
            // name. A file without a mapping is skipped. A per-file upload exception is recorded
            // and the loop goes on. An unknown user aborts the rest through the outer catch.
            // Returns the collected error text, empty on success, and also shows it in a dialog
            // when non-empty.
            StringBuilder sb = new StringBuilder();

            FTP_Interface ftp = null;

            try
            {
                CpuProperties.Data cpu = CpuProperties.Create(uiStation, false, null);

                if (cpu == null) 
                    throw new Exception("ERROR - UploadFilesViaFtp(): CPU not available");

                ftp = cpu.SecInfo.GetFtpApplicationAccess("UploadFilesViaFtp", iTimeoutTransmission);
                if (ftp == null)
                    throw new Exception("ERROR - UploadFilesViaFtp(): FTP-Instance not available");

                ftp.setRemoteHost(cpu.IpAdresse);

                // Temporär für Debugzwecke Debug-Informationen aktivieren
                ftp.setDebug(Registry.Daten.DevelopFlag);

                ftp.login();
                ftp.setBinaryMode(true);

                foreach (FtpFileItem ffi in listFiles)
                {
                    string sFileName = System.IO.Path.GetFileName(ffi.FileName);

                    CpuProperties.Data.FtpFileToPath ftpFileToPath = cpu.SecInfo.GetFtpPathFromFile(sFileName);
                    if (ftpFileToPath == null)
                    {
                        continue;
                    }


                    // The session is reused while consecutive files share a user. Each change of
                    // user closes the connection and logs in again with the credentials SecInfo
                    // holds for that user.
                    if(ftpFileToPath.UserName != ftp.getRemoteUser)
                    {
                        // Neu login ...
                        ftp.close();
                        CpuProperties.Data.UserPassword up = cpu.SecInfo.GetPasswordFromUser(ftpFileToPath.UserName);
                        if (up == null) throw new Exception("ERROR - UploadFilesViaFtp(): Can't loging - User is unkown");
                        ftp.setRemoteUser(up.UserName);
                        ftp.setRemotePass(up.Password);
                        ftp.login();
                    }

                    ftp.chdir(ftpFileToPath.Path);
                    try
                    {
                        // Despite its name, this flag is true when the file did not exist on the
                        // CPU before the upload. chmod is therefore applied only on the first
                        // upload, and only when strAccess is given.
                        bool bFileAlreadyLoaded = ftp.existFile(System.IO.Path.GetFileName(ffi.FileName), ftpFileToPath.Path) == false;

                        ftp.upload(ffi.FileName);

                        if((bFileAlreadyLoaded == true) && (strAccess.Length > 0))                      // muss nur beim erstmaligem Kopieren verändert werden
                            ftp.chmod(strAccess, System.IO.Path.GetFileName(ffi.FileName));
                    }
                    catch (Exception e) { sb.AppendLine("FTP - upload <" + ffi.FileName + ">: " + e.Message); }
                }

                ftp.close();

                if (ftp.Errors.Count > 0)
                {
                    foreach (string s in ftp.Errors)
                        sb.AppendLine(s);
                }
            }
            catch (Exception e)
            {
                // Closes the connection before the error is reported, so a failed login or user
                // switch does not leave the session open.
                if (ftp != null) ftp.close();
                sb.AppendLine(e.Message);
            }

            if (sb.Length > 0)
            { 
                FormError f = new FormError(LangUtils.Translate("GrafPro.FullTitle"), "Beim FTP-Upload Vorgang traten folgende Probleme auf ...", sb);
                f.ShowDialog();
                EventLog.SaEventLog.Do.WriteLog(MethodBase.GetCurrentMethod(), EventLogEntryType.Error, sb.ToString());
            }

            return sb.ToString();
        }



        /// <summary>
        /// Ermittle Symboltabelle (LWL-Adressen) aus /mnt/dataflash/anlage der CPU 
        /// </summary>
        /// <param name="msFile">Inhalt von ""./symtab_bin"</param>
        /// <param name="uiStation">CPU</param>
        /// <returns>leer, wenn kein Fehler vorlag</returns>
        public static string DownloadStaSymTab(out MemoryStream msFile, uint uiStation, CpuProperties.Data a_cpu, int iTransmissionTimeout)
        {
            // Downloads symtab_bin from /mnt/dataflash/anlage into msFile, which stays null on
            // failure. If a_cpu already has SecInfo, it is used as is. For station 0 the data is
            // looked up by IP from the cache and copied into the caller's a_cpu object. a_cpu must
            // not be null. FTP errors are shown but still return an empty string; only exceptions
            // return their message.
            string ret = "";
            msFile = null;              // Inhalt von "./symtab_bin"

            CpuProperties.Data cpu = null;
            if (a_cpu.SecInfo != null)
                cpu = a_cpu;
            else
            {
                if (uiStation == 0) // Security orientierte GPO  kann wegen der Security uiStation = 0 nicht über GPI die LWL-Adresse finden - suche über Cache-File
                {
                    CpuProperties.Data cpuData = CpuProperties.Create(0, true, a_cpu.IpAdresse);
                    // cpu is still null at this point, so the branch runs whenever the cache
                    // returned an object. A null result leaves cpu null and leads to the exception
                    // below.
                    if (cpuData != cpu)
                    {
                        a_cpu.IpAdresse = cpuData.IpAdresse;
                        a_cpu.SecInfo = cpuData.SecInfo;
                        cpu = a_cpu;
                    }
                }
                else
                    cpu = CpuProperties.Create(uiStation, false, null);
            }

            if (cpu == null) throw new Exception("ERROR - DownloadStaSymTab(): CPU not available");

            FTP_Interface ftp = cpu.SecInfo.GetFtpApplicationAccess("DownloadStaSymTab", iTransmissionTimeout);
            if(ftp == null) throw new Exception("ERROR - DownloadStaSymTab(): CPU not available");


            try
            {
                ftp.setRemoteHost(cpu.IpAdresse);

                // Temporär für Debugzwecke Debug-Informationen aktivieren
                ftp.setDebug(Registry.Daten.DevelopFlag);

                ftp.login();
                ftp.setBinaryMode(true);
                ftp.chdir("/mnt/dataflash/anlage");
                
                // Downloads straight into the out parameter, so the caller receives whatever
                // stream the FTP layer produced even when it then reports errors.
                ftp.download("./symtab_bin", ref msFile, false);

                ftp.close();

                if (ftp.Errors.Count > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (string s in ftp.Errors)
                        sb.AppendLine(s);

                    FormError f = new FormError(LangUtils.Translate("GrafPro.FullTitle"), "Beim FTP-Upload Vorgang traten folgende Probleme auf ...", sb);
                    f.ShowDialog();
                    EventLog.SaEventLog.Do.WriteLog(MethodBase.GetCurrentMethod(), EventLogEntryType.Error, sb.ToString());
                }
            }
            catch (Exception e)
            {
                ret = e.Message;
                // The connection is closed here as well, because an exception after login would
                // otherwise leave it open.
                ftp.close();
            }

            return ret;
        }


        /// <summary>
        /// Ermittle Symboltabelle (LWL-Adressen) aus /mnt/sram/dat der CPU 
        /// </summary>
        /// <param name="msFile">Inhalt von ""./symtab_dynamic"</param>
        /// <param name="uiStation">CPU</param>
        /// <returns>leer, wenn kein Fehler vorlag</returns>
        public static string DownloadDynSymTab(out MemoryStream msFile, uint uiStation, CpuProperties.Data a_cpu, int iTransmissionTimeout)
        {
            // Works like DownloadStaSymTab but reads symtab_dynamic from /mnt/sram/dat. It uses
            // the same station-0 cache lookup, which also writes IP and SecInfo back into the
            // caller's a_cpu.
            string ret = "";
            msFile = null;              // Inhalt von "./symtab_dynamic"

            CpuProperties.Data cpu = null;
            if (a_cpu.SecInfo != null)
                cpu = a_cpu;
            else
            {
                if (uiStation == 0) // Security orientierte GPO  kann wegen der Security uiStation = 0 nicht über GPI die LWL-Adresse finden - suche über Cache-File
                {
                    CpuProperties.Data cpuData = CpuProperties.Create(0, true, a_cpu.IpAdresse);
                    // As above, cpu is null here, so only a null cache result skips this branch
                    // and leads to the exception below.
                    if (cpuData != cpu)
                    {
                        a_cpu.IpAdresse = cpuData.IpAdresse;
                        a_cpu.SecInfo = cpuData.SecInfo;
                        cpu = a_cpu;
                    }
                }
                else
                    cpu = CpuProperties.Create(uiStation, false, null);
            }

            if (cpu == null) throw new Exception("ERROR - DownloadDynSymTab(): CPU not available");

            FTP_Interface ftp = cpu.SecInfo.GetFtpApplicationAccess("DownloadDynSymTab", iTransmissionTimeout);
            if (ftp == null) throw new Exception("ERROR - DownloadDynSymTab(): FTP Service not available");

            try
            {
                ftp.setRemoteHost(cpu.IpAdresse);

                // Temporär für Debugzwecke Debug-Informationen aktivieren
                ftp.setDebug(Registry.Daten.DevelopFlag);

                ftp.login();
                ftp.setBinaryMode(true);
                ftp.chdir("/mnt/sram/dat");

                ftp.download("./symtab_dynamic", ref msFile, false);

                ftp.close();

                if (ftp.Errors.Count > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (string s in ftp.Errors)
                        sb.AppendLine(s);

                    FormError f = new FormError(LangUtils.Translate("GrafPro.FullTitle"), "Beim Vorgang dynamische Symtab laden, traten folgende Probleme auf ...", sb);
                    f.ShowDialog();
                    EventLog.SaEventLog.Do.WriteLog(MethodBase.GetCurrentMethod(), EventLogEntryType.Error, sb.ToString());
                }
            }
            catch (Exception e)
            {
                ret = e.Message;
                ftp.close();
            }

            return ret;
        }


        /// <summary>
        /// Entfernt die prozessview Dateien auf der CPU
        /// </summary>
        public static bool RemoveProzessViewFiles(uint uiStation, bool bInclProjectJson, bool bInclFonts, int iTransmissionTimeout, List<KeyValuePair<string, MemoryStream>> listEmptyProjectJson)
        {
            // Uses the same graphic-support decision, FTP application name and 6610 path redirect
            // as FtpUploadViewFiles, so it clears the directory that the upload fills. PV
            // .js/.jgui/.svg files are always deleted, project JSON files only with
            // bInclProjectJson, and fonts only with bInclFonts. Then each supplied stream is
            // uploaded under its key name. Returns true unless an exception occurs.
            ModulVersionData mvd = GetRevisonNumberFromCPU(uiStation);
            bool bGraphicFilesSupported = (mvd.FirmwareVersion >= 300) || (mvd.Revision >= 656);


            CpuProperties.Data cpu = CpuProperties.Create(uiStation, false, null);
            if (cpu == null) throw new Exception("CPU not available");

            if (bGraphicFilesSupported == false)
            {
                bGraphicFilesSupported = cpu.Geraetetyp != "6610";
            }

            FTP_Interface ftp = cpu.SecInfo.GetFtpApplicationAccess("FtpUploadViewFiles", iTransmissionTimeout);
            if (ftp == null) throw new Exception("Upload not supported");


            ftp.setRemoteHost(cpu.IpAdresse);

            if (cpu.Geraetetyp.StartsWith("6610"))
            {
                if (bGraphicFilesSupported == false)
                {
                    ftp.DefaultPath = "/mnt/www/wctrl";
                }
            }

            string strRes = "";              // leeren String benutzen, um die ersten Schritte des Uploads zu prüfen
            FtpTransfer fxp = new FtpTransfer(ftp);
            try
            {
                if (fxp.Ping() == false)
                    throw new Exception("not available");

                if (fxp.Open() == false)
                {
                    string s = "Connection fails";
                    if (fxp.Errors.Count >= 1) s += "\r\n\r\n " + fxp.Errors[0] + "\r\n\r\nFTP service not active ?";
                    throw new Exception(s);
                }

                // Da manche FTP-Programme das Wechseln in bestimmte Verzeichnisse nicht zulassen, müssen wir sicher das aktuelle Verzeichnis im FTP-Programm mit dem remoteDir synchronisieren
                if (fxp.ChangeToDefaultDir() == false) throw new Exception("cant change to default directory");

                // ermittle alle bereits vorhandenen grafik-Elemente auf der CPU
                Dictionary<string, string> grafikFiles = new Dictionary<string, string>();
                List<string> listFiles = new List<string>();
                if (fxp.GetFileList(listFiles, "*.*"))
                {
                    foreach (string s in listFiles)
                    {
                        string str = s.ToUpper();
                        if (str.Length > 0)
                        {
                            // The PV test comes first, so a name that also contains
                            // "ixririo_project." is handled as a graphic file.
                            if (str.Contains("PV_"))
                            {
                                string sGrafikFile = "";
                                if (str.EndsWith(".JS")) sGrafikFile = str;
                                else if (str.EndsWith(".JGUI")) sGrafikFile = str;
                                else if (str.EndsWith(".SVG")) sGrafikFile = str;

                                if ((sGrafikFile.Length > 0) && (grafikFiles.ContainsKey(sGrafikFile) == false))
                                    grafikFiles.Add(sGrafikFile, s);                    // Dateiname groß, Dateiname
                                continue;
                            }
                            else if (str.Contains("ixririo_project.".ToUpper()) && str.EndsWith(".json".ToUpper()))
                            {
                                if (bInclProjectJson == true)                           // ixririo_project.”LANG”.json, ixririo_project.json
                                    grafikFiles.Add(str, s); 
                                continue;
                            }
                            else if ((str.Contains("Fonts.info".ToUpper())) || (str.Contains("Roboto-".ToUpper()) && str.EndsWith(".ttf".ToUpper())) || (str.Contains("OpenSans-".ToUpper()) && str.EndsWith(".ttf".ToUpper())) || (str.Contains("Arimo-".ToUpper()) && str.EndsWith(".ttf".ToUpper())))
                            {
                                if (bInclFonts == true)
                                    grafikFiles.Add(str, s);
                                continue;
                            }


                        }
                    }
                }

                // delete unused Files in CPU
                List<string> unsedFiles = grafikFiles.Select(kvp => kvp.Value).ToList();
                if (unsedFiles.Count > 0)
                {
                    int iDel = 0;
                    foreach (string f in unsedFiles)
                    {
                        Application.DoEvents();

                        try
                        {
                            if (fxp.Delete(f))
                                iDel++;
                        }
                        catch (Exception) { }
                    }
                    GProTraceMsg.Debug.Send("FtpUploadViewFiles() - " + iDel.ToString() + " von " + unsedFiles.Count.ToString() + " nicht verwendete Dateien auf der CPU gelöscht");
                }

                // upload preconfigurated ixririo_project
                foreach (KeyValuePair<String, MemoryStream> s in listEmptyProjectJson)
                {
                    Application.DoEvents();
                    try
                    {
                        // Copies the contents into a fresh stream, because ToArray ignores the
                        // stream position. The caller's stream is disposed afterwards whether the
                        // upload succeeded or not. A null value throws here, is swallowed by the
                        // catch, and skips the dispose.
                        MemoryStream ms = new MemoryStream(s.Value.ToArray()); 
                        ftp.upload(s.Key, ms);
                    }
                    catch (Exception) { }
                    if(s.Value != null)
                        s.Value.Dispose();
                }

                // On FTPS, writes the same UploadInfo.json as the view upload, without first
                // changing directory again.
                if ((ftp as FTPS_Interface) != null)
                {
                    StringBuilder sb = BuildInfoUpload();
                    ftp.upload("UploadInfo.json", new MemoryStream(Encoding.UTF8.GetBytes(sb.ToString())));
                }

                fxp.Close();

                Globals.AppForm.ResetProgressBar();
                return true;
            }
            catch (Exception e)                             // Fehlerbehandlung für eigenen Code
            {
                // Reuses the FtpUploadViewFiles prefix, so log entries from both operations look
                // the same.
                strRes = "ERROR - FtpUploadViewFiles Station <" + uiStation.ToString("####0") + ">:  " + e.Message;
                GProTraceMsg.Debug.Send(strRes);

                GPException gpE = GPException.CastException(e);
                EventLog.SaEventLog.Do.WriteToErrLog(MethodBase.GetCurrentMethod(), gpE);
                
                Globals.AppForm.ResetProgressBar();
            }
            if (strRes != "")
            {
                MessageBoxSa.Show(strRes, LangUtils.Translate("MSG_TransferError"));
                return false;
            }
            return true;
        }


        /// <summary>
        /// CPU-spezifische Dateien via FTP auf den PC sichern
        /// </summary>
        /// <param name="uiStation"></param>
        /// <returns></returns>
        public static string BackFilesViaFtp(uint uiStation, int iTimeoutTransmission)
        {
            // Copies each backup file listed in SecInfo from the CPU to its PC path, logging in
            // again whenever the required user changes. Per-file problems are added to Errors and
            // the loop continues. An unknown user aborts everything through the outer catch.
            // Returns the exception message, or empty; FTP errors are only shown in the dialog.
            string strRV = "";
            FTP_Interface ftp = null;

            try
            {
                CpuProperties.Data cpu = CpuProperties.Create(uiStation, false, null);
                if (cpu == null) throw new Exception("ERROR - BackFilesViaFtp(): CPU not available");

                ftp = cpu.SecInfo.GetFtpApplicationAccess("BackFilesViaFtp", iTimeoutTransmission);
                if(ftp == null) throw new Exception("ERROR - BackFilesViaFtp(): FTP-Instance not available");

                ftp.setRemoteHost(cpu.IpAdresse);

                ftp.setDebug(Registry.Daten.DevelopFlag);

                ftp.login();
                ftp.setBinaryMode(true);

                CpuProperties.Data.FtpBackupFile[] ftpBackFiles = cpu.SecInfo.ListFtpBackupFile.ToArray();
                foreach (CpuProperties.Data.FtpBackupFile ftpBackFile in ftpBackFiles)
                {
                    Application.DoEvents();
                    if (ftpBackFile.UserName != ftp.getRemoteUser)
                    {
                        ftp.close();
                        CpuProperties.Data.UserPassword up = cpu.SecInfo.GetPasswordFromUser(ftpBackFile.UserName);
                        if (up == null) throw new Exception("ERROR - BackFilesViaFtp(): Can't loging - User is unkown");
                        ftp.setRemoteUser(up.UserName);
                        ftp.setRemotePass(up.Password);
                        ftp.login();
                    }

                    try
                    {
                        if (ftp.chdir(ftpBackFile.PathCpu))
                        {
                            string strFile = Path.Combine(ftpBackFile.PathPC, ftpBackFile.File); ;

                            // For an optional file that is missing on the CPU, the PC copy is
                            // deleted, so the backup folder matches the CPU. A required file is
                            // downloaded without checking, and its failure is caught below.
                            if (ftpBackFile.Required == false)          // WV2312021105
                            {
                                if (ftp.existFile(ftpBackFile.File, ftpBackFile.PathCpu))
                                    ftp.download(ftpBackFile.File, strFile);
                                else
                                {
                                    if (File.Exists(strFile))
                                        File.Delete(strFile);
                                }
                            }
                            else
                                ftp.download(ftpBackFile.File, strFile);
                        }
                        else ftp.Errors.Add("FTP - chdir <" + ftpBackFile.PathCpu + "> fails");
                    }
                    catch (Exception)
                    {
                        ftp.Errors.Add("FTP - BackFilesViaFtp <Station: " + uiStation.ToString() + " - " + ftpBackFile.PathCpu + "> fails");
                    }
                }

                ftp.close();

                if (ftp.Errors.Count > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (string s in ftp.Errors)
                        sb.AppendLine(s);

                    FormError f = new FormError(LangUtils.Translate("GrafPro.FullTitle"), "Beim BackFilesViaFtp Vorgang traten folgende Probleme auf ...", sb);
                    f.ShowDialog();
                    EventLog.SaEventLog.Do.WriteLog(MethodBase.GetCurrentMethod(), EventLogEntryType.Error, sb.ToString());
                }
            }
            catch (Exception e)
            {
                if (ftp != null) ftp.close();
                strRV = e.Message;
            }
            return strRV;
        }



        /// <summary>
        /// Werkseinstellung aller Module und Sps dieser Station zurückschreiben
        /// 1.) Standard-Symboltabelle ins Modul kopieren
        /// 2.) Spider-Dateien löschen
        /// </summary>
        /// <returns>leer - No Error</returns>
        public static string WerkseinstellungCpuModulViaFtp(uint uiStation, int iTransmissionTimeout, IWriteFtpResult wnd = null)
        {
            // Resets the module to factory state. First the default symbol table is copied over
            // the active one. Then the web files in the "FtpUploadSpider" directory are deleted,
            // then the files listed in ListFtpDelFileWE, and on FTPS an empty UploadInfo.json is
            // written. wnd is passed on to the FTP access. Returns an empty string on success,
            // otherwise the exception message.
            string sMsgResult = "";

            CpuProperties.Data cpu = CpuProperties.Create(uiStation, false, null);
            if (cpu == null) throw new Exception("ERROR - WerkseinstellungCpuModulViaFtp(): CPU not available");
            
            FTP_Interface ftp = cpu.SecInfo.GetFtpApplicationAccess("Werkseinstellung", iTransmissionTimeout, wnd);
            if(ftp == null) throw new Exception("ERROR - WerkseinstellungCpuModulViaFtp(): CPU not available");


            try
            {
                ftp.setRemoteHost(cpu.IpAdresse);
                ftp.setDebug(Registry.Daten.DevelopFlag);
                ftp.login();

                const string sCpyName = @"CPY_symtab_bin";
                const string sPrCpyName = @"symtab_bin";

                // Any leftover temp copy is removed first, so the upload below never sends stale
                // contents if the download fails to write.
                string sTemp = Path.GetTempPath();
                string sFile = Path.Combine(sTemp, sCpyName);
                if (File.Exists(sFile)) File.Delete(sFile);

                ftp.setBinaryMode(true);
                ftp.chdir(@"/mnt/dataflash/bin");
                ftp.download(@"./symtab_default", sFile);
                
                ftp.chdir(@"/trovis/firmware");
                // Uploads under the temporary name CPY_symtab_bin and only then renames it.
                // symtab_bin is therefore replaced only after the whole file has arrived.
                ftp.upload(sFile);
                ftp.renameRemoteFile(sCpyName, sPrCpyName);

                CpuProperties.Data.FtpApplication ftp_App = cpu.SecInfo.GetFtpApp("FtpUploadSpider");
                if (ftp_App != null)
                {
                    ftp.chdir(ftp_App.DefaultPath);

                    List<string> listSpiderFiles = new List<string>();
                    // Every listed name except those starting with modassignment.json ends up in
                    // the list. The earlier branches only change which line adds the name, not the
                    // result.
                    string[] sa = ftp.getFileList("*.*", ftp_App.DefaultPath, false);  // werden erstmal alle Spider-Dateien gelöscht

                    if ((sa != null) && (sa.Length > 0))
                    {
                        foreach (string s in sa)
                        {
                            string str = s.ToUpper();
                            if (str.Length > 0)
                            {
                                if (str.StartsWith(@"modassignment.json".ToUpper())) 
                                {
                                    continue;
                                }
                                if (str.StartsWith(@"ixririo_counter.json".ToUpper()))    // E2201101806
                                {
                                    listSpiderFiles.Add(s);
                                    continue;
                                }
                                if (str.StartsWith(@"ixririo_project.json".ToUpper()))
                                {
                                    listSpiderFiles.Add(s);
                                    continue;
                                }
                                if (str.StartsWith(@"ixririo_io_s.json".ToUpper()))
                                {
                                    listSpiderFiles.Add(s);
                                    continue;
                                }
                                if (str.StartsWith(@"ixririo_pwd.csv".ToUpper()))
                                {
                                    listSpiderFiles.Add(s);
                                    continue;
                                }


                                if (str.StartsWith(@"project.json".ToUpper()))           // E2110101724
                                {
                                    listSpiderFiles.Add(s);
                                    continue;
                                }
                                if (str.StartsWith(@"io_s.json".ToUpper()))                // E2110101724
                                {
                                    listSpiderFiles.Add(s);
                                    continue;
                                }


                                bool bDel = (str.StartsWith("PV_".ToUpper())) && (str.EndsWith(".JS".ToUpper()) || (str.EndsWith(".SVG".ToUpper())));
                                if (bDel == true)
                                {
                                    listSpiderFiles.Add(s);
                                    continue;
                                }

                                listSpiderFiles.Add(s);
                            }

                        }
                    }

                    foreach (string s in listSpiderFiles)
                    {
                        try
                        {
                            ftp.deleteRemoteFile(s);
                        }
                        catch (Exception e) 
                        {
                            // Failures are recorded with the inner exception message, if any, and
                            // the remaining deletions continue.
                            string str = e.InnerException != null ? " [" + e.InnerException.Message + "]" : "";
                            ftp.Errors.Add("FTP - deleteRemoteFile <" + s + ">: " + e.Message + str);
                        }
                    }
                }

                ftp.chdir(ftp.DefaultPath);

                List<string> deleteFiles = new List<string>();
                foreach (CpuProperties.Data.FtpFileToDel f in cpu.SecInfo.ListFtpDelFileWE)
                {
                    if (f != null)
                    {
                        // Three entry kinds: a filter mask with File asks the server for matching
                        // names, a mask with RegExFilterList matches wildcard patterns against the
                        // full listing, and a non-mask entry deletes File literally. Example:
                        // pattern "*_ETHERNET_.xml" becomes "^.*_ETHERNET_\.xml$", matched
                        // case-sensitively.
                        if (f.FilterMask == true)
                        {
                            if (f.File != null)
                            {
                                string[] deleteRemoteFiles = ftp.getFileList(f.File, ftp.DefaultPath, false);
                                if ((deleteRemoteFiles != null) && (deleteRemoteFiles.Length > 0))
                                    deleteFiles.AddRange(deleteRemoteFiles);
                            }
                            else if ((f.RegExFilterList != null) && (f.RegExFilterList != null) && (f.RegExFilterList.Count > 0))
                            {
                                // RegularExpression
                                Dictionary<string, object> fullDeleteFiles = new Dictionary<string, object>();
                                string[] remDirFiles = ftp.getFileList("*.*", ftp.DefaultPath, false);

                                foreach (string remDirFile in remDirFiles)
                                {
                                    foreach (string regExFilter in f.RegExFilterList)
                                    {
                                        string pattern = "^" + Regex.Escape(regExFilter).Replace("\\*", ".*").Replace("\\?", ".") + "$";
                                        Regex regE = new Regex(pattern);
                                        if (regE.IsMatch(remDirFile) == true)
                                        {
                                            // Names are collected in a dictionary so that a file
                                            // matched by several patterns of the same entry is
                                            // added only once.
                                            if (fullDeleteFiles.ContainsKey(remDirFile) == false)
                                                fullDeleteFiles.Add(remDirFile, null);
                                        }
                                        
                                    }
                                }
                                deleteFiles.AddRange(fullDeleteFiles.Keys);
                            }
                        }
                        else
                            deleteFiles.Add(f.File);
                    }
                }

                // doppelte deleteFiles falls ein Modul xmls zum Löschen definiert haben (_ETHERNET_.xml), während ein anderes modul die Regexp (.*_ETHERNET_.xml) aufruft ...
                Dictionary<string, string> curFiles = ftp.getFileList("*.*", ftp.DefaultPath, false).Distinct().ToDictionary(x => x.Trim().ToUpper(), x => x);

                foreach (string s in deleteFiles)
                {
                    string fileName = s.Trim();
                    try
                    {
                        // Only names present in the single listing taken above are deleted,
                        // matched case-insensitively after trimming, so configured files that do
                        // not exist produce no FTP error.
                        if (curFiles.ContainsKey(fileName.ToUpper()))
                            ftp.deleteRemoteFile(fileName);
                    }
                    catch (Exception e)
                    {
                        string str = e.InnerException != null ? " [" + e.InnerException.Message + "]" : "";
                        ftp.Errors.Add("FTP - deleteRemoteFile <" + fileName + ">: " + e.Message + str);
                    }
                }


                // Writes an UploadInfo.json with empty values. Its field set differs from
                // BuildInfoUpload: there is no grafpro_rev or change1.
                if ((ftp as FTPS_Interface) != null)
                {
                    ftp.chdir(ftp.DefaultPath);
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("{");
                    sb.AppendLine("   \"lastUpload\" : \"" + SF.BuildStaticDateFormat(System.DateTime.Now) + "\",");
                    sb.AppendLine("   \"project\" : \"" + "" + "\",");
                    sb.AppendLine("   \"comment\" : \"" + "" + "\",");
                    sb.AppendLine("   \"user\" : \"" + "" + "\",");
                    sb.AppendLine("   \"grafpro\" : \"" + "" + "\",");
                    sb.AppendLine("   \"grafpro_fb\" : \"" + "" + "\",");
                    sb.AppendLine("   \"change2\" : \"" + "" + "\",");
                    sb.AppendLine("   \"change3\" : \"" + "" + "\"");
                    sb.AppendLine();
                    sb.AppendLine("}");
                    ftp.upload("UploadInfo.json", new MemoryStream(Encoding.UTF8.GetBytes(sb.ToString())));
                }

                if (File.Exists(sFile)) File.Delete(sFile);

                ftp.close();

                if (ftp.Errors.Count > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (string s in ftp.Errors)
                        sb.AppendLine(s);

                    FormError f = new FormError(LangUtils.Translate("GrafPro.FullTitle"), "Beim Vorgang Werkseinstellung traten folgende Probleme auf ...", sb);
                    f.ShowDialog();
                    EventLog.SaEventLog.Do.WriteLog(MethodBase.GetCurrentMethod(), EventLogEntryType.Error, sb.ToString());
                }
            }
            catch (Exception e)
            {
                // The temp symbol-table copy is not removed on this path; only the connection is
                // closed.
                ftp.close();
                sMsgResult = e.Message;
            }
            return sMsgResult;
        }

        /// <summary>
        /// Firmware-Update-Datei auf die CPU übertragen
        /// </summary>
        /// <param name="uiStation"></param>
        /// <param name="strWupFile"></param>
        /// <param name="strOldName"></param>
        /// <param name="strNewName"></param>
        /// <returns></returns>
        public static string DoFirmwareUpdate(uint uiStation, string strWupFile, string strOldName, string strNewName, int iTransmissionTimeout)
        {
            // Uploads the update file to /mnt/sd_mmc/install_enc/update and renames strOldName to
            // strNewName. The rename only succeeds if strOldName names a file present in that
            // directory after the upload. Uses the "UploadFilesViaFtp" access. Returns an empty
            // string or the exception message.
            CpuProperties.Data cpu = CpuProperties.Create(uiStation, false, null);
            if (cpu == null) throw new Exception("ERROR - DoFirmwareUpdate(): CPU not available");

            FTP_Interface ftp = cpu.SecInfo.GetFtpApplicationAccess("UploadFilesViaFtp", iTransmissionTimeout);
            if (ftp == null) throw new Exception("ERROR - DoFirmwareUpdate(): CPU not available");


            string strMsgResult = "";
            try
            {
                ftp.setRemoteHost(cpu.IpAdresse);

                // Temporär für Debugzwecke Debug-Informationen aktivieren
                ftp.setDebug(Registry.Daten.DevelopFlag);

                ftp.login();
                
                ftp.setBinaryMode(true);
                ftp.chdir(@"/mnt/sd_mmc/install_enc/update");
                ftp.upload(strWupFile);
                ftp.renameRemoteFile(strOldName, strNewName);

                ftp.close();
            }
            catch (Exception e)
            {
                ftp.close();
                strMsgResult = e.Message;
            }
            return strMsgResult;
        }

        /// <summary>
        /// Welcher Zeitpunkt - hole das Datei "/mnt/sd_mmc/install_enc/log/progress_bar.log"
        /// </summary>
        /// <param name="msFile"></param>
        /// <param name="uiStation"></param>
        /// <param name="dtModulOnStartUpdate"></param>
        /// <returns></returns>
        public static string GetProcessbarFirmwareUpdate(out MemoryStream msFile, uint uiStation, DateTime dtModulOnStartUpdate, int iTransmissionTimeout)
        {
            // Returns the module's progress log only if it was written after dtModulOnStartUpdate;
            // otherwise msFile stays null. The live progress_bar.log is first renamed to
            // cpy_progress_bar.log, replacing any older copy. Without a live log, the copy from an
            // earlier call is examined instead.
            CpuProperties.Data cpu = CpuProperties.Create(uiStation, false, null);
            if (cpu == null) throw new Exception("ERROR - DoFirmwareUpdate(): CPU not available");

            FTP_Interface ftp = cpu.SecInfo.GetFtpApplicationAccess("UploadFilesViaFtp", iTransmissionTimeout);
            if (ftp == null) throw new Exception("ERROR - DoFirmwareUpdate(): CPU not available");


            string strMsgResult = "";
            msFile = null;
            try
            {
                ftp.setRemoteHost(cpu.IpAdresse);

                // Temporär für Debugzwecke Debug-Informationen aktivieren
                ftp.setDebug(Registry.Daten.DevelopFlag);

                ftp.login();
                
                ftp.setBinaryMode(true);                                    // für generischen Zugriff immer auf .setBinaryMode(true);
                ftp.chdir(@"/mnt/sd_mmc/install_enc/log");
                
                if (ftp.existFile(@"progress_bar.log", @"/mnt/sd_mmc/install_enc/log") == true)
                {
                    if (ftp.existFile(@"cpy_progress_bar.log", @"/mnt/sd_mmc/install_enc/log") == true)
                        ftp.deleteRemoteFile("./cpy_progress_bar.log");
                    ftp.renameRemoteFile(@"progress_bar.log", "cpy_progress_bar.log");
                }

                DateTime dtProgressbar = DateTime.MinValue;
                ftp.fileDate(ref dtProgressbar, "./cpy_progress_bar.log");
                // The timestamp is converted to local time before the comparison. The comparison
                // is strict, so a log stamped exactly at the start time is not downloaded.
                dtProgressbar = dtProgressbar.ToLocalTime();

                if (DateTime.Compare(dtProgressbar, dtModulOnStartUpdate) > 0)
                {
                    ftp.download(@"./cpy_progress_bar.log", ref msFile, false);
                }

                ftp.close();
            }
            catch (Exception e)
            {
                ftp.close();
                strMsgResult = e.Message;
            }
            return strMsgResult;
        }


    }
}
