using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO; // StreamWriter

using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Threading;

using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.MSGrid;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.DbUtils;
using IXRIRIO.GrafPro.HwForms;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.Socket;
using IXRIRIO.GrafPro.SymTab;
using IXRIRIO.GrafPro.SymTab.Build;
using IXRIRIO.GrafPro.WmBibliothek;

namespace GrafPro2.Dlg
{
	public partial class FormParaExportFromStation : Form, IMessengerNotify
    {
        // zum Deaktivieren des SystemMenu-Close
        [DllImport("user32.dll")] private static extern int EnableMenuItem(IntPtr hMenu, int wIDEnableItem, int wEnable);
        /// <summary>
        /// With bRevert false this returns the form's current window menu, so EnableMenuItem can
        /// change the Close entry in place; EnableCloseDialog uses the two imports together.
        /// </summary>
        [DllImport("user32.dll")] private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);
        /// <summary>
        /// EnableCloseDialog passes MF_ENABLED or MF_GRAYED as the new state. No by-position flag
        /// is added, so SC_CLOSE is looked up as a command ID.
        /// </summary>
        internal const int MF_ENABLED  = 0x00000000;    // System-Menü ist aktiviert
		internal const int MF_GRAYED   = 0x00000001;    // System-Menü ist grau hinterlegt
        internal const int MF_DISABLED = 0x00000002;    // System-Menü ist deaktiviert 
		/// <summary>
		/// SC_CLOSE is the window menu's Close command, which also drives the X in the title bar,
		/// so graying it blocks that way of closing as well.
		/// </summary>
		internal const int SC_CLOSE    = 0xF060;        // hex-Wert zum Deaktivieren des Fenster-Close-Kreuzchens oben rechts

        // Spalten im Grid
        private const int COL_CHECK   = 0;
        /// <summary>
        /// PrepareGrid adds the cells in this order: 0 check box, 1 IP address, 2 communication
        /// state, 3 phase or result text, and a fifth cell that ThrdStartParaExportNotify fills
        /// with info text.
        /// </summary>
        private const int COL_IP      = 1;
        private const int COL_ONLINE  = 2;
        private const int COL_CONTROL = 3;

        #region Threadsave Variables and Classes

        // thread-save Variable
        private ThreadSafeVariablen m_tsVar = new ThreadSafeVariablen();		// Upload-State, Close-State

		// Sammlung der aktiven Upload-Threads (key = TCP-Handle) zur Kontrolle
		private System.Collections.Hashtable	m_tabActiveThreads	= new System.Collections.Hashtable();

		// Sammlung der Laufzeitdaten je Zeile im Grid
		private GridInfo						m_GridInfo			=	new GridInfo();
		
		#endregion

		// Messenger-Client
		private GpMessengerClient				m_mCli				= null;	

		// Stationsstatus (online, offline, Kommstörung, ...)
		private HwAnlagenStatus					m_AnlagenStatus		= null;

		/// <summary>
		/// Used to load the project in the Load handler and shown in the dialog title by
		/// PrepareGrid.
		/// </summary>
		private string							m_strAnlagenName	= "";		// Anlagenname

        /// <summary>
        /// Loaded in the Load handler. Its SelectCpuToUpload set decides which check boxes
        /// PrepareGrid ticks at the start.
        /// </summary>
        private Anlage                          m_anl               = null;

        /// <summary>
        /// Created fresh in Load. PrepareGrid builds rows from it, and btnParaExport_Click maps
        /// checked station numbers back to CpuInfo entries through FindCpu.
        /// </summary>
        private CpuInfoList                     m_CpuInfoList       = null;

        /// <summary>
        /// Offered as the start value of the IP dialog and replaced after each confirmed entry, so
        /// the next single-station export suggests the last address used.
        /// </summary>
        private string                          m_LastIpAdress      = "0.0.0.0";

        /// <summary>
        /// Milliseconds that the reply polling in RequestParameterFromStation and
        /// ReadSymTabFromStation waits. Each poll adds 100, so 10000 allows about 100 polls before
        /// error 20703 is raised.
        /// </summary>
        private uint                            m_uiWaitResponse    = 10000;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public FormParaExportFromStation(string strAnlagenName)
		{
            m_strAnlagenName = strAnlagenName;

			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			InitializeComponent();

            // Sprache zur Anwendung bringen
            LangUtils.Manager.initForm(this);
			
			// Assigned after LangUtils.Manager.initForm, so this translation is the text the
			// button keeps.
			btnParaExportSingleStation.Text = LangUtils.Translate("ParaExportSingleStation.Text"); 

			// ------- eigene Initialisierung -------------------
			//
			SaPluginInterface.IProjektDaten pd = IXRIRIO.E33_Utils.GrafPro.Globals.AppForm as SaPluginInterface.IProjektDaten;
            // Requires Globals.AppForm to implement IProjektDaten; otherwise pd is null and the
            // constructor throws. The registry timeout read here replaces the 10000 ms default for
            // reply polling.
            m_uiWaitResponse = pd.RegDaten.CmdM_SendCmdTimeout;

        }// FormParaExportFromStation

        #region Thread überwacht CloseBtn

        /// <summary>
        /// Runs every 500 ms while enabled. btnParaExport_Click starts it and FormClosed stops it.
        /// </summary>
        private void timObserveCancelBtn_Tick(object sender, EventArgs e)
        {
            // Close sperren, solange noch ein Export läuft
            uint uiVal = m_tsVar.UploadCounterValue();
			// The upload counter is raised by each export thread while it works. With two exports
			// running the value is 2, so the Close button and the window menu Close stay disabled
			// until both have decremented it.
			EnableCloseDialog(uiVal == 0);
        }

        #endregion

        #region Thread überwacht die verstrichene Zeit seit dem Update-Start

		/// <summary>
		/// Set when the multi-station export starts. The single-station path does not set it or
		/// start the elapsed-time timer.
		/// </summary>
		private DateTime m_dtStartUpdate;

        private void timElapsedUpdateTime_Tick(object sender, EventArgs e)
        {
			// TimeSpan.Minutes is only the minute part. For example, 75 s gives Minutes 1 and
			// Seconds 15, so FwUpdate_M11 is filled with "1" and "15". Under a minute, only the
			// seconds go to FwUpdate_M12.
			DateTime dtNow	= DateTime.Now;
			TimeSpan ts		= dtNow.Subtract(m_dtStartUpdate);
			if (ts.Minutes > 0)
				toolStripElapsedUpdateTime.Text = LangUtils.Translate("FwUpdate_M11", ts.Minutes.ToString(), ts.Seconds.ToString());
			else
				toolStripElapsedUpdateTime.Text = LangUtils.Translate("FwUpdate_M12", ts.Seconds.ToString());
        }

        #endregion
		
		private void FormParaExportFromStation_Load(object sender, EventArgs e)
        {
			// Zeitmessung zum Laden des Formulars
			IXRIRIO.E33_Utils.Timer.Stopwatch sw = new IXRIRIO.E33_Utils.Timer.Stopwatch();
			// Measures how long Load takes. The split time is written to the debug trace at the
			// end of the method.
			sw.Start();

            // Looks up the project by the name passed to the constructor. PrepareGrid needs it for
            // the preselection of stations.
            m_anl = IXRIRIO.GrafPro.Daten.GetProjekt(m_strAnlagenName);

			m_CpuInfoList = new CpuInfoList();

			// Stationsstatus (online, offline, Kommstörung, ...)
			m_AnlagenStatus = Globals.AnlagenStatus as HwAnlagenStatus;
			// The status object is global. Init is called here before PrepareGrid, which reads
			// module states through GetModulStatus for every row.
			m_AnlagenStatus.Init();

			// Grid vorbereiten
			PrepareGrid();

            // Globales Handling wieder einschalten
            if (m_mCli == null)
				m_mCli = Globals.GrafProMessenger.CreateClient(this);

            // Online-Status
            Globals.OnlineStatus = true;
            // Marks the application as online and broadcasts the change, so station status
            // notifications can reach ClientMessengerNotify while the dialog is open.
            HwMsgUtils.SendMessage(EventHint.UI_ONLINE_STATUS, true);

			IXRIRIO.E33_Utils.Trace.GProTraceMsg.Debug.Send("FormParaExportFromStation_Load" + " - " + sw.GetSplitTimeInMilliseconds().ToString("f3") + " [ms]");
        }

        /// <summary>
        /// Runs after closing is no longer cancelled. It stops the close observer, resets the
        /// online flag set in Load and releases the messenger client.
        /// </summary>
        private void FormParaExportFromStation_FormClosed(object sender, FormClosedEventArgs e)
        {
            timObserveCancelBtn.Enabled = false;

            // Online-Status
            Globals.OnlineStatus = false;
            HwMsgUtils.SendMessage(EventHint.UI_ONLINE_STATUS, true);

            // Messenger-Client beenden
            if (m_mCli != null)
            {
                // Terminate ends the status notifications to this form. The field is then set to
                // null, so a later Load would create a new client.
                m_mCli.Terminate();
                m_mCli = null;
            }
        }

		// Check ob Updates noch aktiv sind
        private void FormParaExportFromStation_FormClosing(object sender, FormClosingEventArgs e)
        {
			// Checks the thread table, not the upload counter. An entry exists from before
			// Thread.Start until the OK or ERR callback removes it.
			bool bAlive = IsUpdateThreadActive();
			if (bAlive)
			{
                // Yes starts waiting for the threads to finish. No simply keeps the dialog open.
                // Closing is cancelled in both cases.
                DialogResult res = MessageBox.Show(LangUtils.TranslateMsgBoxText("MSG_FwUpdate_1"), LangUtils.Translate("FwUpdate_M2"), MessageBoxButtons.YesNo);
                if (res == DialogResult.Yes)
                {
                    IXRIRIO.E33_Utils.Trace.GProTraceMsg.Debug.Send("FormParaExportFromStation_FormClosing: Thread(s) aktiv => warte auf Thread-Terminierung");

                    // In the code shown, this flag is read only by the trace message at the end of
                    // ThrdStartParaExport.
                    m_tsVar.SetFlagClose(true);

                    OnWaitAllThreadsTerminate wait = new OnWaitAllThreadsTerminate(ThrdWaitAllTerminated);
                    // Delegate BeginInvoke runs ThrdWaitAllTerminated on a pool thread, so the UI
                    // thread stays free to process the completion callbacks that empty the table.
                    wait.BeginInvoke(null, null);

                    // Cancelled for now. ThrdWaitAllTerminated calls Close again later, and that
                    // second FormClosing finds the table empty (or cleared after timeout) and lets
                    // the form close.
                    e.Cancel = true;
                }
                else
                    e.Cancel = true;
            }
            else
			{
                // No export is registered, so the form closes without asking.
                IXRIRIO.E33_Utils.Trace.GProTraceMsg.Debug.Send("FormParaExportFromStation_FormClosing: kein Thread aktiv");
            }
		}

