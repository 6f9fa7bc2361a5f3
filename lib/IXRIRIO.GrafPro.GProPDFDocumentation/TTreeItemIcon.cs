namespace IXRIRIO.GrafPro.GProPDFDocumentation
{
  /// <summary>
  /// The symbol before a tree line of the documentation (0: none).
  /// </summary>
  public enum TTreeItemIcon
  {
    none,
    plant,
    folder,
    function_block,
    automation_station,
    under_station,
    link
  }
}
