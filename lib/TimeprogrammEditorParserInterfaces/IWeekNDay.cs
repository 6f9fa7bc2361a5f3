using IXRIRIO.TimeprogrammEditorUtils;

namespace TimeprogrammEditorParserInterfaces
{
  /// <summary>
  /// Days given by month (1-12, 0 = every month), week of the month and day of the week (1 Monday
  /// ... 7 Sunday, 0 = every day).
  /// </summary>
  public interface IWeekNDay
  {
    int month { get; }
    TWeekOfMonth week { get; }
    int dayOfWeek { get; }
  }
}
