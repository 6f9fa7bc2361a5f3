namespace IXRIRIO.E33_Utils.GrafPro
{
  /// <summary>
  /// A data point whose value is shown and changed in steps: the step as KeyValuePair&lt;string,
  /// double&gt; (its shown name and size, see GrafProScrollSchritte); null when it has none.
  /// </summary>
  public interface IFormatDpkt
  {
    object ScrollSchritt { get; set; }
  }
}
