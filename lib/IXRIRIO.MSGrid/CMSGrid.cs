/*
 * Draws a grid itself from three notifying lists (column headers, rows, selection) and keeps
 * scroll size, selection and edit state in step with them. The lists' changed events lead to
 * StructureChanged, which drops an open edit, removes vanished rows from the selection and
 * redraws. Rows and headers get a back reference to the grid when added, so later changes reach
 * ModelChanged. Only one edit control exists at a time: EndEdit reads it back, removes it and
 * disposes it later, then Finish raises endCellEdit and cellValueChanged. All positions are
 * computed from header widths, row height and AutoScrollPosition, whose values are zero or
 * negative.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IXRIRIO.MSGrid
{
  /// <summary>
  /// A grid of rows (caption in the row header, cells under the column headers) drawn from the
  /// lists the code fills: every change of rows, cells or headers shows at once. A click on the
  /// focused cell (the first click on a directClick cell), F2 or the space key edits it: check boxes
  /// toggle, the other kinds get a TextBox, ComboBox or NumericUpDown over the cell. Enter or leaving
  /// the control ends the edit, Escape drops it. The value goes into the cell and endCellEdit is
  /// raised (sender = the cell); Cancel there puts the old value back, otherwise cellValueChanged
  /// follows when the value changed.
  /// </summary>
  public class CMSGrid : ScrollableControl
  {
    public delegate void CControlCreatedEventHandler(object sender, CControlCreatedEventArgs args);

    /// <summary>The edit control just created for a cell (sender = the cell).</summary>
    public class CControlCreatedEventArgs : EventArgs
    {
      public CControlCreatedEventArgs(Control ctrl) { control = ctrl; }
      public Control control { get; private set; }
    }

    public event CancelEventHandler endCellEdit;
    /// <summary>
    /// Gets the same CancelEventArgs as endCellEdit, so setting Cancel here also restores the old
    /// value.
    /// </summary>
    public event CancelEventHandler cellValueChanged;
    public event CControlCreatedEventHandler editControlCreated;

    private CNotifyList<CGridColumnHeader> m_Headers;
    private CNotifyList<CGridRow> m_Rows;
    private CNotifyList<CGridRow> m_Selected;
    /// <summary>
    /// X = column, Y = row; (-1, -1) means no focused cell.
    /// </summary>
    private Point m_Focus = new Point(-1, -1);
    private int m_iRowHeight = 22;
    private int m_iHeaderHeight = 22;
    private int m_iRowHeadersWidth = 30;
    private Color m_RowBack = Color.White;
    private Color m_AltBack = Color.White;
    private Color m_Highlight = SystemColors.Highlight;
    private Color m_HighlightText = SystemColors.HighlightText;
    private bool m_bDrawBorder;
    private bool m_bExtendLast;
    /// <summary>
    /// Row index of the last plain or Ctrl click in the row headers, where a Shift range starts; -1
    /// when there is none.
    /// </summary>
    private int m_iAnchor = -1;
    /// <summary>
    /// Set and cleared together with m_EditCell; both null means no edit is open.
    /// </summary>
    private Control m_Editor;
    private CGridCell m_EditCell;
    private ToolTip m_ToolTip;
    private string m_strToolTipText = "";
    /// <summary>
    /// Row whose tip is shown, so SetToolTip runs only when the mouse reaches another row.
    /// </summary>
    private CGridRow m_TipRow;

    public CMSGrid()
    {
      // Selectable lets the grid take focus and keys; double buffering with full painting in
      // WM_PAINT avoids flicker, as OnPaint clears and redraws everything.
      SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
               ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
      AutoScroll = true;
      // Set through the properties so the list handlers are attached.
      columnHeaders = new CNotifyList<CGridColumnHeader>();
      rows = new CNotifyList<CGridRow>();
      selectedRows = new CNotifyList<CGridRow>();
      gridState = new CMSGridState();
      textFormatFlags = TextFormatFlags.Default;
    }

    #region Lists

    public CNotifyList<CGridColumnHeader> columnHeaders
    {
      get { return m_Headers; }
      set
      {
        // The old list is unhooked so it no longer drives this grid; null gives an empty list.
        if (m_Headers != null) { m_Headers.itemAdded -= HeaderAdded; m_Headers.changed -= StructureChanged; }
        m_Headers = value ?? new CNotifyList<CGridColumnHeader>();
        m_Headers.itemAdded += HeaderAdded;
        m_Headers.changed += StructureChanged;
        // Items already in the new list get their back reference too.
        foreach (CGridColumnHeader h in m_Headers) HeaderAdded(h);
        StructureChanged();
      }
    }

    public CNotifyList<CGridRow> rows
    {
      get { return m_Rows; }
      set
      {
        if (m_Rows != null) { m_Rows.itemAdded -= RowAdded; m_Rows.changed -= StructureChanged; }
        m_Rows = value ?? new CNotifyList<CGridRow>();
        m_Rows.itemAdded += RowAdded;
        m_Rows.changed += StructureChanged;
        foreach (CGridRow r in m_Rows) RowAdded(r);
        StructureChanged();
      }
    }

    /// <summary>The selected rows (a click in the row header; Ctrl/Shift add with multiselect).</summary>
    public CNotifyList<CGridRow> selectedRows
    {
      get { return m_Selected; }
      set
      {
        if (m_Selected != null) m_Selected.changed -= Invalidate;
        m_Selected = value ?? new CNotifyList<CGridRow>();
        // Selection changes only redraw; the scroll size does not depend on them.
        m_Selected.changed += Invalidate;
        Invalidate();
      }
    }

    public CGridRow selectedRow
    {
      // The first entry of the selection list, which is click order; only a Shift range adds in
      // row order.
      get { return m_Selected.Count > 0 ? m_Selected[0] : null; }
      set
      {
        m_Selected.Clear();
        if (value != null) m_Selected.Add(value);
      }
    }

    public int selectedRowIndex
    {
      // -1 when nothing is selected or the selected row is no longer in rows.
      get { return selectedRow == null ? -1 : m_Rows.IndexOf(selectedRow); }
      set { selectedRow = (value >= 0 && value < m_Rows.Count) ? m_Rows[value] : null; }
    }

    /// <summary>The positions of the selected rows, in row order.</summary>
    public CNotifyList<int> selectedRowIndexes
    {
      // Returns a new list; changing it does not change the selection unless it is assigned back.
      get
      {
        HashSet<CGridRow> set = new HashSet<CGridRow>(m_Selected);
        CNotifyList<int> list = new CNotifyList<int>();
        for (int i = 0; i < m_Rows.Count; i++)
          if (set.Contains(m_Rows[i])) list.Add(i);
        return list;
      }
      set
      {
        m_Selected.Clear();
        // Indexes outside the rows are skipped.
        if (value != null)
          foreach (int i in value)
            if (i >= 0 && i < m_Rows.Count) m_Selected.Add(m_Rows[i]);
      }
    }

    /// <summary>X = column, Y = row of the focused cell; (-1, -1) = none.</summary>
    public Point focusedCellPosition
    {
      get { return m_Focus; }
      // No range check; CellAt returns null for any position outside, so no focus rectangle is
      // drawn and keys edit nothing.
      set { m_Focus = value; Invalidate(); }
    }

    #endregion

    #region Look

    public int rowHeight
    {
      get { return m_iRowHeight; }
      // At least 1, since the row positions divide by it.
      set { m_iRowHeight = Math.Max(1, value); ModelChanged(); }
    }

    public int columnHeaderHeight
    {
      get { return m_iHeaderHeight; }
      set { m_iHeaderHeight = Math.Max(0, value); ModelChanged(); }
    }

    /// <summary>The width of the row headers (the captions; Text is their column's caption).</summary>
    public int rowHeadersWidth
    {
      get { return m_iRowHeadersWidth; }
      set { m_iRowHeadersWidth = Math.Max(0, value); ModelChanged(); }
    }

    /// <summary>The colour of cells without their own colour, and of every other row.</summary>
    public Color rowBackColor
    {
      get { return m_RowBack; }
      set { m_RowBack = value; Invalidate(); }
    }

    public Color alternateRowBackColor
    {
      get { return m_AltBack; }
      set { m_AltBack = value; Invalidate(); }
    }

    public Color highlightColor
    {
      get { return m_Highlight; }
      set { m_Highlight = value; Invalidate(); }
    }

    public Color highlightTextColor
    {
      get { return m_HighlightText; }
      set { m_HighlightText = value; Invalidate(); }
    }

    public bool drawBorder
    {
      get { return m_bDrawBorder; }
      set { m_bDrawBorder = value; Invalidate(); }
    }

    /// <summary>
    /// Only matters for Ctrl and Shift clicks in the row headers.
    /// </summary>
    public bool multiselect { get; set; }

    /// <summary>Added to the flags the cell texts are drawn with.</summary>
    public TextFormatFlags textFormatFlags { get; set; }

    public CMSGridState gridState { get; set; }

    /// <summary>Shows a row's toolTipText, or toolTipText, while the mouse is over the grid.</summary>
    public ToolTip toolTip
    {
      get { return m_ToolTip; }
      set { m_ToolTip = value; }
    }

    public string toolTipText
    {
      get { return m_strToolTipText; }
      set { m_strToolTipText = value ?? ""; m_TipRow = null; }
    }

    #endregion

    #region Columns

    /// <summary>
    /// Fits the row headers and each column (within its minWidth/maxWidth) to their texts.
    /// </summary>
    public void optimizeColumnWidths()
    {
      // At most the first 1000 rows are measured, so very long grids stay quick.
      int iRows = Math.Min(m_Rows.Count, 1000);   // enough rows to judge a column by
      int w = TextWidth(Text);
      for (int r = 0; r < iRows; r++)
        w = Math.Max(w, TextWidth(m_Rows[r].text) + (m_Rows[r].icon != null ? 18 : 0));
      // The row header width only grows here, never shrinks.
      m_iRowHeadersWidth = Math.Max(m_iRowHeadersWidth, w + 8);
      for (int c = 0; c < m_Headers.Count; c++)
      {
        CGridColumnHeader h = m_Headers[c];
        // Dummy columns keep their width.
        if (!h.m_DummyColor.IsEmpty) continue;
        w = TextWidth(h.text);
        for (int r = 0; r < iRows; r++)
        {
          CGridCell cell = CellAt(c, r);
          if (cell != null)
            w = Math.Max(w, TextWidth(cell.DisplayText) + (cell is CGridCheckBoxCell || cell is CGridComboBoxCell ? m_iRowHeight : 0));
        }
        w += 8;
        if (h.minWidth > 0) w = Math.Max(w, h.minWidth);
        if (h.maxWidth > 0) w = Math.Min(w, h.maxWidth);
        h.width = w;
      }
      ModelChanged();
    }

    /// <summary>Adds an empty column whose empty places have the given colour.</summary>
    public void addDummyColumn(Color color)
    {
      CGridColumnHeader h = new CGridColumnHeader();
      h.width = 10;
      // A non-empty colour marks the column as dummy; rows have no cell there, so the place is
      // filled with that colour.
      h.m_DummyColor = color;
      m_Headers.Add(h);
    }

    /// <summary>From now on the last column reaches the right edge of the grid.</summary>
    public void extendLastColumn()
    {
      m_bExtendLast = true;
      Invalidate();
    }

    public void beginUpdate()
    {
      SuspendLayout();
    }

    public void endUpdate()
    {
      // Recomputes the scroll size and redraws once after a batch of changes.
      ResumeLayout();
      ModelChanged();
    }

    #endregion

    #region Positions

    /// <summary>The row at the client y; -1 in the header or below the rows.</summary>
    public int getRowAt(int y)
    {
      // AutoScrollPosition.Y is zero or negative, so subtracting it adds the scrolled distance.
      // Example: header 22, row 22, scrolled 44 (Y = -44): y = 30 → (30 + 44 - 22) / 22 = 2.
      if (y < m_iHeaderHeight) return -1;
      int r = (y - AutoScrollPosition.Y - m_iHeaderHeight) / m_iRowHeight;
      return r < m_Rows.Count ? r : -1;
    }

    /// <summary>The column at the client x; -1 in the row headers or right of the columns.</summary>
    public int getColumnAt(int x)
    {
      int cx = x - AutoScrollPosition.X;
      if (cx < m_iRowHeadersWidth) return -1;
      for (int c = 0; c < m_Headers.Count; c++)
        if (cx < ColLeft(c) + ColWidth(c)) return c;
      return -1;
    }

    /// <summary>The cell at the client point (x, y); null if there is none.</summary>
    public CGridCell getCellAtScreen(int x, int y)
    {
      int r = getRowAt(y);
      int c = getColumnAt(x);
      return (r < 0 || c < 0) ? null : CellAt(c, r);
    }

    public void ensureRowVisible(int iRow)
    {
      if (iRow < 0 || iRow >= m_Rows.Count) return;
      // The scroll size is updated first, so the new position is not clamped to an outdated
      // content size.
      UpdateScrollSize();
      int top = m_iHeaderHeight + iRow * m_iRowHeight;
      int view = -AutoScrollPosition.Y;
      // top is in content coordinates and view is the scrolled distance; the setter takes positive
      // offsets, hence the negated getter values. A row under the fixed header scrolls to just
      // below it; a row past the bottom scrolls until its bottom meets the client bottom.
      if (top < view + m_iHeaderHeight)
        AutoScrollPosition = new Point(-AutoScrollPosition.X, top - m_iHeaderHeight);
      else if (top + m_iRowHeight > view + ClientSize.Height)
        AutoScrollPosition = new Point(-AutoScrollPosition.X, top + m_iRowHeight - ClientSize.Height);
      Invalidate();
    }

    private CGridCell CellAt(int c, int r)
    {
      // Null for a missing row, a negative column or a row with fewer cells.
      if (r < 0 || r >= m_Rows.Count || c < 0) return null;
      CNotifyList<CGridCell> cells = m_Rows[r].cells;
      return c < cells.Count ? cells[c] : null;
    }

    private int ColLeft(int c)
    {
      int x = m_iRowHeadersWidth;
      // Adds the widths of the columns to the left; ColLeft(m_Headers.Count) is the full content
      // width used by UpdateScrollSize.
      for (int i = 0; i < c && i < m_Headers.Count; i++) x += m_Headers[i].width;
      return x;
    }

    private int ColWidth(int c)
    {
      int w = m_Headers[c].width;
      // Only widens, never narrows: client width 500 and a last column starting at 430 with width
      // 10 → 70.
      if (m_bExtendLast && c == m_Headers.Count - 1)
        w = Math.Max(w, ClientSize.Width - ColLeft(c));
      return w;
    }

    private Rectangle CellRect(int c, int r)
    {
      // The client rectangle of a cell, shifted by the scroll position.
      return new Rectangle(ColLeft(c) + AutoScrollPosition.X, m_iHeaderHeight + r * m_iRowHeight + AutoScrollPosition.Y,
                           ColWidth(c), m_iRowHeight);
    }

    private int TextWidth(string str)
    {
      return string.IsNullOrEmpty(str) ? 0 : TextRenderer.MeasureText(str, Font).Width;
    }

    #endregion

    #region Changes of the lists

    private void HeaderAdded(CGridColumnHeader h)
    {
      if (h != null) h.m_Grid = this;
    }

    private void RowAdded(CGridRow r)
    {
      if (r != null) r.m_Grid = this;
    }

    private void StructureChanged()
    {
      // Any change to rows or headers drops an open edit without taking its value, as its control
      // was placed for the old layout.
      EndEdit(false);
      if (m_Selected != null && m_Selected.Count > 0 && m_Rows != null)
      {
        // Rows that left the grid leave the selection.
        HashSet<CGridRow> set = new HashSet<CGridRow>(m_Rows);
        // Walks backwards so RemoveAt does not shift entries not yet visited.
        for (int i = m_Selected.Count - 1; i >= 0; i--)
          if (!set.Contains(m_Selected[i])) m_Selected.RemoveAt(i);
      }
      ModelChanged();
    }

    /// <summary>Something shown has changed (also from other threads).</summary>
    internal void ModelChanged()
    {
      // Calls from another thread are passed to the UI thread.
      if (InvokeRequired)
      {
        BeginInvoke(new MethodInvoker(ModelChanged));
        return;
      }
      UpdateScrollSize();
      Invalidate();
    }

    private void UpdateScrollSize()
    {
      if (m_Headers == null || m_Rows == null) return;
      // Width covers the row headers and all columns, height the header and all rows.
      Size sz = new Size(ColLeft(m_Headers.Count), m_iHeaderHeight + m_Rows.Count * m_iRowHeight);
      // Set only when it differs, since each set re-lays out the scroll bars.
      if (sz != AutoScrollMinSize) AutoScrollMinSize = sz;
    }

    #endregion

    #region Editing

    /// <summary>The control that edits a cell now; null when none.</summary>
    public Control editControl { get { return m_Editor; } }

    /// <summary>
    /// Edits the cell as a click or F2 does: a check box toggles at once, the other kinds get their
    /// edit control. False if the cell can't be edited.
    /// </summary>
    public bool editCell(CGridCell cell)
    {
      // Any other open edit is committed first.
      EndEdit(true);
      if (cell == null || !cell.CanEdit || cell.parentRow == null) return false;
      int r = m_Rows.IndexOf(cell.parentRow);
      int c = cell.parentRow.cells.IndexOf(cell);
      // The cell must lie under a column header.
      if (r < 0 || c < 0 || c >= m_Headers.Count) return false;
      m_Focus = new Point(c, r);
      Invalidate();
      if (cell is CGridCheckBoxCell)
      {
        // Check boxes toggle at once and Finish runs directly; Cancel in a handler toggles back
        // through RawValue.
        object old = cell.RawValue;
        string strOld = cell.StringValue;
        ((CGridCheckBoxCell)cell).Value = !((CGridCheckBoxCell)cell).Value;
        Finish(cell, old, strOld);
        return true;
      }
      Control ctrl = cell.CreateEditor();
      if (ctrl == null) return false;
      // Scrolls first, so CellRect uses the new scroll position.
      ensureRowVisible(r);
      ctrl.Font = Font;
      ctrl.Bounds = CellRect(c, r);
      m_Editor = ctrl;
      m_EditCell = cell;
      Controls.Add(ctrl);
      ctrl.Focus();
      // Raised after the control is placed and focused, before the grid's own handlers are
      // attached.
      if (editControlCreated != null) editControlCreated(cell, new CControlCreatedEventArgs(ctrl));
      // Moving focus away commits. When EndEdit itself moves focus back, m_Editor is already null,
      // so this second call finds nothing to do.
      ctrl.Leave += delegate { EndEdit(true); };
      ComboBox cb = ctrl as ComboBox;
      // A drop-down list commits as soon as a choice is made; the commit is posted so the combo's
      // own event finishes before the control is removed.
      if (cb != null && cb.DropDownStyle == ComboBoxStyle.DropDownList)
        cb.SelectionChangeCommitted += delegate { Later(delegate { EndEdit(true); }); };
      return true;
    }

    /// <summary>Ends an edit: bCommit takes the value into the cell and raises the events.</summary>
    public void endEdit(bool bCommit)
    {
      EndEdit(bCommit);
    }

    private void EndEdit(bool bCommit)
    {
      // The fields are cleared before anything else, so calls made again through Leave, Focus or
      // Remove stop at the null check.
      Control ctrl = m_Editor;
      CGridCell cell = m_EditCell;
      if (ctrl == null) return;
      m_Editor = null;
      m_EditCell = null;
      // The old values are kept for Finish to compare with or restore.
      object old = cell.RawValue;
      string strOld = cell.StringValue;
      if (bCommit) cell.ReadEditor(ctrl);
      // Focus goes back to the grid before the control is removed, so it does not jump to another
      // control of the form.
      if (ctrl.ContainsFocus) Focus();
      Controls.Remove(ctrl);
      // Dispose is posted, since EndEdit may be running inside one of the control's own events.
      Later(ctrl.Dispose);
      if (bCommit) Finish(cell, old, strOld);
      Invalidate();
    }

    private void Finish(CGridCell cell, object old, string strOld)
    {
      CancelEventArgs e = new CancelEventArgs();
      if (endCellEdit != null) endCellEdit(cell, e);
      // Raised only when the shown string changed, e.g. typing 5 over 5 raises nothing.
      if (!e.Cancel && cell.StringValue != strOld && cellValueChanged != null)
        cellValueChanged(cell, e);
      // Restores the raw value without the cell's checks, e.g. without the numeric cell's range
      // clamping.
      if (e.Cancel) cell.RawValue = old;
      Invalidate();
    }

    private void Later(MethodInvoker job)
    {
      // Without a handle nothing can be posted, so the job runs at once.
      if (IsHandleCreated && !IsDisposed) BeginInvoke(job);
      else job();
    }

    protected override bool ProcessDialogKey(Keys keyData)
    {
      // Enter commits, Escape drops; returning true keeps the form's AcceptButton and CancelButton
      // from seeing the key.
      if (m_Editor != null && (keyData == Keys.Enter || keyData == Keys.Escape))
      {
        EndEdit(keyData == Keys.Enter);
        return true;
      }
      return base.ProcessDialogKey(keyData);
    }

    #endregion

    #region Mouse and keys

    protected override void OnMouseDown(MouseEventArgs e)
    {
      // Any mouse press commits an open edit first.
      EndEdit(true);
      Focus();
      int r = getRowAt(e.Y);
      int c = getColumnAt(e.X);
      // Clicks on non-selectable rows are ignored.
      if (r >= 0 && m_Rows[r].selectable)
      {
        if (e.X - AutoScrollPosition.X < m_iRowHeadersWidth)
          ClickRowHeader(r, e.Button);
        else if (c >= 0)
        {
          CGridCell cell = CellAt(c, r);
          // A left click on a cell clears the row selection; a right click keeps it.
          if (e.Button == MouseButtons.Left) m_Selected.Clear();
          if (cell != null && cell.selectable)
          {
            bool bWasFocused = m_Focus == new Point(c, r);
            focusedCellPosition = new Point(c, r);
            // A second left click on the focused cell edits it; directClick cells edit on the
            // first click.
            if (e.Button == MouseButtons.Left && (bWasFocused || cell.directClick))
              editCell(cell);
          }
        }
      }
      base.OnMouseDown(e);
    }

    private void ClickRowHeader(int r, MouseButtons button)
    {
      CGridRow row = m_Rows[r];
      if (button == MouseButtons.Right)
      {
        // A right click keeps a selection that contains the row; otherwise only that row is
        // selected.
        if (!m_Selected.Contains(row)) selectedRow = row;
      }
      else if (button == MouseButtons.Left)
      {
        if (multiselect && (ModifierKeys & Keys.Control) != 0)
        {
          // Remove returns false when the row was not selected, so the click toggles it.
          if (!m_Selected.Remove(row)) m_Selected.Add(row);
        }
        else if (multiselect && (ModifierKeys & Keys.Shift) != 0 && m_iAnchor >= 0 && m_iAnchor < m_Rows.Count)
        {
          // Selects anchor to clicked row, both included, skipping non-selectable rows; the anchor
          // stays, so further Shift clicks start at the same row.
          m_Selected.Clear();
          for (int i = Math.Min(m_iAnchor, r); i <= Math.Max(m_iAnchor, r); i++)
            if (m_Rows[i].selectable) m_Selected.Add(m_Rows[i]);
          return;
        }
        else
          selectedRow = row;
        m_iAnchor = r;
      }
      // A row-header click removes the cell focus.
      m_Focus = new Point(-1, -1);
    }

    protected override void OnMouseClick(MouseEventArgs e)
    {
      if (e.Y < m_iHeaderHeight)
      {
        int c = getColumnAt(e.X);
        // A click in the column header row goes to that column's header.
        if (c >= 0) m_Headers[c].RaiseClick(e);
      }
      base.OnMouseClick(e);
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      int r = getRowAt(e.Y);
      CGridRow row = r >= 0 ? m_Rows[r] : null;
      if (row != m_TipRow)
      {
        m_TipRow = row;
        // The row's own tip wins; otherwise the grid's text is shown.
        string str = (row != null && !string.IsNullOrEmpty(row.toolTipText)) ? row.toolTipText : m_strToolTipText;
        // A ToolTip is created only once there is text to show.
        if (m_ToolTip == null && str.Length > 0) m_ToolTip = new ToolTip();
        if (m_ToolTip != null) m_ToolTip.SetToolTip(this, str);
      }
      base.OnMouseMove(e);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      // KeyDown handlers run first and can set Handled to stop the edit.
      base.OnKeyDown(e);
      CGridCell cell = CellAt(m_Focus.X, m_Focus.Y);
      if (!e.Handled && cell != null &&
          (e.KeyCode == Keys.F2 || (e.KeyCode == Keys.Space && cell is CGridCheckBoxCell)))
        e.Handled = editCell(cell);
    }

    protected override void OnScroll(ScrollEventArgs se)
    {
      // Scrolling commits, since the edit control would no longer sit over its cell.
      EndEdit(true);
      base.OnScroll(se);
      Invalidate();
    }

    protected override void OnMouseWheel(MouseEventArgs e)
    {
      EndEdit(true);
      base.OnMouseWheel(e);
      Invalidate();
    }

    protected override void OnTextChanged(EventArgs e)
    {
      base.OnTextChanged(e);
      Invalidate();
    }

    #endregion

    #region Drawing

    protected override void OnPaint(PaintEventArgs e)
    {
      Graphics g = e.Graphics;
      g.Clear(BackColor);
      int dx = AutoScrollPosition.X;
      int dy = AutoScrollPosition.Y;
      HashSet<CGridRow> sel = new HashSet<CGridRow>(m_Selected);
      // The first visible row comes from the scroll offset: dy = -44, row height 22 → starts at
      // row 2. The loop stops at the first row below the client area.
      for (int r = Math.Max(0, -dy / m_iRowHeight); r < m_Rows.Count; r++)
      {
        int y = m_iHeaderHeight + r * m_iRowHeight + dy;
        if (y >= ClientSize.Height) break;
        CGridRow row = m_Rows[r];
        bool bSel = sel.Contains(row);
        Rectangle rc = new Rectangle(dx, y, m_iRowHeadersWidth, m_iRowHeight);
        // A selected row's header is highlighted; otherwise the row's back colour or the system
        // control colour is used.
        Color back = bSel ? m_Highlight : (row.backColor.IsEmpty ? SystemColors.Control : row.backColor);
        DrawBox(g, rc, back);
        int x = rc.X + 2;
        if (row.icon != null)
        {
          g.DrawIcon(row.icon, new Rectangle(x, y + (m_iRowHeight - 16) / 2, 16, 16));
          x += 18;
        }
        DrawText(g, row.text, new Rectangle(x, y, rc.Right - x, m_iRowHeight), bSel ? m_HighlightText : SystemColors.ControlText, HorizontalAlignment.Left);
        x = dx + m_iRowHeadersWidth;
        // Columns past the right edge are not drawn.
        for (int c = 0; c < m_Headers.Count && x < ClientSize.Width; c++)
        {
          int w = ColWidth(c);
          DrawCell(g, CellAt(c, r), new Rectangle(x, y, w, m_iRowHeight), r, c, bSel);
          x += w;
        }
      }
      // The column headers stay on top while the rows scroll under them.
      if (m_iHeaderHeight > 0)
      {
        // Header boxes move with horizontal scrolling (dx) but stay at y 0.
        Rectangle rc = new Rectangle(dx, 0, m_iRowHeadersWidth, m_iHeaderHeight);
        DrawBox(g, rc, SystemColors.Control);
        DrawText(g, Text, rc, SystemColors.ControlText, HorizontalAlignment.Left);
        for (int c = 0; c < m_Headers.Count; c++)
        {
          rc = new Rectangle(rc.Right, 0, ColWidth(c), m_iHeaderHeight);
          DrawBox(g, rc, SystemColors.Control);
          DrawText(g, m_Headers[c].text, rc, SystemColors.ControlText, HorizontalAlignment.Left);
        }
      }
      if (m_bDrawBorder)
        ControlPaint.DrawBorder(g, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
    }

    private void DrawCell(Graphics g, CGridCell cell, Rectangle rc, int r, int c, bool bSel)
    {
      if (cell == null)
      {
        // A missing cell is filled with its column's dummy colour, or the grid's back colour.
        Color dummy = m_Headers[c].m_DummyColor;
        using (SolidBrush b = new SolidBrush(dummy.IsEmpty ? BackColor : dummy))
          g.FillRectangle(b, rc);
        return;
      }
      // Order: selection, then the cell's own colour, then the alternating row colours.
      Color back = bSel ? m_Highlight : (!cell.backColor.IsEmpty ? cell.backColor : (r % 2 == 1 ? m_AltBack : m_RowBack));
      Color fore = bSel ? m_HighlightText : (!cell.enabled ? SystemColors.GrayText : (cell.foreColor.IsEmpty ? ForeColor : cell.foreColor));
      DrawBox(g, rc, back);
      Rectangle rcText = rc;
      CGridCheckBoxCell cb = cell as CGridCheckBoxCell;
      if (cb != null)
      {
        // A check box that cannot be edited is drawn inactive.
        ButtonState st = (cb.Value ? ButtonState.Checked : ButtonState.Normal) | (cell.CanEdit ? 0 : ButtonState.Inactive);
        ControlPaint.DrawCheckBox(g, new Rectangle(rc.X + 3, rc.Y + (rc.Height - 13) / 2, 13, 13), st | ButtonState.Flat);
        rcText = new Rectangle(rc.X + 18, rc.Y, rc.Width - 18, rc.Height);
      }
      else if (cell is CGridComboBoxCell && cell.CanEdit && rc.Width > 2 * rc.Height)
      {
        ControlPaint.DrawComboButton(g, new Rectangle(rc.Right - rc.Height + 2, rc.Y + 2, rc.Height - 4, rc.Height - 4), ButtonState.Flat);
        rcText = new Rectangle(rc.X, rc.Y, rc.Width - rc.Height, rc.Height);
      }
      DrawText(g, cell.DisplayText, rcText, fore, cell.m_Align);
      if (m_Focus.X == c && m_Focus.Y == r)
        ControlPaint.DrawFocusRectangle(g, Rectangle.Inflate(rc, -2, -2));
    }

    private static void DrawBox(Graphics g, Rectangle rc, Color back)
    {
      using (SolidBrush b = new SolidBrush(back))
        g.FillRectangle(b, rc);
      // The border is drawn inside the box, so the right and bottom edges stay within rc.
      g.DrawRectangle(SystemPens.ControlDark, rc.X, rc.Y, rc.Width - 1, rc.Height - 1);
    }

    private void DrawText(Graphics g, string str, Rectangle rc, Color fore, HorizontalAlignment align)
    {
      if (string.IsNullOrEmpty(str)) return;
      // One line, vertically centred, cut with an ellipsis; NoPrefix shows & as written.
      TextFormatFlags f = textFormatFlags | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine |
                          TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix;
      if (align == HorizontalAlignment.Center) f |= TextFormatFlags.HorizontalCenter;
      else if (align == HorizontalAlignment.Right) f |= TextFormatFlags.Right;
      // Leaves 3 px of space on each side.
      TextRenderer.DrawText(g, str, Font, Rectangle.Inflate(rc, -3, 0), fore, f);
    }

    #endregion

    protected override void Dispose(bool disposing)
    {
      // Also disposes a ToolTip the grid created itself on mouse move.
      if (disposing && m_ToolTip != null) m_ToolTip.Dispose();
      base.Dispose(disposing);
    }
  }
}
