using System;
using System.Collections.Generic;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;

namespace IXRIRIO.GrafPro.Bibliothek
{
  /// <summary>
  /// A collection of the plant's objects kept in one table of the plant data set: each row is an
  /// object, found by its key columns (KeyFelder; IDs as "0x" + 8 hex digits). Objects handed out
  /// carry a copy of their row and write every change through to the row.
  /// </summary>
  [Serializable]
  public abstract class CSaGProTabelle
  {
    protected TurboDataSetGP m_ds;

    protected CSaGProTabelle(TurboDataSetGP ds)
    {
      m_ds = ds;
    }

    public abstract string TabName { get; }

    /// <summary>The columns of the table; the first is the ID.</summary>
    public abstract string[] Felder { get; }

    /// <summary>The columns that find a row (default: the ID column).</summary>
    public virtual string[] KeyFelder { get { return new string[] { Felder[0] }; } }

    public string IdFeld { get { return Felder[0]; } }

    /// <summary>The number of objects (rows).</summary>
    public int Count { get { return Table.rowCount; } }

    /// <summary>
    /// Follows the plant to a replaced data set.
    /// </summary>
    public void OnUpdateDataSet(TurboDataSetGP ds)
    {
      m_ds = ds;
    }

    /// <summary>The table (made, with all columns, when the plant has none yet).</summary>
    public TurboDataTableGP Table
    {
      get { return SaDbUtils.AddTableAndColumns(m_ds, TabName, Felder); }
    }

    #region Zeilen
    public Dictionary<string, string> ReadRow(TurboDataTableGP tab, int row)
    {
      Dictionary<string, string> werte = new Dictionary<string, string>();
      foreach (string col in tab.Columns)
        werte[col] = tab.getItem(col, row);
      foreach (string col in Felder)
        if (!werte.ContainsKey(col)) werte[col] = "";
      return werte;
    }

    public int FindRow(uint uiId)
    {
      return Table.findRowIndex(IdFeld, GpConvert.ToHex(uiId));
    }

    protected int FindRow(TurboDataTableGP tab, Dictionary<string, string> werte)
    {
      string[] keys = KeyFelder;
      string[] values = new string[keys.Length];
      for (int i = 0; i < keys.Length; i++)
        values[i] = werte.ContainsKey(keys[i]) ? werte[keys[i]] : "";
      List<int> rows = tab.findRowIndexesAND(keys, values);
      return rows.Count > 0 ? rows[0] : -1;
    }

    /// <summary>The values of the row with that ID; null when none.</summary>
    public Dictionary<string, string> ReadRow(uint uiId)
    {
      TurboDataTableGP tab = Table;
      int row = tab.findRowIndex(IdFeld, GpConvert.ToHex(uiId));
      return row < 0 ? null : ReadRow(tab, row);
    }

    /// <summary>All rows (their values).</summary>
    public List<Dictionary<string, string>> ReadAll()
    {
      List<Dictionary<string, string>> list = new List<Dictionary<string, string>>();
      TurboDataTableGP tab = Table;
      for (int row = 0; row < tab.rowCount; row++)
        list.Add(ReadRow(tab, row));
      return list;
    }

    /// <summary>
    /// Writes one value of the object's row (found by its key columns).
    /// </summary>
    internal void WriteValue(Dictionary<string, string> werte, string strCol, string strValue)
    {
      TurboDataTableGP tab = Table;
      int row = FindRow(tab, werte);
      if (row >= 0)
        tab.setItem(strCol, row, strValue);
    }

    /// <summary>
    /// Writes all values of an object into its row; a new row when the table has none for it.
    /// </summary>
    public void WriteRow(Dictionary<string, string> werte)
    {
      TurboDataTableGP tab = Table;
      int row = FindRow(tab, werte);
      if (row < 0)
        row = tab.addRow(Felder);
      foreach (KeyValuePair<string, string> kvp in werte)
        tab.setItem(kvp.Key, row, kvp.Value);
    }

    /// <summary>
    /// Deletes the rows whose column holds the value; the number deleted.
    /// </summary>
    public int DeleteRows(string strCol, string strValue)
    {
      TurboDataTableGP tab = Table;
      List<int> rows = tab.findRowIndexes(strCol, strValue);
      for (int i = rows.Count - 1; i >= 0; i--)
        tab.deleteRow(rows[i]);
      return rows.Count;
    }

    public int DeleteRow(uint uiId)
    {
      return DeleteRows(IdFeld, GpConvert.ToHex(uiId));
    }
    #endregion

    /// <summary>
    /// The rows whose plan column (idPM, ...) names a plan that is a key (uint or int) of the table;
    /// with a null table, all rows.
    /// </summary>
    protected static bool InPlanTable(System.Collections.Hashtable tabPlan, uint uiPlan)
    {
      return tabPlan == null || tabPlan.ContainsKey(uiPlan) || tabPlan.ContainsKey((int)uiPlan);
    }

    /// <summary>
    /// Writes the positions given by the plan view (object ID as "X8" -> drawing data) into the
    /// drawing column of the objects of the plan; the number changed.
    /// </summary>
    protected int SyncBauPlan(string strPlanCol, string strBauPlanCol, int iIdPlan, System.Collections.Hashtable tabGoObjectInPlan)
    {
      if (tabGoObjectInPlan == null) return 0;
      int n = 0;
      TurboDataTableGP tab = Table;
      for (int row = 0; row < tab.rowCount; row++)
      {
        if (tab.getItemInt(strPlanCol, row) != iIdPlan) continue;
        string strKey = tab.getItemUInt(IdFeld, row).ToString("X8");
        string strBauPlan = tabGoObjectInPlan[strKey] as string;
        if (strBauPlan != null && strBauPlan != tab.getItem(strBauPlanCol, row))
        {
          tab.setItem(strBauPlanCol, row, strBauPlan);
          n++;
        }
      }
      return n;
    }
  }

  /// <summary>
  /// An object of a plant table: a copy of its row. Without an owner (a copy for the clipboard or
  /// an editor) changes stay in the object; with one they go to the row too.
  /// </summary>
  [Serializable]
  public abstract class CSaGPItemTab
  {
    [NonSerialized]
    internal CSaGProTabelle m_owner;
    protected Dictionary<string, string> m_werte;

    protected CSaGPItemTab(CSaGProTabelle owner, Dictionary<string, string> werte)
    {
      m_owner = owner;
      m_werte = werte ?? new Dictionary<string, string>();
    }

    public CSaGProTabelle Owner { get { return m_owner; } }

    /// <summary>A copy of the object's values.</summary>
    public Dictionary<string, string> Werte { get { return new Dictionary<string, string>(m_werte); } }

    protected string Get(string strCol)
    {
      string str;
      return m_werte.TryGetValue(strCol, out str) ? (str ?? "") : "";
    }

    protected void Set(string strCol, string strValue)
    {
      strValue = strValue ?? "";
      if (Get(strCol) == strValue && m_werte.ContainsKey(strCol)) return;
      m_werte[strCol] = strValue;
      if (m_owner != null)
        m_owner.WriteValue(m_werte, strCol, strValue);
    }

    protected uint GetUInt(string strCol) { return GpConvert.ToUInt(Get(strCol)); }
    protected int GetInt(string strCol) { return GpConvert.ToInt(Get(strCol)); }
    protected void SetId(string strCol, uint uiId) { Set(strCol, GpConvert.ToHex(uiId)); }
  }
}
