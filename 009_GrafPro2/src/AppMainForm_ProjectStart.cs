/*
 * Runs the program's startup sequence and related project-loading and import helpers. On startup
 * it does several things in order: sets the thread culture from the application language, stores
 * the embedded revision info, sets the language for the time program editor and tries to load the
 * visualization plugin. Then, with layout suspended, it reopens the project saved as "Open1" in
 * the registry. It can use a restore-session copy for that, checks the licence, wires up undo/redo
 * and broadcasts notifications before restoring the configuration state and plan picker. Projects
 * load through PrepareAndLoadProject, which first patches Modbus hardware XML files on disk.
 * SaveDataInRegistry writes the Open1..OpenN values that startup reads back, and the import
 * helpers apply import data to the current project, collecting problems in ImportErrors.
 */
using System;
using System.Reflection;
using System.Linq;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.Win32;
using GrafPro2.MainForm;
using System.Xml;
using System.Xml.Linq;
using System.Globalization;

using GrafProConvert =  IXRIRIO.E33_Utils.GpConvert;
using GrafProException = IXRIRIO.E33_Utils.Exception.GPException;
using GrafProExceptionFunc = IXRIRIO.E33_Utils.Exception.Func;
using GrafProEventLog = IXRIRIO.E33_Utils.EventLog.SaEventLog;
using GrafProErrorMessageBox = IXRIRIO.E33_Utils.EventLog.SaErrorMessageBox;
using GrafProProp = IXRIRIO.GrafPro.Properties;
using GrafProReg = IXRIRIO.GrafPro.Registry;
using GrafProBib = IXRIRIO.GrafPro.Bibliothek;
using GrafProDb = IXRIRIO.GrafPro.DataBase;
using GrafProDtUt = IXRIRIO.E33_Utils.DriveUtil;
using GrafProEvtArg = IXRIRIO.E33_Utils.GrafPro.SaPlugInEventArgs;
using GrafProEventHint = IXRIRIO.E33_Utils.GrafPro.EventHint;
using GrafProGlob = IXRIRIO.E33_Utils.GrafPro.Globals;
using GrafProHWutil = IXRIRIO.GrafPro.HwUtils;
using GrafProIm65 = IXRIRIO.GrafPro.Import65xx;
using GrafProLang = IXRIRIO.E33_Utils.GrafPro.LangUtils;
using GrafProMsgBox = IXRIRIO.E33_Utils.MessageBoxSa;
using GrafProQuickReg = IXRIRIO.E33_Utils.QuickRegistry;
using GrafProSaPlugHost = SaPluginInterface.ISaPluginHost;

using TimeprogrammEditor = IXRIRIO.TimeprogrammEditor;

namespace GrafPro2
{
    public partial class AppMainForm :
        System.Windows.Forms.Form,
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
        #region initialization ######################################################

