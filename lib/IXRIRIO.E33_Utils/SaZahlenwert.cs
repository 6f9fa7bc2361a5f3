using System.Collections.Generic;

namespace IXRIRIO.E33_Utils
{
  /// <summary>
  /// A numeric value with its range: minimum, maximum (as text), unit, switching points and
  /// limits (the measuring and process value ranges of a channel, a numeric property).
  /// </summary>
  public class SaZahlenwert
  {
    public string sMin = "";
    public string sMax = "";
    public string sDim = "";
    /// <summary>The switching points A and B of the range ("" = none).</summary>
    public string sSK_A = "";
    public string sSK_B = "";

    public void Update(string strMin, string strMax, string strDim)
    {
      sMin = strMin ?? "";
      sMax = strMax ?? "";
      sDim = strDim ?? "";
    }

    public void Update(string strMin, string strMax)
    {
      sMin = strMin ?? "";
      sMax = strMax ?? "";
    }

    public SaZahlenwert Clone()
    {
      SaZahlenwert copy = (SaZahlenwert)MemberwiseClone();
      copy.Werteliste = new List<string>(Werteliste);
      return copy;
    }

    /// <summary>The limits of the value (process values: the bounds the controller keeps it in; "" = none).</summary>
    public string sGwMin = "";
    public string sGwMax = "";
    /// <summary>The entry chosen (routed channels: the key of the process value of the device's list).</summary>
    public string Checked = "";
    /// <summary>The value (of a numeric property) and the values it may take (Werteliste).</summary>
    public string Wert = "";
    public List<string> Werteliste = new List<string>();

    public SaZahlenwert()
    {
    }

    /// <summary>
    /// A numeric property: its value, range (items Minwert/Maxwert, Dim) and offered values.
    /// </summary>
    public SaZahlenwert(SaProperty prop)
    {
      if (prop == null) return;
      Wert = prop.Wert;
      sMin = prop.GetItemString("Minwert");
      sMax = prop.GetItemString("Maxwert");
      sDim = prop.GetItemString("Dim");
      Werteliste = new List<string>(prop.Werteliste);
    }

    public string Minwert { get { return sMin; } }
    public string Maxwert { get { return sMax; } }

    /// <summary>The unit.</summary>
    public string Dimension { get { return sDim; } }
  }

  /// <summary>The measuring range of a channel.</summary>
  public class SaMessbereich : SaZahlenwert
  {
  }

  /// <summary>The process value range of a channel (what the measured range stands for).</summary>
  public class SaProzesswert : SaZahlenwert
  {
  }

  /// <summary>
  /// The values a property may take, each "raw=text" or just the value (e.g. "0=RTU").
  /// </summary>
  public class SaWerteliste
  {
    private List<string> m_list;

    public SaWerteliste(SaZahlenwert zw)
    {
      m_list = zw != null ? zw.Werteliste : new List<string>();
    }

    /// <summary>
    /// The raw value of a value: for an entry "raw=text" whose raw value or text is the value,
    /// the raw value; else the value itself.
    /// </summary>
    public string ValueToRawText(string strValue)
    {
      foreach (string str in m_list)
      {
        int i = str.IndexOf('=');
        if (i < 0) continue;
        if (str.Substring(0, i) == strValue || str.Substring(i + 1) == strValue)
          return str.Substring(0, i);
      }
      return strValue ?? "";
    }
  }
}
