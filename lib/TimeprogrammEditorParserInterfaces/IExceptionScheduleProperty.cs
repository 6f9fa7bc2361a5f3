using System.Collections.Generic;

namespace TimeprogrammEditorParserInterfaces
{
  /// <summary>
  /// An exception of a schedule: its days (a date, a period, a week-and-day entry or a calendar,
  /// by propertyType), its switching times and priority (1 highest .. 16).
  /// </summary>
  public interface IExceptionScheduleProperty
  {
    TSchedulePropertyType propertyType { get; }
    IDate date { get; }
    IDateRange dateRange { get; }
    IWeekNDay weekNDay { get; }
    /// <summary>The instance number (low 24 bits of the ID) of the calendar.</summary>
    uint calendarReferenceID { get; }
    List<ISwitchingTime> switchingTimes { get; }
    int priority { get; }
  }
}
