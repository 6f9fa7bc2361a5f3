/*
 * Builds a multi-page landscape PDF report of the program's build, system and project state in the
 * temp folder, then opens it in an external PDF viewer. Revision data from ReadRevisionInfo and
 * the assembly list from FormCreateRevisionData feed the report. The OS name is worked out before
 * the document is opened. The sections are then written in a fixed order: system lines, revision
 * header, comments, properties, creator data, assembly comparison, the two sorted assembly lists,
 * per-project function block and firmware pages, initial data and further information. Before each
 * NewPage call a new HeaderFooter is assigned, so each section's pages carry their own header.
 * Errors while building the PDF close the document and show a file-in-use message, while earlier
 * errors show the exception text.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.GrafPro.XmlFB;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace GrafPro2
{
    public partial class AppMainForm : System.Windows.Forms.Form,
        IXRIRIO.E33_Utils.EventLog.IEventLogNotiy,
        IXRIRIO.E33_Utils.GrafPro.IMessengerNotify,
        SaPluginInterface.IProjektDaten,
        SaPluginInterface.ISaPluginHost,
        SaPluginInterface.IAppForm,
        IXRIRIO.E33_Utils.GrafPro.Interface.IAppForm_Base,
        SaPluginInterface.IAppFormFunc,
        SaPluginInterface.ISplashWindow,
        IXRIRIO.E33_Utils.EventLog.SaErrorMessageBox.IFrmGpErrorText
    {
        /// <summary>
        /// Menu handler for the information entry. It produces the whole report in one pass and
        /// only opens the viewer when the PDF was closed without an exception.
        /// </summary>
        private void menuHelpInfo_Click(object sender, EventArgs e)
        {
            SaPropertyList helpAssemblyInfo = null;
            SaPropertyList grafproRevisionInfo = null;
            // Stays empty until the temp path is known, so a failure before that point passes an
            // empty name to the message in the inner catch.
            string outputFilename = "";

            try
            {
                // Keyed property list read from the running form; the report looks up the header
                // info, comment, creator and built-files entries in it by name.
                grafproRevisionInfo = ReadRevisionInfo(this);
                // One SaProperty per assembly in the startup folder; the code below reads its
                // Company, Version and InformationalVersion items.
                helpAssemblyInfo = FormCreateRevisionData.ListRevisionData(Application.StartupPath);

                // LargeAware gives a negative value when the flag could not be read, zero when it
                // is off and a positive value when it is on. For example -1 maps to "undef", 0 to
                // "false" and 1 to "true".
                int largeAwareFlag = SFU.LargeAware(Path.Combine(Application.StartupPath, "GrafPro.exe"));
                string strLargeAwareMessage = "undef";
                if (largeAwareFlag >= 0)
                    strLargeAwareMessage = largeAwareFlag > 0 ? "true" : "false";

                // PDF Anlegen
                iTextSharp.text.Document doc = new iTextSharp.text.Document(iTextSharp.text.PageSize.A4.Rotate(), 50, 20, 30, 30);
                try
                {
                    // GetTempPath returns the folder with a trailing separator, so plain
                    // concatenation gives a valid path. The fixed file name means every run
                    // overwrites the previous report, and if that file is locked the FileStream
                    // constructor throws into the catch below.
                    string tempPath = System.IO.Path.GetTempPath();
                    outputFilename = tempPath + "GrafProRevisionInfo.pdf";
                    // iTextSharp.LGPLv2.Core leaves the file open after doc.Close: shared, so the next report can overwrite it
                    PdfWriter.GetInstance(doc, new FileStream(outputFilename, FileMode.Create, FileAccess.Write, FileShare.ReadWrite));
                    // iText accepts document metadata only before Open, which is why title,
                    // keywords, creator, author and subject are all set here.
                    doc.AddTitle("Information - " + IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("GrafPro.FullTitle"));
                    doc.AddKeywords("");
                    doc.AddCreator(IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("GrafPro.FullTitle"));
                    doc.AddAuthor("E3 - " + IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("GrafPro.FullTitle"));
                    doc.AddSubject("");

                    string strBinaryTime = "unbekannt";
                    FileInfo fileInfo = new System.IO.FileInfo(Application.ExecutablePath);
                    if (fileInfo != null)
                        strBinaryTime = fileInfo.LastWriteTime.ToString();

                    // The header is the translated revision-info label and the full title. License
                    // text and user are each appended with " - " only when they are non-empty, and
                    // LicZG is always appended in brackets. With both empty it reads "<label>
                    // <title> [ <LicZG> ]".
                    string strHeader = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$Revisioninfo") + "  " + IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("GrafPro.FullTitle");
                    if (Globals.LicText.Length > 0)
                    {
                        strHeader = strHeader + " - " + IXRIRIO.E33_Utils.GrafPro.LangUtils.TranslateCond(Globals.LicText);
                    }
                    if (Globals.LicUser.Length > 0)
                    {
                        strHeader = strHeader + " - " + IXRIRIO.E33_Utils.GrafPro.LangUtils.TranslateCond(Globals.LicUser);
                    }
                    strHeader = strHeader + " [ " + Globals.LicZG + " ]";
                    // The false argument gives a header without a page number. The footer below
                    // passes true, so iText appends the running page number after the translated
                    // "page: " text.
                    HeaderFooter header = new HeaderFooter(new iTextSharp.text.Phrase(strHeader), false);
                    doc.Header = header;

                    HeaderFooter footer = new HeaderFooter(new iTextSharp.text.Phrase(IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$STL_FooterPage") + ": "), true);
                    doc.Footer = footer;

                    // Betriebssystem
                    string plattform_name = "";
                    try
                    {
                        // RtlGetVersion requires the size field to hold the struct size before the
                        // call. Its return status is not checked, so on failure the fields stay
                        // zero, PlatformId is not 2, and the code falls through to the
                        // Environment.OSVersion branch.
                        OSVERSIONINFOEX osVersionInfo = new OSVERSIONINFOEX
                        {
                            OSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFOEX))
                        };

                        RtlGetVersion(ref osVersionInfo);

                        // Only NT-family systems take this branch. ProductType 1 selects the
                        // workstation name in each case, and any other product type selects the
                        // server name.
                        if (osVersionInfo.PlatformId == 2) // VER_PLATFORM_WIN32_NT
                        {
                            switch (osVersionInfo.MajorVersion)
                            {
                                // Major version 10 maps to only two names, chosen by ProductType.
                                case 10: // Windows 10 oder Server
                                    plattform_name = osVersionInfo.ProductType == 1 ? "Windows 10" : "Windows Server 2016";
                                    break;
                                case 6:
                                    switch (osVersionInfo.MinorVersion)
                                    {
                                        case 3:
                                            plattform_name = osVersionInfo.ProductType == 1 ? "Windows 8.1" : "Windows Server 2012 R2";
                                            break;
                                        case 2:
                                            plattform_name = osVersionInfo.ProductType == 1 ? "Windows 8" : "Windows Server 2012";
                                            break;
                                        case 1:
                                            plattform_name = osVersionInfo.ProductType == 1 ? "Windows 7" : "Windows Server 2008 R2";
                                            break;
                                        case 0:
                                            plattform_name = osVersionInfo.ProductType == 1 ? "Windows Vista" : "Windows Server 2008";
                                            break;
                                        default:
                                            // Unlisted minor versions keep the raw numbers in the
                                            // text, for example major 6 and minor 4 give "MaV/MiV=
                                            // 6/4 (no information)".
                                            plattform_name = "VER_PLATFORM_WIN32_NT | MaV/MiV= " + osVersionInfo.MajorVersion.ToString() + '/' + osVersionInfo.MinorVersion + " (no information)";
                                            break;
                                    }
                                    break;

                                case 5:
                                    switch (osVersionInfo.MinorVersion)
                                    {
                                        case 2:
                                            plattform_name = "Windows Server 2003";
                                            break;
                                        case 1:
                                            plattform_name = "Windows XP";
                                            break;
                                        case 0:
                                            plattform_name = "Windows 2000";
                                            break;
                                        default:
                                            plattform_name = "VER_PLATFORM_WIN32_NT | MaV/MiV= " + osVersionInfo.MajorVersion.ToString() + '/' + osVersionInfo.MinorVersion + " (no information)";
                                            break;
                                    }
                                    break;

                                default:
                                    plattform_name = "VER_PLATFORM_WIN32_NT | MV= " + osVersionInfo.MajorVersion.ToString() + " (no information)";
                                    break;
                            }

                            // The build number is always appended. When ListInfoToBuildNumber has
                            // an entry with exactly that build, its Version and ReleaseDate are
                            // added as well, giving "<name> (Build <n> | <Version> |
                            // <ReleaseDate>)".
                            if (plattform_name.Trim().Length > 0)
                            {
                                ItemInfoToBuildNumber plattform = ListInfoToBuildNumber.Find((x) => x.BuildNumber == osVersionInfo.BuildNumber);
                                if (plattform != null)
                                {
                                    plattform_name = plattform_name + " (Build " + osVersionInfo.BuildNumber.ToString() + " | " + plattform.Version + " | " + plattform.ReleaseDate + ")";
                                }
                                else
                                    plattform_name = plattform_name + " (Build " + osVersionInfo.BuildNumber.ToString() + ")";
                            }
                            else
                                plattform_name = osVersionInfo.ToString();
                        }
                        else
                        {
                            // Fallback for non-NT platform ids, which uses the managed OS version
                            // instead of the native structure.
                            OperatingSystem os = System.Environment.OSVersion;
                            if (os != null)
                            {
                                switch (os.Platform)
                                {
                                    // A Win32Windows minor version other than 0, 10 or 90 leaves
                                    // the name empty, and the check further down then substitutes
                                    // VersionString.
                                    case PlatformID.Win32Windows:
                                        switch (os.Version.Minor)
                                        {
                                            case 0:
                                                plattform_name = "Windows 95"; break;
                                            case 10:
                                                if (os.Version.Revision.ToString() == "2222A")
                                                    plattform_name = "Windows 98 Second Edition";
                                                else
                                                    plattform_name = "Windows 98";
                                                break;
                                            case 90:
                                                plattform_name = "Windows Me"; break;
                                        }
                                        break;
                                    case PlatformID.Win32NT:
                                        // Major versions other than 3 to 6 also leave the name
                                        // empty here and end up with VersionString.
                                        switch (os.Version.Major)
                                        {
                                            case 3: plattform_name = "Windows NT 3.51"; break;
                                            case 4: plattform_name = "Windows NT 4.0"; break;
                                            case 5:
                                                if (os.Version.Minor == 0) plattform_name = "Windows 2000";
                                                else
                                                    plattform_name = "Windows XP";
                                                break;
                                            case 6:
                                                if (os.Version.Minor == 0) plattform_name = "Windows Vista";
                                                else
                                                    plattform_name = "Windows 7";
                                                break;
                                        }
                                        break;
                                    default:
                                        // Any platform other than Win32Windows and Win32NT gets
                                        // the placeholder name, which is then extended with
                                        // version and service pack.
                                        plattform_name = "Windows ???"; break;
                                }
                                // A recognised name gets the numeric version and service pack
                                // appended, and otherwise the framework's own version string is
                                // used as is.
                                if (plattform_name.Trim().Length > 0)
                                    plattform_name = plattform_name + " (" + os.Version.ToString() + ") " + os.ServicePack;
                                else
                                    plattform_name = os.VersionString;
                            }
                            else
                                plattform_name = "system.Environment.OSVersion fails";
                        }
                    }
                    catch (Exception) { }

                    // The label column is 25 characters wide. Labels are padded to this width
                    // before ": " so that values line up in the monospaced Courier font; for
                    // example "CPU" becomes "CPU" plus 22 spaces, then ": 8".
                    string strFormat = "                         ";          // Länge Formatierungsstring für diesen Block
                    int AnzahlZeichen = strFormat.Length;
                    string strAnzeige = "";

                    // Open has to follow the metadata and the first header and footer so that page
                    // one already carries them. Every doc.Add must come after this call.
                    doc.Open();

                    // Systeminformation
                    strAnzeige = IXRIRIO.E33_Utils.GrafPro.LangUtils.IsDefTranslate("$STL_CPU") ? IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$STL_CPU") : "$STL_CPU".Replace("$STL_", "");
                    doc.Add(new iTextSharp.text.Paragraph(strAnzeige.PadRight(AnzahlZeichen, ' ') + ": " + System.Environment.ProcessorCount + "\r\n", FontFactory.GetFont("Courier", 10)));
                    strAnzeige = IXRIRIO.E33_Utils.GrafPro.LangUtils.IsDefTranslate("$STL_OS_Version") ? IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$STL_OS_Version") : "$STL_OS_Version".Replace("$STL_", "");
                    doc.Add(new iTextSharp.text.Paragraph(strAnzeige.PadRight(AnzahlZeichen, ' ') + ": " + plattform_name + "\r\n", FontFactory.GetFont("Courier", 10)));
                    strAnzeige = IXRIRIO.E33_Utils.GrafPro.LangUtils.IsDefTranslate("$STL_DOTNET_Framework") ? IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$STL_DOTNET_Framework") : "$STL_DOTNET_Framework".Replace("$STL_", "");
                    doc.Add(new iTextSharp.text.Paragraph(strAnzeige.PadRight(AnzahlZeichen, ' ') + ": " + System.Environment.Version + "\r\n", FontFactory.GetFont("Courier", 10)));
                    doc.Add(new iTextSharp.text.Paragraph("\r\n", FontFactory.GetFont("Courier", 10)));
                    strAnzeige = IXRIRIO.E33_Utils.GrafPro.LangUtils.IsDefTranslate("$STL_MachineName") ? IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$STL_MachineName") : "$STL_MachineName".Replace("$STL_", "");
                    doc.Add(new iTextSharp.text.Paragraph(strAnzeige.PadRight(AnzahlZeichen, ' ') + ": " + System.Environment.MachineName + "\r\n", FontFactory.GetFont("Courier", 10)));
                    strAnzeige = IXRIRIO.E33_Utils.GrafPro.LangUtils.IsDefTranslate("$STL_User") ? IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$STL_User") : "$STL_User".Replace("$STL_", "");
                    doc.Add(new iTextSharp.text.Paragraph(strAnzeige.PadRight(AnzahlZeichen, ' ') + ": " + System.Environment.UserName + "\r\n", FontFactory.GetFont("Courier", 10)));
                    doc.Add(new iTextSharp.text.Paragraph("\r\n", FontFactory.GetFont("Courier", 10)));
                    // Grosse Tabellenkopfstruktur
                    SaProperty rootProp = grafproRevisionInfo["_GRAFPRO_HEADER_INFO_"];
                    KeyValuePair<string, string>? item;
                    item = FindPropertyItem("$STL_Testversion", AnzahlZeichen, rootProp);
                    if (item != null)
                        doc.Add(new iTextSharp.text.Paragraph(item.Value.Key + item.Value.Value + "\r\n", FontFactory.GetFont("Courier", 10)));
                    item = FindPropertyItem("$STL_Entwicklungsversion", AnzahlZeichen, rootProp);
                    if (item != null)
                        doc.Add(new iTextSharp.text.Paragraph(item.Value.Key + item.Value.Value + "\r\n", FontFactory.GetFont("Courier", 10)));
                    item = FindPropertyItem("$STL_Release", AnzahlZeichen, rootProp);
                    if (item != null)
                        doc.Add(new iTextSharp.text.Paragraph(item.Value.Key + item.Value.Value + "\r\n", FontFactory.GetFont("Courier", 10)));

                    // A git version takes precedence. Its extension line is printed only together
                    // with it, and the Subversion entry is printed only when there is no git
                    // entry.
                    item = FindPropertyItem("$STL_gitVersion", AnzahlZeichen, rootProp);
                    if (item != null)
                    {
                        doc.Add(new iTextSharp.text.Paragraph(item.Value.Key + item.Value.Value + "\r\n", FontFactory.GetFont("Courier", 10)));
                        item = FindPropertyItem("$STL_gitVersionExt", AnzahlZeichen, rootProp);
                        if (item != null)
                            doc.Add(new iTextSharp.text.Paragraph(item.Value.Key + item.Value.Value + "\r\n", FontFactory.GetFont("Courier", 10)));
                    }
                    else
                    {
                        item = FindPropertyItem("$STL_Subversion", AnzahlZeichen, rootProp);
                        if (item != null)
                            doc.Add(new iTextSharp.text.Paragraph(item.Value.Key + item.Value.Value + "\r\n", FontFactory.GetFont("Courier", 10)));
                    }

                    item = FindPropertyItem("$STL_STSRev", AnzahlZeichen, rootProp);
                    if (item != null)
                        doc.Add(new iTextSharp.text.Paragraph(item.Value.Key + item.Value.Value + "\r\n", FontFactory.GetFont("Courier", 10)));
                    item = FindPropertyItem("$STL_STDRev", AnzahlZeichen, rootProp);
                    if (item != null)
                        doc.Add(new iTextSharp.text.Paragraph(item.Value.Key + item.Value.Value + "\r\n", FontFactory.GetFont("Courier", 10)));
                    item = FindPropertyItem("$STL_FWRev", AnzahlZeichen, rootProp);
                    if (item != null)
                        doc.Add(new iTextSharp.text.Paragraph(item.Value.Key + item.Value.Value + "\r\n", FontFactory.GetFont("Courier", 10)));
                    item = FindPropertyItem("$STL_FBRevison", AnzahlZeichen, rootProp);
                    if (item != null)
                        doc.Add(new iTextSharp.text.Paragraph(item.Value.Key + item.Value.Value + "\r\n", FontFactory.GetFont("Courier", 10)));
                    doc.Add(new iTextSharp.text.Paragraph("\r\n", FontFactory.GetFont("Courier", 10)));

                    SaProperty propCmt;
                    // Comment values encode line breaks as "$LF$". An item whose value is blank
                    // after removing the markers is skipped entirely, and blank parts are skipped
                    // line by line.
                    propCmt = grafproRevisionInfo["$STL_COMMENT_GRAFPRO_REVISION_"];
                    if (propCmt != null)
                    {
                        foreach (SaPropertyItem propItem in propCmt.Items)
                        {
                            string strName = IXRIRIO.E33_Utils.GrafPro.LangUtils.IsDefTranslate(propItem.Bezeichnung) ? IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate(propItem.Bezeichnung) : propItem.Bezeichnung.Replace("$STL_", "");
                            strName = strName.PadRight(AnzahlZeichen, ' ') + ": ";
                            if (propItem.Wert.Replace("$LF$", " ").Trim().Length <= 0)
                                continue;
                            string strWert = propItem.Wert.Replace("$LF$", "\r");
                            // For example "a$LF$$LF$b" splits into "a", "" and "b", which prints
                            // "Label: a" followed by an indented "b". The indent is 25 spaces plus
                            // 2, so continuation lines start under the value after ": ".
                            string[] parts = strWert.Split('\r');
                            for (int lfIdx = 0; lfIdx < parts.Length; ++lfIdx)
                            {
                                if (parts[lfIdx].Trim().Length <= 0)
                                    continue;
                                if (lfIdx == 0)
                                    doc.Add(new iTextSharp.text.Paragraph(strName + parts[lfIdx] + "\r\n", FontFactory.GetFont("Courier", 10)));
                                else
                                    doc.Add(new iTextSharp.text.Paragraph(" ".PadRight(AnzahlZeichen, ' ') + "  " + parts[lfIdx] + "\r\n", FontFactory.GetFont("Courier", 10)));
                            }
                        }
                    }

                    doc.Add(new iTextSharp.text.Paragraph("\r\n", FontFactory.GetFont("Courier", 10)));
                    strAnzeige = IXRIRIO.E33_Utils.GrafPro.LangUtils.IsDefTranslate("$STL_Properties") ? IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$STL_Properties") : "$STL_Properties".Replace("$STL_", "");
                    // Properties line showing the translated memory-handling text, with the
                    // large-address-aware result computed at the start in parentheses.
                    doc.Add(new iTextSharp.text.Paragraph(strAnzeige.PadRight(AnzahlZeichen, ' ') + ": " + IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$STL_Properties_HandleMem") + " (" + strLargeAwareMessage + ")\r\n", FontFactory.GetFont("Courier", 10)));
                    doc.Add(new iTextSharp.text.Paragraph("\r\n", FontFactory.GetFont("Courier", 10)));

                    SaProperty propFunc;
                    // Creator items are printed as padded label and raw value, with no "$LF$"
                    // handling.
                    propFunc = grafproRevisionInfo["$STL_CREATOR_GRAFPRO_REVISION_"];
                    if (propFunc != null)
                    {
                        foreach (SaPropertyItem propItem in propFunc.Items)
                        {
                            string strTmp = IXRIRIO.E33_Utils.GrafPro.LangUtils.IsDefTranslate(propItem.Bezeichnung) ? IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate(propItem.Bezeichnung) : propItem.Bezeichnung.Replace("$STL_", "");
                            doc.Add(new iTextSharp.text.Paragraph(strTmp.PadRight(AnzahlZeichen, ' ') + ": " + propItem.Wert + "\r\n", FontFactory.GetFont("Courier", 10)));
                        }
                    }
                    // The assembly comparison starts on a new page, which still has the revision
                    // header because the header is not yet replaced.
                    doc.NewPage();

                    #region Assembly Version's
                    // Assembly Version's
                    List<string> listDifferentVersions = new List<string>();
                    // This only collects names, so the values are null. The dictionary is used as
                    // a set of assemblies that are not IXRIRIO's.
                    Dictionary<string, object> listExcludeAssemblyNames = new Dictionary<string, object>();

                    // Externe DLL's beim Vergleich ausschliessen.
                    // Es soll nur der Vergleich von "IXRIRIO" Assemblies berücksichtigt werden.
                    foreach (SaProperty prop in (List<SaProperty>)helpAssemblyInfo)
                    {
                        // This test uses ToUpper, but the list split further below matches
                        // "IXRIRIO" case-sensitively. A company spelled in another case is
                        // therefore not excluded here, yet it is listed as external below.
                        string strCompany = prop.GetItemString("Company").ToUpper();
                        // ContainsKey guards the Add, because Dictionary.Add throws on a duplicate
                        // key when two entries share a name.
                        if (!strCompany.Contains("IXRIRIO"))
                        {
                            if (!listExcludeAssemblyNames.ContainsKey(prop.Name))
                                listExcludeAssemblyNames.Add(prop.Name, null);
                        }
                    }

                    SaProperty propFilesBuild;
                    propFilesBuild = grafproRevisionInfo["$STL_FILES_GRAFPRO_REVISION_"];
                    // The comparison runs only when the built-files list exists and has items.
                    // Otherwise listDifferentVersions stays empty and the "equal to original"
                    // sentence is printed.
                    if (propFilesBuild != null && propFilesBuild.Items.Count > 0)
                    {
                        foreach (SaProperty propCurr in (List<SaProperty>)helpAssemblyInfo)
                        {
                            string strAssemblyName = propCurr.Name;
                            SaPropertyItem propitem_proven = propFilesBuild.Items.Find(fileItem => fileItem.Bezeichnung == propCurr.Name);
                            if (propitem_proven != null)
                            {
                                string strProductVersionCD = propCurr.GetItemString("Version");
                                string strProductVersionBuild = propitem_proven.Wert;
                                if (strProductVersionCD != strProductVersionBuild)
                                {
                                    string strInformationalVersionCD = propCurr.GetItemString("InformationalVersion");
                                    listDifferentVersions.Add(FormatDeltaHelpLine(strAssemblyName, strProductVersionCD + (string.IsNullOrWhiteSpace(strInformationalVersionCD) ? "" : "  - " + strInformationalVersionCD), strProductVersionBuild));
                                }
                            }
                            else
                            {
                                // wenn die assembly nicht in der Assembly Liste gespeichert ist, dann wird dies gemeldet. Es sei denn
                                // sie steht in der listExcludeAssemblyNames Liste. Dann soll es nicht gemeldet werden.
                                if (!listExcludeAssemblyNames.ContainsKey(propCurr.Name))
                                {
                                    string strProductVersionCD = propCurr.GetItemString("Version");
                                    listDifferentVersions.Add(FormatDeltaHelpLine(strAssemblyName, strProductVersionCD, "n.v."));
                                }
                            }
                        }
                    }
                    if (listDifferentVersions.Count > 0)
                    {
                        doc.Add(new iTextSharp.text.Paragraph(IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$STL_AssemblyDiffToOrig") + "\r\n\r\n", FontFactory.GetFont("Courier", 12)));
                        // The same formatter is called with empty arguments and printed above the
                        // difference rows in the smaller font.
                        doc.Add(new iTextSharp.text.Paragraph(FormatDeltaHelpLine("", "", "") + "\r\n\r\n", FontFactory.GetFont("Courier", 8)));
                        foreach (string strLine in listDifferentVersions)
                            doc.Add(new iTextSharp.text.Paragraph(strLine + "\r\n", FontFactory.GetFont("Courier", 8)));
                    }
                    else
                        doc.Add(new iTextSharp.text.Paragraph(IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$STL_AssembyEqualToOrig") + "\r\n", FontFactory.GetFont("Courier", 12)));

                    ArrayList listIXRIRIO = new ArrayList();
                    ArrayList listExtern = new ArrayList();
                    string strInfo = "";

                    foreach (SaProperty prop in (List<SaProperty>)helpAssemblyInfo)
                    {
                        string strCompany = prop.GetItemString("Company");

                        // Every assembly lands in exactly one of the two lists, as a line already
                        // formatted for its table.
                        if (strCompany.Contains("IXRIRIO"))              // i.d.R. mit großen Buchstaben geschrieben
                            listIXRIRIO.Add(FormatIxririoHelpLine(prop));
                        else
                            listExtern.Add(FormatExternHelpLine(prop));
                    }

                    string strHeaderPre = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$STL_IxririoAssembly") + " - " + IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("GrafPro.FullTitle");
                    // The header is replaced before NewPage so the following page, and not the
                    // current one, shows the assembly-list title.
                    HeaderFooter headerAssemblyList = new HeaderFooter(new iTextSharp.text.Phrase(strHeaderPre), false);
                    doc.Header = headerAssemblyList;

                    doc.NewPage();
                    strInfo = "";
                    // ArrayList.Sort compares the formatted lines as strings, so the order follows
                    // the text each line starts with.
                    listIXRIRIO.Sort(); // Sortieren nach dem Assemblynamen
                    // All lines are joined into one string and added as a single paragraph, and
                    // iText breaks it across pages as needed.
                    foreach (string strName in listIXRIRIO)
                        strInfo += strName + "\r\n";
                    doc.Add(new iTextSharp.text.Paragraph(FormatIxririoHelpLine(null) + "\r\n\r\n", FontFactory.GetFont("Courier", 8)));
                    doc.Add(new iTextSharp.text.Paragraph(strInfo, FontFactory.GetFont("Courier", 8)));

                    strHeaderPre = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$STL_ExternAssembly") + " - " + IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("GrafPro.FullTitle");
                    headerAssemblyList = new HeaderFooter(new iTextSharp.text.Phrase(strHeaderPre), false);
                    doc.Header = headerAssemblyList;

                    doc.NewPage();
                    strInfo = "";
                    listExtern.Sort(); // Sortieren nach dem Assemblynamen
                    foreach (string strName in listExtern)
                        strInfo += strName + "\r\n";
                    doc.Add(new iTextSharp.text.Paragraph(FormatExternHelpLine(null) + "\r\n\r\n", FontFactory.GetFont("Courier", 8)));
                    doc.Add(new iTextSharp.text.Paragraph(strInfo, FontFactory.GetFont("Courier", 8)));
                    #endregion

                    #region Projektinformationen
                    StringBuilder info = new StringBuilder();
                    StringBuilder tmp = new StringBuilder();

                    // Seite mit der verwendeten FB-Version für jede Configuration
                    ArrayList listScnConf = Daten.EnumProjekte(Daten.State.InScnOrConf);
                    foreach (Anlage scn in listScnConf)
                    {
                        if (scn != null)
                        {
                            // Alle Informationen sammeln (Projektabhängig)
                            BuildProjectDependencies buildInfo = new BuildProjectDependencies(scn);

                            // Verwendete FB's
                            strHeaderPre = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$STL_OverviewTypConfiguredFBs").Replace("$arg1$", scn.Name);
                            HeaderFooter header_FBList = new HeaderFooter(new iTextSharp.text.Phrase(strHeaderPre), false);
                            doc.Header = header_FBList;

                            doc.NewPage();
                            foreach (CpuInfo cpu in buildInfo.ListCPUs)
                            {
                                // CPUs without an entry in TabTypUsedFBs get no block. The entry
                                // maps a type key to a list, and the list's Count is the number of
                                // uses of that type.
                                if (buildInfo.TabTypUsedFBs.ContainsKey((uint)cpu.ID))
                                {

                                    StringBuilder res = new StringBuilder();
                                    Dictionary<int, List<int>> fbTypeUsage = buildInfo.TabTypUsedFBs[(uint)cpu.ID];

                                    // Sortieren der TypeUsage Tabelle - Anzahlwerte absteigend
                                    List<KeyValuePair<int, List<int>>> typUsage = new List<KeyValuePair<int, List<int>>>();

                                    // anzTyp is the total number of uses over all types and serves
                                    // as the percentage denominator. For example, counts of 3 and
                                    // 1 give 75.00 % and 25.00 %.
                                    int anzTyp = 0;
                                    foreach (KeyValuePair<int, List<int>> usage in fbTypeUsage)
                                    {
                                        anzTyp += usage.Value.Count;
                                        typUsage.Add(usage);
                                    }

                                    // sortieren des Ergebnisses nach Aufkommen der FB
                                    foreach (KeyValuePair<int, List<int>> usage in typUsage.OrderByDescending((x) => x.Value.Count))
                                    {
                                        // wir haben hier nur XML_Bausteine und noch keine Firmwarebausteine. Die Liste ist somit auch nur
                                        // begrenzt groß.
                                        XML_Baustein xml_baustein = Daten.FBCfgObjekte[usage.Key] as XML_Baustein;
                                        // Types whose key is not an XML_Baustein produce no line
                                        // but are still included in anzTyp. When no line is
                                        // produced at all, "---" is printed below the heading.
                                        if (xml_baustein != null)
                                            res.AppendLine(xml_baustein.Text.PadRight(15) + ": " + usage.Value.Count.ToString().PadLeft(6) + " [" + (100.0 * ((double)usage.Value.Count / (double)anzTyp)).ToString("f2") + " %]");
                                    }

                                    // The translated heading fills $arg1$ with the station, $arg2$
                                    // with the device type and $arg3$ with the total use count,
                                    // and it is printed underlined.
                                    strInfo = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$STL_OverviewTypConfiguredFBs_Text1").Replace("$arg1$", cpu.Station.ToString()).Replace("$arg2$", ((XML_Geraet)cpu.Geraet).Geraetetyp).Replace("$arg3$", anzTyp.ToString());
                                    doc.Add(new iTextSharp.text.Paragraph(strInfo, FontFactory.GetFont("Courier", 9, iTextSharp.text.Font.UNDERLINE)));
                                    if (res.Length > 0)
                                        doc.Add(new iTextSharp.text.Paragraph(res.ToString() + "\r\n", FontFactory.GetFont("Courier", 8)));
                                    else
                                        doc.Add(new iTextSharp.text.Paragraph("---\r\n", FontFactory.GetFont("Courier", 8)));
                                }
                            }

                            // Firmwarerevision
                            strHeaderPre = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$STL_OverviewRequiredFirmwareRevision").Replace("$arg1$", scn.Name);
                            HeaderFooter header_FirmwarRevList = new HeaderFooter(new iTextSharp.text.Phrase(strHeaderPre), false);
                            doc.Header = header_FirmwarRevList;

                            doc.NewPage();
                            foreach (CpuInfo cpu in buildInfo.ListCPUs)
                            {
                                if (buildInfo.TabRevCpu.ContainsKey((uint)cpu.ID))
                                {
                                    // The revision starts at the first revision known to the build
                                    // database for this CPU type and is raised to the
                                    // firmware-derived revision only when that is larger. For
                                    // example, a base of 5 with 7 from the firmware gives 7, while
                                    // 3 from the firmware keeps 5.
                                    uint rev = BuildProjectDependencies.GetFirstRevFromCpuTyp(((XML_Geraet)cpu.Geraet).Geraetetyp);   // bestimmt erste Rev der Baudatenbank
                                    double version = buildInfo.GetNecessaryCpuVersionFromProjectConfiguration((uint)cpu.ID); // Firmwarerevision
                                    int? rev_int = Daten.FBCfgObjekte.GetRevCPU(version, ((XML_Geraet)cpu.Geraet).Geraetetyp);
                                    if (rev_int != null && rev_int != null)
                                    {
                                        if ((uint)rev_int > rev)     // Die Rev der FW ist aber auf alle Fälle grösser als die Baudatenbank.
                                            rev = (uint)rev_int;
                                    }

                                    // The station number is formatted with two digits ("D2" turns
                                    // 3 into "03"), and the text is padded to 30 characters so the
                                    // " : " separators line up.
                                    strInfo = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$STL_RequiredFirmwareRevisionText1").Replace("$arg1$", cpu.Station.ToString("D2")).Replace("$arg2$", ((XML_Geraet)cpu.Geraet).Geraetetyp).PadRight(30);
                                    // When no release matches the chosen revision, the fallback
                                    // text without release data is appended instead.
                                    XML_Release release = Daten.FBCfgObjekte.SearchCpuReleaseFromRevision((int)rev, ((XML_Geraet)cpu.Geraet).Geraetetyp);
                                    if (release != null)
                                        strInfo = strInfo + " : " + IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$STL_RequiredFirmwareRevisionText2").Replace("$arg3$", release.ReleaseVersion).Replace("$arg4$", release.Date.ToShortDateString()).Replace("$arg5$", release.Rev.ToString());
                                    else
                                        strInfo = strInfo + " : " + IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$STL_RequiredFirmwareRevisionText3");
                                    strInfo += "\r\n";
                                    doc.Add(new iTextSharp.text.Paragraph(strInfo, FontFactory.GetFont("Courier", 8)));
                                }
                            }

                            doc.Add(new iTextSharp.text.Paragraph("\r\n", FontFactory.GetFont("Courier", 8)));
                        }
                    }
                    #endregion

                    #region Initialisierungsdaten
                    // Seite mit den Konfigurationsdaten
                    strHeaderPre = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$STL_InitialData") + " - " + IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("GrafPro.FullTitle");
                    HeaderFooter header_InitialData = new HeaderFooter(new iTextSharp.text.Phrase(strHeaderPre), false);
                    doc.Header = header_InitialData;
                    doc.NewPage();
                    strInfo = "";
                    strInfo += "AppLibPath= " + IXRIRIO.GrafPro.Registry.Daten.ApplicationLibraryDirectory + "\r\n";
                    strInfo += "WebEncoder= " + IXRIRIO.GrafPro.Registry.Daten.WebCtrlEncoder + "\r\n";
                    strInfo += "WebAlarmEncoder= " + IXRIRIO.GrafPro.Registry.Daten.WebCtrlEncoderAlarm + "\r\n";
                    strInfo += "\r\n";
                    strInfo += "GrafProIni.xml ==>\r\n" + IXRIRIO.GrafPro.Registry.Daten.XmlDatenToString("\r\n") + "<== GrafProIni.xml";

                    doc.Add(new iTextSharp.text.Paragraph(strInfo, FontFactory.GetFont("Courier", 8)));
                    #endregion

                    #region Weitere Informationen
                    strHeaderPre = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$STL_MoreInformation");
                    HeaderFooter header_MoreInformation = new HeaderFooter(new iTextSharp.text.Phrase(strHeaderPre), false);
                    doc.Header = header_MoreInformation;
                    doc.NewPage();
                    strInfo = "";
                    ArrayList _listScnConf;
                    // The project list is enumerated again, and each project gets one line saying
                    // whether it has unsaved changes.
                    _listScnConf = Daten.EnumProjekte(Daten.State.InScnOrConf);
                    foreach (Anlage scn in _listScnConf)
                    {
                        if (scn != null)
                        {
                            string strProjekt = "";
                            if (scn.IsChanged)
                                strProjekt = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$STL_ProjectChanged").Replace("$arg1$", scn.Name);
                            else
                                strProjekt = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$STL_ProjectNotChange").Replace("$arg1$", scn.Name);
                            strProjekt += "\r\n";
                            strInfo += strProjekt;
                        }
                    }

                    strInfo += "\r\n";
                    // Ends with the number of images held in the image cache.
                    strInfo = strInfo + ImageLib.ImageInCache().ToString() + " " + IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$STL_ImageInCache");
                    doc.Add(new iTextSharp.text.Paragraph(strInfo, FontFactory.GetFont("Courier", 8)));
                    #endregion
                    // Close finishes the PDF. The viewer is only started after this point, so it
                    // opens a complete file.
                    doc.Close();
                }
                catch (Exception)
                {
                    // Every exception in the PDF-building block gets the same file-in-use message.
                    // The return keeps the viewer from opening a partial or missing file.
                    doc.Close();
                    MessageBoxSa.Show(IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("$PDFExceptionFileIsAllreadyOpen", Path.GetFileName(outputFilename)), IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("GrafPro.FullTitle"));
                    return;
                }

                // The viewer is started with the "HELP" key and the temp file path.
                ShowExtPdfViewer("HELP", outputFilename);
            }
            catch (Exception ex)
            {
                // Catches failures outside the PDF block, such as reading revision data, listing
                // assemblies, the large-aware check or creating the document, and shows only the
                // exception message.
                MessageBoxSa.ShowException(ex.Message);
            }
        }
    }
}
