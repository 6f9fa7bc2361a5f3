namespace SaPluginInterface
{
  /// <summary>
  /// Answers for a data point shown in a view: the controller (CPU device) and plan it runs in.
  /// </summary>
  public interface IDpHelper
  {
    /// <summary>The ID of the CPU the data point runs on; 0 when none.</summary>
    uint GetIdCPU(IFbGraphDoc doc, uint uiIdDP);
    /// <summary>The plan the data point is read from the controller by; 0 when none.</summary>
    uint GetPlanId(IFbGraphDoc doc, uint uiIdDP);
    /// <summary>Whether that CPU offers Modbus slave registers; null when unknown.</summary>
    bool? IsModbusSlaveCPU(IFbGraphDoc doc, uint uiIdDP);
  }
}
