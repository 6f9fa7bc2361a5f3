using System;

namespace IXRIRIO.GrafPro.Socket
{
  /// <summary>
  /// What the command, status and data-point managers share: their number in the connection
  /// manager and the call stack of their creation (shown in the TCP/IP journal).
  /// </summary>
  public abstract class AccessHandleManager : IDisposable
  {
    internal readonly ModulConnectionManager m_mgr;
    internal uint m_uiId = 0;
    internal volatile bool m_bDeleted = false;
    readonly string m_strStackTrace;

    internal AccessHandleManager(ModulConnectionManager mgr)
    {
      m_mgr = mgr;
      m_strStackTrace = Environment.StackTrace;
    }

    public string StackTrace { get { return m_strStackTrace; } }

    internal virtual void Delete()
    {
      m_bDeleted = true;
    }

    public void Dispose()
    {
      m_mgr.DeleteAccessManager(this);
    }
  }
}
