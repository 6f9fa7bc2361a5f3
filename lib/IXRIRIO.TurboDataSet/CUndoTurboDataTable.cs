using System;
using System.Collections.Generic;
using IXRIRIO.E33_Utils;

namespace IXRIRIO.TurboDataSet
{
  /// <summary>
  /// A table of the plant file: named columns, rows of strings. Every cell is text; numbers and
  /// IDs are read with GpConvert. A change through setItem/addRow/deleteRow marks the table and
  /// its data set as modified; the "_NC" variants change without marking.
  /// </summary>
  [Serializable]
  public class CUndoTurboDataTable
  {
    private string m_strName;
    private List<string> m_listColumns = new List<string>();
    private List<string[]> m_listRows = new List<string[]>();
    private bool m_bModified = false;
    private bool m_bUndoRedoModified = false;

    internal CUndoTurboDataSet m_oOwner = null;

    public CUndoTurboDataTable(string strName)
    {
      m_strName = strName;
    }

    public string Name { get { return m_strName; } }

    public int rowCount { get { return m_listRows.Count; } }

    public int columnCount { get { return m_listColumns.Count; } }

    public List<string> Columns { get { return new List<string>(m_listColumns); } }

    /// <summary>
    /// Set by a change since the flags were last reset (saving resets them).
    /// </summary>
    public bool modified
    {
      get { return m_bModified; }
      set { m_bModified = value; }
    }

    /// <summary>
    /// Set when an undo or redo changed the content of this table.
    /// </summary>
    public bool undoRedoModified
    {
      get { return m_bUndoRedoModified; }
      set { m_bUndoRedoModified = value; }
    }

    protected void Changed()
    {
      m_bModified = true;
      if (m_oOwner != null)
      {
        m_oOwner.modified = true;
        // the controllers' symbol tables are built from the plant's tables
        m_oOwner.SymTabModified();
      }
    }

    #region Spalten
    /// <summary>
    /// Index of a column; the exact name first, then the name without regard to case; -1 if absent.
    /// </summary>
    public int columnIndex(string strColumn)
    {
      int idx = m_listColumns.IndexOf(strColumn);
      if (idx < 0)
        idx = m_listColumns.FindIndex(c => string.Equals(c, strColumn, StringComparison.OrdinalIgnoreCase));
      return idx;
    }

    public bool containsColumn(string strColumn)
    {
      return columnIndex(strColumn) >= 0;
    }

    public void addColumn(string strColumn)
    {
      if (containsColumn(strColumn)) return;
      m_listColumns.Add(strColumn);
      for (int i = 0; i < m_listRows.Count; i++)
      {
        string[] row = m_listRows[i];
        Array.Resize(ref row, m_listColumns.Count);
        row[row.Length - 1] = "";
        m_listRows[i] = row;
      }
    }

    private int ColumnOrThrow(string strColumn)
    {
      int idx = columnIndex(strColumn);
      if (idx < 0)
        throw new ArgumentException("Table " + m_strName + ": no column " + strColumn);
      return idx;
    }
    #endregion

    #region Zeilen lesen
    public string getItem(string strColumn, int iRow)
    {
      return getItem(ColumnOrThrow(strColumn), iRow);
    }

    public string getItem(int iColumn, int iRow)
    {
      string str = m_listRows[iRow][iColumn];
      return str ?? "";
    }

    public int getItemInt(string strColumn, int iRow)
    {
      return GpConvert.ToInt(getItem(strColumn, iRow));
    }

    public uint getItemUInt(string strColumn, int iRow)
    {
      return GpConvert.ToUInt(getItem(strColumn, iRow));
    }

    public string[] getRowCopy(int iRow)
    {
      string[] row = m_listRows[iRow];
      string[] copy = new string[row.Length];
      for (int i = 0; i < row.Length; i++)
        copy[i] = row[i] ?? "";
      return copy;
    }

    public int findRowIndex(string strColumn, string strValue)
    {
      int iCol = columnIndex(strColumn);
      if (iCol < 0) return -1;
      for (int i = 0; i < m_listRows.Count; i++)
        if ((m_listRows[i][iCol] ?? "") == strValue)
          return i;
      return -1;
    }

    public List<int> findRowIndexes(string strColumn, string strValue)
    {
      List<int> list = new List<int>();
      int iCol = columnIndex(strColumn);
      if (iCol < 0) return list;
      for (int i = 0; i < m_listRows.Count; i++)
        if ((m_listRows[i][iCol] ?? "") == strValue)
          list.Add(i);
      return list;
    }

