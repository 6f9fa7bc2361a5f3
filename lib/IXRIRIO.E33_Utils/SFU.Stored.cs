namespace IXRIRIO.E33_Utils
{
  public static partial class SFU
  {
    /// <summary>
    /// The text of data the program stored compressed (revision data, display formats of graphics).
    /// No part of the program writes or shows that form, so it is not known here: this refuses.
    /// </summary>
    public static string DecompressString(string strCompressed)
    {
      throw new System.NotSupportedException("The compressed form of stored data is not known.");
    }

    /// <summary>
    /// The text of data a plug-in stored hex-encoded (the visibility dependencies of the
    /// visualisation). No part of the program writes that form, so it is not known here: this refuses.
    /// </summary>
    public static string DecodeFromHexString(string strHex)
    {
      throw new System.NotSupportedException("The encoded form of stored data is not known.");
    }
  }
}
