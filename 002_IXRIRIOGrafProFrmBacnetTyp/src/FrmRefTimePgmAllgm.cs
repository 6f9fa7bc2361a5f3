/*
 * Shows a BACnet object's general properties in a borderless form holding a single grid: the name
 * and identifier as non-selectable text cells, and the description as an editable text box. The
 * Load handler builds the rows from the working copy. The endCellEdit handler writes a changed
 * description straight back into that working copy and calls the edit dialog's ApplyButton(true).
 * Any other edit outcome is cancelled. InitializeComponent wires the grid events and the Load
 * handler.
 */
using System;
using System.Windows.Forms;
using IXRIRIO.MSGrid;

namespace IXRIRIO.GrafPro.FrmBacnetTyp
{
  public partial class FrmRefTimePgmAllgm : Form
  {
    #region SectionVariables
    //--------------- S E C T I O N  V A R I A B L E S -----------------------------------------------------------------

    //---------------E N D E  O F  S E C T I O N  V A R I A B L E S -----------------------------------------------------


    private IXRIRIO.MSGrid.CMSGrid cmsGrid;

    /// <summary>
    /// Edited in place: a committed description edit is assigned to Object_Description here, with
    /// no separate buffer.
    /// </summary>
    private IXRIRIO.GrafPro.BACnet.IAdmin_Object m_oWorkingCopy = null;
    private SaPluginInterface.IGoObjectInfo m_IFinfo = null;
    private SaPluginInterface.IDlgEditDP m_IFDlg = null;
    #endregion SectionVariables

    /// <summary>
    /// The Load handler dereferences the working copy and m_IFinfo.View, so both must be non-null
    /// by the time the form is shown.
    /// </summary>
    public FrmRefTimePgmAllgm(IXRIRIO.GrafPro.BACnet.IAdmin_Object oWorkingCopy, SaPluginInterface.IDlgEditDP IFDlg, SaPluginInterface.IGoObjectInfo IFinfo)
    {
      this.m_oWorkingCopy = oWorkingCopy;
      this.m_IFinfo = IFinfo;
      this.m_IFDlg = IFDlg;
      //
      // Required for Windows Form Designer support
      //
      this.InitializeComponent();
    }

    #region EventHandling
    private void FrmRefModbusAllgm_Load(object sender, EventArgs e)
    {
      bool Online = this.m_IFinfo.View.OnlineBetrieb();

      // Layout stays suspended while the header and rows are added. ResumeLayout(false) at the end
      // does not force an immediate layout pass.
      this.SuspendLayout();
      // set up CMSGrid
      cmsGrid.BackColor = E33_Utils.GrafPro.MsGridUtils.GRID_COLOR_Background;
      cmsGrid.rowBackColor = E33_Utils.GrafPro.MsGridUtils.CELL_COLOR_ReadOnly;
      cmsGrid.alternateRowBackColor = E33_Utils.GrafPro.MsGridUtils.CELL_COLOR_ReadOnly;
      cmsGrid.Text = E33_Utils.GrafPro.LangUtils.Translate("m_ctrl_EA_Bezeichnung");
      CGridColumnHeader columnHeader = new CGridColumnHeader();
      columnHeader.text = E33_Utils.GrafPro.LangUtils.Translate("m_ctrl_EA_Wert");
      columnHeader.width = 230;
      cmsGrid.columnHeaders.Add(columnHeader);

      // Clearing first means a repeated Load rebuilds the three rows instead of appending
      // duplicates.
      cmsGrid.rows.Clear();
      CGridRow gridRow;
      gridRow = new CGridRow(E33_Utils.GrafPro.LangUtils.Translate("GrafPro.RefAllgm_Name"));
      CGridTextCell gridCell_abstand;
      gridCell_abstand = new CGridTextCell();
      // The name cell's tag is never matched in endCellEdit. Only the comment tag is.
      gridCell_abstand.tag = "GrafPro.RefAllgm_Name";
      gridCell_abstand.Value = this.m_oWorkingCopy.Object_Name;
      gridCell_abstand.selectable = false;
      gridRow.cells.Add(gridCell_abstand);
      this.cmsGrid.rows.Add(gridRow);

      gridRow = new CGridRow(E33_Utils.GrafPro.LangUtils.Translate("GrafPro.RefAllgm_Id"));
      CGridTextCell gridTextCellID = new CGridTextCell();
      // Formats the identifier as eight uppercase hex digits, zero-padded; for example, 10 becomes
      // "0x0000000A".
      gridTextCellID.Value = "0x" + this.m_oWorkingCopy.Object_Identifier.ToString("X8");
      gridTextCellID.selectable = false;
      gridRow.cells.Add(gridTextCellID);
      this.cmsGrid.rows.Add(gridRow);

      gridRow = new CGridRow(E33_Utils.GrafPro.LangUtils.Translate("GrafPro.RefAllgm_Kommentar"));
      CGridTextBoxCell gridCell_Kommentar;
      gridCell_Kommentar = new CGridTextBoxCell();
      gridCell_Kommentar.backColor = E33_Utils.GrafPro.MsGridUtils.ROW_COLOR_Background;
      // endCellEdit finds this cell by this exact string, so the two literals must stay identical.
      gridCell_Kommentar.tag = "GrafPro.RefAllgm_Kommentar";
      gridCell_Kommentar.Value = this.m_oWorkingCopy.Object_Description;
      gridRow.cells.Add(gridCell_Kommentar);
      this.cmsGrid.rows.Add(gridRow);

      cmsGrid.optimizeColumnWidths();
      // Overrides whatever width optimizeColumnWidths computed for the value column, pinning it
      // back to 230 as set at creation.
      cmsGrid.columnHeaders[0].width = 230;

      this.cmsGrid.addDummyColumn(this.cmsGrid.BackColor);
      this.cmsGrid.extendLastColumn();

      this.ResumeLayout(false);
    }
    #endregion EventHandling
    #region CommonControlEventHandling
    private void cmsGrid_cellValueChanged(object sender, System.ComponentModel.CancelEventArgs e)
    {
      CGridCell actCell = sender as CGridCell;
      if (actCell != null)
      {

      }
    }

