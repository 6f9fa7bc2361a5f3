using System.Collections.Generic;
using System.Xml;
using IXRIRIO.E33_Utils.GrafPro;

namespace IXRIRIO.GrafPro.Bibliothek
{
  /// <summary>
  /// Replacement texts: the texts a binary or multi-state value shows for its states ("Aus", "Ein",
  /// "$txt_auf", ...). A text starting with '$' is a language key. XML form (data/XML/Vorgaben.xml):
  /// <c>&lt;Ersatztexte Nr="0"&gt;&lt;Text&gt;Aus&lt;/Text&gt;...&lt;/Ersatztexte&gt;</c>.
  /// </summary>
  public class Ersatztexte : List<string>
  {
    public Ersatztexte()
    {
    }

    /// <summary>
    /// Takes over the texts of the template (null leaves the list empty).
    /// </summary>
    public virtual void Init(Ersatztexte template)
    {
      Clear();
      if (template != null)
        foreach (string str in template)
          AddValue(str);
    }

    /// <summary>
    /// Adds a text the list does not hold yet.
    /// </summary>
    public virtual void AddValue(string strText)
    {
      if (strText != null && !Contains(strText))
        Add(strText);
    }

    public void ReadXml(XmlNode node)
    {
      foreach (XmlNode child in node.ChildNodes)
        if (child.NodeType == XmlNodeType.Element)
          AddValue(child.InnerText);
    }

    /// <summary>
    /// The shown text of a replacement text in the language given (null = current language).
    /// </summary>
    public virtual string TranslateItem(string strText, int iArg, LangUtilsDyn instLang)
    {
      if (strText == null) return "";
      if (!strText.StartsWith("$")) return strText;
      return instLang != null ? instLang.Translate(strText, iArg) : LangUtils.Translate(strText, iArg);
    }

    /// <summary>The shown text of a replacement text in the current language.</summary>
    public string TranslateItem(string strText)
    {
      return TranslateItem(strText, 2, null);
    }

    /// <summary>
    /// The replacement text to store for a text the user chose or typed: the entry shown as that
    /// text (e.g. "$txt_auf" for "Auf"), else the text itself, added to the list.
    /// </summary>
    public string AddTranslatedValue(string strShown)
    {
      strShown = strShown ?? "";
      foreach (string str in this)
        if (str == strShown || TranslateItem(str) == strShown)
          return str;
      AddValue(strShown);
      return strShown;
    }
  }

  /// <summary>
  /// Replacement texts with a multilingual text per entry (JSON "lang: text" pairs, see
  /// <see cref="IXRIRIO.E33_Utils.GrafPro.Text.SaTextExt"/>).
  /// </summary>
  public class ErsatztexteExt : Ersatztexte
  {
    private Dictionary<string, string> m_tabML = new Dictionary<string, string>();

    public override void Init(Ersatztexte template)
    {
      base.Init(template);
      m_tabML.Clear();
      ErsatztexteExt ext = template as ErsatztexteExt;
      if (ext != null)
        foreach (KeyValuePair<string, string> kvp in ext.m_tabML)
          m_tabML[kvp.Key] = kvp.Value;
    }

    /// <summary>
    /// The entry for a state text of an imported project: the entry that is that text or shows it in
    /// the current language, else the text itself, added to the list.
    /// </summary>
    public string AddTranslatedImportValue(string strText)
    {
      foreach (string str in this)
        if (str == strText || TranslateItem(str, 0, null) == strText)
          return str;
      AddValue(strText);
      return strText;
    }

    public void AddValueExt(string strText, string strTextML)
    {
      AddValue(strText);
      if (!string.IsNullOrEmpty(strTextML))
        m_tabML[strText] = strTextML;
    }

    /// <summary>
    /// The multilingual text of an entry; "" when it has none.
    /// </summary>
    public string GetTextML(string strText)
    {
      string str;
      return (strText != null && m_tabML.TryGetValue(strText, out str)) ? str : "";
    }

    public override string TranslateItem(string strText, int iArg, LangUtilsDyn instLang)
    {
      string strML = GetTextML(strText);
      if (strML.Length > 0)
      {
        string strLang = instLang != null ? instLang.Language : LangUtils.Current.Language;
        string str = IXRIRIO.E33_Utils.GrafPro.Text.SaTextExt.GetFromJsonStringEx(strML, "Text", "", strLang);
        if (str.Length > 0) return str;
      }
      return base.TranslateItem(strText, iArg, instLang);
    }
  }
}
