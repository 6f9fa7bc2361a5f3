namespace IXRIRIO.GrafPro.GProPDFAssignmentList
{
  /// <summary>
  /// The rows an assignment list adds after a device's terminal for its system bus and power
  /// supply, by index: bus A, bus B, shield, supply, and the second supply terminal, which is
  /// marked (red) on a central device as the remark on its power supply.
  /// </summary>
  public enum TDeviceAssignmentAddInfo
  {
    SYSTEMBUS_A,
    SYSTEMBUS_B,
    SHIELD,
    PSU,
    REMARK_3RD_PSU
  }
}
