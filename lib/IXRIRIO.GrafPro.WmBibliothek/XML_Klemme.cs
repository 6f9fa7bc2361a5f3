using System.Collections;
using System.IO;
using System.Xml;
using IXRIRIO.E33_Utils;

namespace IXRIRIO.GrafPro.WmBibliothek
{
  /// <summary>
  /// A terminal of a device as its library file lists it (section Klemmen):
  /// <c>&lt;Klemme Nr="1" EA="1" /&gt;</c> is the terminal of channel 1, <c>&lt;Klemme Nr="9"
  /// Bezeichnung="GND" /&gt;</c> a supply or ground terminal; <c>Systembus="1"</c> marks the
  /// terminal the system bus and supply terminals follow (assignment list).
  /// </summary>
  public class XML_Klemme
  {
    public string m_strNr = "";
    public string m_Bezeichnung = "";
    /// <summary>The number of the channel on the terminal ("" = no channel).</summary>
    public string m_strEA = "";
    public bool m_bSystembus = false;

    public XML_Klemme(XmlElement el)
    {
      m_strNr = el.GetAttribute("Nr");
      m_Bezeichnung = el.GetAttribute("Bezeichnung");
      m_strEA = el.GetAttribute("EA");
      m_bSystembus = GpConvert.ToBool(el.GetAttribute("Systembus"));
    }

    /// <summary>True for the terminal of a channel.</summary>
    public bool IsEA { get { return m_strEA.Length > 0; } }

    /// <summary>
    /// The terminals of the library device read from its file (an empty list when it has none).
    /// </summary>
    public static ArrayList ReadKlemmen(string strIdBibl)
    {
      ArrayList list = new ArrayList();
      string strFile = CSaHwBibliothek.FileOf(strIdBibl);
      if (strFile.Length == 0 || !File.Exists(strFile)) return list;
      XmlDocument doc = new XmlDocument();
      doc.XmlResolver = null;
      doc.Load(strFile);
      foreach (XmlNode node in doc.DocumentElement.SelectNodes("Klemmen/Klemme"))
        list.Add(new XML_Klemme((XmlElement)node));
      return list;
    }
  }
}
