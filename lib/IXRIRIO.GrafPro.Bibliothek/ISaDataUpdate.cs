namespace IXRIRIO.GrafPro.Bibliothek
{
  /// <summary>
  /// Takes over a changed library item (e.g. a function block whose ports changed).
  /// </summary>
  public interface ISaDataUpdate
  {
    bool DataUpdate(object obj);
  }
}
