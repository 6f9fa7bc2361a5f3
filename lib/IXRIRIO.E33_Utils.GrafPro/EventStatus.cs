namespace IXRIRIO.E33_Utils.GrafPro
{
  /// <summary>
  /// What a part answers the messenger (IMessengerNotify.ClientMessengerNotify): whether it handled
  /// the message.
  /// </summary>
  public enum EventStatus
  {
    INFO_NOT_HANDLED = 0,
    INFO_HANDLED = 1,
  }

  /// <summary>
  /// The answer the parts give to a message sent synchronously (e.g. EH_PathChanged): any part may
  /// refuse (Result = false).
  /// </summary>
  public class SaPlugInSyncEventResult
  {
    public bool Result = true;
  }

  /// <summary>
  /// What changed in a plant (the number of an AnlageDataChanged message).
  /// </summary>
  public enum AnlageChangeHint
  {
    /// <summary>The data of objects changed (Daten: the IDs).</summary>
    ObjectData = 1,
  }
}
