using System.Collections.Generic;
using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro.WmBibliothek;

namespace IXRIRIO.GrafPro.HwUtils
{
  /// <summary>
  /// A module of a station: its logical number (nr, "0" = the controller), its hardware (I/O)
  /// address and its type. A controller names its modules in its status answer with one section
  /// each (0x80000000..0x83FFFFFF), e.g. <c>[0x82000001] nr=1 io_addr=2 type=EA 8</c>.
  /// </summary>
  public class ModulInfo
  {
    public string Name = "";
    public string nr = "";
    public string io_addr = "";
    public string type = "";

    public ModulInfo()
    {
    }

    /// <summary>The module of a section of the status answer.</summary>
    public ModulInfo(SaProperty prop)
    {
      Name = prop.Name;
      nr = prop.GetItemString("nr");
      io_addr = prop.GetItemString("io_addr");
      type = prop.GetItemString("type");
    }

    public int iNum { get { return GpConvert.ToInt(nr); } }

    public uint uiNum
    {
      get { return GpConvert.ToUInt(nr); }
      set { nr = value.ToString(); }
    }

    public uint io_addr_UI
    {
      get { return GpConvert.ToUInt(io_addr); }
      set { io_addr = value.ToString(); }
    }
  }

  /// <summary>
  /// A module of the project (its device) or of the station's answer, with its state.
  /// </summary>
  public class ModulStatus : ModulInfo
  {
    public XML_Geraet geraet = null;
    public HwStationStatus.CModStatus status = HwStationStatus.CModStatus.MOD_UNDEFINED;

    public ModulStatus()
    {
    }

    public ModulStatus(SaProperty prop)
      : base(prop)
    {
    }
  }

  /// <summary>The modules a station reports.</summary>
  public class ModulInfoList : List<ModulInfo>
  {
    /// <summary>The module at that hardware address; null when none.</summary>
    public ModulInfo FindHw(uint uiHwAdr)
    {
      return Find(m => m.io_addr_UI == uiHwAdr);
    }
  }

  /// <summary>The modules of a station in the project.</summary>
  public class ModulStatusList : List<ModulStatus>
  {
    /// <summary>Sorts the modules by their logical number (the controller, 0, first).</summary>
    public void SortLogAdr()
    {
      List<ModulStatus> sorted = new List<ModulStatus>(this);
      sorted.Sort((a, b) => a.iNum != b.iNum ? a.iNum.CompareTo(b.iNum) : string.CompareOrdinal(a.Name, b.Name));
      Clear();
      AddRange(sorted);
    }
  }

  /// <summary>Orders modules by their logical number, then by hardware address.</summary>
  public class CompareModulInfo : IComparer<ModulInfo>
  {
    public int Compare(ModulInfo x, ModulInfo y)
    {
      int i = x.iNum.CompareTo(y.iNum);
      return i != 0 ? i : x.io_addr_UI.CompareTo(y.io_addr_UI);
    }
  }

  /// <summary>
  /// The firmware of a station (section Modulversion of its answer: Version, Revision, Kernel).
  /// </summary>
  public class ModulVersion : SaProperty
  {
    public ModulVersion(SaProperty prop) : base(prop) { }

    /// <summary>The firmware version, e.g. "3.91".</summary>
    public string FirmwareVersion { get { return GetItemString("Version"); } }

    /// <summary>The revision, e.g. "(1628)".</summary>
    public string Revision { get { return GetItemString("Revision"); } }

    public string KernelVersion { get { return GetItemString("Kernel"); } }

    public override string ToString()
    {
      return (FirmwareVersion + " " + Revision).Trim();
    }
  }

  /// <summary>
  /// The plant a station holds (section 0x01000000 of its answer: NAME, STATION, PROJEKT, CRC_32).
  /// </summary>
  public class SaAnlage : SaProperty
  {
    public SaAnlage(SaProperty prop) : base(prop) { }

    public string AnlagenName { get { return GetItemString("NAME"); } }

    public string Station { get { return GetItemString("STATION"); } }

    /// <summary>The date of the plant's data on the station.</summary>
    public string ProjektDatum { get { return GetItemString("PROJEKT"); } }

    public uint CRC_32 { get { return GpConvert.ToUInt(GetItemString("CRC_32")); } }
  }
}
