using System.Threading;

namespace IXRIRIO.E33_Utils.GrafPro
{
  public partial class GpMessenger
  {
    private readonly int m_iMainThread = Thread.CurrentThread.ManagedThreadId;

    /// <summary>True on the thread that made the messenger (the program's main thread).</summary>
    private bool IsMainThread { get { return Thread.CurrentThread.ManagedThreadId == m_iMainThread; } }

    /// <summary>
    /// Subscribes the part and gives it its client (to send messages and to leave).
    /// </summary>
    public GpMessengerClient CreateClient(IMessengerNotify notify)
    {
      Subscribe(notify);
      return new GpMessengerClient(this, notify);
    }

    /// <summary>
    /// Hands the message to every subscriber on a thread of its own and returns at once; the
    /// subscribers pass it on to their own thread (bUseInvokeRequired).
    /// </summary>
    public void RaiseAsyncNotify(object source, SaPlugInEventArgs args)
    {
      IMessengerNotify[] clients;
      lock (m_listClients)
        clients = m_listClients.ToArray();
      ThreadPool.QueueUserWorkItem(delegate
      {
        foreach (IMessengerNotify client in clients)
          client.ClientMessengerNotify(source, args, true);
      });
    }
  }

  /// <summary>
  /// A part's access to the messenger: it sends messages and, with Terminate, stops taking them.
  /// </summary>
  public class GpMessengerClient
  {
    public delegate uint MessengerNotifyDelegate(object source, SaPlugInEventArgs args, bool bUseInvokeRequired);

    private GpMessenger m_messenger;
    private IMessengerNotify m_notify;

    internal GpMessengerClient(GpMessenger messenger, IMessengerNotify notify)
    {
      m_messenger = messenger;
      m_notify = notify;
    }

    public void RaiseSyncNotify(object source, SaPlugInEventArgs args)
    {
      if (m_messenger != null) m_messenger.RaiseSyncNotify(source, args);
    }

    public void RaiseAsyncNotify(object source, SaPlugInEventArgs args)
    {
      if (m_messenger != null) m_messenger.RaiseAsyncNotify(source, args);
    }

    public void Terminate()
    {
      if (m_messenger != null) m_messenger.Unsubscribe(m_notify);
      m_messenger = null;
    }
  }
}
