using System;
using System.Globalization;
using System.Text;

namespace IXRIRIO.E33_Utils
{
  /// <summary>
  /// Conversions between the texts kept in the plant data and numbers. Numbers are kept with '.' as
  /// decimal separator; IDs as "0x" and eight hex digits. Texts that do not parse give 0 / false.
  /// </summary>
  public static class GpConvert
  {
    /// <summary>
    /// Told when the program changed the thread's culture. The conversions here read and write the
    /// invariant form whatever the culture, so there is nothing to renew.
    /// </summary>
    public static void CurrentCultureChanged()
    {
    }

    public static string ToHex(uint uiValue)
    {
      return "0x" + uiValue.ToString("X8");
    }

    public static string ToHex(int iValue)
    {
      return ToHex(unchecked((uint)iValue));
    }

    public static string ToHex(long lValue)
    {
      return ToHex(unchecked((uint)lValue));
    }

    /// <summary>
    /// A number given as text (decimal or "0x" hex) in the hex form.
    /// </summary>
    public static string ToHex(string strValue)
    {
      return ToHex(ToUInt(strValue));
    }

    /// <summary>
    /// The section head of an INI-style table for an ID, e.g. "[0x92000000]".
    /// </summary>
    public static string ToSection(uint uiId)
    {
      return "[" + ToHex(uiId) + "]";
    }

    public static string ToSection(string strId)
    {
      return "[" + strId.Trim() + "]";
    }

    public static uint ToUInt(string strValue)
    {
      if (strValue == null) return 0;
      string str = strValue.Trim();
      uint ui;
      if (str.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
        return uint.TryParse(str.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out ui) ? ui : 0;
      if (uint.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out ui))
        return ui;
      int i;
      if (int.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
        return unchecked((uint)i);
      return (uint)Math.Max(0, Math.Round(ToDouble(str)));
    }

    public static int ToInt(string strValue)
    {
      if (strValue == null) return 0;
      string str = strValue.Trim();
      if (str.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
        return unchecked((int)ToUInt(str));
      int i;
      if (int.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
        return i;
      return (int)Math.Round(ToDouble(str));
    }

    /// <summary>
    /// A decimal comma becomes the decimal point kept in the data.
    /// </summary>
    public static string ReplaceDecimalSeparator(string strValue)
    {
      return strValue == null ? "" : strValue.Replace(',', '.');
    }

    public static double ToDouble(string strValue)
    {
      double d;
      if (double.TryParse(ReplaceDecimalSeparator(strValue).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
        return d;
      return 0.0;
    }

    public static float ToFloat(string strValue)
    {
      return (float)ToDouble(strValue);
    }

    public static decimal ToDecimal(string strValue)
    {
      decimal d;
      if (decimal.TryParse(ReplaceDecimalSeparator(strValue).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
        return d;
      return 0m;
    }

    /// <summary>
    /// "1", "true", "ja", "yes", "on" (any case) and any non-zero number are true.
    /// </summary>
    public static bool ToBool(string strValue)
    {
      if (strValue == null) return false;
      string str = strValue.Trim().ToLowerInvariant();
      if (str == "true" || str == "ja" || str == "yes" || str == "on" || str == "j" || str == "y")
        return true;
      return ToDouble(str) != 0.0;
    }

    /// <summary>
    /// Compares two numbers given as text: -1, 0 or 1.
    /// </summary>
    public static int CmpFloatString(string strValue1, string strValue2)
    {
      return ToDouble(strValue1).CompareTo(ToDouble(strValue2));
    }

    /// <summary>
    /// Compares two numbers given as text after rounding both to iDecimals decimals.
    /// </summary>
    public static int CmpFloatStringEx(string strValue1, string strValue2, int iDecimals)
    {
      string str1 = "", str2 = "";
      return CmpFloatStringEx(strValue1, strValue2, iDecimals, ref str1, ref str2);
    }

    /// <summary>
    /// As <see cref="CmpFloatStringEx(string,string,int)"/>; hands back the two rounded texts.
    /// </summary>
    public static int CmpFloatStringEx(string strValue1, string strValue2, int iDecimals, ref string strRounded1, ref string strRounded2)
    {
      double d1 = Math.Round(ToDouble(strValue1), iDecimals);
      double d2 = Math.Round(ToDouble(strValue2), iDecimals);
      strRounded1 = d1.ToString("F" + iDecimals, CultureInfo.InvariantCulture);
      strRounded2 = d2.ToString("F" + iDecimals, CultureInfo.InvariantCulture);
      return d1.CompareTo(d2);
    }

    public static byte[] ToByteArr(string strValue)
    {
      return Encoding.UTF8.GetBytes(strValue ?? "");
    }

    public static string FromByteArray(byte[] data)
    {
      return data == null ? "" : Encoding.UTF8.GetString(data).TrimEnd('\0');
    }
  }
}
