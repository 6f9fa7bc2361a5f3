using System;

namespace GProRemoting
{
  /// <summary>
  /// What the program sends the PDF viewer process over .NET remoting (ipc): the group of the PDF
  /// and its file.
  /// </summary>
  [Serializable]
  public class DataGroup1
  {
    public string StrGroup = "";
    public string StrData = "";
  }

  /// <summary>A message to the viewer: a DataGroup1, or a command text ("ABORT").</summary>
  [Serializable]
  public class MessageEventArgs : EventArgs
  {
    public readonly object Message;

    public MessageEventArgs(object message)
    {
      Message = message;
    }
  }

  /// <summary>The viewer's receiver of messages: raises MessageReceived in the viewer process.</summary>
  public class MessageEnforcer : MarshalByRefObject
  {
    public event EventHandler<MessageEventArgs> MessageReceived;

    public void OnMessageReceived(MessageEventArgs e)
    {
      EventHandler<MessageEventArgs> handler = MessageReceived;
      if (handler != null) handler(this, e);
    }

    public override object InitializeLifetimeService()
    {
      return null;
    }
  }

  /// <summary>The object the viewer process publishes (ipc://GrafPro/PDFViewer).</summary>
  public class RemoteProxy : MarshalByRefObject
  {
    private readonly MessageEnforcer m_enforcer = new MessageEnforcer();

    public MessageEnforcer Enforcer { get { return m_enforcer; } }

    public override object InitializeLifetimeService()
    {
      return null;
    }
  }
}
