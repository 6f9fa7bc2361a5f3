namespace IXRIRIO.GrafPro.BACnet
{
  /// <summary>
  /// BACnet engineering units (the numbers of the BACnet standard) the program names.
  /// </summary>
  public enum BACnet_Engineering_Units
  {
    DEGREES_CELSIUS = 62,
    PERCENT = 98,
    NO_UNITS = 95,
  }
}
