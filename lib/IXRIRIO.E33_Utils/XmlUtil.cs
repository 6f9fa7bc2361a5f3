using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace IXRIRIO.E33_Utils
{
  /// <summary>
  /// Small helpers to walk an XML document.
  /// </summary>
  public static class XmlUtil
  {
    /// <summary>
    /// The element children of a node.
    /// </summary>
    public static ArrayList FindChildren(XmlNode node)
    {
      ArrayList list = new ArrayList();
      if (node != null)
        foreach (XmlNode child in node.ChildNodes)
          if (child.NodeType == XmlNodeType.Element)
            list.Add(child);
      return list;
    }

    /// <summary>
    /// The element children of a node with the given name.
    /// </summary>
    public static ArrayList FindChildren(XmlNode node, string strName)
    {
      ArrayList list = new ArrayList();
      foreach (XmlNode child in FindChildren(node))
        if (child.Name == strName)
          list.Add(child);
      return list;
    }

    /// <summary>
    /// The first element with the given name below the node (the node itself included), depth first.
    /// </summary>
    public static XmlNode FindNodeByName(XmlNode node, string strName)
    {
      if (node == null) return null;
      if (node.NodeType == XmlNodeType.Element && node.Name == strName)
        return node;
      foreach (XmlNode child in node.ChildNodes)
      {
        XmlNode found = FindNodeByName(child, strName);
        if (found != null)
          return found;
      }
      return null;
    }

    /// <summary>
    /// The text of the first element with the given name below the node, or "".
    /// </summary>
    public static string FindValue(XmlNode node, string strName)
    {
      if (node == null) return "";
      foreach (XmlNode child in node.ChildNodes)
      {
        XmlNode found = FindNodeByName(child, strName);
        if (found != null)
          return found.InnerText;
      }
      return "";
    }
  }

  /// <summary>
  /// One attribute of an XML element.
  /// </summary>
  public class XML_Attribut
  {
    public string Name;
    public string Value;

    public XML_Attribut(string strName, string strValue)
    {
      Name = strName;
      Value = strValue;
    }
  }

  /// <summary>
  /// The attributes of an XML element, in document order.
  /// </summary>
  public class XML_AttributList
  {
    public List<XML_Attribut> List = new List<XML_Attribut>();

    public XML_AttributList(XmlNode node)
    {
      if (node != null && node.Attributes != null)
        foreach (XmlAttribute att in node.Attributes)
          List.Add(new XML_Attribut(att.Name, att.Value));
    }

    public int Count { get { return List.Count; } }

    /// <summary>
    /// The value of the named attribute, or "" when the element has none.
    /// </summary>
    public string GetValue(string strName)
    {
      foreach (XML_Attribut att in List)
        if (att.Name == strName)
          return att.Value;
      return "";
    }
  }
}
