namespace IXRIRIO.E33_Utils
{
  public partial class SaProperty
  {
    /// <summary>The name read as an ID ("0x.." or decimal), e.g. of a symbol table section.</summary>
    public uint ID
    {
      get { return GpConvert.ToUInt(Name); }
    }
  }

  public partial class SaPropertyList
  {
    /// <summary>All properties of that name, in their order.</summary>
    public SaPropertyList FindAll(string strName)
    {
      return new SaPropertyList(FindAll(p => p.Name == strName));
    }
  }
}
