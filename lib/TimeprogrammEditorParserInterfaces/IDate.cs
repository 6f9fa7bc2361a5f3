namespace TimeprogrammEditorParserInterfaces
{
  /// <summary>A date of a time programme; 0 in a field = any (e.g. year 0: every year).</summary>
  public interface IDate
  {
    int day { get; }
    int month { get; }
    int year { get; }
  }
}
