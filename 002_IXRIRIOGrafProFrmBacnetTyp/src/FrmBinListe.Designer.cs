using IXRIRIO.MSGrid;
namespace IXRIRIO.GrafPro.FrmBacnetTyp
{
	partial class FrmBinListe
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			CNotifyList<CGridColumnHeader> cmsGrid_columnHeaders = new CNotifyList<CGridColumnHeader>();
			CMSGridState cmsGrid_gridState = new CMSGridState();
			CNotifyList<CGridRow> cmsGrid_rows = new CNotifyList<CGridRow>();
			CNotifyList<int> cmsGrid_selectedRowIndexes = new CNotifyList<int>();
			CNotifyList<CGridRow> cmsGrid_selectedRows = new CNotifyList<CGridRow>();
			this.cmsGrid = new CMSGrid();
			this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.toolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.contextMenuStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// cmsGrid
			// 
			this.cmsGrid.AllowDrop = true;
			this.cmsGrid.alternateRowBackColor = System.Drawing.Color.Gainsboro;
			this.cmsGrid.BackColor = System.Drawing.Color.Gainsboro;
			this.cmsGrid.columnHeaderHeight = 22;
			this.cmsGrid.columnHeaders = cmsGrid_columnHeaders;
			this.cmsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cmsGrid.drawBorder = false;
			this.cmsGrid.focusedCellPosition = new System.Drawing.Point(-1, -1);
			this.cmsGrid.gridState = cmsGrid_gridState;
			this.cmsGrid.highlightColor = System.Drawing.SystemColors.Highlight;
			this.cmsGrid.highlightTextColor = System.Drawing.SystemColors.HighlightText;
			this.cmsGrid.Location = new System.Drawing.Point(0, 0);
			this.cmsGrid.multiselect = false;
			this.cmsGrid.Name = "cmsGrid";
			this.cmsGrid.rowBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(255)))));
			this.cmsGrid.rowHeadersWidth = 30;
			this.cmsGrid.rowHeight = 22;
			this.cmsGrid.rows = cmsGrid_rows;
			this.cmsGrid.selectedRow = null;
			this.cmsGrid.selectedRowIndex = -1;
			this.cmsGrid.selectedRowIndexes = cmsGrid_selectedRowIndexes;
			this.cmsGrid.selectedRows = cmsGrid_selectedRows;
			this.cmsGrid.Size = new System.Drawing.Size(784, 383);
			this.cmsGrid.TabIndex = 2;
			this.cmsGrid.Text = "cmsGrid";
			this.cmsGrid.textFormatFlags = System.Windows.Forms.TextFormatFlags.Default;
			this.cmsGrid.toolTip = null;
			this.cmsGrid.toolTipText = "";
			this.cmsGrid.endCellEdit += new System.ComponentModel.CancelEventHandler(this.cmsGrid_endCellEdit);
			this.cmsGrid.editControlCreated += new IXRIRIO.MSGrid.CMSGrid.CControlCreatedEventHandler(this.cmsGrid_editControlCreated);
			this.cmsGrid.MouseUp += new System.Windows.Forms.MouseEventHandler(this.cmsGrid_MouseUp);
			// 
			// contextMenuStrip
			// 
			this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem});
			this.contextMenuStrip.Name = "contextMenuStrip_EditPara";
			this.contextMenuStrip.Size = new System.Drawing.Size(169, 26);
			// 
			// toolStripMenuItem
			// 
			this.toolStripMenuItem.Name = "toolStripMenuItem";
			this.toolStripMenuItem.Size = new System.Drawing.Size(168, 22);
			this.toolStripMenuItem.Text = "toolStripMenuItem1";
			// 
			// FrmBinListe
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.ClientSize = new System.Drawing.Size(784, 383);
			this.Controls.Add(this.cmsGrid);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "FrmBinListe";
			this.ShowInTaskbar = false;
			this.Text = "FrmDpAllgm";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmBinListe_FormClosed);
			this.Load += new System.EventHandler(this.FrmBinListe_Load);
			this.contextMenuStrip.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private CMSGrid cmsGrid;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem;
	}
}
