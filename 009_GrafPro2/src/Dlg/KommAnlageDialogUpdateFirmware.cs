/*
 * Shows the CPUs of one plant in a grid, finds out which modules already have a firmware update
 * running, and lets the user pick modules and .WUP files to update. On load, PrepareGrid builds
 * the rows and m_GridInfo, and timStartCheck starts one check thread per online station.
 * timObserveCheckFWupdateActive waits until those threads report, then either reattaches to
 * running updates or enables the start button. DoStartFirmwareUpdate starts one
 * ThrdStartFirmwareUpdate per station and records it in m_tabActiveThreads. Results return through
 * ThrdStartFirmwareComplete on the UI thread, and m_tsVar holds the counters and flags the threads
 * share.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Runtime.InteropServices;     // für DllImport

using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.HwUtils;
using UploadViaFtp = IXRIRIO.GrafPro.HwUtils.UploadViaFtp;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.MSGrid;
using IXRIRIO.GrafPro.Socket;

using IXRIRIO.E33_Utils.GrafPro;         // für LangUtils & Globals
using IXRIRIO.E33_Utils.Trace;           // für GProTraceMsg
using IXRIRIO.E33_Utils;                 // für GpConvert & SaProperty
using IXRIRIO.E33_Utils.Timer;           // für Stopwatch

using System.Xml.Linq;
using System.Linq;

namespace GrafPro2.Dlg
{
    /// <summary>
    /// Implements IMessengerNotify so that messenger events can refresh single rows. Grid rows,
    /// update threads and status lookups are all keyed by the station number (uint), and the same
    /// number links m_GridInfo, m_tabActiveThreads and m_tsVar's active-update set.
    /// </summary>
    public class
        FormUpdateFirmware : Form, IMessengerNotify
    {
        #region internal Klassen, delegate and ThreadSave Variables

        #region RowInfoFwUpdate
        /// <summary>
        /// Adds to the grid row record a firmware revision number, parsed from the module's version
        /// text in GeraeteStatus_NewData. That number drives the rule that disables rows running an
        /// old revision.
        /// </summary>
        internal class RowInfoFwUpdate : RowInfo
        {
            /// <summary>
            /// -1 means no revision has been parsed. GeraeteStatus_NewData tests "RevNumber &gt;=
            /// 0", so a row that keeps -1 is never disabled by the old-revision rule.
            /// </summary>
            public int m_iRevNumber = -1;

            /// <summary>
            /// PrepareGrid creates one of these per displayed CPU, with enabled=false and a wait of
            /// 0. All arguments go straight to RowInfo.
            /// </summary>
            internal RowInfoFwUpdate(uint uiStation, CGridRow row, bool enabled, int iWait)
                : base(uiStation, row, enabled, iWait)
            {
            }

            /// <summary>
            /// Written only when the revision text has the form "(n)" and n parses as an integer.
            /// For example, "(123)" is stored as 123.
            /// </summary>
            internal
                int RevNumber
            {
                get { return m_iRevNumber; }
                set { m_iRevNumber = value; }
            }
        }

        #endregion

        #region ThreadSafeVariablen
        /// <summary>
        /// Shared between the UI thread, the check threads and the update threads. Every accessor
        /// takes lock(this) around a single read or write, so each counter or flag changes
        /// atomically but no two values are read together.
        /// </summary>
        public class ThreadSafeVariablen
        {
            #region Member-Variablen
            /// <summary>
            /// Counts uploads currently inside HwKommUtil.UpdateFirmware. timObserveCancelBtn_Tick
            /// enables closing only while this is zero.
            /// </summary>
            protected uint m_uiUploadCount = 0;                 // Anzahl der aktiven Upload
            protected Boolean m_bClose = false;                 // Dialog schließen wollen (true)
            protected Boolean m_bAbortDone = false;             // Dialog kann jetzt geschlossen werden

            /// <summary>
            /// Counts check threads that have not yet reported. timObserveCheckFWupdateActive_Tick
            /// acts only once this falls back to zero.
            /// </summary>
            protected uint m_uiCntCheckThreads = 0;             // Anzahl der aktiven CPU-Prüfungs-Thrd
            /// <summary>
            /// Used as a set: the keys are station numbers and the values are always null.
            /// </summary>
            protected Hashtable m_tabActiveUpdates = null;      // Liste mit CPU-Nr. die in Firmware-Update stehen 
            /// <summary>
            /// Starts as true, so UpdateButton keeps the start button disabled until the startup
            /// check has finished and clears this flag.
            /// </summary>
            protected Boolean m_bFlagFirmwareUpdateActiv = true;// Knöpfe ausgeblendet und CPU > aktiv <

            #endregion

            #region public Member-Methoden

            public ThreadSafeVariablen()
            {
                m_tabActiveUpdates = new Hashtable();
                m_uiUploadCount = 0;
                m_bClose = false;
            }

            /// <summary>
            /// Read by UpdateButton. Set to true in monitoring mode and to false once no module
            /// reports an active update.
            /// </summary>
            public Boolean FlagFirmwareUpdateAktiv
            {
                get
                {
                    Boolean bVal = false;
                    lock (this)
                    {
                        bVal = m_bFlagFirmwareUpdateActiv;
                    }
                    return bVal;
                }

                set
                {
                    lock (this)
                    {
                        m_bFlagFirmwareUpdateActiv = value;
                    }
                }
            }

            // ----------------------------------------------------------------------------------
            // für Firmware-Upload-Counter
            // ----------------------------------------------------------------------------------

            public void UploadCounterIncrement()
            {
                // The increment and the matching decrement both sit in ThrdStartFirmwareUpdate
                // around the transfer. The decrement runs even if the transfer throws, so the
                // count returns to zero afterwards.
                lock (this)
                {
                    m_uiUploadCount++;
                }
            }

            public void UploadCounterDecrement()
            {
                lock (this)
                {
                    m_uiUploadCount--;
                }
            }

            /// <summary>
            /// Polled every 500 ms by timObserveCancelBtn_Tick once an update has been started.
            /// </summary>
            public uint UploadCounterValue()
            {
                uint uiVal = 0;
                lock (this)
                {
                    uiVal = m_uiUploadCount;
                }
                return uiVal;
            }

            // ----------------------------------------------------------------------------------
            // für CPU-Pruefen
            // ----------------------------------------------------------------------------------

            public void SetFlagClose(Boolean bVal)
            {
                // Set to true by FormClosing when the user confirms closing during an update.
                // Update threads poll it to cut their 10 s wait short and leave their progress
                // loop.
                lock (this)
                {
                    m_bClose = bVal;
                }
            }

            /// <summary>
            /// Read by update threads before each 500 ms sleep and after each wait, so a close
            /// request is noticed within about half a second.
            /// </summary>
            public Boolean GetFlagClose()
            {
                Boolean bVal = false;
                lock (this)
                {
                    bVal = m_bClose;
                }
                return bVal;
            }

            public void SetAbortDone(Boolean bVal)
            {
                lock (this)
                {
                    m_bAbortDone = bVal;
                }
            }

            public Boolean GetFlagAbortDone()
            {
                Boolean bVal = false;
                lock (this)
                {
                    bVal = m_bAbortDone;
                }
                return bVal;
            }

            // ------- Anzahl der aktuell aktiven Check Threads

            public void CheckThreadsIncrement()
            {
                // Incremented on the UI thread before each check thread starts. It is decremented
                // by ThrdCheckFirmwareUpdateComplete, by the check thread's catch block, or when
                // the thread is not alive right after Start.
                lock (this)
                {
                    m_uiCntCheckThreads++;
                }
            }

            public void CheckThreadsDecrement()
            {
                lock (this)
                {
                    m_uiCntCheckThreads--;
                }
            }

            /// <summary>
            /// Polled once per second by timObserveCheckFWupdateActive_Tick; zero means every
            /// started check has been accounted for.
            /// </summary>
            public uint CheckThreadsValue()
            {
                uint uiVal = 0;
                lock (this)
                {
                    uiVal = m_uiCntCheckThreads;
                }
                return uiVal;
            }


            // ------- CPUs in Modus: Firmware-Update aktiv

            public void ActiveUpdatesIncrement(uint uiStation)
            {
                // Adding the same station twice keeps a single entry, so the count below is the
                // number of distinct stations that report an active update.
                lock (this)
                {
                    if (!m_tabActiveUpdates.ContainsKey(uiStation))
                        m_tabActiveUpdates.Add(uiStation, null);
                }
            }

            public void ResetActiveUpdates()
            {
                lock (this)
                {
                    m_tabActiveUpdates.Clear();
                }
            }

            /// <summary>
            /// A non-zero count after all checks have finished makes the dialog enter monitoring
            /// mode instead of offering a new update.
            /// </summary>
            public uint ActiveUpdatesValue()
            {
                uint uiVal = 0;
                lock (this)
                {
                    uiVal = (uint)m_tabActiveUpdates.Count;
                }
                return uiVal;
            }

            public Hashtable TabActiveUpdates()
            {
                Hashtable tab = null;
                lock (this)
                {
                    // Returns a copy, so the caller can enumerate the stations without holding the
                    // lock while later additions change the original.
                    tab = m_tabActiveUpdates.Clone() as Hashtable;
                }
                return tab;
            }
            #endregion
        }
        #endregion

        #region Delegates
        /// <summary>
        /// oError carries the error text (a string) for UPLOAD, START, ERR and OK. For STATUS it
        /// carries the three-entry List&lt;string&gt; built from the module's progress line.
        /// </summary>
        public
        delegate void OnCallComplete(string strUnixTimeStampModul, uint uiLogAdr, String strIpAdr, ThrdData.Result res, object oError);

        /// <summary>
        /// Check threads call this once with NO_UPDATE_ACTIVE or UPDATE_ACTIVE for the station and
        /// IP address they probed.
        /// </summary>
        public
        delegate void OnCheckFirmwareUpdateActive(uint uiLogAdr, String strIpAdr, ThrdData.Result res);

        /// <summary>
        /// FormClosing runs this asynchronously with BeginInvoke, so the close handler returns at
        /// once while the wait is set up.
        /// </summary>
        public
        delegate void OnWaitAllThreadsTerminate();
        #endregion

        #region ThrdData
        /// <summary>
        /// Hilfs Klasse zum Übergeben aller benötigten Daten/Informationen 
        /// </summary>
        public class ThrdData
        {
            /// <summary>
            /// Values that update threads report, in order: UPLOAD before the transfer, then START
            /// (or START_WITHOUT_UPLOAD when there is no file), STATUS for each progress poll, and
            /// OK at 100 %; ERR is reported on a failed transfer. NO_UPDATE_ACTIVE and
            /// UPDATE_ACTIVE are the results of check threads.
            /// </summary>
            public enum Result
              {
                  ERR,
                  UPLOAD,
                  START,
                  START_WITHOUT_UPLOAD,
                  STATUS,
                  OK,
                  ABORT,
                  NO_UPDATE_ACTIVE,
                  UPDATE_ACTIVE
              }

            #region Member-Variablen

            protected String m_strUnixTimeStampModul = "";   // UnixTimeStamp zum Modul 
            protected uint m_uiLogAdr = 0;                   // LogAdr => Key
            protected String m_strIpAdr = "";                // IP-Adr vom Modul
            protected String m_strCpuTyp = "";               // Modultypr
            protected String m_strWupFileName = "";          // Dateiname mit Path für .WUP-File
            /// <summary>
            /// Kept as object so one class serves both thread kinds. The typed property the thread
            /// reads must match the delegate passed in, or the cast throws InvalidCastException.
            /// </summary>
            protected Object m_dgNotify = null;              // CallBack-Funktion

            #endregion

            /// <summary>
            /// Check threads are built with an empty timestamp, type and file name. Update threads
            /// get all of these, and an empty file name there means no upload.
            /// </summary>
            public ThrdData(string strUnixTimeStampModul, uint uiLogAdr, String strIpAdr, string strCpuTyp, String strWupFileName,
                                Object dgNotify)
            {
                m_strUnixTimeStampModul = strUnixTimeStampModul;
                m_uiLogAdr = uiLogAdr;
                m_strIpAdr = strIpAdr;
                m_strCpuTyp = strCpuTyp;
                m_strWupFileName = strWupFileName;
                m_dgNotify = dgNotify;
            }

            public string UnixTimeStampModul
            {
                get { return m_strUnixTimeStampModul; }
            }

            public uint LogAdr
            {
                get { return m_uiLogAdr; }
            }

            public String IpAdr
            {
                get { return m_strIpAdr; }
            }

            public String WupFileName
            {
                get { return m_strWupFileName; }
            }

            public string CpuTyp
            {
                get { return m_strCpuTyp; }
            }

            public OnCallComplete DgCallCompleteNotify
            {
                get { return (OnCallComplete)m_dgNotify; }
            }

            public OnCheckFirmwareUpdateActive DgCallCheckFWUpdateNotify
            {
                get { return (OnCheckFirmwareUpdateActive)m_dgNotify; }
            }
        }
        #endregion

        /// <summary>
        /// Menu-state flags for EnableMenuItem; EnableCloseDialog uses MF_ENABLED and MF_GRAYED.
        /// </summary>
        internal const Int32 MF_ENABLED = 0;
        internal const Int32 MF_GRAYED = 0x00000001;
        internal const Int32 MF_DISABLED = 0x00000002;

        /// <summary>
        /// The system-menu command id of the window's Close entry. Graying it also disables the
        /// title-bar close box.
        /// </summary>
        internal const Int32 SC_CLOSE = (Int32)0x0000F060;

        /// <summary>
        /// Win32 call used by EnableCloseDialog to enable or gray the Close entry of the system
        /// menu.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int EnableMenuItem(IntPtr hMenu, Int32 wIDEnableItem, Int32 wEnable);

        /// <summary>
        /// With bRevert=false, returns the handle of the window's own copy of the system menu,
        /// which EnableMenuItem then changes.
        /// </summary>
        [DllImport("User32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, Boolean bRevert);
        #endregion

        #region Member-Variables

        /// <summary>
        /// One instance is shared by this form and all of its worker threads for counters and
        /// flags.
        /// </summary>
        protected ThreadSafeVariablen m_tsVar = new ThreadSafeVariablen();
        /// <summary>
        /// Maps station number to the Thread that runs its update. An entry exists from
        /// DoStartFirmwareUpdate until ThrdStartFirmwareComplete handles OK or ERR, the thread
        /// leaves on a close request, or ThrdWaitAllTerminated clears the table. Code locks the
        /// table object itself with Monitor.
        /// </summary>
        protected Hashtable m_tabActiveThreads = new Hashtable();
        /// <summary>
        /// Maps station number to RowInfoFwUpdate. It is filled only in PrepareGrid, for CPUs whose
        /// automation station still exists.
        /// </summary>
        private protected GridInfo m_GridInfo = new GridInfo();              // LogAdr => [Control, Row, Param,flags]

        /// <summary>
        /// Created in Load and terminated in FormClosed; it delivers events to
        /// ClientMessengerNotify.
        /// </summary>
        protected GpMessengerClient m_mCli = null;  // Meldung von Main

        /// <summary>
        /// The constructor replaces the default 30000 with the registry's symbol-table upload
        /// timeout.
        /// </summary>
        protected int DELAY = 30000;

        protected HwAnlagenStatus m_AnlagenStatus = null;
        protected string m_strAnlagenName = "";
        /// <summary>
        /// Set when an update starts; timElapsedUpdateTime_Tick subtracts it from the current time.
        /// </summary>
        protected DateTime m_dtStartUpdate;

        protected Anlage m_anl = null;
        protected CpuInfoList m_CpuInfoList = null;

        private System.ComponentModel.IContainer components = null;
        #endregion

        #region Control-Variables

        private IXRIRIO.MSGrid.CMSGrid cmsGrid;
        private Button btnUploadFirmware;
        private System.Windows.Forms.Timer timObserveCancelBtn;
        private System.Windows.Forms.Timer timStartCheck;
        private System.Windows.Forms.Timer timObserveCheckFWupdateActive;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel toolStripStatusLabel;
        private Button btnClose;
        private ToolStripStatusLabel toolStripElapsedUpdateTime;
        private System.Windows.Forms.Timer timElapsedUpdateTime;
        private Label lblCaption_Update;
        private RadioButton rdCPU;
        private RadioButton rdIO;

        #endregion

        #region CONFIG - private variables

        /// <summary>
        /// Indices follow the order in which PrepareGrid adds cells to each row. Cells 4 (module
        /// state text) and 5 (percent done) are addressed elsewhere by literal index.
        /// </summary>
        private const int COL_CHECK = 0;
        private const int COL_IP = 1;
        private const int COL_ONLINE = 2;
        private const int COL_CONTROL = 3;

        /// <summary>
        /// InitializeComponent must run first, because the DPI adjustment and the translated texts
        /// act on the controls it creates. Checking rdCPU here makes the Load handler's
        /// CheckStatusRdButtons start in CPU mode.
        /// </summary>
        public FormUpdateFirmware(String strAnlagenName)
        {
            m_strAnlagenName = strAnlagenName;

            DELAY = (int)Registry.Daten.UpLoadSymTab_Timeout;

            InitializeComponent();

            // new coding for dpi handling
            InitializeComponentDPI();

            lblCaption_Update.Text = LangUtils.Translate("FwUpdate_Spec_Caption");

            rdCPU.Text = LangUtils.Translate("FwUpdate_Spec_CPU");
            rdIO.Text = LangUtils.Translate("FwUpdate_Spec_IO");

            rdCPU.Checked = true;
        }

        /// <summary>
        /// Changes the layout only when the DPI query succeeds and either axis is above 96 dpi. In
        /// that case the caption label and the IO radio button get fixed larger sizes and
        /// positions; otherwise the designer layout stays.
        /// </summary>
        private void InitializeComponentDPI()
        {
            int xDpi = 0, yDpi = 0;
            if (IXRIRIO.E33_Utils.SystemSettings.GetSystemDPIScaling(out xDpi, out yDpi))
            {
                if (xDpi > 96 || yDpi > 96)
                {
                    lblCaption_Update.Size = new System.Drawing.Size(105, 24);
                    lblCaption_Update.Location = new System.Drawing.Point(21, 558);

                    rdIO.Location = new System.Drawing.Point(185, 557);
                    rdIO.Size = new System.Drawing.Size(100, 24);
                }
            }
        }

        #region LoadInitFormAndGrid

        /// <summary>
        /// The order matters. m_anl and m_CpuInfoList must exist before PrepareGrid reads them, and
        /// m_AnlagenStatus.Init() must run before the status lookups that PrepareGrid triggers
        /// through GeraeteStatus_NewData.
        /// </summary>
        private void FormUpdateFirmware_Load(object sender, EventArgs e)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();

            // Anlage-Objekt randholen
            m_anl = Daten.GetProjekt(m_strAnlagenName);

            m_CpuInfoList = new CpuInfoList();

            // Anlage => neu "registrieren"
            m_AnlagenStatus = Globals.AnlagenStatus as HwAnlagenStatus;
            m_AnlagenStatus.Init();

            // Caption für jeden Bereich setzen
            PrepareGrid();

            // Created once per form instance. A client that already exists is kept.
            if (m_mCli == null) m_mCli = Globals.GrafProMessenger.CreateClient(this);

            // neue Werte
            Globals.OnlineStatus = true;
            // Marks communication as online and broadcasts the hint; FormClosed sets it back to
            // offline with the same hint.
            HwMsgUtils.SendMessage(EventHint.UpdateCommStat_ON, true);

            GProTraceMsg.Debug.Send(String.Concat("FormUpdateFirmware_Load: ", sw.GetSplitTimeInMilliseconds().ToString("f3"), " [ms]"));

            // Closing stays disabled until timObserveCheckFWupdateActive_Tick has seen every
            // startup check report.
            EnableCloseDialog(false);

            // timStartCheck has a 2000 ms interval and disables itself on its first tick, so the
            // startup check runs once, two seconds after load.
            timStartCheck.Enabled = true;
            toolStripStatusLabel.Text = LangUtils.Translate("FwUpdate_M7");

            // Anzeige für Firmware nach dem Hauptstation einsprung prüfen            
            CheckStatusRdButtons();
        }


        #endregion

        /// <summary>
        /// Runs only after FormClosing let the close through. It stops the close-button polling,
        /// reports communication offline, and releases the messenger client.
        /// </summary>
        private void FormUpdateFirmware_FormClosed(object sender, FormClosedEventArgs e)
        {
            timObserveCancelBtn.Enabled = false;

            // neue Werte
            Globals.OnlineStatus = false;
            HwMsgUtils.SendMessage(EventHint.UpdateCommStat_ON, true);

            // Messenger beenden
            if (m_mCli != null)
            {
                m_mCli.Terminate();
                m_mCli = null;
            }
        }

        /// <summary>
        /// If any update thread is registered, both answers cancel the close. Yes also sets the
        /// close flag and starts ThrdWaitAllTerminated, which calls Close again later. By then the
        /// table is empty, so this handler lets the second close through.
        /// </summary>
        private void FormUpdateFirmware_FormClosing(object sender, FormClosingEventArgs e)
        {
            Boolean bActive = IsUpdateThreadActive();
            if (bActive)
            {
                DialogResult res = MessageBox.Show(LangUtils.TranslateMsgBoxText("MSG_FwUpdate_1"), LangUtils.Translate("FwUpdate_M2"), MessageBoxButtons.YesNo);
                if (res == DialogResult.Yes)
                {
                    GProTraceMsg.Debug.Send("FormUpdateFirmware_FormClosing: Thread(s) aktiv => warte auf Thread-Terminierung");

                    // Form nicht schließen ! ===> ThrdWaitAllTerminated() => Close()
                    // (Form wird in ThrdWaitAllTerminated()-Timeout-Mode wenn alle Threads terminiert sind geschlossen)
                    m_tsVar.SetFlagClose(true);
                    OnWaitAllThreadsTerminate callBack = new OnWaitAllThreadsTerminate(ThrdWaitAllTerminated);
                    // BeginInvoke runs the wait on a pool thread. ThrdWaitAllTerminated then moves
                    // itself to the UI thread with Invoke, after this handler has returned and set
                    // e.Cancel.
                    callBack.BeginInvoke(null, null);
                    e.Cancel = true;        // Form nicht jetzt schließen
                }
                else
                    e.Cancel = true;        // Fenster nicht jetzt schließen
            }
            else
            {
                GProTraceMsg.Debug.Send("FormUpdateFirmware_FormClosing: kein Thread aktiv");
            }
        }

        /// <summary>
        /// Every checkbox change recounts the checked rows, so the start button follows the
        /// selection.
        /// </summary>
        private void cmsGrid_cellValueChanged(object sender, System.ComponentModel.CancelEventArgs e)
        {
            UpdateButton();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Both radio buttons share this handler; CheckStatusRdButtons reads which one is checked.
        /// </summary>
        private void rdBtn_Click(object sender, EventArgs e)
        {
            CheckStatusRdButtons();
        }

        /// <summary>
        /// Start FwUpdate
        /// </summary>
        private void btnUploadFirmware_Click(object sender, EventArgs e)
        {
            // angehakte CPUs holen
            List<KeyValuePair<CpuInfo, CGridRow>> listCPUs = CreateCpuListFromGrid(true);

            // Holds only checked rows. With none checked, nothing happens and no dialog is shown.
            if (listCPUs.Count > 0)
            {
                // Firmware-Files nur für angehakte Geraetetypen ermittlen  ggf Mehrfachauswahl von .WUP-Files
                Dictionary<string, string> tabCpuToWup = GetRequestedWupFiles(listCPUs);
                // Null when the user cancels any file dialog or picks a file that does not exist;
                // no update is started then.
                if (tabCpuToWup == null)
                    return;

                StringBuilder msg = new StringBuilder();
                bool bFirst = true;

                // Builds the status text as "type=file name without extension" pairs joined by ";
                // ". For example, one type 6610 with file a.wup gives "6610=a".
                foreach (KeyValuePair<string, string> kvp in tabCpuToWup)
                {
                    if (!bFirst)
                        msg.Append("; ");
                    else
                        bFirst = false;

                    msg.Append(kvp.Key + "=" + Path.GetFileNameWithoutExtension(kvp.Value));
                }

                DialogResult res;
                String strMsg = LangUtils.TranslateMsgBoxText("FwUpdate_M1");
                strMsg = strMsg + LangUtils.TranslateMsgBoxText("MSG_FwUpdate");

                // Cancel returns before any timer, status text or thread is touched.
                res = MessageBoxSa.Show(strMsg, LangUtils.Translate("FwUpdate_M2"), MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);

                if (res == DialogResult.Cancel)
                    return;

                // From now on, closing is enabled only while no upload is in progress; this timer
                // polls every 500 ms.
                timObserveCancelBtn.Enabled = true;

                toolStripStatusLabel.Text = LangUtils.Translate("FwUpdate_M8") + " " + msg.ToString();

                // The elapsed-time display counts from this moment and refreshes every second.
                m_dtStartUpdate = DateTime.Now;
                timElapsedUpdateTime.Interval = 1000;
                timElapsedUpdateTime.Enabled = true;


                // Firmware updaten
                DoStartFirmwareUpdate(listCPUs, tabCpuToWup);

                // The new threads are now in m_tabActiveThreads, so UpdateButton counts no checked
                // rows and disables the start button.
                UpdateButton();
            }
        }
        #endregion

        #region Firmware-Update activ Check

        /// <summary>
        /// Runs once. For each row with a checkbox and a known CPU whose status lookup succeeds, it
        /// starts a check thread if the module is busy, online or has a configuration state.
        /// Offline, undefined and communication-error stations get no check, so they can never
        /// count as having an active update.
        /// </summary>
        private void timStartCheck_Tick(object sender, EventArgs e)
        {
            timStartCheck.Enabled = false;

            foreach (RowInfoFwUpdate rowInfo in m_GridInfo.Values)
            {
                if (rowInfo != null)
                {
                    CGridCheckBoxCell cell = rowInfo.m_Row.cells[COL_CHECK] as CGridCheckBoxCell;
                    if (cell != null)
                    {
                        UInt32 uiStation = rowInfo.m_uiStation;

                        CpuInfo cpu = m_CpuInfoList.FindCpu(uiStation);
                        if (cpu != null)
                        {
                            // ist Station online = jetzt bearbeiten
                            Boolean bInProgress;
                            HwStationStatus.CAsStatus CurrentCAsStatus;
                            HwStationStatus.CModStatus CurrentCModStatus;
                            SaProperty propResult, propEmpty;
                            HwStationStatus hwAsStatus;

                            if (m_AnlagenStatus.GetModulStatus(out hwAsStatus, out bInProgress, out CurrentCAsStatus, out CurrentCModStatus, out propResult, out propEmpty, cpu.Station))
                            {
                                switch (CurrentCAsStatus)
                                {
                                    case HwStationStatus.CAsStatus.AS_BUSY:
                                    case HwStationStatus.CAsStatus.AS_ONLINE:
                                    case HwStationStatus.CAsStatus.AS_CFG_WARNING:
                                    case HwStationStatus.CAsStatus.AS_CFG_ERROR:
                                    case HwStationStatus.CAsStatus.AS_CFG_NAME:
                                        {
                                            // Modul aktiv ==> prüfen ob NO_UPDATE_ACTIVE | UPDATE_ACTIVE
                                            // Thread-Counter incrementieren
                                            m_tsVar.CheckThreadsIncrement();
                                            // The counter is raised before the thread starts, so
                                            // the one-second observer cannot see zero while this
                                            // check is still pending.
                                            GProTraceMsg.Debug.Send(String.Concat("timStartCheck_Tick: Start Pruef-Thread Station [", cpu.Station.ToString(), "]"));

                                            System.Threading.Thread thr = new System.Threading.Thread(ThrdCheckFirmwareUpdateActive);
                                            // The notify delegate is an
                                            // OnCheckFirmwareUpdateActive, matching the
                                            // DgCallCheckFWUpdateNotify property that the thread
                                            // reads.
                                            thr.Start(new ThrdData("", cpu.Station, cpu.IpAdr, "", "", new OnCheckFirmwareUpdateActive(ThrdCheckFirmwareUpdateComplete)));
                                            // If the thread is not alive right after Start, the
                                            // increment made above is undone.
                                            Boolean aiveAfterStart = thr.IsAlive;
                                            if (!aiveAfterStart)
                                                m_tsVar.CheckThreadsDecrement();
                                        }
                                        break;
                                    case HwStationStatus.CAsStatus.AS_OFFLINE:
                                        {
                                            // nicht online
                                        }
                                        break;
                                    case HwStationStatus.CAsStatus.AS_UNDEFINED:
                                        {
                                            // nicht online
                                        }
                                        break;
                                    case HwStationStatus.CAsStatus.AS_KOMM_ERROR:
                                        {
                                            // nicht online
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }
            }

            // Starts the one-second observer only after all check threads have been started and
            // counted.
            timObserveCheckFWupdateActive.Enabled = true;
        }

        /// <summary>
        /// Firmware-Update-Thread aktiv Check
        /// ==> jede Sek. prüfen ob FW aktiv ist
        /// </summary>
        private void timObserveCheckFWupdateActive_Tick(object sender, EventArgs e)
        {
            // Nothing happens until every check thread has reported. The timer then stops itself
            // and one of the two branches below runs exactly once.
            if (m_tsVar.CheckThreadsValue() == 0)
            {
                timObserveCheckFWupdateActive.Enabled = false;

                // At least one station reported an update in progress. The dialog enters
                // monitoring mode: the start controls are hidden, the flag stays true, and the
                // running updates are reattached without uploading.
                if (m_tsVar.ActiveUpdatesValue() != 0)
                {
                    GProTraceMsg.Debug.Send("timObserveCheckFWupdateActive_Tick: Update aktiv ==> in Ueberwachungsmode gehen");

                    m_tsVar.FlagFirmwareUpdateAktiv = true;
                    btnUploadFirmware.Visible = false;
                    rdCPU.Visible = false;
                    rdIO.Visible = false;

                    lblCaption_Update.Visible = false;

                    EnableCloseDialog(true);

                    toolStripStatusLabel.Text = LangUtils.Translate("FwUpdate_M9");

                    // Stations missing from m_CpuInfoList are dropped. The grid row in each pair
                    // is null because DoStartFirmwareUpdate reads only the CpuInfo.
                    Hashtable tab = m_tsVar.TabActiveUpdates();
                    List<KeyValuePair<CpuInfo, CGridRow>> listCPUs = new List<KeyValuePair<CpuInfo, CGridRow>>();
                    IDictionaryEnumerator iEnum = tab.GetEnumerator();
                    while (iEnum.MoveNext())
                    {
                        uint station = (uint)iEnum.Key;

                        CpuInfo cpu = m_CpuInfoList.FindCpu(station);

                        if (cpu != null)
                            listCPUs.Add(new KeyValuePair<CpuInfo, CGridRow>(cpu, null));
                    }

                    // A null map gives every station an empty file name, so each thread reports
                    // START_WITHOUT_UPLOAD and only polls progress.
                    DoStartFirmwareUpdate(listCPUs, null);
                }
                else
                {
                    // No active update was found. Closing is allowed, the flag is cleared, and
                    // UpdateButton may now enable the start button.
                    GProTraceMsg.Debug.Send("timObserveCheckFWupdateActive_Tick: CPU's für Update freischalten");

                    EnableCloseDialog(true);
                    toolStripStatusLabel.Text = "";

                    m_tsVar.FlagFirmwareUpdateAktiv = false;
                    UpdateButton();
                }
            }
        }

        /// <summary>
        /// Dialog-Schließen nur freigeben wenn kein Upload mehr läuft
        /// </summary>
        private void timObserveCancelBtn_Tick(object sender, EventArgs e)
        {
            // Keeps closing disabled while any upload is running, and enables it again when the
            // count reaches zero.
            uint uiUploads = m_tsVar.UploadCounterValue();
            EnableCloseDialog(uiUploads == 0);
        }

        /// <summary>
        /// zeigt die seit Update-Start vergangene Zeit an
        /// </summary>
        private void timElapsedUpdateTime_Tick(object sender, EventArgs e)
        {
            // Uses the TimeSpan's Minutes and Seconds components. For example, 125 s gives
            // Minutes=2 and Seconds=5 and uses text FwUpdate_M11; 45 s gives Minutes=0 and uses
            // FwUpdate_M12 with "45".
            DateTime dtNow = DateTime.Now;
            TimeSpan tsElapsed = dtNow.Subtract(m_dtStartUpdate);
            if (tsElapsed.Minutes > 0)
                toolStripElapsedUpdateTime.Text = LangUtils.Translate("FwUpdate_M11", tsElapsed.Minutes.ToString(), tsElapsed.Seconds.ToString());
            else
                toolStripElapsedUpdateTime.Text = LangUtils.Translate("FwUpdate_M12", tsElapsed.Seconds.ToString());
        }
        #endregion

        #region notify from Thread(s) - Firmware-Updater

        /// <summary>
        /// prüft in eigenem Thread, ob auf dem Modul ein Firmware-Update aktiv ist
        /// </summary>
        /// <param name="var"></param>
        protected void ThrdCheckFirmwareUpdateActive(object var)
        {
            // The result starts as NO_UPDATE_ACTIVE and stays there if the 2000 ms ping fails, the
            // status call returns an error text, or the directory listing is null or empty. A
            // listing of exactly one entry containing ".WUP" means no update; any other non-empty
            // listing means UPDATE_ACTIVE.
            try
            {
                ThrdData.Result res = ThrdData.Result.NO_UPDATE_ACTIVE;

                ThrdData s = (ThrdData)var;

                if (TcpUtils.PingTest(s.IpAdr, 2000))
                {
                    List<string> crr;
                    String strErrMsgCtrl = UploadViaFtp.UploadFiles_6610.GetStatusFirmwareUpdate(out crr, s.IpAdr, (int)s.LogAdr);

                    // An empty or whitespace-only error text means the status call succeeded.
                    if (strErrMsgCtrl.Trim().Length <= 0)
                    {
                        if (crr != null && crr.Count > 0)
                        {
                            #region Vergleich auf *.WUP

                            // Access to update-Directory - successful
                            // including ".WUP"
                            if (crr.Count == 1 && crr[0].IndexOf(".WUP") >= 0)
                            {
                                // no update active
                                res = ThrdData.Result.NO_UPDATE_ACTIVE;
                            }
                            else
                            {
                                // an active update is found
                                res = ThrdData.Result.UPDATE_ACTIVE;
                            }

                            #endregion

                        }
                        else
                        {
                            // Access to update-Directory - failed
                        }
                    }
                    else
                    {
                        GProTraceMsg.Debug.Send("ERROR-ThrdCheckFirmwareUpdateActive: " + strErrMsgCtrl);

                    }
                }
                else
                {
                    GProTraceMsg.Debug.Send("ERROR-ThrdCheckFirmwareUpdateActive: Timeout Pingtest");
                }

                // A notification is sent only when the body completes without an exception. On the
                // exception path nothing is reported back, and the catch decrements the
                // check-thread counter for this station itself.
                s.DgCallCheckFWUpdateNotify.BeginInvoke(s.LogAdr, s.IpAdr, res, null, null);
            }
            catch (Exception ex)
            {
                m_tsVar.CheckThreadsDecrement();
                GProTraceMsg.Debug.Send("EXCEPTION-ThrdCheckFirmwareUpdateActive: " + ex.Message);
            }
        }

        /// <summary>
        /// Ergebnis der Prüfung, ob ein Firmware-Update aktiv ist
        /// </summary>
        protected void ThrdCheckFirmwareUpdateComplete(UInt32 uiStation, String strIpAdr, ThrdData.Result res)
        {
            // Check threads call this through BeginInvoke, and Invoke moves the call to the UI
            // thread. The decrement and the ActiveUpdatesIncrement happen in one UI-thread call,
            // and the observer tick also runs on the UI thread, so the observer never sees zero
            // before the station is recorded. Other results change nothing.
            if (InvokeRequired)
            {
                Invoke(new OnCheckFirmwareUpdateActive(ThrdCheckFirmwareUpdateComplete), new object[] { uiStation, strIpAdr, res });
            }
            else
            {
                if (res == ThrdData.Result.NO_UPDATE_ACTIVE)
                {
                    m_tsVar.CheckThreadsDecrement();
                    GProTraceMsg.Debug.Send("ThrdCheckFirmwareUpdateComplete: Station [" + uiStation.ToString() + "]= NO");
                }
                else if (res == ThrdData.Result.UPDATE_ACTIVE)
                {
                    m_tsVar.CheckThreadsDecrement();
                    m_tsVar.ActiveUpdatesIncrement(uiStation);
                    GProTraceMsg.Debug.Send("ThrdCheckFirmwareUpdateComplete: Station [" + uiStation.ToString() + "]= UPDATE AKTIV");
                }
            }
        }

        /// <summary>
        /// Converts the module's Unix timestamp for the progress queries. It uploads the .WUP file
        /// if one was given and reports the outcome. After START or START_WITHOUT_UPLOAD it polls
        /// the module's progress until 100 % or a close request. Every report goes asynchronously
        /// to ThrdStartFirmwareComplete.
        /// </summary>
        protected void ThrdStartFirmwareUpdate(object var)
        {
            try
            {
                String strErrMsg = "";

                ThrdData s = (ThrdData)var;
                DateTime dtTimeStamp = TimeUtils.GetWindowsDateTimeFromUnixTimestamp(s.UnixTimeStampModul);

                ThrdData.Result res;

                // bei "" WUP-Filenamen => verwende das was aktuell im Temp-Directory liegt !!
                if (s.WupFileName.Length > 0)
                {
                    // The upload counter covers the whole transfer. The decrement sits after the
                    // try/catch, so an exception still brings the count back.
                    m_tsVar.UploadCounterIncrement();
                    try
                    {
                        // Sent before the transfer begins, so the row turns gold and shows 0 %
                        // while the upload runs.
                        s.DgCallCompleteNotify.BeginInvoke(s.UnixTimeStampModul, s.LogAdr, s.IpAdr, ThrdData.Result.UPLOAD, "", null, null);

                        bool bOK = HwKommUtil.UpdateFirmware(out strErrMsg, s.LogAdr, s.IpAdr, s.CpuTyp, s.WupFileName);
                        if (bOK)
                            res = ThrdData.Result.START;
                        else
                            res = ThrdData.Result.ERR;
                    }
                    catch (Exception ex)
                    {
                        res = ThrdData.Result.ERR;
                        strErrMsg = ex.Message;
                    }
                    m_tsVar.UploadCounterDecrement();
                }
                else
                {
                    // With no file name, nothing is transferred; the thread goes straight to
                    // polling the update that is already running on the module.
                    res = ThrdData.Result.START_WITHOUT_UPLOAD;
                }

                // For START and ERR this passes the error text from UpdateFirmware or from the
                // caught exception; after a successful transfer the text is empty.
                s.DgCallCompleteNotify.BeginInvoke(s.UnixTimeStampModul, s.LogAdr, s.IpAdr, res, strErrMsg, null, null);

                // Upload hat geklappt => Modul reseted sich selbst => prüfe Status des Moduls !
                if (res == ThrdData.Result.START || res == ThrdData.Result.START_WITHOUT_UPLOAD)
                {
                    // Each pass pings, reads and reports the progress line, then waits up to 10 s.
                    // The loop ends on a line starting with "100" or on a close request. A failed
                    // ping or read only skips the report for that pass.
                    Boolean bStatus = true;
                    uint usecond = 0;
                    do
                    {
                        // nur prüfen wenn Ping vom Gerät ok ist
                        if (TcpUtils.PingTest(s.IpAdr, 2000))
                        {
                            string strErr;
                            MemoryStream memStream;
                            // Type "6610" is queried by IP address; every other type is queried by
                            // log address, with the FTP timeout from the registry.
                            if (s.CpuTyp == "6610")
                                strErr = UploadViaFtp.UploadFiles_6610.GetProcessbarFirmwareUpdate(out memStream, s.IpAdr, (int)s.LogAdr, dtTimeStamp);
                            else
                                strErr = UploadViaFtp.UploadFiles_66xx.GetProcessbarFirmwareUpdate(out memStream, s.LogAdr, dtTimeStamp, (int)IXRIRIO.GrafPro.Registry.Daten.FTPtransmission_Timeout);

                            if (strErr.Trim().Length <= 0)
                            {
                                // GetBuffer returns the stream's whole internal buffer, which can
                                // be longer than the data written. Only the text before the first
                                // '\n' is used further on.
                                if (memStream != null && memStream.GetBuffer() != null)
                                {
                                    System.Text.Encoding enc = System.Text.Encoding.UTF8;
                                    string strInfo = enc.GetString(memStream.GetBuffer());

                                    GProTraceMsg.Debug.Send("ThrdStartFirmwareUpdate [" + s.LogAdr.ToString() + "]: " + strInfo);

                                    // If the decoded text has no newline, nothing is parsed or
                                    // reported in this pass and the loop waits and polls again.
                                    int pos = strInfo.IndexOf('\n');
                                    if (pos >= 0)
                                    {
                                        strInfo = strInfo.Substring(0, pos);
                                        if (strInfo.Length > 0)
                                        {
                                            // [                                |          69.00% done | Processing application archive.           ]
                                            char[] trimChars = { '|', '[', ']' };
                                            // Splits on '|', '[' and ']'. info[0] holds the field
                                            // with '%' (else the first field) and feeds the percent
                                            // column and the "100" end test; info[2] holds the field
                                            // after it (else the third) and feeds the description.
                                            string[] strArr = strInfo.Split(trimChars);

                                            List<string> info = new List<string>();

                                            // Example: "[   |  69.00% done | Processing
                                            // application archive.  ]" splits into "", "   ", "
                                            // 69.00% done ", " Processing application archive.  "
                                            // and "". iPct is 2, so info holds "69.00% done", ""
                                            // and "Processing application archive.".
                                            int iPct = Array.FindIndex(strArr, x => x.Contains("%"));
                                            info.Add((iPct >= 0) ? strArr[iPct].Trim() : ((strArr.GetLength(0) >= 1) ? strArr[0].Trim() : ""));
                                            info.Add((strArr.GetLength(0) >= 2) ? strArr[1].Trim() : "");
                                            info.Add((iPct >= 0) ? ((iPct + 1 < strArr.GetLength(0)) ? strArr[iPct + 1].Trim() : "") : ((strArr.GetLength(0) >= 3) ? strArr[2].Trim() : ""));

                                            // Exactly three entries were added above, so a STATUS
                                            // report follows for every non-empty first line.
                                            if (info.Count >= 3)
                                            {
                                                s.DgCallCompleteNotify.BeginInvoke(s.UnixTimeStampModul, s.LogAdr, s.IpAdr, ThrdData.Result.STATUS, info, null, null);

                                                // Ende gut, alles gut ? 100% und keine Error-Message
                                                if (info[0].StartsWith("100"))
                                                {
                                                    // A first field such as "100.00% done" ends the
                                                    // update. The thread waits 3 s, reports OK and
                                                    // leaves the loop.
                                                    System.Threading.Thread.Sleep(3000);
                                                    s.DgCallCompleteNotify.BeginInvoke(s.UnixTimeStampModul, s.LogAdr, s.IpAdr, ThrdData.Result.OK, "", null, null);
                                                    bStatus = false;
                                                }
                                            }
                                        }
                                    }

                                    memStream.Close();
                                }
                            }
                            else
                            {
                                GProTraceMsg.Debug.Send("ERROR-ThrdStartFirmwareUpdate: " + strErr);
                            }
                        }

                        // Waits up to 20 × 500 ms = 10 s. The close flag is checked before each
                        // sleep, so a close request ends the wait within half a second.
                        if(bStatus == true)
                        {
                            // Wartezeit (max. 10s, bei Dialog-Schließen vorzeitig beenden)
                            for (int i = 0; i < 20 && !m_tsVar.GetFlagClose(); i++)
                            {
                                System.Threading.Thread.Sleep(500);
                                usecond += 500;
                            }

                            // wurde WARTEN abgebrochen => auch Thread-Beenden !
                            if (m_tsVar.GetFlagClose())
                            {
                                // On a close request the thread removes its own station from the
                                // table, so the waiting loop in ThrdWaitAllTerminated sees the
                                // count drop. The remaining count goes into the trace.
                                int iCntThreads = 0;
                                Monitor.TryEnter(m_tabActiveThreads);
                                if (m_tabActiveThreads.ContainsKey(s.LogAdr))
                                    m_tabActiveThreads.Remove(s.LogAdr);
                                iCntThreads = m_tabActiveThreads.Count;
                                Monitor.Exit(m_tabActiveThreads);

                                GProTraceMsg.Debug.Send("ThrdStartFirmwareComplete: ABORT [Station=" + s.LogAdr + " ]Threads=" + iCntThreads.ToString());
                                bStatus = false;

                            }
                        }

                    } while (bStatus == true);
                }

                GProTraceMsg.Debug.Send("TERMINATE-ThrdStartFirmwareUpdate: Closing=" + (m_tsVar.GetFlagClose() ? "TRUE" : " FALSE"));

            }
            catch (Exception ex)
            {
                // An exception here is only written to the trace; no result is reported to the UI.
                GProTraceMsg.Debug.Send("EXCEPTION-ThrdStartFirmwareUpdate: " + ex.Message);
            }
        }

        /// <summary>
        /// Update threads call this through BeginInvoke, and it is moved to the UI thread with
        /// Invoke. Each result updates the station's row: cell 4 shows state text, cell 5 shows
        /// percent, and cell 3 is cleared on OK. OK and ERR also unregister the thread.
        /// </summary>
        protected void ThrdStartFirmwareComplete(String strUnixTimeStampModul, uint uiStation, String strIpAdr, ThrdData.Result res, object oInfo)
        {
            try
            {
                if (InvokeRequired)
                {
                    Invoke(new OnCallComplete(ThrdStartFirmwareComplete), new object[] { strUnixTimeStampModul, uiStation, strIpAdr, res, oInfo });
                    return;
                }

                bool bClearThrd = false;

                // upload wird gestartet
                if (res == ThrdData.Result.UPLOAD)
                {
                    // The row is changed only if the entry is a RowInfoFwUpdate for the same
                    // station. Any other entry leaves the grid untouched.
                    RowInfoFwUpdate rowInfo = m_GridInfo[uiStation] as RowInfoFwUpdate;
                    if (rowInfo != null && rowInfo.m_uiStation == uiStation)
                    {
                        // The gold, read-only, disabled row marks a station that is being updated,
                        // and GeraeteStatus_NewData leaves it in that state while its thread is
                        // registered.
                        DisableRow(rowInfo.m_Row, Color.Gold);

                        CGridTextCell cellDescription = rowInfo.m_Row.cells[4] as CGridTextCell;
                        if (cellDescription != null)
                            cellDescription.Value = LangUtils.Translate("FwUpdate_M4");

                        CGridTextCell cellProcessDone = rowInfo.m_Row.cells[5] as CGridTextCell;
                        if (cellProcessDone != null)
                            cellProcessDone.Value = "0%";
                    }
                }
                else if (res == ThrdData.Result.START || res == ThrdData.Result.START_WITHOUT_UPLOAD)
                {
                    // start  wird gestartet
                    // Modul wird reseted => Threads werden aufs Warten gesetzt
                    RowInfoFwUpdate rowInfo = m_GridInfo[uiStation] as RowInfoFwUpdate;
                    if (rowInfo != null && rowInfo.m_uiStation == uiStation)
                    {
                        // START_WITHOUT_UPLOAD skips the UPLOAD step, so the row is colored here
                        // instead.
                        if (res == ThrdData.Result.START_WITHOUT_UPLOAD)
                        {
                            DisableRow(rowInfo.m_Row, Color.Gold);
                        }

                        CGridTextCell cellDescription = rowInfo.m_Row.cells[4] as CGridTextCell;
                        if (cellDescription != null)
                            cellDescription.Value = LangUtils.Translate("FwUpdate_M5");

                        CGridTextCell cellProcessDone = rowInfo.m_Row.cells[5] as CGridTextCell;
                        if (cellProcessDone != null)
                            cellProcessDone.Value = "0%";
                    }
                }
                else if (res == ThrdData.Result.STATUS)
                {
                    //  Update wird gerade durchgeführt
                    RowInfoFwUpdate rowInfo = m_GridInfo[uiStation] as RowInfoFwUpdate;
                    if (rowInfo != null && rowInfo.m_uiStation == uiStation)
                    {
                        // "Download|69.00% done|Processing application archive."
                        List<string> list = (List<string>)oInfo;

                        // list[2] is the module's description; when it is empty, the generic text
                        // FwUpdate_M5 is shown instead. list[0] is the percent field, for example
                        // "69.00% done".
                        CGridTextCell cellDescription = rowInfo.m_Row.cells[4] as CGridTextCell;
                        if (cellDescription != null)
                            cellDescription.Value = (list[2].Length > 0) ? list[2] : LangUtils.Translate("FwUpdate_M5");

                        CGridTextCell cellProcessDone = rowInfo.m_Row.cells[5] as CGridTextCell;
                        if (cellProcessDone != null)
                            cellProcessDone.Value = list[0];
                    }
                }
                else if (res == ThrdData.Result.OK)
                {
                    // Update erfolgreich abgeschlossen
                    RowInfoFwUpdate rowInfo = m_GridInfo[uiStation] as RowInfoFwUpdate;
                    if (rowInfo != null && rowInfo.m_uiStation == uiStation)
                    {
                        // The row is enabled again, unless it is not selectable, in which case
                        // SetRowStatus disables it. The firmware and percent cells are cleared,
                        // while cell 4 keeps the last description.
                        SetRowStatus(rowInfo.m_Row, 'E');

                        CGridTextCell cellDescription = rowInfo.m_Row.cells[3] as CGridTextCell;
                        if (cellDescription != null)
                            cellDescription.Value = "";

                        CGridTextCell cellProcessDone = rowInfo.m_Row.cells[5] as CGridTextCell;
                        if (cellProcessDone != null)
                            cellProcessDone.Value = "";
                    }

                    // Thread-Ende
                    bClearThrd = true;
                }
                else if (res == ThrdData.Result.ERR)
                {
                    // Update hat Fehler gemeldet
                    RowInfoFwUpdate rowInfo = m_GridInfo[uiStation] as RowInfoFwUpdate;
                    if (rowInfo != null && rowInfo.m_uiStation == uiStation)
                    {
                        CGridTextCell cellDescription = rowInfo.m_Row.cells[4] as CGridTextCell;
                        if (cellDescription != null)
                            cellDescription.Value = "ERROR: " + (string)oInfo;
                    }

                    // Update-Timer anhalten
                    timElapsedUpdateTime.Enabled = false;
                    // An error stops the elapsed-time display and clears the status texts at once,
                    // even if other stations are still updating.
                    toolStripElapsedUpdateTime.Text = "";
                    toolStripStatusLabel.Text = "";

                    // Thread-Ende
                    bClearThrd = true;
                }

                // Removing the station here is what IsUpdateThreadActive, UpdateButton and
                // FormClosing test to decide whether an update is still running.
                if (bClearThrd)
                {
                    Monitor.TryEnter(m_tabActiveThreads);
                    if (m_tabActiveThreads.ContainsKey(uiStation))
                        m_tabActiveThreads.Remove(uiStation);

                    Monitor.Exit(m_tabActiveThreads);
                }

                if (res == ThrdData.Result.OK)
                {
                    // The timer and texts are cleared only after the last thread is gone. For
                    // example, with two stations, the first OK leaves one entry, so the display
                    // keeps running.
                    if (!IsUpdateThreadActive())
                    {
                        // alle Updates beendet => Zeitanzeige anhalten
                        timElapsedUpdateTime.Enabled = false;
                        toolStripElapsedUpdateTime.Text = "";
                        toolStripStatusLabel.Text = "";
                    }
                }

            }
            catch (Exception ex)
            {
                GProTraceMsg.Debug.Send("EXCEPTION-ThrdStartFirmwareComplete: " + ex.Message);
            }
        }

        /// <summary>
        /// Wartet darauf das alle Threads beendet sind wenn "close-Button-pressed" wird !
        /// </summary>
        protected void ThrdWaitAllTerminated()
        {
            // Moves itself to the UI thread, so the loop below runs, with its sleeps, on the UI
            // thread. The update threads remove their own entries on the close path, so the table
            // can still empty during this loop. The 15000 ms budget drops by 500 per pass, which
            // allows at most 30 passes.
            if (InvokeRequired)
            {
                Invoke(new OnWaitAllThreadsTerminate(ThrdWaitAllTerminated), new object[] { });
                return;
            }

            GProTraceMsg.Debug.Send("ThrdWaitAllTerminated: START");
            // timeout für Beendigung der aktiven Threads = 15s
            int iTimeout = 15000;
            Boolean bAllTerminate;
            // in Schleife warten bis alle aktiver TErminiert sind oder Timeout ist erreicht
            do
            {
                bAllTerminate = false;

                // Waits up to 1 s for the lock. If the lock is not obtained, this pass counts as
                // not yet terminated.
                Boolean bAquired = Monitor.TryEnter(m_tabActiveThreads, 1000);
                if (bAquired)
                {
                    bAllTerminate = m_tabActiveThreads.Count == 0;
                    Monitor.Exit(m_tabActiveThreads);
                }

                if (bAllTerminate)
                {
                    // Close re-enters FormClosing, which now finds no thread and lets the form
                    // close.
                    Close();

                    GProTraceMsg.Debug.Send("ThrdWaitAllTerminated: ENDE (alle Thread(s) beendet)");
                    return;
                }

                System.Threading.Thread.Sleep(500);
                iTimeout -= 500;

            } while (iTimeout > 0);


            // abbruch <=> nach 15s aktive Threads sind immer noch da
            // das kann bei einem Upload per FTP passieren wenn der das Timeout zu gross eingestellt ist
            // also die längste Wartezeit bekommen alle aktiven Threads => und danach werden diese 
            // Zwangsbeendet !

            GProTraceMsg.Debug.Send("ThrdWaitAllTerminated: Timeout");

            // Threads Beenden
            Monitor.TryEnter(m_tabActiveThreads);
            // The values are the Thread objects that DoStartFirmwareUpdate stored before starting
            // each thread.
            IDictionaryEnumerator iEnum = m_tabActiveThreads.GetEnumerator();
            while (iEnum.MoveNext())
            {
                try
                {
                    Thread thr = ((Thread)iEnum.Value);
                    // Any exception thrown here is ignored, so the remaining threads are still
                    // aborted.
                    thr.Abort();
                }
                catch (Exception)   // es kommt immer nach Abort - Exception 
                {
                }
            }

            // The table is emptied so that the following Close passes the FormClosing check.
            m_tabActiveThreads.Clear();
            Monitor.Exit(m_tabActiveThreads);

            Close();
            GProTraceMsg.Debug.Send("ThrdWaitAllTerminated: ENDE (Timeout)");
        }
        #endregion

        #region private Gui-Member-Methods

        /// <summary>
        /// True while any station has a registered update thread, whether it is uploading, polling
        /// or waiting.
        /// </summary>
        private Boolean IsUpdateThreadActive()
        {
            Boolean bAktiv = false;

            Monitor.TryEnter(m_tabActiveThreads);
            bAktiv = m_tabActiveThreads.Count > 0;
            Monitor.Exit(m_tabActiveThreads);

            return bAktiv;
        }

        /// <summary>
        /// wenn bVal=false => blendet close-button aus <=> während FwUpdate ist Dialog nicht zu schließen
        /// </summary>
        /// <param name="bVal"></param>
        protected void EnableCloseDialog(Boolean bVal)
        {
            // Dialog-close freigeben
            if (bVal)
            {
                // The system-menu Close entry and the Close button are switched together, so the
                // user cannot close by either route while closing is disabled.
                EnableMenuItem(GetSystemMenu(Handle, false), SC_CLOSE, MF_ENABLED);
                btnClose.Enabled = true;
            }
            else
            {
                EnableMenuItem(GetSystemMenu(Handle, false), SC_CLOSE, MF_GRAYED);
                btnClose.Enabled = false;
            }
        }

        /// <summary>
        /// Start-FwUpdate-Button freigeben/sperren wenn kein CPU mit unterschiedlicher FW in Upload => Button freigeben
        /// </summary>
        private void UpdateButton()
        {
            // Counts checked rows only when no update thread is registered. For example, two
            // checked rows, no threads and the flag false enable the button. If the lock is not
            // obtained within 5 s, the count stays 0 and a message is shown.
            int iCntEnabled = 0;

            Boolean bTimeout = Monitor.TryEnter(m_tabActiveThreads, 5000);
            if (bTimeout)
            {
                if (m_tabActiveThreads.Count <= 0)
                {
                    foreach (RowInfoFwUpdate rowInfo in m_GridInfo.Values)
                    {
                        if (rowInfo != null)
                        {
                            CGridCheckBoxCell cellCheckBox = (rowInfo.m_Row.cells[0] as CGridCheckBoxCell);
                            if (cellCheckBox != null)
                            {
                                if (cellCheckBox.Value)
                                    iCntEnabled++;
                            }
                        }
                    }
                }
                Monitor.Exit(m_tabActiveThreads);
            }
            else
                MessageBox.Show("ERROR-UpdateButton: Timeout Monitor.TryEnter (> 10s)");

            // bei Firmware-Upload und wenn Threads aktiv sind => kein Start-Button !
            // wenn kein Modul angehakt ist auch kein Button freigeben
            btnUploadFirmware.Enabled = (iCntEnabled > 0 && !m_tsVar.FlagFirmwareUpdateAktiv);
        }

        /// <summary>
        /// Every cell in the row gets the given color and becomes read-only, unselectable and
        /// disabled.
        /// </summary>
        public void DisableRow(CGridRow row, Color col)
        {
            foreach (CGridCell cell in row.cells)
            {
                cell.backColor = col;
                cell.readOnly = true;
                cell.selectable = false;
                cell.enabled = false;
            }
        }

        /// <summary>
        /// Adds six column headers in the same order as the cells each row receives. It builds one
        /// row and one m_GridInfo entry per CPU whose automation station still exists, then runs
        /// GeraeteStatus_NewData for every row to fill in states and enable online rows.
        /// </summary>
        private void PrepareGrid()
        {
            SuspendLayout();

            // FWUpdate Caption für Controller-Share holen
            Text = LangUtils.Translate("FwUpdate_M2") + " [" + m_strAnlagenName + "]";

            btnUploadFirmware.Text = LangUtils.Translate("GrafPro.DlgUF_BtnStartUpdate");
            btnClose.Text = LangUtils.Translate("$btnSchliessen");

            cmsGrid.BackColor = MsGridUtils.GRID_COLOR_Background;
            cmsGrid.rowBackColor = System.Drawing.Color.White;
            cmsGrid.alternateRowBackColor = System.Drawing.Color.White;
            cmsGrid.Text = LangUtils.Translate("GrafPro.DlgUC_LogAdr");
            cmsGrid.rowHeadersWidth = 40;

            // Grid-Header-Caption setzen
            CGridColumnHeader headerTyp = new CGridColumnHeader();
            headerTyp.text = LangUtils.Translate("GrafPro.DlgUC_CpuModule");
            headerTyp.width = 140;
            cmsGrid.columnHeaders.Add(headerTyp);

            CGridColumnHeader headerIp = new CGridColumnHeader();
            headerIp.text = "Ip Adr";
            headerIp.width = 100;
            cmsGrid.columnHeaders.Add(headerIp);

            CGridColumnHeader headerOnline = new CGridColumnHeader();
            headerOnline.text = LangUtils.Translate("GrafPro.DlgUC_KommState");
            headerOnline.width = 90;
            cmsGrid.columnHeaders.Add(headerOnline);

            CGridColumnHeader headerFirmware = new CGridColumnHeader();
            headerFirmware.text = LangUtils.Translate("GrafPro.DlgUF_Firmware");
            headerFirmware.width = 330;
            cmsGrid.columnHeaders.Add(headerFirmware);

            CGridColumnHeader headerControl = new CGridColumnHeader();
            headerControl.text = LangUtils.Translate("GrafPro.DlgUC_ModulState");
            headerControl.width = 320;
            cmsGrid.columnHeaders.Add(headerControl);

            CGridColumnHeader headerProcessDone = new CGridColumnHeader();
            headerProcessDone.text = "";
            headerProcessDone.width = 35;
            cmsGrid.columnHeaders.Add(headerProcessDone);

            // Zeilen für alle bekannte CPU's aufbauen (nur diesen die es in dieser Anlage wirklich gibt)
            // Hinweis: Da ja immer die Liste angezeigt wird und diese bei Änderung = neuer Aufbau auch neu aufgebaut wird
            // kann nicht wirklich der alte MsGrid-Inhalt benutzt werden.
            cmsGrid.rows.Clear();

            // Grids-Rows hinzufügen m_CpuInfoList enthält alle CPUs in Anlage
            foreach (CpuInfo cpu in m_CpuInfoList.CpuListe)
            {
                // Kontrolle ob es die Station = Automationsstation in Anlage auch noch wirklich gibt !
                Automationsstationen aslist = (Automationsstationen)Globals.AS_Liste;
                // CPUs whose automation station ID is no longer found get no row and no m_GridInfo
                // entry, so later lookups never reach them.
                object asob = aslist.FindId(cpu.AsID);
                if (asob == null)
                {
                    // gelöschter CPU wird nicht angezeigt
                    continue;       
                }

                // A row is locked when communication is disabled or the IP text is not a valid
                // address. Its checkbox then starts unchecked, cannot be selected, and all its
                // cells use the read-only color.
                bool bCommSperre = cpu.KommSperre | !TypeCheck.IsIpAddr(cpu.IpAdr);

                // CommStatus in Communication mit als pflegen <= wird für grün/rot Anzeige benutzt
                CpuConnectionManager.ModulConnectionManager.SetCommStatusConnectionSocket(cpu.Station, bCommSperre);

                // The row header is the station number padded to two digits; for example, 5
                // becomes "05" and 12 stays "12".
                CGridRow cgRow = new CGridRow(cpu.Station.ToString("d2"));    // 2 Ziffern mit führender Null

                CGridCheckBoxCell cellCheckBox = new CGridCheckBoxCell();
                cellCheckBox.directClick = true;
                cellCheckBox.tag = (uint)cpu.ID;
                cellCheckBox.Text = cpu.AS_Name;

                // Pre-checked only when the row is not locked and the plant's SelectCpuToUpload
                // contains the CPU's ID.
                cellCheckBox.Value = (!bCommSperre && m_anl.SelectCpuToUpload.ContainsKey((uint)cpu.ID));

                cellCheckBox.selectable = !bCommSperre;
                if (bCommSperre)
                    cellCheckBox.backColor = MsGridUtils.CELL_COLOR_ReadOnly;

                cgRow.cells.Add(cellCheckBox);

                CGridTextCell cellIp = new CGridTextCell();
                cellIp.Value = cpu.IpAdr;
                if (bCommSperre)
                    cellIp.backColor = MsGridUtils.CELL_COLOR_ReadOnly;

                cgRow.cells.Add(cellIp);

                String strCommSperre = "";
                if (cpu.KommSperre)
                    strCommSperre = LangUtils.TranslateCond("DISABLED");       // GUI-Text zu "disabled" holen

                CGridTextCell cellCommSperre = new CGridTextCell();
                cellCommSperre.Value = strCommSperre;
                if (bCommSperre)
                    cellCommSperre.backColor = MsGridUtils.CELL_COLOR_ReadOnly;

                cgRow.cells.Add(cellCommSperre);
                
                CGridTextCell cellFile = new CGridTextCell();
                cellFile.Value = "";
                if (bCommSperre)
                    cellFile.backColor = MsGridUtils.CELL_COLOR_ReadOnly;

                cgRow.cells.Add(cellFile);

                CGridTextCell cellInfo = new CGridTextCell();
                cellInfo.Value = "";
                if (bCommSperre)
                    cellInfo.backColor = MsGridUtils.CELL_COLOR_ReadOnly;

                cgRow.cells.Add(cellInfo);

                CGridTextCell cellProcessDone = new CGridTextCell();
                cellProcessDone.Value = "";
                if (bCommSperre)
                    cellProcessDone.backColor = MsGridUtils.CELL_COLOR_ReadOnly;

                cgRow.cells.Add(cellProcessDone);

                // Every row starts disabled. GeraeteStatus_NewData enables the rows whose module
                // is online or in a configuration state.
                SetRowStatus(cgRow, 'D');
                cmsGrid.rows.Add(cgRow);

                RowInfoFwUpdate rowInfo = new RowInfoFwUpdate(cpu.Station, cgRow, false, 0);
                m_GridInfo.Add(cpu.Station, rowInfo);
            }

            cmsGrid.extendLastColumn();

            // GeraeteStatus_NewData below also calls UpdateButton for each row, so the final state
            // follows the last row's refresh.
            UpdateButton();

            // Alle pro Zeile die Status-Anpassung
            foreach (RowInfoFwUpdate rowInfo in m_GridInfo.Values)
            {
                if (rowInfo != null)
                    GeraeteStatus_NewData(rowInfo.m_uiStation);
            }

            ResumeLayout(false);
        }

        /// <summary>
        /// stellt eine Liste aller bekannten CPU's in Anlage zusammen
        /// wenn bOnlySelected==false alle, bei ==true => nur Selected
        /// </summary>
        private List<KeyValuePair<CpuInfo, CGridRow>> CreateCpuListFromGrid(bool bOnlySelected)
        {
            // Pairs each CpuInfo with its grid row, in m_GridInfo's enumeration order. Rows
            // without a checkbox cell and stations missing from m_CpuInfoList are skipped. With
            // bOnlySelected, only checked rows are included.
            List<KeyValuePair<CpuInfo, CGridRow>> listCPUs = new List<KeyValuePair<CpuInfo, CGridRow>>();

            foreach (RowInfoFwUpdate rowInfo in m_GridInfo.Values)
            {
                if (rowInfo != null)
                {
                    CGridCheckBoxCell cell = rowInfo.m_Row.cells[0] as CGridCheckBoxCell;
                    if (cell != null)
                    {
                        bool bAdd = true;

                        if (bOnlySelected)
                            bAdd = cell.Value;

                        if (bAdd)
                        {
                            UInt32 uiStation = rowInfo.m_uiStation;

                            CpuInfo cpu = m_CpuInfoList.FindCpu(uiStation);
                            if (cpu != null)
                                listCPUs.Add(new KeyValuePair<CpuInfo, CGridRow>(cpu, rowInfo.m_Row));

                        }
                    }
                }
            }
            return listCPUs;
        }

        /// <summary>
        /// ändert die Eigenschaften einer Zeile 
        /// </summary>
        private void SetRowStatus(CGridRow row, char cState)
        {
            // A row that is not selectable is always disabled, whatever cState says. Otherwise 'D'
            // disables, 'E' enables, and any other character changes nothing.
            if (row != null)
            {
                if (!row.selectable)
                {
                    MsGridUtils.Disable(row);
                }
                else
                {
                    if (cState == 'D') MsGridUtils.Disable(row);
                    else if (cState == 'E') MsGridUtils.Enable(row);
                }
            }
        }

        /// <summary>
        /// Pürft welcher der RadioBtuttons gedrückt ist
        /// => geänderte Firmware auf der Grid anzeigen
        /// </summary>
        private void CheckStatusRdButtons()
        {
            // In CPU mode, rows whose device type is not "6610" become unselectable and are
            // unchecked, so only 6610 CPUs can be chosen. IO mode makes every row selectable again
            // but does not restore earlier checks.
            if (rdCPU.Checked)
            {
                List<KeyValuePair<CpuInfo, CGridRow>> listAllCPUs = CreateCpuListFromGrid(false);
                foreach (KeyValuePair<CpuInfo, CGridRow> kvp in listAllCPUs)
                {
                    string strTyp = ((XML_Geraet)kvp.Key.Geraet).Geraetetyp;
                    if (strTyp != "6610")
                    {
                        if (kvp.Value.selectable)
                            kvp.Value.selectable = false;

                        CGridCheckBoxCell cellCheckBox = (kvp.Value.cells[0] as CGridCheckBoxCell);
                        if (cellCheckBox != null)
                        {
                            if (cellCheckBox.Value == true)
                                cellCheckBox.Value = false;
                        }
                    }
                }
            }
            else if (rdIO.Checked)
            { 
                List<KeyValuePair<CpuInfo, CGridRow>> listAllCPUs = CreateCpuListFromGrid(false);
                foreach (KeyValuePair<CpuInfo, CGridRow> kvp in listAllCPUs)
                {
                    if (!kvp.Value.selectable)
                        kvp.Value.selectable = true;
                }
            }
        }

        /// <summary>
        /// Liste mit allen angehakten Geraetetypen holen und je .WUP-Datei-Auswahldialog darstellen
        /// </summary>
        private Dictionary<String, String> GetRequestedWupFiles(List<KeyValuePair<CpuInfo, CGridRow>> listCPUs)
        {
            // Liste mit allen Geraetetypen in Anlage holen
            Dictionary<string, string> tabCpuToWup = new Dictionary<string, string>();
            // Collects each distinct device type once, so two CPUs of the same type share one file
            // dialog and one file.
            foreach (KeyValuePair<CpuInfo, CGridRow> kvp in listCPUs)
            {
                string strTyp = ((XML_Geraet)kvp.Key.Geraet).Geraetetyp;
                if (!tabCpuToWup.ContainsKey(strTyp))
                    tabCpuToWup.Add(strTyp, null);
            }

            // je Geraetetyp das .WUP-File wählen
            if (tabCpuToWup.Count > 0)
            {
                // nach *.WUP filtern
                String strFilter = "FirmwareUpdate";
                // The file-name prefix depends on the mode: CPU firmware files in CPU mode, IO
                // update files in IO mode.
                if(rdIO.Checked)
                    strFilter = "STM32IOUpdate";

                // The loop iterates over a copy because it writes values into tabCpuToWup, and
                // changing a Dictionary while enumerating it throws.
                Dictionary<string, string> tabTypen = new Dictionary<string, string>(tabCpuToWup);

                foreach (KeyValuePair<string, string> kvp in tabTypen)
                {
                    // In IO mode, type 6610 gives the pattern "STM32IOUpdate6610*.wup". In CPU
                    // mode, 6610 drops the type part and uses "FirmwareUpdate*.wup".
                    string strFullNameFilter = strFilter + kvp.Key + @"*.wup";

                    if (rdCPU.Checked && kvp.Key == "6610")       // im neuen Firmware-Format muss 6610-*.wup raus !
                        strFullNameFilter = strFilter +  @"*.wup";

                    OpenFileDialog dlg = new OpenFileDialog();
                    dlg.Title = LangUtils.Translate("FwUpdate_M4a");
                    dlg.Filter = LangUtils.Translate("FwDateiFilterText") + " (" + strFullNameFilter + ")|" + strFullNameFilter;
                    dlg.FilterIndex = 1;
                    dlg.InitialDirectory = DriveUtil.FirmwarePfad(); 
                    dlg.RestoreDirectory = true;

                    // Cancelling any one dialog discards all files chosen so far and returns null.
                    if (dlg.ShowDialog() != DialogResult.OK)
                        return null;

                    if (!File.Exists(dlg.FileName))
                    {
                        // Firmware-File existiert nicht  => nicht updaten
                        return null;
                    }

                    tabCpuToWup[kvp.Key] = dlg.FileName;
                }
            }
            // Null when no type was collected; otherwise every type maps to an existing file.
            return tabCpuToWup.Count > 0 ? tabCpuToWup : null;
        }

        /// <summary>
        /// startet für jede der übergebenen CPU´s einen Update-Thread
        /// wenn tabCpuToWup==null => update ohne Firmwareupload
        /// </summary>
        protected void DoStartFirmwareUpdate(List<KeyValuePair<CpuInfo, CGridRow>> listCPUs, Dictionary<string, string> tabCpuToWup)
        {
            // For each CPU, the file comes from the type map, or is empty when the map is null or
            // lacks the type. Under the table lock, a Thread is registered and then started. A
            // station that already has a thread is refused with a message, so no station ever gets
            // a second update thread.
            foreach (KeyValuePair<CpuInfo, CGridRow> kvp in listCPUs)
            {
                CpuInfo cpu = kvp.Key;

                String strGeraetetyp = ((XML_Geraet)cpu.Geraet).Geraetetyp;
                String strWupFilePad = (tabCpuToWup != null && tabCpuToWup.ContainsKey(strGeraetetyp)) ? tabCpuToWup[strGeraetetyp] : "";

                // Upload-Thrd für diese CPU-Adr schon gestartet sind ?
                Boolean bStart = true;
                Boolean bTimeout = Monitor.TryEnter(m_tabActiveThreads, 5000);
                if (bTimeout)
                {
                    if (!m_tabActiveThreads.ContainsKey(cpu.Station))
                    {
                        System.Threading.Thread thr = new System.Threading.Thread(ThrdStartFirmwareUpdate);
                        // Registered before Start, so IsUpdateThreadActive and the completion
                        // handler already see the station while the thread runs.
                        m_tabActiveThreads.Add(cpu.Station, thr);       // thr mit dem der Thread gestartet wird

                        // UnixTimeStamp auf "AS/system/t" aus ModulStatus holen
                        HwStationStatus hwAsStatus;
                        Boolean InProgress;
                        HwStationStatus.CAsStatus CurrentCAsStatus;
                        HwStationStatus.CModStatus CurrentCModStatus;
                        SaProperty propResult, propConErrCnt;
                        String unixTimeStamp = "";

                        if (m_AnlagenStatus.GetModulStatus(out hwAsStatus, out InProgress, out CurrentCAsStatus, out CurrentCModStatus, out propResult, out propConErrCnt, cpu.Station))
                        {
                            // The module's Unix timestamp is item "t" of the SYSTEM property. If
                            // the status lookup fails or the property is missing, an empty string
                            // is passed.
                            SaProperty system = hwAsStatus.PropList.Find("SYSTEM");
                            if (system != null)
                                unixTimeStamp = system.GetItemString("t");
                        }

                        thr.Start(new ThrdData(unixTimeStamp, cpu.Station, cpu.IpAdr, strGeraetetyp, strWupFilePad, new OnCallComplete(ThrdStartFirmwareComplete)));

                        // If the thread is not alive right after Start, its entry is removed again
                        // while the lock is still held.
                        Boolean aiveAfterStart = thr.IsAlive;
                        if (!aiveAfterStart)
                            m_tabActiveThreads.Remove(cpu.Station);

                        Monitor.Exit(m_tabActiveThreads);
                    }
                    else
                    {
                        Monitor.Exit(m_tabActiveThreads);
                        MessageBox.Show("ERROR-btnUploadFirmware_Click: m_tabActiveThreads contains IpAdr");
                    }
                }
                else
                    MessageBox.Show("ERROR-btnUploadFirmware_Click: Timeout Monitor.TryEnter (> 5s)");
            }
        }


        /// <summary>
        /// Under a 3 s lock, reads whether this station, and whether any station, has an update
        /// thread. It then fills the state (cell 2), version (cell 3) and info (cell 4) cells from
        /// the module status and enables or disables the row. The old-version rule comes last. Any
        /// exception in the grid part is swallowed.
        /// </summary>
        private void GeraeteStatus_NewData(uint uiStation)
        {
            // Test ob -ein CPU- Thread aktiv ist
            Boolean bUpdateActiv = false;
            Boolean bActivCpu = false;

            Boolean bTimeout = Monitor.TryEnter(m_tabActiveThreads, 3000);
            if (bTimeout)
            {
                bActivCpu = m_tabActiveThreads.ContainsKey(uiStation);
                bUpdateActiv = m_tabActiveThreads.Count > 0;
                Monitor.Exit(m_tabActiveThreads);
            }
            else
                MessageBox.Show("ERROR-GeraeteStatus_NewData: Timeout Monitor.TryEnter (> 10s)");

            try
            {
                // Row der zu bearbeiten ist
                RowInfoFwUpdate rowInfo = m_GridInfo[uiStation] as RowInfoFwUpdate;
                // Station 0 is treated like a missing row and nothing is drawn.
                if (rowInfo == null || rowInfo.m_uiStation == 0x00)
                {
                    // nicht existent muss nicht dargestellt werden
                    return;     
                }
            
                CGridRow row = rowInfo.m_Row;
                if (row != null)
                {
                    Boolean bInProgress;
                    HwStationStatus.CAsStatus CurrentCAsStatus;
                    HwStationStatus.CModStatus CurrentCModStatus;
                    SaProperty propResult, propConErrCnt;
                    HwStationStatus hwAsStatus;
                    if (m_AnlagenStatus.GetModulStatus(out hwAsStatus, out bInProgress, out CurrentCAsStatus, out CurrentCModStatus, out propResult, out propConErrCnt, uiStation))
                    {
                        // While a status request is in progress, only the state text changes; the
                        // row's enable state and the other cells stay as they were.
                        if (bInProgress)
                        {
                            // GUI-Text zu "Status-Anzeig in TextSpalte" holen
                            MsGridUtils.SetValue(row.cells[2], LangUtils.Translate("status.AS_DISABLED"));
                        }
                        else
                        {
                            switch (CurrentCAsStatus)
                            {
                                case HwStationStatus.CAsStatus.AS_ONLINE:
                                    {
                                        // GUI-Text zu "Status-Anzeig in TextSpalte" holen
                                        MsGridUtils.SetValue(row.cells[2], LangUtils.Translate("status.AS_ONLINE"));

                                        // A failed system-start configuration check replaces the
                                        // online text with the configuration-error text, but the
                                        // row is still enabled below.
                                        bool bOk = hwAsStatus.CheckSysStartCfg(out int iState, out int iSubstate);
                                        if (!bOk)
                                            MsGridUtils.SetValue(row.cells[2], LangUtils.Translate("status.AS_CFG_ERROR"));

                                        // Firmware-Version anzeigen
                                        if (hwAsStatus != null && hwAsStatus.m_Version != null)
                                        {
                                            // For example, "(42)" stores 42. "42", "()" or "(x)"
                                            // leave RevNumber unchanged.
                                            String strRev = hwAsStatus.m_Version.Revision.Trim();
                                            if (strRev.StartsWith("(") && strRev.EndsWith(")") && strRev.Length > 2)
                                            {
                                                String strSub = strRev.Substring(1, strRev.Length - 2);
                                                Int32 iRevNr;
                                                if (Int32.TryParse(strSub, out iRevNr))
                                                    rowInfo.RevNumber = iRevNr;
                                            }

                                            // Builds "<Kernel>:<kernel version> /
                                            // <Version>:<version>" with translated labels and
                                            // shows it in the firmware column.
                                            StringBuilder sb = new StringBuilder();

                                            // "Kernel" als Uebersetzung holen
                                            sb.Append(LangUtils.Translate("S_D_Kernel"));

                                            sb.Append(":");
                                            sb.Append(hwAsStatus.m_Version.KernelVersion);
                                            sb.Append(" / ");

                                            // "Version" als Uebersetzung holen
                                            sb.Append(LangUtils.Translate("S_D_Version"));
                                            sb.Append(":");

                                            sb.Append(hwAsStatus.m_Version.ToString());
                                            MsGridUtils.SetValue(row.cells[3], sb.ToString());
                                        }
                                        else
                                            MsGridUtils.SetValue(row.cells[3], "");

                                        // A station with a running update keeps its gold,
                                        // read-only row instead of being enabled again.
                                        if (!bActivCpu)
                                            SetRowStatus(row, 'E');
                                    }
                                    break;

                                case HwStationStatus.CAsStatus.AS_OFFLINE:
                                    {
                                        // Without an update thread, the row is cleared and
                                        // disabled. During an update, only the state text changes,
                                        // so the progress cells keep their values.
                                        if (!bActivCpu)
                                        {
                                            // GUI-Text zu "Status-Anzeig in TextSpalte" holen
                                            MsGridUtils.SetValue(row.cells[2], LangUtils.Translate("status.AS_OFFLINE"));
                                            MsGridUtils.SetValue(row.cells[3], "");
                                            MsGridUtils.SetValue(row.cells[4], "");

                                            SetRowStatus(row, 'D');
                                        }
                                        else
                                        {
                                            MsGridUtils.SetValue(row.cells[2], LangUtils.Translate("status.AS_OFFLINE"));
                                        }
                                    }
                                    break;

                                case HwStationStatus.CAsStatus.AS_KOMM_ERROR:
                                    {
                                        // GUI-Text zu "Status-Anzeig in TextSpalte" holen
                                        MsGridUtils.SetValue(row.cells[2], LangUtils.Translate("status.AS_COMM_ERROR"));
                                        MsGridUtils.SetValue(row.cells[3], "");
                                        MsGridUtils.SetValue(row.cells[4], "");

                                        SetRowStatus(row, 'D');
                                    }
                                    break;

                                case HwStationStatus.CAsStatus.AS_IP_ERROR:
                                    {
                                        // GUI-Text zu "Status-Anzeig in TextSpalte" holen
                                        MsGridUtils.SetValue(row.cells[2], LangUtils.Translate("status.AS_IP_ERROR"));
                                        MsGridUtils.SetValue(row.cells[3], "");
                                        MsGridUtils.SetValue(row.cells[4], "");

                                        SetRowStatus(row, 'D');
                                    }
                                    break;

                                case HwStationStatus.CAsStatus.AS_CFG_WARNING:
                                case HwStationStatus.CAsStatus.AS_CFG_ERROR:
                                case HwStationStatus.CAsStatus.AS_CFG_NAME:
                                    {
                                        String strInfo = "???";
                                        if (CurrentCAsStatus == HwStationStatus.CAsStatus.AS_CFG_ERROR)
                                            strInfo = LangUtils.Translate("status.AS_CFG_ERROR");
                                        else if (CurrentCAsStatus == HwStationStatus.CAsStatus.AS_CFG_WARNING)
                                            strInfo = LangUtils.Translate("status.AS_WARNING");
                                        else if (CurrentCAsStatus == HwStationStatus.CAsStatus.AS_CFG_NAME)
                                            strInfo = LangUtils.Translate("status.AS_CFG_NAME");

                                        // GUI-Text zu "Status-Anzeig in TextSpalte" holen
                                        MsGridUtils.SetValue(row.cells[2], strInfo);


                                        // Firmware-Version anzeigen
                                        if (hwAsStatus != null && hwAsStatus.m_Version != null)
                                        {
                                            String strRev = hwAsStatus.m_Version.Revision.Trim();
                                            if (strRev.StartsWith("(") && strRev.EndsWith(")") && strRev.Length > 2)
                                            {
                                                String strSub = strRev.Substring(1, strRev.Length - 2);
                                                Int32 iRevNr;
                                                if (Int32.TryParse(strSub, out iRevNr))
                                                    rowInfo.RevNumber = iRevNr;
                                            }


                                            StringBuilder sb = new StringBuilder();

                                            // "Kernel" als Uebersetzung holen
                                            sb.Append(LangUtils.Translate("S_D_Kernel"));

                                            sb.Append(":");
                                            sb.Append(hwAsStatus.m_Version.KernelVersion);
                                            sb.Append(" / ");

                                            // "Version" als Uebersetzung holen
                                            sb.Append(LangUtils.Translate("S_D_Version"));
                                            sb.Append(":");

                                            sb.Append(hwAsStatus.m_Version.ToString());
                                            MsGridUtils.SetValue(row.cells[3], sb.ToString());
                                        }
                                        else
                                            MsGridUtils.SetValue(row.cells[3], "");

                                        if (!bActivCpu)
                                            SetRowStatus(row, 'E');
                                    }
                                    break;
                            }
                        }
                    }

                    // Checked after the switch, so an IP error disables the row and marks the IP
                    // cell yellow even while a status request is in progress.
                    if (CurrentCAsStatus == HwStationStatus.CAsStatus.AS_IP_ERROR)
                    {
                        SetRowStatus(row, 'D');
                        MsGridUtils.SetBackColor(row.cells[1], Color.Yellow);
                    }

                    // The first two dot-separated parts make a number: "2.75" gives 2*100+75=275
                    // and "3.1" gives 301. No version, or fewer than two parts, leaves 0.
                    int iVersion = 0;
                    // ist Versionscheck möglich
                    if (hwAsStatus != null && hwAsStatus.m_Version != null)
                    {
                        string[] sVersions = hwAsStatus.m_Version.FirmwareVersion.Split('.');
                                        
                        if (sVersions != null && sVersions.Length >= 2)
                        {
                            int iFirstVersion = GpConvert.ToInt(sVersions[0].Trim());
                            int iSecondVersion = GpConvert.ToInt(sVersions[1].Trim());

                            iVersion = iFirstVersion * 100 + iSecondVersion;           // 2.75 => 275  |  2.43 => 243
                        }
                    }

                    // für FW-Version < 3.0
                    if (iVersion < 300)
                    {
                        // Applies only below 300. A parsed revision from 0 to 274 disables the row
                        // and shows FwUpdate_M10. RevNumber -1 never matches, so rows without a
                        // parsed revision stay as they are.
                        if (rowInfo.RevNumber >= 0 && rowInfo.RevNumber < 275)
                        {
                            SetRowStatus(row, 'D');
                            MsGridUtils.SetValue(row.cells[4], LangUtils.Translate("FwUpdate_M10"));
                        }
                    }

                }

                UpdateButton();

                // The mode buttons are locked while any station has an update thread and unlocked
                // once none does.
                rdCPU.Enabled = !bUpdateActiv;
                rdIO.Enabled = !bUpdateActiv;
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region private Controll-Methoden

        #region ClientMessengerNotify

        /// <summary>
        /// When asked to, it moves the call to the UI thread; that outer call then returns
        /// INFO_NOT_HANDLED whatever the inner call returns. Only UpdateCommStatus with a UInt32
        /// station refreshes that station's row. UpdateCommStatus always returns INFO_HANDLED, even
        /// when its data is missing.
        /// </summary>
        public uint ClientMessengerNotify(object source, SaPlugInEventArgs args, bool bUseInvokeRequired)
        {
            if (bUseInvokeRequired && InvokeRequired)
                Invoke(new GpMessengerClient.MessengerNotifyDelegate(ClientMessengerNotify), new object[] { source, args, bUseInvokeRequired });
            else
            {
                EventHint hint = args.Hint;
                switch (hint)
                {
                    case EventHint.UpdateCommStat_OK:
                    default:        // any other event HINT
                        break;

                    // ComStatus für IP/Station - haben sich geändert
                    case EventHint.UpdateCommStatus:
                        {
                            if (args.Daten != null && args.Daten is UInt32)
                            {
                                UInt32 uiStation = (UInt32)args.Daten;

                                // Zeile der Station aktualisieren
                                GeraeteStatus_NewData(uiStation);
                            }
                        }
                        return (uint)EventStatus.INFO_HANDLED;
                }
            }
            return (uint)EventStatus.INFO_NOT_HANDLED;
        }
        #endregion

        #region WINDOW FACTORY
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the timers and other components held by the designer container before the
            // base form is disposed.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridColumnHeader> cNotifyList1 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridColumnHeader>();
            IXRIRIO.MSGrid.CMSGridState cmsGridState1 = new IXRIRIO.MSGrid.CMSGridState();
            IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow> cNotifyList2 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow>();
            IXRIRIO.MSGrid.CNotifyList<int> cNotifyList3 = new IXRIRIO.MSGrid.CNotifyList<int>();
            IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow> cNotifyList4 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow>();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormUpdateFirmware));
            this.cmsGrid = new IXRIRIO.MSGrid.CMSGrid();
            this.btnUploadFirmware = new System.Windows.Forms.Button();
            this.timObserveCancelBtn = new System.Windows.Forms.Timer(this.components);
            this.timStartCheck = new System.Windows.Forms.Timer(this.components);
            this.timObserveCheckFWupdateActive = new System.Windows.Forms.Timer(this.components);
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripElapsedUpdateTime = new System.Windows.Forms.ToolStripStatusLabel();
            this.btnClose = new System.Windows.Forms.Button();
            this.timElapsedUpdateTime = new System.Windows.Forms.Timer(this.components);
            this.lblCaption_Update = new System.Windows.Forms.Label();
            this.rdCPU = new System.Windows.Forms.RadioButton();
            this.rdIO = new System.Windows.Forms.RadioButton();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmsGrid
            // 
            this.cmsGrid.alternateRowBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(255)))));
            this.cmsGrid.BackColor = System.Drawing.SystemColors.ControlDark;
            this.cmsGrid.columnHeaderHeight = 22;
            this.cmsGrid.columnHeaders = cNotifyList1;
            this.cmsGrid.drawBorder = true;
            this.cmsGrid.focusedCellPosition = new System.Drawing.Point(-1, -1);
            this.cmsGrid.gridState = cmsGridState1;
            this.cmsGrid.highlightColor = System.Drawing.SystemColors.Highlight;
            this.cmsGrid.highlightTextColor = System.Drawing.SystemColors.HighlightText;
            this.cmsGrid.Location = new System.Drawing.Point(12, 12);
            this.cmsGrid.multiselect = false;
            this.cmsGrid.Name = "cmsGrid";
            this.cmsGrid.rowBackColor = System.Drawing.Color.LightYellow;
            this.cmsGrid.rowHeadersWidth = 30;
            this.cmsGrid.rowHeight = 22;
            this.cmsGrid.rows = cNotifyList2;
            this.cmsGrid.selectedRow = null;
            this.cmsGrid.selectedRowIndex = -1;
            this.cmsGrid.selectedRowIndexes = cNotifyList3;
            this.cmsGrid.selectedRows = cNotifyList4;
            this.cmsGrid.Size = new System.Drawing.Size(1116, 535);
            this.cmsGrid.TabIndex = 1;
            this.cmsGrid.Text = "cmsGrid1";
            this.cmsGrid.textFormatFlags = System.Windows.Forms.TextFormatFlags.Default;
            this.cmsGrid.toolTip = null;
            this.cmsGrid.toolTipText = "";
            this.cmsGrid.cellValueChanged += new System.ComponentModel.CancelEventHandler(this.cmsGrid_cellValueChanged);
            // 
            // btnUploadFirmware
            // 
            this.btnUploadFirmware.Location = new System.Drawing.Point(728, 555);
            this.btnUploadFirmware.Name = "btnUploadFirmware";
            this.btnUploadFirmware.Size = new System.Drawing.Size(244, 26);
            this.btnUploadFirmware.TabIndex = 3;
            this.btnUploadFirmware.Text = "Firmware updaten";
            this.btnUploadFirmware.UseVisualStyleBackColor = true;
            this.btnUploadFirmware.Click += new System.EventHandler(this.btnUploadFirmware_Click);
            // 
            // timObserveCancelBtn
            // 
            this.timObserveCancelBtn.Interval = 500;
            this.timObserveCancelBtn.Tick += new System.EventHandler(this.timObserveCancelBtn_Tick);
            // 
            // timStartCheck
            // 
            this.timStartCheck.Interval = 2000;
            this.timStartCheck.Tick += new System.EventHandler(this.timStartCheck_Tick);
            // 
            // timObserveCheckFWupdateActive
            // 
            this.timObserveCheckFWupdateActive.Interval = 1000;
            this.timObserveCheckFWupdateActive.Tick += new System.EventHandler(this.timObserveCheckFWupdateActive_Tick);
            // 
            // statusStrip
            // 
            this.statusStrip.AutoSize = false;
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel,
            this.toolStripElapsedUpdateTime});
            this.statusStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.statusStrip.Location = new System.Drawing.Point(0, 591);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(1140, 22);
            this.statusStrip.SizingGrip = false;
            this.statusStrip.TabIndex = 4;
            this.statusStrip.Text = "statusStrip";
            // 
            // toolStripStatusLabel
            // 
            this.toolStripStatusLabel.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.toolStripStatusLabel.MergeIndex = 0;
            this.toolStripStatusLabel.Name = "toolStripStatusLabel";
            this.toolStripStatusLabel.Size = new System.Drawing.Size(0, 17);
            this.toolStripStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // toolStripElapsedUpdateTime
            // 
            this.toolStripElapsedUpdateTime.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripElapsedUpdateTime.AutoSize = false;
            this.toolStripElapsedUpdateTime.MergeIndex = 1;
            this.toolStripElapsedUpdateTime.Name = "toolStripElapsedUpdateTime";
            this.toolStripElapsedUpdateTime.Size = new System.Drawing.Size(170, 17);
            this.toolStripElapsedUpdateTime.Spring = true;
            this.toolStripElapsedUpdateTime.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolStripElapsedUpdateTime.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(1021, 555);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(107, 26);
            this.btnClose.TabIndex = 19;
            this.btnClose.Text = "Schließen";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // timElapsedUpdateTime
            // 
            this.timElapsedUpdateTime.Interval = 1000;
            this.timElapsedUpdateTime.Tick += new System.EventHandler(this.timElapsedUpdateTime_Tick);
            // 
            // lblCaption_Update
            // 
            this.lblCaption_Update.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblCaption_Update.Location = new System.Drawing.Point(21, 562);
            this.lblCaption_Update.Name = "lblCaption_Update";
            this.lblCaption_Update.Size = new System.Drawing.Size(95, 15);
            this.lblCaption_Update.TabIndex = 20;
            this.lblCaption_Update.Text = "Update Ziel:";
            // 
            // rdCPU
            // 
            this.rdCPU.Location = new System.Drawing.Point(122, 557);
            this.rdCPU.Name = "rdCPU";
            this.rdCPU.Size = new System.Drawing.Size(60, 24);
            this.rdCPU.TabIndex = 21;
            this.rdCPU.TabStop = true;
            this.rdCPU.Text = "CPU";
            this.rdCPU.Click += new System.EventHandler(this.rdBtn_Click);
            this.rdCPU.UseVisualStyleBackColor = true;
            // 
            // rdIO
            // 
            this.rdIO.Location = new System.Drawing.Point(178, 557);
            this.rdIO.Name = "rdIO";
            this.rdIO.Size = new System.Drawing.Size(76, 24);
            this.rdIO.TabIndex = 22;
            this.rdIO.TabStop = true;
            this.rdIO.Text = "IO-Gerät";
            this.rdIO.Click += new System.EventHandler(this.rdBtn_Click);
            this.rdIO.UseVisualStyleBackColor = true;
            // 
            // FormUpdateFirmware
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(1140, 613);
            this.Controls.Add(this.rdIO);
            this.Controls.Add(this.rdCPU);
            this.Controls.Add(this.lblCaption_Update);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.btnUploadFirmware);
            this.Controls.Add(this.cmsGrid);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormUpdateFirmware";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FormUpdateFirmware";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormUpdateFirmware_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormUpdateFirmware_FormClosed);
            this.Load += new System.EventHandler(this.FormUpdateFirmware_Load);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
    }
}
