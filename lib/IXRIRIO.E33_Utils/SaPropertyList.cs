using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace IXRIRIO.E33_Utils
{
  /// <summary>
  /// A list of <see cref="SaProperty"/>, found by name. Its XML form is an element whose child
  /// elements are the properties (see <see cref="SaProperty"/>), e.g. a section of a settings file.
  /// </summary>
  public partial class SaPropertyList : List<SaProperty>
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
    /// The property of that name, or null.
    /// </summary>
    public SaProperty this[string strName]
    {
      get { return Find(strName); }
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
    /// <summary>
    /// The value of the item of the named property ("" when either is missing).
    /// </summary>
    public string GetItemValue(string strName, string strItem)
    {
      SaProperty prop = Find(strName);
      return prop == null ? "" : prop.GetItemString(strItem);
    }

    /// <summary>
    /// The changeable part of a list: for every property its name and value only (what a plant
    /// stores of a library object; the fixed attributes come from the library again).
    /// </summary>
    public static SaPropertyList GetDynData(SaPropertyList list)
    {
      SaPropertyList dyn = new SaPropertyList();
      if (list == null) return dyn;
      foreach (SaProperty prop in list)
      {
        SaProperty p = new SaProperty(prop.Name);
        p.SetItemString(SaProperty.ATT_WERT, prop.Wert);
        dyn.Add(p);
      }
      return dyn;
    }

    /// <summary>
    /// Takes the values of the properties of the other list that this list has.
    /// </summary>
    public void Update(SaPropertyList list)
    {
      if (list == null) return;
      foreach (SaProperty prop in list)
      {
        SaProperty own = Find(prop.Name);
        if (own != null)
          own.Wert = prop.Wert;
      }
    }

    /// <summary>
    /// Like <see cref="Update"/>; properties this list lacks are added.
    /// </summary>
    public void UpdateAdd(SaPropertyList list)
    {
      if (list == null) return;
      foreach (SaProperty prop in list)
      {
        SaProperty own = Find(prop.Name);
        if (own != null)
          own.Wert = prop.Wert;
        else
          Add(new SaProperty(prop));
      }
    }

    /// <summary>
    /// One line per property: "name (display text) = value", "name = value" when it has no
    /// display text of its own; SaPropertyList(text, separator) reads it back.
    /// </summary>
    public StrList ToStrList()
    {
      StrList list = new StrList();
      foreach (SaProperty prop in this)
        list.Add(prop.Name + (prop.Bezeichnung.Length > 0 && prop.Bezeichnung != prop.Name ? " (" + prop.Bezeichnung + ")" : "") + " = " + prop.Wert);
      return list;
    }

    /// <summary>
    /// One block per property (a section): its name, then one line per item "name = value", then
    /// an empty line.
    /// </summary>
    public StrList ToStrList_WithExtraLineAfterSection()
    {
      StrList list = new StrList();
      foreach (SaProperty prop in this)
      {
        list.Add("[" + prop.Name + "]" + (prop.Bezeichnung.Length > 0 ? " " + prop.Bezeichnung : ""));
        foreach (SaPropertyItem item in prop.Items)
          list.Add(item.Bezeichnung + " = " + item.Wert);
        list.Add("");
      }
      return list;
    }
  }
}
