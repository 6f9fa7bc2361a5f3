using System.Collections.Generic;

namespace IXRIRIO.E33_Utils
{
  /// <summary>
  /// A list of text lines (e.g. the lines of one section of a symbol table).
  /// </summary>
  public class StrList : List<string>
  {
  }
}
