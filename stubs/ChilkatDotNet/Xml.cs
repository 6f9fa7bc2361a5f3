// Stand-in for Chilkat .NET, written for this project: an XML element with its children.

using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Chilkat
{
    /// <summary>
    /// One XML element. FindChild reports through LastMethodSuccess whether the child was found.
    /// </summary>
    public class Xml
    {
        private XElement m_element;

        public Xml()
        {
            m_element = new XElement("root");
        }

        private Xml(XElement element)
        {
            m_element = element;
        }

        public bool LastMethodSuccess { get; private set; }

        public bool LoadXml(string xmlData)
        {
            try
            {
                m_element = XElement.Parse(xmlData);
                LastMethodSuccess = true;
            }
            catch (System.Xml.XmlException)
            {
                LastMethodSuccess = false;
            }
            return LastMethodSuccess;
        }

        public int NumChildren
        {
            get { return m_element.Elements().Count(); }
        }

        public Xml GetChild(int index)
        {
            XElement child = m_element.Elements().ElementAtOrDefault(index);
            LastMethodSuccess = child != null;
            return child != null ? new Xml(child) : null;
        }

        public bool TagEquals(string tag)
        {
            return m_element.Name.LocalName == tag;
        }

        public Xml FindChild(string tag)
        {
            XElement child = m_element.Element(tag);
            LastMethodSuccess = child != null;
            return child != null ? new Xml(child) : null;
        }

        /// <summary>
        /// The text of the first child with this tag; null when there is none.
        /// </summary>
        public string GetChildContent(string tag)
        {
            XElement child = m_element.Element(tag);
            LastMethodSuccess = child != null;
            return child != null ? child.Value : null;
        }

        /// <summary>
        /// The number in the first child with this tag; 0 when there is none.
        /// </summary>
        public int GetChildIntValue(string tag)
        {
            int value;
            return int.TryParse(GetChildContent(tag), out value) ? value : 0;
        }

        /// <summary>
        /// The number in the attribute; 0 when there is none.
        /// </summary>
        public int GetAttrValueInt(string attrName)
        {
            XAttribute attr = m_element.Attribute(attrName);
            int value;
            return attr != null && int.TryParse(attr.Value, out value) ? value : 0;
        }
    }
}
