namespace IXRIRIO.E33_Utils.GrafPro
{
  /// <summary>
  /// What a Modbus data point tells about itself: its name, register, kind and ranges.
  /// </summary>
  public interface IfModInfo
  {
    string Name { get; }
    string Bezeichnung { get; }
    string Kommentar { get; }
    uint Register { get; }
    bool IsAnalog { get; }
    string Einheit { get; }
    bool KommSperre { get; }
  }
}
