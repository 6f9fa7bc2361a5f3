using IXRIRIO.GrafPro.HwUtils;
using SaPluginInterface;

namespace IXRIRIO.GrafPro.GoObjects
{
  public static class Helper
  {
    /// <summary>
    /// The program's answers for a data point shown in a plan view (ISaPluginHost.CreateDpHelper):
    /// the controller and plan of the view's document.
    /// </summary>
    public class DpHelper : IDpHelper
    {
      public uint GetIdCPU(IFbGraphDoc doc, uint uiIdDP)
      {
        return doc == null ? 0 : doc.IdCPU;
      }

      public uint GetPlanId(IFbGraphDoc doc, uint uiIdDP)
      {
        return doc == null ? 0 : (uint)doc.IdPlanPM;
      }

      public bool? IsModbusSlaveCPU(IFbGraphDoc doc, uint uiIdDP)
      {
        uint uiCpu = GetIdCPU(doc, uiIdDP);
        if (uiCpu == 0) return null;
        return new HwInfo().IsModbusSlaveCPU(uiCpu);
      }
    }
  }
}
