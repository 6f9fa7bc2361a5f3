/*
 * Toolbar, menu and host-interface handlers for the main form, mostly passing user actions on to
 * other parts of the application. Help items build a language-specific PDF path and pass it to
 * ShowExtPdfViewer. The four "Goto" pairs work the same way: the DropDownOpening handler fills a
 * search list from the current project, and the matching Navigate handler turns the picked entry
 * into a navigation object. That object goes out through Globals.GrafProMessenger to the
 * visualisation. The rest sets online mode and status polling, runs and shows the consistency
 * check, starts threaded PDF creation from CSV files, and opens the BACnet calendar or schedule
 * editors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml.Serialization;
using SaInterface;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.Exception;
using IXRIRIO.E33_Utils.EventLog;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.E33_Utils.GrafPro.Interface;
using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.Consistence;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.Datentypen;
using IXRIRIO.GrafPro.DbUtils;
using IXRIRIO.GrafPro.GoObjects;
using IXRIRIO.GrafPro.GProPDFUtils;
using IXRIRIO.GrafPro.HwUtils;
using static IXRIRIO.GrafPro.Socket.CpuConnectionManager;
using SA_GProManageDpLib;
using SaPluginInterface;
using Northwoods.Go;
using System.Xml.Serialization;

namespace GrafPro2
{
    public partial class AppMainForm : Form, ISaPluginHost, IAppForm
    {

        private void menuHelp1_Click(object sender, EventArgs e)
        {
            // The help file name comes from the translation table, so each UI language can point
            // at its own PDF inside the documents folder. The "DOC" group is passed through to
            // whichever viewer ShowExtPdfViewer picks.
            string s = DriveUtil.DokumentenPfad() + "\\" + LangUtils.Translate("HilfeFile1");
            ((IAppForm_Base)Globals.AppForm).ShowExtPdfViewer("DOC", s);
        }

        private void menuHelp2_Click(object sender, EventArgs e)
        {
            string s = DriveUtil.DokumentenPfad() + "\\" + LangUtils.Translate("HilfeFile2");
            ((IAppForm_Base)Globals.AppForm).ShowExtPdfViewer("DOC", s);
        }

        private void menuHelp3_Click(object sender, EventArgs e)
        {
            string s = DriveUtil.DokumentenPfad() + "\\" + LangUtils.Translate("HilfeFile3");
            ((IAppForm_Base)Globals.AppForm).ShowExtPdfViewer("DOC", s);
        }

        private void menuHelp4_Click(object sender, EventArgs e)
        {
            string s = DriveUtil.DokumentenPfad() + "\\" + LangUtils.Translate("HilfeFile4");
            ((IAppForm_Base)Globals.AppForm).ShowExtPdfViewer("DOC", s);
        }

        private void menuHelp5_Click(object sender, EventArgs e)
        {
            string s = DriveUtil.DokumentenPfad() + "\\" + LangUtils.Translate("HilfeFile5");
            ((IAppForm_Base)Globals.AppForm).ShowExtPdfViewer("DOC", s);
        }

        private void menuHelp6_Click(object sender, EventArgs e)
        {
            string s = DriveUtil.DokumentenPfad() + "\\" + LangUtils.Translate("HilfeFile6");
            ((IAppForm_Base)Globals.AppForm).ShowExtPdfViewer("DOC", s);
        }

        private void menuHelp7_Click(object sender, EventArgs e)
        {
            string s = DriveUtil.DokumentenPfad() + "\\" + LangUtils.Translate("HilfeFile7");
            ((IAppForm_Base)Globals.AppForm).ShowExtPdfViewer("DOC", s);
        }

        private void menuHelp8_Click(object sender, EventArgs e)
        {
            string s = DriveUtil.DokumentenPfad() + "\\" + LangUtils.Translate("HilfeFile8");
            ((IAppForm_Base)Globals.AppForm).ShowExtPdfViewer("DOC", s);
        }
 
        private void menuHelp9_Click(object sender, EventArgs e)
        {
            // Same pattern as the other help items, except DriveUtil is written with its full
            // namespace. It resolves to the same documents folder.
            string strFilePath = IXRIRIO.E33_Utils.DriveUtil.DokumentenPfad() + "\\" + LangUtils.Translate("HilfeFile9");
            ((IAppForm_Base)Globals.AppForm).ShowExtPdfViewer("DOC", strFilePath);
        }

        #region "toolStripGotoFb"

        /// <summary>
        /// Runs each time the drop-down opens, so the list is rebuilt from the project as it is
        /// now. Search mode, case handling, regex flag and search text are reset each time, so an
        /// earlier filter never carries over. Does nothing without an open project or when the
        /// drop-down is not a ToolStripDropDownContainer.
        /// </summary>
        private void toolStripGotoFbEx_DropDownOpening(object sender, System.EventArgs e)
        {
            Anlage anlage = Daten.CurrentProjekt;

            if(anlage == null)
                return;
            
            ToolStripMenuItem selectedItem = sender as ToolStripMenuItem;

            if (selectedItem != null)
            {
                if (selectedItem.DropDown != null)
                {
                    if(selectedItem.DropDown is ToolStripDropDownContainer)
                    {
                        ToolStripDropDownContainer conatiner = (ToolStripDropDownContainer)selectedItem.DropDown;

                        conatiner.Selector.Mode             = SearchListMode.Keywords;
                        conatiner.Selector.CaseSensitive    = SearchListCaseSensitive.CaseInsensitive;
                        conatiner.Selector.UseRegEx         = false;
                        conatiner.Selector.SearchString     = "";
                        // The second argument of InitializeListSelector is null in every Goto list
                        // here.
                        conatiner.Selector.InitializeListSelector(anlage.FbCfg.GetListSelectorAllFb(), null);    
                    }
                }
            }   
        }

        /// <summary>
        /// Called with the entry picked from the list built above. Returns true only when a
        /// navigation request was sent, and false when there is no project, no selection or no
        /// function block at that index.
        /// </summary>
        bool toolStripGotoFbEx_Navigate(object sender, ItemDpSelector selItem)
        {
            Anlage anlage = Daten.CurrentProjekt;

            if(anlage == null)
                return false;

            if (selItem != null)
            {
                 // selItem.ID is used directly as an index into FB, so the IDs from
                 // GetListSelectorAllFb must match that collection.
                 CSaGPItemFunktionsbaustein itemFB = anlage.FbCfg.FB[(int)selItem.ID];

                 if(itemFB != null)
                 {
                     IGoObjectNavigateData

                         goObject = (IGoObjectNavigateData)new ItemFBObject((CSaGPItemFunktionsbaustein)itemFB);

                     if (goObject != null)
                     {
                         // The jump to the block's position on its plan (IdPlan) is posted
                         // asynchronously. The following BringToTop is sent synchronously, so the
                         // visualisation window is raised before this method returns, possibly
                         // before the jump has been handled.
                         Globals.GrafProMessenger.RaiseAsyncNotify(
                             this, new SaPlugInEventArgs(EventHint.EventPlugAPP_VisualizeGoToPos, Globals.AnlageName, (int)goObject.IdPlan, goObject));

                         Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.EventPlugAPP_VisualizeBringToTop));
                         return true;
                     }       
                 }
            }   
    
            return false;
        }

        #endregion

        #region "toolStripGotoSignale"

        /// <summary>
        /// Same reset-and-fill sequence as the function-block list, but filled with all signals.
        /// The null passed to GetListSelectorAllSig is the same argument the parameter list passes
        /// to its own getter.
        /// </summary>
        private void toolStripGotoSignaleEx_DropDownOpening(object sender, System.EventArgs e)
        {
            Anlage anlage = Daten.CurrentProjekt;

            if(anlage == null)
                return;

            ToolStripMenuItem selectedItem = sender as ToolStripMenuItem;

            if (selectedItem != null)
            {
                if (selectedItem.DropDown != null)
                {
                    if(selectedItem.DropDown is ToolStripDropDownContainer)
                    {
                        ToolStripDropDownContainer conatiner = (ToolStripDropDownContainer)selectedItem.DropDown;

                        conatiner.Selector.Mode             = SearchListMode.Keywords;
                        conatiner.Selector.CaseSensitive    = SearchListCaseSensitive.CaseInsensitive;
                        conatiner.Selector.UseRegEx         = false;
                        conatiner.Selector.SearchString     = "";
                        conatiner.Selector.InitializeListSelector(anlage.FbCfg.GetListSelectorAllSig(null), null);
                    }   
                }
            }
        }

        /// <summary>
        /// Looks up the data point by selItem.ID in SIG and wraps it with its linked data so the
        /// visualisation can find its plan. As in the function-block case, the position jump is
        /// async and the raise is sync.
        /// </summary>
        bool toolStripGotoSignaleEx_Navigate(object sender, ItemDpSelector selItem)
        {
            Anlage anlage = Daten.CurrentProjekt;

            if(anlage == null)
                return false;

            if (selItem != null)
            {
                CSaGPItemDatenpunkt itemDp = anlage.FbCfg.SIG[(int)selItem.ID];

                IGoObjectNavigateData 
                    naObject = new ItemDPObjectWithVerbData(itemDp);

                if (naObject != null)
                {
                    Globals.GrafProMessenger.RaiseAsyncNotify(
                        this, new SaPlugInEventArgs(EventHint.EventPlugAPP_VisualizeGoToPos, Globals.AnlageName, (int)naObject.IdPlan, naObject));

                    Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.EventPlugAPP_VisualizeBringToTop));
                   return true;
                }
            }
    
            return false;
        }

        #endregion

        #region "toolStripGotoParameter"

        /// <summary>
        /// Fills the drop-down with all parameters, using the same selector settings as the other
        /// Goto lists.
        /// </summary>
        private void toolStripGotoParamEx_DropDownOpening(object sender, System.EventArgs e)
        {
            Anlage anlage = Daten.CurrentProjekt;

            if(anlage == null)
                return;

            ToolStripMenuItem selectedItem = sender as ToolStripMenuItem;

            if (selectedItem != null)
            {
                if (selectedItem.DropDown != null)
                {
                    if(selectedItem.DropDown is ToolStripDropDownContainer)
                    {
                        ToolStripDropDownContainer container = (ToolStripDropDownContainer)selectedItem.DropDown;

                        container.Selector.Mode             = SearchListMode.Keywords;
                        container.Selector.CaseSensitive    = SearchListCaseSensitive.CaseInsensitive;
                        container.Selector.UseRegEx         = false;
                        container.Selector.SearchString     = "";
                        container.Selector.InitializeListSelector(anlage.FbCfg.GetListSelectorAllPara(null), null);
                                            }
                }
            }   
        }

        /// <summary>
        /// A parameter can have several connections. Only the first one returned is used as the
        /// navigation target, and a parameter with no connection returns false without sending
        /// anything.
        /// </summary>
        bool toolStripGotoParamEx_Navigate(object sender, ItemDpSelector selItem)
        {
            Anlage anlage = Daten.CurrentProjekt;

            if(anlage == null)
                return false;

            if (selItem != null)
            {
                List<CSaGPItemParameterConnection> 
                    paraconList = anlage.FbCfg.PARA.GetAllConnectionFromParameter(selItem.ID);

                if (paraconList.Count > 0)
                {
                    CSaGPItemParameterConnection pcItem = paraconList[0];

                    if(pcItem != null)
                    {
                        ItemParaObjectWithVerbData 
                            naObject = new ItemParaObjectWithVerbData(pcItem);

                        // Unlike the other Goto handlers, the plan ID comes from the connection's
                        // IdPM rather than from the navigation object's IdPlan.
                        Globals.GrafProMessenger.RaiseAsyncNotify(
                           this, new SaPlugInEventArgs(EventHint.EventPlugAPP_VisualizeGoToPos, Globals.AnlageName, (int)pcItem.IdPM, naObject));

                        Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.EventPlugAPP_VisualizeBringToTop));
                        return true;
                    }   
                }         
            }

            return false;
        }

        #endregion

        #region "toolStripGotoComment"

        /// <summary>
        /// Fills the drop-down with all comment (info) objects of the project.
        /// </summary>
        private void toolStripGotoCommentEx_DropDownOpening(object sender, System.EventArgs e)
        {
            Anlage anlage = Daten.CurrentProjekt;

            if(anlage == null)
                return;

            ToolStripMenuItem selectedItem = sender as ToolStripMenuItem;

            if (selectedItem != null)
            {
                if (selectedItem.DropDown != null)
                {
                    if(selectedItem.DropDown is ToolStripDropDownContainer)
                    {
                        ToolStripDropDownContainer container = 
                            (ToolStripDropDownContainer)selectedItem.DropDown;

                        container.Selector.Mode             = SearchListMode.Keywords;
                        container.Selector.CaseSensitive    = SearchListCaseSensitive.CaseInsensitive;
                        container.Selector.UseRegEx         = false;
                        container.Selector.SearchString     = "";
                        container.Selector.InitializeListSelector(anlage.FbCfg.GetListSelectorAllComment(), null);
                    }   
                }
            }   
        }

        /// <summary>
        /// A comment can sit on a function-block plan or on a visualisation, and the ID type of its
        /// plan decides how to navigate. Any other plan kind returns false.
        /// </summary>
        bool toolStripGotoCommentEx_Navigate(object sender, ItemDpSelector selItem)
        {
            Anlage anlage = Daten.CurrentProjekt;

            if(anlage == null)
                return false;

            if (selItem != null)
            {
                CSaGPItemInfoObjekt infoObject = anlage.INFO.GetItem((int)selItem.ID);

                if(infoObject != null)
                {
                    IGoObjectNavigateData 
                        goObject = (IGoObjectNavigateData)new ItemCommentObject(infoObject);

                    if(goObject != null)
                    {
                        // GetKennerFromID reads the object type out of the plan ID. Both branches
                        // below depend on it.
                        IDKenner kennung = IXRIRIO.GrafPro.DbUtils.IdMgr.GetKennerFromID(goObject.IdPlan);

                        if (kennung == IDKenner.Kenner_CSaGPFbPlanItem)
                        {
                            // For a function-block plan the view first switches mode, then the
                            // Navigate event is sent synchronously, so both steps finish before
                            // this returns true.
                            Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.EventPlugAPP_VisualizeMode));

                            Globals.GrafProMessenger.RaiseSyncNotify(
                                this, new SaPlugInEventArgs(EventHint.EventPlugAPP_Navigate, Globals.AnlageName, (int)goObject.IdPlan, goObject));
                            return true;
                        }
                     
                        if (kennung == IDKenner.Kenner_CSaGPFbVisualization)
                        {
                            // For a visualisation the order is reversed from the other Goto
                            // handlers: the window is raised synchronously first, then the
                            // position jump is posted asynchronously.
                            Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.EventPlugAPP_VisualizeBringToTop));

                            Globals.GrafProMessenger.RaiseAsyncNotify(
                                this, new SaPlugInEventArgs(EventHint.EventPlugAPP_VisualizeGoToPos, Globals.AnlageName, (int)goObject.IdPlan, goObject));
                            return true;
                        }
                    }
                }        
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Each zoom button acts on the current page view only if it implements IGraphView. Any
        /// other view type, or no view at all, is silently ignored.
        /// </summary>
        private void toolBtnZoomOut_Click(object sender, EventArgs e)
        {
            IGraphView igv = this.GetCurrentPageView() as IGraphView;

            if (igv != null)
                igv.ZoomOut();
        }

        private void toolBtnZoomIn_Click(object sender, EventArgs e)
        {
            IGraphView igv = this.GetCurrentPageView() as IGraphView;

            if (igv != null)
                igv.ZoomIn();
        }

        private void toolBtnZoomToFit_Click(object sender, EventArgs e)
        {
            IGraphView igv = this.GetCurrentPageView() as IGraphView;

            if (igv != null)
                igv.ZoomToFit();
        }

        private void toolBtnZoomToOrg_Click(object sender, EventArgs e)
        {
            IGraphView igv = this.GetCurrentPageView() as IGraphView;

            if (igv != null)
                igv.ZoomNormal();
        }

        private void toolBtnZoom_Click(object sender, EventArgs e)
        {
            IGraphView igv = this.GetCurrentPageView() as IGraphView;

            if (igv != null)
                igv.Zoom();
        }

        /// <summary>
        /// Flips the stored configuration state between "HW-Group" and "PM-Group". Any other value
        /// is left as it is, but UpdateConfigState still runs.
        /// </summary>
        private void toolBtnToggleModell_Click(object sender, EventArgs e)
        {
            // Layout is suspended so the control changes made by UpdateConfigState are laid out
            // once on ResumeLayout(true), not once per change.
            this.SuspendLayout();

            if (IXRIRIO.GrafPro.Registry.Daten.GProProp.CurrentConfigState == "HW-Group")
                IXRIRIO.GrafPro.Registry.Daten.GProProp.CurrentConfigState = "PM-Group";
            else if (IXRIRIO.GrafPro.Registry.Daten.GProProp.CurrentConfigState == "PM-Group")
                IXRIRIO.GrafPro.Registry.Daten.GProProp.CurrentConfigState = "HW-Group";
  
            UpdateConfigState();
            this.ResumeLayout(true);
        }

        /// <summary>
        /// The toolbar save button always goes through DoSaveAs.
        /// </summary>
        private void toolBtnSaveProject_Click(object sender, EventArgs e)
        {
            this.DoSaveAs();
        }

        private void toolSplitBtnUndo_Click(object sender, EventArgs e)
        {
            Undo_Click();
        }

        private void toolSplitBtnRedo_Click(object sender, EventArgs e)
        {
            Redo_Click();
        }


        /// <summary>
        /// Asks listeners synchronously to refresh their controller (PLC) data. The result is not
        /// awaited in any other way.
        /// </summary>
        private void menuRefresh_Click(object sender, EventArgs e)
        {
           
            Globals.GrafProMessenger.RaiseSyncNotify(this, 
                new SaPlugInEventArgs(EventHint.EventPlugAPP_PlCUpdate));
        }

        #region "ISaPluginHost"

        /// <summary>
        /// Part of the plugin host contract; the local is set to null and is what the getter
        /// returns.
        /// </summary>
        public IMainForm IFMainForm
        {
            get
            {
                IMainForm Help1 = null;

                Func.CHECK(Help1 == null, 10001u);

                return Help1;
            }
        }

        public void Feedback(string Feedback, ISaPlugin Plugin)
        {
        }

        /// <summary>
        /// Each call creates a new HwInfo and a new DpHelper, so callers do not share instances
        /// through these methods.
        /// </summary>
        public IHwInfo GetHwInfo()
        {
            return new HwInfo();
        }

        public IDpHelper CreateDpHelper()
        {
            return new Helper.DpHelper();
        }

        #endregion ISaPluginHost

        #region "IAppForm"

        /// <summary>
        /// Drops the form's reference to the TCP/IP journal dialog, so later code that checks
        /// m_dlgTcpIpJournal for null sees it as closed.
        /// </summary>
        public void TcpIpJournalClosed()
        {
            m_dlgTcpIpJournal = null;
        }
          
        /// <summary>
        /// Picks between the external viewer executable next to the application and the built-in
        /// viewer m_ProgPdfViewer. Any exception, including a failed process start, is shown in a
        /// message box and not rethrown.
        /// </summary>
        public void ShowExtPdfViewer(string strGroup, string strPdfFile)
        {
            try
            {
                string extViewer = Path.Combine(Application.StartupPath, "GrafProPDFViewerExt.exe");
                
                // soll der externe PDFViewer verwendet werden?
                // kann der externe PDF-Viewer gefunden werden?
                if(IXRIRIO.GrafPro.Registry.Daten.UseNativePDFviewer && File.Exists(extViewer))
                {
                    Process pdf = new Process();
                    
                    pdf.StartInfo.FileName  = extViewer;
                    // The PDF path and a translated window title are each put in double quotes, so
                    // paths containing spaces reach the viewer as single arguments.
                    pdf.StartInfo.Arguments = "\"" + strPdfFile + "\" \"" + LangUtils.Translate("GrafPro.PDFViewerTitleProg")+ "\"";
         
                    pdf.Start();
                }
                else
                    m_ProgPdfViewer.ShowPDF(strGroup, strPdfFile);
            }
            catch (Exception ex)
            {
                MessageBoxSa.ShowException(ex.Message);
            }
        }

        /// <summary>
        /// Sets the online flag in both places, Globals.OnlineBetrieb and
        /// ModulConnectionManager.Online, so the two never disagree after this call. It then hides
        /// the online indicator and refreshes online-dependent objects.
        /// </summary>
        public void OnlineMode(bool bMode)
        {
            {
                if (bMode)
                {
                    Globals.OnlineBetrieb = true;
                    ModulConnectionManager.Online = true;
                }
                else
                {
                    Globals.OnlineBetrieb = false;
                    ModulConnectionManager.Online = false;
                }

                toolStripSignalOnlineEx1.Visible = false;                        
                UpdateOnlineObjects();

                List<CpuInfo> 
                    liste = HwInfo.CpuListe;

                // Each known CPU gets its own ping timeout and communication-lock setting, keyed
                // by station, both when going online and when going offline.
                foreach (CpuInfo item in liste)
                {
                    ModulConnectionManager.SetPingTimeout(item.Station,  item.PingTimeout);
                    ModulConnectionManager.SetCommStatusConnectionSocket(item.Station, item.KommSperre );
                }

                // Sent last, after all per-station settings, so the server is told about the group
                // collection time once the connection settings are in place.
                HwMsgUtils.SendMessage(EventHint.EventIXRIRIOServer_GruppensammelzeitAendern);    
            }
        }

        /// <summary>
        /// Controls how often status is polled. Going online picks the fast or slow interval by
        /// FastMode and reinitialises the plant status. Going offline falls back to the slow
        /// interval, but only when one is set. If m_uiSlowStatusRequest is 0, the current interval
        /// is left as it is.
        /// </summary>
        public void OnlineStatus(bool bMode, bool FastMode)
        {
            
            {
                if (bMode)
                {
                    if (FastMode)
                        ModulConnectionManager.StatusRequestTimeInMS = m_uiFastStatusRequest;
               
                    else
                        ModulConnectionManager.StatusRequestTimeInMS = m_uiSlowStatusRequest;

                    HwAnlagenStatus 
                        oAnlagenStatus = Globals.AnlagenStatus as HwAnlagenStatus;

                    // Globals.AnlagenStatus is cast with "as", so this assumes it holds a
                    // HwAnlagenStatus whenever online status is switched on.
                    oAnlagenStatus.Init();
                }
                else
                {
                    if(m_uiSlowStatusRequest != 0)    
                        ModulConnectionManager.StatusRequestTimeInMS = m_uiSlowStatusRequest;
                }

                // Globals.OnlineStatus is updated after the polling interval is set, and the
                // server is notified last.
                Globals.OnlineStatus = bMode;
                toolStripSignalOnlineEx.Visible = false;           
                HwMsgUtils.SendMessage(EventHint.EventIXRIRIOServer_GesamtstatusAendern);    
            }
        }

        /// <summary>
        /// Returns true and re-shows the existing consistency-check window when one has been
        /// created. Otherwise returns false so the caller can start a new check.
        /// </summary>
        public bool RestoreDlgConsistencyCheck()
        {
            if(m_dlgConsistencyCheck != null)
            {
                m_dlgConsistencyCheck.ShowWindow(9);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the filled error list only when DataConsistencyCheck returns true. It returns
        /// null when that call returns false or when there is no project, and
        /// ConsistencyCheckReport treats null as having nothing to report.
        /// </summary>
        public List<CheckGroup> DoConsistencyCheck(Anlage oAnlage)
        {
            if (oAnlage != null)
            {
                List<CheckGroup> lstError = new List<CheckGroup>();

                return oAnlage.DataConsistencyCheck(lstError) ? lstError : null;
            }
            else
                return null;
        }

        /// <summary>
        /// Possible outcomes: null list means return OK with no UI; empty list means OK, with a
        /// success message only outside system start; non-empty list opens the check dialog.
        /// </summary>
        public DialogResult ConsistencyCheckReport(object objAnlage, bool bSystemStart)
        {
            CheckProjektDaten();          

            List<CheckGroup> lstError = DoConsistencyCheck(objAnlage as Anlage);
       
            if (lstError != null)
            {
                if(lstError.Count > 0)
                {
                    FormConsistencyCheck.DlgResult result = new FormConsistencyCheck.DlgResult();

                    result.Value = DialogResult.None;
                    // The dialog gets the result holder by ref. The loop below ends only when
                    // result.Value is no longer None.
                    m_dlgConsistencyCheck = new FormConsistencyCheck(this, lstError, bSystemStart, true, ref result);
                    m_dlgConsistencyCheck.Show();

                    // At system start the call must block until the user answers the dialog.
                    // Application.DoEvents keeps the UI responsive, and the 50 ms sleep limits CPU
                    // use while waiting. An exception during the wait is shown and execution falls
                    // through to return OK.
                    if(bSystemStart)
                    {
                        try
                        {
                            while (result.Value == DialogResult.None) // no valid result value
                            {
                                Application.DoEvents();
                                Thread.Sleep(50);
                            }

                            return result.Value; 
                        }
                        catch (Exception ex)
                        {
                            MessageBoxSa.ShowException("ConsistencyCheckReport(): " + ex.Message);							
						}
                    }
                    // Outside system start the dialog stays open without blocking, and OK is
                    // returned at once.
                    return DialogResult.OK;
                }
                else
                {
                    if(!bSystemStart)
                        MessageBoxSa.Show(LangUtils.Translate("DataConsistencyCheck.CheckOK"));
                }
            }

            return DialogResult.OK;
        }

        /// <summary>
        /// Closes the check window if one was created. The field itself is not cleared here.
        /// </summary>
        public void CloseDlgConsistencyCheck()
        {
            if (m_dlgConsistencyCheck != null)
            {
                m_dlgConsistencyCheck.Close();
            }
        }

        /// <summary>
        /// Both CSV types follow the same steps: create the type-specific manager, give it the CSV
        /// path, install it as baseManager on the shared CPDFManagerThread.manager, set the PDF
        /// group, and start the worker thread. true means the thread was started, not that the PDF
        /// is finished.
        /// </summary>
        public bool MakePDFfromCSVfile(String strPDFgroup, String strCSVfilename, CSVTyp typ)
        {
            switch (typ)
            {
                case CSVTyp.BACnetReferenceList:
                    try
                    {
                        CBACnetReferenceListManager referenceListManager = new CBACnetReferenceListManager(this);
                        referenceListManager.csvPath = strCSVfilename;
                        // baseManager is replaced on the single shared manager, so starting a
                        // second conversion swaps in the new manager object.
                        CPDFManagerThread.manager.baseManager = referenceListManager;
                        CPDFManagerThread.manager.baseManager.pdfGroup = strPDFgroup;
                        CPDFManagerThread.manager.startThread();

                    }
                    catch
                    {
                        return false;
                    }
                    break;
                case CSVTyp.BACnetObjectPropertyList:
                    try
                    {
                        // nun mit Threading:
                        CBACnetObjectPropertyListManager propertyListManager = new CBACnetObjectPropertyListManager(this);
                        propertyListManager.csvPath = strCSVfilename;
                        CPDFManagerThread.manager.baseManager = propertyListManager;
                        CPDFManagerThread.manager.baseManager.pdfGroup = strPDFgroup;
                        CPDFManagerThread.manager.startThread();

                    }
                    catch
                    {
                        return false;
                    }
                    break;
                default:
                    // An unhandled CSVTyp value throws instead of returning false, unlike a setup
                    // failure in a known case.
                    throw new Exception("Fehler in Funktion IXRIRIO.GrafPro2.AppMainForm.MakePDFfromCSVfile()");
            }

            return true;
        }

        /// <summary>
        /// Starten den Dialog zum BACnet-Zeitprogramm bearbeiten über den
        /// IXRIRIO.TimeprogrammEditor.Dlg. wenn die ID BACnet-Zeitprogramm symbolisirt
        /// und übergibt für die einzelne Parameter.
        /// </summary>
        /// <param name="uiBACnetID">BACnet-Zeitprogramm ID</param>
        /// <param name="strName">BACnet-Zeitprogramm Name</param>
        /// <param name="strDescription">BACnet-Zeitprogramm Beschreibung</param>
        /// <param name="strEffectivePeriod">BACnet-Zeitprogramm Effektiv Periode</param>
        /// <param name="strWeeklySchedule">BACnet-Zeitprogramm Wochen Programm</param>
        /// <param name="strExceptionSchedule">BACnet-Zeitprogramm Ausnahme Programm</param>
        /// <param name="strScheduleDefault">BACnet-Zeitprogramm Programmun Default</param>
        /// <param name="strDateList">BACnet-Zeitprogramm Kalendar</param>
        /// <param name="tabCalendarName">Hashtable für alle Kalendar in der DBC auf dieser CPU</param>
        /// <param name="tabCalendarDateList">Hashtable für alle Kalendar-DATE-List in der DBC auf dieser CPU</param>
        /// <returns>True wenn die ID der BACnet-Zeitprogramm symbolisirt und Dialog terminiert OK, 
        /// wenn keine Dialog starten, oder Dialog mit ESC terminiert return false.</returns>
        public bool EditBACnetZpgmObject(uint uiBACnetID, String strName, String strDescription, ref String strEffectivePeriod,
            ref String strWeeklySchedule, ref String strExceptionSchedule, ref String strScheduleDefault, ref String strDateList,
            Hashtable tabCalendarName, Hashtable tabCalendarDateList)
        {
            // Stays false when the ID is neither a BACnet calendar nor a schedule. In that case no
            // dialog opens and the ref strings are left unchanged.
            bool ret = false;

            IDKenner kenner = IXRIRIO.GrafPro.DbUtils.IdMgr.GetKennerFromID(uiBACnetID);

            // The object type in the ID picks the editor. A calendar edits only the date list, so
            // the schedule-related ref strings pass through unchanged. A schedule edits period,
            // weekly, exception and default strings, and the two calendar tables give it the
            // calendars available on that CPU.
            if (kenner == IDKenner.Kenner_CSaGPFbPlanItemBacnetCalendar)
            {
               ret = IXRIRIO.TimeprogrammEditor.Dlg.BACnetEditCAL(uiBACnetID, strName, strDescription, 
                    ref strDateList);
            }
            else if (kenner == IDKenner.Kenner_CSaGPFbPlanItemBacnetSchedule)
            {
                ret = IXRIRIO.TimeprogrammEditor.Dlg.BACnetEditZPGM(uiBACnetID, strName, strDescription,
                       ref strEffectivePeriod,
                       ref strWeeklySchedule, ref strExceptionSchedule, ref strScheduleDefault,
                       tabCalendarName, tabCalendarDateList);
            }

            return ret;
        }
        #endregion
    }
}
