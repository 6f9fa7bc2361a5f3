using IXRIRIO.E33_Utils.GrafPro;

namespace IXRIRIO.GrafPro.Bibliothek
{
  /// <summary>
  /// The replacement texts (state texts) of the plant: their shown text in a language.
  /// </summary>
  public static class ManageEST
  {
    /// <summary>
    /// The shown text of the replacement text of the state (0 off, 1 on, else more states) in the
    /// language given (null = the current one).
    /// </summary>
    public static string TranslateEST(int iKey, string strEST, LangUtilsDyn instLang = null)
    {
      Ersatztexte oEST = Globals.Ersatztexte(iKey) as Ersatztexte;
      if (oEST != null)
        return oEST.TranslateItem(strEST, 2, instLang);
      return strEST ?? "";
    }
  }
}
