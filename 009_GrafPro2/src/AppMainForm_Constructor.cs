/*
 * Builds the main window and serves as the shared status surface for the rest of the program. The
 * constructor sets up tracing, loads stored settings into the drive paths, runs the licence check,
 * creates the messenger and CPU connection manager, and builds the UI and menus; any startup
 * exception is kept in m_FatalException instead of being thrown. Other code reaches the window
 * through the static App property to set status text, waiter windows, the progress bar, the error
 * counter and the splash screen. The status-text, error-counter and splash methods first hop onto
 * the UI thread with Invoke. Toolbar and menu state follow a one-letter view kind and the open
 * vector editors, and the crash helpers terminate connections, save exception data and pick the
 * newest dump per name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Media;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Versioning;
using System.Text;
using System.Windows.Forms;
using System.Windows.Threading;

using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Docking;

using Northwoods.Go;

using Newtonsoft.Json;

using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.EventLog;
using IXRIRIO.E33_Utils.Exception;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.E33_Utils.GrafPro.Interface;

using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.Socket;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.DbUtils;

using SaPluginInterface;

using SVGLibEditor;

using TraceTool;
using static GProFormAnlageVisualization.FormVisuGrid;

using Path = System.IO.Path;


namespace GrafPro2
{
    #region class AppMainForm
    public partial class AppMainForm : System.Windows.Forms.Form, IEventLogNotiy, IMessengerNotify, IProjektDaten, ISaPluginHost, IAppForm, IAppForm_Base, IAppFormFunc, ISplashWindow, SaErrorMessageBox.IFrmGpErrorText
    {
        #region Member
        /// <summary>
        /// Table of operating system build numbers with their codename, release and version labels,
        /// in ascending build order; the code here only initialises it.
        /// </summary>
        public List<ItemInfoToBuildNumber> ListInfoToBuildNumber = new List<ItemInfoToBuildNumber>
        {
            new ItemInfoToBuildNumber { BuildNumber = 10240, Codename = "Threshold 1", ReleaseDate = "July 29, 2015", Version = "1507" },
            new ItemInfoToBuildNumber { BuildNumber = 10586, Codename = "Threshold 2", ReleaseDate = "November 10, 2015", Version = "1511" },
            new ItemInfoToBuildNumber { BuildNumber = 14393, Codename = "Redstone 1", ReleaseDate = "August 2, 2016", Version = "1607" },
            new ItemInfoToBuildNumber { BuildNumber = 15063, Codename = "Redstone 2", ReleaseDate = "April 5, 2017", Version = "1703" },
            new ItemInfoToBuildNumber { BuildNumber = 16299, Codename = "Redstone 3", ReleaseDate = "October 17, 2017", Version = "1709" },
            new ItemInfoToBuildNumber { BuildNumber = 17134, Codename = "Redstone 4", ReleaseDate = "April 30, 2018", Version = "1803" },
            new ItemInfoToBuildNumber { BuildNumber = 17763, Codename = "Redstone 5", ReleaseDate = "November 13, 2018", Version = "1809" },
            new ItemInfoToBuildNumber { BuildNumber = 18362, Codename = "19H1", ReleaseDate = "May 21, 2019", Version = "1903" },
            new ItemInfoToBuildNumber { BuildNumber = 18363, Codename = "Redstone 5", ReleaseDate = "November 12, 2019", Version = "1909" },
        };

        /// <summary>
        /// Set by the constructor's catch block when initialisation fails, so the exception is kept
        /// instead of escaping the constructor; stays null after a clean start.
        /// </summary>
        private Exception m_FatalException = null;
        private bool m_bProgrammClosed = false;
        private bool m_bSystemStartActive = false;
        private PanelList m_ListPanelFrm = new PanelList();
        private Hashtable m_tabSharedForm = new Hashtable();
        private GrafPro2.MainForm.ctrlWelcome m_frmWelcome = null;
        private GP_PdfViewer m_ProgPdfViewer = null;
        private FormConsistencyCheck m_dlgConsistencyCheck = null;
        /// <summary>
        /// Open vector graphic editors keyed by graphic ID. While it has any entry,
        /// UpdateInbetriebnahmeToolButton keeps system start and online switching disabled, and
        /// NoneModalFrmClosed removes an editor's entry when it closes.
        /// </summary>
        private Dictionary<uint, PathDataGrafik> m_TabEditXamlVecGraphic = new Dictionary<uint, PathDataGrafik>();
        /// <summary>
        /// Waiter windows keyed by the upper-cased name given to AddWaiter, so names that differ
        /// only in letter case refer to the same waiter.
        /// </summary>
        private Dictionary<string, WaitWindowEx> m_TabGrafProWaiter = new Dictionary<string, WaitWindowEx>();
        private FormTcpIpJournal m_dlgTcpIpJournal = null;
        private FormPrintGoView m_dlgPrintGoView = null;
        private SFU.DllClassInstance m_instBAcnetExperience = null;
        private GpMessengerClient m_MailCli = null;
        /// <summary>
        /// Running count of errors reported through IncrementTraceEventError; it is never reset in
        /// this class and is shown in the status strip only when the develop flag is set.
        /// </summary>
        private uint m_uiNumEventError = 0;
        private ulong m_uiSlowStatusRequest = 7000;
        private ulong m_uiFastStatusRequest = 2500;
        private SplashFrm m_frmSplash = null;
        /// <summary>
        /// Built in the constructor from the connection manager, so it exists only after
        /// Globals.ModulConnectionManager has been created.
        /// </summary>
        private IXRIRIO.GrafPro.Socket.AccessHandleManagerRWpara m_mgrRWpara = null;
        private object m_CopyDataObject = null;
        private string m_defaultName = "";
        private string m_strGit_RevVersionString = "";
        private System.ComponentModel.IContainer components = null;
        #endregion

        #region Ctor
        /// <summary>
        /// Every step sits inside one try block, so a failure skips the remaining setup and is kept
        /// in m_FatalException; whoever constructs the form has to check it rather than catch an
        /// exception.
        /// </summary>
        public AppMainForm()
        {
            //
            // Erforderlich für die Windows Form-Designerunterstützung
            //
            m_FatalException = null;
            // The static reference is stored before anything else, so App and Globals.AppForm
            // already point at this instance when later setup steps call back into it.
            m_refMainForm = this;
            Globals.AppForm = this;


            try
            {
                // m_listSearchPathImage is filled by its field initializer, and field initializers
                // run before the constructor body, so the image search paths exist when they are
                // registered here.
                IXRIRIO.E33_Utils.ImageLib.AddToSearchPath(m_listSearchPathImage);

                SaEventLog.SetEventLogNotiy(this);
                // Tracing is set up first, so the named trace windows created below exist before
                // any later step writes to them.
                TraceTool.TTrace.Options.SendMode = TraceTool.SendMode.None;
                TraceTool.TTrace.Show(true);
                TraceTool.TTrace.Debug.Enabled = true;
                TraceTool.TTrace.Error.Enabled = true;
                TraceTool.TTrace.Warning.Enabled = true;
                Trace.Trace_TcpIp = true;
                Trace.GProTraceMsg = new WinTrace("GrafProTrace", "GrafPro - Trace");
                Trace.GProTraceErr = new WinTrace("GrafProException", "GrafPro - Exceptions");
                Trace.GProTraceTcpIp = new WinTrace("GrafProTcpIp", "GrafPro - TCPIP");
                Trace.GProTraceFtp = new WinTrace("GrafProFtp", "GrafPro - FTP");
                Trace.GProTraceTimer = new WinTrace("GrafProTimer", "GrafPro - Timer");

                // Stored settings are loaded from the current-user registry key before the drive
                // paths are set, because every DriveUtil setter below takes its value from
                // Registry.Daten.
                QuickRegistry quickReg = new QuickRegistry();
                quickReg.OpenKey("HKEY_CURRENT_USER", @"Software\IXRIRIO AG\GrafPro", false);
                Registry.Daten.Load(quickReg);
                DriveUtil.SetUserBibPfad(Registry.Daten.ApplicationUserDirectory);          // Anlagenpfad mit Benutzerverzeichnis ueberschreiben  28.02.13
                DriveUtil.SetAnlagenPfad(Registry.Daten.ApplicationDirectory);
                DriveUtil.SetAnlagenPfadPart2(Registry.Daten.GetXmlProp("GrafPro", "GrafPro", "ApplicationPathPart2", false));
                DriveUtil.SetUserProzessviewBibPfad(Registry.Daten.ApplicationUserProzessviewBibDirectory);

                HandleGrafProLicence();
                IDKListe.RenameGrafProObjectTypeStringWithMBS();

                Globals.GrafProMessenger = new GpMessenger();

                // The connection manager is sized by RegDaten.MaxCpuInProject and receives this
                // form as its project data source; m_mgrRWpara on the next line depends on it, so
                // the two lines must stay in this order.
                Globals.ModulConnectionManager = new CpuConnectionManager(RegDaten.MaxCpuInProject, this as IProjektDaten);
                m_mgrRWpara = new IXRIRIO.GrafPro.Socket.AccessHandleManagerRWpara(Globals.ModulConnectionManager, this);

                m_ProgPdfViewer = new GP_PdfViewer(System.Windows.Forms.Application.StartupPath);

                //
                // Erforderlich für die Windows Form-Designerunterstützung
                //
                InitializeComponent();
                // The toolbar is initialised after InitializeComponent, which creates the controls
                // it uses.
                InitializeToolbar();

                LangUtils.Init();
                LangUtils.Manager.doUpdateLanguage += UpdateLanguage;
                // The handler is attached before the first call, so later language changes raise
                // UpdateLanguage through the manager.
                UpdateLanguage();

                // App Name
                SetMainTitle(Daten.CurrentProjektName);

                // Load language / if none stored use default
                string sStoredLang = Registry.Daten.Language.Trim();
                // A stored language wins; an empty or blank stored value falls back to "deu".
                if (sStoredLang.Length > 0) LangUtils.Language = sStoredLang;
                else LangUtils.Language = "deu";

                GlobalClipboard.Clear();
                TimeUtils.Init(new List<string> { "en", "de", "da" });

                // The navigate menu is built twice, once into the toolbar split button and once
                // under the top menu item named "GrafPro.Navi" if FindTopMenus finds it; if that
                // item is missing, only the toolbar copy exists.
                SetupMenus();
                CreateNavigateMenu(toolStripSplitButtonNavigate, toolStripSplitButtonNavigate.DropDownItems);
                ToolStripMenuItem tool = FindTopMenus("GrafPro.Navi", menuStripTop.Items) as ToolStripMenuItem;
                if (tool != null)
                    CreateNavigateMenu(tool.OwnerItem, tool.DropDown.Items);
            }
            catch (Exception exc) { m_FatalException = GPException.CastException(exc); }
        }
        #endregion


        #region Part of interface: IEventLogNotiy
        /// <summary>
        /// EventLog message zustellen
        /// </summary>
        /// <param name="strMsg">message</param>
        public void WriteStatusMessage(string strMsg)
        {
            // Invoke is synchronous, so a worker thread waits until the UI thread has written the
            // text and then returns without running the code below a second time.
            if (InvokeRequired)
            {
                Invoke(new WriteStatusMessageHandler(WriteStatusMessage), new object[] { strMsg });
                return;
            }
            // The text is only written when it changes, which avoids repainting the status strip
            // when the same message is sent again; Update forces the repaint right away instead of
            // waiting for the next paint cycle.
            if (toolStripStatusMsg.Text != strMsg)
            {
                toolStripStatusMsg.Text = strMsg;
                statusStrip.Update();
            }
        }

        /// <summary>
        /// Fügt Eintrag ein oder aktualisiert den Text
        /// </summary>
        /// <param name="iTypWaiter">Typ</param>
        /// <param name="strName">Name, Eindeutige Bezeichnung</param>
        /// <param name="strText">Text in der Statuszeile</param>
        public bool AddWaiter(int iTypWaiter, string strName, string strText = "", string strTitle = null, IntPtr? hndWndCaller = new IntPtr?())
        {
            // The key is upper-cased so lookups ignore letter case; a null name throws here before
            // the table is touched.
            string strKey = strName.ToUpper();

            // Returns false without touching the existing waiter when the name is already
            // registered, so a caller cannot replace or retitle a running waiter through this
            // method; use ChangeTextWaiter for the text.
            if (!m_TabGrafProWaiter.ContainsKey(strKey))
            {
                if (strTitle == null) strTitle = LangUtils.TranslateCond("$PDFBitteWarten");
                // The waiter window is created for the window that is active at the time of the
                // call, with a translated default title when none is given.
                hndWndCaller = WndFrmHelper.GetActiveWindow();
                WaitWindowEx ww = new WaitWindowEx("", strTitle, strText, hndWndCaller);
                m_TabGrafProWaiter.Add(strKey, ww);
                // After the new waiter is stored, SFU.WaitAndDoEvents is called with 250 before
                // returning true.
                SFU.WaitAndDoEvents(250D);
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Eintrag entfernen
        /// </summary>
        /// <param name="strName">Name, Eindeutige Bezeichnung</param>
        public bool RemoveWaiter(string strName, bool bRestoreHndWndCaller = true)
        {
            // Same upper-case key as AddWaiter, so the name must match the one used there,
            // ignoring letter case; returns false when no such waiter exists.
            string strKey = strName.ToUpper();

            if (m_TabGrafProWaiter.ContainsKey(strKey))
            {
                WaitWindowEx ww = m_TabGrafProWaiter[strKey];
                // The entry is removed before Stop is called, so the name is free for a new
                // AddWaiter even if stopping the window fails.
                m_TabGrafProWaiter.Remove(strKey);
                ww.Stop(bRestoreHndWndCaller);
                SFU.WaitAndDoEvents(100D);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Text ändern
        /// </summary>
        /// <param name="strName">Name, Eindeutige Bezeichnung</param>
        /// <param name="strText">neuer Text</param>
        public bool ChangeTextWaiter(string strName, string strText)
        {
            // Looks up the waiter by the upper-cased name and only changes its text; returns false
            // when no waiter has that name.
            string strKey = strName.ToUpper();

            if (m_TabGrafProWaiter.ContainsKey(strKey))
            {
                WaitWindowEx ww = m_TabGrafProWaiter[strKey];
                ww.SetText(strText);
                SFU.WaitAndDoEvents(100D);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Setzt den Fortschritt in der Fortschrittsanzeige.
        /// </summary>
        /// <param name="iVal"></param>
        public void SetProgressBar(int iVal)
        {
            // The bar is shown on the first value it receives, so InitProgressBar only has to set
            // the range.
            if (!toolStripProgressBar.Visible)
                toolStripProgressBar.Visible = true;
            // int.MaxValue means "advance by one": with Value 41 the call sets 42.
            if (iVal == int.MaxValue) //+1
                iVal = toolStripProgressBar.Value + 1;
            int iMin = toolStripProgressBar.Minimum;
            int iMax = toolStripProgressBar.Maximum;
            // The value is clamped because ProgressBar.Value throws outside Minimum..Maximum; with
            // range 0..100 and Value 100, an int.MaxValue call gives 101 and is clamped back to
            // 100.
            if (iVal < iMin) iVal = iMin;
            else if (iVal > iMax) iVal = iMax;
            toolStripProgressBar.Value = iVal;
            statusStrip.Update();
        }

        /// <summary>
        /// Setzt den Fortschritt in der Fortschrittsanzeige zurück auf 0.
        /// </summary>
        public void ResetProgressBar()
        {
            // Minimum goes to 0 before Value, so 0 is inside the range whatever minimum had been
            // set.
            toolStripProgressBar.Minimum = 0;
            toolStripProgressBar.Value = 0;
            toolStripProgressBar.Visible = false;
            toolStripProgressBar.Minimum = 0;
            // Restores the default range 0..100 after hiding the bar; it stays in force until
            // InitProgressBar sets a new range.
            toolStripProgressBar.Maximum = 100;
            statusStrip.Update();
        }

        /// <summary>
        /// Setzt Maximum.
        /// </summary>
        /// <param name="iMinimum"></param>
        /// <param name="iMaximum"></param>
        public void InitProgressBar(int iMinimum, int iMaximum)
        {
            // Only the range is set here; the bar stays hidden until SetProgressBar is called, and
            // values outside the range are clamped there.
            toolStripProgressBar.Minimum = iMinimum;
            toolStripProgressBar.Maximum = iMaximum;
        }

        /// <summary>
        /// EventLog registrierten Fehler weiter senden
        /// </summary>
        public void IncrementTraceEventError()
        {
            // Called from the event log, possibly on another thread, so the call is moved onto the
            // UI thread before the counter and the status strip are touched.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(IncrementTraceEventError));
                return;
            }
            // The beep and the count happen on every call; only the status strip display depends
            // on the develop flag below.
            SystemSounds.Beep.Play();
            m_uiNumEventError++;
            // Warnung ausgeben?
            if (!Registry.Daten.DevelopFlag) { return; }
            // With the develop flag set, the error button shows the count and the debug icon once
            // the count is above zero.
            if (toolStripError != null)
            {
                toolStripError.Text = m_uiNumEventError.ToString();
                toolStripError.Image = m_uiNumEventError == 0 ? null : ImageLib.GetInstanceImage("24_debug_view.png");
                statusStrip.Update();
            }
        }
        #endregion

        /// <summary>
        /// Field initializer for the image search paths: the FbImage and HwImage folders under
        /// DriveUtil.XMLPfad(). It is evaluated before the constructor body, so the XML path is
        /// read before the constructor applies the registry paths.
        /// </summary>
        protected List<string> m_listSearchPathImage = new List<string>
        {
            Path.Combine(DriveUtil.XMLPfad(), "FbImage"),
            Path.Combine(DriveUtil.XMLPfad(), "HwImage"),
        };

        public System.Windows.Forms.Form GetCurrentPageForm()
        {
            // Returns the active tab's content when that content is a Form, and null when there is
            // no active tab or its control is not a Form.
            Crownwood.DotNetMagic.Controls.TabPage tp = SearchActiveTabPage();
            if (tp != null)
                return tp.Control as System.Windows.Forms.Form;
            return null;
        }

        /// <summary>
        /// Bestimmt den Namen/Kennung der jeweils aktuellen (Explorer-)Anlage
        /// </summary>
        public void GetCurrentAnlageName(ref string strKenner, ref string strAnlageName)
        {
            strAnlageName = "";
            strKenner = "";
            // The kind letter is the first character of the view's access string; for an access
            // string starting with "P" the letter is "P". An empty or null access string leaves it
            // empty.
            SaPluginInterface.ISaFrmView fv = GetCurrentPageForm() as SaPluginInterface.ISaFrmView;
            if (fv != null)
            {
                strAnlageName = fv.AnlageName;
                string strFrmAccess = fv.FrmAccessString();
                if (strFrmAccess != null && strFrmAccess.Length > 0)
                    strKenner = strFrmAccess.Substring(0, 1);
            }
            // When the active page gives no name, the name of the first opened project with a
            // non-empty name is used, and the kind letter stays empty.
            if (strAnlageName == "")
            {
                System.Collections.ArrayList alProjekte = Daten.EnumProjekte(IXRIRIO.GrafPro.Daten.State.Opened);
                foreach (Anlage anl in alProjekte)
                {
                    if (anl != null && anl.Name != "")
                    {
                        strAnlageName = anl.Name;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the plugins view of current frame
        /// </summary>
        public Northwoods.Go.GoView GetCurrentPageView()
        {
            // Only IGraphForm pages have a diagram view; other pages and an empty tab area give
            // null.
            Crownwood.DotNetMagic.Controls.TabPage tp = SearchActiveTabPage();
            if (tp != null)
            {
                IGraphForm gf = tp.Control as IGraphForm;
                if (gf != null)
                    return gf.View;
            }
            return null;
        }


        /// <summary>
        /// Gives access to the instance stored by the constructor, so code without a form reference
        /// can reach the main window.
        /// </summary>
        public static AppMainForm App
        {
            get { return m_refMainForm; }
        }

        public System.Windows.Forms.Control GetRefFrom(string strClassName)
        {
            System.Windows.Forms.Control ctrlRef = null;
            // Plugins are asked in list order and the first non-null control wins; when no plugin
            // knows the class name, the result is null.
            foreach (GrafPro2.Types.AvailablePlugin ap in SaGlobal.Plugins.AvailablePlugins)
            {
                ctrlRef = ap.Instance.Control(strClassName);
                if (ctrlRef != null) return ctrlRef;
            }
            return ctrlRef;
        }

        /// <summary>
        /// Tool-Button update
        /// </summary>
        public void UpdateToolButton(string strKenner)
        {
            // A null key is treated as empty, which falls to the default branch and disables every
            // button in the switch except model toggling.
            if (strKenner == null)
                strKenner = "";
            string strTyp = "";
            if (strKenner.Length > 0)
                strTyp = strKenner.Substring(0, 1);
            // The switch uses only the first letter of the key; PTK keys are the one case where a
            // longer prefix matters.
            switch (strTyp)
            {
                case "P":
                    // A "P" key starting with "PTK" gets zoom disabled, and every other "P" key
                    // gets zoom enabled; save, refresh and model toggling are enabled for all "P"
                    // keys.
                    if (strKenner.StartsWith(@"PTK"))
                    {
                        toolBtnZoom.Enabled = false;
                        toolBtnZoomOut.Enabled = false;
                        toolBtnZoomIn.Enabled = false;
                        toolBtnZoomToFit.Enabled = false;
                        toolBtnZoomToOrg.Enabled = false;
                    }
                    else
                    {
                        toolBtnZoom.Enabled = true;
                        toolBtnZoomOut.Enabled = true;
                        toolBtnZoomIn.Enabled = true;
                        toolBtnZoomToFit.Enabled = true;
                        toolBtnZoomToOrg.Enabled = true;
                    }
                    toolBtnSaveProject.Enabled = true;
                    toolBtnRefresh.Enabled = true;
                    toolBtnToggleModell.Enabled = true;
                    break;
                // "A" and "C" allow saving and model toggling, but disable zoom and refresh.
                case "A":
                case "C":
                    toolBtnSaveProject.Enabled = true;
                    toolBtnToggleModell.Enabled = true;
                    toolBtnZoom.Enabled = false;
                    toolBtnZoomOut.Enabled = false;
                    toolBtnZoomIn.Enabled = false;
                    toolBtnZoomToFit.Enabled = false;
                    toolBtnZoomToOrg.Enabled = false;
                    toolBtnRefresh.Enabled = false;
                    break;
                // "K" is the same as "A" except that refresh stays enabled.
                case "K":
                    toolBtnSaveProject.Enabled = true;
                    toolBtnToggleModell.Enabled = true;
                    toolBtnZoom.Enabled = false;
                    toolBtnZoomOut.Enabled = false;
                    toolBtnZoomIn.Enabled = false;
                    toolBtnZoomToFit.Enabled = false;
                    toolBtnZoomToOrg.Enabled = false;
                    toolBtnRefresh.Enabled = true;
                    break;
                // "V" enables every button handled by this switch.
                case "V":
                    toolBtnSaveProject.Enabled = true;
                    toolBtnToggleModell.Enabled = true;
                    toolBtnZoom.Enabled = true;
                    toolBtnZoomOut.Enabled = true;
                    toolBtnZoomIn.Enabled = true;
                    toolBtnZoomToFit.Enabled = true;
                    toolBtnZoomToOrg.Enabled = true;
                    toolBtnRefresh.Enabled = true;
                    break;
                // An unknown or empty kind leaves model toggling as it was, because this branch
                // does not touch toolBtnToggleModell.
                default:
                    toolBtnSaveProject.Enabled = false;
                    toolBtnZoom.Enabled = false;
                    toolBtnZoomOut.Enabled = false;
                    toolBtnZoomIn.Enabled = false;
                    toolBtnZoomToFit.Enabled = false;
                    toolBtnZoomToOrg.Enabled = false;
                    toolBtnRefresh.Enabled = false;
                    break;
            }
            // The communication buttons depend on project and CPU state rather than on the view
            // kind, so they are recalculated after every kind change.
            UpdateInbetriebnahmeToolButton();
        }

        /// <summary>
        /// Top-Menu update
        /// </summary>
        public void UpdateTopMenue(Hashtable tabToDo)
        {
            // Keys are menu names and values must be bools; a non-bool value throws
            // InvalidCastException at the cast below, and a null or empty table does nothing.
            if (tabToDo != null && tabToDo.Count > 0)
            {
                System.Collections.IDictionaryEnumerator dicEnum = null;
                System.Collections.Hashtable hashTmp = new System.Collections.Hashtable();   // Key=, Values=null / ReferenceToToolStripMenu
                // Hashtable in eine Hashtable kopieren mit Values=null.
                // Ergebnissliste mit toolStripMenuItem als Values = null
                // anschliessend durchlaufen und jedes toolStripMenuItem ggf. disablen.
                // Die vorgabe an der Funktion UpdateTopMenue sind eigentlich ToolStripMenuItem,
                // da diese nicht Serializable sind muessen wir zuerst die ToolStripMenuItem finden.
                dicEnum = tabToDo.GetEnumerator();
                // Copies only the names, with null values, so FindTopMenus can fill in the
                // matching ToolStripMenuItem for each name; names it does not find stay null.
                while (dicEnum.MoveNext())
                    hashTmp.Add(dicEnum.Key, null);
                FindTopMenus(hashTmp);
                dicEnum = tabToDo.GetEnumerator();
                while (dicEnum.MoveNext())
                {
                    string strName = (string)dicEnum.Key;
                    ToolStripMenuItem tsmi = hashTmp[strName] as ToolStripMenuItem;
                    // Names left without a menu item are skipped, so unknown names in the request
                    // are ignored without error.
                    if (tsmi != null)
                        tsmi.Enabled = (bool)dicEnum.Value;
                }
            }
        }

        /// <summary>
        /// Tool-Button update Inbetriebnahme
        /// </summary>
        public void UpdateInbetriebnahmeToolButton()
        {
            // Enable/Disable Kommunikationstasten
            int iEnable = CalcCurrentCPUs();
            // The communication buttons are enabled only with at least one CPU and no open vector
            // editor; with 2 CPUs and 1 open editor, both stay disabled.
            int iVisu = m_TabEditXamlVecGraphic.Count;
            toolBtnSysStart.Enabled = iEnable > 0 && !(iVisu > 0);
            toolBtnToggleOnline.Enabled = iEnable > 0 && !(iVisu > 0);
            // Navigation, consistency check and data point buttons need a current project; with no
            // project loaded they are disabled.
            toolStripSplitButtonNavigate.Enabled = Daten.CurrentProjekt != null;
            toolBtnConsistencyCheck.Enabled = Daten.CurrentProjekt != null;
            toolBtnDatenpunkte.Enabled = Daten.CurrentProjekt != null;
        }

        /// <summary>
        /// Ein nicht modaler dialog wird evtl. geschlossen.
        /// </summary>
        public void NoneModalFrmClosed(object oFrm)
        {
            // Null, and objects that are neither a WinForms Form nor a WPF Window, are ignored.
            if (oFrm != null)
            {
                if (oFrm is System.Windows.Forms.Form)
                {
                    // The cached dialog reference is cleared before disposal, so the next request
                    // opens a new dialog instead of reusing a disposed one.
                    if ((System.Windows.Forms.Form)oFrm == m_dlgPrintGoView) m_dlgPrintGoView = null;
                    else if ((System.Windows.Forms.Form)oFrm == m_dlgConsistencyCheck) m_dlgConsistencyCheck = null;
                    Func.CHECK_DISPOSE((System.Windows.Forms.Form)oFrm, MethodBase.GetCurrentMethod());
                }
                else if (oFrm is System.Windows.Window)
                {
                    // For a vector editor, its graphic ID leaves the open-editor table, which lets
                    // UpdateInbetriebnahmeToolButton enable the communication buttons again the
                    // next time it runs.
                    if (oFrm is DlgXamlVecEditor)
                    {
                        uint uiGrafikID = ((DlgXamlVecEditor)oFrm).GrafikID;
                        if (m_TabEditXamlVecGraphic.ContainsKey(uiGrafikID))
                            m_TabEditXamlVecGraphic.Remove(uiGrafikID);     // Entfernen dieser ANlage bzw Rueckgabe von VecEditor wird trotzdem erzeugt
                    }
                }
            }
        }


        public void DoOnExceptionTerminated()
        {
            // Disable Modul Connection
            IXRIRIO.GrafPro.Socket.CpuConnectionManager.ModulConnectionManager.Terminate();

            // The messenger client is terminated and then nulled, so a second call skips it; the
            // connection manager above is terminated on every call.
            if (m_MailCli != null)
            {
                m_MailCli.Terminate();
                m_MailCli = null;
            }
        }


        public void ExceptionSaveToDB()
        {
            Anlage anl = Daten.CurrentProjekt;
            // Without a current project nothing is saved; otherwise the project writes its
            // exception data using the dump folder path.
            if (anl != null)
            {
                string strPfad = DriveUtil.ExceptionDumpPfad();
                anl.ExceptionSaveToDB(strPfad);
            }
        }


        /// <summary>
        /// Find interesting dump files
        /// </summary>
        public Hashtable TabRestoreLastSession()
        {
            // Returns a table from restore name ("<name>.xml") to the newest matching dump item;
            // it is empty when the dump folder is missing.
            Hashtable tabRestore = new Hashtable();
            string strDumpPfad = DriveUtil.ExceptionDumpPfad();
            try
            {
                string[] astrExceptionDump = new string[0];
                if (System.IO.Directory.Exists(strDumpPfad))
                    astrExceptionDump = System.IO.Directory.GetFiles(strDumpPfad, "*.xml");
                foreach (string strFilePath in astrExceptionDump)
                {
                    // Only files ending in "$.xml" count; those five characters are cut off before
                    // the name is parsed.
                    if (strFilePath.EndsWith("$.xml"))
                    {
                        // lower of 2 dump: with name in GrafProFfffff_yyyymmdd_hhmmss_$.xml but without Pfad
                        string strFileName = strFilePath.Substring(0, strFilePath.Length - 5);
                        // The stem is split at its last three underscores. For
                        // "<dir>\Name_X_yyyymmdd_hhmmss$.xml" the last underscore is before
                        // hhmmss, the second-to-last before yyyymmdd and the third-to-last after
                        // Name; the directory part ends at the last backslash, or at the last
                        // forward slash when there is no backslash.
                        int iLastBackSlash = strFileName.LastIndexOf('_');
                        int iSeicond = strFileName.LastIndexOf('_', iLastBackSlash - 1);
                        int iFirst = strFileName.LastIndexOf('_', iSeicond - 1);
                        int iPath = strFileName.LastIndexOf('\\', iFirst - 1);
                        if (iPath < 0) iPath = strFileName.LastIndexOf('/', iFirst - 1);

                        // The restore key is the text between the directory separator and the
                        // third-to-last underscore, plus ".xml", so the example gives "Name.xml".
                        string strResoreName = strFileName.Substring(iPath + 1, iFirst - (iPath + 1)) + ".xml";
                        // The date digits are read at fixed offsets after the second-to-last
                        // underscore (year 4 digits, month 2, day 2) and the time digits after the
                        // last one (hour, minute, second, 2 each). A short or badly formed name
                        // throws, the empty catch ends the scan, and the entries collected so far
                        // are returned.
                        DateTime dtRestore = new DateTime(
                            GpConvert.ToInt(strFileName.Substring(iSeicond + 1, 4)),
                            GpConvert.ToInt(strFileName.Substring(iSeicond + 5, 2)),
                            GpConvert.ToInt(strFileName.Substring(iSeicond + 7, 2)),
                            GpConvert.ToInt(strFileName.Substring(iLastBackSlash + 1, 2)),
                            GpConvert.ToInt(strFileName.Substring(iLastBackSlash + 3, 2)),
                            GpConvert.ToInt(strFileName.Substring(iLastBackSlash + 5, 2)));
                        ItemRestoreLastSession item = new ItemRestoreLastSession();
                        item.FileName = strFilePath;
                        item.Date = dtRestore;
                        // For a duplicate key the newer dump is kept. The one that loses, whether
                        // the older stored item or a newcomer with the same or an earlier date,
                        // gets ItemRestoreProcessed.
                        if (tabRestore.ContainsKey(strResoreName))
                        {
                            ItemRestoreLastSession itemRestored = (ItemRestoreLastSession)tabRestore[strResoreName];
                            if (System.DateTime.Compare(item.Date, itemRestored.Date) > 0)
                            {
                                tabRestore.Remove(strResoreName);
                                tabRestore.Add(strResoreName, item);
                                itemRestored.ItemRestoreProcessed();
                            }
                            else item.ItemRestoreProcessed();
                        }
                        else
                            tabRestore.Add(strResoreName, item);
                    }
                }
            }
            catch (Exception)
            {
            }
            return tabRestore;
        }

        #region ISplashWindow
        /// <summary>
        /// Zeigt den Splash-Screen mit Fortschrittsanzeige an.
        /// 25.04.14 Splash jetzt unabhaengig von init_output.xml Einstellung
        /// Zur Übergabe von Hinweisen wird der Splashscreen angezeigt.
        /// </summary>
        /// <param name="strText">Hinweistext</param>
        public void ShowSplash(string strText)
        {
            // Moves the call to the UI thread; when no splash form exists, the call does nothing.
            if (InvokeRequired)
            {
                Invoke(new ShowSplashHandler(ShowSplash), new object[] { strText });
                return;
            }
            // The text is set before the form is made visible, so the splash never shows the
            // previous message.
            if (m_frmSplash != null)
            {
                m_frmSplash.SplashText = strText;
                if (!m_frmSplash.Visible)
                    m_frmSplash.Visible = true;
            }

        }

        /// <summary>
        /// Schließt den Splash-Screen.
        /// </summary>
        public void HideSplash()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(this.HideSplash));
                return;
            }
            // The form is only hidden, not disposed, and its text is cleared, so a later
            // ShowSplash can reuse it.
            if (m_frmSplash != null)
            {
                m_frmSplash.Visible = false;
                m_frmSplash.SplashText = "";
            }
        }
        #endregion ISplashWindow

        /// <summary>
        /// Read revision information of GrafPro.dll
        /// </summary>
        /// <returns>returns the contend of the readed file or null on error</returns>
        static Dictionary<string, object> ReadRevisionInfoRaw(Form frm)
        {
            try
            {
                // The resource set is located from the given form's namespace and assembly; the
                // form is used for nothing else.
                System.Resources.ResourceManager resManager = new System.Resources.ResourceManager(
                    frm.GetType().Namespace + ".Properties.Resources",
                    frm.GetType().Assembly);
                // A missing resource, or one that is not a byte array, gives null and leads to the
                // final return null.
                byte[] bytesJson = resManager.GetObject("RevisionData") as byte[];
                if (bytesJson != null)
                {
                    Encoding encJson = Encoding.UTF8;
                    string strJson = encJson.GetString(bytesJson);
                    string str = strJson.Trim();
                    // Content without the leading marker is not parsed, and the method returns
                    // null.
                    if (str.StartsWith("$%$_GRAFPRO_REVISION_DATA_$%$"))
                    {
                        try
                        {
                            // Skips the marker plus eight more characters; an empty or blank rest
                            // also gives null.
                            str = str.Substring(("$%$_GRAFPRO_REVISION_DATA_$%$").Length + 8);
                            if (str.Trim().Length > 0)
                            {
                                strJson = SFU.DecompressString(str);
                                // The settings keep null values and read embedded type names, so
                                // values come back as their recorded .NET types rather than plain
                                // JSON tokens.
                                JsonSerializerSettings settings = new JsonSerializerSettings
                                {
                                    NullValueHandling = NullValueHandling.Include,
                                    TypeNameHandling = TypeNameHandling.All,
                                    TypeNameAssemblyFormat = FormatterAssemblyStyle.Simple
                                };
                                // The result is null when the JSON is not a dictionary; a
                                // decompression or parsing error is caught by the inner catch and
                                // also gives null.
                                Dictionary<string, object> dic = JsonConvert.DeserializeObject(strJson, typeof(Dictionary<string, object>), settings) as Dictionary<string, object>;
                                return dic;
                            }
                        }
                        catch (Exception) { }
                    }
                }
            }
            catch (Exception) { }
            // Reached on every failure path: missing resource, missing marker, empty payload or
            // any exception.
            return null;
        }
    }
    #endregion class AppMainForm
}
