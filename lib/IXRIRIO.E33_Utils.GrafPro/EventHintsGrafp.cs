namespace IXRIRIO.E33_Utils.GrafPro
{
  /// <summary>
  /// Messages of the program itself that are sent as an <see cref="EventHint"/> (cast); their numbers
  /// lie above those of EventHint.
  /// </summary>
  public enum EventHintsGrafp
  {
    /// <summary>The details of an object of the plant changed (sender: the object).</summary>
    ParametriereAnlageObjektDetails = 1600,
  }
}
