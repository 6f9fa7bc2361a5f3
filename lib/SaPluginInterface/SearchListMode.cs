namespace SaPluginInterface
{
  /// <summary>How the search list moves when it finds something.</summary>
  public enum SearchListMode
  {
    CursorStillAndSingleRow = 0,
    Keywords = 1,
  }

  /// <summary>Whether the search list heeds case.</summary>
  public enum SearchListCaseSensitive
  {
    CaseInsensitive = 0,
    CaseSensitive = 1,
  }
}
