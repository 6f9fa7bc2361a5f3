namespace SaInterface
{
  public partial class BAC_DEVICE_TYPE
  {
    /// <summary>The bit pattern of the channel type (see Kanaltypen.xml).</summary>
    public uint Typ;

    /// <summary>A channel type by its bit pattern and its text.</summary>
    public BAC_DEVICE_TYPE(uint uiTyp, string strTyp)
    {
      Typ = uiTyp;
      Name = strTyp ?? "";
      Kanaltyp = strTyp ?? "";
    }
  }
}
