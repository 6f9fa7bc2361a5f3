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

    /// <summary>The number of the sub-message (e.g. the ID of the controller it is about).</summary>
    public int ID { get { return Value; } }

    /// <summary>The data of the sub-message.</summary>
    public object Daten { get { return Data; } }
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

namespace IXRIRIO.E33_Utils.GrafPro
{
  public partial class SaPlugInEventArgs
  {
    /// <summary>The plant the message is about ("" when none).</summary>
    public string AnlageName = "";

    /// <summary>A message about an object of a plant: the plant, a number (e.g. the plan ID) and the data.</summary>
    public SaPlugInEventArgs(EventHint hint, string strAnlageName, int iID, object data)
      : this(hint, iID, data)
    {
      AnlageName = strAnlageName;
    }

    /// <summary>A message about an object of a plant (e.g. the plan ID of the plant).</summary>
    public SaPlugInEventArgs(EventHint hint, string strAnlageName, int iID)
      : this(hint, strAnlageName, iID, null)
    {
    }

    public SaPlugInEventArgs(EventHint hint, string strAnlageName, uint uiID)
      : this(hint, strAnlageName, (int)uiID, null)
    {
    }

    /// <summary>The number the message carries (Value).</summary>
    public int ID
    {
      get { return Value; }
      set { Value = value; }
    }
  }

  /// <summary>
  /// The kinds of sub-messages (<see cref="SaSubHint"/>) that DataManager_SubChanged carries.
  /// </summary>
  public static class SubHint
  {
    /// <summary>The data of Modbus channels changed (ID: the controller, Daten: the changed PIOs).</summary>
    public const EventHint Changed_Modbus_EA_Daten = EventHint.Changed_Modbus_EA_Daten;
    /// <summary>Hardware assignments were deleted (Daten: HelperDeleteHwZuordnung), as AnlageHwCfg reports them.</summary>
    public const EventHint Changed_Hw_Zuordnung_deleted = EventHint.DeleteHwZuordnung;
  }
}
