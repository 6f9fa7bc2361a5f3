namespace IXRIRIO.GrafPro.Bibliothek
{
  /// <summary>
  /// A loaded plant as its object collections see it (the plant in work and a plant read only).
  /// </summary>
  public interface IAnlageData
  {
    string Name { get; }
    TurboDataSetGP DataSetProjekt { get; }
    string ProjektPfad { get; }
    string ImagePfad { get; }
    string Trenner { get; }
  }
}
