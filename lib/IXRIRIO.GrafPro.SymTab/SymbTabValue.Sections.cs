using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace IXRIRIO.GrafPro.SymTab
{
  /// <summary>
  /// The default values of a symbol table: the section 0x01000001 of every station's table lists
  /// them ("ITEM=value"), and an item whose value is its default is left out of the sections.
  /// Names the program gives objects by default are left out too (the controller knows them).
  /// </summary>
  public static partial class SymbTabValue
  {
    /// <summary>The default value of an item of a symbol table section.</summary>
    public class SektionDefaultValue
    {
      public readonly double Wert;

      public SektionDefaultValue(double dWert)
      {
        Wert = dWert;
      }

      public override string ToString()
      {
        return Wert.ToString("R", CultureInfo.InvariantCulture);
      }
    }

    private static Dictionary<string, SektionDefaultValue> s_tabSection;

    /// <summary>
    /// Item -> default value: the start values (INIA, INIB, INIM 0), measuring range (MBAA 0, MBEA
    /// 100), pool (POOL 1, local), archive cycle (ARCH 10) and block cycle (TAKT 1).
    /// </summary>
    public static Dictionary<string, SektionDefaultValue> TabSectionDefaultValue
    {
      get
      {
        if (s_tabSection == null)
        {
          Dictionary<string, SektionDefaultValue> tab = new Dictionary<string, SektionDefaultValue>();
          foreach (KeyValuePair<string, double> kvp in m_tabDefaults)
            tab[kvp.Key] = new SektionDefaultValue(kvp.Value);
          tab["INIM"] = new SektionDefaultValue(0);
          tab["ARCH"] = new SektionDefaultValue(10);
          tab["TAKT"] = new SektionDefaultValue(1);
          s_tabSection = tab;
        }
        return s_tabSection;
      }
    }

    /// <summary>
    /// Adds the line "ITEM=value" to the section unless the item has a default value
    /// (TabSectionDefaultValue) and the value is that; numbers in the invariant form.
    /// </summary>
    public static void AddExpressionToSymtab(StringBuilder sb, string strItem, object oWert)
    {
      SektionDefaultValue def;
      bool bNumber = oWert is double || oWert is float || oWert is int || oWert is uint;
      double dWert = bNumber ? System.Convert.ToDouble(oWert, CultureInfo.InvariantCulture) : 0;
      if (bNumber && TabSectionDefaultValue.TryGetValue(strItem, out def) && def.Wert == dWert)
        return;
      sb.AppendLine(strItem + "=" + (bNumber ? dWert.ToString("R", CultureInfo.InvariantCulture) : System.Convert.ToString(oWert, CultureInfo.InvariantCulture)));
    }

    private static bool IsDefName(string strName, uint uiId)
    {
      return strName == CreateDpDefaultName(uiId);
    }

    public static bool IsAnaSigDefName(string strName, uint uiId) { return IsDefName(strName, uiId); }
    public static bool IsBinSigDefName(string strName, uint uiId) { return IsDefName(strName, uiId); }
    public static bool IsMultiStateSigDefName(string strName, uint uiId) { return IsDefName(strName, uiId); }
    public static bool IsAnaParDefName(string strName, uint uiId) { return IsDefName(strName, uiId); }
    public static bool IsBinParDefName(string strName, uint uiId) { return IsDefName(strName, uiId); }
    public static bool IsMultiStateParDefName(string strName, uint uiId) { return IsDefName(strName, uiId); }
    public static bool IsAnaParListDefName(string strName, uint uiId) { return IsDefName(strName, uiId); }
    public static bool IsBinParListDefName(string strName, uint uiId) { return IsDefName(strName, uiId); }
    public static bool IsMultiStateParListDefName(string strName, uint uiId) { return IsDefName(strName, uiId); }

    /// <summary>True when the block has the name the program gives it ("FB1000_3").</summary>
    public static bool IsFbDefName(string strName, uint uiId, int iIdBibFb, char cIdent)
    {
      return strName == CreateIoFBDefaultName((int)uiId, iIdBibFb);
    }
  }
}
