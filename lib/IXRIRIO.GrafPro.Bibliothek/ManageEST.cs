using System.Collections.Generic;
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

    /// <summary>
    /// The states of a binary or multi-state value (state -> stored replacement text) with their
    /// shown texts and the replacement texts offered for each.
    /// </summary>
    public class HandleOfStates
    {
      private SortedDictionary<int, string> m_tabStates;
      private LangUtilsDyn m_instLang;

      internal HandleOfStates(Dictionary<int, string> tabStates, LangUtilsDyn instLang)
      {
        m_tabStates = new SortedDictionary<int, string>(tabStates ?? new Dictionary<int, string>());
        m_instLang = instLang;
      }

      /// <summary>The shown text of the state ("" when the value has no such state).</summary>
      public string GetValueFromState(int iState)
      {
        string str;
        return m_tabStates.TryGetValue(iState, out str) ? TranslateEST(Key(iState), str, m_instLang) : "";
      }

      /// <summary>
      /// The shown texts of the replacement texts a state may take (state 0: those of the off
      /// state, 1: of the on state, else the others), the state's own text among them.
      /// </summary>
      public List<string> GetErsatztexteFromState(int iState)
      {
        List<string> list = new List<string>();
        Ersatztexte oEST = Globals.Ersatztexte(Key(iState)) as Ersatztexte;
        if (oEST != null)
          foreach (string str in oEST)
          {
            string strShown = oEST.TranslateItem(str, 2, m_instLang);
            if (!list.Contains(strShown)) list.Add(strShown);
          }
        string strValue = GetValueFromState(iState);
        if (strValue.Length > 0 && !list.Contains(strValue)) list.Add(strValue);
        return list;
      }

      /// <summary>The shown texts of all states in the order of the states (index = state for 0..n-1).</summary>
      public List<string> GetAllValues()
      {
        List<string> list = new List<string>();
        foreach (int iState in m_tabStates.Keys)
          list.Add(GetValueFromState(iState));
        return list;
      }

      private static int Key(int iState)
      {
        return iState == 0 || iState == 1 ? iState : 2;
      }
    }

    /// <summary>The states of a value (state -> stored replacement text) in the language given (null = current).</summary>
    public static HandleOfStates CreateHandleFromStates(Dictionary<int, string> tabStates, LangUtilsDyn instLang = null)
    {
      return new HandleOfStates(tabStates, instLang);
    }
  }
}
