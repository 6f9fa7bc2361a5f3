namespace IXRIRIO.GrafPro.Import65xx
{
  /// <summary>
  /// A data point or parameter of the 65xx project with the name it gets in the new plant (NameGP).
  /// </summary>
  public abstract class c65Conv66Item
  {
    public string NameGP = "";
  }

  /// <summary>
  /// A signal at a port: the 65xx signal and its alarm settings (Ueberwachungsflag; analog
  /// limits MeldegrenzeUG/OG, binary alarm state MeldegrenzeBin).
  /// </summary>
  public class c65Conv66Signal : c65Conv66Item
  {
    public ItemSig sig65;
    public bool Ueberwachungsflag;
    public float MeldegrenzeOG;
    public float MeldegrenzeUG;
    public int MeldegrenzeBin;
  }

  /// <summary>A parameter (or time program) at an input.</summary>
  public class c65Conv66Param : c65Conv66Item
  {
    public ItemPara para65;
  }
}
