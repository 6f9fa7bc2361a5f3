/*
 * Supplies the main window's revision information, settings taken from the registry data, and its
 * start-up and shutdown handling. ReadRevisionInfo turns the raw revision dictionary into groups
 * of display properties, and FindPropertyItem formats a single entry of one group as a padded
 * label and value. The Load handler checks the configuration files, creates the messenger client,
 * the welcome control, the plugin panels and the splash form. On any failure it stores
 * m_FatalException and closes. FormClosing and then FormClosed use that field to skip the save
 * prompts and the registry write, and the messenger client created in Load is ended in FormClosed.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.EventLog;
using IXRIRIO.E33_Utils.Exception;
using IXRIRIO.GrafPro;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Docking;
using System.Windows.Forms;
using IXRIRIO.E33_Utils.GrafPro;
using GrafPro2.MainForm;
using System.Xml.Serialization;
using Northwoods.Go;
using SVGLibEditor;
using System.Runtime.Serialization.Formatters;
using SaPluginInterface;
using IXRIRIO.E33_Utils.GrafPro.Interface;

namespace GrafPro2
{
    /// <summary>
    /// Formular der GrafPro Applikation
    /// </summary>
    public partial class AppMainForm : System.Windows.Forms.Form, IEventLogNotiy, IMessengerNotify, IProjektDaten, ISaPluginHost, IAppForm, IAppForm_Base, IAppFormFunc, ISplashWindow, SaErrorMessageBox.IFrmGpErrorText
    {
        #region Plugin Information ( gemeinsame Formulare )
        /// <summary>
        /// Version revision info
        /// </summary>
        /// <returns>Liste der Revisionseigenschaften</returns>
        public static SaPropertyList ReadRevisionInfo(System.Windows.Forms.Form frm)
        {
            // Stays empty when no raw revision data is available, so callers always get a list and
            // never null.
            SaPropertyList retValue = new SaPropertyList();

            // Dictionary anlegen
            Dictionary<string, object> rev = ReadRevisionInfoRaw(frm);
            // Groups are appended in a fixed order: creator (when present), assembly header,
            // comment, files.
            if (rev != null)
            {
                // The creator group is added only when "User" holds a string dictionary, and any
                // missing sub-key shows as " -//-".
                SaProperty propUser = new SaProperty("$STL_CREATOR_GRAFPRO_REVISION_");
                if (rev.ContainsKey("User") && rev["User"] is Dictionary<string, string>)
                {
                    Dictionary<string, string> user = (Dictionary<string, string>)rev["User"];

                    string strUser = user.ContainsKey("$STL_User") ? user["$STL_User"] : " -//-";
                    string strHost = user.ContainsKey("$STL_Host") ? user["$STL_Host"] : " -//-";
                    string strDate = user.ContainsKey("$STL_Date") ? user["$STL_Date"] : " -//-";

                    // With DevelopFlag set the item shows user, host and date, e.g. user "u", host
                    // "h", date "d" gives "u [h] - d"; otherwise it shows only the date.
                    if (global::IXRIRIO.GrafPro.Registry.Daten.DevelopFlag)
                        propUser.Items.Add(new SaPropertyItem("$STL_CreatorInfo", strUser + " [" + strHost + "] - " + strDate));
                    else
                        propUser.Items.Add(new SaPropertyItem("$STL_CreatorInfoDate", strDate));
                    ((List<SaProperty>)retValue).Add(propUser);
                }

                // Collects only the Comment and CommentExt entries, and is added to the result
                // only when at least one of them was found.
                SaProperty propComment = new SaProperty("$STL_COMMENT_GRAFPRO_REVISION_");

                // Version aus der Exe
                SaProperty propAssembly = new SaProperty("_GRAFPRO_HEADER_INFO_");
                // Each value of the assembly revision info is sorted into a group by its key.
                if (rev.ContainsKey("AssemblyRevInfo") && rev["AssemblyRevInfo"] is Dictionary<string, string>)
                {
                    Dictionary<string, string> avi = (Dictionary<string, string>)rev["AssemblyRevInfo"];
                    foreach (KeyValuePair<string, string> kvp in avi)
                    {
                        // Marker and Size are dropped, and every other key gets the "$STL_"
                        // prefix, e.g. "Release" becomes "$STL_Release", which the git branch
                        // below looks up.
                        switch (kvp.Key)
                        {
                            case "Marker":
                            case "Size":
                                break;
                            case "Comment":
                            case "CommentExt":
                                propComment.Items.Add(new SaPropertyItem("$STL_" + kvp.Key, kvp.Value));
                                break;
                            default:
                                propAssembly.Items.Add(new SaPropertyItem("$STL_" + kvp.Key, kvp.Value));
                                break;
                        }
                    }
                }

                // Fbd-Revision 
                string strFBRev = global::IXRIRIO.GrafPro.Daten.FBCfgObjekte.Version + " - " + global::IXRIRIO.GrafPro.Daten.FBCfgObjekte.Datum + " - " + global::IXRIRIO.GrafPro.Daten.FBCfgObjekte.Kommentar;
                // The function-block revision is added in every case, so propAssembly always holds
                // at least this item and is always part of the result.
                propAssembly.Items.Add(new SaPropertyItem("$STL_FBRevison", strFBRev));

                // Version aus Subversion
                if (rev.ContainsKey("SubversionRevInfo") && rev["SubversionRevInfo"] is Dictionary<string, string>)
                {
                    Dictionary<string, string> svi = (Dictionary<string, string>)rev["SubversionRevInfo"];
                    string strTyp = "";
                    // The type is trimmed and lower-cased, so " Git " also matches; a missing or
                    // other type takes the subversion branch.
                    if (svi.ContainsKey("$STL_Typ")) strTyp = svi["$STL_Typ"].Trim().ToLower();
                    if (strTyp == "git")
                    {
                        string strSHA = svi.ContainsKey("$STL_git_SHAString") ? svi["$STL_git_SHAString"] : " -//-";
                        string strMod = svi.ContainsKey("$STL_git_RevModifikations") ? svi["$STL_git_RevModifikations"] : " -//-";
                        string strDateString = svi.ContainsKey("$STL_git_RevDateString") ? svi["$STL_git_RevDateString"] : " -//-";
                        string strURL = svi.ContainsKey("$STL_git_RevURL") ? svi["$STL_git_RevURL"] : " -//-";

                        // The marker is appended in brackets only when not blank; a missing key
                        // still yields " -//-" and so gives " [ -//-]".
                        string strModString = (strMod.Trim().Length > 0) ? " [" + strMod + "]" : "";

                        // Two items are written: the SHA with marker and date, and the URL as an
                        // extended entry.
                        propAssembly.Items.Add(new SaPropertyItem("$STL_gitVersion", strSHA + strModString + " - " + strDateString));
                        propAssembly.Items.Add(new SaPropertyItem("$STL_gitVersionExt", strURL));

                        // Overrides the Release value from the assembly info with the git version
                        // string, but only when an item "$STL_Release" already exists and the git
                        // string is not blank.
                        SaPropertyItem spiVersion = propAssembly.Items.Find(x => x.Bezeichnung == "$STL_Release");
                        if (spiVersion != null)
                        {
                            string strGitVersion = svi.ContainsKey("$STL_git_RevVersionString") ? svi["$STL_git_RevVersionString"] : "";
                            if(!string.IsNullOrWhiteSpace(strGitVersion))
                                spiVersion.Wert = strGitVersion;
                        }
                    }
                    else
                    {
                        // Uses the non-git keys of the same dictionary, with " -//-" for each
                        // missing one.
                        string strVersion = svi.ContainsKey("$STL_RevVersionString") ? svi["$STL_RevVersionString"] : " -//-";
                        string strMod = svi.ContainsKey("$STL_RevModifikations") ? svi["$STL_RevModifikations"] : " -//-";
                        string strDateString = svi.ContainsKey("$STL_RevDateString") ? svi["$STL_RevDateString"] : " -//-";
                        string strRange = svi.ContainsKey("$STL_RevRange") ? svi["$STL_RevRange"] : " -//-";
                        string strURL = svi.ContainsKey("$STL_RevURL") ? svi["$STL_RevURL"] : " -//-";

                        string strModString = (strMod.Trim().Length > 0) ? " [" + strMod + "]" : "";

                        // Only version, modification marker and date go into the single subversion
                        // item.
                        propAssembly.Items.Add(new SaPropertyItem("$STL_Subversion", strVersion + strModString + " - " + strDateString));
                    }
                }

                SaProperty propFiles = new SaProperty("$STL_FILES_GRAFPRO_REVISION_");
                // Expects a dictionary of per-file dictionaries; any other type under
                // "VersionInfo" leaves the files group empty.
                if (rev.ContainsKey("VersionInfo") && rev["VersionInfo"] is Dictionary<string, Dictionary<string, string>>)
                {
                    Dictionary<string, Dictionary<string, string>> vi = (Dictionary<string, Dictionary<string, string>>)rev["VersionInfo"];
                    foreach (KeyValuePair<string, Dictionary<string, string>> kvp in vi)
                    {
                        // Files without a "$STL_Version" entry are skipped, and the file key
                        // itself becomes the item name.
                        if (kvp.Value.ContainsKey("$STL_Version"))
                            propFiles.Items.Add(new SaPropertyItem(kvp.Key, kvp.Value["$STL_Version"]));
                    }
                }

                // Empty groups are left out so the caller shows no headers without content.
                if (propAssembly.Items.Count > 0) ((List<SaProperty>)retValue).Add(propAssembly);
                if (propComment.Items.Count > 0) ((List<SaProperty>)retValue).Add(propComment);
                if (propFiles.Items.Count > 0) ((List<SaProperty>)retValue).Add(propFiles);
            }

            return retValue;
        }

        /// <summary>
        /// Returns null when the group is null or has no item with that ident. Otherwise the label
        /// is the translation if one is defined, else the name without "$STL_". It is then padded
        /// and followed by ": ", e.g. "$STL_Release" with length 10 gives "Release   : ". Longer
        /// names are not cut.
        /// </summary>
        public static KeyValuePair<string, string>? FindPropertyItem(string strIdent, int iPadLength, SaProperty prop)
        {
            if (prop != null)
            {
                SaPropertyItem spi = prop.GetItem(strIdent);
                if (spi != null)
                {
                    string strName =
                        (LangUtils.IsDefTranslate(spi.Bezeichnung)) ?
                            LangUtils.Translate(spi.Bezeichnung) : spi.Bezeichnung.Replace("$STL_", "");
                    strName = strName.PadRight(iPadLength, ' ') + ": ";
                    return new KeyValuePair<string, string>(strName, spi.Wert);
                }
            }

            return null;
        }
        #endregion

        #region Registry Daten

        /// <summary>
        /// Einblendverzögerung in ms (wie schnell werden Adressketten eingeblendet)
        /// </summary>
        public int LinkLabelVisibleDist { get { return global::IXRIRIO.GrafPro.Registry.Daten.LinkLabelVisibleDist; } }
        /// <summary>
        /// Automatische Nachberechnung der Linkslabel (wie schnell werden Adressketten aktualisiert)
        /// </summary>
        public int LinkAutomaticDist { get { return global::IXRIRIO.GrafPro.Registry.Daten.LinkAutomaticDist; } }

        /// <summary>
        /// Exposes the program property set held in the registry data, not a copy kept by the form.
        /// </summary>
        public IXRIRIO.GrafPro.Properties.SaGProPropertiesEx Properties
        {
            get { return global::IXRIRIO.GrafPro.Registry.Daten.GProProp; }
        }
        #endregion

        #region IAppForm Member
        /// <summary>
        /// GProStyle global property
        /// </summary>
        public VisualStyle GProStyle
        {
            // Always the same style, whatever the system setting.
            get { return VisualStyle.IDE2005; }
        }

        public System.Windows.Forms.MenuStrip MainMenu
        {
            get { return this.menuStripTop; }
        }

        /// <summary>
        /// Starts the recursive search at the top-level items of the main menu strip, filling the
        /// given table.
        /// </summary>
        public void FindTopMenus(System.Collections.Hashtable tabMC)
        {
            FindTopMenus(tabMC, this.menuStripTop.Items);
        }

        #endregion

        #region ISaPluginBaseHost member
        /// <summary>
        /// Zuletzt aufgerufenes Plugin aus Shared-Group
        /// </summary>
        public string LastSelectedSharedForm
        {
            // Read from and written to the registry data; FormClosing stores the panel selected at
            // shutdown here.
            get
            {
                return global::IXRIRIO.GrafPro.Registry.Daten.LastSelectedSharedForm;
            }
            set
            {
                global::IXRIRIO.GrafPro.Registry.Daten.LastSelectedSharedForm = value;
            }
        }

        /// <summary>
        /// Hashtabelle mit View- und Dokumentformulare
        /// </summary>
        public System.Collections.Hashtable TabSharedForm
        {
            // Holds the view and document forms; FormClosing closes every Form found in it.
            get { return m_tabSharedForm; }
        }
        #endregion

        #region Member
        /// <summary>
        /// Set by the Load handler when start-up fails; while it is non-null the closing handlers
        /// skip all prompts and saving.
        /// </summary>
        public Exception FatalException
        {
            get { return m_FatalException; }
            set { this.m_FatalException = value; }
        }

        /// <summary>
        /// Gibt an ob Programm geschlossen wurde
        /// </summary>
        public bool ProgrammClosed { get { return m_bProgrammClosed; } }
        #endregion

        #region Ereignisroutinen Member
        /// <summary>
        /// Load Event vom AppMainForm
        /// </summary>
        private void AppMainForm_Load(object sender, EventArgs e)
        {
            // Every start-up step is inside this try, so any failure ends in storing the fatal
            // exception and closing the form.
            try
            {
                // Scalingfaktoren der Desktopoberfläche abfragen
                int scalingPercentX, scalingPercentY;
                // The menu font is only changed when the scaling can be read and at least one axis
                // is above 96.
                if (SystemSettings.GetSystemDPIScaling(out scalingPercentX, out scalingPercentY))
                {
                    if (scalingPercentX > 96 || scalingPercentY > 96)
                    {
                        this.menuStripTop.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
                    }
                }

                // Bildschirmmeldung die man sieht bevor das Programm startet
                this.WriteStatusMessage(LangUtils.Translate("GrafPro.Txt_ProgrammStarten"));

                // Projektliste anlegen von den letzten 4 aufgerufenen Projekten aus Registry
                global::IXRIRIO.GrafPro.Daten.InitProjektliste();

                // Copyrightcheck 
                global::IXRIRIO.GrafPro.Daten.InitDaten();

                #region Konsitenzcheck xml-Daten

                // alle Daten lesen und Checksumme 
                if (!CheckXml.TestChecksum())
                {
                    // Defaults: dlgres No means "not repaired", and res Cancel sends the flow to
                    // the repair dialog when no info box is shown.
                    System.Windows.Forms.DialogResult dlgres = System.Windows.Forms.DialogResult.No;
                    System.Windows.Forms.DialogResult res = System.Windows.Forms.DialogResult.Cancel;
                    // The info box is shown only for licence value "0"; with any other value res
                    // stays Cancel and the repair dialog opens directly.
                    if (Globals.LicWert == "0")
                    {
                        InfoBox box = new InfoBox();
                        box.Icon = System.Drawing.SystemIcons.Error;
                        res = box.Show(LangUtils.Translate("Msg.InkonsistenteCfgDateien"),
                                       LangUtils.Translate("GrafPro.Txt_Beendet"), 25);
                    }
                    // A Cancel result from the info box leads to the repair dialog, and any other
                    // result ends start-up with an exception.
                    if (res == System.Windows.Forms.DialogResult.Cancel)
                    {
                        IXRIRIO.GrafPro.FormUtils.DlgCheckXml dlg = new IXRIRIO.GrafPro.FormUtils.DlgCheckXml();
                        dlgres = dlg.ShowDialog();
                    }
                    else
                    {
                        // This exception reaches the outer catch, which stores it and closes the
                        // form.
                        throw new Exception(LangUtils.Translate("Msg.InkonsistenteCfgDateien"));
                    }

                    // bei No wars zuviel Aufwand oder Cancel im Dlg
                    if (dlgres != System.Windows.Forms.DialogResult.OK)
                    {
                        // Any result other than OK from the repair dialog shows the error box,
                        // keeps it visible for a moment, then aborts start-up.
                        InfoBox box = new InfoBox();
                        box.Icon = System.Drawing.SystemIcons.Error;
                        box.Show(LangUtils.Translate("Msg.InkonsistenteCfgDateien"),
                                    LangUtils.Translate("GrafPro.Txt_Beendet"));
                        // Blocks the UI thread for 2.5 s so the message can be read before the box
                        // is disposed.
                        System.Threading.Thread.Sleep(2500);
                        box.Dispose();

                        throw new Exception(LangUtils.Translate("Msg.InkonsistenteCfgDateien"));
                    }
                }
                #endregion

                // The client is created only if none exists; FormClosed terminates it and sets it
                // back to null.
                if (m_MailCli == null) m_MailCli = Globals.GrafProMessenger.CreateClient(this);

                // Layout is suspended while controls are added; the finally block resumes it even
                // if adding panels fails.
                this.SuspendLayout();
                try
                {
                    // Bildschirmmeldung die man sieht bevor sich das Programm öffnet
                    m_frmWelcome = new MainForm.ctrlWelcome();
                    // The welcome control covers the window while the plugins are searched, and
                    // Update paints it at once before that slow step.
                    m_frmWelcome.InfoText = LangUtils.Translate("GrafPro.Txt_Willkommen");
                    ResizePanel(m_frmWelcome);
                    this.Controls.Add((Control)m_frmWelcome);
                    m_frmWelcome.BringToFront();
                    m_frmWelcome.Show();
                    this.Update();

                    // Aktuelles Bootverzeichnis ermitteln
                    string strPath = DriveUtil.PluginPfad();

                    // Shared-Group suchen
                    SaGlobal.Plugins.FindPluginsFromGroup("Shared-Group", this, strPath);

                    // PM-Group Panel anlegen
                    m_ListPanelFrm.Add(new PanelCfgFrm("PM-Group", this));
                    // HW-Group Panel anlegen
                    m_ListPanelFrm.Add(new PanelCfgFrm("HW-Group", this));

                    // Panels der Programme hinzufügen
                    foreach (PanelCfgFrm frm in m_ListPanelFrm)
                    {
                        // The panels are added only after the Shared-Group plugins have been
                        // searched, and null entries are skipped.
                        if (frm != null) this.Controls.Add(frm);
                    }

                    this.Activate();
                }
                finally
                {
                    // Passing true runs the pending layout at once so the new controls are placed.
                    this.ResumeLayout(true);
                    // FormEditEA hakt, wenn nach App-Start und Nodeauswahl in den Projektverwaltung gewechselt 
                    // wird und in FormEditEA.TreeView.AfterSelect in an gleicher Stelle UpdateELCfgValue aufgerufen wird 
                    GProHwForms.Properties.HwFormsSettings.Default.FormEditEAFirstRun = true;
                }

                // The plant status object is created here and published globally for the rest of
                // the program.
                HwAnlagenStatus anlagenstatus = new HwAnlagenStatus();
                Globals.AnlagenStatus = anlagenstatus;

                // Taskleistenanzeige starts somit auch Programm
                m_frmSplash = new IXRIRIO.E33_Utils.SplashFrm();
                // The splash form is created with this window as owner and hidden at once; it
                // stays alive until FormClosed closes and disposes it.
                m_frmSplash.Show(this);
                m_frmSplash.Visible = false;

                // Sent asynchronously through the messenger client created above, so this fails if
                // the client could not be created.
                m_MailCli.RaiseAsyncNotify(this, new SaPlugInEventArgs(EventHint.SplashSetTitelHide, null));
            }
            catch (Exception ex)
            {
                // Programm muss wegen aer-2520 beendet werden
                m_FatalException = IXRIRIO.E33_Utils.Exception.GPException.CastException(ex);
                // Close raises FormClosing and FormClosed, which see m_FatalException set and skip
                // the save prompts and the registry write.
                Close();
            }

        }

        /// <summary>
        /// FormClosed Event vom AppMainForm
        /// </summary>
        private void AppMainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The splash form is both closed and disposed because it was created with Show in Load
            // and never released elsewhere.
            if (m_frmSplash != null)
            {
                // splash
                m_frmSplash.Close();
                m_frmSplash.Dispose();
            }

            // Window size and settings are written only after a normal run, not after a start-up
            // failure.
            if (m_FatalException == null)
            {
                // writing programm info (formsize) into register
                SaveDataInRegistry();
            }

            // GpMessenger
            if (m_MailCli != null)
            {
                // Setting the field to null keeps a second run of this code from terminating the
                // client twice.
                m_MailCli.Terminate();
                m_MailCli = null;
            }

            // Set last, after all cleanup of this handler, so ProgrammClosed reports true only
            // when it is done.
            m_bProgrammClosed = true;
        }

        /// <summary>
        /// FormClosing Event vom AppMainForm
        /// </summary>
        private void AppMainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            #region Dispose und Close der Dialoge
            // Dialoge minimieren wegen sender
            ArrayList astodo = null;

            // Open tool dialogs are minimized first so they do not cover the questions asked
            // below.
            if (m_dlgTcpIpJournal != null) m_dlgTcpIpJournal.WindowState = FormWindowState.Minimized;
            if (m_dlgPrintGoView != null) m_dlgPrintGoView.WindowState = FormWindowState.Minimized;
            // The plugin form is reached only through its "Form" property and only when the plugin
            // instance is valid.
            if (m_instBAcnetExperience != null && m_instBAcnetExperience.IsValid)
            {
                System.Windows.Forms.Form frm = m_instBAcnetExperience.GetProperty("Form") as System.Windows.Forms.Form;
                if (frm != null) frm.WindowState = FormWindowState.Minimized;
            }
            if (m_dlgConsistencyCheck != null) m_dlgConsistencyCheck.WindowState = FormWindowState.Minimized;
            // Every open vector graphic editor is minimized the same way.
            foreach (KeyValuePair<uint, GProFormAnlageVisualization.FormVisuGrid.PathDataGrafik> kvp in m_TabEditXamlVecGraphic)
                if (kvp.Value.Dlg != null) kvp.Value.Dlg.WindowState = global::System.Windows.WindowState.Minimized;
            // Prompts, clipboard save, temp file removal and panel hiding run only on a normal
            // shutdown.
            if (m_FatalException == null)
            {
                // XAML-Vector-Grafik-Dateien abfragen, falls sich diese geaendert haben, vor den Projekten!
                List<DlgXamlVecEditor> lstdlg = new List<DlgXamlVecEditor>();
                foreach (KeyValuePair<uint, GProFormAnlageVisualization.FormVisuGrid.PathDataGrafik> kvp in m_TabEditXamlVecGraphic)
                {
                    // Editors with unsaved changes are restored so the user can see them and
                    // collected for one shared question.
                    if (kvp.Value.Dlg.DocumentChanged > 0 )
                    {
                        // Dialogfenster herausholen
                        kvp.Value.Dlg.WindowState = global::System.Windows.WindowState.Normal;
                        lstdlg.Add(kvp.Value.Dlg);
                    }
                }
                // One Yes/No answer applies to every changed editor: Yes is passed as true to each
                // Terminate, with a one-second wait that still processes events between them.
                if (lstdlg.Count > 0)
                {
                    string msg = LangUtils.Manager["$VEC_DialogTxtProgEnde_1c"] + "\n\n" + LangUtils.Manager["$VEC_DialogTxtProgEnde_1d"];
                    DialogResult dlgres =
                        MessageBoxEx.Show(msg, LangUtils.Manager["GrafPro.FullTitle"], MessageBoxButtons.YesNo,
                                          MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                    foreach (DlgXamlVecEditor dlg in lstdlg)
                    {
                        dlg.Terminate(dlgres == System.Windows.Forms.DialogResult.Yes);
                        SFU.WaitAndDoEvents(1000);
                    }
                }

                // Collects the loaded projects that the save step further below writes to the
                // database.
                astodo = global::IXRIRIO.GrafPro.Daten.EnumProjekte(global::IXRIRIO.GrafPro.Daten.State.Loaded);
                if (astodo.Count > 0)
                {
                    string msg = LangUtils.Manager["GrafPro.DialogTxtProgEnde_1a"] + "\n\n" +
                            LangUtils.Manager["GrafPro.DialogTxtProgEnde_1b"];
                    DialogResult dlgres =
                        MessageBoxEx.Show(msg, LangUtils.Manager["GrafPro.FullTitle"], MessageBoxButtons.YesNoCancel,
                                          MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                    // Cancel aborts the shutdown by setting e.Cancel and returning at once; vector
                    // editors already terminated above stay terminated.
                    if (dlgres == System.Windows.Forms.DialogResult.Cancel)
                    {
                        e.Cancel = true;
                        return;
                    }
                    else if (dlgres == System.Windows.Forms.DialogResult.No)
                    {
                        // No empties the list, so the save loop below writes nothing; Yes keeps
                        // it.
                        astodo.Clear();
                    }
                }

                // aktuelle anlégen
                if (Globals.EaClipboard != null)
                {
                    // Saved only when the global clipboard is a SaEaClipboard; the "as" cast
                    // yields null otherwise.
                    IXRIRIO.GrafPro.DataBase.SaEaClipboard eaclip = Globals.EaClipboard as IXRIRIO.GrafPro.DataBase.SaEaClipboard;
                    eaclip.Save();
                }

                // temporären Anlagen löschen
                try
                {
                    // Both temporary plant files are removed if present, and any file error is
                    // ignored so shutdown continues.
                    string strasfile = IXRIRIO.E33_Utils.DriveUtil.AnlagenPfad() + "\\ASTemp.xml";
                    if (File.Exists(strasfile)) File.Delete(strasfile);
                    string streafile = IXRIRIO.E33_Utils.DriveUtil.AnlagenPfad() + "\\EaTemp.xml";
                    if (File.Exists(streafile)) File.Delete(streafile);
                }
                catch (Exception) { }

                // Toolbuttons abmelden
                UpdateToolButton(null);

                // Panels unsichtbar machen, letzten Panel merken
                if (m_ListPanelFrm != null)
                {
                    // The selected shared form is stored before the panels are hidden, so it can
                    // be restored on the next start.
                    LastSelectedSharedForm = m_ListPanelFrm.GetCurrentSelectedSharedForm();
                    m_ListPanelFrm.HideAll();
                }

                // gemeinsame Formulare unsichtbar machen
                if (m_frmWelcome != null)
                {
                    // The welcome control is shown again with the finished text while the rest of
                    // the shutdown runs.
                    m_frmWelcome.InfoText = LangUtils.Translate("GrafPro.Txt_Beendet");
                    m_frmWelcome.Visible = true;
                }

                // UndoAnzeige Toolbar unsichtbar machen
                if (toolStripStatusUndoManager != null) toolStripStatusUndoManager.Visible = false;
                if (toolStripError != null) toolStripError.Visible = false;

                // Forces a repaint so the hidden toolbars and the welcome text appear before the
                // blocking steps below.
                if (statusStrip != null) statusStrip.Update();
                this.Update();
            }
            #endregion

            // Online-Betrieb aufheben
            if (Globals.OnlineBetrieb)
            {
                // Online mode is left on every shutdown, including the fatal path: flag off,
                // connection manager offline, plugins told synchronously, online objects updated.
                Globals.OnlineBetrieb = false;

                global::IXRIRIO.GrafPro.Socket.CpuConnectionManager.ModulConnectionManager.Online = false;

                // Plugin informieren
                IXRIRIO.E33_Utils.GrafPro.Globals.GrafProMessenger.RaiseSyncNotify(this, 
                    new SaPlugInEventArgs(EventHint.SaEvHintWMakroOnlineStateActivate, null));
                UpdateOnlineObjects();
            }

            // Waits one second in every case, also after a fatal start-up.
            System.Threading.Thread.Sleep(1000);

            if (m_FatalException == null)
            {
                // The wait cursor is reset in the finally block even if saving a project fails.
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                try
                {
                    #region Fenstergrösse und progconfig GProConfig
                    try
                    {
                        // Errors while saving the window and configuration state are only logged,
                        // so the project data below is still written.
                        SaveLastConfigState();
                    }
                    catch (Exception exqq)
                    {
                        IXRIRIO.E33_Utils.Exception.GPException qq = IXRIRIO.E33_Utils.Exception.GPException.CastException(exqq);
                        SaEventLog.Do.WriteToErrLog(System.Reflection.MethodBase.GetCurrentMethod(), qq);
                    }
                    #endregion

                    #region Anlagendaten in Datenbank schreiben
                    // astodo stays null on the fatal path and is empty after a No answer; both
                    // cases skip saving.
                    if (astodo != null)
                    {
                        foreach (Anlage anlage in astodo)
                        {
                            if (anlage != null)
                            {
                                WriteStatusMessage(LangUtils.Manager["GrafPro.Txt_ProjektdatenSpeichern"]);
                                // Per project the order is: write to the database, remove file
                                // entries without a link to an info object, then delete the data
                                // set states.
                                anlage.SaveToDB();

                                // loeschen aller Fileeintraege zur Anlage ohne link zwischen info-Object und Datei in der Anlage
                                anlage.DoCleanUpFilesTabInfoObjekte();

                                // zum Schluss teile loeschen
                                anlage.DataSetProjekt.deleteAllStates();

                                // The status message is cleared after each project.
                                WriteStatusMessage("");
                            }
                        }
                    }
                    #endregion
                }
                finally
                {
                    this.Cursor = System.Windows.Forms.Cursors.Default;
                }
            }

            #region Schließen aller Dialoge und Forms
            // DispoEvent
            if (m_dlgTcpIpJournal != null) m_dlgTcpIpJournal.Close();
            // Dialogs and forms are closed in this block whether or not the data was saved.
            if (m_dlgPrintGoView != null) m_dlgPrintGoView.Close();
            // Plugin 
            if (m_instBAcnetExperience != null && m_instBAcnetExperience.IsValid)
                m_instBAcnetExperience.CallFunc("DisposeDialog", null);
            // Konsistenzcheck-Dlg
            if (m_dlgConsistencyCheck != null) m_dlgConsistencyCheck.Close();
            // Vektorgrafik-Dialoge
            Dictionary<uint, GProFormAnlageVisualization.FormVisuGrid.PathDataGrafik> tabEditVec = new Dictionary<uint, GProFormAnlageVisualization.FormVisuGrid.PathDataGrafik>(m_TabEditXamlVecGraphic);
            // Iterates over a copy of the editor table, so the loop does not depend on that table
            // staying unchanged while the dialogs close.
            foreach (KeyValuePair<uint, GProFormAnlageVisualization.FormVisuGrid.PathDataGrafik> kvp in tabEditVec)
                kvp.Value.Dlg.Close();

            // PDF-Viewer Thread beenden
            try
            {
                // Any error while stopping the PDF viewer is ignored so the remaining cleanup
                // still runs.
                m_ProgPdfViewer.AbortPDFviewer();
            }
            catch (Exception) { }

            // View- und Dokumentformulare alle schliessen
            IDictionaryEnumerator ide = m_tabSharedForm.GetEnumerator();
            // Only entries that are Forms are closed; other values in the table are skipped.
            while (ide.MoveNext())
            {
                Form frm = ide.Value as Form;
                if (frm != null) frm.Close();
            }

            if (m_ListPanelFrm != null)
            {
                foreach (PanelCfgFrm pnl in m_ListPanelFrm)
                {
                    // Each non-null panel gets its own closing call before the plugins of the
                    // Shared-Group are closed.
                    if (pnl != null) pnl.ClosingPanel();
                }
            }

            // Plugin-Schnittstelle informieren
            SaGlobal.Plugins.ClosePlugins("Shared-Group", this);

            // Terminate
            global::IXRIRIO.GrafPro.Socket.CpuConnectionManager.ModulConnectionManager.Terminate();
            #endregion
        }

        /// <summary>
        /// Resize Event des AppMainForm
        /// </summary>
        private void AppMainForm_Resize(object sender, EventArgs e)
        {
            // Layout is suspended while the panels are resized, and resumed without forcing an
            // immediate layout pass.
            this.SuspendLayout();
            ResizePanel(null);
            this.ResumeLayout(false);
        }


        #endregion
    }
}
