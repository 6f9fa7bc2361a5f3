using System.Collections.Generic;

namespace IXRIRIO.E33_Utils
{
  /// <summary>
  /// Lists made from texts.
  /// </summary>
  public static class ListUtils
  {
    /// <summary>The comma-separated entries of the text, trimmed ("50, 100" gives "50", "100"); empty ones left out.</summary>
    public static List<string> MakeGenericList(string strListe)
    {
      List<string> list = new List<string>();
      foreach (string str in (strListe ?? "").Split(','))
        if (str.Trim().Length > 0)
          list.Add(str.Trim());
      return list;
    }
  }
}
