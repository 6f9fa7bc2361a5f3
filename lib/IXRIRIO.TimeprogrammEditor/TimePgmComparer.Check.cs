using System.Collections;
using System.Diagnostics;
using System.Text.RegularExpressions;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.EventLog;

namespace IXRIRIO.TimeprogrammEditor
{
  /// <summary>
  /// Checks of schedule and calendar texts read from a controller before they are taken into the
  /// plant: each gives "" when the text is usable, otherwise what is wrong (written to the event log
  /// too when bLog). An empty text is usable (nothing set).
  /// </summary>
  public partial class TimePgmComparer
  {
    private static string Result(string strError, string strWhat, string strText, bool bLog)
    {
      if (strError.Length > 0 && bLog)
        SaEventLog.Do.WriteLog(null, EventLogEntryType.Warning, strWhat + ": " + strError + " <" + strText + ">");
      return strError;
    }

    /// <summary>The part before "||" (the kind mark), blanks removed.</summary>
    private static string Body(string str)
    {
      string s = Norm(str);
      int i = s.IndexOf("||", System.StringComparison.Ordinal);
      return i < 0 ? s : s.Substring(0, i);
    }

    /// <summary>"" when the parentheses of the text match.</summary>
    private static string CheckBraces(string str)
    {
      int iDepth = 0;
      foreach (char c in str)
      {
        if (c == '(') iDepth++;
        else if (c == ')' && --iDepth < 0) return "')' without '('";
      }
      return iDepth == 0 ? "" : "'(' without ')'";
    }

    /// <summary>The number of groups "(...)" directly inside the outer parentheses.</summary>
    private static int CountGroups(string strBody)
    {
      int iDepth = 0, n = 0;
      foreach (char c in strBody)
      {
        if (c == '(' && ++iDepth == 2) n++;
        else if (c == ')') iDepth--;
      }
      return n;
    }

    public string IsDateListOK(string strDateList, bool bLog)
    {
      return Result(CheckBraces(Body(strDateList)), "DateList", strDateList, bLog);
    }

    /// <summary>The period of validity: "DATE1~DATE2 ..." (two dates).</summary>
    public string IsEffectivePeriodOK(string strPeriod, bool bLog)
    {
      string s = Body(strPeriod);
      string strError = CheckBraces(s);
      if (strError.Length == 0 && s.Length > 0 && s.IndexOf('~') < 0)
        strError = "two dates expected (DATE1~DATE2)";
      return Result(strError, "EffectivePeriod", strPeriod, bLog);
    }

    /// <summary>The weekly program: seven day lists "((..),(..),(..),(..),(..),(..),(..))||W".</summary>
    public string IsWeeklyScheduleOK(string strWeekly, bool bLog)
    {
      string s = Body(strWeekly);
      string strError = CheckBraces(s);
      if (strError.Length == 0 && s.Length > 0 && CountGroups(s) != 7)
        strError = "seven day lists expected";
      return Result(strError, "WeeklySchedule", strWeekly, bLog);
    }

    /// <summary>The exceptions; the calendars they name (IDs "0x........") must be in tabCalendar.</summary>
    public string IsExceptionScheduleOK(Hashtable tabCalendar, string strException, bool bLog)
    {
      string s = Body(strException);
      string strError = CheckBraces(s);
      if (strError.Length == 0 && tabCalendar != null)
      {
        foreach (Match m in Regex.Matches(s, "0x[0-9A-Fa-f]{8}"))
        {
          uint uiId = GpConvert.ToUInt(m.Value);
          if (IXRIRIO.GrafPro.DbUtils.IdMgr.GetKennerFromID(uiId) == IXRIRIO.E33_Utils.GrafPro.IDKenner.Calendar && !tabCalendar.ContainsKey(uiId))
          {
            strError = "unknown calendar " + m.Value;
            break;
          }
        }
      }
      return Result(strError, "ExceptionSchedule", strException, bLog);
    }
  }
}
