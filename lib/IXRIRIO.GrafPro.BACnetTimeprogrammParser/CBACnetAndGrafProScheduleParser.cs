using System;
using System.Collections.Generic;
using System.Globalization;
using IXRIRIO.E33_Utils;
using IXRIRIO.TimeprogrammEditorUtils;
using TimeprogrammEditorParserInterfaces;

namespace IXRIRIO.GrafPro.BACnetTimeprogrammParser
{
  /// <summary>
  /// Reads the texts a plant keeps of its schedules and calendars (and the controller's symbol
  /// table carries as BAC_EFFECTIVE_PERIOD, BAC_WEEKLY_SCHEDULE, BAC_EXCEPTION_SCHEDULE,
  /// BAC_DATELIST). Every text may end with "||" and a mark (e.g. "||W", writable).
  /// <code>
  /// date            D.M.Y, a field "*" or 0 = any: "24.12.*", "1.5.2025"
  /// switching time  HH:MM[:SS]=VALUE, VALUE NULL, a number or a text: "08:00=1", "17:00=NULL"
  /// weekly          seven days Monday..Sunday: "((08:00=1,17:00=NULL),(),(),(),(),(),())"
  /// date list       entries separated by '~': "(DATE,24.12.*~RANGE,1.8.2025,15.8.2025~WEEK,5,255,1)"
  ///                 WEEK,month,week of month (1-6, 255 any),day of week (1 Monday .. 7, 0 any)
  /// exception       "(DATE,1.1.*,(00:00=0)~CAL,3,(06:00=1,22:00=NULL),10)": the days (an entry
  ///                 of a date list or CAL,calendar instance), the switching times, the priority
  /// effective period "(1.1.2025~31.12.2025)"; "" or "()" open at both ends
  /// references      "((0x3E000005,85),(0x3E000007,85))" object ID, property (85 present value)
  /// </code>
  /// </summary>
  public class CBACnetAndGrafProScheduleParser
  {
    private static CBACnetAndGrafProScheduleParser s_parser = new CBACnetAndGrafProScheduleParser();

    public static CBACnetAndGrafProScheduleParser parser { get { return s_parser; } }

    #region Text
    /// <summary>The text without its "||" mark, blanks and one pair of outer parentheses.</summary>
    private static string Inner(string str)
    {
      str = (str ?? "").Trim();
      int i = str.LastIndexOf("||", StringComparison.Ordinal);
      if (i >= 0) str = str.Substring(0, i).Trim();
      if (str.StartsWith("(") && str.EndsWith(")") && Closing(str, 0) == str.Length - 1)
        str = str.Substring(1, str.Length - 2).Trim();
      return str;
    }

    /// <summary>The index of the parenthesis closing the one at i.</summary>
    private static int Closing(string str, int i)
    {
      int depth = 0;
      for (int j = i; j < str.Length; j++)
      {
        if (str[j] == '(') depth++;
        else if (str[j] == ')' && --depth == 0) return j;
      }
      return -1;
    }

    /// <summary>The parts of the text between the separators outside parentheses.</summary>
    private static List<string> Split(string str, char cSep)
    {
      List<string> list = new List<string>();
      int depth = 0, start = 0;
      for (int i = 0; i < str.Length; i++)
      {
        if (str[i] == '(') depth++;
        else if (str[i] == ')') depth--;
        else if (str[i] == cSep && depth == 0)
        {
          list.Add(str.Substring(start, i - start).Trim());
          start = i + 1;
        }
      }
      string last = str.Substring(start).Trim();
      if (last.Length > 0 || list.Count > 0) list.Add(last);
      return list;
    }

    private static int Zahl(string str)
    {
      str = (str ?? "").Trim();
      if (str.Length == 0 || str == "*") return 0;
      return GpConvert.ToInt(str);
    }

    private static CDate ParseDate(string str)
    {
      string[] parts = (str ?? "").Trim().Split('.');
      if (parts.Length != 3) throw new FormatException("Datum: " + str);
      return new CDate { day = Zahl(parts[0]), month = Zahl(parts[1]), year = Zahl(parts[2]) };
    }

    private static CDate FromDateTime(DateTime dt)
    {
      return new CDate { day = dt.Day, month = dt.Month, year = dt.Year };
    }