    /// <summary>
    /// The rows whose every named column holds the value at the same position.
    /// </summary>
    public List<int> findRowIndexesAND(string[] columns, string[] values)
    {
      List<int> list = new List<int>();
      int[] cols = new int[columns.Length];
      for (int c = 0; c < columns.Length; c++)
      {
        cols[c] = columnIndex(columns[c]);
        if (cols[c] < 0) return list;
      }
      for (int i = 0; i < m_listRows.Count; i++)
      {
        bool bAll = true;
        for (int c = 0; c < cols.Length && bAll; c++)
          bAll = (m_listRows[i][cols[c]] ?? "") == values[c];
        if (bAll) list.Add(i);
      }
      return list;
    }
    #endregion

    #region Zeilen schreiben
    public void setItem(string strColumn, int iRow, string strValue)
    {
      int iCol = columnIndex(strColumn);
      if (iCol < 0)
      {
        addColumn(strColumn);
        iCol = m_listColumns.Count - 1;
      }
      setItem(iCol, iRow, strValue);
    }

    public void setItem(int iColumn, int iRow, string strValue)
    {
      strValue = strValue ?? "";
      if ((m_listRows[iRow][iColumn] ?? "") == strValue) return;
      m_listRows[iRow][iColumn] = strValue;
      Changed();
    }

    public void setItem_NC(string strColumn, int iRow, string strValue)
    {
      int iCol = columnIndex(strColumn);
      if (iCol < 0)
      {
        addColumn(strColumn);
        iCol = m_listColumns.Count - 1;
      }
      setItem_NC(iCol, iRow, strValue);
    }

    public void setItem_NC(int iColumn, int iRow, string strValue)
    {
      m_listRows[iRow][iColumn] = strValue ?? "";
    }

    /// <summary>
    /// Copies the values into the row by position (as many as both have).
    /// </summary>
    public void setRow(string[] data, int iRow)
    {
      int n = Math.Min(data.Length, m_listColumns.Count);
      for (int i = 0; i < n; i++)
        setItem(i, iRow, data[i]);
    }

    public int addRow()
    {
      int idx = addRow_NC();
      Changed();
      return idx;
    }

    /// <summary>
    /// Adds an empty row; columns of the list that the table lacks are added first.
    /// </summary>
    public int addRow(string[] columns)
    {
      int idx = addRow_NC(columns);
      Changed();
      return idx;
    }

    public int addRow_NC()
    {
      string[] row = new string[m_listColumns.Count];
      for (int i = 0; i < row.Length; i++) row[i] = "";
      m_listRows.Add(row);
      return m_listRows.Count - 1;
    }

    public int addRow_NC(string[] columns)
    {
      if (columns != null)
        foreach (string s in columns)
          addColumn(s);
      return addRow_NC();
    }

    public void deleteRow(int iRow)
    {
      m_listRows.RemoveAt(iRow);
      Changed();
    }

    public void Clear()
    {
      if (m_listRows.Count == 0) return;
      m_listRows.Clear();
      Changed();
    }

    /// <summary>
    /// Orders the rows by the text of a column (ordinal).
    /// </summary>
    public void sort(string strColumn)
    {
      int iCol = ColumnOrThrow(strColumn);
      List<string[]> sorted = new List<string[]>(m_listRows);
      // a stable sort, so rows with equal keys keep their order
      sorted = new List<string[]>(System.Linq.Enumerable.OrderBy(sorted, r => r[iCol] ?? "", StringComparer.Ordinal));
      bool bSame = true;
      for (int i = 0; i < sorted.Count && bSame; i++)
        bSame = ReferenceEquals(sorted[i], m_listRows[i]);
      if (bSame) return;
      m_listRows = sorted;
      Changed();
    }
    #endregion

    #region Zustand (Undo)
    internal CUndoTurboDataTable CloneTable()
    {
      CUndoTurboDataTable copy = new CUndoTurboDataTable(m_strName);
      copy.m_listColumns.AddRange(m_listColumns);
      foreach (string[] row in m_listRows)
        copy.m_listRows.Add((string[])row.Clone());
      return copy;
    }

    internal bool SameContent(CUndoTurboDataTable other)
    {
      if (other == null || other.m_listRows.Count != m_listRows.Count || other.m_listColumns.Count != m_listColumns.Count)
        return false;
      for (int c = 0; c < m_listColumns.Count; c++)
        if (m_listColumns[c] != other.m_listColumns[c]) return false;
      for (int r = 0; r < m_listRows.Count; r++)
        for (int c = 0; c < m_listColumns.Count; c++)
          if ((m_listRows[r][c] ?? "") != (other.m_listRows[r][c] ?? "")) return false;
      return true;
    }

    internal void CopyContentFrom(CUndoTurboDataTable other)
    {
      m_listColumns = new List<string>(other.m_listColumns);
      m_listRows = new List<string[]>();
      foreach (string[] row in other.m_listRows)
        m_listRows.Add((string[])row.Clone());
    }

    internal long MemSize()
    {
      long l = 0;
      foreach (string[] row in m_listRows)
        foreach (string s in row)
          l += (s == null ? 0 : s.Length * 2) + 8;
      return l;
    }
    #endregion
  }
}
