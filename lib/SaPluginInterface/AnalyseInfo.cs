using System.Collections;

namespace SaPluginInterface
{
  /// <summary>
  /// The analysis of a plant's data points across stations (cross-station info): plan ID -> station
  /// (TabPlanToStation) and per data point an AnalyseItem (TabQvDp: ID -> item).
  /// </summary>
  public class AnalyseInfo
  {
    public Hashtable TabPlanToStation;
    public Hashtable TabQvDp = new Hashtable();

    /// <summary>A data point: the station that sets it and the stations it is used on (station -> ID).</summary>
    public class AnalyseItem
    {
      public uint Quelle;
      public Hashtable TabZiele = new Hashtable();
    }
  }

  /// <summary>
  /// A data point whose value a view wants read from the controllers: its ID and kind, and per
  /// station (TabLogAdr: station -> result) the result of the reading.
  /// </summary>
  public interface IItemAdvisedDP
  {
    uint ID { get; }
    IXRIRIO.GrafPro.Socket.TypItemAdvised TypDP { get; }
    Hashtable TabLogAdr { get; }
    /// <summary>A result without value yet (an entry of TabLogAdr).</summary>
    object CreateEmptyResultForAvisedDP();
  }
}
