using System.Collections;
using System.IO;
using System.Xml;

namespace IXRIRIO.E33_Utils.GrafPro
{
  /// <summary>
  /// Reads the definition files of the exports (XML folder of the program). A definition list is
  /// an element whose child elements are properties (<see cref="SaPropertyList"/>); a definition
  /// table is an element whose child elements are such lists, by section name (InTouch: Eigenschaften,
  /// Head, IOAccess, Gruppen, GruppenReduziert, Foot).
  /// </summary>
  internal static class ExportDefinition
  {
    private static XmlElement Lade(string strDatei)
    {
      string strPfad = Path.Combine(DriveUtil.XMLPfad(), strDatei);
      if (!File.Exists(strPfad))
        return null;
      XmlDocument doc = new XmlDocument();
      doc.Load(strPfad);
      return doc.DocumentElement;
    }

    /// <summary>The list of the file; null when there is no such file.</summary>
    public static SaPropertyList LoadListe(string strDatei)
    {
      XmlElement root = Lade(strDatei);
      if (root == null)
        return null;
      SaPropertyList liste = new SaPropertyList();
      liste.Init(root);
      return liste;
    }

    /// <summary>The table of the file (section name -> SaPropertyList); null when there is no such file.</summary>
    public static Hashtable LoadTabelle(string strDatei)
    {
      XmlElement root = Lade(strDatei);
      if (root == null)
        return null;
      Hashtable tab = new Hashtable();
      foreach (XmlNode node in root.ChildNodes)
        if (node.NodeType == XmlNodeType.Element)
        {
          SaPropertyList liste = new SaPropertyList();
          liste.Init(node);
          tab[node.Name] = liste;
        }
      return tab;
    }
  }
}
