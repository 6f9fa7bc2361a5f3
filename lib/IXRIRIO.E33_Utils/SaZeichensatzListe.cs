using System.Collections.Generic;

namespace IXRIRIO.E33_Utils
{
  /// <summary>
  /// A character set: the value holds the characters allowed (e.g. in a name), MaxLen the most
  /// characters allowed.
  /// </summary>
  public class SaZeichensatz : SaProperty
  {
    public SaZeichensatz(SaProperty prop)
      : base(prop)
    {
    }

    public int MaxLen { get { return GpConvert.ToInt(GetItemString("MaxLen")); } }

    /// <summary>The characters of the set.</summary>
    public string Text { get { return Wert; } }

    /// <summary>The characters of the set, for an input that takes only these.</summary>
    public char[] ToCharArr()
    {
      return (Wert ?? "").ToCharArray();
    }
  }

  /// <summary>
  /// The character sets by name. XML form (data/XML/Vorgaben.xml, section Zeichensaetze): one
  /// element per set, <c>&lt;ZS_NAME_PROJ MaxLen="64"&gt;ABC...&lt;/ZS_NAME_PROJ&gt;</c>.
  /// </summary>
  public class SaZeichensatzListe : List<SaZeichensatz>
  {
    public SaZeichensatzListe()
    {
    }

    public SaZeichensatzListe(SaPropertyList list)
    {
      if (list != null)
        foreach (SaProperty prop in list)
          Add(new SaZeichensatz(prop));
    }

    public SaZeichensatz this[string strName]
    {
      get
      {
        foreach (SaZeichensatz zs in this)
          if (zs.Name == strName)
            return zs;
        return null;
      }
    }
  }
}
