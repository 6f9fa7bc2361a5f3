/*
 * Receives global messenger notifications on the main form and keeps the top menus up to date as
 * they open. ClientMessengerNotify first moves the call onto the UI thread when asked to, then
 * branches on the event hint. Depending on the hint it updates toolbar images, the status bar and
 * the progress bar, sets online mode, switches between the process and hardware views, reloads the
 * project, copies project timeouts into Registry.Daten, or starts imports. OnStartPopupMenu runs
 * when a top menu opens and recomputes the text, visibility and enabled state of that menu's
 * items. Both methods read the same shared state: Globals.OnlineBetrieb and Globals.OnlineRequest,
 * Registry.Daten.GProProp.CurrentConfigState, the open XAML edit tabs in m_TabEditXamlVecGraphic
 * and the list panel m_ListPanelFrm.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Timer = System.Timers.Timer;
using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.Datentypen;
using IXRIRIO.GrafPro.Socket;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.Import65xx;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.E33_Utils.GrafPro.Interface;
using IXRIRIO.E33_Utils.Exception;
using IXRIRIO.E33_Utils.EventLog;
using Northwoods.Go;
using ICSharpCode.SharpZipLib.Zip;
using System.ComponentModel;
using IXRIRIO.GrafPro.GProPDFUtils;
using SaInterface;

namespace GrafPro2
{
	// ****************************************************************************************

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

        // ------------------------------------- IMessengerNotify Members   ------------------------------

        /// <summary>
        /// Callback des Global-Messengers
        /// </summary>
        public UInt32 ClientMessengerNotify(object source, SaPlugInEventArgs args, bool bUseInvokeRequired)
        {
            // When the caller asks for marshalling and we are off the UI thread, the method calls
            // itself through Invoke with the same three arguments. The nested call then sees
            // InvokeRequired as false and takes the else branch. Invoke is synchronous, so this
            // call returns only after the UI thread has handled the hint. The nested result is
            // discarded, and 0 is returned below in either case.
            if (bUseInvokeRequired && InvokeRequired)
                Invoke(new GpMessengerClient.MessengerNotifyDelegate(this.ClientMessengerNotify), new object[] { source, args, bUseInvokeRequired });
            else
            {
                // Each hint is handled independently. Any hint not listed falls into default and
                // is ignored.
                switch (args.Hint)
                {
                    // The two text editor hints only swap the image of the system start tool
                    // button. A language text is being added in one case and a text is being
                    // edited in the other.
                    case EventHint.Texteditor_AddLangText:
                        toolBtnSysStart.Image = ImageLib.GetInstanceImage("24_transform.png");
                        break;
                    case EventHint.Texteditor_EditText:
                        toolBtnSysStart.Image = ImageLib.GetInstanceImage("24_transform_I.png");
                        break;
                    // Both hints share one handler through case fall-through. Whether Load has
                    // finished or the editor needs focus back, StartProg_Elapsed is run.
                    case EventHint.SplashSetTitelHide: // raised (async) at the end of Load: second start phase
                    // Hint, um z.B. beim Displayview wieder den Fokus auf den Editor zu bekommen bei
                    // Klick auf das PG-Icon-Toolbutton.
                    case EventHint.WorkSpace_PutFocus_OnEditor:
                        StartProg_Elapsed();
                        break;
                    // A payload that is null or not a string is ignored, so the status bar keeps
                    // its current text.
                    case EventHint.Application_UpdateStatusMessage:
                        // Durchreichen der Statusmeldung in die Statusbar
                        if (args.Daten != null && args.Daten is String)
                            WriteStatusMessage((String)args.Daten);
                        break;
                    // The bar state is taken from args.ID and the value from Daten. Daten must be
                    // a boxed int, otherwise nothing happens.
                    case EventHint.Application_SetProgressBarState:
                        if (args.Daten != null && args.Daten is int)
                            InitProgressBar(args.ID, (int)args.Daten);
                        break;
                    case EventHint.Application_UpdateProgressBar:
                        // The percentage travels in args.ID, not in Daten. For example, ID = -1
                        // resets the bar and ID = 40 sets it to 40. In both cases an optional
                        // string in Daten is then written to the status bar.
                        int iPBpercent = args.ID;
                        if (iPBpercent < 0)
                        {
                            ResetProgressBar();
                        }
                       else
                       {
                            SetProgressBar(iPBpercent);
                       }
                        object o = args.Daten;
                        if (o != null && o is string)
                            WriteStatusMessage((String)o);
                        break;

                    // Brings the main form to the foreground on request from another component.
                    case EventHint.Application_Activate:
                        Activate();
                        break;

                    // A changed system profile can change whether the commissioning tool button
                    // applies and whether hardware is still associated with the process model.
                    // Both are re-evaluated here.
                    case EventHint.DataManager_SysProfile_Changed:
                        UpdateInbetriebnahmeToolButton();
                        CheckAssocHWtoPM();
                        break;

                    case EventHint.DataManager_SubChanged://--> neu 2.0.10.0
                        {
                            // Only SaSubHint payloads are inspected, and only two sub-hints are
                            // acted on. HwObjDeleted receives Daten through an "as" cast, so a
                            // payload of another type arrives there as null.
                            if (args.Daten != null && args.Daten is SaSubHint)
                            {
                                SaSubHint shint = (SaSubHint)args.Daten;
                                if (shint.Hint == SubHint.Changed_Modbus_EA_Daten)
                                    EaChanged(shint);
                                else if (shint.Hint == SubHint.Changed_Hw_Zuordnung_deleted)
                                    HwObjDeleted(shint.Daten as HelperDeleteHwZuordnung);
                            }
                        }
                        break;

                    // Only an XML_ModbusGeraet payload is passed on, to update the Modbus station
                    // number.
                    case EventHint.DataManager_ModbusGeraet_Changed:
                    {
                        if (args.Daten != null && args.Daten is XML_ModbusGeraet)
                        {
                            ModbusStationsNrChanged((XML_ModbusGeraet)args.Daten);
                        }
                     }
                     break;

                    // This hint is accepted but deliberately triggers no action.
                    case EventHint.DataManager_Funktionscode_Changed:
                        break;

                    // Online objects are refreshed for every measured-value change. The online
                    // status display is only re-applied with the current global status when Daten
                    // is the boxed value true.
                    case EventHint.DataManager_Messwert_Changed:
                        UpdateOnlineObjects();
                        if (args.Daten != null && args.Daten is bool)
                        {
                              if ((bool)args.Daten)
                                  OnlineStatus(Globals.OnlineStatus, true);
                        }
                        break;

                    // The switch is skipped when the config state string already names the target
                    // group. This prevents reloading the view that is already shown. The same
                    // check guards the HW switch below.
                    case EventHint.FormManager_SwitchPM:
                        if (Registry.Daten.GProProp.CurrentConfigState != "PM-Group")
                            SwitchToPm(args.Daten);
                        break;

                    case EventHint.FormManager_SwitchHW:
                        if (Registry.Daten.GProProp.CurrentConfigState != "HW-Group")
                            SwitchToHw(args.Daten);
                        break;

                    case EventHint.FormManager_BACnetActiv:
                        m_ListPanelFrm.BACnetActivFlagChanged();
                        break;

                    case EventHint.FormManager_SetOnlineMode:
                        // Setzen des OnlineMode z.B. nach der Anfrage des Passwortes für das
                        //  Laden von Daten in eine SPS, sonst bleibt der OnlineRequest gesetzt
                        //  und diese Anfrage würde oft hintereinander kommen
                        if (Globals.OnlineRequest)
                        {
                            // This only acts while a request is pending. The slow status polling
                            // interval is restored first, then the flag is cleared before
                            // OnlineMode(true). A repeated hint then finds OnlineRequest false and
                            // does nothing.
                            CpuConnectionManager.ModulConnectionManager.StatusRequestTimeInMS = m_uiSlowStatusRequest;
                            Globals.OnlineRequest = false;
                            OnlineMode(true);
                        }
                        break;

                    // Opens the system start dialog on request from another component.
                    case EventHint.FormManager_DoSystemstart:
                        MakeDlgSystemstart();
                        break;

                    // Anzeige online Verbindungen FBView rechts unten
                    //       Infoanzeige "Ethernet"
                    case EventHint.DataManager_OnlineVerbindungAngelegt:
                        // Shows the online connection indicator in the status strip once a
                        // connection has been created.
                        toolStripSignalOnlineEx1.Visible = true;
                        break;

                    // Sperre Kommunikation Slot-FB
                    case EventHint.InbetriebnahmeView_Pausetime_Changed:
                        // Hashtable mit SaObjChangeEvent + Objekte
                        System.Collections.Hashtable htParam = args.Daten as System.Collections.Hashtable;
                        // Daten must be a Hashtable holding an SaObjChangeEvent under the key
                        // "KommSperre", otherwise the hint is ignored. Every CPU in
                        // HwInfo.CpuListe whose ID equals evt.IdCpu has its ping timeout and
                        // communication lock pushed to the connection manager, keyed by its
                        // station.
                        if (htParam != null && htParam.ContainsKey("KommSperre"))
                        {
                            SaObjChangeEvent evt = htParam["KommSperre"] as SaObjChangeEvent;

                            List<CpuInfo> cpuliste = HwInfo.CpuListe;
                            foreach (CpuInfo inf in cpuliste)
                            {
                                if (inf.ID == (int)evt.IdCpu)
                                {
                                    CpuConnectionManager.ModulConnectionManager.SetPingTimeout(inf.Station, inf.PingTimeout);
                                    CpuConnectionManager.ModulConnectionManager.SetCommStatusConnectionSocket(inf.Station, inf.KommSperre);
                                }
                            }

                        }
                        break;
                    // HMI
                    case EventHint.InbetriebnahmeView_UpdatePagesSharedView:
                        // Asks the list panel to refresh the pages of the shared HMI view.
                        m_ListPanelFrm.UpdatePagesSharedView();
                        break;

                    // Restart GrafPro EinstellungsParameter
                    //       Daten enthält ID der betroffenen Anlage
                    case EventHint.ProjektSwitchOnRestart:
                        // The Anlage reference is kept before closing, so its path and name are
                        // still available for reopening. The project is saved raw, closed, and
                        // reopened from ProjektPfad + "\" + Name + ".xml". For example, C:\Proj
                        // and Plant1 give C:\Proj\Plant1.xml. The connection manager is then
                        // updated for the reloaded project.
                        Anlage anlage = Daten.CurrentProjekt;
                        // Anlage speichern
                        anlage.SaveDsRaw();
                        menuFileClose_Click(true, null);
                        var projFile = anlage.ProjektPfad + "\\" + anlage.Name + ".xml";
                        ProgFileOpen(projFile);
                        UpdateConnectionManager();
                        break;
                    // Copies the project-specific communication settings from the project info
                    // properties into Registry.Daten. The command and table timeouts are
                    // overwritten every time. The four TCP socket settings are compared first,
                    // because a change to them needs the sockets reconfigured. Any exception
                    // raised in this block is converted and written to the error log instead of
                    // propagating into the messenger.
                    case EventHint.DataManager_Anlage_ProjektSpezifischeDaten_Changed:
                        try
                        {
                            SaProjektInfo pInfo = Globals.ProjektInfo as SaProjektInfo;
                            Func.CHECK(pInfo == null, 20550, "ClientMessengerNotify(IXRIRIO.E33_Utils.GrafPro.EventHint.DataManager_Anlage_ProjektSpezifischeDaten_Changed) fails");
                            // The cycle value is converted to an unsigned int and then widened to
                            // ulong, which is the type of the registry field.
                            Registry.Daten.ConM_RequestDPCycle = (ulong)GpConvert.ToUInt(pInfo.GetEigenschaft("ConM_RequestDPCycle").Wert);
                            Registry.Daten.CmdM_SendCmdTimeout = GpConvert.ToUInt(pInfo.GetEigenschaft("CmdM_SendCmdTimeout").Wert);
                            Registry.Daten.DpM_SendCmdTimeout = GpConvert.ToUInt(pInfo.GetEigenschaft("DpM_SendCmdTimeout").Wert);
                            Registry.Daten.DpM_WriteCmdTimeout = GpConvert.ToUInt(pInfo.GetEigenschaft("DpM_WriteCmdTimeout").Wert);
                            Registry.Daten.Para_WriteCmdTimeout = GpConvert.ToUInt(pInfo.GetEigenschaft("Para_WriteCmdTimeout").Wert);
                            Registry.Daten.ZP_ReadCmdTimeout = GpConvert.ToUInt(pInfo.GetEigenschaft("Zp_ReadCmdTimeout").Wert);
                            Registry.Daten.SymTab_Timeout = GpConvert.ToUInt(pInfo.GetEigenschaft("SymTab_Timeout").Wert);
                            Registry.Daten.DynSymTab_Timeout = GpConvert.ToUInt(pInfo.GetEigenschaft("DynSymTab_Timeout").Wert);
                            Registry.Daten.SarTab_Timeout = GpConvert.ToUInt(pInfo.GetEigenschaft("SarTab_Timeout").Wert);
                            Registry.Daten.SyncSymTab_Timeout = GpConvert.ToUInt(pInfo.GetEigenschaft("SyncSymTab_Timeout").Wert);
                            Registry.Daten.UpLoadSymTab_Timeout = GpConvert.ToUInt(pInfo.GetEigenschaft("UpLoadSymTab_Timeout").Wert);
                            // The FTP timeout is converted with ToInt, a signed conversion, unlike
                            // the unsigned timeouts above.
                            Registry.Daten.FTPtransmission_Timeout = GpConvert.ToInt(pInfo.GetEigenschaft("FTPtransmissionTimeout").Wert);
                            // This becomes true as soon as any one of the four socket values
                            // differs from the value stored in the registry.
                            bool bSocketChanged = false;
                            int iSocketSendTimeout     = GpConvert.ToInt(pInfo.GetEigenschaft("TcpSocketSendTimeout").Wert);
                            int iSocketReceiveTimeout  = GpConvert.ToInt(pInfo.GetEigenschaft("TcpSocketReceiveTimeout").Wert);
                            int iSocketSendBuffSizeKB  = GpConvert.ToInt(pInfo.GetEigenschaft("TcpSocketSendBuffSizeInKB").Wert);
                            int iSocketReceiveBuffSizeKB = GpConvert.ToInt(pInfo.GetEigenschaft("TcpSocketReceiveBuffSizeInKB").Wert);
                            // Each socket value is written back only when it differs. For example,
                            // a receive timeout changing from 5000 to 8000 sets the flag, while
                            // equal values leave it false.
                            if (Registry.Daten.TcpSocketSendTimeout != iSocketSendTimeout)
                            {
                                Registry.Daten.TcpSocketSendTimeout = iSocketSendTimeout;
                                bSocketChanged = true;
                            }
                            if (Registry.Daten.TcpSocketReceiveTimeout != iSocketReceiveTimeout)
                            {
                                Registry.Daten.TcpSocketReceiveTimeout = iSocketReceiveTimeout;
                                bSocketChanged = true;
                            }
                            if (Registry.Daten.TcpSocketSendBuffSizeInKB != iSocketSendBuffSizeKB)
                            {
                                Registry.Daten.TcpSocketSendBuffSizeInKB = iSocketSendBuffSizeKB;
                                bSocketChanged = true;
                            }
                            if (Registry.Daten.TcpSocketReceiveBuffSizeInKB != iSocketReceiveBuffSizeKB)
                            {
                                Registry.Daten.TcpSocketReceiveBuffSizeInKB = iSocketReceiveBuffSizeKB;
                                bSocketChanged = true;
                            }

                            // The socket configuration of the CPU connection manager is rebuilt
                            // only when at least one socket setting actually changed. A single
                            // call covers any number of changed values.
                            if (bSocketChanged)
                            {
                                CpuConnectionManager cpuManager = Globals.ModulConnectionManager as CpuConnectionManager;
                                Func.CHECK(cpuManager == null, 20550, "ClientMessengerNotify(IXRIRIO.E33_Utils.GrafPro.EventHint.DataManager_Anlage_ProjektSpezifischeDaten_Changed) fails");
                                cpuManager.UpdateSocketCfg(this);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Converts the exception to a GPException so the event log can record
                            // it in its own format.
                            GPException gpException = GPException.CastException(ex);
                            // log error but do nothing else (mainly used to avoid GrafPro-crashes)
                            IXRIRIO.E33_Utils.EventLog.SaEventLog.Do.WriteToErrLog(MethodBase.GetCurrentMethod(),gpException);
                        }
                        break;

                    // Shows the list panel form as an MDI child. Plugin_Hide below hides it again.
                    case EventHint.Plugin_Show:
                        m_ListPanelFrm.ShowMdi();
                        break;

                    case EventHint.Plugin_Hide:
                        m_ListPanelFrm.HideMdi();
                        break;

                    // Each of the three import hints needs GrafKonImportData in Daten. A payload
                    // of any other type is ignored without an error.
                    case EventHint.Import_65xx_Hmi_Object:
                        GrafKonImportData gkdFbsHmi = args.Daten as GrafKonImportData;
                        if (gkdFbsHmi != null)
                                DoImportFBs(gkdFbsHmi);
                        break;

                    case EventHint.Link_NodesList_Hmi_Object:
                        GrafKonImportData gkdLinkListHmi = args.Daten as GrafKonImportData;
                        if (gkdLinkListHmi != null)
                                DoLinkNodeList(gkdLinkListHmi);
                        break;

                    case EventHint.EALink_New_Model_Hmi_Object:
                        GrafKonImportData gkdEaModelHmi = args.Daten as GrafKonImportData;
                        if (gkdEaModelHmi != null)
                            DoImportEALinkList(gkdEaModelHmi);
                        break;
                    default:
                        break;
                }
            }
            // 0 is returned on every path, including after the call was re-dispatched through
            // Invoke.
            return 0;
        }

        // ------------------------ Funktion, die beim Öffnen eines TopMenu-Items aufgerufen wird ------------------------

        /// <summary>
        /// Aktualisiert die Einträge eines TopMenu-Items beim Öffnen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void OnStartPopupMenu(object sender, EventArgs e)
        {

            // Only ToolStripMenuItem senders are handled. The top menu is identified by comparing
            // its Text with the localized resource string, so the comparison depends on the
            // current language texts.
            ToolStripMenuItem mnu = sender as ToolStripMenuItem;
            if (mnu != null)
            {
                String projName = "";
                String currentView = "";
                // Fills the current view code and the project name. An empty project name means no
                // project is open. Online objects are refreshed before the online flags are
                // evaluated below.
                GetCurrentAnlageName(ref currentView, ref projName);
                UpdateOnlineObjects();

                // The project menu addresses its entries by fixed positions in DropDownItems. The
                // indices used here must match the order of the items in the menu.
                if (mnu.Text == LangUtils.Manager["GrafPro.TopMenuAnlage"])
                {
                    bool bCurrentProjektOpened = (projName != "");

                    // user must not be allowed to close, save or save "as" any project which contains edited XAML-graphic(s) which are not yet closed!
                    bool bTabXamlEditingInProgress = (m_TabEditXamlVecGraphic.Count > 0);

                    // Items 0 and 1 are enabled only when offline, with no XAML graphic tab open
                    // for editing and no pending online request.
                    mnu.DropDownItems[0].Enabled = mnu.DropDownItems[1].Enabled
                        = !Globals.OnlineBetrieb  && !bTabXamlEditingInProgress && !Globals.OnlineRequest;

                    // Close
                    mnu.DropDownItems[3].Text = LangUtils.Manager["GrafPro.MenuSchliessen"]
                                                + " [" + projName + "]";
                    mnu.DropDownItems[3].Visible = bCurrentProjektOpened;
                    // keep "Close"-button disabled during OnlineBetrieb
                    mnu.DropDownItems[3].Enabled = !Globals.OnlineBetrieb && !bTabXamlEditingInProgress && !Globals.OnlineRequest;
                    // The project name is stored on the Close item so that its command knows which
                    // project it acts on. The Save item is handled the same way below.
                    SetTagMenuCmd(mnu.DropDownItems[3], projName);

                    // Save (no context dependency)
                    mnu.DropDownItems[4].Text = LangUtils.Manager["GrafPro.MenuSpeichern"]
                                                + " [" + projName + "]";
                    mnu.DropDownItems[4].Visible = bCurrentProjektOpened;
                    SetTagMenuCmd(mnu.DropDownItems[4], projName);

                    // Save as
                    string strSave = LangUtils.Manager["GrafPro.MenuSpeichernUnter"];
                    // The $arg1$ placeholder in the localized text is replaced with the bracketed
                    // name. For example, project Plant1 inserts "[Plant1]" where $arg1$ stood.
                    mnu.DropDownItems[5].Text = strSave.Replace("$arg1$", "[" + projName + "]");
                    mnu.DropDownItems[5].Visible = bCurrentProjektOpened;
                    // During OnlineBetrieb it is allowed to save as <=> new version of project
                    mnu.DropDownItems[5].Enabled = !bTabXamlEditingInProgress;

                    // Separator after Save as
                    mnu.DropDownItems[6].Visible = bCurrentProjektOpened;

                    // ZIP Save
                    strSave = LangUtils.Manager["GrafPro.ZipSave"];
                    // The ZIP save entries use the same placeholder substitution. Like Save, they
                    // are only hidden when no project is open and are never disabled here.
                    mnu.DropDownItems[7].Text = strSave.Replace("$arg1$", "[" + projName + "]");
                    mnu.DropDownItems[7].Visible = bCurrentProjektOpened;

                    // ZIP Save as
                    strSave = LangUtils.Manager["GrafPro.ZipSaveAs"];
                    mnu.DropDownItems[8].Text = strSave.Replace("$arg1$", "[" + projName + "]");
                    mnu.DropDownItems[8].Visible = bCurrentProjektOpened;

                    // Separator after Zip Save as
                    mnu.DropDownItems[10].Visible = bCurrentProjektOpened;

                    // Items 9 and 12 are enabled when offline and no XAML tab is being edited.
                    // Unlike items 0, 1 and 3, a pending online request does not disable them.
                    mnu.DropDownItems[9].Enabled = 
                        mnu.DropDownItems[12].Enabled = !Globals.OnlineBetrieb && !bTabXamlEditingInProgress;
                }
                else if (mnu.Text == LangUtils.Manager["GrafPro.TopMenuBearbeiten"])
                {
                    // Trim is used here, so a name made only of blanks counts as no project. The
                    // other menus only compare with the empty string.
                    bool bWithProjekt = projName.Trim() != "";

                    Hashtable htMenuLookUp = new Hashtable();
                    // Collects the items below this top menu into a hashtable keyed by their
                    // resource key string. Each entry is set independently, so the unordered
                    // enumeration does not matter.
                    EnumMenusUnderTopMenue(htMenuLookUp, "GrafPro.TopMenuBearbeiten", menuStripTop.Items);
                    IDictionaryEnumerator EnuTop = htMenuLookUp.GetEnumerator();
                    while (EnuTop.MoveNext())
                    {
                        string        strName = (string)EnuTop.Key;
                        ToolStripMenuItem mmm = (ToolStripMenuItem)EnuTop.Value;

                        switch (strName)
                        {
                            case "GrafPro.MenuUndo":
                                mmm.Enabled = bWithProjekt && toolSplitBtnUndo.Enabled;
                                break;
                            case "GrafPro.MenuRedo":
                                mmm.Enabled = bWithProjekt && toolSplitBtnRedo.Enabled;
                                break;
                            // Select All is deliberately left in whatever state it already has.
                            case "GrafPro.MenuAllesSelektieren":
                                break;
                            case "GrafPro.Navi":
                                mmm.Enabled = bWithProjekt;
                                break;
                            case "GrafPro.MenuDatenpunkte":
                                mmm.Enabled = bWithProjekt;
                                break;
                            case "GrafPro.KopierenAusProjekt":
                                mmm.Enabled = !Globals.OnlineBetrieb && bWithProjekt;
                                break;
                            case "GrafPro.KopierenSelektierteObjekte":
                                // nur im LogikView verfügbar
                                bool bOk = false;
                                // Copying selected objects works only in the logic view, code "P".
                                // It needs a plan view with at least one selected object, and a
                                // project open while offline.
                                PlugInFormFbView.FrmPlanGoView fbView = GetCurrentPageForm() as PlugInFormFbView.FrmPlanGoView;
                                if (fbView != null && fbView.View != null)
                                    bOk = fbView.View.Selection.Count > 0;
                                mmm.Enabled = (!Globals.OnlineBetrieb && bWithProjekt && currentView == "P") && bOk;
                                break;
                            case "GrafPro.MenuBearbeitenDpkt":
                                mmm.Enabled = !Globals.OnlineBetrieb && bWithProjekt;
                                break;
                        }
                    }
                }
                else if (mnu.Text == LangUtils.Manager["GrafPro.TopMenuInbetriebnahme"])
                {
                    bool bWithProjekt = projName != "";
                    // Counts the current CPUs. cntG2 is the number of open XAML edit tabs. Both
                    // online operation and system start need at least one CPU and no such tab.
                    int cntCPU = CalcCurrentCPUs(); 
                    int cntG2 = m_TabEditXamlVecGraphic.Count;
                    Hashtable htMenuLookUp = new Hashtable();

                    EnumMenusUnderTopMenue(htMenuLookUp, "GrafPro.TopMenuInbetriebnahme", menuStripTop.Items);
                    IDictionaryEnumerator EnuTop = htMenuLookUp.GetEnumerator();
                    while (EnuTop.MoveNext())
                    {
                        string        strName = (string)EnuTop.Key;
                        ToolStripMenuItem mmm = (ToolStripMenuItem)EnuTop.Value;

                        switch (strName)
                        {
                            case "Onlinebetrieb":
                                mmm.Enabled = cntCPU > 0 && cntG2 < 1;
                                // The item's text and image switch so that it always offers the
                                // opposite of the current mode. While online it shows
                                // "Offlinebetrieb" with the offline image.
                                mmm.Text    = LangUtils.Translate(Globals.OnlineBetrieb ? "Offlinebetrieb" :  "Onlinebetrieb");
                                mmm.Image = ImageLib.GetInstanceImage(Globals.OnlineBetrieb ? "offline.bmp" :  "online.bmp");
                                break;
                            case "Systemstart":
                                mmm.Enabled = cntCPU > 0 && cntG2 < 1;
                                break;
                            case "HW.MenueProfilExport":
                            case "HW.MenueProfilImport":
                            case "HW.MenueParaExport":
                            case "HW.MenueParaImport":
                                mmm.Enabled = !Globals.OnlineBetrieb && bWithProjekt;
                                break;
                        }
                    }
                }
                else if (mnu.Text == LangUtils.Manager["GrafPro.TopMenuAnsicht"])
                {
                    // Item 0 always offers the model that is not currently shown, with a TALtag
                    // holding the matching resource key. In any other config state item 0 keeps
                    // its previous text.
                    if (Registry.Daten.GProProp.CurrentConfigState == "PM-Group")
                    {
                        mnu.DropDownItems[0].Text  = LangUtils.Manager["GrafPro.MenuAnsichtHardwareModell"];
                        mnu.DropDownItems[0].Tag   = new TALtag("GrafPro.MenuAnsichtHardwareModell");
                        mnu.DropDownItems[0].Image = ImageLib.GetInstanceImage("16_gears");
                    }
                    else if (Registry.Daten.GProProp.CurrentConfigState == "HW-Group")
                    {
                        mnu.DropDownItems[0].Text = LangUtils.Manager["GrafPro.MenuAnsichtProzessModell"];
                        mnu.DropDownItems[0].Tag  = new TALtag("GrafPro.MenuAnsichtProzessModell");
                        mnu.DropDownItems[0].Image = ImageLib.GetInstanceImage("16_cubes");
                    }
                    // Items 4 to 8 and item 10 are enabled only in the editing views "P" and "V".
                    // Item 9 is not touched here.
                    bool bEditingState = (currentView == "P" || currentView == "V");
                    int ix = 4;
                    mnu.DropDownItems[ix].Enabled      = 
                        mnu.DropDownItems[ix+1].Enabled = 
                        mnu.DropDownItems[ix+2].Enabled = 
                        mnu.DropDownItems[ix+3].Enabled =  
                        mnu.DropDownItems[ix+4].Enabled = 
                        mnu.DropDownItems[10].Enabled   = bEditingState;
                }
                else if (mnu.Text == LangUtils.Manager["GrafPro.TopMenuExtras"])
                {
                    bool bWithProjekt = projName != "";

                    Hashtable htMenuLookUp = new Hashtable();
                    EnumMenusUnderTopMenue(htMenuLookUp, "GrafPro.TopMenuExtras", menuStripTop.Items);
                    IDictionaryEnumerator EnuTop = htMenuLookUp.GetEnumerator();
                    while (EnuTop.MoveNext())
                    {
                        string strName        = (string)EnuTop.Key;
                        ToolStripMenuItem mmm = (ToolStripMenuItem)EnuTop.Value;

                        switch (strName)
                        {
                            // This entry and Alle_DP_in_Liste_aufnehmen below are always hidden
                            // whenever the menu opens.
                            case "GrafPro.Revisionsdatenblock_Erzeugen":
                                mmm.Visible = false;
                                break;
                            case "GrafPro.Manage_Language_Database":
                            case "GrafPro.TcpIp_Journal_Anzeigen":
                            case "GrafPro.Trace_Kommunikation":
                            case "GrafPro.MenuExtraInheritNewPropSlotFb":
                            case "GrafPro.MenuExtraConvertToNewText":
                                // These developer entries are visible only with a project open and
                                // the registry DevelopFlag set.
                                mmm.Visible = bWithProjekt && Registry.Daten.DevelopFlag;
                                break;
                            case "GrafPro.Alle_DP_in_Liste_aufnehmen":
                                mmm.Visible = false;
                                break;
                            // These entries are always enabled, whatever the project or online
                            // state.
                            case "GrafPro.MenuExtraEinstellungen":
                            case "GrafPro.GrafPro.MenuExtraSpracheWaehlen":
                            case "GrafPro.FlagOnlineLabel":
                                mmm.Enabled = true;
                                break;
                            case "GrafPro.MenuExtProg":
                            case "GrafPro.Projektlaufwerk":
                            case "GrafPro.BibVerzeichnis":
                                // These entries change program or library paths, so they are
                                // available only offline, even without a project.
                                mmm.Enabled = !Globals.OnlineBetrieb;
                                break;
                            case "GrafPro.MenuExtraIDStatus":
                            case "GrafPro.MenuExtraExport":
                            case "GrafPro.MenuExtraDimensionsliste":
                            case "GrafPro.MenuExtraErsatztextliste":
                            case "GrafPro.Konsistenzprüfung":
                            case "GrafPro.MenuExtraPasswortManager":
                            case "GrafPro.MenuExtraTimeout":
                            case "GrafPro.MenuExtraQV":
                                // These project tools need an open project and offline mode.
                                mmm.Enabled = bWithProjekt && !Globals.OnlineBetrieb;
                                break;
                            case "GrafPro.MenuExtraModbusGeraete":
                                mmm.Enabled = (projName != "") && !Globals.OnlineBetrieb;
                                break;
                            case "GrafPro.MenuExtraWebCtrl":
                                // The web control entry is shown only when a project is open and
                                // web control properties exist. Otherwise it is hidden, not just
                                // disabled.
                                if (bWithProjekt && Globals.WebCtrlProperties != null)
                                {
                                    mmm.Visible = true;
                                    mmm.Enabled = true;
                                }
                                else
                                    mmm.Visible = false;
                                break;
                            case "GrafPro.MenuExtraModbusSlave":
                                // if there is at least one device with modbus-slave-function -> enable the modbus-slave dialog
                                int ctSlaves = 0;
                                try
                                {
                                    CpuInfoList lst = new CpuInfoList();
                                    foreach (CpuInfo infos in lst.CpuListe)
                                    {
                                        if (infos.ModbusSlave)
                                            ctSlaves++;
                                    }
                                }
                                catch(Exception)
                                {
                                    ctSlaves = 0;
                                }
                                mmm.Enabled = (ctSlaves > 0);
                                break;
                            case "GrafPro.MenuExtraUpdateFirmware":
                                mmm.Enabled = (projName != "") && !Globals.OnlineBetrieb;
                                break;
                        }

                    }
                }
                else if (mnu.Text == LangUtils.Manager["GrafPro.TopMenuDokumentation"])
                {
                    // Get current project:
                    Anlage bsa = Daten.CurrentProjekt;

                    // With no current project, every documentation entry and all of its
                    // sub-entries are disabled recursively.
                    if (bsa == null)
                    {
                        // if no project open
                        // -> disable all Menuitems!
                        foreach (ToolStripDropDownItem tsddi in mnu.DropDownItems)
                        {
                            CCommonFormFunctions.recursiveEnableOrDisableToolstripDropDownItem(tsddi, false);
                        }
                    }
                    else
                    {
                        //Check if Modbus/BACnet/Schedule is present in project.
                        //if not, disable the entries 
                        int ctModbus = CCommonFormFunctions.countModbusDevicesInProject();
                        // The device counts and object lists are collected once before the loop,
                        // so each item is checked against the same snapshot.
                        int ctSlaves = CCommonFormFunctions.countModbusSlavesInProject();

                        List<IItemBACnetObject> listBACnet = bsa.BACnet.GetListAllBACnetObjects();
                        List<CSaGPItemSchedule> listSchedule = bsa.FbCfg.Schedule.GetListAllSchedule();
                        List<CSaGPItemVisuObjektEnum> lisVisuObjectsEnum = bsa.VISUAL_ENUM.GetListVisuObjects();
                        // Every item is first enabled recursively and then disabled again by
                        // whichever rule matches its localized text. As a result, stale disabled
                        // states from the previous opening never persist.
                        foreach (ToolStripDropDownItem tsddi in mnu.DropDownItems)
                        {
                            //Set all Menu Entries to enabled first:
                            CCommonFormFunctions.recursiveEnableOrDisableToolstripDropDownItem(tsddi, true);

                            //If so, disable the Menus
                            if (tsddi.Text == LangUtils.Manager["GrafPro.MenuDokumentationModbusDPListe"] 
                                && ctModbus == 0 
                                && ctSlaves == 0)
                            {
                                // The Modbus data point list is disabled only when the project has
                                // neither Modbus devices nor Modbus slaves. One of either keeps it
                                // enabled.
                                CCommonFormFunctions.recursiveEnableOrDisableToolstripDropDownItem(tsddi, false);
                            }
                            if (tsddi.Text == LangUtils.Manager["GrafPro.MenuDokumentationBACnet"] 
                                && listBACnet.Count == 0)
                            {
                                CCommonFormFunctions.recursiveEnableOrDisableToolstripDropDownItem(tsddi, false);
                            }
                            if (tsddi.Text == LangUtils.Manager["GrafPro.MenuDokumentationZeitprogrammUndKalenderliste"] 
                                && listSchedule.Count == 0)
                            {
                                CCommonFormFunctions.recursiveEnableOrDisableToolstripDropDownItem(tsddi, false);
                            }
                            if (tsddi.Text == LangUtils.Manager["GrafPro.MenuDokumentationParameterAquisitionList"] 
                                && Directory.Exists(DriveUtil.LogPfad()) == false)
                            {
                                // The parameter acquisition list depends on the log directory
                                // returned by DriveUtil.LogPfad existing on disk.
                                CCommonFormFunctions.recursiveEnableOrDisableToolstripDropDownItem(tsddi, false);
                            }
                            if(tsddi.Text == LangUtils.Manager["GrafPro.MenuDokumentationProzessview"]
                                && (lisVisuObjectsEnum == null
                                || !(lisVisuObjectsEnum.Count > 0)))
                            {
                                // The process view documentation is disabled when the
                                // visualization object list is null or empty.
                                CCommonFormFunctions.recursiveEnableOrDisableToolstripDropDownItem(tsddi, false);
                            }
                        }
                    }
                }

            }
        }
    }
}
