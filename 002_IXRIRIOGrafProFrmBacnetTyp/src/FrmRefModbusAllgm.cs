/*
 * Shows a Modbus reference object's general settings in a grid with a comment row, an empty spacer
 * row and a link row that names the linked Modbus data point. Load builds the rows from the
 * working copy and gives each active cell a string tag, and every handler uses that tag to tell
 * which row an event concerns. A comment edit is written back when the cell edit ends. The link is
 * changed through a selection dialog, opened by a left double-click or a right-click menu, or
 * cleared through that menu's delete item. Each accepted change goes straight into the shared
 * working copy and enables the owning dialog's Apply button, while online mode makes the rows
 * read-only and stops the menu and dialog paths.
 */
using System;
using System.Windows.Forms;
using IXRIRIO.MSGrid;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.E33_Utils.Exception;
using System.ComponentModel;
using IXRIRIO.GrafPro.HwForms;

namespace IXRIRIO.GrafPro.FrmBacnetTyp
{
  public partial class FrmRefModbusAllgm : Form
  {
    /// <summary>
    /// Object being edited; handlers change its description and reference link in place rather than
    /// on a separate copy.
    /// </summary>
    private IAdmin_Object m_oWorkingCopy = null;
    /// <summary>
    /// Source of the online-mode flag and of the document's plant name; handlers read it again on
    /// each event rather than caching it.
    /// </summary>
    private SaPluginInterface.IGoObjectInfo m_IFinfo = null;
    /// <summary>
    /// Owning dialog; this form uses it only to switch the Apply button on after a change.
    /// </summary>
    private SaPluginInterface.IDlgEditDP m_IFDlg = null;

    /// <summary>
    /// None of the three arguments is null-checked, and Load, the mouse handlers and the edit
    /// handlers dereference all of them.
    /// </summary>
    public FrmRefModbusAllgm( IAdmin_Object oWorkingCopy, SaPluginInterface.IDlgEditDP IFDlg, SaPluginInterface.IGoObjectInfo IFinfo)
    {
      m_oWorkingCopy = oWorkingCopy;
      m_IFinfo = IFinfo;
      m_IFDlg = IFDlg;
      InitializeComponent();
    }

    private void FrmRefModbusAllgm_Load(object sender, EventArgs e)
    {
      // Read once for the cell setup below, so switching online mode later does not restyle the
      // cells; the mouse handlers re-read it instead.
      bool bOnlineModus = m_IFinfo.View.OnlineBetrieb();

      this.SuspendLayout();

      //-------------

      cmsGrid.BackColor = MsGridUtils.GRID_COLOR_Background;

      // Both row colours default to read-only; editable cells override this with their own
      // backColor.
      cmsGrid.rowBackColor = MsGridUtils.CELL_COLOR_ReadOnly;
      cmsGrid.alternateRowBackColor = MsGridUtils.CELL_COLOR_ReadOnly;

      cmsGrid.Text = LangUtils.Translate("m_ctrl_EA_Bezeichnung");

      CGridColumnHeader header = new CGridColumnHeader();
      header.text = LangUtils.Translate("m_ctrl_EA_Wert");
      // Value column width; it is set again after optimizeColumnWidths below.
      header.width = 230;
      cmsGrid.columnHeaders.Add(header);

      // Clearing first fixes the row order: 0 comment, 1 spacer, 2 link.
      cmsGrid.rows.Clear();

      //--------------

      CGridRow row = null;

      row = new CGridRow( LangUtils.Translate("GrafPro.RefAllgm_Kommentar") );

      CGridTextBoxCell cell1 = new CGridTextBoxCell();
      cell1.backColor = MsGridUtils.ROW_COLOR_Background;
      // This tag string is the key that endCellEdit compares against, so both literals must stay
      // identical.
      cell1.tag = "GrafPro.RefAllgm_Kommentar";
      cell1.Value = m_oWorkingCopy.Object_Description;

      cell1.selectable = bOnlineModus == false;
      cell1.backColor = (bOnlineModus == true) ? MsGridUtils.CELL_COLOR_ReadOnly : MsGridUtils.ROW_COLOR_Background;

      row.cells.Add(cell1);
      cmsGrid.rows.Add(row);

      //------------

      row = new CGridRow("");

      // Spacer row; its cell has no tag and cannot be selected, so every handler ignores it.
      CGridTextCell cell = new CGridTextCell();
      cell.selectable = false;
      row.cells.Add(cell);
      cmsGrid.rows.Add(row);

      //------------

      row = new CGridRow( LangUtils.Translate("GrafPro.RefAllgm_Verknuepfung"));

      // An empty name means no data point is linked; for example, "" is replaced by the translated
      // no-link text.
      String ReferenzName = HwInfo.Modbus_GetDpktName(m_oWorkingCopy.RefTmpLnk);
      if (!(ReferenzName.Length > 0))
        ReferenzName = LangUtils.Translate("GrafPro.Modbus_NoLink");

      CGridTextCell cell2 = new CGridTextCell();
      // Tag checked by the cursor, double-click and context-menu handlers; this cell is never
      // edited in place.
      cell2.tag = "GrafPro.RefAllgm_Verknuepfung";
      cell2.Value = ReferenzName;

      cell2.selectable = bOnlineModus == false;
      cell2.backColor = (bOnlineModus == true) ? MsGridUtils.CELL_COLOR_ReadOnly : MsGridUtils.ROW_COLOR_Background;

      row.cells.Add(cell2);
      cmsGrid.rows.Add(row);

      //------------

      cmsGrid.optimizeColumnWidths();

      // optimizeColumnWidths may resize the column, so the width is reset to 230 afterward.
      cmsGrid.columnHeaders[0].width = 230;

      // A dummy column in the grid's background colour is then stretched over the remaining width
      // to the right.
      cmsGrid.addDummyColumn( cmsGrid.BackColor );
      cmsGrid.extendLastColumn();

      this.ResumeLayout(false);
    }

