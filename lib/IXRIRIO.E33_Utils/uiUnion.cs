namespace IXRIRIO.E33_Utils
{
  /// <summary>
  /// Two unsigned values handed on as one 64-bit value: Upper32 (e.g. a Modbus data-point ID)
  /// and Lower32 (e.g. its register count). Both 0 means "nothing"; compared with a number the
  /// union counts as its 64-bit value.
  /// </summary>
  public class uiUnion
  {
    public uint Upper32;
    public uint Lower32;

    public uiUnion()
    {
    }

    public uiUnion(uint uiUpper, uint uiLower)
    {
      Upper32 = uiUpper;
      Lower32 = uiLower;
    }

    public ulong Val64
    {
      get { return ((ulong)Upper32 << 32) | Lower32; }
      set { Upper32 = (uint)(value >> 32); Lower32 = (uint)value; }
    }

    public static implicit operator ulong(uiUnion u)
    {
      return u == null ? 0 : u.Val64;
    }

    public static bool operator ==(uiUnion a, uiUnion b)
    {
      if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return ReferenceEquals(a, b);
      return a.Val64 == b.Val64;
    }

    public static bool operator !=(uiUnion a, uiUnion b)
    {
      return !(a == b);
    }

    public override bool Equals(object obj)
    {
      uiUnion u = obj as uiUnion;
      return !ReferenceEquals(u, null) && u.Val64 == Val64;
    }

    public override int GetHashCode()
    {
      return Val64.GetHashCode();
    }
  }
}
