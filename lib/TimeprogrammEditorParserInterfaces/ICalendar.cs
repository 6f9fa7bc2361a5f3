using System.Collections.Generic;

namespace TimeprogrammEditorParserInterfaces
{
  /// <summary>The entries of a calendar's date list by kind.</summary>
  public interface ICalendar
  {
    List<IDate> dateList { get; }
    List<IDateRange> dateRangeList { get; }
    List<IWeekNDay> weekNDayList { get; }
  }
}