    //-------------

    private void cmsGrid_cellValueChanged(object sender, CancelEventArgs e)
    {
      // The cell is cast, but nothing is done with it, so value changes have no effect here.
      CGridCell cell = sender as CGridCell;
      if (cell != null)
      {
      }
    }

    private void cmsGrid_editControlCreated(object sender, CMSGrid.CControlCreatedEventArgs args)
    {
      CGridCell cell = sender as CGridCell;
      // Only cells tagged with an SaTextBoxFormat get their edit control initialised; the
      // string-tagged cells built in Load are left as created.
      if (cell != null && cell.tag is IXRIRIO.GrafPro.Format.SaTextBoxFormat)
        ((IXRIRIO.GrafPro.Format.SaTextBoxFormat)cell.tag).InitTextBox(args.control);
    }

    private void cmsGrid_endCellEdit(object sender, CancelEventArgs e)
    {
      // Edits that are already cancelled are ignored and leave the working copy unchanged.
      if (e.Cancel == true) return;

      Anlage anlage = Daten.GetProjekt(m_IFinfo.View.IFDoc.NameAnlage);

      // Check if valid cell was sent by event.
      CGridCell cell = sender as CGridCell;

      if (cell != null)
      {
        // Only the comment cell is accepted here; any other cell falls through to the cancel at
        // the end.
        if (cell is CGridTextBoxCell && (((string)cell.tag == "GrafPro.RefAllgm_Kommentar") ) )
        {
          //--------------

          String oNewValue = ((CGridTextBoxCell)cell).Value;

          // Only a real change is stored and turns on Apply; re-entering the same text falls
          // through and is cancelled.
          if( m_oWorkingCopy.Object_Description != oNewValue )
          {
            m_oWorkingCopy.Object_Description = oNewValue;
            m_IFDlg.ApplyButton(true);
            return;
          }

          //--------------
        }
      }

      // Reached for any other cell, a null sender, or an unchanged comment.
      e.Cancel = true;
    }

    //------------

