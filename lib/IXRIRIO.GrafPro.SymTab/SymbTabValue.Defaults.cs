namespace IXRIRIO.GrafPro.SymTab
{
  public static partial class SymbTabValue
  {
    /// <summary>
    /// The value the controller takes for an item the symbol table leaves out, given as the item
    /// line with that value ("ARCH=10" gives "10"); a line without '=' gives "".
    /// </summary>
    public static string GetDefaultValue(string strItemLine)
    {
      int i = (strItemLine ?? "").IndexOf('=');
      return i < 0 ? "" : strItemLine.Substring(i + 1).Trim();
    }
  }
}