        #region Kontrolle Liste mit den CPU-Modulen

        //----------------------
        // eine Zelle wurde verändert
        //----------------------
        private void cmsGrid_cellValueChanged(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Any cell change, including ticking a check box, recounts the checked rows and
			// updates the export button.
			UpdateButton();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // Goes through FormClosing, so running exports are handled the same way as with the
            // window's own Close.
            this.Close();
        }

        //----------------------
        // Button Parameter-Export gedrückt
        //----------------------
        private void btnParaExport_Click(object sender, EventArgs e)
		{
            // Liste der Stationen, die exportiert werden sollen
            List<CpuInfo> listCPUs = new List<CpuInfo>();

            // Liste aller markierter Stationen auf die CheckBox selektiv einlesen
            foreach (RowInfoFwUpdate rui in m_GridInfo.Values)
            {
                // Every row's RowInfoFwUpdate is checked, but only ticked check boxes in cell 0 go
                // into the export list.
                if (rui != null)
                {
                    CGridCheckBoxCell cell = rui.m_Row.cells[0] as CGridCheckBoxCell;
                    if (cell != null)
                    {
                        if (cell.Value == true)
                        {
                            // nur markierte Stationen in Liste aufnehmen die auch in der Projektkonfiguration enthalten ist
                            CpuInfo cpuInfo = m_CpuInfoList.FindCpu(rui.m_uiStation);
                            // Stations not found in the current CPU list are dropped. If no
                            // checked row resolves, nothing below runs.
                            if (cpuInfo != null)
                                listCPUs.Add(cpuInfo);
                        }
                    }
                }
            }//foreach

            // es wird min. 1 Station exportiert
            if (listCPUs.Count > 0)
            {
                // Observer starten, der den CloseBtn sperrt
                timObserveCancelBtn.Enabled = true;

                // The start time feeds timElapsedUpdateTime_Tick. The interval is set again here
                // to 1000 ms, the same value the designer sets.
                m_dtStartUpdate = DateTime.Now;
                timElapsedUpdateTime.Interval = 1000;
                timElapsedUpdateTime.Enabled = true;

                // Registers and starts one thread per station. Each station ends up in
                // m_tabActiveThreads, which UpdateButton checks next.
                DoStartParameterExport(listCPUs);

                // With threads now registered, UpdateButton counts no checked rows and disables
                // the export button until the table is empty again.
                UpdateButton();
            }// if(listCPUs.Count > 0)

        }//btnParaExport_Click

        //----------------------
        // Button Parameter-Export einer Station gedrückt
        //----------------------
        private void btnParaExportSingleStation_Click(object sender, EventArgs e)
        {
            FormIpAdr dlg = new FormIpAdr(m_LastIpAdress);
            dlg.Text = LangUtils.Translate("ParaExport.DlgTxt1");
            // The dialog result is read from DlgResult, not from the return value of ShowDialog.
            dlg.ShowDialog();
            if (dlg.DlgResult == DialogResult.OK)
            {
                // The address is kept even if the ping below fails, so the next dialog shows it
                // again.
                m_LastIpAdress = dlg.IpAdresse;

                // Key 0 marks an export by IP address. ThrdStartParaExport and
                // AnalyzeSymTabAndRequestPara then use the FTP paths, the notify method shows
                // message boxes for it, and because the key is 0 only one such export can be
                // registered at a time.
                uint uiLogAddrUnique = 0;

                // If the station does not answer within 3000 ms, the click ends with no message.
                if (HwKommUtil.PingTest(m_LastIpAdress, 3000))
                {
                    DateTime dtNow = DateTime.Now;

                    // Waits up to 5000 ms for the thread table. Worker callbacks hold it only
                    // briefly on the UI thread.
                    bool bResult = Monitor.TryEnter(m_tabActiveThreads, 5000);

                    if (bResult)
                    {
                        if (!m_tabActiveThreads.ContainsKey(uiLogAddrUnique))
                        {
                            Thread thrd = new Thread(new ParameterizedThreadStart(ThrdStartParaExport));
                            // The thread is registered before it starts, so its completion
                            // callback always finds the key it removes.
                            m_tabActiveThreads.Add(uiLogAddrUnique, thrd);

                            // UnixTimeStampModul
                            string strUnixTimeStampModul = "";

                            // Pfad
                            string strPathParaExport = IXRIRIO.E33_Utils.DriveUtil.ExportParaPfad(dtNow);

                            // The timestamp is left empty for the IP path. The path comes from
                            // ExportParaPfad for the current time.
                            thrd.Start(new ThrdData(strUnixTimeStampModul, uiLogAddrUnique, m_LastIpAdress, strPathParaExport, new OnCallNotify(this.ThrdStartParaExportNotify)));
                            // Abfrage, ob Thread gestartet wurde
                            bool bIsAlive = thrd.IsAlive;
                            // A thread that has already ended by now is dropped here. The
                            // completion callback checks ContainsKey, so removing it twice does no
                            // harm.
                            if (!bIsAlive)
                                m_tabActiveThreads.Remove(uiLogAddrUnique);

                            Monitor.Exit(m_tabActiveThreads);
                        }
                        else
                        {
                            // The monitor is released before the message box, so the box does not
                            // hold the table lock while it waits for the user.
                            Monitor.Exit(m_tabActiveThreads);
                            System.Windows.Forms.MessageBox.Show("ERROR-DoParaExportSingleStation - m_tabActiveThreads contains IpAdr");
                        }
                    }
                    else
                        System.Windows.Forms.MessageBox.Show("ERROR-DoParaExportSingleStation - Timeout Monitor.TryEnter (> 10s)");
                }//PingTest
            }//OK
        }//btnParaExportSingleStation_Click
        

        // --------------
        // Utilities
        // --------------

        //----------------------
        // Prüft ob irgendeine Station exportiert wird
        //----------------------
        private bool IsUpdateThreadActive()
		{
			bool	bActive	= false;
			bool	bResult		= Monitor.TryEnter(m_tabActiveThreads);
			// True when any export, multi-station or by IP, is still registered.
			bActive = (m_tabActiveThreads.Count > 0);
			Monitor.Exit(m_tabActiveThreads);
			
			return bActive;
		}

		//----------------------
        // Das Dialogfenster Schliessen, d.h.
        // sperrt das X in der oberen rechten Ecke des 
        // Dialogfenster und den Schliessen-Button
        //----------------------
        protected void EnableCloseDialog(bool bVal)
        {
            if (bVal)
            {
                // Re-enables both ways of closing together: the window menu Close (and with it the
                // title-bar X) and the Close button.
                EnableMenuItem(GetSystemMenu(this.Handle, false), SC_CLOSE, MF_ENABLED);
				btnClose.Enabled = true;
            }
            else
            {
                // MF_GRAYED shows Close as unavailable and blocks it. btnClose is disabled to
                // match.
                EnableMenuItem(GetSystemMenu(this.Handle, false), SC_CLOSE, MF_GRAYED);
				btnClose.Enabled = false;
            }
        }//EnableCloseDialog

        //----------------------------
        // Schaltet Export-Button frei und nur dann wenn mind. eine Station ausgewählt ist 
        //----------------------------
        private void UpdateButton()
		{
			int iNumSel = 0;
			// Waits up to 5000 ms for the thread table. On timeout iNumSel stays 0, so the button
			// is disabled after the message.
			bool bResult = Monitor.TryEnter(m_tabActiveThreads, 5000);
			if (bResult)
			{
				// While any export is registered the checked rows are not counted, so the button
				// stays disabled during exports.
				if (m_tabActiveThreads.Count <= 0)
				{
					foreach (RowInfoFwUpdate rui in m_GridInfo.Values)
					{
						if (rui != null)
						{
							CGridCheckBoxCell cell = rui.m_Row.cells[0] as CGridCheckBoxCell;
							if (cell != null)
							{
								if (cell.Value == true)
									iNumSel++;
							}
						}
					}//foreach
				}
				Monitor.Exit(m_tabActiveThreads);
			}
			else
				System.Windows.Forms.MessageBox.Show("ERROR-UpdateButton - Timeout Monitor.TryEnter (> 5s)");

			// Enabled only with at least one checked row and with the shared FlagParaExportAktiv
			// not set.
			btnParaExport.Enabled = (iNumSel > 0 && !m_tsVar.FlagParaExportAktiv);
        }//UpdateButton

        //----------------------
        // Readonly/Farbe aller Controls in Zeile
        //----------------------
        public void DisableRow(CGridRow row, Color col)
		{
			// Unlike MsGridUtils.Disable, this also sets a color. ThrdStartParaExportNotify passes
			// gold to mark rows whose export is still running.
			foreach( CGridCell cell in row.cells)
			{
				cell.backColor = col;
				cell.readOnly = true;
				cell.selectable = false;
				cell.enabled = false;
			}
		}

