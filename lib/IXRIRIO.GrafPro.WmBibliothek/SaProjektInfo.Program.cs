using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;

namespace IXRIRIO.GrafPro.WmBibliothek
{
  public partial class SaProjektInfo
  {
    /// <summary>Takes copies of the properties of the list (the previous ones are dropped).</summary>
    public void InitEigenschaften(SaPropertyList list)
    {
      m_listEigenschaften.Clear();
      if (list != null)
        foreach (SaProperty prop in list)
          m_listEigenschaften.Add(new SaProperty(prop));
    }

    /// <summary>
    /// The property as a line of text: its display text (translated; else its name), ": " and its
    /// value; "" when the info has no such property.
    /// </summary>
    public string GetLine(string strName)
    {
      SaProperty prop = m_listEigenschaften.Find(strName);
      if (prop == null) return "";
      return (prop.Bezeichnung.Length > 0 ? LangUtils.TranslateCond(prop.Bezeichnung) : prop.Name) + ": " + prop.Wert;
    }
  }
}
