using System;
using IXRIRIO;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.Format;

namespace GrafPro2
{
   partial class FormTimeoutDlg
   {
      private System.ComponentModel.IContainer components = null; // Erforderliche Designervariable.

      #region Dispose

      // Die verwendeten Ressourcen bereinigen.
      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      #endregion Dispose

      #region Vom Windows Form-Designer generierter Code

      // Erforderliche Methode fuer die Designerunterstuetzung. Der Inhalt der Methode darf nicht veraendert werden.
      private void InitializeComponent()
      {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormTimeoutDlg));
			this.cmsGrid = new IXRIRIO.MSGrid.CMSGrid();
			this.m_ctrlOKButton = new System.Windows.Forms.Button();
			this.m_ctrlCancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// cmsGrid
			// 
			this.cmsGrid.alternateRowBackColor = System.Drawing.Color.Gainsboro;
			this.cmsGrid.BackColor = System.Drawing.Color.Gainsboro;
			this.cmsGrid.columnHeaderHeight = 22;
			this.cmsGrid.columnHeaders = ((IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridColumnHeader>)(new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridColumnHeader>()));
			this.cmsGrid.Cursor = System.Windows.Forms.Cursors.Default;
			this.cmsGrid.drawBorder = true;
			this.cmsGrid.focusedCellPosition = new System.Drawing.Point(-1, -1);
			this.cmsGrid.gridState = ((IXRIRIO.MSGrid.CMSGridState)(new IXRIRIO.MSGrid.CMSGridState()));
			this.cmsGrid.highlightColor = System.Drawing.SystemColors.Highlight;
			this.cmsGrid.highlightTextColor = System.Drawing.SystemColors.HighlightText;
			this.cmsGrid.Location = new System.Drawing.Point(12, 12);
			this.cmsGrid.multiselect = false;
			this.cmsGrid.Name = "cmsGrid";
			this.cmsGrid.rowBackColor = System.Drawing.Color.Gainsboro;
			this.cmsGrid.rowHeadersWidth = 30;
			this.cmsGrid.rowHeight = 22;
			this.cmsGrid.rows = ((IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow>)(new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow>()));
			this.cmsGrid.selectedRow = null;
			this.cmsGrid.selectedRowIndex = -1;
			this.cmsGrid.selectedRowIndexes = ((IXRIRIO.MSGrid.CNotifyList<int>)(new IXRIRIO.MSGrid.CNotifyList<int>()));
			this.cmsGrid.selectedRows = ((IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow>)(new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow>()));
			this.cmsGrid.Size = new System.Drawing.Size(392, 488);
			this.cmsGrid.TabIndex = 0;
			this.cmsGrid.TabStop = false;
			this.cmsGrid.textFormatFlags = System.Windows.Forms.TextFormatFlags.Default;
			this.cmsGrid.toolTip = null;
			this.cmsGrid.toolTipText = "";
			this.cmsGrid.editControlCreated += new IXRIRIO.MSGrid.CMSGrid.CControlCreatedEventHandler(this.cmsGrid_editControlCreated);
			this.cmsGrid.endCellEdit += new System.ComponentModel.CancelEventHandler(this.cmsGrid_endCellEdit);
			// 
			// m_ctrlOKButton
			// 
			this.m_ctrlOKButton.Enabled = false;
			this.m_ctrlOKButton.Location = new System.Drawing.Point(225, 506);
			this.m_ctrlOKButton.Name = "m_ctrlOKButton";
			this.m_ctrlOKButton.Size = new System.Drawing.Size(80, 24);
			this.m_ctrlOKButton.TabIndex = 1;
			this.m_ctrlOKButton.Click += new System.EventHandler(this.m_ctrlOKButton_Click);
			// 
			// m_ctrlCancelButton
			// 
			this.m_ctrlCancelButton.Location = new System.Drawing.Point(324, 506);
			this.m_ctrlCancelButton.Name = "m_ctrlCancelButton";
			this.m_ctrlCancelButton.Size = new System.Drawing.Size(80, 24);
			this.m_ctrlCancelButton.TabIndex = 2;
			this.m_ctrlCancelButton.UseVisualStyleBackColor = true;
			this.m_ctrlCancelButton.Click += new System.EventHandler(this.m_ctrlCancelButton_Click);
			// 
			// FormTimeoutDlg
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(416, 535);
			this.Controls.Add(this.m_ctrlCancelButton);
			this.Controls.Add(this.m_ctrlOKButton);
			this.Controls.Add(this.cmsGrid);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormTimeoutDlg";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Load += new System.EventHandler(this.FormTimeoutDlg_Load);
			this.ResumeLayout(false);

      }
      #endregion Ende: Vom Windows Form-Designer generierter Code

      #region Membervariable
		private IXRIRIO.E33_Utils.SaProperty[] m_listPrTout;

		private IXRIRIO.MSGrid.CMSGrid cmsGrid;
		private System.Windows.Forms.Button m_ctrlOKButton;
		private System.Windows.Forms.Button m_ctrlCancelButton;
      #endregion Membervariable
   }
}
