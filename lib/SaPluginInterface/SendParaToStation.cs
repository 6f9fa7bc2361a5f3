namespace SaPluginInterface
{
  /// <summary>
  /// Whether parameters written to a station are also kept in the station's stored data.
  /// </summary>
  public enum SendParaToStation
  {
    SaveStation,
    NoSaveStation,
  }
}