    private void cmsGrid_editControlCreated(object sender, CMSGrid.CControlCreatedEventArgs args)
    {
      CGridCell cell = sender as CGridCell;
      // Only cells whose tag is a SaTextBoxFormat get their edit control initialized by it. String
      // tags fall through untouched.
      if (cell != null && cell.tag is IXRIRIO.GrafPro.Format.SaTextBoxFormat)
        ((IXRIRIO.GrafPro.Format.SaTextBoxFormat)cell.tag).InitTextBox(args.control);
    }

    private void cmsGrid_endCellEdit(object sender, System.ComponentModel.CancelEventArgs e)
    {
      // An edit that is already cancelled is left alone and never reaches the working copy.
      if (e.Cancel)
        return;

      IXRIRIO.GrafPro.DataBase.Anlage anlage = IXRIRIO.GrafPro.Daten.GetProjekt(this.m_IFinfo.View.IFDoc.NameAnlage);
      CGridCell actCell = sender as CGridCell;
      if (actCell != null)
      {
        if ((actCell is CGridTextBoxCell)
        && ((string)actCell.tag == "GrafPro.RefAllgm_Kommentar"))
        {
          string newData;
          newData = ((CGridTextBoxCell)actCell).Value;
          // Identical text is not written back and leaves the Apply state unchanged. Control then
          // falls through to the cancel below.
          if (this.m_oWorkingCopy.Object_Description != newData)
          {
            this.m_oWorkingCopy.Object_Description = newData;
            // Called only after the working copy really changed, followed by an early return so
            // Cancel stays false.
            this.m_IFDlg.ApplyButton(true);
            return;
          }
        }
      }
      // Reached for every other cell, for a sender that is not a CGridCell, and for unchanged
      // comment text.
      e.Cancel = true;
    }
    #endregion CommonControlEventHandling

    #region SectionMethodics
    //--------------- S E C T I O N  M E T H O D S ---------------------------------------------------------------------
    
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // Clean up any components being used.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      // Called whether or not disposing is true, so the base Form always runs its own cleanup.
      base.Dispose(disposing);
    }

    //---------------E N D E  O F  S E C T I O N  M E T H O D S -------------------------------------------------------

    #endregion SectionMethodics

    #region Windows Form Designer generated code
    private System.ComponentModel.IContainer components = null;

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
      this.cmsGrid.columnHeaders = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridColumnHeader>();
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
      this.cmsGrid.rowBackColor = System.Drawing.Color.FromArgb(((System.Byte)(225)), ((System.Byte)(225)), ((System.Byte)(255)));
      this.cmsGrid.rowHeadersWidth = 30;
      this.cmsGrid.rowHeight = 22;
      this.cmsGrid.rows = new CNotifyList<IXRIRIO.MSGrid.CGridRow>();
      this.cmsGrid.selectedRow = null;
      this.cmsGrid.selectedRowIndex = -1;
      this.cmsGrid.selectedRowIndexes = new CNotifyList<int>();
      this.cmsGrid.selectedRows = new CNotifyList<IXRIRIO.MSGrid.CGridRow>();
      this.cmsGrid.Size = new System.Drawing.Size(784, 383);
      this.cmsGrid.TabIndex = 2;
      this.cmsGrid.Text = "cmsGrid";
      this.cmsGrid.textFormatFlags = System.Windows.Forms.TextFormatFlags.Default;
      this.cmsGrid.toolTip = null;
      this.cmsGrid.toolTipText = "";
      this.cmsGrid.endCellEdit += new System.ComponentModel.CancelEventHandler(this.cmsGrid_endCellEdit);
      this.cmsGrid.editControlCreated += new IXRIRIO.MSGrid.CMSGrid.CControlCreatedEventHandler(this.cmsGrid_editControlCreated);
      this.cmsGrid.cellValueChanged += new System.ComponentModel.CancelEventHandler(this.cmsGrid_cellValueChanged);
      // 
      // FrmRefTimePgmRef
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      this.ClientSize = new System.Drawing.Size(784, 383);
      this.Controls.Add(this.cmsGrid);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
      this.Name = "FrmRefTimePgmRef";
      this.ShowInTaskbar = false;
      this.Text = "FrmRefTimePgmRef";
      this.Load += new System.EventHandler(this.FrmRefModbusAllgm_Load);
      this.ResumeLayout(false);

    }
    #endregion
  }
}
