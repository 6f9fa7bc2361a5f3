/*
 * Holds the designer-built layout of the main window, plus a nested analysis of which CPU version
 * each station's project configuration needs. BuildProjectDependencies does all its work in the
 * constructor. It walks every FB of the plant, maps the FB's source to a station, and records per
 * station the library types and their instances, the highest FB, input-pin and output-pin
 * revision, and every part that has a positive revision. Callers then read these tables.
 * GetNecessaryCpuVersionFromProjectConfiguration gives the highest needed revision,
 * NotSupportedFBsAtCpu gives the types a CPU type lacks, and NotSupportedPartsCpu gives the parts
 * above a version. CompareVersion is the comparison they share.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Diagnostics;

using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.E33_Utils.EventLog;
using IXRIRIO.E33_Utils.GrafPro.Interface;

using IXRIRIO.E33_Utils;
using static IXRIRIO.GrafPro.Daten;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.Socket;




namespace GrafPro2
{
    public partial class AppMainForm : Form, IEventLogNotiy, IXRIRIO.E33_Utils.GrafPro.IMessengerNotify, SaPluginInterface.IProjektDaten, SaPluginInterface.ISaPluginHost, SaPluginInterface.IAppForm, IXRIRIO.E33_Utils.GrafPro.Interface.IAppForm_Base, SaPluginInterface.IAppFormFunc, SaPluginInterface.ISplashWindow, IXRIRIO.E33_Utils.EventLog.SaErrorMessageBox.IFrmGpErrorText
    {
        public class ItemInfoToBuildNumber
        {
            public String Version;
            public String Codename;
            public Int32 BuildNumber;
            public String ReleaseDate;
            public String MarketingName;
        }


        private static AppMainForm m_refMainForm = null;


        /// <summary>
        /// Designer layout. All tool buttons start disabled, and the online signal labels, progress
        /// bar, undo label and test-version label start hidden, so they stay that way until other
        /// code of the form enables or shows them. The refresh, data-point, consistency and
        /// system-start buttons use the handlers of the matching menu entries.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AppMainForm));
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusMsg = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusUndoManager = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.toolStripError = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.toolBtnToggleModell = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolBtnSaveProject = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolSplitBtnUndo = new System.Windows.Forms.ToolStripButton();
            this.toolSplitBtnRedo = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.toolBtnRefresh = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolBtnZoom = new System.Windows.Forms.ToolStripButton();
            this.toolBtnZoomToOrg = new System.Windows.Forms.ToolStripButton();
            this.toolBtnZoomToFit = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolBtnZoomIn = new System.Windows.Forms.ToolStripButton();
            this.toolBtnZoomOut = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.toolBtnDatenpunkte = new System.Windows.Forms.ToolStripButton();
            this.toolStripSplitButtonNavigate = new System.Windows.Forms.ToolStripSplitButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolBtnConsistencyCheck = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.toolBtnSysStart = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.toolBtnToggleOnline = new System.Windows.Forms.ToolStripButton();
            this.toolStripSignalOnline = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSignalOnlineEx = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSignalOnlineEx1 = new System.Windows.Forms.ToolStripLabel();
            this.menuStripTop = new System.Windows.Forms.MenuStrip();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.labelTestVersion = new System.Windows.Forms.Label();
            this.statusStrip.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusStrip
            // 
            this.statusStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusMsg,
            this.toolStripStatusUndoManager,
            this.toolStripProgressBar,
            this.toolStripError});
            this.statusStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.statusStrip.Location = new System.Drawing.Point(0, 489);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(789, 18);
            this.statusStrip.TabIndex = 2;
            this.statusStrip.Text = "statusStrip1";
            // 
            // toolStripStatusMsg
            // 
            this.toolStripStatusMsg.AutoSize = false;
            this.toolStripStatusMsg.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.toolStripStatusMsg.Name = "toolStripStatusMsg";
            this.toolStripStatusMsg.Size = new System.Drawing.Size(400, 13);
            this.toolStripStatusMsg.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // toolStripStatusUndoManager
            // 
            this.toolStripStatusUndoManager.AutoSize = false;
            this.toolStripStatusUndoManager.Name = "toolStripStatusUndoManager";
            this.toolStripStatusUndoManager.Size = new System.Drawing.Size(120, 13);
            this.toolStripStatusUndoManager.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.toolStripStatusUndoManager.Visible = false;
            // 
            // toolStripProgressBar
            // 
            this.toolStripProgressBar.Margin = new System.Windows.Forms.Padding(1, 4, 1, 2);
            this.toolStripProgressBar.Name = "toolStripProgressBar";
            this.toolStripProgressBar.Size = new System.Drawing.Size(100, 13);
            this.toolStripProgressBar.Value = 30;
            this.toolStripProgressBar.Visible = false;
            // 
            // toolStripError
            // 
            this.toolStripError.Name = "toolStripError";
            this.toolStripError.Size = new System.Drawing.Size(0, 0);
            // 
            // toolStrip
            // 
            this.toolStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolBtnToggleModell,
            this.toolStripSeparator1,
            this.toolBtnSaveProject,
            this.toolStripSeparator4,
            this.toolSplitBtnUndo,
            this.toolSplitBtnRedo,
            this.toolStripSeparator8,
            this.toolBtnRefresh,
            this.toolStripSeparator3,
            this.toolBtnZoom,
            this.toolBtnZoomToOrg,
            this.toolBtnZoomToFit,
            this.toolStripSeparator2,
            this.toolBtnZoomIn,
            this.toolBtnZoomOut,
            this.toolStripSeparator7,
            this.toolBtnDatenpunkte,
            this.toolStripSplitButtonNavigate,
            this.toolStripSeparator5,
            this.toolBtnConsistencyCheck,
            this.toolStripSeparator9,
            this.toolBtnSysStart,
            this.toolStripSeparator6,
            this.toolBtnToggleOnline,
            this.toolStripSignalOnline,
            this.toolStripSignalOnlineEx,
            this.toolStripSignalOnlineEx1});
            this.toolStrip.Location = new System.Drawing.Point(0, 24);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(789, 31);
            this.toolStrip.TabIndex = 1;
            this.toolStrip.Text = "toolStrip1";
            // 
            // toolBtnToggleModell
            // 
            this.toolBtnToggleModell.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolBtnToggleModell.Enabled = false;
            this.toolBtnToggleModell.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolBtnToggleModell.Name = "toolBtnToggleModell";
            this.toolBtnToggleModell.Size = new System.Drawing.Size(23, 28);
            this.toolBtnToggleModell.Click += new System.EventHandler(this.toolBtnToggleModell_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 31);
            // 
            // toolBtnSaveProject
            // 
            this.toolBtnSaveProject.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolBtnSaveProject.Enabled = false;
            this.toolBtnSaveProject.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolBtnSaveProject.Name = "toolBtnSaveProject";
            this.toolBtnSaveProject.Size = new System.Drawing.Size(23, 28);
            this.toolBtnSaveProject.Text = "toolStripButton1";
            this.toolBtnSaveProject.Click += new System.EventHandler(this.toolBtnSaveProject_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 31);
            // 
            // toolSplitBtnUndo
            // 
            this.toolSplitBtnUndo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolSplitBtnUndo.Enabled = false;
            this.toolSplitBtnUndo.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolSplitBtnUndo.Name = "toolSplitBtnUndo";
            this.toolSplitBtnUndo.Size = new System.Drawing.Size(23, 28);
            this.toolSplitBtnUndo.Text = "toolStripButton1";
            this.toolSplitBtnUndo.Click += new System.EventHandler(this.toolSplitBtnUndo_Click);
            // 
            // toolSplitBtnRedo
            // 
            this.toolSplitBtnRedo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolSplitBtnRedo.Enabled = false;
            this.toolSplitBtnRedo.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolSplitBtnRedo.Name = "toolSplitBtnRedo";
            this.toolSplitBtnRedo.Size = new System.Drawing.Size(23, 28);
            this.toolSplitBtnRedo.Text = "toolStripButton1";
            this.toolSplitBtnRedo.Click += new System.EventHandler(this.toolSplitBtnRedo_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(6, 31);
            // 
            // toolBtnRefresh
            // 
            this.toolBtnRefresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolBtnRefresh.Enabled = false;
            this.toolBtnRefresh.Image = ((System.Drawing.Image)(resources.GetObject("toolBtnRefresh.Image")));
            this.toolBtnRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolBtnRefresh.Name = "toolBtnRefresh";
            this.toolBtnRefresh.Size = new System.Drawing.Size(28, 28);
            this.toolBtnRefresh.Click += new System.EventHandler(this.menuRefresh_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 31);
            // 
            // toolBtnZoom
            // 
            this.toolBtnZoom.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolBtnZoom.Enabled = false;
            this.toolBtnZoom.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolBtnZoom.Name = "toolBtnZoom";
            this.toolBtnZoom.Size = new System.Drawing.Size(23, 28);
            this.toolBtnZoom.Click += new System.EventHandler(this.toolBtnZoom_Click);
            // 
            // toolBtnZoomToOrg
            // 
            this.toolBtnZoomToOrg.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolBtnZoomToOrg.Enabled = false;
            this.toolBtnZoomToOrg.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolBtnZoomToOrg.Name = "toolBtnZoomToOrg";
            this.toolBtnZoomToOrg.Size = new System.Drawing.Size(23, 28);
            this.toolBtnZoomToOrg.Click += new System.EventHandler(this.toolBtnZoomToOrg_Click);
            // 
            // toolBtnZoomToFit
            // 
            this.toolBtnZoomToFit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolBtnZoomToFit.Enabled = false;
            this.toolBtnZoomToFit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolBtnZoomToFit.Name = "toolBtnZoomToFit";
            this.toolBtnZoomToFit.Size = new System.Drawing.Size(23, 28);
            this.toolBtnZoomToFit.Click += new System.EventHandler(this.toolBtnZoomToFit_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 31);
            // 
            // toolBtnZoomIn
            // 
            this.toolBtnZoomIn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolBtnZoomIn.Enabled = false;
            this.toolBtnZoomIn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolBtnZoomIn.Name = "toolBtnZoomIn";
            this.toolBtnZoomIn.Size = new System.Drawing.Size(23, 28);
            this.toolBtnZoomIn.Click += new System.EventHandler(this.toolBtnZoomIn_Click);
            // 
            // toolBtnZoomOut
            // 
            this.toolBtnZoomOut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolBtnZoomOut.Enabled = false;
            this.toolBtnZoomOut.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolBtnZoomOut.Name = "toolBtnZoomOut";
            this.toolBtnZoomOut.Size = new System.Drawing.Size(23, 28);
            this.toolBtnZoomOut.Click += new System.EventHandler(this.toolBtnZoomOut_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(6, 31);
            // 
            // toolBtnDatenpunkte
            // 
            this.toolBtnDatenpunkte.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolBtnDatenpunkte.Enabled = false;
            this.toolBtnDatenpunkte.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolBtnDatenpunkte.Name = "toolBtnDatenpunkte";
            this.toolBtnDatenpunkte.Size = new System.Drawing.Size(23, 28);
            this.toolBtnDatenpunkte.Click += new System.EventHandler(this.menuDatenpunkte_Click);
            // 
            // toolStripSplitButtonNavigate
            // 
            this.toolStripSplitButtonNavigate.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripSplitButtonNavigate.Enabled = false;
            this.toolStripSplitButtonNavigate.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripSplitButtonNavigate.Name = "toolStripSplitButtonNavigate";
            this.toolStripSplitButtonNavigate.Size = new System.Drawing.Size(16, 28);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 31);
            // 
            // toolBtnConsistencyCheck
            // 
            this.toolBtnConsistencyCheck.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolBtnConsistencyCheck.Enabled = false;
            this.toolBtnConsistencyCheck.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolBtnConsistencyCheck.Name = "toolBtnConsistencyCheck";
            this.toolBtnConsistencyCheck.Size = new System.Drawing.Size(23, 28);
            this.toolBtnConsistencyCheck.Click += new System.EventHandler(this.menuConsistency_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new System.Drawing.Size(6, 31);
            // 
            // toolBtnSysStart
            // 
            this.toolBtnSysStart.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolBtnSysStart.Enabled = false;
            this.toolBtnSysStart.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolBtnSysStart.Name = "toolBtnSysStart";
            this.toolBtnSysStart.Size = new System.Drawing.Size(23, 28);
            this.toolBtnSysStart.Click += new System.EventHandler(this.menuCreateUploadSymbTab_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 31);
            // 
            // toolBtnToggleOnline
            // 
            this.toolBtnToggleOnline.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolBtnToggleOnline.Enabled = false;
            this.toolBtnToggleOnline.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolBtnToggleOnline.Name = "toolBtnToggleOnline";
            this.toolBtnToggleOnline.Size = new System.Drawing.Size(23, 28);
            this.toolBtnToggleOnline.Click += new System.EventHandler(this.menuToggleOnlinebetrieb_Click);
            // 
            // toolStripSignalOnline
            // 
            this.toolStripSignalOnline.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripSignalOnline.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripSignalOnline.Name = "toolStripSignalOnline";
            this.toolStripSignalOnline.Size = new System.Drawing.Size(0, 28);
            this.toolStripSignalOnline.Text = "toolStripLabel1";
            this.toolStripSignalOnline.Visible = false;
            // 
            // toolStripSignalOnlineEx
            // 
            this.toolStripSignalOnlineEx.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripSignalOnlineEx.Image = ((System.Drawing.Image)(resources.GetObject("toolStripSignalOnlineEx.Image")));
            this.toolStripSignalOnlineEx.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripSignalOnlineEx.Name = "toolStripSignalOnlineEx";
            this.toolStripSignalOnlineEx.Size = new System.Drawing.Size(20, 28);
            this.toolStripSignalOnlineEx.Text = "toolStripLabel1";
            this.toolStripSignalOnlineEx.Visible = false;
            // 
            // toolStripSignalOnlineEx1
            // 
            this.toolStripSignalOnlineEx1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripSignalOnlineEx1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripSignalOnlineEx1.Image")));
            this.toolStripSignalOnlineEx1.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripSignalOnlineEx1.Name = "toolStripSignalOnlineEx1";
            this.toolStripSignalOnlineEx1.Size = new System.Drawing.Size(16, 28);
            this.toolStripSignalOnlineEx1.Text = "toolStripLabel1";
            this.toolStripSignalOnlineEx1.Visible = false;
            // 
            // menuStripTop
            // 
            this.menuStripTop.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.menuStripTop.Location = new System.Drawing.Point(0, 0);
            this.menuStripTop.Name = "menuStripTop";
            this.menuStripTop.Size = new System.Drawing.Size(789, 24);
            this.menuStripTop.TabIndex = 0;
            this.menuStripTop.Text = "menuStripTop";
            // 
            // labelTestVersion
            // 
            this.labelTestVersion.BackColor = System.Drawing.Color.Fuchsia;
            this.labelTestVersion.Cursor = System.Windows.Forms.Cursors.Default;
            this.labelTestVersion.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.labelTestVersion.Location = new System.Drawing.Point(604, 24);
            this.labelTestVersion.Name = "labelTestVersion";
            this.labelTestVersion.Size = new System.Drawing.Size(700, 28);
            this.labelTestVersion.TabIndex = 3;
            this.labelTestVersion.Text = "====== TESTVERSION ======";
            this.labelTestVersion.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelTestVersion.Visible = false;
            // 
            // AppMainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(789, 507);
            this.Controls.Add(this.labelTestVersion);
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.menuStripTop);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStripTop;
            this.Name = "AppMainForm";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AppMainForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.AppMainForm_FormClosed);
            this.Load += new System.EventHandler(this.AppMainForm_Load);
            this.Resize += new System.EventHandler(this.AppMainForm_Resize);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }



        /// <summary>
        /// Ermittlung der verwendeten FBs und der benötigten Revisionen pro CPU-Station
        /// </summary>
        public partial class BuildProjectDependencies
        {
            #region MismatchVersion

            public partial class MismatchVersion
            {
                /// <summary>
                /// Per-station record: the station number, IP, CPU type and CPU version, plus a
                /// dictionary shaped like the result of the NotSupportedFBsAtCpu method, mapping
                /// library type to instance IDs.
                /// </summary>
                public UInt32 StationCPU { get; set; }
                public String IpCPU { get; set; }
                public String TypCPU { get; set; }
                public double VersionCPU { get; set; }

                /// <summary>
                /// Key: library FB type. Value: the instance IDs of that type at this station.
                /// </summary>
                public System.Collections.Generic.Dictionary<Int32, List<Int32>> NotSupportedFBsAtCpu { get; set; }
            }
            #endregion

            #region lokale Variable

            /// <summary>
            /// The plant passed to the constructor; it is read only while the tables are built.
            /// </summary>
            private Anlage m_oAnl = null;

            /// <summary>
            /// Liste der verschiedenen verwendeten FBs pro CPU
            /// </summary>
            private System.Collections.Generic.Dictionary<UInt32, Dictionary<Int32, List<Int32>>> m_tabTypUsedFBs = new System.Collections.Generic.Dictionary<UInt32, Dictionary<Int32, List<Int32>>>();

            /// <summary>
            /// Liste der Revisionen, die für die CPU benötigt werden
            /// </summary>
            private Dictionary<UInt32, ItemCPUsRevNumber> m_tabRevCpu = new Dictionary<uint, ItemCPUsRevNumber>();

            /// <summary>
            /// Liste der vorhandenen CPUs im Strukturbaum
            /// </summary>
            private List<CpuInfo> m_listCPUs = null;

            /// <summary>
            /// Verdrahtungsliste aller FBs im Projekt
            /// </summary>
            private AnlageFbCfg.EnumAllFbConnectionInProject m_oAllFbConnectionInProject = null;

            /// <summary>
            /// Liste der FB-Quell-Id auf die Station
            /// </summary>
            private Dictionary<UInt32, UInt32> m_tabFbQuelleToCpu = new Dictionary<uint, uint>();

            /// <summary>
            /// Alle verwendeten Inputs und Output vom FB mit verwendetem TASK
            /// </summary>
            private List<ItemPartsWithVersionNumber> m_listPartsWithRevisionNumber = new List<ItemPartsWithVersionNumber>();

            #endregion

            #region Konstruktor

            /// <summary>
            /// All dependency tables are built once in the constructor. Later changes to the Anlage
            /// are not reflected until a new instance is created.
            /// </summary>
            public BuildProjectDependencies(Anlage oAnl)
            {
                m_oAnl = oAnl;

                // Must run after m_oAnl is assigned, because BuildDependencies reads the FB
                // configuration and the FBs from it.
                BuildDependencies();
            }
            #endregion

            #region Build Dependencies

            /// <summary>
            /// Aufbau der Liste der verwendeten FBs pro CPU-Station
            /// </summary>
            protected void BuildDependencies()
            {
                // CPUs are ordered by station number, so ListCPUs always returns them in ascending
                // station order.
                m_listCPUs = HwInfo.CpuListe.OrderBy(x => x.Station).ToList();

                // Verdrahtung aller FBs aus der Anlage holen
                m_oAllFbConnectionInProject = m_oAnl.FbCfg.GetAllFbConnectionInProject();

                // Alle FBs holen
                List<CSaGPItemFunktionsbaustein> gpItems = m_oAnl.GetAllFbs();

                // Each FB adds to the tables of its own station. The order of gpItems only affects
                // the order of the instance lists and of the recorded parts.
                foreach (var item in gpItems)
                {
                    UInt32 uiIDStation = 0;

                    // The station lookup is cached per source ID, because many FBs share one
                    // source and the lookup through PM is done only once for each.
                    if (!m_tabFbQuelleToCpu.ContainsKey((uint)item.ID_Quelle))
                    {
                        uiIDStation = m_oAnl.FbCfg.PM.GetIdCPU((uint)item.ID_Quelle);

                        m_tabFbQuelleToCpu.Add((uint)item.ID_Quelle, uiIDStation);
                    }
                    else
                        uiIDStation = m_tabFbQuelleToCpu[(uint)item.ID_Quelle];

                    // A station ID of 0 means the source has no CPU. Such FBs appear in no table,
                    // so a later lookup by station never finds them.
                    if (uiIDStation == 0)
                        continue;

                    // Revisionstabelle vorbereiten
                    if (!m_tabRevCpu.ContainsKey(uiIDStation))
                        m_tabRevCpu.Add(uiIDStation, new ItemCPUsRevNumber() { FBs = 0.0, Inputs = 0.0, Outsputs = 0.0 });

                    // Liste von verwendeten Bibliotheksbausteinen, sortiert nach Station
                    if (!m_tabTypUsedFBs.ContainsKey(uiIDStation))
                        m_tabTypUsedFBs.Add(uiIDStation, new Dictionary<Int32, List<Int32>>());

                    // Liste von verwendeten Bibliotheksbausteinen, sortiert nach Station
                    if (!m_tabTypUsedFBs[uiIDStation].ContainsKey(item.IDBibFb))
                        m_tabTypUsedFBs[uiIDStation].Add(item.IDBibFb, new List<Int32>());

                    // One station can hold many instances of the same library type. Instance IDs
                    // are collected under that type, so a not-supported type later reports every
                    // instance at once.
                    m_tabTypUsedFBs[uiIDStation][item.IDBibFb].Add((Int32)item.ID);

                    // The library type's own revision; it later raises the station's FB revision
                    // and is recorded as the "FB" part.
                    string strRevString = FBCfgObjekte.GetRevisionFromFb(item.IDBibFb);

                    #region Suche Höchste Task-Revision

                    // An empty string is the starting value for the highest revision. The running
                    // maximum is kept as the string it was read from, not as a number.
                    String strFbTaskVersionHighest = "";
                    // Kept apart from the input maximum, because outputs feed the station's
                    // Outsputs value.
                    String strFbOutSetVersionHighest = "";

                    // The FB's connections keyed by pin name. With none, both maxima keep their
                    // start value, and only the FB's own revision is recorded.
                    System.Collections.Generic.Dictionary<String, UInt32> tabAllConnectionFromFb = m_oAllFbConnectionInProject.GetAllVerbindungenFromFB((UInt32)item.ID);

                    if ((tabAllConnectionFromFb != null) && (tabAllConnectionFromFb.Count > 0))
                    {
                        System.Collections.IDictionaryEnumerator et = tabAllConnectionFromFb.GetEnumerator();
                        while (et.MoveNext())
                        {
                            // The non-generic enumerator yields object keys; a key that is not a
                            // string is skipped.
                            string strKey = et.Key as String;
                            if (strKey != null)
                            {
                                // Connection keys are read as a direction letter followed by the
                                // pin index. For example "I3" is input 3 and "O12" is output 12.
                                // Any other first letter is skipped, and an empty key would throw
                                // here.
                                if (strKey[0] == 'I')
                                {
                                    // The pin index is the text after the direction letter; it
                                    // selects the revision of that input of the library type.
                                    Int32 iIndex = GpConvert.ToInt(strKey.Substring(1));

                                    String strVersion = FBCfgObjekte.GetRevisionInputFromFb(iIndex, item.IDBibFb);

                                    // The running maximum is parsed again from its string on every
                                    // pin.
                                    double dbTaskRev = GpConvert.ToDouble(strFbTaskVersionHighest);
                                    double dbFbRev = GpConvert.ToDouble(strVersion);

                                    // Only a strictly higher revision replaces the maximum.
                                    // Example: input revisions "2.1", "3.0" and "2.5" leave "3.0".
                                    if (dbFbRev > dbTaskRev)
                                        strFbTaskVersionHighest = strVersion;

                                    // Only pins with a positive revision are recorded per part.
                                    // Revision 0 or an unparsable revision adds nothing for
                                    // NotSupportedPartsCpu.
                                    if (dbFbRev > 0)
                                        m_listPartsWithRevisionNumber.Add(new ItemPartsWithVersionNumber() { CpuID = uiIDStation, FbID = (UInt32)item.ID, PlanID = (UInt32)item.ID_Quelle, Identification = strKey, VersionNumber = dbFbRev });
                                }
                                else if (strKey[0] == 'O')
                                {
                                    Int32 iIndex = GpConvert.ToInt(strKey.Substring(1));

                                    // Output revisions are looked up per output index, separately
                                    // from inputs.
                                    String strVersion = FBCfgObjekte.GetRevisionOutputFromFb(iIndex, item.IDBibFb);

                                    double dbOutputRev = GpConvert.ToDouble(strFbOutSetVersionHighest);
                                    double dbFbRev = GpConvert.ToDouble(strVersion);

                                    if (dbFbRev > dbOutputRev)
                                        strFbOutSetVersionHighest = strVersion;

                                    // Output pins are recorded with their own key, for example
                                    // "O12", so a part list can name the exact pin.
                                    if (dbFbRev > 0)
                                        m_listPartsWithRevisionNumber.Add(new ItemPartsWithVersionNumber() { CpuID = uiIDStation, FbID = (UInt32)item.ID, PlanID = (UInt32)item.ID_Quelle, Identification = strKey, VersionNumber =  dbFbRev } );
                                }
                            }
                        }
                    }
                    #endregion

                    // This is a reference to the station's entry, so the assignments below update
                    // m_tabRevCpu in place.
                    ItemCPUsRevNumber actRevCpu = m_tabRevCpu[uiIDStation];

                    // The station value is only ever raised, so after all FBs it holds the maximum
                    // over the station. Example: FBs with revisions 1.2, 2.0 and 1.5 leave FBs at
                    // 2.0.
                    double dbRevFbDone = actRevCpu.FBs;
                    double dbRevFbNow = GpConvert.ToDouble(strRevString);

                    if (dbRevFbNow > dbRevFbDone)
                        actRevCpu.FBs = GpConvert.ToDouble(strRevString);

                    // The FB itself is recorded as a part with the identification "FB", next to
                    // its "I"/"O" pins.
                    if (dbRevFbNow > 0)
                        m_listPartsWithRevisionNumber.Add(new ItemPartsWithVersionNumber() { CpuID = uiIDStation, FbID = (UInt32)item.ID, PlanID = (UInt32)item.ID_Quelle, Identification = "FB", VersionNumber = dbRevFbNow });

                    double dbRevInputDone = actRevCpu.Inputs;
                    double dbRevInputNow = GpConvert.ToDouble(strFbTaskVersionHighest);

                    // The input maximum of this FB raises the station's Inputs value in the same
                    // way.
                    if (dbRevInputNow > dbRevInputDone)
                        actRevCpu.Inputs = GpConvert.ToDouble(strFbTaskVersionHighest);


                    double dbRevOutputDone = actRevCpu.Outsputs;
                    double dbRevOutputNow = GpConvert.ToDouble(strFbOutSetVersionHighest);

                    // The output maximum of this FB raises the station's Outsputs value in the
                    // same way.
                    if (dbRevOutputNow > dbRevOutputDone)
                        actRevCpu.Outsputs = GpConvert.ToDouble(strFbOutSetVersionHighest);
                }

            }
            #endregion

            #region Methoden
            /// <summary>
            /// Aus dem CPU-Typ wird die 1. Revision der zugehörigen CPU ausgewertet
            /// </summary>
            public static UInt32 GetFirstRevFromCpuTyp(String strGeraetetyp)
            {
                UInt32 uiRevCpu = 0;

                int iDummyI, iDummyJ, iDummyK;

                // Only the return value is used; the three out values are discarded. If no default
                // revision is found, the method returns 0.
                Int32? iCpuVersion = FBCfgObjekte.GetDefaultRevCPU(out iDummyI, out iDummyJ, out iDummyK, strGeraetetyp);

                if (iCpuVersion.HasValue && iCpuVersion.HasValue)
                    uiRevCpu = (UInt32)iCpuVersion.Value;

                return uiRevCpu;
            }

            /// <summary>
            /// Versionsvergleich
            /// </summary>
            public static Int32 CompareVersion(double dbFwVersion1, double dbFwVersion2)
            {
                // Both versions are scaled by 10^7 and rounded to whole numbers so that float
                // noise does not count as a difference. For example, 2.1000000001 and 2.1 both
                // become 21000000 and compare equal. Precision beyond seven decimal places is
                // ignored, and Convert.ToUInt64 throws on negative or NaN input.
                UInt64 ddFw1 = Convert.ToUInt64(dbFwVersion1 * 10000000.0);
                UInt64 ddFw2 = Convert.ToUInt64(dbFwVersion2 * 10000000.0);

                // Returns only the sign of the difference, which callers test with > 0 or < 0.
                if (ddFw1 > ddFw2)
                    return 1;
                else if (ddFw1 < ddFw2)
                    return -1;
                else
                    return 0;
            }


            /// <summary>
            /// Returns the highest of the FB, input and output revisions for the station, and 0 if
            /// all of them are 0. If the station is not in TabRevCpu, for example because it has no
            /// FBs, the indexer throws KeyNotFoundException.
            /// </summary>
            public double GetNecessaryCpuVersionFromProjectConfiguration(UInt32 uiID)
            {
                // Starting at 0 means a station whose three values are all 0 or below returns 0.
                double dbMinCpuVersion = 0;

                // Example: FBs 2.0, Inputs 2.3 and Outsputs 1.8 give 2.3.
                double dbFBVersion = TabRevCpu[uiID].FBs;

                if (dbFBVersion > dbMinCpuVersion)
                    dbMinCpuVersion = dbFBVersion;

                double dbInputVersion = TabRevCpu[uiID].Inputs;

                if (dbInputVersion > dbMinCpuVersion)
                    dbMinCpuVersion = dbInputVersion;

                double dbOutputVersion = TabRevCpu[uiID].Outsputs;

                if (dbOutputVersion > dbMinCpuVersion)
                    dbMinCpuVersion = dbOutputVersion;

                return dbMinCpuVersion;
            }

            /// <summary>
            /// Returns each library type used at the station that the CPU type does not support,
            /// together with all instance IDs of that type. The result is empty, not null, when
            /// nothing matches, when the station is unknown, or when no list of unsupported FBs
            /// exists.
            /// </summary>
            public Dictionary<Int32, List<Int32>> NotSupportedFBsAtCpu(UInt32 uiID, string strCpuTyp)
            {
                Dictionary<Int32, List<Int32>> tabMismatched = new Dictionary<Int32, List<Int32>>();

                // Only the keys of this table are used; its values are ignored.
                Dictionary<Int32, Object> tabNotSupportedFBs = FBCfgObjekte.GetNotSupportedFBs(strCpuTyp);

                if (tabNotSupportedFBs != null)
                {
                    // FB-Bibliothekstyp, Liste der FB-IDs
                    if (m_tabTypUsedFBs.ContainsKey(uiID))
                    {
                        // Liste der FBs,  an der Station wird verwendet
                        Dictionary<Int32, List<Int32>> tabFBs = m_tabTypUsedFBs[uiID];

                        if (tabFBs != null)
                        {
                            foreach (Int32 iKeyFB in tabFBs.Keys)
                            {
                                // A type is matched by its library ID; every instance of that type
                                // at the station is reported.
                                if (tabNotSupportedFBs.ContainsKey(iKeyFB))
                                {
                                    if (!tabMismatched.ContainsKey(iKeyFB))
                                        tabMismatched.Add(iKeyFB, new List<Int32>());

                                    // Keys come from a dictionary, so each type is added once and
                                    // its list is never appended twice.
                                    tabMismatched[iKeyFB].AddRange(tabFBs[iKeyFB]);
                                }
                            }
                        }
                    }
                }

                return tabMismatched;
            }
            /// <summary>
            /// Collects new items built from the parts recorded for the station: its FB entries and
            /// its input and output pins, in the order they were recorded. An unknown station gives
            /// an empty list.
            /// </summary>
            public List<ItemPartsWithVersionNumber> NotSupportedPartsCpu(UInt32 uiID, double dbStartVersion, double dbEndVersion = Double.NaN)
            {
                List<ItemPartsWithVersionNumber> lstParts = new List<ItemPartsWithVersionNumber>();

                // With no recorded parts, the empty list is returned.
                if ((m_listPartsWithRevisionNumber != null) && (m_listPartsWithRevisionNumber.Count > 0))
                {
                    foreach (ItemPartsWithVersionNumber item in m_listPartsWithRevisionNumber)
                    {
                        if (item.CpuID == uiID)
                        {
                            // The start version is exclusive, so only parts that need strictly
                            // more than dbStartVersion are returned. With the default NaN end
                            // version there is no upper bound. Otherwise the end version is
                            // exclusive as well: with start 2.0 and end 3.0, a part at 2.5 is
                            // listed but parts at 2.0 and 3.0 are not.
                            if (CompareVersion(item.VersionNumber,  dbStartVersion) > 0)
                            {
                                if (Double.IsNaN(dbEndVersion))
                                    lstParts.Add(new ItemPartsWithVersionNumber(item));
                                else
                                {
                                    if (CompareVersion(item.VersionNumber, dbEndVersion) < 0)
                                        lstParts.Add(new ItemPartsWithVersionNumber(item));
                                }
                            }
                        }
                    }
                }

                return lstParts;
            }
            #endregion

            #region Eigenschaften
            /// <summary>
            /// These properties return the internal collections themselves. A caller that changes
            /// them changes what this instance's methods return;
            /// GetNecessaryCpuVersionFromProjectConfiguration reads TabRevCpu, for example.
            /// </summary>
            public List<CpuInfo> ListCPUs
            {
                get { return m_listCPUs; }
            }

            public Dictionary<uint, Dictionary<int, List<int>>> TabTypUsedFBs
            {
                get { return m_tabTypUsedFBs; }
            }

            public Dictionary<uint, ItemCPUsRevNumber> TabRevCpu
            {
                get { return m_tabRevCpu; }
            }
            #endregion
        }
    }
}
