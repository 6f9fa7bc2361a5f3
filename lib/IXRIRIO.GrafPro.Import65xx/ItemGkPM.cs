using System.Collections;

namespace IXRIRIO.GrafPro.Import65xx
{
  /// <summary>
  /// A data point or parameter of the 65xx (GrafKon) process model as the import read it.
  /// </summary>
  public abstract class ItemGkPM
  {
    /// <summary>'A' analog, 'B' binary (multistate with more than two texts); parameters also
    /// 'X' (analog) and 'Y' (binary) time program.</summary>
    public char Typ;
  }

  /// <summary>
  /// A signal: the output of a 65xx block (Quelle: the block, QuelleAus: its output) and its
  /// archive cycle (Arch, 0 = not archived).
  /// </summary>
  public abstract class ItemSig : ItemGkPM
  {
    public string Quelle = "";
    public string QuelleAus = "";
    public int Arch;
  }

  /// <summary>An analog signal: unit (Dim), initial value and measuring range (MBA..MBE).</summary>
  public class ItemAnaSig : ItemSig
  {
    public string Dim = "";
    public float InitA;
    public float MBA;
    public float MBE;
  }

  /// <summary>A binary or multistate signal: initial state and state texts (int state -> text).</summary>
  public class ItemBinSig : ItemSig
  {
    public ushort InitB;
    public Hashtable TabErsatztexte = new Hashtable();
  }

  /// <summary>
  /// A parameter; ListeLen above 1 makes a list of that many values. Time programs ('X', 'Y') are
  /// plain ItemPara.
  /// </summary>
  public class ItemPara : ItemGkPM
  {
    public int ListeLen = 1;
  }

  /// <summary>An analog parameter: unit, limits (UG..OG), value (InitA) or list values (List).</summary>
  public class ItemAnaPara : ItemPara
  {
    public string Dim = "";
    public float UG;
    public float OG;
    public float InitA;
    public float[] List = new float[0];
  }

  /// <summary>A binary or multistate parameter: state texts, value (InitB) or list values (List).</summary>
  public class ItemBinPara : ItemPara
  {
    public Hashtable TabErsatztexte = new Hashtable();
    public ushort InitB;
    public short[] List = new short[0];
  }
}
