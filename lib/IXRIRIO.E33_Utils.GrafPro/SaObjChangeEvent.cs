namespace IXRIRIO.E33_Utils.GrafPro
{
  /// <summary>A change of an object of a controller (e.g. its communication lock) that a view reports: the controller (IdCpu).</summary>
  public class SaObjChangeEvent
  {
    public readonly uint IdCpu;
    public readonly object Daten;

    public SaObjChangeEvent(uint uiIdCpu, object daten)
    {
      IdCpu = uiIdCpu;
      Daten = daten;
    }
  }
}
