namespace IXRIRIO.E33_Utils.GrafPro
{
  /// <summary>
  /// What a hardware channel (input/output) tells about itself: the function block it is assigned
  /// to, its device type, range and unit, and its two state texts.
  /// </summary>
  public interface IfEaInfo
  {
    uint FbID { get; }
    object DeviceTyp();
    double ResolutionFactor { get; }
    float Min();
    float Max();
    string UnitText();
    string Text0 { get; }
    string Text1 { get; }
  }
}
