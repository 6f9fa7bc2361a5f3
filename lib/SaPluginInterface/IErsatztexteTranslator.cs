namespace SaPluginInterface
{
  /// <summary>
  /// Gives the text to show for a stored replacement text (Ersatztext).
  /// </summary>
  public interface IErsatztexteTranslator
  {
    string GetTextFrom(string strStored, object oContext = null);
  }
}
