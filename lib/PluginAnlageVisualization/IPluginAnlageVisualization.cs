using System.Collections.Generic;
using IXRIRIO.E33_Utils;

namespace PluginAnlageVisualization
{
  /// <summary>
  /// The plant visualisation plug-in (GProAnlageVisualization.dll in the plug-in folder).
  /// </summary>
  public interface IPluginAnlageVisualization
  {
    /// <summary>
    /// Checks the visualisation objects of a plant (its CSaGProVisuObjekteEnum) against the data
    /// points (IDpInfo); every finding is one text ("category text [constant;class;object]").
    /// </summary>
    void DataConsistencyCheck(object visuEnum, SaPluginInterface.IDpInfo dpInfo, out List<string> listItems, out bool bAssoOtherAnlage);

    /// <summary>Does a job of the plug-in on a plant (e.g. "CLEANUP": drop references to data points the plant lacks).</summary>
    void DoJob(string strJob, object oAnlage, SaPluginInterface.IDpInfo dpInfo, object oParam, out bool bJobDone);
  }

  public static class Func
  {
    public const string DLL_NAME = "GProAnlageVisualization.dll";

    /// <summary>
    /// Loads the plug-in from the folder; null (and the reason) when it is not there.
    /// </summary>
    public static IPluginAnlageVisualization LoadAnlageVisualization(out string strError, string strPath)
    {
      strError = "";
      IPluginAnlageVisualization plugin = SFU.GetInterfaceFromDLL(typeof(IPluginAnlageVisualization).FullName, strPath, DLL_NAME) as IPluginAnlageVisualization;
      if (plugin == null)
        strError = DLL_NAME + " not found in " + strPath;
      return plugin;
    }
  }

  /// <summary>
  /// Where a finding of the visualisation check points to: a class and an object of the visualisation.
  /// </summary>
  public class NavToVisuObject
  {
    public string ClassName;
    public string ObjectName;

    public NavToVisuObject(string strClassName, string strObjectName)
    {
      ClassName = strClassName ?? "";
      ObjectName = strObjectName ?? "";
    }
  }
}
