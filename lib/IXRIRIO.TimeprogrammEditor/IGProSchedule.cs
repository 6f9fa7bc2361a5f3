namespace IXRIRIO.TimeprogrammEditor
{
  /// <summary>
  /// A time program as the hardware side needs it: its ID, the station it runs on and its
  /// properties (Modbus slave register, ...).
  /// </summary>
  public interface IGProSchedule
  {
    uint ID { get; }
    uint Station { get; }
    string Eigenschaften { get; }
  }
}
