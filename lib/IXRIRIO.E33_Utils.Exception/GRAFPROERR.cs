namespace IXRIRIO.E33_Utils.Exception
{
  /// <summary>
  /// Error numbers of the program's checks (Func.CHECK).
  /// </summary>
  public enum GRAFPROERR : uint
  {
    /// <summary>The action needs an open plant (the number the other plant checks use, 10000).</summary>
    ERR_ACTION_NOT_ALLOWED = 10000,
  }
}
