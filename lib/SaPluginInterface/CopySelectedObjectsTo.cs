namespace SaPluginInterface
{
  /// <summary>
  /// Where the objects selected in a plan are copied to.
  /// </summary>
  public enum CopySelectedObjectsTo
  {
    /// <summary>Into a new plan of the plant.</summary>
    ToNewGkPlan,
    /// <summary>Into a new application (library entry).</summary>
    NewApp,
  }
}
