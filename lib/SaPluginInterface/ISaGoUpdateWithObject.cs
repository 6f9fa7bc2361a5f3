namespace SaPluginInterface
{
  /// <summary>An object of a view (a plan's graph object, a list) that shows an edited object anew.</summary>
  public interface ISaGoUpdateWithObject
  {
    /// <summary>obj: the edited object (null: editing cancelled).</summary>
    bool UpdateWithObject(object obj);
  }
}