		//----------------------
		// Grid vorbereiten (erstmalig laden)
		//----------------------
		private void PrepareGrid()
		{
			// Layout is suspended while headers and rows are built. ResumeLayout at the end
			// applies it once.
			this.SuspendLayout();
			this.Text = LangUtils.Translate("ParaExport_M2") + " [" + m_strAnlagenName + "]";
			btnParaExport.Text = LangUtils.Translate("GrafPro.DlgUF_BtnParaExport");
			// Titles are set here instead of in the designer, so the translated texts replace the
			// designer defaults.
			btnClose.Text = LangUtils.Translate("$btnSchliessen"); ;

            // Standard-Grau der Zellen einstellen
            cmsGrid.BackColor = MsGridUtils.GRID_COLOR_Background;

			// weisser Hintergrund weil kontrastreicher
			cmsGrid.rowBackColor = Color.White;
			// Both row colors are white, so alternate rows look the same.
			cmsGrid.alternateRowBackColor = Color.White;
			
			// Text: Beinhaltet Nummer der Logischen-Teilnehmeradresse
			cmsGrid.Text = LangUtils.Translate("GrafPro.DlgUC_LogAdr");

            // Breite der RowHeader (Erste Spalte der Zeile)
            cmsGrid.rowHeadersWidth = 40;

			// Five headers match the five cells added per row. The last one is an empty filler
			// column.
			CGridColumnHeader cghStation = new CGridColumnHeader();
			cghStation.text	= LangUtils.Translate("GrafPro.DlgUC_CpuModule");
			cghStation.width = 140;
			cmsGrid.columnHeaders.Add(cghStation);

			CGridColumnHeader cghIp = new CGridColumnHeader();
			cghIp.text = "Ip Adr";
			cghIp.width = 100;
			cmsGrid.columnHeaders.Add(cghIp);

			CGridColumnHeader cghOnlineState = new CGridColumnHeader();
			cghOnlineState.text = LangUtils.Translate("GrafPro.DlgUC_KommState");
			cghOnlineState.width = 90;
			cmsGrid.columnHeaders.Add(cghOnlineState);

			CGridColumnHeader cghStationInfo = new CGridColumnHeader();
			cghStationInfo.text = LangUtils.Translate("GrafPro.DlgUC_ModulState");
			cghStationInfo.width = 320;
			cmsGrid.columnHeaders.Add(cghStationInfo);

			// Leere Spalte am Ende der Spaltenleiste
			CGridColumnHeader cghPhantom = new CGridColumnHeader();
			cghPhantom.text = "";
			cghPhantom.width = 35;
			cmsGrid.columnHeaders.Add(cghPhantom);

			// Rows are cleared before filling. Headers are added without clearing, so PrepareGrid
			// is built to run once per form.
			cmsGrid.rows.Clear();
			
			foreach (CpuInfo cpuInfo in m_CpuInfoList.CpuListe)
			{
				// CPUs without a matching automation station in the global list are left out of
				// the grid entirely.
				object as_cpu = ((Automationsstationen)Globals.AS_Liste).FindId(cpuInfo.AsID);
				if (as_cpu == null)
				{
					continue;	// Station nicht in Anlage enthalten
				}

				// A station counts as disabled when communication is locked or its IP text is not
				// a valid address. For example, an empty IpAdr makes it disabled even without
				// KommSperre.
				bool bDisabled = cpuInfo.KommSperre | !TypeCheck.IsIpAddr(cpuInfo.IpAdr);

				// Probleme mit gesperrten Stationen auf Kommunikationssystem kapseln
				CpuConnectionManager.ModulConnectionManager.SetCommStatusConnectionSocket(cpuInfo.Station, bDisabled);

				// Informationen zur Station im Grid laden und zwar rows[col]
				CGridRow row = new CGridRow(cpuInfo.Station.ToString("d2"));

				// Checkbox-Steuerung des Parameter-Exports
				CGridCheckBoxCell cellCheck = new CGridCheckBoxCell();
                // The tag holds the CPU ID. The preselection below looks up the same ID in the
                // project's SelectCpuToUpload.
                cellCheck.directClick = true;
				cellCheck.tag			= (UInt32)cpuInfo.ID;
				cellCheck.Text			= cpuInfo.AS_Name;
				// bereits initial markierte Steuerungen anzeigen, nur möglich wenn Station nicht gesperrt ist
				cellCheck.Value			= (bDisabled == false && m_anl.SelectCpuToUpload.ContainsKey((UInt32)cpuInfo.ID));
				// Disabled stations cannot be selected and get the read-only color in every cell.
				cellCheck.selectable	= !bDisabled;
				if(bDisabled) cellCheck.backColor = MsGridUtils.CELL_COLOR_ReadOnly;
				row.cells.Add(cellCheck);

				// grid.rows[row_index].cells[1]
				CGridTextCell cellAdr = new CGridTextCell();
				cellAdr.Value = cpuInfo.IpAdr;
				if (bDisabled) cellAdr.backColor = MsGridUtils.CELL_COLOR_ReadOnly;
				row.cells.Add(cellAdr);
				
				string strDummy = "";
				// Only a locked station gets text here. An invalid IP address alone leaves the
				// state cell empty until status data arrives.
				if (cpuInfo.KommSperre) strDummy = LangUtils.TranslateCond("DISABLED");

				// grid.rows[row_index].cells[2]
				CGridTextCell cellDummy = new CGridTextCell();
				cellDummy.Value = strDummy;
				if (bDisabled) cellDummy.backColor = MsGridUtils.CELL_COLOR_ReadOnly;
				row.cells.Add(cellDummy);

				// grid.rows[row_index].cells[3..4]
				CGridTextCell cellEmpty1 = new CGridTextCell();
				// Cells 3 and 4 start empty. ThrdStartParaExportNotify writes phase and info text
				// into them.
				cellEmpty1.Value = "";
				if (bDisabled) cellEmpty1.backColor = MsGridUtils.CELL_COLOR_ReadOnly;
				row.cells.Add(cellEmpty1);
				
				CGridTextCell cellEmpty2 = new CGridTextCell();
				cellEmpty2.Value = "";
				if (bDisabled) cellEmpty2.backColor = MsGridUtils.CELL_COLOR_ReadOnly;
				row.cells.Add(cellEmpty2);
				
				// Zeile zunächst sperren, Freigabe erfolgt über den Stationsstatus
				MsGridUtils.Disable(row);

				// Every row starts disabled. GeraeteStatus_NewData enables it once the station
				// reports a usable state.
				cmsGrid.rows.Add(row);

				// Zeile in GridInfo erfassen
				RowInfoFwUpdate rui = new RowInfoFwUpdate(cpuInfo.Station, row, false, 0);
				// Rows are keyed by station number, the same key the thread table and the notify
				// callbacks use.
				m_GridInfo.Add(cpuInfo.Station, rui);
			}//foreach

			// Letzte Spalte auf die maximale Darstellung erweitern
			cmsGrid.extendLastColumn();
                        
            // Kontrolle von "Export-Button-Freigabe" da evtl. Teilnehmer (Zeilen)
			// vorselektiert sind und da keine Ereignis-Methode aufgerufen wird
			// wenn Selektionen durch Initialisierung des Grid aktiv werden
			UpdateButton();

            // Abfragen der initiale Statusdaten
            foreach (RowInfoFwUpdate rui in m_GridInfo.Values)
            {
                // Fills each row's initial state from the current station status, since no
                // notification may arrive for stations that do not change.
                if (rui != null)
                    GeraeteStatus_NewData(rui.m_uiStation);
            }//foreach

            // Layout is resumed without forcing an immediate layout pass.
            this.ResumeLayout(false);
		}//PrepareGrid

        #endregion


        #region Parameter-Export

        //----------------------------
        // Starten eines PARAMETER-EXPORT je Eintrag in Liste in eigenem Thread
        //----------------------------
        protected void DoStartParameterExport(List<CpuInfo> listCPUs)
        {
            // One timestamp for the whole click, so every station's thread gets the same
            // ExportParaPfad argument.
            DateTime dtNow = DateTime.Now;

            foreach (CpuInfo cpuInfo in listCPUs)
            {
                // The lock is taken and released per station, so callbacks from already started
                // threads can run between iterations.
                bool bResult = Monitor.TryEnter(m_tabActiveThreads, 5000);
                if (bResult)
                {
                    // A station that already has a registered export gets an error message and is
                    // skipped. The others in the list still start.
                    if (!m_tabActiveThreads.ContainsKey(cpuInfo.Station))
                    {
                        Thread thrdPE = new Thread(new ParameterizedThreadStart(ThrdStartParaExport));
                        m_tabActiveThreads.Add(cpuInfo.Station, thrdPE);

                        // UnixTimeStampModul
                        string strUnixTimeStampModul = "";

                        // Systemzeit der Station lesen
                        HwStationStatus station = null;
                        bool bAsNotActive = false;
                        HwStationStatus.CAsStatus asState = default(HwStationStatus.CAsStatus);
                        HwStationStatus.CModStatus modState = default(HwStationStatus.CModStatus);
                        SaProperty propModul = null, propSystem = null;

                        // If the module status is available, the station's SYSTEM property item t
                        // is passed to the thread as its timestamp. Otherwise it stays empty.
                        if (m_AnlagenStatus.GetModulStatus(out station, out bAsNotActive, out asState, out modState, 
                            out propModul, out propSystem, cpuInfo.Station))
                        {
                            SaProperty sp1 = station.PropList.Find("SYSTEM");
                            if(sp1 != null)
                                strUnixTimeStampModul = sp1.GetItemString("t");
                        }

                        string strPathParaExport = IXRIRIO.E33_Utils.DriveUtil.ExportParaPfad(dtNow);

                        // The station number is both the thread table key and the logical address
                        // the thread talks to. Being non-zero, it selects the command path instead
                        // of FTP.
                        thrdPE.Start(new ThrdData(strUnixTimeStampModul, cpuInfo.Station, cpuInfo.IpAdr, strPathParaExport, new OnCallNotify(this.ThrdStartParaExportNotify)));

                        // Abfrage, ob Thread gestartet wurde
                        bool bIsAlive = thrdPE.IsAlive;
                        // A thread already finished at this point is removed here. The callback's
                        // ContainsKey check makes this safe to repeat.
                        if (!bIsAlive)
                            m_tabActiveThreads.Remove(cpuInfo.Station);

                        // Released after registration and start on both paths.
                        Monitor.Exit(m_tabActiveThreads);
                    }
                    else
                    {
                        Monitor.Exit(m_tabActiveThreads);
                        System.Windows.Forms.MessageBox.Show("ERROR-DoStartParameterExport - m_tabActiveThreads contains IpAdr");
                    }
                }
                else
                    System.Windows.Forms.MessageBox.Show("ERROR-DoStartParameterExport - Timeout Monitor.TryEnter (> 5s)");
            }//foreach
        }//DoStartParameterExport

