namespace IXRIRIO.E33_Utils.GrafPro
{
  public static partial class LangUtils
  {
    /// <summary>
    /// The texts of the current language; <c>Manager["key"]</c> is the text of a key.
    /// </summary>
    public static CLanguageResourceManagerEx Manager { get { return m_Manager; } }

    private static CLanguageResourceManagerEx m_Manager = new CLanguageResourceManagerEx();

    /// <summary>
    /// The current language code (e.g. "deu").
    /// </summary>
    public static string LanguageWithoutUpdate { get { return Current.Language; } }

    /// <summary>
    /// The text of a key for a message box: "$LF$" in the text becomes a line break.
    /// </summary>
    public static string TranslateMsgBoxText(string strKey, params object[] args)
    {
      return Translate(strKey, args).Replace("$LF$", "\r\n");
    }
  }

  /// <summary>
  /// The texts of one language looked up by key.
  /// </summary>
  public class LangUtilsTexte
  {
    private LangUtilsDyn m_lang;

    public LangUtilsTexte(LangUtilsDyn lang)
    {
      m_lang = lang;
    }

    /// <summary>The text of the key; a manager made without a language follows the current language.</summary>
    public string this[string strKey] { get { return (m_lang ?? LangUtils.Current).Translate(strKey); } }
  }

  public static class LangUtilsExtensions
  {
    /// <summary>
    /// The text of the key in the current language (see LangUtils.Translate).
    /// </summary>
    public static string Translate(this string strKey, params object[] args)
    {
      return LangUtils.Translate(strKey, args);
    }

    /// <summary>
    /// A "$" key is translated; other text stays.
    /// </summary>
    public static string TranslateCond(this string strText)
    {
      return LangUtils.TranslateCond(strText);
    }
  }
}
