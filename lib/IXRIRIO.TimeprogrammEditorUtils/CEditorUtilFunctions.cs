using System;

namespace IXRIRIO.TimeprogrammEditorUtils
{
  /// <summary>
  /// Helpers of the time programme editor: the dates a BACnet date can hold (year 1900 + 0..254);
  /// a date range from the minimum or to the maximum is open at that end.
  /// </summary>
  public static class CEditorUtilFunctions
  {
    public static DateTime getMimimumDate()
    {
      return new DateTime(1900, 1, 1);
    }

    public static DateTime getMaximumDate()
    {
      return new DateTime(2154, 12, 31);
    }
  }
}