        #region Abrufen Symtab + SymtabDynamic

        /// <summary>
        /// Liest eine PropertyList mit Parameter-Daten aus einer Station mit Logischer-Teilnehmeradresse auf dem Kommunikationsnetzwerk
        /// </summary>
        /// <param name="sbResultRequest">Ergebnis: StringBuilder mit empfangenen Parameter-Daten</param>
        /// <param name="sbRequestString">Aufzurufende Parameter-Request-String</param>
        /// <param name="uiStation">Logische-Teilnehmeradresse der Station auf dem Kommunikationsnetzwerk</param>
        /// <returns>Leer wenn OK; Fehlertext falls Fehler aufgetreten ist</returns>
        
        protected string RequestParameterFromStation(out StringBuilder sbResultRequest, StringBuilder sbRequestString, uint uiStation, ThrdData data)
        {
            // The out value stays null on any failure. Callers must test the returned text first:
            // empty means sbResultRequest holds the reply.
            sbResultRequest = null;
            string strRet = "";

            // Status Meldung am Dialog
            data.DgCallCompleteNotify.BeginInvoke(data.UnixTimeStampModul, data.LogAdr, data.IpAdr, ThrdData.Result.REQUEST_PARA, "", null, null);

            #region lade SYMTAB

            // Async status update. The notify method marshals it to the UI thread, but
            // REQUEST_PARA has no branch there, so it changes nothing visible.
            CpuConnectionManager cnMan = Globals.ModulConnectionManager as CpuConnectionManager;
            AccessHandleCmdManager accessMan = null;
            
            try 
            {
                StringBuilder sbRequest = new StringBuilder();
                // A new access manager per request. It is released after the try block whether the
                // request succeeded or failed.
                accessMan = cnMan.CreateAccessCmdManager(null);

                byte[] bHttpReq = GpConvert.ToByteArr(sbRequestString.ToString());
                // The request body is the list of bracketed parameter names built in
                // AnalyzeSymTabAndRequestPara, sent as bytes.
                TNdata tnd = accessMan.SendCmdWithRetryEx(uiStation, 0, 0, bHttpReq, 10000, 3);

                // CHECK raises when its condition is true. The catch below turns the exception
                // message into the returned error text.
                IXRIRIO.E33_Utils.Exception.Func.CHECK(tnd.ERROR.Length > 0, 20701, "Read-Para SendCmd fails - " + tnd.ERROR);

                uint uiCount = 0;
                TcpProtData recData = new TcpProtData();

                // Polls every 100 ms for the reply to transaction tnd.TN. Any read state other
                // than NO_ERROR or TIMEOUT fails at once.
                while (true)
                {
                    // Pollen der nach Senden bis zum Empfang der Antwort zirka eine Sekunde dauern kann
                    CpuConnectionManager.ReadDataState readState = accessMan.ReadData(ref recData, tnd.TN);
                    if (readState == CpuConnectionManager.ReadDataState.NO_ERROR)
                        break;

                    IXRIRIO.E33_Utils.Exception.Func.CHECK(readState == CpuConnectionManager.ReadDataState.TIMEOUT, 20702, "Read-Para SendCmd fails - Timeout");
                    System.Threading.Thread.Sleep(100);

                    uiCount += 100;
                    // Elapsed time is counted from the sleeps only. With 10000 ms the check fires
                    // after the 101st poll, once the count reaches 10100.
                    IXRIRIO.E33_Utils.Exception.Func.CHECK(uiCount > m_uiWaitResponse, 20703, "Read-Para SendCmd fails - Timeout(" + m_uiWaitResponse + " ms)");
                }
                string strLastException = recData.LastExceptionText.Length > 0 ? " [" + recData.LastExceptionText + "]" : "";
                // A reply is rejected on communication error status, on error text, on zero data
                // length, or on a type other than 0.
                IXRIRIO.E33_Utils.Exception.Func.CHECK(recData.StatusData == TcpProtData.StError.KommFehler, 20704, "Read-Para SendCmd fails - " + recData.StatusDataToString() + strLastException);
                IXRIRIO.E33_Utils.Exception.Func.CHECK(recData.ErrorText.Length > 0, 20704, "Read-Para SendCmd fails - " + recData.ErrorText + strLastException);
                IXRIRIO.E33_Utils.Exception.Func.CHECK(recData.RecTkata.nData == 0, 20705, "Read-Para SendCmd fails - RecTkata.nData = 0");
                IXRIRIO.E33_Utils.Exception.Func.CHECK(recData.RecTkata.TypData != 0, 20706, "Read-Para SendCmd fails - RecTkata.TypData is wrong");

                // Ergebnis
                sbResultRequest = new StringBuilder(GpConvert.FromByteArray(recData.Data));
            }
            catch (System.Exception ex)
            {
                // Every failure, from sending to the checks, ends up here as text. No exception
                // leaves the method.
                strRet = ex.Message;
            }

			// cnMan comes from an as-cast. If it is not a CpuConnectionManager,
			// CreateAccessCmdManager already failed in the try and accessMan is still null here.
			if (cnMan != null && accessMan != null)
                cnMan.DeleteAccessManager(accessMan);

            #endregion

            return strRet;
        }//RequestParameterFromStation       

        /// <summary>
        /// Lese die SymTab mit AS-Kommando von der Steuerung
        /// </summary>
        /// <param name="resSymTab">Ergebnis: SymTab lt. GrafPro Symboltabellen-Syntax</param>
        /// <param name="uiStation">Logische-Teilnehmeradresse der Station auf dem Kommunikationsnetzwerk</param>
        /// <returns>Leer wenn OK; Fehlertext falls Fehler aufgetreten ist</returns>
        protected string ReadSymTabFromStation(out SaPropertyList resSymTab, uint uiStation, ThrdData data)
        {
            // Same send, poll and check sequence as RequestParameterFromStation, but with an empty
            // request, a reply type of 2, and conversion of the binary reply into the symbol
            // table.
            resSymTab = null;
            string strRet = "";

            // Status Meldung am Dialog
            data.DgCallCompleteNotify.BeginInvoke(data.UnixTimeStampModul, data.LogAdr, data.IpAdr, ThrdData.Result.LOAD_SYMTAB, "", null, null);

            #region lade SYMTAB

            CpuConnectionManager cnMan = Globals.ModulConnectionManager as CpuConnectionManager;
            AccessHandleCmdManager accessMan = null;
            
            try 
            {
                StringBuilder sbRequest = new StringBuilder();
                accessMan = cnMan.CreateAccessCmdManager(null);

                byte[] bHttpReq = GpConvert.ToByteArr("");
                // The third argument is 2 here and 0 in RequestParameterFromStation. The reply
                // type check below expects the same value.
                TNdata tnd = accessMan.SendCmdWithRetryEx(uiStation, 0, 2, bHttpReq, 10000, 3);

                IXRIRIO.E33_Utils.Exception.Func.CHECK(tnd.ERROR.Length > 0, 20701, "Read-SYMTAB SendCmd fails - " + tnd.ERROR);

                uint uiCount = 0;
                TcpProtData recData = new TcpProtData();

                while (true)
                {
                    // Pollen der nach Senden bis zum Empfang der Antwort zirka eine Sekunde dauern kann
                    CpuConnectionManager.ReadDataState readState = accessMan.ReadData(ref recData, tnd.TN);
                    if (readState == CpuConnectionManager.ReadDataState.NO_ERROR)
                        break;

                    IXRIRIO.E33_Utils.Exception.Func.CHECK(readState == CpuConnectionManager.ReadDataState.TIMEOUT, 20702, "Read-SYMTAB SendCmd fails - Timeout");
                    System.Threading.Thread.Sleep(100);

                    uiCount += 100;
                    IXRIRIO.E33_Utils.Exception.Func.CHECK(uiCount > m_uiWaitResponse, 20703, "Read-Para SendCmd fails - Timeout(" + m_uiWaitResponse + " ms)");
                }
                string strLastException = recData.LastExceptionText.Length > 0 ? " [" + recData.LastExceptionText + "]" : "";
                IXRIRIO.E33_Utils.Exception.Func.CHECK(recData.StatusData == TcpProtData.StError.KommFehler, 20704, "Read-SYMTAB SendCmd fails - " + recData.StatusDataToString() + strLastException);
                IXRIRIO.E33_Utils.Exception.Func.CHECK(recData.ErrorText.Length > 0, 20704, "Read-SYMTAB SendCmd fails - " + recData.ErrorText + strLastException);
                IXRIRIO.E33_Utils.Exception.Func.CHECK(recData.RecTkata.nData == 0, 20705, "Read-SYMTAB SendCmd fails - RecTkata.nData = 0");
                IXRIRIO.E33_Utils.Exception.Func.CHECK(recData.RecTkata.TypData != 2, 20706, "Read-SYMTAB SendCmd fails - RecTkata.TypData is wrong");

                // Ergebnis
                SymTabStatic6610 stab = new SymTabStatic6610();
                bool bState = stab.ConvertToGPro(ref resSymTab, recData.Data);
                // A failed conversion raises through CHECK and returns "ERROR convert Symtab".
                // resSymTab may then hold whatever ConvertToGPro had set.
                IXRIRIO.E33_Utils.Exception.Func.CHECK(!bState, 20705, "ERROR convert Symtab");
            }
            catch (System.Exception ex)
            {
                strRet = ex.Message;
            }

			if (cnMan != null && accessMan != null) 
                cnMan.DeleteAccessManager(accessMan);

            #endregion

            return strRet;
        }//ReadSymTabFromStation

