using Northwoods.Go;

namespace SaPluginInterface
{
  /// <summary>
  /// A plug-in's form that shows a diagram document in a view.
  /// </summary>
  public interface IGraphForm
  {
    GoView View { get; }
    GoDocument Doc { get; }
  }
}