        /// <summary>
        /// Any exception that escapes the body is turned into m_FatalException and the form is
        /// closed. Load errors for the restored project are handled in an inner try, so a broken
        /// project file alone does not end startup.
        /// </summary>
        private void StartProg_Elapsed()
        {
            try
            {
                // CultureInfo einstellen nach der Spache der Anwendung
                string strLang = CreateCultureInfoString(GrafProLang.Language);
                // Only the current thread gets the new culture, so number and date formatting on
                // this thread follows the application language rather than the operating system
                // setting.
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(strLang);

                // The converter is notified right after the culture switch, before any later step
                // converts values.
                GrafProConvert.CurrentCultureChanged();


                //muss vor dem Init FBrep passieren !!!!
                Dictionary<string, object> tabVersionInfo = ReadRevisionInfoRaw(this);
                // A missing table, a missing key or a value of another type skips the whole block,
                // leaving the version info as it was; startup continues either way.
                if (tabVersionInfo != null && tabVersionInfo.ContainsKey("SubversionRevInfo") && tabVersionInfo["SubversionRevInfo"] is Dictionary<string, String>)
                {
                    // get the revision info from the version tag
                    Dictionary<string, String> tabSubVersionInfo = (Dictionary<string, string>)tabVersionInfo["SubversionRevInfo"];
                    // This field is filled for both version kinds and becomes an empty string when
                    // the key is absent.
                    m_strGit_RevVersionString = tabSubVersionInfo.ContainsKey("$STL_git_RevVersionString") ? tabSubVersionInfo["$STL_git_RevVersionString"] : "";
                    string strVersionKind = "";
                    // The kind is trimmed and lowered, so "Git" or " GIT " also select the git
                    // branch; a missing key leaves it empty and falls into the Subversion branch.
                    if (tabSubVersionInfo.ContainsKey("$STL_Typ")) strVersionKind = tabSubVersionInfo["$STL_Typ"].Trim().ToLower();
                    if (strVersionKind == "git")
                    {
                        // if available, get GIT Revision Info
                        GProProgrammInfo.VersionDef.GitInfo verInfo = new GProProgrammInfo.VersionDef.GitInfo();
                        // Every missing key becomes the placeholder " -//-", so none of the info
                        // fields is left null.
                        verInfo.RevVersionString = tabSubVersionInfo.ContainsKey("$STL_git_SHAString") ? tabSubVersionInfo["$STL_git_SHAString"] : " -//-";
                        verInfo.RevModifikations = tabSubVersionInfo.ContainsKey("$STL_git_RevModifikations") ? tabSubVersionInfo["$STL_git_RevModifikations"] : " -//-";
                        verInfo.RevDateString = tabSubVersionInfo.ContainsKey("$STL_git_RevDateString") ? tabSubVersionInfo["$STL_git_RevDateString"] : " -//-";
                        verInfo.RevURL = tabSubVersionInfo.ContainsKey("$STL_git_RevURL") ? tabSubVersionInfo["$STL_git_RevURL"] : " -//-";
                        verInfo.Author = tabSubVersionInfo.ContainsKey("$STL_git_Author") ? tabSubVersionInfo["$STL_git_Author"] : " -//-";
                        verInfo.Message = tabSubVersionInfo.ContainsKey("$STL_git_Message") ? tabSubVersionInfo["$STL_git_Message"] : " -//-";
                        GProProgrammInfo.VersionDef.CurrentSubVersionInfo = verInfo;

                        //TESTBETRIEB-EINTRAG
                        //In der Log-Msg kann ein Text stehen, der auf den GIT Commit referenziert.
                        //Hier soll der Text in die GrafPro-Titelzeile getragen werden.
                        //Der Text sollte für Testbetrieb in der ersten Zeile eine bestimmte Kennung
                        //"TESTVERSION-INTERN" beinhalten,
                        string strLogMessage = verInfo.Message.ToUpper();
                        // Upper-casing before the split makes the marker test case-insensitive,
                        // and the label then shows the first line in upper case. Splitting only on
                        // '\n' leaves a trailing '\r' on the first line when the message uses
                        // CRLF. String.Split always returns at least one element.
                        string[] strLogMessageArray = strLogMessage.Split(new char[] { '\n' });
                        if (strLogMessageArray != null && strLogMessageArray.Length > 0)
                        {
                            // The label is visible only when the marker is in the first line, but
                            // its text is set in both cases. For example, "testversion-intern
                            // build 12\nmore" gives a visible label reading "TESTVERSION-INTERN
                            // BUILD 12".
                            labelTestVersion.Visible = strLogMessageArray[0].Contains("TESTVERSION-INTERN");
                            labelTestVersion.Text = strLogMessageArray[0];
                        }
                    }
                    else
                    {
                        // no GIT - so it has to be some Subversion Plugin or GrafPro
                        GProProgrammInfo.VersionDef.SubVersionInfo verInfo = new GProProgrammInfo.VersionDef.SubVersionInfo();
                        // The Subversion branch reads keys without the git_ prefix and also fills
                        // RevRange, which the git info does not carry.
                        verInfo.RevVersionString = tabSubVersionInfo.ContainsKey("$STL_RevVersionString") ? tabSubVersionInfo["$STL_RevVersionString"] : " -//-";
                        verInfo.RevModifikations = tabSubVersionInfo.ContainsKey("$STL_RevModifikations") ? tabSubVersionInfo["$STL_RevModifikations"] : " -//-";
                        verInfo.RevDateString = tabSubVersionInfo.ContainsKey("$STL_RevDateString") ? tabSubVersionInfo["$STL_RevDateString"] : " -//-";
                        verInfo.RevRange = tabSubVersionInfo.ContainsKey("$STL_RevRange") ? tabSubVersionInfo["$STL_RevRange"] : " -//-";
                        verInfo.RevURL = tabSubVersionInfo.ContainsKey("$STL_RevURL") ? tabSubVersionInfo["$STL_RevURL"] : " -//-";
                        GProProgrammInfo.VersionDef.CurrentSubVersionInfo = verInfo;
                    }

                    tabVersionInfo = null;
                }


                // The path is built by appending a backslash and the file name to the language
                // directory.
                string strLangFile = GrafProDtUt.LanguagePfad() + "\\TimeEditControlLang.xml";
                // The editor language is set before the two editor forms below are constructed.
                TimeprogrammEditor.Language.SetLanguage(GrafProLang.Language, strLangFile);

                TimeprogrammEditor.CTimeprogrammEditorForm frmTmp = new TimeprogrammEditor.CTimeprogrammEditorForm();
                TimeprogrammEditor.CCalendarEditorForm frmCal = new TimeprogrammEditor.CCalendarEditorForm();


                // mal die PluginAnlageVisualization laden
                string strErrMessage = "";
                // On failure the loader returns null and fills strErrMessage. The availability
                // flag is then cleared and the message shown, but startup carries on without the
                // visualization.
                PluginAnlageVisualization.IPluginAnlageVisualization pluginVisualization = PluginAnlageVisualization.Func.LoadAnlageVisualization(out strErrMessage, GrafProDtUt.PluginPfad());
                if (pluginVisualization == null)
                {
                    IXRIRIO.GrafPro.Registry.Daten.VisualDllAvailable = false;
                    MessageBox.Show("grafische Visualisierung nicht verfügbar !\r\n" + strErrMessage, GrafProLang.Translate("GrafPro.FullTitle"));
                }


                // The panel is sized to the welcome form before the longer loading steps begin.
                ResizePanel(m_frmWelcome);


                // Both the form and the list panel are suspended here. The finally block below
                // resumes them in reverse order and restores the cursor, whether the restore
                // completes, returns early or throws.
                SuspendLayout();
                m_ListPanelFrm.SuspendLayout();
                try
                {
                    this.Cursor = Cursors.WaitCursor;
                    m_ListPanelFrm.ShowAll();

                    //RestoreLastSession
                    Hashtable tbNeuerstenDatenbestand = TabRestoreLastSession();

                    WriteStatusMessage(GrafProLang.Translate("GrafPro.Txt_ProjektdatenLaden"));


                    GrafProQuickReg xReg = new GrafProQuickReg();
                    // A project is reopened only if this key opens. Otherwise startup goes
                    // straight on to restoring the configuration state.
                    if (xReg.OpenKey("HKEY_CURRENT_USER", @"Software\IXRIRIO AG\GrafPro", false))
                    {
                        // activate the first project that was open last time
                        object oRestoreFileName = xReg.GetValue("Open1");
                        if (oRestoreFileName != null && oRestoreFileName is string)
                        {
                            // A registry path that no longer exists on disk is skipped without a
                            // message.
                            if (System.IO.File.Exists(oRestoreFileName as string))
                            {
                                // open file !
                                DialogResult drResult = DialogResult.No;

                                ItemRestoreLastSession itemRestoreLastSession = null;

                                FileInfo restoreInfo = new FileInfo(oRestoreFileName as string);
                                if (restoreInfo != null)
                                    itemRestoreLastSession = tbNeuerstenDatenbestand[restoreInfo.Name] as ItemRestoreLastSession;

                                if (itemRestoreLastSession != null)
                                {
                                    // The session date is inserted into the translated text, and
                                    // the "$LF$" placeholder is then turned into CRLF line breaks.
                                    string strMessage = GrafProLang.Translate("GrafPro.TxtRestoreSession", itemRestoreLastSession.Date.ToString());
                                    strMessage = strMessage.Replace("$LF$", "\r\n");
                                    // drResult starts as No, so without a restore entry the dialog
                                    // is never shown and the plain load path below is taken.
                                    drResult = GrafProMsgBox.Show(strMessage,
                                        GrafProLang.Translate("GrafPro.FullTitle"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                                }


                                // Answering Yes loads the restore copy as the first argument, with
                                // the original file as the database name. Every other case passes
                                // null and loads the database file itself.
                                if (itemRestoreLastSession != null && drResult == DialogResult.Yes)
                                {
                                    try
                                    {
                                        GrafProDb.Anlage oAnlage = PrepareAndLoadProject(itemRestoreLastSession.FileName, oRestoreFileName as string, false);

                                        // A failed licence check returns from the whole startup
                                        // method. The finally block still runs, but the
                                        // configuration-state restore, plan picker handling and
                                        // status clearing below are skipped.
                                        if (CheckUserLicenceForProject(oAnlage, (string)oRestoreFileName) == false)
                                            return;

                                        // The undo/redo display is reset to zero counts before the
                                        // handler is attached to the project's data set. The UI
                                        // starts empty and then follows the project's own
                                        // undo/redo changes.
                                        OnUndoRedoStatesChanged("", 0, 0, 0);
                                        oAnlage.DataSetProjekt.doUndoRedoStatesChanged += new GrafProBib.TurboDataSetGP.OnUndoRedoStatesChanged(OnUndoRedoStatesChanged);
                                        CheckProjektDaten();
                                        // Listeners first get the new current project and then a
                                        // repaint request. The repaint follows the project change,
                                        // so it draws the newly loaded data.
                                        GrafProGlob.GrafProMessenger.RaiseSyncNotify(this, new GrafProEvtArg(GrafProEventHint.NewCurrentProject, oAnlage));
                                        GrafProGlob.GrafProMessenger.RaiseSyncNotify(this, new GrafProEvtArg(GrafProEventHint.RePaintAllGraf2));
                                        // Only the restore branch marks the project as modified.
                                        // The plain load branch leaves the flag as loading set it.
                                        oAnlage.Modified = true;
                                    } catch(Exception ex)
                                    {
                                        // Any load error is wrapped with the open-project message,
                                        // logged with the current method and shown. Startup then
                                        // continues without a project.
                                        GrafProException exGrafProException = GrafProException.CastException(ex,
                                           GrafProLang.Manager["GrafPro.DialogOpenAnlageText1"]);
                                        GrafProEventLog.Do.WriteToErrLog(
                                            System.Reflection.MethodInfo.GetCurrentMethod(),
                                            exGrafProException);
                                        GrafProErrorMessageBox.DisplayError(exGrafProException);
                                    }
                                }
                                else
                                {
                                    GrafProDb.Anlage oAnlage = null;
                                    try
                                    {
                                        oAnlage = PrepareAndLoadProject(null, oRestoreFileName as string, false);

                                        if (CheckUserLicenceForProject(oAnlage, (string)oRestoreFileName) == false)
                                            return;

                                        OnUndoRedoStatesChanged("", 0, 0, 0);
                                        oAnlage.DataSetProjekt.doUndoRedoStatesChanged += new GrafProBib.TurboDataSetGP.OnUndoRedoStatesChanged(OnUndoRedoStatesChanged);
                                        CheckProjektDaten();
                                        GrafProGlob.GrafProMessenger.RaiseSyncNotify(this, new GrafProEvtArg(GrafProEventHint.NewCurrentProject, oAnlage));
                                        GrafProGlob.GrafProMessenger.RaiseSyncNotify(this, new GrafProEvtArg(GrafProEventHint.RePaintAllGraf2));
                                    } catch(Exception ex)
                                    {
                                        GrafProException grafPro_ex = GrafProException.CastException(ex,
                                           GrafProLang.Manager["GrafPro.DialogOpenAnlageText1"]);
                                        try
                                        {
                                            // After a failed plain load, the path is removed from
                                            // the project list. Any exception from that removal is
                                            // swallowed, so the original load error is still
                                            // logged and shown.
                                            IXRIRIO.GrafPro.Daten.RemoveProjekt(oRestoreFileName as string, true);
                                        }
                                        catch { }
                                        GrafProEventLog.Do.WriteToErrLog(
                                            System.Reflection.MethodInfo.GetCurrentMethod(),
                                            grafPro_ex);
                                        GrafProErrorMessageBox.DisplayError(grafPro_ex);
                                    }
                                }

                                // The restore entry is marked processed whenever one was found,
                                // whether the user chose Yes or No and whether loading succeeded.
                                if (itemRestoreLastSession != null)
                                    itemRestoreLastSession.ItemRestoreProcessed();
                            }
                        }
                    }

                    // restore the last session...
                    WriteStatusMessage(GrafProLang.Translate("GrafPro.Txt_ProjektzustandWiederherstellen"));

                    // if there is some rubbish inside the ConfigStateName force to set it to "PM-Group"
                    if (GrafProReg.Daten.GProProp.CurrentConfigState == "")
                        GrafProReg.Daten.GProProp.CurrentConfigState = "PM-Group";
                    // Because of the replacement just above, the configuration state read here
                    // always has a non-empty name.
                    RestoreLastConfigState();


                    // The plan picker is closed before the current page's plan is selected again.
                    m_MailCli.RaiseSyncNotify(this, new GrafProEvtArg(GrafProEventHint.ClosePlanPicker));

                    // The cast yields null when the current page form is not an ISaFrmView, and
                    // selecting a plan is then skipped.
                    SaPluginInterface.ISaFrmView pcp = GetCurrentPageForm() as SaPluginInterface.ISaFrmView;
                    if (pcp != null)
                    {
                        SelectPlan(pcp);
                    }

                    UpdateConfigState(true);

                    toolBtnToggleModell.Enabled = true;

                    UpdateShowSharedView();
                    UpdateConnectionManager();
                    UpdateOnlineObjects();
                    // For the PM-Group state with a loaded project, the picker is closed and
                    // loaded for the stored PM id. It is then displayed and resized, and finally
                    // left open only if the last visible state was Editing; otherwise it is closed
                    // again.
                    if (GrafProReg.Daten.GProProp.CurrentConfigState == "PM-Group")
                    {
                        if (IXRIRIO.GrafPro.Daten.CurrentProjektName.Length > 0)
                        {
                            m_MailCli.RaiseSyncNotify(this, new GrafProEvtArg(GrafProEventHint.ClosePlanPicker));
                            GrafProGlob.GrafProMessenger.RaiseSyncNotify(this, new GrafProEvtArg(GrafProEventHint.LoadPmForPmPlanPicker, GrafProGlob.AnlageName, (int)GrafProReg.Daten.GProPropVisu.IdPM, null));
                            m_MailCli.RaiseSyncNotify(this, new GrafProEvtArg(GrafProEventHint.DisplayPmPlanPicker));
                            m_MailCli.RaiseSyncNotify(this, new GrafProEvtArg(GrafProEventHint.ResizePlanPicker));
                            if (GrafProReg.Daten.GProPropVisu.State == GrafProProp.SaGProPropertiesVisu.LastVisibleState.Editing)
                                m_MailCli.RaiseSyncNotify(this, new GrafProEvtArg(GrafProEventHint.DisplayPmPlanPicker));
                            else
                                m_MailCli.RaiseSyncNotify(this, new GrafProEvtArg(GrafProEventHint.ClosePlanPicker));
                        }
                    }
                } finally
                {
                    // The welcome form is hidden and the undo manager status shown only when a
                    // welcome form exists.
                    if (m_frmWelcome != null)
                    {
                        m_frmWelcome.Visible = false;

                        toolStripStatusUndoManager.Visible = true;
                        statusStrip.Update();
                    }

                    m_ListPanelFrm.ResumeLayout(true);
                    ResumeLayout(true);
                    this.Cursor = Cursors.Default;

                    // The title is set from the current project name in every case, so it reflects
                    // whichever project the restore did or did not load.
                    SetMainTitle(IXRIRIO.GrafPro.Daten.CurrentProjektName);
                }

                // The status line is cleared only when startup completes normally. An early return
                // or an exception never reaches this line.
                WriteStatusMessage("");

            }
            catch (Exception ex)
            {
                m_FatalException = GrafProException.CastException(ex);
                Close();
            }
        }

        /// <summary>
        /// A null strRestoreFileName means the database file itself is loaded. The Modbus hardware
        /// files next to the project are patched before LoadProjekt is called, and the supported
        /// project languages are rebuilt after it returns.
        /// </summary>
        private GrafProDb.Anlage PrepareAndLoadProject(string strRestoreFileName, string strDBFileName, bool bReadOnly, bool bCreateNew = false)
        {
            GrafProDb.Anlage oAnlage = null;

            // ist es eine Projektmappe zur Mobusüberwachung ?
            bool bAdd = CheckMobusSpezialGeraete(strDBFileName);

            oAnlage = IXRIRIO.GrafPro.Daten.LoadProjekt(strRestoreFileName, strDBFileName, bReadOnly, bCreateNew);
            CreateSupportedProjectLanguages();
            return oAnlage;
        }

        /// <summary>
        /// For a project file, checks each HW*.xml in the sibling "Modbus" folder. Where
        /// &lt;Kennwerte&gt; has a &lt;KommSperre&gt; child but no &lt;Zuordnung&gt;, it inserts a
        /// Zuordnung element directly after KommSperre and saves the file in place. Returns true if
        /// at least one file was changed, and false without touching anything when the file or
        /// folder is missing. Load or save errors are not caught here and pass to the caller.
        /// </summary>
        private bool CheckMobusSpezialGeraete(string strDBFileName)
        {
            bool bRes = false;

            // ensure it is a file
            if (!File.Exists(strDBFileName))
                return bRes;

            // look for additional files to ensure it is a mobus addon file
            string strDir = Path.GetDirectoryName(strDBFileName) + @"\Modbus";
            if (!Directory.Exists(strDir))
                return bRes;

            // look for all hardware files
            string[] arrHw = Directory.GetFiles(strDir, "HW*.xml");
            foreach (string strHw in arrHw)
            {
                // check if modbus device
                XmlDocument xDocument = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the file are not
                // fetched while loading.
                xDocument.XmlResolver = null;
                xDocument.Load(strHw);
                XmlNode xRoot = xDocument.DocumentElement;
                // Both lookups use relative names, so only a Kennwerte element directly under the
                // root and KommSperre or Zuordnung directly under Kennwerte are found.
                XmlNode xKennwerte = xRoot.SelectSingleNode("Kennwerte");
                if (xKennwerte != null)
                {
                    XmlNode xKommSperre = xKennwerte.SelectSingleNode("KommSperre");
                    XmlNode xZuordnung = xKennwerte.SelectSingleNode("Zuordnung");
                    // The test requires Zuordnung to be absent, so running it again on an already
                    // patched file changes nothing. Each file is modified at most once.
                    if (xKommSperre != null && xZuordnung == null)
                    {
                        // not contained already, add missing Element after KommSperre
                        XElement elZuordnung = new XElement("Zuordnung",
                          new XAttribute("Bezeichnung", "$mod_Zuordnung"),
                          new XAttribute("Wert", "0"),
                          new XAttribute("Typ", "Enum"),
                          new XAttribute("Werteliste", "$0=RTU:0,$1=TCP:1"),
                          new XAttribute("Pos", "1"),
                          new XAttribute("Change", "Yes"),
                          new XAttribute("ChangeCondition", "Offline")
                          );
                        // The node is created with xDocument as its owner because InsertAfter
                        // throws when the new node belongs to a different document.
                        xKennwerte.InsertAfter(ToXmlNode(elZuordnung, xDocument), xKommSperre);
                        // The file is overwritten in place, with no backup, as soon as it has been
                        // patched.
                        xDocument.Save(strHw);

                        bRes = true;
                    }
                }
            }

            return bRes;
        }

        /// <summary>
        /// Reads the LINQ to XML element through its XmlReader into a node owned by xmlDoc. Without
        /// a document, a new one is created, and the returned node belongs to it; it must then be
        /// imported before being inserted into another document. The node is returned unattached;
        /// the caller places it.
        /// </summary>
        private XmlNode ToXmlNode(System.Xml.Linq.XElement element, XmlDocument xmlDoc = null)
        {
            using (var xmlReader = element.CreateReader())
            {
                if (xmlDoc == null)
                {
                    xmlDoc = new XmlDocument();
                }
                return xmlDoc.ReadNode(xmlReader);
            }
        }

        /// <summary>
        /// A null project shows the invalid-archive message and fails. Otherwise it counts the
        /// central devices in the hardware configuration and compares the count with the licensed
        /// number. An equal count passes; for example, 3 central devices with a licence of 2 show
        /// the licence message, clean up the loaded project and return false.
        /// </summary>
        private Boolean CheckUserLicenceForProject(GrafProDb.Anlage oAnlage, string strProjectPath)
        {
            if (oAnlage == null)
            {
                GrafProMsgBox.Show(GrafProLang.Translate("MSG_ArchivUngueltig", strProjectPath), GrafProLang.Translate("GrafPro.FullTitle"));
                return false;
            }

            uint nAnzZentralgeraete = 0;
            foreach (IXRIRIO.GrafPro.WmBibliothek.HwGeraeteItem is_Geraet in oAnlage.HwCfg.Geraete)
            {
                if (is_Geraet.Geraet.IsZentralgeraet)
                    ++nAnzZentralgeraete;
            }

            // The licence value is converted to an unsigned integer so it can be compared with the
            // unsigned device count.
            UInt32 uiMaxAnzZentralgeraete = GrafProConvert.ToUInt(GrafProGlob.LicZG);

            if (nAnzZentralgeraete > uiMaxAnzZentralgeraete)
            {
                GrafProMsgBox.Show(GrafProLang.Translate("Msg.InsufficientAppLicence", strProjectPath), GrafProLang.Translate("GrafPro.FullTitle"));
                CleanUpAnlage(oAnlage);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The value key is deleted and recreated so that OpenN values left from an earlier run
        /// with more projects disappear. The opened projects are then written as Open1..OpenN in
        /// the order EnumProjekte returns them, followed by the application settings. If recreating
        /// the key reports an error, nothing is written.
        /// </summary>
        protected void SaveDataInRegistry()
        {
            GrafProQuickReg xReg = new GrafProQuickReg();
            if (xReg.CreateKey("HKEY_CURRENT_USER", @"Software\IXRIRIO AG\"))
            {
                xReg.DeleteKey(false, "GrafPro", true);
                xReg.CreateKey("GrafPro", true, true);
                if (!xReg.Error)
                {
                    // Counting starts at 1 so the first opened project becomes "Open1", the only
                    // value startup reads back.
                    int i = 1;
                    ArrayList tbPfad = IXRIRIO.GrafPro.Daten.EnumProjekte(IXRIRIO.GrafPro.Daten.State.Opened);
                    foreach (IXRIRIO.GrafPro.DataBase.Anlage is_Pfad in tbPfad)
                    {
                        xReg.SetValue("Open" + i.ToString(), is_Pfad.XMLBasisFileName);
                        ++i;
                    }

                    GrafProReg.Daten.Save(xReg);
                }
            }
        }

        /// <summary>
        /// Applies the PM-node-to-station table from an import. For each entry whose address maps
        /// to a CPU and whose id maps to a process model node, it records conflicts in ImportErrors
        /// but still assigns the node. The node is marked "AutoStat" with that CPU id, and all its
        /// sub nodes get the CPU id with their mark cleared. Entries without a matching CPU or node
        /// are skipped without an error.
        /// </summary>
        protected void DoLinkNodeList(GrafProIm65.GrafKonImportData data)
        {
            Hashtable tbKnotenZuweisung = data.PMLinkNodeTab;
            if (tbKnotenZuweisung != null && tbKnotenZuweisung.Count > 0)
            {
                //das Verknüpfungsergebnis zu prufen
                StringBuilder sbResult = new StringBuilder();

                try
                {
                    GrafProDb.Anlage oAnlage = IXRIRIO.GrafPro.Daten.CurrentProjekt;
                    GrafProExceptionFunc.CHECK(oAnlage == null, 10000);



                    IDictionaryEnumerator idEk = tbKnotenZuweisung.GetEnumerator();
                    while (idEk.MoveNext())
                    {
                        // Keys must be boxed UInt32 and values boxed int. Any other type throws
                        // InvalidCastException, which ends the loop and goes to the catch below,
                        // so later entries are not processed.
                        UInt32 uiIdPM = (UInt32)idEk.Key;
                        int iUCAdr = (int)idEk.Value;

                        GrafProHWutil.CpuInfo cpuInfo = GrafProHWutil.HwInfo.FindCpuByAdr((UInt32)iUCAdr);
                        if (cpuInfo != null)
                        {
                            GrafProBib.CSaGProItemFbProzessModell fbpmNode = oAnlage.FbCfg.PM[(int)uiIdPM];
                            if (fbpmNode != null)
                            {
                                //prufen ob der Knoten schon einer Station zugeordnet wurde:
                                //Das ist ein Fehler in der FBD-Anlage !
                                if (fbpmNode.extDaten == "AutoStat")
                                {
                                    GrafProIm65.ItemErrorDoLinkNodeList errler = new GrafProIm65.ItemErrorDoLinkNodeList();
                                    errler.iStation = iUCAdr;
                                    errler.uiIdPM = uiIdPM;
                                    errler.Text = "Knoten/Plan <" + oAnlage.FbCfg.FullPathFromPlanID(fbpmNode.ID) + "> ist schon einer Automationsstation zugeordnet";
                                    data.ImportErrors.Add(errler);
                                }
                                // A CPU id of 0 counts as unassigned, and the same CPU id is no
                                // conflict. For example, a node with IdCPU 7 linked to CPU 5 is
                                // reported; a node with IdCPU 5 is not.
                                if (fbpmNode.IdCPU != 0 && fbpmNode.IdCPU != cpuInfo.ID)
                                {
                                    GrafProIm65.ItemErrorDoLinkNodeList errler = new GrafProIm65.ItemErrorDoLinkNodeList();
                                    errler.iStation = iUCAdr;
                                    errler.uiIdPM = uiIdPM;
                                    errler.Text = "Knoten/Plan <" + oAnlage.FbCfg.FullPathFromPlanID(fbpmNode.ID) + "><" + cpuInfo.ID.ToString() + "> ist schon einer anderen Station <" + fbpmNode.IdCPU.ToString() + "> zugeordnet";
                                    data.ImportErrors.Add(errler);
                                }

                                //----------------------------------
                                //alle Kinder des betrachteten Knotens setzen
                                fbpmNode.extDaten = "AutoStat";
                                fbpmNode.IdCPU = cpuInfo.ID;

                                // Sub nodes are checked the same way, but their errors carry the
                                // top entry's uiIdPM rather than the sub node's id. Their
                                // "AutoStat" mark is cleared, so within one entry only the top
                                // node keeps it.
                                Hashtable tabSubPlans = oAnlage.FbCfg.PM.EnumSubNode((int)uiIdPM);
                                IDictionaryEnumerator iLoop = tabSubPlans.GetEnumerator();
                                while (iLoop.MoveNext())
                                {
                                    int iIDSubPlan = (int)iLoop.Key;
                                    GrafProBib.CSaGProItemFbProzessModell itemFbpmSubPlan = oAnlage.FbCfg.PM[iIDSubPlan];
                                    if (itemFbpmSubPlan != null)
                                    {
                                        //prufen ob der Knoten schon einer Station zugeordnet wurde:
                                        //Das ist ein Fehler in der FBD-Anlage !
                                        if (itemFbpmSubPlan.extDaten == "AutoStat")
                                        {
                                            GrafProIm65.ItemErrorDoLinkNodeList errler = new GrafProIm65.ItemErrorDoLinkNodeList();
                                            errler.iStation = iUCAdr;
                                            errler.uiIdPM = uiIdPM;
                                            errler.Text = "Knoten/Plan <" + oAnlage.FbCfg.FullPathFromPlanID(itemFbpmSubPlan.ID) + "> ist schon einer Automationsstation zugeordnet";
                                            data.ImportErrors.Add(errler);
                                        }
                                        if (itemFbpmSubPlan.IdCPU != 0 && itemFbpmSubPlan.IdCPU != cpuInfo.ID)
                                        {
                                            GrafProIm65.ItemErrorDoLinkNodeList errler = new GrafProIm65.ItemErrorDoLinkNodeList();
                                            errler.iStation = iUCAdr;
                                            errler.uiIdPM = uiIdPM;
                                            errler.Text = "Knoten/Plan <" + oAnlage.FbCfg.FullPathFromPlanID(itemFbpmSubPlan.ID) + "><" + cpuInfo.ID.ToString() + "> ist schon einer anderen Station <" + itemFbpmSubPlan.IdCPU.ToString() + "> zugeordnet";
                                            data.ImportErrors.Add(errler);
                                        }
                                        itemFbpmSubPlan.extDaten = "";
                                        itemFbpmSubPlan.IdCPU = cpuInfo.ID;
                                    }
                                }
                                //----------------------------------
                            }
                        }
                    }

                    // The refresh is sent only when the whole table was processed without an
                    // exception.
                    GrafProGlob.GrafProMessenger.RaiseSyncNotify(this, new GrafProEvtArg(GrafProEventHint.RefreshPDCell, (object)oAnlage.Name));
                } catch (Exception ex)
                {
                    GrafProException exGrafProException = GrafProException.CastException(ex);
                    GrafProEventLog.Do.WriteToErrLog(
                        System.Reflection.MethodInfo.GetCurrentMethod(),
                        exGrafProException);
                    GrafProErrorMessageBox.DisplayError(exGrafProException);
                }

                //Einmal in den Undostack reinkommen :-)
                IXRIRIO.GrafPro.Daten.CurrentProjekt.store("Hardwarezuordnung setzen");
            }
        }

        /// <summary>
        /// Shows the import dialog modally for the given data. A form shown with ShowDialog is not
        /// disposed when it closes, so it is disposed here explicitly before the main form is
        /// redrawn.
        /// </summary>
        protected void DoImportFBs(GrafProIm65.GrafKonImportData data)
        {
            FormImportGK dlgImp = new FormImportGK(data);
            DialogResult rslt = dlgImp.ShowDialog();
            if (rslt == DialogResult.OK)
            {
            }
            dlgImp.Dispose();

            this.Update();
        }

        /// <summary>
        /// Links imported I/O blocks to their I/O info. A block id that is not found adds an error.
        /// A block that is not of the EaFb kind is skipped silently. A missing I/O info, or one
        /// whose FbID is already set, adds an error. Otherwise the block id is stored and the block
        /// is renamed to the I/O info's own name. An exception is logged and shown, and the
        /// remaining entries are not processed; unlike DoLinkNodeList, no undo step is stored here.
        /// </summary>
        protected void DoImportEALinkList(GrafProIm65.GrafKonImportData data)
        {
            try
            {

                GrafProDb.Anlage oAnlage = IXRIRIO.GrafPro.Daten.CurrentProjekt;
                GrafProExceptionFunc.CHECK(oAnlage == null, 10000);

                GrafProHWutil.HwInfo hwInfo = new GrafProHWutil.HwInfo();

                List<GrafProIm65.EaFbLinkStruct> eaFbLinkList = data.EaFbLinkListe;
                foreach (GrafProIm65.EaFbLinkStruct eaFbLinkStruct in eaFbLinkList)
                {
                    GrafProBib.CSaGPItemFunktionsbaustein fbItem = oAnlage.FbCfg.FB.GetItem((int)eaFbLinkStruct.IdFB);
                    if (fbItem != null)
                    {
                        if (fbItem.Ident == GrafProBib.CSaGPidItem.ObjektIdentifikation.EaFb)
                        {
                            if (eaFbLinkStruct.EaInfo != null)
                            {
                                GrafProHWutil.EaInfo eaInfo = new GrafProHWutil.EaInfo(eaFbLinkStruct.EaInfo);
                                // An FbID of 0 counts as not yet linked. Any other value means
                                // another block already holds this I/O point.
                                if (eaInfo.FbID == 0)
                                {
                                    eaInfo.FbID = eaFbLinkStruct.IdFB;
                                    fbItem.Name = eaInfo.Eigenname;
                                }
                                else
                                {
                                    //E/A-FB ist schon verknupft
                                    GrafProIm65.ItemErrorDoImportEALinkList errler = new GrafProIm65.ItemErrorDoImportEALinkList();
                                    errler.EaFbLinkRequest = eaFbLinkStruct;
                                    errler.Text = "EA-FB schon verknüpft";
                                    data.ImportErrors.Add(errler);
                                }
                            }
                            else
                            {
                                GrafProIm65.ItemErrorDoImportEALinkList errler = new GrafProIm65.ItemErrorDoImportEALinkList();
                                errler.EaFbLinkRequest = eaFbLinkStruct;
                                errler.Text = "EA-Info ist nicht definiert !?";
                                data.ImportErrors.Add(errler);
                            }
                        }
                    }
                    else
                    {
                        GrafProIm65.ItemErrorDoImportEALinkList errler = new GrafProIm65.ItemErrorDoImportEALinkList();
                        errler.EaFbLinkRequest = eaFbLinkStruct;
                        errler.Text = "Referenz auf EA-FB konnte nicht erzeugt werden";
                        data.ImportErrors.Add(errler);
                    }
                }

            } catch (Exception ex)
            {
                GrafProException exGrafProException = GrafProException.CastException(ex);
                GrafProEventLog.Do.WriteToErrLog(
                    System.Reflection.MethodInfo.GetCurrentMethod(),
                    exGrafProException);
                GrafProErrorMessageBox.DisplayError(exGrafProException);
            }
        }

        /// <summary>
        /// iFilterMode is a bit set. Bit 0x01 accepts a block whose UseFBProperty has bit 0x01 set,
        /// and bit 0x02 accepts a block whose IDBibFb is a key in tabBibFb, where a null table
        /// never matches. The result is true if any selected test passes. A null block or mode 0
        /// gives false, and other bits are ignored; for example, mode 3 with UseFBProperty 0 and
        /// the IDBibFb in the table returns true.
        /// </summary>
        private bool Filter_ImportNewFeatureFromFB(GrafProBib.CSaGPItemFunktionsbaustein itemFB, UInt16 iFilterMode, Dictionary<int, object> tabBibFb = null)
        {
            if (itemFB != null)
            {
                bool bResult = false;
                if ((iFilterMode & 0x01) != 0)
                    bResult = bResult || (itemFB.UseFBProperty & 0x01) != 0;
                if ((iFilterMode & 0x02) != 0)
                    bResult = bResult || (tabBibFb != null ? tabBibFb.ContainsKey(itemFB.IDBibFb) : false);
                return bResult;
            }
            return false;
        }
        #endregion //initialization
    }
}
