using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace IXRIRIO.E33_Utils.GrafPro
{
  /// <summary>
  /// The texts of one language: a key (e.g. "GrafPro.FullTitle" or "$dim_no-units") and its text.
  /// The language file holds one element per key, <c>&lt;Text Key="..." deu="..." eng="..."/&gt;</c>;
  /// the attribute named by the language code gives the text.
  /// </summary>
  public class LangUtilsDyn
  {
    private Dictionary<string, string> m_tabTexte = new Dictionary<string, string>();

    public string Language { get; private set; }

    public LangUtilsDyn(string strLanguage)
    {
      Language = strLanguage;
    }

    /// <summary>
    /// Reads the texts of this language from a language file; a missing file leaves no texts.
    /// </summary>
    public void Load(string strFile)
    {
      m_tabTexte.Clear();
      if (!File.Exists(strFile)) return;
      XmlDocument doc = new XmlDocument();
      doc.Load(strFile);
      foreach (XmlNode node in doc.DocumentElement.ChildNodes)
      {
        if (node.NodeType != XmlNodeType.Element) continue;
        // a text either as attributes (Key="..." deu="...") or as child elements of a "Strings"
        // row (<Key>...</Key><deu>...</deu>), the form the program's language files have
        XmlNode key = (XmlNode)node.Attributes["Key"] ?? node["Key"];
        XmlNode text = (XmlNode)node.Attributes[Language] ?? node[Language];
        if (key != null && text != null)
          m_tabTexte[key.InnerText] = text.InnerText;
      }
    }

    /// <summary>The keys and texts of this language.</summary>
    public IEnumerable<KeyValuePair<string, string>> Texte { get { return m_tabTexte; } }

    public bool ContainsKey(string strKey)
    {
      return strKey != null && m_tabTexte.ContainsKey(strKey);
    }

    /// <summary>
    /// The text of a key, with {0}, {1}, ... replaced by the arguments; an unknown key is its own text.
    /// </summary>
    public string Translate(string strKey, params object[] args)
    {
      if (strKey == null) return "";
      string strText;
      if (!m_tabTexte.TryGetValue(strKey, out strText))
        strText = strKey;
      if (args != null && args.Length > 0 && strText.Contains("{"))
      {
        try { strText = string.Format(strText, args); }
        catch (System.FormatException) { }
      }
      return strText;
    }

    public List<string> Translate(List<string> list, int iArg)
    {
      List<string> result = new List<string>();
      if (list != null)
        foreach (string str in list)
          result.Add(Translate(str, iArg));
      return result;
    }

    /// <summary>
    /// Only a "$" key is translated; any other text stays as it is.
    /// </summary>
    public string TranslateCond(string strText)
    {
      if (strText != null && strText.StartsWith("$"))
        return Translate(strText);
      return strText ?? "";
    }
  }

  /// <summary>
  /// The program's texts in the language chosen (see <see cref="LangUtilsDyn"/>).
  /// </summary>
  public static partial class LangUtils
  {
    private static LangUtilsDyn m_Current = new LangUtilsDyn("deu");

    public static LangUtilsDyn Current { get { return m_Current; } }

    public static string Translate(string strKey, params object[] args)
    {
      return m_Current.Translate(strKey, args);
    }

    public static List<string> Translate(List<string> list, int iArg)
    {
      return m_Current.Translate(list, iArg);
    }

    public static string TranslateCond(string strText)
    {
      return m_Current.TranslateCond(strText);
    }
  }
}
