using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;

namespace IXRIRIO.GrafPro.WmBibliothek
{
  /// <summary>
  /// Groups of channel types by their bit patterns (see Kanaltypen.xml; the high bit marks an
  /// output and is not part of a group).
  /// </summary>
  public enum EAKEYS : uint
  {
    IOPORT = 0x00000001 | 0x00000008,
    COUNTERTYPE = 0x00000004,
    FREQUENZ = 0x00000010,
    FREQUENZGEBER = 0x00000020,
    IMPULSGEBER = 0x00000040
  }

  /// <summary>Which channels to take by use: all (0), the ones with a process ID, the ones without.</summary>
  public enum USED_MASK : uint
  {
    DONT_CARE = 0,
    USED = 1,
    UNUSED = 2
  }

  /// <summary>Which channels to take by assignment: all (0), assigned to a function block, free.</summary>
  public enum LINK_MASK : uint
  {
    DONT_CARE = 0,
    LINKED = 1,
    UNLINKED = 2
  }

  /// <summary>The names of channel properties the symbol table reads.</summary>
  public static partial class ELEM_NAME
  {
    public const string AO_FAILSAFE = "AO_FAILSAFE";
    public const string AO_FAILSAFE_Check = "AO_FAILSAFE_Check";
  }

  /// <summary>What a device tells about the features of its channels.</summary>
  public interface I_XML_GeraeteProperties
  {
    /// <summary>True when the device's analog outputs take a safety value (AO_FAILSAFE).</summary>
    bool Use_AO_FAILSAFE { get; }

    /// <summary>True when the system bus and supply terminals follow the terminal of that index.</summary>
    bool CheckKlemmeBeforeAddInfo(int iIndex);

    /// <summary>True when the statistics leave the device out for channels of these types.</summary>
    bool IgnoreDeviceForFilterCondition(uint uiMaske);
  }

  public partial class XML_EA
  {
    private const uint OUTPUT_BIT = 0x80000000;

    /// <summary>The channel type's bit pattern without the output bit.</summary>
    private uint TypBits { get { return Kanaltyp.uiBitmuster & ~OUTPUT_BIT; } }

    public bool IsOutput { get { return (Kanaltyp.uiBitmuster & OUTPUT_BIT) != 0; } }

    /// <summary>True for analog channels (bit 0x1 of the type).</summary>
    public bool IsAnalog { get { return (TypBits & 0x00000001) != 0; } }

    /// <summary>True for counting inputs.</summary>
    public bool IsCounter { get { return (TypBits & (uint)EAKEYS.COUNTERTYPE) != 0; } }

    /// <summary>The kind of the channel as the controller names it (ANALOG, BINARY, COUNTER, ...).</summary>
    public string IOPTyp
    {
      get
      {
        if (IsCounter) return "COUNTER";
        if ((TypBits & ((uint)EAKEYS.FREQUENZ | (uint)EAKEYS.FREQUENZGEBER | (uint)EAKEYS.IMPULSGEBER)) != 0) return "FREQUENCY";
        return IsAnalog ? "ANALOG" : "BINARY";
      }
    }

    /// <summary>The start value of the channel (property Iniwert; "" = the range's minimum).</summary>
    public string Iniwert { get { return GetPropWert("Iniwert"); } }

    /// <summary>The unit of the channel.</summary>
    public string Einheit { get { return Messbereich.sDim; } }

    /// <summary>The manual state of an output: 0 automatic, 1 manual, 2/3 forced manual (property Handstatus).</summary>
    public int GetHSstatus()
    {
      return GpConvert.ToInt(GetPropWert("Handstatus"));
    }

    #region IDs derived from the PIO (same running number, own kind)
    private uint Derived(IDKenner kenner) { return m_uiPIO == 0 ? 0 : ((uint)kenner << 24) | (m_uiPIO & 0x00FFFFFF); }

    /// <summary>The internal signal of an output (the value the program writes).</summary>
    public uint internID { get { return Derived(IDKenner.PinEA); } }
    /// <summary>The forced-manual value of an output.</summary>
    public uint zwangshandID { get { return Derived(IDKenner.PinAA); } }
    /// <summary>The raw count of a counting input.</summary>
    public uint rawcounterID { get { return Derived(IDKenner.DPE_ZAEHLER); } }
    /// <summary>The counted value of a counting input.</summary>
    public uint countereinwertID { get { return Derived(IDKenner.GrafProCounterDP); } }
    #endregion

    /// <summary>The channel's ID as the symbol table names its section ("0x........").</summary>
    public override string ToString()
    {
      return GpConvert.ToHex(m_uiPIO);
    }

    /// <summary>
    /// True when the channel is of the types of the mask and matches use and assignment.
    /// </summary>
    public bool IsCategory(uint uiMaske, USED_MASK used, LINK_MASK link)
    {
      if ((TypBits & uiMaske) == 0) return false;
      if (used == USED_MASK.USED && m_uiPIO == 0) return false;
      if (used == USED_MASK.UNUSED && m_uiPIO != 0) return false;
      if (link == LINK_MASK.LINKED && m_uiFB == 0) return false;
      if (link == LINK_MASK.UNLINKED && m_uiFB != 0) return false;
      return true;
    }
  }

  public partial class XML_EAList
  {
    public XML_EAList() { }

    public XML_EAList(System.Collections.Generic.IEnumerable<XML_EA> list) : base(list) { }

    /// <summary>The channels of the types of the mask that match use and assignment.</summary>
    public XML_EAList FindCategory(uint uiMaske, USED_MASK used, LINK_MASK link)
    {
      XML_EAList list = new XML_EAList();
      foreach (XML_EA ea in this)
        if (ea.IsCategory(uiMaske, used, link))
          list.Add(ea);
      return list;
    }
  }
}
