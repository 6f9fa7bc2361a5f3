using System;

namespace IXRIRIO.E33_Utils
{
  /// <summary>
  /// The controllers' time: seconds since 1.1.1970 of the local wall clock (no time zone shift).
  /// </summary>
  public static class TimeUtils
  {
    private static readonly DateTime m_dtBase = new DateTime(1970, 1, 1);

    /// <summary>The cultures (by language code) the program shows times in; see <see cref="Init"/>.</summary>
    public static System.Collections.Generic.Dictionary<string, System.Globalization.CultureInfo> Cultures =
      new System.Collections.Generic.Dictionary<string, System.Globalization.CultureInfo>();

    /// <summary>
    /// Makes the cultures of the language codes (e.g. "en", "de", "da") that times are shown in;
    /// unknown codes are left out.
    /// </summary>
    public static void Init(System.Collections.Generic.List<string> listCultures)
    {
      Cultures.Clear();
      foreach (string strCulture in listCultures)
      {
        try { Cultures[strCulture] = System.Globalization.CultureInfo.GetCultureInfo(strCulture); }
        catch (System.Globalization.CultureNotFoundException) { }
      }
    }

    public static uint GetUnixTimeStamp(DateTime dt)
    {
      double dSec = (dt - m_dtBase).TotalSeconds;
      return dSec <= 0 ? 0 : (uint)dSec;
    }

    public static DateTime GetWindowsDateTimeFromUnixTimestamp(uint uiTimeStamp)
    {
      return m_dtBase.AddSeconds(uiTimeStamp);
    }

    /// <summary>
    /// The time of the seconds given as text ("0x.." or decimal).
    /// </summary>
    public static DateTime GetWindowsDateTimeFromUnixTimestamp(string strTimeStamp)
    {
      return GetWindowsDateTimeFromUnixTimestamp(GpConvert.ToUInt(strTimeStamp));
    }
  }
}
