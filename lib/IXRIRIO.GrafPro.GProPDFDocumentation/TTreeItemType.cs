namespace IXRIRIO.GrafPro.GProPDFDocumentation
{
  /// <summary>
  /// The tree of the documentation a tree line belongs to.
  /// </summary>
  public enum TTreeItemType
  {
    processModel,
    hardwareModel
  }
}
