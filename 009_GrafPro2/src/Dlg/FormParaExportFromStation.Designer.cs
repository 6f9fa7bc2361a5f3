using System.Drawing;
using System.Windows.Forms;
using IXRIRIO.MSGrid;

namespace GrafPro2.Dlg
{
    partial class FormParaExportFromStation
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Bereinigen aller verwendeten Ressourcen.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridColumnHeader> cNotifyList1 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridColumnHeader>();
			IXRIRIO.MSGrid.CMSGridState cmsgridState1 = new IXRIRIO.MSGrid.CMSGridState();
			IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow> cNotifyList2 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow>();
			IXRIRIO.MSGrid.CNotifyList<int> cNotifyList3 = new IXRIRIO.MSGrid.CNotifyList<int>();
			IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow> cNotifyList4 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow>();
			this.cmsGrid = new IXRIRIO.MSGrid.CMSGrid();
			this.btnParaExport = new System.Windows.Forms.Button();
			this.timObserveCancelBtn = new System.Windows.Forms.Timer(this.components);
			this.statusStrip = new System.Windows.Forms.StatusStrip();
			this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
			this.toolStripElapsedUpdateTime = new System.Windows.Forms.ToolStripStatusLabel();
			this.btnClose = new System.Windows.Forms.Button();
			this.timElapsedUpdateTime = new System.Windows.Forms.Timer(this.components);
			this.btnParaExportSingleStation = new System.Windows.Forms.Button();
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
			this.cmsGrid.gridState = cmsgridState1;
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
			// btnParaExport
			// 
			this.btnParaExport.Location = new System.Drawing.Point(701, 555);
			this.btnParaExport.Name = "btnParaExport";
			this.btnParaExport.Size = new System.Drawing.Size(298, 26);
			this.btnParaExport.TabIndex = 3;
			this.btnParaExport.Text = "Parameter exportieren";
			this.btnParaExport.UseVisualStyleBackColor = true;
			this.btnParaExport.Click += new System.EventHandler(this.btnParaExport_Click);
			// 
			// timObserveCancelBtn
			// 
			this.timObserveCancelBtn.Interval = 500;
			this.timObserveCancelBtn.Tick += new System.EventHandler(this.timObserveCancelBtn_Tick);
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
			// btnParaExportSingleStation
			// 
			this.btnParaExportSingleStation.Location = new System.Drawing.Point(397, 555);
			this.btnParaExportSingleStation.Name = "btnParaExportSingleStation";
			this.btnParaExportSingleStation.Size = new System.Drawing.Size(298, 26);
			this.btnParaExportSingleStation.TabIndex = 20;
			this.btnParaExportSingleStation.Text = "Parameter einer Station exportieren";
			this.btnParaExportSingleStation.UseVisualStyleBackColor = true;
			this.btnParaExportSingleStation.Click += new System.EventHandler(this.btnParaExportSingleStation_Click);
			// 
			// FormParaExportFromStation
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.ClientSize = new System.Drawing.Size(1140, 613);
			this.Controls.Add(this.btnParaExportSingleStation);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.statusStrip);
			this.Controls.Add(this.btnParaExport);
			this.Controls.Add(this.cmsGrid);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormParaExportFromStation";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "FormParameterExport";
			this.Load += new System.EventHandler(this.FormParaExportFromStation_Load);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormParaExportFromStation_FormClosed);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormParaExportFromStation_FormClosing);
			this.statusStrip.ResumeLayout(false);
			this.statusStrip.PerformLayout();
			this.ResumeLayout(false);

        }

        #endregion

        private IXRIRIO.MSGrid.CMSGrid cmsGrid;
        private System.Windows.Forms.Button btnParaExport;
        private System.Windows.Forms.Timer timObserveCancelBtn;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.ToolStripStatusLabel toolStripElapsedUpdateTime;
        private System.Windows.Forms.Timer timElapsedUpdateTime;
        private System.Windows.Forms.Button btnParaExportSingleStation;

        #region Threadsave Variables and Classes 

        /// <summary>
        /// Laufzeitdaten einer Zeile im Grid
        /// </summary>
        internal class RowInfoFwUpdate : RowInfo
        {
            public int m_iRevNumber = -1;

            internal RowInfoFwUpdate(uint uiStation, CGridRow row, bool enabled, int iWait)
                : base(uiStation, row, enabled, iWait)
            {
            }

            internal int RevNumber
            {
                get { return m_iRevNumber; }
                set { m_iRevNumber = value; }
            }
        }//class RowInfoFwUpdate

		/// <summary>
		/// Thread-Save Variablen
		/// </summary>
		public class ThreadSafeVariablen
		{
			protected uint				m_uiUploadCount			= 0;
			protected bool				m_bClose				= false;
            protected bool              m_bAbortDone            = false;

            // Verhindert das Schliessen von FormUploadFirmware, wenn ein Internal-Error (Exception)
            // bei der Prüfung, ob sich noch ein Client im Update befindet auftritt
            protected uint				m_uiCntCheckThreads			= 0;	

			protected System.Collections.Hashtable	m_tabActiveUpdates	= null;
            protected bool              m_bFlagParaExportActiv = false;

            /// <summary>
            /// Konstruktor
            /// </summary>
            public ThreadSafeVariablen()
            {
                m_tabActiveUpdates   = new System.Collections.Hashtable();
                m_uiUploadCount      = 0;
                m_bClose             = false;
            }

            public bool FlagParaExportAktiv
            {
                get
                {
                    bool ret = false;
                    lock (this)
                    {
                        ret = m_bFlagParaExportActiv;
                    }//lock

                    return ret;
                }//get

                set
                {
                    lock(this)
                    {
                        m_bFlagParaExportActiv = value;
                    }//lock
                }//set
            }

			public void UploadCounterIncrement()
			{
				lock(this)
				{
					m_uiUploadCount++;
				}
			}//UploadCounter_Increment

			public void UploadCounterDecrement()
			{
				lock(this)
				{
					m_uiUploadCount--;
				}
			}//UploadCounter_Decrement

			public uint UploadCounterValue()
			{
				uint	ret = 0;
				lock(this)
				{
					ret = m_uiUploadCount;
				}

				return ret;
			}//UploadCounter_Value

			public void SetFlagClose(bool bVal)
			{
				lock(this)
				{
					m_bClose = bVal;
				}
			}//SetFlagClose

			public bool GetFlagClose()
			{
				bool	ret = false;
				lock(this)
				{
					ret = m_bClose;
				}
			
				return ret;
			}//GetFlagClose

            public void SetAbortDone(bool bVal)
            {
                lock (this)
                {
                    m_bAbortDone = bVal;
                }
            }//SetAbortDone

            public bool GetFlagAbortDone()
            {
                bool ret = false;
                lock (this)
                {
                    ret = m_bAbortDone;
                }

                return ret;
            }//GetFlagAbortDone

            public void CheckThreadsIncrement()
            {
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

            public uint CheckThreadsValue()
            {
                uint ret = 0;
                lock (this)
                {
                    ret = m_uiCntCheckThreads;
                }

                return ret;
            }
                        
            // ===========================
            public void ActiveUpdatesIncrement(uint uiStation)
			{
				lock(this)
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

			public uint ActiveUpdatesValue()
			{
				uint	ret = 0;
				lock (this)
				{
					ret = (uint)m_tabActiveUpdates.Count;
				}

				return ret;
			}

			public System.Collections.Hashtable TabActiveUpdates()
			{
				System.Collections.Hashtable ret = null;

				lock (this)
				{
					ret = m_tabActiveUpdates.Clone() as System.Collections.Hashtable;
				}

				return ret;
			}
            // ===========================

        }//class ThreadSafeVariablen

        /// <summary>
        /// Klasse mit Daten die an Thread übergeben werden
        /// </summary>
        public class ThrdData
        {
            protected string m_strUnixTimeStampModul = "";
            protected uint   m_uiLogAdr              = 0;
            protected string m_strIpAdr              = "";
            protected string m_strPathParaExport     = "";

            protected object m_dgNotify              = null;

            protected GProHwUtils.UploadViaFtp.Helper.CpuProperties.Data m_oCpuPropData = new GProHwUtils.UploadViaFtp.Helper.CpuProperties.Data();

            public ThrdData(string strUnixTimeStampModul, uint uiLogAdr, string strIpAdr, string strPathParaExport, object dgNotify)
            {
                m_strUnixTimeStampModul = strUnixTimeStampModul;
                m_uiLogAdr = uiLogAdr;
                m_strIpAdr = strIpAdr;
                m_strPathParaExport = strPathParaExport;
                m_dgNotify = dgNotify;

                m_oCpuPropData.IpAdresse = strIpAdr;
            }

            #region Property

            public string UnixTimeStampModul
            {
                get { return m_strUnixTimeStampModul; }
            }
            

            public uint LogAdr
            {
                get { return m_uiLogAdr; }
            }

            public string IpAdr
            {
                get { return m_strIpAdr; }
                set { m_strIpAdr = value; }
            }

            public string PathParaExport
            {
                get { return m_strPathParaExport; }
            }

            public OnCallNotify DgCallCompleteNotify
            {
                get { return (OnCallNotify)m_dgNotify; }
            }

            public OnCheckFirmwareUpdateActive DgCallCheckFWUpdateNotify
            {
                get { return (OnCheckFirmwareUpdateActive)m_dgNotify; }
            }

            public GProHwUtils.UploadViaFtp.Helper.CpuProperties.Data CpuPropData
            {
                get { return m_oCpuPropData; }
            }

            #endregion

            public enum Result
            {
                ERR = 0,
                LOAD_SYMTAB = 1,
                LOAD_DYNSYMTAB = 2,
                ANALYZE_SYMTAB,
                REQUEST_PARA,
                WRITE_FILE,
                OK,
                ABORT,
            };

        }//ThreadData       

        public delegate void OnCallNotify(string strUnixTimeStampModul, uint uiLogAdr, string strIpAdr, ThrdData.Result res, object oError);

        public delegate void OnCheckFirmwareUpdateActive(uint uiLogAdr, string strIpAdr, ThrdData.Result res);

        /// <summary>
        /// delegate zum Ausführung einer Methode im Haupfthread
        /// </summary>
        public delegate void OnWaitAllThreadsTerminate();

        #endregion

    }// class FormParaExportFromStation
}
