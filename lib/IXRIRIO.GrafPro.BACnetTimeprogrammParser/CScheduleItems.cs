/*
 * Plain data holders for parsed time programmes: dates, date ranges, week-and-day patterns,
 * switching times, a week of daily schedules, exception entries, calendars and object references,
 * each implementing its parser interface. Only CSwitchingTime has behaviour of its own, an
 * ordering by time of day; the collection types create their lists up front so they start empty
 * rather than null.
 */
using System.Collections.Generic;
using IXRIRIO.TimeprogrammEditorUtils;
using TimeprogrammEditorParserInterfaces;

namespace IXRIRIO.GrafPro.BACnetTimeprogrammParser
{
  /// <summary>The parsed parts of the time programme texts (see CBACnetAndGrafProScheduleParser).</summary>
  public class CDate : IDate
  {
    public int day { get; set; }
    public int month { get; set; }
    public int year { get; set; }
  }

  public class CDateRange : IDateRange
  {
    public IDate startDate { get; set; }
    public IDate endDate { get; set; }
  }

  public class CWeekNDay : IWeekNDay
  {
    public int month { get; set; }
    public TWeekOfMonth week { get; set; }
    public int dayOfWeek { get; set; }
  }

  public class CSwitchingTime : ISwitchingTime
  {
    public int hour { get; set; }
    public int minute { get; set; }
    public int second { get; set; }
    public TValue value { get; set; }
    public string valueText { get; set; }

    /// <summary>
    /// Orders by seconds since midnight: 07:30:00 gives 27000 and 08:00:00 gives 28800, so the
    /// first sorts earlier; value and valueText are ignored, so two entries at the same time
    /// compare equal, and any entry sorts after null.
    /// </summary>
    public int CompareTo(ISwitchingTime other)
    {
      if (other == null) return 1;
      return (hour * 3600 + minute * 60 + second).CompareTo(other.hour * 3600 + other.minute * 60 + other.second);
    }
  }

  public class CDailySchedule : IDailySchedule
  {
    /// <summary>
    /// Index 0 is Monday through 6 for Sunday; the day properties return these same lists, so
    /// adding through monday fills days[0].
    /// </summary>
    public List<ISwitchingTime>[] days = new List<ISwitchingTime>[7];

    public CDailySchedule()
    {
      for (int i = 0; i < days.Length; i++) days[i] = new List<ISwitchingTime>();
    }

    public List<ISwitchingTime> monday { get { return days[0]; } }
    public List<ISwitchingTime> tuesday { get { return days[1]; } }
    public List<ISwitchingTime> wednesday { get { return days[2]; } }
    public List<ISwitchingTime> thursday { get { return days[3]; } }
    public List<ISwitchingTime> friday { get { return days[4]; } }
    public List<ISwitchingTime> saturday { get { return days[5]; } }
    public List<ISwitchingTime> sunday { get { return days[6]; } }
  }

  public class CExceptionScheduleProperty : IExceptionScheduleProperty
  {
    public TSchedulePropertyType propertyType { get; set; }
    public IDate date { get; set; }
    public IDateRange dateRange { get; set; }
    public IWeekNDay weekNDay { get; set; }
    public uint calendarReferenceID { get; set; }
    public List<ISwitchingTime> switchingTimes { get; set; }
    public int priority { get; set; }

    public CExceptionScheduleProperty()
    {
      switchingTimes = new List<ISwitchingTime>();
      // Starts at 16, the lowest priority in BACnet's range of 1 to 16; date, dateRange and
      // weekNDay stay null until set.
      priority = 16;
    }
  }

  public class CCalendar : ICalendar
  {
    public List<IDate> dateList { get; set; }
    public List<IDateRange> dateRangeList { get; set; }
    public List<IWeekNDay> weekNDayList { get; set; }

    public CCalendar()
    {
      dateList = new List<IDate>();
      dateRangeList = new List<IDateRange>();
      weekNDayList = new List<IWeekNDay>();
    }
  }

  public class CReference : IReference
  {
    public int targetObjectInstanceNumber { get; set; }
    public int propertyIdentifier { get; set; }
  }
}