        /// <summary>
        /// Lese die SymTab mit FTP-Kopiervorgang von der Steuerung
        /// </summary>
        /// <param name="resSymTab">Ergebnis: SymTab lt. GrafPro Symboltabellen-Syntax</param>
        /// <param name="data">Arbeitsmappe</param>
        /// <param name="strIpAdress">IP-Adresse</param>
        /// <returns>Leer wenn OK; Fehlertext falls Fehler aufgetreten ist</returns>
        protected string ReadSymTabFromStation(out SaPropertyList resSymTab, string strIpAdress, ThrdData data)
        {
            resSymTab = null;
            string strRet = "";
            
            // Status Meldung am Dialog
            data.DgCallCompleteNotify.BeginInvoke(data.UnixTimeStampModul, data.LogAdr, data.IpAdr, ThrdData.Result.LOAD_SYMTAB, "", null, null);

            // nur wenn die Station per Ping erreichbar ist
            if (TcpUtils.PingTest(strIpAdress, 10000))
            {
                MemoryStream ms;
                // Downloads the station's symbol table by FTP with the registry transfer timeout,
                // using the IP address placed in CpuPropData by the ThrdData constructor.
                string strState = IXRIRIO.GrafPro.HwUtils.UploadViaFtp.UploadFiles_66xx.DownloadStaSymTab(out ms, data.LogAdr, data.CpuPropData, IXRIRIO.GrafPro.Registry.Daten.FTPtransmission_Timeout);

                // An empty status string means the download succeeded. Any other text becomes the
                // returned error.
                if(strState.Trim().Length <= 0)
                {
                    if (ms != null && ms.GetBuffer() != null)
                    {
                        SymTabStatic6610 stab = new SymTabStatic6610();
                        // ToArray copies only the written bytes. GetBuffer would also return
                        // unused capacity of the stream.
                        bool bState = stab.ConvertToGPro(ref resSymTab, ms.ToArray());
                        if (!bState)
                            strRet = stab.LastError.Message;
                    }
                    else
                        strRet = "ReadSymTabFromStation (FTP) - Readbuffer empty";
                }
                else
                {
                    strRet = strState;
                }
            }//if

            // ------------------------- Ergebnis korrigieren ------------------
            if (strRet.Trim().Length > 0)
                resSymTab = null;

            // Any non-empty error text has already cleared resSymTab, so callers get either a
            // table or an error.
            return strRet;
        }//ReadSymTabFromStation

        /// <summary>
        /// Lese die SymTab-Dynamic mit FTP-Kopiervorgang von der Steuerung
        /// </summary>
        /// <param name="resSymTab">Ergebnis: SymTab lt. GrafPro Symboltabellen-Syntax</param>
        /// <param name="data">Arbeitsmappe</param>
        /// <param name="strIpAdress">IP-Adresse</param>
        /// <returns>Leer wenn OK; Fehlertext falls Fehler aufgetreten ist</returns>
        protected string ReadDynSymTabFromStation(out SaPropertyList resSymTab, string strIpAdress, ThrdData data)
        {
            resSymTab = null;
            string strRet = "";

            // Status Meldung am Dialog
            data.DgCallCompleteNotify.BeginInvoke(data.UnixTimeStampModul, data.LogAdr, data.IpAdr, ThrdData.Result.LOAD_DYNSYMTAB, "", null, null);

            // The FTP path for the dynamic table: ping, download, then conversion, with a separate
            // error text for each failure.
            MemoryStream ms;
            string strDynSymTabObsolet = null;

            // nur wenn die Station per Ping erreichbar ist
            if (TcpUtils.PingTest(strIpAdress, 10000))
            { 
                string strState = IXRIRIO.GrafPro.HwUtils.UploadViaFtp.UploadFiles_66xx.DownloadDynSymTab(out ms, data.LogAdr, data.CpuPropData, IXRIRIO.GrafPro.Registry.Daten.FTPtransmission_Timeout);
                if(strState.Trim().Length <= 0)
                {
                    if (ms != null && ms.GetBuffer() != null)
                    {
                        // On conversion failure the first out value holds the error text that is
                        // returned.
                        if (!IXRIRIO.GrafPro.SymTab.CreateSymTab.ConvertDynamicSymTabToGP(out strDynSymTabObsolet, out resSymTab, ms.ToArray()))
                        {
                            strRet = strDynSymTabObsolet;
                        }
                    }
                    else
                        strRet = "ReadDynSymTabFromStation (FTP) - Readbuffer empty";
                }
                else
                    strRet = strState;
            }//if
            else
                strRet = "ReadDynSymTabFromStation (FTP) - Ping fails (Timeout)";

            return strRet;
        }//ReadDynSymTabFromStation

        #endregion

        #region Analyse(STAT, DYN) + Request und analysiere SYMTAB + SYMTAB_DYNAMIC

        //
        // Bestimmten Request auf die Kommunikationsteilnehmeradresse 
        //
        // Es steht aber immer die gesamte SYMTAB/SYMTAB_DYNAMIC zur Auswahl  
        //
        protected string AnalyzeSymTabAndRequestPara(out string strSource,
            out SaPropertyList paraRequestList, SaPropertyList symTabPropList, ThrdData data)
        {
            // Initialisierung des Ergebnisses
            strSource = "";

            // Status Meldung am Dialog
            data.DgCallCompleteNotify.BeginInvoke(data.UnixTimeStampModul, data.LogAdr, data.IpAdr, ThrdData.Result.ANALYZE_SYMTAB, "", null, null);

            // Maps property ID to the copy placed in paraRequestList. Because both hold the same
            // object, filling a value through the hashtable fills the list entry. A duplicate ID
            // makes Add throw, and the thread's catch reports ERR.
            Hashtable htProperty = new Hashtable();
            SaPropertyList propList_Temp = new SaPropertyList();
            paraRequestList = new SaPropertyList();

            // Kennen der zutreffenden Eigenschaften
            foreach (SaProperty sp in (List<SaProperty>)symTabPropList)
            {
                // Parameter kinds become request entries, measured-value kinds are collected for
                // the top of the list, and every other kind is ignored.
                IDKenner kenner = IdMgr.GetKennerFromID(sp.ID);
                switch (kenner)
                {
                    case IDKenner.MWA:
                        // Neues Para-Tag
                        SaProperty spMWA = new SaProperty(sp);
                        // Hashtable zum Einfügen der Detail-Werte
                        htProperty.Add(sp.ID, spMWA);
                        // Liste der RemoteRequests mit den (noch leeren) Begleitdaten
                        paraRequestList.Add(spMWA);
                        break;
                    case IDKenner.MWA_CH:
                        SaProperty spMWAch = new SaProperty(sp);
                        htProperty.Add(sp.ID, spMWAch);
                        paraRequestList.Add(spMWAch);
                        break;
                    case IDKenner.MWA_PT:
                        SaProperty spMWApt = new SaProperty(sp);
                        htProperty.Add(sp.ID, spMWApt);
                        paraRequestList.Add(spMWApt);
                        break;
                    case IDKenner.MWA_LRE:
                        SaProperty spMWAlre = new SaProperty(sp);
                        htProperty.Add(sp.ID, spMWAlre);
                        paraRequestList.Add(spMWAlre);
                        break;
                    case IDKenner.MWA_LRK:
                        SaProperty spMWAlrk = new SaProperty(sp);
                        htProperty.Add(sp.ID, spMWAlrk);
                        paraRequestList.Add(spMWAlrk);
                        break;
                    case IDKenner.MWA_LRK_CH:
                        SaProperty spMWAlrkCh = new SaProperty(sp);
                        htProperty.Add(sp.ID, spMWAlrkCh);
                        paraRequestList.Add(spMWAlrkCh);
                        break;
                    case IDKenner.SCHEDULE:
                        SaProperty spSCH = new SaProperty(sp);
                        htProperty.Add(sp.ID, spSCH);
                        paraRequestList.Add(spSCH);
                        break;
                    case IDKenner.CALENDAR: // Kalender
                        SaProperty spCAL = new SaProperty(sp);
                        htProperty.Add(sp.ID, spCAL);
                        paraRequestList.Add(spCAL);
                        break;
                    // Messwerte
                    case IDKenner.INVALID:
                    // Measured values are copied unchanged. Their names are not added to the
                    // request list below.
                    case IDKenner.WERT:
                    case IDKenner.WERTNL:
                        propList_Temp.Add(new SaProperty(sp));
                        break;
                    // Konfiguration
                    case IDKenner.MODTYP:
                        // Configuration entries are skipped on purpose, like every kind without a
                        // case.
                        break;
                    case IDKenner.CFG_KEY:
                        break;
                }//switch

            }

            StringBuilder sbVerzeichnis = new StringBuilder();
            foreach (SaProperty sp in (List<SaProperty>)paraRequestList)
            {
                // Request format is one bracketed name per line, for example "[A]\n[B]\n" for two
                // parameters.
                sbVerzeichnis.Append("[" + sp.Name + "]");
                sbVerzeichnis.Append("\n");
            }

            // Messwerte auf den Anfang stellen, dann Rest hinzufügen
            foreach (SaProperty sp in (List<SaProperty>)propList_Temp)
                paraRequestList.Insert(0, sp);

            // Stationseintrag an den Anfang der Liste
            SaProperty spStation = symTabPropList.Find("0x01000000");
            // Each measured value was inserted at position 0, so their order is reversed. For
            // parameters P1, P2 and values W1, W2 the list becomes W2, W1, P1, P2, and the station
            // entry (ID string 0x01000000) then goes in front: S, W2, W1, P1, P2.
            if (spStation != null)
                paraRequestList.Insert(0, new SaProperty(spStation));

            string strState;

            // === Daten via Kommunikationssystem abfragen
            if (data.LogAdr != 0)
            {
                StringBuilder sbResultRequest;
                // A non-zero logical address sends the name list by command. The reply is parsed
                // as one property per line.
                strState = RequestParameterFromStation(out sbResultRequest, sbVerzeichnis, data.LogAdr, data);
                if (strState.Length <= 0)
                {
                    // The source tag becomes the prefix of the export file name in
                    // WriteParaRequestList.
                    strSource = "CPC";

                    // War- und Sollwerte eintragen
                    SaPropertyList resultProp = new SaPropertyList(sbResultRequest.ToString(), "\n");
                    foreach (SaProperty spDetail in (List<SaProperty>)resultProp)
                    {
                        // Reply entries without a matching requested ID are ignored. Matching
                        // entries get copies of all reply items appended.
                        if (htProperty.ContainsKey(spDetail.ID) == true)
                        {
                            SaProperty sp = htProperty[spDetail.ID] as SaProperty;
                            if (sp != null)
                            {
                                foreach (SaPropertyItem spi in spDetail.Items)
                                    sp.Items.Add(new SaPropertyItem(spi));
                            }
                        }
                    }//foreach

                    return "";
                }
			}
			// ************ IPadress == FTP ************
			else
            {
                SaPropertyList ftpPropDyn;
                // Logical address 0 means the IP export. Values are taken from the dynamic table
                // read by FTP instead of a command.
                strState = ReadDynSymTabFromStation(out ftpPropDyn, data.IpAdr, data);
                if (strState.Length <= 0)
                {
                    strSource = "FTP";

                    // Aus DYNAMIC extrahieren
                    int iErrCnt = 0;
                    foreach (SaProperty spDyn in (List<SaProperty>)ftpPropDyn)
                    {
                        if (htProperty.ContainsKey(spDyn.ID) == true)
                        {
                            SaProperty sp = htProperty[spDyn.ID] as SaProperty;
                            if (sp != null)
                            {
                                switch (IdMgr.GetKennerFromID(spDyn.ID))
                                {
                                    // Present value and time go to items v and t. MWA and MWA_CH
                                    // read PWA, the PT/LRE kinds read PWB, and the LRK kinds read
                                    // PWM. A missing value or time counts as an error.
                                    case IDKenner.MWA:
                                    case IDKenner.MWA_CH:
                                        {
                                            SaPropertyItem spiPWA = spDyn.GetItem("PWA");
                                            SaPropertyItem spiTIME = spDyn.GetItem("ZEIT");
                                            if (spiPWA != null && spiTIME != null)
                                            {
                                                sp.SetItemValue("v", spiPWA.Wert);
                                                sp.SetItemValue("t", spiTIME.Wert);
                                            }
                                            else
                                                iErrCnt++;
                                            break;
                                        }
                                    case IDKenner.MWA_PT:
                                    case IDKenner.MWA_LRE:
                                        {
                                            SaPropertyItem spiPWB = spDyn.GetItem("PWB");
                                            SaPropertyItem spiTIME = spDyn.GetItem("ZEIT");
                                            if (spiPWB != null && spiTIME != null)
                                            {
                                                sp.SetItemValue("v", spiPWB.Wert);
                                                sp.SetItemValue("t", spiTIME.Wert);
                                            }
                                            else
                                                iErrCnt++;
                                            break;
                                        }
                                    case IDKenner.MWA_LRK:
                                    case IDKenner.MWA_LRK_CH:
                                        {
                                            SaPropertyItem spiPWM = spDyn.GetItem("PWM");
                                            SaPropertyItem spiTIME = spDyn.GetItem("ZEIT");
                                            if (spiPWM != null && spiTIME != null)
                                            {
                                                sp.SetItemValue("v", spiPWM.Wert);
                                                sp.SetItemValue("t", spiTIME.Wert);
                                            }
                                            else
                                                iErrCnt++;
                                            break;
                                        }
                                    // Each schedule item is copied only if present. Only a missing
                                    // ZEIT counts as an error.
                                    case IDKenner.SCHEDULE:
                                        {
                                            SaPropertyItem spi;

                                            spi = spDyn.GetItem("BAC_EFFECTIVE_PERIOD");
                                            if (spi != null)
                                                sp.SetItemValue("p", spi.Wert);

                                            spi = spDyn.GetItem("BAC_EXCEPTION_SCHEDULE");
                                            if (spi != null)
                                                sp.SetItemValue("e", spi.Wert);

                                            spi = spDyn.GetItem("BAC_OBJ_PROP_REFERENCES_LIST");
                                            if (spi != null)
                                                sp.SetItemValue("r", spi.Wert);

                                            spi = spDyn.GetItem("BAC_WEEKLY_SCHEDULE");
                                            if (spi != null)
                                                sp.SetItemValue("w", spi.Wert);

                                            spi = spDyn.GetItem("BAC_SCHEDULE_DEFAULT");
                                            if (spi != null)
                                                sp.SetItemValue("d", spi.Wert);
																													
                                            SaPropertyItem spiTIME = spDyn.GetItem("ZEIT");
                                            if (spiTIME != null)
                                                sp.SetItemValue("t", spiTIME.Wert);
                                            else
                                                iErrCnt++;
                                            break;
                                        }
                                    case IDKenner.CALENDAR: // Kalender
                                        {
                                            SaPropertyItem spi;

                                            // The date list goes to item c. As with schedules,
                                            // only a missing ZEIT counts as an error.
                                            spi = spDyn.GetItem("BAC_DATELIST");
                                            if (spi != null)
                                                sp.SetItemValue("c", spi.Wert);

                                            SaPropertyItem spiTIME = spDyn.GetItem("ZEIT");
                                            if (spiTIME != null)
                                                sp.SetItemValue("t", spiTIME.Wert);
                                            else
                                                iErrCnt++;
                                            break;
                                        }
                                }//switch
                            }//if sp != null
                        }//if htProperty.ContainsKey(spDyn.ID)
                    }//foreach

                    // One or more incomplete entries make the whole export fail with this fixed
                    // text, even though the other values were filled.
                    if (iErrCnt > 0)
                        return "iErrCnt > 0";
                    else
                        return "";
                }
            }

            // Reached only when the command request or FTP read failed. The text comes from that
            // read.
            return strState;	// mit Fehlermeldung zurückkehren
        }//AnalyzeSymTabAndRequestPara

