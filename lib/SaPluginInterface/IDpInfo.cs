using System.Collections;
using System.Collections.Generic;

namespace SaPluginInterface
{
  /// <summary>
  /// What the program knows about the data points of a plant (built by AnlageFbCfg.CreateDpInfo).
  /// </summary>
  public interface IDpInfo
  {
    Hashtable TabInfo { get; }
    object GetTabInfoObject(uint uiID);
    string FullPathFromPlanID(uint uiPM);

    /// <summary>The replacement text of the state iKey of a text list key (translated).</summary>
    string TranslateEST(int iKey, string strEST, IXRIRIO.E33_Utils.GrafPro.LangUtilsDyn instLang = null);

    /// <summary>The stations that use the data point.</summary>
    List<uint> UsedAtStationList(uint uiIdDP);
    /// <summary>The stations that use the data point (station -> ...).</summary>
    Hashtable UsedAtStation(uint uiIdDP);
    bool IsModbus(uint uiIdDP);
  }

  /// <summary>A data point, parameter, schedule or calendar of the data-point info.</summary>
  public interface IDpData
  {
    object Value { get; }
    string Name { get; }
    Hashtable TabValueUsedInStation { get; }
    uint Source { get; set; }
    Hashtable Destination { get; }
    /// <summary>True when the data point is an input of a collective fault message block.</summary>
    bool IsUsedWithSSM { get; }
  }

  /// <summary>A function block of the data-point info.</summary>
  public interface IFbData
  {
    object OValue { get; }
    string Name { get; }
  }

  /// <summary>An entry that belongs to a station.</summary>
  public interface IStationData
  {
    uint Station { get; set; }
  }

  /// <summary>One visibility dependency ("Oskar") of a data point on a function block.</summary>
  public interface IOskarData
  {
    uint IdFB { get; }
    uint IdOskar { get; }
    string EA { get; }
    string Visible { get; }
    string VisibleValue(char cTrenner = ',');
    KeyValuePair<string, string> CalcOskar();
  }

  /// <summary>The visibility dependencies of a data point.</summary>
  public interface IOskarManager
  {
    void AddOskarData(IOskarData item);
    IOskarData GetRelevantOskarData(uint uiIdent = 0);
    List<uint> ListOskarIds();
  }

  /// <summary>The visibility of a data point given by its source.</summary>
  public interface ISourceDpVisibilityDependency
  {
    uint ID { get; set; }
    uint VisuMask { get; set; }
  }
}
