namespace TimeprogrammEditorParserInterfaces
{
  /// <summary>A period from a start to an end date (both included).</summary>
  public interface IDateRange
  {
    IDate startDate { get; }
    IDate endDate { get; }
  }
}
