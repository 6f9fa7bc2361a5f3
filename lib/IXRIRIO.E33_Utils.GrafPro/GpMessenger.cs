using System.Collections.Generic;

namespace IXRIRIO.E33_Utils.GrafPro
{
  /// <summary>
  /// A part of the program that takes the messenger's messages.
  /// </summary>
  public interface IMessengerNotify
  {
    uint ClientMessengerNotify(object source, SaPlugInEventArgs args, bool bUseInvokeRequired);
  }

  /// <summary>
  /// The program's messenger: a message raised reaches every part that subscribed (see
  /// <see cref="Subscribe"/>), in the order they subscribed.
  /// </summary>
  public partial class GpMessenger
  {
    private List<IMessengerNotify> m_listClients = new List<IMessengerNotify>();

    public void Subscribe(IMessengerNotify client)
    {
      lock (m_listClients)
        if (client != null && !m_listClients.Contains(client))
          m_listClients.Add(client);
    }

    public void Unsubscribe(IMessengerNotify client)
    {
      lock (m_listClients)
        m_listClients.Remove(client);
    }

    /// <summary>
    /// Hands the message to every subscriber before returning; raised off the program's main
    /// thread, the subscribers are told to pass it on to their own thread (bUseInvokeRequired).
    /// </summary>
    public void RaiseSyncNotify(object source, SaPlugInEventArgs args)
    {
      IMessengerNotify[] clients;
      lock (m_listClients)
        clients = m_listClients.ToArray();
      foreach (IMessengerNotify client in clients)
        client.ClientMessengerNotify(source, args, !IsMainThread);
    }
  }
}
