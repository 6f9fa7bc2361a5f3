/*
 * Holds the tables of one plant file in memory, reads and writes them as XML, and keeps a bounded
 * list of snapshots for undo and redo. Every table that enters through addTable, readXml or a
 * restore gets this set as m_oOwner. storeDS clones all tables into a State and moves the cursor
 * m_iCurrentState onto it. The restore calls move that cursor and copy the chosen snapshot back
 * into the live table objects. Change tracking combines the set's own flag with each table's
 * modified and undoRedoModified flags.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace IXRIRIO.TurboDataSet
{
  /// <summary>
  /// The tables of one plant file, kept in memory, with undo/redo by snapshots. storeDS records the
  /// current content as a state; restorePreviousState/restoreNextState step back and forth through
  /// the recorded states (a new storeDS after an undo drops the states that could be redone).
  /// XML form: &lt;TurboDataSet&gt; with one &lt;Table Name=".." Columns="a;b;.."&gt; per table and
  /// one &lt;Row a=".." b=".."/&gt; per row (an absent attribute is an empty cell).
  /// </summary>
  [Serializable]
  public class CUndoTurboDataSet
  {
    public delegate void OnUndoRedoStatesChanged(string strProjektName, int iNumUndoStates, int iNumRedoStates, int iMemInUse);

    /// <summary>
    /// The attribute targets the event's hidden backing field, so subscribers are not serialized
    /// along with the data.
    /// </summary>
    [field: NonSerialized]
    public event OnUndoRedoStatesChanged doUndoRedoStatesChanged;

    /// <summary>
    /// One snapshot: its label, the CloneTable copies of all tables, and the sum of their MemSize
    /// values, which RaiseStatesChanged adds up over all states.
    /// </summary>
    private class State
    {
      public string Text;
      public List<CUndoTurboDataTable> Tables = new List<CUndoTurboDataTable>();
      public long Mem;
    }

    private List<CUndoTurboDataTable> m_listTables = new List<CUndoTurboDataTable>();
    private List<State> m_listStates = new List<State>();
    /// <summary>
    /// -1 means no state is stored; otherwise it is the index of the state the tables now match,
    /// and the states after it are the ones that can be redone.
    /// </summary>
    private int m_iCurrentState = -1;
    private bool m_bModified = false;
    /// <summary>
    /// Raised by SymTabModified and cleared only by ResetSymTabModified; neither ResetModifiedFlags
    /// nor readXml touches it.
    /// </summary>
    private int m_iSymTabModified = 0;
    private string m_strProjektName = "";

    /// <summary>
    /// The most undo states kept; the oldest are dropped.
    /// </summary>
    public int MaxStates = 50;

    public string ProjektName
    {
      get { return m_strProjektName; }
      set { m_strProjektName = value ?? ""; }
    }

    #region Tabellen
    public int tableCount { get { return m_listTables.Count; } }

    /// <summary>
    /// An exact, case-sensitive match wins over a case-insensitive one: with tables "A" and "a",
    /// the name "a" finds "a", and with only "A" present, "a" still finds "A".
    /// </summary>
    public CUndoTurboDataTable getTableBase(string strName)
    {
      foreach (CUndoTurboDataTable tab in m_listTables)
        if (tab.Name == strName) return tab;
      foreach (CUndoTurboDataTable tab in m_listTables)
        if (string.Equals(tab.Name, strName, StringComparison.OrdinalIgnoreCase)) return tab;
      return null;
    }

    public List<string> TableNames
    {
      get
      {
        List<string> list = new List<string>();
        foreach (CUndoTurboDataTable tab in m_listTables) list.Add(tab.Name);
        return list;
      }
    }

    /// <summary>
    /// Adds the table; a table of the same name is replaced.
    /// </summary>
    public void addTable(CUndoTurboDataTable table)
    {
      // getTableBase ignores case as a fallback, so adding "PLAN" replaces an existing "plan"; the
      // new table always goes to the end of the list.
      CUndoTurboDataTable old = getTableBase(table.Name);
      if (old != null) m_listTables.Remove(old);
      table.m_oOwner = this;
      m_listTables.Add(table);
      modified = true;
    }

    public void removeTable(string strName)
    {
      CUndoTurboDataTable old = getTableBase(strName);
      if (old != null)
      {
        m_listTables.Remove(old);
        old.m_oOwner = null;
        modified = true;
      }
    }

    /// <summary>
    /// Makes the table object the data set holds for a table name; derived sets give their own kind.
    /// </summary>
    protected virtual CUndoTurboDataTable CreateTable(string strName)
    {
      return new CUndoTurboDataTable(strName);
    }
    #endregion

    #region Geändert
    public bool modified
    {
      get { return m_bModified; }
      set { m_bModified = value; }
    }

    /// <summary>
    /// True when a table changed since the last save (or an undo/redo changed a table).
    /// </summary>
    public bool HasChanged
    {
      get
      {
        if (m_bModified) return true;
        foreach (CUndoTurboDataTable tab in m_listTables)
          if (tab.modified || tab.undoRedoModified) return true;
        return false;
      }
    }

    public void ResetModifiedFlags()
    {
      m_bModified = false;
      foreach (CUndoTurboDataTable tab in m_listTables)
      {
        tab.modified = false;
        tab.undoRedoModified = false;
      }
    }

    /// <summary>
    /// Count of changes that concern the symbol tables of the controllers (0 = none).
    /// </summary>
    public int IsSymTabModified { get { return m_iSymTabModified; } }

    public void SymTabModified()
    {
      m_iSymTabModified++;
    }

    public void ResetSymTabModified()
    {
      m_iSymTabModified = 0;
    }
    #endregion

    #region XML
    public void readXml(string strFile)
    {
      XmlDocument doc = new XmlDocument();
      doc.XmlResolver = null;
      doc.Load(strFile);
      // Tables are built into a new list and swapped in only after the whole file has been read,
      // so a load that throws leaves the current tables untouched.
      List<CUndoTurboDataTable> list = new List<CUndoTurboDataTable>();
      foreach (XmlNode node in doc.DocumentElement.ChildNodes)
      {
        XmlElement elTab = node as XmlElement;
        if (elTab == null || elTab.Name != "Table") continue;
        CUndoTurboDataTable tab = CreateTable(elTab.GetAttribute("Name"));
        // RemoveEmptyEntries drops empty names from ";;" or a missing attribute, and DecodeName
        // reverses the EncodeLocalName used by saveXml (a space is written as _x0020_).
        foreach (string col in elTab.GetAttribute("Columns").Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
          tab.addColumn(XmlConvert.DecodeName(col));
        List<string> cols = tab.Columns;
        foreach (XmlNode nodeRow in elTab.ChildNodes)
        {
          XmlElement elRow = nodeRow as XmlElement;
          if (elRow == null || elRow.Name != "Row") continue;
          int iRow = tab.addRow_NC();
          foreach (XmlAttribute att in elRow.Attributes)
          {
            string strCol = XmlConvert.DecodeName(att.Name);
            // Attributes not named in Columns add their column on the fly, so a file whose Columns
            // attribute is incomplete still loads.
            if (!tab.containsColumn(strCol)) tab.addColumn(strCol);
            tab.setItem_NC(strCol, iRow, att.Value);
          }
        }
        tab.m_oOwner = this;
        list.Add(tab);
      }
      m_listTables = list;
      // Loading discards the undo history without raising the states event, so undo only becomes
      // possible after two further storeDS calls.
      m_listStates.Clear();
      m_iCurrentState = -1;
      ResetModifiedFlags();
    }

    public void saveXml(string strFile)
    {
      string strDir = Path.GetDirectoryName(strFile);
      if (!string.IsNullOrEmpty(strDir) && !Directory.Exists(strDir))
        Directory.CreateDirectory(strDir);
      XmlWriterSettings settings = new XmlWriterSettings();
      settings.Indent = true;
      settings.Encoding = new UTF8Encoding(false);
      // Line breaks inside cell values are written as character references, so they survive
      // attribute normalization when the file is read back.
      settings.NewLineHandling = NewLineHandling.Entitize;
      using (XmlWriter w = XmlWriter.Create(strFile, settings))
      {
        w.WriteStartElement("TurboDataSet");
        w.WriteAttributeString("Name", m_strProjektName);
        foreach (CUndoTurboDataTable tab in m_listTables)
        {
          List<string> cols = tab.Columns;
          // One encoded list serves both the Columns attribute and the row attribute names, so a
          // row's attributes always match the declared column names.
          List<string> encoded = cols.ConvertAll(c => XmlConvert.EncodeLocalName(c));
          w.WriteStartElement("Table");
          w.WriteAttributeString("Name", tab.Name);
          w.WriteAttributeString("Columns", string.Join(";", encoded.ToArray()));
          for (int r = 0; r < tab.rowCount; r++)
          {
            w.WriteStartElement("Row");
            for (int c = 0; c < cols.Count; c++)
            {
              string str = tab.getItem(c, r);
              if (str.Length > 0)
                w.WriteAttributeString(encoded[c], str);
            }
            w.WriteEndElement();
          }
          w.WriteEndElement();
        }
        w.WriteEndElement();
      }
    }
    #endregion

    #region Undo / Redo
    /// <summary>
    /// With three states and the cursor at 2, there are two undo steps and no redo step; Max turns
    /// the empty case (-1) into 0.
    /// </summary>
    public int NumUndoStates { get { return Math.Max(m_iCurrentState, 0); } }

    /// <summary>
    /// With no states this gives 0 - 1 - (-1) = 0.
    /// </summary>
    public int NumRedoStates { get { return m_listStates.Count - 1 - m_iCurrentState; } }

    /// <summary>
    /// The label of the state the data set is in; "" before the first store.
    /// </summary>
    public string CurrentStateText { get { return m_iCurrentState >= 0 ? m_listStates[m_iCurrentState].Text : ""; } }

    /// <summary>
    /// Records the current content as a new state.
    /// </summary>
    public void storeDS(string strText)
    {
      // Storing after an undo cuts off the redo branch: with five states and the cursor at 2,
      // indices 3 and 4 are removed.
      if (m_iCurrentState >= 0 && m_iCurrentState < m_listStates.Count - 1)
        m_listStates.RemoveRange(m_iCurrentState + 1, m_listStates.Count - m_iCurrentState - 1);
      State st = new State();
      st.Text = strText;
      foreach (CUndoTurboDataTable tab in m_listTables)
      {
        CUndoTurboDataTable copy = tab.CloneTable();
        st.Tables.Add(copy);
        st.Mem += copy.MemSize();
      }
      m_listStates.Add(st);
      // The oldest states are dropped first, and at least one state is always kept, even when
      // MaxStates is 0 or negative.
      while (m_listStates.Count > Math.Max(MaxStates, 1))
        m_listStates.RemoveAt(0);
      m_iCurrentState = m_listStates.Count - 1;
      RaiseStatesChanged();
    }

    public void deleteAllStates()
    {
      m_listStates.Clear();
      m_iCurrentState = -1;
      RaiseStatesChanged();
    }

    public bool restorePreviousState()
    {
      // Index 0 is the oldest state, so the first storeDS only sets a baseline and undo needs at
      // least two stored states.
      if (m_iCurrentState <= 0) return false;
      m_iCurrentState--;
      RestoreState(m_listStates[m_iCurrentState]);
      return true;
    }

    public bool restoreNextState()
    {
      if (m_iCurrentState < 0 || m_iCurrentState >= m_listStates.Count - 1) return false;
      m_iCurrentState++;
      RestoreState(m_listStates[m_iCurrentState]);
      return true;
    }

    /// <summary>
    /// The table list is rebuilt in the order the snapshot has. A table found by name keeps its
    /// object and gets the saved content only when it differs. A missing table is created through
    /// CreateTable. Tables the snapshot lacks leave the list.
    /// </summary>
    private void RestoreState(State st)
    {
      List<CUndoTurboDataTable> list = new List<CUndoTurboDataTable>();
      foreach (CUndoTurboDataTable saved in st.Tables)
      {
        CUndoTurboDataTable tab = getTableBase(saved.Name);
        if (tab == null)
        {
          tab = CreateTable(saved.Name);
          tab.m_oOwner = this;
          tab.CopyContentFrom(saved);
          tab.undoRedoModified = true;
        }
        else if (!tab.SameContent(saved))
        {
          tab.CopyContentFrom(saved);
          tab.undoRedoModified = true;
        }
        list.Add(tab);
      }
      // A table added or dropped shows up in no table's flags, so the set's own flag records it.
      if (list.Count != m_listTables.Count)
        m_bModified = true;
      m_listTables = list;
      RaiseStatesChanged();
    }

    private void RaiseStatesChanged()
    {
      // Copying the handler first keeps it from turning null between the check and the call.
      OnUndoRedoStatesChanged handler = doUndoRedoStatesChanged;
      if (handler != null)
      {
        long mem = 0;
        foreach (State st in m_listStates) mem += st.Mem;
        // The total is capped at int.MaxValue so that the cast cannot wrap to a negative number.
        handler(m_strProjektName, NumUndoStates, NumRedoStates, (int)Math.Min(mem, int.MaxValue));
      }
    }
    #endregion
  }
}
