using System.Collections.Generic;
using System.IO;

namespace IXRIRIO.E33_Utils.GrafPro
{
  /// <summary>
  /// The program's language: the texts come from Language\GrafProLang.xml beside the program
  /// (a "Strings" table: a Key column, then one column per language code, e.g. deu, eng).
  /// </summary>
  public static partial class LangUtils
  {
    private static Dictionary<string, LangUtilsDyn> m_tabOther = new Dictionary<string, LangUtilsDyn>();

    /// <summary>The program's language file.</summary>
    public static string LanguageFile()
    {
      return Path.Combine(DriveUtil.LanguagePfad(), "GrafProLang.xml");
    }

    /// <summary>
    /// Reads the texts of the current language from the language file.
    /// </summary>
    public static void Init()
    {
      m_Current.Load(LanguageFile());
      lock (m_tabOther)
        m_tabOther.Clear();
    }

    /// <summary>
    /// The language code of the program's texts (e.g. "deu", "eng"); setting another code reads
    /// its texts and tells the forms that follow the language (Manager.doUpdateLanguage).
    /// </summary>
    public static string Language
    {
      get { return m_Current.Language; }
      set
      {
        string strLang = (value ?? "").Trim();
        if (strLang.Length == 0 || strLang == m_Current.Language) return;
        LangUtilsDyn lang = new LangUtilsDyn(strLang);
        lang.Load(LanguageFile());
        m_Current = lang;
        Manager.RaiseUpdateLanguage();
      }
    }

    /// <summary>Whether the language file has a text for the key.</summary>
    public static bool IsDefTranslate(string strKey)
    {
      return m_Current.ContainsKey(strKey);
    }

    /// <summary>The text of the key in the given language (the key itself when it has none).</summary>
    public static string Translate_L(string strKey, string strLanguage)
    {
      if (strLanguage == null || strLanguage == m_Current.Language)
        return m_Current.Translate(strKey);
      return Other(strLanguage).Translate(strKey);
    }

    /// <summary>A message text with "$LF$" as line breaks.</summary>
    public static string GetMultiLines(string strText)
    {
      return (strText ?? "").Replace("$LF$", "\r\n");
    }

    /// <summary>
    /// Text -> (key -> language code) over the languages flagged in the table (language code ->
    /// (in use, culture)): which keys give a text in one of the languages.
    /// </summary>
    public static Dictionary<string, Dictionary<string, object>> CreateTabFindReverse(Dictionary<string, KeyValuePair<bool, string>> tabLanguages)
    {
      Dictionary<string, Dictionary<string, object>> tab = new Dictionary<string, Dictionary<string, object>>();
      if (tabLanguages == null) return tab;
      foreach (KeyValuePair<string, KeyValuePair<bool, string>> kvpLang in tabLanguages)
      {
        if (!kvpLang.Value.Key) continue;
        LangUtilsDyn lang = kvpLang.Key == m_Current.Language ? m_Current : Other(kvpLang.Key);
        foreach (KeyValuePair<string, string> kvp in lang.Texte)
        {
          Dictionary<string, object> keys;
          if (!tab.TryGetValue(kvp.Value, out keys))
            tab.Add(kvp.Value, keys = new Dictionary<string, object>());
          if (!keys.ContainsKey(kvp.Key))
            keys.Add(kvp.Key, kvpLang.Key);
        }
      }
      return tab;
    }

    private static LangUtilsDyn Other(string strLanguage)
    {
      lock (m_tabOther)
      {
        LangUtilsDyn lang;
        if (!m_tabOther.TryGetValue(strLanguage, out lang))
        {
          lang = new LangUtilsDyn(strLanguage);
          lang.Load(LanguageFile());
          m_tabOther.Add(strLanguage, lang);
        }
        return lang;
      }
    }
  }
}
