namespace IXRIRIO.E33_Utils
{
  public partial class SaProperty
  {
    /// <summary>
    /// A copy of the property with its own items, for a dialog to edit: a change of the copy
    /// leaves this property as it is.
    /// </summary>
    public SaProperty CopyRO()
    {
      return new SaProperty(this);
    }
  }
}