        #endregion        

        // schreibt die Request-Parameter in die Export-Datei
        protected void WriteParaRequestList(SaPropertyList paraRequestList, string strPathParaExport,
            uint uiLogAdr, string strSource)
        {
            // A new GUID is the fallback folder name when no station entry or NAME item exists, so
            // such exports never share a folder.
            string strProjektName   = Guid.NewGuid().ToString();
            // D2 pads to two digits, so station 5 becomes "05". A STATION item in the station
            // entry replaces this value.
            string strUiExportStation = uiLogAdr.ToString("D2");

            // Projektname und Station aus dem Stationseintrag übernehmen
            SaProperty spNameStation = paraRequestList.Find("0x01000000");
            if (spNameStation != null)
            {
                if (spNameStation.GetItem("NAME") != null)
                    strProjektName = spNameStation.GetItemString("NAME");
                if (spNameStation.GetItem("STATION") != null)
                    strUiExportStation = spNameStation.GetItemUInt("STATION").ToString("D2");
            }

            string strPathBase = strPathParaExport;
            // The layout is base path, then project name, then two-digit station, for example
            // base\Plant\05.
            strPathParaExport = System.IO.Path.Combine(strPathParaExport, strProjektName);
            strPathParaExport = System.IO.Path.Combine(strPathParaExport, strUiExportStation);

            // A project name such as "..\x" resolves outside the base path and raises
            // ArgumentException, which the thread reports as ERR.
            if (!IsPathInsideFolder(strPathBase, strPathParaExport))
                throw new ArgumentException("WriteParaRequestList - invalid project name: " + strProjektName);

            IXRIRIO.E33_Utils.DriveUtil.CreateDirectoryGP(strPathParaExport);

            // Dump der Parameter
            StreamWriter swError = new StreamWriter(System.IO.Path.Combine(strPathParaExport, strSource + "_BKUP_PARA.txt"), false, System.Text.Encoding.UTF8);
            // The file name is the source prefix plus _BKUP_PARA.txt, for example
            // CPC_BKUP_PARA.txt. It is overwritten as UTF-8 with one property per line.
            swError.Write(paraRequestList.ToString("\n"));
            swError.Close();
        }//WriteParaRequestList

        // prüft, ob ein Pfad unterhalb des Basisverzeichnisses liegt
        private static bool IsPathInsideFolder(string strBase, string strPath)
        {
            // The separator is appended after trimming, so base C:\Exp gives C:\Exp\ and
            // C:\Export2\x does not match it, while C:\Exp\a does.
            string strFullBase = System.IO.Path.GetFullPath(strBase).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            string strFullPath = System.IO.Path.GetFullPath(strPath);
            // The comparison ignores case, as Windows paths do.
            return strFullPath.StartsWith(strFullBase, StringComparison.OrdinalIgnoreCase);
        }

        #region Gestarteter Thread(s) arbeiten den Export ab

        /// <summary>
        /// führt den Parameter-Export durch
        /// </summary>
        /// <param name="var">Typ ThrdData mit den Argumenten bei Thread-Start</param>
        protected void ThrdStartParaExport(Object var)
		{
			// The outer try keeps any exception, including a failed cast of var or a failing
			// notify, from ending the process. It is only traced.
			try
			{
                string strErrorText = "";

                ThrdData.Result res;

                // The argument must be a ThrdData. Both starting paths pass one built with
                // ThrdStartParaExportNotify as the callback.
                ThrdData data = (ThrdData)var;

				// An empty export path gives ERR without touching the upload counter.
				if (data.PathParaExport.Length > 0)
				{
				    // ------------- Parameterexport ----------------
                    m_tsVar.UploadCounterIncrement();

					// The inner try makes sure the counter decrement below is reached after any
					// failure in the three steps.
					try
					{
                        SaPropertyList symTabProp, paraProp;
                        string strState = "", strSource = "";

                        // 1. lade SymTab 
						
						if (data.LogAdr != 0)
                            strState = ReadSymTabFromStation(out symTabProp, data.LogAdr, data);
                        else
                            strState = ReadSymTabFromStation(out symTabProp, data.IpAdr, data);

                        if (strState.Length <= 0)
                        {
                            // 2. Lade Parameter
                            strState = AnalyzeSymTabAndRequestPara(out strSource, out paraProp, symTabProp, data);

                            if (strState.Length <= 0)
                            {
                                // Invoke runs synchronously here, so the worker waits until the
                                // row shows the write phase before writing the file.
                                data.DgCallCompleteNotify.Invoke("", data.LogAdr, data.IpAdr, ThrdData.Result.WRITE_FILE, "");
                                // *** 3. Export-File die Request-Parameter schreiben ***
                                WriteParaRequestList(paraProp, data.PathParaExport, data.LogAdr, strSource);
                                // Reached only if the file was written without an exception.
                                res = ThrdData.Result.OK;
                            }
                            else
                                res = ThrdData.Result.ERR;
                        }
                        else
                            res = ThrdData.Result.ERR;

                        // Empty on success, otherwise the text of the step that failed. It is
                        // passed as oInfo with the result.
                        strErrorText = strState;// <-- enthält den Fehler-Text
					}
                    catch (System.Exception ex)
					{
						res = ThrdData.Result.ERR;
						strErrorText = ex.Message;
					}

                    // Balances the increment above, so the close observer unlocks once the last
                    // worker has passed this point.
                    m_tsVar.UploadCounterDecrement();

				} else // Parameter existiert nicht
					res = ThrdData.Result.ERR;

                // Callback- Message wird am Client ausgelöst
                //  - (OK)  Status = Parameterexport        
                //  - (ERR) ErrorMessage
                data.DgCallCompleteNotify.BeginInvoke("", data.LogAdr, data.IpAdr, res, strErrorText, null, null);

                IXRIRIO.E33_Utils.Trace.GProTraceMsg.Debug.Send("TERMINATE-ThrdStartParameterexport - Closing=" + 
                    (m_tsVar.GetFlagClose() ? "TRUE" : " FALSE"));
            }
            catch (System.Exception ex)
            {
                IXRIRIO.E33_Utils.Trace.GProTraceMsg.Debug.Send("EXCEPTION-ThrdStartParameterexport - " + ex.Message);
            }
		}
        #endregion

