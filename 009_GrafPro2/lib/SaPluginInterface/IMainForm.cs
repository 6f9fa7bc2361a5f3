using Crownwood.DotNetMagic.Docking;

namespace SaPluginInterface
{
  /// <summary>
  /// The window a plug-in docks its contents into.
  /// </summary>
  public interface IMainForm
  {
    SaDockingManager DockingManager { get; }
  }
}
