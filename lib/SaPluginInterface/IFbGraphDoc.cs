namespace SaPluginInterface
{
  /// <summary>
  /// A view of a plan of a plant: the plant, the process-model plan and the CPU it runs on.
  /// </summary>
  public interface IFbGraphDoc
  {
    string NameAnlage { get; }
    int IdPlanPM { get; }
    /// <summary>The ID of the CPU the plan runs on; 0 when none.</summary>
    uint IdCPU { get; }
    /// <summary>The document of the view (the view itself when it is one).</summary>
    IFbGraphDoc IFDoc { get; }
    /// <summary>True while the program is online with the controllers.</summary>
    bool OnlineBetrieb();
    /// <summary>
    /// How admin objects of the plant use the data point (bits: 1 its value comes from outside,
    /// 2 it is given outside); the view's sheets then keep its unit and limits.
    /// </summary>
    uint AssocByAdmin(uint uiId);
  }
}