        #region Callback von Export-Thread mit Ergebnis

        protected void ThrdStartParaExportNotify(string strUnixTimeStampModul, uint uiStation, string strIpAdr, ThrdData.Result res, object oInfo)
		{
			try
			{
				// Workers call this through delegate BeginInvoke, so the call first arrives on a
				// pool thread (WRITE_FILE through Invoke, on the worker, so that it cannot arrive after
				// OK). Invoke moves it to the UI thread and blocks that pool thread until
				// the grid is updated.
				if (this.InvokeRequired)
				{
                    // The marshalled call repeats this method on the UI thread with the same
                    // arguments. This pool-thread call then returns without doing anything else.
                    this.Invoke(new OnCallNotify(this.ThrdStartParaExportNotify), new object[] { strUnixTimeStampModul, uiStation, strIpAdr, res, oInfo });
					return;
				}

				// Set only for OK and ERR. Only those two remove the station from the thread
				// table.
				bool bCompleted	= false;

                // LOAD_SYMTAB, ANALYZE_SYMTAB and WRITE_FILE all mark the row gold and write the
                // phase. REQUEST_PARA and LOAD_DYNSYMTAB match no branch and change nothing.
                if (res == ThrdData.Result.LOAD_SYMTAB)
				{
					// Finde Zeile im Grid
					RowInfoFwUpdate rui = m_GridInfo[uiStation] as RowInfoFwUpdate;
					// The row is changed only when m_GridInfo yields a RowInfoFwUpdate for this
					// station.
					if (rui != null && rui.m_uiStation == uiStation)
					{
						// Zeile sperren, Farbe auf gold (Farbe soll signalisieren, dass Aktion noch aktiv ist)
						DisableRow(rui.m_Row, Color.Gold);

						// Phase schreiben
						CGridTextCell cellResult = rui.m_Row.cells[3] as CGridTextCell;
						if(cellResult != null) cellResult.Value = LangUtils.Translate("ParaExport.StateLoadSymtab");
						// Infotext
						CGridTextCell cellInfo = rui.m_Row.cells[4] as CGridTextCell;
						if(cellInfo != null) cellInfo.Value = (oInfo != null) ? oInfo.ToString() : "";
					}
				}
                else if (res == ThrdData.Result.ANALYZE_SYMTAB)
				{
					// Finde Zeile im Grid
					RowInfoFwUpdate rui = m_GridInfo[uiStation] as RowInfoFwUpdate;
					if (rui != null && rui.m_uiStation == uiStation)
					{
						// Zeile sperren, Farbe auf gold (Farbe soll signalisieren, dass Aktion noch aktiv ist)
						DisableRow(rui.m_Row, Color.Gold);

						// Phase schreiben
						CGridTextCell cellResult = rui.m_Row.cells[3] as CGridTextCell;
						if(cellResult != null) cellResult.Value = LangUtils.Translate("ParaExport.StateAnalyzeSymtab");
						// Infotext
						CGridTextCell cellInfo = rui.m_Row.cells[4] as CGridTextCell;
						if(cellInfo != null) cellInfo.Value = (oInfo != null) ? oInfo.ToString() : "";
					}
				}
                else if (res == ThrdData.Result.WRITE_FILE)
				{
					// Finde Zeile im Grid
					RowInfoFwUpdate rui = m_GridInfo[uiStation] as RowInfoFwUpdate;
					if (rui != null && rui.m_uiStation == uiStation)
					{
						// Zeile sperren, Farbe auf gold (Farbe soll signalisieren, dass Aktion noch aktiv ist)
						DisableRow(rui.m_Row, Color.Gold);

						// Phase schreiben
						CGridTextCell cellResult = rui.m_Row.cells[3] as CGridTextCell;
						if(cellResult != null) cellResult.Value = LangUtils.Translate("ParaExport.StateWriteFile");
						// Infotext
						CGridTextCell cellInfo = rui.m_Row.cells[4] as CGridTextCell;
						if(cellInfo != null) cellInfo.Value = (oInfo != null) ? oInfo.ToString() : "";
					}
				}
                else if (res == ThrdData.Result.OK)
				{
					// Finde Zeile im Grid
					RowInfoFwUpdate rui = m_GridInfo[uiStation] as RowInfoFwUpdate;
					// Success re-enables the row and clears the info text. The enabled state comes
					// from MsGridUtils, not from the station status.
					if (rui != null && rui.m_uiStation == uiStation)
					{
                        // Zeile wieder freigeben
                        MsGridUtils.Enable(rui.m_Row);

						// Phase schreiben
						CGridTextCell cellResult = rui.m_Row.cells[3] as CGridTextCell;
						if(cellResult != null) cellResult.Value = LangUtils.Translate("ParaExport.StateSuccess");
						// Infotext
						CGridTextCell cellInfo = rui.m_Row.cells[4] as CGridTextCell;
						if(cellInfo != null) cellInfo.Value = "";
					}
					
					bCompleted = true;
				}
                else if (res == ThrdData.Result.ERR)
                {
					// Finde Zeile im Grid
					RowInfoFwUpdate rui = m_GridInfo[uiStation] as RowInfoFwUpdate;
					if (rui != null && rui.m_uiStation == uiStation)
					{
						// Phase schreiben
						CGridTextCell cellResult = rui.m_Row.cells[3] as CGridTextCell;
						// The error text replaces the phase. The row is not re-enabled and keeps
						// the gold color set by the earlier phases.
						if(cellResult != null) cellResult.Value = "ERROR: " + (string)oInfo;
					}

					// Any error stops the elapsed-time display, whether or not other exports are
					// still registered.
					timElapsedUpdateTime.Enabled	= false;			// Timer für Anzeige verstrichene Zeit abstellen
					toolStripElapsedUpdateTime.Text = "";				// Anzeige verstrichene Zeit löschen
					toolStripStatusLabel.Text		= "";				// Field2 Zeit aus

					bCompleted = true;

					// Only the IP export, key 0, gets a message box. Station rows show the error
					// in their phase cell.
					if (uiStation == 0)	// Export einer einzelnen Station per IP-Adresse
						MessageBox.Show(LangUtils.TranslateMsgBoxText("ParaExport.DlgMsgTxt1", strIpAdr, (string)oInfo), LangUtils.Translate("ParaExport.DlgCaption"));
				}

				// *** active-Thread wieder entfernen ***
				if (bCompleted)
				{
					// Removal happens on the UI thread under the table lock. After it,
					// IsUpdateThreadActive and ThrdWaitAllTerminated can see the table empty.
					bool bResult = Monitor.TryEnter(m_tabActiveThreads);
					if (m_tabActiveThreads.ContainsKey(uiStation))
						m_tabActiveThreads.Remove(uiStation);
					Monitor.Exit(m_tabActiveThreads);
				}

				// *** Letzte Aktion: wenn kein Thread mehr aktiv ist, Zeitanzeige beenden ***
				if (res == ThrdData.Result.OK)
				{
					// Checked after the removal above, so the timer stops when the last successful
					// export finishes.
					if (!IsUpdateThreadActive())
					{
                        timElapsedUpdateTime.Enabled	= false;			// Timer für Anzeige verstrichene Zeit abstellen
						toolStripElapsedUpdateTime.Text	= "";				// Anzeige verstrichene Zeit löschen
						toolStripStatusLabel.Text		= "";				// Field2 Zeit aus
                    }

					// Confirms a successful single-station export, since that export has no grid
					// row.
					if (uiStation == 0)	// Export einer einzelnen Station per IP-Adresse
						MessageBox.Show(LangUtils.TranslateMsgBoxText("ParaExport.DlgMsgTxt2", strIpAdr), LangUtils.Translate("ParaExport.DlgCaption"));
				}
			}//try
            catch (System.Exception ex)
            {
                // Exceptions from the row update are only traced, so a failing callback does not
                // propagate to the worker or pool thread that called it.
                IXRIRIO.E33_Utils.Trace.GProTraceMsg.Debug.Send("EXCEPTION-ThrdStartParaExportComplete - " + ex.Message);
			}
		}//ThrdStartParaExportNotify

