namespace IXRIRIO.E33_Utils.GrafPro
{
  /// <summary>
  /// An object assigned to something (e.g. the data point a time-program reference stands for).
  /// </summary>
  public class ItemAssignment
  {
    public object Item;
    public uint IdPlan;

    public ItemAssignment(object item, uint uiIdPlan)
    {
      Item = item;
      IdPlan = uiIdPlan;
    }
  }
}
