namespace IXRIRIO.GrafPro.Datenpunkte
{
  /// <summary>
  /// The features of a data point that the editing sheets compare with the controller (keys of
  /// ISheetEditDP.DetectDiffDBtoOnline; the entries of a list are keyed by their number 1..n).
  /// </summary>
  public enum SaDptFeatures : uint
  {
    PresentValueCDpt = 0,
  }
}
