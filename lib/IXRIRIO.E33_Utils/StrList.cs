using System.Collections.Generic;

namespace IXRIRIO.E33_Utils
{
  /// <summary>
  /// A list of text lines (e.g. the lines of one section of a symbol table).
  /// </summary>
  public partial class StrList : List<string>
  {
    /// <summary>
    /// The separator ToString puts between the lines.
    /// </summary>
    public string Trenner = "\r\n";

    public override string ToString()
    {
      return string.Join(Trenner ?? "", ToArray());
    }
  }
}
