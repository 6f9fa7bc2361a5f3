namespace IXRIRIO.E33_Utils
{
  /// <summary>
  /// Two unsigned values handed on as one: Upper (e.g. a Modbus data-point ID) and Lower (e.g. its
  /// register count). The default value (both 0) means "nothing".
  /// </summary>
  public struct uiUnion
  {
    public uint Upper;
    public uint Lower;

    public uiUnion(uint uiUpper, uint uiLower)
    {
      Upper = uiUpper;
      Lower = uiLower;
    }
  }
}
