using System.Collections.Generic;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.DataBase;

namespace IXRIRIO.GrafPro.Consistence
{
  /// <summary>How serious a finding of the consistency check is.</summary>
  public enum CheckTyp
  {
    Info = 0,
    Warning = 1,
    Error = 2,
  }

  /// <summary>What the check window does with a finding when the user picks it.</summary>
  public enum WhatCanIDo
  {
    None = 0,
    e_DoubleClick,
    e_DeviceConfigDialog,
    selectInExplorer,
    selectScheduleInExplorer,
    /// <summary>The check window offers to edit (BACnet object) or to navigate to the object.</summary>
    CanEP,
    /// <summary>The check window offers to repair the plant (Anlage.Repair).</summary>
    CanRepair,
    /// <summary>The manual says what to do.</summary>
    CanConsultManual,
  }

  /// <summary>
  /// A finding of the consistency check: kind, text, the object it concerns (ID) and where the
  /// check window leads the user (Do, NavTo).
  /// </summary>
  public class CheckItem
  {
    public CheckTyp Typ;
    public string Text;
    public uint ID = 0;
    /// <summary>
    /// By default the check window offers to edit the object (a BACnet object) or to navigate to it:
    /// the checks that give the ID of a BACnet object, a block or a finding of the visualisation
    /// (NavTo) set nothing else.
    /// </summary>
    public WhatCanIDo Do = WhatCanIDo.CanEP;
    /// <summary>Where in the visualisation the finding is (a NavToVisuObject).</summary>
    public object NavTo;
    public Anlage RefAnlage;
    public SaPluginInterface.IDpInfo RefDpInfo;
    /// <summary>Lines of detail the check window shows under the finding.</summary>
    public List<string> MultiLine = new List<string>();

    public CheckItem(CheckTyp typ, string strText)
    {
      Typ = typ;
      Text = strText ?? "";
    }

    public override string ToString()
    {
      return Text;
    }
  }

  /// <summary>
  /// A group of findings of one check (GroupIdentifier: its language key), with its heading.
  /// </summary>
  public class CheckGroup : List<CheckItem>
  {
    public string GroupIdentifier;
    public string Header;
    /// <summary>Whether the check window sorts the findings by ID (else they keep their order).</summary>
    public bool SortById = true;

    public CheckGroup(string strGroupIdentifier)
      : this(strGroupIdentifier, LangUtils.Translate(strGroupIdentifier))
    {
    }

    public CheckGroup(string strGroupIdentifier, string strHeader)
    {
      GroupIdentifier = strGroupIdentifier ?? "";
      Header = strHeader ?? "";
    }

    /// <summary>The heading shown for the group.</summary>
    public string GroupName { get { return Header; } }

    /// <summary>Sorts the findings by the ID of their object (findings of one object keep their order).</summary>
    public void SortByID()
    {
      List<CheckItem> sorted = new List<CheckItem>(this);
      int i = 0;
      Dictionary<CheckItem, int> order = new Dictionary<CheckItem, int>();
      foreach (CheckItem item in sorted) order[item] = i++;
      sorted.Sort((a, b) => a.ID != b.ID ? a.ID.CompareTo(b.ID) : order[a].CompareTo(order[b]));
      Clear();
      AddRange(sorted);
    }

    /// <summary>The number of errors and of warnings among the findings.</summary>
    public void CountErrorWarnings(out uint iError, out uint iWarning)
    {
      iError = (uint)FindAll(item => item.Typ == CheckTyp.Error).Count;
      iWarning = (uint)FindAll(item => item.Typ == CheckTyp.Warning).Count;
    }

    /// <summary>The most serious kind of the group's findings.</summary>
    public CheckTyp MaxTyp
    {
      get
      {
        CheckTyp typ = CheckTyp.Info;
        foreach (CheckItem item in this)
          if (item.Typ > typ) typ = item.Typ;
        return typ;
      }
    }
  }
}
