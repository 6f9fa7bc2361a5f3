namespace IXRIRIO.GrafPro.SymTab
{
  public static partial class SymbTabValue
  {
    /// <summary>
    /// The default of a symbol table entry written "KEY=DEFAULT" (e.g. "ARCH=10" gives "10", the
    /// archive cycle in minutes); "" when the text has no '='.
    /// </summary>
    public static string GetDefaultValue(string strEntry)
    {
      int i = (strEntry ?? "").IndexOf('=');
      return i < 0 ? "" : strEntry.Substring(i + 1).Trim();
    }
  }
}
