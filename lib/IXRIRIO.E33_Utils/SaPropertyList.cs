using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace IXRIRIO.E33_Utils
{
  /// <summary>
  /// A list of <see cref="SaProperty"/>, found by name. Its XML form is an element whose child
  /// elements are the properties (see <see cref="SaProperty"/>), e.g. a section of a settings file.
  /// </summary>
  public class SaPropertyList : List<SaProperty>
  {
    public const string XML_ROOT = "SaPropertyList";

    public SaPropertyList() { }

    public SaPropertyList(IEnumerable<SaProperty> list)
      : base(list)
    {
    }

    /// <summary>
    /// Reads the properties from the child elements of a node (the previous ones are dropped).
    /// </summary>
    public void Init(XmlNode node)
    {
      Clear();
      if (node == null) return;
      foreach (XmlNode child in node.ChildNodes)
        if (child.NodeType == XmlNodeType.Element)
          Add(new SaProperty((XmlElement)child));
    }

    public void FromXmlString(string strXml)
    {
      XmlDocument doc = new XmlDocument();
      doc.LoadXml(strXml);
      Init(doc.DocumentElement);
    }

    public string ToXmlString()
    {
      StringBuilder sb = new StringBuilder();
      XmlWriterSettings set = new XmlWriterSettings { OmitXmlDeclaration = true };
      using (XmlWriter w = XmlWriter.Create(sb, set))
      {
        w.WriteStartElement(XML_ROOT);
        foreach (SaProperty prop in this)
          prop.WriteElement(w);
        w.WriteEndElement();
      }
      return sb.ToString();
    }

    /// <summary>
    /// The first property with the name, or null.
    /// </summary>
    public SaProperty Find(string strName)
    {
      foreach (SaProperty prop in this)
        if (prop.Name == strName)
          return prop;
      return null;
    }

    /// <summary>
    /// The first property with the display text, or null.
    /// </summary>
    public SaProperty FindBezeichnung(string strBezeichnung)
    {
      foreach (SaProperty prop in this)
        if (prop.Bezeichnung == strBezeichnung)
          return prop;
      return null;
    }

    public bool ContainsKey(string strName)
    {
      return Find(strName) != null;
    }

    /// <summary>
    /// The value of the named property, or "".
    /// </summary>
    public string GetValue(string strName)
    {
      SaProperty prop = Find(strName);
      return prop == null ? "" : prop.Wert;
    }

    /// <summary>
    /// Sets the value of the named property; a missing property is added.
    /// </summary>
    public void SetValue(string strName, string strWert)
    {
      SaProperty prop = Find(strName);
      if (prop == null)
        Add(new SaProperty(strName, strWert));
      else
        prop.Wert = strWert ?? "";
    }
  }
}
