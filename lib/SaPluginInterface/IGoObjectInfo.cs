namespace SaPluginInterface
{
  /// <summary>
  /// Where an object being edited lies: the view (plan document) that shows it and the helper that
  /// answers for its controller and plan.
  /// </summary>
  public interface IGoObjectInfo
  {
    IFbGraphDoc View { get; }
    IDpHelper GetHelperInstance { get; }
  }
}
