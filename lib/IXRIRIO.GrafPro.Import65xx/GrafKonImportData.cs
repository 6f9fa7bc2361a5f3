using System.Collections;
using System.Collections.Generic;
using IXRIRIO.GrafPro.WmBibliothek;

namespace IXRIRIO.GrafPro.Import65xx
{
  /// <summary>
  /// What the import of a 65xx (GrafKon) project hands to the program: the function blocks to
  /// create (FbReqListe), the IO blocks to link with the hardware (EaFbLinkListe), the plans to
  /// assign to stations (PMLinkNodeTab: plan ID (uint) -> station address (int)) and the problems
  /// found on the way (ImportErrors).
  /// </summary>
  public class GrafKonImportData
  {
    public List<FbRequestStruct> FbReqListe = new List<FbRequestStruct>();
    public List<EaFbLinkStruct> EaFbLinkListe = new List<EaFbLinkStruct>();
    public Hashtable PMLinkNodeTab = new Hashtable();
    public GrafKonImportErrors ImportErrors = new GrafKonImportErrors();
  }

  /// <summary>
  /// A function block to create in a plan: library block (BibFbId; below 1000 a function block,
  /// else an IO block), name, cycle, priority (1..n, its place in the plan) and the ports in use
  /// (UsedEA: port ident "E01", "A02" (or the short idents "E", "AE", ...) -> the data point or
  /// parameter at the port (c65Conv66Item); null for a port without one, e.g. "IOLINK").
  /// IdFB is the ID of the block once it is created.
  /// </summary>
  public class FbRequestStruct
  {
    public uint BibFbId;
    public string Name = "";
    public uint Takt;
    public uint Prio;
    public uint IdPm;
    public Hashtable UsedEA = new Hashtable();
    public uint IdFB;
  }

  /// <summary>
  /// An imported IO block (IdFB) and the input or output of the hardware it stands for.
  /// </summary>
  public class EaFbLinkStruct
  {
    public uint IdFB;
    public XML_EA EaInfo;
  }
}
