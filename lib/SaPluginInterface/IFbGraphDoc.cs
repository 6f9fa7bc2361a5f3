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
  }
}
