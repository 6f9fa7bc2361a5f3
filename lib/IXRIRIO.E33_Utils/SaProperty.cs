using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;

namespace IXRIRIO.E33_Utils
{
  /// <summary>
  /// One named attribute of a <see cref="SaProperty"/>.
  /// </summary>
  public class SaPropertyItem
  {
    public string Bezeichnung = "";
    public string Wert = "";

    public SaPropertyItem() { }

    public SaPropertyItem(string strBezeichnung, string strWert)
    {
      Bezeichnung = strBezeichnung ?? "";
      Wert = strWert ?? "";
    }

    public SaPropertyItem(SaPropertyItem item)
      : this(item.Bezeichnung, item.Wert)
    {
    }
  }

  /// <summary>
  /// A named property with a display text (Bezeichnung), a value and a list of attributes. Its text
  /// form is one XML element: the name is the element name, the attributes are the items (the
  /// attribute "Bezeichnung" is the display text) and the value is the element text,
  /// e.g. <c>&lt;ANALOG_VALUE Low_Limit="0" Units="$dim_grad-C" /&gt;</c>.
  /// </summary>
  public partial class SaProperty
  {
    public const string ATT_BEZEICHNUNG = "Bezeichnung";
    public const string ATT_WERT = "Wert";

    public string Name = "";
    public string Bezeichnung = "";
    private string m_strWert = "";
    public List<SaPropertyItem> Items = new List<SaPropertyItem>();

    /// <summary>
    /// The value: the element text, or, for a property whose XML carries a "Wert" attribute (the
    /// property lists of devices, project info, ... <c>&lt;Station Bezeichnung=".." Wert="3"/&gt;</c>),
    /// that item; reading and writing the item "Wert" and this value are the same.
    /// </summary>
    public string Wert
    {
      get
      {
        SaPropertyItem item = GetItem(ATT_WERT);
        return item != null ? item.Wert : m_strWert;
      }
      set
      {
        SaPropertyItem item = GetItem(ATT_WERT);
        if (item != null)
          item.Wert = value ?? "";
        else
          m_strWert = value ?? "";
      }
    }
    /// <summary>The values offered for the property (e.g. the entries of a combo box).</summary>
    public List<string> Werteliste = new List<string>();

    public SaProperty() { }

    /// <summary>
    /// A text that starts with '&lt;' is read as the XML form; any other text is the name.
    /// </summary>
    public SaProperty(string strXmlOrName)
    {
      string str = (strXmlOrName ?? "").Trim();
      if (str.StartsWith("<"))
        ParseXml(str);
      else
        Name = str;
    }

    public SaProperty(string strName, string strWert)
    {
      Name = strName ?? "";
      Wert = strWert ?? "";
    }

    public SaProperty(string strName, string strBezeichnung, string strWert)
      : this(strName, strWert)
    {
      Bezeichnung = strBezeichnung ?? "";
    }

    public SaProperty(XmlElement el)
    {
      ReadElement(el);
    }

    public SaProperty(SaProperty prop)
    {
      if (prop == null) return;
      Name = prop.Name;
      Bezeichnung = prop.Bezeichnung;
      m_strWert = prop.m_strWert;
      Werteliste = new List<string>(prop.Werteliste);
      foreach (SaPropertyItem item in prop.Items)
        Items.Add(new SaPropertyItem(item.Bezeichnung, item.Wert));
    }

    private void ParseXml(string strXml)
    {
      try
      {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(strXml);
        ReadElement(doc.DocumentElement);
      }
      catch (XmlException)
      {
        Name = strXml;
      }
    }

    private void ReadElement(XmlElement el)
    {
      Name = el.Name == "_" ? "" : XmlConvert.DecodeName(el.Name);
      foreach (XmlAttribute att in el.Attributes)
      {
        if (att.Name == ATT_BEZEICHNUNG)
          Bezeichnung = att.Value;
        else
          Items.Add(new SaPropertyItem(XmlConvert.DecodeName(att.Name), att.Value));
      }
      m_strWert = el.InnerText;
      // the item "Werteliste" lists the values offered, separated by ','
      string strListe = GetItemString("Werteliste");
      if (strListe.Length > 0)
        Werteliste = new List<string>(strListe.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
    }

    public SaPropertyItem GetItem(string strBezeichnung)
    {
      foreach (SaPropertyItem item in Items)
        if (item.Bezeichnung == strBezeichnung)
          return item;
      return null;
    }

    /// <summary>
    /// The item's value, or ""; "Bezeichnung" (the XML attribute of the display text) gives the
    /// display text.
    /// </summary>
    public string GetItemString(string strBezeichnung)
    {
      SaPropertyItem item = GetItem(strBezeichnung);
      if (item == null && strBezeichnung == ATT_BEZEICHNUNG)
        return Bezeichnung;
      return item == null ? "" : item.Wert;
    }

    public void SetItemString(string strBezeichnung, string strWert)
    {
      SaPropertyItem item = GetItem(strBezeichnung);
      if (item == null)
        Items.Add(new SaPropertyItem(strBezeichnung, strWert));
      else
        item.Wert = strWert ?? "";
    }

    /// <summary>
    /// Stores the value's text in the invariant culture.
    /// </summary>
    public void SetItemValue(string strBezeichnung, object oWert)
    {
      SetItemString(strBezeichnung, Convert.ToString(oWert, CultureInfo.InvariantCulture));
    }

    public bool RemoveItem(string strBezeichnung)
    {
      return Items.RemoveAll(i => i.Bezeichnung == strBezeichnung) > 0;
    }

    public string ToXmlString()
    {
      StringBuilder sb = new StringBuilder();
      XmlWriterSettings set = new XmlWriterSettings { OmitXmlDeclaration = true, ConformanceLevel = ConformanceLevel.Fragment };
      using (XmlWriter w = XmlWriter.Create(sb, set))
        WriteElement(w);
      return sb.ToString();
    }

    internal void WriteElement(XmlWriter w)
    {
      w.WriteStartElement(XmlConvert.EncodeLocalName(Name.Length > 0 ? Name : "_"));
      if (Bezeichnung.Length > 0)
        w.WriteAttributeString(ATT_BEZEICHNUNG, Bezeichnung);
      foreach (SaPropertyItem item in Items)
        w.WriteAttributeString(XmlConvert.EncodeLocalName(item.Bezeichnung), item.Wert);
      if (m_strWert.Length > 0)
        w.WriteString(m_strWert);
      w.WriteEndElement();
    }

    public override string ToString()
    {
      return ToXmlString();
    }
  }
}
