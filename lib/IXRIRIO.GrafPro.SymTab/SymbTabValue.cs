using IXRIRIO.GrafPro.DbUtils;

namespace IXRIRIO.GrafPro.SymTab
{
  /// <summary>
  /// The names the program gives objects that the user has not named (the controller's symbol
  /// table knows objects by these names).
  /// </summary>
  public static partial class SymbTabValue
  {
    /// <summary>
    /// The default name of a data point or parameter: its kind group and running number, "DP_12".
    /// </summary>
    public static string CreateDpDefaultName(uint uiId)
    {
      string strGroup = IdMgr.GetKennerGroupFromID(uiId);
      if (strGroup.Length == 0) strGroup = "OBJ";
      return strGroup + "_" + IdMgr.IdToString(uiId, "d");
    }

    /// <summary>
    /// The default name of a function block: "FB", the library number of the block and its running
    /// number, "FB120_7".
    /// </summary>
    public static string CreateIoFBDefaultName(int iId, int iIdBibFb)
    {
      return "FB" + iIdBibFb.ToString() + "_" + IdMgr.IdToString((uint)iId, "d");
    }
  }
}
