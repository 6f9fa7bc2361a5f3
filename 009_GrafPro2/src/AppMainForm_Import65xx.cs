/*
 * Menu handlers of the main application form. One handler imports a project through
 * Import65xx_Ctrl into a freshly created project, collects the problems it reports into check
 * groups, shows them in a modeless consistency dialog and appends them to a text file in the
 * project's LIST folder. Another extracts a zip archive, reads the contained project read-only and
 * takes over its parameters station by station into the symbol tables. Further handlers copy a
 * plan or a plan level from another project into the form's CopyDataObject, switch the
 * configuration view, zoom the current graph view, and run the system start loop. Shared state
 * includes Daten.CurrentProjekt, the fields m_defaultName, m_dlgConsistencyCheck and
 * m_bSystemStartActive, and the Globals messenger.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using Northwoods.Go;
using SaPluginInterface;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.EventLog;
using IXRIRIO.E33_Utils.Exception;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.E33_Utils.GrafPro.Interface;
using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.Consistence;
using IXRIRIO.GrafPro.CopyDaten;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.Import65xx;
using IXRIRIO.GrafPro.SymTab;
using FormModulAdr = IXRIRIO.GrafPro.HwForms.FormModulAdr;

namespace GrafPro2
{
    using System.Windows.Forms.Integration;

    public partial class AppMainForm : Form, IEventLogNotiy, IMessengerNotify, IProjektDaten, ISaPluginHost, IAppForm, IAppForm_Base,
                                    IAppFormFunc, ISplashWindow, SaErrorMessageBox.IFrmGpErrorText
    {
        //--------------------------------------------------------------------------------------------
        // Projekt Importieren von Siemens Projekt 65xx 
        //--------------------------------------------------------------------------------------------
        private void Import65xx(object sender, EventArgs e)
        {
            // The cursor is saved here so the finally block can restore it on every exit,
            // including the early returns.
            Cursor cursor = Cursor;
            try
            {   
                Import65xx_Ctrl import65 = new Import65xx_Ctrl();
                // An open project is closed first, so the import always works on a project that
                // menuFileNew_Click creates below.
                if (Daten.CurrentProjekt != null)
                    menuFileClose_Click(true, null);
                
                // Select's result is kept in m_defaultName because menuFileNew_Click runs while
                // the field holds it. An empty result ends the handler before any project is
                // created.
                m_defaultName = import65.Select();
                if (m_defaultName == "")
                    return;
                menuFileNew_Click(null, null);
                // For the "-" result a new project is still created, but the field is reset and
                // the method returns before StartImport runs, so the project stays empty.
                if (m_defaultName == "-") // Okay abdrücken, ohne 
                {
                    m_defaultName = "";    // außerplanmäßige Daten importiert werden
                    return;
                }
                // The field is cleared once the new project exists, so later menuFileNew_Click
                // calls don't see the import name.
                m_defaultName = "";
                Cursor = Cursors.WaitCursor;
                Anlage anlage = Daten.CurrentProjekt; 

                c65HwList hwList = null;
                // StartImport runs inside the StoreBlocked scope. The hardware list it fills is
                // taken from Globals.HwList65xx inside the same scope, and the cast requires the
                // c65HwList type.
                using (new Anlage.StoreBlocked(anlage))
                {
                    import65.StartImport();
                    hwList = (c65HwList)Globals.HwList65xx;
                }
                // The project is saved only after the StoreBlocked scope has been disposed.
                // Clean-up, deleteAllStates and store follow in this order on the saved data.
                anlage.SaveToDB();

                anlage.DoCleanUpFilesTabInfoObjekte();
                anlage.DataSetProjekt.deleteAllStates();
                anlage.store("Import65xx2");

                // Konsistenz-Sichten-Check
                // --------------------------------------------------
                List<CheckGroup> checkGroupList = new List<CheckGroup>();
                
                // Import-Issues WM
                // --------------------------------------------
                CheckGroup checkGroupWmIssue = new CheckGroup("Importprobleme WM");
                // Sorting by ID is switched off, so the warnings stay in the order in which the
                // error log produced them.
                checkGroupWmIssue.SortById = false;
                // The log text is split at '\n' only, so CRLF lines keep a trailing '\r', which is
                // then replaced by a space. Lines that are blank after trimming are dropped. For
                // example, "A\r\nB\r\n" gives "A ", "B " and an empty piece that is skipped.
                string[] wmErrors = hwList.ErrorLog.ToString().Split(new char[] { '\n' });
                foreach (string line in wmErrors)
                {
                    if (line.Trim().Length > 0)
                        checkGroupWmIssue.Add(new CheckItem(CheckTyp.Warning, line.Replace('\r', ' ')));
                }
                // Only groups with at least one item are added, so the dialog and the file never
                // contain an empty heading.
                if (checkGroupWmIssue.Count > 0)
                    checkGroupList.Add(checkGroupWmIssue);

                // Import-Issues GrafPro
                // --------------------------------------------
                CheckGroup checkGroupGrafProImport = new CheckGroup("Importprobleme GrafPro");
                checkGroupGrafProImport.SortById   = false;
                // There are three kinds of import error. FB errors and EA link-list errors render
                // their text through the TabIdToDesc lookup and carry the FB id in check.ID, with
                // WhatCanIDo.None. Any other error contributes only its ToString text and has no
                // ID.
                foreach (ItemGrafKonImportError error in import65.ImportErrors)
                {
                    if (error is ItemErrorDoImportFB)
                    {
                        var errorTxt = ((ItemErrorDoImportFB)error).ToString(import65.ImportErrors.TabIdToDesc);
                        var check    = new CheckItem(CheckTyp.Warning, errorTxt);
                        check.ID     = ((ItemErrorDoImportFB)error).FbRequest.IdFB;
                        check.Do     = WhatCanIDo.None;
                        checkGroupGrafProImport.Add(check);
                    }
                    else if (error is ItemErrorDoImportEALinkList)
                    {
                        var errorTxt = ((ItemErrorDoImportEALinkList)error).ToString(import65.ImportErrors.TabIdToDesc);
                        var check    = new CheckItem(CheckTyp.Warning, errorTxt);
                        check.ID     = ((ItemErrorDoImportEALinkList)error).EaFbLinkRequest.IdFB;
                        check.Do     = WhatCanIDo.None;
                        checkGroupGrafProImport.Add(check);
                    }
                    else
                    {
                        var errorTxt  = error.ToString();
                        var check     = new CheckItem(CheckTyp.Warning, errorTxt);
                        checkGroupGrafProImport.Add(check);
                    }
                }
                    
                if (checkGroupGrafProImport.Count > 0)
                    checkGroupList.Add(checkGroupGrafProImport);

                // Details ausgeben
                if (checkGroupList != null && checkGroupList.Count > 0)
                {
                    // The result holder starts at DialogResult.None and is passed by reference to
                    // the dialog.
                    var dlgResult = new FormConsistencyCheck.DlgResult();
                    dlgResult.Value = DialogResult.None;

                    // The dialog is shown modelessly, so the method goes on and writes the log
                    // file while the dialog is open. The reference is kept in
                    // m_dlgConsistencyCheck, and MakeDlgSystemstart closes it before its own
                    // check.
                    m_dlgConsistencyCheck = new FormConsistencyCheck(this, checkGroupList, false, false,ref dlgResult);
                    m_dlgConsistencyCheck.Show();

                    if (checkGroupList.Count > 0)
                    {
                        // The report goes into the LIST subfolder of the project path, which is
                        // created when it doesn't exist yet.
                        string pfad = anlage.ProjektPfad;
                        string path = Path.Combine(pfad, "LIST");
                        if (!Directory.Exists(path))
                            DriveUtil.CreateDirectoryGP(path);
                        string fileName = "GkImport_" + anlage.Name + "_" + DateTime.Now.ToString();
                        fileName = fileName.Replace(" ", "_");
                        fileName = fileName.Replace(".", "");
                        fileName = fileName.Replace(":", "") + ".txt";
                        fileName = Path.Combine(path, fileName);

                        StreamWriter sw = null;
                        try
                        {
                            // The writer opens in append mode, so a file with the same name gets
                            // the new report added at its end.
                            sw = new StreamWriter(fileName, true);

                            // Each group is written as a blank line, the group name and another
                            // blank line, followed by one line per check text.
                            foreach (CheckGroup grp in checkGroupList)
                            {
                                sw.WriteLine("");
                                sw.WriteLine(grp.GroupName);
                                sw.WriteLine("");
                                foreach (CheckItem check in grp)
                                {
                                    sw.WriteLine(check.Text);
                                }
                            }
                        }
                        catch (System.Exception)
                        {
                        }
                        if (sw != null) 
                            sw.Close();
                    }

                }
            }
            catch (System.Exception ex)
            {
                // Any exception from the whole import ends in this message box. The finally block
                // then restores the saved cursor.
                MessageBox.Show("Ooops: " + ex.Message);
            }
            finally
            {
                Cursor = cursor;
            }
        }

        //--------------------------------------------------------------------------------------------
        private void menuFileZipParaUebernahme_Click(object sender, EventArgs e)
        {
            // The archive selection is based on the current project's name. An empty file name
            // means nothing was chosen.
            var zipRestore = new ZipRestore();
            var anlage = Daten.CurrentProjekt;
            var fn = zipRestore.SelectArchive(anlage.Name);
            if (fn == "")
                return;

            // The extraction target is the folder TmpExtract in the user's temp path.
            // Path.GetTempPath ends with a separator, so plain concatenation gives a valid path.
            // Existing subfolders are deleted before the folder is (re)created.
            var tempPfad = Path.GetTempPath();
            var path     = tempPfad + "TmpExtract";
            if (Directory.Exists(path))
            {
                DriveUtil.DeleteAllSubfolders(path);
            }
            DriveUtil.CreateDirectoryGP(path);

            // Extract reports success as a bool. When it fails, the handler does nothing further.
            var ok = zipRestore.Extract(fn, path);
            if (ok)
            {
                // The extracted data is expected as "<ProjektName>.xml" directly in the extraction
                // folder, using the name that zipRestore reports.
                var file = path + "\\" + zipRestore.ProjektName + ".xml";
                try
                {
                    Cursor = Cursors.WaitCursor;

                    // 1) Nur anlage lesen
                    var al = new AnlageRO(file);
                    // The archived project is loaded through AnlageRO and never becomes the
                    // current project.
                    al.LoadFromDB();

                    // 2) Vorbereiten der Parameter
                    var msgExtApp = new SaSortedList<uint, string>();
                    // BuildTabs prepares the per-station tables. When it returns false, no station
                    // is processed and the summary reports that nothing changed.
                    var axn       = new AnlagenParameterUebernahmeInSymTabFormat(al);
                    if (axn.BuildTabs())
                    {
                        // 3) Paramteruebernahme
                        var hash = axn.TabStation;

                        // TabStation is walked as a dictionary whose keys are station ids cast to
                        // uint and whose values are SaPropertyList parameter sets.
                        IDictionaryEnumerator ide = hash.GetEnumerator(); // get the enumerator
                        while (ide.MoveNext())
                        {
                            SaPropertyList Station    = ide.Value as SaPropertyList;
                            SortedIdList   Systemtabs          = new SortedIdList();
                            StrList        LstProtokollAllg    = new StrList();
                            StrList        LstProtokollVerbose = new StrList();

                            uint AnlID         = (uint) ide.Key;
                            // UpdateParameters fills the verbose and general protocol lists and
                            // returns a count. A positive count means parameters were taken over
                            // for this station.
                            int  a             = SymTabIO.UpdateParameters(AnlID, Station, LstProtokollVerbose, LstProtokollAllg, Systemtabs, null);

                            if (a > 0)
                            {
                                // 30.7.2004 denn wird bestimmt auch noch was anderes aktuallisiert wie zum Beispiel GSD-Daten
                                string logAnlage = LangUtils.Translate("MSG_ParameteruebernahmeGP_A", a.ToString(), AnlID.ToString(), LstProtokollVerbose.Count.ToString());
                                // The translated summary line is stored under the station id. Each
                                // key comes from one dictionary entry, so Add never sees the same
                                // id twice.
                                msgExtApp.Add(AnlID, logAnlage);

                                // Both protocol lists are written to the station's own log file.
                                AnlagenSymtabs.WriteLog(AnlID, DriveUtil.LogPfad(AnlID), DriveUtil.LogFilename(AnlID), LstProtokollVerbose, LstProtokollAllg, true);
                            }
                            else
                            {
                                // If nothing was taken over, only a time-stamped info line is
                                // logged, and the general list is passed as null.
                                LstProtokollVerbose.Add(DateTime.Now.ToString() + " - *INFO* " + LangUtils.Translate("MSG_ParameteruebernahmeGP_NotFound"));
                                AnlagenSymtabs.WriteLog(AnlID, DriveUtil.LogPfad(AnlID), DriveUtil.LogFilename(AnlID), LstProtokollVerbose, null, true);
                            }
                        }
                    }

                    // All station summaries are gathered into one text. A details hint is appended
                    // when there is at least one summary; otherwise a single "no change" message
                    // is shown.
                    StrList msg = new StrList();
                    foreach (uint uKey in msgExtApp.Keys)
                    {
                        string msgTmp = (string)msgExtApp[uKey];
                        msg.Add(msgTmp);
                    }

                    if (msg.Count > 0)
                        msg.Add("\r\n" + LangUtils.Translate("MSG_ParameterDetails"));
                    else
                        msg.Add(LangUtils.Translate("MSG_KeineParameteraenderung"));

                    MessageBoxSa.Show(msg.ToString(), LangUtils.Translate("MSG_Parameteruebernahme"));
                }
                catch (Exception ex)
                {
                    // Exceptions from reading or updating are shown as their message. The cursor
                    // is reset after the try in both cases.
                    MessageBoxSa.Show(ex.Message);
                }

                Cursor = Cursors.Default;
            }
        }
        //--------------------------------------------------------------------------------------------
        private void menuFileExit_Click(object sender, EventArgs e) { Close();}
        //--------------------------------------------------------------------------------------------
        private void menuEditUndo_Click(object sender, EventArgs e) { Undo_Click();          }
        private void menuEditReDo_Click(object sender, EventArgs e) { Redo_Click();          }
        //--------------------------------------------------------------------------------------------
        private void menuAllesMarkieren_Click(object sender, EventArgs e)
        {
            // Select all acts only on views that implement IGraphView; other page views are left
            // as they are.
            GoView view = GetCurrentPageView();
            if (view is IGraphView)
                ((IGraphView)view).SelectAll();
        }

        //--------------------------------------------------------------------------------------------
        private void menuCopyFrom_Click(object sender, EventArgs e)
        {
            // The open dialog lists projects under the projects path. Only an OK result with an
            // existing file leads to loading.
            var dlg = new FormOpenAnlage(DriveUtil.AnlagenPfad());
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    try
                    {
                        Cursor      = Cursors.WaitCursor;
                        AnlageRO al = null;
                        if (File.Exists(dlg.FullFileName))
                        {
                            al = new AnlageRO(dlg.FullFileName);
                            al.LoadFromDB();

                            // The root node stands for the whole source project and is tagged with
                            // 0. Every other node carries a TagData holding the item's ID and
                            // comment.
                            var trvRoot      = new Crownwood.DotNetMagic.Controls.Node(al.Name);
                            trvRoot.Tag      = 0;
                            trvRoot.Image    = ImageLib.GetInstanceImage("24_data");
                            FormSelectPlanEx.TagData tagData = null;

                            Crownwood.DotNetMagic.Controls.Node nodeParent;
                            Crownwood.DotNetMagic.Controls.Node treeNode;
                            // The hashtable maps an item id to its tree node, so an id that
                            // appears as an ancestor of several items gets exactly one node.
                            Hashtable hash = new Hashtable();
                            // Neue Methode, die die Plaene ableitet und reihenfolgerichtig sortiert
                            List<CSaGProItemFbProzessModell> lst = al.FbCfg.PM.SortTreePosList();
                            foreach (CSaGProItemFbProzessModell it in lst) 
                            {
                                nodeParent = trvRoot;
                                treeNode   = null;
                                // ArrayIDs is walked from the root downwards, and ids that are
                                // zero or negative are skipped. A missing id gets a node under the
                                // current parent, and the walk then descends into that id's node.
                                // For example, {3,7} creates 3 under the root and 7 under 3; a
                                // later {3,8} reuses 3 and adds 8 beneath it.
                                foreach (int idItem in it.ArrayIDs)
                                {
                                    if (idItem > 0)
                                    {
                                        if (hash[idItem] == null)
                                        {
                                            CSaGProItemFbProzessModell gp = al.FbCfg.PM[idItem];
                                            treeNode = new Crownwood.DotNetMagic.Controls.Node(gp.Name);
                                            tagData          = new FormSelectPlanEx.TagData(gp.ID, gp.Kommentar);
                                            treeNode.Tag     = tagData;
                                            // ListPlan nodes get the branch image, and all other
                                            // node types get the cube image.
                                            treeNode.Image   = (gp.TypeKnoten == TypeKnotenProzessModell.ListPlan) ? ImageLib.GetInstanceImage("16_branch_element") : ImageLib.GetInstanceImage("16_cube_yellow");
                                            string kommentar = gp.Kommentar.Trim();
                                            // A comment that is "-" after trimming gives an empty
                                            // tooltip.
                                            treeNode.Tooltip = kommentar != "-" ? kommentar : "";
                                            nodeParent.Nodes.Add(treeNode);
                                            hash.Add(idItem, treeNode);
                                        }
                                        nodeParent = (Crownwood.DotNetMagic.Controls.Node)hash[idItem];
                                    }
                                }
                                // The item itself is placed under the last ancestor reached. It is
                                // skipped if it was already created earlier as another item's
                                // ancestor.
                                if (hash[it.ID] == null)
                                {
                                    treeNode = new Crownwood.DotNetMagic.Controls.Node(it.Name);
                                    tagData          = new FormSelectPlanEx.TagData(it.ID, it.Kommentar);
                                    treeNode.Tag     = tagData;
                                    treeNode.Image   = (it.TypeKnoten == TypeKnotenProzessModell.ListPlan) ? ImageLib.GetInstanceImage("16_branch_element") : ImageLib.GetInstanceImage("16_cube_yellow");
                                    string kommentar = it.Kommentar.Trim();
                                    treeNode.Tooltip = kommentar != "-" ? kommentar : "";
                                    nodeParent.Nodes.Add(treeNode);
                                    hash.Add(it.ID, treeNode);
                                }
                            }
                            var frm = new FormSelectPlanEx(trvRoot);
                            if (frm.ShowDialog() == DialogResult.OK)
                            {
                                // The chosen id is looked up in the source project's model. A null
                                // result leaves the copy buffer unchanged.
                                var itPM = al.FbCfg.PM[frm.SelectPlan];
                                if (itPM != null)
                                {
                                    // For a knot, the number of its sub-knots sets the range of
                                    // the progress display. Progress is opened at 0 with a text,
                                    // ranged from 0 to that count, and closed with -1 after the
                                    // copy.
                                    if (itPM.TypeKnoten == TypeKnotenProzessModell.ListKnot)
                                    {
                                        var list = al.FbCfg.PM.ListSubItemFromIdKnoten(itPM.ID, CSaGProFbProzessModell.enumTyp.ListKnot);

                                        Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.ShowProgress, 0, LangUtils.Translate("PlugInPM.TxtAnlagenEbeneKopieren")));
                                        Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.SetProgress, 0, list.Count));
                                        // The level data becomes the CopyDataObject only when the
                                        // copy returned something, and it is tagged with the
                                        // source project info.
                                        var daten = al.FbCfg.CopyAnlagenEbeneDataToSaClipboard(itPM.ID);
                                        if (daten != null)
                                        {
                                            daten.ProjektInfo = al.ProjektInfo;
                                            ((IAppFormFunc)Globals.AppForm).CopyDataObject = daten;
                                        }
                                        Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.ShowProgress, -1, ""));
                                    }
                                    else if (itPM.TypeKnoten == TypeKnotenProzessModell.ListPlan)
                                    {
                                        // For a plan, the result is assigned to CopyDataObject
                                        // even when it is null, unlike the knot branch.
                                        var daten = al.FbCfg.CopyPlanDataToSaClipboard(itPM.ID);
                                        if (daten != null)
                                            daten.ProjektInfo = al.ProjektInfo;
                                        ((IAppFormFunc)Globals.AppForm).CopyDataObject = daten;
                                    }
                                }
                            }
                        }
                    }
                    finally
                    {
                        // The inner finally restores the cursor before the outer catch logs and
                        // shows an error.
                        Cursor = Cursors.Default;
                    }
                }
                catch (Exception ex)
                {
                    // The exception is wrapped with the translated open-project text, written to
                    // the error log with this method's identity and then displayed.
                    GPException e1 = GPException.CastException(ex, LangUtils.Manager["GrafPro.DialogOpenAnlageText1"]);
                    SaEventLog.Do.WriteToErrLog(MethodBase.GetCurrentMethod(), e1);
                    SaErrorMessageBox.DisplayError(e1);
                }
            }
            // The dialog is disposed after every path, because the outer catch handles all
            // exceptions thrown inside.
            dlg.Dispose();
        }

        //--------------------------------------------------------------------------------------------
        private void menuDatenpunkte_Click(object sender, EventArgs e)
        {
            FormDatenpunkte dlg = null;
            try
            {
                dlg = new FormDatenpunkte();
                DialogResult res = dlg.ShowDialog();
                // Only a Yes result produces the message showing the result. Exceptions from the
                // dialog are swallowed, and disposal follows in both cases.
                if (res == DialogResult.Yes)
                {
                    System.Windows.Forms.MessageBox.Show("menuDatenpunkte_Click: " + res.ToString());
                }
            }
            catch (System.Exception)
            {
            }
            if (dlg != null) dlg.Dispose();
        }
        //--------------------------------------------------------------------------------------------
        private void menuCopySelObjects_Click(object sender, EventArgs e)
        {
            // Copies the current selection into a new plan through the shared
            // CopySelectedObjectsTo routine.
            CopySelectedObjectsTo(SaPluginInterface.CopySelectedObjectsTo.ToNewGkPlan);
        }

        

        //--------------------------------------------------------------------------------------------
        private void menuToggleModell_Click(object sender, EventArgs e)
        {
            // The two known configuration states swap. Any other value is left as it is, but
            // UpdateConfigState still runs. Layout is suspended around the update.
            SuspendLayout();
            if (IXRIRIO.GrafPro.Registry.Daten.GProProp.CurrentConfigState == "HW-Group")
                IXRIRIO.GrafPro.Registry.Daten.GProProp.CurrentConfigState = "PM-Group";
            else if (IXRIRIO.GrafPro.Registry.Daten.GProProp.CurrentConfigState == "PM-Group")
                IXRIRIO.GrafPro.Registry.Daten.GProProp.CurrentConfigState = "HW-Group";
            UpdateConfigState();
            ResumeLayout(true);
        }
        /// <summary>
        /// Both switch helpers set the state directly and ignore their argument.
        /// </summary>
        private void SwitchToPm(object objDaten) { IXRIRIO.GrafPro.Registry.Daten.GProProp.CurrentConfigState = "PM-Group"; UpdateConfigState(); }
        private void SwitchToHw(object objDaten) { IXRIRIO.GrafPro.Registry.Daten.GProProp.CurrentConfigState = "HW-Group"; UpdateConfigState(); }

        //--------------------------------------------------------------------------------------------
        private void menuShowSharedView_Click(object sender, EventArgs e)
        {
            bool bValue;
            // The shared-view flag is inverted and the menu item's check mark follows it. The
            // sender must be a ToolStripMenuItem for the cast to succeed.
            if (!Registry.Daten.ShowSharedView)
            {
                var me = (ToolStripMenuItem)sender;
                Registry.Daten.ShowSharedView = bValue = true;
                me.Checked = bValue;
            }
            else
            {
                var me = (ToolStripMenuItem)sender;
                Registry.Daten.ShowSharedView = bValue = false;
                me.Checked = bValue;
            }
            UpdateShowSharedView();
        }

        //--------------------------------------------------------------------------------------------
        private void menuViewZoomIn_Click(object sender, EventArgs e)
        {
            // Each zoom handler does nothing when the current page view isn't an IGraphView. The
            // fixed variants pass a percentage to ZoomScale.
            var view = GetCurrentPageView() as IGraphView;
            if (view != null) view.ZoomIn();
        }
        private void menuViewZoomOut_Click(object sender, EventArgs e)
        {
            var view = GetCurrentPageView() as IGraphView;
            if (view != null) view.ZoomOut();
        }
        private void menuViewZoomToFit_Click(object sender, EventArgs e)
        {
            var view = GetCurrentPageView() as IGraphView;
            if (view != null) view.ZoomToFit();
        }
        private void menuViewZoomToNormal_Click(object sender, EventArgs e)
        {
            var view = GetCurrentPageView() as IGraphView;
            if (view != null) view.ZoomNormal();
        }
        private void menuViewZoom100_Click(object sender, EventArgs e)
        {
            var view = GetCurrentPageView() as IGraphView;
            if (view != null) view.ZoomScale(100);
        }
        private void menuViewZoom75_Click(object sender, EventArgs e)
        {
            var view = GetCurrentPageView() as IGraphView;
            if (view != null) view.ZoomScale(75);
        }
        private void menuViewZoom60_Click(object sender, EventArgs e)
        {
            var view = GetCurrentPageView() as IGraphView;
            if (view != null) view.ZoomScale(60);
        }
        private void menuViewZoom50_Click(object sender, EventArgs e)
        {
            // This variant tests and casts with two separate GetCurrentPageView calls instead of
            // one as-cast.
            if (GetCurrentPageView() is IGraphView)
                ((IGraphView)GetCurrentPageView()).ZoomScale(50);
        }
        private void menuViewZoom25_Click(object sender, EventArgs e)
        {
            var view = GetCurrentPageView() as IGraphView;
            if (view != null) view.ZoomScale(25);
        }
        private void menuViewZoom10_Click(object sender, EventArgs e)
        {
            var view = GetCurrentPageView() as IGraphView;
            if (view != null) view.ZoomScale(10);
        }
        //--------------------------------------------------------------------------------------------
        private void menuViewRefresh_Click(object sender, EventArgs e)
        {
            // Requests a redraw of all views through a synchronous messenger notification, with a
            // null string argument.
            Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.ViewRedratAll, (string)null));
        }

        //--------------------------------------------------------------------------------------------
        private void menuCreateUploadSymbTab_Click(object sender, EventArgs e)
        {
            // Only posts the Debug1306 hint; the handling lies with the receivers of that message.
            HwMsgUtils.PostMessage(EventHint.Debug1306);
        }
        //--------------------------------------------------------------------------------------------
        //--------------------------------------------------------------------------------------------

        #region Systemstart

        //--------------------------------------------------------------------------------------------
        private                void MakeDlgSystemstart()
        {
            // Declared outside the try so the loop can re-read the current project on every pass.
            Anlage anlage = null;
            try
            {
                // The flag guards against re-entry. A second call only brings back the consistency
                // dialog. The finally clears the flag on every exit from the try.
                if (m_bSystemStartActive)
                {
                    RestoreDlgConsistencyCheck();
                    return;
                }

                m_bSystemStartActive = true;


                bool FormFirstTime = true;
                // Each pass re-reads the current project, saves it behind an info box if it has
                // changed, and rebuilds the data point info. The consistency steps run only while
                // FormFirstTime is true.
                while (true)
                {
                    anlage     = Daten.CurrentProjekt;

                    // 1) Anlage übertragen
                    if (anlage == null)
                    {
                        MessageBoxSa.ShowError(LangUtils.Translate("GrafPro.Meldung.KeineAnlage"));
                        return;
                    }
                    if (anlage.IsChanged)
                    {
                        var infoBox = new InfoBox();
                        infoBox.Show(LangUtils.Translate("Dlg.Datenabgleich"), LangUtils.Translate("Dlg.Projektdatenbank wird aktualisiert"));
                        anlage.SaveToDBEx();
                        infoBox.Dispose();
                    }

                    anlage.FbCfg.CreateDpInfo(true);
                    if (FormFirstTime)
                    {
                        bool b = false;
                        // On the first pass the online flags are reset and the reset and debug
                        // hints are sent before the check.
                        Globals.OnlineBetrieb = b;
                        Globals.OnlineStatus  = b;
                        Globals.OnlineRequest = false;
                        
                        HwMsgUtils.SendMessage(EventHint.RestOnlineInfo, null);
                        HwMsgUtils.SendMessage(EventHint.Debug1304, true);

                        // A modeless dialog left over from an import is closed first, so the
                        // report below doesn't run alongside an old dialog.
                        if (m_dlgConsistencyCheck != null) 
                            m_dlgConsistencyCheck.Close();
                        // Retry restarts the loop with FormFirstTime still true, so saving and the
                        // check run again. Abort or Cancel end the start sequence, and any other
                        // result goes on to the CPU dialog.
                        var dlgRes = ConsistencyCheckReport(anlage, true);
                        if (dlgRes == DialogResult.Retry)
                        {
                            continue;
                        }
                        if (dlgRes == DialogResult.Abort || dlgRes == DialogResult.Cancel)
                        {
                            return;
                        }
                    }

                    // The current project is fetched again after the check, and the sequence stops
                    // if there is none.
                    anlage = Daten.CurrentProjekt;
                    if (anlage == null)
                    {
                        MessageBoxSa.ShowError(LangUtils.Translate("GrafPro.Meldung.KeineAnlage"));
                        return;
                    }


                    Cursor = Cursors.WaitCursor;
                    // FormFirstTime is passed to the upload dialog.
                    var frmCpu = new FormUploadCpu(anlage.Name, FormFirstTime);

                    bool isLow = false;
                    // Screens less than 768 pixels high switch the dialog into its reduced-height
                    // layout.
                    if (Screen.PrimaryScreen.Bounds.Height < 768)
                        isLow = true;
                    frmCpu.SetHeight600(isLow );

                    frmCpu.ShowDialog();
                    // After the first dialog, later passes skip the online reset and the
                    // consistency check.
                    FormFirstTime = false;

                    // A selected CPU leads to the module address dialog and then another pass of
                    // the loop. When no CPU is returned, the loop ends. In both branches the
                    // upload form is disposed and the garbage collector is run before continuing.
                    if (frmCpu.adrCpu != null)
                    {
                        var cpu = frmCpu.adrCpu;
                        frmCpu.Dispose();
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        var frmAdr = new FormModulAdr(cpu);
                        frmAdr.ShowDialog();
                        frmAdr.Dispose();
                    }
                    else
                    {
                        frmCpu.Dispose();
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        break;
                    }
                }
                // The default cursor is restored here after the loop ends through break.
                Cursor = Cursors.Default;
            }
            catch (Exception ex)
            {
                // Errors are converted to GPException, logged with this method's identity and
                // shown to the user.
                GPException e = GPException.CastException(ex);
                SaEventLog.Do.WriteToErrLog(MethodBase.GetCurrentMethod(), e);
                SaErrorMessageBox.DisplayError(e);
            }
            finally
            {
                m_bSystemStartActive = false;
            }
        }


        #endregion //Systemstart
    }
}
