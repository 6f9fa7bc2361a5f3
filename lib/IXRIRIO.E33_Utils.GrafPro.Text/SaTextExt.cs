using Newtonsoft.Json.Linq;

namespace IXRIRIO.E33_Utils.GrafPro.Text
{
  /// <summary>
  /// Multilingual texts of a data point as JSON: per language code an object of named texts,
  /// e.g. <c>{"deu":{"DefaultKommentar":"Vorlauf"},"eng":{"DefaultKommentar":"Flow"}}</c>.
  /// </summary>
  public partial class SaTextExt
  {
    internal static JObject Parse(string strJson)
    {
      if (string.IsNullOrWhiteSpace(strJson)) return new JObject();
      try
      {
        JObject o = JToken.Parse(strJson) as JObject;
        if (o != null) return o;
      }
      catch (Newtonsoft.Json.JsonException)
      {
      }
      // a plain text counts as the text of the fallback language
      JObject plain = new JObject();
      JObject lang = new JObject();
      lang["Text"] = strJson;
      plain[GrafProDpTextProperties.FallbackLanguage] = lang;
      return plain;
    }

    /// <summary>
    /// The named text in the language; else in the fallback language; else the default.
    /// </summary>
    public static string GetFromJsonStringEx(string strJson, string strKey, string strDefault, string strLanguage)
    {
      JObject o = Parse(strJson);
      foreach (string strLang in new string[] { strLanguage, GrafProDpTextProperties.FallbackLanguage })
      {
        JObject oLang = strLang == null ? null : o[strLang] as JObject;
        if (oLang != null && oLang[strKey] != null)
          return (string)oLang[strKey];
      }
      return strDefault;
    }

    /// <summary>
    /// The JSON text with the named text of the language set.
    /// </summary>
    public static string SetInsideJsonStringEx(string strJson, string strKey, string strValue, string strLanguage)
    {
      JObject o = Parse(strJson);
      JObject oLang = o[strLanguage] as JObject;
      if (oLang == null)
      {
        oLang = new JObject();
        o[strLanguage] = oLang;
      }
      oLang[strKey] = strValue ?? "";
      return o.ToString(Newtonsoft.Json.Formatting.None);
    }
  }

  public static partial class GrafProDpTextProperties
  {
    /// <summary>
    /// The language whose text stands in when a text lacks the language asked for.
    /// </summary>
    public static string FallbackLanguage = "deu";

    /// <summary>
    /// The language of a file of texts named "&lt;type&gt;.ixririo_project.&lt;encoding&gt;.&lt;language&gt;.json"
    /// (e.g. "de"); "" when the name has none.
    /// </summary>
    public static string ParseKennerSupportedLanguage(string strFileName)
    {
      string[] parts = (System.IO.Path.GetFileName(strFileName ?? "")).Split('.');
      if (parts.Length < 5 || !parts[parts.Length - 1].Equals("json", System.StringComparison.OrdinalIgnoreCase))
        return "";
      string strLang = parts[parts.Length - 2];
      if (strLang.Length < 2 || strLang.Length > 3) return "";
      foreach (char c in strLang)
        if (!char.IsLetter(c)) return "";
      return strLang.ToLowerInvariant();
    }
  }
}
