using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.DbUtils;
using SaInterface;

namespace IXRIRIO.GrafPro.Datentypen
{
  public abstract partial class CSaGPItemDP
  {
    /// <summary>
    /// When the value last changed: seconds since 1970 (TimeUtils) as text, "" when never; the
    /// symbol tables carry it as ZEIT (column WertGeaendert).
    /// </summary>
    public string WertGeaendert
    {
      get { return Get("WertGeaendert"); }
      set { Set("WertGeaendert", value); }
    }
  }

  public partial class CSaGPItemParameter
  {
    internal static bool TryNumber(string strValue, out double dValue)
    {
      return double.TryParse((strValue ?? "").Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out dValue);
    }

    /// <summary>A value as the parameter's text: a number in the invariant form ("21.5").</summary>
    public string FormatToString(object oValue)
    {
      double d = oValue is string ? GpConvert.ToDouble((string)oValue) : Convert.ToDouble(oValue, CultureInfo.InvariantCulture);
      return d.ToString("R", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// True when the value may be set: a number, within Min_Pres_Value..Max_Pres_Value of an analog
    /// parameter (when it has them), 0 or 1 for a binary one, 0..states-1 for a multistate one.
    /// </summary>
    internal static bool IsValueValid(string strEigenschaften, string strValue)
    {
      double d;
      if (!TryNumber(strValue, out d)) return false;
      if (string.IsNullOrWhiteSpace(strEigenschaften)) return true;
      Ixririo_BACnetXmlAtt att = new Ixririo_BACnetXmlAtt(strEigenschaften);
      switch (att.GetBACnetTyp())
      {
        case BACnet_Object_Type.BINARY_VALUE:
          return d == 0 || d == 1;
        case BACnet_Object_Type.MULTISTATE_VALUE:
          return d >= 0 && d == Math.Floor(d) && (!att.Have_M_States || d < GpConvert.ToDouble(att.M_States));
      }
      if (att.Have_Min_Pres_Value && d < att.Min_Pres_Value) return false;
      if (att.Have_Max_Pres_Value && d > att.Max_Pres_Value) return false;
      return true;
    }

    /// <summary>Sets the value and the time of its change (ZEIT); false (nothing set) when the value is not valid.</summary>
    public bool SetValue(string strValue, string strZeit)
    {
      if (!IsValueValid(Eigenschaften, strValue)) return false;
      SetValueForce(strValue, strZeit);
      return true;
    }

    /// <summary>Sets the value and the time of its change whatever the value is.</summary>
    public void SetValueForce(string strValue, string strZeit)
    {
      Wert = strValue;
      WertGeaendert = strZeit;
    }
  }

  public partial class CSaGPItemListenParameter
  {
    /// <summary>Sets the value of entry uiIndex (1..n) and the time of its change.</summary>
    public void SetIndexValue(uint uiIndex, string strValue, string strZeit)
    {
      TabParaFieldItem item = WerteFeld[uiIndex] as TabParaFieldItem;
      if (item == null) return;
      item.Wert = strValue;
      item.WertGeaendert = strZeit;
    }
  }

  public partial class CSaGProParameter
  {
    /// <summary>
    /// The list parameter an entry (by the entry's own ID) belongs to, and the entry's number in it
    /// (uiIndex); null when the ID is no entry.
    /// </summary>
    public CSaGPItemParameter GetParameterListe(uint uiItemId, ref uint uiIndex)
    {
      TabParaFieldItem item = m_Feld.FindItem(uiItemId);
      if (item == null) return null;
      uiIndex = (uint)item.Nr;
      return this[item.IdListe];
    }

    /// <summary>
    /// The parameters used at the station (connected to a block of a plan of it; tabPlanIdToStationNr:
    /// plan ID -> station number, both uint): parameter ID -> Hashtable of the stations (uint) where
    /// the parameter is used, its targets; bWithOwnStation: the station itself among them.
    /// </summary>
    public Hashtable GetTabAllParaFromStationWithZiele(uint uiStation, Hashtable tabPlanIdToStationNr, bool bWithOwnStation)
    {
      Hashtable tabZiele = new Hashtable();
      if (tabPlanIdToStationNr == null) return tabZiele;
      foreach (CSaGPItemParameterConnection c in m_Verb.GetAll())
      {
        object oStation = tabPlanIdToStationNr[c.IdPM];
        if (oStation == null) continue;
        Hashtable tab = tabZiele[c.ID] as Hashtable;
        if (tab == null) tabZiele[c.ID] = tab = new Hashtable();
        tab[(uint)oStation] = null;
      }
      Hashtable tabResult = new Hashtable();
      foreach (DictionaryEntry de in tabZiele)
      {
        Hashtable tab = (Hashtable)de.Value;
        if (!tab.ContainsKey(uiStation)) continue;
        if (!bWithOwnStation) tab.Remove(uiStation);
        tabResult[de.Key] = tab;
      }
      return tabResult;
    }

    /// <summary>The parameters whose IDs are the keys of the table: ID -> parameter.</summary>
    public Hashtable GetAllParaFromTab(Hashtable tabIds)
    {
      Hashtable tab = new Hashtable();
      foreach (object key in tabIds.Keys)
      {
        CSaGPItemParameter p = this[(uint)key];
        if (p != null) tab[(uint)key] = p;
      }
      return tab;
    }
  }

  public partial class CSaGPItemSchedule
  {
    /// <summary>The value outside the programmed times.</summary>
    public string ScheduleDefault
    {
      get { return Get("ScheduleDefault"); }
      set { Set("ScheduleDefault", value); }
    }
  }

  public partial class CSaGProSchedule
  {
    /// <summary>
    /// True when the station runs schedules; strUsedListOfObjectReference: their IDs ("0x..,0x..").
    /// </summary>
    public bool StationUseSchedules(ref string strUsedListOfObjectReference, uint uiStation)
    {
      List<string> list = new List<string>();
      foreach (CSaGPItemSchedule s in GetListAllSchedule())
        if (s.Station == uiStation)
          list.Add(GpConvert.ToHex(s.ID));
      strUsedListOfObjectReference = string.Join(",", list.ToArray());
      return list.Count > 0;
    }
  }

  public partial class CSaGProCalendar
  {
    /// <summary>Calendar ID -> calendar of the list.</summary>
    public Hashtable ConvertListCalendarToTabCal(List<CSaGPItemCalendar> list)
    {
      Hashtable tab = new Hashtable();
      if (list != null)
        foreach (CSaGPItemCalendar c in list)
          tab[c.ID] = c;
      return tab;
    }
  }

  public partial class CSaGProBACnet
  {
    /// <summary>The BACnet objects; bWithDevices false leaves out those that stand for a device.</summary>
    public List<IItemBACnetObject> GetListAllBACnetObjects(bool bWithDevices)
    {
      List<IItemBACnetObject> list = GetListAllBACnetObjects();
      if (!bWithDevices)
        list.RemoveAll(o => IdMgr.GetKennerFromID(((CSaGPItemBACnetObject)o).IdGPro) == IDKenner.DEVICE);
      return list;
    }
  }

  /// <summary>
  /// A data point a plan receives from a plan of another station (cross traffic): its ID, the plan
  /// that sends it (IdQuellePM) and the plan that receives it.
  /// </summary>
  public class CSaGPItemExternDP
  {
    public uint IdDP;
    public uint IdQuellePM;
    public uint IdZielPM;

    public CSaGPItemExternDP(uint uiIdDP, uint uiIdQuellePM, uint uiIdZielPM)
    {
      IdDP = uiIdDP;
      IdQuellePM = uiIdQuellePM;
      IdZielPM = uiIdZielPM;
    }
  }
}
