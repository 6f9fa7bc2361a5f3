namespace IXRIRIO.E33_Utils
{
  /// <summary>
  /// Conversions of texts and IDs as the program writes them (see <see cref="GpConvert"/>).
  /// </summary>
  public static class StringExt
  {
    public static bool ToBool(this string str) { return GpConvert.ToBool(str ?? ""); }
    public static int ToInt(this string str) { return GpConvert.ToInt(str ?? ""); }
    public static uint ToUInt(this string str) { return GpConvert.ToUInt(str ?? ""); }
    public static double ToDouble(this string str) { return GpConvert.ToDouble(str ?? ""); }
    public static bool IsIpAddr(this string str) { return TypeCheck.IsIpAddr(str); }
    /// <summary>The ID as a section line "[0x........]".</summary>
    public static string ToSection(this uint uiId) { return GpConvert.ToSection(uiId); }
  }
}
