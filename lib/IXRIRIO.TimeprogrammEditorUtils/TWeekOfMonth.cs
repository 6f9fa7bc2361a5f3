namespace IXRIRIO.TimeprogrammEditorUtils
{
  /// <summary>
  /// The week of a month of a week-and-day entry as BACnet numbers it: 1 days 1-7, ..., 5 days
  /// 29-31, 6 the last seven days of the month; EveryWeek (255) any week; LastWeek the last
  /// calendar week of the month.
  /// </summary>
  public enum TWeekOfMonth
  {
    FirstWeek = 1,
    SecondWeek = 2,
    ThirdWeek = 3,
    FourthWeek = 4,
    FifthWeek = 5,
    SixthWeek = 6,
    LastWeek = 7,
    EveryWeek = 255
  }
}