    private static CSwitchingTime ParseSwitchingTime(string str)
    {
      int i = str.IndexOf('=');
      string strZeit = i < 0 ? str : str.Substring(0, i);
      string strWert = i < 0 ? "NULL" : str.Substring(i + 1).Trim();
      string[] parts = strZeit.Trim().Split(':');
      CSwitchingTime t = new CSwitchingTime();
      t.hour = Zahl(parts[0]);
      t.minute = parts.Length > 1 ? Zahl(parts[1]) : 0;
      t.second = parts.Length > 2 ? Zahl(parts[2]) : 0;
      t.valueText = strWert;
      double d;
      if (strWert.ToUpperInvariant() == "NULL" || strWert.Length == 0) t.value = TValue.nul;
      else if (double.TryParse(strWert, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) t.value = TValue.num;
      else t.value = TValue.str;
      return t;
    }

    private static List<ISwitchingTime> ParseSwitchingTimes(string str)
    {
      List<ISwitchingTime> list = new List<ISwitchingTime>();
      foreach (string part in Split(Inner(str), ','))
        if (part.Length > 0)
          list.Add(ParseSwitchingTime(part));
      return list;
    }

    /// <summary>An entry of a date list (or the days of an exception) from its parts.</summary>
    private static CExceptionScheduleProperty ParseEntry(List<string> parts)
    {
      CExceptionScheduleProperty entry = new CExceptionScheduleProperty();
      switch (parts[0].ToUpperInvariant())
      {
        case "DATE":
          entry.propertyType = TSchedulePropertyType.date;
          entry.date = ParseDate(parts[1]);
          break;
        case "RANGE":
          entry.propertyType = TSchedulePropertyType.dateRange;
          entry.dateRange = new CDateRange { startDate = ParseDate(parts[1]), endDate = ParseDate(parts[2]) };
          break;
        case "WEEK":
          entry.propertyType = TSchedulePropertyType.weekNDay;
          int iWeek = Zahl(parts[2]);
          entry.weekNDay = new CWeekNDay { month = Zahl(parts[1]), week = iWeek == 0 ? TWeekOfMonth.EveryWeek : (TWeekOfMonth)iWeek, dayOfWeek = Zahl(parts[3]) };
          break;
        case "CAL":
          entry.propertyType = TSchedulePropertyType.calendarReference;
          entry.calendarReferenceID = GpConvert.ToUInt(parts[1]) & 0x00FFFFFF;
          break;
        default:
          throw new FormatException("Eintrag: " + string.Join(",", parts.ToArray()));
      }
      return entry;
    }

    private static int EntryLength(string strKind)
    {
      switch (strKind.ToUpperInvariant())
      {
        case "RANGE": return 3;
        case "WEEK": return 4;
      }
      return 2;
    }
    #endregion

    /// <summary>The effective period of a schedule (open ends as the editor's minimum and maximum date).</summary>
    public IDateRange parseEffectivePeriod(string strText, TWriteability writeability)
    {
      string str = Inner(strText);
      if (str.Length == 0)
        return new CDateRange { startDate = FromDateTime(CEditorUtilFunctions.getMimimumDate()), endDate = FromDateTime(CEditorUtilFunctions.getMaximumDate()) };
      List<string> parts = Split(str, '~');
      if (parts.Count != 2) throw new FormatException("EffectivePeriod: " + strText);
      return new CDateRange { startDate = ParseDate(parts[0]), endDate = ParseDate(parts[1]) };
    }

    /// <summary>The weekly programme (days Monday..Sunday; missing days have no switching times).</summary>
    public IDailySchedule parseDailySchedule(string strText, TWriteability writeability)
    {
      CDailySchedule week = new CDailySchedule();
      List<string> days = Split(Inner(strText), ',');
      for (int i = 0; i < days.Count && i < 7; i++)
        week.days[i] = ParseSwitchingTimes(days[i]);
      return week;
    }

    /// <summary>The exceptions of a schedule.</summary>
    public List<IExceptionScheduleProperty> parseExceptionSchedule(string strText, TWriteability writeability)
    {
      List<IExceptionScheduleProperty> list = new List<IExceptionScheduleProperty>();
      foreach (string strEntry in Split(Inner(strText), '~'))
      {
        if (strEntry.Length == 0) continue;
        List<string> parts = Split(strEntry, ',');
        int n = EntryLength(parts[0]);
        CExceptionScheduleProperty entry = ParseEntry(parts);
        if (parts.Count > n) entry.switchingTimes = ParseSwitchingTimes(parts[n]);
        if (parts.Count > n + 1) entry.priority = Zahl(parts[n + 1]);
        list.Add(entry);
      }
      return list;
    }

    /// <summary>The date list of a calendar.</summary>
    public ICalendar parseCalendar(string strText, TWriteability writeability)
    {
      CCalendar cal = new CCalendar();
      foreach (string strEntry in Split(Inner(strText), '~'))
      {
        if (strEntry.Length == 0) continue;
        CExceptionScheduleProperty entry = ParseEntry(Split(strEntry, ','));
        switch (entry.propertyType)
        {
          case TSchedulePropertyType.date: cal.dateList.Add(entry.date); break;
          case TSchedulePropertyType.dateRange: cal.dateRangeList.Add(entry.dateRange); break;
          case TSchedulePropertyType.weekNDay: cal.weekNDayList.Add(entry.weekNDay); break;
          default: throw new FormatException("DateList: " + strEntry);
        }
      }
      return cal;
    }

    /// <summary>The objects a schedule switches.</summary>
    public List<IReference> parseReference(string strText, TWriteability writeability)
    {
      List<IReference> list = new List<IReference>();
      foreach (string strRef in Split(Inner(strText), ','))
      {
        List<string> parts = Split(Inner(strRef), ',');
        if (parts.Count == 0 || parts[0].Length == 0) continue;
        CReference r = new CReference();
        r.targetObjectInstanceNumber = (int)(GpConvert.ToUInt(parts[0]) & 0x00FFFFFF);
        r.propertyIdentifier = parts.Count > 1 ? Zahl(parts[1]) : 85;
        list.Add(r);
      }
      return list;
    }
  }
}
