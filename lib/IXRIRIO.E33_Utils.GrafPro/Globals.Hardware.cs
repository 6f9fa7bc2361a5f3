namespace IXRIRIO.E33_Utils.GrafPro
{
  public static partial class Globals
  {
    /// <summary>The communication state of the plant's stations (a HwAnlagenStatus); null while none.</summary>
    public static object AnlagenStatus;
  }
}
