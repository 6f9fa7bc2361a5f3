using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace IXRIRIO.E33_Utils
{
  /// <summary>
  /// A named list of property lists (e.g. the phone numbers or the connections of a modem). XML
  /// form: <c>&lt;Name&gt;&lt;SaPropertyList&gt;...&lt;/SaPropertyList&gt;...&lt;/Name&gt;</c>.
  /// </summary>
  public partial class SaPropertyListList : List<SaPropertyList>
  {
    public string Name;

    public SaPropertyListList(string strName)
    {
      Name = strName ?? "";
    }

    public void FromXmlString(string strXml)
    {
      Clear();
      XmlDocument doc = new XmlDocument();
      doc.LoadXml(strXml);
      foreach (XmlNode node in doc.DocumentElement.ChildNodes)
      {
        if (node.NodeType != XmlNodeType.Element) continue;
        SaPropertyList list = new SaPropertyList();
        list.Init(node);
        list.Name = XmlConvert.DecodeName(node.Name);
        Add(list);
      }
    }

    /// <summary>
    /// The XML form; with bDynOnly only the values of the properties (see SaPropertyList.GetDynData).
    /// </summary>
    public string ToXml(bool bDynOnly)
    {
      StringBuilder sb = new StringBuilder();
      sb.Append("<").Append(XmlConvert.EncodeLocalName(Name.Length > 0 ? Name : "_")).Append(">");
      foreach (SaPropertyList list in this)
        sb.Append((bDynOnly ? SaPropertyList.GetDynData(list) : list).ToXmlString());
      sb.Append("</").Append(XmlConvert.EncodeLocalName(Name.Length > 0 ? Name : "_")).Append(">");
      return sb.ToString();
    }

    /// <summary>
    /// Takes the values of the other lists, list by list in order.
    /// </summary>
    public void Update(SaPropertyListList other)
    {
      if (other == null) return;
      for (int i = 0; i < other.Count; i++)
      {
        if (i < Count)
          this[i].Update(other[i]);
        else
          Add(new SaPropertyList(other[i]));
      }
    }
  }
}
