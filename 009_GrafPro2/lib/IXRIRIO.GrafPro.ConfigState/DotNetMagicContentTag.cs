using Crownwood.DotNetMagic.Docking;

namespace IXRIRIO.GrafPro.ConfigState
{
  /// <summary>
  /// Which panel states (process model, hardware) a docked content follows.
  /// </summary>
  public enum SaGProConfigState
  {
    None = 0,
    /// <summary>The content is kept in every state.</summary>
    ChangeAll,
  }

  /// <summary>
  /// The Tag of a docked content of a panel: where it is docked when the panel is set up and
  /// which states it follows.
  /// </summary>
  public class DotNetMagicContentTag
  {
    public State DefaultState = State.DockLeft;
    public SaGProConfigState ConfigState = SaGProConfigState.None;
  }
}
