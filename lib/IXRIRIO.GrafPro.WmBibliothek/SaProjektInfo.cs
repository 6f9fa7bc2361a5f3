using IXRIRIO.E33_Utils;

namespace IXRIRIO.GrafPro.WmBibliothek
{
  /// <summary>
  /// The project information of a plant (name, folder, editor, created, versions, BACnet, ...) as
  /// properties; the library's template (data/XML/Vorgaben.xml, section ProjektInfo) names them.
  /// </summary>
  public partial class SaProjektInfo
  {
    private SaPropertyList m_listEigenschaften = new SaPropertyList();

    public SaProjektInfo()
    {
    }

    /// <summary>
    /// A copy of the template (null gives an empty info).
    /// </summary>
    public SaProjektInfo(SaProjektInfo template)
    {
      if (template != null)
        foreach (SaProperty prop in template.m_listEigenschaften)
          m_listEigenschaften.Add(new SaProperty(prop));
    }

    public SaProjektInfo(SaPropertyList list)
    {
      if (list != null)
        foreach (SaProperty prop in list)
          m_listEigenschaften.Add(new SaProperty(prop));
    }

    public SaPropertyList Eigenschaften { get { return m_listEigenschaften; } }

    public SaProperty GetEigenschaft(string strName)
    {
      return m_listEigenschaften.Find(strName);
    }

    /// <summary>
    /// Sets the value of the property; a missing property is added.
    /// </summary>
    public void SetEigenschaft(string strName, string strWert)
    {
      SaProperty prop = m_listEigenschaften.Find(strName);
      if (prop == null)
      {
        prop = new SaProperty(strName);
        prop.SetItemString(SaProperty.ATT_WERT, strWert ?? "");
        m_listEigenschaften.Add(prop);
      }
      else
        prop.Wert = strWert ?? "";
    }

    public string Projektname { get { return m_listEigenschaften.GetValue("Projektname"); } }

    public string Projektverzeichnis { get { return m_listEigenschaften.GetValue("Projektverzeichnis"); } }
  }
}
