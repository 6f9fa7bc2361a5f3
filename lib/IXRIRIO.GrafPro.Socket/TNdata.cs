namespace IXRIRIO.GrafPro.Socket
{
  /// <summary>
  /// What a send gives back: the transaction number to read the answer with, or in ERROR why the
  /// command was not sent (empty when it was).
  /// </summary>
  public class TNdata
  {
    public ulong TN = 0;
    public string ERROR = "";
  }
}