    private void cmsGrid_MouseUp(object sender, MouseEventArgs e)
    {
      // Only a right click on the grid itself opens the menu.
      if ( sender != null && e != null )
        if( sender is CMSGrid && e.Button == MouseButtons.Right )
        {
          bool bOnlineModus = m_IFinfo.View.OnlineBetrieb();

          // Uses the focused cell, not the cell under the pointer.
          CGridCell cell = MsGridUtils.FindFocusedCell(cmsGrid);
          if (cell == null)
          {
            return;
          }

          if (cell.tag != null)
            if (cell.tag is string)
            {
              if (((string)cell.tag == "GrafPro.RefAllgm_Verknuepfung"))
              {
                // In online mode no menu opens, so the Enabled flags set below are always true
                // whenever they are reached.
                if (bOnlineModus == true)
                  return;

                // The ID comes from the object's identifier, not from RefTmpLnk; Delete is shown
                // only when it compares greater than zero.
                uiUnion dpktRefID = HwInfo.Modbus_GetDpktID(m_oWorkingCopy.Object_Identifier);

                //--------

                ContextMenuStrip localKontectMenuStripEditRefPoint;
                ToolStripMenuItem localtoolStripMenuItemEdit;
                ToolStripMenuItem localtoolStripMenuItemDelete;
                ToolStripSeparator localtoolStripSeparator;
                ToolStripMenuItem localtoolStripMenuItemAbort;

                // 
                // toolStripMenuItem_editPoint
                // 
                localtoolStripMenuItemEdit = new System.Windows.Forms.ToolStripMenuItem();
                localtoolStripMenuItemEdit.Name = "editToolStripMenuItem";
                localtoolStripMenuItemEdit.Size = new System.Drawing.Size(172, 22);
                localtoolStripMenuItemEdit.Text = LangUtils.Translate("GrafPro.MenueFrmModbusConfig");
                localtoolStripMenuItemEdit.Enabled = bOnlineModus == false;
                localtoolStripMenuItemEdit.Click += new System.EventHandler(this.editToolStripMenuItem_Click);

                // 
                // toolStripMenuItem_deletePoint
                // 
                localtoolStripMenuItemDelete = new System.Windows.Forms.ToolStripMenuItem();
                localtoolStripMenuItemDelete.Name = "deleteToolStripMenuItem";
                localtoolStripMenuItemDelete.Size = new System.Drawing.Size(172, 22);
                localtoolStripMenuItemDelete.Text = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("GrafPro.MenueFrmModbusDelete");
                localtoolStripMenuItemDelete.Enabled = bOnlineModus == false;
                localtoolStripMenuItemDelete.Visible = dpktRefID > 0;
                localtoolStripMenuItemDelete.Click += new System.EventHandler(this.DeleteToolStripMenuItem_Click);

                // 
                // toolStripMenuItem_separator
                // 
                localtoolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
                localtoolStripSeparator.Name = "toolStripSeparator";
                localtoolStripSeparator.Size = new System.Drawing.Size(169, 6);

                // 
                // toolStripMenuItem_abort
                // 
                localtoolStripMenuItemAbort = new System.Windows.Forms.ToolStripMenuItem();
                localtoolStripMenuItemAbort.Name = "abbrechenToolStripMenuItem";
                localtoolStripMenuItemAbort.Size = new System.Drawing.Size(172, 22);
                localtoolStripMenuItemAbort.Text = LangUtils.Translate("GrafPro.MenueFrmModbusAbort");

                // 
                // contextMenuStrip_EditPoint
                // 
                localKontectMenuStripEditRefPoint = new System.Windows.Forms.ContextMenuStrip();
                localKontectMenuStripEditRefPoint.Name = "contextMenuStrip_EditRefPoint";
                localKontectMenuStripEditRefPoint.Size = new System.Drawing.Size(173, 98);
                // The abort item has no Click handler, so choosing it only closes the menu.
                localKontectMenuStripEditRefPoint.Items.AddRange(new System.Windows.Forms.ToolStripItem[]{
                        localtoolStripMenuItemEdit,
                        localtoolStripMenuItemDelete,
                        localtoolStripSeparator,
                        localtoolStripMenuItemAbort});

                //---

                if (localKontectMenuStripEditRefPoint != null)
                    localKontectMenuStripEditRefPoint.Show(this.PointToScreen(new System.Drawing.Point(e.X + 2, e.Y + 2)));
              }
              //-----
            }
        }
    }

    //-----------

    private void DeleteToolStripMenuItem_Click(object sender, EventArgs e)
    {
      // The menu item looks up the focused cell again because no cell is passed with the click.
      ToolStripMenuItem o = sender as ToolStripMenuItem;
      if (o != null)
      {
        CGridCell cell1 = MsGridUtils.FindFocusedCell(cmsGrid);
        if (cell1 != null)
          if (cell1.tag is string)
          {
            if ((string)cell1.tag == "GrafPro.RefAllgm_Verknuepfung")
            {
              // Clearing the link sets its 64-bit value to zero, and the cell shows the same
              // no-link text Load uses for an empty name.
              m_oWorkingCopy.RefTmpLnk.Val64 = 0;
              ((CGridTextCell)cell1).Value = LangUtils.Translate("GrafPro.Modbus_NoLink");
              m_IFDlg.ApplyButton(true);
            }
            //-----
          }
      }
    }
    //-----------

