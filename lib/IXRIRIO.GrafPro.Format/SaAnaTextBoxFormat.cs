using System;
using System.Globalization;
using IXRIRIO.E33_Utils;

namespace IXRIRIO.GrafPro.Format
{
  /// <summary>
  /// An analog number: digits, sign and decimal point (',' counts as '.'), written with a .NET
  /// number format such as "F2" and kept between Min and Max.
  /// </summary>
  public class SaAnaTextBoxFormat : SaTextBoxFormat
  {
    private readonly string m_strFormat;

    public SaAnaTextBoxFormat(string strName, string strFormat) : base(strName)
    {
      m_strFormat = string.IsNullOrEmpty(strFormat) ? "G" : strFormat;
      Min = double.NegativeInfinity;
      Max = double.PositiveInfinity;
    }

    public double Min { get; set; }
    public double Max { get; set; }

    protected override bool IsAllowed(char c)
    {
      return char.IsDigit(c) || c == '-' || c == '+' || c == '.' || c == ',';
    }

    /// <summary>An empty text stays empty; any other text is read as a number.</summary>
    public override string BuildFormattedString(string strValue)
    {
      if (string.IsNullOrEmpty(strValue) || strValue.Trim().Length == 0) return "";
      return BuildFormattedString(GpConvert.ToDouble(strValue));
    }

    public string BuildFormattedString(double dValue)
    {
      dValue = Math.Max(Min, Math.Min(Max, dValue));
      try
      {
        return dValue.ToString(m_strFormat, CultureInfo.InvariantCulture);
      }
      catch (FormatException)
      {
        return dValue.ToString(CultureInfo.InvariantCulture);
      }
    }
  }
}
