/*
 * Shows every project CPU module in a grid with its live status, and lets the user back up module
 * tables, take over changed parameters and send rebuilt symbol tables, web files and process-view
 * files to the checked modules. The Load handler builds the project symbol tables and the grid,
 * registers a messenger client and creates the access command manager; button and menu handlers
 * depend on those objects existing. Status notifications arrive through ClientMessengerNotify,
 * which runs GeraeteStatus_NewData and rewrites the row cells. UpdateButton and the station-list
 * helpers then read the cell texts ("ONLINE", "RUN", "Upload") back as state, together with each
 * row's m_lWait tick stamp. On close, the checked rows are written back to the project, and the
 * access manager and messenger client are released.
 */
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.E33_Utils.Trace;
using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.HwUtils;
using UploadViaFtp = IXRIRIO.GrafPro.HwUtils.UploadViaFtp;
using IXRIRIO.GrafPro.HwUtils.UploadViaFtp;
using IXRIRIO.GrafPro.Socket;
using IXRIRIO.GrafPro.SymTab;
using IXRIRIO.MSGrid;
using SaPluginInterface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.E33_Utils.Timer;

namespace GrafPro2
{
	public class FormUploadCpu : 
		System.Windows.Forms.Form,
        IXRIRIO.E33_Utils.GrafPro.IMessengerNotify
	{
        /// <summary>
        /// Grid column indexes. The six columns created in PrepareGrid are reached as COL_CHECK
        /// (0), COL_IP (1), COL_ONLINE (2) and COL_CONTROL (3). The status and time columns are
        /// addressed as COL_ONLINE + 2 and COL_ONLINE + 3. COL_ONLINE + 1 is the same column as
        /// COL_CONTROL.
        /// </summary>
        private const int COL_CHECK = 0;
        private const int COL_IP = 1;
        private const int COL_ONLINE = 2;
        private const int COL_CONTROL = 3;

        // milliseconds of a steady clock, as kernel32's GetTickCount64 (which Mono lacks) gives them
        private static ulong GetTickCount64() { return (ulong)(System.Diagnostics.Stopwatch.GetTimestamp() / (System.Diagnostics.Stopwatch.Frequency / 1000)); }

		/// <summary>
		/// Latches the first SetHeight600(true) call, so the 180 px shrink is applied at most once.
		/// </summary>
		private bool m_bHeight600 = false;
        /// <summary>
        /// Maps each station number to its RowInfo: the grid row plus m_lWait, the tick stamp of
        /// the last upload or default-table write, which is compared against DELAY.
        /// </summary>
        private GridInfo m_GridInfo = new GridInfo();
        private System.Windows.Forms.RichTextBox richTextBox1;

		private IXRIRIO.GrafPro.Socket.AccessHandleCmdManager m_mgr = null;
        /// <summary>
        /// Keyed by TN.TN for every command that m_mgr accepted in CreateSymTabAndFiles.
        /// Hashtable.Add throws on a key that is already present.
        /// </summary>
        private Hashtable m_tabTN = new Hashtable();
		private string m_strAnlagenName="";
		/// <summary>
		/// Hold time in milliseconds. It is overwritten in the constructor from the registry upload
		/// timeout. While a row's m_lWait is younger than this, a "RUN" report does not replace the
		/// "Upload" text shown in the control column.
		/// </summary>
		private int DELAY = 30000;
		private IXRIRIO.MSGrid.CGridRow m_SelectedRow = null;
		private IXRIRIO.GrafPro.HwUtils.HwAnlagenStatus AnlagenStatus = null;
		/// <summary>
		/// Set by ModuleAdressieren just before the dialog closes, so the caller can read which CPU
		/// was picked. It stays null otherwise.
		/// </summary>
		public IXRIRIO.GrafPro.HwUtils.CpuInfo adrCpu = null;
		private IXRIRIO.GrafPro.DataBase.Anlage anl=null;
        private bool m_check = false;
		private IXRIRIO.GrafPro.HwUtils.HwInfo infoHw = null;
		private IXRIRIO.GrafPro.HwUtils.CpuInfoList m_CpuInfoList = null;
        /// <summary>
        /// Null except while Upload_Symtabs runs. CreateSymTabAndFiles only collects the processed
        /// CPUs into it when it is non-null.
        /// </summary>
        private List<IXRIRIO.GrafPro.HwUtils.CpuInfo> m_ActiveCpuList = null;
        /// <summary>
        /// Progress counter passed by ref into the FTP upload helpers; -1 means no progress display
        /// is running.
        /// </summary>
        private int m_iProgress = -1;

		#region SaPlugin Interface
		/// <summary>
		/// Messenger client, created once in Load and terminated in FormClosed; status
		/// notifications come in through it.
		/// </summary>
		IXRIRIO.E33_Utils.GrafPro.GpMessengerClient m_mCli=null;
		#endregion

		private IXRIRIO.MSGrid.CMSGrid cmsGrid;
		private System.Windows.Forms.CheckBox chkBox_Toogle_Rtf;
		private System.Windows.Forms.Button btnUploadSymbTab;
		private System.Windows.Forms.Label lblTN;
		private System.Windows.Forms.Label labelInfo;
		private System.Windows.Forms.Button btn_SymTabCreate;
		private System.Windows.Forms.RichTextBox richTextBox2;
		private System.Windows.Forms.Button m_ctrlOKButton;
        /// <summary>
        /// Station picked by the last context menu that enabled a save or undo item. It stays 0
        /// when none was enabled, and the save/undo handlers then return at once.
        /// </summary>
        private uint m_SelStation = 0;
        /// <summary>
        /// Status of the CPU under the last right-click. The context-menu handlers use it, and most
        /// of them dereference it without a null check.
        /// </summary>
        private IXRIRIO.GrafPro.HwUtils.HwStationStatus m_SelModStat = null;
		private System.Windows.Forms.Button btnLoadParam;
		private bool m_OnlineBetrieb = false;
		private bool m_OnlineStatus = false;

		/// <summary>
		/// Stays null when the project is not found or its construction throws, in which case
		/// GeraeteStatus_NewData skips all version checks.
		/// </summary>
		private AppMainForm.BuildProjectDependencies m_projDependencies = null;
		/// <summary>
		/// Per CPU ID record of version mismatches, refreshed on every status update and read by
		/// the context menu and ShowVersionDetails.
		/// </summary>
		private Dictionary<uint, AppMainForm.BuildProjectDependencies.MismatchVersion> m_tabMismatchVersion = new Dictionary<uint, AppMainForm.BuildProjectDependencies.MismatchVersion>();	

        /// <summary>
        /// Working tables for the static symbol table, the dynamic symbol table and the SarTab.
        /// They are created in Load and filled by the backup, parameter and undo operations.
        /// </summary>
        private SymTabSta m_SymTabSta = null;
        private SymTabDyn m_SymTabDyn = null;
        private SarTab m_SarTab = null;
        private AnlagenSymtabs m_AnlagenSymtabs = null;

        private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Only stores arguments and prepares version dependencies. The project tables, the grid
		/// and the connections are all set up later in FormUploadCpu_Load.
		/// </summary>
		public FormUploadCpu(string strAnlagenName, bool check)
		{
			m_strAnlagenName = strAnlagenName;		
            m_check = check;

			try
			{
				// Local anl shadows the field; the field itself is only filled in Load.
				IXRIRIO.GrafPro.DataBase.Anlage anl = Daten.GetProjekt(m_strAnlagenName);
				if (anl != null)
					m_projDependencies = new AppMainForm.BuildProjectDependencies(anl);
			}
			catch(Exception)
			{ }

			// The registry timeout is cast to int, so DELAY holds milliseconds in the same unit as
			// GetTickCount64 differences.
			DELAY = (int)(Registry.Daten.UpLoadSymTab_Timeout);
			// InitializeComponentDPI must run after InitializeComponent, because it resizes
			// controls that only exist once the designer code has created them.
			InitializeComponent();
			InitializeComponentDPI();
        } 
        ///<summary>
        ///Set Label/Button/Textbox Size and Position at high DPI
        ///</summary>
        private void InitializeComponentDPI()
        {  
            // The out values are read only when GetSystemDPIScaling returns true; on false the
            // designer layout stays untouched.
            int dpiSettingCurrentWindow;          //The DPI scaling setting of the current window
            int dpiSettingPrimScreen;             //The DPI scaling setting of the primary screen
            if (IXRIRIO.E33_Utils.SystemSettings.GetSystemDPIScaling(out dpiSettingCurrentWindow, out dpiSettingPrimScreen))
            {
                // 96 DPI is the 100 % baseline. If either the window or the primary screen is
                // above it, the form switches to DPI auto-scaling and the bottom buttons, info
                // label, checkbox and create button get fixed sizes and positions.
                if (dpiSettingCurrentWindow > 96 || dpiSettingPrimScreen > 96)
                {
                    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
                    btnUploadSymbTab.Size = new System.Drawing.Size(305, 24);
                    btnUploadSymbTab.Location = new System.Drawing.Point(10, 552);
                    btnUploadSymbTab.Font = new System.Drawing.Font("MS Sans Serif", 7.5f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                    btnLoadParam.Size = new System.Drawing.Size(325, 24);
                    btnLoadParam.Location = new System.Drawing.Point(323, 552);
                    btnLoadParam.Font = new System.Drawing.Font("MS Sans Serif", 7.5f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                    m_ctrlOKButton.Size = new System.Drawing.Size(115, 24);
                    m_ctrlOKButton.Location = new System.Drawing.Point(733, 552);
                    m_ctrlOKButton.Font = new System.Drawing.Font("MS Sans Serif", 7.5f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                    chkBox_Toogle_Rtf.Location = new System.Drawing.Point(705, 558);
                    chkBox_Toogle_Rtf.Size = new System.Drawing.Size(15, 18);
                    labelInfo.Location = new System.Drawing.Point(660, 552);
                    labelInfo.Size = new System.Drawing.Size(40, 24);
                    btn_SymTabCreate.Location = new System.Drawing.Point(687, 12);
                    btn_SymTabCreate.Size = new System.Drawing.Size(166, 47);
                    btn_SymTabCreate.Font = new System.Drawing.Font("MS Sans Serif", 7.5f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                }
            }
        }
		/// <summary>
		/// Shrinks the form, the grid and both log boxes by 180 px, and moves the bottom row of
		/// controls up by the same amount. For example, the upload button at Y 555 moves to Y 375.
		/// A call with false neither changes anything nor sets the latch.
		/// </summary>
		public void SetHeight600(bool bVal)
		{
			if(m_bHeight600)	// wurde bereits verändert ?
				return;

			// nur einmal verändern
			if(bVal)
			{
				m_bHeight600 = bVal;
				int diff = 180;

				// Layout is suspended so the several size and location changes are applied in one
				// pass; ResumeLayout(false) does not force an immediate relayout.
				this.SuspendLayout();

				// Dialog-Fenster kleiner machen
				this.Size = new Size(this.Size.Width, this.Size.Height-diff);
				
				// Grid
				this.cmsGrid.Size = new Size(this.cmsGrid.Size.Width, this.cmsGrid.Size.Height - diff);

				// RichTextBox1
				richTextBox1.Size = new Size(richTextBox1.Size.Width, richTextBox1.Size.Height - diff);
				richTextBox2.Size = new Size(richTextBox2.Size.Width, richTextBox2.Size.Height - diff);

				//Buttons
				this.btnUploadSymbTab.Location = new Point(btnUploadSymbTab.Location.X, btnUploadSymbTab.Location.Y - diff);
				this.m_ctrlOKButton.Location = new Point(m_ctrlOKButton.Location.X, m_ctrlOKButton.Location.Y - diff);
				this.btnLoadParam.Location = new Point(btnLoadParam.Location.X, btnLoadParam.Location.Y - diff);
				this.labelInfo.Location = new Point(labelInfo.Location.X, labelInfo.Location.Y - diff);
				this.chkBox_Toogle_Rtf.Location = new Point(chkBox_Toogle_Rtf.Location.X, chkBox_Toogle_Rtf.Location.Y - diff);

				this.ResumeLayout(false);
			}
		}


		/// <summary>
		/// Load sequence: build the symbol tables, sync-read their sections, create the working
		/// tables, initialise the plant status, build the grid, hook up messaging, switch online
		/// and create the access manager. An early return after a failed table build leaves the
		/// grid empty and m_mgr null.
		/// </summary>
		private void FormUploadCpu_Load(object sender, System.EventArgs e)
		{
            IXRIRIO.E33_Utils.Timer.Stopwatch t = new IXRIRIO.E33_Utils.Timer.Stopwatch();
            t.Start();
            
            // Fills the field that FormClosing, PrepareGrid and the upload paths use. A missing
            // project leaves it null.
            anl = Daten.GetProjekt(m_strAnlagenName);

            // Marks the start dialog as active and enables the online warning for the rest of the
            // application, until FormClosed resets SystemstartAktiv.
            Globals.SystemstartAktiv = true;
            Globals.ShowOnlineWarning = true;

            infoHw = new HwInfo();
            m_CpuInfoList = new CpuInfoList();


            m_AnlagenSymtabs = Globals.AnlagenSymtabs as AnlagenSymtabs;

            IXRIRIO.E33_Utils.Timer.Stopwatch ts = new IXRIRIO.E33_Utils.Timer.Stopwatch();
            ts.Start();
            // Statusmeldung beim Erstellen der Symboltabellen
            ((IAppFormFunc)Globals.AppForm).WriteStatusMessage(LangUtils.Translate("GrafPro.Meldung.SymTabErzeugen") + " ...");
            try
            {
                // Builds the tables for the whole project. On failure the error is logged and
                // shown, and the null result makes Load return below.
                m_AnlagenSymtabs = new AnlagenSymtabs();
            }
            catch (Exception ee)
            {
                m_AnlagenSymtabs = null;

                //Exception-Objekt erstellen und anzeigen
                IXRIRIO.E33_Utils.Exception.GPException gpEx = IXRIRIO.E33_Utils.Exception.GPException.CastException(ee);

                IXRIRIO.E33_Utils.EventLog.SaEventLog.Do.WriteToErrLog(System.Reflection.MethodBase.GetCurrentMethod(), gpEx);
                IXRIRIO.E33_Utils.EventLog.SaErrorMessageBox.DisplayError(gpEx);
            }
            ((IAppFormFunc)Globals.AppForm).WriteStatusMessage("");
            GProTraceMsg.Debug.Send("  FormUploadCpu-MakeSymTab: " + ts.GetSplitTimeInMilliseconds().ToString("f3") + " [ms]");

            if (m_AnlagenSymtabs == null)
                return;

            // Publishes the freshly built tables globally, replacing whatever instance was there
            // before.
            Globals.AnlagenSymtabs = m_AnlagenSymtabs;

            // Wartehinweis beim Sync-Lesen der Symboltabellen 
            ((IAppFormFunc)Globals.AppForm).AddWaiter(1, 
                "SymTabReadSyncSections", 
                LangUtils.Translate("MSG_SymTabReadSyncSections"),
                null);
            // A failing sync read is swallowed. The waiter is removed after the try in both cases,
            // so the wait notice cannot stay up.
            try
            {
                ts.Start();
                ((IAppFormFunc)Globals.AppForm).WriteStatusMessage(LangUtils.Translate("GrafPro.Meldung.SymTabReadSyncSections") + " ...");
                m_AnlagenSymtabs.ReadSyncSections();
                ((IAppFormFunc)Globals.AppForm).WriteStatusMessage("");
                GProTraceMsg.Debug.Send("  FormUploadCpu-ReadSyncSections: " + ts.GetSplitTimeInMilliseconds().ToString("f3") + " [ms]");
            }
            catch (System.Exception)
            {
            }
            // End SyncRead
            ((IAppFormFunc)Globals.AppForm).RemoveWaiter("SymTabReadSyncSections", true);

            m_SymTabSta = new SymTabSta();
            m_SymTabDyn = new SymTabDyn();
            m_SarTab = new SarTab();
            
            // Cast with "as", so a global of another type gives null and Init throws out of Load.
            AnlagenStatus = Globals.AnlagenStatus as HwAnlagenStatus;
            AnlagenStatus.Init();
            // PrepareGrid needs m_CpuInfoList and anl, both set earlier in this method.
            PrepareGrid();

            // The client is created only once, even if Load were to run again.
            if (m_mCli == null)
                m_mCli = Globals.GrafProMessenger.CreateClient(this);

            // Switches offline operation off both locally and globally, then asks the hardware
            // layer to send the module status.
            this.m_OnlineBetrieb = Globals.OnlineBetrieb = false;
            HwMsgUtils.SendMessage(EventHint.HW_STATUS_MODUL_XML_REQUEST, null);

            // Remembers the previous global online status before forcing it to true for the
            // dialog's lifetime.
            m_OnlineStatus = Globals.OnlineStatus;
            Globals.OnlineStatus = true;
            
            HwMsgUtils.SendMessage(EventHint.PING_REQUEST, true);

            //AccessManager anlegen für nicht blockierende LeseÜbertragung
            m_mgr = CpuConnectionManager.ModulConnectionManager.CreateAccessCmdManager(this);

            GProTraceMsg.Debug.Send("  FormUploadCpu_Load: " + t.GetSplitTimeInMilliseconds().ToString("f3") + " [ms]");
        }

        private void m_ctrlOKButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

		/// <summary>
		/// If any row's checkbox cell carries the active-row color (see IsSystemstartActive), the
		/// user must confirm closing. "No" cancels the close; otherwise the project is saved
		/// conditionally.
		/// </summary>
		private void FormUploadCpu_FormClosing(object sender, FormClosingEventArgs e)
		{

			if(IsSystemstartActive())
			{
				string strFehler = LangUtils.Translate("Systemstart");
				string strMsg = LangUtils.TranslateMsgBoxText("MSG_SystemstartAktiv");

				DialogResult result = IXRIRIO.E33_Utils.MessageBoxSa.Show(strMsg, strFehler, 
					MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
				if(result == DialogResult.No)
				{
					e.Cancel = true;
					return;
				}
			}
			
			anl.SaveToDBExCond(false);
		}

		/// <summary>
		/// Sets the translated captions and grid colors, adds six column headers, then adds one row
		/// per CPU that the AS list knows. It finishes by evaluating the buttons and running a
		/// status update for every row.
		/// </summary>
		private void PrepareGrid()
		{
            this.SuspendLayout();

			this.Text = LangUtils.Translate("Systemstart") + " [" + m_strAnlagenName + "]";
            btnUploadSymbTab.Text = LangUtils.Translate("GrafPro.DlgUC_Erstellen");
            btnLoadParam.Text = LangUtils.Translate("m_ctrlLoadParam");
            m_ctrlOKButton.Text = LangUtils.Translate("$btnSchliessen");

            this.cmsGrid.BackColor = MsGridUtils.GRID_COLOR_Background;
            this.cmsGrid.rowBackColor = Color.White;
            this.cmsGrid.alternateRowBackColor = Color.White;
			this.cmsGrid.Text = LangUtils.Translate("GrafPro.DlgUC_LogAdr");
            this.cmsGrid.rowHeadersWidth = 40;

			CGridColumnHeader ch = new CGridColumnHeader();
            ch.text = LangUtils.Translate("GrafPro.DlgUC_CpuModule");
			ch.width=140;
			cmsGrid.columnHeaders.Add(ch);

			//CPU Modul IP-Adresse
			//--------------------
			CGridColumnHeader ch2 = new CGridColumnHeader();
            ch2.text = "Ip Adr";
			ch2.width = 100;
			cmsGrid.columnHeaders.Add(ch2);

            //Komm-Status
            CGridColumnHeader ch3 = new CGridColumnHeader();
            ch3.text = LangUtils.Translate("GrafPro.DlgUC_KommState");
			ch3.width=90;
			cmsGrid.columnHeaders.Add(ch3);

			//Modul-Status
			//------------
			CGridColumnHeader ch4 = new CGridColumnHeader();
            ch4.text = LangUtils.Translate("GrafPro.DlgUC_ModulState");
			ch4.width=110;
			cmsGrid.columnHeaders.Add(ch4);

            //Status
            //------
            CGridColumnHeader ch5 = new CGridColumnHeader();
            ch5.text = LangUtils.Translate("GrafPro.DlgUC_Status");
            ch5.width = 240;
            cmsGrid.columnHeaders.Add(ch5);

            CGridColumnHeader ch6 = new CGridColumnHeader();
            ch6.text = LangUtils.Translate("GrafPro.DlgUC_Zeit");
            cmsGrid.columnHeaders.Add(ch6);

			cmsGrid.rows.Clear();

			// Liste der CPU Module
			//
			List<uint> listOfflineCpus = new List<uint>();
            // CPUs whose AsID is not found in the global AS list get no row, so no later operation
            // can reach them.
            foreach (CpuInfo cpu in m_CpuInfoList.CpuListe)
			{
                if (((IXRIRIO.GrafPro.WmBibliothek.Automationsstationen)Globals.AS_Liste).FindId(cpu.AsID) == null)
                {
                    continue;
                }
					
				// A row is treated as unusable when communication is locked or the IP string is
				// not a valid address. Such a row gets read-only colors, an unselectable and
				// unchecked box, and empty status cells.
				bool bOnlineError = cpu.KommSperre || !TypeCheck.IsIpAddr(cpu.IpAdr);
				
				if (!bOnlineError) 
					listOfflineCpus.Add(cpu.Station);

				// Tells the connection manager per station whether its socket should be treated as
				// blocked, using the same error flag as the row.
				CpuConnectionManager.ModulConnectionManager.SetCommStatusConnectionSocket(cpu.Station, bOnlineError);

                CGridRow row=null;
                
                // The row header is the station as two digits, for example station 5 gives "05".
                // GetEnabledCpus and the right-click handler parse or look it up from this text.
                row = new CGridRow(cpu.Station.ToString("d2")); 

                //Cpu
				//---
                CGridCheckBoxCell cSysStart = new CGridCheckBoxCell();
				cSysStart.directClick = true;
                // The tag holds the CPU ID as a uint. FormClosed writes only tags of that exact
                // type back into SelectCpuToUpload, and rows without a tag are skipped everywhere.
                cSysStart.tag = (uint)cpu.ID;

                cSysStart.Text = cpu.AS_Name;
				// The check state is restored from the project's saved selection, but only for
				// rows without an online error.
				cSysStart.Value = !bOnlineError && anl.SelectCpuToUpload.ContainsKey((uint)cpu.ID);
				cSysStart.selectable =!bOnlineError;
				if (bOnlineError)
					cSysStart.backColor = MsGridUtils.CELL_COLOR_ReadOnly;
				row.cells.Add(cSysStart);

				//IP-Adresse
				//----------
                CGridTextCell c2 = new CGridTextCell();
                c2.Value = cpu.IpAdr;
				if (bOnlineError)
					c2.backColor = MsGridUtils.CELL_COLOR_ReadOnly;
				row.cells.Add(c2);

				//Komm-State
				//----------
                string strState = "";
                if (cpu.KommSperre) strState = LangUtils.TranslateCond("DISABLED");

                CGridTextCell c3 = new CGridTextCell();
				c3.Value = strState;
				if (bOnlineError)
					c3.backColor = MsGridUtils.CELL_COLOR_ReadOnly;
				row.cells.Add(c3);

				//Mod-State
				//---------
                CGridTextCell c4 = new CGridTextCell();
                c4.tag = "";
				// " ? " marks a status that has not been received yet. GeraeteStatus_NewData
				// always overwrites a control cell that still holds it.
				c4.Value = bOnlineError ? "" : (" ? ");
				if (bOnlineError)
					c4.backColor = MsGridUtils.CELL_COLOR_ReadOnly;
				row.cells.Add(c4);

                CGridTextCell c5 = new CGridTextCell();
				c5.Value = bOnlineError ? "" : (" ? ");
				if (bOnlineError)
					c5.backColor = MsGridUtils.CELL_COLOR_ReadOnly;
				row.cells.Add(c5);

                CGridTextCell c6 = new CGridTextCell();
				c6.Value = "";
				if (bOnlineError)
					c6.backColor = MsGridUtils.CELL_COLOR_ReadOnly;
				row.cells.Add(c6);



                // Every row starts disabled; only an AS_ONLINE status with a valid start
                // configuration enables it in GeraeteStatus_NewData.
                MsGridUtils.Disable(row);
				this.cmsGrid.rows.Add(row);

                // Registers the row under its station. The false and 0 arguments start the entry
                // with no wait stamp.
                RowInfo ri = new RowInfo(cpu.Station, row, false, 0);
                this.m_GridInfo.Add(cpu.Station, ri);
			}

			// Stretches the last (time) column, which was created without a width, over the
			// remaining grid width.
			this.cmsGrid.extendLastColumn();

			UpdateButton();

            //Alle CPU-Module prüfen
			foreach (RowInfo ri in this.m_GridInfo.Values)
				GeraeteStatus_NewData(ri.m_uiStation);

            this.ResumeLayout(false);
		}

		/// <summary>
		/// Enables upload and parameter takeover only when at least one checked row reads "ONLINE"
		/// and every checked online row shows "RUN" or "modification lock". Checked rows that are
		/// not online are ignored. Example: two checked online rows showing "RUN" and "BUSY" give
		/// checkCnt 2 but bEnable false, so both buttons are disabled.
		/// </summary>
		private void UpdateButton()
		{
			int checkCnt = 0;   // checked cpus
			bool bEnable = true;
			
			foreach (CGridRow row in cmsGrid.rows)
			{
				CGridCheckBoxCell clmCheckBox = row.cells[0] as CGridCheckBoxCell;
				if (clmCheckBox != null && clmCheckBox.Value)
				{
                    string strIsOnline = MsGridUtils.GetValue(row.cells[COL_ONLINE]);
                    string strIsTxt = MsGridUtils.GetValue(row.cells[COL_CONTROL]);
                    if (strIsOnline == "ONLINE")
                    {
                        ++checkCnt;

                        if (!strIsTxt.Contains("RUN") && !strIsTxt.Contains("modification lock"))
                        {
                            bEnable = false;
                        }
                    }
				}
			}
			
			btnUploadSymbTab.Enabled = bEnable && checkCnt > 0;
			btnLoadParam.Enabled = btnUploadSymbTab.Enabled;

			// The enabled case hides the progress log and re-enables Close. The disabled case
			// leaves both as they are.
			if(btnUploadSymbTab.Enabled)
			{
				this.richTextBox2.Visible = false;
				this.m_ctrlOKButton.Enabled = true;
			}
		}

		/// <summary>
		/// Reassigns the whole text to append a line; Update repaints at once, because callers run
		/// long synchronous work on the UI thread.
		/// </summary>
		private void WriteLineRTF(string strValue)
		{
			richTextBox1.Text = richTextBox1.Text + strValue + "\r\n";
			this.richTextBox1.Update();
		}

		/// <summary>
		/// Same append for a given box, also scrolling to the caret.
		/// </summary>
		private void WriteLineRTF(string strValue, RichTextBox tb)
		{
			tb.Text = tb.Text + strValue + "\r\n";
			tb.Update();
			tb.ScrollToCaret();
		}

		/// <summary>
		/// Writes symtab.ini for each chosen row, converts the static table to binary, and
		/// optionally writes that binary and sends it to the module through m_mgr. bAllCpu ignores
		/// the enabled and checked state; the other two flags come from the registry or the caller.
		/// The whole log replaces richTextBox1 at the end.
		/// </summary>
		void CreateSymTabAndFiles(bool bAllCpu, bool bSendSymTabToModulFlag, bool bCreateSymTabBin)
		{
            StringBuilder strLog = new StringBuilder();
            richTextBox1.Text = "";

            string strMsg;
			
			IXRIRIO.E33_Utils.Timer.Stopwatch swA = new IXRIRIO.E33_Utils.Timer.Stopwatch();

			try
			{

				foreach (RowInfo ri in this.m_GridInfo.Values)
				{
					CGridRow row = ri.m_Row;
                    CGridCheckBoxCell clmCheck = row.cells[COL_CHECK] as CGridCheckBoxCell;

                    // A row needs a checkbox cell with a tag even when bAllCpu is set.
                    if (clmCheck == null || clmCheck.tag == null)
                    {
                        continue;
                    }
                    if (!clmCheck.enabled && !bAllCpu)
                    {
                        continue;
                    }
                    if (!clmCheck.Value && !bAllCpu)
                    {
                        continue;
                    }

					// Stamps the row's wait time before anything is sent, so status updates inside
					// DELAY keep the "Upload" text.
					ri.m_lWait = GetTickCount64();

                    uint station = ri.m_uiStation;
					
					IXRIRIO.GrafPro.SymTab.SymTabCPU tabCPU = m_AnlagenSymtabs.GetSymTab(station);
					
					CpuInfo cpuInfo;
					// The CpuInfo is collected before the null-table check. Upload_Symtabs
					// therefore also handles stations that have no symbol table here.
					if (m_ActiveCpuList != null)
					{
						cpuInfo = m_CpuInfoList.FindCpu(station.ToString());
						m_ActiveCpuList.Add(cpuInfo);
					}

					if (tabCPU == null) 
						continue;

					strLog.Append(tabCPU.LogMsg.ToString());

                    // Per-station folder under the project path, for example LogAdr 7 gives
                    // "...\SYMTAB\07\symtab.ini".
                    string dir = anl.ProjektPfad + "\\SYMTAB\\" + tabCPU.LogAdr.ToString("D2");
                    string dirFileText = dir + "\\symtab.ini";

                    tabCPU.SymTabToTextFile(dirFileText);

                    // Symboltabelle binär erstellen, nach Registry steuerbar
					byte[] symTabBin = null;
					// The binary is built whether or not it is later written or sent; symTabBin
					// stays null when conversion produced nothing.
					bool bRes = tabCPU.ConvertStaticSymTabToBin(strLog, out symTabBin);

					if (symTabBin != null)
					{
						string dirFileBin = dir + "\\symtab_bin";

						if(bCreateSymTabBin)
							SymTabCPU.WriteBinArrayToFile(symTabBin, dirFileBin);
						else
							SymTabCPU.WriteBinArrayToFile(null, dirFileBin);	// evtl. altes File löschen
					}

					// Symboltabelle binär übertragen, nach Registry steuerbar
					if (bSendSymTabToModulFlag)
					{
						if (symTabBin != null)
						{
							strMsg = LangUtils.Translate("MSG_Systemstart_Senden", tabCPU.LogAdr.ToString());
							WriteLineRTF(strMsg, richTextBox2);

							SetTextModulState("Upload", tabCPU.LogAdr);

							// Sends the binary to the module at LogAdr through the access manager.
							// A non-empty ERROR string only logs a failure line, and the loop
							// continues with the next row.
							TNdata TN = m_mgr.SendCmd(tabCPU.LogAdr, 0, 3, symTabBin);

							if(TN.ERROR.Length > 0)
							{
								strMsg = LangUtils.Translate("MSG_Systemstart_Senden_Fehler", tabCPU.LogAdr.ToString())+"[ERROR: "+TN.ERROR+"]";
								strLog.AppendLine(strMsg);
							}
							else
							{
								// A transaction number already present makes Add throw; the catch
								// below then logs the error and ends the remaining rows.
								m_tabTN.Add(TN.TN, TN);
								
								strMsg = LangUtils.Translate("MSG_Systemstart_Senden", tabCPU.LogAdr.ToString());
								strLog.AppendLine(strMsg);
							}
						}
						else
						{
							strMsg = LangUtils.Translate("MSG_Systemstart_Senden_Fehler", tabCPU.LogAdr.ToString())+"[Buff == null]";
							strLog.AppendLine(strMsg);
						}
					}
					else
					{
                        strLog.AppendLine("Symtab für CPU nicht übertragen (SendSymTabToModulFlag ist false)");
					}
				}
				
				// Elapsed time of the whole pass. swA is never started explicitly, so its split
				// time covers whatever its constructor measures.
				strLog.AppendLine("Symtab's des Projektes <" + anl.Name + "> erstellen und übertragen - " + swA.GetSplitTimeInMilliseconds().ToString("f3") + " ms");

			}
			catch(Exception e)
			{
				// Any exception stops processing of the remaining rows, but the log collected so
				// far is still shown.
				strLog.AppendLine("ERROR: " + e.Message);
			}

			richTextBox1.Text = strLog.ToString();
		}

        /// <summary>
        /// Rebuilds one row from the hardware status. It checks the CPU version against the project
        /// needs, compares the CPU clock, shows the run state, plant name and module state, enables
        /// or disables the row and sets colors, then re-evaluates the buttons. Any exception,
        /// including a failed station lookup, is swallowed.
        /// </summary>
        private void GeraeteStatus_NewData(uint uiStation)
        {
            try
            {
                RowInfo ri = this.m_GridInfo[uiStation];

                // A RowInfo with station 0 means there is no real row for this station.
                if (ri.m_uiStation == 0)
                    return;

                int iErrorCount = 0;
                CGridRow row = ri.m_Row;
                if (row != null)
                {
                    bool bDateError = false;
                    // Despite its name, true means no dependency problem. It turns false when the
                    // CPU version compares below the required one or when function blocks are
                    // unsupported, and stays true if the module reports no version.
                    bool bDependencyError = true;

                    HwStationStatus modstat = null;
                    bool bAsDisabled = false;
                    HwStationStatus.CAsStatus asStatus = default(HwStationStatus.CAsStatus);
                    HwStationStatus.CModStatus modStatus = default(HwStationStatus.CModStatus);
                    IXRIRIO.E33_Utils.SaProperty propSYSTART = null;
                    IXRIRIO.E33_Utils.SaProperty propSYSTEM = null;

                    // When no status is available, only the tail of the method runs (wait reset,
                    // colors and busy handling) on whatever the cells already hold.
                    if (this.AnlagenStatus.GetModulStatus(
                            out modstat,
                            out bAsDisabled,
                            out asStatus,
                            out modStatus,
                            out propSYSTART,
                            out propSYSTEM,
                            uiStation))	
                    {
                        if(m_projDependencies != null && m_projDependencies.TabRevCpu.ContainsKey((uint)modstat.m_Cpu.ID))
                        {
                            double fNecessaryCpuVersion = m_projDependencies.GetNecessaryCpuVersionFromProjectConfiguration((uint)modstat.m_Cpu.ID);
                            double fVersionCPU = double.NaN;
                            List<AppMainForm.BuildProjectDependencies.ItemPartsWithVersionNumber> listError = null;

                            IXRIRIO.E33_Utils.SaProperty propMODULVERS = modstat.PropList.Find("Modulversion");							
                            if (propMODULVERS != null)
                            {
                                fVersionCPU = IXRIRIO.E33_Utils.GpConvert.ToDouble(propMODULVERS.GetItemString("Version"));
                                // A result of 0 or more counts as sufficient. Below that, the
                                // parts that the reported version cannot support are fetched for
                                // the version dialog.
                                int rVer = AppMainForm.BuildProjectDependencies.CompareVersion(fVersionCPU, fNecessaryCpuVersion);
                                bDependencyError = rVer >= 0;

                                if (!bDependencyError)
                                    listError = m_projDependencies.NotSupportedPartsCpu((uint)modstat.m_Cpu.ID, fVersionCPU, double.NaN);
                            }

                            string geraetetyp = ((IXRIRIO.GrafPro.WmBibliothek.XML_Geraet)modstat.m_Cpu.Geraet).Geraetetyp;
                            Dictionary<int, List<int>> listFBs = m_projDependencies.NotSupportedFBsAtCpu((uint)modstat.m_Cpu.ID, geraetetyp);
                            // Any function block the device type does not support also marks the
                            // CPU as a version error, even if its version number is high enough.
                            if(listFBs.Count>0)
                                bDependencyError = false;

                            // The mismatch entry is created once per CPU ID and overwritten on
                            // every update. Empty lists are stored as null, which
                            // ShowVersionDetails checks for.
                            if (!m_tabMismatchVersion.ContainsKey((uint)modstat.m_Cpu.ID))
                                m_tabMismatchVersion.Add((uint)modstat.m_Cpu.ID, new AppMainForm.BuildProjectDependencies.MismatchVersion());
                            m_tabMismatchVersion[(uint)modstat.m_Cpu.ID].StationCPU = modstat.m_Cpu.Station;
                            m_tabMismatchVersion[(uint)modstat.m_Cpu.ID].IpCPU = modstat.m_Cpu.IpAdr;
                            m_tabMismatchVersion[(uint)modstat.m_Cpu.ID].TypCPU = geraetetyp;
                            m_tabMismatchVersion[(uint)modstat.m_Cpu.ID].VersionCPU = fVersionCPU;
                            m_tabMismatchVersion[(uint)modstat.m_Cpu.ID].NotSupportedPartsCpu = (listError!=null && listError.Count>0) ? listError : null;
                            m_tabMismatchVersion[(uint)modstat.m_Cpu.ID].NotSupportedFBsAtCpu = (listFBs!=null && listFBs.Count>0) ? listFBs : null;
                        }

                        IXRIRIO.E33_Utils.SaProperty sys = modstat.PropList.Find("SYSTEM");
                        if (sys != null)	// Datum
                        {
                            // "t" holds a Unix timestamp. A difference above 0.1 h (6 minutes)
                            // from the PC clock marks the date red. Example: CPU 10:00 and PC
                            // 10:07 give 0.117 h, so the cell is flagged.
                            string strUnixTime = sys.GetItemString("t");
                            DateTime cpuDate = IXRIRIO.E33_Utils.TimeUtils.GetWindowsDateTimeFromUnixTimestamp(strUnixTime);
                            DateTime guiDateTime = DateTime.Now;

                            string modDate = cpuDate.ToString("g");
                            if (Math.Abs((guiDateTime - cpuDate).TotalHours) > 0.1)
                            { 
                                bDateError = true;
                            }

                            // Writes the CPU time into the last column (COL_ONLINE + 3).
                            MsGridUtils.SetValue(row.cells[COL_ONLINE+3], modDate);
                        }

                        HwStationStatus.CAsStatus aCtrl = this.AnlagenStatus.TestSystemStart(modstat);
                        if (propSYSTART != null)
                        {
                            string state = propSYSTART.GetItemString("state");
                            string switched = propSYSTART.GetItemString("switched");

                            IXRIRIO.GrafPro.FormUtils.StatusErrorSection secStatusError = new IXRIRIO.GrafPro.FormUtils.StatusErrorSection(modstat.PropList.Find("FEHLER"));

                            iErrorCount = secStatusError.CountError();

                            // A busy AS status overrides whatever state the module reported.
                            if(asStatus== HwStationStatus.CAsStatus.AS_BUSY)
                                state = "BUSY";

                            // The control text is replaced when it is still the " ? " placeholder,
                            // when the new state is not a RUN state, or when DELAY has passed
                            // since m_lWait. Example with DELAY 30000: an upload at tick T
                            // followed by "RUN" at T+10000 keeps "Upload"; the same report at
                            // T+31000 replaces it. With m_lWait 0 the difference is huge, so the
                            // text is always replaced.
                            if (MsGridUtils.GetValue(row.cells[COL_CONTROL]) == " ? " ||
                                !state.Contains("RUN") || GetTickCount64() - ri.m_lWait > (ulong)DELAY
                                )
                            {
                                MsGridUtils.SetValue(row.cells[COL_CONTROL], state);
                                // A running CPU with counted errors is shown as "modification
                                // lock" when the error section reports it blocked, otherwise as
                                // "RUN - ERROR". Both texts still pass the RUN and lock checks
                                // used by UpdateButton.
                                if (state.Contains("RUN") && iErrorCount > 0)
                                {
                                    if (secStatusError.IsCpuBlocked)
                                    {
                                        MsGridUtils.SetValue(row.cells[COL_CONTROL], "modification lock");
                                    }
                                    else
                                    {
                                        MsGridUtils.SetValue(row.cells[COL_CONTROL], "RUN - ERROR");
                                    }                                
                                }
                            }
                        }
                        if (propSYSTEM != null)		// AnlagenName
                        {
                            // Status column text in the form "[STATION]- NAME, PROJEKT".
                            string strAnlage = "[" + propSYSTEM.GetItemString("STATION") + "]- ";
                            strAnlage += propSYSTEM.GetItemString("NAME");
                            strAnlage = strAnlage + ", " + propSYSTEM.GetItemString("PROJEKT");
                            MsGridUtils.SetValue(row.cells[COL_ONLINE+2], strAnlage);
                        }

                        // Online text priority: a locally disabled AS comes first, then a version
                        // error (which also disables the row), then the AS status.
                        if (bAsDisabled)	// Lokales Disable komplett alle CPU-Module
                        {
                            MsGridUtils.SetValue(row.cells[COL_ONLINE],
                                LangUtils.Translate("status.AS_DISABLED"));
                        }
                        else if(!bDependencyError)
                        {
                            MsGridUtils.SetValue(row.cells[COL_ONLINE],
                                LangUtils.Translate("status.AS_VERSION_ERROR"));

                            MsGridUtils.Disable(row);
                        }
                        else switch (asStatus)
                        {
                            case HwStationStatus.CAsStatus.AS_ONLINE:
                                MsGridUtils.SetValue(row.cells[COL_ONLINE],
                                    LangUtils.Translate("status.AS_ONLINE"));

                                int iNbTurbo = 0;
                                int iNbTurboErlaubt = 0;
                                // An online CPU is enabled only when its start configuration
                                // checks out; otherwise the online cell shows the config error
                                // text and the row keeps its previous enabled state.
                                bool bRes = modstat.CheckSysStartCfg(out iNbTurbo, out iNbTurboErlaubt);
                                if(bRes)
                                    MsGridUtils.Enable(row);
                                else
                                    MsGridUtils.SetValue(row.cells[COL_ONLINE],
                                        LangUtils.Translate("status.AS_CFG_ERROR"));

                                break;

                            case HwStationStatus.CAsStatus.AS_UNDEFINED:
                                MsGridUtils.Disable(row);
                                break;

                            // Offline and communication-error rows clear the control and status
                            // columns. The control column is COL_ONLINE + 1.
                            case HwStationStatus.CAsStatus.AS_OFFLINE:
                                MsGridUtils.SetValue(row.cells[COL_ONLINE],
                                    LangUtils.Translate("status.AS_OFFLINE"));
                                MsGridUtils.SetValue(row.cells[COL_ONLINE + 1], "");
                                MsGridUtils.SetValue(row.cells[COL_ONLINE + 2], "");
                                MsGridUtils.Disable(row);
                                break;
						
                            case HwStationStatus.CAsStatus.AS_KOMM_ERROR:
                                MsGridUtils.SetValue(row.cells[COL_ONLINE],
                                    LangUtils.Translate("status.AS_COMM_ERROR"));
                                MsGridUtils.SetValue(row.cells[COL_ONLINE + 1], "");
                                MsGridUtils.SetValue(row.cells[COL_ONLINE + 2], "");
                                MsGridUtils.Disable(row);
                                break;
						
                            case HwStationStatus.CAsStatus.AS_CFG_WARNING:
                                MsGridUtils.SetValue(row.cells[COL_ONLINE],
                                    LangUtils.Translate("status.AS_WARNING"));
                                MsGridUtils.Disable(row);
                                break;
						
                            case HwStationStatus.CAsStatus.AS_IP_ERROR:
                                MsGridUtils.SetValue(row.cells[COL_ONLINE],
                                    LangUtils.Translate("status.AS_IP_ERROR"));
                                MsGridUtils.Disable(row);
                                break;

                            case HwStationStatus.CAsStatus.AS_CFG_ERROR:
                                MsGridUtils.SetValue(row.cells[COL_ONLINE],
                                    LangUtils.Translate("status.AS_CFG_ERROR"));
                                MsGridUtils.Disable(row);
                                break;

                            case HwStationStatus.CAsStatus.AS_CFG_NAME:
                                MsGridUtils.SetValue(row.cells[COL_ONLINE],
                                    LangUtils.Translate("status.AS_CFG_NAME"));
                                MsGridUtils.Disable(row);
                                break;
                        }

                    }

                    string strSysStartState = ((CGridTextCell)row.cells[COL_CONTROL]).Value;
                    string strSysStartOnOff = ((CGridTextCell)row.cells[COL_ONLINE]).Value;
				
                    // Reset, falls im Systemstart schon mal "Upload" war, aber nicht mehr weitergeht
                    if(strSysStartState != "Upload" && !strSysStartState.Contains("RUN"))
                        ri.m_lWait=0;

                    // An online row still showing "Upload" gets the active row color.
                    // IsSystemstartActive looks for this same color on the checkbox cell when the
                    // dialog closes.
                    if(strSysStartOnOff == "ONLINE" && strSysStartState == "Upload")
                    {
                        if (GetTickCount64() - ri.m_lWait < (ulong)DELAY || !strSysStartState.Contains("RUN"))
                            MsGridUtils.SetBackColor(row, MsGridUtils.ROW_COLOR_Active);
                    }

                    if (bDateError)
                    {
                        MsGridUtils.SetBackColor(row.cells[COL_ONLINE+3], Color.Red);
                    }
                    if (asStatus == HwStationStatus.CAsStatus.AS_IP_ERROR)
                    {
                        MsGridUtils.SetBackColor(row.cells[COL_IP], Color.Yellow);
                    }
                    if (asStatus == HwStationStatus.CAsStatus.AS_CFG_NAME)
                    {
                        MsGridUtils.SetBackColor(row.cells[COL_ONLINE + 2], Color.Yellow);
                    }
				
                    // wenn beim SPS-Hochlauf die Startroutine "Upload" macht
                    if(modStatus == HwStationStatus.CModStatus.MOD_BUSY)
                    {
                        MsGridUtils.SetValue(row.cells[COL_ONLINE], "ONLINE");
                        MsGridUtils.SetValue(row.cells[COL_CONTROL], "BUSY");
                        MsGridUtils.SetValue(row.cells[COL_ONLINE + 2], "");
                        ri.m_lWait = 0;
                    }
            
                }
			         
                UpdateButton();
            }
            catch (Exception)
            {
            }
        }

		/// <summary>
		/// Messenger callback. When bUseInvokeRequired is set and the call comes from another
		/// thread, it re-enters itself on the UI thread through a synchronous Invoke and then
		/// returns 0. On the UI thread it returns 1 for HW_STATUS_NEW_DATA, which carries the
		/// station number as UInt32, and 0 for every other hint.
		/// </summary>
		public uint ClientMessengerNotify(object source, IXRIRIO.E33_Utils.GrafPro.SaPlugInEventArgs args, bool bUseInvokeRequired)
		{
			if(bUseInvokeRequired && this.InvokeRequired)
				this.Invoke(new IXRIRIO.E33_Utils.GrafPro.GpMessengerClient.MessengerNotifyDelegate(this.ClientMessengerNotify), new object[]{source, args, bUseInvokeRequired});
			else
			switch((EventHint)args.Hint)
			{
                case EventHint.HW_STATUS_NEW_DATA:
                    if (args.Daten != null && args.Daten is UInt32)
                    {
                        UInt32 station = (UInt32)args.Daten;

                        IXRIRIO.E33_Utils.Trace.GProTraceMsg.Debug.Send("FormUploadCpu::StatusReceived - Station=" + station.ToString());

                        this.GeraeteStatus_NewData(station);
						// Row header coloring is refreshed after the cells, for the same station.
						UpdateGridRowHeader(station);
                    }

                    return 1;
			}
			return 0;
		}

		/// <summary>
		/// Colors the row by firmware support. Without a firmware version, device type "6610" gets
		/// the error color and any other type the warning color; with a firmware version the row
		/// gets the control color.
		/// </summary>
		private void UpdateGridRowHeader(uint uiStation)
		{
			RowInfo ri = this.m_GridInfo[uiStation];
			if (ri.m_uiStation == 0)
				return;

			CGridRow row = ri.m_Row;

			GProHwUtils.UploadViaFtp.Helper.CpuProperties.Data cpu = GProHwUtils.UploadViaFtp.Helper.CpuProperties.Create(uiStation, false);
			if(!IXRIRIO.GrafPro.HwUtils.UploadViaFtp.UploadFiles_66xx.HasCPUFirmwareVersion(uiStation) && cpu.Geraetetyp=="6610")
				row.backColor = MsGridUtils.ROW_COLOR_Error;
			else if(!IXRIRIO.GrafPro.HwUtils.UploadViaFtp.UploadFiles_66xx.HasCPUFirmwareVersion(uiStation) && cpu.Geraetetyp!="6610")
				row.backColor = MsGridUtils.ROW_COLOR_Warning;
			else
				row.backColor = System.Drawing.SystemColors.Control;
		}

		/// <summary>
		/// Runs after the backup in the upload click. It builds and sends symbol tables for the
		/// checked rows, uploads web control files, then uploads or clears the process-view files
		/// for each CPU that was processed. m_ActiveCpuList is created here so that
		/// CreateSymTabAndFiles fills it.
		/// </summary>
		private void Upload_Symtabs()
		{
			string strMsg = LangUtils.Translate("MSG_Systemstart_Generate_Send");
			WriteLineRTF(strMsg, richTextBox2);

			// Close stays disabled while uploading; the UpdateButton call that follows in the
			// click handler turns it back on when uploading is possible again.
			m_ctrlOKButton.Enabled = false;

            m_ActiveCpuList = new List<CpuInfo>();	// enthält später die selektierten CPU's
			
			// Symboltabellen erstellen und übertragen
            CreateSymTabAndFiles(false, 
				Registry.Daten.SendSymTabToModulFlag, Registry.Daten.CreateSymTabBin);

			// No CPU was processed, so there are no web or view files to send.
			if (m_ActiveCpuList.Count == 0)
				return;

			bool bIsUploadSpiderHtml = false;	// 6610
            int webFilesCount = 0;
			List<CpuInfo> cpuListWithWebFiles = new List<CpuInfo>();
            // Counts web control files per CPU and notes whether any CPU has a "6610.html" file;
            // only that case offers the full upload question.
            foreach (CpuInfo info in m_ActiveCpuList)
            {
                WebCtrl wcFtpDrive = new WebCtrl(Globals.WebCtrlProperties, false);
                string[] arWebFiles = UploadFiles_66xx.GetWebCtrlFiles(wcFtpDrive.GetWebCtrlPath(info), true, info.Station);
                if (arWebFiles.Length > 0)
				{
					cpuListWithWebFiles.Add(info);
                    webFilesCount += arWebFiles.Length;
				}
                foreach (string file in arWebFiles)
                {
                    if (Path.GetFileName(file).Equals("6610.html", StringComparison.OrdinalIgnoreCase))
                    {
                        bIsUploadSpiderHtml = true;
                        break;
                    }
                }
            }

			bool bAllCpu = false;	// standardmässig nur die ausgewählten CPU-Module
			if (cpuListWithWebFiles.Count > 0 & bIsUploadSpiderHtml)
			{
				string strQuestion = LangUtils.Translate("MSG_LoadAllSpiderCfg");

				DialogResult result = 
					IXRIRIO.E33_Utils.MessageBoxEx.Show(strQuestion,
						LangUtils.Translate("Systemstart"),
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Question,
						MessageBoxDefaultButton.Button1);

				if(result == DialogResult.Yes)
					bAllCpu = true;
			}

			IXRIRIO.E33_Utils.SaWebFontHelper	wfProp = IXRIRIO.E33_Utils.SaWebFontHelper.CreateWebFontProperties(DriveUtil.WebFonts);
			Application.DoEvents();

			// Full upload: the progress maximum is 10 × the file count plus 1, and the first step
			// is a fifth of the count. Example: 12 files give PROGRESS_MAX 121 and a start step of
			// 2; with fewer than 5 files the start step is 0.
			if(bAllCpu)
			{
                m_iProgress = 0;
                int iMax = 10 * webFilesCount;
				int iInc = webFilesCount / 5;

                m_iProgress = iInc;
                Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.PROGRESS_MAX, 0, iMax + 1));
                Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.PROGRESS_STEP, m_iProgress, LangUtils.Translate("MSG_LoadSpiderCfg")));
				
				foreach (CpuInfo cpu in m_ActiveCpuList)
				{
					// DoEvents keeps the window responsive between synchronous FTP uploads.
					Application.DoEvents();
						
					WebCtrl wcFtpDrive = new WebCtrl(Globals.WebCtrlProperties, false);
					UploadFiles_66xx.FtpUploadSpider(cpu.Station, wcFtpDrive.GetWebCtrlPath(cpu.Station),
						false, bAllCpu,
						ref m_iProgress, Registry.Daten.FTPtransmission_Timeout);

					Application.DoEvents();
				}

                Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.PROGRESS_STEP, -1, ""));
                m_iProgress = -1;
			}
			else
			{
                // Without the full upload, only the counter files are sent to each CPU, with
                // bAllCpu false.
                foreach (CpuInfo cpu in m_ActiveCpuList)
                {
                    Application.DoEvents();

					WebCtrl wcFtpDrive = new WebCtrl(Globals.WebCtrlProperties, false);
                    UploadFiles_66xx.FtpUploadIxririoCounter(cpu.Station, wcFtpDrive.GetWebCtrlPath(cpu.Station),
                            false, bAllCpu,
                            ref m_iProgress, Registry.Daten.FTPtransmission_Timeout);

					Application.DoEvents();
                }
			}



			// Prozessview-Files kopieren
			m_iProgress = -1;
            Dictionary<uint, GProWpfCtrlLib.CtrlEditActivatedStationProzessview.CpuItem> dicActivatedStation = null;
            {
                // The visualisation settings are read only when the project has exactly one visu
                // object; otherwise an empty configuration decides which stations are activated.
                string strVisuConfig = "";
                Anlage anl = Daten.GetProjekt(this.m_strAnlagenName);
                List<CSaGPItemVisuObjektEnum> listVisuObject = anl.VISUAL_ENUM.GetListVisuObjects();
                if (listVisuObject.Count == 1)
                    strVisuConfig = listVisuObject[0].Eigenschaften;


                IXRIRIO.GrafPro.BACnet.Ixririo_BACnetXmlAtt att = new IXRIRIO.GrafPro.BACnet.Ixririo_BACnetXmlAtt(strVisuConfig);
                dicActivatedStation = GProFormAnlageVisualization.FormVisuKonfiguration.CreateDicActivatedStation("ActivatedStation", att, HwInfo.CpuListe);
            }

            DateTime cfgDatim = DateTime.Now;
            // Every CPU's station and IP go into the exclusion list for the empty process-view
            // configuration.
            List<KeyValuePair<uint /*stationCPU*/, string /*ipCPU*/>> listIpAdr_exclude_client = new List<KeyValuePair<uint, string>>();
            foreach (CpuInfo item in IXRIRIO.GrafPro.HwUtils.HwInfo.CpuListe)
                listIpAdr_exclude_client.Add(new KeyValuePair<uint, string>(item.Station, item.IpAdr));

            Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.PROGRESS_MAX, 0, 1));
            Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.PROGRESS_STEP, this.m_iProgress, LangUtils.Translate("MSG_LoadProzessViewCfg")));
			foreach (CpuInfo cpu in m_ActiveCpuList)
			{

				Application.DoEvents();

                // Stations missing from the activation table count as activated and get the normal
                // view upload.
                bool bActivated = dicActivatedStation.ContainsKey(cpu.Station) ? dicActivatedStation[cpu.Station].Activated : true;
                if (bActivated)
                {
                    UploadFiles_66xx.FtpUploadViewFiles(cpu.Station, wfProp, false, ref m_iProgress, Registry.Daten.FTPtransmission_Timeout);
                }
                else
                {
                    // For a deactivated station an empty project configuration is generated and
                    // written into in-memory files. Their number and names depend on the device
                    // type; other types pass an empty list.
                    StringBuilder sb = AnlagenSymtabs.CreateEmptyProzessviewConfiguration(m_strAnlagenName, cfgDatim, listIpAdr_exclude_client);
                    List<KeyValuePair<string /*relative_filename_to_prz_sub_directory*/, MemoryStream>> listProzessviewFiles = new List<KeyValuePair<string, MemoryStream>>();

                    switch (((IXRIRIO.GrafPro.WmBibliothek.XML_Geraet)cpu.Geraet).Geraetetyp)
                    {
                        case "6610":
                            {
                                MemoryStream strm = new MemoryStream();
                                Encoding enc = Encoding.GetEncoding("iso-8859-1");
                                // Device type "6610" gets a single file, Latin-1 encoded unless
                                // the CPU supports UTF-8 JSON, in which case it is UTF-8 without a
                                // BOM.
                                if (cpu.SupportCpuUtf8_JsonFormat)
                                    enc = new UTF8Encoding(false);
                                TextWriter tw = new StreamWriter(strm, enc);
                                tw.WriteLine(sb.ToString());
                                // Closing the writer flushes the encoded text into the stream
                                // before it is added to the list.
                                tw.Close();
                                listProzessviewFiles.Add(new KeyValuePair<string, MemoryStream>("ixririo_project.json", strm));
                            }
                            break;

                        case "6611-1":
                        case "6611-2":
                            // "6611-1" and "6611-2" get one UTF-8 file per supported language,
                            // named with that language's extension.
                            foreach (KeyValuePair < /*language*/string, KeyValuePair</*oldcode*/bool,string/*ext*/>> keyFileExt in IXRIRIO.E33_Utils.GrafPro.Text.GrafProDpTextProperties.EnumSupportedLanguage)
                            {
                                MemoryStream strm = new MemoryStream();
                                TextWriter tw = new StreamWriter(strm, new UTF8Encoding(false));
                                tw.WriteLine(sb.ToString());
                                tw.Close();
                                string fileName = "ixririo_project." + keyFileExt.Value.Value + ".json";
                                listProzessviewFiles.Add(new KeyValuePair<string, MemoryStream>(fileName, strm));
                            }
                            break;
                    }

                    UploadFiles_66xx.RemoveProzessViewFiles(cpu.Station, true, true, Registry.Daten.FTPtransmission_Timeout, listProzessviewFiles);
                }

				
				Application.DoEvents();
			}

			// A step of -1 ends the progress display.
			Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.PROGRESS_STEP, -1, ""));
            m_iProgress = -1;
		}

		/// <summary>
		/// Parameter takeover: both action buttons are disabled, parameters are synced from the
		/// static and dynamic tables, and the project symbol table is rebuilt for every station
		/// that changed. The log or a "no changes" message is shown, and both buttons are
		/// re-enabled whatever the outcome.
		/// </summary>
		private void btnLoadParam_Click(object sender, System.EventArgs e)
		{
			Stopwatch t = new Stopwatch();

			this.richTextBox2.Clear();
			this.btnLoadParam.Enabled = false;
			this.btnUploadSymbTab.Enabled = false;

			SpeedUpParameterUebernahme tabSpeedUpParaU = anl.FbCfg.CreateTabSpeedUpParameterUebernahme();

            // Used as a set of station numbers; both sync steps add keys with null values, so a
            // station is rebuilt once even if both report it.
            Hashtable tabMakeSymTab = new Hashtable();
			SyncParameterStatic(tabMakeSymTab, tabSpeedUpParaU);
		    
			// bDontAsk is true, so dynamic changes are taken over without a question.
			ChkDynSymtab(tabMakeSymTab, tabSpeedUpParaU, true);

			if(tabMakeSymTab.Count > 0)
			{
				IDictionaryEnumerator idenum = tabMakeSymTab.GetEnumerator();
				while(idenum.MoveNext())
				{
					uint station = (uint)idenum.Key;
                    t.Start();
                    m_AnlagenSymtabs.MakeSymTab(station, true);
					GProTraceMsg.Debug.Send("   <MakeSymTab("+station.ToString()+"): " + t.GetSplitTimeInMilliseconds().ToString("f3") + " [ms]");
				}
			}

			string strMeldung = "";
			// SyncParameterStatic and ChkDynSymtab write their per-station results into
			// richTextBox2, so non-empty text means something was taken over.
			if(this.richTextBox2.Text.Length>0)
			{
				strMeldung = this.richTextBox2.Text;
				strMeldung = strMeldung + "\r\n" + LangUtils.Translate("MSG_ParameterDetails");
			}
			else
			{
				strMeldung = LangUtils.Translate("MSG_KeineParameteraenderung");
			}
			
			IXRIRIO.E33_Utils.MessageBoxSa.Show(strMeldung, LangUtils.Translate("MSG_Parameteruebernahme"));
			
			btnLoadParam.Enabled = true;
			btnUploadSymbTab.Enabled = true;
		}

		/// <summary>
		/// Upload click sequence: disable all buttons and show the log, check FTP, back up the
		/// enabled CPUs, offer a parameter takeover, upload, re-evaluate the buttons, notify, and
		/// reset the project's modified flag.
		/// </summary>
		private void btnUploadSymbTab_Click(object sender, System.EventArgs e)
		{
			btnLoadParam.Enabled = btnUploadSymbTab.Enabled = false; 
			m_ctrlOKButton.Enabled = false;

			richTextBox2.Clear();
			richTextBox2.Visible=true;

			// Turns off DP cycle requests on the connection manager before the long transfers.
			CpuConnectionManager.ModulConnectionManager.RequestDpCycleEnabled = false;
            
			string strMsg;
            
			strMsg = LangUtils.Translate("MSG_Systemstart_Backup");
			WriteLineRTF(strMsg, richTextBox2);

			// A non-empty error string means FTP is unusable; the method then returns with the
			// buttons still disabled.
			string errorMsg = GProHwUtils.UploadViaFtp.Helper.CpuProperties.Data.SecureInfo.IsFtpInstanceFunctional();
			if(!string.IsNullOrEmpty(errorMsg))
			{
				MessageBoxEx.Show(errorMsg,
					LangUtils.Translate("Systemstart"),
					MessageBoxButtons.OK,
					MessageBoxIcon.Error,
					MessageBoxDefaultButton.Button1);
				return;
			}

            // False means no enabled CPU or a cancelled overwrite question; only that path
            // re-enables the buttons before returning.
            bool bRes = BackupEnabledCpus();
            if (!bRes)
			{
				btnLoadParam.Enabled = this.btnUploadSymbTab.Enabled = true;
				m_ctrlOKButton.Enabled = true;
                return;
            }

            // Offered only when at least one enabled CPU has a status whose plant name does not
            // contain "Werkseinstellungen".
            if (CheckParamUpdate())
            {
				string strQuestion = LangUtils.Translate("MSG_ParameterUeberschreiben");

                DialogResult result =
					IXRIRIO.E33_Utils.MessageBoxEx.Show(strQuestion,
						LangUtils.Translate("Systemstart"),
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Question,
						MessageBoxDefaultButton.Button1);

                if (result == DialogResult.Yes)
					btnLoadParam_Click(sender, e);
            }

			Upload_Symtabs();
			UpdateButton();
			Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(IXRIRIO.E33_Utils.GrafPro.EventHint.SYSTEMSTART_UPLOAD, null));

            // Nach dem Symtab uploaden muss das Modifiy-Flag zurückgesetzt werden.
            // Vor dem Upload ist alles möglich, auch das mehrfache Uploaden der Symtabs.
            this.anl.ResetSymtabModified();
		}

		// Symtab-Files für alle CPU's erzeugen
		private void btn_SymTabCreate_Click(object sender, System.EventArgs e)
		{
            // Builds the files for every row with a tagged checkbox, whatever its checked or
            // enabled state. Nothing is sent, and the binary is always written. The button is only
            // visible while the log view is toggled on.
            CreateSymTabAndFiles(true, false, true);
		}

		/// <summary>
		/// Resets the global start and online flags and requests a ping, then stores the checked
		/// CPU IDs in the project. It deletes the access manager, sleeps the configured time, and
		/// terminates the messenger client.
		/// </summary>
		private void FormUploadCpu_FormClosed(object sender, FormClosedEventArgs e)
		{
            Globals.SystemstartAktiv = false;

			bool bOnline = false;
            Globals.OnlineBetrieb = 
                Globals.OnlineStatus = bOnline;

            Globals.OnlineRequest = false;
            HwMsgUtils.SendMessage(EventHint.PING_REQUEST, true);										

            IXRIRIO.GrafPro.DataBase.Anlage anl = Daten.GetProjekt(this.m_strAnlagenName);
			// The saved selection is rebuilt from scratch, so unchecked rows drop out of it.
			anl.SelectCpuToUpload.Clear();
			foreach (CGridRow row in this.cmsGrid.rows)
			{
                CGridCheckBoxCell clmCheck = row.cells[COL_CHECK] as CGridCheckBoxCell;
                if (clmCheck != null)
				{
					if(clmCheck.tag != null && clmCheck.tag is UInt32)
					{
						if (clmCheck.Value)
							anl.SelectCpuToUpload.Add((UInt32)clmCheck.tag, null);
					}
				}
			}

            if (m_mgr != null)
            {
                // The sleep after deleting the manager lets its worker thread finish before the
                // form goes away.
                CpuConnectionManager.ModulConnectionManager.DeleteAccessManager(m_mgr);
                m_mgr = null;

                //warten bis Thread fertig ist...
                Thread.Sleep(Registry.Daten.WaitAfterDeleteAccessManager);
            }

			if(this.m_mCli != null)
			{
				this.m_mCli.Terminate();
				this.m_mCli = null;
			}
			
			if(Globals.OnlineBetrieb)
			{
                ((System.Windows.Forms.Form)Globals.AppForm).TopMost = true;

                try
                {
                    this.Visible = false;
                    IXRIRIO.E33_Utils.Exception.Func.CHECK_DISPOSE(this, System.Reflection.MethodBase.GetCurrentMethod());
                }
                catch (System.Exception)
                {
                }
                finally
                {
                    ((System.Windows.Forms.Form)Globals.AppForm).TopMost = false;
                }
            }
		}

		/// <summary>
		/// Releases the designer components, then drops the references to the status, CPU and table
		/// objects.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
            base.Dispose(disposing);
            this.m_tabTN = null;
            this.AnlagenStatus = null;
            this.infoHw = null;
            this.m_CpuInfoList = null;
            this.m_AnlagenSymtabs = null;
            this.m_SymTabSta = null;
            this.m_SymTabDyn = null;
            this.m_SarTab = null;
        }

		#region Windows Form Designer generated code
		/// <summary>
		/// Designer-built layout. Two log boxes and the create button start hidden, and the
		/// parameter button starts disabled. Enter triggers the upload button as the AcceptButton.
		/// The grid's value-changed and mouse-down handlers and all button and checkbox handlers
		/// are wired here.
		/// </summary>
		private void InitializeComponent()
		{
            IXRIRIO.MSGrid.CNotifyList<CGridColumnHeader> cGridColumnHeader5 = new IXRIRIO.MSGrid.CNotifyList<CGridColumnHeader>();
            IXRIRIO.MSGrid.CMSGridState cMSGridState6 = new IXRIRIO.MSGrid.CMSGridState();
            IXRIRIO.MSGrid.CNotifyList<CGridRow> cGridRow7 = new IXRIRIO.MSGrid.CNotifyList<CGridRow>();
            IXRIRIO.MSGrid.CNotifyList<int> cNotifyList8 = new IXRIRIO.MSGrid.CNotifyList<int>();
            IXRIRIO.MSGrid.CNotifyList<CGridRow> cGridRow9 = new IXRIRIO.MSGrid.CNotifyList<CGridRow>();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormUploadCpu));
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.cmsGrid = new IXRIRIO.MSGrid.CMSGrid();
            this.chkBox_Toogle_Rtf = new System.Windows.Forms.CheckBox();
            this.btnUploadSymbTab = new System.Windows.Forms.Button();
            this.lblTN = new System.Windows.Forms.Label();
            this.labelInfo = new System.Windows.Forms.Label();
            this.btn_SymTabCreate = new System.Windows.Forms.Button();
            this.richTextBox2 = new System.Windows.Forms.RichTextBox();
            this.m_ctrlOKButton = new System.Windows.Forms.Button();
            this.btnLoadParam = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // richTextBox1
            // 
            this.richTextBox1.Location = new System.Drawing.Point(12, 12);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.Size = new System.Drawing.Size(669, 535);
            this.richTextBox1.TabIndex = 0;
            this.richTextBox1.Text = "";
            this.richTextBox1.Visible = false;
            // 
            // cmsGrid
            // 
            this.cmsGrid.alternateRowBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(255)))));
            this.cmsGrid.BackColor = System.Drawing.SystemColors.ControlDark;
            this.cmsGrid.columnHeaderHeight = 22;
            this.cmsGrid.columnHeaders = cGridColumnHeader5;
            this.cmsGrid.drawBorder = true;
            this.cmsGrid.focusedCellPosition = new System.Drawing.Point(-1, -1);
            this.cmsGrid.gridState = cMSGridState6;
            this.cmsGrid.highlightColor = System.Drawing.SystemColors.Highlight;
            this.cmsGrid.highlightTextColor = System.Drawing.SystemColors.HighlightText;
            this.cmsGrid.Location = new System.Drawing.Point(11, 12);
            this.cmsGrid.multiselect = false;
            this.cmsGrid.Name = "cmsGrid";
            this.cmsGrid.rowBackColor = System.Drawing.Color.LightYellow;
            this.cmsGrid.rowHeadersWidth = 30;
            this.cmsGrid.rowHeight = 22;
            this.cmsGrid.rows = cGridRow7;
            this.cmsGrid.selectedRow = null;
            this.cmsGrid.selectedRowIndex = -1;
            this.cmsGrid.selectedRowIndexes = cNotifyList8;
            this.cmsGrid.selectedRows = cGridRow9;
            this.cmsGrid.Size = new System.Drawing.Size(856, 535);
            this.cmsGrid.TabIndex = 0;
            this.cmsGrid.Text = "cmsGrid1";
            this.cmsGrid.textFormatFlags = System.Windows.Forms.TextFormatFlags.Default;
            this.cmsGrid.toolTip = null;
            this.cmsGrid.toolTipText = "";
            this.cmsGrid.cellValueChanged += new System.ComponentModel.CancelEventHandler(this.cmsGrid_cellValueChanged);
            this.cmsGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.cmsGrid_MouseDown);
            // 
            // chkBox_Toogle_Rtf
            // 
            this.chkBox_Toogle_Rtf.AutoSize = true;
            this.chkBox_Toogle_Rtf.Location = new System.Drawing.Point(584, 559);
            this.chkBox_Toogle_Rtf.Name = "chkBox_Toogle_Rtf";
            this.chkBox_Toogle_Rtf.Size = new System.Drawing.Size(15, 14);
            this.chkBox_Toogle_Rtf.TabIndex = 5;
            this.chkBox_Toogle_Rtf.UseVisualStyleBackColor = true;
            this.chkBox_Toogle_Rtf.CheckedChanged += new System.EventHandler(this.chkBox_Toogle_Rtf_CheckedChanged);
            // 
            // btnUploadSymbTab
            // 
            this.btnUploadSymbTab.Location = new System.Drawing.Point(11, 555);
            this.btnUploadSymbTab.Name = "btnUploadSymbTab";
            this.btnUploadSymbTab.Size = new System.Drawing.Size(244, 23);
            this.btnUploadSymbTab.TabIndex = 2;
            this.btnUploadSymbTab.Text = "SymTab erstellen und uploaden";
            this.btnUploadSymbTab.UseVisualStyleBackColor = true;
            this.btnUploadSymbTab.Click += new System.EventHandler(this.btnUploadSymbTab_Click);
            // 
            // lblTN
            // 
            this.lblTN.Location = new System.Drawing.Point(743, 686);
            this.lblTN.Name = "lblTN";
            this.lblTN.Size = new System.Drawing.Size(64, 13);
            this.lblTN.TabIndex = 8;
            this.lblTN.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelInfo
            // 
            this.labelInfo.Location = new System.Drawing.Point(543, 560);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new System.Drawing.Size(31, 13);
            this.labelInfo.TabIndex = 4;
            this.labelInfo.Text = "Info:";
            this.labelInfo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btn_SymTabCreate
            // 
            this.btn_SymTabCreate.Location = new System.Drawing.Point(716, 12);
            this.btn_SymTabCreate.Name = "btn_SymTabCreate";
            this.btn_SymTabCreate.Size = new System.Drawing.Size(151, 47);
            this.btn_SymTabCreate.TabIndex = 10;
            this.btn_SymTabCreate.Text = "SymTab-Files für alle CPU\'s erzeugen";
            this.btn_SymTabCreate.UseVisualStyleBackColor = true;
            this.btn_SymTabCreate.Visible = false;
            this.btn_SymTabCreate.Click += new System.EventHandler(this.btn_SymTabCreate_Click);
            // 
            // richTextBox2
            // 
            this.richTextBox2.Location = new System.Drawing.Point(11, 365);
            this.richTextBox2.Name = "richTextBox2";
            this.richTextBox2.Size = new System.Drawing.Size(853, 180);
            this.richTextBox2.TabIndex = 1;
            this.richTextBox2.Text = "";
            this.richTextBox2.Visible = false;
            // 
            // m_ctrlOKButton
            // 
            this.m_ctrlOKButton.AccessibleName = "btnOK1";
            this.m_ctrlOKButton.Location = new System.Drawing.Point(755, 555);
            this.m_ctrlOKButton.Name = "m_ctrlOKButton";
            this.m_ctrlOKButton.Size = new System.Drawing.Size(112, 23);
            this.m_ctrlOKButton.TabIndex = 6;
            this.m_ctrlOKButton.Text = "OK";
            this.m_ctrlOKButton.UseVisualStyleBackColor = true;
            this.m_ctrlOKButton.Click += new System.EventHandler(this.m_ctrlOKButton_Click);
            // 
            // btnLoadParam
            // 
            this.btnLoadParam.Enabled = false;
            this.btnLoadParam.Location = new System.Drawing.Point(270, 555);
            this.btnLoadParam.Name = "btnLoadParam";
            this.btnLoadParam.Size = new System.Drawing.Size(243, 23);
            this.btnLoadParam.TabIndex = 3;
            this.btnLoadParam.Text = "m_ctrlLoadParam";
            this.btnLoadParam.UseVisualStyleBackColor = true;
            this.btnLoadParam.Click += new System.EventHandler(this.btnLoadParam_Click);
            // 
            // FormUploadCpu
            // 
            this.AcceptButton = this.btnUploadSymbTab;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(879, 582);
            this.Controls.Add(this.btnLoadParam);
            this.Controls.Add(this.m_ctrlOKButton);
            this.Controls.Add(this.btn_SymTabCreate);
            this.Controls.Add(this.labelInfo);
            this.Controls.Add(this.lblTN);
            this.Controls.Add(this.btnUploadSymbTab);
            this.Controls.Add(this.chkBox_Toogle_Rtf);
            this.Controls.Add(this.richTextBox2);
            this.Controls.Add(this.cmsGrid);
            this.Controls.Add(this.richTextBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormUploadCpu";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Symbolische Tabellen für CPU-Module";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormUploadCpu_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormUploadCpu_FormClosed);
            this.Load += new System.EventHandler(this.FormUploadCpu_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion

		private void cmsGrid_cellValueChanged(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The sender is the changed cell, not the grid; only checkbox changes can alter the
			// button state.
			CGridCell cell = sender as CGridCell;

			if(cell is CGridCheckBoxCell)
				UpdateButton();
		}

		private void chkBox_Toogle_Rtf_CheckedChanged(object sender, System.EventArgs e)
		{
			// Toggles based on richTextBox1's current visibility, not on the checkbox state. The
			// grid and the log view with its create button are never visible together.
			if(richTextBox1.Visible)
			{
				richTextBox1.Visible = false;
				btn_SymTabCreate.Visible = false;
				this.cmsGrid.Visible = true;
			}
			else
			{
				richTextBox1.Visible = true;
				btn_SymTabCreate.Visible = true;
				this.cmsGrid.Visible = false;
			}
		}

		/// <summary>
		/// Context menu that ignores right-button down, up and double-click, so only the left
		/// button activates its items.
		/// </summary>
		protected class UlcContextMenuStrip : ContextMenuStrip
		{
			public UlcContextMenuStrip()
				: base()
			{
			}

			protected override void OnMouseDown(MouseEventArgs mea)
			{
				if (mea.Button == MouseButtons.Right)
					return;

				base.OnMouseDown(mea);
			}

			protected override void OnMouseUp(MouseEventArgs mea)
			{
				if (mea.Button == MouseButtons.Right)
					return;

				base.OnMouseUp(mea);
			}
            protected override void OnMouseDoubleClick(MouseEventArgs e)
            {
                if (e.Button == MouseButtons.Right)
                    return;

                base.OnMouseDoubleClick(e);
            }
		}

		/// <summary>
		/// Right-click on a row: looks up the CPU from the row header text, and its module status,
		/// which is refreshed by CheckStatus. It builds a context menu whose items are enabled from
		/// the row texts, the module configuration and existing backup files, and shows it at the
		/// mouse. A click on no row or on an unknown CPU shows nothing.
		/// </summary>
		private void cmsGrid_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
            if (e.Button != MouseButtons.Right)
                return;

			if (sender is CMSGrid)
			{
                CGridRow selectedRow = null;
                // Cleared first, so an early return leaves no stale row; m_SelModStat keeps its
                // previous value until a CPU is found.
                m_SelectedRow = null;
                CGridCell cell = null;

                int iRowCell = MsGridUtils.GetRowCell(sender as CMSGrid, e, ref selectedRow, ref cell);   
                if (selectedRow == null)
                    return;

                int iSelCol = 0;
                string strY = selectedRow.text;

                CpuInfo info = m_CpuInfoList.FindCpu(strY);
                if (info == null) return;

                HwStationStatus modstat = HwStatus.GetModulStatus(info.Station);
                if (modstat == null) return;
                modstat.CheckStatus();

				m_SelModStat = modstat;
				m_SelectedRow = selectedRow;

               
                UlcContextMenuStrip mnuPopupCpu = new UlcContextMenuStrip();


                ToolStripMenuItem mnuStatusAnzeige = new ToolStripMenuItem(
                    LangUtils.Translate("MNU_StatusDetails"),
                    ImageLib.GetInstanceImage("16_document_notebook.png"),
                    new System.EventHandler(ShowDetails)
                    );

                ToolStripMenuItem mnuVersionAnzeige = new ToolStripMenuItem(
                    LangUtils.Translate("MNU_VersionDetails"),
                    ImageLib.GetInstanceImage("16_document_notebook.png"),
                    new System.EventHandler(ShowVersionDetails)
                );

                ToolStripSeparator mnuSep = new ToolStripSeparator();




				ToolStripMenuItem mnuSendDefSym = new ToolStripMenuItem(
					LangUtils.Translate("MNU_Werkseinstellungen_uebertragen"),
					ImageLib.GetInstanceImage("16_document_down.png"),
					new System.EventHandler(LoadDefSymtab)
					);

				ToolStripMenuItem mnuAddrCpu = new ToolStripMenuItem(
					LangUtils.Translate("MNU_ModulAdressierung"),
					ImageLib.GetInstanceImage("16_gear_connection.png"),
					new System.EventHandler(ModuleAdressieren)
					);

				ToolStripSeparator mnuSep0 = new ToolStripSeparator();

                ToolStripMenuItem mnuSysSave = new ToolStripMenuItem(
                    LangUtils.Translate("MNU_SystemstartSave"),
                    ImageLib.GetInstanceImage("16_jar_into.png"),
                    new System.EventHandler(SystemstartSave));

                ToolStripMenuItem mnuSysUndo = new ToolStripMenuItem(
                    LangUtils.Translate("MNU_SystemstartUndo1"),
                    ImageLib.GetInstanceImage("16_jar_out.png"),
                    new System.EventHandler(SystemstartUndo));

				ToolStripMenuItem mnuSysUndoSSM = new ToolStripMenuItem(
					LangUtils.Translate("MNU_SystemstartUndoSSM1"),
					ImageLib.GetInstanceImage("16_jar_bean_out.png"),
					new System.EventHandler(SystemstartUndoSSM));

				ToolStripMenuItem mnuSysUndoCSV = new ToolStripMenuItem(
					LangUtils.Translate("MNU_SystemstartUndoCSV1"),
					ImageLib.GetInstanceImage("16_jar_bean_out.png"),
					new System.EventHandler(SystemstartUndoCSV));

				ToolStripMenuItem mnuSysUndoModbusTcpConfig = new ToolStripMenuItem(
					LangUtils.Translate("MNU_SystemstartUndoModbusTCP1"),
					ImageLib.GetInstanceImage("16_jar_bean_out.png"),
					new System.EventHandler(SystemstartUndoModbusTcpConfig));

				ToolStripSeparator mnuSep1 = new ToolStripSeparator();

				ToolStripMenuItem mnuPCZeitSel = new ToolStripMenuItem(
					LangUtils.Translate("MNU_PCZeitAnCpu"),
					ImageLib.GetInstanceImage("16_datetime_down.png"),
					new System.EventHandler(PCZeitSel));

				ToolStripMenuItem mnuPCZeitAll = new ToolStripMenuItem(
					LangUtils.Translate("MNU_PCZeitAnAlle"),
					ImageLib.GetInstanceImage("16_datetime_ok.png"),
					new System.EventHandler(PCZeitAlle));

				ToolStripSeparator mnuSep2 = new ToolStripSeparator();

                ToolStripMenuItem mnuLoadSpiderCfg = new ToolStripMenuItem(
                    LangUtils.Translate("MNU_LoadSpiderCfg"),
                    ImageLib.GetInstanceImage("16_data_next.png"),
                    new System.EventHandler(LoadSpiderCfg));

                ToolStripSeparator mnuSep3 = new ToolStripSeparator();

                ToolStripMenuItem mnuShowParamLog = new ToolStripMenuItem(
                    LangUtils.Translate("MNU_ShowParamLog"),
                    ImageLib.GetInstanceImage("16_document_notebook.png"),
                    new System.EventHandler(ShowParamLog));

                ToolStripSeparator mnuSep4 = new ToolStripSeparator();

                ToolStripMenuItem mnuTestFunktion = new ToolStripMenuItem(
                    LangUtils.Translate("$Testfunktionen"),
                    ImageLib.GetInstanceImage("16_Diag.png"),
                    new System.EventHandler(Testfunktionen)
                    );


                // Version details are shown only when a mismatch record exists for this CPU ID and
                // reports an error.
                mnuVersionAnzeige.Visible = m_tabMismatchVersion != null && m_tabMismatchVersion.ContainsKey((uint)info.ID) && m_tabMismatchVersion[(uint)info.ID].IsErrorDef;

                // Status details and clock setting need a configured CPU whose control text shows
                // RUN or "modification lock".
                if (!modstat.Cfg_Disabled && CheckCpuRunState(selectedRow))
                {
                    mnuStatusAnzeige.Enabled = true;
                    mnuPCZeitSel.Enabled = true;
                    mnuPCZeitAll.Enabled = true;
                }
                else
                {
                    mnuStatusAnzeige.Enabled = false;
                    mnuPCZeitSel.Enabled = false;
                    mnuPCZeitAll.Enabled = false;
                }

                if (modstat.Cfg_Disabled)
                {
                    mnuAddrCpu.Enabled = false;
                    mnuSendDefSym.Enabled = false;
                }
                else
                {
                    mnuAddrCpu.Enabled = true;
                    mnuSendDefSym.Enabled = true;
                }

                // The four backup checks share dtOnBackup; each overwrites it only when its file
                // exists. The menu texts below use the value left after all four checks.
                DateTime dtOnBackup;
                bool bEnabledSysSave = CheckCpuOnlineState(selectedRow);
				dtOnBackup = System.DateTime.Now;
				bool bEnabledSysUndo = CheckUndo(info.Station, ref dtOnBackup);
				bool bEnabledSysUndoSSM = CheckUndoSSM(info.Station, ref dtOnBackup);
				bool bEnabledSysUndoCSV = CheckUndoCSV(info.Station, ref dtOnBackup);
				bool bEnabledSysUndoModbusTCP = CheckUndoModbusTCP(info.Station, ref dtOnBackup);

                // m_SelStation is set when save or any undo item is enabled, and otherwise stays
                // 0.
                m_SelStation = 0;
                // Save is blocked for modules whose online plant name contains
                // "Werkseinstellungen", for CPUs that are not online and running, and for disabled
                // configurations.
                if (!modstat.Onl_AnlagenName.Contains("Werkseinstellungen") & bEnabledSysSave && !modstat.Cfg_Disabled)
                {
                    mnuSysSave.Enabled = true;
                    m_SelStation = info.Station;
                }
                else
                {
                    mnuSysSave.Enabled = false;
                }

                if (!modstat.Cfg_Disabled & bEnabledSysUndo)
                {
                    mnuSysUndo.Enabled = true;
                    mnuSysUndo.Text = LangUtils.Translate("MNU_SystemstartUndo", dtOnBackup.ToString());
                    m_SelStation = info.Station;
                }
                else
                {
                    mnuSysUndo.Enabled = false;
                }
                // Each undo item additionally needs the row online with RUN or "modification
                // lock", checked after its own backup condition.
                if (!CheckCpuOnlineState(selectedRow))
                    mnuSysUndo.Enabled = false;

				if (!modstat.Cfg_Disabled & bEnabledSysUndoSSM)
				{
					mnuSysUndoSSM.Enabled = true;
					mnuSysUndoSSM.Text = LangUtils.Translate("MNU_SystemstartUndoSSM", dtOnBackup.ToString());
					m_SelStation = info.Station;
				}
				else
				{
					mnuSysUndoSSM.Enabled = false;
				}
				if (!CheckCpuOnlineState(selectedRow))
					mnuSysUndoSSM.Enabled = false;

				if (!modstat.Cfg_Disabled & bEnabledSysUndoCSV)
				{
					mnuSysUndoCSV.Enabled = true;
					mnuSysUndoCSV.Text = LangUtils.Translate("MNU_SystemstartUndoCSV", dtOnBackup.ToString());
					m_SelStation = info.Station;
				}
				else
				{
					mnuSysUndoCSV.Enabled = false;
				}
				if (!CheckCpuOnlineState(selectedRow))
					mnuSysUndoCSV.Enabled = false;

				if (!modstat.Cfg_Disabled & bEnabledSysUndoModbusTCP)
				{
					mnuSysUndoModbusTcpConfig.Enabled = true;
					mnuSysUndoModbusTcpConfig.Text = LangUtils.Translate("MNU_SystemstartUndoModbusTCP", dtOnBackup.ToString());
					m_SelStation = info.Station;
				}
				else
				{
					mnuSysUndoModbusTcpConfig.Enabled = false;
				}
				if (!CheckCpuOnlineState(selectedRow))
					mnuSysUndoModbusTcpConfig.Enabled = false;

				// When a backup already exists, the save text gets the backup time appended.
				if (mnuSysSave.Enabled && mnuSysUndo.Enabled)
				{
					mnuSysSave.Text +=	LangUtils.Translate("MNU_SystemstartSave1", dtOnBackup.ToString());
				}

                DateTime datPar;
                // Enabled only when a parameter log exists; its write time is appended to the
                // text.
                mnuShowParamLog.Enabled = CheckParamLogFile(info.Station, out datPar);
                if (mnuShowParamLog.Enabled)
                {
                    mnuShowParamLog.Text += LangUtils.Translate("MNU_ShowParamLog1")+datPar.ToString();
                }

				mnuLoadSpiderCfg.Enabled = WebCtrlUploadEnabled();

				if(!Registry.Daten.DevelopFlag)
				{
					mnuSep4.Visible = false;
					mnuTestFunktion.Visible = false;
				}

				mnuPopupCpu.Items.Add(mnuStatusAnzeige);
                mnuPopupCpu.Items.Add(mnuVersionAnzeige);
				mnuPopupCpu.Items.Add(mnuSep);
				mnuPopupCpu.Items.Add(mnuSendDefSym);
                mnuPopupCpu.Items.Add(mnuAddrCpu);
				mnuPopupCpu.Items.Add(mnuSep0);
				mnuPopupCpu.Items.Add(mnuSysSave);
				mnuPopupCpu.Items.Add(mnuSysUndo);
				mnuPopupCpu.Items.Add(mnuSysUndoSSM);
				mnuPopupCpu.Items.Add(mnuSysUndoCSV);
				mnuPopupCpu.Items.Add(mnuSysUndoModbusTcpConfig);
				mnuPopupCpu.Items.Add(mnuSep1);
				mnuPopupCpu.Items.Add(mnuPCZeitSel);
				mnuPopupCpu.Items.Add(mnuPCZeitAll);
				mnuPopupCpu.Items.Add(mnuSep2);
				mnuPopupCpu.Items.Add(mnuLoadSpiderCfg);
				mnuPopupCpu.Items.Add(mnuSep3);
                mnuPopupCpu.Items.Add(mnuShowParamLog);
				mnuPopupCpu.Items.Add(mnuSep4);
				mnuPopupCpu.Items.Add(mnuTestFunktion);


                // Opens 2 px right of and below the mouse coordinates, converted to screen
                // coordinates through the form.
                Point screenPosition = PointToScreen(new Point(e.X + 2, e.Y + 2));

                mnuPopupCpu.Show(screenPosition);
			}
		}


        /// <summary>
        /// The log directory must exist. The current log file is preferred, and the "_m1" file is
        /// the fallback. datPar is the chosen file's write time, or stays at Now when false is
        /// returned.
        /// </summary>
        private bool CheckParamLogFile(uint uiStation, out DateTime datPar)
        {
            datPar = System.DateTime.Now;

            string dir = DriveUtil.LogPfad(uiStation);

            if (!System.IO.Directory.Exists(dir))
                return false;

            string file = DriveUtil.LogFilename(uiStation);
            if (File.Exists(file))
            {
                datPar = System.IO.File.GetLastWriteTime(file);
                return true;
            }

            string file_m1 = DriveUtil.LogFilename_m1(uiStation);
            if (File.Exists(file_m1))
            {
                datPar = System.IO.File.GetLastWriteTime(file_m1);
                return true;
            }
            
            return false;
        }
			
		private void ShowDetails(object Sender, System.EventArgs e)
		{
			// Sections are read again, so the detail dialog shows current data. The cursor is
			// reset only after the modal dialog closes.
			this.Cursor = Cursors.WaitCursor;
			m_AnlagenSymtabs.ReadSyncSections();
			IXRIRIO.GrafPro.FormUtils.FrmDetailStatus frm = new IXRIRIO.GrafPro.FormUtils.FrmDetailStatus(m_SelModStat);
			frm.ShowDialog();
			this.Cursor = Cursors.Default;
		}

        /// <summary>
        /// Builds the mismatch dialog data for the selected CPU. It lists each unsupported function
        /// block with plan, name and type, and each unsupported part with plan, block, type, port,
        /// ident and version. Parts belonging to a wholly unsupported block are left out of the
        /// parts list, because that block is already listed.
        /// </summary>
        private void ShowVersionDetails(object Sender, System.EventArgs e)
        {
			this.Cursor = Cursors.WaitCursor;

			if(m_tabMismatchVersion.ContainsKey((uint)m_SelModStat.m_Cpu.ID))
			{
				Anlage projekt = Daten.GetProjekt(m_strAnlagenName);
				if(projekt!=null)
				{
					AppMainForm.BuildProjectDependencies.MismatchVersion mismatch = m_tabMismatchVersion[(uint)m_SelModStat.m_Cpu.ID];

					// alle Funktionsbausteine des Projektes nach ID
					Dictionary<int, CSaGPItemFunktionsbaustein> tabFb = new Dictionary<int, CSaGPItemFunktionsbaustein>();
					// Only the first block seen for each ID is kept.
					foreach(CSaGPItemFunktionsbaustein fb in projekt.FbCfg.FB.GetAllFb())
					{
						if(!tabFb.ContainsKey(fb.ID))
							tabFb.Add(fb.ID, fb);
					}

					// von der CPU nicht unterstützte Funktionsbausteine
					Dictionary<int, object> tabNotSupportedFb = new Dictionary<int, object>();
					if(mismatch.NotSupportedFBsAtCpu!=null && mismatch.NotSupportedFBsAtCpu.Count>0)
					{
						foreach(KeyValuePair<int, List<int>> item in mismatch.NotSupportedFBsAtCpu)
						{
							foreach(int fbId in item.Value)
							{
								if(!tabNotSupportedFb.ContainsKey(fbId))
									tabNotSupportedFb.Add(fbId, null);
							}
						}
					}

					GProWpfCtrlLib.CtrlShowVersionMismatch.Data data = new GProWpfCtrlLib.CtrlShowVersionMismatch.Data();
					data.StationCPU = mismatch.StationCPU;
					data.IpCPU = mismatch.IpCPU;
					data.TypCPU = mismatch.TypCPU;
					data.VersionCPU = mismatch.VersionCPU;
					data.NotSupportedFBsAtCpu = new List<IXRIRIO.E33_Utils.SaPropertyList>();
					data.NotSupportedPartsCpu = new List<IXRIRIO.E33_Utils.SaPropertyList>();

					if(mismatch.NotSupportedPartsCpu!=null && mismatch.NotSupportedPartsCpu.Count>0)
					{
						foreach(AppMainForm.BuildProjectDependencies.ItemPartsWithVersionNumber part in mismatch.NotSupportedPartsCpu)
						{
							if(tabNotSupportedFb.ContainsKey((int)part.FbID))
								continue;

							IXRIRIO.E33_Utils.SaPropertyList listData = new IXRIRIO.E33_Utils.SaPropertyList();
							listData.Add(new IXRIRIO.E33_Utils.SaProperty("PLAN", projekt.FbCfg.FullPathFromPlanID((int)part.PlanID)));
							if(tabFb.ContainsKey((int)part.FbID))
							{
								listData.Add(new IXRIRIO.E33_Utils.SaProperty("FB", tabFb[(int)part.FbID].Name));
								IXRIRIO.GrafPro.XmlFB.IBausteineFBcfg fbCfg = Daten.FBCfgObjekte[tabFb[(int)part.FbID].IDBibFb] as IXRIRIO.GrafPro.XmlFB.IBausteineFBcfg;
								if(fbCfg!=null)
								{
									listData.Add(new IXRIRIO.E33_Utils.SaProperty("FB_TYP", fbCfg.Text));
									string ident = part.Identification.ToUpper().Trim();
									if(ident.StartsWith("I"))
									{
										int index = Convert.ToInt32(ident.Substring(1));
										IXRIRIO.GrafPro.XmlFB.XML_Input input = fbCfg.Input(index);
										if(input!=null)
											listData.Add(new IXRIRIO.E33_Utils.SaProperty("PORT", input.Bezeichnung));
									}
									else if(ident.StartsWith("O"))
									{
										int index = Convert.ToInt32(ident.Substring(1));
										IXRIRIO.GrafPro.XmlFB.XML_Output output = fbCfg.Output(index);
										if(output!=null)
											listData.Add(new IXRIRIO.E33_Utils.SaProperty("PORT", output.Bezeichnung));
									}
								}
							}
							listData.Add(new IXRIRIO.E33_Utils.SaProperty("IDENT", part.Identification));
							listData.Add(new IXRIRIO.E33_Utils.SaProperty("VERSION", part.VersionNumber.ToString()));
							data.NotSupportedPartsCpu.Add(listData);
						}
					}
					if(mismatch.NotSupportedFBsAtCpu!=null && mismatch.NotSupportedFBsAtCpu.Count>0)
					{
						foreach(KeyValuePair<int, List<int>> item in mismatch.NotSupportedFBsAtCpu)
						{
							foreach(int fbId in item.Value)
							{
								if(tabFb.ContainsKey(fbId))
								{
									IXRIRIO.E33_Utils.SaPropertyList listData = new IXRIRIO.E33_Utils.SaPropertyList();
									listData.Add(new IXRIRIO.E33_Utils.SaProperty("PLAN", projekt.FbCfg.FullPathFromPlanID(tabFb[fbId].ID_Quelle)));
									listData.Add(new IXRIRIO.E33_Utils.SaProperty("FB", tabFb[fbId].Name));
									IXRIRIO.GrafPro.XmlFB.IBausteineFBcfg fbCfg = Daten.FBCfgObjekte[tabFb[fbId].IDBibFb] as IXRIRIO.GrafPro.XmlFB.IBausteineFBcfg;
									if(fbCfg!=null)
										listData.Add(new IXRIRIO.E33_Utils.SaProperty("FB_TYP", fbCfg.Text));
									data.NotSupportedFBsAtCpu.Add(listData);
								}
							}
						}
					}

					GProWpfCtrlLib.CtrlShowVersionMismatch frm = new GProWpfCtrlLib.CtrlShowVersionMismatch(data);
					frm.ShowDialog();
				}
			}

			this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Writes the default symbol table to the selected CPU after a ping test; a failed ping
        /// only shows a 3000 ms timed message. On success the row shows "Upload" with the active
        /// color, and its wait stamp holds that text during DELAY.
        /// </summary>
        private void LoadDefSymtab(object Sender, System.EventArgs e)
        {
			bool bPing = TcpUtils.PingTest(m_SelModStat.m_Cpu.IpAdr, m_SelModStat.m_Cpu.PingTimeout);
			if(!bPing)
			{
				MessageBoxTimer.Show(LangUtils.Translate("DefSymtab_Error"), 3000);
			}
			else
			{
				if(m_SelectedRow != null)
				{
					((CGridTextCell)m_SelectedRow.cells[COL_CONTROL]).Value = "";
				}

                bool bRes = HwKommUtil.WriteDefaultSymtab(m_SelModStat.m_Cpu);
                if (bRes)
                {
                    if (m_SelectedRow != null)
                    {
                        ((CGridTextCell)m_SelectedRow.cells[COL_CONTROL]).Value = "Upload";
                        MsGridUtils.SetBackColor(m_SelectedRow, MsGridUtils.ROW_COLOR_Active);

                        RowInfo ri = this.m_GridInfo.FindRow(m_SelectedRow);
                        if (ri != null)
                        {
                            ri.m_lWait = GetTickCount64();
                        }
                    }
                }

				if(m_SelectedRow != null)
				{
					// Restores the grid selection to the right-clicked row.
					cmsGrid.selectedRow = m_SelectedRow;
				}
			}
        }

		private void ModuleAdressieren(object Sender, System.EventArgs e)
		{
			// Closing through here still passes FormClosing, with its active-start question and
			// the project save.
			if(m_SelModStat != null)
			{
				this.adrCpu = m_SelModStat.m_Cpu;
				this.Close();
			}
		}
        private void ShowParamLog(object Sender, System.EventArgs e)
        {
            if (m_SelModStat == null)
                return;

            try
            {
                // The current log file is opened through its shell file association; if it is
                // missing, the "_m1" name is opened without an existence check. SystemException,
                // which covers Process.Start failures, is swallowed.
                uint station = (uint)m_SelModStat.Cfg_Station;

                string fnameLogFile =
                    DriveUtil.LogFilename(station);

                if (File.Exists(fnameLogFile))
                {
                    System.Diagnostics.Process.Start(fnameLogFile);
                    return;
                }
                else
                {
                    string fnameLogFile_m1 =
                        DriveUtil.LogFilename_m1(station);
                    System.Diagnostics.Process.Start(fnameLogFile_m1);
                }
            }
            catch (System.SystemException)
            { }
        }

        private void PCZeitSel(object Sender, System.EventArgs e)
        {
            uint station = (uint)m_SelModStat.Cfg_Station;
            DateTime dt = System.DateTime.Now;

            // The clock command is "t=" followed by the PC's current time as a Unix timestamp.
            uint uiClock = IXRIRIO.E33_Utils.TimeUtils.GetUnixTimeStamp(dt);

            string cmd = "t=" + uiClock.ToString();
            SendSetClock(cmd, station);
        }

        private void PCZeitAlle(object Sender, System.EventArgs e)
        {
            // Sends to every row whose online cell text is neither "DISABLED" nor "OFFLINE",
            // whether it is checked or not.
            List<uint> listOnline = GetOnlineCpus();
            if (listOnline.Count == 0)
                return;

            DateTime dt = System.DateTime.Now;
            uint uiClock = IXRIRIO.E33_Utils.TimeUtils.GetUnixTimeStamp(dt);

            string cmd = "t=" + uiClock.ToString();
            foreach (uint station in listOnline)
                SendSetClock(cmd, station);
        }

        private void SendSetClock(string strCmd, uint station)
        {
            // Sends the command with code 22; a non-zero handle is passed to Ignore. The grid
            // selection is then restored to the right-clicked row.
            HwKommUtil comm = new HwKommUtil(station);

            ulong hImC = comm.SendCommand(strCmd, 22);
            if (hImC != 0)
                comm.Ignore(hImC);

            if (m_SelectedRow != null)
            {
                cmsGrid.selectedRow = m_SelectedRow;
            }
        }

        public void Testfunktionen(object sender, System.EventArgs e)
        {
            IXRIRIO.E33_Utils.StrList listErrorModbusCfg = new IXRIRIO.E33_Utils.StrList();
            // The Modbus check result is computed before the communication dialog opens; after the
            // dialog closes, a debug-status notification is raised and the form is disposed.
            bool bRes = HwInfo.CheckModbusDpkt(listErrorModbusCfg);

            IXRIRIO.GrafPro.HwForms.HwKommunikation frm = new IXRIRIO.GrafPro.HwForms.HwKommunikation(((IXRIRIO.GrafPro.WmBibliothek.XML_Geraet)m_SelModStat.m_Cpu.Geraet).StationUInt);
            frm.ShowDialog();

            Globals.GrafProMessenger.RaiseSyncNotify(this, new IXRIRIO.E33_Utils.GrafPro.SaPlugInEventArgs(EventHint.HW_DEBUG_STATUS, null));
			IXRIRIO.E33_Utils.Exception.Func.CHECK_DISPOSE(frm, System.Reflection.MethodBase.GetCurrentMethod());
		}

        private void SystemstartSave(object sender, System.EventArgs e)
        {
            // Backs up the station chosen in the context menu without asking, then confirms.
            uint station = m_SelStation;
            if (station == 0)
                return;

            SaveCpu(station);

            IXRIRIO.E33_Utils.MessageBoxSa.Show(
                LangUtils.Translate("MSG_Systemstart_Backup_Done"),
                    LangUtils.Translate("GrafPro.FullTitle"),
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void SystemstartUndo(object sender, EventArgs e)
        {
            // Restores the selected station from its backup folder. The dynamic table is written
            // first, then the SarTab (the text file "sartab_dat.txt" if present, else the binary
            // "sartab_dat"), and the static table last. Each step is skipped when its file cannot
            // be read. The row is set to "Upload" first, so the status display holds during DELAY.
            uint station = m_SelStation;
            if (station == 0)
                return;

            byte[] symTab = null;

            SetTextModulState("Upload", station);
            string dir = DriveUtil.BackupPfad(station);

			string file_symtab_dyn = dir + "\\symtab_dyn";
			
			if(SymTabCPU.ReadBinArrayFromFile(out symTab, file_symtab_dyn))
			{
				if(symTab != null)
				{
					this.m_SymTabDyn.SetData(station, symTab);
					m_SymTabDyn.WriteSymtab(station, (int)Registry.Daten.DynSymTab_Timeout);
				}
			}

			string correcttab_file = dir + "\\sartab_dat.txt";
       
			if (File.Exists(correcttab_file))
			{
				if (SymTabCPU.ReadBinArrayFromFile(out symTab, correcttab_file))
				{
					if (symTab != null)
					{
						this.m_SarTab.SetDataTXT(station, symTab);
						m_SarTab.WriteSymtab(station, (int)Registry.Daten.SarTab_Timeout);
					}
				}
			}
			else 
			{
				correcttab_file = dir + "\\sartab_dat";

				if (SymTabCPU.ReadBinArrayFromFile(out symTab, correcttab_file))
				{
					if (symTab != null)
					{
						this.m_SarTab.SetDataBIN(station, symTab);
						m_SarTab.WriteSymtab(station, (int)Registry.Daten.SarTab_Timeout);
					}
				}
			}

			string file_symtab_sta = dir + "\\symtab_sta";
       
			if(SymTabCPU.ReadBinArrayFromFile(out symTab, file_symtab_sta))
			{
				if(symTab != null)
				{
					this.m_SymTabSta.SetData(station, symTab);
					m_SymTabSta.WriteSymtab(station, (int)Registry.Daten.SymTab_Timeout);
				}
			}

			UpdateButton();
        }

		private void SystemstartUndoSSM(object sender, System.EventArgs e)
		{
			uint station = m_SelStation;
			if (station == 0)
				return;

			// Uploads the saved ssm_profile.conf by FTP with the "0666" mode argument; no file
			// means no transfer.
			string dir = DriveUtil.BackupPfad(station);
			string file_ssm_profile = dir + "\\ssm_profile.conf";

			List<UploadViaFtp.FtpFileItem> listFtpFiles = new List<UploadViaFtp.FtpFileItem>();
			if(File.Exists(file_ssm_profile))
				listFtpFiles.Add(new UploadViaFtp.FtpFileItem("", file_ssm_profile));
			if(listFtpFiles.Count>0)
				UploadFiles_66xx.UploadFilesViaFtp(station, listFtpFiles, Registry.Daten.FTPtransmission_Timeout, "0666");

			UpdateButton();
		}

		private void SystemstartUndoCSV(object sender, EventArgs e)
		{
			uint station = m_SelStation;
			if (station == 0)
				return;

			// Uploads whichever of the three saved files exist; none present means no transfer.
			string dir = DriveUtil.BackupPfad(station);
			
			string file_modassignment = dir + "\\modassignment.json";
			string file_ExtLogFormat_json = dir + "\\ExtLogFormat.json";
			string file_ExtLogFormat_conf = dir + "\\ExtLogFormat.conf";

			List<UploadViaFtp.FtpFileItem> listFtpFiles = new List<UploadViaFtp.FtpFileItem>();
			if(File.Exists(file_modassignment))
				listFtpFiles.Add(new UploadViaFtp.FtpFileItem("", file_modassignment));
			if(File.Exists(file_ExtLogFormat_json))
				listFtpFiles.Add(new UploadViaFtp.FtpFileItem("", file_ExtLogFormat_json));
			if(File.Exists(file_ExtLogFormat_conf))
				listFtpFiles.Add(new UploadViaFtp.FtpFileItem("", file_ExtLogFormat_conf));

			if(listFtpFiles.Count>0)
				UploadFiles_66xx.UploadFilesViaFtp(station, listFtpFiles, Registry.Daten.FTPtransmission_Timeout, "0666");

			UpdateButton();
		}

		private void SystemstartUndoModbusTcpConfig(object sender, EventArgs e)
		{
			uint station = m_SelStation;
			if (station == 0)
				return;

			// Uploads whichever of the two saved Modbus TCP files exist. Unlike the other undo
			// handlers, it does not call UpdateButton afterwards.
			string dir = DriveUtil.BackupPfad(station);

            string file_mbtcp_conf = dir + "\\mbtcp.conf";
			string file_mbtcp_user = dir + "\\mbtcp_user.json";

			List<UploadViaFtp.FtpFileItem> listFtpFiles = new List<UploadViaFtp.FtpFileItem>();
			if(File.Exists(file_mbtcp_conf))
				listFtpFiles.Add(new UploadViaFtp.FtpFileItem("", file_mbtcp_conf));
			if(File.Exists(file_mbtcp_user))
				listFtpFiles.Add(new UploadViaFtp.FtpFileItem("", file_mbtcp_user));

			if(listFtpFiles.Count>0)
				UploadFiles_66xx.UploadFilesViaFtp(station, listFtpFiles, Registry.Daten.FTPtransmission_Timeout, "0666");
		}

		// ganze Webseite der CPU hochladen
		private void LoadSpiderCfg(object sender, System.EventArgs e)
		{
			// Uploads the complete web control files to the selected CPU. The two true flags
			// differ from the upload path, which passes false for the first. Progress runs through
			// m_iProgress.
			IXRIRIO.GrafPro.HwUtils.CpuInfo cpu = m_SelModStat.m_Cpu;

			this.Cursor = Cursors.WaitCursor;
			
			WebCtrl wcFtpDrive = new WebCtrl(Globals.WebCtrlProperties, false);
			UploadFiles_66xx.FtpUploadSpider(cpu.Station, wcFtpDrive.GetWebCtrlPath(cpu.Station), true, true,
				ref m_iProgress, Registry.Daten.FTPtransmission_Timeout);

			this.Cursor = Cursors.Default;

			if (m_SelectedRow != null)
				cmsGrid.selectedRow = m_SelectedRow;
        }

		// Rückgabe false, falls keine CPU-Module gefunden wurden oder abgebrochen wurde
        private bool BackupEnabledCpus()
        {
            // alles löschen
            m_SymTabSta.Clear();
            // Reads the static table, the dynamic table and the SarTab from all enabled stations
            // in one pass, then writes per-station backup files. Stations whose plant name
            // contains "Werkseinstellungen" are skipped without a log line.
            m_SymTabDyn.Clear();
            m_SarTab.Clear();		

            byte[] buff = null;
            // No enabled station returns false, which makes the upload click re-enable its buttons
            // and stop.
            List<uint> stations = GetEnabledCpus();
            if (stations == null || stations.Count == 0)
                return false;

            // alle activen CPU-Module in den 3 Tabellen erfassen
            int iCountS = m_SymTabSta.ReadSymtab(stations, (int)Registry.Daten.SymTab_Timeout);
            int iCountD = m_SymTabDyn.ReadDynSymtab(stations, (int)Registry.Daten.DynSymTab_Timeout);
            int iCountC = m_SarTab.ReadSartab(stations, (int)Registry.Daten.SarTab_Timeout);

            // A "No" chosen earlier with the for-all option is kept globally, and later backups
            // skip without asking. A "Yes" for all lasts only for this call.
            DialogResult dlgRes = Globals.BackupDlgResult;
            DialogResult res = DialogResult.None;
            DialogResult resForAll = DialogResult.None;

            // Für alle abzuspeichernden Stationen
            if (dlgRes != DialogResult.None)
                resForAll = dlgRes;

            foreach (uint station in stations)
            {
                HwStationStatus modStat = HwStatus.GetModulStatus(station);
                if (modStat != null)
                {
                    modStat.CheckStatus();
                    if (modStat.Onl_AnlagenName.Contains("Werkseinstellungen"))
                    {
                        continue;
                    }
                }

                string dir = DriveUtil.BackupPfad(station);
                DriveUtil.CreateDirectoryGP(dir);

                string file_symtab_sta = dir + "\\symtab_sta";
                string file_symtab_dyn = dir + "\\symtab_dyn";
                string file_sartab_dat = dir + "\\sartab_dat";

                // evtl nachfragen
                res = DialogResult.None;
                if (resForAll != DialogResult.None)
                    res = resForAll;

                // An existing backup needs confirmation. The default button is Yes when the backup
                // is older than 3 days, otherwise No. Example: 5 days gives Yes, 2 days gives No.
                // Cancel aborts the whole backup with false; a missing backup counts as Yes
                // without a question.
                if (File.Exists(file_symtab_sta))
                {
                    if (res == DialogResult.None)
                    {
                        string strCreated = File.GetCreationTime(file_symtab_sta).ToString();
                        string strLastAccess = File.GetLastAccessTime(file_symtab_sta).ToString();
						DateTime datLastWrite = File.GetLastWriteTime(file_symtab_sta);
                        string strLastWrite = File.GetLastWriteTime(file_symtab_sta).ToString();
						TimeSpan span = DateTime.Now - datLastWrite;
                        int days = span.Days;
						System.Windows.Forms.MessageBoxDefaultButton msgBoxDefB;
						if(days>3)
							msgBoxDefB = MessageBoxDefaultButton.Button1;
						else
							msgBoxDefB = MessageBoxDefaultButton.Button2;

                        string strMsg1 =
							"Station " + station.ToString() + ": " +
                            LangUtils.Translate("MSG_BackupFileExists_Date_Overwrite", datLastWrite.ToString());
                        
						string strMsg2 = strMsg1;

                        bool bForAll = false;
                        res = MessageBoxEx.Show(strMsg2, LangUtils.Translate("MNU_SystemstartSave"),
                                                MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning, msgBoxDefB, "m_ctrlFuerAlleUebernehmen", ref bForAll);
                        if (res == DialogResult.Cancel)
                            return false;

                        if (bForAll)        // für alle Dateien geurteilt, also nicht nachfragen
                        {
                            resForAll = res;
                            if (res == DialogResult.No)
                                Globals.BackupDlgResult = res;
                        }
                        else
                            Globals.BackupDlgResult = DialogResult.None;
                    }
                }
                else
                {
                    res = DialogResult.Yes;
                }

                // files im Ordner anlegen/überschreiben
                if (res == DialogResult.Yes)
                {
                    buff = m_SymTabSta.GetData(station);
                    if (buff != null)
                    {
                        SymTabCPU.WriteBinArrayToFile(buff, file_symtab_sta);
                    }

                    buff = m_SymTabDyn.GetData(station);
                    if (buff != null)
                    {
                        SymTabCPU.WriteBinArrayToFile(buff, file_symtab_dyn);
                    }

                    buff = m_SarTab.GetData(station);
					
					string dataType;
					if (buff != null)
					{
						// A "TXT" SarTab is saved with ".txt" appended, which is the name
						// SystemstartUndo looks for first.
						dataType = m_SarTab.DataTyp(station);
						if (dataType == "TXT")
							file_sartab_dat += ".txt";
						SymTabCPU.WriteBinArrayToFile(buff, file_sartab_dat);
					}
                   

                    // die ganze PrzView zurück in das Backup-Verzeichnis schreiben

                    StringBuilder sb = new StringBuilder();
                    // Copies the process-view files back by FTP. Any returned text is shown, in a
                    // topmost dialog, only when the develop flag is set.
                    sb.AppendLine(UploadFiles_66xx.BackFilesViaFtp(station, Registry.Daten.FTPtransmission_Timeout));	// /FileStore/proz_view/. nach files
					if(Registry.Daten.DevelopFlag && sb.ToString().Trim().Replace("\r\n", "").Length>0)
					{
						string strWarning = LangUtils.Translate("ErrorText_Wr_ssm_CSV") + sb.ToString();
						Form nullOwner = new Form() { TopMost = true };
						MessageBox.Show(nullOwner, strWarning);
					}
                    WriteLineRTF("Station " + station.ToString() + ": " + LangUtils.Translate("MSG_Systemstart_Backup_Done"), richTextBox2);
                }
                else
				{
					WriteLineRTF("Station " + station.ToString()+ ": " + LangUtils.Translate("MSG_Systemstart_Backup_Skipped"), richTextBox2);
				}
			} // for stations

			return true;
        }

        /// <summary>
        /// Same file backup as the Yes branch of BackupEnabledCpus, for one station, with no
        /// prompts and no check for "Werkseinstellungen".
        /// </summary>
        private void SaveCpu(uint uiStation)
        {
            byte[] buff = null;
            List<uint> stations = new List<uint>();
            stations.Add(uiStation);

            int iCountS = m_SymTabSta.ReadSymtab(stations, (int)Registry.Daten.SymTab_Timeout);
            int iCountD = m_SymTabDyn.ReadDynSymtab(stations, (int)Registry.Daten.DynSymTab_Timeout);
            int iCountC = m_SarTab.ReadSartab(stations, (int)Registry.Daten.SarTab_Timeout);

            string dir = DriveUtil.BackupPfad(uiStation);
            DriveUtil.CreateDirectoryGP(dir);

            string file_symtab_sta = dir + "\\symtab_sta";
            string file_symtab_dyn = dir + "\\symtab_dyn";
            string file_sartab_dat = dir + "\\sartab_dat";

            buff = m_SymTabSta.GetData(uiStation);
            if (buff != null)
            {
                SymTabCPU.WriteBinArrayToFile(buff, file_symtab_sta);
            }

            buff = m_SymTabDyn.GetData(uiStation);
            if (buff != null)
            {
                SymTabCPU.WriteBinArrayToFile(buff, file_symtab_dyn);
            }

            buff = m_SarTab.GetData(uiStation);
			string dataType;
			if (buff != null)
			{
				dataType = m_SarTab.DataTyp(uiStation);
				if (dataType == "TXT")
					file_sartab_dat += ".txt";
				SymTabCPU.WriteBinArrayToFile(buff, file_sartab_dat);
			}

            // die ganze PrzView zurück in das Backup-Verzeichnis schreiben

            StringBuilder sb = new StringBuilder();
            sb.AppendLine(UploadFiles_66xx.BackFilesViaFtp(uiStation, Registry.Daten.FTPtransmission_Timeout));	// /FileStore/proz_view/. nach files
			if(Registry.Daten.DevelopFlag && sb.ToString().Trim().Replace("\r\n", "").Length>0)
			{
				string strWarning = LangUtils.Translate("ErrorText_Wr_ssm_CSV") + sb.ToString();
				MessageBox.Show(strWarning);
			}
        }		

        /// <summary>
        /// True when at least one enabled station has a status whose plant name does not contain
        /// "Werkseinstellungen"; stations without a status are not counted.
        /// </summary>
        private bool CheckParamUpdate()
        {
            List<uint> stations = GetEnabledCpus();
            if (stations == null || stations.Count == 0)
                return false;

            int iCnt = 0;
            foreach (uint station in stations)
            {
                HwStationStatus modStat = HwStatus.GetModulStatus(station);
                if (modStat != null)
                {
                    modStat.CheckStatus();
                    if (modStat.Onl_AnlagenName.Contains("Werkseinstellungen"))
                    {
                        continue;
                    }
                    ++iCnt;
                }
            }

            return (iCnt > 0);
        }

		/// <summary>
		/// Clears and re-reads the static and dynamic tables for the enabled stations. For each
		/// station with differing parameters it applies them to the project, marks the station in
		/// tabMakeSymTab and writes a log line and log file entry. True means at least one
		/// difference was counted.
		/// </summary>
		private bool SyncParameterStatic(Hashtable tabMakeSymTab, SpeedUpParameterUebernahme tabSpeedUpParaU)
		{
			m_SymTabSta.Clear();	
			m_SymTabDyn.Clear();

			List<uint> stations = GetEnabledCpus();
            if (stations == null || stations.Count == 0)
				return false;

			int iCountS = m_SymTabSta.ReadSymtab(stations, (int)Registry.Daten.SymTab_Timeout);
			int iCountD = m_SymTabDyn.ReadDynSymtab(stations, (int)Registry.Daten.DynSymTab_Timeout);

			int iCountZugriff = 0;
			StrList listChg = new StrList();
			foreach (uint station in stations)
			{
				int iCount = 0;
				SaPropertyList propListS = m_SymTabSta.GetPropList(station);
				if (propListS == null)
					continue;

				SortedIdList propListIdD = new SortedIdList();

				SaPropertyList propListD = m_SymTabDyn.GetPropList(station);
				// The dynamic table's parameter IDs for this station are collected into
				// propListIdD for the comparison; an empty list is also passed on to WriteLog.
				m_SymTabDyn.GetParameterIdList(station, propListD, propListIdD);

				iCount = SymTabIO.CheckParameters(
					station, 
					propListS, 
					propListIdD,
					tabSpeedUpParaU);
				if (iCount > 0)
				{
					StrList listErrAch = new StrList();
					int iZugriff = SymTabIO.UpdateParameters(
						station, 
						propListS, 
						listChg, 
						listErrAch,
						propListIdD,
						tabSpeedUpParaU);

					if (!tabMakeSymTab.ContainsKey(station))
						tabMakeSymTab.Add(station, null);

					string strRes = LangUtils.Translate("MSG_ParameteruebernahmeGP_S", iZugriff.ToString(), station.ToString(), listChg.Count.ToString());
					WriteLineRTF(strRes, richTextBox2);

					AnlagenSymtabs.WriteLog(station, DriveUtil.LogPfad(station), DriveUtil.LogFilename(station),
                        listChg, listErrAch, propListIdD.Count == 0);
				}
				iCountZugriff += iCount;
			}

			return (iCountZugriff > 0);
		}

        /// <summary>
        /// Reads the dynamic table of the checked, enabled stations into its own SymTabDyn. It
        /// splits each station into hidden, MBS and visible lists and replaces the station's data
        /// with the visible part as binary. It then takes over hidden parameters and BACnet data
        /// after an optional question, and finally writes the tables back to all these stations.
        /// Returns early when no station or no data was read.
        /// </summary>
        private int ChkDynSymtab(Hashtable tabMakeSymTab, SpeedUpParameterUebernahme tabSpeedUpParaU, bool bDontAsk)
        {
            int iCount=0;
            string strQuestion = "";

            List<uint> stations = GetSelectedCpus();
            if (stations == null || stations.Count == 0)
                return iCount;

            SymTabDyn tabDynSack = new SymTabDyn();
            int iCountD = tabDynSack.ReadDynSymtab(stations, (int)Registry.Daten.DynSymTab_Timeout);
            if (iCountD == 0)
                return iCount;

			string strChanged = "";
			int iChangedStations=0;
            foreach (uint station in stations)
            {
                SaPropertyList propRead = tabDynSack.GetPropList(station);
                if (propRead == null)
                    continue;

				SaPropertyList prpListHidden = null;
				IXRIRIO.GrafPro.SymTab.SaPropertyList_MBS prpListMBS = null;
				SaPropertyList prpListVisible = null;
				tabDynSack.GetPropList(out prpListHidden, out prpListMBS, out prpListVisible, station);

				// Any MBS entry counts the station as changed even without hidden parameter
				// differences.
				if (prpListMBS != null && prpListMBS.Count > 0)
					++iChangedStations;

				byte[] buff = null;
				if(prpListVisible.Count > 0)
				{
					IXRIRIO.GrafPro.SymTab.Build.SymTabDynamic6610 symDyn = new IXRIRIO.GrafPro.SymTab.Build.SymTabDynamic6610();
					symDyn.ConvertToBin(ref buff, prpListVisible);
				}
				// The station's data becomes only the converted visible list; with no visible
				// entries it is set to null.
				tabDynSack.SetData(station, buff);

				if((prpListHidden==null || prpListHidden.Count<=0) && (prpListMBS==null || prpListMBS.Count<=0))
				{
					continue;
				}

                SortedIdList idlNameParas = new SortedIdList();
                iCountD = tabDynSack.CheckParameters(
					station, 
					prpListHidden, 
					idlNameParas,
					tabSpeedUpParaU);
                if (!(iCountD > 0))
                {
                    continue;
                }

                iChangedStations++;
                if (strChanged == "")
                    strChanged = station.ToString("D2");
                else
                    strChanged = strChanged + ", " + station.ToString("D2");
            }

            if (iChangedStations > 0)
            {
                strQuestion = LangUtils.Translate("Systemstart.ParChanged", strChanged);
                strQuestion = strQuestion + "\r\n" + "\r\n" + LangUtils.Translate("MSG_ParameterUebernehmen");

                DialogResult result = DialogResult.Yes;
                // With bDontAsk the answer is taken as Yes without showing the question.
                if (!bDontAsk)
                {
                    result = MessageBoxSa.Show(strQuestion, LangUtils.Translate("Systemstart"),
						MessageBoxButtons.YesNoCancel);
                }
                if (result == DialogResult.Yes)
                {
                    if (!bDontAsk)
                        return 1;

					bool bModified = false;

                    foreach (uint station in stations)
                    {
						bool bMakeSymtab = false;

						SaPropertyList prpListHidden = new SaPropertyList();
						IXRIRIO.GrafPro.SymTab.SaPropertyList_MBS prpListMBS = new IXRIRIO.GrafPro.SymTab.SaPropertyList_MBS();
						SaPropertyList prpListVisible = new SaPropertyList();
						tabDynSack.GetPropList(out prpListHidden, out prpListMBS, out prpListVisible, station);

						string dir = DriveUtil.LogPfad(station);	// *.m_log Verzeichnis
						string file = DriveUtil.LogFilename(station);	// *.m_log Filename

						StrList strlistChanged = new StrList();
                        StrList strlistNotFound = new StrList();
                        int iFoundParameters;

						int iPListHiddenCount = prpListHidden.Count;
						string strMsg = "";

						// Applies the hidden parameters to the project; when none are found, only
						// an info line is appended to the station's log.
						iFoundParameters = tabDynSack.UpdateParameters(station,  prpListHidden, strlistChanged, strlistNotFound, tabSpeedUpParaU);
						if(iFoundParameters > 0)
						{
							strMsg = LangUtils.Translate("MSG_ParameteruebernahmeGP_D",
								iFoundParameters.ToString(), station.ToString(), strlistChanged.Count.ToString());
							WriteLineRTF(strMsg, richTextBox2);

							bModified = true;
							bMakeSymtab = true;
							AnlagenSymtabs.WriteLog(station, dir, file, strlistChanged, strlistNotFound, true);
						}
						else
						{
							strlistChanged.Add(DateTime.Now.ToString() + " - *INFO* " + LangUtils.Translate("MSG_ParameteruebernahmeGP_NotFound"));
							AnlagenSymtabs.WriteLog(station, dir, file, strlistChanged, null, true);
						}

						// nun alle die BACnet-Parameter
						StrList strListBACnetChanged = new StrList();
						int iFoundBACnetParameters = tabDynSack.UpdateBACnetData(station, prpListMBS, strListBACnetChanged);
						if (iFoundBACnetParameters > 0)
						{
							bModified = true;
							bMakeSymtab = true;

							// The log directory is created when the log file does not exist yet;
							// the writer then appends.
							if(!File.Exists(file))
							{
								DriveUtil.CreateDirectoryGP(dir);
							}

						    System.IO.StreamWriter writer = new System.IO.StreamWriter(file, true);

							iFoundBACnetParameters = strListBACnetChanged.Count;
							if(iFoundBACnetParameters > 0)
							{
								strMsg = LangUtils.Translate("MSG_ParameteruebernahmeBACnet", iFoundBACnetParameters.ToString(), station.ToString());
								WriteLineRTF(strMsg, richTextBox2);
							}

							StrList strListBACnetChanged_GPTime = new StrList();
							// Each BACnet change line gets the same timestamp prefix, followed by
							// the separator and blank-line calls, before it is appended to the log
							// file.
							string zzz = DateTime.Now.ToString() + " - ";
							foreach (string item in strListBACnetChanged)
							{
								strListBACnetChanged_GPTime.Add(zzz + item);
							}

							strListBACnetChanged_GPTime.Trennzeile();
							strListBACnetChanged_GPTime.Leerzeile();
						    writer.Write(strListBACnetChanged_GPTime.ToString());
						    writer.Close();
						}

						if (bMakeSymtab)
						{
							if (!tabMakeSymTab.ContainsKey(station))
								tabMakeSymTab.Add(station, null);
						}
					}

					if(bModified)
						anl.Modified = true;
				}
				else if (result == DialogResult.Cancel)
				{
					// Checkbox "Überschreiben" für alle CPUs wird auf nicht aktiv gesetzt
					foreach (uint station in stations)
						this.m_GridInfo.SetChecked(station, false);
				}
			}

			// The write-back uses a fixed 4000 ms timeout and also runs when nothing changed or
			// the question was cancelled.
			iCountD = tabDynSack.WriteDynSymtab(stations, 4000);
			
			return iCount;
		}

        /// <summary>
        /// A station counts as enabled only with a tagged checkbox that is enabled, not read-only
        /// colored and checked. The number is parsed from the row header, for example "05" gives 5.
        /// </summary>
        private List<uint> GetEnabledCpus()
        {
            List<uint> stations = new List<uint>();

            foreach (CGridRow row in this.cmsGrid.rows)
            {
                CGridCheckBoxCell clmCheck = row.cells[COL_CHECK] as CGridCheckBoxCell;

                if (clmCheck == null || clmCheck.tag == null)
                {
                    continue;
                }
                if (!clmCheck.enabled)
                {
                    continue;
                }
                if (clmCheck.backColor == MsGridUtils.CELL_COLOR_ReadOnly)
                {
                    continue;
                }
                if (!clmCheck.Value)
                {
                    continue;
                }
                UInt32 station = UInt32.Parse(row.text);
                stations.Add(station);
            }

            return stations;
        }

        private List<uint> GetOnlineCpus()
        {
            List<uint> stations = new List<uint>();

            foreach (CGridRow row in this.cmsGrid.rows)
            {
                CGridCheckBoxCell clmCheck = row.cells[COL_CHECK] as CGridCheckBoxCell;

                if (clmCheck == null || clmCheck.tag == null)
                {
                    continue;
                }

                // Only the online cell text is tested; check state and enabled state do not matter
                // here.
                string strState = ((CGridTextCell)row.cells[COL_ONLINE]).Value;

                if (strState == "DISABLED")
                {
                    continue;
                }
                if (strState == "OFFLINE")
                {
                    continue;
                }

                UInt32 station = UInt32.Parse(row.text);
                stations.Add(station);
            }

            return stations;
        }

        private List<uint> GetSelectedCpus()
        {
            List<uint> stations = new List<uint>();

            foreach (CGridRow row in this.cmsGrid.rows)
            {
                CGridCheckBoxCell clmCheck = row.cells[COL_CHECK] as CGridCheckBoxCell;

                if (clmCheck == null || clmCheck.tag == null)
                {
                    continue;
                }
                // Like GetEnabledCpus but without the read-only color test.
                if (!clmCheck.enabled || !clmCheck.Value)
                {
                    continue;
                }
                UInt32 station = UInt32.Parse(row.text);
                stations.Add(station);
            }

            return stations;
        }

        private bool CheckSave(uint uiStation)
        {
            return true;
        }

        /// <summary>
        /// Available when symtab_sta exists in the backup folder. datim is changed only in that
        /// case, and file access errors give false.
        /// </summary>
        private bool CheckUndo(uint uiStation, ref DateTime datim)
        {
            string dirFtpDrive = DriveUtil.BackupPfad(uiStation);

            string file = dirFtpDrive + "\\symtab_sta";
            try
            {
                if (File.Exists(file))
                    datim = File.GetLastWriteTime(file);
                else
                    return false;
            }
            catch (System.Exception)
            {
                return false;
            }

            return true;
        }

		private bool CheckUndoSSM(uint uiStation, ref DateTime datim)
		{
			string dirFtpDrive = DriveUtil.BackupPfad(uiStation);

			string file = dirFtpDrive + "\\ssm_profile.conf";
			try
			{
				if (File.Exists(file))
					datim = File.GetLastWriteTime(file);
				else
					return false;
			}
			catch (System.Exception)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Available when modassignment.json exists, or both ExtLogFormat files exist; the time is
		/// always taken from modassignment.json.
		/// </summary>
		private bool CheckUndoCSV(uint uiStation, ref DateTime datim)
		{
			string dirFtpDrive = DriveUtil.BackupPfad(uiStation);

			string file1 = dirFtpDrive + "\\modassignment.json";
			string file2 = dirFtpDrive + "\\ExtLogFormat.json";
			string file3 = dirFtpDrive + "\\ExtLogFormat.conf";
			
			try
			{
				if (File.Exists(file1) || (File.Exists(file2) && File.Exists(file3)))
					datim = File.GetLastWriteTime(file1);
				else
					return false;
			}
			catch (System.Exception)
			{
				return false;
			}

			return true;
		}

		private bool CheckUndoModbusTCP(uint uiStation, ref DateTime datim)
		{
			string dirFtpDrive = DriveUtil.BackupPfad(uiStation);

			string file1 = dirFtpDrive + "\\mbtcp.conf";
			string file2 = dirFtpDrive + "\\mbtcp_user.json";

			try
			{
				// Both Modbus TCP files are required; the time comes from the JSON file.
				if (File.Exists(file1) && File.Exists(file2))
					datim = File.GetLastWriteTime(file2);
				else
					return false;
			}
			catch (System.Exception)
			{
				return false;
			}

			return true;
        }

        /// <summary>
        /// Puts the text into the control column, colors the row active and stamps m_lWait, so
        /// GeraeteStatus_NewData keeps the text during DELAY. False when the row or the text cell
        /// is missing.
        /// </summary>
        private bool SetTextModulState(string strText, uint uiLogAdr)
        {
            RowInfo ri = this.m_GridInfo[uiLogAdr];
            if (ri.m_Row == null)
                return false;

            IXRIRIO.MSGrid.CGridTextCell cStart = ri.m_Row.cells[COL_CONTROL] as IXRIRIO.MSGrid.CGridTextCell;
            if (cStart != null)
            {
                cStart.Value = strText;
                MsGridUtils.SetBackColor(ri.m_Row, MsGridUtils.ROW_COLOR_Active);
                ri.m_lWait = GetTickCount64();
                return true;
            }

            return false;
        }

        private bool CheckCpuOnlineState(CGridRow row)
        {
            if (row == null)
                return false;

            string strOnline = IXRIRIO.E33_Utils.GrafPro.MsGridUtils.GetValue(row.cells[COL_ONLINE]);
            string strCtrl = IXRIRIO.E33_Utils.GrafPro.MsGridUtils.GetValue(row.cells[COL_CONTROL]);

            // Online with RUN or "modification lock" shown; "RUN - ERROR" also counts as running.
            if (strOnline == "ONLINE" && (strCtrl.Contains("RUN") || strCtrl.Contains("modification lock")))
                return true;

            return false;
        }

        private bool CheckCpuRunState(CGridRow row)
        {
            if (row == null)
                return false;

            string strCtrl = IXRIRIO.E33_Utils.GrafPro.MsGridUtils.GetValue(row.cells[COL_CONTROL]);
            if (strCtrl.Contains("RUN") || strCtrl.Contains("modification lock"))
                return true;

            return false;
        }

        private bool IsSystemstartActive()
        {
            // True as soon as any row's checkbox cell carries the active-row color set during an
            // upload.
            foreach (CGridRow row in cmsGrid.rows)
            {
                if (IsSystemstartActive(row))
                    return true;
            }

            return false;
        }

        private bool IsSystemstartActive(CGridRow row)
        {
            CGridCell clmCBx = row.cells[COL_CHECK];
            return (clmCBx.backColor == IXRIRIO.E33_Utils.GrafPro.MsGridUtils.ROW_COLOR_Active);
        }

		/// <returns>true: Webcontrol-Upload muss durchgeführt werden</returns>
        private bool WebCtrlUploadEnabled()
        {
            // No web upload for communication-locked CPUs or for offline, config-error or
            // config-name status; otherwise true only when web control files exist for this CPU.
            CpuInfo cpu = m_SelModStat.m_Cpu;

            if (cpu.KommSperre)
                return false;
            if (m_SelModStat.m_AsStatus == HwStationStatus.CAsStatus.AS_OFFLINE)
                return false;
            if (m_SelModStat.m_AsStatus == HwStationStatus.CAsStatus.AS_CFG_ERROR)
                return false;
            if (m_SelModStat.m_AsStatus == HwStationStatus.CAsStatus.AS_CFG_NAME)
                return false;

			WebCtrl wcFtpDrive = new WebCtrl(Globals.WebCtrlProperties, false);
			return UploadFiles_66xx.GetWebCtrlFiles(wcFtpDrive.GetWebCtrlPath(cpu), true, cpu.Station).Length > 0;
		}

		private List<string> GetProzessViewFontFiles(string strPath)
		{
			List<string> listFiles = new List<string>();
			
			// Empty or missing paths give an empty list; only files ending in ".TTF" in any letter
			// case are returned, without descending into subfolders.
			if (strPath == "")
				return listFiles;
			
			if (!Directory.Exists(strPath))
				return listFiles;
							
							
			string[] fnames = Directory.GetFiles(strPath);
			if (fnames != null)
			{
				foreach (string str in fnames)
				{
					string strFileName = Path.GetFileName(str).ToUpper();
					if (strFileName.EndsWith(".TTF"))
						listFiles.Add(str);
				}
			}

			return listFiles;
		}
    }
}
