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
    public WhatCanIDo Do = WhatCanIDo.None;
    /// <summary>Where in the visualisation the finding is (a NavToVisuObject).</summary>
    public object NavTo;
    public Anlage RefAnlage;
    public SaPluginInterface.IDpInfo RefDpInfo;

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
