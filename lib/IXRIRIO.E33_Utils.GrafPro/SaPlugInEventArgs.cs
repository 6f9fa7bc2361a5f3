using System;

namespace IXRIRIO.E33_Utils.GrafPro
{
  /// <summary>
  /// A message of the program's messenger: what it is about (Hint), a number (Value, e.g. a
  /// progress) and the data it carries.
  /// </summary>
  public partial class SaPlugInEventArgs : EventArgs
  {
    public EventHint Hint;
    public int Value;
    public object Data;

    public SaPlugInEventArgs(EventHint hint)
      : this(hint, 0, null)
    {
    }

    public SaPlugInEventArgs(EventHint hint, object data)
      : this(hint, 0, data)
    {
    }

    public SaPlugInEventArgs(EventHint hint, int iValue, object data)
    {
      Hint = hint;
      Value = iValue;
      Data = data;
    }
  }

  /// <summary>
  /// A message inside a message (e.g. the assignments to delete that go with BeforeDeleteHwTreeItem).
  /// </summary>
  public class SaSubHint
  {
    public EventHint Hint;
    public int Value;
    public object Data;

    public SaSubHint(EventHint hint, int iValue, object data)
    {
      Hint = hint;
      Value = iValue;
      Data = data;
    }
  }
}

namespace IXRIRIO.E33_Utils.GrafPro
{
  public partial class SaPlugInEventArgs
  {
    /// <summary>The data the message carries (the name most callers use for Data).</summary>
    public object Daten
    {
      get { return Data; }
      set { Data = value; }
    }
  }
}
