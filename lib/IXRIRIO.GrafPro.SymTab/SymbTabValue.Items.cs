using System.Collections.Generic;
using System.Globalization;

namespace IXRIRIO.GrafPro.SymTab
{
  public static partial class SymbTabValue
  {
    /// <summary>
    /// The values the controller assumes for items a symbol table leaves out (start values 0,
    /// measuring range 0..100, pool 1); other items default to 0.
    /// </summary>
    private static readonly Dictionary<string, double> m_tabDefaults = new Dictionary<string, double>
    {
      { "INIA", 0 }, { "INIB", 0 }, { "MBAA", 0 }, { "MBEA", 100 }, { "POOL", 1 }
    };

    private static double DefaultOf(string strItem)
    {
      double d;
      return m_tabDefaults.TryGetValue(strItem, out d) ? d : 0;
    }

    /// <summary>
    /// The line "ITEM=value" of a symbol table section; "" when the value is the item's default.
    /// </summary>
    public static string IsDefaultOrCreateNewItem(string strItem, double dValue)
    {
      if (dValue == DefaultOf(strItem)) return "";
      return strItem + "=" + dValue.ToString("R", CultureInfo.InvariantCulture);
    }

    public static string IsDefaultOrCreateNewItem(string strItem, int iValue)
    {
      if (iValue == DefaultOf(strItem)) return "";
      return strItem + "=" + iValue.ToString(CultureInfo.InvariantCulture);
    }
  }
}