        #region Warten auf dei Beendigung aller Update-Prozesse
        //Callback der warten auf die Terminierung aller Threads
        protected void ThrdWaitAllTerminated()
		{
			// This method is started via BeginInvoke from FormClosing, so it arrives on a pool
			// thread and waits there. Only Close is passed to the UI thread, which stays free
			// for the completion callbacks.
			if (!this.InvokeRequired)
			{
				// A direct call on the UI thread is restarted on a pool thread, so the polling
				// below never blocks the message loop.
				new OnWaitAllThreadsTerminate(this.ThrdWaitAllTerminated).BeginInvoke(null, null);
				return;
			}

            IXRIRIO.E33_Utils.Trace.GProTraceMsg.Debug.Send("ThrdWaitAllTerminated - START");

			//-----------------------------------------------------
			// Warten auf die Terminierung der aktiven Threads 
            // oder
            // wenn es Startfehler gegeben hat und schon alle Thread Ressourcen abgebaut wurden
			//-----------------------------------------------------
			// max. 30 Sek. warten auf die Terminierung aktiver Threads
            int iTimeout = 30000;
			bool bCheck;
            bool bResult;
			// Up to 60 rounds of 500 ms, about 30 s. Each round may also wait up to 5000 ms for
			// the lock, so the total can be longer.
			do
			{
				bCheck = false;
				bResult = Monitor.TryEnter(m_tabActiveThreads, 5000);
				if (bResult)
				{
					bCheck = (m_tabActiveThreads.Count == 0);	// alle aktiven Threads terminiert
					Monitor.Exit(m_tabActiveThreads);
				}

				if (bCheck == true)
				{
					// Close runs on the UI thread. FormClosing then finds no registered thread and
					// lets the form close.
					this.Invoke(new MethodInvoker(this.Close));// Dialog schliessen

                    IXRIRIO.E33_Utils.Trace.GProTraceMsg.Debug.Send("ThrdWaitAllTerminated - ENDE (alle Thread(s) beendet)");
                    return;	// gewartet bis alle Threads terminiert worden sind
				}

                Thread.Sleep(500);
                iTimeout -= 500;
			}while(iTimeout > 0);

            IXRIRIO.E33_Utils.Trace.GProTraceMsg.Debug.Send("ThrdWaitAllTerminated - Timeout");

            // alle noch aktiven Threads abbrechen
            Monitor.TryEnter(m_tabActiveThreads);
            // After the timeout, every still-registered thread is aborted. Exceptions from Abort
            // are ignored, so one failing thread does not stop the rest.
            IDictionaryEnumerator i = m_tabActiveThreads.GetEnumerator();
            while(i.MoveNext())
            {
                try
                {
                    Thread thrd = (Thread)i.Value;
                    thrd.Abort();
                }
                catch (System.Exception)
                {
                }
            }
            // The table is cleared, so the following Close passes FormClosing even though aborted
            // threads never sent OK or ERR.
            m_tabActiveThreads.Clear();
            Monitor.Exit(m_tabActiveThreads);
           
			this.Invoke(new MethodInvoker(this.Close));// Dialog schliessen

            IXRIRIO.E33_Utils.Trace.GProTraceMsg.Debug.Send("ThrdWaitAllTerminated - ENDE (Timeout)");
        }//ThrdWaitAllTerminated

        #endregion

        #endregion

        #endregion
        
        // Berechnung der Controls je Zeile
        private void GeraeteStatus_NewData(uint uiStation)
		{
            // True while this station has a registered export. It stops the status handling below
            // from enabling, or disabling on offline, a row that is being exported.
            bool bSelectable = false;

            // hole alle selektierten Stationen die Parameter exportiert werden sollen
            bool bResult = Monitor.TryEnter(m_tabActiveThreads, 5000);
            if (bResult)
            {
                // nur wenn Station in den selektierten Stationen enthalten ist
                bSelectable = m_tabActiveThreads.ContainsKey(uiStation);

                Monitor.Exit(m_tabActiveThreads);
            }
            else
                System.Windows.Forms.MessageBox.Show("ERROR-GeraeteStatus_NewData - Timeout Monitor.TryEnter (> 5s)");

			RowInfoFwUpdate rui;
			CGridRow row;
			HwStationStatus station = null;
			bool bAnlageDisabled = false;
			HwStationStatus.CAsStatus asState = default(HwStationStatus.CAsStatus);
			HwStationStatus.CModStatus modState = default(HwStationStatus.CModStatus);
			SaProperty propModul = null, propSystem = null;
			int iCfgVal1 = 0, iCfgVal2 = 0;
			try
			{
				// Station 0 returns early. Its key marks the IP export and has no station status.
				rui = m_GridInfo[uiStation] as RowInfoFwUpdate;

                // Station = 0 ist die Applikation selbst
                if (rui.m_uiStation == 0)
                    return;

				row = rui.m_Row;
				if (row != null)
				{
					// 0 = unbekannt                             => unbekannt
					// 1 = wird geschrieben                      => unbekannt
					// 2 = offline                               => offline
					// 3 = online aber Sprungverteiler gelöscht  => unbekannt
					// 4 = online                                => online
					// 5 = online aber Ping fail                 => Kommstörung
					// 6 = online aber Konfiguration fehlt       => online
					// 7 = online aber falsche Konfiguration     => online		
					// 8 = online aber falsche IP-Adr            => Gelbmarkierung der IP-Adr
					// 11 = online, DB-Name weicht ab

					if (m_AnlagenStatus.GetModulStatus(out station, out bAnlageDisabled, out asState, out modState, out propModul, out propSystem, uiStation))
					{
						// A disabled plant only updates the state text. The enable state of the
						// row is left unchanged.
						if (bAnlageDisabled == true)
						{
							// DISABLED in die Spalte (Online-Status)
							MsGridUtils.SetValue(row.cells[2], LangUtils.Translate("status.AS_DISABLED"));
						}
						else	// weiter Info sammeln....
						{
							switch (asState)
							{
								case HwStationStatus.CAsStatus.AS_ONLINE:
									MsGridUtils.SetValue(row.cells[2], LangUtils.Translate("status.AS_ONLINE"));
									// Online with a failed start configuration check shows the
									// configuration error text instead of online, but the row is
									// still enabled.
									bool bCfg = station.CheckSysStartCfg(out iCfgVal1, out iCfgVal2);
									if(bCfg == false)
									{
										MsGridUtils.SetValue(row.cells[2], LangUtils.Translate("status.AS_CFG_ERROR"));
									}

									// bei Komm-Fehler bleibt die Zeile auch wenn Station wieder online ist selectable=false
									if (!bSelectable)
										MsGridUtils.Enable(row);

									break;
								case HwStationStatus.CAsStatus.AS_OFFLINE:
									// Offline disables the row only if no export is running.
									// Otherwise only the text changes, so the export row keeps its
									// gold marking.
									if (!bSelectable)
									{
										MsGridUtils.SetValue(row.cells[2], LangUtils.Translate("status.AS_OFFLINE"));
										MsGridUtils.Disable(row);
									}
	                                else
	                                {
	                                    MsGridUtils.SetValue(row.cells[2], LangUtils.Translate("status.AS_OFFLINE"));
	                                }
									break;
								case HwStationStatus.CAsStatus.AS_KOMM_ERROR:
									MsGridUtils.SetValue(row.cells[2], LangUtils.Translate("status.AS_COMM_ERROR"));
									// Communication and IP errors disable the row even while an
									// export for it is running.
									MsGridUtils.Disable(row);
									break;
								case HwStationStatus.CAsStatus.AS_IP_ERROR:
									MsGridUtils.SetValue(row.cells[2], LangUtils.Translate("status.AS_IP_ERROR"));
									MsGridUtils.Disable(row);
									break;
								case HwStationStatus.CAsStatus.AS_CFG_WARNING:
								case HwStationStatus.CAsStatus.AS_CFG_ERROR:
	                            case HwStationStatus.CAsStatus.AS_CFG_NAME:
									// The three configuration states share this branch. Each gets
									// its own text and, like online, enables the row when no
									// export is running.
									string strTxt = "???";
									if (asState == HwStationStatus.CAsStatus.AS_CFG_ERROR)
										strTxt = LangUtils.Translate("status.AS_CFG_ERROR");
	                                else if (asState == HwStationStatus.CAsStatus.AS_CFG_WARNING)
	                                    strTxt = LangUtils.Translate("status.AS_WARNING");
	                                else if (asState == HwStationStatus.CAsStatus.AS_CFG_NAME)
	                                    strTxt = LangUtils.Translate("status.AS_CFG_NAME");

									MsGridUtils.SetValue(row.cells[2], strTxt);

	                                // bei Komm-Fehler bleibt die Zeile auch wenn Station wieder online ist selectable=false
	                                if (!bSelectable)
										MsGridUtils.Enable(row);
									break;
							}//switch
						}
					}

					// vorhandene IPadr.
					if (asState == HwStationStatus.CAsStatus.AS_IP_ERROR)
					{
						// asState keeps its default when GetModulStatus fails, so the IP cell is
						// marked yellow only after a successful status read.
						MsGridUtils.SetBackColor(row.cells[1], System.Drawing.Color.Yellow);
					}
				}

				// Re-evaluated after every status change, since enabling or disabling a row can
				// change what is checked.
				UpdateButton();
			} catch (System.Exception)
			{
			}

        }//GeraeteStatus_NewData

        //----------------------------
        // Message von Applikation eingetroffen
        //----------------------------
        public uint ClientMessengerNotify(object source, SaPlugInEventArgs args, bool bUseInvokeRequired)
        {
            // Marshals only when the caller asks for it. Otherwise the status update runs on
            // whatever thread called.
            if (bUseInvokeRequired == true && this.InvokeRequired)
            {
                // After marshalling, this call returns 0 no matter what the UI-thread call
                // returned.
                this.Invoke(new GpMessengerClient.MessengerNotifyDelegate(ClientMessengerNotify), source, args, bUseInvokeRequired);
            }
            else
            {
                EventHint hint = args.Hint;
                switch (hint)
                {
					// SINGLE STATION:
                    case EventHint.OPC_STATION_STATE_COomModl_NOT_USE:  // 1506
                        // Only a uint payload is treated as a station number. Other payloads are
                        // ignored, but the method still returns 1 for this hint.
                        if (args.Daten != null && args.Daten is uint)
                        {
                            uint uiVal = (uint)args.Daten;
							GeraeteStatus_NewData(uiVal);
                        }
                        return 1;
                }//switch
            }
            return 0;
        }//ClientMessengerNotify
       
    }// class FormParaExportFromStation
}