    private void editToolStripMenuItem_Click(object sender, EventArgs e)
    {
      // Re-checked here because the mode may have changed while the menu was open.
      bool bOnlineModus = m_IFinfo.View.OnlineBetrieb();

      ToolStripMenuItem o = sender as ToolStripMenuItem;
      if (o != null)
      {
        CGridCell cell1 = MsGridUtils.FindFocusedCell(cmsGrid);
        if (cell1 != null)
          if (cell1.tag is string)
          {
            if ((string)cell1.tag == "GrafPro.RefAllgm_Verknuepfung")
              if (bOnlineModus == false)
                DoDlgSelectModbus(cell1);
            //-----
          }
      }
    }

    //--------------

    private void cmsGrid_MouseDoubleClick(object sender, MouseEventArgs e)
    {
      // A left double-click on the link cell is the second way to open the selection dialog.
      if (sender != null && e != null)
        if (sender is CMSGrid && e.Button == MouseButtons.Left)
        {
          bool bOnlineModus = m_IFinfo.View.OnlineBetrieb();

          CGridCell cell = MsGridUtils.FindFocusedCell(cmsGrid);
          if (cell == null)
          {
            return;
          }

          if (cell.tag is string)
            if ((string)cell.tag == "GrafPro.RefAllgm_Verknuepfung")
              if (bOnlineModus == false)
                DoDlgSelectModbus(cell);
        }
    }

    /// <summary>
    /// Shows the Modbus selection dialog for the link cell and, on Yes with a different ID, stores
    /// the new link and shows its name in the cell.
    /// </summary>
    private void DoDlgSelectModbus(CGridCell cell)
    {
      //---

      Anlage anlage = Daten.GetProjekt(m_IFinfo.View.IFDoc.NameAnlage);
      Func.CHECK( anlage == null, 10000, m_IFinfo.View.IFDoc.NameAnlage);

      //---

      uint AnzeigeCpu = m_IFinfo.GetHelperInstance.GetIdCPU( m_IFinfo.View.IFDoc, m_oWorkingCopy.Object_Identifier );
      // A CPU ID of 0 means no dialog is shown and nothing changes.
      if( AnzeigeCpu != 0 )
      {
        //---

        Ixririo_BACnetXmlAtt oBaCnetXmlAttribute = new Ixririo_BACnetXmlAtt(m_oWorkingCopy.Properties);

        //---

        FormSelectModbus xInfo = new FormSelectModbus( m_oWorkingCopy.Object_Identifier, AnzeigeCpu, oBaCnetXmlAttribute.Name );
        DialogResult rt = xInfo.ShowDialog();
        // Any result other than Yes, such as Cancel, leaves the link unchanged.
        if (rt == DialogResult.Yes)
        {
          uiUnion newModbusDpktId = xInfo.ModbusDpktID;

          // Picking the current link again does not turn on Apply.
          if (m_oWorkingCopy.RefTmpLnk != newModbusDpktId )
          {
            m_oWorkingCopy.RefTmpLnk = newModbusDpktId;

            String sName = HwInfo.Modbus_GetDpktName( m_oWorkingCopy.RefTmpLnk );
            ((CGridTextCell)cell).Value = sName;

            m_IFDlg.ApplyButton(true);
          }
        }
      }
    }

    //------

    private void cmsGrid_MouseMove(object sender, MouseEventArgs e)
    {
      // The hand cursor marks the link cell as clickable; every other position, including empty
      // space, resets it to Default.
      if( sender is CMSGrid)
      {
        CMSGrid oGrid = (CMSGrid)sender;
        CGridCell oCell = oGrid.getCellAtScreen( e.X, e.Y );
        
        if (oCell != null)
        {
          if (oCell.tag != null)
            if (oCell.tag is string)
            {
              if (((string)oCell.tag == "GrafPro.RefAllgm_Verknuepfung") )
              {
                oGrid.Cursor = Cursors.Hand;
                return;
              }
            }
        }

        oGrid.Cursor = Cursors.Default;
      }
    }

    /// <summary>
    /// Empty handler; cursor changes need no further handling.
    /// </summary>
    private void cmsGrid_CursorChanged(object sender, EventArgs e)
    {
    }
  }
}
