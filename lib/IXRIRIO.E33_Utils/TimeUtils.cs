using System;

namespace IXRIRIO.E33_Utils
{
  /// <summary>
  /// The controllers' time: seconds since 1.1.1970 of the local wall clock (no time zone shift).
  /// </summary>
  public static class TimeUtils
  {
    private static readonly DateTime m_dtBase = new DateTime(1970, 1, 1);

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
