/*
 * Keeps the main window's menus, toolbar, panel layout and title in step with the current
 * configuration view ("PM-Group" or "HW-Group") and with online mode. It also carries out save-as,
 * close-without-save, undo and redo on the current project. The panel frames in m_ListPanelFrm are
 * the shared state: they are resized, shown by group, searched for their active tab page, and told
 * to save or restore their layout into Registry.Daten.GProPropALL. Project actions read
 * Daten.CurrentProjekt and report their results through Globals.GrafProMessenger.RaiseSyncNotify
 * so that other parts of the program can react. SelectPlan and UpdateShowSharedView also act only
 * through these notifications.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

using SaPluginInterface;

using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.E33_Utils.EventLog;


using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.E33_Utils.GrafPro.Interface;

using IXRIRIO.E33_Utils.Exception;
using IXRIRIO.E33_Utils.Trace;

using IXRIRIO.GrafPro.HwUtils;

using IXRIRIO.TurboDataSet;

using Crownwood.DotNetMagic.Controls;
using TabPage = Crownwood.DotNetMagic.Controls.TabPage;

namespace GrafPro2
{
    /// <summary>
    /// Application Base MainForm
    /// </summary>
#pragma warning disable CS0108
    public partial class AppMainForm : Form
#pragma warning restore CS0108
    {
        /// <summary>
        /// Appends the info item and then numbered help items to mc's dropdown. Help item n appears
        /// only if help files 1 through n all translate to non-empty strings, so the first gap ends
        /// the list. For example, if files 1, 2 and 4 are set and file 3 is empty, the menu gets
        /// info, mInfo1 and mInfo2, and item 4 is skipped. Each Tag holds a TALtag with the same
        /// key that was used for the item's caption.
        /// </summary>
        protected void CreateHilfeMenu(ToolStripMenuItem mc)
        {
            // The info item is added in every branch below, even when no help file is configured.
            ToolStripMenuItem mInfo = new ToolStripMenuItem(LangUtils.Manager["GrafPro.MenuHifeInfo"], ImageLib.GetInstanceImage("16_info.png"), new EventHandler(menuHelpInfo_Click));
            mInfo.Tag = new TALtag("GrafPro.MenuHifeInfo");

            //Hilfedokumente
            string strHelpfile1 = LangUtils.Translate("HilfeFile1");
            // All nine help items are created up front, but only those that pass the prefix test
            // below are added to the menu. The strHelpfile strings are used only for that test.
            ToolStripMenuItem mInfo1 = new ToolStripMenuItem(LangUtils.Translate("Hilfetext1"), null, new EventHandler(menuHelp1_Click));
            mInfo1.Tag = new TALtag("Hilfetext1");
            string strHelpfile2 = LangUtils.Translate("HilfeFile2");
            ToolStripMenuItem mInfo2 = new ToolStripMenuItem(LangUtils.Translate("Hilfetext2"), null, new EventHandler(menuHelp2_Click));
            mInfo2.Tag = new TALtag("Hilfetext2");

            string strHelpfile3 = LangUtils.Translate("HilfeFile3");
            ToolStripMenuItem mInfo3 = new ToolStripMenuItem(LangUtils.Translate("Hilfetext3"), null, new EventHandler(menuHelp3_Click));
            mInfo3.Tag = new TALtag("Hilfetext3");
            string strHelpfile4 = LangUtils.Translate("HilfeFile4");
            ToolStripMenuItem mInfo4 = new ToolStripMenuItem(LangUtils.Translate("Hilfetext4"), null, new EventHandler(menuHelp4_Click));
            mInfo4.Tag = new TALtag("Hilfetext4");
            string strHelpfile5 = LangUtils.Translate("HilfeFile5");
            ToolStripMenuItem mInfo5 = new ToolStripMenuItem(LangUtils.Translate("Hilfetext5"), null, new EventHandler(menuHelp5_Click));
            mInfo5.Tag = new TALtag("Hilfetext5");

            string strHelpfile6 = LangUtils.Translate("HilfeFile6");
            ToolStripMenuItem mInfo6 = new ToolStripMenuItem(LangUtils.Translate("Hilfetext6"), null, new EventHandler(menuHelp6_Click));
            mInfo6.Tag = new TALtag("Hilfetext6");
            string strHelpfile7 = LangUtils.Translate("HilfeFile7");
            ToolStripMenuItem mInfo7 = new ToolStripMenuItem(LangUtils.Translate("Hilfetext7"), null, new EventHandler(menuHelp7_Click));
            mInfo7.Tag = new TALtag("Hilfetext7");
            string strHelpfile8 = LangUtils.Translate("HilfeFile8");
            ToolStripMenuItem mInfo8 = new ToolStripMenuItem(LangUtils.Translate("Hilfetext8"), null, new EventHandler(menuHelp8_Click));
            mInfo8.Tag = new TALtag("Hilfetext8");

            string strHelpfile9 = LangUtils.Translate("HilfeFile9");
            ToolStripMenuItem mInfo9 = new ToolStripMenuItem(LangUtils.Translate("Hilfetext9"), null, new EventHandler(menuHelp9_Click));
            mInfo9.Tag = new TALtag("Hilfetext9");

            // Branches are checked from the longest prefix to the shortest, and the first one that
            // matches decides how many items are added. A new help entry would need its own branch
            // here and a longer condition in every branch above it.
            if (strHelpfile1.Length > 0 && strHelpfile2.Length > 0 && strHelpfile3.Length > 0 && strHelpfile4.Length > 0 && strHelpfile5.Length > 0 && strHelpfile6.Length > 0 && strHelpfile7.Length > 0 && strHelpfile8.Length > 0 && strHelpfile9.Length > 0)
                mc.DropDownItems.AddRange(new ToolStripItem[] { mInfo, mInfo1, mInfo2, mInfo3, mInfo4, mInfo5, mInfo6, mInfo7, mInfo8, mInfo9 });
            else if (strHelpfile1.Length > 0 && strHelpfile2.Length > 0 && strHelpfile3.Length > 0 && strHelpfile4.Length > 0 && strHelpfile5.Length > 0 && strHelpfile6.Length > 0 && strHelpfile7.Length > 0 && strHelpfile8.Length > 0)
                mc.DropDownItems.AddRange(new ToolStripItem[] { mInfo, mInfo1, mInfo2, mInfo3, mInfo4, mInfo5, mInfo6, mInfo7, mInfo8 });
            else if (strHelpfile1.Length > 0 && strHelpfile2.Length > 0 && strHelpfile3.Length > 0 && strHelpfile4.Length > 0 && strHelpfile5.Length > 0 && strHelpfile6.Length > 0 && strHelpfile7.Length > 0)
                mc.DropDownItems.AddRange(new ToolStripItem[] { mInfo, mInfo1, mInfo2, mInfo3, mInfo4, mInfo5, mInfo6, mInfo7 });
            else if (strHelpfile1.Length > 0 && strHelpfile2.Length > 0 && strHelpfile3.Length > 0 && strHelpfile4.Length > 0 && strHelpfile5.Length > 0 && strHelpfile6.Length > 0)
                mc.DropDownItems.AddRange(new ToolStripItem[] { mInfo, mInfo1, mInfo2, mInfo3, mInfo4, mInfo5, mInfo6 });
            else if (strHelpfile1.Length > 0 && strHelpfile2.Length > 0 && strHelpfile3.Length > 0 && strHelpfile4.Length > 0 && strHelpfile5.Length > 0)
                mc.DropDownItems.AddRange(new ToolStripItem[] { mInfo, mInfo1, mInfo2, mInfo3, mInfo4, mInfo5});
            else if (strHelpfile1.Length > 0 && strHelpfile2.Length > 0 && strHelpfile3.Length > 0 && strHelpfile4.Length > 0)
                mc.DropDownItems.AddRange(new ToolStripItem[] { mInfo, mInfo1, mInfo2, mInfo3, mInfo4});
            else if (strHelpfile1.Length > 0 && strHelpfile2.Length > 0 && strHelpfile3.Length > 0)
                mc.DropDownItems.AddRange(new ToolStripItem[] { mInfo, mInfo1, mInfo2, mInfo3 });
            else if (strHelpfile1.Length > 0 && strHelpfile2.Length > 0)
                mc.DropDownItems.AddRange(new ToolStripItem[] { mInfo, mInfo1, mInfo2});
            else if (strHelpfile1.Length > 0)
                mc.DropDownItems.AddRange(new ToolStripItem[] { mInfo, mInfo1 });
            else
                mc.DropDownItems.AddRange(new ToolStripItem[] { mInfo });            
        }

        /// <summary>
        /// Sizes the optional welcome control and every non-null panel frame to fill the band
        /// between the top toolbar and the status strip. Width is the menu strip width. Height is
        /// the status strip's Y minus the menu and toolbar heights. For example, a menu 24 high, a
        /// toolbar 31 high and a status strip at Y=600 give a height of 545 at Y=55.
        /// </summary>
        private void ResizePanel(UserControl ctrlWelcome)
        {
            Size sizeMenu = this.menuStripTop.Size;
            Size sizePanel = this.toolStrip.Size;
            Rectangle boundsStatusStrip = this.statusStrip.Bounds;

            if (ctrlWelcome != null)
            {
                ctrlWelcome.Size = new Size(sizeMenu.Width, boundsStatusStrip.Y - (sizeMenu.Height + sizePanel.Height));
                ctrlWelcome.Location = new Point(0, sizeMenu.Height + sizePanel.Height);
            }

            // Null entries in the panel list are skipped here, as they are in every loop over
            // m_ListPanelFrm in this class.
            foreach (PanelCfgFrm pCfg in m_ListPanelFrm)
            {
                if( pCfg != null )
                {
                    pCfg.Size = new Size(sizeMenu.Width, boundsStatusStrip.Y - (sizeMenu.Height+sizePanel.Height));
                    pCfg.Location = new Point(0,sizeMenu.Height + sizePanel.Height);
                }
            }
        }

        /// <summary>
        /// Assigns toolbar images from ImageLib. SuspendLayout and ResumeLayout(true) bracket the
        /// assignments so the toolbar lays itself out once, after all images are set, rather than
        /// after each one.
        /// </summary>
        private void InitializeToolbar()
        {
            this.toolStrip.SuspendLayout();

            this.toolBtnToggleModell.Image = ImageLib.GetInstanceImage("24_gears_pfeil");
            this.toolBtnSaveProject.Image =  ImageLib.GetInstanceImage("24_data_disk.png");

            // Zoom & Location
            this.toolBtnZoom.Image =  ImageLib.GetInstanceImage("24_view");
            this.toolBtnZoomToOrg.Image =  ImageLib.GetInstanceImage("24_view_1_1");
            this.toolBtnZoomToFit.Image =  ImageLib.GetInstanceImage("24_fit_to_size");
            this.toolBtnZoomIn.Image =  ImageLib.GetInstanceImage("24_zoom_in");
            this.toolBtnZoomOut.Image =  ImageLib.GetInstanceImage("24_zoom_out");

            // Undo/Redo-Schritte
            this.toolSplitBtnRedo.Image =  ImageLib.GetInstanceImage("24_redo.png");
            this.toolSplitBtnUndo.Image =  ImageLib.GetInstanceImage("24_undo.png");

            // Online-Schalter
            this.toolBtnToggleOnline.Image =  ImageLib.GetInstanceImage("online");

            // Synchronisieren
            this.toolBtnSysStart.Image =  ImageLib.GetInstanceImage("24_transform.png");

            // Suchen
            this.toolStripSplitButtonNavigate.Image =  ImageLib.GetInstanceImage("24_find.png");

            // Refresh-Schalter
            this.toolBtnRefresh.Image = ImageLib.GetInstanceImage("24_refresh.png");

            // ConsistenzCheck-Schalter
            this.toolBtnConsistencyCheck.Image = ImageLib.GetInstanceImage("24_data_ok.png");

            // Datenpunktbereich-Schalter
            this.toolBtnDatenpunkte.Image = ImageLib.GetInstanceImage("24_tables_edit.png");

            this.toolStrip.ResumeLayout(true);
        }

        /// <summary>
        /// Returns the selected active tab page of the first visible panel frame that has one, or
        /// null if no visible frame has one. When several frames qualify, their order in
        /// m_ListPanelFrm decides which page is returned.
        /// </summary>
        private TabPage SearchActiveTabPage()
        {
            foreach (PanelCfgFrm pCfg in m_ListPanelFrm)
            {
                if (pCfg != null && pCfg.Visible)
                {
                    TabPage tp = pCfg.TabbedMdi.ActiveTabPage;
                    if( tp != null && tp.Selected)
                        return tp;                    
                }
            }
            return null;
        }

        /// <summary>
        /// Shorthand for a non-initial update, which passes false on to Show.
        /// </summary>
        private void UpdateConfigState()
        {
            UpdateConfigState(false);
        }

        /// <summary>
        /// Acts only on the two known values of CurrentConfigState; any other value leaves
        /// everything unchanged. The toggle button shows the icon and tooltip of the other view,
        /// which is the one a click switches to. The matching panel group is shown first. The tool
        /// buttons are then rebuilt from the current page form's access string, or reset with null
        /// if that form is not an ISaFrmView.
        /// </summary>
        private void UpdateConfigState( bool bInit )
        {
            if (Registry.Daten.GProProp.CurrentConfigState == ("PM-Group"))
            {
                toolBtnToggleModell.Image =  ImageLib.GetInstanceImage("24_gears_pfeil");
                toolBtnToggleModell.ToolTipText = LangUtils.Manager["GrafPro.MenuAnsichtHardwareModell"];

                m_ListPanelFrm.Show("PM-Group", bInit);

                // Runs after Show so that the tool buttons follow whichever page is current once
                // the group is visible.
                ISaFrmView frmView = GetCurrentPageForm() as ISaFrmView;
                if( frmView != null)
                    UpdateToolButton(frmView.FrmAccessString());
                else
                    UpdateToolButton(null);

                // The process-model branch always raises ShowedPlanList. The hardware branch
                // raises ShowedHwList only when Globals.Online is false.
                Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.ShowedPlanList));
            }
            else if (Registry.Daten.GProProp.CurrentConfigState == ("HW-Group"))
            {
                toolBtnToggleModell.Image =  ImageLib.GetInstanceImage("24_cubes_pfeil");
                toolBtnToggleModell.ToolTipText = LangUtils.Manager["GrafPro.MenuAnsichtProzessModell"];
                
                m_ListPanelFrm.Show("HW-Group", bInit);

                ISaFrmView frmView = GetCurrentPageForm() as ISaFrmView;
                if( frmView != null)
                    UpdateToolButton(frmView.FrmAccessString());
                else
                    UpdateToolButton(null);

                if (!Globals.Online)
                {
                    Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.ShowedHwList));
                }
            }
        }

        /// <summary>
        /// Has each non-null panel frame restore its layout from the shared GProPropALL object.
        /// SaveLastConfigState below writes to the same object, walking the list in the same order.
        /// </summary>
        private void RestoreLastConfigState()
        {
            foreach (PanelCfgFrm pCfg in m_ListPanelFrm)
            {
                if( pCfg != null)
                    pCfg.RestoreLastConfigState(Registry.Daten.GProPropALL);
            }
        }

        /// <summary>
        /// Counterpart of RestoreLastConfigState: each non-null frame writes its state into
        /// GProPropALL.
        /// </summary>
        private void SaveLastConfigState()
        {
            foreach (PanelCfgFrm pCfg in m_ListPanelFrm)
            {
                if (pCfg != null)
                    pCfg.SaveLastConfigState(Registry.Daten.GProPropALL);
            }
        }

        /// <summary>
        /// Disables the language, dimension-list and substitute-text menu entries while
        /// OnlineBetrieb is true and enables them otherwise. It also switches the toggle button to
        /// offer the opposite mode and adds or removes the online marker in the window title.
        /// </summary>
        private void UpdateOnlineObjects()
        {
            string strStatus = " " + LangUtils.Manager["GrafPro.CaptionTextOnline"];

            // Keys start with null values. Any key that does not hold a ToolStripItem after
            // FindTopMenus gives null through the "as" cast below and is skipped.
            Hashtable oht = new Hashtable();
            oht.Add("GrafPro.MenuExtraSpracheWaehlen" ,null);
            oht.Add("GrafPro.MenuExtraDimensionsliste",null);
            oht.Add("GrafPro.MenuExtraErsatztextliste",null);

            FindTopMenus(oht, this.menuStripTop.Items);

            ToolStripItem temTsi = null;

            temTsi = oht["GrafPro.MenuExtraSpracheWaehlen"] as ToolStripItem;
            if (temTsi != null)
                temTsi.Enabled = ! Globals.OnlineBetrieb;

            temTsi = oht["GrafPro.MenuExtraDimensionsliste"] as ToolStripItem;
            if (temTsi != null)
                temTsi.Enabled = ! Globals.OnlineBetrieb;

            temTsi = oht["GrafPro.MenuExtraErsatztextliste"] as ToolStripItem;
            if (temTsi != null)
                temTsi.Enabled = ! Globals.OnlineBetrieb;

            // Since OnlineBetrieb is a bool, the else-if below always runs when this branch does
            // not. toolStripSignalOnlineEx1 is hidden in both branches.
            if (!Globals.OnlineBetrieb)
            {
                this.toolBtnToggleOnline.Image = ImageLib.GetInstanceImage("online");
                this.toolBtnToggleOnline.ToolTipText = LangUtils.Manager["SchaltOnline"];

                // Removes the marker that the online branch appends, so switching back and forth
                // restores the original title.
                this.Text = this.Text.Replace(strStatus, "");
                this.toolStripSignalOnlineEx1.Visible = false;
                this.toolStripSignalOnlineEx.Visible = false;
                
            }
            else if ( Globals.OnlineBetrieb)
            {
                this.toolBtnToggleOnline.Image = ImageLib.GetInstanceImage("offline");
                this.toolBtnToggleOnline.ToolTipText = LangUtils.Manager["SchaltOffline"];

                // The Contains check stops repeated calls while online from appending the marker
                // more than once.
                if (!this.Text.Contains(strStatus))
                    this.Text += strStatus; 
                this.toolStripSignalOnlineEx1.Visible = false;
                this.toolStripSignalOnlineEx.Visible = true;
            }
        }

        /// <summary>
        /// Builds the window title from the plant name, the translated full title, a revision taken
        /// from m_strGit_RevVersionString, and any licence text. Without a revision string, the
        /// title is just the translated full title.
        /// </summary>
        protected void SetMainTitle( string strAnlagenName)
        {
            if (!String.IsNullOrWhiteSpace(m_strGit_RevVersionString))
            {
                try
                {

                    string strReleaseRev = m_strGit_RevVersionString;
                    int iEqual = m_strGit_RevVersionString.IndexOf('=');
                    int iBracket = m_strGit_RevVersionString.LastIndexOf('[');

                    // Won't work, when someone uses an '=' inside a branch name
                    if (iEqual < iBracket && !m_strGit_RevVersionString.ToUpper().Contains("BASED"))
                    {
                        strReleaseRev = m_strGit_RevVersionString.Substring(iEqual + 1, iBracket - iEqual - 1).Trim();
                    }
                    else
                    {
                        // With no '[' at all, iBracket is -1 and Substring gets a negative length
                        // and throws. The catch below then sets a title prefixed with "!!!".
                        strReleaseRev = "(" + m_strGit_RevVersionString.Substring(0, iBracket - 1).Trim() + ")";
                    }

                    // The plant name is put in front only if it is not blank after trimming,
                    // separated by two spaces, a dash and two spaces.
                    if (strAnlagenName.Trim().Length > 0)
                    {
                        this.Text = strAnlagenName + "  -  " + LangUtils.Translate("GrafPro.FullTitle") + " - " + strReleaseRev;
                    }
                    else
                        this.Text = LangUtils.Translate("GrafPro.FullTitle") + " - " + strReleaseRev;

                    // Licence text is appended through TranslateCond whenever it is set.
                    if (Globals.LicText != null)
                        this.Text += " - " + LangUtils.TranslateCond(Globals.LicText);
                   
                }
                catch (Exception)
                {
                    this.Text = "!!!" + LangUtils.Translate("GrafPro.FullTitle");
                }
            }
            else
            {
                this.Text = LangUtils.Translate("GrafPro.FullTitle");
            }
        }
        /// <summary>
        /// Does nothing when no project is given. The CloseProjectEx notification carries the
        /// project object and is raised while the project is still registered in Daten. After that,
        /// the project and its forms are removed by name and the Modbus library is unloaded.
        /// CloseModbusPro is announced only if the unload reports success.
        /// </summary>
        private void CloseOpenProjectWithoutSave(Anlage oOpenAnlage)
        {
            if (oOpenAnlage != null)
            {
                UpdateToolButton(null);

                Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.CloseProjectEx, oOpenAnlage));

                Daten.RemoveProjekt(oOpenAnlage.Name);
                FrmManager.RemoveAllFrmFromAnlage(oOpenAnlage.Name);

                IXRIRIO.GrafPro.WmBibliothek.CSaHwBibliothek oHwLibary = IXRIRIO.GrafPro.Daten.HwLibrary;
                bool bOk = IXRIRIO.GrafPro.WmBibliothek.CSaHwBibliothek.UnloadModbusPro(oHwLibary);
                if (bOk)
                    Globals.GrafProMessenger.RaiseSyncNotify(null, new SaPlugInEventArgs(EventHint.CloseModbusPro, null));

                // Forces an immediate repaint so the emptied views show before any further work.
                this.Update();
            }
        }

        /// <summary>
        /// Saves the current project while showing a wait cursor. The order is: database save,
        /// clean-up of the files tab info objects, deletion of the data set's stored states, then
        /// store. The status text is cleared on both the success and the failure path, and the
        /// cursor is reset in finally.
        /// </summary>
        private void DoSaveAs()
        {
            this.Cursor = Cursors.WaitCursor;
            try
            {
                Anlage oOpenAnlage = Daten.CurrentProjekt;

                // The saving steps below run only when the check lets a current project through.
                // Any exception is logged and shown to the user.
                Func.CHECK(oOpenAnlage == null, 10000);

                WriteStatusMessage(LangUtils.Manager["GrafPro.Txt_ProjektdatenSpeichern"]);
                oOpenAnlage.SaveToDB();
                oOpenAnlage.DoCleanUpFilesTabInfoObjekte();
                oOpenAnlage.DataSetProjekt.deleteAllStates();
                oOpenAnlage.store("DoSaveAs");
                WriteStatusMessage("");
                // SavedProject is raised only after saving succeeded.
                Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.SavedProject));
            }
            catch (Exception ex)
            {
                // The exception is converted to a GPException for the log entry, which records the
                // current method. The user still sees the original exception's message.
                GPException GPEx = GPException.CastException(ex);
                SaEventLog.Do.WriteToErrLog(MethodBase.GetCurrentMethod(), GPEx);
                WriteStatusMessage("");
                MessageBox.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                this.Cursor = Cursors.Default;
               
            }
        }

        /// <summary>
        /// Steps the project data set back one state, then rebuilds dependent data in order. The ID
        /// manager is reinitialised from TurboDS and the hardware model is restored before
        /// UndoTurboDataSet is raised, so listeners see consistent data. Each step's duration is
        /// the Environment.TickCount difference in milliseconds, sent to the debug trace. There is
        /// no catch: a missing project, or a data set that is not a CUndoTurboDataSet, throws to
        /// the caller after finally clears the status text and cursor.
        /// </summary>
        private void Undo_Click()
        {
            this.Cursor = Cursors.WaitCursor;
            WriteStatusMessage(LangUtils.Translate("GrafPro.Txt_ProjektdatenUndo"));
            try
            {
                int iTickCount;
                int ivarTime;

                Anlage oOpenAnlage = Daten.CurrentProjekt;

                iTickCount = Environment.TickCount;
                ((CUndoTurboDataSet)oOpenAnlage.DataSetProjekt).restorePreviousState();
                ivarTime = Environment.TickCount - iTickCount;
                GProTraceMsg.Debug.Send("Restore - restorePreviousState" + ivarTime.ToString() + " ms");

               iTickCount = Environment.TickCount;
               oOpenAnlage.m_IdMgr.Init(oOpenAnlage.TurboDS);
               ivarTime = Environment.TickCount - iTickCount;
               GProTraceMsg.Debug.Send("Restore - ID-Manager reinitialisieren: " + ivarTime.ToString() + " ms");

               iTickCount = Environment.TickCount;
               Daten.CurrentProjekt.HwCfg.RestoreHwModell();
               ivarTime = Environment.TickCount - iTickCount;
               GProTraceMsg.Debug.Send("Restore - RestoreHwModell: " + ivarTime.ToString() + " ms");

               iTickCount = Environment.TickCount;
               Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.UndoTurboDataSet, oOpenAnlage.Name));
               ivarTime = Environment.TickCount - iTickCount;
               GProTraceMsg.Debug.Send("Restore - IXRIRIO.E33_Utils.GrafPro.EventHint.UndoTurboDataSet: " + ivarTime.ToString() + " ms");
            }
            finally
            {
                WriteStatusMessage("");
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Mirrors Undo_Click: it calls restoreNextState instead and raises RedoTurboDataSet. The
        /// rebuild order, the timing and the exception behaviour are the same.
        /// </summary>
        private void Redo_Click()
        {
            this.Cursor = Cursors.WaitCursor;
            WriteStatusMessage(LangUtils.Translate("GrafPro.Txt_ProjektdatenRedo"));
            try
            {
                int iTickCount;
                int ivarTime;

                Anlage oOpenAnlage = Daten.CurrentProjekt;

                iTickCount = Environment.TickCount;
                ((CUndoTurboDataSet)oOpenAnlage.DataSetProjekt).restoreNextState();
                ivarTime = Environment.TickCount - iTickCount;
                GProTraceMsg.Debug.Send("Restore - restoreNextState" + ivarTime.ToString() + " ms");

                iTickCount = Environment.TickCount;
                oOpenAnlage.m_IdMgr.Init(oOpenAnlage.TurboDS);
                ivarTime = Environment.TickCount - iTickCount;
                GProTraceMsg.Debug.Send("Restore - ID-Manager reinitialisieren: " + ivarTime.ToString() + " ms");

                iTickCount = Environment.TickCount;
                Daten.CurrentProjekt.HwCfg.RestoreHwModell();
                ivarTime = Environment.TickCount - iTickCount;
                GProTraceMsg.Debug.Send("Restore - RestoreHwModell: " + ivarTime.ToString() + " ms");

                iTickCount = Environment.TickCount;
                Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.RedoTurboDataSet, oOpenAnlage.Name));
                ivarTime = Environment.TickCount - iTickCount;
                GProTraceMsg.Debug.Send("Restore - IXRIRIO.E33_Utils.GrafPro.EventHint.RedoTurboDataSet: " + ivarTime.ToString() + " ms");
            }
            finally
            {
                WriteStatusMessage("");
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Maps each CPU's station number to its IP address and passes the map to the connection
        /// manager, returning that manager's int result. Hashtable.Add throws ArgumentException if
        /// two CPUs share a station, and the exception propagates from here.
        /// </summary>
        private int UpdateConnectionManager()
        {

            Hashtable htCpuStation_IPadress = new Hashtable();

            List<CpuInfo> cpuInfoListe = IXRIRIO.GrafPro.HwUtils.HwInfo.CpuListe;
            foreach (CpuInfo info in cpuInfoListe)
            {
                // Keys are boxed uint values. A Hashtable lookup with an int key of the same
                // number will not match them.
                uint uiStation = info.Station;
                htCpuStation_IPadress.Add(uiStation, info.IpAdr);
            }
            return IXRIRIO.GrafPro.Socket.CpuConnectionManager.ModulConnectionManager.UpdateConfigSocketsWithTabCPU(htCpuStation_IPadress);
        }

        /// <summary>
        /// Raises one SelectedPlan notification carrying the ShowSharedView flag, then gives the
        /// flag to every non-null panel frame. The notification is sent only if at least one such
        /// frame exists, and it comes before the first frame is updated. For example, a list of
        /// [null, A, B] gives one notification, then A, then B.
        /// </summary>
        private void UpdateShowSharedView()
        {
            bool bFirst = true;
            foreach (PanelCfgFrm pCfg in m_ListPanelFrm)
            {
                if (pCfg != null)
                {
                    if (bFirst)
                    {
                        Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.SelectedPlan, Registry.Daten.ShowSharedView));
                        bFirst = false;
                    }
                    pCfg.ShowSharedView(Registry.Daten.ShowSharedView);
                }
            }
        }

        /// <summary>
        /// Decides which plan to announce for the selected form. A ListPlan node counts as a plan
        /// itself, which sets bSelPlan. A ListKnot node yields its first sub-plan. In every other
        /// case — no form, an ID not found in PM, another node type, or a node without sub-plans —
        /// the first entry of GetListAllPlaene is used.
        /// </summary>
        private void SelectPlan( ISaFrmView selFrm )
        {
            bool bSelPlan = false;

            CSaGProItemFbProzessModell plan = null;
            

            Anlage oOpenAnlage = Daten.CurrentProjekt;
            if (oOpenAnlage != null)
            {
                if (selFrm != null)
                {
                    CSaGProItemFbProzessModell pm = oOpenAnlage.FbCfg.PM[selFrm.ID];
                    if (pm != null)
                    {
                        if (pm.TypeKnoten == TypeKnotenProzessModell.ListKnot)
                        {
                            bSelPlan = false;
                            List<CSaGProItemFbProzessModell> list = oOpenAnlage.FbCfg.PM.ListSubPlaeneFromIdPM(selFrm.ID);
                            if (list != null && list.Count > 0)
                                plan = list[0];
                        }
                        else if (pm.TypeKnoten == TypeKnotenProzessModell.ListPlan)
                        {
                            bSelPlan = true;
                        }
                    }
                }
                if (!bSelPlan)
                {	
                    if (plan == null)
                    {
                        List<CSaGProItemFbProzessModell> list = oOpenAnlage.FbCfg.PM.GetListAllPlaene();
                        if (list != null && list.Count > 0)
                            plan = list[0];
                    }
                }
            }

            // Stays empty when no form is given, so the HW notification below is not raised in
            // that case.
            string strType = "";
            try
            {
                if( selFrm != null )
                    strType = selFrm.FrmAccessString().Substring(1, 2);
            }
            finally
            {
                if (strType == "HW")
                    Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.SelHwPlan, oOpenAnlage.Name, selFrm.ID));
                // Raises SelPmPlan with the form's own ID for a direct plan. Otherwise it raises
                // SelPmPlanEx with the fallback plan's ID, and only if a plan was found.
                if (bSelPlan)
                    Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.SelPmPlan, oOpenAnlage.Name, selFrm.ID));
                else
                {
                    if (plan != null)
                        Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.SelPmPlanEx, oOpenAnlage.Name, plan.ID, null));
                }
            }
        }
    }
}
