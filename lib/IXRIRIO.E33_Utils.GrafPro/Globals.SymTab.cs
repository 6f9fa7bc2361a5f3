namespace IXRIRIO.E33_Utils.GrafPro
{
  public static partial class Globals
  {
    /// <summary>The symbol tables of the plant's stations (an AnlagenSymtabs) made at the last system start; null while none.</summary>
    public static object AnlagenSymtabs;
  }
}
