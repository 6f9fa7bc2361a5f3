namespace IXRIRIO.MSGrid
{
  /// <summary>
  /// A column header that carries an object of the caller (e.g. the sort state of the column).
  /// </summary>
  public class CGridColumnHeaderWithTag : CGridColumnHeader
  {
    public object tag { get; set; }
  }
}
