/*
 * Shows project information as name/value rows in a grid. The caller sets InfoString before the
 * form loads, and the string is split on CRLF into a property list. Load builds an SaProjektInfo
 * from that list and fills the grid, and the ProjektInfo property hands the object back. With an
 * empty list, Load returns at once: ProjektInfo stays null and the captions and grid keep their
 * designer state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.MSGrid;

namespace GrafPro2
{
    public class FormProjektInfo : Form
    {
        /// <summary>
        /// ProjektInfo Daten
        /// </summary>
        SaProjektInfo m_ProjektInfo;

        private Button btnOK;
        private Button btnCancel;
        private CMSGrid cmsGrid1;

        /// <summary>
        /// Property List
        /// </summary>
        SaPropertyList m_pList = new SaPropertyList();

        private System.ComponentModel.IContainer components = null;

        public FormProjektInfo()
        {
            InitializeComponent();
        }

        private void FormProjektInfo_Load(object sender, EventArgs e)
        {
            // Wurde überhaupt eine Info übergeben?
            if (m_pList.Count == 0) return;

            // Create new ProjektInfo
            m_ProjektInfo = new SaProjektInfo();

            // Properties übergeben
            m_ProjektInfo.InitEigenschaften(m_pList);

            // Translate
            this.Text = LangUtils.Translate("GrafPro.FormProjektInfo");
            // Only Cancel is translated; OK keeps its designer text.
            btnCancel.Text = LangUtils.Translate("GrafPro.FormProjektInfo.btnCancel");

            // FillGrid
            cmsGrid1.beginUpdate();
            MsGridUtils.SetDefault(cmsGrid1);
            MsGridUtils.Clear(cmsGrid1);
            MsGridUtils.Alternate(cmsGrid1, false);

            // linke Spalte Überschrift
            cmsGrid1.Text = LangUtils.Translate("m_ctrl_EA_Bezeichnung");
            // The row headers hold the property names and get 150. The value column starts at 300
            // and optimizeColumnWidths may widen it up to 500.
            cmsGrid1.rowHeadersWidth = 150;

            // rechte Spalte Überschrift
            int column = MsGridUtils.AddHeader(cmsGrid1, LangUtils.Translate("m_ctrl_EA_Wert"), 300);
            cmsGrid1.columnHeaders[column].minWidth = 300;
            cmsGrid1.columnHeaders[column].maxWidth = 500;

            // SetRO runs after Fill so that it covers the rows just added.
            MsGridUtils.Fill(cmsGrid1, m_pList, true);
            MsGridUtils.SetRO(cmsGrid1);

            cmsGrid1.optimizeColumnWidths();
            cmsGrid1.endUpdate();
        }

        /// <summary>
        /// String aus PropertyListe ergänzen
        /// </summary>
        public string InfoString
        {
            // A null or empty value is ignored and the earlier list is kept. A non-empty value
            // replaces the list rather than adding to it.
            set
            {
                if (value != null && value.Length > 0) m_pList = new SaPropertyList(value, "\r\n");
            }
        }

        /// <summary>
        /// Liefert ProjektInfo Daten
        /// </summary>
        public SaProjektInfo ProjektInfo
        {
            // This is null until Load has run with a non-empty list.
            get { return m_ProjektInfo; }
        }

        /// <summary>
        /// OK Button gedrückt
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Zurück Button gedrückt
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Clean up any resources being used.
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
        /// Cancel carries DialogResult.Cancel and is the form's CancelButton, so Escape closes with
        /// Cancel; OK is the AcceptButton for Enter. ControlBox is off, so there is no title-bar
        /// close box.
        /// </summary>
        private void InitializeComponent()
        {
            IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridColumnHeader> cNotifyList1 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridColumnHeader>();
            IXRIRIO.MSGrid.CMSGridState cmsGridState1 = new IXRIRIO.MSGrid.CMSGridState();
            IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow> cNotifyList2 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow>();
            IXRIRIO.MSGrid.CNotifyList<int> cNotifyList3 = new IXRIRIO.MSGrid.CNotifyList<int>();
            IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow> cNotifyList4 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow>();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.cmsGrid1 = new IXRIRIO.MSGrid.CMSGrid();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(165, 509);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(259, 509);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Zurück";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // cmsGrid1
            // 
            this.cmsGrid1.AllowDrop = true;
            this.cmsGrid1.alternateRowBackColor = System.Drawing.Color.FromArgb(225, 225, 255);
            this.cmsGrid1.BackColor = System.Drawing.SystemColors.Info;
            this.cmsGrid1.columnHeaderHeight = 20;
            this.cmsGrid1.columnHeaders = cNotifyList1;
            this.cmsGrid1.Dock = System.Windows.Forms.DockStyle.Top;
            this.cmsGrid1.drawBorder = true;
            this.cmsGrid1.focusedCellPosition = new System.Drawing.Point(-1, -1);
            this.cmsGrid1.gridState = cmsGridState1;
            this.cmsGrid1.highlightColor = System.Drawing.SystemColors.Highlight;
            this.cmsGrid1.highlightTextColor = System.Drawing.SystemColors.HighlightText;
            this.cmsGrid1.Location = new System.Drawing.Point(0, 0);
            this.cmsGrid1.multiselect = false;
            this.cmsGrid1.Name = "cmsGrid1";
            this.cmsGrid1.rowBackColor = System.Drawing.Color.FromArgb(225, 225, 255);
            this.cmsGrid1.rowHeadersWidth = 30;
            this.cmsGrid1.rowHeight = 24;
            this.cmsGrid1.rows = cNotifyList2;
            this.cmsGrid1.selectedRow = null;
            this.cmsGrid1.selectedRowIndex = -1;
            this.cmsGrid1.selectedRowIndexes = cNotifyList3;
            this.cmsGrid1.selectedRows = cNotifyList4;
            this.cmsGrid1.Size = new System.Drawing.Size(478, 503);
            this.cmsGrid1.TabIndex = 0;
            this.cmsGrid1.Text = "cmsGrid1";
            this.cmsGrid1.textFormatFlags = System.Windows.Forms.TextFormatFlags.Default;
            this.cmsGrid1.toolTip = null;
            this.cmsGrid1.toolTipText = "";
            // 
            // FormProjektInfo
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(478, 544);
            this.ControlBox = false;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.cmsGrid1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormProjektInfo";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "FormProjektInfo";
            this.Load += new System.EventHandler(this.FormProjektInfo_Load);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
