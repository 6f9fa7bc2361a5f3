using System.Collections;
using System.Text.RegularExpressions;
using IXRIRIO.E33_Utils;

namespace IXRIRIO.TimeprogrammEditor
{
  /// <summary>
  /// A reference of a schedule to the object it switches: the object's ID (low 24 bits) and the
  /// property number (85 = present value). A schedule's reference list reads
  /// "((0x2C000005,85),(0x2C000007,85))"; "()" is an empty list.
  /// </summary>
  public class ItemScheduleRef
  {
    public uint IdReference;
    public uint IdObject;
    public uint Property = 85;

    public ItemScheduleRef(uint uiIdObject, uint uiProperty)
    {
      IdObject = uiIdObject;
      IdReference = uiIdObject & 0x00FFFFFF;
      Property = uiProperty;
    }

    /// <summary>A reference to the present value (property 85) of the object.</summary>
    public ItemScheduleRef(uint uiIdObject)
      : this(uiIdObject, 85)
    {
    }

    /// <summary>The reference list of the references, in the order of the list; "()" when none.</summary>
    public static string CreateScheduleRefString(System.Collections.Generic.List<ItemScheduleRef> listRefs)
    {
      System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
      if (listRefs != null)
        foreach (ItemScheduleRef r in listRefs)
          list.Add("(" + GpConvert.ToHex(r.IdObject) + "," + r.Property + ")");
      return "(" + string.Join(",", list.ToArray()) + ")";
    }

    /// <summary>
    /// The references of a list, keyed by IdReference (the first of equal ones wins).
    /// </summary>
    public static Hashtable ParseScheduleRefString(string strRefs)
    {
      Hashtable tab = new Hashtable();
      if (string.IsNullOrEmpty(strRefs)) return tab;
      foreach (Match m in Regex.Matches(strRefs, @"\(\s*(0x[0-9A-Fa-f]+|\d+)\s*(?:,\s*(\d+)\s*)?\)"))
      {
        uint uiId = GpConvert.ToUInt(m.Groups[1].Value);
        uint uiProp = m.Groups[2].Success ? GpConvert.ToUInt(m.Groups[2].Value) : 85;
        ItemScheduleRef item = new ItemScheduleRef(uiId, uiProp);
        if (item.IdReference != 0 && !tab.ContainsKey(item.IdReference))
          tab.Add(item.IdReference, item);
      }
      return tab;
    }

    /// <summary>
    /// The reference list of the references (ItemScheduleRef values), in the order of their
    /// IdReference: "((0x2C000005,85),(0x2C000007,85))"; "()" when none.
    /// </summary>
    public static string CreateScheduleRefString(Hashtable tabRefs)
    {
      System.Collections.Generic.List<ItemScheduleRef> list = new System.Collections.Generic.List<ItemScheduleRef>();
      if (tabRefs != null)
        foreach (object o in tabRefs.Values)
          if (o is ItemScheduleRef) list.Add((ItemScheduleRef)o);
      list.Sort((a, b) => a.IdReference.CompareTo(b.IdReference));
      return "(" + string.Join(",", list.ConvertAll(r => "(" + GpConvert.ToHex(r.IdObject) + "," + r.Property + ")").ToArray()) + ")";
    }
  }
}
