namespace IXRIRIO.E33_Utils.GrafPro
{
  /// <summary>
  /// What the program holds copied for pasting across plants (the I/O copied last).
  /// </summary>
  public static class GlobalClipboard
  {
    /// <summary>Forgets what was copied (at the start and when plants close).</summary>
    public static void Clear()
    {
      Globals.EaClipboard = null;
    }
  }
}
