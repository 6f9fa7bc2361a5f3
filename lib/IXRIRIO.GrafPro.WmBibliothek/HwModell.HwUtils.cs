using System.Collections.Generic;
using IXRIRIO.E33_Utils;

namespace IXRIRIO.GrafPro.WmBibliothek
{
  /// <summary>
  /// The kind of a node of the hardware tree: a level of devices (an automation station when its
  /// extDaten is "AutoStat") or a place of installation (the devices of a plan).
  /// </summary>
  public enum TypeKnotenHardwareModell
  {
    Geraetebene = 0,
    Einbauort = 1,
    /// <summary>A node of no known kind (the lists give it no icon).</summary>
    Undef = 2
  }

  public partial class HwModellItem
  {
    /// <summary>True for an automation station (a device level marked "AutoStat").</summary>
    public bool IsAS { get { return extDaten == "AutoStat"; } }

    /// <summary>
    /// The kind from the table's text (its number or name); anything else is a device level.
    /// </summary>
    public static TypeKnotenHardwareModell ParseTypeKnoten(string strTyp)
    {
      TypeKnotenHardwareModell typ;
      if (System.Enum.TryParse(strTyp ?? "", true, out typ) && System.Enum.IsDefined(typeof(TypeKnotenHardwareModell), typ))
        return typ;
      return TypeKnotenHardwareModell.Geraetebene;
    }
  }

  /// <summary>
  /// A node of the hardware tree and all nodes below it, as a flat list (a node before its children).
  /// </summary>
  public partial class HwNodeList : List<HwNode>
  {
    public HwNodeList(HwNode start)
    {
      if (start != null)
        Fill(start);
    }

    private void Fill(HwNode node)
    {
      Add(node);
      foreach (HwNode child in node.Nodes)
        Fill(child);
    }
  }
}
