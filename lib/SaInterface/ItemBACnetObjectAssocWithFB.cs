using System.Collections.Generic;

namespace SaInterface
{
  /// <summary>
  /// A port of a function block and the BACnet property it gives: port ident ("I3"), the property,
  /// the data point connected (ID, name) and what the editor shows of it (Info).
  /// </summary>
  public class ItemBACnetObjectAssocWithFB
  {
    /// <summary>What is shown of the data point.</summary>
    public class Info
    {
      public string Name;

      public Info(string strName)
      {
        Name = strName ?? "";
      }
    }

    /// <summary>An analog data point: its unit text and BACnet unit number.</summary>
    public class AnalogInfo : Info
    {
      public string UnitText;
      public int Unit;

      public AnalogInfo(string strName, string strUnitText, int iUnit)
        : base(strName)
      {
        UnitText = strUnitText ?? "";
        Unit = iUnit;
      }
    }

    /// <summary>A binary or multi-state data point: the texts of its states.</summary>
    public class BinaryAndMultistateInfo : Info
    {
      public List<string> StateTexts;

      public BinaryAndMultistateInfo(string strName, List<string> listStateTexts)
        : base(strName)
      {
        StateTexts = listStateTexts ?? new List<string>();
      }
    }

    /// <summary>Port ident, e.g. "I3" (input 3) or "O1".</summary>
    public string Ident;
    public uint IdDP;
    public uint IdBACnet;
    public int BACnetUnit;
    /// <summary>The BACnet property number the port gives (-1 = none).</summary>
    public int Property;
    /// <summary>The index of the property when it is a list (-1 = none).</summary>
    public int OccIdx;
    /// <summary>The alarm ID (-1 = none).</summary>
    public int AlarmID;
    /// <summary>True for the uneven part of a schedule/calendar pair.</summary>
    public bool IsBACEIN;
    public Info DpInfo;

    public ItemBACnetObjectAssocWithFB(string strIdent, uint uiIdDP, uint uiIdBACnet, int iBACnetUnit, int iProperty, int iOccIdx, int iAlarmID, bool bIsBACEIN)
    {
      Ident = strIdent ?? "";
      IdDP = uiIdDP;
      IdBACnet = uiIdBACnet;
      BACnetUnit = iBACnetUnit;
      Property = iProperty;
      OccIdx = iOccIdx;
      AlarmID = iAlarmID;
      IsBACEIN = bIsBACEIN;
    }

    public void SetInfo(Info info)
    {
      DpInfo = info;
    }
  }
}
