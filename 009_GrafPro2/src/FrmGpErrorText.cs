/*
 * Builds an RTF error report for a dialog from an exception or a message string, adds revision,
 * build, program-property and system sections, and lets the user save the report as a file or hand
 * it to the mail client. The constructor calls BuildRtfErrorText once. That method loads RTF
 * template strings from the assembly resources and replaces their $$ARG...$$ placeholders with
 * text produced by the section helpers. The helpers end their lines with \par and turn backslashes
 * into slashes, so paths and stack frames are not read as RTF control words. The save and send
 * handlers both work on the Rtf already in the RichTextBox, so they only see what the constructor
 * put there.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Collections;

using SaPluginInterface;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.E33_Utils.Exception;
using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.DataBase;

using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;

namespace GrafPro2
{
    /// <summary>
    /// Comparer to sort a generic list - https://msdn.microsoft.com/de-de/library/w56d4y5z.aspx
    /// </summary>
    public class AssemblyPropSortName : System.Collections.Generic.IComparer<SaProperty>
    {
        /// <summary>
        /// Orders two properties by their Name strings with String.CompareTo; BuildInfoToRTF uses
        /// it to sort the build list alphabetically.
        /// </summary>
        int System.Collections.Generic.IComparer<SaProperty>.Compare(SaProperty val1, SaProperty val2)
        {
            return val1.Name.CompareTo(val2.Name);
        }
    }

    public partial class FrmGpErrorText : Form
    {
        #region ******************* protected Functions ******************* 

        /// <summary>
        /// Divides by 1,048,576 and formats with three decimals, e.g. 5,242,880 bytes gives "5.000
        /// MByte"; ToString("F3") uses the current culture's decimal separator.
        /// </summary>
        protected string SpaceInMB(long lMem)
        {
            Double dblMem = (Double)lMem / (Double)(1024 * 1024);
            return dblMem.ToString("F3") + " MByte";
        }

        protected string ConvertStackTraceToRTF(string str)
        {
            StringBuilder rtfstr = new StringBuilder();
            string[] strArray = str.Split('\n');
            foreach (string s in strArray)
            {
                int fO = s.IndexOf('(');
                int fC = s.IndexOf(')');
                if (fC > fO)
                {
                    // funcName is fC + 1 characters long, so the next test is true only when text
                    // follows the ')'; otherwise the indented location line is emitted empty.
                    string funcName = s.Substring(0, fC) + ")";
                    string fileName = "";
                    if (s.Length > funcName.Length)
                    {
                        // Only the location part gets '\r' blanked and backslashes turned into
                        // '/'; the method part is copied unchanged.
                        fileName = s.Substring(fC + 1).Replace('\r', ' ') ;
                        fileName = fileName.Replace('\\', '/');
                    }

                    rtfstr.AppendLine(" " + funcName.Trim() + "\\par"); 
                    rtfstr.AppendLine("   " + fileName.Trim() + "\\par"); 
                }
            }
            return rtfstr.ToString() ;
        }

        /// <summary>
        /// Each '\n'-separated line is trimmed, has backslashes replaced by '/' and gets "\par",
        /// e.g. "a\r\nb" becomes "a\par" and "b\par"; an empty input still yields one "\par" line.
        /// </summary>
        protected string ConvertMultiLineToRTF(string str)
        {
            StringBuilder rtfstr = new StringBuilder();
            string[] strArray = str.Split('\n');
            foreach (string s in strArray)
            {
                string s2 = s.Replace('\\', '/');
                rtfstr.AppendLine(s2.Trim().Replace('\r', ' ') + "\\par"); 
            }
            return rtfstr.ToString();
        }

        /// <summary>
        /// When AppMainForm.App is null, nothing is collected and the result is the single "\par"
        /// line that ConvertMultiLineToRTF makes from an empty string.
        /// </summary>
        protected string GetRegistryInfo()
        {
            StringBuilder rtfstr = new StringBuilder();
            IProjektDaten regDaten = AppMainForm.App;
            if (regDaten != null)
            {
                Anlage pro = Daten.CurrentProjekt;

                // "---" stands in for the project name when Daten.CurrentProjekt is null.
                rtfstr.Append("Project: " + (pro != null ? pro.Name : "---") + "\n");
                rtfstr.Append("Language: " + regDaten.RegDaten.Language + "\n\n");

                string str = regDaten.RegDaten.XmlDatenToString("\n");
                rtfstr.Append(str);
            }
            return ConvertMultiLineToRTF(rtfstr.ToString());
        }

        /// <summary>
        /// Each lookup sits in its own try with an empty catch, so a failure leaves os or net empty
        /// or cpu at 0, and these are later printed as "!".
        /// </summary>
        protected string GetEnvironmetInfo()
        {
            StringBuilder rtfstr = new StringBuilder();
            string os = "";
            string net = "";
            int cpu = 0;
            // A negative result from SFU.LargeAware is shown as "undef", zero as "false" and any
            // positive value as "true".
            int iLargeAware = SFU.LargeAware(Path.Combine(Application.StartupPath, "GrafPro.exe"));
            string strLargeAware = "undef";
            if (iLargeAware >= 0)
                strLargeAware = iLargeAware > 0 ? "true" : "false";

            // Betriebssystem

            try
            {
                System.OperatingSystem osInfo = System.Environment.OSVersion;
                if (osInfo != null) {
                    // Maps platform and version numbers to a name; when no case matches, os stays
                    // empty and the fallback below uses OSVersion.VersionString instead.
                    switch (osInfo.Platform)
                    {
		                case System.PlatformID.Win32Windows:
			                switch (osInfo.Version.Minor) 
                            {
					                case 0:
						                os = "Windows 95";
						                break;
					                case 10:
						                if (osInfo.Version.Revision.ToString() == "2222A")
							                os = "Windows 98 Second Edition";
						                else
							                os = "Windows 98";
						                break;
					                case 90:
						                os = "Windows Me";
						                break;
                            }
			                break;
		                case System.PlatformID.Win32NT:
			                switch (osInfo.Version.Major) 
                            {
					                case 3:
						                os = "Windows NT 3.51";
						                break;
					                case 4:
						                os = "Windows NT 4.0";
						                break;
					                case 5:
						                if (osInfo.Version.Minor == 0)
							                os = "Windows 2000";
						                else
							                os = "Windows XP";
						                break;
					                case 6:
						                if (osInfo.Version.Minor == 0)
							                os = "Windows Vista";
						                else
							                os = "Windows 7";
						                break;
                            }
			                break;
	                    }
                        // For a matched name the version and service pack are appended, e.g.
                        // Win32NT 5.1 gives "Windows XP (5.1.2600.0) Service Pack 3".
                        if (os.Trim().Length > 0)
                            os += " (" + osInfo.Version.ToString() + ") " + osInfo.ServicePack;
                        else
                            os = osInfo.VersionString;
                    }
            }
            catch (System.Exception) {} 

            try
            {
                net = System.Environment.Version.ToString();
            }
            catch (System.Exception) {} 

            try
            {
                cpu = System.Environment.ProcessorCount;
            }
            catch (System.Exception) {}

            // SystemDirectory is read outside any try, unlike the other lookups.
            string sdir = System.Environment.SystemDirectory;
            string pdir = DriveUtil.AnlagenPfad();
            string adir = DriveUtil.ProgrammPfad();

            try
            {
                // For each drive whose Name is a prefix of a path, that drive's free space is
                // appended to the path. An exception from any drive, such as a not-ready one whose
                // free space cannot be read, ends the loop, and paths not yet matched get no
                // free-space text.
                DriveInfo[] drives = DriveInfo.GetDrives();
                foreach (DriveInfo drive in drives)
                {
                    if (sdir.StartsWith(drive.Name))
                    {
                        sdir += "  [" + SpaceInMB(drive.AvailableFreeSpace) + " free]";
                    }
                    if (pdir.StartsWith(drive.Name))
                    {
                        pdir += "  [" + SpaceInMB(drive.AvailableFreeSpace) + " free]";
                    }
                    if (adir.StartsWith(drive.Name))
                    {
                        adir += "  [" + SpaceInMB(drive.AvailableFreeSpace) + " free]";
                    }
                }
            }
            catch (System.Exception) { }
            // The slashes are swapped only after the free-space text is appended, so the
            // drive-name prefix checks above still compare against the original backslash form.
            sdir = sdir.Replace('\\', '/');
            pdir = pdir.Replace('\\', '/');
            adir = adir.Replace('\\', '/');

            // Each row is "label:\tab value\par", with the labels taken from LangUtils.Translate
            // keys.
            rtfstr.AppendLine(LangUtils.Translate("$STL_CPU") + ":\\tab " +  (cpu > 0 ? cpu.ToString() : "!") + "\\par");
            rtfstr.AppendLine(LangUtils.Translate("$STL_OS_Version") + ":\\tab " +  (os.Length > 0 ? os : "!") + "\\par");
            rtfstr.AppendLine(LangUtils.Translate("$STL_DOTNET_Framework") + ":\\tab " +  (net.Length > 0 ? net : "!") + "\\par");
            rtfstr.AppendLine(LangUtils.Translate("$STL_Properties") + ":\\tab " +  LangUtils.Translate("$STL_Properties_HandleMem") + " ("+strLargeAware+")" + "\\par");
            rtfstr.AppendLine("Windows - System Directory:\\tab " +  sdir + "\\par");
            rtfstr.AppendLine("GrafPro - Projekt Directory:\\tab " +  pdir + "\\par");
            rtfstr.AppendLine("GrafPro - Anlagen Directory:\\tab " +  adir + "\\par");

            return rtfstr.ToString();
        }

        /// <summary>
        /// Returns an empty string unless the list holds "_GRAFPRO_HEADER_INFO_"; BuildRtfErrorText
        /// then shows "---". Labels are translated when LangUtils.IsDefTranslate accepts them;
        /// otherwise only "$STL_" is removed.
        /// </summary>
        protected string RevisionInfoToRTF(SaPropertyList listRevisionsDataProp)
        {
            StringBuilder rtfstr = new StringBuilder();
            SaProperty prop = listRevisionsDataProp["_GRAFPRO_HEADER_INFO_"];
            if (prop != null)
            {
                string sValue;
                // Creator-Info einfügen
                SaProperty propUpgrd = listRevisionsDataProp["$STL_CREATOR_GRAFPRO_REVISION_"];
                // Creator items come first, then the header items, then a blank \par line and the
                // comments.
                if (propUpgrd != null)
                {
                    foreach (SaPropertyItem item in propUpgrd.Items)
                    {
                        sValue = LangUtils.IsDefTranslate(item.Bezeichnung) ? LangUtils.Translate(item.Bezeichnung) : item.Bezeichnung.Replace("$STL_", "");
                        rtfstr.AppendLine(sValue + ":\\tab " + item.Wert + "\\par");
                    }
                }

                // Restliche Revisionsdaten
                foreach (SaPropertyItem item in prop.Items)
                {
                    sValue = LangUtils.IsDefTranslate(item.Bezeichnung) ? LangUtils.Translate(item.Bezeichnung) : item.Bezeichnung.Replace("$STL_", "");
                    rtfstr.AppendLine(sValue + ":\\tab " + item.Wert + "\\par");
                }
 
                // Kommentare zur Revision

                rtfstr.AppendLine("\\par");
                // Comment items whose value is blank apart from "$LF$" markers are skipped. Each
                // remaining value is split at "$LF$", and its blank pieces are dropped.
                SaProperty propComm = listRevisionsDataProp["$STL_COMMENT_GRAFPRO_REVISION_"];
                if (propComm != null)
                {
                    // Titles are padded to 20 characters plus a space. E.g. a value of "Fix
                    // A$LF$Fix B" gives "Title...:\tab Fix A\par" and then a 20-space ":\tab Fix
                    // B\par".
                    int offset = 20;
                    foreach (SaPropertyItem item in propComm.Items)
                    {
                        string sTitle = LangUtils.IsDefTranslate(item.Bezeichnung) ? LangUtils.Translate(item.Bezeichnung) : item.Bezeichnung.Replace("$STL_", "");
                        sTitle = sTitle.PadRight(offset, ' ') + " ";
                        if (item.Wert.Replace("$LF$"," ").Trim().Length <= 0)
                            continue;
                        string sValues = item.Wert.Replace("$LF$", "\r");
                        string[] sComm = sValues.Split('\r');
                        for (int i = 0; i < sComm.Length; i++)
                        {
                            if (sComm[i].Trim().Length <= 0)
                                continue;
                            // The title is attached only to piece index 0, so if that first piece
                            // is blank and skipped, the item's title does not appear.
                            if (i == 0)
                                rtfstr.AppendLine(sTitle + ":\\tab " + sComm[i] + "\\par");
                            else
                                rtfstr.AppendLine(" ".PadRight(offset,' ') + ":\\tab " + sComm[i] + "\\par");
                        }
                    }
                }
            }
            return rtfstr.ToString();
        }

        /// <summary>
        /// Sorts the caller's list in place by name before printing "Name\tab Version\par" rows, so
        /// the caller sees the new order afterwards.
        /// </summary>
        protected string BuildInfoToRTF(SaPropertyList listCurrentAssemblyProp)
        {
            StringBuilder rtfstr = new StringBuilder();
            listCurrentAssemblyProp.Sort(new AssemblyPropSortName());
            foreach (SaProperty prop in listCurrentAssemblyProp)
            {
                string sName = prop.Name;
                string sVersion = prop.GetItemString("Version");

                rtfstr.AppendLine(sName + "\\tab " + sVersion + "\\par");
            }
            return rtfstr.ToString();
        }

        /// <summary>
        /// Returns "" for null. Otherwise the five templates must exist in
        /// "&lt;namespace&gt;.Properties.Resources", because a missing one makes GetObject return
        /// null and the following Replace call throws. Objects that are neither an exception nor a
        /// string get no error section, but still get all the info sections.
        /// </summary>
        protected string BuildRtfErrorText(object obj)
        {
            if (obj != null) 
            {
                StringBuilder error = new StringBuilder();
                // Frame and pretext templates use $$ARG$$; the message template uses $$ARG1$$ for
                // the title and $$ARG2$$ for the body; the version-info template also takes
                // $$ARG0$$.
                ResourceManager reso = new System.Resources.ResourceManager(this.GetType().Namespace + ".Properties.Resources", this.GetType().Assembly);

                // lade RTF-Rahmenbedingung für Fehler
                string strRtfFrame = (string)reso.GetObject("STR_RTF_ERROR_FRAME");
                string strRtfPreText = (string)reso.GetObject("STR_RTF_ERROR_PRETEXT");
                string strRtfErrorMsg = (string)reso.GetObject("STR_RTF_ERROR_MSG");
                string strRtfStackTrace = (string)reso.GetObject("STR_RTF_ERROR_STACKTRACE");
                string strRtfVersionInfo = (string)reso.GetObject("STR_RTF_ERROR_VERSION_INFO");

                // Exc
                if (obj is System.Exception)
                {
                    // An IGPException reaches this branch only if it is also a System.Exception;
                    // it produces the pretext, an error-code section, an optional string object
                    // and the root exception's message and stack.
                    if (obj is IGPException)
                    {
                        IGPException ge = (IGPException)obj;
                        if (ge.PreText.Length > 0)
                        {
                            string preText = ConvertMultiLineToRTF(ge.PreText);
                            error.Append(strRtfPreText.Replace("$$ARG$$", preText));
                        }
                        // The error-code section appears only for GetErrNr below 65534. Its
                        // message and stack trace go through ConvertMultiLineToRTF, so each frame
                        // stays on one line with no split location line.
                        if (ge.GetErrNr < 65534)
                        {
                            string strTitle = strRtfErrorMsg.Replace("$$ARG1$$", "Errorcode:");
                            string fmsg = ConvertMultiLineToRTF(ge.Message + "\r\n" + ge.StackTrace);
                            error.Append(strTitle.Replace("$$ARG2$$", "[" + ge.GetErrNr.ToString() + "] " + fmsg + "\\par"));
                        }
                        // cnt numbers the "Error-Message n" titles: a string GetErrObj takes 1,
                        // and the root exception then takes 2, or 1 if there was no string.
                        int cnt = 0;
                        if (ge.GetErrObj != null)
                        {
                            if (ge.GetErrObj is System.String)
                            {
                                cnt++;
                                string strTitle = strRtfErrorMsg.Replace("$$ARG1$$", "Error-Message " + cnt.ToString());
                                string emsg = ConvertMultiLineToRTF((string)ge.GetErrObj);
                                error.Append(strTitle.Replace("$$ARG2$$", emsg + "\\par"));
                            }
                        }
                        // The root exception contributes both its message and its stack trace, the
                        // latter split by ConvertStackTraceToRTF.
                        if (ge.RootException != null)
                        {
                            if (ge.RootException is System.Exception)
                            {
                                System.Exception re = ge.RootException;
                                cnt++;
                                string strTitel = strRtfErrorMsg.Replace("$$ARG1$$", "Error-Message " + cnt.ToString());
                                string smsg = ConvertMultiLineToRTF(re.Message);
                                error.Append(strTitel.Replace("$$ARG2$$", smsg + "\\par"));
                                strTitel = strRtfErrorMsg.Replace("$$ARG1$$", "Stacktrace");
                                smsg = ConvertStackTraceToRTF(re.StackTrace);
                                error.Append(strTitel.Replace("$$ARG2$$", smsg + "\\par"));
                            }
                        }
                    }
                    else
                    {
                        // Plain exceptions get a message section and a stack-trace section.
                        string strTitle = strRtfErrorMsg.Replace("$$ARG1$$", "Error-Message");
                        string fmsg = ConvertMultiLineToRTF(((System.Exception)obj).Message);
                        error.Append(strTitle.Replace("$$ARG2$$", fmsg + "\\par"));
                        // Stacktrace des aktuellen Speicherorts
                        strTitle = strRtfErrorMsg.Replace("$$ARG1$$", "Stacktrace");
                        fmsg = ConvertStackTraceToRTF(((System.Exception)obj).StackTrace);
                        error.Append(strTitle.Replace("$$ARG2$$", fmsg + "\\par"));
                    }
                }
                else if (obj is System.String)
                {
                    // Unlike the other sections, the string body gets no trailing "\par".
                    string strTitle = strRtfErrorMsg.Replace("$$ARG1$$", "Error-Message");
                    string fmsg = ConvertMultiLineToRTF((string)obj);
                    error.Append(strTitle.Replace("$$ARG2$$", fmsg));
                }

                // Grafpro-Revisionsinformationen holen
                SaPropertyList listRevisions = AppMainForm.ReadRevisionInfo(AppMainForm.App); 
                // Each info section fills $$ARG0$$ with a fixed value, $$ARG1$$ with its title and
                // $$ARG2$$ with its body; an empty revision body becomes "---".
                string rtfTitle = strRtfVersionInfo.Replace("$$ARG0$$", "2000");
                rtfTitle = rtfTitle.Replace("$$ARG1$$", "Revision-Data");
                string revInfo = RevisionInfoToRTF(listRevisions);
                if (revInfo.Length <= 0) revInfo = "---";
                error.Append(rtfTitle.Replace("$$ARG2$$",revInfo + "\\par"));

                // Assembly - Build - Informationen
                SaPropertyList listCurrentAssemblyProp = FormCreateRevisionData.ListRevisionData(Application.StartupPath);
                // Build info lists the assemblies that FormCreateRevisionData.ListRevisionData
                // finds under the startup path, sorted by name.
                string buildTitle = strRtfVersionInfo.Replace("$$ARG0$$", "4500");
                buildTitle = buildTitle.Replace("$$ARG1$$", "Build-Info");
                string buildInfo = BuildInfoToRTF(listCurrentAssemblyProp);
                error.Append(buildTitle.Replace("$$ARG2$$",buildInfo + "\\par"));

                // Grafpro-Properties holen
                string appProps = GetRegistryInfo();
                // The program-properties body is appended without an extra "\par", since
                // GetRegistryInfo already ends in one.
                string ptitle = strRtfVersionInfo.Replace("$$ARG0$$","2500");
                ptitle = ptitle.Replace("$$ARG1$$","Programm-Eigenschaften");
                error.Append(ptitle.Replace("$$ARG2$$",appProps));

                // System-Infos
                string sysProps = GetEnvironmetInfo();
                string stitle = strRtfVersionInfo.Replace("$$ARG0$$","2500");
                stitle = stitle.Replace("$$ARG1$$","System-Info");
                error.Append(stitle.Replace("$$ARG2$$" ,sysProps + "\\par"));

                // The whole section text replaces the frame's $$ARG$$, giving the complete RTF
                // document for the RichTextBox.
                return strRtfFrame.Replace("$$ARG$$",error.ToString());
            }
            else 
                return "";
        }

        #endregion ************** protected Functions ******************* 

        /// <summary>
        /// Caption and close-button text come from the caller.
        /// </summary>
        public FrmGpErrorText(string strCaption, string strButtonText, object obj)
        {
            InitializeComponent();
            this.Text = strCaption;
            button1.Text = strButtonText;

            pictureBox.Image = ImageLib.GetInstanceImage("48_TrafficRed.png");
            pictureBox1.Image = ImageLib.GetInstanceImage("90_IXRIRIO.png");

            // With a null obj the box stays empty, and saving or sending then works on that empty
            // document.
            if (obj != null)
            {
                string strFrame = BuildRtfErrorText(obj);
                richTextBox.Rtf = strFrame;
            }
            // TopMost keeps the report in front of other windows.
            TopMost = true;
        }

        /// <summary>
        /// Sets DialogResult.OK before closing, so a caller using ShowDialog gets OK.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void FrmGpErrorText_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The designer leaves this button hidden. Any exception from zipping or starting the mail
        /// client is reported through MessageBoxSa.ShowException.
        /// </summary>
        private void btn_SendError_Click(object sender, EventArgs e)
        {
            try
            {
                // The report's current RTF is encoded as UTF-8 and zipped in memory into a single
                // entry named "ERROR" at compression level 6.
                string strRtf = richTextBox.Rtf;
                System.Text.Encoding enc = System.Text.Encoding.UTF8;
                byte[] dataIn = enc.GetBytes(strRtf);

                // Streams für Kompression ...
                MemoryStream ms = new MemoryStream();
                // The entry's Size and Crc are computed from the uncompressed bytes and set before
                // PutNextEntry writes the entry.
                Crc32 crc = new Crc32();
                ZipOutputStream zos = new ZipOutputStream(ms);
                zos.SetLevel(6);
                ZipEntry ze = new ZipEntry("ERROR");

                ze.DateTime = DateTime.Now;
                ze.Size = dataIn.Length;
                crc.Reset();
                crc.Update(dataIn);
                ze.Crc = crc.Value;
                zos.PutNextEntry(ze);
                zos.Write(dataIn, 0, dataIn.Length);
                zos.Close();

                // ToArray is called after zos.Close has written the archive's closing data, so the
                // array holds the complete zip.
                byte[] data = ms.ToArray();
                // Each byte becomes two uppercase hex digits, so a 1,000-byte archive yields a
                // 2,000-character body.
                StringBuilder hex = new StringBuilder();
                foreach (byte b in data)
                    hex.Append(b.ToString("X2")); // 2stellige Hex.-Einheit je Byte

                string res = hex.ToString();
                int len = res.Length;

                using (System.Diagnostics.Process proc = new System.Diagnostics.Process())
                {
                    // UseShellExecute hands the mailto URI to the default mail handler, with the
                    // hex text as the message body.
                    proc.StartInfo.FileName = "mailto:error-report@vendor.example?subject=1111&body=" + res;
                    proc.StartInfo.UseShellExecute = true;
                    proc.StartInfo.RedirectStandardOutput = false;
                    proc.Start();
                }
            }
            catch (Exception ex)
            {
                MessageBoxSa.ShowException(ex.Message);
            }
        }

        /// <summary>
        /// Outer try reports errors from the folder dialog; the inner try reports errors from
        /// writing the file.
        /// </summary>
        private void btn_SaveError_Click(object sender, EventArgs e)
        {
            try
            {
                // The timestamp is taken before the dialog opens, so the name reflects the click
                // time, not the time the folder was chosen.
                DateTime d1 = DateTime.Now;  // timestamp to name the error-file
                FolderBrowserDialog browser= new FolderBrowserDialog();
                browser.Description = "Verzeichnis zur Speicherung der Fehlerdatei auswählen";

                // Nothing is written unless the user confirms with OK.
                DialogResult result = browser.ShowDialog();
                if( result == DialogResult.OK )
                {
                    StringBuilder filepath = new StringBuilder();
                    // The name follows the pattern GPError_yyyy_MM_dd_HHmmss.rtf, using a 24-hour
                    // clock with zero-padded fields.
                    filepath.Append(browser.SelectedPath + @"\");
                    filepath.Append("GPError_");
                    filepath.Append(d1.Year.ToString("D4"));
                    filepath.Append(@"_");
                    filepath.Append(d1.Month.ToString("D2") );
                    filepath.Append(@"_");
                    filepath.Append(d1.Day.ToString("D2"));
                    filepath.Append(@"_");
                    filepath.Append(d1.Hour.ToString("D2") );
                    filepath.Append(d1.Minute.ToString("D2"));
                    filepath.Append(d1.Second.ToString("D2")); 
                    filepath.Append(@".rtf");
                    // RichTextBox.SaveFile with only a path writes the content in RTF format.
                    try
                    {
                        richTextBox.SaveFile(filepath.ToString());
                    }
                    catch (Exception exc)
                    {
                        MessageBoxSa.ShowException(exc.Message);
                    }    
                }
            }
            catch (Exception ex)
            {
                MessageBoxSa.ShowException(ex.Message);
            }    
        }
    }
}
