namespace SA_GProManageDpLib.Interface
{
  /// <summary>
  /// The function-block configuration of a plant as the data-point tools see it.
  /// </summary>
  public interface IAnlageFbCfg_Basis
  {
    /// <summary>The plant (Anlage or AnlageRO).</summary>
    object Anlage { get; }

    string FullPathFromPlanID(int iIdPM);

    object DP(uint uiID);
  }
}
