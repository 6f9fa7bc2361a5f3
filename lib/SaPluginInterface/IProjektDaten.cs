using System.Collections;

namespace SaPluginInterface
{
  /// <summary>
  /// What the main window gives the plug-ins and the controller connections about the open plant.
  /// </summary>
  public interface IProjektDaten
  {
    IRegDaten RegDaten { get; }

    string GetCurrentAnlageName();

    /// <summary>
    /// Plan ID (uint) -> station number (uint) of the CPU the plan runs on; null for an unknown plant.
    /// </summary>
    Hashtable CreateTabPlanIDtoStationNr(string strAnlagenName);
  }
}
