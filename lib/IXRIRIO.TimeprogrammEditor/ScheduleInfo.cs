using System;
using System.Collections;

namespace IXRIRIO.TimeprogrammEditor
{
  /// <summary>
  /// Helpers for the schedule and calendar texts: a date list reads "DAY,...~DAY,...~...||W".
  /// </summary>
  public class ScheduleInfo
  {
    /// <summary>
    /// The schedules of a station (TabZpgm) and the references to schedules in its plans (TabRefZpgm).
    /// </summary>
    public class Data
    {
      public Hashtable TabZpgm = new Hashtable();
      public Hashtable TabRefZpgm = new Hashtable();
    }

    /// <summary>
    /// The number of entries of a date list.
    /// </summary>
    public static uint CountItemDateList(string strDateList)
    {
      if (string.IsNullOrEmpty(strDateList)) return 0;
      string str = strDateList;
      int iEnd = str.IndexOf("||", StringComparison.Ordinal);
      if (iEnd >= 0) str = str.Substring(0, iEnd);
      str = str.Trim().Trim('(', ')');
      if (str.Trim().Length == 0) return 0;
      return (uint)str.Split(new char[] { '~' }, StringSplitOptions.RemoveEmptyEntries).Length;
    }
  }

  /// <summary>
  /// Compares schedule texts without regard to blanks.
  /// </summary>
  public partial class TimePgmComparer
  {
    private static string Norm(string str)
    {
      return (str ?? "").Replace(" ", "").Replace("\t", "").Replace("\r", "").Replace("\n", "");
    }

    public bool IsEqual_WeeklySchedule(string strA, string strB)
    {
      return Norm(strA) == Norm(strB);
    }

    public bool IsEqual_ExceptionSchedule(string strA, string strB)
    {
      return Norm(strA) == Norm(strB);
    }
  }
}
