using System.Windows.Forms;
using IXRIRIO.MSGrid;

namespace IXRIRIO.GrafPro.FrmBacnetTyp
{
    partial class FrmRefModbusAllgm
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.cmsGrid = new IXRIRIO.MSGrid.CMSGrid();
            this.SuspendLayout();
            // 
            // cmsGrid
            // 
            this.cmsGrid.AllowDrop = true;
            this.cmsGrid.alternateRowBackColor = System.Drawing.Color.Gainsboro;
            this.cmsGrid.BackColor = System.Drawing.Color.Gainsboro;
            this.cmsGrid.columnHeaderHeight = 22;
            this.cmsGrid.columnHeaders = ((IXRIRIO.MSGrid.CNotifyList<CGridColumnHeader>)(new IXRIRIO.MSGrid.CNotifyList<CGridColumnHeader>()));
            this.cmsGrid.Cursor = System.Windows.Forms.Cursors.SizeAll;
            this.cmsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cmsGrid.drawBorder = false;
            this.cmsGrid.focusedCellPosition = new System.Drawing.Point(-1, -1);
            this.cmsGrid.gridState = new IXRIRIO.MSGrid.CMSGridState();
            this.cmsGrid.highlightColor = System.Drawing.SystemColors.Highlight;
            this.cmsGrid.highlightTextColor = System.Drawing.SystemColors.HighlightText;
            this.cmsGrid.Location = new System.Drawing.Point(0, 0);
            this.cmsGrid.multiselect = false;
            this.cmsGrid.Name = "cmsGrid";
            this.cmsGrid.rowBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(255)))));
            this.cmsGrid.rowHeadersWidth = 30;
            this.cmsGrid.rowHeight = 22;
            this.cmsGrid.rows = ((IXRIRIO.MSGrid.CNotifyList<CGridRow>)(new IXRIRIO.MSGrid.CNotifyList<CGridRow>()));
            this.cmsGrid.selectedRow = null;
            this.cmsGrid.selectedRowIndex = -1;
            this.cmsGrid.selectedRowIndexes = ((IXRIRIO.MSGrid.CNotifyList<int>)(new IXRIRIO.MSGrid.CNotifyList<int>()));
            this.cmsGrid.selectedRows = ((IXRIRIO.MSGrid.CNotifyList<CGridRow>)(new IXRIRIO.MSGrid.CNotifyList<CGridRow>()));
            this.cmsGrid.Size = new System.Drawing.Size(784, 383);
            this.cmsGrid.TabIndex = 2;
            this.cmsGrid.Text = "cmsGrid";
            this.cmsGrid.textFormatFlags = System.Windows.Forms.TextFormatFlags.Default;
            this.cmsGrid.toolTip = null;
            this.cmsGrid.toolTipText = "";
            this.cmsGrid.endCellEdit += new System.ComponentModel.CancelEventHandler(this.cmsGrid_endCellEdit);
            this.cmsGrid.editControlCreated += new IXRIRIO.MSGrid.CMSGrid.CControlCreatedEventHandler(this.cmsGrid_editControlCreated);
            this.cmsGrid.MouseDoubleClick +=new MouseEventHandler(this.cmsGrid_MouseDoubleClick);
            this.cmsGrid.cellValueChanged +=new System.ComponentModel.CancelEventHandler(this.cmsGrid_cellValueChanged);
            this.cmsGrid.MouseUp += new System.Windows.Forms.MouseEventHandler(this.cmsGrid_MouseUp);
            this.cmsGrid.MouseMove += new System.Windows.Forms.MouseEventHandler(this.cmsGrid_MouseMove);
            this.cmsGrid.CursorChanged += new System.EventHandler(this.cmsGrid_CursorChanged);
            // 
            // FrmRefModbusAllgm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(784, 383);
            this.Controls.Add(this.cmsGrid);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "FrmRefModbusAllgm";
            this.ShowInTaskbar = false;
            this.Text = "FrmRefModbusAllgm";
            this.Load += new System.EventHandler(this.FrmRefModbusAllgm_Load);
            this.ResumeLayout(false);
        }

        #endregion

        private CMSGrid cmsGrid;

    }
}
