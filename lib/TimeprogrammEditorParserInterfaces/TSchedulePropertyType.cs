namespace TimeprogrammEditorParserInterfaces
{
  /// <summary>What the days of an exception (or a calendar entry) are given by.</summary>
  public enum TSchedulePropertyType
  {
    date,
    dateRange,
    weekNDay,
    calendarReference
  }
}
