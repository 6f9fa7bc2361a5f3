namespace IXRIRIO.MSGrid
{
  /// <summary>
  /// The grid's view state as the forms designer writes it (InitializeComponent assigns a new one);
  /// it carries nothing beyond that.
  /// </summary>
  public class CMSGridState
  {
  }
}
