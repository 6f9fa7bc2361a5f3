namespace IXRIRIO.GrafPro.Bibliothek
{
  /// <summary>
  /// Helpers for the tables of a plant data set.
  /// </summary>
  public static class SaDbUtils
  {
    /// <summary>
    /// The table of that name with all the columns given (in that order when new); made when missing.
    /// </summary>
    public static TurboDataTableGP AddTableAndColumns(TurboDataSetGP ds, string strTabName, string[] columns)
    {
      if (ds == null) return null;
      TurboDataTableGP tab = ds.getTable(strTabName);
      if (tab == null)
      {
        tab = new TurboDataTableGP(strTabName);
        ds.addTable(tab);
      }
      foreach (string col in columns)
        tab.addColumn(col);
      return tab;
    }
  }
}
